/*
 * Declares P/Invoke bindings to opengl32.dll together with the values passed to them. Gl holds
 * constants, imported functions and delegate types for extension entry points; Constants holds
 * query names, blend factors and pixel-format flags. Every import uses StdCall with exact export
 * names and suppresses the per-call unmanaged code security check. The classes keep no state: each
 * call acts on the OpenGL context that is current on the calling thread, so a context must be made
 * current before any of them is used.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Bindings.Graphics.OpenGL
{
	/// <summary>The OpenGL 1.x core calls and values the map engine's OpenGL renderer uses (opengl32.dll).</summary>
	public sealed partial class Gl
	{
		/// <summary>
		/// Once enabled, glAlphaFunc(GL_GREATER, r) discards fragments whose alpha is not above r.
		/// With r = 0.5, texels at alpha 0.5 or below are not drawn.
		/// </summary>
		public const int GL_ALPHA_TEST = 0x0BC0;
		public const int GL_BACK = 0x0405;
		/// <summary>
		/// Same value as Constants.GL_BGRA. Bytes are ordered blue, green, red, alpha, which is the
		/// in-memory order of 32-bit Windows bitmaps, so those pixels upload without swapping.
		/// </summary>
		public const int GL_BGRA_EXT = 0x80E1;
		public const int GL_BLEND = 0x0BE2;
		/// <summary>
		/// Passed to glFrontFace; counter-clockwise is the default front. With GL_CULL_FACE enabled
		/// and GL_BACK culled, triangles wound the other way on screen are skipped.
		/// </summary>
		public const int GL_CCW = 0x0901;
		/// <summary>
		/// With GL_CLAMP, linear filtering at the texture edge blends in GL_TEXTURE_BORDER_COLOR.
		/// GL_CLAMP_TO_EDGE samples only real texels.
		/// </summary>
		public const int GL_CLAMP = 0x2900;
		public const int GL_CLAMP_TO_EDGE = 0x812F;
		/// <summary>
		/// Buffer and attribute-group bits combine by OR. For example, GL_ENABLE_BIT | GL_LINE_BIT
		/// = 0x2004 passed to glPushAttrib saves both groups until the matching glPopAttrib.
		/// </summary>
		public const int GL_COLOR_BUFFER_BIT = 0x00004000;
		/// <summary>
		/// Used as glNewList mode: commands are recorded into the list without being executed.
		/// </summary>
		public const int GL_COMPILE = 0x1300;
		public const int GL_CULL_FACE = 0x0B44;
		public const int GL_CW = 0x0900;
		public const int GL_ENABLE_BIT = 0x00002000;
		/// <summary>
		/// Texture generation modes set through glTexGeni with GL_TEXTURE_GEN_MODE. Object-linear
		/// uses model coordinates; eye-linear uses coordinates after the modelview transform.
		/// </summary>
		public const int GL_EYE_LINEAR = 0x2400;
		public const int GL_FALSE = 0;
		public const int GL_FILL = 0x1B02;
		public const int GL_FLAT = 0x1D00;
		public const int GL_FLOAT = 0x1406;
		public const int GL_FRONT = 0x0404;
		public const int GL_FRONT_AND_BACK = 0x0408;
		/// <summary>
		/// When set to true as a texture parameter, changes to the base level also rebuild the
		/// lower mipmap levels.
		/// </summary>
		public const int GL_GENERATE_MIPMAP = 0x8191;
		public const int GL_GREATER = 0x0204;
		public const int GL_LIGHT0 = 0x4000;
		public const int GL_LIGHTING = 0x0B50;
		public const int GL_LINE = 0x1B01;
		public const int GL_LINEAR = 0x2601;
		/// <summary>
		/// GL_LINES draws independent pairs, so 6 vertices give 3 segments; GL_LINE_STRIP joins
		/// consecutive vertices, so 6 give 5.
		/// </summary>
		public const int GL_LINES = 0x0001;
		public const int GL_LINE_BIT = 0x00000004;
		public const int GL_LINE_SMOOTH = 0x0B20;
		public const int GL_LINE_STIPPLE = 0x0B24;
		public const int GL_LINE_STRIP = 0x0003;
		public const int GL_LIST_BIT = 0x00020000;
		/// <summary>
		/// glPixelTransferi switches for sending pixel colour or stencil values through the pixel
		/// maps during transfers.
		/// </summary>
		public const int GL_MAP_COLOR = 0x0D10;
		public const int GL_MAP_STENCIL = 0x0D11;
		public const int GL_MODELVIEW = 0x1700;
		public const int GL_MODULATE = 0x2100;
		public const int GL_NEAREST = 0x2600;
		/// <summary>
		/// Rescales normals to unit length after the modelview transform; lighting needs this once
		/// glScaled or glScalef has been applied.
		/// </summary>
		public const int GL_NORMALIZE = 0x0BA1;
		public const int GL_NORMAL_ARRAY = 0x8075;
		public const int GL_OBJECT_LINEAR = 0x2401;
		/// <summary>
		/// glTexGenfv with this name takes four plane coefficients, and s = p1*x + p2*y + p3*z +
		/// p4. The plane {1/w, 0, 0, -x0/w} maps x from x0 to x0+w onto 0..1.
		/// </summary>
		public const int GL_OBJECT_PLANE = 0x2501;
		/// <summary>
		/// Primitive modes for glBegin, glDrawArrays and glDrawElements; GL_POINTS draws each
		/// vertex alone.
		/// </summary>
		public const int GL_POINTS = 0x0000;
		public const int GL_POINT_SMOOTH = 0x0B10;
		public const int GL_POLYGON_BIT = 0x00000008;
		/// <summary>
		/// With glPolygonOffset, filled polygons are pushed back in depth so lines drawn on the
		/// same surface pass the depth test.
		/// </summary>
		public const int GL_POLYGON_OFFSET_FILL = 0x8037;
		public const int GL_POLYGON_SMOOTH = 0x0B41;
		public const int GL_POLYGON_STIPPLE = 0x0B42;
		/// <summary>
		/// Each group of four vertices forms one quad, so 8 vertices draw 2 quads.
		/// </summary>
		public const int GL_QUADS = 0x0007;
		public const int GL_REPEAT = 0x2901;
		public const int GL_RGBA = 0x1908;
		/// <summary>
		/// GL_S and GL_T name the coordinate for glTexGeni and glTexGenfv. Each of
		/// GL_TEXTURE_GEN_S, T, R and Q must also be enabled for generation to take effect.
		/// </summary>
		public const int GL_S = 0x2000;
		public const int GL_SMOOTH = 0x1D01;
		public const int GL_STENCIL_TEST = 0x0B90;
		public const int GL_T = 0x2001;
		/// <summary>
		/// A glMatrixMode value selecting the texture matrix; it is distinct from GL_TEXTURE_2D,
		/// the binding target.
		/// </summary>
		public const int GL_TEXTURE = 0x1702;
		/// <summary>
		/// Texture units are consecutive: unit i is GL_TEXTURE0_ARB + i, so unit 2 is 0x84C0 + 2 =
		/// 0x84C2.
		/// </summary>
		public const int GL_TEXTURE0_ARB = 0x84C0;
		public const int GL_TEXTURE2_ARB = 0x84C2;
		public const int GL_TEXTURE_2D = 0x0DE1;
		public const int GL_TEXTURE_BORDER_COLOR = 0x1004;
		public const int GL_TEXTURE_COORD_ARRAY = 0x8078;
		public const int GL_TEXTURE_ENV = 0x2300;
		/// <summary>
		/// Passed with GL_TEXTURE_ENV to glTexEnvi. GL_MODULATE multiplies the texel by the current
		/// colour, so white vertices show the texture unchanged.
		/// </summary>
		public const int GL_TEXTURE_ENV_MODE = 0x2200;
		public const int GL_TEXTURE_GEN_MODE = 0x2500;
		public const int GL_TEXTURE_GEN_Q = 0x0C63;
		public const int GL_TEXTURE_GEN_R = 0x0C62;
		public const int GL_TEXTURE_GEN_S = 0x0C60;
		public const int GL_TEXTURE_GEN_T = 0x0C61;
		/// <summary>
		/// Minification and magnification filters take GL_NEAREST or GL_LINEAR here; GL_LINEAR
		/// averages the four nearest texels.
		/// </summary>
		public const int GL_TEXTURE_MAG_FILTER = 0x2800;
		public const int GL_TEXTURE_MIN_FILTER = 0x2801;
		public const int GL_TEXTURE_WRAP_S = 0x2802;
		public const int GL_TEXTURE_WRAP_T = 0x2803;
		/// <summary>
		/// Every three vertices or indices form one triangle, the same layout as a triangle mesh's
		/// index triples.
		/// </summary>
		public const int GL_TRIANGLES = 0x0004;
		/// <summary>
		/// The default unpack alignment is 4. Four-byte BGRA rows always meet it, but a 3-byte RGB
		/// row 5 pixels wide (15 bytes) needs alignment 1.
		/// </summary>
		public const int GL_UNPACK_ALIGNMENT = 0x0CF5;
		/// <summary>
		/// Row length, skip pixels and skip rows let an upload read a sub-rectangle of a larger
		/// image. For a 256x256 block at (512,256) in a 2048-wide image, set 2048, 512 and 256.
		/// These settings persist until reset to 0.
		/// </summary>
		public const int GL_UNPACK_ROW_LENGTH = 0x0CF2;
		public const int GL_UNPACK_SKIP_PIXELS = 0x0CF4;
		public const int GL_UNPACK_SKIP_ROWS = 0x0CF3;
		public const int GL_UNPACK_SWAP_BYTES = 0x0CF0;
		public const int GL_UNSIGNED_BYTE = 0x1401;
		/// <summary>
		/// Unprefixed names used alongside the GL_ ones; several have the same values (FLOAT and
		/// GL_FLOAT are both 0x1406), so either name gives the same call.
		/// </summary>
		public const int ARRAY_BUFFER_ARB = 0x8892;
		public const int ELEMENT_ARRAY_BUFFER_ARB = 0x8893;
		public const int FLOAT = 0x1406;
		public const int MODELVIEW = 0x1700;
		public const int POLYGON_OFFSET_FILL = 0x8037;
		/// <summary>
		/// A buffer usage hint for data written once and drawn many times.
		/// </summary>
		public const int STATIC_DRAW_ARB = 0x88E4;
		public const int TEXTURE = 0x1702;
		public const int TEXTURE_2D = 0x0DE1;
		/// <summary>
		/// n vertices in a strip give n-2 triangles, each sharing an edge with the previous one.
		/// </summary>
		public const int TRIANGLE_STRIP = 0x0005;
		/// <summary>
		/// Index types for glDrawElements, 4 and 2 bytes each. UNSIGNED_SHORT reaches only index
		/// 65535, so a 70000-vertex mesh needs UNSIGNED_INT.
		/// </summary>
		public const int UNSIGNED_INT = 0x1405;
		public const int UNSIGNED_SHORT = 0x1403;

		/// <summary>
		/// Fragments are compared against the reference value, which OpenGL clamps to 0..1.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glAlphaFunc", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glAlphaFunc(int func, float reference);
		/// <summary>
		/// Between glBegin and glEnd only vertex-level calls such as glVertex, glNormal, glColor
		/// and glTexCoord are allowed.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glBegin", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glBegin(int mode);
		/// <summary>
		/// Binds a name from glGenTextures to the target; later parameter and image calls on that
		/// target apply to it.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glBindTexture", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glBindTexture(int target, int texture);
		[DllImport("opengl32.dll", EntryPoint = "glBlendFunc", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glBlendFunc(int sfactor, int dfactor);
		[DllImport("opengl32.dll", EntryPoint = "glCallList", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glCallList(int list);
		/// <summary>
		/// Each entry of lists is added to the glListBase value. Type must be GL_UNSIGNED_BYTE to
		/// match the byte array, so with base 1000 the byte 65 calls list 1065.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glCallLists", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glCallLists(int n, int type, byte[] lists);
		/// <summary>
		/// Reads four floats (red, green, blue, alpha) from the array.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glColor4fv", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glColor4fv(float[] v);
		/// <summary>
		/// Channels run 0..255; 255 is full intensity.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glColor4ub", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glColor4ub(byte red, byte green, byte blue, byte alpha);
		[DllImport("opengl32.dll", EntryPoint = "glDeleteLists", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glDeleteLists(int list, int range);
		/// <summary>
		/// Only one int is passed by reference, so n must be 1.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glDeleteTextures", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glDeleteTextures(int n, ref int textures);
		[DllImport("opengl32.dll", EntryPoint = "glDisableClientState", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glDisableClientState(int array);
		/// <summary>
		/// Draws count vertices starting at index first from the enabled client arrays.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glDrawArrays", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glDrawArrays(int mode, int first, int count);
		/// <summary>
		/// indices is read during the call. With an ELEMENT_ARRAY_BUFFER_ARB bound, it is taken as
		/// a byte offset into that buffer, so (void*)0 starts at the first index.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glDrawElements", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void glDrawElements(int mode, int count, int type, void* indices);
		/// <summary>
		/// Writes the rectangle at the current raster position set by glRasterPos. glPixelZoom(1,
		/// -1) draws rows top-down for images stored that way.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glDrawPixels", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glDrawPixels(int width, int height, int format, int type, IntPtr pixels);
		[DllImport("opengl32.dll", EntryPoint = "glEnableClientState", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glEnableClientState(int array);
		[DllImport("opengl32.dll", EntryPoint = "glEnd", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glEnd();
		[DllImport("opengl32.dll", EntryPoint = "glEndList", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glEndList();
		[DllImport("opengl32.dll", EntryPoint = "glFinish", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glFinish();
		[DllImport("opengl32.dll", EntryPoint = "glFlush", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glFlush();
		[DllImport("opengl32.dll", EntryPoint = "glFrontFace", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glFrontFace(int mode);
		/// <summary>
		/// Returns the first of range consecutive list names, or 0 when they cannot be allocated.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glGenLists", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern int glGenLists(int range);
		/// <summary>
		/// Only one int is received, so n must be 1.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glGenTextures", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glGenTextures(int n, out int textures);
		/// <summary>
		/// Returns and clears one error flag per call; call repeatedly until it returns 0 to clear
		/// them all.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glGetError", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern int glGetError();
		/// <summary>
		/// The out float overload suits single-valued queries. The array overload must be large
		/// enough for the whole answer, such as 2 floats for Constants.GL_LINE_WIDTH_RANGE.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glGetFloatv", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glGetFloatv(int pname, out float parameters);
		[DllImport("opengl32.dll", EntryPoint = "glGetFloatv", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glGetFloatv(int pname, float[] parameters);
		[DllImport("opengl32.dll", EntryPoint = "glGetIntegerv", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glGetIntegerv(int pname, out int parameters);
		[DllImport("opengl32.dll", EntryPoint = "glGetIntegerv", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glGetIntegerv(int pname, int[] parameters);
		[DllImport("opengl32.dll", EntryPoint = "glGetTexImage", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glGetTexImage(int target, int level, int format, int type, IntPtr pixels);
		[DllImport("opengl32.dll", EntryPoint = "glIsEnabled", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern int glIsEnabled(int cap);
		[DllImport("opengl32.dll", EntryPoint = "glLineWidth", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glLineWidth(float width);
		/// <summary>
		/// Sets the offset that glCallLists adds to each entry it reads.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glListBase", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glListBase(int listBase);
		[DllImport("opengl32.dll", EntryPoint = "glLoadIdentity", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glLoadIdentity();
		[DllImport("opengl32.dll", EntryPoint = "glMatrixMode", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glMatrixMode(int mode);
		/// <summary>
		/// Multiplies the current matrix by 16 doubles in column-major order; a translation sits in
		/// elements 12, 13 and 14.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glMultMatrixd", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glMultMatrixd(double[] m);
		[DllImport("opengl32.dll", EntryPoint = "glNewList", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glNewList(int list, int mode);
		[DllImport("opengl32.dll", EntryPoint = "glNormal3d", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glNormal3d(double nx, double ny, double nz);
		[DllImport("opengl32.dll", EntryPoint = "glNormal3f", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glNormal3f(float nx, float ny, float nz);
		[DllImport("opengl32.dll", EntryPoint = "glOrtho", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);
		/// <summary>
		/// Sets the GL_UNPACK_ and related pixel storage values that govern how later pixel and
		/// texture uploads read memory.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glPixelStorei", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPixelStorei(int pname, int param);
		[DllImport("opengl32.dll", EntryPoint = "glPixelTransferi", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPixelTransferi(int pname, int param);
		[DllImport("opengl32.dll", EntryPoint = "glPixelZoom", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPixelZoom(float xfactor, float yfactor);
		/// <summary>
		/// glPolygonMode(GL_FRONT_AND_BACK, GL_LINE) draws polygons as outlines; GL_FILL restores
		/// solid faces.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glPolygonMode", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPolygonMode(int face, int mode);
		/// <summary>
		/// Depth shift = factor * slope + units * smallest resolvable depth step; it applies only
		/// while GL_POLYGON_OFFSET_FILL is enabled.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glPolygonOffset", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPolygonOffset(float factor, float units);
		/// <summary>
		/// glPopAttrib restores the groups saved by the last glPushAttrib, and glPopMatrix the
		/// matrix from the last glPushMatrix in the same mode. Each push needs exactly one pop.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glPopAttrib", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPopAttrib();
		[DllImport("opengl32.dll", EntryPoint = "glPopMatrix", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPopMatrix();
		[DllImport("opengl32.dll", EntryPoint = "glPushAttrib", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPushAttrib(int mask);
		[DllImport("opengl32.dll", EntryPoint = "glPushMatrix", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glPushMatrix();
		/// <summary>
		/// Sets the window position passed through the current matrices for glDrawPixels.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glRasterPos2i", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glRasterPos2i(int x, int y);
		[DllImport("opengl32.dll", EntryPoint = "glRasterPos3f", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glRasterPos3f(float x, float y, float z);
		[DllImport("opengl32.dll", EntryPoint = "glRotated", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glRotated(double angle, double x, double y, double z);
		[DllImport("opengl32.dll", EntryPoint = "glRotatef", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glRotatef(float angle, float x, float y, float z);
		[DllImport("opengl32.dll", EntryPoint = "glScaled", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glScaled(double x, double y, double z);
		[DllImport("opengl32.dll", EntryPoint = "glScalef", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glScalef(float x, float y, float z);
		[DllImport("opengl32.dll", EntryPoint = "glShadeModel", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glShadeModel(int mode);
		[DllImport("opengl32.dll", EntryPoint = "glTexCoord2d", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexCoord2d(double s, double t);
		[DllImport("opengl32.dll", EntryPoint = "glTexCoord2f", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexCoord2f(float s, float t);
		[DllImport("opengl32.dll", EntryPoint = "glTexCoordPointer", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexCoordPointer(int size, int type, int stride, IntPtr pointer);
		[DllImport("opengl32.dll", EntryPoint = "glTexCoordPointer", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexCoordPointer(int size, int type, int stride, float[] pointer);
		[DllImport("opengl32.dll", EntryPoint = "glTexEnvi", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexEnvi(int target, int pname, int param);
		[DllImport("opengl32.dll", EntryPoint = "glTexGenfv", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexGenfv(int coord, int pname, float[] parameters);
		[DllImport("opengl32.dll", EntryPoint = "glTexGeni", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexGeni(int coord, int pname, int param);
		/// <summary>
		/// With IntPtr.Zero as pixels, storage is allocated without data, ready for
		/// glTexSubImage2D. OpenGL 1.x without extensions requires power-of-two widths and heights.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glTexImage2D", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, IntPtr pixels);
		[DllImport("opengl32.dll", EntryPoint = "glTexParameterfv", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexParameterfv(int target, int pname, float[] parameters);
		[DllImport("opengl32.dll", EntryPoint = "glTexParameteri", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexParameteri(int target, int pname, int param);
		/// <summary>
		/// Replaces a width-by-height block at (xoffset, yoffset) of an existing texture level
		/// without reallocating it.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glTexSubImage2D", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTexSubImage2D(int target, int level, int xoffset, int yoffset, int width, int height, int format, int type, IntPtr pixels);
		[DllImport("opengl32.dll", EntryPoint = "glTranslated", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTranslated(double x, double y, double z);
		[DllImport("opengl32.dll", EntryPoint = "glTranslatef", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glTranslatef(float x, float y, float z);
		[DllImport("opengl32.dll", EntryPoint = "glVertex2d", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glVertex2d(double x, double y);
		[DllImport("opengl32.dll", EntryPoint = "glVertex3d", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glVertex3d(double x, double y, double z);
		[DllImport("opengl32.dll", EntryPoint = "glVertex3f", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glVertex3f(float x, float y, float z);
		/// <summary>
		/// Client arrays are read when glDrawArrays or glDrawElements runs, not when the pointer is
		/// set. The memory behind the IntPtr must stay in place until drawing ends; with a bound
		/// ARRAY_BUFFER_ARB, the IntPtr is a byte offset into that buffer.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glVertexPointer", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glVertexPointer(int size, int type, int stride, IntPtr pointer);
		[DllImport("opengl32.dll", EntryPoint = "glVertexPointer", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glVertexPointer(int size, int type, int stride, float[] pointer);

		/// <summary>
		/// Delegate types for entry points that are not imported above; a function pointer must be
		/// turned into one of these before it can be called. The count parameter gives the number
		/// of elements in the array.
		/// </summary>
		public delegate void glMultiTexCoord2fARB(int target, float s, float t);
		public delegate void glNormalPointerEXT02(int type, int stride, int count, float[] pointer);
		public delegate void glTexCoordPointerEXT02(int size, int type, int stride, int count, float[] pointer);
		public delegate void glVertexPointerEXT02(int size, int type, int stride, int count, float[] pointer);
		[CLSCompliant(false)]
		public unsafe delegate void glNormalPointerEXT10(int type, int stride, int count, void* pointer);
		[CLSCompliant(false)]
		public unsafe delegate void glTexCoordPointerEXT10(int size, int type, int stride, int count, void* pointer);
		[CLSCompliant(false)]
		public unsafe delegate void glVertexPointerEXT10(int size, int type, int stride, int count, void* pointer);
		/// <summary>
		/// Returns the address of the bound buffer's storage, valid only until glUnmapBufferARB. A
		/// zero return from unmap means the contents were lost and must be uploaded again.
		/// </summary>
		public delegate IntPtr glMapBufferARB(int target, int access);
		public delegate int glUnmapBufferARB(int target);
	}

	/// <summary>The OpenGL, pixel-format and GDI values the OpenGL renderer names through Constants.</summary>
	public sealed class Constants
	{
		/// <summary>
		/// The private constructor prevents instances; the class holds only constants.
		/// </summary>
		private Constants()
		{
		}

		/// <summary>
		/// A GetDeviceCaps index for the colour bits per pixel of a device, not an OpenGL value.
		/// </summary>
		public const int BITSPIXEL = 12;
		public const int GL_ACCUM_BUFFER_BIT = 0x00000200;
		public const int GL_ACCUM_RED_BITS = 0x0D58;
		public const int GL_ALPHA = 0x1906;
		public const int GL_ALPHA_BITS = 0x0D55;
		public const int GL_BGRA = 0x80E1;
		public const int GL_BLEND = 0x0BE2;
		public const int GL_COMPILE = 0x1300;
		public const int GL_DEPTH_BITS = 0x0D56;
		public const int GL_DEPTH_TEST = 0x0B71;
		/// <summary>
		/// GL_VENDOR, GL_VERSION and GL_EXTENSIONS name the strings returned by glGetString.
		/// </summary>
		public const int GL_EXTENSIONS = 0x1F03;
		public const int GL_LIGHT0 = 0x4000;
		public const int GL_LIGHTING = 0x0B50;
		public const int GL_LINES = 0x0001;
		public const int GL_LINE_STRIP = 0x0003;
		public const int GL_LINE_WIDTH_GRANULARITY = 0x0B23;
		/// <summary>
		/// Range queries return two floats (minimum and maximum), so they need the array overload
		/// of glGetFloatv.
		/// </summary>
		public const int GL_LINE_WIDTH_RANGE = 0x0B22;
		/// <summary>
		/// A single int query; with a result of 4096, a larger image has to be split into tiles no
		/// larger than that.
		/// </summary>
		public const int GL_MAX_TEXTURE_SIZE = 0x0D33;
		public const int GL_MAX_TEXTURE_UNITS = 0x84E2;
		public const int GL_MODELVIEW = 0x1700;
		/// <summary>
		/// With glBlendFunc(GL_SRC_ALPHA, GL_ONE_MINUS_SRC_ALPHA), the result is src*a + dst*(1-a).
		/// For a = 0.25, src 200 and dst 100, the result is 125.
		/// </summary>
		public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
		public const int GL_POINT_SIZE_GRANULARITY = 0x0B13;
		public const int GL_POINT_SIZE_RANGE = 0x0B12;
		public const int GL_PROJECTION = 0x1701;
		public const int GL_QUADS = 0x0007;
		public const int GL_SRC_ALPHA = 0x0302;
		public const int GL_STENCIL = 0x1802;
		public const int GL_STENCIL_BITS = 0x0D57;
		public const int GL_TRIANGLE_STRIP = 0x0005;
		public const int GL_UNPACK_ROW_LENGTH = 0x0CF2;
		public const int GL_UNSIGNED_BYTE = 0x1401;
		public const int GL_VENDOR = 0x1F00;
		public const int GL_VERSION = 0x1F02;
		/// <summary>
		/// Pixel-format flags combine by OR: draw to window, support OpenGL and double buffer
		/// together give 0x25.
		/// </summary>
		public const int PFD_DOUBLEBUFFER = 0x00000001;
		public const int PFD_DRAW_TO_WINDOW = 0x00000004;
		public const int PFD_DRAW_TO_BITMAP = 0x00000008;
		public const int PFD_SUPPORT_OPENGL = 0x00000020;
		public const int PFD_SWAP_EXCHANGE = 0x00000200;
		/// <summary>
		/// A byte because the pixel-type field of a pixel format descriptor is one byte.
		/// </summary>
		public const byte PFD_TYPE_RGBA = 0;
	}
}
