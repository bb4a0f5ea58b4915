using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;

using LORVETEC.Graphics;
using LORVETEC.Graphics.Win32;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Catalog;
using LORVETEC.Controls.MapEngine.Renderer;

namespace LORVETEC.Controls.MapEngine {
	[Serializable()] public class c3dCamera {
		
		//DECLARACION DE UN TIPO DELEGADO PARA FUNCIONES DE CALLBACK
		internal delegate void ChangedForced2D( bool bForced2D );
		
		
		// La posicion de la camara en coordenadas de mundo
		internal tPoint3D	m_oEyePos	= new tPoint3D(0, 0, 260);	
		// El punto al que mira la camara en coordenadas de mundo
		internal tPoint3D	m_oLookAtPos = tPoint3D.Empty; 
		// Vector up de la camara en coordenadas de mundo
		internal tPoint3D	m_oUpVector = tPoint3D.AxisY; 
		// Distancia del plano de seleccion de objetos al plano de referencia
		internal float		m_fNear = 2.0f;
		// Distancia del plano de seleccion de objetos al plano de referencia
		internal float		m_fFar = 500.0f;
		// Angulo de apertura vertical de la camara
		internal float		m_fFovY	= (float)Math2.ToRadians( 45 );
		// Si se enfoca la camara en 2D ( bUse2DView )
		internal bool		m_bForced2D = false;
		// Area de la ventana de la camara
		internal Size		m_oViewport = Size.Empty;	


		// Frustum
		internal cFrustum	m_oFrustum = new cFrustum();		
		// PosiciOn actual de la camara 
		internal c3dCameraPos	m_oLastCameraPos;

		internal float		MaxDepthRender	= 100000;
		internal double		MaxLkMinReducer	= 0;
		internal double		MinLkTerrDistance = 500.0;
		public float VerticalExag = 1;

		internal int      m_eIsPanning		 = 0;
		internal bool     m_bIsFlying		 = false;
		internal int      m_iBackColor		 = 0xFFFFFF;
		internal double[] m_pModelviewInvMatrix = new double[16];
		internal eObjectFlags m_eInitFlags	 = eObjectFlags.InitGorgExtent;
		internal _cFtViewState   m_oFtViewState     = new _cFtViewState();
		internal bool            m_bExtentChanged   = false;

		//DECLARACION DEL CALLBACK PARA CAMBIO DE VISTA 2D/3D
		private ChangedForced2D	m_pOnChangedForced2D = null;
		internal event ChangedForced2D OnChangedForced2D { 
			add    { m_pOnChangedForced2D += value; } 
			remove { m_pOnChangedForced2D -= value; }
		}
		public c3dCamera()
		{
			m_oLastCameraPos = new c3dCameraPos( this );
		}
		public virtual void Serialize( XmlTextWriter oXwriter, tPoint3D oOrgWorld ) {
			
			oXwriter.WriteStartElement( "Camera" );
				// Serializacion de FovY y 2D
				oXwriter.WriteAttributeString ( "FovY"	     , Math2.ToDegrees( m_fFovY  ).ToString(ClassHelper.EngCultureInfo) );
				oXwriter.WriteAttributeString ( "Forced2D"   , m_bForced2D.ToString() );	
				oXwriter.WriteAttributeString ( "QualityRender", ((int)LORVETEC.Controls.MapEngine.Renderer.IRenderer.QualityRenderer).ToString() );
				oXwriter.WriteAttributeString ( "VerticalExag" , VerticalExag.ToString(ClassHelper.EngCultureInfo) );
				oXwriter.WriteAttributeString ( "BackColor" , m_iBackColor.ToString() );
				// Serializacion de vectores
				if ( ( m_eInitFlags & eObjectFlags.InitGorgExtent ) != 0 ) {
					m_oEyePos.Serialize	  ( oXwriter,	"EyePos" );
					m_oLookAtPos.Serialize( oXwriter, "LookAtPos" );
					m_oUpVector.Serialize ( oXwriter,	"UpVector" );
				}  else {	
					tPoint3D oEyePos, oLookAtPos;
					// Example: with a stored eye of (10,0,260) and an origin of (1000,2000,0), the
					// file gets (1010,2000,260).
					oEyePos    = m_oEyePos	  + oOrgWorld;
					oLookAtPos = m_oLookAtPos + oOrgWorld;
					oEyePos.Serialize   ( oXwriter,	"EyePos" );
					oLookAtPos.Serialize( oXwriter, "LookAtPos" );
					m_oUpVector.Serialize ( oXwriter,	"UpVector" );
				}
			oXwriter.WriteEndElement();
			
		}
		public virtual void Serialize( XmlTextReader oXreader ) {

			// Serializacion de FovY
			CultureInfo oOldCi = null;
			// A comma in FovY marks a file written with a comma decimal separator, so the shared
			// culture is swapped to es-es while parsing and restored in the finally block, even if
			// a conversion throws.
			if( oXreader.GetAttribute( "FovY" ).IndexOf( ',' ) != -1 ) {
				oOldCi = ClassHelper.EngCultureInfo;
				ClassHelper.EngCultureInfo = new CultureInfo( "es-es" );
			} 

			try  {
				// FovY is stored in degrees and kept in radians, so this converts back on load.
				m_fFovY			   = (float)Math2.ToRadians( Convert.ToDouble(oXreader.GetAttribute ( "FovY" ), ClassHelper.EngCultureInfo) );
				Forced2D		   = Convert.ToBoolean( oXreader.GetAttribute ( "Forced2D" ) );
				VerticalExag		   = Convert.ToSingle ( oXreader.GetAttribute ( "VerticalExag" ), ClassHelper.EngCultureInfo );
				m_iBackColor		   = Convert.ToInt32 ( oXreader.GetAttribute ( "BackColor" ));

				// A zero or negative exaggeration is replaced by 1 so heights are never flattened
				// or inverted.
				if (VerticalExag <= 0) 
				{
					VerticalExag = 1.0f;
				}
				
				IRenderer.QualityRenderer = (eQualityRenderers)Convert.ToInt32 ( oXreader.GetAttribute ( "QualityRender" ) );
				// Reads child elements until the closing Camera element; unknown child names are
				// skipped without error.
				while( oXreader.Read () != false && oXreader.NodeType != XmlNodeType.EndElement ) {
					// Serializacion de vectores
					if		( string.Compare ( oXreader.LocalName, "EyePos",   true ) == 0 ) m_oEyePos.Serialize   ( oXreader );
					else if ( string.Compare ( oXreader.LocalName, "LookAtPos",true ) == 0 ) m_oLookAtPos.Serialize( oXreader );
					else if ( string.Compare ( oXreader.LocalName, "UpVector", true ) == 0 ) m_oUpVector.Serialize ( oXreader );
				}

			} 
			finally { 
				if( oOldCi != null ) ClassHelper.EngCultureInfo = oOldCi;
			}; 
		}

		/// <summary>
		/// Only acts while a pan is in progress; state 2 asks for a full refresh when the pan ends,
		/// and the assigned value is ignored.
		/// </summary>
		public bool RefreshAtPanningFinalized { set {
			if( m_eIsPanning > 0 ) m_eIsPanning = 2; // Pedir confirmacion refleshAll
		}}

		public bool IsPanning { get {
			return m_eIsPanning > 0;
		}}

		public bool IsFlying { get { return m_bIsFlying; }}

		public Size Viewport { get { return m_oViewport;}}

		public float NearClippingPlane { get { return m_fNear; }	}

		public float FarClippingPlane {	get { return m_fFar; }	}

		/// <summary>
		/// The callback fires only on a real change, so assigning the same value raises nothing.
		/// </summary>
		public bool Forced2D { set {
				bool bForcedChanged = ( m_bForced2D != value );
				m_bForced2D = value;
				if( bForcedChanged && m_pOnChangedForced2D != null ) m_pOnChangedForced2D( m_bForced2D );
			} 
			get { return m_bForced2D;	}			
		}

		/// <summary>
		/// The source viewport is taken only when it is set, so an empty source keeps this camera's
		/// current size.
		/// </summary>
		public void Copy( c3dCamera oSrcCamera ) {

			// Copia de la posicion
			m_oLookAtPos			 = oSrcCamera.m_oLookAtPos;
			m_oEyePos				 = oSrcCamera.m_oEyePos;
			m_oUpVector				 = oSrcCamera.m_oUpVector;											
			
			MaxDepthRender			 = oSrcCamera.MaxDepthRender;			
			MaxLkMinReducer			 = oSrcCamera.MaxLkMinReducer;
			MinLkTerrDistance		 = oSrcCamera.MinLkTerrDistance;
			VerticalExag		 = oSrcCamera.VerticalExag;
			m_iBackColor			 = oSrcCamera.m_iBackColor;
			
			// Cambios de extension del planeta
			m_bExtentChanged = true;
			
			// Copia de anclaje al mundo
			m_eInitFlags			 = oSrcCamera.m_eInitFlags;

			// Copia de 2D
			Forced2D				 = oSrcCamera.m_bForced2D;
			m_fFovY					 = oSrcCamera.m_fFovY;
			if( oSrcCamera.m_oViewport != Size.Empty ) m_oViewport   = oSrcCamera.m_oViewport;
		}

		internal void Copy( c3dCameraPos oSrcCameraPos ) {

			// Copia de la posicion
			m_oLookAtPos			 = oSrcCameraPos.LookAtPos;
			m_oEyePos				 = oSrcCameraPos.EyePos;
			m_oUpVector				 = oSrcCameraPos.UpVector;
			
			// Cambios de extension del planeta
			m_bExtentChanged = true;

			// Copia de la viewport
			if( oSrcCameraPos.Viewport != Size.Empty ) m_oViewport  = oSrcCameraPos.Viewport;
		}

		/// <summary>
		/// Converts absolute eye and look-at positions into coordinates relative to oOrgWorld
		/// exactly once; clearing the flag keeps a second call from subtracting the origin again.
		/// </summary>
		internal void InitializeGorg( tPoint3D oOrgWorld ) {

			// Se actualiza basado a las corrdenadas de la DLL
			if( ( m_eInitFlags & eObjectFlags.InitGorgExtent ) != 0 ) {
				m_oLookAtPos.x -= oOrgWorld.x;
				m_oLookAtPos.y -= oOrgWorld.y;
				m_oLookAtPos.z -= oOrgWorld.z;
				m_oEyePos.x	   -= oOrgWorld.x;
				m_oEyePos.y	   -= oOrgWorld.y;		
				m_oEyePos.z	   -= oOrgWorld.z;
				// Se borra la flag
				m_eInitFlags &= ~eObjectFlags.InitGorgExtent;
			}
		}

		/// <summary>
		/// True once the positions are relative to the world origin, meaning InitializeGorg has
		/// already run.
		/// </summary>
		internal bool IsGorgLoaded() { 
			return ( m_eInitFlags & eObjectFlags.InitGorgExtent ) == 0;
		}


		//////////////////////////////////////////////////////////////////////////
		// Name:		FitExtent
		// Description:	Ajusta la camara para enfocar el extent
		//////////////////////////////////////////////////////////////////////////
		public void FitExtent( cExtent oExtent ){
			FitExtent ( oExtent, null );
		}
		/// <summary>
		/// Places the look-at near the extent center and backs the eye off along the current look
		/// direction far enough that all eight corners of the bounding box fit in the frustum,
		/// keeping the present pitch and yaw.
		/// </summary>
		internal void FitExtent( cExtent oExtent2, cExtent oFullExtent ){

			// Se asegura que no haya ninguna coordenada NaN en el extent
			cExtent oExtent = new cExtent( oExtent2 );
			oExtent.VerifyNoNull3D( 0.02, true );

			// Se enfoca en 2D
			if( m_bForced2D ) 
				oExtent = new cExtent( oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh );

			// Talla del viewport
			int iViewportWidth  = m_oViewport.Width;
			int iViewportHeight = m_oViewport.Height;
			// A zero height falls back to an aspect of 1 so the division below cannot produce
			// infinity.
			float fAspectRatio = iViewportHeight != 0 ? ((float)iViewportWidth)/((float)iViewportHeight) : 1;

			// Inicializa planos
			_tBoundingPlane pPosX, pNegX, pNegZ;
			_tBoundingPlane pPosXneg, pPosXpos, pPosZneg;
			// _tBoundingPlane is a struct, so every variable gets its own zeroed copy here.
			pPosX = pNegX = pNegZ = pPosXneg = pPosXpos = pPosZneg = new _tBoundingPlane();

			double dDepth, dDepthX, dDepthZ;

			// Para hallar el centro de la imagen en pantalla, se coge, de los 4 planos (izquierda, derecha ...),
			// el más lejano (el de mayor profundidad)
			double dMinForDepthX = Math.Tan( 0.5*m_fFovY );

			// Calcular la boundin box y su centroide
			cExtent	oBoundExtent = oExtent.CenterAt();
		
			// Guardamos el centro para ajustarlo más adelante a tal vez el centro de al BB
			tPoint3D oExtCenter = oExtent.GetCenterPoint();

			// Angulo respecto al centroide
			tPoint3D oLookAzimut= new tPoint3D( 0, 0, 0 );
			// Compensacion de Yaw
			double dYaw   = 0;
			double dPitch = 0;
			double dRoll  = 0;
			GetRotationAboutLookAt( ref dPitch, ref dRoll, ref dYaw );
			dPitch = Math2.ToRadians( dPitch );
			dYaw   = Math2.ToRadians( dYaw   );
			dRoll  = Math2.ToRadians( dRoll  );

			// Rotates the box corners into the camera frame so depth can be measured along the
			// local y axis.
			cMatrix44 oRotation = new cMatrix44();
			oRotation.Init ( 0, 0, 0, 1, 1, 1, -dPitch, dYaw, dRoll, 0, 0, 0 );

			tPoint3D[] pvBoundPts = oBoundExtent.GetBoundPoints();
			for( int i = 0; i < 8; i++ ) {
				
				pvBoundPts[i] = oRotation.Transform( pvBoundPts[i] );

				// Depth del plano en X y en Z
				dDepthX = Math.Abs( pvBoundPts[i].x )/ dMinForDepthX/ fAspectRatio - pvBoundPts[i].y;
				dDepthZ = Math.Abs( pvBoundPts[i].z )/ dMinForDepthX - pvBoundPts[i].y;

				// Los dos planos coinciden con algún vertice del BBox
				if( pvBoundPts[i].y < 0 ) {
					if( Math.Abs( pvBoundPts[i].x ) > Math.Abs( pNegX.vec.x ) ||
						( Math.Abs( pvBoundPts[i].x ) == pNegX.vec.x &&
						  Math.Abs( pvBoundPts[i].y ) > Math.Abs( pNegX.vec.z ) ) ) {
						pNegX.vec.x = Math.Abs( pvBoundPts[i].x ); 
						pNegX.vec.z = Math.Abs( pvBoundPts[i].y ); 
					}
					if( Math.Abs( pvBoundPts[i].z ) > Math.Abs( pNegX.vec.y ) || 
						( Math.Abs( pvBoundPts[i].z ) == Math.Abs( pNegX.vec.y ) &&
						  Math.Abs( pvBoundPts[i].y ) > Math.Abs( pNegX.w ) ) ) {
						pNegX.vec.y = Math.Abs( pvBoundPts[i].z ); 
						pNegX.w     = Math.Abs( pvBoundPts[i].y ); 
					}
					// For corners behind the center, the smallest non-zero depth is kept; a value
					// of zero is treated as not yet set.
					if( dDepthX < pNegX.Depth || pNegX.Depth == 0 ) pNegX.Depth = dDepthX;
					if( dDepthZ < pNegX.Depth || pNegX.Depth == 0 ) pNegX.Depth = dDepthZ;
				} 
				else {
					if( Math.Abs( pvBoundPts[i].x ) > Math.Abs( pPosX.vec.x ) ||
						( Math.Abs( pvBoundPts[i].x ) == pPosX.vec.x &&
						  Math.Abs( pvBoundPts[i].y ) < Math.Abs( pPosX.vec.z ) ) ) {
						pPosX.vec.x = pvBoundPts[i].x;
						pPosX.vec.z = pvBoundPts[i].y;
					}
					if( Math.Abs( pvBoundPts[i].z ) > Math.Abs( pPosX.vec.y ) ||
						( Math.Abs( pvBoundPts[i].z ) == Math.Abs( pPosX.vec.y ) &&
						  Math.Abs( pvBoundPts[i].y ) < Math.Abs( pPosX.w))) {
						pPosX.vec.y = pvBoundPts[i].z; 
						pPosX.w		= pvBoundPts[i].y; 
					}
					if( dDepthX > pPosX.Depth ) pPosX.Depth = dDepthX;
					if( dDepthZ > pPosX.Depth ) pPosX.Depth = dDepthZ;
				}

				// El plano no coincide con algún vertice del BBox
				if( pvBoundPts[i].x > 0 && dDepthX > pPosZneg.Depth ) { 
					pPosZneg.Depth  = dDepthX; 
					pPosZneg.vec.x  = pvBoundPts[i].x;
					pPosZneg.w      = pvBoundPts[i].y;
				}
				if( pvBoundPts[i].x <= 0 && dDepthX > pNegZ.Depth ) { 
					pNegZ.Depth	    = dDepthX; 
					pNegZ.vec.x	    = pvBoundPts[i].x;
					pNegZ.w			= pvBoundPts[i].y;
				}
				if( pvBoundPts[i].z > 0 && dDepthZ > pPosXpos.Depth ) {
					pPosXpos.Depth  = dDepthZ;
					pPosXpos.vec.x  = pvBoundPts[i].x;
					pPosXpos.w	    = pvBoundPts[i].y;
				}
				if( pvBoundPts[i].z <= 0 && dDepthZ > pPosXneg.Depth ) {
					pPosXneg.Depth  = dDepthZ;
					pPosXneg.vec.x  = pvBoundPts[i].x;
					pPosXneg.w	    = pvBoundPts[i].y;
				}
			}

			// Calcular el angulo de observacion
			cMatrix44 oInvRotation = new cMatrix44();
			double dFarStart, dFarMax;

			// When opposite sides need the same depth the box is symmetric in view and the look-at
			// stays on the extent center; otherwise an offset shifts it toward the side that needs
			// more room.
			if( pPosZneg.Depth == pNegZ.Depth && pPosXneg.Depth == pPosXpos.Depth ) {
				dFarStart = pPosZneg.Depth;
				dFarMax   = pPosXneg.Depth;	
				oLookAzimut.DoEmpty();
			} else {
				dFarStart = ( pPosZneg.Depth + pNegZ.Depth ) * 0.5;
				dFarMax   = ( pPosXneg.Depth + pPosXpos.Depth ) * 0.5;
				if( dFarStart > dFarMax ) {
					// The ratio is only used when the denominator is at least 1e-5, to avoid
					// dividing by zero.
					double scale  = pPosXneg.Depth >= 0.00001 ? Math.Sqrt( pPosXpos.Depth/ pPosXneg.Depth) : 1;
					double offPos = dMinForDepthX * dFarStart  - dMinForDepthX * pPosXpos.Depth;
					double offNeg = dMinForDepthX * dFarStart  - dMinForDepthX * pPosXneg.Depth;
					oLookAzimut.x = ( dMinForDepthX * fAspectRatio ) * pPosZneg.Depth - ( dMinForDepthX * fAspectRatio ) * dFarStart;
					oLookAzimut.z = ( offNeg - offPos * scale ) * 0.5;
				} else {
					double scale  = pPosZneg.Depth >= 0.00001 ? Math.Sqrt( pNegZ.Depth / pPosZneg.Depth ) : 1;
					double offPos = dMinForDepthX * fAspectRatio * dFarMax - dMinForDepthX * fAspectRatio * pPosZneg.Depth;
					double offNeg = dMinForDepthX * fAspectRatio * dFarMax - dMinForDepthX * fAspectRatio * pNegZ.Depth;
					oLookAzimut.z = dMinForDepthX * pPosXpos.Depth - dMinForDepthX * dFarMax;
					oLookAzimut.x = ( offNeg - offPos * scale ) * 0.5;
				}
			}
			// The offset was found in the rotated frame, so it is turned back into world axes
			// before being added to the center.
			oInvRotation.InitInverse( 0, 0, 0, 1, 1, 1, -dPitch, dYaw, dRoll, 0, 0, 0 );
			oLookAzimut = oInvRotation.Transform( oLookAzimut );

			// Se toma el máximo de depth justo, para que se tome la mayor distancia, así se verá mejor 
			// la pendiente
			dDepth = dFarStart > dFarMax ? dFarStart : dFarMax;

			tPoint3D oDirection	= GetLookDirection();  
			// Se reposiciona el LookAt al centro del extent
			m_oLookAtPos.x = oExtCenter.x + oLookAzimut.x;
			m_oLookAtPos.y = oExtCenter.y + oLookAzimut.y;
			m_oLookAtPos.z = oExtCenter.z + oLookAzimut.z;
			// Se reposiciona el EyePos, colocándolo detrás del lookAt, en dirección contraria a la que este está mirando
			m_oEyePos.x = m_oLookAtPos.x - oDirection.x * dDepth;
			m_oEyePos.y = m_oLookAtPos.y - oDirection.y * dDepth;
			m_oEyePos.z = m_oLookAtPos.z - oDirection.z * dDepth;
			m_bExtentChanged = true;

		}

		/// <summary>
		/// Must run after each render setup: it refreshes the frustum, the inverse modelview and
		/// the scale state, and flags m_bExtentChanged when the pose differs from the last saved
		/// one.
		/// </summary>
		internal void ResetFrustumView( double[] pModelviewMatrix, double[] pProjectionMatrix, int iViewportWidth, int iViewportHeight ) {
			
			// Se especifica el viewport para mantener su aspect ratio
			m_oViewport.Width  = iViewportWidth;
			m_oViewport.Height = iViewportHeight;

			// Se actualiza la extension del frustum para mantener consistencia
			// entre el aspect ratio de la pantalla y el del Frustum
			m_oFrustum.UpdateExtent( pModelviewMatrix, pProjectionMatrix );

			// Calcula la inversa de la matriz Modelview
			cMatrix44.Inverse( pModelviewMatrix, m_pModelviewInvMatrix );

			// Se actualizan las opciones para 2D,  y render
			m_oFtViewState.ResetView( this, iViewportWidth, iViewportHeight );

			m_bExtentChanged = m_oLastCameraPos != this;

			// Se copia la posicion de la camara actual
			m_oLastCameraPos.Copy( this );
		}

		//FUNCIONES DE CAMARA AWP-VIEWPART
		public tPoint3D FitLookDirection( double dx, double dy ) {
			// Esquinas fustrum (9,10,11,12) en pantalla ( 0=izq,inf;1=der,inf;2=izq,sup;3=der,sup )
			tPoint3D[] fCorners = m_oFrustum.m_oBdPoints;
			tPoint3D	   oDir = default(tPoint3D);
			oDir.x = (1-dx)*dy*fCorners[0].x + dx*dy*fCorners[1].x + (1-dx)*(1-dy)*fCorners[2].x + dx*(1-dy)*fCorners[3].x;
			oDir.y = (1-dx)*dy*fCorners[0].y + dx*dy*fCorners[1].y + (1-dx)*(1-dy)*fCorners[2].y + dx*(1-dy)*fCorners[3].y;
			oDir.z = (1-dx)*dy*fCorners[0].z + dx*dy*fCorners[1].z + (1-dx)*(1-dy)*fCorners[2].z + dx*(1-dy)*fCorners[3].z;
			oDir.x -= m_oEyePos.x;
			oDir.y -= m_oEyePos.y;
			oDir.z -= m_oEyePos.z;
			oDir.Normalize();
			return oDir;
		}

		////////////////////////////////////////////////////////////////////////////////////
		// GetLookDirection()
		// Nos dice cual es la dirección en la que está mirando la cámara
		/// <summary>Returns normalized LookDirection.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public tPoint3D GetLookDirection() {					
			return ( m_oLookAtPos - m_oEyePos ).Normalized();
		}

