/*
 * Turns a collection of geometric elements into a logical network of nodes and edges. Nodes live
 * in a Hashtable keyed by their rounded position, so coincident endpoints share one node.
 * SplitElements works in stages: CreateEdge builds edges from element segments or parts, a
 * crossing pass adds nodes where elements intersect, and a splitting pass calls
 * cEdge.DivideGeometry to cut edges at nodes lying on them. A clean-up then drops nodes without
 * edges and can merge two-edge nodes that IsRedundantNode accepts. Each edge is listed in the
 * Edges of both its nodes, and DivideGeometry keeps those lists in step when it replaces an edge.
 */
using System;
using System.Collections;

namespace LORVETEC.Graphics.GeomEngine.Topology
{
	#region Clases y/o enumeraciones de nivel Topologico

	internal class cNodeNetwork
	{
		#region Miembros internos/privados

		/// <summary>
		/// Tries to cut every edge in the table at pt. An edge is reached through both of its
		/// nodes, so __hTemp records the edges already tried and each is tried only once. The node
		/// list and each Edges list are copied before looping, because a successful DivideGeometry
		/// replaces entries in them. When a cut succeeds, the returned node is stored under pt
		/// unless a node is already there.
		/// </summary>
		internal static void SplitEdges(tPoint3D pt, Hashtable hEdgeNodes)
		{
			cNodeNetwork.cNode __oTempNode;
			cNodeNetwork.cEdge[] __pTempEdges;
			ArrayList __pNodes = null;
			Hashtable __hTemp = new Hashtable();
			foreach (cNodeNetwork.cNode __oTempEdgeInicNode in __pNodes = ClassHelper.ToArrayList(hEdgeNodes, false))
			{
				foreach (cNodeNetwork.cEdge __oTempEdge in __oTempEdgeInicNode.Edges.ToArray(typeof(cNodeNetwork.cEdge)))
				{
					if (__hTemp.ContainsKey(__oTempEdge))
						continue;

					if (__oTempEdge.DivideGeometry(pt, hEdgeNodes, out __pTempEdges, out __oTempNode))
					{
						if (!hEdgeNodes.ContainsKey(pt))
							hEdgeNodes.Add(pt, __oTempNode);
					}

					__hTemp.Add(__oTempEdge, __oTempEdge);
				}
			}

			__pNodes.Clear();
			__hTemp.Clear();
		}

