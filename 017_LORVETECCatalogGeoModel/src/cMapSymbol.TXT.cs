/*
 * Describes a text label symbol: font style flags, an alignment, and, for text, rotation and
 * height, either a column name or a fixed value, where double.MinValue marks a fixed value as
 * unset. The class can copy, compare and persist these values, convert them to and from a
 * System.Drawing Font, map numeric justification codes to alignments and back, and draw a 'T' as a
 * preview. When TextField is given in expression form, the setter hands it to
 * cGisFile.GetExprValidator and keeps the result, which TextFromExpression later resolves for each
 * element. The pFdIndexes array starts at -2 in every slot, and the TextField setter puts slot 0
 * back to -2 whenever the field name changes.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	[Serializable()]
	public class cMapSymbolTXT : cMapSymbol
	{
		public string FontName = "Arial";
		public bool Bold;
		public bool Italic;
		public bool Underline;
		public bool Strikeout;
		/// <summary>
		/// Used when no alignment is read from elsewhere; persisted as its integer value.
		/// </summary>
		public eAlignmentTypes Alignment = eAlignmentTypes.CenterBottom;
		public string AlignmentField = "Justification";
		private string m_sTextField = "Text";//private property
		public string TextFixed = string.Empty;
		public string RotationField = "Rotation";
		/// <summary>
		/// double.MinValue means unset; XML stores it as -1, and reading maps -1 back to
		/// double.MinValue.
		/// </summary>
		public double RotationFixed = double.MinValue;
		public string HeightField = "Height";
		public double HeightFixed = double.MinValue;
		public tPoint3D Offset = tPoint3D.Empty;
		public bool RenderArrow;

		//For faster access on recordset operations
		public int[] pFdIndexes = new int[4]{-2, -2, -2, -2};

		public cMapSymbolTXT() : base(eSymbolTypes.TextSymbol)
		{
			// With Width 0, ToFont produces an 8-point font.
			Width = 0;
		}//cMapSymbolTXT

		public cMapSymbolTXT(cMapSymbolTXT oSymbol):base(oSymbol)
		{
		}//cMapSymbolTXT

		public string	TextField
		{
			get
			{
				return m_sTextField;
			}//get
			set
			{
				// Expression form is a string of at least three characters that starts with the
				// character code 167 followed by '('; Substring drops those two and the final
				// character, so a six-character value with inner text a+b yields "a+b".
				if(value != null && value.Length > 2 && value[0] == 167 && value[1] == '(')
				{
					try
					{
						m_oExprValidator = cGisFile.GetExprValidator(value.Substring (2, value.Length - 3));
					}//try
					catch(Exception exc)
					{
						// When compiling fails the error is shown in a message box and the earlier
						// validator stays in place, but the new field text is still stored below.
						MessageBox.Show ("TextField:" + Environment.NewLine + exc.Message, "ERROR", MessageBoxButtons.OK,
											MessageBoxIcon.Information);
					}//catch
				}//if
				else
					m_oExprValidator = null;
				// The cached column index is reset only when the name really changes, which is an
				// exact, case-sensitive comparison.
				if(m_sTextField != value)
				{
					pFdIndexes[0] = -2;
					m_sTextField = value;
				}//if
			}//set
		}//TextField

		private object m_oExprValidator = null;
		public string TextFromExpression (cElement oElement)
		{
			// Without a compiled expression there is nothing to resolve.
			if(m_oExprValidator == null) return string.Empty;
			return cGisFile.ResolveExpr (m_oExprValidator, oElement);
		}//TextFromExpression

		public override bool Equals(object Object)
		{
			if(!base.Equals(Object)
				 || !ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolTXT)))
					return false;

			//if we are here then we are sure that the other class is
			//of type 'cMapSymbolTXT' or derived
			cMapSymbolTXT oOther = (cMapSymbolTXT)Object;

			// Unlike the polygon symbol, the string fields here are compared with case.
			return string.Compare(this.AlignmentField, oOther.AlignmentField) == 0
				&& this.Bold == oOther.Bold
				&& string.Compare(this.FontName, oOther.FontName) == 0
				&& this.HeightFixed == oOther.HeightFixed
				&& string.Compare(this.HeightField, oOther.HeightField) == 0
				&& this.Italic == oOther.Italic
				&& this.Offset == oOther.Offset
				&& this.RenderArrow == oOther.RenderArrow
				&& this.RotationFixed == oOther.RotationFixed
				&& string.Compare(this.RotationField, oOther.RotationField) == 0
				&& this.Strikeout == oOther.Strikeout
				&& string.Compare(this.TextField, oOther.TextField) == 0
				&& string.Compare(this.TextFixed, oOther.TextFixed) == 0
				&& this.Underline == oOther.Underline
				&& this.Alignment == oOther.Alignment;
		}//Equals

		public override int GetHashCode()
		{
			// Only base state feeds the hash, not the text fields compared in Equals.
			return base.GetHashCode();
		}//GetHashCode

		public virtual Font ToFont ()
		{
			//converts the properties to a font class.
			return new System.Drawing.Font (this.FontName, (float)this.Width + 8,
							(this.Bold ? FontStyle.Bold : 0)
							| (this.Italic ? FontStyle.Italic : 0)
							| (this.Underline ? FontStyle.Underline : 0)
							| (this.Strikeout ? FontStyle.Strikeout : 0));
		}//ToFont

		public virtual void LoadFont (Font oFont)
		{
			//loads the properties from a font class.
			this.FontName = oFont.Name;
			this.Bold =  ((oFont.Style & FontStyle.Bold) != 0);
			this.Italic = ((oFont.Style & FontStyle.Italic) != 0);
			this.Underline = ((oFont.Style & FontStyle.Underline) != 0);
			this.Strikeout = ((oFont.Style & FontStyle.Strikeout) != 0);
			// The reverse of ToFont: 12 points gives Width 4, and the byte cast truncates
			// fractions, so 10.5 points gives 2.
			this.Width = (byte)(oFont.SizeInPoints - 8);
		}//LoadFont

		/// <summary>
		/// Accepts codes 0 to 14: codes 3 to 5 map to the same alignments as 0 to 2, codes 12 to 14
		/// map to the same ones as 9 to 11, and any other code falls through.
		/// </summary>
		public static eAlignmentTypes ConvertJustToAlignment (int eJustification)
		{
			switch (eJustification)
			{
				case 0 :	//TOP_LEFT
					return eAlignmentTypes.LeftTop;
				case 1 :	//TOP_CENTER
					return eAlignmentTypes.CenterTop;
				case 2 :	//TOP_RIGHT
					return eAlignmentTypes.RightTop;

				case 3 :	//MIDDLE_LEFT
					return eAlignmentTypes.LeftTop;
				case 4 :	//MIDDLE_CENTER
					return eAlignmentTypes.CenterTop;
				case 5 :	//MIDDLE_RIGHT
					return eAlignmentTypes.RightTop;

				case 6 :	//BOTTOM_LEFT
					return eAlignmentTypes.LeftBottom;
				case 7 :	//BOTTOM_CENTER
					return eAlignmentTypes.CenterBottom;
				case 8 :	//BOTTOM_RIGHT
					return eAlignmentTypes.RightBottom;

				case 9 :	//CENTER_LEFT
					return eAlignmentTypes.LeftCenter;
				case 10 :	//CENTER_CENTER
					return eAlignmentTypes.CenterCenter;
				case 11 :	//CENTER_RIGHT
					return eAlignmentTypes.RightCenter;

				case 12 :	//CENTER_LEFT
					return eAlignmentTypes.LeftCenter;
				case 13 :	//CENTER_CENTER
					return eAlignmentTypes.CenterCenter;
				case 14 :	//CENTER_RIGHT
					return eAlignmentTypes.RightCenter;
			}//sw
			// Unknown codes return the value cast from -1.
			return (eAlignmentTypes)(-1);
		}//ConvertJustToAlignment

		/// <summary>
		/// A code round trip is not always the identity: 3 becomes LeftTop and then 0, and 9
		/// becomes LeftCenter and then 12.
		/// </summary>
		public static int ConvertAlignmentToJust (eAlignmentTypes eTextAlignment)
		{
			switch (eTextAlignment)
			{
				case eAlignmentTypes.LeftTop :	//TOP_LEFT
					return 0;
				case eAlignmentTypes.CenterTop :	//TOP_CENTER
					return 1;
				case eAlignmentTypes.RightTop :	//TOP_RIGHT
					return 2;

				case eAlignmentTypes.LeftBottom :	//BOTTOM_LEFT
					return 6;
				case eAlignmentTypes.CenterBottom :	//BOTTOM_CENTER
					return 7;
				case eAlignmentTypes.RightBottom :	//BOTTOM_RIGHT
					return 8;

				case eAlignmentTypes.LeftCenter :	//CENTER_LEFT
					return 12;
				case eAlignmentTypes.CenterCenter :	//CENTER_CENTER
					return 13;
				case eAlignmentTypes.RightCenter :	//CENTER_RIGHT
					return 14;
			}//sw
			return -1;
		}//ConvertAlignmentToJust

		public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g,
			int x, int y, int cx, int cy)
		{
			if(!m_bEnabled) return eRenderSymbolResults.Disabled;

			// Fixed 2-pixel pen in the symbol colour.
			Pen oPen = new System.Drawing.Pen(ClassHelper.RgbToArgb(this.Color), 2.0f);
			//Draw a 'T' on the symbol to mean text
			int dx = cx / 2;
			// With cx 24: dx 12, tt 6 and cc 8, so the foot runs from x+6 to x+18, the stem sits
			// at x+12, the top bar runs from x+4 to x+20 at y+4, and short ends hang 6 pixels down
			// from it.
			int tt = (cx / 4);
			int cc = (cx / 3);

			g.DrawLine (oPen, x + dx - tt, y + cy - 2, x + dx + tt, y + cy - 2);
			g.DrawLine (oPen, x + dx, y + cy - 2, x + dx, y + 4);
			g.DrawLine (oPen, x + dx - cc, y + 4, x + dx + cc, y + 4);

			g.DrawLine (oPen, x + dx - cc, y + 4, x + dx - cc, y + 4 + tt);
			g.DrawLine (oPen, x + dx + cc, y + 4, x + dx + cc, y + 4 + tt);

			return eRenderSymbolResults.Ok;
		}//RenderSymbol
		public override void Copy (cMapSymbol oSymbol)
		{
			base.Copy (oSymbol);

			// Text fields are copied only from another text symbol; the base properties are
			// already copied.
			if(oSymbol.BaseType != eSymbolTypes.TextSymbol) return;
			cMapSymbolTXT otherSymbol = (cMapSymbolTXT)oSymbol;

			FontName = otherSymbol.FontName;
			Bold = otherSymbol.Bold;
			Italic = otherSymbol.Italic;
			Underline = otherSymbol.Underline;
			Strikeout = otherSymbol.Strikeout;
			Alignment = otherSymbol.Alignment;
			AlignmentField = otherSymbol.AlignmentField;
			// Assigning through the property recompiles an expression and resets the cached column
			// index.
			TextField = otherSymbol.TextField;
			TextFixed = otherSymbol.TextFixed;
			RotationField = otherSymbol.RotationField;
			RotationFixed = otherSymbol.RotationFixed;
			HeightField = otherSymbol.HeightField;
			HeightFixed = otherSymbol.HeightFixed;
			Offset = otherSymbol.Offset;
			RenderArrow = otherSymbol.RenderArrow;
		}//Copy

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			//Serialize base class properties
			//..............................
			base.Serialize (oXwriter, false);

			//Serialize derived class properties
			//..............................
			double fRotation = RotationFixed, fHeight = HeightFixed;
			if(fHeight == double.MinValue)
				fHeight = -1;
			if(fRotation == double.MinValue)
				fRotation = -1;

			oXwriter.WriteAttributeString("FontName", FontName);
			oXwriter.WriteAttributeString("Bold", Bold.ToString());
			oXwriter.WriteAttributeString("Italic", Italic.ToString());
			oXwriter.WriteAttributeString("Underline", Underline.ToString());
			oXwriter.WriteAttributeString("Strikeout", Strikeout.ToString());
			// Alignment is written as its integer value.
			oXwriter.WriteAttributeString("Alignment", ((int)Alignment).ToString());
			oXwriter.WriteAttributeString("AlignmentField", AlignmentField);
			oXwriter.WriteAttributeString("TextField", TextField);
			oXwriter.WriteAttributeString("TextFixed", TextFixed);
			oXwriter.WriteAttributeString("RotationField", RotationField);
			oXwriter.WriteAttributeString("RotationFixed", fRotation.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("HeightField", HeightField);
			oXwriter.WriteAttributeString("HeightFixed", fHeight.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("OffsetX", Offset.x.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("OffsetY", Offset.y.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("OffsetZ", Offset.z.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("RenderArrow", RenderArrow.ToString());
			if(bCloseHdrElement)
				oXwriter.WriteEndElement();
		}//Serialize

		public override void Serialize(XPathNavigator oXreader)
		{
			//Serialize base class properties
			//..............................
			base.Serialize (oXreader);

			//Serialize derived class properties
			//..............................
			string sValue;
			// -1 becomes double.MinValue again, so a real fixed value of -1 comes back as unset
			// after a round trip.
			double fRotation = ClassHelper.ToDouble(oXreader.GetAttribute("RotationFixed", string.Empty));
			double fHeight = ClassHelper.ToDouble(oXreader.GetAttribute("HeightFixed", string.Empty));

			if(fHeight == -1)
				fHeight = double.MinValue;
			if(fRotation == -1)
				fRotation = double.MinValue;

			// These attributes are read unconditionally; a missing one gives an empty string,
			// which the Convert calls below reject.
			this.FontName = oXreader.GetAttribute("FontName", string.Empty);
			this.Bold = Convert.ToBoolean(oXreader.GetAttribute("Bold", string.Empty));
			this.Italic = Convert.ToBoolean(oXreader.GetAttribute("Italic", string.Empty));
			this.Underline = Convert.ToBoolean(oXreader.GetAttribute("Underline", string.Empty));
			this.Strikeout = Convert.ToBoolean(oXreader.GetAttribute("Strikeout", string.Empty));
			this.Alignment = (eAlignmentTypes)Convert.ToInt32(oXreader.GetAttribute("Alignment", string.Empty));

			// Set through the property so an expression is compiled and the column index is reset.
			this.TextField = oXreader.GetAttribute("TextField", string.Empty);
			this.TextFixed = oXreader.GetAttribute("TextFixed", string.Empty);
			this.RotationField = oXreader.GetAttribute("RotationField", string.Empty);
			this.RotationFixed = fRotation;
			this.HeightField = oXreader.GetAttribute("HeightField", string.Empty);
			this.HeightFixed = fHeight;

			sValue = oXreader.GetAttribute("AlignmentField", string.Empty);
			// A missing attribute and an empty one both read as empty; the cloned navigator tells
			// them apart without moving the reader, so only an explicit empty value clears
			// AlignmentField, while a missing one keeps the default.
			if(sValue != null && (sValue.Length > 0 || oXreader.Clone().MoveToAttribute("AlignmentField", string.Empty)))
				this.AlignmentField = sValue;
			this.Offset.x = ClassHelper.ToDouble(oXreader.GetAttribute("OffsetX", string.Empty));
			this.Offset.y = ClassHelper.ToDouble(oXreader.GetAttribute("OffsetY", string.Empty));
			this.Offset.z = ClassHelper.ToDouble(oXreader.GetAttribute("OffsetZ", string.Empty));
			sValue = oXreader.GetAttribute("RenderArrow", string.Empty);
			// RenderArrow is optional and keeps its current value when absent or empty.
			if(sValue != null && sValue.Length > 0)
				RenderArrow = Convert.ToBoolean(sValue);
		}//Serialize
	}//cMapSymbolTXT
}//NameSpace
