/*
 * Draws small charts (bars, stacked bars, percent-stacked bars, pies or a chosen bitmap) at map
 * feature positions, sized and split by numeric property values, and saves and loads their
 * settings as XML. Each thematic entry (cThSymbol) ties one property name to a fill symbol, a
 * colour and an optional bitmap with a value range. RenderGraphs first calls CalculateStatistics,
 * which resolves each entry's property index into cThSymbol.ixField and computes a size factor per
 * feature, then calls RenderGraph for each feature. RenderGraph reads values through I_PROP_VALID,
 * I_PROP_VALUE and I_DATA_VALID and queues value labels in a _cThItemLabeler. That labeler moves
 * labels apart and draws them once every feature has been drawn.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
    using Graphics = System.Drawing.Graphics;

    #region cMapSymbolGRH

    /// <summary>
    /// Chart map symbol: the public fields hold the chart settings, ThSymbols holds the
    /// per-property entries, and RenderGraphs is the drawing entry point, because RenderSymbol
    /// draws nothing.
    /// </summary>
    [Serializable]
    public class cMapSymbolGRH : cMapSymbol
    {

        /// <summary>
        /// Sentinel property value treated as "no data": I_DATA_VALID rejects it, and I_PROP_VALUE
        /// can turn it into 0 so it does not inflate sums and maxima.
        /// </summary>
        private const double CNS_NODATA_VALUE = 999999.0;
        /// <summary>
        /// Stored in XML as its integer value (see the eGraphTypes enum), and selects both the
        /// drawing branch in RenderGraph and the size rule in CalculateStatistics.
        /// </summary>
        public cMapSymbolGRH.eGraphTypes GraphType;
        public bool RenderAs3D;
        /// <summary>
        /// One entry per charted property, in drawing order; bar, slice and bitmap lookups all
        /// index into this list.
        /// </summary>
        public cThSymbols ThSymbols = new cThSymbols();
        /// <summary>
        /// Base chart size in pixels, multiplied by each feature's statistic in RenderGraph; for
        /// example, a statistic of 0.5 with the default 50 gives a 25 px chart.
        /// </summary>
        public int GraphSizeH = 50;
        /// <summary>
        /// When true, every feature with at least one non-zero value gets the full GraphSizeH size;
        /// when false, sizes scale by GraphField or by the feature's own values.
        /// </summary>
        public bool GraphFixed = true;
        /// <summary>
        /// Optional property whose absolute value sets each feature's chart size, used only when
        /// GraphFixed is false and the text is non-empty.
        /// </summary>
        public string GraphField = string.Empty;
        /// <summary>
        /// Controls whether RenderGraphs passes a labeler to RenderGraph; with false, InsertLabelT
        /// receives null and queues nothing.
        /// </summary>
        public bool ShowLabels = true;
        /// <summary>
        /// Adds the offset grey depth faces to bars and, for pies, the flattened elliptical base
        /// and the tilt used to place labels.
        /// </summary>
        public bool RenderShadow = true;

        /// <summary>
        /// New chart symbols are registered as GraphSymbol and are excluded from drawing while the
        /// map is panned.
        /// </summary>
        public cMapSymbolGRH() : base(eSymbolTypes.GraphSymbol) 
        {
            this.ShowInPanning = false;
        }

        /// <summary>
        /// Only the base copy constructor runs here; the chart fields keep their initial values
        /// unless Copy is called afterwards.
        /// </summary>
        public cMapSymbolGRH(cMapSymbolGRH oSymbol) : base((cMapSymbol)oSymbol) 
        {
            this.ShowInPanning = false;
        }

        /// <summary>
        /// Two chart symbols are equal when the base symbol matches, every chart setting matches,
        /// both ThSymbols lists are null or both are non-null, and non-null lists are equal item by
        /// item in the same order.
        /// </summary>
        public override bool Equals(object Object)
        {
            if (!base.Equals(Object) || !(ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolGRH))))
                return false;
            cMapSymbolGRH cMapGrhSymb = (cMapSymbolGRH)Object;
            if (this.GraphType != cMapGrhSymb.GraphType || 
                this.GraphSizeH != cMapGrhSymb.GraphSizeH || 
                this.GraphFixed != cMapGrhSymb.GraphFixed || 
                this.GraphField != cMapGrhSymb.GraphField || 
                this.ShowLabels != cMapGrhSymb.ShowLabels ||
                this.RenderShadow != cMapGrhSymb.RenderShadow || 
                this.RenderAs3D != cMapGrhSymb.RenderAs3D || 
                (this.ThSymbols != null && cMapGrhSymb.ThSymbols == null || 
                 this.ThSymbols == null && cMapGrhSymb.ThSymbols != null))
            {
                return false;
            }
            if (this.ThSymbols != null && cMapGrhSymb.ThSymbols != null && 
                !this.ThSymbols.Equals(cMapGrhSymb.ThSymbols)) {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Shortcut to ThSymbols[index]; the getter returns null when the list is null, but the
        /// setter writes straight into the list.
        /// </summary>
        public virtual cThSymbol this[int index] 
        {
            get {
                if (this.ThSymbols == null) 
                    return (cThSymbol)null;
                return this.ThSymbols[index];
            }
            set => this.ThSymbols[index] = value;
        }

        /// <summary>
        /// Reports only whether the symbol is enabled; the charts themselves are drawn through
        /// RenderGraphs.
        /// </summary>
        public override eRenderSymbolResults RenderSymbol(Graphics g, int x, int y, int cx, int cy)
        {
            if (!this.m_bEnabled)
                return eRenderSymbolResults.Disabled;
            return eRenderSymbolResults.Ok;
        }

        /// <summary>
        /// The chart fields are copied only when the source's BaseType is GraphSymbol, so copying
        /// from any other symbol type updates just the base part.
        /// </summary>
        public override void Copy(cMapSymbol oSymbol) {
            base.Copy(oSymbol);

            if (oSymbol.BaseType == eSymbolTypes.GraphSymbol) {
                cMapSymbolGRH cMapGrhSymb = (cMapSymbolGRH)oSymbol;
                this.GraphType = cMapGrhSymb.GraphType;
                this.GraphSizeH = cMapGrhSymb.GraphSizeH;
                this.GraphFixed = cMapGrhSymb.GraphFixed;
                this.GraphField = cMapGrhSymb.GraphField;
                this.ShowLabels = cMapGrhSymb.ShowLabels;
                this.RenderShadow = cMapGrhSymb.RenderShadow;
                this.RenderAs3D = cMapGrhSymb.RenderAs3D;
                // The list is refilled with the source's own cThSymbol objects rather than new
                // ones, so both symbols share each entry, its cached bitmap and its resolved
                // ixField.
                this.ThSymbols.Clear();
                foreach (cThSymbol oThsymb in cMapGrhSymb.ThSymbols) {
                    this.ThSymbols.Add(oThsymb);
                }
            }
        }

        /// <summary>
        /// Writes the chart settings as attributes on the element that the base call leaves open,
        /// then adds an optional nested ThSymbols element and closes the element itself.
        /// </summary>
        public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            // Passing false keeps the base element open so the attributes below can still be
            // attached to it; attributes must be written before any child element.
            base.Serialize(oXwriter, false);
            oXwriter.WriteAttributeString("GraphType", ((int)this.GraphType).ToString());
            oXwriter.WriteAttributeString("GraphSizeH", this.GraphSizeH.ToString());
            oXwriter.WriteAttributeString("GraphFixed", this.GraphFixed.ToString());
            oXwriter.WriteAttributeString("GraphField", this.GraphField != null ? this.GraphField : string.Empty);
            oXwriter.WriteAttributeString("ShowLabels", this.ShowLabels.ToString());
            oXwriter.WriteAttributeString("RenderShadow", this.RenderShadow.ToString());
            oXwriter.WriteAttributeString("RenderAs3D", this.RenderAs3D.ToString());
            // The ThSymbols element is written only when entries exist, so reading an element
            // without it produces an empty list.
            if (this.ThSymbols != null && this.ThSymbols.Count > 0)
                this.ThSymbols.Serialize(oXwriter);
            // Closes the element opened by the base call.
            oXwriter.WriteEndElement();
        }

        /// <summary>
        /// Reads back what the writer produced; GraphType and the boolean attributes must be
        /// present, since a missing attribute returns an empty string, which Convert.ToInt32 and
        /// Convert.ToBoolean reject with a FormatException.
        /// </summary>
        public override void Serialize(XPathNavigator oXreader)
        {
            base.Serialize(oXreader);

            // The stored integer is cast straight to eGraphTypes, so a value with no matching
            // member still loads and then matches no RenderGraph branch.
            this.GraphType = (eGraphTypes)Convert.ToInt32(oXreader.GetAttribute("GraphType", string.Empty));
            this.GraphSizeH = ClassHelper.ToInt32(oXreader.GetAttribute("GraphSizeH", string.Empty));
            this.GraphFixed = Convert.ToBoolean(oXreader.GetAttribute("GraphFixed", string.Empty));
            this.GraphField = oXreader.GetAttribute("GraphField", string.Empty);
            this.ShowLabels = Convert.ToBoolean(oXreader.GetAttribute("ShowLabels", string.Empty));
            this.RenderShadow = Convert.ToBoolean(oXreader.GetAttribute("RenderShadow", string.Empty));
            this.RenderAs3D = Convert.ToBoolean(oXreader.GetAttribute("RenderAs3D", string.Empty));


            // Loading replaces all existing entries rather than appending to them.
            if (this.ThSymbols != null) 
                this.ThSymbols.Clear();
            else 
                this.ThSymbols = new cThSymbols();

            cMapSymbolPOL cMapPOL = null;
            // Thematic entries are read from the MapSymbol children of ThSymbols; a missing
            // Label attribute becomes null, so Label falls back to Field.
            XPathNodeIterator oXitr = oXreader.Select("ThSymbols/MapSymbol");
            if (oXitr != null) {
                while (oXitr.MoveNext()) {
                    XPathNavigator oIterElem = oXitr.Current;
                    cMapPOL = new cMapSymbolPOL();
                    cMapPOL.Serialize(oIterElem);
                    string sFld = oIterElem.GetAttribute("Field", string.Empty);
                    string sLab = oIterElem.GetAttribute("Label", string.Empty);
                    cThSymbol oThsmb = new cThSymbol(cMapPOL, sFld, sLab != null && sLab.Length > 0 ? sLab : null);
                    oThsmb.BitmapName = oIterElem.GetAttribute("BitmapName", string.Empty);
                    oThsmb.MinOkRange = ClassHelper.ToDouble(oIterElem.GetAttribute("MinOkRange", string.Empty));
                    oThsmb.MaxOkRange = ClassHelper.ToDouble(oIterElem.GetAttribute("MaxOkRange", string.Empty));
                    this.ThSymbols.Add(oThsmb);
                } // while
            }
        }

        /// <summary>
        /// pElements and pInserts are parallel arrays, each feature drawn at the point with the
        /// same index; returns true when at least one feature was supplied and an enabled entry
        /// exists.
        /// </summary>
        public bool RenderGraphs(Graphics g, int iViewportWidth, int iViewportHeight, bool bRasterEnabled, cElement[] pElements, Point[] pInserts)
        {
            // Null arrays or arrays of different lengths draw nothing and return false.
            if (pElements == null || pInserts == null || pElements.GetLength(0) != pInserts.GetLength(0))
                return false;
            // If no entry has an enabled symbol, nothing is drawn and false is returned before any
            // statistics are computed.
            bool bAtLeastOneTypeToShow = false;
            foreach (cThSymbol oThsymb in this.ThSymbols) {
                if (oThsymb.Symbol.GetEnabled()) {
                    bAtLeastOneTypeToShow = true;
                    break;
                }
            }
            if (!bAtLeastOneTypeToShow)
                return false;
            // Must run before ThItemCount(true) and RenderGraph, because it fills each entry's
            // ixField, and I_PROP_VALID treats the starting -1 as an unresolved field.
            double[] dStatistics = this.CalculateStatistics(pElements);
            // If no entry resolved to a property of the first feature that has properties, no
            // chart is drawn, but the graphics are still flushed and the return value still
            // depends only on the element count.
            if (this.ThItemCount(true) > 0) // At least one of the parameters exists
            {
                _cThItemLabeler oThLabeler;

                try 
                {
                    oThLabeler = new _cThItemLabeler();
                    int iElement = 0;
                    int iElements = pElements.GetLength(0);
                    while (iElement < iElements) 
                    {
                        // A statistic of exactly 0 skips the feature; with GraphFixed this happens
                        // to features whose valid values are all zero.
                        if (dStatistics[iElement] != 0.0)
                            this.RenderGraph(g, pElements[iElement], dStatistics[iElement], pInserts[iElement], this.ShowLabels ? oThLabeler : null);
                        ++iElement;
                    }
                    // Labels from all features are laid out together after drawing, so overlaps
                    // between neighbouring charts are resolved as well as those inside one chart.
                    if (this.ShowLabels && oThLabeler.Count > 0)
                        oThLabeler.Render(this.GraphType, g, bRasterEnabled);
                }
                catch (Exception excptn) 
                {
                    // Any exception thrown while drawing is caught here, so the method still
                    // flushes and returns normally; the message is read but not used further.
                    string message = excptn.Message;
                }
            }
            g.Flush();
            return pElements != null && pElements.GetLength(0) > 0;
        }

        /// <summary>
        /// Wraps a single feature and its insert point into one-element arrays; the bool result of
        /// the array overload is discarded.
        /// </summary>
        public void RenderGraphs(Graphics g, int iViewportWidth, int iViewportHeight, bool bRasterEnabled, cElement oElement, Point oInsert)
        {
            this.RenderGraphs(g, iViewportWidth, iViewportHeight, bRasterEnabled, new cElement[1]
            {
        oElement
            }, new Point[1] { oInsert });
        }

        /// <summary>
        /// Draws one feature's chart around oCentroid in the style set by GraphType, with
        /// dStatistic scaling GraphSizeH, and passes value labels to oThLabeler when it is
        /// non-null.
        /// </summary>
        private void RenderGraph(Graphics g, cElement oElement, double dStatistic, Point oCentroid, cMapSymbolGRH._cThItemLabeler oThLabeler)
        {
            // Example: a statistic of 0.4 with GraphSizeH 50 gives iSize 20; the cast truncates,
            // so very small statistics fall to 0 and are raised to 1 just below.
            int iSize = (int)(dStatistic * this.GraphSizeH);
            // Counts every entry, valid or not, so the loops below skip invalid entries one by one
            // with I_PROP_VALID.
            int iItems = this.ThItemCount(false);
            int iItem;
            if (iSize <= 0)
                iSize = 1;
            switch (this.GraphType) {
                case cMapSymbolGRH.eGraphTypes.BarColumn:
                    // Bars are 12 px wide, and the group is centred on the insert point using the
                    // total entry count.
                    int iBarWidth = 12;
                    // Example: three entries and a centroid x of 100 give a first bar at 100 -
                    // 12*3/2 = 82.
                    int iBarX = oCentroid.X - iBarWidth * iItems / 2;
                    // The tallest bar uses the largest absolute value among valid entries, with
                    // no-data values counted as 0.
                    double dMaximum = -1E+30;
                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem)) {
                            double val = Math.Abs(this.I_PROP_VALUE(oElement, iItem, true));
                            if (val > dMaximum) dMaximum = val;
                        }
                        ++iItem;
                    }
                    // All-zero values use a divisor of 1 so the height division below is defined.
                    if (dMaximum <= 0.0) dMaximum = 1.0;
                    iItem = 0;

                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem)) 
                        {
                            double dValue = this.I_PROP_VALUE(oElement, iItem, true);
                            // Height is proportional to the signed value; with iSize 20, a maximum
                            // of 40 and a value of 10, the bar is 20*10/40 = 5 px, drawn upward
                            // from the centroid's y.
                            int height = (int)(iSize * dValue / dMaximum);
                            int iBarY = oCentroid.Y - height;
                            // A no-data entry draws no bar and no label but still advances the x
                            // position below, leaving a gap.
                            if (this.I_DATA_VALID(oElement, iItem)) {
                                cMapSymbolGRH.RenderRect3D(g, this.RenderShadow, this.RenderAs3D, true, iBarX, iBarY, iBarWidth, height, 
                                    ClassHelper.RgbToArgb(this[iItem].Symbol.Color));
                                this.InsertLabelT(oThLabeler, dValue, (float)(iBarX + iBarWidth / 2), (float)(iBarY + height), (float)(iBarX + iBarWidth / 2), (float)(iBarY + height / 2), eAlignmentTypes.CenterTop);
                            }
                            // Bars advance by width minus one, so neighbouring bars share a
                            // one-pixel border.
                            iBarX += iBarWidth - 1;
                        }
                        ++iItem;
                    }
                    break;
                case cMapSymbolGRH.eGraphTypes.Stacked:
                    int wd = 12;
                    int xo = oCentroid.X - wd / 2;
                    int yo = oCentroid.Y;
                    // Segment heights are shares of the feature's absolute total, so the whole
                    // column is about iSize pixels tall.
                    double dTotal = 0.0;
                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem))
                            dTotal += Math.Abs(this.I_PROP_VALUE(oElement, iItem, true));
                        ++iItem;
                    }
                    // A zero total is replaced by 1 so the segment division is defined and every
                    // segment gets height 0.
                    if (dTotal <= 0.0) dTotal = 1.0;

                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem) && this.I_DATA_VALID(oElement, iItem)) 
                        {
                            double dValue = Math.Abs(this.I_PROP_VALUE(oElement, iItem, true));
                            // Example: values 10 and 30 with iSize 20 give segments of 20*10/40 =
                            // 5 and 20*30/40 = 15 px, each stacked above the previous one.
                            int hg = (int)(iSize * dValue / dTotal);
                            yo = yo - hg + iItem;
                            cMapSymbolGRH.RenderRect3D(g, this.RenderShadow, this.RenderAs3D, true, xo, yo, wd, hg, ClassHelper.RgbToArgb(this[iItem].Symbol.Color));
                            this.InsertLabelT(oThLabeler, dValue, (float)(xo + wd), (float)(yo + hg / 2), (float)(xo + wd / 2), (float)(yo + hg / 2), eAlignmentTypes.LeftTop);
                        }
                        ++iItem;
                    }
                    break;
                case cMapSymbolGRH.eGraphTypes.PercentStacked:
                    int wd1 = 12;
                    int xo1 = oCentroid.X - wd1 / 2;
                    int yo1 = oCentroid.Y;
                    // Unlike Stacked, segments are scaled against a fixed ceiling taken from the
                    // entries' MaxOkRange values rather than against the feature's own total.
                    double dMaximum1 = 0.0;
                    double dTotal1 = 0.0;
                    int iSymbol = 0;
                    int iSymbols = this.ThSymbols.Count;
                    while (iSymbol < iSymbols) 
                    {
                        double maxOkRange = this[iSymbol].MaxOkRange;
                        if (maxOkRange > dMaximum1) dMaximum1 = maxOkRange;
                        ++iSymbol;
                    }
                    // With no positive MaxOkRange, the ceiling defaults to 100, so values are read
                    // as percentages.
                    if (dMaximum1 <= 0.0)
                        dMaximum1 = 100.0;
                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem) && this.I_DATA_VALID(oElement, iItem)) 
                        {
                            double dValue = Math.Abs(this.I_PROP_VALUE(oElement, iItem, true));
                            dTotal1 += dValue;
                            // Example: a ceiling of 100, iSize 50 and values 30 and 50 give
                            // segments of 15 and 25 px.
                            int hg = (int)(iSize * dValue / dMaximum1);
                            yo1 = yo1 - hg + iItem;
                            cMapSymbolGRH.RenderRect3D(g, this.RenderShadow, this.RenderAs3D, true, xo1, yo1, wd1, hg, ClassHelper.RgbToArgb(this[iItem].Symbol.Color));
                            this.InsertLabelT(oThLabeler, dValue, (float)(xo1 + wd1), (float)(yo1 + hg / 2), (float)(xo1 + wd1 / 2), (float)(yo1 + hg / 2), eAlignmentTypes.LeftTop);
                        }
                        ++iItem;
                    }
                    // The part of the ceiling not used by the values is drawn as a light grey cap;
                    // continuing the example, 100 - 80 = 20 gives a 10 px cap.
                    double dValue1 = dMaximum1 - dTotal1;
                    int hg1 = (int)(iSize * dValue1 / dMaximum1);
                    yo1 = yo1 - hg1 + iItem;
                    cMapSymbolGRH.RenderRect3D(g, this.RenderShadow, this.RenderAs3D, true, xo1, yo1, wd1, hg1, ClassHelper.RgbToArgb(225, 225, 225));
                    break;
                case cMapSymbolGRH.eGraphTypes.Pie:
                    bool bAnyData = false;
                    // The horizontal radius is twice the vertical one, so with a shadow the pie is
                    // an ellipse twice as wide as tall; without a shadow the vertical radius is
                    // doubled below, giving a circle.
                    int iRadius = iSize / 2;
                    int iShadowDepth = 6;
                    int iPieX = oCentroid.X;
                    int iPieY = oCentroid.Y;
                    int iRadiusX = iRadius * 2;
                    int iRadiusY = iRadius;
                    // The total is the sum of absolute values of all valid entries (no-data
                    // counted as 0), and each slice takes its share of a full turn.
                    double dPieTotal = 0.0;
                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem)) 
                        {
                            dPieTotal += Math.Abs(this.I_PROP_VALUE(oElement, iItem, true));
                            if (this.I_DATA_VALID(oElement, iItem)) bAnyData = true;
                        }
                        ++iItem;
                    }
                    if (dPieTotal <= 0.0) dPieTotal = 1.0;
                    // Only with a shadow and at least one entry with data: a grey elliptical base
                    // is drawn at the centroid, and the pie is then drawn iShadowDepth pixels
                    // higher, with side lines joining the two.
                    if (this.RenderShadow && bAnyData) 
                    {
                        g.FillEllipse(Brushes.Gray, iPieX - iRadiusX, iPieY - iRadiusY, 2 * iRadiusX, 2 * iRadiusY);
                        g.DrawEllipse(Pens.Black, iPieX - iRadiusX, iPieY - iRadiusY, 2 * iRadiusX, 2 * iRadiusY);
                        g.FillRectangle(Brushes.Gray, iPieX - iRadiusX, iPieY - iShadowDepth, 2 * iRadiusX, iShadowDepth);
                        iPieY -= iShadowDepth;
                        g.DrawLine(Pens.Black, iPieX - iRadiusX, iPieY, iPieX - iRadiusX, iPieY + iShadowDepth);
                        g.DrawLine(Pens.Black, iPieX + iRadiusX, iPieY, iPieX + iRadiusX, iPieY + iShadowDepth);
                    }
                    else 
                        iRadiusY += iRadius;
                    tPoint3D oAxisZ = tPoint3D.AxisZ;
                    tPoint3D oAxisX = tPoint3D.AxisX;
                    cMatrix44 oMatrix = new cMatrix44();
                    // With a shadow, the axis used to place labels is tilted about X by atan2 of
                    // the radii; without one it stays the Z axis.
                    oMatrix.Rotate(this.RenderShadow ? Math.Atan2(iRadiusX, iRadiusY) : 0.0, oAxisX);
                    tPoint3D oAxis2 = oMatrix.Transform(oAxisZ);
                    // A private clone of the black brush is used so its colour can be changed for
                    // each slice and disposed afterwards without touching the shared stock brush.
                    SolidBrush solidBrush = (SolidBrush)Brushes.Black.Clone();
                    double dStartAngle = 0.0;
                    double dEndAngle = 0.0;
                    double dAngleSum = 0.0;
                    double dPrevAngleSum = 0.0;
                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem) && this.I_DATA_VALID(oElement, iItem)) 
                        {
                            double dValue = Math.Abs(this.I_PROP_VALUE(oElement, iItem, true));
                            // Slices with a value of 0.01 or less, or a share of 0.1% or less, are
                            // skipped entirely, including their label and angle advance.
                            if (!(dValue <= 0.01) && !(dValue / dPieTotal <= 0.001)) 
                            {
                                // Example: values 1 and 3 give sweeps of 2π/4 and 6π/4 radians,
                                // that is 90° and 270°.
                                double dSweep = 6.2831853071795862 * dValue / dPieTotal;
                                dAngleSum += dSweep;
                                // The end angle is the start minus the sweep in degrees, so
                                // FillPie and DrawPie receive a negative sweep and slices run
                                // counter-clockwise from 0°, against GDI+'s clockwise positive
                                // angles.
                                dEndAngle = dStartAngle - 57.295779513082323 * dSweep;
                                solidBrush.Color = ClassHelper.RgbToArgb(this[iItem].Symbol.Color);
                                g.FillPie(solidBrush, (float)(iPieX - iRadiusX), (float)(iPieY - iRadiusY), (float)(2 * iRadiusX), (float)(2 * iRadiusY), (float)dStartAngle, (float)(dEndAngle - dStartAngle));
                                g.DrawPie(Pens.Black, (float)(iPieX - iRadiusX), (float)(iPieY - iRadiusY), (float)(2 * iRadiusX), (float)(2 * iRadiusY), (float)dStartAngle, (float)(dEndAngle - dStartAngle));
                                if (oThLabeler != null) 
                                {
                                    // The label direction is the X axis rotated by the slice's
                                    // middle angle, in radians from dAngleSum, about the tilted
                                    // axis computed above.
                                    tPoint3D oDirection = oAxisX.Rotate(dPrevAngleSum + 0.5 * (dAngleSum - dPrevAngleSum), oAxis2);
                                    tPoint3D oOffset = oDirection.ToLength(tPoint3D.Length((double)iRadiusX, (double)iRadiusY, 0.0));
                                    // Pie labels show the slice's percentage of the total, for
                                    // example 25.00% for a value of 1 out of 4; the leader line
                                    // points to halfway along the offset, and labels above the
                                    // centre are anchored by their bottom edge.
                                    this.InsertLabelT(oThLabeler, dValue * 100.0 / dPieTotal, (float)((double)iPieX + oOffset.x), (float)((double)iPieY + oOffset.y), (float)((double)iPieX + 0.5 * oOffset.x), (float)((double)iPieY + 0.5 * oOffset.y), oOffset.y < 0.0 ? eAlignmentTypes.CenterBottom : eAlignmentTypes.CenterTop);
                                }
                                dStartAngle = dEndAngle;
                                dPrevAngleSum = dAngleSum;
                            }
                        }
                        ++iItem;
                    }
                    solidBrush.Dispose();
                    break;
                case cMapSymbolGRH.eGraphTypes.Bitmap:
                    // Bitmaps are at least 3 px so the halved size below is never 0.
                    if (iSize <= 2)
                        iSize = 3;
                    int iHalfSize = iSize / 2;
                    // The square's side is 2*(iSize/2), so odd sizes lose one pixel; for example,
                    // iSize 25 gives a 24 px square centred on the insert point.
                    Rectangle rBounds = new Rectangle(oCentroid.X - iHalfSize, oCentroid.Y - iHalfSize, 2 * iHalfSize, 2 * iHalfSize);
                    // The maximum is taken from raw values, so here a no-data value is not
                    // replaced by 0 and can become the maximum.
                    double dBmpMaximum = -1E+30;

                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem)) 
                        {
                            double dValue = this.I_PROP_VALUE(oElement, iItem, false);
                            if (dValue > dBmpMaximum) dBmpMaximum = dValue;
                        }
                        ++iItem;
                    }
                    iItem = 0;
                    while (iItem < iItems) 
                    {
                        if (this.I_PROP_VALID(iItem) && this.I_DATA_VALID(oElement, iItem)) 
                        {
                            cMapSymbolGRH.cThSymbol oThsymb = this[iItem];
                            // The first valid entry with data whose range, widened by 0.001 on
                            // each side, contains the maximum supplies the image; for example, a
                            // maximum of 42 with ranges [0,10] and [10,50] picks the second entry.
                            if (oThsymb.MinOkRange - 0.001 <= dBmpMaximum && oThsymb.MaxOkRange + 0.001 >= dBmpMaximum) 
                            {
                                cMapSymbolGRH.RenderBitmap(g, rBounds, oThsymb);
                                this.InsertLabelT(oThLabeler, dBmpMaximum, oCentroid.X, oCentroid.Y + iHalfSize, oCentroid.X, oCentroid.Y, eAlignmentTypes.CenterTop);
                                // Only one bitmap is drawn per feature; if no range matches,
                                // nothing is drawn and no label is queued.
                                return;
                            }
                        }
                        ++iItem;
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads the entry's bitmap on first use and caches it in oSymbol.bmp, so later calls and
        /// any symbol sharing the entry reuse it.
        /// </summary>
        private static void RenderBitmap(Graphics g, Rectangle rBounds, cMapSymbolGRH.cThSymbol oSymbol)
        {
            // A load is attempted only while nothing is cached and the file exists; a failed load
            // leaves bmp null, and the attempt repeats on the next call.
            if (oSymbol.bmp == null && File.Exists(oSymbol.BitmapName)) 
            {
                try 
                {
                    oSymbol.bmp = BitmapHelper.FromFile(oSymbol.BitmapName);
                    // Pixels of this one key colour become transparent on the loaded bitmap.
                    oSymbol.bmp.MakeTransparent(ClassHelper.RgbToArgb(ClassHelper.ToRGB(1, 245, 0)));
                }
                catch { }
            }
            // The whole image is scaled into rBounds; with no image, a red square fills the same
            // area instead.
            if (oSymbol.bmp != null) 
            {
                Size size = oSymbol.bmp.Size;
                g.DrawImage((Image)oSymbol.bmp, rBounds, 0, 0, size.Width, size.Height, GraphicsUnit.Pixel);
            }
            else 
                g.FillRectangle(Brushes.Red, rBounds);
        }

        /// <summary>
        /// Draws a bar with a one-pixel black outline, optional grey top and right depth faces
        /// offset 4 px up and to the right, and a flat or gradient fill.
        /// </summary>
        private static void RenderRect3D(Graphics g, bool bRenderShadow, bool bRenderAs3D, bool bVerticalOrientation, Rectangle rBounds, Color color)
        {
            Point[] points = new Point[4];
            // A negative height, as produced by negative bar values, is turned into a positive one
            // starting at the old bottom; for example, y 100 and height -20 become y 80 and height
            // 20.
            if (rBounds.Top > rBounds.Bottom)
                rBounds = new Rectangle(rBounds.Left, rBounds.Bottom, Math.Abs(rBounds.Width), Math.Abs(rBounds.Height));
            // This rectangle is the back face of the bar, shifted 4 px right and up; its corners
            // give the far edges of the depth faces.
            Rectangle rect = new Rectangle(rBounds.Left + 4, rBounds.Top - 4, rBounds.Width + 2, rBounds.Height - 4);
            // Two grey quadrilaterals are drawn first, the top face and then the right face, so
            // the bar body drawn next covers their inner edges.
            if (bRenderShadow) 
            {
                points[0].X = rBounds.Left;
                points[0].Y = rBounds.Top;
                points[1].X = rect.Left + 2;
                points[1].Y = rect.Top;
                points[2].X = rect.Right;
                points[2].Y = rect.Top;
                points[3].X = rBounds.Right;
                points[3].Y = rBounds.Top;
                g.FillPolygon(Brushes.Gray, points);
                g.DrawPolygon(Pens.Black, points);
                points[0].X = rBounds.Right - 1;
                points[0].Y = rBounds.Top;
                points[1].X = rect.Right;
                points[1].Y = rect.Top;
                points[2].X = rect.Right;
                points[2].Y = rect.Bottom;
                points[3].X = rBounds.Right - 1;
                points[3].Y = rBounds.Bottom - 1;
                g.FillPolygon(Brushes.Gray, points);
                g.DrawPolygon(Pens.Black, points);
            }
            // Filling black and then shrinking by one pixel on each side leaves a one-pixel black
            // outline around the colour fill.
            g.FillRectangle(Brushes.Black, rBounds);
            rBounds.Inflate(-1, -1);
            if (bRenderAs3D) 
            {
                int rgb = ClassHelper.ToRGB(color);
                // Lighter and darker shades add and subtract 60 per channel, clamped to 0..255;
                // for example, red 220 becomes 255 on the light side and 160 on the dark side.
                byte red = (byte)Math.Min(byte.MaxValue, ClassHelper.GetRValue(rgb) + 60);
                byte green = (byte)Math.Min(byte.MaxValue, ClassHelper.GetGValue(rgb) + 60);
                byte blue = (byte)Math.Min(byte.MaxValue, ClassHelper.GetBValue(rgb) + 60);
                byte darkRed = (byte)Math.Max(0, ClassHelper.GetRValue(rgb) - 60);
                byte darkGreen = (byte)Math.Max(0, ClassHelper.GetGValue(rgb) - 60);
                byte darkBlue = (byte)Math.Max(0, ClassHelper.GetBValue(rgb) - 60);
                // For vertical bars the gradient runs horizontally, from the lighter colour on the
                // left to the darker on the right, so the bar looks rounded across its width.
                LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rBounds, ClassHelper.RgbToArgb((int)red, (int)green, (int)blue), ClassHelper.RgbToArgb((int)darkRed, (int)darkGreen, (int)darkBlue), bVerticalOrientation ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical);
                g.FillRectangle((Brush)linearGradientBrush, rBounds);
            }
            else 
                g.FillRectangle((Brush)new SolidBrush(color), rBounds);
        }

        /// <summary>
        /// Convenience overload that builds the rectangle from position and size before drawing.
        /// </summary>
        private static void RenderRect3D(Graphics g, bool bRenderShadow, bool bRenderAs3D, bool bVerticalOrientation, int xo, int yo, int wd, int hg, Color color)
        {
            Rectangle rBounds = new Rectangle(xo, yo, wd, hg);
            cMapSymbolGRH.RenderRect3D(g, bRenderShadow, bRenderAs3D, bVerticalOrientation, rBounds, color);
        }

        /// <summary>
        /// An entry takes part only when its property index was resolved by CalculateStatistics and
        /// its symbol is enabled.
        /// </summary>
        private bool I_PROP_VALID(int ixSymbol)
        {
            return this.ThSymbols[ixSymbol].ixField != -1 && this.ThSymbols[ixSymbol].Symbol.GetEnabled();
        }

        private double I_PROP_VALUE(cElement oElement, int ixSymbol, bool bFixNoDataValue)
        {
            double dValue = Convert.ToDouble(oElement.pProperties[this.ThSymbols[ixSymbol].ixField].Value);
            // When bFixNoDataValue is set, no-data values count as zero in sums and maximums.
            if (dValue == CNS_NODATA_VALUE && bFixNoDataValue) return 0.0;
            return dValue;
        }

        /// <summary>
        /// False only when the property holds exactly the no-data sentinel; zero and negative
        /// values count as data.
        /// </summary>
        private bool I_DATA_VALID(cElement oElement, int ixSymbol)
        {
            return Convert.ToDouble(oElement.pProperties[this.ThSymbols[ixSymbol].ixField].Value) != CNS_NODATA_VALUE;
        }

        /// <summary>
        /// Queues a label with its text anchor (ins_x, ins_y), its leader target (cen_x, cen_y) and
        /// its alignment.
        /// </summary>
        private void InsertLabelT(cMapSymbolGRH._cThItemLabeler oThLabeler, double dLabelValue, float ins_x, float ins_y, float cen_x, float cen_y, eAlignmentTypes eJustification)
        {
            // Zero values are never labelled, which also drops labels for no-data values already
            // turned into 0 by I_PROP_VALUE.
            if (oThLabeler == null || dLabelValue == 0.0) return;
            string sLabel;
            // The sentinel itself gets the fixed "Sin datos" text only for percent-stacked charts
            // and no label otherwise; other values use two decimals, for example 12.5 gives
            // "12.50", and pies add a percent sign.
            if (dLabelValue == CNS_NODATA_VALUE && this.GraphType == cMapSymbolGRH.eGraphTypes.PercentStacked)
                sLabel = "Sin datos";
            else if (dLabelValue != CNS_NODATA_VALUE)
                sLabel = this.GraphType != cMapSymbolGRH.eGraphTypes.Pie ? string.Format("{0:##0.00}", dLabelValue) : string.Format("{0:##0.00}%", dLabelValue);
            else
                return;
            oThLabeler.Add(new _cThItemLabel(sLabel, ins_x, ins_y, cen_x, cen_y, eJustification));
        }

        /// <summary>
        /// With bOnlyValid, counts the entries that pass I_PROP_VALID, so the result is only
        /// meaningful after CalculateStatistics has resolved ixField.
        /// </summary>
        private int ThItemCount(bool bOnlyValid)
        {
            if (bOnlyValid) 
            {
                int iValid = 0;
                int iSymbol = 0;
                int count = this.ThSymbols.Count;
                while (iSymbol < count) 
                {
                    if (this.I_PROP_VALID(iSymbol))
                        ++iValid;
                    ++iSymbol;
                }
                return iValid;
            }
            return this.ThSymbols.Count;
        }

        /// <summary>
        /// Returns one size factor per feature, usually between 0 and 1, or null for an empty
        /// array; as a side effect it sets every entry's ixField.
        /// </summary>
        private double[] CalculateStatistics(cElement[] pElements)
        {
            double[] dStatistics = null;
            cElement oElement = null;
            double dMaximum = 0.0;
            double dValue;
            bool bCalculated = false;
            int iElement = 0;
            int length = pElements.GetLength(0);
            int iSymbol = 0;
            int iSymbols = 0;
            // The first feature that has properties serves as the reference for property indices,
            // so all features are expected to share the same property layout.
            int iFirstWithProperties = -1;
            if (length <= 0)
                return (double[])null;
            dStatistics = new double[length];
            iElement = 0;
            while (iElement < length) 
            {
                oElement = pElements[iElement];
                if (oElement.pProperties != null && oElement.pProperties.GetLength(0) > 0) 
                {
                    iFirstWithProperties = iElement;
                    break;
                }
                ++iElement;
            }
            // With no feature that has properties, or no valid entry, the code below is skipped
            // and every factor falls back to 1.0.
            if (iFirstWithProperties != -1) 
            {
                iSymbol = 0;
                iSymbols = this.ThSymbols.Count;
                // Each entry's property name is looked up on the reference feature, and an unknown
                // name leaves it unresolved for I_PROP_VALID.
                while (iSymbol < iSymbols) 
                {
                    cMapSymbolGRH.cThSymbol oThsymb = this.ThSymbols[iSymbol];
                    oThsymb.ixField = oElement.IndexOfProperty(oThsymb.Field);
                    ++iSymbol;
                }

                if (this.ThItemCount(true) > 0) 
                {
                    // A single feature always gets the full size, since there is nothing to
                    // compare it with.
                    if (length == 1) 
                    {
                        dStatistics[0] = 1.0;
                        return dStatistics;
                    }
                    // Fixed size: each factor is 1 when any valid entry has a non-zero value and 0
                    // otherwise, which makes RenderGraphs skip that feature.
                    if (this.GraphFixed) 
                    {
                        iElement = 0;
                        while (iElement < length) 
                        {
                            oElement = pElements[iElement];
                            dStatistics[iElement] = 0.0;
                            iSymbol = 0;
                            while (iSymbol < iSymbols) 
                            {
                                if (this.I_PROP_VALID(iSymbol) && this.I_PROP_VALUE(oElement, iSymbol, true) != 0.0) 
                                {
                                    dStatistics[iElement] = 1.0;
                                    break;
                                }
                                ++iSymbol;
                            }
                            ++iElement;
                        }
                        bCalculated = true;
                    }
                    else if (this.GraphField != null && this.GraphField.Length > 0) 
                    {
                        // The GraphField index comes from the reference feature and is reused for
                        // all features; each factor is the absolute field value divided by the
                        // largest one, for example 5 and 20 give 0.25 and 1.0.
                        dMaximum = -1E+31;
                        int propertyIndex = oElement.IndexOfProperty(this.GraphField);
                        if (propertyIndex != -1) 
                        {
                            iElement = 0;
                            while (iElement < length) 
                            {
                                oElement = pElements[iElement];
                                // The property value is unboxed directly as a double here rather
                                // than converted, as it is in I_PROP_VALUE.
                                dStatistics[iElement] = Math.Abs((double)oElement.pProperties[propertyIndex].Value);
                                if (dStatistics[iElement] > dMaximum) 
                                    dMaximum = dStatistics[iElement];
                                ++iElement;
                            }
                            // If the largest value is 0, no scaling is applied and every factor
                            // falls back to 1.0 below.
                            if (dMaximum != -1E+30 && dMaximum != 0.0) 
                            {
                                double dScale = 1.0 / dMaximum;
                                iElement = 0;
                                while (iElement < length) 
                                {
                                    dStatistics[iElement] *= dScale;
                                    ++iElement;
                                }
                                bCalculated = true;
                            }
                        }
                    }
                    else 
                    {
                        // Without a size field, each chart type gets its own measure, which is
                        // then divided by the largest measure across the features.
                        dMaximum = -1E+31;
                        switch (this.GraphType) 
                        {
                            // Stacked charts use the sum of absolute values, so the tallest column
                            // belongs to the feature with the largest total.
                            case cMapSymbolGRH.eGraphTypes.Stacked:
                                iElement = 0;
                                while (iElement < length) 
                                {
                                    oElement = pElements[iElement];
                                    dStatistics[iElement] = 0.0;
                                    for (iSymbol = 0; iSymbol < iSymbols; iSymbol++) 
                                    {
                                        if (this.I_PROP_VALID(iSymbol)) 
                                        {
                                            dValue = Math.Abs(this.I_PROP_VALUE(oElement, iSymbol, true));
                                            dStatistics[iElement] += dValue;
                                        }
                                    }
                                    if (dStatistics[iElement] > dMaximum) 
                                        dMaximum = dStatistics[iElement];
                                    ++iElement;
                                }
                                break;
                            // Percent-stacked charts all get the same measure, the largest
                            // MaxOkRange or 100, so after scaling every factor is 1.0 and all
                            // columns share one scale.
                            case cMapSymbolGRH.eGraphTypes.PercentStacked:
                                dMaximum = 0.0;
                                iSymbols = this.ThSymbols.Count;
                                for (iSymbol = 0; iSymbol < iSymbols; iSymbol++) 
                                {
                                    dValue = this.ThSymbols[iSymbol].MaxOkRange;
                                    if (dValue > dMaximum) dMaximum = dValue;
                                }
                                if (dMaximum <= 0.0) 
                                    dMaximum = 100.0;
                                iElement = 0;
                                while (iElement < length) 
                                {
                                    oElement = pElements[iElement];
                                    dStatistics[iElement] = dMaximum;
                                    ++iElement;
                                }
                                break;
                            // Other types use the largest absolute value in the feature; for
                            // example, feature maxima of 5 and 10 give factors of 0.5 and 1.0.
                            default:
                                iElement = 0;
                                while (iElement < length) 
                                {
                                    oElement = pElements[iElement];
                                    dStatistics[iElement] = 0.0;
                                    for (iSymbol = 0; iSymbol < iSymbols; iSymbol++) 
                                    {
                                        if (this.I_PROP_VALID(iSymbol)) 
                                        {
                                            dValue = Math.Abs(this.I_PROP_VALUE(oElement, iSymbol, true));
                                            if (dValue > dStatistics[iElement]) 
                                                dStatistics[iElement] = dValue;
                                        }
                                    }
                                    if (dStatistics[iElement] > dMaximum) 
                                        dMaximum = dStatistics[iElement];
                                    ++iElement;
                                }
                                break;
                        }
                        if (dMaximum != -1E+30 && dMaximum != 0.0) 
                        {
                            double dScale = 1.0 / dMaximum;
                            iElement = 0;
                            while (iElement < length) 
                            {
                                dStatistics[iElement] *= dScale;
                                ++iElement;
                            }
                            bCalculated = true;
                        }
                    }
                }
            }
            // The fallback of 1.0 for every feature covers empty properties, no valid entries, a
            // missing or all-zero size field, and a zero largest measure.
            if (!bCalculated)
            {
                iElement = 0;
                while (iElement < length) 
                {
                    dStatistics[iElement] = 1.0;
                    ++iElement;
                }
            }
            return dStatistics;
        }

        /// <summary>
        /// Thematic entry: the fill symbol and colour for one property, its optional label, and the
        /// bitmap and value range used by Bitmap charts.
        /// </summary>
        public class cThSymbol
        {
            public cMapSymbolPOL Symbol;
            public string Field;
            public string BitmapName = string.Empty;
            private string m_sLabel;
            public double MinOkRange;
            public double MaxOkRange;
            /// <summary>
            /// Cached image loaded lazily by RenderBitmap; it is not serialized and is not part of
            /// equality.
            /// </summary>
            internal Bitmap bmp;
            /// <summary>
            /// Index of Field in the current features' properties, -1 until CalculateStatistics
            /// resolves it; it is shared by any chart that shares this entry.
            /// </summary>
            internal int ixField = -1;

            public cThSymbol(cMapSymbolPOL oSymbol, string sFieldName, string sLabel)
            {
                this.Symbol = oSymbol;
                this.Field = sFieldName;
                this.m_sLabel = sLabel;
            }

            public cThSymbol(cMapSymbolPOL oSymbol, string sFieldName)
            {
                this.Symbol = oSymbol;
                this.Field = sFieldName;
            }

            /// <summary>
            /// Falls back to Field and then to an empty string, while Serialize writes only the
            /// explicit label.
            /// </summary>
            public string Label
            {
                get 
                {
                    if (this.m_sLabel != null)
                        return this.m_sLabel;
                    if (this.Field != null)
                        return this.Field;
                    return string.Empty;
                }
                set => this.m_sLabel = value;
            }

            /// <summary>
            /// Field, Symbol and the explicit label must be null or non-null on both sides;
            /// BitmapName is compared only when both are non-null, the ranges must match exactly,
            /// and labels are compared ignoring case.
            /// </summary>
            public override bool Equals(object Object)
            {
                if (!ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolGRH.cThSymbol)))
                    return false;
                cMapSymbolGRH.cThSymbol cThSymb = (cMapSymbolGRH.cThSymbol)Object;
                if ((this.Field == null && cThSymb.Field != null || this.Field != null && cThSymb.Field == null) || (this.Symbol == null && cThSymb.Symbol != null || this.Symbol != null && cThSymb.Symbol == null) || (this.m_sLabel == null && cThSymb.m_sLabel != null || this.m_sLabel != null && cThSymb.m_sLabel == null))
                    return false;
                if (this.Field != null && cThSymb.Field != null && !this.Field.Equals(cThSymb.Field))
                    return false;
                if (this.BitmapName != null && cThSymb.BitmapName != null && !this.BitmapName.Equals(cThSymb.BitmapName))
                    return false;
                if (this.MinOkRange != cThSymb.MinOkRange || this.MaxOkRange != cThSymb.MaxOkRange)
                    return false;
                if (this.Symbol != null && cThSymb.Symbol != null && !this.Symbol.Equals(cThSymb.Symbol))
                    return false;
                return this.m_sLabel == null || cThSymb.m_sLabel == null || string.Compare(this.m_sLabel, cThSymb.m_sLabel, true) == 0;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Entries without a symbol or field are not written at all, so they vanish on reload.
            /// </summary>
            public virtual void Serialize(XmlTextWriter oXwriter)
            {
                if (this.Symbol == null || this.Field == null)
                    return;
                // The symbol writes its own element and leaves it open, so the entry's attributes
                // are added to it before it is closed below.
                this.Symbol.Serialize(oXwriter, false);
                oXwriter.WriteAttributeString("Field", this.Field.ToString());
                oXwriter.WriteAttributeString("Label", this.m_sLabel != null ? this.m_sLabel : string.Empty);
                oXwriter.WriteAttributeString("BitmapName", this.BitmapName != null ? this.BitmapName : string.Empty);
                // The ranges are formatted with ClassHelper.EngCultureInfo rather than the current
                // culture.
                oXwriter.WriteAttributeString("MinOkRange", this.MinOkRange.ToString((IFormatProvider)ClassHelper.EngCultureInfo));
                oXwriter.WriteAttributeString("MaxOkRange", this.MaxOkRange.ToString((IFormatProvider)ClassHelper.EngCultureInfo));
                oXwriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Typed ArrayList of cThSymbol; the typed indexer casts, so a non-cThSymbol item added
        /// through the untyped Add fails there with an InvalidCastException.
        /// </summary>
        public class cThSymbols : System.Collections.ArrayList
        {
            public cThSymbols()
            {
            }

            public cThSymbols(int capacity) : base(capacity)
            {
            }

            public cThSymbols(cThSymbols oSymbols) : base(oSymbols)
            {
            }

            /// <summary>
            /// Both overloads wrap the symbol and field in a new cThSymbol and return its index
            /// from ArrayList.Add.
            /// </summary>
            public int Add(cMapSymbolPOL oSymbol, string sFieldName, string sLabel)
            {
                return this.Add(new cThSymbol(oSymbol, sFieldName, sLabel));
            }

            public int Add(cMapSymbolPOL oSymbol, string sFieldName)
            {
                return this.Add(new cThSymbol(oSymbol, sFieldName, null));
            }

            public cThSymbol this[int index]
            {
                get => (cThSymbol)base[index];
                set => base[index] = value;
            }

            /// <summary>
            /// Order matters: lists are equal only when they have the same count and each position
            /// holds an equal entry.
            /// </summary>
            public override bool Equals(object Object)
            {
                if (!ClassHelper.IsDerivedOfType(Object, typeof(cThSymbols)))
                    return false;
                cThSymbols cThsmbs = (cThSymbols)Object;
                if (this.Count != cThsmbs.Count)
                    return false;
                int index = 0;
                int count = this.Count;
                while (index < count) 
                {
                    if (!this[index].Equals(cThsmbs[index]))
                        return false;
                    ++index;
                }
                return true;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Writes a ThSymbols element containing one child per entry, with entries lacking a
            /// symbol or field skipped by cThSymbol.Serialize.
            /// </summary>
            public virtual void Serialize(XmlTextWriter oXwriter)
            {
                oXwriter.WriteStartElement("ThSymbols");
                int index = 0;
                int count = this.Count;
                while (index < count) 
                {
                    this[index].Serialize(oXwriter);
                    ++index;
                }
                oXwriter.WriteEndElement();
            }
        }

        /// <summary>
        /// One queued value label: an anchor point, a leader-line target, an alignment and the
        /// measured text size; its state changes during layout in _cThItemLabeler.Render.
        /// </summary>
        private class _cThItemLabel
        {
            /// <summary>
            /// A single font shared by all labels, used both to measure and to draw, so the
            /// measured sizes match the drawn text.
            /// </summary>
            private static Font ms_oFont = new Font("Arial", 8.75f);
            public float x;
            public float y;
            public float cen_x;
            public float cen_y;
            public string Label;
            public eAlignmentTypes Justification;
            public bool Offseted;
            public bool Invalid;
            /// <summary>
            /// Empty until CalculateBounds runs; GetTextRect then returns a rectangle of the
            /// margins alone.
            /// </summary>
            private SizeF m_oBounds = SizeF.Empty;

            public _cThItemLabel(string sLabel, float ins_x, float ins_y, float icen_x, float icen_y, eAlignmentTypes eJustification)
            {
                this.x = ins_x;
                this.y = ins_y;
                this.cen_x = icen_x;
                this.cen_y = icen_y;
                this.Label = sLabel;
                this.Offseted = false;
                this.Invalid = false;
                this.Justification = eJustification;
            }

            /// <summary>
            /// The measurement wraps at 500 units and uses typographic format, so sizes exclude the
            /// default GDI+ padding.
            /// </summary>
            public void CalculateBounds(Graphics g)
            {
                this.m_oBounds = g.MeasureString(this.Label, cMapSymbolGRH._cThItemLabel.ms_oFont, 500, StringFormat.GenericTypographic);
            }

            /// <summary>
            /// Places the text box relative to (x, y) by alignment; for example, a CenterTop label
            /// 30 px wide at (100, 50) starts at (85, 54), and the framed version grows by 2 px on
            /// each side.
            /// </summary>
            public RectangleF GetTextRect(bool bSetOffsetFrame)
            {
                float x = this.x;
                float y = this.y;
                // Right-aligned labels end 6 px left of x, centred ones straddle x, and all others
                // start 4 px right of it.
                if (this.Justification == eAlignmentTypes.RightBottom || this.Justification == eAlignmentTypes.RightCenter || this.Justification == eAlignmentTypes.RightTop)
                    x -= this.m_oBounds.Width + 6f;
                else if (this.Justification == eAlignmentTypes.CenterBottom || this.Justification == eAlignmentTypes.CenterCenter || this.Justification == eAlignmentTypes.CenterTop)
                    x -= this.m_oBounds.Width / 2f;
                else
                    x += 4f;
                // Bottom-aligned labels sit height+4 above y; RightCenter, CenterCenter and
                // LeftTop are centred on y; all others start 4 px below y.
                if (this.Justification == eAlignmentTypes.RightBottom || this.Justification == eAlignmentTypes.CenterBottom || this.Justification == eAlignmentTypes.LeftBottom)
                    y -= this.m_oBounds.Height + 4f;
                else if (this.Justification == eAlignmentTypes.RightCenter || this.Justification == eAlignmentTypes.CenterCenter || this.Justification == eAlignmentTypes.LeftTop)
                    y -= this.m_oBounds.Height / 2f;
                else
                    y += 4f;
                // The framed rectangle, used for overlap checks, leader lines and drawing, leaves
                // 2 px around the text for the two border rings.
                if (!bSetOffsetFrame)
                    return new RectangleF(x, y, this.m_oBounds.Width + 1f, this.m_oBounds.Height + 1f);
                else
                    return new RectangleF((float)((double)x - 2.0), (float)((double)y - 2.0), (float)((double)this.m_oBounds.Width + 4.0), (float)((double)this.m_oBounds.Height + 4.0));
            }

            /// <summary>
            /// Moves the label once to escape an overlap, by a type-specific step for the first
            /// four tries and by a rotation after that; false means no move is defined for the
            /// chart type.
            /// </summary>
            public bool RedefinePosition(eGraphTypes eGraphType, int i_numtry)
            {
                // From the fifth try on, non-pie labels turn 45° about their leader target each
                // time, so eight such tries complete a full circle.
                if (i_numtry > 3) 
                {
                    // Pie labels report success without moving, so the caller keeps counting tries
                    // until the limit and then marks the label invalid.
                    if (eGraphType == eGraphTypes.Pie)
                        return true;
                    tPoint3D oOffset = new tPoint3D((double)(this.x - this.cen_x), (double)(this.y - this.cen_y), 0.0);
                    cMatrix44 oMatrix = new cMatrix44();
                    oMatrix.Rotate(0.78539816339744828, tPoint3D.AxisZ);
                    tPoint3D oRotated = oMatrix.Transform(oOffset);
                    this.x = this.cen_x + (float)oRotated.x;
                    this.y = this.cen_y + (float)oRotated.y;
                }
                else 
                {
                    switch (eGraphType) 
                    {
                        case eGraphTypes.Pie:
                            tPoint3D oDirection = new tPoint3D((double)(this.x - this.cen_x), (double)(this.y - this.cen_y), 0.0);
                            // Pie labels move outward, away from the slice point, to 1.4 times
                            // their current distance each try; for example, 20 px becomes 28 px
                            // and then 39.2 px.
                            tPoint3D oStretched = oDirection.ToLength(1.4 * oDirection.Length());
                            this.x = this.cen_x + (float)oStretched.x;
                            this.y = this.cen_y + (float)oStretched.y;
                            break;
                        // Bar and bitmap labels step 5 px down; stacked and percent-stacked labels
                        // step 5 px up.
                        case eGraphTypes.BarColumn:
                            this.y += 5f;
                            break;
                        case eGraphTypes.Stacked:
                            this.y -= 5f;
                            break;
                        case eGraphTypes.PercentStacked:
                            this.y -= 5f;
                            break;
                        case eGraphTypes.Bitmap:
                            this.y += 5f;
                            break;
                        // An unknown chart type stops the move attempts, leaving the label where
                        // it overlaps.
                        default:
                            return false;
                    }
                }
                // Marks the label as moved so a leader line back to cen_x, cen_y is drawn.
                this.Offseted = true;
                return true;
            }

            /// <summary>
            /// Operation 0 draws the leader line and operation 1 the framed text; invalid labels
            /// draw neither.
            /// </summary>
            public void Render(Graphics g, int eRdrOperation, SolidBrush oLabelFrBrush, SolidBrush oFrameBkBrush)
            {
                if (this.Invalid) return;
                switch (eRdrOperation) 
                {
                    // Only moved labels get a leader line, from the frame's centre to the target
                    // point.
                    case 0:
                        if (!this.Offseted) 
                            break;
                        RectangleF rLeader = this.GetTextRect(true);
                        g.DrawLine(Pens.Black, rLeader.X + rLeader.Width / 2f, rLeader.Y + rLeader.Height / 2f, this.cen_x, this.cen_y);
                        break;
                    // The outer ring uses the frame brush, the next uses the background brush, and
                    // the text is drawn inside a rectangle inset by 2 px.
                    case 1:
                        RectangleF rFrame = this.GetTextRect(true);
                        g.FillRectangle((Brush)oLabelFrBrush, rFrame);
                        rFrame.Inflate(-1f, -1f);
                        g.FillRectangle((Brush)oFrameBkBrush, rFrame);
                        rFrame.Inflate(-1f, -1f);
                        g.DrawString(this.Label, cMapSymbolGRH._cThItemLabel.ms_oFont, Brushes.Black, rFrame);
                        break;
                }
            }
        }

        /// <summary>
        /// Collects labels from all charts of one RenderGraphs call and places them so that later
        /// labels avoid earlier ones.
        /// </summary>
        private class _cThItemLabeler : System.Collections.ArrayList
        {
            public _cThItemLabeler()
            {
            }

            public _cThItemLabeler(int capacity) : base(capacity)
            {
            }

            public _cThItemLabel this[int index] 
            {
                get => (_cThItemLabel)base[index];
            }

            /// <summary>
            /// Labels are placed in insertion order; a label only moves away from the labels queued
            /// before it, which keep their positions.
            /// </summary>
            public void Render(eGraphTypes eGraphType, Graphics g, bool bRasterEnabled)
            {
                int index = 0;
                int iLabels = this.Count;
                if (iLabels <= 0)
                    return;
                _cThItemLabel oLabel = null;
                bool bMoved = false;
                int iMaxTries = 11;
                index = 0;
                // Text sizes must be measured before any GetTextRect call, because the overlap
                // checks depend on them.
                while (index < iLabels) 
                {
                    this[index].CalculateBounds(g);
                    ++index;
                }
                // Each pass checks the current label against all earlier ones, including invalid
                // ones; on a hit it moves the label and starts over, up to 11 moves.
                index = 0;
                while (index < iLabels) 
                {
                    oLabel = this[index];
                    RectangleF rLabel = oLabel.GetTextRect(true);
                    bMoved = true;
                    int iTry = 0;
                    do 
                    {
                        bMoved = false;
                        for (int iPrevious = 0; iPrevious < index; iPrevious++) 
                        {
                            RectangleF rPrevious = this[iPrevious].GetTextRect(true);
                            // The && short-circuits, so RedefinePosition runs only for a rectangle
                            // that actually intersects.
                            if (rPrevious.IntersectsWith(rLabel) && oLabel.RedefinePosition(eGraphType, iTry)) 
                            {
                                rLabel = oLabel.GetTextRect(true);
                                bMoved = true;
                                ++iTry;
                                break;
                            }
                        }
                    }
                    while (bMoved && iTry < iMaxTries);
                    // A label still needing a move after 11 tries is hidden; one whose type allows
                    // no move keeps its overlapping position.
                    oLabel.Invalid = iTry >= iMaxTries;
                    ++index;
                }
                // The frame and background colours come from two fixed pairs, chosen by whether
                // raster drawing is enabled.
                SolidBrush oLabelFrBrush = new SolidBrush(bRasterEnabled ? ClassHelper.RgbToArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue) : ClassHelper.RgbToArgb(0, 0, 0));
                SolidBrush oFrameBkBrush = new SolidBrush(bRasterEnabled ? ClassHelper.RgbToArgb(125, 125, 125) : ClassHelper.RgbToArgb(byte.MaxValue, byte.MaxValue, 206));
                // All leader lines are drawn in a first pass so that the frames drawn in the
                // second pass cover them.
                index = 0;
                while (index < iLabels) 
                {
                    this[index].Render(g, 0, oLabelFrBrush, oFrameBkBrush);
                    ++index;
                }
                index = 0;
                while (index < iLabels) 
                {
                    this[index].Render(g, 1, oLabelFrBrush, oFrameBkBrush);
                    ++index;
                }
            }
        }

        /// <summary>
        /// Values are persisted as integers in the GraphType attribute, so renumbering a member
        /// changes the meaning of stored files; 4 has no member.
        /// </summary>
        public enum eGraphTypes
        {
            BarColumn = 0,
            Pie = 1,
            Stacked = 2,
            Bitmap = 3,
            PercentStacked = 5,
        }
    }

    #endregion
}
