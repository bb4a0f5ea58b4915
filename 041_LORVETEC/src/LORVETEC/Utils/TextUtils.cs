using System;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace LORVETEC.Utils
{
    internal class TextUtils
    {
        #region Support classes & enumerations

        // Implements a predicate class to be used with the List<string>.FindIndex(...) method
        public class cTextFinderPredicate
        {
            private bool m_bCaseSensitive = true; // if true match case in matching string...
            private string m_text = "";

            public cTextFinderPredicate(string text)
                : this(text, true)
            {
            }

            public cTextFinderPredicate(string text, bool bCaseSensitive)
            {
                m_bCaseSensitive = bCaseSensitive;
                m_text = m_bCaseSensitive ? text : text.ToLower();
            }

            public bool FindText(string item)
            {
                return (m_bCaseSensitive ? item : item.ToLower()) == m_text;
            }
        }

        /// <summary>
        /// Logic comparer - ej:
        /// text2 (3)
        /// text20 (5)
        /// text15 (31)
        /// Correctly compares strings with embedded numbers. Letters are compared case insensitive.
        /// </summary>
        public class LogicalNumericComparer : IComparer
        {
            public LogicalNumericComparer()
            {
                
            }

            public int Compare(object x, object y)
            {
                return x is string && y is string ?
                    Compare((string)x, (string)y) : -1;
            }

            /// <summary>
            /// Compares 2 strings, respecting numbers at any place in the string.
            /// </summary>
            public static int Compare(string s1, string s2)
            {

                #region checks
                if (s1 == null && s2 == null)
                {
                    // both were null
                    return 0;
                }
                else if (s1 == null)
                {
                    return -1;
                }
                else if (s2 == null)
                {
                    return 1;
                }

                // both not null
                if(s1.Equals(String.Empty) && s2.Equals(String.Empty))
                    return 0;

                // if one is empty, it goes first.
                if (s1.Equals(String.Empty))
                    return -1;
                if (s2.Equals(String.Empty))
                    return 1;

                // Both flags test letter-or-digit rather than digit: a string starting with a
                // letter or digit sorts after one starting with punctuation or a space, before any
                // per-character comparison is made.
                bool s1IsNumber = Char.IsLetterOrDigit(s1, 0);
                bool s2IsNumber = Char.IsLetterOrDigit(s2, 0);
                if (s1IsNumber && !s2IsNumber)
                {
                    return 1;
                }
                else if (!s1IsNumber)
                {
                    if (s2IsNumber)
                    {
                        return -1;
                    }
                }
                #endregion checks

                int thisMarker = 0;
                int thatMarker = 0;
                int iResult = 0;
                do
                {
                    // at this point, both strings are not at end
                    bool isThisNumeric = Char.IsDigit(s1, thisMarker);
                    bool isThatNumeric = Char.IsDigit(s2, thatMarker);
                    if (!isThisNumeric && !isThatNumeric)
                    {
                        //  its char
                        bool isThisChar = Char.IsLetter(s1, thisMarker);
                        bool isThatChar = Char.IsLetter(s2, thatMarker);
                        // When both characters are letters they compare case-insensitively. When
                        // neither is a letter (punctuation, spaces) they compare by raw char
                        // value. A letter against a non-letter always puts the non-letter first.
                        if ((isThisChar && isThatChar != false) || (!isThisChar && !isThatChar))
                        {
                            if (isThisChar && isThatChar != false)
                            {
                                //  is char - case insensitive
                                iResult = Char.ToLower(s1[thisMarker]).CompareTo(Char.ToLower(s2[thatMarker]));
                            }
                            else
                            {
                                //  is char - case sensitive
                                iResult = s1[thisMarker].CompareTo(s2[thatMarker]);
                            }

                            if (iResult != 0)
                            {
                                return iResult;
                            }
                        }
                        else if (!isThisChar)
                        {
                            if (isThatChar)
                            {
                                return -1;
                            }
                        }
                        else if (isThisChar && !isThatChar)
                        {
                            return 1;
                        }
                    }
                    else if (isThisNumeric && isThatNumeric != false)
                    {
                        // CompareNum moves both markers to the last digit of their runs, so the
                        // increments below continue just past each number. The two markers can
                        // therefore drift apart when the runs differ in length.
                        iResult = CompareNum(s1, ref thisMarker, s2, ref thatMarker);
                        if (iResult != 0)
                        {
                            return iResult;
                        }
                    }
                    else
                    {
                        // isThis numeric && that is not OR isThis is NOT && that IS
                        if (isThisNumeric)
                        {
                            return -1;
                        }
                        else if (isThatNumeric)
                        {
                            return 1;
                        }
                    }
                    thisMarker++;
                    thatMarker++;
                    if (thisMarker >= s1.Length && thatMarker >= s2.Length)
                        return 0;
                    // Only s1 is checked here; the loop condition handles s2 running out, and then
                    // the final return places the longer s1 after the shorter s2.
                    if (thisMarker >= s1.Length)
                        return -1;

                } while (thatMarker < s2.Length);
                return 1;
            }

            private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
            {
                // Numbers are compared by value without parsing, so runs of any length work with
                // no overflow. After skipping leading zeros, the longer digit run is larger, and
                // equal lengths compare digit by digit. Example: "007" against "12" gives non-zero
                // lengths 1 and 2, so 7 sorts before 12.
                int nzStart1 = i1, nzStart2 = i2;		// nz = non zero
                int end1 = i1, end2 = i2;

                ScanNumEnd(s1, i1, ref end1, ref nzStart1);
                ScanNumEnd(s2, i2, ref end2, ref nzStart2);
                // Each marker is left on the last digit of its run, not one past it, because the
                // caller's loop increments it afterwards.
                int start1 = i1; i1 = end1 - 1;
                int start2 = i2; i2 = end2 - 1;

                int nzLength1 = end1 - nzStart1;
                int nzLength2 = end2 - nzStart2;

                if (nzLength1 < nzLength2)
                    return -1;
                if (nzLength1 > nzLength2)
                    return 1;

                // the non zero parts are the same length, so compare them
                int numCompare;
                for (int i = nzStart1, j = nzStart2; i <= i1; ++i, ++j)
                {
                    numCompare = s1[i].CompareTo(s2[j]);
                    if (numCompare != 0)
                        return numCompare;
                }

                // the non zero parts are the same, so the whole number with the most zeros is bigger
                int zeroLength1 = end1 - start1;
                int zeroLength2 = end2 - start2;
                if (zeroLength1 == zeroLength2)
                    return 0;
                if (zeroLength1 > zeroLength2)
                    return -1;
                return 1;
            }

            private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
            {
                nzStart = start;
                end = start;
                bool countZeros = true;
                while (Char.IsDigit(s, end))
                {
                    // Only leading zeros advance nzStart. The first non-zero digit stops the
                    // counting, so zeros inside the number stay part of its significant length.
                    // For "0" on its own, nzStart ends equal to end, so its significant length is
                    // 0.
                    if (countZeros && s[end].Equals('0'))
                        nzStart++;
                    else countZeros = false;

                    end++;
                    // Stops at the end of the string, because Char.IsDigit would throw on an index
                    // equal to the length.
                    if (end >= s.Length) break;
                }
            }

        }

        public enum TextAlign
        {
            Left    = 0,            
            Right   = 1,
            Center  = 2
        }

        #endregion Support classes & enumerations

        #region Class Data members
        //  Deduced from testing...
        static bool m_bSeparatorSet = false;
        static string m_decimalSeparator = ".";
        static string m_wrongDecimalSeparator = ",";
        private static void DeduceDecimalSeparator()
        {
            // The decimal separator is detected once, with the current culture, and cached. A
            // later change of the thread culture does not update it.
            if (!m_bSeparatorSet)
            {
                string value = "0.5";
                double convertedDbl;
                Double.TryParse(value, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out convertedDbl);
                if (convertedDbl != 0.5)
                {
                    m_decimalSeparator = ",";
                    m_wrongDecimalSeparator = ".";
                }
                else
                {
                    m_decimalSeparator = ".";
                    m_wrongDecimalSeparator = ",";
                }
                m_bSeparatorSet = true;
            }
        }

        static CultureInfo m_oCultureInfoEnglish   = new CultureInfo("en-us");
        static CultureInfo m_oCultureInfoEspanish  = new CultureInfo("es-es");
        public static CultureInfo CultureInfoEnglish
        {
            get
            {
                return m_oCultureInfoEnglish;
            }
        }
        public static CultureInfo CultureInfoSpanish
        {
            get
            {
                return m_oCultureInfoEspanish;
            }
        }

        #endregion

        public static string InQuotes(string txt)
        {
            return "\"" + txt + "\"";
        }

        public static string OffQuotes(string txt)
        {
            string res = txt;
            if (txt != null && txt.Length > 1 && txt.StartsWith("\"") && txt.EndsWith("\""))
            {
                res = txt.Substring(1, txt.Length - 2);
            }
            return res;
        }
        /// <summary>
        /// Convert a string to double taking into account language specific decimal separator
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static double ConvertToDouble(string txt)
        {
            // deduce wich decimal separator we want (./,)
            DeduceDecimalSeparator();
            // The separator the current culture does not use is swapped for the one it does, so
            // both "1.5" and "1,5" parse as 1.5. Group separators are swapped too, so "1,000.5"
            // becomes "1.000,5" under a dot culture and does not keep its meaning.
            return Convert.ToDouble(txt.Replace(m_wrongDecimalSeparator, m_decimalSeparator));
        }

        #region ConvertToString
        public static string ConvertToString(double d, bool bEnglishCulture)
        {
            return ConvertToString(d, null, bEnglishCulture);
        }
        public static string ConvertToString(double d, string format, bool bEnglishCulture)
        {
            if (bEnglishCulture)
                return d.ToString(format, TextUtils.m_oCultureInfoEnglish);
            else
                // Si pasamos "culture.NumberFormat.NumberDecimalSeparator"
                // lo hace peor porque en cultura inglesa utiliza ',' siempre de decimal separator
                return d.ToString(format, TextUtils.m_oCultureInfoEnglish).Replace(".", ",");
        }
        // Convierte un guid en cadena
        public static string ConvertToString(Guid oGuid)
        {
            return "{" + oGuid.ToString().ToUpper() + "}";
        }

        // Convierte un TimeSpan en cadena
        public static string ConvertToString(TimeSpan time)
        {
            string txt = time.ToString();
            int idx = txt.IndexOf(':');
            // The search for '.' starts after the first ':', so a day prefix such as "1.02:03:04"
            // keeps its dot. Only the fractional seconds are dropped, so "01:02:03.5000000"
            // becomes "01:02:03".
            idx = txt.IndexOf('.', idx);
            if (idx != -1)
                txt = txt.Substring(0, idx);
            return txt;
        }

        // Aqui me creo yo mi propia convención de cadenas para referenciar los objetos
        // hasta que me de cuenta de como hacerlo de forma automática
        public static string ConvertToString(object oObj)
        {
            string txt = "";
            if (oObj == null)
                txt = "(0x00000000) <Null>";
            else
            {
                // The hash code is only a label for logs. It is not unique and does not identify
                // the object across runs.
                txt = "(0x" + oObj.GetHashCode().ToString("X08") + ") " + oObj.ToString();
            }

            return txt;
        }
        #endregion ConvertToString

        #region IsNumeric
        public static bool IsNumeric(string txt)
        {
            // Primero el de la propia cultura
            double val = 0;
            // NumberStyles.Integer only accepts an optional sign and surrounding whitespace, so
            // "1.5" or "1e3" return false even though the value is parsed as a double.
            bool bOk = Double.TryParse(txt, NumberStyles.Integer, NumberFormatInfo.CurrentInfo, out val);
            if (!bOk)
                // Ahora el inglés porque internamente no hay cultura
                bOk = Double.TryParse(txt, NumberStyles.Integer, m_oCultureInfoEnglish.NumberFormat, out val);

            return bOk;
        }
        public static bool IsDouble(string txt)
        {
            // Primero el de la propia cultura
            double val = 0;
            bool bOk = Double.TryParse(txt, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out val);
            if (!bOk)
                // Ahora el inglés porque internamente no hay cultura
                bOk = Double.TryParse(txt, NumberStyles.Float, m_oCultureInfoEnglish.NumberFormat, out val);

            return bOk;
        }
        #endregion

        #region IsHex, ConvertHexToUI8.. ConvertHexToInt, colors, etc
        private static string g_sHexadecimalDigits = "0123456789ABCDEF";

        public static bool IsHex(string sTxt)
        {
            // An empty string counts as hex, and ConvertHexToUInt64 turns it into 0.
            foreach (char ch in sTxt)
            {
                if (g_sHexadecimalDigits.IndexOf(Char.ToUpper(ch)) == -1)
                {
                    return false;
                }
            }
            return true;
        }

        public static UInt64 ConvertHexToUInt64(string sTxt)
        {
            UInt64 iVal = 0;
            foreach (char ch in sTxt)
            {
                // The shift happens before each digit is added, so bits above 64 fall off
                // silently. Only the last 16 hex digits count.
                iVal <<= 4;
                int iHexPos = g_sHexadecimalDigits.IndexOf(Char.ToUpper(ch));
                if (iHexPos == -1)
                {
                    throw new FormatException("Wrong char in Hexadecimal string (" + ch + ")");
                }
                else
                {
                    iVal += (UInt64)iHexPos;
                }
            }
            return iVal;
        }

        public static UInt32 ConvertHexToUInt32(string sTxt)
        {
            UInt64 val = ConvertHexToUInt64(sTxt);
            // The casts are unchecked and simply truncate, so "FFFFFFFF" becomes -1 in
            // ConvertHexToInt32.
            return (UInt32)val;
        }

        public static Int64 ConvertHexToInt64(string sTxt)
        {
            UInt64 val = ConvertHexToUInt64(sTxt);
            return (Int64)val;
        }

        public static Int32 ConvertHexToInt32(string sTxt)
        {
            UInt64 val = ConvertHexToUInt64(sTxt);
            return (Int32)val;
        }

        public static string ConvertToHex(int nVal)
        {
            return nVal.ToString("X");
        }

        public static string ConvertToHex(int nVal, int nDigitCount)
        {
            // "X0" followed by the count gives for example "X08"; the leading zero is an extra
            // digit that the format accepts. Negative values print their full two's-complement
            // form whatever the digit count.
            return nVal.ToString("X0" + nDigitCount.ToString());
        }

        public static Color ConvertToColor(string sTxt)
        {
            try 
			{ 
                UInt64 col = ConvertHexToUInt64(sTxt);
                // Six digits or fewer are taken as RGB and given an opaque alpha. Eight digits are
                // taken as ARGB, so "00FF0000" is fully transparent.
                if (sTxt.Length <= 6)
                {
                    col = col + 0xFF000000;
                }
                return Color.FromArgb((int)col);
			} 
			catch(FormatException) 
			{ 
				// puede venir un string con el color a secas, en lugar de en hexadecimal..
                return Color.FromName(sTxt);
			} 
            
        }
        #endregion

        public static bool FindLine(StreamReader reader, string text)
        {
            return FindLine(reader, text, false, true);
        }

        /// <summary>
        /// Busca una línea que corresponda a la cadena indicada
        /// </summary>
        /// <param name="lineReader"></param>
        /// <param name="text"></param>
        /// <param name="bTrim"></param>
        /// <param name="bCaseSensitive"></param>
        /// <returns></returns>
        public static bool FindLine(StreamReader reader, string text, bool bTrim, bool bCaseSensitive)
        {
            string line = "";
            // Case is ignored by upper-casing both sides with the current culture. The reader
            // stays positioned just after the matching line, or at the end when nothing matches.
            if (!bCaseSensitive)
                text = text.ToUpper();
                
            while ((line = reader.ReadLine()) != null)
            {
                if (bTrim)
                    line = line.Trim();
                if (!bCaseSensitive)
                    line = line.ToUpper();

                if (line == text)
                    return true;
            }
            return false;
        }

        #region FixedLenght
        /// <summary>
        /// Retorna una cadena a longitud 'length', alineado a izquierdas, rellena por la derecha
        /// con espacios y truncando el exceso por la derecha si es mayor que 'length'
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string FixedLength(string txt, int length)
        {
            return FixedLength(txt, length, ' ', TextAlign.Left);
        }

        public static string FixedLength(string txt, int length, TextAlign textAlign)
        {
            return FixedLength(txt, length, ' ', textAlign);
        }

        public static string FixedLength(string txt, int length, char paddingChar)
        {
            return FixedLength(txt, length, paddingChar, TextAlign.Left);
        }

        public static string FixedLength(string txt, int length, char paddingChar, TextAlign textAlign)
        {
            if (textAlign == TextAlign.Left)
            {
                // Left alignment pads on the right and then truncates the excess on the right.
                return (txt.PadRight(length, paddingChar)).Substring(0, length);
            }
            else if (textAlign == TextAlign.Right)
            {
                string resPadded = txt.PadLeft(length, paddingChar);
                int startIdx = resPadded.Length - length;
                // Right alignment keeps the rightmost characters, so a text longer than the length
                // loses its start.
                return resPadded.Substring(startIdx);
            }
            else if (textAlign == TextAlign.Center)
            {
                string resPadded = txt;
                int iCharCount = 0;
                int iCharCountLeft = 0;
                int iCharCountRight = 0;
                if (txt.Length < length)
                {
                    iCharCount = length - txt.Length;
                    // Any odd extra character goes on the right: "ab" centred to 5 gives 1 left, 2
                    // right. Text longer than the length is cut on the right, not centred.
                    iCharCountLeft = iCharCount / 2;
                    iCharCountRight = iCharCount - iCharCountLeft;
                }
                if (iCharCountLeft > 0)
                    resPadded = resPadded.PadLeft(resPadded.Length + iCharCountLeft, paddingChar);
                if (iCharCountRight > 0)
                    resPadded = resPadded.PadRight(resPadded.Length + iCharCountRight, paddingChar);

                return resPadded.Substring(0, length);
            }
            return "".PadLeft(length, paddingChar);
        }

        /// <summary>
        /// Retorna una cadena a longitud 'length',relleno con espacios.
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string FixedLength(int length)
        {
            return FixedLength(length, ' ');
        }

        public static string FixedLength(int length, char paddingChar)
        {
            return "".PadLeft(length, paddingChar);
        }
        #endregion

        #region Overwrite
        /// <summary>
        /// Sobreescribe 'txt' con la cadena 'insertedText', a partir del indice 'index' que le indiquemos
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="insertText"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string Overwrite(string txt, string insertText, int index)
        {
            // The overwrite may not reach past the end of txt, or Remove throws. Example:
            // Overwrite("abcdef", "XY", 2) gives "abXYef".
            return txt.Remove(index, insertText.Length).Insert(index, insertText);
        }
        #endregion Overwrite

        /// <summary>
        /// Elimina saltos de linea (y tabuladores) del texto que se le pasa y los
        /// reemplaza por espacios
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string Clean(string txt)
        {
            // Only the platform newline sequence is replaced, so a lone "\n" on Windows is kept.
            return txt.Replace("\t", " ").Replace(Environment.NewLine, " ");
        }

        #region Fields management
        public static readonly char[] GetSpaceCharArray = new char[] { ' ' };
        public static readonly char[] GetFieldSTDSeparators = new char[] { ' ', ',', ';', '\t' };
        /// <summary>
        /// The groupers are pairs of opening and closing characters. Quotes open and close with the
        /// same character.
        /// </summary>
        public static readonly char[] GetFieldSTDGroupers = new char[] { '"', '"', '\'', '\'', '<', '>', '(', ')' };

        /// <summary>
        /// Retorna el contenido del campo 'fieldIndex' del texto pasado como parámetro, tomando como criterio de 
        /// separación de campos los valores habituales en una línea [glm, dwg, dxf, etc, como espacio (0x20), la
        /// coma (0x2C) y el punto y coma (0x3B)] además de tabuladores e intros.
        /// Funciona igual que la GetFieldSepDefault en C
        /// También funciona examinado correctamente las comillas que encierran el texto del campo completamente.
        /// De esta forma, cadenas como "hola" se tomaria como un único campo al ver las comillas.
        /// De igual forma ocurre con el carácter '(' con la cadena "(prova)" que también cuenta como 1 solo campo.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="fieldIndex"></param>
        /// <returns></returns>
        public static string GetField(string line, int fieldIndex)
        {
            return GetField(line, fieldIndex, null, null);
        }
        public static string GetField(string line, int fieldIndex, char separator)
        {
            char[] separators = new char[] { separator };
            return GetField(line, fieldIndex, separators, null);
        }
        public static string GetField(string line, int fieldIndex, char[] separators, char[] groupers)
        {
            string res = line.TrimStart(TextUtils.GetSpaceCharArray);
            string field = "";
            // Each pass takes one field and drops it along with the one separator after it, so the
            // last pass leaves the requested field. An index past the end returns an empty string.
            for (int i = 0; i <= fieldIndex; ++i)
            {
                field = GetNextField(res, separators, groupers);
                if (field.Length + 1 <= res.Length)
                    res = res.Substring(field.Length + 1).TrimStart(TextUtils.GetSpaceCharArray);
                else
                    res = "";
            }
            return field;
        }

        public static int GetFieldCount(string line)
        {
            return GetFieldCount(line, null, null);
        }
        public static int GetFieldCount(string line, char separator)
        {
            char[] separators = new char[] { separator };
            return GetFieldCount(line, separators, null);
        }
        public static int GetFieldCount(string line, char[] separators, char[] groupers)
        {
            string lineRest = line;
            int count = 0;

            // Each call removes at least one character or empties the rest, so the loop always
            // ends. A line with only spaces still counts as one field, because it is not trimmed
            // first.
            while (lineRest.Length > 0)
            {
                ConsumeNextField(ref lineRest, separators, groupers);
                count++;
            }
            return count;
        }

        public static int GetFieldIndex(string line, string fieldToLookFor, bool bCaseSensitive)
        {
            return GetFieldIndex(line, fieldToLookFor, bCaseSensitive, null, null);
        }
        public static int GetFieldIndex(string line, string fieldToLookFor, bool bCaseSensitive, char separator)
        {
            char[] separators = new char[] { separator };
            return GetFieldIndex(line, fieldToLookFor, bCaseSensitive, separators, null);
        }
        /// <summary>
        /// Devuelve el índice del campo en la cadena
        /// </summary>
        /// <param name="line"></param>
        /// <param name="fieldToLookFor"></param>
        /// <param name="bCaseSensitive"></param>
        /// <param name="separators"></param>
        /// <param name="groupers"></param>
        /// <returns></returns>
        public static int GetFieldIndex(string line, string fieldToLookFor, bool bCaseSensitive, char[] separators, char[] groupers)
        {
            string lineRest = line.TrimStart(TextUtils.GetSpaceCharArray);
            string name = "";
            int index = -1;
            int ifield = 0;

            if (!bCaseSensitive)
            {
                // The comparison is case-insensitive because the whole line is upper-cased. Fields
                // are compared after this change, and the method returns -1 when no field matches.
                lineRest = lineRest.ToUpper();
                fieldToLookFor = fieldToLookFor.ToUpper();
            }
            while(lineRest.Length > 0)
            {
                name = ConsumeNextField(ref lineRest, separators, groupers);
                if (name == fieldToLookFor)
                {
                    index = ifield;
                    break;
                }
                ++ifield;
            }
            return index;
        }

        public static string ConsumeNextField(ref string line)
        {
            return ConsumeNextField(ref line, null, null);
        }
        public static string ConsumeNextField(ref string line, char separator)
        {
            char[] separators = new char[] { separator };
            return ConsumeNextField(ref line, separators, null);
        }
        public static string ConsumeNextField(ref string line, char[] separators, char[] groupers)
        {
            string res = line.TrimStart(TextUtils.GetSpaceCharArray);
            string field = "";
            field = GetNextField(res, separators, groupers);
            
            // The +1 skips the separator that ended the field. When the field runs to the end of
            // the line, nothing is left.
            if (field.Length + 1 <= res.Length)
                res = res.Substring(field.Length + 1).TrimStart(TextUtils.GetSpaceCharArray);
            else
                res = "";
            
            line = res;
            return field;
        }

        public static string GetNextField(string line)
        {
            return GetNextField(line, null, null);
        }
        public static string GetNextField(string line, char separator)
        {
            char[] separators = new char[] { separator };
            return GetNextField(line, separators, null);
        }

        public static string GetNextField(string line, char[] separators, char[] groupers)
        {
            string res = line;
            if (line.Length > 0)
            {
                int index = 0;
                int skipIndex = 0;
                bool bSeparatorFound = false;
                if (separators == null)
                    separators = TextUtils.GetFieldSTDSeparators;
                if (groupers == null)
                    groupers = TextUtils.GetFieldSTDGroupers;
                if (separators.Length == 0)
                    throw new Exception("GetNextField requiere al menos un separador [separators]");
                if ((groupers.Length % 2) != 0)
                    throw new Exception("GetNextField requiere un número par de elementos en el parámetro [groupers]");

                do   // Hasta encontrar un separador
                {
                    bSeparatorFound = false;
                    res = res.TrimStart(TextUtils.GetSpaceCharArray);
                    skipIndex = index;
                    // Groups at the current position are skipped whole, so separators inside
                    // quotes or brackets do not split the field. The loop ends when no group
                    // starts at the position, because the skip count is then 0.
                    while ((skipIndex = GetFieldSkipNextGroup(res, skipIndex, groupers)) != 0)
                    {
                        index += skipIndex;
                        skipIndex = index;
                    }
                    if (index >= res.Length)
                    {
                        // The extra increment makes up for the "index - 1" below, so at the end of
                        // the text the whole rest is kept as the field.
                        index++;        // salga por el break abajo
                        break;          // Fin del texto, salimos del bucle
                    } 
                    
                    for (int sep = 0; sep < separators.Length; ++sep)    // miramos si es un separador?
                    {
                        if (res[index] == separators[sep])
                        {
                            ++index;    // Lo saltamos
                            bSeparatorFound = true;
                            break;
                        }
                    }
                    if (!bSeparatorFound)
                    {
                        ++index;  // Continuamos avanzando
                        if (index >= res.Length)
                        {
                            index++;        // salga por el break abajo
                            break;          // Fin del texto, salimos del bucle
                        }
                    }
                } while (!bSeparatorFound);
                // The trailing separator is dropped. The grouper characters stay in the field: "(a
                // b)" is returned with its brackets.
                res = res.Substring(0, index - 1);
            } // if ( item.Length > 0 )
            return res;
        }

        public static string[] GetFields(string line)
        {
            return GetFields(line, null, null);
        }
        public static string[] GetFields(string line, char separator)
        {
            char[] separators = new char[] { separator };
            return GetFields(line, separators, null);
        }
        public static string[] GetFields(string line, char[] separators, char[] groupers)
        {
            string[] items = null;
            int itemCount = GetFieldCount(line, separators, groupers);
            if (itemCount > 0)
            {
                items = new string[itemCount];
                for (int i = 0; i < itemCount; ++i )
                    items[i] = GetField(line, i, separators, groupers);
            }
            return items;
        }

     

        /// <summary>
        /// Skip next group if exists. Group is text between the pairs of groupers.
        /// The most common use is like:
        /// GetFieldSkipNextGroup("(“joder [tio];tiu <mondongo>é test)", 0, GetFieldSTDGroupers)
        /// This would skip all text from the first to the last ')' the parser considers it a 
        /// full group.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="startPos"></param>
        /// <param name="groupers"></param>
        /// <returns></returns>
        private static int GetFieldSkipNextGroup(string line, int startPos, char[] groupers)
        {
            int idx = 0;
            int skipCount = 0;
            if (startPos < line.Length)
            {
                string cutLine = line.Substring(startPos);
                bool bGroupFound = false;
                for (idx = 0; idx < groupers.Length; idx += 2)
                {
                    // Only the character at startPos can open a group. A group with no closing
                    // character is not skipped, and the scan then tries the next grouper pair.
                    if (cutLine[0] == groupers[idx])
                    {
                        ++skipCount;
                        for (; skipCount < cutLine.Length; ++skipCount)
                        {
                            if (cutLine[skipCount] == groupers[idx + 1])
                            {
                                bGroupFound = true;
                                ++skipCount;  // skip final grouper
                                break;
                            }
                        }
                        if (bGroupFound)
                            break;
                    }
                }
            }
            return skipCount;
        }
        #endregion Fields management

        #region Converts
        /// <summary>
        /// Get next text in sequence of unique texts. This text is a base text followed by " (#)"
        /// where # is an incremental integer number.
        /// </summary>
        /// <param name="baseText"></param>
        /// <param name="lItems"></param>
        /// <returns></returns>
        public static string GetNextSequenceText(string baseText, List<string> lItems)
        {
            int nMaxValue = 0;
            // Items and base text are compared upper-cased, so case does not matter.
            // The bare base name counts as taken and gives at least " (1)". Each number n
            // found raises the result to n+1, so with "A", "A (1)" and "A (3)" the result is "A
            // (4)".
            string upperBaseText = baseText.ToUpper();
            char[] gruper = new char[2]{'(', ')'};
            foreach (string item in lItems)
            {
                if(item.ToUpper().IndexOf(upperBaseText) == 0)
                {
                    string number = item.Substring(upperBaseText.Length);
                    number = number.Trim();
                    number = number.Trim(gruper);
                    if (IsNumeric(number))
                    {
                        // IsNumeric also accepts a current-culture integer that Convert.ToInt32
                        // may reject, or one too large for an int, which makes this call throw.
                        int iNumber = Convert.ToInt32(number);
                        if (iNumber >= nMaxValue)
                            nMaxValue = iNumber + 1;
                    }
                    else if (nMaxValue == 0)
                        nMaxValue++;
                }
            }
            string output = baseText;
            if(nMaxValue > 0)
                output = baseText + " (" + nMaxValue + ")";
            return output;
        }

        public static Guid GetGuidFromString(string sId)
        {
            Guid oGuid = Guid.Empty;
            try // try to convert into a standard guid
            {
                oGuid = new Guid(sId);
            }
            catch // if sId is not in a proper format
            {
                // if sId is not in a proper format, do a dirty conversion
                oGuid = Guid.Empty;
            }


            // If the text is a valid GUID that parses to the all-zero value, it also falls through
            // to the byte folding below.
            if (oGuid == Guid.Empty) // if sId is not in a proper format, do a dirty conversion
            {
                // assign each char to every byte
                char[] chars = sId.ToCharArray();
                byte[] bytes = new byte[16];
                int iByteIndex = 0;
                // Each character code is added modulo 256 into bytes[i % 16], so longer strings
                // wrap around and add to earlier bytes. The same text always gives the same Guid,
                // but different texts can collide.
                for (int iCharIndex = 0; iCharIndex < chars.Length; ++iCharIndex)
                {
                    byte val = bytes[iByteIndex];
                    int count = Convert.ToInt32(val);
                    count += Convert.ToInt32(chars[iCharIndex]);
                    val = Convert.ToByte(count % 256);
                    bytes[iByteIndex] = val;
                    ++iByteIndex;
                    iByteIndex = iByteIndex % 16;
                }
                oGuid = new Guid(bytes);
            }
            return oGuid;
        }

        #endregion Converts
    }
}
