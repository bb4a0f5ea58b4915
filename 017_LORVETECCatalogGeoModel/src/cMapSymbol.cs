using System;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Base of every map symbol: type, colour (RGB), width, style and the enabled flag.
	/// A symbol is written as one "MapSymbol" element whose "Type" attribute names its kind.
	/// </summary>
	[Serializable]
	public abstract class cMapSymbol : cMapGralObject, IDisposable
	{
		public delegate void DisposeSymbolEventHandler(cMapSymbol oSymbol);
		/// <summary> Raised by Dispose, so caches holding resources for a symbol can drop them </summary>
		public static event DisposeSymbolEventHandler OnDisposeSymbol;

		private eSymbolTypes	m_eType;
		public int				Color;
		public byte				Width = 1;
		public byte				Style;
		public bool				ShowInPanning = true;

		protected cMapSymbol(eSymbolTypes eType) : base(cMapGralObject.eMapObjectTypes.Symbol)
		{
			m_eType = eType;
		}

		/// <summary>
		/// Copy constructor: the virtual Copy runs here, so the derived fields are copied too.
		/// </summary>
		protected cMapSymbol(cMapSymbol oSymbol) : base(cMapGralObject.eMapObjectTypes.Symbol)
		{
			m_eType = oSymbol.m_eType;
			Copy(oSymbol);
		}

		public virtual void Dispose()
		{
			if(OnDisposeSymbol != null)
				OnDisposeSymbol(this);
		}

		#region Type

		public eSymbolTypes Type
		{
			get { return m_eType; }
		}

		/// <summary>
		/// The kind of geometry the symbol draws. A simple symbol's base type is its own type.
		/// </summary>
		public virtual eSymbolTypes BaseType
		{
			get { return m_eType; }
			set { }
		}

		public virtual int id()
		{
			return Style + 256 * Width;
		}

		/// <summary>
		/// The symbol as a simple one: a complex symbol gives its base child.
		/// </summary>
		public virtual cMapSymbol ToSingleSymbol()
		{
			return this;
		}

		/// <summary>
		/// True when the symbol, or for a complex symbol any of its children, is of one of the
		/// types in eTypes (a mask); with bOnlyEnabled, only enabled symbols count.
		/// </summary>
		public static bool HasSingleSymbol(cMapSymbol oSymbol, eSymbolTypes eTypes, bool bOnlyEnabled)
		{
			if(oSymbol == null) return false;
			if(oSymbol.Type == eSymbolTypes.ComplexSymbol)
			{
				foreach(cMapSymbol oChild in ((cMapSymbolCPX)oSymbol).ChildSymbols)
					if(HasSingleSymbol(oChild, eTypes, bOnlyEnabled))
						return true;
				return false;
			}
			return (oSymbol.Type & eTypes) != 0 && (!bOnlyEnabled || oSymbol.m_bEnabled);
		}

		#endregion

		#region Factory

		public static cMapSymbol CreateObject(eSymbolTypes eType)
		{
			return CreateObject(eType, eSymbolTypes.NoneSymbol);
		}

		/// <summary>
		/// Creates an empty symbol of a kind; eBaseType is the base type of thematic symbols and
		/// the base child of complex ones.
		/// </summary>
		public static cMapSymbol CreateObject(eSymbolTypes eType, eSymbolTypes eBaseType)
		{
			switch(eType)
			{
				case eSymbolTypes.PointSymbol:		return new cMapSymbolPNT();
				case eSymbolTypes.LineSymbol:		return new cMapSymbolLNS();
				case eSymbolTypes.PolygonSymbol:	return new cMapSymbolPOL();
				case eSymbolTypes.TextSymbol:		return new cMapSymbolTXT();
				case eSymbolTypes.ZprojectSymbol:	return new cMapSymbolZPR();
				case eSymbolTypes.ZmdtSymbol:		return new cMapSymbolMDT();
				case eSymbolTypes.ThematicSymbol:	return new cMapSymbolTHM(eBaseType);
				case eSymbolTypes.PictureSymbol:	return new cMapSymbolSYM();
				case eSymbolTypes.GraphSymbol:		return new cMapSymbolGRH();
				case eSymbolTypes.ComplexSymbol:
					return eBaseType != eSymbolTypes.NoneSymbol ? new cMapSymbolCPX(CreateObject(eBaseType)) : new cMapSymbolCPX();
			}
			return null;
		}

		/// <summary>
		/// The symbol of a catalogue feature, for drawing an element of oGisFile as that feature:
		/// its kind (polygon, line, text or point) and its basic symbology (colour through the
		/// catalogue's palette, weight, DGN style as map style). Without a palette the colour is
		/// seeded by the feature id. A null feature gives null.
		/// </summary>
		public static cMapSymbol CreateObject(cEcfConfiguration.cFeature oFeature, cGisFile oGisFile)
		{
			if(oFeature == null) return null;
			cMapSymbol oSymbol = CreateObject(oFeature.IsPolygonType() ? eSymbolTypes.PolygonSymbol : oFeature.IsLineType() ? eSymbolTypes.LineSymbol
				: oFeature.IsTextType() ? eSymbolTypes.TextSymbol : eSymbolTypes.PointSymbol);
			int iLevel, iColor, iStyle, iWeight;
			oFeature.GetBasicSymbology(true, out iLevel, out iColor, out iStyle, out iWeight);
			int[] pPalette = oFeature.EcfOwnerContext != null ? oFeature.EcfOwnerContext.ColorPalette : null;
			Random pRandom = new Random(oFeature.id);
			oSymbol.Color = pPalette != null ? pPalette[iColor & 0xFF] : ClassHelper.ToRGB(pRandom.Next(255), pRandom.Next(255), pRandom.Next(255));
			oSymbol.Width = (byte)(iWeight + 1);
			if(oSymbol is cMapSymbolLNS) oSymbol.Style = (byte)iStyle;
			if(oSymbol is cMapSymbolPOL) ((cMapSymbolPOL)oSymbol).OutlineColor = oSymbol.Color;
			return oSymbol;
		}

		/// <summary>
		/// A new symbol equal to oSymbol.
		/// </summary>
		public static cMapSymbol CreateObject(cMapSymbol oSymbol)
		{
			if(oSymbol == null) return null;
			cMapSymbol oNewSymbol = CreateObject(oSymbol.Type, oSymbol.BaseType);
			oNewSymbol.Copy(oSymbol);
			return oNewSymbol;
		}

		public virtual void Copy(cMapSymbol oSymbol)
		{
			m_bEnabled		= oSymbol.m_bEnabled;
			Color			= oSymbol.Color;
			Width			= oSymbol.Width;
			Style			= oSymbol.Style;
			ShowInPanning	= oSymbol.ShowInPanning;
		}

		#endregion

		#region Descriptions and styles

		public virtual string GetDescriptionType()
		{
			return GetDescriptionType(this.Type);
		}

		public static string GetDescriptionType(eSymbolTypes eType)
		{
			switch(eType)
			{
				case eSymbolTypes.PointSymbol:		return "Puntos";
				case eSymbolTypes.LineSymbol:		return "Líneas";
				case eSymbolTypes.PolygonSymbol:	return "Polígonos";
				case eSymbolTypes.TextSymbol:		return "Textos";
				case eSymbolTypes.ZprojectSymbol:	return "Proyección en Z";
				case eSymbolTypes.ZmdtSymbol:		return "Desplazamiento sobre MDT";
				case eSymbolTypes.ThematicSymbol:	return "Temático";
				case eSymbolTypes.PictureSymbol:	return "Imagen";
				case eSymbolTypes.GraphSymbol:		return "Gráficos";
				case eSymbolTypes.ComplexSymbol:	return "Complejo";
			}
			return "Ninguno";
		}

		public virtual byte[] GetStyleValues()
		{
			return GetStyleValues(this.Type);
		}

		public virtual string[] GetStyleNames()
		{
			return GetStyleNames(this.Type);
		}

		/// <summary>
		/// The style values a symbol type offers, in the order of GetStyleNames.
		/// </summary>
		public static byte[] GetStyleValues(eSymbolTypes eType)
		{
			Array oValues;
			switch(eType)
			{
				case eSymbolTypes.PointSymbol:		oValues = Enum.GetValues(typeof(eSymbolPointStyles)); break;
				case eSymbolTypes.LineSymbol:		oValues = Enum.GetValues(typeof(eSymbolLineStyles)); break;
				case eSymbolTypes.PolygonSymbol:	oValues = Enum.GetValues(typeof(eSymbolPolygonStyles)); break;
				case eSymbolTypes.TextSymbol:		oValues = Enum.GetValues(typeof(eSymbolTextStyles)); break;
				case eSymbolTypes.GraphSymbol:
					return new byte[]{(byte)cMapSymbolGRH.eGraphTypes.BarColumn, (byte)cMapSymbolGRH.eGraphTypes.Stacked,
						(byte)cMapSymbolGRH.eGraphTypes.PercentStacked, (byte)cMapSymbolGRH.eGraphTypes.Pie, (byte)cMapSymbolGRH.eGraphTypes.Bitmap};
				default: return new byte[0];
			}
			// Enum.GetValues sorts by value, so the "none" style (255) comes last: put it first.
			byte[] pValues = new byte[oValues.Length];
			pValues[0] = 255;
			for(int i = 0, j = 1; i < oValues.Length; i++)
				if(Convert.ToInt32(oValues.GetValue(i)) != 255)
					pValues[j++] = (byte)Convert.ToInt32(oValues.GetValue(i));
			return pValues;
		}

		public static string[] GetStyleNames(eSymbolTypes eType)
		{
			switch(eType)
			{
				case eSymbolTypes.PointSymbol:
					return new string[]{"Ninguno", "Cuadrado", "Círculo", "Triángulo", "Aspa"};
				case eSymbolTypes.LineSymbol:
					return new string[]{"Ninguno", "Continua", "Discontinua", "Punteada", "Raya-punto", "Raya-punto-punto"};
				case eSymbolTypes.PolygonSymbol:
					return new string[]{"Ninguno", "Sólido", "Transparente", "Trama horizontal", "Trama vertical", "Diagonal ascendente",
						"Diagonal descendente", "Cuadrícula", "Cuadrícula diagonal", "Color claro", "Color medio", "Color oscuro", "Textura"};
				case eSymbolTypes.TextSymbol:
					return new string[]{"Ninguno", "Normal", "Altura fija"};
				case eSymbolTypes.GraphSymbol:
					return new string[]{"Barras", "Barras apiladas", "Barras apiladas en porcentaje", "Tarta", "Imagen"};
			}
			return new string[0];
		}

		#endregion

		#region Rendering

		public eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, Rectangle rBox)
		{
			return RenderSymbol(g, rBox.X, rBox.Y, rBox.Width, rBox.Height);
		}

		/// <summary> The pen of a line style: width capped at 5 for the legend box </summary>
		internal static Pen CreatePen(int iColor, int iWidth, eSymbolLineStyles eStyle)
		{
			Pen oPen = new Pen(ClassHelper.RgbToArgb(iColor), (float)(iWidth <= 5 ? Math.Max(iWidth, 1) : 5));
			switch(eStyle)
			{
				case eSymbolLineStyles.DashLine: oPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; break;
				case eSymbolLineStyles.DotLine: oPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; break;
				case eSymbolLineStyles.DashDotLine: oPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot; break;
				case eSymbolLineStyles.DashDotDotLine: oPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
			}
			return oPen;
		}

		#endregion

		#region Aliases

		public virtual void ResolveAliases(cMapAliases oAliases)
		{
		}

		public virtual void CollapseAliases(cMapAliases oAliases)
		{
		}

		#endregion

		#region Comparison

		public override bool Equals(object Object)
		{
			cMapSymbol oOther = Object as cMapSymbol;
			if(oOther == null) return false;
			return this.Type == oOther.Type
				&& this.BaseType == oOther.BaseType
				&& this.m_bEnabled == oOther.m_bEnabled
				&& this.Color == oOther.Color
				&& this.Width == oOther.Width
				&& this.Style == oOther.Style
				&& this.ShowInPanning == oOther.ShowInPanning;
		}

		public override int GetHashCode()
		{
			return (int)Type ^ Color ^ (id() << 12);
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the "MapSymbol" element with the base attributes; derived classes add theirs
		/// while it is open, so they pass bCloseHdrElement false.
		/// </summary>
		public virtual void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			oXwriter.WriteStartElement("MapSymbol");
			oXwriter.WriteAttributeString("Type", ((int)Type).ToString());
			oXwriter.WriteAttributeString("Enabled", m_bEnabled.ToString());
			oXwriter.WriteAttributeString("Color", Color.ToString());
			oXwriter.WriteAttributeString("Width", Width.ToString());
			oXwriter.WriteAttributeString("Style", Style.ToString());
			oXwriter.WriteAttributeString("ShowInPanning", ShowInPanning.ToString());
			if(bCloseHdrElement)
				oXwriter.WriteEndElement();
		}

		public void Serialize(XmlTextWriter oXwriter)
		{
			Serialize(oXwriter, true);
		}

		/// <summary>
		/// Reads the base attributes from a "MapSymbol" element; absent optional ones keep
		/// their values.
		/// </summary>
		public virtual void Serialize(XPathNavigator oXreader)
		{
			string sValue = oXreader.GetAttribute("Enabled", string.Empty);
			if(sValue != null && sValue.Length > 0)
				m_bEnabled = Convert.ToBoolean(sValue);
			Color = ClassHelper.ToInt32(oXreader.GetAttribute("Color", string.Empty));
			Width = (byte)ClassHelper.ToInt32(oXreader.GetAttribute("Width", string.Empty));
			Style = (byte)ClassHelper.ToInt32(oXreader.GetAttribute("Style", string.Empty));
			sValue = oXreader.GetAttribute("ShowInPanning", string.Empty);
			if(sValue != null && sValue.Length > 0)
				ShowInPanning = Convert.ToBoolean(sValue);
		}

		/// <summary>
		/// Reads the symbol from a configuration record (views or thematic values joined with
		/// the styles table).
		/// </summary>
		public virtual void Serialize(IDataReader oFreader)
		{
			Serialize(oFreader, false);
		}

		internal virtual void Serialize(IDataReader oFreader, bool bSkipPanningField)
		{
			Color = ClassHelper.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("Color")));
			Width = (byte)ClassHelper.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("Width")));
			Style = (byte)ClassHelper.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("IDstyle")));
			if(!bSkipPanningField)
				ShowInPanning = ClassHelper.ToInt32(oFreader.GetValue(oFreader.GetOrdinal("ShowInPanning"))) != 0;
		}

		#endregion
	}
}
