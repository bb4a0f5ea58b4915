using System;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Collections;
using System.Data;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Collection of map objects keyed by object Id.
	/// </summary>
	public class cMapObjects : System.Collections.Hashtable
	{
		internal void UnloadInfo()
		{
			base.Clear();
		}


		// Carga la entidad cMapObjects con los datos disponibles del proyecto en PROJLOC.MDB
		//
		internal bool LoadInfo(System.Data.IDbConnection oAdoConnection, _cCfgContext oCfgContext)
		{
			// Features must already be loaded into the context, since objects are linked to them
			// here.
			System.Data.IDataReader oAdoRst = AdoHelper.OpenRecordset(oAdoConnection, "SELECT * FROM tblObjects ORDER BY ID");
			if (oAdoRst == null)
				return false;

			cMapFeature oCurMapFeature = null;
			cMapObject oCurMapObject = null;
			// Each object scans every feature once, so linking costs objects × features.
			IDictionaryEnumerator oFtEnumerator = (oCfgContext.Features != null)? oCfgContext.Features.GetEnumerator() : null;
			ArrayList oArrayList = new ArrayList();

			UnloadInfo();
			try
			{
				while (oAdoRst.Read())
				{
					oCurMapObject = oCfgContext.ObjectFactory.CreateObject();
					oCurMapObject.Id = Convert.ToInt32(oAdoRst["ID"]);

					// Buscamos en la colección de entidades aquellas que se corresponden con el
					// identificador del objeto, cada entidad se liga con su objeto por su IdTmp
					//
					if (oFtEnumerator != null)
					{
						oArrayList.Clear();
						oFtEnumerator.Reset();
											
						while (oFtEnumerator.MoveNext())
						{
							oCurMapFeature = (cMapFeature) oFtEnumerator.Value;
							if (oCurMapObject.Id == oCurMapFeature.m_iIdTmpObject)
							{
								oCurMapObject.NumFeatures++;
								oCurMapFeature.Parent = oCurMapObject;
								oArrayList.Add(oCurMapFeature);
							}
						}
						// Objects that have no surviving features are dropped, which also removes
						// objects whose data files are all missing.
						if (oCurMapObject.NumFeatures == 0)
						{
							oCurMapObject = null;
							continue;
						}
						oCurMapObject.pFeatures = new cMapFeature[oCurMapObject.NumFeatures];
						oArrayList.CopyTo(0, oCurMapObject.pFeatures, 0, oCurMapObject.NumFeatures);
						oArrayList.Clear();
					    
						// Sorting the object's features with z order to respect the order in layersDefinition file. This means feature classes
						// will be written to file in the order they appear in the layersDefinition file (z order dependant), because they are requested
						// by sorting objects' features. This implies that layersDefinition's nodes' order (z order dependant) is taken into account
						// when outputting features, since sorting is made using layer's z order.
						if (oCurMapObject.NumFeatures > 1)
							oCurMapObject.pFeatures = cMapFeatures.GetZOrdered(oCurMapObject.pFeatures);
					}

					oCurMapObject.Name = Convert.ToString(oAdoRst["Name"]);
					oCurMapObject.Description = Convert.ToString(oAdoRst["Description"]);
					// A missing or unconvertible IsIniVisible value keeps the factory default.
					try {  oCurMapObject.m_bEnabled = Convert.ToBoolean(oAdoRst["IsIniVisible"]); }
					catch (System.Exception) {}
						
					// Establecemos el grado de visibilidad del objeto en el Arbol
					//
					for (int i=0, iEnd=oCurMapObject.NumFeatures; i < iEnd; i++)
					{
						oCurMapFeature = oCurMapObject.pFeatures[i];

						// Disabling runs only downward; an enabled object never re-enables a
						// disabled feature.
						if (oCurMapObject.m_bEnabled == false)			// Informa la salida de la visibilidad del objeto
							oCurMapFeature.SetEnabled(false);			// En primera instancia a las features

						// Si la feature no tiene definida su descripción heredamos la de su objeto padre
						//
						if (oCurMapFeature.Description.Length <= 0)
							oCurMapFeature.Description = oCurMapObject.Description;
					}

					// Lo añadimos
					//
					this.Add(oCurMapObject.Id, oCurMapObject);
				}
			}
			catch (Exception)
			{
			}
			oAdoRst.Close();		// Release connection
			oAdoRst.Dispose();
				
			return true;
		}


		public new cMapObject this[object key]
		{
			get { return (cMapObject) base[key]; }
			set { base[key] = value; } 
		}
		public new virtual cMapObject this[int key]
		{
			get { return (cMapObject) base[key]; }
			set { base[key] = value; } 
		}
	}
}
