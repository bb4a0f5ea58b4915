using System;
using System.Drawing;
using System.Drawing.Printing;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Documento de impresión de una plantilla. Cada cTemplateItems tiene uno; guarda el estado
	/// de la pasada en curso (diseño, impresión, escalas, margen) que leen los elementos al
	/// dibujarse, y pasa las coordenadas de plantilla (mm sobre un A4 de 210 x 297) a la página.
	/// </summary>
	public class cPrintDocument : PrintDocument
	{
		#region Miembros
		internal cTemplateItems			m_oTemplateItems;
		internal string					m_sTemplateFile		= string.Empty;
		internal bool					m_bPrinting;
		internal bool					m_bDesignMode;
		internal IPrinterGraphics			m_oGraphics;
		/// <summary>
		/// Unidades de página por mm para los bordes fijos (tamaño real en el papel).
		/// </summary>
		internal SizeF					m_oFixedScale		= new SizeF(1f, 1f);
		/// <summary>
		/// Unidades de página por mm para los bordes no fijos (proporcional al papel).
		/// </summary>
		internal SizeF					m_oPaperScale		= new SizeF(1f, 1f);
		/// <summary>
		/// Desplazamiento en mm de la previsualización por la zona no imprimible.
		/// </summary>
		internal Point					m_oLowerMargin		= Point.Empty;
		private bool					m_bEnableScale;
		private double					m_dSelectedScale;
		private eQualityOutputTypes		m_eQualityOutput	= eQualityOutputTypes.Normal;
		#endregion

		internal cPrintDocument(cTemplateItems oTemplateItems)
		{
			m_oTemplateItems = oTemplateItems;
		}

		#region Propiedades
		/// <summary>
		/// Verdadero mientras se dibuja en el diseñador de plantillas.
		/// </summary>
		public new bool DesignMode
		{
			get { return m_bDesignMode; }
		}

		public bool EnableScale
		{
			get { return m_bEnableScale; }
			set { m_bEnableScale = value; }
		}

		public double SelectedScale
		{
			get { return m_dSelectedScale; }
			set { m_dSelectedScale = value; }
		}

		public eQualityOutputTypes QualityOutput
		{
			get { return m_eQualityOutput; }
			set { m_eQualityOutput = value; }
		}

		public string TemplateFile
		{
			get { return m_sTemplateFile; }
		}
		#endregion

		#region Rectángulos de página
		/// <summary>
		/// Rectángulo del elemento en coordenadas de la página.
		/// </summary>
		public Rectangle GetPageSystemRectangle(ITemplateItem oItem)
		{
			Rectangle rc = oItem.ClientRectangle;
			return GetPageSystemRectangle(oItem, rc.Left, rc.Top, rc.Right, rc.Bottom);
		}

		/// <summary>
		/// Pasa los dos puntos a la página conservando su orden (el ancho o alto pueden salir
		/// negativos), para que una línea mantenga su dirección. Un borde inicial fijo se sitúa
		/// en mm reales desde el origen; un borde final fijo conserva en mm reales la distancia
		/// al inicial. Los bordes no fijos se escalan con el papel.
		/// </summary>
		public Rectangle GetPageSystemRectangle(ITemplateItem oItem, int x1, int y1, int x2, int y2)
		{
			RectangleB oFixed = oItem.FixedRectangle;
			float fx = m_oFixedScale.Width, fy = m_oFixedScale.Height;
			float px = m_oPaperScale.Width, py = m_oPaperScale.Height;
			float left = (x1 + m_oLowerMargin.X) * (oFixed.Left ? fx : px);
			float top = (y1 + m_oLowerMargin.Y) * (oFixed.Top ? fy : py);
			float right = oFixed.Right ? left + (x2 - x1) * fx : (x2 + m_oLowerMargin.X) * px;
			float bottom = oFixed.Bottom ? top + (y2 - y1) * fy : (y2 + m_oLowerMargin.Y) * py;
			return Rectangle.FromLTRB((int)left, (int)top, (int)right, (int)bottom);
		}
		#endregion

		#region Elementos de usuario
		public delegate void ResolveUserItemEventHandler(string sKeyName, string sKeyItem, out IUserItem pUserItem);
		/// <summary>
		/// Lo atiende la aplicación: entrega el objeto que dibuja cada elemento de usuario.
		/// </summary>
		public static event ResolveUserItemEventHandler OnResolveUserItem;

		public static bool HasResolveUserItemEventHandler()
		{
			return OnResolveUserItem != null;
		}

		internal static IUserItem ResolveUserItem(string sKeyName, string sKeyItem)
		{
			IUserItem oUserItem = null;
			if (OnResolveUserItem != null)
			{
				OnResolveUserItem(sKeyName, sKeyItem, out oUserItem);
			}
			return oUserItem;
		}
		#endregion
	}
}
