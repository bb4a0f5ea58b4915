/*
 * Exposes OpenGL to managed code in two ways: core functions in the system OpenGL library are
 * bound directly through static extern declarations, while extension functions are described only
 * by delegate types whose instances GetAddress builds at run time from a native entry point looked
 * up by name. A few static helpers sit on top of the direct bindings, turning a bool into an
 * enable or disable call, a packed int into three color bytes and a native string pointer into a
 * managed string. The class holds no state and its constructor is private, so every member is
 * reached statically. An extension delegate can only be invoked after GetAddress has returned a
 * non-null instance for its exact entry point name, cast to the matching delegate type.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Bindings.Graphics.OpenGL
{
	/// <summary>
	///     This class wraps all the native OpenGL calls
	/// </summary>
	public sealed partial class Gl
	{
		#region 1.0 Core methods

		/// <summary>
		/// EntryPoint with ExactSpelling makes the runtime look up exactly this export name, and
		/// StdCall matches the convention of the Windows OpenGL library;
		/// SuppressUnmanagedCodeSecurity skips the per-call stack walk for unmanaged code
		/// permission. OpenGL maps signed int color components linearly so that int.MaxValue is
		/// full intensity, so a red of 255 here gives only about 255 / 2147483647, roughly 1.2e-7,
		/// of full red, unlike the byte scale of glColor3ub.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glColor3i", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glColor3i(int red, int green, int blue);

		/// <summary>
		/// Byte components are scaled so 0 maps to 0.0 and 255 to 1.0, and 128 gives about 0.502;
		/// the glRGB helpers for bytes and packed colors route through this import.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glColor3ub", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glColor3ub(byte red, byte green, byte blue);

		/// <summary>
		/// capability is a GL enum value passed through unchanged; glEnableState chooses between
		/// this import and glEnable using the same value.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glDisable", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glDisable(int capability);

		/// <summary>
		/// Enable and disable change state of the GL context current on the calling thread, so they
		/// act only when a context is current there.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glEnable", ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		public static extern void glEnable(int capability);

		/// <summary>
		/// Kept private because the native call returns a pointer to a string owned by the GL
		/// implementation; the public glGetString wrapper converts it. EntryPoint maps this renamed
		/// method onto the native glGetString export so the managed wrapper can use the plain name.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "glGetString", CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		private static extern IntPtr glGetStringInternal(int name);

		#endregion 1.0 Core methods

		#region Constructors

		/// <summary>
		///     Empty private constructor
		/// </summary>
		private Gl()
		{
		}

		#endregion Constructors

		#region Native OpenGL functions

		// Core methods
		public static string glGetString(int name)
		{
			// Copies the native null-terminated ANSI text into a new managed string, so the result
			// does not depend on the GL-owned memory afterwards. OpenGL returns a zero pointer on
			// error, and PtrToStringAnsi turns a zero pointer into null, so callers can receive
			// null rather than an empty string.
			return Marshal.PtrToStringAnsi(glGetStringInternal(name));
		}

		/// <summary>
		///     Returns a gl extension delegate from it's particular string
		/// </summary>
		/// <param name="extension">The extension string (i.e. glActiveStencilFaceEXT)</param>
		/// <param name="t">The extension delegate type</param>
		public static Delegate GetAddress(string extension, Type t)
		{
			// The lookup uses the exact name including any suffix, so glBlendEquation and
			// glBlendEquationEXT are separate lookups whose results can differ; the next step
			// treats a zero address as not available.
			var addr = Wgl.wglGetProcAddress(extension);
			// Returns null instead of throwing when the entry point is missing, so callers must
			// check before invoking. Otherwise t must be a non-generic delegate type whose
			// parameters match the native function; GetDelegateForFunctionPointer cannot verify
			// that, and a wrong type breaks the call at run time. Example:
			// GetAddress("glActiveTextureARB", typeof(glActiveTextureARB)) is cast by the caller
			// to glActiveTextureARB before use.
			return addr != IntPtr.Zero ? Marshal.GetDelegateForFunctionPointer(addr, t) : null;
		}

		#endregion Native OpenGL functions

		#region Wrappers

		/// <summary>
		///     Enables or disables mode based upon the bool
		/// </summary>
		/// <param name="capability">Mode of OpenGL to enable/disable</param>
		/// <param name="bEnable">Whether to enable (true)/disable(false) the mode</param>
		public static void glEnableState(int capability, bool bEnable)
		{
			// true calls glEnable and false calls glDisable with the same capability, so a flag
			// can be applied in one call; glEnableState(cap, false) does exactly what
			// glDisable(cap) does.
			if (bEnable) glEnable(capability);
			else glDisable(capability);
		}

		/// <summary>
		/// Passes the three bytes straight to glColor3ub, so each 0 to 255 component lands on 0.0
		/// to 1.0.
		/// </summary>
		public static void glRGB(byte r, byte g, byte b)
		{
			glColor3ub(r, g, b);
		}

		/// <summary>
		/// Uses the int form, where full intensity is int.MaxValue rather than 255. A call with
		/// plain literals such as glRGB(255, 0, 0) binds to this overload because literals are int;
		/// casting the arguments to byte selects the byte overload instead.
		/// </summary>
		public static void glRGB(int r, int g, int b)
		{
			glColor3i(r, g, b);
		}

		public static void glRGB(int color)
		{
			// Unpacks a color stored with red in the lowest byte, green in the next and blue in
			// the third, ignoring the top byte. Example: 0x00FF8040 yields red 0x40 (64), green
			// 0x80 (128) and blue 0xFF (255), which glColor3ub turns into about 0.25, 0.50 and
			// 1.0.
			glColor3ub(GetRValue(color), GetGValue(color), GetBValue(color));
		}

		static byte GetRValue(int rgb)
		{
			// The unchecked cast keeps only the low 8 bits and never throws, even when the project
			// compiles with overflow checking; -1 yields 255.
			return unchecked((byte)rgb);
		}

		static byte GetGValue(int rgb)
		{
			// Shifts green into the low byte before truncating; a negative int shifts in ones from
			// the left, but only the low byte survives the cast, so the sign has no effect on the
			// result.
			return unchecked((byte)(rgb >> 8));
		}

		static byte GetBValue(int rgb)
		{
			// Same pattern with a 16-bit shift for blue; bits 24 to 31 fall away in the cast,
			// which is why the top byte of a packed color never matters.
			return unchecked((byte)(rgb >> 16));
		}

		#endregion Wrappers

		#region Delegates

		#region GL_EXT_stencil_two_side

		/// <summary>
		/// Delegate types from here on have no body; an instance exists only once GetAddress has
		/// resolved the matching entry point, and its parameter list must match the native
		/// function. Without UnmanagedFunctionPointerAttribute, a delegate made from a native
		/// pointer uses the platform default convention, which on Windows is StdCall like the
		/// direct imports above.
		/// </summary>
		public delegate void glActiveStencilFaceEXT(int face);

		#endregion GL_EXT_stencil_two_side

		#region GL_ARB_multitexture

		/// <summary>
		/// texture is a texture unit enum, not a zero-based index: unit 2 is the enum for the first
		/// unit plus 2.
		/// </summary>
		public delegate void glActiveTextureARB(int texture);

		#endregion GL_ARB_multitexture

		#region GL_ATI_fragment_shader

		/// <summary>
		/// Each source operand is passed as a triple of argument, replicate and modifier values;
		/// the 1, 2 and 3 suffixes give the number of source triples, so the parameter count grows
		/// by three per step, 6, 9 and 12.
		/// </summary>
		public delegate void glAlphaFragmentOp1ATI(int op, int dst, int dstMod, int arg1, int arg1Rep, int arg1Mod);
		public delegate void glAlphaFragmentOp2ATI(int op, int dst, int dstMod, int arg1, int arg1Rep, int arg1Mod, int arg2, int arg2Rep, int arg2Mod);
		public delegate void glAlphaFragmentOp3ATI(int op, int dst, int dstMod, int arg1, int arg1Rep, int arg1Mod, int arg2, int arg2Rep, int arg2Mod, int arg3, int arg3Rep, int arg3Mod);
		public delegate void glApplyTextureEXT(int mode);

		#endregion GL_ATI_fragment_shader

		#region GL_NV_vertex_program

		/// <summary>
		/// The four delegates bind one native function with different managed shapes for the id and
		/// residence arguments. 01 passes the address of one int each, which fits n of 1; 02 pins
		/// two int arrays during the call; 03 takes memory the caller already holds; 04 takes raw
		/// pointers and needs an unsafe context. The int result is a GL boolean, nonzero when every
		/// listed program is resident.
		/// </summary>
		public delegate int glAreProgramsResidentNV01(int n, ref int ids, out int residences);
		public delegate int glAreProgramsResidentNV02(int n, int[] ids, int[] residences);
		public delegate int glAreProgramsResidentNV03(int n, IntPtr ids, IntPtr residences);
		/// <summary>
		/// CLSCompliant(false) marks signatures with pointers or unsigned types, which languages
		/// limited to the Common Language Specification cannot call; every later delegate with such
		/// parameters carries the same attribute.
		/// </summary>
		[CLSCompliant(false)]
		public unsafe delegate int glAreProgramsResidentNV04(int n, int* ids, int* residences);

		#endregion GL_NV_vertex_program

		#region GL_EXT_texture_object

		/// <summary>
		/// Same four-way layout as the program residency delegates, applied to texture names;
		/// residences holds one flag per texture, so with 02 the residences array needs at least n
		/// elements.
		/// </summary>
		public delegate int glAreTexturesResidentEXT01(int n, ref int textures, out int residences);
		public delegate int glAreTexturesResidentEXT02(int n, int[] textures, int[] residences);
		public delegate int glAreTexturesResidentEXT03(int n, IntPtr textures, IntPtr residences);
		[CLSCompliant(false)]
		public unsafe delegate int glAreTexturesResidentEXT04(int n, int* textures, int* residences);

		#endregion GL_EXT_texture_object

		#region GL_EXT_vertex_array

		/// <summary>
		/// i is an element index into the currently enabled vertex arrays; one element is taken
		/// from each enabled array at that index.
		/// </summary>
		public delegate void glArrayElementEXT(int i);

		#endregion GL_EXT_vertex_array

		#region GL_ATI_pn_triangles

		/// <summary>
		/// Every argument is a plain int, so no managed memory is pinned; buffer and offset
		/// identify data already held by GL.
		/// </summary>
		public delegate void glArrayObjectATI(int arrayId, int size, int type, int stride, int buffer, int offset);

		#endregion GL_ATI_pn_triangles

		#region GL_ARB_shader_objects

		/// <summary>
		/// Shader object handles are carried as IntPtr, matching the pointer width of the process;
		/// the same IntPtr values are then passed to glCompileShaderARB and the other shader object
		/// calls here.
		/// </summary>
		public delegate void glAttachObjectARB(IntPtr containerObj, IntPtr obj);

		#endregion GL_ARB_shader_objects

		#region GL_ATI_fragment_shader

		/// <summary>
		/// Takes no arguments; it acts on the fragment shader currently bound with
		/// glBindFragmentShaderATI.
		/// </summary>
		public delegate void glBeginFragmentShaderATI();

		#endregion GL_ATI_fragment_shader

		#region GL_NV_occlusion_query

		/// <summary>
		/// id names an occlusion query object; the counted drawing is what happens between this
		/// begin and the matching end.
		/// </summary>
		public delegate void glBeginOcclusionQueryNV(int id);

		#endregion GL_NV_occlusion_query

		#region GL_ARB_occlusion_query

		/// <summary>
		/// target selects the kind of query and id the query object; two ints, so nothing is
		/// marshaled beyond plain values.
		/// </summary>
		public delegate void glBeginQueryARB(int target, int id);
		public delegate void glBeginVertexShaderEXT();

		#endregion GL_ARB_occlusion_query

		#region GL_ARB_vertex_shader

		/// <summary>
		/// name is marshaled as a null-terminated ANSI string only for the duration of the call, so
		/// the managed string need not be kept; the location takes effect when the program object
		/// is next linked.
		/// </summary>
		public delegate void glBindAttribLocationARB(IntPtr programObj, int index, string name);

		#endregion GL_ARB_vertex_shader

		#region GL_ARB_vertex_buffer_object

		/// <summary>
		/// 01 and 02 differ only in int or uint for the buffer name; both pass the same 32 bits, so
		/// a name above int.MaxValue shows as negative through 01 but reaches GL unchanged. Buffer
		/// 0 unbinds the target.
		/// </summary>
		public delegate void glBindBufferARB01(int target, int buffer);
		[CLSCompliant(false)]
		public delegate void glBindBufferARB02(int target, uint buffer);

		#endregion GL_ARB_vertex_buffer_object

		#region GL_ATI_fragment_shader

		public delegate void glBindFragmentShaderATI(int id);
		/// <summary>
		/// These return an id for a value the vertex shader can read, so the caller keeps the int
		/// result and uses it later as an operand.
		/// </summary>
		public delegate int glBindLightParameterEXT(int light, int parameterValue);
		public delegate int glBindMaterialParameterEXT(int face, int parameterValue);
		public delegate int glBindParameterEXT(int parameterValue);

		#endregion GL_ATI_fragment_shader

		#region GL_ARB_vertex_program

		/// <summary>
		/// program names a program object for target; binding 0 returns target to its default
		/// program.
		/// </summary>
		public delegate void glBindProgramARB(int target, int program);

		#endregion GL_ARB_vertex_program

		#region GL_NV_vertex_program

		public delegate void glBindProgramNV(int target, int id);

		#endregion GL_NV_vertex_program

		#region GL_EXT_vertex_shader

		public delegate int glBindTexGenParameterEXT(int unit, int coord, int parameterValue);
		/// <summary>
		/// texture 0 selects the default texture of target rather than a generated texture name.
		/// </summary>
		public delegate void glBindTextureEXT(int target, int texture);
		public delegate int glBindTextureUnitParameterEXT(int unit, int parameterValue);
		public delegate void glBindVertexShaderEXT(int id);

		#endregion GL_EXT_vertex_shader

		#region GL_ARB_imaging

		/// <summary>
		/// Core and EXT names share a signature but are separate entry points, so each is looked up
		/// under its own name; having one resolved says nothing about the other.
		/// </summary>
		public delegate void glBlendColor(float red, float green, float blue, float alpha);
		public delegate void glBlendColorEXT(float red, float green, float blue, float alpha);
		public delegate void glBlendEquation(int mode);
		public delegate void glBlendEquationEXT(int mode);

		#endregion GL_ARB_imaging

		#region GL_EXT_blend_func_separate

		/// <summary>
		/// Color and alpha factors are set separately, in the order source RGB, destination RGB,
		/// source alpha, destination alpha; a swapped pair still compiles because all four are int.
		/// </summary>
		public delegate void glBlendFuncSeparateEXT(int sfactorRGB, int dfactorRGB, int sfactorAlpha, int dfactorAlpha);

		#endregion GL_EXT_blend_func_separate

		#region GL_ARB_vertex_buffer_object

		/// <summary>
		/// Variants 01 to 10 here and in the later groups share one native function and differ only
		/// in the type of the data argument: short, float, int, IntPtr, byte, double, uint, sbyte,
		/// ushort and void pointer. Arrays are pinned and passed as a pointer to their first
		/// element. size counts bytes, not elements, and is IntPtr because the native size type is
		/// pointer-sized: 100 floats need new IntPtr(400).
		/// </summary>
		public delegate void glBufferDataARB01(int target, IntPtr size, short[] data, int usage);
		public delegate void glBufferDataARB02(int target, IntPtr size, float[] data, int usage);
		public delegate void glBufferDataARB03(int target, IntPtr size, int[] data, int usage);
		/// <summary>
		/// The IntPtr and void pointer forms take an address the caller owns; a zero address
		/// allocates the store of the given size without copying any data.
		/// </summary>
		public delegate void glBufferDataARB04(int target, IntPtr size, IntPtr data, int usage);
		public delegate void glBufferDataARB05(int target, IntPtr size, byte[] data, int usage);
		public delegate void glBufferDataARB06(int target, IntPtr size, double[] data, int usage);
		[CLSCompliant(false)]
		public delegate void glBufferDataARB07(int target, IntPtr size, uint[] data, int usage);
		[CLSCompliant(false)]
		public delegate void glBufferDataARB08(int target, IntPtr size, sbyte[] data, int usage);
		[CLSCompliant(false)]
		public delegate void glBufferDataARB09(int target, IntPtr size, ushort[] data, int usage);
		[CLSCompliant(false)]
		public unsafe delegate void glBufferDataARB10(int target, IntPtr size, void* data, int usage);
		/// <summary>
		/// offset and size are both byte counts: writing 10 floats from the fifth float of the
		/// buffer uses offset new IntPtr(16) and size new IntPtr(40). The range must lie inside the
		/// store created by glBufferDataARB, or GL rejects the call.
		/// </summary>
		public delegate void glBufferSubDataARB01(int target, IntPtr offset, IntPtr size, short[] data);
		public delegate void glBufferSubDataARB02(int target, IntPtr offset, IntPtr size, float[] data);
		public delegate void glBufferSubDataARB03(int target, IntPtr offset, IntPtr size, int[] data);
		public delegate void glBufferSubDataARB04(int target, IntPtr offset, IntPtr size, IntPtr data);
		public delegate void glBufferSubDataARB05(int target, IntPtr offset, IntPtr size, byte[] data);
		public delegate void glBufferSubDataARB06(int target, IntPtr offset, IntPtr size, double[] data);
		[CLSCompliant(false)]
		public delegate void glBufferSubDataARB07(int target, IntPtr offset, IntPtr size, uint[] data);
		[CLSCompliant(false)]
		public delegate void glBufferSubDataARB08(int target, IntPtr offset, IntPtr size, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glBufferSubDataARB09(int target, IntPtr offset, IntPtr size, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glBufferSubDataARB10(int target, IntPtr offset, IntPtr size, void* data);

		#endregion GL_ARB_vertex_buffer_object

		#region GL_ARB_multitexture

		/// <summary>
		/// Selects the unit that client-side texture coordinate array calls affect, kept separate
		/// from the unit chosen by glActiveTextureARB, so the two can point at different units.
		/// </summary>
		public delegate void glClientActiveTextureARB(int texture);

		#endregion GL_ARB_multitexture

		#region GL_EXT_vertex_weighting

		/// <summary>
		/// streamId is a plain enum value; it selects which vertex stream later client-side calls
		/// apply to.
		/// </summary>
		public delegate void glClientActiveVertexStream(int streamId);

		#endregion GL_EXT_vertex_weighting

		#region GL_NV_half_float

		// 3fs
		public delegate void glColor3hNV01(short red, short green, short blue);
		/// <summary>
		/// Half floats travel as raw 16-bit patterns in short or ushort, not as numbers to convert:
		/// 1.0 is 0x3C00 (15360), so passing 1 gives a tiny subnormal value rather than one.
		/// </summary>
		[CLSCompliant(false)]
		public delegate void glColor3hNV02(ushort red, ushort green, ushort blue);

		// 3fvs
		public delegate void glColor3hvNV01(short[] v);
		/// <summary>
		/// Vector forms read three consecutive halves; the ref forms pass the address of the given
		/// value, so the storage must hold all three from there on, as with ref v[0] of an array of
		/// at least three.
		/// </summary>
		public delegate void glColor3hvNV02(ref short v);
		public delegate void glColor3hvNV03(IntPtr v);
		[CLSCompliant(false)]
		public delegate void glColor3hvNV04(ref ushort v);
		[CLSCompliant(false)]
		public delegate void glColor3hvNV05(ushort[] v);
		[CLSCompliant(false)]
		public unsafe delegate void glColor3hvNV06(ushort* v);

		// 4fs
		public delegate void glColor4hNV01(short red, short green, short blue, short alpha);
		/// <summary>
		/// Four-component forms add alpha; signed and unsigned variants pass identical bits, so the
		/// choice only follows the caller's storage type.
		/// </summary>
		[CLSCompliant(false)]
		public delegate void glColor4hNV02(ushort red, ushort green, ushort blue, ushort alpha);

		// 4fvs
		public delegate void glColor4hvNV01(short[] v);
		/// <summary>
		/// Vector forms here read four halves including alpha, so an array passed to 01 or 05 needs
		/// at least four elements.
		/// </summary>
		public delegate void glColor4hvNV02(ref short v);
		public delegate void glColor4hvNV03(IntPtr v);
		[CLSCompliant(false)]
		public delegate void glColor4hvNV04(ref ushort v);
		[CLSCompliant(false)]
		public delegate void glColor4hvNV05(ushort[] v);
		[CLSCompliant(false)]
		public unsafe delegate void glColor4hvNV06(ushort* v);

		#endregion GL_NV_half_float

		#region GL_ATI_fragment_shader

		/// <summary>
		/// Color variants add dstMask after dst, selecting which destination channels are written,
		/// so each has one more parameter than the matching alpha form: 7, 10 and 13.
		/// </summary>
		public delegate void glColorFragmentOp1ATI(int op, int dst, int dstMask, int dstMod, int arg1, int arg1Rep, int arg1Mod);
		public delegate void glColorFragmentOp2ATI(int op, int dst, int dstMask, int dstMod, int arg1, int arg1Rep, int arg1Mod, int arg2, int arg2Rep, int arg2Mod);
		public delegate void glColorFragmentOp3ATI(int op, int dst, int dstMask, int dstMod, int arg1, int arg1Rep, int arg1Mod, int arg2, int arg2Rep, int arg2Mod, int arg3, int arg3Rep, int arg3Mod);

		#endregion GL_ATI_fragment_shader

		#region GL_EXT_vertex_array

		/// <summary>
		/// GL keeps this pointer and reads colors at draw time, while a managed array passed here
		/// is pinned only during the call and may move afterwards. Memory that has to stay put,
		/// such as the address of a pinned handle, fits form 04 or 10. stride is the byte distance
		/// between colors with 0 meaning tightly packed, and count is the number of colors
		/// available.
		/// </summary>
		public delegate void glColorPointerEXT01(int size, int type, int stride, int count, short[] pointer);
		public delegate void glColorPointerEXT02(int size, int type, int stride, int count, float[] pointer);
		public delegate void glColorPointerEXT03(int size, int type, int stride, int count, int[] pointer);
		public delegate void glColorPointerEXT04(int size, int type, int stride, int count, IntPtr pointer);
		public delegate void glColorPointerEXT05(int size, int type, int stride, int count, byte[] pointer);
		public delegate void glColorPointerEXT06(int size, int type, int stride, int count, double[] pointer);
		[CLSCompliant(false)]
		public delegate void glColorPointerEXT07(int size, int type, int stride, int count, uint[] pointer);
		[CLSCompliant(false)]
		public delegate void glColorPointerEXT08(int size, int type, int stride, int count, sbyte[] pointer);
		[CLSCompliant(false)]
		public delegate void glColorPointerEXT09(int size, int type, int stride, int count, ushort[] pointer);
		[CLSCompliant(false)]
		public unsafe delegate void glColorPointerEXT10(int size, int type, int stride, int count, void* pointer);

		#endregion GL_EXT_vertex_array

		#region GL_SGI_color_table

		/// <summary>
		/// start and count pick a range of palette entries to replace: start 16 with count 8
		/// rewrites entries 16 through 23. format and type tell GL how to read the data,
		/// independent of the managed element type the variant uses.
		/// </summary>
		public delegate void glColorSubTable01(int target, int start, int count, int format, int type, short[] data);
		public delegate void glColorSubTable02(int target, int start, int count, int format, int type, float[] data);
		public delegate void glColorSubTable03(int target, int start, int count, int format, int type, int[] data);
		public delegate void glColorSubTable04(int target, int start, int count, int format, int type, IntPtr data);
		public delegate void glColorSubTable05(int target, int start, int count, int format, int type, byte[] data);
		public delegate void glColorSubTable06(int target, int start, int count, int format, int type, double[] data);
		[CLSCompliant(false)]
		public delegate void glColorSubTable07(int target, int start, int count, int format, int type, uint[] data);
		[CLSCompliant(false)]
		public delegate void glColorSubTable08(int target, int start, int count, int format, int type, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glColorSubTable09(int target, int start, int count, int format, int type, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glColorSubTable10(int target, int start, int count, int format, int type, void* data);

		#endregion GL_SGI_color_table

		#region GL_EXT_paletted_texture

		/// <summary>
		/// Same shape and variant numbering as glColorSubTable, bound to the EXT entry point, which
		/// GetAddress resolves separately.
		/// </summary>
		public delegate void glColorSubTableEXT01(int target, int start, int count, int format, int type, short[] data);
		public delegate void glColorSubTableEXT02(int target, int start, int count, int format, int type, float[] data);
		public delegate void glColorSubTableEXT03(int target, int start, int count, int format, int type, int[] data);
		public delegate void glColorSubTableEXT04(int target, int start, int count, int format, int type, IntPtr data);
		public delegate void glColorSubTableEXT05(int target, int start, int count, int format, int type, byte[] data);
		public delegate void glColorSubTableEXT06(int target, int start, int count, int format, int type, double[] data);
		[CLSCompliant(false)]
		public delegate void glColorSubTableEXT07(int target, int start, int count, int format, int type, uint[] data);
		[CLSCompliant(false)]
		public delegate void glColorSubTableEXT08(int target, int start, int count, int format, int type, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glColorSubTableEXT09(int target, int start, int count, int format, int type, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glColorSubTableEXT10(int target, int start, int count, int format, int type, void* data);

		#endregion GL_EXT_paletted_texture

		#region GL_SGI_color_table

		/// <summary>
		/// width is the number of table entries; internalformat says how GL stores them, while
		/// format and type say how the supplied table is read.
		/// </summary>
		public delegate void glColorTable01(int target, int internalformat, int width, int format, int type, short[] table);
		public delegate void glColorTable02(int target, int internalformat, int width, int format, int type, float[] table);
		public delegate void glColorTable03(int target, int internalformat, int width, int format, int type, int[] table);
		public delegate void glColorTable04(int target, int internalformat, int width, int format, int type, IntPtr table);
		public delegate void glColorTable05(int target, int internalformat, int width, int format, int type, byte[] table);
		public delegate void glColorTable06(int target, int internalformat, int width, int format, int type, double[] table);
		[CLSCompliant(false)]
		public delegate void glColorTable07(int target, int internalformat, int width, int format, int type, uint[] table);
		[CLSCompliant(false)]
		public delegate void glColorTable08(int target, int internalformat, int width, int format, int type, sbyte[] table);
		[CLSCompliant(false)]
		public delegate void glColorTable09(int target, int internalformat, int width, int format, int type, ushort[] table);
		[CLSCompliant(false)]
		public unsafe delegate void glColorTable10(int target, int internalformat, int width, int format, int type, void* table);

		#endregion GL_SGI_color_table

		#region GL_EXT_paletted_texture01

		/// <summary>
		/// Same parameters as glColorTable under the EXT entry point name; a delegate built for one
		/// name cannot stand in for the other.
		/// </summary>
		public delegate void glColorTableEXT01(int target, int internalFormat, int width, int format, int type, short[] data);
		public delegate void glColorTableEXT02(int target, int internalFormat, int width, int format, int type, float[] data);
		public delegate void glColorTableEXT03(int target, int internalFormat, int width, int format, int type, int[] data);
		public delegate void glColorTableEXT04(int target, int internalFormat, int width, int format, int type, IntPtr data);
		public delegate void glColorTableEXT05(int target, int internalFormat, int width, int format, int type, byte[] data);
		public delegate void glColorTableEXT06(int target, int internalFormat, int width, int format, int type, double[] data);
		[CLSCompliant(false)]
		public delegate void glColorTableEXT07(int target, int internalFormat, int width, int format, int type, uint[] data);
		[CLSCompliant(false)]
		public delegate void glColorTableEXT08(int target, int internalFormat, int width, int format, int type, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glColorTableEXT09(int target, int internalFormat, int width, int format, int type, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glColorTableEXT10(int target, int internalFormat, int width, int format, int type, void* data);

		#endregion GL_EXT_paletted_texture01

		#region GL_SGI_color_table

		/// <summary>
		/// fv and iv forms set the same parameter from float or int values; 01 passes one value's
		/// address, 02 an array, 03 existing memory and 04 a raw pointer.
		/// </summary>
		public delegate void glColorTableParameterfv01(int target, int pname, ref float parameters);
		public delegate void glColorTableParameterfv02(int target, int pname, float[] parameters);
		public delegate void glColorTableParameterfv03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glColorTableParameterfv04(int target, int pname, float* parameters);
		public delegate void glColorTableParameteriv01(int target, int pname, ref int parameters);
		public delegate void glColorTableParameteriv02(int target, int pname, int[] parameters);
		public delegate void glColorTableParameteriv03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glColorTableParameteriv04(int target, int pname, int* parameters);

		#endregion GL_SGI_color_table

		#region GL_NV_register_combiners

		/// <summary>
		/// Sets one input of a combiner stage; portion picks the RGB or alpha part, and mapping
		/// with componentUsage say how the input is converted and which of its channels are used.
		/// </summary>
		public delegate void glCombinerInputNV(int stage, int portion, int variable, int input, int mapping, int componentUsage);
		/// <summary>
		/// Output side of a stage: targets for the two products and their sum, then scale and bias,
		/// and flags choosing dot products over per-component products and a select over a sum.
		/// </summary>
		public delegate void glCombinerOutputNV(int stage, int portion, int abOutput, int cdOutput, int sumOutput, int scale, int bias, int abDotProduct, int cdDotProduct, int muxSum);
		/// <summary>
		/// Scalar setters come as f and i pairs, and the vector forms below repeat the ref, array,
		/// IntPtr and pointer layout.
		/// </summary>
		public delegate void glCombinerParameterfNV(int pname, float param);
		public delegate void glCombinerParameterfvNV01(int pname, ref float parameters);
		public delegate void glCombinerParameterfvNV02(int pname, float[] parameters);
		public delegate void glCombinerParameterfvNV03(int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glCombinerParameterfvNV04(int pname, float* parameters);
		public delegate void glCombinerParameteriNV(int pname, int param);
		public delegate void glCombinerParameterivNV01(int pname, ref int parameters);
		public delegate void glCombinerParameterivNV02(int pname, int[] parameters);
		public delegate void glCombinerParameterivNV03(int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glCombinerParameterivNV04(int pname, int* parameters);
		/// <summary>
		/// Stage variants take the stage as first argument and affect only that stage's parameters.
		/// </summary>
		public delegate void glCombinerStageParameterfvNV01(int stage, int pname, ref float parameters);
		public delegate void glCombinerStageParameterfvNV02(int stage, int pname, float[] parameters);
		public delegate void glCombinerStageParameterfvNV03(int stage, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glCombinerStageParameterfvNV04(int stage, int pname, float* parameters);

		#endregion GL_NV_register_combiners

		#region GL_ARB_shader_objects

		/// <summary>
		/// Takes a handle for a shader object; success or failure of the compile is not returned
		/// here and is read back through a separate query.
		/// </summary>
		public delegate void glCompileShaderARB(IntPtr shaderObj);

		#endregion GL_ARB_shader_objects

		#region GL_ARB_texture_compression

		/// <summary>
		/// Compressed data is passed through unread: imageSize is the byte length GL reads from
		/// data whatever the managed element type, so a float[] of 512 elements carries 2048 bytes.
		/// internalformat names the compression scheme the bytes are in.
		/// </summary>
		public delegate void glCompressedTexImage1DARB01(int target, int level, int internalformat, int width, int border, int imageSize, short[] data);
		public delegate void glCompressedTexImage1DARB02(int target, int level, int internalformat, int width, int border, int imageSize, float[] data);
		public delegate void glCompressedTexImage1DARB03(int target, int level, int internalformat, int width, int border, int imageSize, int[] data);
		public delegate void glCompressedTexImage1DARB04(int target, int level, int internalformat, int width, int border, int imageSize, IntPtr data);
		public delegate void glCompressedTexImage1DARB05(int target, int level, int internalformat, int width, int border, int imageSize, byte[] data);
		public delegate void glCompressedTexImage1DARB06(int target, int level, int internalformat, int width, int border, int imageSize, double[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage1DARB07(int target, int level, int internalformat, int width, int border, int imageSize, uint[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage1DARB08(int target, int level, int internalformat, int width, int border, int imageSize, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage1DARB09(int target, int level, int internalformat, int width, int border, int imageSize, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glCompressedTexImage1DARB10(int target, int level, int internalformat, int width, int border, int imageSize, void* data);
		/// <summary>
		/// 2D adds height after width; border still sits before imageSize, and a mismatch in count
		/// or order with the native function breaks the call at run time.
		/// </summary>
		public delegate void glCompressedTexImage2DARB01(int target, int level, int internalformat, int width, int height, int border, int imageSize, short[] data);
		public delegate void glCompressedTexImage2DARB02(int target, int level, int internalformat, int width, int height, int border, int imageSize, float[] data);
		public delegate void glCompressedTexImage2DARB03(int target, int level, int internalformat, int width, int height, int border, int imageSize, int[] data);
		public delegate void glCompressedTexImage2DARB04(int target, int level, int internalformat, int width, int height, int border, int imageSize, IntPtr data);
		public delegate void glCompressedTexImage2DARB05(int target, int level, int internalformat, int width, int height, int border, int imageSize, byte[] data);
		public delegate void glCompressedTexImage2DARB06(int target, int level, int internalformat, int width, int height, int border, int imageSize, double[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage2DARB07(int target, int level, int internalformat, int width, int height, int border, int imageSize, uint[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage2DARB08(int target, int level, int internalformat, int width, int height, int border, int imageSize, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage2DARB09(int target, int level, int internalformat, int width, int height, int border, int imageSize, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glCompressedTexImage2DARB10(int target, int level, int internalformat, int width, int height, int border, int imageSize, void* data);
		/// <summary>
		/// 3D adds depth after height; because every size argument is int, swapped dimensions
		/// compile without warning.
		/// </summary>
		public delegate void glCompressedTexImage3DARB01(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, short[] data);
		public delegate void glCompressedTexImage3DARB02(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, float[] data);
		public delegate void glCompressedTexImage3DARB03(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, int[] data);
		public delegate void glCompressedTexImage3DARB04(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, IntPtr data);
		public delegate void glCompressedTexImage3DARB05(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, byte[] data);
		public delegate void glCompressedTexImage3DARB06(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, double[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage3DARB07(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, uint[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage3DARB08(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexImage3DARB09(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glCompressedTexImage3DARB10(int target, int level, int internalformat, int width, int height, int depth, int border, int imageSize, void* data);
		/// <summary>
		/// Sub-image forms replace part of an existing compressed level: xoffset and width select
		/// the span, and format must match the compressed format of that texture.
		/// </summary>
		public delegate void glCompressedTexSubImage1DARB01(int target, int level, int xoffset, int width, int format, int imageSize, short[] data);
		public delegate void glCompressedTexSubImage1DARB02(int target, int level, int xoffset, int width, int format, int imageSize, float[] data);
		public delegate void glCompressedTexSubImage1DARB03(int target, int level, int xoffset, int width, int format, int imageSize, int[] data);
		public delegate void glCompressedTexSubImage1DARB04(int target, int level, int xoffset, int width, int format, int imageSize, IntPtr data);
		public delegate void glCompressedTexSubImage1DARB05(int target, int level, int xoffset, int width, int format, int imageSize, byte[] data);
		public delegate void glCompressedTexSubImage1DARB06(int target, int level, int xoffset, int width, int format, int imageSize, double[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage1DARB07(int target, int level, int xoffset, int width, int format, int imageSize, uint[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage1DARB08(int target, int level, int xoffset, int width, int format, int imageSize, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage1DARB09(int target, int level, int xoffset, int width, int format, int imageSize, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glCompressedTexSubImage1DARB10(int target, int level, int xoffset, int width, int format, int imageSize, void* data);
		/// <summary>
		/// The region starts at xoffset, yoffset and covers width by height texels; imageSize
		/// counts only the bytes of that region.
		/// </summary>
		public delegate void glCompressedTexSubImage2DARB01(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, short[] data);
		public delegate void glCompressedTexSubImage2DARB02(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, float[] data);
		public delegate void glCompressedTexSubImage2DARB03(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, int[] data);
		public delegate void glCompressedTexSubImage2DARB04(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, IntPtr data);
		public delegate void glCompressedTexSubImage2DARB05(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, byte[] data);
		public delegate void glCompressedTexSubImage2DARB06(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, double[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage2DARB07(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, uint[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage2DARB08(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage2DARB09(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glCompressedTexSubImage2DARB10(int target, int level, int xoffset, int yoffset, int width, int height, int format, int imageSize, void* data);
		/// <summary>
		/// 3D adds zoffset and depth, giving eleven parameters; imageSize is still the byte count
		/// of only the replaced box.
		/// </summary>
		public delegate void glCompressedTexSubImage3DARB01(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, short[] data);
		public delegate void glCompressedTexSubImage3DARB02(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, float[] data);
		public delegate void glCompressedTexSubImage3DARB03(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, int[] data);
		public delegate void glCompressedTexSubImage3DARB04(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, IntPtr data);
		public delegate void glCompressedTexSubImage3DARB05(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, byte[] data);
		public delegate void glCompressedTexSubImage3DARB06(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, double[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage3DARB07(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, uint[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage3DARB08(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glCompressedTexSubImage3DARB09(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glCompressedTexSubImage3DARB10(int target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, int format, int imageSize, void* data);

		#endregion GL_ARB_texture_compression

		#region GL_ARB_imaging

		/// <summary>
		/// Defines a one-dimensional convolution kernel of width entries from image, read according
		/// to format and type.
		/// </summary>
		public delegate void glConvolutionFilter1D01(int target, int internalformat, int width, int format, int type, short[] image);
		public delegate void glConvolutionFilter1D02(int target, int internalformat, int width, int format, int type, float[] image);
		public delegate void glConvolutionFilter1D03(int target, int internalformat, int width, int format, int type, int[] image);
		public delegate void glConvolutionFilter1D04(int target, int internalformat, int width, int format, int type, IntPtr image);
		public delegate void glConvolutionFilter1D05(int target, int internalformat, int width, int format, int type, byte[] image);
		public delegate void glConvolutionFilter1D06(int target, int internalformat, int width, int format, int type, double[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter1D07(int target, int internalformat, int width, int format, int type, uint[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter1D08(int target, int internalformat, int width, int format, int type, sbyte[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter1D09(int target, int internalformat, int width, int format, int type, ushort[] image);
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionFilter1D10(int target, int internalformat, int width, int format, int type, void* image);
		/// <summary>
		/// EXT-named counterpart with the same parameters and variant numbering, resolved under its
		/// own name.
		/// </summary>
		public delegate void glConvolutionFilter1DEXT01(int target, int internalformat, int width, int format, int type, short[] image);
		public delegate void glConvolutionFilter1DEXT02(int target, int internalformat, int width, int format, int type, float[] image);
		public delegate void glConvolutionFilter1DEXT03(int target, int internalformat, int width, int format, int type, int[] image);
		public delegate void glConvolutionFilter1DEXT04(int target, int internalformat, int width, int format, int type, IntPtr image);
		public delegate void glConvolutionFilter1DEXT05(int target, int internalformat, int width, int format, int type, byte[] image);
		public delegate void glConvolutionFilter1DEXT06(int target, int internalformat, int width, int format, int type, double[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter1DEXT07(int target, int internalformat, int width, int format, int type, uint[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter1DEXT08(int target, int internalformat, int width, int format, int type, sbyte[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter1DEXT09(int target, int internalformat, int width, int format, int type, ushort[] image);
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionFilter1DEXT10(int target, int internalformat, int width, int format, int type, void* image);
		/// <summary>
		/// 2D kernel of width by height entries: a 3 by 3 kernel supplies nine values in the given
		/// format.
		/// </summary>
		public delegate void glConvolutionFilter2D01(int target, int internalformat, int width, int height, int format, int type, short[] image);
		public delegate void glConvolutionFilter2D02(int target, int internalformat, int width, int height, int format, int type, float[] image);
		public delegate void glConvolutionFilter2D03(int target, int internalformat, int width, int height, int format, int type, int[] image);
		public delegate void glConvolutionFilter2D04(int target, int internalformat, int width, int height, int format, int type, IntPtr image);
		public delegate void glConvolutionFilter2D05(int target, int internalformat, int width, int height, int format, int type, byte[] image);
		public delegate void glConvolutionFilter2D06(int target, int internalformat, int width, int height, int format, int type, double[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter2D07(int target, int internalformat, int width, int height, int format, int type, uint[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter2D08(int target, int internalformat, int width, int height, int format, int type, sbyte[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter2D09(int target, int internalformat, int width, int height, int format, int type, ushort[] image);
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionFilter2D10(int target, int internalformat, int width, int height, int format, int type, void* image);
		public delegate void glConvolutionFilter2DEXT01(int target, int internalformat, int width, int height, int format, int type, short[] image);
		public delegate void glConvolutionFilter2DEXT02(int target, int internalformat, int width, int height, int format, int type, float[] image);
		public delegate void glConvolutionFilter2DEXT03(int target, int internalformat, int width, int height, int format, int type, int[] image);
		public delegate void glConvolutionFilter2DEXT04(int target, int internalformat, int width, int height, int format, int type, IntPtr image);
		public delegate void glConvolutionFilter2DEXT05(int target, int internalformat, int width, int height, int format, int type, byte[] image);
		public delegate void glConvolutionFilter2DEXT06(int target, int internalformat, int width, int height, int format, int type, double[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter2DEXT07(int target, int internalformat, int width, int height, int format, int type, uint[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter2DEXT08(int target, int internalformat, int width, int height, int format, int type, sbyte[] image);
		[CLSCompliant(false)]
		public delegate void glConvolutionFilter2DEXT09(int target, int internalformat, int width, int height, int format, int type, ushort[] image);
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionFilter2DEXT10(int target, int internalformat, int width, int height, int format, int type, void* image);
		/// <summary>
		/// Scalar setter for single-valued convolution parameters; parameters that take several
		/// values, such as scale or bias, use the vector forms below.
		/// </summary>
		public delegate void glConvolutionParameterf(int target, int pname, float parameters);
		public delegate void glConvolutionParameterfEXT(int target, int pname, float param);
		public delegate void glConvolutionParameterfv01(int target, int pname, ref float parameters);
		public delegate void glConvolutionParameterfv02(int target, int pname, float[] parameters);
		public delegate void glConvolutionParameterfv03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionParameterfv04(int target, int pname, float* parameters);
		public delegate void glConvolutionParameterfvEXT01(int target, int pname, ref float parameters);
		public delegate void glConvolutionParameterfvEXT02(int target, int pname, float[] parameters);
		public delegate void glConvolutionParameterfvEXT03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionParameterfvEXT04(int target, int pname, float* parameters);
		/// <summary>
		/// Int scalar setters under core and EXT names; the value is passed as a plain 32-bit int.
		/// </summary>
		public delegate void glConvolutionParameteri(int target, int pname, int parameters);
		public delegate void glConvolutionParameteriEXT(int target, int pname, int parameter);
		/// <summary>
		/// Passes the address of the given int, so for a parameter taking several values the caller
		/// passes ref to the first element of storage holding all of them.
		/// </summary>
		public delegate void glConvolutionParameteriv01(int target, int pname, ref int parameters);

		#endregion GL_ARB_imaging
		#endregion Delegates

	}
}
