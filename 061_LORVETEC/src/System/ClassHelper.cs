using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Globalization;

namespace System
{
	/// <summary>
	/// Static helpers for raw memory copies, byte and string conversion, code-page character swaps,
	/// lenient number parsing, type checks and packed colour values.
	/// </summary>
	internal sealed class ClassHelper
	{
		#region Protected & Private Members

		private static char ms_chrDefSepDecimal;										// Caracter separador de decimales

		#endregion

		#region Public Members

		[DllImport("TcMgrInteropHelper.dll", SetLastError=true, CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern void	MEMCopy (IntPtr dest, int destOffset, IntPtr src, int srcOffset, int memsize);
		/// <summary>
		/// Fixed English culture, so callers can format and parse independently of the machine's
		/// regional settings.
		/// </summary>
		public static System.Globalization.CultureInfo EngCultureInfo = new CultureInfo("en-us");

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor estático. De un uso.
		/// </summary>
		static ClassHelper()
		{
			// 1.1 always prints as digit, separator, digit, so index 1 of the string is the
			// culture's decimal separator (for example "1,1" gives ',').
			float	floatSample =  1.1F;
			string  sFloat = floatSample.ToString();
			ms_chrDefSepDecimal	= sFloat[1];
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Inicializa el contenido de una matriz
		/// </summary>
		/// <param name="oDstArray">Matriz a inicializar</param>
		/// <param name="iStartIndex">Indice de correspondiente al primer elemento a inicializar</param>
		/// <param name="iCount">Número de elementos a inicializar</param>
		/// <param name="val">Valor de inicialización</param>
		public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, byte val)
		{
			int i;

			// No bounds check: iStartIndex + iCount must not exceed the array length, or the loop
			// throws IndexOutOfRangeException partway, leaving the earlier bytes already written.
			for (i = iStartIndex; i < iStartIndex + iCount; i++)
				oDstArray[i] = val;
		}

		public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, char val)
		{
			// The cast keeps only the low byte of the char, so characters above 0xFF lose their
			// high bits.
			Memset(oDstArray, iStartIndex, iCount, (byte)val);
		}

		/// <summary>
		/// Returns a new array of iNewCount elements holding the shared prefix, or the same
		/// instance when the size is unchanged. A null source counts as length 0, so a new
		/// zero-filled array is returned.
		/// </summary>
		public static object	Realloc (int[] oSrcArray, int iNewCount)
		{
			int iSrcCount = ((oSrcArray != null)?oSrcArray.GetLength(0):0);
			int[]	arrayData;

			if (iSrcCount == iNewCount)
				return oSrcArray;

			arrayData = new int[iNewCount];
			if (oSrcArray != null)
				Array.Copy (oSrcArray, 0, arrayData, 0, iNewCount < iSrcCount?iNewCount:iSrcCount);

			return arrayData;
		}

		public static object	Realloc (byte[] oSrcArray, int iNewCount)
		{
			int	iSrcCount = ((oSrcArray != null)?oSrcArray.GetLength(0):0);
			byte[]	arrayData;

			if (iSrcCount == iNewCount)
				return oSrcArray;

			arrayData = new byte[iNewCount];
			if (oSrcArray != null)
				Array.Copy (oSrcArray, 0, arrayData, 0, iNewCount < iSrcCount?iNewCount:iSrcCount);

			return arrayData;
		}

		/// <summary>
		/// With bToEnd the old bytes are right-aligned: growing {1,2} to 4 gives {0,0,1,2}. Then
		/// the whole source is copied, so iNewCount must be at least the source length or
		/// Array.Copy throws.
		/// </summary>
		public static object Realloc (byte[] oSrcArray, int iNewCount, bool bToEnd)
		{
			int	iSrcCount = ((oSrcArray != null)?oSrcArray.GetLength(0):0);
			byte[]	arrayData;

			if (iSrcCount == iNewCount)
				return oSrcArray;

			arrayData = new byte[iNewCount];
			
			if (oSrcArray != null && bToEnd)
				Array.Copy (oSrcArray, 0, arrayData, iNewCount - iSrcCount, iSrcCount);
			else if (oSrcArray != null)
				Array.Copy (oSrcArray, 0, arrayData, 0, iNewCount < iSrcCount?iNewCount:iSrcCount);

			return arrayData;
		}

		/// <summary>
		/// Copia el contenido de una matriz de bytes a otra matriz de cualquier tipo
		/// </summary>
		/// <param name="pSrcArray">Matriz de bytes Origen</param>
		/// <param name="iSrcStartIndex">Indice de correspondiente al primer elemento a copiar de la matriz origen</param>
		/// <param name="oDstArray">Matriz Destino</param>
		/// <param name="iDstStartIndex">Indice de correspondiente al primer elemento a sobreescribir de la matriz destino</param>
		/// <param name="iMemSize">Tamaño en bytes de bloque de memoria a copiar de la matriz origen</param>
		public static void Copy(byte[] pSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			// The destination is pinned so its address stays fixed during the unmanaged copy.
			// iMemSize is a byte count, not an element count.
			GCHandle	gcHandle = GCHandle.Alloc (oDstArray, GCHandleType.Pinned);
			IntPtr		intPtrDest = Marshal.UnsafeAddrOfPinnedArrayElement((Array)gcHandle.Target,iDstStartIndex);

			Marshal.Copy (pSrcArray, iSrcStartIndex, intPtrDest, iMemSize);
		    // If Marshal.Copy throws, this Free is skipped and the array stays pinned.
		    gcHandle.Free();
		}

		public static void Copy(IntPtr oSrcMemory, int iSrcOffset, IntPtr oDstMemory, int iDstOffset, int iMemSize)
		{
			// The native routine takes the destination first, the reverse of this method's
			// argument order.
			MEMCopy(oDstMemory, iDstOffset, oSrcMemory, iSrcOffset, iMemSize);
		}

		/// <summary>
		/// Copia el contenido de un bloque de memoria a una matriz de cualquier tipo
		/// </summary>
		/// <param name="oSrcMemory">puntero al bloque de memoria a copiar</param>
		/// <param name="iSrcOffset">Offset en bytes desde la posición del puntero al bloque de memoria a copiar</param>
		/// <param name="oDstArray">Matriz Destino</param>
		/// <param name="iDstStartIndex">Indice de correspondiente al primer elemento a sobreescribir de la matriz destino</param>
		/// <param name="iMemSize">Tamaño en bytes de bloque de memoria a copiar</param>
		public static void Copy(IntPtr oSrcMemory, int iSrcOffset, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			// iDstStartIndex is an element index of the destination array, while iSrcOffset is a
			// byte offset from the source pointer.
			GCHandle	gcHandle = GCHandle.Alloc (oDstArray, GCHandleType.Pinned);
			IntPtr		intPtrDest = Marshal.UnsafeAddrOfPinnedArrayElement((Array)gcHandle.Target,iDstStartIndex);

			Copy (oSrcMemory, iSrcOffset, intPtrDest, 0, iMemSize);
		    gcHandle.Free();
		}

		/// <summary>
		/// Copia el contenido de una matriz a otra matriz(Si la matriz origen no es de tipo primitivo 
		/// la copia sólo se realizará en el primer elemento de la misma)
		/// </summary>
		/// <param name="pSrcArray">Matriz Origen</param>
		/// <param name="iSrcStartIndex">Indice de correspondiente al primer elemento a copiar de la matriz origen</param>
		/// <param name="oDstArray">Matriz Destino</param>
		/// <param name="iDstStartIndex">Indice de correspondiente al primer elemento a sobreescribir de la matriz destino</param>
		/// <param name="iMemSize">Tamaño en bytes de bloque de memoria a copiar de la matriz origen</param>
		public static void Copy(Array oSrcArray, int iSrcStartIndex, Array oDstArray, int iDstStartIndex, int iMemSize)
		{
			// Both arrays stay pinned while the native copy runs. The source index is converted to
			// an address here, so the inner copy uses zero offsets.
			GCHandle	pinnedSrcArray = GCHandle.Alloc (oSrcArray, GCHandleType.Pinned);
			IntPtr		intPtrSrc = Marshal.UnsafeAddrOfPinnedArrayElement((Array)pinnedSrcArray.Target,iSrcStartIndex);
			GCHandle	pinnedDstArray = GCHandle.Alloc (oDstArray, GCHandleType.Pinned);
			IntPtr		intPtrDest = Marshal.UnsafeAddrOfPinnedArrayElement((Array)pinnedDstArray.Target,iDstStartIndex);

			Copy (intPtrSrc, 0, intPtrDest, 0, iMemSize);
		    pinnedSrcArray.Free();
			pinnedDstArray.Free();
		}

		/// <summary>
		/// Convierte un string a un Array de bytes
		/// </summary>
		/// <param name="sSrcString">String a convertir en matriz de bytes</param>
		public static byte[] ToBytes(string sSrcString)
		{
			// One byte per char: CopyString keeps only the low 8 bits of each character.
			byte[] arrayData = new byte[sSrcString.Length];
			CopyString (sSrcString, arrayData, 0, sSrcString.Length);

			return arrayData;
		}

		/// <summary>
		/// Convierte un Array de de tipo primitivo en un Array de bytes con un tamaño determinado
		/// </summary>
		/// <param name="oSrcArray">Matriz Origen</param>
		/// <param name="iSrcStartIndex">Indice de correspondiente al primer elemento a copiar de la matriz origen</param>
		/// <param name="iMemSize">Tamaño de posiciones de memoria a incluir en la nueva matriz</param>
		public static byte[] ToBytes(Array oSrcArray, int iSrcStartIndex, int iMemSize)
		{
			byte[] arrayData = new byte[iMemSize];
			GCHandle	pinnedSrcArray = GCHandle.Alloc (oSrcArray, GCHandleType.Pinned);
			IntPtr		intPtrSrc = Marshal.UnsafeAddrOfPinnedArrayElement((Array)pinnedSrcArray.Target,iSrcStartIndex);

			Marshal.Copy (intPtrSrc, arrayData, 0, iMemSize);
			pinnedSrcArray.Free();

			return arrayData;
		}

		/// <summary>
		/// Convierte un Array de de tipo primitivo en un Array de bytes
		/// </summary>
		/// <param name="oSrcArray">Matriz Origen</param>
		/// <param name="iSrcStartIndex">Indice de correspondiente al primer elemento a copiar de la matriz origen</param>
		public static byte[] ToBytes(Array oSrcArray, int iSrcStartIndex)
		{
			if (oSrcArray != null && oSrcArray.GetLength(0) > 0)
			{
				// The size is the length from iSrcStartIndex to the end times the size of the first
				// element. Example: 4 ints at start 0 give 16 bytes.
				int iMemSize = (oSrcArray.GetLength(0) - iSrcStartIndex) * Marshal.SizeOf(oSrcArray.GetValue(0).GetType());

				return ToBytes(oSrcArray, iSrcStartIndex, iMemSize);
			}

			return new byte[0];
		}

		/// <summary>
		/// Checks only the first element's runtime type, so an empty or null array reports false.
		/// </summary>
		private static bool HasPrimitiveTypes(Array oSrcArray)
		{
			if (oSrcArray != null && oSrcArray.GetLength(0) > 0)
			{
				Type arrayType = oSrcArray.GetValue(0).GetType();
				if (arrayType == typeof(bool) || arrayType == typeof(byte) || arrayType == typeof(char) ||  arrayType == typeof(short) 
					||  arrayType == typeof(int) ||  arrayType == typeof(long) ||  arrayType == typeof(float) || arrayType == typeof(double))
				{
					return (true);
				}
			}

			return (false);
		}

		/// <summary>
		/// Parses "key=value;key=value" text and returns the value of the first key that matches
		/// ignoring case, or an empty string. An item with more than one '=' has more than two
		/// parts and is skipped.
		/// </summary>
		public static string SplitComplexItems(string sString, string sKey)
		{
			string[] aItems = sString.Split(new char[]{';'});
			string[] aKeyValue;
			int		i;
			int		iLen = aItems.GetLength(0);

			for (i=0;i<iLen;i++)
			{
				aKeyValue = aItems[i].Split(new char[]{'='});
				if (aKeyValue.GetLength(0)==2 && string.Compare(aKeyValue[0],sKey,true)==0)
				{
					return (aKeyValue[1]);
				}
			}

			return (string.Empty);
		}

		/// <summary>
		/// Swaps accented letters between their normal form and the substitute characters used by
		/// another code page. ToIsocode=true maps substitutes back to the accented letters.
		/// Characters not listed pass through unchanged.
		/// </summary>
		public static string FixPageCode(string sString, bool ToIsocode)
		{
			if (sString == null || sString.Length <= 0)
				return string.Empty;

			char[]	arrayChars = sString.ToCharArray();
			int		iLen = arrayChars.GetLength(0);
			int		i;

			if (!ToIsocode)
			{
				for (i = 0;i<iLen;i++)
				{
					switch(arrayChars[i])
					{
						case '\xE1'://('á', 'ß')
							arrayChars[i] = '\xDF';break;
						case '\xE9'://('é', 'Ú')
							arrayChars[i] = '\xDA';break;
						case '\xED':
							arrayChars[i] = '\xDD';break;
						case '\xF3':
							arrayChars[i] = '\xBE';break;
						case '\xFA':
							arrayChars[i] = '\xB7';break;
						case '\xE0':
							arrayChars[i] = '\xD3';break;
						case '\xE8':
							arrayChars[i] = '\xDE';break;
						case '\xEC':
							arrayChars[i] = '\xFD';break;
						case '\xF2':
							arrayChars[i] = '\x2017';break;
						case '\xF9':
							arrayChars[i] = '\xA8';break;
						case '\xF6':
							arrayChars[i] = '\xF7';break;
						case '\xFC':
							arrayChars[i] = '\xB3';break;
						case '\xF4':
							arrayChars[i] = '\xB6';break;
						case '\xFB':
							arrayChars[i] = '\xB9';break;
						case '\xC1'://('Á', '┴')
							arrayChars[i] = '\x2534';break;
						case '\xC9'://('É', '╔')
							arrayChars[i] = '\x2554';break;
						case '\xCD'://('Í', '═')
							arrayChars[i] = '\x2550';break;
						case '\xD3'://('Ó', 'Ë')
							arrayChars[i] = '\xCB';break;
						case '\xDA'://('Ú', '┌')
							arrayChars[i] = '\x250C';break;
						case '\xC0':
							arrayChars[i] = '\x2514';break;
						case '\xC8':
							arrayChars[i] = '\x255A';break;
						case '\xCC':
							arrayChars[i] = '\x2560';break;
						case '\xD2':
							arrayChars[i] = '\xCA';break;
						case '\xD9':
							arrayChars[i] = '\x2518';break;
						case '\xD6':
							arrayChars[i] = '\xCD';break;
						case '\xDC':
							arrayChars[i] = '\x2584';break;
						case '\xD4':
							arrayChars[i] = '\xC8';break;
						case '\xF1':
							arrayChars[i] = '\xB1';break;
						case '\xD1':
							arrayChars[i] = '\xD0';break;
						// These cases leave the character unchanged. Some of them are also targets
						// of the mapping above, so the two directions do not round-trip for every
						// character.
						case '\xCA':break; 
						case '\xCB':break; 
						case '\xCE':break; 
						case '\xCF':break; 
						case '\xD0':break; 
						case '\xD5':break; 
						case '\xD7':break; 
						case '\xD8':break; 
						case '\xDB':break; 
						case '\xDD':break; 
						case '\xDE':break;
						case '\xDF':break;
						case '\xE2':break;
						case '\xE3':break;
						case '\xE4':break;
						case '\xE5':break;
						case '\xE6':break;
						case '\xE7':break;
						case '\xEA':break;
						case '\xEB':break;
						case '\xEE':break;
						case '\xEF':break;
						case '\xF0':break;
						case '\xF5':break;
						case '\xF7':break;
						case '\xF8':break;
					}
				}
			}
			else
			{
				for (i = 0;i<iLen;i++)
				{
					// Several substitutes map to the same accented letter here, so this direction
					// accepts more inputs than the opposite direction produces.
					switch((int)arrayChars[i])
					{
						case '\xDF'://('á')
							arrayChars[i] = '\xE1';break;
						case '\xDA':
						case '\x0398'://('é')
							arrayChars[i] = '\xE9';break;
						case '\xDD':
						case '\x03C6'://('í')
							arrayChars[i] = '\xED';break;
						case '\xBE':
						case '\x2264'://('ó')
							arrayChars[i] = '\xF3';break;
						case '\xB7'://('ú')
							arrayChars[i] = '\xFA';break;
						case '\xD3'://('à')
							arrayChars[i] = '\xE0';break;
						case '\xDE'://('è')
							arrayChars[i] = '\xE8';break;
						case '\xFD'://('ì')
							arrayChars[i] = '\xEC';break;
						case '\x2017'://('ò')
							arrayChars[i] = '\xF2';break;
						case '\xA8'://('ù')
							arrayChars[i] = '\xF9';break;
						case '\xF7'://('ö')
							arrayChars[i] = '\xF6';break;
						case '\xB3':
						case '\x207F'://('ü')
							arrayChars[i] = '\xFC';break;
						case '\xB6'://('ô')
							arrayChars[i] = '\xF4';break;
						case '\xB9'://('û')
							arrayChars[i] = '\xFB';break;
						case '\x2534'://('Á')
							arrayChars[i] = '\xC1';break;
						case '\x2554'://('É')
							arrayChars[i] = '\xC9';break;
						case '\x2550'://('Í')
							arrayChars[i] = '\xCD';break;
						case '\xCB'://('Ó')
							arrayChars[i] = '\xD3';break;
						case '\x250C'://('Ú')
							arrayChars[i] = '\xDA';break;
						case '\x2514'://('À')
							arrayChars[i] = '\xC0';break;
						case '\x255A'://('È')
							arrayChars[i] = '\xC8';break;
						case '\x2560'://('Ì')
							arrayChars[i] = '\xCC';break;
						case '\xCA'://('Ò')
							arrayChars[i] = '\xD2';break;
						case '\x2518'://('Ù')
							arrayChars[i] = '\xD9';break;
						case '\xCD'://('Ö')
							arrayChars[i] = '\xD6';break;
						case '\x2584'://('Ü')
							arrayChars[i] = '\xDC';break;
						case '\xC8'://('Ô')
							arrayChars[i] = '\xD4';break;
						case '\xB1'://('ñ')
							arrayChars[i] = '\xF1';break;
						case '\xD0'://('Ñ')
							arrayChars[i] = '\xD1';break;
					}
				}
			}

			return new string(arrayChars);
		}

		/// <summary>
		/// With no direction flag, the string is converted back to the accented form.
		/// </summary>
		public static string FixPageCode(string sString)
		{
			return FixPageCode(sString, true);
		}

		/// <summary>
		/// A null object gives an empty string; anything else is converted through ToString()
		/// first.
		/// </summary>
		public static string FixPageCode(object sString, bool ToIsocode)
		{
			return ((sString != null)?FixPageCode(sString.ToString(), ToIsocode):string.Empty);
		}

		public static string FixPageCode(object sString)
		{
			return ((sString != null)?FixPageCode(sString.ToString(), true):string.Empty);
		}

		/// <summary>
		/// Obtiene un string terminado en un caracter nulo a partir de un Array de bytes.
		/// </summary>
		/// <param name="oSrcArray">Matriz Origen</param>
		/// <param name="iSrcStartIndex">Indice de correspondiente al primer elemento a copiar de la matriz origen</param>
		public static string ToString(byte[] oSrcArray, int iSrcStartIndex)
		{
			// Reads ANSI bytes up to the first zero byte. If no zero byte follows the start index,
			// the read runs past the end of the array.
			GCHandle	pinnedSrcArray = GCHandle.Alloc (oSrcArray, GCHandleType.Pinned);
			IntPtr		intPtrSrc = Marshal.UnsafeAddrOfPinnedArrayElement((Array)pinnedSrcArray.Target,iSrcStartIndex);
			string		sString = Marshal.PtrToStringAnsi(intPtrSrc);

			pinnedSrcArray.Free();

			return sString;
		}

		/// <summary>
		/// Obtiene un string terminado en un caracter nulo a partir de un Array de bytes.
		/// </summary>
		/// <param name="oSrcArray">Matriz Origen</param>
		public static string ToString(byte[] oSrcArray)
		{
			return ToString(oSrcArray, 0);
		}

		/// <summary>
		/// Obtiene un string terminado en un número determinado de caracteres a partir de un Array de bytes.
		/// </summary>
		/// <param name="oSrcArray">Matriz Origen</param>
		/// <param name="iSrcStartIndex">Indice de correspondiente al primer elemento a copiar de la matriz origen</param>
		/// <param name="iSrcCount">Número de caracteres que se copiarán en el string destino</param>
		public static string ToString(byte[] oSrcArray, int iSrcStartIndex, int iSrcCount)
		{
			GCHandle	pinnedSrcArray = GCHandle.Alloc (oSrcArray, GCHandleType.Pinned);
			IntPtr		intPtrSrc = Marshal.UnsafeAddrOfPinnedArrayElement((Array)pinnedSrcArray.Target,iSrcStartIndex);
			// Reads exactly iSrcCount bytes with no zero-byte stop, so the range must lie inside
			// the array.
			string		sString = Marshal.PtrToStringAnsi(intPtrSrc, iSrcCount);

			pinnedSrcArray.Free();

			return sString;
		}

		/// <summary>
		/// Copia el contenido de un string a un Array de bytes.
		/// </summary>
		/// <param name="sSrcString">String Origen</param>
		/// <param name="oDstArray">Matriz Destino</param>
		/// <param name="iDstStartIndex">Indice de correspondiente al primer elemento a sobreescribir de la matriz destino</param>
		/// <param name="iDstCount">Número de caracteres del string origen que se copiarán en matriz destino</param>
		public static void CopyString(string sSrcString, byte[] oDstArray, int iDstStartIndex, int iDstCount)
		{
			int		i;

			// Copies min(iDstCount, string length) characters. The destination must have room from
			// iDstStartIndex onward, and no terminating zero is written.
			for (i = 0;i < ((iDstCount < sSrcString.Length)?iDstCount:sSrcString.Length); i++)
				oDstArray[iDstStartIndex+i]=(byte)sSrcString[i];
		}

		/// <summary>
		/// Copia el contenido de un string a un Array de bytes.
		/// </summary>
		/// <param name="sSrcString">String Origen</param>
		/// <param name="oDstArray">Matriz Destino</param>
		/// <param name="iDstStartIndex">Indice de correspondiente al primer elemento a sobreescribir de la matriz destino</param>
		public static void CopyString(string sSrcString, byte[] oDstArray, int iDstStartIndex)
		{
			CopyString (sSrcString, oDstArray, iDstStartIndex, sSrcString.Length);
		}

		/// <summary>
		/// Never throws on bad text. Null, empty or a lone "-" gives 0. Otherwise the string is
		/// parsed normally, and on failure only digits and '-' before any '.' are kept and parsed
		/// again. Example: "12a3" becomes "123". Text that still does not parse gives 0.
		/// </summary>
		public static int ToInt32(string sVal)
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
				return 0;
			try
			{
				return (Convert.ToInt32(sVal));
			}
			catch
			{
				StringBuilder	sbFilter = new StringBuilder(sVal.Length);

				for (int i=0; i<sVal.Length; i++)
				{
					if (sVal[i]=='.')
						break;
					if (((sVal[i]>='0' && sVal[i]<='9') || sVal[i]=='-'))
					{
						sbFilter.Append (sVal[i]);
					}
				}

				string	sFilter = sbFilter.ToString();
				if (sFilter.Length > 0)
				{
					int	iRet;

					if (int.TryParse(sFilter, out iRet))
						return (iRet);
					else
						return (0);
				}

				return (0);
			}
		}

