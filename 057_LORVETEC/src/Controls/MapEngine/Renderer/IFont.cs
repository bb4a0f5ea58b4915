/*
 * Draws map text labels: a base class lays out strings from per-glyph metrics, and a cache holds
 * the fonts the renderer creates. CalculateStringExt measures a string into per-line widths and
 * heights held in shared fields. RenderChars reads those fields to move the renderer's matrix for
 * vertical and horizontal justification, then hands each glyph to the subclass's RenderChar.
 * cFonts builds a key from style flags, name and, for locked-height text, the height, and asks the
 * renderer for a new font only when the key is missing.
 */
using System;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.Win32;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.MapEngine.Renderer
{
	public abstract class IFont : IDisposable
	{
		public abstract void Render(IRenderer oRenderer, cElement oElement, string sText, cMapSymbolTXT oSymbol, tPoint3D oOrigin, tPoint3D oOffset, eAlignmentTypes eUseAlignment, double dRotation, double dHeight);

		public IFont()
		{
		}

		/// <summary>
		/// The finalizer calls the virtual Dispose, so an override can also run during
		/// finalization.
		/// </summary>
		~IFont()
		{
			Dispose();
		}

		public virtual void Dispose()
		{
		}
	}

	#region // TTF Font Simulator

	/// <summary>
	/// Lays out text from the glyph metrics array m_pgmfs, indexed by character code; a subclass
	/// must fill it before measuring or rendering, and Dispose drops it.
	/// </summary>
	abstract class cMyFont : IFont
	{
		/// <summary>
		/// Initial line capacity; the per-line width and height arrays start at this size and
		/// grow when a string holds more lines.
		/// </summary>
		protected const int ms_nMaxLines = 10;

		protected enum eTokensTTF { tBEGIN, tMIDDLE, tEND }

		protected float m_fCordalDeviation = 0.001f;   // fine tune based on font
		protected float m_fCharDepth = 0.0001f;
		protected float m_fPointSize = 10.0f;
		protected float m_fSpacing = 1.0f;

		protected static float ms_fLineSpacing = 0.2f;
		protected static float ms_fCharSpacing = 0.1f;

		protected short m_nNumLines;
		protected float m_fMaxStringWidth;
		protected float m_fMaxStringHeight;
		protected float m_fMaxCharWidth;
		protected float m_fMaxCharHeight;
		protected float[] m_fLineWidth = new float[ms_nMaxLines];
		protected float[] m_fLineHeight = new float[ms_nMaxLines];

		protected Win32.GLYPHMETRICSFLOAT[] m_pgmfs;

		protected eTokensTTF m_enumJustifyX = eTokensTTF.tMIDDLE;
		protected eTokensTTF m_enumJustifyY = eTokensTTF.tMIDDLE;

		protected cMyFont()
		{
		}

		protected abstract void RenderChar(IRenderer oRenderer, byte iAsciiCode);

		public override void Dispose()
		{
			m_pgmfs = null;
			base.Dispose();
		}

		/// <summary>
		/// Shifts the origin by the whole scaled string height along the rotated up direction:
		/// tBEGIN moves it down, tEND moves it up, tMIDDLE leaves it alone, and only eJustifyY is
		/// read. With no rotation, scale 2 and height 3, tBEGIN lowers y by 6.
		/// </summary>
		protected tPoint3D FixCalculatedStringExt(tPoint3D oOrigin, double dTextRotation, double sTextScale, eTokensTTF eJustifyX,
			eTokensTTF eJustifyY)
		{
			switch (eJustifyY)
			{
				case eTokensTTF.tBEGIN:
					if (dTextRotation == 0)
						oOrigin.y -= (sTextScale * m_fMaxStringHeight);
					else
					{
						double height2 = sTextScale * m_fMaxStringHeight;
						double angrad = Math2.ToRadians(dTextRotation);

						oOrigin.y -= height2 * Math.Cos(angrad);
						oOrigin.x += height2 * Math.Sin(angrad);
					}
					break;

				case eTokensTTF.tEND:
					if (dTextRotation == 0)
						oOrigin.y += m_fMaxStringHeight * sTextScale;
					else
					{
						double height2 = sTextScale * m_fMaxStringHeight;
						double angrad = Math2.ToRadians(dTextRotation);

						oOrigin.y += height2 * Math.Cos(angrad);
						oOrigin.x -= height2 * Math.Sin(angrad);
					}
					break;
			}

			return oOrigin;
		}

		protected static void CalculateJustify(eAlignmentTypes Alignment, out eTokensTTF peJustifyX, out eTokensTTF peJustifyY)
		{
			switch (Alignment)
			{
				case eAlignmentTypes.LeftBottom: peJustifyX = eTokensTTF.tBEGIN; peJustifyY = eTokensTTF.tBEGIN; break;
				case eAlignmentTypes.LeftCenter: peJustifyX = eTokensTTF.tBEGIN; peJustifyY = eTokensTTF.tMIDDLE; break;
				case eAlignmentTypes.LeftTop: peJustifyX = eTokensTTF.tBEGIN; peJustifyY = eTokensTTF.tEND; break;
				case eAlignmentTypes.CenterBottom: peJustifyX = eTokensTTF.tMIDDLE; peJustifyY = eTokensTTF.tBEGIN; break;
				case eAlignmentTypes.CenterCenter: peJustifyX = eTokensTTF.tMIDDLE; peJustifyY = eTokensTTF.tMIDDLE; break;
				case eAlignmentTypes.CenterTop: peJustifyX = eTokensTTF.tMIDDLE; peJustifyY = eTokensTTF.tEND; break;
				case eAlignmentTypes.RightBottom: peJustifyX = eTokensTTF.tEND; peJustifyY = eTokensTTF.tBEGIN; break;
				case eAlignmentTypes.RightCenter: peJustifyX = eTokensTTF.tEND; peJustifyY = eTokensTTF.tMIDDLE; break;
				case eAlignmentTypes.RightTop: peJustifyX = eTokensTTF.tEND; peJustifyY = eTokensTTF.tEND; break;

				default: peJustifyX = eTokensTTF.tMIDDLE; peJustifyY = eTokensTTF.tMIDDLE; break;
			}
		}

		/// <summary>
		/// A line's width is the sum of each glyph's CellIncX times m_fSpacing, and its height is
		/// its tallest BlackBoxY.
		/// </summary>
		protected void CalculateStringExt(string sText)
		{
			// Reset variables
			m_fMaxCharHeight = 0.0f;
			m_fMaxCharWidth = 0.0f;
			m_fMaxStringHeight = 0.0f;
			m_fMaxStringWidth = 0.0f;
			m_nNumLines = 0;

			// Set up variables
			int i;
			int n = sText.Length;
			byte code = 0x00;
			float fLineHeight = 0.0f;
			float fLineWidth = 0.0f;
			float fLineSpace = ms_fLineSpacing * m_fSpacing;
			float fCharSpace = ms_fCharSpacing;

			// Determine string extremes
			for (i = 0; i < n; i++)
			{
				// The byte cast keeps the low 8 bits, so each character indexes m_pgmfs by those
				// bits.
				code = (byte)sText[i];
				// ms_nMaxLines equals 10, the line-feed code, so line feeds are skipped and add no
				// width.
				if (code == ms_nMaxLines)
					continue; // Seetup chars

				// A carriage return closes the current line; m_nNumLines is then both the count of
				// closed lines and the index of the line in progress.
				if (code == 0x0D) // Is Enter???
				{
					m_fLineWidth[m_nNumLines] = fLineWidth;
					m_fLineHeight[m_nNumLines] = fLineHeight;
					fLineHeight = 0.0f;
					fLineWidth = 0.0f;
					m_nNumLines++;
					// Doubling once the index reaches capacity keeps the next slot, including the
					// store after the loop, in range; the tenth carriage return grows 10 slots to
					// 20.
					if (m_nNumLines >= m_fLineWidth.Length)
					{
						Array.Resize(ref m_fLineWidth, m_fLineWidth.Length * 2);
						Array.Resize(ref m_fLineHeight, m_fLineHeight.Length * 2);
					}
				}
				else
				{
					fLineWidth += m_pgmfs[code].CellIncX * m_fSpacing;
					if (m_pgmfs[code].BlackBoxY > fLineHeight)
						fLineHeight = m_pgmfs[code].BlackBoxY;

					if (m_pgmfs[code].BlackBoxY > m_fMaxCharHeight)
						m_fMaxCharHeight = m_pgmfs[code].BlackBoxY;
					if (m_pgmfs[code].CellIncX > m_fMaxCharWidth)
						m_fMaxCharWidth = m_pgmfs[code].CellIncX;
				}
			}
			// The last line is stored here, so an empty string still yields one line of zero size.
			m_fLineWidth[m_nNumLines] = fLineWidth;
			m_fLineHeight[m_nNumLines] = fLineHeight;

			// Calc extremes
			for (i = 0; i <= m_nNumLines; i++)
			{
                if (m_fLineWidth[i] > m_fMaxStringWidth)
                    m_fMaxStringWidth = m_fLineWidth[i];
                // Each line adds its height plus fLineSpace times its index: three lines of height
                // 1 with fLineSpace 0.2 give 1 + 1.2 + 1.4 = 3.6.
                m_fMaxStringHeight += m_fLineHeight[i] + fLineSpace * i;
            }
		}

		/// <summary>
		/// With bCalculateStringExt false, the extents left by the last CalculateStringExt call are
		/// used, so they must describe the same text.
		/// </summary>
		protected void RenderChars(IRenderer oRenderer, string sText, bool bCalculateStringExt)
		{
			// Manage alignoment
			if (bCalculateStringExt)
				CalculateStringExt(sText);

			byte code = 0x00;
			int j = 0;
			int i, l;
			int n = sText.Length;
			float fLineSpace = ms_fLineSpacing * m_fSpacing;
			float fCharSpace = ms_fCharSpacing;
			// bBegin is true at the start and after each line feed; the next character then pushes
			// a matrix and applies the line's start offset.
			bool bBegin = true;

			// Render
			for (i = 0; i < n; i++)
			{
				code = (byte)sText[i];
				if (code == ms_nMaxLines)
				{
					bBegin = true;
					continue; // Seetup chars
				}

				if (bBegin)
				{
					// The vertical offset is applied once, before the first push, so it shifts
					// every line. For tMIDDLE with two lines of height 1 and fLineSpace 0.2 it is
					// -0.5 + 0.6 = 0.1.
					if (i == 0)
					{
						switch (m_enumJustifyY)
						{
							case eTokensTTF.tBEGIN:
								{
									oRenderer.Translate(0, m_fMaxStringHeight - m_fLineHeight[0], 0);
								}
								break;
							case eTokensTTF.tMIDDLE:
								{
									float fHeight = -m_fLineHeight[0] / 2.0f;
									for (l = 0; l < m_nNumLines; l++)
										fHeight += (m_fLineHeight[l] + fLineSpace) / 2.0f;
									oRenderer.Translate(0, fHeight, 0);
								}
								break;
							case eTokensTTF.tEND:
								{
									oRenderer.Translate(0, -m_fLineHeight[0], 0);
								}
								break;
						}
					}
					oRenderer.PushMatrix();
				}

				// A carriage return pops back to the matrix pushed at the line's start; each case
				// below then moves down by the tallest character plus the gap and advances j to
				// the next line's width. In a CR LF pair, the LF sets bBegin, so the next
				// character pushes a fresh matrix.
				if (code == 0x0D) // Is Enter???
					oRenderer.PopsMatrix();

				switch (m_enumJustifyX)
				{
					case eTokensTTF.tBEGIN:
						if (code == 0x0D) // Is Enter???
						{
							oRenderer.Translate(0, -(m_fMaxCharHeight + fLineSpace), 0);
							j++;
							continue;
						}

						// After a line's first glyph, only the spacing surplus is added:
						// m_fSpacing 1.2 and CellIncX 0.5 add 0.1.
						if (!bBegin) oRenderer.Translate(m_pgmfs[code].CellIncX * (m_fSpacing - 1f), 0, 0);
						break;
					case eTokensTTF.tMIDDLE:
						if (code == 0x0D) // Is Enter???
						{
							oRenderer.Translate(0, -(m_fMaxCharHeight + fLineSpace), 0);
							j++;
							continue;
						}

						// Centred lines start half their measured width to the left; right-aligned
						// lines start their full width to the left.
						if (bBegin) oRenderer.Translate(-m_fLineWidth[j] * 0.5f, 0, 0);
						else oRenderer.Translate(m_pgmfs[code].CellIncX * (m_fSpacing - 1f), 0, 0);
						break;
					case eTokensTTF.tEND:
						if (code == 0x0D) // Is Enter???
						{
							oRenderer.Translate(0, -(m_fMaxCharHeight + fLineSpace), 0);
							j++;
							continue;
						}

						if (bBegin) oRenderer.Translate(-m_fLineWidth[j], 0, 0);
						else oRenderer.Translate(m_pgmfs[code].CellIncX * (m_fSpacing - 1f), 0, 0);
						break;
				}

				switch (code)
				{
					case 0x0A: // Is Line Feed???
						break;
					case 0x0D: // Is Enter???
						break;
					default:
						RenderChar(oRenderer, code);
						break;
				}
				if (i == (n - 1))
					oRenderer.PopsMatrix();
				bBegin = false;
			}
		}
	}

	/// <summary>
	/// Caches fonts in a Hashtable by a key string; the cache owns the fonts it creates and
	/// disposes them.
	/// </summary>
	[Serializable]
	public class cFonts : System.Collections.Hashtable, IDisposable
	{
		public cFonts()
		{
		}

		public cFonts(int capacity)
			: base(capacity)
		{
		}

		public virtual void Dispose()
		{
			if (Count > 0)
			{
				foreach (IFont oFont in Values)
					oFont.Dispose();
				Clear();
			}
		}

		public IFont this[IRenderer oRenderer, string sFontName]
		{
			get
			{
				return this[oRenderer, sFontName, false, false, false, false, 10, false];
			}
		}

		public IFont this[IRenderer oRenderer, cMapSymbolTXT oSymbol]
		{
			get
			{
				// The symbol's Width is truncated to an int and used as the font height.
				return this[oRenderer, oSymbol.FontName, oSymbol.Bold, oSymbol.Italic, oSymbol.Underline, oSymbol.Strikeout, (int) oSymbol.Width, (oSymbol.Style == (int) eSymbolTextStyles.LockedHeight)];
			}
		}

		public IFont this[IRenderer oRenderer, string sFontName, bool bBold, bool bItalic, bool bUnderline, bool bStrikeout, int iFontHeight, bool bLockedHeight]
		{
			get
			{
				string sKey;

				// The key is four style digits, a digit that is 0 when the height is locked, the
				// height (for locked fonts only) and the name: bold, locked, height 12 gives
				// "10000:12:Name", and unlocked gives "10001:Name". Unlocked requests of different
				// heights share one entry, created at the first request's height.
				if (bLockedHeight)
					sKey = string.Format("{0}{1}{2}{3}{4}:{5}:{6}", Convert.ToInt32(bBold), Convert.ToInt32(bItalic),
									  Convert.ToInt32(bUnderline), Convert.ToInt32(bStrikeout), Convert.ToInt32(!bLockedHeight),
									  iFontHeight, sFontName);
				else
					sKey = string.Format("{0}{1}{2}{3}{4}:{5}", Convert.ToInt32(bBold), Convert.ToInt32(bItalic),
									   Convert.ToInt32(bUnderline), Convert.ToInt32(bStrikeout), Convert.ToInt32(!bLockedHeight),
									   sFontName);

				if (!ContainsKey(sKey))
				{
					IFont oFont = oRenderer.CreateFont(sFontName, bBold, bItalic, bUnderline, bStrikeout, iFontHeight, bLockedHeight);
					Add(sKey, oFont);
					return oFont;
				}

				return (IFont)this[sKey];
			}
		}
	}
	#endregion
}
