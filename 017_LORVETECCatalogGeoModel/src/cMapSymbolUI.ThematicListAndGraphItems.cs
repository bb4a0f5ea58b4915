/*
 * Builds pieces of the symbol property page: a list view filled from a thematic symbol's entries,
 * a comparer that orders mixed values numerically where it can, and one row of edit controls for
 * each graph item. LoadSymbol rebuilds the columns for the thematic type and tags each row with an
 * index into ThSymbols. The comparer converts its values once, when it is constructed, so Compare
 * only handles objects from the array it was built with. Each _cGraphItemUI puts its controls on a
 * panel and uses the owning cMapSymbolUI's tooltip, topmost preview panel, graph item list and
 * selected graph type. UpdateInterfaceUI has to run after the graph type changes so the row shows
 * the right controls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Data;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	public partial class cMapSymbolUI : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private partial class MyListView : ListView
		{
			/// <summary>
			/// Rebuilds the view from scratch. The first cell of every row is left empty, and each
			/// row's Tag holds the index of its entry in oSymbol.ThSymbols. m_oSymbolTHM is set
			/// only when there is at least one entry; with a null or empty list it keeps its
			/// earlier value.
			/// </summary>
			public void LoadSymbol(cMapSymbolTHM oSymbol) 
			{
				Cursor.Current = Cursors.WaitCursor;
				// Clear removes the columns as well as the items, which is why every column is
				// added again below.
				this.Clear();
				BeginUpdate();

				ColumnHeader oDynamicCs1 = null;
				ColumnHeader oDynamicCs2 = null;

				ColumnHeader oFixedCs = new ColumnHeader();
				oFixedCs.Text = ResourceHelper.GetString("Thematics.SymbolTitle");
				oFixedCs.Width = 110;
				this.Columns.Add(oFixedCs);

				// Any other thematic type gets only the fixed column.
				switch (oSymbol.ThematicType) 
				{
					case eThematicTypes.ExactValue:
						oDynamicCs1 = new ColumnHeader();
						oDynamicCs1.Text = ResourceHelper.GetString("Thematics.ValueTitle");
						oDynamicCs1.Width = 242;
						break;
					case eThematicTypes.RangeValues:
						oDynamicCs1 = new ColumnHeader();
						oDynamicCs1.Text = ResourceHelper.GetString("Thematics.MinValueTitle");
						oDynamicCs1.Width = 121;
						oDynamicCs2 = new ColumnHeader();
						oDynamicCs2.Text = ResourceHelper.GetString("Thematics.MaxValueTitle");
						oDynamicCs2.Width = 121;
						break;
					case eThematicTypes.UserData:
						oDynamicCs1 = new ColumnHeader();
						oDynamicCs1.Text = ResourceHelper.GetString("Thematics.ValueTitle");
						oDynamicCs1.Width = 242;
						break;
				}

				if (oDynamicCs1 != null) Columns.Add(oDynamicCs1);
				if (oDynamicCs2 != null) Columns.Add(oDynamicCs2);

				if (oSymbol.ThSymbols != null && oSymbol.ThSymbols.Count > 0) 
				{
					int iItem = 0;
					int iCount = oSymbol.ThSymbols.Count;
					cMapSymbolTHM.cThSymbol oCurrSymb, oNextSymb;
					string strMinValue, strMaxValue;
					ListViewItem oItem;

					if (oSymbol.ThematicType != eThematicTypes.RangeValues) 
					{
						for  (iItem = 0; iItem < iCount; iItem++) 
						{
							oCurrSymb = oSymbol.ThSymbols[iItem];
							strMinValue = oCurrSymb.Value.ToString();
							// The label is added in brackets only when it differs from the value's
							// text. Value 5 with label "Low" shows "5 - [Low]"; with label "5" it
							// shows "5".
							if (strMinValue != oCurrSymb.Label) strMinValue += string.Format(" - [{0}]", oCurrSymb.Label);
							oItem = Items.Add(new ListViewItem(new string[] {string.Empty, strMinValue}));
							oItem.Tag = iItem;
						}
					} 
					else 
					{
						// In range mode, n entries act as n boundaries and give n-1 rows, each
						// pairing entry i as the minimum with entry i+1 as the maximum. Values 0,
						// 10, 20 give the rows 0–10 and 10–20. A single entry gives no rows.
						for (iItem = 0; iItem < iCount-1; iItem++) 
						{
							oCurrSymb = oSymbol.ThSymbols[iItem];
							oNextSymb = oSymbol.ThSymbols[iItem+1];
							strMinValue = oCurrSymb.Value.ToString();
							strMaxValue = oNextSymb.Value.ToString();
							if (strMinValue != oCurrSymb.Label) strMinValue += string.Format(" - [{0}]", oCurrSymb.Label);
							if (strMaxValue != oNextSymb.Label) strMaxValue += string.Format(" - [{0}]", oNextSymb.Label);
							oItem = Items.Add(new ListViewItem(new string[] {string.Empty, strMinValue, strMaxValue}));
							oItem.Tag = iItem;
						}
					}

					m_oSymbolTHM = oSymbol;
				}

				this.EndUpdate();
				Cursor.Current = Cursors.Default;
			}
		}
		/// <summary>
		/// Orders objects by their converted value. It compares as int when both sides are int, as
		/// double when both are numeric, and as text otherwise.
		/// </summary>
		class _cComparerObByValue : IComparer
		{
			Hashtable m_oNvItems = new Hashtable();

			public _cComparerObByValue(Array items) 
			{
				foreach (object oItem in items) 
				{
					// Equal items are converted only once, because Hashtable.Add throws on a
					// duplicate key.
					if (!m_oNvItems.ContainsKey(oItem)) 
						m_oNvItems.Add(oItem, NativeValue(oItem));
				}
			}

			static object NativeValue(object oObject) 
			{
				if (oObject is System.Int16 || 
					oObject is System.Int32 || 
					oObject is System.Int64) return System.ClassHelper.ToInt32(oObject);
				if (oObject is System.Single || 
					oObject is System.Double) return System.ClassHelper.ToDouble(oObject);
				if (oObject is System.String) 
				{
					try 
					{
						return int.Parse((string)oObject);
					} 
					catch 
					{
						try 
						{
							return double.Parse((string)oObject);
						} 
						catch {}
					}
				}
				return oObject;
			}

			public int Compare(object oObject_1, object oObject_2)
			{
				// Both lookups read the cache filled by the constructor.
				object oNvObject_1 = m_oNvItems[oObject_1];
				object oNvObject_2 = m_oNvItems[oObject_2];

				Type oType_1 = oNvObject_1.GetType();
				Type oType_2 = oNvObject_2.GetType();

				if (oType_1 == typeof(int) && oType_2 == typeof(int)) 
					return ((int)oNvObject_1).CompareTo((int)oNvObject_2);

				// Mixed numbers are widened to double, so int 2 compared with double 2.5 gives 2.0
				// < 2.5, which is -1.
				if ((oType_1 == typeof(int) || oType_1 == typeof(double)) && 
					(oType_2 == typeof(int) || oType_2 == typeof(double))) return 
						System.ClassHelper.ToDouble(oNvObject_1).CompareTo(System.ClassHelper.ToDouble(oNvObject_2));

				// A non-numeric side makes both sides compare by ToString, so "abc" against 10
				// compares "abc" with "10".
				return string.Compare(oNvObject_1.ToString(),oNvObject_2.ToString());
			}
		}

		/// <summary>
		/// One row of controls for a graph item: a field picker, a label box, a color box or bitmap
		/// button, and min/max range boxes.
		/// </summary>
		class _cGraphItemUI
		{
			public ComboBox FieldCtrl;
			public TextBox LabelCtrl;
			public Label ColorCtrl;
			public Button ButtonCtrl;
			public TextBox MinOkRangeCtrl;
			public TextBox MaxOkRangeCtrl;
			public String BitmapName;

			cMapSymbolUI m_oSymbolUI;

			public _cGraphItemUI(cMapSymbolUI oSymbolUI, cFieldsDef oTableDef, int iPredefindeColor, Panel oPanel, int iTopControl) 
			{
				int iMaxWidthComponent, iLeftPosition;

				Size oPanelClientSize = oPanel.ClientSize;
				iMaxWidthComponent = oPanelClientSize.Width;
				iLeftPosition = 2;

				m_oSymbolUI = oSymbolUI;

				FieldCtrl = new ComboBox();
				FieldCtrl.Location = new Point(iLeftPosition, iTopControl+2);
				FieldCtrl.Size = new Size(96, 24);
				FieldCtrl.Anchor = AnchorStyles.Top|AnchorStyles.Left;
				FieldCtrl.Sorted = true;
				FieldCtrl.DropDownStyle = ComboBoxStyle.DropDownList;
				// The empty entry stays at index 0 even though the list is sorted, since an empty
				// string sorts before any name. Only fields that are both normal and numeric are
				// listed.
				FieldCtrl.Items.Add(string.Empty);
				foreach (cFieldDef oFieldDef in oTableDef) 
					if (oFieldDef.IsNormalType() && oFieldDef.IsNumericType()) 
						FieldCtrl.Items.Add(oFieldDef.Name);
				FieldCtrl.SelectedIndex = 0;
				FieldCtrl.SelectedValueChanged += new EventHandler(OnFieldValueChanged);
				iLeftPosition += FieldCtrl.Size.Width + 2;

				LabelCtrl = new TextBox();
				LabelCtrl.Location = new Point(iLeftPosition, iTopControl+2);
				// The label box fills the space between the combo (96) and the 24-pixel color box,
				// less 8 for gaps. With a 300-pixel panel it is 172 wide at x=100, which puts the
				// color box at x=274.
				LabelCtrl.Size = new Size(iMaxWidthComponent - 96 - 24 - 8, 24);
				LabelCtrl.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
				iLeftPosition += LabelCtrl.Size.Width + 2;

				ColorCtrl = new Label();
				ColorCtrl.Text = string.Empty;
				ColorCtrl.Location = new Point(iLeftPosition, iTopControl);
				ColorCtrl.Size = new Size(24, 24);
				ColorCtrl.BorderStyle = BorderStyle.Fixed3D;
				ColorCtrl.Cursor = Cursors.Hand;
				ColorCtrl.Anchor = AnchorStyles.Top|AnchorStyles.Right;
				ColorCtrl.Click += new EventHandler(OnLabelClick);
				// A value of 11, or any value outside 0–20, leaves the label's default BackColor.
				switch (iPredefindeColor) 
				{
					case 0: ColorCtrl.BackColor = Color.Red; break;
					case 1: ColorCtrl.BackColor = Color.Blue; break;
					case 2: ColorCtrl.BackColor = Color.Green; break;
					case 3: ColorCtrl.BackColor = Color.Gold; break;
					case 4: ColorCtrl.BackColor = Color.Beige; break;
					case 5: ColorCtrl.BackColor = Color.Gray; break;
					case 6: ColorCtrl.BackColor = Color.Aqua; break;
					case 7: ColorCtrl.BackColor = Color.Magenta; break;
					case 8: ColorCtrl.BackColor = Color.Yellow; break;
					case 9: ColorCtrl.BackColor = Color.Navy; break;
					case 10: ColorCtrl.BackColor = Color.Olive; break;
					case 12: ColorCtrl.BackColor = Color.Orange; break;
					case 13: ColorCtrl.BackColor = Color.Orchid; break;
					case 14: ColorCtrl.BackColor = Color.Pink; break;
					case 15: ColorCtrl.BackColor = Color.Purple; break;
					case 16: ColorCtrl.BackColor = Color.Indigo; break;
					case 17: ColorCtrl.BackColor = Color.Brown; break;
					case 18: ColorCtrl.BackColor = Color.Peru; break;
					case 19: ColorCtrl.BackColor = Color.Turquoise; break;
					case 20: ColorCtrl.BackColor = Color.Violet; break;
				}

				ButtonCtrl = new Button();
				ButtonCtrl.Text = "->";
				// The button takes the same spot as the color box. UpdateInterfaceUI makes sure
				// only one of them is visible.
				ButtonCtrl.Location = new Point(iLeftPosition, iTopControl);
				ButtonCtrl.Size = new Size(24, 24);
				ButtonCtrl.Anchor = AnchorStyles.Top|AnchorStyles.Right;
				ButtonCtrl.BackColor = Color.LightGray;
				ButtonCtrl.Cursor = Cursors.Hand;
				ButtonCtrl.Click += new EventHandler(OnButtonClick);
				ButtonCtrl.MouseEnter += new EventHandler(OnMouseEnter);
				ButtonCtrl.MouseLeave += new EventHandler(OnMouseLeave);
				ButtonCtrl.Visible = false;
				// Stepping back 100 pixels from the color box places the two 48-pixel range boxes
				// and their 2-pixel gaps just left of it. With the color box at 274, the min box
				// sits at 174 and the max box at 224.
				iLeftPosition -= 100;

				MinOkRangeCtrl = new TextBox();
				MinOkRangeCtrl.Text = "0";
				MinOkRangeCtrl.Location = new Point(iLeftPosition, iTopControl+2);
				MinOkRangeCtrl.Size = new Size(48, 24);
				MinOkRangeCtrl.Anchor = AnchorStyles.Top|AnchorStyles.Right;
				MinOkRangeCtrl.Visible = false;
				iLeftPosition += MinOkRangeCtrl.Size.Width + 2;

				MaxOkRangeCtrl = new TextBox();
				MaxOkRangeCtrl.Text = "0";
				MaxOkRangeCtrl.Location = new Point(iLeftPosition, iTopControl+2);
				MaxOkRangeCtrl.Size = new Size(48, 24);
				MaxOkRangeCtrl.Anchor = AnchorStyles.Top|AnchorStyles.Right;
				MaxOkRangeCtrl.Visible = false;
				MaxOkRangeCtrl.TextChanged += new EventHandler(OnMaxOkRangeChanged);
				iLeftPosition += MaxOkRangeCtrl.Size.Width + 2;

				BitmapName = string.Empty;

				ColorCtrl.Visible = true;

				oPanel.Controls.Add(FieldCtrl);
				oPanel.Controls.Add(LabelCtrl);
				oPanel.Controls.Add(ColorCtrl);
				oPanel.Controls.Add(MinOkRangeCtrl);
				oPanel.Controls.Add(MaxOkRangeCtrl);
				oPanel.Controls.Add(ButtonCtrl);

				m_oSymbolUI.oToolTip.SetToolTip(LabelCtrl, ResourceHelper.GetString("Graphics.PromptLabel"));
				m_oSymbolUI.oToolTip.SetToolTip(ColorCtrl, ResourceHelper.GetString("Graphics.PromptColor"));
				m_oSymbolUI.oToolTip.SetToolTip(MinOkRangeCtrl, ResourceHelper.GetString("Graphics.PromptMinOkRange"));
				m_oSymbolUI.oToolTip.SetToolTip(MaxOkRangeCtrl, ResourceHelper.GetString("Graphics.PromptMaxOkRange"));
				m_oSymbolUI.oToolTip.SetToolTip(ButtonCtrl, ResourceHelper.GetString("Graphics.PromptBitmap")+": "+Environment.NewLine+BitmapName);
			}

			/// <summary>
			/// Bitmap shows the button and both range boxes. PercentStacked shows the max box and
			/// the color box. Every other type shows only the color box.
			/// </summary>
			public void UpdateInterfaceUI(cMapSymbolGRH.eGraphTypes eGraphType) 
			{
				MinOkRangeCtrl.Visible = ButtonCtrl.Visible = eGraphType == cMapSymbolGRH.eGraphTypes.Bitmap;
				MaxOkRangeCtrl.Visible = ButtonCtrl.Visible || eGraphType == cMapSymbolGRH.eGraphTypes.PercentStacked;
				ColorCtrl.Visible = !ButtonCtrl.Visible;
				if (eGraphType == cMapSymbolGRH.eGraphTypes.Bitmap) 
				{
					// For Bitmap, the field picker shows only on the first row of the owner's
					// list; a row that is not found there gets j = -1 and is hidden.
					int j = -1;
					for (int i=0, n=m_oSymbolUI.m_oGrhItemsUI.Count; i<n; i++) 
					{
						if (this == m_oSymbolUI.m_oGrhItemsUI[i]) 
						{
							j = i;
							break;
						}
					}
					FieldCtrl.Visible = j == 0;
				} 
				else 
				{
					FieldCtrl.Visible = true;
				}

				// The label stretches to the leftmost visible control on its right, keeping a
				// 2-pixel gap.
				if (MinOkRangeCtrl.Visible) LabelCtrl.Width = MinOkRangeCtrl.Left - LabelCtrl.Left - 2;
				else if (MaxOkRangeCtrl.Visible)LabelCtrl.Width = MaxOkRangeCtrl.Left - LabelCtrl.Left - 2;
				else if (ColorCtrl.Visible)LabelCtrl.Width = ColorCtrl.Left - LabelCtrl.Left - 2;
				else LabelCtrl.Width = ButtonCtrl.Left - LabelCtrl.Left - 2;
			}

			void OnFieldValueChanged(object sender, System.EventArgs e) 
			{
				// The field name is copied into the label only when the label is empty or still
				// matches a field name, ignoring case, so text the user typed is kept.
				bool bAcceptCopy = LabelCtrl.Text.Length <= 0;

				if (!bAcceptCopy) 
				{
					foreach (string strItem in FieldCtrl.Items) 
					{
						if (String.Compare(strItem, LabelCtrl.Text, true) == 0) 
						{
							bAcceptCopy = true;
							break;
						}
					}
				}

				if (bAcceptCopy) 
				{
					string strName = FieldCtrl.Text;
					// "POPULATION" becomes "Population", a one-letter name is upper-cased, and an
					// empty selection clears the label.
					LabelCtrl.Text = strName.Length > 1 ? strName.Substring(0,1).ToUpper()+strName.Substring(1).ToLower() : strName.ToUpper();
				}
			}

			void OnLabelClick(object sender, System.EventArgs e) 
			{
				ColorDialog oColorDlg = new ColorDialog();
				oColorDlg.FullOpen = true;
				oColorDlg.Color = ColorCtrl.BackColor;
				if (oColorDlg.ShowDialog() == DialogResult.OK) 
				{
					ColorCtrl.BackColor = oColorDlg.Color;
				}
				// Focus goes back to the field picker whether the dialog is accepted or not.
				FieldCtrl.Focus();
			}

			void OnButtonClick(object sender, System.EventArgs e) 
			{
				// A path that no longer exists is cleared so the dialog does not start from a
				// missing file.
				if (!File.Exists(BitmapName)) BitmapName = string.Empty;

				OpenFileDialog oFileDlg = new OpenFileDialog();
				oFileDlg.InitialDirectory = Environment.CurrentDirectory;
				oFileDlg.Title = ResourceHelper.GetString("Images.FilterTitle");
				oFileDlg.Filter = ResourceHelper.GetString("Images.FilterExtensions");
				oFileDlg.FilterIndex = 0;
				oFileDlg.RestoreDirectory = true;
				oFileDlg.ShowReadOnly = false;
				oFileDlg.FileName = BitmapName;
				// Only a file that exists is taken; the button's tooltip is refreshed to show the
				// new path.
				if (oFileDlg.ShowDialog() == DialogResult.OK && File.Exists(oFileDlg.FileName)) 
				{
					BitmapName = oFileDlg.FileName;
					m_oSymbolUI.oToolTip.SetToolTip(ButtonCtrl, ResourceHelper.GetString("Graphics.PromptBitmap")+": "+Environment.NewLine+BitmapName);
				}
				FieldCtrl.Focus();
			}

			void OnMouseEnter(object sender, EventArgs e) 
			{
				// This expects the first control of the topmost panel to be a PictureBox. The
				// image is cleared first, so a missing or unreadable file leaves the preview
				// blank, and load errors are swallowed.
				PictureBox oPictureID = (PictureBox)m_oSymbolUI.oTopmostPanel.Controls[0];
				oPictureID.Image = null;
				if (BitmapName != null && File.Exists(BitmapName)) 
				{
					try 
					{
						oPictureID.Image = BitmapHelper.FromFile(BitmapName);
						m_oSymbolUI.oToolTip.SetToolTip(ButtonCtrl, ResourceHelper.GetString("Graphics.PromptBitmap")+": "+Environment.NewLine+BitmapName);
						m_oSymbolUI.oToolTip.SetToolTip(oPictureID, m_oSymbolUI.oToolTip.GetToolTip(ButtonCtrl));
					} 
					catch {}
				}
				// Puts the preview 4 pixels to the right of the button, with its bottom level with
				// the button's bottom. The point is then converted from the button's parent
				// coordinates to those of the preview panel's parent.
				Point oPoint = new Point(ButtonCtrl.Location.X + ButtonCtrl.Width + 4, ButtonCtrl.Location.Y + ButtonCtrl.Height - m_oSymbolUI.oTopmostPanel.Height);
				oPoint = ButtonCtrl.Parent.PointToScreen(oPoint);
				oPoint = m_oSymbolUI.oTopmostPanel.Parent.PointToClient(oPoint);
				m_oSymbolUI.oTopmostPanel.Location = oPoint;
				m_oSymbolUI.oTopmostPanel.ShowTopmost();
			}

			void OnMouseLeave(object sender, EventArgs e) 
			{
				m_oSymbolUI.oTopmostPanel.HideTopmost();
			}

			/// <summary>
			/// In PercentStacked mode every row shares one maximum, and empty text counts as "0". A
			/// row is written only when its text differs, so the TextChanged events this raises on
			/// other rows find everything equal and stop.
			/// </summary>
			void OnMaxOkRangeChanged(object sender, EventArgs e) 
			{
				if (m_oSymbolUI.GraphTypeSelected == cMapSymbolGRH.eGraphTypes.PercentStacked) 
				{
					string strValue = MaxOkRangeCtrl.Text;
					if (strValue == string.Empty) strValue = "0";

					foreach (_cGraphItemUI oGraphItemUI in m_oSymbolUI.m_oGrhItemsUI) 
					{
						if (oGraphItemUI.MaxOkRangeCtrl.Text != strValue) 
						{
							oGraphItemUI.MaxOkRangeCtrl.Text = strValue;
						}
					}
				}
			}
		}
	}
}
