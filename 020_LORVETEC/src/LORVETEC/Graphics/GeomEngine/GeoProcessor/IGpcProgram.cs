using System;
using System.Collections;
using System.IO;
using System.Xml;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Programa GPC: cada DLL de programa exporta una clase derivada de ésta (cGpcProgram.CreateProgram
	/// toma la primera). El programa define sus parámetros (GetParametersDef/InitializeParameters),
	/// sus páginas de propiedades y su proceso (DoProcess) sobre los resultados que le llegan por la
	/// izquierda; el controlador lo crea, lo guarda con el flujo y lo ejecuta.
	/// </summary>
	public abstract class IGpcProgram : IPropertyPageFactory, IDisposable
	{
		internal cGeoProcessorCtrl m_oGpcContext;
		internal IGeoProcessorNode m_oGpcNode;
		private cProperty[] m_pParameters = new cProperty[0];
		private cGpcOutputBufferGroup m_oOutputBuffer;

		#region Lo que cada programa define
		public abstract string GetTitle();
		public abstract string GetCategoryName();
		public abstract cFieldsDef GetParametersDef();
		public abstract void InitializeParameters();
		public abstract cGpcResult[] DoProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg);
		public abstract IPropertyPage[] GetPropertyPages();

		/// <summary>Limpia el estado de la ejecución anterior (buffers de salida).</summary>
		public virtual void OnFinalize()
		{
			if (m_oOutputBuffer != null)
			{
				m_oOutputBuffer.Dispose();
				m_oOutputBuffer = null;
			}
		}

		/// <summary>Dice si la salida dinámica oGpcNode es un parámetro de este programa.</summary>
		protected virtual bool OutputDataWorkingAsParameter(cGpcOutputData oGpcNode)
		{
			return false;
		}

		/// <summary>Proceso elemental de DoBruteProcess: true si el elemento pasa a la salida.</summary>
		protected virtual bool CheckBruteElement(cElement oElement, cGisFile oOwnerFile, object[] pParameters)
		{
			return true;
		}

		/// <summary>Fichero cuya tabla toma la salida de DoBruteProcess (por omisión el propio).</summary>
		protected virtual cGisFile CheckTemplateFile(cGisFile oOwnerFile, object[] pParameters)
		{
			return oOwnerFile;
		}
		#endregion

		#region Lo que el programa recibe
		public cGeoProcessorCtrl GpcContext { get { return m_oGpcContext; } }
		public IGeoProcessorNode GpcNode { get { return m_oGpcNode; } }
		public cProperty[] Parameters { get { return m_pParameters; } }

		/// <summary>Configuración de calidad (catálogo) del flujo, o null si no la tiene.</summary>
		public cEcfConfiguration EcfContext
		{
			get { return (m_oGpcContext == null ? null : m_oGpcContext.EcfContext); }
		}

		public cProperty GetParameter(string sName)
		{
			return cProperty.GetProperty(sName, m_pParameters);
		}

		/// <summary>Nombres de las fuentes del flujo, la enlazada a este programa la primera.</summary>
		public string[] ContextSourceNames
		{
			get { return (m_oGpcContext == null ? new string[0] : IGeoProcessorNode.GetContextSourceNames(m_oGpcContext, true, m_oGpcNode, this)); }
		}

		public cGpcOutputBufferGroup OutputBuffer
		{
			get
			{
				if (m_oOutputBuffer == null) m_oOutputBuffer = new cGpcOutputBufferGroup(m_oGpcContext, false);
				return m_oOutputBuffer;
			}
		}

		/// <summary>
		/// El elemento index del cursor cargado con sus datos, o null si está borrado o no tiene
		/// geometría.
		/// </summary>
		public cElement GetValidatedElement(cFeatureCursor oFeatureCursor, int index)
		{
			cElement oElement = oFeatureCursor.GetElement(index, true);
			if (oElement == null || oElement.Geometry == null || oElement.Geometry.NumPoints <= 0 || oElement.Geometry.pPoints == null
				|| (oElement.State & eGeometryStates.Deleted) != 0) return null;
			return oElement;
		}

		/// <summary>
		/// Resultados que dejó en la ejecución en curso la salida-parámetro de id idOutputNode, o
		/// null si aún no se ha ejecutado.
		/// </summary>
		public cGpcResult[] GetResultFromOutputDataWorkingAsParameter(int idOutputNode)
		{
			IGeoProcessorNode oNode = (m_oGpcContext == null ? null : m_oGpcContext.m_oProcessorNodes.GetNode(idOutputNode));
			return (oNode == null ? null : (cGpcResult[])m_oGpcContext.m_oExecutingPrms[oNode]);
		}

		/// <summary>Identifica un elemento en los mensajes de un programa.</summary>
		public static string ReportFromElement(cElement oElement)
		{
			return string.Format("Id: {0}, Feature: {1}", oElement.id, oElement.idFeature);
		}

		protected void ReportMessage(string sMessage)
		{
			System.Console.WriteLine(sMessage);
			if (m_oGpcContext != null && m_oGpcContext.m_bShowMessages)
				System.Windows.Forms.MessageBox.Show(sMessage, GetTitle(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
		}

		protected cGpcResult[] DoBruteProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg, object[] pParameters)
		{
			return DoBruteProcess(pGpcResults, oEcfContext, oProgressDlg, pParameters, false);
		}

		/// <summary>
		/// Recorre cada elemento válido de cada resultado y pasa a la salida los que acepta
		/// CheckBruteElement; con bUseTemplateFile la salida toma la tabla de CheckTemplateFile.
		/// </summary>
		protected cGpcResult[] DoBruteProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg, object[] pParameters, bool bUseTemplateFile)
		{
			OnFinalize();
			foreach (cGpcResult oGpcResult in pGpcResults)
			{
				cGisFile oGisFile = oGpcResult.GisFile;
				cGisFile oTemplate = (bUseTemplateFile ? CheckTemplateFile(oGisFile, pParameters) : oGisFile);
				cGpcOutputBuffer oBuffer = OutputBuffer.CreateInstance(oTemplate == oGisFile ? oGpcResult : new cGpcResult(oTemplate, oGpcResult));
				if (oProgressDlg != null) oProgressDlg.MainMessage = GetTitle() + Environment.NewLine + oGpcResult.OriginalSourceName;
				cFeatureCursor oCursor = oGisFile.FeatureCursor;
				for (int i = 0, n = oCursor.NumElements; i < n; i++)
				{
					cElement oElement = GetValidatedElement(oCursor, i);
					if (oElement != null && CheckBruteElement(oElement, oGisFile, pParameters)) oBuffer.Add(oElement);
					if (oProgressDlg != null && (n < 400 || i % 100 == 0)) oProgressDlg.PercentDone = (int)(i * 100.0 / n);
				}
			}
			return OutputBuffer.Dispatch();
		}
		#endregion

		#region Lo que el anfitrión llama
		internal void InitObject(cGeoProcessorCtrl oGpcContext, IGeoProcessorNode oGpcNode)
		{
			m_oGpcContext = oGpcContext;
			m_oGpcNode = oGpcNode;
			cFieldsDef oDef = GetParametersDef();
			m_pParameters = (oDef != null ? oDef.ToProperties() : new cProperty[0]);
			InitializeParameters();
		}

		internal void MyFinalize()
		{
			OnFinalize();
		}

		internal bool MyOutputDataWorkingAsParameter(cGpcOutputData oGpcNode)
		{
			return OutputDataWorkingAsParameter(oGpcNode);
		}

		/// <summary>
		/// Cambia los parámetros cuyo nombre está en oAttributes; el texto se convierte al tipo del
		/// valor actual.
		/// </summary>
		internal void RedefineParameters(Hashtable oAttributes)
		{
			foreach (cProperty oParameter in m_pParameters)
			{
				object oValue = oAttributes[oParameter.Name];
				if (oValue == null) continue;
				if (oValue is string && oParameter.Value is IConvertible && !(oParameter.Value is string))
					oValue = Convert.ChangeType(oValue, oParameter.Value.GetType(), System.Globalization.CultureInfo.InvariantCulture);
				oParameter.Value = oValue;
			}
		}

		public virtual void Dispose()
		{
			MyFinalize();
		}

		/// <summary>Un elemento GpcProgram con un ObjectPersistency por parámetro.</summary>
		public void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
		{
			oXwriter.WriteStartElement("GpcProgram");
			oXwriter.WriteAttributeString("TypeName", GetType().FullName);
			foreach (cProperty oParameter in m_pParameters)
				oXwriter.WriteRaw(System.Xml.XmlSerializer.Serialize(oParameter.Value, oParameter.Name));
			if (bCloseHdrElement) oXwriter.WriteEndElement();
		}

		public void Serialize(XmlTextReader oXreader)
		{
			string sXml = ReadProgramElement(oXreader);
			if (sXml == null) return;
			foreach (cProperty oParameter in m_pParameters)
			{
				if (sXml.IndexOf("Name=\"" + oParameter.Name + "\"") >= 0)
					oParameter.Value = System.Xml.XmlSerializer.DeSerialize(sXml, oParameter.Name);
			}
		}

		public static void SerializeEmpty(XmlTextWriter oXwriter)
		{
			oXwriter.WriteStartElement("GpcProgram");
			oXwriter.WriteEndElement();
		}

		public static void SerializeEmpty(XmlTextReader oXreader)
		{
			ReadProgramElement(oXreader);
		}

		/// <summary>
		/// Desde el elemento que lo contiene, lee el elemento GpcProgram hijo y deja el lector en el
		/// cierre del contenedor. Devuelve su XML, o null si no lo hay.
		/// </summary>
		private static string ReadProgramElement(XmlTextReader oXreader)
		{
			string sXml = null;
			if (oXreader.NodeType == XmlNodeType.Attribute) oXreader.MoveToElement();
			if (oXreader.IsEmptyElement) return null;
			oXreader.Read();
			while (!oXreader.EOF && oXreader.NodeType != XmlNodeType.EndElement)
			{
				if (oXreader.NodeType == XmlNodeType.Element && oXreader.Name == "GpcProgram") sXml = oXreader.ReadOuterXml();
				else oXreader.Skip();
			}
			return sXml;
		}
		#endregion
	}
}
