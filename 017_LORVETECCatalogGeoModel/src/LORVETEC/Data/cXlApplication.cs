/*
 * Late-bound wrappers drive Excel automation through reflection, calling members by name with
 * InvokeMember on the COM object and type held by the cComObject base. Control runs downward:
 * cXlApplication starts Excel from its ProgID, GetWorkbooks yields cXlWorkbooks, whose Add or Open
 * yields a cXlWorkbook. That workbook hands out cXlWorksheet wrappers, which hand out cXlRange
 * wrappers for single cells or address strings. The per-cell helpers on cXlWorksheet create a
 * range wrapper, use it and dispose it within one call. Every other method that returns a wrapper
 * leaves disposing it to the caller.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace LORVETEC.Data
{
    //***************************************************************
    internal class cXlRange : System.cComObject
    {
        internal cXlRange(object oComObject)
            : base(oComObject) { }

        /// <summary>
        /// Exposes the raw range object so cXlWorksheet.Paste can pass it to Excel as the paste
        /// destination.
        /// </summary>
        public object GetComObject { get { return m_oComObject; } }

        public void Select()
        {
            m_oComType.InvokeMember("Select", BindingFlags.InvokeMethod, null, m_oComObject, null);
        }

        public void SetAutoFilter()
        {
            m_oComType.InvokeMember("AutoFilter", BindingFlags.InvokeMethod, null, m_oComObject, null);
        }

        public object GetValue()
        {
            // Reads Value with no arguments; an empty cell comes back as null, which the typed
            // getters below must handle.
            return m_oComType.InvokeMember("Value",BindingFlags.GetProperty, null, m_oComObject,null);
        }

        public string GetValueSTR()
        {
            // An empty cell or any other null Value becomes String.Empty rather than a null
            // string.
            object oValue = GetValue();
            if (oValue == null)
                return String.Empty;
            return oValue.ToString();
        }

        public int GetValueINT()
        {
            // Conversion of the raw cell value to an int is left entirely to ClassHelper.
            return System.ClassHelper.ToInt32(GetValue());
        }

        public double GetValueDBL()
        {
            return System.ClassHelper.ToDouble(GetValue());
        }

        public void SetValue(object value)
        {
            object[] args = new object[1] { value };
            // Value is a settable property, so the new value goes in as the single argument of a
            // SetProperty call.
            m_oComType.InvokeMember("Value", BindingFlags.SetProperty, null, m_oComObject, args);
        }

        public void SetComment(string value)
        {
            // AddComment throws when the cell already has a comment; the exception is swallowed so
            // that cell keeps its comment object and only its text is replaced below.
            try
            {
                m_oComType.InvokeMember("AddComment", BindingFlags.InvokeMethod, null, m_oComObject, null);
            }
            catch(Exception)
            {
            }

            // Comment is read after the AddComment attempt, so it refers either to the new comment
            // or to the one already on the cell.
            System.cComObject oComment = new System.cComObject(m_oComType.InvokeMember("Comment", BindingFlags.GetProperty, null, m_oComObject, null));
            // Text is invoked as a method with the string as its only argument, which replaces the
            // comment's text.
            oComment.InvokeMember("Text", BindingFlags.InvokeMethod, new object[1] { value });
            // The temporary comment wrapper is disposed here; the range wrapper stays alive for
            // its owner.
            oComment.Dispose();
        }

        public void Copy()
        {
            // Destination is passed as Missing.Value, so Excel copies the range to the clipboard;
            // cXlWorksheet.Paste is the matching second step.
            object[] args = new object[1] { Missing.Value };
            m_oComType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oComObject, args);
        }
    }
    //***************************************************************
    internal class cXlWorksheet : System.cComObject
    {
        internal cXlWorksheet(object oComObject)
            : base(oComObject) { }

        /// <summary>
        /// Each cell helper below opens a range wrapper, reads or writes through it and disposes it
        /// before returning, so callers never hold a range for these one-shot accesses.
        /// </summary>
        public object GetValue(int iRow, int iCol)
        {
            cXlRange oRange = GetRange(iRow, iCol);
            object value = oRange.GetValue();
            oRange.Dispose();

            return value;
        }

        public object GetValue(string sRange)
        {
            cXlRange oRange = GetRange(sRange);
            object value = oRange.GetValue();
            oRange.Dispose();

            return value;
        }

        public string GetValueSTR(int iRow, int iCol)
        {
            cXlRange oRange = GetRange(iRow, iCol);
            string value = oRange.GetValueSTR();
            oRange.Dispose();

            return value;
        }

        public string GetValueSTR(string sRange)
        {
            cXlRange oRange = GetRange(sRange);
            string value = oRange.GetValueSTR();
            oRange.Dispose();

            return value;
        }

        public int GetValueINT(int iRow, int iCol)
        {
            cXlRange oRange = GetRange(iRow, iCol);
            int value = oRange.GetValueINT();
            oRange.Dispose();

            return value;
        }

        public int GetValueINT(string sRange)
        {
            cXlRange oRange = GetRange(sRange);
            int value = oRange.GetValueINT();
            oRange.Dispose();

            return value;
        }

        public double GetValueDBL(int iRow, int iCol)
        {
            cXlRange oRange = GetRange(iRow, iCol);
            double value = oRange.GetValueDBL();
            oRange.Dispose();

            return value;
        }

        public double GetValueDBL(string sRange)
        {
            cXlRange oRange = GetRange(sRange);
            double value = oRange.GetValueDBL();
            oRange.Dispose();

            return value;
        }

        public void SetValue(int iRow, int iCol, object value)
        {
            cXlRange oRange = GetRange(iRow, iCol);
            oRange.SetValue(value);
            oRange.Dispose();
        }

        public void SetValue(string sRange, object value)
        {
            cXlRange oRange = GetRange(sRange);
            oRange.SetValue(value);
            oRange.Dispose();
        }

        public void SetComment(int iRow, int iCol, string value)
        {
            cXlRange oRange = GetRange(iRow, iCol);
            oRange.SetComment(value);
            oRange.Dispose();
        }

        public void SetComment(string sRange, string value)
        {
            cXlRange oRange = GetRange(sRange);
            oRange.SetComment(value);
            oRange.Dispose();
        }
        /// <summary>
        /// Builds an A1-style address from a column number where 1 is A. Columns 1 to 26 give one
        /// letter: row 3, column 2 becomes "B3". Larger columns give two letters.
        /// </summary>
        public cXlRange GetRange(int iRow, int iCol)
        {
            string sAdr = null;
            if (iCol < 27)
                sAdr = String.Format("{0}{1}", Convert.ToChar(iCol + 64), iRow);
            else
            {
                int iRemainder = 20;
                int iDivider=0;
                // Searches from 20 down for the largest block index whose start column, 27 plus 26
                // per block, is not above iCol. The first letter is chosen from that index and the
                // second from the offset inside the block. For column 27: index 0, divider 27,
                // letters 'A' and 'A', giving "AA". For column 53: index 1, divider 53, giving
                // "BA". For column 80: index 2, divider 79, 80/79 is 1 and 80%79 is 1, giving
                // "CB".
                while (iRemainder >= 0)
                {
                    iDivider = 27 + iRemainder*26;
                    if (iCol >= iDivider)
                    {
                        sAdr = String.Format("{0}{1}{2}",Convert.ToChar(iCol/iDivider+(64+iRemainder)), Convert.ToChar(iCol%iDivider+65), iRow); 
                        break;
                    }
                    iRemainder--;
                }
            }

            return GetRange(sAdr);
        }

        public cXlRange GetRange(string sRange)
        {
            // The second Range argument is left out, so sRange alone defines the range and may be
            // a single cell or an area such as "A1:C5".
            object[] args = new object[2] { sRange, Missing.Value };
            return new cXlRange(m_oComType.InvokeMember("Range", BindingFlags.GetProperty, null, m_oComObject, args));
        }

        public void Copy(cXlWorksheet oAfterWorksheet)
        {
            // Before is omitted and After is set, so Excel places the copy directly after
            // oAfterWorksheet in its workbook.
            object[] args = new object[2] { Missing.Value, oAfterWorksheet.m_oComObject };
            m_oComType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oComObject, args);
        }

        public void SetName(string sName)
        {
            object[] args = new object[1] { sName };
            m_oComType.InvokeMember("Name", BindingFlags.SetProperty, null, m_oComObject, args);
        }

        public void Delete()
        {
            m_oComType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oComObject, null);
        }

        public void Paste(cXlRange oRange)
        {
            // Pastes the clipboard contents at oRange, so a Copy call must come first.
            object[] args = new object[1] { oRange.GetComObject };
            m_oComType.InvokeMember("Paste", BindingFlags.InvokeMethod, null, m_oComObject, args);
        }
    }
    //***************************************************************
    internal class cXlWorkbook : System.cComObject
    {
        internal enum eSaveAsAccessMode
        {
            NoChange = 1, // The file is saved with no changes to the file-locking state.
            Shared = 2, // The file is saved and shared with other users.
            Exclusive = 3, // The file is saved in exclusive mode.
        }
        internal enum eSaveConflictResolution
        {
            UserResolution = 1, // The user will be prompted to resolve all conflicts.
            LocalSessionChanges = 2, // The local session will automatically win all conflicts.
            OtherSessionChanges = 3, // The local session will lose all conflicts.
        }
        /// <summary>
        /// Values here are passed as the SaveAs FileFormat argument.
        /// </summary>
        internal enum eFileFormat
        {
            WorkbookNormal = -4143,
        }

        internal cXlWorkbook(object oComObject)
            : base(oComObject) { }

        public void Close()
        {
            m_oComType.InvokeMember("Close", BindingFlags.InvokeMethod, null, m_oComObject, null);
        }

        public cXlWorksheet GetActiveWorksheet()
        {
            return new cXlWorksheet(m_oComType.InvokeMember("ActiveSheet", BindingFlags.GetProperty, null, m_oComObject, null));
        }

        public cXlWorksheet GetWorksheet(int index)
        {
            // Item on the Worksheets collection accepts a 1-based position; the collection wrapper
            // is disposed once the sheet is fetched.
            cComObject oWorksheets = new cComObject(InvokeMember("Worksheets", BindingFlags.GetProperty));
            cXlWorksheet oWorksheet = new cXlWorksheet(oWorksheets.InvokeMember("Item",BindingFlags.GetProperty, new object[1]{index}));
            oWorksheets.Dispose();
            return oWorksheet;
        }

        public cXlWorksheet GetWorksheet(string sSheetName)
        {
            cComObject oWorksheets = new cComObject(InvokeMember("Worksheets", BindingFlags.GetProperty));
            // Same lookup as the indexed overload, but Item is given the sheet's name instead of a
            // position.
            cXlWorksheet oWorksheet = new cXlWorksheet(oWorksheets.InvokeMember("Item", BindingFlags.GetProperty, new object[1] { sSheetName }));
            oWorksheets.Dispose();
            return oWorksheet;
        }

        public int GetSheetsCount()
        {
            cComObject oWorksheets = new cComObject(InvokeMember("Worksheets", BindingFlags.GetProperty));
            // Returns Count of the Worksheets collection, which excludes chart sheets.
            return Convert.ToInt32(oWorksheets.InvokeMember("Count", BindingFlags.GetProperty, (object[])null));
        }

        public void SaveAs(string sFileName, eSaveAsAccessMode oSaveAsAccessMode, eSaveConflictResolution oSaveConflictResolution)
        {
            // The twelve slots follow Excel's SaveAs parameter order: file name, format, two
            // passwords, read-only advice, backup, access mode in slot 6, conflict resolution in
            // slot 7, then MRU, code page, visual layout and locale. Unset slots are
            // Missing.Value.
            object[] args = new object[12] {
                    sFileName,           
                    Missing.Value, Missing.Value,       
                    Missing.Value, Missing.Value,       
                    Missing.Value, (int)oSaveAsAccessMode,     
                    (int)oSaveConflictResolution, Missing.Value, 
                    Missing.Value, Missing.Value,  
                    Missing.Value
                };
            m_oComType.InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, m_oComObject, args);
        }
        public void SaveAs(string sFileName)
        {
            // Fixes FileFormat to WorkbookNormal and AccessMode to 1, the NoChange value of
            // eSaveAsAccessMode; every other slot is left to Excel.
            object[] args = new object[12] {
                    sFileName,           
                    (int)eFileFormat.WorkbookNormal, Missing.Value,       
                    Missing.Value, Missing.Value,       
                    Missing.Value, 1,     
                    Missing.Value, Missing.Value, 
                    Missing.Value, Missing.Value,  
                    Missing.Value
                };
            m_oComType.InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, m_oComObject, args);
        }
        public void PrintOut(short nCopies, bool bPreview, string sPrinterName, bool bPrintToFile, bool bCollate, string sPrintFileName)
        {
            // Positional PrintOut arguments: From and To are omitted so all pages print, then
            // copies, preview, printer name, print-to-file, collate and the output file name.
            object[] args = new object[8] {
                    Missing.Value,           
                    Missing.Value,
                    nCopies,       
                    bPreview,
                    sPrinterName,       
                    bPrintToFile,
                    bCollate, 
                    sPrintFileName
                };
            m_oComType.InvokeMember("PrintOut", BindingFlags.InvokeMethod, null, m_oComObject, args);
        }
    }
    //***************************************************************
    internal class cXlWorkbooks : System.cComObject
    {
        internal cXlWorkbooks(object oComObject)
            : base(oComObject) { }

        public cXlWorkbook Add()
        {
            return new cXlWorkbook(m_oComType.InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oComObject, null));
        }
        public cXlWorkbook Add(string sXltFileName)
        {
            // The single argument names a template file that the new workbook is based on.
            object[] args = new object[1] { sXltFileName };

            return new cXlWorkbook(m_oComType.InvokeMember("Add", BindingFlags.InvokeMethod, null, m_oComObject, args));
        }
        public cXlWorkbook Open(string sXlsFileName)
        {
            object[] args = new object[1] { sXlsFileName };

            // Open is called with the file name as its only argument; the returned workbook
            // wrapper belongs to the caller.
            return new cXlWorkbook(m_oComType.InvokeMember("Open", BindingFlags.GetProperty, null, m_oComObject, args));
        }
        public void Close()
        {
            m_oComType.InvokeMember("Close", BindingFlags.InvokeMethod, null, m_oComObject, null);
        }
    }
    //***************************************************************
    internal class cXlApplication : cComObject
    {
        public cXlApplication()
            : base("Excel.Application") { }

        public void Quit()
        {
            // Quit runs before Dispose because it needs the live COM object; after this call the
            // wrapper must not be used.
            m_oComType.InvokeMember("Quit", BindingFlags.InvokeMethod, null, m_oComObject, null);
            Dispose();
        }

        public bool Visible
        {
            get { return Convert.ToBoolean(m_oComType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oComObject, null)); }
            set { m_oComType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oComObject, new object[1] { value }); }
        }

        public bool DisplayAlerts
        {
            get { return Convert.ToBoolean(m_oComType.InvokeMember("DisplayAlerts", BindingFlags.GetProperty, null, m_oComObject, null)); }
            // Setting this to false suppresses Excel's prompts, such as overwrite confirmations
            // during SaveAs.
            set { m_oComType.InvokeMember("DisplayAlerts", BindingFlags.SetProperty, null, m_oComObject, new object[1] { value }); }
        }

        public bool ScreenUpdating
        {
            get { return Convert.ToBoolean(m_oComType.InvokeMember("ScreenUpdating", BindingFlags.GetProperty, null, m_oComObject, null)); }
            // Turning this off avoids redrawing the Excel window after each cell written through
            // these wrappers.
            set { m_oComType.InvokeMember("ScreenUpdating", BindingFlags.SetProperty, null, m_oComObject, new object[1] { value }); }
        }

        public cXlWorkbooks GetWorkbooks()
        {
            // The returned collection wrapper belongs to the caller to dispose.
            return new cXlWorkbooks(m_oComType.InvokeMember("Workbooks", BindingFlags.GetProperty, null, m_oComObject, null));
        }

        public string Version
        {
            // Version is read-only and comes back as Excel's own version string.
            get { return Convert.ToString(m_oComType.InvokeMember("Version", BindingFlags.GetProperty, null, m_oComObject, null)); }
        }
    }
}
