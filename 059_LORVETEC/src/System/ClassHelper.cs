/*
 * Static helpers for raw memory work on managed arrays, text and number conversion, type checks
 * and color packing. The copy, byte and ANSI string methods pin an array with a GCHandle, take the
 * address of a start element, move bytes with Marshal and free the handle, so start indices there
 * count elements while sizes count bytes. The string number parsers return 0 rather than throwing
 * for null, empty or unparsable text, and the object overloads return 0 for null or DBNull. ToRGB
 * packs red into the low byte, and the Get*Value and RgbToArgb methods read that layout back.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System
{
	/// <summary>
	/// Summary description for ClassHelper.
	/// </summary>
	internal sealed class ClassHelper
	{
		/// <summary>
		/// Sets oDstArray[iStartIndex] through oDstArray[iStartIndex + iCount - 1] to val; a count
		/// of zero or less writes nothing.
		/// </summary>
		public static void Memset (byte[] oDstArray, int iStartIndex, int iCount, byte val)
		{
			for (int i = iStartIndex, cnt = iStartIndex + iCount; i < cnt; i++)
				oDstArray [i] = val;
		}

		/// <summary>
		/// The byte cast keeps only the low 8 bits of the char, so 'A' is stored as 65 and a char
		/// above 255 loses its high byte.
		/// </summary>
		public static void Memset (byte[] oDstArray, int iStartIndex, int iCount, char val)
		{
			Memset (oDstArray, iStartIndex, iCount, (byte) val);
		}

		/// <summary>
		/// Builds a new array holding the first min(old, new) values, with any extra slots zero:
		/// {1,2,3} to 5 gives {1,2,3,0,0}, and to 2 gives {1,2}. A null source counts as length 0,
		/// so growing null to 3 gives {0,0,0}. The result is typed object, so callers cast it back.
		/// </summary>
		public static object Realloc (int[] oSrcArray, int iNewCount)
		{
			int iOldCount = oSrcArray != null ? oSrcArray.GetLength (0) : 0;
			// Equal lengths return the source itself, not a copy, so later writes through the
			// result also change the source; null with a new count of 0 returns null.
			if (iOldCount == iNewCount)
				return oSrcArray;

			int[] oDstArray = new int[iNewCount];
			if (oSrcArray != null)
				Array.Copy (oSrcArray, 0, oDstArray, 0, iNewCount < iOldCount ? iNewCount : iOldCount);
			return oDstArray;
		}
		/// <summary>
		/// Same as the int overload for bytes: {1,2,3} grown to 5 gives {1,2,3,0,0}.
		/// </summary>
		public static object Realloc (byte[] oSrcArray, int iNewCount)
		{
			int iOldCount = oSrcArray != null ? oSrcArray.GetLength (0) : 0;
			if (iOldCount == iNewCount)
				return oSrcArray;

			byte[] oDstArray = new byte[iNewCount];
			if (oSrcArray != null)
				Array.Copy (oSrcArray, 0, oDstArray, 0, iNewCount < iOldCount ? iNewCount : iOldCount);
			return oDstArray;
		}
		/// <summary>
		/// With bToEnd the old bytes are right-aligned: growing 3 bytes to 5 puts them at indices
		/// 2..4. That copy assumes iNewCount is at least the old length; shrinking throws.
		/// </summary>
		public static object Realloc (byte[] oSrcArray, int iNewCount, bool bToEnd)
		{
			int iOldCount = oSrcArray != null ? oSrcArray.GetLength (0) : 0;
			if (iOldCount == iNewCount)
				return oSrcArray;

			byte[] oDstArray = new byte[iNewCount];
			// Without bToEnd this is the same left-aligned, truncating copy as the two-argument
			// overload.
			if (oSrcArray != null && bToEnd)
				Array.Copy (oSrcArray, 0, oDstArray, iNewCount - iOldCount, iOldCount);
			else if (oSrcArray != null)
				Array.Copy (oSrcArray, 0, oDstArray, 0, iNewCount < iOldCount ? iNewCount : iOldCount);
			return oDstArray;
		}

		//windows api gen. binary copy function:
		public static void Copy (byte[] pSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			// iDstStartIndex is an element index of oDstArray while iMemSize counts bytes, so
			// copying 8 bytes into an int[] at index 1 fills elements 1 and 2.
			GCHandle hDst = GCHandle.Alloc (oDstArray, GCHandleType.Pinned);
			IntPtr pDst = Marshal.UnsafeAddrOfPinnedArrayElement (hDst.Target as Array, iDstStartIndex);

			Marshal.Copy (pSrcArray, iSrcStartIndex, pDst, iMemSize);

			hDst.Free ();
		}

		//typesafe copy:
		public static void Copy (Array oSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			// The source is first flattened to iMemSize raw bytes from element iSrcStartIndex, so
			// source and destination may have different element types, e.g. the 4 bytes of one int
			// written into a byte[].
			byte[] pSrcArray = ToBytes (oSrcArray, iSrcStartIndex, iMemSize);

			GCHandle hDst = GCHandle.Alloc (oDstArray, GCHandleType.Pinned);
			IntPtr pDst = Marshal.UnsafeAddrOfPinnedArrayElement (hDst.Target as Array, iDstStartIndex);

			Marshal.Copy (pSrcArray, 0, pDst, iMemSize);

			hDst.Free ();
		}

		//---------
		public static byte[] ToBytes (string sSrcString)
		{
			// One byte per char, taken from the low 8 bits by CopyString; no terminating zero is
			// added, so "AB" gives 2 bytes.
			byte[] pDstArray = new byte[sSrcString.Length];
			CopyString (sSrcString, pDstArray, 0, sSrcString.Length);
			return pDstArray;
		}
		public static byte[] ToBytes (Array oSrcArray, int iSrcStartIndex, int iMemSize)
		{
			byte[] pDstArray = new byte[iMemSize];

			// Pinning keeps the GC from moving oSrcArray while Marshal.Copy reads from the raw
			// address of element iSrcStartIndex.
			GCHandle hSrc = GCHandle.Alloc (oSrcArray, GCHandleType.Pinned);
			IntPtr pSrc = Marshal.UnsafeAddrOfPinnedArrayElement (hSrc.Target as Array, iSrcStartIndex);

			Marshal.Copy (pSrc, pDstArray, 0, iMemSize);

			hSrc.Free ();

			return pDstArray;
		}

		/// <summary>
		/// The size covers the array from iSrcStartIndex to its end.
		/// The element size comes from the first element, e.g. 10 ints give 40 bytes. Null or empty
		/// input returns an empty array.
		/// </summary>
		public static byte[] ToBytes (Array oSrcArray, int iSrcStartIndex)
		{
			if (oSrcArray != null && oSrcArray.GetLength (0) > 0)
			{
				// For 10 ints starting at index 2 this is (10 - 2) * 4 = 32 bytes.
				int iMemSize = (oSrcArray.GetLength (0) - iSrcStartIndex) * Marshal.SizeOf (oSrcArray.GetValue (0).GetType ());
				return ToBytes (oSrcArray, iSrcStartIndex, iMemSize);
			}
			else
				return new byte[] {};
		}

		/// <summary>
		/// Only the first element's type is checked against these eight primitives; null or empty
		/// arrays give false.
		/// </summary>
		private static bool HasPrimitiveTypes (Array oSrcArray)
		{
			if (oSrcArray != null && oSrcArray.GetLength (0) > 0)
			{
				Type oType = oSrcArray.GetValue (0).GetType ();
				if (oType == typeof (bool) || 
					oType == typeof (byte) || 
					oType == typeof (char) ||
					oType == typeof (short) || 
					oType == typeof (int) || 
					oType == typeof (long) || 
					oType == typeof (float) || 
					oType == typeof (double)) 

					return true;

			}
			return false;
		}


		//--------------------

		public static String FixPageCode (String sString, bool ToIsocode)
		{
			// Null and empty input both yield String.Empty, never null.
			if (sString == null || sString.Length <= 0)
				return String.Empty;

			// Works on a char copy and visits each position once, so a replaced character is not
			// mapped again in the same pass: in the false branch 'à' becomes 'Ó' and stays so,
			// although an original 'Ó' becomes 'Ë'.
			char[] ch = sString.ToCharArray ();
			int cnt = ch.GetLength (0);
			int i;

			if (!ToIsocode) {
				for (i = 0; i < cnt; i++) {
					switch (ch[i]) {
						case 'á': ch[i] = 'ß'; break;
						case 'é': ch[i] = 'Ú'; break;
						case 'í': ch[i] = 'Ý'; break;
						case 'ó': ch[i] = '¾'; break; 
						case 'ú': ch[i] = '·'; break;

						case 'à': ch[i] = 'Ó'; break;
						case 'è': ch[i] = 'Þ'; break;
						case 'ì': ch[i] = 'ý'; break;
						case 'ò': ch[i] = '‗'; break; 
						case 'ù': ch[i] = '¨'; break;

						case 'ö': ch[i] = '÷'; break;
						case 'ü': ch[i] = '³'; break;
						case 'ô': ch[i] = '¶'; break; 
						case 'û': ch[i] = '¹'; break; 

						case 'Á': ch[i] = '┴'; break;
						case 'É': ch[i] = '╔'; break;
						case 'Í': ch[i] = '═'; break;
						case 'Ó': ch[i] = 'Ë'; break; 
						case 'Ú': ch[i] = '┌'; break; 

						case 'À': ch[i] = '└'; break;
						case 'È': ch[i] = '╚'; break;
						case 'Ì': ch[i] = '╠'; break;
						case 'Ò': ch[i] = 'Ê'; break; 
						case 'Ù': ch[i] = '┘'; break; 

						case 'Ö': ch[i] = 'Í'; break; 
						case 'Ü': ch[i] = '▄'; break; 
						case 'Ô': ch[i] = 'È'; break; 

						case 'ñ': ch[i] = '±'; break; 
						case 'Ñ': ch[i] = 'Ð'; break;  
						
						// These listed cases and the default leave the character unchanged.
						case 'Ê': break;
						case 'Ë': break;
						case 'Î': break;
						case 'Ï': break;
						case 'Ð': break;
						case 'Õ': break;
						case '×': break;
						case 'Ø': break;
						case 'Û': break;
						case 'Ý': break;
						case 'Þ': break;
						case 'ß': break;

						case 'â': break;
						case 'ã': break;
						case 'ä': break;
						case 'å': break;
						case 'æ': break;
						case 'ç': break;
						case 'ê': break;
						case 'ë': break;
						case 'î': break;
						case 'ï': break;
						case 'ð': break;
						case 'õ': break;
						case '÷': break;
						case 'ø': break;

						default:
							break;
					}
				}
			}
			else { // toWindows
				// Matches by code point, and some targets have two sources, e.g. both 0x00DA and
				// 0x0398 become 'é'; a true-then-false round trip therefore turns 0x0398 into 'Ú'.
				for (i = 0; i < cnt; i++) {
					int iCode = ch[i];
					switch (iCode) {
						case 0x00DF: ch[i] = 'á'; break; // LATIN SMALL LETTER SHARP S
						case 0x00DA: ch[i] = 'é'; break;
						case 0x0398: ch[i] = 'é'; break;
						case 0x00DD: ch[i] = 'í'; break;
						case 0x03C6: ch[i] = 'í'; break;
						case 0x00BE: ch[i] = 'ó'; break;
						case 0x2264: ch[i] = 'ó'; break;
						case 0x00B7: ch[i] = 'ú'; break;

						case 0x00D3: ch[i] = 'à'; break;
						case 0x00DE: ch[i] = 'è'; break;
						case 0x00FD: ch[i] = 'ì'; break;
						case 0x2017: ch[i] = 'ò'; break; 
						case 0x00A8: ch[i] = 'ù'; break;

						case 0x00F7: ch[i] = 'ö'; break; 
						case 0x00B3: ch[i] = 'ü'; break;
						case 0x207F: ch[i] = 'ü'; break;
						case 0x00B6: ch[i] = 'ô'; break;
						case 0x00B9: ch[i] = 'û'; break;

						case 0x2534: ch[i] = 'Á'; break; // box drawings light up
						case 0x2554: ch[i] = 'É'; break; // box drawings double down and right
						case 0x2550: ch[i] = 'Í'; break; // box drawings double horizontal
						case 0x00CB: ch[i] = 'Ó'; break; 
						case 0x250C: ch[i] = 'Ú'; break; // box drawings light down and right

						case 0x2514: ch[i] = 'À'; break; //box drawings light up and right
						case 0x255A: ch[i] = 'È'; break;
						case 0x2560: ch[i] = 'Ì'; break;
						case 0x00CA: ch[i] = 'Ò'; break; 
						case 0x2518: ch[i] = 'Ù'; break; 

						case 0x00CD: ch[i] = 'Ö'; break; 
						case 0x2584: ch[i] = 'Ü'; break; 
						case 0x00C8: ch[i] = 'Ô'; break; 

						case 0x00B1: ch[i] = 'ñ'; break; 
						case 0x00D0: ch[i] = 'Ñ'; break; 

						default:
							break;
					}
				}
			}
			return new String (ch);
		}
		/// <summary>
		/// The one-argument forms pass true, selecting the code-point branch.
		/// </summary>
		public static String FixPageCode (String sString)
		{
			return FixPageCode (sString, true);
		}

		/// <summary>
		/// Non-null objects are converted with ToString first; null gives String.Empty.
		/// </summary>
		public static String FixPageCode (object sString, bool ToIsocode)
		{
			return sString != null ? FixPageCode (sString.ToString (), ToIsocode) : String.Empty;
		}

		public static String FixPageCode (object sString)
		{
			return sString != null ? FixPageCode (sString.ToString (), true) : String.Empty;
		}

		//--------------------
		public static String ToString (byte[] oSrcArray, int iSrcStartIndex)
		{
			// PtrToStringAnsi reads bytes from the start index up to the first zero byte and
			// decodes them with the system ANSI code page.
			GCHandle hSrc = GCHandle.Alloc (oSrcArray, GCHandleType.Pinned);
			IntPtr pSrc = Marshal.UnsafeAddrOfPinnedArrayElement (hSrc.Target as Array, iSrcStartIndex);

			String sString = Marshal.PtrToStringAnsi (pSrc);

			hSrc.Free ();

			return sString;
		}
		public static String ToString (byte[] oSrcArray)
		{
			return ToString (oSrcArray, 0);
		}

		/// <summary>
		/// Reads exactly iSrcCount bytes from the start index, zero bytes included, so a fixed-size
		/// field with no terminator can be read.
		/// </summary>
		public static String ToString (byte[] oSrcArray, int iSrcStartIndex, int iSrcCount)
		{
			GCHandle hSrc = GCHandle.Alloc (oSrcArray, GCHandleType.Pinned);
			IntPtr pSrc = Marshal.UnsafeAddrOfPinnedArrayElement (hSrc.Target as Array, iSrcStartIndex);
			
			String sString = Marshal.PtrToStringAnsi (pSrc, iSrcCount);

			hSrc.Free ();

			return sString;
		}
		//---------------------
		public static void CopyString (string sSrcString, byte[] oDstArray, int iDstStartIndex, int iDstCount)
		{
			// Writes min(iDstCount, string length) bytes with no terminator, each the low 8 bits
			// of a char; "HELLO" with count 3 writes H, E, L.
			int iDstWriteMax = iDstCount < sSrcString.Length ? iDstCount : sSrcString.Length;
			for (int i = 0; i < iDstWriteMax; i++)
				oDstArray[iDstStartIndex + i] = (byte) sSrcString[i];
		}
		//---------------------
		public static void CopyString (string sSrcString, byte[] oDstArray, int iDstStartIndex)
		{
			// Writes the whole string starting at iDstStartIndex.
			CopyString (sSrcString, oDstArray, iDstStartIndex, sSrcString.Length);
		}


//--------------------
		public static Int32 ToInt32 (string sVal)
		{
			// Null, empty and a lone minus sign return 0 before Convert is tried.
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
				return 0;

			try {
				return Convert.ToInt32 (sVal);
			}
			catch {	// Convert.ToInt32 scheitert bei illegalen Feldern, z.B. "43.0":
			}

			// Fallback keeps digits and minus signs up to the first '.', dropping the fraction:
			// "43.0" gives "43" and so 43, and "1a2" gives 12; an overflowing "99999999999" or a
			// misplaced sign such as "4-3" fails TryParse and returns 0.
			System.Text.StringBuilder oBuilder = new System.Text.StringBuilder (sVal.Length);
			int cnt = sVal.Length;
			for (int i = 0; i < cnt; i++) {
				if (sVal[i] == '.')
					break;
				if ((sVal[i] >= '0' && sVal[i] <= '9') ||
					(sVal[i] == '-'))
					oBuilder.Append (sVal[i]);
			}
			string sVal2 = oBuilder.ToString ();
			if (sVal2.Length > 0) {
				int iVal;
				if (Int32.TryParse (sVal2, out iVal))
					return iVal;
			}
			return 0;
		}

		public static Int32 ToInt32 (object oVal)
		{
			// decimal.ToInt32 truncates while Convert.ToInt32 rounds a double, so 2.7m gives 2 but
			// 2.7 gives 3; other types go to Convert and may throw.
			if (oVal == null || oVal.GetType () == typeof (DBNull))
				return 0;
			if (oVal.GetType () == typeof (decimal))
				return decimal.ToInt32 ((decimal) oVal);
			if (oVal.GetType () == typeof (String))
				return ToInt32 ((String) oVal);
			return Convert.ToInt32 (oVal);
		}

//--------------------
		public static double ToDouble (string sVal)
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
				return 0.0;

			try {
				return Convert.ToDouble (sVal);
			}
			catch {	// Convert.ToDouble scheitert bei illegalen Feldern, z.B. "43.0":
			}

			// Fallback keeps digits, signs, both separators and exponent letters, so "1.5 kg"
			// becomes "1.5".
			System.Text.StringBuilder oBuilder = new System.Text.StringBuilder (sVal.Length);
			int cnt = sVal.Length;
			for (int i = 0; i < cnt; i++) {
				if ((sVal[i] >= '0' && sVal[i] <= '9') ||
					(sVal[i] == '-' || sVal[i] == '+' || sVal[i] == '.' || sVal[i] == ',' || sVal[i] == 'e' || sVal[i] == 'E'))
					oBuilder.Append (sVal[i]);
			}
			string sVal2 = oBuilder.ToString ();
			if (sVal2.Length > 0) {
				// Formatting 1.1f in the current culture puts its decimal separator at index 1;
				// every '.' or ',' is then turned into that separator, so "1.5" parses as 1.5 in a
				// comma culture as well.
				float fTest = 1.1f;
				string sTest = fTest.ToString ();
				if (sTest[1] == '.')
					sVal2 = sVal2.Replace (',', '.');
				else if (sTest[1] == ',')
					sVal2 = sVal2.Replace ('.', ',');

				double fVal;
				if (Double.TryParse (sVal2, out fVal))
					return fVal;
			}
			return 0.0;
		}

		public static double ToDouble (object oVal)
		{
			if (oVal == null || oVal.GetType () == typeof (DBNull))
				return 0.0;
			if (oVal.GetType () == typeof (decimal))
				return decimal.ToDouble ((decimal) oVal);
			if (oVal.GetType () == typeof (String))
				return ToDouble ((String) oVal);
			return Convert.ToDouble (oVal);
		}

//--------------------
		public static float ToSingle (string sVal)
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
				return 0.0f;

			try {
				return Convert.ToSingle (sVal);
			}
			catch {	// Convert.ToSingle scheitert bei illegalen Feldern, z.B. "43.0":
			}

			System.Text.StringBuilder oBuilder = new System.Text.StringBuilder (sVal.Length);
			int cnt = sVal.Length;
			for (int i = 0; i < cnt; i++) {
				if ((sVal[i] >= '0' && sVal[i] <= '9') ||
					(sVal[i] == '-' || sVal[i] == '+' || sVal[i] == '.' || sVal[i] == ',' || sVal[i] == 'e' || sVal[i] == 'E'))
					oBuilder.Append (sVal[i]);
			}
			string sVal2 = oBuilder.ToString ();
			if (sVal2.Length > 0) {
				float fTest = 1.1f;
				string sTest = fTest.ToString ();
				if (sTest[1] == '.')
					sVal2 = sVal2.Replace (',', '.');
				else if (sTest[1] == ',')
					sVal2 = sVal2.Replace ('.', ',');

				float fVal;
				if (Single.TryParse (sVal2, out fVal))
					return fVal;
			}
			return 0f;
		}

		public static float ToSingle (object oVal)
		{
			// Null and DBNull give 0, decimals use decimal.ToSingle, strings the parser above, and
			// other types Convert.ToSingle.
			if (oVal == null || oVal.GetType () == typeof (DBNull))
				return 0.0f;
			if (oVal.GetType () == typeof (decimal))
				return decimal.ToSingle ((decimal) oVal);
			if (oVal.GetType () == typeof (String))
				return ToSingle ((String) oVal);
			return Convert.ToSingle (oVal);
		}

//--------------------

		public static bool IsDerivedOfType (Type oObjectType, Type oClassType)
		{
			// True for the type itself or any class below it; IsSubclassOf does not look at
			// implemented interfaces, which IsInterfaceOfType covers.
			if (oObjectType.Equals (oClassType))
				return true;
			return oObjectType.IsSubclassOf (oClassType);
		}

		public static bool IsDerivedOfType (object oObject, Type oClassType)
		{
			return IsDerivedOfType (oObject.GetType (), oClassType);
		}

		/// <summary>
		/// True as soon as any listed type matches; an empty list gives false.
		/// </summary>
		public static bool IsDerivedOfType (Type oObjectType, Type[] pClassTypes)
		{
			int iNum = pClassTypes.GetLength (0);
			for (int i = 0; i < iNum; i++) {
				if (IsDerivedOfType (oObjectType, pClassTypes[i]))
					return true;
			}
			return false;
		}

		public static bool IsDerivedOfType (object oObject, Type[] pClassTypes)
		{
			return IsDerivedOfType (oObject.GetType (), pClassTypes);
		}

		public static bool IsInterfaceOfType (Type oObjectType, Type oInterfaceType)
		{
			// GetInterfaces also lists inherited interfaces, but an interface type does not list
			// itself, so asking whether an interface implements itself returns false.
			Type[] pTypes = oObjectType.GetInterfaces ();
			int iNum = pTypes.GetLength (0);
			for (int i = 0; i < iNum; i++) {
				if (pTypes[i] == oInterfaceType)
					return true;
			}
			return false;
		}

		public static bool IsInterfaceOfType (object oObject, Type oInterfaceType)
		{
			return IsInterfaceOfType (oObject.GetType (), oInterfaceType);
		}

		/// <summary>
		/// True if any listed interface is implemented; an empty list gives false.
		/// </summary>
		public static bool IsInterfaceOfType (Type oObjectType, Type[] pClassTypes)
		{
			int iNum = pClassTypes.GetLength (0);
			for (int i = 0; i < iNum; i++) {
				if (IsInterfaceOfType (oObjectType, pClassTypes[i]))
					return true;
			}
			return false;
		}

		public static bool IsInterfaceOfType (object oObject, Type[] pClassTypes)
		{
			return IsInterfaceOfType (oObject.GetType (), pClassTypes);
		}

//--------------------
		public static int ToRGB (System.Drawing.Color color)
		{
			return ToRGB (color.R, color.G, color.B);
		}
		public static int ToRGB (byte r, byte g, byte b)
		{
			// Red lands in the low byte, then green, then blue: (0x12, 0x34, 0x56) gives 0x563412.
			return (int) r | ((int) g << 8 ) | ((int) b << 16);
		}
		public static int ToRGB (int r, int g, int b)
		{
			// The int overload does not mask, so a channel above 255 spills into the next one: r =
			// 256 sets the lowest green bit.
			return r | (g << 8 ) | (b << 16);
		}

		// Windows-Style, umgekehrt:
		public static byte GetRValue (int rgb)
		{
			// Shift and byte cast keep one channel each, undoing ToRGB: 0x563412 gives 0x12, 0x34
			// and 0x56.
			return (byte) rgb;
		}
		public static byte GetGValue (int rgb)
		{
			return (byte) (rgb >> 8);
		}
		public static byte GetBValue (int rgb)
		{
			return (byte) (rgb >> 16);
		}
		public static System.Drawing.Color RgbToArgb (int rgb)
		{
			// FromArgb with three values sets alpha to 255.
			return System.Drawing.Color.FromArgb ((byte) rgb, (byte) (rgb >> 8), (byte) (rgb >> 16));
		}
		public static System.Drawing.Color RgbToArgb (int rgb, int alpha)
		{
			// Only the low byte of alpha is used.
			return System.Drawing.Color.FromArgb ((byte) alpha, (byte) rgb, (byte) (rgb >> 8), (byte) (rgb >> 16));
		}
	}
}