		private static void CreateEdge(tPoint3D pt1, tPoint3D pt2, double ptPrecision, tPoint3D[] pEdgeGeometry, cElement oElement, Hashtable hEdgeNodes, ArrayList oEdgeLinks)
		{
			// Endpoints are rounded with the same precision used for the table keys, so the
			// lookups below match nodes created from other elements.
			pt1 = pt1.Round(ptPrecision);
			pt2 = pt2.Round(ptPrecision);

			// Start and end coincide, as for a closed polygon ring; such an edge is cut in two at
			// an interior vertex and each half is built recursively, so no edge runs from a node
			// to itself.
			if (tPoint3D.CmpDp3dTol(pt1, pt2))
			{
				// Es una edge cerrado.

				#region Task
				int __iLength = pEdgeGeometry.GetLength(0);
				// A two-point closed geometry has no interior vertex to cut at and produces no
				// edge.
				if (__iLength == 2)
					return;

				// An interior vertex that is already a node is preferred as the cut point.
				int __iMiddle = -1;

				// Se busca algun nodo intermedio.
				for (int __iCountI = 1; __iCountI < __iLength - 1; __iCountI++)
				{
					if (hEdgeNodes.ContainsKey(pEdgeGeometry[__iCountI].Round(ptPrecision)))
					{
						__iMiddle = __iCountI;
						break;
					}
				}

				// Without an existing node the cut falls near the middle: 5 points gives (5+1)/2-1
				// = 2, and 6 points gives 6/2-1 = 2.
				if (__iMiddle == -1)
					__iMiddle = (__iLength % 2 == 0 ? (__iLength / 2 - 1) : ((__iLength + 1) / 2 - 1));

				tPoint3D[] pt3DIni, pt3DFinal;
				// Both halves share the cut vertex: with 5 points and a cut at 2, pt3DIni holds
				// points 0..2 and pt3DFinal holds points 2..4.
				pt3DIni = new tPoint3D[__iMiddle + 1];
				pt3DFinal = new tPoint3D[__iLength - __iMiddle];

				Array.Copy(pEdgeGeometry, 0, pt3DIni, 0, pt3DIni.GetLength(0));
				Array.Copy(pEdgeGeometry, __iMiddle, pt3DFinal, 0, pt3DFinal.GetLength(0));

				// The recursive call rounds the cut vertex itself, and it cuts again if a half is
				// still closed.
				cNodeNetwork.CreateEdge(pt1, pEdgeGeometry[__iMiddle], ptPrecision, pt3DIni, oElement, hEdgeNodes, oEdgeLinks);
				cNodeNetwork.CreateEdge(pEdgeGeometry[__iMiddle], pt2, ptPrecision, pt3DFinal, oElement, hEdgeNodes, oEdgeLinks);
				#endregion
			}
			else
			{
				#region Task
				cNodeNetwork.cNode __oTempNode1, __oTempNode2;

				// Existing nodes are reused, so edges meeting at the same rounded point become
				// connected.
				if (!hEdgeNodes.ContainsKey(pt1))
					hEdgeNodes.Add(pt1, __oTempNode1 = new cNodeNetwork.cNode(pt1));
				else
					__oTempNode1 = (cNodeNetwork.cNode)hEdgeNodes[pt1];

				if (!hEdgeNodes.ContainsKey(pt2))
					hEdgeNodes.Add(pt2, __oTempNode2 = new cNodeNetwork.cNode(pt2));
				else
					__oTempNode2 = (cNodeNetwork.cNode)hEdgeNodes[pt2];

				// The edge goes into the flat list used by the later passes and into the Edges of
				// both end nodes; the stages of SplitElements rely on this double registration.
				cNodeNetwork.cEdge __oTempEdge = new cNodeNetwork.cEdge(__oTempNode1, __oTempNode2, pEdgeGeometry, oElement);
				oEdgeLinks.Add(__oTempEdge);
				__oTempNode1.Edges.Add(__oTempEdge);
				__oTempNode2.Edges.Add(__oTempEdge);
				#endregion
			}
		}

		#endregion

		#region Miembros publicos/protegidos

