using System;
using System.Collections;
using System.Xml;

namespace LORVETEC.Graphics.GeomEngine.Topology
{
	/// <summary>
	///    Red topológica de tramos de un archivo de líneas (cNodeNetwork) con los puntos de
	///    partida y destino, los bloqueos de circulación y el cálculo de rutas óptimas.
	/// </summary>
	internal class cEdgeWorkspace : IDisposable
	{
		/// <summary>Resuelve el archivo GIS de origen de una red guardada.</summary>
		public delegate void ResolveInputDataEventHandler(string sSourceName, out cGisFile pGisFile);

		/// <summary>Peso de un tramo recorrido de I a J (bNodeItoJ) o al revés; negativo si no se puede recorrer.</summary>
		public delegate double WeightEdgeEventHandler(cNodeNetwork.cEdge edge, bool bNodeItoJ, object[] pParameters);

		/// <summary>Punto de partida o de destino con su descripción.</summary>
		public class cTxPoint3D
		{
			public tPoint3D Position;
			public string Description;

			public cTxPoint3D(tPoint3D pt, string sDescription)
			{
				Position = pt;
				Description = sDescription;
			}

			public static tPoint3D[] ConvertTo(ArrayList oPoints)
			{
				tPoint3D[] pts = new tPoint3D[oPoints.Count];
				for (int i = 0; i < pts.Length; i++)
					pts[i] = ((cTxPoint3D)oPoints[i]).Position;
				return pts;
			}
		}

		private cGisFile m_oOwnerFile;
		private cNodeNetwork.eSplittingModes m_eSplitMode;
		private cNodeNetwork.cNode[] m_pEdgeNodes;
		private ArrayList m_oStartPoints = new ArrayList();
		private ArrayList m_oFinalPoints = new ArrayList();
		private string m_sLockedField = string.Empty;
		private string m_sWeightField = string.Empty;
		private object m_oWeightExpr;

