using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Controls.WinFormsUI;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Extensión que permite activar y desactivar capas de información
	/// </summary>
	public class cLayerToggle : IMapExtension
	{
		// La aplicación base
		protected IMapApplication _MapApplication;
		
		// La ventana donde se ha conectado la extensión
		protected cMapWndCtrl _MapWindow = null;

		private ToolStripEx tsToolStrip;
		// Selector de capas
		private ToolStripButton tsbAllOn;
		private ToolStripButton tsbAllOff;
		private ToolStripButton tsConfig;
		private ToolStripSeparator tsSep1;
		private ToolStripSeparator tsSep2;

		// Lista de capas configuradas
		private Hashtable _LayersConfig = new Hashtable();

		// Lista de botones dedicados a las capas
		private ArrayList _LayersButtons = new ArrayList();

		// Ruta del fichero de configuración base
		private string _ConfigFileName = "";


		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public cLayerToggle() 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Text = ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Código generado por Windows Form Designer

		private void InitializeComponent()
		{
			this.tsToolStrip = new System.Windows.Forms.ToolStripEx();
			this.tsConfig = new System.Windows.Forms.ToolStripButton();
			this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbAllOn = new System.Windows.Forms.ToolStripButton();
			this.tsbAllOff = new System.Windows.Forms.ToolStripButton();
			this.tsSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// tsToolStrip
			// 
			this.tsToolStrip.BackColor = System.Drawing.SystemColors.Control;
			this.tsToolStrip.Font = new System.Drawing.Font("Arial Narrow", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tsToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsConfig,
            this.tsSep1,
            this.tsbAllOn,
            this.tsbAllOff,
            this.tsSep2});
			this.tsToolStrip.Location = new System.Drawing.Point(0, 0);
			this.tsToolStrip.Name = "tsToolStrip";
			this.tsToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.tsToolStrip.Size = new System.Drawing.Size(613, 25);
			this.tsToolStrip.TabIndex = 7;
			// 
			// tsConfig
			// 
			this.tsConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsConfig.Image = global::DalmeVik.Properties.Resources.properties;
			this.tsConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsConfig.Name = "tsConfig";
			this.tsConfig.Size = new System.Drawing.Size(23, 22);
			this.tsConfig.Text = "toolStripButton1";
			this.tsConfig.ToolTipText = "Configuración";
			this.tsConfig.Click += new System.EventHandler(this.tsConfig_Click);
			// 
			// tsSep1
			// 
			this.tsSep1.Name = "tsSep1";
			this.tsSep1.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbAllOn
			// 
			this.tsbAllOn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbAllOn.Image = global::DalmeVik.Properties.Resources.layers_allon;
			this.tsbAllOn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAllOn.Name = "tsbAllOn";
			this.tsbAllOn.Size = new System.Drawing.Size(23, 22);
			this.tsbAllOn.Text = "Todas";
			this.tsbAllOn.ToolTipText = "Activar todas";
			this.tsbAllOn.Click += new System.EventHandler(this.tsbAllOn_Click);
			// 
			// tsbAllOff
			// 
			this.tsbAllOff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbAllOff.Image = global::DalmeVik.Properties.Resources.layers_alloff;
			this.tsbAllOff.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAllOff.Name = "tsbAllOff";
			this.tsbAllOff.Size = new System.Drawing.Size(23, 22);
			this.tsbAllOff.Text = "toolStripButton1";
			this.tsbAllOff.ToolTipText = "Desactivar todas";
			this.tsbAllOff.Click += new System.EventHandler(this.tsbAllOff_Click);
			// 
			// tsSep2
			// 
			this.tsSep2.Name = "tsSep2";
			this.tsSep2.Size = new System.Drawing.Size(6, 25);
			// 
			// cLayerToggle
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(613, 26);
			this.ContainsToolbar = true;
			this.Controls.Add(this.tsToolStrip);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)((((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft)
						| LORVETEC.Controls.WinFormsUI.DockAreas.DockRight)
						| LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "cLayerToggle";
			this.Text = "Selector de capas";
			this.tsToolStrip.ResumeLayout(false);
			this.tsToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Inicializa la extensión
		/// </summary>
		/// <param name="oApplication"></param>
		/// <returns></returns>
		public override bool Initialize(IMapApplication oApplication) 
		{
			// Buscar el servidor de mapas pasado como parámetro
			_MapApplication = oApplication;

			return base.Initialize(oApplication);
		}

		public override void Terminate() 
		{
			// Limpiar referencias

			_MapApplication = null;

			base.Terminate ();
		}

		/// <summary>
		/// Devuelve la categoría de la extensión
		/// </summary>
		/// <returns></returns>
		public override string GetCategoryName() 
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}

		/// <summary>
		/// Devuelve la descripción de la extensión
		/// </summary>
		/// <returns></returns>
		public override string GetDescription() 
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}

		/// <summary>
		/// Devuelve el nombre de la extensión
		/// </summary>
		/// <returns></returns>
		public override string GetExtensionName() 
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		/// Utiliza la ventana del mapa como base
		/// </summary>
		/// <param name="oMapWnd"></param>
		public override void AttachWindow (cMapWndCtrl oMapWnd) 
		{
			// The previous window is always dropped; a window without a workspace leaves the
			// extension detached but still refreshes the buttons.
			_MapWindow = null;

			if (oMapWnd != null && oMapWnd.Workspace != null)
			{
				_MapWindow = oMapWnd;
				base.AttachWindow(oMapWnd);
			}

			UpdateInterface();
		}

		/// <summary>
		/// Desconecta la extensión de la ventana del mapa
		/// </summary>
		public override void  DetachWindow() 
		{
			// UpdateInterface runs after clearing the window, so it only refreshes buttons and
			// returns before touching the map.
			if (_MapWindow != null)
			{
				_MapWindow = null;
				UpdateInterface();
			}

			base.DetachWindow();
		}

		public override void  ParseAttributeString(XPathNavigator oXreader) 
		{
			// Ruta del fichero de configuración.
			string sFileName = oXreader.GetAttribute("ConfigFile", string.Empty);

			// An absent attribute keeps the file already chosen; the configuration is reloaded in
			// either case.
			if (sFileName != string.Empty)
			{
				_ConfigFileName = sFileName;
			}

			LoadConfig(_ConfigFileName);
			
			base.ParseAttributeString(oXreader);
		}

		public override void  WriteAttributeString(XmlTextWriter oXwriter) 
		{
			// "Persistencia" de la extensión.

			if (_ConfigFileName != "")
			{
				oXwriter.WriteAttributeString("ConfigFile", _ConfigFileName);
			}

			base.WriteAttributeString(oXwriter);
		}

		/// <summary>
		/// Carga la configuración que se encuentra serializada en un XML
		/// </summary>
		/// <param name="sXmlFilePath"></param>
		private void LoadConfig(string sXmlFilePath) 
		{
			ToolStripItem oToolStripItem;
			string sXPath;
			
			// Reseteamos el diccionario que almacena la configuración
			_LayersConfig = new Hashtable();
			
			// Limpiar la relación "boton - capa"
			_LayersButtons = new ArrayList();

			// Eliminamos los botones creados por el fichero de configuración anterior y los almacenamos en un array para borrarlos luego.
			foreach (ToolStripItem oToolStripButton in this.tsToolStrip.Items) 
			{
				if (oToolStripButton.Tag != null)
				{
					_LayersButtons.Add(oToolStripButton);
				}
			}

			foreach (ToolStripItem oToolStripButton in _LayersButtons)
			{
				// Borramos los botones del toolbar
				this.tsToolStrip.Items.Remove(oToolStripButton);
			}

			// Reseteamos el array de los botones para las capas
			_LayersButtons = new ArrayList();

			// Leemos el fichero de configuración
			if (sXmlFilePath != "")
			{
				// Parsear XML
				try 
				{
					XmlDocument oXmlDoc = new XmlDocument();
					using (XmlTextReader oTextReader = new XmlTextReader(sXmlFilePath))
					{
						// A null resolver stops the reader from fetching external DTDs or entities
						// named in the file.
						oTextReader.XmlResolver = null;
						
						oXmlDoc.Load(oTextReader);
					}

					// Layers lacking a name or description are ignored; buttons and separators are
					// added in document order.
					sXPath = "/Configuration/Layers/Layer[@name and @description]|/Configuration/Layers/Separator";
					
					XmlNodeList oXmlNodeList = oXmlDoc.DocumentElement.SelectNodes(sXPath);
					
					foreach (XmlNode oXmlNode in oXmlNodeList)
					{
						if (oXmlNode.Name == "Layer")
						{
							// Leemos el nombre y la descripción de capa
							FeatureLayer oNewFeatureLayer = new FeatureLayer();
							oNewFeatureLayer.Name        = oXmlNode.Attributes["name"].Value;
							oNewFeatureLayer.Description = oXmlNode.Attributes["description"].Value;

							// Leemos los elementos que componen cada capa
							foreach (XmlNode oXmlChildNode in oXmlNode.ChildNodes)
							{
								if (oXmlChildNode.Name == "Feature")
								{
									// Obtenemos el código del elemento
									int iFeature = Convert.ToInt32(oXmlChildNode.Attributes["val"].Value);
									
									// A code repeated within one layer throws on Add and aborts
									// the rest of the file.
									oNewFeatureLayer.SingleFeatures.Add(iFeature, iFeature);
								}
								else if (oXmlChildNode.Name == "FeatureRange")
								{
									// Obtenemos el rango de códigos del elemento
									FeatureRange oNewFeatureRange = new FeatureRange();
									// Min and Max are taken as written; a range with Min above Max
									// never matches.
									oNewFeatureRange.Min = Convert.ToInt32(oXmlChildNode.Attributes["min"].Value);
									oNewFeatureRange.Max = Convert.ToInt32(oXmlChildNode.Attributes["max"].Value);

									oNewFeatureLayer.RangeFeatures.Add(oNewFeatureRange);
								}
							}

							// Añadimos la capa al diccionario de configuración, el cual será utilizado posteriormente para gestionar todas las capas
							_LayersConfig.Add(oNewFeatureLayer.Name, oNewFeatureLayer);

							// Insertamos el botón correspondiente a esta capa
							ToolStripButton tsbLayerButton = new ToolStripButton();

							// Establecemos el color de fondo 
							XmlAttribute oXmlAtt = oXmlNode.Attributes["bgcolor"];

							if (oXmlAtt != null)
							{
								// An unknown color name gives a color with all components zero,
								// not an error.
								Color oColor = Color.FromName(oXmlAtt.Value.ToString());
								tsbLayerButton.BackColor = oColor;
							}
							
							// Establecemos el color del texto
							oXmlAtt = oXmlNode.Attributes["fgcolor"];

							if (oXmlAtt != null)
							{
								Color oColor = Color.FromName(oXmlAtt.Value.ToString());
								tsbLayerButton.ForeColor = oColor;
							}

							// Establecemos el estilo del texto
							oXmlAtt = oXmlNode.Attributes["bold"];
							
							if (oXmlAtt != null && oXmlAtt.Value == "true")
							{
								tsbLayerButton.Font = new Font("Arial Narrow", 8.0F, FontStyle.Bold);
							}
							else
							{
								tsbLayerButton.Font = new Font("Arial Narrow", 8.0F);
							}

							tsbLayerButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
							tsbLayerButton.CheckOnClick = true;
							tsbLayerButton.Name = oNewFeatureLayer.Name;
							tsbLayerButton.Text = oNewFeatureLayer.Name;
							tsbLayerButton.ToolTipText = oNewFeatureLayer.Description;
							// The tag both marks the button for removal on reload and links it to
							// its layer for clicks and refreshes.
							tsbLayerButton.Tag = oNewFeatureLayer; // Su marca será la propia capa
							tsbLayerButton.Click += new EventHandler(LayerButtons_Click);
							this.tsToolStrip.Items.Add(tsbLayerButton);
							
							// Mantenemos la relación botones capas
							// Relacionamos el botón de la capa con la capa
							_LayersButtons.Add(tsbLayerButton);
						}
						else // oXmlNode.Name == "Separator"
						{
							// Insertamos un separador
							ToolStripSeparator oNewToolStripSeparator = new ToolStripSeparator();
							oNewToolStripSeparator.Tag = "sep";
							this.tsToolStrip.Items.Add(oNewToolStripSeparator);
						}
					}
				}
				catch (Exception oExc)
				{
					// Loading stops at the first error; the layers already added stay in use.
					System.Windows.Forms.MessageBox.Show(oExc.Message, "DalmeVik: error XML configuración", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			// Si no se ha cargado ninguna capa, avisamos cambiando la leyenda
			if (_LayersButtons.Count == 0)
			{
				oToolStripItem = new ToolStripLabel();
				oToolStripItem.Text = ResourceHelper.GetString("NoLayersLabelText");
				oToolStripItem.Tag =  "lbl";
				this.tsToolStrip.Items.Add(oToolStripItem); 
			}
		}

		/// <summary>
		/// Actualiza las capas visibles
		/// </summary>
		private void UpdateLayersFeatures() 
		{
			// Si no tenemos ventana definida no podemos realizar ninguna acción
			if (_MapWindow == null || _MapWindow.Workspace == null)
			{
				return;
			}

			// El selector de capas realiza su filtrado sobre los elementos de tipo cMapFeature y solo sobre los modelos de mapa de tipo c3dFeatureFile.

			// Mapa con todos sus modelos y elementos
			foreach (c3dObject oObject in _MapWindow.Workspace.Objects)
			{
				// Only feature files are filtered; other workspace objects are left as they are.
				c3dFeatureFile oFeatureFile = oObject as c3dFeatureFile;

				// Modelos de mapa
				if (oFeatureFile != null)
				{
					// Elementos del modelo gestionados por el selector de capas
					foreach (cMapFeature oMapFeature in oFeatureFile.GetLoadedFeatures())
					{
						FeatureLayer oLayer = GetLayerWithFeature(oMapFeature);

						// Features whose code belongs to no configured layer keep their current
						// visibility.
						if (oLayer != null)
						{
							// Vistas que forman parte del elemento
							foreach (cMapFeatureView oMapFeatureView in oMapFeature.Views)
							{
								oMapFeatureView.SetEnabled(oLayer.Selected);
							}
						}
					}
				}
			}

			// The legend is refreshed before the branches are walked, so expansion follows the new
			// enabled state of the views.
			if (_MapWindow != null && _MapWindow.Legend != null)
			{
				_MapWindow.Legend.Refresh();

				foreach (TreeNode ind in  _MapWindow.Legend.TreeView.Nodes)
				{
					// Refresco de las ramas de la leyenda, controlando la activación y desactivación de nodos.
					ExpandActiveBranches(ind);
				}
			}

			_MapWindow.Refresh();
		}


		/// <summary>
		/// Expande las vistas de cada elemento (colapsa en caso contrario).
		/// </summary>
		/// <param name="tnNode">Nodo de la leyenda.</param>
		/// <returns>Cierto si es necesario expandir el nodo (debe expandirse).</returns>
		private bool ExpandActiveBranches(TreeNode tnNode)
		{
			bool bResult = false;

			//Comprueba si los nodos hijos están habilitados.
			foreach (TreeNode oNode in tnNode.Nodes)
			{
				// A feature node counts as active when any of its views is enabled; other nodes
				// are judged by their children.
				if (oNode.Tag is cMapFeature)
				{
					foreach (cMapFeatureView oView in ((cMapFeature)oNode.Tag).Views)
					{
						if (oView.GetEnabled())
						{
							bResult = true;
							break;
						}
					}
				}
				else
				{
					// Llamada recursiva para los nodos hijos
					if (ExpandActiveBranches(oNode))
					{
						bResult = true;
					}
				}
			}
            
			//Si existe al menos un nodo activo se activan todos los niveles superiores
			if (bResult)
			{
				// An active child expands every ancestor as the recursion unwinds and enables each
				// ancestor's object.
				tnNode.Expand();

				// Habilita el objeto asociado al nodo.
				if (tnNode.Tag is c3dObject)
				{
					((c3dObject)tnNode.Tag).SetEnabled(true);
				}			
			}
			else
			{            
				tnNode.Collapse();
			}

			return bResult;
		}

		/// <summary>
		/// Obtiene el primer nodo perteneciente a un elemento (cMapFeature) de una rama del visor de contenidos.
		/// </summary>
		/// <param name="tnNode">Nodo de la leyenda.</param>
		/// <returns>Nodo correspondiente al primer elemento.</returns>
		private TreeNode GetFirstFeatureNode(TreeNode tnNode)
		{
			TreeNode result = null;

			foreach (TreeNode oNode in tnNode.Nodes)
			{
				if (oNode.Tag is cMapFeature)
				{
					result = oNode;
					break;
				}
				else
				{
					result = GetFirstFeatureNode(oNode);
					if (result != null)
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Determina si un valor corresponde con un número o no
		/// </summary>
		/// <param name="oValue"></param>
		/// <returns></returns>
		internal static bool IsNumeric(object oValue)
		{
			double iValue;
			// Accepts any number style with invariant culture, so "1,000.5" counts as numeric
			// regardless of the UI language.
			return double.TryParse(Convert.ToString(oValue), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out iValue);	
		}

		/// <summary>
		/// Actualiza la interfaz del usuario
		/// </summary>
		private void UpdateInterface() 
		{
			// Actualizamos los botones de las capas
			foreach (ToolStripButton oToolStripLayerButton in _LayersButtons)
			{
				// A disabled button keeps its last checked state, because Checked is only updated
				// while the layer exists.
				if (((FeatureLayer)oToolStripLayerButton.Tag).Existing)
				{
					oToolStripLayerButton.Enabled = true;
					oToolStripLayerButton.Checked = ((FeatureLayer)oToolStripLayerButton.Tag).Selected;
				}
				else
				{
					oToolStripLayerButton.Enabled = false;
				}
			}

			// Actualizamos las capas en el mapa
			UpdateLayersFeatures();
		}

		/// <summary>
		/// Obtiene la capa a la que pertenece un elemento
		/// </summary>
		/// <param name="oFeature"></param>
		/// <returns></returns>
		private FeatureLayer GetLayerWithFeature(cMapFeature oFeature)
		{
			return GetLayerWithFeature(oFeature.Id);
		}

		/// <summary>
		/// Obtiene la capa que corresponde a un código de elemento
		/// </summary>
		/// <param name="iFeature"></param>
		/// <returns></returns>
		private FeatureLayer GetLayerWithFeature(int iFeature)
		{
			// La busca la capa que tiene el código, si hay más de una, preferiblemente se quedará con la que esté activa
			FeatureLayer oFeatureLayer = null;

			foreach (FeatureLayer oFeatureLayerIt in _LayersConfig.Values)
			{
				if (oFeatureLayerIt.HasFeature(iFeature))
				{
					// Si encontramos en la capa activa nos quedamos con ella e interrumpimos la búsqueda
					oFeatureLayer = oFeatureLayerIt;

					if (oFeatureLayerIt.Selected)
					{
						break;
					}
				}	
			}

			return oFeatureLayer;
		}

		/// <summary>
		/// Intérprete de eventos
		/// </summary>
		private void tsConfig_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog oOpenFileDlg = new OpenFileDialog();
			// Closing the dialog with Cancel leaves FileName empty, so the current configuration
			// is kept.
			oOpenFileDlg.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + "Extensions\\DalmeVik";
			oOpenFileDlg.Title = ResourceHelper.GetString("ConfigFile.DialogTitle");
			oOpenFileDlg.Filter = ResourceHelper.GetString("ConfigFile.DialogFilter") + " (*.xml)|*.xml";
			oOpenFileDlg.ShowDialog();
			
			if (oOpenFileDlg.FileName != null && oOpenFileDlg.FileName != "")
			{
				// Cargar el fichero de configuración
				_ConfigFileName = oOpenFileDlg.FileName;
				LoadConfig(_ConfigFileName);
			}
		}

		private void tsbAllOn_Click(object sender, System.EventArgs e)
		{
			// Activa todos los elementos
			foreach (FeatureLayer oFeature in _LayersConfig.Values)
			{
				oFeature.Selected = true;
			}

			UpdateInterface();
		}
		
		private void tsbAllOff_Click(object sender, System.EventArgs e)
		{
			// Desactiva todos los elementos
			foreach (FeatureLayer oFeature in _LayersConfig.Values)
			{
				oFeature.Selected = false;
			}

			UpdateInterface();
		}

		private void LayerButtons_Click(object sender, System.EventArgs e)
		{
			ToolStripButton oToolStripButton = sender as ToolStripButton;

			// No especificamos el tipo del botón porque la intención es que cualquiera de sus derivados sean tratados del mismo modo
			if (oToolStripButton != null)
			{
				FeatureLayer oFeatureLayer = oToolStripButton.Tag as FeatureLayer;
				
				if (oFeatureLayer != null)
				{
					// CheckOnClick has already toggled Checked before Click is raised, so it holds
					// the new state.
					oFeatureLayer.Selected = oToolStripButton.Checked;
					UpdateInterface();
				}
			}
		}

		#region Clases y estructuras internas

		/// <summary>
		/// Clase que define una capa de elementos asociada a un botón y según su estado hace visibles todos aquellos que le pertenecen
		/// </summary>
		protected class FeatureLayer 
		{
			public string Name;
			public string Description;
			public bool   Selected;
			
			// Códigos que pertenecen a esta capa (simples)
			public Hashtable SingleFeatures = new Hashtable();

			// Rango de códigos que pertenecen a esta capa
			public ArrayList RangeFeatures = new ArrayList();

			// Si existen elementos dentro de esta capa
			public bool Existing = true;

			/// <summary>
			/// A feature belongs to the layer if its code is listed singly or falls in any
			/// inclusive range; for example range 100–199 includes 100 and 199.
			/// </summary>
			public bool HasFeature(int iFeature) 
			{
				// Primero la búsqueda simple de códigos
				if (SingleFeatures.ContainsKey(iFeature))
				{
					return true;
				}

				// Luego la búsqueda por rango, un poco más pesada si la lista es muy grande.
				foreach (FeatureRange oFeatureRange in RangeFeatures)
				{
					if (iFeature >= oFeatureRange.Min && iFeature <= oFeatureRange.Max)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Estructura que define un rango de códigos de elementos definido por su mínimo y su máximo
		/// </summary>
		protected struct FeatureRange 
		{
			public int Min;
			public int Max;
		}

		#endregion
	}
}
