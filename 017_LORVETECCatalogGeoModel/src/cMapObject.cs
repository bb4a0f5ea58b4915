using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Collections;
using System.Data;
using System.IO;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// A map object grouping the features drawn together; pFeatures holds NumFeatures entries and
	/// the two must stay in step.
	/// </summary>
	public class cMapObject : cMapGralObject, IGisObjectNode
	{
		/// <summary>
		/// -9999 marks an object not yet loaded.
		/// </summary>
		public int				Id;				// El codigo coincide con su Token en een catalogo GeoSaRA
		public cMapLayer		Parent;
		public string			Name;
		public string			Description;
		public int				ZOrder;

		public int				NumFeatures;
		public cMapFeature[]	pFeatures;


		public cMapObject() : base(cMapGralObject.eMapObjectTypes.Object)
		{
			Id = -9999;
			Name = Description = String.Empty;
		}
		/// <summary>
		/// Shallow copy: the feature array is shared with the source object, and ZOrder is not
		/// copied.
		/// </summary>
		public cMapObject(cMapObject oObject) : base(oObject)
		{
			Id = oObject.Id;
			Parent = oObject.Parent;
			Name = oObject.Name;
			Description = oObject.Description;

			NumFeatures = oObject.NumFeatures;
			pFeatures = oObject.pFeatures;
		}
		public cMapObject(XPathNavigator oXreader, Hashtable oOverwriteFeatures) : this(oXreader, oOverwriteFeatures, cMapConfiguration.DefaultFactory) { }
		public cMapObject(XPathNavigator oXreader, Hashtable oOverwriteFeatures, cMapConfiguration.IObjectFactory oObjectFactory) : base(cMapGralObject.eMapObjectTypes.Object)
		{
			Serialize(oXreader, oOverwriteFeatures, oObjectFactory);
		}


		// Serialize
		//
		public void Serialize(System.Xml.XPath.XPathNavigator oXreader, Hashtable oOverwriteFeatures, cMapConfiguration.IObjectFactory oObjectFactory)
		{
			string sInitVisEnabled;
			cMapFeature oCurFeature, oOverwriteFeature;
			int iNumDisabledFeatures = 0;

			// Recuperamos los atributos que afectan al objeto
			//
			Id = ClassHelper.ToInt32(oXreader.GetAttribute("Id", string.Empty));
			Name = oXreader.GetAttribute("Name", string.Empty);
			Description = oXreader.GetAttribute("Description", string.Empty);
			sInitVisEnabled = oXreader.GetAttribute("Enabled", string.Empty);

			// An empty element has no features; Enabled is then ignored and the object keeps its
			// default state.
			if (oXreader.IsEmptyElement)
				return;

			XPathNodeIterator children = oXreader.Select("./MapFeature");
			if (children != null)
			{
				while (children.MoveNext())
				{
					XPathNavigator child = children.Current;

					// Se crea el objeto cMapFeature y se deben cargar sus parámetros, apuntando con el iterador.
					//
					oCurFeature = oObjectFactory.CreateFeature();
					oCurFeature.Serialize(child, oObjectFactory);

					// Si alguna de las features del objeto se quiere sustituir por el definido en el fichero de personalización, el objeto debe instanciar la feature definida en el customizado.
					//
					if (oOverwriteFeatures != null)
					{
						// An override feature with the same Id replaces the one read from XML,
						// although the XML one was already built.
						if ((oOverwriteFeature = (cMapFeature) oOverwriteFeatures[oCurFeature.Id]) != null)
							oCurFeature = oOverwriteFeature;
					}

					oCurFeature.Parent = this;
					NumFeatures++;
					// The array grows by one per child, keeping pFeatures exactly NumFeatures
					// long.
					if (pFeatures != null)
					{
						// Se expande el array de features
						//
						cMapFeature[] aTmpFeatures = pFeatures;

						pFeatures = new cMapFeature[NumFeatures];
						aTmpFeatures.CopyTo(pFeatures, 0);
						pFeatures[NumFeatures-1] = oCurFeature;
					}
					else
						pFeatures = new cMapFeature[1] {oCurFeature};
					
					if (oCurFeature.GetEnabled() == false)
						iNumDisabledFeatures++;
				}
			}

			// Si no se ha definido el parámetro enabled (default = true), o está definido con valor cierto, pero todos las features están deshabilitadas, entonces se deshabilita el objeto.
			//
			if (iNumDisabledFeatures == NumFeatures || (sInitVisEnabled != null && sInitVisEnabled.Length > 0 && Convert.ToBoolean(sInitVisEnabled) == false))
				SetEnabled(false);
		}
		public void Serialize(System.Xml.XPath.XPathNavigator oXreader, Hashtable oOverwriteFeatures)
		{
			Serialize(oXreader, oOverwriteFeatures, cMapConfiguration.DefaultFactory);
		}



		/// <summary>
		/// Keeps only features that have views, a known source type and, for file sources, an
		/// existing file. Returns true when the object has no features left, false when nothing was
		/// removed.
		/// </summary>
		public bool PurgeInvalidObjects()
		{
			int i;
			int iNumFeatures = this.NumFeatures;

			if (iNumFeatures==0)
				return true;

			cMapFeature oCurFeature;
			eSourceTypes eThisSourceType;

			ArrayList oFeaturesArray = new ArrayList(iNumFeatures);

			for (i=0; i < iNumFeatures; i++)
			{
				oCurFeature = this.pFeatures[i];

				if (	(oCurFeature.Views != null)
					&&	(oCurFeature.Views.Count > 0)	)
				{
					if ((int) (eThisSourceType=IGisRecordset.TypeOfSource(oCurFeature.SourceName)) ==-9999)								// Tipo de fuente desconocido
						continue;
					
					// Si se trata de un origen de tipo fichero y éste no existe
					//
					if ((IGisRecordset.IsKindOfSourceFile(eThisSourceType)) && (File.Exists(oCurFeature.SourceName) == false))
						continue;

					oFeaturesArray.Add(oCurFeature);
				}
			}

			if (this.NumFeatures == oFeaturesArray.Count)	// Nada que purgar aqui
				return false;

			// Refrescamos la información del objeto
			//
			iNumFeatures = this.NumFeatures = oFeaturesArray.Count;
			// pFeatures becomes null when every feature is purged.
			this.pFeatures = (iNumFeatures > 0)? new cMapFeature[iNumFeatures] : null;
			for (i=0; i < iNumFeatures; i++)				
				this.pFeatures[i] = (cMapFeature) oFeaturesArray[i];

			return(this.NumFeatures == 0);
		}


		// Revisa los alias de rutas de los origenes de datos y los convierte a rutas la máquina actual si su presencia se verifica
		//
		public void ResolveAliases(cMapAliases oAliases)
		{
			int i, iEnd = this.NumFeatures;
			for (i=0; i < iEnd; i++)
				this.pFeatures[i].ResolveAliases(oAliases);
		}


		public void Serialize(XmlTextWriter oXwriter)
		{
			Serialize(oXwriter, false);
		}
		public void Serialize(XmlTextWriter oXwriter, bool bOnlyBasicDefinition)
		{
			// ZOrder is not written, so it is not preserved by this output.
			oXwriter.WriteStartElement("MapObject");
			oXwriter.WriteAttributeString("Id", this.Id.ToString());
			oXwriter.WriteAttributeString("Name", this.Name);
			oXwriter.WriteAttributeString("Description", this.Description);			

			int iIndex, iNumFeatures = this.NumFeatures;
			for (iIndex=0; iIndex < iNumFeatures; iIndex++)
				this.pFeatures[iIndex].Serialize(oXwriter, bOnlyBasicDefinition, null);

			oXwriter.WriteEndElement();
		}


		// Ajustar el estado inicial del objeto y sus features (enable)
		//
		public override void SetEnabled(bool bEnable)
		{
			int i;
			int t_iNumOfFeatures = this.NumFeatures;
			m_bEnabled = bEnable;
		    
			for (i=0; i < t_iNumOfFeatures; i++)			// Propagamos el estado de visualización a las features y vistas
				this.pFeatures[i].SetEnabled(bEnable);
		}
		/// <summary>
		/// bIgnoreChilds changes only the object's flag and leaves feature states untouched.
		/// </summary>
		public virtual void SetEnabled(bool bEnable, bool bIgnoreChilds)
		{
			if (bIgnoreChilds)
				m_bEnabled = bEnable;
			else
				this.SetEnabled(bEnable);
		}
	}
}
