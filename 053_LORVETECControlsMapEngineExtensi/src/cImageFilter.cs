using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Extension: Image filter.
	/// Can be processed some filters (for example, colors inversion, ...) to any textures and/or height-field images.
	/// </summary>
	public sealed class cImageFilter : IMapExtension
	{
		private System.ComponentModel.IContainer components;

		#region Internal definitions

		/// <summary>
		/// Defines all the information of currently image-filter with a raster objects.
		/// </summary>
		public class cFilterInfo
		{
			private const int			NUM_PALETTE_COLORS = 256;

			public Guid					Guid;
			public c3dObject			RasterFile;
			public bool					InvertRGB;
			public bool					Shadowing;
			public bool					TextureRGB;

			private uint[]				m_pPaletteDTM;
			private int					m_eClrCompDTM;
			private string				m_sPaletteComp = "RGB";
			private string				m_sPaletteFile = string.Empty;
			private double				m_dClrConvPLT = 1;
			private string				m_sTextureFile = string.Empty;

			/// <summary>
			/// Constructor
			/// </summary>
			public cFilterInfo(c3dObject oRasterFile)
			{
				this.RasterFile = oRasterFile;
				this.Guid = this.RasterFile.Guid;
			}

			/// <summary>
			/// Constructor. Initialize from document reader.
			/// </summary>
			public cFilterInfo(XPathNavigator oXreader)
			{
				this.RasterFile = null;

				string szGuid = oXreader.GetAttribute("Guid", string.Empty);
				// Accepts the braced form written by Serialize. An empty or missing value gives
				// Guid.Empty.
				this.Guid = (szGuid!=null && szGuid.Length>0 ? new Guid(szGuid) : Guid.Empty);

				// Convert.ToBoolean returns false for a null string, so a missing attribute reads
				// as false.
				this.InvertRGB			= Convert.ToBoolean(oXreader.GetAttribute("InvertRGB", string.Empty));
				this.Shadowing			= Convert.ToBoolean(oXreader.GetAttribute("Shadowing", string.Empty));
				this.PaletteFile		= oXreader.GetAttribute("PaletteFile", string.Empty);
				this.PaletteComp		= oXreader.GetAttribute("PaletteCompRGBA", string.Empty);
				// A saved palette that no longer exists is replaced by the default marker, so the
				// layer is still coloured.
				if (this.m_sPaletteFile.Length > 0 && string.Compare(this.m_sPaletteFile, "$DEFAULT_PALETTE$", true)!=0 && !File.Exists(this.m_sPaletteFile))
					this.m_sPaletteFile = "$DEFAULT_PALETTE$";

				string szTextureRGB = oXreader.GetAttribute("TextureRGB", string.Empty);
				// Convert.ToBoolean throws on an empty string, so an absent or empty attribute is
				// read as false.
				this.TextureRGB = (szTextureRGB!=null && szTextureRGB.Length>0 && (Convert.ToBoolean(szTextureRGB)));
				string szTextureFile = oXreader.GetAttribute("TextureFile", string.Empty);
				if (szTextureFile!=null && szTextureFile.Length>0)
					this.TextureFile = szTextureFile;
			}

			/// <summary>
			/// Color-components for run the palette instead of use the texture-components.
			/// </summary>
			public string PaletteComp
			{
				set
				{
					this.m_sPaletteComp = (value!=null ? value.ToUpper() : string.Empty);
					// The combined channel value is scaled down to one palette index: factor = 256
					// / 256^length. "R" gives 1, so values 0..255 map directly; "RG" gives 1/256,
					// so 0..65535 maps to 0..255. An empty string gives 256, but no channel is
					// then selected, so the value is always 0.
					this.m_dClrConvPLT = (double)NUM_PALETTE_COLORS / Math.Pow((double)NUM_PALETTE_COLORS, (double)this.PaletteComp.Length);
					this.m_eClrCompDTM = 0;
					if (this.m_sPaletteComp.IndexOf('R')!=-1)
						this.m_eClrCompDTM |= 1;
					if (this.m_sPaletteComp.IndexOf('G')!=-1)
						this.m_eClrCompDTM |= 2;
					if (this.m_sPaletteComp.IndexOf('B')!=-1)
						this.m_eClrCompDTM |= 4;
					if (this.m_sPaletteComp.IndexOf('A')!=-1)
						this.m_eClrCompDTM |= 8;
				}
				get { return this.m_sPaletteComp; }
			}

			/// <summary>
			/// File-name of palette
			/// </summary>
			public string PaletteFile
			{
				set 
				{
					if (string.Compare(this.m_sPaletteFile, value, true)!=0)
						this.m_pPaletteDTM = null;
					this.m_sPaletteFile = value;
				}
				get { return this.m_sPaletteFile; }
			}

			/// <summary>
			/// File-name of texture.
			/// </summary>
			public string TextureFile
			{
				set { this.m_sTextureFile = value; }
				get { return this.m_sTextureFile; }
			}

			/// <summary>
			/// Serialize the current filter object.
			/// </summary>
			public void Serialize(XmlTextWriter oXwriter)
			{
				oXwriter.WriteStartElement("Filter");
				oXwriter.WriteAttributeString("Guid", "{" + this.Guid.ToString() + "}");
				oXwriter.WriteAttributeString("InvertRGB", this.InvertRGB.ToString());
				oXwriter.WriteAttributeString("Shadowing", this.Shadowing.ToString());
				oXwriter.WriteAttributeString("PaletteFile", this.PaletteFile);
				oXwriter.WriteAttributeString("PaletteCompRGBA", this.PaletteComp);
				oXwriter.WriteAttributeString("TextureFile", this.TextureFile);
				oXwriter.WriteAttributeString("TextureRGB", this.TextureRGB.ToString());
				oXwriter.WriteEndElement();
			}

			/// <summary>
			/// Need process the Filter 
			/// </summary>
			public bool NeedProcessFilter()
			{
				if (this.RasterFile!=null && this.RasterFile.IsOpen())
				{
					// Any of three effects makes filtering needed: swap, palette or shading with
					// channels set, or an existing texture. A closed or unlinked raster never
					// qualifies.
					if (this.InvertRGB || (this.PaletteComp.Length>0 && (this.m_sPaletteFile.Length>0 || this.Shadowing) || (this.TextureRGB && this.TextureFile!=null && File.Exists(this.TextureFile))))
					{
						// The palette is built once per file name. The PaletteFile setter clears
						// it when the name changes, ignoring case.
						if (this.m_pPaletteDTM==null && this.m_sPaletteFile.Length>0 && this.PaletteComp.Length>0)
						{
							// The default marker or a missing file falls back to the shared
							// built-in palette.
							General.PaletaColor oPalette = (string.Compare(this.m_sPaletteFile, "$DEFAULT_PALETTE$", true)!=0 && File.Exists(this.m_sPaletteFile) ? General.PaletaColor.CrearDesdeFichero(this.m_sPaletteFile) : cImageFilterPage.DefaultPalette);
							Color[] pColors = oPalette.GetArrayColores(NUM_PALETTE_COLORS);
							this.m_pPaletteDTM = new uint[NUM_PALETTE_COLORS];
							for (int i=0; i<NUM_PALETTE_COLORS; i++)
								this.m_pPaletteDTM[i] = (uint)pColors[i].ToArgb();
						}
						return true;
					}
				}
				return false;
			}

			#region Immediate filtering target access methods

			/// <summary>
			/// Get a value from DTM.
			/// </summary>
			/// <param name="dtmItemBits">DTM item.</param>
			public unsafe uint GetDtmValue(byte* dtmItemBits)
			{
				uint oValue = 0;
				// Write image at 32 bits.
				byte* ptPixelU32 = (byte*)&oValue;
				int iChannel = 0;
				// Selected bytes are packed into the lowest bytes of the result in R, G, B, A
				// order. 'R' takes byte 0, 'G' byte 1 and so on. With "RG" and bytes 10, 20, the
				// value is 10 + 20*256 = 5130.
				if ((this.m_eClrCompDTM & 1)!=0)	ptPixelU32[iChannel++] = *dtmItemBits;
				if ((this.m_eClrCompDTM & 2)!=0)	ptPixelU32[iChannel++] = *(dtmItemBits+1);
				if ((this.m_eClrCompDTM & 4)!=0)	ptPixelU32[iChannel++] = *(dtmItemBits+2);
				if ((this.m_eClrCompDTM & 8)!=0)	ptPixelU32[iChannel++] = *(dtmItemBits+3);
				return oValue;
 			}
	
			/// <summary>
			/// Get a value from DTM.
			/// </summary>
			/// <param name="dtmBits">Pointer to bits of DTM</param>
			/// <param name="stride">Stride for lines of DTM</param>
			/// <param name="x">Horizontal position (in pixels)</param>
			/// <param name="y">Vertival position (in pixels)</param>
			public unsafe uint GetDtmValue(byte* dtmBits, int stride, int x, int y)
			{
				return this.GetDtmValue(dtmBits + stride*y + 4*x);
			}

			/// <summary>
			/// Convert the DTM value to Texture value.
			/// </summary>
			public unsafe uint ConvertToTEX(byte* texBits, int stride, int x, int y, float fFactorX, float fFactorY)
			{
				x = (int)(x*fFactorX);
				y = (int)(y*fFactorY);
				// Nearest-pixel lookup by truncation. A 2048-wide texture over a 1024-wide image
				// gives factor 2, so x=10 reads texture column 20.
				return *(uint*)(texBits + stride*y + 4*x);
			}

			/// <summary>
			/// Compute light for a point of the DTM
			/// </summary>
			/// <param name="dtmBits">Pointer to bits of DTM</param>
			/// <param name="stride">Stride for lines of DTM</param>
			/// <param name="x">Horizontal position (in pixels)</param>
			/// <param name="y">Vertival position (in pixels)</param>
			public unsafe int ComputeLight(byte* dtmBits, int stride, int x, int y)
			{
				// Reads the pixels at x+1 and y+1, so it must not be called for the last column or
				// row of the image.
				float fValue	= this.GetDtmValue(dtmBits, stride, x+0, y+0);
				float fValueE	= this.GetDtmValue(dtmBits, stride, x+1, y+0);
				float fValueS	= this.GetDtmValue(dtmBits, stride, x+0, y+1);
				float fValueSE	= this.GetDtmValue(dtmBits, stride, x+1, y+1);
				// fX and fY are the mean east-west and north-south height differences across the
				// 2x2 cell, so the light depends on slope and not on absolute height. Direction is
				// fixed by the weights 0.25 and 0.15.
				float fX = (fValue - fValueE + (fValueS - fValueSE))* 0.25f;
				float fY = (fValue - fValueS + (fValueE - fValueSE))* 0.25f;
				// Flat ground gives (0 + 0 + 0.8) * 255 = 204. The caller scales each channel by
				// iLight/256, so flat pixels keep about 80% of their brightness and the brightest
				// slopes about 99.6%.
				return Math2.Clamp((int)(((fX*0.25) + (fY*0.15) + 0.8) * 255), 0, 255);
			}

			/// <summary>
			/// Convert a DTM value to COLOR(RGBA) value given the palette colour of texture.
			/// </summary>
			public uint ConvertToRGB(uint dtmValue)
			{
				// We know that the images is returned always as 32bpp.
				int iClrPLT = (int)(m_dClrConvPLT * dtmValue);
				// With "RG", 5130 * (1/256) truncates to index 20. Out-of-range results are
				// clamped to 0..255.
				return this.m_pPaletteDTM[(iClrPLT<256 ? (iClrPLT<0 ? 0 : iClrPLT) : 255)];
			}

			#endregion

			/// <summary>
			/// Indicates the image filter to a terrain.
			/// </summary>
			public void UpdateTextures(cImageFilter oImageFilter, bool bUnloadingApplication) 
			{
				// Nothing is reloaded while the application is unloading.
				if (!bUnloadingApplication && this.RasterFile!=null && this.RasterFile.IsOpen())
				{
					try
					{
						oImageFilter.PrepareProgressInterface(ResourceHelper.GetString("Palette.PromptWorking"));

						c3dWorkspace oWorkspace = this.RasterFile.Workspace;
						string sSourceName = this.RasterFile.SourceName;
						// The raster is closed and reopened from its same source, so its pixels
						// are loaded again rather than filtered twice.
						this.RasterFile.Close();
						this.RasterFile.Open(sSourceName, true, oWorkspace);
						oImageFilter.m_oMapWND.Invalidate();
					}
					catch(Exception eError)
					{
                        // Notify the exception.
						MessageBox.Show(eError.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					finally
					{
						oImageFilter.ReleaseProgressInterface(ResourceHelper.GetString("Palette.PromptFinalized"));
					}
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public cImageFilter()
		{
            // Initialize Resource class.
            ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			//
			// Required for Windows Form Designer support.
			//
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support. Do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);this.ClientSize = new System.Drawing.Size(224, 53);this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.Float;this.MinimumSize = new System.Drawing.Size(50, 50);this.HideOnClose = true;this.Name = "cImageFilter";this.Text = " Filtro editor de imágenes";
		}

		#endregion

		#region Public fields

		public readonly Hashtable RasterFiles = new System.Collections.Hashtable();

		#endregion

		#region Private fields

		internal cMapWndCtrl		m_oMapWND;
		private IMapApplication		m_oApplication;

		#endregion

		/// <summary>
		/// Un/Link a raster-file to enable the image filter.
		/// </summary>
		/// <param name="oRasterFile">Raster file</param>
		/// <param name="bLinkToFilter">True -> Link ,  False -> UnLink</param>
		/// <param name="bRemoveOfCollection">If true then remove the item of collection of cFilterInfo</param>
		private bool LinkFilterObject(c3dObject oRasterFile, bool bLinkToFilter, bool bRemoveOfCollection)
		{
			if (bLinkToFilter)
			{
				if (this.RasterFiles.ContainsKey(oRasterFile.Guid))
				{
					// An entry read from the workspace has a null RasterFile until linked. A
					// non-null one means the handlers are already subscribed, and adding them
					// again would run the filter twice.
					cFilterInfo oFilter = (cFilterInfo)this.RasterFiles[oRasterFile.Guid];
					// If already have created the filter object not is neccessary re-create it.
					if (oFilter.RasterFile!=null)
						return false;
				}
				if (ClassHelper.IsDerivedOfType(oRasterFile, typeof(c3dImageFile)))
				{
					c3dImageFile oImageFile = (c3dImageFile)oRasterFile;
					oImageFile.OnLoadedTexture += new c3dImageFile.LoadedTextureEventHandler(OnLoadedTexture);
                    oImageFile.OnPreparingPropertyPages += OnPreparingPropertyPages;
                }
				else if (ClassHelper.IsDerivedOfType(oRasterFile, typeof(c3dTerrain)))
				{
					c3dTerrain oTerrainFile = (c3dTerrain)oRasterFile;
					oTerrainFile.OnLoadedTexture += new c3dTerrain.LoadedTextureEventHandler(OnLoadedTexture);
                    oTerrainFile.OnPreparingPropertyPages += OnPreparingPropertyPages;
                }
				else
					return false;

				// Reuse the entry read from the workspace so its saved settings apply to the live
				// raster.
				if (this.RasterFiles.ContainsKey(oRasterFile.Guid))
				{
					cFilterInfo oFilter = (cFilterInfo)this.RasterFiles[oRasterFile.Guid];
					oFilter.RasterFile = oRasterFile;
				}
				else
					this.RasterFiles.Add(oRasterFile.Guid, new cFilterInfo(oRasterFile));
			}
			else
			{
				if (!this.RasterFiles.ContainsKey(oRasterFile.Guid))
					return false;

				if (ClassHelper.IsDerivedOfType(oRasterFile, typeof(c3dImageFile)))
				{
					c3dImageFile oImageFile = (c3dImageFile)oRasterFile;
					// A new delegate instance still removes the handler, because delegates compare
					// equal by target and method.
					oImageFile.OnLoadedTexture -= new c3dImageFile.LoadedTextureEventHandler(OnLoadedTexture);
                    oImageFile.OnPreparingPropertyPages -= OnPreparingPropertyPages;
                }
				else if (ClassHelper.IsDerivedOfType(oRasterFile, typeof(c3dTerrain)))
                {
					c3dTerrain oTerrainFile = (c3dTerrain)oRasterFile;
					oTerrainFile.OnLoadedTexture -= new c3dTerrain.LoadedTextureEventHandler(OnLoadedTexture);
                    oTerrainFile.OnPreparingPropertyPages -= OnPreparingPropertyPages;
                }

				// The entry is taken before removal so it can still reload the raster.
				cFilterInfo oFilter = (cFilterInfo)this.RasterFiles[oRasterFile.Guid];
				if (bRemoveOfCollection)
					this.RasterFiles.Remove(oRasterFile.Guid);

				oFilter.UpdateTextures(this, this.UnloadingApplication);
			}

			return true;
		}

		/// <summary>
		/// Write the XML-Structure of this extension.
		/// </summary>
		/// <param name="oXwriter">XML-Writer that been opened.</param>
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			base.WriteAttributeString(oXwriter);

			if (this.RasterFiles.Count>0)
			{
				// Only entries that currently need filtering are written. Settings for rasters
				// that are not open are lost on save. NeedProcessFilter also builds the palette.
				foreach (cFilterInfo oFilter in this.RasterFiles.Values)
					if (oFilter.NeedProcessFilter())
						oFilter.Serialize(oXwriter);
			}
		}

		/// <summary>
		/// Load the XML-Structure of this extension.
		/// </summary>
		/// <param name="oXreader">XML-Reader on the current node of startup element.</param>
		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			base.ParseAttributeString (oXreader);

			if (oXreader.MoveToFirstChild())
			{
				do
				{
					cFilterInfo oFilter = new cFilterInfo(oXreader);
					// Hashtable.Add throws on a repeated Guid. Loaded entries have no raster until
					// AttachWindow or AddedObject links them.
					this.RasterFiles.Add(oFilter.Guid, oFilter);
				}
				while (oXreader.MoveToNext());
			}
		}

		/// <summary>
		/// Hide all and prepare for close window
		/// </summary>
		public override void Hide()
		{
			// Clear filter collection.
			if (this.RasterFiles.Count>0)
			{
				// Entries are unlinked without removal, because changing the table inside foreach
				// would throw. It is cleared afterwards.
				foreach (cFilterInfo oFilter in this.RasterFiles.Values)
					if (oFilter.RasterFile!=null)
						this.LinkFilterObject(oFilter.RasterFile, false, false);
				this.RasterFiles.Clear();
			}

			base.Hide ();
		}
		
		/// <summary>
		/// Resize the window
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if (this.Pane != null && this.Pane.FloatWindow != null)
				this.Pane.FloatWindow.Location = new System.Drawing.Point(2500, 2500);
			// A null argument only repositions the float window and skips the base handler.
			if (e!=null)
				base.OnSizeChanged(e);
		}

		/// <summary>
		/// Execute if show the window.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			this.OnSizeChanged(null);
			base.OnShown (e);
		}

		/// <summary>
		/// Called after the load of the extension.
		/// </summary>
		/// <returns>True if initialized, else false.</returns>
		public override bool Initialize(IMapApplication oApplication)
		{
			this.m_oApplication = oApplication;
			return base.Initialize (oApplication);
		}

		/// <summary>
		/// Called before unload the extension.
		/// </summary>
		public override void Terminate()
		{
			this.m_oApplication = null;
			base.Terminate ();
		}

		/// <summary>
		/// Attach to a window.
		/// </summary>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			// Cleared first, so an invalid window leaves the extension detached.
			this.m_oMapWND = null;
			if (oMapWnd==null || oMapWnd.Workspace==null)
				return;

			this.m_oMapWND = oMapWnd;
			// Objects added later are linked through OnNotifiedState. Non-raster objects are
			// ignored by LinkFilterObject.
			this.m_oMapWND.Workspace.OnNotifiedState += new c3dWorkspace.NotifyStateEventHandler(this.OnNotifiedState);

			// Iterate the images.
			foreach (c3dObject oRasterFile in this.m_oMapWND.Workspace.Objects)
				this.LinkFilterObject(oRasterFile, true, false);

			this.OnSizeChanged(null);
			base.AttachWindow (oMapWnd);
		}

		/// <summary>
		/// Dettach from a window.
		/// </summary>
		public override void DetachWindow()
		{
			if (this.m_oMapWND!=null && this.m_oMapWND.Workspace!=null)
			{
				this.m_oMapWND.Workspace.OnNotifiedState -= new c3dWorkspace.NotifyStateEventHandler(this.OnNotifiedState);
				this.m_oMapWND = null;
			}

			base.DetachWindow ();
		}

		#region Extension methods and fields
		
		/// <summary>
		/// Indicates the description of this extension.
		/// </summary>
		/// <returns>Description of this extension.</returns>
		public override string GetDescription()
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}

		/// <summary>
		/// Indicates the name of this extension.
		/// </summary>
		/// <returns>Name of this extension.</returns>
		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		/// Indicates the category name (full-path) of the extension.
		/// </summary>
		/// <returns>Category name of the extension.</returns>
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}

		/// <summary>
		/// Called for initialize to show de progress of the process.
		/// </summary>
		internal void PrepareProgressInterface(string sMessagePanel)
		{
			base.PrepareProgressInterface(this.m_oApplication, this.m_oMapWND, sMessagePanel);
		}

		/// <summary>
		/// Called for release the progress of the process.
		/// </summary>
		internal void ReleaseProgressInterface(string sMessagePanel)
		{
			base.ReleaseProgressInterface(this.m_oApplication, this.m_oMapWND, sMessagePanel);
		}

		/// <summary>
		/// Process the image for apply the filter selected.
		/// </summary>
		/// <param name="oRasterFile">The raster object.</param>
		/// <param name="bm">The bitmap of raster-object.</param>
		/// <param name="oExtent">The extent of the raster-object.</param>
		unsafe private void MyLoadedTexture(c3dObject oRasterFile, Bitmap bm, cExtent oExtent)
		{
			// Rasters with no filter entry are left as loaded.
			if (!this.RasterFiles.ContainsKey(oRasterFile.Guid))
				return;

			// Get filter information
			cFilterInfo oFilter = this.RasterFiles[oRasterFile.Guid] as cFilterInfo;

			// No process Filtering.
			if (!oFilter.NeedProcessFilter())
				return;

			this.PrepareProgressInterface(ResourceHelper.GetString("Palette.PromptWorking"));

			// Source-Image parameters
			bool bFilterRGB			= oFilter.InvertRGB;
			bool bFilterPLT			= (oFilter.PaletteComp.Length>0 && oFilter.PaletteFile.Length>0);
			bool bFilterPLTShadow	= (oFilter.PaletteComp.Length>0 && oFilter.Shadowing);
			bool bFilterTEX			= (oFilter.TextureFile.Length>0 && oFilter.TextureRGB == true && File.Exists(oFilter.TextureFile));

			// Texture parameters
			Bitmap bmTEX = null;
			BitmapData oBmpDataTEX = null;
			if (bFilterTEX)
			{
				bmTEX = BitmapHelper.FromFile(oFilter.TextureFile);
				oBmpDataTEX = bmTEX.LockBits(new Rectangle(Point.Empty,bmTEX.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				// A texture takes priority over the palette; the palette is only used when no
				// texture file applies.
				bFilterPLT = false;
			}

			// DTM parameters
			Bitmap bmDTM = bm;
			// Both bitmaps are locked as 32bppArgb, so every pixel is exactly 4 bytes, as the
			// pointer arithmetic assumes.
			BitmapData oBmpDataDTM = bmDTM.LockBits(new Rectangle(Point.Empty,bmDTM.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				int iDTM_Width	=  bmDTM.Width;
				int iDTM_Height	=  bmDTM.Height;
				int stride1		=  oBmpDataDTM.Stride;
				int stride2		=  (oBmpDataTEX==null ? 0 : oBmpDataTEX.Stride);

				// Init temporary data for filter
				byte	bTempPixel = 0;
				byte*	pDTM	= (byte*)(oBmpDataDTM.Scan0);
			    byte*	dtmBits = pDTM;
				int		iLight	= 0;
		
				// Process the filter by each pixel
				int iProgress = -1;
				int iLastProgress				= -1;
				float fTEX_WidthFactorDiviToDTM	= (bFilterTEX ? (float)bmTEX.Width /iDTM_Width : 1f);
				float fTEX_HeightFactorDiviToDTM= (bFilterTEX ? (float)bmTEX.Height/iDTM_Height: 1f);

				for (int y = 0; y < iDTM_Height; ++y)
				{
					// Notify progress
					if (iLastProgress != (iProgress = (int)((double)y*100/iDTM_Height)))
						this.m_oApplication.ProgressPanel.Value = (iLastProgress = iProgress);

					for (int x = 0; x < iDTM_Width; ++x)
					{
						// Invert RGB by pixel
						if (bFilterRGB)
						{
							// The swap is done first, so palette lookup and shading read the
							// swapped bytes.
							bTempPixel			= *(dtmBits+2);
							*(dtmBits+2)		= *(dtmBits+0);
							*(dtmBits+0)		= bTempPixel;
						}

						// Apply the Filter by Pixel
						if (bFilterPLTShadow)
						{
							// On the last column and row, the light from the previous pixel is
							// reused. iLight starts at 0, so an image one pixel wide or high ends
							// up black.
							if (x != iDTM_Width-1 && y != iDTM_Height-1)
								iLight = oFilter.ComputeLight(pDTM, stride1, x, y);
							// Light must be computed before this pixel is overwritten with a
							// colour, because ComputeLight reads heights from the same buffer. The
							// east and south neighbours are still untouched because they are
							// processed later. Shading changes only bytes 0 to 2, so the alpha
							// byte is kept.
							if (bFilterPLT)
								*(uint*)(dtmBits) = oFilter.ConvertToRGB(oFilter.GetDtmValue(dtmBits));
							else if (bFilterTEX)
								*(uint*)(dtmBits) = oFilter.ConvertToTEX((byte*)oBmpDataTEX.Scan0, stride2, x, y, fTEX_WidthFactorDiviToDTM, fTEX_HeightFactorDiviToDTM);
							*(dtmBits+0) = (byte)((*(dtmBits+0) * iLight) >> 8);
							*(dtmBits+1) = (byte)((*(dtmBits+1) * iLight) >> 8);
							*(dtmBits+2) = (byte)((*(dtmBits+2) * iLight) >> 8);
						}
						else if (bFilterPLT)
							*(uint*)(dtmBits) = oFilter.ConvertToRGB(oFilter.GetDtmValue(dtmBits));
						else if (bFilterTEX)
							*(uint*)(dtmBits) = oFilter.ConvertToTEX((byte*)oBmpDataTEX.Scan0, stride2, x, y, fTEX_WidthFactorDiviToDTM, fTEX_HeightFactorDiviToDTM);

						dtmBits += 4;
					}
					// Next line
					dtmBits = (byte*)(pDTM + (stride1*(y+1)));
				}
			}
			catch(Exception oError)
			{
                // Ignore the exception.
                string sMessage = oError.Message;
			}
			finally
			{
				bmDTM.UnlockBits(oBmpDataDTM);
				if (bmTEX!=null)
					bmTEX.UnlockBits(oBmpDataTEX);
			}
			this.ReleaseProgressInterface(ResourceHelper.GetString("Palette.PromptFinalized"));
		}

		private void OnLoadedTexture(c3dImageFile oImageFile, Bitmap bm, cExtent oExtent)
		{
			this.MyLoadedTexture(oImageFile, bm, oExtent);
		}

		private void OnLoadedTexture(c3dTerrain oTerrainFile, Bitmap bm, cExtent oExtent)
		{
			this.MyLoadedTexture(oTerrainFile, bm, oExtent);
		}

		/// <summary>
		/// Notified the window.
		/// </summary>
		/// <param name="eNotifyCode">Event code notification.</param>
		/// <param name="theOwner">Object that notify the event (if supported return Nothing).</param>
		/// <param name="theObject">Object that notified the event (if supported return Nothing).</param>
		/// <param name="theOutput">Information about the notification (if supported return Nothing).</param>
		/// <returns>If notifed, return a valid object.</returns>
		private bool OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
		{
			if (eNotifyCode == eNotifyCodes.ObjectAdded)
				this.LinkFilterObject(theObject as c3dObject, true, false);
			else if (eNotifyCode == eNotifyCodes.ObjectRemoved)
				this.LinkFilterObject(theObject as c3dObject, false, true);
			// Always returns false; the notification is only observed here.
			return false;
		}
        #endregion

        #region Property-Page methods and events

        /// <summary>
        /// Called to get the custom Property-Page.
        /// </summary>
        /// <param name="oObject"></param>
        /// <returns></returns>
        private IPropertyPage[] OnPreparingPropertyPages(c3dObject oObject)
        {
            // Check call
            if (this.RasterFiles == null || !this.RasterFiles.ContainsKey(oObject.Guid))
                return null;

            // Create new property-page.
            return new IPropertyPage[] { new cImageFilterPage(this, (cFilterInfo)this.RasterFiles[oObject.Guid]) };
        }

        #endregion 
    }// End class cImageFilter
}// End namespace LORVETEC.Controls.MapEngine.Extensions
