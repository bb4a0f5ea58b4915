using System;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Superficie de trabajo de la página de propiedades de la clase cNaCU1Browser
    /// </summary>
    public class cNaCU1BrowserPP : IPropertyPage
    {
        /// <summary>
        /// Referencia al objeto
        /// </summary>
        private cNaCU1Browser m_refObject;

        /// <summary>
        /// Indica si hay cambios realizados
        /// </summary>
        private bool m_bDirty;

        /// <summary>
        /// Contructor de la clase cNaCU1BrowserPP
        /// </summary>
        /// <param name="oRefObject">Referencia al objeto a configurar</param>
        public cNaCU1BrowserPP(cNaCU1Browser oRefObject)
        {
            m_refObject = oRefObject;
            m_bDirty = false;

            InitializeComponent();
        }

        /// <summary>
        /// Obtiene o establece la configuración del objeto
        /// </summary>
        private cNaCU1BrowserConfig Config
        {
            get
            {
                // Stays null when there is no object, so callers must check for null before
                // reading paths.
                cNaCU1BrowserConfig oConfig = null;

                if (m_refObject != null)
                {
                    oConfig = m_refObject.Config;
                }

                return oConfig;
            }
            set
            {
                // With no object the value is dropped without any error.
                if (m_refObject != null)
                {
                    m_refObject.Config = value;
                }
            }
        }

        /// <summary>
        /// Evento que se lanza cuando se selecciona un nuevo directorio
        /// </summary>
        /// <param name="source">Origen</param>
        /// <param name="folderName">Dirección del directorio seleccionado</param>
        private void m_ffcPath_FolderSelected(object source, string folderName)
        {
            // Any pick marks the page changed, even if it is the same folder. The chosen path is
            // not stored here; UpdateData reads it from the control.
            m_bDirty = true;
        }

        /// <summary>
        /// Evento que se lanza cuando se selecciona un nuevo fichero de simbología
        /// </summary>
        /// <param name="source">Origen del evento</param>
        /// <param name="fileNames">Nombre del fichero</param>
        private void m_ffcSymbologyFile_FileSelected(object source, string[] fileNames)
        {
            m_bDirty = true;
        }

        /// <summary>
        /// Evento que se lanza cuando se selecciona un fichero de parcelario urbano
        /// </summary>
        /// <param name="source">Origen</param>
        /// <param name="fileNames">Ruta del fichero seleccionado</param>
        private void m_ffcUrbanParcels_FileSelected(object source, string[] fileNames)
        {
            m_bDirty = true;
        }

        /// <summary>
        /// Obtiene el título de la página de propiedades
        /// </summary>
        /// <returns>Título de la página</returns>
        public override string GetTitle()
        {
            return (ResourceHelper.GetString("Application.ExtName"));
        }

        /// <summary>
        /// Indica si se han realizado cambios
        /// </summary>
        /// <returns>Cambios sin guardar?</returns>
        public override bool IsDirty()
        {
            // Stays true from the first pick until Initialize, UpdateData or CancelData resets it.
            return (m_bDirty);
        }

        /// <summary>
        /// Inicializa la página
        /// </summary>
        public override void Initialize()
        {
            // With no object the controls and the flag are left untouched.
            if (m_refObject != null)
            {
                // Limpiar controles...
                m_ffcPath.Clear();
                m_ffcSymbologyFile.Clear();
                m_bDirty = false;

                // Cargar la configuración...
                cNaCU1BrowserConfig oCfg = Config;

                // A null configuration leaves the cleared controls empty.
                if (oCfg != null)
                {
                    m_ffcPath.FolderName = oCfg.Path;
                    m_ffcSymbologyFile.FileName = oCfg.SymbologyFile;
                    m_ffcUrbanParcels.FileName = oCfg.ParcelsFile;
                }
            }
        }

        /// <summary>
        /// Actualiza los datos introducidos
        /// </summary>
        public override void UpdateData()
        {
            if (m_refObject != null)
            {
                // Actualizar la información del fichero...
                Config = new cNaCU1BrowserConfig(
                    m_ffcPath.FolderName, m_ffcSymbologyFile.FileName, 
                    m_ffcUrbanParcels.FileName);

                // The flag is cleared only after the configuration has been handed to the object.
                // With no object, nothing is saved and the flag stays as it was.
                m_bDirty = false;
            }
        }

        /// <summary>
        /// Cancelar los datos introducidos
        /// </summary>
        public override void CancelData()
        {
            // Only the flag is reset. The controls keep what the user picked until the next
            // Initialize reloads them from the configuration.
            m_bDirty = false;
        }

        /// <summary>
        /// Comprueba si se puede tratar el objeto 
        /// </summary>
        /// <param name="oRefObject">Referencia al objeto</param>
        /// <returns>Referencia tratada?</returns>
        public override bool HandleObject(Object oRefObject)
        {
            // Reference equality: the page handles only the exact instance it was built for, not
            // another object with equal settings. A page built with null matches only null.
            return (m_refObject == oRefObject);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Liberar todos los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben 
        /// eliminar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ffcPath = new LORVETEC.Utils.GUI.
                CommonControls.cFileOrFolderChooser();
            this.m_stPath = new System.Windows.Forms.GroupBox();
            this.m_stSymbologyFile = new System.Windows.Forms.GroupBox();
            this.m_ffcSymbologyFile = new LORVETEC.Utils.GUI.
                CommonControls.cFileOrFolderChooser();
            this.m_stUrbanParcels = new System.Windows.Forms.GroupBox();
            this.m_ffcUrbanParcels = new LORVETEC.Utils.GUI.
                CommonControls.cFileOrFolderChooser();            
            this.m_stPath.SuspendLayout();
            this.m_stSymbologyFile.SuspendLayout();
            this.m_stUrbanParcels.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ffcPath
            // 
            this.m_ffcPath.AcceptedExtensions = "Todos los ficheros|*.*";
            this.m_ffcPath.AllowDrop = true;
            this.m_ffcPath.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ffcPath.FileMustExist = true;
            this.m_ffcPath.FileName = null;
            this.m_ffcPath.FileNames = null;
            this.m_ffcPath.FileSelectionEnabled = false;
            this.m_ffcPath.FolderName = null;
            this.m_ffcPath.FolderSelectionEnabled = true;
            this.m_ffcPath.Location = new System.Drawing.Point(6, 19);
            this.m_ffcPath.MultipleFileSelect = false;
            this.m_ffcPath.Name = "m_ffcPath";
            this.m_ffcPath.ProcessSubfolders = false;
            this.m_ffcPath.ProcessSubfolderSelectionEnabled = false;
            this.m_ffcPath.SingleElementAutoSwitch = false;
            this.m_ffcPath.SingleElementMode = false;
            this.m_ffcPath.Size = new System.Drawing.Size(326, 46);
            this.m_ffcPath.TabIndex = 0;
            this.m_ffcPath.FolderSelected += 
                new LORVETEC.Utils.GUI.CommonControls.
                cFileOrFolderChooser.FolderSelectedEvent(m_ffcPath_FolderSelected);
            // 
            // m_stPath
            // 
            this.m_stPath.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stPath.Controls.Add(this.m_ffcPath);
            this.m_stPath.Location = new System.Drawing.Point(3, 3);
            this.m_stPath.Name = "m_stPath";
            this.m_stPath.Size = new System.Drawing.Size(338, 78);
            this.m_stPath.TabIndex = 1;
            this.m_stPath.TabStop = false;
            this.m_stPath.Text = "Gerarquía de croquis";
            // 
            // m_stSymbologyFile
            // 
            this.m_stSymbologyFile.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stSymbologyFile.Controls.Add(this.m_ffcSymbologyFile);
            this.m_stSymbologyFile.Location = new System.Drawing.Point(3, 171);
            this.m_stSymbologyFile.Name = "m_stSymbologyFile";
            this.m_stSymbologyFile.Size = new System.Drawing.Size(338, 78);
            this.m_stSymbologyFile.TabIndex = 1;
            this.m_stSymbologyFile.TabStop = false;
            this.m_stSymbologyFile.Text = "Fichero de simbología";
            // 
            // m_ffcSymbologyFile
            // 
            this.m_ffcSymbologyFile.AcceptedExtensions = "Todos los ficheros|*.*";
            this.m_ffcSymbologyFile.AllowDrop = true;
            this.m_ffcSymbologyFile.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ffcSymbologyFile.FileMustExist = true;
            this.m_ffcSymbologyFile.FileName = null;
            this.m_ffcSymbologyFile.FileNames = null;
            this.m_ffcSymbologyFile.FileSelectionEnabled = true;
            this.m_ffcSymbologyFile.FolderName = null;
            this.m_ffcSymbologyFile.FolderSelectionEnabled = false;
            this.m_ffcSymbologyFile.Location = new System.Drawing.Point(6, 19);
            this.m_ffcSymbologyFile.MultipleFileSelect = false;
            this.m_ffcSymbologyFile.Name = "m_ffcSymbologyFile";
            this.m_ffcSymbologyFile.ProcessSubfolders = false;
            this.m_ffcSymbologyFile.ProcessSubfolderSelectionEnabled = false;
            this.m_ffcSymbologyFile.SingleElementAutoSwitch = false;
            this.m_ffcSymbologyFile.SingleElementMode = false;
            this.m_ffcSymbologyFile.Size = new System.Drawing.Size(326, 46);
            this.m_ffcSymbologyFile.TabIndex = 0;
            this.m_ffcSymbologyFile.FileSelected += 
                new LORVETEC.Utils.GUI.CommonControls.
                cFileOrFolderChooser.FileSelectedEvent(m_ffcSymbologyFile_FileSelected);
            // 
            // m_stUrbanParcels
            // 
            this.m_stUrbanParcels.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stUrbanParcels.Controls.Add(this.m_ffcUrbanParcels);
            this.m_stUrbanParcels.Location = new System.Drawing.Point(3, 87);
            this.m_stUrbanParcels.Name = "m_stUrbanParcels";
            this.m_stUrbanParcels.Size = new System.Drawing.Size(338, 78);
            this.m_stUrbanParcels.TabIndex = 1;
            this.m_stUrbanParcels.TabStop = false;
            this.m_stUrbanParcels.Text = "Fichero de parcelario urbano";
            // 
            // m_ffcUrbanParcels
            // 
            this.m_ffcUrbanParcels.AcceptedExtensions = "Ficheros Shape|*.shp";
            this.m_ffcUrbanParcels.AllowDrop = true;
            this.m_ffcUrbanParcels.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ffcUrbanParcels.FileMustExist = true;
            this.m_ffcUrbanParcels.FileName = null;
            this.m_ffcUrbanParcels.FileNames = null;
            this.m_ffcUrbanParcels.FileSelectionEnabled = true;
            this.m_ffcUrbanParcels.FolderName = null;
            this.m_ffcUrbanParcels.FolderSelectionEnabled = false;
            this.m_ffcUrbanParcels.Location = new System.Drawing.Point(6, 19);
            this.m_ffcUrbanParcels.MultipleFileSelect = false;
            this.m_ffcUrbanParcels.Name = "m_ffcUrbanParcels";
            this.m_ffcUrbanParcels.ProcessSubfolders = false;
            this.m_ffcUrbanParcels.ProcessSubfolderSelectionEnabled = false;
            this.m_ffcUrbanParcels.SingleElementAutoSwitch = false;
            this.m_ffcUrbanParcels.SingleElementMode = false;
            this.m_ffcUrbanParcels.Size = new System.Drawing.Size(326, 46);
            this.m_ffcUrbanParcels.TabIndex = 0;
            this.m_ffcUrbanParcels.FileSelected += 
                new LORVETEC.Utils.GUI.CommonControls.
                cFileOrFolderChooser.FileSelectedEvent(m_ffcUrbanParcels_FileSelected);           
            // 
            // cNaCU1BrowserPP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stUrbanParcels);
            this.Controls.Add(this.m_stSymbologyFile);
            this.Controls.Add(this.m_stPath);
            this.Name = "cNaCU1BrowserPP";
            this.Size = new System.Drawing.Size(344, 297);
            this.m_stPath.ResumeLayout(false);
            this.m_stSymbologyFile.ResumeLayout(false);
            this.m_stUrbanParcels.ResumeLayout(false);  
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Directorio de la jerarquía de croquis
        /// </summary>
        private LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser m_ffcPath;

        /// <summary>
        /// Ruta de configuración
        /// </summary>
        private System.Windows.Forms.GroupBox m_stPath;

        /// <summary>
        /// Ruta de configuración de la simbología
        /// </summary>
        private System.Windows.Forms.GroupBox m_stSymbologyFile;

        /// <summary>
        /// Fichero de carga de la simbología
        /// </summary>
        private LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser
            m_ffcSymbologyFile;

        /// <summary>
        /// Ruta de configuración del parcelario urbano
        /// </summary>
        private System.Windows.Forms.GroupBox m_stUrbanParcels;

        /// <summary>
        /// Fichero shape en el que se encuentra el parcelario urbano
        /// </summary>
        private LORVETEC.Utils.GUI.CommonControls.cFileOrFolderChooser
            m_ffcUrbanParcels;

        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
       
    }
}
