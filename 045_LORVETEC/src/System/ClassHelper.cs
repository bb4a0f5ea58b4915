using System;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Drawing;
using System.Runtime.InteropServices;

namespace System
{
	internal sealed class ClassHelper 
	{
		private static Char ms_chrDefSepDecimal;
		public static CultureInfo EngCultureInfo = new CultureInfo("en-us");

		static ClassHelper()
		{
			// Formats 1.1 with the current culture, so the character at index 1 is the decimal
			// separator: "1.1" gives '.', "1,1" gives ','.
			Single fTest = (Single)1.1;
			String sFloat = fTest.ToString();
			ms_chrDefSepDecimal = sFloat[1];
		}

		/// <summary>
		/// Efficiently initialize an array or part of the array to the val specified
		/// </summary>
		/// <param name="oDstArray"></param>
		/// <param name="iStartIndex"></param>
		/// <param name="iCount"></param>
		/// <param name="val"></param>
		public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, byte val)
		{
			// Writes iCount bytes starting at iStartIndex; a count of zero or less writes nothing.
			for (int i=iStartIndex, iMax=iStartIndex+iCount; i<iMax; i++)
			{
				oDstArray[i] = val;
			}
		}

		public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, char val)
		{
			// The char is cast to a byte, keeping only its low 8 bits.
			Memset(oDstArray, iStartIndex, iCount, (byte)val);
		}

		/// <summary>
		/// Reallocate memory to a different size the conserves the information
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <param name="iNewCount"></param>
		/// <returns></returns>
		public static Object Realloc(int[] oSrcArray, int iNewCount)
		{
			// A null source counts as length 0, so the result is a zero-filled array of the new
			// size.
			int iSrcCount = (oSrcArray==null? 0: oSrcArray.GetLength(0));
			// When the size already matches, the same array instance is returned rather than a
			// copy, so the caller and the source share it.
			if (iSrcCount == iNewCount)
				return oSrcArray;
			int[] oDstArray = new int[iNewCount];
			if (oSrcArray != null)
			{
				// Copies the shorter of the two lengths: 5 ints resized to 3 keep the first 3, and
				// 3 resized to 5 leave two zeros at the end.
				Array.Copy(oSrcArray, 0, oDstArray, 0, (iNewCount<iSrcCount? iNewCount: iSrcCount));
			}
			return oDstArray;
		}

		/// <summary>
		///  Reallocate memory to a different size the conserves the information
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <param name="iNewCount"></param>
		/// <returns></returns>
		public static Object Realloc(byte[] oSrcArray, int iNewCount)
		{
			int iSrcCount = (oSrcArray==null? 0: oSrcArray.GetLength(0));
			if (iSrcCount == iNewCount)
				return oSrcArray;
			byte[] oDstArray = new byte[iNewCount];
			if (oSrcArray != null)
			{
				Array.Copy(oSrcArray, 0, oDstArray, 0, (iNewCount<iSrcCount? iNewCount: iSrcCount));
			}
			return oDstArray;
		}

		/// <summary>
		/// Reallocate memory to a different size the conserves the information
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <param name="iNewCount"></param>
		/// <param name="bToEnd"></param>
		/// <returns></returns>
		public static Object Realloc(byte[] oSrcArray, int iNewCount, bool bToEnd)
		{
			int iSrcCount = (oSrcArray==null? 0: oSrcArray.GetLength(0));
			if (iSrcCount == iNewCount)
				return oSrcArray;
			byte[] oDstArray = new byte[iNewCount];
			if (oSrcArray != null && bToEnd != false)
			{
				// Places the old bytes at the tail of the new array: 3 bytes grown to 5 land at
				// indexes 2 to 4, leaving zeros at 0 and 1.
				Array.Copy(oSrcArray, 0, oDstArray, iNewCount-iSrcCount, iSrcCount);
			}
			else if (oSrcArray != null)
			{
				Array.Copy(oSrcArray, 0, oDstArray, 0, (iNewCount<iSrcCount? iNewCount: iSrcCount));
			}
			return oDstArray;
		}

		/// <summary>
		/// Copy bytes of an source array to a destination array in a specific position (Offset)
		/// </summary>
		/// <param name="pSrcArray"></param>
		/// <param name="iSrcStartIndex"></param>
		/// <param name="oDstArray"></param>
		/// <param name="iDstStartIndex"></param>
		/// <param name="iMemSize"></param>
		public static void Copy(byte[] pSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			// The destination is pinned so the garbage collector cannot move it while its raw
			// address is in use; the handle is freed right after the copy.
			GCHandle oGcDstObjPtr = System.Runtime.InteropServices.GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
			IntPtr DstAddr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oGcDstObjPtr.Target, iDstStartIndex);	
			// iMemSize counts bytes, not destination elements, so 8 bytes copied into an int[]
			// fill two ints.
			System.Runtime.InteropServices.Marshal.Copy(pSrcArray, iSrcStartIndex, DstAddr, iMemSize);
			oGcDstObjPtr.Free();
		}

		/// <summary>
		/// Copy memories: source to desintation in a specific position (Offset)
		/// </summary>
		/// <param name="oSrcMemory"></param>
		/// <param name="iSrcOffset"></param>
		/// <param name="oDstMemory"></param>
		/// <param name="iDstOffset"></param>
		/// <param name="iMemSize"></param>
		public static void Copy(System.IntPtr oSrcMemory, int iSrcOffset, System.IntPtr oDstMemory, int iDstOffset, int iMemSize)
		{
			// The native export takes destination first, so the arguments are reordered here.
			MEMCopy(oDstMemory, iDstOffset, oSrcMemory, iSrcOffset, iMemSize);
		}

		/// <summary>
		/// SuppressUnmanagedCodeSecurity skips the per-call stack walk for the unmanaged code
		/// permission.
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint="MEMCopy", 
			  CharSet=System.Runtime.InteropServices.CharSet.Ansi,
			  SetLastError=true,
			  CallingConvention=CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity] 
		private static extern void MEMCopy(IntPtr dest, int destOffset, IntPtr src, int srcOffset, int memsize);

		/// <summary>
		/// Copy bytes of an source memory to a destination memory in a specific position (Offset)
		/// </summary>
		/// <param name="oSrcMemory"></param>
		/// <param name="iSrcOffset"></param>
		/// <param name="oDstArray"></param>
		/// <param name="iDstStartIndex"></param>
		/// <param name="iMemSize"></param>
		public static void Copy(System.IntPtr oSrcMemory, int iSrcOffset, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			GCHandle oGcDstObjPtr = System.Runtime.InteropServices.GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
			IntPtr DstAddr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oGcDstObjPtr.Target, iDstStartIndex);		
			// Offset 0 because DstAddr already points at iDstStartIndex.
			Copy(oSrcMemory, iSrcOffset, DstAddr, 0, iMemSize);
			oGcDstObjPtr.Free();
		}

		/// <summary>
		/// Copy bytes of an source array to a destination array in a specific position (Offset)
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <param name="iSrcStartIndex"></param>
		/// <param name="oDstArray"></param>
		/// <param name="iDstStartIndex"></param>
		/// <param name="iMemSize"></param>
		public static void Copy(Array oSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			GCHandle oGcSrcObjPtr = System.Runtime.InteropServices.GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
			IntPtr srcAddr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oGcSrcObjPtr.Target, iSrcStartIndex);	
			// Both arrays stay pinned during the copy; both offsets are 0 because the addresses
			// already include the start indexes.
			GCHandle oGcDstObjPtr = System.Runtime.InteropServices.GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
			IntPtr dstAddr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oGcDstObjPtr.Target, iDstStartIndex);		
			Copy(srcAddr, 0, dstAddr, 0, iMemSize);
			oGcSrcObjPtr.Free();
			oGcDstObjPtr.Free();
		}

		/// <summary>
		/// Convert any source string into an array of bytes
		/// </summary>
		/// <param name="sSrcString"></param>
		/// <returns></returns>
		public static byte[] ToBytes(string sSrcString)
		{
			// One byte per character and no terminating zero.
			byte[] oDstArray = new byte[sSrcString.Length];
			CopyString(sSrcString, oDstArray, 0, sSrcString.Length);
			return oDstArray;
		}

		/// <summary>
		/// Convert any source array into another array of bytes
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <param name="iSrcStartIndex"></param>
		/// <param name="iMemSize"></param>
		/// <returns></returns>
		public static byte[] ToBytes(Array oSrcArray, int iSrcStartIndex, int iMemSize)
		{
            // The result holds iMemSize raw bytes whatever the source element type, e.g. 8 bytes
            // from a double[].
            byte[] oDstArray = new byte[iMemSize];
			GCHandle oGcSrcObjPtr = System.Runtime.InteropServices.GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
            IntPtr srcAddr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oGcSrcObjPtr.Target, iSrcStartIndex);
            Marshal.Copy(srcAddr, oDstArray, 0, iMemSize);
			oGcSrcObjPtr.Free();
            return oDstArray;
		}

		/// <summary>
		/// Convert any source array into another array of bytes
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <param name="iSrcStartIndex"></param>
		/// <returns></returns>
		public static byte[] ToBytes(Array oSrcArray, int iSrcStartIndex)
		{
			if (oSrcArray != null && oSrcArray.GetLength(0) > 0)
			{
				// The byte size is the element count times the marshalled size of the first
				// element's type. It counts from the start index to the end of the array.
				int iMemSize = ((oSrcArray.GetLength(0) - iSrcStartIndex) * Marshal.SizeOf(oSrcArray.GetValue(0).GetType()));
				return ToBytes(oSrcArray, iSrcStartIndex, iMemSize);
			}
			// A null or empty array gives a zero-length result.
			return new byte[0];
		}

		/// <summary>
		/// Check if this array contains primitive types
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <returns></returns>
		private static bool HasPrimitiveTypes(Array oSrcArray)
		{
			if (oSrcArray != null && oSrcArray.GetLength(0) > 0)
			{
				Type oType = oSrcArray.GetValue(0).GetType();
				if (oType == typeof(bool) ||
					oType == typeof(System.Byte) ||
					oType == typeof(System.Char) ||
					oType == typeof(System.Int16) ||
					oType == typeof(System.Int32) ||
					oType == typeof(System.Int64) ||
					oType == typeof(System.Single) ||
					oType == typeof(System.Double))
				{
					return true;
				}
			}
			return false;
		}

 		public static string SplitComplexItems(string sString, string sKey)
		{
			// Parses "key=value" pairs separated by ';'. The key compare ignores case, so
			// "a=1;B=2" with key "b" returns "2". No match returns an empty string.
			string[] pArrComplexItems = sString.Split(new char[] {';'});
			for (int i=0, iMax=pArrComplexItems.GetLength(0); i<iMax; i++)
			{
				string[] pArrItems = pArrComplexItems[i].Split(new char[] {'='});
				// A piece must split into exactly two parts, so "k=a=b" or a bare "k" never
				// matches.
				if (pArrItems.GetLength(0) == 2 &&
					string.Compare(pArrItems[0], sKey, true) == 0)
				{
					return pArrItems[1];
				}
			}
			return string.Empty;
		}

		public static string FixPageCode(string sString, bool ToIsocode)
		{
			// Null or empty input returns an empty string before any mapping.
			if (sString == null || sString.Length <= 0) 
				return string.Empty;
			char[] chrArray = sString.ToCharArray();
			int chrValue;
			int chrArrayLength = chrArray.GetLength(0);
			// With ToIsocode false, characters in the first case group stay unchanged and each
			// other listed character is replaced by its paired character. Unlisted characters pass
			// through.
			if (!ToIsocode) 
			{
				for (int i=0; i<chrArrayLength; i++)
				{
					switch(chrArray[i])
					{
						case 'Ê':
						case 'Ë':
						case 'Î':
						case 'Ï':
						case 'Ð':
						case 'Õ':
						case '×':
						case 'Ø':
						case 'Û':
						case 'Ý':
						case 'Þ':
						case 'ß':
						case 'â':
						case 'ã':
						case 'ä':
						case 'å':
						case 'æ':
						case 'ç':
						case 'ê':
						case 'ë':
						case 'î':
						case 'ï':
						case 'ð':
						case 'õ':
						case '÷':
						case 'ø':
							break;
						case 'á': chrArray[i] ='ß'; break;
						case 'é': chrArray[i] ='Ú'; break;
						case 'í': chrArray[i] ='Ý'; break;
						case 'ó': chrArray[i] ='¾'; break;
						case 'ú': chrArray[i] ='·'; break;
						case 'à': chrArray[i] ='Ó'; break;
						case 'è': chrArray[i] ='Þ'; break;
						case 'ì': chrArray[i] ='ý'; break;
						case 'ò': chrArray[i] ='‗'; break;
						case 'ù': chrArray[i] ='¨'; break;
						case 'ö': chrArray[i] ='÷'; break;
						case 'ü': chrArray[i] ='³'; break;
						case 'ô': chrArray[i] ='¶'; break;
						case 'û': chrArray[i] ='¹'; break;
	
						case 'Á': chrArray[i] ='┴'; break;
						case 'É': chrArray[i] ='╔'; break;
						case 'Í': chrArray[i] ='═'; break;
						case 'Ó': chrArray[i] ='Ë'; break;
						case 'Ú': chrArray[i] ='┌'; break;
						case 'À': chrArray[i] ='└'; break;
						case 'È': chrArray[i] ='╚'; break;
						case 'Ì': chrArray[i] ='╠'; break;
						case 'Ò': chrArray[i] ='Ê'; break;
						case 'Ù': chrArray[i] ='┘'; break;
						case 'Ö': chrArray[i] ='Í'; break;
						case 'Ü': chrArray[i] ='▄'; break;
						case 'Ô': chrArray[i] ='È'; break;
						case 'ñ': chrArray[i] ='±'; break;
						case 'Ñ': chrArray[i] ='Ð'; break;
						default: break;
					}
				}
			}
			else 
			{
				for (int i=0; i<chrArrayLength; i++)
				{
					// The reverse direction switches on the numeric value, so some target letters
					// are matched both by a character and by a numeric code, and several values
					// can map to one letter.
					switch(chrValue = (int)chrArray[i])
					{
						case (int)'ß': chrArray[i] = 'á'; break;
						case (int)'Ú': case 920: chrArray[i] ='é'; break;
						case (int)'Ý': case 966: chrArray[i] ='í'; break;
						case (int)'¾': case 8804: chrArray[i] ='ó'; break;
						case (int)'·': chrArray[i] ='ú'; break;
						case 'Ó': chrArray[i] ='à'; break;
						case 'Þ': chrArray[i] ='è'; break;
						case 'ý': chrArray[i] ='ì'; break;
						case 8215: chrArray[i] ='ò'; break;
						case 168: chrArray[i] ='ù'; break;
						case (int)'÷': chrArray[i] ='ö'; break;
						case (int)'³': case 8319: chrArray[i] ='ü'; break;
						case 182: chrArray[i] ='ô'; break;
						case (int)'¹': chrArray[i] ='û'; break;
		
						case 9524: chrArray[i] ='Á'; break;
						case 9556: chrArray[i] ='É'; break;
						case 9552: chrArray[i] ='Í'; break;
						case 203: chrArray[i] ='Ó'; break;
						case 9484: chrArray[i] ='Ú'; break;
						case 9492: chrArray[i] ='À'; break;
						case 9562: chrArray[i] ='È'; break;
						case 9568: chrArray[i] ='Ì'; break;
						case 202: chrArray[i] ='Ò'; break;
						case 9496: chrArray[i] ='Ù'; break;
						case 205: chrArray[i] ='Ö'; break;
						case 9604: chrArray[i] ='Ü'; break;
						case 200: chrArray[i] ='Ô'; break;
						case 177: chrArray[i] ='ñ'; break;
						case 208: chrArray[i] ='Ñ'; break;
						default: break;
					}
				}
			}
			return new string(chrArray);
		}

		public static string FixPageCode(string sString)
		{
			// The overloads without a flag use the true direction.
			return FixPageCode(sString, true);
		}

		public static string FixPageCode(object sString, bool ToIsocode)
		{
			if (sString == null)
				return string.Empty;
			// Non-string values are remapped through their ToString text.
			return FixPageCode(sString.ToString(), ToIsocode);
		}

		public static string FixPageCode(object sString)
		{
			if (sString == null)
				return string.Empty;
			return FixPageCode(sString.ToString(), true);
		}

		public static string ToString(byte[] oSrcArray, int iSrcStartIndex)
		{
			GCHandle oGcSrcObjPtr = System.Runtime.InteropServices.GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
			IntPtr iPtrSrcAddr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oGcSrcObjPtr.Target, iSrcStartIndex);
			// Reads ANSI bytes from the start index up to the first zero byte.
			string sValue = (string)Marshal.PtrToStringAnsi(iPtrSrcAddr);
			oGcSrcObjPtr.Free();
			return sValue;
		}

		public static string ToString(byte[] oSrcArray)
		{
			return ToString(oSrcArray, 0);
		}

		/// <summary>
		/// Convert number of bytes of an source array into a string
		/// </summary>
		/// <param name="oSrcArray"></param>
		/// <param name="iSrcStartIndex"></param>
		/// <param name="iSrcCount"></param>
		/// <returns></returns>
		public static string ToString(byte[] oSrcArray, int iSrcStartIndex, int iSrcCount)
		{
			GCHandle oGcSrcObjPtr = System.Runtime.InteropServices.GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
			IntPtr iPtrSrcAddr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)oGcSrcObjPtr.Target, iSrcStartIndex);
			// Reads exactly iSrcCount bytes; zero bytes inside that range do not stop the read.
			string sValue = (string)Marshal.PtrToStringAnsi(iPtrSrcAddr, iSrcCount);
			oGcSrcObjPtr.Free();
			return sValue;
		}

		/// <summary>
		/// Copy a string in a specific position (Offset) of a destination array 
		/// </summary>
		/// <param name="sSrcString"></param>
		/// <param name="oDstArray"></param>
		/// <param name="iDstStartIndex"></param>
		/// <param name="iDstCount"></param>
		public static void CopyString(string sSrcString, byte[] oDstArray, int iDstStartIndex, int iDstCount)
		{
			// Copies the shorter of the count and the string length, e.g. "ABCDE" with count 3
			// writes "ABC". No terminator is written and later bytes stay untouched.
			for (int i=0, iMax=(iDstCount<sSrcString.Length)? iDstCount: sSrcString.Length; i<iMax; i++)
			{
				// Each character is cast to a byte, keeping only its low 8 bits.
				oDstArray[iDstStartIndex+i] = (byte)sSrcString[i];
			}
		}

		/// <summary>
		/// Copy a string in a specific position (Offset) of a destination array 
		/// </summary>
		/// <param name="sSrcString"></param>
		/// <param name="oDstArray"></param>
		/// <param name="iDstStartIndex"></param>
		public static void CopyString(string sSrcString, byte[] oDstArray, int iDstStartIndex)
		{
			CopyString(sSrcString, oDstArray, iDstStartIndex, sSrcString.Length);
		}

		/// <summary>
		/// Convert source string into int32
		/// </summary>
		/// <param name="sVal"></param>
		/// <returns></returns>
		public static int ToInt32(string sVal) 
		{
			// A lone "-" returns 0 directly instead of going through a failed conversion.
			if (string.IsNullOrEmpty(sVal) || (sVal.Length == 1 && sVal[0] == '-'))
				return 0;
			try
			{
				return Convert.ToInt32(sVal);
			}
			catch
			{
				// After a failed conversion, only digits and '-' before any '.' are kept, so "12 px"
				// gives 12. Any leftover that is still not a valid int, including overflow, gives 0.
				StringBuilder sbBuilder = new StringBuilder(sVal.Length);
				for (int i=0, iMax=sVal.Length; i<iMax; i++)
				{
					if ('.' == sVal[i])
						break;
					if ((sVal[i]>='0'&& sVal[i]<='9') ||
						('-' == sVal[i]))
					{
						sbBuilder.Append(sVal[i]);
					}
				}
				string sValue = sbBuilder.ToString();
				if (sValue.Length > 0) 
				{
					int iVal;
					return (int.TryParse(sValue, out iVal))? iVal: 0;
				}
				return 0;
			}
		}

		/// <summary>
		/// Convert source object into int32
		/// </summary>
		/// <param name="oVal"></param>
		/// <returns></returns>
		public static int ToInt32(Object oVal)
		{
			if (oVal == null || oVal.GetType() == typeof(DBNull))
				return 0;
			// Decimal.ToInt32 drops the fraction, so 3.7m gives 3, while Convert.ToInt32 on a
			// double 3.7 rounds to 4.
			if (oVal.GetType() == typeof(Decimal))
				return Decimal.ToInt32((Decimal)oVal);
			// Strings go through the forgiving string overload; other types use Convert, which can
			// throw.
			if (oVal.GetType() == typeof(String))
				return ToInt32((string)oVal);
			return Convert.ToInt32(oVal);
		}

		/// <summary>
		/// Convert source string into double
		/// </summary>
		/// <param name="sVal"></param>
		/// <returns></returns>
		public static double ToDouble(string sVal) 
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0]=='-'))
				return 0;
			int iDotPos;
			// When both '.' and ',' appear, whichever comes first is treated as a thousands
			// separator and removed. "1.234,5" becomes "1234,5" and "1,234.5" becomes "1234.5".
			if ((iDotPos = sVal.IndexOf('.')) != -1)
			{
                int iComaPos;
                if ((iComaPos = sVal.IndexOf(',')) != -1)
                {
                    if (iDotPos < iComaPos)
                    {
                        sVal = sVal.Replace(".", "");
                    }
                    else if (iDotPos > iComaPos)
                    {
                        sVal = sVal.Replace(",", "");
                    }
                }
            }
			// Whichever separator remains is swapped for the culture's one, e.g. "1234.5" becomes
			// "1234,5" when the separator is ','.
			if (ms_chrDefSepDecimal=='.')
			{
				sVal = sVal.Replace(',', '.');
			}
			else if (ms_chrDefSepDecimal==',')
			{
				sVal = sVal.Replace('.', ','); 
			}
			try
			{
				return Convert.ToDouble(sVal);
			}
			catch
			{
				// Keeps only digits, signs, separators and exponent letters, so "12.5 m" becomes
				// "12.5"; an unparsable leftover gives 0.
				StringBuilder sbBuilder = new StringBuilder(sVal.Length);
				for (int i=0, iMax=sVal.Length; i<iMax; i++)
				{
					if ((sVal[i]>='0'&& sVal[i]<='9') ||
						('-' == sVal[i]) || ('+' == sVal[i]) ||
						('.' == sVal[i]) || (',' == sVal[i]) ||
                        ('e' == sVal[i]) || ('E' == sVal[i]))
					{
						sbBuilder.Append(sVal[i]);
					}
				}
				string sValue = sbBuilder.ToString();
				if (sValue.Length > 0) 
				{
					if (ms_chrDefSepDecimal=='.')
					{
						sValue = sValue.Replace(',', '.');
					}
					else if (ms_chrDefSepDecimal==',')
					{
						sValue = sValue.Replace('.', ','); 
					}
					double dblVal;
					return (double.TryParse(sValue, out dblVal))? dblVal: 0;
				}
				return 0;
			}
		}
	
		/// <summary>
		/// Convert source object into double
		/// </summary>
		/// <param name="oVal"></param>
		/// <returns></returns>
		public static double ToDouble(Object oVal)
		{
			if (oVal == null || oVal.GetType() == typeof(DBNull))
				return 0;
			if (oVal.GetType() == typeof(Decimal))
				return Decimal.ToDouble((Decimal)oVal);
			if (oVal.GetType() == typeof(String))
				return ToDouble((string)oVal);
			return Convert.ToDouble(oVal);
		}
	
		/// <summary>
		/// Convert source string into float
		/// </summary>
		/// <param name="sVal"></param>
		/// <returns></returns>
		public static Single ToSingle(string sVal) 
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0]=='-'))
				return 0;
			int iDotPos;
			if ((iDotPos = sVal.IndexOf('.')) != -1)
			{
                int iComaPos;
                if ((iComaPos = sVal.IndexOf(',')) != -1)
                {
                    if (iDotPos < iComaPos)
                    {
                        sVal = sVal.Replace(".", "");
                    }
                    else if (iDotPos > iComaPos)
                    {
                        sVal = sVal.Replace(",", "");
                    }
                }
            }
			if (ms_chrDefSepDecimal=='.')
			{
				sVal = sVal.Replace(',', '.');
			}
			else if (ms_chrDefSepDecimal==',')
			{
				sVal = sVal.Replace('.', ',');
			}
			try
			{
				return Convert.ToSingle(sVal);
			}
			catch
			{
				StringBuilder sbBuilder = new StringBuilder(sVal.Length);
				for (int i=0, iMax=sVal.Length; i<iMax; i++)
				{
					if ((sVal[i]>='0'&& sVal[i]<='9') ||
						('-' == sVal[i]) || ('+' == sVal[i]) ||
						('.' == sVal[i]) || (',' == sVal[i]) ||
                        ('e' == sVal[i]) || ('E' == sVal[i]))
					{
						sbBuilder.Append(sVal[i]);
					}
				}
				string sValue = sbBuilder.ToString();
				if (sValue.Length > 0) 
				{
					if (ms_chrDefSepDecimal=='.')
					{
						sValue = sValue.Replace(',', '.');
					}
					else if (ms_chrDefSepDecimal==',')
					{
						sValue = sValue.Replace('.', ','); 
					}
					float fltVal;
					return (float.TryParse(sValue, out fltVal))? fltVal: 0;
				}
				return 0;
			}
		}

		/// <summary>
		/// Convert source object into float
		/// </summary>
		/// <param name="oVal"></param>
		/// <returns></returns>
		public static Single ToSingle(Object oVal)
		{
			if (oVal == null || oVal.GetType() == typeof(DBNull))
				return 0;
			if (oVal.GetType() == typeof(Decimal))
				return Decimal.ToSingle((Decimal)oVal);
			if (oVal.GetType() == typeof(String))
				return ToSingle((string)oVal);
			return Convert.ToSingle(oVal);
		}

		/// <summary>
		/// Convert an hashtable into an arraylist
		/// </summary>
		/// <param name="oHashtable"></param>
		/// <param name="bConvertKeys"></param>
		/// <returns></returns>
		public static ArrayList ToArrayList(Hashtable oHashtable, bool bConvertKeys)
		{
			// A null table gives an empty list rather than null.
			if (oHashtable == null)
				return new ArrayList();
			object[] pArray = new object[oHashtable.Count];
			// Copies either the keys or the values, in the table's enumeration order.
			if (bConvertKeys)
				oHashtable.Keys.CopyTo(pArray, 0);
			else
				oHashtable.Values.CopyTo(pArray, 0);
            ArrayList oArrayList = new ArrayList(oHashtable.Count);
			oArrayList.AddRange(pArray);
			return oArrayList;
		}

		public static bool IsDerivedOfType(Type oObjectType, Type oClassType)
		{
			// True for the same type or a subclass; IsSubclassOf ignores interfaces, for which
			// IsInterfaceOfType is used.
			if (oObjectType.Equals(oClassType))
				return true;
			return oObjectType.IsSubclassOf(oClassType);
		}
	
		public static bool IsDerivedOfType(Object oObject, Type oClassType)
		{
			return IsDerivedOfType(oObject.GetType(), oClassType);
		}
	
		public static bool IsDerivedOfType(Type oObjectType, Type[] pClassTypes)
		{
			// True as soon as any listed type matches; an empty list gives false.
			for (int i=0, iMax=pClassTypes.GetLength(0); i<iMax; i++)
			{
				if (IsDerivedOfType(oObjectType, pClassTypes[i]))
					return true;
			}
			return false;
		}
	
		public static bool IsDerivedOfType(Object oObject, Type[] pClassTypes)
		{
			return IsDerivedOfType(oObject.GetType(), pClassTypes);
		}

		public static bool IsInterfaceOfType(Type oObjectType, Type oInterfaceType)
		{
			// GetInterfaces includes inherited interfaces, and each one is compared by exact type.
			Type[] oInterfaces = oObjectType.GetInterfaces();
			for (int i=0, iMax=oInterfaces.GetLength(0); i<iMax; i++)
			{
				if (oInterfaces[i] == oInterfaceType)
					return true;
			}
			return false;
		}

		public static bool IsInterfaceOfType(Object oObject, Type oInterfaceType)
		{
			return IsInterfaceOfType(oObject.GetType(), oInterfaceType);
		}

		public static bool IsInterfaceOfType(Type oObjectType, Type[] pClassTypes)
		{
			for (int i=0, iMax=pClassTypes.GetLength(0); i<iMax; i++)
			{
				if (IsInterfaceOfType(oObjectType, pClassTypes[i]))
					return true;
			}
			return false;
		}

		public static bool IsInterfaceOfType(Object oObject, Type[] pClassTypes)
		{
			return IsInterfaceOfType(oObject.GetType(), pClassTypes);
		}

		public static int ToRGB(System.Drawing.Color color)
		{
			return ToRGB(color.R, color.G, color.B);
		}

		public static int ToRGB(byte r, byte g, byte b)
		{
			// Packs red into the low byte, green into the next and blue into the third: r=0x12,
			// g=0x34, b=0x56 gives 0x563412.
			return (int)(r | (g << 8) | (b << 16));
		}

		public static int ToRGB(int r, int g, int b)
		{
			// The int arguments are not masked, so each must stay within 0 to 255 to keep the
			// bytes apart.
			return (int)(r | (g << 8) | (b << 16));
		}

		public static int ToInverseRGB(int rgb)
		{
			// Subtracts each channel from 255: 0x563412 becomes 0xA9CBED.
			return ToRGB(255 - GetRValue(rgb), 255 - GetGValue(rgb), 255 - GetBValue(rgb));
		}

		public static int ToInverseRGB(System.Drawing.Color color)
		{
			int rgb = ToRGB(color);
			return ToRGB(255 - GetRValue(rgb), 255 - GetGValue(rgb), 255 - GetBValue(rgb));
		}

		public static byte GetRValue(int rgb)
		{
			// Each getter shifts and casts to byte, reading the same layout ToRGB writes.
			return (byte)rgb;
		}

		public static byte GetGValue(int rgb)
		{
			return (byte)(rgb >> 8);
		}

		public static byte GetBValue(int rgb)
		{
			return (byte)(rgb >> 16);
		}

        public static System.Drawing.Color RgbToArgb(int r, int g, int b)
        {
            return Color.FromArgb(r, g, b);
        }

        public static System.Drawing.Color RgbToArgb(int rgb)
        {
            // Unpacks the low, middle and third bytes as red, green and blue, with alpha left at
            // 255.
            return Color.FromArgb((byte)rgb, (byte)(rgb >> 8), (byte)(rgb >> 16));
        }

        public static System.Drawing.Color RgbToArgb(int rgb, int alpha)
        {
            // Alpha is cast to a byte, so only its low 8 bits are used.
            return Color.FromArgb((byte)alpha, (byte)(rgb), (byte)(rgb >> 8), (byte)(rgb >> 16));
        }
	}
}
