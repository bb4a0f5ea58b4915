/*
 * Hosts the geoprocessor canvas and runs its flow. Editing happens on the inner MyCanvas, which
 * turns grid-snapped mouse actions into additions, moves, resizes and selections on
 * m_oProcessorNodes, while the toolbar dispatches file and run commands by button Tag. A run
 * validates every node, expands each source into its input names and, for each pass, lets a _cRun
 * push results along the links: junctions fan out, outputs save, and programs and groupers wait
 * until all their left inputs have arrived. Results of outputs that are not parameters stay in
 * m_oLastResults until ReleaseResults or the next run closes them. m_bShowMessages chooses between
 * showing dialogs and throwing errors to the caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	/// <summary>
	/// Lienzo del geoprocesador: dibuja y edita el flujo (fuentes, programas, enlaces, bifurcaciones,
	/// agrupadores y salidas), lo lee y guarda en XML (un elemento GeoProcessorNode por nodo) y lo
	/// ejecuta. Sigue el modelo de cTemplateDesignerCtrl: barra de herramientas con los botones
	/// accesibles por su Tag, rejilla de ajuste y edición con el ratón.
	/// </summary>
	public class cGeoProcessorCtrl : System.Windows.Forms.UserControl
	{
		#region Eventos
		/// <summary>
		/// Handlers receive the expanded source names. They may return one already-open file per
		/// name (null entries are opened by _cRun itself), whether each file may be closed after
		/// the pass, and a configuration that replaces EcfContext for the pass.
		/// </summary>
		public delegate void ResolveInputDataEventHandler(string[] pSourceNames, bool bNeedWrite, out cGisFile[] pGisFiles, out bool[] pCanCloseFiles, out cEcfConfiguration oEcfContext);
		public delegate void ProcessedElementsEventHandler(IMemRecordset[] pRecordsets);
		public delegate void CenterProcessedElementsEventHandler(cExtent oExtent);
		public delegate void ReleaseProcessedElementsEventHandler();
		public delegate void ActiveDocumentChangedEventHandler(string sXmlFileName);
		public delegate void GeoProcessorNodeChangedEventHandler(IGeoProcessorNode oGpcNode);

		public event ResolveInputDataEventHandler OnResolveInputData;
		public event ProcessedElementsEventHandler OnProcessedElements;
		public event CenterProcessedElementsEventHandler OnCenterProcessedElements;
		public event ReleaseProcessedElementsEventHandler OnReleaseProcessedElements;
		public event ActiveDocumentChangedEventHandler OnActiveDocumentChanged;
		public event GeoProcessorNodeChangedEventHandler OnGeoProcessorNodeChanged;
		#endregion

		#region Miembros
		/// <summary>
		/// Every node of the flow. It is enumerated as IGeoProcessorNode, and OpenFromFile adds to
		/// it through an ArrayList cast.
		/// </summary>
		internal cGeoProcessorNodes m_oProcessorNodes;
		/// <summary>
		/// Set by DoNotifyChanged; cleared by SetActiveDocument and by a No answer in
		/// QuerySaveFile.
		/// </summary>
		internal bool m_bIsModified = false;
		/// <summary>Resultados de las salidas que trabajan como parámetro, durante una ejecución.</summary>
		internal Hashtable m_oExecutingPrms = new Hashtable();
		/// <summary>Falso en las ejecuciones desatendidas: no se pregunta ni se avisa con diálogos.</summary>
		internal bool m_bShowMessages = true;
		internal ToolBarButton tbDoNrProcess;
		internal ToolBarButton tbDoThProcess;
		public cMapAliases TmpAliases = new cMapAliases(true);

		private ToolBar tlbToolBar = new ToolBar();
		private MyCanvas pctCanvas;
		private ToolTip oToolTip = new ToolTip();
		/// <summary>
		/// Empty while the flow has never been saved or opened. The Save button and QuerySaveFile
		/// use it to choose between SaveToFile and SaveFileAs.
		/// </summary>
		private string m_sXmlFileName = string.Empty;
		private int m_iGridSize = 10;
		private cEcfConfiguration m_oEcfContext;
		private bool m_bAutosaveInputSpatialIndexes = true;
		private bool m_bExecuteInputsOneToOne = false;
		/// <summary>
		/// Results delivered to outputs that are not parameters, accumulated over all passes of the
		/// last run.
		/// </summary>
		private ArrayList m_oLastResults = new ArrayList();
		/// <summary>
		/// Node type that the next rubber-band drag creates. Undef means Identify is active, so
		/// mouse presses select, move or resize instead.
		/// </summary>
		private IGeoProcessorNode.eGeoProcessorTypes m_eUserTool = IGeoProcessorNode.eGeoProcessorTypes.Undef;
		#endregion

		public cGeoProcessorCtrl()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GeoProcessor");
			// The node list is created holding one cGpcCatalog node.
			m_oProcessorNodes = new cGeoProcessorNodes(this, new IGeoProcessorNode[] { new cGpcCatalog(this) });
			pctCanvas = new MyCanvas(this);
			pctCanvas.Dock = DockStyle.Fill;
			pctCanvas.BackColor = Color.White;
			// The array order is the toolbar order, and "-" becomes a separator. Each button's
			// text comes from the resource "GeoProcessor." plus its tag, and the button is later
			// found by that Tag through the indexer.
			string[] pTags = { "tbNewFile", "tbOpenFile", "tbSaveFile", "tbSaveAsFile", "-", "tbIdentify", "tbCopy", "tbDelete", "-",
				"tbInsertSource", "tbInsertProgram", "tbInsertLink", "tbInsertJunction", "tbInsertGrouper", "tbInsertOutput", "-",
				"tbDoNrProcess", "tbDoThProcess", "-", "tbExportResults", "tbCenterResults", "tbReleaseResults" };
			foreach (string sTag in pTags)
			{
				ToolBarButton tb = new ToolBarButton();
				if (sTag == "-") tb.Style = ToolBarButtonStyle.Separator;
				else
				{
					tb.Tag = sTag;
					tb.Text = ResourceHelper.GetString("GeoProcessor." + sTag);
					tb.ToolTipText = tb.Text;
					// Identify and the insert tools are toggles. tlbToolBar_ButtonClick leaves
					// only the clicked toggle pushed.
					if (sTag == "tbIdentify" || sTag.StartsWith("tbInsert")) tb.Style = ToolBarButtonStyle.ToggleButton;
				}
				tlbToolBar.Buttons.Add(tb);
			}
			tlbToolBar.Appearance = ToolBarAppearance.Flat;
			tlbToolBar.TextAlign = ToolBarTextAlign.Right;
			tlbToolBar.ShowToolTips = true;
			tlbToolBar.ButtonClick += new ToolBarButtonClickEventHandler(tlbToolBar_ButtonClick);
			// Looked up only after the loop, because the indexer searches the buttons just added.
			tbDoNrProcess = this["tbDoNrProcess"];
			tbDoThProcess = this["tbDoThProcess"];
			// Identify starts pushed, which matches m_eUserTool starting as Undef.
			this["tbIdentify"].Pushed = true;
			Controls.Add(pctCanvas);
			// Added last, the toolbar is docked before the Fill canvas, so the canvas takes only
			// the space left below it.
			Controls.Add(tlbToolBar);
			m_oProcessorNodes.UpdateLinks();
		}

		#region Propiedades
		/// <summary>El botón de la barra cuyo Tag es sTag, o null.</summary>
		public ToolBarButton this[string sTag]
		{
			get
			{
				foreach (ToolBarButton tb in tlbToolBar.Buttons)
					if (sTag.Equals(tb.Tag)) return tb;
				return null;
			}
		}

		public cGeoProcessorNodes Nodes { get { return m_oProcessorNodes; } }
		public string XmlFileName { get { return m_sXmlFileName; } }

		public int GridSize
		{
			get { return m_iGridSize; }
			// Sizes of zero or less become 1, so FixToGrid never divides by zero.
			set { m_iGridSize = (value > 0 ? value : 1); Invalidate(true); }
		}

		public cEcfConfiguration EcfContext
		{
			get { return m_oEcfContext; }
			set { m_oEcfContext = value; }
		}

		public bool AutosaveInputSpatialIndexes
		{
			get { return m_bAutosaveInputSpatialIndexes; }
			set { m_bAutosaveInputSpatialIndexes = value; }
		}

		public bool ExecuteInputsOneToOne
		{
			get { return m_bExecuteInputsOneToOne; }
			set { m_bExecuteInputsOneToOne = value; }
		}

		/// <summary>
		/// Carpeta donde se buscan los programas GPC: "GpcPrograms" junto al ejecutable.
		/// </summary>
		public static string ProgramsFolder
		{
			get
			{
				System.Reflection.Assembly oEntry = System.Reflection.Assembly.GetEntryAssembly();
				string sExeDir = Path.GetDirectoryName(oEntry != null ? oEntry.Location : typeof(cGeoProcessorCtrl).Assembly.Location);
				return Path.Combine(sExeDir, "GpcPrograms");
			}
		}
		#endregion

		#region Rejilla
		public int FixToGrid(int v)
		{
			// Rounds to the nearest multiple of the grid. With grid 10, 14 gives 10 and 16 gives
			// 20. Math.Round sends halves to the even value, so 15 gives 20 and 25 also gives 20.
			return (int)Math.Round((double)v / m_iGridSize) * m_iGridSize;
		}

		public Point FixToGrid(int x, int y)
		{
			return new Point(FixToGrid(x), FixToGrid(y));
		}

		public Point FixToGrid(Point pt)
		{
			return FixToGrid(pt.X, pt.Y);
		}

		public Point[] FixToGrid(Point[] pts)
		{
			Point[] pResult = new Point[pts.Length];
			for (int i = 0; i < pts.Length; i++) pResult[i] = FixToGrid(pts[i]);
			return pResult;
		}
		#endregion

		#region Documento
		internal void DoNotifyChanged(IGeoProcessorNode oGpcNode)
		{
			m_bIsModified = true;
			if (OnGeoProcessorNodeChanged != null) OnGeoProcessorNodeChanged(oGpcNode);
		}

		private void SetActiveDocument(string sXmlFileName)
		{
			// Null becomes empty, so the Length tests elsewhere need no null check.
			m_sXmlFileName = (sXmlFileName != null ? sXmlFileName : string.Empty);
			m_bIsModified = false;
			if (OnActiveDocumentChanged != null) OnActiveDocumentChanged(m_sXmlFileName);
			Invalidate(true);
		}

		public void NewFile()
		{
			// Each node is disposed before the list is emptied.
			foreach (IGeoProcessorNode oNode in m_oProcessorNodes) oNode.Dispose();
			m_oProcessorNodes.ClearNodes(false);
			m_oProcessorNodes.Clear();
			SetActiveDocument(null);
		}

		/// <summary>
		/// Lee un flujo: el elemento GeoProcessor con sus opciones y un GeoProcessorNode por nodo;
		/// los enlaces se reconstruyen al final por sus identificadores.
		/// </summary>
		public bool OpenFromFile(string sXmlFileName)
		{
			// Unsaved changes are offered for saving first. Cancelling leaves the current flow
			// untouched.
			if (!QuerySaveFile()) return false;
			XmlTextReader oXreader = null;
			try
			{
				oXreader = new XmlTextReader(sXmlFileName);
				oXreader.WhitespaceHandling = WhitespaceHandling.None;
				NewFile();
				while (oXreader.Read())
				{
					if (oXreader.NodeType != XmlNodeType.Element) continue;
					if (oXreader.Name == "GeoProcessor")
					{
						// Each option is optional; a missing attribute keeps the current value.
						if (oXreader.GetAttribute("GridSize") != null) m_iGridSize = Convert.ToInt32(oXreader.GetAttribute("GridSize"));
						if (oXreader.GetAttribute("ExecuteInputsOneToOne") != null) m_bExecuteInputsOneToOne = Convert.ToBoolean(oXreader.GetAttribute("ExecuteInputsOneToOne"));
						if (oXreader.GetAttribute("AutosaveInputSpatialIndexes") != null) m_bAutosaveInputSpatialIndexes = Convert.ToBoolean(oXreader.GetAttribute("AutosaveInputSpatialIndexes"));
					}
					else if (oXreader.Name == "GeoProcessorNode")
					{
						// The Type attribute picks the node class, and the node then reads the
						// rest of its own element. A type for which CreateObject returns null is
						// skipped.
						IGeoProcessorNode oNode = IGeoProcessorNode.CreateObject(this, (IGeoProcessorNode.eGeoProcessorTypes)Convert.ToInt32(oXreader.GetAttribute("Type")));
						if (oNode == null) continue;
						oNode.Serialize(oXreader);
						((ArrayList)m_oProcessorNodes).Add(oNode);
					}
				}
				// Links are resolved only once every node exists, because a link may refer to
				// nodes that appear later in the file.
				m_oProcessorNodes.UpdateLinksByID();
				m_oProcessorNodes.UpdateLinks();
				SetActiveDocument(sXmlFileName);
				return true;
			}
			catch (Exception e)
			{
				// On failure the partly read flow is discarded. In unattended mode the exception
				// is rethrown, so the return false below is reached only after the dialog.
				NewFile();
				if (m_bShowMessages) MessageBox.Show(e.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				else throw;
				return false;
			}
			finally
			{
				if (oXreader != null) oXreader.Close();
			}
		}

		public bool SaveToFile(string sXmlFileName)
		{
			// The writer is created outside the try, so an error creating the file propagates
			// before anything needs closing.
			XmlTextWriter oXwriter = new XmlTextWriter(sXmlFileName, System.Text.Encoding.UTF8);
			try
			{
				oXwriter.Formatting = Formatting.Indented;
				oXwriter.WriteStartDocument();
				oXwriter.WriteStartElement("GeoProcessor");
				oXwriter.WriteAttributeString("GridSize", m_iGridSize.ToString());
				oXwriter.WriteAttributeString("ExecuteInputsOneToOne", m_bExecuteInputsOneToOne.ToString());
				oXwriter.WriteAttributeString("AutosaveInputSpatialIndexes", m_bAutosaveInputSpatialIndexes.ToString());
				// Each node writes its own GeoProcessorNode element, which OpenFromFile reads back
				// by its Type attribute.
				foreach (IGeoProcessorNode oNode in m_oProcessorNodes) oNode.Serialize(oXwriter, true);
				oXwriter.WriteEndElement();
				oXwriter.WriteEndDocument();
			}
			finally
			{
				oXwriter.Close();
			}
			// Reached only if writing succeeded. Errors propagate to the caller and leave the file
			// name and the modified flag as they were.
			SetActiveDocument(sXmlFileName);
			return true;
		}

		private bool SaveFileAs()
		{
			SaveFileDialog oDlg = new SaveFileDialog();
			oDlg.Filter = ResourceHelper.GetString("GeoProcessor.FilterFiles");
			oDlg.FileName = m_sXmlFileName;
			if (oDlg.ShowDialog() != DialogResult.OK) return false;
			return SaveToFile(oDlg.FileName);
		}

		/// <summary>
		/// Si hay cambios sin guardar pregunta si guardarlos; false si el usuario cancela.
		/// </summary>
		public bool QuerySaveFile()
		{
			// There is no prompt when nothing changed, in unattended mode, or when the flow is
			// empty.
			if (!m_bIsModified || !m_bShowMessages || m_oProcessorNodes.Count == 0) return true;
			switch (MessageBox.Show(ResourceHelper.GetString("GeoProcessor.PromptQuerySave"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
				// Yes saves to the current file, or asks for a name first; cancelling that name
				// dialog counts as cancelling.
				case DialogResult.Yes: return (m_sXmlFileName.Length > 0 ? SaveToFile(m_sXmlFileName) : SaveFileAs());
				case DialogResult.No: m_bIsModified = false; return true;
				default: return false;
			}
		}

		/// <summary>
		/// Parámetros nuevos desde un fichero con el formato del flujo: cada GeoProcessorNode redefine
		/// con sus atributos el nodo de su mismo Id.
		/// </summary>
		public void RedefineParameters(string sXmlParametersFile)
		{
			if (sXmlParametersFile == null || sXmlParametersFile.Length == 0) return;
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(sXmlParametersFile);
			foreach (XmlElement oElement in oDoc.GetElementsByTagName("GeoProcessorNode"))
			{
				// Nodes are matched by the Id attribute, and elements whose Id names no node are
				// ignored.
				IGeoProcessorNode oNode = m_oProcessorNodes.GetNode(Convert.ToInt32(oElement.GetAttribute("Id")));
				if (oNode == null) continue;
				Hashtable oAttributes = new Hashtable();
				foreach (XmlAttribute oAttr in oElement.Attributes) oAttributes[oAttr.Name] = oAttr.Value;
				string sFilters = oElement.GetAttribute("Filters_" + oNode.Id);
				// A Filters_<Id> attribute is a ';'-separated list and replaces its string copy in
				// the table. A trailing ';' is dropped first, so "a;b;" becomes the two items a
				// and b.
				if (sFilters.Length > 0) oAttributes["Filters_" + oNode.Id] = new ArrayList(sFilters.TrimEnd(';').Split(';'));
				RedefineNode(oNode, oAttributes);
			}
		}

		/// <summary>
		/// Redefinición desde la línea de órdenes: el nombre de fuente va a todas las fuentes, el de
		/// salida a todas las salidas que no son parámetro, y los demás atributos a todos los nodos.
		/// </summary>
		public void RedefineParameters(string sNewSourceName, string sNewOutputName, Hashtable oAttributes)
		{
			foreach (IGeoProcessorNode oNode in m_oProcessorNodes)
			{
				// Each node gets its own copy of the table, so the names added for sources or
				// outputs do not leak into other nodes.
				Hashtable oNodeAttributes = (oAttributes != null ? new Hashtable(oAttributes) : new Hashtable());
				if (oNode is cGpcSourceData && sNewSourceName != null && sNewSourceName.Length > 0) oNodeAttributes["SourceName"] = sNewSourceName;
				if (oNode is cGpcOutputData && !((cGpcOutputData)oNode).WorkAsParameter && sNewOutputName != null && sNewOutputName.Length > 0) oNodeAttributes["OutputName"] = sNewOutputName;
				RedefineNode(oNode, oNodeAttributes);
			}
		}

		private void RedefineNode(IGeoProcessorNode oNode, Hashtable oAttributes)
		{
			// Only sources, outputs, junctions and programs take attributes; other node types
			// ignore them. A program node with no loaded program is skipped.
			switch (oNode.Type)
			{
				case IGeoProcessorNode.eGeoProcessorTypes.Source: ((cGpcSourceData)oNode).RedefineParameters(oAttributes); break;
				case IGeoProcessorNode.eGeoProcessorTypes.Output: ((cGpcOutputData)oNode).RedefineParameters(oAttributes); break;
				case IGeoProcessorNode.eGeoProcessorTypes.Junction: ((cGpcJunction)oNode).RedefineParameters(oAttributes); break;
				case IGeoProcessorNode.eGeoProcessorTypes.Program:
					if (((cGpcProgram)oNode).Program != null) ((cGpcProgram)oNode).Program.RedefineParameters(oAttributes);
					break;
			}
		}
		#endregion

		#region Ejecución
		/// <summary>
		/// Ejecuta el flujo en este hilo. Sin diálogo de progreso los mensajes van a la consola.
		/// Con bThrowErrors los errores llegan al llamador; si no, se muestran.
		/// </summary>
		public void DoNrProcess(bool bShowProgressDlg, bool bThrowErrors)
		{
			// bThrowErrors also turns off dialogs for the duration of the run, and the finally
			// block turns them back on.
			m_bShowMessages = !bThrowErrors;
			cGpcProgressDlg oProgressDlg = new cGpcProgressDlg(false);
			try
			{
				if (bShowProgressDlg) oProgressDlg.Show();
				DoProcess(oProgressDlg);
			}
			catch (Exception e)
			{
				if (bThrowErrors) throw;
				MessageBox.Show(e.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				m_bShowMessages = true;
				oProgressDlg.Close();
			}
		}

		/// <summary>
		/// Ejecuta el flujo en un hilo de trabajo; la interfaz sigue atendiendo mientras tanto y el
		/// progreso va a la consola.
		/// </summary>
		public void DoThProcess()
		{
			Exception oError = null;
			// The worker builds its own progress dialog and never shows it. Any exception is
			// captured and reported on the UI thread once the thread has ended.
			Thread oThread = new Thread(delegate() { try { DoProcess(new cGpcProgressDlg(false)); } catch (Exception e) { oError = e; } });
			// Disabled so the flow cannot be edited or started again while DoEvents keeps the
			// window responsive.
			tlbToolBar.Enabled = pctCanvas.Enabled = false;
			Cursor = Cursors.WaitCursor;
			oThread.Start();
			// Polls every 50 ms, pumping messages in between, so the method returns only when the
			// run is over.
			while (oThread.IsAlive)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Cursor = Cursors.Default;
			tlbToolBar.Enabled = pctCanvas.Enabled = true;
			if (oError != null) MessageBox.Show(oError.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Runs all passes of one execution. Nodes are validated, the inputs are expanded, each
		/// pass is driven by its own _cRun, and the nodes are notified and disposed at the end.
		/// </summary>
		private void DoProcess(cGpcProgressDlg oProgressDlg)
		{
			foreach (IGeoProcessorNode oNode in m_oProcessorNodes)
			{
				string sError;
				// Every node is validated before anything is released or opened; the first invalid
				// node aborts the run with its message.
				if (!oNode.Validate(out sError)) throw new Exception(sError);
			}
			// Files from the previous run are closed before new results are produced.
			ReleaseResults();
			IGeoProcessorNode[] pSources = m_oProcessorNodes.GetNodes(typeof(cGpcSourceData));
			ArrayList[] pNames = new ArrayList[pSources.Length], pPaths = new ArrayList[pSources.Length];
			int iPasses = 1;
			for (int i = 0; i < pSources.Length; i++)
			{
				pPaths[i] = new ArrayList();
				// A disabled source contributes no names. pPaths[i] is passed so it can be filled
				// in step with the names, because both lists are sliced with the same ranges
				// below.
				pNames[i] = (((cGpcSourceData)pSources[i]).Disabled ? new ArrayList() : ((cGpcSourceData)pSources[i]).GetExpandedSourceNames(pPaths[i]));
				// One-to-one mode runs as many passes as the longest name list: sources with 3, 1
				// and 2 names give 3 passes. Otherwise there is a single pass.
				if (m_bExecuteInputsOneToOne) iPasses = Math.Max(iPasses, pNames[i].Count);
			}
			foreach (IGeoProcessorNode oNode in m_oProcessorNodes) oNode.NotifyInitiatingProcess();
			try
			{
				for (int iPass = 0; iPass < iPasses; iPass++)
				{
					_cRun oRun = new _cRun(this, oProgressDlg);
					for (int i = 0; i < pSources.Length; i++)
					{
						// In one-to-one mode, pass k gives each source only its k-th name, or none
						// once its list is used up. For example, in the second pass a source with
						// one name delivers an empty array. In the single normal pass every name
						// is delivered.
						int iFirst = (m_bExecuteInputsOneToOne ? iPass : 0);
						int iCount = (m_bExecuteInputsOneToOne ? (iPass < pNames[i].Count ? 1 : 0) : pNames[i].Count);
						// Inputs are opened and delivered source by source, so a node fed by
						// several sources runs when the last of them arrives.
						oRun.Deliver(((cGpcSourceData)pSources[i]).RightLink, oRun.OpenInputs(pNames[i].GetRange(iFirst, iCount), pPaths[i].GetRange(iFirst, iCount)));
					}
					// Close first checks that no node is still left waiting.
					oRun.Close();
				}
			}
			finally
			{
				// Whatever happens, every node is told the process has ended and is disposed, and
				// the parameter results are cleared.
				foreach (IGeoProcessorNode oNode in m_oProcessorNodes)
				{
					oNode.NotifyFinalizingProcess();
					oNode.Dispose();
				}
				m_oExecutingPrms.Clear();
			}
		}

		/// <summary>
		/// Una pasada del flujo: cada nodo se ejecuta cuando le han llegado todas sus entradas por la
		/// izquierda (y, un programa, las salidas que usa como parámetro).
		/// </summary>
		private class _cRun
		{
			private cGeoProcessorCtrl m_oCtrl;
			private cGpcProgressDlg m_oProgressDlg;
			/// <summary>
			/// Results per link that have arrived in this pass. A node is ready once every one of
			/// its left links is a key here.
			/// </summary>
			private Hashtable m_oDelivered = new Hashtable();
			/// <summary>
			/// Nodes that have received some input but have not yet run.
			/// </summary>
			private ArrayList m_oWaiting = new ArrayList();
			/// <summary>
			/// Files opened for this pass that Close must close.
			/// </summary>
			private ArrayList m_oOpened = new ArrayList();
			/// <summary>
			/// Passed by ref to every output's SaveOutputs, so they are shared by all outputs of
			/// the pass.
			/// </summary>
			private ArrayList m_oSngNodes = new ArrayList(), m_oGlbNodes = new ArrayList();
			/// <summary>
			/// Starts as the control's EcfContext; OpenInputs may replace it with the configuration
			/// the resolver returns.
			/// </summary>
			private cEcfConfiguration m_oEcfContext;

			internal _cRun(cGeoProcessorCtrl oCtrl, cGpcProgressDlg oProgressDlg)
			{
				m_oCtrl = oCtrl;
				m_oProgressDlg = oProgressDlg;
				m_oEcfContext = oCtrl.m_oEcfContext;
			}

			/// <summary>
			/// Turns a slice of source names into results, one per name and in the same order.
			/// </summary>
			internal cGpcResult[] OpenInputs(ArrayList oNames, ArrayList oPaths)
			{
				string[] pNames = (string[])oNames.ToArray(typeof(string));
				cGisFile[] pGisFiles = null;
				bool[] pCanClose = null;
				// The resolver is asked only when the event has a handler and there is at least
				// one name.
				if (m_oCtrl.OnResolveInputData != null && pNames.Length > 0)
				{
					cEcfConfiguration oEcfContext;
					m_oCtrl.OnResolveInputData(pNames, false, out pGisFiles, out pCanClose, out oEcfContext);
					if (oEcfContext != null) m_oEcfContext = oEcfContext;
				}
				cGpcResult[] pResults = new cGpcResult[pNames.Length];
				for (int i = 0; i < pNames.Length; i++)
				{
					// Without a resolver, or where it returned null, the file is opened here, and
					// a file that cannot be opened aborts the run.
					cGisFile oGisFile = (pGisFiles != null ? pGisFiles[i] : null);
					if (oGisFile == null)
					{
						oGisFile = new cGisFile();
						if (!oGisFile.Open(pNames[i], true, true)) throw new Exception(string.Format(ResourceHelper.GetString("GeoProcessor.PromptCantOpen"), pNames[i]));
					}
					// With AutosaveInputSpatialIndexes set, inputs that IsKindOfSourceFile accepts
					// save their quadtree index as they are opened.
					if (m_oCtrl.m_bAutosaveInputSpatialIndexes && IGisRecordset.IsKindOfSourceFile(pNames[i])) oGisFile.SaveQuadTree();
					pResults[i] = new cGpcResult(oGisFile, (string)oPaths[i], IGisRecordset.ExtractTableName(pNames[i]), null);
					pResults[i].OriginalSourceName = pNames[i];
					// Files opened here are closed at the end of the pass; files from the resolver
					// are closed only where pCanClose allows it.
					if (pGisFiles == null || pCanClose[i]) m_oOpened.Add(oGisFile);
				}
				return pResults;
			}

			/// <summary>
			/// Stores the results for the link and advances the node on its right. Junctions and
			/// outputs act at once, while other nodes are queued in m_oWaiting.
			/// </summary>
			internal void Deliver(cGpcLink oLink, cGpcResult[] pResults)
			{
				// A node with no right link simply drops its results.
				if (oLink == null) return;
				// Recorded before dispatching, so RunWaiting already sees this link as delivered.
				m_oDelivered[oLink] = pResults;
				IGeoProcessorNode oNode = oLink.RightLink;
				// The main progress restarts at 0 for each delivery.
				if (m_oProgressDlg != null) m_oProgressDlg.MainPercentDone = 0;
				switch (oNode.Type)
				{
					case IGeoProcessorNode.eGeoProcessorTypes.Junction:
						cGpcJunction oJunction = (cGpcJunction)oNode;
						bool bToFile = false;
						// The junction buffers to file if any source that FindLinkedTo returns
						// asks for it.
						foreach (cGpcSourceData oSource in oJunction.FindLinkedTo(typeof(cGpcSourceData), true)) bToFile |= oSource.BufferToFile;
						for (int i = 0; i < oJunction.RightLinks.Count; i++)
							Deliver((cGpcLink)oJunction.RightLinks[i], oJunction.MyProcess(pResults, i, bToFile, oJunction.RightLinks.Count > 1, m_oProgressDlg));
						break;
					case IGeoProcessorNode.eGeoProcessorTypes.Output:
						cGpcOutputData oOutput = (cGpcOutputData)oNode;
						oOutput.SaveOutputs(pResults, m_oProgressDlg, ref m_oSngNodes, ref m_oGlbNodes);
						// Parameter outputs are not kept as run results. After saving, the waiting
						// nodes are checked again.
						if (!oOutput.WorkAsParameter) m_oCtrl.m_oLastResults.AddRange(pResults);
						RunWaiting();
						break;
					default:
						// A node is queued once, however many of its links arrive.
						if (!m_oWaiting.Contains(oNode)) m_oWaiting.Add(oNode);
						RunWaiting();
						break;
				}
			}

			/// <summary>Ejecuta los programas y agrupadores que ya tienen todas sus entradas.</summary>
			private void RunWaiting()
			{
				for (int i = 0; i < m_oWaiting.Count; i++)
				{
					IGeoProcessorNode oNode = (IGeoProcessorNode)m_oWaiting[i];
					// Any queued node that is not a program is taken to be a grouper.
					ArrayList oLeftLinks = (oNode is cGpcProgram ? ((cGpcProgram)oNode).LeftLinks : ((cGpcGroupper)oNode).LeftLinks);
					ArrayList oInputs = new ArrayList();
					bool bReady = true;
					foreach (cGpcLink oLink in oLeftLinks)
					{
						// A node with any undelivered left link is not ready. Its inputs are
						// concatenated in left-link order.
						if (!m_oDelivered.ContainsKey(oLink)) bReady = false;
						else oInputs.AddRange((cGpcResult[])m_oDelivered[oLink]);
					}
					if (bReady && oNode is cGpcProgram)
					{
						// A program also waits for every parameter output it says it uses, until
						// that output has a result in m_oExecutingPrms.
						foreach (cGpcOutputData oPrm in m_oCtrl.m_oProcessorNodes.AvailableOutputDataWorkingAsParameter)
							if (((cGpcProgram)oNode).Program.MyOutputDataWorkingAsParameter(oPrm) && !m_oCtrl.m_oExecutingPrms.ContainsKey(oPrm)) bReady = false;
					}
					if (!bReady) continue;
					// Removed before it runs, so the recursive Deliver and RunWaiting calls cannot
					// run it a second time.
					m_oWaiting.RemoveAt(i);
					cGpcResult[] pInputs = (cGpcResult[])oInputs.ToArray(typeof(cGpcResult));
					if (oNode is cGpcProgram)
					{
						cGpcProgram oProgram = (cGpcProgram)oNode;
						if (m_oProgressDlg != null) m_oProgressDlg.MainMessage = oProgram.Program.GetTitle();
						Deliver(oProgram.RightLink, oProgram.Program.DoProcess(pInputs, m_oEcfContext, m_oProgressDlg));
					}
					else Deliver(((cGpcGroupper)oNode).RightLink, pInputs);
					// Running a node may make other nodes ready or queue new ones, so the scan
					// starts over from index 0 after the loop's increment.
					i = -1;
				}
			}

			/// <summary>Cierra los ficheros de entrada que se abrieron para esta pasada.</summary>
			internal void Close()
			{
				// A node still waiting means some input never arrived, and that aborts the run.
				if (m_oWaiting.Count > 0) throw new Exception(ResourceHelper.GetString("GeoProcessor.PromptUnresolved"));
				foreach (cGisFile oGisFile in m_oOpened) oGisFile.Close();
			}
		}

		/// <summary>Recordsets en memoria con los resultados de la última ejecución.</summary>
		public IMemRecordset[] GetProcessedRecordsets()
		{
			ArrayList oRecordsets = new ArrayList();
			foreach (cGpcResult oResult in m_oLastResults)
				if (oResult.GisFile != null && oResult.GisFile.IsOpen()) oRecordsets.Add(new IMemRecordset(oResult.GisFile.ToElements(), true, oResult.GisFile.GetTableDef()));
			return (IMemRecordset[])oRecordsets.ToArray(typeof(IMemRecordset));
		}

		public void ReleaseResults()
		{
			foreach (cGpcResult oResult in m_oLastResults)
				if (oResult.GisFile != null && oResult.GisFile.IsOpen()) oResult.GisFile.Close();
			m_oLastResults.Clear();
			// Handlers are notified even when there were no results.
			if (OnReleaseProcessedElements != null) OnReleaseProcessedElements();
		}
		#endregion

		#region Barra de herramientas
		private void tlbToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			string sTag = (string)e.Button.Tag;
			// Toggle buttons select a tool, and only the clicked one stays pushed. The tool is the
			// node type whose name follows "tbInsert"; tbIdentify matches no type and leaves
			// Undef.
			if (e.Button.Style == ToolBarButtonStyle.ToggleButton)
			{
				foreach (ToolBarButton tb in tlbToolBar.Buttons) tb.Pushed = (tb == e.Button);
				m_eUserTool = IGeoProcessorNode.eGeoProcessorTypes.Undef;
				foreach (IGeoProcessorNode.eGeoProcessorTypes eType in Enum.GetValues(typeof(IGeoProcessorNode.eGeoProcessorTypes)))
					if (sTag == "tbInsert" + (eType == IGeoProcessorNode.eGeoProcessorTypes.Output ? "Output" : eType.ToString())) m_eUserTool = eType;
				return;
			}
			switch (sTag)
			{
				case "tbNewFile": if (QuerySaveFile()) NewFile(); break;
				case "tbOpenFile":
					OpenFileDialog oDlg = new OpenFileDialog();
					oDlg.Filter = ResourceHelper.GetString("GeoProcessor.FilterFiles");
					if (oDlg.ShowDialog() == DialogResult.OK) OpenFromFile(oDlg.FileName);
					break;
				// Save asks for a name only while the flow has none.
				case "tbSaveFile": if (m_sXmlFileName.Length > 0) SaveToFile(m_sXmlFileName); else SaveFileAs(); break;
				case "tbSaveAsFile": SaveFileAs(); break;
				case "tbCopy": if (m_oProcessorNodes.CopyNodes(true)) pctCanvas.Invalidate(); break;
				case "tbDelete": if (m_oProcessorNodes.ClearNodes(true)) pctCanvas.Invalidate(); break;
				case "tbDoNrProcess": DoNrProcess(true, false); break;
				case "tbDoThProcess": DoThProcess(); break;
				case "tbExportResults": if (OnProcessedElements != null) OnProcessedElements(GetProcessedRecordsets()); break;
				case "tbCenterResults":
					// Starts from cExtent(true) and adds each result's extent before handing the
					// total to the handler.
					cExtent oExtent = new cExtent(true);
					foreach (IMemRecordset oRecordset in GetProcessedRecordsets()) oExtent.Add(oRecordset.GetExtent());
					if (OnCenterProcessedElements != null) OnCenterProcessedElements(oExtent);
					break;
				case "tbReleaseResults": ReleaseResults(); break;
			}
		}
		#endregion

		#region Lienzo
		/// <summary>Superficie de dibujo y edición con el ratón.</summary>
		private class MyCanvas : Control
		{
			private cGeoProcessorCtrl m_oCtrl;
			/// <summary>
			/// Between a press and its release at most one mode is set: dragging the selection,
			/// resizing one node, or a rubber band used for selecting or inserting.
			/// </summary>
			private bool m_bDragging, m_bResizing, m_bRubber;
			/// <summary>
			/// Both points are snapped to the grid.
			/// </summary>
			private Point m_oFirstPT, m_oCurrtPT;
			private IGeoProcessorNode m_oResizeNode;
			private IGeoProcessorNode.eSizeControlTypes m_eResizeControl;

			public MyCanvas(cGeoProcessorCtrl oCtrl)
			{
				m_oCtrl = oCtrl;
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			}

			private cGeoProcessorNodes Nodes { get { return m_oCtrl.m_oProcessorNodes; } }

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				Focus();
				// Both points start at the snapped press position, so a click without movement
				// gives an empty rectangle.
				m_oFirstPT = m_oCurrtPT = m_oCtrl.FixToGrid(e.Location);
				// With an insert tool active, every press starts a rubber band, even over an
				// existing node.
				if (m_oCtrl.m_eUserTool != IGeoProcessorNode.eGeoProcessorTypes.Undef) { m_bRubber = true; return; }
				m_eResizeControl = Nodes.CheckSizeControl(e.X, e.Y);
				m_oResizeNode = Nodes.GetFirstNodeAtSizeControl(e.X, e.Y);
				// A press inside a node drags, a press on a corner handle resizes that node, and
				// otherwise the press selects under the point, starting a rubber band when
				// SelectNodesAt returns false.
				if (m_oResizeNode != null && m_eResizeControl == IGeoProcessorNode.eSizeControlTypes.Within) m_bDragging = true;
				else if (m_oResizeNode != null && m_eResizeControl != IGeoProcessorNode.eSizeControlTypes.None) m_bResizing = true;
				else if (!Nodes.SelectNodesAt(e.Location)) m_bRubber = true;
				Invalidate();
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				if (m_bDragging || m_bResizing || m_bRubber)
				{
					m_oCurrtPT = m_oCtrl.FixToGrid(e.Location);
					Invalidate();
					return;
				}
				// With no mode active, hovering sets the cursor for the handle under the mouse and
				// shows an invalid node's validation message as the tool tip.
				IGeoProcessorNode oNode = Nodes.GetFirstNodeAtSizeControl(e.X, e.Y);
				switch (Nodes.CheckSizeControl(e.X, e.Y))
				{
					case IGeoProcessorNode.eSizeControlTypes.UpperLeft:
					case IGeoProcessorNode.eSizeControlTypes.LowerRight: Cursor = Cursors.SizeNWSE; break;
					case IGeoProcessorNode.eSizeControlTypes.UpperRight:
					case IGeoProcessorNode.eSizeControlTypes.LowerLeft: Cursor = Cursors.SizeNESW; break;
					case IGeoProcessorNode.eSizeControlTypes.Within: Cursor = Cursors.Hand; break;
					default: Cursor = Cursors.Default; break;
				}
				string sMessage = string.Empty;
				if (oNode != null && !oNode.IsValid()) oNode.Validate(out sMessage);
				// The tip is set only when it changes, not on every move.
				if (m_oCtrl.oToolTip.GetToolTip(this) != sMessage) m_oCtrl.oToolTip.SetToolTip(this, sMessage);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				// The press and release points are normalised into a rectangle: press (50,40) and
				// release (20,60) give left 20, top 40, width 30 and height 20.
				Rectangle rc = Rectangle.FromLTRB(Math.Min(m_oFirstPT.X, m_oCurrtPT.X), Math.Min(m_oFirstPT.Y, m_oCurrtPT.Y), Math.Max(m_oFirstPT.X, m_oCurrtPT.X), Math.Max(m_oFirstPT.Y, m_oCurrtPT.Y));
				if (m_bRubber && m_oCtrl.m_eUserTool != IGeoProcessorNode.eGeoProcessorTypes.Undef)
				{
					IGeoProcessorNode oNode = Nodes.Add(m_oCtrl.m_eUserTool, rc);
					// For a link, the drag direction is stored in m_iOrderFigure: right and down
					// gives 0, left and down 1, left and up 2, right and up 3.
					if (oNode is cGpcLink)
					{
						// The link runs from where the mouse was pressed (left end) to where it was released.
						int dx = m_oCurrtPT.X - m_oFirstPT.X, dy = m_oCurrtPT.Y - m_oFirstPT.Y;
						((cGpcLink)oNode).m_iOrderFigure = (dx >= 0 ? (dy >= 0 ? 0 : 3) : (dy >= 0 ? 1 : 2));
					}
					if (oNode != null) oNode.NotifyChanged();
				}
				else if (m_bRubber && rc.Width > 1 && rc.Height > 1) Nodes.SelectNodesAt(rc);
				else if (m_bDragging && m_oCurrtPT != m_oFirstPT) Nodes.MoveNodes(m_oCurrtPT.X - m_oFirstPT.X, m_oCurrtPT.Y - m_oFirstPT.Y, true, true);
				else if (m_bResizing) { m_oResizeNode.SafeRectangle = ResizedRectangle(); m_oResizeNode.NotifyChanged(); }
				// Every mode ends on release. Links are recomputed because nodes may have been
				// added, moved or resized.
				m_bDragging = m_bResizing = m_bRubber = false;
				Nodes.UpdateLinks();
				Invalidate();
			}

			/// <summary>El rectángulo del nodo con la esquina agarrada en el punto actual (con signo).</summary>
			private Rectangle ResizedRectangle()
			{
				Rectangle rc = m_oResizeNode.ClientRectangle;
				int l = rc.Left, t = rc.Top, r = rc.Right, b = rc.Bottom;
				switch (m_eResizeControl)
				{
					case IGeoProcessorNode.eSizeControlTypes.UpperLeft: l = m_oCurrtPT.X; t = m_oCurrtPT.Y; break;
					case IGeoProcessorNode.eSizeControlTypes.UpperRight: r = m_oCurrtPT.X; t = m_oCurrtPT.Y; break;
					case IGeoProcessorNode.eSizeControlTypes.LowerLeft: l = m_oCurrtPT.X; b = m_oCurrtPT.Y; break;
					case IGeoProcessorNode.eSizeControlTypes.LowerRight: r = m_oCurrtPT.X; b = m_oCurrtPT.Y; break;
				}
				// Dragging a corner past the opposite side gives a negative size. With left 10 and
				// right 30, moving the right handle to 0 gives x 0 and width -10; OnPaint draws
				// such a rectangle using Math.Abs.
				return new Rectangle(Math.Min(l, r), Math.Min(t, b), (r - l), (b - t));
			}

			protected override void OnDoubleClick(EventArgs e)
			{
				base.OnDoubleClick(e);
				// The node under the current mouse position gets its property sheet, and only an
				// accepted sheet marks the node as changed.
				IGeoProcessorNode oNode = Nodes.GetFirstNodeAt(PointToClient(Control.MousePosition), false);
				if (oNode != null && oNode.GetPropertyPages() != null && cPropertySheet.ShowDialog(oNode, string.Empty))
				{
					oNode.NotifyChanged();
					Nodes.UpdateLinks();
					Invalidate();
				}
			}

			protected override bool IsInputKey(Keys keyData)
			{
				// Delete is claimed as an input key so that it reaches OnKeyDown here.
				return keyData == Keys.Delete || base.IsInputKey(keyData);
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);
				if (e.KeyCode == Keys.Delete && Nodes.ClearNodes(true)) Invalidate();
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				System.Drawing.Graphics g = e.Graphics;
				g.Clear(BackColor);
				int iGrid = m_oCtrl.GridSize;
				// Grid dots, one pixel at each grid point, are drawn only for grids of 4 pixels or
				// more.
				if (iGrid >= 4)
					for (int x = 0; x < Width; x += iGrid)
						for (int y = 0; y < Height; y += iGrid) g.FillRectangle(Brushes.LightGray, x, y, 1, 1);
				g.SmoothingMode = SmoothingMode.AntiAlias;
				Nodes.Render(g);
				// While a mouse mode is active, a dotted preview shows the moved selection, the
				// resized node, the link being drawn, or the rubber band.
				if (m_bDragging || m_bResizing || m_bRubber)
				{
					Pen oPen = new Pen(Color.Black);
					oPen.DashStyle = DashStyle.Dot;
					if (m_bDragging)
					{
						foreach (IGeoProcessorNode oNode in Nodes.GetSelectedNodes())
						{
							Rectangle rc = oNode.SafeRectangle;
							rc.Offset(m_oCurrtPT.X - m_oFirstPT.X, m_oCurrtPT.Y - m_oFirstPT.Y);
							g.DrawRectangle(oPen, rc);
						}
					}
					else if (m_bResizing)
					{
						Rectangle rc = ResizedRectangle();
						g.DrawRectangle(oPen, Math.Min(rc.Left, rc.Right), Math.Min(rc.Top, rc.Bottom), Math.Abs(rc.Width), Math.Abs(rc.Height));
					}
					else if (m_oCtrl.m_eUserTool == IGeoProcessorNode.eGeoProcessorTypes.Link) g.DrawLine(oPen, m_oFirstPT, m_oCurrtPT);
					else g.DrawRectangle(oPen, Math.Min(m_oFirstPT.X, m_oCurrtPT.X), Math.Min(m_oFirstPT.Y, m_oCurrtPT.Y), Math.Abs(m_oCurrtPT.X - m_oFirstPT.X), Math.Abs(m_oCurrtPT.Y - m_oFirstPT.Y));
					oPen.Dispose();
				}
			}
		}
		#endregion

		#region Comparadores (orden de las fuentes de contexto)
		/// <summary>Ordena las fuentes por distancia al programa.</summary>
		internal class _cComparerNearestSource : IComparer
		{
			private Point m_oCenter;

			internal _cComparerNearestSource(cGeoProcessorCtrl oGpcContext, IGpcProgram oGpcProgram)
			{
				// A program with no node measures distances from the point (0,0).
				Rectangle rc = (oGpcProgram.m_oGpcNode != null ? oGpcProgram.m_oGpcNode.ClientRectangle : Rectangle.Empty);
				m_oCenter = new Point(rc.Left + rc.Width / 2, rc.Top + rc.Height / 2);
			}

			private double Distance(IGeoProcessorNode oNode)
			{
				Rectangle rc = oNode.ClientRectangle;
				double dx = rc.Left + rc.Width / 2 - m_oCenter.X, dy = rc.Top + rc.Height / 2 - m_oCenter.Y;
				// The squared distance between centres is enough for ordering: a centre 3 to the
				// right and 4 below gives 25.
				return dx * dx + dy * dy;
			}

			public int Compare(object x, object y)
			{
				return Distance((IGeoProcessorNode)x).CompareTo(Distance((IGeoProcessorNode)y));
			}
		}

		/// <summary>Ordena los nodos de arriba abajo.</summary>
		internal class _cComparerUpperNode : IComparer
		{
			public int Compare(object x, object y)
			{
				// Nodes with the same Top compare as equal.
				return ((IGeoProcessorNode)x).ClientRectangle.Top.CompareTo(((IGeoProcessorNode)y).ClientRectangle.Top);
			}
		}
		#endregion
	}
}