		/// <summary>
		/// LA FUNCION HACE UN CONJUNTO DE NODOS Y ARCOS LOGICOS
		/// </summary>
		public static cNodeNetwork.cNode[] SplitElements(cElements oElements, cNodeNetwork.eSplittingModes eSplittingMode, cGpcProgressDlg.PercentDoneEventHandler OnPercentDone)
		{
			// Returns an empty array for a null or empty collection, or when nothing remains after
			// ClearDeletedElements.
			if (oElements == null || oElements.Count <= 0)
				return new cNodeNetwork.cNode[0];

			oElements.ClearDeletedElements();
			if (oElements.Count <= 0)
				return new cNodeNetwork.cNode[0];

			int __iCountI, __iLength, __iCountJ, __iLength2;
			tPoint3D __pt1;
			tPoint3D __pt2;
			Hashtable __pHashNodes;
			int __iProgress;
			int __iTotalProgress;
			cNodeNetwork.cNode __oTempNode;
			cNodeNetwork.cEdge[] __pTempEdges;
			ArrayList __pEdgesLinkage;
			double __dblPrecision;
			cPart[] __pPartsI;
			cElements __pElementsNotContenidas;
			cExtent __oTempExtent;

			// Se crean los nodos por medio de un hashtable, y se adicionan
			// los arcos a la lista oEdgeLinks, pero todavia no se relacionan
			// con los nodos.
			__pHashNodes = new Hashtable();
			__iProgress = 0;
			__iTotalProgress = oElements.Count;
			__pEdgesLinkage = new ArrayList();

			// Para que se pueda definir comparacion entre
			// puntos.
			__dblPrecision = 10.0 / tPoint3D.CNS_MIN_TOLERANCE;

			#region Primera division de la red

			// First pass: every non-empty element contributes nodes and edges, and progress is
			// reported once per element.
			foreach (cElement __oTempElmI in oElements)
			{
				if (__oTempElmI.Geometry.pPoints == null || __oTempElmI.Geometry.NumPoints == 0)
					continue;

				// A point element adds only a node and no edge; unless the splitting pass attaches
				// edges to it, the clean-up removes it again.
				if (__oTempElmI.Type == eGeometryTypes.Point)
				{
					__pt1 = __oTempElmI.Geometry.pPoints[0];
					// The key and the node both use the rounded position, like nodes made by
					// CreateEdge.
					__pt2 = __pt1.Round(__dblPrecision);

					if (!__pHashNodes.ContainsKey(__pt2))
						__pHashNodes.Add(__pt2, new cNodeNetwork.cNode(__pt2));
				}
				else
				{
					// Closing the rings makes each polygon part end at its first point, so
					// CreateEdge sees a closed edge and cuts it.
					if (__oTempElmI.Type == eGeometryTypes.Polygon)
						__oTempElmI.Geometry.CloseRings();

					__pPartsI = new cPart[__iLength = __oTempElmI.Geometry.GetSafeNumParts()];

					for (__iCountI = 0; __iCountI < __iLength; __iCountI++)
						__pPartsI[__iCountI] = new cPart(__oTempElmI, __iCountI);

					// With AllVertex each segment becomes its own two-point edge, so every vertex
					// becomes a node; otherwise one edge per part runs from its first to its last
					// point and carries all its vertices.
					if ((eSplittingMode & cNodeNetwork.eSplittingModes.AllVertex) != eSplittingModes.None)
					{
						foreach (cPart __oTempPartJ in __pPartsI)
						{
							for (__iCountI = 0, __iLength2 = __oTempPartJ.NumPoints - 1; __iCountI < __iLength2; __iCountI++)
							{
								__pt1 = __oTempPartJ.pElmPoints[__oTempPartJ.StartIndex + __iCountI];
								__pt2 = __oTempPartJ.pElmPoints[__oTempPartJ.StartIndex + __iCountI + 1];

								cNodeNetwork.CreateEdge(__pt1, __pt2, __dblPrecision, new tPoint3D[] { __pt1, __pt2 }, __oTempElmI, __pHashNodes, __pEdgesLinkage);
							}
						}
					}
					else
					{
						foreach (cPart __oTempPartJ in __pPartsI)
						{
							__pt1 = __oTempPartJ.pElmPoints[__oTempPartJ.StartIndex];
							__pt2 = __oTempPartJ.pElmPoints[__oTempPartJ.StartIndex + __oTempPartJ.NumPoints - 1];

							cNodeNetwork.CreateEdge(__pt1, __pt2, __dblPrecision, __oTempPartJ.ToPoints(), __oTempElmI, __pHashNodes, __pEdgesLinkage);
						}
					}
				}

				if (OnPercentDone != null)
					OnPercentDone(++__iProgress, __iTotalProgress);
			}
			#endregion

			#region Segunda division de la red
			// En esta parte de la red, se examinan las diferentes
			// geometrias para ver si se interceptaron en algun segmento,
			// si es el caso, se crean nodos en dichos puntos.
			// Se informa en este paso el total de progreso de la ultima operacion
			// en la misma instancia OnPercentDone.
			if ((eSplittingMode & cNodeNetwork.eSplittingModes.IntersectEdges) != eSplittingModes.None)
			{
				// Second pass, run only with IntersectEdges: progress restarts at zero and counts
				// elements again.
				if (OnPercentDone != null)
					OnPercentDone(__iProgress = 0, __iTotalProgress);

				// Each element J is compared with every other non-point element K from a
				// by-reference copy of the collection; pairs whose 2D extents don't overlap are
				// skipped.
				__pElementsNotContenidas = oElements.Clone(eAssignDataModes.Reference);
				__oTempExtent = new cExtent();

				foreach (cElement __oTempElmJ in oElements)
				{
					if (__oTempElmJ.Geometry.pPoints == null || __oTempElmJ.Geometry.NumPoints == 0)
						continue;

					if (__oTempElmJ.Type == eGeometryTypes.Point)
						continue;

					#region Partes intersectantes

					__pPartsI = new cPart[__iLength = __oTempElmJ.Geometry.GetSafeNumParts()];

					for (__iCountJ = 0; __iCountJ < __iLength; __iCountJ++)
						__pPartsI[__iCountJ] = new cPart(__oTempElmJ, __iCountJ);
					#endregion Partes intersectantes

					foreach (cElement __oTempElmK in __pElementsNotContenidas)
					{
						#region Se busca en los elementos no contenidos el que se intercepta

						if (__oTempElmK == __oTempElmJ ||
							__oTempElmK.Geometry.pPoints == null ||
							__oTempElmK.Geometry.NumPoints == 0 ||
							__oTempElmK.Type == eGeometryTypes.Point)
							continue;

						if (!__oTempElmJ.GetExtent().Overlaps2D(__oTempElmK))
							continue;
						#endregion
						
						foreach (cPart __oTempPartK in __oTempElmK.Geometry)
						{
							for (__iCountI = 0, __iLength2 = __oTempPartK.NumPoints - 1; __iCountI < __iLength2; __iCountI++)
							{
								__pt1 = __oTempPartK.pElmPoints[__oTempPartK.StartIndex + __iCountI];
								__pt2 = __oTempPartK.pElmPoints[__oTempPartK.StartIndex + __iCountI + 1];
								// Each segment of K gets its own box, padded by 0.01, which
								// filters the parts of J before their crossings are computed.
								__oTempExtent.Dummy();
								__oTempExtent.Add(__pt1);
								__oTempExtent.Add(__pt2);
								__oTempExtent.OffsetRectangle(0.01, 0.01);

								foreach (cPart __oTempPartI in __pPartsI)
								{
									if (__oTempPartI.GetExtent().Overlaps2D(__oTempExtent))
									{
										// Crossing points only become nodes here, rounded like the
										// other keys; the edges through them are cut in the third
										// pass.
										tPoint3D[] __pPoints3D = __oTempPartI.GetCrossingPoints(__pt1, __pt2, true);
										if (__pPoints3D != null && __pPoints3D.GetLength(0) > 0)
										{
											foreach (tPoint3D __pt3D in __pPoints3D)
											{
												if (!__pHashNodes.ContainsKey(__pt1 = __pt3D.Round(__dblPrecision)))
													__pHashNodes.Add(__pt1, new cNodeNetwork.cNode(__pt1));
											}
										}
									}
								}
							}
						}
					}

					if (OnPercentDone != null)
						OnPercentDone(++__iProgress, __iTotalProgress);
				}
			}
			#endregion

			#region Tercera division de la red
			// En este paso, se toma cada nodo y el conjunto de arcos calculados
			// hasta el momento y se examinan cuales arcos son intercepatdos
			// por el nodo actual, al haber intercepciones, los arcos que enlazan
			// el nodo se dividen y la red se convierte en una red logica.
			// Se informa en este paso el total de progreso de la ultima operacion
			// en la misma instancia OnPercentDone.
			if ((eSplittingMode & cNodeNetwork.eSplittingModes.IntersectVertex) != eSplittingModes.None ||
				(eSplittingMode & cNodeNetwork.eSplittingModes.IntersectEdges) != eSplittingModes.None)
			{
				// Third pass, run with IntersectVertex or IntersectEdges: progress now counts
				// nodes.
				if (OnPercentDone != null)
					OnPercentDone(__iProgress = 0, __iTotalProgress = __pHashNodes.Values.Count);

				foreach (cNodeNetwork.cNode __oTempNodeI in __pHashNodes.Values)
				{
					// The edge list is copied for each node because a successful split removes an
					// edge and appends its two halves, and later nodes can split those halves
					// again.
					foreach (cNodeNetwork.cEdge __oTempEdgeJ in __pEdgesLinkage.Clone() as ArrayList)
					{
						if (__oTempEdgeJ.StartNode != __oTempNodeI &&
							__oTempEdgeJ.FinalNode != __oTempNodeI &&
							__oTempEdgeJ.DivideGeometry(__oTempNodeI.Position, __pHashNodes, out __pTempEdges, out __oTempNode))
						{
							__pEdgesLinkage.Remove(__oTempEdgeJ);
							__pEdgesLinkage.AddRange(__pTempEdges);
						}
					}

					if (OnPercentDone != null)
						OnPercentDone(++__iProgress, __iTotalProgress);
				}
			}

			#endregion

			#region Depuracion

			// Nodes left without edges are dropped, including point-element nodes and crossing
			// nodes that no edge passes through; a copy is iterated because the table shrinks
			// during the loop.
			foreach (cNodeNetwork.cNode __oTempNodeI in ClassHelper.ToArrayList(__pHashNodes, false))
			{
				if (__oTempNodeI.Edges.Count == 0)
					__pHashNodes.Remove(__oTempNodeI.Position);
			}


			// Se eliminan los nodos redundantes.
			if ((eSplittingMode & cNodeNetwork.eSplittingModes.SkipSuperflous) != eSplittingModes.None ||
				(eSplittingMode & cNodeNetwork.eSplittingModes.SkipAttributeSuperflous) != eSplittingModes.None)
			{
				if (OnPercentDone != null)
					OnPercentDone(__iProgress = 0, __iTotalProgress = __pHashNodes.Count);

				foreach (cNodeNetwork.cNode __oTempNodeI in ClassHelper.ToArrayList(__pHashNodes, false))
				{
					if (cNodeNetwork.IsRedundantNode(__oTempNodeI, eSplittingMode))
					{
						__pHashNodes.Remove(__oTempNodeI.Position);

						cNodeNetwork.cEdge __oEdgeI, __oEdgeJ;
						cNodeNetwork.cNode __oStartNode, __oFinalNode;
						tPoint3D[] __pPoints;
						cNodeNetwork.cEdge __oFinalEdge;

						// A redundant node has exactly two edges, which are joined into one edge
						// from the far node of the first to the far node of the second, owned by
						// the first edge's element.
						__oEdgeI = __oTempNodeI.Edges[0];
						__oEdgeJ = __oTempNodeI.Edges[1];

						__oStartNode = __oEdgeI.StartNode.Position != __oTempNodeI.Position ? __oEdgeI.StartNode : __oEdgeI.FinalNode;
						__oFinalNode = __oEdgeJ.StartNode.Position != __oTempNodeI.Position ? __oEdgeJ.StartNode : __oEdgeJ.FinalNode;

						// The point arrays are copied and reversed where needed, so the first runs
						// toward the removed node and the second away from it before ConcatPoints
						// joins them.
						tPoint3D[] __pPointsI = (tPoint3D[])__oEdgeI.Geometry.ToPoints().Clone();
						tPoint3D[] __pPointsJ = (tPoint3D[])__oEdgeJ.Geometry.ToPoints().Clone();
						if (__oStartNode != __oEdgeI.StartNode)
							Array.Reverse(__pPointsI);
						if (__oFinalNode != __oEdgeJ.FinalNode)
							Array.Reverse(__pPointsJ);
						__pPoints = cPart.ConcatPoints(__pPointsI, __pPointsJ);
						// The old edges are removed only from the outer nodes, because the merged
						// node has already left the table.
						__oStartNode.Edges.Remove(__oEdgeI);
						__oFinalNode.Edges.Remove(__oEdgeJ);

						__oFinalEdge = new cEdge(__oStartNode, __oFinalNode, __pPoints, __oEdgeI.OwnerElement);
						__oStartNode.Edges.Add(__oFinalEdge);
						__oFinalNode.Edges.Add(__oFinalEdge);
					}

					if (OnPercentDone != null)
						OnPercentDone(++__iProgress, __iTotalProgress);
				}
			}
			#endregion

			#region Resultado final

			// pNodeNetwork contendra el arbol de nodos y arcos logicos.
			cNodeNetwork.cNode[] pNodeNetwork = new cNodeNetwork.cNode[__pHashNodes.Count];
			// Node order follows Hashtable enumeration, which has no defined order.
			__pHashNodes.Values.CopyTo(pNodeNetwork, 0);
			__pHashNodes.Clear();
			return pNodeNetwork;
			#endregion
		}

