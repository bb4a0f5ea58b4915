/*
 * Parses a small SQL-like spatial query language with ANTLR 2 into GeoSQLDefinition objects. Each
 * definition carries attribute, feature and modifier lists, a where-condition tree, and the
 * geometries that condition refers to. clause_union and clause_select are the entry points for
 * queries, and clause_expression is the entry point for a lone arithmetic expression. Every rule
 * reads tokens through LA, LT and match and leaves its tree in returnAST for the calling rule to
 * attach. clause_select pushes its definition onto a stack behind p_CurrGeoSQLdef, and
 * geo_function, deep inside the where clause, writes geometries and modifiers to the definition on
 * top. Recognition errors are rethrown by reportError, so a failed parse reaches the caller as an
 * exception.
 */
namespace LORVETEC.Catalog.GeoSQL
{
	using System;
	using TokenBuffer              = antlr.TokenBuffer;
	using TokenStreamException     = antlr.TokenStreamException;
	using TokenStreamIOException   = antlr.TokenStreamIOException;
	using ANTLRException            = antlr.ANTLRException;
	using LLkParser            = antlr.LLkParser;
	using Token                    = antlr.Token;
	using IToken                   = antlr.IToken;
	using TokenStream              = antlr.TokenStream;
	using RecognitionException     = antlr.RecognitionException;
	using NoViableAltException     = antlr.NoViableAltException;
	using MismatchedTokenException = antlr.MismatchedTokenException;
	using SemanticException        = antlr.SemanticException;
	using ParserSharedInputState   = antlr.ParserSharedInputState;
	using BitSet                   = antlr.collections.impl.BitSet;
	using AST                      = antlr.collections.AST;
	using ASTPair                  = antlr.ASTPair;
	using ASTFactory               = antlr.ASTFactory;
	using ASTArray                 = antlr.collections.impl.ASTArray;
	using ArrayList                = System.Collections.ArrayList;
	
	
	/// <summary>
	/// LL(2) parser over the token types declared below. Every rule method first clears returnAST,
	/// builds its subtree in a local ASTPair, and writes the finished root back to returnAST just
	/// before returning. A caller must therefore read returnAST right after each call, because the
	/// next rule call overwrites it. Semantic actions such as building geometries or filling lists
	/// run only when inputState.guessing is zero, so nothing is built while a syntactic predicate
	/// is probing ahead.
	/// </summary>
	internal class GeoSQLParser : antlr.LLkParser
	{
		/// <summary>
		/// Token type numbers shared with the lexer that feeds this parser. Each value is also the
		/// index of its display name in tokenNames_, and the token sets further down depend on this
		/// numbering. Adding or renumbering a type therefore means changing the lexer, this block,
		/// tokenNames_ and the sets together.
		/// </summary>
		public const int EOF = 1;
		public const int NULL_TREE_LOOKAHEAD = 3;
		public const int TOK_COMMA = 4;
		public const int TOK_SEMIC = 5;
		public const int TOK_COLON = 6;
		public const int TOK_DOT = 7;
		/// <summary>
		/// TOK_PLUS to TOK_PERCENT are the arithmetic operators. addExpr handles PLUS and MINUS,
		/// multExpr handles STAR, SLASH and PERCENT, and powExpr handles POW, which together fix
		/// their precedence.
		/// </summary>
		public const int TOK_PLUS = 8;
		public const int TOK_MINUS = 9;
		public const int TOK_SLASH = 10;
		public const int TOK_STAR = 11;
		public const int TOK_POW = 12;
		public const int TOK_PERCENT = 13;
		/// <summary>
		/// TOK_EQ through TOK_GT form the consecutive range 14 to 20, and comparation_expr tests
		/// that range with a single pair of bounds. A new comparison operator must be numbered
		/// inside the range, or that test must change.
		/// </summary>
		public const int TOK_EQ = 14;
		public const int TOK_LE = 15;
		public const int TOK_GE = 16;
		public const int TOK_NE = 17;
		public const int TOK_NE2 = 18;
		public const int TOK_LT = 19;
		public const int TOK_GT = 20;
		public const int TOK_RPAREN = 21;
		public const int TOK_LPAREN = 22;
		/// <summary>
		/// No rule here matches TOK_FUNCTION from the input. postfixExpr assigns it to an
		/// identifier node once it has confirmed that a left parenthesis follows the identifier.
		/// </summary>
		public const int TOK_FUNCTION = 23;
		public const int TOK_IDENTIFIER = 24;
		public const int TOK_NAMEFIRST_CHARACTER = 25;
		public const int TOK_NAME_CHARACTER = 26;
		public const int TOK_DIGIT = 27;
		public const int TOK_INTEGER_NUMERIC_LITERAL = 28;
		public const int TOK_EXACT_NUMERIC_LITERAL = 29;
		public const int TOK_CHAR_LITERAL = 30;
		public const int TOK_STRING_LITERAL = 31;
		public const int TOK_WHITESPACE = 32;
		public const int TOK_NEWLINE = 33;
		/// <summary>
		/// Each accepted spelling of a keyword has its own token type, which is why the rules list
		/// every variant case by case. For example, ucase, UCASE, Ucase and UCase are four distinct
		/// types. A spelling with no constant here can never match that keyword in these rules.
		/// </summary>
		public const int LITERAL_ucase = 34;
		public const int LITERAL_UCASE = 35;
		public const int LITERAL_Ucase = 36;
		public const int LITERAL_UCase = 37;
		public const int LITERAL_upper = 38;
		public const int LITERAL_UPPER = 39;
		public const int LITERAL_Upper = 40;
		public const int LITERAL_lcase = 41;
		public const int LITERAL_LCASE = 42;
		public const int LITERAL_Lcase = 43;
		public const int LITERAL_LCase = 44;
		public const int LITERAL_lower = 45;
		public const int LITERAL_LOWER = 46;
		public const int LITERAL_Lower = 47;
		/// <summary>
		/// closest and the eight spatial operators from within to overlaps are the only names that
		/// start geo_function. closest acts only as a prefix and must be followed by one of the
		/// eight.
		/// </summary>
		public const int LITERAL_closest = 48;
		public const int LITERAL_within = 49;
		public const int LITERAL_indexintersects = 50;
		public const int LITERAL_envelopeintersects = 51;
		public const int LITERAL_intersects = 52;
		public const int LITERAL_touches = 53;
		public const int LITERAL_crosses = 54;
		public const int LITERAL_contains = 55;
		public const int LITERAL_overlaps = 56;
		public const int LITERAL_resolve = 57;
		public const int LITERAL_Resolve = 58;
		public const int LITERAL_RESOLVE = 59;
		public const int LITERAL_point = 60;
		public const int LITERAL_POINT = 61;
		public const int LITERAL_Point = 62;
		public const int LITERAL_circle = 63;
		public const int LITERAL_CIRCLE = 64;
		public const int LITERAL_Circle = 65;
		public const int LITERAL_linestring = 66;
		public const int LITERAL_LINESTRING = 67;
		public const int LITERAL_Linestring = 68;
		public const int LITERAL_LineString = 69;
		public const int LITERAL_ring = 70;
		public const int LITERAL_RING = 71;
		public const int LITERAL_Ring = 72;
		public const int LITERAL_simplepolygon = 73;
		public const int LITERAL_SIMPLEPOLYGON = 74;
		public const int LITERAL_Simplepolygon = 75;
		public const int LITERAL_SimplePolygon = 76;
		public const int LITERAL_polyline = 77;
		public const int LITERAL_POLYLINE = 78;
		public const int LITERAL_Polyline = 79;
		public const int LITERAL_PolyLine = 80;
		public const int LITERAL_polygon = 81;
		public const int LITERAL_POLYGON = 82;
		public const int LITERAL_Polygon = 83;
		/// <summary>
		/// Several keyword groups are tested as ranges, so each block must stay consecutive.
		/// LITERAL_like to LITERAL_Nlike (84 to 90) and LITERAL_in to LITERAL_iN (91 to 94) are
		/// tested in comparation_expr. The and group (95 to 97) is tested in and_expr and the or
		/// group (98 to 101) in or_expr.
		/// </summary>
		public const int LITERAL_like = 84;
		public const int LITERAL_LIKE = 85;
		public const int LITERAL_Like = 86;
		public const int LITERAL_nlike = 87;
		public const int LITERAL_NLIKE = 88;
		public const int LITERAL_NLike = 89;
		public const int LITERAL_Nlike = 90;
		public const int LITERAL_in = 91;
		public const int LITERAL_IN = 92;
		public const int LITERAL_In = 93;
		public const int LITERAL_iN = 94;
		public const int LITERAL_and = 95;
		public const int LITERAL_AND = 96;
		public const int LITERAL_And = 97;
		public const int LITERAL_or = 98;
		public const int LITERAL_OR = 99;
		public const int LITERAL_Or = 100;
		public const int LITERAL_oR = 101;
		public const int LITERAL_where = 102;
		public const int LITERAL_from = 103;
		public const int LITERAL_modifiers = 104;
		public const int LITERAL_modifier = 105;
		public const int LITERAL_select = 106;
		public const int LITERAL_first = 107;
		/// <summary>
		/// LITERAL_union is the highest token type, which is why initializeASTFactory sets the
		/// maximum node type to 108.
		/// </summary>
		public const int LITERAL_union = 108;
		
		/// <summary>
		/// Stack of the definitions currently being built. clause_select pushes one on entry and
		/// pops it at the end. A resolve(select ...) nested inside a where clause therefore gets
		/// its own entry, while the outer definition waits underneath it.
		/// </summary>
		private System.Collections.ArrayList m_oGeoSQLdefs = new System.Collections.ArrayList();
		/// <summary>
		/// Reading returns the top of the stack, or null when the stack is empty. Assigning a
		/// definition pushes it, and assigning null pops the top, so this setter is a stack
		/// operation rather than a plain store.
		/// </summary>
		internal GeoSQLDefinition p_CurrGeoSQLdef
		{ get{ if (m_oGeoSQLdefs.Count <= 0){ return null; }
			   return (GeoSQLDefinition)m_oGeoSQLdefs[m_oGeoSQLdefs.Count - 1];}
		  // Null is the pop signal: it removes the most recently pushed entry instead of storing
		  // null. Each push must therefore be paired with exactly one null assignment.
		  set {if (null == value){m_oGeoSQLdefs.RemoveAt(m_oGeoSQLdefs.Count - 1);}
			   else {m_oGeoSQLdefs.Add(value);}
		  }
		}
		
		
		/// <summary>
		/// Reports a recognition error through the base parser and then rethrows the same exception
		/// object.
		/// </summary>
		public override void reportError(antlr.RecognitionException err)
		{
			base.reportError(err);
			// Rethrowing makes every reported error leave the current rule as an exception. Code
			// that calls the entry rules must catch RecognitionException.
			throw err;
		}
		
		/// <summary>
		/// Shared by every constructor. It installs the display names used in error messages and
		/// makes sure an AST factory exists before any rule creates nodes.
		/// </summary>
		protected void initialize()
		{
			tokenNames = tokenNames_;
			initializeFactory();
		}
		
		/// <summary>
		/// The protected constructors let a subclass choose the lookahead depth k. The public ones
		/// fix k at 2, which the rules need because their decisions inspect both LA(1) and LA(2).
		/// </summary>
		protected GeoSQLParser(TokenBuffer tokenBuf, int k) : base(tokenBuf, k)
		{
			initialize();
		}
		
		public GeoSQLParser(TokenBuffer tokenBuf) : this(tokenBuf,2)
		{
		}
		
		protected GeoSQLParser(TokenStream lexer, int k) : base(lexer,k)
		{
			initialize();
		}
		
		public GeoSQLParser(TokenStream lexer) : this(lexer,2)
		{
		}
		
		/// <summary>
		/// Lets this parser share input state with another parser. Lookahead is fixed at 2, as with
		/// the other public constructors.
		/// </summary>
		public GeoSQLParser(ParserSharedInputState state) : base(state,2)
		{
			initialize();
		}
		
	/// <summary>
	/// Matches one character or string literal as a single-node tree. At end of input it matches
	/// nothing and leaves returnAST null.
	/// </summary>
	public void match_string() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST match_string_AST = null;
		
