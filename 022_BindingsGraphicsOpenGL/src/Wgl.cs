/*
 * Declares P/Invoke entry points and native layouts for creating an OpenGL rendering context on a
 * Windows device context: WGL calls from opengl32.dll, GDI pixel-format calls and structures, and
 * GLU's error text. The usual order is ChoosePixelFormat or the ARB chooser, then SetPixelFormat
 * on the hdc, then wglCreateContext, then wglMakeCurrent. The two delegates have no DLL behind
 * them and are only usable after wglGetProcAddress returns their pointer and
 * Marshal.GetDelegateForFunctionPointer wraps it. All three classes have private constructors and
 * hold only static members and nested types.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Bindings.Graphics.OpenGL
{
	/// <summary>
	/// WGL, the Windows binding of OpenGL to device contexts (opengl32.dll). It has no Linux
	/// counterpart: here the map windows use the GDI renderer and these entry points are never
	/// reached (a call would raise DllNotFoundException).
	/// </summary>
	public sealed class Wgl
	{
		private Wgl()
		{
		}

		/// <summary>
		/// Attribute names for the zero-terminated name/value int list passed as piAttribIList to
		/// wglChoosePixelFormatARB01.
		/// </summary>
		public const int WGL_DRAW_TO_WINDOW_ARB = 0x2001;
		public const int WGL_ACCELERATION_ARB = 0x2003;
		public const int WGL_SWAP_METHOD_ARB = 0x2007;
		public const int WGL_SUPPORT_OPENGL_ARB = 0x2010;
		public const int WGL_DOUBLE_BUFFER_ARB = 0x2011;
		public const int WGL_PIXEL_TYPE_ARB = 0x2013;
		public const int WGL_ALPHA_BITS_ARB = 0x201B;
		public const int WGL_ACCUM_BITS_ARB = 0x201D;
		public const int WGL_DEPTH_BITS_ARB = 0x2022;
		public const int WGL_STENCIL_BITS_ARB = 0x2023;
		/// <summary>
		/// These three are values rather than names, paired with WGL_ACCELERATION_ARB,
		/// WGL_SWAP_METHOD_ARB and WGL_PIXEL_TYPE_ARB.
		/// </summary>
		public const int WGL_FULL_ACCELERATION_ARB = 0x2027;
		public const int WGL_SWAP_EXCHANGE_ARB = 0x2028;
		public const int WGL_TYPE_RGBA_ARB = 0x202B;

		/// <summary>
		/// Signature of the ARB pixel-format extension; a nonzero return is success, and
		/// nNumFormats tells how many of the nMaxFormats slots of piFormats were filled.
		/// </summary>
		public delegate int wglChoosePixelFormatARB01(IntPtr hdc, int[] piAttribIList, float[] pfAttribFList, int nMaxFormats, int[] piFormats, out int nNumFormats);
		/// <summary>
		/// Interval 0 presents buffers without waiting for vertical retrace; 1 waits for one
		/// retrace per swap.
		/// </summary>
		public delegate int wglSwapIntervalEXT(int interval);

		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error report why a call failed; the string is
		/// marshalled as ANSI, the DllImport default, and the call needs a current context or it
		/// returns IntPtr.Zero.
		/// </summary>
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern IntPtr wglGetProcAddress(string functionName);
		/// <summary>
		/// The hdc must already have a pixel format set, otherwise IntPtr.Zero comes back.
		/// </summary>
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern IntPtr wglCreateContext(IntPtr hdc);
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern bool wglDeleteContext(IntPtr hglrc);
		/// <summary>
		/// Binding is per thread; passing IntPtr.Zero for hglrc releases the thread's current
		/// context.
		/// </summary>
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc);
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern IntPtr wglGetCurrentContext();
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern IntPtr wglGetCurrentDC();
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern bool wglShareLists(IntPtr hglrc1, IntPtr hglrc2);
		/// <summary>
		/// Builds count display lists starting at listBase from glyphs first to first+count-1 of
		/// the font selected into hdc.
		/// </summary>
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern bool wglUseFontBitmaps(IntPtr hdc, int first, int count, int listBase);
		/// <summary>
		/// lpgmf needs at least count elements; [Out] copies the metrics back into the managed
		/// array, and format takes Gdi.WGL_FONT_LINES or WGL_FONT_POLYGONS.
		/// </summary>
		[DllImport("opengl32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern bool wglUseFontOutlines(IntPtr hdc, int first, int count, int listBase, float deviation, float extrusion, int format, [Out] Gdi.GLYPHMETRICSFLOAT[] lpgmf);
	}

	/// <summary>The GDI pixel-format calls and structures WGL needs (gdi32.dll).</summary>
	public sealed class Gdi
	{
		private Gdi()
		{
		}

		public const int WGL_FONT_LINES = 0;
		public const int WGL_FONT_POLYGONS = 1;

		/// <summary>
		/// Field order and widths must match the native structure: 2+2+4 bytes, then 20 single
		/// bytes, then three ints make 40 bytes with no padding. Size must hold that byte count
		/// before the structure is passed in.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct PIXELFORMATDESCRIPTOR
		{
			public short Size;
			public short Version;
			public int Flags;
			public byte PixelType;
			public byte ColorBits;
			public byte RedBits;
			public byte RedShift;
			public byte GreenBits;
			public byte GreenShift;
			public byte BlueBits;
			public byte BlueShift;
			public byte AlphaBits;
			public byte AlphaShift;
			public byte AccumBits;
			public byte AccumRedBits;
			public byte AccumGreenBits;
			public byte AccumBlueBits;
			public byte AccumAlphaBits;
			public byte DepthBits;
			public byte StencilBits;
			public byte AuxBuffers;
			public byte LayerType;
			public byte Reserved;
			public int LayerMask;
			public int VisibleMask;
			public int DamageMask;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINTFLOAT
		{
			public float X;
			public float Y;
		}

		/// <summary>
		/// 24 bytes in all: two floats, an 8-byte POINTFLOAT and two more floats.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct GLYPHMETRICSFLOAT
		{
			public float gmfBlackBoxX;
			public float gmfBlackBoxY;
			public POINTFLOAT gmfptGlyphOrigin;
			public float gmfCellIncX;
			public float gmfCellIncY;
		}

		[DllImport("gdi32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR ppfd);
		[DllImport("gdi32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern bool SetPixelFormat(IntPtr hdc, int iPixelFormat, ref PIXELFORMATDESCRIPTOR ppfd);
		[DllImport("gdi32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern int DescribePixelFormat(IntPtr hdc, int iPixelFormat, int nBytes, ref PIXELFORMATDESCRIPTOR ppfd);
		[DllImport("gdi32.dll", SetLastError = true), SuppressUnmanagedCodeSecurity]
		public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
	}

	/// <summary>The GLU call the renderer uses (glu32.dll).</summary>
	public sealed class Glu
	{
		private Glu()
		{
		}

		[DllImport("glu32.dll", EntryPoint = "gluErrorString"), SuppressUnmanagedCodeSecurity]
		private static extern IntPtr gluErrorStringInternal(int errCode);

		/// <summary>
		/// PtrToStringAnsi copies the library-owned text and gives null when the pointer is
		/// IntPtr.Zero.
		/// </summary>
		public static string gluErrorString(int errCode)
		{
			return Marshal.PtrToStringAnsi(gluErrorStringInternal(errCode));
		}
	}
}
