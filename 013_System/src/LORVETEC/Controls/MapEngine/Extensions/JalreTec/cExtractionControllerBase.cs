using System;
using System.Collections.Generic;
using System.Xml.XPath;
using LORVETEC.Controls.Editor;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Persistency;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec
{
	/// <summary>
	/// Controlador de extracción: conoce los documentos que son croquis y la etiqueta de cada uno.
	/// </summary>
	public interface iExtractionController
	{
		bool IsSketch(c3dWorkspace oWorkspace);
		cSketchTag GetSketchTag(c3dWorkspace oWorkspace);
	}

	/// <summary>
	/// Etiqueta de un croquis: los datos que cada controlador guarda en él, por su Id, la carpeta
	/// de sus recursos y su alias; Info es el dato propio de quien tiene la etiqueta.
	/// </summary>
	public class cSketchTag
	{
		Dictionary<string, object> m_mTags = new Dictionary<string, object>();
		object m_oInfo = null;
		string m_sResourcesPath = "";
		string m_sAlias = "";

		public string ResourcesPath { get { return m_sResourcesPath; } set { m_sResourcesPath = value; } }
		public string Alias { get { return m_sAlias; } set { m_sAlias = value; } }

		public object GetTag(string sKey)
		{
			object oTag = null;
			m_mTags.TryGetValue(sKey, out oTag);
			return oTag;
		}

		public void SetTag(string sKey, object oTag)
		{
			m_mTags[sKey] = oTag;
		}

		public object GetInfo() { return m_oInfo; }
		public void SetInfo(object oInfo) { m_oInfo = oInfo; }
	}

	/// <summary>Regla de extracción de un feature de entrada: el feature que toma en el croquis.</summary>
	public class cFeatureExtractionInfo
	{
		int m_nInFeature;
		int m_nOutFeature;

		public cFeatureExtractionInfo(int nInFeature, int nOutFeature)
		{
			m_nInFeature = nInFeature;
			m_nOutFeature = nOutFeature;
		}

		public int InFeature { get { return m_nInFeature; } }
		public int OutFeature { get { return m_nOutFeature; } }
	}

	/// <summary>Las reglas de extracción por feature de entrada, en el orden de la configuración.</summary>
	public class cExtractionInfo
	{
		List<cFeatureExtractionInfo> m_lFeatures = new List<cFeatureExtractionInfo>();

		public List<cFeatureExtractionInfo> Features { get { return m_lFeatures; } }

		public bool ContainsFeature(int nInFeature)
		{
			return GetFeature(nInFeature) != null;
		}

		public cFeatureExtractionInfo GetFeature(int nInFeature)
		{
			return m_lFeatures.Find(delegate(cFeatureExtractionInfo o) { return o.InFeature == nInFeature; });
		}

		/// <summary>Los features de salida, sin repetir, en el orden de la configuración.</summary>
		public List<int> OrderedOutputFeatures
		{
			get
			{
				List<int> lFeatures = new List<int>();
				foreach (cFeatureExtractionInfo oInfo in m_lFeatures)
				{
					if (!lFeatures.Contains(oInfo.OutFeature))
						lFeatures.Add(oInfo.OutFeature);
				}
				return lFeatures;
			}
		}
	}

	/// <summary>
	/// Base de los controladores de extracción: sacan de una cartografía el recinto de una parcela
	/// y lo abren como croquis. Reglas (nodo ControladorExtracción/Extracción): cada Elemento con
	/// Entrada (feature de la cartografía) y Salida (feature del croquis).
	/// </summary>
	public abstract class cExtractionControllerBase : cControllerBase, iExtractionController
	{
		protected Dictionary<Guid, cDocument> m_mSketchesDocuments = new Dictionary<Guid, cDocument>();
		Dictionary<Guid, cSketchTag> m_mSketchTags = new Dictionary<Guid, cSketchTag>();
		protected cDocument m_oDocument = null;
		protected cExtractionInfo m_oExtractionInfo = new cExtractionInfo();
		cSketchTag m_oExtractionTag = null;

		public override void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator)
		{
			base.LoadFromXML(oContext, oNavigator);
			if (oContext != ePersistencyContext.Global)
				return;
			XPathNodeIterator oIterator = oNavigator.Select(".//ControladorExtracción/Extracción/Elemento");
			while (oIterator.MoveNext())
			{
				m_oExtractionInfo.Features.Add(new cFeatureExtractionInfo(Convert.ToInt32(oIterator.Current.GetAttribute("Entrada", "")),
					Convert.ToInt32(oIterator.Current.GetAttribute("Salida", ""))));
			}
		}

		/// <summary>El documento activo es la cartografía de la que se extrae.</summary>
		public override bool Init(IApplication oApplication, cCroquisEditor oCroquisEditor)
		{
			bool bOk = base.Init(oApplication, oCroquisEditor);
			m_oExtractionTag = new cSketchTag();
			if (oApplication != null && oApplication.ActiveDocument != null)
				SetExistingDocument(oApplication.ActiveDocument);
			return bOk;
		}

		protected cSketchTag ExtractionTag
		{
			get { return m_oExtractionTag; }
		}

		protected virtual void SetExistingDocument(cDocument oDocument)
		{
			m_oDocument = oDocument;
		}

		protected virtual void CreatingWorkspace(ref c3dWorkspace oWorkspace)
		{
		}

		public bool IsSketch(c3dWorkspace oWorkspace)
		{
			return oWorkspace != null && m_mSketchesDocuments.ContainsKey(oWorkspace.Guid);
		}

		protected cDocument GetSketch(Guid oGuid)
		{
			cDocument oDocument = null;
			m_mSketchesDocuments.TryGetValue(oGuid, out oDocument);
			return oDocument;
		}

		/// <summary>Registra el croquis y lo abre en la aplicación.</summary>
		protected void AddSketch(cDocument oDocument)
		{
			m_mSketchesDocuments[oDocument.Workspace.Guid] = oDocument;
			if (Application != null)
				Application.Documents.Add(oDocument);
		}

		public cSketchTag GetSketchTag(c3dWorkspace oWorkspace)
		{
			cSketchTag oTag = null;
			if (oWorkspace != null)
				m_mSketchTags.TryGetValue(oWorkspace.Guid, out oTag);
			return oTag;
		}

		protected cSketchTag GetSketchTag(cDocument oDocument)
		{
			return GetSketchTag(oDocument.Workspace);
		}

		protected void SetSketchTag(cDocument oDocument, cSketchTag oTag)
		{
			m_mSketchTags[oDocument.Workspace.Guid] = oTag;
		}

		/// <summary>
		/// El recinto de la parcela: los candidatos con regla de extracción cuya extensión cae
		/// dentro de la de la parcela ampliada en la tolerancia; cada uno pasa por ExtractElement.
		/// </summary>
		protected cElements ExtractPrecinct(cElement oParcel, cElements oCandidates, double dTolerance)
		{
			cElements oPrecinct = new cElements();
			cExtent oParcelExtent = oParcel.GetExtent().GetOffsetedRectangle(dTolerance, dTolerance, 0);
			foreach (cElement oCandidate in oCandidates)
			{
				cFeatureExtractionInfo oInfo = m_oExtractionInfo.GetFeature(oCandidate.idFeature);
				if (oInfo == null || !oParcelExtent.Contains2D(oCandidate.GetExtent()))
					continue;
				cElements oExtracted = new cElements();
				oExtracted.Add(oCandidate.Clone());
				if (ExtractElement(oCandidate, ref oExtracted, oInfo))
					oPrecinct.AddRange(oExtracted);
			}
			return oPrecinct;
		}

		protected virtual bool ExtractElement(cElement oCandidate, ref cElements oExtractedElements, cFeatureExtractionInfo oFeatureInfo)
		{
			return true;
		}
	}
}
