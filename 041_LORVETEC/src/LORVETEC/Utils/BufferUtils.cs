using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Methods for convertion between structures and byte arrays.
    /// </summary>
    static internal class BufferUtils
    {
        #region Byte array - struct conversion

        /// <summary>
        /// Gets byte array that consists of bytes preceding struct representation.
        /// </summary>
        /// <param name="structure">Structure to convert</param>
        /// <param name="type">Type of structure</param>
        /// <returns>Prefix buffer</returns>
        static public byte[] StructToByteArray(object structure, Type type)
        {
            // The buffer has the unmanaged marshalled size of the type, which can differ from its
            // managed size.
            byte[] buffer = new byte[Marshal.SizeOf(type)];
            // The array is pinned so the GC cannot move it while unmanaged code writes through its
            // address.
            GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // The final false means no old contents of the buffer are freed. The buffer is brand
            // new, so there are none.
            Marshal.StructureToPtr(structure, h.AddrOfPinnedObject(), false);
            h.Free();
            return buffer;
        }
        /// <summary>
        /// Gets structure parsed from its byte array prefix
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="type">Type of structure</param>
        /// <returns>Structure</returns>
        static public object StructFromByteArray(byte[] buffer, Type type)
        {
            // The buffer must hold at least Marshal.SizeOf(type) bytes; a shorter one is read past
            // its end.
            GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            object structure = Marshal.PtrToStructure(h.AddrOfPinnedObject(), type);
            h.Free();
            return structure;
        }
        /// <summary>
        /// Gets ANSI string parsed from buffer
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <returns>String</returns>
        static public string StringFromByteArrayANSI(byte[] buffer)
        {
            string msg = "";
            GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // Reads up to the first zero byte, or to the end of the buffer if it holds none.
            int iLen = Array.IndexOf(buffer, (byte)0);
            if (iLen < 0)
                iLen = buffer.Length;
            msg = Marshal.PtrToStringAnsi(h.AddrOfPinnedObject(), iLen);
            h.Free();
            return msg;
        }
        #endregion Byte array - struct conversion

        /// <summary>
        /// Converts binary data or structure to array of its elements.
        /// Elements types does not have to be the same.
        /// Array length is calculated to accommodate all source bytes.
        /// </summary>
        /// <param name="oObject">Input binary data or structure</param>
        /// <param name="oArrayElementType">Output array elements type</param>
        /// <returns>Array of values</returns>
        static public Array ConvertToArray(object oObject, Type oArrayElementType)
        {
            Array oRes = null;
            try
            {
                if (oObject != null)
                {
                    byte[] oSourceBytes = oObject as byte[];
                    if (oSourceBytes == null)
                    {
                        if (oObject.GetType() != typeof(string))
                        {
                            oSourceBytes = StructToByteArray(oObject, oObject.GetType());
                        }
                        else
                        {
                            // ASCII encoding turns every non-ASCII character into '?', and no
                            // terminator is added.
                            oSourceBytes = Encoding.ASCII.GetBytes((string)oObject);
                        }
                    }
                    int iSourceLength = Buffer.ByteLength(oSourceBytes);
                    int iDestElementSize = Marshal.SizeOf(oArrayElementType);

                    // The element count is the byte length divided by the element size, rounded
                    // up. For example, 10 bytes as int gives 10/4 = 2.5, which becomes 3.
                    double doubleCount = (double)iSourceLength / iDestElementSize;
                    int iCount = (int)Math.Truncate(doubleCount);
                    if (doubleCount - iCount != 0)
                    {
                        iCount++;
                    }

                    int iMod = iSourceLength % iDestElementSize;
                    if (iMod != 0)
                    {
                        // Pads the source up to the next whole element, so the last element's
                        // missing high bytes are zero; 10 bytes to int are copied as 12.
                        iSourceLength += iDestElementSize - iMod;
                        byte[] oCorrectedBytes = new byte[iSourceLength];
                        Buffer.BlockCopy(oSourceBytes, 0, oCorrectedBytes, 0, oSourceBytes.Length);
                        oSourceBytes = oCorrectedBytes;
                    }

                    oRes = Array.CreateInstance(oArrayElementType, iCount);
                    // Buffer.BlockCopy works only on arrays of primitive types, so a struct or
                    // string element type throws here; that is traced and the result is null.
                    Buffer.BlockCopy(oSourceBytes, 0, oRes, 0, iSourceLength);
                }
            }
            catch (Exception ex)
            {
                // Any failure returns null rather than throwing; callers must check for null.
                Tracer.WriteError(ex);
            }
            return(oRes);
        }
        /// <summary>
        /// Converts binary data or structure to array of its elements.
        /// Elements types does not have to be the same.
        /// Array length is calculated to accommodate all source bytes.
        /// </summary>
        /// <typeparam name="T">Output array element type</typeparam>
        /// <param name="oObject">Input binary data or structure</param>
        /// <returns>Array of values</returns>
        static public T[] ConvertToArray<T>(object oObject)
        {
            // A null input or a conversion failure returns null.
            return((T[])ConvertToArray(oObject, typeof(T)));
        }
        #region Memory parsing methods

        /// <summary>
        /// Gets least significant byte.
        /// </summary>
        /// <param name="nShortVal">Value to split</param>
        /// <returns>The least significant byte</returns>
        static public byte LoByte(short nShortVal)
        {
            // The cast keeps the bit pattern, so -1 (0xFFFF) gives 0xFF.
            return(LoByte((ushort)nShortVal));
        }
        /// <summary>
        /// Gets least significant byte.
        /// </summary>
        /// <param name="nShortVal">Value to split</param>
        /// <returns>The least significant byte</returns>
        static public byte LoByte(ushort nShortVal)
        {
            return ((byte)((nShortVal) & 0x00FF));
        }
        /// <summary>
        /// Gets most significant byte.
        /// </summary>
        /// <param name="nShortVal">Value to split</param>
        /// <returns>The most significant byte</returns>
        static public byte HiByte(short nShortVal)
        {
            // The cast to ushort avoids an arithmetic shift spreading the sign bit; for example,
            // -2 (0xFFFE) gives 0xFF.
            return (HiByte((ushort)nShortVal));
        }
        /// <summary>
        /// Gets most significant byte.
        /// </summary>
        /// <param name="nShortVal">Value to split</param>
        /// <returns>The most significant byte</returns>
        static public byte HiByte(ushort nShortVal)
        {
            return ((byte)(((nShortVal) & 0xFF00) >> 8));
        }
        /// <summary>
        /// Gets word containing the least significant bytes pair.
        /// </summary>
        /// <param name="nIntVal">Value to split</param>
        /// <returns>Word containing the least significant bytes pair</returns>
        static public ushort LoWord(int nIntVal)
        {
            return ((ushort)((nIntVal) & 0xFFFF));
        }
        /// <summary>
        /// Gets word containing the most significant bytes pair.
        /// </summary>
        /// <param name="nIntVal">Value to split</param>
        /// <returns>Word containing the most significant bytes pair</returns>
        static public ushort HiWord(int nIntVal)
        {
            // The mask is a uint, so the int is widened and the shift is logical; -1 gives 0xFFFF
            // rather than a sign-extended value.
            return ((ushort)(((nIntVal) & 0xFFFF0000) >> 16));
        }
        /// <summary>
        /// Makes 32 bit value from two 16 bit values
        /// </summary>
        /// <param name="low">Least significamt word</param>
        /// <param name="high">Most significant word</param>
        /// <returns>32 bit value</returns>
        static public int MakeLong(short low, short high)
        {
            // The casts keep the bit patterns, so a negative low word does not spread its sign
            // into the high word.
            return (MakeLong((ushort)low, (ushort)high));
        }
        /// <summary>
        /// Makes 32 bit value from two 16 bit values
        /// </summary>
        /// <param name="low">Least significamt word</param>
        /// <param name="high">Most significant word</param>
        /// <returns>32 bit value</returns>
        static public int MakeLong(ushort low, ushort high)
        {
            uint nLow = low;
            uint nHigh = (uint)high << 16;
            // The unchecked cast lets a high word of 0x8000 or more produce a negative result; for
            // example, low 0x0001 and high 0xFFFF give 0xFFFF0001, which is -65535.
            return (int)(nLow | nHigh);
        }

        #endregion Memory parsing methods
    }
}
