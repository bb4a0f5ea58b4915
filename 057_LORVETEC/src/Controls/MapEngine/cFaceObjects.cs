/*
 * Caches face objects under lower-cased source names and counts references, so one instance per
 * file is shared and disposed when its last user releases it. Each cache also listens to the
 * static symbol-dispose event, so disposing a SYM symbol releases the face object of its picture
 * file.
 */
namespace LORVETEC.Controls.MapEngine
{
	using System;
	using System.Collections;
	using LORVETEC.Catalog.GeoModel;
	using System.IO;

	internal class cFaceObjects : Hashtable
	{
		//Constructor(es)
		//---------------------------------------------------
		public cFaceObjects() : base() 
		{
			cMapSymbol.OnDisposeSymbol+=new cMapSymbol.DisposeSymbolEventHandler(cMapSymbol_OnDisposeSymbol);
		}

		public cFaceObjects(int capacity) : base(capacity)
		{
			cMapSymbol.OnDisposeSymbol+=new cMapSymbol.DisposeSymbolEventHandler(cMapSymbol_OnDisposeSymbol);
		}

		~cFaceObjects()
		{
			cMapSymbol.OnDisposeSymbol-=new cMapSymbol.DisposeSymbolEventHandler(cMapSymbol_OnDisposeSymbol);
		}


		//Interfase 'IDictionary'

		public new cFaceObject this[object key]
		{
			// String keys are lower-cased on read, which makes lookups case-insensitive; the
			// setter stores the key as given.
			get { return (cFaceObject)base[(key is string)?((string)key).ToLower():key]; }
			set { base[key] = value; }
		}
        

		//Metodos
		//---------------------------------------------------
		public cFaceObject GetOrCreateInstance(string sSourceName)
		{
			// Returns an existing instance without raising its reference count.
			cFaceObject oReferenced = this[sSourceName];
			if (oReferenced==null) return CreateInstance(sSourceName);
			return oReferenced;
		}

		public cFaceObject CreateInstance(string sSourceName)
		{
			cFaceObject oReferenced=null;
			string sRightName = sSourceName.ToLower();
			if (this.ContainsKey(sRightName)==false)
			{
				// A missing file yields null, and nothing is cached.
				if (File.Exists(sSourceName)==false) return null;
				oReferenced = new cFaceObject(sSourceName);
				this.Add(sRightName,oReferenced);
			}
			else oReferenced = this[sRightName];
			// Every call counts, including the first: two calls for the same file give a count of
			// 2.
			oReferenced.NumReferences++;
			return oReferenced;
		}

		public bool DestroyInstance(cFaceObject oObject)
		{
			if (this.ContainsValue(oObject)==true)
			{
				oObject.NumReferences--;
				// Removes and disposes the object only when its count reaches zero; calls before
				// that return false.
				if (oObject.NumReferences>0) return false;
				this.Remove(oObject.SourceName.ToLower());
				oObject.Dispose();
				return true;
			}
			return false;
		}

		private void cMapSymbol_OnDisposeSymbol(cMapSymbol oSymbol)
		{
			if (oSymbol is cMapSymbolSYM)
			{
				cMapSymbolSYM cSymbolSYM = (cMapSymbolSYM)oSymbol;
				cFaceObject oFaceObject=null;

				if (cSymbolSYM.PictureFile!=null && cSymbolSYM.PictureFile.Length>0)
				{
					oFaceObject = this[cSymbolSYM.PictureFile];
					if (oFaceObject!=null) this.DestroyInstance(oFaceObject);
				}
			}
		}
	}
}