		/// <summary>
		/// Null and DBNull give 0. Strings go through the lenient parser. Other types use Convert,
		/// which can still throw.
		/// </summary>
		public static int ToInt32(object oVal)
		{
			if (oVal != null && oVal.GetType() != typeof(DBNull))
			{
				if (oVal.GetType() == typeof(decimal))
					return(decimal.ToInt32((decimal)oVal));

				if (oVal.GetType() == typeof(string))
					return (ClassHelper.ToInt32((string)oVal));

				return (Convert.ToInt32(oVal));
			}

			return 0;
		}

		/// <summary>
		/// Lenient parse that accepts both '.' and ',' as separators. When both appear, the one
		/// that comes first is treated as the thousands separator and removed. Example: "1.234,5"
		/// becomes "1234,5".
		/// </summary>
		public static double ToDouble(string sVal)
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
				return 0;

			int		iSeparadorDecimales = -1;
			int		iSeparadorMiles = -1;

			if ((iSeparadorDecimales = sVal.IndexOf('.')) != -1 &&
				(iSeparadorMiles = sVal.IndexOf(',')) != -1)
			{
				if (iSeparadorDecimales < iSeparadorMiles)
					sVal = sVal.Replace(".","");
				else if (iSeparadorDecimales > iSeparadorMiles)
					sVal = sVal.Replace(",","");
			}

