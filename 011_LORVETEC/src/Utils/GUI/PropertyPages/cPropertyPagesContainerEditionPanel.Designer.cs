using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Utils.GUI.PropertyPages
{
    /// <summary>
    /// Panel de edición que encapsula un cPropertyPagesContainer
    /// </summary>
    public class cPropertyPagesContainerEditionPanel : cEditionPanel, iPropertyPageContainer, iPropertyPageOperations, IWin32Window, iPropertyPageEvents
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Contenedor de páginas de propiedades
        /// </summary>
        private cPropertyPagesContainer m_oPPContainer;

        /// <summary>
        /// Mostrar los botones
        /// </summary>
        private bool m_bShowButtons = true;

        /// <summary>
        /// Contenedor de solo lectura
        /// </summary>
        private bool m_bReadOnly;

        /// <summary>
        /// libera recursos
        /// </summary>
        protected override void Dispose ( bool disposing )
        {
            if ( disposing && ( components != null ) )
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
        private void InitializeComponent ()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cPropertyPagesContainerEditionPanel));
            this.m_oPPContainer = new LORVETEC.Utils.GUI.PropertyPages.cPropertyPagesContainer();
            this.m_stContent.SuspendLayout();
            this.m_stContentControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stContentControl
            // 
            this.m_stContentControl.Controls.Add(this.m_oPPContainer);
            this.m_stContentControl.Location = new System.Drawing.Point(0, 0);
            this.m_stContentControl.Size = new System.Drawing.Size(492, 346);
            // 
            // m_oPPContainer
            // 
            this.m_oPPContainer.AutoHideButtons = false;
            this.m_oPPContainer.Dirty = false;
            this.m_oPPContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this.m_oPPContainer, false);
            this.m_oPPContainer.Image = ((System.Drawing.Image)(resources.GetObject("m_oPPContainer.Image")));
            this.m_oPPContainer.Location = new System.Drawing.Point(0, 0);
            this.m_oPPContainer.Name = "m_oPPContainer";
            this.m_oPPContainer.NonDirtyCancelText = "Cerrar";
            this.m_oPPContainer.ShowBanner = false;
            this.m_oPPContainer.ShowButtons = false;
            this.m_oPPContainer.Size = new System.Drawing.Size(492, 346);
            this.m_oPPContainer.TabIndex = 0;
            this.m_oPPContainer.ObjectUpdated += new PropertyPageEvent(this.m_oPPContainer_ObjectUpdated);
            this.m_oPPContainer.ReadOnlyChanged += new BoolPropertyPageEvent(this.m_oPPContainer_ReadOnlyChanged);
            this.m_oPPContainer.DirtyChanged += new BoolPropertyPageEvent(this.m_oPPContainer_DirtyChanged);
            this.m_oPPContainer.OnOk += new System.EventHandler(this.m_oPPContainer_OnOk);
            this.m_oPPContainer.PropertyPageEvent += new PropertyPageEvent(this.m_oPPContainer_PropertyPageEvent);
            this.m_oPPContainer.OnCancel += new cPropertyPagesContainer.CancelEventHandler(this.m_oPPContainer_OnCancel);
            this.m_oPPContainer.UpdateCancelled += new PropertyPageEvent(this.m_oPPContainer_UpdateCancelled);
            // 
            // cPropertyPagesContainerEditionPanel
            // 
            this.AllowEdit = true;
            this.AutoHideButtons = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "PropertyPageContainer";
            this.m_oControlEnabledStatusWatcher.SetEnabledStatusWatch(this, false);
            this.Name = "cPropertyPagesContainerEditionPanel";
            this.m_stContent.ResumeLayout(false);
            this.m_stContentControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public cPropertyPagesContainerEditionPanel ()
        {
            this.InitializeComponent();

            base.ShowButtons = this.m_bShowButtons;
            base.ContentControl = this.m_oPPContainer;
            this.ReadOnly = this.m_bReadOnly;
        }

        #region Métodos públicos de la interfaz iPropertyPageContainer

        /// <summary>
        /// Asigna las páginas de propiedades del objeto indicado al contenedor (del
        /// panel de edición)
        /// </summary>
        /// <param name="oObj">Objeto cuyas páginas de propiedades se mostraran</param>
        public void SetPropertyPages ( Object oObj )
        {
            this.m_oPPContainer.SetPropertyPages(oObj);
            this.RefreshGUI();
        }

        /// <summary>
        /// Asigna una página de propiedades al contenedor de páginas (del panel de edición)
        /// </summary>
        /// <param name="oPropPage">Página a asignar</param>
        public void SetPropertyPages ( cPropertyPage oPropPage )
        {
            this.m_oPPContainer.SetPropertyPages(oPropPage);
            this.RefreshGUI();
        }

        /// <summary>
        /// Asigna un conjunto de páginas de propiedades al contenedor de páginas (del panel de edición)
        /// </summary>
        /// <param name="lPropPages">Páginas a asignar</param>
        public void SetPropertyPages ( List<cPropertyPage> lPropPages )
        {
            this.m_oPPContainer.SetPropertyPages(lPropPages);
            this.RefreshGUI();
        }

        /// <summary>
        /// Elimina todas las referencias de páginas de propiedades
        /// </summary>
        public void Clear ()
        {
            this.m_oPPContainer.Clear();
        }

        /// <summary>
        /// Panel que actúa como cabecera cuando se muestran páginas de propiedades
        /// </summary>
        [DefaultValue(null)]
        public override Image Image
        {
            get { return base.Image; }
            set
            {
                this.m_oPPContainer.Image = value;
                base.Image = value;
            }
        }

        /// <summary>
        /// Determina si se muestra o no el panel de cabecera
        /// </summary>
        [DefaultValue(true)]
        public bool ShowBanner
        {
            get { return this.m_oPPContainer.ShowBanner; }
            set { this.m_oPPContainer.ShowBanner = value; }
        }

        /// <summary>
        /// Palabra a mostrar cuando el contenedor no tiene páginas
        /// </summary>
        [DefaultValue( "El objeto no tiene páginas de propiedades" )]
        public string EmptyText
        {
            get { return this.m_oPPContainer.EmptyText; }
            set { this.m_oPPContainer.EmptyText = value; }
        }

        /// <summary>
        /// Texto del botón de cancelar cuando no están modificadas los datos del objeto
        /// </summary>
        public string NonDirtyCancelText
        {
            get
            { return this.m_oPPContainer.NonDirtyCancelText; }
            set
            { this.m_oPPContainer.NonDirtyCancelText = value; }
        }

        /// <summary>
        /// Indica si el panel del contenedor de propiedades debe redimensionarse
        /// automáticamente al tamaño de las páginas
        /// </summary>
        [DefaultValue( false )]
        public bool AdoptPagesSize
        {
            get
            { return this.m_oPPContainer.AdoptPagesSize; }
            set
            { this.m_oPPContainer.AdoptPagesSize = value; }
        }

        /// <summary>
        /// Tamaño actual de area de páginas
        /// </summary>
        public Size PropertyPagesAreaSize
        {
            get { return this.m_oPPContainer.PropertyPagesAreaSize; }
        }

        /// <summary>
        /// Colección de páginas de propiedades que tiene el contenedor
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<cPropertyPage> PropertyPages
        {
            get
            { return this.m_oPPContainer.PropertyPages; }
            set
            { this.SetPropertyPages(value); }
        }

        /// <summary>
        /// Refrescar el estado de habilitación / deshabilitación de los controles windows
        /// relacionados con la selección/dessección de los controles origen y destino
        /// </summary>
        public void RefreshStatus ()
        {
            this.m_oPPContainer.RefreshStatus();
        }

        /// <summary>
        /// Indica si el contenedor es de solo lectura
        /// </summary>
        [DefaultValue( false )]
        public bool ReadOnly
        {
            get { return this.m_bReadOnly; }
            set
            {
                this.m_bReadOnly = value;
                this.RefreshGUI();
            }
        }

        /// <summary>
        /// Indica si los datos del objeto han variado o no
        /// </summary>
        [Browsable( false )]
        public bool Dirty
        {
            get { return this.m_oPPContainer.Dirty; }
            set { this.m_oPPContainer.Dirty = value; }
        }

        /// <summary>
        /// Actualizar el objeto con los datos del contenedor de páginas
        /// </summary>
        public void UpdateObject ()
        {
            this.m_oPPContainer.UpdateObject();
        }

        /// <summary>
        /// Cancelar la actualización del objeto, retornando al estado anterior de los datos
        /// abiertos en el contenedor de páginas de propiedades
        /// </summary>
        public void CancelUpdate ()
        {
            this.m_oPPContainer.CancelUpdate();
        }

        /// <summary>
        /// Evento lanzado cuando el contenedor ha terminado su tarea
        /// </summary>
        public event EventHandler OnOk;

        /// <summary>
        /// Evento lanzado cuando el contenedor ha sido cancelado
        /// </summary>
        public event cPropertyPagesContainer.CancelEventHandler OnCancel;

        /// <summary>
        /// Evento lanzado cuando se ha actualizado el objeto
        /// </summary>
        public event PropertyPageEvent ObjectUpdated;

        /// <summary>
        /// Evento lanzado cuando no se modifico el objeto y se cancelaron los cambios
        /// </summary>
        public event PropertyPageEvent UpdateCancelled;

        /// <summary>
        /// Evento lanzado cuando la propiedad Dirty cambio
        /// </summary>
        public event BoolPropertyPageEvent DirtyChanged;

        /// <summary>
        /// Evento lanzado cuando la propiedad ReadOnly cambio
        /// </summary>
        public event BoolPropertyPageEvent ReadOnlyChanged;

        /// <summary>
        /// Evento invocado cuando un control de cualquier página invoca a test.
        /// El programador debe extender o esuchar este evento segun sus necesidades
        /// </summary>
        public event PropertyPageEvent PropertyPageEvent;

        #endregion

        private void m_oPPContainer_DirtyChanged ( cPropertyPage sender , bool bValue )
        {
            this.OnDirtyChanged(sender, bValue);
        }

        private void m_oPPContainer_ObjectUpdated ( cPropertyPage sender , object oData )
        {
            this.OnObjectUpdated(sender, oData);
        }

        private void m_oPPContainer_OnCancel ( object sender , bool bDirty )
        {
            if ( this.OnCancel != null )
                this.OnCancel(sender, bDirty);
        }

        private void m_oPPContainer_OnOk ( object sender , EventArgs e )
        {
            if ( this.OnOk != null )
                this.OnOk(sender, e);
        }

        private void m_oPPContainer_PropertyPageEvent ( cPropertyPage sender , object oData )
        {
            this.OnPropertyPageEvent(sender, oData);
        }

        private void m_oPPContainer_ReadOnlyChanged ( cPropertyPage sender , bool bValue )
        {
            this.OnReadOnlyChanged(sender, bValue);
        }

        private void m_oPPContainer_UpdateCancelled ( cPropertyPage sender , object oData )
        {
            this.OnUpdateCancelled(sender, oData);
        }

        #region Métodos virtuales de tratamiento de eventos

        /// <summary>
        /// Método virtual invocado cuando los datos del objeto se han modificado
        /// </summary>
        /// <param name="sender">Objeto que invoca</param>
        /// <param name="oData">Datos anexos</param>
        protected virtual void OnObjectUpdated ( cPropertyPage sender , object oData )
        {
            if ( this.ObjectUpdated != null )
                this.ObjectUpdated(sender, oData);
        }

        /// <summary>
        /// Método virtual invocado cuando los datos del objeto NO se han modificado y
        /// se han cancelado los cambios
        /// </summary>
        /// <param name="sender">Objeto que invoca</param>
        /// <param name="oData">Datos anexos</param>
        protected virtual void OnUpdateCancelled ( cPropertyPage sender , object oData )
        {
            if ( this.UpdateCancelled != null )
                this.UpdateCancelled(sender, oData);
        }

        /// <summary>
        /// Método virtual invocado cuando los datos del objeto han variado el estado
        /// de su modificación
        /// </summary>
        /// <param name="sender">Objeto que invoca</param>
        /// <param name="bDirty">Indica si se ha cambiado los datos o no</param>
        protected virtual void OnDirtyChanged ( cPropertyPage sender , bool bDirty )
        {
            if ( this.DirtyChanged != null )
                this.DirtyChanged(sender, bDirty);
        }

        /// <summary>
        /// Método virtual invocado cuando ha variado el modo lectura/escritura del objeto
        /// </summary>
        /// <param name="sender">Objeto que invoca</param>
        /// <param name="bReadOnly">Si la página es de solo lectura o no</param>
        protected virtual void OnReadOnlyChanged ( cPropertyPage sender , bool bReadOnly )
        {
            if ( this.ReadOnlyChanged != null )
                this.ReadOnlyChanged(sender, bReadOnly);
        }

        /// <summary>
        /// Método virtual invocado cuando un control de cualquier página invoca a test.
        /// El programador debe extender o esuchar este método/evento segun sus necesidades
        /// </summary>
        /// <param name="sender">Objeto que invoca</param>
        /// <param name="oData">Datos a enviar al objeto</param>
        protected virtual void OnPropertyPageEvent ( cPropertyPage sender , object oData )
        {
            if ( this.PropertyPageEvent != null )
                this.PropertyPageEvent(sender, oData);
        }

        #endregion

        /// <summary>
        /// Refresca la GUI (controladores y controles de interfaz)
        /// </summary>
        protected override void RefreshGUI ()
        {
            if ( this.m_oPPContainer != null )
            {
                this.m_bButtonsVisible = this.m_bShowButtons && this.m_oPPContainer.PropertyPages.Count!=0;

                if (this.AutoHideButtons)
                    this.m_bButtonsVisible = this.m_bButtonsVisible && !this.m_bReadOnly;

                this.m_oPPContainer.ReadOnly = this.m_bReadOnly || !this.Editing;
            }

            base.RefreshGUI();
        }

        #region Propiedades de cEditionPanel ocultas

        /// <summary>
        /// Control que contendrá las páginas de propiedades. Dado que el control
        /// que se mstrará en el panel de edición será el contenedor de páginas de
        /// propiedades esta propiedad queda oculta y no accesible.
        /// </summary>
        [Browsable(false)]
        public override Control ContentControl
        {
            get { return null; }
            set {  }
        }

        /// <summary>
        /// Indica si el panel de edición muestra botones (editar, eliminar) o no
        /// </summary>
        [DefaultValue( true )]
        public override bool ShowButtons
        {
            get { return this.m_bShowButtons; }
            set
            {
                this.m_bShowButtons = value;
                this.RefreshGUI();
            }
        }

        #endregion

        /// <summary>
        /// Evento invocado cuando comienza el proceso de edición
        /// </summary>
        protected override void OnEditStarted ()
        {
            base.OnEditStarted();
            this.RefreshGUI();
        }

        /// <summary>
        /// Evento invocado cuando TERMINA el proceso de edición
        /// </summary>
        protected override void OnEditFinished ( System.Windows.Forms.DialogResult oResult )
        {
            if ( oResult == DialogResult.OK && this.m_oPPContainer.Dirty )
                this.m_oPPContainer.UpdateObject();
            else
                this.m_oPPContainer.CancelUpdate();

            base.OnEditFinished(oResult);
            this.RefreshGUI();
        }
    }
}
