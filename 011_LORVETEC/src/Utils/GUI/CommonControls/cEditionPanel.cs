using System;
using System.Windows.Forms;
using System.Drawing;
using LORVETEC.Utils.GUI.CommonControls.EditionPanel;
using System.ComponentModel;
using System.Drawing.Design;

namespace LORVETEC.Utils.GUI.CommonControls
{
    /// <summary>
    /// Panel de edición (que contendrá componentes) que incluye botón de edición, 
    /// eliminación, título y que muestra un texto al pulsar observar (cuando no hay 
    /// componentes en su interior)
    /// </summary>
    public class cEditionPanel : UserControl
    {

        #region Declaración de tipos

        /// <summary>
        /// Controlador de eventos para cuando se termina el proceso de edición
        /// </summary>
        public delegate void EditFinishedHandler(object sender, DialogResult oEditResult);

        #endregion
        #region Atributos de clase

        protected bool m_bButtonsVisible = true;
        private System.ComponentModel.IContainer components;
        private Panel m_stButtons;
        private Button m_btDelete;

        private cBevelLabel m_stLabel;
        private Panel m_stCaption;
        #endregion

        /// <summary>
        /// Watcher que controla y sincroniza el estado de habilitación /
        /// deshabilitación de controles
        /// </summary>
        protected cControlEnabledStatusWatcher m_oControlEnabledStatusWatcher;
        protected Panel m_stContent;

        private Label m_stEmptyLabel;

        protected Panel m_stContentControl;

        protected Button m_btEdit;

        private bool m_bEditing;

        private bool m_bAllowEdit = true;

        private bool m_bAutoHideButtons;
        private Control m_oContentControl;

        /// <summary>
        /// libera recursos
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_stButtons = new System.Windows.Forms.Panel();
            this.m_btDelete = new System.Windows.Forms.Button();
            this.m_btEdit = new System.Windows.Forms.Button();
            this.m_stLabel = new LORVETEC.Utils.GUI.CommonControls.cBevelLabel();
            this.m_stCaption = new System.Windows.Forms.Panel();
            this.m_oControlEnabledStatusWatcher = new LORVETEC.Utils.GUI.CommonControls.cControlEnabledStatusWatcher(this.components);
            this.m_stContent = new System.Windows.Forms.Panel();
            this.m_stContentControl = new System.Windows.Forms.Panel();
            this.m_stEmptyLabel = new System.Windows.Forms.Label();

            this.m_stButtons.SuspendLayout();
            this.m_stCaption.SuspendLayout();
            this.m_stContent.SuspendLayout();
            this.SuspendLayout();