		/// <summary>Genera la red con los elementos del archivo.</summary>
		public cEdgeWorkspace(cGisFile oOwnerFile, cNodeNetwork.eSplittingModes eSplitMode, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
		{
			m_oOwnerFile = oOwnerFile;
			m_eSplitMode = eSplitMode;
			m_pEdgeNodes = cNodeNetwork.SplitElements(oOwnerFile.ToElements(), eSplitMode, OnPercentDone);
		}

		/// <summary>Abre una red guardada con SaveXmlFile: regenera la red del archivo de origen y repone puntos y bloqueos.</summary>
		public cEdgeWorkspace(string sFileName, tPoint3D.ApplyTransformEventHandler OnApplyTransform, ResolveInputDataEventHandler OnResolveInputData, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(sFileName);
			XmlElement oRoot = oDoc.DocumentElement;

			cGisFile oGisFile = null;
			OnResolveInputData(oRoot.GetAttribute("SourceName"), out oGisFile);
			if (oGisFile == null)
				throw new System.IO.FileNotFoundException(oRoot.GetAttribute("SourceName"));

			m_oOwnerFile = oGisFile;
			m_eSplitMode = (cNodeNetwork.eSplittingModes)int.Parse(oRoot.GetAttribute("SplitMode"));
			m_pEdgeNodes = cNodeNetwork.SplitElements(oGisFile.ToElements(), m_eSplitMode, OnPercentDone);
			LockedField = oRoot.GetAttribute("LockedField");
			WeightField = oRoot.GetAttribute("WeightField");

			foreach (XmlElement oNode in oRoot.ChildNodes)
			{
				tPoint3D pt = ReadPoint(oNode, OnApplyTransform);
				if (oNode.Name == "StartPoint")
					m_oStartPoints.Add(new cTxPoint3D(pt, oNode.GetAttribute("Description")));
				else if (oNode.Name == "FinalPoint")
					m_oFinalPoints.Add(new cTxPoint3D(pt, oNode.GetAttribute("Description")));
				else if (oNode.Name == "Lock")
				{
					// Los bloqueos se guardan por el punto medio de su tramo.
					tPoint3D p3D, pI, pJ;
					cNodeNetwork.cEdge oEdge = FindEdge(pt, out p3D, out pI, out pJ);
					if (oEdge != null)
						oEdge.Events = (cNodeNetwork.eEventsTypes)int.Parse(oNode.GetAttribute("Events"));
				}
			}
		}

		private static tPoint3D ReadPoint(XmlElement oNode, tPoint3D.ApplyTransformEventHandler OnApplyTransform)
		{
			tPoint3D pt = new tPoint3D(XmlConvert.ToDouble(oNode.GetAttribute("x")), XmlConvert.ToDouble(oNode.GetAttribute("y")), XmlConvert.ToDouble(oNode.GetAttribute("z")));
			return (OnApplyTransform != null) ? (tPoint3D)OnApplyTransform(pt) : pt;
		}

		private static void WritePoint(XmlTextWriter w, string sName, tPoint3D pt, string sDescription, tPoint3D.ApplyTransformEventHandler OnResetTransform)
		{
			if (OnResetTransform != null)
				pt = (tPoint3D)OnResetTransform(pt);
			w.WriteStartElement(sName);
			w.WriteAttributeString("x", XmlConvert.ToString(pt.x));
			w.WriteAttributeString("y", XmlConvert.ToString(pt.y));
			w.WriteAttributeString("z", XmlConvert.ToString(pt.z));
			if (sDescription != null)
				w.WriteAttributeString("Description", sDescription);
		}

		/// <summary>Guarda el origen, el modo de división, la configuración, los puntos y los bloqueos de usuario.</summary>
		public void SaveXmlFile(string sFileName, tPoint3D.ApplyTransformEventHandler OnResetTransform)
		{
			XmlTextWriter w = new XmlTextWriter(sFileName, System.Text.Encoding.UTF8);
			try
			{
				w.Formatting = Formatting.Indented;
				w.WriteStartDocument();
				w.WriteStartElement("EdgeWorkspace");
				w.WriteAttributeString("SourceName", m_oOwnerFile.SourceName);
				w.WriteAttributeString("SplitMode", ((int)m_eSplitMode).ToString());
				w.WriteAttributeString("LockedField", m_sLockedField);
				w.WriteAttributeString("WeightField", m_sWeightField);
				foreach (cTxPoint3D oPoint in m_oStartPoints)
				{
					WritePoint(w, "StartPoint", oPoint.Position, oPoint.Description, OnResetTransform);
					w.WriteEndElement();
				}
				foreach (cTxPoint3D oPoint in m_oFinalPoints)
				{
					WritePoint(w, "FinalPoint", oPoint.Position, oPoint.Description, OnResetTransform);
					w.WriteEndElement();
				}
				foreach (cNodeNetwork.cEdge oEdge in GetEdgeLinks())
				{
					if (oEdge.Events == cNodeNetwork.eEventsTypes.None)
						continue;
					tPoint3D pI, pJ;
					WritePoint(w, "Lock", oEdge.Geometry.GetMiddlePoint(out pI, out pJ), null, OnResetTransform);
					w.WriteAttributeString("Events", ((int)oEdge.Events).ToString());
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteEndDocument();
			}
			finally
			{
				w.Close();
			}
		}

		public void Dispose()
		{
			m_pEdgeNodes = null;
			m_oStartPoints.Clear();
			m_oFinalPoints.Clear();
		}

		#region Propiedades
		public cGisFile OwnerFile { get { return m_oOwnerFile; } }
		public cNodeNetwork.eSplittingModes SplitMode { get { return m_eSplitMode; } }
		public cNodeNetwork.cNode[] EdgeNodes { get { return m_pEdgeNodes; } }
		public ArrayList StartPoints { get { return m_oStartPoints; } }
		public ArrayList FinalPoints { get { return m_oFinalPoints; } }

		/// <summary>"" sin bloqueos, "$PRESERVE_DIRECTION$" sólo en el sentido del tramo, "FIELD=campo" código 0..3 del atributo.</summary>
		public string LockedField
		{
			get { return m_sLockedField; }
			set { m_sLockedField = (value == null) ? string.Empty : value; }
		}

		/// <summary>"" longitud, "FIELD=campo" valor del atributo, "UFIELD=campo" valor por unidad de longitud, "§(expresión)".</summary>
		public string WeightField
		{
			get { return m_sWeightField; }
			set
			{
				m_sWeightField = (value == null) ? string.Empty : value;
				m_oWeightExpr = (m_sWeightField.StartsWith("§(") && m_sWeightField.EndsWith(")")) ? cGisFile.GetExprValidator(m_sWeightField.Substring(2, m_sWeightField.Length - 3)) : null;
			}
		}
		#endregion

		public cNodeNetwork.cEdge[] GetEdgeLinks()
		{
			return (m_pEdgeNodes == null) ? new cNodeNetwork.cEdge[0] : cNodeNetwork.cEdge.ToEdges(m_pEdgeNodes);
		}

		/// <summary>Bloqueos que impone la configuración (LockedField) al elemento de un tramo.</summary>
		public cNodeNetwork.eEventsTypes GetLockedFromAttributeElement(cElement oElement)
		{
			if (m_sLockedField.ToUpper() == "$PRESERVE_DIRECTION$")
				return cNodeNetwork.eEventsTypes.LockedFromJI;
			if ((oElement != null) && m_sLockedField.ToUpper().StartsWith("FIELD="))
			{
				cProperty oProperty = oElement.GetProperty(m_sLockedField.Substring(6));
				if (oProperty != null)
					return (cNodeNetwork.eEventsTypes)(ClassHelper.ToInt32(oProperty.Value) & (int)cNodeNetwork.eEventsTypes.LockedAll);
			}
			return cNodeNetwork.eEventsTypes.None;
		}

		/// <summary>Peso del tramo según WeightField; negativo si el sentido está bloqueado.</summary>
		private double GetEdgeWeight(cNodeNetwork.cEdge edge, bool bNodeItoJ, object[] pParameters)
		{
			cNodeNetwork.eEventsTypes eLocks = GetLockedFromAttributeElement(edge.OwnerElement);
			if ((eLocks & (bNodeItoJ ? cNodeNetwork.eEventsTypes.LockedFromIJ : cNodeNetwork.eEventsTypes.LockedFromJI)) != 0)
				return -1.0;

			double dLength = edge.Geometry.GetPerimeter(false);
			cElement oElement = edge.OwnerElement;
			if (oElement == null)
				return dLength;
			if (m_oWeightExpr != null)
				return cGisFile.ResolveExprAsDouble(m_oWeightExpr, oElement);
			string sField = m_sWeightField.ToUpper();
			if (sField.StartsWith("FIELD="))
				return ClassHelper.ToDouble(oElement.GetProperty(m_sWeightField.Substring(6)).Value);
			if (sField.StartsWith("UFIELD="))
				return ClassHelper.ToDouble(oElement.GetProperty(m_sWeightField.Substring(7)).Value) * dLength;
			return dLength;
		}

		#region Búsquedas
		private static cTxPoint3D FindNearest(ArrayList oPoints, tPoint3D pt)
		{
			cTxPoint3D oFound = null;
			double dMin = double.MaxValue, d;
			foreach (cTxPoint3D oPoint in oPoints)
				if ((d = tPoint3D.Length2D(oPoint.Position, pt)) < dMin)
				{
					dMin = d;
					oFound = oPoint;
				}
			return oFound;
		}

		public cTxPoint3D FindStartPoint(tPoint3D pt)
		{
			return FindNearest(m_oStartPoints, pt);
		}

		public cTxPoint3D FindFinalPoint(tPoint3D pt)
		{
			return FindNearest(m_oFinalPoints, pt);
		}

		private cNodeNetwork.cNode FindNode(tPoint3D pt)
		{
			cNodeNetwork.cNode oFound = null;
			double dMin = double.MaxValue, d;
			foreach (cNodeNetwork.cNode oNode in m_pEdgeNodes)
				if ((d = tPoint3D.Length2D(oNode.Position, pt)) < dMin)
				{
					dMin = d;
					oFound = oNode;
				}
			return oFound;
		}

		/// <summary>
		///    Tramo más cercano al punto: pPoint3D es la proyección del punto sobre el tramo y
		///    pPointI/pPointJ los vértices del segmento que la contiene.
		/// </summary>
		public cNodeNetwork.cEdge FindEdge(tPoint3D pt, out tPoint3D pPoint3D, out tPoint3D pPointI, out tPoint3D pPointJ)
		{
			cNodeNetwork.cEdge oFound = null;
			double dMin = double.MaxValue;
			pPoint3D = pPointI = pPointJ = tPoint3D.Empty;
			foreach (cNodeNetwork.cEdge oEdge in GetEdgeLinks())
			{
				cPart oPart = oEdge.Geometry;
				for (int i = oPart.StartIndex, n = oPart.StartIndex + oPart.NumPoints - 1; i < n; i++)
				{
					tPoint3D a = oPart.pElmPoints[i], b = oPart.pElmPoints[i + 1], ab = b - a;
					double dLen2 = ab.x * ab.x + ab.y * ab.y;
					double t = (dLen2 > 0.0) ? ((pt.x - a.x) * ab.x + (pt.y - a.y) * ab.y) / dLen2 : 0.0;
					t = Math.Max(0.0, Math.Min(1.0, t));
					tPoint3D p = new tPoint3D(a.x + ab.x * t, a.y + ab.y * t, a.z + ab.z * t);
					double d = tPoint3D.Length2D(p, pt);
					if (d < dMin)
					{
						dMin = d;
						oFound = oEdge;
						pPoint3D = p;
						pPointI = a;
						pPointJ = b;
					}
				}
			}
			return oFound;
		}

		/// <summary>
		///    Camino de menor peso entre dos nodos (Dijkstra). Un tramo no se recorre en un sentido
		///    bloqueado por sus eventos de usuario ni cuando la función de peso da negativo.
		///    Retorna null si no hay camino.
		/// </summary>
		internal static cNodeNetwork.cEdge[] FindPath(cNodeNetwork.cNode oFrom, cNodeNetwork.cNode oTo, WeightEdgeEventHandler fnWeight, object[] pParameters, out double dWeight)
		{
			Hashtable hCost = new Hashtable(), hVia = new Hashtable(), hDone = new Hashtable();
			hCost[oFrom] = 0.0;
			dWeight = 0.0;
			while (true)
			{
				cNodeNetwork.cNode oNode = null;
				double dNode = double.MaxValue;
				foreach (DictionaryEntry e in hCost)
					if (!hDone.ContainsKey(e.Key) && ((double)e.Value < dNode))
					{
						dNode = (double)e.Value;
						oNode = (cNodeNetwork.cNode)e.Key;
					}
				if (oNode == null)
					return null;
				if (oNode == oTo)
					break;
				hDone[oNode] = true;

				foreach (cNodeNetwork.cEdge oEdge in oNode.Edges)
				{
					bool bItoJ = (oEdge.StartNode == oNode);
					cNodeNetwork.cNode oNext = bItoJ ? oEdge.FinalNode : oEdge.StartNode;
					if ((oEdge.Events & (bItoJ ? cNodeNetwork.eEventsTypes.LockedFromIJ : cNodeNetwork.eEventsTypes.LockedFromJI)) != 0)
						continue;
					double w = fnWeight(oEdge, bItoJ, pParameters);
					if (w < 0.0 || hDone.ContainsKey(oNext))
						continue;
					if (!hCost.ContainsKey(oNext) || (dNode + w < (double)hCost[oNext]))
					{
						hCost[oNext] = dNode + w;
						hVia[oNext] = oEdge;
					}
				}
			}

			dWeight = (double)hCost[oTo];
			ArrayList oPath = new ArrayList();
			for (cNodeNetwork.cNode oNode = oTo; oNode != oFrom; )
			{
				cNodeNetwork.cEdge oEdge = (cNodeNetwork.cEdge)hVia[oNode];
				oPath.Insert(0, oEdge);
				oNode = (oEdge.FinalNode == oNode) ? oEdge.StartNode : oEdge.FinalNode;
			}
			return (cNodeNetwork.cEdge[])oPath.ToArray(typeof(cNodeNetwork.cEdge));
		}

		/// <summary>
		///    Ruta del punto de partida al de destino por los nodos más cercanos: una línea con
		///    las propiedades "weight" (coste total) y "edges" (tramos recorridos).
		/// </summary>
		private cElement MakeRoute(tPoint3D pStart, tPoint3D pFinal)
		{
			cNodeNetwork.cNode oFrom = FindNode(pStart), oTo = FindNode(pFinal);
			if (oFrom == null || oTo == null)
				return null;
			double dWeight;
			cNodeNetwork.cEdge[] pEdges = FindPath(oFrom, oTo, new WeightEdgeEventHandler(GetEdgeWeight), null, out dWeight);
			if (pEdges == null)
				return null;

			ArrayList oPoints = new ArrayList();
			oPoints.Add(pStart);
			cNodeNetwork.cNode oNode = oFrom;
			foreach (cNodeNetwork.cEdge oEdge in pEdges)
			{
				tPoint3D[] pts = new tPoint3D[oEdge.Geometry.NumPoints];
				Array.Copy(oEdge.Geometry.pElmPoints, oEdge.Geometry.StartIndex, pts, 0, pts.Length);
				if (oEdge.StartNode != oNode)
					Array.Reverse(pts);
				oPoints.AddRange(pts);
				oNode = (oEdge.StartNode == oNode) ? oEdge.FinalNode : oEdge.StartNode;
			}
			oPoints.Add(pFinal);

			cElement oRoute = m_oOwnerFile.MakeLine((tPoint3D[])oPoints.ToArray(typeof(tPoint3D)));
			ArrayList oProperties = new ArrayList();
			if (oRoute.pProperties != null)
				oProperties.AddRange(oRoute.pProperties);
			oProperties.Add(new cProperty("weight", ePropertyTypes.Double, dWeight));
			oProperties.Add(new cProperty("edges", ePropertyTypes.Unknown, pEdges));
			oRoute.pProperties = (cProperty[])oProperties.ToArray(typeof(cProperty));
			return oRoute;
		}

		private static double WeightOf(cElement oRoute)
		{
			return (double)oRoute.GetProperty("weight").Value;
		}

		/// <summary>Rutas ordenadas de menor a mayor coste; retorna la mejor o null.</summary>
		private static cElement SortRoutes(ArrayList oRoutes, out cElements oRsltTable)
		{
			oRoutes.Sort(new cWeightComparer());
			oRsltTable = new cElements();
			foreach (cElement oRoute in oRoutes)
				oRsltTable.Add(oRoute);
			return (oRoutes.Count > 0) ? (cElement)oRoutes[0] : null;
		}

		private class cWeightComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return WeightOf((cElement)x).CompareTo(WeightOf((cElement)y));
			}
		}

