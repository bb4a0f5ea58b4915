/*
 * Extends a map configuration with a layer dictionary and an optional XML file that maps attribute
 * names to field names for each feature. LoadInfo runs the base load first, then fills the
 * dictionary from this configuration, then walks the XML three levels below the root. Second-level
 * elements pick a feature by "id", and their children add lowercased "attrname" to "fieldname"
 * pairs to that feature's AttrToFdNames. Both GetFeature overloads return null until the base
 * reports the configuration loaded.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using Microsoft.Win32;
namespace LORVETEC.Catalog.GeoModel
{
	public class cMapConfigurationEx:cMapConfiguration
	{
		protected cMapDictionaryLayer mp_objDictionaryLayer;
		public cMapConfigurationEx()
		{
			mp_objDictionaryLayer = new cMapDictionaryLayer();		
		}		
		public bool LoadInfo(string sAdoConnection,string sGeoXmlFile,cMapConfiguration.IObjectFactory oObjectFactory)
		{			
			if(!base.LoadInfo(sAdoConnection,oObjectFactory))
			{
				return false;
			}
			// The dictionary's result becomes the return value; the XML step never changes it, and
			// a null or missing file path is skipped without error.
			bool b = mp_objDictionaryLayer.LoadInfo(this);
			// ============================================================
			// LOAD FIELD INFO
			if(sGeoXmlFile!=null && File.Exists(sGeoXmlFile)==true)
			{
				cMapFeature objMapFeature = null;
				System.Xml.XmlDocument objXmlDoc = new XmlDocument();
				objXmlDoc.XmlResolver = null;
				objXmlDoc.Load(sGeoXmlFile);
				System.Xml.XmlNode objXmlNode = objXmlDoc.DocumentElement;
				// Takes the root element directly, whether or not a declaration or leading comment
				// precedes it.
				IEnumerator ieSub1 = objXmlNode.GetEnumerator();
				while(ieSub1.MoveNext())
				{
					objXmlNode = (XmlNode)ieSub1.Current;
					if(objXmlNode.NodeType!= XmlNodeType.Comment)
					{
						IEnumerator ieSub2 = objXmlNode.GetEnumerator();
						while(ieSub2.MoveNext())
						{
							objXmlNode = (XmlNode)ieSub2.Current;
							if(objXmlNode.NodeType!= XmlNodeType.Comment)
							{
								// Each second-level element needs an integer "id" attribute; when
								// GetFeature finds no feature, that element's children are
								// skipped.
								objMapFeature = this.GetFeature(Convert.ToInt32(objXmlNode.Attributes["id"].Value));
								if(objMapFeature!=null)
								{
									if(objMapFeature.AttrToFdNames == null)
									{
										objMapFeature.AttrToFdNames = new Hashtable();
									}
									IEnumerator ieSub3 = objXmlNode.GetEnumerator();
									while(ieSub3.MoveNext())
									{
										objXmlNode = (XmlNode)ieSub3.Current;
										if(objXmlNode.NodeType!= XmlNodeType.Comment)
										{
											// Keys are lowercased, so "Name" and "NAME" collide,
											// and Hashtable.Add throws on a duplicate key,
											// including one left by an earlier load, because an
											// existing table is reused.
											objMapFeature.AttrToFdNames.Add(objXmlNode.Attributes["attrname"].Value.ToLower(),objXmlNode.Attributes["fieldname"].Value.ToLower());							
										}
									}
									ieSub3 = null;
								}								
							}
						}
						ieSub2 = null;
					}
				}
				ieSub1 = null;
				objXmlNode = null;
				objXmlDoc = null;
			}			
			// ============================================================
			return b;
		}

		public bool LoadInfo(string sAdoConnection,string sGeoXmlFile)
		{			
			return this.LoadInfo(sAdoConnection, sGeoXmlFile, DefaultFactory);
		}
		public override void UnloadInfo()
		{
			// The dictionary was filled from this configuration, so it is cleared before the base
			// unloads.
			mp_objDictionaryLayer.UnloadInfo();
			base.UnloadInfo();
		}		
		public cMapFeature GetFeature(int IdFeature)
		{
			if(m_bIsLoaded==false)
			{
				return null;
			}
			return (cMapFeature)this.GetFeatures()[IdFeature];
		}	
		public cMapFeature GetFeature(string sLayerClass,string sFeatureClass)
		{			
			if(m_bIsLoaded==false)
			{
				return null;
			}

			// The layer class name is resolved through the dictionary, and an unknown class
			// returns null before any feature lookup is attempted.
			cMapLayer objMapLayer = (cMapLayer)mp_objDictionaryLayer[sLayerClass];
			if(objMapLayer == null)
			{
				return null;
			}
			return objMapLayer.GetFeature(sFeatureClass);
		}
		public cMapDictionaryLayer GetDictionaryLayers()
		{
			return mp_objDictionaryLayer;
		}
	}
}
