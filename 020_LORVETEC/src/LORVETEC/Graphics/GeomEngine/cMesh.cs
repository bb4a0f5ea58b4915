/*
 * Keeps an indexed mesh on top of the base class's point list. Vertices live in pPoints and
 * NumPoints, and m_pIndexes holds groups of three (triangles) or two (segments), or is ignored for
 * points, depending on GeometryType. AddVertex appends vertices and shifts the indices that come
 * with them by the previous vertex count, so each batch indexes only its own vertices. The static
 * builders collect points and run a plan (x,y) Bowyer-Watson Delaunay triangulation through
 * Triangulate and MakeTri. CreateMesh keeps every triangle, while CreateTriangulation keeps only
 * those whose centroid IsInside the source polygon. ToElements turns the mesh back into one
 * element per triangle, segment or vertex.
 */
namespace LORVETEC.Graphics.GeomEngine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Malla de vértices con índices: triángulos (Polygon), segmentos (Line) o nube de puntos (Point).
	/// Los vértices son los puntos de la geometría base (pPoints, NumPoints). Los índices empiezan en 0.
	/// </summary>
	[Serializable]
	public class cMesh : cParts, IDisposable
	{
		#region Clases auxiliares
		/// <summary>
		/// Línea de ruptura: el elemento de origen y su número de vértices.
		/// </summary>
		[Serializable]
		public class _cBreakline
		{
			public int idFeature;
			public int NumElements;
			public _cBreakline(int idFeature, int iNumElements) { this.idFeature = idFeature; this.NumElements = iNumElements; }
		}

		[Serializable]
		public class _cBreaklines : ArrayList
		{
			/// <summary>
			/// CreateMesh sizes this to the triangle index count when any breakline exists; nothing
			/// else in this class writes to it.
			/// </summary>
			public int[] Indexes;
			public _cBreaklines(int iCapacity) : base(iCapacity) { }
			/// <summary>
			/// Linear scan over the list, so CreateMesh can add each line feature id at most once.
			/// </summary>
			public bool ContainsKey(int idFeature)
			{
				foreach (_cBreakline oBreakline in this) if (oBreakline.idFeature == idFeature) return true;
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Static, so every subscriber hears every triangulation. Triangulate raises it once per
		/// inserted unique point with (points done so far, total unique points).
		/// </summary>
		public static event cGpcProgressDlg.PercentDoneEventHandler OnPercentDone;

		public eGeometryTypes GeometryType = eGeometryTypes.Null;
		public _cBreaklines Breaklines = null;
		public cElement Boundary = null;
		/// <summary>
		/// Starts as an empty array rather than null, so NumIndexes, CopyTo and Clone work on a
		/// fresh mesh without null checks.
		/// </summary>
		private int[] m_pIndexes = new int[0];

		#region Constructores
		public cMesh(eGeometryTypes eGeometryType)
		{
			this.GeometryType = eGeometryType;
		}
		/// <summary>
		/// The vertex data goes through the base class clone mode, and the index array is copied.
		/// Breaklines and Boundary are the same objects as in the source mesh, so changing them
		/// affects both meshes.
		/// </summary>
		public cMesh(cMesh oMesh) : base(oMesh, eAssignDataModes.Clone)
		{
			this.GeometryType = oMesh.GeometryType;
			this.Breaklines = oMesh.Breaklines;
			this.Boundary = oMesh.Boundary;
			this.m_pIndexes = (int[])oMesh.m_pIndexes.Clone();
		}
		public cMesh(eGeometryTypes eGeometryType, tPoint3D[] pVertices, int[] pIndexes) : this(eGeometryType)
		{
			this.AddVertex(pVertices, pIndexes);
		}
		public void Dispose()
		{
			// Leaves m_pIndexes empty rather than null, so the index properties still work after
			// disposal.
			this.Init(); this.m_pIndexes = new int[0]; this.Breaklines = null; this.Boundary = null;
		}
		#endregion

		#region Propiedades
		public tPoint3D[] Vertices
		{
			get
			{
				// Returns the internal array itself when it is exactly NumPoints long, so writes
				// into it change the mesh. Otherwise it returns a trimmed copy: with pPoints of
				// length 10 and NumPoints 7, the result is a new 7-element array.
				if (this.pPoints != null && this.pPoints.GetLength(0) == this.NumPoints) return this.pPoints;
				tPoint3D[] pts = new tPoint3D[this.NumPoints];
				if (this.NumPoints > 0) Array.Copy(this.pPoints, pts, this.NumPoints);
				return pts;
			}
		}
		public int[] Indexes { get { return this.m_pIndexes; } }
		public int NumVertices { get { return this.NumPoints; } }
		public int NumIndexes { get { return this.m_pIndexes.GetLength(0); } }
		/// <summary>
		/// Integer division drops any leftover indices: 7 indices on a Polygon mesh give 2
		/// triangles.
		/// </summary>
		public int NumTriangles { get { return (this.GeometryType == eGeometryTypes.Polygon) ? this.NumIndexes / 3 : 0; } }
		public int NumSegments { get { return (this.GeometryType == eGeometryTypes.Line) ? this.NumIndexes / 2 : 0; } }
		#endregion

		#region Métodos
		public void AddVertex(tPoint3D[] pVertices)
		{
			this.AddVertex(pVertices, null);
		}
		/// <summary>
		/// Añade vértices y sus índices (relativos a los vértices añadidos).
		/// </summary>
		public void AddVertex(tPoint3D[] pVertices, int[] pIndexes)
		{
			// The base is read before any vertices are added, so new indices point at the appended
			// block. With 4 vertices already present, pIndexes {0,1,2} are stored as {4,5,6}.
			int iBase = this.NumPoints;
			if (pVertices != null && pVertices.GetLength(0) > 0)
			{
				tPoint3D[] pts = new tPoint3D[iBase + pVertices.GetLength(0)];
				if (iBase > 0) Array.Copy(this.pPoints, pts, iBase);
				pVertices.CopyTo(pts, iBase);
				this.pPoints = pts; this.NumPoints = pts.GetLength(0);
				// Each append replaces the part table with a single part starting at vertex 0.
				this.pIxParts = new int[] { 0 }; this.NumParts = 1;
			}
			// Indices are appended even when pVertices is null or empty, and they are still offset
			// by the vertex count at entry.
			if (pIndexes != null && pIndexes.GetLength(0) > 0)
			{
				int[] ixs = new int[this.m_pIndexes.GetLength(0) + pIndexes.GetLength(0)];
				this.m_pIndexes.CopyTo(ixs, 0);
				for (int i = 0, j = this.m_pIndexes.GetLength(0); i < pIndexes.GetLength(0); i++) ixs[j + i] = pIndexes[i] + iBase;
				this.m_pIndexes = ixs;
			}
		}
		public cExtent GetExtent()
		{
			// With no vertices, the extent comes from the flag constructor instead of a point
			// array.
			return (this.NumPoints > 0) ? new cExtent(this.Vertices) : new cExtent(true, true);
		}
		public bool SaveAs(string sOutputSourceName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
		{
			return new cMeshFile(this).SaveAs(sOutputSourceName, OnResetTransform);
		}
		public bool SaveAs(string sOutputSourceName)
		{
			return this.SaveAs(sOutputSourceName, null);
		}
		/// <summary>
		/// Un elemento por triángulo (polígono cerrado), por segmento o por vértice.
		/// </summary>
		public cElements ToElements()
		{
			tPoint3D[] pts = this.Vertices;
			// Any type other than Polygon or Line uses step 1, giving one Point element per vertex
			// and ignoring the indices.
			int iStep = (this.GeometryType == eGeometryTypes.Polygon) ? 3 : (this.GeometryType == eGeometryTypes.Line) ? 2 : 1;
			// For example, 9 indices on a Line mesh give 4 segments, and the ninth index is
			// unused.
			int iCount = (iStep == 1) ? pts.GetLength(0) : this.NumIndexes / iStep;
			cElements oElements = new cElements(iCount);
			for (int i = 0; i < iCount; i++)
			{
				cElement oElement = new cElement();
				oElement.id = i;
				oElement.Type = (iStep == 1) ? eGeometryTypes.Point : (iStep == 2) ? eGeometryTypes.Line : eGeometryTypes.Polygon;
				if (iStep == 1) oElement.Geometry.Add(pts[i]);
				else
				{
					for (int j = 0; j < iStep; j++) oElement.Geometry.Add(pts[this.m_pIndexes[i * iStep + j]]);
					// The first vertex is repeated to close the ring, so each triangle element
					// holds 4 points.
					if (iStep == 3) oElement.Geometry.Add(pts[this.m_pIndexes[i * iStep]]);
				}
				oElements.Add(oElement);
			}
			return oElements;
		}
		#endregion

		#region Triangulación
		/// <summary>
		/// Teselado de un polígono (con islas): triangulación de Delaunay de sus vértices, quedándose
		/// con los triángulos cuyo centro cae dentro del polígono (regla par-impar sobre todas las partes).
		/// </summary>
		public static cMesh CreateTriangulation(cParts oGeometry)
		{
			cMesh oMesh = new cMesh(eGeometryTypes.Polygon);
			tPoint3D[] pts; int[] tris;
			// Triangulate removes points that repeat in plan, so pts can be shorter than the
			// input. The triangle indices refer to pts, not to oGeometry.pPoints.
			Triangulate(oGeometry.pPoints, oGeometry.NumPoints, out pts, out tris);
			List<int> aKeep = new List<int>(tris.GetLength(0));
			for (int t = 0; t < tris.GetLength(0); t += 3)
			{
				// Centroid test: a triangle (0,0),(3,0),(0,3) is kept when (1,1) lies inside the
				// polygon.
				double cx = (pts[tris[t]].x + pts[tris[t + 1]].x + pts[tris[t + 2]].x) / 3.0;
				double cy = (pts[tris[t]].y + pts[tris[t + 1]].y + pts[tris[t + 2]].y) / 3.0;
				if (IsInside(oGeometry, cx, cy)) { aKeep.Add(tris[t]); aKeep.Add(tris[t + 1]); aKeep.Add(tris[t + 2]); }
			}
			// Every unique vertex is stored, including any that no kept triangle uses.
			oMesh.AddVertex(pts, aKeep.ToArray());
			return oMesh;
		}

		/// <summary>
		/// Crea un TIN de Delaunay con todos los vértices de los elementos. Los elementos lineales
		/// quedan anotados como líneas de ruptura. Los índices son siempre base 0 (switch "z").
		/// </summary>
		public static cMesh CreateMesh(string sArgs, cElements oElements)
		{
			List<tPoint3D> aPoints = new List<tPoint3D>();
			_cBreaklines oBreaklines = new _cBreaklines(0);
			foreach (cElement oElement in oElements)
			{
				// Null elements and elements without points add no vertices.
				if (oElement == null || oElement.Geometry.NumPoints <= 0) continue;
				for (int i = 0; i < oElement.Geometry.NumPoints; i++) aPoints.Add(oElement.Geometry.pPoints[i]);
				if (oElement.Type == eGeometryTypes.Line && !oBreaklines.ContainsKey(oElement.id))
					oBreaklines.Add(new _cBreakline(oElement.id, oElement.Geometry.NumPoints));
			}
			tPoint3D[] pts; int[] tris;
			Triangulate(aPoints.ToArray(), aPoints.Count, out pts, out tris);
			cMesh oMesh = new cMesh(eGeometryTypes.Polygon, pts, tris);
			// Breaklines stays null when none of the elements is a Line.
			if (oBreaklines.Count > 0) { oBreaklines.Indexes = new int[tris.GetLength(0)]; oMesh.Breaklines = oBreaklines; }
			return oMesh;
		}

		/// <summary>
		/// Uses the even-odd rule over every part. Each edge crossing of a ray toward +x toggles
		/// the flag, so a point inside an island crosses both the outer ring and the island ring
		/// and ends up outside.
		/// </summary>
		private static bool IsInside(cParts oGeometry, double x, double y)
		{
			bool bInside = false;
			int iParts = oGeometry.GetSafeNumParts();
			for (int p = 0; p < iParts; p++)
			{
				// Without a part table, the whole point list is read as one ring starting at 0.
				int i0 = (oGeometry.pIxParts != null && oGeometry.NumParts > 0) ? oGeometry.pIxParts[p] : 0;
				int i1 = (p + 1 < iParts) ? oGeometry.pIxParts[p + 1] : oGeometry.NumPoints;
				// j starts at the part's last vertex, so the closing edge back to the first vertex
				// is tested too.
				for (int i = i0, j = i1 - 1; i < i1; j = i++)
				{
					tPoint3D a = oGeometry.pPoints[i], b = oGeometry.pPoints[j];
					// The strict half-open comparison on y counts a vertex shared by two edges
					// only once. A horizontal edge never passes it, so the division never sees b.y
					// equal to a.y.
					if (((a.y > y) != (b.y > y)) && (x < (b.x - a.x) * (y - a.y) / (b.y - a.y) + a.x)) bInside = !bInside;
				}
			}
			return bInside;
		}

		/// <summary>
		/// Bowyer-Watson en planta (x,y). Los puntos repetidos en planta se toman una sola vez.
		/// Devuelve los vértices únicos y los triángulos (tres índices cada uno, sentido antihorario).
		/// </summary>
		private static void Triangulate(tPoint3D[] pInput, int iNumInput, out tPoint3D[] pVertices, out int[] pTriangles)
		{
			List<tPoint3D> aPts = new List<tPoint3D>(iNumInput + 3);
			Dictionary<string, int> mSeen = new Dictionary<string, int>();
			for (int i = 0; i < iNumInput; i++)
			{
				// The key is the round-trip text of x and y. The first point at a plan position
				// wins, and the z of any later duplicate is dropped.
				string sKey = pInput[i].x.ToString("R") + ";" + pInput[i].y.ToString("R");
				if (mSeen.ContainsKey(sKey)) continue;
				mSeen.Add(sKey, aPts.Count); aPts.Add(pInput[i]);
			}
			int n = aPts.Count;
			pVertices = aPts.ToArray();
			// Fewer than 3 unique points give no triangles, but the unique vertices are still
			// returned.
			if (n < 3) { pTriangles = new int[0]; return; }
			cExtent oExt = new cExtent(pVertices);
			// The super-triangle encloses all points with a wide margin. For an extent of 0..10 by
			// 0..4, d = 10*20+1 = 201 and the centre is (5,2), so its corners are (-196,-199),
			// (206,-199) and (5,203).
			double d = Math.Max(oExt.xHigh - oExt.xLow, oExt.yHigh - oExt.yLow) * 20.0 + 1.0;
			double mx = (oExt.xLow + oExt.xHigh) / 2.0, my = (oExt.yLow + oExt.yHigh) / 2.0;
			aPts.Add(new tPoint3D(mx - d, my - d, 0)); aPts.Add(new tPoint3D(mx + d, my - d, 0)); aPts.Add(new tPoint3D(mx, my + d, 0));
			tPoint3D[] P = aPts.ToArray();
			// Each triangle is stored as six doubles: three vertex indices, the circumcentre x and
			// y, and the squared radius. Storing these lets each insertion test every triangle
			// without recomputing its circle.
			List<double[]> aTris = new List<double[]>();	// a, b, c, cx, cy, r2
			aTris.Add(MakeTri(P, n, n + 1, n + 2));
			Dictionary<long, int> mEdges = new Dictionary<long, int>();
			for (int i = 0; i < n; i++)
			{
				mEdges.Clear();
				// Walks backwards and removes by moving the last entry into slot t. That entry has
				// already been visited, so no triangle is skipped.
				for (int t = aTris.Count - 1; t >= 0; t--)
				{
					double[] T = aTris[t];
					double dx = P[i].x - T[3], dy = P[i].y - T[4];
					// A point on the circumcircle counts as inside, so that triangle is removed as
					// well.
					if (dx * dx + dy * dy > T[5]) continue;
					for (int e = 0; e < 3; e++)
					{
						long a = (long)T[e], b = (long)T[(e + 1) % 3];
						// Unordered edge key: indices are below n+3, so min*(n+3)+max is unique.
						// With n=5, edge (2,7) gives 2*8+7 = 23, which decodes back as 23/8 = 2
						// and 23%8 = 7.
						long k = Math.Min(a, b) * (n + 3) + Math.Max(a, b);
						if (mEdges.ContainsKey(k)) mEdges[k]++; else mEdges.Add(k, 1);
					}
					aTris[t] = aTris[aTris.Count - 1]; aTris.RemoveAt(aTris.Count - 1);
				}
				foreach (KeyValuePair<long, int> oEdge in mEdges)
				{
					// Edges shared by two removed triangles are inside the cavity. Only edges seen
					// once bound it, and each of those is joined to the new point.
					if (oEdge.Value != 1) continue;
					aTris.Add(MakeTri(P, (int)(oEdge.Key / (n + 3)), (int)(oEdge.Key % (n + 3)), i));
				}
				if (OnPercentDone != null) OnPercentDone(i, n);
			}
			List<int> aOut = new List<int>(aTris.Count * 3);
			foreach (double[] T in aTris)
			{
				// Drops every triangle that touches a super-triangle corner (index n or above).
				if (T[0] >= n || T[1] >= n || T[2] >= n) continue;
				aOut.Add((int)T[0]); aOut.Add((int)T[1]); aOut.Add((int)T[2]);
			}
			pTriangles = aOut.ToArray();
		}

		/// <summary>
		/// Swaps b and c when the cross product is negative, so the stored order is
		/// counter-clockwise. The circumcentre is then solved relative to a. For collinear points
		/// (D = 0) the radius is double.MaxValue, so the next inserted point falls inside it and
		/// the triangle is removed.
		/// </summary>
		private static double[] MakeTri(tPoint3D[] P, int a, int b, int c)
		{
			// Sentido antihorario
			if ((P[b].x - P[a].x) * (P[c].y - P[a].y) - (P[b].y - P[a].y) * (P[c].x - P[a].x) < 0) { int t = b; b = c; c = t; }
			double ax = P[a].x, ay = P[a].y, bx = P[b].x - ax, by = P[b].y - ay, cx = P[c].x - ax, cy = P[c].y - ay;
			double D = 2.0 * (bx * cy - by * cx);
			double ux = (D == 0) ? 0 : (cy * (bx * bx + by * by) - by * (cx * cx + cy * cy)) / D;
			double uy = (D == 0) ? 0 : (bx * (cx * cx + cy * cy) - cx * (bx * bx + by * by)) / D;
			double r2 = (D == 0) ? double.MaxValue : ux * ux + uy * uy;
			return new double[] { a, b, c, ax + ux, ay + uy, r2 };
		}
		#endregion
	}
}
