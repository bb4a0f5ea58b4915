/*
 * Shows a live GPS position on an attached map window, reading fixes from a serial NMEA receiver
 * through PocketGpsLib and drawing them as a point symbol. The Started property creates or
 * disposes the GPSHandler. OnGPSEvent turns each GGA, GLL or RMC fix into a point in the workspace
 * SRS, plus a copy after the workspace transform. Redraw requests are batched by a flag that the
 * one-second timer forwards to the workspace. The workspace render, camera-check and notify events
 * then draw the marker, re-center the camera when the fix nears the view border, and pick up newly
 * added terrain. OnGPSEvent reads the attached window's workspace, so a window is expected to be
 * attached while the receiver runs, and DetachWindow stops it.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml;

using LORVETEC.Utils;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.WinFormsUI;

using PocketGpsLib;

namespace LORVETEC.Controls.MapEngine.Extensions 
{
	/// <summary>
	/// Extensión de seguimiento GPS.
	/// </summary>
	public class cGPSTracker : IMapExtension
	{

        /// <summary>
        /// Designer-created controls; only the image list, tooltip and timer are created with the
        /// components container, so only they are released through components in Dispose.
        /// </summary>
        System.Windows.Forms.ImageList m_ilImageList;
        System.Windows.Forms.ToolTip m_ttToolTip;
        System.Windows.Forms.Timer m_tTimer;
        System.Windows.Forms.ToolStrip toolStrip1;
        System.Windows.Forms.ToolStripButton m_btConfig;
        System.Windows.Forms.ToolStripButton m_chStart;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        System.Windows.Forms.ToolStripButton m_chAutoCenterView;
        System.Windows.Forms.ToolStripComboBox m_cbRange;
        System.Windows.Forms.ToolStripButton m_btCenterView;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set by AttachWindow and cleared by DetachWindow; while null the toolbar is disabled and
        /// most handlers return early.
        /// </summary>
        internal cMapWndCtrl m_mapWND = null;
        IMapApplication m_application = null;
        
        /// <summary>
        /// Last fix in the workspace SRS, with the receiver altitude in z; m_gpsPositionTransformed
        /// is the same point after Workspace.ApplyTransform and is what extent tests and camera
        /// centering use.
        /// </summary>
        private tPoint3D m_gpsPosition = tPoint3D.Empty;
        private tPoint3D m_gpsPositionTransformed = tPoint3D.Empty;
        /// <summary>
        /// Source SRS code handed to tPoint3D.TransformSRS for every fix; the target is the
        /// workspace SRS read at fix time.
        /// </summary>
        private int m_gpsSRS = 4258;
        /// <summary>
        /// Port and baud rate are persisted by WriteAttributeString/ParseAttributeString; setting
        /// them through the properties restarts a running receiver.
        /// </summary>
        private string m_serialPort = "COM1";
        private int m_baudRate = 9600;

        /// <summary>
        /// Non-null only between a successful start and the next stop, which also unsubscribes and
        /// disposes it.
        /// </summary>
        private PocketGpsLib.GPSHandler m_gpsHandler = null;
        /// <summary>
        /// Stays false until the first fix with a position, so centering requests before then do
        /// nothing.
        /// </summary>
        private bool m_bValidGpsPosition = false;
        private bool m_bStarted = false;

        /// <summary>
        /// Dirty flag set by MapInvalidate(false) and cleared on every timer tick, so many fixes
        /// within one second cause a single redraw request.
        /// </summary>
        private bool m_bNeedsMapInvalidate = false;

        /// <summary>
        /// Terrain used to give the marker a ground height in 3D views; taken at attach time or
        /// from later ObjectAdded notifications.
        /// </summary>
        c3dTerrain m_3dTerrain = null;

        /// <summary>
        /// Symbol drawn at the GPS point on every render; its width is rewritten each render.
        /// </summary>
        cMapSymbolPNT m_oSymbolPNT = new cMapSymbolPNT();
        private bool m_bAnimateMarker;
        /// <summary>
        /// Step added to the symbol width per animated render; its sign flips whenever the width
        /// reaches 10 or 20.
        /// </summary>
        private int m_oPointSymbolWidthIncrement = 5;

        public cGPSTracker()
        {
            InitializeComponent();

            //
            // Range combo
            //
            m_cbRange.Items.Clear();
            // Index 0 keeps the current zoom and indices 1 to 5 are square ranges;
            // CenterCameraOnPosition derives the size from the index, so this order must match it.
            m_cbRange.Items.Add(ResourceHelper.GetString("Application.Current"));
            m_cbRange.Items.Add("100 m");
            m_cbRange.Items.Add("1 km");
            m_cbRange.Items.Add("10 km");
            m_cbRange.Items.Add("100 km");
            m_cbRange.Items.Add("1000 km");
            // This fires SelectedIndexChanged, but the auto-center button starts unchecked, so no
            // centering happens here.
            m_cbRange.SelectedIndex = 0;

            m_oSymbolPNT.Width = 5;
            m_oSymbolPNT.Style = 3;
            m_oSymbolPNT.Color = ClassHelper.ToRGB(255, 0, 0);

            // Refresh dialog items
            RefreshDialog();
        }

        /// <summary>
        /// Dispose de los recursos activos
        /// </summary>
        /// <param name="disposing">
        /// true si se quiere liberar los recursos administrados y
        /// nativos.
        /// false si se quiere liberar únicamente los recursos nativos.
        /// </param>
        protected override void Dispose( bool disposing )
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // Base disposal runs for both managed and native paths after the container is
            // released.
            base.Dispose( disposing );
        }

        public string SerialPort
        {
            get { return m_serialPort; }
            set 
            {
                // Stops the receiver, stores the new port and restarts only if it was running, so
                // the change takes effect at once; if the restart fails, Started shows the error
                // and stays false.
                bool lastStarted = Started;
                Started = false;
                m_serialPort = value;
                Started = lastStarted;
            }
        }

        /// <summary>
        /// Same stop-store-restart sequence as SerialPort, so a running receiver reopens at the new
        /// rate.
        /// </summary>
        public int BaudRate
        {
            get { return m_baudRate; }
            set 
            {
                bool lastStarted = Started;
                Started = false;
                m_baudRate = value;
                Started = lastStarted;
            }
        }
        
        /// <summary>
        /// Setting true creates a handler, subscribes OnGPSEvent and opens the port; setting false
        /// unsubscribes, stops and disposes it. m_bStarted changes only after that succeeds, and
        /// any exception shows a message and leaves it false.
        /// </summary>
        public bool Started
        {
            get { return m_bStarted; }
            set 
            {
                try
                {
                    if (value != m_bStarted)
                    {
                        if (m_bStarted)
                        {
                            m_gpsHandler.NewGPSFix -= new GPSHandler.NewGPSFixHandler(this.OnGPSEvent);
                            m_gpsHandler.Stop();
                            m_gpsHandler.Dispose();
                            m_gpsHandler = null;
                        }
                        else
                        {
                            m_gpsHandler = new GPSHandler();
                            m_gpsHandler.NewGPSFix += new GPSHandler.NewGPSFixHandler(this.OnGPSEvent);
                            m_gpsHandler.Start(m_serialPort, m_baudRate);
                        }
                        
                        m_bStarted = value;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ResourceHelper.GetString("Application.GPSStartError") + " (" + ex.Message + ")", 
                                    ResourceHelper.GetString("Application.Error"), 
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    m_bStarted = false;
                }
                finally
                {
                    // The finally block runs on every assignment, even one that changes nothing,
                    // so the button, its play/stop image and the timer always match m_bStarted.
                    m_chStart.Checked = m_bStarted;
                    m_chStart.Image = (m_bStarted) 
                                    ? global::SolnoNix.Properties.Resources.stop
                                    : global::SolnoNix.Properties.Resources.play;
                
                    // Forced, because the timer that forwards deferred redraws is disabled when
                    // stopped, and the marker must appear or vanish right away.
                    MapInvalidate(true);
                    m_tTimer.Enabled = m_bStarted;
                }
            }
        }

        #region Private methods
        private void m_chStart_Click(object sender, EventArgs e)
        {
            // The check state is toggled by hand; Started may turn it back off on failure, and
            // RefreshDialog then enables the follow controls from the resulting state.
            m_chStart.Checked = !m_chStart.Checked;
            this.Started = m_chStart.Checked;
            RefreshDialog();
        }

        private void m_btConfig_Click(object sender, EventArgs e)
        {
            ShowPropertyPage();
        }

        private void m_chAutoCenterView_Click(object sender, EventArgs e)
        {
            // Turning auto-center on re-centers immediately; from then on OnCheckCameraState keeps
            // the fix in view.
            m_chAutoCenterView.Checked = !m_chAutoCenterView.Checked;

            if (m_chAutoCenterView.Checked)
            {
                CenterCameraOnGpsPosition();
            }
        }

        private void m_btCenterView_Click(object sender, EventArgs e)
        {
            CenterCameraOnGpsPosition();
        }

        private void m_cbRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 while the combo has no selection; nothing is re-centered then.
            if (m_cbRange.SelectedIndex == -1)
                return;

            if (m_chAutoCenterView.Checked)
            {
                CenterCameraOnGpsPosition();
            }
        }

        /// <summary>
        /// Runs every 1000 ms while started; it asks for a redraw when the marker is animated, so
        /// it pulses, or when a fix flagged one since the last tick.
        /// </summary>
        private void m_tTimer_Tick(object sender, EventArgs e)
        {
            if (m_bAnimateMarker ||
                (m_bNeedsMapInvalidate && m_mapWND != null))
            {
                m_mapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
            }

            m_bNeedsMapInvalidate = false;
        }

        /// <summary>
        /// A new GPS event occurred.
        /// Handled GPGGA, GPRMC, GPGLL events
        /// </summary>
        private void OnGPSEvent(object sender, GPSHandler.GPSEventArgs e)
        {
            string strEventType = "";
            Coordinate position = null;
            // Defaults to the previous altitude, so GLL and RMC fixes, which carry none, keep the
            // last GGA altitude.
            double z = m_gpsPosition.z;

            // potential values: GPRMC, GPGLL, GPGGA
            if (e.TypeOfEvent == GPSEventType.GPGLL)
            {
                position = m_gpsHandler.GPGLL.Position;
                strEventType = " GPGLL";
            }
            else if (e.TypeOfEvent == GPSEventType.GPGGA)
            {
                position = m_gpsHandler.GPGGA.Position;
                z = m_gpsHandler.GPGGA.Altitude;
                strEventType = " GPGGA: Alt: " + m_gpsHandler.GPGGA.Altitude.ToString();
            }
            else if (e.TypeOfEvent == GPSEventType.GPRMC)
            {
                position = m_gpsHandler.GPRMC.Position;
                strEventType = " GPRMC: Course: " + m_gpsHandler.GPRMC.Course.ToString();
            }
            else if (e.TypeOfEvent == GPSEventType.TimedOut)
            {
                // Timeouts and unknown sentences are only traced; the last position stays valid
                // and drawn.
                Tracer.WriteLine("Time Out");
                return;
            }
            else if (e.TypeOfEvent == GPSEventType.UnknownEvent)
            {
                Tracer.WriteLine("Unknown event");
                return;
            }

            // Any other event type leaves position null, so nothing is updated.
            if(position != null)
            {
                m_gpsPosition.x = position.Longitude;
                m_gpsPosition.y = position.Latitude;
                // z is zeroed before the SRS transform and restored after it, so only longitude
                // and latitude are reprojected; e.g. a GGA at altitude 650 is transformed as (lon,
                // lat, 0) and stored with z = 650.
                m_gpsPosition.z = 0.0;
                int mapSRS = m_mapWND.Workspace.SRS;
                m_gpsPosition = tPoint3D.TransformSRS(m_gpsSRS, mapSRS, m_gpsPosition);
                m_gpsPosition.z = z;
                
                m_gpsPositionTransformed = (tPoint3D)m_mapWND.Workspace.ApplyTransform(m_gpsPosition);
                m_bValidGpsPosition = true;
                // Deferred: the timer delivers the redraw, so frequent fixes don't redraw the map
                // each time.
                MapInvalidate();

                Tracer.WriteLine("Lon:" + position.Longitude + 
                                 " Lat:" + position.Latitude + 
                                 " X:" + m_gpsPosition.x +
                                 " Y:" + m_gpsPosition.y +
                                 strEventType);
            }
            
        }
        #endregion

        #region WriteAttributeString/ParseAttributeString
        /// <summary>
        /// Crea la definición en XML de la extensión.
        /// Este se usa para guardar el estado de las propiedades
        /// de la extensión.
        /// </summary>
		public override void WriteAttributeString(System.Xml.XmlTextWriter oXwriter)
        {
            // Only the serial settings are stored; base attributes follow.
            oXwriter.WriteAttributeString("SerialPort", m_serialPort.ToString());
            oXwriter.WriteAttributeString("BaudRate", m_baudRate.ToString());

            base.WriteAttributeString(oXwriter);
        }

        /// <summary>
        /// Lee la definición en xml de la extensión.
        /// Este se usa para restaurar el estado de las propiedades
        /// de la extensión.
        /// </summary>
        public override void ParseAttributeString(XPathNavigator oXreader)
        {
            base.ParseAttributeString(oXreader);

            // Values go straight into the fields, bypassing the setters, so a running receiver is
            // not restarted; a missing BaudRate attribute yields an empty string, which
            // Convert.ToInt32 rejects with a FormatException.
            m_serialPort = oXreader.GetAttribute("SerialPort", "");
            m_baudRate = Convert.ToInt32(oXreader.GetAttribute("BaudRate", ""));
        }
        #endregion

        #region IMapExtension methods
        /// <summary>
        /// Inicializa la extensión.
        /// </summary>
        public override bool Initialize(IMapApplication oApplication)
        {
            m_application = oApplication;

            return base.Initialize(oApplication);
        }

        /// <summary>
        /// Termina la extensión.
        /// Se liberan los recursos
        /// </summary>
        public override void Terminate()
        {
            // Stopping through Started unsubscribes, disposes and nulls the handler before the
            // application reference is dropped.
            Started = false;
            
            if(m_gpsHandler != null)
                m_gpsHandler.Stop();

            m_application = null;

            base.Terminate();
        }

        /// <summary>
        /// Se asocia la extensión a una ventana de mapa
        /// </summary>
        public override void AttachWindow(cMapWndCtrl oMapWnd)
        {
            // Cleared first so a null window or one without a workspace leaves the extension
            // detached.
            m_mapWND = null;

            if((oMapWnd == null) || (oMapWnd.Workspace == null))
                return;

            m_mapWND = oMapWnd;
            // Delegates built from the same target and method compare equal, which lets
            // DetachWindow remove these with new instances.
            m_mapWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(OnAfterRenderWorkspace);
            m_mapWND.Workspace.OnCheckCameraState += new c3dWorkspace.CheckCameraState(OnCheckCameraState);
            m_mapWND.Workspace.OnNotifiedState += new c3dWorkspace.NotifyStateEventHandler(OnNotifiedState);
            
            // Only terrain present at attach time is taken here; terrain added later arrives
            // through OnNotifiedState.
            if (m_mapWND.Workspace.HasTerrain3D())
                m_3dTerrain = m_mapWND.Workspace.LastTerrain;

            // Refresh dialog items
            RefreshDialog();

            base.AttachWindow(oMapWnd);
        }

        /// <summary>
        /// Se desasocia la extensión de una ventana de mapa
        /// </summary>
        public override void DetachWindow()
        {
            // Handlers are removed before the window is cleared; the receiver is then stopped and
            // RefreshDialog disables the form because no window remains.
            if(m_mapWND != null && m_mapWND.Workspace != null)
            {
                m_mapWND.Workspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(OnAfterRenderWorkspace);
                m_mapWND.Workspace.OnCheckCameraState -= new c3dWorkspace.CheckCameraState(OnCheckCameraState);
                m_mapWND.Workspace.OnNotifiedState -= new c3dWorkspace.NotifyStateEventHandler(OnNotifiedState);
                m_3dTerrain = null;
                m_mapWND = null;
            }
            Started = false;

            // Refresh dialog items
            RefreshDialog();

			base.DetachWindow();
		}

        /// <summary>
        /// Descripción de la extensión
        /// </summary>
        public override string GetDescription()
        {
            return ResourceHelper.GetString("Application.ExtDescription");
        }

        /// <summary>
        /// Nombre de la extensión
        /// </summary>
        public override string GetExtensionName()
        {
            return ResourceHelper.GetString("Application.ExtName");
        }

        /// <summary>
        /// Categoria de la extensión
        /// </summary>
        public override string GetCategoryName()
        {
            return ResourceHelper.GetString("Application.ExtCategory");
        }

        #endregion

        #region Events from cMapWndCtrl
        private void OnCheckCameraState(c3dCamera oCamera)
        {
            // Acts only while started, with a usable map and auto-center on.
            if (!m_bStarted || !MapDefined() || !m_chAutoCenterView.Checked)
                return;

            cExtent extMap = m_mapWND.GetExtent(true);

            // Reduce extent by 20% on each side
            double width = extMap.GetWidth() * 0.2;
            double height = extMap.GetHeight() * 0.2;
            // Trims 20% of the width and height from each side, leaving the central 60%; e.g. x
            // 0..1000 becomes 200..800, so a fix at x = 850 re-centers the camera.
            extMap.xLow += width;
            extMap.xHigh -= width;
            extMap.yLow += height;
            extMap.yHigh -= height;
            
            // Check if position is out of check extents
            if (!extMap.Contains2D(m_gpsPositionTransformed))
            {
                CenterCameraOnGpsPosition();
            }
        }

        private void OnAfterRenderWorkspace(c3dCamera oCamera)
        {
            if (!m_bStarted || !this.MapDefined())
                return;

            c3dWorkspace theWS = m_mapWND.Workspace;

            // Recomputed from m_gpsPosition on every render instead of reusing the stored
            // transformed copy.
            tPoint3D point = (tPoint3D)theWS.ApplyTransform(m_gpsPosition);

            // In a forced 2D view z is fixed at 2.0; otherwise terrain height replaces the GPS
            // altitude when terrain exists, and the transformed altitude is kept when it doesn't.
            if (oCamera.Forced2D)
            {
                point.z = 2.0;
            }
            else if (m_3dTerrain != null)
            {
                m_3dTerrain.SearchMdtZ(point.x, point.y, out point.z);
            }

            if (this.m_bAnimateMarker)
            {
                // Width moves by 5 per render and reverses at the 10 and 20 bounds, giving cycles
                // such as 10, 15, 20, 15, 10; both bounds are clamped, so the width never leaves
                // 10..20.
                int incrementWidth = m_oSymbolPNT.Width + m_oPointSymbolWidthIncrement;

                if (incrementWidth >= 20)
                {
                    m_oPointSymbolWidthIncrement = -m_oPointSymbolWidthIncrement;
                    incrementWidth = 20;
                }
                if (incrementWidth <= 10)
                {
                    m_oPointSymbolWidthIncrement = -m_oPointSymbolWidthIncrement;
                    incrementWidth = 10;
                }

                m_oSymbolPNT.Width = Convert.ToByte(incrementWidth);
            }
            else
                m_oSymbolPNT.Width = 20;
            
            // Draw current point
            theWS.Render(point, m_oSymbolPNT);
        }

        /// <summary>
        /// Always returns true; only ObjectAdded is handled, and each added terrain replaces the
        /// previous one.
        /// </summary>
        public bool OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
        {
            switch (eNotifyCode)
            {
                case eNotifyCodes.ObjectAdded:
                    if(ClassHelper.IsDerivedOfType(theObject, typeof(c3dTerrain)))
		                m_3dTerrain = (c3dTerrain)theObject;
                    break;
            }

            return true;
        }
        #endregion

        #region Events from application
        private void OnChangeCurrentPoint(tPoint3D pt)
        {
            c3dWorkspace theWS = (m_mapWND != null) ? m_mapWND.Workspace : null;

            if (theWS != null && this.m_bStarted)
            {
                this.m_gpsPosition = (tPoint3D)theWS.ResetTransform(pt);
                
                MapInvalidate();
            }
        }

        private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_mapWND != null)
            {
                tPoint3D point = m_mapWND.ToMapPoint(e.X, e.Y);
                point = (tPoint3D)m_mapWND.Workspace.ResetTransform(point);

                this.OnCheckCameraState(m_mapWND.Camera);
            }
        }
        #endregion
        
        #region Private methods
        private void ShowPropertyPage()
        {
            // AppStarting cursor is shown while the sheet opens and restored afterwards.
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.AppStarting;

            IPropertyPage[] pages = 
            {
                new cGPSTrackerPP(this)
            };

            DialogResult res = DialogResult.Cancel;
            // Redraws if the sheet reports a change or was closed with OK, since the page may have
            // changed the port or rate.
            if (cPropertySheet.ShowDialog(pages, ResourceHelper.GetString("Application.PromptConfiguration"), out res)
                || (res == DialogResult.OK))
            {
                MapInvalidate();
            }

            Cursor.Current = oldCursor;
        }

        /// <summary>
        /// Realiza la invalidación del mapa
        /// </summary>
        private void MapInvalidate()
        {
            MapInvalidate(false);
        }

        /// <summary>
        /// Realiza la invalidación del mapa
        /// </summary>
        private void MapInvalidate(bool bForce)
        {
            // Non-forced calls only set the flag for the next timer tick; forced calls notify the
            // workspace at once when a window is attached.
            if(!bForce)
            {
                m_bNeedsMapInvalidate = true;
                return;
            }

			if(m_mapWND != null)
				m_mapWND.Workspace.NotifyState(eNotifyCodes.NeedInvalidate, this, this);
        }

        private bool MapDefined()
        {
            // False while the drawing engine reports IsTracking, which suspends marker drawing and
            // auto-centering during that time.
            return (m_mapWND != null 
                && m_mapWND.Workspace != null 
                && !m_mapWND.DrawingEngine.IsTracking);
        }

        private void CenterCameraOnGpsPosition()
        {
            if (!m_bValidGpsPosition)
                return;

            // Uses the transformed copy, which is in the same space as the camera and the extent
            // tests.
            CenterCameraOnPosition(m_gpsPositionTransformed, m_mapWND.Camera);
        }

        private void CenterCameraOnPosition(tPoint3D position, c3dCamera camera)
        {
            if (m_mapWND != null)
            {
                tPoint3D pointLookAt = position;

                // Centering always switches the camera to 2D.
                camera.Forced2D = true;

                // Current extent
                if (m_cbRange.SelectedIndex == 0)
                {
                    // Index 0 moves the eye over the position at its current height and looks
                    // straight at it with +y up, keeping the zoom.
                    tPoint3D pointEyePos = position;
                    pointEyePos.z = camera.GetEyePos().z;

                    camera.SetEyePos(pointEyePos);
                    camera.SetLookAtPos(pointLookAt);
                    camera.SetUpVector(0.0, 1.0, 0.0);
                }
                else
                {
                    // Custom extents
                    double zoom = 100.0;
                    // Index n gives 100 * 10^(n-1), halved into a half-width: index 1 gives 50 (a
                    // 100-wide square), index 3 gives 5000 (10000 wide), matching the labels when
                    // map units are meters.
                    for (int i = 1; i < m_cbRange.SelectedIndex; i++)
                    {
                        zoom *= 10.0;
                    }
                    zoom /= 2.0;

                    cExtent extent = new cExtent(   pointLookAt.x - zoom, pointLookAt.y - zoom, 
                        pointLookAt.x + zoom, pointLookAt.y + zoom);

                    camera.FitExtent(extent);
                }

                MapInvalidate();
            }
        }

        private void RefreshDialog()
        {

            // Without a window the whole form is disabled and the individual buttons are left as
            // they were.
            this.Enabled = (m_mapWND != null);
            
            if (m_mapWND != null) 
            {
                m_btConfig.Enabled = true;
                m_chStart.Enabled = true;
                // Follow and range controls are usable only while the start button is checked.
                m_chAutoCenterView.Enabled = m_chStart.Checked;
                m_btCenterView.Enabled = m_chStart.Checked;
                m_cbRange.Enabled = m_chStart.Checked;
            }

        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout; the 1000 ms timer interval sets how often deferred redraw requests
        /// reach the workspace.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cGPSTracker));
            this.m_ilImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ttToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_tTimer = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_btConfig = new System.Windows.Forms.ToolStripButton();
            this.m_chStart = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_chAutoCenterView = new System.Windows.Forms.ToolStripButton();
            this.m_cbRange = new System.Windows.Forms.ToolStripComboBox();
            this.m_btCenterView = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.m_ilImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilImageList.ImageStream")));
            this.m_ilImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilImageList.Images.SetKeyName(0, "");
            this.m_ilImageList.Images.SetKeyName(1, "");
            this.m_ilImageList.Images.SetKeyName(2, "");
            this.m_ilImageList.Images.SetKeyName(3, "");
            this.m_ilImageList.Images.SetKeyName(4, "centerViewAuto.ico");
            // 
            // m_tTimer
            // 
            this.m_tTimer.Interval = 1000;
            this.m_tTimer.Tick += new System.EventHandler(this.m_tTimer_Tick);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_btConfig,
            this.m_chStart,
            this.toolStripSeparator1,
            this.m_chAutoCenterView,
            this.m_cbRange,
            this.m_btCenterView});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(248, 25);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // m_btConfig
            // 
            this.m_btConfig.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btConfig.Image = global::SolnoNix.Properties.Resources.Properties;
            this.m_btConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btConfig.Name = "m_btConfig";
            this.m_btConfig.Size = new System.Drawing.Size(23, 22);
            this.m_btConfig.Text = "Configuración";
            this.m_btConfig.ToolTipText = "Configuración";
            this.m_btConfig.Click += new System.EventHandler(this.m_btConfig_Click);
            // 
            // m_chStart
            // 
            this.m_chStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_chStart.Image = global::SolnoNix.Properties.Resources.play;
            this.m_chStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_chStart.Name = "m_chStart";
            this.m_chStart.Size = new System.Drawing.Size(23, 22);
            this.m_chStart.Text = "Iniciar GPS";
            this.m_chStart.Click += new System.EventHandler(this.m_chStart_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // m_chAutoCenterView
            // 
            this.m_chAutoCenterView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_chAutoCenterView.Image = global::SolnoNix.Properties.Resources.centerViewAuto;
            this.m_chAutoCenterView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_chAutoCenterView.Name = "m_chAutoCenterView";
            this.m_chAutoCenterView.Size = new System.Drawing.Size(23, 22);
            this.m_chAutoCenterView.Text = "Centrar Vista Automáticamente";
            this.m_chAutoCenterView.Click += new System.EventHandler(this.m_chAutoCenterView_Click);
            // 
            // m_cbRange
            // 
            this.m_cbRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbRange.Name = "m_cbRange";
            this.m_cbRange.Size = new System.Drawing.Size(100, 25);
            this.m_cbRange.SelectedIndexChanged += new System.EventHandler(this.m_cbRange_SelectedIndexChanged);
            // 
            // m_btCenterView
            // 
            this.m_btCenterView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_btCenterView.Image = global::SolnoNix.Properties.Resources.centerView;
            this.m_btCenterView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btCenterView.Name = "m_btCenterView";
            this.m_btCenterView.Size = new System.Drawing.Size(23, 20);
            this.m_btCenterView.Text = "Centrar Vista";
            this.m_btCenterView.Click += new System.EventHandler(this.m_btCenterView_Click);
            // 
            // cGPSTracker
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(248, 25);
            this.ContainsToolbar = true;
            this.Controls.Add(this.toolStrip1);
            this.DockableAreas = LORVETEC.Controls.WinFormsUI.DockAreas.Float | LORVETEC.Controls.WinFormsUI.DockAreas.DockRight | LORVETEC.Controls.WinFormsUI.DockAreas.DockLeft;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cGPSTracker";
            this.Text = "GPS Tracker";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

    }
}
