/*
 * Wraps the Win32 OpenGL context and extension layer for the map renderer and supplies
 * immediate-mode helpers that draw boxes, extruded walls, geometry, meshes and bitmaps.
 * ReadCapabilities must run while a context is current: it classifies the vendor, reads driver
 * limits and loads extension entry points into static delegates, which the rest of the code tests
 * against null. CreateContext and DeleteContext keep a table of buffered contexts, share lists
 * among contexts of the same group, and dispose fonts and buffered textures when the last context
 * of a kind goes away. The static flag m_bIsBitmapRC picks which font set and which
 * deferred-deletion queue the calls act on. Queued list and texture deletions run only while some
 * context is current.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

using System.Collections;

using Bindings.Graphics.OpenGL;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL
{
	/// <summary>
	/// All fields and methods are static, so capability flags, delegates, the context table and the
	/// deletion queues are shared by every renderer in the process.
	/// </summary>
	internal class Gx
	{
		#region .NET UnmanagedCode Security Interface

		[DllImport("opengl32.dll", CallingConvention=Gx.CALLING_CONVENTION) , System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void glTexCoordPointer(int size, int dataType, int stride, [In] float[] pointer);

		[DllImport("opengl32.dll", CallingConvention=Gx.CALLING_CONVENTION), System.Security.SuppressUnmanagedCodeSecurity]
		public static extern void glNormalPointer(int dataType, int stride, [In] float[] pointer);

		/// <summary>
		/// Takes a pointer to three consecutive doubles (x, y, z), so callers need an unsafe block
		/// and a fixed or stack pointer.
		/// </summary>
		[DllImport("opengl32.dll", CallingConvention=Gx.CALLING_CONVENTION) , System.Security.SuppressUnmanagedCodeSecurity]
		public static unsafe extern void glVertex3dv([In] void* coordinates);

		/// <summary>
		/// Same as glVertex3dv but reads only two doubles, x and y.
		/// </summary>
		[DllImport("opengl32.dll", CallingConvention=Gx.CALLING_CONVENTION) , System.Security.SuppressUnmanagedCodeSecurity]
		public static unsafe extern void glVertex2dv([In] void* coordinates);

		[DllImport("opengl32.dll", CallingConvention=Gx.CALLING_CONVENTION) , System.Security.SuppressUnmanagedCodeSecurity]
		public static unsafe extern void glNormal3dv([In] void* coordinates);

		/// <summary>
		/// Hardware-shadow helpers from a native helper library. Each returns an int status; the
		/// public wrappers below turn it into bool, some testing for nonzero and others for a
		/// positive value.
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=Gx.CALLING_CONVENTION), System.Security.SuppressUnmanagedCodeSecurity]
		private static extern int GLUSupportsHwShadow();

		[DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=Gx.CALLING_CONVENTION), System.Security.SuppressUnmanagedCodeSecurity]
		private static extern int GLUInitHwShadow(int eTextureType, int bClientActiveTexture, int bAmbientShadowIsAvailable, float fAmbientShadowIntensity);

		[DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=Gx.CALLING_CONVENTION), System.Security.SuppressUnmanagedCodeSecurity]
		private static extern int GLUFreeHwShadow();

		/// <summary>
		/// pShadowSize is written by the native side, and the managed wrapper copies it into its
		/// out parameter.
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=Gx.CALLING_CONVENTION), System.Security.SuppressUnmanagedCodeSecurity]
		private static extern int GLUPushDrawingStateHwShadow(int iViewportWD, int iViewportHG, ref int pShadowSize);

		[DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=Gx.CALLING_CONVENTION), System.Security.SuppressUnmanagedCodeSecurity]
		private static extern int GLUPopsDrawingStateHwShadow(int iShadowSize);

		[DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=Gx.CALLING_CONVENTION), System.Security.SuppressUnmanagedCodeSecurity]
		private static extern int GLUBindHwShadow(int bBindDepthTexture);

		#endregion

		#region OpenGL Static Constants

		// OpenGL extensions
		public const int GL_PIXEL_PACK_BUFFER_ARB				= 0x88EB;
		public const int GL_PIXEL_UNPACK_BUFFER_ARB				= 0x88EC;
		public const int GL_PIXEL_PACK_BUFFER_BINDING_ARB		= 0x88ED;
		public const int GL_PIXEL_UNPACK_BUFFER_BINDING_ARB		= 0x88EF;

		#endregion

		#region OpenGL Attributes

		private const string GLN_NATIVE_LIBRARY = "opengl32.dll";
		private const string GLU_NATIVE_LIBRARY = "glu32.dll";
		/// <summary>
		/// Used by every DllImport in this class; StdCall matches the WINAPI convention of the
		/// opengl32 exports.
		/// </summary>
		private const CallingConvention CALLING_CONVENTION = CallingConvention.StdCall;

		/// <summary>
		/// True while capabilities still need reading. ReadCapabilities returns false at once when
		/// this is false and clears it after a full read; ResetCapabilities and a kind switch in
		/// glBitmapRC set it again.
		/// </summary>
		public static bool m_bGetCapabilities = true;
		
		/// <summary>
		/// Extension flags filled in by ReadCapabilities; they stay false until the first
		/// successful read with a current context.
		/// </summary>
		public static bool m_bTextureObjectEXT;
		public static bool m_bVertexArrayEXT;
		public static bool m_bRangeElementsEXT;
		public static bool m_bTextureEdgeClampEXT;

		/// <summary>
		/// m_bSupportHwAmbientARB can only become true when m_bSupportHwShadowsARB is true, because
		/// ambient support is tested only after the helper reports shadow support.
		/// </summary>
		public static bool m_bSupportHwShadowsARB;
		public static bool m_bSupportHwAmbientARB;

		public static bool m_bPixelBufferObjectARB;
		public static bool m_bVertexBufferObjectARB;
		public static bool m_bCgProgramSupported;

		/// <summary>
		/// Driver limits copied from glGet queries in ReadCapabilities; m_iTextureUnits is forced
		/// to 0 when GL_ARB_multitexture is not listed.
		/// </summary>
		public static int m_iMaxTextureSize;
		public static int m_iAccumBits;
		public static int m_iAlphaBits;
		public static int m_iZDepthBits;
		public static int m_iStencilBits;
		public static int m_iTextureUnits;
		/// <summary>
		/// Point and line size ranges hold the [min, max] pair returned by the GL range queries.
		/// </summary>
		public static float m_fPointMinRange;
		public static float m_fPointMaxRange;
		public static float m_fPointGranularity;
		public static float m_fLineMinRange;
		public static float m_fLineMaxRange;
		public static float m_fLineGranularity;

		#endregion

		#region OpenGL Extensions

		/// <summary>
		/// Extension entry points stay null until ReadCapabilities finds their extension and loads
		/// them, and most are set back to null when it is absent, so callers test for null before
		/// invoking one.
		/// </summary>
		public static Gl.glBindTextureEXT glBindTextureEXT = null;
		public static Gl.glDeleteTexturesEXT01 glDeleteTexturesEXT = null;
		public static Gl.glGenTexturesEXT01 glGenTexturesEXT = null;

		public static Gl.glActiveTextureARB glActiveTextureARB = null;
		public static Gl.glMultiTexCoord2fARB glMultiTexCoord2fARB = null;
		public static Gl.glClientActiveTextureARB glClientActiveTextureARB = null;

		public static Gl.glDrawArraysEXT glDrawArraysEXT = null;
		public static Gl.glNormalPointerEXT02 glNormalPointerEXT = null;
		public static Gl.glTexCoordPointerEXT02 glTexCoordPointerEXT = null;
		public static Gl.glVertexPointerEXT02 glVertexPointerEXT = null;

		/// <summary>
		/// The _ptr delegates bind the same driver entry points as the three above under a second
		/// delegate type, so callers can choose between the two managed signatures.
		/// </summary>
		public static Gl.glNormalPointerEXT10 glNormalPointerEXT_ptr = null;
		public static Gl.glTexCoordPointerEXT10 glTexCoordPointerEXT_ptr = null;
		public static Gl.glVertexPointerEXT10 glVertexPointerEXT_ptr = null;

		public static Gl.glDrawRangeElementsEXT01 glDrawRangeElementsEXT = null;
		public static Gl.glDrawRangeElementsEXT glDrawRangeElementsEXT_ptr = null;

		/// <summary>
		/// glBufferDataARB is bound under four delegate types (_ptr, _int, _ushort, _float) that
		/// all reach the one driver function; the same holds for the paired sub-data, delete and
		/// gen delegates.
		/// </summary>
		public static Gl.glBindBufferARB02 glBindBufferARB = null;
		public static Gl.glBufferDataARB04 glBufferDataARB_ptr = null;
		public static Gl.glBufferDataARB03 glBufferDataARB_int = null;
		public static Gl.glBufferDataARB09 glBufferDataARB_ushort = null;
		public static Gl.glBufferDataARB02 glBufferDataARB_float = null;
		public static Gl.glBufferSubDataARB04 glBufferSubDataARB_ptr = null;
		public static Gl.glBufferSubDataARB02 glBufferSubDataARB = null;
		public static Gl.glDeleteBuffersARB04 glDeleteBuffersARB = null;
		public static Gl.glDeleteBuffersARB05 glDeleteBuffersARB_ptr = null;
		public static Gl.glGenBuffersARB04 glGenBuffersARB = null;
		public static Gl.glGenBuffersARB05 glGenBuffersARB_ptr = null;
		public static Gl.glMapBufferARB glMapBufferARB = null;
		public static Gl.glUnmapBufferARB glUnmapBufferARB = null;
		public static Gl.glGetBufferParameterivARB01 glGetBufferParameterivARB = null;

		/// <summary>
		/// Loaded lazily by CreateContext through a temporary context rather than by
		/// ReadCapabilities; once set it is kept for all later context creations.
		/// </summary>
		public static Wgl.wglChoosePixelFormatARB01 glChoosePixelFormatARB = null;

		#endregion

		//Ver que tipo de tarjeta es: 3 generación

		#region Hardware generations

		public static int HardwareGeneration 
		{
			// Ranks the card from flags set by ReadCapabilities: 1 without texture objects, 2 with
			// texture objects but no vertex-program extension, 3 with both. Before the first read
			// both flags are false, so it reports 1.
			get
			{
				if(!m_bTextureObjectEXT)
					return 1; // Segunda o inferior
				if(!m_bCgProgramSupported)
					return 2; // Tercera sin Cg
				return 3; // Tercera con Cg
			}
		}

		public static bool InitHwShadow(int eTextureType, float fAmbientShadowIntensity)
		{
			// The second native argument is 1 only when ReadCapabilities classed the vendor as
			// eHardwareVendors.ATI; the third passes whether GL_ARB_shadow_ambient was found.
			return (GLUInitHwShadow(eTextureType, (IRenderer.HardwareVendor==eHardwareVendors.ATI) ? 1:0, (m_bSupportHwAmbientARB ? 1:0), fAmbientShadowIntensity)!=0);
		}

		public static bool FreeHwShadow()
		{
			return (GLUFreeHwShadow()!=0);
		}

		public static bool PushDrawingStateHwShadow(c3dCamera oCamera, out int pShadowSize)
		{
			int lShadowSize=0;
			// The native call fills lShadowSize by reference; it is copied to the out parameter
			// whatever the result, so check the return value before using it.
			int iRes = GLUPushDrawingStateHwShadow(oCamera.m_oViewport.Width, oCamera.m_oViewport.Height, 
													ref lShadowSize);
			pShadowSize= lShadowSize;
			return (iRes>0);
		}
		
		public static bool PopsDrawingStateHwShadow(c3dCamera oCamera)
		{
			// The size handed to the native pop is the smaller viewport side; an 800 x 600
			// viewport gives 600.
			int m_iShadowSize = (oCamera.m_oViewport.Width < oCamera.m_oViewport.Height)
									? oCamera.m_oViewport.Width : oCamera.m_oViewport.Height;
			int iRes = GLUPopsDrawingStateHwShadow(m_iShadowSize);
			return (iRes>0);
		}

		public static bool BindHwShadow(bool bBindDepthTexture)
		{
			// The flag is passed as 1 or 0, and any positive result counts as success.
			int iRes = GLUBindHwShadow((bBindDepthTexture) ? 1:0);
			return (iRes>0);
		}

		#endregion

		#region OpenGL General Methods

		internal static void TraceError()
		{
		}

		public static string GetError()
		{
			// GL calls need a current context, so without one a fixed message is returned instead
			// of null.
			if(Wgl.wglGetCurrentContext()==IntPtr.Zero)
				return "Llamada a GL sin hRC asignado!";

			string sError = string.Empty;
			// glGetError returns and clears one pending flag per call, so the loop drains them
			// all; two pending errors give two gluErrorString texts, each followed by ';'.
			for(int iError = Gl.glGetError(); iError!=0; iError = Gl.glGetError())
				sError += Glu.gluErrorString(iError) + ";";
			
			// Null means no error was pending; an empty string is never returned.
			return (sError.Length > 0) ? sError : null;
		}

		public static string[] GetErrors()
		{
			string sError = GetError();
			// Splitting on both ';' and ' ' breaks multiword messages into single words and leaves
			// an empty last element from the trailing ';'; for example "invalid enum;" becomes
			// "invalid", "enum" and "".
			return (null != sError) ? sError.Split(new char[2]{';', ' '}) : null;
		}

		public static string[] GetExtensions()
		{
			// GL_EXTENSIONS is one space-separated string; repeated or trailing spaces give empty
			// entries, which IsExtensionSupported skips.
			string sExtensions = Gl.glGetString(Constants.GL_EXTENSIONS);
			return sExtensions.Split(new char[1] {' '});
		}

		public static bool IsExtensionSupported(string sExtensionName)
		{
			// The extension string is fetched and split again on every call. Matching is
			// whole-token and case-insensitive, so GL_NV_vertex_program does not match
			// GL_NV_vertex_program2.
			string[] exts = GetExtensions();
			for(int i=0,iL=exts.GetLength(0); i<iL; i++)
				if(exts[i].Length > 0)
					if(string.Compare(exts[i], sExtensionName, true)==0)
						return true;
			return false;
		}

		#region OpenGL High Level Shading Language (GLSL)

		public static bool SupportsGLSL
		{
			// Depends only on whether the program delegate in Gpu.cGlProgram is non-null;
			// ReadCapabilities calls Gpu.cGlProgram.ReadCapabilities with the same context.
			get { return (null != Gpu.cGlProgram.glCreateProgramObjectARB); }
		}

		#endregion

		#region OpenGL capabilities

		public static bool ReadCapabilities()
		{
			// Returns false without querying once capabilities have been read, so a refresh needs
			// ResetCapabilities or a kind switch through glBitmapRC first.
			if (!m_bGetCapabilities)
				return false;

			// Every glGet below needs a current context. Without one nothing is read and
			// m_bGetCapabilities stays true, so a later call can retry.
			if (Wgl.wglGetCurrentContext()==IntPtr.Zero)
				return false;
			
			string gl_versions = Gl.glGetString(Constants.GL_VERSION);
			string gl_vendors = Gl.glGetString(Constants.GL_VENDOR);

			// Vendors are matched by substring on the upper-cased string, and the order matters: a
			// vendor string ending in CORPORATION contains ATI inside that word, so every other
			// vendor test has to come before the ATI test.
			if (gl_vendors.Length >=9 && gl_vendors.ToUpper().IndexOf("MICROSOFT")!=-1)
				IRenderer.HardwareVendor = eHardwareVendors.Generic;
			else if (gl_vendors.Length >=6 && gl_vendors.ToUpper().IndexOf("MATROX")!=-1)
				IRenderer.HardwareVendor = eHardwareVendors.Matrox;
			else if (gl_vendors.Length >=5 && gl_vendors.ToUpper().IndexOf("INTEL")!=-1)
				IRenderer.HardwareVendor = eHardwareVendors.Intel;
			else if (gl_vendors.Length >=6 && gl_vendors.ToUpper().IndexOf("NVIDIA")!=-1)
				IRenderer.HardwareVendor = eHardwareVendors.nVIDIA;
			else if (gl_vendors.Length >=3 && gl_vendors.ToUpper().IndexOf("ATI")!=-1)
				IRenderer.HardwareVendor = eHardwareVendors.ATI;
			else
				IRenderer.HardwareVendor = eHardwareVendors.Unknown;

			// fBuffer receives the two-element [min, max] results of the range queries and is
			// reused, first for lines, then for points.
			float [] fBuffer=new float[2];
			Gl.glGetIntegerv(Constants.GL_MAX_TEXTURE_SIZE, out m_iMaxTextureSize);
			Gl.glGetFloatv(Constants.GL_LINE_WIDTH_GRANULARITY, out m_fLineGranularity);
			Gl.glGetFloatv(Constants.GL_LINE_WIDTH_RANGE, fBuffer);
			m_fLineMinRange = fBuffer[0];
			m_fLineMaxRange = fBuffer[1];
			Gl.glGetFloatv(Constants.GL_POINT_SIZE_GRANULARITY, out m_fPointGranularity);
			Gl.glGetFloatv(Constants.GL_POINT_SIZE_RANGE, fBuffer);
			m_fPointMinRange = fBuffer[0];
			m_fPointMaxRange = fBuffer[1];
			Gl.glGetIntegerv(Constants.GL_ACCUM_RED_BITS, out m_iAccumBits);
			Gl.glGetIntegerv(Constants.GL_ALPHA_BITS, out m_iAlphaBits);
			Gl.glGetIntegerv(Constants.GL_DEPTH_BITS, out m_iZDepthBits);
			Gl.glGetIntegerv(Constants.GL_STENCIL_BITS, out m_iStencilBits);

			// Texture-object entry points load only when GL_EXT_texture_object is listed;
			// _cGCItemTEX later prefers glDeleteTexturesEXT whenever it is loaded.
			m_bTextureObjectEXT = IsExtensionSupported("GL_EXT_texture_object");
			if(m_bTextureObjectEXT)
			{
				glBindTextureEXT = (Gl.glBindTextureEXT) Gl.GetAddress("glBindTextureEXT", typeof(Gl.glBindTextureEXT));
				glDeleteTexturesEXT = (Gl.glDeleteTexturesEXT01) Gl.GetAddress("glDeleteTexturesEXT", typeof(Gl.glDeleteTexturesEXT01));
				glGenTexturesEXT = (Gl.glGenTexturesEXT01) Gl.GetAddress("glGenTexturesEXT", typeof(Gl.glGenTexturesEXT01));
			}
			else
			{
				glBindTextureEXT = null;
				glDeleteTexturesEXT = null;
				glGenTexturesEXT = null;
			}
			
			// m_iTextureUnits is queried only when GL_ARB_multitexture is listed; otherwise it is
			// set to 0 and the three multitexture delegates to null.
			if(IsExtensionSupported("GL_ARB_multitexture"))
			{
				Gl.glGetIntegerv(Constants.GL_MAX_TEXTURE_UNITS, out m_iTextureUnits); 
				glActiveTextureARB = (Gl.glActiveTextureARB) Gl.GetAddress("glActiveTextureARB", typeof(Gl.glActiveTextureARB));
				glMultiTexCoord2fARB = (Gl.glMultiTexCoord2fARB) Gl.GetAddress("glMultiTexCoord2fARB", typeof(Gl.glMultiTexCoord2fARB));
				glClientActiveTextureARB = (Gl.glClientActiveTextureARB) Gl.GetAddress("glClientActiveTextureARB", typeof(Gl.glClientActiveTextureARB));
			}
			else
			{
				m_iTextureUnits = 0;
				glActiveTextureARB = null;
				glMultiTexCoord2fARB = null;
				glClientActiveTextureARB = null;
			}
			
			// Any one vertex-program extension in this list sets m_bCgProgramSupported, which
			// moves HardwareGeneration from 2 to 3.
			m_bCgProgramSupported = (	IsExtensionSupported("GL_ARB_vertex_program")
										|| IsExtensionSupported("GL_NV_vertex_program")
										|| IsExtensionSupported("GL_NV_vertex_program1_1")
										|| IsExtensionSupported("GL_NV_vertex_program2")
										|| IsExtensionSupported("GL_NV_vertex_program3")
										|| IsExtensionSupported("GL_EXT_Cg_shader"));

			// EXT vertex arrays are turned off for a vendor classed as eHardwareVendors.nVIDIA
			// even when the extension is listed, which leaves all seven vertex-array delegates
			// null. This test relies on the vendor detection above having run first.
			m_bVertexArrayEXT = (IsExtensionSupported("GL_EXT_vertex_array") && !(IRenderer.HardwareVendor==eHardwareVendors.nVIDIA));
			if(m_bVertexArrayEXT)
			{
				glDrawArraysEXT = (Gl.glDrawArraysEXT) Gl.GetAddress("glDrawArraysEXT", typeof(Gl.glDrawArraysEXT));
				glNormalPointerEXT = (Gl.glNormalPointerEXT02) Gl.GetAddress("glNormalPointerEXT", typeof(Gl.glNormalPointerEXT02));
				glTexCoordPointerEXT = (Gl.glTexCoordPointerEXT02) Gl.GetAddress("glTexCoordPointerEXT", typeof(Gl.glTexCoordPointerEXT02));
				glVertexPointerEXT = (Gl.glVertexPointerEXT02) Gl.GetAddress("glVertexPointerEXT", typeof(Gl.glVertexPointerEXT02));

				glNormalPointerEXT_ptr = (Gl.glNormalPointerEXT10) Gl.GetAddress("glNormalPointerEXT", typeof(Gl.glNormalPointerEXT10));
				glTexCoordPointerEXT_ptr = (Gl.glTexCoordPointerEXT10) Gl.GetAddress("glTexCoordPointerEXT", typeof(Gl.glTexCoordPointerEXT10));
				glVertexPointerEXT_ptr = (Gl.glVertexPointerEXT10) Gl.GetAddress("glVertexPointerEXT", typeof(Gl.glVertexPointerEXT10));
			}
			else
			{
				glDrawArraysEXT = null;
				glNormalPointerEXT = null;
				glTexCoordPointerEXT = null;
				glVertexPointerEXT = null;
				glNormalPointerEXT_ptr = null;
				glTexCoordPointerEXT_ptr = null;
				glVertexPointerEXT_ptr = null;
			}
			
			m_bRangeElementsEXT = IsExtensionSupported("GL_EXT_draw_range_elements");
			if(m_bRangeElementsEXT)
			{
				glDrawRangeElementsEXT = (Gl.glDrawRangeElementsEXT01) Gl.GetAddress("glDrawRangeElementsEXT", typeof(Gl.glDrawRangeElementsEXT01));
				// Both draw-range delegates reach glDrawRangeElementsEXT under different delegate
				// types.
				glDrawRangeElementsEXT_ptr = (Gl.glDrawRangeElementsEXT) Gl.GetAddress("glDrawRangeElementsEXT", typeof(Gl.glDrawRangeElementsEXT));
			}
			else
			{
				glDrawRangeElementsEXT = null;
				glDrawRangeElementsEXT_ptr = null;
			}

			// The GPU program layer reads its own capabilities here, with the same context still
			// current.
			Gpu.cGlProgram.ReadCapabilities();
			
			// Either the EXT or the SGIS edge-clamp extension is enough.
			m_bTextureEdgeClampEXT = (IsExtensionSupported("GL_EXT_texture_edge_clamp") || IsExtensionSupported("GL_SGIS_texture_edge_clamp"));

			if(IsExtensionSupported("WGL_EXT_swap_control"))
			{
				// Setting the swap interval to 0 turns off vertical sync for the current context;
				// the delegate is held only in this local.
				Wgl.wglSwapIntervalEXT glSwapIntervalEXTAux = 
											(Wgl.wglSwapIntervalEXT) Gl.GetAddress("wglSwapIntervalEXT", typeof(Wgl.wglSwapIntervalEXT));
				glSwapIntervalEXTAux(0); //Deshabilitar V-SYNC
			}

			// The assignment inside the condition stores the helper's hardware-shadow answer.
			// Ambient shadow support is checked only when that answer is nonzero and is forced
			// false otherwise.
			if(!(m_bSupportHwShadowsARB = (GLUSupportsHwShadow()!=0)))
				m_bSupportHwAmbientARB = false;
			else
				m_bSupportHwAmbientARB = IsExtensionSupported("GL_ARB_shadow_ambient");

			m_bVertexBufferObjectARB = IsExtensionSupported("GL_ARB_vertex_buffer_object");
			if(m_bVertexBufferObjectARB)
			{
				glBindBufferARB = (Gl.glBindBufferARB02) Gl.GetAddress("glBindBufferARB", typeof(Gl.glBindBufferARB02));
				glBufferDataARB_ptr = (Gl.glBufferDataARB04) Gl.GetAddress("glBufferDataARB", typeof(Gl.glBufferDataARB04));
				glBufferDataARB_int = (Gl.glBufferDataARB03) Gl.GetAddress("glBufferDataARB", typeof(Gl.glBufferDataARB03));
				glBufferDataARB_ushort = (Gl.glBufferDataARB09) Gl.GetAddress("glBufferDataARB", typeof(Gl.glBufferDataARB09));
				glBufferDataARB_float = (Gl.glBufferDataARB02) Gl.GetAddress("glBufferDataARB", typeof(Gl.glBufferDataARB02));
				glBufferSubDataARB_ptr = (Gl.glBufferSubDataARB04) Gl.GetAddress("glBufferSubDataARB", typeof(Gl.glBufferSubDataARB04));
				glBufferSubDataARB = (Gl.glBufferSubDataARB02) Gl.GetAddress("glBufferSubDataARB", typeof(Gl.glBufferSubDataARB02));
				glDeleteBuffersARB = (Gl.glDeleteBuffersARB04) Gl.GetAddress("glDeleteBuffersARB", typeof(Gl.glDeleteBuffersARB04));
				glDeleteBuffersARB_ptr = (Gl.glDeleteBuffersARB05) Gl.GetAddress("glDeleteBuffersARB", typeof(Gl.glDeleteBuffersARB05));
				glGenBuffersARB = (Gl.glGenBuffersARB04) Gl.GetAddress("glGenBuffersARB", typeof(Gl.glGenBuffersARB04));
				glGenBuffersARB_ptr = (Gl.glGenBuffersARB05) Gl.GetAddress("glGenBuffersARB", typeof(Gl.glGenBuffersARB05));
				glMapBufferARB = (Gl.glMapBufferARB) Gl.GetAddress("glMapBufferARB", typeof(Gl.glMapBufferARB));
				glUnmapBufferARB = (Gl.glUnmapBufferARB) Gl.GetAddress("glUnmapBufferARB", typeof(Gl.glUnmapBufferARB));
				glGetBufferParameterivARB = (Gl.glGetBufferParameterivARB01) Gl.GetAddress(
																"glGetBufferParameterivARB", typeof(Gl.glGetBufferParameterivARB01));
			}
			else
			{
				glBindBufferARB = null;
				glBufferDataARB_ptr = null;
				glBufferDataARB_int = null;
				glBufferDataARB_ushort = null;
				glBufferDataARB_float = null;
				glBufferSubDataARB = null;
				glDeleteBuffersARB = null;
				glDeleteBuffersARB_ptr = null;
				glGenBuffersARB = null;
				glGenBuffersARB_ptr = null;
				glMapBufferARB = null;
				glUnmapBufferARB = null;
				glGetBufferParameterivARB = null;
			}

			// Only the flag is set here; no pixel-buffer delegates are loaded.
			m_bPixelBufferObjectARB = (	IsExtensionSupported("GL_EXT_pixel_buffer_object") 
										|| IsExtensionSupported("GL_ARB_pixel_buffer_object"));

			// Cleared at the end of a full read, so later calls return false until the flag is
			// reset.
			m_bGetCapabilities = false;
			return true;
		}

		public static void ResetCapabilities()
		{
			// Makes the next ReadCapabilities call query the current context again.
			m_bGetCapabilities = true;
		}

		/// <summary>
		/// Creates a context for hDC. It builds a descriptor from the arguments, picks a pixel
		/// format through wglChoosePixelFormatARB when that is loaded and bAppendToBuffer is set,
		/// falls back to ChoosePixelFormat, sets the format, creates the context and shares lists
		/// with buffered contexts of the same group. Each failing step returns IntPtr.Zero. A value
		/// of -1 for iBitsPerPixel or iRCBuffers, or 0 for iFlags, selects defaults.
		/// </summary>
		public static IntPtr CreateContext(IntPtr hDC, int iFlags, int iBitsPerPixel, int iZDepthBuffer, int iRCBuffers, 
											bool bAppendToBuffer)
		{
			IntPtr hRC = IntPtr.Zero;
			// -1 takes the bits per pixel of the device context.
			if(iBitsPerPixel==-1)
				iBitsPerPixel = Gdi.GetDeviceCaps(hDC, Constants.BITSPIXEL);
			
			if(iFlags==0)
				iFlags = Constants.PFD_DRAW_TO_WINDOW|Constants.PFD_SUPPORT_OPENGL|Constants.PFD_DOUBLEBUFFER|Constants.PFD_SWAP_EXCHANGE;
			
			int iZDepthBufferReal;
			// Only 16, 24 and 32 are accepted for depth; any other value, 0 included, becomes 32.
			if(iZDepthBuffer==16 || iZDepthBuffer==24 || iZDepthBuffer==32)
				iZDepthBufferReal = iZDepthBuffer;
			else
				iZDepthBufferReal = 32;

			int iRedBits, iStencilBits, iAccumBits;
			// With -1 the alpha, stencil and accumulation sizes all take the colour depth.
			// Otherwise each is requested only if its bit is set in iRCBuffers: 8 bits for alpha,
			// 8 for stencil, 32 for accumulation.
			if(iRCBuffers == -1)
			{
				iRedBits = iBitsPerPixel;
				iStencilBits = iBitsPerPixel;
				iAccumBits = iBitsPerPixel;
			}
			else
			{
				iRedBits = Convert.ToBoolean(iRCBuffers & Constants.GL_ALPHA) ? 8 : 0;
				iStencilBits = Convert.ToBoolean(iRCBuffers & Constants.GL_STENCIL) ? 8 : 0;
				iAccumBits = Convert.ToBoolean(iRCBuffers & Constants.GL_ACCUM_BUFFER_BIT) ? 32 : 0;
			}

			// A context that does not draw to a bitmap always gets 8 alpha bits. With the
			// two-argument overload (window flags, device depth, Z depth 24, iRCBuffers 0) this
			// gives alpha 8, stencil 0 and accumulation 0.
			if(!Convert.ToBoolean(iFlags & Constants.PFD_DRAW_TO_BITMAP))
				iRedBits=8;
			
			// Per-channel colour sizes and shifts are left at 0, so the total ColorBits plus the
			// alpha, accumulation, depth and stencil sizes describe the request. iRedBits holds
			// the alpha size and is written to AlphaBits.
			Gdi.PIXELFORMATDESCRIPTOR pfd = new Gdi.PIXELFORMATDESCRIPTOR();
			pfd.Size = (short) Marshal.SizeOf(pfd);
			pfd.Version = 1;
			pfd.Flags = iFlags;
			pfd.PixelType = Constants.PFD_TYPE_RGBA;
			pfd.ColorBits = (byte) iBitsPerPixel; //Color bits on indexmode
			pfd.RedBits = 0;
			pfd.RedShift = 0;
			pfd.GreenBits = 0;
			pfd.GreenShift = 0;
			pfd.BlueBits = 0;
			pfd.BlueShift = 0;
			pfd.AlphaBits = (byte)iRedBits;
			pfd.AlphaShift = 0;
			pfd.AccumBits = (byte) iAccumBits;
			pfd.AccumRedBits = 0;
			pfd.AccumGreenBits = 0;
			pfd.AccumBlueBits = 0;
			pfd.AccumAlphaBits = 0;
			pfd.DepthBits = (byte) iZDepthBufferReal;
			pfd.StencilBits = (byte) iStencilBits;
			pfd.AuxBuffers = 0;
			pfd.LayerType = 0;
			pfd.Reserved = 0;
			pfd.LayerMask = 0;
			pfd.VisibleMask = 0;
			pfd.DamageMask = 0;

			int iPixelFormat = 0;
			bool bPixelFormatSet = false;

			// Fetching the ARB chooser needs a current context. The first buffered creation
			// therefore sets a classic pixel format, makes a temporary context current only to
			// fetch wglChoosePixelFormatARB, then releases and deletes it. The format set here is
			// final for this DC (bPixelFormatSet), so the ARB choice below does not replace it.
			if(glChoosePixelFormatARB==null)
				if(bAppendToBuffer)
				{
					iPixelFormat = Gdi.ChoosePixelFormat(hDC, ref pfd);
					bPixelFormatSet = Gdi.SetPixelFormat(hDC, iPixelFormat, ref pfd);

					IntPtr hTTRC = Wgl.wglCreateContext(hDC);
						Wgl.wglMakeCurrent(hDC, hTTRC);
						glChoosePixelFormatARB = (Wgl.wglChoosePixelFormatARB01) Gl.GetAddress("wglChoosePixelFormatARB", typeof(Wgl.wglChoosePixelFormatARB01));
						Wgl.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
					Wgl.wglDeleteContext(hTTRC);
				}
			
			if(glChoosePixelFormatARB!=null)
				if(bAppendToBuffer)
				{
					// The attribute list is flat key/value pairs ending in a single 0, the layout
					// wglChoosePixelFormatARB reads; OpenGL support and full acceleration are
					// always requested.
					ArrayList attributes = new ArrayList();
					attributes.Add(Wgl.WGL_SUPPORT_OPENGL_ARB); attributes.Add(1);
					attributes.Add(Wgl.WGL_ACCELERATION_ARB); attributes.Add(Wgl.WGL_FULL_ACCELERATION_ARB);

					if(pfd.PixelType==Constants.PFD_TYPE_RGBA)
					{
						attributes.Add(Wgl.WGL_PIXEL_TYPE_ARB); attributes.Add(Wgl.WGL_TYPE_RGBA_ARB);
					}

					if(iZDepthBufferReal>0)
					{
						attributes.Add(Wgl.WGL_DEPTH_BITS_ARB); attributes.Add(iZDepthBufferReal);
					}
					
					if((iFlags & Constants.PFD_DOUBLEBUFFER) != 0)
					{
						attributes.Add(Wgl.WGL_DOUBLE_BUFFER_ARB); attributes.Add(1);
						attributes.Add(Wgl.WGL_SWAP_METHOD_ARB); attributes.Add(Wgl.WGL_SWAP_EXCHANGE_ARB);
					}
					
					// When the normalized depth is not 24, a second depth pair asking for 24
					// follows the first one in the list.
					if(iZDepthBufferReal!=24)
					{
						attributes.Add(Wgl.WGL_DEPTH_BITS_ARB); attributes.Add(24);
					}

					if(iRedBits > 0)
					{
						attributes.Add(Wgl.WGL_ALPHA_BITS_ARB); attributes.Add(iRedBits);
					}

					if(iAccumBits > 0)
					{
						attributes.Add(Wgl.WGL_ACCUM_BITS_ARB); attributes.Add(iAccumBits);
					}

					if(iStencilBits > 0)
					{
						attributes.Add(Wgl.WGL_STENCIL_BITS_ARB); attributes.Add(iStencilBits);
					}

					if((iFlags & Constants.PFD_DRAW_TO_WINDOW) != 0)
					{
						attributes.Add(Wgl.WGL_DRAW_TO_WINDOW_ARB); attributes.Add(1);
					} 

					attributes.Add(0);
					int iTotalFormats = 0;
					float [] fAttributesF = new float[0];
					int [] PixelFormats = new int[32];
					// At most one format is requested and written to PixelFormats[0]; the float
					// attribute list is empty.
					int iRes = glChoosePixelFormatARB(hDC, (int[])attributes.ToArray(typeof(int)), fAttributesF, 1, PixelFormats, out iTotalFormats);
					// When nothing matches, the swap-method pair is removed and the query is
					// retried once. The value is removed before the key so the key's index is
					// still valid for the second RemoveAt.
					if(iRes==0 || iTotalFormats==0)
					{
						// Delete WGL_SWAP_METHOD_ARB
						for(int i=0; i<attributes.Count; i++)
						{
							if((int) attributes[i]==Wgl.WGL_SWAP_METHOD_ARB)
							{
								attributes.RemoveAt(i+1); attributes.RemoveAt(i);
								break;
							}
						}

						iRes = glChoosePixelFormatARB(hDC, (int[])attributes.ToArray(typeof(int)), fAttributesF, 1, PixelFormats, out iTotalFormats);
					}
					// The ARB result is used only when a format was found and none was already set
					// on this DC.
					if(iRes!=0 && iTotalFormats>0 && !bPixelFormatSet)
						iPixelFormat = PixelFormats[0];
				}
			// Falls back to the GDI chooser when the ARB path was skipped or found nothing; a 0
			// from it as well means no usable format.
			if(iPixelFormat==0)
				iPixelFormat = Gdi.ChoosePixelFormat(hDC, ref pfd);
			if(iPixelFormat==0)
				return IntPtr.Zero;

			if (!bPixelFormatSet && !Gdi.SetPixelFormat(hDC, iPixelFormat, ref pfd))
				return IntPtr.Zero;
			
			// DescribePixelFormat overwrites pfd with the format actually selected, and a
			// non-positive result aborts.
			int iTestAux = Gdi.DescribePixelFormat(hDC, iPixelFormat, Marshal.SizeOf(typeof(Gdi.PIXELFORMATDESCRIPTOR)), ref pfd);
			if(iTestAux<=0)
				return IntPtr.Zero;

			hRC = Wgl.wglCreateContext(hDC);
			if (hRC == IntPtr.Zero)
				return IntPtr.Zero;

			// Contexts are grouped by whether the window flag or any bit of 0x2001 is set. The new
			// context shares lists with every buffered context in its group, so display lists and
			// textures made in one are usable in the others.
			bool bIsBitmapRCTest2 = (Convert.ToBoolean(iFlags & Constants.PFD_DRAW_TO_WINDOW) 
										|| Convert.ToBoolean(iFlags & 0x2001));
			foreach(_cRCInfo oRCInfo in m_oBufferRCs.Values)
			{
				bool bIsBitmapRCTest = (Convert.ToBoolean(oRCInfo.Flags & Constants.PFD_DRAW_TO_WINDOW) 
										|| Convert.ToBoolean(oRCInfo.Flags & 0x2001));
				if(bIsBitmapRCTest2==bIsBitmapRCTest)
					Wgl.wglShareLists(oRCInfo.hRC, hRC);
			}
				
			// Only appended contexts are tracked, so only they take part in list sharing,
			// DeleteContext cleanup, NumberOfType and MakeCurrentFromBuffer.
			if(bAppendToBuffer)
				m_oBufferRCs.Add(hRC, new _cRCInfo(hRC, hDC, iFlags));

			return hRC;
		}

		public static IntPtr CreateContext(IntPtr hDC, bool bAppendToBuffer)
		{
			// Window, double-buffered, swap-exchange context with device colour depth, 24-bit
			// depth and the default buffer sizes worked out above.
			return CreateContext(
				hDC,	Constants.PFD_DRAW_TO_WINDOW | Constants.PFD_SUPPORT_OPENGL | Constants.PFD_DOUBLEBUFFER | Constants.PFD_SWAP_EXCHANGE,
				-1,		24, 0, 
				bAppendToBuffer);
		}

		/// <summary>
		/// For a buffered context, m_bIsBitmapRC is switched to that context's kind while its
		/// resources are released and restored afterwards, so the fonts and buffered textures of
		/// the right kind are disposed. Fonts are disposed only when this is the last context of
		/// its kind; the count includes the context being deleted, because it leaves the table
		/// later. Returns true only when the context was buffered and wglDeleteContext succeeded.
		/// </summary>
		public static bool DeleteContext(IntPtr hRC)
		{
			bool bRes = false;
			if(m_oBufferRCs.ContainsKey(hRC))
			{
				bool bIsBitmapRCTest2 = m_bIsBitmapRC;
				bool bIsBitmapRCTest = IsBitmapRC(hRC);
				m_bIsBitmapRC = bIsBitmapRCTest;

				int iNumoRC = NumberOfType(bIsBitmapRCTest);
				if(iNumoRC <= 1)
				{ 
					cFonts ofontsAux = (bIsBitmapRCTest) ? m_oFonts_BMP : m_oFonts_WND ;
					foreach(IFont oFontAux in ofontsAux.Values)
						oFontAux.Dispose();
					ofontsAux.Clear();
				}
				ITexture.DisposeGraphicResourcesBuffered(bIsBitmapRCTest);

				m_oBufferRCs.Remove(hRC);
				m_bIsBitmapRC = bIsBitmapRCTest2;

				bRes = true;
			}

			// Releasing through MakeCurrent first runs the deletion queue of the restored kind
			// while the context is still current.
			if(Wgl.wglGetCurrentContext()==hRC)
				MakeCurrent(IntPtr.Zero, IntPtr.Zero);

			return Wgl.wglDeleteContext(hRC) ? bRes : false;
		}

		public static bool HasCurrentRC()
		{
			return (Wgl.wglGetCurrentContext()!=IntPtr.Zero);
		}

		public static bool IsCurrentRC(IntPtr hRC)
		{
			return (Wgl.wglGetCurrentContext()==hRC);
		}

		public static IntPtr CurrentRC { get { return Wgl.wglGetCurrentContext(); } }
		public static IntPtr CurrentDC { get { return Wgl.wglGetCurrentDC(); } }

		public static bool IsBitmapRC(IntPtr hRC)
		{
			// Only buffered contexts can be classified; any other handle, IntPtr.Zero included,
			// gives false.
			return (m_oBufferRCs.ContainsKey(hRC) ? 
					(((_cRCInfo)m_oBufferRCs[hRC]).Flags & Constants.PFD_DRAW_TO_BITMAP) != 0 
					: false);
		}

		public static bool IsBitmapRC()
		{
			return IsBitmapRC(Gx.CurrentRC);
		}

		public static int NumberOfType(bool bIsBitmapRC)
		{
			// Buffered contexts without the bitmap flag count as window contexts; the table's
			// SyncRoot is held while counting.
			int iBMP=0, iWND=0;
			if(null!=m_oBufferRCs)
				lock(m_oBufferRCs.SyncRoot)
				{
					foreach(_cRCInfo oRCInfo in m_oBufferRCs.Values)
						if((oRCInfo.Flags & Constants.PFD_DRAW_TO_BITMAP) != 0)
							iBMP++;
						else
							iWND++;
				}
			return (bIsBitmapRC) ? iBMP : iWND;
		}

		/// <summary>
		/// Binding returns false whenever any context is already current, so the current one must
		/// be released first with IntPtr.Zero. Releasing first runs the pending deletion queue of
		/// the current kind, unless bIgnoreCollectContext is set, because those deletions need a
		/// current context.
		/// </summary>
		public static bool MakeCurrent(IntPtr hDC, IntPtr hRC, bool bIgnoreCollectContext)
		{
			bool bRes;
			if(hRC!=IntPtr.Zero)
			{
				IntPtr hRCtest = Wgl.wglGetCurrentContext();
				if(hRCtest!=IntPtr.Zero || hRCtest == hRC)
					return false;
				bRes = Wgl.wglMakeCurrent(hDC, hRC);
			}
			else
			{
				if(!bIgnoreCollectContext)
				{
					_cGarbageCollector objGC = m_bIsBitmapRC ? m_oGCobj_BMP : m_oGCobj_WND ;
					if(objGC.Count > 0)
						objGC.CollectContext();
				}
				bRes = Wgl.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
			}
			return bRes;
		}

		public static bool MakeCurrent(IntPtr hDC, IntPtr hRC)
		{
			return Gx.MakeCurrent(hDC, hRC, false);
		}

		public static bool MakeCurrentFromBuffer(bool bBitmapRC)
		{
			// Picks the first buffered context of the requested kind in Hashtable enumeration
			// order, which is not a defined order, and makes it current. It fails when a context
			// is already current or none matches; bitmap contexts match on the bitmap flag and
			// window contexts on the window flag.
			if(Wgl.wglGetCurrentContext()!=IntPtr.Zero)
				return false;
				
			if(m_oBufferRCs==null || m_oBufferRCs.Count<=0)
				return false;

			IntPtr hRCTemp = IntPtr.Zero;
			IntPtr hDCTemp = IntPtr.Zero;
			foreach(_cRCInfo oRCInfo in m_oBufferRCs.Values)
				if((bBitmapRC && (oRCInfo.Flags & Constants.PFD_DRAW_TO_BITMAP) != 0)
					|| (!bBitmapRC && (oRCInfo.Flags & Constants.PFD_DRAW_TO_WINDOW) != 0))
				{
					hRCTemp = oRCInfo.hRC;
					hDCTemp = oRCInfo.hDC;
					break;
				}
			if(hRCTemp!=IntPtr.Zero && hDCTemp!=IntPtr.Zero)
				if(Gx.MakeCurrent(hDCTemp, hRCTemp))
					return true;

			return false;
		}

		#endregion

		#endregion

		#region OpenGL Fonts

		/// <summary>
		/// Fonts are kept per kind, matching the way contexts share lists only within their group;
		/// Fonts returns the set chosen by m_bIsBitmapRC.
		/// </summary>
		private static cFonts m_oFonts_WND = new cFonts();
		private static cFonts m_oFonts_BMP = new cFonts();

		public static cFonts Fonts
		{
			get { return (m_bIsBitmapRC) ? m_oFonts_BMP : m_oFonts_WND; }
		}

		#endregion

		#region OpenGL Garbage Collection

		/// <summary>
		/// Deferred deletion queues, one per kind. The gc methods below only enqueue ids, and the
		/// GL delete calls run later in CollectContext while a context is current.
		/// </summary>
		private static _cGarbageCollector m_oGCobj_WND = new _cGarbageCollector();
		private static _cGarbageCollector m_oGCobj_BMP = new _cGarbageCollector();

		public static void gcDeleteLists(int id)
		{
			if(m_bIsBitmapRC)
				m_oGCobj_BMP.DeleteLists(id);
			else
				m_oGCobj_WND.DeleteLists(id);
		}

		/// <summary>
		/// Queues deletion of iNumberToDelete consecutive lists starting at id.
		/// </summary>
		public static void gcDeleteLists(int id, int iNumberToDelete)
		{
			if(m_bIsBitmapRC)
				m_oGCobj_BMP.DeleteLists(id, iNumberToDelete);
			else
				m_oGCobj_WND.DeleteLists(id, iNumberToDelete);
		}

		public static void gcDeleteTextures(int id)
		{
			if(m_bIsBitmapRC)
				m_oGCobj_BMP.DeleteTextures(id);
			else
				m_oGCobj_WND.DeleteTextures(id);
		}

		public static void gcCollect()
		{
			if(m_bIsBitmapRC)
				m_oGCobj_BMP.CollectContext();
			else
				m_oGCobj_WND.CollectContext();
		}

		public static bool gcHasPendingFinalizers()
		{
			// True while the current kind's queue still holds deletions, for example when no
			// context was current at the last collect.
			return ((m_bIsBitmapRC) ? m_oGCobj_BMP.Count : m_oGCobj_WND.Count) > 0;
		}

		/// <summary>
		/// An ArrayList of IDisposableContext items. Every add takes SyncRoot, so ids can be queued
		/// from any thread; GL deletion happens only in CollectContext.
		/// </summary>
		private class _cGarbageCollector : ArrayList
		{
			public _cGarbageCollector() : base() {}
			public _cGarbageCollector(int capacity) : base(capacity) {}

			public void DeleteLists(int id)
			{
				lock(this.SyncRoot)
					this.Add(new _cGCItemLIST(id));
			}

			public void DeleteLists(int id, int iNumberToDelete)
			{
				lock(this.SyncRoot)
					this.Add(new _cGCItemLISTS(id, iNumberToDelete));
			}

			public void DeleteTextures(int id)
			{
				lock(this.SyncRoot)
					this.Add(new _cGCItemTEX(id));
			}

			public void CollectContext()
			{
				// The queue is copied and cleared under the lock only when a context is current;
				// otherwise the items stay for a later call. Disposal runs outside the lock, so
				// ids queued meanwhile wait for the next collect.
				ArrayList tempArray = null;
				lock(this.SyncRoot)
					if(this.Count>0 && Wgl.wglGetCurrentContext()!=IntPtr.Zero)
					{
						tempArray = new ArrayList(this);
						this.Clear();
					}

				if(tempArray!=null && tempArray.Count>0)
				{
					for(int i=0, iL=tempArray.Count; i<iL; i++)
						((IDisposableContext)tempArray[i]).DisposeContext();
					tempArray.Clear();
				}
			}
		}

		private class _cGCItemLIST : IDisposableContext
		{
			private int m_id;
			public _cGCItemLIST(int id) { m_id = id; }

			public void DisposeContext()
			{
				// Ids of 0 or less are skipped, and the id is zeroed after deletion, so a second
				// DisposeContext does nothing.
				if(m_id > 0)
					Gl.glDeleteLists(m_id, 1);
				m_id = 0;
			}
		}

		private class _cGCItemLISTS : IDisposableContext
		{
			private int m_id;
			private int m_iNumberToDelete;
			public _cGCItemLISTS(int id, int iNumberToDelete) { m_id = id; m_iNumberToDelete = iNumberToDelete; }

			public void DisposeContext()
			{
				// Deletes the whole block of m_iNumberToDelete lists starting at m_id.
				if(m_id > 0)
					Gl.glDeleteLists(m_id, m_iNumberToDelete);
				m_id = 0;
			}
		}

		private class _cGCItemTEX : IDisposableContext
		{
			private int m_id;
			public _cGCItemTEX(int id) { m_id = id; }

			public void DisposeContext()
			{
				// Uses the EXT texture delete when ReadCapabilities loaded it, otherwise the core
				// glDeleteTextures.
				if(m_id > 0)
					if(Gx.glDeleteTexturesEXT!=null)
						Gx.glDeleteTexturesEXT(1, ref m_id);
					else
						Gl.glDeleteTextures(1, ref m_id);
				m_id = 0;
			}
		}

		#endregion

		#region Bufferización de Recursos Gráficos

		/// <summary>
		/// Selects the font set and deletion queue for the kind of context in use; glBitmapRC sets
		/// it and DeleteContext switches it temporarily.
		/// </summary>
		internal static bool m_bIsBitmapRC = false;

		private class _cRCInfo
		{
			public IntPtr hRC;
			public IntPtr hDC;
			public int Flags;
			public _cRCInfo(IntPtr hRC, IntPtr hDC, int iFlags) { this.hRC=hRC; this.hDC=hDC; this.Flags=iFlags; }
		}

		/// <summary>
		/// Buffered contexts keyed by their hRC handle, each mapped to a _cRCInfo holding the DC
		/// and creation flags.
		/// </summary>
		private static Hashtable m_oBufferRCs = new Hashtable();

		#endregion

		#region OpenGL Wrappers

		public static void glRGBA(int color, byte alpha)
		{
			// An alpha of 0 switches to Gl.glRGB(color) instead of the four-component colour call.
			if(alpha!=0)
				Gl.glColor4ub(ClassHelper.GetRValue(color), ClassHelper.GetGValue(color), ClassHelper.GetBValue(color), alpha);
			else
				Gl.glRGB(color);
		}

		public static int glSafeRGB(int color, int backcolor)
		{
			// When color equals backcolor, the inverse from ClassHelper.ToInverseRGB is returned
			// instead; any other colour comes back unchanged.
			return (color!=backcolor) ? color : ClassHelper.ToInverseRGB(color);
		}

		// Translations

		public static void glNormal3d(tPoint3D normal)
		{
			Gl.glNormal3d(normal.x, normal.y, normal.z);
		}

		public static void glVertex3d(tPoint3D pt)
		{
			Gl.glVertex3d(pt.x, pt.y, pt.z);
		}

		public static void glVertex3d(tPoint3D[] pts)
		{
			// A null array draws nothing.
			for(int i=0, iL=(null!=pts) ? pts.GetLength(0) : 0; i<iL; i++)
				Gl.glVertex3d(pts[i].x, pts[i].y, pts[i].z);
		}

		public static void glVertex3d(tPoint3D[] pts, int iMin, int iCount)
		{
			// iCount is used as the exclusive end index, not as a count from iMin: (pts, 2, 5)
			// draws points 2, 3 and 4.
			for(int i=iMin; i<iCount; i++)
				Gl.glVertex3d(pts[i].x, pts[i].y, pts[i].z);
		}

		public static void glVertex2d(tPoint3D pt)
		{
			Gl.glVertex2d(pt.x, pt.y);
		}

		public static void glVertex2d(tPoint3D[] pts)
		{
			for(int i=0, iL=(null!=pts) ? pts.GetLength(0) : 0; i<iL; i++)
				Gl.glVertex2d(pts[i].x, pts[i].y);
		}

		public static void glVertex2d(tPoint3D[] pts, int iMin, int iCount)
		{
			// Same indexing as the 3D overload, with z dropped.
			for(int i=iMin; i<iCount; i++)
				Gl.glVertex2d(pts[i].x, pts[i].y);
		}

		public static void glBitmapRC(bool bBitmapRC)
		{
			// Switching kind resets the capabilities flag, so the next ReadCapabilities queries
			// the context of the new kind.
			if(m_bIsBitmapRC!=bBitmapRC)
			{
				Gx.ResetCapabilities();
			}
			m_bIsBitmapRC = bBitmapRC;
		}

		public static void glRenderFillBox(double xLow, double yLow, double xHigh, double yHigh, double zValue)
		{
			// One quad at constant z; the cExtent overload passes zLow.
			Gl.glBegin(Constants.GL_QUADS);
			Gl.glVertex3d(xLow, yLow, zValue);
			Gl.glVertex3d(xLow, yHigh, zValue);
			Gl.glVertex3d(xHigh, yHigh, zValue);
			Gl.glVertex3d(xHigh, yLow, zValue);		
			Gl.glEnd();
		}

		public static void glRenderFillBox(cExtent oExtent)
		{
			Gx.glRenderFillBox(oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, oExtent.zLow);
		}

		public static void glRenderBox(double xLow, double yLow, double xHigh, double yHigh,  double zLow, double zHigh, bool bBlending)
		{
			// The blend state is saved first. Blending is switched on only when material colours
			// are not forced, and switched off afterwards only if it was off before, so a caller
			// that had blending on keeps it.
			bool bBlendAux = false;
			if(bBlending)
			{
				bBlendAux = (Gl.glIsEnabled(Constants.GL_BLEND)!=0);
				if(!IRenderer.MustbeUseMaterialColor())
					Gl.glEnable(Constants.GL_BLEND);
			}

			//Draw lines over the extents

			Gl.glBegin(Constants.GL_LINE_STRIP);
			// The strip traces the bottom rectangle, climbs the (xLow, yLow) edge and traces the
			// top rectangle; the GL_LINES batch adds the other three vertical edges.
			Gl.glVertex3d(xLow, yLow, zLow);
			Gl.glVertex3d(xHigh, yLow, zLow);
			Gl.glVertex3d(xHigh, yHigh, zLow);
			Gl.glVertex3d(xLow, yHigh, zLow);		
			Gl.glVertex3d(xLow, yLow, zLow);
			Gl.glVertex3d(xLow, yLow, zHigh);
			Gl.glVertex3d(xLow, yLow, zHigh);
			Gl.glVertex3d(xHigh, yLow, zHigh);
			Gl.glVertex3d(xHigh, yHigh, zHigh);
			Gl.glVertex3d(xLow, yHigh, zHigh);		
			Gl.glVertex3d(xLow, yLow, zHigh);
			Gl.glEnd();
					
			Gl.glBegin(Constants.GL_LINES);
			Gl.glVertex3d(xHigh, yLow, zLow);
			Gl.glVertex3d(xHigh, yLow, zHigh);
			Gl.glVertex3d(xHigh, yHigh, zLow);
			Gl.glVertex3d(xHigh, yHigh, zHigh);
			Gl.glVertex3d(xLow, yHigh, zLow);
			Gl.glVertex3d(xLow, yHigh, zHigh);		
			Gl.glEnd();

			if(bBlending && !bBlendAux)
				Gl.glDisable(Constants.GL_BLEND);
		}

		public static void glRenderBox(cExtent oExtent)
		{
			Gx.glRenderBox(oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, oExtent.zLow, oExtent.zHigh, true);
		}

		public static void glRenderBox(cExtent oExtent, bool bBlending)
		{
			Gx.glRenderBox(oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, oExtent.zLow, oExtent.zHigh, bBlending);
		}
		
		public static void glRenderBounds(double xLow, double yLow, double xHigh, double yHigh,  double zLow, double zHigh, bool bBlending)
		{
			bool bBlendAux = false;
			if(bBlending)
			{
				bBlendAux = (Gl.glIsEnabled(Constants.GL_BLEND)!=0);
				if(!IRenderer.MustbeUseMaterialColor())
					Gl.glEnable(Constants.GL_BLEND);
			}

			// Besides both rectangles, the strip draws the two diagonals of the bottom face and of
			// the top face. The jump between faces adds a slanted segment from (xLow, yHigh, zLow)
			// to (xLow, yLow, zHigh).
			Gl.glBegin(Constants.GL_LINE_STRIP);
			Gl.glVertex3d(xLow, yLow, zLow);
			Gl.glVertex3d(xHigh, yLow, zLow);
			Gl.glVertex3d(xHigh, yHigh, zLow);
			Gl.glVertex3d(xLow, yHigh, zLow);		
			Gl.glVertex3d(xLow, yLow, zLow);
			Gl.glVertex3d(xHigh, yHigh, zLow);
			Gl.glVertex3d(xHigh, yLow, zLow);
			Gl.glVertex3d(xLow, yHigh, zLow);
			Gl.glVertex3d(xLow, yLow, zHigh);
			Gl.glVertex3d(xHigh, yLow, zHigh);
			Gl.glVertex3d(xHigh, yHigh, zHigh);
			Gl.glVertex3d(xLow, yHigh, zHigh);		
			Gl.glVertex3d(xLow, yLow, zHigh);
			Gl.glVertex3d(xHigh, yHigh, zHigh);
			Gl.glVertex3d(xHigh, yLow, zHigh);
			Gl.glVertex3d(xLow, yHigh, zHigh);
			Gl.glEnd();

			if(bBlending && !bBlendAux)
				Gl.glDisable(Constants.GL_BLEND);
		}

		public static void glRenderBounds(cExtent oExtent)
		{
			Gx.glRenderBounds(oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, oExtent.zLow, oExtent.zHigh, true);
		}

		public static void glRenderBounds(cExtent oExtent, bool bBlending)
		{
			Gx.glRenderBounds(oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh, oExtent.zLow, oExtent.zHigh, bBlending);
		}
		
		public static void glRenderZbases(cElement oElement, double[] pZCoords, double zOffset)
		{
			tPoint3D pt;
			tPoint3D [] pPoints = oElement.Geometry.pPoints;
			// With two or more parts, pIxParts[k] is the exclusive end index of part k and each
			// part gets its own line strip; ends 4 and 9 give points 0 to 3 and 4 to 8. pZCoords
			// is indexed like pPoints, and zOffset is subtracted from it.
			if(oElement.Geometry.pIxParts!=null && oElement.Geometry.NumParts>=2)
			{
				// Se trata del perimetro exterior de cada part
				int iIniPart=0, i=0, iFinPart=0, iPrevPart=0;
				for(; iIniPart<oElement.Geometry.NumParts; iIniPart++)
				{
					iFinPart = oElement.Geometry.pIxParts[iIniPart];
					Gl.glBegin(Constants.GL_LINE_STRIP);
					for(i=iPrevPart;i<iFinPart;i++)
					{
						pt = pPoints[i];
						Gl.glVertex3d(pt.x, pt.y, pZCoords[i] - zOffset);
					}
					Gl.glEnd();
					iPrevPart = iFinPart;
				}
			}
			else
			{
				Gl.glBegin(Constants.GL_LINE_STRIP);
				for(int i=0, iLen=oElement.Geometry.NumPoints; i<iLen; i++)
				{
					pt = pPoints[i];
					Gl.glVertex3d(pt.x, pt.y, pZCoords[i] - zOffset);
				}
				Gl.glEnd();
			}
		}

		private static void glRenderNormal(tPoint3D p0, tPoint3D p1, tPoint3D p2)
		{
			// Cross product (p0 - p1) x (p2 - p1), not normalized here, so its length grows with
			// the edge lengths.
			double x0 = p0.x-p1.x, x1 = p2.x-p1.x,
				y0 = p0.y-p1.y, y1 = p2.y-p1.y,
				z0 = p0.z-p1.z, z1 = p2.z-p1.z;

			Gl.glNormal3d(y0*z1 - z0*y1, z0*x1 - x0*z1, x0*y1 - y0*x1);
		}

		private static void glRenderNormal(tPoint3D p0, double z1, tPoint3D p2)
		{
			// Builds a horizontal unit normal from the wall height x0 and the edge (x1, y0).
			// Height 2 with edge (3, 4) gives f = 1/10, scaled edge (0.3, 0.4) and normal (0.8,
			// -0.6, 0). Its sign flips with the sign of the height.
			float x0 = (float)(p0.z-z1), x1 = (float)(p2.x-p0.x), y0 = (float)(p2.y-p0.y), f;
			// A zero height or a zero-length edge makes the square root 0, so f is not finite.
			f = 1f / (float) Math.Sqrt(x0*x0*x1*x1 + x0*x0*y0*y0);
			x1 *= f;
			y0 *= f;
			Gl.glNormal3d(x0*y0, -x0*x1, 0);
		}

		public static void glRenderZedges(cElement oElement, bool bGeneralized, double zProjectVal)
		{
			// Generalized elements get four vertical lines at the extent corners, from the centre
			// height up by zProjectVal.
			if(bGeneralized)
			{
				cExtent oExtent = oElement.pExtent;
				tPoint3D oCenter = oExtent.GetCenterPoint();

				Gl.glBegin(Constants.GL_LINES);
				Gl.glVertex3d(oExtent.xLow, oExtent.yLow, oCenter.z);
				Gl.glVertex3d(oExtent.xLow, oExtent.yLow, oCenter.z + zProjectVal);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yLow, oCenter.z);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yLow, oCenter.z + zProjectVal);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yHigh, oCenter.z);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yHigh, oCenter.z + zProjectVal);
				Gl.glVertex3d(oExtent.xLow, oExtent.yHigh, oCenter.z);
				Gl.glVertex3d(oExtent.xLow, oExtent.yHigh, oCenter.z + zProjectVal);
				Gl.glEnd();

				return;
			}

			tPoint3D pt;
			
			int i, iLen = oElement.Geometry.NumPoints;
			tPoint3D [] pPoints = oElement.Geometry.pPoints;
			
			Gl.glBegin(Constants.GL_LINES);
			// One vertical segment per point, from its z up by zProjectVal.
			for(i=0; i<iLen; i++)
			{
				pt = pPoints[i];
				Gl.glVertex3d(pt.x, pt.y, pt.z);		
				Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);		
			}
			Gl.glEnd();
			
		}

		public static void glRenderZedges(cElement oElement, double[] pZCoords, double zOffset)
		{
			tPoint3D pt;
			int i, iLen = oElement.Geometry.NumPoints;
			tPoint3D [] pPoints = oElement.Geometry.pPoints;
			
			Gl.glBegin(Constants.GL_LINES);
			for(i=0; i<iLen; i++)
			{
				pt = pPoints[i];
				Gl.glVertex3d(pt.x, pt.y, pt.z);		
				Gl.glVertex3d(pt.x, pt.y, pZCoords[i] - zOffset); // Norlamente ZCoords será menor que PPoints[].Z		
			}
			Gl.glEnd();
		}

		public static void glRenderZfaces(cElement oElement, bool bGeneralized, double zProjectVal, bool bLighting)
		{
			// The strip walks the four corners of the extent and repeats the first corner, closing
			// the box sides at the centre height.
			if(bGeneralized)
			{
				cExtent oExtent = oElement.pExtent;
				tPoint3D oCenter = oExtent.GetCenterPoint();

				Gl.glBegin(Constants.GL_TRIANGLE_STRIP);
				Gl.glVertex3d(oExtent.xLow, oExtent.yLow, oCenter.z);
				Gl.glVertex3d(oExtent.xLow, oExtent.yLow, oCenter.z + zProjectVal);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yLow, oCenter.z);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yLow, oCenter.z + zProjectVal);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yHigh, oCenter.z);
				Gl.glVertex3d(oExtent.xHigh, oExtent.yHigh, oCenter.z + zProjectVal);
				Gl.glVertex3d(oExtent.xLow, oExtent.yHigh, oCenter.z);
				Gl.glVertex3d(oExtent.xLow, oExtent.yHigh, oCenter.z + zProjectVal);
				Gl.glVertex3d(oExtent.xLow, oExtent.yLow, oCenter.z);
				Gl.glVertex3d(oExtent.xLow, oExtent.yLow, oCenter.z + zProjectVal);
				Gl.glEnd();

				return;
			}

			tPoint3D [] pPoints = oElement.Geometry.pPoints;
			if(oElement.Geometry.pIxParts!=null)
			{
				for(int i=0, iL=oElement.Geometry.NumParts; i<iL; i++)
				{
					cPart oPart = new cPart(oElement, i);
					
					// Part 0 uses the orientation of the whole geometry and later parts use their
					// own.
					Gx.glRenderZfaces(oPart.pElmPoints, oPart.StartIndex, oPart.NumPoints, (i==0 ? oElement.Geometry.IsCCW() : oPart.IsCCW()),
									zProjectVal, bLighting);
				}
				return;
			}

			Gx.glRenderZfaces(pPoints, 0, oElement.Geometry.NumPoints, oElement.Geometry.IsCCW(), zProjectVal, bLighting);
			return;
		}

		public static void glRenderZfaces(cElement oElement, double[] pZCoords, double zOffset, bool bLighting)
		{
			tPoint3D [] pPoints = oElement.Geometry.pPoints;
			if(oElement.Geometry.pIxParts!=null)
			{
				for(int i=0, iL=oElement.Geometry.NumParts; i<iL; i++)
				{
					cPart oPart = new cPart(oElement, i);
					
					Gx.glRenderZfaces(oPart.pElmPoints, oPart.StartIndex, oPart.NumPoints, (i==0 ? oElement.Geometry.IsCCW() : oPart.IsCCW()),
									pZCoords, zOffset, bLighting);
				}
				return;
			}

			Gx.glRenderZfaces(pPoints, 0, oElement.Geometry.NumPoints, oElement.Geometry.IsCCW(), pZCoords, zOffset, bLighting);
		}

		private static void glRenderZfaces(tPoint3D [] pPoints, int iStartIndex, int iNumPoints, bool bIsCCW, double zProjectVal, bool bLighting)
		{
			// Lighting is enabled only when material colours are not forced, but it is disabled at
			// the end whenever bLighting is set.
			if(bLighting && !IRenderer.MustbeUseMaterialColor())
			{
				Gl.glEnable(Constants.GL_LIGHTING);
				Gl.glEnable(Constants.GL_LIGHT0);
			}

			Gl.glBegin(Constants.GL_TRIANGLE_STRIP);
			tPoint3D pt;
			// Counter-clockwise rings run forward, sending top then bottom; clockwise rings run
			// backward, sending bottom then top, which keeps the strip winding the same for both.
			if(bIsCCW)
			{
				for(int i=0; i<iNumPoints; i++)
				{
					pt = pPoints[iStartIndex + i];
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
					Gl.glVertex3d(pt.x, pt.y, pt.z);
					// glNormal sets the current normal, so the normal for edge i to i+1 applies to
					// the vertices sent on the next iteration, not the pair just sent. Passing
					// pt.z - zProjectVal makes the height argument equal zProjectVal.
					if (bLighting && i<iNumPoints-1)
						Gx.glRenderNormal(pt, pt.z-zProjectVal, pPoints[iStartIndex + i+1]);
				}

				// When the ring is not closed, the first point is repeated, adding the closing
				// wall.
				if(pPoints[iStartIndex]!=pPoints[iStartIndex+iNumPoints-1])
				{
					pt = pPoints[iStartIndex];
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
					Gl.glVertex3d(pt.x, pt.y, pt.z);
				}
			}
			else
			{
				for(int i=iNumPoints-1; i>=0; i--)
				{
					pt = pPoints[iStartIndex + i];
					Gl.glVertex3d(pt.x, pt.y, pt.z);
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
					if (bLighting && i>0)
						Gx.glRenderNormal(pt, pt.z + zProjectVal, pPoints[iStartIndex + i-1]);
				}

				if(pPoints[iStartIndex]!=pPoints[iStartIndex+iNumPoints-1])
				{
					pt = pPoints[iStartIndex];
					Gl.glVertex3d(pt.x, pt.y, pt.z);
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
				}
			}
			Gl.glEnd();

			if(bLighting)
			{
				Gl.glDisable(Constants.GL_LIGHTING);
				Gl.glDisable(Constants.GL_LIGHT0);
			}
		}
		
		/// <summary>
		/// Same as the overload above, but the lower edge of each wall follows pZCoords[i] -
		/// zOffset instead of a fixed height. pZCoords is indexed like pPoints, from
		/// iStartIndex.
		/// </summary>
		private static void glRenderZfaces(tPoint3D [] pPoints, int iStartIndex, int iNumPoints, bool bIsCCW, double [] pZCoords, double zOffset, bool bLighting)
		{
			if(bLighting && !IRenderer.MustbeUseMaterialColor())
			{
				Gl.glEnable(Constants.GL_LIGHTING);
				Gl.glEnable(Constants.GL_LIGHT0);
			}

			Gl.glBegin(Constants.GL_TRIANGLE_STRIP);
			tPoint3D pt;
			if(bIsCCW)
			{
				for(int i=0; i<iNumPoints; i++)
				{
					pt = pPoints[iStartIndex + i];
					Gl.glVertex3d(pt.x, pt.y, pZCoords[iStartIndex + i] - zOffset);
					Gl.glVertex3d(pt.x, pt.y, pt.z);
					if (bLighting && i<iNumPoints-1)
						Gx.glRenderNormal(pt, pZCoords[iStartIndex + i]+zOffset, pPoints[iStartIndex + i+1]);
				}

				if(pPoints[iStartIndex]!=pPoints[iStartIndex+iNumPoints-1])
				{
					pt = pPoints[iStartIndex];
					Gl.glVertex3d(pt.x, pt.y, pZCoords[iStartIndex] - zOffset);
					Gl.glVertex3d(pt.x, pt.y, pt.z);
				}
			}
			else
			{
				for(int i=iNumPoints-1; i>=0; i--)
				{
					pt = pPoints[iStartIndex + i];
					Gl.glVertex3d(pt.x, pt.y, pt.z);
					Gl.glVertex3d(pt.x, pt.y, pZCoords[iStartIndex + i] - zOffset);
					if (bLighting && i>0)
						Gx.glRenderNormal(pt, pZCoords[iStartIndex + i]-zOffset, pPoints[iStartIndex + i-1]);
				}

				if(pPoints[iStartIndex]!=pPoints[iStartIndex+iNumPoints-1])
				{
					pt = pPoints[iStartIndex];
					Gl.glVertex3d(pt.x, pt.y, pt.z);
					Gl.glVertex3d(pt.x, pt.y, pZCoords[iStartIndex] - zOffset);
				}
			}
			Gl.glEnd();

			if(bLighting)
			{
				Gl.glDisable(Constants.GL_LIGHTING);
				Gl.glDisable(Constants.GL_LIGHT0);
			}
		}

		public static void glRenderTexZfaces(cElement oElement, bool bGeneralized, double zProjectVal, cFaceObject oTexturerFace)
		{
			// TexturesList.Current supplies a grid of textures, and iTexturesX is the length of
			// its pTextures array. Generalized elements or an empty grid fall back to untextured
			// walls without lighting.
			cTextures oTextures = oTexturerFace.TexturesList.Current;
			int iTexturesX = (oTextures!=null && oTextures.pTextures!=null) ? oTextures.pTextures.GetLength(0) : 0;
			if(bGeneralized || iTexturesX<=0)
			{
				glRenderZfaces(oElement, bGeneralized, zProjectVal, false);
				return;
			}

			if(iTexturesX<=1)
			{
				// Sólo hay un par de texturas en Y
				ITexture oSingleTexture = oTextures.pTextures[0];
				oSingleTexture.PushDrawingState(true);
				float xTexSingleCoord = 0;
				// u runs from 0 to FactorOkX over the whole perimeter: a perimeter of 100 with
				// FactorOkX 0.5 gives 200, so an edge of length 20 advances u by 0.1.
				float xTexTotalSize = 1F * (float) oElement.GetPerimeter() / oSingleTexture.FactorOkX;
				
				tPoint3D [] pPoints = oElement.Geometry.pPoints;
				if(oElement.Geometry.pIxParts!=null)
				{
					for(int i=0, iL=oElement.Geometry.NumParts; i<iL; i++)
					{
						cPart oPart = new cPart(oElement, i);
					
						Gx.glRenderTexSingleZfaces(oPart.pElmPoints, oPart.StartIndex, oPart.NumPoints,
							(i==0 ? oElement.Geometry.IsCCW() : oPart.IsCCW()),
							zProjectVal, oSingleTexture, ref xTexSingleCoord, xTexTotalSize);
					}
				}
				else
					Gx.glRenderTexSingleZfaces(pPoints, 0, oElement.Geometry.NumPoints,
						oElement.Geometry.IsCCW(),
						zProjectVal, oSingleTexture, ref xTexSingleCoord, xTexTotalSize);
				
				oSingleTexture.PopsDrawingState(true);
				return;
			}

			// The multi-texture walk has no closing step of its own, so rings are closed first.
			oElement.Geometry.CloseRings();
			
			int xTexCurrIndex, yTexCurrIndex;
			ITexture oTexture = null;
			float xTexCurrCoord=0, yTexCurrCoord=0;
			tPoint2F xyTexGlobCoord = new tPoint2F();
			tPoint2F xyTexTotalSize = new tPoint2F();
			// The u scale is OPT_TEXTURE_SIZE over the full image width times the perimeter; an
			// edge advances u by its length divided by xyTexTotalSize.x.
			xyTexTotalSize.x = (float) ITexture.OPT_TEXTURE_SIZE / (float)oTextures.ImageWidth;
			xyTexTotalSize.y = (float) ITexture.OPT_TEXTURE_SIZE / (float)oTextures.ImageHeight;
			xyTexTotalSize.x = xyTexTotalSize.x * (float) oElement.GetPerimeter();
			xyTexTotalSize.y = xyTexTotalSize.y * (float) zProjectVal;
			
			tPoint3D [] PPoints = oElement.Geometry.pPoints;
			
			// Rows run from the highest y index down. Each row is drawn at the current model-view
			// offset, then the model view is raised by the row height, and the total is undone at
			// the end.
			for(yTexCurrIndex=oTextures.yImageCount - 1; yTexCurrIndex>=0; yTexCurrIndex--)
			{
				xTexCurrIndex=0;
				oTexture = oTextures.GetTextureByIJ(xTexCurrIndex, yTexCurrIndex);
				// Only the first row passes true to PushDrawingState, because yTexCurrCoord is
				// still 0 then.
				oTexture.PushDrawingState((yTexCurrCoord == 0));
				xTexCurrCoord = 0;
				xyTexGlobCoord.y=0;
				xyTexGlobCoord.x=0;

				// The row height is zProjectVal scaled by this row's share of the image height,
				// ImageSizeY * FactorOkY / ImageHeight.
				float f_yTexIncrement = oTexture.ImageSizeY * oTexture.FactorOkY / oTextures.ImageHeight;
				float f_zProjectVal = (float) zProjectVal * f_yTexIncrement;
				
				if(oElement.Geometry.pIxParts!=null)
				{
					for(int i=0, iL=oElement.Geometry.NumParts; i<iL; i++)
					{
						cPart oPart = new cPart(oElement, i);

						Gx.glRenderTexZfaces(oPart.pElmPoints, oPart.StartIndex,
							oPart.NumPoints,
							(i==0 ? oElement.Geometry.IsCCW() : oPart.IsCCW()),
							f_zProjectVal,
							oTextures, ref xTexCurrIndex, yTexCurrIndex, ref xTexCurrCoord, ref xyTexGlobCoord, xyTexTotalSize);
					}
				}
				else
					Gx.glRenderTexZfaces(PPoints, 0,
						oElement.Geometry.NumPoints,
						oElement.Geometry.IsCCW(),
						f_zProjectVal,
						oTextures, ref xTexCurrIndex, yTexCurrIndex, ref xTexCurrCoord, ref xyTexGlobCoord, xyTexTotalSize);
				
				Gl.glTranslatef(0, 0, f_zProjectVal);
				yTexCurrCoord += f_zProjectVal;
			}

			// Only the texture last used is popped, with true.
			oTexture.PopsDrawingState(true);
			if(yTexCurrCoord!=0)
				Gl.glTranslatef(0, 0, -yTexCurrCoord);
		}

		/// <summary>
		/// xTexCurrCoord is passed by reference, so u carries on across parts along the whole
		/// perimeter. v is 0 at the top of the wall and FactorOkY at the bottom.
		/// </summary>
		private static void glRenderTexSingleZfaces(tPoint3D [] pPoints, int iStartIndex, int iNumPoints, bool bIsCCW,
													double zProjectVal,
													ITexture oTexture, ref float xTexCurrCoord, float xTexTotalSize)
		{
			Gl.glBegin(Constants.GL_TRIANGLE_STRIP);
			tPoint3D pt;
			if(bIsCCW)
			{
				for(int i=0; i<iNumPoints; i++)
				{
					pt = pPoints[iStartIndex + i];
					Gl.glTexCoord2f(xTexCurrCoord, 0);
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
					Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
					Gl.glVertex3d(pt.x, pt.y, pt.z);
					if(i<iNumPoints-1)
						xTexCurrCoord += (float)tPoint3D.Length(pt, pPoints[iStartIndex + i+1]) / xTexTotalSize;
				}

				// For an open ring, the closing edge's length is added to u before the first point
				// is repeated.
				if(pPoints[iStartIndex]!=(pt=pPoints[iStartIndex+iNumPoints-1]))
				{
					pt = pPoints[iStartIndex];
					xTexCurrCoord += (float)tPoint3D.Length(pt, pPoints[iStartIndex+iNumPoints-1]) / xTexTotalSize;
					Gl.glTexCoord2f(xTexCurrCoord, 0);
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
					Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
					Gl.glVertex3d(pt.x, pt.y, pt.z);
				}
			}
			else
			{
				for(int i=iNumPoints-1; i>=0; i--)
				{
					pt = pPoints[iStartIndex + i];
					Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
					Gl.glVertex3d(pt.x, pt.y, pt.z );
					Gl.glTexCoord2f(xTexCurrCoord, 0);
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
					if(i>0)
						xTexCurrCoord += (float)tPoint3D.Length(pt, pPoints[iStartIndex + i-1]) / xTexTotalSize;
				}
				
				if(pPoints[iStartIndex]!=(pt=pPoints[iStartIndex+iNumPoints-1]))
				{
					pt = pPoints[iStartIndex];
					xTexCurrCoord += (float)tPoint3D.Length(pt, pPoints[iStartIndex+iNumPoints-1]) / xTexTotalSize; 
					Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
					Gl.glVertex3d(pt.x, pt.y, pt.z );
					Gl.glTexCoord2f(xTexCurrCoord, 0);
					Gl.glVertex3d(pt.x, pt.y, pt.z + zProjectVal);
				}
			}
			Gl.glEnd();
		}

		/// <summary>
		/// Walks one ring edge by edge. Whenever u would pass FactorOkX, it splits the edge at that
		/// point, ends the strip, moves to the next texture column and starts a new strip at u 0.
		/// The column index is handed back for the next part.
		/// </summary>
		private static void glRenderTexZfaces(tPoint3D [] pPoints, int iStartIndex, int iNumPoints, bool bIsCCW,
												double zProjectVal,
												cTextures oTextures, ref int xTexCurrIndex, int yTexCurrIndex,
												ref float xTexCurrCoord, ref tPoint2F xyTexGlobCoord, tPoint2F xyTexTotalSize)
		{
			int xTexCurrIndexAux = xTexCurrIndex;
			float xTexCurrCoordAux = xTexCurrCoord, yTexCurrCoordAux;
			float fxNormFactor;

			ITexture oTexture = oTextures.GetTextureByIJ(xTexCurrIndexAux, yTexCurrIndex);
			fxNormFactor = ITexture.OPT_TEXTURE_SIZE / oTexture.ImageSizeX;
			
			Gl.glBegin(Constants.GL_TRIANGLE_STRIP);
			tPoint3D pt, pt1, normal, pt_c;
			if(bIsCCW)
			{
				pt_c = pPoints[iStartIndex];
				Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
				Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z );
				Gl.glTexCoord2f(xTexCurrCoord, 0);
				Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);
				for(int i=1; i<iNumPoints; i++)
				{
					pt = pPoints[iStartIndex + i-1];
					pt1 = pPoints[iStartIndex + i];
					
					//Lleno todos los rasters que forman la muralla
					normal = pt1-pt;
					normal.Normalize();
										
					pt_c = pt1;
					yTexCurrCoordAux = (float) tPoint3D.Length(pt, pt1);
					// Example: with FactorOkX 1, u 0.8, an edge of length 10 and xyTexTotalSize.x
					// 20, the edge span is 0.5. Since 1.3 exceeds 1, the seam lies 10 * 0.2 / 0.5
					// = 4 units along the edge.
					if(xTexCurrCoord + (xTexCurrCoordAux = yTexCurrCoordAux / xyTexTotalSize.x) > oTexture.FactorOkX)
					{
						do
						{
							pt_c = pt + normal.ToLength(
								yTexCurrCoordAux * (oTexture.FactorOkX - xTexCurrCoord) / xTexCurrCoordAux);
							Gl.glTexCoord2f(oTexture.FactorOkX, oTexture.FactorOkY);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z);
							Gl.glTexCoord2f(oTexture.FactorOkX, 0);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);
							Gl.glEnd();
						
							oTexture = oTextures.GetTextureByIJ(++xTexCurrIndexAux, yTexCurrIndex);
							oTexture.PushDrawingState(false);
							fxNormFactor = ITexture.OPT_TEXTURE_SIZE / oTexture.ImageSizeX;
						
							Gl.glBegin(Constants.GL_TRIANGLE_STRIP);
							Gl.glTexCoord2f(0, oTexture.FactorOkY);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z );
							Gl.glTexCoord2f(0, 0);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);

							// The overflow past FactorOkX, scaled by the new texture's
							// fxNormFactor, becomes the starting u in the new column; the loop
							// repeats while it still exceeds FactorOkX.
							xTexCurrCoord =(float) (fxNormFactor * (xTexCurrCoord + xTexCurrCoordAux - oTexture.FactorOkX));
						}
						while(xTexCurrCoord > oTexture.FactorOkX);
						
						pt_c = pt1;
					}
					else
						xTexCurrCoord = (float)(xTexCurrCoord + fxNormFactor  * xTexCurrCoordAux  );

					Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
					Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z );
					Gl.glTexCoord2f(xTexCurrCoord, 0);
					Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);
				}
			}
			else
			{
				pt_c = pPoints[iStartIndex + iNumPoints-1];
				Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
				Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z );
				Gl.glTexCoord2f(xTexCurrCoord, 0);
				Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);
				for(int i=iNumPoints-2; i>=0; i--)
				{
					pt = pPoints[iStartIndex + i+1];
					pt1 = pPoints[iStartIndex + i];
					
					// idem
					normal = pt1-pt;
					normal.Normalize();
					pt_c = pt1;
					yTexCurrCoordAux = (float) tPoint3D.Length(pt, pt1);
					// Same seam split as the counter-clockwise branch, walking the ring from its
					// last point back to its first.
					if(xTexCurrCoord + (xTexCurrCoordAux = yTexCurrCoordAux / xyTexTotalSize.x) > oTexture.FactorOkX)
					{
						do
						{
							pt_c = pt + normal.ToLength(
								yTexCurrCoordAux * (oTexture.FactorOkX - xTexCurrCoord) / xTexCurrCoordAux);
							Gl.glTexCoord2f(oTexture.FactorOkX, oTexture.FactorOkY);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z );
							Gl.glTexCoord2f(oTexture.FactorOkX, 0);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);
							Gl.glEnd();
						
							oTexture = oTextures.GetTextureByIJ(++xTexCurrIndexAux, yTexCurrIndex);
							oTexture.PushDrawingState(false);
							fxNormFactor = ITexture.OPT_TEXTURE_SIZE / oTexture.ImageSizeX;
						
							Gl.glBegin(Constants.GL_TRIANGLE_STRIP);
							Gl.glTexCoord2f(0, oTexture.FactorOkY);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z );
							Gl.glTexCoord2f(0, 0);
							Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);

							xTexCurrCoord = (float)(fxNormFactor * (xTexCurrCoord + xTexCurrCoordAux - oTexture.FactorOkX));
						}
						while(xTexCurrCoord > oTexture.FactorOkX);
						
						pt_c = pt1;
					}
					else
						xTexCurrCoord = (float) (xTexCurrCoord + fxNormFactor * xTexCurrCoordAux);

					Gl.glTexCoord2f(xTexCurrCoord, oTexture.FactorOkY);
					Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z );
					Gl.glTexCoord2f(xTexCurrCoord, 0);
					Gl.glVertex3d(pt_c.x, pt_c.y, pt_c.z + zProjectVal);
				}
			}
			Gl.glEnd();
			
			// The column reached is handed back so the next part continues in the same texture
			// column.
			xTexCurrIndex = xTexCurrIndexAux;
		}

		public static bool glRenderGeometry(cElement oElement, bool bForced2D, bool bCheckEquivsPT)
		{
			// Elements flagged IsNoGeomType are drawn as Null, which the geometry overload sends
			// as points.
			return Gx.glRenderGeometry(oElement.Geometry, 
				((oElement.State&eGeometryStates.IsNoGeomType)!=0) ? eGeometryTypes.Null : oElement.Type,
				bForced2D, bCheckEquivsPT);
		}

		/// <summary>
		/// Envía la geometría: Null/Point como puntos, Line como una tira por parte y Polygon
		/// teselado. bCheckEquivsPT salta los puntos repetidos seguidos.
		/// </summary>
		public static bool glRenderGeometry(cParts oGeometry, eGeometryTypes eGeometryType, bool bForced2D, bool bCheckEquivsPT)
		{
			if (oGeometry == null || oGeometry.NumPoints == 0)
				return false;

			// Polygons go to the tessellator, 2D or 3D, and its result is returned.
			if (eGeometryType == eGeometryTypes.Polygon)
				return bForced2D ? cVtxTesselator.Tesselate2D(oGeometry) : cVtxTesselator.Tesselate3D(oGeometry);

			tPoint3D[] pPoints = oGeometry.pPoints;
			int iMode = (eGeometryType == eGeometryTypes.Line) ? Gl.GL_LINE_STRIP : Gl.GL_POINTS;
			for (int j = 0, iStart = 0, n = oGeometry.GetSafeNumParts(); j < n; j++)
			{
				// With more than one part, pIxParts holds exclusive end indices; otherwise the
				// whole point array forms one part.
				int iEnd = (oGeometry.pIxParts != null && oGeometry.NumParts > 1) ? oGeometry.pIxParts[j] : oGeometry.NumPoints;
				Gl.glBegin(iMode);
				for (int i = iStart; i < iEnd; i++)
				{
					// A point is skipped when it equals the previous array entry exactly in x and
					// y, and in z unless bForced2D, so a run of equal points draws once.
					if (bCheckEquivsPT && i > iStart && pPoints[i].x == pPoints[i - 1].x && pPoints[i].y == pPoints[i - 1].y && (bForced2D || pPoints[i].z == pPoints[i - 1].z))
						continue;
					if (bForced2D) glVertex2d(pPoints[i]); else glVertex3d(pPoints[i]);
				}
				Gl.glEnd();
				iStart = iEnd;
			}
			return true;
		}

		/// <summary>
		/// Envía los vértices de la malla con sus normales y coordenadas de textura, si las tiene,
		/// como primitivas ePrimitiveType.
		/// </summary>
		public static bool glRenderMesh(cMesh oMesh, int ePrimitiveType, bool bForced2D, bool bCheckEquivsPT)
		{
			if (oMesh == null || oMesh.NumPoints == 0)
				return false;

			tPoint3D[] pPoints = oMesh.pPoints;
			Gl.glBegin(ePrimitiveType);
			for (int i = 0; i < oMesh.NumPoints; i++)
			{
				// Skipping a duplicate also skips its normal and texture coordinate; both arrays
				// are indexed like pPoints.
				if (bCheckEquivsPT && i > 0 && pPoints[i].x == pPoints[i - 1].x && pPoints[i].y == pPoints[i - 1].y && (bForced2D || pPoints[i].z == pPoints[i - 1].z))
					continue;
				if (oMesh.pNmrVtx != null)
					glNormal3d(oMesh.pNmrVtx[i]);
				if (oMesh.pTexVtx != null)
					Gl.glTexCoord2f(oMesh.pTexVtx[i].x, oMesh.pTexVtx[i].y);
				if (bForced2D) glVertex2d(pPoints[i]); else glVertex3d(pPoints[i]);
			}
			Gl.glEnd();
			return true;
		}

		public static int glRenderCompiled(cElement oElement, bool bForced2D, bool bCheckEquivsPT)
		{
			return glRenderCompiled(
				oElement.Geometry, 
				((oElement.State&eGeometryStates.IsNoGeomType)!=0) ? eGeometryTypes.Null : oElement.Type,
				bForced2D, bCheckEquivsPT);
		}
		
		public static int glRenderCompiled(cParts oGeometry, eGeometryTypes eGeometryType, bool bForced2D, bool bCheckEquivsPT)
		{
			int iList = -1;
			// A new list id is opened for compiling and the geometry is recorded into it. When
			// nothing was drawn, the id is queued for deletion and -1 is returned.
			Gl.glNewList(iList=Gl.glGenLists(1), Constants.GL_COMPILE);
			if(!Gx.glRenderGeometry(oGeometry, eGeometryType, bForced2D, bCheckEquivsPT))
			{
				Gx.gcDeleteLists(iList);
				iList = -1;
			}			
			return iList;
		}

		public static int glRenderCompiled(cMesh oMesh, int ePrimitiveType, bool bForced2D, bool bCheckEquivsPT)
		{
			int iList = -1;
			Gl.glNewList(iList=Gl.glGenLists(1), Constants.GL_COMPILE);
			if(!glRenderMesh(oMesh, ePrimitiveType, bForced2D, bCheckEquivsPT))
			{
				Gx.gcDeleteLists(iList);
				iList = -1;
			}			
			return iList;
		}
		
		private static bool EquivsPT(bool bCheckEquivsPT, tPoint3D p1, tPoint3D p2)
		{
			// Without bCheckEquivsPT, points match within 1e-5 in x and y; with it the tolerance
			// widens to 0.02. z is never compared.
			return (!bCheckEquivsPT
					? (Math.Abs(p1.x - p2.x) <= 1e-5 && Math.Abs(p1.y - p2.y) <= 1e-5)
					: /*Margen de 2 cm*/
					(Math.Abs(p1.x - p2.x) <= 0.02 && Math.Abs(p1.y - p2.y) <= 0.02));
		}

		public static void glRenderBitmap(IRenderer oRenderer, Bitmap bm, Rectangle oDstRectangle, Size oViewport,
											ref cGlTexture pTexture, bool bUsingTexture)
		{
			// The texture is created on first use and later refilled from the new bitmap, so the
			// caller's reference is reused across calls.
			if(bUsingTexture)
			{
				if(pTexture==null)
					pTexture = new cGlTexture(oRenderer, bm, new cExtent(0, 0, bm.Width, bm.Height), (ITexture.cTransparency)null);
				else
					pTexture.UpdateTextureFromImage(bm);
			}

			// Limpiamos la matriz de proyección y configuramos
			Gl.glMatrixMode(Constants.GL_PROJECTION);
			// Both matrices are pushed and replaced so the bitmap is placed in window pixels with
			// the origin at the bottom left; they are popped at the end.
			Gl.glPushMatrix();
			Gl.glLoadIdentity();												// Restauramos la matriz Proyección
			Gl.glOrtho(0, oViewport.Width, 0, oViewport.Height, -1, 1);			// Elevación a Ortográfico
			Gl.glMatrixMode(Constants.GL_MODELVIEW);
			Gl.glPushMatrix();
			Gl.glLoadIdentity();												// Restauramos la matriz Modelview
	
			// Desactivamos el test de profundidad y activamos la mezcla
			Gl.glDisable(Constants.GL_DEPTH_TEST);
			Gl.glEnable(Constants.GL_BLEND);
			Gl.glBlendFunc(Constants.GL_SRC_ALPHA, Constants.GL_ONE_MINUS_SRC_ALPHA);

			if(bUsingTexture && pTexture!=null)
			{
				// The texture extent is set to the destination rectangle before rendering.
				pTexture.Extent.Copy(oDstRectangle.Left, oDstRectangle.Top, oDstRectangle.Right, oDstRectangle.Bottom);
				
				pTexture.PushDrawingState(true);
				pTexture.RenderObject(null, false);
				pTexture.PopsDrawingState(true);
			}
			else
			{
				// The row length gives GL the source stride in pixels. The -1 zoom flips the image
				// because bitmap rows start at the top, and the raster y converts the top-left
				// rectangle: a 600-pixel viewport with Top 50 starts drawing at y 550.
				Gl.glPixelStorei(Constants.GL_UNPACK_ROW_LENGTH, bm.Width);
				Gl.glPixelZoom(1f, -1f);
				Gl.glRasterPos2i(oDstRectangle.Left, oViewport.Height - oDstRectangle.Top);
				// Bits are locked only for the copy and unlocked right after it.
				BitmapData bmData = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height), ImageLockMode.ReadWrite, bm.PixelFormat);
				Gl.glDrawPixels(bm.Width, bm.Height, Constants.GL_BGRA, Constants.GL_UNSIGNED_BYTE, bmData.Scan0);
				bm.UnlockBits(bmData);
				Gl.glPixelZoom(1f, 1f);
				Gl.glRasterPos2i(0, 0);
				// The row length is set back to ITexture.OPT_TEXTURE_SIZE, not to the value it had
				// before.
				Gl.glPixelStorei(Constants.GL_UNPACK_ROW_LENGTH, ITexture.OPT_TEXTURE_SIZE);
			}

			// Blending is disabled and depth testing enabled whatever their state was on entry.
			Gl.glDisable(Constants.GL_BLEND);
			Gl.glEnable(Constants.GL_DEPTH_TEST);

			// Restauramos las matrices de proyección por el modo anterior
			Gl.glMatrixMode(Constants.GL_PROJECTION);
			Gl.glPopMatrix();
			Gl.glMatrixMode(Constants.GL_MODELVIEW);
			Gl.glPopMatrix();
		}
		#endregion	
	}
}
