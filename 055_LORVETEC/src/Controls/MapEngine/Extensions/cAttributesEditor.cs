/*
 * Shows the attribute values shared by the digitizer's current selection, lets the user edit them,
 * and writes the changes back to the selected elements. AttachWindow subscribes to the map
 * window's events. Each selection or search rebuilds the list through RefreshSelectionUI, which
 * also keeps a snapshot in m_pOrgProperties for IsDirty to compare against. Checking the reference
 * button switches the map to the SearchAttributes tool, so a later click copies the matching
 * attributes of the clicked element into the editor. Applying stores the previous values for undo
 * and notifies the map window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Catalog.GeoModel;


namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Cuadro de diálogo auxiliar para visualizar y editar los atributos de un elemento gráfico.
	/// </summary>
	internal class cAttributesEditor :
		LORVETEC.Controls.WinFormsUI.DockContent
	{
		private System.Windows.Forms.ImageList					oImageList;
		private System.Windows.Forms.ToolTip 					oToolTip;
		private cAttributesEditorControl m_aeAttributes;
		private System.Windows.Forms.CheckBox m_chSelectReference;
		private System.Windows.Forms.Button	m_btOk;
		private System.ComponentModel.IContainer components;

		cDigitalizer						m_oParent     = null;
		IMapApplication						m_oApplication = null;
		cMapWndCtrl							m_oMapWND     = null;
		/// <summary>
		/// Separate cProperty objects built from the list shown in the editor, in the same order
		/// and with the same length; null when nothing is selected.
		/// </summary>
		cProperty[]							m_pOrgProperties = null;

		/// <summary>
		/// Método necesario para admitir el Diseñador, no se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cAttributesEditor));
			this.m_aeAttributes = new cAttributesEditorControl();
			this.m_chSelectReference = new System.Windows.Forms.CheckBox();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_btOk = new System.Windows.Forms.Button();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// m_aeAttributes
			// 
			this.m_aeAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_aeAttributes.AutoScroll = true;
			this.m_aeAttributes.BackColor = System.Drawing.Color.White;
			this.m_aeAttributes.Location = new System.Drawing.Point(4, 4);
			this.m_aeAttributes.Name = "m_aeAttributes";
			this.m_aeAttributes.Properties = null;
			this.m_aeAttributes.Size = new System.Drawing.Size(416, 242);
			this.m_aeAttributes.TabIndex = 0;
			this.oToolTip.SetToolTip(this.m_aeAttributes, "Lista de atributos");
			// 
			// m_chSelectReference
			// 
			this.m_chSelectReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_chSelectReference.Appearance = System.Windows.Forms.Appearance.Button;
			this.m_chSelectReference.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_chSelectReference.ImageIndex = 0;
			this.m_chSelectReference.ImageList = this.oImageList;
			this.m_chSelectReference.Location = new System.Drawing.Point(230, 252);
			this.m_chSelectReference.Name = "m_chSelectReference";
			this.m_chSelectReference.Size = new System.Drawing.Size(94, 26);
			this.m_chSelectReference.TabIndex = 1;
			this.m_chSelectReference.Text = "&Seleccionar";
			this.m_chSelectReference.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.oToolTip.SetToolTip(this.m_chSelectReference, "Seleccionar un elemento gráfico del que extraer los atributos a ser tomados como " +
				"referencia");
			this.m_chSelectReference.CheckedChanged += new System.EventHandler(this.m_chSelectReference_CheckedChanged);
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = new System.Drawing.Size(18, 18);
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// m_btOk
			// 
			this.m_btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btOk.Enabled = false;
			this.m_btOk.Location = new System.Drawing.Point(330, 252);
			this.m_btOk.Name = "m_btOk";
			this.m_btOk.Size = new System.Drawing.Size(90, 26);
			this.m_btOk.TabIndex = 2;
			this.m_btOk.Text = "&Aplicar";
			this.oToolTip.SetToolTip(this.m_btOk, "Aplica los valores de los atributos definidos sobre los elementos seleccionados");
			this.m_btOk.Click += new System.EventHandler(this.m_btOk_Click);
			// 
			// cAttributesEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(424, 283);
			this.Controls.Add(this.m_btOk);
			this.Controls.Add(this.m_chSelectReference);
			this.Controls.Add(this.m_aeAttributes);
			this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom;
			this.HideOnClose = true;
			this.Name = "cAttributesEditor";
			this.Text = "Editor Atributos";
			this.ResumeLayout(false);

		}
				
		public cAttributesEditor(cDigitalizer oParent) : base()
		{
			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			this.InitializeComponent();
						
			// Must be set before RefreshOkUI, which reads the parent's selected recordset.
			m_oParent = oParent;

            m_aeAttributes.PropertyChanged += new System.EventHandler(OnPropertyChanged);
						
			RefreshOkUI();
		}

		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public bool Initialize(IMapApplication oApplication)
		{
			m_oApplication = oApplication;

			// No map window after initialization; AttachWindow has to be called to connect one.
			m_oMapWND = null;

			return true;
		}

		public void Terminate()
		{
			m_oApplication = null;
			m_oMapWND = null;
		}

		public void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// Cleared first so that passing null leaves the editor with no window.
			m_oMapWND = null;

			if(oMapWnd == null)
				return;

			m_oMapWND = oMapWnd;

			m_oMapWND.MouseDown += new MouseEventHandler(this.OnMouseDown);
			m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
			m_oMapWND.OnSelectedElements += new cMapWndCtrl.SelectedElementsEventHandler(this.OnSelectedElements);
			m_oMapWND.OnSearchedElements += new cMapWndCtrl.SearchedElementsEventHandler(this.OnSearchedElements);

			// Fills the list for whatever is already selected in the newly attached window.
			RefreshSelectionUI();
		}

		public void DetachWindow()
		{
			if(m_oMapWND != null)
			{
				// Removing with new delegate instances works because delegate equality compares
				// target and method.
				m_oMapWND.MouseDown -= new MouseEventHandler(this.OnMouseDown);
				m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
				m_oMapWND.OnSelectedElements -= new cMapWndCtrl.SelectedElementsEventHandler(this.OnSelectedElements);
				m_oMapWND.OnSearchedElements -= new cMapWndCtrl.SearchedElementsEventHandler(this.OnSearchedElements);
				
				m_oMapWND = null;
			}
		}

		public void UpdateInterface(c3dObject oObject, cMapFeature oFeature)
		{
			// Reference picking needs either a selected object or a selected feature to restrict
			// the hit test.
			m_chSelectReference.Enabled = (oObject != null || oFeature != null);		
		}

		private bool IsDirty()
		{
			if(m_pOrgProperties != null)
			{
				cProperty[]	pProperties = m_aeAttributes.Properties;
								
				// Compares by index, which assumes the editor keeps the snapshot's order. A null
				// current value (a mixed or cleared value) never counts as a change.
				for(int i=0; i<m_pOrgProperties.Length; i++)
				{
					if(pProperties[i].SafeValue != null && !pProperties[i].SafeValue.Equals(m_pOrgProperties[i].SafeValue))
						return true;
				}
			}
			
			return false;
		}
						
		private void RefreshOkUI()
		{
			IMemRecordset oRecordset = m_oParent.m_oSelRecordset;

			// Apply is enabled only when the selection's owner file is writable and at least one
			// value differs from the snapshot.
			m_btOk.Enabled = (oRecordset != null && oRecordset.OwnerFile != null && !oRecordset.OwnerFile.IsReadOnly() && IsDirty());

		}

		private void RefreshSelectionUI()
		{
			ArrayList		pProperties = new ArrayList();

			if(m_oParent != null && m_oParent.m_oSelRecordset != null && m_oParent.m_oSelRecordset.GetRecordCount() > 0)
			{
				cProperty	oProperty = null;
				int			i, c;
				IMemRecordset	oRecordset = m_oParent.m_oSelRecordset;

				// Merges the non-geometric properties of all records by name. The first record
				// carrying a name adds a copy, and a later record with a different value nulls it
				// to mark it mixed. For example, Height values 5, 5, 7 give 5 and then null. A
				// nulled value is never reset, because the test requires a non-null value.
				for(i=0, c=oRecordset.GetRecordCount(); i<c; i++)
				{
					if(oRecordset[i].pProperties != null)
					{
						foreach(cProperty pProp in oRecordset[i].pProperties)
						{
							if(!cFieldDef.IsGeometricType(pProp.Type))
							{
								oProperty = cProperty.GetProperty(pProp.Name, pProperties);
							
								if(oProperty != null && oProperty.Value != null && !object.Equals(oProperty.Value, pProp.Value))
								{
									oProperty.Value = null;
								}
								else if(oProperty == null)
								{
									pProperties.Add(new cProperty(pProp));
								}
							}
						}
					}
				}

				m_aeAttributes.Properties = (cProperty[])pProperties.ToArray(typeof(cProperty));


				m_chSelectReference.Enabled = (m_oParent.m_oSelObject != null || m_oParent.m_oSelFeature != null);

				// The snapshot is built from new cProperty objects, distinct from the ones handed
				// to the editor, so later edits in the editor don't touch it.
				m_pOrgProperties = new cProperty[pProperties.Count];

				for(i=0, c=pProperties.Count; i<c; i++)
					m_pOrgProperties[i] = new cProperty(pProperties[i] as cProperty);
			}
			else
			{
				m_aeAttributes.Properties = null;
					
				// With nothing selected, reference mode is turned off and cannot be re-entered.
				m_chSelectReference.Checked = false;
				m_chSelectReference.Enabled = false;

				m_pOrgProperties = null;
			}

			RefreshOkUI();
		}

		private void m_btOk_Click(object sender, System.EventArgs e)
		{
			if(m_oParent != null && m_oParent.m_oSelRecordset != null)
			{
				IMemRecordset	oRecordset = m_oParent.m_oSelRecordset;
				// One slot per element, filled in enumeration order through nIndex, so undo can
				// pair each element with its previous values.
				cProperty[][]	pOldValues = new cProperty[((ArrayList)oRecordset.GetElements()).Count][];
				cProperty[]		pValue = m_aeAttributes.Properties;
				int				nIndex = 0;
				bool			fGeomChanged, fFeatureChanged;
														
				foreach(cElement oElement in (ArrayList)oRecordset.GetElements())
				{
					fGeomChanged = fFeatureChanged = false;

					ArrayList	pPrevValues = new ArrayList();

					foreach(cProperty pProperty in pValue)
					{
						// Null values stay unapplied, so each element keeps its own value for
						// mixed or cleared attributes.
						if(pProperty.Value != null)
						{
							cProperty pGeomProperty = oElement.GetProperty(pProperty.Name);

							// A value is written only when the element has a property of the same
							// name and type with a different value. The old value is copied first
							// for undo.
							if(pGeomProperty != null && pGeomProperty.Type == pProperty.Type && !object.Equals(pGeomProperty.Value, pProperty.Value))
							{
								pPrevValues.Add(new cProperty(pGeomProperty));

								pGeomProperty.Value = pProperty.Value;
								fGeomChanged = true;

								// Changing the Feature property also moves the element to that
								// feature in the owner file, at most once per element.
								if(!fFeatureChanged && string.Compare(pGeomProperty.Name, "Feature") == 0)
								{
									oElement.idFeature = ClassHelper.ToInt32(pGeomProperty.Value);
									fFeatureChanged = true;
								}
							}
						}
					}

					if(fGeomChanged)
						cGisFile.ChangeGeometryState(oElement, oRecordset.OwnerFile, eGeometryStates.Properties | eGeometryStates.Edited);

					if(fFeatureChanged)
						oRecordset.OwnerFile.ChangeFeature(oElement, oElement.idFeature);

					pOldValues[nIndex++] = (cProperty[])pPrevValues.ToArray(typeof(cProperty));
				}

				// Undo/Redo

				m_oParent.AppendUndoOperation(new cAttributesChangeOperation(m_oMapWND.UserTool, ResourceHelper.GetString("Digitalizer.PromptUndoMessageATT"), oRecordset, pOldValues, pValue));

				// Sent after the undo record, so the map window sees the elements in their edited
				// state.
				m_oMapWND.DoModifyElements(oRecordset, eGeometryStates.Properties);

				m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("AttrEditor.PromptApplyed");
			}

			// Rebuilding makes the snapshot match the applied values, so Apply is disabled again
			// until a new edit.
			RefreshSelectionUI();
		}

		private void OnChangeUserTool(eUserToolTypes eUserTool)
		{
			// Any other tool unchecks the button, and unchecking does nothing in the
			// CheckedChanged handler.
			int nUserTool = (int)eUserTool;

			// Si la herramienta actual es la búsqueda de atributos, activar el botón de referencia.
			m_chSelectReference.Checked = (nUserTool == (int)eUserToolTypes.SearchAttributes);
		}

		private void OnSelectedElements(IMemRecordset[] pRecordsets)
		{
			RefreshSelectionUI();				
		}

		protected virtual void OnSearchedElements(IMemRecordset oRecordset)
		{
			RefreshSelectionUI();				
		}

		private void OnPropertyChanged(object sender, System.EventArgs e)
		{
			RefreshOkUI();
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Si la herramienta activa es la de "get_attributes", capturar el elemento que se haya selecionado y mostrar
			// los atributos asociados a este elemento.

			if(m_oMapWND != null && m_oMapWND.Workspace != null && m_oMapWND.UserTool == eUserToolTypes.SearchAttributes)
			{
				// Hit-tests only the selected feature when there is one; otherwise it tests the
				// selected object cast to c3dFeatureFile.
				IMemRecordset[] oRecordsets = (m_oParent.m_oSelFeature == null) ? m_oMapWND.SelectElements(m_oParent.m_oSelObject as c3dFeatureFile, e.X, e.Y) :
																				  m_oMapWND.SelectElements(new cMapFeature[]{ m_oParent.m_oSelFeature }, e.X, e.Y);
				cElement oElement = null;

				// Only the first element of the first recordset with hits is used, and it is
				// flashed once as feedback.
				foreach(IMemRecordset oRecordset in oRecordsets)
				{
					if(oRecordset != null && oRecordset.GetRecordCount() > 0)
					{
						oElement = oRecordset.GetElement(0);

						m_oMapWND.FlashElement(oElement, 1);

						break;
					}
				}

				if(oElement != null)
				{
					cProperty[]	pProperties = m_aeAttributes.Properties;

					// Only editor properties whose name and type match the clicked element are
					// overwritten; the rest keep their current values.
					foreach(cProperty oProperty in pProperties)
					{
						cProperty oElemProperty = oElement.GetProperty(oProperty.Name);

						if(oElemProperty != null && oElemProperty.Type == oProperty.Type)
							oProperty.Value = oElemProperty.Value;
					}

					m_aeAttributes.Properties = pProperties;

					RefreshOkUI();
				}
			}
		}

		private void m_chSelectReference_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only checking has an effect: it switches the map tool and cursor and shows the
			// prompt. Unchecking leaves the current tool alone.
			if(m_oMapWND != null && m_chSelectReference.Checked)
			{
				m_oMapWND.UserTool = eUserToolTypes.SearchAttributes;
				m_oMapWND.Cursor = Cursors.Hand;
				m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("AttrEditor.PromptSelectREF");
			}
		}
	}
}
