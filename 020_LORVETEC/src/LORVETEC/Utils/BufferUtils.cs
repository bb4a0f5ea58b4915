using System;
using System.Runtime.InteropServices;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Class that provides methods associated with serialization.
    /// </summary>
    class BufferUtils
    {
        /// <summary>
        /// Serializes a structure into a byte array.
        /// </summary>
        /// <param name="structure">the structure to be serialized</param>
        /// <param name="type">structure type</param>
        /// <returns>a byte array</returns>
        public static byte[] StructToByteArray(Object structure, Type type)
        {
            int iLen = Marshal.SizeOf(type);
            byte[] buffer = new byte[iLen];
            // The buffer is pinned so its address stays fixed while the marshaller writes into it.
            GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // Passing false skips freeing old contents at the target; this is correct here because
            // the buffer is freshly allocated.
            Marshal.StructureToPtr(structure, pinnedBuffer.AddrOfPinnedObject(), false);
            pinnedBuffer.Free();
            return buffer;
        }

        /// <summary>
        /// Serialize byte array into a structure.
        /// </summary>
        /// <param name="buffer">the byte array to be deserialized</param>
        /// <param name="type">structure type</param>
        /// <returns>the structure</returns>
        public static object StructFromByteArray(byte[] buffer, Type type)
        {
            GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // The buffer must hold at least Marshal.SizeOf(type) bytes, or reading runs past its
            // end.
            object structure = Marshal.PtrToStructure(pinnedBuffer.AddrOfPinnedObject(), type);
            pinnedBuffer.Free();
            return structure;
        }

        public static string StringFromByteArrayANSI(byte[] buffer)
        {
            string sValue = "";
            GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            
            // Reading stops at the first zero byte, or at the end of the buffer if it holds none.
            int iLen = Array.IndexOf(buffer, (byte)0);
            if (iLen < 0)
                iLen = buffer.Length;
            sValue = Marshal.PtrToStringAnsi(pinnedBuffer.AddrOfPinnedObject(), iLen);
            
            pinnedBuffer.Free();
            return sValue;
        }
    }
}
