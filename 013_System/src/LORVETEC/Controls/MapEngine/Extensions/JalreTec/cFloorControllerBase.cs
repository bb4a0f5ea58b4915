/*
 * Keeps track of the building floors of a sketch open in a map window, and moves sketch elements
 * between floors by shifting their feature numbers. Setting MapWindow drops the previous hooks. If
 * the new workspace is a sketch, it hooks every feature file that has a GIS file and the active
 * document's save, then loads or creates the per-sketch cFloorControllerContext stored under the
 * controller's Id. Add and delete notifications from the GIS files are raised again together with
 * the element's floor. Saving runs ExportElement over all elements before SavingSketch. The
 * toolbar floor combo is rebuilt from the context whenever the floor list or the current floor
 * changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.Editor;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Persistency;
using LORVETEC.Utils.GisEngine;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec
{
	public delegate void FloorEventHandler(cFloorControllerContext oContext, cFloorInfo oFloorInfo);
	public delegate void SketchElementEventHandler(cElement oElement, cFloorInfo oFloorInfo, cGisFile oGisFile);
	/// <summary>
	/// Handlers set bCancel to true to veto. Every handler of AddingElement gets the same flag by
	/// reference, so a later handler can clear a veto set by an earlier one.
	/// </summary>
	public delegate void CancelSketchElementEventHandler(cElement oElement, cFloorInfo oFloorInfo, cGisFile oGisFile, ref bool bCancel);

	/// <summary>
	/// Estado del controlador de plantas para un croquis: las plantas en su orden y la actual. Se
	/// guarda en la etiqueta del croquis con el Id del controlador.
	/// </summary>
	public class cFloorControllerContext
	{
		/// <summary>
		/// Floor Ids in the order shown in the toolbar combo; Ids with no entry among the
		/// controller's available floors are skipped when the combo is built.
		/// </summary>
		List<int> m_lFloors = new List<int>();
		/// <summary>
		/// This is the Id of the current floor, not an index. It is 0 until set, and
		/// cFloorControllerBase.CurrentFloor returns null while no available floor has this Id.
		/// </summary>
		int m_nCurrentFloor = 0;

		public List<int> Floors { get { return m_lFloors; } }

		public int CurrentFloor
		{
			get { return m_nCurrentFloor; }
			set { m_nCurrentFloor = value; }
		}
	}

	/// <summary>
	/// Base de los controladores de plantas. Cada planta ocupa un bloque de features a partir de su
	/// BaseFeature; la planta general empieza en 0, así que el feature de planta general de un
	/// elemento es su feature menos la base de su planta. Configuración (nodo ControladorPlantas):
	/// Catálogo, SRS y Simbología.
	/// </summary>
	public abstract class cFloorControllerBase : cControllerBase, iFloorController
	{
		/// <summary>
		/// Every floor the controller knows, by Id. Because the dictionary is sorted,
		/// GetFloorOfFeature visits floors from the lowest Id up, and ProcessNewSketch makes the
		/// lowest Id current.
		/// </summary>
		protected SortedDictionary<int, cFloorInfo> m_mAvailableFloors = new SortedDictionary<int, cFloorInfo>();
		/// <summary>
		/// Feature files of the current sketch whose events are hooked; emptied and unhooked on
		/// every MapWindow change.
		/// </summary>
		protected List<c3dFeatureFile> m_lFeatureFiles = new List<c3dFeatureFile>();
		protected cEcfConfiguration m_oCatalog = null;
		protected cCommand m_oNewFloorCommand = null;
		cCommandCombo m_oFloorsCommand = null;
		/// <summary>
		/// Context of the current sketch; null while the map window shows no sketch.
		/// </summary>
		cFloorControllerContext m_oCurrentContext = null;
		/// <summary>
		/// Only set when the active document shows the sketch workspace, and kept so its OnSaving
		/// can be unhooked later.
		/// </summary>
		cDocument m_oSketchDocument = null;
		int m_nSRS = 0;
		string m_sSymbologyFile = "";

		public event FloorEventHandler CurrentFloorChanged;
		public event FloorEventHandler FloorAdded;
		public event FloorEventHandler FloorRemoved;
		public event CancelSketchElementEventHandler AddingElement;
		public event SketchElementEventHandler AddedElement;
		public event CancelSketchElementEventHandler DeletingElement;
		public event SketchElementEventHandler DeletedElement;
		public event EventHandler SavingSketch;

		public cEcfConfiguration Catalog { get { return m_oCatalog; } }
		public int SRS { get { return m_nSRS; } }
		public string SymbologyFile { get { return m_sSymbologyFile; } }

		public override void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator)
		{
			base.LoadFromXML(oContext, oNavigator);
			XPathNavigator oNode = oNavigator.SelectSingleNode(".//ControladorPlantas");
			// Settings are only read in the global persistency context. Paths are resolved against
			// RootPath, and a missing node leaves SRS at 0 and the symbology path empty.
			if (oNode == null || oContext != ePersistencyContext.Global)
				return;

			XPathNavigator oSubNode = oNode.SelectSingleNode("./SRS");
			if (oSubNode != null) m_nSRS = oSubNode.ValueAsInt;
			oSubNode = oNode.SelectSingleNode("./Simbología");
			if (oSubNode != null) m_sSymbologyFile = Path.Combine(RootPath, oSubNode.Value);
			oSubNode = oNode.SelectSingleNode("./Catálogo");
			if (oSubNode != null)
			{
				// A catalog that fails to load leaves Catalog null instead of stopping the rest of
				// the load.
				try { m_oCatalog = new cEcfConfiguration(Path.Combine(RootPath, oSubNode.Value)); }
				catch { m_oCatalog = null; }
			}
		}

		public virtual cFloorControllerContext CurrentContext
		{
			get { return m_oCurrentContext; }
			set { m_oCurrentContext = value; }
		}

		protected virtual cFloorControllerContext GetNewContext()
		{
			return new cFloorControllerContext();
		}

		/// <summary>
		/// Sobre un croquis, el contexto sale de su etiqueta; si no lo tiene aún, se crea y se leen
		/// las plantas del croquis (ProcessNewSketch).
		/// </summary>
		public override cMapWndCtrl MapWindow
		{
			get { return base.MapWindow; }
			set
			{
				// The previous sketch is unhooked and forgotten first, so switching windows never
				// leaves handlers on the old workspace's files or document.
				foreach (c3dFeatureFile oFile in m_lFeatureFiles)
					SetFileEvents(oFile, false);
				m_lFeatureFiles.Clear();
				if (m_oSketchDocument != null)
					m_oSketchDocument.OnSaving -= new EventHandler(SketchDocument_OnSaving);
				m_oSketchDocument = null;
				base.MapWindow = value;

				iExtractionController oExtraction = CroquisEditor != null ? CroquisEditor.ExtractionController : null;
				// Without a sketch there is no floor state: the context becomes null and no file
				// is hooked.
				if (value == null || oExtraction == null || !oExtraction.IsSketch(value.Workspace))
				{
					CurrentContext = null;
					return;
				}

				foreach (c3dObject oObject in value.Workspace.Objects)
				{
					c3dFeatureFile oFile = oObject as c3dFeatureFile;
					// Files without a GIS file are skipped, since the element events and
					// GetElements work on the GIS file.
					if (oFile != null && oFile.GetGisFile() != null)
					{
						m_lFeatureFiles.Add(oFile);
						SetFileEvents(oFile, true);
					}
				}
				if (Application != null && Application.ActiveDocument != null && Application.ActiveDocument.Workspace == value.Workspace)
				{
					m_oSketchDocument = Application.ActiveDocument;
					m_oSketchDocument.OnSaving += new EventHandler(SketchDocument_OnSaving);
				}

				cSketchTag oTag = oExtraction.GetSketchTag(value.Workspace);
				// The context lives in the sketch tag under the controller's Id, so each
				// controller keeps its own floors per sketch and finds them again when the sketch
				// is shown again.
				cFloorControllerContext oContext = oTag.GetTag(Id.ToString()) as cFloorControllerContext;
				if (oContext == null)
				{
					oContext = GetNewContext();
					oTag.SetTag(Id.ToString(), oContext);
					CurrentContext = oContext;
					// ProcessNewSketch runs after CurrentContext is set, because it reads and
					// fills the context.
					ProcessNewSketch();
				}
				else
				{
					CurrentContext = oContext;
					RebuildFloorsLists();
				}
			}
		}

		void SetFileEvents(c3dFeatureFile oFile, bool bSet)
		{
			if (bSet)
			{
				// The removal branch passes new delegate instances; this works because delegates
				// with the same target and method compare equal.
				oFile.OnLoadedFeature += new c3dFeatureFile.LoadedFeatureEventHandler(AssignMapFeatureSymbology);
				oFile.GetGisFile().OnAddedElement += new cGisFile.AddedElementEventHandler(GisFile_OnAddedElement);
				oFile.GetGisFile().OnDeletedElement += new cGisFile.UpdatedElementEventHandler(GisFile_OnDeletedElement);
			}
			else
			{
				oFile.OnLoadedFeature -= new c3dFeatureFile.LoadedFeatureEventHandler(AssignMapFeatureSymbology);
				oFile.GetGisFile().OnAddedElement -= new cGisFile.AddedElementEventHandler(GisFile_OnAddedElement);
				oFile.GetGisFile().OnDeletedElement -= new cGisFile.UpdatedElementEventHandler(GisFile_OnDeletedElement);
			}
		}

		/// <summary>
		/// Un elemento añadido se pasa antes por AddingElement: si alguien lo cancela se borra de
		/// nuevo del fichero; si no, se avisa con AddedElement.
		/// </summary>
		void GisFile_OnAddedElement(cElement oElement, int index, int itotCount)
		{
			// The floor is null when the feature lies in no floor's range, and handlers receive it
			// as is.
			cFloorInfo oFloor = GetFloor(oElement);
			cGisFile oGisFile = GetSketchGisFile(oElement.idFeature);
			bool bCancel = false;
			if (AddingElement != null)
				AddingElement(oElement, oFloor, oGisFile, ref bCancel);
			if (bCancel)
				oGisFile.DeleteElement(oElement.id, true);
			else if (AddedElement != null)
				AddedElement(oElement, oFloor, oGisFile);
		}

		void GisFile_OnDeletedElement(cElement oElement, int index, int itotCount)
		{
			if (DeletedElement != null)
				DeletedElement(oElement, GetFloor(oElement), GetSketchGisFile(oElement.idFeature));
		}

		void SketchDocument_OnSaving(object sender, EventArgs e)
		{
			OnSavingSketch();
		}

		/// <summary>
		/// Un croquis sin contexto: se importan sus elementos a sus plantas y las plantas conocidas
		/// pasan al contexto; la actual es la primera.
		/// </summary>
		protected virtual void ProcessNewSketch()
		{
			// Imports come first, so every element's feature is in its floor's block before the
			// context is filled.
			foreach (cElement oElement in GetElements())
				ImportElement(oElement);
			foreach (int nFloor in m_mAvailableFloors.Keys)
			{
				if (!CurrentContext.Floors.Contains(nFloor))
					CurrentContext.Floors.Add(nFloor);
			}
			// With no floors, the current floor Id stays 0 and only the combo is cleared.
			if (CurrentContext.Floors.Count > 0)
				CurrentFloor = m_mAvailableFloors[CurrentContext.Floors[0]];
			else
				RebuildFloorsLists();
		}

		/// <summary>
		/// Called for each map feature a hooked file loads. It is empty here, for subclasses to
		/// give the feature its look.
		/// </summary>
		protected virtual void AssignMapFeatureSymbology(c3dFeatureFile oFeatureFile, cMapFeature oMapFeature)
		{
		}

		/// <summary>Lleva el elemento a su planta: su feature pasa al bloque de esa planta.</summary>
		public virtual bool ImportElement(cElement oElement)
		{
			// An element whose feature lies in no floor's range is left unchanged, and false is
			// returned.
			cFloorInfo oFloorInfo = GetFloor(oElement);
			return oFloorInfo != null && ImportElement(oElement, oFloorInfo);
		}

		public bool ImportElement(cElement oElement, cFloorInfo oFloorInfo)
		{
			// Example: feature 1012 inside a floor with BaseFeature 1000 becomes general feature
			// 12, and moving it to a floor with BaseFeature 2000 gives 2012.
			GeomEngine.SetFeature(oElement, GetFloorFeature(oElement.idFeature, oFloorInfo));
			return true;
		}

		public virtual bool ExportElement(cElement oElement)
		{
			// Here it only reports whether the element is on a floor; the feature number is not
			// changed.
			return GetFloor(oElement) != null;
		}

		protected virtual void OnSavingSketch()
		{
			// Runs for every element not flagged Deleted, before the SavingSketch event is raised.
			foreach (cElement oElement in GetElements())
				ExportElement(oElement);
			if (SavingSketch != null)
				SavingSketch(this, EventArgs.Empty);
		}

		public cFloorInfo CurrentFloor
		{
			get
			{
				// Null when there is no context, or when the context's Id matches no available
				// floor.
				cFloorInfo oFloor = null;
				if (CurrentContext != null)
					m_mAvailableFloors.TryGetValue(CurrentContext.CurrentFloor, out oFloor);
				return oFloor;
			}
			set
			{
				// CurrentContext and value are both dereferenced, so neither may be null. The
				// combo is rebuilt before the map refresh and the event, so handlers see the
				// updated selection.
				CurrentContext.CurrentFloor = value.Id;
				RebuildFloorsLists();
				if (MapWindow != null)
					MapWindow.Refresh();
				if (CurrentFloorChanged != null)
					CurrentFloorChanged(CurrentContext, value);
			}
		}

		public cFloorInfo GetFloor(int nFloorId)
		{
			cFloorInfo oFloor = null;
			m_mAvailableFloors.TryGetValue(nFloorId, out oFloor);
			return oFloor;
		}

		/// <summary>La planta cuyo bloque de features contiene el del elemento.</summary>
		public cFloorInfo GetFloor(cElement oElement)
		{
			return GetFloorOfFeature(oElement.idFeature);
		}

		cFloorInfo GetFloorOfFeature(int nFeature)
		{
			foreach (cFloorInfo oFloor in m_mAvailableFloors.Values)
			{
				// Ranges include both ends; where ranges overlap, the floor with the lowest Id
				// wins.
				if (nFeature >= oFloor.MinFeature && nFeature <= oFloor.MaxFeature)
					return oFloor;
			}
			return null;
		}

		public int GetGeneralFloorFeature(int nFeature)
		{
			cFloorInfo oFloor = GetFloorOfFeature(nFeature);
			// A feature in no floor's range is taken to be a general feature already and is
			// returned unchanged.
			return oFloor != null ? nFeature - oFloor.BaseFeature : nFeature;
		}

		public int GetFloorFeature(int nGeneralFeature, cFloorInfo oFloorInfo)
		{
			// Works whether nGeneralFeature is a general feature or one already on another floor,
			// because it is first reduced to its general form.
			return GetGeneralFloorFeature(nGeneralFeature) + oFloorInfo.BaseFeature;
		}

		/// <summary>El croquis se guarda en un fichero: todos los features van al primero.</summary>
		public cGisFile GetSketchGisFile(int nFeature)
		{
			return m_lFeatureFiles.Count > 0 ? m_lFeatureFiles[0].GetGisFile() : null;
		}

		public cElements GetElements()
		{
			// Builds a new collection on every call; elements flagged Deleted are left out.
			cElements oElements = new cElements();
			foreach (c3dFeatureFile oFile in m_lFeatureFiles)
			{
				foreach (cElement oElement in oFile.GetGisFile().ToElements())
				{
					if (!oElement.HasFlagState(eGeometryStates.Deleted))
						oElements.Add(oElement);
				}
			}
			return oElements;
		}

		public cElements GetFloorElements(cFloorInfo oFloorInfo)
		{
			cElements oElements = new cElements();
			foreach (cElement oElement in GetElements())
			{
				// Uses the same inclusive range test as GetFloorOfFeature.
				if (oElement.idFeature >= oFloorInfo.MinFeature && oElement.idFeature <= oFloorInfo.MaxFeature)
					oElements.Add(oElement);
			}
			return oElements;
		}

		public cElements GetFloorElements(int nGeneralFeature, cFloorInfo oFloorInfo)
		{
			return GetElements().GetElements(GetFloorFeature(nGeneralFeature, oFloorInfo));
		}

		public cElements GetFeatureElements(int nGeneralFeature)
		{
			cElements oElements = new cElements();
			foreach (cElement oElement in GetElements())
			{
				// Matches the same general feature on every floor, for example 12, 1012 and 2012
				// for floors based at 0, 1000 and 2000.
				if (GetGeneralFloorFeature(oElement.idFeature) == nGeneralFeature)
					oElements.Add(oElement);
			}
			return oElements;
		}

		/// <summary>Da de alta la planta nueva en el contexto y avisa con FloorAdded.</summary>
		protected void CloneFloor(cFloorInfo oFloorInfo)
		{
			// The floor must already be in m_mAvailableFloors, or RebuildFloorsLists skips it. A
			// new Id is appended at the end of the order; a known one keeps its place.
			if (!CurrentContext.Floors.Contains(oFloorInfo.Id))
				CurrentContext.Floors.Add(oFloorInfo.Id);
			RebuildFloorsLists();
			if (FloorAdded != null)
				FloorAdded(CurrentContext, oFloorInfo);
		}

		protected void OnFloorRemoved(cFloorInfo oFloorInfo)
		{
			// Removing the Id from the context is up to the caller; this only refreshes the combo
			// and raises FloorRemoved.
			RebuildFloorsLists();
			if (FloorRemoved != null)
				FloorRemoved(CurrentContext, oFloorInfo);
		}

		/// <summary>La lista de plantas de la barra, en el orden del contexto, con la actual marcada.</summary>
		public void RebuildFloorsLists()
		{
			// Does nothing until BuildCommandList has created the combo.
			if (m_oFloorsCommand == null)
				return;
			m_oFloorsCommand.Commands.Clear();
			if (CurrentContext != null)
			{
				foreach (int nFloor in CurrentContext.Floors)
				{
					cFloorInfo oFloor = GetFloor(nFloor);
					if (oFloor != null)
						m_oFloorsCommand.AddCommand(oFloor.Name).Tag = oFloor;
				}
			}
			m_oFloorsCommand.NotifyCommandChanged();
			// The current floor is selected in the combo by its name.
			if (CurrentFloor != null)
				m_oFloorsCommand.SelectCommandByText(CurrentFloor.Name);
		}

		protected override void BuildCommandList()
		{
			base.BuildCommandList();
			// The floor combo goes before the new-floor button in the command list, and it is
			// filled at once in case a context is already set.
			m_oFloorsCommand = new cCommandCombo(this);
			m_lCommands.Add(m_oFloorsCommand);
			m_oNewFloorCommand = new cCommand(this);
			m_oNewFloorCommand.Text = ResourceHelper.GetString("NewFloor");
			m_oNewFloorCommand.Image = global::JalreTec.Properties.Resources.plus;
			m_lCommands.Add(m_oNewFloorCommand);
			RebuildFloorsLists();
		}

		public override void ExecuteCommand(cCommand oCommand, object oData)
		{
			// Only entries of the floor combo are handled here; choosing one makes its floor
			// current.
			if (oCommand.Parent == m_oFloorsCommand)
				CurrentFloor = (cFloorInfo)oCommand.Tag;
		}
	}
}
