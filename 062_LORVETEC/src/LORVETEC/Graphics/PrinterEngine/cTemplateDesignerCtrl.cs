/*
 * Hosts a print-template editor: a toolbar picks the active tool or runs file and print actions,
 * and a page-shaped drawing surface (the nested picture box) turns mouse and key input into
 * create, select, move, resize and delete operations on the shared item collection. A sorted
 * drop-down list mirrors the item names so an item can be picked by name. Every mouse position is
 * converted from display pixels to page units with two scale factors, which are recomputed
 * whenever the surface is resized, and is then snapped to the grid. Templates are written and read
 * as XML with a TemplatePrinterDocument root and one TemplateItem element per item, and each item
 * serializes its own element. The Modified property links edits to the save, print and preview
 * buttons, and file operations reset it and raise the active-document event.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Control del editor de plantillas
	/// </summary>
	public class cTemplateDesignerCtrl : System.Windows.Forms.UserControl
	{
		#region cTemplateDesignerCtrl_Visual_Components
		private System.Windows.Forms.ToolBarButton tbSnapToGrid;
		private System.Windows.Forms.ToolBarButton tbNewFile;
		private System.Windows.Forms.ToolBarButton tbOpenFile;
		private System.Windows.Forms.ToolBarButton tbSaveFile;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolBarButton tbIdentify;
		private System.Windows.Forms.ToolBarButton tbDelete;
		private System.Windows.Forms.ToolBarButton tbCopy;
		private System.Windows.Forms.ToolBarButton tbSeparator1;
		private System.Windows.Forms.ToolBarButton tbSeparator2;
		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ToolBar tlbToolBar;
		/// <summary>
		/// The page surface. All drawing, hit testing and coordinate conversion run through it, and
		/// this control's UserTool, SnapToGrid, GridSize and PageSize members read or write its
		/// fields.
		/// </summary>
		private MyPictureBox pctBackground;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.ToolBarButton tbInsertText;
		private System.Windows.Forms.ToolBarButton tbPreview;
		private System.Windows.Forms.ToolBarButton tbPrint;
		private System.Windows.Forms.ToolBarButton tbSeparator3;
		private System.Windows.Forms.ToolBarButton tbSetupPrinter;
		private System.Windows.Forms.PictureBox pctShadow;
		private System.Windows.Forms.Label lblCurrPosition;
		private System.Windows.Forms.ToolBarButton tbInsertRect;
		private System.Windows.Forms.ToolBarButton tbInsertLine;
		private System.Windows.Forms.ToolBarButton tbInsertPicture;
		private System.Windows.Forms.ToolBarButton tbInsertUser;
		private System.Windows.Forms.ToolBarButton tbSaveToFile;
		/// <summary>
		/// The item names appear in sorted order, so positions in this list do not match positions
		/// in m_oTemplateItems. Selection is matched back to an item by name.
		/// </summary>
		private System.Windows.Forms.ComboBox lstTemplateItems;
		/// <summary>
		/// Together with pctShadow this forms the white bordered frame and the black offset box
		/// drawn around the page. OnResize sizes and places both.
		/// </summary>
		private System.Windows.Forms.PictureBox pctForeShadow;
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		/// <summary>
		/// Colección de objetos de la plantilla
		/// </summary>
		internal cTemplateItems m_oTemplateItems;

		#region cTemplateDesignerCtrl_Constructors_and_Destructors

		public cTemplateDesignerCtrl()
		{
			// Runs before InitializeComponent and before any ResourceHelper.GetString call made by
			// this control's dialogs and messages.
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The back-link must exist before any paint or mouse event reaches the surface.
			// OnPaint returns early while it is null, and Items and the key handlers dereference
			// it.
			pctBackground.m_oParentCtrl = this;
			// The collection keeps a reference to this control. OpenFromFile also passes the
			// control to ITemplateItem.CreateObject for every item it loads.
			m_oTemplateItems = new cTemplateItems(this);

			//HACK:
			MyHScrollBar oHScrollBar = new MyHScrollBar();
			// This scroll bar sits off-screen at -100,-100 inside the panel and takes keyboard
			// focus. Its OnKeyUp passes the arrow keys and Delete on to the page surface, so
			// selected items can still be moved or deleted from the keyboard.
			oHScrollBar.Name = "oHScrollBar";
			oHScrollBar.Location = new Point(-100, -100);
			oHScrollBar.Size = new Size(64, 16);
			oHScrollBar.TabIndex = 3;
			panel.Controls.Add(oHScrollBar);

			pctBackground.Focus();
		}

		/// <summary>
		/// Must stay a direct child of panel, which is a direct child of this control. OnKeyUp
		/// casts Parent.Parent to cTemplateDesignerCtrl, and any other nesting throws
		/// InvalidCastException.
		/// </summary>
		private class MyHScrollBar: System.Windows.Forms.HScrollBar
		{
			public MyHScrollBar() : base()
			{
			}
			protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
			{
				cTemplateDesignerCtrl oParentCtrl = (cTemplateDesignerCtrl)Parent.Parent;
				//Windows.Forms allow Up and Down for special behavior for activate controls
				//HACK: Call Parent Picture event handler
				if (e.KeyCode == Keys.Up || 
					e.KeyCode == Keys.Down || 
					e.KeyCode == Keys.Left  || 
					e.KeyCode == Keys.Right || 
					e.KeyCode == Keys.Delete)
				{
					// OnKeyDown2 is the surface's internal entry point to its OnKeyDown. The
					// key-up event therefore triggers the same move or delete as a key press on
					// the surface.
					oParentCtrl.pctBackground.OnKeyDown2(e);
				}
				else
					base.OnKeyDown (e);
			}
		}

		/// <summary>
		/// Liberar los recursos que se estén utilizando.
		/// </summary>
		/// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Clearing the back-link makes any later repaint of the surface stop right after
				// clearing the background.
				pctBackground.m_oParentCtrl = null;
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region cTemplateDesignerCtrl_Component_Designer_generated_code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cTemplateDesignerCtrl));
			this.tlbToolBar = new System.Windows.Forms.ToolBar();
			this.tbNewFile = new System.Windows.Forms.ToolBarButton();
			this.tbOpenFile = new System.Windows.Forms.ToolBarButton();
			this.tbSaveFile = new System.Windows.Forms.ToolBarButton();
			this.tbSaveToFile = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbIdentify = new System.Windows.Forms.ToolBarButton();
			this.tbCopy = new System.Windows.Forms.ToolBarButton();
			this.tbDelete = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbInsertLine = new System.Windows.Forms.ToolBarButton();
			this.tbInsertRect = new System.Windows.Forms.ToolBarButton();
			this.tbInsertPicture = new System.Windows.Forms.ToolBarButton();
			this.tbInsertText = new System.Windows.Forms.ToolBarButton();
			this.tbInsertUser = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbPrint = new System.Windows.Forms.ToolBarButton();
			this.tbPreview = new System.Windows.Forms.ToolBarButton();
			this.tbSetupPrinter = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.tbSnapToGrid = new System.Windows.Forms.ToolBarButton();
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblCurrPosition = new System.Windows.Forms.Label();
			this.lstTemplateItems = new System.Windows.Forms.ComboBox();
			this.panel = new System.Windows.Forms.Panel();
			this.pctBackground = new MyPictureBox();
			this.pctForeShadow = new System.Windows.Forms.PictureBox();
			this.pctShadow = new System.Windows.Forms.PictureBox();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlbToolBar
			// 
			this.tlbToolBar.AccessibleDescription = ((string)(resources.GetObject("tlbToolBar.AccessibleDescription")));
			this.tlbToolBar.AccessibleName = ((string)(resources.GetObject("tlbToolBar.AccessibleName")));
			this.tlbToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tlbToolBar.Anchor")));
			this.tlbToolBar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("tlbToolBar.Appearance")));
			this.tlbToolBar.AutoSize = ((bool)(resources.GetObject("tlbToolBar.AutoSize")));
			this.tlbToolBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tlbToolBar.BackgroundImage")));
			this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbNewFile,
																						   this.tbOpenFile,
																						   this.tbSaveFile,
																						   this.tbSaveToFile,
																						   this.tbSeparator0,
																						   this.tbIdentify,
																						   this.tbCopy,
																						   this.tbDelete,
																						   this.tbSeparator1,
																						   this.tbInsertLine,
																						   this.tbInsertRect,
																						   this.tbInsertPicture,
																						   this.tbInsertText,
																						   this.tbInsertUser,
																						   this.tbSeparator2,
																						   this.tbPrint,
																						   this.tbPreview,
																						   this.tbSetupPrinter,
																						   this.tbSeparator3,
																						   this.tbSnapToGrid});
			this.tlbToolBar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("tlbToolBar.ButtonSize")));
			this.tlbToolBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tlbToolBar.Dock")));
			this.tlbToolBar.DropDownArrows = ((bool)(resources.GetObject("tlbToolBar.DropDownArrows")));
			this.tlbToolBar.Enabled = ((bool)(resources.GetObject("tlbToolBar.Enabled")));
			this.tlbToolBar.Font = ((System.Drawing.Font)(resources.GetObject("tlbToolBar.Font")));
			this.tlbToolBar.ImageList = this.oImageList;
			this.tlbToolBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tlbToolBar.ImeMode")));
			this.tlbToolBar.Location = ((System.Drawing.Point)(resources.GetObject("tlbToolBar.Location")));
			this.tlbToolBar.Name = "tlbToolBar";
			this.tlbToolBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tlbToolBar.RightToLeft")));
			this.tlbToolBar.ShowToolTips = ((bool)(resources.GetObject("tlbToolBar.ShowToolTips")));
			this.tlbToolBar.Size = ((System.Drawing.Size)(resources.GetObject("tlbToolBar.Size")));
			this.tlbToolBar.TabIndex = ((int)(resources.GetObject("tlbToolBar.TabIndex")));
			this.tlbToolBar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("tlbToolBar.TextAlign")));
			this.oToolTip.SetToolTip(this.tlbToolBar, resources.GetString("tlbToolBar.ToolTip"));
			this.tlbToolBar.Visible = ((bool)(resources.GetObject("tlbToolBar.Visible")));
			this.tlbToolBar.Wrappable = ((bool)(resources.GetObject("tlbToolBar.Wrappable")));
			this.tlbToolBar.Enter += new System.EventHandler(this.tlbToolBar_Enter);
			this.tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToobar_ButtonClick);
			// 
			// tbNewFile
			// 
			this.tbNewFile.Enabled = ((bool)(resources.GetObject("tbNewFile.Enabled")));
			this.tbNewFile.ImageIndex = ((int)(resources.GetObject("tbNewFile.ImageIndex")));
			this.tbNewFile.Tag = "tbNewFile";
			this.tbNewFile.Text = resources.GetString("tbNewFile.Text");
			this.tbNewFile.ToolTipText = resources.GetString("tbNewFile.ToolTipText");
			this.tbNewFile.Visible = ((bool)(resources.GetObject("tbNewFile.Visible")));
			// 
			// tbOpenFile
			// 
			this.tbOpenFile.Enabled = ((bool)(resources.GetObject("tbOpenFile.Enabled")));
			this.tbOpenFile.ImageIndex = ((int)(resources.GetObject("tbOpenFile.ImageIndex")));
			this.tbOpenFile.Tag = "tbOpenFile";
			this.tbOpenFile.Text = resources.GetString("tbOpenFile.Text");
			this.tbOpenFile.ToolTipText = resources.GetString("tbOpenFile.ToolTipText");
			this.tbOpenFile.Visible = ((bool)(resources.GetObject("tbOpenFile.Visible")));
			// 
			// tbSaveFile
			// 
			this.tbSaveFile.Enabled = ((bool)(resources.GetObject("tbSaveFile.Enabled")));
			this.tbSaveFile.ImageIndex = ((int)(resources.GetObject("tbSaveFile.ImageIndex")));
			this.tbSaveFile.Tag = "tbSaveFile";
			this.tbSaveFile.Text = resources.GetString("tbSaveFile.Text");
			this.tbSaveFile.ToolTipText = resources.GetString("tbSaveFile.ToolTipText");
			this.tbSaveFile.Visible = ((bool)(resources.GetObject("tbSaveFile.Visible")));
			// 
			// tbSaveToFile
			// 
			this.tbSaveToFile.Enabled = ((bool)(resources.GetObject("tbSaveToFile.Enabled")));
			this.tbSaveToFile.ImageIndex = ((int)(resources.GetObject("tbSaveToFile.ImageIndex")));
			this.tbSaveToFile.Tag = "tbSaveToFile";
			this.tbSaveToFile.Text = resources.GetString("tbSaveToFile.Text");
			this.tbSaveToFile.ToolTipText = resources.GetString("tbSaveToFile.ToolTipText");
			this.tbSaveToFile.Visible = ((bool)(resources.GetObject("tbSaveToFile.Visible")));
			// 
			// tbSeparator0
			// 
			this.tbSeparator0.Enabled = ((bool)(resources.GetObject("tbSeparator0.Enabled")));
			this.tbSeparator0.ImageIndex = ((int)(resources.GetObject("tbSeparator0.ImageIndex")));
			this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator0.Text = resources.GetString("tbSeparator0.Text");
			this.tbSeparator0.ToolTipText = resources.GetString("tbSeparator0.ToolTipText");
			this.tbSeparator0.Visible = ((bool)(resources.GetObject("tbSeparator0.Visible")));
			// 
			// tbIdentify
			// 
			this.tbIdentify.Enabled = ((bool)(resources.GetObject("tbIdentify.Enabled")));
			this.tbIdentify.ImageIndex = ((int)(resources.GetObject("tbIdentify.ImageIndex")));
			this.tbIdentify.Pushed = true;
			this.tbIdentify.Tag = "tbIdentify";
			this.tbIdentify.Text = resources.GetString("tbIdentify.Text");
			this.tbIdentify.ToolTipText = resources.GetString("tbIdentify.ToolTipText");
			this.tbIdentify.Visible = ((bool)(resources.GetObject("tbIdentify.Visible")));
			// 
			// tbCopy
			// 
			this.tbCopy.Enabled = ((bool)(resources.GetObject("tbCopy.Enabled")));
			this.tbCopy.ImageIndex = ((int)(resources.GetObject("tbCopy.ImageIndex")));
			this.tbCopy.Tag = "tbCopy";
			this.tbCopy.Text = resources.GetString("tbCopy.Text");
			this.tbCopy.ToolTipText = resources.GetString("tbCopy.ToolTipText");
			this.tbCopy.Visible = ((bool)(resources.GetObject("tbCopy.Visible")));
			// 
			// tbDelete
			// 
			this.tbDelete.Enabled = ((bool)(resources.GetObject("tbDelete.Enabled")));
			this.tbDelete.ImageIndex = ((int)(resources.GetObject("tbDelete.ImageIndex")));
			this.tbDelete.Tag = "tbDelete";
			this.tbDelete.Text = resources.GetString("tbDelete.Text");
			this.tbDelete.ToolTipText = resources.GetString("tbDelete.ToolTipText");
			this.tbDelete.Visible = ((bool)(resources.GetObject("tbDelete.Visible")));
			// 
			// tbSeparator1
			// 
			this.tbSeparator1.Enabled = ((bool)(resources.GetObject("tbSeparator1.Enabled")));
			this.tbSeparator1.ImageIndex = ((int)(resources.GetObject("tbSeparator1.ImageIndex")));
			this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator1.Text = resources.GetString("tbSeparator1.Text");
			this.tbSeparator1.ToolTipText = resources.GetString("tbSeparator1.ToolTipText");
			this.tbSeparator1.Visible = ((bool)(resources.GetObject("tbSeparator1.Visible")));
			// 
			// tbInsertLine
			// 
			this.tbInsertLine.Enabled = ((bool)(resources.GetObject("tbInsertLine.Enabled")));
			this.tbInsertLine.ImageIndex = ((int)(resources.GetObject("tbInsertLine.ImageIndex")));
			this.tbInsertLine.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbInsertLine.Tag = "tbInsertLine";
			this.tbInsertLine.Text = resources.GetString("tbInsertLine.Text");
			this.tbInsertLine.ToolTipText = resources.GetString("tbInsertLine.ToolTipText");
			this.tbInsertLine.Visible = ((bool)(resources.GetObject("tbInsertLine.Visible")));
			// 
			// tbInsertRect
			// 
			this.tbInsertRect.Enabled = ((bool)(resources.GetObject("tbInsertRect.Enabled")));
			this.tbInsertRect.ImageIndex = ((int)(resources.GetObject("tbInsertRect.ImageIndex")));
			this.tbInsertRect.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbInsertRect.Tag = "tbInsertRect";
			this.tbInsertRect.Text = resources.GetString("tbInsertRect.Text");
			this.tbInsertRect.ToolTipText = resources.GetString("tbInsertRect.ToolTipText");
			this.tbInsertRect.Visible = ((bool)(resources.GetObject("tbInsertRect.Visible")));
			// 
			// tbInsertPicture
			// 
			this.tbInsertPicture.Enabled = ((bool)(resources.GetObject("tbInsertPicture.Enabled")));
			this.tbInsertPicture.ImageIndex = ((int)(resources.GetObject("tbInsertPicture.ImageIndex")));
			this.tbInsertPicture.Tag = "tbInsertPicture";
			this.tbInsertPicture.Text = resources.GetString("tbInsertPicture.Text");
			this.tbInsertPicture.ToolTipText = resources.GetString("tbInsertPicture.ToolTipText");
			this.tbInsertPicture.Visible = ((bool)(resources.GetObject("tbInsertPicture.Visible")));
			// 
			// tbInsertText
			// 
			this.tbInsertText.Enabled = ((bool)(resources.GetObject("tbInsertText.Enabled")));
			this.tbInsertText.ImageIndex = ((int)(resources.GetObject("tbInsertText.ImageIndex")));
			this.tbInsertText.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbInsertText.Tag = "tbInsertText";
			this.tbInsertText.Text = resources.GetString("tbInsertText.Text");
			this.tbInsertText.ToolTipText = resources.GetString("tbInsertText.ToolTipText");
			this.tbInsertText.Visible = ((bool)(resources.GetObject("tbInsertText.Visible")));
			// 
			// tbInsertUser
			// 
			this.tbInsertUser.Enabled = ((bool)(resources.GetObject("tbInsertUser.Enabled")));
			this.tbInsertUser.ImageIndex = ((int)(resources.GetObject("tbInsertUser.ImageIndex")));
			this.tbInsertUser.Tag = "tbInsertUser";
			this.tbInsertUser.Text = resources.GetString("tbInsertUser.Text");
			this.tbInsertUser.ToolTipText = resources.GetString("tbInsertUser.ToolTipText");
			this.tbInsertUser.Visible = ((bool)(resources.GetObject("tbInsertUser.Visible")));
			// 
			// tbSeparator2
			// 
			this.tbSeparator2.Enabled = ((bool)(resources.GetObject("tbSeparator2.Enabled")));
			this.tbSeparator2.ImageIndex = ((int)(resources.GetObject("tbSeparator2.ImageIndex")));
			this.tbSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator2.Text = resources.GetString("tbSeparator2.Text");
			this.tbSeparator2.ToolTipText = resources.GetString("tbSeparator2.ToolTipText");
			this.tbSeparator2.Visible = ((bool)(resources.GetObject("tbSeparator2.Visible")));
			// 
			// tbPrint
			// 
			this.tbPrint.Enabled = ((bool)(resources.GetObject("tbPrint.Enabled")));
			this.tbPrint.ImageIndex = ((int)(resources.GetObject("tbPrint.ImageIndex")));
			this.tbPrint.Tag = "tbPrint";
			this.tbPrint.Text = resources.GetString("tbPrint.Text");
			this.tbPrint.ToolTipText = resources.GetString("tbPrint.ToolTipText");
			this.tbPrint.Visible = ((bool)(resources.GetObject("tbPrint.Visible")));
			// 
			// tbPreview
			// 
			this.tbPreview.Enabled = ((bool)(resources.GetObject("tbPreview.Enabled")));
			this.tbPreview.ImageIndex = ((int)(resources.GetObject("tbPreview.ImageIndex")));
			this.tbPreview.Tag = "tbPreview";
			this.tbPreview.Text = resources.GetString("tbPreview.Text");
			this.tbPreview.ToolTipText = resources.GetString("tbPreview.ToolTipText");
			this.tbPreview.Visible = ((bool)(resources.GetObject("tbPreview.Visible")));
			// 
			// tbSetupPrinter
			// 
			this.tbSetupPrinter.Enabled = ((bool)(resources.GetObject("tbSetupPrinter.Enabled")));
			this.tbSetupPrinter.ImageIndex = ((int)(resources.GetObject("tbSetupPrinter.ImageIndex")));
			this.tbSetupPrinter.Tag = "tbSetupPrinter";
			this.tbSetupPrinter.Text = resources.GetString("tbSetupPrinter.Text");
			this.tbSetupPrinter.ToolTipText = resources.GetString("tbSetupPrinter.ToolTipText");
			this.tbSetupPrinter.Visible = ((bool)(resources.GetObject("tbSetupPrinter.Visible")));
			// 
			// tbSeparator3
			// 
			this.tbSeparator3.Enabled = ((bool)(resources.GetObject("tbSeparator3.Enabled")));
			this.tbSeparator3.ImageIndex = ((int)(resources.GetObject("tbSeparator3.ImageIndex")));
			this.tbSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator3.Text = resources.GetString("tbSeparator3.Text");
			this.tbSeparator3.ToolTipText = resources.GetString("tbSeparator3.ToolTipText");
			this.tbSeparator3.Visible = ((bool)(resources.GetObject("tbSeparator3.Visible")));
			// 
			// tbSnapToGrid
			// 
			this.tbSnapToGrid.Enabled = ((bool)(resources.GetObject("tbSnapToGrid.Enabled")));
			this.tbSnapToGrid.ImageIndex = ((int)(resources.GetObject("tbSnapToGrid.ImageIndex")));
			this.tbSnapToGrid.Pushed = true;
			this.tbSnapToGrid.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbSnapToGrid.Tag = "tbSnapToGrid";
			this.tbSnapToGrid.Text = resources.GetString("tbSnapToGrid.Text");
			this.tbSnapToGrid.ToolTipText = resources.GetString("tbSnapToGrid.ToolTipText");
			this.tbSnapToGrid.Visible = ((bool)(resources.GetObject("tbSnapToGrid.Visible")));
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("oImageList.ImageSize")));
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// lblCurrPosition
			// 
			this.lblCurrPosition.AccessibleDescription = resources.GetString("lblCurrPosition.AccessibleDescription");
			this.lblCurrPosition.AccessibleName = resources.GetString("lblCurrPosition.AccessibleName");
			this.lblCurrPosition.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCurrPosition.Anchor")));
			this.lblCurrPosition.AutoSize = ((bool)(resources.GetObject("lblCurrPosition.AutoSize")));
			this.lblCurrPosition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblCurrPosition.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCurrPosition.Dock")));
			this.lblCurrPosition.Enabled = ((bool)(resources.GetObject("lblCurrPosition.Enabled")));
			this.lblCurrPosition.Font = ((System.Drawing.Font)(resources.GetObject("lblCurrPosition.Font")));
			this.lblCurrPosition.Image = ((System.Drawing.Image)(resources.GetObject("lblCurrPosition.Image")));
			this.lblCurrPosition.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCurrPosition.ImageAlign")));
			this.lblCurrPosition.ImageIndex = ((int)(resources.GetObject("lblCurrPosition.ImageIndex")));
			this.lblCurrPosition.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCurrPosition.ImeMode")));
			this.lblCurrPosition.Location = ((System.Drawing.Point)(resources.GetObject("lblCurrPosition.Location")));
			this.lblCurrPosition.Name = "lblCurrPosition";
			this.lblCurrPosition.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCurrPosition.RightToLeft")));
			this.lblCurrPosition.Size = ((System.Drawing.Size)(resources.GetObject("lblCurrPosition.Size")));
			this.lblCurrPosition.TabIndex = ((int)(resources.GetObject("lblCurrPosition.TabIndex")));
			this.lblCurrPosition.Text = resources.GetString("lblCurrPosition.Text");
			this.lblCurrPosition.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCurrPosition.TextAlign")));
			this.oToolTip.SetToolTip(this.lblCurrPosition, resources.GetString("lblCurrPosition.ToolTip"));
			this.lblCurrPosition.Visible = ((bool)(resources.GetObject("lblCurrPosition.Visible")));
			// 
			// lstTemplateItems
			// 
			this.lstTemplateItems.AccessibleDescription = resources.GetString("lstTemplateItems.AccessibleDescription");
			this.lstTemplateItems.AccessibleName = resources.GetString("lstTemplateItems.AccessibleName");
			this.lstTemplateItems.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstTemplateItems.Anchor")));
			this.lstTemplateItems.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstTemplateItems.BackgroundImage")));
			this.lstTemplateItems.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstTemplateItems.Dock")));
			this.lstTemplateItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTemplateItems.Enabled = ((bool)(resources.GetObject("lstTemplateItems.Enabled")));
			this.lstTemplateItems.Font = ((System.Drawing.Font)(resources.GetObject("lstTemplateItems.Font")));
			this.lstTemplateItems.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstTemplateItems.ImeMode")));
			this.lstTemplateItems.IntegralHeight = ((bool)(resources.GetObject("lstTemplateItems.IntegralHeight")));
			this.lstTemplateItems.ItemHeight = ((int)(resources.GetObject("lstTemplateItems.ItemHeight")));
			this.lstTemplateItems.Location = ((System.Drawing.Point)(resources.GetObject("lstTemplateItems.Location")));
			this.lstTemplateItems.MaxDropDownItems = ((int)(resources.GetObject("lstTemplateItems.MaxDropDownItems")));
			this.lstTemplateItems.MaxLength = ((int)(resources.GetObject("lstTemplateItems.MaxLength")));
			this.lstTemplateItems.Name = "lstTemplateItems";
			this.lstTemplateItems.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstTemplateItems.RightToLeft")));
			this.lstTemplateItems.Size = ((System.Drawing.Size)(resources.GetObject("lstTemplateItems.Size")));
			this.lstTemplateItems.Sorted = true;
			this.lstTemplateItems.TabIndex = ((int)(resources.GetObject("lstTemplateItems.TabIndex")));
			this.lstTemplateItems.Text = resources.GetString("lstTemplateItems.Text");
			this.oToolTip.SetToolTip(this.lstTemplateItems, resources.GetString("lstTemplateItems.ToolTip"));
			this.lstTemplateItems.Visible = ((bool)(resources.GetObject("lstTemplateItems.Visible")));
			this.lstTemplateItems.SelectedIndexChanged += new System.EventHandler(this.lstTemplateItems_SelectedIndexChanged);
			this.lstTemplateItems.Enter += new System.EventHandler(this.lstTemplateItems_Enter);
			// 
			// panel
			// 
			this.panel.AccessibleDescription = resources.GetString("panel.AccessibleDescription");
			this.panel.AccessibleName = resources.GetString("panel.AccessibleName");
			this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panel.Anchor")));
			this.panel.AutoScroll = ((bool)(resources.GetObject("panel.AutoScroll")));
			this.panel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panel.AutoScrollMargin")));
			this.panel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panel.AutoScrollMinSize")));
			this.panel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel.BackgroundImage")));
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel.Controls.Add(this.pctBackground);
			this.panel.Controls.Add(this.pctForeShadow);
			this.panel.Controls.Add(this.pctShadow);
			this.panel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panel.Dock")));
			this.panel.Enabled = ((bool)(resources.GetObject("panel.Enabled")));
			this.panel.Font = ((System.Drawing.Font)(resources.GetObject("panel.Font")));
			this.panel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panel.ImeMode")));
			this.panel.Location = ((System.Drawing.Point)(resources.GetObject("panel.Location")));
			this.panel.Name = "panel";
			this.panel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panel.RightToLeft")));
			this.panel.Size = ((System.Drawing.Size)(resources.GetObject("panel.Size")));
			this.panel.TabIndex = ((int)(resources.GetObject("panel.TabIndex")));
			this.panel.TabStop = true;
			this.panel.Text = resources.GetString("panel.Text");
			this.oToolTip.SetToolTip(this.panel, resources.GetString("panel.ToolTip"));
			this.panel.Visible = ((bool)(resources.GetObject("panel.Visible")));
			// 
			// pctBackground
			// 
			this.pctBackground.AccessibleDescription = resources.GetString("pctBackground.AccessibleDescription");
			this.pctBackground.AccessibleName = resources.GetString("pctBackground.AccessibleName");
			this.pctBackground.AllowDrop = true;
			this.pctBackground.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctBackground.Anchor")));
			this.pctBackground.BackColor = System.Drawing.Color.White;
			this.pctBackground.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctBackground.BackgroundImage")));
			this.pctBackground.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctBackground.Dock")));
			this.pctBackground.Enabled = ((bool)(resources.GetObject("pctBackground.Enabled")));
			this.pctBackground.Font = ((System.Drawing.Font)(resources.GetObject("pctBackground.Font")));
			this.pctBackground.Image = ((System.Drawing.Image)(resources.GetObject("pctBackground.Image")));
			this.pctBackground.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctBackground.ImeMode")));
			this.pctBackground.Location = ((System.Drawing.Point)(resources.GetObject("pctBackground.Location")));
			this.pctBackground.Name = "pctBackground";
			this.pctBackground.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctBackground.RightToLeft")));
			this.pctBackground.Size = ((System.Drawing.Size)(resources.GetObject("pctBackground.Size")));
			this.pctBackground.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctBackground.SizeMode")));
			this.pctBackground.TabIndex = ((int)(resources.GetObject("pctBackground.TabIndex")));
			this.pctBackground.TabStop = false;
			this.pctBackground.Text = resources.GetString("pctBackground.Text");
			this.oToolTip.SetToolTip(this.pctBackground, resources.GetString("pctBackground.ToolTip"));
			this.pctBackground.Visible = ((bool)(resources.GetObject("pctBackground.Visible")));
			this.pctBackground.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pctBackground_MouseMove);
			// 
			// pctForeShadow
			// 
			this.pctForeShadow.AccessibleDescription = resources.GetString("pctForeShadow.AccessibleDescription");
			this.pctForeShadow.AccessibleName = resources.GetString("pctForeShadow.AccessibleName");
			this.pctForeShadow.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctForeShadow.Anchor")));
			this.pctForeShadow.BackColor = System.Drawing.Color.White;
			this.pctForeShadow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctForeShadow.BackgroundImage")));
			this.pctForeShadow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pctForeShadow.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctForeShadow.Dock")));
			this.pctForeShadow.Enabled = ((bool)(resources.GetObject("pctForeShadow.Enabled")));
			this.pctForeShadow.Font = ((System.Drawing.Font)(resources.GetObject("pctForeShadow.Font")));
			this.pctForeShadow.Image = ((System.Drawing.Image)(resources.GetObject("pctForeShadow.Image")));
			this.pctForeShadow.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctForeShadow.ImeMode")));
			this.pctForeShadow.Location = ((System.Drawing.Point)(resources.GetObject("pctForeShadow.Location")));
			this.pctForeShadow.Name = "pctForeShadow";
			this.pctForeShadow.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctForeShadow.RightToLeft")));
			this.pctForeShadow.Size = ((System.Drawing.Size)(resources.GetObject("pctForeShadow.Size")));
			this.pctForeShadow.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctForeShadow.SizeMode")));
			this.pctForeShadow.TabIndex = ((int)(resources.GetObject("pctForeShadow.TabIndex")));
			this.pctForeShadow.TabStop = false;
			this.pctForeShadow.Text = resources.GetString("pctForeShadow.Text");
			this.oToolTip.SetToolTip(this.pctForeShadow, resources.GetString("pctForeShadow.ToolTip"));
			this.pctForeShadow.Visible = ((bool)(resources.GetObject("pctForeShadow.Visible")));
			// 
			// pctShadow
			// 
			this.pctShadow.AccessibleDescription = resources.GetString("pctShadow.AccessibleDescription");
			this.pctShadow.AccessibleName = resources.GetString("pctShadow.AccessibleName");
			this.pctShadow.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctShadow.Anchor")));
			this.pctShadow.BackColor = System.Drawing.Color.Black;
			this.pctShadow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctShadow.BackgroundImage")));
			this.pctShadow.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctShadow.Dock")));
			this.pctShadow.Enabled = ((bool)(resources.GetObject("pctShadow.Enabled")));
			this.pctShadow.Font = ((System.Drawing.Font)(resources.GetObject("pctShadow.Font")));
			this.pctShadow.Image = ((System.Drawing.Image)(resources.GetObject("pctShadow.Image")));
			this.pctShadow.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctShadow.ImeMode")));
			this.pctShadow.Location = ((System.Drawing.Point)(resources.GetObject("pctShadow.Location")));
			this.pctShadow.Name = "pctShadow";
			this.pctShadow.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctShadow.RightToLeft")));
			this.pctShadow.Size = ((System.Drawing.Size)(resources.GetObject("pctShadow.Size")));
			this.pctShadow.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctShadow.SizeMode")));
			this.pctShadow.TabIndex = ((int)(resources.GetObject("pctShadow.TabIndex")));
			this.pctShadow.TabStop = false;
			this.pctShadow.Text = resources.GetString("pctShadow.Text");
			this.oToolTip.SetToolTip(this.pctShadow, resources.GetString("pctShadow.ToolTip"));
			this.pctShadow.Visible = ((bool)(resources.GetObject("pctShadow.Visible")));
			// 
			// cTemplateDesignerCtrl
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.lstTemplateItems);
			this.Controls.Add(this.lblCurrPosition);
			this.Controls.Add(this.panel);
			this.Controls.Add(this.tlbToolBar);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cTemplateDesignerCtrl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.oToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize (e);

			// Calcular tamaño del área de dibujo
			int iWidth, iHeight;
			// Fits the page into the panel along the panel's longer side and keeps the page's
			// aspect ratio, with a 30-pixel margin. For example, a 630-pixel-high client area in a
			// wider panel gives height 600 and width 600*210/297 = 424. A 330-pixel-wide client
			// area in a taller panel gives width 300 and height 300*297/210 = 424.
			if (panel.Width > panel.Height)
			{
				iHeight = panel.ClientRectangle.Height - 30;
				iWidth = (int)((float)(iHeight * PageSize.Width) / (float)PageSize.Height);
			}
			else
			{
				iWidth = panel.ClientRectangle.Width - 30;
				iHeight = (int)((float)(iWidth * PageSize.Height) / (float)PageSize.Width);
			}

			// Asignar valores
			pctBackground.Size = new Size(iWidth, iHeight);
			// Centres the page horizontally. Top is left at the value loaded from resources.
			// Setting Size above raises OnSizeChanged on the surface, which recomputes the scale
			// factors.
			pctBackground.Left = panel.ClientRectangle.Width / 2 - pctBackground.Width / 2;

			// Dibujar sombreado
			pctForeShadow.Size = pctShadow.Size = new System.Drawing.Size(iWidth + 20, iHeight + 20);
			// The frame extends 10 pixels beyond the page on every side, and the shadow is offset
			// 3 pixels right and down from the frame. pctBackground was added to the panel first,
			// so it lies above both.
			pctForeShadow.Location = new System.Drawing.Point(pctBackground.Left - 10, pctBackground.Top - 10);
			pctShadow.Location = new System.Drawing.Point(pctForeShadow.Left + 3, pctForeShadow.Top + 3);

		}

		#region Event Handlers
		private void pctBackground_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Shows the pointer position in page units, truncated toward zero. For example, with a
			// 424-pixel-wide page the inverse factor is 210/424 = 0.495, so pixel 101 reads as 50.
			lblCurrPosition.Text = pctBackground.DisplayCoordToPageCoord(e.X).ToString() + " x " + pctBackground.DisplayCoordToPageCoord(e.Y).ToString();

		}

		private void tlbToolBar_Enter(object sender, System.EventArgs e)
		{
			//HACK:
			panel.Focus();
			// Moving focus through the panel and then to the surface keeps the toolbar from
			// holding keyboard focus, so arrow keys and Delete keep reaching the page.
			pctBackground.Focus();
		}
		#endregion


		/// <summary>
		/// Used as the screen clip area while inserting or rubber-band selecting.
		/// </summary>
		private System.Drawing.Rectangle DrawingRectangle
		{
			get { return pctBackground.ClientRectangle; }
		}

		/// <summary>
		/// Page size in page units, 210 x 297 by default. OnResize uses its ratio and OnPaint uses
		/// it as the grid extent.
		/// </summary>
		internal System.Drawing.Size PageSize
		{
			get { return pctBackground.PageSize; }
		}

		internal int PageCoordToDisplayCoord(int value)
		{
			return pctBackground.PageCoordToDisplayCoord(value);
		}

		internal int DisplayCoordToPageCoord(int value)
		{
			return pctBackground.DisplayCoordToPageCoord(value);
		}

		private void tlbToobar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Ignores clicks while the control is hosted in a designer.
			if (DesignMode) return;

			// Buttons are compared by reference. Tool buttons go through the UserTool setter,
			// which also resets every tool button's Pushed state, so only the chosen tool shows as
			// pressed.
			if (e.Button.Equals(tbNewFile)) NewFile();
			else if (e.Button.Equals(tbOpenFile)) OpenFile();
			else if (e.Button.Equals(tbSaveFile)) SaveFile(false);
			else if (e.Button.Equals(tbSaveToFile)) SaveFile(true);
			else if (e.Button.Equals(tbCopy)) CopyItems(true);
			else if (e.Button.Equals(tbIdentify)) UserTool = eUserToolTypes.Identify;
			else if (e.Button.Equals(tbPreview)) DoPreviewDocument();
			else if (e.Button.Equals(tbPrint)) DoPrintDocument();
			else if (e.Button.Equals(tbSetupPrinter)) DoSetupPrinter();
			else if (e.Button.Equals(tbInsertLine)) UserTool = eUserToolTypes.InsertLine;
			else if (e.Button.Equals(tbInsertRect)) UserTool = eUserToolTypes.InsertRectangle;
			else if (e.Button.Equals(tbInsertPicture)) UserTool = eUserToolTypes.InsertPicture;
			else if (e.Button.Equals(tbInsertText)) UserTool = eUserToolTypes.InsertText;
			else if (e.Button.Equals(tbInsertUser)) UserTool = eUserToolTypes.InsertUserItem;
			else if (e.Button.Equals(tbSnapToGrid)) SnapToGrid = !SnapToGrid;
			else if (e.Button.Equals(tbDelete)) ClearItems(true);
			else panel.Focus();
			
			// Focus returns to the surface after every button so keyboard editing continues to
			// work.
			pctBackground.Focus();
		}

		private void lstTemplateItems_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Deselects every item first, so choosing a name leaves at most one item selected.
			// When nothing is chosen (SelectedIndex -1), all items stay deselected.
			for (int i = 0, l = m_oTemplateItems.Count; i < l; i++)
				m_oTemplateItems[i].Selected = false;
			
			if (lstTemplateItems.SelectedIndex >=0)
			{
				string sName = lstTemplateItems.Text;
				for (int i = 0, l = m_oTemplateItems.Count; i < l; i++)
				{
					// Name matching ignores case and stops at the first match, so if two items
					// share a name only the earlier one in the collection is selected.
					if (String.Compare( m_oTemplateItems[i].Name, sName, true) == 0)
					{
						m_oTemplateItems[i].Selected = true;
						break;
					}
				}
			}
			
			pctBackground.Invalidate(true);
			// Gives focus back to the surface so arrow keys move the newly selected item instead
			// of changing the list selection.
			pctBackground.Focus();
		}

		/// <summary>
		/// Only the first time the list gains focus is focus sent back to the surface. After that
		/// the user can work with the list normally.
		/// </summary>
		private bool m_bFirstEnter = true;
		private void lstTemplateItems_Enter(object sender, System.EventArgs e)
		{
			if (m_bFirstEnter)
			{
				m_bFirstEnter = false;
				pctBackground.Focus();
			}

		}

		private void UpdateSelectorList()
		{
			// Rebuilds the list from scratch, which also drops its current selection. Sorted mode
			// then orders the names alphabetically.
			lstTemplateItems.Items.Clear();
			for (int i = 0, l = m_oTemplateItems.Count; i < l; i++)
				lstTemplateItems.Items.Add(m_oTemplateItems[i].Name);
		}

		#region cTemplateDesignerCtrl_Public_properties
		
		[Category("GisEngine"),
		DefaultValue(eUserToolTypes.Identify),
		Description("Herramienta de usuario actual")]
		public eUserToolTypes UserTool
		{
			get { return pctBackground.UserTool; }
			set 
			{
				// Setting the same tool again does nothing, so OnChangeUserTool fires only on a
				// real change, after the buttons and cursor have been updated.
				if (pctBackground.UserTool == value) 
					return;
				
				pctBackground.UserTool = value;

				if (tlbToolBar != null)
					try
					{
						// Buttons are looked up by Tag. Any exception in this block, for example
						// one caused by a lookup returning null, is discarded, and the buttons
						// after the failing line keep their previous Pushed state.
						this["tbIdentify"].Pushed = pctBackground.UserTool == eUserToolTypes.Identify;
						this["tbInsertLine"].Pushed = pctBackground.UserTool == eUserToolTypes.InsertLine;
						this["tbInsertRect"].Pushed = pctBackground.UserTool == eUserToolTypes.InsertRectangle;
						this["tbInsertPicture"].Pushed = pctBackground.UserTool == eUserToolTypes.InsertPicture;
						this["tbInsertText"].Pushed = pctBackground.UserTool == eUserToolTypes.InsertText;
						this["tbInsertUser"].Pushed = pctBackground.UserTool == eUserToolTypes.InsertUserItem;
						this["tbSnapToGrid"].Pushed = pctBackground.SnapToGrid;
					}
					catch (Exception) {}

				// Cambia el cursor activo
				switch(pctBackground.UserTool)
				{
					// Assigning through the surface's Cursor setter also records the cursor as the
					// tool cursor, which hover code restores when the pointer leaves a handle.
					case eUserToolTypes.None:
						pctBackground.Cursor = System.Windows.Forms.Cursors.Default;
						break;
					case eUserToolTypes.Identify:
						pctBackground.Cursor = System.Windows.Forms.Cursors.Arrow;
						break;
					case eUserToolTypes.InsertLine:
					case eUserToolTypes.InsertRectangle:
					case eUserToolTypes.InsertText:
					case eUserToolTypes.InsertPicture:
					case eUserToolTypes.InsertUserItem:
						pctBackground.Cursor = System.Windows.Forms.Cursors.Cross;
						break;
				}

				// Dispara el evento de cambio de herramienta
				if (OnChangeUserTool != null) OnChangeUserTool(pctBackground.UserTool);
			}
		}

		[Category("GisEngine"),
		DefaultValue(true),
		Description("Ajustar Objetos a rejilla")]
		public bool SnapToGrid
		{
			get { return pctBackground.SnapToGrid; }
			set
			{
				// Updates the surface flag and the toggle button in one assignment. The full
				// repaint then shows or hides the grid dots. This requires a button tagged
				// tbSnapToGrid to exist.
				this["tbSnapToGrid"].Pushed = pctBackground.SnapToGrid = value;
				Invalidate(true);
			}
		}

		/// <summary>
		/// The index counts every toolbar entry, separators included, in the order passed to
		/// AddRange.
		/// </summary>
		internal ToolBarButton this[int index]
		{
			get { return tlbToolBar.Buttons[index]; }
		}

		internal ToolBarButton this[string ToolName]
		{
			get
			{
				// Linear search that ignores case and skips buttons without a Tag. Returns null
				// when no Tag matches.
				for (int i = 0, l = tlbToolBar.Buttons.Count; i < l; i++)
				{
					if (tlbToolBar.Buttons[i].Tag != null && string.Compare(tlbToolBar.Buttons[i].Tag.ToString(), ToolName, true) == 0)
						return tlbToolBar.Buttons[i];
				}
				return null;
			}
		}
		#endregion

		#region cTemplateDesignerCtrl_Public_Events

		/// <summary>
		/// Delegado del evento de cambio de herramienta de usuario
		/// </summary>
		/// <param name="eUserTool">Herramienta de usuario activa</param>
		public delegate void ChangeUserToolEventHandler(eUserToolTypes eUserTool);
		/// <summary>
		/// Evento de cambio de herramienta de usuario
		/// </summary>
		public event ChangeUserToolEventHandler OnChangeUserTool;
		#endregion

		#region cTemplateDesignerCtrl_Public_methods

		/// <summary>
		/// Borrar objetos de plantilla
		/// </summary>
		/// <param name="bOnlySelected">Si es true, borra objetos seleccionados</param>
		public bool ClearItems(bool bOnlySelected)
		{
			// The document is marked as modified even when the collection reports that nothing was
			// removed. Only a true result triggers a repaint.
			Modified = true;
			// The selector list is rebuilt after the model changes, so it shows the deleted
			// or copied state at once.
			bool bResult = m_oTemplateItems.ClearItems(bOnlySelected);
			UpdateSelectorList();
			if (bResult) Invalidate(true);
			return bResult;
		}

		/// <summary>
		/// Copiar objetos de plantilla
		/// </summary>
		/// <param name="bOnlySelected">Si es true, copia objetos seleccionados</param>
		public bool CopyItems(bool bOnlySelected)
		{
			Modified = true;
			// Copies are added to the collection, and rebuilding the list below makes their names
			// selectable right away.
			bool bResult = m_oTemplateItems.CopyItems(bOnlySelected);
			UpdateSelectorList();
			if (bResult) Invalidate(true);
			return bResult;
		}

		#region File services
		/// <summary>
		/// Crear nuevo documento de plantilla
		/// </summary>
		public void NewFile()
		{
			// Borrar cualquier objeto
			m_oTemplateItems.Clear();
			// The collection is already empty at this point, so the Modified setter disables print
			// and preview along with save.
			Modified = false;
			UpdateSelectorList();
			// An empty path fails File.Exists, so the next SaveFile call always asks for a file
			// name.
			m_oTemplateItems.m_oDocument.m_sTemplateFile = string.Empty;
			// Disparar evento de cambiar documento activo
			if (OnActiveDocumentChanged != null) OnActiveDocumentChanged(string.Empty);
			// Forzar redibujo
			Invalidate(true);
		}

		/// <summary>
		/// Abrir un fichero de plantilla de impresión
		/// </summary>
		public bool OpenFile()
		{
			OpenFileDialog oOpenFileDialog = new OpenFileDialog();
			oOpenFileDialog.InitialDirectory = Environment.CurrentDirectory;
			oOpenFileDialog.Title = ResourceHelper.GetString("TemplateDesigner.FilterTitle");
			oOpenFileDialog.Filter = ResourceHelper.GetString("TemplateDesigner.FilterExtensions");
			oOpenFileDialog.FilterIndex = 0 ;
			oOpenFileDialog.RestoreDirectory = true;
			oOpenFileDialog.ShowReadOnly = false;
			// Pre-fills the dialog with the current template path. A cancelled dialog returns
			// false and leaves the model unchanged.
			oOpenFileDialog.FileName = m_oTemplateItems.m_oDocument.m_sTemplateFile;
			
			if (oOpenFileDialog.ShowDialog() != DialogResult.OK)
				return false;
			else
				return OpenFromFile(oOpenFileDialog.FileName);
		}

		/// <summary>
		/// Loads a template into the given collection. Any exception is shown to the user, the
		/// stored path is reset to empty, and false is returned. A failure after the clear below
		/// leaves the collection empty or holding only the items read so far.
		/// </summary>
		internal static bool OpenFromFile(string sXmlFileName, cTemplateDesignerCtrl oDesignerCtrl, cTemplateItems oTemplateItems)
		{
			try
			{
				// Cargar documento en memoria
				XmlTextReader oXmlTextReader = new XmlTextReader(sXmlFileName);
				// With no resolver, the reader does not fetch external resources such as DTDs
				// referenced by the file.
				oXmlTextReader.XmlResolver = null;
				oXmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
				// Mover al primer nodo válido
				oXmlTextReader.MoveToContent();

				// The root name check is case-sensitive, unlike the TemplateItem match below.
				if (oXmlTextReader.Name != "TemplatePrinterDocument")
					throw new Exception(ResourceHelper.GetString("TemplateDesigner.PromptInvalidFile"));

				// Comprobar que hay handler para resolver
				if (cPrintDocument.HasResolveUserItemEventHandler() == false)
					throw new Exception(ResourceHelper.GetString("TemplateDesigner.PromptNullResolve"));

				// Borrar todos los objetos del modelo actual
				oTemplateItems.Clear();

				// Recorrer documento
				// Nodo actual <TemplatePrinterDocument>
				while (oXmlTextReader.Read() && oXmlTextReader.NodeType != XmlNodeType.EndElement)
				{
					// The loop stops at the first end tag that Read lands on. Each item's
					// Serialize must therefore leave the reader so that the next Read does not
					// return that item's own closing tag, or the rest of the file is skipped. A
					// missing Type attribute converts to 0. A non-numeric one throws and is
					// reported through the catch below.
					if (String.Compare(oXmlTextReader.LocalName, "TemplateItem", true) == 0) // Objetos de plantilla
					{
						// Crear objeto del modelo
						ITemplateItem oTemplateItem = ITemplateItem.CreateObject(oDesignerCtrl, 
							(ITemplateItem.eTemplateItemTypes) Convert.ToInt32(oXmlTextReader.GetAttribute("Type")),
							oXmlTextReader.GetAttribute("KeyName"));

						// A null result from CreateObject, for example for a type it does not
						// handle, skips that element without any message.
						if (oTemplateItem != null)
						{
							// Cargar objeto del modelo
							oTemplateItem.Serialize(oXmlTextReader);
							// Añadir objeto al modelo
							oTemplateItems.Add (oTemplateItem);
						}
					}
				}

				oXmlTextReader.Close();
				oXmlTextReader = null;

				// Actualizar nombre de archivo de plantilla 
				oTemplateItems.m_oDocument.m_sTemplateFile = sXmlFileName;

				return true;
			}
			catch(Exception ex)
			{
				// The error text shown is the exception message, which may be one of the localized
				// prompts thrown above.
				MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Actualizar nombre de archivo de plantilla 
				oTemplateItems.m_oDocument.m_sTemplateFile = string.Empty;
				return false;
			}
		}

		/// <summary>
		/// Abrir un fichero de plantilla de impresión indicado
		/// </summary>
		/// <param name="sXmlFileName">Ruta del fichero de plantilla</param>
		public bool OpenFromFile(string sXmlFileName)
		{
			// On success, raises the document event, clears Modified (which also re-enables print
			// and preview if items were loaded) and rebuilds the name list.
			if (OpenFromFile(sXmlFileName, this, m_oTemplateItems))
			{
				// Disparar evento de cambiar nombre de archivo de plantilla
				if (OnActiveDocumentChanged != null) OnActiveDocumentChanged(sXmlFileName);
				// Marcar como modelo inalterado
				Modified = false;
				// Actualizar lista de elementos de plantilla
				UpdateSelectorList();
				// Actualizar nombre de archivo de plantilla 
				m_oTemplateItems.m_oDocument.m_sTemplateFile = sXmlFileName;
				// Repintar
				Invalidate(true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Validates the template, asks for a file name if there is none, and then always saves
		/// before previewing, so the preview engine reads the file from disk rather than memory.
		/// The document name is the file name without extension, for example invoice for
		/// C:\t\invoice.xml.
		/// </summary>
		public bool DoPreviewDocument()
		{
			// Grabar antes plantilla si no tiene nombre
			string sXmlFileName = m_oTemplateItems.m_oDocument.m_sTemplateFile;

			// Comprobar que la definición de la plantilla sea válida
			if (!m_oTemplateItems.IsValid())
			{
				// An invalid template stops the preview before anything is written to disk.
				MessageBox.Show(ResourceHelper.GetString("TemplateDesigner.PromptNOVALID"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Comprobar si está bien nombrado el fichero de la plantilla
			if (sXmlFileName == null || sXmlFileName.Length <= 0)
			{
				// Pedir nombre si es el caso
				if (!SaveFile(false)) return false;
				// A successful SaveFile has stored the chosen path in m_sTemplateFile, so the name
				// is read back from there. The save that follows writes the same file again.
				sXmlFileName = m_oTemplateItems.m_oDocument.m_sTemplateFile;
			}

			// Guardar cambios en plantilla antes
			if (sXmlFileName != null && !SaveToFile(sXmlFileName)) return false;

			// Enviar datos a imprimir
			cPrinterEngine oPrinterEngine = new cPrinterEngine();
			return oPrinterEngine.PreviewDocument(System.IO.Path.GetFileNameWithoutExtension (sXmlFileName), sXmlFileName);
		}

		/// <summary>
		/// Same validate, name and save sequence as DoPreviewDocument, then hands the saved file to
		/// the print engine with the given graphics target.
		/// </summary>
		public bool DoPrintDocument(IPrinterGraphics oPrinterGraphics)
		{
			// Grabar antes plantilla si no tiene nombre
			string sXmlFileName = m_oTemplateItems.m_oDocument.m_sTemplateFile;

			// Comprobar que la definición de la plantilla sea válida
			if (!m_oTemplateItems.IsValid())
			{
				MessageBox.Show(ResourceHelper.GetString("TemplateDesigner.PromptNOVALID"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Comprobar si está bien nombrado el fichero de la plantilla
			if (sXmlFileName == null || sXmlFileName.Length <= 0)
			{
				// Pedir nombre si es el caso
				if (!SaveFile(false)) return false;
				sXmlFileName = m_oTemplateItems.m_oDocument.m_sTemplateFile;
			}

			// Guardar cambios en plantilla antes
			if (sXmlFileName != null && !SaveToFile(sXmlFileName)) return false;

			// Enviar datos a imprimir
			cPrinterEngine oPrinterEngine = new cPrinterEngine();
			return oPrinterEngine.PrintDocument(oPrinterGraphics, System.IO.Path.GetFileNameWithoutExtension (sXmlFileName), sXmlFileName, true, false, 0d);
		}

		public bool DoPrintDocument()
		{
			// Prints with a null graphics target.
			return DoPrintDocument(null);
		}

		public void DoSetupPrinter()
		{
			// Static call that keeps nothing in this control.
			cPrinterEngine.SetupPrinter();
		}

		/// <summary>
		/// Grabar documento de plantilla
		/// </summary>
		/// <param name="bQueryFileName">Si true fuerza a nombrar un documento</param>
		public bool SaveFile(bool bQueryFileName)
		{
			// Nombre de archivo de documento
			string sXmlFileName = m_oTemplateItems.m_oDocument.m_sTemplateFile;

			// Obtener nombre de archivo si no existe o es el caso
			if (bQueryFileName || sXmlFileName == null || !System.IO.File.Exists(sXmlFileName))
			{
				// The dialog opens when a name is forced, when there is no stored name, or when
				// the stored path no longer exists on disk. A template file that has been deleted
				// or moved therefore makes SaveFile(false) ask again.
				SaveFileDialog oSaveFileDialog = new SaveFileDialog();
				oSaveFileDialog.InitialDirectory = Environment.CurrentDirectory;
				oSaveFileDialog.Title = ResourceHelper.GetString("TemplateDesigner.FilterTitle");
				oSaveFileDialog.Filter = ResourceHelper.GetString("TemplateDesigner.FilterExtensions");
				oSaveFileDialog.FilterIndex = 0 ;
				oSaveFileDialog.RestoreDirectory = true;
				oSaveFileDialog.FileName = sXmlFileName;
				if (oSaveFileDialog.ShowDialog() != DialogResult.OK) return false;
				// An OK result with an empty file name is treated as a cancel.
				if (oSaveFileDialog.FileName == null || oSaveFileDialog.FileName.Length <= 0) return false;
				sXmlFileName = oSaveFileDialog.FileName;
			}

			// Salvar documento en archivo
			return SaveToFile(sXmlFileName);
		}


		/// <summary>
		/// Salvar la plantilla en el fichero indicado
		/// </summary>
		/// <param name="sXmlFileName">Ruta del fichero de plantilla</param>
		public bool SaveToFile(string sXmlFileName)
		{
			try
			{
				// Creates or overwrites the file. Encoding.UTF8 writes a byte-order mark before
				// the XML declaration.
				XmlTextWriter oXmlTextWriter = new XmlTextWriter(sXmlFileName, Encoding.UTF8);
				// Formatear
				oXmlTextWriter.Formatting = Formatting.Indented;
				// Empezar documento xml
				oXmlTextWriter.WriteStartDocument();
				// Guardar comentarios
				oXmlTextWriter.WriteComment("Documento de configuración de plantilla de impresión.");
				oXmlTextWriter.WriteComment("Example Mapping Co. - contact@mapping.example ");

				// Guardar cabecera de documento
				oXmlTextWriter.WriteStartElement("TemplatePrinterDocument");
				// Name is this control's Name property, and Date uses the current culture's
				// format. OpenFromFile does not read either attribute back.
				oXmlTextWriter.WriteAttributeString("Name", Name);
				oXmlTextWriter.WriteAttributeString("Date", DateTime.Now.ToString());

				// Items are written in collection order, and on load they are added back in file
				// order.
				for (int i = 0, l = m_oTemplateItems.Count; i < l; i++)
					m_oTemplateItems[i].Serialize(oXmlTextWriter, true);
				
				oXmlTextWriter.WriteEndElement();

				// Terminar documento xml
				oXmlTextWriter.WriteEndDocument();
				// The state updates below run only after the writer closes without error. A
				// failure shows the message and leaves Modified and the stored path unchanged.
				oXmlTextWriter.Flush();
				oXmlTextWriter.Close();
				oXmlTextWriter = null;

				// Marcar como modelo inalterado
				Modified = false;
				// Actualizar nombre de archivo de plantilla 
				m_oTemplateItems.m_oDocument.m_sTemplateFile = sXmlFileName;
				// Disparar evento de cambiar nombre de archivo de plantilla
				if (OnActiveDocumentChanged != null) OnActiveDocumentChanged(sXmlFileName);

				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		#endregion

		/// <summary>
		/// Función de ajuste de posición a rejilla
		/// </summary>
		/// <param name="pt">Posición a ajustar</param>
		/// <returns>posición máscara</returns>
		public Point FixToGrid(Point pt)
		{	return pctBackground.FixToGrid(pt);	}

		/// <summary>
		/// Función de ajuste de posición a rejilla
		/// </summary>
		/// <param name="x">Coordenada X a ajustar</param>
		/// <param name="y">Coordenada Y a ajustar</param>
		/// <returns>posición máscara</returns>
		public Point FixToGrid(int x, int y)
		{	return pctBackground.FixToGrid(x, y);}

		/// <summary>
		/// Función de ajuste de posición a rejilla
		/// </summary>
		/// <param name="pts">Posiciones a ajustar</param>
		/// <returns>posición máscara</returns>
		public Point[] FixToGrid(Point[] pts)
		{	return pctBackground.FixToGrid(pts); }

		/// <summary>
		/// Tamaño de rejilla
		/// </summary>
		public int GridSize
		{
			// Must be positive. FixToGrid divides by it, and OnPaint and the arrow-key moves step
			// by it.
			get { return pctBackground.m_iGridSize; }
			set { pctBackground.m_iGridSize = value; }
		}

		internal bool Modified
		{
			get { return m_bModified; }
			set
			{
				// Habilitar / Deshabilitar acciones de guardar / imprimir según contenido de la plantilla
				tbSaveFile.Enabled = value;
				// Print and preview availability depends on the item count at the moment Modified
				// is assigned, not on the flag's value.
				tbPrint.Enabled = tbPreview.Enabled = m_oTemplateItems.Count > 0;
				m_bModified = value;
			}
		}

		public bool IsModified
		{
			// Read-only public view of the flag. Only internal code can change it, through
			// Modified.
			get { return m_bModified; }
		}

		private bool m_bModified;
		/// <summary>
		/// Delegado del evento de cambiar documento activo
		/// </summary>
		/// <param name="sXmlFileName">Ruta del fichero de plantilla activo</param>
		public delegate void ActiveDocumentChangedEventHandler(string sXmlFileName);
		/// <summary>
		/// Evento de cambiar documento activo
		/// </summary>
		public event ActiveDocumentChangedEventHandler OnActiveDocumentChanged;


		#endregion

		/// <summary>
		/// Tipos de herramienta de usuario
		/// </summary>
		public enum eUserToolTypes
		{
			None = 0,
			/// <summary>
			/// InsertRectangle, InsertText, InsertPicture and InsertUserItem are cast directly to
			/// ITemplateItem.eTemplateItemTypes when an item is created. Their numbers must
			/// therefore equal the matching item types.
			/// </summary>
			InsertLine = 1,
			InsertRectangle = 2,
			InsertText = 3,
			InsertPicture = 4,
			InsertUserItem = 7,
			Identify = 10,
		}

		/// <summary>
		/// The page surface. It keeps the scale factors and the interaction state (inserting,
		/// selecting, resizing, dragging), snaps positions to the grid, paints the grid, the items
		/// and the rubber band, and applies finished edits to the parent's collection.
		/// </summary>
		private class MyPictureBox : PictureBox
		{
			/// <summary>
			/// Vínculo hacia el control padre
			/// </summary>
			public cTemplateDesignerCtrl m_oParentCtrl;

			/// <summary>
			/// Starts true, matching the initial Pushed state of tbSnapToGrid.
			/// </summary>
			public bool SnapToGrid = true;
			public eUserToolTypes UserTool = eUserToolTypes.Identify;
			internal int m_iGridSize = 5;
			/// <summary>
			/// Together with m_oCurrtPT, holds the two corners of the rubber band or resize
			/// rectangle in snapped page units. For a drag, it holds the starting point.
			/// </summary>
			private Point m_oFirstPT;
			private Point m_oCurrtPT;
			private bool m_bSelecting;
			private bool m_bInserting;
			/// <summary>
			/// Set while hovering by CheckSizeControl and read during a resize to decide which
			/// corner follows the mouse.
			/// </summary>
			private ITemplateItem.eSizeControlTypes m_eResizeControl;
			private ITemplateItem m_oResizeNode;
			private bool m_bResizeing;
			private bool m_bEnableDragging;
			/// <summary>
			/// Page size in page units. Its ratio shapes the surface in OnResize.
			/// </summary>
			internal Size PageSize = new Size(210, 297); // A4 vertical size
			private Rectangle m_oDrgInitialRect = Rectangle.Empty;
			/// <summary>
			/// Pixels per page unit and its inverse, set in OnSizeChanged. Both stay 0 until the
			/// first size change, so until then every conversion returns 0.
			/// </summary>
			internal float m_fPageCoordToDisplayCoordFactor;
			internal float m_fDisplayCoordToPageCoordFactor;
			/// <summary>
			/// The last cursor assigned through the Cursor property, in practice the active tool's
			/// cursor.
			/// </summary>
			private Cursor m_oLastCursor = Cursors.Default;

			public MyPictureBox() : base()
			{  AllowDrop = true; }


			internal cTemplateItems Items
			{ get { return m_oParentCtrl.m_oTemplateItems;	} }

			/// <summary>
			/// Función de ajuste de posición a rejilla
			/// </summary>
			/// <param name="pt">Posición a ajustar</param>
			/// <returns>posición máscara</returns>
			public Point FixToGrid(Point pt)
			{	return new Point(FixToGrid(pt.X), FixToGrid(pt.Y));	}

			/// <summary>
			/// Función de ajuste de posición a rejilla
			/// </summary>
			/// <param name="x">Coordenada X a ajustar</param>
			/// <param name="y">Coordenada Y a ajustar</param>
			/// <returns>posición máscara</returns>
			public Point FixToGrid(int x, int y)
			{	return new Point (FixToGrid(x), FixToGrid(y));	}

			/// <summary>
			/// Función de ajuste de posición a rejilla
			/// </summary>
			/// <param name="value">Coordenada a ajustar</param>
			/// <returns>posición máscara</returns>
			public int FixToGrid(int value)
			{
				if (SnapToGrid)
				{	// Obtener coordenadas de rejilla
					// Rounds to the nearest grid line, and a tie goes to the upper line. With grid
					// 5: 12 gives 10 and 15, and 2 < 3 returns 10; 13 returns 15. With grid 4: 6
					// ties at 4 and 8 and returns 8.
					int iFirstCoord = (value / m_iGridSize) * m_iGridSize;
					int iLastCoord = ((value + m_iGridSize) / m_iGridSize) * m_iGridSize;
					if (Math.Abs(iFirstCoord - value) < Math.Abs(iLastCoord - value))
						return iFirstCoord;
					else
						return iLastCoord;
				}
				else
					return value;
			}

			/// <summary>
			/// Función de ajuste de posición a rejilla
			/// </summary>
			/// <param name="pts">Posiciones a ajustar</param>
			/// <returns>posición máscara</returns>
			public Point[] FixToGrid(Point[] pts)
			{
				// Returns a new array of the same length. The input array is not modified.
				Point[] fixedpts = new Point[pts.GetLength(0)];
				for (int i = 0, l = pts.GetLength(0); i < l; i++)
					fixedpts[i] = FixToGrid(pts[i]);

				return fixedpts;
			}

			private void EndModeEditing()
			{
				// Cursor.Clip is the static screen clip. Setting it to Empty frees the mouse
				// pointer after a resize, drag or rubber band.
				Cursor.Clip = m_oDrgInitialRect = Rectangle.Empty;
				m_bEnableDragging = m_bResizeing =  m_bSelecting = m_bInserting = false;
				m_oResizeNode = null;
			}

			internal int PageCoordToDisplayCoord(int value)
			{
				// Truncates toward zero. With factor 424/210 = 2.019, page coordinate 50 maps to
				// pixel 100.
				return (int)(value * m_fPageCoordToDisplayCoordFactor);
			}

			internal System.Drawing.Point PageCoordToDisplayCoord(System.Drawing.Point pt)
			{
				return new Point((int)(pt.X * m_fPageCoordToDisplayCoordFactor), (int)(pt.Y * m_fPageCoordToDisplayCoordFactor));
			}

			internal int DisplayCoordToPageCoord(int value)
			{
				return (int)(value * m_fDisplayCoordToPageCoordFactor);
			}

			internal Point DisplayCoordToPageCoord(Point pt)
			{
				return new Point((int)(pt.X * m_fDisplayCoordToPageCoordFactor), (int)(pt.Y * m_fDisplayCoordToPageCoordFactor));
			}

			public override Cursor Cursor
			{
				get{ return base.Cursor; }
				// Every cursor assigned here is also recorded in m_oLastCursor. Hover code sets
				// base.Cursor directly for handle and hand cursors, so those are not recorded and
				// the tool cursor can be restored later.
				set{	base.Cursor = m_oLastCursor = value; }
			}

			protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
			{
				base.OnKeyDown (e);

				// Keeps focus on the surface so repeated key presses keep arriving here.
				Focus();

				if (e.KeyCode == Keys.Delete)
				{
					// Delete removes the selected items through the parent, which also refreshes
					// the name list and repaints.
					m_oParentCtrl.ClearItems(true);
				}
				else if (e.KeyCode == Keys.Up)
				{
					for (int i = 0, l = m_oParentCtrl.m_oTemplateItems.Count; i < l; i++)
					{
						ITemplateItem oTemplateItem = m_oParentCtrl.m_oTemplateItems[i];
						// Each arrow press moves every selected item one grid step in page units,
						// for example 5 units up with the default grid. Modified is set even if no
						// item is selected.
						if (oTemplateItem.Selected) oTemplateItem.Offset (0, -m_iGridSize);
					}
					m_oParentCtrl.Modified = true;
					Invalidate(false);
				}
				else if (e.KeyCode == Keys.Down)
				{
					for (int i = 0, l = m_oParentCtrl.m_oTemplateItems.Count; i < l; i++)
					{
						ITemplateItem oTemplateItem = m_oParentCtrl.m_oTemplateItems[i];
						if (oTemplateItem.Selected) oTemplateItem.Offset (0, m_iGridSize);
					}
					m_oParentCtrl.Modified = true;
					Invalidate(false);
				}
				else if (e.KeyCode == Keys.Left)
				{
					for (int i = 0, l = m_oParentCtrl.m_oTemplateItems.Count; i < l; i++)
					{
						ITemplateItem oTemplateItem = m_oParentCtrl.m_oTemplateItems[i];
						if (oTemplateItem.Selected) oTemplateItem.Offset (-m_iGridSize, 0);
					}
					m_oParentCtrl.Modified = true;
					Invalidate(false);
				}
				else if (e.KeyCode == Keys.Right)
				{
					for (int i = 0, l = m_oParentCtrl.m_oTemplateItems.Count; i < l; i++)
					{
						ITemplateItem oTemplateItem = m_oParentCtrl.m_oTemplateItems[i];
						if (oTemplateItem.Selected) oTemplateItem.Offset (m_iGridSize, 0);
					}
					m_oParentCtrl.Modified = true;
					Invalidate(false);
				}
			}

			//HACK: Workbecause selected focus in a nonpaint control
			internal void OnKeyDown2(System.Windows.Forms.KeyEventArgs e)
			{	OnKeyDown (e);	}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				// All decisions below use page units. Raw values are used for hit testing, and
				// snapped values are used for the new rectangle or drag anchor.
				int df_x = DisplayCoordToPageCoord(e.X);
				int df_y = DisplayCoordToPageCoord(e.Y);
				int mask_x = FixToGrid(df_x);
				int mask_y = FixToGrid(df_y);

				// The hover cursor set in OnMouseMove decides the mode. A resize or hand cursor
				// means a handle or item body is under the pointer, and that case takes priority
				// over the active tool.
				if (Cursor == Cursors.SizeNESW || Cursor == Cursors.SizeNWSE || Cursor == Cursors.Hand)
				{
					m_oResizeNode = Items.GetFirstItemAtSizeControl(df_x, df_y);
					// If no item is found under the pointer, nothing starts and the click is
					// ignored.
					if (m_oResizeNode == null) return;
					if (Cursor != Cursors.Hand)
					{
						m_bResizeing = true;
						m_oFirstPT = m_oResizeNode.ClientRectangle.Location;
						// The working rectangle starts as the item's own rectangle. For example,
						// bounds (20,30,40,10) give a first point of (20,30) and an opposite
						// corner of (60,40).
						m_oCurrtPT = m_oFirstPT + m_oResizeNode.ClientRectangle.Size;
					}
					else
					{
						Size oDragSize = SystemInformation.DragSize;
						// A dead zone the size of the system drag rectangle, centred on the
						// snapped point and compared with page coordinates. The drag starts only
						// once the pointer leaves it.
						m_oDrgInitialRect = new Rectangle(new Point(mask_x - oDragSize.Width/2, mask_y - oDragSize.Height/2), oDragSize);
						m_bEnableDragging = true;
						m_oFirstPT = m_oCurrtPT = new Point(mask_x, mask_y);
					}
					// Confines the screen pointer to this surface until EndModeEditing or the drop
					// clears the clip.
					Cursor.Clip = RectangleToScreen(ClientRectangle);
				}
				else if (UserTool != eUserToolTypes.None && UserTool != eUserToolTypes.Identify)
				{
					m_bInserting = true;
					Cursor.Clip = RectangleToScreen(m_oParentCtrl.DrawingRectangle);
					m_oFirstPT = m_oCurrtPT = new Point(mask_x, mask_y);
				}
				else if (UserTool == eUserToolTypes.Identify)
				{
					// In Identify mode, clicking an item selects it. Clicking empty space starts a
					// rubber-band selection instead.
					if (m_oParentCtrl.m_oTemplateItems.SelectItemsAt (df_x, df_y))
						Invalidate(false);
					else
					{
						m_bSelecting = true;
						Cursor.Clip = RectangleToScreen(m_oParentCtrl.DrawingRectangle);
						m_oFirstPT = m_oCurrtPT = new Point(mask_x, mask_y);
					}
				}
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);

				int df_x = DisplayCoordToPageCoord(e.X);
				int df_y = DisplayCoordToPageCoord(e.Y);
				int mask_x = FixToGrid(df_x);
				int mask_y = FixToGrid(df_y);

				if (m_bEnableDragging)
				{
					// DoDragDrop blocks until the drop. OnDragEnter allows Move because
					// m_oResizeNode is set, and OnDragDrop applies the offset.
					if (!m_oDrgInitialRect.Contains(df_x, df_y))
						DoDragDrop(m_oResizeNode, DragDropEffects.Move);
				}
				else if (m_bResizeing)
				{
					Point pt = new Point(mask_x, mask_y);
					// Only the grabbed corner follows the snapped pointer and the opposite corner
					// stays fixed. Upper-right moves the current point's X and the first point's
					// Y. Any other handle value returns without a repaint.
					switch(m_eResizeControl)
					{
						default:
							return;
						case ITemplateItem.eSizeControlTypes.UpperLeft:
							m_oFirstPT = pt;
							break;
						case ITemplateItem.eSizeControlTypes.UpperRight:
							m_oCurrtPT.X = pt.X;
							m_oFirstPT.Y = pt.Y;
							break;
						case ITemplateItem.eSizeControlTypes.LowerLeft:
							m_oFirstPT.X = pt.X;
							m_oCurrtPT.Y = pt.Y;
							break;
						case ITemplateItem.eSizeControlTypes.LowerRight:
							m_oCurrtPT = pt;
							break;
					}//switch
					Invalidate(false);
				}
				else if (m_bSelecting || m_bInserting)
				{
					m_oCurrtPT = new Point(mask_x, mask_y);
					Invalidate(false);
				}
				else
				{
					// Hover only: the handle under the pointer selects the cursor. Over the body
					// of an item that fails validation, the tooltip shows the validation message.
					m_eResizeControl = m_oParentCtrl.m_oTemplateItems.CheckSizeControl (df_x, df_y);
					switch(m_eResizeControl)
					{
						case ITemplateItem.eSizeControlTypes.UpperLeft:
						case ITemplateItem.eSizeControlTypes.LowerRight:
							if (Cursor != Cursors.SizeNWSE)
							{
								m_oParentCtrl.oToolTip.SetToolTip(this, string.Empty);
								base.Cursor = Cursors.SizeNWSE;
							}
							break;
						case ITemplateItem.eSizeControlTypes.UpperRight:
						case ITemplateItem.eSizeControlTypes.LowerLeft:
							if (Cursor != Cursors.SizeNESW)
							{	
								m_oParentCtrl.oToolTip.SetToolTip(this, string.Empty);
								base.Cursor = Cursors.SizeNESW;
							}
							break;
						case ITemplateItem.eSizeControlTypes.Within:
							if (Cursor != Cursors.Hand)
							{
								ITemplateItem oTemplateItem = m_oParentCtrl.m_oTemplateItems.GetFirstItemAtSizeControl(df_x, df_y);
								if (oTemplateItem == null || oTemplateItem.IsValid())
									m_oParentCtrl.oToolTip.SetToolTip(this, string.Empty);
								else
								{
									string sValidationMsg;
									oTemplateItem.Validate(out sValidationMsg);
									m_oParentCtrl.oToolTip.SetToolTip(this
										, ResourceHelper.GetString("TemplateDesigner.PromptERROR") + Environment.NewLine + sValidationMsg);
								}
								base.Cursor = Cursors.Hand;
							}
							break;
						default:
							// Pointer is over no handle or item, so the tool cursor recorded by
							// the Cursor setter is restored.
							Cursor = m_oLastCursor;
							m_oParentCtrl.oToolTip.SetToolTip(this, string.Empty);
							break;
					}//switch
				}//if
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				if (m_bResizeing && m_oResizeNode != null)
				{
					// The resize is applied to the item only on release, using the two corners
					// tracked during the move.
					m_oResizeNode.Resize(m_oFirstPT, m_oCurrtPT);
					m_oParentCtrl.Modified = true;
					EndModeEditing();
					Invalidate(false);
				}
				else if (m_bInserting)
				{
					EndModeEditing();
					bool r = false;
					// A line keeps its drawing direction. Other shapes are normalized to the
					// top-left corner and absolute size. For example, a drag from (50,40) to
					// (20,70) gives x 20, y 40, width 30, height 30.
					if (UserTool == eUserToolTypes.InsertLine)
						r = Items.CreateLine(m_oFirstPT.X, m_oFirstPT.Y, m_oCurrtPT.X, m_oCurrtPT.Y);
					else
						r = Items.CreateObject((ITemplateItem.eTemplateItemTypes)UserTool
							, (m_oFirstPT.X < m_oCurrtPT.X ? m_oFirstPT.X: m_oCurrtPT.X)
							, (m_oFirstPT.Y < m_oCurrtPT.Y ? m_oFirstPT.Y: m_oCurrtPT.Y)
							, Math.Abs(m_oCurrtPT.X - m_oFirstPT.X)
							, Math.Abs(m_oCurrtPT.Y - m_oFirstPT.Y) );
					if (r)
					{
						m_oParentCtrl.Modified = true;
						// The new name is taken from the last collection entry, which relies on
						// creation appending to the collection. The sorted list places the name
						// alphabetically.
						m_oParentCtrl.lstTemplateItems.Items.Add(Items[Items.Count - 1].Name);
						Invalidate(false);
					}
				}
				else if (m_bEnableDragging)
				{
					EndModeEditing();
				}
				else if (m_bSelecting)
				{
					EndModeEditing();
					// An area selection requires a span of more than 1 page unit on both axes. A
					// drag from (10,10) to (11,30) spans only 1 on X, so it just repaints.
					if (Math.Abs(m_oFirstPT.X - m_oCurrtPT.X) > 1 && Math.Abs(m_oFirstPT.Y - m_oCurrtPT.Y) > 1)
						Items.SelectItemsAt(
							m_oFirstPT.X < m_oCurrtPT.X ? m_oFirstPT.X : m_oCurrtPT.X,
							m_oFirstPT.Y < m_oCurrtPT.Y ? m_oFirstPT.Y : m_oCurrtPT.Y,
							Math.Abs (m_oCurrtPT.X - m_oFirstPT.X),
							Math.Abs (m_oCurrtPT.Y - m_oFirstPT.Y));
					Invalidate(false);

				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				System.Drawing.Graphics oGraphics = e.Graphics;

				oGraphics.Clear(BackColor);

				// Outside a running host, only the cleared background is shown.
				if (m_oParentCtrl == null || m_oParentCtrl.DesignMode) return;

				// Dibujar rejilla
				if (SnapToGrid)
				{
					int iStartX = 0, iStartY = 0;
					int iEndX = iStartX + PageSize.Width, iEndY = iStartY + PageSize.Height;

					Brush oBrush = Brushes.Black;

					// One one-pixel dot per grid point. With 210 x 297 and grid 5 this is 42
					// columns by 60 rows, 2520 dots.
					for(int i = iStartX; i < iEndX; i+=m_iGridSize)
						for(int j = iStartY; j < iEndY; j+=m_iGridSize)
							oGraphics.FillRectangle(oBrush, 
								PageCoordToDisplayCoord(i), PageCoordToDisplayCoord(j), 1, 1);
				}

				// Dibujar contorno
				Rectangle r = ClientRectangle;
				// Shrinking by 1 on each side and then shifting up-left gives (0,0,w-2,h-2).
				// DrawRectangle draws one pixel wider, so the right and bottom edges land at w-2
				// and h-2, inside the client area.
				r.Inflate(-1, -1);
				r.Offset(-1, -1);
				e.Graphics.DrawRectangle(Pens.Gray, r);

				// Dibujar objetos de plantilla
				SizeF sizefDPI = new SizeF (m_fPageCoordToDisplayCoordFactor, m_fPageCoordToDisplayCoordFactor);
				// Items are rendered at the display scale, with the paint clip rectangle used as
				// both bounds of the page event.
				m_oParentCtrl.m_oTemplateItems.Render(IPrinterGraphics.CreateGraphics (oGraphics),
					new System.Drawing.Printing.PrintPageEventArgs(oGraphics, 
						e.ClipRectangle, e.ClipRectangle, cPrinterEngine.ms_oPageSettings),
					false, true, sizefDPI, sizefDPI);

				// Dibujar rubberband de selección
				if (m_bSelecting || m_bInserting || m_bResizeing)
				{
					Pen oPen = new Pen(Color.Black);
					// A dotted line means selection, and dash-dot-dot means inserting or resizing.
					oPen.DashStyle = m_bSelecting ? System.Drawing.Drawing2D.DashStyle.Dot : System.Drawing.Drawing2D.DashStyle.DashDotDot;
					Point pt1 = PageCoordToDisplayCoord(FixToGrid(m_oFirstPT));
					Point pt2 = PageCoordToDisplayCoord(FixToGrid(m_oCurrtPT));

					bool isLineMode = UserTool == eUserToolTypes.InsertLine;
					// Resizing a line item shows a line preview even when the active tool draws
					// rectangles.
					if (m_oResizeNode != null)
						isLineMode = m_oResizeNode.Type == ITemplateItem.eTemplateItemTypes.Line;

					if (isLineMode)
						oGraphics.DrawLine(oPen, pt1.X, pt1.Y, pt2.X, pt2.Y);
					else
						oGraphics.DrawRectangle(oPen,
							pt1.X < pt2.X ? pt1.X : pt2.X,
							pt1.Y < pt2.Y ? pt1.Y : pt2.Y,
							Math.Abs (pt2.X - pt1.X),
							Math.Abs (pt2.Y - pt1.Y));
				}
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				base.OnSizeChanged (e);

				// Recomputed on every resize. For example, width 424 gives 424/210 = 2.019 pixels
				// per unit and 0.495 units per pixel.
				m_fPageCoordToDisplayCoordFactor = (float) Width / (float)PageSize.Width;
				m_fDisplayCoordToPageCoordFactor = (1 / m_fPageCoordToDisplayCoordFactor);

				Invalidate (true);
			}

			protected override void OnDragEnter(System.Windows.Forms.DragEventArgs e)
			{
				// HACK: Check if a templateitem or external cartography has entered...
				if (e.Data.GetDataPresent(DataFormats.FileDrop) || e.Data.GetDataPresent(typeof(TreeNode)))
				{
					// File drops and tree nodes are accepted as copies. Anything else is accepted
					// only as a move while an item drag started here is in progress.
					e.Effect = DragDropEffects.Copy;
					return;
				}
				e.Effect = m_oResizeNode != null ? DragDropEffects.Move : DragDropEffects.None;
			}

			protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
			{
				// Only an internal item drag moves items. The offset is the snapped drop point
				// minus the start point, snapped again. For example, a start of (20,20) and a drop
				// at (33,21) snap to (35,20), so every selected item moves by 15,0.
				if (e.Effect == DragDropEffects.Move && m_bEnableDragging)
				{
					Point currtPT = FixToGrid(DisplayCoordToPageCoord(
						PointToClient(new System.Drawing.Point(e.X, e.Y))));

					for (int i = 0, l = m_oParentCtrl.m_oTemplateItems.Count; i < l; i++)
					{
						ITemplateItem oTemplateItem = m_oParentCtrl.m_oTemplateItems[i];
						if (oTemplateItem.Selected) 
							oTemplateItem.Offset (
								FixToGrid (currtPT.X - m_oFirstPT.X), 
								FixToGrid(currtPT.Y - m_oFirstPT.Y));
					}
					Cursor.Clip = m_oDrgInitialRect = Rectangle.Empty;
					m_bEnableDragging = false;
					m_oResizeNode = null;
					m_oParentCtrl.Modified = true;
					Invalidate(false);
				}
				//HACK: 
				Focus();
			}

			protected override void OnDoubleClick(EventArgs e)
			{
				base.OnDoubleClick (e);

				// Cancels any pending edit mode left by the first click of the double-click.
				EndModeEditing();
				// Uses the current screen mouse position, converted to page units, to find the
				// item. The dialog result decides whether the document is marked modified and
				// repainted.
				ITemplateItem oTemplateItem = Items.GetFirstItemAt (DisplayCoordToPageCoord(PointToClient(Control.MousePosition)), true);
				if (oTemplateItem != null &&
					LORVETEC.Graphics.GeomEngine.cPropertySheet.ShowDialog(oTemplateItem, string.Empty))
				{
						m_oParentCtrl.Modified = true;
						Invalidate(false);
				}
			}
		}
	}//class
}
