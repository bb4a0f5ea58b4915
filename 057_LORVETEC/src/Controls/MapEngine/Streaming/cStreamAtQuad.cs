/*
 * Loads the features that fall in one extent of an open feature file for streaming, and keeps the
 * single shared stream buffer that queues such items. Resolve searches the file for elements
 * overlapping the quad, syncs each with the cursor's element, adds geometry point counts to the
 * caller's totals and records element ids. StmBuffer.Add queues items by key and resumes
 * streaming, and PurgingStreaming is checked throughout to stop work early.
 */
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Streaming
{
	/// <summary>
	/// An item (collection of elements or quad) to be streamed out of a file
	/// </summary>
	internal class cStreamAtQuad : cQuadRoot, IStreamItem
	{
		internal cStreamAtQuad(c3dFeatureFile oOwnerFile, cExtent oExtent)
			: base(oOwnerFile.m_oGisFile.FeatureCursor, oExtent, 0, false)
		{
			m_oOwnerFile = oOwnerFile;
			IsLoaded = false;
		}

		private c3dFeatureFile m_oOwnerFile;

		public bool IsLoaded;

		public bool Resolve(ref int pItemsResolved, ref int pGeomsResolved)
		{
			// Returns false without setting IsLoaded, so the item can be resolved again later.
			if (m_oOwnerFile == null || !m_oOwnerFile.IsOpen() || !m_oOwnerFile.m_bEnabled || StmBuffer.PurgingStreaming()) return false;


			cGisFile oGisFile = m_oOwnerFile.GetGisFile();
			cElements oElemz = oGisFile.Search(GetExtent().Clone(), eSearchingModes.Overlaps, string.Empty);

			cElement oCacheElem = null;
			cElement oSourceElem = null;

			if ((oElemz != null) && (oElemz.Count > 0))
			{
				cFeatureCursor oSourceCursor = oGisFile.FeatureCursor;
				for (int i = 0, nN = oElemz.Count; i < nN; i++)
				{
					if (!m_oOwnerFile.m_bEnabled || StmBuffer.PurgingStreaming())
						break;

					oCacheElem = oElemz[i];
					int iId = oCacheElem.id;
					oSourceElem = oSourceCursor[iId];
					// Copy is called only when the cursor's element is unmodified and is a
					// different object from the search result.
					if (!oSourceElem.IsModified())
						if (oSourceElem != oCacheElem)
							oSourceElem.Copy(oCacheElem);

					pGeomsResolved += oSourceElem.Geometry.NumPoints;

					RefsElements.Add(iId);
				}

				// The full result count is added even if the loop broke early.
				pItemsResolved += oElemz.Count;
			}

			IsLoaded = true;
			return IsLoaded;
		}

		public override bool AppendElement(cExtent oExtent, int index, bool bAppendChildsIfNeeded)
		{
			Indent = 1;
			bool bRetVal = base.AppendElement(oExtent, index, bAppendChildsIfNeeded);
			Indent = 0;
			return bRetVal;
		}

		public int Priority()
		{
			// Items without an owner file get 1000000, and cStreamPrioritizer puts higher values
			// first.
			return m_oOwnerFile == null ? 1000000 : m_oOwnerFile.StreamingPriority;
		}
	}

	internal class StmBuffer
	{
		/// <summary>
		///  Stores the buffered Items to be Streamed
		/// </summary>
		private static cStreamBuffer ms_oStmBuffer = null;

		internal static bool PurgingStreaming()
		{
			// Having no buffer yet counts as purging.
			if (ms_oStmBuffer == null)
				return true;

			return ms_oStmBuffer.m_bPurgingStreaming;
		}

		internal static void Add(
			c3dWorkspace oWorkspace, object key, IStreamItem oItem, bool bForceResume)
		{
			if (ms_oStmBuffer == null)
				ms_oStmBuffer = new cStreamBuffer();

			lock (ms_oStmBuffer.SyncRoot)
			{
				if (!ms_oStmBuffer.m_bPurgingStreaming)
				{
					if (ms_oStmBuffer.ContainsKey(key) == false)
					{
						if (oWorkspace != null)
							ms_oStmBuffer.m_oWorkspace = oWorkspace;

						ms_oStmBuffer.Add(key, oItem);
						// A new item always resumes streaming, while an existing key does so only
						// with bForceResume; the workspace is replaced only by a non-null one.
						ms_oStmBuffer.Resume();
					}
					else if (bForceResume)
						ms_oStmBuffer.Resume();
				}
			}
		}

		internal static void Purge()
		{
			if (ms_oStmBuffer != null)
			{
				lock (ms_oStmBuffer.SyncRoot)
				{
					ms_oStmBuffer.Clear();
				}
			}
		}
	}
}