		/// <summary>
		/// LA FUNCION HACE UN CONJUNTO DE NODOS Y ARCOS LOGICOS
		/// </summary>
		public static cNodeNetwork.cNode[] SplitElements(cElements oElements, cNodeNetwork.eSplittingModes eSplittingMode)
		{
			// Same as the three-argument form, without progress reporting.
			return cNodeNetwork.SplitElements(oElements, eSplittingMode, null);
		}

		/// <summary>
		/// A node is redundant only when it has exactly two edges and the mode allows merging them;
		/// a null node, or an edge without an owner element, also counts as redundant. When both
		/// Skip flags are set, the attribute test decides.
		/// </summary>
		private static bool IsRedundantNode(cNodeNetwork.cNode node, eSplittingModes eSplittingMode)
		{
			if (node == null)
				return true;

			if (node.Edges.Count == 2)
			{
				cElement __oElemI = node.Edges[0].OwnerElement;
				cElement __oElemJ = node.Edges[1].OwnerElement;

				if (__oElemI == null || __oElemJ == null)
					return true;

				if ((eSplittingMode & cNodeNetwork.eSplittingModes.SkipAttributeSuperflous) != eSplittingModes.None)
				{
					// Edges of one element, or of two elements that both lack properties, merge,
					// while edges where only one side has properties don't. Otherwise every
					// Integer, Double or String property of the first element must exist on the
					// second with an equal value; other property types, and properties only on the
					// second element, are not compared.
					if (__oElemI == __oElemJ ||(__oElemI.pProperties == null && __oElemJ.pProperties == null))
						return true;
					if (__oElemI.pProperties == null)
						return false;
					else if (__oElemJ.pProperties == null)
						return false;

					cProperty __pPropertyJ;
					foreach (cProperty __pPropertyI in __oElemI.pProperties)
					{
						if (__pPropertyI.Type == ePropertyTypes.Integer ||
							__pPropertyI.Type == ePropertyTypes.Double ||
							__pPropertyI.Type == ePropertyTypes.String)
						{
							__pPropertyJ = __oElemJ.GetProperty(__pPropertyI.Name);
							if (__pPropertyJ == null || !object.Equals(__pPropertyJ.Value, __pPropertyI.Value))
								return false;							
						}
					}
					return true;
				}
				else if ((eSplittingMode & cNodeNetwork.eSplittingModes.SkipSuperflous) != eSplittingModes.None)
				{
					// With only SkipSuperflous, the node merges just when both edges come from the
					// same element.
					return __oElemI == __oElemJ;
				}
			}
			return false;
		}

