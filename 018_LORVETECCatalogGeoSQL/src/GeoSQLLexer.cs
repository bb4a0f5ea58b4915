/*
 * Tokenizer that reads one character at a time from a TextReader, peeking with LA and consuming
 * with Next, which tracks the line and column given to each token and error. nextToken skips
 * whitespace, records where the token starts, then chooses by the first character: a letter or
 * underscore starts a word, a digit a number, a quote a literal, and anything else a one- or
 * two-character operator. Words missing from the keyword table become TOK_IDENTIFIER. Errors are
 * thrown as antlr.RecognitionException carrying the name given to setFilename.
 */
namespace LORVETEC.Catalog.GeoSQL
{
	using System;
	using System.IO;
	using System.Text;
	using System.Collections;
	using Token = antlr.Token;

	/// <summary>
	/// Lexer of the GeoSQL sentences: turns the text into the tokens of GeoSQLTokenTypes for
	/// GeoSQLParser. Whitespace and newlines are skipped. Keywords are matched without regard to
	/// case: the table is keyed by the lower-case spelling, so "AND", "And" and "and" all give
	/// LITERAL_and (the first spelling the parser lists), the one the walkers of
	/// GeoSQLDefinition switch on.
	/// </summary>
	public class GeoSQLLexer : antlr.TokenStream
	{
		/// <summary>
		/// Shared by all instances and filled once by the static constructor; keys are lower-case
		/// and values are boxed token type numbers.
		/// </summary>
		private static Hashtable m_oLiterals;

		private TextReader m_oInput;
		private string m_sFilename;
		/// <summary>
		/// The 1-based position of the next character to read; Next advances it.
		/// </summary>
		private int m_iLine = 1;
		private int m_iColumn = 1;

		static GeoSQLLexer()
		{
			m_oLiterals = new Hashtable();
			m_oLiterals["ucase"] = GeoSQLTokenTypes.LITERAL_ucase;
			m_oLiterals["upper"] = GeoSQLTokenTypes.LITERAL_upper;
			m_oLiterals["lcase"] = GeoSQLTokenTypes.LITERAL_lcase;
			m_oLiterals["lower"] = GeoSQLTokenTypes.LITERAL_lower;
			m_oLiterals["closest"] = GeoSQLTokenTypes.LITERAL_closest;
			m_oLiterals["within"] = GeoSQLTokenTypes.LITERAL_within;
			// A word is read whole before lookup, so "indexintersects" gets its own token and is
			// never split into a shorter keyword.
			m_oLiterals["indexintersects"] = GeoSQLTokenTypes.LITERAL_indexintersects;
			m_oLiterals["envelopeintersects"] = GeoSQLTokenTypes.LITERAL_envelopeintersects;
			m_oLiterals["intersects"] = GeoSQLTokenTypes.LITERAL_intersects;
			m_oLiterals["touches"] = GeoSQLTokenTypes.LITERAL_touches;
			m_oLiterals["crosses"] = GeoSQLTokenTypes.LITERAL_crosses;
			m_oLiterals["contains"] = GeoSQLTokenTypes.LITERAL_contains;
			m_oLiterals["overlaps"] = GeoSQLTokenTypes.LITERAL_overlaps;
			m_oLiterals["resolve"] = GeoSQLTokenTypes.LITERAL_resolve;
			m_oLiterals["point"] = GeoSQLTokenTypes.LITERAL_point;
			m_oLiterals["circle"] = GeoSQLTokenTypes.LITERAL_circle;
			m_oLiterals["linestring"] = GeoSQLTokenTypes.LITERAL_linestring;
			m_oLiterals["ring"] = GeoSQLTokenTypes.LITERAL_ring;
			m_oLiterals["simplepolygon"] = GeoSQLTokenTypes.LITERAL_simplepolygon;
			m_oLiterals["polyline"] = GeoSQLTokenTypes.LITERAL_polyline;
			m_oLiterals["polygon"] = GeoSQLTokenTypes.LITERAL_polygon;
			m_oLiterals["like"] = GeoSQLTokenTypes.LITERAL_like;
			m_oLiterals["nlike"] = GeoSQLTokenTypes.LITERAL_nlike;
			m_oLiterals["in"] = GeoSQLTokenTypes.LITERAL_in;
			m_oLiterals["and"] = GeoSQLTokenTypes.LITERAL_and;
			m_oLiterals["or"] = GeoSQLTokenTypes.LITERAL_or;
			m_oLiterals["where"] = GeoSQLTokenTypes.LITERAL_where;
			m_oLiterals["from"] = GeoSQLTokenTypes.LITERAL_from;
			m_oLiterals["modifiers"] = GeoSQLTokenTypes.LITERAL_modifiers;
			m_oLiterals["modifier"] = GeoSQLTokenTypes.LITERAL_modifier;
			m_oLiterals["select"] = GeoSQLTokenTypes.LITERAL_select;
			m_oLiterals["first"] = GeoSQLTokenTypes.LITERAL_first;
			m_oLiterals["union"] = GeoSQLTokenTypes.LITERAL_union;
		}

		public GeoSQLLexer(TextReader input)
		{
			m_oInput = input;
		}

		public void setFilename(string f)
		{
			m_sFilename = f;
		}

		/// <summary>
		/// Peek returns -1 at the end of input, and every loop checks for it before casting to
		/// char.
		/// </summary>
		private int LA() { return m_oInput.Peek(); }

		private char Next()
		{
			char c = (char)m_oInput.Read();
			// A newline moves to column 1 of the next line; any other character, '\r' included,
			// advances the column.
			if (c == '\n')
			{
				m_iLine++;
				m_iColumn = 1;
			}
			else
				m_iColumn++;
			return c;
		}