		////////////////////////////////////////////////////
		// GetCamera3Axis
		// Obtiene los 3 ejes de representacion de la 
		// camara
		////////////////////////////////////////////////////
		public double[] GetCamera3Axis() {
			double[] dRet = new double[9];
			tPoint3D	dirVector, rigthVector, upVector;			
			// Direccion de la camara
			dirVector.x = m_oLookAtPos.x - m_oEyePos.x;
			dirVector.y = m_oLookAtPos.y - m_oEyePos.y;
			dirVector.z = m_oLookAtPos.z - m_oEyePos.z;
			dirVector.Normalize();
			// vector de rotacion y up
			upVector.x = m_oUpVector.x;
			upVector.y = m_oUpVector.y;
			upVector.z = m_oUpVector.z;
			upVector.Normalize();
			// Cross products rebuild an orthogonal frame, so a stored up vector that is not
			// perpendicular to the view direction is corrected here. Array layout: 0-2 direction,
			// 3-5 right, 6-8 up.
			rigthVector = dirVector^upVector;
			upVector	= rigthVector^dirVector;
			dRet[0] = dirVector.x;
			dRet[1] = dirVector.y;
			dRet[2] = dirVector.z;
			dRet[3] = rigthVector.x;
			dRet[4] = rigthVector.y;
			dRet[5] = rigthVector.z;
			dRet[6] = upVector.x;
			dRet[7] = upVector.y;
			dRet[8] = upVector.z;
			return dRet;
		}

