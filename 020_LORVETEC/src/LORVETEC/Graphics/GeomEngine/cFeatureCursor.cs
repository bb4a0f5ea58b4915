/*
 * Holds a layer's elements in one slot per position, makes placeholder elements on demand and,
 * when asked, loads their data through the attached cGisFile. InitInfo must run first, because
 * most members index m_oElements without a null check. BuildQuadTree walks every slot and loads
 * extents and feature ids as needed. It appends valid elements to a new cQuadRoot and releases
 * each appended slot at once, so memory stays bounded. Operation then runs delegates over the
 * temporary tree, the quad tree or the slots, and the enumerator loads each element in turn and
 * can release the one before.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using LORVETEC.Graphics;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Resumen descriptivo de cFeatureCursor.
	/// </summary>
	[System.Xml.Serialization.XmlInclude (typeof(cElement))]
	[System.Xml.Serialization.XmlInclude (typeof(cElement[]))]
	public class cFeatureCursor : IDisposable, IEnumerable
	{
		/// <summary>
		/// Leaves every field at its default; the cursor is usable only after InitInfo has set the
		/// element slots.
		/// </summary>
		internal cFeatureCursor()
		{}

		//----------------------------------------------------//

		internal cGisFile m_oGisFile = null;
		/// <summary>
		/// A null slot means the element at that position has not been materialised or was
		/// released.
		/// </summary>
		internal cElements m_oElements = null;
		/// <summary>
		/// Feature ids per position, filled only by a successful BuildQuadTree that asked for them;
		/// GetElement copies from here into new placeholders.
		/// </summary>
		internal ArrayList m_oIdFtElements = null;

		/// <summary>
		/// Set only when a build succeeds; it is null while a build runs and after a failed one.
		/// </summary>
		public cQuadRoot QuadTree = null;
		/// <summary>
		/// When present it takes precedence over QuadTree in the quad Operation.
		/// </summary>
		internal cTempTree TempTree = null;

		public int NumElements
		{
			get
			{
				if (m_oElements == null) return 0;
				return m_oElements.Count;
			}
		}

		/// <summary>
		/// The getter goes through GetElement, so it never returns null but does not load data; the
		/// setter writes the slot directly.
		/// </summary>
		public cElement this[int index]
		{
			get
			{
				return GetElement(index);
			}
			set
			{
				m_oElements[index] = value;
			}
		}

		/// <summary>
		/// A placeholder made by GetElement while buffering is off leaves the slot null, so it does
		/// not count here.
		/// </summary>
		public bool HasElement (int index)
		{
			return m_oElements[index] != null;
		}

		/// <summary>
		/// Never returns null. An empty slot yields a new element whose id is the position, and it
		/// is stored only when buffering is on. With buffering off, each call makes a fresh object.
		/// </summary>
		public cElement GetElement(int index)
		{
			cElement pElem = m_oElements[index];

			if (pElem == null)
			{
				pElem = new cElement();
				pElem.id = index;
				if (m_bBufferingData) m_oElements[index] = pElem;
				if (m_oIdFtElements != null) pElem.idFeature = (int) m_oIdFtElements[index];
			}

			return pElem;
		}

		/// <summary>
		/// bDefined is read before GetElement, because with buffering on GetElement fills the slot
		/// itself. If the slot was empty and buffering is off, it is cleared again after loading,
		/// so the caller gets a loaded element the cursor does not keep.
		/// </summary>
		public cElement GetElement(int index, bool bLoadingDataIfNeeded)
		{
			bool bDefined = m_oElements[index] != null;
			cElement pElem = GetElement(index);

			if (bLoadingDataIfNeeded && m_oGisFile != null)
			{
				if (pElem.pProperties == null || (pElem.Geometry.pPoints == null))
				{
					m_oGisFile.LoadElement(pElem, index, true);
					if (!bDefined && !m_bBufferingData)
						// Vuelvo a la situación de no elementos...
						m_oElements[index] = null;
				}
			}

			return pElem;
		}

		/// <summary>
		/// After release, the next GetElement builds a fresh placeholder, and its data must be
		/// loaded again.
		/// </summary>
		public void ReleaseElement(int index)
		{
			m_oElements[index] = null;
		}

		public void ReleaseElements()
		{
			for (int i=0, iLen=m_oElements.Count; i<iLen; i++)
			{
				m_oElements[i] = null;
			}
		}

		/// <summary>
		/// Defaults to true, so placeholders stay in their slots unless a caller turns buffering
		/// off.
		/// </summary>
		internal bool m_bBufferingData = true;

		public bool BufferingData
		{
			get
			{
				return m_bBufferingData;
			}
			set
			{
				m_bBufferingData = value;
			}
		}

		/// <summary>
		/// Only elements with both properties and points count; bare placeholders and extent-only
		/// elements do not.
		/// </summary>
		internal int CountElementsLoaded()
		{
			int cont = 0;

			cElement elem;

			for (int i=0, iLen=m_oElements.Count; i<iLen; i++)
			{
				elem = m_oElements[i];

				if (elem != null &&
					elem.pProperties != null &&
					elem.Geometry.pPoints != null)
					cont++;
			}

			return cont;
		}

		/// <summary>
		/// In a memory session the elements already live in the slots, so the tree builds skip
		/// LoadExtent and LoadElement.
		/// </summary>
		public bool IsMemSession()
		{
			return (m_oGisFile != null && m_oGisFile.m_sSourceName == cGisFile.MEMORY_SOURCE);
		}

		/// <summary>
		/// Returns early when the slot count already matches a nonzero request, keeping the file,
		/// trees and ids. For example, with 100 slots a request for 100 changes nothing even if
		/// oGisFile differs. Otherwise everything is dropped and a new array of empty slots is
		/// made.
		/// </summary>
		internal void InitInfo(cGisFile oGisFile, int iNumElements)
		{
			if (NumElements > 0 && NumElements == iNumElements) return;

			Dispose();

			m_oGisFile = oGisFile;
			
			if (iNumElements > 0)
				m_oElements = new cElements(new cElement[iNumElements]);
			else
				m_oElements = new cElements();
		}

		/// <summary>
		/// The collection is taken as given; a later Dispose calls Clear on that same object.
		/// </summary>
		internal void InitInfo(cGisFile oGisFile, cElements oElements)
		{
			Dispose();

			m_oGisFile = oGisFile;

			m_oElements = oElements;
		}

		/// <summary>
		/// Every step checks for null first, so calling it more than once does nothing further.
		/// </summary>
		public void Dispose()
		{
			if (QuadTree != null)
			{
				QuadTree.Dispose(); QuadTree = null;
			}
			if (TempTree != null)
			{
				TempTree.Dispose(); TempTree = null;
			}
			if (m_oElements != null)
			{
				m_oElements.Clear(); m_oElements = null;
			}
			if (m_oIdFtElements != null)
			{
				m_oIdFtElements.Clear(); m_oIdFtElements = null;
			}
			if (m_oGisFile != null)
			{
				// No hago el dispose del fichero gis...
				m_oGisFile = null;
			}
		}

		public void PurgeEmptyQuads()
		{
			if (QuadTree != null)
			{
				QuadTree.PurgeEmptyQuads();
			}
		}

		public bool BuildQuadTree(cExtent oFullExtent,
								  int iTreeDepth,
								  bool bBuildIdFeaturesArray,
								  bool bShowProgressDlg)
		{
			// Label with the table name, added to the progress text.
			string sLg = m_oGisFile != null ? " [" + m_oGisFile.Recordset.GetTableName() + "] " : " ";

			cGpcProgressDlg pProgessDlg = null;
			bool bConsole = System.Environment.UserInteractive;

			int i;

			if (bShowProgressDlg)
			{
				// The dialog appears only on request, in an interactive session, and for 5000 or
				// more elements.
				if (bConsole && m_oElements.Count >= 5000)
				{
					LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
					pProgessDlg = new cGpcProgressDlg(true, true);
					pProgessDlg.Message = LORVETEC.Data.ResourceHelper.GetString("GeoProcessor.PromptSpatialWorking") + sLg;
					pProgessDlg.PercentDone = 0;

					pProgessDlg.Show();
				}
			}

			//---------------------------------------//
			//---------------------------------------//

			QuadTree = null;

			// A failed build leaves QuadTree null, because it was cleared above and is assigned
			// only at the end.
			cQuadRoot qRoot = new cQuadRoot(this, oFullExtent, iTreeDepth, true);

			cElement pElem;
			// Ids are written for every element whose extent is available; other slots keep 0.
			int[] m_oIFtElements = (bBuildIdFeaturesArray) ? new int[m_oElements.Count] : null;

			try
			{
				for(i=0; i<m_oElements.Count; i++)
				{
                    pElem = GetElement(i);

					// Print the number of most important loop.
					if (pProgessDlg != null)
					{
						// Updated every 1000 elements; for example, i = 2000 of 5000 gives 40%.
						if (i%1000 == 0)
						{
							int iPercentDone = (int)((i*100.0)/m_oElements.Count);
							pProgessDlg.PercentDone = iPercentDone;
							pProgessDlg.Message = LORVETEC.Data.ResourceHelper.GetString("GeoProcessor.PromptSpatialWorking") + sLg + iPercentDone.ToString() + "%";
						}
					}

					// Obtengo el extent del elemento si no lo tuviera ya cargado...
					if (pElem.pExtent != null ||
                        this.IsMemSession() ||
						m_oGisFile.LoadExtent(pElem, i))
					{
						// Obtengo el idFeature del elemento...
						if (bBuildIdFeaturesArray && pElem.idFeature == -9999 && !IsMemSession())
						{
							// An idFeature of -9999 marks an id not yet read; a full element load
							// fills it in, and only for file sessions.
							m_oGisFile.LoadElement(pElem, i, true);
						}
						// Dummy or deleted elements still get their id here, though they stay out
						// of the tree.
						if (m_oIFtElements != null) m_oIFtElements[i] = pElem.idFeature;

						// Compruebo que el elemento es válido...
						if (!pElem.GetExtent().IsDummy() &&
							(pElem.State & eGeometryStates.Deleted) == 0)
						{
							// Only the extent and the position go to the tree. The slot is
							// released right after, so a large file layer is not held in memory.
							// Elements left out of the tree are not released.
							qRoot.AppendElement(pElem.Extent, i, true);
							ReleaseElement(i);

							// Cada 10000 elementos proceso un GC y espero a que todos
							// los Dispose hayan acabado...
							if (i % 10000 == 0)
							{
								// Checked only for appended elements, and position 0 also triggers
								// a collection.
								System.GC.Collect();
								System.GC.WaitForPendingFinalizers();
								
								// Si estamos en aplicación (no en servicio)
								// proceso un DoEvents para que la barra de progreso
								// de el %.
								if (bConsole)
								{
									try
									{
										// Lets the progress dialog repaint; any exception from the
										// message pump is ignored.
										Application.DoEvents();
									}
									catch
									{
                                        ;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any failure stops the loop; the partly built tree is discarded and false is
				// returned.
				string err = e.Message;
				qRoot = null;
			}

			// Destroy the progress dialog...
			if (pProgessDlg != null)
			{
				// Runs on both success and failure, since the catch above does not rethrow.
				pProgessDlg.Dispose();
				pProgessDlg = null;
			}

			//---------------------------------------//
			//---------------------------------------//

			if (qRoot != null)
			{
				// Empty quads are purged before the tree is published in QuadTree.
				qRoot.PurgeEmptyQuads();

				if (m_oIFtElements != null)
				{
					// Replaced only on success; when ids were not requested, any earlier list is
					// kept.
					this.m_oIdFtElements = new ArrayList(m_oIFtElements);
				}

				QuadTree = qRoot;
				return true;
			}

			return false;
		}


        /// <summary>
        /// Console version of the build. It writes its progress to the console and reports the
        /// indexed element with the most points, its part count and its position. It also clears
        /// each extent through the file before releasing the slot.
        /// </summary>
        public bool BuildQuadTree(cExtent oFullExtent,
                                  int iTreeDepth,
                                  bool bBuildIdFeaturesArray,
                                  out int pMaxGeometry,
                                  out int pMaxNumPoints,
                                  out int pMaxNumParts)
        {
            // If nothing is indexed, pMaxGeometry stays -1 and the counts stay 0, yet the build
            // still returns true.
            pMaxGeometry = -1; pMaxNumPoints = pMaxNumParts = 0;

            bool bConsole = System.Environment.UserInteractive;
            int i;

            //---------------------------------------//
            //---------------------------------------//

            QuadTree = null;

            cQuadRoot qRoot = new cQuadRoot(this, oFullExtent, iTreeDepth, true);

            cElement pElem;
            int[] m_oIFtElements = (bBuildIdFeaturesArray) ? new int[m_oElements.Count] : null;

            try
            {
                int iLast = 10;
                for (i = 0; i < m_oElements.Count; i++)
                {
                    pElem = GetElement(i);

                    // Print the number of most important loop.
                    if (i > 0 && m_oElements.Count > 20)
                    {
                        // The Count > 20 guard keeps NumElements/20 at least 1, so the modulo
                        // cannot divide by zero; with 200 elements a dot is written every 10
                        // elements.
                        if (i % (this.NumElements / 20) == 0)
                        {
                            System.Console.Write(".");
                        }
                        else if (i % (NumElements / 10) == 0)
                        {
                            System.Console.Write(string.Format("{0}%", (iLast)));
                            iLast += 10;
                        }
                    }

                    // Obtengo el extent del elemento si no lo tuviera ya cargado...
                    if (pElem.pExtent != null || this.IsMemSession() || m_oGisFile.LoadExtent(pElem, i))
                    {
                        // Obtengo el idFeature del elemento...
                        if (bBuildIdFeaturesArray && pElem.idFeature == -9999 && !IsMemSession())
                        {
                            m_oGisFile.LoadElement(pElem, i, true);
                        }
                        if (m_oIFtElements != null) m_oIFtElements[i] = pElem.idFeature;

                        // Compruebo que el elemento es válido...
                        if (!pElem.GetExtent().IsDummy() && (pElem.State & eGeometryStates.Deleted) == 0)
                        {
                            qRoot.AppendElement(pElem.Extent, i, true);

                            // The largest geometry is the one with the most points; its part
                            // count is taken with it.
                            if (pElem.Geometry.NumPoints > pMaxNumPoints)
                            {
                                // The comparison is strict, so on a tie the lowest position wins,
                                // and geometries with 0 points are never chosen.
                                pMaxNumPoints = pElem.Geometry.NumPoints;
                                pMaxNumParts = pElem.Geometry.NumParts;
                                pMaxGeometry = i;
                            }


                            //We clearing memory previous to release it because to release memory
                            //those elements with thematical legend in a fast way to avoid to necessary
                            //load again all extent when all geometry is loaded is a good practice 
                            m_oGisFile.ClearExtent(pElem);
                            ReleaseElement(i);

                            // Cada 10000 elementos proceso un GC y espero a que todos
                            // los Dispose hayan acabado...
                            if (i % 10000 == 0)
                            {
                                System.GC.Collect();
                                System.GC.WaitForPendingFinalizers();

                                // Si estamos en aplicación (no en servicio)
                                // proceso un DoEvents para que la barra de progreso
                                // de el %.
                                if (bConsole)
                                {
                                    try
                                    {
                                        Application.DoEvents();
                                    }
                                    catch
                                    {
                                        ;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string err = e.Message;

                // As in the dialog version, a failure discards the tree and returns false.
                qRoot = null;
            }

            //---------------------------------------//
            //---------------------------------------//

            if (qRoot != null)
            {
                qRoot.PurgeEmptyQuads();

                if (m_oIFtElements != null)
                {
                    this.m_oIdFtElements = new ArrayList(m_oIFtElements);
                }

                QuadTree = qRoot;
                return true;
            }

            return false;
        }
		//---------------------------------------//
		//---------------------------------------//

		public bool Operation(cQuad.ApplyDelegateQuad pf_UsrFunction,
			bool bStopppingThisFalse,
			bool bStopppingChildFalse,
			params object[] pParams)
		{
			// The temporary tree is converted with ToQuadTree on every call; with neither tree
			// present the result is false.
			if (TempTree != null)
				return TempTree.ToQuadTree().Operation(pf_UsrFunction, bStopppingThisFalse, bStopppingChildFalse, pParams);
			
			if (QuadTree != null)
				return QuadTree.Operation(pf_UsrFunction, bStopppingThisFalse, bStopppingChildFalse, pParams);

			return false;
		}

		//---------------------------------------//
		//---------------------------------------//

		public bool Operation(cQuad.ApplyDelegateElement pf_UsrFunction,
			bool bStopppingFalse,
			params object[] pParams)
		{
			// Visits every position through the indexer, so elements are placeholders unless
			// already loaded. The result is the OR of all delegate results. With stopping on, the
			// first false returns false even after earlier trues: for results true then false, the
			// answer is false.
			bool rta = false;
			bool ret;

			for (int i=0, iLen= NumElements; i<iLen; i++)
			{
				ret = pf_UsrFunction(this[i], bStopppingFalse, pParams);

				if (!ret)
				{
					if (bStopppingFalse) return false;
				}

				rta |= ret;
			}

			return rta;
		}

		//---------------------------------------//
		//---------------------------------------//

		private class _IEnumerator: IEnumerator
		{
			private cFeatureCursor m_oFeatureCursor;
			/// <summary>
			/// Starts at -1, before the first element, and Current is null until MoveNext has run.
			/// </summary>
			private int m_iCurrentPos;
			private bool m_bReleaseMemory;

			public _IEnumerator(cFeatureCursor oFeatureCursor, bool bReleaseMemory)
			{
				m_oFeatureCursor = oFeatureCursor;
				m_bReleaseMemory = bReleaseMemory;
				m_iCurrentPos = -1;
			}

			public object Current
			{
				get
                {
                    // Each read of Current loads the element's data if it is missing, so repeated
                    // reads can reload a released slot.
                    return m_iCurrentPos > -1 ? m_oFeatureCursor.GetElement(m_iCurrentPos, true) : null;
                }
			}

			public bool MoveNext()
			{
				if (m_iCurrentPos > -1)
				{
					// Libero memoria del registro anterior...
					cElement elem = m_oFeatureCursor.m_oElements[m_iCurrentPos];
					// The previous element is released only if its points were loaded and it has
					// no pending changes to flush, so unsaved edits stay in memory.
					if (m_bReleaseMemory &&
						elem != null && 
						elem.Geometry.pPoints != null &&
						(elem.State & eGeometryStates.NeedFlushing) == 0)
					{
						m_oFeatureCursor.ReleaseElement(m_iCurrentPos);
					}

					// Cada 1000 elementos proceso un GC y espero a que todos
					// los Dispose hayan acabado...
					if (m_iCurrentPos % 1000 == 0)
					{
						// Runs at every 1000th position, including position 0, each time the
						// enumerator leaves it.
						System.GC.Collect();
						System.GC.WaitForPendingFinalizers();
					}
				}

				m_iCurrentPos++;
				// The count is reread on each step, so MoveNext follows changes to the slot array.
				return m_iCurrentPos < m_oFeatureCursor.NumElements;
			}

			public void Reset()
			{
				// Sets the start position again without releasing the current element.
				m_iCurrentPos = -1;
			}
		}

		//---------------------------------------//
		//---------------------------------------//

		public IEnumerator GetEnumerator()
		{
			// The default enumerator releases each element once it moves past it.
			return new _IEnumerator(this, true);
		}

		public IEnumerator GetEnumerator(bool bReleaseMemory)
		{
			return new _IEnumerator(this, bReleaseMemory);
		}
	}
}