		// Every rule wraps its body in this try. RecognitionException thrown by match, by a nested
		// rule or by a NoViableAltException below is handled by the catch at the end of the
		// method.
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case TOK_CHAR_LITERAL: 
			{
				AST tmp25_AST = null;
				// The node is created from LT(1) before match advances past that token, so the
				// node holds the literal's own token and text.
				tmp25_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp25_AST);
				match(TOK_CHAR_LITERAL);
				match_string_AST = (AST)currentAST.root;
				break;
					}
			case TOK_STRING_LITERAL: 
			{
				AST tmp26_AST = null;
				tmp26_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp26_AST);
				match(TOK_STRING_LITERAL);
				match_string_AST = (AST)currentAST.root;
				break;
					}
			// At end of input no token is consumed, so the caller gets an empty result rather than
			// an error.
			case EOF: 
			{
				match_string_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				// Any other token is a syntax error that names the offending token.
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			// While a syntactic predicate is guessing (guessing above zero), the exception is
			// rethrown untouched so the predicate simply fails. Otherwise reportError reports it
			// and rethrows it. Every rule in this parser ends with this same pattern.
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_0_);
			}
			else
			{
				throw;
			}
		}
		returnAST = match_string_AST;
	}
	
	/// <summary>
	/// Reads one item of an in-list: a character, string, integer or exact numeric literal. When
	/// the next token is a comma or right parenthesis it reads nothing, so empty items as in in
	/// (1,,2) are accepted with a null subtree.
	/// </summary>
	public void match_alphanumeric() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST match_alphanumeric_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			// An empty item leaves the separator unconsumed for comparation_expr to match.
			case TOK_RPAREN: 
			case TOK_COMMA: 
			{
				match_alphanumeric_AST = (AST)currentAST.root;
				break;
					}
			case TOK_CHAR_LITERAL: 
			{
				AST tmp27_AST = null;
				tmp27_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp27_AST);
				match(TOK_CHAR_LITERAL);
				match_alphanumeric_AST = (AST)currentAST.root;
				break;
					}
			case TOK_STRING_LITERAL: 
			{
				AST tmp28_AST = null;
				tmp28_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp28_AST);
				match(TOK_STRING_LITERAL);
				match_alphanumeric_AST = (AST)currentAST.root;
				break;
					}
			// Integer literals are accepted here, unlike in point_expr and circle_expr, where only
			// exact numeric literals may be coordinates.
			case TOK_INTEGER_NUMERIC_LITERAL: 
			{
				AST tmp29_AST = null;
				tmp29_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp29_AST);
				match(TOK_INTEGER_NUMERIC_LITERAL);
				match_alphanumeric_AST = (AST)currentAST.root;
				break;
					}
			case TOK_EXACT_NUMERIC_LITERAL: 
			{
				AST tmp30_AST = null;
				tmp30_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp30_AST);
				match(TOK_EXACT_NUMERIC_LITERAL);
				match_alphanumeric_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = match_alphanumeric_AST;
	}
	
	/// <summary>
	/// Matches the optional table part before a dot: either an identifier, or nothing when the next
	/// token is already the dot. For .col this rule returns a null tree and the callers treat the
	/// name as unqualified.
	/// </summary>
	public void tablename() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST tablename_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			// Empty alternative: the dot is left for the calling rule to match.
			case TOK_DOT: 
			{
				tablename_AST = (AST)currentAST.root;
				break;
					}
			case TOK_IDENTIFIER: 
			{
				AST tmp31_AST = null;
				tmp31_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp31_AST);
				match(TOK_IDENTIFIER);
				tablename_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_2_);
			}
			else
			{
				throw;
			}
		}
		returnAST = tablename_AST;
	}
	
	/// <summary>
	/// Matches exactly one identifier. argsList uses it for each argument, so its arguments cannot
	/// be literals or nested expressions.
	/// </summary>
	public void expr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST expr_AST = null;
		
		try {      // for error handling
			AST tmp32_AST = null;
			tmp32_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp32_AST);
			match(TOK_IDENTIFIER);
			expr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = expr_AST;
	}
	
	/// <summary>
	/// Parses a parenthesised, comma-separated identifier list, which may be empty. The left
	/// parenthesis becomes the subtree root, and the identifiers, commas and right parenthesis
	/// become its children in input order. For example, (a, b) gives the ( node over a, comma, b
	/// and ).
	/// </summary>
	public void argsList() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST argsList_AST = null;
		
		try {      // for error handling
			AST tmp33_AST = null;
			tmp33_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp33_AST);
			match(TOK_LPAREN);
			{
				switch ( LA(1) )
				{
					
				
						
				case TOK_IDENTIFIER: 
				{
					expr();
					// Subtrees are attached only when not guessing, because returnAST holds
					// nothing useful during a predicate.
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(currentAST, returnAST);
					}
					{    // ( ... )*
						for (;;)
						{
							if ((LA(1) == TOK_COMMA))
							{
								AST tmp34_AST = null;
								tmp34_AST = astFactory.create(LT(1));
								astFactory.addASTChild(currentAST, tmp34_AST);
								match(TOK_COMMA);
								expr();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(currentAST, returnAST);
								}
							}
							else
							{
								break;
							}
							
						}
					}    // ( ... )*
					break;
						}
				// An immediate right parenthesis is the empty list (). It is matched below, shared
				// with the non-empty case.
				case TOK_RPAREN: 
				{
					break;
						}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			AST tmp35_AST = null;
			tmp35_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp35_AST);
			match(TOK_RPAREN);
			argsList_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_0_);
			}
			else
			{
				throw;
			}
		}
		returnAST = argsList_AST;
	}
	
	/// <summary>
	/// Parses one arithmetic expression that must fill the whole input. After assignExpr the next
	/// token has to be end of file, so trailing text such as a + b c is a syntax error.
	/// </summary>
	public void calc_expression() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST calc_expression_AST = null;
		
		try {      // for error handling
			assignExpr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			// Token.EOF_TYPE anchors the expression to the end of the token stream.
			match(Token.EOF_TYPE);
			calc_expression_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_0_);
			}
			else
			{
				throw;
			}
		}
		returnAST = calc_expression_AST;
	}
	
	/// <summary>
	/// Top of the arithmetic precedence chain, from loosest to tightest binding: assignExpr,
	/// addExpr, multExpr, powExpr, postfixExpr, expr_atom. It adds nothing of its own and passes
	/// the addExpr tree through.
	/// </summary>
	public void assignExpr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST assignExpr_AST = null;
		
		try {      // for error handling
			addExpr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			assignExpr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_3_);
			}
			else
			{
				throw;
			}
		}
		returnAST = assignExpr_AST;
	}
	
	/// <summary>
	/// Left-associative sum and difference. Each PLUS or MINUS becomes the root over everything
	/// built so far, and then the next multExpr is attached. So a - b - c becomes (- (- a b) c),
	/// meaning (a - b) - c.
	/// </summary>
	public void addExpr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST addExpr_AST = null;
		
		try {      // for error handling
			multExpr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					// The loop keeps going while the next token is PLUS or MINUS. Any other token
					// ends the sum and is left for the enclosing rule.
					if ((LA(1) == TOK_PLUS || LA(1) == TOK_MINUS))
					{
						switch ( LA(1) )
						{
							
						
								
							case TOK_PLUS: 
							{
								AST tmp36_AST = null;
								tmp36_AST = astFactory.create(LT(1));
								// makeASTRoot lifts the operator above the operand already in
								// currentAST, and that is what makes the operator
								// left-associative.
								astFactory.makeASTRoot(currentAST, tmp36_AST);
								match(TOK_PLUS);
								break;
									}
							case TOK_MINUS: 
							{
								AST tmp37_AST = null;
								tmp37_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp37_AST);
								match(TOK_MINUS);
								break;
									}
						default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
						 }
						// The right operand is a full multExpr, so a + b * c attaches the whole b
						// * c tree under the PLUS.
						multExpr();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			addExpr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_3_);
			}
			else
			{
				throw;
			}
		}
		returnAST = addExpr_AST;
	}
	
	/// <summary>
	/// Same loop one level tighter for STAR, SLASH and PERCENT. In a + b * c the tree (* b c) is
	/// completed here before addExpr sees the PLUS, which gives a + (b * c).
	/// </summary>
	public void multExpr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST multExpr_AST = null;
		
		try {      // for error handling
			powExpr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == TOK_SLASH || LA(1) == TOK_STAR || LA(1) == TOK_PERCENT))
					{
						switch ( LA(1) )
						{
							
						
								
							case TOK_STAR: 
							{
								AST tmp38_AST = null;
								tmp38_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp38_AST);
								match(TOK_STAR);
								break;
									}
							case TOK_SLASH: 
							{
								AST tmp39_AST = null;
								tmp39_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp39_AST);
								match(TOK_SLASH);
								break;
									}
							case TOK_PERCENT: 
							{
								AST tmp40_AST = null;
								tmp40_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp40_AST);
								match(TOK_PERCENT);
								break;
									}
						default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
						 }
						powExpr();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			multExpr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_4_);
			}
			else
			{
				throw;
			}
		}
		returnAST = multExpr_AST;
	}
	
	/// <summary>
	/// Handles TOK_POW with the same loop, so it is left-associative too. a POW b POW c gives (POW
	/// (POW a b) c), which groups as (a POW b) POW c.
	/// </summary>
	public void powExpr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST powExpr_AST = null;
		
		try {      // for error handling
			postfixExpr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == TOK_POW))
					{
						AST tmp41_AST = null;
						tmp41_AST = astFactory.create(LT(1));
						astFactory.makeASTRoot(currentAST, tmp41_AST);
						match(TOK_POW);
						postfixExpr();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			powExpr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_5_);
			}
			else
			{
				throw;
			}
		}
		returnAST = powExpr_AST;
	}
	
	/// <summary>
	/// Uses a syntactic predicate to decide whether an identifier starts a function call. If the
	/// input really is an identifier followed by a left parenthesis, the identifier node is retyped
	/// to TOK_FUNCTION and postfixParenArgs attaches the argument list under it. Otherwise the
	/// tokens are parsed as an expr_atom.
	/// </summary>
	public void postfixExpr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST postfixExpr_AST = null;
		Token  f = null;
		AST f_AST = null;
		
		try {      // for error handling
			{
				bool synPredMatched35 = false;
				// The cheap two-token test runs first. Only when it passes is the full predicate
				// tried, which needs a mark and a rewind of the input.
				if (((LA(1) == TOK_IDENTIFIER) && (tokenSet_6_.member(LA(2)))))
				{
					// mark, the raised guessing count and rewind let the predicate try to match an
					// identifier and a left parenthesis without consuming them or building trees.
					// Any mismatch just clears synPredMatched35.
					int _m35 = mark();
					synPredMatched35 = true;
					inputState.guessing++;
					try {
						{
							match(TOK_IDENTIFIER);
							match(TOK_LPAREN);
						}
					}
					catch (RecognitionException)
					{
						synPredMatched35 = false;
					}
					// The rewind happens whether or not the guess succeeded, so the real parse
					// below starts again at the identifier.
					rewind(_m35);
inputState.guessing--;
				}
				if ( synPredMatched35 )
				{
					// The identifier node is added first, so it becomes this subtree's root and
					// the argument list hangs under it.
					f = LT(1);
					f_AST = astFactory.create(f);
					astFactory.addASTChild(currentAST, f_AST);
					match(TOK_IDENTIFIER);
					// Retyping is skipped while an outer predicate is guessing, because no tree is
					// kept then.
					if ( 0==inputState.guessing )
					{
						f_AST.Type = TOK_FUNCTION;
					}
					switch ( LA(1) )
					{
						
					
							
						case TOK_LPAREN: 
						{
							// f(x, y) gives the TOK_FUNCTION node f with the parenthesised
							// argument subtree from postfixParenArgs as its child.
							postfixParenArgs();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(currentAST, returnAST);
							}
							break;
								}
						case EOF: 
						case TOK_COMMA: 
						case TOK_PLUS: 
						case TOK_MINUS: 
						case TOK_SLASH: 
						case TOK_STAR: 
						case TOK_POW: 
						case TOK_PERCENT: 
						case TOK_RPAREN: 
						{
							break;
								}
					default:
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
					 }
					postfixExpr_AST = (AST)currentAST.root;
				}
				else if ((tokenSet_7_.member(LA(1))) && (tokenSet_8_.member(LA(2))))
				{
					// An identifier without a following left parenthesis, a literal, a case
					// function or a parenthesised group is handled as a plain operand here.
					expr_atom();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(currentAST, returnAST);
					}
					postfixExpr_AST = (AST)currentAST.root;
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_9_);
			}
			else
			{
				throw;
			}
		}
		returnAST = postfixExpr_AST;
	}
	
	/// <summary>
	/// Parses a call's argument list: a left parenthesis, zero or more comma-separated full
	/// arithmetic expressions, and a right parenthesis. The left parenthesis is the subtree root,
	/// with the arguments, commas and right parenthesis as children. f(a + 1, b) therefore carries
	/// (+ a 1) and b as separate children.
	/// </summary>
	public void postfixParenArgs() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST postfixParenArgs_AST = null;
		
		try {      // for error handling
			AST tmp43_AST = null;
			tmp43_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp43_AST);
			match(TOK_LPAREN);
			{
				switch ( LA(1) )
				{
					
				
						
				// These are the tokens that can begin assignExpr, so an argument starting with any
				// other token is rejected immediately.
				case TOK_LPAREN: 
				case TOK_DOT: 
				case TOK_IDENTIFIER: 
				case TOK_INTEGER_NUMERIC_LITERAL: 
				case TOK_EXACT_NUMERIC_LITERAL: 
				case TOK_CHAR_LITERAL: 
				case TOK_STRING_LITERAL: 
				case LITERAL_ucase: 
				case LITERAL_UCASE: 
				case LITERAL_Ucase: 
				case LITERAL_UCase: 
				case LITERAL_upper: 
				case LITERAL_UPPER: 
				case LITERAL_Upper: 
				case LITERAL_lcase: 
				case LITERAL_LCASE: 
				case LITERAL_Lcase: 
				case LITERAL_LCase: 
				case LITERAL_lower: 
				case LITERAL_LOWER: 
				case LITERAL_Lower: 
				{
					assignExpr();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(currentAST, returnAST);
					}
					{    // ( ... )*
						for (;;)
						{
							if ((LA(1) == TOK_COMMA))
							{
								AST tmp44_AST = null;
								tmp44_AST = astFactory.create(LT(1));
								astFactory.addASTChild(currentAST, tmp44_AST);
								match(TOK_COMMA);
								// Each argument after a comma is again a complete assignExpr, so
								// arguments can themselves contain calls and operators.
								assignExpr();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(currentAST, returnAST);
								}
							}
							else
							{
								break;
							}
							
						}
					}    // ( ... )*
					break;
						}
				case TOK_RPAREN: 
				{
					break;
						}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			AST tmp45_AST = null;
			tmp45_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp45_AST);
			match(TOK_RPAREN);
			postfixParenArgs_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_9_);
			}
			else
			{
				throw;
			}
		}
		returnAST = postfixParenArgs_AST;
	}
	
	/// <summary>
	/// Either a single operand via header_comparation or a parenthesised arithmetic expression. The
	/// parentheses are matched but not added to the tree, because the nesting already encodes the
	/// grouping. So (a + b) * c gives (* (+ a b) c).
	/// </summary>
	public void expr_atom() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST expr_atom_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case TOK_DOT: 
			case TOK_IDENTIFIER: 
			case TOK_INTEGER_NUMERIC_LITERAL: 
			case TOK_EXACT_NUMERIC_LITERAL: 
			case TOK_CHAR_LITERAL: 
			case TOK_STRING_LITERAL: 
			case LITERAL_ucase: 
			case LITERAL_UCASE: 
			case LITERAL_Ucase: 
			case LITERAL_UCase: 
			case LITERAL_upper: 
			case LITERAL_UPPER: 
			case LITERAL_Upper: 
			case LITERAL_lcase: 
			case LITERAL_LCASE: 
			case LITERAL_Lcase: 
			case LITERAL_LCase: 
			case LITERAL_lower: 
			case LITERAL_LOWER: 
			case LITERAL_Lower: 
			{
				header_comparation();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				expr_atom_AST = (AST)currentAST.root;
				break;
					}
			case TOK_LPAREN: 
			{
				// No node is created for the parenthesis, unlike in argsList and postfixParenArgs.
				match(TOK_LPAREN);
				assignExpr();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				match(TOK_RPAREN);
				expr_atom_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_9_);
			}
			else
			{
				throw;
			}
		}
		returnAST = expr_atom_AST;
	}
	
	/// <summary>
	/// Parses one operand: a possibly table-qualified identifier, an upper or lower case function
	/// call, or a numeric, character or string literal. Qualified identifiers go through
	/// suffix_qualified_identifier, so t.col produces the same node as col and the table part never
	/// reaches the tree.
	/// </summary>
	public void header_comparation() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST header_comparation_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case TOK_IDENTIFIER: 
			case TOK_DOT: 
			{
				// An identifier or a leading dot both start a name, because tablename may be
				// empty, as in .col.
				suffix_qualified_identifier();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				header_comparation_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_ucase: 
			case LITERAL_UCASE: 
			case LITERAL_Ucase: 
			case LITERAL_UCase: 
			case LITERAL_upper: 
			case LITERAL_UPPER: 
			case LITERAL_Upper: 
			{
				ucase_function();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				header_comparation_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_lcase: 
			case LITERAL_LCASE: 
			case LITERAL_Lcase: 
			case LITERAL_LCase: 
			case LITERAL_lower: 
			case LITERAL_LOWER: 
			case LITERAL_Lower: 
			{
				lcase_function();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				header_comparation_AST = (AST)currentAST.root;
				break;
					}
			case TOK_INTEGER_NUMERIC_LITERAL: 
			{
				AST tmp47_AST = null;
				tmp47_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp47_AST);
				match(TOK_INTEGER_NUMERIC_LITERAL);
				header_comparation_AST = (AST)currentAST.root;
				break;
					}
			case TOK_EXACT_NUMERIC_LITERAL: 
			{
				AST tmp48_AST = null;
				tmp48_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp48_AST);
				match(TOK_EXACT_NUMERIC_LITERAL);
				header_comparation_AST = (AST)currentAST.root;
				break;
					}
			case TOK_CHAR_LITERAL: 
			{
				AST tmp49_AST = null;
				tmp49_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp49_AST);
				match(TOK_CHAR_LITERAL);
				header_comparation_AST = (AST)currentAST.root;
				break;
					}
			case TOK_STRING_LITERAL: 
			{
				AST tmp50_AST = null;
				tmp50_AST = astFactory.create(LT(1));
				astFactory.addASTChild(currentAST, tmp50_AST);
				match(TOK_STRING_LITERAL);
				header_comparation_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_10_);
			}
			else
			{
				throw;
			}
		}
		returnAST = header_comparation_AST;
	}
	
	/// <summary>
	/// Entry point for a lone arithmetic expression. It parses calc_expression and stores the
	/// resulting tree as the Where of a fresh GeoSQLDefinition, leaving the other members as the
	/// new object holds them. The definition is never pushed onto the p_CurrGeoSQLdef stack, and
	/// the arithmetic rules do not read that stack.
	/// </summary>
	public GeoSQLDefinition  clause_expression() //throws RecognitionException, TokenStreamException
{
		GeoSQLDefinition GQLDefinition;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST clause_expression_AST = null;
		AST calc_expression_AST_in = null;
		AST currWhere = null;
		// A new definition is created before parsing, so a definition object is returned even when
		// no tree is produced.
		GQLDefinition = new GeoSQLDefinition();
		
		try {      // for error handling
			calc_expression();
			if (0 == inputState.guessing)
			{
				calc_expression_AST_in = returnAST;
			}
			if ( 0==inputState.guessing )
			{
				currWhere = calc_expression_AST_in;
			}
			if ( 0==inputState.guessing )
			{
				
				// A null tree leaves Where as the new definition had it and leaves returnAST null.
				// Callers must therefore check Where before using it.
				if (null != currWhere)
				{
				    clause_expression_AST = currWhere;
				    GQLDefinition.Where = currWhere;
				}
				
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_0_);
			}
			else
			{
				throw;
			}
		}
		returnAST = clause_expression_AST;
		return GQLDefinition;
	}
	
	/// <summary>
	/// Parses keyword ( identifier ) for any of the seven upper-case spellings, from ucase to
	/// Upper. The keyword is the root, with the left parenthesis, the identifier and the right
	/// parenthesis as its children. The argument is one identifier read with
	/// suffix_qualified_identifier, so any table prefix is dropped, and it cannot be an expression.
	/// </summary>
	public void ucase_function() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST ucase_function_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_ucase: 
			{
				AST tmp51_AST = null;
				tmp51_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp51_AST);
				match(LITERAL_ucase);
				break;
					}
			case LITERAL_UCASE: 
			{
				AST tmp52_AST = null;
				tmp52_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp52_AST);
				match(LITERAL_UCASE);
				break;
					}
			case LITERAL_Ucase: 
			{
				AST tmp53_AST = null;
				tmp53_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp53_AST);
				match(LITERAL_Ucase);
				break;
					}
			case LITERAL_UCase: 
			{
				AST tmp54_AST = null;
				tmp54_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp54_AST);
				match(LITERAL_UCase);
				break;
					}
			case LITERAL_upper: 
			{
				AST tmp55_AST = null;
				tmp55_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp55_AST);
				match(LITERAL_upper);
				break;
					}
			case LITERAL_UPPER: 
			{
				AST tmp56_AST = null;
				tmp56_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp56_AST);
				match(LITERAL_UPPER);
				break;
					}
			case LITERAL_Upper: 
			{
				AST tmp57_AST = null;
				tmp57_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp57_AST);
				match(LITERAL_Upper);
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			// The parenthesis tokens are kept as tree children here, unlike in expr_atom.
			// Consumers of this tree see them on either side of the argument.
			AST tmp58_AST = null;
			tmp58_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp58_AST);
			match(TOK_LPAREN);
			suffix_qualified_identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			AST tmp59_AST = null;
			tmp59_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp59_AST);
			match(TOK_RPAREN);
			ucase_function_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_10_);
			}
			else
			{
				throw;
			}
		}
		returnAST = ucase_function_AST;
	}
	
	/// <summary>
	/// Matches an optional table part and dot followed by an identifier, but returns and builds its
	/// node from the final identifier only. t.col, .col and col all return col. The table tree is
	/// parsed and then ignored. By contrast, normal_qualified_identifier keeps the prefix and
	/// prefix_qualified_identifier keeps only the table.
	/// </summary>
	public string  suffix_qualified_identifier() //throws RecognitionException, TokenStreamException
{
		string property;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST suffix_qualified_identifier_AST = null;
		AST table_AST = null;
		Token  dot_t = null;
		AST dot_t_AST = null;
		Token  p = null;
		AST p_AST = null;
		property = null;
		
		try {      // for error handling
			{
				// With two lookahead tokens, an identifier or dot followed by an identifier or dot
				// means a table part is present. A lone identifier is accepted only when the token
				// after it may follow an operand.
				if ((LA(1) == TOK_DOT || LA(1) == TOK_IDENTIFIER) && (LA(2) == TOK_DOT || LA(2) == TOK_IDENTIFIER))
				{
					tablename();
					if (0 == inputState.guessing)
					{
						table_AST = returnAST;
					}
					dot_t = LT(1);
					dot_t_AST = astFactory.create(dot_t);
					// The dot is matched but never attached. Here it only separates the table part
					// from the property.
					match(TOK_DOT);
				}
				else if ((LA(1) == TOK_IDENTIFIER) && (tokenSet_11_.member(LA(2))))
				{
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
			}
			p = LT(1);
			p_AST = astFactory.create(p);
			match(TOK_IDENTIFIER);
			if ( 0==inputState.guessing )
			{
				// The property text is taken from the node of the last identifier, not from the
				// table tree.
				property = p_AST.getText();
				// A fresh TOK_IDENTIFIER node with only the property text replaces the parsed
				// tokens, so callers never see the dot or the table in the tree.
				suffix_qualified_identifier_AST = (AST)astFactory.create(TOK_IDENTIFIER,property);
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_11_);
			}
			else
			{
				throw;
			}
		}
		returnAST = suffix_qualified_identifier_AST;
		return property;
	}
	
	/// <summary>
	/// Mirror of ucase_function for the seven lower-case spellings, from lcase to Lower. It builds
	/// the same tree shape and takes the same single-identifier argument.
	/// </summary>
	public void lcase_function() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST lcase_function_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_lcase: 
			{
				AST tmp61_AST = null;
				tmp61_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp61_AST);
				match(LITERAL_lcase);
				break;
					}
			case LITERAL_LCASE: 
			{
				AST tmp62_AST = null;
				tmp62_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp62_AST);
				match(LITERAL_LCASE);
				break;
					}
			case LITERAL_Lcase: 
			{
				AST tmp63_AST = null;
				tmp63_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp63_AST);
				match(LITERAL_Lcase);
				break;
					}
			case LITERAL_LCase: 
			{
				AST tmp64_AST = null;
				tmp64_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp64_AST);
				match(LITERAL_LCase);
				break;
					}
			case LITERAL_lower: 
			{
				AST tmp65_AST = null;
				tmp65_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp65_AST);
				match(LITERAL_lower);
				break;
					}
			case LITERAL_LOWER: 
			{
				AST tmp66_AST = null;
				tmp66_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp66_AST);
				match(LITERAL_LOWER);
				break;
					}
			case LITERAL_Lower: 
			{
				AST tmp67_AST = null;
				tmp67_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp67_AST);
				match(LITERAL_Lower);
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			AST tmp68_AST = null;
			tmp68_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp68_AST);
			match(TOK_LPAREN);
			suffix_qualified_identifier();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			AST tmp69_AST = null;
			tmp69_AST = astFactory.create(LT(1));
			astFactory.addASTChild(currentAST, tmp69_AST);
			match(TOK_RPAREN);
			lcase_function_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_10_);
			}
			else
			{
				throw;
			}
		}
		returnAST = lcase_function_AST;
	}
	
	/// <summary>
	/// Parses a spatial predicate, optionally prefixed with closest: operator ( geometry , geometry
	/// ). Both operands are converted by geometry_tagged_text and appended to the Geometries of the
	/// definition on top of the stack. The returned node stores only the operator and the two
	/// values returned by Add, not the operand trees. Because the stack top is used, this rule is
	/// only meaningful inside a clause_select, which is the only path by which it is reached.
	/// </summary>
	public void geo_function() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST geo_function_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			// closest is only a prefix: it records a modifier and falls through to the operator
			// switch, which still requires one of the eight operators. For select first * from t
			// where closest within(a, b) modifiers m, the Modifiers end up as closest, first, m.
			// first is added when select is read, closest is inserted at position 0 here, and m is
			// appended at the end of clause_select.
			case LITERAL_closest: 
			{
				match(LITERAL_closest);
				if ( 0==inputState.guessing ) 
				{
				   
				   // Inserting at position 0 rather than adding puts closest ahead of anything
				   // already recorded. The definition written to is the innermost select being
				   // parsed.
				   p_CurrGeoSQLdef.Modifiers.Insert(0,"closest");
				   
				}
				break;
					}
			// Without closest, the operator token is left unconsumed for the switch below.
			case LITERAL_within: 
			case LITERAL_indexintersects: 
			case LITERAL_envelopeintersects: 
			case LITERAL_intersects: 
			case LITERAL_touches: 
			case LITERAL_crosses: 
			case LITERAL_contains: 
			case LITERAL_overlaps: 
			{
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			{
				switch ( LA(1) )
				{
					
				
						
					// Every operator case has the same shape (keyword, left parenthesis, geometry,
					// comma, geometry, right parenthesis), and only the operator name differs.
					case LITERAL_within: 
					{
						match(LITERAL_within);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						// Each operand is either a tagged literal, a qualified identifier or a
						// resolve(select ...). A resolve may push and pop its own definition
						// before this rule continues.
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						// Geometries are stored only when not guessing. During a predicate,
						// geometry_tagged_text returns null, and dereferencing it here would fail.
						if ( 0==inputState.guessing )
						{
						    
						    // Only identifier operands are tagged with the operator name. Literal
						    // geometries and resolve results are stored as parsed.
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="within";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="within";
						
						    // Both geometries go to the current definition in operand order. The
						    // node keeps the two values returned by Add instead of the geometry
						    // objects, so it refers to them by position in that definition.
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    // GeoCommonAST.create builds the node directly, bypassing currentAST.
						    // This node alone is the rule's result, and the operand subtrees are
						    // not attached to it.
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_within,"within",ndx1,ndx2);
						}
						break;
							}
					case LITERAL_indexintersects: 
					{
						match(LITERAL_indexintersects);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						if ( 0==inputState.guessing )
						{
						    
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="indexintersects";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="indexintersects";
						
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_indexintersects,"indexintersects",ndx1,ndx2);
						}
						break;
							}
					case LITERAL_envelopeintersects: 
					{
						match(LITERAL_envelopeintersects);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						if ( 0==inputState.guessing )
						{
						    
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="envelopeintersects";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="envelopeintersects";
						
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_envelopeintersects,"envelopeintersects",ndx1,ndx2);
						}
						break;
							}
					case LITERAL_intersects: 
					{
						match(LITERAL_intersects);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						if ( 0==inputState.guessing )
						{
						    
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="intersects";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="intersects";
						
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_intersects,"intersects",ndx1,ndx2);
						}
						break;
							}
					case LITERAL_touches: 
					{
						match(LITERAL_touches);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						if ( 0==inputState.guessing )
						{
						    
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="touches";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="touches";
						
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_touches,"touches",ndx1,ndx2);
						}
						break;
							}
					case LITERAL_crosses: 
					{
						match(LITERAL_crosses);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						if ( 0==inputState.guessing )
						{
						    
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="crosses";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="crosses";
						
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_crosses,"crosses",ndx1,ndx2);
						}
						break;
							}
					case LITERAL_contains: 
					{
						match(LITERAL_contains);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						if ( 0==inputState.guessing )
						{
						    
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="contains";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="contains";
						
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_contains,"contains",ndx1,ndx2);
						}
						break;
							}
					case LITERAL_overlaps: 
					{
						match(LITERAL_overlaps);
						match(TOK_LPAREN);
						_WKBGeometry geom1 = null;
						geom1 = geometry_tagged_text();
						match(TOK_COMMA);
						_WKBGeometry geom2 = null;
						geom2 = geometry_tagged_text();
						match(TOK_RPAREN);
						if ( 0==inputState.guessing )
						{
						    
						    if (geom1.IsIdentifier)
						       geom1.SpOperatorName="overlaps";
						    if (geom2.IsIdentifier)
						       geom2.SpOperatorName="overlaps";
						
						    int ndx1 = p_CurrGeoSQLdef.Geometries.Add(geom1);
						    int ndx2 = p_CurrGeoSQLdef.Geometries.Add(geom2);
						
						    geo_function_AST = antlr.GeoCommonAST.create(LITERAL_overlaps,"overlaps",ndx1,ndx2);
						}
						break;
							}
					default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					 }
				}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_12_);
			}
			else
			{
				throw;
			}
		}
		returnAST = geo_function_AST;
	}
	
	/// <summary>
	/// Converts one operand of a spatial operator into a _WKBGeometry. The operand can be a tagged
	/// literal (point, circle, linestring, ring or simple polygon, polyline, polygon), a possibly
	/// qualified identifier, or resolve(select ...). Each branch first calls the sub-rule that
	/// reads the text and then builds the geometry, but only when not guessing. While a predicate
	/// is guessing, Geom stays null.
	/// </summary>
	public _WKBGeometry  geometry_tagged_text() //throws RecognitionException, TokenStreamException
{
		_WKBGeometry Geom;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST geometry_tagged_text_AST = null;
		LORVETEC.Graphics.GeomEngine.tPoint3D point_tagged_text_AST_in = new LORVETEC.Graphics.GeomEngine.tPoint3D();
		LORVETEC.Graphics.GeomEngine.cEllipse circle_tagged_text_AST_in = null;
		LORVETEC.Graphics.GeomEngine.cElement linestring_tagged_text_AST_in = null;
		LORVETEC.Graphics.GeomEngine.cElement ring_tagged_text_AST_in = null;
		LORVETEC.Graphics.GeomEngine.cElement polyline_tagged_text_AST_in = null;
		LORVETEC.Graphics.GeomEngine.cElement polygon_tagged_text_AST_in = null;
		string normal_qualified_identifier_AST_in = null;
		GeoSQLDefinition clause_select_AST_in = null;
		Geom = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_point: 
			case LITERAL_POINT: 
			case LITERAL_Point: 
			{
				// point_tagged_text returns the coordinates, and the keyword subtree it built is
				// attached below.
				point_tagged_text_AST_in = point_tagged_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				if ( 0==inputState.guessing )
				{
					// A point becomes a one-vertex geometry, and NumPoints is set to match the
					// one-element array.
					Geom = new _WKBGeometry();
					Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Point;
					Geom.Geometry.NumPoints = 1;
					Geom.Geometry.pPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[1];
					Geom.Geometry.pPoints[0] = point_tagged_text_AST_in;
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_circle: 
			case LITERAL_CIRCLE: 
			case LITERAL_Circle: 
			{
				circle_tagged_text_AST_in = circle_tagged_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				if ( 0==inputState.guessing )
				{
					Geom = new _WKBGeometry();
					// A circle is typed as Point. Only the Circle state flag set below
					// distinguishes it from a plain point.
					Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Point;
					
					// A circle is stored as a single vertex at its centre, marked as a circle.
					// Its radius travels as a double property named "radius".
					Geom.State |= LORVETEC.Graphics.GeomEngine.eGeometryStates.Circle;
					Geom.Geometry.NumPoints = 1;
					Geom.Geometry.pPoints = new LORVETEC.Graphics.GeomEngine.tPoint3D[1];
					Geom.Geometry.pPoints[0] = circle_tagged_text_AST_in.Center;
					
					Geom.pProperties = new LORVETEC.Graphics.GeomEngine.cProperty[1];
					Geom.pProperties[0] = new LORVETEC.Graphics.GeomEngine.cProperty();
					Geom.pProperties[0].Name ="radius";
					Geom.pProperties[0].Type = LORVETEC.Graphics.GeomEngine.ePropertyTypes.Double;
					// For circle(10.0 20.0 5.0) this stores the vertex at x 10, y 20 and a radius
					// property of 5.
					Geom.pProperties[0].Value = circle_tagged_text_AST_in.Rad;
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_linestring: 
			case LITERAL_LINESTRING: 
			case LITERAL_Linestring: 
			case LITERAL_LineString: 
			{
				linestring_tagged_text_AST_in = linestring_tagged_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				if ( 0==inputState.guessing )
				{
						Geom = new _WKBGeometry();
						// Linestring and polyline both map to Line. A linestring comes from one
						// point list, a polyline from a list of point lists.
						Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line;
						Geom.Geometry.Init(linestring_tagged_text_AST_in.Geometry);
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_ring: 
			case LITERAL_RING: 
			case LITERAL_Ring: 
			case LITERAL_simplepolygon: 
			case LITERAL_SIMPLEPOLYGON: 
			case LITERAL_Simplepolygon: 
			case LITERAL_SimplePolygon: 
			{
				// The ring and simple polygon spellings share this branch and read a single point
				// list.
				ring_tagged_text_AST_in = ring_tagged_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				if ( 0==inputState.guessing )
				{
						Geom = new _WKBGeometry();
						// A single point list becomes a Polygon, and CloseRings runs on it just as
						// for the polygon branch.
						Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Polygon;
						Geom.Geometry.Init(ring_tagged_text_AST_in.Geometry);
						Geom.Geometry.CloseRings(); //allways ring type polygon
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_polyline: 
			case LITERAL_POLYLINE: 
			case LITERAL_Polyline: 
			case LITERAL_PolyLine: 
			{
				polyline_tagged_text_AST_in = polyline_tagged_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				if ( 0==inputState.guessing )
				{
					Geom = new _WKBGeometry();
					Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Line;
					Geom.Geometry.Init(polyline_tagged_text_AST_in.Geometry);
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_polygon: 
			case LITERAL_POLYGON: 
			case LITERAL_Polygon: 
			{
				polygon_tagged_text_AST_in = polygon_tagged_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				if ( 0==inputState.guessing )
				{
				        Geom = new _WKBGeometry();
				        Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Polygon;
				        // A polygon takes a list of point lists, like a polyline, and is closed
				        // the same way as a ring.
				        Geom.Geometry.Init(polygon_tagged_text_AST_in.Geometry);
				        Geom.Geometry.CloseRings(); //allways ring type polygon
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case TOK_IDENTIFIER: 
			case TOK_DOT: 
			{
				// The name is read with normal_qualified_identifier, so the table prefix is kept.
				normal_qualified_identifier_AST_in = normal_qualified_identifier();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				if ( 0==inputState.guessing )
				{
				
				   // An identifier operand becomes a Null-typed geometry marked IsIdentifier and
				   // holding the full qualified name. So t.shape keeps its table prefix here,
				   // unlike in header_comparation, and geo_function later adds the operator name
				   // to it.
				   Geom = new _WKBGeometry();
				   Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Null;
				   Geom.IsIdentifier = true;
				   Geom.IdentifierName = normal_qualified_identifier_AST_in;
				
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_resolve: 
			case LITERAL_Resolve: 
			case LITERAL_RESOLVE: 
			{
				// The resolve keyword becomes the tree root and the nested select's where tree
				// becomes its child. The parentheses are matched without creating nodes.
				switch ( LA(1) )
				{
					
				
							
					case LITERAL_resolve: 
					{
						AST tmp113_AST = null;
						tmp113_AST = astFactory.create(LT(1));
						astFactory.makeASTRoot(currentAST, tmp113_AST);
						match(LITERAL_resolve);
						break;
							}
					case LITERAL_Resolve: 
					{
						AST tmp114_AST = null;
						tmp114_AST = astFactory.create(LT(1));
						astFactory.makeASTRoot(currentAST, tmp114_AST);
						match(LITERAL_Resolve);
						break;
							}
					case LITERAL_RESOLVE: 
					{
						AST tmp115_AST = null;
						tmp115_AST = astFactory.create(LT(1));
						astFactory.makeASTRoot(currentAST, tmp115_AST);
						match(LITERAL_RESOLVE);
						break;
							}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				 }
				match(TOK_LPAREN);
				// clause_select pushes its own definition and pops it before returning. The outer
				// select is therefore current again when geo_function stores this geometry.
				clause_select_AST_in = clause_select();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				match(TOK_RPAREN);
				if ( 0==inputState.guessing )
				{
				
				   Geom = new _WKBGeometry();
				   
				   Geom.Type = LORVETEC.Graphics.GeomEngine.eGeometryTypes.Null;
				   // The nested definition travels as SpFilter on a Null-typed geometry that has
				   // no vertices.
				   Geom.SpFilter = clause_select_AST_in;
				
				}
				geometry_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = geometry_tagged_text_AST;
		return Geom;
	}
	
	/// <summary>
	/// Matches one of the three point spellings followed by point_text. The keyword is the tree
	/// root with the coordinate nodes under it, and the parsed point is returned.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.tPoint3D  point_tagged_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.tPoint3D  point_tagged_text_AST_in = new LORVETEC.Graphics.GeomEngine.tPoint3D();
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST point_tagged_text_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_point: 
			{
				AST tmp118_AST = null;
				tmp118_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp118_AST);
				match(LITERAL_point);
				// The point comes back from point_text, and its coordinate subtree is attached
				// under the keyword.
				point_tagged_text_AST_in = point_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				point_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_POINT: 
			{
				AST tmp119_AST = null;
				tmp119_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp119_AST);
				match(LITERAL_POINT);
				point_tagged_text_AST_in = point_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				point_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_Point: 
			{
				AST tmp120_AST = null;
				tmp120_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp120_AST);
				match(LITERAL_Point);
				point_tagged_text_AST_in = point_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				point_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = point_tagged_text_AST;
		return  point_tagged_text_AST_in;
	}
	
	/// <summary>
	/// Same shape as point_tagged_text for the three circle spellings. It returns the cEllipse
	/// built by circle_text.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cEllipse  circle_tagged_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cEllipse circle_tagged_text_AST_in=null;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST circle_tagged_text_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_circle: 
			{
				AST tmp121_AST = null;
				tmp121_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp121_AST);
				match(LITERAL_circle);
				circle_tagged_text_AST_in = circle_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				circle_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_CIRCLE: 
			{
				AST tmp122_AST = null;
				tmp122_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp122_AST);
				match(LITERAL_CIRCLE);
				circle_tagged_text_AST_in = circle_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				circle_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_Circle: 
			{
				AST tmp123_AST = null;
				tmp123_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp123_AST);
				match(LITERAL_Circle);
				circle_tagged_text_AST_in = circle_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				circle_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = circle_tagged_text_AST;
		return  circle_tagged_text_AST_in;
	}
	
	/// <summary>
	/// Matches one of the four linestring spellings followed by a single point list. It returns the
	/// element collected by pointarray_text, with the keyword as the tree root.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cElement  linestring_tagged_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cElement linestring_tagged_text_AST_in = null;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST linestring_tagged_text_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_linestring: 
			{
				AST tmp124_AST = null;
				tmp124_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp124_AST);
				match(LITERAL_linestring);
				linestring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				linestring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_LINESTRING: 
			{
				AST tmp125_AST = null;
				tmp125_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp125_AST);
				match(LITERAL_LINESTRING);
				linestring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				linestring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_Linestring: 
			{
				AST tmp126_AST = null;
				tmp126_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp126_AST);
				match(LITERAL_Linestring);
				linestring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				linestring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_LineString: 
			{
				AST tmp127_AST = null;
				tmp127_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp127_AST);
				match(LITERAL_LineString);
				linestring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				linestring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = linestring_tagged_text_AST;
		return  linestring_tagged_text_AST_in;
	}
	
	/// <summary>
	/// The ring and simple polygon spellings, seven in all, are parsed alike: each reads one point
	/// list. geometry_tagged_text then makes all of them polygons.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cElement  ring_tagged_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cElement ring_tagged_text_AST_in = null;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST ring_tagged_text_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_ring: 
			{
				AST tmp128_AST = null;
				tmp128_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp128_AST);
				match(LITERAL_ring);
				ring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				ring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_RING: 
			{
				AST tmp129_AST = null;
				tmp129_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp129_AST);
				match(LITERAL_RING);
				ring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				ring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_Ring: 
			{
				AST tmp130_AST = null;
				tmp130_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp130_AST);
				match(LITERAL_Ring);
				ring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				ring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_simplepolygon: 
			{
				AST tmp131_AST = null;
				tmp131_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp131_AST);
				match(LITERAL_simplepolygon);
				ring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				ring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_SIMPLEPOLYGON: 
			{
				AST tmp132_AST = null;
				tmp132_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp132_AST);
				match(LITERAL_SIMPLEPOLYGON);
				ring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				ring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_Simplepolygon: 
			{
				AST tmp133_AST = null;
				tmp133_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp133_AST);
				match(LITERAL_Simplepolygon);
				ring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				ring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_SimplePolygon: 
			{
				AST tmp134_AST = null;
				tmp134_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp134_AST);
				match(LITERAL_SimplePolygon);
				ring_tagged_text_AST_in = pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				ring_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = ring_tagged_text_AST;
		return  ring_tagged_text_AST_in;
	}
	
	/// <summary>
	/// Four polyline spellings followed by a list of point lists, read with multi_pointarray_text.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cElement  polyline_tagged_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cElement polyline_tagged_text_AST_in = null;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST polyline_tagged_text_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_polyline: 
			{
				AST tmp135_AST = null;
				tmp135_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp135_AST);
				match(LITERAL_polyline);
				polyline_tagged_text_AST_in = multi_pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				polyline_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_POLYLINE: 
			{
				AST tmp136_AST = null;
				tmp136_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp136_AST);
				match(LITERAL_POLYLINE);
				polyline_tagged_text_AST_in = multi_pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				polyline_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_Polyline: 
			{
				AST tmp137_AST = null;
				tmp137_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp137_AST);
				match(LITERAL_Polyline);
				polyline_tagged_text_AST_in = multi_pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				polyline_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_PolyLine: 
			{
				AST tmp138_AST = null;
				tmp138_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp138_AST);
				match(LITERAL_PolyLine);
				polyline_tagged_text_AST_in = multi_pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				polyline_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = polyline_tagged_text_AST;
		return  polyline_tagged_text_AST_in;
	}
	
	/// <summary>
	/// Three polygon spellings followed by an outer pair of parentheses that encloses one or more
	/// parenthesised point lists.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cElement  polygon_tagged_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cElement polygon_tagged_text_AST_in = null;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST polygon_tagged_text_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_polygon: 
			{
				AST tmp139_AST = null;
				tmp139_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp139_AST);
				match(LITERAL_polygon);
				polygon_tagged_text_AST_in = multi_pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				polygon_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_POLYGON: 
			{
				AST tmp140_AST = null;
				tmp140_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp140_AST);
				match(LITERAL_POLYGON);
				polygon_tagged_text_AST_in = multi_pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				polygon_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			case LITERAL_Polygon: 
			{
				AST tmp141_AST = null;
				tmp141_AST = astFactory.create(LT(1));
				astFactory.makeASTRoot(currentAST, tmp141_AST);
				match(LITERAL_Polygon);
				polygon_tagged_text_AST_in = multi_pointarray_text();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				polygon_tagged_text_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = polygon_tagged_text_AST;
		return  polygon_tagged_text_AST_in;
	}
	
	/// <summary>
	/// Matches the same optional table-and-dot prefix as suffix_qualified_identifier, but keeps it.
	/// For t.col the texts of t, the dot token and col are concatenated. A plain col returns col.
	/// Feature names in the from clause and identifier operands of spatial operators are read this
	/// way.
	/// </summary>
	public string  normal_qualified_identifier() //throws RecognitionException, TokenStreamException
{
		string property;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST table_AST = null;
		Token  dot_t = null;
		AST dot_t_AST = null;
		Token  p = null;
		AST p_AST = null;
		AST property_AST = null;
		property = null;
		
		try {      // for error handling
			{
				// The two-token decision is the same as in suffix_qualified_identifier. Only the
				// set of tokens allowed after a lone identifier differs.
				if ((LA(1) == TOK_DOT || LA(1) == TOK_IDENTIFIER) && (LA(2) == TOK_DOT || LA(2) == TOK_IDENTIFIER))
				{
					tablename();
					if (0 == inputState.guessing)
					{
						table_AST = returnAST;
					}
					dot_t = LT(1);
					dot_t_AST = astFactory.create(dot_t);
					match(TOK_DOT);
				}
				else if ((LA(1) == TOK_IDENTIFIER) && (tokenSet_13_.member(LA(2))))
				{
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
			}
			p = LT(1);
			p_AST = astFactory.create(p);
			match(TOK_IDENTIFIER);
			if ( 0==inputState.guessing )
			{
				
				// For .col the table tree is null because tablename matched nothing, so only the
				// identifier is kept even though a dot was read.
				if (table_AST != null && dot_t_AST != null)
				{
				   property = table_AST.getText();
				   property += dot_t_AST.getText();
				   property += p_AST.getText();
				}
				else
				{
				   property = p_AST.getText();
				}
				// The node carries the joined text as one TOK_IDENTIFIER, so no dot node appears
				// in the tree.
				property_AST = (AST)astFactory.create(TOK_IDENTIFIER,property);
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_13_);
			}
			else
			{
				throw;
			}
		}
		returnAST = property_AST;
		return property;
	}
	
	/// <summary>
	/// Parses select [first] attributes from features [where condition] [modifiers list] into a new
	/// GeoSQLDefinition. The definition is pushed before anything is read, so geo_function calls
	/// inside the where clause record their geometries and the closest modifier on it. It is popped
	/// once the modifiers have been appended. The where tree is stored as Where and also returned
	/// in returnAST, which is how clause_union and resolve collect it.
	/// </summary>
	public GeoSQLDefinition  clause_select() //throws RecognitionException, TokenStreamException
{
		GeoSQLDefinition GQLDefinition;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST clause_select_AST = null;
		ArrayList attributes_AST_in = (ArrayList)null;
		ArrayList features_AST_in = (ArrayList)null;
		AST whereclause = null;
		ArrayList modifiers = (ArrayList)null;
		GQLDefinition = new GeoSQLDefinition();
		// The push must come before the where clause is parsed. It is paired with the
		// p_CurrGeoSQLdef = null assignment near the end of this method.
		p_CurrGeoSQLdef = GQLDefinition;
		
		try {      // for error handling
			match(LITERAL_select);
			{
				switch ( LA(1) )
				{
					
				
						
					case LITERAL_first: 
					{
						match(LITERAL_first);
						if ( 0==inputState.guessing ) 
						{
						   
						   // first is recorded immediately, so it comes before any modifiers the
						   // modifiers clause adds later.
						   GQLDefinition.Modifiers.Add("first");
						   
						}
						break;
							}
					// Without first, the next token must begin the attribute list: an identifier,
					// a dot or the star.
					case TOK_DOT: 
					case TOK_IDENTIFIER: 
					case TOK_STAR: 
					{
						break;
							}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				 }
			}
			// The attribute list replaces the definition's Attributes only when not guessing.
			attributes_AST_in = parse_clause_attributes();
			if ( 0==inputState.guessing ) 
			{
			    GQLDefinition.Attributes = attributes_AST_in;
			}
			// The features list replaces Features in the same way, keeping any table prefixes.
			features_AST_in = parse_clause_from();
			if ( 0==inputState.guessing ) 
			{
			    GQLDefinition.Features = features_AST_in;
			}
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_where: 
			{
				// Any geo_function calls in the condition write to this definition, because it is
				// now on top of the stack.
				clause_where();
				if (0 == inputState.guessing)
				{
					whereclause = returnAST;
				}
				break;
					}
			// A modifiers keyword, union, the right parenthesis of an enclosing resolve, or end of
			// input ends a select that has no where clause.
			case LITERAL_modifiers: 
			case LITERAL_modifier: 
			case LITERAL_union: 
			case TOK_RPAREN: 
			case EOF: 
			{
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			if ( 0==inputState.guessing )
			{
				
				// Without a where clause, both Where and returnAST stay null.
				if (null != whereclause)
				{
				    clause_select_AST = whereclause;
				    GQLDefinition.Where = whereclause;
				}
				
			}
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_modifiers: 
			case LITERAL_modifier: 
			{
				modifiers = parse_clause_modifiers();
				break;
					}
			case LITERAL_union: 
			case TOK_RPAREN: 
			case EOF: 
			{
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
			if ( 0==inputState.guessing )
			{
				
				if (modifiers != null)
				{
				   // Modifiers from the clause are appended after first and closest, in their
				   // written order.
				   for(int ndx = 0; ndx < modifiers.Count; ++ndx)
				     GQLDefinition.Modifiers.Add(modifiers[ndx]);
				}
				
				// Pops the stack, so the enclosing select, if any, is current again.
				p_CurrGeoSQLdef = null;
				
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_14_);
			}
			else
			{
				throw;
			}
		}
		returnAST = clause_select_AST;
		return GQLDefinition;
	}
	
	/// <summary>
	/// Reads two or three exact numeric literals with no separator between them. The texts are
	/// converted with the invariant culture, so a decimal point parses the same way under any
	/// machine locale. A missing third number gives z = 0.0, so 1.5 2.5 yields x 1.5, y 2.5, z 0.0.
	/// Only TOK_EXACT_NUMERIC_LITERAL tokens are accepted, so integer literal tokens cannot be
	/// coordinates.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.tPoint3D  point_expr() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.tPoint3D point;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST point_expr_AST = null;
		Token  x = null;
		AST x_AST = null;
		Token  y = null;
		AST y_AST = null;
		Token  z = null;
		AST z_AST = null;
		point = new LORVETEC.Graphics.GeomEngine.tPoint3D();
		
		try {      // for error handling
			x = LT(1);
			x_AST = astFactory.create(x);
			astFactory.addASTChild(currentAST, x_AST);
			match(TOK_EXACT_NUMERIC_LITERAL);
			y = LT(1);
			y_AST = astFactory.create(y);
			astFactory.addASTChild(currentAST, y_AST);
			match(TOK_EXACT_NUMERIC_LITERAL);
			{
				switch ( LA(1) )
				{
					
				
						
					case TOK_EXACT_NUMERIC_LITERAL: 
					{
						z = LT(1);
						z_AST = astFactory.create(z);
						astFactory.addASTChild(currentAST, z_AST);
						match(TOK_EXACT_NUMERIC_LITERAL);
						break;
							}
					// A comma or right parenthesis after two numbers ends a two-dimensional point.
					// Any other token is an error.
					case TOK_COMMA: 
					case TOK_RPAREN: 
					{
						break;
							}
				default:
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				 }
			}
			if ( 0==inputState.guessing )
			{
				
				  // Conversion happens only when not guessing, so a predicate never pays for it or
				  // fails on it.
				  point.x = System.Convert.ToDouble(x.getText(), System.Globalization.CultureInfo.InvariantCulture);
				  point.y = System.Convert.ToDouble(y.getText(), System.Globalization.CultureInfo.InvariantCulture);
				  // z_AST is non-null exactly when the third number was matched, so it serves as
				  // the presence test.
				  point.z = (null != z_AST) ? System.Convert.ToDouble(z.getText(), System.Globalization.CultureInfo.InvariantCulture) : 0.0;
				
			}
			point_expr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = point_expr_AST;
		return point;
	}
	
	/// <summary>
	/// Reads exactly three exact numeric literals as centre x, centre y and radius, converted with
	/// the invariant culture. For example, 10.0 20.0 5.0 gives centre x 10, y 20 and radius 5. The
	/// centre's z is not assigned here.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cEllipse  circle_expr() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cEllipse circle;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST circle_expr_AST = null;
		Token  x = null;
		AST x_AST = null;
		Token  y = null;
		AST y_AST = null;
		Token  r = null;
		AST r_AST = null;
		circle = new LORVETEC.Graphics.GeomEngine.cEllipse();
		
		try {      // for error handling
			x = LT(1);
			x_AST = astFactory.create(x);
			astFactory.addASTChild(currentAST, x_AST);
			match(TOK_EXACT_NUMERIC_LITERAL);
			y = LT(1);
			y_AST = astFactory.create(y);
			astFactory.addASTChild(currentAST, y_AST);
			match(TOK_EXACT_NUMERIC_LITERAL);
			r = LT(1);
			r_AST = astFactory.create(r);
			astFactory.addASTChild(currentAST, r_AST);
			match(TOK_EXACT_NUMERIC_LITERAL);
			if ( 0==inputState.guessing )
			{
				
				   circle.Center.x = System.Convert.ToDouble(x.getText(), System.Globalization.CultureInfo.InvariantCulture);
				   circle.Center.y = System.Convert.ToDouble(y.getText(), System.Globalization.CultureInfo.InvariantCulture);
				   circle.Rad = System.Convert.ToDouble(r.getText(), System.Globalization.CultureInfo.InvariantCulture);
				
			}
			circle_expr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_15_);
			}
			else
			{
				throw;
			}
		}
		returnAST = circle_expr_AST;
		return circle;
	}
	
	/// <summary>
	/// Wraps point_expr in parentheses. The parentheses are matched but not put in the tree, so the
	/// coordinate nodes are the result.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.tPoint3D  point_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.tPoint3D point;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST point_text_AST = null;
		point = new LORVETEC.Graphics.GeomEngine.tPoint3D();
		
		try {      // for error handling
			match(TOK_LPAREN);
			point = point_expr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			match(TOK_RPAREN);
			point_text_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = point_text_AST;
		return point;
	}
	
	/// <summary>
	/// Wraps circle_expr in parentheses. As in point_text, the parentheses stay out of the tree.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cEllipse  circle_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cEllipse circle;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST circle_text_AST = null;
		circle = null;
		
		try {      // for error handling
			match(TOK_LPAREN);
			circle = circle_expr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			match(TOK_RPAREN);
			circle_text_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = circle_text_AST;
		return circle;
	}
	
	/// <summary>
	/// Collects one or more comma-separated points inside parentheses into a new cElement, adding
	/// each vertex in input order with the flag false. For example, (0.0 0.0, 1.0 0.0, 1.0 1.0)
	/// gives three vertices. An empty list () is rejected, because point_expr needs at least two
	/// numbers.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cElement  pointarray_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cElement _element;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST pointarray_text_AST = null;
		_element = new LORVETEC.Graphics.GeomEngine.cElement();
		
		try {      // for error handling
			match(TOK_LPAREN);
			LORVETEC.Graphics.GeomEngine.tPoint3D p = point_expr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			if ( 0==inputState.guessing )
			{
				// The first vertex is added before the loop, so the element is never empty on
				// success.
				_element.Geometry.Add(p, false);
			}
			{    // ( ... )*
				for (;;)
				{
					// A comma means another point follows. Any other token ends the list, and that
					// token must be the right parenthesis.
					if ((LA(1) == TOK_COMMA))
					{
						match(TOK_COMMA);
						LORVETEC.Graphics.GeomEngine.tPoint3D p2 = point_expr();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(currentAST, returnAST);
						}
						if ( 0==inputState.guessing )
						{
							_element.Geometry.Add(p2, false);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			match(TOK_RPAREN);
			pointarray_text_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = pointarray_text_AST;
		return _element;
	}
	
	/// <summary>
	/// Collects one or more parenthesised point lists inside an outer pair of parentheses. Each
	/// part's whole vertex array is appended to one cElement with the flag true, whereas
	/// pointarray_text adds single vertices with false. For ((0.0 0.0, 1.0 1.0), (2.0 2.0, 3.0
	/// 3.0)), two parts of two vertices each are appended.
	/// </summary>
	public LORVETEC.Graphics.GeomEngine.cElement  multi_pointarray_text() //throws RecognitionException, TokenStreamException
{
		LORVETEC.Graphics.GeomEngine.cElement _element;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST multi_pointarray_text_AST = null;
		_element = new LORVETEC.Graphics.GeomEngine.cElement();
		
		try {      // for error handling
			match(TOK_LPAREN);
			LORVETEC.Graphics.GeomEngine.cElement p = pointarray_text();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			if ( 0==inputState.guessing )
			{
				// Only the parsed part's pPoints array is passed on. The temporary element
				// returned by pointarray_text is not kept.
				_element.Geometry.Add(p.Geometry.pPoints, true);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == TOK_COMMA))
					{
						match(TOK_COMMA);
						LORVETEC.Graphics.GeomEngine.cElement p2 = pointarray_text();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(currentAST, returnAST);
						}
						if ( 0==inputState.guessing )
						{
							_element.Geometry.Add(p2.Geometry.pPoints, true);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			match(TOK_RPAREN);
			multi_pointarray_text_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_1_);
			}
			else
			{
				throw;
			}
		}
		returnAST = multi_pointarray_text_AST;
		return _element;
	}
	
	/// <summary>
	/// Returns the table part when the identifier is qualified, and the identifier itself
	/// otherwise: t.col returns t and col returns col. An unqualified identifier is accepted only
	/// when it is the last token before end of input. For .col the table tree is null, so col is
	/// returned.
	/// </summary>
	public string  prefix_qualified_identifier() //throws RecognitionException, TokenStreamException
{
		string qualifiedIdentifier;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST table_AST = null;
		Token  dot_t = null;
		AST dot_t_AST = null;
		Token  p = null;
		AST p_AST = null;
		AST identifier_AST = null;
		qualifiedIdentifier = null;
		
		try {      // for error handling
			{
				if ((LA(1) == TOK_DOT || LA(1) == TOK_IDENTIFIER) && (LA(2) == TOK_DOT || LA(2) == TOK_IDENTIFIER))
				{
					tablename();
					if (0 == inputState.guessing)
					{
						table_AST = returnAST;
					}
					dot_t = LT(1);
					dot_t_AST = astFactory.create(dot_t);
					match(TOK_DOT);
				}
				else if ((LA(1) == TOK_IDENTIFIER) && (LA(2) == EOF))
				{
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				
			}
			p = LT(1);
			p_AST = astFactory.create(p);
			match(TOK_IDENTIFIER);
			if ( 0==inputState.guessing )
			{
				
				if (table_AST != null && dot_t_AST != null)
				{
				   // Only the table text is used, so the property after the dot is dropped.
				   qualifiedIdentifier = table_AST.getText();
				}
				else
				{
				   qualifiedIdentifier = p_AST.getText();
				}
				identifier_AST = (AST)astFactory.create(TOK_IDENTIFIER,qualifiedIdentifier);
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_0_);
			}
			else
			{
				throw;
			}
		}
		returnAST = identifier_AST;
		return qualifiedIdentifier;
	}
	
	/// <summary>
	/// Parses either a spatial operator call via geo_function, or an operand followed by any number
	/// of comparison, like or in tests. Each operator is lifted above what was built so far, so a
	/// &lt; b &lt; c gives (&lt; (&lt; a b) c). For in, the right side is a parenthesised list of
	/// match_alphanumeric items instead of an operand: a in (1, 2) gives the in node over a, the
	/// left parenthesis, 1, the comma, 2 and the right parenthesis.
	/// </summary>
	public void comparation_expr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST comparation_expr_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_within: 
			case LITERAL_indexintersects: 
			case LITERAL_envelopeintersects: 
			case LITERAL_intersects: 
			case LITERAL_touches: 
			case LITERAL_crosses: 
			case LITERAL_contains: 
			case LITERAL_overlaps: 
			case LITERAL_closest: 
			{
				// A spatial call stands alone here. No comparison operator can follow it inside
				// this rule.
				geo_function();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				comparation_expr_AST = (AST)currentAST.root;
				break;
					}
			case TOK_DOT: 
			case TOK_IDENTIFIER: 
			case TOK_INTEGER_NUMERIC_LITERAL: 
			case TOK_EXACT_NUMERIC_LITERAL: 
			case TOK_CHAR_LITERAL: 
			case TOK_STRING_LITERAL: 
			case LITERAL_ucase: 
			case LITERAL_UCASE: 
			case LITERAL_Ucase: 
			case LITERAL_UCase: 
			case LITERAL_upper: 
			case LITERAL_UPPER: 
			case LITERAL_Upper: 
			case LITERAL_lcase: 
			case LITERAL_LCASE: 
			case LITERAL_Lcase: 
			case LITERAL_LCase: 
			case LITERAL_lower: 
			case LITERAL_LOWER: 
			case LITERAL_Lower: 
			{
				header_comparation();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				{    // ( ... )*
					for (;;)
					{
						// Three range tests cover every comparison, like and in spelling, because
						// their token types are consecutive.
						if (((LA(1) >= TOK_EQ && LA(1) <= TOK_GT) || (LA(1) >= LITERAL_like && LA(1) <= LITERAL_Nlike) || (LA(1) >= LITERAL_in && LA(1) <= LITERAL_iN)))
						{
							switch ( LA(1) )
							{
								
							
									
								case TOK_LE: 
								{
									AST tmp156_AST = null;
									tmp156_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp156_AST);
									match(TOK_LE);
									break;
										}
								case TOK_GE: 
								{
									AST tmp157_AST = null;
									tmp157_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp157_AST);
									match(TOK_GE);
									break;
										}
								case TOK_NE: 
								{
									AST tmp158_AST = null;
									tmp158_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp158_AST);
									match(TOK_NE);
									break;
										}
								case TOK_NE2: 
								{
									AST tmp159_AST = null;
									tmp159_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp159_AST);
									match(TOK_NE2);
									break;
										}
								case TOK_LT: 
								{
									AST tmp160_AST = null;
									tmp160_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp160_AST);
									match(TOK_LT);
									break;
										}
								case TOK_GT: 
								{
									AST tmp161_AST = null;
									tmp161_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp161_AST);
									match(TOK_GT);
									break;
										}
								case TOK_EQ: 
								{
									AST tmp162_AST = null;
									tmp162_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp162_AST);
									match(TOK_EQ);
									break;
										}
								case LITERAL_like: 
								{
									AST tmp163_AST = null;
									tmp163_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp163_AST);
									match(LITERAL_like);
									break;
										}
								case LITERAL_LIKE: 
								{
									AST tmp164_AST = null;
									tmp164_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp164_AST);
									match(LITERAL_LIKE);
									break;
										}
								case LITERAL_Like: 
								{
									AST tmp165_AST = null;
									tmp165_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp165_AST);
									match(LITERAL_Like);
									break;
										}
								case LITERAL_nlike: 
								{
									AST tmp166_AST = null;
									tmp166_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp166_AST);
									match(LITERAL_nlike);
									break;
										}
								case LITERAL_NLIKE: 
								{
									AST tmp167_AST = null;
									tmp167_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp167_AST);
									match(LITERAL_NLIKE);
									break;
										}
								case LITERAL_NLike: 
								{
									AST tmp168_AST = null;
									tmp168_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp168_AST);
									match(LITERAL_NLike);
									break;
										}
								case LITERAL_Nlike: 
								{
									AST tmp169_AST = null;
									tmp169_AST = astFactory.create(LT(1));
									astFactory.makeASTRoot(currentAST, tmp169_AST);
									match(LITERAL_Nlike);
									break;
										}
								case LITERAL_in: 
								case LITERAL_IN: 
								case LITERAL_In: 
								case LITERAL_iN: 
								{
									{
										switch ( LA(1) )
										{
											
										
													
											case LITERAL_in: 
											{
												AST tmp170_AST = null;
												tmp170_AST = astFactory.create(LT(1));
												astFactory.makeASTRoot(currentAST, tmp170_AST);
												match(LITERAL_in);
												break;
													}
											case LITERAL_IN: 
											{
												AST tmp171_AST = null;
												tmp171_AST = astFactory.create(LT(1));
												astFactory.makeASTRoot(currentAST, tmp171_AST);
												match(LITERAL_IN);
												break;
													}
											case LITERAL_In: 
											{
												AST tmp172_AST = null;
												tmp172_AST = astFactory.create(LT(1));
												astFactory.makeASTRoot(currentAST, tmp172_AST);
												match(LITERAL_In);
												break;
													}
											case LITERAL_iN: 
											{
												AST tmp173_AST = null;
												tmp173_AST = astFactory.create(LT(1));
												astFactory.makeASTRoot(currentAST, tmp173_AST);
												match(LITERAL_iN);
												break;
													}
										default:
											{
												throw new NoViableAltException(LT(1), getFilename());
											}
										 }
									}
									// The parenthesis and comma tokens of the in-list are kept as
									// children of the in node, in input order.
									AST tmp174_AST = null;
									tmp174_AST = astFactory.create(LT(1));
									astFactory.addASTChild(currentAST, tmp174_AST);
									match(TOK_LPAREN);
									match_alphanumeric();
									if (0 == inputState.guessing)
									{
										astFactory.addASTChild(currentAST, returnAST);
									}
									{    // ( ... )*
										for (;;)
										{
											if ((LA(1) == TOK_COMMA))
											{
												AST tmp175_AST = null;
												tmp175_AST = astFactory.create(LT(1));
												astFactory.addASTChild(currentAST, tmp175_AST);
												match(TOK_COMMA);
												match_alphanumeric();
												if (0 == inputState.guessing)
												{
													astFactory.addASTChild(currentAST, returnAST);
												}
											}
											else
											{
												break;
											}
											
										}
									}    // ( ... )*
									AST tmp176_AST = null;
									tmp176_AST = astFactory.create(LT(1));
									astFactory.addASTChild(currentAST, tmp176_AST);
									match(TOK_RPAREN);
									// continue skips the header_comparation below, because the
									// value list already is the right operand. The loop then looks
									// for another operator.
									continue;
										}
							default:
								{
									throw new NoViableAltException(LT(1), getFilename());
								}
							 }
							// For all other operators the right operand is a single
							// header_comparation, never an arithmetic expression.
							header_comparation();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(currentAST, returnAST);
							}
						}
						else
						{
							break;
						}
						
					}
				}    // ( ... )*
				comparation_expr_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_12_);
			}
			else
			{
				throw;
			}
		}
		returnAST = comparation_expr_AST;
	}
	
	/// <summary>
	/// A condition atom: a comparison, a spatial call, or a parenthesised condition_expr whose
	/// parentheses are dropped from the tree. When the next token is a closer, an and or or
	/// keyword, modifiers, union or end of input, it matches nothing and returns null. So a where
	/// followed directly by modifiers or end of input parses with a null condition.
	/// </summary>
	public void primary_condition() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST primary_condition_AST = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case LITERAL_within: 
			case LITERAL_indexintersects: 
			case LITERAL_envelopeintersects: 
			case LITERAL_intersects: 
			case LITERAL_touches: 
			case LITERAL_crosses: 
			case LITERAL_contains: 
			case LITERAL_overlaps: 
			case LITERAL_closest: 
			case TOK_DOT: 
			case TOK_IDENTIFIER: 
			case TOK_INTEGER_NUMERIC_LITERAL: 
			case TOK_EXACT_NUMERIC_LITERAL: 
			case TOK_CHAR_LITERAL: 
			case TOK_STRING_LITERAL: 
			case LITERAL_ucase: 
			case LITERAL_UCASE: 
			case LITERAL_Ucase: 
			case LITERAL_UCase: 
			case LITERAL_upper: 
			case LITERAL_UPPER: 
			case LITERAL_Upper: 
			case LITERAL_lcase: 
			case LITERAL_LCASE: 
			case LITERAL_Lcase: 
			case LITERAL_LCase: 
			case LITERAL_lower: 
			case LITERAL_LOWER: 
			case LITERAL_Lower: 
			{
				// Spatial operator names and the tokens that can begin an operand both go to
				// comparation_expr, which picks between them.
				comparation_expr();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				primary_condition_AST = (AST)currentAST.root;
				break;
					}
			case TOK_LPAREN: 
			{
				match(TOK_LPAREN);
				// A nested condition lets grouping override precedence. (a=1 or b=2) and c=3 keeps
				// the or tree under the and.
				condition_expr();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(currentAST, returnAST);
				}
				match(TOK_RPAREN);
				primary_condition_AST = (AST)currentAST.root;
				break;
					}
			case TOK_RPAREN: 
			case LITERAL_and: 
			case LITERAL_AND: 
			case LITERAL_And: 
			case LITERAL_or: 
			case LITERAL_OR: 
			case LITERAL_Or: 
			case LITERAL_oR: 
			case LITERAL_modifiers: 
			case LITERAL_modifier: 
			case LITERAL_union: 
			case EOF: 
			{
				// Empty alternative: nothing is consumed and the tree is null.
				primary_condition_AST = (AST)currentAST.root;
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_12_);
			}
			else
			{
				throw;
			}
		}
		returnAST = primary_condition_AST;
	}
	
	/// <summary>
	/// Entry point of the boolean condition grammar. It delegates to or_expr, which calls and_expr,
	/// which calls primary_condition, so and binds tighter than or.
	/// </summary>
	public void condition_expr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST condition_expr_AST = null;
		
		try {      // for error handling
			or_expr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			condition_expr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_16_);
			}
			else
			{
				throw;
			}
		}
		returnAST = condition_expr_AST;
	}
	
	/// <summary>
	/// Left-associative conjunction over primary_condition for the three and spellings. a and b and
	/// c becomes (and (and a b) c).
	/// </summary>
	public void and_expr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST and_expr_AST = null;
		
		try {      // for error handling
			primary_condition();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					// A single range test covers and, AND and And.
					if (((LA(1) >= LITERAL_and && LA(1) <= LITERAL_And)))
					{
						switch ( LA(1) )
						{
							
						
									
							case LITERAL_and: 
							{
								AST tmp181_AST = null;
								tmp181_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp181_AST);
								match(LITERAL_and);
								break;
									}
							case LITERAL_AND: 
							{
								AST tmp182_AST = null;
								tmp182_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp182_AST);
								match(LITERAL_AND);
								break;
									}
							case LITERAL_And: 
							{
								AST tmp183_AST = null;
								tmp183_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp183_AST);
								match(LITERAL_And);
								break;
									}
						default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
						 }
						primary_condition();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			and_expr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_17_);
			}
			else
			{
				throw;
			}
		}
		returnAST = and_expr_AST;
	}
	
	/// <summary>
	/// Disjunction over and_expr for the four or spellings. Each side is a complete and_expr, so a
	/// or b and c becomes (or a (and b c)).
	/// </summary>
	public void or_expr() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST or_expr_AST = null;
		
		try {      // for error handling
			and_expr();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(currentAST, returnAST);
			}
			{    // ( ... )*
				for (;;)
				{
					// A single range test covers or, OR, Or and oR.
					if (((LA(1) >= LITERAL_or && LA(1) <= LITERAL_oR)))
					{
						switch ( LA(1) )
						{
							
						
									
							case LITERAL_or: 
							{
								AST tmp184_AST = null;
								tmp184_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp184_AST);
								match(LITERAL_or);
								break;
									}
							case LITERAL_OR: 
							{
								AST tmp185_AST = null;
								tmp185_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp185_AST);
								match(LITERAL_OR);
								break;
									}
							case LITERAL_Or: 
							{
								AST tmp186_AST = null;
								tmp186_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp186_AST);
								match(LITERAL_Or);
								break;
									}
							case LITERAL_oR: 
							{
								AST tmp187_AST = null;
								tmp187_AST = astFactory.create(LT(1));
								astFactory.makeASTRoot(currentAST, tmp187_AST);
								match(LITERAL_oR);
								break;
									}
						default:
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
						 }
						and_expr();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(currentAST, returnAST);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			or_expr_AST = (AST)currentAST.root;
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_16_);
			}
			else
			{
				throw;
			}
		}
		returnAST = or_expr_AST;
	}
	
	/// <summary>
	/// Matches where and a condition. The result is the condition tree itself, with no node for the
	/// where keyword.
	/// </summary>
	public void clause_where() //throws RecognitionException, TokenStreamException
{
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST clause_where_AST = null;
		AST condition_expr_AST_in = null;
		
		try {      // for error handling
			match(LITERAL_where);
			condition_expr();
			if (0 == inputState.guessing)
			{
				condition_expr_AST_in = returnAST;
			}
			if ( 0==inputState.guessing )
			{
				clause_where_AST = (AST)currentAST.root;
				
				// Replaces whatever this rule built with the condition tree and points
				// currentAST.child at that tree's last top-level child. This is how another tree
				// becomes this rule's result. A null condition stays null.
				clause_where_AST = condition_expr_AST_in;
				currentAST.root = clause_where_AST;
				currentAST.child = clause_where_AST!=null && clause_where_AST.getFirstChild()!=null ?
					clause_where_AST.getFirstChild() : clause_where_AST;
				currentAST.advanceChildToEnd();
				
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_16_);
			}
			else
			{
				throw;
			}
		}
		returnAST = clause_where_AST;
	}
	
	/// <summary>
	/// Matches from and one or more comma-separated feature names read with
	/// normal_qualified_identifier, so table prefixes are kept: from a.b, c gives the list a.b, c.
	/// The result is the list, and no tree is produced.
	/// </summary>
	public ArrayList  parse_clause_from() //throws RecognitionException, TokenStreamException
{
		ArrayList features;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST parse_clause_from_AST = null;
		features = new ArrayList();
		string feature = null;
		
		try {      // for error handling
			match(LITERAL_from);
			feature = normal_qualified_identifier();
			if ( 0==inputState.guessing )
			{
				// Names are added only when not guessing, in the order written.
				features.Add(feature);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == TOK_COMMA))
					{
						AST tmp190_AST = null;
						tmp190_AST = astFactory.create(LT(1));
						// The comma only separates names and adds nothing to the list.
						match(TOK_COMMA);
						feature = normal_qualified_identifier();
						if ( 0==inputState.guessing )
						{
							features.Add(feature);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_18_);
			}
			else
			{
				throw;
			}
		}
		returnAST = parse_clause_from_AST;
		return features;
	}
	
	/// <summary>
	/// Matches modifiers or modifier, then one or more comma-separated names read with
	/// suffix_qualified_identifier, so only the part after a dot is kept: modifiers x.y, z gives y,
	/// z. clause_select calls this rule only when one of the two keywords is next.
	/// </summary>
	public ArrayList  parse_clause_modifiers() //throws RecognitionException, TokenStreamException
{
		ArrayList modifiers;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST parse_clause_modifiers_AST = null;
		modifiers = new ArrayList();
		string modifier = null;
		
		try {      // for error handling
			{
				switch ( LA(1) )
				{
					
				
						
				case LITERAL_modifiers: 
				{
					match(LITERAL_modifiers);
					break;
						}
				case LITERAL_modifier: 
				{
					match(LITERAL_modifier);
					break;
						}
				default:
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			// The same name rule as for attributes, which drops any table prefix.
			modifier = suffix_qualified_identifier();
			if ( 0==inputState.guessing )
			{
				modifiers.Add(modifier);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == TOK_COMMA))
					{
						AST tmp192_AST = null;
						tmp192_AST = astFactory.create(LT(1));
						match(TOK_COMMA);
						modifier = suffix_qualified_identifier();
						if ( 0==inputState.guessing )
						{
							modifiers.Add(modifier);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_14_);
			}
			else
			{
				throw;
			}
		}
		returnAST = parse_clause_modifiers_AST;
		return modifiers;
	}
	
	/// <summary>
	/// Reads either a comma-separated list of names, reduced to the part after any dot, or a single
	/// star whose token text becomes the only entry. select t.a, b gives a, b. The two forms do not
	/// mix: after the star, no comma is accepted here.
	/// </summary>
	public ArrayList  parse_clause_attributes() //throws RecognitionException, TokenStreamException
{
		ArrayList _attributes;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST parse_clause_attributes_AST = null;
		Token  s = null;
		AST s_AST = null;
		_attributes = new ArrayList();
		string attribute = null;
		
		try {      // for error handling
			switch ( LA(1) )
			{
				
			
					
			case TOK_IDENTIFIER: 
			case TOK_DOT: 
			{
				attribute = suffix_qualified_identifier();
				if ( 0==inputState.guessing )
				{
					_attributes.Add(attribute);
				}
				{    // ( ... )*
					for (;;)
					{
						if ((LA(1) == TOK_COMMA))
						{
							AST tmp194_AST = null;
							tmp194_AST = astFactory.create(LT(1));
							match(TOK_COMMA);
							attribute = suffix_qualified_identifier();
							if ( 0==inputState.guessing )
							{
								_attributes.Add(attribute);
							}
						}
						else
						{
							break;
						}
						
					}
				}    // ( ... )*
				break;
					}
			case TOK_STAR: 
			{
				s = LT(1);
				s_AST = astFactory.create(s);
				match(TOK_STAR);
				if ( 0==inputState.guessing )
				{
					// The star is stored as its token text, alongside the plain names a list could
					// hold, so code reading Attributes has to recognise it by that text.
					_attributes.Add(s.getText());
				}
				break;
					}
			default:
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			 }
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_19_);
			}
			else
			{
				throw;
			}
		}
		returnAST = parse_clause_attributes_AST;
		return _attributes;
	}
	
	/// <summary>
	/// Parses one select followed by any number of union select pairs, and returns the definitions
	/// in input order. Each select's where tree is added as a child of a node created at the start.
	/// That node becomes returnAST, so its children follow the same order as the list.
	/// </summary>
	public ArrayList  clause_union() //throws RecognitionException, TokenStreamException
{
		ArrayList clauses;
		
		returnAST = null;
		ASTPair currentAST = new ASTPair();
		AST clause_union_AST = null;
		AST union_AST = null;
		// create() with no arguments makes a node with no token, used only as a holder for the
		// where trees.
		AST t = astFactory.create();
		GeoSQLDefinition first = null;
		GeoSQLDefinition next = null;
		clauses = new ArrayList();
		
		try {      // for error handling
			// Each clause_select pushes and pops its own definition, so the stack is back to its
			// previous depth between selects.
			first = clause_select();
			if (0 == inputState.guessing)
			{
				union_AST = returnAST;
			}
			if ( 0==inputState.guessing )
			{
				t.addChild(union_AST);
				clauses.Add(first);
			}
			{    // ( ... )*
				for (;;)
				{
					if ((LA(1) == LITERAL_union))
					{
						match(LITERAL_union);
						next = clause_select();
						if (0 == inputState.guessing)
						{
							union_AST = returnAST;
						}
						if ( 0==inputState.guessing )
						{
							t.addChild(union_AST);
							clauses.Add(next);
						}
					}
					else
					{
						break;
					}
					
				}
			}    // ( ... )*
			if ( 0==inputState.guessing )
			{
				clause_union_AST = t;
			}
		}
		catch (RecognitionException ex)
		{
			if (0 == inputState.guessing)
			{
				reportError(ex);
				consume();
				consumeUntil(tokenSet_0_);
			}
			else
			{
				throw;
			}
		}
		returnAST = clause_union_AST;
		return clauses;
	}
	
	/// <summary>
	/// Creates a default ASTFactory if none is set yet, then applies the node-type limit.
	/// </summary>
	private void initializeFactory()
	{
		if (astFactory == null)
		{
			astFactory = new ASTFactory();
		}
		initializeASTFactory( astFactory );
	}
	
	/// <summary>
	/// Display names indexed by token type and used in error messages, so entry 4 is the name of
	/// TOK_COMMA. Several types share one display name, such as comparison operator. The array must
	/// stay in step with the constants above, entry for entry.
	/// </summary>
	public static readonly string[] tokenNames_ = new string[] {
		@"""<0>""",
		@"""EOF""",
		@"""<2>""",
		@"""NULL_TREE_LOOKAHEAD""",
		@"""comma""",
		@"""semicolon""",
		@"""colon""",
		@"""dot""",
		@"""operator""",
		@"""operator""",
		@"""operator""",
		@"""operator""",
		@"""operator""",
		@"""operator""",
		@"""comparison operator""",
		@"""comparison operator""",
		@"""comparison operator""",
		@"""comparison operator""",
		@"""comparison operator""",
		@"""comparison operator""",
		@"""comparison operator""",
		@"""right parenthesis""",
		@"""left parenthesis""",
		@"""personal function""",
		@"""TOK_IDENTIFIER""",
		@"""name first character""",
		@"""name character""",
		@"""a digit""",
		@"""an integer value""",
		@"""an floating point value""",
		@"""character string""",
		@"""character string""",
		@"""WhiteSpace""",
		@"""NewLine""",
		@"""ucase""",
		@"""UCASE""",
		@"""Ucase""",
		@"""UCase""",
		@"""upper""",
		@"""UPPER""",
		@"""Upper""",
		@"""lcase""",
		@"""LCASE""",
		@"""Lcase""",
		@"""LCase""",
		@"""lower""",
		@"""LOWER""",
		@"""Lower""",
		@"""closest""",
		@"""within""",
		@"""indexintersects""",
		@"""envelopeintersects""",
		@"""intersects""",
		@"""touches""",
		@"""crosses""",
		@"""contains""",
		@"""overlaps""",
		@"""resolve""",
		@"""Resolve""",
		@"""RESOLVE""",
		@"""point""",
		@"""POINT""",
		@"""Point""",
		@"""circle""",
		@"""CIRCLE""",
		@"""Circle""",
		@"""linestring""",
		@"""LINESTRING""",
		@"""Linestring""",
		@"""LineString""",
		@"""ring""",
		@"""RING""",
		@"""Ring""",
		@"""simplepolygon""",
		@"""SIMPLEPOLYGON""",
		@"""Simplepolygon""",
		@"""SimplePolygon""",
		@"""polyline""",
		@"""POLYLINE""",
		@"""Polyline""",
		@"""PolyLine""",
		@"""polygon""",
		@"""POLYGON""",
		@"""Polygon""",
		@"""like""",
		@"""LIKE""",
		@"""Like""",
		@"""nlike""",
		@"""NLIKE""",
		@"""NLike""",
		@"""Nlike""",
		@"""in""",
		@"""IN""",
		@"""In""",
		@"""iN""",
		@"""and""",
		@"""AND""",
		@"""And""",
		@"""or""",
		@"""OR""",
		@"""Or""",
		@"""oR""",
		@"""where""",
		@"""from""",
		@"""modifiers""",
		@"""modifier""",
		@"""select""",
		@"""first""",
		@"""union"""
	};
	
	
	/// <summary>
	/// Token sets stored as ANTLR bitsets, in which bit n stands for token type n. They serve as
	/// the second-token lookahead tests in postfixExpr and the qualified-identifier rules, and as
	/// the sets passed to consumeUntil in each rule's catch block. Their contents depend on the
	/// token numbering above and must change whenever that numbering does.
	/// </summary>
	public static readonly BitSet tokenSet_0_ = new BitSet(mk_tokenSet_0_());
	public static readonly BitSet tokenSet_1_ = new BitSet(mk_tokenSet_1_());
	public static readonly BitSet tokenSet_2_ = new BitSet(mk_tokenSet_2_());
	public static readonly BitSet tokenSet_3_ = new BitSet(mk_tokenSet_3_());
	public static readonly BitSet tokenSet_4_ = new BitSet(mk_tokenSet_4_());
	public static readonly BitSet tokenSet_5_ = new BitSet(mk_tokenSet_5_());
	/// <summary>
	/// tokenSet_6_ is the second-token test that decides whether postfixExpr tries its
	/// function-call predicate at all.
	/// </summary>
	public static readonly BitSet tokenSet_6_ = new BitSet(mk_tokenSet_6_());
	public static readonly BitSet tokenSet_7_ = new BitSet(mk_tokenSet_7_());
	public static readonly BitSet tokenSet_8_ = new BitSet(mk_tokenSet_8_());
	public static readonly BitSet tokenSet_9_ = new BitSet(mk_tokenSet_9_());
	public static readonly BitSet tokenSet_10_ = new BitSet(mk_tokenSet_10_());
	public static readonly BitSet tokenSet_11_ = new BitSet(mk_tokenSet_11_());
	public static readonly BitSet tokenSet_12_ = new BitSet(mk_tokenSet_12_());
	public static readonly BitSet tokenSet_13_ = new BitSet(mk_tokenSet_13_());
	public static readonly BitSet tokenSet_14_ = new BitSet(mk_tokenSet_14_());
	public static readonly BitSet tokenSet_15_ = new BitSet(mk_tokenSet_15_());
	public static readonly BitSet tokenSet_16_ = new BitSet(mk_tokenSet_16_());
	public static readonly BitSet tokenSet_17_ = new BitSet(mk_tokenSet_17_());
	public static readonly BitSet tokenSet_18_ = new BitSet(mk_tokenSet_18_());
	public static readonly BitSet tokenSet_19_ = new BitSet(mk_tokenSet_19_());
	
	
	/// <summary>
	/// Each mk_tokenSet method returns the 64-bit words backing one set. Arrays of two or four
	/// words differ only in how many words are allocated.
	/// </summary>
	private static long[] mk_tokenSet_0_()
	{
		long[] data = new long[]{ 2L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_1_()
	{
		long[] data = { 2097168L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_2_()
	{
		long[] data = { 128L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_3_()
	{
		long[] data = { 2097170L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_4_()
	{
		long[] data = { 2097938L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_5_()
	{
		long[] data = { 2109202L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_6_()
	{
		long[] data = { 6307602L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_7_()
	{
		long[] data = { 281461844344960L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_8_()
	{
		long[] data = { 281461846458258L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_9_()
	{
		long[] data = { 2113298L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_10_()
	{
		long[] data = { 4194066L, 21165597786112L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_11_()
	{
		long[] data = { 4194066L, 21715353600000L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_12_()
	{
		long[] data = { 2097154L, 21163451351040L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_13_()
	{
		long[] data = { 2097170L, 21165598834688L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_14_()
	{
		long[] data = { 2097154L, 17592186044416L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_15_()
	{
		long[] data = { 2097152L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_16_()
	{
		long[] data = { 2097154L, 20890720927744L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_17_()
	{
		long[] data = { 2097154L, 21148418965504L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_18_()
	{
		long[] data = { 2097154L, 21165598834688L, 0L, 0L};
		return data;
	}
	private static long[] mk_tokenSet_19_()
	{
		long[] data = { 0L, 549755813888L, 0L, 0L};
		return data;
	}
	
	/// <summary>
	/// Tells the factory the highest node type, 108, which is LITERAL_union. It must be raised if a
	/// token type above that is added.
	/// </summary>
	public static void initializeASTFactory( ASTFactory factory )
	{
		factory.setMaxNodeType(108);
	}
}
}