		////////////////////////////////////////////////////////////////////////////////////
		// GetRotationAboutLookAt()
		/// <summary>Returns device independent pitch, roll and yaw.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public void GetRotationAboutLookAt( ref double pPitch, ref double pRoll, ref double pYaw ) {

			double dDeltX	 = m_oEyePos.x - m_oLookAtPos.x;
			double dDeltY	 = m_oEyePos.y - m_oLookAtPos.y;
			double dDeltZ	 = m_oEyePos.z - m_oLookAtPos.z;
			double dRadius	 = Math.Sqrt ( dDeltX * dDeltX + dDeltY * dDeltY + dDeltZ * dDeltZ );
						
			double dPitch;
			double dRoll = 0;

			//Tierra al revés.
			if( m_oUpVector.z >= 0)
				dPitch = Math2.ToDegrees( Math.Asin( -dDeltZ / dRadius ) );
			else
				dPitch = 180 - Math2.ToDegrees( Math.Asin( -dDeltZ / dRadius ) ); 

			double dYaw;			
			// Looking straight up or down makes the horizontal direction vanish, so yaw is taken
			// from the up vector instead.
			if( dPitch == 90 ) {				
				dYaw = Math2.ToDegrees( Math.Atan2 (-m_oUpVector.x, -m_oUpVector.y) );					
			} else if( dPitch == -90 ) {
				dYaw = Math2.ToDegrees( Math.Atan2 ( m_oUpVector.x, m_oUpVector.y ) );
			} else if( dPitch < 90 ) {
				dYaw = Math2.ToDegrees( Math.Atan2 ( -dDeltX, -dDeltY ) );
			} else {
				dYaw = Math2.ToDegrees( Math.Atan2 ( dDeltX, dDeltY ) );
			}

