/*
 * Declares delegate types that match the C signatures of OpenGL extension and imaging entry
 * points, so that a native function address can be called through a typed managed delegate. Many
 * entry points appear several times under a numeric suffix, and each variant takes the same
 * pointer argument in a different managed form: ref or out for a single element, a managed array,
 * an IntPtr raw address, or an unsafe pointer. Only the marshalling differs between these forms,
 * because the native function receives an address in every case. Types that use unsigned integers
 * or pointers are marked CLSCompliant(false), since those types fall outside the Common Language
 * Specification.
 */
using System;
using System.Text;

namespace Bindings.Graphics.OpenGL
{
	public sealed partial class Gl
	{
		/// <summary>
		/// The array is passed as the address of its first element, so it must hold at least as
		/// many ints as pname consumes. For example, a colour-valued parameter consumes four ints,
		/// while a mode parameter consumes one.
		/// </summary>
		public delegate void glConvolutionParameteriv02(int target, int pname, int[] parameters);
		/// <summary>
		/// An IntPtr is passed as a bare address, so the caller owns that memory and must keep it
		/// valid and unmoved until the call returns.
		/// </summary>
		public delegate void glConvolutionParameteriv03(int target, int pname, IntPtr parameters);
		/// <summary>
		/// The pointer form needs an unsafe context, with memory fixed by the caller or taken from
		/// stackalloc. Pointer types are not CLS types, which is why this type is excluded from
		/// compliance.
		/// </summary>
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionParameteriv04(int target, int pname, int* parameters);
		/// <summary>
		/// A ref int passes the address of one variable, so this form only fits a pname that reads
		/// a single value.
		/// </summary>
		public delegate void glConvolutionParameterivEXT01(int target, int pname, ref int parameters);
		public delegate void glConvolutionParameterivEXT02(int target, int pname, int[] parameters);
		public delegate void glConvolutionParameterivEXT03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glConvolutionParameterivEXT04(int target, int pname, int* parameters);
		/// <summary>
		/// Copies width pixels from the framebuffer row at (x, y) into consecutive colour-table
		/// entries starting at start. For example, start 16 and width 8 overwrite entries 16
		/// through 23.
		/// </summary>
		public delegate void glCopyColorSubTable(int target, int start, int x, int y, int width);
		public delegate void glCopyColorSubTableEXT(int target, int start, int x, int y, int width);
		/// <summary>
		/// Unlike the sub-table copy, this replaces the whole table, and internalformat sets how
		/// the entries are stored.
		/// </summary>
		public delegate void glCopyColorTable(int target, int internalformat, int x, int y, int width);
		/// <summary>
		/// The one-dimensional filter is read from a single framebuffer row, taking width pixels
		/// from (x, y) rightward. No height argument exists.
		/// </summary>
		public delegate void glCopyConvolutionFilter1D(int target, int internalformat, int x, int y, int width);
		public delegate void glCopyConvolutionFilter1DEXT(int target, int internalformat, int x, int y, int width);
		/// <summary>
		/// The two-dimensional form reads a width by height rectangle whose lower-left corner is at
		/// (x, y).
		/// </summary>
		public delegate void glCopyConvolutionFilter2D(int target, int internalformat, int x, int y, int width, int height);
		public delegate void glCopyConvolutionFilter2DEXT(int target, int internalformat, int x, int y, int width, int height);
		/// <summary>
		/// The border argument is 0 or 1 in OpenGL, and the level selects which mipmap level is
		/// replaced.
		/// </summary>
		public delegate void glCopyTexImage1DEXT(int target, int level, int internalformat, int x, int y, int width, int border);
		public delegate void glCopyTexImage2DEXT(int target, int level, int internalformat, int x, int y, int width, int height, int border);
		/// <summary>
		/// A one-dimensional target has no yoffset, so texels xoffset through xoffset+width-1
		/// receive width pixels from row y.
		/// </summary>
		public delegate void glCopyTexSubImage1DEXT(int target, int level, int xoffset, int x, int y, int width);
		public delegate void glCopyTexSubImage2DEXT(int target, int level, int xoffset, int yoffset, int x, int y, int width, int height);
		/// <summary>
		/// Although the target is three-dimensional, the source is a two-dimensional rectangle. The
		/// copy fills the single slice at zoffset, not a block of slices.
		/// </summary>
		public delegate void glCopyTexSubImage3DEXT(int target, int level, int xoffset, int yoffset, int zoffset, int x, int y, int width, int height);
		/// <summary>
		/// Object handles from this extension are carried as IntPtr here. The same IntPtr values
		/// are what glDeleteObjectARB, glDetachObjectARB and the glGetActive* queries take.
		/// </summary>
		public delegate IntPtr glCreateProgramObjectARB();
		public delegate IntPtr glCreateShaderObjectARB(int shaderType);
		public delegate void glCurrentPaletteMatrixARB(int index);
		/// <summary>
		/// The native side reads n buffer names from the array, so its length must be at least n.
		/// Under OpenGL rules, names that are zero or unused are skipped silently.
		/// </summary>
		public delegate void glDeleteBuffersARB01(int n, int[] buffers);
		/// <summary>
		/// The ref form exposes the address of one int. Because the native side reads n consecutive
		/// ints from that address, n must be 1 with this form.
		/// </summary>
		public delegate void glDeleteBuffersARB02(int n, ref int buffers);
		public delegate void glDeleteBuffersARB03(int n, IntPtr buffers);
		/// <summary>
		/// Unsigned ints have the same 32-bit layout as the int forms. These variants exist for
		/// callers that keep buffer names as uint, and uint is not a CLS type.
		/// </summary>
		[CLSCompliant(false)]
		public delegate void glDeleteBuffersARB04(int n, ref uint buffers);
		[CLSCompliant(false)]
		public delegate void glDeleteBuffersARB05(int n, uint[] buffers);
		[CLSCompliant(false)]
		public unsafe delegate void glDeleteBuffersARB06(int n, uint* buffers);
		/// <summary>
		/// Fence names follow the same n-plus-address pattern as buffers. The ref and pointer forms
		/// fit n equal to 1 unless the pointer spans more memory.
		/// </summary>
		public delegate void glDeleteFencesNV01(int n, ref int fences);
		public delegate void glDeleteFencesNV02(int n, int[] fences);
		public delegate void glDeleteFencesNV03(int n, IntPtr fences);
		[CLSCompliant(false)]
		public unsafe delegate void glDeleteFencesNV04(int n, int* fences);
		/// <summary>
		/// Takes a single id returned earlier by glGenFragmentShadersATI.
		/// </summary>
		public delegate void glDeleteFragmentShaderATI(int id);
		/// <summary>
		/// The handle passed here must come from glCreateProgramObjectARB or
		/// glCreateShaderObjectARB, both of which return IntPtr in this binding.
		/// </summary>
		public delegate void glDeleteObjectARB(IntPtr obj);
		public delegate void glDeleteObjectBufferATI(int buffer);
		/// <summary>
		/// Occlusion-query names use the same delete pattern: n names read from the supplied
		/// address.
		/// </summary>
		public delegate void glDeleteOcclusionQueriesNV01(int n, ref int ids);
		public delegate void glDeleteOcclusionQueriesNV02(int n, int[] ids);
		public delegate void glDeleteOcclusionQueriesNV03(int n, IntPtr ids);
		[CLSCompliant(false)]
		public unsafe delegate void glDeleteOcclusionQueriesNV04(int n, int* ids);
		/// <summary>
		/// Program names for the ARB and NV program extensions are deleted through separate entry
		/// points, and each has the four marshalling forms.
		/// </summary>
		public delegate void glDeleteProgramsARB01(int n, ref int programs);
		public delegate void glDeleteProgramsARB02(int n, int[] programs);
		public delegate void glDeleteProgramsARB03(int n, IntPtr programs);
		[CLSCompliant(false)]
		public unsafe delegate void glDeleteProgramsARB04(int n, int* programs);
		public delegate void glDeleteProgramsNV01(int n, ref int ids);
		public delegate void glDeleteProgramsNV02(int n, int[] ids);
		public delegate void glDeleteProgramsNV03(int n, IntPtr ids);
		[CLSCompliant(false)]
		public unsafe delegate void glDeleteProgramsNV04(int n, int* ids);
		/// <summary>
		/// The ARB query objects have their own name space, separate from the NV occlusion queries
		/// above.
		/// </summary>
		public delegate void glDeleteQueriesARB01(int n, ref int ids);
		public delegate void glDeleteQueriesARB02(int n, int[] ids);
		public delegate void glDeleteQueriesARB03(int n, IntPtr ids);
		[CLSCompliant(false)]
		public unsafe delegate void glDeleteQueriesARB04(int n, int* ids);
		/// <summary>
		/// The texture names come from glGenTexturesEXT, and deleting a bound texture makes that
		/// binding revert to the default under OpenGL rules.
		/// </summary>
		public delegate void glDeleteTexturesEXT01(int n, ref int textures);
		public delegate void glDeleteTexturesEXT02(int n, int[] textures);
		public delegate void glDeleteTexturesEXT03(int n, IntPtr textures);
		[CLSCompliant(false)]
		public unsafe delegate void glDeleteTexturesEXT04(int n, int* textures);
		public delegate void glDeleteVertexShaderEXT(int id);
		/// <summary>
		/// OpenGL requires zmin to be no greater than zmax. Fragments whose stored depth falls
		/// outside the window-depth range [zmin, zmax] are discarded.
		/// </summary>
		public delegate void glDepthBoundsEXT(double zmin, double zmax);
		/// <summary>
		/// Both arguments are IntPtr handles: the program container first and the shader object
		/// being removed second.
		/// </summary>
		public delegate void glDetachObjectARB(IntPtr containerObj, IntPtr attachedObj);
		public delegate void glDisableVariantClientStateEXT(int id);
		public delegate void glDisableVertexAttribArrayARB(int index);
		/// <summary>
		/// Draws vertices first through first+count-1 from the enabled arrays. For example, first 4
		/// and count 6 use vertices 4 to 9.
		/// </summary>
		public delegate void glDrawArraysEXT(int mode, int first, int count);
		/// <summary>
		/// The array must hold n draw-buffer enums in order, one per fragment output colour.
		/// </summary>
		public delegate void glDrawBuffersATI01(int n, ref int bufs);
		public delegate void glDrawBuffersATI02(int n, int[] bufs);
		public delegate void glDrawBuffersATI03(int n, IntPtr bufs);
		[CLSCompliant(false)]
		public unsafe delegate void glDrawBuffersATI04(int n, int* bufs);
		/// <summary>
		/// Indices are read from the array set by glElementPointerATI, so that pointer must be set
		/// and still valid when this draws.
		/// </summary>
		public delegate void glDrawElementArrayATI(int mode, int count);
		/// <summary>
		/// The NV form adds first, which skips that many indices in the element array before
		/// drawing count of them.
		/// </summary>
		public delegate void glDrawElementArrayNV(int mode, int first, int count);
		/// <summary>
		/// Start and end promise that every index drawn lies in [start, end]. This lets the driver
		/// bound the vertices it must fetch.
		/// </summary>
		public delegate void glDrawRangeElementArrayATI(int mode, int start, int end, int count);
		public delegate void glDrawRangeElementArrayNV(int mode, int start, int end, int first, int count);
		/// <summary>
		/// This variant has no numeric suffix and takes void*, so one declaration covers any index
		/// element size that the type argument names.
		/// </summary>
		[CLSCompliant(false)]
		public unsafe delegate void glDrawRangeElementsEXT(int mode, int start, int end, int count, int type, void* indices);
		/// <summary>
		/// With an int array, type must name 32-bit indices. Otherwise the driver reads the array
		/// with the wrong stride.
		/// </summary>
		public delegate void glDrawRangeElementsEXT01(int mode, int start, int end, int count, int type, int[] indices);
		/// <summary>
		/// For a short array with 16-bit indices, count 6 reads 12 bytes, so the array needs at
		/// least count elements.
		/// </summary>
		public delegate void glDrawRangeElementsEXT02(int mode, int start, int end, int count, int type, short[] indices);
		/// <summary>
		/// OpenGL keeps this address for later draws. A stride of 0 means the flags are tightly
		/// packed, and count gives how many are available.
		/// </summary>
		public delegate void glEdgeFlagPointerEXT01(int stride, int count, ref int pointer);
		public delegate void glEdgeFlagPointerEXT02(int stride, int count, int[] pointer);
		public delegate void glEdgeFlagPointerEXT03(int stride, int count, IntPtr pointer);
		[CLSCompliant(false)]
		public unsafe delegate void glEdgeFlagPointerEXT04(int stride, int count, int* pointer);
		/// <summary>
		/// The element array is stored by the driver and read at draw time. The marshaller pins a
		/// managed array only for the length of this call, so memory used across later draws is
		/// better passed in the IntPtr or pointer form and kept fixed until drawing ends.
		/// </summary>
		public delegate void glElementPointerATI01(int type, short[] pointer);
		public delegate void glElementPointerATI02(int type, float[] pointer);
		public delegate void glElementPointerATI03(int type, int[] pointer);
		/// <summary>
		/// An IntPtr keeps its address for the driver as long as the caller keeps that memory alive
		/// and unmoved.
		/// </summary>
		public delegate void glElementPointerATI04(int type, IntPtr pointer);
		public delegate void glElementPointerATI05(int type, byte[] pointer);
		public delegate void glElementPointerATI06(int type, double[] pointer);
		[CLSCompliant(false)]
		public delegate void glElementPointerATI07(int type, uint[] pointer);
		[CLSCompliant(false)]
		public delegate void glElementPointerATI08(int type, sbyte[] pointer);
		[CLSCompliant(false)]
		public delegate void glElementPointerATI09(int type, ushort[] pointer);
		/// <summary>
		/// The void* form lets any index buffer be passed, provided type matches the element width
		/// stored there.
		/// </summary>
		[CLSCompliant(false)]
		public unsafe delegate void glElementPointerATI10(int type, void* pointer);
		/// <summary>
		/// This family has the same shapes and the same pinning rule as the ATI element pointer
		/// above.
		/// </summary>
		public delegate void glElementPointerNV01(int type, short[] pointer);
		public delegate void glElementPointerNV02(int type, float[] pointer);
		public delegate void glElementPointerNV03(int type, int[] pointer);
		public delegate void glElementPointerNV04(int type, IntPtr pointer);
		public delegate void glElementPointerNV05(int type, byte[] pointer);
		public delegate void glElementPointerNV06(int type, double[] pointer);
		[CLSCompliant(false)]
		public delegate void glElementPointerNV07(int type, uint[] pointer);
		[CLSCompliant(false)]
		public delegate void glElementPointerNV08(int type, sbyte[] pointer);
		[CLSCompliant(false)]
		public delegate void glElementPointerNV09(int type, ushort[] pointer);
		[CLSCompliant(false)]
		public unsafe delegate void glElementPointerNV10(int type, void* pointer);
		/// <summary>
		/// The id names a variant defined through the vertex-shader extension. Enabling it makes
		/// its client array feed vertices.
		/// </summary>
		public delegate void glEnableVariantClientStateEXT(int id);
		public delegate void glEnableVertexAttribArrayARB(int index);
		/// <summary>
		/// Closes a fragment-shader definition that a matching begin call opened. Calls made in
		/// between go into that definition.
		/// </summary>
		public delegate void glEndFragmentShaderATI();
		/// <summary>
		/// No id is taken, because the query being ended is the one currently active.
		/// </summary>
		public delegate void glEndOcclusionQueryNV();
		/// <summary>
		/// The target identifies which active query ends, and its result becomes available for
		/// reading afterwards.
		/// </summary>
		public delegate void glEndQueryARB(int target);
		public delegate void glEndVertexShaderEXT();
		/// <summary>
		/// Evaluates the enabled evaluator maps for target, using mode to choose how they are
		/// evaluated.
		/// </summary>
		public delegate void glEvalMapsNV(int target, int mode);
		public delegate void glExecuteProgramNV01(int target, int id, ref float parameters);
		/// <summary>
		/// A vertex-state program reads four floats of parameters, so the array must hold at least
		/// four.
		/// </summary>
		public delegate void glExecuteProgramNV02(int target, int id, float[] parameters);
		public delegate void glExecuteProgramNV03(int target, int id, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glExecuteProgramNV04(int target, int id, float* parameters);
		/// <summary>
		/// Res, src and num are symbol ids and a component index in the vertex-shader extension.
		/// This form passes them as int.
		/// </summary>
		public delegate void glExtractComponentEXT01(int res, int src, int num);
		/// <summary>
		/// Same call with unsigned ids, which is why it is marked non-CLS.
		/// </summary>
		[CLSCompliant(false)]
		public delegate void glExtractComponentEXT02(uint res, uint src, uint num);
		/// <summary>
		/// Routes one input of the final combiner stage. Mapping and componentUsage choose the
		/// range transform and which channels are used.
		/// </summary>
		public delegate void glFinalCombinerInputNV(int variable, int input, int mapping, int componentUsage);
		/// <summary>
		/// Blocks until the given fence has completed.
		/// </summary>
		public delegate void glFinishFenceNV(int fence);
		public delegate void glFlushPixelDataRangeNV(int target);
		public delegate void glFlushVertexArrayRangeNV();
		/// <summary>
		/// Stride counts bytes between fog coordinates, and 0 means tightly packed. Type must
		/// describe the element type of whichever array form is used, and the driver keeps the
		/// address for later draws.
		/// </summary>
		public delegate void glFogCoordPointerEXT01(int type, int stride, short[] pointer);
		public delegate void glFogCoordPointerEXT02(int type, int stride, float[] pointer);
		public delegate void glFogCoordPointerEXT03(int type, int stride, int[] pointer);
		public delegate void glFogCoordPointerEXT04(int type, int stride, IntPtr pointer);
		public delegate void glFogCoordPointerEXT05(int type, int stride, byte[] pointer);
		public delegate void glFogCoordPointerEXT06(int type, int stride, double[] pointer);
		[CLSCompliant(false)]
		public delegate void glFogCoordPointerEXT07(int type, int stride, uint[] pointer);
		[CLSCompliant(false)]
		public delegate void glFogCoordPointerEXT08(int type, int stride, sbyte[] pointer);
		[CLSCompliant(false)]
		public delegate void glFogCoordPointerEXT09(int type, int stride, ushort[] pointer);
		[CLSCompliant(false)]
		public unsafe delegate void glFogCoordPointerEXT10(int type, int stride, void* pointer);
		/// <summary>
		/// Double-precision immediate fog coordinate, which the driver converts to its own format.
		/// </summary>
		public delegate void glFogCoorddEXT(double coord);
		/// <summary>
		/// The vector forms read exactly one coordinate from the address passed, so a single ref, a
		/// one-element array or an IntPtr to one value is enough.
		/// </summary>
		public delegate void glFogCoorddvEXT01(ref double coord);
		public delegate void glFogCoorddvEXT02(double[] coord);
		public delegate void glFogCoorddvEXT03(IntPtr coord);
		[CLSCompliant(false)]
		public unsafe delegate void glFogCoorddvEXT04(double* coord);
		public delegate void glFogCoordfEXT(float coord);
		public delegate void glFogCoordfvEXT01(ref float coord);
		public delegate void glFogCoordfvEXT02(float[] coord);
		public delegate void glFogCoordfvEXT03(IntPtr coord);
		[CLSCompliant(false)]
		public unsafe delegate void glFogCoordfvEXT04(float* coord);
		/// <summary>
		/// The short carries the raw 16 bits of a half-precision float. Passing a value such as 1
		/// sets those bits and does not convert the number to half precision.
		/// </summary>
		public delegate void glFogCoordhNV01(short fog);
		/// <summary>
		/// The ushort form carries the same 16 half-float bits, with unsigned typing.
		/// </summary>
		[CLSCompliant(false)]
		public delegate void glFogCoordhNV02(ushort fog);
		/// <summary>
		/// One half-float value is read from the first array element.
		/// </summary>
		public delegate void FogCoordhvNvShortArray(short[] fog);
		public delegate void FogCoordhvNvShortRef(ref short fog);
		public delegate void FogCoordhvNvIntPtr(IntPtr fog);
		[CLSCompliant(false)]
		public delegate void FogCoordhvNvUShortRef(ref ushort fog);
		[CLSCompliant(false)]
		public delegate void FogCoordhvNvUShortArray(ushort[] fog);
		[CLSCompliant(false)]
		public unsafe delegate void FogCoordhvNvUShortPointer(ushort* fog);
		/// <summary>
		/// The native side writes n new buffer names into the array, so its length must be at least
		/// n. For example, n 3 fills elements 0 through 2.
		/// </summary>
		public delegate void glGenBuffersARB01(int n, int[] buffers);
		/// <summary>
		/// An out int holds one name, so n must be 1 here. The generated name comes back in the
		/// variable.
		/// </summary>
		public delegate void glGenBuffersARB02(int n, out int buffers);
		public delegate void glGenBuffersARB03(int n, IntPtr buffers);
		/// <summary>
		/// Uint output and array forms are provided for callers that store names as unsigned
		/// values.
		/// </summary>
		[CLSCompliant(false)]
		public delegate void glGenBuffersARB04(int n, out uint buffers);
		[CLSCompliant(false)]
		public delegate void glGenBuffersARB05(int n, uint[] buffers);
		[CLSCompliant(false)]
		public unsafe delegate void glGenBuffersARB06(int n, uint* buffers);
		/// <summary>
		/// Fence generation follows the same output contract as buffers: n names are written to the
		/// address passed.
		/// </summary>
		public delegate void glGenFencesNV01(int n, out int fences);
		public delegate void glGenFencesNV02(int n, int[] fences);
		public delegate void glGenFencesNV03(int n, IntPtr fences);
		[CLSCompliant(false)]
		public unsafe delegate void glGenFencesNV04(int n, int* fences);
		/// <summary>
		/// Returns the first of range consecutive ids. For example, range 3 with a return of k
		/// reserves k, k+1 and k+2, and 0 means none could be reserved.
		/// </summary>
		public delegate int glGenFragmentShadersATI(int range);
		/// <summary>
		/// Each generation family below writes n names, so the out form fits n equal to 1 and the
		/// array forms need length n.
		/// </summary>
		public delegate void glGenOcclusionQueriesNV01(int n, out int ids);
		public delegate void glGenOcclusionQueriesNV02(int n, int[] ids);
		public delegate void glGenOcclusionQueriesNV03(int n, IntPtr ids);
		[CLSCompliant(false)]
		public unsafe delegate void glGenOcclusionQueriesNV04(int n, int* ids);
		public delegate void glGenProgramsARB01(int n, out int programs);
		public delegate void glGenProgramsARB02(int n, int[] programs);
		public delegate void glGenProgramsARB03(int n, IntPtr programs);
		[CLSCompliant(false)]
		public unsafe delegate void glGenProgramsARB04(int n, int* programs);
		public delegate void glGenProgramsNV01(int n, out int ids);
		public delegate void glGenProgramsNV02(int n, int[] ids);
		public delegate void glGenProgramsNV03(int n, IntPtr ids);
		[CLSCompliant(false)]
		public unsafe delegate void glGenProgramsNV04(int n, int* ids);
		public delegate void glGenQueriesARB01(int n, out int ids);
		public delegate void glGenQueriesARB02(int n, int[] ids);
		public delegate void glGenQueriesARB03(int n, IntPtr ids);
		[CLSCompliant(false)]
		public unsafe delegate void glGenQueriesARB04(int n, int* ids);
		/// <summary>
		/// Returns the id of range new symbols with the given data and storage types, and
		/// components sets their width.
		/// </summary>
		public delegate int glGenSymbolsEXT01(int datatype, int storagetype, int range, int components);
		[CLSCompliant(false)]
		public delegate int glGenSymbolsEXT02(int datatype, int storagetype, int range, uint components);
		/// <summary>
		/// Texture names made here are the ones glDeleteTexturesEXT later releases.
		/// </summary>
		public delegate void glGenTexturesEXT01(int n, out int textures);
		public delegate void glGenTexturesEXT02(int n, int[] textures);
		public delegate void glGenTexturesEXT03(int n, IntPtr textures);
		[CLSCompliant(false)]
		public unsafe delegate void glGenTexturesEXT04(int n, int* textures);
		/// <summary>
		/// Works like the fragment-shader range call: it returns the first id of a consecutive
		/// block, or 0.
		/// </summary>
		public delegate int glGenVertexShadersEXT(int range);
		/// <summary>
		/// Each int array receives one value at element 0. The StringBuilder capacity must be at
		/// least maxLength, because the native side writes up to maxLength characters including the
		/// terminator. For example, with maxLength 64, a name of 10 characters sets length[0] to
		/// 10.
		/// </summary>
		public delegate void glGetActiveAttribARB01(IntPtr programObj, int index, int maxLength, int[] length, int[] size, int[] type, StringBuilder name);
		/// <summary>
		/// The out form receives the written name length, the array size and the type enum
		/// directly, without one-element arrays.
		/// </summary>
		public delegate void glGetActiveAttribARB02(IntPtr programObj, int index, int maxLength, out int length, out int size, out int type, StringBuilder name);
		public delegate void glGetActiveAttribARB03(IntPtr programObj, int index, int maxLength, IntPtr length, IntPtr size, IntPtr type, StringBuilder name);
		/// <summary>
		/// The uint index variants take the attribute index unsigned, and the other marshalling
		/// forms mirror the int-index ones.
		/// </summary>
		[CLSCompliant(false)]
		public delegate void glGetActiveAttribARB04(IntPtr programObj, uint index, int maxLength, IntPtr length, IntPtr size, IntPtr type, StringBuilder name);
		[CLSCompliant(false)]
		public delegate void glGetActiveAttribARB05(IntPtr programObj, uint index, int maxLength, out int length, out int size, out int type, StringBuilder name);
		[CLSCompliant(false)]
		public delegate void glGetActiveAttribARB06(IntPtr programObj, uint index, int maxLength, int[] length, int[] size, int[] type, StringBuilder name);
		[CLSCompliant(false)]
		public unsafe delegate void glGetActiveAttribARB07(IntPtr programObj, uint index, int maxLength, int* length, int* size, int* type, StringBuilder name);
		/// <summary>
		/// Uniform queries use exactly the same buffer contract as the attribute queries above,
		/// with size giving the array length of the uniform.
		/// </summary>
		public delegate void glGetActiveUniformARB01(IntPtr programObj, int index, int maxLength, int[] length, int[] size, int[] type, StringBuilder name);
		public delegate void glGetActiveUniformARB02(IntPtr programObj, int index, int maxLength, out int length, out int size, out int type, StringBuilder name);
		public delegate void glGetActiveUniformARB03(IntPtr programObj, int index, int maxLength, IntPtr length, IntPtr size, IntPtr type, StringBuilder name);
		[CLSCompliant(false)]
		public delegate void glGetActiveUniformARB04(IntPtr programObj, uint index, int maxLength, IntPtr length, IntPtr size, IntPtr type, StringBuilder name);
		[CLSCompliant(false)]
		public delegate void glGetActiveUniformARB05(IntPtr programObj, uint index, int maxLength, out int length, out int size, out int type, StringBuilder name);
		[CLSCompliant(false)]
		public delegate void glGetActiveUniformARB06(IntPtr programObj, uint index, int maxLength, int[] length, int[] size, int[] type, StringBuilder name);
		[CLSCompliant(false)]
		public unsafe delegate void glGetActiveUniformARB07(IntPtr programObj, uint index, int maxLength, int* length, int* size, int* type, StringBuilder name);
		/// <summary>
		/// Returns one float for pname on the given array object. The out form fits single-valued
		/// pnames.
		/// </summary>
		public delegate void glGetArrayObjectfvATI01(int arrayId, int pname, out float parameters);
		public delegate void glGetArrayObjectfvATI02(int arrayId, int pname, float[] parameters);
		public delegate void glGetArrayObjectfvATI03(int arrayId, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetArrayObjectfvATI04(int arrayId, int pname, float* parameters);
		/// <summary>
		/// This is the integer counterpart of the float array-object query.
		/// </summary>
		public delegate void glGetArrayObjectivATI01(int arrayId, int pname, out int parameters);
		public delegate void glGetArrayObjectivATI02(int arrayId, int pname, int[] parameters);
		public delegate void glGetArrayObjectivATI03(int arrayId, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetArrayObjectivATI04(int arrayId, int pname, int* parameters);
		/// <summary>
		/// The IntPtr array must hold at least maxCount handles, and count[0] receives how many
		/// were written. For example, maxCount 4 with two attached shaders gives count 2 and fills
		/// obj[0] and obj[1].
		/// </summary>
		public delegate void glGetAttachedObjectsARB01(IntPtr containerObj, int maxCount, int[] count, IntPtr[] obj);
		/// <summary>
		/// Both outputs are bare addresses, so the caller supplies room for one int and for
		/// maxCount handles.
		/// </summary>
		public delegate void glGetAttachedObjectsARB02(IntPtr containerObj, int maxCount, IntPtr count, IntPtr obj);
		/// <summary>
		/// Void** points at maxCount pointer-sized slots that receive the handles.
		/// </summary>
		[CLSCompliant(false)]
		public unsafe delegate void glGetAttachedObjectsARB03(IntPtr containerObj, int maxCount, int* count, void** obj);
		/// <summary>
		/// The name is marshalled as a null-terminated string. OpenGL returns -1 when the program
		/// has no active attribute of that name.
		/// </summary>
		public delegate int glGetAttribLocationARB(IntPtr programObj, string name);
		/// <summary>
		/// The out form suits pnames with one value, such as the buffer size or usage.
		/// </summary>
		public delegate void glGetBufferParameterivARB01(int target, int pname, out int parameters);
		public delegate void glGetBufferParameterivARB02(int target, int pname, int[] parameters);
		public delegate void glGetBufferParameterivARB03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetBufferParameterivARB04(int target, int pname, int* parameters);
		/// <summary>
		/// One pointer is written into element 0. OpenGL writes a null pointer when the buffer is
		/// not mapped.
		/// </summary>
		public delegate void glGetBufferPointervARB01(int target, int pname, IntPtr[] parameters);
		public delegate void glGetBufferPointervARB02(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetBufferPointervARB03(int target, int pname, void** parameters);
		/// <summary>
		/// Offset and size count bytes, not elements. Reading 64 bytes into a float array needs at
		/// least 16 elements, and into a short array at least 32.
		/// </summary>
		public delegate void glGetBufferSubDataARB01(int target, IntPtr offset, IntPtr size, short[] data);
		public delegate void glGetBufferSubDataARB02(int target, IntPtr offset, IntPtr size, float[] data);
		public delegate void glGetBufferSubDataARB03(int target, IntPtr offset, IntPtr size, int[] data);
		public delegate void glGetBufferSubDataARB04(int target, IntPtr offset, IntPtr size, IntPtr data);
		public delegate void glGetBufferSubDataARB05(int target, IntPtr offset, IntPtr size, byte[] data);
		public delegate void glGetBufferSubDataARB06(int target, IntPtr offset, IntPtr size, double[] data);
		[CLSCompliant(false)]
		public delegate void glGetBufferSubDataARB07(int target, IntPtr offset, IntPtr size, uint[] data);
		[CLSCompliant(false)]
		public delegate void glGetBufferSubDataARB08(int target, IntPtr offset, IntPtr size, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glGetBufferSubDataARB09(int target, IntPtr offset, IntPtr size, ushort[] data);
		/// <summary>
		/// Void* accepts any destination, and size alone bounds how many bytes are written.
		/// </summary>
		[CLSCompliant(false)]
		public unsafe delegate void glGetBufferSubDataARB10(int target, IntPtr offset, IntPtr size, void* data);
		/// <summary>
		/// Format and type fix the bytes written per entry. For example, 256 entries of RGBA in
		/// unsigned bytes need 1024 bytes, so the array must be at least that large in its own
		/// element size.
		/// </summary>
		public delegate void glGetColorTable01(int target, int format, int type, short[] table);
		public delegate void glGetColorTable02(int target, int format, int type, float[] table);
		public delegate void glGetColorTable03(int target, int format, int type, int[] table);
		public delegate void glGetColorTable04(int target, int format, int type, IntPtr table);
		public delegate void glGetColorTable05(int target, int format, int type, byte[] table);
		public delegate void glGetColorTable06(int target, int format, int type, double[] table);
		[CLSCompliant(false)]
		public delegate void glGetColorTable07(int target, int format, int type, uint[] table);
		[CLSCompliant(false)]
		public delegate void glGetColorTable08(int target, int format, int type, sbyte[] table);
		[CLSCompliant(false)]
		public delegate void glGetColorTable09(int target, int format, int type, ushort[] table);
		[CLSCompliant(false)]
		public unsafe delegate void glGetColorTable10(int target, int format, int type, void* table);
		/// <summary>
		/// The EXT variant writes data in the same layout as the core colour-table query above.
		/// </summary>
		public delegate void glGetColorTableEXT01(int target, int format, int type, short[] data);
		public delegate void glGetColorTableEXT02(int target, int format, int type, float[] data);
		public delegate void glGetColorTableEXT03(int target, int format, int type, int[] data);
		public delegate void glGetColorTableEXT04(int target, int format, int type, IntPtr data);
		public delegate void glGetColorTableEXT05(int target, int format, int type, byte[] data);
		public delegate void glGetColorTableEXT06(int target, int format, int type, double[] data);
		[CLSCompliant(false)]
		public delegate void glGetColorTableEXT07(int target, int format, int type, uint[] data);
		[CLSCompliant(false)]
		public delegate void glGetColorTableEXT08(int target, int format, int type, sbyte[] data);
		[CLSCompliant(false)]
		public delegate void glGetColorTableEXT09(int target, int format, int type, ushort[] data);
		[CLSCompliant(false)]
		public unsafe delegate void glGetColorTableEXT10(int target, int format, int type, void* data);
		/// <summary>
		/// These parameter queries write as many values as pname has, so a single out value fits
		/// scalar pnames only.
		/// </summary>
		public delegate void glGetColorTableParameterfv01(int target, int pname, out float parameters);
		public delegate void glGetColorTableParameterfv02(int target, int pname, float[] parameters);
		public delegate void glGetColorTableParameterfv03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetColorTableParameterfv04(int target, int pname, float* parameters);
		public delegate void glGetColorTableParameterfvEXT01(int target, int pname, out float parameters);
		public delegate void glGetColorTableParameterfvEXT02(int target, int pname, float[] parameters);
		public delegate void glGetColorTableParameterfvEXT03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetColorTableParameterfvEXT04(int target, int pname, float* parameters);
		public delegate void glGetColorTableParameteriv01(int target, int pname, out int parameters);
		public delegate void glGetColorTableParameteriv02(int target, int pname, int[] parameters);
		public delegate void glGetColorTableParameteriv03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetColorTableParameteriv04(int target, int pname, int* parameters);
		public delegate void glGetColorTableParameterivEXT01(int target, int pname, out int parameters);
		public delegate void glGetColorTableParameterivEXT02(int target, int pname, int[] parameters);
		public delegate void glGetColorTableParameterivEXT03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetColorTableParameterivEXT04(int target, int pname, int* parameters);
		/// <summary>
		/// The stage, portion and variable arguments together select one register-combiner input
		/// before pname picks the property.
		/// </summary>
		public delegate void glGetCombinerInputParameterfvNV01(int stage, int portion, int variable, int pname, out float parameters);
		public delegate void glGetCombinerInputParameterfvNV02(int stage, int portion, int variable, int pname, float[] parameters);
		public delegate void glGetCombinerInputParameterfvNV03(int stage, int portion, int variable, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetCombinerInputParameterfvNV04(int stage, int portion, int variable, int pname, float* parameters);
		public delegate void glGetCombinerInputParameterivNV01(int stage, int portion, int variable, int pname, out int parameters);
		public delegate void glGetCombinerInputParameterivNV02(int stage, int portion, int variable, int pname, int[] parameters);
		public delegate void glGetCombinerInputParameterivNV03(int stage, int portion, int variable, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetCombinerInputParameterivNV04(int stage, int portion, int variable, int pname, int* parameters);
		/// <summary>
		/// Output parameters are addressed by stage and portion only, since each portion has a
		/// single output set.
		/// </summary>
		public delegate void glGetCombinerOutputParameterfvNV01(int stage, int portion, int pname, out float parameters);
		public delegate void glGetCombinerOutputParameterfvNV02(int stage, int portion, int pname, float[] parameters);
		public delegate void glGetCombinerOutputParameterfvNV03(int stage, int portion, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetCombinerOutputParameterfvNV04(int stage, int portion, int pname, float* parameters);
		public delegate void glGetCombinerOutputParameterivNV01(int stage, int portion, int pname, out int parameters);
		public delegate void glGetCombinerOutputParameterivNV02(int stage, int portion, int pname, int[] parameters);
		public delegate void glGetCombinerOutputParameterivNV03(int stage, int portion, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetCombinerOutputParameterivNV04(int stage, int portion, int pname, int* parameters);
		/// <summary>
		/// The stage-level query returns per-stage values such as stage constants, which can span
		/// several floats.
		/// </summary>
		public delegate void glGetCombinerStageParameterfvNV01(int stage, int pname, out float parameters);
		public delegate void glGetCombinerStageParameterfvNV02(int stage, int pname, float[] parameters);
		public delegate void glGetCombinerStageParameterfvNV03(int stage, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetCombinerStageParameterfvNV04(int stage, int pname, float* parameters);
		/// <summary>
		/// The image is written in its compressed form with no conversion. The destination needs as
		/// many bytes as the compressed size of the level, whatever element type the array form
		/// uses.
		/// </summary>
		public delegate void glGetCompressedTexImageARB01(int target, int lod, short[] img);
		public delegate void glGetCompressedTexImageARB02(int target, int lod, float[] img);
		public delegate void glGetCompressedTexImageARB03(int target, int lod, int[] img);
		public delegate void glGetCompressedTexImageARB04(int target, int lod, IntPtr img);
		public delegate void glGetCompressedTexImageARB05(int target, int lod, byte[] img);
		public delegate void glGetCompressedTexImageARB06(int target, int lod, double[] img);
		[CLSCompliant(false)]
		public delegate void glGetCompressedTexImageARB07(int target, int lod, uint[] img);
		[CLSCompliant(false)]
		public delegate void glGetCompressedTexImageARB08(int target, int lod, sbyte[] img);
		[CLSCompliant(false)]
		public delegate void glGetCompressedTexImageARB09(int target, int lod, ushort[] img);
		[CLSCompliant(false)]
		public unsafe delegate void glGetCompressedTexImageARB10(int target, int lod, void* img);
		/// <summary>
		/// Format and type decide how filter texels are laid out in the destination, the same way
		/// they do for the colour-table query.
		/// </summary>
		public delegate void glGetConvolutionFilter01(int target, int format, int type, short[] image);
		public delegate void glGetConvolutionFilter02(int target, int format, int type, float[] image);
		public delegate void glGetConvolutionFilter03(int target, int format, int type, int[] image);
		public delegate void glGetConvolutionFilter04(int target, int format, int type, IntPtr image);
		public delegate void glGetConvolutionFilter05(int target, int format, int type, byte[] image);
		public delegate void glGetConvolutionFilter06(int target, int format, int type, double[] image);
		[CLSCompliant(false)]
		public delegate void glGetConvolutionFilter07(int target, int format, int type, uint[] image);
		[CLSCompliant(false)]
		public delegate void glGetConvolutionFilter08(int target, int format, int type, sbyte[] image);
		[CLSCompliant(false)]
		public delegate void glGetConvolutionFilter09(int target, int format, int type, ushort[] image);
		[CLSCompliant(false)]
		public unsafe delegate void glGetConvolutionFilter10(int target, int format, int type, void* image);
		/// <summary>
		/// This EXT filter query keeps the same ten marshalling forms as the core one.
		/// </summary>
		public delegate void glGetConvolutionFilterEXT01(int target, int format, int type, short[] image);
		public delegate void glGetConvolutionFilterEXT02(int target, int format, int type, float[] image);
		public delegate void glGetConvolutionFilterEXT03(int target, int format, int type, int[] image);
		public delegate void glGetConvolutionFilterEXT04(int target, int format, int type, IntPtr image);
		public delegate void glGetConvolutionFilterEXT05(int target, int format, int type, byte[] image);
		public delegate void glGetConvolutionFilterEXT06(int target, int format, int type, double[] image);
		[CLSCompliant(false)]
		public delegate void glGetConvolutionFilterEXT07(int target, int format, int type, uint[] image);
		[CLSCompliant(false)]
		public delegate void glGetConvolutionFilterEXT08(int target, int format, int type, sbyte[] image);
		[CLSCompliant(false)]
		public delegate void glGetConvolutionFilterEXT09(int target, int format, int type, ushort[] image);
		[CLSCompliant(false)]
		public unsafe delegate void glGetConvolutionFilterEXT10(int target, int format, int type, void* image);
		/// <summary>
		/// Vector pnames, such as a border colour, write several floats, so the array or pointer
		/// forms are needed for them.
		/// </summary>
		public delegate void glGetConvolutionParameterfv01(int target, int pname, out float parameters);
		public delegate void glGetConvolutionParameterfv02(int target, int pname, float[] parameters);
		public delegate void glGetConvolutionParameterfv03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetConvolutionParameterfv04(int target, int pname, float* parameters);
		public delegate void glGetConvolutionParameterfvEXT01(int target, int pname, out float parameters);
		public delegate void glGetConvolutionParameterfvEXT02(int target, int pname, float[] parameters);
		public delegate void glGetConvolutionParameterfvEXT03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetConvolutionParameterfvEXT04(int target, int pname, float* parameters);
		/// <summary>
		/// The integer parameter queries mirror the float ones with the same sizing rules.
		/// </summary>
		public delegate void glGetConvolutionParameteriv01(int target, int pname, out int parameters);
		public delegate void glGetConvolutionParameteriv02(int target, int pname, int[] parameters);
		public delegate void glGetConvolutionParameteriv03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetConvolutionParameteriv04(int target, int pname, int* parameters);
		public delegate void glGetConvolutionParameterivEXT01(int target, int pname, out int parameters);
		public delegate void glGetConvolutionParameterivEXT02(int target, int pname, int[] parameters);
		public delegate void glGetConvolutionParameterivEXT03(int target, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetConvolutionParameterivEXT04(int target, int pname, int* parameters);
		/// <summary>
		/// The out form fits pnames that report a single fence status or condition value.
		/// </summary>
		public delegate void glGetFenceivNV01(int fence, int pname, out int parameters);
		public delegate void glGetFenceivNV02(int fence, int pname, int[] parameters);
		public delegate void glGetFenceivNV03(int fence, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetFenceivNV04(int fence, int pname, int* parameters);
		/// <summary>
		/// Queries one final-combiner input selected by variable.
		/// </summary>
		public delegate void glGetFinalCombinerInputParameterfvNV01(int variable, int pname, out float parameters);
		public delegate void glGetFinalCombinerInputParameterfvNV02(int variable, int pname, float[] parameters);
		public delegate void glGetFinalCombinerInputParameterfvNV03(int variable, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetFinalCombinerInputParameterfvNV04(int variable, int pname, float* parameters);
		public delegate void glGetFinalCombinerInputParameterivNV01(int variable, int pname, out int parameters);
		public delegate void glGetFinalCombinerInputParameterivNV02(int variable, int pname, int[] parameters);
		public delegate void glGetFinalCombinerInputParameterivNV03(int variable, int pname, IntPtr parameters);
		[CLSCompliant(false)]
		public unsafe delegate void glGetFinalCombinerInputParameterivNV04(int variable, int pname, int* parameters);
		/// <summary>
		/// Returns a handle as IntPtr, matching the handle type used by the other object-based
		/// entry points in this class.
		/// </summary>
		public delegate IntPtr glGetHandleARB(int pname);
		/// <summary>
		/// A nonzero reset clears the histogram counters after they are read. Format and type
		/// decide how many array elements each bin needs.
		/// </summary>
		public delegate void glGetHistogram01(int target, int reset, int format, int type, short[] values);
		public delegate void glGetHistogram02(int target, int reset, int format, int type, float[] values);
		/// <summary>
		/// With an int array, type must name 32-bit components, or the driver writes values the
		/// array cannot hold.
		/// </summary>
		public delegate void glGetHistogram03(int target, int reset, int format, int type, int[] values);
	}
}
