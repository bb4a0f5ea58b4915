/*
 * Declares the managed delegate signatures for a large group of OpenGL query entry points as
 * nested types of the partial Gl class. The groups are histogram, minmax and separable-filter
 * readback, program and shader object queries, occlusion and query objects, EXT variant, invariant
 * and local-constant values, and several vendor parameter queries. Each entry point appears
 * several times under a numbered suffix, one delegate per way the caller supplies output storage:
 * an out scalar, a managed array, a raw IntPtr, or an unsafe pointer. Within one entry point the
 * parameters keep the same order. Only the output parameter's managed type changes between
 * variants, and for query objects the signedness of the id also changes.
 */
using System;
using System.Text;

namespace Bindings.Graphics.OpenGL
{
	public sealed partial class Gl
	{

		/// <summary>
		/// Histogram readback into a raw address. The IntPtr is passed through unchanged, so the
		/// caller owns the memory and must size it for the whole table in the given format and
		/// type. For a histogram 256 entries wide, read as RGBA floats, that is 256 × 4 = 1024
		/// floats, or 4096 bytes. A nonzero reset asks GL to zero the counters after reading, so a
		/// second call returns zeros until more pixels are counted.
		/// </summary>
		public delegate void glGetHistogram04(Int32 target, Int32 reset, Int32 format, Int32 type, IntPtr values);

		/// <summary>
		/// Unsafe pointer form. The memory must be pinned with fixed, or be native memory, for the
		/// whole call. It is marked non-CLS-compliant because pointer types are outside the Common
		/// Language Specification.
		/// </summary>
		[System.CLSCompliant(false)]
		public unsafe delegate void glGetHistogram10(Int32 target, Int32 reset, Int32 format, Int32 type, void* values);

		/// <summary>
		/// In the array forms the runtime passes the address of the first element and no length.
		/// The array must therefore already hold every element GL will write for the format and
		/// type; it is never grown. Its element type should match the type enum, for example byte[]
		/// with an unsigned-byte type.
		/// </summary>
		public delegate void glGetHistogram05(Int32 target, Int32 reset, Int32 format, Int32 type, byte[]values);

		/// <summary>
		/// A Double[] gives 8 bytes per element. With a float type, GL writes 4-byte values, so
		/// each double slot holds two raw floats rather than one converted value.
		/// </summary>
		public delegate void glGetHistogram06(Int32 target, Int32 reset, Int32 format, Int32 type, Double[]values);

