namespace LORVETEC.Graphics.GeomEngine {

	/// <summary>
	/// SDEBINARY variable-length integers: the first byte holds a continuation bit (0x80), the sign
	/// (0x40) and the 6 lowest bits of the magnitude; each following byte a continuation bit and the
	/// next 7 bits.
	/// </summary>
	internal static class SdeBinaryIntegers {

		/// <summary>Reads an Int32 from iStart; steps gets the number of bytes read.</summary>
		public static int ReadInt32(byte[] pBytes, int iStart, ref int steps) {
			return (int)ReadInt64(pBytes, iStart, ref steps);
		}

		/// <summary>Reads an Int64 from iStart; steps gets the number of bytes read.</summary>
		public static long ReadInt64(byte[] pBytes, int iStart, ref int steps) {
			int i = iStart;
			byte b = pBytes[i++];
			bool bNegative = (b & 0x40) != 0;
			long value = b & 0x3F;
			int shift = 6;
			while ((b & 0x80) != 0) {
				b = pBytes[i++];
				value |= (long)(b & 0x7F) << shift;
				shift += 7;
			}
			steps = i - iStart;
			return bNegative ? -value : value;
		}

		/// <summary>The 8 bits of a byte, most significant first.</summary>
		public static byte[] ToBits(byte oByte) {
			byte[] pBits = new byte[8];
			for (int i = 0; i < 8; i++)
				pBits[i] = (byte)((oByte >> (7 - i)) & 1);
			return pBits;
		}

		/// <summary>Writes an Int32 at iStart; returns the number of bytes written.</summary>
		public static int WriteInt32(int iValue, byte[] pBuffer, int iStart) {
			return WriteInt64(iValue, pBuffer, iStart);
		}

		/// <summary>Writes an Int64 at iStart; returns the number of bytes written.</summary>
		public static int WriteInt64(long iValue, byte[] pBuffer, int iStart) {
			ulong magnitude = (ulong)(iValue < 0 ? -iValue : iValue);
			int i = iStart;
			byte b = (byte)(magnitude & 0x3F);
			if (iValue < 0)
				b |= 0x40;
			magnitude >>= 6;
			while (magnitude != 0) {
				pBuffer[i++] = (byte)(b | 0x80);
				b = (byte)(magnitude & 0x7F);
				magnitude >>= 7;
			}
			pBuffer[i++] = b;
			return i - iStart;
		}
	}
}
