/*
 * Holds a mutable 3D point or vector of doubles and the geometry that works on it: vector
 * arithmetic, lengths, tolerance comparisons, angles, rotation, midpoints, orientation tests and
 * plane interpolation over triangles. Points move to and from text through a comma-separated form
 * and XML attributes, both written with ClassHelper.EngCultureInfo. Two sentinels are used
 * throughout: the all-zero Empty value and a "dummy" point whose coordinates are double.MinValue.
 * Coordinate-system conversion, element building, sorting and array helpers are handed to
 * SystemConverter, cElement, cElements and cPart. Many methods change the struct in place, so
 * calling them on a copy or a readonly field leaves the original unchanged.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine
{
	[Serializable]
	public struct tPoint3D: IGorgObject
	{
		/// <summary>
		/// Coordinates are public fields, so callers and methods such as Translate, Normalize and
		/// the SRS transforms change them directly on whichever copy of the struct they hold.
		/// </summary>
		public double x;
		public double y;
		public double z;

		/// <summary>
		/// Constructor de dummy
		/// </summary>
		/// <param name="dummy"></param>
		public tPoint3D(bool dummy)
		{
			// The bool argument is never read; any value gives the dummy sentinel, the same state
			// DoDummy sets and IsDummy detects.
			x = y = z = double.MinValue;
		}
		
		/// <summary>
		/// Constructor de copia desde otro punto 3D
		/// </summary>
		/// <param name="pt"></param>
		public tPoint3D(tPoint3D pt)
		{
			x = pt.x;
			y = pt.y;
			z = pt.z;
		}

		/// <summary>
		/// Constructor desde 3 valores de coordenadas
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		/// <param name="dz"></param>
		public tPoint3D(double dx, double dy, double dz)
		{
			x = dx;
			y = dy;
			z = dz;
		}

		/// <summary>
		/// Constructor de copia desde 2 valores de coordenadas
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		public tPoint3D(double dx, double dy)
		{
			x = dx;
			y = dy;
			// The two-value form always puts the point on the z = 0 plane.
			z = 0.0d;
		}
		
		/// <summary>
		/// Constructor de copia desde un valor compuesto
		/// </summary>
		/// <param name="value"></param>
		public tPoint3D(object value)
		{
			// A boxed tPoint3D is copied field by field; a string is parsed; any other type,
			// including null, gives the zero point.
			if (value is tPoint3D)
			{
				tPoint3D pt = (tPoint3D) value;
				x = pt.x;
				y = pt.y;
				z = pt.z;
			}
			else if (value is string) 
			{
				string str = (string) value;
				// Split never returns null, so the null checks always pass; a string with no comma
				// gives one part and lands in the zero branch. For example "1,2" takes the
				// two-part branch with z = 0, and "1,2,3,4" falls through to all zeros.
				// ToParsedString writes exactly three parts, so its output comes back through the
				// first branch.
				string[] pts = str.Split(new char[]{','});
				if (pts != null && pts.GetLength(0) == 3)
				{
					x = ClassHelper.ToDouble(pts[0]);
					y = ClassHelper.ToDouble(pts[1]);
					z = ClassHelper.ToDouble(pts[2]);
				}
				else if (pts != null && pts.GetLength(0) == 2)
				{
					x = ClassHelper.ToDouble(pts[0]);
					y = ClassHelper.ToDouble(pts[1]);
					z = 0.0d;
				}
				else
				{
					x = y = z = 0.0d;
				}
			}
			else
			{
				x = y = z = 0.0d;
			}
		}

		/// <summary>
		/// Uses the default value-type equality, which compares the fields exactly; it does not
		/// call the == operator below nor apply any tolerance.
		/// </summary>
		public override bool Equals(object Object)
		{
			return base.Equals (Object);
		}
   
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Writes one empty element named sPointName with x, y and z attributes formatted in
		/// ClassHelper.EngCultureInfo, so the decimal separator does not depend on the machine's
		/// culture.
		/// </summary>
		public void Serialize(XmlTextWriter oXwriter, string sPointName)
		{
			oXwriter.WriteStartElement(sPointName);
			oXwriter.WriteAttributeString("x", x.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("y", y.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteAttributeString("z", z.ToString(ClassHelper.EngCultureInfo));
			oXwriter.WriteEndElement();
		}
		public void Serialize(XmlTextWriter oXwriter)
		{
			Serialize (oXwriter, "tPoint3D");
		}


		public void Serialize(XmlTextReader oXreader)
		{
			double x = Convert.ToDouble(oXreader.GetAttribute("x"), ClassHelper.EngCultureInfo);
			double y = Convert.ToDouble(oXreader.GetAttribute("y"), ClassHelper.EngCultureInfo);
			double z = Convert.ToDouble(oXreader.GetAttribute("z"), ClassHelper.EngCultureInfo);
			if (!double.IsNaN(x)) this.x = x;
			if (!double.IsNaN(y)) this.y = y;
			if (!double.IsNaN(z)) this.z = z;
		}
		/// <summary>
		/// The "N" format uses the current culture with group separators and two decimals, so this
		/// text is for display and cannot be read back by the string constructor; use
		/// ToParsedString for that.
		/// </summary>
		public override String ToString()
		{
			return string.Format("{0:N} {1:N} {2:N}", x, y, z);
		}
		/// <summary>
		/// Adds oOrgWorld to each coordinate, including z, before formatting the same display text.
		/// </summary>
		public string ToString(tPoint3D oOrgWorld)
		{
			return string.Format("{0:N} {1:N} {2:N}", oOrgWorld.x + x, oOrgWorld.y + y, oOrgWorld.z + z);
		
		}
		/// <summary>
		/// Produces "x,y,z" in the engineering culture, the form the object constructor splits on
		/// commas and parses back.
		/// </summary>
		public string ToParsedString()
		{
			return 
				Convert.ToString(x, ClassHelper.EngCultureInfo) +
				"," +
				Convert.ToString(y, ClassHelper.EngCultureInfo) +
				"," +
				Convert.ToString(z, ClassHelper.EngCultureInfo);
		}
		public string ToParsedString(tPoint3D oOrgWorld)
		{
			return 
				Convert.ToString(oOrgWorld.x + x, ClassHelper.EngCultureInfo) +
				"," +
				Convert.ToString(oOrgWorld.y + y, ClassHelper.EngCultureInfo) +
				"," +
				Convert.ToString(oOrgWorld.z + z, ClassHelper.EngCultureInfo);
		}
		[System.Obsolete("Usar método tPoint3D::DoEmpty()")]
		public void Init()
		{
			x = y = z = 0.0d;
		}

		/// <summary>
		/// Sets the zero point, which IsEmpty reports and which equals the static Empty field.
		/// </summary>
		public void DoEmpty()
		{
			x = y = z = 0.0d;
		}

		public bool IsEmpty()
		{
			return (x == 0 && y == 0 && z == 0); 
		}
		
		public void DoDummy()
		{
			x = y = z = double.MinValue;
		}

		public bool IsDummy()
		{
			// True when any single coordinate holds the sentinel, not only when all three do.
			return (x == double.MinValue || y == double.MinValue || z == double.MinValue); 
		}

		/// <summary>
		/// Normaliza un vector tridimensional.
		/// </summary>
		public void Normalize()
		{
			double len = this.Length();
			// A zero-length vector is divided by 1 and so stays zero instead of becoming NaN.
			// Example: (3,4,0) has length 5, the factor is 0.2, and the result is (0.6,0.8,0).
			if (len == 0) len = 1.0;

			len = 1.0 / len;
			x *= len;
			y *= len;
			z *= len;
			
		}

		public tPoint3D Round(int digits)
		{
			return new tPoint3D(
				Math2.Round(x, digits),
				Math2.Round(y, digits),
				Math2.Round(z, digits));
		}

		public tPoint3D Round (double precision)
		{
			return new tPoint3D(
				Math2.Round (x, precision),
				Math2.Round (y, precision),
				Math2.Round (z, precision));
		}

		/// <summary>
		/// Retorna el vector normalizado de una tridimensional.
		/// </summary>
		public tPoint3D Normalized()
		{
            // Works on a copy so the original vector keeps its length.
            tPoint3D temp = new tPoint3D(x,y,z);
			temp.Normalize();
			return (temp);
		}

		/// <summary>
		/// Retorna el vector negativo de un vector.
		/// </summary>
		public tPoint3D Negative()
		{
			return new tPoint3D(-x, -y, -z);
		}

		public double Length()
		{
			// Euclidean length in 3D; Length2D ignores z.
			return (double) Math.Sqrt(x*x + y*y + z*z);
		}
		
		public static double Length(double vx, double vy, double vz)
		{
			return Math.Sqrt(vx * vx + vy * vy + vz * vz);
		}

		/// <summary>
		/// Distance between two points, taken as the length of p2 - p1.
		/// </summary>
		public static double Length(tPoint3D p1, tPoint3D p2)
		{
			return Length(p2.x - p1.x, p2.y - p1.y, p2.z - p1.z);
		}

		/// <summary>
		/// Squared length skips the square root; it keeps the same ordering as Length, which is why
		/// the nearest and farthest point searches use it.
		/// </summary>
		public double LengthSquared()
		{
			return (x*x + y*y + z*z);
		}
		public static double LengthSquared(double vx, double vy, double vz)
		{
			return (vx*vx + vy*vy + vz*vz);
		}
		public static double LengthSquared(tPoint3D p1, tPoint3D p2)
		{
			return LengthSquared(p2.x - p1.x, p2.y - p1.y, p2.z - p1.z);
		}
		/// <summary>
		/// Obtiene el punto del array de puntos que está más cercano
		/// a UNO dado, según la función Length
		/// </summary>
		/// <param name="pts">Array de puntos</param>
		/// <param name="pt">Punto constante</param>
		/// <returns></returns>
		public static tPoint3D GetMinLengthPoint(tPoint3D[] pts, tPoint3D pt)
		{
			// An empty array leaves pt0 as Empty, so the caller cannot tell that result apart from
			// a real origin point. The strict < keeps the first of several equally near points.
			tPoint3D pt0 = tPoint3D.Empty;
			double minLen = double.MaxValue;
			double len;

			foreach(tPoint3D ptE in pts)
				if ((len = tPoint3D.LengthSquared(ptE, pt)) < minLen)
				{
					minLen = len;
					pt0 = ptE;
				}

			return pt0;
		}
		public static tPoint3D GetMaxLengthPoint(tPoint3D[] pts, tPoint3D pt)
		{
			tPoint3D pt0 = tPoint3D.Empty;
			// Starting from double.MinValue means the first point always wins the first
			// comparison; ties keep the earliest point.
			double maxLen = double.MinValue;
			double len;

			foreach(tPoint3D ptE in pts)
				if ((len = tPoint3D.LengthSquared(ptE, pt)) > maxLen)
				{
					maxLen = len;
					pt0 = ptE;
				}

			return pt0;
		}

		public tPoint3D ToLength(double dLength)
		{
			// Normalizes a copy and scales it, so (0,3,4) with dLength 10 gives (0,6,8). A zero
			// vector stays zero whatever the length asked for.
			tPoint3D res = new tPoint3D(this);
			res.Normalize();
			res.x *= dLength;
			res.y *= dLength;
			res.z *= dLength;
			return res;
		}

		public double Length2D()
		{
			return (double) Math.Sqrt(x*x + y*y);
		}
		
		public static double Length2D(double vx, double vy)
		{
			return Math.Sqrt(vx * vx + vy * vy);
		}

		public static double Length2D(tPoint3D p1, tPoint3D p2)
		{
			return Length2D(p2.x - p1.x, p2.y - p1.y);
		}

		public double LengthSquared2D()
		{
			return (x*x + y*y);
		}
		public static double LengthSquared2D(double vx, double vy)
		{
			return (vx*vx + vy*vy);
		}
		public static double LengthSquared2D(tPoint3D p1, tPoint3D p2)
		{
			return LengthSquared2D(p2.x - p1.x, p2.y - p1.y);
		}

		/// <summary>
		/// Operadores de suma .
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static tPoint3D operator + (tPoint3D p1, tPoint3D p2)
		{
			return new tPoint3D(p1.x + p2.x, p1.y + p2.y, p1.z + p2.z);
		}

		/// <summary>
		/// Operadores de resta .
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static tPoint3D operator - (tPoint3D p1, tPoint3D p2)
		{
			return new tPoint3D(p1.x - p2.x, p1.y - p2.y, p1.z - p2.z);
		}
		
		/// <summary>
		/// Operadores de multiplicación .
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static tPoint3D operator * (tPoint3D p1, tPoint3D p2)
		{
			// Component-wise product, not the dot product; the dot product is operator %.
			return new tPoint3D(p1.x * p2.x, p1.y * p2.y, p1.z * p2.z);
		}
		/// <summary>
		/// Operadores de multiplicación .
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="dval"></param>
		/// <returns></returns>
		public static tPoint3D operator * (tPoint3D p1, double dval)
		{
			return new tPoint3D(p1.x * dval, p1.y * dval, p1.z * dval);
		}

		/// <summary>
		/// Producto escalar.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static double operator % (tPoint3D p1, tPoint3D p2)
		{
			// In C# % has the same precedence as *, so it binds tighter than + in mixed
			// expressions.
			return p1.DotProduct(p2);
		}
		public double DotProduct(tPoint3D v)
		{
			return (x * v.x + y * v.y + z * v.z);
		}

		/// <summary>
		/// Producto vectorial.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static tPoint3D operator ^ (tPoint3D p1, tPoint3D p2)
		{
			// In C# ^ binds more loosely than +, - and ==, so a cross product inside a larger
			// expression needs its own parentheses, as in Rotate.
			return p1.CrossProduct(p2);
		}
		public tPoint3D CrossProduct(tPoint3D v)
		{
			// Standard cross product this × v: (y·vz − z·vy, z·vx − x·vz, x·vy − y·vx).
			return new tPoint3D(y*v.z - v.y*z,
				z*v.x - v.z*x,
				x*v.y - v.x*y);
		}

  		/// <summary>
		/// Comparación.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static bool operator == (tPoint3D p1, tPoint3D p2)
		{
			// Exact component comparison with no tolerance; use CmpDp3dTol or Equals3D when values
			// come from calculations.
			return (p1.x == p2.x && p1.y == p2.y && p1.z == p2.z);
		}
		public static bool operator != (tPoint3D p1, tPoint3D p2)
		{
			return !(p1 == p2);
		}

		/// <summary>
		/// A public static field that is not readonly: changing it changes the tolerance of every
		/// CmpDp*Tol call and the threshold in CalculateAxisRotations.
		/// </summary>
		public static double CNS_MIN_TOLERANCE = 1e-3;
		/// <summary>
		/// Comparación con tolerancia de Martillo.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public bool CmpDp2dTol(tPoint3D p2)
		{
			return CmpDp2dTol(this, p2);
		}
		public static bool CmpDp2dTol(tPoint3D p1, tPoint3D p2)
		{
			// With the default 1e-3 the accepted gap is 1.1e-3 per axis, inclusive. Only x and y
			// are compared, so points at different heights count as equal.
			double dMinTol = CNS_MIN_TOLERANCE + 1e-4;
			return (Math.Abs(p1.x - p2.x) <= dMinTol &&
				Math.Abs(p1.y - p2.y) <= dMinTol);
		}
		
		/// <summary>
		/// Comparación con tolerancia de Martillo.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public bool CmpDp3dTol(tPoint3D p2)
		{
			return CmpDp3dTol(this, p2);
		}
		public static bool CmpDp3dTol(tPoint3D p1, tPoint3D p2)
		{
			// Same per-axis test as the 2D version with z added; every axis must be within 1.1e-3
			// by default.
			double dMinTol = CNS_MIN_TOLERANCE + 1e-4;
			return (Math.Abs(p1.x - p2.x) <= dMinTol &&
				Math.Abs(p1.y - p2.y) <= dMinTol &&
				Math.Abs(p1.z - p2.z) <= dMinTol);
		}

		/// <summary>
		/// Comparación con tolerancia de Martillo proyectando todos los puntos a z = 0.
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="pts"></param>
		/// <returns></returns>
		public bool CmpDp2dTol(tPoint3D[] pts)
		{
			return CmpDp2dTol(this, pts);
		}

		/// <summary>
		/// True as soon as any array point matches pt in x and y; an empty array gives false.
		/// </summary>
		public static bool CmpDp2dTol(tPoint3D pt, tPoint3D[] pts)
		{
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++)
			{
				if (CmpDp2dTol(pt, pts[ii])) return true;
			}

			return false;
		}

        public bool CmpDp3dTol(tPoint3D[] pts)
		{
			return CmpDp3dTol(this, pts);
		}

		/// <summary>
		/// Same scan as the 2D overload but every match must also agree in z.
		/// </summary>
		public static bool CmpDp3dTol(tPoint3D pt, tPoint3D[] pts)
		{
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++)
			{
				if (CmpDp3dTol(pt, pts[ii])) return true;
			}

			return false;
		}

        internal static bool Equals3D(tPoint3D pt1, tPoint3D pt2, double tolerance)
        {
            // Unlike CmpDp3dTol this takes the caller's tolerance and uses a strict <, so a gap
            // exactly equal to the tolerance does not match.
            return Math.Abs(pt1.x - pt2.x) < tolerance && Math.Abs(pt1.y - pt2.y) < tolerance && Math.Abs(pt1.z - pt2.z) < tolerance;
        }

        internal static bool Equals2D(tPoint3D pt1, tPoint3D pt2, double tolerance)
        {
            return Math.Abs(pt1.x - pt2.x) < tolerance && Math.Abs(pt1.y - pt2.y) < tolerance;
        }
    	/// <summary>
		/// Convierte a 2D.
		/// </summary>
		/// <returns></returns>
		public tPoint3D To2D()
		{
			return new tPoint3D (x, y, 0.0d);
		}

		/// <summary>
		/// Convierte a tipo Point para GDIS.
		/// </summary>
		/// <returns></returns>
		public System.Drawing.PointF ToGdiPoint()
		{
			// Drops z and narrows each coordinate to float, losing precision on large or finely
			// spaced values.
			return new System.Drawing.PointF((float) Convert.ToSingle(x), (float) Convert.ToSingle(y));
		}

		/// <summary>
		/// Convierte a cElement.
		/// </summary>
		/// <returns></returns>
		public cElement ToElement()
		{
			// Wraps the point as a one-point geometry element so it can use element-level
			// operations such as CheckSpatial and SortByDistance.
			cElement elemento = new cElement();
			elemento.Type = eGeometryTypes.Point;

			elemento.Geometry.NumPoints = 1;
			elemento.Geometry.pPoints = new tPoint3D[]{this};

			return elemento;
		}
		public tPoint3D Clone()
		{
			return new tPoint3D(this);
		}
		/// <summary>
		/// Because the elements are structs, CopyTo duplicates every point; a null or empty source
		/// returns null rather than an empty array.
		/// </summary>
		public static tPoint3D[] Clone(tPoint3D[] pSrcPoints)
		{
			if (pSrcPoints != null && pSrcPoints.GetLength(0) > 0)
			{
				tPoint3D[] pNewPoints = new tPoint3D[pSrcPoints.GetLength(0)];
				pSrcPoints.CopyTo(pNewPoints, 0);

				return pNewPoints;
			}

			return null;
		}

		public static tPoint3D ToSphericSystem (double x, double y)
		{
			return SystemConverter.ToSphericSystem (x, y);
		}
		public tPoint3D ToSphericSystem ()
		{
			return SystemConverter.ToSphericSystem (x, y);
		}

		public static tPoint3D ToPlaneSystem (double x, double y, double z)
		{
			return SystemConverter.ToPlaneSystem (x, y, z);
		}
		public tPoint3D ToPlaneSystem ()
		{
			return SystemConverter.ToPlaneSystem(x, y, z);
		}

		public static tPoint3D ToPolarSystem (double x, double y, double z)
		{
			return SystemConverter.ToPolarSystem (x, y, z);
		}
		public tPoint3D ToPolarSystem ()
		{
			return SystemConverter.ToPolarSystem (x, y, z);
		}

		public bool CheckSpatial (eSearchingModes eSearchingMode, cElement oTstElement)
		{
			// A dummy point or a Null-typed test element never matches, and neither does a test
			// element with no points; otherwise the test is handed to the element form of this
			// point.
			if (IsDummy () || oTstElement.Type == eGeometryTypes.Null) 
				return false;
			if (oTstElement.Geometry.NumPoints <= 0)
				return false;

			cElement oElement = this.ToElement ();
			return oElement.CheckSpatial (eSearchingMode, oTstElement);
		}

		public void Translate (double dx, double dy, double dz)
		{
			x += dx;
			y += dy;
			z += dz;
		}

		/// <summary>
		/// Moves in the plane only; z is kept.
		/// </summary>
		public void Translate (double dx, double dy)
		{
			x += dx;
			y += dy;
		}

		public void Translate (tPoint3D oOffset)
		{
			x += oOffset.x;
			y += oOffset.y;
			z += oOffset.z;
		}

		/// <summary>
		/// Evaluates the rotation formula in the trailing comment using the *, % and ^ operators.
		/// The formula keeps the vector's length only when n is a unit vector; any exception
		/// returns the point unrotated.
		/// </summary>
		public tPoint3D Rotate(double angle, tPoint3D n)
		{
			double sinA = Math.Sin(angle);
			double cosA = Math.Cos(angle);
	
			try 
			{
				return (new tPoint3D(this*cosA + n*((this%n)*(1-cosA)) + (this^n)*sinA));
				// x Prime = P cos A + n ( P · n ) (1 - cos A ) + ( P x n ) sin A

			} 
			catch (Exception) 
			{
				return this;
			}
		}

		public void Rotate(double angle, tPoint3D center, tPoint3D normal)
		{
			// Moves the point so center is the origin, rotates that offset about normal, then adds
			// center back and assigns the result to this.
			tPoint3D dir = this - center;
			this = center + dir.Rotate(angle, normal);
		}

		/// <summary>
		/// Returns the height at pt's x,y on the plane through the triangle p1,p2,p3, or -9999.0
		/// when pt lies outside the triangle in the XY plane or the triangle has no area. A pt
		/// within the 2D tolerance of a vertex returns that vertex's z directly.
		/// </summary>
		public static double GetZproject(tPoint3D p1, tPoint3D p2, tPoint3D p3, tPoint3D pt)
		{
			// Ver si está dentro del triángulo
			if (CmpDp2dTol (p1, pt))
				return p1.z;
			if (CmpDp2dTol (p2, pt))
				return p2.z;
			if (CmpDp2dTol (p3, pt))
				return p3.z;

			double x1 = p1.x, y1 = p1.y;
			double x2 = p2.x, y2 = p2.y;
			double x3 = p3.x, y3 = p3.y;

			double x = pt.x, y = pt.y;
			// Each sign says on which side of an edge pt lies; mixed signs mean pt is outside. A
			// zero (pt on an edge line) never gives a negative product, so edge points count as
			// inside.
			int i1 = Math2.Sgn((x2 - x1) * (y1 - y) - (y2 - y1) * (x1 - x));
			int i2 = Math2.Sgn((x3 - x2) * (y2 - y) - (y3 - y2) * (x2 - x));
			int i3 = Math2.Sgn((x1 - x3) * (y3 - y) - (y1 - y3) * (x3 - x));
			bool hasNeg = (i1 * i2 < 0) || (i1 * i3 < 0) || (i2 * i3 < 0);

			if (hasNeg) return -9999.0;
			

			double z1 = p1.z;
			double z2 = p2.z;
			double z3 = p3.z;
			// Superficie del triángulo
			double sur = x1 * (y2 * 1.0 - y3 * 1.0) - y1 * (x2 * 1.0 - x3 * 1.0) + 1.0 * (x2 * y3 - x3 * y2);
			// sur is twice the signed triangle area; zero means the three vertices are collinear
			// in XY and no plane can be solved.
			if (Math2.Sgn(sur) == 0) return -9999.0;
		    
			// z = (Ax + By + C)
			double A = 1.0 * (y2 * z3 - y3 * z2) - y1 * (1.0 * z3 - 1.0 * z2) + z1 * (1.0 * y3 - 1.0 * y2);
			double B = x1 * (1.0 * z3 - 1.0 * z2) - 1.0 * (x2 * z3 - x3 * z2) + z1 * (x2*1.0 - x3*1.0);
			double C = x1 * (y2 * z3 - y3 * z2) - y1 * (x2 * z3 - x3 * z2) + z1 * (x2 * y3 - x3 * y2);

			// Example: vertices (0,0,0), (1,0,0),
			// (0,1,1) and pt (0.25,0.25) give sur=1, A=0, B=-1, C=0, so the result is
			// 0.25.
			return ((C - A * x - B * y)/ sur);
		}

		/// <summary>
		/// Folds an angle into [0, 2π). Example: -π/2 becomes 3π/2 and 5π becomes π; NaN returns 0,
		/// and exactly 2π stays 2π because only larger magnitudes are reduced.
		/// </summary>
		public static double GetNormalizedAngle(double dAngle)
		{
			if (double.IsNaN(dAngle) || dAngle == 0.0) return 0.0;

			double dAlpha = 2 * Math.PI;
			if (Math.Abs(dAngle) > dAlpha) dAngle = dAngle % dAlpha;
			if (dAngle < 0) dAngle += dAlpha;

			return dAngle;
		}

		/// <summary>
		/// Largest of the three coordinates of this point, not of a point set.
		/// </summary>
		public double GetMaxCoord()
		{
			double dMax = (x > y? x: y);
			if (z > dMax) dMax = z;
			return dMax;
		}
		public double GetMinCoord()
		{
			double dMin = (x < y? x: y);
			if (z < dMin) dMin = z;
			return dMin;
		}
		/// <summary>
		/// Returns the index of the first point in the range that matches pt within the 3D
		/// tolerance, or -1. A null array gives -1, but a range running past the end of the array
		/// raises an index exception.
		/// </summary>
		public static int IndexOf(tPoint3D pt, tPoint3D[] pts, int iStartIndex, int iNumPoints)
		{
			int iID = -1;

			if (pts != null)
			{
				for (int cC = 0; cC < iNumPoints; cC++)
				{
					if (CmpDp3dTol(pts[iStartIndex + cC], pt))
					{
						iID = iStartIndex + cC;
						break;
					}
				}
			}

			return iID;
		}

		public static int IndexOf(tPoint3D pt, tPoint3D[] pts)
		{
			// Null-safe: a null array gives a count of 0 and so -1.
			return IndexOf(pt, pts, 0, (pts != null? pts.GetLength(0): 0));
		}
		
		public static double GetMaxCoordX(tPoint3D[] pts)
		{
			// An empty array returns the double.MinValue seed unchanged; the Min variants below
			// return double.MaxValue likewise.
			double dMax = double.MinValue;
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++) dMax = Math.Max(dMax, pts[ii].x);
			return dMax;
		}
		public static double GetMaxCoordY(tPoint3D[] pts)
		{
			double dMax = double.MinValue;
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++) dMax = Math.Max(dMax, pts[ii].y);
			return dMax;
		}
		public static double GetMaxCoordZ(tPoint3D[] pts)
		{
			double dMax = double.MinValue;
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++) dMax = Math.Max(dMax, pts[ii].z);
			return dMax;
		}
		public static double GetMinCoordX(tPoint3D[] pts)
		{
			double dMin = double.MaxValue;
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++) dMin = Math.Min(dMin, pts[ii].x);
			return dMin;
		}
		public static double GetMinCoordY(tPoint3D[] pts)
		{
			double dMin = double.MaxValue;
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++) dMin = Math.Min(dMin, pts[ii].y);
			return dMin;
		}
		public static double GetMinCoordZ(tPoint3D[] pts)
		{
			double dMin = double.MaxValue;
			for (int ii = 0, cc = pts.GetLength(0); ii < cc; ii++) dMin = Math.Min(dMin, pts[ii].z);
			return dMin;
		}
		/// <summary>
		/// Calcula el ángulo entre dos segmentos que tienen un punto en común,
		/// calculando su producto escalar. Ángulo basado en v2.
		/// </summary>
		public static double GetAngle(tPoint3D p0, tPoint3D p1, tPoint3D p2, bool bForceAlwaysPositive)
		{
			// Both arms are taken from the shared vertex p0 and normalized, so GetAngle receives
			// unit vectors.
			tPoint3D v1 = (p1 - p0);
			tPoint3D v2 = (p2 - p0);

			v1.Normalize();
			v2.Normalize();

			return (GetAngle(v1, v2, bForceAlwaysPositive));
		}

		/// <summary>
		/// Calcula el ángulo entre dos segmentos que tienen un punto en común,
		/// calculando su producto escalar. Ángulo basado en v2.
		/// </summary>
		public static double GetAngle(tPoint3D v1, tPoint3D v2, bool bForceAlwaysPositive)
		{
			// Near-identical or near-opposite vectors are answered directly; the Acos path expects
			// unit vectors, as supplied by the overload above.
			if (Equals3D(v1, v2, 1e-6)) return 0.0;
			if (Equals3D(v1, v2.Negative(), 1e-6)) return Math.PI;

			double dotProduct = v2.DotProduct(v1);
			double angle = Math.Acos(dotProduct);

			// Positivo v2 - v1 (determinante)
			double det = Math.Atan2(v2.y, v2.x) - Math.Atan2(v1.y, v1.x);

			// Normalizar det [-PI, PI]
			while (det < 0) det += 2 * Math.PI;
			while (det > Math.PI) det -= 2 * Math.PI;

			// Acos returns [0, π], so the sign flips exactly when det is negative, meaning v2 lies
			// clockwise of v1 in XY. Example: v1 = AxisX, v2 = (0,-1,0) gives Acos 0 = π/2, det
			// -π/2, angle -π/2, and 3π/2 when forced positive.
			bool bPositive1 = (angle < 0.0);
			bool bPositive2 = (det < 0.0);
			if (bPositive1 != bPositive2) angle = -angle;
			if (bForceAlwaysPositive)
			{
				if (angle < 0.0) angle += 2 * Math.PI;
			}

			return angle;
		}

		public static double GetAngle(tPoint3D p0, tPoint3D p1, tPoint3D p2)
		{
			return GetAngle(p0, p1, p2, true);
		}

		public static double GetAngle(tPoint3D v1, tPoint3D v2)
		{
			return GetAngle(v1, v2, true);
		}
		
		/// <summary>
		/// Calcula los ángulos de rotación para cada uno de los ejes del sistema
		/// partiendo del punto que falta en el mismo para ser rectángulo.
		/// </summary>
		/// <param name="dRotationPlaneXY"></param>
		/// <param name="dRotationZ"></param>
		public void CalculateAxisRotations(out double dRotationPlaneXY, out double dRotationZ)
		{
			// Expects a unit vector: Asin(z) is the elevation above the XY plane and Atan2(y, x)
			// the heading. For (0,0,1) this gives π/2 and 0; vectors of length 1e-3 or less give
			// both angles 0.
			if (Length() > CNS_MIN_TOLERANCE)
			{
				dRotationPlaneXY = Math.Asin(z);
				dRotationZ = Math.Atan2(y, x);
			}
			else
				dRotationPlaneXY = dRotationZ = 0.0;
		}

		public static tPoint3D GetMiddlePoint2D (tPoint3D p1, tPoint3D p2)
		{
			// Minimum plus half the span is the plain average: (4,2) and (0,6) give (2,4). The
			// result's z is always 0.
			double dMinX = Math.Min(p1.x, p2.x);
			double dMinY = Math.Min(p1.y, p2.y);
			return new tPoint3D(
				dMinX + 0.5*Math.Abs(p2.x - p1.x),
				dMinY + 0.5*Math.Abs(p2.y - p1.y),
				0.0d);
		}

		public static tPoint3D GetMiddlePoint(tPoint3D p1, tPoint3D p2)
		{
			double dMinX = Math.Min(p1.x, p2.x);
			double dMinY = Math.Min(p1.y, p2.y);
			double dMinZ = Math.Min(p1.z, p2.z);

			return new tPoint3D(
				dMinX + 0.5*Math.Abs(p2.x - p1.x),
				dMinY + 0.5*Math.Abs(p2.y - p1.y),
				dMinZ + 0.5*Math.Abs(p2.z - p1.z));
		}

		/// <summary>
		/// Finds the point halfway along the polyline by arc length and reports the segment holding
		/// it. Example: (0,0,0),(2,0,0),(2,2,0) has length 4, half is 2, the first segment reaches
		/// it, and the result is (2,0,0) with edges (0,0,0) and (2,0,0). A count of 0 returns Empty
		/// for the point and both edges.
		/// </summary>
		public static tPoint3D GetMiddlePoint (tPoint3D[] pts, int iStartIndex, int iNumPoints, out tPoint3D pStartEdge, out tPoint3D pEndEdge)
		{
			double dMid;
			double dist;
			int cC = 0;

			if (iNumPoints == 1)
				return pStartEdge = pEndEdge = pts[iStartIndex];
			if (iNumPoints == 2)
				return GetMiddlePoint(
					pStartEdge = pts[iStartIndex],
					pEndEdge = pts[iStartIndex+1]);

			dMid = 0.0d;
			dist = 0.0d;
			tPoint3D ptRes = pStartEdge = pEndEdge = tPoint3D.Empty;

			for (cC = 0; cC < iNumPoints - 1; cC ++)
				dMid += tPoint3D.Length(pts[iStartIndex+cC], pts[iStartIndex+cC+1]);
			dMid *= 0.5;

			for (cC = 0; cC < iNumPoints - 1; cC ++)
			{
				dist += tPoint3D.Length(pts[iStartIndex+cC], pts[iStartIndex+cC+1]);
				if (dist >= dMid)
				{
					ptRes = pts[iStartIndex+cC];
					tPoint3D dir = pts[iStartIndex+cC+1] - ptRes;
					// dist - dMid is how far the running total overshoots the half; subtracting
					// that from the segment length gives the distance to walk from the segment's
					// start.
					dist = (dir).Length() - (dist - dMid);
					dir.Normalize();
					ptRes.x += dist * dir.x;
					ptRes.y += dist * dir.y;
					ptRes.z += dist * dir.z;
					pStartEdge = pts[iStartIndex+cC];
					pEndEdge = pts[iStartIndex+cC+1];
					break;
				}
			}

			return ptRes;
		}

		public static tPoint3D GetMiddlePoint(tPoint3D[] pts, out tPoint3D pStartEdge, out tPoint3D pEndEdge)
		{
			return GetMiddlePoint(pts, 0, pts.GetLength(0), out pStartEdge, out pEndEdge);
		}

		public static tPoint3D GetMiddlePoint(tPoint3D[] pts, int iStartIndex, int iNumPoints)
		{
			tPoint3D pStartEdge, pEndEdge;
			return GetMiddlePoint(pts, iStartIndex, iNumPoints, out pStartEdge, out pEndEdge);
		}

		public static tPoint3D GetMiddlePoint(tPoint3D[] pts)
		{
			tPoint3D pStartEdge, pEndEdge;
			return GetMiddlePoint(pts, 0, pts.GetLength(0), out pStartEdge, out pEndEdge);
		}

		/// <summary>
		/// Comprueba si un poligono tiene orden "counter clockwise" o "clockwise".
		/// </summary>
		public static bool IsCCW(tPoint3D p0, tPoint3D p1, tPoint3D p2)
		{
			// Shoelace sum: twice the signed area of the triangle in XY. Positive means
			// counter-clockwise with y pointing up; collinear points give 0 and so false. Example:
			// (0,0),(1,0),(0,1) sum to 1.
			double dInt = 0.0;

			//Summation over edges
			dInt += (p0.x * p1.y - p0.y * p1.x);
			dInt += (p1.x * p2.y - p1.y * p2.x);
			dInt += (p2.x * p0.y - p2.y * p0.x);

			return (dInt > 0.0);
		}

		/// <summary>
		/// Comprueba si un poligono tiene orden "counter clockwise" o "clockwise".
		/// </summary>
		public static bool IsCCW3D(tPoint3D p0, tPoint3D p1, tPoint3D p2)
		{
			tPoint3D v0 = p1 - p0;
			tPoint3D v1 = p2 - p0;

			// Calcular producto cruz
			tPoint3D normal = (v1 ^ v0).Normalized();
			
			const double dMinAlpha = 1e-2;
			double dAlpha = GetAngle(normal, AxisZ, false);
			// When the normal is within 0.01 rad of perpendicular to Z the triangle stands almost
			// vertical and its XY projection nearly collapses; the points are then transformed by
			// a matrix built from dAlpha and an axis perpendicular to both the normal and Z before
			// the XY test.
			if (Math.Abs(dAlpha - (0.5 * Math.PI)) <= dMinAlpha)
			{
				// Pasar al plano
				tPoint3D rotAxis = (normal ^ AxisZ).Normalized();
				cMatrix44 mtx = new cMatrix44();
				mtx.Rotate(dAlpha, rotAxis);

				p0 = mtx.Transform(p0);
				p1 = mtx.Transform(p1);
				p2 = mtx.Transform(p2);
			}

			double dInt = 0.0;

			//Summation over edges
			dInt += (p0.x * p1.y - p0.y * p1.x);
			dInt += (p1.x * p2.y - p1.y * p2.x);
			dInt += (p2.x * p0.y - p2.y * p0.x);

			return (dInt > 0.0);
		}

		public static tPoint3D[] SortByDistance (tPoint3D[] pts, bool bMinorToMajor, tPoint3D pt)
		{
			// A null or single-point array is returned as the same instance, not a copy.
			if (pts == null || pts.GetLength(0) <= 1)
				return pts;

			// Convertir a elementos
			int iNumPoints = pts.GetLength(0);
			// Each point becomes a one-point element so the ordering can be done by
			// cElements.SortByDistance; the first point of each sorted element is read back into
			// the result.
			cElements oElements = new cElements (iNumPoints);
			foreach (tPoint3D pointItem in pts)
				oElements.Add (pointItem.ToElement ());

			// Ordenar usando los elementos
			ArrayList oSortedPoints = new ArrayList (iNumPoints);
			foreach (cElement element in oElements.SortByDistance (bMinorToMajor, pt))
				oSortedPoints.Add (element.m_oGeometry.pPoints [0]);

			// Montar el array de salida
			return (tPoint3D[]) oSortedPoints.ToArray (typeof (tPoint3D));
		}

		public static tPoint3D[] ConcatPoints(tPoint3D[] pts1, tPoint3D[] pts2)
		{
			return cPart.ConcatPoints (pts1, pts2);
		}

		public static void SwapPoints(tPoint3D[] pPoints, int iStartIndex, int iNumPoints)
		{
			cPart.SwapPoints (pPoints, iStartIndex, iNumPoints);
		}

		public static void SwapPoints(ref tPoint3D pt1, ref tPoint3D pt2)
		{
			cPart.SwapPoints (ref pt1, ref pt2);
		}

		public static tPoint3D[] RemoveDuplicates (tPoint3D[] pPoints, int iStartIndex, int iNumPoints, out bool bRemoved)
		{
			return cPart.RemoveDuplicates (pPoints, iStartIndex, iNumPoints, out bRemoved);
		}
		public static tPoint3D[] RemoveDuplicates (tPoint3D[] pPoints, out bool bRemoved)
		{
			return cPart.RemoveDuplicates (pPoints, out bRemoved);
		}

		public delegate object ApplyFunctionEventHandler (string sFunctionName, object[] pParams);
		public delegate IGorgObject ApplyTransformEventHandler(IGorgObject oObject);

		/// <summary>
		/// Converts this point between the two systems and then subtracts the world origin from x
		/// and y only; z keeps its converted value.
		/// </summary>
		public void ApplyGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
			// 1.- Aplicar transformación de SRS
			SystemConverter.TransformSRS(eInputSRS, eOutputSRS, ref x, ref y, ref z);

			// 2.- Aplicar cambio de origen
			x -= oOrgWorld.x;
			y -= oOrgWorld.y;
		}
		/// <summary>
		/// Undoes ApplyGorgTransform in reverse order: the origin is added back first, then the
		/// conversion runs with the two systems swapped.
		/// </summary>
		public void ResetGorgTransform(int eInputSRS, int eOutputSRS, tPoint3D oOrgWorld)
		{
			// 1.- Aplicar cambio de origen
			x += oOrgWorld.x;
			y += oOrgWorld.y;

			// 2.- Aplicar transformación de SRS
			SystemConverter.TransformSRS(eOutputSRS, eInputSRS, ref x, ref y, ref z);
		}

		public bool Is3D()
		{
			// Any nonzero z counts as 3D, including tiny values left by arithmetic.
			return (this.z != 0.0);
		}

		public tPoint3D TransformSRS(int eInputSRS, int eOutputSRS)
		{
			return TransformSRS(eInputSRS, eOutputSRS, this);
		}

		public static System.Collections.Hashtable AvailableSystemSRSs(bool bFillUnknownSRS)
		{
			return SystemConverter.AvailableSystemsAsHashtable(bFillUnknownSRS);
		}

		public static tPoint3D TransformSRS(int eInputSRS, int eOutputSRS, tPoint3D pt)
		{
			// Works on local copies and returns a new point, so unlike ApplyGorgTransform the
			// input is left as it was.
			double x = pt.x;
			double y = pt.y;
			double z = pt.z;
			SystemConverter.TransformSRS(eInputSRS, eOutputSRS, ref x, ref y, ref z);
			return new tPoint3D(x, y, z);
		}

		/// <summary>
		/// Readonly struct fields: calling a mutating method such as Normalize or Translate on them
		/// acts on a temporary copy and leaves the stored value unchanged.
		/// </summary>
		public static readonly tPoint3D Empty = new tPoint3D(0.0, 0.0, 0.0);
		public static readonly tPoint3D AxisX = new tPoint3D(1.0, 0.0, 0.0);
		public static readonly tPoint3D AxisY = new tPoint3D(0.0, 1.0, 0.0);
		public static readonly tPoint3D AxisZ = new tPoint3D(0.0, 0.0, 1.0);
	}
}
