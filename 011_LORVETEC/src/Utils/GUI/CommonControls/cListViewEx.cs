/*
 * Extends the WinForms ListView in four ways: column widths that stretch to fill the client width,
 * click-to-sort columns with an arrow in the sorted header, dragging the lines between columns to
 * resize them, and checking or unchecking every selected row with one click. Widths are kept in
 * two parallel lists, absolute widths and their fractions of the total. RefillColumnsWidth
 * rebuilds these lists from the real columns, and AdjustColumnWidth reapplies them after each
 * resize. The IgnoreEvents counter is raised around code that changes widths or checks itself, so
 * the handlers skip those changes. Sorting goes through cComparer, which reads the list's own
 * Sorting on each comparison.
 */
namespace LORVETEC.Utils.GUI.CommonControls {

   using System.ComponentModel.Design;
   using Microsoft.Win32;
   using System;
   using System.Collections.Generic;
   using System.Windows.Forms;
   using System.Drawing;
   using System.Runtime.InteropServices;
   using System.Windows.Forms.Design;
   using System.Collections;
   using System.ComponentModel;
   using LORVETEC.Utils;

   //**************************************************************************************
   /// <summary>
   /// ListViewEx control.
   /// </summary>
   [DesignerAttribute("System.Windows.Forms.Design.ListViewDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
   [Docking(DockingBehavior.Ask)]
   [ComVisible(true)]
   [ClassInterface(ClassInterfaceType.AutoDispatch)]
   [DefaultProperty("Items")]
   [DefaultEvent("SelectedIndexChanged")]
   public class cListViewEx : ListView {
      /// <summary>
      /// Sorts ListView items by the text of one subitem column, ascending or descending according
      /// to the owning list's Sorting property.
      /// </summary>
      public class cComparer : IComparer {
         /// <summary>
         /// Must be set before any comparison, since Compare reads its Sorting; the list's Comparer
         /// setter assigns it.
         /// </summary>
         public cListViewEx m_lvList;
         /// <summary>
         /// Zero-based subitem index; index 0 is the item's own text.
         /// </summary>
         public int m_nColumnIndex = 0;
         /// <summary>
         /// Read by OnColumnClick to decide whether stepping past Descending clears sorting or
         /// returns to Ascending.
         /// </summary>
         private bool m_bAllowNoSorting;
         private bool m_bUseLogicalNumericComparer = true;

         public cComparer() {}

         public cComparer(cListViewEx lvList) {
            m_lvList = lvList;
         }

         internal cListViewEx ListView {
            get { return m_lvList; }
            set { m_lvList = value; }
         }

         public int ColumnIndex {
            get { return m_nColumnIndex; }
            set { m_nColumnIndex = value; }
         }

         public bool UseLogicalNumericComparer {
            get { return m_bUseLogicalNumericComparer; }
            set { m_bUseLogicalNumericComparer = value; }
         }

         /// <summary>
         /// Valor que indica si permitir la ausencia de ordenación
         /// </summary>
         public virtual bool AllowNoSorting {
            get { return m_bAllowNoSorting; }
            set { m_bAllowNoSorting = value; }
         }

         /// <summary>
         /// Returns zero for every pair while the list's Sorting is None, so a sort then leaves all
         /// pairs equal; arguments that are not ListViewItems also compare equal.
         /// </summary>
         public virtual int Compare(object x, object y) {
            int nRes = 0;
            if(m_lvList.Sorting != SortOrder.None) {
               ListViewItem liX, liY;
               liX = x as ListViewItem;
               liY = y as ListViewItem;
               if(liX != null && liY != null) {
                  string sTextX = "";
                  string sTextY = "";

                  // An item with fewer subitems than the column index is compared as an empty
                  // string.
                  if(liX.SubItems != null && liX.SubItems.Count > this.m_nColumnIndex)
                     sTextX = liX.SubItems[this.m_nColumnIndex].Text;
                  if(liY.SubItems != null && liY.SubItems.Count > this.m_nColumnIndex)
                     sTextY = liY.SubItems[this.m_nColumnIndex].Text;
                  // The numeric-aware comparer is the default; the other branch uses
                  // String.Compare with the current culture.
                  if(m_bUseLogicalNumericComparer) {
                     nRes = TextUtils.LogicalNumericComparer.Compare(sTextX, sTextY);
                  } else {
                     nRes = String.Compare(sTextX, sTextY);
                  }
                  // Negating turns the ascending result into a descending one, e.g. -1 for "a"
                  // against "b" becomes 1.
                  if(m_lvList.Sorting == SortOrder.Descending)
                     nRes *= -1;
               }
            }

            return nRes;
         }
      }

      #region MANEJO DE HEADER CONTROL
      /// <summary>
      /// Subclasses the list's native header window so that the header's messages pass through this
      /// WndProc.
      /// </summary>
      private class cHeaderControl : NativeWindow {
         private cListViewEx m_lvList;

         public cHeaderControl(cListViewEx lvList) {
            m_lvList = lvList;
            m_lvList.HandleCreated += new System.EventHandler(m_lvList_HandleCreated);
         }

         /// <summary>
         /// The header is a child window that exists only once the list has a handle, so its handle
         /// is fetched with LVM_GETHEADER at that point and attached to this NativeWindow.
         /// </summary>
         void m_lvList_HandleCreated(object sender, System.EventArgs e) {
            IntPtr oWinHandle = (IntPtr)LORVETEC.Graphics.Win32.Win32.SendMessage(m_lvList.Handle, LVM_GETHEADER, 0, 0);
            AssignHandle(oWinHandle);
         }

         protected override void WndProc(ref System.Windows.Forms.Message m) {
            if(m.Msg == WM_NOTIFY) {
               base.WndProc(ref m);
               NMHDR oNmHdr = (NMHDR)m.GetLParam(typeof(NMHDR));
            }

            base.WndProc(ref m);
         }
      }
      #endregion
      #region MANEJO DE COLUMN HEADER COLLECTION
      /// <summary>
      /// Wraps the list's column collection so that column changes run with the owner's spring mode
      /// switched off. Afterwards, the width and fraction lists are rebuilt from the resulting
      /// columns.
      /// </summary>
      private class cColumnHeaderCollection : ListView.ColumnHeaderCollection {
         private cListViewEx m_oOwner;
         /// <summary>
         /// Spring mode saved while a change is under way; None means no change is pending or the
         /// owner had no spring mode to save.
         /// </summary>
         private eColumnSpringMode m_oCurrentMode;

         public cColumnHeaderCollection(ListView owner) : base(owner) {
            m_oOwner = owner as cListViewEx;
         }

         /// <summary>
         /// Only the first of nested calls saves the mode, since later ones find m_oCurrentMode
         /// already set; with the owner in None mode nothing is saved and the matching
         /// OnCollectionChanged does nothing.
         /// </summary>
         protected virtual void OnCollectionChanging() {
            if(m_oOwner != null && m_oCurrentMode == eColumnSpringMode.None) {
               m_oCurrentMode = m_oOwner.ColumnSpringMode;
               m_oOwner.ColumnSpringMode = eColumnSpringMode.None;
            }
         }
         /// <summary>
         /// The lists are refilled before the mode is restored, so they already describe the new
         /// column set when spring mode is back on.
         /// </summary>
         protected virtual void OnCollectionChanged() {
            if(m_oOwner != null && m_oCurrentMode != eColumnSpringMode.None) {
               m_oOwner.RefillColumnsWidth();
               m_oOwner.ColumnSpringMode = m_oCurrentMode;
               m_oCurrentMode = eColumnSpringMode.None;
            }
         }

         [Browsable(false)]
         public override int Add(ColumnHeader value) {
            OnCollectionChanging();
            int nRes = base.Add(value);
            OnCollectionChanged();
            return nRes;
         }
         public override ColumnHeader Add(string text) {
            OnCollectionChanging();
            var nRes = base.Add(text);
            OnCollectionChanged();
            return nRes;
         }
         public override ColumnHeader Add(string text, int width) {
            OnCollectionChanging();
            var nRes = base.Add(text, width);
            OnCollectionChanged();
            return nRes;
         }
         public override ColumnHeader Add(string key, string text) {
            OnCollectionChanging();
            var nRes = base.Add(key, text);
            OnCollectionChanged();
            return nRes;
         }
         public override ColumnHeader Add(string text, int width, HorizontalAlignment textAlign) {
            OnCollectionChanging();
            var nRes = base.Add(text, width, textAlign);
            OnCollectionChanged();
            return nRes;
         }
         public override ColumnHeader Add(string key, string text, int width) {
            OnCollectionChanging();
            var nRes = base.Add(key, text, width);
            OnCollectionChanged();
            return nRes;
         }
         public override ColumnHeader Add(string key, string text, int width, HorizontalAlignment textAlign, int imageIndex) {
            OnCollectionChanging();
            var nRes = base.Add(key, text, width, textAlign, imageIndex);
            OnCollectionChanged();
            return nRes;
         }
         public override ColumnHeader Add(string key, string text, int width, HorizontalAlignment textAlign, string imageKey) {
            OnCollectionChanging();
            var nRes = base.Add(key, text, width, textAlign, imageKey);
            OnCollectionChanged();
            return nRes;
         }
         public override void AddRange(ColumnHeader[] values) {
            OnCollectionChanging();
            base.AddRange(values);
            OnCollectionChanged();
         }
         public override void Clear() {
            OnCollectionChanging();
            base.Clear();
            OnCollectionChanged();
         }
         /// <summary>
         /// Declared with new, these overloads are chosen only when the call is made through a
         /// reference of this class's type; calls through a ListView.ColumnHeaderCollection
         /// reference reach the base methods.
         /// </summary>
         public new void Insert(int index, ColumnHeader value) {
            OnCollectionChanging();
            base.Insert(index, value);
            OnCollectionChanged();
         }
         public new void Insert(int index, string text) {
            OnCollectionChanging();
            base.Insert(index, text);
            OnCollectionChanged();
         }
         public new void Insert(int index, string text, int width) {
            OnCollectionChanging();
            base.Insert(index, text, width);
            OnCollectionChanged();
         }
         public new void Insert(int index, string key, string text) {
            OnCollectionChanging();
            base.Insert(index, key, text);
            OnCollectionChanged();
         }

         public new void Insert(int index, string text, int width, HorizontalAlignment textAlign) {
            OnCollectionChanging();
            base.Insert(index, text, width, textAlign);
            OnCollectionChanged();
         }

         public new void Insert(int index, string key, string text, int width) {
            OnCollectionChanging();
            base.Insert(index, key, text, width);
            OnCollectionChanged();
         }

         public new void Insert(int index, string key, string text, int width, HorizontalAlignment textAlign, int imageIndex) {
            OnCollectionChanging();
            base.Insert(index, key, text, width, textAlign, imageIndex);
            OnCollectionChanged();
         }

         public new void Insert(int index, string key, string text, int width, HorizontalAlignment textAlign, string imageKey) {
            OnCollectionChanging();
            base.Insert(index, key, text, width, textAlign, imageKey);
            OnCollectionChanged();
         }
         public new virtual void Remove(ColumnHeader column) {
            OnCollectionChanging();
            base.Remove(column);
            OnCollectionChanged();
         }
         public new virtual void RemoveAt(int index) {
            OnCollectionChanging();
            base.RemoveAt(index);
            OnCollectionChanged();
         }
         public new virtual void RemoveByKey(string key) {
            OnCollectionChanging();
            base.RemoveByKey(key);
            OnCollectionChanged();
         }
      
      }
      #endregion
      #region ENUMERACIONES
      public enum eColumnSpringMode {
         None           = 0,   //No se adapta
         Proporcional   = 1,   //Las columnas se ajustan al ancho de manera que se mantenga la proporción par
                               //  con el anterior ancho total
         SingleColumn   = 2,   //Una única columna es la que se ajusta al ancho de la lista.
      }
      #endregion
      #region ESTRUCTURAS
      /// <summary>
      /// Managed layout of the Win32 LVITEM structure passed to LVM_SETITEMSTATE by Check; only
      /// mask, state and stateMask are filled there.
      /// </summary>
      [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
      private struct LVITEM {
         public uint mask;
         public int iItem;
         public int iSubItem;
         public uint state;
         public uint stateMask;
         [MarshalAs(UnmanagedType.LPTStr)]
         public string pszText;
         public int cchTextMax;
         public int iImage;
         public int lParam;
         public int iIndent;
         public int iGroupId;
         public uint cColumns;
         public uint puColumns;
      };

      /// <summary>
      /// Common header at the start of every WM_NOTIFY payload, giving the sending window, its id
      /// and the notification code.
      /// </summary>
      [StructLayout(LayoutKind.Sequential)]
      public struct NMHDR {
         public IntPtr hwndFrom;
         public int idFrom;
         public int code;
      };

      [StructLayout(LayoutKind.Sequential)]
      private struct NMLISTVIEW {
         public NMHDR nhdr;
         public int iItem;
         public int iSubItem;
         public uint uNewState;
         public uint uOldState;
         public uint uChanged;
         public Point ptAction;
         public IntPtr lParam;
      };

      [StructLayout(LayoutKind.Sequential)]
      public struct NMHEADER {
         public NMHDR nhdr;
         public int iItem;
         public int iButton;
         public IntPtr pHDITEM;
      }
      #endregion
      #region CONSTANTES
      //--------------------------------------
      #region LISTVIEW SYMBOLS
      private const uint LVIF_STATE          = 0x00000008;
      private const uint LVIS_FOCUSED        = 0x00000001;
      private const uint LVIS_SELECTED       = 0x00000002;
      /// <summary>
      /// The state image index lives in bits 12 to 15: 0x1000 is image 1, the unchecked box, and
      /// 0x2000 is image 2, the checked box, while LVIF_STATEIMAGEMASK selects just those bits.
      /// </summary>
      private const uint LVIF_STATEIMAGEMASK = 0xF000;
      private const uint LVIS_UNCHECKED      = 0x1000;
      private const uint LVIS_CHECKED        = 0x2000;
      private const uint LVM_FIRST           = 0x1000;
      /// <summary>
      /// LVM_GETHEADER (0x101F) returns the header control's handle and LVM_SETITEMSTATE (0x102B)
      /// changes an item's state bits.
      /// </summary>
      private const uint LVM_GETHEADER       = LVM_FIRST + 31;
      private const uint LVM_SETITEMSTATE    = LVM_FIRST + 43;
      /// <summary>
      /// Notification codes are negative offsets from their range base, e.g. LVN_COLUMNCLICK is
      /// -108 and HDN_ITEMCLICKW is -322.
      /// </summary>
      private const int  LVN_FIRST           = -100;
      private const int  LVN_ITEMCHANGING    = LVN_FIRST-0;
      private const int  LVN_ITEMCHANGED     = LVN_FIRST-1;    
      private const int  LVN_COLUMNCLICK     = LVN_FIRST-8;
      private const int  HDN_FIRST           = -300;
      private const int  HDN_ITEMCLICKW      = HDN_FIRST-22;
      private const int  WM_NOTIFY           = 0x004E;
      #endregion
      #endregion
      #region DECLARACIONES
      /// <summary>
      /// Overload of SendMessage that takes an LVITEM by reference, so the structure is marshalled
      /// as a pointer in lParam.
      /// </summary>
      [DllImport("user32.dll", EntryPoint="SendMessage")]
      private static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, ref LVITEM lParam);
      #endregion
      #region MIEMBROS
      /// <summary>
      /// Arrows drawn in the header of the sorted column, shared by all instances and loaded once
      /// from the library's resources.
      /// </summary>
      private static Image g_oSortAscendingImage      = LORVETEC.Utils.GUI.Properties.Resources.DropUpArrowNormal;
      private static Image g_oSortDescendingImage     = LORVETEC.Utils.GUI.Properties.Resources.DropDownArrowNormal;
      /// <summary>
      /// Shared format for sorted-column header text: trimmed with an ellipsis, vertically centred
      /// and kept on one line.
      /// </summary>
      private static StringFormat g_oColumnHeaderStringFormat = GetStandardStringFormat();

      //******************************************************************
      /// <summary>
      /// Formato de string como cabecera de columna
      /// </summary>
      private static StringFormat GetStandardStringFormat() {
         StringFormat oRes = new StringFormat();
         oRes.Trimming = StringTrimming.EllipsisCharacter;
         oRes.LineAlignment = StringAlignment.Center;
         oRes.FormatFlags =
            StringFormatFlags.NoWrap |
            StringFormatFlags.LineLimit;

         return oRes;
      }

      /// <summary>
      /// -1 means no explicit spring column; AdjustColumnWidth then stretches the last column.
      /// </summary>
      private int m_nColumnSpringIndex                = -1;
      /// <summary>
      /// Last known width of each column, kept as double so proportional scaling keeps fractions
      /// between passes; AdjustColumnWidth and OnColumnWidthChanged write into it.
      /// </summary>
      private List<double> m_lColumnsWidth            = new List<double>();
      /// <summary>
      /// Each column's fraction of the total width, built from the width list; it drives
      /// Proporcional mode.
      /// </summary>
      private List<double> m_lColumnsPercents         = new List<double>();
      private cColumnHeaderCollection m_oColumnHeaderCollection;
      private eColumnSpringMode m_oColumnSpringMode   = eColumnSpringMode.None;
      /// <summary>
      /// Nesting counter behind the IgnoreEvents property.
      /// </summary>
      private int m_nIgnoreEvents                     = 0;
      private bool m_bAutoChangeSelectionCheck        = true;
      private bool m_bGridLinesColumnResize           = false;
      /// <summary>
      /// Index of the column whose grid line is being dragged, or -1 when no drag is in progress.
      /// </summary>
      private int m_nResizingColumn                   = -1;
      private cComparer m_oComparer;
      private bool m_bAutoSortColumns                 = true;
      /// <summary>
      /// Sort order as this class sees it; it can differ from base.Sorting because None is never
      /// pushed to the base control.
      /// </summary>
      private SortOrder m_oSortOrder                  = SortOrder.None;
      /// <summary>
      /// Screen point where the XOR guide line was last drawn, so the next call can erase it by
      /// drawing it again; null when none is on screen.
      /// </summary>
      Point? m_oLastReversedPoint;
 		#endregion
		#region CONSTRUCTORES
      //******************************************************************
      /// <summary>
      /// Constructor for cListViewEx.
      /// </summary>
      public cListViewEx() {
         // The collection must exist before anything reads Columns, which returns it.
         m_oColumnHeaderCollection = new cColumnHeaderCollection(this);
         // Assigning through the property binds the comparer to this list and installs it as the
         // item sorter.
         Comparer = new cComparer();
         // Owner drawing is switched on so OnDrawColumnHeader can draw the sort arrow; items are
         // still drawn by default.
         OwnerDraw = true;
      }
      #endregion
      #region PROPIEDADES
      //----------------------------------------------------------
      /// <summary>
      /// Columnas de la lista
      /// </summary>
      [MergableProperty(false)]
      [Editor("System.Windows.Forms.Design.ColumnHeaderCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
         typeof(System.Drawing.Design.UITypeEditor))]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      [Localizable(true)]
      public new ListView.ColumnHeaderCollection Columns {
          // Returns the wrapper, whose overridden Add, AddRange and Clear run the spring-mode
          // hooks.
          get {return m_oColumnHeaderCollection;}
      }

      [DefaultValue(eColumnSpringMode.None)]
      public eColumnSpringMode ColumnSpringMode {
         get { return m_oColumnSpringMode; }
         // Only stores the mode and repaints; widths change on the next AdjustColumnWidth, run
         // from a resize or a column width change.
         set {
            m_oColumnSpringMode = value;
            Refresh();
         }
      }

      [DefaultValue(-1)]
      public int ColumnSpringIndex {
         get { return m_nColumnSpringIndex; }
         // Clamped into range: negatives become -1, and indices past the end become the last
         // column, e.g. 7 with three columns becomes 2. AdjustColumnWidth checks the range again
         // because columns can change after this is set.
         set {
            m_nColumnSpringIndex = value;
            if(m_nColumnSpringIndex < 0) {
               m_nColumnSpringIndex = -1;
               return;
            }

            if(m_nColumnSpringIndex >= this.Columns.Count) {
               m_nColumnSpringIndex = this.Columns.Count - 1;
            }
         }
      }

      [DefaultValue(false)]
      public bool GridLinesColumnResize {
         get { return m_bGridLinesColumnResize; }
         set { m_bGridLinesColumnResize = value; }
      }

      /// <summary>
      /// Indica si se ha de actualizar el check de los items cuando se marca uno en la seleccion actual.
      /// </summary>
      [DefaultValue(true)]
      public bool AutoChangeSelectionCheck {
         get { return m_bAutoChangeSelectionCheck; }
         set { m_bAutoChangeSelectionCheck = value; }
      }

      /// <summary>
      /// Collects every item's text in upper case and lets TextUtils.GetNextSequenceText derive the
      /// next text from baseText and those texts.
      /// </summary>
      public string GetNextNewItemText(string baseText) {
         List<string> sItems = new List<string>();
         foreach(ListViewItem item in this.Items)
            sItems.Add(item.Text.ToUpper());

         return TextUtils.GetNextSequenceText(baseText, sItems);
      }

      /// <summary>
      /// A counter rather than a flag, so nested suppressions unwind correctly: two sets of true
      /// need two sets of false before events are handled again, and extra false values stop at
      /// zero.
      /// </summary>
      protected bool IgnoreEvents {
         get { return m_nIgnoreEvents > 0; }
         set {
            if(value)
               m_nIgnoreEvents++;
            else {
               m_nIgnoreEvents--;
               if(m_nIgnoreEvents < 0)
                  m_nIgnoreEvents = 0;
            }
         }
      }
      #endregion
      #region OVERRIDES
      /// <summary>
      /// Every size or position change refits the columns to the new width, unless this class is
      /// already changing widths itself.
      /// </summary>
      protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
         base.SetBoundsCore(x, y, width, height, specified);

         if(!IgnoreEvents)
            AdjustColumnWidth();
      }

      /// <summary>
      /// Handles a width change made outside this class, e.g. dragging a header divider. The change
      /// is taken from the next column so the total stays the same, then the fractions are
      /// recomputed and the spring mode reapplied.
      /// </summary>
      protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e) {
         base.OnColumnWidthChanged(e);
         if(!IgnoreEvents) {
            if(m_lColumnsWidth.Count != this.Columns.Count) {
               RefillColumnsWidth();
            }

            // Example: widths 100, 200 and 100 with column 0 dragged to 150 give a difference of
            // -50, so column 1's recorded width becomes 250 - wait, 200 + (-50) becomes 150 and
            // the list reads 150, 150, 100.
            double nAntDif = m_lColumnsWidth[e.ColumnIndex] - this.Columns[e.ColumnIndex].Width;
            m_lColumnsWidth[e.ColumnIndex] = this.Columns[e.ColumnIndex].Width;

            // The last column has no neighbour, so a change to it alters the total instead.
            if(e.ColumnIndex < this.Columns.Count - 1)
               m_lColumnsWidth[e.ColumnIndex + 1] = m_lColumnsWidth[e.ColumnIndex + 1] + nAntDif;

            // Widths are truncated to whole pixels before summing; with 150, 150 and 100 the total
            // is 400 and the fractions are 0.375, 0.375 and 0.25.
            double nTotalWidth = 0;
            foreach(double nWidth in m_lColumnsWidth) {
               int nIWidth = (int)nWidth;
               nTotalWidth += nIWidth;
            }

            for(int i = 0; i < m_lColumnsPercents.Count; i++) {
               double nNewWidth = (double)m_lColumnsWidth[i] / nTotalWidth;
               m_lColumnsPercents[i] = nNewWidth;
            }

            // In Proporcional mode this applies the recorded widths to the real columns through
            // the new fractions; in None mode only the lists change.
            this.AdjustColumnWidth();
         }
      }

      /// <summary>
      /// Rebuilds both lists from the current columns: each width as it is, and each fraction as
      /// width over total, e.g. widths 100 and 300 give 0.25 and 0.75.
      /// </summary>
      private void RefillColumnsWidth() {
         double nSumatorio = 0;
         m_lColumnsWidth.Clear();
         foreach(ColumnHeader oCol in this.Columns) {
            m_lColumnsWidth.Add(oCol.Width);
            nSumatorio += oCol.Width;
         }

         m_lColumnsPercents.Clear();
         double nPercent;
         foreach(ColumnHeader oCol in this.Columns) {
            nPercent = oCol.Width / nSumatorio;
            m_lColumnsPercents.Add(nPercent);
         }
      }

      /// <summary>
      /// Refits the columns to the client width according to the spring mode. IgnoreEvents is
      /// raised so the width changes made here do not re-enter OnColumnWidthChanged, and layout is
      /// suspended while they are applied.
      /// </summary>
      private void AdjustColumnWidth() {
         IgnoreEvents = true;
         this.SuspendLayout();
         try {
            if(m_lColumnsWidth.Count != this.Columns.Count) {
               RefillColumnsWidth();
            }

            if(m_oColumnSpringMode != eColumnSpringMode.None) {
               double nTotalWidth = 0;

               foreach(double nWidth in m_lColumnsWidth) {
                  double nDWidth = nWidth;
                  nTotalWidth += nDWidth;
               }

               Rectangle oRect;
               // The available width is the control width minus both 3D borders and minus the
               // width of the rectangle the helper reports for the vertical scroll bar.
               LORVETEC.Graphics.Win32.Win32.IsScrollBarVisible(this.Handle, LORVETEC.Graphics.Win32.Win32.eScrollBarType.SB_VERT, out oRect);
               int nBorder3DWidth = SystemInformation.Border3DSize.Width;
               int nNewWidth = this.Width - 2*nBorder3DWidth - oRect.Width;
               int nOldWidth = 0;
               if(m_oColumnSpringMode == eColumnSpringMode.Proporcional) {
                  // Each column gets its truncated share and the last one also takes the pixels
                  // lost to truncation, so the widths add up exactly. For 401 pixels and fractions
                  // 0.25, 0.5 and 0.25, the shares 100.25, 200.5 and 100.25 truncate to a working
                  // total of 400, and the last column gets 100.25 + 1, giving widths 100, 200 and
                  // 101.
                  int nWorkingWidth = 0;
                  for(int i = 0; i < this.Columns.Count; i++) {
                     ColumnHeader oCol = this.Columns[i];
                     double nAux = nNewWidth * m_lColumnsPercents[i];
                     nWorkingWidth += (int)nAux;
                     if(i == this.Columns.Count - 1)
                        nAux += nNewWidth - nWorkingWidth;

                     m_lColumnsWidth[i] = nAux;
                     oCol.Width = (int)nAux;
                  }
               } else if(m_oColumnSpringMode == eColumnSpringMode.SingleColumn) {
                  // An unset or out-of-range spring index falls back to the last column.
                  int nColumnAdjustIndex = m_nColumnSpringIndex;
                  if(nColumnAdjustIndex < 0 || nColumnAdjustIndex >= this.Columns.Count)
                     nColumnAdjustIndex = this.Columns.Count - 1;
                  for(int i = 0; i < this.Columns.Count; i++) {
                     if(i != nColumnAdjustIndex)
                        nOldWidth += (int)m_lColumnsWidth[i];
                  }
                  // The spring column gets what the other columns leave, never less than zero: 500
                  // pixels with the others at 120 and 80 leaves 300.
                  int nNewColumnWidth = nNewWidth - nOldWidth;
                  if(nNewColumnWidth < 0)
                     nNewColumnWidth = 0;
                  m_lColumnsWidth[nColumnAdjustIndex] = nNewColumnWidth;
                  for(int i = 0; i < this.Columns.Count; i++) {
                     this.Columns[i].Width = (int)m_lColumnsWidth[i];
                  }
                  // Refilling afterwards recomputes the fractions from the widths just applied.
                  this.RefillColumnsWidth();
               }
            }
         } catch {

         }
         // An exception while refitting is swallowed by the empty catch, and layout and the event
         // counter are restored here whether or not one occurred.
         this.ResumeLayout(false);
         IgnoreEvents = false;
      }

      /// <summary>
      /// Returns the index of the column whose right edge lies within one pixel of the cursor X, or
      /// -1. Edges start from minus the horizontal scroll position so they match the screen: with
      /// widths 100 and 80 and no scrolling, X from 99 to 101 hits column 0 and 179 to 181 hits
      /// column 1.
      /// </summary>
      private int PointInGridLine(Point oClientCursorPos) {
         int nIndexCol = -1;
         int n = -LORVETEC.Graphics.Win32.Win32.GetScrollPos(Handle, LORVETEC.Graphics.Win32.Win32.eScrollBarType.SB_HORZ);
         foreach(ColumnHeader oCol in this.Columns) {
            n += oCol.Width;
            if(oClientCursorPos.X > n - 2 && oClientCursorPos.X < n + 2) {
               nIndexCol = oCol.Index;
               break;
            }
         }

         return nIndexCol;
      }

      /// <summary>
      /// Draws a vertical XOR line in screen coordinates as tall as the control; drawing it again
      /// at the same point erases it.
      /// </summary>
      void ReverseLine(Point oBeginPoint) {
         Point oEndPoint = new Point(oBeginPoint.X, oBeginPoint.Y + this.Height);
         ControlPaint.DrawReversibleLine(oBeginPoint, oEndPoint, Color.Black);
      }

      private void ReverseCursorLine() {
         ReverseCursorLine(false);
      }

      /// <summary>
      /// Erases the line from the previous call. Unless bFinal is set, it then draws a new line at
      /// the cursor's screen X and stores that point so the next call can erase it.
      /// </summary>
      private void ReverseCursorLine(bool bFinal) {
         if(m_oLastReversedPoint.HasValue) {
            this.ReverseLine(m_oLastReversedPoint.Value);
            m_oLastReversedPoint = null;
         }
         if(!bFinal) {
            Point pointInClient = this.PointToScreen(this.Location);
            m_oLastReversedPoint = new Point(Cursor.Position.X, pointInClient.Y);
            ReverseLine(m_oLastReversedPoint.Value);
         }
      }

      /// <summary>
      /// The IgnoreEvents test lets the checks that WndProc sets on each selected row pass through
      /// with the value it assigned.
      /// </summary>
      protected override void OnItemCheck(ItemCheckEventArgs e) {
         // With several rows selected the native toggle from a mouse click is cancelled when auto
         // change is on, because WndProc already set every selected row's check.
         if(!IgnoreEvents && m_bAutoChangeSelectionCheck && (Control.MouseButtons & MouseButtons.Left) != 0 && SelectedItems.Count > 1) {
            e.NewValue = e.CurrentValue;
         }

         base.OnItemCheck(e);
      }

      protected override void OnItemChecked(ItemCheckedEventArgs e) {
         base.OnItemChecked(e);
      }

      /// <summary>
      /// For the sorted column, draws the background, the ascending or descending arrow in a left
      /// strip as wide as the image, and the header text in the rest; every other header is drawn
      /// by the control.
      /// </summary>
      protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e) {
         if(m_oComparer != null && this.Sorting != SortOrder.None && e.ColumnIndex == m_oComparer.ColumnIndex) {
            Image oImage = null;
            if(this.Sorting == SortOrder.Ascending)
               oImage = g_oSortAscendingImage;
            else
               oImage = g_oSortDescendingImage;
            e.DrawBackground();
            Rectangle oImageRect = e.Bounds;
            oImageRect.Width = oImage.Width;
            Rectangle oStringRect = e.Bounds;
            oStringRect.X += oImageRect.Width;
            oStringRect.Width -= oImageRect.Width;
            DrawingUtils.DrawCenteredImage(e.Graphics, oImage, oImageRect);
            e.Graphics.DrawString(this.Columns[e.ColumnIndex].Text, e.Font, new SolidBrush(e.ForeColor), oStringRect, g_oColumnHeaderStringFormat);
         } else {
            e.DrawDefault = true;
         }
      }

