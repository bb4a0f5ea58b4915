// Stands in for the ANTLR 2 C# runtime (namespace antlr): the exceptions a generated parser
// (018 GeoSQLParser) and its lexer throw and catch. Written from their calls; only what they use.
using System;

namespace antlr
{
	public class ANTLRException : Exception
	{
		public ANTLRException(string message) : base(message)
		{
		}
	}

	/// <summary>Input that does not fit the grammar; the message tells where ("line L:C: ...").</summary>
	public class RecognitionException : ANTLRException
	{
		public string fileName;
		public int line;
		public int column;

		public RecognitionException(string message, string fileName_, int line_, int column_)
			: base("line " + line_ + ":" + column_ + ": " + message)
		{
			fileName = fileName_;
			line = line_;
			column = column_;
		}

		internal static string Describe(Token tok)
		{
			return (tok.Type == Token.EOF_TYPE) ? "end of input" : "'" + tok.getText() + "'";
		}
	}

	/// <summary>No alternative of a rule starts with the token found.</summary>
	public class NoViableAltException : RecognitionException
	{
		public Token token;

		public NoViableAltException(Token t, string fileName_)
			: base("unexpected " + Describe(t), fileName_, t.getLine(), t.getColumn())
		{
			token = t;
		}
	}

	/// <summary>The token found is not the one the grammar expects.</summary>
	public class MismatchedTokenException : RecognitionException
	{
		public Token token;
		public int expecting;

		public MismatchedTokenException(string[] tokenNames, Token t, int expecting_, string fileName_)
			: base("expecting " + ((tokenNames != null && expecting_ >= 0 && expecting_ < tokenNames.Length) ? tokenNames[expecting_] : expecting_.ToString())
				+ ", found " + Describe(t), fileName_, t.getLine(), t.getColumn())
		{
			token = t;
			expecting = expecting_;
		}
	}

	public class SemanticException : RecognitionException
	{
		public SemanticException(string message, string fileName_, int line_, int column_)
			: base(message, fileName_, line_, column_)
		{
		}
	}

	public class TokenStreamException : ANTLRException
	{
		public TokenStreamException(string message) : base(message)
		{
		}
	}

	public class TokenStreamIOException : TokenStreamException
	{
		public TokenStreamIOException(string message) : base(message)
		{
		}
	}
}
