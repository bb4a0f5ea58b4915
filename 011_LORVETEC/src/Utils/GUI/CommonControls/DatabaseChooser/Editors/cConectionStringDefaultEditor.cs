/*
 * Edits a connection string in a multiline text box and exposes it through the base editor's
 * ConectionString property, raising the base change notification when the text changes. Writes
 * made through the setter and Clear raise m_bIgnoreEvents around the text write, so TextChanged
 * does not report them. The help button builds tag descriptions from ProviderTag and shows a
 * builder dialog. On OK it writes the result into the text box, and that write is reported as a
 * change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls.DatabaseChooser.Editors
{
    /// <summary>
    /// Editor por defecto de cadenas de conexión
    /// </summary>
    internal class cConectionStringDefaultEditor : cConectionStringEditor
    {
        #region Attributes

        /// <summary>
        /// Para ignorar eventos
        /// </summary>
        private bool m_bIgnoreEvents;

        #endregion

        #region Builder

        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public cConectionStringDefaultEditor()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oTag"></param>
        public cConectionStringDefaultEditor(DataBaseUtils.cConnectionStringProviderTag oTag)
            : base(oTag)
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public override string ConectionString
        {
            get
            {
                return m_tbConnection.Text;
            }
            set
            {
                // Setting the flag before the write makes m_tbConnection_TextChanged return early,
                // so a value pushed in by code is not reported back as an edit. Clearing it
                // afterwards lets later typing be reported again.
                m_bIgnoreEvents = true;
                m_tbConnection.Text = value;
                m_bIgnoreEvents = false;
            }
        }

        #endregion

        #region Methods

        public override void Clear()
        {
            // Same suppression as the setter, so emptying the box raises no
            // ConectionStringChanged.
            m_bIgnoreEvents = true;
            m_tbConnection.Text = "";
            m_bIgnoreEvents = false;
        }

        #endregion

        #region Event Handlers

        private void m_btHelp_Click(object sender, EventArgs e)
        {
            LORVETEC.Utils.GUI.CommonDialogs.cConnectionStringBuilderForm oDialog =
                new LORVETEC.Utils.GUI.CommonDialogs.cConnectionStringBuilderForm();
            List<LORVETEC.Utils.GUI.CommonDialogs.cConnectionStringBuilderForm.cConnectionStringTag> oTags =
                new List<CommonDialogs.cConnectionStringBuilderForm.cConnectionStringTag>();
            // Each provider tag is copied into the dialog's own tag type, with its Flags value
            // cast to the dialog's eFlags type and its tag name and default value passed through.
            foreach (DataBaseUtils.cConnectionStringTag oTag in ProviderTag.GetConnectionStringTags())
            {
                LORVETEC.Utils.GUI.CommonDialogs.cConnectionStringBuilderForm.cConnectionStringTag oNewTag =
                    new CommonDialogs.cConnectionStringBuilderForm.cConnectionStringTag(oTag.Tag,
                        (LORVETEC.Utils.GUI.CommonDialogs.cConnectionStringBuilderForm.cConnectionStringTag.eFlags)oTag.Flags, oTag.DefaultValue);
                oTags.Add(oNewTag);
            }
            string sAux = "";
            // The dialog is given an empty string in sAux, not the text box's current content.
            if (oDialog.ShowDialog(oTags, sAux) == DialogResult.OK)
            {
                // The flag is not set here, so TextChanged forwards this result as
                // ConectionStringChanged. On any other dialog result the text is left as it was.
                m_tbConnection.Text = oDialog.ConnectionString;
            }
        }

        private void m_tbConnection_TextChanged(object sender, EventArgs e)
        {
            // Returns only while the setter or Clear is writing. Otherwise it forwards to the base
            // class's OnConectionStringChanged.
            if (m_bIgnoreEvents) return;
            OnConectionStringChanged();
        }

        #endregion

        #region Windows Forms Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button m_btHelp;
        private System.Windows.Forms.Label m_lbConnectionString;
        private System.Windows.Forms.TextBox m_tbConnection;

        /// <summary> 
        /// Clean any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btHelp = new System.Windows.Forms.Button();
            this.m_lbConnectionString = new System.Windows.Forms.Label();
            this.m_tbConnection = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_btHelp
            // 
            this.m_btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btHelp.Image = global::LORVETEC.Utils.GUI.Properties.Resources.helpSmall;
            this.m_btHelp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btHelp.Location = new System.Drawing.Point(213, 16);
            this.m_btHelp.Name = "m_btHelp";
            this.m_btHelp.Size = new System.Drawing.Size(24, 47);
            this.m_btHelp.TabIndex = 2;
            this.m_btHelp.UseVisualStyleBackColor = true;
            this.m_btHelp.Click += new System.EventHandler(this.m_btHelp_Click);
            // 
            // m_lbConnectionString
            // 
            this.m_lbConnectionString.AutoSize = true;
            this.m_lbConnectionString.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lbConnectionString.Location = new System.Drawing.Point(0, 0);
            this.m_lbConnectionString.Name = "m_lbConnectionString";
            this.m_lbConnectionString.Size = new System.Drawing.Size(105, 13);
            this.m_lbConnectionString.TabIndex = 1;
            this.m_lbConnectionString.Text = "Cadena de conexión";
            // 
            // m_tbConnection
            // 
            this.m_tbConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbConnection.Location = new System.Drawing.Point(0, 16);
            this.m_tbConnection.Multiline = true;
            this.m_tbConnection.Name = "m_tbConnection";
            this.m_tbConnection.Size = new System.Drawing.Size(207, 47);
            this.m_tbConnection.TabIndex = 0;
            this.m_tbConnection.TextChanged += new System.EventHandler(this.m_tbConnection_TextChanged);
            // 
            // cConectionStringDefaultEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_btHelp);
            this.Controls.Add(this.m_lbConnectionString);
            this.Controls.Add(this.m_tbConnection);
            this.Name = "cConectionStringDefaultEditor";
            this.Size = new System.Drawing.Size(237, 66);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
