/*
 * Gathers static helpers in ClassHelper for byte and memory copying, array resizing, ANSI string
 * and byte conversion, lenient number parsing, character remapping, type checks and packing colors
 * into 0x00BBGGRR integers, plus cComObject, a late-bound wrapper that creates or wraps an object,
 * calls its members by name and releases it. The memory copies pin managed arrays with GCHandle
 * for the span of one copy and hand the raw addresses to Marshal.Copy or the native MEMCopy. The
 * number parsers share ms_chrDefSepDecimal, set once in the static constructor from the current
 * culture, and rewrite separators to it before parsing. cComObject keeps the instance and its Type
 * together so every InvokeMember call binds against them until Dispose clears both.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using System.Drawing;
using System.Reflection;
using Microsoft.Win32;

namespace System
{
  /// <summary>
  /// ClassHelper 的摘要说明。
  /// </summary>
  internal sealed class ClassHelper
  {
    static private char ms_chrDefSepDecimal;

    //工程语言信息。

    public static CultureInfo EngCultureInfo = new CultureInfo("en-us");

    //初始化工程用信息
    static ClassHelper()
    {
      // Formats 1.1 with the current culture and takes the character between the two ones, so
      // "1.1" yields '.' and "1,1" yields ','.
      float DefDecimal = 1.1f;
      string sDefDecimal = DefDecimal.ToString();
      ms_chrDefSepDecimal = sDefDecimal[1];
    }

    /// <summary>
    /// Native copy routine taking the destination first, unlike the Copy overloads that wrap it,
    /// which take the source first.
    /// </summary>
    [DllImport("TcMgrInteropHelper.dll", EntryPoint = "MEMCopy", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    private static extern void MEMCopy(
      IntPtr    dest,      
      int       destOffset, 
      IntPtr    src,
      int       srcOffset,
      int       memsize);

    //对指定的字节Array赋值
    public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, byte val)
    {
      // Fills iCount bytes from iStartIndex with an exclusive end, so start 2 and count 3 set
      // indexes 2, 3 and 4; a count of zero or less writes nothing.
      int count = iStartIndex + iCount;
      for (int i = iStartIndex; i < count; i++)
      {
        oDstArray[i] = val;
      }
    }

    //对指定的字节Array赋值
    public static void Memset(byte[] oDstArray, int iStartIndex, int iCount, char val)
    {
      // The char is cast to byte, keeping only its low 8 bits.
      ClassHelper.Memset(oDstArray, iStartIndex, iCount, (byte)val);
    }

    //重新分配连续内存
    public static object Realloc(int[] oSrcArray, int iNewCount)
    {
      // A null source counts as length 0. Equal sizes return the same instance, not a copy;
      // otherwise a new zero-filled array keeps the leading min(old, new) elements, so growing
      // pads zeros at the end and shrinking drops the tail. The result is typed object, so callers
      // cast it back to int[].
      int iOldCount = (oSrcArray != null ? oSrcArray.GetLength(0) : 0);
      if (iOldCount == iNewCount) return oSrcArray;

      int[] result = new int[iNewCount];
      if (oSrcArray != null)
      {
        Array.Copy(oSrcArray, 0, result, 0, Math.Min(iNewCount, iOldCount));
      }

      return result;
    }

    //重新分配连续内存
    public static object Realloc(byte[] oSrcArray, int iNewCount)
    {
      // Same rule as the int[] overload: the same instance on equal size, otherwise a zero-filled
      // array with the leading bytes kept.
      int iOldCount = (oSrcArray != null ? oSrcArray.GetLength(0) : 0);
      if (iOldCount == iNewCount) return oSrcArray;

      byte[] result = new byte[iNewCount];
      if (oSrcArray != null)
      {
        Array.Copy(oSrcArray, 0, result, 0, (iNewCount < iOldCount ? iNewCount : iOldCount));
      }

      return result;
    }

    //重新分配连续内存
    public static object Realloc(byte[] oSrcArray, int iNewCount, bool bToEnd)
    {
      int iOldCount = (oSrcArray != null ? oSrcArray.GetLength(0) : 0);
      if (iOldCount == iNewCount) return oSrcArray;

      byte[] result = new byte[iNewCount];
      // With bToEnd the data stays aligned to the end of the array rather than the start.
      if ((oSrcArray != null) && (bToEnd != false))
      {
        // Shrinking 5 bytes to 3 copies from source index 2 to destination 0, keeping the last
        // three; growing 3 to 5 copies from source 0 to destination 2, so two zero bytes lead. The
        // count is min(old, new) in both cases.
        Array.Copy(oSrcArray, Math.Max(iOldCount - iNewCount, 0), result, Math.Max(iNewCount - iOldCount, 0), Math.Min(iNewCount, iOldCount));
      }
      else if (oSrcArray != null)
      {
        // Without bToEnd this matches the two-argument overload.
        Array.Copy(oSrcArray, 0, result, 0, Math.Min(iNewCount, iOldCount));
      }

      return result;
    }

    //类似C的memcopy
    public static void Copy(
      Byte[]  pSrcArray,  //源Byte数组
      int     iSrcStartIndex, //起始Index
      Array   oDstArray,  //目的Array
      int     iDstStartIndex, //起始Index
      int     iMemSize    //拷贝大小
      )
    {
      // Pinning stops the collector from moving the array while its raw address is in use; the
      // handle is freed right after the copy. iDstStartIndex is an element index while iMemSize
      // counts bytes, so an int[] destination at index 2 starts 8 bytes in.
      GCHandle   handle = GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
      IntPtr     dstMemPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)handle.Target, iDstStartIndex);

      Marshal.Copy(
        pSrcArray, iSrcStartIndex,
        dstMemPtr, iMemSize);

      handle.Free();
    }

    //类似C的memcopy
    public static void Copy(
      IntPtr  oSrcMemory, //指针指向的源
      int     iSrcOffset, //指针偏移
      IntPtr  oDstMemory, //指针指向的目标
      int     iDstOffset, //指针偏移
      int     iMemSize    //拷贝大小
      )
    {
      // The offsets are byte offsets that the native routine adds to each pointer.
      MEMCopy(oDstMemory, iDstOffset, oSrcMemory, iSrcOffset, iMemSize);
    }

    //类似C的memcopy
    public static void Copy(
      IntPtr  oSrcMemory, //指针指向的源
      int     iSrcOffset, //指针偏移
      Array   oDstArray,  //目的Array
      int     iDstStartIndex, //起始Index
      int     iMemSize    //拷贝大小
      )
    {
      // The element address already carries iDstStartIndex, so the native copy gets a destination
      // offset of 0.
      GCHandle   handle = GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
      IntPtr     dstPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)handle.Target, iDstStartIndex);
      Copy(oSrcMemory, iSrcOffset, dstPtr, 0, iMemSize);
      handle.Free();
    }

    //类似C的memcopy
    public static void Copy(
      Array   oSrcArray,  //源Array
      int     iSrcStartIndex, //起始Index
      Array   oDstArray,  //目的Array
      int     iDstStartIndex, //起始Index
      int     iMemSize    //拷贝大小
      )
    {
      // Both arrays are pinned, so their element types may differ: 16 bytes from an int[4] fill a
      // byte[16]. Start indexes are element indexes of their own arrays and iMemSize is in bytes.
      GCHandle   srcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
      IntPtr     srcPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)srcHandle.Target, iSrcStartIndex);

      GCHandle   dstHandle = GCHandle.Alloc(oDstArray, GCHandleType.Pinned);
      IntPtr     dstPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)dstHandle.Target, iDstStartIndex);

      Copy(srcPtr, 0, dstPtr, 0, iMemSize);

      srcHandle.Free();
      dstHandle.Free();
    }

    //转换byte Array
    public static Byte[] ToBytes(String sSrcString)
    {
      // One byte per char; CopyString keeps only the low 8 bits of each char, so characters above
      // 255 lose their high byte.
      Byte[] Globalbytes = new Byte[sSrcString.Length];
      ClassHelper.CopyString(sSrcString, Globalbytes, 0, sSrcString.Length);
      return Globalbytes;
    }

    //转换byte Array
    public static Byte[] ToBytes(
      Array   oSrcArray,  //源Array
      int     iSrcStartIndex, //起始Index
      int     iMemSize    //拷贝大小
      )
    {
      // Copies iMemSize raw bytes starting at element iSrcStartIndex of the source array.
      Byte[]   Globalbytes = new Byte[iMemSize];

      GCHandle   srcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
      IntPtr     srcPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)srcHandle.Target, iSrcStartIndex);

      Marshal.Copy(srcPtr, Globalbytes, 0, iMemSize);

      srcHandle.Free();

      return Globalbytes;
    }

    //转换byte Array
    public static Byte[] ToBytes(
      Array   oSrcArray,  //源Array
      int     iSrcStartIndex //起始Index
      )
    {
      if ((oSrcArray != null) && (oSrcArray.GetLength(0) > 0))
      {
        // The size is the element count from the start index to the end times the in-memory size
        // of the first element's type, so an int[4] from index 0 gives 16 bytes.
        Type oElemType = oSrcArray.GetValue(0).GetType();
        // Char and bool are special-cased because Marshal.SizeOf reports their marshaled sizes (1
        // and 4) instead of their in-memory sizes (2 and 1).
        int iElemSize = (oElemType == typeof(Char)) ? sizeof(char) : ((oElemType == typeof(Boolean)) ? sizeof(bool) : Marshal.SizeOf(oElemType));
        int iMemSize = (oSrcArray.GetLength(0) - iSrcStartIndex) * iElemSize;

        return ToBytes(oSrcArray, iSrcStartIndex, iMemSize);
      }
      // A null or empty array yields an empty byte array.
      return new byte[0];
    }

    //判断是否是简单的类型
    private static bool HasPrimitiveTypes(Array oSrcArray)
    {
      // Decides by the runtime type of element 0 only; a null or empty array gives false.
      if ((oSrcArray != null) && (oSrcArray.GetLength(0) > 0))
      {
        Type oType = oSrcArray.GetValue(0).GetType();
        if ((oType == typeof(Boolean)) ||
          (oType == typeof(Byte)) ||
          (oType == typeof(Char)) ||
          (oType == typeof(Int16)) ||
          (oType == typeof(Int32)) ||
          (oType == typeof(Int64)) ||
          (oType == typeof(float)) ||
          (oType == typeof(double))
          )
        {
          return true;
        }
      }

      return false;
    }

    //分割字符串
    public static String SplitComplexItems(String sString, String sKey)
    {
      // Parses "key=value" pairs joined by ';'. For "a=1;B=2" and key "b" the result is "2", since
      // keys compare case-insensitively. The first match wins, and no match gives String.Empty.
      String[] arrayValue = sString.Split(new char[] { ';' });
      for (int i = 0, iLength = arrayValue.GetLength(0); i < iLength; i++)
      {
        String[] arrayKeyValue = arrayValue[i].Split(new char[] { '=' });
        // An item with no '=' or more than one, such as "k=a=b", splits into other than two parts
        // and is skipped. Keys are not trimmed, so " b=2" does not match "b".
        if ((arrayKeyValue.GetLength(0) == 2) &&
          (String.Compare(arrayKeyValue[0], sKey, true) == 0))
        {
          return arrayKeyValue[1];
        }
      }
      return String.Empty;
    }

    //字节集编码转换
    public static String FixPageCode(String sString, bool ToIsocode)
    {
      // Null or empty input returns String.Empty in both directions.
      if ((sString == null) || (sString.Length <= 0))
      {
        return String.Empty;
      }
      Char[] chrString = sString.ToCharArray();
      int iStrLength = chrString.GetLength(0);
      int i;

      // With ToIsocode false, each character listed below with a target is replaced by it; the
      // first group has no target and stays as it is, as does any character not listed.
      if (ToIsocode == false)
      {
        // The continue inside the switch moves on to the next character of this for loop.
        for (i = 0; i < iStrLength; i++)
        {
          switch (chrString[i])
          {
            //不需要处理的符号。
            case 'Ê':
              continue;
            case 'Ë':
              continue;
            case 'Î':
              continue;
            case 'Ï':
              continue;
            case 'Ð':
              continue;
            case 'Õ':
              continue;
            case '×':
              continue;
            case 'Ø':
              continue;
            case 'Û':
              continue;
            case 'Ý':
              continue;
            case 'Þ':
              continue;
            case 'ß':
              continue;
            case 'â':
              continue;
            case 'ã':
              continue;
            case 'ä':
              continue;
            case 'å':
              continue;
            case 'æ':
              continue;
            case 'ç':
              continue;
            case 'ê':
              continue;
            case 'ë':
              continue;
            case 'î':
              continue;
            case 'ï':
              continue;
            case 'ð':
              continue;
            case 'õ':
              continue;
            case '÷':
              continue;
            case 'ø':
              continue;
            case 'á':
              chrString[i] = 'ß';
              continue;
            case 'é':
              chrString[i] = 'Ú';
              continue;
            case 'í':
              chrString[i] = 'Ý';
              continue;
            case 'ó':
              chrString[i] = '¾';
              continue;
            case 'ú':
              chrString[i] = '·';
              continue;
            case 'à':
              chrString[i] = 'Ó';
              continue;
            case 'è':
              chrString[i] = 'Þ';
              continue;
            case 'ì':
              chrString[i] = 'ý';
              continue;
            case 'ò':
              chrString[i] = '‗';
              continue;
            case 'ù':
              chrString[i] = '¨';
              continue;
            case 'ö':
              chrString[i] = '÷';
              continue;
            case 'ü':
              chrString[i] = '³';
              continue;
            case 'ô':
              chrString[i] = '¶';
              continue;
            case 'û':
              chrString[i] = '¹';
              continue;
            case 'Á':
              chrString[i] = '┴';
              continue;
            case 'É':
              chrString[i] = '╔';
              continue;
            case 'Í':
              chrString[i] = '═';
              continue;
            case 'Ó':
              chrString[i] = 'Ë';
              continue;
            case 'Ú':
              chrString[i] = '┌';
              continue;
            case 'À':
              chrString[i] = '└';
              continue;
            case 'È':
              chrString[i] = '╚';
              continue;
            case 'Ì':
              chrString[i] = '╠';
              continue;
            case 'Ò':
              chrString[i] = 'Ê';
              continue;
            case 'Ù':
              chrString[i] = '┘';
              continue;
            case 'Ö':
              chrString[i] = 'Í';
              continue;
            case 'Ü':
              chrString[i] = '▄';
              continue;
            case 'Ô':
              chrString[i] = 'È';
              continue;
            case 'ñ':
              chrString[i] = '±';
              continue;
            case 'Ñ':
              chrString[i] = 'Ð';
              continue;
          }
        }
      }
      else
      {
        // With ToIsocode true the switch works on the numeric code: 223 becomes 'á', the character
        // the false branch turns into 'ß'. Several codes can share a target, such as 218 and 920
        // both giving 'é'.
        for (i = 0; i < iStrLength; i++)
        {
          switch ((int)chrString[i])
          {
            case 223:
              chrString[i] = 'á';
              continue;
            case 218:
              chrString[i] = 'é';
              continue;
            case 920:
              chrString[i] = 'é';    // dbcs - v
              continue;
            case 221:
              chrString[i] = 'í';
              continue;
            case 966:
              chrString[i] = 'í';    // dbcs - variant o
              continue;
            case 190:
              chrString[i] = 'ó';
              continue;
            case 8804:
              chrString[i] = 'ó';    // dbcs - gt or el
              continue;
            case 183:
              chrString[i] = 'ú';
              continue;
            case 211:
              chrString[i] = 'à';
              continue;
            case 222:
              chrString[i] = 'è';
              continue;
            case 253:
              chrString[i] = 'ì';
              continue;
            case 8215:
              chrString[i] = 'ò';
              continue;
            case 168:
              chrString[i] = 'ù';
              continue;
            case 247:
              chrString[i] = 'ö';
              continue;
            case 179:
              chrString[i] = 'ü';
              continue;
            case 8319:
              chrString[i] = 'ü';    // dbcs - n super
              continue;
            case 182:
              chrString[i] = 'ô';
              continue;
            case 185:
              chrString[i] = 'û';
              continue;
            case 9524:
              chrString[i] = 'Á';
              continue;
            case 9556:
              chrString[i] = 'É';
              continue;
            case 9552:
              chrString[i] = 'Í';
              continue;
            case 203:
              chrString[i] = 'Ó';
              continue;
            case 9484:
              chrString[i] = 'Ú';
              continue;
            case 9492:
              chrString[i] = 'À';
              continue;
            case 9562:
              chrString[i] = 'È';
              continue;
            case 9568:
              chrString[i] = 'Ì';
              continue;
            case 202:
              chrString[i] = 'Ò';
              continue;
            case 9496:
              chrString[i] = 'Ù';
              continue;
            case 205:
              chrString[i] = 'Ö';
              continue;
            case 9604:
              chrString[i] = 'Ü';
              continue;
            case 200:
              chrString[i] = 'Ô';
              continue;
            case 177:
              chrString[i] = 'ñ';
              continue;
            case 208:
              chrString[i] = 'Ñ';
              continue;
          }
        }
      }

      // The string is rebuilt from the edited char array, so its length never changes.
      return new String(chrString);
    }

    //字节集编码转换
    public static String FixPageCode(String sString)
    {
      // The one-argument overloads default to ToIsocode true.
      return FixPageCode(sString, true);
    }

    //字节集编码转换
    public static String FixPageCode(Object sString, bool ToIsocode)
    {
      if (sString == null)
      {
        return String.Empty;
      }
      // Non-string objects are converted with ToString() before remapping.
      return FixPageCode(sString.ToString(), ToIsocode);
    }

    //字节集编码转换
    public static String FixPageCode(Object sString)
    {
      if (sString == null)
      {
        return String.Empty;
      }
      return FixPageCode(sString.ToString(), true);
    }

    // map unmanaged memory to string
    public static String ToString(
      Byte[]  oSrcArray,  //源Array
      int     iSrcStartIndex  //起始Index
      )
    {
      GCHandle  srcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
      IntPtr    srcPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)srcHandle.Target, iSrcStartIndex);
      // PtrToStringAnsi reads until the first zero byte using the system ANSI code page, so the
      // text must end with a zero byte inside the array.
      String    sString = Marshal.PtrToStringAnsi(srcPtr);
      srcHandle.Free();
      return sString;
    }

    // map unmanaged memory to string
    public static String ToString(
      Byte[]  oSrcArray //源Array
      )
    {
      return ClassHelper.ToString(oSrcArray, 0);
    }

    // map unmanaged memory to string
    public static String ToString(
      Byte[]  oSrcArray,  //源Array
      int     iSrcStartIndex, //起始Index
      int     iSrcCount //转出数量
      )
    {
      GCHandle  srcHandle = GCHandle.Alloc(oSrcArray, GCHandleType.Pinned);
      IntPtr    srcPtr = Marshal.UnsafeAddrOfPinnedArrayElement((Array)srcHandle.Target, iSrcStartIndex);
      // Reads exactly iSrcCount bytes, so no terminator is needed.
      String    sString = Marshal.PtrToStringAnsi(srcPtr, iSrcCount);
      srcHandle.Free();
      return sString;
    }

    //拷贝字符串
    public static void CopyString(
      String  sSrcString, //源
      Byte[]  oDstArray,  //目的Array
      int     iDstStartIndex, //起始Index
      int     iDstCount //转出数量
      )
    {
      int i = 0;
      // Copies min(iDstCount, string length) characters: "hello" with count 3 writes 'h', 'e',
      // 'l'. Bytes after them keep their old values and no zero terminator is written.
      for (int iStringLength = (iDstCount < sSrcString.Length ? iDstCount : sSrcString.Length); i < iStringLength; i++)
      {
        oDstArray[iDstStartIndex + i] = (byte)sSrcString[i];
      }
    }

    //拷贝字符串
    public static void CopyString(
      String  sSrcString, //源
      Byte[]  oDstArray,  //目的Array
      int     iDstStartIndex //起始Index
      )
    {
      ClassHelper.CopyString(sSrcString, oDstArray, iDstStartIndex, sSrcString.Length);
    }

    //--------------------------------------------------------------------
    public static int ToInt32(String sVal)
    {
      // Null, empty and a lone '-' return 0 before any parse.
      if ((sVal == null) || (sVal.Length == 0) || ((sVal.Length == 1) && (sVal[0] == '-')))
      {
        return 0;
      }

      try
      {
        // Convert.ToInt32 parses with the current culture; any failure falls through to the
        // lenient pass below.
        return Convert.ToInt32(sVal);
      }
      catch
      {
        // Keeps digits and '-' up to the first '.', dropping everything else: "12.7" gives 12
        // (truncated, not rounded) and "1 234" gives 1234. If what remains still fails TryParse,
        // as "5-3" or a value beyond int range does, the result is 0.
        StringBuilder sb = new StringBuilder(sVal.Length);
        for (int i = 0, iLen = sVal.Length; i < iLen; i++)
        {
          if (sVal[i] == '.')
            break;
          if (((sVal[i] >= '0') && (sVal[i] <= '9')) || (sVal[i] == '-'))
          {
            sb.Append(sVal[i]);
          }
        }

        string sResult = sb.ToString();
        if (sResult.Length > 0)
        {
          int iValue;
          return int.TryParse(sResult, out iValue) ? iValue : 0;
        }
        else
        {
          return 0;
        }
      }
    }

    //--------------------------------------------------------------------
    public static int ToInt32(Object oVal)
    {
      // Null and DBNull both map to 0.
      if (oVal == null || (oVal.GetType() == typeof(DBNull)))
      {
        return 0;
      }

      // A decimal truncates toward zero (2.7m gives 2), whereas Convert.ToInt32 on a double at the
      // last line rounds to nearest with ties to even (2.7 gives 3, 2.5 gives 2).
      if (oVal.GetType() == typeof(decimal))
      {
        return decimal.ToInt32((decimal)oVal);
      }

      if (oVal.GetType() == typeof(String))
      {
        // Strings take the lenient string overload instead of Convert.
        return ClassHelper.ToInt32((String)oVal);
      }

      return Convert.ToInt32(oVal);
    }

    //--------------------------------------------------------------------
    public static double ToDouble(String sVal)
    {
      if ((sVal == null) || (sVal.Length == 0) || ((sVal.Length == 1) && (sVal[0] == '-')))
      {
        return 0;
      }

      //不同的表示方式
      int iDotPos = -1;
      int iCommaPos = -1;
      // When both '.' and ',' appear, whichever comes first is taken as a thousands separator and
      // removed: "1.234,5" loses the dot and "1,234.5" loses the comma, and both end up as 1234.5
      // after the next step.
      if ((iDotPos = sVal.IndexOf('.')) != -1)
      {
        if ((iCommaPos = sVal.IndexOf(',')) != -1)
        {
          if (iDotPos < iCommaPos)
          {
            sVal = sVal.Replace(".", "");
          }
          else if (iDotPos > iCommaPos)
          {
            sVal = sVal.Replace(",", "");
          }
        }
      }

      //将所有分隔符统一匹配
      if (ms_chrDefSepDecimal == '.')
      {
        // The remaining separator is swapped to the culture's decimal separator, so on a '.'
        // culture "1234,5" becomes "1234.5". A string with only a comma, such as "1,234", likewise
        // becomes "1.234" and parses as 1.234.
        sVal = sVal.Replace(',', '.');
      }
      else if (ms_chrDefSepDecimal == ',')
      {
        sVal = sVal.Replace('.', ',');
      }

      //强制转换
      try
      {
        // If the rewritten string still fails, the catch keeps only digits, signs, separators and
        // e/E, repeats the separator swap and tries once more, giving 0 if that fails too: "12.5
        // kg" becomes "12.5".
        return Convert.ToDouble(sVal);
      }
      catch
      {
        //先提取出需要的数字
        StringBuilder sb = new StringBuilder(sVal.Length);
        for (int i = 0, iLen = sVal.Length; i < iLen; i++)
        {
          if (((sVal[i] >= '0') && (sVal[i] <= '9')) ||
            (sVal[i] == '-') || (sVal[i] == '+') ||
            (sVal[i] == '.') || (sVal[i] == ',') ||
            (sVal[i] == 'e') || (sVal[i] == 'E'))
          {
            sb.Append(sVal[i]);
          }
        }

        string sResult = sb.ToString();
        if (sResult.Length > 0)
        {
          if (ms_chrDefSepDecimal == '.')
          {
            sResult = sResult.Replace(',', '.');
          }
          else if (ms_chrDefSepDecimal == ',')
          {
            sResult = sResult.Replace('.', ',');
          }
          double fValue;
          return double.TryParse(sResult, out fValue) ? fValue : 0;
        }
        else
        {
          return 0;
        }
      }
    }

    //--------------------------------------------------------------------
    public static double ToDouble(Object oVal)
    {
      // Null and DBNull give 0, a decimal converts directly, a string goes through the lenient
      // parser and any other value through Convert.
      if (oVal == null || (oVal.GetType() == typeof(DBNull)))
      {
        return 0;
      }

      if (oVal.GetType() == typeof(decimal))
      {
        return decimal.ToDouble((decimal)oVal);
      }

      if (oVal.GetType() == typeof(String))
      {
        return ClassHelper.ToDouble((String)oVal);
      }

      return Convert.ToDouble(oVal);
    }

    //--------------------------------------------------------------------
    public static float ToSingle(String sVal)
    {
      if ((sVal == null) || (sVal.Length == 0) || ((sVal.Length == 1) && (sVal[0] == '-')))
      {
        return 0;
      }

      //不同的表示方式
      int iDotPos = -1;
      int iCommaPos = -1;
      if ((iDotPos = sVal.IndexOf('.')) != -1)
      {
        if ((iCommaPos = sVal.IndexOf(',')) != -1)
        {
          if (iDotPos < iCommaPos)
          {
            sVal = sVal.Replace(".", "");
          }
          else if (iDotPos > iCommaPos)
          {
            sVal = sVal.Replace(",", "");
          }
        }
      }

      //将所有分隔符统一匹配
      if (ms_chrDefSepDecimal == '.')
      {
        sVal = sVal.Replace(',', '.');
      }
      else if (ms_chrDefSepDecimal == ',')
      {
        sVal = sVal.Replace('.', ',');
      }

      //强制转换
      try
      {
        return Convert.ToSingle(sVal);
      }
      catch
      {
        //先提取出需要的数字
        StringBuilder sb = new StringBuilder(sVal.Length);
        for (int i = 0, iLen = sVal.Length; i < iLen; i++)
        {
          if (((sVal[i] >= '0') && (sVal[i] <= '9')) ||
            (sVal[i] == '-') || (sVal[i] == '+') ||
            (sVal[i] == '.') || (sVal[i] == ',') ||
            (sVal[i] == 'e') || (sVal[i] == 'E'))
          {
            sb.Append(sVal[i]);
          }
        }

        string sResult = sb.ToString();
        if (sResult.Length > 0)
        {
          if (ms_chrDefSepDecimal == '.')
          {
            sResult = sResult.Replace(',', '.');
          }
          else if (ms_chrDefSepDecimal == ',')
          {
            sResult = sResult.Replace('.', ',');
          }
          float fValue;
          return float.TryParse(sResult, out fValue) ? fValue : 0;
        }
        else
        {
          return 0;
        }
      }
    }

    //--------------------------------------------------------------------
    public static float ToSingle(Object oVal)
    {
      if (oVal == null || (oVal.GetType() == typeof(DBNull)))
      {
        return 0;
      }

      if (oVal.GetType() == typeof(decimal))
      {
        return decimal.ToSingle((decimal)oVal);
      }

      if (oVal.GetType() == typeof(String))
      {
        return ClassHelper.ToSingle((String)oVal);
      }

      return Convert.ToSingle(oVal);
    }

    //转换HashTable为ArrayList
    public static ArrayList ToArrayList(
      Hashtable oHashtable, //HashTable
      bool bConvertKeys //Convert Keys or Values
      )
    {
      // A null table yields an empty list rather than null.
      if (oHashtable == null)
      {
        return new ArrayList();
      }

      //Value数组
      Object[] oConvertedArray = new Object[oHashtable.Count];
      // The array is a snapshot, so later changes to the table do not reach the list; element
      // order is the table's enumeration order, not insertion order.
      if (bConvertKeys)
      {
        oHashtable.Keys.CopyTo(oConvertedArray, 0);
      }
      else
      {
        oHashtable.Values.CopyTo(oConvertedArray, 0);
      }

      //ArrayList
      ArrayList oConvertedList = new ArrayList(oHashtable.Count);
      oConvertedList.AddRange(oConvertedArray);

      return oConvertedList;
    }

    //判断对象是否是指定类型的派生类
    public static bool IsDerivedOfType(
      Type oObjectType, //被测物体
      Type oClassType //指定类型
      )
    {
      // A type counts as derived from itself. IsSubclassOf is false for interfaces, so an
      // interface passed as oClassType matches only itself.
      if (oObjectType.Equals(oClassType))
        return true;

      return oObjectType.IsSubclassOf(oClassType);
    }

    //判断对象是否是指定类型的派生类
    public static bool IsDerivedOfType(
      Object oObject, //被测物体
      Type oClassType //指定类型
      )
    {
      // Uses the runtime type of oObject, which must not be null.
      return IsDerivedOfType(oObject.GetType(), oClassType);
    }

    //判断对象是否是指定类型的派生类
    public static bool IsDerivedOfType(
      Type    oObjectType, //被测物体
      params Type[]  pClassTypes //指定类型数组
      )
    {
      // Returns true on the first type that matches; an empty list gives false.
      for (int i = 0, iLength = pClassTypes.GetLength(0); i < iLength; i++)
      {
        if (IsDerivedOfType(oObjectType, pClassTypes[i]))
        {
          return true;
        }
      }

      return false;
    }

    //判断对象是否是指定类型的派生类
    public static bool IsDerivedOfType(
      Object    oObject, //被测物体
      params Type[]    pClassTypes //指定类型数组
      )
    {
      return ClassHelper.IsDerivedOfType(oObject.GetType(), pClassTypes);
    }

    //判断对象是否是接口类型一致
    public static bool IsInterfaceOfType(
      Type oObjectType,//被测物体
      Type oInterfaceType //指定类型
      )
    {
      // GetInterfaces lists every interface the type implements, including those from base types
      // and inherited interfaces; the match is by exact Type equality.
      Type[] pTypes = oObjectType.GetInterfaces();
      for (int i = 0, iLength = pTypes.GetLength(0); i < iLength; i++)
      {
        if (pTypes[i] == oInterfaceType)
        {
          return true;
        }
      }

      return false;
    }

    //判断对象是否是接口类型一致
    public static bool IsInterfaceOfType(
      Object oObject, //被测物体
      Type oInterfaceType //指定类型
      )
    {
      return ClassHelper.IsInterfaceOfType(oObject.GetType(), oInterfaceType);
    }

    //判断对象是否实现指定接口之一
    public static bool IsInterfaceOfType(
      Type    oObjectType, //被测物体
      Type[]  pClassTypes //指定类型数组
      )
    {
      // True if any listed interface is implemented; an empty array gives false.
      for (int i = 0, iLength = pClassTypes.GetLength(0); i < iLength; i++)
      {
        if (IsInterfaceOfType(oObjectType, pClassTypes[i]))
        {
          return true;
        }
      }

      return false;
    }

    //判断对象是否实现指定接口之一
    public static bool IsInterfaceOfType(
      Object oObject, //被测物体
      Type[] pClassTypes //指定类型数组
      )
    {
      return ClassHelper.IsInterfaceOfType(oObject.GetType(), pClassTypes);
    }

    //重新编码
    public static int ToRGB(Color color)
    {
      return ToRGB(color.R, color.G, color.B);
    }

    //重新编码
    public static int ToRGB(
      byte r,
      byte g,
      byte b)
    {
      // Packs red into the low byte, green into the next and blue into the third, leaving the top
      // byte 0: R 0x12, G 0x34, B 0x56 give 0x563412.
      return (r | (g << 8) | (b << 16));
    }

    //重新编码
    public static int ToRGB(
      int r,
      int g,
      int b)
    {
      // There is no masking here, so an out-of-range value spills into the neighbouring channel: r
      // = 256 sets the lowest green bit.
      return (r | (g << 8) | (b << 16));
    }

    //重新编码为相反的色
    public static int ToInverseRGB(
      int rgb)
    {
      // Each channel becomes 255 minus itself: 0x563412 gives R 0xED, G 0xCB, B 0xA9, packed as
      // 0xA9CBED.
      return ToRGB(
        255 - ClassHelper.GetRValue(rgb),
        255 - ClassHelper.GetGValue(rgb),
        255 - ClassHelper.GetBValue(rgb));
    }

    //重新编码为相反的色
    public static int ToInverseRGB(
      Color color)
    {
      // Packing drops alpha, so the result carries none.
      int rgb = ClassHelper.ToRGB(color);
      return ToRGB(
        255 - ClassHelper.GetRValue(rgb),
        255 - ClassHelper.GetGValue(rgb),
        255 - ClassHelper.GetBValue(rgb));
    }

    //变成更深色彩
    public static Color ToShadowRGB(Color color, byte byteShadow)
    {
      // Each channel is lowered by byteShadow and clamped at 0, while alpha is kept: (100, 20, 40)
      // with 30 gives (70, 0, 10).
      int r = color.R;
      r -= byteShadow;
      if (r < 0)
      {
        r = 0;
      }
      int g = color.G;
      g -= byteShadow;
      if (g < 0)
      {
        g = 0;
      }
      int b = color.B;
      b -= byteShadow;
      if (b < 0)
      {
        b = 0;
      }
      return Color.FromArgb(color.A, r, g, b);
    }

    //变成更深色彩
    public static Color ToShadowRGB(Color color)
    {
      // Default darkening step of 30 per channel.
      return ToShadowRGB(color, 30);
    }

    public static string ToHexadecimalRGB(Color color)
    {
      byte r = color.R;
      byte g = color.G;
      byte b = color.B;
      byte a = color.A;
      // Byte order is alpha, blue, green, red: A 255, R 0x12, G 0x34, B 0x56 give "FF563412", the
      // ToRGB layout with alpha on top.
      return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", a, b, g, r);
    }

    //取得红色分量
    public static byte GetRValue(int rgb)
    {
      // The byte cast keeps the low 8 bits, where ToRGB puts red.
      return (byte)rgb;
    }

    //取得绿色分量
    public static byte GetGValue(int rgb)
    {
      // The ushort cast keeps the low 16 bits before the shift, so only the green byte is left.
      return (byte)(((ushort)(rgb)) >> 8);
    }

    //取得蓝色分量
    public static byte GetBValue(int rgb)
    {
      // After the shift, the byte cast drops the top byte above blue.
      return (byte)((rgb) >> 16);
    }

    public static Color RgbToArgb(int r, int g, int b)
    {
      // Alpha is 255; Color.FromArgb throws ArgumentException for a component outside 0 to 255.
      return Color.FromArgb(r, g, b);
    }

    public static Color RgbToArgb(int rgb)
    {
      // Unpacks the ToRGB layout as GetRValue, GetGValue and GetBValue do; the byte casts keep
      // each component in range, and alpha is 255.
      return Color.FromArgb((byte)rgb, (byte)(((ushort)(rgb)) >> 8), (byte)((rgb) >> 16));
    }

    public static Color RgbToArgb(int rgb, int alpha)
    {
      // Alpha is also cast to byte, so 256 becomes 0.
      return Color.FromArgb((byte)alpha, (byte)rgb, (byte)(((ushort)(rgb)) >> 8), (byte)((rgb) >> 16));
    }
  }

  //定义COM组件类，方便类调用Com组件
  internal class cComObject : IDisposable
  {

    //原型
    protected Type m_oComType;
    /// <summary>
    /// Both fields are set together at construction and stay set until Dispose nulls them;
    /// InvokeMember after Dispose has no Type to call through.
    /// </summary>
    protected Object m_oComObject;

    //构造函数
    internal cComObject(String sProgID)
    {
      // CreateObject starts the registered COM server, or under Mono a loaded class marked with
      // that [ProgId]; an unknown ProgID throws.
      m_oComObject = Microsoft.VisualBasic.Interaction.CreateObject(sProgID, string.Empty);
      // The Type comes from the created instance, so later late-bound calls dispatch through it.
      m_oComType = m_oComObject.GetType();
    }

    //构造函数
    internal cComObject(Type oComType)
    {
      m_oComType = oComType;
      // Requires oComType to have a public parameterless constructor.
      m_oComObject = Activator.CreateInstance(m_oComType);
    }

    //构造函数
    internal cComObject(Object oComObject)
    {
      m_oComType = oComObject.GetType();
      // The wrapper takes over release of the given object: Dispose releases its COM reference
      // even though the caller created it.
      m_oComObject = oComObject;
    }

    //析构函数
    ~cComObject()
    {
      // The finalizer also runs Dispose, so an object never disposed explicitly is released when
      // the wrapper is finalized.
      this.Dispose();
    }

    #region IDisposable 实现

    public void Dispose()
    {
      // Dispose can run more than once; the null check makes later calls do nothing.
      m_oComType = null;

      //释放自己
      if (m_oComObject != null)
      {
        // ReleaseComObject accepts only a COM object; a managed stand-in is just dropped.
        if (System.Runtime.InteropServices.Marshal.IsComObject(m_oComObject))
          System.Runtime.InteropServices.Marshal.ReleaseComObject(m_oComObject);
        m_oComObject = null;
      }
    }

    #endregion

    //调用Com组件成员
    public Object InvokeMember(
        String              sMemberName,
        BindingFlags        eMemberType,
        Object[]            pParameters)
    {
      // eMemberType picks the kind of call, such as InvokeMethod, GetProperty or SetProperty; a
      // null binder means the default binder.
      return m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, pParameters);
    }

    //调用Com组件成员
    public Object InvokeMember(
        String              sMemberName,
        BindingFlags        eMemberType,
        Object              oParameter)
    {
      // Wraps the single argument in a one-element array.
      return m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, new Object[] { oParameter });
    }

    //调用Com组件成员
    public Object InvokeMember(
        String              sMemberName,
        BindingFlags        eMemberType)
    {
      // A null argument list calls the member with no arguments.
      return m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, null);
    }

  }
}