			// The remaining separator is rewritten to the current culture's decimal character so
			// Convert parses it as a decimal point.
			if (ClassHelper.ms_chrDefSepDecimal == '.')
				sVal = sVal.Replace(',','.');
			else if (ClassHelper.ms_chrDefSepDecimal == ',')
				sVal = sVal.Replace('.',',');

			try
			{
				return (Convert.ToDouble(sVal));
			}
			catch
			{
				StringBuilder	sbFilter = new StringBuilder(sVal.Length);

				for (int i=0; i<sVal.Length; i++)
				{
					// The fallback keeps digits, signs, separators and exponent letters, then
					// normalises the separator again before TryParse.
					if (((sVal[i]>='0' && sVal[i]<='9') || sVal[i]=='-' || sVal[i]=='+' ||
						sVal[i]=='.' || sVal[i]==',' ||
						sVal[i]=='e' || sVal[i]=='E'))
					{
						sbFilter.Append (sVal[i]);
					}
				}

				string	sFilter = sbFilter.ToString();
				if (sFilter.Length > 0)
				{
					double	dRet;

					if (ms_chrDefSepDecimal == '.')
						sFilter = sFilter.Replace(',','.');
					else if (ms_chrDefSepDecimal == ',')
						sFilter = sFilter.Replace('.',',');

					if (double.TryParse(sFilter, out dRet))
						return (dRet);
					else
						return (0);
				}

				return (0);
			}
		}