		private antlr.RecognitionException Error(string sMessage, int iLine, int iColumn)
		{
			return new antlr.RecognitionException(sMessage, m_sFilename, iLine, iColumn);
		}

		/// <summary>
		/// Next token of the input; at the end EOF, as many times as asked.
		/// </summary>
		public Token nextToken()
		{
			// TOK_WHITESPACE y TOK_NEWLINE: se saltan
			while (LA() != -1 && Char.IsWhiteSpace((char)LA()))
				Next();
			// Taken after the whitespace skip, so each token reports the position of its first
			// character.
			int iLine = m_iLine, iColumn = m_iColumn;
			if (LA() == -1)
				return new Token(Token.EOF_TYPE, "<EOF>", iLine, iColumn);

			char c = (char)LA();
			StringBuilder sText = new StringBuilder();
			// TOK_IDENTIFIER: TOK_NAMEFIRST_CHARACTER (TOK_NAME_CHARACTER)*, or a keyword
			if (Char.IsLetter(c) || c == '_')
			{
				// Digits may follow the first character, so "road_2" is one identifier. The token
				// keeps the original spelling while the lookup uses the lower-case form.
				while (LA() != -1 && (Char.IsLetterOrDigit((char)LA()) || LA() == '_'))
					sText.Append(Next());
				string sWord = sText.ToString();
				object oLiteral = m_oLiterals[sWord.ToLower()];
				return new Token((oLiteral != null) ? (int)oLiteral : GeoSQLTokenTypes.TOK_IDENTIFIER, sWord, iLine, iColumn);
			}
			// TOK_INTEGER_NUMERIC_LITERAL: digits; TOK_EXACT_NUMERIC_LITERAL: digits '.' (digits)
			if (Char.IsDigit(c))
			{
				int iType = GeoSQLTokenTypes.TOK_INTEGER_NUMERIC_LITERAL;
				while (LA() != -1 && Char.IsDigit((char)LA()))
					sText.Append(Next());
				// A dot after the digits makes an exact literal and takes any digits after it, so
				// "12.5" and "12." are exact while "12" stays an integer. A leading dot is lexed
				// as TOK_DOT.
				if (LA() == '.')
				{
					iType = GeoSQLTokenTypes.TOK_EXACT_NUMERIC_LITERAL;
					sText.Append(Next());
					while (LA() != -1 && Char.IsDigit((char)LA()))
						sText.Append(Next());
				}
				return new Token(iType, sText.ToString(), iLine, iColumn);
			}
			// TOK_CHAR_LITERAL 'text' and TOK_STRING_LITERAL "text": the text without its quotes; a doubled quote stands for one
			if (c == '\'' || c == '"')
			{
				char cQuote = Next();
				for (;;)
				{
					if (LA() == -1)
						throw Error("unterminated literal " + cQuote + sText.ToString(), iLine, iColumn);
					char cc = Next();
					if (cc == cQuote)
					{
						// A quote not followed by another ends the literal; a doubled quote
						// consumes both and keeps one, so 'it''s' gives it's.
						if (LA() != cQuote)
							break;
						Next();
					}
					sText.Append(cc);
				}
				return new Token((cQuote == '\'') ? GeoSQLTokenTypes.TOK_CHAR_LITERAL : GeoSQLTokenTypes.TOK_STRING_LITERAL, sText.ToString(), iLine, iColumn);
			}
			// Punctuation and operators
			Next();
			int iOp;
			switch (c)
			{
				case ',': iOp = GeoSQLTokenTypes.TOK_COMMA; break;
				case ';': iOp = GeoSQLTokenTypes.TOK_SEMIC; break;
				case ':': iOp = GeoSQLTokenTypes.TOK_COLON; break;
				case '.': iOp = GeoSQLTokenTypes.TOK_DOT; break;
				case '+': iOp = GeoSQLTokenTypes.TOK_PLUS; break;
				case '-': iOp = GeoSQLTokenTypes.TOK_MINUS; break;
				case '/': iOp = GeoSQLTokenTypes.TOK_SLASH; break;
				case '*': iOp = GeoSQLTokenTypes.TOK_STAR; break;
				case '^': iOp = GeoSQLTokenTypes.TOK_POW; break;
				case '%': iOp = GeoSQLTokenTypes.TOK_PERCENT; break;
				case '=': iOp = GeoSQLTokenTypes.TOK_EQ; break;
				case ')': iOp = GeoSQLTokenTypes.TOK_RPAREN; break;
				case '(': iOp = GeoSQLTokenTypes.TOK_LPAREN; break;
				case '<':
					// '<' followed by '=' or '>' makes a single token; otherwise '<' stands alone
					// and the next character is left for the next call.
					if (LA() == '=') { Next(); return new Token(GeoSQLTokenTypes.TOK_LE, "<=", iLine, iColumn); }
					if (LA() == '>') { Next(); return new Token(GeoSQLTokenTypes.TOK_NE2, "<>", iLine, iColumn); }
					iOp = GeoSQLTokenTypes.TOK_LT;
					break;
				case '>':
					if (LA() == '=') { Next(); return new Token(GeoSQLTokenTypes.TOK_GE, ">=", iLine, iColumn); }
					iOp = GeoSQLTokenTypes.TOK_GT;
					break;
				case '!':
					// A lone '!' is an error; only "!=" is accepted.
					if (LA() == '=') { Next(); return new Token(GeoSQLTokenTypes.TOK_NE, "!=", iLine, iColumn); }
					throw Error("unexpected char: '!'", iLine, iColumn);
				default:
					throw Error("unexpected char: '" + c + "'", iLine, iColumn);
			}
			return new Token(iOp, c.ToString(), iLine, iColumn);
		}
	}
}
