/*
 * A two-pane picker control: each object the caller adds is wrapped in a cListItem stored in
 * m_mItems under a new Guid, and each ListViewItem's Tag holds only that Guid. Moving an item
 * between the available and selected lists removes its ListViewItem from one list and adds a new
 * one with the same Guid to the other; the dictionary entry itself stays put. Most mutations end
 * in RefreshDialog, which sets the four buttons from current counts and highlights, fits the
 * single column and re-sorts when Sorted is on. A highlight change in either list clears the other
 * list's highlight and then raises SelectionChanged.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Data;

#endregion

namespace LORVETEC.Utils.GUI.CommonControls
{
	//**********************************************************
	
	public class cDoubleListChooser : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox m_stMain;
		private System.Windows.Forms.GroupBox m_stAvailableElements;
		private System.Windows.Forms.GroupBox m_stSelectedItems;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button m_btRemove;
		private System.Windows.Forms.Button m_btAdd;
		private System.Windows.Forms.ListView m_lvAvailable;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ListView m_lvSelected;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button m_btRemoveAll;
		private System.Windows.Forms.Button m_btAddAll;
		
		private bool						m_bAllowEdit;
		private bool						m_bSorted;
		private string						m_displayMember;
		/// <summary>
		/// Holds every wrapper in either list, keyed by its Guid; entries are added by AddItem and
		/// removed only by Clear, so moving items between lists never touches this map.
		/// </summary>
		private Dictionary<Guid, cListItem>	m_mItems;
        private EventHandler                m_fnSelectionChanged;   // To see if there are any subscribers
		
		//--------------------------------------------------------

		class cListItem
		{
			/// <summary>
			/// m_object is the caller's object as passed in; m_id is a new Guid per wrapper, so
			/// adding the same object twice gives two independent entries.
			/// </summary>
			public object		m_object;
			public Guid			m_id;
			
			public cListItem(object obj)
			{
				m_id		= Guid.NewGuid();
				m_object	= obj;
			}

			/// <summary>
			/// Reflection finds only a public instance field named displayMember, not a property; a
			/// null field value gives an empty string and no such field falls back to ToString.
			/// Example: with the default "Name" and an object exposing Name only as a property,
			/// GetField returns null and ToString supplies the label.
			/// </summary>
			public string GetName(string displayMember)
			{
				FieldInfo pFI	= m_object.GetType().GetField(displayMember);
				if (pFI != null)
				{
					object pValue	= pFI.GetValue(m_object);
					return pValue != null ? pValue.ToString() : string.Empty;
				}
				
				return m_object.ToString();
			}
		};

		//--------------------------------------------------------
		
        public event EventHandler SelectionChanged
        {
            // Instance accessors marked Synchronized lock on the control itself, so concurrent
            // subscribe and unsubscribe calls cannot lose a handler from m_fnSelectionChanged.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_fnSelectionChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_fnSelectionChanged -= value;
            }
        }

		//--------------------------------------------------------

		public bool AllowEdit 
		{ 
			get { return m_bAllowEdit; } 
			// Setting the value only stores it and refreshes the buttons and column width.
			set { m_bAllowEdit = value; RefreshDialog(); } 
		}

		//--------------------------------------------------------

		public bool Sorted
		{ 
			get { return m_bSorted; }
			set 
			{ 
				m_bSorted				= value;
				// Ascending sorting orders rows by their text, which is the GetName label.
				m_lvAvailable.Sorting	= m_bSorted ? System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.None;
				m_lvSelected.Sorting	= m_bSorted ? System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.None;				
				RefreshDialog(); 
			}
		}

		//--------------------------------------------------------
		
		public string Caption 
		{ 
			get 
			{
				return m_stMain.Text;
			}

			set 
			{
				m_stMain.Text = value;
			}
		}

		//--------------------------------------------------------

		public string AvailableItemsCaption 
		{ 
			get 
			{
				return m_stAvailableElements.Text;
			}

			set 
			{
				m_stAvailableElements.Text = value;
			}
		}

		//--------------------------------------------------------

		public string SelectedItemsCaption 
		{ 
			get 
			{
				return m_stSelectedItems.Text;
			}

			set 
			{
				m_stSelectedItems.Text = value;
			}
		}

		//--------------------------------------------------------

		public string DisplayMember 
		{
			get { return m_displayMember; }
			set 
			{ 
				// Relabels existing rows in place in both lists; their Tags are unchanged, so each
				// row keeps its wrapper.
				m_displayMember = value;
				
				for (int i = 0; i < m_lvAvailable.Items.Count; i++)
				{
					ListViewItem pItem	= m_lvAvailable.Items[i];
					cListItem pListItem	= m_mItems[(Guid)pItem.Tag];
					if (pListItem != null)
					{
						pItem.Text = pListItem.GetName(m_displayMember);
					}				
				}
				
				for (int i = 0; i < m_lvSelected.Items.Count; i++)
				{
					ListViewItem pItem	= m_lvSelected.Items[i];
					cListItem pListItem	= m_mItems[(Guid)pItem.Tag];
					if (pListItem != null)
					{
						pItem.Text = pListItem.GetName(m_displayMember);
					}				
				}
			}
		}
		
		//--------------------------------------------------------
		
		public object[] SelectedItems
		{
			get 
			{	
				// The capacity of 51 is only an initial size; the list grows as needed.
				List<System.Object> pObjs	 = new List<System.Object>(51);
				foreach (ListViewItem pLVItem in m_lvSelected.Items)
				{
					cListItem pItem = m_mItems[(Guid)pLVItem.Tag];
					if (pItem != null)
					{
						pObjs.Add(pItem.m_object);
					}
				}
				
				// An empty selected list gives null rather than an empty array, so callers must
				// check for null.
				if (pObjs.Count > 0)
				{
					return pObjs.ToArray();
				}

				return null;
			}
		}

		//--------------------------------------------------------

		public object[] UnselectedItems
		{
			get 
			{
				// Reads the available list in on-screen order; like SelectedItems, it returns null
				// when that list is empty.
				List<System.Object> pObjs	 = new List<System.Object>(51);

				foreach (ListViewItem pLVItem in m_lvAvailable.Items)
				{
					cListItem pItem = m_mItems[(Guid)pLVItem.Tag];
					if (pItem != null)
					{
						pObjs.Add(pItem.m_object);
					}
				}

				if (pObjs.Count > 0)
				{
					return pObjs.ToArray();
				}
				
				return null;
			}
		}

		//--------------------------------------------------------

		public cDoubleListChooser()
		{
			// Fields are set before InitializeComponent, and RefreshDialog must run after it
			// because it reads the buttons, lists and columns that InitializeComponent creates.
			m_mItems			= new Dictionary<Guid, cListItem>(51);
			m_displayMember		= "Name";
			m_bSorted			= false;
            m_fnSelectionChanged                  = null;
			
			InitializeComponent();
			RefreshDialog();
		}

		//--------------------------------------------------------
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		//--------------------------------------------------------

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cDoubleListChooser));
            this.m_stMain = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_stSelectedItems = new System.Windows.Forms.GroupBox();
            this.m_lvSelected = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.m_stAvailableElements = new System.Windows.Forms.GroupBox();
            this.m_lvAvailable = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_btRemoveAll = new System.Windows.Forms.Button();
            this.m_btAddAll = new System.Windows.Forms.Button();
            this.m_btRemove = new System.Windows.Forms.Button();
            this.m_btAdd = new System.Windows.Forms.Button();
            this.m_stMain.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.m_stSelectedItems.SuspendLayout();
            this.m_stAvailableElements.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stMain
            // 
            this.m_stMain.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.m_stMain, "m_stMain");
            this.m_stMain.Name = "m_stMain";
            this.m_stMain.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_stSelectedItems, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_stAvailableElements, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_stSelectedItems
            // 
            this.m_stSelectedItems.Controls.Add(this.m_lvSelected);
            resources.ApplyResources(this.m_stSelectedItems, "m_stSelectedItems");
            this.m_stSelectedItems.Name = "m_stSelectedItems";
            this.m_stSelectedItems.TabStop = false;
            // 
            // m_lvSelected
            // 
            this.m_lvSelected.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            resources.ApplyResources(this.m_lvSelected, "m_lvSelected");
            this.m_lvSelected.FullRowSelect = true;
            this.m_lvSelected.GridLines = true;
            this.m_lvSelected.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvSelected.HideSelection = false;
            this.m_lvSelected.Name = "m_lvSelected";
            this.m_lvSelected.UseCompatibleStateImageBehavior = false;
            this.m_lvSelected.View = System.Windows.Forms.View.Details;
            this.m_lvSelected.DoubleClick += new System.EventHandler(this.m_btRemove_Click);
            this.m_lvSelected.SelectedIndexChanged += new System.EventHandler(this.m_lvSelected_SelectedIndexChanged);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // m_stAvailableElements
            // 
            this.m_stAvailableElements.Controls.Add(this.m_lvAvailable);
            resources.ApplyResources(this.m_stAvailableElements, "m_stAvailableElements");
            this.m_stAvailableElements.Name = "m_stAvailableElements";
            this.m_stAvailableElements.TabStop = false;
            // 
            // m_lvAvailable
            // 
            this.m_lvAvailable.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            resources.ApplyResources(this.m_lvAvailable, "m_lvAvailable");
            this.m_lvAvailable.FullRowSelect = true;
            this.m_lvAvailable.GridLines = true;
            this.m_lvAvailable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvAvailable.HideSelection = false;
            this.m_lvAvailable.Name = "m_lvAvailable";
            this.m_lvAvailable.UseCompatibleStateImageBehavior = false;
            this.m_lvAvailable.View = System.Windows.Forms.View.Details;
            this.m_lvAvailable.DoubleClick += new System.EventHandler(this.m_btAdd_Click);
            this.m_lvAvailable.SelectedIndexChanged += new System.EventHandler(this.m_lvAvailable_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_btRemoveAll);
            this.panel1.Controls.Add(this.m_btAddAll);
            this.panel1.Controls.Add(this.m_btRemove);
            this.panel1.Controls.Add(this.m_btAdd);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_btRemoveAll
            // 
            resources.ApplyResources(this.m_btRemoveAll, "m_btRemoveAll");
            this.m_btRemoveAll.Image = global::LORVETEC.Utils.GUI.Properties.Resources.DoubleLeft;
            this.m_btRemoveAll.Name = "m_btRemoveAll";
            this.m_btRemoveAll.Click += new System.EventHandler(this.m_btRemoveAll_Click);
            // 
            // m_btAddAll
            // 
            resources.ApplyResources(this.m_btAddAll, "m_btAddAll");
            this.m_btAddAll.Image = global::LORVETEC.Utils.GUI.Properties.Resources.DoubleRight;
            this.m_btAddAll.Name = "m_btAddAll";
            this.m_btAddAll.Click += new System.EventHandler(this.m_btAddAll_Click);
            // 
            // m_btRemove
            // 
            resources.ApplyResources(this.m_btRemove, "m_btRemove");
            this.m_btRemove.Image = global::LORVETEC.Utils.GUI.Properties.Resources.Left;
            this.m_btRemove.Name = "m_btRemove";
            this.m_btRemove.Click += new System.EventHandler(this.m_btRemove_Click);
            // 
            // m_btAdd
            // 
            resources.ApplyResources(this.m_btAdd, "m_btAdd");
            this.m_btAdd.Image = global::LORVETEC.Utils.GUI.Properties.Resources.Right;
            this.m_btAdd.Name = "m_btAdd";
            this.m_btAdd.Click += new System.EventHandler(this.m_btAdd_Click);
            // 
            // cDoubleListChooser
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stMain);
            this.Name = "cDoubleListChooser";
            this.Resize += new System.EventHandler(this.cDoubleListChooser_Resize);
            this.SizeChanged += new System.EventHandler(this.cDoubleListChooser_Resize);
            this.m_stMain.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.m_stSelectedItems.ResumeLayout(false);
            this.m_stAvailableElements.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		
		//--------------------------------------------------------
		
		public void AddItem(object obj)
		{
			// The public overloads refresh after each single item; bSelected chooses the target
			// list.
			AddItem(obj, false, true);
		}

		//--------------------------------------------------------

		public void AddItem(object obj, bool bSelected)
		{
			AddItem(obj, bSelected, true);
		}

		//--------------------------------------------------------

		public void AddItems(IEnumerable<object> pObjs)
		{
			AddItems(pObjs, false);
		}

		//--------------------------------------------------------
		
		public void AddItems(IEnumerable<object> pObjs, bool bSelected)
		{
			// Each item is added with refresh suppressed and one RefreshDialog follows, so adding
			// 100 objects refreshes once instead of 100 times.
			foreach (object pObj in pObjs)
			{
				AddItem(pObj, bSelected, false);
			}

			RefreshDialog();
		}

		//--------------------------------------------------------

		public void Clear()
		{
			// Clearing the map as well as both lists discards every earlier Guid.
			m_mItems.Clear();
			m_lvSelected.Items.Clear();
			m_lvAvailable.Items.Clear();
			RefreshDialog();
		}
		
		//--------------------------------------------------------

		public void SelectItem(object obj)
		{
			// Only the available list is searched, so an object already in the selected list is
			// left as it is; the first match is moved and the break right after the removal ends
			// the enumeration, so later duplicates stay available.
			foreach (ListViewItem pItem in m_lvAvailable.Items)
			{
				cListItem pListItem = m_mItems[(Guid)pItem.Tag];
				if (pListItem != null)
				{
					if (IsSameObject(pListItem.m_object, obj))
					{
						m_lvAvailable.Items.Remove(pItem);
						ListViewItem pLVIItem	= m_lvSelected.Items.Add(pListItem.GetName(m_displayMember));
						pLVIItem.Tag			= pListItem.m_id;						
						RefreshDialog();
						break;
					}
				}
			}
		}
		
		//--------------------------------------------------------

		private void cDoubleListChooser_Resize(object sender, System.EventArgs e)
		{
			RefreshDialog();
		}

		//--------------------------------------------------------
		
		private void m_lvAvailable_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The guard makes the two lists' highlights exclusive without looping back: clearing
			// the other list leaves that list with no highlight, so its handler skips clearing
			// this one.
			if (m_lvAvailable.SelectedIndices.Count > 0)
			{
				m_lvSelected.SelectedIndices.Clear();
			}			
			RefreshDialog();

            if (m_fnSelectionChanged != null)						// If there are any subscribers
                m_fnSelectionChanged(this, e);					// Raise the event
		}

		//--------------------------------------------------------

		private void m_lvSelected_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_lvSelected.SelectedIndices.Count > 0)
			{
				m_lvAvailable.SelectedIndices.Clear();
			}			
			RefreshDialog();

            if (m_fnSelectionChanged != null) // If there are any subscribers
                m_fnSelectionChanged(this, e);// Raise the event
		}

		//--------------------------------------------------------
		
		private void m_btAdd_Click(object sender, System.EventArgs e)
		{
			// Wrappers are collected first and appended afterwards, and each new row in the
			// selected list gets the same Guid as the row it replaces; a double-click on the
			// available list also runs this handler.
			List<cListItem> pItems	 = new List<cListItem>(51);
			foreach (ListViewItem pLVItem in m_lvAvailable.SelectedItems)
			{
				cListItem pItem = m_mItems[(Guid)pLVItem.Tag];
				if (pItem != null)
				{
					pItems.Add(pItem);
				}

				m_lvAvailable.Items.Remove(pLVItem);
			}

			foreach (cListItem pItem in pItems)
			{
				ListViewItem pLVItem = m_lvSelected.Items.Add(pItem.GetName(m_displayMember));
				pLVItem.Tag			 = pItem.m_id;
			}
			
			RefreshDialog();
		}

		//--------------------------------------------------------

		private void m_btRemove_Click(object sender, System.EventArgs e)
		{
			// Mirror of m_btAdd_Click: highlighted selected rows return to the available list with
			// their Guids, and a double-click on the selected list also runs this handler.
			List<cListItem> pItems	 = new List<cListItem>(51);
			foreach (ListViewItem pLVItem in m_lvSelected.SelectedItems)
			{
				cListItem pItem = m_mItems[(Guid)pLVItem.Tag];
				if (pItem != null)
				{
					pItems.Add(pItem);
				}

				m_lvSelected.Items.Remove(pLVItem);
			}

			foreach (cListItem pItem in pItems)
			{
				ListViewItem pLVItem = m_lvAvailable.Items.Add(pItem.GetName(m_displayMember));
				pLVItem.Tag			 = pItem.m_id;
			}
			
			RefreshDialog();
		}

		//--------------------------------------------------------

		private void m_btAddAll_Click(object sender, System.EventArgs e)
		{
			// Highlights every available row so that m_btAdd_Click moves them all; the null event
			// argument is not read there.
			foreach (ListViewItem pItem in m_lvAvailable.Items)
			{
				pItem.Selected = true;
			}
			
			m_btAdd_Click(this, null);
		}

		//--------------------------------------------------------

		private void m_btRemoveAll_Click(object sender, System.EventArgs e)
		{
			// Highlights every selected row so that m_btRemove_Click moves them all back.
			foreach (ListViewItem pItem in m_lvSelected.Items)
			{
				pItem.Selected = true;
			}
			
			m_btRemove_Click(this, null);
		}

		//--------------------------------------------------------

		private void RefreshDialog()
		{
			// Single moves need a highlight and bulk moves only a non-empty list. Example: 3
			// available rows with none highlighted leaves Add disabled and Add All enabled.
			m_btAdd.Enabled			= (m_lvAvailable.SelectedIndices.Count > 0);
			m_btRemove.Enabled		= (m_lvSelected.SelectedIndices.Count > 0);
			m_btAddAll.Enabled		= (m_lvAvailable.Items.Count > 0);
			m_btRemoveAll.Enabled	= (m_lvSelected.Items.Count > 0);

			// Each list has exactly one column, created in InitializeComponent; it is sized to the
			// list width less 4 pixels, and Resize and SizeChanged both route here so it follows
			// the control's size.
			m_lvAvailable.Columns[0].Width	= m_lvAvailable.Width - 4;
			m_lvSelected.Columns[0].Width	= m_lvSelected.Width - 4;

			// Rows are appended at the end, so Sort puts them back in order after each change
			// while Sorted is on.
			if (m_bSorted)
			{
				m_lvAvailable.Sort();
				m_lvSelected.Sort();
			}
		}

		//--------------------------------------------------------

		private void AddItem(object obj, bool bSelected, bool bRefresh)
		{
			// The Guid is fresh, so the dictionary Add cannot meet a duplicate key even for an
			// object already present.
			cListItem pListItem		= new cListItem(obj);
			m_mItems.Add(pListItem.m_id, pListItem);

			ListView pListView		= bSelected ? m_lvSelected : m_lvAvailable;
			ListViewItem pLVItem	= pListView.Items.Add(pListItem.GetName(m_displayMember));
			pLVItem.Tag				= pListItem.m_id;
						
			if (bRefresh)
			{
				RefreshDialog();
			}
		}

		//--------------------------------------------------------

		private bool IsSameObject(object obj1, object obj2)
		{
			// obj1 comes from a wrapper; a null obj2 takes obj1's type, so it reaches
			// obj1.Equals(null). Different runtime types give false before Equals runs, so a boxed
			// int 1 and a boxed long 1 do not match, while two separate string instances holding
			// "abc" do.
			Type pType1	= obj1.GetType() ;
			Type pType2	= obj2 != null ? obj2.GetType() : pType1;
			if (pType1 == pType2)
			{
				if (pType1 == typeof(string))
				{
					return (string)obj1 == (string)obj2;
				}
				else
				{
					return obj1.Equals(obj2);
				}
			}

			return false;
		}

		//--------------------------------------------------------
	}

	//**********************************************************
}
