using System;
using System.Collections;
using System.IO;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Un resultado que circula por el flujo del geoprocesador: el fichero GIS con los elementos
	/// más lo que se arrastra desde la fuente original (ruta relativa de salida, nombre de
	/// feature para los "*" del nombre de salida, datos de usuario).
	/// </summary>
	public class cGpcResult
	{
		[Flags]
		public enum eReservedFlags
		{
			None		= 0x0000,
			/// <summary>El resultado se entregó como parámetro (salida dinámica) y no se guarda.</summary>
			Grouppered	= 0x0001
		}

		public cGisFile GisFile;
		public string OutputPath = string.Empty;
		public string OutputFeature = string.Empty;
		public object[] UserData;
		public string OriginalSourceName = string.Empty;
		public eReservedFlags Reserved = eReservedFlags.None;
		/// <summary>El controlador cierra al terminar los ficheros que abrió él.</summary>
		internal bool CanCloseFile;

		public cGpcResult(cGisFile oGisFile, string sOutputPath, string sOutputFeature, object[] pUserData)
		{
			GisFile = oGisFile;
			OutputPath = (sOutputPath != null ? sOutputPath : string.Empty);
			OutputFeature = (sOutputFeature != null ? sOutputFeature : string.Empty);
			UserData = pUserData;
			if (oGisFile != null) OriginalSourceName = oGisFile.SourceName;
		}

		/// <summary>
		/// Resultado derivado de otro: hereda la ruta, la feature, los datos y la fuente original.
		/// </summary>
		public cGpcResult(cGisFile oGisFile, cGpcResult oParentResult)
		{
			GisFile = oGisFile;
			if (oParentResult != null)
			{
				OutputPath = oParentResult.OutputPath;
				OutputFeature = oParentResult.OutputFeature;
				UserData = oParentResult.UserData;
				OriginalSourceName = oParentResult.OriginalSourceName;
				Reserved = oParentResult.Reserved;
			}
		}
	}

	/// <summary>
	/// Buffer de salida de un resultado: recoge los elementos que un programa (o una bifurcación)
	/// produce a partir de un resultado de entrada, hasta que el grupo los entrega.
	/// </summary>
	public class cGpcOutputBuffer : IDisposable
	{
		private cGpcResult m_oSourceResult;
		private cElements m_oElements;

		internal cGpcOutputBuffer(cGpcResult oSourceResult, int iCapacity)
		{
			m_oSourceResult = oSourceResult;
			m_oElements = (iCapacity > 0 ? new cElements(iCapacity) : new cElements());
		}

		public cGpcResult SourceResult { get { return m_oSourceResult; } }
		public int Count { get { return m_oElements.Count; } }

		public void Add(cElement oElement)
		{
			if (oElement != null) m_oElements.Add(oElement);
		}

		public void Add(cElements oElements)
		{
			if (oElements != null) foreach (cElement oElement in oElements) Add(oElement);
		}

		/// <summary>
		/// Libera los elementos de la fuente que ya se han copiado al buffer; con bCloseSource se
		/// cierra además el fichero de la fuente (cuando nadie más lo usa).
		/// </summary>
		public void DisposeSourceResources(bool bCloseSource)
		{
			cGisFile oSource = (m_oSourceResult != null ? m_oSourceResult.GisFile : null);
			if (oSource == null || !oSource.IsOpen()) return;
			if (!oSource.FeatureCursor.IsMemSession())
			{
				for (int i = 0, n = oSource.FeatureCursor.NumElements; i < n; i++)
				{
					if (oSource.FeatureCursor.HasElement(i) && m_oElements.Contains(oSource.FeatureCursor[i]))
						oSource.FeatureCursor.ReleaseElement(i);
				}
			}
			if (bCloseSource) oSource.Close();
		}

		/// <summary>
		/// Convierte lo recogido en un resultado nuevo (fichero en memoria con la tabla de la fuente);
		/// con bBufferToFile se vuelca a un fichero temporal y se reabre desde él.
		/// </summary>
		internal cGpcResult Dispatch(bool bBufferToFile, ArrayList oTempFiles)
		{
			cGisFile oSource = (m_oSourceResult != null ? m_oSourceResult.GisFile : null);
			cFieldsDef oTableDef = (oSource != null && oSource.IsOpen() ? oSource.GetTableDef() : new cFieldsDef());
			cGisFile oGisFile = new cGisFile(m_oElements, false, oTableDef, false);
			if (bBufferToFile)
			{
				string sTmpName = Path.Combine(Path.GetTempPath(), "gpc" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".shp");
				if (oGisFile.SaveAs(sTmpName, null, true)) oTempFiles.Add(sTmpName);
			}
			m_oElements = new cElements();
			return new cGpcResult(oGisFile, m_oSourceResult);
		}

		public void Dispose()
		{
			m_oElements.Clear();
		}
	}

	/// <summary>
	/// Grupo de buffers de salida de un paso del flujo: uno por resultado de entrada.
	/// Dispatch entrega los resultados de todos en el orden en que se crearon.
	/// </summary>
	public class cGpcOutputBufferGroup : IDisposable
	{
		private cGeoProcessorCtrl m_oGpcContext;
		private bool m_bBufferToFile;
		private ArrayList m_oBuffers = new ArrayList();
		private ArrayList m_oTempFiles = new ArrayList();

		public cGpcOutputBufferGroup(cGeoProcessorCtrl oGpcContext, bool bBufferToFile)
		{
			m_oGpcContext = oGpcContext;
			m_bBufferToFile = bBufferToFile;
		}

		public cGpcOutputBuffer CreateInstance(cGpcResult oSourceResult)
		{
			return CreateInstance(oSourceResult, 0);
		}

		public cGpcOutputBuffer CreateInstance(cGpcResult oSourceResult, int iCapacity)
		{
			cGpcOutputBuffer oBuffer = new cGpcOutputBuffer(oSourceResult, iCapacity);
			m_oBuffers.Add(oBuffer);
			return oBuffer;
		}

		public cGpcResult[] Dispatch()
		{
			cGpcResult[] pResults = new cGpcResult[m_oBuffers.Count];
			for (int i = 0; i < pResults.Length; i++)
				pResults[i] = ((cGpcOutputBuffer)m_oBuffers[i]).Dispatch(m_bBufferToFile, m_oTempFiles);
			return pResults;
		}

		public void Dispose()
		{
			foreach (cGpcOutputBuffer oBuffer in m_oBuffers) oBuffer.Dispose();
			m_oBuffers.Clear();
			foreach (string sTmpName in m_oTempFiles) IGisRecordset.DeleteSource(sTmpName);
			m_oTempFiles.Clear();
		}
	}
}
