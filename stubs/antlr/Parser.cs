// Stands in for the ANTLR 2 C# runtime (namespace antlr): the LL(k) parser base classes that a
// generated parser (018 GeoSQLParser) derives from. Written from the generated code's calls;
// only what it uses.
using System;
using antlr.collections;

namespace antlr
{
	/// <summary>The input a parser reads: the token buffer, its file name and the guessing depth.</summary>
	public class ParserSharedInputState
	{
		public TokenBuffer input;
		public string filename;
		// Above 0 while a syntactic predicate is being tried: actions and tree building are off.
		public int guessing = 0;
	}

	public abstract class Parser
	{
		protected ParserSharedInputState inputState;
		protected string[] tokenNames;
		protected ASTFactory astFactory;
		protected AST returnAST;

		protected Parser(ParserSharedInputState state)
		{
			inputState = state;
		}

		public abstract int LA(int i);
		public abstract Token LT(int i);
		public abstract void consume();

		public virtual void setFilename(string f) { inputState.filename = f; }
		public virtual string getFilename() { return inputState.filename; }

		public virtual int mark() { return inputState.input.mark(); }
		public virtual void rewind(int pos) { inputState.input.rewind(pos); }

		/// <summary>Consumes the token of type t or throws MismatchedTokenException.</summary>
		public virtual void match(int t)
		{
			if (LA(1) != t)
				throw new MismatchedTokenException(tokenNames, LT(1), t, getFilename());
			consume();
		}

		/// <summary>Skips tokens until one of the set, or the end.</summary>
		public virtual void consumeUntil(collections.impl.BitSet set)
		{
			while (LA(1) != Token.EOF_TYPE && !set.member(LA(1)))
				consume();
		}

		public virtual void reportError(RecognitionException ex)
		{
			Console.Error.WriteLine(ex.Message);
		}
	}

	/// <summary>A parser with k tokens of lookahead over a TokenBuffer.</summary>
	public class LLkParser : Parser
	{
		protected int k;

		public LLkParser(ParserSharedInputState state, int k_) : base(state)
		{
			k = k_;
		}

		public LLkParser(TokenBuffer tokenBuf, int k_) : this(new ParserSharedInputState(), k_)
		{
			inputState.input = tokenBuf;
		}

		public LLkParser(TokenStream lexer, int k_) : this(new TokenBuffer(lexer), k_)
		{
		}

		public override int LA(int i) { return inputState.input.LA(i); }
		public override Token LT(int i) { return inputState.input.LT(i); }
		public override void consume() { inputState.input.consume(); }
	}
}
