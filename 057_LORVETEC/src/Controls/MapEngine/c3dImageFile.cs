using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Summary description for c3dImageFile.
	/// </summary>
	[Serializable()]
	public class c3dImageFile : c3dObject
	{
		#region class _cRsrTransform
		/// <summary>
		///  Almacena la matriz de transformación de las coordenadas de la imagen (usadas para referenciar la imagen)
		///  a las coordenadas del mundo
		/// </summary>
		private class _cRsrTransform
		{
			/// <summary>
			/// Identity means the image has no world file and is drawn straight from its extent.
			/// </summary>
			public bool IsIdentity()
			{
				return this.Matrix.IsIdentity();
			}

			public void Identity()
			{
				this.Matrix.Identity();
			}

			/// <summary>
			/// Aplica la transformación para la representación de la imagen
			/// </summary>
			internal void ApplyTransform(IRenderer oRenderer, c3dImageFile oImageFile)
			{
				// World position of the image origin, which the renderer moves to before WldMatrix
				// is applied.
				tPoint3D oPointAux = this.Matrix.Transform(0,0,0);
				// Punto en coordenadas de mundo
				tPoint3D oPointWld = (tPoint3D)oImageFile.MyApplyTransform(oPointAux);
				oRenderer.Translate(oPointWld.x, oPointWld.y, oPointWld.z);
				oRenderer.MultMatrix(this.WldMatrix.Values);
			}

			internal void UpdateData()
			{
				// Traslada al Origen de las coordenadas de la iAgen
				tPoint3D oPointOffset = this.Matrix.Transform(0,0,0);
				// WldMatrix moves the image origin to zero, then applies the world file's scale
				// with the swapped terms.
				cMatrix44 oMatrixOffset = new cMatrix44();
				oMatrixOffset.Translate(-oPointOffset.x, -oPointOffset.y, -oPointOffset.z);
				// Aplicar las transformada de escalado del mundo
				cMatrix44 oMatrix = new cMatrix44(this.Matrix);
				// Transpose of Y position to placement image as rotated object
				double dAux = oMatrix.Values[1]; oMatrix.Values[1] = oMatrix.Values[4]; oMatrix.Values[4] = dAux;

				this.WldMatrix.Multiply( oMatrixOffset, oMatrix);
				// Image rows run downward while world y runs upward, so y is flipped.
				this.WldMatrix.Scale(1,-1,1); // Cambio del sentido de las coordenadas respecto a las del mundo
			}

			internal cMatrix44 Transform
			{
				get
				{
					return this.Matrix;
				}
				set
				{
					this.Matrix = value;
				}
			}

			/// <summary>
			/// Consideraremos exclusivamente lass 4 proyecciones imagen-mundo
			/// en horizontal y vertical
			/// </summary>
			public cMatrix44 Matrix = new cMatrix44();
			/// <summary>
			/// Corresponde con la proyección de imagen a coordenadas de mundo (GL)
			/// </summary>
			private cMatrix44 WldMatrix = new cMatrix44();
		} // class _cRsrTransform
		#endregion

		// Delegate para obtener los valores del renderizado en la
		// textura y algún valor desde la ventana
		public delegate void LoadedTextureEventHandler(c3dImageFile oOwnerFile, System.Drawing.Bitmap oTexture, cExtent oExtent);

    // Image transparency
    internal ITexture.cTransparency m_oTransparency = new ITexture.cTransparency();

		// Image Representation
    internal Bitmap m_oRsrImage;
    internal cTextures m_oTextures;
    public event LoadedTextureEventHandler OnLoadedTexture;

		// Image Transformation 
		private _cRsrTransform m_oRsrTransform = new _cRsrTransform();

    public c3dImageFile()
			:base()
		{
		}

		public c3dImageFile(c3dImageFile oObject)
      :base(oObject)
    {
    }

      
    #region Serialization Members
    public override void Serialize(c3dObject oObject)
    {
      base.Serialize(oObject);
      c3dImageFile oItem = (c3dImageFile)oObject;
      m_oTransparency.Copy(oItem.m_oTransparency);
    } 

    public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
    {
      base.Serialize(oXwriter, false);
      this.m_oTransparency.Serialize(oXwriter);
      oXwriter.WriteEndElement();
    } 
  
    public override void Serialize(XmlTextReader oXreader)
    {
      base.Serialize(oXreader);
      this.m_oTransparency.Serialize(oXreader);
    }
    #endregion

    #region Public Members
    public ITexture.cTransparency Transparency{
      get{
        return m_oTransparency;
      }
    }

    public Size ImageSize{
      get{
				if(this.m_oRsrImage != null)
					return this.m_oRsrImage.Size;
				if (this.m_oTextures != null) 
					return new Size(this.m_oTextures.ImageWidth, this.m_oTextures.ImageHeight);
				return Size.Empty;
      }
    }

    public cMatrix44 Transform{
		get{
			return this.m_oRsrTransform.Transform;
			}
		set{
			Size oImageSize = this.ImageSize;
			// Textures built while no transform was set are reprojected to pixel space, with y
			// from -height to 0, before the new matrix takes effect.
			bool bReproject = this.m_oRsrTransform.IsIdentity() && this.m_oTextures != null;
			if(bReproject)
				this.m_oTextures.Reproject(new cExtent(0,-oImageSize.Height, oImageSize.Width,0));
			this.m_oRsrTransform.Transform = value;
			this.m_oRsrTransform.UpdateData();
			// Reproject
			if(this.IsOpen())
			{
				// The extent becomes the image rectangle, 0,0 to width,height, mapped by the new
				// matrix and then into workspace space, so the workspace extent is refreshed.
				tPoint3D oPoint1 = tPoint3D.Empty;
				tPoint3D oPoint2 = new tPoint3D(oImageSize.Width, oImageSize.Height, 0);
				this.m_oExtent.Dummy3D();
				this.m_oExtent.Add( oPoint1);
				this.m_oExtent.Add( oPoint2);
				value.Transform(this.m_oExtent);
				this.MyApplyTransform( this.m_oExtent);
				this.m_oWorkspace.ResetObjectsExtent();
				}
			}
		}

    
		public override IPropertyPage[] GetPropertyPages()
    {
      IPropertyPage[] apPages = new IPropertyPage[2];
      apPages[0] = new c3dObjectPage(this);
			apPages[1] = new c3dTransparencyPage(this.m_oTransparency, this.m_oWorkspace);
			return cPropertySheet.ConcatPropertyPages( apPages, this.DoPreparingPropertyPages());
    }

		/// <summary>
		/// Prepara los datos 3D para sean representados
		/// </summary>
		protected override bool PrepareRenderer(IRenderer oRenderer, c3dCamera oCamera, int ixObject, ref bool pSkipAll)
		{
			if(!base.PrepareRenderer(oRenderer, oCamera, ixObject, ref pSkipAll))
				return false;
      // The bitmap is turned into textures once, at the first render. With a transform, textures
      // use pixel space and the matrix places them. The bitmap is then disposed, so from here on
      // IsOpen depends on m_oTextures.
      if(this.m_oTextures == null && this.m_oRsrImage != null){
        try{
          cExtent oExtent = this.m_oExtent;
          // Handlers get the bitmap and the world extent before it is turned into textures and
          // disposed.
          if(OnLoadedTexture != null)
            OnLoadedTexture( this, this.m_oRsrImage, oExtent);
					if(!this.m_oRsrTransform.IsIdentity())
						{
						Size oImageSize = this.ImageSize;
						oExtent = new cExtent(0,-oImageSize.Height, oImageSize.Width,0);
						}
          this.m_oTextures = oRenderer.CreateTextures( this.m_oRsrImage, 
                                                       oExtent, this.m_oTransparency, false);
          this.m_oRsrImage.Dispose();
          this.m_oRsrImage = null;
          System.GC.Collect();
          // Marks that this object now holds renderer resources.
          this.m_eInitFlags = this.m_eInitFlags | eObjectFlags.OwnsObjGL;
          }
        catch(OutOfMemoryException){
	    				MessageBox.Show(ResourceHelper.GetString("Application.PromptOutMemory"), "Info", MessageBoxButtons.OK, 
	    											MessageBoxIcon.Warning);
	    				System.GC.Collect();
	    				}
				}
			return true;
		}

		/// <summary>
		/// Render the object along with its metadata
		/// </summary>
    protected override void Render(  IRenderer oRenderer, c3dCamera oCamera,
                                     cExtent oFullExtent, int ixObject, ref bool pSkipAll)
    {
			// A transformed image is drawn whole inside its own pushed matrix; frustum culling is
			// used only in the identity case, where texture extents are in world space.
			bool bIdentity = this.m_oRsrTransform.IsIdentity();
			if(!bIdentity) 
				oRenderer.PushMatrix();

			if(this.m_oTextures != null){
        cFrustum oFrustum = oRenderer.m_oCamera.m_oFrustum;
				ITexture oTexture1 = null;
				if(!bIdentity)
					{
					this.m_oRsrTransform.ApplyTransform( oRenderer, this);
					foreach(ITexture oTexture in this.m_oTextures.pTextures)
						{
						// Only the first texture sets up the shared drawing state, and the last
						// texture drawn restores it once.
						oTexture.PushDrawingState( oTexture1 == null);
						oTexture.RenderObject( this, false);
						oTexture1 = oTexture;
						}
					}
				else{
					foreach(ITexture oTexture in this.m_oTextures.pTextures)
						{
						if(oFrustum.Overlaps(oTexture.Extent))
							{
							oTexture.PushDrawingState( oTexture1 == null);
							oTexture.RenderObject( this, false);
							oTexture1 = oTexture;
							}
						}
					}
        if(oTexture1 != null)
          oTexture1.PopsDrawingState( true);
        }

			if(!bIdentity) 
				oRenderer.PopsMatrix();
			}
	
		/// <summary>
		/// This virtual function will be overrided 
		/// in order to nd when the object will be rendered or not
		/// </summary>
		protected override bool CheckRenderingMode(IRenderer oRenderer, c3dCamera oCamera)
		{
			eRenderingPassModes eRenderMode = oRenderer.RenderMode;
			return (eRenderMode == eRenderingPassModes.All      ||
			        eRenderMode == eRenderingPassModes.Polygons2D || 
			        eRenderMode == eRenderingPassModes.Polygons3D ); // Projectar la imagen al terreno
		}

		public override bool Is3D()
		{
			return false;
		}

		protected override TreeNode GetTreeNode()
		{
			if(this.m_oTreeNode != null)
				return this.m_oTreeNode;
			this.m_oTreeNode = base.GetTreeNode();
			m_oTreeNode.ImageIndex = m_oTreeNode.SelectedImageIndex = cMapLegendCtrl.GetImageIndex("ImageFile"); 
			return m_oTreeNode;
		} // property TreeNode
		#endregion
		#region Load & unload source image members
		public override bool Open(string sSourceName, bool bReadOnly, c3dWorkspace oWorkspace)
    {
			// Returns true without reloading when the current source needs no reopening; otherwise
			// any earlier image is closed first.
			if(!this.NeedOpenSourceName(sSourceName, bReadOnly))
				return true;
      this.Close();
      if(!File.Exists(sSourceName))
        return false;
      try{
				this.m_oRsrImage = BitmapHelper.FromFile(sSourceName);
			  System.GC.Collect();
				if(this.Name.Length <= 0)
					this.Name = Path.GetFileNameWithoutExtension( sSourceName);
				// With no readable world file, the extent falls back to pixel size with its origin
				// at zero.
				if(!c3dImageFile.ReadGorgRsrFile( sSourceName, this,
								                         ref this.m_oExtent, 
																				 ref this.m_oRsrTransform))
					{
					this.m_oExtent.xHigh = this.m_oRsrImage.Width;
					this.m_oExtent.yHigh = this.m_oRsrImage.Height;
					}
			  this.m_oExtent.VerifyNoNull( 1, false); // Asegurar que no seran extensiones nulas
        this.ExecuteTransform(oWorkspace, this.m_oExtent, true);
        // Considerar la proyección del objeto sobre el terreno m_oExtent.zLow = m_oExtent.zHigh = Mdt proyectado en x,y
        this.ExecuteProjectsZ( this.m_oExtent);
				// Clears the terrain flags, so the terrain update runs again for the new image.
				this.m_eInitFlags &= ~eObjectFlags.UpdatedToTerrain;
				this.m_eInitFlags &= ~eObjectFlags.InitZoffExtent;
        return base.Open(sSourceName, bReadOnly, oWorkspace);
				}
			catch(OutOfMemoryException){
	    				MessageBox.Show(ResourceHelper.GetString("Application.PromptOutMemory"), "Info", MessageBoxButtons.OK, 
	    											MessageBoxIcon.Warning);
					return false;
					}
			catch(Exception E){
	    				IRenderer.TraceErrorFile("c3dImageFile::Open(); "+E.ToString());
					return false;
					}
		}

		public bool Open(Bitmap oBitmap, cExtent oExtent, bool bReadOnly, c3dWorkspace oWorkspace)
    {
			// Stands in for the source name because the bitmap has no file.
			string sSourceName = "__memory__";
      this.Close();
      try{
				// The bitmap is taken as is and is disposed once textures are built or when the
				// image closes.
				this.m_oRsrImage = oBitmap;
				if(this.Name.Length <= 0)
					this.Name = "ImageStream";
				if(oExtent == null || oExtent.IsDummy())
          {
					this.m_oExtent.xHigh = this.m_oRsrImage.Width;
					this.m_oExtent.yHigh = this.m_oRsrImage.Height;
					}
				else
					this.m_oExtent.Copy( oExtent);
			  this.m_oExtent.VerifyNoNull( 1, false); // Asegurar que no seran extensiones nulas
        this.ExecuteTransform(oWorkspace, this.m_oExtent, true);
        // Considerar la proyección del objeto sobre el terreno m_oExtent.zLow = m_oExtent.zHigh = Mdt proyectado en x,y
        this.ExecuteProjectsZ( this.m_oExtent);
				// Al no realizar la actualización de la extensión y la proyección -- será necesario volver a renderizar
				this.m_eInitFlags &= ~eObjectFlags.UpdatedToTerrain;
				this.m_eInitFlags &= ~eObjectFlags.InitZoffExtent;
        return base.Open(sSourceName, bReadOnly, oWorkspace);
				}
			catch(OutOfMemoryException){
	    				MessageBox.Show(ResourceHelper.GetString("Application.PromptOutMemory"), "Info", MessageBoxButtons.OK, 
	    											MessageBoxIcon.Warning);
					return false;
					}
			catch(Exception E){
	    				IRenderer.TraceErrorFile("c3dImageFile::Open(); "+E.ToString());
					return false;
					}
			}

		public bool Open(Stream oMstream, cExtent oExtent, bool bReadOnly, c3dWorkspace oWorkspace)
		  {
			// The bitmap comes from the stream; the stream is not disposed here.
			Bitmap oBitmap = BitmapHelper.FromStream( oMstream);
			return this.Open( oBitmap, oExtent, bReadOnly, oWorkspace);
			}

		public bool Open(byte[] pImage, cExtent oExtent, bool bReadOnly, c3dWorkspace oWorkspace)
		  {
			MemoryStream oMem = new MemoryStream(pImage);
			bool bRes = this.Open( (Stream)oMem, oExtent, bReadOnly, oWorkspace);
			oMem = null;
			return bRes;
			}

    protected override bool CloseSourceName()
    {
		  // Returns false when nothing is loaded, so the base close runs only for an open image.
		  if(this.IsOpen())
			  {
			  if(this.m_oTextures != null)
				  {
				  this.m_oTextures.Dispose();
				  this.m_oTextures = null;
				  }
        if(this.m_oRsrImage != null)
          {
          this.m_oRsrImage.Dispose();
          this.m_oRsrImage = null;
          }
			  // Si se usaran ficheros de transformación, reiniciar aquí la matriz de transform**
			  this.m_oRsrTransform.Identity(); 
			  // Metadata initialization
				this.m_eInitFlags = this.m_eInitFlags & ~eObjectFlags.InitMetadata;
				System.GC.Collect();
			  return base.CloseSourceName();
			  }
		  return false;
		  }
	
	public override bool IsOpen()
	  {
		return (this.m_oRsrImage != null || this.m_oTextures != null);
	  }
	
	public override bool InitExtent()
	  {
    // An object with a source name but no loaded bitmap is opened here to get its extent;
    // otherwise the result depends on the InitExtent flag.
    if(this.m_oRsrImage == null && this.m_sSourceName.Length > 0){ // Objeto global
      if(this.Open( this.m_sSourceName, this.m_bReadOnly, this.m_oWorkspace))
        return base.InitExtent();
      }
		// Este calculo también se realiza en la apertura de la imagen
    return ((this.m_eInitFlags & eObjectFlags.InitExtent) != 0);
	  }
	#endregion

	#region File operations
	/// <summary>
	/// Write read Image files ... This method implies to write the image format file
	/// </summary>
  public static bool SaveGorgRsrFile(string sSourceName, int iImageSizeX, int iImageSizeY, cExtent oExtent)
    {
		string sTransformFile;
		// The world file type follows the image type: .tfw for TIFF, .bpw for BMP, and .jgw for
		// anything else.
		string sExtension = System.IO.Path.GetExtension(sSourceName).ToLower();
		// For the following extensions, write the extension file
		if(sExtension == ".tiff" || sExtension == ".tif" )
			sTransformFile = System.IO.Path.ChangeExtension( sSourceName, "tfw");
		else if(sExtension == ".bmp")
			sTransformFile = System.IO.Path.ChangeExtension( sSourceName, "bpw");
		else
			sTransformFile = System.IO.Path.ChangeExtension( sSourceName, "jgw");
		try{
			using(TextWriter oWriter = new StreamWriter ( sTransformFile, false, System.Text.Encoding.ASCII)){
        // Pixel size; y is negative because rows go downward. Example: an extent of 0..100 by
        // 0..50 on a 200 by 100 image gives 0.5 and -0.5.
        double dScaleX = (oExtent.xHigh-oExtent.xLow)/iImageSizeX;
        double dScaleY = -(oExtent.yHigh-oExtent.yLow)/iImageSizeY;
				oWriter.WriteLine( String.Format(ClassHelper.EngCultureInfo, "{0:##0.000000}", dScaleX));
				oWriter.WriteLine("0");
				oWriter.WriteLine("0");
				oWriter.WriteLine( String.Format(ClassHelper.EngCultureInfo, "{0:##0.000000}", dScaleY));
				// World files locate the centre of the top-left pixel, so half a pixel is added:
				// 0.25 for x and 49.75 for y in the example above.
				oWriter.WriteLine( String.Format(ClassHelper.EngCultureInfo, "{0:##0.000000}", 0.5*dScaleX+oExtent.xLow));
				oWriter.WriteLine( String.Format(ClassHelper.EngCultureInfo, "{0:##0.000000}", 0.5*dScaleY+oExtent.yHigh));
				oWriter.Close();
				}
			return true;
			}
		catch(Exception E){
			System.Diagnostics.Debug.WriteLine(E.Message);
			return false;
			}
    }

		public static bool SaveGorgRsrFile(string sSourceName, Size oImageSize, cExtent oExtent)
		{
			return c3dImageFile.SaveGorgRsrFile( sSourceName, 
				oImageSize.Width, oImageSize.Height, oExtent);
		}

	public static bool ReadGorgRsrFile(string sSourceName, Size oImageSize,
						                           ref cExtent pExtent, ref cMatrix44 pMatrix)
    {
		if(pExtent == null ||  pMatrix == null)
			return false;
		// The extent and matrix are reset before reading, so a missing or unreadable world file
		// leaves them reset with a false result.
		pExtent.Init();
		pMatrix.Identity();
		cMatrix44 oTransFile = cMatrix44.ReadTransformFile(sSourceName);
		if(oTransFile == null)
			return false;
		pMatrix.Copy(oTransFile);
		// Obtención de la extensión de la imagen
		tPoint3D oPoint1 = tPoint3D.Empty;
		tPoint3D oPoint2 = new tPoint3D(oImageSize.Width, oImageSize.Height, 0);
		pExtent.Dummy3D();
		pExtent.Add( oPoint1);
		pExtent.Add( oPoint2);
		// The extent becomes the image rectangle mapped into world coordinates by the world file.
		pMatrix.Transform(pExtent);
		return true;
		}

	private static bool ReadGorgRsrFile(string sSourceName, c3dImageFile oImageFile,
		                                  ref cExtent pExtent, ref _cRsrTransform pMtxTransform)
		{
		if(ReadGorgRsrFile( sSourceName, oImageFile.ImageSize, ref pExtent, ref pMtxTransform.Matrix))
			{
			// WldMatrix is rebuilt only when a world file is read.
			pMtxTransform.UpdateData();
			return true;
			}
		return false;
		}

	/// <summary>
	/// Forma de la imagen en coordenadas de un fichero de imagen
	/// </summary>
	public static bool ReadGorgRsrFile(string sSourceName, Size oImageSize, ref cExtent pExtent)
    {
		cMatrix44 oMtxTransform = new cMatrix44();
		return c3dImageFile.ReadGorgRsrFile( sSourceName, oImageSize, ref pExtent, ref oMtxTransform);
    }
	#endregion
	} // class c3dImageFile : c3dObject
}// namespace
