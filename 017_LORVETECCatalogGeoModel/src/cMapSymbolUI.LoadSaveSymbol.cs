/*
 * Moves map symbol settings between symbol objects and the controls of the symbol property page,
 * and draws thematic symbols into a list view. LoadSymbol reads a symbol into the controls, or the
 * current child of a complex symbol. It shows the controls that fit the symbol's type and
 * auto-selects likely feature fields through FindOptimalCandidateComboBox. SaveSymbol writes the
 * controls back into the current symbol, so both methods must agree on the conventions. In the
 * text and Z field combos, index 0 is the fixed-value entry, and values such as -1.0 and
 * double.MinValue mark a value taken from a field. The other helpers clone and recolor symbols,
 * convert key values to a field type and build a user thematic from a spreadsheet template.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	public partial class cMapSymbolUI : IPropertyPage
	{
		private partial class MyListView : ListView
		{
			/// <summary>
			/// Thematic symbol whose ThSymbols are drawn over the rows. Row i is drawn with
			/// ThSymbols[i], so the list must be filled in the same order as that collection. Null
			/// turns the custom drawing off.
			/// </summary>
			public cMapSymbolTHM m_oSymbolTHM;

			public MyListView()
			{
			}

			[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
			protected override void WndProc(ref Message m)
			{
				switch (m.Msg)
				{
				case 15:
				{
					// For message 15 the default handling runs first, so the symbols drawn next
					// land on top of the rows the base control has already painted.
					base.WndProc(ref m);
					// Nothing extra is drawn when no thematic symbol is attached or it has no
					// entries.
					if (m_oSymbolTHM != null && m_oSymbolTHM.ThSymbols != null && m_oSymbolTHM.ThSymbols.Count > 0)
					{
						System.Drawing.Graphics graphics = CreateGraphics();
						try
						{
							Rectangle clientRectangle = ClientRectangle;
							// Starts at the first visible row and stops once a row's top lies
							// below the client area, so only rows on screen are rendered.
							int iIndex = TopItem.Index;
							int iCount = Items.Count;
							while (iIndex < iCount)
							{
								// The column-0 rectangle is used, so each symbol fills the first
								// column only.
								Rectangle itemRect = GetItemRect(iIndex, 0);
								if (itemRect.Top > clientRectangle.Bottom)
								{
									break;
								}
								m_oSymbolTHM.ThSymbols[iIndex].Symbol.RenderSymbol(graphics, itemRect);
								iIndex++;
							}
						}
						catch (Exception)
						{
						}
						graphics.Dispose();
					}
					break;
				}
				default:
					base.WndProc(ref m);
					break;
				}
			}

			public new void Clear()
			{
				base.Clear();
				// Dropping the thematic symbol here stops later repaints from drawing symbols for
				// rows that no longer exist.
				m_oSymbolTHM = null;
			}

			public virtual ListViewItem SelectedItem
			{
				get
				{
					ListView.SelectedListViewItemCollection selectedItems = base.SelectedItems;
					// Returns the first selected row, or null when nothing is selected.
					if (selectedItems != null && selectedItems.Count > 0)
					{
						return selectedItems[0];
					}
					return null;
				}
			}

			public virtual cMapSymbol SelectedSymbol
			{
				get
				{
					ListViewItem selectedItem = SelectedItem;
					// Maps the selected row's index into ThSymbols. Returns null when there is no
					// thematic symbol, no entries or no selection.
					if (m_oSymbolTHM != null && m_oSymbolTHM.ThSymbols != null && m_oSymbolTHM.ThSymbols.Count > 0 && selectedItem != null)
					{
						return m_oSymbolTHM.ThSymbols[selectedItem.Index].Symbol;
					}
					return null;
				}
			}

			/// <summary>
			/// Narrows the row bounds to one column. X is the sum of the widths of the columns
			/// before iSubIndex, and Width is that column's own width. With columns 120 and 80
			/// wide, iSubIndex 1 gives X 120 and Width 80. iSubIndex must be a valid column index.
			/// </summary>
			public virtual Rectangle GetItemRect(int index, int iSubIndex)
			{
				Rectangle itemRect = base.GetItemRect(index);
				int iLeft = 0;
				for (int i = 0; i < iSubIndex; i++)
				{
					iLeft += Columns[i].Width;
				}
				itemRect.X = iLeft;
				itemRect.Width = Columns[iSubIndex].Width;
				return itemRect;
			}
		}

		internal void LoadSymbol(cMapSymbol oSymbol, bool bUpdateListSymbType)
		{
			// The first call records the symbol as the reference and keeps a separate object built
			// from it by cMapSymbol.CreateObject. Later calls leave both of these as they are.
			if (m_oRefObject == null)
			{
				m_oRefObject = oSymbol;
				m_oTmpObject = cMapSymbol.CreateObject(m_oRefObject);
			}
			int i;
			int iCount;
			cMapSymbolCPX oSymbolCPX;
			// A complex symbol selects index 1 of lstSymbType, and the rest of the method works on
			// the symbol returned by GetCurrentSymbol(false) instead of the argument. The counter
			// is one-based: m_iCurrentChild 0 with 3 children shows 1 and 3.
			if (oSymbol.Type == eSymbolTypes.ComplexSymbol)
			{
				if (bUpdateListSymbType)
				{
					lstSymbType.SelectedIndex = 1;
				}
				lblItemChCount.Visible = true;
				oSymbolCPX = (cMapSymbolCPX)GetCurrentSymbol(true);
				oSymbol = GetCurrentSymbol(false);
				lblItemChCount.Text = string.Format(ResourceHelper.GetString("MapSymbol.RangesCount"), new object[2] { m_iCurrentChild + 1, oSymbolCPX.ChildSymbols.Count });
			}
			else
			{
				if (bUpdateListSymbType)
				{
					lstSymbType.SelectedIndex = 0;
				}
				lblItemChCount.Visible = false;
			}
			txtClassType.Text = oSymbol.GetDescriptionType();
			chkEnabled.Checked = oSymbol.GetEnabled();
			pctSymbColor.BackColor = ClassHelper.RgbToArgb(oSymbol.Color);
			// Text symbols have no width, so the width list is disabled for them.
			lstSymbWidth.Enabled = !(oSymbol.BaseType == eSymbolTypes.TextSymbol);
			frmFrameThematic.Visible = oSymbol.Type == eSymbolTypes.ThematicSymbol;
			frmFrameZproject.Visible = oSymbol.Type == eSymbolTypes.ZprojectSymbol;
			frmFrameZoffsmdt.Visible = oSymbol.Type == eSymbolTypes.ZmdtSymbol;
			frmFramePicture.Visible = oSymbol.Type == eSymbolTypes.PictureSymbol;
			frmFrameGraphs.Visible = oSymbol.Type == eSymbolTypes.GraphSymbol;
			// Outline controls appear only for polygons, and chkForceSolid is enabled only then.
			// ForceSolid is read through the cast to cMapSymbolPOL only when that same polygon
			// check holds.
			chkOutline.Visible = (pctOutlineColor.Visible = oSymbol.Type == eSymbolTypes.PolygonSymbol);
			chkForceSolid.Enabled = pctOutlineColor.Visible;
			chkForceSolid.Visible = !(oSymbol.Type == eSymbolTypes.TextSymbol);
			chkForceSolid.Checked = (pctOutlineColor.Visible ? ((cMapSymbolPOL)oSymbol).ForceSolid : false);
			// Non-text symbols hide every text-only control and show the preview picture. The text
			// branch does the reverse.
			if (oSymbol.BaseType != eSymbolTypes.TextSymbol)
			{
				lstSymbWidth.Visible = (lblCaption4.Visible = true);
				txtFont.Visible = (lblCaption7.Visible = false);
				lblTextField.Visible = (lblHeightField.Visible = (lblRotationField.Visible = (txtTextFixed.Visible = (txtHeightFixed.Visible = (txtRotationFixed.Visible = (lstTextField.Visible = (lstHeightField.Visible = (lstRotationField.Visible = (chkSelectExpression.Visible = (chkRotationDynamic.Visible = false))))))))));
				pctPicture.Visible = true;
				lblCaption18.Visible = (lblOffset.Visible = (cmdSelectOffset.Visible = (chkRenderArrow.Visible = false)));
				lblJustificField.Visible = (lstJustificField.Visible = (oJustificationUI.Visible = false));
			}
			else
			{
				cMapSymbolTXT oSymbolTXT = (cMapSymbolTXT)oSymbol;
				lstSymbWidth.Visible = (lblCaption4.Visible = false);
				txtFont.Visible = (lblCaption7.Visible = true);
				chkSelectExpression.Visible = true;
				// The font box is drawn in the symbol's own font and lists its name, size in
				// points and style.
				Font font = oSymbolTXT.ToFont();
				txtFont.Font = font;
				txtFont.Text = $"Nombre={font.Name};Tamaño={font.SizeInPoints};Estilo={font.Style};";
				lblTextField.Visible = (lblHeightField.Visible = (lblRotationField.Visible = (lblJustificField.Visible = (txtTextFixed.Visible = (txtHeightFixed.Visible = (txtRotationFixed.Visible = (oJustificationUI.Visible = (chkRotationDynamic.Visible = true))))))));
				lblOffset.Text = oSymbolTXT.Offset.ToParsedString();
				chkRenderArrow.Checked = oSymbolTXT.RenderArrow;
				lblCaption18.Visible = (lblOffset.Visible = (cmdSelectOffset.Visible = (chkRenderArrow.Visible = true)));
				txtTextFixed.Text = oSymbolTXT.TextFixed;
				txtExpression.Text = string.Empty;
				// Rotation counts as dynamic when the stored fixed rotation equals -9999.0.
				chkRotationDynamic.Checked = oSymbolTXT.RotationFixed == -9999.0;
				// The field combos are used only when feature fields are known. In each combo,
				// index 0 is the fixed-value entry, so name matching starts at 1 and index 0 stays
				// selected when a stored name is not found. Names are compared ignoring case.
				if (this.m_oFtFields != null)
				{
					lstTextField.Visible = (lstHeightField.Visible = (lstRotationField.Visible = (lstJustificField.Visible = true)));
					if (lstTextField.Items.Count > 1)
					{
						lstTextField.SelectedIndex = 0;
					}
					if (lstHeightField.Items.Count > 1)
					{
						lstHeightField.SelectedIndex = 0;
					}
					if (lstRotationField.Items.Count > 1)
					{
						lstRotationField.SelectedIndex = 0;
					}
					if (lstJustificField.Items.Count > 1)
					{
						lstJustificField.SelectedIndex = 0;
					}
					if (HasExpression(oSymbolTXT.TextField))
					{
						// SaveSymbol stores an expression wrapped as "§(" plus the expression plus
						// ")". Substring(2, Length - 3) strips that wrapper, so a stored value of
						// length 6 gives back the 3 characters inside.
						txtExpression.Text = oSymbolTXT.TextField.Substring(2, oSymbolTXT.TextField.Length - 3);
					}
					else
					{
						i = 1;
						iCount = lstTextField.Items.Count;
						while (i < iCount)
						{
							if (string.Compare(oSymbolTXT.TextField, (string)lstTextField.Items[i], ignoreCase: true) == 0)
							{
								lstTextField.SelectedIndex = i;
								break;
							}
							i++;
						}
					}
					i = 1;
					iCount = lstHeightField.Items.Count;
					while (i < iCount)
					{
						if (string.Compare(oSymbolTXT.HeightField, (string)lstHeightField.Items[i], ignoreCase: true) == 0)
						{
							lstHeightField.SelectedIndex = i;
							break;
						}
						i++;
					}
					i = 1;
					iCount = lstRotationField.Items.Count;
					while (i < iCount)
					{
						if (string.Compare(oSymbolTXT.RotationField, (string)lstRotationField.Items[i], ignoreCase: true) == 0)
						{
							lstRotationField.SelectedIndex = i;
							break;
						}
						i++;
					}
					i = 1;
					iCount = lstJustificField.Items.Count;
					while (i < iCount)
					{
						if (string.Compare(oSymbolTXT.AlignmentField, (string)lstJustificField.Items[i], ignoreCase: true) == 0)
						{
							lstJustificField.SelectedIndex = i;
							break;
						}
						i++;
					}
					// Runs after the stored names are applied. It changes only the combos still at
					// index 0, picking a field whose name is on a common-name list.
					FindOptimalCandidateComboBox_TXT();
				}
				else
				{
					lstTextField.Visible = (lstHeightField.Visible = (lstRotationField.Visible = (lstJustificField.Visible = false)));
				}
				// These overrides come after the automatic pick. A fixed text or expression, or a
				// stored fixed height or rotation, therefore puts the combo back on its fixed
				// entry even if a field name matched.
				if (txtTextFixed.Text.Length > 0 || txtExpression.Text.Length > 0)
				{
					lstTextField.SelectedIndex = 0;
				}
				// double.MinValue and -1.0 both mean there is no fixed height and are shown as 0.
				// Any other value is shown and selects the fixed entry.
				if (oSymbolTXT.HeightFixed == double.MinValue || oSymbolTXT.HeightFixed == -1.0)
				{
					txtHeightFixed.Text = "0";
				}
				else
				{
					txtHeightFixed.Text = oSymbolTXT.HeightFixed.ToString();
					lstHeightField.SelectedIndex = 0;
				}
				if (oSymbolTXT.RotationFixed == double.MinValue)
				{
					txtRotationFixed.Text = "0";
				}
				else
				{
					txtRotationFixed.Text = oSymbolTXT.RotationFixed.ToString();
					lstRotationField.SelectedIndex = 0;
				}
				// With no alignment field stored, the justification combo is set to its fixed
				// entry.
				if (oSymbolTXT.AlignmentField.Length > 0)
				{
					oJustificationUI.Alignment = oSymbolTXT.Alignment;
				}
				else
				{
					oJustificationUI.Alignment = oSymbolTXT.Alignment;
					lstJustificField.SelectedIndex = 0;
				}
				pctPicture.Visible = false;
			}
			// ZMDT symbols only need their source name, so the method returns here and skips the
			// later branches.
			if (oSymbol.BaseType == eSymbolTypes.ZmdtSymbol)
			{
				cMapSymbolMDT oSymbolMDT = (cMapSymbolMDT)oSymbol;
				txtZmdtFile.Text = oSymbolMDT.MdtSourceName;
				return;
			}
			if (oSymbol.BaseType == eSymbolTypes.ZprojectSymbol)
			{
				cMapSymbolZPR oSymbolZPR = (cMapSymbolZPR)oSymbol;
				// Follows the same pattern as the text fields: reset to index 0, select the stored
				// field by name from index 1, then let a fixed value other than -1.0 force the
				// fixed entry.
				if (lstZprjField.Items.Count > 1)
				{
					lstZprjField.SelectedIndex = 0;
				}
				if (lstZoffField.Items.Count > 1)
				{
					lstZoffField.SelectedIndex = 0;
				}
				i = 1;
				iCount = lstZprjField.Items.Count;
				while (i < iCount)
				{
					if (string.Compare(oSymbolZPR.ZprojectField, (string)lstZprjField.Items[i], ignoreCase: true) == 0)
					{
						lstZprjField.SelectedIndex = i;
						break;
					}
					i++;
				}
				i = 1;
				iCount = lstZoffField.Items.Count;
				while (i < iCount)
				{
					if (string.Compare(oSymbolZPR.ZoffsetsField, (string)lstZoffField.Items[i], ignoreCase: true) == 0)
					{
						lstZoffField.SelectedIndex = i;
						break;
					}
					i++;
				}
				// A stored fixed value clears its flag, so FindOptimalCandidateComboBox_ZPR leaves
				// that combo on index 0. Without the flag, the automatic pick would replace index
				// 0, because it only keeps selections above 0.
				bool bForceZprjBestCandidate = true;
				bool bForceZoffBestCandidate = true;
				if (oSymbolZPR.ZprojectFixed == -1.0)
				{
					txtZprjFixed.Text = "0";
				}
				else
				{
					txtZprjFixed.Text = oSymbolZPR.ZprojectFixed.ToString();
					lstZprjField.SelectedIndex = 0;
					bForceZprjBestCandidate = false;
				}
				if (oSymbolZPR.ZoffsetsFixed == -1.0)
				{
					txtZoffFixed.Text = "0";
				}
				else
				{
					txtZoffFixed.Text = oSymbolZPR.ZoffsetsFixed.ToString();
					lstZoffField.SelectedIndex = 0;
					bForceZoffBestCandidate = false;
				}
				chkZprjTexturize.Checked = oSymbolZPR.Texturize;
				// A non-empty picture file selects the second texture option. Otherwise the first
				// option is selected.
				if (oSymbolZPR.PictureFile != null && oSymbolZPR.PictureFile.Length > 0)
				{
					optTexOptionNm1.Checked = false;
					optTexOptionNm2.Checked = true;
				}
				else
				{
					optTexOptionNm1.Checked = true;
					optTexOptionNm2.Checked = false;
				}
				txtTexDirectory.Text = oSymbolZPR.TextureDirectory;
				txtTexPictureFile.Text = oSymbolZPR.PictureFile;
				// The texture field and extension lists have no fixed entry. Matching starts at 0,
				// and an unmatched name leaves the current selection.
				i = 0;
				iCount = lstTexFields.Items.Count;
				while (i < iCount)
				{
					if (string.Compare(oSymbolZPR.TextureField, (string)lstTexFields.Items[i], ignoreCase: true) == 0)
					{
						lstTexFields.SelectedIndex = i;
						break;
					}
					i++;
				}
				i = 0;
				iCount = lstTexExtensions.Items.Count;
				while (i < iCount)
				{
					if (string.Compare(oSymbolZPR.TextureExtension, (string)lstTexExtensions.Items[i], ignoreCase: true) == 0)
					{
						lstTexExtensions.SelectedIndex = i;
						break;
					}
					i++;
				}
				FindOptimalCandidateComboBox_ZPR(bForceZprjBestCandidate, bForceZoffBestCandidate);
				return;
			}
			if (oSymbol.Type == eSymbolTypes.PictureSymbol)
			{
				cMapSymbolSYM oSymbolSYM = (cMapSymbolSYM)oSymbol;
				// A transparent color of -1 means none. Any other value checks the box and shows
				// that color.
				if (oSymbolSYM.TransparentColor != -1)
				{
					chkTransparency.Checked = true;
					pctTrnspColor.BackColor = ClassHelper.RgbToArgb(oSymbolSYM.TransparentColor);
				}
				else
				{
					chkTransparency.Checked = false;
				}
				if (oSymbolSYM.PictureFile != null && oSymbolSYM.PictureFile.Length > 0)
				{
					optPctOptionNm1.Checked = false;
					optPctOptionNm2.Checked = true;
				}
				else
				{
					optPctOptionNm1.Checked = true;
					optPctOptionNm2.Checked = false;
				}
				txtPctDirectory.Text = oSymbolSYM.SymbolDirectory;
				txtPctPictureFile.Text = oSymbolSYM.PictureFile;
				i = 0;
				iCount = lstPctFields.Items.Count;
				while (i < iCount)
				{
					if (string.Compare(oSymbolSYM.SymbolField, (string)lstPctFields.Items[i], ignoreCase: true) == 0)
					{
						lstPctFields.SelectedIndex = i;
						break;
					}
					i++;
				}
				i = 0;
				iCount = lstPctExtensions.Items.Count;
				while (i < iCount)
				{
					if (string.Compare(oSymbolSYM.SymbolExtension, (string)lstPctExtensions.Items[i], ignoreCase: true) == 0)
					{
						lstPctExtensions.SelectedIndex = i;
						break;
					}
					i++;
				}
				lblPctOffset.Text = oSymbolSYM.Offset.ToParsedString();
				lblPctRotation.Text = oSymbolSYM.Rotation.ToParsedString();
				lblPctScale.Text = oSymbolSYM.Scale.ToParsedString();
				chkPctAnimate.Checked = oSymbolSYM.AnimatePicture;
				// A rotation x of -9999.0 checks the dynamic box. Other values leave the box as it
				// is.
				if (oSymbolSYM.Rotation.x == -9999.0)
				{
					chkPctDinamic.Checked = true;
				}
				return;
			}
			if (oSymbol.Type == eSymbolTypes.GraphSymbol)
			{
				cMapSymbolGRH oSymbolGRH = (cMapSymbolGRH)oSymbol;
				// Graph rows are built once, and only when feature fields are known. There is one
				// row per normal numeric field, with a minimum of 10: 4 numeric fields give 10
				// rows and 14 give 14. Each row sits 2 pixels below the previous row's field
				// control, and layout is suspended until all rows are added.
				if (m_oGrhItemsUI == null && m_oFtFields != null)
				{
					int iTop = 2;
					m_oGrhItemsUI = new System.Collections.ArrayList();
					frmFrameATR.SuspendLayout();
					int iNumericFields = 0;
					foreach (cFieldDef oFieldDef in (System.Collections.ArrayList)m_oFtFields)
					{
						if (oFieldDef.IsNormalType() && oFieldDef.IsNumericType())
						{
							iNumericFields++;
						}
					}
					i = 0;
					int iItemCount = (iNumericFields > 10) ? iNumericFields : 10;
					while (i < iItemCount)
					{
						_cGraphItemUI oGraphItemUI = new _cGraphItemUI(this, m_oFtFields, i, frmFrameATR, iTop);
						m_oGrhItemsUI.Add(oGraphItemUI);
						iTop += oGraphItemUI.FieldCtrl.Size.Height + 2;
						i++;
					}
					frmFrameATR.ResumeLayout(performLayout: true);
				}
				LoadSymbolGRH(oSymbolGRH);
			}
			else if (oSymbol.Type == eSymbolTypes.ThematicSymbol)
			{
				// Thematic symbols hide the outline controls again after the polygon check above.
				chkOutline.Visible = (pctOutlineColor.Visible = false);
				LoadSymbolTHM((cMapSymbolTHM)oSymbol);
			}
			else
			{
				if (oSymbol.Type != eSymbolTypes.PolygonSymbol)
				{
					// The style list is refilled from the symbol's names. The selected index is
					// the position i where the parallel GetStyleValues array equals Style, so no
					// match leaves the list unselected. Width is matched by converting each list
					// item to a byte.
					lblOutlineStyle.Visible = (lstOutlineStyle.Visible = false);
					lstSymbStyle.Items.Clear();
					lstSymbStyle.Items.AddRange(oSymbol.GetStyleNames());
					byte[] styleValues = oSymbol.GetStyleValues();
					i = 0;
					iCount = lstSymbStyle.Items.Count;
					while (i < iCount)
					{
						if (styleValues[i] == oSymbol.Style)
						{
							lstSymbStyle.SelectedIndex = i;
							break;
						}
						i++;
					}
					i = 0;
					iCount = lstSymbWidth.Items.Count;
					while (i < iCount)
					{
						if (Convert.ToByte(lstSymbWidth.Items[i]) == oSymbol.Width)
						{
							lstSymbWidth.SelectedIndex = i;
							break;
						}
						i++;
					}
					return;
				}
				cMapSymbolPOL oSymbolPOL = (cMapSymbolPOL)oSymbol;
				chkOutline.Checked = oSymbolPOL.Outline;
				pctOutlineColor.BackColor = ClassHelper.RgbToArgb(oSymbolPOL.OutlineColor);
				txtTexPatternFile.Text = oSymbolPOL.TextureFile;
				textBox1.Text = oSymbolPOL.TextureFactor.ToString();
				// The outline style list is filled from a new line symbol's styles only the first
				// time, with index 1 as the initial choice. The stored OutlineStyle is matched
				// against that line symbol's value array.
				cMapSymbolLNS oLineSymbol = new cMapSymbolLNS();
				if (lstOutlineStyle.Items.Count == 0)
				{
					lstOutlineStyle.Items.AddRange(oLineSymbol.GetStyleNames());
					lstOutlineStyle.SelectedIndex = 1;
				}
				byte[] pOutlineStyleValues = oLineSymbol.GetStyleValues();
				i = 0;
				iCount = lstOutlineStyle.Items.Count;
				while (i < iCount)
				{
					if (pOutlineStyleValues[i] == (byte)oSymbolPOL.OutlineStyle)
					{
						lstOutlineStyle.SelectedIndex = i;
						break;
					}
					i++;
				}
				// Places the outline style controls just below chkForceSolid.
				lstOutlineStyle.Top = chkForceSolid.Top + 28;
				lblOutlineStyle.Visible = true;
				lblOutlineStyle.Top = chkForceSolid.Top + 32;
				lstOutlineStyle.Visible = true;
				lstSymbStyle.Items.Clear();
				lstSymbStyle.Items.AddRange(oSymbol.GetStyleNames());
				byte[] pStyleValues = oSymbol.GetStyleValues();
				i = 0;
				iCount = lstSymbStyle.Items.Count;
				while (i < iCount)
				{
					if (pStyleValues[i] == oSymbol.Style)
					{
						lstSymbStyle.SelectedIndex = i;
						break;
					}
					i++;
				}
				i = 0;
				iCount = lstSymbWidth.Items.Count;
				while (i < iCount)
				{
					if (Convert.ToByte(lstSymbWidth.Items[i]) == oSymbol.Width)
					{
						lstSymbWidth.SelectedIndex = i;
						break;
					}
					i++;
				}
			}
		}

		/// <summary>
		/// Auto-selects a combo entry whose text equals any of pFieldNames, ignoring case. A
		/// selection above 0 counts as already chosen and is kept. Items are tried in list order,
		/// so the first matching item wins, not the first listed name. With no match,
		/// iSelectedIndexIfNotFound is applied when it is not -1 and is below the item count.
		/// Returns true only when a selection was kept or a match was found.
		/// </summary>
		private static bool FindOptimalCandidateComboBox(ComboBox oComboBox, string[] pFieldNames, int iSelectedIndexIfNotFound)
		{
			if (oComboBox.SelectedIndex > 0)
			{
				return true;
			}
			int iItem = 0;
			int iCount = oComboBox.Items.Count;
			while (iItem < iCount)
			{
				string candidate = oComboBox.Items[iItem].ToString();
								
				foreach(string target in pFieldNames)
				{
					if (string.Compare(target, candidate, ignoreCase: true) == 0)
					{
						oComboBox.SelectedIndex = iItem;
						return true;
					}
				}
				iItem++;
			}
			if (iSelectedIndexIfNotFound != -1 && iSelectedIndexIfNotFound < oComboBox.Items.Count)
			{
				oComboBox.SelectedIndex = iSelectedIndexIfNotFound;
			}
			return false;
		}

		private void FindOptimalCandidateComboBox_TXT()
		{
			// The text field falls back to index 1, the first real field, so some field is always
			// chosen. Height, rotation and justification fall back to their fixed entry at index
			// 0.
			FindOptimalCandidateComboBox(pFieldNames: new string[6]
			{
				"text",
				"label",
				"name",
				"texto",
				"etiqueta",
				"nombre"
			}, oComboBox: lstTextField, iSelectedIndexIfNotFound: 1);
			FindOptimalCandidateComboBox(pFieldNames: new string[5]
			{
				"height",
				"size",
				"dsize",
				"altura",
				"tamaño"
			}, oComboBox: lstHeightField, iSelectedIndexIfNotFound: 0);
			FindOptimalCandidateComboBox(pFieldNames: new string[6]
			{
				"rotation",
				"angle",
				"rotacion",
				"angulo",
				"rotación",
				"ángulo"
			}, oComboBox: lstRotationField, iSelectedIndexIfNotFound: 0);
			FindOptimalCandidateComboBox(pFieldNames: new string[5]
			{
				"justification",
				"just",
				"alignment",
				"justificacion",
				"justificación"
			}, oComboBox: lstJustificField, iSelectedIndexIfNotFound: 0);
		}

		private void FindOptimalCandidateComboBox_ZPR(bool bForceZprjBestCandidate, bool bForceZoffBestCandidate)
		{
			// Each flag is false when LoadSymbol found a stored fixed value, and the matching
			// combo is then left untouched.
			if (bForceZprjBestCandidate)
			{
				FindOptimalCandidateComboBox(pFieldNames: new string[7]
				{
					"height",
					"zheight",
					"heightz",
					"size",
					"dsize",
					"altura",
					"tamaño"
				}, oComboBox: lstZprjField, iSelectedIndexIfNotFound: 0);
			}
			if (bForceZoffBestCandidate)
			{
				FindOptimalCandidateComboBox(pFieldNames: new string[5]
				{
					"offset",
					"zoffset",
					"offsetz",
					"z",
					"desplazamiento"
				}, oComboBox: lstZoffField, iSelectedIndexIfNotFound: 0);
			}
		}

		private void SaveSymbol(cMapSymbol oSymbol)
		{
			// The branch is chosen by the first matching type test, some on Type and some on
			// BaseType. A null symbol is ignored.
			if (oSymbol != null)
			{
				if (oSymbol.Type == eSymbolTypes.PolygonSymbol)
				{
					cMapSymbolPOL oSymbolPOL = (cMapSymbolPOL)oSymbol;
					oSymbolPOL.ForceSolid = chkForceSolid.Checked;
					oSymbolPOL.TextureFile = txtTexPatternFile.Text;
					oSymbolPOL.TextureFactor = ClassHelper.ToSingle(textBox1.Text);
					// A factor that parses to zero or less is stored as 0.1.
					if (oSymbolPOL.TextureFactor <= 0f)
					{
						oSymbolPOL.TextureFactor = 0.1f;
					}
					cMapSymbolLNS oLineSymbol = new cMapSymbolLNS();
					// Reads the style through the same line-symbol value array that LoadSymbol
					// used, so lstOutlineStyle must have a selection.
					oSymbolPOL.OutlineStyle = (eSymbolLineStyles)oLineSymbol.GetStyleValues()[lstOutlineStyle.SelectedIndex];
				}
				else if (oSymbol.Type == eSymbolTypes.TextSymbol)
				{
					cMapSymbolTXT oSymbolTXT = (cMapSymbolTXT)oSymbol;
					int iTextIndex = lstTextField.SelectedIndex;
					int iHeightIndex = lstHeightField.SelectedIndex;
					int iRotationIndex = lstRotationField.SelectedIndex;
					int iJustificIndex = lstJustificField.SelectedIndex;
					// An expression takes priority, stored in the wrapper that LoadSymbol strips.
					// Next comes a field at index 1 or above, and otherwise the value is empty.
					// The fixed text is kept only when no field or expression is set.
					oSymbolTXT.TextField = ((txtExpression.Text.Length > 0) ? ("§(" + txtExpression.Text + ")") : ((iTextIndex >= 1) ? lstTextField.Items[iTextIndex].ToString() : string.Empty));
					oSymbolTXT.TextFixed = ((oSymbolTXT.TextField == string.Empty) ? txtTextFixed.Text : string.Empty);
					oSymbolTXT.HeightField = ((iHeightIndex >= 1) ? lstHeightField.Items[iHeightIndex].ToString() : string.Empty);
					// On the fixed entry, the typed height is parsed with "-1" replaced by "10"; a
					// field selection stores double.MinValue instead. Rotation follows the same
					// rule, with "-1" replaced by "0".
					oSymbolTXT.HeightFixed = ((iHeightIndex == 0) ? ClassHelper.ToDouble((txtHeightFixed.Text != "-1") ? txtHeightFixed.Text : "10") : double.MinValue);
					oSymbolTXT.RotationField = ((iRotationIndex >= 1) ? lstRotationField.Items[iRotationIndex].ToString() : string.Empty);
					oSymbolTXT.RotationFixed = ((iRotationIndex == 0) ? ClassHelper.ToDouble((txtRotationFixed.Text != "-1") ? txtRotationFixed.Text : "0") : double.MinValue);
					oSymbolTXT.AlignmentField = ((iJustificIndex >= 1) ? lstJustificField.Items[iJustificIndex].ToString() : string.Empty);
					oSymbolTXT.Alignment = ((iJustificIndex == 0) ? oJustificationUI.Alignment : oJustificationUI.Alignment);
					// The offset is rebuilt from the text that LoadSymbol wrote with
					// ToParsedString.
					oSymbolTXT.Offset = new tPoint3D(lblOffset.Text);
					oSymbolTXT.RenderArrow = chkRenderArrow.Checked;
				}
				else if (oSymbol.Type == eSymbolTypes.ZprojectSymbol)
				{
					cMapSymbolZPR oSymbolZPR = (cMapSymbolZPR)oSymbol;
					int iZprjIndex = lstZprjField.SelectedIndex;
					int iZoffIndex = lstZoffField.SelectedIndex;
					oSymbolZPR.ZprojectField = ((iZprjIndex >= 1) ? lstZprjField.Items[iZprjIndex].ToString() : string.Empty);
					// -1.0 marks a Z value taken from a field, the same value LoadSymbol tests
					// for.
					oSymbolZPR.ZprojectFixed = ((iZprjIndex == 0) ? ClassHelper.ToDouble(txtZprjFixed.Text) : (-1.0));
					oSymbolZPR.ZoffsetsField = ((iZoffIndex >= 1) ? lstZoffField.Items[iZoffIndex].ToString() : string.Empty);
					oSymbolZPR.ZoffsetsFixed = ((iZoffIndex == 0) ? ClassHelper.ToDouble(txtZoffFixed.Text) : (-1.0));
					oSymbolZPR.Texturize = chkZprjTexturize.Checked;
					oSymbolZPR.TextureDirectory = txtTexDirectory.Text;
					oSymbolZPR.TextureField = lstTexFields.Text;
					oSymbolZPR.TextureExtension = lstTexExtensions.Text;
					// The picture file is cleared only when the first option is chosen and a
					// texture field is set. Otherwise the typed file is kept.
					oSymbolZPR.PictureFile = ((optTexOptionNm1.Checked && lstTexFields.Text.Length > 0) ? string.Empty : txtTexPictureFile.Text);
				}
				else if (oSymbol.BaseType == eSymbolTypes.ZmdtSymbol)
				{
					cMapSymbolMDT oSymbolMDT = (cMapSymbolMDT)oSymbol;
					oSymbolMDT.MdtSourceName = txtZmdtFile.Text;
				}
				else if (oSymbol.BaseType == eSymbolTypes.PictureSymbol)
				{
					cMapSymbolSYM oSymbolSYM = (cMapSymbolSYM)oSymbol;
					// Unchecked transparency is stored as -1.
					oSymbolSYM.TransparentColor = (chkTransparency.Checked ? ClassHelper.ToRGB(pctTrnspColor.BackColor) : (-1));
					oSymbolSYM.SymbolDirectory = txtPctDirectory.Text;
					oSymbolSYM.SymbolField = lstPctFields.Text;
					oSymbolSYM.SymbolExtension = lstPctExtensions.Text;
					oSymbolSYM.Offset = new tPoint3D(lblPctOffset.Text);
					oSymbolSYM.Rotation = new tPoint3D(lblPctRotation.Text);
					oSymbolSYM.Scale = new tPoint3D(lblPctScale.Text);
					oSymbolSYM.PictureFile = ((optPctOptionNm1.Checked && lstPctFields.Text.Length > 0) ? string.Empty : txtPctPictureFile.Text);
					// Animation is saved only when the checkbox is enabled as well as checked.
					oSymbolSYM.AnimatePicture = (chkPctAnimate.Enabled && chkPctAnimate.Checked);
				}
				else if (oSymbol.BaseType == eSymbolTypes.GraphSymbol)
				{
					cMapSymbolGRH oSymbolGRH = (cMapSymbolGRH)oSymbol;
					SaveSymbolGRH(oSymbolGRH);
				}
				else if (oSymbol.Type == eSymbolTypes.ThematicSymbol)
				{
					cMapSymbolTHM oSymbolTHM = (cMapSymbolTHM)oSymbol;
					oSymbolTHM.UseDefault = chkUseDefault.Checked;
				}
			}
		}

		internal void SaveSymbol()
		{
			// Saves into whatever GetCurrentSymbol returns.
			SaveSymbol(GetCurrentSymbol());
		}

		private cMapSymbol GetEquivSymbol(cMapSymbol oSymbol, int iColor)
		{
			return GetEquivSymbol(oSymbol, iColor, bTransparentFill: false);
		}

		private cMapSymbol GetEquivSymbol(cMapSymbol oSymbol, int iColor, bool bTransparentFill)
		{
			// Builds the copy through cMapSymbol.CreateObject and sets its color on it. Polygons
			// also get Style 1 when bTransparentFill is set.
			cMapSymbol oEquivSymbol = cMapSymbol.CreateObject(oSymbol);
			if (bTransparentFill && oEquivSymbol.Type == eSymbolTypes.PolygonSymbol)
			{
				oEquivSymbol.Style = 1;
			}
			oEquivSymbol.Color = iColor;
			return oEquivSymbol;
		}

		/// <summary>
		/// Converts every key value to the field type: integers and doubles through ClassHelper,
		/// and strings trimmed of spaces only. These three types produce a new list of the same
		/// length. Any other type returns the input list itself.
		/// </summary>
		private System.Collections.ArrayList FixKeyValues(ePropertyTypes eFdType, System.Collections.ArrayList oKeyValues)
		{
			int iCount = oKeyValues.Count;
			System.Collections.ArrayList oResult = null;
			switch (eFdType)
			{
			case ePropertyTypes.Integer:
				oResult = new System.Collections.ArrayList(oKeyValues.Count);
				for (int i = 0; i < iCount; i++)
				{
					oResult.Add(ClassHelper.ToInt32(oKeyValues[i]));
				}
				break;
			case ePropertyTypes.Double:
				oResult = new System.Collections.ArrayList(oKeyValues.Count);
				for (int j = 0; j < iCount; j++)
				{
					oResult.Add(ClassHelper.ToDouble(oKeyValues[j]));
				}
				break;
			case ePropertyTypes.String:
			{
				oResult = new System.Collections.ArrayList(oKeyValues.Count);
				for (int k = 0; k < iCount; k++)
				{
					char[] trimChars = new char[1]
					{
						' '
					};
					oResult.Add(oKeyValues[k].ToString().Trim(trimChars));
				}
				break;
			}
			default:
				return oKeyValues;
			}
			return oResult;
		}

		/// <summary>
		/// Writes a template from resources to a temporary file and returns false if that fails. It
		/// then opens the template through the spreadsheet wrappers and writes the thematic type,
		/// key field and user data source names into named cells. Errors there are shown in a
		/// message box and do not stop the rest: the thematic is reloaded, the temporary file
		/// deleted and true returned.
		/// </summary>
		private bool CreateUserThematic(cMapSymbol oSymbolBSE, cMapSymbolTHM oSymbolTHM)
		{
			string tempFileName = FileHelper.GetTempFileName("xlt");
			if (!ResourceHelper.SaveFile("xlThDocFeatures_EXACT.xlt", tempFileName))
			{
				return false;
			}
			try
			{
				cXlApplication oXlApplication = new cXlApplication();
				cXlWorkbooks workbooks = oXlApplication.GetWorkbooks();
				cXlWorkbook oWorkbook = workbooks.Add(tempFileName);
				cXlWorksheet activeWorksheet = oWorkbook.GetActiveWorksheet();
				oXlApplication.Visible = true;
				if (oSymbolTHM.ThSymbols != null)
				{
					// The current entries are cleared and the list set to null before the sheet is
					// filled.
					oSymbolTHM.ThSymbols.Clear();
					oSymbolTHM.ThSymbols = null;
				}
				activeWorksheet.SetValue("ThType", (int)oSymbolTHM.ThematicType);
				activeWorksheet.SetValue("ThField", oSymbolTHM.KeyField);
				activeWorksheet.SetComment(2, 7, "Nombre de campo clave " + oSymbolTHM.KeyField);
				// For polygon base symbols, columns D and E are unhidden through late-bound COM
				// property calls.
				if (oSymbolBSE != null && oSymbolBSE.Type == eSymbolTypes.PolygonSymbol)
				{
					cComObject oColumns = new cComObject(activeWorksheet.GetRange("D:E").InvokeMember("Columns", System.Reflection.BindingFlags.GetProperty));
					oColumns.InvokeMember("Hidden", System.Reflection.BindingFlags.SetProperty, false);
					oColumns.Dispose();
				}
				activeWorksheet.SetValue("ThAdoName", oSymbolTHM.ThUserDatabase);
				activeWorksheet.SetValue("ThTableName", oSymbolTHM.ThUserTableName);
				activeWorksheet.SetValue("ThFieldName", oSymbolTHM.ThUserFieldName);
				// The wrappers are released from the innermost object to the outermost.
				activeWorksheet.Dispose();
				oWorkbook.Dispose();
				workbooks.Dispose();
				oXlApplication.Dispose();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			// LoadSymbolTHM runs even when the spreadsheet step failed.
			LoadSymbolTHM(oSymbolTHM);
			System.IO.File.Delete(tempFileName);
			treThSymbols.Focus();
			return true;
		}
	}
}
