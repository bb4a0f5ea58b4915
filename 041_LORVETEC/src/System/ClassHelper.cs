/*
 * Collects static helpers in ClassHelper together with a small COM wrapper, cComObject. The
 * helpers fill and resize arrays, copy through pinned GCHandles, and convert to bytes and ANSI
 * strings. They also parse numbers leniently, map accented characters both ways through a fixed
 * table, check types and interfaces, and pack colours as 0x00BBGGRR integers. The number parsers
 * turn ',' and '.' into the decimal separator found at start-up and strip stray characters on
 * failure. The pinned-copy helpers take sizes in bytes and start positions as element indices, and
 * the IntPtr-to-IntPtr copy goes through the native MEMCopy export. cComObject creates or wraps a
 * COM object, calls its members by late binding and releases it on Dispose or finalisation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Security;

namespace System
{
	internal sealed class ClassHelper
	{
		#region Member attributes

		private static char ms_chrDefSepDecimal;
		public static CultureInfo EngCultureInfo;

		#endregion

		#region Constructor and destructor

		static ClassHelper()
		{
			// 1.1f formatted with the current culture gives "1.1" or "1,1", so the character at
			// index 1 is the decimal separator; EngCultureInfo is an en-US culture built at the
			// same time.
			CultureInfo enUSCulture = new CultureInfo("en-us");
			ClassHelper.EngCultureInfo = enUSCulture;
			float fexample = 1.1f;
			string sExample = fexample.ToString();

			ms_chrDefSepDecimal = sExample[1];
		}

		#endregion

		#region DLLImport

		/// <summary>
		/// Native copy used by Copy(IntPtr, int, IntPtr, int, int); it takes the destination first,
		/// and the DLL has to be loadable when that overload first runs.
		/// </summary>
		[DllImport(@"TcMgrInteropHelper.dll", EntryPoint = "MEMCopy", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		private static extern void MEMCopy(IntPtr dest, int destOffset, IntPtr src, int srcOffset, int memsize);
		
		#endregion

		#region Class methods

		#region Array Members

		/// <summary>
		/// Writes val into iCount bytes from iStartIndex. A zero or negative count writes nothing.
		/// A range past the end throws IndexOutOfRangeException partway, with the earlier bytes
		/// already set.
		/// </summary>
		public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, byte val)
		{
			for (int n = iStartIndex, total = iStartIndex + iCount; n < total; n++)
			{
				oDstArray[n] = val;
			}
		}

		public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, char val)
		{
            // The byte cast keeps only the low 8 bits of the char: 'A' stores 0x41, and a char
            // above 0xFF loses its high byte.
            Memset(oDstArray, iStartIndex, iCount, (byte)val);
		}

        /// <summary>
        /// Returns the same instance when the length already matches; otherwise returns a new array
        /// with the first min(old, new) elements and zeros after them. For example, {1,2,3} to 5
        /// gives {1,2,3,0,0}, and to 2 gives {1,2}. A null source counts as length 0, so
        /// Realloc(null, 0) returns null. The result is typed object and needs a cast.
        /// </summary>
        public static object Realloc(int[] oSrcArray, int iNewCount)
        {
            int iOldCount = oSrcArray == null ? 0 : oSrcArray.GetLength(0);

            if (iOldCount == iNewCount)
                return oSrcArray;

            int[] arreglo = new int[iNewCount];

            if (oSrcArray != null)
                Array.Copy(oSrcArray, 0, arreglo, 0, (iNewCount < iOldCount) ? iNewCount : iOldCount);

            return arreglo;
        }

		/// <summary>
		/// Same rules as the int[] overload, applied to bytes.
		/// </summary>
		public static object Realloc(byte[] oSrcArray, int iNewCount)
		{
			int iOldCount = (oSrcArray != null) ? oSrcArray.GetLength(0) : 0;

			if (iOldCount == iNewCount)
				return oSrcArray;

			byte[] arreglo = new byte[iNewCount];

			if (oSrcArray != null)
				Array.Copy(oSrcArray, 0, arreglo, 0, (iNewCount < iOldCount) ? iNewCount : iOldCount);

			return arreglo;
		}

        /// <summary>
        /// Reallocates and copies the array at the end
        /// </summary>
        public static object Realloc(byte[] oSrcArray, int iNewCount, bool bToEnd)
        {
            int iOldCount = (oSrcArray != null) ? oSrcArray.GetLength(0) : 0;

            if (iOldCount == iNewCount)
                return oSrcArray;

            // With bToEnd the copy moves iOldCount elements, so it needs iNewCount >= iOldCount,
            // or Array.Copy throws. With bToEnd the data is right-aligned:
            // 3 bytes into 8 land at indices 5..7.
            byte[] arreglo = new byte[iNewCount];
            if ((oSrcArray != null) && bToEnd != false)
                Array.Copy(oSrcArray, 0, arreglo, iNewCount - iOldCount, iOldCount);
            else if (oSrcArray != null)
                Array.Copy(oSrcArray, 0, arreglo, 0, (iNewCount < iOldCount) ? iNewCount : iOldCount);

            return arreglo;
        }


		#endregion

		#region Copy Methods

		/// <summary>
		/// Pins the destination so its address stays fixed while Marshal.Copy writes iMemSize bytes
		/// from pSrcArray[iSrcStartIndex] on. iDstStartIndex is an element index, so 8 bytes into
		/// an int[] at index 1 fill elements 1 and 2.
		/// </summary>
		public static void Copy(byte[] pSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			GCHandle oDstHandle = GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
			IntPtr pDstMemory = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oDstHandle.Target, iDstStartIndex);

			Marshal.Copy(pSrcArray, iSrcStartIndex, pDstMemory, iMemSize);

			oDstHandle.Free();
		}

		public static void Copy(IntPtr oSrcMemory, int iSrcOffset, IntPtr oDstMemory, int iDstOffset, int iMemSize)
		{
			// The offsets are passed straight to MEMCopy, but in destination-first order, the
			// reverse of this method's parameters.
			MEMCopy(oDstMemory, iDstOffset, oSrcMemory, iSrcOffset, iMemSize);
		}

		public static void Copy(IntPtr oSrcMemory, int iSrcOffset, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			GCHandle oDstHandle = GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
			IntPtr pDstMemory = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oDstHandle.Target, iDstStartIndex);

			// The destination index is already folded into the pinned pointer, so MEMCopy gets
			// destination offset 0 while iSrcOffset passes through.
			ClassHelper.Copy(oSrcMemory, iSrcOffset, pDstMemory, 0, iMemSize);

			oDstHandle.Free();
		}

		public static void Copy(Array oSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			// Both arrays are pinned, and both start indices are folded into the pointers, so the
			// native copy gets offset 0 on each side. iMemSize counts bytes whatever the element
			// types are. The handles are freed only after the copy returns.
			GCHandle oSrcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
			IntPtr pSrcMemory = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oSrcHandle.Target, iSrcStartIndex);
			
			GCHandle oDstHandle = GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
			IntPtr pDstMemory = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oDstHandle.Target, iDstStartIndex);

			ClassHelper.Copy(pSrcMemory, 0, pDstMemory, 0, iMemSize);

			oSrcHandle.Free();
			oDstHandle.Free();
		}

		#endregion

		#region ToBytes Methods

		public static byte[] ToBytes(string sSrcString)
		{
			// One byte per char through CopyString, keeping each char's low byte: "AB" gives
			// {0x41, 0x42}, with no terminating zero added.
			byte[] arreglo = new byte[sSrcString.Length];

			ClassHelper.CopyString(sSrcString, arreglo, 0, sSrcString.Length);

			return arreglo;
		}

		public static byte[] ToBytes(Array oSrcArray, int iSrcStartIndex, int iMemSize)
		{
			// Copies iMemSize raw bytes from the pinned source, starting at element
			// iSrcStartIndex, into a new array; the element type matters only for finding that
			// start address.
			byte[] arreglo = new byte[iMemSize];

			GCHandle oSrcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
			IntPtr pSrcMemory = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oSrcHandle.Target, iSrcStartIndex);

			Marshal.Copy(pSrcMemory, arreglo, 0, iMemSize);

			oSrcHandle.Free();

			return arreglo;
		}

		public static byte[] ToBytes(Array oSrcArray, int iSrcStartIndex)
		{
			if (oSrcArray != null && (oSrcArray.GetLength(0) > 0))
			{
				// The size comes from the number of elements from iSrcStartIndex to the end times the
				// marshalled size of element 0. For example, 4 ints from index 0 give 4 * 4 = 16 bytes.
				int iMeasureMemSize = (oSrcArray.GetLength(0) - iSrcStartIndex) * Marshal.SizeOf(oSrcArray.GetValue(0).GetType());

				return ToBytes(oSrcArray, iSrcStartIndex, iMeasureMemSize);
			}

			// A null or zero-length array gives an empty result instead of throwing.
			return new byte[0];
		}
		
		#endregion

		#region Type methods

		private static bool HasPrimitiveTypes(Array oSrcArray)
		{
			// Looks only at the runtime type of element 0, so an object[] whose first item is an
			// int counts as primitive; null or empty arrays give false.
			if (oSrcArray != null && oSrcArray.GetLength(0) > 0)
			{
				Type oSrcArrayType = oSrcArray.GetValue(0).GetType();

				if (oSrcArrayType == typeof(bool) || oSrcArrayType == typeof(byte) ||
					oSrcArrayType == typeof(char) || oSrcArrayType == typeof(short) ||
					oSrcArrayType == typeof(int) || oSrcArrayType == typeof(long) ||
					oSrcArrayType == typeof(float) || oSrcArrayType == typeof(double))
				{
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Reads a value from a "key=value;key=value" string. Keys compare case-insensitively and
        /// the first match wins: ("Port=80;port=81", "PORT") returns "80". Items are not trimmed,
        /// so " Port=80" does not match "Port". An item holding a second '=' splits into three
        /// parts and is skipped. No match returns String.Empty.
        /// </summary>
        public static string SplitComplexItems(string sString, string sKey)
        {
            string[] pItems, pItem;
            int i, iCount;

            pItems = sString.Split(new char[] { ';' });
            for (i = 0, iCount = pItems.GetLength(0); i < iCount; i++)
            {
                pItem = pItems[i].Split(new char[] { '=' });

                if (pItem.GetLength(0) == 2 && String.Compare(pItem[0], sKey, true) == 0)
                {
                    return pItem[1];
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Transforma la página de códigos.
        /// </summary>
        /// <param name="sString">Cadena de entrada</param>
        /// <param name="ToIsocode">¿A isocodigo?</param>
        /// <returns>La cadena de salida</returns>
        public static string FixPageCode(string sString, bool ToIsocode)
        {
            // Null or empty input returns String.Empty before any mapping.
            if (sString == null || sString.Length <= 0)
                return String.Empty;

            // Each character found in the table is replaced in place in a char array and every
            // other character is kept, so the length never changes.
            char[] pItems = sString.ToCharArray();
            int i, iCount = pItems.GetLength(0);

            if (!ToIsocode)
            {
                // ToIsocode false applies the forward table, matched on character literals.
                for (i = 0; i < iCount; i++)
                {
                    switch (pItems[i])
                    {
                        case 'á':
                            pItems[i] = 'ß';
                            break;
                        case 'é':
                            pItems[i] = 'Ú';
                            break;
                        case 'í':
                            pItems[i] = 'Ý';
                            break;
                        case 'ó':
                            pItems[i] = '¾';
                            break;
                        case 'ú':
                            pItems[i] = '·';
                            break;
                        case 'à':
                            pItems[i] = 'Ó';
                            break;
                        case 'è':
                            pItems[i] = 'Þ';
                            break;
                        case 'ì':
                            pItems[i] = 'ý';
                            break;
                        case 'ò':
                            pItems[i] = '‗';
                            break;
                        case 'ù':
                            pItems[i] = '¨';
                            break;
                        case 'ö':
                            pItems[i] = '÷';
                            break;
                        case 'ü':
                            pItems[i] = '³';
                            break;
                        case 'ô':
                            pItems[i] = '¶';
                            break;
                        case 'û':
                            pItems[i] = '¹';
                            break;
                        case 'Á':
                            pItems[i] = '┴';
                            break;
                        case 'É':
                            pItems[i] = '╔';
                            break;
                        case 'Í':
                            pItems[i] = '═';
                            break;
                        case 'Ó':
                            pItems[i] = 'Ë';
                            break;
                        case 'Ú':
                            pItems[i] = '┌';
                            break;
                        case 'À':
                            pItems[i] = '└';
                            break;
                        case 'È':
                            pItems[i] = '╚';
                            break;
                        case 'Ì':
                            pItems[i] = '╠';
                            break;
                        case 'Ò':
                            pItems[i] = 'Ê';
                            break;
                        case 'Ù':
                            pItems[i] = '┘';
                            break;
                        case 'Ö':
                            pItems[i] = 'Í';
                            break;
                        case 'Ü':
                            pItems[i] = '▄';
                            break;
                        case 'Ô':
                            pItems[i] = 'È';
                            break;
                        case 'ñ':
                            pItems[i] = '±';
                            break;
                        case 'Ñ':
                            pItems[i] = 'Ð';
                            break;
                    }
                }
            }
            else
            {
                for (i = 0; i < iCount; i++)
                {
                    // The reverse table switches on the numeric code point, and 'é', 'í', 'ó' and
                    // 'ü' each accept two code points, so mapping back is many-to-one.
                    int chrChar = pItems[i];

                    switch (chrChar)
                    {
                        case 223:
                            pItems[i] = 'á';
                            break;
                        case 218:
                        case 920:
                            pItems[i] = 'é';
                            break;
                        case 221:
                        case 966:
                            pItems[i] = 'í';
                            break;
                        case 190:
                        case 8804:
                            pItems[i] = 'ó';
                            break;
                        case 183:
                            pItems[i] = 'ú';
                            break;
                        case 211:
                            pItems[i] = 'à';
                            break;
                        case 222:
                            pItems[i] = 'è';
                            break;
                        case 253:
                            pItems[i] = 'ì';
                            break;
                        case 8215:
                            pItems[i] = 'ò';
                            break;
                        case 168:
                            pItems[i] = 'ù';
                            break;
                        case 247:
                            pItems[i] = 'ö';
                            break;
                        case 179:
                        case 8319:
                            pItems[i] = 'ü';
                            break;
                        case 182:
                            pItems[i] = 'ô';
                            break;
                        case 185:
                            pItems[i] = 'û';
                            break;
                        case 9524:
                            pItems[i] = 'Á';
                            break;
                        case 9556:
                            pItems[i] = 'É';
                            break;
                        case 9552:
                            pItems[i] = 'Í';
                            break;
                        case 203:
                            pItems[i] = 'Ó';
                            break;
                        case 9484:
                            pItems[i] = 'Ú';
                            break;
                        case 9492:
                            pItems[i] = 'À';
                            break;
                        case 9562:
                            pItems[i] = 'È';
                            break;
                        case 9568:
                            pItems[i] = 'Ì';
                            break;
                        case 202:
                            pItems[i] = 'Ò';
                            break;
                        case 9496:
                            pItems[i] = 'Ù';
                            break;
                        case 205:
                            pItems[i] = 'Ö';
                            break;
                        case 9604:
                            pItems[i] = 'Ü';
                            break;
                        case 200:
                            pItems[i] = 'Ô';
                            break;
                        case 177:
                            pItems[i] = 'ñ';
                            break;
                        case 208:
                            pItems[i] = 'Ñ';
                            break;
                    }
                }
            }

            return new string(pItems);
        }

        public static string FixPageCode(string sString)
        {
            // Defaults to ToIsocode true, the reverse mapping.
            return ClassHelper.FixPageCode(sString, true);
        }

        public static string FixPageCode(object sString, bool ToIsocode)
        {
            // Any object is mapped through its ToString text; null gives String.Empty.
            if (sString == null)
                return String.Empty;

            return ClassHelper.FixPageCode(sString.ToString(), ToIsocode);
        }

        public static string FixPageCode(object sString)
        {
            if (sString == null)
                return String.Empty;

            return ClassHelper.FixPageCode(sString.ToString(), true);
        }
        
		#endregion

		#region ToString Methods

		public static string ToString(byte[] oSrcArray, int iSrcStartIndex)
		{
			// Reads an ANSI string from the pinned array, starting at iSrcStartIndex and ending at
			// the first zero byte, converted with the system ANSI code page.
			GCHandle oSrcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
			IntPtr pSrcMemory = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oSrcHandle.Target, iSrcStartIndex);

			string t = Marshal.PtrToStringAnsi(pSrcMemory);

			oSrcHandle.Free();

			return t;
		}

		public static string ToString(byte[] oSrcArray)
		{
			return ClassHelper.ToString(oSrcArray, 0);
		}

		public static string ToString(byte[] oSrcArray, int iSrcStartIndex, int iSrcCount)
		{
			// Reads iSrcCount bytes from iSrcStartIndex as ANSI text, with no terminating zero
			// needed.
			GCHandle oSrcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
			IntPtr pSrcMemory = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oSrcHandle.Target, iSrcStartIndex);

			string t = Marshal.PtrToStringAnsi(pSrcMemory, iSrcCount);

			oSrcHandle.Free();

			return t;
		}

		#endregion

		#region CopyString Method

		public static void CopyString(string sSrcString, byte[] oDstArray, int iDstStartIndex, int iDstCount)
		{
			// Copies at most iDstCount chars, fewer when the string is shorter, writing the low
			// byte of each; bytes after them are untouched and no zero terminator is written.
			int iCount = (iDstCount < sSrcString.Length ? iDstCount : sSrcString.Length);

			for (int i = 0; i < iCount; i++)
			{
				oDstArray[iDstStartIndex + i] = (byte)sSrcString[i];
			}
		}

		public static void CopyString(string sSrcString, byte[] oDstArray, int iDstStartIndex)
		{
			ClassHelper.CopyString(sSrcString, oDstArray, iDstStartIndex, sSrcString.Length);
		}
		
		#endregion

		#region Convert Methods

		public static int ToInt32(string sVal)
		{
			// Null, empty and a lone "-" return 0 without any parsing.
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
			{
				return 0;
			}

			try
			{
				return Convert.ToInt32(sVal);
			}
			catch (Exception)
			{
				// Fallback: keep only digits and '-' before any '.' and try again. For example,
				// "12 kg" gives "12" and 12. Every '-' found is kept, so "1-2" fails TryParse and
				// gives 0. Overflow also gives 0.
				System.Text.StringBuilder oStrBuf = new System.Text.StringBuilder(sVal.Length);

				for (int i = 0, iCount = sVal.Length; i < iCount; i++)
				{
					// The scan stops at the first '.', so "3.7" gives "3" and 3, and "-5.9" gives
					// -5: the fraction is dropped, not rounded.
					if (sVal[i] == '.')
						break;
					if ((sVal[i] >= '0' && sVal[i] <= '9') || sVal[i] == '-')
					{
						oStrBuf.Append(sVal[i]);
					}
				}

				string sNextStep = oStrBuf.ToString();
				if (sNextStep.Length > 0)
				{
                    int iReturn;

                    if (int.TryParse(sNextStep, out iReturn))
                        return iReturn;
                    else
                        return 0;
				}
			}

			return 0;
		}

		/// <summary>
		/// null and DBNull give 0 and strings go to the lenient parser. decimal.ToInt32 truncates
		/// toward zero, so 2.7m gives 2. For a double, Convert.ToInt32 rounds to the nearest even
		/// integer, so 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		public static int ToInt32(object oVal)
		{
			if (oVal == null || oVal.GetType() == typeof(System.DBNull))
			{
				return 0;
			}
			else if (oVal.GetType() == typeof(decimal))
			{
				return decimal.ToInt32((decimal)oVal);
			}
			else if (oVal.GetType() == typeof(string))
			{
				return ClassHelper.ToInt32(((string)oVal));
			}
			else
			{
				return Convert.ToInt32(oVal);
			}
		}

		public static double ToDouble(string sVal)
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
			{
				return 0;
			}

			// Whichever of ',' and '.' is not the culture's separator becomes it, so with a '.'
			// culture "3,25" reads as 3.25; with any other separator the string is left as it is.
			if (ms_chrDefSepDecimal == '.')
			{
				sVal = sVal.Replace(',', ms_chrDefSepDecimal);
			}
			else if (ms_chrDefSepDecimal == ',')
			{
				sVal = sVal.Replace('.', ms_chrDefSepDecimal);
			}

			try
			{
				return Convert.ToDouble(sVal);
			}
			catch (Exception)
			{
				// The fallback keeps digits, signs, both separators and 'e'/'E' wherever they
				// occur. With a '.' culture "12.5 kg" gives "12.5" and 12.5. A result that still
				// does not parse gives 0.
				System.Text.StringBuilder oStrBuf = new System.Text.StringBuilder(sVal.Length);

				for (int i = 0, iCount = sVal.Length; i < iCount; i++)
				{
					if ((sVal[i] >= '0' && sVal[i] <= '9') ||
						(sVal[i] == '-' || sVal[i] == '+' || sVal[i] == '.' || sVal[i] == ',' || sVal[i] == 'e' || sVal[i] == 'E'))
					{
						oStrBuf.Append(sVal[i]);
					}
				}

				string sNextStep = oStrBuf.ToString();
				if (sNextStep.Length > 0)
				{
					if (ms_chrDefSepDecimal == '.')
					{
						sNextStep = sNextStep.Replace(',', ms_chrDefSepDecimal);
					}
					else if (ms_chrDefSepDecimal == ',')
					{
						sNextStep = sNextStep.Replace('.', ms_chrDefSepDecimal);
					}

					double dReturn;
					return Double.TryParse(sNextStep, out dReturn) ? dReturn : 0;
				}
			}

			return 0;
		}

		public static double ToDouble(object oVal)
		{
			if (oVal == null || oVal.GetType() == typeof(System.DBNull))
			{
				return 0;
			}
			else if (oVal.GetType() == typeof(decimal))
			{
				return decimal.ToDouble((decimal)oVal);
			}
			else if (oVal.GetType() == typeof(string))
			{
				return ClassHelper.ToDouble(((string)oVal));
			}
			else
			{
				return Convert.ToDouble(oVal);
			}
		}

		public static float ToSingle(string sVal)
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
			{
				return 0f;
			}

			if (ms_chrDefSepDecimal == '.')
			{
				sVal = sVal.Replace(',', ms_chrDefSepDecimal);
			}
			else if (ms_chrDefSepDecimal == ',')
			{
				sVal = sVal.Replace('.', ms_chrDefSepDecimal);
			}

			try
			{
				return Convert.ToSingle(sVal);
			}
			catch (Exception)
			{
				System.Text.StringBuilder oStrBuf = new System.Text.StringBuilder(sVal.Length);

				for (int i = 0, iCount = sVal.Length; i < iCount; i++)
				{
					if ((sVal[i] >= '0' && sVal[i] <= '9') ||
						(sVal[i] == '-' || sVal[i] == '+' || sVal[i] == '.' || sVal[i] == ',' || sVal[i] == 'e' || sVal[i] == 'E'))
					{
						oStrBuf.Append(sVal[i]);
					}
				}

				string sNextStep = oStrBuf.ToString();
				if (sNextStep.Length > 0)
				{
					if (ms_chrDefSepDecimal == '.')
					{
						sNextStep = sNextStep.Replace(',', ms_chrDefSepDecimal);
					}
					else if (ms_chrDefSepDecimal == ',')
					{
						sNextStep = sNextStep.Replace('.', ms_chrDefSepDecimal);
					}

					float fReturn;
					return float.TryParse(sNextStep, out fReturn) ? fReturn : 0;
				}
			}

			return 0f;
		}

		public static float ToSingle(object oVal)
		{
			if (oVal == null || oVal.GetType() == typeof(System.DBNull))
			{
				return 0f;
			}
			else if (oVal.GetType() == typeof(decimal))
			{
				return decimal.ToSingle((decimal)oVal);
			}
			else if (oVal.GetType() == typeof(string))
			{
				return ClassHelper.ToSingle(((string)oVal));
			}
			else
			{
				return Convert.ToSingle(oVal);
			}
		}

		#endregion

		#region Hashtable Methods

		/// <summary>
		/// Copies the keys, or the values when bConvertKeys is false, into a new ArrayList in the
		/// order the Hashtable enumerates them; a null table gives an empty list.
		/// </summary>
		public static ArrayList ToArrayList(Hashtable oHashtable, bool bConvertKeys)
		{
			if (oHashtable == null)
				return new ArrayList();

			object[] arreglo = new object[oHashtable.Count];
			(bConvertKeys ? oHashtable.Keys : oHashtable.Values).CopyTo(arreglo, 0);

			ArrayList arrayList = new ArrayList(oHashtable.Count);

			arrayList.AddRange(arreglo);

			return arrayList;
		}

		#endregion

		#region TypeChecking Methods

		/// <summary>
		/// True for the same type or a subclass; IsSubclassOf ignores interfaces, so a class
		/// implementing IDisposable is not derived from it here, which is what IsInterfaceOfType
		/// checks.
		/// </summary>
		public static bool IsDerivedOfType(Type oObjectType, System.Type oClassType)
		{
			if (oObjectType.Equals(oClassType))
				return true;

			return oObjectType.IsSubclassOf(oClassType);
		}

		/// <summary>
		/// Calls GetType first, so a null oObject throws NullReferenceException, as in the other
		/// object overloads below.
		/// </summary>
		public static bool IsDerivedOfType(object oObject, Type oClassType)
		{
			return ClassHelper.IsDerivedOfType(oObject.GetType(), oClassType);
		}

		/// <summary>
		/// Returns true at the first type in pClassTypes that matches; an empty array gives false.
		/// </summary>
		public static bool IsDerivedOfType(Type oObjectType, Type[] pClassTypes)
		{
			for (int i = 0, iCount = pClassTypes.GetLength(0); i < iCount; i++)
			{
				if (ClassHelper.IsDerivedOfType(oObjectType, pClassTypes[i]))
					return true;
			}

			return false;
		}

		public static bool IsDerivedOfType(object oObject, Type[] pClassTypes)
		{
			return ClassHelper.IsDerivedOfType(oObject.GetType(), pClassTypes);
		}

		/// <summary>
		/// Scans GetInterfaces, which includes interfaces inherited from base types and other
		/// interfaces, for an exact Type match. An interface tested against itself gives false
		/// because it is not in its own list. An open generic such as IList&lt;&gt; does not match
		/// IList&lt;int&gt;.
		/// </summary>
		public static bool IsInterfaceOfType(Type oObjectType, Type oInterfaceType)
		{
			Type[] pInterfaces = oObjectType.GetInterfaces();
			for (int i = 0, iCount = pInterfaces.GetLength(0); i < iCount; i++)
			{
				if (pInterfaces[i] == oInterfaceType)
					return true;
			}

			return false;
		}

		public static bool IsInterfaceOfType(object oObject, Type oInterfaceType)
		{
			return ClassHelper.IsInterfaceOfType(oObject.GetType(), oInterfaceType);
		}

		public static bool IsInterfaceOfType(Type oObjectType, Type[] pClassTypes)
		{
			for (int i = 0, iCount = pClassTypes.GetLength(0); i < iCount; i++)
			{
				if (ClassHelper.IsInterfaceOfType(oObjectType, pClassTypes[i]))
					return true;
			}

			return false;
		}

		public static bool IsInterfaceOfType(object oObject, Type[] pClassTypes)
		{
			return ClassHelper.IsInterfaceOfType(oObject.GetType(), pClassTypes);
		}

		#endregion

		#region Color change methods

		public static int ToRGB(System.Drawing.Color color)
		{
			// Packs as 0x00BBGGRR with red in the low byte: R 0x12, G 0x34, B 0x56 give
			// 0x00563412, and the Color's alpha is dropped.
			return ClassHelper.ToRGB(color.R, color.G, color.B);
		}

		public static int ToRGB(byte r, byte g, byte b)
		{
			return (int)r | ((int)g << 8) | ((int)b << 16);
		}

		/// <summary>
		/// Inputs are not masked, so they are expected in 0..255; ToRGB(256, 0, 0) gives the same
		/// 0x100 as ToRGB(0, 1, 0).
		/// </summary>
		public static int ToRGB(int r, int g, int b)
		{
			return r | (g << 8) | (b << 16);
		}

		/// <summary>
		/// Subtracting each channel from 255 gives the complement: 0x563412 becomes 0x00A9CBED. The
		/// subtractions are done in int, so the int overload of ToRGB packs them, and any high byte
		/// of rgb is ignored.
		/// </summary>
		public static int ToInverseRGB(int rgb)
		{
			byte r = ClassHelper.GetRValue(rgb);
			byte g = ClassHelper.GetGValue(rgb);
			byte b = ClassHelper.GetBValue(rgb);

			return ClassHelper.ToRGB((byte)255 - r, (byte)255 - g, (byte)255 - b);
		}

		public static int ToInverseRGB(System.Drawing.Color color)
		{
			int rgb = ClassHelper.ToRGB(color);
			return ClassHelper.ToRGB(255 - ClassHelper.GetRValue(rgb), 255 - ClassHelper.GetGValue(rgb), 255 - ClassHelper.GetBValue(rgb));
		}

		/// <summary>
		/// Each getter shifts its channel into the low byte and the byte cast drops the rest: for
		/// 0x563412, R is 0x12, G 0x34 and B 0x56.
		/// </summary>
		public static byte GetRValue(int rgb)
		{
			return (byte)(rgb);
		}

		public static byte GetGValue(int rgb)
		{
			return (byte)(rgb >> 8);
		}

		public static byte GetBValue(int rgb)
		{
			return (byte)(rgb >> 16);
		}

		/// <summary>
		/// FromArgb with three arguments gives an opaque colour, alpha 255, and throws
		/// ArgumentException for a component outside 0..255.
		/// </summary>
		public static System.Drawing.Color RgbToArgb(int r, int g, int b)
		{
			return System.Drawing.Color.FromArgb(r, g, b);
		}

		public static System.Drawing.Color RgbToArgb(int rgb)
		{
			// Unpacks the 0x00BBGGRR layout, so RgbToArgb(ToRGB(c)) returns c's red, green and
			// blue with alpha 255.
			return System.Drawing.Color.FromArgb((byte)(rgb), (byte)(rgb >> 8), (byte)(rgb >> 16));
		}

		/// <summary>
		/// Adds the alpha channel to the rgb color returned color is argb
		/// </summary>
		/// <param name="rgb"></param>
		/// <param name="alpha"></param>
		/// <returns></returns>
		public static System.Drawing.Color RgbToArgb(int rgb, int alpha)
		{
			// alpha is cut to its low 8 bits like the colour channels, so 256 becomes 0, fully
			// transparent, instead of throwing.
			return System.Drawing.Color.FromArgb((byte)(alpha), (byte)(rgb), (byte)(rgb >> 8), (byte)(rgb >> 16));
		} 

		#endregion

		#endregion
	}
    /// <summary>
    /// Holds a COM object and its Type so that members can be called by name through
    /// Type.InvokeMember. The wrapper owns the object: Dispose, called directly or by the
    /// finaliser, runs Marshal.ReleaseComObject on it, even when the object was passed in from
    /// outside.
    /// </summary>
    internal class cComObject : IDisposable
    {
        protected Type m_oComType;
        protected object m_oComObject;

        internal cComObject(string sProgID)
        {
            // GetTypeFromProgID returns null for an unregistered ProgID, and CreateInstance then
            // throws, so the constructor fails instead of giving an empty wrapper.
            this.m_oComType = Type.GetTypeFromProgID(sProgID);
            m_oComObject = System.Activator.CreateInstance(this.m_oComType);
        }

        internal cComObject(Type oComType)
        {
            this.m_oComType = oComType;
            m_oComObject = System.Activator.CreateInstance(this.m_oComType);
        }


        internal cComObject(object oComObject)
        {
            this.m_oComType = oComObject.GetType();
            m_oComObject = oComObject;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~cComObject()
        {
            // Dispose does not suppress finalisation, so this also runs after an explicit Dispose
            // and finds the object field already null.
            Dispose();	// Call Dispose explicitly.			
        }

        /// <summary>
        /// IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            this.m_oComType = null;
            // The null check makes a second Dispose, such as the finaliser's after an explicit
            // call, skip the release.
            if (this.m_oComObject != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_oComObject);
                this.m_oComObject = null;
            }
        }

        /// <summary>
        /// Calls the named member with the given binding flags, for example InvokeMethod or
        /// GetProperty, and no binder; after Dispose m_oComType is null and any call throws
        /// NullReferenceException.
        /// </summary>
        public object InvokeMember(string sMemberName, System.Reflection.BindingFlags eMemberType, object[] pParameters)
        {
            return m_oComType.InvokeMember(sMemberName, eMemberType, null, this.m_oComObject, pParameters);
        }

        public object InvokeMember(string sMemberName, System.Reflection.BindingFlags eMemberType, object oParameter)
        {
            // A null oParameter is sent as one null argument, not as an empty argument list.
            return m_oComType.InvokeMember(sMemberName, eMemberType, null, this.m_oComObject, new object[] { oParameter });
        }

        public object InvokeMember(string sMemberName, System.Reflection.BindingFlags eMemberType)
        {
            // A null argument array calls the member with no arguments.
            return m_oComType.InvokeMember(sMemberName, eMemberType, null, this.m_oComObject, null);
        }
    }
}