		/// <summary>
		/// None gives new nodes that carry only the positions and no edges; Reference puts the same
		/// node objects into a new array; any other mode builds new nodes and new edges.
		/// </summary>
		public static cNodeNetwork.cNode[] Clone(cNodeNetwork.cNode[] pEdgeNodes, eAssignDataModes eAssignEdgeData)
		{
			if (pEdgeNodes == null || pEdgeNodes.GetLength(0) <= 0)
				return new cNodeNetwork.cNode[0];

			int __iCountI = 0;
			int __iLength0 = pEdgeNodes.GetLength(0);

			cNodeNetwork.cNode[] pNodeNetwork = new cNodeNetwork.cNode[__iLength0];
			switch (eAssignEdgeData)
			{
				case eAssignDataModes.None:
				{
					foreach (cNodeNetwork.cNode __oNodeI in pEdgeNodes)
						pNodeNetwork[__iCountI++] = new cNodeNetwork.cNode(__oNodeI.Position);
					break;
				}
				case eAssignDataModes.Reference:
				{
					pEdgeNodes.CopyTo(pNodeNetwork, 0);
					break;
				}
				default:
				{
					cNodeNetwork.cNode __oNewNode, __oNewNodeI, __oNewNodeJ;
					cNodeNetwork.cEdge __oNewEdge;
					Hashtable __hNodesMapping, __hEdgesMapping;

					// Full copy: first a new node for each old node, then each old edge is rebuilt
					// once, linked to the new nodes at its ends and given the same Events.
					// __hEdgesMapping lets the second endpoint reuse that copy, so both new nodes
					// hold the same edge object.
					__hNodesMapping = new Hashtable();
					__hEdgesMapping = new Hashtable();
					foreach (cNodeNetwork.cNode __oNodeI in pEdgeNodes)
						__hNodesMapping.Add(__oNodeI, new cNodeNetwork.cNode(__oNodeI.Position));

					foreach (cNodeNetwork.cNode __oNodeI in pEdgeNodes)
					{
						__oNewNode = (cNodeNetwork.cNode)__hNodesMapping[__oNodeI];
						foreach (cNodeNetwork.cEdge __oEdgeJ in __oNodeI.Edges)
						{
							if (!__hEdgesMapping.ContainsKey(__oEdgeJ))
							{
								__oNewNodeI = (cNodeNetwork.cNode)__hNodesMapping[__oEdgeJ.StartNode];
								__oNewNodeJ = (cNodeNetwork.cNode)__hNodesMapping[__oEdgeJ.FinalNode];

								__oNewEdge = new cNodeNetwork.cEdge(__oNewNodeI, __oNewNodeJ, __oEdgeJ.Geometry.pElmPoints, __oEdgeJ.OwnerElement);
								__oNewEdge.Events = __oEdgeJ.Events;
								__oNewNode.Edges.Add(__oNewEdge);
								__hEdgesMapping.Add(__oEdgeJ, __oNewEdge);
							}
							else
							{
								__oNewEdge = (cNodeNetwork.cEdge)__hEdgesMapping[__oEdgeJ];
								__oNewNode.Edges.Add(__oNewEdge);
							}
						}
					}

					// The result follows the mapping table's enumeration, so its order need not
					// match the input order.
					foreach (cNodeNetwork.cNode __oNodeI in __hNodesMapping.Values)
					{
						pNodeNetwork[__iCountI++] = __oNodeI;
					}
	
					__hNodesMapping.Clear();
					__hEdgesMapping.Clear();
					break;
				}
			}
			return pNodeNetwork;
		}

