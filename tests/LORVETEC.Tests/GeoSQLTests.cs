/*
 * Exercises the GeoSQL front end at three depths: raw tokens from the lexer, single grammar rules
 * called straight on the parser, and whole statements or expressions resolved through
 * GeoSQLHandler. Lex turns a text into "type:text" strings up to and including the end token, so a
 * whole token sequence can be compared as one array. Expressions are evaluated with null context
 * arguments, which is enough for constants, while where clauses are checked through the text
 * AlphaWhere renders. The test that changes the thread culture restores it in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using LORVETEC.Catalog.GeoSQL;
using T = LORVETEC.Catalog.GeoSQL.GeoSQLTokenTypes;
using Xunit;

namespace LORVETEC.Tests
{
    public class GeoSQLTests
    {
        /// <summary>
        /// Reads tokens until the end-of-file token, which is itself added before returning, so
        /// every result ends with an EOF entry; lexer errors propagate out as RecognitionException.
        /// </summary>
        static List<string> Lex(string sText)
        {
            GeoSQLLexer lexer = new GeoSQLLexer(new StringReader(sText));
            lexer.setFilename("Lexer");
            List<string> tokens = new List<string>();
            for (antlr.Token tok = lexer.nextToken(); ; tok = lexer.nextToken())
            {
                // Type is an int, so each entry is the token's numeric type, a colon and its text,
                // the same shape as the T constants joined in the expectations.
                tokens.Add(tok.Type + ":" + tok.getText());
                if (tok.Type == antlr.Token.EOF_TYPE)
                    return tokens;
            }
        }

        /// <summary>
        /// The expectation also shows that keyword text keeps its source spelling ("From", "oR"), a
        /// doubled apostrophe inside single quotes collapses to one, single quotes give a char
        /// literal and double quotes a string literal, "2." is exact numeric while "10" is integer,
        /// "&lt;&gt;" and "!=" are distinct tokens, and CR, LF and tab all separate tokens.
        /// </summary>
        [Fact]
        public void LexerGivesTheParserTokens()
        {
            // Keywords in any case give the first spelling the parser lists; quotes are stripped.
            Assert.Equal(new[] { T.LITERAL_select + ":SELECT", T.TOK_STAR + ":*", T.LITERAL_from + ":From",
                T.TOK_IDENTIFIER + ":t", T.TOK_DOT + ":.", T.TOK_IDENTIFIER + ":__THIS__",
                T.LITERAL_where + ":where", T.TOK_IDENTIFIER + ":Name", T.TOK_NE2 + ":<>", T.TOK_CHAR_LITERAL + ":O'Neil",
                T.LITERAL_and + ":AND", T.LITERAL_within + ":Within", T.TOK_LPAREN + ":(", T.TOK_IDENTIFIER + ":shape",
                T.TOK_COMMA + ":,", T.LITERAL_point + ":POINT", T.TOK_LPAREN + ":(", T.TOK_EXACT_NUMERIC_LITERAL + ":1.5",
                T.TOK_EXACT_NUMERIC_LITERAL + ":2.", T.TOK_RPAREN + ":)", T.TOK_RPAREN + ":)",
                T.LITERAL_or + ":oR", T.TOK_IDENTIFIER + ":x", T.TOK_LE + ":<=", T.TOK_INTEGER_NUMERIC_LITERAL + ":10",
                T.LITERAL_like + ":Like", T.TOK_STRING_LITERAL + ":a%", T.TOK_NE + ":!=", T.TOK_GE + ":>=",
                T.TOK_POW + ":^", T.EOF + ":<EOF>" },
                Lex("SELECT * From t.__THIS__\r\n where Name <> 'O''Neil' AND Within(shape, POINT(1.5 2.))\n\toR x<=10 Like \"a%\" != >= ^"));
        }

        [Fact]
        public void LexerReportsBadInputWhereItStarts()
        {
            // Columns count from 1: in "  and b @ 2" the two spaces, "and", a space, "b" and a
            // space fill columns 1 to 8, so '@' is at 9.
            antlr.RecognitionException e = Assert.Throws<antlr.RecognitionException>(() => Lex("a = 1\n  and b @ 2"));
            Assert.Equal("line 2:9: unexpected char: '@'", e.Message);
            // The position is that of the opening quote (column 8 of "name = 'open"), not the end
            // of input where the missing quote is noticed.
            e = Assert.Throws<antlr.RecognitionException>(() => Lex("name = 'open"));
            Assert.Equal("line 1:8: unterminated literal 'open", e.Message);
        }
    
        [Fact]
        public void WhereClausesResolveIntoDefinitions()
        {
            // Modifiers come from both ends of the statement: "first" before the select list and
            // "ignorecase" after the modifiers keyword, kept in that order.
            GeoSQLHandler h = GeoSQLHandler.ResolveSQLDef("select first * from roads where name = 'Madrid' and pop > 1000 modifiers ignorecase");
            Assert.Single(h.SQLDefs);
            // Each comparison is wrapped in parentheses, the whole has a space at each end, and
            // with false a single-quoted literal comes out in double quotes.
            Assert.Equal(" (name = \"Madrid\") and (pop > 1000) ", h[0].AlphaWhere(false));
            Assert.False(h[0].HasGraphWhere);
            Assert.Equal(new object[] { "first", "ignorecase" }, h[0].Modifiers.ToArray());

            // Two statements of a union give two definitions; a missing where reads as 1=1.
            h = GeoSQLHandler.ResolveSQLDef("select * from a where x = 1 union select * from b where y <> 'z'");
            Assert.Equal(2, h.SQLDefs.Count);
            // With no where text the definition renders as bare "1 = 1", with no parentheses or
            // padding.
            Assert.Equal("1 = 1", GeoSQLHandler.ResolveSQLWhere(null)[0].AlphaWhere(false));
        }

        [Fact]
        public void PointAndCircleLiteralsReadTheSameInACommaDecimalCulture()
        {
            // es-ES writes decimals with a comma, so a parser reading numbers by the current
            // culture would misread "1.5"; the old culture goes back so later tests on this thread
            // are unaffected.
            System.Globalization.CultureInfo oOld = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
            try
            {
                // The rule is called directly, so the text holds only what follows "POINT(": the
                // coordinates and the closing parenthesis.
                LORVETEC.Graphics.GeomEngine.tPoint3D pt = new GeoSQLParser(new GeoSQLLexer(new StringReader("1.5 2.25)"))).point_expr();
                Assert.Equal(1.5, pt.x);
                Assert.Equal(2.25, pt.y);
                // A circle reads as centre x, centre y and radius.
                LORVETEC.Graphics.GeomEngine.cEllipse c = new GeoSQLParser(new GeoSQLLexer(new StringReader("1.5 2.25 0.5)"))).circle_expr();
                Assert.Equal(1.5, c.Center.x);
                Assert.Equal(0.5, c.Rad);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = oOld; }
        }

        [Fact]
        public void RoundTakesTheValueThenTheDigits()
        {
            // The value comes first and the digit count second: round(3.14159, 2) keeps two
            // decimals, giving "3.14".
            Assert.Equal("3.14", GeoSQLHandler.ResolveExpression("round(3.14159, 2)")[0].ResolveSQL(null, null, null));
        }

        [Fact]
        public void IntegerDivisionAndPowerTruncateTowardZero()
        {
            System.Func<string, string> eval = e => GeoSQLHandler.ResolveExpression(e)[0].ResolveSQL(null, null, null);
            // Integer operands give integer results cut toward zero: 7/2 is 3, -7/2 is -3 rather
            // than -4, and 2^-1 is 0.5 cut to 0; a decimal operand such as 7.0 keeps the fraction,
            // 3.5.
            Assert.Equal("3", eval("7 / 2"));
            Assert.Equal("-3", eval("(0 - 7) / 2"));
            Assert.Equal("1", eval("7 % 3"));
            Assert.Equal("0", eval("2 ^ (0 - 1)"));
            Assert.Equal("3.5", eval("7.0 / 2"));
        }

        [Fact]
        public void LikeReadsRegexCharactersLiterally()
        {
            // Each where is a comparison of constants, so EvalSQL needs no element or context.
            System.Func<string, bool> eval = w => GeoSQLHandler.ResolveSQLWhere(w)[0].EvalSQL(null, null);
            // Parentheses and the plus sign match themselves instead of acting as pattern syntax.
            Assert.True(eval("'a(b)+c' like 'a(b)+c'"));
            Assert.True(eval("'[x] 1' like '[x]%'"));
            // In C# "\\" is one backslash, so GeoSQL sees 'C:\d.txt' like 'c:\*.t?t': the
            // backslash is literal, '*' matches "d", '?' matches "x", and "C" matches "c", so case
            // is ignored.
            Assert.True(eval("'C:\\d.txt' like 'c:\\*.t?t'"));
            // '.' is a literal dot here, so it does not match "b".
            Assert.False(eval("'ab' like 'a.'"));
        }

        [Fact]
        public void AdoWhereDoublesTheApostropheOfALiteral()
        {
            GeoSQLHandler h = GeoSQLHandler.ResolveSQLDef("select * from t where name = 'O''Neil' and k = \"[a]\"");
            // With true, for ADO, literals take single quotes with the apostrophe doubled again,
            // and the square brackets of "[a]" come out as parentheses.
            Assert.Equal(" (name = 'O''Neil') and (k = '(a)') ", h[0].AlphaWhere(true));
        }

        [Fact]
        public void AComparisonWithADroppedIdentifierOnTheRightBecomesOneEqualsOne()
        {
            GeoSQLHandler h = GeoSQLHandler.ResolveSQLDef("select * from t where 5 < pop and name = 'x'");
            // Only "name" is passed as a field to keep; "5 < pop" compares with pop, which is not
            // in that list, so it becomes (1 = 1) while the name comparison survives.
            Assert.Equal(" (1 = 1) and (name = \"x\") ", h[0].AlphaWhere(false, new[] { "name" }));
        }

        [Fact]
        public void AnItemIsAddedToAListOfLongsOrOfMixedNumbers()
        {
            // list() hands back its parameters, whose integers are longs.
            System.Func<string, string> eval = e => GeoSQLHandler.ResolveExpression(e)[0].ResolveSQL(null, (n, p) => p, null);
            // list(1, 2) plus 3 has three items; in the mixed list 1.5, 2, 3 the item at index 1
            // is 2, so item indexes start at 0.
            Assert.Equal("3", eval("property_numvalues(property_additemvalue(list(1, 2), 3))"));
            Assert.Equal("2", eval("property_itemvalue(property_additemvalue(list(1.5, 2), 3), 1)"));
        }

        [Fact]
        public void SpatialPredicatesMeetTheLicenceCheckAndBadStatementsAreReported()
        {
            // A geometry literal builds an element, which the dongle check refuses.
            System.Exception e = Assert.ThrowsAny<System.Exception>(() => GeoSQLHandler.ResolveSQLWhere("within(shape, point(1 2))"));
            // ToString includes inner exceptions, so the word may come from an exception wrapped
            // by the resolver.
            Assert.Contains("dongle", e.ToString());
            // Text left after a complete where clause is an error, not ignored; the message starts
            // with a fixed Spanish prefix followed by the parser's own detail.
            e = Assert.ThrowsAny<System.Exception>(() => GeoSQLHandler.ResolveSQLDef("select * from t where a = 1 garbage"));
            Assert.StartsWith("Sentencia GeoSQL mal formada.", e.Message);
            Assert.Contains("unexpected 'garbage'", e.Message);
        }
    }
}
