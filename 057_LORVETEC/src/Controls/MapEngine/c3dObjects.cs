/*
 * Holds a workspace's map objects in an ArrayList and answers lookups over them, descending into
 * GIS documents, whose own nested collections hold further objects. Lookups by guid, source name,
 * owned file, feature or feature id walk the list in order and search each document's children
 * before the document itself, so the first match in that depth-first order is returned. Add,
 * Insert and Remove set each object's Workspace to this collection's workspace and report
 * ObjectAdded or ObjectRemoved to it unless told not to. The workspace may be null; then nothing
 * is notified and GetExtent returns a new extent.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
    [Serializable]
    public class c3dObjects : ArrayList
    {
        /// <summary>
        /// Callback used by DoNavigateObject; it receives each visited object together with the
        /// same caller-supplied parameter array.
        /// </summary>
        public delegate void NavigatorDelegate(c3dObject oObject, object[] pUserParameters);

        //
        // Internal members
        //
        protected c3dWorkspace m_oWorkspace = null;

        //
        // Constructor & Destructor
        //
        internal c3dObjects(c3dWorkspace oWorkspace)
            : base()
        {
            m_oWorkspace = oWorkspace;
        }

        internal c3dObjects(c3dWorkspace oWorkspace, int capacity)
            : base(capacity)
        {
            m_oWorkspace = oWorkspace;
        }

        /// <summary>
        /// Copies the element references of oObjects under a new workspace; the Workspace of the
        /// copied objects is not changed here.
        /// </summary>
        internal c3dObjects(c3dWorkspace oWorkspace, c3dObjects oObjects)
            : base(oObjects)
        {
            m_oWorkspace = oWorkspace;
        }

        ~c3dObjects()
        {
            m_oWorkspace = null;
            base.Clear();
        }

        #region Properties

        /// <summary>
        /// Hides the ArrayList indexer so elements come back typed; the getter throws
        /// InvalidCastException if a stored element is not a c3dObject.
        /// </summary>
        public new c3dObject this[int index]
        {
            get { return (c3dObject)base[index]; }
            set { base[index] = value; }
        }

        /// <summary>
        /// Case-insensitive match on Name among top-level objects only, without searching into
        /// documents; returns the first match or null.
        /// </summary>
        public c3dObject this[string name]
        {
            get
            {
                foreach (c3dObject oObject in this) if (String.Compare(name, oObject.Name, true) == 0) return oObject;
                return null;
            }
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Children of each document are searched before the document's own Guid is compared;
        /// returns the first match, or null.
        /// </summary>
        public c3dObject GetObject(Guid gid)
        {
            foreach (c3dObject oObject in this)
            {
                if (oObject.IsKindOfGisDocument())
                {
                    c3dGisDocument oDoc = (c3dGisDocument)oObject;
                    c3dObject oChild;
                    oChild = oDoc.m_oObjects.GetObject(gid);
                    if (oChild != null) return oChild;
                }
                if (gid == oObject.Guid) return oObject;
            }
            return null;
        }

        /// <summary>
        /// Makes two whole passes: the first compares full source names across the tree, the second
        /// compares only file names of source-file objects. For example, an object with source
        /// C:\maps\roads.shp is not found by "roads.shp" in the first pass but is found in the
        /// second, and an exact full-name match anywhere takes priority.
        /// </summary>
        public c3dObject GetObject(string sSourceName)
        {
            c3dObject oObject;
            oObject = this._GetObject(sSourceName, true);
            if (oObject == null) oObject = this._GetObject(sSourceName, false);
            return oObject;
        }

        private c3dObject _GetObject(string sSourceName, bool bCompareFullSourceName)
        {
            string sCurSourceName = null;
            foreach (c3dObject oObject in this)
            {
                if (oObject.IsKindOfGisDocument())
                {
                    c3dGisDocument oDoc = (c3dGisDocument)oObject;
                    c3dObject oChild;
                    oChild = oDoc.m_oObjects._GetObject(sSourceName, bCompareFullSourceName);
                    if (oChild != null) return oChild;
                }
                sCurSourceName = oObject.SourceName;
                // In the file-name pass, objects that are not source files still compare their
                // full SourceName.
                if ((bCompareFullSourceName == false) && oObject.IsKindOfSourceFile()) sCurSourceName = System.IO.Path.GetFileName(sCurSourceName);
                // The comparison ignores case.
                if (String.Compare(sSourceName, sCurSourceName, true) == 0) return oObject;
            }
            return null;
        }

        /// <summary>
        /// Finds the feature file that wraps the given catalog file, comparing by reference;
        /// returns null for a null argument or when nothing matches.
        /// </summary>
        public c3dFeatureFile GetObject(cGisFile oOwnedFile)
        {
            if (oOwnedFile == null) return null;
            foreach (c3dObject oObject in this)
            {
                if (oObject.IsKindOfGisDocument())
                {
                    c3dGisDocument oDoc = (c3dGisDocument)oObject;
                    c3dObject oChild;
                    oChild = oDoc.m_oObjects.GetObject(oOwnedFile);
                    if (oChild != null) return oChild as c3dFeatureFile;
                }
                if (ClassHelper.IsDerivedOfType(oObject, typeof(c3dFeatureFile)) && (oOwnedFile == ((c3dFeatureFile)oObject).m_oGisFile)) return oObject as c3dFeatureFile;
            }
            return null;
        }

        [Obsolete("Usar c3dObject::GetObjects",false)]
        public c3dObject GetObject(cMapFeature oFeature)
        {
            if (oFeature == null) return null;
            foreach (c3dObject oObject in this)
            {
                if (oObject.IsKindOfGisDocument())
                {
                    c3dGisDocument oDoc = (c3dGisDocument)oObject;
                    c3dObject oChild;
                    oChild = oDoc.m_oObjects.GetObject(oFeature);
                    if (oChild != null) return oChild;
                }
                // Objects without a feature table are skipped; features are compared with Equals,
                // so the overrides of Equals decide what counts as a match.
                if (oObject.m_oFeatures != null)
                    foreach (cMapFeature oFt in oObject.m_oFeatures.Values)
                        if (oFt.Equals(oFeature)) return oObject;
            }
            return null;
        }

        /// <summary>
        /// Unlike GetObject(cMapFeature), collects every object that holds the feature, including
        /// matches inside nested documents as well as the documents. Returns null rather than an
        /// empty array when nothing matches.
        /// </summary>
        public c3dObject[] GetObjects(cMapFeature oFeature)
        {
            if (oFeature == null) return null;
            ArrayList alReturned = new ArrayList();
            foreach (c3dObject oObject in this)
            {
                if (oObject.IsKindOfGisDocument())
                {
                    c3dGisDocument oDoc = (c3dGisDocument)oObject;
                    c3dObject[] pChilds;
                    pChilds = oDoc.m_oObjects.GetObjects(oFeature);
                    if (pChilds != null) alReturned.AddRange(pChilds);
                }
                if (oObject.m_oFeatures != null)
                    foreach (cMapFeature oFt in oObject.m_oFeatures.Values)
                        if (oFt.Equals(oFeature)) alReturned.Add(oObject);
            }
            if (alReturned.Count <= 0) return null;
            return (c3dObject[])alReturned.ToArray(typeof(c3dObject));
        }

        /// <summary>
        /// With no workspace, returns a new cExtent(true, true); otherwise the workspace computes
        /// the extent.
        /// </summary>
        public cExtent GetExtent()
        {
            return (m_oWorkspace == null ? new cExtent(true, true) : m_oWorkspace.CalculateCompletExtent());
        }

        /// <summary>
        /// Linear scan by Id: each document's nested collection is searched before the document's
        /// own features; the first hit is returned, or null if there is none.
        /// </summary>
        public cMapFeature GetFeature(int IdFeature)
        {
            {
                int nIndex = 0;
                int nNumObjects = this.Count;
                while (nIndex < nNumObjects)
                {
                    c3dObject oObject = (c3dObject)this[nIndex];
                    if (oObject.IsKindOfGisDocument())
                    {
                        c3dGisDocument oDocObject = (c3dGisDocument)oObject;
                        cMapFeature oMapFeature = oDocObject.m_oObjects.GetFeature(IdFeature);
                        if (oMapFeature != null) return oMapFeature;
                    }
                    if (oObject.m_oFeatures != null)
                        foreach (cMapFeature oMapFeature in oObject.m_oFeatures.Values) if (oMapFeature.Id == IdFeature) return oMapFeature;
                    nIndex++;
                }
            }
            return null;
        }

        public override int Add(object value)
        {
            return this.Add(value, false);
        }

        /// <summary>
        /// bIgnoreNotify lets internal callers add an object without raising ObjectAdded.
        /// </summary>
        internal int Add(object value, bool bIgnoreNotify)
        {
            // Only objects whose direct base class is c3dObject get the workspace assigned and can
            // start the Gorg initialisation below; other values are stored unchanged.
            if (value.GetType().BaseType == typeof(c3dObject))
            {
                ((c3dObject)value).Workspace = m_oWorkspace;
                // When the workspace's Gorg is not loaded and the object lacks the InitGorgExtent
                // flag, a clone of the object's extent goes through ResetTransform and initialises
                // the Gorg. Because of the clone, the transform works on a copy rather than on the
                // object's own extent.
                if ((m_oWorkspace != null) && (m_oWorkspace.IsGorgLoaded() == false) && ((((c3dObject)value).m_eInitFlags & eObjectFlags.InitGorgExtent) == 0))
                {
                    cExtent oGorgExtent = (cExtent)m_oWorkspace.ResetTransform((IGorgObject)((c3dObject)value).GetExtent().Clone());
                    m_oWorkspace.InitializeGorg(oGorgExtent);
                }
            }
            // ObjectAdded is raised only after the element is stored, so handlers can already find
            // it in the list.
            int nIndex = base.Add(value);
            if ((bIgnoreNotify == false) && (m_oWorkspace != null)) m_oWorkspace.NotifyState(eNotifyCodes.ObjectAdded, m_oWorkspace, value);
            return nIndex;
        }

        public override void Insert(int index, object value)
        {
            this.Insert(index, value, false);
        }

        /// <summary>
        /// Works like Add(object, bool) but has no Gorg initialisation step.
        /// </summary>
        internal void Insert(int index, object value, bool bIgnoreNotify)
        {
            if (value.GetType().BaseType == typeof(c3dObject)) ((c3dObject)value).Workspace = m_oWorkspace;
            base.Insert(index, value);
            if ((bIgnoreNotify == false) && (m_oWorkspace != null)) m_oWorkspace.NotifyState(eNotifyCodes.ObjectAdded, m_oWorkspace, value);
        }

        /// <summary>
        /// Inserts the items one at a time at increasing positions, so they keep their order and
        /// each raises its own ObjectAdded. Example: inserting [a, b] at 3 puts a at 3 and b at 4.
        /// </summary>
        public override void InsertRange(int index, ICollection c)
        {
            foreach (object item in c)
            {
                this.Insert(index++, item);
            }
        }

        /// <summary>
        /// The extent is reset and ObjectRemoved is sent whenever a workspace exists, whether or
        /// not obj was in the list.
        /// </summary>
        public override void Remove(object obj)
        {
            base.Remove(obj);
            if (m_oWorkspace != null)
            {
                m_oWorkspace.ResetObjectsExtent();
                m_oWorkspace.NotifyState(eNotifyCodes.ObjectRemoved, m_oWorkspace, obj);
            }
        }

        /// <summary>
        /// Closes and disposes a c3dObject before removing it, so ObjectRemoved handlers receive an
        /// object that is already closed.
        /// </summary>
        public virtual void Delete(object obj)
        {
            if (ClassHelper.IsDerivedOfType(obj, typeof(c3dObject)))
            {
                c3dObject oObject = (c3dObject)obj;
                oObject.Close();
                oObject.Dispose();
            }
            this.Remove(obj);
        }

        /// <summary>
        /// Returns the largest of zTrrHeight and the heights reported by open objects; closed
        /// objects contribute the input. Each object receives the running maximum: with input 10,
        /// if the first object reports 12 and the second, given 12, reports 8, the result is 12. If
        /// an object throws, the scan stops and the maximum so far is returned.
        /// </summary>
        internal double FixTrrHeight(double x, double y, double zTrrHeight)
        {
            try
			    {
				    double zHeight;
				    int nIndex = 0, n = this.Count;
				    while (nIndex<n) 
				    {
					    zHeight = (this[nIndex].IsOpen()==true ? this[nIndex].FixTrrHeight(x,y,zTrrHeight) : zTrrHeight);
                        if (zHeight > zTrrHeight) zTrrHeight = zHeight;
					    nIndex++;
				    }
			    }
			    catch (Exception e) { string sMessage = e.Message; }
			    return zTrrHeight;
        }


        /// <summary>
		/// Get a collection of 'c3dObjects' objects
		/// </summary>
		/// <param name="oMustBeOfType">
		/// Under this parameter, only the instances "kind of" this 'c3dObject' type are returned. If this parameter is 'null' then
		/// all objects (except the 'oIgnoreOfType' parameter) will be returned.
		/// </param>
		/// <param name="oIgnoreOfType">
		/// Under this parameter, 'c3dObject' instances that are an instance "kind of" this class will be ignored. 
		/// If this parameter is 'null' then no object will be ignored.
		/// </param>
        public ArrayList GetObjects(Type oMustBeOfType, Type oIgnoreOfType, bool bExpandCmplxObjects)
        {
            ArrayList alObjects = new ArrayList(this.Count);
            foreach (c3dObject oMapObj in this)
            {
                if (oMapObj != null)
                {
                    // When expanding, a document is replaced by its filtered children and is not
                    // added itself; when not expanding, it is filtered like any other object.
                    if ((bExpandCmplxObjects == true) && oMapObj.IsKindOfGisDocument())
                    {
                        c3dGisDocument oDocObject = (c3dGisDocument)oMapObj;
                        if (oDocObject.m_oObjects != null)
                        {
                            ArrayList alDocObjsChld = oDocObject.m_oObjects.GetObjects(oMustBeOfType, oIgnoreOfType, bExpandCmplxObjects);
                            if ((alDocObjsChld != null) && (alDocObjsChld.Count > 0)) alObjects.AddRange(alDocObjsChld);
                        }
                    }
                    else
                    {
                        if ((oMustBeOfType == null) || (ClassHelper.IsDerivedOfType(oMapObj, oMustBeOfType) == true))
                        {
                            if ((oIgnoreOfType == null) || (ClassHelper.IsDerivedOfType(oMapObj, oIgnoreOfType) == false)) alObjects.Add(oMapObj);
                        }
                    }
                }
            }
            // Returns a list in every case, empty when nothing matches, unlike the feature lookups
            // above, which return null.
            return alObjects;
        }

        /// <summary>
        /// Rebuilds the tree from scratch between BeginUpdate and EndUpdate so the control redraws
        /// once; a default image list is set only when none is present.
        /// </summary>
        static public void FillTreeView(c3dObject[] pObjects, TreeView oTreeView, bool bAppendFeatureNodes)
        {
            oTreeView.BeginUpdate();
            oTreeView.Nodes.Clear();
            if (oTreeView.ImageList == null) oTreeView.ImageList = cMapLegendCtrl.DefaultImageList;

            foreach (c3dObject oObject in pObjects)
            {
                cMapLegendCtrl.Insert(oTreeView, 0, oObject);
                // When feature nodes are not wanted, each object's node is looked up after
                // insertion and its feature child nodes are removed one at a time until the lookup
                // finds none.
                if (bAppendFeatureNodes == false)
                {
                    TreeNode oRootNode = cMapLegendCtrl.GetObjectNode(oTreeView, oObject);
                    if (oRootNode != null)
                    {
                        TreeNode oFeatureNode;
                        while ((oFeatureNode = cMapLegendCtrl.GetObjectNode(oRootNode, typeof(cMapFeature), null)) != null) oRootNode.Nodes.Remove(oFeatureNode);
                    }
                }
            }
            oTreeView.EndUpdate();
        }

        public void FillTreeView(TreeView oTreeView, bool bAppendFeatureNodes)
        {
            // Copies the list into a typed array; this throws if any element is not a c3dObject.
            c3dObjects.FillTreeView((c3dObject[])this.ToArray(typeof(c3dObject)), oTreeView, bAppendFeatureNodes);
        }

        /// <summary>
        /// Pre-order walk: the callback runs on an object before the walk recurses into a
        /// document's nested objects, at any depth.
        /// </summary>
        static private void DoNavigateObject(c3dObject oObject, NavigatorDelegate fnFunction, object[] pUserParameters)
        {
            fnFunction(oObject, pUserParameters);
            if (ClassHelper.IsDerivedOfType(oObject, typeof(c3dGisDocument)))
            {
                c3dGisDocument oDoc = (c3dGisDocument)oObject;
                foreach (c3dObject oObj in oDoc.m_oObjects) DoNavigateObject(oObj, fnFunction, pUserParameters);
            }
        }

        public void DoNavigateObject(NavigatorDelegate fnFunction, object[] pUserParameters)
        {
            foreach (c3dObject oObject in this) DoNavigateObject(oObject, fnFunction, pUserParameters);
        }

        static public void DoNavigateObject(c3dObject[] pObjects, NavigatorDelegate fnFunction, object[] pUserParameters)
        {
            foreach (c3dObject oObject in pObjects) DoNavigateObject(oObject, fnFunction, pUserParameters);
        }

        #endregion
    }
}