		public static cNodeNetwork.cNode[] Clone(cNodeNetwork.cNode[] pEdgeNodes)
		{
			// Without a mode the copy is by reference: a new array holding the same node objects.
			return cNodeNetwork.Clone(pEdgeNodes, eAssignDataModes.Reference);
		}
		
		#endregion
		#region Clases embebidas

		/// <summary>
		/// A network vertex: a fixed position, which is also its key in the node table, and the
		/// list of edges touching it.
		/// </summary>
		public class cNode
		{
			public readonly tPoint3D Position;
			public cNodeNetwork.cEdges Edges = new cNodeNetwork.cEdges();

			public cNode(tPoint3D pt)
			{
				this.Position = pt;
			}
		}

		/// <summary>
		/// A network edge between two nodes that wraps its vertices in a cPart and keeps the
		/// element it came from; Events holds the lock flags that Clone carries over.
		/// </summary>
		public class cEdge
		{
			public readonly cPart Geometry = null;
			public readonly cElement OwnerElement = null;

			public readonly cNodeNetwork.cNode StartNode;
			public readonly cNodeNetwork.cNode FinalNode;

			public cNodeNetwork.eEventsTypes Events = eEventsTypes.None;
			private cExtent m_oExtent;

			public cEdge(cNodeNetwork.cNode oStartNode, cNodeNetwork.cNode oFinalNode, tPoint3D[] pts, cElement oOwnerElement)
			{
				this.StartNode = oStartNode;
				this.FinalNode = oFinalNode;
				this.Geometry = new cPart(pts, 0, pts.GetLength(0));
				this.OwnerElement = oOwnerElement;
			}

