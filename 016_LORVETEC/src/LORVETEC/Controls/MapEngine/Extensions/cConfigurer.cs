/*
 * A modal picker that lets the user choose one value for a filter from a list of codes, elements,
 * GIS files or error states. The constructor stores the list and its kind, and the Load handler
 * fills the combo box with one display value per item and sets the label and title text. Each
 * change of selection maps the shown value back to a list item and stores it in the field that the
 * caller reads through Code, Element, GisFile or State. The Aceptar and Cancelar buttons carry OK
 * and Cancel dialog results, so a caller showing the form modally should check the result before
 * reading a value.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.MapEngine.Extensions {

    public class cConfigurer : Form	{

		#region Attributes

        #region private

        private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ComboBox m_cboItems;
		private System.Windows.Forms.Label m_lblText;
		private System.Windows.Forms.Button m_btnCancelar;
		private System.Windows.Forms.Button m_btnAceptar;

        /// <summary>
        /// List of allowed item types
        /// </summary>
        private ArrayList m_lItems = null;

        /// <summary>
        /// Chooses how the list items are read and which result field is set. Both the Load handler
        /// and the selection handler switch on it.
        /// </summary>
        private eTypes m_eType;

        /// <summary>
        /// Result for Code mode. It is 0 until a selection is made.
        /// </summary>
        private int m_nCode;

        /// <summary>
        /// Result for Element mode, taken from the items list itself rather than a copy of the
        /// shown id.
        /// </summary>
        private cElement m_oElement = null;

        private cGisFile m_oGisFile = null;

        /// <summary>
        /// Result for State mode. It holds the enum's default value until a state entry is
        /// selected.
        /// </summary>
        private cEcfConfiguration.cErrorsHandler.eErrorStates m_eErrorState;

        /// <summary>
        /// Singular noun put into the label prompt by Load, with the plural below used in the
        /// window title.
        /// </summary>
        private string m_sConfigurer = "";
        private string m_sConfigurerTitle = "";

		#endregion //private

		#region public

		#endregion //public

		#endregion //Attributes

		#region Methods

		#region protected

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                // InitializeComponent never assigns components, so this null check is what lets
                // disposal pass through to the base class without throwing.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing );
        }

		#endregion //protected

		#region public

		#endregion //public

		#region private

		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cboItems = new System.Windows.Forms.ComboBox();
            this.m_lblText = new System.Windows.Forms.Label();
            this.m_btnCancelar = new System.Windows.Forms.Button();
            this.m_btnAceptar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_cboItems
            // 
            this.m_cboItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cboItems.FormattingEnabled = true;
            this.m_cboItems.Location = new System.Drawing.Point(12, 29);
            this.m_cboItems.Name = "m_cboItems";
            this.m_cboItems.Size = new System.Drawing.Size(360, 21);
            this.m_cboItems.TabIndex = 0;
            this.m_cboItems.SelectedIndexChanged += new EventHandler(m_cboItems_SelectedIndexChanged);
            // 
            // m_lblText
            // 
            this.m_lblText.AutoSize = true;
            this.m_lblText.Location = new System.Drawing.Point(12, 13);
            this.m_lblText.Name = "m_lblText";
            this.m_lblText.Size = new System.Drawing.Size(0, 13);
            this.m_lblText.TabIndex = 1;
            // 
            // m_btnCancelar
            // 
            this.m_btnCancelar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancelar.Location = new System.Drawing.Point(297, 56);
            this.m_btnCancelar.Name = "m_btnCancelar";
            this.m_btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancelar.TabIndex = 2;
            this.m_btnCancelar.Text = "Cancelar";
            this.m_btnCancelar.UseVisualStyleBackColor = true;
            // 
            // m_btnAceptar
            // 
            this.m_btnAceptar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnAceptar.Location = new System.Drawing.Point(216, 56);
            this.m_btnAceptar.Name = "m_btnAceptar";
            this.m_btnAceptar.Size = new System.Drawing.Size(75, 23);
            this.m_btnAceptar.TabIndex = 2;
            this.m_btnAceptar.Text = "Aceptar";
            this.m_btnAceptar.UseVisualStyleBackColor = true;
            // 
            // cConfigurer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancelar;
            this.ClientSize = new System.Drawing.Size(384, 85);
            this.Controls.Add(this.m_btnAceptar);
            this.Controls.Add(this.m_btnCancelar);
            this.Controls.Add(this.m_lblText);
            this.Controls.Add(this.m_cboItems);
            this.Name = "cConfigurer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.cConfigurer_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion //private

		#region Properties

		#region Nuevas propiedades de querrys

        public cGisFile GisFile
        {
            get { return m_oGisFile; }
            set { m_oGisFile = value; }
        }

        public cElement Element
        {
            get { return m_oElement; }
            set { m_oElement = value; }
        }

		public int Code
		{
			get { return m_nCode; }
			set { m_nCode = value; }
		}

        public cEcfConfiguration.cErrorsHandler.eErrorStates State
        {
            get { return m_eErrorState; }
            set { m_eErrorState = value; }
        }

        public ArrayList Items
        {
            get { return m_lItems; }
            set { m_lItems = value; }
        }

		#endregion

		#endregion //Properties

		#endregion //Methods

		#region Constructors & Destructors

		#region Constructors

        /// <summary>
        /// lItems must match eType: ints for Code, cElement for Element, cGisFile for GISFile and
        /// eErrorStates for State, because Load's foreach casts every entry to that type. It must
        /// also yield at least one entry, since Load reads Items[0].
        /// </summary>
        public cConfigurer(ArrayList lItems,eTypes eType)
        {
            //
            // Required for Windows Form Designer support
            //
            this.m_eType = eType;
            this.m_lItems = lItems;
            // The fields are stored before the controls are built. The list is only read later,
            // when the form loads.
            InitializeComponent();
        }

        private void cConfigurer_Load(object sender, EventArgs e)
        {
            #region Code

            switch (m_eType)
            {
                case eTypes.Code:

                    foreach (int nCode in m_lItems)
                    {
                        this.m_cboItems.Items.Add(nCode);
                    }
                    // Sorting is turned on after the items are added, which reorders them by
                    // display text. Codes 9, 10 and 100 are listed as 10, 100, 9.
                    this.m_cboItems.Sorted = true;
                    this.m_sConfigurer = "código";
                    this.m_sConfigurerTitle = "códigos";

                    break;

                case eTypes.Element:

                    foreach (cElement oElement in m_lItems)
                    {
                        // Only the element ids are shown, as ints. The selection handler uses them
                        // to find the element again.
                        this.m_cboItems.Items.Add(oElement.id);
                    }
                    this.m_cboItems.Sorted = true;
                    this.m_sConfigurer = "elemento";
                    this.m_sConfigurerTitle = "elementos";

                    break;

                case eTypes.GISFile:

                    foreach (cGisFile oGisFile in m_lItems)
                    {
                        this.m_cboItems.Items.Add(oGisFile.SourceName);
                    }
                    this.m_cboItems.Sorted = true;
                    this.m_sConfigurer = "GisFile";
                    this.m_sConfigurerTitle = "GisFiles";

                    break;

                case eTypes.State:

                    foreach (cEcfConfiguration.cErrorsHandler.eErrorStates eState in m_lItems)
                    {
                        // Only four states get an entry, and any other state in the list is
                        // skipped. A list holding only other states leaves the box empty.
                        if (eState == cEcfConfiguration.cErrorsHandler.eErrorStates.Normal)
                        {
                            this.m_cboItems.Items.Add(ResourceHelper.GetString("Normal_State"));
                        }
                        else if (eState == cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious)
                        {
                            this.m_cboItems.Items.Add(ResourceHelper.GetString("Ignored_State"));
                        }
                        else if (eState == cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved)
                        {
                            this.m_cboItems.Items.Add(ResourceHelper.GetString("Resolved_State"));
                        }
                        else if (eState == cEcfConfiguration.cErrorsHandler.eErrorStates.Warning)
                        {
                            this.m_cboItems.Items.Add(ResourceHelper.GetString("Warning_State"));
                        }
                    }
                    this.m_cboItems.Sorted = true;
                    this.m_sConfigurer = "estado";
                    this.m_sConfigurerTitle = "estados";

                    break;
            }

            // Index 0 is taken after sorting, so the initial text is the first sorted entry, not
            // the first list item.
            this.m_cboItems.Text = this.m_cboItems.Items[0].ToString();
            this.m_lblText.Text = "Escoja el " + m_sConfigurer + " deseado para el filtro seleccionado:";
            this.Text = "Configurador del filtro de " + m_sConfigurerTitle;

            #endregion
        }

        #endregion //Constructors

        #region Destructors

        #endregion //Destructors

        #region Events

        /// <summary>
        /// SelectedIndex points into the sorted combo entries, not into m_lItems. Each branch
        /// therefore maps the shown value back by lookup instead of by index.
        /// </summary>
        private void m_cboItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox oCmb = (ComboBox)sender;

            switch (m_eType)
            {
                case eTypes.Code:

                    // Combo entries in Code mode are the boxed ints added by Load, so this unboxes
                    // the code directly.
                    this.m_nCode = (int)m_cboItems.Items[oCmb.SelectedIndex];

                    break;

                case eTypes.Element:

                    bool bStop = false;
                    int i = 0;
                    cElement oElementAux = null;
                    // Linear search through the list. i is advanced after the test, and the loop
                    // ends with oElementAux holding the first element whose id matches, so with
                    // duplicate ids the earliest one in list order wins.
                    while (bStop == false)
                    {
                        oElementAux = m_lItems[i] as cElement;
                        if (oElementAux.id == (int)m_cboItems.Items[oCmb.SelectedIndex])
                        {
                            bStop = true;
                        }
                        i++;
                    }
                    this.m_oElement = oElementAux;

                    break;

                case eTypes.GISFile:

                    foreach (cGisFile oGisFile in m_lItems)
                    {
                        // object.Equals compares the source name with the shown entry. The first
                        // match in list order is kept, and if none matches the earlier result
                        // stays.
                        if (object.Equals(oGisFile.SourceName, m_cboItems.Items[oCmb.SelectedIndex]))
                        {
                            this.m_oGisFile = oGisFile;
                            break;
                        }
                    }

                    break;

                case eTypes.State:

                    // This reverses the Load mapping by comparing the shown text with the same
                    // resource strings. For example, text equal to "Ignored_State" maps back to
                    // Fictitious.
                    string sState = m_cboItems.Items[oCmb.SelectedIndex].ToString();
                    if (sState == ResourceHelper.GetString("Normal_State"))
                    {
                        this.m_eErrorState = cEcfConfiguration.cErrorsHandler.eErrorStates.Normal;
                    }
                    else if (sState == ResourceHelper.GetString("Ignored_State"))
                    {
                        this.m_eErrorState = cEcfConfiguration.cErrorsHandler.eErrorStates.Fictitious;
                    }
                    else if (sState == ResourceHelper.GetString("Resolved_State"))
                    {
                        this.m_eErrorState = cEcfConfiguration.cErrorsHandler.eErrorStates.Resolved;
                    }
                    else if (sState == ResourceHelper.GetString("Warning_State"))
                    {
                        this.m_eErrorState = cEcfConfiguration.cErrorsHandler.eErrorStates.Warning;
                    }

                    break;
            }
        }

        #endregion //Events


		#endregion //Constructors & Destructors
	}
}
