/*
 * Shows a dockable overview map, a locator, of a world workspace named in the application
 * settings, and keeps it in step with the first view of the application's active document. When
 * that view's extent changes, the locator either zooms to an enlarged copy of the extent or places
 * a top-down camera over the view's eye and draws a rotated camera icon. Dragging a rectangle in
 * the locator zooms the document view to it. InitializeWorkspace loads the world and hooks the
 * application and paint events; FinalizeWorkspace unhooks them and disposes the workspace.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using ClassHelper = System.ClassHelper;
using Math2 = System.Math2;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Forms;
using LORVETEC.Catalog;
using LORVETEC.Controls.WinFormsUI;
using LORVETEC.Controls.MapEngine;

namespace LORVETEC.Controls.Editor
{
	/// <summary>
	/// Summary description for cSingleLocatorForm.
	/// </summary>
	internal class cSingleLocatorForm : LORVETEC.Controls.WinFormsUI.DockContent
	{
		protected LORVETEC.Controls.MapEngine.cMapWndCtrl m_oMainWND;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ContextMenu oContextMenu;
		private System.Windows.Forms.MenuItem mnLocatorHeight;
		private System.Windows.Forms.PictureBox pContextMenu;
		private System.ComponentModel.IContainer components;
		protected IApplication m_oApplication;

		private System.Drawing.Bitmap m_oImageCamera;
		/// <summary>
		/// Set by cDocumentForm_OnChangeCurrentExtent when the document camera tilts 5 degrees or
		/// more from looking straight down, and read by OnAfterPaint.
		/// </summary>
		private bool m_bPanoramicMode;
		/// <summary>
		/// Zero selects extent-following mode; a positive value fixes the locator camera's eye
		/// height.
		/// </summary>
		public float LocatorHeight;
		/// <summary>
		/// Keeps the last entered height after the menu switches LocatorHeight back to zero, so the
		/// prompt and the menu label can still show it.
		/// </summary>
		public float PreviousLocatorHeight;

		/// <summary>
		/// Leaves the workspace unloaded; OpenWorkspace or InitializeWorkspace must run before the
		/// locator shows anything.
		/// </summary>
		protected cSingleLocatorForm() : base()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");

			InitializeComponent();

		}
		public cSingleLocatorForm(IApplication oApplication, bool bOpenWorkspace) : base()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");

			InitializeComponent();

			if(bOpenWorkspace)
				InitializeWorkspace(oApplication);
		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// FinalizeWorkspace returns at its first check once the workspace is null, so both
				// Dispose overloads can call it.
				FinalizeWorkspace();

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing );
		}

		public void Dispose()
		{
			FinalizeWorkspace();
		
			base.Dispose();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cSingleLocatorForm));
			this.m_oMainWND = new LORVETEC.Controls.MapEngine.cMapWndCtrl("GDI");
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pContextMenu = new System.Windows.Forms.PictureBox();
			this.oContextMenu = new System.Windows.Forms.ContextMenu();
			this.mnLocatorHeight = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.pContextMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// m_oMainWND
			// 
			this.m_oMainWND.ActiveFeature = null;
			this.m_oMainWND.AllowDrop = true;
			this.m_oMainWND.BackColor = System.Drawing.Color.White;
			this.m_oMainWND.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oMainWND.CurrentScale = 0;
			this.m_oMainWND.EnableKeys = false;
			this.m_oMainWND.Legend = null;
			resources.ApplyResources(this.m_oMainWND, "m_oMainWND");
			this.m_oMainWND.Name = "m_oMainWND";
			this.m_oMainWND.TabStop = false;
			this.m_oMainWND.ToolBar = null;
			this.m_oMainWND.UserTool = LORVETEC.Controls.MapEngine.eUserToolTypes.None;
			this.m_oMainWND.Workspace = null;
			this.m_oMainWND.Enter += new System.EventHandler(this.cMapWndCtrl_OnEnter);
			this.m_oMainWND.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cMapWndCtrl_OnMouseDown);
			// 
			// pContextMenu
			// 
			this.pContextMenu.ContextMenu = this.oContextMenu;
			this.pContextMenu.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.pContextMenu, "pContextMenu");
			this.pContextMenu.Name = "pContextMenu";
			this.pContextMenu.TabStop = false;
			this.pContextMenu.Click += new System.EventHandler(this.pContextMenu_Click);
			// 
			// oContextMenu
			// 
			this.oContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnLocatorHeight});
			this.oContextMenu.Popup += new System.EventHandler(this.mnLocatorHeight_Popup);
			// 
			// mnLocatorHeight
			// 
			this.mnLocatorHeight.Index = 0;
			resources.ApplyResources(this.mnLocatorHeight, "mnLocatorHeight");
			this.mnLocatorHeight.Click += new System.EventHandler(this.mnLocatorHeight_Click);
			// 
			// cSingleLocatorForm
			// 
			resources.ApplyResources(this, "$this");
			this.ContextMenu = this.oContextMenu;
			this.Controls.Add(this.pContextMenu);
			this.Controls.Add(this.m_oMainWND);
			this.DockableAreas = ((LORVETEC.Controls.WinFormsUI.DockAreas)(((((LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockRight) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockTop) 
				| LORVETEC.Controls.WinFormsUI.DockAreas.DockBottom)));
			this.HideOnClose = true;
			this.Name = "cSingleLocatorForm";
			this.ShowHint = LORVETEC.Controls.WinFormsUI.DockState.Float;
			this.ToolTipText = "";
			this.Enter += new System.EventHandler(this.cSingleLocatorForm_Enter);
			((System.ComponentModel.ISupportInitialize)(this.pContextMenu)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When docked and the client aspect ratio is below 0.6, the map is kept square at the
		/// shorter side; otherwise it fills the client area. Example: 300x800 gives ratio 0.375, so
		/// the map is 300x300; 600x800 gives 0.75, so the map is 600x800.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// A null argument comes from OnDockStateChanged, which only needs the map resized, so
			// the base handler is skipped.
			if(e!=null)
				base.OnResize(e);

			if(m_oMainWND!=null) 
			{
				Size size=this.ClientSize;

				if(DockState!=LORVETEC.Controls.WinFormsUI.DockState.Float)
				{
					int nWidth=size.Width;
					int nHeight=size.Height;
					int nMinSize=nWidth<nHeight?nWidth:nHeight;

					float fRatio=nWidth<nHeight?
						(float)nWidth/(float)nHeight:
						(float)nHeight/(float)nWidth;

					if(fRatio<0.6)
					{
						m_oMainWND.Size=new Size(nMinSize,nMinSize);
						return;
					}
				}

				m_oMainWND.Size=size;
			}
		}

		protected override void OnDockStateChanged(EventArgs e)
		{
			base.OnDockStateChanged(e);
			
			this.OnResize(null);
		}


		private void pContextMenu_Click(object sender, System.EventArgs e)
		{
			oContextMenu.Show(this,PointToClient(Control.MousePosition));
		}

		/// <summary>
		/// Toggles the fixed height. Turning it on prompts with the previous value and stores the
		/// entry in both fields, while a null result leaves everything unchanged. Turning it off
		/// zeroes only LocatorHeight. The map is then repainted to apply the new mode.
		/// </summary>
		private void mnLocatorHeight_Click(object sender, System.EventArgs e)
		{
			if(m_oMainWND!=null)
			{
				if(!mnLocatorHeight.Checked)
				{
					string sLocatorHeight=InputTextDlg.InputText(ResourceHelper.GetString("Documents.PromptLocatorHeight"), 
						ResourceHelper.GetString("Application.Title"),
						PreviousLocatorHeight.ToString("#,##0.00"), false);

					if(sLocatorHeight==null || sLocatorHeight.Length<0)
						return;

					LocatorHeight=PreviousLocatorHeight=ClassHelper.ToSingle(sLocatorHeight);
				}
				else
				{
					LocatorHeight=0;
				}

				mnLocatorHeight.Checked=!mnLocatorHeight.Checked;

				m_oMainWND.Invalidate(true);
			}
		}

		private void mnLocatorHeight_Popup(object sender, System.EventArgs e)
		{
			if(m_oMainWND!=null)
			{
				// Text from the first colon onward is cut off before the current value is
				// appended, so repeated popups do not stack values onto the label.
				string sText=mnLocatorHeight.Text;
				int nChrPos=sText.IndexOf(':');

				if(nChrPos!=-1)
					sText=sText.Substring(0,nChrPos);

				mnLocatorHeight.Text=sText+": "+PreviousLocatorHeight.ToString("#,##0.00");
			}
		}

		private void cMapWndCtrl_OnEnter(object sender, System.EventArgs e)
		{
			// Focus is passed to the active document's first view so the locator does not keep
			// keyboard focus.
			cDocument oActiveDocument=(m_oApplication!=null)?m_oApplication.ActiveDocument:null;

			if(oActiveDocument!=null && oActiveDocument.Views.Count>0)
				oActiveDocument.Views[0].Form.Focus();
		}

		private void cSingleLocatorForm_Enter(object sender, EventArgs e)
		{
			cMapWndCtrl_OnEnter(sender, e);
		}

		private void cMapWndCtrl_OnMouseDown(object sender, MouseEventArgs e)
		{
			// Only runs with no user tool. The tracked rectangle is converted from locator
			// coordinates into the document workspace before the document view zooms to it.
			if(m_oMainWND.UserTool==eUserToolTypes.None)
			{
				cMapWndCtrl oDocWND=GetDocumentWND();
				if (oDocWND == null)
					return;
				
				cElement iElement=(cElement)m_oMainWND.DrawingEngine.TrackRectangle(false);
				// Focus is returned to the document even when tracking yields no element.
				cMapWndCtrl_OnEnter(sender, null);
				if (iElement == null)
					return;

				cExtent oExtent=(cExtent)iElement.GetExtent();
				if(oExtent.IsDummy())
					return;

				oExtent=(cExtent)oDocWND.Workspace.ApplyTransform(oExtent, m_oMainWND.Workspace);

				oDocWND.DoZoomToExtent(oExtent,false);
			}
		}


		public cMapWndCtrl MapWindow
		{
			get
			{
				return m_oMainWND;
			}
		}

		public bool OpenWorkspace(IApplication oApplication)
		{
			// An existing workspace is kept, and true is returned without reloading.
			return (m_oMainWND.Workspace!=null ? 
				true : InitializeWorkspace(oApplication));
		}

		protected cMapWndCtrl GetDocumentWND()
		{
			cDocument oActiveDocument=(m_oApplication!=null)?m_oApplication.ActiveDocument:null;

			return (oActiveDocument!=null && oActiveDocument.Views.Count>0) ?
				oActiveDocument.Views[0].MapWindow : null;
		}
		protected virtual bool InitializeWorkspace(IApplication oApplication) 
		{
			m_oApplication=oApplication;

			try
			{
				cMapAliases oAliases=m_oApplication.Aliases;

				// If no file exists at the expanded LocatorWorld path, the path is retried
				// relative to DirectoryForDocuments.
				string sWorld=oAliases.Expand(System.Configuration.ConfigurationManager.AppSettings["LocatorWorld"]);
				if (!File.Exists(sWorld))
				{
					sWorld=oAliases.Expand(m_oApplication.DirectoryForDocuments+"\\"+sWorld);
				}

				string sLocatorHeight=oAliases.Expand(System.Configuration.ConfigurationManager.AppSettings["LocatorHeight"]);
				if(sLocatorHeight!=null && sLocatorHeight.Length>0)
				{
					// A configured height sets both fields and checks the menu item only when the
					// height is positive.
					PreviousLocatorHeight=LocatorHeight=ClassHelper.ToSingle(sLocatorHeight);
					mnLocatorHeight.Checked=LocatorHeight>0;
				}

				
				m_oMainWND.Workspace=c3dWorkspace.CreateWorkspace(sWorld,oAliases);
				m_oMainWND.Camera.Forced2D=true;
				m_oMainWND.DoZoomAll(true);

				// Handlers are hooked only after the workspace loads, so a failure leaves none
				// attached; m_oApplication stays set, though.
				m_oApplication.OnDocumentAdded += new IApplication.DocumentAddedEventHandler(cApplication_OnDocumentAdded);
				m_oApplication.OnDocumentRemoved += new IApplication.DocumentRemovedEventHandler(cApplication_OnDocumentRemoved);

				m_oMainWND.OnAfterPaint += new cMapWndCtrl.AfterPaintEventHandler(OnAfterPaint);

				return true;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			return false;
		}

		protected virtual void FinalizeWorkspace() 
		{
			if(m_oMainWND==null || m_oMainWND.Workspace==null)
				return;

			try
			{
				c3dWorkspace oWorkspace=m_oMainWND.Workspace;
				// The workspace is cleared first, so the extent handler's Workspace check ignores
				// calls during teardown; exceptions are swallowed, and m_oApplication is cleared
				// regardless.
				m_oMainWND.Workspace=null;

				m_oApplication.OnDocumentAdded -= new IApplication.DocumentAddedEventHandler(cApplication_OnDocumentAdded);
				m_oApplication.OnDocumentRemoved -= new IApplication.DocumentRemovedEventHandler(cApplication_OnDocumentRemoved);
				

				m_oMainWND.OnAfterPaint -= new cMapWndCtrl.AfterPaintEventHandler(OnAfterPaint);

				oWorkspace.Dispose();
			} catch {;}

			m_oApplication=null;
		}

		private void cApplication_OnDocumentAdded(cDocument oDocument)
		{
			// Hooks the active document's first view, found through GetDocumentWND, rather than a
			// view taken from oDocument.
			cMapWndCtrl oMainWND=GetDocumentWND();
			if(oMainWND!=null)
				oMainWND.OnChangeCurrentExtent+=new cMapWndCtrl.ChangeCurrentExtentEventHandler(cDocumentForm_OnChangeCurrentExtent);
		}

		private void cApplication_OnDocumentRemoved(cDocument oDocument)
		{
			// Unhooks from oDocument's own first view.
			cMapWndCtrl oMainWND=(oDocument!=null && oDocument.Views.Count>0) ?
				oDocument.Views[0].MapWindow : null;
			if(oMainWND!=null)
				oMainWND.OnChangeCurrentExtent-=new cMapWndCtrl.ChangeCurrentExtentEventHandler(cDocumentForm_OnChangeCurrentExtent);
		}

		private void cDocumentForm_OnChangeCurrentExtent(cExtent oExtent)
		{
			if(oExtent!=null && !oExtent.IsDummy() && m_oMainWND!=null && m_oMainWND.Workspace!=null && m_oMainWND.IsHandleCreated)
			{
				cMapWndCtrl oDocWND=GetDocumentWND();
				if (oDocWND == null)
					return;

				tPoint3D oLookDir=oDocWND.Camera.GetLookDirection();
				// Angle in degrees between +Z and the reversed look direction. Example: looking
				// along (0,0,-1) reverses to +Z, giving 0 degrees, so panoramic mode is off.
				double fAngle=Math.Abs(tPoint3D.GetAngle(tPoint3D.AxisZ,oLookDir.Negative(),false))*Math2._180overPI;

				m_bPanoramicMode=!(Math.Abs(fAngle)<5 || Math.Abs(fAngle-360)<5);
				
				if(LocatorHeight==0 && !m_bPanoramicMode)
				{
					// Extent-following mode converts the extent to locator coordinates, scales it
					// by 1.5, combines it with the world's full extent through GetMinorExtent, and
					// zooms to the result.
					oExtent=(cExtent)m_oMainWND.Workspace.ApplyTransform(oExtent,oDocWND.Workspace);
					oExtent.ScaleRectangle(1.5);

					cExtent oWorldExt=m_oMainWND.GetFullExtent(true);
					oExtent=(cExtent)oExtent.GetMinorExtent(oWorldExt);

					m_oMainWND.DoZoomToExtent(oExtent,false);
				}
				else
				{
					// The camera is placed over the document eye position, converted to locator
					// coordinates, and looks straight down with +Y up. The look-at point is the
					// map point at the document view's centre.
					tPoint3D oEyePos=oDocWND.Camera.GetEyePos();
					oEyePos=(tPoint3D)m_oMainWND.Workspace.ApplyTransform(oEyePos,oDocWND.Workspace);

					tPoint3D oLookAtPos=oDocWND.ToMapPoint(oDocWND.ClientSize.Width/2,oDocWND.ClientSize.Height/2);
					oLookAtPos=(tPoint3D)m_oMainWND.Workspace.ApplyTransform(oLookAtPos,oDocWND.Workspace);

					// get inclination angle
					oEyePos.z=1.5*(oLookAtPos.z+tPoint3D.Length2D(oLookAtPos,oEyePos)*2.41421356237309);
					if(LocatorHeight>0)
						oEyePos.z=LocatorHeight;

					m_oMainWND.Camera.SetEyePos(oEyePos);
					// The look-at point sits 10000 units straight below the eye.
					m_oMainWND.Camera.SetLookAtPos(oEyePos-tPoint3D.AxisZ.ToLength(10000));
					m_oMainWND.Camera.SetUpVector(tPoint3D.AxisY);
					
					// Notifies the workspace that the camera changed.
					m_oMainWND.Workspace.NotifyState(eNotifyCodes.CameraStateChanged,null,null);
				}
			}
		}

		private void OnAfterPaint(PaintEventArgs e)
		{
			if(m_bPanoramicMode)
			{
				cMapWndCtrl oDocWND=GetDocumentWND();
				if (oDocWND == null)
					return;

				// The bitmap is loaded once and cached, with red made transparent.
				if(m_oImageCamera==null)
				{
					m_oImageCamera=(System.Drawing.Bitmap)ResourceHelper.GetBitmap("Camera32.bmp");
					m_oImageCamera.MakeTransparent(Color.Red);
				}

                int nWidth = m_oMainWND.ClientSize.Width;
				int nHeight=m_oMainWND.ClientSize.Height;

				int nCamImgW=m_oImageCamera.Width;
				int nCamImgH=m_oImageCamera.Height;

				tPoint3D oLook=oDocWND.Camera.GetLookDirection();
				// Z is dropped and the vector normalized, so the angle is measured in the XY plane
				// against +Y.
				oLook.z=0;
				oLook.Normalize();

				double fAngle=tPoint3D.GetAngle(oLook,tPoint3D.AxisY,false)*Math2._180overPI;

				// The icon is drawn centred on the map and rotated by that angle. The transform is
				// reset afterwards so later drawing on the same Graphics is not affected.
				e.Graphics.TranslateTransform(nWidth/2,nHeight/2);
				e.Graphics.RotateTransform((float)fAngle);
				e.Graphics.DrawImage(m_oImageCamera,-nCamImgW/2,-nCamImgH/2);
				e.Graphics.ResetTransform();
			}
		}
	}
}