			pPitch = dPitch;
			pRoll  = dRoll;
			pYaw   = dYaw;
		}
		#region Propiedades de la camara
		////////////////////////////////////////////////////////////////////////////////////
		// GetEyePos()
		/// <summary>Returns camera position.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public tPoint3D GetEyePos() {					
			return new tPoint3D( m_oEyePos ); 
		}
		////////////////////////////////////////////////////////////////////////////////////
		// SetEyePos()
		// Nos dice cuál la posición del observador (de la cámara) en coordenadas del mundo
		/// <summary>Camera position in absolute world coordinates.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public void SetEyePos ( double x, double y, double z ) {
			m_oEyePos.x = x;
			m_oEyePos.y = y;
			m_oEyePos.z = z;
		}
		public void SetEyePos ( tPoint3D pt ) {
			m_oEyePos.x = pt.x;
			m_oEyePos.y = pt.y;
			m_oEyePos.z = pt.z;
		}

		////////////////////////////////////////////////////////////////////////////////////
		// GetLookAtPos()
		/// <summary>Returns camera focus position.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public tPoint3D GetLookAtPos() {
			return new tPoint3D( m_oLookAtPos );
		}
		////////////////////////////////////////////////////////////////////////////////////
		// SetLookAtPos()
		// Nos dice cuál es el punto al que se mira desde la cámara en coordenadas del mundo
		/// <summary>Camera focus position in absolute world coordinates.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public void SetLookAtPos ( double x, double y, double z ) {
			m_oLookAtPos.x = x;
			m_oLookAtPos.y = y;
			m_oLookAtPos.z = z;				
		}
		public void SetLookAtPos ( tPoint3D vector ) {
			m_oLookAtPos.x = vector.x;
			m_oLookAtPos.y = vector.y;
			m_oLookAtPos.z = vector.z;
		}
		////////////////////////////////////////////////////////////////////////////////////
		// IsLookAtAs2D()
		// Nos dice si esta mirando de frente desde la parte superior
		/// <summary>Returns true if camera is looking at front from top.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public bool IsLookAtAs2D() {
			bool b2D = Forced2D;
			if( !b2D ) {
				// Counts as 2D when the reversed view direction is within 5 degrees of +Z, so
				// looking straight down.
				double dAngle = Math.Abs ( tPoint3D.GetAngle ( tPoint3D.AxisZ, GetLookDirection().Negative(), false ) )*Math2._180overPI;
				if( Math.Abs ( dAngle ) < 5 || Math.Abs ( dAngle-360) < 5 ) b2D = true;
			}
			return b2D;
		}
		////////////////////////////////////////////////////////////////////////////////////
		// GetUpVector()
		/// <summary>Returns camera up vector.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public tPoint3D GetUpVector() {
			return new tPoint3D( m_oUpVector );
		}
		////////////////////////////////////////////////////////////////////////////////////
		// SetUpVector()
		// Nos dice si el vector que apunta a donde queda el norte (la orientacion del globo)
		/// <summary>Camera up vector in world absolute coordinates.</summary>
		////////////////////////////////////////////////////////////////////////////////////
		public void SetUpVector( double x, double y, double z ) {				
			m_oUpVector.x = x;
			m_oUpVector.y = y;
			m_oUpVector.z = z;
		}
		public void SetUpVector( tPoint3D vector ) {
			m_oUpVector.x = vector.x;
			m_oUpVector.y = vector.y;
			m_oUpVector.z = vector.z;
		}
		#endregion Camara Position (setters and getters)
		#region Funciones basicas de movimiento de camara
		public void Translate ( double side, double up, double dir ) {
			double[] dAxis = GetCamera3Axis();
			tPoint3D v3Trans = new tPoint3D	(
				dAxis[3]*side + dAxis[6]*up + dAxis[0]*dir,
				dAxis[4]*side + dAxis[7]*up + dAxis[1]*dir,
				dAxis[5]*side + dAxis[8]*up + dAxis[2]*dir
			);
			m_oEyePos.x += v3Trans.x;
			m_oEyePos.y += v3Trans.y;
			m_oEyePos.z += v3Trans.z;
			m_oLookAtPos.x += v3Trans.x;
			m_oLookAtPos.y += v3Trans.y;
			m_oLookAtPos.z += v3Trans.z;
		}

		//traslacion en el sistema de referencia del globo
		public void TranslateGlb ( double dx, double dy, double dz ) {			
			m_oEyePos.x += dx;
			m_oEyePos.y += dy;
			m_oEyePos.z += dz;			
			m_oLookAtPos.x += dx;
			m_oLookAtPos.y += dy;
			m_oLookAtPos.z += dz;
		}

		//////////////////////////////////////////////////////////////////
		/// <summary>Moves camera in direction along Z axis.<br></br>
		/// Moves eye and lookAt in the same way. This way yaw, pitch or roll don't change.</summary>
		//////////////////////////////////////////////////////////////////		
		public void TranslateFitZ ( double side, double up, double dir ) {
			double[] dAxis = GetCamera3Axis();
			tPoint3D v3Trans = new tPoint3D	(
				dAxis[3]*side + dAxis[6]*up + dAxis[0]*dir,
				dAxis[4]*side + dAxis[7]*up + dAxis[1]*dir,
				dAxis[5]*side + dAxis[8]*up + dAxis[2]*dir
			);
			// Only x and y move, so height and all angles stay the same.
			m_oLookAtPos.x += v3Trans.x;
			m_oLookAtPos.y += v3Trans.y;
			m_oEyePos.x  += v3Trans.x;
			m_oEyePos.y  += v3Trans.y;
		}

		//////////////////////////////////////////////////////////////////
		/// <summary>Rotates camera around X axis (changes Pitch).<br></br>
		/// Only moves LookAt.</summary>
		//////////////////////////////////////////////////////////////////		
		public void RotateX ( double angle ) {
			double[] dAxis = GetCamera3Axis();
			tPoint3D v3Rot;
			// The look-at is placed at a fixed distance of 20000 from the eye after rotating, so
			// the previous eye-to-target distance is not kept.
			double	dCosAngle = Math.Cos(angle)*20000,
				dSinAngle = Math.Sin(angle)*20000;
			m_oLookAtPos.x = m_oEyePos.x + ( dCosAngle*dAxis[0] + dSinAngle*dAxis[6] );
			m_oLookAtPos.y = m_oEyePos.y + ( dCosAngle*dAxis[1] + dSinAngle*dAxis[7] );
			m_oLookAtPos.z = m_oEyePos.z + ( dCosAngle*dAxis[2] + dSinAngle*dAxis[8] );						
			v3Rot.x = -dSinAngle*dAxis[0] + dCosAngle*dAxis[6];
			v3Rot.y = -dSinAngle*dAxis[1] + dCosAngle*dAxis[7];
			v3Rot.z = -dSinAngle*dAxis[2] + dCosAngle*dAxis[8];
			v3Rot.Normalize();
			m_oUpVector.x = v3Rot.x;
			m_oUpVector.y = v3Rot.y;
			m_oUpVector.z = v3Rot.z;
		}

		//////////////////////////////////////////////////////////////////
		/// <summary>Rotates camera around Y axis (changes Roll).<br></br>
		/// Only changes rotatin for the up vector of the camera.</summary>
		//////////////////////////////////////////////////////////////////		
		public void RotateY ( double angle ) {
			double[] dAxis = GetCamera3Axis();
			tPoint3D v3Rot;
			double	dCosAngle = Math.Cos(angle)*20000,
				dSinAngle = Math.Sin(angle)*20000;
			// The scale by 20000 cancels out once the vector is normalized.
			v3Rot.x = -dSinAngle*dAxis[3] + dCosAngle*dAxis[6];
			v3Rot.y = -dSinAngle*dAxis[4] + dCosAngle*dAxis[7];
			v3Rot.z = -dSinAngle*dAxis[5] + dCosAngle*dAxis[8];
			v3Rot.Normalize();
			m_oUpVector.x = v3Rot.x;
			m_oUpVector.y = v3Rot.y;
			m_oUpVector.z = v3Rot.z;
		}

		//////////////////////////////////////////////////////////////////
		/// <summary>Rotates camera around Z axis (changes Yaw).<br></br>
		/// Moves LookAt around EyePos.</summary>
		//////////////////////////////////////////////////////////////////		
		public void RotateZ ( double angle ) {
			double[] dAxis = GetCamera3Axis();
			double	dCosAngle = Math.Cos(angle)*20000,
				dSinAngle = Math.Sin(angle)*20000;
			m_oLookAtPos.x = m_oEyePos.x + ( dCosAngle*dAxis[0] + dSinAngle*dAxis[3] );
			m_oLookAtPos.y = m_oEyePos.y + ( dCosAngle*dAxis[1] + dSinAngle*dAxis[4] );
			m_oLookAtPos.z = m_oEyePos.z + ( dCosAngle*dAxis[2] + dSinAngle*dAxis[5] );			
		}

		//////////////////////////////////////////////////////////////////
		/// <summary>Rotates camera around Z axis (changes Yaw).<br></br>
		/// Rotates around Z globe axis.<br></br>
		/// Moves both EyePos and LookAt.<br></br>
		/// Usefull for Fly Mode.</summary>
		//////////////////////////////////////////////////////////////////		
		public void RotateGlbZ( double angle ) {						
			double	dCosAngle = Math.Cos( -angle ),
					dSinAngle = Math.Sin( -angle );			
			
			// Rotamos el eye
			tPoint3D centerPos = new tPoint3D( m_oEyePos + GetLookDirection() );
			tPoint3D upVector  = new tPoint3D( m_oUpVector.x, m_oUpVector.y, 0 );
			// Vector up
			m_oUpVector.x = upVector.x*dCosAngle - upVector.y*dSinAngle;
			m_oUpVector.y = upVector.y*dCosAngle + upVector.x*dSinAngle;
			// Eye POs
			upVector.x = m_oEyePos.x - centerPos.x;
			upVector.y = m_oEyePos.y - centerPos.y;
			m_oEyePos.x = centerPos.x + ( upVector.x*dCosAngle - upVector.y*dSinAngle );
			m_oEyePos.y = centerPos.y + ( upVector.y*dCosAngle + upVector.x*dSinAngle );

			// Rotamos el look
			upVector   = centerPos - m_oEyePos;
			upVector.Normalize();
			// The new look-at lies 20000 units away in xy, and its z is kept.
			m_oLookAtPos.x = m_oEyePos.x + upVector.x*20000;
			m_oLookAtPos.y = m_oEyePos.y + upVector.y*20000;
		}
		#endregion
		
		#region Structures and subClasses

		internal struct _tBoundingPlane {
			// Coordenada y,x ó z,y del punto mas alejado del plano
			public tPoint3D	vec; 
			// Coordenada z u x del punto mas alejado del plano
			public double w;     
			// Eje de profundidad
			public double Depth;  

			public void Init() { vec.x = vec.y = vec.z = 0; w = Depth = 0; }
		}
		
		internal class _cFtViewState {
			// Metrica de sistema: altura del area cliente a pantalla completa
			private const int SM_CYFULLSCREEN = 17;

			public double FactorSc2Dto3D;
			private tPoint3D m_oEyePos;
			private tPoint3D m_oLkDirection;
			public void ResetView( c3dCamera oCamera, int iViewportWidth, int iViewportHeight ) {

				// Se halla el factor a aplicar al Depth que nos indicará a que escala estamos mirando
				double  fRes = Win32.GetSystemMetrics( SM_CYFULLSCREEN ) / ( iViewportHeight * 0.245 );

				// Factor de escalado (en Depth) para dibujar en Scale2D
				FactorSc2Dto3D = Math.Tan( (double)oCamera.m_fFovY ) * fRes;
				// Se guardan la posicion de la camara y su direccion de vista
				m_oEyePos      = oCamera.m_oEyePos;
				m_oLkDirection = oCamera.GetLookDirection();
			}

			/// <summary>
			/// Estimates the map scale from the depth of the point of the extent nearest to the
			/// eye, projected on the look direction; when GetMinDistancePoint returns true the
			/// depth stays at 2.
			/// </summary>
			public int GetViewScale2D( cExtent oExtent ) {
				tPoint3D poPoint;
				double  dDepth = 2.0;
				
				if( !oExtent.GetMinDistancePoint( m_oEyePos, out poPoint ) ) {
					poPoint -= m_oEyePos;
					dDepth = Math.Abs( ( poPoint.x * m_oLkDirection.x + poPoint.y * m_oLkDirection.y + poPoint.z * m_oLkDirection.z ) );
				}
				return (int)( FactorSc2Dto3D * dDepth );
			}

			/// <summary>
			/// Chooses the feature view for the current scale, or -1 when none fits; returns
			/// whether the chosen view is enabled.
			/// </summary>
			public bool UpdateFeatureView ( cMapFeature oFeature, cExtent oExtent ) {
				int iIndexView;
				int iScaleView = GetViewScale2D( oExtent );
				cMapFeatureView oMapView;
				if( ( oMapView = oFeature.GetFeatureView( iScaleView, false, out iIndexView ) ) != null ) {
					oFeature.Views.CurrentIndexView = iIndexView;
					return oMapView.GetEnabled();
				} else {
					oFeature.Views.CurrentIndexView = -1;
					return false;
				}
			}

			public bool UpdateFeatureViews ( Hashtable oFeatures, cExtent oExtent ) {
				bool bRet = false;
				// A null or empty table counts as success.
				if( oFeatures == null || oFeatures.Count == 0 ) return true;
				int iIndexView;
				int iScaleView = GetViewScale2D( oExtent );
				cMapFeatureView oMapView;
				foreach( cMapFeature oFeature in oFeatures.Values ) {
					if( ( oMapView = oFeature.GetFeatureView( iScaleView, false, out iIndexView ) ) != null	) {
						oFeature.Views.CurrentIndexView = iIndexView;
						// True if at least one selected view is enabled.
						bRet |= oMapView.GetEnabled();
					} else oFeature.Views.CurrentIndexView = -1;
				}
				return bRet;
			}
		}

		#endregion
		
	}
}
