using System;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	[Serializable()]
	public class cMapSymbolZPR : cMapSymbol
	{
		public string ZprojectField = "zHeight";
		/// <summary>
		/// -1 is the default for the fixed height and offset.
		/// </summary>
		public double ZprojectFixed = -1;
		public string ZoffsetsField = "zOffset";
		public double ZoffsetsFixed = -1;
		public double ZprojectHgt = 0;
		public double ZprojectOff = 0;

		public bool Texturize = false;
		public string TextureDirectory = string.Empty;
		public string TextureField = string.Empty;
		public string TextureExtension = "jpg";

		//For faster access on recordset operations
		public int[] pFdIndexes = new int[3]{-2, -2, -2};

		public string PictureFile = string.Empty;

		public cMapSymbolZPR() : base(eSymbolTypes.ZprojectSymbol)
		{
		}//cMapSymbolZPR

		public cMapSymbolZPR(cMapSymbolZPR oSymbol):base(oSymbol)
		{
		}//cMapSymbolZPR

		public override bool Equals(object Object)
		{
			if(!base.Equals(Object)
				  || !ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolZPR)))
					return false;

			//if we are here then we are sure that the other class is
			//of type 'cMapSymbolZPR' or derived
			cMapSymbolZPR oOther = (cMapSymbolZPR)Object;

			// The ZprojectHgt and ZprojectOff values are neither compared here nor copied or
			// saved.
			return this.ZprojectFixed == oOther.ZprojectFixed
				&& this.ZoffsetsFixed == oOther.ZoffsetsFixed
				&& this.Texturize == oOther.Texturize
				&& string.Compare(this.ZprojectField, oOther.ZprojectField, true) == 0
				&& string.Compare(this.ZoffsetsField, oOther.ZoffsetsField, true) == 0
				&& string.Compare(this.TextureDirectory, oOther.TextureDirectory, true) == 0
				&& string.Compare(this.TextureField, oOther.TextureField, true) == 0
				&& string.Compare(this.TextureExtension, oOther.TextureExtension, true) == 0
				&& string.Compare(this.PictureFile, oOther.PictureFile, true) == 0;
		}//Equals
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}//GetHashCode

		public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g,
			int x, int y, int cx, int cy)
		{
			if(!m_bEnabled) return eRenderSymbolResults.Disabled;

			// Has no legend preview: an enabled symbol draws nothing but still reports Ok.
			return eRenderSymbolResults.Ok;
		}//RenderSymbol

		public override void Copy (cMapSymbol oSymbol)
		{
			base.Copy (oSymbol);

			if(oSymbol.BaseType != eSymbolTypes.ZprojectSymbol) return;
			cMapSymbolZPR otherSymbol = (cMapSymbolZPR)oSymbol;

			ZprojectField = otherSymbol.ZprojectField;
			ZprojectFixed = otherSymbol.ZprojectFixed;

			ZoffsetsField = otherSymbol.ZoffsetsField;
			ZoffsetsFixed = otherSymbol.ZoffsetsFixed;

			Texturize = otherSymbol.Texturize;
			TextureDirectory = otherSymbol.TextureDirectory;
			TextureField = otherSymbol.TextureField;
			TextureExtension = otherSymbol.TextureExtension;

			PictureFile = otherSymbol.PictureFile;
		}//Copy

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			//Serialize base class properties
			//..............................
			base.Serialize (oXwriter, false);
			//Serialize derived class properties
			//..............................
			oXwriter.WriteAttributeString("ZprojectField", ZprojectField);
			oXwriter.WriteAttributeString("ZprojectFixed", ZprojectFixed.ToString());
			oXwriter.WriteAttributeString("ZoffsetsField", ZoffsetsField);
			oXwriter.WriteAttributeString("ZoffsetsFixed", ZoffsetsFixed.ToString());
			oXwriter.WriteAttributeString("Texturize", Texturize.ToString());
			oXwriter.WriteAttributeString("TextureDirectory", TextureDirectory);
			oXwriter.WriteAttributeString("TextureField", TextureField);
			oXwriter.WriteAttributeString("TextureExtension", TextureExtension);
			oXwriter.WriteAttributeString("PictureFile", PictureFile);
			// The element is always closed here, whatever bCloseHdrElement says.
			oXwriter.WriteEndElement();
		}//Serialize

		public override void Serialize(XPathNavigator oXreader)
		{
			//Serialize base class properties
			//..............................
			base.Serialize (oXreader);

			//Serialize derived class properties
			//..............................
			this.ZprojectField = oXreader.GetAttribute("ZprojectField", string.Empty);
			this.ZprojectFixed = Convert.ToDouble(oXreader.GetAttribute("ZprojectFixed", string.Empty));
			this.ZoffsetsField = oXreader.GetAttribute("ZoffsetsField", string.Empty);
			this.ZoffsetsFixed = Convert.ToDouble(oXreader.GetAttribute("ZoffsetsFixed", string.Empty));

			string sValue;
			sValue = oXreader.GetAttribute("Texturize", string.Empty);
			// Texture and picture attributes are optional; absent or empty ones keep the current
			// values.
			if(sValue != null && sValue.Length > 0)
				this.Texturize = Convert.ToBoolean(sValue);
			sValue = oXreader.GetAttribute("TextureDirectory", string.Empty);
			if(sValue != null && sValue.Length > 0)
				this.TextureDirectory = sValue;
			sValue = oXreader.GetAttribute("TextureField", string.Empty);
			if(sValue != null && sValue.Length > 0)
				this.TextureField = sValue;
			sValue = oXreader.GetAttribute("TextureExtension", string.Empty);
			if(sValue != null && sValue.Length > 0)
				this.TextureExtension = sValue;
			sValue = oXreader.GetAttribute("PictureFile", string.Empty);
			if(sValue != null && sValue.Length > 0)
				this.PictureFile = sValue;
		}//Serialize
	}//cMapSymbolZPR
}//NameSpace