		/// <summary>
		/// Null and DBNull give 0. Decimals and strings get special handling; other types use
		/// Convert, which can throw.
		/// </summary>
		public static double ToDouble(object oVal)
		{
			if (oVal != null && oVal.GetType() != typeof(DBNull))
			{
				if (oVal.GetType() == typeof(decimal))
					return(decimal.ToDouble((decimal)oVal));

				if (oVal.GetType() == typeof(string))
					return (ClassHelper.ToDouble((string)oVal));

				return (Convert.ToDouble(oVal));
			}

			return 0;
		}

		public static float ToSingle(string sVal)
		{
			if (sVal == null || sVal.Length == 0 || (sVal.Length == 1 && sVal[0] == '-'))
				return 0;

			int		iSeparadorDecimales = -1;
			int		iSeparadorMiles = -1;

			if ((iSeparadorDecimales = sVal.IndexOf('.')) != -1 &&
				(iSeparadorMiles = sVal.IndexOf(',')) != -1)
			{
				if (iSeparadorDecimales < iSeparadorMiles)
					sVal = sVal.Replace(".","");
				else if (iSeparadorDecimales > iSeparadorMiles)
					sVal = sVal.Replace(",","");
			}

			if (ClassHelper.ms_chrDefSepDecimal == '.')
				sVal = sVal.Replace(',','.');
			if (ClassHelper.ms_chrDefSepDecimal == ',')
				sVal = sVal.Replace('.',',');

			try
			{
				return (Convert.ToSingle(sVal));
			}
			catch
			{
				StringBuilder	sbFilter = new StringBuilder(sVal.Length);

				for (int i=0; i<sVal.Length; i++)
				{
					if (((sVal[i]>='0' && sVal[i]<='9') || sVal[i]=='-' || sVal[i]=='+' ||
						sVal[i]=='.' || sVal[i]==',' ||
						sVal[i]=='e' || sVal[i]=='E'))
					{
						sbFilter.Append (sVal[i]);
					}
				}

				string	sFilter = sbFilter.ToString();
				if (sFilter.Length > 0)
				{
					float	fRet;

					if (ms_chrDefSepDecimal == '.')
						sFilter = sFilter.Replace(',','.');
					else if (ms_chrDefSepDecimal == ',')
						sFilter = sFilter.Replace('.',',');

					if (float.TryParse(sFilter, out fRet))
						return (fRet);
					else
						return (0);
				}

				return (0);
			}
		}

