/*
 * Holds how a map feature looks in each scale range, keeps those views as an ordered list, and
 * moves them to and from XML. cMapFeatureView pairs a feature id and a scale range with one
 * cMapSymbol and hands enabling and alias work to that symbol. cMapFeatureViews copies, compares,
 * disposes and serializes its views as a whole. Writing produces a "MapFeatureViews" element with
 * one "MapFeatureView" child per view, each holding at most one "MapSymbol". Reading clears the
 * list and rebuilds it through an object factory, so element and attribute names must match on
 * both sides.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// How a feature looks within a scale range [MinScale, MaxScale): its symbol. The view is
	/// enabled through its symbol.
	/// </summary>
	public class cMapFeatureView
	{
		/// <summary>
		/// The defaults mark a view not yet tied to a feature that covers every scale from 0 up.
		/// </summary>
		public int			IdFeature = -9999;
		public string		Description = string.Empty;
		public int			MinScale = 0;
		public int			MaxScale = int.MaxValue;
		public cMapSymbol	Symbol;

		public cMapFeatureView()
		{
		}

		public cMapFeatureView(int idFeature, cMapSymbol oSymbol)
		{
			IdFeature	= idFeature;
			Symbol		= oSymbol;
		}

		/// <summary>
		/// Copies the view with a new symbol equal to the source's.
		/// </summary>
		public cMapFeatureView(cMapFeatureView oView)
		{
			IdFeature	= oView.IdFeature;
			Description	= oView.Description;
			MinScale	= oView.MinScale;
			MaxScale	= oView.MaxScale;
			// CreateObject returns null for a null symbol, so a copied view without a symbol stays
			// without one.
			Symbol		= cMapSymbol.CreateObject(oView.Symbol);
		}

		public bool GetEnabled()
		{
			// A view with no symbol counts as disabled, and SetEnabled does nothing on it.
			return Symbol != null && Symbol.GetEnabled();
		}

		public void SetEnabled(bool bEnable)
		{
			if(Symbol != null)
				Symbol.SetEnabled(bEnable);
		}

		public override bool Equals(object Object)
		{
			cMapFeatureView oOther = Object as cMapFeatureView;
			if(oOther == null) return false;
			// Symbols are compared by value through cMapSymbol.Equals, and two missing symbols
			// count as equal.
			return IdFeature == oOther.IdFeature
				&& MinScale == oOther.MinScale
				&& MaxScale == oOther.MaxScale
				&& string.Compare(Description, oOther.Description) == 0
				&& (Symbol == null ? oOther.Symbol == null : Symbol.Equals(oOther.Symbol));
		}

		public override int GetHashCode()
		{
			// Only fields that Equals also compares are used, so equal views hash alike; id 3 with
			// scales 0 and 5000 gives 3 ^ 0 ^ 5000 = 5003.
			return IdFeature ^ MinScale ^ MaxScale;
		}

		public virtual void Serialize(XmlTextWriter oXwriter)
		{
			oXwriter.WriteStartElement("MapFeatureView");
			oXwriter.WriteAttributeString("IdFeature", IdFeature.ToString());
			// A null Description is written as an empty attribute.
			oXwriter.WriteAttributeString("Description", Description != null ? Description : string.Empty);
			oXwriter.WriteAttributeString("MinScale", MinScale.ToString());
			oXwriter.WriteAttributeString("MaxScale", MaxScale.ToString());
			if(Symbol != null)
				Symbol.Serialize(oXwriter, true);
			oXwriter.WriteEndElement();
		}

		public virtual void Serialize(XPathNavigator oXreader)
		{
			IdFeature	= ClassHelper.ToInt32(oXreader.GetAttribute("IdFeature", string.Empty));
			Description	= oXreader.GetAttribute("Description", string.Empty);
			MinScale	= ClassHelper.ToInt32(oXreader.GetAttribute("MinScale", string.Empty));
			MaxScale	= ClassHelper.ToInt32(oXreader.GetAttribute("MaxScale", string.Empty));
			// Reset first, so a view read from an element with no "MapSymbol" child ends up with
			// no symbol and does not keep the previous one.
			Symbol		= null;
			XPathNavigator oSymReader = oXreader.SelectSingleNode("MapSymbol");
			if(oSymReader != null)
			{
				// The "Type" attribute picks the symbol class, and the symbol then reads its own
				// attributes from the same element; thematic and complex symbols are created here
				// with no base type.
				Symbol = cMapSymbol.CreateObject((eSymbolTypes)ClassHelper.ToInt32(oSymReader.GetAttribute("Type", string.Empty)));
				if(Symbol != null)
					Symbol.Serialize(oSymReader);
			}
		}

		public void ResolveAliases(cMapAliases oAliases)
		{
			if(Symbol != null) Symbol.ResolveAliases(oAliases);
		}

		public void CollapseAliases(cMapAliases oAliases)
		{
			if(Symbol != null) Symbol.CollapseAliases(oAliases);
		}
	}

	/// <summary>
	/// The views of a feature, in ascending scale order; CurrentIndexView is the one in use
	/// at the current scale (-1 for none).
	/// </summary>
	public class cMapFeatureViews : CollectionBase, IDisposable
	{
		/// <summary>
		/// Starts at the first view; Copy brings the source's index across.
		/// </summary>
		public int CurrentIndexView = 0;

		public cMapFeatureViews()
		{
		}

		public cMapFeatureViews(cMapFeatureView oView)
		{
			Add(oView);
		}

		/// <summary>
		/// A copy whose views and symbols are new objects, to edit without touching the source.
		/// </summary>
		public cMapFeatureViews(cMapFeatureViews oViews)
		{
			Copy(oViews);
		}

		public cMapFeatureView this[int index]
		{
			get { return (cMapFeatureView)List[index]; }
			set { List[index] = value; }
		}

		public int Add(cMapFeatureView oView)
		{
			return List.Add(oView);
		}

		public void Copy(cMapFeatureViews oViews)
		{
			// Clearing first makes Copy replace the contents rather than append to them.
			Clear();
			CurrentIndexView = oViews.CurrentIndexView;
			foreach(cMapFeatureView oView in oViews)
				Add(new cMapFeatureView(oView));
		}

		/// <summary>
		/// Disposes the views' symbols and empties the list.
		/// </summary>
		public void Dispose()
		{
			foreach(cMapFeatureView oView in this)
				if(oView.Symbol != null)
					oView.Symbol.Dispose();
			Clear();
		}

		public override bool Equals(object Object)
		{
			cMapFeatureViews oOther = Object as cMapFeatureViews;
			if(oOther == null || oOther.Count != Count) return false;
			// Views are compared position by position, so the same views in another order are not
			// equal.
			for(int i = 0, c = Count; i < c; i++)
				if(!this[i].Equals(oOther[i]))
					return false;
			return true;
		}

		public override int GetHashCode()
		{
			// Equal lists have the same count, so the count works as a hash, though a coarse one.
			return Count;
		}

		/// <summary>
		/// True when the symbol of any view holds a symbol of one of the types in eTypes.
		/// </summary>
		public bool HasSingleSymbol(eSymbolTypes eTypes, bool bOnlyEnabled)
		{
			foreach(cMapFeatureView oView in this)
				if(cMapSymbol.HasSingleSymbol(oView.Symbol, eTypes, bOnlyEnabled))
					return true;
			return false;
		}

		public void ResolveAliases(cMapAliases oAliases)
		{
			foreach(cMapFeatureView oView in this)
				oView.ResolveAliases(oAliases);
		}

		public void CollapseAliases(cMapAliases oAliases)
		{
			foreach(cMapFeatureView oView in this)
				oView.CollapseAliases(oAliases);
		}

		public virtual void Serialize(XmlTextWriter oXwriter)
		{
			oXwriter.WriteStartElement("MapFeatureViews");
			foreach(cMapFeatureView oView in this)
				oView.Serialize(oXwriter);
			oXwriter.WriteEndElement();
		}

		public virtual void Serialize(XPathNavigator oXreader)
		{
			// Without an explicit factory, views are created by cMapConfiguration.DefaultFactory.
			Serialize(oXreader, cMapConfiguration.DefaultFactory);
		}

		public virtual void Serialize(XPathNavigator oXreader, cMapConfiguration.IObjectFactory oObjectFactory)
		{
			// Reading replaces the whole list.
			Clear();
			XPathNodeIterator oXitr = oXreader.Select("MapFeatureView");
			while(oXitr.MoveNext())
			{
				// Through the factory a caller can supply a derived view type, which then reads
				// itself through its virtual Serialize.
				cMapFeatureView oView = oObjectFactory.CreateFeatureView();
				oView.Serialize(oXitr.Current);
				Add(oView);
			}
		}
	}
}
