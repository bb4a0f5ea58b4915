/*
 * Builds a topology graph from geometry elements. Nodes are kept in a Hashtable keyed by their
 * position rounded to 10 / tPoint3D.CNS_MIN_TOLERANCE, and each edge holds a point run plus its
 * start and final nodes, with the edge listed in both nodes' Edges. SplitElements runs fixed
 * phases on that shared table: it builds edges per element or per segment, optionally adds nodes
 * at crossings, splits edges at nodes lying on them through cEdge.DivideGeometry, drops nodes left
 * without edges, and optionally merges redundant two-edge nodes. The table is then emptied and the
 * remaining nodes are returned as an array, which Clone can copy.
 */
using System;
using System.Collections;
namespace LORVETEC.Graphics.GeomEngine.Topology
{
	#region cNodeNetwork class
	internal class cNodeNetwork
	{
		#region Public classes
		/// <summary>
		/// A graph vertex. Position is fixed, while Edges is rewritten in place by DivideGeometry,
		/// CreateEdge and the merge pass of SplitElements.
		/// </summary>
		public class cNode
		{
			public readonly tPoint3D    Position;
			/// <summary>Linked edges.</summary>
			public cEdges               Edges = new cEdges();

			public cNode(tPoint3D pt)
			{
				Position = pt;
			}
		}
		/// <summary>
		/// A graph edge whose Geometry runs from StartNode to FinalNode. It is registered in both
		/// nodes' Edges, so code that replaces it must update both lists.
		/// </summary>
		public class cEdge
		{
			public readonly cPart		Geometry;
			public readonly cElement	OwnerElement;
			public readonly cNode		StartNode;
			public readonly cNode		FinalNode;
			/// <summary>
			/// Lock flags that the deep Clone copies to the new edge.
			/// </summary>
			public eEventsTypes			Events = eEventsTypes.None;
			/// <summary>Extent of points.</summary>
			private	cExtent				m_oExtent = null;

