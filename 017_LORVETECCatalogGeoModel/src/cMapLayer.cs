using System;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Class to serialize a specific map layer.
	/// </summary>
	public class cMapLayer : cMapGralObject, IGisObjectNode
	{
		/// <summary>
		/// Delegate type to enumerate layers in a catalog configuration information.
		/// </summary>
		/// <param name="pLayer">Layer object to check.</param>
		/// <param name="pParams">Parameters you want to pass, must specify in the implementor's name.</param>
		public delegate bool pfdef_TemplDelegate(cMapLayer pLayer, bool bStopppingFalse, params object[] pParams);

		/// <summary>
		/// Identifier of a root map layer (environment identifier).
		/// </summary>
		private const int cns_IdRootLayer = 0;

        /// <summary>
        /// Identifier of a root map layer for 3D-platform (environment identifier).
        /// </summary>
        private const int cns_IdRootLayer3D = -8886865;		

		/// <summary>
		/// Identifier of a map library generated from database.
		/// </summary>
		public int Id;

		/// <summary>
		/// Internal identifier (used in old versions).
		/// </summary>
		public int IdC;

		/// <summary>
		/// Parent layer that owns this layer.
		/// </summary>
		public cMapLayer Parent;

		/// <summary>
		/// Name assigned to this layer.
		/// </summary>
		public string Name;

		/// <summary>
		/// Description assigned to this layer.
		/// </summary>
		public string Description;

		/// <summary>
		/// Layer class (the layer in a text format).
		/// </summary>
		public string LayerClass;

		/// <summary>
		/// Z-order of this layer.
		/// </summary>
		public int ZOrder;

		/// <summary>
		/// The user level assigned to the layer.
		/// </summary>
		public int UserLevel;

		/// <summary>
		/// Low X coordinate for a given extension to draw.
		/// </summary>
		public double FixXlow;

		/// <summary>
		/// Low Y coordinate for a given extension to draw.
		/// </summary>
		public double FixYlow;

		/// <summary>
		/// High X coordinate for a given extension to draw.
		/// </summary>
		public double FixXhigh;

		/// <summary>
		/// High Y coordinate for a given extension to draw.
		/// </summary>
		public double FixYhigh;

		/// <summary>
		/// Flag to controls if the layer is a "view".
		/// </summary>
		public bool IsAView;

		/// <summary>
		/// Number of object is this layer.
		/// </summary>
		public int NumObjects;

		/// <summary>
		/// Object serialized in a memory structure.
		/// </summary>
		public cMapObject[] pObjects;

		/// <summary>
		/// Child layers that are subordinates to this layer.
		/// </summary>
		public Hashtable pChilds;

		/// <summary>
		/// Creates a new empty instance.
		/// </summary>
		public cMapLayer() : base(eMapObjectTypes.Layer)
		{
			// -9999 marks an instance not yet filled from a source; UnloadInfo resets to the same
			// value.
			Id=IdC=-9999;
			Name=Description=LayerClass=String.Empty;
			// -1 on all four bounds means "no fixed extent"; GetFixExtent skips a layer unless all
			// four differ from -1.
			FixXlow=FixYlow=FixXhigh=FixYhigh=-1;
			pChilds=new Hashtable();
		}

		/// <summary>
		/// Creates a new instance as a copy of another given instance.
		/// </summary>
		/// <param name="oLayer">The layer object to copyu.</param>
		public cMapLayer(cMapLayer oLayer) : base(oLayer)
		{
			Id=oLayer.Id;
			IdC=oLayer.IdC;
			Name=oLayer.Name;
			Description=oLayer.Description;
			LayerClass=oLayer.LayerClass;
			ZOrder=oLayer.ZOrder;
			UserLevel=oLayer.UserLevel;
			FixXlow=oLayer.FixXlow;
			FixYlow=oLayer.FixYlow;
			FixXhigh=oLayer.FixXhigh;
			FixYhigh=oLayer.FixYhigh;
			IsAView=oLayer.IsAView;
			Parent=oLayer.Parent;
			// The child table and object array are shared with the source, not copied, so changes
			// to either tree's children or objects show in both.
			pChilds=oLayer.pChilds;
			pObjects=oLayer.pObjects;
			NumObjects=oLayer.NumObjects;
		}

		/// <summary>
		/// Creates a new instance specifying a configuration serialized in XML (uses cMapConfiguration.DefaultFactory object factory).
		/// </summary>
		/// <param name="oXreader">XML configuration provider.</param>
		/// <param name="oOverwriteFeatures">If this parameter is not NULL, a given features to be loaded will override features loaded before with the same name.</param>
		public cMapLayer(XPathNavigator oXreader, Hashtable oOverwriteFeatures) : this(oXreader, oOverwriteFeatures, cMapConfiguration.DefaultFactory)
		{
		}

		/// <summary>
		/// Creates a new instance specifying a configuration serialized in XML and an specific object factory.
		/// </summary>
		/// <param name="oXreader">XML configuration provider.</param>
		/// <param name="oOverwriteFeatures">If this parameter is not NULL, a given features to be loaded will override features loaded before with the same name.</param>
		/// <param name="oObjectFactory">Specific object fatory.</param>
		public cMapLayer(XPathNavigator oXreader, Hashtable oOverwriteFeatures, cMapConfiguration.IObjectFactory oObjectFactory) : base(eMapObjectTypes.Layer)
		{
			this.Serialize(oXreader, oOverwriteFeatures, oObjectFactory);
		}

		/// <summary>
		/// Erializes from XML configuration using a given object factory.
		/// </summary>
		/// <param name="oXreader">XML narrator.</param>
		/// <param name="oOverwriteFeatures">If this parameter is not NULL, a given features to be loaded will override features loaded before with the same name.</param>
		/// <param name="oObjectFactory">The object factory to generate the layer.</param>
		public void Serialize(XPathNavigator oXreader, Hashtable oOverwriteFeatures, cMapConfiguration.IObjectFactory oObjectFactory)
		{
			// Both Id and IdC take the XML "Id" attribute; a missing or non-numeric attribute
			// makes Convert throw here.
			Id      = IdC    = System.Convert.ToInt32(oXreader.GetAttribute("Id", String.Empty));
			Name    = String.Empty;
			Description = oXreader.GetAttribute("Description", String.Empty);
			LayerClass  = String.Empty;
			// The "Enabled" attribute is read into this variable and only used at the end to
			// disable the layer; it never sets IsAView.
			String sIsAView = oXreader.GetAttribute("Enabled", String.Empty);

			FixXlow = FixYlow = FixXhigh = FixYhigh = -1;
			pChilds = new Hashtable();

			int NumDisabled = 0;
			int NumItems    = 0;

			// Adding child layers.
			XPathNodeIterator oNodes = oXreader.Select("./MapLayer");
			if (oNodes != null)
			{
				cMapLayer oLayer;
				while (oNodes.MoveNext())
				{
					XPathNavigator oReader = oNodes.Current;
					oLayer = oObjectFactory.CreateLayer();
					oLayer.Serialize(oReader, oOverwriteFeatures, oObjectFactory);
					oLayer.Parent = this;
					// Hashtable.Add throws if two sibling MapLayer elements carry the same Id.
					pChilds.Add(oLayer.Id, oLayer);

					NumItems++;
					// Children are counted before objects so a layer whose every child and object
					// is disabled ends up disabled itself.
					if (!oLayer.GetEnabled()) NumDisabled++;
				}
			}

			// Adding objects.
			oNodes = oXreader.Select("./MapObject");
			if (oNodes != null)
			{
				cMapObject oObject;
				while (oNodes.MoveNext())
				{
					XPathNavigator oReader = oNodes.Current;
					oObject = oObjectFactory.CreateObject();
					oObject.Serialize(oReader, oOverwriteFeatures, oObjectFactory);
					oObject.Parent = this;
					NumObjects++;

					NumItems++;
					if (!oObject.GetEnabled()) NumDisabled++;

					if (pObjects != null)
					{
						// The array grows by one element per object, so loading n objects copies
						// about n*n/2 references; NumObjects is already incremented, so
						// NumObjects-1 is the new slot.
						cMapObject[] aObjects = pObjects; pObjects = new cMapObject[aObjects.GetLength(0)+1];
						aObjects.CopyTo(pObjects, 0);
						pObjects[NumObjects-1] = oObject;
					}
					else pObjects = new cMapObject[] {oObject};
				}
			}
			// A layer with no children and no objects has 0 == 0 and is disabled too. An "Enabled"
			// value that is not a boolean text makes Convert.ToBoolean throw.
			if ((NumDisabled == NumItems) || ((sIsAView != null) && (sIsAView.Length > 0) && !Convert.ToBoolean(sIsAView))) SetEnabled(false);
		}
		
		/// <summary>
		/// Erializes from XML configuration (uses cMapConfiguration.DefaultFactory object factory).
		/// </summary>
		/// <param name="oXreader">XML narrator.</param>
		/// <param name="oOverwriteFeatures">If this parameter is not NULL, a given features to be loaded will override features loaded before with the same name.</param>
		public void Serialize(XPathNavigator oXreader, Hashtable oOverwriteFeatures)
		{
			this.Serialize(oXreader, oOverwriteFeatures, cMapConfiguration.DefaultFactory);
		}
		
		/// <summary>
		/// Clears this layer in place but leaves m_bEnabled and ZOrder as they were; children are
		/// dropped, not unloaded one by one.
		/// </summary>
		internal void UnloadInfo()
		{
			Id      = IdC = -9999;
			Name    = "";
			Description = "";
			LayerClass  = "";
			Parent  = null;
			pChilds.Clear();
			pObjects   = null;
			NumObjects = 0;
		}

		internal bool LoadInfo(IDbConnection oAdoConnection, _cCfgContext oCfgContext)
		{
			// Rows come by ascending ID, so a parent must have a lower ID than its children;
			// otherwise the path walk below cannot find it yet and the layer lands under the root.
			IDataReader oRstLyr = AdoHelper.OpenRecordset(oAdoConnection, "SELECT * FROM tblLayers ORDER BY ID");
			if (oRstLyr == null) return false;
			try
			{
			// A second connection is opened because the object query runs while the layer reader
			// is still open on the first.
			IDbConnection oAdoChild = AdoHelper.OpenConnection(oAdoConnection.ConnectionString);

			int   iTmp;
			int   iCurLen;
			string sName, sTmp;
			cMapLayer   oLayer  = null;
			cMapLayer   oParent = null;
			cMapLayer   oChild  = null;
			cMapObject  oObject = null;
			Hashtable   oLayers = null;
			ArrayList   oList   = new ArrayList();

			UnloadInfo();
			while (oRstLyr.Read())
			{
				iTmp = Convert.ToInt32(oRstLyr["Id"]);
				// The row with Id 0 fills this instance itself instead of a new layer, and is
				// never added as a child.
				if (iTmp == cMapLayer.cns_IdRootLayer)
				{
					oLayer = this;
				}
				else oLayer = oCfgContext.ObjectFactory.CreateLayer();
				// Reset per row so the path walk starts again from the root for every layer.
				oParent = null;
				oLayer.Id         = iTmp;
				oLayer.IdC        = Convert.ToInt32(oRstLyr["IC"]);
				oLayer.UserLevel  = Convert.ToInt32(oRstLyr["UserLevel"]);
				oLayer.Name       = Convert.ToString(oRstLyr["Name"]);
				oLayer.Description= Convert.ToString(oRstLyr["Description"]);
				oLayer.FixXlow    = Convert.ToDouble(oRstLyr["IniXlow"]);
				oLayer.FixYlow    = Convert.ToDouble(oRstLyr["IniYlow"]);
				oLayer.FixXhigh   = Convert.ToDouble(oRstLyr["IniXhigh"]);
				oLayer.FixYhigh   = Convert.ToDouble(oRstLyr["IniYhigh"]);
				oLayer.ZOrder     = Convert.ToInt32(oRstLyr["ZOrder"]);

				// A missing or unconvertible column keeps the earlier value instead of aborting
				// the load.
				try {oLayer.IsAView    = Convert.ToBoolean(oRstLyr["IsAView"]);}   catch (Exception) {/*Skip it...*/}
				try {oLayer.m_bEnabled = Convert.ToBoolean(oRstLyr["IsIniVisible"]);}    catch (Exception) {/*Skip it...*/}
				
				// Adding to parent layers.
				try {oLayer.LayerClass = Convert.ToString(oRstLyr["NameLC"]);} catch (Exception) {} 				
				if (oLayer.LayerClass.Length <= 0) 
				{ //NORMALIZATION LAYER CLASS
					// With no NameLC, the class is derived from the name: "Roads\Main_Street"
					// becomes "roads\mainstreet" and then "roads.mainstreet".
					oLayer.LayerClass  = oLayer.Name.Replace("_", "").ToLower(); 
					oLayer.LayerClass = oLayer.LayerClass.Replace("\\", ".").ToLower();
				}
				
				sName = oLayer.Name;
				// Name is a backslash path; each leading segment is looked up among the current
				// parent's children, and only the last segment is kept as the layer name.
				while ((iCurLen=sName.IndexOf('\\',0)) != -1)
				{
					sTmp = sName.Substring(0,iCurLen);
					// Getting layers.
					if (oParent == null) oLayers = pChilds; else oLayers = oParent.pChilds;
					// When no sibling matches, the search drops into the last child visited, so an
					// unmatched segment can resolve to a deeper layer of the same name.
					while (oLayers != null)
					{
						foreach (DictionaryEntry oEntr in oLayers)
						{
							oChild = (cMapLayer)oEntr.Value;
							if (oChild.Name == sTmp)
							{
								oParent = oChild;
								break;
							}
						}
						if (oParent != null) 
							oLayers = null;
						else 
							oLayers = (oLayers.Count > 0 ? oChild.pChilds : null);
					}
					// Example: "A\B\C" walks "A", then "B", leaving "C".
					sName = sName.Substring(iCurLen+1);
				}
				oLayer.Name = sName;
				if (oParent != null) 
				{
					oLayer.Parent = oParent;
				}

				// Objects into layers.
				oLayer.NumObjects = 0;
				oList.Clear();
				IDataReader oRstObj = AdoHelper.OpenRecordset(oAdoChild, String.Format("SELECT tblLayersToObjects.*, tblObjects.Name FROM tblLayersToObjects, tblObjects WHERE (tblLayersToObjects.IDobject=tblObjects.ID AND tblLayersToObjects.IDlayer={0}) ORDER BY tblObjects.Name;" ,oLayer.Id));
				while (oRstObj.Read())
				{
					iTmp = Convert.ToInt32(oRstObj["IDobject"]);
					// Links to objects missing from the loaded object list are skipped silently,
					// so NumObjects counts only the objects found.
					if (oCfgContext.Objects.ContainsKey(iTmp))
					{
						oList.Add((cMapObject)(oCfgContext.Objects[iTmp]));
						oLayer.NumObjects++;
					}
				}
				oRstObj.Close();oRstObj = null;
				if (oLayer.NumObjects > 0)
				{
					oLayer.pObjects = new cMapObject[oLayer.NumObjects];
					for (int i=0, n=oList.Count; i < n; i++)
					{
						oObject = (cMapObject)(oList[i]);
						oLayer.pObjects[i] = oObject;
						oObject.Parent = oLayer;
						
						// A hidden layer hides every object attached to it; objects shared by
						// several layers take the last layer's setting.
						if (!oLayer.m_bEnabled) oObject.SetEnabled(false);
					}
					oList.Clear();
				}

				// A child of a disabled parent is disabled too, since parents are read earlier by
				// ID order.
				if (oLayer.Parent != null) {if (!oLayer.Parent.m_bEnabled) oLayer.SetEnabled(false);}
				if (oLayer.Id != cns_IdRootLayer)
				{
					if (oParent != null)
						oParent.pChilds.Add(oLayer.Id, oLayer);
					else 
						pChilds.Add(oLayer.Id, oLayer);
				}
			}
			
			// Hide empty layers.
            if (oCfgContext.Aliases != null && oCfgContext.Aliases.ExpandValues)
			    PurgeEmptyObjects();

			return true;
			}
			finally {oRstLyr.Close();}
		}

		/// <summary>
		/// Removes invalid objects from this layer and all its children layers.
		/// </summary>
		/// <returns>TRUE it is all this layer is empty because it does not contain any valid object.</returns>
		public bool PurgeInvalidObjects()
		{
			int i, n;
			if (this.NumObjects > 0)
			{
				n = this.NumObjects;
				ArrayList oValidObjects = new ArrayList(n);
				for (i=0; i < n; i++)
				{
					// The object's PurgeInvalidObjects returns true when it is invalid; only false
					// results are kept.
					if (!(this.pObjects[i].PurgeInvalidObjects())) 
						oValidObjects.Add(this.pObjects[i]);
				}
				
				// Some invalid objects might be find, need to recrete the layer objects.
				if (this.NumObjects != oValidObjects.Count)
				{
					n = this.NumObjects = oValidObjects.Count;
					// An emptied layer gets a null array, matching the state of a layer never
					// given objects.
					this.pObjects = (n > 0 ? new cMapObject[n] : null);
					for (i=0; i < n; i++)
					{
						this.pObjects[i] = (cMapObject)oValidObjects[i];
					}
				}
			}
			if ((this.pChilds != null) && (this.pChilds.Count > 0))
			{
				// Ids are collected first and removed after the loop, because a Hashtable cannot
				// be changed while it is enumerated.
				ArrayList oChidsToRemove = new ArrayList(this.pChilds.Count);
				IEnumerator oChilds = this.pChilds.Values.GetEnumerator();
				cMapLayer oLayer;
				while (oChilds.MoveNext())
				{
					oLayer = (cMapLayer)(oChilds.Current);
					if (oLayer.PurgeInvalidObjects()) oChidsToRemove.Add(oLayer.Id);
				}
				if (oChidsToRemove.Count > 0)
				{
					i=0;n=oChidsToRemove.Count;
					for (; i < n; i++)
					{
						this.pChilds.Remove(oChidsToRemove[i]);
					}
				}
			}
			// True means nothing is left, so the caller removes this layer from its children.
			return ((this.NumObjects == 0) && (this.pChilds.Count == 0));
		}

		/// <summary>
		/// Hides all empty objects. Logical 1:n relationship expansions creates this situation.
		/// </summary>
		private bool PurgeEmptyObjects()
		{
			// Walks the tree bottom-up so an empty leaf removed first can make its parent empty in
			// turn.
			IEnumerator oChilds = (pChilds != null ? pChilds.Values.GetEnumerator() : null);
			ArrayList oChidsToRemove = new ArrayList(this.pChilds.Count);
			cMapLayer oLayer=null;
			while (oChilds.MoveNext())
			{
				oLayer = (cMapLayer)(oChilds.Current);							
				if (oLayer.PurgeEmptyObjects()) oChidsToRemove.Add(oLayer.Id);
			}
			for (int i=0, n=oChidsToRemove.Count; i < n; i++)
			{
				pChilds.Remove(oChidsToRemove[i]);
			}
			return (this.NumObjects == 0) && (this.pChilds.Count == 0);
		}

		public void ResolveAliases(cMapAliases oAliases)
		{
			for (int i=0; i < this.NumObjects; i++)
				this.pObjects[i].ResolveAliases(oAliases);
		
			if (this.pChilds != null)
			{
				IEnumerator oChilds = pChilds.Values.GetEnumerator();
				while (oChilds.MoveNext())
					((cMapLayer)(oChilds.Current)).ResolveAliases(oAliases);
			}
		}
						
		/// <summary>
		/// Calls to a given user delegate that fits to pfdef_TemplDelegate.
		/// </summary>
		/// <param name="pf_UsrFunction">Function to callback.</param>
		/// <param name="bStopppingFalse">TRUE=the recursive processing will stop when a FALSE value is retuned in the delegate. FALSE=the recursive processing will continue even if the last callback is returned a FALSE value.</param>
		/// <param name="pParams">Additional parameters.</param>
		/// <returns>TRUE=the delegate returned a TRUE value at least one time.</returns>
		public bool DoCallDelegate(pfdef_TemplDelegate pf_UsrFunction, bool bStopppingFalse, params object[] pParams)
		{
			bool bRes = pf_UsrFunction(this, bStopppingFalse, pParams);
			// With bStopppingFalse set, the first false from this layer or any descendant ends the
			// whole walk and returns false.
			if (!bRes) {if (bStopppingFalse) return false;}

			cMapLayer oChild = null;
			IDictionaryEnumerator oChilds = pChilds.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oChild = ((cMapLayer)(oChilds.Entry.Value));
				bool bResLy = oChild.DoCallDelegate(pf_UsrFunction, bStopppingFalse, pParams);
				if (!bResLy) {if (bStopppingFalse) return false;}
				// Otherwise the result is true if any call in the subtree returned true.
				bRes |= bResLy; 
			}
			return bRes;
		}

		/// <summary>
		/// Auxiliary delegated that creates a map fo layer class to layer objects.
		/// </summary>
		/// <param name="oLayer">The layer to insert in the related dictionary.</param>
		/// <param name="pParams">Additional parameters.</param>
		/// <returns>Always TRUE, not implemented.</returns>
		internal static bool rcsv_AddDictionaryLayerClass(cMapLayer oLayer, bool bStopppingFalse /*Ignored*/, params object[] pParams)
		{
			// pParams[0] is the class dictionary being filled and pParams[1] the root used to find
			// the first layer of a class.
			cMapDictionaryLayer oTmpLayer = (cMapDictionaryLayer)(pParams[0]);
			cMapLayer oRootLayer = (cMapLayer)(pParams[1]);
			// A later layer whose class is already present gives its objects to the first layer of
			// that class and is left empty; object parents move with them.
			if (oTmpLayer.ContainsKey(oLayer.LayerClass))
			{
				if (oLayer.NumObjects == 0) return true;
				// GetLayer finds the first match in tree order, which may not be the layer kept in
				// the dictionary.
				cMapLayer oRealLayer = oRootLayer.GetLayer(oLayer.LayerClass);
				oRealLayer.NumObjects += oLayer.NumObjects;
				ArrayList aTmpObjs = (oRealLayer.pObjects != null ? new ArrayList(oRealLayer.pObjects) : new ArrayList());
				foreach(cMapObject o in oLayer.pObjects)
				{
					o.Parent = oRealLayer;
					aTmpObjs.Add(o);
				}
				oLayer.pObjects = null; oLayer.NumObjects = 0;
				oRealLayer.pObjects = (cMapObject[])(aTmpObjs.ToArray(typeof(cMapObject)));
			}
			else
				oTmpLayer.Add(oLayer.LayerClass, oLayer);
			return true;
		}

		/// <summary>
		/// Auxiliary delegated that creates a list of features (into the parameter pParams[0]).
		/// </summary>
		/// <param name="oLayer">The layer to insert in the related dictionary.</param>
		/// <param name="pParams">Additional parameters.</param>
		/// <returns>Always TRUE, not implemented.</returns>
		private static bool rcsv_AddFeatures(cMapLayer oLayer, bool bStopppingFalse /*Ignored*/, params object[] pParams)
		{
			ArrayList aFeatures = (ArrayList)(pParams[0]);
			for (int i=0, n=oLayer.NumObjects; i < n; i++)
			{
				cMapObject oObject = oLayer.pObjects[i];
				for (int k=0, kM=oObject.NumFeatures; k < kM; k++)
					aFeatures.Add(oObject.pFeatures[k]);
			}
			return true;
		}

		/// <summary>
		/// Searches a layer that matches a given identifier over this layer and all its children.
		/// </summary>
		/// <param name="IdLayer">Identifier of the layer to search.</param>
		/// <returns>The instance of the cMapLayrr with the passed identifier or NULL if not found.</returns>
		public cMapLayer GetLayer(int IdLayer)
		{
			if (this.Id == IdLayer) return this;
			cMapLayer oChild=null;
			cMapLayer oTmpLayer=null;
			IDictionaryEnumerator oChilds = pChilds.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oChild = ((cMapLayer)(oChilds.Entry.Value));
				if ((oTmpLayer=oChild.GetLayer(IdLayer)) != null)
					return oTmpLayer;
			}
			return null;
		}

		/// <summary>
		/// Searches a layer that matches a given layer class over this layer and all its children.
		/// </summary>
		/// <param name="sLayerClass">Layer class to search.</param>
		/// <returns>The instance of the cMapLayrr with the passed layer class or NULL if not found.</returns>
		public cMapLayer GetLayer(String sLayerClass)
		{
			// Classes are matched by exact, case-sensitive equality.
			if (sLayerClass == LayerClass) return this;
			cMapLayer oChild=null;
			cMapLayer oTmpLayer=null;
			IDictionaryEnumerator oChilds = pChilds.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oChild = ((cMapLayer)(oChilds.Entry.Value));
				if ((oTmpLayer=oChild.GetLayer(sLayerClass)) != null)
					return oTmpLayer;
			}
			return null;
		}

		/// <summary>
		/// Searches an object that matches a given identifier over this layer and all its children.
		/// </summary>
		/// <param name="IdObject">Identifier of the object to search.</param>
		/// <returns>The instance of the cMapObject with the passed identifier or NULL if not found.</returns>
		public cMapObject GetObject(int IdObject)
		{
			cMapLayer oChild=null;
			cMapObject oTmpObject=null;

			for (int i=0, n=this.NumObjects; i < n; i++)
			{
				oTmpObject = this.pObjects[i];
				if (oTmpObject.Id == IdObject)
					return oTmpObject;
			}

			IDictionaryEnumerator oChilds = pChilds.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oChild = ((cMapLayer)(oChilds.Entry.Value));
				if ((oTmpObject=oChild.GetObject(IdObject)) != null)
					return oTmpObject;
			}
			return null;
		}

		/// <summary>
		/// Searches an object that matches a given name over this layer and all its children.
		/// </summary>
		/// <param name="sObjectName">Name of the object to search.</param>
		/// <returns>The instance of the cMapObject with the passed name or NULL if not found.</returns>
		public cMapObject GetObject(String sObjectName)
		{
			cMapLayer oChild=null;
			cMapObject oTmpObject=null;

			for (int i=0, n=this.NumObjects; i < n; i++)
			{
				oTmpObject = this.pObjects[i];
				if (oTmpObject.Name == sObjectName)
					return oTmpObject;
			}

			IDictionaryEnumerator oChilds = pChilds.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oChild = (cMapLayer)(oChilds.Entry.Value);
				if ((oTmpObject=oChild.GetObject(sObjectName)) != null)
					return oTmpObject;
			}
			return null;
		}

		/// <summary>
		/// Create the pointer of a given feature to a given identifier.
		/// </summary>
		/// <param name="IdFeature">The identifier of layer to set.</param>
		/// <param name="oFeature">The feature to set in.</param>
		/// <returns>TRUE if it was possible to ser the feature else FALSE (batabase identifier not found).</returns>
		public bool SetFeature(int IdFeature, cMapFeature oFeature)
		{
			cMapLayer oLayer    = null;
			cMapObject oObject   = null;
			for (int i=0, n=NumObjects; i < n; i++)
			{
				oObject = pObjects[i];
				for (int k=0,kM=oObject.NumFeatures; k < kM; k++)
				{
					// Replaces the first feature with that Id only, searching this layer's objects
					// before the child layers.
					if (oObject.pFeatures[k].Id == IdFeature)
					{
						oObject.pFeatures[k] = oFeature;
						return true;
					}
				}
			}

			IEnumerator oChilds = pChilds.Values.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oLayer = (cMapLayer)(oChilds.Current);
				if (oLayer.SetFeature(IdFeature, oFeature)) 
					return true;
			}
			return false;
		}

		/// <summary>
		/// Searches a feature that matches a given identifier over this layer and all its children.
		/// </summary>
		/// <param name="IdFeature">Identifier of the feature to search.</param>
		/// <returns>The instance of the cMapFeature with the passed identifier or NULL if not found.</returns>
		public cMapFeature GetFeature(int IdFeature)
		{
			cMapLayer oLayer    = null;
			cMapObject oObject   = null;
			cMapFeature oFeature = null;
			for (int i=0, n=NumObjects; i < n; i++)
			{
				oObject = pObjects[i];
				for (int k=0,kM=oObject.NumFeatures; k < kM; k++)
				{
					oFeature = oObject.pFeatures[k];
					if (oFeature.Id == IdFeature)
					{
						return oFeature;
					}
				}
			}

			IEnumerator oChilds = pChilds.Values.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oLayer = (cMapLayer)(oChilds.Current);
				oFeature = oLayer.GetFeature(IdFeature);
				if (oFeature != null) return oFeature;
			}
			return null;
		}

		/// <summary>
		/// Searches the first feature object with a matching feature class.
		/// </summary>
		/// <param name="sFeatureClass">Feature class sintax: #envelope_base.layer2d{Polygon}.</param>
		/// <returns>The instance of the cMapFeature with the passed feature class or NULL if not found.</returns>
		public cMapFeature GetFeature(String sFeatureClass)
		{
			cMapLayer oLayer    = null;
			cMapObject oObject   = null;
			cMapFeature oFeature = null;
			String sFtrCxCp;
			IGisRecordsetProvider oRcst;

			for (int i=0, n=NumObjects; i < n; i++)
			{
				oObject = pObjects[i];
				for (int k=0,kM=oObject.NumFeatures; k < kM; k++)
				{
					oFeature = oObject.pFeatures[k];
					if (oFeature.FeatureClass == sFeatureClass)
					{
						return oFeature;
					}
                    else if (IGisRecordset.IsKindOfSourceGisProvider(oFeature.SourceName))
					{
						sFtrCxCp = this.LayerClass + "." + sFeatureClass;
                        oRcst = IGisRecordset.RcstOfSourceGisProvider(oFeature.SourceName);
						if (oRcst.SupportsFeature(sFtrCxCp)) return oFeature; 
					}
				}
			}

			IEnumerator oChilds = pChilds.Values.GetEnumerator();
			while (oChilds.MoveNext())
			{
				oLayer = (cMapLayer)(oChilds.Current);
				oFeature = oLayer.GetFeature(sFeatureClass);
				if (oFeature != null) return oFeature;
			}
			return null;
		}

		/// <summary>
		/// Calculates the fix extent with the coordinates in oFixExten.
		/// </summary>
		/// <param name="oFixExtent">Current extent to modify if needed.</param>
		/// <returns>TRUE=if the matrix had fix extent.</returns>
		public bool GetFixExtent(ref cExtent oFixExtent)
		{			
			bool bHasMtxExt = false;
			// Only layers with all four bounds set widen the extent; the caller must pass in a
			// starting extent to grow.
			if ((this.FixXlow != -1) && (this.FixYlow != -1) && (this.FixXhigh != -1) && (this.FixYhigh != -1))
			{
				if (this.FixXlow  < oFixExtent.xLow ) oFixExtent.xLow =this.FixXlow;
				if (this.FixYlow  < oFixExtent.yLow ) oFixExtent.yLow =this.FixYlow;
				if (this.FixXhigh > oFixExtent.xHigh) oFixExtent.xHigh=this.FixXhigh;
				if (this.FixYhigh > oFixExtent.yHigh) oFixExtent.yHigh=this.FixYhigh;
				bHasMtxExt = true;
			}
			IEnumerator oChilds = pChilds.Values.GetEnumerator();
			while (oChilds.MoveNext())
			{
				// Children are visited even after a match so the extent covers every fixed layer
				// in the subtree.
				bHasMtxExt |= ((cMapLayer)(oChilds.Current)).GetFixExtent(ref oFixExtent);
			}
			return bHasMtxExt;
		}

		/// <summary>
		/// Gets the direct child layers as an array of cMapLayer.
		/// </summary>
		/// <returns>The child layers of this layer as an array of cMapLayer.</returns>
		public cMapLayer[] GetLayers()
		{
			if (pChilds == null) return new cMapLayer[0];
			cMapLayer[] oChilds = new cMapLayer[pChilds.Count];
			pChilds.Values.CopyTo(oChilds, 0); 
			return oChilds;
		}

		/// <summary>
		/// Gets the objects of this layer as an array of cMapObject.
		/// </summary>
		/// <returns>The objects of this layer as an array of cMapObject.</returns>
		public cMapObject[] GetObjects()
		{
			// The stored array itself is returned when there are objects, so changing it changes
			// this layer.
			return (pObjects != null ? pObjects : new cMapObject[0]);
		}

		/// <summary>
		/// Collects the features rendering them as an array of cMapFeature.
		/// </summary>
		/// <returns>All features of this layer and its children as an array of cMapFeatures.</returns>
		public cMapFeature[] GetFeatures()
		{
			ArrayList aFeatures = new ArrayList(32);
			this.DoCallDelegate(new pfdef_TemplDelegate(rcsv_AddFeatures), false, aFeatures);
			return (cMapFeature[])(aFeatures.ToArray(typeof(cMapFeature)));
		}

		/// <summary>
		/// Ranks the layers in the cMapLayer array by the Z-Order.
		/// </summary>
		/// <remarks>The comparison uses the value of ZOrder in each cMapLayer instance.</remarks>
		/// <returns>Arry of cMapLayer sorted by ZOrder </returns>
		public cMapLayer[] GetLayersZOrdered()
		{
			cMapLayer[] oLayers = GetLayers();
			Array.Sort(oLayers, new _cComparerLyByZOrder());
			return oLayers;
		}

		/// <summary>
		/// Sort by Description.
		/// </summary>
		/// <returns>Returns this.GetObjects() sorted by the description field.</returns>
		public cMapObject[] GetObjectsOrderedByDescr()
		{
			cMapObject[] oObjects = GetObjects();
			// GetObjects returns the stored array, so this sort reorders the layer's own objects
			// in place; a null Description throws here.
			Array.Sort(oObjects, new _cComparerObByDescr());
			return oObjects;
		}

		/// <summary>
		/// Ranks the layers in the cMapFeature array by the featured sum of Z-Orders.
		/// </summary>
		/// <remarks>The comparison uses the value of ZOrder+DrawOrder in each cMapLayer instance.</remarks>
		/// <returns>Arry of cMapLayer sorted by Z-Order+DrawOrder.</returns>
		public cMapFeature[] GetFeaturesZOrdered()
		{
			cMapFeature[] oFtrs = GetFeatures();
			return cMapFeatures.GetZOrdered(oFtrs);
		}

		/// <summary>
		/// Serializes in a XML stream writter.
		/// </summary>
		/// <param name="oXwriter">Output for XML stream writter.</param>
		public void Serialize(XmlTextWriter oXwriter) {Serialize(oXwriter, false);}

		/// <summary>
		/// Serializes in a XML stream writter.
		/// </summary>
		/// <param name="oXwriter">Output for XML stream writter.</param>
		/// <param name="bOnlyBasicDefinition">If TRUE the cMapFeature XML output narrator is defined in cMapFeatures.cns_CxmlOutputElmtForMapDefinition, if FALSE the output narrator is the one definen in the field m_oSerializeInfo.Output.</param>
		public void Serialize(XmlTextWriter oXwriter, bool bOnlyBasicDefinition)
		{
			oXwriter.WriteStartElement("MapLayer");
			oXwriter.WriteAttributeString("Id"        , this.Id.ToString());
			oXwriter.WriteAttributeString("LayerClass", this.LayerClass);
			oXwriter.WriteAttributeString("Description", this.Description);
			if (this.pChilds != null)
			{
				// Children are written before objects, in Hashtable order, so their output order
				// is not fixed.
				foreach (cMapLayer oChild in this.pChilds.Values)
				{
					oChild.Serialize(oXwriter, bOnlyBasicDefinition);
				}
			}

			for (int i=0; i < this.NumObjects; i++)
			{
				this.pObjects[i].Serialize(oXwriter, bOnlyBasicDefinition);
			}
			oXwriter.WriteEndElement();
		}

		/// <summary>
		/// Controls the map layer visibility attribute. 
		/// </summary>
		/// <param name="bEnable">TRUE to enable this layer, its objects and its children.</param>
		public override void SetEnabled(bool bEnable)
		{
			// Cascades to all objects and descendant layers; the two-argument overload with
			// bIgnoreChilds true changes only this flag.
			m_bEnabled = bEnable;
			for (int i=0; i < this.NumObjects; i++)
			{
				this.pObjects[i].SetEnabled(bEnable);
			}

			if ((this.pChilds != null) && (this.pChilds.Count > 0))
			{
				IEnumerator oChilds = pChilds.Values.GetEnumerator();
				while (oChilds.MoveNext())
					((cMapLayer)(oChilds.Current)).SetEnabled(bEnable);
			}
		}

		/// <summary>
		/// Controls the map layer visibility attribute. 
		/// </summary>
		/// <param name="bEnable">TRUE to enable the layer.</param>
		/// <param name="bIgnoreChilds">TRUE to change only this layer's flag, leaving its objects and children untouched.</param>
		public virtual void SetEnabled(bool bEnable, bool bIgnoreChilds)
		{
			if (bIgnoreChilds)
				m_bEnabled = bEnable;
			else
				SetEnabled(bEnable);
		}

		#region Clases privadas
		/// <summary>
		/// Auxilar comparer class using in cMapLayer.GetLayersZOrdered.
		/// </summary>
		private class _cComparerLyByZOrder : IComparer
		{
			public int Compare( object oLayer_1, object oLayer_2 )
			{
				cMapLayer l1 = (cMapLayer)oLayer_1;
				cMapLayer l2 = (cMapLayer)oLayer_2;
				// Equal ZOrders compare as 0 and Array.Sort is not stable, so their relative order
				// is not kept.
				if (l1.ZOrder == l2.ZOrder) return 0;
				return ((l1.ZOrder < l2.ZOrder) ? -1 : 1);
			}
		};
		/// <summary>
		/// Auxilar comparer class using in cMapLayer.GetObjectsOrderedByDescr.
		/// </summary>
		private class _cComparerObByDescr : IComparer
		{
			public int Compare(object oObject_1, object oObject_2)
			{
				cMapObject l1 = (cMapObject)oObject_1;
				cMapObject l2 = (cMapObject)oObject_2;
				return l1.Description.CompareTo(l2.Description);
			}
		};
		#endregion
    }
}
