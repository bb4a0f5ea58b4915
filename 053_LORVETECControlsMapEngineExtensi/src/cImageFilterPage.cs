/*
 * Edits one cFilterInfo through a property page. The constructor stores the filter and embeds an
 * editable palette view in panelPalette. The buttons and the palette text box keep the palette and
 * texture paths in the controls and copy them into the page items at indexes 2 and 8. ReadControls
 * pulls changed paths back from those items. The filter itself is written only in Apply, which
 * copies every control value into it. The static DefaultPalette is the palette that cFilterInfo
 * falls back to when its palette file is the default marker or does not exist.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using General;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Class that use for show the image-filter information on a specific property-page.
    /// </summary>
    public partial class cImageFilterPage : System.Windows.Forms.UserControl, LORVETEC.Graphics.GeomEngine.IPropertyPage
    {
        private cImageFilter.cFilterInfo m_oFilter = null;
        private C3dPaletteViewCtrl m_oPalette;

        /// <summary>
        /// Constructor
        /// </summary>
        public cImageFilterPage(cImageFilter oImageFilter, cImageFilter.cFilterInfo oFilter)
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
            this.m_oFilter = oFilter;
            this.m_oPalette = new C3dPaletteViewCtrl();
            this.m_oPalette.Dock = DockStyle.Fill;
            this.m_oPalette.EnableEditMode = true;
            this.m_oPalette.Modified = true;
            this.panelPalette.Controls.Add(this.m_oPalette);
            this.m_oPalette.Parent = this.panelPalette;
            this.m_oPalette.BringToFront();

            // Assign events.
            this.Text = ResourceHelper.GetString("Palette.PageCaption");
            // Handlers are attached after InitializeComponent, so the designer's initial control
            // values raise no events.
            this.btnAddPalette.Click += new System.EventHandler(btnAddPalette_Click);
            this.btnAddTexture.Click += new System.EventHandler(btnAddTexture_Click);
            this.btnDelPalette.Click += new System.EventHandler(btnDelPalette_Click);
            this.txtPalette.TextChanged += new System.EventHandler(txtPalette_TextChanged);
            this.m_oPalette.PaletteChanged += new System.EventHandler(m_oPalette_PaletteChanged);
        }

        #region IPropertyPage Members

        /// <summary>
        /// Writes all five settings at once. If the palette path differs from the stored one,
        /// ignoring case, the filter drops its cached color table and NeedProcessFilter rebuilds it
        /// on the next texture load.
        /// </summary>
        cPropertyPageItem IPropertyPage.Apply()
        {
            if (this.m_oFilter != null)
            {
                this.m_oFilter.PaletteFile = this.txtPalette.Text;
                this.m_oFilter.PaletteComp = this.txtComps.Text;
                this.m_oFilter.Shadowing = this.chkShadow.Checked;
                this.m_oFilter.TextureFile = this.txtTexture.Text;
                this.m_oFilter.TextureRGB = this.chkTexture.Checked;
            }
            return null; // Dont edit the result of the process.
        }

        void IPropertyPage.ReadControls(cPropertyPageItem oPropertyItem)
        {
            // Just iterate for check if any property-page has been modified.
            string szPaletteFile = string.Empty;
            string szTextureFile = string.Empty;
            // Only modified items whose caption matches one of the two resource captions count. A
            // later match overwrites an earlier one.
            foreach (cPropertyPageItem oPageItem in this.Items)
            {
                if (oPageItem.Modified)
                {
                    if (oPageItem.DescriptionCaption == ResourceHelper.GetString("Palette.InfoPaletteFileCaption"))
                        szPaletteFile = oPageItem.InfoText;
                    else if (oPageItem.DescriptionCaption == ResourceHelper.GetString("Palette.InfoTextureFileCaption"))
                        szTextureFile = oPageItem.InfoText;
                }
            }
            // An empty value or the #Undefined# marker leaves the current path untouched.
            // Otherwise the property setter updates the text box, the palette view and the
            // mirrored item.
            if (szPaletteFile.Length > 0 && szPaletteFile != "#Undefined#")
            {
                this.PaletteFile = szPaletteFile;
                this.m_oPalette.Modified = true;
            }
            if (szTextureFile.Length > 0 && szTextureFile != "#Undefined#")
            {
                this.TextureFile = szTextureFile;
                this.m_oPalette.Modified = true;
            }
        }

        void btnAddPalette_Click(object sender, EventArgs e)
        {
            OpenFileDialog oDialog = new OpenFileDialog();
            oDialog.InitialDirectory = this.txtPalette.Text;
            oDialog.Filter = "ASCII File(*.asc)|*.asc";
            // Cancelling the dialog keeps the current path.
            if (oDialog.ShowDialog() == DialogResult.OK)
                this.PaletteFile = oDialog.FileName;
        }

        void btnAddTexture_Click(object sender, EventArgs e)
        {
            OpenFileDialog oDialog = new OpenFileDialog();
            oDialog.InitialDirectory = this.txtTexture.Text;
            oDialog.Filter = "Image Res. File(*.bmp/jpg/png)|*.bmp;*.jpg;*.png";
            if (oDialog.ShowDialog() == DialogResult.OK)
            {
                this.TextureFile = oDialog.FileName;
                // Picking a texture also ticks the check box, so the next Apply turns TextureRGB
                // on.
                this.chkTexture.Checked = true;
            }
        }

        void btnDelPalette_Click(object sender, EventArgs e)
        {
            // Emptying the text raises txtPalette_TextChanged, which disables both the shadow
            // check box and this button.
            this.PaletteFile = string.Empty;
        }

        void txtPalette_TextChanged(object sender, EventArgs e)
        {
            // Runs on every edit, including edits made by the PaletteFile setter. The view
            // receives the raw text whether or not the file exists.
            this.m_oPalette.PaletteFile = this.PaletteFile;
            this.chkShadow.Enabled = this.btnDelPalette.Enabled = (this.txtPalette.Text.Length > 0);
        }

        void m_oPalette_PaletteChanged(object sender, EventArgs e)
        {
            // Auto-save state by user-modified.
            cPropertyPageItem oPropertyItem = (cPropertyPageItem)this.Items[2];
            // Writes back only while the item at index 2 still carries the palette-file caption.
            if (oPropertyItem.DescriptionCaption == ResourceHelper.GetString("Palette.InfoPaletteFileCaption"))
                oPropertyItem.InfoText = this.PaletteFile;
        }

        #endregion

        #region Private and Public methods and fields

        static PaletaColor m_DefaultPalette = null;

        /// <summary>
        /// Default internal palette.
        /// </summary>
        public static PaletaColor DefaultPalette
        {
            get
            {
                // Created on first use and then shared by every page and filter for the rest of
                // the process.
                if (m_DefaultPalette == null)
                    m_DefaultPalette = new PaletaColor();
                return m_DefaultPalette;
            }
        }

        public string PaletteFile
        {
            set
            {
                bool bExists = (value != "$DEFAULT_PALETTE$" && System.IO.File.Exists(value));
                this.txtPalette.Text = (bExists || string.Compare(value, "$DEFAULT_PALETTE$", true) == 0 ? value : string.Empty);
                m_oPalette.PaletteFile = (bExists ? value : "");
                ((cPropertyPageItem)Items[2]).InfoText = this.txtPalette.Text;
                this.btnDelPalette.Enabled = (this.txtPalette.Text.Length > 0);
            }
            get { return this.txtPalette.Text; }
        }

        public string TextureFile
        {
            set
            {
                this.txtTexture.Text = value;
                // Only enables the check box and never unticks it. An empty texture path still
                // fails the loader's length and File.Exists test, so no texture is applied.
                this.chkTexture.Enabled = this.TextureFile.Length > 0;
                ((cPropertyPageItem)Items[8]).InfoText = this.txtTexture.Text;
            }
            get { return this.txtTexture.Text; }
        }
        #endregion
    }// End class cImageFilterPage
}// End namespace LORVETEC.Controls.MapEngine.Extensions