			/// <summary>
			/// The extent is computed on the first call and cached for later calls.
			/// </summary>
			public cExtent GetExtent()
			{
				if (this.m_oExtent == null)
					return this.m_oExtent = this.Geometry.GetExtent();

				return this.m_oExtent;
			}

			/// <summary>
			/// Cuts this edge at pt into an edge from StartNode to pt and one from pt to FinalNode.
			/// Returns false with no node lists changed when pt is outside the padded extent,
			/// MakeLinearDivision yields no parts, or either end piece is missing. The node at pt
			/// is taken from hEdgeNodes when present and created otherwise, but it is not added to
			/// the table here. On success, each end node has this edge replaced in place by its
			/// half, and the node at pt receives both halves.
			/// </summary>
			public bool DivideGeometry(tPoint3D pt, Hashtable hEdgeNodes, out cNodeNetwork.cEdge[] outEdges, out cNodeNetwork.cNode outNode)
			{
				outEdges = null;
				outNode = null;

				// A fresh extent is padded, so the cached one keeps its size.
				cExtent __oExtent = this.Geometry.GetExtent();
				__oExtent.OffsetRectangle(0.01, 0.01);

				if (!__oExtent.Overlaps2D(pt))
					return false;

				cElement __oElm = new cElement();
				__oElm.Geometry.Add(this.Geometry, false);

				cParts[] __pParts = __oElm.MakeLinearDivision(pt);

				if (__pParts == null || __pParts.GetLength(0) <= 0)
					return false;

				cEdge __oEdgeI = null, __oEdgeJ = null;

				if (hEdgeNodes != null)
					outNode = (cNode)hEdgeNodes[pt];

				if (outNode == null)
					outNode = new cNodeNetwork.cNode(pt);

				foreach (cParts __oPartsI in __pParts)
				{
					// The piece containing the start position becomes the first half, and the
					// piece containing the final position becomes the second.
					if (tPoint3D.CmpDp3dTol(this.StartNode.Position, __oPartsI.pPoints))
					{
						__oEdgeI = new cNodeNetwork.cEdge(this.StartNode, outNode, __oPartsI.pPoints, this.OwnerElement);
						break;
					}
				}

				foreach (cParts __oPartsI in __pParts)
				{
					if (tPoint3D.CmpDp3dTol(this.FinalNode.Position, __oPartsI.pPoints))
					{
						__oEdgeJ = new cNodeNetwork.cEdge(outNode, this.FinalNode, __oPartsI.pPoints, this.OwnerElement);
						break;
					}
				}

				if (__oEdgeI == null || __oEdgeJ == null)
					return false;

				int __iTemp;
				// When this edge isn't in the list, Remove does nothing and the half is appended
				// instead.
				if ((__iTemp = this.StartNode.Edges.IndexOf(this)) == -1)
				{
					this.StartNode.Edges.Remove(this);
					this.StartNode.Edges.Add(__oEdgeI);
				}
				else
				{
					this.StartNode.Edges[__iTemp] = __oEdgeI;
				}

				if ((__iTemp = this.FinalNode.Edges.IndexOf(this)) == -1)
				{
					this.FinalNode.Edges.Remove(this);
					this.FinalNode.Edges.Add(__oEdgeJ);
				}
				else
				{
					this.FinalNode.Edges[__iTemp] = __oEdgeJ;
				}

				outEdges = new cNodeNetwork.cEdge[2] { __oEdgeI, __oEdgeJ };
				outNode.Edges.AddRange(outEdges);
				return true;
			}

