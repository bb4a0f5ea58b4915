/*
 * Checks the geometry engine's calculations against small hand-worked inputs: matrix transforms,
 * the variable-length integer coding, areas and point tests of multi-part polygons, extents, plane
 * heights, field definitions, the native clipping, buffer and hull helpers, line generalization,
 * frustum tests and a coordinate system round trip. Square builds the closed square rings that
 * several tests combine. Because building an element meets the licence check, the tests work on
 * cParts and plain points. Two forms are constructed only to check their layout.
 */
using System;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void BuildingAnElementAsksTheDongleAndIsRefused()
        {
            // With no dongle present the constructor itself throws, so no element can be built in
            // these tests.
            var ex = Assert.Throws<InvalidOperationException>(() => new cElement());
            Assert.Contains("dongle", ex.Message);
        }

        [Fact]
        public void MatrixRotatesThenTranslatesAndInverts()
        {
            var m = new cMatrix44();
            // Rotation comes first, then translation: (1,0,0) turns 90° about Z to (0,1,0) and
            // then moves by (1,2,3) to (1,3,3).
            m.Rotate(Math.PI / 2, tPoint3D.AxisZ);
            m.Translate(1, 2, 3);
            tPoint3D p = m.Transform(new tPoint3D(1, 0, 0));
            Assert.Equal(1, p.x, 9); Assert.Equal(3, p.y, 9); Assert.Equal(3, p.z, 9);
            // The copy is inverted so m stays as it was; Inverse returns 1 on success, and the
            // inverse takes (1,3,3) back to (1,0,0).
            var inv = new cMatrix44(m);
            Assert.Equal(1, inv.Inverse());
            tPoint3D q = inv.Transform(p);
            Assert.Equal(1, q.x, 9); Assert.Equal(0, q.y, 9); Assert.Equal(0, q.z, 9);
            // A zero x scale makes the matrix singular: Inverse then returns 0 and leaves m as the
            // identity.
            m.Scale(0, 1, 1);
            Assert.Equal(0, m.Inverse());
            Assert.True(m.IsIdentity());
        }

        [Fact]
        public void SdeBinaryIntegersRoundTrip()
        {
            byte[] buf = new byte[16];
            foreach (int v in new[] { 0, 63, -64, 64, -5000, int.MaxValue, int.MinValue + 1 })
            {
                // Each value is written at offset 3 and the byte count returned must equal the
                // steps the reader advances; the values sit either side of 63/64, include a larger
                // negative and reach both int extremes short of int.MinValue.
                int n = GpcHelper.ConvertInt32ToBits(v, buf, 3), steps = 0;
                Assert.Equal(v, GpcHelper.ConvertBitsToInt32(buf, 3, ref steps));
                Assert.Equal(n, steps);
            }
            int s64 = 0;
            GpcHelper.ConvertInt64ToBits(-123456789012345L, buf, 0);
            Assert.Equal(-123456789012345L, GpcHelper.ConvertBitsToInt64(buf, 0, ref s64));
            // -63 fits in one byte, while 64 needs two.
            Assert.Equal(1, GpcHelper.ConvertInt32ToBits(-63, buf, 0));
            Assert.Equal(2, GpcHelper.ConvertInt32ToBits(64, buf, 0));
            // Header byte 5: Z flag (1) read as bit 7, M flag (2) as bit 6.
            byte[] bits = GpcHelper.ConvertByteTo8Bits(1);
            Assert.Equal(1, bits[7]); Assert.Equal(0, bits[6]);
        }

        [Fact]
        public void HolesSubtractFromAreaAndPointInPolygon()
        {
            var g = new cParts();
            // A 10×10 outer ring and a 2×2 ring inside it: the area is 100 − 4 = 96, the inner
            // ring counting as a hole.
            g.Add(new[] { new tPoint3D(0, 0), new tPoint3D(0, 10), new tPoint3D(10, 10), new tPoint3D(10, 0), new tPoint3D(0, 0) }, true);
            g.Add(new[] { new tPoint3D(4, 4), new tPoint3D(6, 4), new tPoint3D(6, 6), new tPoint3D(4, 6), new tPoint3D(4, 4) }, true);
            Assert.Equal(96, g.GetArea(), 9);
            // The point test runs on part 0 alone.
            Assert.True(g[0].IsPointIn2(new tPoint3D(2, 2)));
            Assert.False(g[0].IsPointIn2(new tPoint3D(12, 2)));
            // The extent takes the points of both rings, so it spans 0..10 with area 100, and
            // (5,5) overlaps it although it lies in the hole.
            var e = new cExtent(true, false);
            e.Add(g.pPoints);
            Assert.Equal(100, e.GetArea(), 9);
            Assert.True(e.Overlaps2D(5, 5));
        }

        [Fact]
        public void TriangleHeightAndFarthestExtentPoint()
        {
            // Through these three vertices the plane is z = y, so at (0.25, 0.25) the height is
            // 0.25.
            Assert.Equal(0.25, tPoint3D.GetZproject(new tPoint3D(0, 0, 0), new tPoint3D(1, 0, 0), new tPoint3D(0, 1, 1), new tPoint3D(0.25, 0.25)), 9);
            tPoint3D far;
            // From (2,3) the corners of the 0..10 square lie at squared distances 13, 53, 73 and
            // 113, so (10,10) is the farthest.
            Assert.True(new cExtent(0, 0, 10, 10, 0, 0).GetMaxDistancePoint(new tPoint3D(2, 3, 0), out far));
            Assert.Equal(10, far.x); Assert.Equal(10, far.y);
        }

        [Fact]
        public void PointAddedToTheLastOfSeveralParts()
        {
            cParts g = Square(0, 0, 10);
            g.Add(Square(20, 0, 5).pPoints, true);
            // Each square ring has five points; a bare point goes to the last part, which then has
            // six, the new one at index 5.
            g.Add(30, 30);
            Assert.Equal(6, new cPart(g, 1).NumPoints);
            Assert.Equal(30, new cPart(g, 1).ToPoints()[5].y);
        }

        [Fact]
        public void FieldsDefFindsFieldsByNameOneBased()
        {
            // Lookups ignore case, so "feature" and "FEATURE" find "Feature"; the indexer gives
            // null for an unknown name, and Index counts from 1 and gives -1 when absent.
            var def = new cFieldsDef(new[] { new cFieldDef("shape", ePropertyTypes.Geometry), new cFieldDef("Feature", ePropertyTypes.Integer, 11) });
            Assert.Null(def["absent"]);
            Assert.Equal(11, def["feature"].Width);
            Assert.Equal(2, def.Index("FEATURE"));
            Assert.Equal(-1, def.Index("absent"));
            // "feature" in the second definition matches "Feature" in the first despite case, so
            // the joined list keeps the first spelling and adds only "text".
            var both = cFieldsDef.ConcatTableDef(def, new cFieldsDef(new[] { new cFieldDef("feature", ePropertyTypes.Integer), new cFieldDef("text", ePropertyTypes.String, 32) }));
            Assert.Equal(new[] { "shape", "Feature", "text" }, both.GetFieldNames());
            // An IntegerP value is parsed from '|'-separated text into an int array.
            Assert.Equal(new[] { 1, 2 }, (int[])cFieldDef.ToPropertyValue(ePropertyTypes.IntegerP, "1|2"));
        }

        [Fact]
        public void ProgressAndJustificationFormsReadTheirLayout()
        {
            // The forms are only constructed, never shown, and their laid-out size and control
            // count are read; using disposes each.
            using (var dlg = new cGpcProgressDlg(false))
                Assert.Equal(new System.Drawing.Size(304, 188), dlg.ClientSize);
            using (var ui = new System.Drawing.cJustificationUI())
                Assert.Equal(9, ui.Controls.Count);
        }
    
        /// <summary>
        /// Builds one closed ring that starts and ends on (x0,y0) and goes up the left side first.
        /// </summary>
        static cParts Square(double x0, double y0, double size)
        {
            var g = new cParts();
            g.Add(new[] { new tPoint3D(x0, y0), new tPoint3D(x0, y0 + size), new tPoint3D(x0 + size, y0 + size), new tPoint3D(x0 + size, y0), new tPoint3D(x0, y0) }, true);
            return g;
        }

        [Fact]
        public void NativeHelperClipsBuffersAndHulls()
        {
            // The squares overlap on 5..10 in both axes, 25 units: union 100 + 100 − 25 = 175,
            // intersection 25, a minus b 75.
            cParts a = Square(0, 0, 10), b = Square(5, 5, 10);
            Assert.Equal(175, GpcHelper.ClipGeometry(eSpatialOperationTypes.Join, a, b, 0).GetArea(), 6);
            Assert.Equal(25, a.GpcPolygonClip(eSpatialOperationTypes.Intersection, b, 0).GetArea(), 6);
            Assert.Equal(75, GpcHelper.ClipGeometry(eSpatialOperationTypes.Difference, a, b, 0).GetArea(), 6);

            eGeometryTypes type;
            var pt = new cParts();
            pt.Add(new[] { new tPoint3D(0, 0) }, false);
            // A radius-5 circle has area 25π ≈ 78.54; the range allows for the polygon that
            // approximates it, and the out type turns from Point to Polygon.
            cParts buffer = GpcHelper.BuffGeometry(eGeometryTypes.Point, pt, 5, 20, eEndLineCapBufferStyles.Round, out type);
            Assert.Equal(eGeometryTypes.Polygon, type);
            Assert.InRange(buffer.GetArea(), 78.3, 78.6);

            var cloud = new cParts();
            // The hull is (0,0), (4,1), (5,5), (0,4), with (2,2) and (1,3) inside; the shoelace
            // sum 0 + 15 + 20 + 0 = 35 halves to 17.5.
            cloud.Add(new[] { new tPoint3D(0, 0), new tPoint3D(0, 4), new tPoint3D(5, 5), new tPoint3D(4, 1), new tPoint3D(2, 2), new tPoint3D(1, 3) }, false);
            Assert.Equal(17.5, GpcHelper.ConvexHull(eGeometryTypes.Point, cloud, out type).GetArea(), 6);
        }

        [Fact]
        public void GeneralizeLeavesTheSourcePointsAsTheyWere()
        {
            // The first point is farther from the origin than the last.
            var line = new tPoint3D[9];
            // x runs from 8 down to 0 while y alternates 0 and 0.1.
            for (int i = 0; i < 9; i++) line[i] = new tPoint3D(8 - i, (i % 2) * 0.1);
            var g = new cParts();
            // A clone goes in so line stays as the reference; equal points afterwards show
            // Generalize left the source points where they were.
            g.Add((tPoint3D[])line.Clone(), false);
            g.Generalize(eGeneralizingModes.ChordTube, 100);
            Assert.Equal(line, g.pPoints);
        }

        [Fact]
        public void ChordGeneralizeBelowFiftyKeepsEveryPoint()
        {
            var line = new[] { new tPoint3D(0, 0), new tPoint3D(1, 1), new tPoint3D(2, 0), new tPoint3D(3, 1), new tPoint3D(4, 0) };
            // With 10 as the value all five zigzag points come back unchanged.
            Assert.Equal(line, cPart.Generalize(eGeneralizingModes.Chord, 10, line, 0, 5));
        }

        [Fact]
        public void ChordGeneralizeKeepsTheLastPoint()
        {
            var ring = new tPoint3D[7];
            // Six points on a unit circle around (10,10) at 0 to 5 radians, closed by repeating
            // the first.
            for (int i = 0; i < 6; i++) ring[i] = new tPoint3D(10 + Math.Cos(i), 10 + Math.Sin(i));
            ring[6] = ring[0];
            tPoint3D[] pts = cPart.Generalize(eGeneralizingModes.Chord, 250, ring, 0, 7);
            // At 250 the ring keeps its start, its last distinct point and the closing point.
            Assert.Equal(new[] { ring[0], ring[5], ring[6] }, pts);
        }

        [Fact]
        public void PerpendicularSegmentsAreNotAligned()
        {
            // 0 for a horizontal and a vertical segment; 1 for two horizontal segments even though
            // they lie on different lines, y = 0 and y = 5.
            Assert.Equal(0, cLine.Aligned(new tPoint3D(0, 0), new tPoint3D(1, 0), new tPoint3D(5, 5), new tPoint3D(5, 6)));
            Assert.Equal(1, cLine.Aligned(new tPoint3D(0, 0), new tPoint3D(1, 0), new tPoint3D(5, 5), new tPoint3D(6, 5)));
        }

        [Fact]
        public void ConcatWithoutSharedPointJoinsTheNearEnds()
        {
            // The parts share no point; (1,0), the end of the first, is nearest (2,0), the end of
            // the second, so the second is reversed and appended: x = 0, 1, 2, 5.
            tPoint3D[] pts = cPart.ConcatPoints(new[] { new tPoint3D(0, 0), new tPoint3D(1, 0) }, new[] { new tPoint3D(5, 0), new tPoint3D(2, 0) });
            Assert.Equal(new[] { 0.0, 1, 2, 5 }, Array.ConvertAll(pts, p => p.x));
        }

        [Fact]
        public void FrustumDoesNotContainASphereAcrossAPlane()
        {
            var f = new cFrustum(new double[,] { { -1, 0, 0, 1 }, { 1, 0, 0, 1 }, { 0, 1, 0, 1 }, { 0, -1, 0, 1 }, { 0, 0, -1, 10 }, { 0, 0, 1, -1 } });
            // The sphere at (0,0,5) with radius 0.5 lies inside; moved to x = 0.9 it reaches x =
            // 1.4, past the x <= 1 plane, and a sphere only partly inside is not contained.
            Assert.True(f.Contains(0, 0, 5, 0.5));
            Assert.False(f.Contains(0.9, 0, 5, 0.5));
        }

        [Fact]
        public void FrustumCornersLieOnTheirBoundPlanes()
        {
            // A box, rows right..front: x <= 1, x >= -1, y >= -1, y <= 1, z <= 10, z >= 1.
            var f = new cFrustum(new double[,] { { -1, 0, 0, 1 }, { 1, 0, 0, 1 }, { 0, 1, 0, 1 }, { 0, -1, 0, 1 }, { 0, 0, -1, 10 }, { 0, 0, 1, -1 } });
            tPoint3D[] pts;
            // One point comes back for each bound plane; the normal % that point must equal the
            // plane's distance, so each point satisfies its own plane's equation.
            cPlane[] planes = f.GetBoundPlanes(out pts);
            for (int i = 0; i < 6; i++)
                Assert.Equal(planes[i].Distance, planes[i].Normal % pts[i], 6);
        }

        [Fact]
        public void UtmAndGeographicTransformBothWays()
        {
            // Madrid, Puerta del Sol, in ETRS89 UTM 30N (EPSG 25830) and geographic ETRS89 (4258).
            double x = 440291.4, y = 4474254.3;
            // Going to geographic, x becomes longitude and y latitude in degrees, checked to 4
            // decimals; the way back must return the UTM metres to 3 decimals.
            SystemConverter.TransformSRS(25830, 4258, ref x, ref y);
            Assert.Equal(-3.70379, x, 4); Assert.Equal(40.41677, y, 4);
            SystemConverter.TransformSRS(4258, 25830, ref x, ref y);
            Assert.Equal(440291.4, x, 3); Assert.Equal(4474254.3, y, 3);
        }
    }
}
