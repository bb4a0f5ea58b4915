/*
 * Holds a complex map symbol as an ordered list of child symbols. Child 0 supplies the geometry
 * kind, the legend drawing and the single-symbol form. Enable, dispose, alias, copy and comparison
 * calls reach every child as well as the base fields. Writing nests each child's "MapSymbol"
 * element inside the parent's own element. Reading rebuilds the list from those nested elements
 * through the type factory.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Complex symbol: a base symbol (child 0, the point, line or polygon look) plus further
	/// symbols drawn with it (labels, Z projection, thematics, graphs...). Children are written
	/// as "MapSymbol" elements inside its own.
	/// </summary>
	[Serializable]
	public class cMapSymbolCPX : cMapSymbol
	{
		public ArrayList ChildSymbols = new ArrayList();

		public cMapSymbolCPX() : base(eSymbolTypes.ComplexSymbol)
		{
		}

		/// <summary>
		/// Wraps a simple symbol, which becomes child 0; the complex symbol takes its base
		/// properties (the enabled state among them).
		/// </summary>
		public cMapSymbolCPX(cMapSymbol oBaseSymbol) : base(eSymbolTypes.ComplexSymbol)
		{
			// A null base leaves an empty complex symbol, whose BaseType is NoneSymbol.
			if(oBaseSymbol == null) return;
			base.Copy(oBaseSymbol);
			// The given symbol itself, not a copy, becomes child 0.
			ChildSymbols.Add(oBaseSymbol);
		}

		/// <summary>
		/// The base copy constructor calls the overridden Copy. ChildSymbols is already set by its
		/// field initialiser at that point, so the children are copied as new symbols.
		/// </summary>
		public cMapSymbolCPX(cMapSymbolCPX oSymbol) : base(oSymbol)
		{
		}

		public cMapSymbol this[int index]
		{
			get { return (cMapSymbol)ChildSymbols[index]; }
			set { ChildSymbols[index] = value; }
		}

		public override eSymbolTypes BaseType
		{
			get { return ChildSymbols.Count > 0 ? this[0].BaseType : eSymbolTypes.NoneSymbol; }
			set { }
		}

		public override cMapSymbol ToSingleSymbol()
		{
			return ChildSymbols.Count > 0 ? this[0] : null;
		}

		public override void SetEnabled(bool bEnable)
		{
			base.SetEnabled(bEnable);
			foreach(cMapSymbol oChild in ChildSymbols)
				oChild.SetEnabled(bEnable);
		}

		public override void Dispose()
		{
			foreach(cMapSymbol oChild in ChildSymbols)
				oChild.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Children are copied as new symbols, so the two complex symbols share none.
		/// </summary>
		public override void Copy(cMapSymbol oSymbol)
		{
			base.Copy(oSymbol);
			// A simple source only gives the base properties, and the existing children are kept.
			if(oSymbol.Type != eSymbolTypes.ComplexSymbol) return;
			ChildSymbols.Clear();
			foreach(cMapSymbol oChild in ((cMapSymbolCPX)oSymbol).ChildSymbols)
				ChildSymbols.Add(cMapSymbol.CreateObject(oChild));
		}

		public override bool Equals(object Object)
		{
			if(!base.Equals(Object) || !ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolCPX)))
				return false;
			cMapSymbolCPX oOther = (cMapSymbolCPX)Object;
			if(ChildSymbols.Count != oOther.ChildSymbols.Count)
				return false;
			for(int i = 0, c = ChildSymbols.Count; i < c; i++)
				if(!this[i].Equals(oOther[i]))
					return false;
			return true;
		}

		public override int GetHashCode()
		{
			// Children are left out of the hash, which still agrees with Equals because equal
			// symbols have equal base fields.
			return base.GetHashCode();
		}

		public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy)
		{
			if(!m_bEnabled) return eRenderSymbolResults.Disabled;
			// An empty list draws nothing; otherwise only child 0 appears in the legend box.
			if(ChildSymbols.Count <= 0) return eRenderSymbolResults.NoSupported;
			return this[0].RenderSymbol(g, x, y, cx, cy);
		}

		public override void ResolveAliases(cMapAliases oAliases)
		{
			foreach(cMapSymbol oChild in ChildSymbols)
				oChild.ResolveAliases(oAliases);
			base.ResolveAliases(oAliases);
		}

		public override void CollapseAliases(cMapAliases oAliases)
		{
			foreach(cMapSymbol oChild in ChildSymbols)
				oChild.CollapseAliases(oAliases);
			base.CollapseAliases(oAliases);
		}

		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			// The element is left open so the children are written inside it, and the end element
			// below closes it after them.
			base.Serialize(oXwriter, false);
			foreach(cMapSymbol oChild in ChildSymbols)
				oChild.Serialize(oXwriter, true);
			oXwriter.WriteEndElement();
		}

		public override void Serialize(XPathNavigator oXreader)
		{
			base.Serialize(oXreader);
			ChildSymbols.Clear();
			XPathNodeIterator oXitr = oXreader.Select("MapSymbol");
			while(oXitr.MoveNext())
			{
				cMapSymbol oChild = cMapSymbol.CreateObject((eSymbolTypes)ClassHelper.ToInt32(oXitr.Current.GetAttribute("Type", string.Empty)));
				// Types the factory does not know give null and are skipped.
				if(oChild == null) continue;
				oChild.Serialize(oXitr.Current);
				ChildSymbols.Add(oChild);
			}
		}
	}
}
