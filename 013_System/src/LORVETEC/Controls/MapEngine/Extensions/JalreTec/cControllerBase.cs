using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;
using LORVETEC.Controls.Editor;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Persistency;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec
{
	/// <summary>
	/// Base de los controladores del editor de croquis. El Guid de la clase es su Id, la clave de
	/// los datos que el controlador guarda en cada croquis.
	/// </summary>
	public abstract class cControllerBase
	{
		string m_sAlias = "";
		IApplication m_oApplication = null;
		internal cCroquisEditor m_oCroquisEditor = null;
		cMapWndCtrl m_oMapWindow = null;
		protected List<cCommand> m_lCommands = new List<cCommand>();

		public string Alias
		{
			get { return m_sAlias; }
			set { m_sAlias = value; }
		}

		public Guid Id
		{
			get { return GetType().GUID; }
		}

		public IApplication Application { get { return m_oApplication; } }
		public cCroquisEditor CroquisEditor { get { return m_oCroquisEditor; } }
		public List<cCommand> Commands { get { return m_lCommands; } }

		/// <summary>
		/// La ventana de mapa en la que trabaja el controlador; el editor de croquis la asigna al
		/// adjuntar o soltar una ventana.
		/// </summary>
		public virtual cMapWndCtrl MapWindow
		{
			get { return m_oMapWindow; }
			set { m_oMapWindow = value; }
		}

		/// <summary>
		/// Lee la configuración del controlador; cada controlador busca su propio nodo bajo oNavigator.
		/// </summary>
		public virtual void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator)
		{
		}

		public virtual string SaveToXML(ePersistencyContext oContext)
		{
			return "";
		}

		/// <summary>
		/// Lo llama el editor de croquis con la aplicación, una vez leída la configuración.
		/// </summary>
		public virtual bool Init(IApplication oApplication, cCroquisEditor oCroquisEditor)
		{
			m_oApplication = oApplication;
			m_oCroquisEditor = oCroquisEditor;
			MapWindow = oCroquisEditor.m_oMapWND;
			return true;
		}

		public virtual void Destroy()
		{
			MapWindow = null;
			m_lCommands.Clear();
		}

		public virtual void ExecuteCommand(cCommand oCommand, object oData)
		{
		}

		protected virtual void BuildCommandList()
		{
			m_lCommands.Clear();
		}

		/// <summary>Pone al día la barra del controlador en el editor.</summary>
		protected virtual void RefreshGUI()
		{
			if (m_oCroquisEditor != null)
				m_oCroquisEditor.RefreshControllerBar(this);
		}

		/// <summary>Carpeta del fichero de configuración, para las rutas relativas.</summary>
		protected string RootPath
		{
			get { return Path.GetDirectoryName(Path.GetFullPath(m_oCroquisEditor.ConfigFile)); }
		}

		IMapApplication MapApplication
		{
			get { return m_oCroquisEditor != null ? m_oCroquisEditor.MapApplication : null; }
		}

		protected void SetStatusText(string sText)
		{
			if (MapApplication != null && MapApplication.StatusMessagePanel != null)
				MapApplication.StatusMessagePanel.Text = sText;
		}

		ProgressBar ProgressBar
		{
			get { return MapApplication != null ? MapApplication.ProgressPanel : null; }
		}

		protected void ShowProgressBar(int nSteps)
		{
			SetProgressBarSteps(nSteps);
			if (ProgressBar != null)
				ProgressBar.Visible = true;
		}

		protected void SetProgressBarSteps(int nSteps)
		{
			if (ProgressBar != null)
			{
				ProgressBar.Maximum = nSteps;
				ProgressBar.Value = 0;
			}
		}

		protected void SetNextProgressBarStep()
		{
			if (ProgressBar != null && ProgressBar.Value < ProgressBar.Maximum)
				ProgressBar.Value++;
		}

		protected void HideProgressBar()
		{
			if (ProgressBar != null)
				ProgressBar.Visible = false;
		}
	}

	/// <summary>
	/// Una planta del croquis: cada planta ocupa FeatureCount códigos de feature a partir de
	/// BaseFeature. La planta 0 es la planta general.
	/// </summary>
	public class cFloorInfo
	{
		int m_nId;
		string m_sName = "";
		int m_nBaseFeature;
		int m_nFeatureCount;
		bool m_bIsUnderground;

		public cFloorInfo()
		{
		}

		public int Id
		{
			get { return m_nId; }
			set { m_nId = value; }
		}

		public string Name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		public int BaseFeature
		{
			get { return m_nBaseFeature; }
			set { m_nBaseFeature = value; }
		}

		public int FeatureCount
		{
			get { return m_nFeatureCount; }
			set { m_nFeatureCount = value; }
		}

		public int MinFeature
		{
			get { return m_nBaseFeature; }
		}

		public int MaxFeature
		{
			get { return m_nBaseFeature + m_nFeatureCount - 1; }
		}

		public bool IsGeneral
		{
			get { return m_nId == 0; }
		}

		public bool IsUnderground
		{
			get { return m_bIsUnderground; }
			set { m_bIsUnderground = value; }
		}
	}

	/// <summary>
	/// Controlador de plantas: traduce los features de la planta general a los de cada planta y
	/// avisa de los cambios de planta y de los elementos del croquis.
	/// </summary>
	public interface iFloorController
	{
		event FloorEventHandler CurrentFloorChanged;
		event FloorEventHandler FloorAdded;
		event FloorEventHandler FloorRemoved;
		event CancelSketchElementEventHandler AddingElement;
		event SketchElementEventHandler AddedElement;
		event CancelSketchElementEventHandler DeletingElement;
		event SketchElementEventHandler DeletedElement;
		event EventHandler SavingSketch;

		cFloorInfo CurrentFloor { get; }
		cFloorControllerContext CurrentContext { get; }
		cEcfConfiguration Catalog { get; }
		int SRS { get; }
		string SymbologyFile { get; }
		int GetFloorFeature(int nGeneralFeature, cFloorInfo oFloorInfo);
		int GetGeneralFloorFeature(int nFeature);
		cGisFile GetSketchGisFile(int nFeature);
		cFloorInfo GetFloor(int nFloorId);
		cFloorInfo GetFloor(cElement oElement);
		cElements GetElements();
		cElements GetFloorElements(cFloorInfo oFloorInfo);
		cElements GetFloorElements(int nGeneralFeature, cFloorInfo oFloorInfo);
		cElements GetFeatureElements(int nGeneralFeature);
		void RebuildFloorsLists();
	}
}
