using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Descripción breve de cBufferFilter.
	/// </summary>
	public sealed class cBufferFilter : IMapExtension
	{
    private System.Windows.Forms.ToolTip oToolTip;
    private System.Windows.Forms.ImageList oImageList;
    private System.Windows.Forms.ToolBar tlbToolBar;
    private System.Windows.Forms.ToolBarButton tbSeparator0;
    private System.Windows.Forms.ToolBarButton tbDigitPNT;
    private System.Windows.Forms.ToolBarButton tbDigitLNS;
    private System.Windows.Forms.ToolBarButton tbDigitPOL;
    private System.Windows.Forms.ToolBarButton tbEraseSEL;
    private System.Windows.Forms.ToolBarButton tbEraseALL;
    private System.Windows.Forms.ToolBarButton tbMakeDIGB;
    private System.Windows.Forms.ToolBarButton tbMakeDIGH;
    private System.Windows.Forms.ToolBarButton tbMakeSELB;
    private System.Windows.Forms.ToolBarButton tbMakeSELH;
    private System.Windows.Forms.ToolBarButton tbDoSelect;
    private System.Windows.Forms.ToolBarButton tbSeparator1;
    private System.Windows.Forms.Label lblCaption0;
    private System.Windows.Forms.TextBox txtDistance;
    private System.Windows.Forms.Label lblCaption1;
    private System.Windows.Forms.NumericUpDown txtNumRings;
    private System.Windows.Forms.ToolBarButton tbDigitDST;
    private System.Windows.Forms.ToolBarButton tbEraseBFF;
    private System.Windows.Forms.ToolBarButton tbSaveBFF;
    private System.ComponentModel.IContainer components;

		/// <summary>
		/// These tool IDs are allocated once for the type and shared by every instance. OnMouseDown
		/// compares them with the window's UserTool to decide what a click does.
		/// </summary>
		private static eUserToolTypes m_eToolID_MyDigitPNT = cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes m_eToolID_MyDigitLNS = cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes m_eToolID_MyDigitPOL = cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes m_eToolID_MyEraseSEL = cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes m_eToolID_MyDigitDST = cMapWndCtrl.MakeUserToolID();
		
		private class _cCfgBuffer
			{ // Constructores
				public _cCfgBuffer () {}
				// Propiedades
				public cElements SelectedElements = new cElements();
				public cElements DigitateElements = new cElements();
				public cElements BufferedElements = new cElements();
			}
		
		internal cMapWndCtrl m_oMapWND = null;  // Ventana del mapa (editada o no)
		private IMapApplication m_oApplication = null; // Aplicación actual
		// Si en algún momento se quiere limpiar un mapa hay que llamar a su función dispose
		// y se ha detectado que se limpia el objeto y luego se vuelve a pedir la referencia
		// esta clase pide algo que no existe y el programa cae.
		/// <summary>
		/// Unicade datos asociada a cada mapa que se pide.
		/// </summary>
		private readonly Hashtable m_hCfgBuffers = new Hashtable();

		public cBufferFilter()
		{
      // Inicializar el recurso local
      ResourceHelper.InitResourceHelper(GetType().Namespace);

      //
      // Necesario para admitir el Diseñador de Windows Forms
      //
      InitializeComponent();
		}


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region ***************** CODIGO GENERADO POR EL DISEÑADOR DE WINDOWS FORMS *****************
    /// <summary>
    /// Load the control's resources.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cBufferFilter));
      this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.txtDistance = new System.Windows.Forms.TextBox();
      this.txtNumRings = new System.Windows.Forms.NumericUpDown();
      this.oImageList = new System.Windows.Forms.ImageList(this.components);
      this.tlbToolBar = new System.Windows.Forms.ToolBar();
      this.tbDigitPNT = new System.Windows.Forms.ToolBarButton();
      this.tbDigitLNS = new System.Windows.Forms.ToolBarButton();
      this.tbDigitPOL = new System.Windows.Forms.ToolBarButton();
      this.tbEraseSEL = new System.Windows.Forms.ToolBarButton();
      this.tbEraseALL = new System.Windows.Forms.ToolBarButton();
      this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
      this.tbMakeDIGB = new System.Windows.Forms.ToolBarButton();
      this.tbMakeDIGH = new System.Windows.Forms.ToolBarButton();
      this.tbMakeSELB = new System.Windows.Forms.ToolBarButton();
      this.tbMakeSELH = new System.Windows.Forms.ToolBarButton();
      this.tbEraseBFF = new System.Windows.Forms.ToolBarButton();
      this.tbSaveBFF = new System.Windows.Forms.ToolBarButton();
      this.tbDoSelect = new System.Windows.Forms.ToolBarButton();
      this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
      this.tbDigitDST = new System.Windows.Forms.ToolBarButton();
      this.lblCaption0 = new System.Windows.Forms.Label();
      this.lblCaption1 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.txtNumRings)).BeginInit();
      this.SuspendLayout();
      // 
      // txtDistance
      // 
      this.txtDistance.Location = new System.Drawing.Point(408, 3);
      this.txtDistance.Name = "txtDistance";
      this.txtDistance.Size = new System.Drawing.Size(80, 20);
      this.txtDistance.TabIndex = 0;
      this.txtDistance.Text = "100.00";
      this.oToolTip.SetToolTip(this.txtDistance, "Distancia de generación del buffer");
      // 
      // txtNumRings
      // 
      this.txtNumRings.Location = new System.Drawing.Point(552, 3);
      this.txtNumRings.Maximum = new System.Decimal(new int[] {
                                                                20,
                                                                0,
                                                                0,
                                                                0});
      this.txtNumRings.Minimum = new System.Decimal(new int[] {
                                                                1,
                                                                0,
                                                                0,
                                                                0});
      this.txtNumRings.Name = "txtNumRings";
      this.txtNumRings.Size = new System.Drawing.Size(40, 20);
      this.txtNumRings.TabIndex = 1;
      this.oToolTip.SetToolTip(this.txtNumRings, "Número de anillos del buffer a generar");
      this.txtNumRings.Value = new System.Decimal(new int[] {
                                                              1,
                                                              0,
                                                              0,
                                                              0});
      // 
      // oImageList
      // 
      this.oImageList.ImageSize = new System.Drawing.Size(18, 18);
      this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
      this.oImageList.TransparentColor = System.Drawing.Color.Silver;
      // 
      // tlbToolBar
      // 
      this.tlbToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
      this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                  this.tbDigitPNT,
                                                                                  this.tbDigitLNS,
                                                                                  this.tbDigitPOL,
                                                                                  this.tbEraseSEL,
                                                                                  this.tbEraseALL,
                                                                                  this.tbSeparator0,
                                                                                  this.tbMakeDIGB,
                                                                                  this.tbMakeDIGH,
                                                                                  this.tbMakeSELB,
                                                                                  this.tbMakeSELH,
                                                                                  this.tbEraseBFF,
                                                                                  this.tbSaveBFF,
                                                                                  this.tbDoSelect,
                                                                                  this.tbSeparator1,
                                                                                  this.tbDigitDST});
      this.tlbToolBar.ButtonSize = new System.Drawing.Size(25, 24);
      this.tlbToolBar.Divider = false;
      this.tlbToolBar.DropDownArrows = true;
      this.tlbToolBar.Enabled = false;
      this.tlbToolBar.ImageList = this.oImageList;
      this.tlbToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.tlbToolBar.Location = new System.Drawing.Point(0, 0);
      this.tlbToolBar.Name = "tlbToolBar";
      this.tlbToolBar.ShowToolTips = true;
      this.tlbToolBar.Size = new System.Drawing.Size(616, 28);
      this.tlbToolBar.TabIndex = 2;
      this.tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolBar_ButtonClick);
      // 
      // tbDigitPNT
      // 
      this.tbDigitPNT.ImageIndex = 0;
      this.tbDigitPNT.Tag = "tbDigitPNT";
      this.tbDigitPNT.ToolTipText = "Añadir punto al conjunto generador de buffers";
      // 
      // tbDigitLNS
      // 
      this.tbDigitLNS.ImageIndex = 1;
      this.tbDigitLNS.Tag = "tbDigitLNS";
      this.tbDigitLNS.ToolTipText = "Añadir línea al conjunto generador de buffers";
      // 
      // tbDigitPOL
      // 
      this.tbDigitPOL.ImageIndex = 2;
      this.tbDigitPOL.Tag = "tbDigitPOL";
      this.tbDigitPOL.ToolTipText = "Añadir recinto al conjunto generador de buffers";
      // 
      // tbEraseSEL
      // 
      this.tbEraseSEL.Enabled = false;
      this.tbEraseSEL.ImageIndex = 3;
      this.tbEraseSEL.Tag = "tbEraseSEL";
      this.tbEraseSEL.ToolTipText = "Quitar el elemento seleccionado del conjunto";
      // 
      // tbEraseALL
      // 
      this.tbEraseALL.Enabled = false;
      this.tbEraseALL.ImageIndex = 4;
      this.tbEraseALL.Tag = "tbEraseALL";
      this.tbEraseALL.ToolTipText = "Quitar todos los elementos del conjunto";
      // 
      // tbSeparator0
      // 
      this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      this.tbSeparator0.Tag = "tbSeparator0";
      // 
      // tbMakeDIGB
      // 
      this.tbMakeDIGB.Enabled = false;
      this.tbMakeDIGB.ImageIndex = 6;
      this.tbMakeDIGB.Tag = "tbMakeDIGB";
      this.tbMakeDIGB.ToolTipText = "Crear buffer a partir del conjunto de elementos digitalizados";
      // 
      // tbMakeDIGH
      // 
      this.tbMakeDIGH.Enabled = false;
      this.tbMakeDIGH.ImageIndex = 9;
      this.tbMakeDIGH.Tag = "tbMakeDIGH";
      this.tbMakeDIGH.ToolTipText = "Crear ConvexHull a partir del conjunto de elementos digitalizados";
      // 
      // tbMakeSELB
      // 
      this.tbMakeSELB.Enabled = false;
      this.tbMakeSELB.ImageIndex = 7;
      this.tbMakeSELB.Tag = "tbMakeSELB";
      this.tbMakeSELB.ToolTipText = "Crear buffer a partir de los elementos seleccionados en la aplicación";
      // 
      // tbMakeSELH
      // 
      this.tbMakeSELH.Enabled = false;
      this.tbMakeSELH.ImageIndex = 10;
      this.tbMakeSELH.Tag = "tbMakeSELH";
      this.tbMakeSELH.ToolTipText = "Crear ConvexHull a partir de los elementos seleccionados en la aplicación";
      // 
      // tbEraseBFF
      // 
      this.tbEraseBFF.Enabled = false;
      this.tbEraseBFF.ImageIndex = 4;
      this.tbEraseBFF.Tag = "tbEraseBFF";
      this.tbEraseBFF.ToolTipText = "Quitar los buffer ya generados";
      // 
      // tbSaveBFF
      // 
      this.tbSaveBFF.Enabled = false;
      this.tbSaveBFF.ImageIndex = 11;
      this.tbSaveBFF.Tag = "tbSaveBFF";
      this.tbSaveBFF.ToolTipText = "Salvaguardar los buffer generados a fichero CAD/GIS...";
      // 
      // tbDoSelect
      // 
      this.tbDoSelect.Enabled = false;
      this.tbDoSelect.ImageIndex = 8;
      this.tbDoSelect.Tag = "tbDoSelect";
      this.tbDoSelect.ToolTipText = "Seleccionar elementos del objeto actual a partir de los buffers ya generados";
      // 
      // tbSeparator1
      // 
      this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      this.tbSeparator1.Tag = "tbSeparator1";
      // 
      // tbDigitDST
      // 
      this.tbDigitDST.ImageIndex = 5;
      this.tbDigitDST.Tag = "tbDigitDST";
      this.tbDigitDST.ToolTipText = "Digitalizar distancia del buffer";
      // 
      // lblCaption0
      // 
      this.lblCaption0.Location = new System.Drawing.Point(348, 7);
      this.lblCaption0.Name = "lblCaption0";
      this.lblCaption0.Size = new System.Drawing.Size(60, 16);
      this.lblCaption0.TabIndex = 3;
      this.lblCaption0.Text = "Distancia:";
      // 
      // lblCaption1
      // 
      this.lblCaption1.Location = new System.Drawing.Point(496, 7);
      this.lblCaption1.Name = "lblCaption1";
      this.lblCaption1.Size = new System.Drawing.Size(60, 16);
      this.lblCaption1.TabIndex = 5;
      this.lblCaption1.Text = "Nº anillos:";
      // 
      // cBufferFilter
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(616, 27);
      this.ContainsToolbar = true;
      this.Controls.Add(this.txtNumRings);
      this.Controls.Add(this.lblCaption1);
      this.Controls.Add(this.txtDistance);
      this.Controls.Add(this.lblCaption0);
      this.Controls.Add(this.tlbToolBar);
      this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.DockRight | LORVETEC.Controls.WinFormsUI.DockAreas.DockTop | LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom;
      this.MinimumSize = new System.Drawing.Size(50, 50);
      this.Name = "cBufferFilter";
      this.Text = " Generación de buffers geométricos";
      ((System.ComponentModel.ISupportInitialize)(this.txtNumRings)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

		/// <summary>
		/// Gestión de los botones de la barra de herramientas de buffers.
		/// </summary>
    private void tlbToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
			// Cuando estamos diseñando no ejecutar...
			if (this.DesignMode || m_oMapWND == null || m_oMapWND.Workspace == null) return;
			
			// The drawing and erasing buttons only change UserTool. The work happens in
			// OnMouseDown, and the pushed state is set in OnChangeUserTool.
			if (e.Button.Equals(tbDigitPNT))
			{ // Digitalización de puntos...
				m_oMapWND.UserTool = m_eToolID_MyDigitPNT;
			}
			else if (e.Button.Equals(tbDigitLNS))
			{ // Digitalización de líneas...
				m_oMapWND.UserTool = m_eToolID_MyDigitLNS;
			}
			else if (e.Button.Equals(tbDigitPOL))
			{ // Digitalización de polígonos...
				m_oMapWND.UserTool = m_eToolID_MyDigitPOL;
			}
			else if (e.Button.Equals(tbDigitDST))
			{ // Digitalización de distancias...
				m_oMapWND.UserTool = m_eToolID_MyDigitDST;
			}
			else if (e.Button.Equals(tbEraseSEL))
			{ // Borrado del elemento al que se apunte...
				m_oMapWND.UserTool = m_eToolID_MyEraseSEL;
			}
			else if (e.Button.Equals(tbEraseALL))
			{ // Borrado de todos los elementos digitalizados...
				// Only the digitized set is cleared. The selection set and any generated buffers
				// stay as they are.
				CurrentBuffer.DigitateElements.Clear();
				UpdateInterface();
				m_oMapWND.Invalidate();
			}
			else if (e.Button.Equals(tbEraseBFF))
			{ // Borrador de buffers resultantes...
				CurrentBuffer.BufferedElements.Clear();
				UpdateInterface();
				m_oMapWND.Invalidate();
			}
			else if (e.Button.Equals(tbSaveBFF))
			{ // Salvaguarda de buffers resultantes...
				_cCfgBuffer oCfgBuffer = CurrentBuffer;
				if (oCfgBuffer != null && oCfgBuffer.BufferedElements.Count > 0)
				{ // ..lo hay, salvar...
					try 
					{ // Preparar el fichero...
						// Only a c3dFeatureFile can supply a source name. With no open feature
						// file, an empty source name goes to the connection factory.
						c3dFeatureFile oFeaFile = (m_oMapWND.ActiveObject == null || !ClassHelper.IsDerivedOfType(m_oMapWND.ActiveObject, typeof(c3dFeatureFile)) ? null : m_oMapWND.ActiveObject as c3dFeatureFile);
						string sCloseGisSrc = (oFeaFile == null || !oFeaFile.IsOpen() ? string.Empty : oFeaFile.GetGisFile().SourceName);
						string sTempGisSrc; IGisRecordset oCloseGisSet; Hashtable hAdditionals;
						// When no connection can be prepared, nothing is written and no message is
						// shown.
						if (!cGisFile.GetConnectionFactory(sCloseGisSrc, null, null, true, out sTempGisSrc /* Guardar aquí el nombre temporal del fichero */, out oCloseGisSet, out hAdditionals))
							return; // Si es null la plantilla no se han podido salvar coordenadas...
						
						// Grabar el fichero...
						cGisFile oGisFile = new cGisFile();
						oGisFile.AssignTransformers(new tPoint3D.ApplyTransformEventHandler(m_oMapWND.Workspace.ApplyTransform), new tPoint3D.ApplyTransformEventHandler(m_oMapWND.Workspace.ResetTransform));
						oGisFile.Create(sTempGisSrc, new IMemRecordset(oCfgBuffer.BufferedElements, false, null), hAdditionals);
						foreach(cElement oElement in oCfgBuffer.BufferedElements)
							oGisFile.AppendElement(oElement, true);
						// The file is closed before the confirmation, so the message appears only
						// after the write has finished.
						oGisFile.Close(); oGisFile.Dispose(); oGisFile = null;
						
						// Confirmación...
						MessageBox.Show("Ok!", ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					 }
					catch(Exception e2) { MessageBox.Show(e2.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Stop); }
					finally { GC.Collect(); GC.WaitForPendingFinalizers(); }
				}
			}
			else if (e.Button.Equals(tbMakeDIGB) || e.Button.Equals(tbMakeSELB) || e.Button.Equals(tbMakeDIGH) || e.Button.Equals(tbMakeSELH))
			{ // Generación de buffers...
				PrepareProgressInterface(ResourceHelper.GetString("Buffering.PromptWorking"));
				_cCfgBuffer oCfgBuffer = CurrentBuffer;
				// The DIG buttons work on the digitized set and the SEL buttons on the application
				// selection. The H variants switch to hull mode.
				cElements oSrcElements = (e.Button.Equals(tbMakeDIGB) || e.Button.Equals(tbMakeDIGH) ? oCfgBuffer.DigitateElements : oCfgBuffer.SelectedElements);
				bool bUnionTotals = (e.Button.Equals(tbMakeDIGH) || e.Button.Equals(tbMakeSELH));
				cElements oBufResult = new cElements();
				try
				{ // Crear los buffers resultantes...
					double dBufferDistance = CurrentBufferDistance;
					// Calculo de proceso...
					int iCurrentRing = 0;
					int iNumOfRings = CurrentBufferRings;
					int iCurrentElement = 0;
					// Each ring gets one step per source element plus one step for its union. With
					// 4 elements and 3 rings this gives 4 * (3 + 1) = 16 steps.
					int iNumOfElements = oSrcElements.Count * (iNumOfRings + 1);
					for(; iCurrentRing < iNumOfRings; iCurrentRing++)
					{ // TODOS los anillos...
						cElements oBufCascade = new cElements();
						if (!bUnionTotals)
						{ // Buffers sin unión, 1 a 1 de cada digitalización o selección...
							foreach(cElement oElement in oSrcElements)
							{ // Generar el buffer cascarón correspondiente...
								// Every ring buffers the original element at the ring's own
								// distance, not the ring before it. Ring k (counting from 0)
								// therefore lies at (k + 1) times the entered distance.
								cParts oPolyBuffer = oElement.MakeBuffer(dBufferDistance, true, 20, eEndLineCapBufferStyles.Round);
								if (oPolyBuffer != null)
								{ // Añadir el elemento buffer a la cascada...
									cElement oBufElement = new cElement(oElement);
									oBufElement.Type = eGeometryTypes.Polygon;
									oBufElement.Geometry = oPolyBuffer;
									// Guardar y controlar los atributos...
									cElement_FixBufferAttributes(oBufElement, dBufferDistance);
									oBufCascade.Add(oBufElement);
								}
								// Avanzar...
								this.OnPercentDone(iCurrentElement++, iNumOfElements);
							}
						}
						else
						{ // Union Total con Casacada, generar un buffer para la primera selección y añadirla a las anteriores...
							// In hull mode the first ring is the convex hull of every source
							// vertex, and each later ring buffers that hull at a growing distance.
							// With a distance of 100 and 3 rings the results are the hull at 0, a
							// buffer at 100 and a buffer at 200.
							cElement oPolyHull = null;
							if (oBufResult.Count > 0)
							{ // Los primeros elementos son los buffers de todos los elementos que preceden, habría que generar uno...
								// oBufResult[0] is always the hull, because it is the first item
								// this branch ever adds to the result.
								cParts oPolyBuffer = oBufResult[0].MakeBuffer(dBufferDistance, true, 20, eEndLineCapBufferStyles.Round);
								if (oPolyBuffer != null)
								{ // Añadir el elemento buffer a la cascada...
									oPolyHull = new cElement(oBufResult[0]);
									oPolyHull.Type = eGeometryTypes.Polygon;
									oPolyHull.Geometry = oPolyBuffer;
									// Guardar y controlar los atributos...
									cElement_FixBufferAttributes(oPolyHull, dBufferDistance);
									// This goes straight into oBufResult and skips oBufCascade,
									// since a single buffer of the hull has nothing to be unioned
									// with.
									oBufResult.Add(oPolyHull);
								}
								// Avanzar...
								this.OnPercentDone(iCurrentElement+=oSrcElements.Count, iNumOfElements);
								// The continue below skips the distance increment at the end of
								// the loop, so this line takes its place and keeps the ring
								// distances stepping by one interval.
								dBufferDistance += CurrentBufferDistance; // A aumentar el buffer en un salto más para tapar y compensar
								continue;
							}
							else
							{ // Primera añadida de elementos (hulls), se crea con todos los elementos de golpe...
								// This lowers the distance by one interval so the hull is labelled
								// with distance 0. The increment at the end of the loop brings it
								// back to one interval for the next ring.
								dBufferDistance -= CurrentBufferDistance;
								ArrayList oAllPoints = new ArrayList();
								foreach(cElement oElement in oSrcElements)
									oAllPoints.AddRange(oElement.Geometry.pPoints);
								oPolyHull = new cElement(oSrcElements[0]);
								oPolyHull.Type = eGeometryTypes.Polygon;
								oPolyHull.Geometry = new cParts();
								oPolyHull.Geometry.Add((tPoint3D[])oAllPoints.ToArray(typeof(tPoint3D)));
								// If no hull can be built, nothing is added and oBufResult stays
								// empty, so the next ring tries the hull again.
								if ((oPolyHull.Geometry = oPolyHull.MakeConvexHull()) != null)
								{ // Guardar y controlar los atributos...
									cElement_FixBufferAttributes(oPolyHull, dBufferDistance);
									oBufCascade.Add(oPolyHull);
								}
								// Avanzar...
								this.OnPercentDone(iCurrentElement+=oSrcElements.Count, iNumOfElements);
							}
						}
					
						// The first buffer is taken out, the rest are unioned into it, and it is
						// put back at index 0. Only index 0 becomes the ring's result, so if the
						// union returns null the ring keeps just the first element's own buffer.
						if (oBufCascade.Count > 1)
						{ // Intentar unificar 1º con 2º, unificado con 3º, ...
							cElement oBase = oBufCascade[0];
							oBufCascade.RemoveAt(0);
							cParts oJoined = oBase.MakeSpatialOperation(eSpatialOperationTypes.Join, oBufCascade);
							if (oJoined != null)
							{ // Actualizar base...
								oBase.Geometry = oJoined;
							}
							// Avanzar...
							this.OnPercentDone(iCurrentElement++, iNumOfElements);
							
							// Situar...
							oBufCascade.Insert(0, oBase);
						}
						
						// Añadir el buffer cascarón del anillo como resultado del algoritmo...
						if (oBufCascade.Count > 0) 
							oBufResult.Add(oBufCascade[0]);
					
						// Incrementar la distancia de creación de buffer...
						dBufferDistance += CurrentBufferDistance;
					}
				}
				catch(Exception e3) { MessageBox.Show(e3.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Stop); }

				// Guardar los buffers resultantes...
				oCfgBuffer.BufferedElements.Clear();
				if (oBufResult.Count > 0) oCfgBuffer.BufferedElements.AddRange(oBufResult);
				
				// Repintar...
				UpdateInterface();
				m_oMapWND.Invalidate();
				ReleaseProgressInterface(ResourceHelper.GetString("Buffering.PromptFinalized"));
			}
			else if (e.Button.Equals(tbDoSelect))
			{ // Relación y selección de objetos del buffer resultado...
				cGisFile oCloseGISFile = null; // El fichero GIS a preguntar por elementos...
				if (m_oMapWND.Legend != null && m_oMapWND.Legend.SelectedFeatureFile != null)
					oCloseGISFile = m_oMapWND.Legend.SelectedFeatureFile.GetGisFile();
				if (oCloseGISFile == null && m_oMapWND.ActiveObject != null && ClassHelper.IsDerivedOfType(m_oMapWND.ActiveObject, typeof(c3dFeatureFile)))
					oCloseGISFile = (m_oMapWND.ActiveObject as c3dFeatureFile).GetGisFile();
				if (oCloseGISFile == null)
				{ // Necesario saber fichero activo...
					MessageBox.Show(ResourceHelper.GetString("Buffering.PromptUnknowFile"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
                
				PrepareProgressInterface(ResourceHelper.GetString("Buffering.PromptWorking"));
				_cCfgBuffer oCfgBuffer = CurrentBuffer;
				// The last buffered element is the outermost ring. The button is enabled only
				// while buffers exist, so the index is never negative.
				cElement oRelationTest = oCfgBuffer.BufferedElements[oCfgBuffer.BufferedElements.Count-1];
				cElements oSelectResult;
				try
				{ // Relacionar todos los elementos con el último buffer generado...
					oSelectResult = oCloseGISFile.Search(oRelationTest, eSearchingModes.Overlaps, string.Empty);
					// The search result is narrowed to the feature family active in the map
					// window, when there is one.
					if (m_oMapWND.ActiveFeature != null && oSelectResult != null && oSelectResult.Count > 0)
					{ // Filtrar los elementos a la familia que está activa en la ventana del mapa...
						oSelectResult = oSelectResult.GetElements(m_oMapWND.ActiveFeature.Id);
					}// if
					if (oSelectResult == null || oSelectResult.Count <= 0)
					{ // No hay elementos relacionados...
						// The progress interface is released here because the return skips the
						// release at the end of the branch.
						ReleaseProgressInterface(ResourceHelper.GetString("Buffering.PromptNullResults"));
						m_oApplication.FlashWarningMessagePanel(2);
						return;
					}
					// Solicitar la selección de los elementos especificados...
					m_oMapWND.DoSelectElements(oCloseGISFile.MakeRecordset(oSelectResult));
				}
				catch(Exception e4) { MessageBox.Show(e4.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Stop); }
				
				// Repintar...
				m_oMapWND.Invalidate();
				ReleaseProgressInterface(ResourceHelper.GetString("Buffering.PromptFinalized"));
			}
		}/// <summary>
		/// Función que toma en un elemento de de generación buffer y actualiza sus atributos de identificación del buffer.
		/// </summary>
		/// <param name="oElement">elemento a actualizar</param>
		/// <param name="dBufferDistance">distancia de creación del buffer</param>
		private static void cElement_FixBufferAttributes(cElement oElement, double dBufferDistance)
		{ // Buscar las propiedades relativas a estos datos...
			// Missing properties are appended in the order shape, distance, length, area. Ones
			// already present are updated in place further down.
			cProperty oPropShape = oElement.GetProperty("shape"); // Forma del elemento...
			cProperty oPropDistance = oElement.GetProperty("distance"); // Distancia de generación del buffer...
			cProperty oPropArea = oElement.GetProperty("area"); // Area del buffer...
			cProperty oPropLength = oElement.GetProperty("length"); // Longitud del buffer...
			// Añadir y/o actualizar...
			if (oPropShape == null || oPropDistance == null || oPropArea == null || oPropLength == null)
			{ // Añadir las propiedades que faltan al final del elemento (pueden perderse...)
				ArrayList oArrayList = new ArrayList();
				if (oElement.pProperties != null)
					oArrayList.AddRange(oElement.pProperties);
				if (oPropShape == null)
					oArrayList.Add(new cProperty("shape", ePropertyTypes.Integer, oElement.Type));
				if (oPropDistance == null)
					oArrayList.Add(new cProperty("distance", ePropertyTypes.Double, dBufferDistance));
				if (oPropLength == null)
					oArrayList.Add(new cProperty("length", ePropertyTypes.Double, oElement.GetPerimeter()));
				if (oPropArea == null)
					oArrayList.Add(new cProperty("area", ePropertyTypes.Double, oElement.GetArea()));
				// The properties found above are still in this new array, so the updates that
				// follow reach the stored values.
				oElement.pProperties = (cProperty[])oArrayList.ToArray(typeof(cProperty));
			}
			// Actualizar sus valores...
			if (oPropShape != null) oPropShape.Value = oElement.Type;
			if (oPropDistance != null) oPropDistance.Value = dBufferDistance;
			// Perimeter and area are read from the current geometry, so callers must set Geometry
			// before calling this.
			if (oPropLength != null) oPropLength.Value = oElement.GetPerimeter();
			if (oPropArea != null) oPropArea.Value = oElement.GetArea();
		}

		#region Propiedades GUI
		/// <summary>
		/// El número de anillos a generar de buffers.
		/// </summary>
		private int CurrentBufferRings
		{
			get { return Convert.ToInt32(this.txtNumRings.Value); }
			// txtNumRings is limited to 1 through 20. NumericUpDown throws
			// ArgumentOutOfRangeException for a value outside that range, and that includes values
			// read from a macro.
			set { this.txtNumRings.Value = Convert.ToDecimal(value);
			}
		}
		/// <summary>
		/// La distancia de generación del buffer...
		/// </summary>
		private double CurrentBufferDistance
		{
			get
			{ double dVal = ClassHelper.ToDouble(this.txtDistance.Text);
				// A value of zero or below falls back to 100.00, so buffering never runs with a
				// non-positive distance.
				return (dVal > 0 ? dVal : 100.00);
			}
			set	{
				if (value <= 0) value = 100.00;
				// The value is kept to two decimals, so a measured 57.126 is stored as "57.13",
				// and that rounded value is what later reads return.
				this.txtDistance.Text = value.ToString("##0.00", ClassHelper.EngCultureInfo);
			}
		}
		/// <summary>
		/// Información de configuración del mapa activo...
		/// </summary>
		private _cCfgBuffer CurrentBuffer
		{
			get
			{ if (this.m_oMapWND == null || this.m_oMapWND.Workspace == null) return null;
				// Buffer sets are kept per workspace, and one is created the first time a
				// workspace is asked for. There is no set, and null is returned, while no window
				// or workspace is attached.
				if (this.m_hCfgBuffers.ContainsKey(this.m_oMapWND.Workspace))
					return this.m_hCfgBuffers[this.m_oMapWND.Workspace] as _cCfgBuffer;
				// Crear una configuración...
				_cCfgBuffer oCfgBuffer = new _cCfgBuffer();
				this.m_hCfgBuffers.Add(this.m_oMapWND.Workspace, oCfgBuffer);
				return oCfgBuffer;
			}
		}
		#endregion

		/// <summary>
		/// Actualizar la interfaz según los cambios en CurrentBuffer.
		/// </summary>
		private void UpdateInterface()
		{ if (this.m_oMapWND != null)
			{ _cCfgBuffer oCfgBuffer = CurrentBuffer;
				// Actualizar datos...
				tbEraseSEL.Enabled = tbEraseALL.Enabled = tbMakeDIGB.Enabled = tbMakeDIGH.Enabled = (oCfgBuffer.DigitateElements.Count > 0);
				tbMakeSELB.Enabled = tbMakeSELH.Enabled = (oCfgBuffer.SelectedElements.Count > 0);
				tbDoSelect.Enabled = tbEraseBFF.Enabled = tbSaveBFF.Enabled = (oCfgBuffer.BufferedElements.Count > 0);
				// Corregir estado digitalización hulls...
				if (tbMakeDIGH.Enabled)
				{ int iTotalGeoPoints = 0;
					foreach(cElement oElement in oCfgBuffer.DigitateElements)
						iTotalGeoPoints += oElement.Geometry.NumPoints;
					// A hull needs more than two vertices in total. Two single points (2) leave
					// the button disabled, while one line of three vertices enables it.
					tbMakeDIGH.Enabled = (iTotalGeoPoints > 2);
				}
				// Corregir estado selección hulls...
				if (tbMakeSELH.Enabled)
				{ int iTotalGeoPoints = 0;
					foreach(cElement oElement in oCfgBuffer.SelectedElements)
						iTotalGeoPoints += oElement.Geometry.NumPoints;
					tbMakeSELH.Enabled = (iTotalGeoPoints > 2);
				}
				// Por precaución, corregir estado borrado de elementos...
				if (!tbEraseSEL.Enabled && m_oMapWND.UserTool == m_eToolID_MyEraseSEL)
					m_oMapWND.UserTool = m_eToolID_MyDigitLNS;
			}
		}
		
		/// <summary>
		/// Implementación del proceso de grabar cadena de comandos de la extensión
		/// al fichero de ARM. 
		/// Se hace uso del XmlTextWriter que permite escribir elementos XML en el
		/// fichero. Se le pregunta para cada elemento si tiene algo para escribir
		/// y se guarda.
		/// </summary>
		/// <param name="oXwriter">El fichero que se escribe</param>
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{ oXwriter.WriteAttributeString("Distance", this.CurrentBufferDistance.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("BufferRings", this.CurrentBufferRings.ToString());
			base.WriteAttributeString(oXwriter); // Se llama al padre para que escriba el Atributo "NextExtension"
		}

		/// <summary>
		/// Implementación de la lectura de elementos XML del fichero de
		/// Macros.
		/// </summary>
		/// <param name="oXreader">Objeto XPathNavigator para centrarnos en
		/// el elemento de la extensión.
		/// </param>
		public override void ParseAttributeString(XPathNavigator oXreader)
		{ string sDistance = oXreader.GetAttribute("Distance", string.Empty);
			// A missing attribute comes back as an empty string and leaves the current value
			// unchanged.
			if (sDistance.Length > 0) CurrentBufferDistance = Convert.ToDouble(sDistance, ClassHelper.EngCultureInfo);
			string sBufferRings = oXreader.GetAttribute("BufferRings", string.Empty);
			if (sBufferRings.Length > 0) CurrentBufferRings = Convert.ToInt32(sBufferRings);
			base.ParseAttributeString(oXreader);
		}
#region Gestión de integración de la extensión a la aplicación
		/// <summary>
		/// Se llama desde la aplicación cuando la extensión se añade a la aplicación.
		/// Aquí se tendría que añadir la extensión a la interfaz de la aplicación.
		/// </summary>
		public override bool Initialize(IMapApplication oApplication)
		{ this.m_oApplication = oApplication;
			// Continuar...
			return base.Initialize(oApplication);
		}//Initialize

		/// <summary>
		/// Se llama desde la aplicación cuando la extensión se elimina de la aplicación.
		/// Aquí se tendrían que eliminar los elementos de la interfaz añadidos en Initialize().
		/// </summary>
		public override void Terminate()
		{ this.m_oApplication = null;
			// Continuar...
			base.Terminate ();
		}//Terminate

		/// <summary>
		/// Se llama desde la aplicación cuando la extensión se añade a un Mapa.
		/// En este momento la extensión se añade a la ventana M_oMapWND y si no lo
		/// está ya debe añadirse al Workspace
		/// </summary>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{ this.m_oMapWND = null;
			// The window reference is cleared first, so an attach without a workspace leaves the
			// extension detached and the toolbar disabled.
			if (oMapWnd == null || oMapWnd.Workspace == null) return;
			this.m_oMapWND = oMapWnd;
			// Capturar eventos del mapa...
			m_oMapWND.MouseDown += new MouseEventHandler(this.OnMouseDown);
			// Every handler added here is removed in DetachWindow. The two lists must stay paired.
			m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
			m_oMapWND.OnSelectedElements += new cMapWndCtrl.SelectedElementsEventHandler(this.OnSelectedElements);
			m_oMapWND.OnSearchedElements += new cMapWndCtrl.SearchedElementsEventHandler(this.OnSearchedElements);
			// Capturar eventos workspace...
			m_oMapWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
			// Habilitar...
			this.tlbToolBar.Enabled = true;
			this.UpdateInterface();
			// Continuar...
			base.AttachWindow (oMapWnd);
		}
	
		/// <summary>
		/// Se llama desde la aplicación cuando la extensión se elimina de un Mapa.
		/// En este momento la extensión se elimina de la ventana M_oMapWND y si no está
		/// en otro Workspace se debe de eliminar del Workspace
		/// </summary>
		public override void DetachWindow()
		{ if (this.m_oMapWND != null && this.m_oMapWND.Workspace != null)
			{ this.m_oMapWND.OnSearchedElements -= new cMapWndCtrl.SearchedElementsEventHandler(this.OnSearchedElements);
				this.m_oMapWND.OnSelectedElements -= new cMapWndCtrl.SelectedElementsEventHandler(this.OnSelectedElements);
				this.m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
				this.m_oMapWND.MouseDown -= new MouseEventHandler(this.OnMouseDown);
				this.m_oMapWND.Workspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
				this.m_oMapWND = null;
			}//if
			// Deshabilitar...
			this.tlbToolBar.Enabled = false;
			// Continuar...
			base.DetachWindow ();
		}
#endregion Fin de Gestión de integración de la extensión a la aplicación

		/// <summary>
		/// Función que devuelve una cadena con la descripción de la extensión.
		/// </summary>
		/// <returns></returns>
		public override string GetDescription()
		{	return ResourceHelper.GetString("Application.ExtDescription");
		}


		/// <summary>
		/// Función que devuelve una cadena con el nombre de la extensión.
		/// </summary>
		/// <returns></returns>
		public override string GetExtensionName()
		{	return ResourceHelper.GetString("Application.ExtName");
		}


		/// <summary>
		/// Función que devuelve una cadena con el nombre de la categoría del extensión.
		/// </summary>
		/// <returns></returns>
		public override string GetCategoryName()
		{	return ResourceHelper.GetString("Application.ExtCategory");
		}

		/// <summary>
		/// Preparar la interfaz de la aplicación para ejecución en progreso de procesos del sistema.
		/// </summary>
		/// <param name="sMessagePanel">Texto del mensaje del panel de mensajes...</param>
		private void PrepareProgressInterface(string sMessagePanel)
		{ base.PrepareProgressInterface(this.m_oApplication, this.m_oMapWND, sMessagePanel);
		}
		
		/// <summary>
		/// Restaurar la interfaz de la aplicación después de ejecución en progreso de procesos del sistema.
		/// </summary>
		/// <param name="sMessagePanel">Texto del mensaje del panel de mensajes...</param>
		private void ReleaseProgressInterface(string sMessagePanel)
		{ base.ReleaseProgressInterface(this.m_oApplication, this.m_oMapWND, sMessagePanel);
		}

		/// <summary>
		/// Eveto que notifica del avance de progreso de la exportación o importación...
		/// </summary>
		/// <param name="iItemDone">item procesado</param>
		/// <param name="iItemCount">total de items</param>
		private void OnPercentDone(int iItemDone, int iItemCount)
		{ int iPercent = Math.Min(100, (int)(iItemDone * 100.00 / iItemCount));
			// ¡Sólo cuando compensa, en cada click los repintados...!
			if (this.m_oApplication.ProgressPanel.Value != iPercent)
				this.m_oApplication.ProgressPanel.Value = iPercent;
		}

		/// <summary>
		/// Pintar objetos del plot de medida.
		/// </summary>
		private void OnAfterRenderWorkspace(c3dCamera oCamera)
		{ _cCfgBuffer oCfgBuffer = CurrentBuffer;
			// Nothing is drawn when there are neither digitized elements nor buffers.
			if (oCfgBuffer.DigitateElements.Count <= 0 && oCfgBuffer.BufferedElements.Count <= 0) return;
			// Marco de seleección...
			cMapSymbolPNT oMapSymbolPNT = new cMapSymbolPNT();
			cMapSymbolLNS oMapSymbolLNS = new cMapSymbolLNS();
			cMapSymbolPOL oMapSymbolPOL = new cMapSymbolPOL();
			oMapSymbolPNT.Color = oMapSymbolLNS.Color = oMapSymbolPOL.OutlineColor = 0xA500; // Orange...
			oMapSymbolPOL.Color = 0xFF00; // Green...
			oMapSymbolPNT.Width = 6;
			oMapSymbolLNS.Width = (oMapSymbolPOL.Width = 2);
			// Digitized polygons are drawn as outlines only.
			oMapSymbolPOL.Style = (byte)eSymbolPolygonStyles.NoneFill;
			foreach(cElement oElement in oCfgBuffer.DigitateElements)
			{ switch (oElement.Type)
				{ case eGeometryTypes.Point: m_oMapWND.Workspace.Render(oElement, oMapSymbolPNT); break;
					case eGeometryTypes.Line: m_oMapWND.Workspace.Render(oElement, oMapSymbolLNS); break;
					case eGeometryTypes.Polygon: m_oMapWND.Workspace.Render(oElement, oMapSymbolPOL); break;
				}
			}
			// Buffers para crear...
			oMapSymbolPOL.Style = (byte)eSymbolPolygonStyles.UpwardDiagonalFill;
			oMapSymbolPOL.Width = 6;
			foreach(cElement oElement in oCfgBuffer.BufferedElements)
			{ m_oMapWND.Workspace.Render(oElement, oMapSymbolPOL);
			}
		}

		/// <summary>
		/// Detectar los eventos de ratón pertinentes en el control...
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{ // Activar el procesado del evento...
			eUserToolTypes oUserTool = m_oMapWND.UserTool;
			// Evaluar que acción se está ejecutando sobre el plot...
			if (oUserTool == m_eToolID_MyDigitPNT)
			{ // Añadir el punto a la lista de elementos del buffer...
				tPoint3D oPoint = m_oMapWND.ToMapPoint(e.X, e.Y);
				this.CurrentBuffer.DigitateElements.Add(oPoint.ToElement());
				// Actualizar...
				this.UpdateInterface();
				m_oMapWND.Invalidate();
			}
			else if (oUserTool == m_eToolID_MyDigitLNS)
			{ // Digitalizar línea...
				cElement oElement = m_oMapWND.DrawingEngine.TrackLine(false);
				if (oElement != null)
				{ // Añadir la línea a la lista de elementos del buffer...
					this.CurrentBuffer.DigitateElements.Add(oElement);
					// Actualizar...
					this.UpdateInterface();
					m_oMapWND.Invalidate();
				}
			}
			else if (oUserTool == m_eToolID_MyDigitPOL)
			{ // Digitalizar polígono...
				cElement oElement = m_oMapWND.DrawingEngine.TrackPolygon(false);
				if (oElement != null)
				{ // Añadir la línea a la lista de elementos del buffer...
					this.CurrentBuffer.DigitateElements.Add(oElement);
					// Actualizar...
					this.UpdateInterface();
					m_oMapWND.Invalidate();
				}
			}
			else if (oUserTool == m_eToolID_MyDigitDST)
			{ // Digitalizar línea...
				cElement oElement = m_oMapWND.DrawingEngine.TrackDistance(false);
				if (oElement != null)
				{ // Fijar la distancia del buffer...
					tPoint3D[] pPoints = oElement.Geometry.pPoints;
					// The buffer distance is the length between the first two points of the
					// tracked distance.
					this.CurrentBufferDistance = tPoint3D.Length(pPoints[0], pPoints[1]);
				}
			}
			else if (oUserTool == m_eToolID_MyEraseSEL)
			{ // Seleccionar la geometría más cercana al puntero y quitarla de la lista...
				// Snapping is turned off so the raw pointer position is tested.
				tPoint3D oTestPoint = m_oMapWND.ToMapPoint(e.X, e.Y, eSnapMethodTypes.None);
				cElement oCloseElement = null;
				cElements oDigitateElements = this.CurrentBuffer.DigitateElements;
				double dDistance = double.MaxValue, dCurrentDistance;
				foreach(cElement oElement in oDigitateElements)
				{ if ((dCurrentDistance = oElement.GetMinVertexDistance(oTestPoint)) < dDistance)
					{ dDistance = dCurrentDistance;
						oCloseElement = oElement;
					}
				}
				if (oCloseElement != null)
				{ // Borrarlo de la lista...
					oDigitateElements.Remove(oCloseElement);
					// Repintar...
					this.UpdateInterface();
					m_oMapWND.Invalidate();
				}
			}
		}

		/// <summary>
		/// Cuando cambia la herramienta activa en el control...
		/// </summary>
		private void OnChangeUserTool(eUserToolTypes eUserTool)
		{ _cCfgBuffer oCfgBuffer = CurrentBuffer;
			// At most one tool button is shown pushed. A tool from elsewhere leaves them all
			// released and leaves the cursor and status text as they were.
			this.tbDigitPNT.Pushed = (eUserTool == m_eToolID_MyDigitPNT);
			this.tbDigitLNS.Pushed = (eUserTool == m_eToolID_MyDigitLNS);
			this.tbDigitPOL.Pushed = (eUserTool == m_eToolID_MyDigitPOL);
			this.tbDigitDST.Pushed = (eUserTool == m_eToolID_MyDigitDST);
			this.tbEraseSEL.Pushed = (eUserTool == m_eToolID_MyEraseSEL);
			// Corregir en función de la herramienta seleccionada...
			if (tbDigitPNT.Pushed)
			{ this.m_oMapWND.Cursor = Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Buffering.PromptDigitPNT");
			}
			else if (tbDigitLNS.Pushed)
			{ this.m_oMapWND.Cursor = Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Buffering.PromptDigitLNS");
			}
			else if (tbDigitPOL.Pushed)
			{ this.m_oMapWND.Cursor = Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Buffering.PromptDigitPOL");
			}
			else if (tbDigitDST.Pushed)
			{ this.m_oMapWND.Cursor = Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Buffering.PromptDigitDST");
			}
			else if (tbEraseSEL.Pushed)
			{ this.m_oMapWND.Cursor = Cursors.Arrow;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = false;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Buffering.PromptEraseSEL");
			}
		}

		/// <summary>
		/// Cuando se emite el evento que notifica de que se han seleccionado elementosd el objeto activo...
		/// </summary>
		private void OnSelectedElements(IMemRecordset[] pRecordsets)
		{ _cCfgBuffer oCfgBuffer = CurrentBuffer;
			// The selection set is always rebuilt from scratch, so a null argument clears it.
			// Recordsets with no records are skipped.
			oCfgBuffer.SelectedElements.Clear();
			if (pRecordsets != null)
			{ foreach(IMemRecordset oRecordset in pRecordsets)
				{ if (oRecordset.GetRecordCount() > 0)
					{ oCfgBuffer.SelectedElements.AddRange(oRecordset.GetElements());
					}
				}
			}
			UpdateInterface();
			m_oMapWND.Invalidate();
		}

		/// <summary>
		/// Cuando se emite el evento que notifica de que se han seleccionado elementosd el objeto activo...
		/// </summary>
		private void OnSearchedElements(IMemRecordset oRecordset)
		{ OnSelectedElements(oRecordset == null ? null : new IMemRecordset[] {oRecordset});
		}
	}
}