		/// <summary>Rutas desde un punto de partida a cada destino.</summary>
		public cElement FindShortestRoute(tPoint3D pStart, tPoint3D[] pFinals, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone, out cElements oRsltTable)
		{
			ArrayList oRoutes = new ArrayList();
			for (int i = 0; i < pFinals.Length; i++)
			{
				cElement oRoute = MakeRoute(pStart, pFinals[i]);
				if (oRoute != null)
					oRoutes.Add(oRoute);
				if (OnPercentDone != null)
					OnPercentDone(i + 1, pFinals.Length);
			}
			return SortRoutes(oRoutes, out oRsltTable);
		}

		/// <summary>Rutas desde cada punto de partida a un destino.</summary>
		public cElement FindShortestRoute(tPoint3D[] pStarts, tPoint3D pFinal, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone, out cElements oRsltTable)
		{
			ArrayList oRoutes = new ArrayList();
			for (int i = 0; i < pStarts.Length; i++)
			{
				cElement oRoute = MakeRoute(pStarts[i], pFinal);
				if (oRoute != null)
					oRoutes.Add(oRoute);
				if (OnPercentDone != null)
					OnPercentDone(i + 1, pStarts.Length);
			}
			return SortRoutes(oRoutes, out oRsltTable);
		}

		/// <summary>
		///    Recorrido desde el punto de partida por todos los destinos, yendo cada vez al destino
		///    pendiente más barato. oRsltTable tiene los tramos del recorrido; retorna una línea con
		///    todo el recorrido o null si algún destino no se alcanza.
		/// </summary>
		public cElement FindShortestTravel(tPoint3D pStart, tPoint3D[] pFinals, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone, out cElements oRsltTable)
		{
			oRsltTable = new cElements();
			ArrayList oPending = new ArrayList(pFinals);
			ArrayList oPoints = new ArrayList(), oEdges = new ArrayList();
			double dWeight = 0.0;
			tPoint3D pFrom = pStart;
			while (oPending.Count > 0)
			{
				cElements oLegs;
				cElement oLeg = FindShortestRoute(pFrom, (tPoint3D[])oPending.ToArray(typeof(tPoint3D)), null, out oLegs);
				if (oLeg == null)
					return null;
				oRsltTable.Add(oLeg);
				oPoints.AddRange(oLeg.Geometry.pPoints);
				oEdges.AddRange((cNodeNetwork.cEdge[])oLeg.GetProperty("edges").Value);
				dWeight += WeightOf(oLeg);
				pFrom = oLeg.Geometry.pPoints[oLeg.Geometry.NumPoints - 1];
				oPending.Remove(pFrom);
				if (OnPercentDone != null)
					OnPercentDone(pFinals.Length - oPending.Count, pFinals.Length);
			}

			cElement oTravel = m_oOwnerFile.MakeLine((tPoint3D[])oPoints.ToArray(typeof(tPoint3D)));
			oTravel.pProperties = (cProperty[])oRsltTable[0].pProperties.Clone();
			oTravel.pProperties[oTravel.IndexOfProperty("weight")] = new cProperty("weight", ePropertyTypes.Double, dWeight);
			oTravel.pProperties[oTravel.IndexOfProperty("edges")] = new cProperty("edges", ePropertyTypes.Unknown, oEdges.ToArray(typeof(cNodeNetwork.cEdge)));
			return oTravel;
		}
		#endregion
	}
}
