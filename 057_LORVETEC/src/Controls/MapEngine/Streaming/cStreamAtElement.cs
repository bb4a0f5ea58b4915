using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Streaming
{
	/// <summary>
	/// One element of a file to be streamed in (element streaming mode): Resolve reads the
	/// element, with its extent, from the owner file.
	/// </summary>
	internal class cStreamAtElement : IStreamItem
	{
		private c3dFeatureFile m_oOwnerFile;
		private cElement m_oElement;
		private int m_iIndex;

		internal cStreamAtElement(c3dFeatureFile oOwnerFile, cElement oElement, int index)
		{
			m_oOwnerFile = oOwnerFile;
			m_oElement = oElement;
			m_iIndex = index;
		}

		public bool Resolve(ref int pItemsResolved, ref int pGeomsResolved)
		{
			if (m_oOwnerFile == null || !m_oOwnerFile.IsOpen() || !m_oOwnerFile.m_bEnabled || StmBuffer.PurgingStreaming()) return false;

			if (!m_oOwnerFile.LoadElement(m_oElement, m_iIndex, true, false))
				return false;

			pItemsResolved++;
			pGeomsResolved += m_oElement.Geometry.NumPoints;
			return true;
		}

		public int Priority()
		{
			return m_oOwnerFile == null ? 1000000 : m_oOwnerFile.StreamingPriority;
		}
	}
}
