using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Las herramientas de trazado de una ventana de mapa: recoge en modo modal los puntos que el
	/// usuario marca (ajustados por el proveedor de snap de la ventana) y devuelve el elemento
	/// trazado, o null si se cancela con Escape o el botón derecho sin puntos.
	/// </summary>
	public class cDrawingEngine
	{
		public delegate void TrackingEventHandler(cElement oElement);
		public delegate void EndTrackingEventHandler(cElement oElement);
		public delegate void MsgTrackingEventHandler(int iMsg, int wParam, int lParam);
		public delegate void InitTrackingEventHandler(int x, int y);
		public delegate void ChangeSnapMethodEventHandler(eSnapMethodTypes eSnapMethod);

		public event TrackingEventHandler OnTracking;
		public event EndTrackingEventHandler OnEndTracking;
		public event MsgTrackingEventHandler OnMessageTracking;
		public event InitTrackingEventHandler OnInitTracking;
		public event ChangeSnapMethodEventHandler OnChangeSnapMethod;

		private cMapWndCtrl	m_oMapWnd;
		private eSnapMethodTypes m_eSnapMethod = eSnapMethodTypes.None;
		private ArrayList	m_oPoints = new ArrayList();
		private bool		m_bTracking, m_bFinished, m_bCancelled;
		private int			m_iMaxPoints;
		private Point		m_oMousePos;
		public bool AlwaysSnapping;
		public bool AutoTracking;
		public bool IsEditing;
		public double LockedDistance;
		public double LockedAngle;
		public double LockedCoordZ;

		internal cDrawingEngine(cMapWndCtrl oMapWnd)
		{
			m_oMapWnd = oMapWnd;
		}

		public eSnapMethodTypes SnapMethod
		{
			get { return m_eSnapMethod; }
			set
			{
				m_eSnapMethod = value;
				if (OnChangeSnapMethod != null)
					OnChangeSnapMethod(value);
			}
		}

		public bool IsTracking
		{
			get { return m_bTracking; }
		}

		#region Tracking tools

		/// <summary>Espera un clic y devuelve su punto de mapa (tPoint3D.Empty si se cancela).</summary>
		public tPoint3D TrackPoint(bool bAutoEnd)
		{
			tPoint3D pt;
			PickPoint(out pt);
			return pt;
		}

		public cElement TrackLine(bool bAutoEnd)
		{
			return Track(eGeometryTypes.Line, 0);
		}

		public cElement TrackLine(bool bAutoEnd, int iNumPoints)
		{
			return Track(eGeometryTypes.Line, iNumPoints);
		}

		public cElement TrackPolygon(bool bAutoEnd)
		{
			return Track(eGeometryTypes.Polygon, 0);
		}

		public cElement TrackPolygon(bool bAutoEnd, int iEditDigiMode)
		{
			return Track(eGeometryTypes.Polygon, 0);
		}

		public cElement TrackRectangle(bool bAutoEnd)
		{
			cElement oElement = Track(eGeometryTypes.Line, 2);
			if (oElement == null)
				return null;
			tPoint3D[] p = oElement.Geometry.pPoints;
			cElement oRect = new cElement();
			oRect.Geometry.Add(new tPoint3D[] { p[0], new tPoint3D(p[1].x, p[0].y, 0), p[1], new tPoint3D(p[0].x, p[1].y, 0), p[0] }, true);
			return oRect;
		}

		public cElement TrackCircle(bool bAutoEnd)
		{
			return Track(eGeometryTypes.Line, 2);
		}

		public cElement TrackCircle(bool bAutoEnd, bool bFilled)
		{
			return Track(eGeometryTypes.Line, 2);
		}

		public cElement TrackCircleByThreePoints(bool bAutoEnd)
		{
			return Track(eGeometryTypes.Line, 3);
		}

		public cElement TrackDistance(bool bAutoEnd)
		{
			return Track(eGeometryTypes.Line, 2);
		}

		public cElement TrackDistance(bool bAutoEnd, IMemRecordset oSelection)
		{
			return Track(eGeometryTypes.Line, 2);
		}

		public cElement TrackEquidistance(bool bAutoEnd, IMemRecordset oSelection)
		{
			return Track(eGeometryTypes.Line, 2);
		}

		public cElement TrackMirror(bool bAutoEnd, IMemRecordset oSelection)
		{
			return Track(eGeometryTypes.Line, 2);
		}

		/// <summary>Traza un ángulo: el primer punto es el pivote y los otros dos sus brazos. Devuelve
		/// el giro (radianes, antihorario) del primer brazo al segundo, o NaN si se cancela.</summary>
		public double TrackAngle(bool bAutoEnd, IMemRecordset oSelection, out tPoint3D pPointRef)
		{
			cElement oElement = Track(eGeometryTypes.Line, 3);
			pPointRef = oElement != null ? oElement.Geometry.pPoints[0] : tPoint3D.Empty;
			if (oElement == null || oElement.Geometry.pPoints.Length < 3)
				return double.NaN;
			tPoint3D[] p = oElement.Geometry.pPoints;
			return Math.Atan2(p[2].y - p[0].y, p[2].x - p[0].x) - Math.Atan2(p[1].y - p[0].y, p[1].x - p[0].x);
		}

		/// <summary>Traza una escala: el primer punto es el pivote; devuelve la razón de la distancia
		/// pivote-tercer punto a la distancia pivote-segundo punto, o NaN si se cancela.</summary>
		public double TrackScale(bool bAutoEnd, IMemRecordset oSelection, out tPoint3D pPointRef)
		{
			cElement oElement = Track(eGeometryTypes.Line, 3);
			pPointRef = oElement != null ? oElement.Geometry.pPoints[0] : tPoint3D.Empty;
			if (oElement == null || oElement.Geometry.pPoints.Length < 3)
				return double.NaN;
			tPoint3D[] p = oElement.Geometry.pPoints;
			double dBase = tPoint3D.Length2D(p[0], p[1]);
			return dBase > 0.0 ? tPoint3D.Length2D(p[0], p[2]) / dBase : double.NaN;
		}

		/// <summary>Croquis a mano alzada: un trazo desde el punto pulsado hasta soltar el botón (Esc
		/// cancela). Devuelve su imagen (trazo de oColor sobre negro, el color que el croquis hace
		/// transparente) y en pExtent el extent de mapa que cubre, o null.</summary>
		public Bitmap TrackSketch(bool bAutoEnd, Color oColor, out cExtent pExtent)
		{
			pExtent = null;
			if (m_bTracking)
				return null;
			ArrayList oWnd = new ArrayList();
			oWnd.Add(m_oMapWnd.PointToClient(Control.MousePosition));
			MouseEventHandler fnMove = delegate(object sender, MouseEventArgs e) { oWnd.Add(new Point(e.X, e.Y)); m_oMapWnd.Invalidate(); };
			MouseEventHandler fnUp = delegate(object sender, MouseEventArgs e) { EndTracking(oWnd.Count > 1); };
			m_bTracking = true;
			m_bFinished = m_bCancelled = false;
			m_oPoints.Clear();
			m_oMapWnd.MouseMove += fnMove;
			m_oMapWnd.MouseUp += fnUp;
			m_oMapWnd.KeyDown += new KeyEventHandler(MapWnd_KeyDown);
			try
			{
				while (!m_bFinished && !m_oMapWnd.IsDisposed && m_oMapWnd.Visible)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(10);
				}
			}
			finally
			{
				m_oMapWnd.MouseMove -= fnMove;
				m_oMapWnd.MouseUp -= fnUp;
				m_oMapWnd.KeyDown -= new KeyEventHandler(MapWnd_KeyDown);
				m_bTracking = false;
				m_oMapWnd.Invalidate();
			}
			if (m_bCancelled || oWnd.Count < 2)
				return null;
			return RasterizeSketch((Point[])oWnd.ToArray(typeof(Point)), oColor, out pExtent);
		}

		/// <summary>La imagen de un trazo en píxeles de ventana, recortada a su contorno (más un
		/// píxel), y el extent de mapa de esa imagen.</summary>
		internal Bitmap RasterizeSketch(Point[] pWnd, Color oColor, out cExtent pExtent)
		{
			Rectangle oRect = new Rectangle(pWnd[0], Size.Empty);
			foreach (Point pt in pWnd)
				oRect = Rectangle.Union(oRect, new Rectangle(pt, new Size(1, 1)));
			oRect.Inflate(1, 1);
			Bitmap oBitmap = new Bitmap(oRect.Width, oRect.Height);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
			using (Pen oPen = new Pen(oColor, 2))
			{
				g.Clear(Color.Black);
				g.TranslateTransform(-oRect.X, -oRect.Y);
				g.DrawLines(oPen, pWnd);
			}
			tPoint3D p0 = m_oMapWnd.ToMapPoint(oRect.Left, oRect.Bottom), p1 = m_oMapWnd.ToMapPoint(oRect.Right, oRect.Top);
			pExtent = new cExtent(Math.Min(p0.x, p1.x), Math.Min(p0.y, p1.y), Math.Max(p0.x, p1.x), Math.Max(p0.y, p1.y));
			return oBitmap;
		}

		/// <summary>Espera un clic y devuelve su punto de mapa (ajustado).</summary>
		public bool PickPoint(out tPoint3D pt)
		{
			cElement oElement = Track(eGeometryTypes.Point, 1);
			pt = oElement != null ? oElement.Geometry.pPoints[0] : tPoint3D.Empty;
			return oElement != null;
		}

		/// <summary>Sitúa un texto con un clic: un punto marcado como texto, con su cadena, altura,
		/// giro y alineación como propiedades (las que el elemento tenga).</summary>
		public cElement TrackText(bool bAutoEnd, string sText, double dHeight, double dRotation)
		{
			return TrackText(bAutoEnd, sText, dHeight, dRotation, eAlignmentTypes.LeftBottom);
		}

		public cElement TrackText(bool bAutoEnd, string sText, double dHeight, double dRotation, eAlignmentTypes eAlignment)
		{
			cElement oElement = Track(eGeometryTypes.Point, 1);
			if (oElement == null)
				return null;
			oElement.State |= eGeometryStates.Text;
			object[] pValues = { sText, dHeight, dRotation, (int)eAlignment };
			string[] pNames = { "Text", "Height", "Rotation", "Justification" };
			for (int i = 0; i < pNames.Length; i++)
			{
				int iProp = oElement.IndexOfProperty(pNames[i]);
				if (iProp != -1) oElement.pProperties[iProp].Value = pValues[i];
			}
			return oElement;
		}

		/// <summary>Mueve con un clic el vértice del elemento más próximo al punto dado; devuelve la
		/// geometría nueva (el elemento no cambia) o null si se cancela.</summary>
		public cParts TrackVertex(cElement oElement, tPoint3D pVertex)
		{
			cElement oPick = Track(eGeometryTypes.Point, 1);
			if (oPick == null || oElement.Geometry.NumPoints == 0)
				return null;
			cParts oParts = oElement.Geometry.Clone();
			int iVertex = 0;
			for (int i = 1; i < oParts.NumPoints; i++)
				if (tPoint3D.Length2D(oParts.pPoints[i], pVertex) < tPoint3D.Length2D(oParts.pPoints[iVertex], pVertex))
					iVertex = i;
			oParts.pPoints[iVertex] = oPick.Geometry.pPoints[0];
			return oParts;
		}

		/// <summary>Mueve un vértice con dos clics: el primero toma el vértice más próximo del
		/// elemento y el segundo da su nueva posición. Devuelve la geometría nueva (el elemento no
		/// cambia) y en iVertex su índice, o null y -1 si se cancela.</summary>
		public cParts TrackVertex(cElement oElement, out int iVertex)
		{
			iVertex = -1;
			cElement oPick = Track(eGeometryTypes.Line, 2);
			if (oPick == null || oPick.Geometry.NumPoints < 2 || oElement.Geometry.NumPoints == 0)
				return null;
			tPoint3D[] p = oPick.Geometry.pPoints;
			cParts oParts = oElement.Geometry.Clone();
			iVertex = 0;
			for (int i = 1; i < oParts.NumPoints; i++)
				if (tPoint3D.Length2D(oParts.pPoints[i], p[0]) < tPoint3D.Length2D(oParts.pPoints[iVertex], p[0]))
					iVertex = i;
			oParts.pPoints[iVertex] = p[1];
			return oParts;
		}

		private string m_sPreparedText = null;

		/// <summary>Pide el texto a digitalizar. Su posición se da después con un clic (TrackTextDlg):
		/// devuelve Retry con el texto guardado, o Cancel (oText es siempre null aquí).</summary>
		public DialogResult PrepareTextDlg(out cElement oText)
		{
			oText = null;
			m_sPreparedText = LORVETEC.Forms.InputTextDlg.InputText("Texto:", "Nuevo texto", string.Empty, true);
			return m_sPreparedText != null ? DialogResult.Retry : DialogResult.Cancel;
		}

		/// <summary>Sitúa con un clic el texto preparado por PrepareTextDlg (si no lo hay, lo pide
		/// antes), de una unidad de mapa de alto y sin giro; null si se cancela.</summary>
		public cElement TrackTextDlg(bool bAutoEnd)
		{
			string sText = m_sPreparedText != null ? m_sPreparedText : LORVETEC.Forms.InputTextDlg.InputText("Texto:", "Nuevo texto", string.Empty, true);
			m_sPreparedText = null;
			return sText != null ? TrackText(bAutoEnd, sText, 1.0, 0.0) : null;
		}

		/// <summary>Termina el trazado en curso (aceptándolo o no).</summary>
		public void EndTracking(bool bAccept)
		{
			m_bFinished = true;
			m_bCancelled = !bAccept;
		}

		#endregion

		#region Modal loop

		private cElement Track(eGeometryTypes eType, int iMaxPoints)
		{
			if (m_bTracking)
				return null;
			m_oPoints.Clear();
			m_iMaxPoints = iMaxPoints;
			m_bTracking = true;
			m_bFinished = m_bCancelled = false;
			m_oMapWnd.MouseDown += new MouseEventHandler(MapWnd_MouseDown);
			m_oMapWnd.MouseMove += new MouseEventHandler(MapWnd_MouseMove);
			m_oMapWnd.DoubleClick += new EventHandler(MapWnd_DoubleClick);
			m_oMapWnd.KeyDown += new KeyEventHandler(MapWnd_KeyDown);
			try
			{
				while (!m_bFinished && !m_oMapWnd.IsDisposed && m_oMapWnd.Visible)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(10);
				}
			}
			finally
			{
				m_oMapWnd.MouseDown -= new MouseEventHandler(MapWnd_MouseDown);
				m_oMapWnd.MouseMove -= new MouseEventHandler(MapWnd_MouseMove);
				m_oMapWnd.DoubleClick -= new EventHandler(MapWnd_DoubleClick);
				m_oMapWnd.KeyDown -= new KeyEventHandler(MapWnd_KeyDown);
				m_bTracking = false;
				m_oMapWnd.Invalidate();
			}
			if (m_bCancelled || m_oPoints.Count == 0)
				return null;
			tPoint3D[] pPoints = (tPoint3D[])m_oPoints.ToArray(typeof(tPoint3D));
			if (eType == eGeometryTypes.Polygon && pPoints.Length > 2 && !pPoints[0].Equals(pPoints[pPoints.Length - 1]))
			{
				m_oPoints.Add(pPoints[0]);
				pPoints = (tPoint3D[])m_oPoints.ToArray(typeof(tPoint3D));
			}
			cElement oElement = new cElement();
			oElement.Geometry.Add(pPoints, true);
			if (OnEndTracking != null)
				OnEndTracking(oElement);
			return oElement;
		}

		private tPoint3D SnapPoint(int x, int y)
		{
			return m_oMapWnd.ToMapPoint(x, y);
		}

		private void MapWnd_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				EndTracking(m_oPoints.Count > 0);
				return;
			}
			if (m_oPoints.Count == 0 && OnInitTracking != null)
				OnInitTracking(e.X, e.Y);
			m_oPoints.Add(SnapPoint(e.X, e.Y));
			if (m_iMaxPoints > 0 && m_oPoints.Count >= m_iMaxPoints)
				EndTracking(true);
		}

		private void MapWnd_MouseMove(object sender, MouseEventArgs e)
		{
			m_oMousePos = new Point(e.X, e.Y);
			if (OnMessageTracking != null)
				OnMessageTracking(0x0200, (int)e.Button, (e.Y << 16) | (e.X & 0xFFFF));
			if (m_oPoints.Count > 0)
				m_oMapWnd.Invalidate();
		}

		private void MapWnd_DoubleClick(object sender, EventArgs e)
		{
			EndTracking(true);
		}

		private void MapWnd_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				EndTracking(false);
			else if (e.KeyCode == Keys.Enter)
				EndTracking(true);
		}

		/// <summary>Dibuja la goma elástica del trazado en curso.</summary>
		internal void Paint(System.Drawing.Graphics g)
		{
			if (!m_bTracking || m_oPoints.Count == 0)
				return;
			Point[] pWnd = new Point[m_oPoints.Count + 1];
			for (int i = 0; i < m_oPoints.Count; i++)
				pWnd[i] = m_oMapWnd.ToWndPoint((tPoint3D)m_oPoints[i]);
			pWnd[m_oPoints.Count] = m_oMousePos;
			using (Pen oPen = new Pen(Color.Red))
				g.DrawLines(oPen, pWnd);
		}

		#endregion
	}
}