		/// <summary>
		/// UInt32, SByte and UInt16 are not CLS types, so this form and the two below carry the
		/// non-compliance attribute. Callers in languages without unsigned types fall back to the
		/// signed forms.
		/// </summary>
		[System.CLSCompliant(false)]
		public delegate void glGetHistogram07(Int32 target, Int32 reset, Int32 format, Int32 type, UInt32[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetHistogram08(Int32 target, Int32 reset, Int32 format, Int32 type, SByte[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetHistogram09(Int32 target, Int32 reset, Int32 format, Int32 type, UInt16[]values);

		/// <summary>
		/// EXT-suffixed histogram readback with the same parameters and the same suffix meaning as
		/// the core name: 01 short, 02 Single, 03 Int32, 04 IntPtr, 05 byte, 06 Double, 07 UInt32,
		/// 08 SByte, 09 UInt16, 10 void*. Reading unsigned-short counts into short[] shows values
		/// above 32767 as negative; for example, 40000 reads as -25536.
		/// </summary>
		public delegate void glGetHistogramEXT01(Int32 target, Int32 reset, Int32 format, Int32 type, short[]values);

		public delegate void glGetHistogramEXT02(Int32 target, Int32 reset, Int32 format, Int32 type, Single[]values);

		public delegate void glGetHistogramEXT03(Int32 target, Int32 reset, Int32 format, Int32 type, Int32[]values);

		/// <summary>
		/// Raw-address EXT form. As with the core IntPtr variant, the caller allocates and frees
		/// the memory and must size it from width, format and type.
		/// </summary>
		public delegate void glGetHistogramEXT04(Int32 target, Int32 reset, Int32 format, Int32 type, IntPtr values);

		/// <summary>
		/// Unsafe EXT form. The pointer is only valid while its target stays fixed in memory.
		/// </summary>
		[System.CLSCompliant(false)]
		public unsafe delegate void glGetHistogramEXT10(Int32 target, Int32 reset, Int32 format, Int32 type, void* values);

		public delegate void glGetHistogramEXT05(Int32 target, Int32 reset, Int32 format, Int32 type, byte[]values);

		public delegate void glGetHistogramEXT06(Int32 target, Int32 reset, Int32 format, Int32 type, Double[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetHistogramEXT07(Int32 target, Int32 reset, Int32 format, Int32 type, UInt32[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetHistogramEXT08(Int32 target, Int32 reset, Int32 format, Int32 type, SByte[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetHistogramEXT09(Int32 target, Int32 reset, Int32 format, Int32 type, UInt16[]values);

		/// <summary>
		/// Scalar-query pattern used through most of the rest of the class: 01 receives through
		/// out, 02 a managed array, 03 a raw address, 04 an unsafe pointer. The out form passes
		/// storage for exactly one value. Pnames that return several values need one of the other
		/// three forms with enough room.
		/// </summary>
		public delegate void glGetHistogramParameterfv01(Int32 target, Int32 pname, out Single parameters);

		/// <summary>
		/// Pointer form. The caller provides at least as many floats as the pname returns.
		/// </summary>
		[System.CLSCompliant(false)]
		public unsafe delegate void glGetHistogramParameterfv04(Int32 target, Int32 pname, Single* parameters);

		/// <summary>
		/// Array form. Only the first element is written when the pname returns a single value.
		/// </summary>
		public delegate void glGetHistogramParameterfv02(Int32 target, Int32 pname, Single[]parameters);

		/// <summary>
		/// Address form. IntPtr is passed as is, so the memory is the caller's to allocate and
		/// release.
		/// </summary>
		public delegate void glGetHistogramParameterfv03(Int32 target, Int32 pname, IntPtr parameters);

		public delegate void glGetHistogramParameterfvEXT01(Int32 target, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetHistogramParameterfvEXT04(Int32 target, Int32 pname, Single* parameters);

		public delegate void glGetHistogramParameterfvEXT02(Int32 target, Int32 pname, Single[]parameters);

		public delegate void glGetHistogramParameterfvEXT03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer counterpart of the float histogram parameter query, with the same 01–04 layout.
		/// Values such as widths or component sizes come back as whole numbers instead of floats.
		/// </summary>
		public delegate void glGetHistogramParameteriv01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetHistogramParameteriv04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetHistogramParameteriv02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetHistogramParameteriv03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// EXT integer histogram parameter query. The suffixes follow the same 01–04 storage layout
		/// as the core name.
		/// </summary>
		public delegate void glGetHistogramParameterivEXT01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetHistogramParameterivEXT04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetHistogramParameterivEXT02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetHistogramParameterivEXT03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Reads an object's info log into a StringBuilder. maxLength is the buffer size GL may
		/// write, including the terminator, so the builder's capacity must be at least maxLength.
		/// length receives the characters written without the terminator; for example, maxLength
		/// 1024 and a 37-character log give length 37.
		/// </summary>
		public delegate void glGetInfoLogARB01(IntPtr obj, Int32 maxLength, out Int32 length, StringBuilder infoLog);

		/// <summary>
		/// Pointer form for the length. A null pointer means no count is returned, while the out
		/// form in 01 always supplies storage.
		/// </summary>
		[System.CLSCompliant(false)]
		public unsafe delegate void glGetInfoLogARB04(IntPtr obj, Int32 maxLength, Int32* length, StringBuilder infoLog);

		/// <summary>
		/// With an array for the length, only its first element receives the count.
		/// </summary>
		public delegate void glGetInfoLogARB02(IntPtr obj, Int32 maxLength, Int32[]length, StringBuilder infoLog);

		/// <summary>
		/// Address form for the length. IntPtr.Zero asks for no count.
		/// </summary>
		public delegate void glGetInfoLogARB03(IntPtr obj, Int32 maxLength, IntPtr length, StringBuilder infoLog);

		/// <summary>
		/// id selects an invariant and parameterValue selects the value to read. Boolean, float and
		/// integer results each get the usual four storage forms.
		/// </summary>
		public delegate void glGetInvariantBooleanvEXT01(Int32 id, Int32 parameterValue, out Int32 data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetInvariantBooleanvEXT04(Int32 id, Int32 parameterValue, Int32* data);

		public delegate void glGetInvariantBooleanvEXT02(Int32 id, Int32 parameterValue, Int32[]data);

		public delegate void glGetInvariantBooleanvEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		/// <summary>
		/// Float read of the same invariant; an integer-valued invariant is converted to floating
		/// point by GL.
		/// </summary>
		public delegate void glGetInvariantFloatvEXT01(Int32 id, Int32 parameterValue, out Single data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetInvariantFloatvEXT04(Int32 id, Int32 parameterValue, Single* data);

		public delegate void glGetInvariantFloatvEXT02(Int32 id, Int32 parameterValue, Single[]data);

		public delegate void glGetInvariantFloatvEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		/// <summary>
		/// Integer read of the invariant. Float values are converted by GL before being stored.
		/// </summary>
		public delegate void glGetInvariantIntegervEXT01(Int32 id, Int32 parameterValue, out Int32 data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetInvariantIntegervEXT04(Int32 id, Int32 parameterValue, Int32* data);

		public delegate void glGetInvariantIntegervEXT02(Int32 id, Int32 parameterValue, Int32[]data);

		public delegate void glGetInvariantIntegervEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		/// <summary>
		/// Local-constant reads, with the same three element types and four storage forms as the
		/// invariant queries above. They are addressed by a local-constant id.
		/// </summary>
		public delegate void glGetLocalConstantBooleanvEXT01(Int32 id, Int32 parameterValue, out Int32 data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetLocalConstantBooleanvEXT04(Int32 id, Int32 parameterValue, Int32* data);

		public delegate void glGetLocalConstantBooleanvEXT02(Int32 id, Int32 parameterValue, Int32[]data);

		public delegate void glGetLocalConstantBooleanvEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		public delegate void glGetLocalConstantFloatvEXT01(Int32 id, Int32 parameterValue, out Single data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetLocalConstantFloatvEXT04(Int32 id, Int32 parameterValue, Single* data);

		public delegate void glGetLocalConstantFloatvEXT02(Int32 id, Int32 parameterValue, Single[]data);

		public delegate void glGetLocalConstantFloatvEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		public delegate void glGetLocalConstantIntegervEXT01(Int32 id, Int32 parameterValue, out Int32 data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetLocalConstantIntegervEXT04(Int32 id, Int32 parameterValue, Int32* data);

		public delegate void glGetLocalConstantIntegervEXT02(Int32 id, Int32 parameterValue, Int32[]data);

		public delegate void glGetLocalConstantIntegervEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		/// <summary>
		/// Adds an index between target and pname to pick one attribute of the map. The output
		/// storage follows the 01–04 layout.
		/// </summary>
		public delegate void glGetMapAttribParameterfvNV01(Int32 target, Int32 index, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMapAttribParameterfvNV04(Int32 target, Int32 index, Int32 pname, Single* parameters);

		public delegate void glGetMapAttribParameterfvNV02(Int32 target, Int32 index, Int32 pname, Single[]parameters);

		public delegate void glGetMapAttribParameterfvNV03(Int32 target, Int32 index, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer form of the map attribute query, laid out like the float form above.
		/// </summary>
		public delegate void glGetMapAttribParameterivNV01(Int32 target, Int32 index, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMapAttribParameterivNV04(Int32 target, Int32 index, Int32 pname, Int32* parameters);

		public delegate void glGetMapAttribParameterivNV02(Int32 target, Int32 index, Int32 pname, Int32[]parameters);

		public delegate void glGetMapAttribParameterivNV03(Int32 target, Int32 index, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Copies a map's control points into the caller's buffer. type sets the element format
		/// written, and ustride and vstride set the spacing between successive points in the two
		/// parametric directions. A 4 × 4 patch of three-component points held as floats needs at
		/// least 4 × 4 × 3 = 48 floats. The suffixes follow the histogram layout, 01 short through
		/// 10 void*.
		/// </summary>
		public delegate void glGetMapControlPointsNV01(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, short[]points);

		public delegate void glGetMapControlPointsNV02(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, Single[]points);

		public delegate void glGetMapControlPointsNV03(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, Int32[]points);

		/// <summary>
		/// Address form. The IntPtr goes through unchanged and the caller sizes it from the map
		/// order and the strides.
		/// </summary>
		public delegate void glGetMapControlPointsNV04(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, IntPtr points);

		/// <summary>
		/// Unsafe pointer form, non-CLS-compliant like the other pointer variants.
		/// </summary>
		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMapControlPointsNV10(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, void* points);

		public delegate void glGetMapControlPointsNV05(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, byte[]points);

		public delegate void glGetMapControlPointsNV06(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, Double[]points);

		[System.CLSCompliant(false)]
		public delegate void glGetMapControlPointsNV07(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, UInt32[]points);

		[System.CLSCompliant(false)]
		public delegate void glGetMapControlPointsNV08(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, SByte[]points);

		[System.CLSCompliant(false)]
		public delegate void glGetMapControlPointsNV09(Int32 target, Int32 index, Int32 type, Int32 ustride, Int32 vstride, Int32 packed, UInt16[]points);

		/// <summary>
		/// Map-wide parameter query, with no index, in the four storage forms.
		/// </summary>
		public delegate void glGetMapParameterfvNV01(Int32 target, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMapParameterfvNV04(Int32 target, Int32 pname, Single* parameters);

		public delegate void glGetMapParameterfvNV02(Int32 target, Int32 pname, Single[]parameters);

		public delegate void glGetMapParameterfvNV03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer form of the map parameter query.
		/// </summary>
		public delegate void glGetMapParameterivNV01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMapParameterivNV04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetMapParameterivNV02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetMapParameterivNV03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Reads the minmax table, which holds one minimum and one maximum per component. RGBA
		/// float output therefore needs 2 × 4 = 8 floats, so the array form must hold at least
		/// eight. A nonzero reset restores the stored extremes after they are read.
		/// </summary>
		public delegate void glGetMinmax01(Int32 target, Int32 reset, Int32 format, Int32 type, short[]values);

		public delegate void glGetMinmax02(Int32 target, Int32 reset, Int32 format, Int32 type, Single[]values);

		public delegate void glGetMinmax03(Int32 target, Int32 reset, Int32 format, Int32 type, Int32[]values);

		public delegate void glGetMinmax04(Int32 target, Int32 reset, Int32 format, Int32 type, IntPtr values);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMinmax10(Int32 target, Int32 reset, Int32 format, Int32 type, void* values);

		public delegate void glGetMinmax05(Int32 target, Int32 reset, Int32 format, Int32 type, byte[]values);

		public delegate void glGetMinmax06(Int32 target, Int32 reset, Int32 format, Int32 type, Double[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetMinmax07(Int32 target, Int32 reset, Int32 format, Int32 type, UInt32[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetMinmax08(Int32 target, Int32 reset, Int32 format, Int32 type, SByte[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetMinmax09(Int32 target, Int32 reset, Int32 format, Int32 type, UInt16[]values);

		/// <summary>
		/// EXT minmax readback, with the same parameters and the same 01–10 element-type numbering
		/// as the core form.
		/// </summary>
		public delegate void glGetMinmaxEXT01(Int32 target, Int32 reset, Int32 format, Int32 type, short[]values);

		public delegate void glGetMinmaxEXT02(Int32 target, Int32 reset, Int32 format, Int32 type, Single[]values);

		public delegate void glGetMinmaxEXT03(Int32 target, Int32 reset, Int32 format, Int32 type, Int32[]values);

		public delegate void glGetMinmaxEXT04(Int32 target, Int32 reset, Int32 format, Int32 type, IntPtr values);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMinmaxEXT10(Int32 target, Int32 reset, Int32 format, Int32 type, void* values);

		public delegate void glGetMinmaxEXT05(Int32 target, Int32 reset, Int32 format, Int32 type, byte[]values);

		public delegate void glGetMinmaxEXT06(Int32 target, Int32 reset, Int32 format, Int32 type, Double[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetMinmaxEXT07(Int32 target, Int32 reset, Int32 format, Int32 type, UInt32[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetMinmaxEXT08(Int32 target, Int32 reset, Int32 format, Int32 type, SByte[]values);

		[System.CLSCompliant(false)]
		public delegate void glGetMinmaxEXT09(Int32 target, Int32 reset, Int32 format, Int32 type, UInt16[]values);

		/// <summary>
		/// Minmax parameter query in the 01–04 layout. Its float and integer versions differ only
		/// in the element type written.
		/// </summary>
		public delegate void glGetMinmaxParameterfv01(Int32 target, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMinmaxParameterfv04(Int32 target, Int32 pname, Single* parameters);

		public delegate void glGetMinmaxParameterfv02(Int32 target, Int32 pname, Single[]parameters);

		public delegate void glGetMinmaxParameterfv03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// EXT float form of the minmax parameter query, laid out like the core one.
		/// </summary>
		public delegate void glGetMinmaxParameterfvEXT01(Int32 target, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMinmaxParameterfvEXT04(Int32 target, Int32 pname, Single* parameters);

		public delegate void glGetMinmaxParameterfvEXT02(Int32 target, Int32 pname, Single[]parameters);

		public delegate void glGetMinmaxParameterfvEXT03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer form of the minmax parameter query.
		/// </summary>
		public delegate void glGetMinmaxParameteriv01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMinmaxParameteriv04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetMinmaxParameteriv02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetMinmaxParameteriv03(Int32 target, Int32 pname, IntPtr parameters);

		public delegate void glGetMinmaxParameterivEXT01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetMinmaxParameterivEXT04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetMinmaxParameterivEXT02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetMinmaxParameterivEXT03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// buffer is a buffer object name passed as Int32, and pname chooses which property of it
		/// is returned.
		/// </summary>
		public delegate void glGetObjectBufferfvATI01(Int32 buffer, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetObjectBufferfvATI04(Int32 buffer, Int32 pname, Single* parameters);

		public delegate void glGetObjectBufferfvATI02(Int32 buffer, Int32 pname, Single[]parameters);

		public delegate void glGetObjectBufferfvATI03(Int32 buffer, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer form of the buffer object query.
		/// </summary>
		public delegate void glGetObjectBufferivATI01(Int32 buffer, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetObjectBufferivATI04(Int32 buffer, Int32 pname, Int32* parameters);

		public delegate void glGetObjectBufferivATI02(Int32 buffer, Int32 pname, Int32[]parameters);

		public delegate void glGetObjectBufferivATI03(Int32 buffer, Int32 pname, IntPtr parameters);

		/// <summary>
		/// The object is an IntPtr handle rather than an Int32 name. The info log, shader source
		/// and uniform delegates in this class take the same pointer-sized handle.
		/// </summary>
		public delegate void glGetObjectParameterfvARB01(IntPtr obj, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetObjectParameterfvARB04(IntPtr obj, Int32 pname, Single* parameters);

		public delegate void glGetObjectParameterfvARB02(IntPtr obj, Int32 pname, Single[]parameters);

		public delegate void glGetObjectParameterfvARB03(IntPtr obj, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer form of the object parameter query, for example status flags and counts.
		/// </summary>
		public delegate void glGetObjectParameterivARB01(IntPtr obj, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetObjectParameterivARB04(IntPtr obj, Int32 pname, Int32* parameters);

		public delegate void glGetObjectParameterivARB02(IntPtr obj, Int32 pname, Int32[]parameters);

		public delegate void glGetObjectParameterivARB03(IntPtr obj, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Occlusion query result read as signed integers, in the 01–04 layout.
		/// </summary>
		public delegate void glGetOcclusionQueryivNV01(Int32 id, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetOcclusionQueryivNV04(Int32 id, Int32 pname, Int32* parameters);

		public delegate void glGetOcclusionQueryivNV02(Int32 id, Int32 pname, Int32[]parameters);

		public delegate void glGetOcclusionQueryivNV03(Int32 id, Int32 pname, IntPtr parameters);

		/// <summary>
		/// The unsigned occlusion query has both signed and unsigned managed storage. 01 Int32[],
		/// 02 out Int32 and 03 IntPtr use Int32, while 04–06 use UInt32. The bits are the same, so
		/// a pixel count of 3000000000 reads as -1294967296 through the Int32 forms.
		/// </summary>
		public delegate void glGetOcclusionQueryuivNV01(Int32 id, Int32 pname, Int32[]parameters);

		public delegate void glGetOcclusionQueryuivNV02(Int32 id, Int32 pname, out Int32 parameters);

		public delegate void glGetOcclusionQueryuivNV03(Int32 id, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Unsafe UInt32 pointer form. Here the suffix 06 marks the pointer, not 04.
		/// </summary>
		[System.CLSCompliant(false)]
		public unsafe delegate void glGetOcclusionQueryuivNV06(Int32 id, Int32 pname, UInt32* parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetOcclusionQueryuivNV04(Int32 id, Int32 pname, out UInt32 parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetOcclusionQueryuivNV05(Int32 id, Int32 pname, UInt32[]parameters);

		/// <summary>
		/// Pixel transform parameter query with target and pname, in the four storage forms.
		/// </summary>
		public delegate void glGetPixelTransformParameterfvEXT01(Int32 target, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetPixelTransformParameterfvEXT04(Int32 target, Int32 pname, Single* parameters);

		public delegate void glGetPixelTransformParameterfvEXT02(Int32 target, Int32 pname, Single[]parameters);

		public delegate void glGetPixelTransformParameterfvEXT03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer form of the pixel transform query.
		/// </summary>
		public delegate void glGetPixelTransformParameterivEXT01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetPixelTransformParameterivEXT04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetPixelTransformParameterivEXT02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetPixelTransformParameterivEXT03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Returns a pointer value, so the storage is pointer-sized. IntPtr[] receives it in its
		/// first element, the IntPtr form passes the address of a pointer-sized slot, and void**
		/// writes through an unsafe pointer. The value written is an address in client memory, not
		/// the data it points to.
		/// </summary>
		public delegate void glGetPointervEXT01(Int32 pname, IntPtr[]parameters);

		public delegate void glGetPointervEXT02(Int32 pname, IntPtr parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetPointervEXT03(Int32 pname, void** parameters);

		/// <summary>
		/// Reads one program environment parameter, a four-component vector, at index for target.
		/// The array and pointer forms need room for four components, for example a Double[4].
		/// </summary>
		public delegate void glGetProgramEnvParameterdvARB01(Int32 target, Int32 index, out Double parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramEnvParameterdvARB04(Int32 target, Int32 index, Double* parameters);

		public delegate void glGetProgramEnvParameterdvARB02(Int32 target, Int32 index, Double[]parameters);

		public delegate void glGetProgramEnvParameterdvARB03(Int32 target, Int32 index, IntPtr parameters);

		/// <summary>
		/// Single-precision form of the environment parameter read. Four floats of storage cover
		/// the vector.
		/// </summary>
		public delegate void glGetProgramEnvParameterfvARB01(Int32 target, Int32 index, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramEnvParameterfvARB04(Int32 target, Int32 index, Single* parameters);

		public delegate void glGetProgramEnvParameterfvARB02(Int32 target, Int32 index, Single[]parameters);

		public delegate void glGetProgramEnvParameterfvARB03(Int32 target, Int32 index, IntPtr parameters);

		/// <summary>
		/// Same shape as the environment query, but it reads the parameters local to the program
		/// bound to target.
		/// </summary>
		public delegate void glGetProgramLocalParameterdvARB01(Int32 target, Int32 index, out Double parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramLocalParameterdvARB04(Int32 target, Int32 index, Double* parameters);

		public delegate void glGetProgramLocalParameterdvARB02(Int32 target, Int32 index, Double[]parameters);

		public delegate void glGetProgramLocalParameterdvARB03(Int32 target, Int32 index, IntPtr parameters);

		/// <summary>
		/// Single-precision local parameter read, with four components.
		/// </summary>
		public delegate void glGetProgramLocalParameterfvARB01(Int32 target, Int32 index, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramLocalParameterfvARB04(Int32 target, Int32 index, Single* parameters);

		public delegate void glGetProgramLocalParameterfvARB02(Int32 target, Int32 index, Single[]parameters);

		public delegate void glGetProgramLocalParameterfvARB03(Int32 target, Int32 index, IntPtr parameters);

		/// <summary>
		/// The parameter is found by name. len is the number of characters of name to use, and the
		/// four-component result needs a four-element array or a matching pointer.
		/// </summary>
		public delegate void glGetProgramNamedParameterdvNV01(Int32 id, Int32 len, string name, out Double parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramNamedParameterdvNV04(Int32 id, Int32 len, string name, Double* parameters);

		public delegate void glGetProgramNamedParameterdvNV02(Int32 id, Int32 len, string name, Double[]parameters);

		public delegate void glGetProgramNamedParameterdvNV03(Int32 id, Int32 len, string name, IntPtr parameters);

		/// <summary>
		/// Single-precision form of the named parameter query.
		/// </summary>
		public delegate void glGetProgramNamedParameterfvNV01(Int32 id, Int32 len, string name, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramNamedParameterfvNV04(Int32 id, Int32 len, string name, Single* parameters);

		public delegate void glGetProgramNamedParameterfvNV02(Int32 id, Int32 len, string name, Single[]parameters);

		public delegate void glGetProgramNamedParameterfvNV03(Int32 id, Int32 len, string name, IntPtr parameters);

		/// <summary>
		/// Reads a program parameter chosen by target, index and pname, with double storage in the
		/// 01–04 layout.
		/// </summary>
		public delegate void glGetProgramParameterdvNV01(Int32 target, Int32 index, Int32 pname, out Double parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramParameterdvNV04(Int32 target, Int32 index, Int32 pname, Double* parameters);

		public delegate void glGetProgramParameterdvNV02(Int32 target, Int32 index, Int32 pname, Double[]parameters);

		public delegate void glGetProgramParameterdvNV03(Int32 target, Int32 index, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Single-precision form of the indexed program parameter query.
		/// </summary>
		public delegate void glGetProgramParameterfvNV01(Int32 target, Int32 index, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramParameterfvNV04(Int32 target, Int32 index, Int32 pname, Single* parameters);

		public delegate void glGetProgramParameterfvNV02(Int32 target, Int32 index, Int32 pname, Single[]parameters);

		public delegate void glGetProgramParameterfvNV03(Int32 target, Int32 index, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Copies the program text into the caller's buffer as raw bytes, so the element type only
		/// sets how the buffer is viewed. The buffer must cover the program length in bytes, which
		/// glGetProgramivARB reports. With Int32[] that is the length divided by 4, rounded up; for
		/// example, 10 bytes need 3 elements.
		/// </summary>
		public delegate void glGetProgramStringARB01(Int32 target, Int32 pname, short[]programString);

		public delegate void glGetProgramStringARB02(Int32 target, Int32 pname, Single[]programString);

		public delegate void glGetProgramStringARB03(Int32 target, Int32 pname, Int32[]programString);

		public delegate void glGetProgramStringARB04(Int32 target, Int32 pname, IntPtr programString);

		/// <summary>
		/// Unsafe pointer form of the program string copy, sized in bytes like the others.
		/// </summary>
		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramStringARB10(Int32 target, Int32 pname, void* programString);

		public delegate void glGetProgramStringARB05(Int32 target, Int32 pname, byte[]programString);

		public delegate void glGetProgramStringARB06(Int32 target, Int32 pname, Double[]programString);

		[System.CLSCompliant(false)]
		public delegate void glGetProgramStringARB07(Int32 target, Int32 pname, UInt32[]programString);

		[System.CLSCompliant(false)]
		public delegate void glGetProgramStringARB08(Int32 target, Int32 pname, SByte[]programString);

		[System.CLSCompliant(false)]
		public delegate void glGetProgramStringARB09(Int32 target, Int32 pname, UInt16[]programString);

		/// <summary>
		/// Single form only. The program text lands in the StringBuilder, whose capacity must
		/// already cover the program length because no size argument is passed.
		/// </summary>
		public delegate void glGetProgramStringNV(Int32 id, Int32 pname, StringBuilder program);

		/// <summary>
		/// Integer program property query keyed by target, such as the program length needed for
		/// glGetProgramStringARB.
		/// </summary>
		public delegate void glGetProgramivARB01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramivARB04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetProgramivARB02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetProgramivARB03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Same query keyed by a program id instead of a target.
		/// </summary>
		public delegate void glGetProgramivNV01(Int32 id, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetProgramivNV04(Int32 id, Int32 pname, Int32* parameters);

		public delegate void glGetProgramivNV02(Int32 id, Int32 pname, Int32[]parameters);

		public delegate void glGetProgramivNV03(Int32 id, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Signed-result query object read, offered with both Int32 and UInt32 ids. The UInt32
		/// forms cover names above Int32.MaxValue, while the Int32 forms pass the same bits; for
		/// example, id 3000000000 arrives as -1294967296. The suffix numbers do not follow
		/// declaration order.
		/// </summary>
		public delegate void glGetQueryObjectivARB01(Int32 id, Int32 pname, Int32[]parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetQueryObjectivARB04(UInt32 id, Int32 pname, IntPtr parameters);

		public delegate void glGetQueryObjectivARB02(Int32 id, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetQueryObjectivARB05(UInt32 id, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetQueryObjectivARB07(UInt32 id, Int32 pname, Int32* parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetQueryObjectivARB06(UInt32 id, Int32 pname, Int32[]parameters);

		public delegate void glGetQueryObjectivARB03(Int32 id, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Unsigned-result query object read. 02 returns through out Int32 and 05 through out
		/// UInt32, so a count above Int32.MaxValue appears negative only in the Int32 form.
		/// </summary>
		public delegate void glGetQueryObjectuivARB01(Int32 id, Int32 pname, Int32[]parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetQueryObjectuivARB04(UInt32 id, Int32 pname, IntPtr parameters);

		public delegate void glGetQueryObjectuivARB02(Int32 id, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetQueryObjectuivARB05(UInt32 id, Int32 pname, out UInt32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetQueryObjectuivARB07(UInt32 id, Int32 pname, UInt32* parameters);

		[System.CLSCompliant(false)]
		public delegate void glGetQueryObjectuivARB06(UInt32 id, Int32 pname, UInt32[]parameters);

		public delegate void glGetQueryObjectuivARB03(Int32 id, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Query-target property read, selected by target and pname, in the 01–04 layout.
		/// </summary>
		public delegate void glGetQueryivARB01(Int32 target, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetQueryivARB04(Int32 target, Int32 pname, Int32* parameters);

		public delegate void glGetQueryivARB02(Int32 target, Int32 pname, Int32[]parameters);

		public delegate void glGetQueryivARB03(Int32 target, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Reads a separable filter's row and column kernels, each sized by the filter width or
		/// height times the components for format and type. For a filter 5 wide and 3 high in RGB
		/// float, row takes 15 floats and column takes 9. span is a third buffer of the same
		/// element type.
		/// </summary>
		public delegate void glGetSeparableFilter01(Int32 target, Int32 format, Int32 type, short[]row, short[]column, short[]span);

		public delegate void glGetSeparableFilter02(Int32 target, Int32 format, Int32 type, Single[]row, Single[]column, Single[]span);

		public delegate void glGetSeparableFilter03(Int32 target, Int32 format, Int32 type, Int32[]row, Int32[]column, Int32[]span);

		/// <summary>
		/// Address form for all three buffers. Each IntPtr is passed unchanged and is owned by the
		/// caller.
		/// </summary>
		public delegate void glGetSeparableFilter04(Int32 target, Int32 format, Int32 type, IntPtr row, IntPtr column, IntPtr span);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetSeparableFilter10(Int32 target, Int32 format, Int32 type, void* row, void* column, void* span);

		public delegate void glGetSeparableFilter05(Int32 target, Int32 format, Int32 type, byte[]row, byte[]column, byte[]span);

		public delegate void glGetSeparableFilter06(Int32 target, Int32 format, Int32 type, Double[]row, Double[]column, Double[]span);

		[System.CLSCompliant(false)]
		public delegate void glGetSeparableFilter07(Int32 target, Int32 format, Int32 type, UInt32[]row, UInt32[]column, UInt32[]span);

		[System.CLSCompliant(false)]
		public delegate void glGetSeparableFilter08(Int32 target, Int32 format, Int32 type, SByte[]row, SByte[]column, SByte[]span);

		[System.CLSCompliant(false)]
		public delegate void glGetSeparableFilter09(Int32 target, Int32 format, Int32 type, UInt16[]row, UInt16[]column, UInt16[]span);

		/// <summary>
		/// EXT separable filter readback, numbered and shaped like the core form, with three
		/// buffers of one element type per variant.
		/// </summary>
		public delegate void glGetSeparableFilterEXT01(Int32 target, Int32 format, Int32 type, short[]row, short[]column, short[]span);

		public delegate void glGetSeparableFilterEXT02(Int32 target, Int32 format, Int32 type, Single[]row, Single[]column, Single[]span);

		public delegate void glGetSeparableFilterEXT03(Int32 target, Int32 format, Int32 type, Int32[]row, Int32[]column, Int32[]span);

		public delegate void glGetSeparableFilterEXT04(Int32 target, Int32 format, Int32 type, IntPtr row, IntPtr column, IntPtr span);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetSeparableFilterEXT10(Int32 target, Int32 format, Int32 type, void* row, void* column, void* span);

		public delegate void glGetSeparableFilterEXT05(Int32 target, Int32 format, Int32 type, byte[]row, byte[]column, byte[]span);

		public delegate void glGetSeparableFilterEXT06(Int32 target, Int32 format, Int32 type, Double[]row, Double[]column, Double[]span);

		[System.CLSCompliant(false)]
		public delegate void glGetSeparableFilterEXT07(Int32 target, Int32 format, Int32 type, UInt32[]row, UInt32[]column, UInt32[]span);

		[System.CLSCompliant(false)]
		public delegate void glGetSeparableFilterEXT08(Int32 target, Int32 format, Int32 type, SByte[]row, SByte[]column, SByte[]span);

		[System.CLSCompliant(false)]
		public delegate void glGetSeparableFilterEXT09(Int32 target, Int32 format, Int32 type, UInt16[]row, UInt16[]column, UInt16[]span);

		/// <summary>
		/// Reads a shader object's source into a StringBuilder. maxLength bounds the characters
		/// written including the terminator, and length receives the count without it. The
		/// builder's capacity must be at least maxLength.
		/// </summary>
		public delegate void glGetShaderSourceARB01(IntPtr obj, Int32 maxLength, out Int32 length, StringBuilder source);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetShaderSourceARB04(IntPtr obj, Int32 maxLength, Int32* length, StringBuilder source);

		/// <summary>
		/// Array length form. Only the first element receives the count.
		/// </summary>
		public delegate void glGetShaderSourceARB02(IntPtr obj, Int32 maxLength, Int32[]length, StringBuilder source);

		public delegate void glGetShaderSourceARB03(IntPtr obj, Int32 maxLength, IntPtr length, StringBuilder source);

		/// <summary>
		/// No target or object argument: only pname selects the bump-map value returned.
		/// </summary>
		public delegate void glGetTexBumpParameterfvATI01(Int32 pname, out Single param);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetTexBumpParameterfvATI04(Int32 pname, Single* param);

		public delegate void glGetTexBumpParameterfvATI02(Int32 pname, Single[]param);

		public delegate void glGetTexBumpParameterfvATI03(Int32 pname, IntPtr param);

		/// <summary>
		/// Integer form of the bump-map parameter query.
		/// </summary>
		public delegate void glGetTexBumpParameterivATI01(Int32 pname, out Int32 param);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetTexBumpParameterivATI04(Int32 pname, Int32* param);

		public delegate void glGetTexBumpParameterivATI02(Int32 pname, Int32[]param);

		public delegate void glGetTexBumpParameterivATI03(Int32 pname, IntPtr param);

		/// <summary>
		/// address picks the program parameter slot where a tracked matrix starts. pname chooses
		/// which property of that tracking is returned.
		/// </summary>
		public delegate void glGetTrackMatrixivNV01(Int32 target, Int32 address, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetTrackMatrixivNV04(Int32 target, Int32 address, Int32 pname, Int32* parameters);

		public delegate void glGetTrackMatrixivNV02(Int32 target, Int32 address, Int32 pname, Int32[]parameters);

		public delegate void glGetTrackMatrixivNV03(Int32 target, Int32 address, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Returns the uniform location as Int32. GL gives -1 when name is not an active uniform of
		/// programObj, and the location only holds after linking. It is the location argument of
		/// the uniform reads below.
		/// </summary>
		public delegate Int32 glGetUniformLocationARB(IntPtr programObj, string name);

		/// <summary>
		/// Reads a uniform's current value for programObj at location. The array and pointer forms
		/// need room for every component, for example four floats for a vec4.
		/// </summary>
		public delegate void glGetUniformfvARB01(IntPtr programObj, Int32 location, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetUniformfvARB04(IntPtr programObj, Int32 location, Single* parameters);

		public delegate void glGetUniformfvARB02(IntPtr programObj, Int32 location, Single[]parameters);

		public delegate void glGetUniformfvARB03(IntPtr programObj, Int32 location, IntPtr parameters);

		/// <summary>
		/// Integer uniform read, with the same storage rules as the float form.
		/// </summary>
		public delegate void glGetUniformivARB01(IntPtr programObj, Int32 location, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetUniformivARB04(IntPtr programObj, Int32 location, Int32* parameters);

		public delegate void glGetUniformivARB02(IntPtr programObj, Int32 location, Int32[]parameters);

		public delegate void glGetUniformivARB03(IntPtr programObj, Int32 location, IntPtr parameters);

		/// <summary>
		/// Variant array object property read by id and pname, in the 01–04 layout.
		/// </summary>
		public delegate void glGetVariantArrayObjectfvATI01(Int32 id, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetVariantArrayObjectfvATI04(Int32 id, Int32 pname, Single* parameters);

		public delegate void glGetVariantArrayObjectfvATI02(Int32 id, Int32 pname, Single[]parameters);

		public delegate void glGetVariantArrayObjectfvATI03(Int32 id, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer form of the variant array object query.
		/// </summary>
		public delegate void glGetVariantArrayObjectivATI01(Int32 id, Int32 pname, out Int32 parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetVariantArrayObjectivATI04(Int32 id, Int32 pname, Int32* parameters);

		public delegate void glGetVariantArrayObjectivATI02(Int32 id, Int32 pname, Int32[]parameters);

		public delegate void glGetVariantArrayObjectivATI03(Int32 id, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Variant reads, keyed the same way as the invariant and local-constant queries, by id and
		/// parameterValue.
		/// </summary>
		public delegate void glGetVariantBooleanvEXT01(Int32 id, Int32 parameterValue, out Int32 data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetVariantBooleanvEXT04(Int32 id, Int32 parameterValue, Int32* data);

		public delegate void glGetVariantBooleanvEXT02(Int32 id, Int32 parameterValue, Int32[]data);

		public delegate void glGetVariantBooleanvEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		/// <summary>
		/// Float read of the variant, in the four storage forms.
		/// </summary>
		public delegate void glGetVariantFloatvEXT01(Int32 id, Int32 parameterValue, out Single data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetVariantFloatvEXT04(Int32 id, Int32 parameterValue, Single* data);

		public delegate void glGetVariantFloatvEXT02(Int32 id, Int32 parameterValue, Single[]data);

		public delegate void glGetVariantFloatvEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		/// <summary>
		/// Integer read of the variant.
		/// </summary>
		public delegate void glGetVariantIntegervEXT01(Int32 id, Int32 parameterValue, out Int32 data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetVariantIntegervEXT04(Int32 id, Int32 parameterValue, Int32* data);

		public delegate void glGetVariantIntegervEXT02(Int32 id, Int32 parameterValue, Int32[]data);

		public delegate void glGetVariantIntegervEXT03(Int32 id, Int32 parameterValue, IntPtr data);

		/// <summary>
		/// Returns a client pointer recorded for a variant. As with glGetPointervEXT, the storage
		/// is pointer-sized: an IntPtr[] element, a pointer-sized slot at an address, or void**.
		/// </summary>
		public delegate void glGetVariantPointervEXT01(Int32 id, Int32 parameterValue, IntPtr[]data);

		public delegate void glGetVariantPointervEXT02(Int32 id, Int32 parameterValue, IntPtr data);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetVariantPointervEXT03(Int32 id, Int32 parameterValue, void** data);

		/// <summary>
		/// Vertex attribute array object property read, where index selects the attribute and pname
		/// the property.
		/// </summary>
		public delegate void glGetVertexAttribArrayObjectfvATI01(Int32 index, Int32 pname, out Single parameters);

		[System.CLSCompliant(false)]
		public unsafe delegate void glGetVertexAttribArrayObjectfvATI04(Int32 index, Int32 pname, Single* parameters);

		public delegate void glGetVertexAttribArrayObjectfvATI02(Int32 index, Int32 pname, Single[]parameters);

		public delegate void glGetVertexAttribArrayObjectfvATI03(Int32 index, Int32 pname, IntPtr parameters);

		/// <summary>
		/// Integer counterpart, declared in the out, array and IntPtr forms.
		/// </summary>
		public delegate void glGetVertexAttribArrayObjectivATI01(Int32 index, Int32 pname, out Int32 parameters);

		public delegate void glGetVertexAttribArrayObjectivATI02(Int32 index, Int32 pname, Int32[]parameters);

		public delegate void glGetVertexAttribArrayObjectivATI03(Int32 index, Int32 pname, IntPtr parameters);


	}

}