		public static float ToSingle(object oVal)
		{
			if (oVal != null && oVal.GetType() != typeof(DBNull))
			{
				if (oVal.GetType() == typeof(decimal))
					return(decimal.ToSingle((decimal)oVal));

				if (oVal.GetType() == typeof(string))
					return (ClassHelper.ToSingle((string)oVal));

				return (Convert.ToSingle(oVal));
			}

			return 0;
		}

		/// <summary>
		/// Copies either the keys or the values into a list. The order follows the hashtable's
		/// enumeration, not insertion order. A null table gives an empty list.
		/// </summary>
		public static ArrayList ToArrayList(Hashtable oHashtable, bool bConvertKeys)
		{
			if (oHashtable != null)
			{
				object[] arrayData = new object[oHashtable.Count];
				if (bConvertKeys)
					oHashtable.Keys.CopyTo(arrayData, 0);
				else
					oHashtable.Values.CopyTo(arrayData, 0);

				ArrayList aResult = new ArrayList(oHashtable.Count);
				aResult.AddRange(arrayData);

				return (aResult);
			}
			return (new ArrayList());
		}

		/// <summary>
		/// Obtiene si un determinado tipo deriva en algún momento de la clase base que se pasa como argumento
		/// </summary>
		/// <param name="oObjectType">Estructura de datos de un determinado tipo</param>
		/// <param name="oClassType">Estructura de datos de un determinado tipo</param>
		public static bool IsDerivedOfType(Type oObjectType, Type oClassType)
		{	
			// True for the same type as well as for subclasses. Interfaces are not considered
			// here; use IsInterfaceOfType for those.
			if (oObjectType.Equals(oClassType))
				return true;

			return oObjectType.IsSubclassOf(oClassType);
		}

