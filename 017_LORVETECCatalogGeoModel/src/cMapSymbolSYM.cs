#pragma warning disable 1591

using System;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	#region Enumerations

	#endregion

	#region Interfaces

	#endregion

	#region Delegates

	#endregion

	#region Classes

	/// <summary>
	/// Picture Symbol.
	/// </summary>
	[Serializable]
	public class cMapSymbolSYM : cMapSymbol
	{
		#region Variables

		public bool AnimatePicture;
		public string SymbolDirectory = string.Empty;
		public string SymbolField = string.Empty;
		public string SymbolExtension = "jpg";
		public tPoint3D Offset = tPoint3D.Empty;
		public tPoint3D Rotation = tPoint3D.Empty;
		/// <summary>
		/// Defaults to 1 on each axis so an unscaled picture keeps its size.
		/// </summary>
		public tPoint3D Scale = new tPoint3D(1, 1, 1);
		public string PictureFile = string.Empty;
		public int TransparentColor = -1;
		public int FdIndex = -2;

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize Symbol.
		/// </summary>
		public cMapSymbolSYM() : base(eSymbolTypes.PictureSymbol) { }

		/// <summary>
		/// The base copy constructor runs the virtual Copy, so the picture fields are copied too.
		/// </summary>
		public cMapSymbolSYM(cMapSymbolSYM oSymbol) : base(oSymbol) { }

		#endregion

		#region Methods

		public override bool Equals(object Object)
		{
			if (!base.Equals(Object))
				return false;

			if (!(ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolSYM))))
				return false;

			cMapSymbolSYM oXMO = (cMapSymbolSYM)Object;
			// Paths, field and extension compare case-insensitively, so "JPG" and "jpg" count as
			// equal.
			return (
				(TransparentColor == oXMO.TransparentColor) &&
				(Offset == oXMO.Offset) &&
				(Rotation == oXMO.Rotation) &&
				(Scale == oXMO.Scale) &&
				(AnimatePicture == oXMO.AnimatePicture) &&
				(String.Compare(SymbolDirectory, oXMO.SymbolDirectory, true) == 0) &&
				(String.Compare(SymbolField, oXMO.SymbolField, true) == 0) &&
				(String.Compare(SymbolExtension, oXMO.SymbolExtension, true) == 0) &&
				(String.Compare(PictureFile, oXMO.PictureFile, true) == 0)
				);
		}

		/// <summary>
		/// The hash comes only from the base, so objects that are equal here also hash equal there.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy)
		{
			// A disabled symbol reports Disabled and draws nothing.
			if (!m_bEnabled)
				return eRenderSymbolResults.Disabled;

			return eRenderSymbolResults.Ok;
		}

		public override void Copy(cMapSymbol oSymbol)
		{
			base.Copy(oSymbol);
			// Picture fields are copied only from a source whose base type is a picture symbol;
			// other symbols copy just the base part.
			if (oSymbol.BaseType == eSymbolTypes.PictureSymbol)
			{
				SymbolDirectory = ((cMapSymbolSYM)oSymbol).SymbolDirectory;
				SymbolField = ((cMapSymbolSYM)oSymbol).SymbolField;
				SymbolExtension = ((cMapSymbolSYM)oSymbol).SymbolExtension;
				PictureFile = ((cMapSymbolSYM)oSymbol).PictureFile;
				TransparentColor = ((cMapSymbolSYM)oSymbol).TransparentColor;
				Offset = ((cMapSymbolSYM)oSymbol).Offset;
				Rotation = ((cMapSymbolSYM)oSymbol).Rotation;
				Scale = ((cMapSymbolSYM)oSymbol).Scale;
				AnimatePicture = ((cMapSymbolSYM)oSymbol).AnimatePicture;
			}
		}

		/// <summary>
		/// serialize to xml
		/// </summary>
		/// <param name="oXwriter">XML Writer</param>
		/// <param name="bCloseHdrElement">true to close header element</param>
		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			// False keeps the header element open so this class can append its own attributes; the
			// element is closed once, at the end.
			base.Serialize(oXwriter, false);
			oXwriter.WriteAttributeString("SymbolDirectory", SymbolDirectory);
			oXwriter.WriteAttributeString("SymbolField", SymbolField);
			oXwriter.WriteAttributeString("SymbolExtension", SymbolExtension);
			oXwriter.WriteAttributeString("PictureFile", PictureFile);
			oXwriter.WriteAttributeString("TransparentColor", TransparentColor.ToString());
			// Numbers are written with a fixed English culture so a decimal point, not a local
			// comma, is stored and reads back the same on any machine.
			oXwriter.WriteAttributeString("OffsetX", Offset.x.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("OffsetY", Offset.y.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("OffsetZ", Offset.z.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("RotationX", Rotation.x.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("RotationY", Rotation.y.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("RotationZ", Rotation.z.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("ScaleX", Scale.x.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("ScaleY", Scale.y.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("ScaleZ", Scale.z.ToString(ClassHelper.EngCultureInfo));
			// Written as "True" or "False", which Convert.ToBoolean accepts when loading.
			oXwriter.WriteAttributeString("AnimatePicture", AnimatePicture.ToString());
			oXwriter.WriteEndElement();
		}

		/// <summary>
		/// serialize from xml
		/// </summary>
		/// <param name="oXreader">XML Reader</param>
		public override void Serialize(XPathNavigator oXreader)
		{
			base.Serialize(oXreader);
			SymbolDirectory = oXreader.GetAttribute("SymbolDirectory", string.Empty);
			SymbolField = oXreader.GetAttribute("SymbolField", string.Empty);
			SymbolExtension = oXreader.GetAttribute("SymbolExtension", string.Empty);
			PictureFile = oXreader.GetAttribute("PictureFile", string.Empty);
			TransparentColor = ClassHelper.ToInt32(oXreader.GetAttribute("TransparentColor", string.Empty));
			Offset.x = ClassHelper.ToDouble(oXreader.GetAttribute("OffsetX", string.Empty));
			Offset.y = ClassHelper.ToDouble(oXreader.GetAttribute("OffsetY", string.Empty));
			Offset.z = ClassHelper.ToDouble(oXreader.GetAttribute("OffsetZ", string.Empty));
			Rotation.x = ClassHelper.ToDouble(oXreader.GetAttribute("RotationX", string.Empty));
			Rotation.y = ClassHelper.ToDouble(oXreader.GetAttribute("RotationY", string.Empty));
			Rotation.z = ClassHelper.ToDouble(oXreader.GetAttribute("RotationZ", string.Empty));
			Scale.x = ClassHelper.ToDouble(oXreader.GetAttribute("ScaleX", string.Empty));
			Scale.y = ClassHelper.ToDouble(oXreader.GetAttribute("ScaleY", string.Empty));
			Scale.z = ClassHelper.ToDouble(oXreader.GetAttribute("ScaleZ", string.Empty));
			string sAnimatePicture = oXreader.GetAttribute("AnimatePicture", string.Empty);
			// An absent or empty attribute leaves AnimatePicture at its current value, so older
			// XML without this attribute still loads.
			if ((sAnimatePicture != null) && (sAnimatePicture.Length > 0))
				AnimatePicture = Convert.ToBoolean(sAnimatePicture);
			// A zero scale component, as from a missing or unparsable attribute, is read as 1 so
			// the picture never collapses to nothing.
			if (Scale.x == 0.0)
				Scale.x = 1.0;
			if (Scale.y == 0.0)
				Scale.y = 1.0;
			if (Scale.z == 0.0)
				Scale.z = 1.0;
		}

		public override void ResolveAliases(cMapAliases oAliases)
		{
			// Empty or null paths are skipped so no alias expansion is attempted on them.
			if ((PictureFile != null) && (PictureFile.Length > 0))
				PictureFile = oAliases.Expand(PictureFile);
			if ((SymbolDirectory != null) && (SymbolDirectory.Length > 0))
				SymbolDirectory = oAliases.Expand(SymbolDirectory);
			base.ResolveAliases(oAliases);
		}

		public override void CollapseAliases(cMapAliases oAliases)
		{
			// Collapse mirrors ResolveAliases, turning expanded paths back into alias form before
			// saving.
			if ((PictureFile != null) && (PictureFile.Length > 0))
				PictureFile = oAliases.Collapse(PictureFile);
			if ((SymbolDirectory != null) && (SymbolDirectory.Length > 0))
				SymbolDirectory = oAliases.Collapse(SymbolDirectory);
			base.CollapseAliases(oAliases);
		}

		#endregion

	}
	#endregion
}