			/// <summary>
			/// Without a node table, the node at pt is always newly created.
			/// </summary>
			public bool DivideGeometry(tPoint3D pt, out cNodeNetwork.cEdge[] outEdges, out cNodeNetwork.cNode outNode)
			{
				return this.DivideGeometry(pt, null, out outEdges, out outNode);
			}

			/// <summary>
			/// Gathers each distinct edge once, since every edge is listed by both of its nodes.
			/// </summary>
			public static cNodeNetwork.cEdge[] ToEdges(cNodeNetwork.cNode[] pNodes)
			{
				Hashtable __hEdgesMapping = new Hashtable();
				foreach (cNodeNetwork.cNode __oNodeI in pNodes)
				{
					foreach (cNodeNetwork.cEdge __oEdgeJ in __oNodeI.Edges)
					{
						if (!__hEdgesMapping.ContainsKey(__oEdgeJ))
							__hEdgesMapping.Add(__oEdgeJ, __oEdgeJ);
					}
				}

				ArrayList __pEdges = ClassHelper.ToArrayList(__hEdgesMapping, true);
				return (cNodeNetwork.cEdge[])__pEdges.ToArray(typeof(cNodeNetwork.cEdge));
			}
		}

		/// <summary>
		/// An ArrayList of edges with a typed indexer; get casts the stored object to cEdge.
		/// </summary>
		public class cEdges : ArrayList
		{
			public cEdges()
			{
			}

			public cEdges(int capacity)
				: base(capacity)
			{
			}

			public new cNodeNetwork.cEdge this[int index]
			{
				set
				{
					base[index] = value;
				}
				get
				{
					return (cNodeNetwork.cEdge)((ArrayList)this)[index];
				}
			}
		}


		#region Otras clases embebidas

		/// <summary>
		/// Flags: LockedAll is LockedFromIJ and LockedFromJI together.
		/// </summary>
		[FlagsAttribute]
		public enum eEventsTypes
		{
			None = 0,
			LockedFromIJ = 1,
			LockedFromJI = 2,
			LockedAll = 3
		}


		/// <summary>
		/// Flags combined by SplitElements: AllVertex makes one edge per segment, IntersectVertex
		/// runs the splitting pass, IntersectEdges adds crossing nodes and also runs that pass, and
		/// either Skip flag enables merging of redundant two-edge nodes.
		/// </summary>
		[FlagsAttribute]
		public enum eSplittingModes
		{
			None = 0,   
			FinalVertex = 1,    
			AllVertex = 2,    
			IntersectVertex = 4,	
			IntersectEdges = 8,
			SkipSuperflous = 16,
			SkipAttributeSuperflous = 32
		}
		#endregion Otras clases embebidas

		#endregion Clases embebidas
	}

	#endregion Clases o enumeraciones de nivel Topologico
}