		/// <summary>
		/// Obtiene si un determinado tipo deriva en algún momento de la clase base que se pasa como argumento
		/// </summary>
		/// <param name="oObject">Objeto del tipo a comprobar</param>
		/// <param name="oClassType">Estructura de datos de un determinado tipo</param>
		public static bool IsDerivedOfType(Object oObject, Type oClassType)
		{	
			return IsDerivedOfType (oObject.GetType(), oClassType);
		}

		/// <summary>
		/// Obtiene si un determinado tipo deriva en algún momento de las clases base que se pasan como argumento
		/// </summary>
		/// <param name="oObjectType">Estructura de datos de un determinado tipo</param>
		/// <param name="pClassTypes">Matriz con las estructuras de datos de los tipos</param>
		public static bool IsDerivedOfType(Type oObjectType, Type[] pClassTypes)
		{	
			for (int i=0; i<pClassTypes.GetLength(0); i++)
			{
				if (IsDerivedOfType(oObjectType, pClassTypes[i]))
					return (true);
			}

			return (false);
		}

		/// <summary>
		/// Obtiene si un determinado tipo deriva en algún momento de las clases base que se pasan como argumento
		/// </summary>
		/// <param name="oObject">Objeto del tipo a comprobar</param>
		/// <param name="pClassTypes">Matriz con las estructuras de datos de los tipos</param>
		public static bool IsDerivedOfType(Object oObject, Type[] pClassTypes)
		{	
			return IsDerivedOfType (oObject.GetType(), pClassTypes);
		}

