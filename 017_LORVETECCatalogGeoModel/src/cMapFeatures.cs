using System;
using System.Collections;

using System.IO;
using System.Xml.XPath;
using System.Data;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;



namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Collection of map features keyed by feature Id; indexers cast stored values back to
	/// cMapFeature.
	/// </summary>
	public class cMapFeatures : System.Collections.Hashtable
	{
		internal void UnloadInfo()
		{
			base.Clear();
		}


		// Carga el conjunto de entidades del proyecto
		//
		internal bool LoadInfo(System.Data.IDbConnection oAdoConnection, _cCfgContext oCfgContext, bool bCheckExistFile)
		{
			// GbZOrder combines layer and feature order as layer*1000 + feature, e.g. layer 3,
			// feature 12 gives 3012; feature ZOrder must stay below 1000 or it spills into the
			// next layer's range.
			System.Data.IDataReader oAdoRst = AdoHelper.OpenRecordset(oAdoConnection, "SELECT tblFeatures.*, tblLayers.RootDir, ((tblLayers.ZOrder*1000)+tblFeatures.ZOrder) AS GbZOrder FROM tblLayers, tblObjects, tblFeatures, tblLayersToObjects WHERE tblObjects.ID = tblFeatures.IDobject AND tblObjects.ID = tblLayersToObjects.IDobject AND tblLayers.ID = tblLayersToObjects.IDlayer ORDER BY ((tblLayers.ZOrder*1000)+tblFeatures.ZOrder) DESC");
			if (oAdoRst == null)
				return false;

			cMapFeature oCurMapFeature = null;
			cMapAliases oAliases = oCfgContext.Aliases;
			bool bLoaded = true;

			// Clears previous contents first, so a failed read leaves a partial collection rather
			// than the old one.
			UnloadInfo();
			try
			{
				while (oAdoRst.Read())
				{
					oCurMapFeature = oCfgContext.ObjectFactory.CreateFeature();
					oCurMapFeature.Id = Convert.ToInt32(oAdoRst["ID"]);
					oCurMapFeature.Type = (cMapFeature.eFeatureTypes) Convert.ToInt32(oAdoRst["IDtype"]);
					oCurMapFeature.m_bEnabled = Convert.ToBoolean(oAdoRst["IsIniVisible"]);

					// Expandimos alias del RootDir y su GbRootDir equivalente (dependiente del SO)
					string sRootDir = Convert.ToString(oAdoRst["RootDir"]);
					string sGbRootDir;
					// An empty RootDir stays empty so later steps fall back to the project
					// DataPath.
					if (sRootDir.Length > 0)
						sGbRootDir = (oAliases.ExpandValues)? oAliases.Expand(sRootDir, false) : sRootDir;
					else
						sGbRootDir = String.Empty;

					// Expandimos alias del nombre del origen de datos de la capa
					//
					string sThisSource = Convert.ToString(oAdoRst["Name"]);
					if (oAliases.ExpandValues)
						sThisSource = oAliases.Expand(sThisSource, false);

					// Preprocesamos el origen de datos
					//
					bool bCheckSource = bCheckExistFile;
					switch(oCurMapFeature.Type)
					{
						case cMapFeature.eFeatureTypes.Point:
						case cMapFeature.eFeatureTypes.Line:
						case cMapFeature.eFeatureTypes.Polygon:
						case cMapFeature.eFeatureTypes.CADFile:
							oCurMapFeature.SourceType = IGisRecordset.TypeOfSource(sThisSource);
							// Table-like sources and the -9999 type get no path resolution and are
							// never checked for existence.
							if(	oCurMapFeature.SourceType != eSourceTypes.DbmsFile
							&&	oCurMapFeature.SourceType != eSourceTypes.WebFile
							&&	(int) oCurMapFeature.SourceType != -9999							)
							{
								// Without alias expansion the source is always made relative to
								// the layer root, whether or not it exists; existence is not
								// checked later either, because that check needs ExpandValues.
								if ( !oAliases.ExpandValues )
								{	// Buscamos el fichero que referencia relativamente de la raiz Expandiuda
									if (sGbRootDir.Length > 0)
									{
										// Avoids doubling the separator when the stored name
										// already starts with a backslash.
										if (sThisSource[0]=='\\')
											sThisSource = sGbRootDir + sThisSource;
										else
											sThisSource = sGbRootDir + '\\' + sThisSource;
									}
								}
								else if ( !File.Exists(sThisSource) )
								{
									// a) En las rutas relativas primero buscamos en la ruta del raiz de la capa local y
									//    luego en el directorio de datos del proyecto global
									//
									if (sThisSource[0]=='\\')
									{
										if (sGbRootDir.Length > 0)
											sThisSource = sGbRootDir + sThisSource;
										else
											sThisSource = oAliases.DataPath + sThisSource;
									}
									else
									{
										if (sGbRootDir.Length > 0)
											sThisSource = sGbRootDir + '\\' + sThisSource;
										else
											sThisSource = oAliases.DataPath + '\\' + sThisSource;
									}
								}
							}
							else
								bCheckSource = false;
							break;

						// Raster sources are upper-cased and never checked for existence.
						case cMapFeature.eFeatureTypes.RasterImage:
							bCheckSource = false;
							sThisSource = sThisSource.ToUpper();
							break;
					}
					oCurMapFeature.SourceName = sThisSource;
					// A feature whose data file is missing is dropped and not added to the
					// collection.
					if ((oAliases != null)							// Si el fichero no existe
						&& oAliases.ExpandValues					// se descarta la feature actual.
						&& (bCheckSource != false)
						&& (!File.Exists(oCurMapFeature.SourceName)))
					{
						oCurMapFeature = null;						// Se descarta la capa ya que su origen de datos no existe	
					}
					else
					{
						oCurMapFeature.m_iIdTmpObject = Convert.ToInt32(oAdoRst["IDobject"]); // Actualmente la visualización la calcula el layer, se usa en Cms
						oCurMapFeature.ZOrder = Convert.ToInt32(oAdoRst["GbZOrder"]);
						oCurMapFeature.Description = Convert.ToString(oAdoRst["Description"]);
						// A leading "--" marks the feature as not inheriting its parent's
						// description in the tree view; the marker is stripped, so "--Roads"
						// becomes "Roads".
						if (	oCurMapFeature.Description.Length > 1
							&&	oCurMapFeature.Description[0] == '-'
							&&	oCurMapFeature.Description[1] == '-')	// Doble guión por delante de la descripción
						{															// indica que no se debe heredar la
							oCurMapFeature.m_bIgnoreParentInTreeView = true;		// descripción del layer padre en el TreeView

							oCurMapFeature.Description = oCurMapFeature.Description.Substring(2);
						}

						// Leemos la FeatureClass del origen de datos
						//
						try
						{
							// A NULL or _NULL feature class (any case) drops the feature entirely.
							oCurMapFeature.FeatureClass = Convert.ToString(oAdoRst["NameFC"]).ToLower();
							if (String.Compare(oCurMapFeature.FeatureClass, "NULL", true) == 0
							||	String.Compare(oCurMapFeature.FeatureClass, "_NULL", true) == 0)
							{
								oCurMapFeature = null;
								continue;
							}
						}
						catch (System.Exception)
						{
						}
						// With no feature class, the source file name without extension is used,
						// e.g. C:\data\roads.shp gives "roads".
						if (oCurMapFeature.FeatureClass.Length <= 0)
						{
							try
							{
								oCurMapFeature.FeatureClass = System.IO.Path.GetFileNameWithoutExtension(oCurMapFeature.SourceName);
							}
							catch (System.Exception)
							{
							}
						}

						// Relación con tablas
						//
						sThisSource = Convert.ToString(oAdoRst["RelLkDatabase"]);
						if ((sThisSource != null) && (sThisSource.Length>0))
						{
						    if (oAliases != null && oAliases.ExpandValues) sThisSource = oAliases.Expand(sThisSource);

							if (oAliases.ExpandValues && (!File.Exists(sThisSource)))
							{
								// a) En las rutas relativas primero buscamos en la ruta del raiz de la capa local y
								//    luego en el directorio de datos del proyecto global
								//
								if (sThisSource[0]=='\\')
								{
									if (sGbRootDir.Length > 0)
										sThisSource = sGbRootDir + sThisSource;
									else
										sThisSource = oAliases.DataPath + sThisSource;
								}
								else if ( String.Compare(sThisSource, 0, "PROVIDER", 0, 8, true) !=0
									   && String.Compare(sThisSource, 0, "DRIVER", 0, 6, true) !=0 )
								{
									if (sGbRootDir.Length > 0)
										sThisSource = sGbRootDir + '\\' + sThisSource;
									else
										sThisSource = oAliases.DataPath + '\\' + sThisSource;
								}
							}

							if (Object.Equals(oCurMapFeature.RelGeoDBInfo, null))
								oCurMapFeature.RelGeoDBInfo = new cRelGeoDBInfo();

							oCurMapFeature.RelGeoDBInfo.AssignLkInfo(sThisSource, // Datasource
																	 Convert.ToString(oAdoRst["RelTableName"]), 
																	 Convert.ToString(oAdoRst["RelFieldName"]),
																	 Convert.ToString(oAdoRst["RelFieldName"]));
						}
						sThisSource = Convert.ToString(oAdoRst["RelIxDatabase"]);
						if ((sThisSource != null) && (sThisSource.Length>0))
						{
    				        if (oAliases != null && oAliases.ExpandValues) sThisSource = oAliases.Expand(sThisSource);

							if (oAliases.ExpandValues && (!File.Exists(sThisSource)))
							{
								// a) En las rutas relativas primero buscamos en la ruta del raiz de la capa local y
								//    luego en el directorio de datos del proyecto global
								//
								if (sThisSource[0]=='\\')
								{
									if (sGbRootDir.Length > 0)
										sThisSource = sGbRootDir + sThisSource;
									else
										sThisSource = oAliases.DataPath + sThisSource;
								}
								else if ( String.Compare(sThisSource, 0, "PROVIDER", 0, 8, true) !=0
									   && String.Compare(sThisSource, 0, "DRIVER", 0, 6, true) !=0 )
								{
									if (sGbRootDir.Length > 0)
										sThisSource = sGbRootDir + '\\' + sThisSource;
									else
										sThisSource = oAliases.DataPath + '\\' + sThisSource;
								}
							}

							if (Object.Equals(oCurMapFeature.RelGeoDBInfo, null))
								oCurMapFeature.RelGeoDBInfo = new cRelGeoDBInfo();

							oCurMapFeature.RelGeoDBInfo.AssignIxInfo(sThisSource, // Datasource
																	 Convert.ToString(oAdoRst["RelTableName"]), 
																	 Convert.ToString(oAdoRst["RelFieldName"]),
																	 Convert.ToString(oAdoRst["RelFieldName"]));
						}

						// An object linked to several layers gives one row per layer; the first,
						// with the highest GbZOrder, is kept.
						if (!base.ContainsKey(oCurMapFeature.Id))
							base.Add(oCurMapFeature.Id, oCurMapFeature);
					}
				}
			}
			catch (System.Exception)
			{
				bLoaded = false;
			}
			// The reader is closed before views load, because LoadViews reuses the same
			// connection.
			oAdoRst.Close();		// Release connection
			oAdoRst.Dispose();

			// En una segunda iteracion obtiene las vistas
			//
			if (this.Count > 0)
			{
				IEnumerator oEnumFeature = this.Values.GetEnumerator();
				while (oEnumFeature.MoveNext())
				{
					oCurMapFeature = (cMapFeature) oEnumFeature.Current;
					oCurMapFeature.LoadViews(oAdoConnection, oCfgContext);
				}
			}

			// Returns false when the query could not be opened or reading stopped on an
			// exception; the features read before it are kept.
			return bLoaded;
		}


		// Devuelve el array de las entradas de la colección ordenadas por el código de la entidad
		//
		public cMapFeature[] ToArray()
		{
			int i = 0;
			cMapFeature[] aFeatures = new cMapFeature[base.Count];

			foreach(cMapFeature oFeature in this.Values)
			{
				aFeatures[i++] = oFeature;
			}

			return aFeatures;
		}
		/// <summary>
		/// Sorts a copy of the collection by description; an empty collection yields an empty
		/// array.
		/// </summary>
		public static cMapFeature[] GetOrderedByDescr(System.Collections.ICollection oFeaturesCollection, bool bCompareAsNumbers)
		{
			cMapFeature[] oaFeatures = new cMapFeature[oFeaturesCollection.Count];

			if (oFeaturesCollection.Count > 0)
			{
				oFeaturesCollection.CopyTo(oaFeatures, 0);
				Array.Sort(oaFeatures, new _cComparerFtByDescr(bCompareAsNumbers));
			}

			return oaFeatures;
		}
		public static cMapFeature[] GetOrderedByDescr(System.Collections.ICollection oFeaturesCollection)
		{
			return GetOrderedByDescr(oFeaturesCollection, false);
		}

		/// <summary>
		/// Sorts the given array in place and returns that same array.
		/// </summary>
		public static cMapFeature[] GetZOrdered(cMapFeature[] pFeatures)
		{
			Array.Sort(pFeatures, new _cComparerFtByZOrder());
			return pFeatures;
		}
		public static cMapFeature[] GetZOrdered(System.Collections.ICollection oFeaturesCollection)
		{
			cMapFeature[] oaFeatures = new cMapFeature[oFeaturesCollection.Count];

			if (oFeaturesCollection.Count > 0)
			{
				oFeaturesCollection.CopyTo(oaFeatures, 0);
				Array.Sort(oaFeatures, new _cComparerFtByZOrder());
			}

			return oaFeatures;
		}

		public new cMapFeature this[object key]
		{
			get { return (cMapFeature) base[key]; }
			set { base[key] = value; } 
		}
		public new virtual cMapFeature this[int key]
		{
			get { return (cMapFeature) base[key]; }
			set { base[key] = value; } 
		}

        // Comparador de features por Descripcion
		//
		private class _cComparerFtByDescr : System.Collections.IComparer 
		{
			private bool m_bCompareAsNumbers;
			public _cComparerFtByDescr(bool bCompareAsNumbers)
			{
				m_bCompareAsNumbers = bCompareAsNumbers;
			}

			public int Compare(object oFeature_1, object oFeature_2)
			{
				cMapFeature oFt_1 = (cMapFeature) oFeature_1;
				cMapFeature oFt_2 = (cMapFeature) oFeature_2;

				bool bIsADoubleFeature_1 = false;
				// Numeric comparison applies only when both descriptions are non-empty and all
				// digits, so "10" sorts after "9"; otherwise ordinal string order puts "10" before
				// "9".
				if (m_bCompareAsNumbers && (oFt_1.Description.Length > 0) && (oFt_2.Description.Length > 0))
				{
					bIsADoubleFeature_1 = true;
					string sCurValue = null;
					sCurValue = oFt_1.Description;									// Comprobamos este valor
					for (int i=0, iEnd=sCurValue.Length; i < iEnd; i++)
					{
						if (!char.IsDigit(sCurValue, i))
						{
							bIsADoubleFeature_1 = false;
							break;
						}
					}
					if (bIsADoubleFeature_1)
					{
						sCurValue = oFt_2.Description;								// Comprobamos este valor
						for (int i=0, iEnd=sCurValue.Length; i < iEnd; i++)
						{
							if (!char.IsDigit(sCurValue, i))
							{
								bIsADoubleFeature_1 = false;
								break;
							}
						}
					}
				}
				return (bIsADoubleFeature_1)? Convert.ToDouble(oFt_1.Description).CompareTo(Convert.ToDouble(oFt_2.Description))
											: oFt_1.Description.CompareTo(oFt_2.Description);
			}
		}
		/// <summary>
		/// Ascending by ZOrder, so lower combined values come first.
		/// </summary>
		private class _cComparerFtByZOrder: System.Collections.IComparer 
		{
			public int Compare(object oFeature_1, object oFeature_2)
			{
				cMapFeature oFt_1 = (cMapFeature) oFeature_1;
				cMapFeature oFt_2 = (cMapFeature) oFeature_2;

				if (oFt_1.ZOrder == oFt_2.ZOrder)
					return 0;
				else if (oFt_1.ZOrder >= oFt_2.ZOrder)
					return 1;
				return -1;
			}
		}
	}
}
