using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using LORVETEC.Data;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Class to serialize a geospatial configuration definition, created from a database or a XML file.
	/// </summary>
	public class cMapConfiguration
	{
		/// <summary>
		/// Class with fabricators.
		/// </summary>
		public interface IObjectFactory
		{
			/// <summary>
			/// Object fabricator.
			/// </summary>
			/// <returns>A new cMapFeatureView instance.</returns>
			cMapFeatureView CreateFeatureView();
			
			/// <summary>
			/// Object fabricator.
			/// </summary>
			/// <returns>A new cMapFeatureViews instance.</returns>
			cMapFeatureViews CreateFeatureViews();

			/// <summary>
			/// Object fabricator.
			/// </summary>
			/// <returns>A new cMapFeature instance.</returns>
			cMapFeature CreateFeature();

			/// <summary>
			/// Object fabricator.
			/// </summary>
			/// <returns>A new cMapObject instance.</returns>
			cMapObject CreateObject();

			/// <summary>
			/// Object fabricator.
			/// </summary>
			/// <returns>A new cMapLayer instance.</returns>
			cMapLayer CreateLayer();
		};

        /// <summary>
        /// The default factory returns plain base instances; pass a different factory to fill the
        /// tree with subclasses.
        /// </summary>
        private class _ObjectFactory : IObjectFactory
		{
			public cMapFeatureView CreateFeatureView()
			{
				return new cMapFeatureView();
			}

			public cMapFeatureViews CreateFeatureViews()
			{
				return new cMapFeatureViews();
			}

			public cMapFeature CreateFeature()
			{
				return new cMapFeature();
			}

			public cMapObject CreateObject()
			{
				return new cMapObject();
			}

			public cMapLayer CreateLayer()
			{
				return new cMapLayer();
			}
		};
		
		/// <summary>
		/// Default catalog object factory.
		/// </summary>
		public static IObjectFactory DefaultFactory = new _ObjectFactory();

		/// <summary>
		/// Connection string used to load the map configuration database or the stream reader used to load the XML file configuration.
		/// </summary>
		public String MapConnString;
		
		/// <summary>
		/// True if this object has a configuration serialized (LoadInfo has been called).
		/// </summary>
		protected bool m_bIsLoaded;

		/// <summary>
		/// XML catalog aliases.
		/// </summary>
		protected cMapAliases m_oAliases;

		/// <summary>
		/// Root layers as a cMapLayer instance.
		/// </summary>
		protected cMapLayer m_oRtLayer;

		/// <summary>
		/// Global features (all features of this configuration instance).
		/// </summary>
		protected cMapFeatures m_oFeatures;

		/// <summary>
		/// Global objects (all objects of this configuration instance).
		/// </summary>
		protected cMapObjects m_oObjects;
		
		/// <summary>
		/// Creates an empty instance.
		/// </summary>
		public cMapConfiguration()
		{
			m_oAliases  = new cMapAliases();
			m_oRtLayer  = new cMapLayer();
			m_oFeatures = new cMapFeatures();
			m_oObjects  = new cMapObjects();
		}

		/// <summary>
		/// LOads a geospatial configuration from a given database connection.
		/// </summary>
		/// <param name="sAdoConnection">The connection string to load.</param>
		/// <param name="oObjectFactory">Specific object factory.</param>
		/// <returns>TRUE when the configuration was loaded.</returns>
		public virtual bool LoadInfo(String sAdoConnection, IObjectFactory oObjectFactory)
		{
			UnloadInfo();
			IDbConnection oAdoConnection = AdoHelper.OpenConnection(sAdoConnection);

			// Cargando referencias XML.
			m_oAliases.LoadInfo(oAdoConnection, null);

			// Creando la lista de entidades.
			_cCfgContext oCfgContext = new _cCfgContext();
			// Features and Objects stay null until each list is loaded, because later loaders look
			// up entries in the earlier ones.
			oCfgContext.Features = null;
			oCfgContext.Objects = null;
			oCfgContext.RtLayer = m_oRtLayer;
			oCfgContext.Aliases = m_oAliases;
			oCfgContext.ObjectFactory = oObjectFactory;

			// Generando tablas de las entidades.
			oCfgContext.LoadThematics(oAdoConnection);		

			// Generando entidades.
			m_oFeatures.LoadInfo(oAdoConnection, oCfgContext, true);
			// Order matters: objects resolve features and layers resolve objects from this
			// context, so features, then objects, then layers.
			oCfgContext.Features = m_oFeatures;			
			m_oObjects.LoadInfo(oAdoConnection, oCfgContext);
			oCfgContext.Objects  = m_oObjects;
			// The layer load result is not checked; a failed query still marks the configuration
			// loaded.
			m_oRtLayer.LoadInfo(oAdoConnection, oCfgContext);

			MapConnString = sAdoConnection;
			oAdoConnection.Close();
			oAdoConnection.Dispose();

			m_bIsLoaded = true;
			return m_bIsLoaded;
		}

		/// <summary>
		/// LOads a geospatial configuration from a given database connection using the cMapConfiguration.Default object factory.
		/// </summary>
		/// <param name="sAdoConnection">The connection string to load.</param>
		/// <returns>TRUE when the configuration was loaded.</returns>
		public virtual bool LoadInfo(String sAdoConnection)
		{
			return LoadInfo(sAdoConnection, cMapConfiguration.DefaultFactory);
		}

		/// <summary>
		/// Loads a configuration from a XML formatted file stream and using the specific object factory..
		/// </summary>
		/// <param name="sCxmlFileName">Path of the file containing the configuration.</param>		
		/// <param name="oObjectFactory">A specific object factory.</param>		
		/// <param name="oUseDocumentName">The specific XML document title to extract from the configuration. NULL to ignore this parameter.</param>
		/// <returns>TRUE if the configuration has been loaded ok. FALSE when the document does not exists.</returns>
		public virtual bool LoadInfo(String sCxmlFileName, IObjectFactory oObjectFactory, String oUseDocumentName)
		{
			UnloadInfo();
			if (File.Exists(sCxmlFileName))
			{
				XmlDocument oCfgDocument = new XmlDocument();
				// No resolver, so external entities and DTDs named in the file are not fetched.
				oCfgDocument.XmlResolver = null;
				oCfgDocument.Load(sCxmlFileName);
				XPathNavigator oXreader = oCfgDocument.CreateNavigator();
				String sDocTitle = oUseDocumentName;
				String sCurDcTtl = null;
				XPathNodeIterator oNodesDocs = oXreader.Select("./Documents/Document");
				if (oNodesDocs != null)
				{
					while (oNodesDocs.MoveNext())
					{
						XPathNavigator oDocNodeRdr = oNodesDocs.Current;
						sCurDcTtl = oDocNodeRdr.GetAttribute("Title", String.Empty);
						// The first document titled "GLOBAL" or the wanted title, compared without
						// case, wins; a null wanted title matches only "GLOBAL".
						if ((String.Compare(sCurDcTtl,"GLOBAL",true) == 0) || (String.Compare(sCurDcTtl,sDocTitle,true) == 0))
						{
							m_oRtLayer = oObjectFactory.CreateLayer();
							// A matching document with no MapLayer child passes null to Serialize,
							// which throws.
							m_oRtLayer.Serialize(oDocNodeRdr.SelectSingleNode("./MapLayer"), null, oObjectFactory);
							break;
						}
					}
				}
				oXreader = null;
				// The XML form has no separate feature and object lists, so they are filled from
				// the layer tree; the first entry per Id is kept.
				m_oRtLayer.DoCallDelegate(new cMapLayer.pfdef_TemplDelegate(rcsv_AddFeatures), false, null); 
				MapConnString = sCxmlFileName;
				m_bIsLoaded = true;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Eliminates all information owned by this object.
		/// </summary>
		public virtual void UnloadInfo()
		{
			MapConnString = "";
			m_bIsLoaded = false;
			m_oAliases.Clear();
			m_oFeatures.Clear();
			m_oObjects.Clear();
			// Clears the current root in place; the XML load replaces it with a new instance
			// anyway.
			m_oRtLayer.UnloadInfo();
		}

		/// <summary>
		/// Tells if the members of this objet were already loaded.
		/// </summary>
		/// <returns>Trun if this object has its members loaded (call to LoadInfo), FALSE if not yet.</returns>
		public bool IsLoaded()
		{
			return m_bIsLoaded;
		}

		/// <summary>
		/// Gets a member.
		/// </summary>
		/// <returns>A list of features of this configuration.</returns>
		public cMapFeatures GetFeatures()
		{
			return m_oFeatures;
		}

		/// <summary>
		/// Gets a member.
		/// </summary>
		/// <returns>A list of objects of this configuration.</returns>
		public cMapObjects GetObjects()
		{
			return m_oObjects;
		}

		/// <summary>
		/// Gets the layers.
		/// </summary>
		/// <returns>A list of layers of this configuration.</returns>
		public cMapLayer GetRootLayer()
		{
			return m_oRtLayer;
		}

		/// <summary>
		/// Serializes the member in a XML format using a XML writer.
		/// </summary>
		/// <param name="oXwriter">The XML serializer.</param>
		public void Serialize(XmlTextWriter oXwriter) {Serialize(oXwriter, false);}

		/// <summary>
		/// Serializes the member in a XML format using a XML writer.
		/// </summary>
		/// <param name="oXwriter">The XML serializer.</param>
		/// <param name="bOnlyBasicDefinition">If TRUE the cMapFeature XML output narrator is defined in cMapFeatures.cns_CxmlOutputElmtForMapDefinition, if FALSE the output narrator is the one definen in the field m_oSerializeInfo.Output.</param>
		public void Serialize(XmlTextWriter oXwriter, bool bOnlyBasicDefinition)
		{
			oXwriter.WriteStartElement("Document");
			oXwriter.WriteAttributeString("ConnectionString", this.MapConnString);
			if (m_oRtLayer != null) 
			{
				m_oRtLayer.Serialize(oXwriter, bOnlyBasicDefinition);
			}
			oXwriter.WriteEndElement();
		}

		/// <summary>
		/// DELEGATED: Adds a given feature to the list of features in this configuration if it does not exists yet.
		/// </summary>
		/// <param name="oLayer">The layer to insert in the related dictionary.</param>
		/// <param name="pParams">Additional parameters. Not used.</param>
		/// <returns>Always TRUE, not implemented.</returns>
		private bool rcsv_AddFeatures(cMapLayer oLayer, bool bStopppingFalse /*Ignored*/, params object[] pParams)
		{
			if (oLayer.NumObjects > 0)
			{
				foreach (cMapObject oObj in oLayer.pObjects)
				{
					if (oObj.NumFeatures > 0)
					{
						foreach (cMapFeature oFtr in oObj.pFeatures)
						{
							if (!m_oFeatures.ContainsKey(oFtr.Id))
								m_oFeatures.Add(oFtr.Id, oFtr);
						}
					}
					if (!m_oObjects.ContainsKey(oObj.Id))
						m_oObjects.Add(oObj.Id, oObj);
				}
			}
			return true;
		}
	}
}