      /// <summary>
      /// Items are drawn natively; owner drawing is used only for the headers.
      /// </summary>
      protected override void OnDrawItem(DrawListViewItemEventArgs e) {
         e.DrawDefault = true;
         base.OnDrawItem(e);
      }

      /// <summary>
      /// With auto-sorting on, repeated clicks on the same column step Sorting from Ascending (1)
      /// to Descending (2). After Descending it returns to None if AllowNoSorting is set, otherwise
      /// to Ascending. A click on a different column makes it the sort column and starts at
      /// Ascending.
      /// </summary>
      protected override void OnColumnClick(ColumnClickEventArgs e) {
         if(m_bAutoSortColumns && m_oComparer != null) {
            this.IgnoreEvents = true;
            int nOrderNew = (int)this.Sorting + 1;
            if(m_oComparer.ColumnIndex != e.Column) {
               m_oComparer.ColumnIndex = e.Column;
               nOrderNew = (int)(SortOrder.Ascending);
            }

            // From Descending the step gives 3, which is past the last order and wraps here.
            if(nOrderNew > (int)SortOrder.Descending) {
               if(m_oComparer.AllowNoSorting) {
                  nOrderNew = (int)SortOrder.None;
               } else {
                  nOrderNew = (int)SortOrder.Ascending;
               }
            }

            Sorting = (SortOrder)nOrderNew;
            IgnoreEvents = false;
         }
         base.OnColumnClick(e);

         // Repaints so the header arrow follows the new order.
         this.Refresh();
      }
      #endregion
      #region IMPLEMENTATION ORDERING FUNCIONALITY
      //---------------------------------------------------
      [DefaultValue(SortOrder.None)]
      public virtual new SortOrder Sorting {
         get { return m_oSortOrder; }
         // None is kept only in this class, so the base control keeps its last order while Compare
         // reports every pair equal.
         set {
            SortOrder soPrev = m_oSortOrder;
            m_oSortOrder = value;
            if(m_oSortOrder != SortOrder.None)
               base.Sorting = m_oSortOrder;

            // Sort is called directly when the order is None or unchanged, so re-sorting does not
            // depend on the base control seeing a change; SortingColumn relies on this.
            if(m_oSortOrder == SortOrder.None || soPrev == m_oSortOrder) {
               this.Sort();
            }

            // SortingChanged fires on every assignment, even when the value is the same.
            OnSortingChanged();
         }
      }

