/*
 * Runs the symbol-properties page. It edits a working copy (m_oTmpObject) of a reference symbol,
 * turning it into a single symbol or a complex container to match lstSymbType. When the copy is
 * complex, m_iCurrentChild picks the child that the page edits. Most handlers fetch that symbol
 * through GetCurrentSymbol, write one control's value into it and repaint pctPicture. The
 * child-navigation handlers call SaveSymbol before they change m_iCurrentChild, so the shown
 * child's edits are stored before another child is loaded. Graph entries are copied to and from
 * per-row item controls. Thematic classes are built from a field's distinct values and a color
 * ramp.
 */
using System;
using System.Resources;
using System.Data;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
    /// <summary>
    /// Clase base para los cuadros de diálogo que muestran propiedades de un elemento de simbología.
    /// </summary>
    public partial class cMapSymbolUI : IPropertyPage
    {
        /// <summary>
        /// Converts the working copy to the requested form and stores the result back in
        /// m_oTmpObject, so later calls see the converted symbol. If the copy is already complex
        /// and complex is requested, it is returned as is. If complex is requested, a non-complex
        /// copy is wrapped in a new cMapSymbolCPX. Any other request goes through ToSingleSymbol,
        /// even when the copy is already single.
        /// </summary>
        private cMapSymbol NormalizedSymbol(eSymbolTypes eMustBeSymbol)
        {
            // With no working copy, the reference symbol is returned unconverted, and nothing is
            // stored.
            if (m_oTmpObject == null) return m_oRefObject;

            cMapSymbol oTmpSymbol = m_oTmpObject;
            if (eMustBeSymbol == eSymbolTypes.ComplexSymbol &&
                 oTmpSymbol.Type == eSymbolTypes.ComplexSymbol) return oTmpSymbol;

            if (eMustBeSymbol == eSymbolTypes.ComplexSymbol &&
                 oTmpSymbol.Type != eSymbolTypes.ComplexSymbol)
                oTmpSymbol = new cMapSymbolCPX(oTmpSymbol);
            else
                oTmpSymbol = oTmpSymbol.ToSingleSymbol();

            m_oTmpObject = oTmpSymbol;
            return oTmpSymbol;
        }

        /// <summary>
        /// List position 1 means complex. Every other position, including -1 when nothing is
        /// selected, asks for a single symbol.
        /// </summary>
        internal cMapSymbol NormalizedSymbol()
        {
            eSymbolTypes eMustBeSymbol = eSymbolTypes.NoneSymbol;
            if (lstSymbType.SelectedIndex == 1)
                eMustBeSymbol = eSymbolTypes.ComplexSymbol;

            return NormalizedSymbol(eMustBeSymbol);
        }

        /// <summary>
        /// Unlike NormalizedSymbol, this returns null when there is no working copy. For a complex
        /// copy it returns the child being edited, not the container.
        /// </summary>
        private cMapSymbol GetCurrentSymbol()
        {
            if (m_oTmpObject == null) return null;
            eSymbolTypes eMustBeSymbol = eSymbolTypes.NoneSymbol;
            if (lstSymbType.SelectedIndex == 1)
                eMustBeSymbol = eSymbolTypes.ComplexSymbol;

            
            cMapSymbol oTmpSymbol = NormalizedSymbol(eMustBeSymbol);
            if (oTmpSymbol.Type == eSymbolTypes.ComplexSymbol)
            {
                // Keeps the type list on "complex" whenever the working copy turns out to be a
                // container.
                lstSymbType.SelectedIndex = 1;
                cMapSymbolCPX oCpxSymbol = (cMapSymbolCPX)oTmpSymbol;
                // Clamps a stale child index to the last child. For example, with 3 children and
                // m_iCurrentChild 5, the index becomes 2.
                if (m_iCurrentChild >= oCpxSymbol.ChildSymbols.Count)
                    m_iCurrentChild = oCpxSymbol.ChildSymbols.Count-1;
                return (cMapSymbol)oCpxSymbol.ChildSymbols[m_iCurrentChild];
            }
            
            return oTmpSymbol;
        }

        /// <summary>
        /// Passing true returns the whole complex container, converting the copy if needed. Passing
        /// false behaves like GetCurrentSymbol().
        /// </summary>
        private cMapSymbol GetCurrentSymbol(bool bGettingComplexSymbol)
        {
            if (m_oTmpObject == null) return null;
            if (bGettingComplexSymbol)
                return NormalizedSymbol(eSymbolTypes.ComplexSymbol);
            return GetCurrentSymbol();
        }

        /// <summary>
        /// List positions 0 to 4 map to the five graph types in this order. Any other position,
        /// such as -1, reads as BarColumn. The setter leaves the selection unchanged for a value it
        /// does not list.
        /// </summary>
        private cMapSymbolGRH.eGraphTypes GraphTypeSelected
        {
            get
            {
                int iSelected = lstGrhTypes.SelectedIndex;
                cMapSymbolGRH.eGraphTypes eTypeSelected = cMapSymbolGRH.eGraphTypes.BarColumn;
                                
                if (iSelected == 0) eTypeSelected = cMapSymbolGRH.eGraphTypes.BarColumn;
                else if (iSelected == 1) eTypeSelected = cMapSymbolGRH.eGraphTypes.Stacked;
                else if (iSelected == 2) eTypeSelected = cMapSymbolGRH.eGraphTypes.PercentStacked;
                else if (iSelected == 3) eTypeSelected = cMapSymbolGRH.eGraphTypes.Pie;
                else if (iSelected == 4) eTypeSelected = cMapSymbolGRH.eGraphTypes.Bitmap;

                return eTypeSelected;
            }
            set
            {
                if (value == cMapSymbolGRH.eGraphTypes.BarColumn) lstGrhTypes.SelectedIndex = 0;
                else if (value == cMapSymbolGRH.eGraphTypes.Stacked) lstGrhTypes.SelectedIndex = 1;
                else if (value == cMapSymbolGRH.eGraphTypes.PercentStacked) lstGrhTypes.SelectedIndex = 2;
                else if (value == cMapSymbolGRH.eGraphTypes.Pie) lstGrhTypes.SelectedIndex = 3;
                else if (value == cMapSymbolGRH.eGraphTypes.Bitmap) lstGrhTypes.SelectedIndex = 4;
            }
        }

        /// <summary>
        /// Copies the graph settings into the controls. The size field is selected by a
        /// case-insensitive text match and is left as it was when nothing matches. Each thematic
        /// entry then fills the first item row whose field text is still empty, so entries go into
        /// free rows in their order.
        /// </summary>
        private void LoadSymbolGRH(cMapSymbolGRH oSymbol)
        {
            GraphTypeSelected = oSymbol.GraphType;
            chkGrhSzFixed.Checked = oSymbol.GraphFixed;
            nmuGrhSize.Value = oSymbol.GraphSizeH;
            int i=0,n;
            for(n=lstGrhSzFields.Items.Count;i<n;i++)
                if (string.Compare(lstGrhSzFields.Items[i].ToString(), oSymbol.GraphField, true) == 0)
                {
                    lstGrhSzFields.SelectedIndex = i;
                    break;
                }
            chkGrhLabeling.Checked = oSymbol.ShowLabels;
            chkGrhRenderSH.Checked = oSymbol.RenderShadow;
            chkGrhRender3D.Checked = oSymbol.RenderAs3D;
            foreach(cMapSymbolGRH.cThSymbol oThSymbol in oSymbol.ThSymbols)
                foreach(_cGraphItemUI oItemUI in m_oGrhItemsUI)
                    if (oItemUI.FieldCtrl.Text.Length <= 0)
                    {
                        for (i=0,n=oItemUI.FieldCtrl.Items.Count;i<n;i++)
                            if (string.Compare(oItemUI.FieldCtrl.Items[i].ToString(), oThSymbol.Field, true) == 0)
                            {
                                oItemUI.FieldCtrl.SelectedIndex = i;
                                break;
                            }
                        oItemUI.LabelCtrl.Text = oThSymbol.Label;
                        // Symbol colors are kept as RGB integers and converted to a Color for the
                        // swatch.
                        oItemUI.ColorCtrl.BackColor = ClassHelper.RgbToArgb(oThSymbol.Symbol.Color);
                        oItemUI.MinOkRangeCtrl.Text = oThSymbol.MinOkRange.ToString();
                        oItemUI.MaxOkRangeCtrl.Text = oThSymbol.MaxOkRange.ToString();

                        oItemUI.BitmapName = oThSymbol.BitmapName;
                        break;
                    }
        }

        /// <summary>
        /// Writes the controls back into the graph symbol and rebuilds ThSymbols from the item
        /// rows. An old entry that matches a row is reused rather than replaced, so the properties
        /// this method does not set survive. Bitmap graphs match old entries on their exact min/max
        /// range. Other graph types match on the field name, ignoring case.
        /// </summary>
        private void SaveSymbolGRH(cMapSymbolGRH oSymbol)
        {
            oSymbol.GraphType = GraphTypeSelected;
            oSymbol.GraphSizeH = (int)nmuGrhSize.Value;
            oSymbol.GraphFixed = chkGrhSzFixed.Checked;
            oSymbol.GraphField =
                (lstGrhSzFields.SelectedIndex != -1 ? lstGrhSzFields.Text : string.Empty);
            oSymbol.ShowLabels = chkGrhLabeling.Checked;
            oSymbol.RenderShadow = chkGrhRenderSH.Checked;
            oSymbol.RenderAs3D = chkGrhRender3D.Checked;
            
            // Takes a snapshot before the list is cleared, so old entries can still be found and
            // reused below.
            cMapSymbolGRH.cThSymbol[] m_aThSymbols =
                        (cMapSymbolGRH.cThSymbol[])oSymbol.ThSymbols.ToArray(typeof(cMapSymbolGRH.cThSymbol));
            oSymbol.ThSymbols.Clear();

            // With no item rows, the symbol ends up with no thematic entries at all.
            if (m_oGrhItemsUI == null || m_oGrhItemsUI.Count <= 0) return;
            
            if (oSymbol.GraphType == cMapSymbolGRH.eGraphTypes.Bitmap)
            {
                // In bitmap mode, every entry takes its field from the first row. If that field is
                // empty, no entries are kept.
                string strField = ((_cGraphItemUI)m_oGrhItemsUI[0]).FieldCtrl.Text;
                if (strField.Length <= 0) return;
                double dMinOkRange, dMaxOkRange;
                foreach (_cGraphItemUI oItemUI in m_oGrhItemsUI)
                {
                    dMinOkRange = ClassHelper.ToDouble(oItemUI.MinOkRangeCtrl.Text);
                    dMaxOkRange = ClassHelper.ToDouble(oItemUI.MaxOkRangeCtrl.Text);
                    // A row is kept only when its range has non-zero width and it has a bitmap.
                    // For example, min 0 and max 10 is kept, while min 5 and max 5 is skipped.
                    if (dMaxOkRange-dMinOkRange != 0
                        && oItemUI.BitmapName != null && oItemUI.BitmapName.Length > 0)
                    {
                        bool bFound = false;
                        cMapSymbolGRH.cThSymbol oThSymbol = null;
                        foreach (cMapSymbolGRH.cThSymbol oLkThSymbol in m_aThSymbols)
                            if (dMinOkRange == oLkThSymbol.MinOkRange
                                && dMaxOkRange == oLkThSymbol.MaxOkRange)
                            {
                                oThSymbol = oLkThSymbol;
                                bFound = true;
                                break;
                            }
                        if (!bFound)
                            oThSymbol = new cMapSymbolGRH.cThSymbol(new cMapSymbolPOL(), string.Empty);
                        oThSymbol.Field = strField;
                        oThSymbol.Label = oItemUI.LabelCtrl.Text;
                        oThSymbol.Symbol.Color = ClassHelper.ToRGB(oItemUI.ColorCtrl.BackColor);
                        oThSymbol.BitmapName = oItemUI.BitmapName;
                        oThSymbol.MinOkRange = dMinOkRange;
                        oThSymbol.MaxOkRange = dMaxOkRange;
                        oSymbol.ThSymbols.Add(oThSymbol);
                    }
                }
            }
            else
            {
                // Tracks fields already written, so only the first row naming a given field
                // creates an entry. The key is the exact field text.
                Hashtable oFieldsDone = new Hashtable();
                foreach (_cGraphItemUI oItemUI in m_oGrhItemsUI)
                    if (oItemUI.FieldCtrl.Text != string.Empty &&
                        !oFieldsDone.ContainsKey(oItemUI.FieldCtrl.Text))
                    {
                        bool bFound = false;
                        cMapSymbolGRH.cThSymbol oThSymbol = null;
                        foreach (cMapSymbolGRH.cThSymbol oLkThSymbol in m_aThSymbols)
                            if (string.Compare(oLkThSymbol.Field, oItemUI.FieldCtrl.Text, true) == 0)
                            {
                                oThSymbol = oLkThSymbol;
                                bFound = true;
                                break;
                            }
                        if (!bFound)
                            oThSymbol = new cMapSymbolGRH.cThSymbol(new cMapSymbolPOL(), string.Empty);
                        oThSymbol.Field = oItemUI.FieldCtrl.Text;
                        oThSymbol.Label = oItemUI.LabelCtrl.Text;
                        oThSymbol.Symbol.Color = ClassHelper.ToRGB(oItemUI.ColorCtrl.BackColor);
                        oThSymbol.BitmapName = oItemUI.BitmapName;
                        // The range boxes are parsed and stored whatever the graph type.
                        oThSymbol.MinOkRange = ClassHelper.ToDouble(oItemUI.MinOkRangeCtrl.Text);
                        oThSymbol.MaxOkRange = ClassHelper.ToDouble(oItemUI.MaxOkRangeCtrl.Text);
                        oSymbol.ThSymbols.Add(oThSymbol);

                        oFieldsDone.Add(oItemUI.FieldCtrl.Text, oThSymbol); 
                    }
            }
        }

        /// <summary>
        /// Shows the thematic type's description and key field, then fills the class list. Thematic
        /// types other than the three listed leave both text boxes unchanged. The save and delete
        /// buttons are enabled only when the thematic has at least one class.
        /// </summary>
        private void LoadSymbolTHM(cMapSymbolTHM oSymbol)
        {
            eThematicTypes eThematicType = oSymbol.ThematicType;
            switch (eThematicType)
            {
                case eThematicTypes.ExactValue:
                    txtThType.Text = ResourceHelper.GetString("Thematics.EVDescription");
                    txtThField.Text = oSymbol.KeyField;
                    break;
                case eThematicTypes.RangeValues:
                    txtThType.Text = ResourceHelper.GetString("Thematics.RVDescription");
                    txtThField.Text = oSymbol.KeyField;
                    break;
                case eThematicTypes.UserData:
                    txtThType.Text = ResourceHelper.GetString("Thematics.UDDescription");
                    txtThField.Text = oSymbol.KeyField;
                    break;
            }
            treThSymbols.LoadSymbol(oSymbol);

            chkUseDefault.Checked = oSymbol.UseDefault;
            cmdSaveThDocument.Enabled = cmdDelThematic.Enabled = oSymbol.ThSymbols != null && oSymbol.ThSymbols.Count > 0;
        }

        /// <summary>
        /// Stores the shown child's edits, asks for a symbol type and appends a new child of that
        /// type, built with the container's base type. Moving the scroll bar to the new index
        /// raises its ValueChanged handler when the value changes.
        /// </summary>
        private void cmdAddChildSymbol_Click(object sender, EventArgs e)
        {
            scbScrollChBar.Focus();
            SaveSymbol(GetCurrentSymbol());

            cNewSymbolDlg oNewSymbolDlg = new cNewSymbolDlg();
            if (oNewSymbolDlg.ShowDialog() != DialogResult.OK) return;

            // Converts the working copy to a container if needed, so a child can be added even
            // from a single symbol.
            cMapSymbolCPX oCpxSymbol = (cMapSymbolCPX)GetCurrentSymbol(true);

            cMapSymbol oNewSymbol = cMapSymbol.CreateObject(
                oNewSymbolDlg.GetSymbolTypeSelected(), oCpxSymbol.BaseType);

            if (oNewSymbol == null) return;

            oCpxSymbol.ChildSymbols.Add(oNewSymbol);
            m_iCurrentChild = oCpxSymbol.ChildSymbols.Count - 1;
            scbScrollChBar.Value = m_iCurrentChild;
        }

        /// <summary>
        /// Child 0 can never be deleted.
        /// </summary>
        private void cmdDelChildSymbol_Click(object sender, EventArgs e)
        {
            scbScrollChBar.Focus();
            if (m_iCurrentChild == 0) return;

            cMapSymbolCPX oCpxSymbol = (cMapSymbolCPX)GetCurrentSymbol(true);

            oCpxSymbol.ChildSymbols.RemoveAt(m_iCurrentChild);

            // Handles deleting the last child by stepping back one. For example, deleting index 2
            // of 3 leaves count 2, so the index becomes 1. Deleting index 1 of 3 keeps index 1,
            // which now shows the former third child.
            if (m_iCurrentChild == oCpxSymbol.ChildSymbols.Count)
            {
                m_iCurrentChild--;
                LoadSymbol(oCpxSymbol, false);
                scbScrollChBar.Value = m_iCurrentChild;
            }
            else LoadSymbol(oCpxSymbol, false);
        }

        /// <summary>
        /// Moves the editor to the child chosen on the scroll bar.
        /// </summary>
        private void scbScrollChBar_ValueChanged(object sender, EventArgs e)
        {
            cMapSymbolCPX oCpxSymbol = (cMapSymbolCPX)GetCurrentSymbol(true);
            // Snaps a value past the last child back to the last index. That assignment raises
            // this handler again with a valid value, so this call stops here.
            if (scbScrollChBar.Value >= oCpxSymbol.ChildSymbols.Count)
            {
                scbScrollChBar.Value = oCpxSymbol.ChildSymbols.Count-1;
                return;
            }
              
            // The save runs while m_iCurrentChild still holds the old index, so the edits go to
            // the child being left.
            SaveSymbol(GetCurrentSymbol());
            m_iCurrentChild = scbScrollChBar.Value;
            cmdDelChSymbol.Enabled = (m_iCurrentChild > 0 ? true : false);
            // Only the first child may change the symbol type, and only later children can be
            // deleted.
            lstSymbType.Enabled = (m_iCurrentChild == 0 ? true : false);
            
            LoadSymbol(oCpxSymbol, false);
        }

        // Evento para dibujar el símbolo actual
        private void pctPicture_Paint(object sender, PaintEventArgs e)
        {
            // Draws the symbol with a 4-pixel margin. For example, a 100x60 clip rectangle draws
            // at (4,4) with size 92x52.
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol == null) return;
            oCurrSymbol.RenderSymbol(e.Graphics, 4, 4,
                e.ClipRectangle.Width - 8, e.ClipRectangle.Height - 8);
        }

        /// <summary>
        /// Edits the current symbol's color. Cancelling the dialog leaves both the symbol and the
        /// swatch unchanged.
        /// </summary>
        private void pctSymbColor_Click(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol == null) return;

            ColorDialog dlgColors = new ColorDialog();
            dlgColors.FullOpen = true;
            dlgColors.Color = ClassHelper.RgbToArgb(oCurrSymbol.Color);
            if (dlgColors.ShowDialog() != DialogResult.OK) return;

            pctSymbColor.BackColor = dlgColors.Color;
            oCurrSymbol.Color = ClassHelper.ToRGB(dlgColors.Color);
            pctPicture.Invalidate(true);
        }

        /// <summary>
        /// Clicking the preview opens the font dialog for text symbols, which also sets their
        /// color. Every other symbol type opens the color dialog.
        /// </summary>
        private void pctPicture_Click(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol == null) return;
            if (oCurrSymbol.Type == eSymbolTypes.TextSymbol)
                txtFont_DoubleClick(sender, e);
            else
                pctSymbColor_Click(sender, e);
        }

        /// <summary>
        /// Acts only when the current symbol's BaseType is polygon, which is then cast to
        /// cMapSymbolPOL.
        /// </summary>
        private void pctOutlineColor_Click(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol == null || oCurrSymbol.BaseType != eSymbolTypes.PolygonSymbol) return;
            cMapSymbolPOL oPolSymbol = (cMapSymbolPOL)oCurrSymbol;

            ColorDialog dlgColors = new ColorDialog();
            dlgColors.FullOpen = true;
            dlgColors.Color = ClassHelper.RgbToArgb(oPolSymbol.OutlineColor);
            if (dlgColors.ShowDialog() != DialogResult.OK) return;

            pctOutlineColor.BackColor = dlgColors.Color;
            oPolSymbol.OutlineColor = ClassHelper.ToRGB(dlgColors.Color);
            pctPicture.Invalidate(true);
        }

        private void chkOutline_CheckedChanged(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol == null || oCurrSymbol.Type != eSymbolTypes.PolygonSymbol) return;
            cMapSymbolPOL oPolSymbol = (cMapSymbolPOL)oCurrSymbol;
            // One checkbox sets both the symbol's Outline flag and whether the outline-style
            // controls can be used.
            oPolSymbol.Outline = lblOutlineStyle.Enabled = lstOutlineStyle.Enabled = chkOutline.Checked;
            pctPicture.Invalidate(true);
        }

        /// <summary>
        /// Updates ForceSolid. When the style value is 11 and the flag actually changed, it clears
        /// TextureFile and sets it again to the same path, so the setter runs again, and then
        /// repaints. In every other case it does not repaint.
        /// </summary>
        private void chkForceSolid_CheckedChanged(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol == null || oCurrSymbol.Type != eSymbolTypes.PolygonSymbol) return;
            cMapSymbolPOL oPolSymbol = (cMapSymbolPOL)oCurrSymbol;
            
            bool bOldForceSolid = oPolSymbol.ForceSolid;
            oPolSymbol.ForceSolid = chkForceSolid.Checked;
            if (oPolSymbol.Style == 11 && chkForceSolid.Checked != bOldForceSolid)
            {
                string strTexturePath = oPolSymbol.TextureFile;
                oPolSymbol.TextureFile = string.Empty;
                oPolSymbol.TextureFile = strTexturePath;
                pctPicture.Invalidate(true);
            }
        }

        /// <summary>
        /// Each row adapts its controls to the chosen graph type. Layout is suspended so the frame
        /// lays out once after all rows change.
        /// </summary>
        private void lstGrhTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_oGrhItemsUI == null) return;
            frmFrameATR.SuspendLayout();
            foreach (_cGraphItemUI oItemUI in m_oGrhItemsUI)
                oItemUI.UpdateInterfaceUI(GraphTypeSelected);
            frmFrameATR.ResumeLayout(true);
        }

        private void lstSymbStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol != null)
            {
                // The list position indexes the array from GetStyleValues, so the list order must
                // match that array.
                oCurrSymbol.Style = oCurrSymbol.GetStyleValues()[lstSymbStyle.SelectedIndex];
                pctPicture.Invalidate(true);
            }

            if (oCurrSymbol == null) return;
            int iStyle = lstSymbStyle.SelectedIndex;
            // These are list positions, not style values. ForceSolid is offered only for polygons
            // at positions 1, 9, 10, 11 and 12. The texture frame is shown only for polygon
            // position 12.
            chkForceSolid.Enabled = 
                oCurrSymbol.BaseType == eSymbolTypes.PolygonSymbol && 
                (iStyle == 1 || iStyle == 9 || iStyle == 10 || iStyle == 11 || iStyle == 12);
            
            chkForceSolid.Visible = (oCurrSymbol.BaseType != eSymbolTypes.TextSymbol);
            frmTexFrame3.Visible = (oCurrSymbol.BaseType == eSymbolTypes.PolygonSymbol && iStyle == 12);
        }

        private void lstOutlineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol != null && oCurrSymbol.Type == eSymbolTypes.PolygonSymbol)
            {
                // A throwaway line symbol supplies the line-style values that map the outline list
                // position to an eSymbolLineStyles.
                cMapSymbolLNS oTmpSymbol = new cMapSymbolLNS();
                ((cMapSymbolPOL)oCurrSymbol).OutlineStyle = 
                    (eSymbolLineStyles)oTmpSymbol.GetStyleValues()[lstOutlineStyle.SelectedIndex];
                pctPicture.Invalidate(true);
            }
        }

        private void lstSymbWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol != null)
            {
                // The selected item's text is parsed as an integer and narrowed to a byte. For
                // example, "3" gives 3, and in the default unchecked context 256 would become 0.
                oCurrSymbol.Width = (byte)Convert.ToInt32(lstSymbWidth.SelectedItem);
                pctPicture.Invalidate(true);
            }
        }

        /// <summary>
        /// Shows or hides the child-navigation controls. Choosing single returns without converting
        /// here, because the next GetCurrentSymbol call does that.
        /// </summary>
        private void lstSymbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Simbolo sencillo.
            if (lstSymbType.SelectedIndex == 0)
            {
                scbScrollChBar.Visible = cmdAddChSymbol.Visible = cmdDelChSymbol.Visible = 
                    lblItemChCount.Visible = false;
                return;
            }

            // Simbolo complejo.
            scbScrollChBar.Visible = cmdAddChSymbol.Visible = cmdDelChSymbol.Visible = 
                lblItemChCount.Visible = true;

            // Forces the working copy into a container so the child count below is available.
            cMapSymbolCPX oCpxSymbol = (cMapSymbolCPX)GetCurrentSymbol(true);

            // The label uses m_iCurrentChild before the scroll bar is reset, so it shows the index
            // that was current when the type changed.
            lblItemChCount.Text = string.Format(
                ResourceHelper.GetString("MapSymbol.RangesCount"),
                (m_iCurrentChild + 1),
                oCpxSymbol.ChildSymbols.Count);

            cmdDelChSymbol.Enabled = false;
            // Resetting to 0 raises the ValueChanged handler when the value differs, and that
            // loads the first child.
            scbScrollChBar.Value = 0;
        }

        private void chkGrhSzFixed_CheckedChanged(object sender, EventArgs e)
        {
            // The size field only matters when the graph size is not fixed.
            lblCaption20.Enabled = 
            lstGrhSzFields.Enabled = !chkGrhSzFixed.Checked;
        }

        private void chkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol != null)
            {
                oCurrSymbol.SetEnabled(chkEnabled.Checked);
                pctPicture.Invalidate(true);
            }
        }

        /// <summary>
        /// Lets the user pick a font and color for a text symbol. On OK it stores both and shows
        /// the font's name, size and style in txtFont. The preview is repainted even when the
        /// dialog is cancelled.
        /// </summary>
        private void txtFont_DoubleClick(object sender, EventArgs e)
        {
            cMapSymbol oCurrSymbol = GetCurrentSymbol();
            if (oCurrSymbol == null || oCurrSymbol.Type != eSymbolTypes.TextSymbol) return;
            cMapSymbolTXT oTxtSymbol = (cMapSymbolTXT)oCurrSymbol;

            FontDialog oFontDlg = new FontDialog();
            oFontDlg.FontMustExist = true;
            oFontDlg.ShowColor = true;
            oFontDlg.Font = oTxtSymbol.ToFont();
            oFontDlg.Color = ClassHelper.RgbToArgb(oTxtSymbol.Color);
            if (oFontDlg.ShowDialog() == DialogResult.OK)
            {
                oCurrSymbol.Color = ClassHelper.ToRGB(oFontDlg.Color);
                oTxtSymbol.LoadFont(oFontDlg.Font);
                pctSymbColor.BackColor = oFontDlg.Color;
                txtFont.Font = oFontDlg.Font;
                txtFont.Text = string.Format("Nombre={0};Tamaño={1};Estilo={2};",
                    oFontDlg.Font.Name, oFontDlg.Font.SizeInPoints, oFontDlg.Font.Style);
            }
            pctPicture.Invalidate();
        }

        private void txtFont_MouseUp(object sender, MouseEventArgs e)
        {
            // Passing null is harmless because the double-click handler does not read its event
            // arguments.
            txtFont_DoubleClick(sender, null);
        }

        private void lstTextField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A fixed text can be typed only when list position 0 is chosen and no expression is
            // set.
            txtTextFixed.Enabled = 
                lstTextField.SelectedIndex == 0 && 
                !(txtExpression.Text.Length > 0);
        }

        private void lstHeightField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // As in the neighbouring handlers, the fixed-value box is usable only when list
            // position 0 is selected.
            txtHeightFixed.Enabled = lstHeightField.SelectedIndex == 0;
        }

        private void lstRotationField_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtRotationFixed.Enabled = lstRotationField.SelectedIndex == 0;
        }

        private void lstJustificField_SelectedIndexChanged(object sender, EventArgs e)
        {
            oJustificationUI.Enabled = lstJustificField.SelectedIndex == 0;
        }

        /// <summary>
        /// Dynamic rotation resets the field list to position 0 and writes the literal -9999 as the
        /// fixed value. Unchecking it writes 0.
        /// </summary>
        private void chkRotationDynamic_CheckedChanged(object sender, EventArgs e)
        {
            if (chkRotationDynamic.Checked)
            {
                lstRotationField.SelectedIndex = 0;
                txtRotationFixed.Text = "-9999";
            }
            else txtRotationFixed.Text = "0";
        }

        private void lstZprjField_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtZprjFixed.Enabled = lstZprjField.SelectedIndex == 0;
        }

        private void lstZoffField_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtZoffFixed.Enabled = lstZoffField.SelectedIndex == 0;
        }

        /// <summary>
        /// Builds a thematic symbol in the current child from a field's distinct values.
        /// Exact-value thematics get one class per value. Range thematics get evenly spaced breaks
        /// between the minimum and maximum values, plus two outer classes at -999999 and 999999.
        /// User-data thematics are passed to CreateUserThematic.
        /// </summary>
        private void cmdNewThematic_Click(object sender, EventArgs e)
        {
            cNewThematicDlg dlgNewThematic = new cNewThematicDlg(m_oFtFields);
            if (dlgNewThematic.ShowDialog() != DialogResult.OK) return;

            // Child 0 of the container is the template for every class symbol. The current child
            // is expected to be the thematic.
            cMapSymbol oMainSymbol = ((cMapSymbolCPX)GetCurrentSymbol(true))[0];
            cMapSymbolTHM oThSymbol = (cMapSymbolTHM)GetCurrentSymbol();
            cRampColor oSelRampColor;
            int iRanges = 0;
            // The dialog receives the thematic by ref and may fill it in or replace it. A false
            // return abandons the operation.
            if (!dlgNewThematic.GetSelectedData(ref oThSymbol, out oSelRampColor, out iRanges)) return;

            if (oThSymbol.ThematicType == eThematicTypes.UserData)
            {
                CreateUserThematic(oMainSymbol, oThSymbol);
                return;
            }
            
            Application.DoEvents();
            Cursor prevCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // Values are read only when the feature has a source name. Otherwise nothing is built.
            if (m_oFeature != null && m_oFeature.SourceName.Length > 0)
            {
                try
                {
                    ArrayList alDistinctValues = null;
                    cRelGeoDBInfo oRelGeoDBInfo = m_oFeature.RelGeoDBInfo;
                    // With an owner file, its open recordset is used, and its relational info is
                    // the fallback. Without one, the feature's source is opened temporarily and
                    // closed after reading.
                    if (m_oOwnerFile != null)
                    {
                        if (oRelGeoDBInfo == null)
                            oRelGeoDBInfo = m_oOwnerFile.RelGeoDBInfo;
                        alDistinctValues = m_oOwnerFile.Recordset.
                            GetDistinctFieldValues(oThSymbol.KeyField, oRelGeoDBInfo);
                    }
                    else
                    {
                        cGisFile oTmpGisFile = new cGisFile();
                        oTmpGisFile.Open(m_oFeature.SourceName, oRelGeoDBInfo, true, false);
                        alDistinctValues = oTmpGisFile.Recordset.
                            GetDistinctFieldValues(oThSymbol.KeyField, oRelGeoDBInfo);
                        oTmpGisFile.Close();
                    }
                    // With no distinct values, no classes are built and the cursor is restored.
                    if (alDistinctValues == null || alDistinctValues.Count <= 0)
                    {
                        Cursor.Current = prevCursor;
                        return;
                    }

                    // A key field holding an expression is treated as a string. Otherwise the type
                    // comes from the field definition.
                    ePropertyTypes eValField =
                        (HasExpression(oThSymbol.KeyField)) ? 
                        ePropertyTypes.String : m_oFtFields[oThSymbol.KeyField].Type;
                    alDistinctValues = FixKeyValues(eValField, alDistinctValues);

                    if (eValField == ePropertyTypes.String)
                    {
                        string[] aValues = (string[])alDistinctValues.ToArray(typeof(string));
                        Array.Sort(aValues, new _cComparerObByValue(aValues));
                        alDistinctValues.Clear();
                        alDistinctValues.AddRange(aValues);
                    }

                    // The ramp is asked for one color per distinct value. Its actual length may
                    // differ, so the color indexes below wrap around.
                    int[] aRampColors = oSelRampColor.GetRampColors(false, alDistinctValues.Count);
                    int iValsCount=alDistinctValues.Count;
                    int iRampCount = aRampColors.GetLength(0);

                    int i,j;
                    switch (oThSymbol.ThematicType)
                    {
                        case eThematicTypes.ExactValue:
                            oThSymbol.ThSymbols = new cMapSymbolTHM.cThSymbols(iValsCount);
                            // Gives each distinct value one class and cycles through the colors.
                            // For example, 5 values and 3 colors use colors 0, 1, 2, 0, 1.
                            for (i=0,j=0;i<iValsCount;)
                            {
                                if (j >= iRampCount) j=0;
                                oThSymbol.ThSymbols.Add(
                                    GetEquivSymbol(oMainSymbol, aRampColors[j]),
                                    alDistinctValues[i]);
                                ++i;++j;
                            }
                            break;
                        case eThematicTypes.RangeValues:
                            // The number of ranges is capped at the number of distinct values. The
                            // capacity allows two extra classes for the outer bounds.
                            if (iRanges>iValsCount) iRanges=iValsCount;
                            oThSymbol.ThSymbols = new cMapSymbolTHM.cThSymbols(iRanges+2);

                            switch (eValField)
                            {
                                case ePropertyTypes.Integer:
                                    int iMinVal=ClassHelper.ToInt32(alDistinctValues[0]),iMaxVal=iMinVal,iVal;
                                    for (i=1;i<iValsCount;i++)
                                    {
                                        iVal = ClassHelper.ToInt32(alDistinctValues[i]);
                                        if (iVal < iMinVal) iMinVal = iVal;
                                        if (iVal > iMaxVal) iMaxVal = iVal;
                                    }
                                    // For example, with a minimum of 10, a maximum of 45 and 3
                                    // ranges, the interval is 11.67. The breaks are then 10, 21
                                    // and 33, because each one is truncated to an int.
                                    double dInterval = (iMaxVal - iMinVal) / (double)iRanges;
                                    // The lowest class uses ramp color 0. The break classes start
                                    // at color 1 and wrap, and the top class is built with
                                    // GetEquivSymbol(oMainSymbol, 0, true).
                                    oThSymbol.ThSymbols.Add(GetEquivSymbol(oMainSymbol, aRampColors[0]), -999999);
                                    for (i=0,j=iRanges,iVal=1;i<j;)
                                    {
                                        if (iVal>= iRampCount) iVal=0;
                                        oThSymbol.ThSymbols.Add(
                                            GetEquivSymbol(oMainSymbol, aRampColors[iVal]), 
                                            (int)(iMinVal + dInterval * i));
                                        ++i;++iVal;
                                    }
                                    oThSymbol.ThSymbols.Add(GetEquivSymbol(oMainSymbol, 0, true), 999999);
                                    break;
                                case ePropertyTypes.Double:
                                    double dMinVal = ClassHelper.ToDouble(alDistinctValues[0]);
                                    double dMaxVal = dMinVal;
                                    double dVal;
                                    for(i=1;i<iValsCount;i++)
                                    {
                                        dVal = ClassHelper.ToDouble(alDistinctValues[i]);
                                        if (dVal < dMinVal) dMinVal = dVal;
                                        if (dVal > dMaxVal) dMaxVal = dVal;
                                    }
                                    // Same as the integer case, except the breaks keep their
                                    // fractions. For example, 0 to 1 in 4 ranges gives 0, 0.25,
                                    // 0.5 and 0.75.
                                    double dDblInterval = (dMaxVal - dMinVal) / iRanges;
                                    oThSymbol.ThSymbols.Add(GetEquivSymbol(oMainSymbol, aRampColors[0]), -999999d);
                                    for (i=0,j=iRanges,iVal=1;i<j;)
                                    {
                                        if (iVal>= iRampCount) iVal=0;
                                        oThSymbol.ThSymbols.Add(
                                            GetEquivSymbol(oMainSymbol, aRampColors[iVal]), 
                                            (double)(dMinVal + dDblInterval * i));
                                        ++i;++iVal;
                                    }
                                    oThSymbol.ThSymbols.Add(GetEquivSymbol(oMainSymbol, 0, true), 999999d);
                                    break;
                                default:
                                    // Range thematics accept only integer and double fields. This
                                    // exception is caught below and shown as a message.
                                    throw new Exception(ResourceHelper.GetString("Thematics.PromptInvalidStrFd"));
                            }
                            break;
                    }

                    LoadSymbolTHM(oThSymbol);
                    treThSymbols.Focus();
                    Cursor.Current = prevCursor;
                }
                catch (Exception ex)
                {
                    // Any failure, including one from opening the temporary file, restores the
                    // cursor and shows the error text.
                    Cursor.Current = prevCursor;
                    MessageBox.Show(
                        ex.Message, ResourceHelper.GetString("Application.Title"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// Sets the tooltip and cursor from the pointer position. Inside the rectangle that
        /// GetItemRect returns for the item with argument 0, the hand cursor is shown. Elsewhere on
        /// the item, the text-edit cursor is shown. treThSymbols_DoubleClick reads this cursor to
        /// choose its action.
        /// </summary>
        private void treThSymbols_MouseMove(object sender, MouseEventArgs e)
        {
            ListViewItem oLstItem = treThSymbols.GetItemAt(e.X, e.Y);
            if (oLstItem == null)
            {
                oToolTip.SetToolTip(treThSymbols, string.Empty);
                this.Cursor = Cursors.Default;
                return;
            }

            Rectangle rect = treThSymbols.GetItemRect(oLstItem.Index, 0);
            if (rect.Contains(e.X, e.Y))
            {
                ResourceManager oLocalize = new ResourceManager(typeof(cMapSymbolUI));
                string strTtLoc = oLocalize.GetString("treThSymbols.ToolTip");
                // The tooltip is reassigned only when its text changes, not on every mouse move.
                if (strTtLoc != oToolTip.GetToolTip(treThSymbols))
                    oToolTip.SetToolTip(treThSymbols, strTtLoc);
                this.Cursor = Cursors.Hand;
            }
            else
            {
                cMapSymbolTHM oThSymbol = (cMapSymbolTHM)GetCurrentSymbol();
                string strTt = ResourceHelper.GetString("Thematics.PromptLabel") +
                    oThSymbol.ThSymbols[oLstItem.Index].Label;
                if (strTt != oToolTip.GetToolTip(treThSymbols))
                    oToolTip.SetToolTip(treThSymbols, strTt);
                this.Cursor = ResourceHelper.GetCursor("tbEditText.cur");
            }
        }

        /// <summary>
        /// With the hand cursor, this edits the selected class's symbol in a nested page. Otherwise
        /// it edits the class label. The default cursor means the pointer was not over an item, so
        /// nothing happens.
        /// </summary>
        private void treThSymbols_DoubleClick(object sender, EventArgs e)
        {
            if (treThSymbols.m_oSymbolTHM == null || Cursor == Cursors.Default)
                return;

            cMapSymbol oCurrSymbol = treThSymbols.SelectedSymbol;
            if (oCurrSymbol == null) return;

            if (Cursor == Cursors.Hand)
            {
                cMapSymbolUI oSymbolUI = new cMapSymbolUI(oCurrSymbol, m_oFeature, m_oOwnerFile , false);
                // Shifts every control on the nested page down 10 pixels before it is shown.
                foreach (Control oControl in oSymbolUI.Controls)
                    oControl.Top = oControl.Top + 10;
                if (cPropertySheet.ShowDialog(new IPropertyPage[] { oSymbolUI }, string.Empty))
                {
                    oSymbolUI.SaveSymbol();
                    cMapSymbolTHM oThSymbol = (cMapSymbolTHM)GetCurrentSymbol();
                    // The nested page's own type list decides whether the stored symbol is single
                    // or complex.
                    oThSymbol.ThSymbols[treThSymbols.SelectedItem.Index].Symbol = oSymbolUI.NormalizedSymbol();
                    treThSymbols.Invalidate();
                }
            }
            else
            {
                ListViewItem oListViewItem = treThSymbols.SelectedItem;
                if (oListViewItem == null) return;
                cMapSymbolTHM oThSymbol = (cMapSymbolTHM)GetCurrentSymbol();
                cMapSymbolTHM.cThSymbol oThSymbolItem = oThSymbol.ThSymbols[oListViewItem.Index];
                string strValue = InputTextDlg.InputText(
                    ResourceHelper.GetString("Thematics.PromptNewLabel"),
                    ResourceHelper.GetString("Application.Title"),
                    oThSymbolItem.Label);
                // A cancelled prompt returns null, and an unchanged label returns the same text.
                // Both leave everything as it was. An empty answer stores a null label.
                if (strValue == null || string.Compare(strValue, oThSymbolItem.Label) == 0) return;
                oThSymbolItem.Label = (strValue.Length > 0) ? strValue : null;
                // The row shows the value followed by the label in brackets, unless the label
                // equals the value text. For example, value 25 with label "Medio" shows "25 -
                // [Medio]", while label "25" shows just "25".
                oListViewItem.SubItems[1].Text = (oThSymbolItem.Label != oThSymbolItem.Value.ToString()) ?
                    oThSymbolItem.Value.ToString() + string.Format(" - [{0}]", strValue) :
                    oThSymbolItem.Value.ToString();
            }
        }
    }
}
