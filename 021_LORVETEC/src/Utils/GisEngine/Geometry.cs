using System;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Utils.GisEngine
{
	/// <summary>
	/// Clase con métodos relacionados con geometría
	/// </summary>
	public static class Geometry
	{
		/// <summary>
		/// Calcula el angulo formado entre dos puntos
		/// </summary>
		public static double GetAngle(tPoint3D oPoint1, tPoint3D oPoint2)
		{
			// Returns radians in [0, 2π), measured from +X toward +Y; e.g. (0,0)→(-1,-1) gives
			// π/4+π = 5π/4.
			double dAngle = 0;
			double dDeltaX = oPoint2.x - oPoint1.x;
			double dDeltaY = oPoint2.y - oPoint1.y;
			if (dDeltaX != 0)
			{
				dAngle = Math.Atan(dDeltaY / dDeltaX);

				// Atan only covers -π/2..π/2, so both-negative deltas are moved into the third
				// quadrant here.
				if ((dAngle > 0) && (dDeltaY < 0))
				{
					dAngle = dAngle + Math.PI;
				}
				else if ((dAngle <= 0) && (dDeltaX < 0))
				{
					// Negative X with positive or zero Y is moved into the second quadrant or onto π.
					dAngle = dAngle + Math.PI;
				}

				if (dAngle < 0)
				{
					dAngle = dAngle + 2 * Math.PI;
					dAngle = dAngle % (2 * Math.PI);
				}
			}
			else if (dDeltaY == 0)
			{
				// Coincident points give 0.
				dAngle = 0;
			}
			else
			{
				// Vertical segments always give π/2, even when pointing down (-Y), unlike the 3π/2
				// the general case would imply.
				dAngle = Math.PI / 2;
			}

			return dAngle;
		}

		/// <summary>
		/// Calcula el angulo formado por dos puntos consecutivos
		/// </summary>
		/// <param name="nIndex">Indice del primer punto del segmento a calcular</param>
		public static double GetAngle(cParts oParts, int nIndex)
		{
			double dAngle = 0;
			// Out-of-range indices, including the last point, give 0 rather than throwing.
			if (nIndex >= 0 && nIndex < (oParts.NumPoints - 1))
			{
				dAngle = GetAngle(oParts.pPoints[nIndex], oParts.pPoints[nIndex + 1]);
			}
			return dAngle;
		}

		/// <summary>
		/// Comprueba si un punto está sobre algún segmento de las partes pasadas, con una tolerancia determinada
		/// </summary>
		/// <returns>El indice del segmento que está sobre el punto</returns>
		public static int PointInSegment(cParts oParts, tPoint3D oPoint, double dTolerance)
		{
			// Returns the index of the segment's first point in pElmPoints, or -1 when no segment
			// is within tolerance.
			int nRes = -1; //Mínimo 2 puntos tiene que haber para que puedan estar sobre una parte
			for (int i = 0; i < oParts.GetSafeNumParts(); i++)
			{
				cPart oPart = oParts[i];
				int nIndex = oPart.StartIndex;
				for (int j = 1; j < oPart.NumPoints; j++)
				{ //Para cada segmento hay que comprobar si el punto está dentro
					cLine oLine = new cLine(oPart.pElmPoints[nIndex],
										   oPart.pElmPoints[nIndex + 1]);
					double dDist = oLine.Project(oPoint);
					// A negative result from Project is treated as no hit; the first hit found
					// stops both loops.
					if (dDist >= 0 && dDist <= dTolerance)
					{
						nRes = nIndex;
						break;
					}
					nIndex++;
				}
				if (nRes != -1)
				{
					break;
				}
			}
			return nRes;
		}
	}
}