      //---------------------------------------------------
      [DefaultValue(0)]
      public virtual int SortingColumn {
         get {
            if(m_oComparer == null)
               return 0;
            return m_oComparer.ColumnIndex;
         }
         // Reassigning the current order after changing the column takes the unchanged-order
         // branch of Sorting, which calls Sort.
         set {
            if(m_oComparer != null) {
               m_oComparer.ColumnIndex = value;
               Sorting = this.Sorting;
            }
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public cComparer Comparer {
         get { return m_oComparer; }
         // Binds the comparer to this list and installs it as the item sorter. A null value clears
         // the field, so the ListViewItemSorter setter then passes null to the base.
         set {
            m_oComparer = value;
            if(m_oComparer != null) {
               m_oComparer.ListView = this;
            }
            ListViewItemSorter = m_oComparer;
         }
      }

      public new IComparer ListViewItemSorter {
         get { return base.ListViewItemSorter; }
         // A null sorter is replaced by the current comparer, so clearing the sorter restores the
         // column comparer while one is set.
         set {
            if(value == null)
               value = m_oComparer;
            base.ListViewItemSorter = value;
         }
      }

      //****************************************************************************
      private EventHandler m_oSortingChangedHandler;
      /// <summary>
      /// Add and remove are marked synchronized, so calls from different threads are serialized.
      /// </summary>
      public event System.EventHandler SortingChanged {
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
         add {
            m_oSortingChangedHandler += value;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
         remove {
            m_oSortingChangedHandler -= value;
         }
      }

      /// <summary>
      /// Raised with null event arguments.
      /// </summary>
      protected virtual void OnSortingChanged() {
         if(m_oSortingChangedHandler != null)
            m_oSortingChangedHandler(this, null);
      }
      #endregion
      #region IMPLEMENTATION CHECK ITEMS
      /// <summary>
      /// Intercepts raw mouse messages. A left button press starts a grid-line resize or toggles
      /// the checks of all selected rows, and button up ends the resize. Mouse moves track the
      /// resize or set the cursor, and double clicks are dropped. Any message returned from early
      /// never reaches the native control.
      /// </summary>
      protected override void WndProc(ref System.Windows.Forms.Message m) {
         if(m.Msg == LORVETEC.Graphics.Win32.Win32.WM_LBUTTONDOWN) {
            // lParam packs the client coordinates of the cursor.
            Point oPoint = LORVETEC.Graphics.Win32.Win32.LONGTOPOINT((int)m.LParam);
            if(m_bGridLinesColumnResize && m_nResizingColumn == -1) {
               m_nResizingColumn = PointInGridLine(oPoint);
               if(m_nResizingColumn >= 0) {
                  // Capture keeps mouse messages coming while the cursor is dragged outside the
                  // control, and returning skips native handling so the click does not select an
                  // item.
                  this.Capture = true;
                  m.Result = IntPtr.Zero;
                  return;
               }
            }
            if(this.CheckBoxes && m_bAutoChangeSelectionCheck && this.SelectedItems.Count > 1) {
               ListViewHitTestInfo oHit = this.HitTest(oPoint);
               // Only a click on the check box image, outside the label, with more than one row
               // selected toggles them together. Every selected row takes the inverse of the
               // clicked row's state, so clicking an unchecked box checks them all.
               if(oHit.Location.HasFlag(ListViewHitTestLocations.StateImage) && oHit.Item != null) {
                  if(!oHit.Item.GetBounds(ItemBoundsPortion.Label).Contains(oPoint)) {
                     bool bChecked = !oHit.Item.Checked;
                     // Raised so OnItemCheck keeps each programmatic change as set.
                     IgnoreEvents = true;
                     foreach(ListViewItem oItem in this.SelectedItems) {
                        oItem.Checked = bChecked;
                     }
                     IgnoreEvents = false;

                     // Returning keeps the native control from toggling the clicked box again.
                     return;
                  }
               }
            }
         } else if(m.Msg == LORVETEC.Graphics.Win32.Win32.WM_LBUTTONUP) {
            if(m_nResizingColumn >= 0) {
               Point oPoint = LORVETEC.Graphics.Win32.Win32.LONGTOPOINT((int)m.LParam);
               // This gives the on-screen right edge of the resized column, as in PointInGridLine,
               // and the cursor's distance from it is added to the width. Releasing 30 pixels
               // right of the edge widens the column by 30, and OnColumnWidthChanged then takes
               // that from the next column.
               int nXCol = -LORVETEC.Graphics.Win32.Win32.GetScrollPos(Handle, LORVETEC.Graphics.Win32.Win32.eScrollBarType.SB_HORZ);
               for(int i = 0; i <= m_nResizingColumn; i++)
                  nXCol += this.Columns[i].Width;
               ColumnHeader oCol = this.Columns[m_nResizingColumn];
               int nDif = oPoint.X - nXCol;
               oCol.Width += nDif;
               m_nResizingColumn = -1;
               // Erases the guide line without drawing a new one.
               ReverseCursorLine(true);
               this.Capture = false;
               this.Refresh();
            }
         } else if(m.Msg == LORVETEC.Graphics.Win32.Win32.WM_MOUSEMOVE) {
            if(m_nResizingColumn >= 0) {
               // Moves the guide line to follow the cursor.
               this.ReverseCursorLine();
            } else if(m_bGridLinesColumnResize) {
               Point oPoint = LORVETEC.Graphics.Win32.Win32.LONGTOPOINT((int)m.LParam);
               if(PointInGridLine(oPoint) >= 0)
                  this.Cursor = Cursors.VSplit;
               else
                  this.Cursor = Cursors.Default;
            }
         } else if(m.Msg == LORVETEC.Graphics.Win32.Win32.WM_LBUTTONDBLCLK) {
            // Double clicks never reach the base handler.
            return;
         }

         base.WndProc(ref m);
      }
      #endregion
      #region MÉTODOS
      //*************************************************
      /// <summary>
      /// Chequea un item de la lista.
      /// </summary>
      /// <param name="oItem">Item de la lista a chequear</param>
      /// <param name="bValue">Valor del chequeo</param>
      public void Check(ListViewItem oItem, bool bValue) {
         // Sets only the item's state-image bits through LVM_SETITEMSTATE, with the item index in
         // wParam. Because stateMask limits the change to those bits, selection and focus are left
         // as they are.
         LVITEM oLvItem = new LVITEM();
         oLvItem.stateMask = LVIF_STATEIMAGEMASK;
         oLvItem.state = (bValue ? LVIS_CHECKED : LVIS_UNCHECKED);
         oLvItem.mask = LVIF_STATE;
         SendMessage(this.Handle, LVM_SETITEMSTATE, oItem.Index, ref oLvItem);
      }
      #endregion
   }
   //**************************************************************************************
}
