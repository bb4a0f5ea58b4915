namespace LORVETEC.Catalog.GeoSQL
{
	/// <summary>
	/// Node types the walkers of GeoSQLDefinition (EvalSQL, ParseGeoSqlNode, ...) switch on, named
	/// after what the node does. Each is the GeoSQLTokenTypes type GeoSQLParser gives that node,
	/// so the values are distinct and the range tests of the parser still hold.
	/// </summary>
	public class GEOSQLTokenTypes
	{
		// Operands
		public const int IDENTIFIER = GeoSQLTokenTypes.TOK_IDENTIFIER;
		public const int INTEGER = GeoSQLTokenTypes.TOK_INTEGER_NUMERIC_LITERAL;
		public const int REAL = GeoSQLTokenTypes.TOK_EXACT_NUMERIC_LITERAL;
		public const int QUOTED_STRING = GeoSQLTokenTypes.TOK_STRING_LITERAL;
		public const int QUOTED_BSTRING = GeoSQLTokenTypes.TOK_CHAR_LITERAL;
		// '(' ... ')' of in-lists and function arguments, kept as siblings of their items
		public const int PARMS_LIST = GeoSQLTokenTypes.TOK_LPAREN;
		public const int PARMS_LIST_CLOSE = GeoSQLTokenTypes.TOK_RPAREN;
		// Arithmetic (calc_expression) and function calls (an identifier retyped TOK_FUNCTION)
		public const int ADDITIVE_EXPRESSION = GeoSQLTokenTypes.TOK_PLUS;
		public const int ADDITIVE_EXPRESSION_SUBSTRACT = GeoSQLTokenTypes.TOK_MINUS;
		public const int ADDITIVE_EXPRESSION_DIVIDE = GeoSQLTokenTypes.TOK_SLASH;
		public const int MULTIPLY_ADDITIVE_EXPRESSION = GeoSQLTokenTypes.TOK_STAR;
		public const int POWER_ADDITIVE_EXPRESSION = GeoSQLTokenTypes.TOK_POW;
		public const int MODULUS_ADDITIVE_EXPRESSION = GeoSQLTokenTypes.TOK_PERCENT;
		public const int USER_DEFINED_ADDITIVE_EXPRESSION = GeoSQLTokenTypes.TOK_FUNCTION;
		// Comparisons: "!=" and the basic "<>"
		public const int FAST_EQ_EXPRESSION = GeoSQLTokenTypes.TOK_EQ;
		public const int FAST_LT_EQ_EXPRESSION = GeoSQLTokenTypes.TOK_LE;
		public const int FAST_GT_EQ_EXPRESSION = GeoSQLTokenTypes.TOK_GE;
		public const int FAST_NT_EQ_EXPRESSION = GeoSQLTokenTypes.TOK_NE;
		public const int FAST_NT_B_EQ_EXPRESSION = GeoSQLTokenTypes.TOK_NE2;
		public const int FAST_LT_EXPRESSION = GeoSQLTokenTypes.TOK_LT;
		public const int FAST_GT_EXPRESSION = GeoSQLTokenTypes.TOK_GT;
		// like / nlike, one per spelling
		public const int FAST_LIKE_EXPRESSION = GeoSQLTokenTypes.LITERAL_like;
		public const int FAST_LIKE_NOCASE_EXPRESSION = GeoSQLTokenTypes.LITERAL_LIKE;
		public const int FAST_B_LIKE_EXPRESSION = GeoSQLTokenTypes.LITERAL_Like;
		public const int FAST_NOT_LIKE_EXPRESSION = GeoSQLTokenTypes.LITERAL_nlike;
		public const int FAST_NOT_LIKE_NOCASE_EXPRESSION = GeoSQLTokenTypes.LITERAL_NLIKE;
		public const int FAST_NOT_B_LIKE_EXPRESSION = GeoSQLTokenTypes.LITERAL_NLike;
		public const int FAST_NOT_B_LIKE_NOCASE_EXPRESSION = GeoSQLTokenTypes.LITERAL_Nlike;
		// in (...), one per spelling
		public const int FAST_OR_EXPRESSION = GeoSQLTokenTypes.LITERAL_in;
		public const int FAST_OR_MINOR_EXPRESSION = GeoSQLTokenTypes.LITERAL_IN;
		public const int FAST_AND_EXPRESSION = GeoSQLTokenTypes.LITERAL_In;
		public const int FAST_AND_MINOR_EXPRESSION = GeoSQLTokenTypes.LITERAL_iN;
		// and / or, one per spelling
		public const int LOGICAL_AND_EXPRESSION = GeoSQLTokenTypes.LITERAL_and;
		public const int LOGICAL_AND_IN_LEFT_EXPRESSION = GeoSQLTokenTypes.LITERAL_AND;
		public const int LOGICAL_AND_IN_RIGHT_EXPRESSION = GeoSQLTokenTypes.LITERAL_And;
		public const int LOGICAL_OR_EXPRESSION = GeoSQLTokenTypes.LITERAL_or;
		public const int LOGICAL_OR_IN_LEFT_EXPRESSION = GeoSQLTokenTypes.LITERAL_OR;
		public const int LOGICAL_OR_IN_RIGHT_EXPRESSION = GeoSQLTokenTypes.LITERAL_Or;
		public const int XOR_OR_EXPRESSION = GeoSQLTokenTypes.LITERAL_oR;
		// ucase/upper, lcase/lower: the lexer gives the lower-case spelling; B* the upper-case one
		public const int SQLFN_UCASE = GeoSQLTokenTypes.LITERAL_ucase;
		public const int SQLFN_BUCASE = GeoSQLTokenTypes.LITERAL_UCASE;
		public const int SQLFN_UPPER = GeoSQLTokenTypes.LITERAL_upper;
		public const int SQLFN_BUPPER = GeoSQLTokenTypes.LITERAL_UPPER;
		public const int SQLFN_LCASE = GeoSQLTokenTypes.LITERAL_lcase;
		public const int SQLFN_BLCASE = GeoSQLTokenTypes.LITERAL_LCASE;
		public const int SQLFN_LOWER = GeoSQLTokenTypes.LITERAL_lower;
		public const int SQLFN_BLOWER = GeoSQLTokenTypes.LITERAL_LOWER;
		// Spatial predicates (GeoCommonAST nodes). The grammar has no "disjoint": the two index and
		// envelope tests take the remaining names; every walker treats these nodes alike.
		public const int SPATIAL_PRED_WITHIN = GeoSQLTokenTypes.LITERAL_within;
		public const int SPATIAL_RELATION = GeoSQLTokenTypes.LITERAL_indexintersects;
		public const int SPATIAL_PRED_DISJOINT = GeoSQLTokenTypes.LITERAL_envelopeintersects;
		public const int SPATIAL_PRED_INTERSECTS = GeoSQLTokenTypes.LITERAL_intersects;
		public const int SPATIAL_PRED_TOUCHES = GeoSQLTokenTypes.LITERAL_touches;
		public const int SPATIAL_PRED_CROSSES = GeoSQLTokenTypes.LITERAL_crosses;
		public const int SPATIAL_PRED_CONTAINS = GeoSQLTokenTypes.LITERAL_contains;
		public const int SPATIAL_PRED_OVERLAPS = GeoSQLTokenTypes.LITERAL_overlaps;
	}
}
