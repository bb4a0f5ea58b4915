/*
 * A WinForms user control for entering one coordinate, either as a plain UTM number in metres or
 * as a geographic angle shown as degrees-minutes-seconds, degrees-minutes, decimal degrees or
 * plain seconds, with an N/S or E/W hemisphere box. Every property setter calls RefreshDialog,
 * which resets visibility, docking, ranges and decimal places and then fixes the control height
 * through SetSize. For the angle, ToSeconds folds the visible fields and the hemisphere into one
 * signed count of arc-seconds, and SetSeconds splits such a count back into the fields. Each field
 * edit is therefore a round trip that normalises carries and borrows, with m_bSettingValue keeping
 * SetSeconds' own writes from re-entering the handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
    public partial class cCoordinateBox : UserControl
    {
        #region Type enum

        public enum eType
        {
            Geo,
            UTM
        }

        #endregion Type enum



        #region Geographic Mode enum

        public enum eGeoMode
        {
            DegreesMinutesSeconds,
            DegreesMinutes,
            Degrees,
            Seconds
        }

        #endregion Geographic Mode enum



        #region Geographic Component enum

        public enum eGeoComponent
        {
            Latitude,
            Longitude
        }

        #endregion Geographic Component enum

        public cCoordinateBox()
        {
            // The type is set to UTM before InitializeComponent, so the geo handlers that fire
            // during construction, such as the one raised by selecting the first sign item below,
            // return early.
            this.m_oType = eType.UTM;
            this.m_nDecimalPlaces = 5;
            this.m_bShowUnits = true;

            this.InitializeComponent();

            // Opens the UTM box to the full decimal range so any easting or northing can be typed.
            this.m_nUTM.Minimum = decimal.MinValue;
            this.m_nUTM.Maximum = decimal.MaxValue;

            // Both items must exist before RefreshDialog runs, because it relabels them by index
            // as E/W or N/S.
            this.m_cbSign.Items.Add("N");
            this.m_cbSign.Items.Add("S");
            this.m_cbSign.SelectedIndex = 0;

            // This goes through the TextAlign property, so it must come after InitializeComponent
            // has created the spin boxes.
            this.TextAlign = HorizontalAlignment.Right;

            this.RefreshDialog();
        }

        #region Properties

        [DefaultValue(eType.UTM)]
        public eType Type
        {
            get
            {
                return this.m_oType;
            }
            // Switching type does not convert anything: the UTM box and the geo fields keep
            // separate values, and Value reads whichever set is active.
            set
            {
                this.m_oType = value;
                this.RefreshDialog();
            }
        }

        [DefaultValue(eGeoMode.DegreesMinutesSeconds)]
        public eGeoMode GeoMode
        {
            get
            {
                return this.m_oGeoMode;
            }
            set
            {
                this.m_oGeoMode = value;
                this.RefreshDialog();
            }
        }

        [DefaultValue(eGeoComponent.Latitude)]
        public eGeoComponent GeoComponent
        {
            get
            {
                return this.m_oGeoComponent;
            }
            set
            {
                this.m_oGeoComponent = value;
                this.RefreshDialog();
            }
        }

        /// <summary>
        /// Applied to the UTM box and to the last visible geo field only: seconds in
        /// DegreesMinutesSeconds, minutes in DegreesMinutes, degrees in Degrees, seconds in
        /// Seconds.
        /// </summary>
        [DefaultValue(5)]
        public int DecimalPlaces
        {
            get
            {
                return this.m_nDecimalPlaces;
            }
            set
            {
                this.m_nDecimalPlaces = value;
                this.RefreshDialog();
            }
        }

        /// <summary>
        /// In Geo mode this is forced back to false by RefreshDialog unless GeoMode is Degrees or
        /// Seconds. When true, the sign box is hidden and negative numbers are typed directly.
        /// </summary>
        [DefaultValue(false)]
        public bool Signed
        {
            get
            {
                return this.m_bSigned;
            }
            set
            {
                this.m_bSigned = value;
                this.RefreshDialog();
            }
        }

        [DefaultValue(true)]
        public bool ShowUnits
        {
            get
            {
                return this.m_bShowUnits;
            }
            set
            {
                this.m_bShowUnits = value;
                this.RefreshDialog();
            }
        }

        [DefaultValue(HorizontalAlignment.Right)]
        public HorizontalAlignment TextAlign
        {
            get
            {
                // All four boxes are kept aligned alike by the setter, so reading the UTM box
                // alone stands for all of them.
                return this.m_nUTM.TextAlign;
            }
            set
            {
                this.m_nUTM.TextAlign = value;
                this.m_nDegrees.TextAlign = value;
                this.m_nMinutes.TextAlign = value;
                this.m_nSeconds.TextAlign = value;
            }
        }

        public double Value
        {
            get
            {
                double dValue = 0.0;

                if (this.Type == eType.UTM)
                {
                    dValue = Convert.ToDouble(this.m_nUTM.Value);
                }
                else
                {
                    // Geo values come back as signed decimal degrees. For example, 10° 30' 0" S
                    // gives -37800 seconds, and -37800 / 3600 = -10.5.
                    double dSeconds = this.ToSeconds();

                    return dSeconds / 3600.0;
                }

                return dValue;
            }
            set
            {
                if (this.Type == eType.UTM)
                {
                    this.m_nUTM.Value = Convert.ToDecimal(value);
                }
                else
                {
                    // The local holds arc-seconds, not degrees: 10.5 becomes 37800, which
                    // SetSeconds splits into the visible fields and reports through ValueChanged.
                    double dDegrees = value * 3600.0;
                    this.SetSeconds(dDegrees);
                }
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised with null event arguments, so handlers must not read e.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion Events

        #region Event handlers

        void OnSizeChanged(object sender, EventArgs e)
        {
            this.SetSize();
        }

        private void m_nUTM_ValueChanged(object sender, EventArgs e)
        {
            // The UTM box is also written by the Value setter; the event still reaches subscribers
            // through this handler, because only SetSeconds sets the guard.
            if (this.m_bSettingValue == true) return;

            if (this.Type == eType.UTM)
            {
                this.FireValueChanged();
            }
        }

        private void m_nDegrees_ValueChanged(object sender, EventArgs e)
        {
            if (this.m_bSettingValue == true) return;
            if (this.Type == eType.UTM) return;

            // Recombining and re-splitting makes the out-of-range limits act as carries. With 10°
            // 59', spinning minutes up to 60 gives 39600 s, which is shown as 11° 0'. With N 0°,
            // spinning degrees down to -1 gives -3600 s, which is shown as S 1°.
            double dSeconds = this.ToSeconds();
            this.SetSeconds(dSeconds);
        }

        private void m_nMinutes_ValueChanged(object sender, EventArgs e)
        {
            if (this.m_bSettingValue == true) return;
            if (this.Type == eType.UTM) return;

            double dSeconds = this.ToSeconds();
            this.SetSeconds(dSeconds);
        }

        private void m_nSeconds_ValueChanged(object sender, EventArgs e)
        {
            if (this.m_bSettingValue == true) return;
            if (this.Type == eType.UTM) return;

            double dSeconds = this.ToSeconds();
            this.SetSeconds(dSeconds);
        }

        /// <summary>
        /// Flipping the hemisphere only negates the total in ToSeconds; the round trip then reports
        /// the new value.
        /// </summary>
        private void m_cbSign_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_bSettingValue == true) return;
            if (this.Type == eType.UTM) return;

            double dSeconds = this.ToSeconds();
            this.SetSeconds(dSeconds);
        }

        #endregion Event handlers

        #region Private methods

        /// <summary>
        /// Keeps the control one row tall whatever height the designer or parent gives it. It is
        /// also called from RefreshDialog after every layout change.
        /// </summary>
        void SetSize()
        {
            int nHeight = this.Height;

            if (this.Type == eType.UTM)
            {
                this.m_stUTM.Height = this.m_nUTM.Height;
                nHeight = this.m_stUTM.Height;
            }
            else
            {
                // When signed, the sign box is hidden, so the row height comes from the degrees
                // panel instead.
                this.m_stGeo.Height = this.Signed ? this.m_stDegrees.Height : this.m_cbSign.Height;
                nHeight = this.m_stGeo.Height;
            }

            this.Height = nHeight;
        }

        private void FireValueChanged()
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, null);
            }
        }

        private void RefreshDialog()
        {
            // Runs first so the layout branches below already see the corrected Signed value;
            // mixed-unit modes always show the hemisphere box.
            if (this.Type == eType.Geo)
            {
                if ((this.GeoMode != eGeoMode.Degrees) && (this.GeoMode != eGeoMode.Seconds))
                {
                    this.m_bSigned = false;
                }
            }

            if (this.ShowUnits)
            {
                this.m_stUTMUnits.Visible = true;
                // Each spin box ends where its unit label starts; without units it spans its whole
                // panel.
                this.m_nUTM.Width = this.m_stUTMUnits.Left;

                this.m_stDegreesLabel.Visible = true;
                this.m_nDegrees.Width = this.m_stDegreesLabel.Left;

                this.m_stMinutesLabel.Visible = true;
                this.m_nMinutes.Width = this.m_stMinutesLabel.Left;

                this.m_stSecondsLabel.Visible = true;
                this.m_nSeconds.Width = this.m_stSecondsLabel.Left;
            }
            else
            {
                this.m_stUTMUnits.Visible = false;
                this.m_nUTM.Width = this.m_stUTM.Width;

                this.m_stDegreesLabel.Visible = false;
                this.m_nDegrees.Width = this.m_stDegrees.Width;

                this.m_stMinutesLabel.Visible = false;
                this.m_nMinutes.Width = this.m_stMinutes.Width;

                this.m_stSecondsLabel.Visible = false;
                this.m_nSeconds.Width = this.m_stSeconds.Width;
            }

            if (this.Type == eType.UTM)
            {
                this.m_nUTM.DecimalPlaces = this.DecimalPlaces;

                this.m_stUTM.Top = 0;
                this.m_stUTM.Visible = true;

                this.m_stGeo.Visible = false;
            }
            else
            {
                // In each geo mode the last visible field is docked Fill so it takes the remaining
                // width, and the sign box is docked right in the designer. Integer fields allow -1
                // and 60 (or ±181) so one step past the edge can be carried by SetSeconds.
                if (this.GeoMode == eGeoMode.DegreesMinutesSeconds)
                {
                    this.m_stDegrees.Visible = true;
                    this.m_stDegrees.Dock = DockStyle.Left;
                    this.m_nDegrees.DecimalPlaces = 0;
                    if (this.Signed)
                    {
                        this.m_nDegrees.Minimum = -181;
                    }
                    else
                    {
                        this.m_nDegrees.Minimum = -1;
                    }
                    this.m_nDegrees.Maximum = 181;

                    this.m_stMinutes.Visible = true;
                    this.m_stMinutes.Dock = DockStyle.Left;
                    this.m_nMinutes.DecimalPlaces = 0;
                    this.m_nMinutes.Minimum = -1;
                    this.m_nMinutes.Maximum = 60;

                    this.m_stSeconds.Visible = true;
                    this.m_stSeconds.Dock = DockStyle.Fill;
                    this.m_nSeconds.DecimalPlaces = this.DecimalPlaces;
                    this.m_nSeconds.Minimum = -1;
                    this.m_nSeconds.Maximum = 60;

                }
                else if (this.GeoMode == eGeoMode.DegreesMinutes)
                {
                    this.m_stDegrees.Visible = true;
                    this.m_stDegrees.Dock = DockStyle.Left;
                    this.m_nDegrees.DecimalPlaces = 0;
                    if (this.Signed)
                    {
                        this.m_nDegrees.Minimum = -181;
                    }
                    else
                    {
                        this.m_nDegrees.Minimum = -1;
                    }
                    this.m_nDegrees.Maximum = 181;

                    this.m_stMinutes.Visible = true;
                    this.m_stMinutes.Dock = DockStyle.Fill;
                    this.m_nMinutes.DecimalPlaces = this.DecimalPlaces;
                    this.m_nMinutes.Minimum = -1;
                    this.m_nMinutes.Maximum = 60;

                    this.m_stSeconds.Visible = false;

                }
                else if (this.GeoMode == eGeoMode.Degrees)
                {
                    this.m_stDegrees.Visible = true;
                    this.m_stDegrees.Dock = DockStyle.Fill;
                    this.m_nDegrees.DecimalPlaces = this.DecimalPlaces;
                    if (this.Signed)
                    {
                        this.m_nDegrees.Minimum = -181;
                    }
                    else
                    {
                        this.m_nDegrees.Minimum = -1;
                    }
                    this.m_nDegrees.Maximum = 181;

                    this.m_stMinutes.Visible = false;
                    this.m_stSeconds.Visible = false;

                }
                else if (this.GeoMode == eGeoMode.Seconds)
                {
                    this.m_stSeconds.Visible = true;
                    this.m_stSeconds.Dock = DockStyle.Fill;
                    this.m_nSeconds.DecimalPlaces = this.DecimalPlaces;
                    if (this.Signed)
                    {
                        // ±181 degrees expressed in seconds, matching the degree limits of the
                        // other modes.
                        this.m_nSeconds.Minimum = -181 * 3600;
                    }
                    else
                    {
                        this.m_nSeconds.Minimum = -1;
                    }
                    this.m_nSeconds.Maximum = 181 * 3600;

                    this.m_stDegrees.Visible = false;
                    this.m_stMinutes.Visible = false;

                }

                // The two items are renamed in place, so SelectedIndex 0 always means N or E and 1
                // means S or W.
                this.m_cbSign.Visible = !this.Signed;
                if (this.GeoComponent == eGeoComponent.Longitude)
                {
                    this.m_cbSign.Items[0] = "E";
                    this.m_cbSign.Items[1] = "W";
                }
                else//Latitude
                {
                    this.m_cbSign.Items[0] = "N";
                    this.m_cbSign.Items[1] = "S";
                }

                // Both panels sit at the top; only the one for the current type is visible.
                this.m_stGeo.Top = 0;

                this.m_stUTM.Visible = false;
                this.m_stGeo.Visible = true;
            }

            this.SetSize();
        }

        /// <summary>
        /// Reads all three boxes but uses only those the current mode shows. Example in
        /// DegreesMinutesSeconds: 10° 30' 45" gives 36000 + 1800 + 45 = 37845 s, negated when the
        /// sign box is on S or W and the control is unsigned.
        /// </summary>
        private double ToSeconds()
        {
            double dSeconds = 0.0;

            double dDegrees = Convert.ToDouble(this.m_nDegrees.Value);
            double dMinutes = Convert.ToDouble(this.m_nMinutes.Value);
            double dSec = Convert.ToDouble(this.m_nSeconds.Value);

            if (this.GeoMode == eGeoMode.Degrees)
            {
                dSeconds = dDegrees * 3600.0;
            }
            else if (this.GeoMode == eGeoMode.DegreesMinutes)
            {
                dSeconds = dDegrees * 3600.0 + dMinutes * 60.0;
            }
            else if (this.GeoMode == eGeoMode.DegreesMinutesSeconds)
            {
                dSeconds = dDegrees * 3600.0 + dMinutes * 60.0 + dSec;
            }
            else if (this.GeoMode == eGeoMode.Seconds)
            {
                dSeconds = dSec;
            }

            if (this.Signed == false)
            {
                if (this.m_cbSign.SelectedIndex == 1) dSeconds = -dSeconds;
            }

            return dSeconds;
        }

        void SetSeconds(double seconds)
        {
            // Set before the boxes are written so their ValueChanged handlers return at once
            // instead of recursing; it is cleared only after ValueChanged has fired.
            this.m_bSettingValue = true;

            bool bPos = true;
            double dDegrees = 0.0;
            double dMinutes = 0.0;
            double dSeconds = 0.0;

            #region Fix angles

            // Wraps across ±180°: totals above 648000 s (180°) become -647999, and totals at or
            // below -648000 become +648000.
            if (seconds > 648000)
            {
                seconds = -647999;
            }
            else if (seconds <= -648000)
            {
                seconds = 648000;
            }

            #endregion Fix angles

            // In Degrees and Seconds modes an unsigned control shows the magnitude and moves the
            // sign into the hemisphere box; a signed control keeps the negative number and leaves
            // the box on index 0.
            if (this.GeoMode == eGeoMode.Degrees)
            {
                dDegrees = seconds / 3600.0;

                if (this.Signed == false)
                {
                    if (dDegrees < 0)
                    {
                        bPos = false;
                        dDegrees = -dDegrees;
                    }
                }
            }
            else if (this.GeoMode == eGeoMode.Seconds)
            {
                dSeconds = seconds;

                if (this.Signed == false)
                {
                    if (dSeconds < 0)
                    {
                        bPos = false;
                        dSeconds = -dSeconds;
                    }
                }
            }
            else
            {
                int nDegrees = 0;
                int nMinutes = 0;

                // DegreesToSexagesimal always returns magnitudes and sets bPos from the sign, so
                // mixed-unit modes always use the hemisphere box.
                DegreesToSexagesimal(seconds / 3600.0, ref nDegrees, ref nMinutes, ref dSeconds, ref bPos);

                dDegrees = nDegrees;
                dMinutes = nMinutes;

                // For example, 10° 30' 15" becomes 10° 30.25', and the hidden seconds field is
                // zeroed.
                if (this.GeoMode == eGeoMode.DegreesMinutes)
                {
                    /// If Geo mode is deg+min, divide seconds by 60 to transform
                    /// to a decimal minute point
                    dMinutes += (dSeconds / 60.0);
                    dSeconds = 0.0;
                }
            }

            // Fields hidden in the current mode are written as zero.
            this.m_nDegrees.Value = Convert.ToDecimal(dDegrees);
            this.m_nMinutes.Value = Convert.ToDecimal(dMinutes);
            this.m_nSeconds.Value = Convert.ToDecimal(dSeconds);
            this.m_cbSign.SelectedIndex = bPos ? 0 : 1;

            this.FireValueChanged();
            this.m_bSettingValue = false;
        }

        /// <summary>
        /// // Fix rounds to zero
        /// </summary>
        static int Fix(double number)
        {
            if (Math.Sign(number) != 0)
            {
                if (Math.Sign(number) < 0)
                {
                    return (int)Math.Ceiling(number);
                }
                else
                {
                    return (int)Math.Floor(number);
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Converts a angle in dd.ddd to sexagesimal
        /// </summary>
        static void DegreesToSexagesimal(double angle, ref int degrees, ref int minutes, ref double seconds, ref bool bNorthEast)
        {
            double dSeconds,
                dMinutes,
                dRestaDegrees;
            int nSignAngle = Math.Sign(angle);

            bNorthEast = nSignAngle < 0 ? false : true;

            dRestaDegrees = Math.Abs(Fix(angle));

            dSeconds = (Math.Abs(angle) - dRestaDegrees) * 60;
            dMinutes = (dSeconds - Fix(dSeconds)) * 60;

            degrees = Convert.ToInt32(dRestaDegrees);
            minutes = Fix(dSeconds);
            seconds = dMinutes;
        }

        #endregion Private methods

        #region Variables

        eType m_oType;
        eGeoMode m_oGeoMode;
        eGeoComponent m_oGeoComponent;
        int m_nDecimalPlaces;
        /// <summary>
        /// Only meaningful in Geo mode with Degrees or Seconds, since RefreshDialog clears it
        /// otherwise.
        /// </summary>
        bool m_bSigned;
        bool m_bShowUnits;
        /// <summary>
        /// True only while SetSeconds is writing the fields; every field handler returns early
        /// while it is set.
        /// </summary>
        bool m_bSettingValue;

        #endregion Variables
    }
}
