// Stands in for the ANTLR 2 C# runtime (namespace antlr): tree nodes (child-sibling trees), the
// factory and pair a generated parser (018 GeoSQLParser) builds its trees with, and the token
// bit sets its decisions test. Written from the generated code's calls; only what it uses.
namespace antlr.collections
{
	/// <summary>A tree node: a type, a text, a first child and a next sibling.</summary>
	public interface AST
	{
		int Type { get; set; }
		string getText();
		AST getFirstChild();
		void setFirstChild(AST c);
		AST getNextSibling();
		void setNextSibling(AST n);
		// Appends c (with its siblings) after the last child.
		void addChild(AST c);
	}
}

namespace antlr.collections.impl
{
	/// <summary>A set of token types, one bit per type, 64 a word.</summary>
	public class BitSet
	{
		private long[] m_pBits;

		public BitSet(long[] bits)
		{
			m_pBits = bits;
		}

		public bool member(int el)
		{
			int n = el >> 6;
			if (el < 0 || n >= m_pBits.Length)
				return false;
			return (m_pBits[n] & (1L << (el & 63))) != 0;
		}
	}

	public class ASTArray
	{
	}
}

namespace antlr
{
	using antlr.collections;

	public class CommonAST : AST
	{
		private int m_iType;
		private string m_sText;
		private AST m_oDown;
		private AST m_oRight;

		public CommonAST()
		{
			m_sText = string.Empty;
		}

		public CommonAST(int type, string text)
		{
			m_iType = type;
			m_sText = text;
		}

		public int Type
		{
			get { return m_iType; }
			set { m_iType = value; }
		}

		public string getText() { return m_sText; }
		public AST getFirstChild() { return m_oDown; }
		public void setFirstChild(AST c) { m_oDown = c; }
		public AST getNextSibling() { return m_oRight; }
		public void setNextSibling(AST n) { m_oRight = n; }

		public void addChild(AST c)
		{
			if (c == null)
				return;
			if (m_oDown == null)
			{
				m_oDown = c;
				return;
			}
			AST last = m_oDown;
			while (last.getNextSibling() != null)
				last = last.getNextSibling();
			last.setNextSibling(c);
		}

		public override string ToString() { return m_sText; }
	}

	/// <summary>
	/// The tree a rule is building: its root and the last child added at the root's level.
	/// </summary>
	public class ASTPair
	{
		public AST root;
		public AST child;

		public void advanceChildToEnd()
		{
			if (child != null)
				while (child.getNextSibling() != null)
					child = child.getNextSibling();
		}
	}

	/// <summary>Builds nodes and links them into the tree held by an ASTPair.</summary>
	public class ASTFactory
	{
		private int m_iMaxNodeType;

		public void setMaxNodeType(int t)
		{
			m_iMaxNodeType = t;
		}

		public AST create()
		{
			return new CommonAST();
		}

		public AST create(int type, string text)
		{
			return new CommonAST(type, text);
		}

		public AST create(Token tok)
		{
			return (tok == null) ? null : new CommonAST(tok.Type, tok.getText());
		}

		/// <summary>
		/// Adds child at the root's level: it becomes the root when there is none, otherwise
		/// the first child of a root made by makeASTRoot, or the next sibling of the last one.
		/// </summary>
		public void addASTChild(ASTPair currentAST, AST child)
		{
			if (child == null)
				return;
			if (currentAST.root == null)
				currentAST.root = child;
			else if (currentAST.child == null)
				currentAST.root.setFirstChild(child);
			else
				currentAST.child.setNextSibling(child);
			currentAST.child = child;
			currentAST.advanceChildToEnd();
		}

		/// <summary>Puts root over what was built so far: the old root and its siblings become its children.</summary>
		public void makeASTRoot(ASTPair currentAST, AST root)
		{
			if (root == null)
				return;
			root.addChild(currentAST.root);
			currentAST.child = currentAST.root;
			currentAST.advanceChildToEnd();
			currentAST.root = root;
		}
	}
}
