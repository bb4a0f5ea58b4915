/*
 * Edits one template item through a form of text boxes and check boxes. Initialize copies the
 * item's client rectangle, four fixed flags, name and description into the controls, IsDirty
 * compares the controls with the item, and UpdateData writes them back. GetClientRectangle and
 * GetFixedRectangle turn the controls into the two rectangle values that IsDirty and UpdateData
 * both use. Control properties other than Name come from the class's resource file in
 * InitializeComponent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Schema;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
{
    internal class cTemplateItemPage : LORVETEC.Graphics.GeomEngine.IPropertyPage
    {

#region Components

        private System.Windows.Forms.ToolTip oToolTip;
        private System.Windows.Forms.Label lblCaption0;
        private System.Windows.Forms.TextBox txtIniX;
        private System.Windows.Forms.CheckBox chkFixIniX;
        private System.Windows.Forms.TextBox txtEndX;
        private System.Windows.Forms.TextBox txtIniY;
        private System.Windows.Forms.TextBox txtEndY;
        private System.Windows.Forms.Label lblCaption1;
        private System.Windows.Forms.Label lblCaption2;
        private System.Windows.Forms.Label lblCaption3;
        private System.Windows.Forms.CheckBox chkFixEndX;
        private System.Windows.Forms.CheckBox chkFixIniY;
        private System.Windows.Forms.CheckBox chkFixEndY;
        private System.Windows.Forms.Label lblCaption4;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtName;
        private System.ComponentModel.IContainer components;

#endregion Components

#region Attributes

        /// <summary>
        /// The item being edited. It may be null, in which case Initialize and UpdateData return
        /// without touching anything.
        /// </summary>
        protected ITemplateItem m_oRefObject;
        

#endregion

#region Class constructor & destructics

        public cTemplateItemPage(ITemplateItem oRefObject)
        {
            // Runs before InitializeComponent so the resource helper is set up for this namespace
            // before any control is built.
            LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");            
            InitializeComponent();
            m_oRefObject = oRefObject;
        }
        /// <summary>
        /// Disposing the container also disposes the tooltip, because the tooltip was created with
        /// the container as its owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

#region Private methods  ************************************************

        /// <summary>
        /// Each property is fetched from the resource manager under the key "controlName.Property".
        /// Layout is suspended around the whole setup and resumed without forcing an immediate
        /// layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cTemplateItemPage));
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtIniX = new System.Windows.Forms.TextBox();
            this.chkFixIniX = new System.Windows.Forms.CheckBox();
            this.chkFixEndX = new System.Windows.Forms.CheckBox();
            this.txtEndX = new System.Windows.Forms.TextBox();
            this.chkFixIniY = new System.Windows.Forms.CheckBox();
            this.txtIniY = new System.Windows.Forms.TextBox();
            this.chkFixEndY = new System.Windows.Forms.CheckBox();
            this.txtEndY = new System.Windows.Forms.TextBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblCaption0 = new System.Windows.Forms.Label();
            this.lblCaption1 = new System.Windows.Forms.Label();
            this.lblCaption2 = new System.Windows.Forms.Label();
            this.lblCaption3 = new System.Windows.Forms.Label();
            this.lblCaption4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtIniX
            // 
            this.txtIniX.AccessibleDescription = resources.GetString("txtIniX.AccessibleDescription");
            this.txtIniX.AccessibleName = resources.GetString("txtIniX.AccessibleName");
            this.txtIniX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtIniX.Anchor")));
            this.txtIniX.AutoSize = ((bool)(resources.GetObject("txtIniX.AutoSize")));
            this.txtIniX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtIniX.BackgroundImage")));
            this.txtIniX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtIniX.Dock")));
            this.txtIniX.Enabled = ((bool)(resources.GetObject("txtIniX.Enabled")));
            this.txtIniX.Font = ((System.Drawing.Font)(resources.GetObject("txtIniX.Font")));
            this.txtIniX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtIniX.ImeMode")));
            this.txtIniX.Location = ((System.Drawing.Point)(resources.GetObject("txtIniX.Location")));
            this.txtIniX.MaxLength = ((int)(resources.GetObject("txtIniX.MaxLength")));
            this.txtIniX.Multiline = ((bool)(resources.GetObject("txtIniX.Multiline")));
            this.txtIniX.Name = "txtIniX";
            this.txtIniX.PasswordChar = ((char)(resources.GetObject("txtIniX.PasswordChar")));
            this.txtIniX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtIniX.RightToLeft")));
            this.txtIniX.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtIniX.ScrollBars")));
            this.txtIniX.Size = ((System.Drawing.Size)(resources.GetObject("txtIniX.Size")));
            this.txtIniX.TabIndex = ((int)(resources.GetObject("txtIniX.TabIndex")));
            this.txtIniX.Text = resources.GetString("txtIniX.Text");
            this.txtIniX.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtIniX.TextAlign")));
            this.oToolTip.SetToolTip(this.txtIniX, resources.GetString("txtIniX.ToolTip"));
            this.txtIniX.Visible = ((bool)(resources.GetObject("txtIniX.Visible")));
            this.txtIniX.WordWrap = ((bool)(resources.GetObject("txtIniX.WordWrap")));
            // 
            // chkFixIniX
            // 
            this.chkFixIniX.AccessibleDescription = resources.GetString("chkFixIniX.AccessibleDescription");
            this.chkFixIniX.AccessibleName = resources.GetString("chkFixIniX.AccessibleName");
            this.chkFixIniX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFixIniX.Anchor")));
            this.chkFixIniX.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFixIniX.Appearance")));
            this.chkFixIniX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFixIniX.BackgroundImage")));
            this.chkFixIniX.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixIniX.CheckAlign")));
            this.chkFixIniX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFixIniX.Dock")));
            this.chkFixIniX.Enabled = ((bool)(resources.GetObject("chkFixIniX.Enabled")));
            this.chkFixIniX.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFixIniX.FlatStyle")));
            this.chkFixIniX.Font = ((System.Drawing.Font)(resources.GetObject("chkFixIniX.Font")));
            this.chkFixIniX.Image = ((System.Drawing.Image)(resources.GetObject("chkFixIniX.Image")));
            this.chkFixIniX.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixIniX.ImageAlign")));
            this.chkFixIniX.ImageIndex = ((int)(resources.GetObject("chkFixIniX.ImageIndex")));
            this.chkFixIniX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFixIniX.ImeMode")));
            this.chkFixIniX.Location = ((System.Drawing.Point)(resources.GetObject("chkFixIniX.Location")));
            this.chkFixIniX.Name = "chkFixIniX";
            this.chkFixIniX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFixIniX.RightToLeft")));
            this.chkFixIniX.Size = ((System.Drawing.Size)(resources.GetObject("chkFixIniX.Size")));
            this.chkFixIniX.TabIndex = ((int)(resources.GetObject("chkFixIniX.TabIndex")));
            this.chkFixIniX.Text = resources.GetString("chkFixIniX.Text");
            this.chkFixIniX.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixIniX.TextAlign")));
            this.oToolTip.SetToolTip(this.chkFixIniX, resources.GetString("chkFixIniX.ToolTip"));
            this.chkFixIniX.Visible = ((bool)(resources.GetObject("chkFixIniX.Visible")));
            // 
            // chkFixEndX
            // 
            this.chkFixEndX.AccessibleDescription = resources.GetString("chkFixEndX.AccessibleDescription");
            this.chkFixEndX.AccessibleName = resources.GetString("chkFixEndX.AccessibleName");
            this.chkFixEndX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFixEndX.Anchor")));
            this.chkFixEndX.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFixEndX.Appearance")));
            this.chkFixEndX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFixEndX.BackgroundImage")));
            this.chkFixEndX.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixEndX.CheckAlign")));
            this.chkFixEndX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFixEndX.Dock")));
            this.chkFixEndX.Enabled = ((bool)(resources.GetObject("chkFixEndX.Enabled")));
            this.chkFixEndX.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFixEndX.FlatStyle")));
            this.chkFixEndX.Font = ((System.Drawing.Font)(resources.GetObject("chkFixEndX.Font")));
            this.chkFixEndX.Image = ((System.Drawing.Image)(resources.GetObject("chkFixEndX.Image")));
            this.chkFixEndX.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixEndX.ImageAlign")));
            this.chkFixEndX.ImageIndex = ((int)(resources.GetObject("chkFixEndX.ImageIndex")));
            this.chkFixEndX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFixEndX.ImeMode")));
            this.chkFixEndX.Location = ((System.Drawing.Point)(resources.GetObject("chkFixEndX.Location")));
            this.chkFixEndX.Name = "chkFixEndX";
            this.chkFixEndX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFixEndX.RightToLeft")));
            this.chkFixEndX.Size = ((System.Drawing.Size)(resources.GetObject("chkFixEndX.Size")));
            this.chkFixEndX.TabIndex = ((int)(resources.GetObject("chkFixEndX.TabIndex")));
            this.chkFixEndX.Text = resources.GetString("chkFixEndX.Text");
            this.chkFixEndX.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixEndX.TextAlign")));
            this.oToolTip.SetToolTip(this.chkFixEndX, resources.GetString("chkFixEndX.ToolTip"));
            this.chkFixEndX.Visible = ((bool)(resources.GetObject("chkFixEndX.Visible")));
            // 
            // txtEndX
            // 
            this.txtEndX.AccessibleDescription = resources.GetString("txtEndX.AccessibleDescription");
            this.txtEndX.AccessibleName = resources.GetString("txtEndX.AccessibleName");
            this.txtEndX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtEndX.Anchor")));
            this.txtEndX.AutoSize = ((bool)(resources.GetObject("txtEndX.AutoSize")));
            this.txtEndX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtEndX.BackgroundImage")));
            this.txtEndX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtEndX.Dock")));
            this.txtEndX.Enabled = ((bool)(resources.GetObject("txtEndX.Enabled")));
            this.txtEndX.Font = ((System.Drawing.Font)(resources.GetObject("txtEndX.Font")));
            this.txtEndX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtEndX.ImeMode")));
            this.txtEndX.Location = ((System.Drawing.Point)(resources.GetObject("txtEndX.Location")));
            this.txtEndX.MaxLength = ((int)(resources.GetObject("txtEndX.MaxLength")));
            this.txtEndX.Multiline = ((bool)(resources.GetObject("txtEndX.Multiline")));
            this.txtEndX.Name = "txtEndX";
            this.txtEndX.PasswordChar = ((char)(resources.GetObject("txtEndX.PasswordChar")));
            this.txtEndX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtEndX.RightToLeft")));
            this.txtEndX.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtEndX.ScrollBars")));
            this.txtEndX.Size = ((System.Drawing.Size)(resources.GetObject("txtEndX.Size")));
            this.txtEndX.TabIndex = ((int)(resources.GetObject("txtEndX.TabIndex")));
            this.txtEndX.Text = resources.GetString("txtEndX.Text");
            this.txtEndX.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtEndX.TextAlign")));
            this.oToolTip.SetToolTip(this.txtEndX, resources.GetString("txtEndX.ToolTip"));
            this.txtEndX.Visible = ((bool)(resources.GetObject("txtEndX.Visible")));
            this.txtEndX.WordWrap = ((bool)(resources.GetObject("txtEndX.WordWrap")));
            // 
            // chkFixIniY
            // 
            this.chkFixIniY.AccessibleDescription = resources.GetString("chkFixIniY.AccessibleDescription");
            this.chkFixIniY.AccessibleName = resources.GetString("chkFixIniY.AccessibleName");
            this.chkFixIniY.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFixIniY.Anchor")));
            this.chkFixIniY.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFixIniY.Appearance")));
            this.chkFixIniY.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFixIniY.BackgroundImage")));
            this.chkFixIniY.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixIniY.CheckAlign")));
            this.chkFixIniY.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFixIniY.Dock")));
            this.chkFixIniY.Enabled = ((bool)(resources.GetObject("chkFixIniY.Enabled")));
            this.chkFixIniY.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFixIniY.FlatStyle")));
            this.chkFixIniY.Font = ((System.Drawing.Font)(resources.GetObject("chkFixIniY.Font")));
            this.chkFixIniY.Image = ((System.Drawing.Image)(resources.GetObject("chkFixIniY.Image")));
            this.chkFixIniY.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixIniY.ImageAlign")));
            this.chkFixIniY.ImageIndex = ((int)(resources.GetObject("chkFixIniY.ImageIndex")));
            this.chkFixIniY.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFixIniY.ImeMode")));
            this.chkFixIniY.Location = ((System.Drawing.Point)(resources.GetObject("chkFixIniY.Location")));
            this.chkFixIniY.Name = "chkFixIniY";
            this.chkFixIniY.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFixIniY.RightToLeft")));
            this.chkFixIniY.Size = ((System.Drawing.Size)(resources.GetObject("chkFixIniY.Size")));
            this.chkFixIniY.TabIndex = ((int)(resources.GetObject("chkFixIniY.TabIndex")));
            this.chkFixIniY.Text = resources.GetString("chkFixIniY.Text");
            this.chkFixIniY.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixIniY.TextAlign")));
            this.oToolTip.SetToolTip(this.chkFixIniY, resources.GetString("chkFixIniY.ToolTip"));
            this.chkFixIniY.Visible = ((bool)(resources.GetObject("chkFixIniY.Visible")));
            // 
            // txtIniY
            // 
            this.txtIniY.AccessibleDescription = resources.GetString("txtIniY.AccessibleDescription");
            this.txtIniY.AccessibleName = resources.GetString("txtIniY.AccessibleName");
            this.txtIniY.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtIniY.Anchor")));
            this.txtIniY.AutoSize = ((bool)(resources.GetObject("txtIniY.AutoSize")));
            this.txtIniY.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtIniY.BackgroundImage")));
            this.txtIniY.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtIniY.Dock")));
            this.txtIniY.Enabled = ((bool)(resources.GetObject("txtIniY.Enabled")));
            this.txtIniY.Font = ((System.Drawing.Font)(resources.GetObject("txtIniY.Font")));
            this.txtIniY.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtIniY.ImeMode")));
            this.txtIniY.Location = ((System.Drawing.Point)(resources.GetObject("txtIniY.Location")));
            this.txtIniY.MaxLength = ((int)(resources.GetObject("txtIniY.MaxLength")));
            this.txtIniY.Multiline = ((bool)(resources.GetObject("txtIniY.Multiline")));
            this.txtIniY.Name = "txtIniY";
            this.txtIniY.PasswordChar = ((char)(resources.GetObject("txtIniY.PasswordChar")));
            this.txtIniY.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtIniY.RightToLeft")));
            this.txtIniY.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtIniY.ScrollBars")));
            this.txtIniY.Size = ((System.Drawing.Size)(resources.GetObject("txtIniY.Size")));
            this.txtIniY.TabIndex = ((int)(resources.GetObject("txtIniY.TabIndex")));
            this.txtIniY.Text = resources.GetString("txtIniY.Text");
            this.txtIniY.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtIniY.TextAlign")));
            this.oToolTip.SetToolTip(this.txtIniY, resources.GetString("txtIniY.ToolTip"));
            this.txtIniY.Visible = ((bool)(resources.GetObject("txtIniY.Visible")));
            this.txtIniY.WordWrap = ((bool)(resources.GetObject("txtIniY.WordWrap")));
            // 
            // chkFixEndY
            // 
            this.chkFixEndY.AccessibleDescription = resources.GetString("chkFixEndY.AccessibleDescription");
            this.chkFixEndY.AccessibleName = resources.GetString("chkFixEndY.AccessibleName");
            this.chkFixEndY.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkFixEndY.Anchor")));
            this.chkFixEndY.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkFixEndY.Appearance")));
            this.chkFixEndY.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkFixEndY.BackgroundImage")));
            this.chkFixEndY.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixEndY.CheckAlign")));
            this.chkFixEndY.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkFixEndY.Dock")));
            this.chkFixEndY.Enabled = ((bool)(resources.GetObject("chkFixEndY.Enabled")));
            this.chkFixEndY.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkFixEndY.FlatStyle")));
            this.chkFixEndY.Font = ((System.Drawing.Font)(resources.GetObject("chkFixEndY.Font")));
            this.chkFixEndY.Image = ((System.Drawing.Image)(resources.GetObject("chkFixEndY.Image")));
            this.chkFixEndY.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixEndY.ImageAlign")));
            this.chkFixEndY.ImageIndex = ((int)(resources.GetObject("chkFixEndY.ImageIndex")));
            this.chkFixEndY.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkFixEndY.ImeMode")));
            this.chkFixEndY.Location = ((System.Drawing.Point)(resources.GetObject("chkFixEndY.Location")));
            this.chkFixEndY.Name = "chkFixEndY";
            this.chkFixEndY.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkFixEndY.RightToLeft")));
            this.chkFixEndY.Size = ((System.Drawing.Size)(resources.GetObject("chkFixEndY.Size")));
            this.chkFixEndY.TabIndex = ((int)(resources.GetObject("chkFixEndY.TabIndex")));
            this.chkFixEndY.Text = resources.GetString("chkFixEndY.Text");
            this.chkFixEndY.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkFixEndY.TextAlign")));
            this.oToolTip.SetToolTip(this.chkFixEndY, resources.GetString("chkFixEndY.ToolTip"));
            this.chkFixEndY.Visible = ((bool)(resources.GetObject("chkFixEndY.Visible")));
            // 
            // txtEndY
            // 
            this.txtEndY.AccessibleDescription = resources.GetString("txtEndY.AccessibleDescription");
            this.txtEndY.AccessibleName = resources.GetString("txtEndY.AccessibleName");
            this.txtEndY.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtEndY.Anchor")));
            this.txtEndY.AutoSize = ((bool)(resources.GetObject("txtEndY.AutoSize")));
            this.txtEndY.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtEndY.BackgroundImage")));
            this.txtEndY.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtEndY.Dock")));
            this.txtEndY.Enabled = ((bool)(resources.GetObject("txtEndY.Enabled")));
            this.txtEndY.Font = ((System.Drawing.Font)(resources.GetObject("txtEndY.Font")));
            this.txtEndY.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtEndY.ImeMode")));
            this.txtEndY.Location = ((System.Drawing.Point)(resources.GetObject("txtEndY.Location")));
            this.txtEndY.MaxLength = ((int)(resources.GetObject("txtEndY.MaxLength")));
            this.txtEndY.Multiline = ((bool)(resources.GetObject("txtEndY.Multiline")));
            this.txtEndY.Name = "txtEndY";
            this.txtEndY.PasswordChar = ((char)(resources.GetObject("txtEndY.PasswordChar")));
            this.txtEndY.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtEndY.RightToLeft")));
            this.txtEndY.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtEndY.ScrollBars")));
            this.txtEndY.Size = ((System.Drawing.Size)(resources.GetObject("txtEndY.Size")));
            this.txtEndY.TabIndex = ((int)(resources.GetObject("txtEndY.TabIndex")));
            this.txtEndY.Text = resources.GetString("txtEndY.Text");
            this.txtEndY.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtEndY.TextAlign")));
            this.oToolTip.SetToolTip(this.txtEndY, resources.GetString("txtEndY.ToolTip"));
            this.txtEndY.Visible = ((bool)(resources.GetObject("txtEndY.Visible")));
            this.txtEndY.WordWrap = ((bool)(resources.GetObject("txtEndY.WordWrap")));
            // 
            // txtDescription
            // 
            this.txtDescription.AccessibleDescription = resources.GetString("txtDescription.AccessibleDescription");
            this.txtDescription.AccessibleName = resources.GetString("txtDescription.AccessibleName");
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtDescription.Anchor")));
            this.txtDescription.AutoSize = ((bool)(resources.GetObject("txtDescription.AutoSize")));
            this.txtDescription.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtDescription.BackgroundImage")));
            this.txtDescription.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtDescription.Dock")));
            this.txtDescription.Enabled = ((bool)(resources.GetObject("txtDescription.Enabled")));
            this.txtDescription.Font = ((System.Drawing.Font)(resources.GetObject("txtDescription.Font")));
            this.txtDescription.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtDescription.ImeMode")));
            this.txtDescription.Location = ((System.Drawing.Point)(resources.GetObject("txtDescription.Location")));
            this.txtDescription.MaxLength = ((int)(resources.GetObject("txtDescription.MaxLength")));
            this.txtDescription.Multiline = ((bool)(resources.GetObject("txtDescription.Multiline")));
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.PasswordChar = ((char)(resources.GetObject("txtDescription.PasswordChar")));
            this.txtDescription.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtDescription.RightToLeft")));
            this.txtDescription.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtDescription.ScrollBars")));
            this.txtDescription.Size = ((System.Drawing.Size)(resources.GetObject("txtDescription.Size")));
            this.txtDescription.TabIndex = ((int)(resources.GetObject("txtDescription.TabIndex")));
            this.txtDescription.Text = resources.GetString("txtDescription.Text");
            this.txtDescription.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtDescription.TextAlign")));
            this.oToolTip.SetToolTip(this.txtDescription, resources.GetString("txtDescription.ToolTip"));
            this.txtDescription.Visible = ((bool)(resources.GetObject("txtDescription.Visible")));
            this.txtDescription.WordWrap = ((bool)(resources.GetObject("txtDescription.WordWrap")));
            // 
            // txtName
            // 
            this.txtName.AccessibleDescription = resources.GetString("txtName.AccessibleDescription");
            this.txtName.AccessibleName = resources.GetString("txtName.AccessibleName");
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtName.Anchor")));
            this.txtName.AutoSize = ((bool)(resources.GetObject("txtName.AutoSize")));
            this.txtName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtName.BackgroundImage")));
            this.txtName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtName.Dock")));
            this.txtName.Enabled = ((bool)(resources.GetObject("txtName.Enabled")));
            this.txtName.Font = ((System.Drawing.Font)(resources.GetObject("txtName.Font")));
            this.txtName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtName.ImeMode")));
            this.txtName.Location = ((System.Drawing.Point)(resources.GetObject("txtName.Location")));
            this.txtName.MaxLength = ((int)(resources.GetObject("txtName.MaxLength")));
            this.txtName.Multiline = ((bool)(resources.GetObject("txtName.Multiline")));
            this.txtName.Name = "txtName";
            this.txtName.PasswordChar = ((char)(resources.GetObject("txtName.PasswordChar")));
            this.txtName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtName.RightToLeft")));
            this.txtName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtName.ScrollBars")));
            this.txtName.Size = ((System.Drawing.Size)(resources.GetObject("txtName.Size")));
            this.txtName.TabIndex = ((int)(resources.GetObject("txtName.TabIndex")));
            this.txtName.Text = resources.GetString("txtName.Text");
            this.txtName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtName.TextAlign")));
            this.oToolTip.SetToolTip(this.txtName, resources.GetString("txtName.ToolTip"));
            this.txtName.Visible = ((bool)(resources.GetObject("txtName.Visible")));
            this.txtName.WordWrap = ((bool)(resources.GetObject("txtName.WordWrap")));
            // 
            // lblCaption0
            // 
            this.lblCaption0.AccessibleDescription = resources.GetString("lblCaption0.AccessibleDescription");
            this.lblCaption0.AccessibleName = resources.GetString("lblCaption0.AccessibleName");
            this.lblCaption0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption0.Anchor")));
            this.lblCaption0.AutoSize = ((bool)(resources.GetObject("lblCaption0.AutoSize")));
            this.lblCaption0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption0.Dock")));
            this.lblCaption0.Enabled = ((bool)(resources.GetObject("lblCaption0.Enabled")));
            this.lblCaption0.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption0.Font")));
            this.lblCaption0.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption0.Image")));
            this.lblCaption0.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption0.ImageAlign")));
            this.lblCaption0.ImageIndex = ((int)(resources.GetObject("lblCaption0.ImageIndex")));
            this.lblCaption0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption0.ImeMode")));
            this.lblCaption0.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption0.Location")));
            this.lblCaption0.Name = "lblCaption0";
            this.lblCaption0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption0.RightToLeft")));
            this.lblCaption0.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption0.Size")));
            this.lblCaption0.TabIndex = ((int)(resources.GetObject("lblCaption0.TabIndex")));
            this.lblCaption0.Text = resources.GetString("lblCaption0.Text");
            this.lblCaption0.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption0.TextAlign")));
            this.oToolTip.SetToolTip(this.lblCaption0, resources.GetString("lblCaption0.ToolTip"));
            this.lblCaption0.Visible = ((bool)(resources.GetObject("lblCaption0.Visible")));
            // 
            // lblCaption1
            // 
            this.lblCaption1.AccessibleDescription = resources.GetString("lblCaption1.AccessibleDescription");
            this.lblCaption1.AccessibleName = resources.GetString("lblCaption1.AccessibleName");
            this.lblCaption1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption1.Anchor")));
            this.lblCaption1.AutoSize = ((bool)(resources.GetObject("lblCaption1.AutoSize")));
            this.lblCaption1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption1.Dock")));
            this.lblCaption1.Enabled = ((bool)(resources.GetObject("lblCaption1.Enabled")));
            this.lblCaption1.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption1.Font")));
            this.lblCaption1.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption1.Image")));
            this.lblCaption1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption1.ImageAlign")));
            this.lblCaption1.ImageIndex = ((int)(resources.GetObject("lblCaption1.ImageIndex")));
            this.lblCaption1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption1.ImeMode")));
            this.lblCaption1.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption1.Location")));
            this.lblCaption1.Name = "lblCaption1";
            this.lblCaption1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption1.RightToLeft")));
            this.lblCaption1.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption1.Size")));
            this.lblCaption1.TabIndex = ((int)(resources.GetObject("lblCaption1.TabIndex")));
            this.lblCaption1.Text = resources.GetString("lblCaption1.Text");
            this.lblCaption1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption1.TextAlign")));
            this.oToolTip.SetToolTip(this.lblCaption1, resources.GetString("lblCaption1.ToolTip"));
            this.lblCaption1.Visible = ((bool)(resources.GetObject("lblCaption1.Visible")));
            // 
            // lblCaption2
            // 
            this.lblCaption2.AccessibleDescription = resources.GetString("lblCaption2.AccessibleDescription");
            this.lblCaption2.AccessibleName = resources.GetString("lblCaption2.AccessibleName");
            this.lblCaption2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption2.Anchor")));
            this.lblCaption2.AutoSize = ((bool)(resources.GetObject("lblCaption2.AutoSize")));
            this.lblCaption2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption2.Dock")));
            this.lblCaption2.Enabled = ((bool)(resources.GetObject("lblCaption2.Enabled")));
            this.lblCaption2.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption2.Font")));
            this.lblCaption2.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption2.Image")));
            this.lblCaption2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption2.ImageAlign")));
            this.lblCaption2.ImageIndex = ((int)(resources.GetObject("lblCaption2.ImageIndex")));
            this.lblCaption2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption2.ImeMode")));
            this.lblCaption2.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption2.Location")));
            this.lblCaption2.Name = "lblCaption2";
            this.lblCaption2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption2.RightToLeft")));
            this.lblCaption2.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption2.Size")));
            this.lblCaption2.TabIndex = ((int)(resources.GetObject("lblCaption2.TabIndex")));
            this.lblCaption2.Text = resources.GetString("lblCaption2.Text");
            this.lblCaption2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption2.TextAlign")));
            this.oToolTip.SetToolTip(this.lblCaption2, resources.GetString("lblCaption2.ToolTip"));
            this.lblCaption2.Visible = ((bool)(resources.GetObject("lblCaption2.Visible")));
            // 
            // lblCaption3
            // 
            this.lblCaption3.AccessibleDescription = resources.GetString("lblCaption3.AccessibleDescription");
            this.lblCaption3.AccessibleName = resources.GetString("lblCaption3.AccessibleName");
            this.lblCaption3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption3.Anchor")));
            this.lblCaption3.AutoSize = ((bool)(resources.GetObject("lblCaption3.AutoSize")));
            this.lblCaption3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption3.Dock")));
            this.lblCaption3.Enabled = ((bool)(resources.GetObject("lblCaption3.Enabled")));
            this.lblCaption3.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption3.Font")));
            this.lblCaption3.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption3.Image")));
            this.lblCaption3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption3.ImageAlign")));
            this.lblCaption3.ImageIndex = ((int)(resources.GetObject("lblCaption3.ImageIndex")));
            this.lblCaption3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption3.ImeMode")));
            this.lblCaption3.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption3.Location")));
            this.lblCaption3.Name = "lblCaption3";
            this.lblCaption3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption3.RightToLeft")));
            this.lblCaption3.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption3.Size")));
            this.lblCaption3.TabIndex = ((int)(resources.GetObject("lblCaption3.TabIndex")));
            this.lblCaption3.Text = resources.GetString("lblCaption3.Text");
            this.lblCaption3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption3.TextAlign")));
            this.oToolTip.SetToolTip(this.lblCaption3, resources.GetString("lblCaption3.ToolTip"));
            this.lblCaption3.Visible = ((bool)(resources.GetObject("lblCaption3.Visible")));
            // 
            // lblCaption4
            // 
            this.lblCaption4.AccessibleDescription = resources.GetString("lblCaption4.AccessibleDescription");
            this.lblCaption4.AccessibleName = resources.GetString("lblCaption4.AccessibleName");
            this.lblCaption4.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption4.Anchor")));
            this.lblCaption4.AutoSize = ((bool)(resources.GetObject("lblCaption4.AutoSize")));
            this.lblCaption4.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption4.Dock")));
            this.lblCaption4.Enabled = ((bool)(resources.GetObject("lblCaption4.Enabled")));
            this.lblCaption4.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption4.Font")));
            this.lblCaption4.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption4.Image")));
            this.lblCaption4.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption4.ImageAlign")));
            this.lblCaption4.ImageIndex = ((int)(resources.GetObject("lblCaption4.ImageIndex")));
            this.lblCaption4.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption4.ImeMode")));
            this.lblCaption4.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption4.Location")));
            this.lblCaption4.Name = "lblCaption4";
            this.lblCaption4.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption4.RightToLeft")));
            this.lblCaption4.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption4.Size")));
            this.lblCaption4.TabIndex = ((int)(resources.GetObject("lblCaption4.TabIndex")));
            this.lblCaption4.Text = resources.GetString("lblCaption4.Text");
            this.lblCaption4.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption4.TextAlign")));
            this.oToolTip.SetToolTip(this.lblCaption4, resources.GetString("lblCaption4.ToolTip"));
            this.lblCaption4.Visible = ((bool)(resources.GetObject("lblCaption4.Visible")));
            // 
            // label1
            // 
            this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
            this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
            this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
            this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
            this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
            this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
            this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
            this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
            this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
            this.label1.Name = "label1";
            this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
            this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
            this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
            this.oToolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
            // 
            // cTemplateItemPage
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblCaption4);
            this.Controls.Add(this.chkFixEndY);
            this.Controls.Add(this.txtEndY);
            this.Controls.Add(this.lblCaption3);
            this.Controls.Add(this.chkFixIniY);
            this.Controls.Add(this.txtIniY);
            this.Controls.Add(this.lblCaption2);
            this.Controls.Add(this.chkFixEndX);
            this.Controls.Add(this.txtEndX);
            this.Controls.Add(this.lblCaption1);
            this.Controls.Add(this.chkFixIniX);
            this.Controls.Add(this.txtIniX);
            this.Controls.Add(this.lblCaption0);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "cTemplateItemPage";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
        }
        
        public override string GetTitle()
        {
            // The title is the same resource string for every item, not the item's name.
            return LORVETEC.Data.ResourceHelper.GetString("Application.PromptGeneral");
        }

        public override bool IsDirty()
        {
            // Rebuilds both rectangles from the current control values, so any edit that changes a
            // parsed number, a check box, the name or the description counts as dirty.
            System.Drawing.Rectangle rcClientRect = GetClientRectangle();
            System.Drawing.RectangleB rcFixedRect = GetFixedRectangle();

            return (rcClientRect != m_oRefObject.ClientRectangle) ||
                   (rcFixedRect != m_oRefObject.FixedRectangle) ||
                   (txtName.Text != m_oRefObject.Name) ||
                   (txtDescription.Text != m_oRefObject.Description);
        }

        public override void Initialize()
        {
            if (m_oRefObject == null)
                return;

            txtIniX.Text = m_oRefObject.ClientRectangle.Left.ToString();
            txtIniY.Text = m_oRefObject.ClientRectangle.Top.ToString();

            // The End boxes hold width and height, not right and bottom coordinates.
            txtEndX.Text = m_oRefObject.ClientRectangle.Width.ToString();
            txtEndY.Text = m_oRefObject.ClientRectangle.Height.ToString();

            chkFixIniX.Checked = m_oRefObject.FixedRectangle.Left;
            chkFixIniY.Checked = m_oRefObject.FixedRectangle.Top;

            chkFixEndX.Checked = m_oRefObject.FixedRectangle.Right;
            chkFixEndY.Checked = m_oRefObject.FixedRectangle.Bottom;

            txtName.Text = m_oRefObject.Name;
            txtDescription.Text = m_oRefObject.Description;
        }

        public override void UpdateData()
        {
            if (m_oRefObject == null) return;

            m_oRefObject.ClientRectangle = GetClientRectangle();
            m_oRefObject.FixedRectangle = GetFixedRectangle();
            m_oRefObject.Name = txtName.Text;
            m_oRefObject.Description = txtDescription.Text;                        
        }

        public override void CancelData()
        {
            //Nothing to do
        }

        public override bool HandleObject(Object oRefObject)
        {
            // Both sides are typed object, so this is reference identity: a distinct but equal
            // item gives false.
            return (object)m_oRefObject == oRefObject;
        }

        #endregion

        #region Internal methods  ************************************************

        private System.Drawing.Rectangle GetClientRectangle()
        {
            // With boxes reading 10, 20, 100 and 50 the result is Rectangle(10, 20, 100, 50),
            // whose right edge is 110.
            int iLeft = System.ClassHelper.ToInt32(txtIniX.Text);
            int iTop = System.ClassHelper.ToInt32(txtIniY.Text);

            int iWidth = System.ClassHelper.ToInt32(txtEndX.Text);
            int iHeight = System.ClassHelper.ToInt32(txtEndY.Text);

            return new System.Drawing.Rectangle(iLeft, iTop, iWidth, iHeight);
        }

        private System.Drawing.RectangleB GetFixedRectangle()
        {
            // Check boxes are passed in IniX, IniY, EndX, EndY order, and Initialize fills them
            // from Left, Top, Right and Bottom. A load followed by a save therefore leaves the
            // flags unchanged only if the constructor takes them in that order.
            return new System.Drawing.RectangleB(chkFixIniX.Checked, chkFixIniY.Checked,
                                   chkFixEndX.Checked, chkFixEndY.Checked);
        }

        #endregion
    }
}
