using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace General
{
	/// <summary>
	/// Error de la paleta de color del DTM (intervalos no válidos, fichero que no se puede leer o escribir).
	/// </summary>
	[Serializable]
	public class PaletaColorDTMException : ApplicationException
	{
		public PaletaColorDTMException(string mensaje) : base(mensaje) {}
		public PaletaColorDTMException(string mensaje, Exception inner) : base(mensaje, inner) {}
		protected PaletaColorDTMException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}

	/// <summary>
	/// Paleta de color del DTM: intervalos de alturas [min, max] con un degradado de color
	/// entre ColorMin y ColorMax, más un valor máximo con su color. Se guarda en disco con
	/// BinaryFormatter (.pcl) y viaja así al servidor DTM.
	/// </summary>
	[Serializable]
	public class PaletaColor
	{
		[Serializable]
		private class Intervalo
		{
			public double Min, Max;
			public Color ColorMin, ColorMax;
		}

		private double mMax, mPrincipio, mFin;
		private Color mColorMax, mColorPrincipio, mColorFin;
		private ArrayList mIntervalos = new ArrayList();	// ordenados por Min
		private int[] mCustomColors = new int[0];

		public PaletaColor() : this(0.0, 0.0, 0.0, Color.FromArgb(255,255,255), Color.FromArgb(255,255,255), Color.FromArgb(255,255,255))
		{
		}

		public PaletaColor(double max, double principio, double fin, Color colorMax, Color colorPrincipio, Color colorFin)
		{
			mMax = max; mPrincipio = principio; mFin = fin;
			mColorMax = colorMax; mColorPrincipio = colorPrincipio; mColorFin = colorFin;
		}

		public double Max				{ get { return mMax; } set { mMax = value; } }
		public double Principio			{ get { return mPrincipio; } set { mPrincipio = value; } }
		public double Fin				{ get { return mFin; } set { mFin = value; } }
		public Color ColorMax			{ get { return mColorMax; } set { mColorMax = value; } }
		public Color ColorPrincipio		{ get { return mColorPrincipio; } set { mColorPrincipio = value; } }
		public Color ColorFin			{ get { return mColorFin; } set { mColorFin = value; } }
		public int[] CustomColors		{ get { return mCustomColors; } set { mCustomColors = (value == null) ? new int[0] : value; } }
		public int NIntervalos			{ get { return mIntervalos.Count; } }

		public double SelectMin(int id)			{ return ((Intervalo)mIntervalos[id]).Min; }
		public double SelectMax(int id)			{ return ((Intervalo)mIntervalos[id]).Max; }
		public Color SelectColorMin(int id)		{ return ((Intervalo)mIntervalos[id]).ColorMin; }
		public Color SelectColorMax(int id)		{ return ((Intervalo)mIntervalos[id]).ColorMax; }

		/// <summary>
		/// Añade el intervalo [min, max] en su sitio (por orden de alturas) y devuelve su posición
		/// empezando en 1. Un intervalo vacío o que se solapa con otro no se admite.
		/// </summary>
		public int NuevoIntervalo(double min, double max, Color colorMin, Color colorMax)
		{
			if (min >= max)
				throw new PaletaColorDTMException("El principio del intervalo debe ser menor que el fin.");
			int i = 0;
			for (; i < mIntervalos.Count; i++)
			{
				Intervalo o = (Intervalo)mIntervalos[i];
				if (min < o.Max && max > o.Min)
					throw new PaletaColorDTMException("El intervalo se solapa con el intervalo " + (i + 1) + ".");
				if (max <= o.Min) break;
			}
			Intervalo n = new Intervalo();
			n.Min = min; n.Max = max; n.ColorMin = colorMin; n.ColorMax = colorMax;
			mIntervalos.Insert(i, n);
			return i + 1;
		}

		public void BorrarIntervalo(int id)	{ mIntervalos.RemoveAt(id); }
		public void BorrarTodos()			{ mIntervalos.Clear(); }

		/// <summary>
		/// Color de una altura: el degradado del intervalo que la contiene; a partir del valor
		/// máximo, ColorMax; fuera de todo intervalo, blanco.
		/// </summary>
		public Color ColorDeValor(double valor)
		{
			foreach (Intervalo o in mIntervalos)
				if (valor >= o.Min && valor <= o.Max)
				{
					double t = (valor - o.Min) / (o.Max - o.Min);
					return Color.FromArgb(
						(int)Math.Round(o.ColorMin.R + t * (o.ColorMax.R - o.ColorMin.R)),
						(int)Math.Round(o.ColorMin.G + t * (o.ColorMax.G - o.ColorMin.G)),
						(int)Math.Round(o.ColorMin.B + t * (o.ColorMax.B - o.ColorMin.B)));
				}
			return (valor >= mMax) ? mColorMax : Color.FromArgb(255,255,255);
		}

		/// <summary>
		/// Tabla de n colores que reparte las alturas de 0 al valor máximo.
		/// </summary>
		public Color[] GetArrayColores(int n)
		{
			Color[] colores = new Color[n];
			for (int i = 0; i < n; i++)
				colores[i] = ColorDeValor(n > 1 ? mMax * i / (n - 1) : 0.0);
			return colores;
		}

		/// <summary>
		/// Pinta la escala de colores de 0 al valor máximo (o al fin del último intervalo si es
		/// mayor) a lo ancho de rect; con resaltar, enmarca el intervalo id.
		/// </summary>
		public void DibujaIntervalos(Graphics g, Rectangle rect, bool resaltar, int id)
		{
			double tope = mMax;
			if (mIntervalos.Count > 0)
				tope = Math.Max(tope, ((Intervalo)mIntervalos[mIntervalos.Count - 1]).Max);
			if (tope <= 0 || rect.Width <= 0) return;
			for (int x = 0; x < rect.Width; x++)
				using (Pen p = new Pen(ColorDeValor(tope * x / rect.Width)))
					g.DrawLine(p, rect.Left + x, rect.Top, rect.Left + x, rect.Bottom);
			if (resaltar && id >= 0 && id < mIntervalos.Count)
			{
				Intervalo o = (Intervalo)mIntervalos[id];
				int x0 = rect.Left + (int)(rect.Width * o.Min / tope), x1 = rect.Left + (int)(rect.Width * o.Max / tope);
				g.DrawRectangle(Pens.Black, x0, rect.Top, Math.Max(1, x1 - x0 - 1), rect.Height - 1);
			}
		}

		public void SalvarEnDisco(string fichero)
		{
			try
			{
				using (FileStream fs = new FileStream(fichero, FileMode.Create, FileAccess.Write, FileShare.None))
					new BinaryFormatter().Serialize(fs, this);
			}
			catch (Exception e)
			{
				throw new PaletaColorDTMException(e.Message, e);
			}
		}

		public static PaletaColor CrearDesdeFichero(string fichero)
		{
			try
			{
				using (FileStream fs = new FileStream(fichero, FileMode.Open, FileAccess.Read, FileShare.Read))
					return (PaletaColor)new BinaryFormatter().Deserialize(fs);
			}
			catch (Exception e)
			{
				throw new PaletaColorDTMException(e.Message, e);
			}
		}
	}
}