            // 
            // m_stButtons
            // 
            this.m_stButtons.Controls.Add(this.m_btDelete);
            this.m_stButtons.Controls.Add(this.m_btEdit);
            this.m_stButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_stButtons, false);
            this.m_stButtons.Location = new System.Drawing.Point(0, 346);
            this.m_stButtons.Name = "m_stButtons";
            this.m_stButtons.Size = new System.Drawing.Size(492, 40);
            this.m_stButtons.TabIndex = 11;
            // 
            // m_btDelete
            // 
            this.m_btDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_btDelete, false);
            this.m_btDelete.Image = global::LORVETEC.Utils.GUI.Properties.Resources.strike2;
            this.m_btDelete.Location = new System.Drawing.Point(311, 6);
            this.m_btDelete.Name = "m_btDelete";
            this.m_btDelete.Size = new System.Drawing.Size(84, 27);
            this.m_btDelete.TabIndex = 7;
            this.m_btDelete.Text = "Eliminar";
            this.m_btDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_btDelete.UseVisualStyleBackColor = true;
            this.m_btDelete.Visible = false;
            this.m_btDelete.Click += new System.EventHandler(m_btDelete_Click);
            // 
            // m_btEdit
            // 
            this.m_btEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_btEdit, false);
            this.m_btEdit.Image = global::LORVETEC.Utils.GUI.Properties.Resources.Select;
            this.m_btEdit.Location = new System.Drawing.Point(401, 6);
            this.m_btEdit.Name = "m_btEdit";
            this.m_btEdit.Size = new System.Drawing.Size(84, 27);
            this.m_btEdit.TabIndex = 7;
            this.m_btEdit.Text = "Editar";
            this.m_btEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_btEdit.UseVisualStyleBackColor = true;
            this.m_btEdit.Click += new System.EventHandler(m_btEdit_Click);
            // 
            // m_stLabel
            // 
            this.m_stLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_stLabel, false);
            this.m_stLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_stLabel.Location = new System.Drawing.Point(4, 4);
            this.m_stLabel.Margin = new System.Windows.Forms.Padding(4);
            this.m_stLabel.Name = "m_stLabel";
            this.m_stLabel.Size = new System.Drawing.Size(484, 13);
            this.m_stLabel.TabIndex = 9;
            this.m_stLabel.Text = "label1";
            this.m_stLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_stCaption
            // 
            this.m_stCaption.Controls.Add(this.m_stLabel);
            this.m_stCaption.Dock = DockStyle.Top;
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_stCaption, false);
            this.m_stCaption.Location = new System.Drawing.Point(0, 0);
            this.m_stCaption.Name = "m_stCaption";
            this.m_stCaption.Size = new System.Drawing.Size(492, 27);
            this.m_stCaption.TabIndex = 12;
            this.m_stCaption.Visible = false;
            // 
            // m_stContent
            // 
            this.m_stContent.Controls.Add(this.m_stContentControl);
            this.m_stContent.Controls.Add(this.m_stCaption);
            this.m_stContent.Dock = DockStyle.Fill;
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_stContent, false);
            this.m_stContent.Location = new System.Drawing.Point(0, 0);
            this.m_stContent.Name = "m_stContent";
            this.m_stContent.Size = new System.Drawing.Size(492, 346);
            this.m_stContent.TabIndex = 13;
            // 
            // m_stContentControl
            // 
            this.m_stContentControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_stContentControl, false);
            this.m_stContentControl.Location = new System.Drawing.Point(0, 27);
            this.m_stContentControl.Name = "m_stContentControl";
            this.m_stContentControl.Size = new System.Drawing.Size(492, 319);
            this.m_stContentControl.TabIndex = 13;
            // 
            // m_stEmptyLabel
            // 
            this.m_stEmptyLabel.Dock = DockStyle.Fill;
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_stEmptyLabel, false);
            this.m_stEmptyLabel.ForeColor = System.Drawing.Color.Blue;
            this.m_stEmptyLabel.Location = new System.Drawing.Point(0, 0);
            this.m_stEmptyLabel.Name = "m_stEmptyLabel";
            this.m_stEmptyLabel.Size = new System.Drawing.Size(492, 346);
            this.m_stEmptyLabel.TabIndex = 13;
            this.m_stEmptyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // cEditionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stContent);
            this.Controls.Add(this.m_stEmptyLabel);
            this.Controls.Add(this.m_stButtons);
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this, false);
            this.Name = "cEditionPanel";
            this.Size = new System.Drawing.Size(492, 386);
            this.m_stButtons.ResumeLayout(false);
            this.m_stCaption.ResumeLayout(false);
            this.m_stContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public cEditionPanel()
        {
            this.InitializeComponent();
            // This is a virtual call. A derived RefreshGUI runs before the derived constructor
            // body, when derived fields are still unset.
            this.RefreshGUI();
        }
        #endregion

        #region Propiedades públicas

        /// <summary>
        /// Muestra el dialogo de edición para el panel de edición
        /// </summary>
        /// <returns>Devuelve el valor pasado al cerrar el dialogo de edición</returns>
        public virtual DialogResult Edit()
        {
            // With editing disallowed, no events are raised and no dialog is shown.
            if (!this.AllowEdit)
                return DialogResult.Cancel;

            // Set before OnEditStarted so handlers and overrides already see Editing as true. The
            // refresh then hides the buttons for the duration of the dialog.
            this.m_bEditing = true;
            this.OnEditStarted();
            this.RefreshGUI();

            cEditionPanelModalForm oModalForm = new cEditionPanelModalForm();
            // Captured before Content is assigned, because assigning it moves the panel into the
            // dialog and its size may change there.
            Size oTamañoAnterior = this.m_stContent.Size;

            oModalForm.Content = this.m_stContent;

            // Ajustamos el tamaño del Form modal
            Size oModalFormSize = oModalForm.Size;
            // The dialog grows by the size the content lost inside it. For example, a panel of
            // 492x346 that ends up 400x300 in the form enlarges the form by 92x46.
            oModalFormSize.Width += oTamañoAnterior.Width - oModalForm.Content.Width;
            oModalFormSize.Height += oTamañoAnterior.Height - oModalForm.Content.Height;
            oModalForm.Size = oModalFormSize;

            // The caption image is scaled to a 16x16 icon for the dialog title bar.
            oModalForm.Icon = GraphicUtils.ConvertToIcon(this.Image, 16, 16);
            oModalForm.Text = this.Caption;
            oModalForm.AcceptClick += new CancelEventHandler(this.oModalForm_AcceptClick);
            DialogResult eEditResult = oModalForm.ShowDialog();
            // The handler is detached once the dialog closes, so accept clicks are relayed only
            // during this edit.
            oModalForm.AcceptClick -= new CancelEventHandler(this.oModalForm_AcceptClick);

            // The panel is reparented before the dialog is disposed, since disposing a form also
            // disposes the controls it still contains.
            this.m_stContent.Parent = this;
            // Index 0 puts the panel back at the front of the z-order, where it was added first.
            // Docking then gives the bottom-docked buttons their space before this Fill panel
            // takes the rest.
            this.Controls.SetChildIndex(this.m_stContent, 0);

            oModalForm.Content = null;

            oModalForm.Dispose();

            // Cleared before OnEditFinished so overrides that refresh see Editing as false.
            this.m_bEditing = false;
            this.OnEditFinished(eEditResult);
            this.RefreshGUI();

            return eEditResult;
        }

        /// <summary>
        /// Refresca la interfaz de usuario
        /// </summary>
        protected virtual void RefreshGUI()
        {
            // Buttons stay hidden while the dialog is open.
            bool bShowButtons = !this.m_bEditing && this.m_bButtonsVisible;

            // With auto-hide on, an empty panel never shows buttons, whatever ShowButtons says.
            if (this.m_bAutoHideButtons && this.m_oContentControl == null)
                bShowButtons = false;

            // Editing is enabled only when AllowEdit permits it and a content control exists.
            this.m_btEdit.Enabled = this.m_bAllowEdit && !(this.m_oContentControl == null);

            this.m_stButtons.Visible = bShowButtons;
            // Exactly one of the content panel and the empty label is visible.
            this.m_stContent.Visible = !(this.m_oContentControl == null);
            this.m_stEmptyLabel.Visible = !this.m_stContent.Visible;
        }

        /// <summary>
        /// Icono que aparecerá en la caption del panel de edición  y en el form de edición
        /// si se muestra el dialogo
        /// </summary>
        public virtual Image Image
        {
            get { return this.m_stLabel.Image; }
            set { this.m_stLabel.Image = value; }
        }

        /// <summary>
        /// Título que aparecerá en la caption del panel de edición y en el form de edición
        /// si se muestra el dialogo
        /// </summary>
        public String Caption
        {
            get { return this.m_stLabel.Text; }
            set { this.m_stLabel.Text = value; }
        }

        /// <summary>
        /// Mostrar el título del panel de edición
        /// </summary>
        public bool CaptionVisible
        {
            get { return this.m_stCaption.Visible; }
            set { this.m_stCaption.Visible = value; }
        }

        /// <summary>
        /// Control que será mostrado en lugar del texto de observación
        /// </summary>
        public virtual Control ContentControl
        {
            get { return this.m_oContentControl; }
            set
            {
                // Suspended so detaching the old control and attaching the new one cause only one
                // layout pass.
                this.SuspendLayout();

                // The previous control is detached so that only one control ever sits in the
                // content area. A null value leaves the area empty and shows the empty text.
                if (this.m_oContentControl != null)
                    this.m_oContentControl.Parent = null;

                this.m_oContentControl = value;

                if (this.m_oContentControl != null)
                    this.m_oContentControl.Parent = this.m_stContentControl;

                this.RefreshGUI();

                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Indica si el panel de edición muestra botones (editar, eliminar) o no
        /// </summary>
        [DefaultValue(true)]
        public virtual bool ShowButtons
        {
            get { return this.m_bButtonsVisible; }
            set
            {
                this.m_bButtonsVisible = value;
                this.RefreshGUI();
            }
        }

        /// <summary>
        /// Ocultar automáticamente los botones si es necesario
        /// </summary>
        [DefaultValue(false)]
        public virtual bool AutoHideButtons
        {
            get { return this.m_bAutoHideButtons; }
            set { this.m_bAutoHideButtons = value; }
        }

        /// <summary>
        /// Texto mostrado cuando no hay ningún control en el Destino
        /// </summary>
        public String EmptyText
        {
            get { return this.m_stEmptyLabel.Text; }
            set { this.m_stEmptyLabel.Text = value; }
        }

        /// <summary>
        /// Determina si se está realizando la edición o no
        /// </summary>
        public bool Editing
        {
            get { return this.m_bEditing; }
        }

        /// <summary>
        /// Evento que se produce cuando comienza el proceso de edición
        /// </summary>
        public event EventHandler EditStarted;

        /// <summary>
        /// Evento que se produce cuando TERMINA el proceso de edición
        /// </summary>
        public event EditFinishedHandler EditFinished;

        /// <summary>
        /// Evento invocado cuando comienza el proceso de edición
        /// </summary>
        protected virtual void OnEditStarted()
        {
            if (this.EditStarted != null)
                this.EditStarted(this, null);
        }

        /// <summary>
        /// Evento invocado cuando TERMINA el proceso de edición
        /// </summary>
        protected virtual void OnEditFinished(DialogResult oResult)
        {
            if (this.EditFinished != null)
                this.EditFinished(this, oResult);
        }

        private void m_btEdit_Click(object sender, EventArgs e)
        {
            if (!this.AllowEdit)
                return;

            this.Edit();
        }

        /// <summary>
        /// Evento invocado cuando se pulsa el boton Aceptar
        /// </summary>
        public event CancelEventHandler AcceptClicked;

        protected virtual void OnAcceptClick(CancelEventArgs e)
        {
            if (this.AcceptClicked != null)
                this.AcceptClicked(this, e);
        }

        private void oModalForm_AcceptClick(object sender, CancelEventArgs e)
        {
            this.OnAcceptClick(e);
        }

        /// <summary>
        /// Evento invocado cuando se pulsa el botón Eliminar
        /// </summary>
        public event EventHandler DeleteClicked;

        protected virtual void OnDeleteClick()
        {
            // Delete requests are ignored while the edit dialog is open.
            if (this.m_bEditing)
                return;

            if (this.DeleteClicked != null)
                this.DeleteClicked(this, null);
        }

        /// <summary>
        /// Edición permitida
        /// </summary>
        public bool AllowEdit
        {
            // RefreshGUI combines the stored value with whether a content control exists.
            get { return this.m_btEdit.Enabled; }
            set { this.m_bAllowEdit = value; this.m_btEdit.Enabled = value; }
        }

        /// <summary>
        /// Eliminación permitida
        /// </summary>
        public bool AllowDelete
        {
            // The delete button is created hidden, so deletion is off until this is set.
            get { return this.m_btDelete.Visible; }
            set { this.m_btDelete.Visible = value; }
        }

        private void m_btDelete_Click(object sender, EventArgs e)
        {
            if (!this.AllowDelete)
                return;

            this.OnDeleteClick();
        }

        #endregion
    }
}
