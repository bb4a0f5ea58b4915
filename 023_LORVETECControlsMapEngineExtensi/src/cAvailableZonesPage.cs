/*
 * Provides a property page for editing a set of map zones, each with a description, a source file
 * name and a rectangular extent. Edits go to a working set built from the reference set in the
 * constructor. A horizontal scroll bar moves between the zones in that set. The fields of the
 * outgoing zone are saved into it before the incoming zone is read into the fields. IsDirty writes
 * the fields of the open zone back into the working set and compares the two sets. UpdateData
 * copies the working set into the reference set, and Initialize shows the first zone.
 */
using LORVETEC.Data;
using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Data;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Descripción breve de cAvailableZonesPage.
    /// </summary>
    internal class cAvailableZonesPage : IPropertyPage
    {
        private System.Windows.Forms.GroupBox frmFrame;
        private System.Windows.Forms.Label lblCaption1;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblCaption2;
        private System.Windows.Forms.Button cmdSelectDocument;
        private System.Windows.Forms.ToolTip oToolTip;
        private System.Windows.Forms.TextBox txtDocument;
        private System.Windows.Forms.HScrollBar scbScrollBar;
        private System.Windows.Forms.Button cmdDelZone;
        private System.Windows.Forms.Button cmdAddZone;
        /// <summary>
        /// Shows "current of total" while zones exist, and "0" when the working set is empty.
        /// </summary>
        private System.Windows.Forms.Label lblItemCount;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblCaption3;
        /// <summary>
        /// Together with txtLanda2, holds Extent.yLow and yHigh; txtTheta1 and txtTheta2 hold
        /// Extent.xLow and xHigh.
        /// </summary>
        private System.Windows.Forms.TextBox txtLanda1;
        private System.Windows.Forms.TextBox txtTheta1;
        private System.Windows.Forms.TextBox txtTheta2;
        private System.Windows.Forms.TextBox txtLanda2;
        private System.Windows.Forms.Label lblCaption4;
        private System.Windows.Forms.Label label1;
        /// <summary> 
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// La pagina de interfaz no altera directamente el conjunto externo, para ello el
        /// conserva un conjunto temporal en el que se pueden agregar o eliminar elementos
        /// o modificarlos, y sólo se actualiza el conjunto externo cuando el usuario indica
        /// OK sobre esta página (SE ACEPTAN LOS CAMBIOS).
        /// </summary>
        protected cAvailableZones m_oRefObject;
        /// <summary>
        /// All add, delete and edit operations act on this set, addressed by m_iCurrentIX;
        /// m_oRefObject changes only in UpdateData.
        /// </summary>
        protected cAvailableZones m_oTmpObject;
        /// <summary>
        /// Zona actual de la pagina del conjunto.
        /// </summary>
        protected int m_iCurrentIX;

        public cAvailableZonesPage(cAvailableZones oRefObject)
        {
            // Runs before any handler calls ResourceHelper.GetString for titles, filters and
            // messages.
            ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
            //
            // Necesario para admitir el Diseñador de Windows Forms
            //
            InitializeComponent();
            // m_iCurrentIX keeps its default of 0, so the first zone is current until the scroll
            // bar moves.
            m_oRefObject = oRefObject; m_oTmpObject = new cAvailableZones(oRefObject);
        }
        /// <summary> 
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose releases the designer container, which owns the tooltip
            // component.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Código generado por el Diseñador de Windows Forms

        #region Code INITIALIZECOMPONENT
        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cAvailableZonesPage));
			this.frmFrame = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblCaption4 = new System.Windows.Forms.Label();
			this.txtTheta2 = new System.Windows.Forms.TextBox();
			this.txtLanda2 = new System.Windows.Forms.TextBox();
			this.txtTheta1 = new System.Windows.Forms.TextBox();
			this.txtLanda1 = new System.Windows.Forms.TextBox();
			this.lblCaption3 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.cmdSelectDocument = new System.Windows.Forms.Button();
			this.txtDocument = new System.Windows.Forms.TextBox();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdDelZone = new System.Windows.Forms.Button();
			this.cmdAddZone = new System.Windows.Forms.Button();
			this.scbScrollBar = new System.Windows.Forms.HScrollBar();
			this.lblItemCount = new System.Windows.Forms.Label();
			this.frmFrame.SuspendLayout();
			this.SuspendLayout();
			// 
			// frmFrame
			// 
			this.frmFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.frmFrame.Controls.Add(this.label1);
			this.frmFrame.Controls.Add(this.lblCaption4);
			this.frmFrame.Controls.Add(this.txtTheta2);
			this.frmFrame.Controls.Add(this.txtLanda2);
			this.frmFrame.Controls.Add(this.txtTheta1);
			this.frmFrame.Controls.Add(this.txtLanda1);
			this.frmFrame.Controls.Add(this.lblCaption3);
			this.frmFrame.Controls.Add(this.pictureBox1);
			this.frmFrame.Controls.Add(this.cmdSelectDocument);
			this.frmFrame.Controls.Add(this.txtDocument);
			this.frmFrame.Controls.Add(this.lblCaption2);
			this.frmFrame.Controls.Add(this.txtDescription);
			this.frmFrame.Controls.Add(this.lblCaption1);
			this.frmFrame.Enabled = false;
			this.frmFrame.Location = new System.Drawing.Point(8, 8);
			this.frmFrame.Name = "frmFrame";
			this.frmFrame.Size = new System.Drawing.Size(336, 200);
			this.frmFrame.TabIndex = 75;
			this.frmFrame.TabStop = false;
			this.frmFrame.Text = " Datos de Zona con mapa ";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(224, 96);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 13;
			this.label1.Text = "Phi-landa 2";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblCaption4
			// 
			this.lblCaption4.Location = new System.Drawing.Point(32, 136);
			this.lblCaption4.Name = "lblCaption4";
			this.lblCaption4.Size = new System.Drawing.Size(64, 16);
			this.lblCaption4.TabIndex = 12;
			this.lblCaption4.Text = "Phi-landa 1";
			this.lblCaption4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtTheta2
			// 
			this.txtTheta2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtTheta2.Location = new System.Drawing.Point(176, 112);
			this.txtTheta2.Name = "txtTheta2";
			this.txtTheta2.Size = new System.Drawing.Size(56, 20);
			this.txtTheta2.TabIndex = 10;
			this.txtTheta2.Text = "0";
			this.txtTheta2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.oToolTip.SetToolTip(this.txtTheta2, "Longitud final");
			this.txtTheta2.Enter += new System.EventHandler(this.txtTheta2_Enter);
			// 
			// txtLanda2
			// 
			this.txtLanda2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtLanda2.Location = new System.Drawing.Point(232, 112);
			this.txtLanda2.Name = "txtLanda2";
			this.txtLanda2.Size = new System.Drawing.Size(56, 20);
			this.txtLanda2.TabIndex = 11;
			this.txtLanda2.Text = "0";
			this.txtLanda2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.oToolTip.SetToolTip(this.txtLanda2, "Latitud final");
			this.txtLanda2.Enter += new System.EventHandler(this.txtLanda2_Enter);
			// 
			// txtTheta1
			// 
			this.txtTheta1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtTheta1.Location = new System.Drawing.Point(32, 152);
			this.txtTheta1.Name = "txtTheta1";
			this.txtTheta1.Size = new System.Drawing.Size(56, 20);
			this.txtTheta1.TabIndex = 8;
			this.txtTheta1.Text = "0";
			this.txtTheta1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.oToolTip.SetToolTip(this.txtTheta1, "Longitud inicial");
			this.txtTheta1.Enter += new System.EventHandler(this.txtTheta1_Enter);
			// 
			// txtLanda1
			// 
			this.txtLanda1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtLanda1.Location = new System.Drawing.Point(88, 152);
			this.txtLanda1.Name = "txtLanda1";
			this.txtLanda1.Size = new System.Drawing.Size(56, 20);
			this.txtLanda1.TabIndex = 9;
			this.txtLanda1.Text = "0";
			this.txtLanda1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.oToolTip.SetToolTip(this.txtLanda1, "Latitud inicial");
			this.txtLanda1.Enter += new System.EventHandler(this.txtLanda1_Enter);
			// 
			// lblCaption3
			// 
			this.lblCaption3.Location = new System.Drawing.Point(8, 78);
			this.lblCaption3.Name = "lblCaption3";
			this.lblCaption3.Size = new System.Drawing.Size(88, 16);
			this.lblCaption3.TabIndex = 7;
			this.lblCaption3.Text = "Zona abarcada:";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(104, 74);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(120, 120);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// cmdSelectDocument
			// 
			this.cmdSelectDocument.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectDocument.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectDocument.Image")));
			this.cmdSelectDocument.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectDocument.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectDocument.Location = new System.Drawing.Point(304, 48);
			this.cmdSelectDocument.Name = "cmdSelectDocument";
			this.cmdSelectDocument.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectDocument.TabIndex = 5;
			this.oToolTip.SetToolTip(this.cmdSelectDocument, "Seleccionar Fichero documento");
			this.cmdSelectDocument.Click += new System.EventHandler(this.cmdSelectDocument_Click);
			// 
			// txtDocument
			// 
			this.txtDocument.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDocument.Location = new System.Drawing.Point(104, 48);
			this.txtDocument.Name = "txtDocument";
			this.txtDocument.Size = new System.Drawing.Size(196, 20);
			this.txtDocument.TabIndex = 4;
			this.txtDocument.Text = "";
			this.oToolTip.SetToolTip(this.txtDocument, "Nombre del Fichero documento de la Zona");
			this.txtDocument.Enter += new System.EventHandler(this.txtDocument_Enter);
			// 
			// lblCaption2
			// 
			this.lblCaption2.Location = new System.Drawing.Point(8, 52);
			this.lblCaption2.Name = "lblCaption2";
			this.lblCaption2.Size = new System.Drawing.Size(88, 16);
			this.lblCaption2.TabIndex = 2;
			this.lblCaption2.Text = "Documento:";
			// 
			// txtDescription
			// 
			this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDescription.Location = new System.Drawing.Point(104, 22);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(224, 20);
			this.txtDescription.TabIndex = 3;
			this.txtDescription.Text = "";
			this.oToolTip.SetToolTip(this.txtDescription, "Descripción de la zona");
			this.txtDescription.Enter += new System.EventHandler(this.txtDescription_Enter);
			// 
			// lblCaption1
			// 
			this.lblCaption1.Location = new System.Drawing.Point(8, 26);
			this.lblCaption1.Name = "lblCaption1";
			this.lblCaption1.Size = new System.Drawing.Size(80, 16);
			this.lblCaption1.TabIndex = 0;
			this.lblCaption1.Text = "Descripción:";
			// 
			// cmdDelZone
			// 
			this.cmdDelZone.Enabled = false;
			this.cmdDelZone.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelZone.Image")));
			this.cmdDelZone.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdDelZone.Location = new System.Drawing.Point(212, 4);
			this.cmdDelZone.Name = "cmdDelZone";
			this.cmdDelZone.Size = new System.Drawing.Size(20, 20);
			this.cmdDelZone.TabIndex = 2;
			this.oToolTip.SetToolTip(this.cmdDelZone, "Eliminar Zona actual del conjunto");
			this.cmdDelZone.Click += new System.EventHandler(this.cmdDelZone_Click);
			// 
			// cmdAddZone
			// 
			this.cmdAddZone.Image = ((System.Drawing.Image)(resources.GetObject("cmdAddZone.Image")));
			this.cmdAddZone.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdAddZone.Location = new System.Drawing.Point(192, 4);
			this.cmdAddZone.Name = "cmdAddZone";
			this.cmdAddZone.Size = new System.Drawing.Size(20, 20);
			this.cmdAddZone.TabIndex = 1;
			this.oToolTip.SetToolTip(this.cmdAddZone, "Añadir nueva Zona al conjunto ...");
			this.cmdAddZone.Click += new System.EventHandler(this.cmdAddZone_Click);
			// 
			// scbScrollBar
			// 
			this.scbScrollBar.Enabled = false;
			this.scbScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.scbScrollBar.Location = new System.Drawing.Point(176, 4);
			this.scbScrollBar.Name = "scbScrollBar";
			this.scbScrollBar.Size = new System.Drawing.Size(72, 20);
			this.scbScrollBar.TabIndex = 0;
			this.oToolTip.SetToolTip(this.scbScrollBar, "Desplazarse a otra zona del conjunto ...");
			this.scbScrollBar.ValueChanged += new System.EventHandler(this.scbScrollBar_ValueChanged);
			// 
			// lblItemCount
			// 
			this.lblItemCount.AutoSize = true;
			this.lblItemCount.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblItemCount.Location = new System.Drawing.Point(250, 8);
			this.lblItemCount.Name = "lblItemCount";
			this.lblItemCount.Size = new System.Drawing.Size(10, 16);
			this.lblItemCount.TabIndex = 79;
			this.lblItemCount.Text = "0";
			// 
			// cAvailableZonesPage
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.lblItemCount);
			this.Controls.Add(this.cmdDelZone);
			this.Controls.Add(this.cmdAddZone);
			this.Controls.Add(this.scbScrollBar);
			this.Controls.Add(this.frmFrame);
			this.Name = "cAvailableZonesPage";
			this.Size = new System.Drawing.Size(352, 216);
			this.frmFrame.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion

        #region Code EVENTOS
        /// <summary>
        /// Evento del botón de Seleccionar documento.
        /// </summary>
        private void cmdSelectDocument_Click(object sender, EventArgs e)
        {
            OpenFileDialog oOpenFile = new OpenFileDialog();
            //
            oOpenFile.InitialDirectory = System.Environment.CurrentDirectory;
            oOpenFile.Title = ResourceHelper.GetString("Documents.FilterTitle");
            oOpenFile.Filter = ResourceHelper.GetString("Documents.FilterWLDExtensions");
            oOpenFile.FilterIndex = 1;
            oOpenFile.RestoreDirectory = true;
            oOpenFile.ShowReadOnly = true;
            oOpenFile.ReadOnlyChecked = true;
            // Preselects the file name already in the text box, so reopening the dialog starts
            // from the current document.
            oOpenFile.FileName = txtDocument.Text;
            //
            if (oOpenFile.ShowDialog() == DialogResult.OK)
            {
                // Accepts the choice only if the file exists and its extension, lower-cased, is
                // ".wld"; for example "MAP.WLD" passes, while "map.txt" shows the message and
                // leaves the text unchanged.
                if ((File.Exists(oOpenFile.FileName)) && 
                   (Path.GetExtension(oOpenFile.FileName).ToLower() == ".wld"))
                {
                    txtDocument.Text = oOpenFile.FileName;
                }
                else
                {
                    MessageBox.Show(ResourceHelper.GetString("Documents.PromptInvalidFile"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    
                }
                //
                txtDocument.Focus();
            }
        }
        /// <summary>
        /// Botón de añadir zona de mapa.
        /// </summary>
        private void cmdAddZone_Click(object sender, EventArgs e)
        {
            // The current fields are saved first, and GetCurrentZone yields null on an empty set,
            // so nothing is saved then. The new zone is appended and becomes current. If the
            // scroll bar already holds that index, ValueChanged will not fire, so the zone is read
            // directly. Otherwise, setting Value raises ValueChanged, which finds the index
            // already equal and only reads the new zone.
            scbScrollBar.Focus();
            //
            SaveInterfaceZone(GetCurrentZone());
            //
            cAvailableZone oZone = new cAvailableZone();
            //
            m_oTmpObject.Add(oZone); m_iCurrentIX = (m_oTmpObject.Count - 1);
            //
            if (scbScrollBar.Value == m_iCurrentIX) { ReadInterfaceZone(oZone); } else { scbScrollBar.Value = m_iCurrentIX; }
        }
        /// <summary>
        /// Botón de eliminar zona de mapa.
        /// </summary>
        private void cmdDelZone_Click(object sender, EventArgs e)
        {
            // The removed zone's field edits are discarded. With none left, the fields are
            // cleared. If the last zone was removed, for example index 2 of 3 leaving 2 zones, the
            // index drops to 1 and setting the scroll bar raises ValueChanged, which reads zone 1
            // without saving. Otherwise the next zone has shifted into the same index and is read
            // directly, because the scroll bar value does not change.
            scbScrollBar.Focus();
            //
            m_oTmpObject.RemoveAt(m_iCurrentIX);
            //
            if (m_oTmpObject.Count <= 0)
            {
                m_iCurrentIX = 0; ReadInterfaceZone(null);
            }
            else if (m_iCurrentIX == m_oTmpObject.Count)
            {
                scbScrollBar.Value = (--m_iCurrentIX);
            }
            else { ReadInterfaceZone(m_oTmpObject[m_iCurrentIX]); }
        }
        /// <summary>
        /// Evento de cambio de valor de la barra de desplazamiento e.d.
        /// </summary>
        private void scbScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // A value past the end is pulled back to the last index; for example, Value 5 with 3
            // zones becomes 2. That assignment raises this handler again, which then reads zone 2.
            if (scbScrollBar.Value >= m_oTmpObject.Count)
            {
                scbScrollBar.Value = (m_oTmpObject.Count - 1);
            }
            else
            {
                // Saving only on a real index change keeps the fields from being written into a
                // zone that add or delete already made current.
                if (m_iCurrentIX != scbScrollBar.Value)
                {
                    SaveInterfaceZone(m_oTmpObject[m_iCurrentIX]);
                }
                //
                ReadInterfaceZone(m_oTmpObject[(m_iCurrentIX = scbScrollBar.Value)]);
            }
        }
        /// <summary>
        /// Evento que se produce al estar el foco sobre el txtDescription.
        /// </summary>
        private void txtDescription_Enter(object sender, System.EventArgs e)
        {
        	// Selecting the whole text on entry lets typing replace the value; the other Enter
        	// handlers do the same for their boxes.
        	this.txtDescription.SelectAll();
        }
        /// <summary>
        /// Evento que se produce al estar el foco sobre el txtDocument.
        /// </summary>
        private void txtDocument_Enter(object sender, System.EventArgs e)
        {
        	this.txtDocument.SelectAll();
        }
        /// <summary>
        /// Evento que se produce al estar el foco sobre el txtTheta1.
        /// </summary>
        private void txtTheta1_Enter(object sender, System.EventArgs e)
        {
        	this.txtTheta1.SelectAll();
        }
        /// <summary>
        /// Evento que se produce al estar el foco sobre el txtLanda1.
        /// </summary>
        private void txtLanda1_Enter(object sender, System.EventArgs e)
        {
        	this.txtLanda1.SelectAll();
        }
        /// <summary>
        /// Evento que se produce al estar el foco sobre el txtTheta2.
        /// </summary>
        private void txtTheta2_Enter(object sender, System.EventArgs e)
        {
        	this.txtTheta2.SelectAll();
        }
        /// <summary>
        /// Evento que se produce al estar el foco sobre el txtLanda2.
        /// </summary>
        private void txtLanda2_Enter(object sender, System.EventArgs e)
        {
        	this.txtLanda2.SelectAll();
        }
        #endregion

        #region Code HELPER-ROUTINES
        /// <summary>
        /// Helper-routine para mostrar los datos de una zona en los campos del interfaz.
        /// </summary>
        private void ReadInterfaceZone(cAvailableZone oZone)
        {
            // A null zone clears and disables the fields. In either branch, the scroll bar is then
            // enabled only with more than one zone and the delete button only with at least one.
            if (oZone == null)
            {
                frmFrame.Enabled = false;
                txtDescription.Text = string.Empty;
                txtDocument.Text = string.Empty;
                lblItemCount.Text = "0";
                txtTheta1.Text = txtTheta2.Text = txtLanda1.Text = txtLanda2.Text = "0";
            }
            else
            {
                frmFrame.Enabled = true;            
                txtDescription.Text = oZone.Description;
                txtDocument.Text = oZone.SourceName;
                // The counter is 1-based: index 0 in a set of 3 gives the arguments 1 and 3 to the
                // resource format.
                lblItemCount.Text = string.Format(ResourceHelper.GetString("Zones.RangesCount"), m_iCurrentIX + 1, m_oTmpObject.Count);
                txtTheta1.Text = oZone.Extent.xLow.ToString();
                txtTheta2.Text = oZone.Extent.xHigh.ToString();
                txtLanda1.Text = oZone.Extent.yLow.ToString();
                txtLanda2.Text = oZone.Extent.yHigh.ToString();
            }
            //
            scbScrollBar.Enabled = m_oTmpObject.Count > 1; cmdDelZone.Enabled = m_oTmpObject.Count > 0;
        }        
        /// <summary>
        /// Helper-routine para guardar los campos del interfaz en una zona.
        /// </summary>
        private void SaveInterfaceZone(cAvailableZone oZone)
        {
            // A null zone, as on an empty set, makes this a no-op, so callers can pass
            // GetCurrentZone directly.
            if (oZone != null)
            {
                oZone.Description = txtDescription.Text;
                oZone.SourceName = txtDocument.Text;
                oZone.Extent.xLow = ClassHelper.ToDouble(txtTheta1.Text);
                oZone.Extent.xHigh = ClassHelper.ToDouble(txtTheta2.Text);
                oZone.Extent.yLow = ClassHelper.ToDouble(txtLanda1.Text);
                oZone.Extent.yHigh = ClassHelper.ToDouble(txtLanda2.Text);
            }
        } 
        /// <summary>
        /// Helper-routine para obtener la zona actual de mapa actual en el set ...
        /// </summary>
        public cAvailableZone GetCurrentZone()
        {
            // Returns null for a negative index, a missing set or an index at or beyond Count; for
            // example, an empty set with index 0 gives null.
            return ((m_iCurrentIX < 0) || (m_oTmpObject == null) || 
                  (m_oTmpObject.Count <= m_iCurrentIX)) ? null : m_oTmpObject[m_iCurrentIX];
        }
        #endregion

        #region Code MEMBERS of IPropertyPage
        /// <summary>
        /// Obtener el titulo del pagina de interfaz en custion.
        /// </summary>
        public override string GetTitle() 
        {
            return ResourceHelper.GetString("Application.PromptZones");
        }
        /// <summary>
        /// Test funcional (indique cuando la pagina es dirty respecto
        /// su fuente de datos de entrada, sugerido para optimizar actualizaciones).
        /// </summary>
        public override bool IsDirty()
        {
            // Fields typed into the open zone reach the working set only through
            // SaveInterfaceZone, so they are saved before the comparison.
            SaveInterfaceZone(GetCurrentZone());
            // --------------------------------------------------------
            return !m_oRefObject.Equals(m_oTmpObject);
        }
        /// <summary>
        /// Inicializar los datos de la pagina de propiedades.
        /// </summary>
        public override void Initialize()
        {
            // With an empty working set, the frame stays disabled as set in the designer and the
            // counter keeps "0".
            if (m_oRefObject != null)
            {
                if (m_oTmpObject.Count > 0)
                {
                    ReadInterfaceZone(m_oTmpObject[0]);
                }
            }
        }
        /// <summary>
        /// Transfiere los datos de la pagina del interfaz al conjunto externo.
        /// </summary>
        public override void UpdateData()
        {
            if (m_oRefObject != null)
            {
                // Copies only what is already in the working set; the open zone's fields get there
                // by IsDirty or by moving to another zone.
                m_oRefObject.Copy(m_oTmpObject);
            }
        }
        /// <summary>
        /// Este metodo es necesario para definir una pagina de interfaz, pero no
        /// siempre aplicara al contexto, don en las paginas de propiedades el
        /// conjunto externo no se altera y no se necesita restituir los datos.
        /// </summary>
        public override void CancelData() { }
        /// <summary>
        /// Indica que modulo especializado de interfaz maneja el objeto pasado.
        /// </summary>
        public override bool HandleObject(object oRefObject)
        {
            // Matches by reference against the set given to the constructor, not by content.
            return oRefObject == m_oRefObject;
        }
        #endregion
    }
}
#endregion
