#pragma warning disable 1591

using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Services.RasterServer
{
    partial class cUnivSelectorCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cUnivSelectorCtrl));
            this.oImageList = new System.Windows.Forms.ImageList(this.components);
            this.oUniversesView = new LORVETEC.Services.RasterServer.cUnivSelectorCtrl.MyTreeView();
            this.oUniverseMenu = new System.Windows.Forms.ContextMenu();
            this.mnSelectLibAll = new System.Windows.Forms.MenuItem();
            this.mnUnselectLibAll = new System.Windows.Forms.MenuItem();
            this.oLibraryMenu = new System.Windows.Forms.ContextMenu();
            this.mnAddLibPriority = new System.Windows.Forms.MenuItem();
            this.mnRemLibPriority = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();

            this.oImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.oImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("oImageList.ImageStream")));
            this.oImageList.TransparentColor = System.Drawing.Color.Transparent;

            this.oUniversesView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oUniversesView.ImageList = this.oImageList;
            this.oUniversesView.Location = new System.Drawing.Point(0, 0);
            this.oUniversesView.Name = "oUniversesView";
            this.oUniversesView.HideSelection = false;
            this.oUniversesView.Size = new System.Drawing.Size(184, 304);
            this.oUniversesView.TabIndex = 0;
            this.oUniversesView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.oUniversesView_BeforeExpand);
            this.oUniversesView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.oUniversesView_MouseDown);
            this.oUniversesView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.oUniversesView_AfterSelect);
            this.oUniversesView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.oUniversesView_BeforeSelect);
            this.oUniversesView.MouseEnter += new System.EventHandler(this.oUniversesView_MouseEnter);
            this.oUniversesView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.oUniversesView_BeforeCollapse);
            this.oUniversesView.DoubleClick += new System.EventHandler(this.oUniversesView_DoubleClick);
            this.oUniversesView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.oUniversesView_MouseMove);
            this.oUniversesView.MouseLeave += new System.EventHandler(this.oUniversesView_MouseLeave);
            this.oUniverseMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                this.mnSelectLibAll,
                                                                this.mnUnselectLibAll});
            this.mnSelectLibAll.Index = 0;
            this.mnSelectLibAll.Text = "Seleccionar todos los elementos del grupo";
            this.mnSelectLibAll.Click += new System.EventHandler(this.mnSelectLibAll_Click);
            
            this.mnUnselectLibAll.Index = 1;
            this.mnUnselectLibAll.Text = "Deseleccionar todos los elementos del grupo";
            this.mnUnselectLibAll.Click += new System.EventHandler(this.mnUnselectLibAll_Click);

            this.oLibraryMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                this.mnAddLibPriority,
                                                                this.mnRemLibPriority});
            this.oLibraryMenu.Popup += new System.EventHandler(this.oLibraryMenu_Popup);

            this.mnAddLibPriority.Index = 0;
            this.mnAddLibPriority.Text = "Subir";
            this.mnAddLibPriority.Click += new System.EventHandler(this.mnAddLibPriority_Click);
            
            this.mnRemLibPriority.Index = 1;
            this.mnRemLibPriority.Text = "Bajar";
            this.mnRemLibPriority.Click += new System.EventHandler(this.mnRemLibPriority_Click);

            this.Controls.Add(this.oUniversesView);
            this.Name = "cUnivSelectorCtrl";
            this.Size = new System.Drawing.Size(184, 304);
            this.Load += new System.EventHandler(this.cUnivSelectorCtrl_Load);
            
            this.ResumeLayout(false);
        }

        #endregion

        #region info Methods

        private class MyTreeView : System.Windows.Forms.TreeView
        {

            private const int CNS_MIN_TREEVIEW_HEIGHT = 50;

            public MyTreeView(): base()
            {
            }

            protected override void OnSizeChanged(EventArgs e)
            {
                base.OnSizeChanged(e);
                Invalidate();
            }

            [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 15)
                {
                    base.WndProc(ref m);
                    System.Drawing.Graphics gr = null;
                    if (Height < CNS_MIN_TREEVIEW_HEIGHT) 
                    {
                        try
                        {
                            gr = CreateGraphics();
                            gr.Clear(BackColor);
                            if (SelectedNode != null)
                                gr.DrawString(SelectedNode.FullPath, Font, Brushes.Black, 0, 2);
                        }
                        catch(Exception ex) 
                        {
                            string s = ex.Message;
                        }
                    }
                    if (gr != null)
                        gr.Dispose();                    
                } 
                else
                    base.WndProc(ref m);
            }
        }

        #endregion 
    }
}

#pragma warning restore 1591