		/// <summary>
		/// Obtiene si un determinado tipo tiene implementado el interfaz de la clase que se pasa como argumento
		/// </summary>
		/// <param name="oObjectType">Estructura de datos de un determinado tipo</param>
		/// <param name="oInterfaceType">Estructura de datos de un determinado tipo</param>
		public static bool IsInterfaceOfType(Type oObjectType, Type oInterfaceType)
		{
			// Compares exact interface types only, including interfaces inherited through base
			// types.
			Type[]	pInterfaceTypes = oObjectType.GetInterfaces();

			for (int i=0; i<pInterfaceTypes.GetLength(0); i++)
			{
				if (pInterfaceTypes[i] == (oInterfaceType))
					return (true);
			}

			return (false);
		}

		/// <summary>
		/// Obtiene si un determinado tipo tiene implementado el interfaz de la clase que se pasa como argumento
		/// </summary>
		/// <param name="oObject">Objeto del tipo a comprobar</param>
		/// <param name="oInterfaceType">Estructura de datos de un determinado tipo</param>
		public static bool IsInterfaceOfType(Object oObject, Type oInterfaceType)
		{	
			return IsInterfaceOfType (oObject.GetType(), oInterfaceType);
		}

		/// <summary>
		/// Obtiene si un determinado tipo tiene implementado alguno de los interfaces de la clase que se pasan como argumento
		/// </summary>
		/// <param name="oObjectType">Estructura de datos de un determinado tipo</param>
		/// <param name="pClassTypes">Matriz con las estructuras de datos de los tipos</param>
		public static bool IsInterfaceOfType(Type oObjectType, Type[] pClassTypes)
		{	
			for (int i=0; i<pClassTypes.GetLength(0); i++)
			{
				if (IsInterfaceOfType(oObjectType, pClassTypes[i]))
					return (true);
			}

			return (false);
		}

