namespace LORVETEC.Controls.Editor.Extensions
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Diagnostics;
	using System.IO;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Xml;
	using System.Xml.XPath;

	using LORVETEC.Graphics.GeomEngine;
	using LORVETEC.Controls.MapEngine;
	using LORVETEC.Controls.WinFormsUI;
	using LORVETEC.Catalog.GeoModel;
	using LORVETEC.Data;
	using LORVETEC.Forms;

	/// <summary>
	/// Extensión del editor que agrupa la barra de botones en dos verticales y añade la de búsquedas en el menú general
	/// </summary>
	public class cPocketGUI:
		IExtension
	{
		/// <summary>
		/// Elementos del interfaz de la extensión
		/// </summary>
		private System.Windows.Forms.MainMenu oToolsMenu;
		/// <summary>
		/// Holds the extension's tools sub-items; AttachInterface clones them into the main form's
		/// tools menu, tagging each clone with this instance so DetachInterface can find and remove
		/// it.
		/// </summary>
		private System.Windows.Forms.MenuItem mnuTools;
		private System.Windows.Forms.MenuItem mnuClose;
		private System.Windows.Forms.ToolTip oToolTip;
		/// <summary>
		/// Left strip with document restore, refresh, the zoom tools and the about button; it is
		/// docked left and placed in the main form by AttachInterface.
		/// </summary>
		private System.Windows.Forms.ToolStrip tlbToolbarMini1;
		/// <summary>
		/// Right strip with raster and layer toggles, identify, search, measure, general tools,
		/// preview, print and help; it is docked left inside the first strip.
		/// </summary>
		private System.Windows.Forms.ToolStrip tlbToolbarMini2;
		private System.Windows.Forms.ToolStripButton tbRefresh;
		private System.Windows.Forms.ToolStripSeparator tbSeparator1;
		private System.Windows.Forms.ToolStripButton tbZoomWnd;
		private System.Windows.Forms.ToolStripButton tbZoomInn;
		private System.Windows.Forms.ToolStripButton tbZoomOut;
		private System.Windows.Forms.ToolStripButton tbZoomPan;
		private System.Windows.Forms.ToolStripButton tbZoomPrev;
		private System.Windows.Forms.ToolStripButton tbZoomNext;
		private System.Windows.Forms.ToolStripButton tbZoomAll;
		private System.Windows.Forms.ToolStripButton tbPreview;
		private System.Windows.Forms.ToolStripButton tbPrint;
		/// <summary>
		/// Split button whose Tag stores the last chosen measure mode ("0" point, "1" distance, "2"
		/// area), so a click on its main part repeats that mode through tbMeasure_ButtonClick.
		/// </summary>
		private System.Windows.Forms.ToolStripSplitButton tbMeasure;
		private System.Windows.Forms.ToolStripMenuItem tbMeasurePNT;
		private System.Windows.Forms.ToolStripMenuItem tbMeasureLNS;
		private System.Windows.Forms.ToolStripMenuItem tbMeasurePOL;
		private System.Windows.Forms.ToolStripButton tbSearch;
		/// <summary>
		/// Split button whose Tag is either "0" (point) or "1" (rectangle), or a cLkItemMenu chosen
		/// from the search tools; tbIdentify_ButtonClick replays whichever it holds.
		/// </summary>
		private System.Windows.Forms.ToolStripSplitButton tbIdentify;
		private System.Windows.Forms.ToolStripMenuItem tbIdentifyPNT;
		private System.Windows.Forms.ToolStripMenuItem tbIdentifyRCT;
		private System.Windows.Forms.ToolStripSeparator tbSeparator3;
		private System.Windows.Forms.ToolStripSeparator tbSeparator2;
		private System.Windows.Forms.ToolStripButton tbAboutAt;
		private System.Windows.Forms.ToolStripSeparator tbSeparator4;
		/// <summary>
		/// Starts disabled; AttachWindow enables it only when the workspace contains a terrain
		/// object.
		/// </summary>
		private System.Windows.Forms.ToolStripButton tbShowRaster;
		private System.Windows.Forms.ToolStripButton tbConfigRaster;
		private System.Windows.Forms.ToolStripButton tbZoomFly;
		private System.Windows.Forms.ToolStripButton tbShowLayers;
		private System.Windows.Forms.ToolStripButton tbConfigLayers;
		private System.Windows.Forms.ContextMenuStrip oContextMenu;
		private System.Windows.Forms.ToolStripMenuItem mnuClose2;
		/// <summary>
		/// The form's own menu; only its mnuSearch item is used, by cloning it into the main form's
		/// menu bar.
		/// </summary>
		private System.Windows.Forms.MainMenu oSearchMenu;
		private System.Windows.Forms.MenuItem mnuSearch;
		/// <summary>
		/// Hidden by default and filled with the search-tool ItemMenu entries; while a search
		/// dialog is open its Tag holds the chosen cLkItemMenu so the filter callbacks know which
		/// fields to offer.
		/// </summary>
		private System.Windows.Forms.ToolStripSplitButton tbSearch2;
		/// <summary>
		/// Hidden by default and filled with the search-tool VisibilityMenu entries; it is enabled
		/// together with tbConfigLayers from the show-layers check state.
		/// </summary>
		private System.Windows.Forms.ToolStripSplitButton tbLayers2;
		private System.Windows.Forms.ToolStripButton tbRestoreDoc;
		private System.Windows.Forms.ToolStripButton tbHelp;
		private System.Windows.Forms.ToolStripSplitButton tbGeneralTools;
		private System.Windows.Forms.ToolStripMenuItem tbExtensions;
		private System.Windows.Forms.ToolStripMenuItem tbGotoXY;
		private System.Windows.Forms.ToolStripMenuItem tbLocatorWND;
		private System.Windows.Forms.ToolStripMenuItem tbSelectorWND;
		/// <summary>
		/// Contenedor de componentes
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor de la extensión
		/// </summary>
		public cPocketGUI()
		{
			// All controls are created here, so the cursor assignment below must follow this call.
			this.InitializeComponent();
			// The chained assignment gives both strips the same hand cursor, since they are shown
			// as two separate controls in the main form.
			this.tlbToolbarMini1.Cursor = this.tlbToolbarMini2.Cursor = System.Windows.Forms.Cursors.Hand;
		}

		#region Component Designer generated code

        /// <summary>
        /// Libera los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components (tooltip, menus, context menu) are released only on explicit
            // disposal, not on the finalizer path.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            // The base dock-content disposal runs in both cases.
            base.Dispose(disposing);
        }

		/// <summary>
		/// Necesario para admitir el Diseñador de Windows Forms
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.oToolsMenu = new System.Windows.Forms.MainMenu(this.components);
            this.mnuTools = new System.Windows.Forms.MenuItem();
            this.mnuClose = new System.Windows.Forms.MenuItem();
            this.tlbToolbarMini1 = new System.Windows.Forms.ToolStrip();
            this.oContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuClose2 = new System.Windows.Forms.ToolStripMenuItem();
            this.tbRestoreDoc = new System.Windows.Forms.ToolStripButton();
            this.tbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tbSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbZoomWnd = new System.Windows.Forms.ToolStripButton();
            this.tbZoomInn = new System.Windows.Forms.ToolStripButton();
            this.tbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tbZoomPan = new System.Windows.Forms.ToolStripButton();
            this.tbZoomFly = new System.Windows.Forms.ToolStripButton();
            this.tbZoomPrev = new System.Windows.Forms.ToolStripButton();
            this.tbZoomNext = new System.Windows.Forms.ToolStripButton();
            this.tbZoomAll = new System.Windows.Forms.ToolStripButton();
            this.tbSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbAboutAt = new System.Windows.Forms.ToolStripButton();
            this.tlbToolbarMini2 = new System.Windows.Forms.ToolStrip();
            this.tbShowRaster = new System.Windows.Forms.ToolStripButton();
            this.tbConfigRaster = new System.Windows.Forms.ToolStripButton();
            this.tbShowLayers = new System.Windows.Forms.ToolStripButton();
            this.tbConfigLayers = new System.Windows.Forms.ToolStripButton();
            this.tbLayers2 = new System.Windows.Forms.ToolStripSplitButton();
            this.tbSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbIdentify = new System.Windows.Forms.ToolStripSplitButton();
            this.tbIdentifyPNT = new System.Windows.Forms.ToolStripMenuItem();
            this.tbIdentifyRCT = new System.Windows.Forms.ToolStripMenuItem();
            this.tbSearch = new System.Windows.Forms.ToolStripButton();
            this.tbSearch2 = new System.Windows.Forms.ToolStripSplitButton();
            this.tbMeasure = new System.Windows.Forms.ToolStripSplitButton();
            this.tbMeasurePNT = new System.Windows.Forms.ToolStripMenuItem();
            this.tbMeasureLNS = new System.Windows.Forms.ToolStripMenuItem();
            this.tbMeasurePOL = new System.Windows.Forms.ToolStripMenuItem();
            this.tbGeneralTools = new System.Windows.Forms.ToolStripSplitButton();
            this.tbExtensions = new System.Windows.Forms.ToolStripMenuItem();
            this.tbSelectorWND = new System.Windows.Forms.ToolStripMenuItem();
            this.tbLocatorWND = new System.Windows.Forms.ToolStripMenuItem();
            this.tbGotoXY = new System.Windows.Forms.ToolStripMenuItem();
            this.tbSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tbPreview = new System.Windows.Forms.ToolStripButton();
            this.tbPrint = new System.Windows.Forms.ToolStripButton();
            this.tbHelp = new System.Windows.Forms.ToolStripButton();
            this.oSearchMenu = new System.Windows.Forms.MainMenu(this.components);
            this.mnuSearch = new System.Windows.Forms.MenuItem();
            this.tlbToolbarMini1.SuspendLayout();
            this.oContextMenu.SuspendLayout();
            this.tlbToolbarMini2.SuspendLayout();
            this.SuspendLayout();
            // 
            // oToolsMenu
            // 
            this.oToolsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuTools});
            // 
            // mnuTools
            // 
            this.mnuTools.Index = 0;
            this.mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuClose});
            this.mnuTools.Text = "&Herramientas";
            // 
            // mnuClose
            // 
            this.mnuClose.Index = 0;
            this.mnuClose.Text = "&Cerrar extensión PocketGUI";
            this.mnuClose.Click += new System.EventHandler(this.mnuClose_Click);
            // 
            // tlbToolbarMini1
            // 
            this.tlbToolbarMini1.AllowMerge = false;
            this.tlbToolbarMini1.ContextMenuStrip = this.oContextMenu;
            this.tlbToolbarMini1.Dock = System.Windows.Forms.DockStyle.Left;
            this.tlbToolbarMini1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlbToolbarMini1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbRestoreDoc,
            this.tbRefresh,
            this.tbSeparator1,
            this.tbZoomWnd,
            this.tbZoomInn,
            this.tbZoomOut,
            this.tbZoomPan,
            this.tbZoomFly,
            this.tbZoomPrev,
            this.tbZoomNext,
            this.tbZoomAll,
            this.tbSeparator2,
            this.tbAboutAt});
            this.tlbToolbarMini1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.tlbToolbarMini1.Location = new System.Drawing.Point(0, 0);
            this.tlbToolbarMini1.Name = "tlbToolbarMini1";
            this.tlbToolbarMini1.Size = new System.Drawing.Size(60, 613);
            this.tlbToolbarMini1.TabIndex = 0;
            // 
            // oContextMenu
            // 
            this.oContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuClose2});
            this.oContextMenu.Name = "oContextMenu";
            this.oContextMenu.Size = new System.Drawing.Size(236, 42);
            // 
            // mnuClose2
            // 
            this.mnuClose2.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbExit;
            this.mnuClose2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuClose2.ImageTransparentColor = System.Drawing.Color.Silver;
            this.mnuClose2.Name = "mnuClose2";
            this.mnuClose2.Size = new System.Drawing.Size(235, 38);
            this.mnuClose2.Text = "&Cerrar extensión PocketGUI";
            this.mnuClose2.ToolTipText = "Cierra la extensión y reestablece el interfaz de la aplicación por defecto";
            this.mnuClose2.Click += new System.EventHandler(this.mnuClose2_Click);
            // 
            // tbRestoreDoc
            // 
            this.tbRestoreDoc.BackColor = System.Drawing.SystemColors.Control;
            this.tbRestoreDoc.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbRestoreDoc;
            this.tbRestoreDoc.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbRestoreDoc.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbRestoreDoc.Name = "tbRestoreDoc";
            this.tbRestoreDoc.Size = new System.Drawing.Size(57, 49);
            this.tbRestoreDoc.Text = "Restaurar";
            this.tbRestoreDoc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbRestoreDoc.ToolTipText = "Restaura el documento definido por defecto";
            this.tbRestoreDoc.Click += new System.EventHandler(this.tbRestoreDoc_Click);
            // 
            // tbRefresh
            // 
            this.tbRefresh.BackColor = System.Drawing.SystemColors.Control;
            this.tbRefresh.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbRefresh;
            this.tbRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbRefresh.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbRefresh.Name = "tbRefresh";
            this.tbRefresh.Size = new System.Drawing.Size(57, 49);
            this.tbRefresh.Text = "Repintar";
            this.tbRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbRefresh.ToolTipText = "Repinta el mapa limpiando lo seleccionado";
            this.tbRefresh.Click += new System.EventHandler(this.tbRefresh_Click);
            // 
            // tbSeparator1
            // 
            this.tbSeparator1.Name = "tbSeparator1";
            this.tbSeparator1.Size = new System.Drawing.Size(57, 6);
            // 
            // tbZoomWnd
            // 
            this.tbZoomWnd.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomWnd.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomWnd;
            this.tbZoomWnd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomWnd.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomWnd.Name = "tbZoomWnd";
            this.tbZoomWnd.Size = new System.Drawing.Size(57, 49);
            this.tbZoomWnd.Text = "Ventana";
            this.tbZoomWnd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomWnd.ToolTipText = "Centrarse sobre la ventana digitalizada";
            this.tbZoomWnd.Click += new System.EventHandler(this.tbZoomWnd_Click);
            // 
            // tbZoomInn
            // 
            this.tbZoomInn.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomInn.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomIn;
            this.tbZoomInn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomInn.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomInn.Name = "tbZoomInn";
            this.tbZoomInn.Size = new System.Drawing.Size(57, 49);
            this.tbZoomInn.Text = "Acercar";
            this.tbZoomInn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomInn.ToolTipText = "Acercarse al punto digitalizado";
            this.tbZoomInn.Click += new System.EventHandler(this.tbZoomInn_Click);
            // 
            // tbZoomOut
            // 
            this.tbZoomOut.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomOut.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomOut;
            this.tbZoomOut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomOut.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomOut.Name = "tbZoomOut";
            this.tbZoomOut.Size = new System.Drawing.Size(57, 49);
            this.tbZoomOut.Text = "Alejar";
            this.tbZoomOut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomOut.ToolTipText = "Alejarse del punto digitalizado";
            this.tbZoomOut.Click += new System.EventHandler(this.tbZoomOut_Click);
            // 
            // tbZoomPan
            // 
            this.tbZoomPan.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomPan.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomPan;
            this.tbZoomPan.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomPan.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomPan.Name = "tbZoomPan";
            this.tbZoomPan.Size = new System.Drawing.Size(57, 49);
            this.tbZoomPan.Text = "Desplazar";
            this.tbZoomPan.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomPan.ToolTipText = "Desplazarse por el mapa";
            this.tbZoomPan.Click += new System.EventHandler(this.tbZoomPan_Click);
            // 
            // tbZoomFly
            // 
            this.tbZoomFly.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomFly.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomFly;
            this.tbZoomFly.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomFly.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomFly.Name = "tbZoomFly";
            this.tbZoomFly.Size = new System.Drawing.Size(57, 49);
            this.tbZoomFly.Text = "Navegar";
            this.tbZoomFly.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomFly.ToolTipText = "Navegar en modo 3D por el mapa";
            this.tbZoomFly.Click += new System.EventHandler(this.tbZoomFly_Click);
            // 
            // tbZoomPrev
            // 
            this.tbZoomPrev.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomPrev.Enabled = false;
            this.tbZoomPrev.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomPrev;
            this.tbZoomPrev.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomPrev.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomPrev.Name = "tbZoomPrev";
            this.tbZoomPrev.Size = new System.Drawing.Size(57, 49);
            this.tbZoomPrev.Text = "Previo";
            this.tbZoomPrev.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomPrev.ToolTipText = "Ir a la localización anterior";
            this.tbZoomPrev.Click += new System.EventHandler(this.tbZoomPrev_Click);
            // 
            // tbZoomNext
            // 
            this.tbZoomNext.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomNext.Enabled = false;
            this.tbZoomNext.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomNext;
            this.tbZoomNext.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomNext.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomNext.Name = "tbZoomNext";
            this.tbZoomNext.Size = new System.Drawing.Size(57, 49);
            this.tbZoomNext.Text = "Siguiente";
            this.tbZoomNext.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomNext.ToolTipText = "Ir a la localización siguiente";
            this.tbZoomNext.Click += new System.EventHandler(this.tbZoomNext_Click);
            // 
            // tbZoomAll
            // 
            this.tbZoomAll.BackColor = System.Drawing.SystemColors.Control;
            this.tbZoomAll.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbZoomAll;
            this.tbZoomAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbZoomAll.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbZoomAll.Name = "tbZoomAll";
            this.tbZoomAll.Size = new System.Drawing.Size(57, 49);
            this.tbZoomAll.Text = "Todo";
            this.tbZoomAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbZoomAll.ToolTipText = "Centrar todo el mapa";
            this.tbZoomAll.Click += new System.EventHandler(this.tbZoomAll_Click);
            // 
            // tbSeparator2
            // 
            this.tbSeparator2.Name = "tbSeparator2";
            this.tbSeparator2.Size = new System.Drawing.Size(57, 6);
            // 
            // tbAboutAt
            // 
            this.tbAboutAt.BackColor = System.Drawing.SystemColors.Control;
            this.tbAboutAt.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbHelper;
            this.tbAboutAt.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbAboutAt.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbAboutAt.Name = "tbAboutAt";
            this.tbAboutAt.Size = new System.Drawing.Size(57, 49);
            this.tbAboutAt.Text = "Acerca de";
            this.tbAboutAt.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbAboutAt.ToolTipText = "Acerca de...";
            this.tbAboutAt.Click += new System.EventHandler(this.tbAboutAt_Click);
            // 
            // tlbToolbarMini2
            // 
            this.tlbToolbarMini2.AllowMerge = false;
            this.tlbToolbarMini2.ContextMenuStrip = this.oContextMenu;
            this.tlbToolbarMini2.Dock = System.Windows.Forms.DockStyle.Left;
            this.tlbToolbarMini2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlbToolbarMini2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbShowRaster,
            this.tbConfigRaster,
            this.tbShowLayers,
            this.tbConfigLayers,
            this.tbLayers2,
            this.tbSeparator3,
            this.tbIdentify,
            this.tbSearch,
            this.tbSearch2,
            this.tbMeasure,
            this.tbGeneralTools,
            this.tbSeparator4,
            this.tbPreview,
            this.tbPrint,
            this.tbHelp});
            this.tlbToolbarMini2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.tlbToolbarMini2.Location = new System.Drawing.Point(60, 0);
            this.tlbToolbarMini2.Name = "tlbToolbarMini2";
            this.tlbToolbarMini2.Size = new System.Drawing.Size(88, 613);
            this.tlbToolbarMini2.TabIndex = 1;
            // 
            // tbShowRaster
            // 
            this.tbShowRaster.BackColor = System.Drawing.SystemColors.Control;
            this.tbShowRaster.Enabled = false;
            this.tbShowRaster.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbShowRaster;
            this.tbShowRaster.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbShowRaster.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbShowRaster.Name = "tbShowRaster";
            this.tbShowRaster.Size = new System.Drawing.Size(85, 49);
            this.tbShowRaster.Text = "Ver Imagen";
            this.tbShowRaster.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbShowRaster.ToolTipText = "Activar visualización de la imagen de fondo";
            this.tbShowRaster.CheckStateChanged += new System.EventHandler(this.tbShowRaster_CheckStateChanged);
            this.tbShowRaster.Click += new System.EventHandler(this.tbShowRaster_Click);
            // 
            // tbConfigRaster
            // 
            this.tbConfigRaster.BackColor = System.Drawing.SystemColors.Control;
            this.tbConfigRaster.Enabled = false;
            this.tbConfigRaster.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbConfigRaster;
            this.tbConfigRaster.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbConfigRaster.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbConfigRaster.Name = "tbConfigRaster";
            this.tbConfigRaster.Size = new System.Drawing.Size(85, 49);
            this.tbConfigRaster.Text = "Imágenes";
            this.tbConfigRaster.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbConfigRaster.ToolTipText = "Permite configurar la imagen de fondo a presentar";
            this.tbConfigRaster.Click += new System.EventHandler(this.tbConfigRaster_Click);
            // 
            // tbShowLayers
            // 
            this.tbShowLayers.BackColor = System.Drawing.SystemColors.Control;
            this.tbShowLayers.Enabled = false;
            this.tbShowLayers.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbShowLayers;
            this.tbShowLayers.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbShowLayers.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbShowLayers.Name = "tbShowLayers";
            this.tbShowLayers.Size = new System.Drawing.Size(85, 49);
            this.tbShowLayers.Text = "Ver Capas";
            this.tbShowLayers.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbShowLayers.ToolTipText = "Activar visualización de las capas gráficas";
            this.tbShowLayers.CheckStateChanged += new System.EventHandler(this.tbShowLayers_CheckStateChanged);
            this.tbShowLayers.Click += new System.EventHandler(this.tbShowLayers_Click);
            // 
            // tbConfigLayers
            // 
            this.tbConfigLayers.BackColor = System.Drawing.SystemColors.Control;
            this.tbConfigLayers.Enabled = false;
            this.tbConfigLayers.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbConfigLayers;
            this.tbConfigLayers.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbConfigLayers.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbConfigLayers.Name = "tbConfigLayers";
            this.tbConfigLayers.Size = new System.Drawing.Size(85, 49);
            this.tbConfigLayers.Text = "Capas";
            this.tbConfigLayers.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbConfigLayers.ToolTipText = "Permite configurar las capas gráficas a presentar";
            this.tbConfigLayers.Click += new System.EventHandler(this.tbConfigLayers_Click);
            // 
            // tbLayers2
            // 
            this.tbLayers2.Enabled = false;
            this.tbLayers2.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbConfigLayers;
            this.tbLayers2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbLayers2.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbLayers2.Name = "tbLayers2";
            this.tbLayers2.Size = new System.Drawing.Size(85, 49);
            this.tbLayers2.Tag = "0";
            this.tbLayers2.Text = "Capas";
            this.tbLayers2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbLayers2.ToolTipText = "Permite configurar las capas gráficas a presentar";
            this.tbLayers2.Visible = false;
            // 
            // tbSeparator3
            // 
            this.tbSeparator3.Name = "tbSeparator3";
            this.tbSeparator3.Size = new System.Drawing.Size(85, 6);
            // 
            // tbIdentify
            // 
            this.tbIdentify.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbIdentifyPNT,
            this.tbIdentifyRCT});
            this.tbIdentify.Enabled = false;
            this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyPNT;
            this.tbIdentify.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbIdentify.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbIdentify.Name = "tbIdentify";
            this.tbIdentify.Size = new System.Drawing.Size(85, 49);
            this.tbIdentify.Tag = "0";
            this.tbIdentify.Text = "Identificar";
            this.tbIdentify.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbIdentify.ToolTipText = "Identificar elementos gráficos en el mapa";
            this.tbIdentify.ButtonClick += new System.EventHandler(this.tbIdentify_ButtonClick);
            // 
            // tbIdentifyPNT
            // 
            this.tbIdentifyPNT.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyPNT;
            this.tbIdentifyPNT.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbIdentifyPNT.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbIdentifyPNT.Name = "tbIdentifyPNT";
            this.tbIdentifyPNT.Size = new System.Drawing.Size(155, 38);
            this.tbIdentifyPNT.Tag = "0";
            this.tbIdentifyPNT.Text = "Punto";
            this.tbIdentifyPNT.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbIdentifyPNT.ToolTipText = "Identificar por punto digitalizado";
            this.tbIdentifyPNT.Click += new System.EventHandler(this.tbIdentifyPNT_Click);
            // 
            // tbIdentifyRCT
            // 
            this.tbIdentifyRCT.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyRCT;
            this.tbIdentifyRCT.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbIdentifyRCT.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbIdentifyRCT.Name = "tbIdentifyRCT";
            this.tbIdentifyRCT.Size = new System.Drawing.Size(155, 38);
            this.tbIdentifyRCT.Tag = "1";
            this.tbIdentifyRCT.Text = "Rectángulo";
            this.tbIdentifyRCT.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbIdentifyRCT.ToolTipText = "Identificar por rectángulo digitalizado";
            this.tbIdentifyRCT.Click += new System.EventHandler(this.tbIdentifyRCT_Click);
            // 
            // tbSearch
            // 
            this.tbSearch.BackColor = System.Drawing.SystemColors.Control;
            this.tbSearch.Enabled = false;
            this.tbSearch.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbSearch;
            this.tbSearch.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbSearch.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(85, 49);
            this.tbSearch.Text = "Buscar";
            this.tbSearch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbSearch.ToolTipText = "Buscar elementos a partir de valores";
            this.tbSearch.Click += new System.EventHandler(this.tbSearch_Click);
            // 
            // tbSearch2
            // 
            this.tbSearch2.Enabled = false;
            this.tbSearch2.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbSearch;
            this.tbSearch2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbSearch2.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbSearch2.Name = "tbSearch2";
            this.tbSearch2.Size = new System.Drawing.Size(85, 49);
            this.tbSearch2.Tag = "0";
            this.tbSearch2.Text = "Buscar";
            this.tbSearch2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbSearch2.ToolTipText = "Buscar elementos a partir de valores";
            this.tbSearch2.Visible = false;
            this.tbSearch2.Click += new System.EventHandler(this.tbSearch2_Click);
            // 
            // tbMeasure
            // 
            this.tbMeasure.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbMeasurePNT,
            this.tbMeasureLNS,
            this.tbMeasurePOL});
            this.tbMeasure.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasureLNS;
            this.tbMeasure.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbMeasure.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbMeasure.Name = "tbMeasure";
            this.tbMeasure.Size = new System.Drawing.Size(85, 49);
            this.tbMeasure.Tag = "1";
            this.tbMeasure.Text = "Medir";
            this.tbMeasure.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbMeasure.ToolTipText = "Medir en el mapa";
            this.tbMeasure.ButtonClick += new System.EventHandler(this.tbMeasure_ButtonClick);
            // 
            // tbMeasurePNT
            // 
            this.tbMeasurePNT.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasurePNT;
            this.tbMeasurePNT.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbMeasurePNT.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbMeasurePNT.Name = "tbMeasurePNT";
            this.tbMeasurePNT.Size = new System.Drawing.Size(144, 38);
            this.tbMeasurePNT.Tag = "0";
            this.tbMeasurePNT.Text = "Punto";
            this.tbMeasurePNT.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbMeasurePNT.ToolTipText = "Mostrar coordenadas de punto en el mapa";
            this.tbMeasurePNT.Click += new System.EventHandler(this.tbMeasurePNT_Click);
            // 
            // tbMeasureLNS
            // 
            this.tbMeasureLNS.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasureLNS;
            this.tbMeasureLNS.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbMeasureLNS.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbMeasureLNS.Name = "tbMeasureLNS";
            this.tbMeasureLNS.Size = new System.Drawing.Size(144, 38);
            this.tbMeasureLNS.Tag = "1";
            this.tbMeasureLNS.Text = "Distancia";
            this.tbMeasureLNS.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbMeasureLNS.ToolTipText = "Medir distancia en el mapa";
            this.tbMeasureLNS.Click += new System.EventHandler(this.tbMeasureLNS_Click);
            // 
            // tbMeasurePOL
            // 
            this.tbMeasurePOL.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasurePOL;
            this.tbMeasurePOL.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbMeasurePOL.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbMeasurePOL.Name = "tbMeasurePOL";
            this.tbMeasurePOL.Size = new System.Drawing.Size(144, 38);
            this.tbMeasurePOL.Tag = "2";
            this.tbMeasurePOL.Text = "Área";
            this.tbMeasurePOL.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbMeasurePOL.ToolTipText = "Medir área en el mapa";
            this.tbMeasurePOL.Click += new System.EventHandler(this.tbMeasurePOL_Click);
            // 
            // tbGeneralTools
            // 
            this.tbGeneralTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbExtensions,
            this.tbSelectorWND,
            this.tbLocatorWND,
            this.tbGotoXY});
            this.tbGeneralTools.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbGeneralTools;
            this.tbGeneralTools.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbGeneralTools.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbGeneralTools.Name = "tbGeneralTools";
            this.tbGeneralTools.Size = new System.Drawing.Size(85, 49);
            this.tbGeneralTools.Tag = "0";
            this.tbGeneralTools.Text = "Herramientas";
            this.tbGeneralTools.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbGeneralTools.ToolTipText = "Herramientas generales disponibles en el programa";
            this.tbGeneralTools.DropDownOpening += new System.EventHandler(this.tbGeneralTools_DropDownOpening);
            // 
            // tbExtensions
            // 
            this.tbExtensions.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbExtensions;
            this.tbExtensions.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbExtensions.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbExtensions.Name = "tbExtensions";
            this.tbExtensions.Size = new System.Drawing.Size(221, 38);
            this.tbExtensions.Tag = "0";
            this.tbExtensions.Text = "Extensiones";
            this.tbExtensions.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbExtensions.ToolTipText = "Extensiones disponibles del programa";
            this.tbExtensions.Click += new System.EventHandler(this.tbExtensions_Click);
            // 
            // tbSelectorWND
            // 
            this.tbSelectorWND.Enabled = false;
            this.tbSelectorWND.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbSelectorWND;
            this.tbSelectorWND.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbSelectorWND.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbSelectorWND.Name = "tbSelectorWND";
            this.tbSelectorWND.Size = new System.Drawing.Size(221, 38);
            this.tbSelectorWND.Tag = "0";
            this.tbSelectorWND.Text = "Límites";
            this.tbSelectorWND.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbSelectorWND.ToolTipText = "Ver venatna de límites";
            this.tbSelectorWND.Click += new System.EventHandler(this.tbSelectorWND_Click);
            // 
            // tbLocatorWND
            // 
            this.tbLocatorWND.Enabled = false;
            this.tbLocatorWND.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbLocationWND;
            this.tbLocatorWND.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbLocatorWND.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbLocatorWND.Name = "tbLocatorWND";
            this.tbLocatorWND.Size = new System.Drawing.Size(221, 38);
            this.tbLocatorWND.Tag = "0";
            this.tbLocatorWND.Text = "Localización";
            this.tbLocatorWND.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbLocatorWND.ToolTipText = "Ver ventana de localización";
            this.tbLocatorWND.Click += new System.EventHandler(this.tbLocatorWND_Click);
            // 
            // tbGotoXY
            // 
            this.tbGotoXY.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbGotoXY;
            this.tbGotoXY.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbGotoXY.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbGotoXY.Name = "tbGotoXY";
            this.tbGotoXY.Size = new System.Drawing.Size(221, 38);
            this.tbGotoXY.Tag = "1";
            this.tbGotoXY.Text = "Posicionarse en punto XY";
            this.tbGotoXY.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbGotoXY.ToolTipText = "Centrar la escena en el punto especificado";
            this.tbGotoXY.Click += new System.EventHandler(this.tbGotoXY_Click);
            // 
            // tbSeparator4
            // 
            this.tbSeparator4.Name = "tbSeparator4";
            this.tbSeparator4.Size = new System.Drawing.Size(85, 6);
            // 
            // tbPreview
            // 
            this.tbPreview.BackColor = System.Drawing.SystemColors.Control;
            this.tbPreview.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbPreview;
            this.tbPreview.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbPreview.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbPreview.Name = "tbPreview";
            this.tbPreview.Size = new System.Drawing.Size(85, 49);
            this.tbPreview.Text = "Vista";
            this.tbPreview.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbPreview.ToolTipText = "Vista preliminar del mapa en la impresora";
            this.tbPreview.Click += new System.EventHandler(this.tbPreview_Click);
            // 
            // tbPrint
            // 
            this.tbPrint.BackColor = System.Drawing.SystemColors.Control;
            this.tbPrint.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbPrint;
            this.tbPrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbPrint.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbPrint.Name = "tbPrint";
            this.tbPrint.Size = new System.Drawing.Size(49, 49);
            this.tbPrint.Text = "Imprimir";
            this.tbPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbPrint.ToolTipText = "Imprimir el mapa";
            this.tbPrint.Click += new System.EventHandler(this.tbPrint_Click);
            // 
            // tbHelp
            // 
            this.tbHelp.BackColor = System.Drawing.SystemColors.Control;
            this.tbHelp.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbHelp;
            this.tbHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tbHelp.ImageTransparentColor = System.Drawing.Color.Silver;
            this.tbHelp.Name = "tbHelp";
            this.tbHelp.Size = new System.Drawing.Size(42, 49);
            this.tbHelp.Text = "Ayuda";
            this.tbHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tbHelp.ToolTipText = "Ayuda de usuario del programa";
            this.tbHelp.Visible = false;
            this.tbHelp.Click += new System.EventHandler(this.tbHelp_Click);
            // 
            // oSearchMenu
            // 
            this.oSearchMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuSearch});
            // 
            // mnuSearch
            // 
            this.mnuSearch.Index = 0;
            this.mnuSearch.Text = "&Búsquedas";
            // 
            // cPocketGUI
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 613);
            this.Controls.Add(this.tlbToolbarMini2);
            this.Controls.Add(this.tlbToolbarMini1);
            this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.Float;
            this.Menu = this.oSearchMenu;
            this.Name = "cPocketGUI";
            this.Text = "Extension PocketGUI";
            this.tlbToolbarMini1.ResumeLayout(false);
            this.tlbToolbarMini1.PerformLayout();
            this.oContextMenu.ResumeLayout(false);
            this.tlbToolbarMini2.ResumeLayout(false);
            this.tlbToolbarMini2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

		/// <summary>
		/// Evento disparado al pulsar el botón RestoreDoc
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbRestoreDoc_Click(object sender, System.EventArgs e)
		{
			// Requires both the application and its main form; the actual restore is done entirely
			// by the main form.
			if(m_oApplication != null && m_oApplication.MainForm != null)
			{
				m_oApplication.MainForm.RestoreDefaultDocument();
			}
		}

		/// <summary>
		/// Evento disparado al pulsar el botón Extensions
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbExtensions_Click(object sender, System.EventArgs e)
		{
			// Opens the main form's extension dialog, reachable here from the general tools
			// drop-down.
			if(m_oApplication != null && m_oApplication.MainForm != null)
			{
				m_oApplication.MainForm.ShowExtensionDlg();
			}
		}

		/// <summary>
		/// Evento antes de desplegar el botón de herramientas generales
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbGeneralTools_DropDownOpening(object sender, System.EventArgs e)
		{
			// The check marks are recomputed each time the drop-down opens, because the locator
			// and selector windows can be shown or closed elsewhere and a stored state would go
			// stale.
			if(m_oApplication != null && m_oApplication.MainForm != null)
			{
				cMainForm oMainForm = m_oApplication.MainForm;
				DockContent oLocatorForm = oMainForm.LocatorForm;
				DockContent oSelectorForm = oMainForm.SelectorForm;

				// A missing window counts as unchecked; an existing one is checked only while its
				// dock state is visible.
				tbLocatorWND.Checked = (oLocatorForm != null && oLocatorForm.IsDockStateVisible());
				tbSelectorWND.Checked = (oSelectorForm != null && oSelectorForm.IsDockStateVisible());
			}
		}

		/// <summary>
		/// Evento disparado al pulsar el botón SelectorWND
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbSelectorWND_Click(object sender, System.EventArgs e)
		{
			// Toggles the selector window: visible windows are hidden, hidden ones are shown in
			// the main form's dock panel, and the check mark follows the new state.
			if(m_oApplication != null && m_oApplication.MainForm != null)
			{
				DockContent oSelectorForm = m_oApplication.MainForm.SelectorForm;

				// When the main form has no selector window, the item is disabled instead of
				// toggled, so later clicks cannot reach this handler.
				if(oSelectorForm == null)
					tbSelectorWND.Enabled = false;
				else if(oSelectorForm.IsDockStateVisible())
				{
					oSelectorForm.Hide();
					tbSelectorWND.Checked = false;
				}
				else
				{
					// Showing in the main form's DockPanel places the window back among the
					// application's docked panes rather than as a free window.
					oSelectorForm.Show(m_oApplication.MainForm.DockPanel);
					tbSelectorWND.Checked = true;
				}
			}
		}

		/// <summary>
		/// Evento disparado al pulsar el botón LocatorWND
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbLocatorWND_Click(object sender, System.EventArgs e)
		{
			// Same toggle logic as the selector handler, applied to the locator window.
			if(m_oApplication != null && m_oApplication.MainForm != null)
			{
				DockContent oLocatorForm = m_oApplication.MainForm.LocatorForm;

				// Without a locator window the item is disabled rather than toggled.
				if(oLocatorForm == null)
					tbLocatorWND.Enabled = false;
				else if(oLocatorForm.IsDockStateVisible())
				{
					oLocatorForm.Hide();
					tbLocatorWND.Checked = false;
				}
				else
				{
					oLocatorForm.Show(m_oApplication.MainForm.DockPanel);
					tbLocatorWND.Checked = true;
				}
			}
		}

		/// <summary>
		/// Evento disparado al pulsar el botón Goto
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbGotoXY_Click(object sender, System.EventArgs e)
		{
			// Lets the user type a target point and moves the camera there horizontally; the
			// starting value offered is the current eye position.
			if(m_oApplication != null && m_oApplication.MainForm != null && m_oMapWND != null)
			{
				// The eye position is in scene coordinates; ResetTransform turns it back into
				// workspace coordinates so the dialog shows a meaningful point.
				tPoint3D oEyePos = m_oMapWND.Camera.GetEyePos();
				tPoint3D p = (tPoint3D)m_oMapWND.Workspace.ResetTransform(oEyePos);
				int i, k;
				
				// The workspace SRS is passed to the dialog as the initial reference system, and
				// the dialog reports the SRS the user finally used in k.
				i = m_oMapWND.Workspace.SRS;
				if(PointDlg.InputPoint(false, ref p, i, out k) == DialogResult.OK)
				{
					// Reconciles the entered point between SRS i and SRS k before ApplyTransform
					// maps it back into scene coordinates.
					SystemConverter.TransformSRS(i, k, ref p);
					p = (tPoint3D)m_oMapWND.Workspace.ApplyTransform(p);
					// Only x and y move, by the difference between target and current eye, and the
					// z offset is 0 so the camera height is kept. Example: eye at (100, 200) and
					// target (150, 180) translates the camera by (50, -20, 0).
					m_oMapWND.Camera.TranslateGlb(p.x - oEyePos.x, p.y - oEyePos.y, 0);
					m_oMapWND.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Evento disparado al pulsar el botón Refresh
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbRefresh_Click(object sender, System.EventArgs e)
		{
			// Clearing the document's recordsets drops any query or selection results, and the
			// recordset explorer is re-initialised so it no longer lists them; the step is skipped
			// when there are none.
			if(m_oDocument != null && m_oDocument.Recordsets.Count > 0)
			{
				m_oDocument.Recordsets.Clear();
				// Uses the main form without a separate null test, so it relies on the application
				// still being attached whenever a document is.
				m_oApplication.MainForm.RecordsetExplorer.Initialize(m_oDocument);
			}
			// The map is repainted even when there were no recordsets to clear.
			if (m_oMapWND != null)
				m_oMapWND.Invalidate();
		}

		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomWindow
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomWnd_Click(object sender, System.EventArgs e)
		{
			// Only the tool mode is set here; the check marks are updated in OnChangeUserTool when
			// the map reports the tool change.
			if(m_oMapWND != null)
				m_oMapWND.UserTool = eUserToolTypes.ZoomWnd;
		}
		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomIn
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomInn_Click(object sender, System.EventArgs e)
		{
			// Sets the zoom-in tool; the map window handles the clicks on the map itself.
			if(m_oMapWND != null)
				m_oMapWND.UserTool = eUserToolTypes.ZoomIn;
		}
		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomOut
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomOut_Click(object sender, System.EventArgs e)
		{
			// Sets the zoom-out tool; as with the other tool buttons, nothing happens without a
			// map window.
			if(m_oMapWND != null)
				m_oMapWND.UserTool = eUserToolTypes.ZoomOut;
		}
		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomPan
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomPan_Click(object sender, System.EventArgs e)
		{
			// Sets the pan tool.
			if(m_oMapWND != null)
				m_oMapWND.UserTool = eUserToolTypes.ZoomPan;
		}
		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomFly
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomFly_Click(object sender, System.EventArgs e)
		{
			// Sets the 3D navigation tool; the button itself is hidden whenever the camera is
			// forced to 2D.
			if (m_oMapWND != null)
				m_oMapWND.UserTool = eUserToolTypes.Navigate;
		}
		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomPrevious
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomPrev_Click(object sender, System.EventArgs e)
		{
			// The previous and next buttons start disabled; OnChangeCurrentExtent enables them
			// from the map window's zoom history.
			if(m_oMapWND != null)
				m_oMapWND.DoZoomPrevious();
		}
		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomNext
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomNext_Click(object sender, System.EventArgs e)
		{
			// Moves forward in the map window's zoom history.
			if(m_oMapWND != null)
				m_oMapWND.DoZoomNext();
		}
		/// <summary>
		/// Evento disparado al pulsar el botón DoZoomAll
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbZoomAll_Click(object sender, System.EventArgs e)
		{
			// Zooms the map window to its full extent.
			if(m_oMapWND != null)
				m_oMapWND.DoZoomAll(true);
        }
		/// <summary>
		/// Evento disparado al pulsar el botón de búsqueda
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbSearch_Click(object sender, System.EventArgs e)
		{
			// Delegates the search to the map window's own toolbar action, so this button behaves
			// like the built-in query button.
			if(m_oMapWND != null)
				m_oMapWND.ToolBar.DoButtonClickAtQuerySQL();
		}

		/// <summary>
		/// Evento disparado al pulsar el botón de búsqueda
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbSearch2_Click(object sender, System.EventArgs e)
		{
			// The main part of the search split button reuses the plain search action; its
			// drop-down entries are handled through OnLkToolPerformClick instead.
			this.tbSearch_Click(sender, e);
		}
		/// <summary>
		/// Evento disparado al prepararse para pulsar el botón de mostrar imagen
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbShowRaster_Click(object sender, System.EventArgs e)
		{
			// Only the first terrain object found is toggled, even if the workspace contains
			// several.
			ArrayList oObjects = m_oMapWND.Workspace.Objects.GetObjects(typeof(LORVETEC.Controls.MapEngine.c3dTerrain), null, true);
			if(oObjects != null && oObjects.Count > 0)
			{
				LORVETEC.Controls.MapEngine.c3dTerrain oRaster = oObjects[0] as LORVETEC.Controls.MapEngine.c3dTerrain;
				// The terrain's enabled flag is flipped and then read back, so the button mirrors
				// the terrain's actual state rather than an assumed one.
				oRaster.SetEnabled(! oRaster.GetEnabled());
                // Changing CheckState raises tbShowRaster_CheckStateChanged, which enables or
                // disables the raster configuration button.
                this.tbShowRaster.CheckState = oRaster.GetEnabled() ? CheckState.Checked : CheckState.Unchecked;
			}
		}
		/// <summary>
		/// Evento disparado al pulsar el botón de configurar imagen
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbConfigRaster_Click(object sender, System.EventArgs e)
		{
			// Edits the first terrain object in the workspace through the generic property sheet.
			ArrayList oObjects = m_oMapWND.Workspace.Objects.GetObjects(typeof(LORVETEC.Controls.MapEngine.c3dTerrain), null, true);
			if(oObjects != null && oObjects.Count > 0)
			{
				LORVETEC.Controls.MapEngine.c3dTerrain oRaster = oObjects[0] as LORVETEC.Controls.MapEngine.c3dTerrain;

				// The workspace is notified only when ShowDialog returns true; ObjectSymbChanged
				// tells it that the terrain's symbology changed so the map can redraw it.
				if(cPropertySheet.ShowDialog(oRaster, string.Empty))
				{
					m_oMapWND.Workspace.NotifyState(eNotifyCodes.ObjectSymbChanged, m_oMapWND.Workspace, oRaster);
				}
			}
		}
		/// <summary>
		/// Evento disparado al cambiar el estado del botón de mostrar imagen
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbShowRaster_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Configuration is allowed only while the raster button is both enabled and checked,
			// so a hidden raster cannot be configured.
			this.tbConfigRaster.Enabled = (this.tbShowRaster.Enabled &&
				this.tbShowRaster.CheckState == CheckState.Checked);
		}
		/// <summary>
		/// Evento disparado al pulsar el botón de mostrar capas
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbShowLayers_Click(object sender, System.EventArgs e)
		{
			// Acts on the state before the click, since the button does not check itself: if
			// unchecked, layers are switched back on; if checked, they are all switched off.
			ArrayList oObjects = m_oMapWND.Workspace.Objects.GetObjects(typeof(LORVETEC.Controls.MapEngine.c3dFeatureFile), null, true);
			if(oObjects != null && oObjects.Count > 0)
			{
				bool bChecked = (tbShowLayers.CheckState == CheckState.Checked);
				if(!bChecked)
				{
					// Each layer gets back its remembered state, and layers never recorded default
					// to visible. Example: a layer recorded as false stays hidden when layers are
					// shown again, while an unrecorded one appears.
					foreach(LORVETEC.Controls.MapEngine.c3dFeatureFile oFtrFile in oObjects)
					{
						bool bOldState = (m_hFeatureFileST.ContainsKey(oFtrFile)) ? m_hFeatureFileST[oFtrFile] : true;
						oFtrFile.SetEnabled(bOldState);
					}
					// Setting Checked raises tbShowLayers_CheckStateChanged, which enables the
					// layer configuration buttons.
					this.tbShowLayers.CheckState = CheckState.Checked;
				}
				else
				{
					foreach(LORVETEC.Controls.MapEngine.c3dFeatureFile oFtrFile in oObjects)
					{
						// Layers are turned off without touching m_hFeatureFileST, so the
						// remembered states survive for the next time layers are shown.
						oFtrFile.SetEnabled(false);
					}
					this.tbShowLayers.CheckState = CheckState.Unchecked;
				}
			}
		}
		/// <summary>
		/// Evento disparado al pulsar el botón de configurar capas
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbConfigLayers_Click(object sender, System.EventArgs e)
		{
            // The grouped-layer dialog is used only when no search-tool items are loaded;
            // otherwise the click does nothing here.
            if (this.m_oLkHandler == null || this.m_oLkHandler.Items.Count <= 0)
            {
                ArrayList oObjects = m_oMapWND.Workspace.Objects.GetObjects(typeof(LORVETEC.Controls.MapEngine.c3dFeatureFile), null, true);
                // Without feature files there is nothing to list and the dialog is not shown.
                if (oObjects == null || oObjects.Count <= 0) return;

                //Recopilar los objetos agrupados
                Dictionary<string, bool> hItemST = new Dictionary<string, bool>();
                // Feature files are grouped by dataset name, or by the table name taken from their
                // source when no dataset is set; a remembered state is preferred over the current
                // enabled flag, and a group is checked if any member is (logical OR). Example: two
                // files of one dataset, one on and one off, appear as a single checked entry.
                foreach (LORVETEC.Controls.MapEngine.c3dFeatureFile oFtrFile in oObjects)
                {
                    //Obtener nombre agrupado del objeto
                    string strObjName = !string.IsNullOrEmpty(oFtrFile.Dataset) ? oFtrFile.Dataset
                        : IGisRecordset.ExtractTableName(oFtrFile.SourceName);

                    //Obtener estado del objeto
                    bool bState = m_hFeatureFileST.ContainsKey(oFtrFile) ? m_hFeatureFileST[oFtrFile] : oFtrFile.GetEnabled();

                    //Almacenar estado del objeto
                    if (hItemST.ContainsKey(strObjName))
                        hItemST[strObjName] |= bState;
                    else hItemST.Add(strObjName, bState);
                }

                //Mostrar lista de capas
                ListItemsDlg oForm = new ListItemsDlg();
                // Checkboxes turn the tree into the visibility chooser; each root node stands for
                // one group.
                oForm.TreeView.CheckBoxes = true;
                foreach (string strObjName in hItemST.Keys)
                {
                    // Key and text are both the group name, so the result can be looked up by key
                    // in the update loop below.
                    TreeNode oItem = oForm.TreeView.Nodes.Add(strObjName, strObjName);
                    oItem.Checked = hItemST[strObjName];
                }
                // Cancelling leaves every layer and every remembered state unchanged.
                if (oForm.ShowDialog(this.DockPanel) != DialogResult.OK) return;

                //Actualizar estado de los objetos
                foreach (LORVETEC.Controls.MapEngine.c3dFeatureFile oFtrFile in oObjects)
                {
                    //Obtener nombre agrupado del objeto
                    string strObjName = !string.IsNullOrEmpty(oFtrFile.Dataset) ? oFtrFile.Dataset
                        : IGisRecordset.ExtractTableName(oFtrFile.SourceName);

                    //Obtener estado del objeto
                    TreeNode oItem = oForm.TreeView.Nodes[strObjName];
                    // Every file of a group receives the group's checkbox state; files whose group
                    // node is not found are left as they are.
                    if (oItem != null)
                    {
                        // The new state is stored as well as applied, so tbShowLayers later
                        // restores the user's choice; the indexer adds the key when it is missing.
                        bool bNewState = m_hFeatureFileST[oFtrFile] = oItem.Checked;
                        oFtrFile.SetEnabled(bNewState);
                    }
                }
                // One repaint after all layers have been updated.
                m_oMapWND.Invalidate();
            }
		}
		/// <summary>
		/// Evento disparado al prepararse para pulsar el botón de mostrar capas
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbShowLayers_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Both the plain and the split layer-configuration buttons follow the show-layers
			// state, so they are usable only while layers are displayed.
			this.tbConfigLayers.Enabled = this.tbLayers2.Enabled =
                (this.tbShowLayers.Enabled && this.tbShowLayers.CheckState == CheckState.Checked);
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de identificación de elementos
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbIdentify_ButtonClick(object sender, System.EventArgs e)
        {
            // A null Tag means no identify mode has been chosen; nothing happens without a map
            // window either.
            if (this.m_oMapWND == null || this.tbIdentify.Tag == null) return;

            // A cLkItemMenu tag replays the search-tool identify item; a string tag replays the
            // built-in mode, "0" for point and "1" for rectangle.
            if (this.tbIdentify.Tag is cLkItemMenu)
                this.OnLkToolPerformClick((cLkItemMenu)this.tbIdentify.Tag, sender, e);
            else switch(this.tbIdentify.Tag.ToString())
            {
                case "0": this.tbIdentifyPNT_Click(sender, e); break;
                case "1": this.tbIdentifyRCT_Click(sender, e); break;
            }
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de identificación de elementos por punto
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbIdentifyPNT_Click(object sender, System.EventArgs e)
        {
            // The chosen mode is stored in the split button's Tag, so a later click on its main
            // part repeats it.
            this.tbIdentify.Tag = this.tbIdentifyPNT.Tag;
            // Magenta transparency marks the split button as showing the active tool;
            // OnChangeUserTool resets it to Silver and restores the icon once another tool is
            // chosen.
            this.tbIdentify.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyPNT;
            // The split button's icon is updated even without a map window, but the tool itself is
            // set only when one exists.
            if (this.m_oMapWND != null) this.m_oMapWND.UserTool = eUserToolTypes.IdentifyByPoint;
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de identificación de elementos por rectangulo
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbIdentifyRCT_Click(object sender, System.EventArgs e)
        {
            // Same as the point variant, storing "1" so that later button clicks repeat rectangle
            // identification.
            this.tbIdentify.Tag = this.tbIdentifyRCT.Tag;
            this.tbIdentify.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyRCT;
            if (this.m_oMapWND != null) this.m_oMapWND.UserTool = eUserToolTypes.IdentifyByRect;
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de medicion de elementos
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbMeasure_ButtonClick(object sender, System.EventArgs e)
        {
            // Replays the last measure mode from the Tag, whose designer default is "1"
            // (distance), so the first click without a choice measures distances.
            if (this.m_oMapWND == null || this.tbMeasure.Tag == null) return;

            switch (this.tbMeasure.Tag.ToString())
            {
                case "0": this.tbMeasurePNT_Click(sender, e); break;
                case "1": this.tbMeasureLNS_Click(sender, e); break;
                case "2": this.tbMeasurePOL_Click(sender, e); break;
            }
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de medicion de coordenadas
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbMeasurePNT_Click(object sender, System.EventArgs e)
        {
            // Stores "0" and shows the point icon with the Magenta active marker before switching
            // the map tool.
            this.tbMeasure.Tag = this.tbMeasurePNT.Tag;
            this.tbMeasure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbMeasure.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasurePNT;
            if (this.m_oMapWND != null) this.m_oMapWND.UserTool = eUserToolTypes.MeasureByPoint;
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de medicion de distancias
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbMeasureLNS_Click(object sender, System.EventArgs e)
        {
            // Stores "1" and shows the distance icon with the active marker.
            this.tbMeasure.Tag = this.tbMeasureLNS.Tag;
            this.tbMeasure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbMeasure.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasureLNS;
            if (this.m_oMapWND != null) this.m_oMapWND.UserTool = eUserToolTypes.MeasureByLine;
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de medicion de areas
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbMeasurePOL_Click(object sender, System.EventArgs e)
        {
            // Stores "2" and shows the area icon with the active marker.
            this.tbMeasure.Tag = this.tbMeasurePOL.Tag;
            this.tbMeasure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbMeasure.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasurePOL;
            if (this.m_oMapWND != null) this.m_oMapWND.UserTool = eUserToolTypes.MeasureByPolygon;
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de previsualización del mapa
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbPreview_Click(object sender, System.EventArgs e)
        {
            string strTemplate;
            // The template is expected at Data\printTemplate.xml beside the executable;
            // GetDirectoryName returns no trailing separator, hence the leading backslash in the
            // appended part.
            strTemplate = Path.GetDirectoryName(Application.ExecutablePath) + @"\Data\printTemplate.xml";
            // Passes the document name together with the template to the map window's printer
            // engine.
            if(this.m_oMapWND != null) this.m_oMapWND.PrinterEngine.PreviewDocument(this.m_oDocument.Name, strTemplate);
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de impresión del mapa
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void tbPrint_Click(object sender, System.EventArgs e)
        {
            string strTemplate;
            strTemplate = Path.GetDirectoryName(Application.ExecutablePath) + @"\Data\printTemplate.xml";
            // Uses the same template as the preview.
            if (this.m_oMapWND != null) this.m_oMapWND.PrinterEngine.PrintDocument(this.m_oDocument.Name, strTemplate, true);
        }
        /// <summary>
        /// Evento disparado al pulsar el botón de visualizar informacion de la aplicación
        /// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbAboutAt_Click(object sender, System.EventArgs e)
		{
			// Shows the renderer information dialog modally, owned by this form.
			cRendererInfoDlg oDlg = new cRendererInfoDlg();
			oDlg.ShowDialog(this);
		}
		/// <summary>
		/// Evento disparado al pulsar el botón de Help
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void tbHelp_Click(object sender, System.EventArgs e)
		{
			if(m_oApplication != null && m_oApplication.MainForm != null)
			{
				cMainForm oForm = m_oApplication.MainForm;

				// Opens the help file configured on the main form's HelpProvider; tbHelp is made
				// visible only when that namespace is non-empty.
				Help.ShowHelp(oForm, oForm.HelpProvider.HelpNamespace);
			}
		}  
		/// <summary>
		/// Evento disparado al pulsar sobre 'cerrar'
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void mnuClose_Click(object sender, System.EventArgs e)
		{
			// HideOnClose is set before hiding; the overridden Hide removes the toolbars and menus
			// from the main form before the base hides the form.
			this.HideOnClose = true;
			this.Hide();
		}

		/// <summary>
		/// Evento disparado al pulsar sobre 'cerrar' en el menu contextual
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">The event object</param>
		private void mnuClose2_Click(object sender, System.EventArgs e)
		{
			// The context menu on both strips shares the main menu's close action.
			this.mnuClose_Click(sender, e);
		}
		/// <summary>
		/// Evento disparado al cambiar el tipo de herramienta de usuario
		/// </summary>
		/// <param name="eUserTool">Nuevo tipo de herramienta</param>
		private void OnChangeUserTool(eUserToolTypes eUserTool)
		{
			// Each tool button's check mark is recomputed from the new tool, so at most one of
			// them is checked at a time.
			this.tbZoomWnd.Checked = (eUserTool == eUserToolTypes.ZoomWnd);
			this.tbZoomInn.Checked = (eUserTool == eUserToolTypes.ZoomIn);
			this.tbZoomOut.Checked = (eUserTool == eUserToolTypes.ZoomOut);
			this.tbZoomPan.Checked = (eUserTool == eUserToolTypes.ZoomPan);

            this.tbMeasurePNT.Checked = (eUserTool == eUserToolTypes.MeasureByPoint);
            this.tbMeasureLNS.Checked = (eUserTool == eUserToolTypes.MeasureByLine);
            this.tbMeasurePOL.Checked = (eUserTool == eUserToolTypes.MeasureByPolygon);
            this.tbIdentifyPNT.Checked = (eUserTool == eUserToolTypes.IdentifyByPoint);
            this.tbIdentifyRCT.Checked = (eUserTool == eUserToolTypes.IdentifyByRect);

            // Runs on a map window event, so m_oMapWND is set here; 3D navigation is offered only
            // when the camera is not forced to 2D.
            this.tbZoomFly.Visible = !this.m_oMapWND.Camera.Forced2D;

            // When the measure split button still carries the Magenta active marker but no measure
            // mode is active any more, it goes back to Silver and its icon is restored from the
            // stored Tag. Example: Tag "1" with the user switching to pan resets the icon to the
            // distance image.
            if(this.tbMeasure.Tag != null && this.tbMeasure.ImageTransparentColor != System.Drawing.Color.Silver &&
                !this.tbMeasurePNT.Checked && !this.tbMeasureLNS.Checked && !this.tbMeasurePOL.Checked)
            {
                this.tbMeasure.ImageTransparentColor = System.Drawing.Color.Silver;
                switch(this.tbMeasure.Tag.ToString())
                {
                    case "0": this.tbMeasure.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasurePNT; break;
                    case "1": this.tbMeasure.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasureLNS; break;
                    case "2": this.tbMeasure.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbMeasurePOL; break;
                }
            }
            // Same reset for identify, but the extension's own select tool also counts as active,
            // so a search-tool identify keeps its marker.
            if (this.tbIdentify.Tag != null && this.tbIdentify.ImageTransparentColor != System.Drawing.Color.Silver &&
                !this.tbIdentifyPNT.Checked && !this.tbIdentifyRCT.Checked && eUserTool != m_eToolID_MySelectELE)
            {
                this.tbIdentify.ImageTransparentColor = System.Drawing.Color.Silver;
                switch (this.tbIdentify.Tag.ToString())
                {
                    case "0": this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyPNT; break;
                    case "1": this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyRCT; break;
                    // Any tag other than "0" or "1", such as a stored search-tool item, falls back
                    // to the point icon.
                    default : this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyPNT; break;
                }
            }
        }
        /// <summary>
		/// Evento disparado al cambiar la extensión actual
		/// </summary>
		/// <param name="oExtent">Extensión actual</param>
		private void OnChangeCurrentExtent(cExtent oExtent)
		{
			// Reads the map window's history flags; the extent argument itself is not needed.
			this.tbZoomPrev.Enabled = m_oMapWND.CanDoZoomPrevious;
			this.tbZoomNext.Enabled = m_oMapWND.CanDoZoomNext;
		}
		/// <summary>
		/// Evento disparado al cambiar la feature actual
		/// </summary>
		/// <param name="oObject">Objeto particular</param>
		/// <param name="oFeature">Feature actual</param>
		private void OnChangeCurrentFeature(c3dObject oObject, cMapFeature oFeature)
		{
            // Identify and search stay enabled without a current feature if search tools are
            // loaded and identify has drop-down entries.
            this.tbIdentify.Enabled = this.tbSearch.Enabled = (oFeature != null ||
                (m_oLkHandler != null && m_oLkHandler.Items.Count > 0 && tbIdentify.DropDownItems.Count > 0));
		}
		/// <summary>
		/// Evento disparado al seleccionar un objeto
		/// </summary>
		/// <param name="oObject">Objeto seleccionado</param>
		private void OnSelectedObject(c3dObject oObject)
		{
            // Same rule as OnChangeCurrentFeature, applied when the legend selects an object.
            this.tbIdentify.Enabled = this.tbSearch.Enabled = (oObject != null ||
                (m_oLkHandler != null && m_oLkHandler.Items.Count > 0 && tbIdentify.DropDownItems.Count > 0));
		}
        /// <summary>
        /// Evento disparado al pulsar el raton
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            int i;

            // Acts only while the extension's own tool id is active; that id is set by
            // OnLkToolPerformClick together with a cLkItemMenu in tbIdentify.Tag, which the cast
            // below relies on.
            if (this.m_oMapWND != null && this.m_oMapWND.Workspace != null &&
                this.m_oMapWND.UserTool == m_eToolID_MySelectELE)
            {
                cLkItemMenu oItemTool = (cLkItemMenu)this.tbIdentify.Tag;
                IMemRecordset[] oRSets = null;

                //Localizar las capas que cumplan con las condiciones del item de identificación
                c3dFeatureFile[] oFtrFiles = GetFeatureFiles(m_oMapWND, oItemTool);
                // Matching files are tried in order, and the first one whose selection returns
                // records wins: the selection is applied and the handler returns.
                for(i = 0; i < oFtrFiles.Length; i++)
                {
                    c3dFeatureFile oFtrFile = oFtrFiles[i];

                    //Si este elemento se esta visualizando
                    int[] hFeatureIDs = oItemTool.FeatureIDs;
                    // Items without feature ids select nothing on any file.
                    if (hFeatureIDs.GetLength(0) > 0)
                    {
                        // The selection type is taken from the item's first FeatureInfo only;
                        // unknown types fall back to point selection at the mouse position.
                        switch(((cLkLocFeatureInfo)oItemTool.FeatureInfo[0]).SelectionType)
                        {
                            //Seleccionar punto
                            case cLkItemMenu.eSelectionTypes.ByPoint: default:
                                oRSets = this.m_oMapWND.SelectElements(oFtrFile, e.X, e.Y);
                                break;
                            //Seleccionar rectángulo
                            case cLkItemMenu.eSelectionTypes.ByRectangle:
                                // Rectangle tracking starts from this mouse press; a null result
                                // aborts the whole handler without trying the remaining files.
                                cElement oTrkRct = m_oMapWND.DrawingEngine.TrackRectangle(true);
                                if (oTrkRct == null) return;
                                else oRSets = this.m_oMapWND.SelectElements(oFtrFile, oTrkRct);
                                break;
                        }
                        // Only the first recordset's record count decides whether this file
                        // produced a hit.
                        if (oRSets != null && oRSets.GetLength(0) > 0 && oRSets[0].GetRecordCount() > 0)
                        {
                            this.m_oMapWND.DoSelectElements(oRSets);
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Agregar la extensión al interfaz de la aplicación
        /// </summary>
        /// <param name="oMainForm">Formulario principal de la aplicación</param>
		private void AttachInterface(cMainForm oMainForm)
		{
            //Agregar la extensión al interfaz si no esta agregada
            if (!this.m_bAttached && oMainForm != null)
            {
                //Provocar cambio de tamaño
                this.OnSizeChanged(null);
                // Layout stays suspended for the whole splice, so the main form lays out once at
                // ResumeLayout(true).
                oMainForm.SuspendLayout();
                //Agregar los elementos del interfaz
                MenuItem oToolsItem = this.mnuTools;

                //Localizar lugar de inserción del menu de herramientas
                System.Windows.Forms.Menu.MenuItemCollection oToolsItems = oMainForm.MainMenu.MenuItems;
                // If no tools menu is found, cloned items go in at index Count - 1 of the
                // top-level menu bar, that is, just before its last entry.
                int iToolsIndex = oToolsItems.Count - 1;
                // A top-level menu whose lower-cased text contains "tool" or "herr" is taken as
                // the tools menu; a separator tagged with this instance is appended and the items
                // go after it. Example: "&Herramientas" lower-cased contains "herr".
                foreach (MenuItem oMainItem in oMainForm.MainMenu.MenuItems)
                {
                    string strMenuItemName = oMainItem.Text.ToLower();
                    if (strMenuItemName.IndexOf("tool") != -1 ||
                        strMenuItemName.IndexOf("herr") != -1)
                    {
                        MenuItem oMenuItem = new MenuItem("-");
                        oMenuItem.Tag = this;
                        oToolsItems = oMainItem.MenuItems;
                        oToolsItems.Add(oMenuItem);
                        // Count after adding the separator is the end position, so the items are
                        // appended after it.
                        iToolsIndex = oToolsItems.Count;
                        break;
                    }
                }

                //Agregar menu de herramientas
                for (int i = oToolsItem.MenuItems.Count - 1; i >= 0; i--)
                {
                    // Inserting in reverse at one fixed index ends up reproducing the original
                    // order; each clone is tagged with this instance so DetachInterface can remove
                    // it.
                    MenuItem oMenuItem = oToolsItem.MenuItems[i].CloneMenu();
                    oMenuItem.Tag = this;
                    oToolsItems.Add(iToolsIndex, oMenuItem);
                }
                
                //Agregar menu de búsquedas
                MenuItem oSearchItem = this.mnuSearch.CloneMenu(); oSearchItem.Tag = this;
                // The search menu clone is always added; it is filled only when search tools are
                // loaded.
                if(this.m_oLkHandler != null && this.m_oLkHandler.Items.Count > 0)
                {
                    // Search-tool items fill the cloned menu and the three split buttons, each
                    // button receiving only its own menu type.
                    this.m_oLkHandler.Items.ToItemMenus(oSearchItem, false);
                    this.m_oLkHandler.Items.ToItemStrips(this.tbSearch2, true, cLkItemMenu.eItemMenuTypes.ItemMenu);
                    this.m_oLkHandler.Items.ToItemStrips(this.tbIdentify, true, cLkItemMenu.eItemMenuTypes.SelectMenu);
                    this.m_oLkHandler.Items.ToItemStrips(this.tbLayers2, true, cLkItemMenu.eItemMenuTypes.VisibilityMenu);

                    // These handlers are removed again in DetachInterface, so a repeated attach
                    // does not subscribe twice.
                    this.m_oLkHandler.OnPerformClick += new cLkLocHandler.ItemEventHandler(this.OnLkToolPerformClick);
                    this.m_oLkHandler.OnPerformPopup += new cLkLocHandler.ItemEventHandler(this.OnLkToolPerformPopup);

                    // The plain search and layer buttons are shown only when their split-button
                    // counterpart is not.
                    this.tbSearch.Visible = ! this.tbSearch2.Visible;
                    this.tbConfigLayers.Visible = ! this.tbLayers2.Visible;
                }
                System.Windows.Forms.Menu.MenuItemCollection oMenuItems = oMainForm.MainMenu.MenuItems;
                MenuItem oHelpItem = oMenuItems[oMenuItems.Count - 1];
                // If the last top-level menu is a help menu titled "?" or "&?", the search menu
                // goes just before it by removing and re-adding help; otherwise it is appended at
                // the end.
                if(oHelpItem.Text == "?" || oHelpItem.Text == "&?")
                {
                    oMenuItems.Remove(oHelpItem);
                    oMenuItems.Add(oSearchItem);
                    oMenuItems.Add(oHelpItem);
                }
                else oMenuItems.Add(oSearchItem);

                //Localizar contenedor de dockpanel del formulario
                DockPanel oDockPanel = oMainForm.DockPanel;

                //Mover todos los wisili-wise al inicio de la lista
                List<Control> hControls = new List<Control>();
                // All existing controls except the dock panel are collected, so the collection can
                // be cleared and refilled in a chosen order.
                foreach (Control oControl in oMainForm.Controls)
                {
                    hControls.Add(oControl);
                }
                hControls.Remove(oDockPanel);

                //Agregar la extensión al interfaz de la aplicación
                oMainForm.Controls.Clear();
                // WinForms docks controls from the end of the collection towards its start, so the
                // controls re-added last claim their edges first, then the toolbars (Mini1
                // outermost, Mini2 inside it), and the dock panel at index 0 is laid out last in
                // the space left.
                oMainForm.Controls.Add(oDockPanel);
                oMainForm.Controls.Add(this.tlbToolbarMini2);
                oMainForm.Controls.Add(this.tlbToolbarMini1);
                oMainForm.Controls.AddRange(hControls.ToArray());

                oMainForm.ResumeLayout(true);
                // The flag makes later AttachDocument calls skip the splice, so toolbars and menus
                // are never inserted twice.
                this.m_bAttached = true;
            }
        }
        /// <summary>
        /// Eliminar la extensión del interfaz de la aplicación
        /// </summary>
        /// <param name="oMainForm">Formulario principal de la aplicación</param>
		private void DetachInterface(cMainForm oMainForm)
		{
            //Operaciones iniciales
            if (this.m_oApplication != null)
            {
                // The built-in toolbar of every view of every document is made visible, whether or
                // not the interface was attached.
                foreach (cDocument oDocument in this.m_oApplication.Documents)
                {
                    foreach (cDocumentView oView in oDocument.Views)
                    {
                        oView.ToolBar.Visible = true;
                    }
                }
            }

            //Eliminar la extensión del interfaz si esta agregada
            if (this.m_bAttached && oMainForm != null)
            {
                // Removal happens only if AttachInterface ran, with layout suspended for the whole
                // change.
                oMainForm.SuspendLayout();

                //Eliminar los elementos del interfaz
                oMainForm.Controls.Remove(this.tlbToolbarMini2);
                oMainForm.Controls.Remove(this.tlbToolbarMini1);
                // The main form's standard toolbar is made visible again.
                oMainForm.MainToolBar.Visible = true;

                //Eliminar todos los elementos menú de la extensión
                List<MenuItem> hToolItems = new List<MenuItem>();
                // Tagged items are collected first and removed afterwards, because removing during
                // foreach would change the collection being enumerated; the top level and one
                // sub-level are searched, which covers the search menu, the separator and the
                // cloned tool items.
                foreach (MenuItem oMainItem in oMainForm.MainMenu.MenuItems)
                {
                    if (oMainItem.Tag == this) hToolItems.Add(oMainItem);
                    foreach (MenuItem oSubItem in oMainItem.MenuItems)
                    {
                        if (oSubItem.Tag == this) hToolItems.Add(oSubItem);
                    }
                }
                foreach (MenuItem oToolItem in hToolItems)
                {
                    (oToolItem.Parent).MenuItems.Remove(oToolItem);
                }

                // Removing with a new delegate of the same target and method undoes the
                // subscription made in AttachInterface.
                if(this.m_oLkHandler != null)
                {
                    this.m_oLkHandler.OnPerformClick -= new cLkLocHandler.ItemEventHandler(this.OnLkToolPerformClick);
                    this.m_oLkHandler.OnPerformPopup -= new cLkLocHandler.ItemEventHandler(this.OnLkToolPerformPopup);
                }

                oMainForm.ResumeLayout(true);
                // Resets the flag so that a later AttachDocument can splice the interface in
                // again.
                this.m_bAttached = false;
            }
        }
        /// <summary>
        /// Evento disparado al ejecutar un item de herramientas
        /// </summary>
        /// <param name="oItemTool">Item de herramientas a ejecutar</param>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void OnLkToolPerformClick(cLkItemMenu oItemTool, object sender, EventArgs e)
        {
            // Search-tool items do nothing until a map window is attached.
            if (this.m_oMapWND == null) return;
            Debug.WriteLine("Execute: " + oItemTool.Name + " Sender=" + sender.GetType().Name);

            // The item's menu type selects the action: search dialog, identify mode, or layer
            // visibility toggle.
            switch (oItemTool.MenuType)
            {
                //Añadir búsqueda
                case cLkItemMenu.eItemMenuTypes.ItemMenu:
                    // The search targets the first matching feature file; tbSearch2.Tag holds the
                    // item only while the modal dialog is open, so OnPreparingFilterCtrlTableDef
                    // and OnFilterCtrlSearchedElements can read it.
                    if (oItemTool.FeatureInfo.Count > 0)
                    {
                        //Obtener objeto(s) del tipo item
                        c3dFeatureFile[] oFtrFiles = GetFeatureFiles(this.m_oMapWND, oItemTool);
                        if (oFtrFiles == null || oFtrFiles.GetLength(0) <= 0) return;

                        this.tbSearch2.Tag = oItemTool;

                        //Obtener formulario de búsquedas
                        cGisFile hFile = oFtrFiles[0].GetGisFile();
                        // The static control-preparation hook is attached before the dialog is
                        // obtained and detached after it closes, so it is active only for the
                        // duration of this dialog.
                        cGeoSQLFilterCtrl.OnPreparingControl += new cGeoSQLFilterCtrl.PreparingEventHandler(OnPreparingFilterCtrl);
                        cGeoSQLFilterDlg oFilterDlg = hFile.GetFilterDlg();
                        oFilterDlg.OnSearchedElements += new cGeoSQLFilterDlg.SearchedElementsEventHandler(OnFilterCtrlSearchedElements);
                        // Modal: the detaching lines below run only after the user closes the
                        // dialog.
                        oFilterDlg.ShowDialog();

                        //Realizar búsqueda (si se requiere)
                        oFilterDlg.OnSearchedElements -= new cGeoSQLFilterDlg.SearchedElementsEventHandler(OnFilterCtrlSearchedElements);
                        // Unhooking both events prevents later, unrelated filter dialogs from
                        // being modified by this extension.
                        cGeoSQLFilterCtrl.OnPreparingControl -= new cGeoSQLFilterCtrl.PreparingEventHandler(OnPreparingFilterCtrl);
                        // The Tag is cleared so that later searches see no stored item and keep
                        // the full field list.
                        this.tbSearch2.Tag = null;
                    }
                    break;
                //Identificar feature
                case cLkItemMenu.eItemMenuTypes.SelectMenu:
                    if (oItemTool.FeatureInfo.Count > 0)
                    {
                        // The item becomes the identify button's Tag, and the map switches to this
                        // extension's own tool id; the actual selection happens in OnMouseDown on
                        // the next map click.
                        this.tbIdentify.Tag = oItemTool;
                        this.tbIdentify.ToolTipText = oItemTool.Title;
                        this.tbIdentify.ImageTransparentColor = System.Drawing.Color.Magenta;

                        switch (((cLkLocFeatureInfo)oItemTool.FeatureInfo[0]).SelectionType)
                        {
                            //Identificar punto
                            case cLkItemMenu.eSelectionTypes.ByPoint: default:
                                this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyPNT;
                                m_oMapWND.UserTool = m_eToolID_MySelectELE;
                                // The hand cursor shows point selection; the rectangle variant
                                // below uses a cross.
                                this.m_oMapWND.Cursor = Cursors.Hand;
                                break;
                            //Identificar rectángulo
                            case cLkItemMenu.eSelectionTypes.ByRectangle:
                                this.tbIdentify.Image = global::LORVETEC.Controls.Editor.Extensions.Properties.Resources.tbIdentifyRCT;
                                m_oMapWND.UserTool = m_eToolID_MySelectELE;
                                // The cross cursor shows that a rectangle will be tracked on the
                                // next press.
                                this.m_oMapWND.Cursor = Cursors.Cross;
                                break;
                        }
                    }
                    break;
                //Cambiar visibilidad de la capa
                case cLkItemMenu.eItemMenuTypes.VisibilityMenu:
                    //Localizar las capas que cumplan con las condiciones del item de identificación
                    c3dFeatureFile[] oFtrFiles_1 = GetFeatureFiles(this.m_oMapWND, oItemTool);
                    // Each matching file flips relative to its remembered state, or its current
                    // enabled flag if none is recorded, and the new state is stored; the indexer
                    // adds missing keys.
                    for (int i1 = 0; i1 < oFtrFiles_1.Length; i1++)
                    {
                        c3dFeatureFile oFtrFile_1 = oFtrFiles_1[i1];
                        bool bNewState = this.m_hFeatureFileST.ContainsKey(oFtrFile_1) ? this.m_hFeatureFileST[oFtrFile_1] : oFtrFile_1.GetEnabled();
                        oFtrFile_1.SetEnabled(m_hFeatureFileST[oFtrFile_1] = !bNewState);
                    }
                    // One repaint after all matching layers have changed.
                    this.m_oMapWND.Invalidate();
                    break;
            }
        }
        /// <summary>
        /// Evento disparado antes de desplegar un item de herramientas
        /// </summary>
        /// <param name="oItemTool">Item de herramientas a ejecutar</param>
        /// <param name="sender">Sender object</param>
        /// <param name="e">The event object</param>
        private void OnLkToolPerformPopup(cLkItemMenu oItemTool, object sender, EventArgs e)
        {
            // sender must be the menu or strip item about to open, since its check and enabled
            // flags are set directly.
            if (this.m_oMapWND == null || sender == null) return;
            Debug.WriteLine("Popup: " + oItemTool.Name + " Sender=" + sender.GetType().Name);

            switch (oItemTool.MenuType)
            {
                //Chequear si es seleccionada la herramienta
                case cLkItemMenu.eItemMenuTypes.SelectMenu:
                    // Checked only while the extension's select tool is active and this very item
                    // is the one stored in tbIdentify.Tag, compared by reference.
                    bool bChecked = (m_oMapWND.UserTool == m_eToolID_MySelectELE && tbIdentify.Tag != null &&
                        tbIdentify.Tag is cLkItemMenu && tbIdentify.Tag == oItemTool);
                    // Both the classic MenuItem from the main menu and the ToolStripMenuItem from
                    // the split buttons are handled; any other sender is left untouched.
                    if (sender is MenuItem)
                    {
                        MenuItem oMenuItem = (MenuItem)sender;
                        oMenuItem.Checked = bChecked;
                    }
                    else if (sender is ToolStripMenuItem)
                    {
                        ToolStripMenuItem oTBarItem = (ToolStripMenuItem)sender;
                        oTBarItem.Checked = bChecked;
                    }
                    break;
                //Chequear visibilidad de la capa
                case cLkItemMenu.eItemMenuTypes.VisibilityMenu:
                    // verify the existence of the Item in the map view
                    bool bPresent = false, bEnabled = false;
                    // Present if any matching file exists; checked if any of them is enabled,
                    // stopping at the first enabled one. Because GetFeatureFiles falls back to the
                    // first layer, the item counts as present whenever the workspace has any
                    // feature file.
                    c3dFeatureFile[] oFtrFiles_1 = GetFeatureFiles(this.m_oMapWND, oItemTool);
                    for (int i1 = 0; i1 < oFtrFiles_1.Length; i1++)
                    {
                        c3dFeatureFile oFtrFile_1 = oFtrFiles_1[i1];

                        //Si este elemento se esta visualizando
                        bPresent = true;
                        if (oFtrFile_1.GetEnabled())
                        {
                            bEnabled = true; break;
                        }
                    }

                    if (sender is MenuItem)
                    {
                        MenuItem oMenuItem = (MenuItem)sender;
                        oMenuItem.Enabled = bPresent;
                        oMenuItem.Checked = bEnabled;
                    }
                    else if (sender is ToolStripMenuItem)
                    {
                        ToolStripMenuItem oTBarItem = (ToolStripMenuItem)sender;
                        oTBarItem.Enabled = bPresent;
                        oTBarItem.Checked = bEnabled;
                    }
                    break;
            }
        }
        /// <summary>
        /// Get array of c3dFeatureFile objects according the visibility condition speciffied
        /// </summary>
        /// <param name="oMapWND">Map window where to search</param>
        /// <param name="oItemTool">Item of the HotLoc to search</param>
        /// <returns>An array of c3dFeatureFile objects</returns>
        private static c3dFeatureFile[] GetFeatureFiles(cMapWndCtrl oMapWND, cLkItemMenu oItemTool)
        {
            // Collects the workspace's feature files that match any FeatureInfo of the item; the
            // result is never null.
            List<c3dFeatureFile> hFtrFiles = new List<c3dFeatureFile>();
            if (oMapWND != null && oMapWND.Workspace != null)
            {
                //Localizar el objeto del tipo item
                ArrayList oObjects = oMapWND.Workspace.Objects.GetObjects(typeof(c3dFeatureFile), null, true);
                // No feature files in the workspace yields an empty array.
                if (oObjects == null || oObjects.Count <= 0) return hFtrFiles.ToArray();

                //Localizar un objeto que cumpla los requisitos impuestos por el item
                foreach(c3dFeatureFile oFtrFile in oObjects)
                {
                    //verify contion to matching the Item in the map view
                    foreach (cLkLocFeatureInfo oFtrInfo in oItemTool.FeatureInfo)
                    {
                        //operation type
                        if (oFtrInfo.VisibilityType == cLkItemMenu.eVisibilityTypes.Feature)
                        {
                            // For Feature visibility, a file matches if the distinct values of its
                            // "Feature" field include the info's IdFeature.
                            ArrayList oRecords = oFtrFile.GetGisFile().Recordset.GetDistinctFieldValues("Feature");
                            if (oRecords != null)
                            {
                                foreach (int IdFeature in oRecords)
                                {
                                    if (IdFeature == oFtrInfo.IdFeature)
                                    {
                                        hFtrFiles.Add(oFtrFile);
                                        break;
                                    }
                                }
                            }
                            // A file also matches when its source table name equals the info's
                            // FeatureName, ignoring case; the break then skips the remaining
                            // FeatureInfo entries for this file.
                            if (oFtrInfo.FeatureName != null && oFtrInfo.FeatureName.Length > 0)
                            {
                                string strDataset = IGisRecordset.ExtractTableName(oFtrFile.SourceName);
                                if (string.Compare(strDataset, oFtrInfo.FeatureName, true) == 0)
                                {
                                    hFtrFiles.Add(oFtrFile);
                                    break;
                                }
                            }
                        }
                        else if (oFtrFile.Dataset != null && oFtrFile.Dataset.Length > 0)
                        {
                            // For other visibility types, the dataset text is converted by
                            // ClassHelper.ToInt32 and compared with IdFeature, or compared
                            // case-insensitively with the info's Title. Example: dataset "12"
                            // matches IdFeature 12.
                            int iLevel = ClassHelper.ToInt32(oFtrFile.Dataset);
                            if (iLevel == oFtrInfo.IdFeature || string.Compare(oFtrFile.Dataset, oFtrInfo.Title, true) == 0) hFtrFiles.Add(oFtrFile);
                        }
                    }
                }

                //Comprobar si se localizo
                if (hFtrFiles.Count == 0)
                {
                    // When nothing matched, the first feature file of the workspace is returned,
                    // so callers get a one-element array whenever any layer exists.
                    return new c3dFeatureFile[] { oObjects[0] as c3dFeatureFile };
                }
            }
            // Reached with an empty array only when there is no workspace or no map window.
            return hFtrFiles.ToArray();
        }
        /// <summary>
        /// Evento disparado antes sustituir control de búsquedas
        /// </summary>
        /// <param name="oFilterCtrl">Filter control</param>
        private void OnPreparingFilterCtrl(cGeoSQLFilterCtrl oFilterCtrl)
        {
            // Hooks the table-definition callback, which unhooks itself after running, and hides
            // the SQL text frame so the user works only with the field list.
            oFilterCtrl.OnPreparingTableDef += new cGeoSQLFilterCtrl.PreparingTableDefEventHandler(this.OnPreparingFilterCtrlTableDef);
            oFilterCtrl.SQLFrameVisible = false;
        }
        /// <summary>
        /// Evento disparado antes sustituir las columnas del control de búsquedas
        /// </summary>
        /// <param name="oFilterCtrl">Filter control</param>
        /// <param name="oOwnerFile">Dataset propietary of the recordset</param>
        /// <param name="oTableDef">Definition of the table</param>
        /// <returns>Definition of the table to use in the filter control</returns>
        private cFieldsDef OnPreparingFilterCtrlTableDef(cGeoSQLFilterCtrl oFilterCtrl, IGisRecordset oOwnerFile, cFieldsDef oTableDef)
        {
            //Sólo si el usuario ha solicitado sustituir los campos del control de búsquedas
            if (this.tbSearch2.Tag != null && this.tbSearch2.Tag is cLkItemMenu)
            {
                // Replaces the offered columns with the fields listed in the search item, in item
                // order, each aliased with its configured title; fields missing from the table are
                // skipped.
                cLkItemMenu oItemTool = (cLkItemMenu)this.tbSearch2.Tag;

                //Preparar las columnas a filtrar
                cFieldsDef oFieldDefs = new cFieldsDef();
                foreach (cLkLocFeatureInfo oFtrInfo in oItemTool.FeatureInfo)
                foreach (cLkLocField oFldInfo in oFtrInfo.Fields)
                {
                    // Fields named in the search-tools file but absent from this table are
                    // ignored.
                    if (oTableDef[oFldInfo.Field] != null)
                    {
                        // Built from the table's own definition, so only the alias shown to the
                        // user differs.
                        cFieldDef oFldDef = new cFieldDef(oTableDef[oFldInfo.Field]);

                        //Actualizar las columnas a filtrar
                        oFldDef.AliasName = oFldInfo.Title; oFieldDefs.Add(oFldDef);
                    }
                }

                //Actualizar las columnas a filtrar
                if (oFieldDefs.Count > 0) oTableDef = oFieldDefs;
            }
            //Desconectar evento
            oFilterCtrl.OnPreparingTableDef -= new cGeoSQLFilterCtrl.PreparingTableDefEventHandler(this.OnPreparingFilterCtrlTableDef);

            // If no listed field existed, the original definition is returned unchanged, and since
            // the handler unhooks itself it runs once per prepared control.
            return oTableDef;
        }
        /// <summary>
        /// Evento disparado tras finalizar la búsquedas
        /// </summary>
        /// <param name="oRecordset">Recordset generado</param>
        private void OnFilterCtrlSearchedElements(IMemRecordset oRecordset)
        {
            //Obtener elementos a visualizar
            cElements oElements = null;
            if (this.tbSearch2.Tag != null && this.tbSearch2.Tag is cLkItemMenu &&
                oRecordset != null && oRecordset.GetRecordCount() > 0)
            {
                cLkItemMenu oItemTool = (cLkItemMenu)this.tbSearch2.Tag;
                oElements = oRecordset.GetElements().GetElements(oItemTool.FeatureIDs);
            }

            //Visualizar búsqueda
            if (oRecordset != null && oRecordset.GetRecordCount() > 0)
            {
                // A non-empty result zooms to its extent and then selects it; a null or empty
                // result changes nothing on the map.
                this.m_oMapWND.DoZoomToExtent(oRecordset.GetExtent());
                this.m_oMapWND.DoSelectElements(oRecordset);
            }
        }
		/// <summary>
		/// Write current status to the XML file
		/// </summary>
		/// <param name="oXwriter">XML file</param>
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			// The extension stores no state of its own; only the base attributes are written.
			base.WriteAttributeString(oXwriter);
		}
		/// <summary>
		/// Read current status from the XML file
		/// </summary>
        /// <param name="oXreader">XML file</param>
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			// Mirrors WriteAttributeString: only the base attributes are read.
			base.ParseAttributeString(oXreader);
		}
        /// <summary>
        /// Oculta el panel del focillo
        /// </summary>
        public override void Hide()
        {
            // Detaching first means the toolbars and menus leave the main form whenever the
            // extension is hidden, including through the close menu items.
            if (this.m_oApplication != null)
                DetachInterface(this.m_oApplication.MainForm);

            // The form itself is hidden only after its controls have been removed from the main
            // form.
            base.Hide();
        }
        /// <summary>
        /// Fija panel del focillo a una nueva posición fuera del area de trabajo
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The floating window, if any, is moved to a fixed screen position (2500, 2500); the
            // extension's working UI is the toolbars placed in the main form.
            if (base.Pane != null && base.Pane.FloatWindow != null)
            {
                base.Pane.FloatWindow.Location = new Point(2500, 2500);
            }

            // Called with null from AttachInterface and OnShown only to reposition; the base event
            // is raised only for real size changes with non-null arguments.
            if (e != null) base.OnSizeChanged(e);
        }
        /// <summary>
        /// Se ha mostrado el Focillo
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnShown(EventArgs e)
        {
            // Repositions the floating window again once the form is shown.
            this.OnSizeChanged(null);

            base.OnShown(e);
        }

		/// <summary>
		/// Attach extension to the map window
		/// </summary>
		/// <param name="oMapWnd">Map window to attach</param>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// Stores the map window and subscribes to its events; DetachWindow removes the same
			// five subscriptions.
			m_oMapWND = oMapWnd;

			if(m_oMapWND != null)
			{
                m_oMapWND.MouseDown += new MouseEventHandler(OnMouseDown);
				m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
				m_oMapWND.OnChangeCurrentExtent += new cMapWndCtrl.ChangeCurrentExtentEventHandler(OnChangeCurrentExtent);
				m_oMapWND.OnChangeCurrentFeature += new cMapWndCtrl.ChangeCurrentFeatureEventHandler(OnChangeCurrentFeature);
				m_oMapWND.Legend.OnSelectedObject += new cMapLegendCtrl.SelectedObjectEventHandler(OnSelectedObject);

				// Raster state comes from the first terrain object only, the same one the raster
				// buttons act on.
				ArrayList oObjects = m_oMapWND.Workspace.Objects.GetObjects(typeof(LORVETEC.Controls.MapEngine.c3dTerrain), null, true);
				bool bRasterPresent = false, bRasterEnabled = false;
				if (oObjects != null) foreach(LORVETEC.Controls.MapEngine.c3dTerrain oRaster in oObjects)
				{
					bRasterPresent = true;
					bRasterEnabled = oRaster.GetEnabled(); break;
				}

				oObjects = m_oMapWND.Workspace.Objects.GetObjects(typeof(LORVETEC.Controls.MapEngine.c3dFeatureFile), null, true);

				bool bLayerPresent = false, bLayerEnabled = false;
				// Every layer's current enabled flag is recorded as its remembered state,
				// overwriting earlier records; the layers button is checked if any layer is on.
				if (oObjects != null) foreach(LORVETEC.Controls.MapEngine.c3dFeatureFile oFtrFile in oObjects)
				{
					bLayerPresent = true;
					m_hFeatureFileST[oFtrFile] = oFtrFile.GetEnabled();
                    bLayerEnabled |= oFtrFile.GetEnabled();
				}

				// Enabled is set before CheckState because the CheckStateChanged handlers read
				// Enabled to derive the configure buttons' state.
				this.tbShowRaster.Enabled = bRasterPresent;
				this.tbShowRaster.CheckState = bRasterEnabled ? CheckState.Checked : CheckState.Unchecked;
				this.tbShowLayers.Enabled = bLayerPresent;
				this.tbShowLayers.CheckState = bLayerEnabled ? CheckState.Checked : CheckState.Unchecked;
                // Identify and both search buttons start from whether the map has an active
                // feature.
                this.tbIdentify.Enabled = this.tbSearch.Enabled = this.tbSearch2.Enabled =
                    (m_oMapWND.ActiveFeature != null);

                this.tbZoomFly.Visible = !this.m_oMapWND.Camera.Forced2D;
                this.tbExtensions.Enabled = true;
                // Restore is offered only when the main form says a default document can be
                // restored.
                this.tbRestoreDoc.Enabled = m_oApplication.MainForm.CanRestoreDefaultDocument();

                // With search tools loaded, identify and the search split button are enabled
                // according to whether they received drop-down items, overriding the feature-based
                // value.
                if(m_oLkHandler != null && m_oLkHandler.Items.Count > 0)
                {
                    this.tbIdentify.Enabled = (tbIdentify.DropDownItems.Count > 0);
                    this.tbSearch2.Enabled = (tbSearch2.DropDownItems.Count > 0);
                }

                // While a map is attached, the recordset explorer's close button is removed if its
                // parent form is a DockContent; DetachWindow restores it.
                cGisRecordsetsCtrl oExplorer = m_oApplication.MainForm.RecordsetExplorer;
                Form oWinForm = oExplorer.ParentForm;
                if (oWinForm != null && ClassHelper.IsDerivedOfType(oWinForm, typeof(DockContent)))
                {
                    DockContent oDckForm = (DockContent)oWinForm;
                    oDckForm.CloseButton = false;
                }
            }

			// The base attach runs after the extension's own setup, with the same window.
			base.AttachWindow(oMapWnd);
        }
		/// <summary>
		/// Detach extension from the map window
		/// </summary>
		public override void DetachWindow()
		{
			// Unsubscribes in the reverse order of AttachWindow, then clears m_oMapWND so the
			// handlers that test it become no-ops.
			if(m_oMapWND != null)
			{
				m_oMapWND.Legend.OnSelectedObject -= new cMapLegendCtrl.SelectedObjectEventHandler(OnSelectedObject);
				m_oMapWND.OnChangeCurrentFeature -= new cMapWndCtrl.ChangeCurrentFeatureEventHandler(OnChangeCurrentFeature);
				m_oMapWND.OnChangeCurrentExtent -= new cMapWndCtrl.ChangeCurrentExtentEventHandler(OnChangeCurrentExtent);
				m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(OnChangeUserTool);
                m_oMapWND.MouseDown -= new MouseEventHandler(OnMouseDown);

				m_oMapWND = null;
				// All map-dependent buttons are disabled until the next AttachWindow.
				this.tbShowRaster.Enabled = this.tbConfigRaster.Enabled = false;
				this.tbShowLayers.Enabled = this.tbConfigLayers.Enabled = this.tbLayers2.Enabled = false;
				this.tbIdentify.Enabled = this.tbSearch.Enabled = this.tbSearch2.Enabled = false;
                this.tbZoomFly.Visible = false;
                this.tbExtensions.Enabled = false;
                this.tbRestoreDoc.Enabled = false;

                // Gives the recordset explorer's dock form its close button back.
                cGisRecordsetsCtrl oExplorer = m_oApplication.MainForm.RecordsetExplorer;
                Form oWinForm = oExplorer.ParentForm;
                if (oWinForm != null && ClassHelper.IsDerivedOfType(oWinForm, typeof(DockContent)))
                {
                    DockContent oDckForm = (DockContent)oWinForm;
                    oDckForm.CloseButton = true;
                }
			}

			// The base detach runs after the local cleanup.
			base.DetachWindow();
		}
		/// <summary>
		/// Request the extension description
		/// </summary>
		/// <returns>The extension description</returns>
		public override string GetDescription()
		{
			// Text comes from the resource key "Application.ExtDescription".
			return ResourceHelper.GetString("Application.ExtDescription");
		}
		/// <summary>
		/// Request the extension name
		/// </summary>
		/// <returns>The extension name</returns>
		public override string GetExtensionName()
		{
			// Text comes from the resource key "Application.ExtName".
			return ResourceHelper.GetString("Application.ExtName");
		}
		/// <summary>
		/// Request the extension category name
		/// </summary>
		/// <returns>Extension category name</returns>
        public override string GetCategoryName()
        {
            // Text comes from the resource key "Application.ExtCategory".
            return ResourceHelper.GetString("Application.ExtCategory");
        }
        /// <summary>
        /// Initialize the extension
        /// </summary>
        /// <param name="oApplication"> Application root</param>
        /// <returns>True if the initialization succeded, false otherwise</returns>
        public override bool Initialize(IApplication oApplication)
        {
            // Must run before AttachDocument and AttachWindow, which use m_oApplication's main
            // form.
            m_oApplication = oApplication;

            string strAssemblyPath = Assembly.GetAssembly(this.GetType()).Location;
            // FileHelper.NormalizeDirectory is relied on to end the folder with a separator, since
            // the file names below are appended directly.
            string strEditorHome = FileHelper.NormalizeDirectory(Path.GetDirectoryName(Application.ExecutablePath));

            //Fichero de configuración del ejecutable en curso
            string strSearchToolsFile = strEditorHome + "SearchTools.xml";
            // SearchTools.xml is searched in order: next to the executable, in Extensions, in
            // Extensions\<assembly file name without extension>, then in ..\..\Resources; the
            // first existing file is loaded.
            if (!File.Exists(strSearchToolsFile))
                strSearchToolsFile = strEditorHome + @"Extensions\SearchTools.xml";
            if (!File.Exists(strSearchToolsFile))
                strSearchToolsFile = strEditorHome + @"Extensions\" + Path.GetFileNameWithoutExtension(strAssemblyPath) + @"\SearchTools.xml";

            //Fichero de configuración de la aplicación
            if (!File.Exists(strSearchToolsFile))
                strSearchToolsFile = strEditorHome + @"..\..\Resources\SearchTools.xml";

            //Leer fichero de configuración
            if (File.Exists(strSearchToolsFile))
                m_oLkHandler = new cLkLocHandler(strSearchToolsFile);

            // If no file exists, m_oLkHandler stays null and every search-tool feature is skipped.
            return base.Initialize(oApplication);
        }
        /// <summary>
        /// Terminate the extension
        /// </summary>
        public override void Terminate()
        {
            // Clearing the application makes the handlers that test it do nothing afterwards.
            m_oApplication = null;

            base.Terminate();
        }
        /// <summary>
        /// Attach extension to the specified document
        /// </summary>
        /// <param name="oDocument">Document to attach</param>
        public override void AttachDocument(cDocument oDocument)
        {
            // Depends on Initialize having set m_oApplication.
            cMainForm oMainForm = m_oApplication.MainForm;

            m_oDocument = oDocument;

            // The interface is inserted only once, guarded by m_bAttached, even if several
            // documents are attached in turn.
            AttachInterface(oMainForm);

            HelpProvider oHelpProvider = oMainForm.HelpProvider;
            // The help button is shown only when the main form has a non-empty help namespace.
            this.tbHelp.Visible = (oHelpProvider.HelpNamespace != null && oHelpProvider.HelpNamespace.Length > 0);
            // The locator and selector items are enabled from the main form's ExecutionMode bit
            // flags; a clear bit leaves the item disabled.
            this.tbLocatorWND.Enabled = ((oMainForm.ExecutionMode & cMainForm.eExecutionModes.LocatorVisible) != 0);
            this.tbSelectorWND.Enabled = ((oMainForm.ExecutionMode & cMainForm.eExecutionModes.SelectorVisible) != 0);

            base.AttachDocument(oDocument);
        }
        /// <summary>
        /// Detach extension from the document
        /// </summary>
        public override void DetachDocument()
        {
            // Only the document reference is dropped; the toolbars stay in the main form until
            // Hide detaches them.
            m_oDocument = null;

            base.DetachDocument();
        }

        /// <summary>
        /// Tipo de herramienta de usuario
        /// </summary>
        static private eUserToolTypes m_eToolID_MySelectELE = cMapWndCtrl.MakeUserToolID();

        /// <summary>
        /// Veentana del mapa del documento activo
        /// </summary>
		private cMapWndCtrl m_oMapWND = null;

        /// <summary>
        /// Documento activo
        /// </summary>
        private cDocument m_oDocument = null;

        /// <summary>
		/// Aplicacion receptora de la extensión
		/// </summary>
		private IApplication m_oApplication = null;
        /// <summary>
        /// Estado del interfaz de la extensión
        /// </summary>
        private bool m_bAttached = false;
        /// <summary>
        /// Handler de búsqudas del sistema
        /// </summary>
        private cLkLocHandler m_oLkHandler = null;
        /// <summary>
        /// Estado inicial de capas geográficas
        /// </summary>
        private Dictionary<c3dFeatureFile, bool> m_hFeatureFileST = new Dictionary<c3dFeatureFile, bool>();
    }
}
