// Stands in for the ANTLR 2 C# runtime (namespace antlr): tokens, the token stream a lexer
// offers and the buffer an LL(k) parser looks ahead in. Written from the calls of
// 018 GeoSQLParser and GeoSQLLexer; only what they use.
using System.Collections.Generic;

namespace antlr
{
	public interface IToken
	{
	}

	/// <summary>A token: its type, its text and where it starts.</summary>
	public class Token : IToken
	{
		public const int EOF_TYPE = 1;

		private int m_iType;
		private string m_sText;
		private int m_iLine;
		private int m_iColumn;

		public Token(int type, string text, int line, int column)
		{
			m_iType = type;
			m_sText = text;
			m_iLine = line;
			m_iColumn = column;
		}

		public int Type
		{
			get { return m_iType; }
			set { m_iType = value; }
		}

		public string getText() { return m_sText; }
		public int getLine() { return m_iLine; }
		public int getColumn() { return m_iColumn; }
	}

	/// <summary>What a lexer offers the parser: the next token, EOF_TYPE at the end (again and again).</summary>
	public interface TokenStream
	{
		Token nextToken();
	}

	/// <summary>
	/// Keeps the tokens read from the stream so the parser can look k tokens ahead, and mark and
	/// rewind for syntactic predicates. Tokens are read from the stream only when looked at.
	/// </summary>
	public class TokenBuffer
	{
		private TokenStream m_oInput;
		private List<Token> m_oTokens = new List<Token>();
		private int m_iPos = 0;

		public TokenBuffer(TokenStream input)
		{
			m_oInput = input;
		}

		// i-th token ahead, 1-based.
		public Token LT(int i)
		{
			while (m_oTokens.Count < m_iPos + i)
				m_oTokens.Add(m_oInput.nextToken());
			return m_oTokens[m_iPos + i - 1];
		}

		public int LA(int i)
		{
			return LT(i).Type;
		}

		public void consume()
		{
			LT(1);
			m_iPos++;
		}

		public int mark()
		{
			return m_iPos;
		}

		public void rewind(int mark)
		{
			m_iPos = mark;
		}
	}
}