		/// <summary>
		/// Obtiene si un determinado tipo tiene implementado alguno de los interfaces de la clase que se pasan como argumento
		/// </summary>
		/// <param name="oObject">Objeto del tipo a comprobar</param>
		/// <param name="pClassTypes">Matriz con las estructuras de datos de los tipos</param>
		public static bool IsInterfaceOfType(Object oObject, Type[] pClassTypes)
		{	
			return IsInterfaceOfType (oObject.GetType(), pClassTypes);
		}

		#endregion

		#region RGB-RGBRef operations

		/// <summary>
		/// Obtiene los valores RGB en la forma de RGBRef de TCDM3
		/// </summary>
		/// <param name="color"> color </param>
		public static int ToRGB(System.Drawing.Color color)
		{
			return (ToRGB(color.R, color.G, color.B));
		}

		/// <summary>
		/// Obtiene los valores de una tripleta RGB en la forma de RGBRef de TCDM3
		/// </summary>
		/// <param name="r"> red component of color </param>
		/// <param name="g"> green component of color </param>
		/// <param name="b"> blue component of color </param>
		public static int ToRGB(byte r, byte g, byte b)
		{
			// Packs colours in the COLORREF layout: red in the low byte, blue in bits 16–23.
			// Example: r=1, g=2, b=3 gives 0x030201.
			return (r | (g << 8) | (b << 16));
		}

		/// <summary>
		/// Obtiene los valores de una tripleta RGB en la forma de RGBRef de TCDM3
		/// </summary>
		/// <param name="r"> red component of color </param>
		/// <param name="g"> green component of color </param>
		/// <param name="b"> blue component of color </param>
		public static int ToRGB(int r, int g, int b)
		{
			// Components are not masked, so values above 255 spill into the neighbouring channel.
			return (r | (g << 8) | (b << 16));
		}

		/// <summary>
		/// Obtiene los valores de una tripleta RGB inversa en la forma de RGBRef de TCDM3
		/// </summary>
		/// <param name="rgb"> color en forma de RGBRef </param>
		public static int ToInverseRGB(int rgb)
		{
			// Inverts each channel: 0x000000 becomes 0xFFFFFF.
			return ToRGB(255 - GetRValue(rgb),255 - GetGValue(rgb),255 - GetBValue(rgb));
		}

		/// <summary>
		/// Obtiene los valores de una tripleta RGB inversa en la forma de RGBRef de TCDM3
		/// </summary>
		/// <param name="color"> color </param>
		public static int ToInverseRGB(System.Drawing.Color color)
		{
			int rgb = ToRGB(color);

			return ToRGB(255 - GetRValue(rgb),255 - GetGValue(rgb),255 - GetBValue(rgb));
		}

		public static byte GetRValue(int rgb)
		{
			return (byte)(rgb);
		}

		public static byte GetGValue(int rgb)
		{
			return ((byte)(rgb >> 8));
		}

		public static byte GetBValue(int rgb)
		{
			return ((byte)(rgb >> 16));
		}

		public static System.Drawing.Color RgbToArgb(int r, int g, int b)
		{
			return System.Drawing.Color.FromArgb(r,g,b);
		}

		public static System.Drawing.Color RgbToArgb(int rgb)
		{
			// Unpacks the low-byte-red layout into a Color; any high byte is ignored and the
			// result is fully opaque.
			return System.Drawing.Color.FromArgb((byte)(rgb),(byte)(rgb >> 8),(byte)(rgb >> 16));
		}

		public static System.Drawing.Color RgbToArgb(int rgb, int alpha)
		{
			// Alpha is also truncated to one byte.
			return System.Drawing.Color.FromArgb((byte)(alpha),(byte)(rgb),(byte)(rgb >> 8),(byte)(rgb >> 16));
		}

		#endregion 
	}
}