			/// <summary>
			/// The whole pts array becomes the geometry, so the caller decides its direction; the
			/// extent cache starts empty.
			/// </summary>
			public cEdge(cNode oStartNode, cNode oFinalNode, tPoint3D[] pts, cElement oOwnerElement)
			{
				StartNode = oStartNode;
				FinalNode = oFinalNode;
				Geometry = new cPart(pts, 0, pts.GetLength(0));
				OwnerElement = oOwnerElement;
			}
			#region GetExtent
			/// <summary>
			/// Computes the extent on the first call and returns the cached value afterwards.
			/// </summary>
			public cExtent GetExtent()
			{
				return m_oExtent == null ? m_oExtent = Geometry.GetExtent() : m_oExtent;
			}
			#endregion // GetExtent
			#region DivideGeometry
			/// <summary>
			/// Splits this edge at pt into edgeI (StartNode to outNode) and edgeJ (outNode to
			/// FinalNode), swaps them into the end nodes' lists in place of this edge, and lists
			/// both at outNode. It returns false and leaves the graph unchanged when pt falls
			/// outside the edge's 2D box or when the division has no piece matching each end node.
			/// outNode is not added to hEdgeNodes here; the caller does that.
			/// </summary>
			public bool DivideGeometry(tPoint3D pt, Hashtable hEdgeNodes, out cEdge[] outEdges, out cNode outNode)
			{
				outEdges = null;
				outNode  = null;
				// The edge's box, grown by OffsetRectangle(0.01, 0.01), is a quick reject before
				// the costlier division.
				cExtent	extEdge = new cExtent();
				extEdge.Dummy();
				foreach (tPoint3D p in Geometry.ToPoints()) extEdge.Add(p);
				extEdge.OffsetRectangle(0.01, 0.01);
				if (!extEdge.Overlaps2D(pt)) return false;
				cElement	element = new cElement();
				element.Geometry.Add(Geometry, false);
				// The geometry is wrapped in a temporary element so that MakeLinearDivision can
				// cut it at pt.
				cParts[]	partsDivisions = element.MakeLinearDivision(pt);
				if (partsDivisions == null || partsDivisions.GetLength(0) <= 0) return false;
				cEdge	edgeI = null;
				cEdge	edgeJ = null;
				// An existing node at pt is reused, so the halves attach to a node already in the
				// table. In SplitElements this is the very node whose position is passed, because
				// nodes are keyed by their own position.
				if (hEdgeNodes != null) outNode = (cNode) hEdgeNodes[pt];
				if (outNode == null) outNode = new cNode(pt);
				// The piece matched to StartNode by CmpDp3dTol becomes the first half, and the one
				// matched to FinalNode below becomes the second.
				foreach (cParts pts in partsDivisions)
				{
					if (tPoint3D.CmpDp3dTol(StartNode.Position, pts.pPoints))
					{
						edgeI = new cEdge(StartNode, outNode, pts.pPoints, OwnerElement);
						break;
					}
				}
				foreach (cParts pts in partsDivisions)
				{
					if (tPoint3D.CmpDp3dTol(FinalNode.Position, pts.pPoints))
					{
						edgeJ = new cEdge(outNode, FinalNode, pts.pPoints, OwnerElement);
						break;
					}
				}
				if (edgeI == null || edgeJ == null) return false;
				int		index;
				// Where the old edge sits in the node's list, the half takes its slot and keeps
				// the list order; otherwise the half is appended.
				if ((index = StartNode.Edges.IndexOf(this)) == -1) 
				{
					StartNode.Edges.Remove(this);
					StartNode.Edges.Add(edgeI);
				}
				else StartNode.Edges[index] = edgeI;
				if ((index = FinalNode.Edges.IndexOf(this)) == -1) 
				{
					FinalNode.Edges.Remove(this);
					FinalNode.Edges.Add(edgeJ);
				}
				else FinalNode.Edges[index] = edgeJ;
				outEdges = new cEdge[2]{edgeI, edgeJ};
				outNode.Edges.AddRange(outEdges);
				return true;
			}
			/*---------------------------------------------------------------------------*/
			public bool DivideGeometry(tPoint3D pt, out cEdge[] outEdges, out cNode outNode)
			{
				// Same split without a node table, so a new node is always created at pt.
				return DivideGeometry(pt, null, out outEdges, out outNode);
			}
			#endregion // DivideGeometry
			#region ToEdges
			/// <summary>
			/// Gathers each distinct edge reachable from the given nodes. An edge appears at both
			/// its end nodes, and the Hashtable keyed by the edge keeps one copy. The result order
			/// follows the Hashtable, not the node order.
			/// </summary>
			public static cEdge[] ToEdges(cNode[] pNodes)
			{
				Hashtable	hEdges = new Hashtable();
				foreach (cNode node in pNodes)
				{
					foreach (cEdge edg in node.Edges)
					{
						if (!hEdges.ContainsKey(edg)) hEdges.Add(edg, edg);
					}
				}
   				ArrayList	al = hEdges.ToArrayList(true);
				return (cEdge[]) al.ToArray(typeof(cEdge));
			}
			#endregion // ToEdges
		}
		/// <summary>
		/// ArrayList of edges. The indexer below hides the base one and casts to cEdge, so typed
		/// access works only through a cEdges reference.
		/// </summary>
		public class cEdges : ArrayList
		{
			#region Constructor
			public cEdges()
			{
			}
			/*---------------------------------------------------------------------------*/
			public cEdges(int capacity) : base(capacity)
			{
			}
			#endregion // Constructor
			#region Default Property
			/*---------------------------------------------------------------------------*/
			new public cEdge this[int index]
			{
				get {return (cEdge) base[index];}
				set {base[index] = value;}
			}
			#endregion // Default Property
		}
		// Events types.
		[Flags]
		public enum eEventsTypes
		{
			/// <summary>
			/// LockedAll is the union of the two directional flags (1 | 2 = 3).
			/// </summary>
			None = 0,
			/// <remarks>Lock I -> J.</remarks>
			LockedFromIJ = 1,
			/// <remarks>Lock J -> I.</remarks>
			LockedFromJI = 2,
			/// <remarks>Totally locked.</remarks>
			LockedAll = 3
		}
		#endregion // Public classes
		#region Public methods

