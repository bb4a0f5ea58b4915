/*
 * Tests route search over a small cNodeNetwork graph, the NaCU1 browser's listing of municipality
 * folders, and whether the host finds and creates these extensions. The extern alias lets the
 * tests name cEdgeWorkspace from the Extensions assembly directly. The other tests load types by
 * DLL path from bin/Extensions, as in the other extension tests.
 */
extern alias Extensions;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.Topology;
using Xunit;
using Ws = Extensions::LORVETEC.Graphics.GeomEngine.Topology.cEdgeWorkspace;

namespace LORVETEC.Tests
{
    /// <summary>Map extensions 059 (NaCU1 browser), 061 (locator menus) and 063 (route finder).</summary>
    public class ExtensionsNaCU1RouteTests
    {
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(ExtensionsNaCU1RouteTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

        /// <summary>
        /// Each edge is a straight two-point line, so its perimeter equals the distance between its
        /// nodes. It is added to both nodes' Edges lists, so a search starting from either end
        /// finds it.
        /// </summary>
        static cNodeNetwork.cEdge Link(cNodeNetwork.cNode a, cNodeNetwork.cNode b)
        {
            cNodeNetwork.cEdge e = new cNodeNetwork.cEdge(a, b, new tPoint3D[] { a.Position, b.Position }, null);
            a.Edges.Add(e);
            b.Edges.Add(e);
            return e;
        }

        [Fact]
        public void RouteSearchTakesTheLightestPathAndKeepsToTheLocks()
        {
            cNodeNetwork.cNode a = new cNodeNetwork.cNode(new tPoint3D(0, 0)), b = new cNodeNetwork.cNode(new tPoint3D(10, 0));
            cNodeNetwork.cNode c = new cNodeNetwork.cNode(new tPoint3D(10, 10)), d = new cNodeNetwork.cNode(new tPoint3D(0, 30));
            cNodeNetwork.cNode lone = new cNodeNetwork.cNode(new tPoint3D(50, 50));
            Link(a, b); cNodeNetwork.cEdge bc = Link(b, c); Link(a, d); Link(d, c);
            // Weights from the positions: a-b 10, b-c 10, a-d 30, d-c √(10²+20²) = √500 ≈ 22.36.
            Ws.WeightEdgeEventHandler length = (e, ij, p) => e.Geometry.GetPerimeter(false);
            double w;

            // a→b→c weighs 20 against about 52.36 through d, so the route has two edges and weight
            // 20.
            cNodeNetwork.cEdge[] path = Ws.FindPath(a, c, length, null, out w);
            Assert.Equal(2, path.Length);
            Assert.Equal(20.0, w, 6);

            // locked from B to C: the route goes round by D; C to A may still pass B to C's way back
            bc.Events = cNodeNetwork.eEventsTypes.LockedFromIJ;
            // bc was built from b to c, so locking it from IJ closes that direction. The only
            // route left is a→d→c, and its first edge ends at d.
            path = Ws.FindPath(a, c, length, null, out w);
            Assert.Same(d, path[0].FinalNode);
            Assert.Equal(30.0 + Math.Sqrt(500), w, 6);
            // Going from c to a uses bc in the open direction, then b→a, for a weight of 10 + 10 =
            // 20.
            Ws.FindPath(c, a, length, null, out w);
            Assert.Equal(20.0, w, 6);

            // a negative weight closes the edge; an unreachable node gives no path
            Assert.Null(Ws.FindPath(a, c, (e, ij, p) => e == bc || e.StartNode == d || e.FinalNode == d ? -1 : 1, null, out w));
            // lone has no edges, so there is no path to it.
            Assert.Null(Ws.FindPath(a, lone, length, null, out w));
        }

        /// <summary>What the browser's config read rests on: the sketches root lists its D### municipality folders.</summary>
        [Fact]
        public void NaCU1SketchesRootListsTheMunicipalityFolders()
        {
            // A new folder for each run, removed in the finally block even if an assertion fails.
            string root = Path.Combine(Path.GetTempPath(), "nacu1_" + Guid.NewGuid().ToString("N"));
            // Only the D-plus-digits folders should count. Dxyz and X002 are decoys, and the names
            // come back without the leading D.
            foreach (string s in new string[] { "D001", "D017", "Dxyz", "X002" })
                Directory.CreateDirectory(Path.Combine(root, s));
            try
            {
                // A nested type is named with '+' in reflection. CreateInstance with true also
                // accepts a non-public constructor.
                Type t = Assembly.LoadFile(Path.Combine(Dir, "cZenvaRa.dll")).GetType("LORVETEC.Controls.MapEngine.Extensions.cNaCU1Browser+cMainManager");
                object oManager = Activator.CreateInstance(t, true);
                t.GetProperty("RootPath").SetValue(oManager, root, null);
                Array pMuns = (Array)t.GetMethod("GetMunicipalities").Invoke(oManager, null);
                Assert.Equal(2, pMuns.Length);
                Assert.Equal(new string[] { "001", "017" }, (string[])t.GetMethod("GetMunicipalitiesNames").Invoke(oManager, null));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void HostFindsAndCreatesTheExtensions()
        {
            // No application is given; the host only has to find and construct the extensions for
            // these lookups.
            cMapExtensions oExtensions = new cMapExtensions(null, Dir);
            Assert.NotNull(oExtensions["LORVETEC.Controls.MapEngine.Extensions.cRouteFinder"]);
            Assert.Equal("Buscador de rutas", oExtensions["LORVETEC.Controls.MapEngine.Extensions.cRouteFinder"].GetExtensionName());
            Assert.NotNull(oExtensions["LORVETEC.Controls.MapEngine.Extensions.cNaCU1Browser"]);
        }
    }
}
