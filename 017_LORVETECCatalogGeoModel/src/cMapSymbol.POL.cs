/*
 * Describes a polygon map symbol: on top of the base symbol it adds outline settings and an
 * optional texture fill, and it can copy, compare, persist and draw them. The texture bitmap is
 * loaded lazily by TextureImage from TextureFile and cached in m_oTextureImage. The TextureFile
 * setter throws the cache away when the name really changes, and Dispose releases it. Each
 * Serialize overload handles the base class first and then its own values, so the XML writer keeps
 * the element open for the extra attributes. The data-reader path reads two colour columns and
 * then swaps them.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	[Serializable()]
	public class cMapSymbolPOL : cMapSymbol
	{
		/// <summary>
		/// Backing path for TextureFile; the setter compares new values to it without regard to
		/// case.
		/// </summary>
		private string m_sTextureFile = string.Empty;
		/// <summary>
		/// Cached texture, owned by this instance: created by TextureImage and disposed by the
		/// TextureFile setter or Dispose.
		/// </summary>
		private System.Drawing.Bitmap m_oTextureImage = null;
		public bool Outline = true;
		public int OutlineColor = 0;
		public eSymbolLineStyles OutlineStyle;
		public bool ForceSolid = false;
		public bool ShowBackFaces = false;
		/// <summary>
		/// RenderSymbol does not read this; it is persisted only together with a non-empty
		/// TextureFile.
		/// </summary>
		public float TextureFactor = 0.1f;

		public cMapSymbolPOL() : base(eSymbolTypes.PolygonSymbol)
		{
		}//cMapSymbolPOL

		public cMapSymbolPOL(cMapSymbolPOL oSymbol) : base(oSymbol)
		{
		}//cMapSymbolPOL

		public override void Dispose ()
		{
			// Releases the cached bitmap before the base class cleans up.
			if(m_oTextureImage != null)
			{
				m_oTextureImage.Dispose();
				// Clearing the field means a later TextureImage call reloads the file instead of
				// returning a disposed bitmap.
				m_oTextureImage = null;
			}
			base.Dispose ();
		}
		public override int id()
		{
			// Adds 10000 when Outline is true, so outlined and plain symbols get different ids:
			// base id 37 gives 10037 with an outline and 37 without.
			return (int)((double)base.id() + 10000.0 * (double)Convert.ToInt32(this.Outline));
		}//id

		public override void Copy (cMapSymbol oSymbol)
		{
			base.Copy (oSymbol);

			// Base properties are always copied; the polygon fields are copied only when the
			// source reports the polygon base type, and the cast relies on that type matching its
			// class.
			if(oSymbol.BaseType != eSymbolTypes.PolygonSymbol) return;
			cMapSymbolPOL otherSymbol = (cMapSymbolPOL)oSymbol;

			OutlineColor = otherSymbol.OutlineColor;
			OutlineStyle = otherSymbol.OutlineStyle;
			Outline = otherSymbol.Outline;
			ForceSolid = otherSymbol.ForceSolid;
			// Goes through the property so a cached bitmap for a different file is dropped.
			TextureFile = otherSymbol.TextureFile;
			TextureFactor = otherSymbol.TextureFactor;
			ShowBackFaces = otherSymbol.ShowBackFaces;
		}//Copy

		/// <summary>
		/// Passing false keeps the base element open so the attributes below land on the same
		/// element; it is closed only when the caller asks.
		/// </summary>
		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			//Serialize base class properties
			//..............................
			base.Serialize (oXwriter, false);

			//Serialize derived class properties
			//..............................
			oXwriter.WriteAttributeString("OutlineColor", OutlineColor.ToString());
			// Written as the numeric byte value, which the XML reader parses back with
			// Convert.ToByte.
			oXwriter.WriteAttributeString("OutlineStyle", ((byte)OutlineStyle).ToString());
			oXwriter.WriteAttributeString("Outline", Outline.ToString());
			oXwriter.WriteAttributeString("ForceSolid", ForceSolid.ToString());
			oXwriter.WriteAttributeString("ShowBackFaces", ShowBackFaces.ToString());

			// Texture attributes are written only for a texture fill with a file name; otherwise
			// they are left out, and reading keeps the current TextureFile and TextureFactor.
			if(Style == (byte)eSymbolPolygonStyles.TextureFill
			   && TextureFile != null && TextureFile.Length > 0)
			{
				oXwriter.WriteAttributeString("TextureFile", TextureFile.ToString());
				// Formatted with ClassHelper.EngCultureInfo rather than the current culture, and
				// read back through ClassHelper.ToSingle.
				oXwriter.WriteAttributeString("TextureFactor", TextureFactor.ToString(ClassHelper.EngCultureInfo));
			}//if

			//close hrd element if requested
			if(bCloseHdrElement)
				oXwriter.WriteEndElement();
		}//Serialize

		/// <summary>
		/// OutlineColor and Outline are converted without an emptiness check, so they must be
		/// present; every later attribute is optional and keeps its current value when absent or
		/// empty.
		/// </summary>
		public override void Serialize(XPathNavigator oXreader)
		{
			//Serialize base class properties
			//..............................
			base.Serialize (oXreader);

			string sValue;
			//Serialize derived class properties
			//..............................
			OutlineColor = Convert.ToInt32(oXreader.GetAttribute("OutlineColor", string.Empty));
			Outline = Convert.ToBoolean(oXreader.GetAttribute("Outline", string.Empty));

			sValue = oXreader.GetAttribute("ForceSolid", string.Empty);
			if(sValue != null && sValue.Length > 0)
				ForceSolid = Convert.ToBoolean(sValue);
			sValue = oXreader.GetAttribute("OutlineStyle", string.Empty);
			if(sValue != null && sValue.Length > 0)
				OutlineStyle = (eSymbolLineStyles)Convert.ToByte(sValue);

			sValue = oXreader.GetAttribute("TextureFile", string.Empty);
			if(sValue != null && sValue.Length > 0)
			{
                TextureFile = sValue;
                // Read only when a texture file is present, matching what the writer emits.
                TextureFactor = ClassHelper.ToSingle(oXreader.GetAttribute("TextureFactor", string.Empty));
			}//if

			sValue = oXreader.GetAttribute("ShowBackFaces", string.Empty);
			if(sValue != null && sValue.Length > 0)
			{
				ShowBackFaces = Convert.ToBoolean(sValue);
			}//if
		}//Serialize

		public override void Serialize(IDataReader oFreader)
		{
			// The public overload always reads the panning field.
			Serialize(oFreader, false);
		}//Serialize

		/// <summary>
		/// Internal Serialization/Deserialization Routines
		/// </summary>
		/// <param name="oFreader"></param>
		/// <param name="bSkipPanningField"></param>
		internal override void Serialize(IDataReader oFreader, bool bSkipPanningField)
		{
			//Serialize base class properties
			//..............................
			base.Serialize (oFreader, bSkipPanningField);

			//Serialize derived class properties
			//..............................
			OutlineColor = ClassHelper.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("FillColor")));
			// Any non-zero integer in the Outline column means true.
			Outline = (ClassHelper.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("Outline"))) != 0);
			// After this swap the FillColor column ends up in Color and the value the base class
			// read into Color becomes OutlineColor; for example base Color 255 and FillColor 65280
			// give Color 65280 and OutlineColor 255.
			int nColorTmp = Color;
			Color = OutlineColor;
			OutlineColor = nColorTmp;

			#region "OutlineStyle Column"
			// Optional column: whether GetOrdinal returns -1 or throws for a missing column, and
			// whether GetByte fails, OutlineStyle keeps its value.
			try
			{
				int nOutLineStyleCol = oFreader.GetOrdinal("OutlineStyle");
				if (nOutLineStyleCol != -1)
					OutlineStyle = (eSymbolLineStyles)oFreader.GetByte(oFreader.GetOrdinal("OutlineStyle"));
			}
			catch {}
			#endregion

			#region "TextureFile Column"
			try
			{
				// TextureFile is assigned before TextureFactor is read, so if only the factor
				// column fails, the file name is kept and the factor stays unchanged.
				int nTextureFileCol = oFreader.GetOrdinal("TextureFile");
				if (nTextureFileCol != -1)
				{
					TextureFile = oFreader.GetValue(oFreader.GetOrdinal("TextureFile")).ToString();
					TextureFactor = ClassHelper.ToSingle(oFreader.GetValue(oFreader.GetOrdinal("TextureFactor")));
				}//if
		        }
			catch {}
			#endregion
		}//Serialize

		public override bool Equals(object Object)
		{
			// The base fields must match and the other object must be this type or derived from it
			// before the polygon fields are compared.
			if(!base.Equals (Object)
			   || !ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolPOL)))
			   return false;

			//if we are here then we are sure that the other class is
			//of type 'cMapSymbolPOL' or derived
			cMapSymbolPOL oOther = (cMapSymbolPOL)Object;

			// TextureFile is compared without regard to case; TextureFactor is an exact float
			// comparison.
			return (this.Outline == oOther.Outline
				&& this.OutlineColor == oOther.OutlineColor
				&& this.OutlineStyle == oOther.OutlineStyle
				&& this.ForceSolid == oOther.ForceSolid
				&& this.ShowBackFaces == oOther.ShowBackFaces
				&& this.TextureFactor == oOther.TextureFactor
				&& string.Compare(this.TextureFile, oOther.TextureFile, true) == 0);
		}//Equals
		/// <summary>
		/// GetHashCode
		/// </summary>
		public override int GetHashCode()
		{
			// Only base state feeds the hash; polygon fields that Equals compares are left out, so
			// symbols that differ only in them can share a hash code.
			return base.GetHashCode ();
		}//GetHashCode

		public string TextureFile
		{
			get
			{
				return m_sTextureFile;
			}
			set
			{
				// The cache is discarded only when the name differs ignoring case, so changing
				// just the letter case keeps the loaded bitmap.
				if (string.Compare(m_sTextureFile, value, true) != 0 && m_oTextureImage != null)
				{
					m_oTextureImage.Dispose ();
					m_oTextureImage = null;
				}
				m_sTextureFile = value;
			}//set
		}//TextureFile

		public System.Drawing.Bitmap TextureImage
		{
			get
			{
				// Loads only when nothing is cached, a name is set and the file exists; otherwise
				// the cached bitmap or null is returned.
				if(m_oTextureImage == null &&
					TextureFile != null && TextureFile.Length>0 && File.Exists(m_sTextureFile))
				{
					try
					{
						// Unless ForceSolid is set, every pixel with the top-left pixel's colour
						// becomes transparent; ForceSolid is read only here, so changing it later
						// has no effect until the image is reloaded.
						m_oTextureImage = BitmapHelper.FromFile(m_sTextureFile);

						//if it does not have a transparent pixel, create one
						//and make the top left corner of the image transparent
						if(!ForceSolid)
							m_oTextureImage.MakeTransparent(m_oTextureImage.GetPixel(0, 0));
					}
					catch(Exception exc)
					{
						// Exceptions are swallowed: if loading fails the cache stays null and the
						// next call tries again, and if the transparency step fails the loaded
						// bitmap is kept.
						string message = exc.Message;//for debugging
					}
				}//if
				return m_oTextureImage;
			}
		}//TextureImage

		/// <summary>
		/// Draws a preview in the cx by cy rectangle at x,y: a fill chosen by Style, then an
		/// optional outline.
		/// </summary>
		public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g,
			int x, int y, int cx, int cy)
		{
			// A disabled symbol draws nothing and reports Disabled rather than Ok.
			if(!m_bEnabled) return eRenderSymbolResults.Disabled;

			eSymbolPolygonStyles oStyle = (eSymbolPolygonStyles)this.Style;

			//Draw the form of the symbol
			//..............................
			switch(oStyle)
			{
				// NoneFill returns at once and skips the outline too; TransparentFill draws no
				// fill but still reaches the outline.
				case eSymbolPolygonStyles.NoneFill :	//none
							return eRenderSymbolResults.Ok;
				case eSymbolPolygonStyles.TransparentFill :	//transparent
							break;//no need to draw anything
				case eSymbolPolygonStyles.DownwardDiagonalFill :	//wide downward diagonal lines
							// The three hatch styles draw the symbol colour on a white background.
							g.FillRectangle (
								new HatchBrush(HatchStyle.LightDownwardDiagonal, ClassHelper.RgbToArgb(this.Color), System.Drawing.Color.White),
								x, y, cx, cy);
							break;
				case eSymbolPolygonStyles.UpwardDiagonalFill :	//upward diagonal lines
							g.FillRectangle (
								new HatchBrush(HatchStyle.LightUpwardDiagonal, ClassHelper.RgbToArgb(this.Color), System.Drawing.Color.White),
								x, y, cx, cy);
							break;
				case eSymbolPolygonStyles.DiagonalCrossFill :	//diagonal cross hatch
							g.FillRectangle (
								new HatchBrush(HatchStyle.DiagonalCross, ClassHelper.RgbToArgb(this.Color), System.Drawing.Color.White),
								x, y, cx, cy);
							break;
				case eSymbolPolygonStyles.CrossFill :	//hatch
						{
							// Both line sets use spacing taken from the width; with cx 20 the
							// lines sit at offsets 5, 10, 15 and 20 in each direction, whatever cy
							// is.
							int dx = cx / 4;
							Pen oPen = new System.Drawing.Pen(ClassHelper.RgbToArgb(this.Color));
							g.DrawLine (oPen, x, y + dx, x + cx, y + dx);
							g.DrawLine (oPen, x, y + dx*2, x + cx, y + dx*2);
							g.DrawLine (oPen, x, y + dx*3, x + cx, y + dx*3);
							g.DrawLine (oPen, x, y + dx*4, x + cx, y + dx*4);

							g.DrawLine (oPen, x + dx, y, x + dx, y + cy);
							g.DrawLine (oPen, x + dx*2, y, x + dx*2, y + cy);
							g.DrawLine (oPen, x + dx*3, y, x + dx*3, y + cy);
							g.DrawLine (oPen, x + dx*4, y, x + dx*4, y + cy);
							break;
						}
				case eSymbolPolygonStyles.HorizontalFill :	//horizontal hatch
						{
							// Integer division drops the remainder: cy 10 gives dy 2 and lines at
							// offsets 2, 4, 6 and 8.
							int dy = cy / 4;
							Pen oPen = new System.Drawing.Pen(ClassHelper.RgbToArgb(this.Color));
							g.DrawLine (oPen, x, y + dy, x + cx, y + dy);
							g.DrawLine (oPen, x, y + dy*2, x + cx, y + dy*2);
							g.DrawLine (oPen, x, y + dy*3, x + cx, y + dy*3);
							g.DrawLine (oPen, x, y + dy*4, x + cx, y + dy*4);
							break;
						}
				case eSymbolPolygonStyles.VerticalFill :	//vertical hatch
						{
							int dx = cx / 4;
							Pen oPen = new System.Drawing.Pen(ClassHelper.RgbToArgb(this.Color));
							g.DrawLine (oPen, x + dx, y, x + dx, y + cy);
							g.DrawLine (oPen, x + dx*2, y, x + dx*2, y + cy);
							g.DrawLine (oPen, x + dx*3, y, x + dx*3, y + cy);
							g.DrawLine (oPen, x + dx*4, y, x + dx*4, y + cy);
							break;
						}
				// The three gray styles differ only in the second argument passed to RgbToArgb:
				// 80, 120 or 150.
				case eSymbolPolygonStyles.LightGrayFill :	//light gray solid fill
							g.FillRectangle (
								new SolidBrush(ClassHelper.RgbToArgb(this.Color, 80)),
								x, y, cx, cy);
							break;
				case eSymbolPolygonStyles.GrayFill :	//gray solid fill
							g.FillRectangle (
								new SolidBrush(ClassHelper.RgbToArgb(this.Color, 120)),
								x, y, cx, cy);
							break;
				case eSymbolPolygonStyles.DarkGrayFill :	//dark gray solid fill
							g.FillRectangle (
								new SolidBrush(ClassHelper.RgbToArgb(this.Color, 150)),
								x, y, cx, cy);
							break;
				case eSymbolPolygonStyles.TextureFill :	//texture file
						{
							// Reading the property may load the file; when no image is available
							// the fill is skipped.
							System.Drawing.Bitmap oTextureImage = this.TextureImage;
							if(oTextureImage!=null)
							{
								// The whole source image is stretched to fit the destination
								// rectangle.
								g.DrawImage(
									oTextureImage,
									new Rectangle(x, y, cx, cy),
									0,
									0,
									oTextureImage.Width,
									oTextureImage.Height,
									System.Drawing.GraphicsUnit.Pixel);
							}//if
							break;
						}
				case eSymbolPolygonStyles.SolidFill :	//solid
				// SolidFill and any style value not listed above get a plain fill in the symbol
				// colour.
				default :
							g.FillRectangle (
								new SolidBrush(ClassHelper.RgbToArgb(this.Color)),
								x, y, cx, cy);
							break;
			}//sw


			//Draw the outline
			//..................
			if(this.Outline && this.OutlineStyle != eSymbolLineStyles.NoneLine)
			{
				// The pen width is Width capped at 5: Width 3 draws 3 pixels wide and Width 8
				// draws 5.
				Pen oPen = new System.Drawing.Pen(
								ClassHelper.RgbToArgb(this.OutlineColor),
								(float)(this.Width <= 5 ? this.Width : 5));

				// Line styles not listed here leave the pen at its default dash style.
				switch(this.OutlineStyle)
				{
					case eSymbolLineStyles.SolidLine: oPen.DashStyle = DashStyle.Solid; break;
					case eSymbolLineStyles.DashLine: oPen.DashStyle = DashStyle.Dash; break;
					case eSymbolLineStyles.DotLine: oPen.DashStyle = DashStyle.Dot; break;
					case eSymbolLineStyles.DashDotLine: oPen.DashStyle = DashStyle.DashDot; break;
					case eSymbolLineStyles.DashDotDotLine: oPen.DashStyle = DashStyle.DashDotDot; break;
				}//sw
				g.DrawRectangle (oPen, x, y, cx, cy);
			}//if

			return eRenderSymbolResults.Ok;
		}//RenderSymbol

	}//cMapSymbolPOL
}//NameSpace
