using System;
using System.Drawing;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Tools
{
	/// <summary>
	/// Herramienta de inserción de textos en la planta actual. Atributos: size (altura del texto),
	/// color y images (true: cada opción lleva una imagen con su texto).
	/// </summary>
	public abstract class cTextTool : cToolBase
	{
		double m_dSize = 1;
		protected bool m_bMakeOptionsImage;
		protected Color m_oTextColor = Color.Black;

		public double Size
		{
			get { return m_dSize; }
			set { m_dSize = value; }
		}

		public override void LoadFromXML(XPathNavigator oNavigator)
		{
			string sSize = oNavigator.GetAttribute("size", "");
			if (sSize != "")
				m_dSize = LORVETEC.Utils.TextUtils.ConvertToDouble(sSize);
			string sColor = oNavigator.GetAttribute("color", "");
			if (sColor != "")
				m_oTextColor = Color.FromName(sColor);
			m_bMakeOptionsImage = oNavigator.GetAttribute("images", "") == "true";

			base.LoadFromXML(oNavigator);
		}

		/// <summary>
		/// Imagen de 16x16 con el texto dado, para el botón de una opción.
		/// </summary>
		protected Image GetTextImage(string sText, Color oColor)
		{
			Bitmap oBitmap = new Bitmap(16, 16);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
			using (Font oFont = new Font(FontFamily.GenericSansSerif, 6f))
			using (Brush oBrush = new SolidBrush(oColor))
			{
				StringFormat oFormat = new StringFormat();
				oFormat.Alignment = StringAlignment.Center;
				oFormat.LineAlignment = StringAlignment.Center;
				g.DrawString(sText, oFont, oBrush, new RectangleF(0, 0, 16, 16), oFormat);
			}
			return oBitmap;
		}

		/// <summary>
		/// El usuario sitúa el texto en el mapa; se guarda con el feature de la herramienta en la
		/// planta actual, a través del editor si lo hay.
		/// </summary>
		protected void InsertText(cMapWndCtrl window, string textString, double height, double rotation, eAlignmentTypes alignment, iFloorController floor)
		{
			int nFeature = floor.GetFloorFeature(Feature, floor.CurrentFloor);
			cGisFile oGisFile = floor.GetSketchGisFile(nFeature);
			cElement oText = window.DrawingEngine.TrackText(false, textString, height, rotation, alignment);
			if (oText == null || oGisFile == null)
				return;

			oText.idFeature = nFeature;
			if (window.EditorProvider != null)
			{
				window.EditorProvider.DoAppendElement(oGisFile, oText, Description + " " + textString);
				window.DoSelectNull();
			}
			else
			{
				oText = oGisFile.AppendElement(oText, true);
				window.DoModifyElements(oText, oGisFile, eGeometryStates.Added);
			}

			window.Refresh();
		}
	}
}