		/// <summary>
		/// Splits every edge reachable from the nodes in hEdgeNodes at pt and registers the split
		/// node under pt as given, without rounding. The node list and each edge list are copied
		/// before looping because DivideGeometry rewrites Edges. hEdgeNodesHandled gives each edge,
		/// which is seen from both its end nodes, only one split attempt.
		/// </summary>
		internal static void SplitEdges(tPoint3D pt, Hashtable hEdgeNodes)
		{
			cNode		newNode;
			cEdge[]		outEdges;
			ArrayList	allEdgeNodes = null;
			Hashtable	hEdgeNodesHandled = new Hashtable();
			foreach (cNode edgeNode in allEdgeNodes = hEdgeNodes.ToArrayList(false/*_bShallow*/))
			{
				foreach (cEdge edgeInNode in edgeNode.Edges.ToArray(typeof(cEdge)))
				{
					if (!hEdgeNodesHandled.ContainsKey(edgeInNode))
					{
						if (edgeInNode.DivideGeometry(pt, hEdgeNodes, out outEdges, out newNode))
						{
							if (!hEdgeNodes.ContainsKey(pt)) hEdgeNodes.Add(pt, newNode);
						}
						hEdgeNodesHandled.Add(edgeInNode, edgeInNode);
					}
				}
			}
			allEdgeNodes.Clear();
			hEdgeNodesHandled.Clear();
		}
		/// <summary>The elements form a network of nodes. The space between nodes is divided to edges.
		/// An element is split into edges between its vertex.<para>Nodes are rounded by the precision 10 / tPoint3D.CNS_MIN_TOLERANCE.</para></summary>
		/// <param name="oElements">The collection of elements.</param>
		/// <param name="eSplittingMode">Connect operation mode.</param>
		public static cNode[] SplitElements(cElements oElements, eSplittingModes eSplittingMode, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
		{
			// Null or empty input, or input that is empty after ClearDeletedElements, yields an
			// empty array rather than null.
			if (oElements == null || oElements.Count <= 0) return new cNode[0];
			oElements.ClearDeletedElements();
			if (oElements.Count <= 0) return new cNode[0];
			int		i, j, k, numParts;
			tPoint3D	rP, rQ;
			int		percentDone = 0;
			// Progress is reported as done out of total, and the total is reset in each phase: the
			// element count here and in the crossing pass, the node count in the split and merge
			// passes.
			int		totalPercentDone = oElements.Count;
			Hashtable	hEdgeNodes = new Hashtable();
			ArrayList	links = new ArrayList();
			// p0
			foreach (cElement element in oElements)
			{
				if (element.Geometry.pPoints == null || element.Geometry.NumPoints == 0) continue;
				// A point element only adds a node without edges. That node splits edges passing
				// through it when an intersect mode is on, and the empty-node pass drops it if no
				// edge reaches it.
				if (element.Type == eGeometryTypes.Point)
				{
					tPoint3D pt = element.Geometry.pPoints[0];
					// Points are rounded to 10 / CNS_MIN_TOLERANCE before lookup so nearly
					// coincident positions map to the same key; the node itself keeps the
					// rounded point, matching its key.
					rQ = pt.Round(10 / tPoint3D.CNS_MIN_TOLERANCE);
					if (!hEdgeNodes.ContainsKey(rQ)) hEdgeNodes.Add(rQ, new cNode(rQ));
				}
				else
				{
					if (element.Type == eGeometryTypes.Ring)
					{
						element.Geometry.CloseRings();
					}
					numParts = element.Geometry.GetSafeNumParts();
					cPart[]		parts = new cPart[numParts];
					for (i = 0; i < numParts; i++) parts[i] = new cPart(element, i);
					// With AllVertex every segment becomes its own two-point edge, so a part with
					// 4 vertices gives 3 edges. Otherwise each part gives one edge from its first
					// to its last vertex, carrying all its points.
					if ((eSplittingMode & eSplittingModes.AllVertex) != 0)
					{
						foreach (cPart part in parts)
						{
							for (j = 0, k = part.NumPoints - 1; j < k; j++)
							{
								rP = part.pElmPoints[part.StartIndex + j];
								rQ = part.pElmPoints[part.StartIndex + j + 1];
								CreateEdge(rP, rQ, 10 / tPoint3D.CNS_MIN_TOLERANCE, new tPoint3D[2]{rP, rQ}, element, hEdgeNodes, links);
							}
						}
					}
					else
					{
						foreach (cPart part in parts)
						{
							rP = part.pElmPoints[part.StartIndex];
							rQ = part.pElmPoints[part.StartIndex + part.NumPoints - 1];
							CreateEdge(rP, rQ, 10 / tPoint3D.CNS_MIN_TOLERANCE, part.ToPoints(), element, hEdgeNodes, links);
						}
					}
				}
				if (OnPercentDone != null)
				{
					OnPercentDone(++percentDone, totalPercentDone);
				}
			}
			// The crossing pass only adds nodes at crossing points; edges are cut at them in the
			// split pass below, which IntersectEdges also enables.
			if ((eSplittingMode & eSplittingModes.IntersectEdges) != 0)
			{
				if (OnPercentDone != null)
				{
					OnPercentDone(percentDone = 0, totalPercentDone);
				}
				// The inner loop walks this shallow copy while the outer loop walks oElements, so
				// every pair of elements is visited in both orders.
				cElements	elements = oElements.Clone(eAssignDataModes.Shallow);
				cExtent		extent = new cExtent();
				tPoint3D[]	intPts;
				// p2
				foreach (cElement element1 in oElements)
				{
					if (element1.Geometry.pPoints == null || element1.Geometry.NumPoints == 0) continue;
					if (element1.Type == eGeometryTypes.Point) continue;
					numParts = element1.Geometry.GetSafeNumParts();
					cPart[]		parts1 = new cPart[numParts];
					for (i = 0; i < numParts; i++) parts1[i] = new cPart(element1, i);
					// p3
					foreach (cElement element2 in elements)
					{
						if (element2 == element1 || element2.Geometry.pPoints == null || element2.Geometry.NumPoints == 0) continue;
						if (element2.Type == eGeometryTypes.Point) continue;
						// Element extents, then each segment's box grown by 0.01, prune pairs
						// before GetCrossingPoints is called.
						if (!element1.GetExtent().Overlaps2D(element2)) continue;
						foreach (cPart part2 in element2.Geometry)
						{
							for (i = 0, j = part2.NumPoints - 1; i < j; i++)
							{
								rP = part2.pElmPoints[part2.StartIndex + i];
								rQ = part2.pElmPoints[part2.StartIndex + i + 1];
								extent.Dummy();
								extent.Add(rP);
								extent.Add(rQ);
								extent.OffsetRectangle(0.01, 0.01);
								foreach (cPart part1 in parts1)
								{
									if (!part1.GetExtent().Overlaps2D(extent)) continue;
									intPts = part1.GetCrossingPoints(rP, rQ, true);
									if (intPts != null && intPts.GetLength(0) > 0)
									{
										foreach (tPoint3D intPt in intPts)
										{
											// Crossings are rounded like every other key, so a
											// crossing found from both sides of a pair lands on
											// one node.
											tPoint3D	rIntPt = intPt.Round(10 / tPoint3D.CNS_MIN_TOLERANCE);
											if (!hEdgeNodes.ContainsKey(rIntPt)) hEdgeNodes.Add(rIntPt, new cNode(rIntPt));
										}
									}
								}
							}
						}
					}
					if (OnPercentDone != null)
					{
						OnPercentDone(++percentDone, totalPercentDone);
					}
				}
			}
			// The split pass tries each node against each current edge that does not end at it. A
			// successful split replaces the edge in links by its two halves, so later nodes can
			// cut those halves again. links is cloned for the inner loop because it changes during
			// iteration.
			if ((eSplittingMode & (eSplittingModes.IntersectVertex | eSplittingModes.IntersectEdges)) != 0)
			{
				cNode	node1;
				cEdge[]	outEdges;
				if (OnPercentDone != null)
				{
					OnPercentDone(percentDone = 0, totalPercentDone = hEdgeNodes.Values.Count);
				}
				// p4
				foreach (cNode node2 in hEdgeNodes.Values)
				{
					foreach (cEdge edge1 in ((ArrayList) links.Clone()))
					{
						if (edge1.StartNode == node2 || edge1.FinalNode == node2 || 
							!edge1.DivideGeometry(node2.Position, hEdgeNodes, out outEdges, out node1))
						{
							continue;
						}
						links.Remove(edge1);
						links.AddRange(outEdges);
					}
					if (OnPercentDone != null)
					{
						OnPercentDone(++percentDone, totalPercentDone);
					}
				}
			}
			// p6
			foreach (cNode node in hEdgeNodes.ToArrayList(false/*_bShallow*/))
			{
				// Drops nodes left without edges, such as isolated points and crossings where no
				// edge was cut. The table is snapshotted first because entries are removed during
				// the loop.
				if (node.Edges.Count == 0) hEdgeNodes.Remove(node.Position);
			}
			// The merge pass removes each node that IsRedundantNode accepts and joins its two
			// edges into one. The new edge runs from the far end of the first edge, through the
			// node, to the far end of the second.
			if ((eSplittingMode & (eSplittingModes.SkipSuperflous | eSplittingModes.SkipAttributeSuperflous)) != 0)
			{
				if (OnPercentDone != null)
				{
					OnPercentDone(percentDone = 0, totalPercentDone = hEdgeNodes.Count);
				}
				// p7
				foreach (cNode node0 in hEdgeNodes.ToArrayList(false/*_bShallow*/))
				{
					if (IsRedundantNode(node0, eSplittingMode))
					{
						hEdgeNodes.Remove(node0.Position);
						cEdge	edge1 = node0.Edges[0];
						cEdge	edge2 = node0.Edges[1];
						// node1 and node2 are the far ends, found by comparing positions with
						// node0's.
						cNode	node1 = edge1.StartNode.Position != node0.Position ? edge1.StartNode : edge1.FinalNode;
						cNode	node2 = edge2.StartNode.Position != node0.Position ? edge2.StartNode : edge2.FinalNode;
						tPoint3D[] pts1 = (tPoint3D[]) edge1.Geometry.ToPoints().Clone();
						tPoint3D[] pts2 = (tPoint3D[]) edge2.Geometry.ToPoints().Clone();
						// Orients pts1 to run node1 to node0 and pts2 to run node0 to node2, so
						// their concatenation runs node1 to node2. For example, if edge2 starts at
						// node2, its points run toward node0 and must be reversed.
						if (node1 != edge1.StartNode) Array.Reverse(pts1);
						if (node2 == edge2.StartNode) Array.Reverse(pts2);
						tPoint3D[] pts3D = cPart.ConcatPoints(pts1, pts2);
						node1.Edges.Remove(edge1);
						node2.Edges.Remove(edge2);
						// The merged edge keeps the first edge's owner element.
						cEdge	edge0 = new cEdge(node1, node2, pts3D, edge1.OwnerElement);
						node1.Edges.Add(edge0);
						node2.Edges.Add(edge0);
					}
					if (OnPercentDone != null)
					{
						OnPercentDone(++percentDone, totalPercentDone);
					}
				}
			}
			// p8
			cNode[]		newNodes = new cNode[hEdgeNodes.Count];
			// Array order follows the Hashtable, not the input order; the table is then emptied.
			hEdgeNodes.Values.CopyTo(newNodes, 0);
			hEdgeNodes.Clear();
			return newNodes;
		}
		/*---------------------------------------------------------------------------*/
		public static cNode[] SplitElements(cElements oElements, eSplittingModes eSplittingMode)
		{
			// Same as above, without a progress callback.
			return SplitElements(oElements, eSplittingMode, null);
		}
		#endregion // Public methods
		#region Private methods
		/// <summary>Creates an edge between the nodes of pt1 and pt2. A closed edge is divided into two edges.</summary>
		/// <param name="pt1">Line start.</param>
		/// <param name="pt2">Line end.</param>
		/// <param name="ptPrecision">The comparing of points by precision.</param>
		/// <param name="pEdgeGeometry">The edge points.</param>
		/// <param name="oElement">The owner element.</param>
		/// <param name="hEdgeNodes">The nodes by their positions.</param>
		/// <param name="oEdgeLinks">The edges symbol links. If it is null then the link is ignored.</param>
		private static void CreateEdge(tPoint3D pt1, tPoint3D pt2, double ptPrecision, tPoint3D[] pEdgeGeometry, 
			cElement oElement, Hashtable hEdgeNodes, ArrayList oEdgeLinks)
		{
			// Endpoints are rounded to ptPrecision and used as node keys, while the edge keeps its
			// unrounded points. If both ends round to the same point, the run is closed and is cut
			// in two, recursively, before any node is made; a closed two-point run is dropped.
			pt1 = pt1.Round(ptPrecision);
			pt2 = pt2.Round(ptPrecision);
			if (tPoint3D.CmpDp3dTol(pt1, pt2))
			{
				int		numPoints = pEdgeGeometry.GetLength(0);
				if (numPoints == 2) return;
				int		centerPointIndex = -1;
				int		i;
				// Prefers the first interior vertex that is already a node as the cut point, so
				// the halves meet an existing node.
				for (i = 1; i < numPoints - 1; i++)
				{
					if (hEdgeNodes.ContainsKey(pEdgeGeometry[i].Round(ptPrecision)))
					{
						centerPointIndex = i;
						break;
					}
				}
				// Otherwise the cut falls near the middle. 5 points give index 2, with halves of
				// indices 0–2 and 2–4; 4 points give index 1, with halves 0–1 and 1–3. Both halves
				// share the cut vertex.
				if (centerPointIndex == -1)
				{
					// приблизительно делим пополам
					centerPointIndex = numPoints % 2 == 0 ? numPoints / 2 - 1 : (numPoints + 1) / 2 - 1; 
				}
				tPoint3D[]	part1 = new tPoint3D[centerPointIndex + 1];
				tPoint3D[]	part2 = new tPoint3D[numPoints - centerPointIndex];
				Array.Copy(pEdgeGeometry, 0, part1, 0, part1.GetLength(0));
				Array.Copy(pEdgeGeometry, centerPointIndex, part2, 0, part2.GetLength(0));
				// Each recursive call repeats the closed check, so a half that still closes on
				// itself is cut again.
				CreateEdge(pt1, pEdgeGeometry[centerPointIndex], ptPrecision, part1, oElement, hEdgeNodes, oEdgeLinks);
				CreateEdge(pEdgeGeometry[centerPointIndex], pt2, ptPrecision, part2, oElement, hEdgeNodes, oEdgeLinks);
				return;
			}
			cNode	nodeI, nodeJ;
			// Nodes are looked up by rounded position, so edges from different elements that share
			// an end point connect to the same node.
			if (!hEdgeNodes.ContainsKey(pt1)) hEdgeNodes.Add(pt1, nodeI = new cNode(pt1));
			else nodeI = (cNode) hEdgeNodes[pt1];
			if (!hEdgeNodes.ContainsKey(pt2)) hEdgeNodes.Add(pt2, nodeJ = new cNode(pt2));
			else nodeJ = (cNode) hEdgeNodes[pt2];
			cEdge	edge = new cEdge(nodeI, nodeJ, pEdgeGeometry, oElement);
			if (oEdgeLinks != null) oEdgeLinks.Add(edge);
			nodeI.Edges.Add(edge);
			nodeJ.Edges.Add(edge);
		}
		/// <summary>Check if the node is necessary.</summary>
		/// <param name="node">Checking node.</param>
		private static bool IsRedundantNode(cNode node, eSplittingModes eSplittingMode)
		{
			// Null counts as redundant. Only a node with exactly two edges can be redundant; any
			// other count returns false.
			if (node == null) return true;
			if (node.Edges.Count == 2)
			{
				cElement	elementOne = node.Edges[0].OwnerElement;
				cElement	elementTwo = node.Edges[1].OwnerElement;
				if (elementOne == null || elementTwo == null) return true;
				// The attribute rule is checked before SkipSuperflous, so when both flags are set
				// it alone decides.
				if ((eSplittingMode & eSplittingModes.SkipAttributeSuperflous) != 0)
				{
					// Одинаковые - node - излишний.
					if (elementOne == elementTwo || 
						elementOne.pProperties == null && elementTwo.pProperties == null) return true;
					if (elementOne.pProperties == null) return false;
					if (elementTwo.pProperties == null) return false;
					cProperty	prpTwo;
					// Each Text, Int32 or Double property of the first element must exist on the
					// second with a value equal under object.Equals, so a boxed Int32 5 and a
					// Double 5.0 differ. Other property types, and properties found only on the
					// second element, are not compared.
					foreach (cProperty prpOne in elementOne.pProperties)
					{
						if (prpOne.Type == ePropertyTypes.Text || prpOne.Type == ePropertyTypes.Int32 ||
							prpOne.Type == ePropertyTypes.Double)
						{
							if ((prpTwo = elementTwo.GetProperty(prpOne.Name)) == null || !object.Equals(prpTwo.Value, prpOne.Value))
							{
								return false;
							}
						}
					}
					return true;
				}
				if ((eSplittingMode & eSplittingModes.SkipSuperflous) != 0)
				{
					// Plain mode merges only two edges that have the same owner element.
					return elementOne == elementTwo;
				}
			}
			return false;
		}

		/// <summary>
		/// None gives new nodes at the same positions with no edges. Shallow copies the node
		/// references into a new array. Any other mode rebuilds the graph with new nodes and new
		/// edges.
		/// </summary>
		public static cNode[] Clone(cNode[] pEdgeNodes, eAssignDataModes eAssignEdgeData)
		{
			if (pEdgeNodes == null || pEdgeNodes.GetLength(0) <= 0)  return new cNode[0];
			int			i = 0, count = pEdgeNodes.GetLength(0);
			cNode[]		pEdgeNodesNew = new cNode[count];
			switch (eAssignEdgeData)
			{
				case eAssignDataModes.None:
					foreach (cNode node in pEdgeNodes)
					{
						pEdgeNodesNew[i++] = new cNode(node.Position);
					}
					break;
				case eAssignDataModes.Shallow:
					pEdgeNodes.CopyTo(pEdgeNodesNew, 0);
					break;
				default:
					// hClones maps each old node to its copy and hEdges maps each old edge to its
					// copy. An edge met from both end nodes is therefore built once and shared by
					// both copies, as in the original.
					Hashtable	hClones = new Hashtable();
					Hashtable	hEdges = new Hashtable();
					foreach (cNode node in pEdgeNodes)
					{
						hClones.Add(node, new cNode(node.Position));
					}
					cNode	nodeNew, nodeIOldClone, nodeJOldClone;
					cEdge	edgeOld;
					foreach (cNode node in pEdgeNodes)
					{
						nodeNew = (cNode) hClones[node];
						foreach (cEdge edge in node.Edges)
						{
							if (!hEdges.ContainsKey(edge))
							{
								nodeIOldClone = (cNode) hClones[edge.StartNode];
								nodeJOldClone = (cNode) hClones[edge.FinalNode];
								// The new edge takes edge.Geometry.pElmPoints and the old Events;
								// its extent cache starts empty and is recomputed on demand.
								edgeOld = new cEdge(nodeIOldClone, nodeJOldClone, edge.Geometry.pElmPoints, edge.OwnerElement);
								edgeOld.Events = edge.Events;
								nodeNew.Edges.Add(edgeOld);
								hEdges.Add(edge, edgeOld);
							}
							else
							{
								edgeOld = (cEdge) hEdges[edge];
								nodeNew.Edges.Add(edgeOld);
							}
						}
					}
					// Output order here follows hClones, not the input array, unlike the other two
					// modes.
					foreach (cNode node in hClones.Values)
					{
						pEdgeNodesNew[i++] = node;
					}
					hClones.Clear();
					hEdges.Clear();
					break;
			}
			return pEdgeNodesNew;
		}
		/*---------------------------------------------------------------------------*/
		public static cNode[] Clone(cNode[] pEdgeNodes)
		{
			// Defaults to Shallow, so the nodes themselves are shared with the input.
			return Clone(pEdgeNodes, eAssignDataModes.Shallow);
		}

		#endregion // Private methods
		/// <summary>Enumeration of type of node network.</summary>
		[Flags]
		public enum eSplittingModes
		{
			/// <summary>L0 is initial topology. Just splitting by every line.</summary>
			None				= 0,
			/// <summary>L1 is elementary topology. Every element is split by its vertex.</summary>
			FinalVertex			= 1,
			/// <summary>L2 is full topology. Every line is split by its vertex.</summary>
			AllVertex			= 2,

			/// <summary>Lp1 is L1 with intersections between lines.</summary>
			IntersectVertex		= 4,
			/// <summary>Lp2 is L2 with intersections between lines.</summary>
			IntersectEdges		= 8,

			/// <summary>*^ with giving a network of superfluous topology.</summary>
			SkipSuperflous		= 16,
			/// <summary>*^ with skipping superfluous topology with common attributes.</summary>
			SkipAttributeSuperflous	= 32
		}
	}
	#endregion // cNodeNetwork class
}
