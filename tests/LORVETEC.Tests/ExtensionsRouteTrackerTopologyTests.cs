/*
 * Tests the route tracker's spline and stepping and the topology extension's IDCR toolbar, combo
 * box and detaching. The types come straight from the Extensions assembly through aliases. Private
 * fields and methods are set and called by reflection, so the logic can be tested without a map.
 * The last test attaches the topology extension to a real map window on a shown form, then changes
 * the tool after detaching it.
 */
extern alias Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using Xunit;
using cCurve = Extensions::LORVETEC.Graphics.GeomEngine.Spline.cCurve;
using cRouteTracker = Extensions::LORVETEC.Controls.MapEngine.Extensions.cRouteTracker;
using cTopologyExtension = Extensions::LORVETEC.Controls.MapEngine.Extensions.cTopologyExtension;

namespace LORVETEC.Tests
{
    /// <summary>Map extensions 064 (route tracker) and 071 (topology), loaded as the host does from bin/Extensions.</summary>
    public class ExtensionsRouteTrackerTopologyTests
    {
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(ExtensionsRouteTrackerTopologyTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        [Fact]
        public void HostFindsAndCreatesTheExtensions()
        {
            using (cMapExtensions oExtensions = new cMapExtensions(null, Dir))
            {
                Assert.Equal("Seguimiento de rutas", oExtensions["LORVETEC.Controls.MapEngine.Extensions.cRouteTracker"].GetExtensionName());
                Assert.Equal("Topología", oExtensions["LORVETEC.Controls.MapEngine.Extensions.cTopologyExtension"].GetExtensionName());
            }
        }

        [Fact]
        public void RouteSplinePointsAreSpacedAlongTheRoute()
        {
            // A straight 10-long line sampled every 2.5 gives five points, both ends included.
            tPoint3D[] pLine = cCurve.CreateCurve(new[] { new tPoint3D(0, 0, 0), new tPoint3D(10, 0, 0) }, 2.5);
            Assert.Equal(new[] { 0, 2.5, 5, 7.5, 10 }, Array.ConvertAll(pLine, p => Math.Round(p.x, 6)));

            // Three control points: a quadratic Bezier through both ends; t = 0.5 weighs them 1/4, 1/2, 1/4.
            tPoint3D[] pCurve = cCurve.CreateCurve(new[] { new tPoint3D(0, 0, 0), new tPoint3D(5, 10, 0), new tPoint3D(10, 0, 0) }, 3);
            // The curve must pass through both end control points.
            Assert.Equal(0, pCurve[0].x); Assert.Equal(10, pCurve[2].x);
            // At t = 0.5: x = 0/4 + 5/2 + 10/4 = 5 and y = 0/4 + 10/2 + 0/4 = 5.
            Assert.Equal(5, pCurve[1].x, 6); Assert.Equal(5, pCurve[1].y, 6);
        }

        [Fact]
        public void FixedStepCarriesTheLeftoverIntoTheNextSegment()
        {
            using (cRouteTracker oTracker = new cRouteTracker())
            {
                // The first segment is 3 long and the second 7.
                typeof(cRouteTracker).GetField("m_pTrkPoints", Any).SetValue(oTracker,
                    new[] { new tPoint3D(0, 0, 0), new tPoint3D(3, 0, 0), new tPoint3D(10, 0, 0) });
                typeof(cRouteTracker).GetField("StepFixed", Any).SetValue(oTracker, true);
                // A single step ends at x = 5, past the vertex at 3. The step does not stop at the
                // segment end; what is left of it carries on into the second segment.
                Assert.True((bool)typeof(cRouteTracker).GetMethod("UpdateNextStepTracker", Any).Invoke(oTracker, null));
                tPoint3D oPos = (tPoint3D)typeof(cRouteTracker).GetField("m_oPosition", Any).GetValue(oTracker);
                Assert.Equal(5, oPos.x, 6);
            }
        }

        [Fact]
        public void IdcrsGoToButtonsOrComboAndHiddenOnesStayOut()
        {
            using (cTopologyExtension oTopology = new cTopologyExtension())
            {
                // A is a button, B goes into the combo and C is hidden.
                List<cTopologyExtension.cIdcr> lIdcrs = new List<cTopologyExtension.cIdcr>();
                lIdcrs.Add(new cTopologyExtension.cIdcr(5, "A") { ButtonStyle = true });
                lIdcrs.Add(new cTopologyExtension.cIdcr(7, "B"));
                lIdcrs.Add(new cTopologyExtension.cIdcr(9, "C") { Visible = false });
                oTopology.SetIdcrs(lIdcrs, true);

                ToolStrip oBar = (ToolStrip)typeof(cTopologyExtension).GetField("m_tlbToolBar", Any).GetValue(oTopology);
                ToolStripComboBox oCombo = (ToolStripComboBox)typeof(cTopologyExtension).GetField("m_cbComboIDCRs", Any).GetValue(oTopology);
                // Three entries were passed in; the two extra ones have IDs −2 and −1.
                Assert.Equal(5, oTopology.GetIdcrs().Count);	// the two pseudo entries appended
                // Only B, followed by the two extra entries, is in the combo. Hidden C is left
                // out, and button-style A is not listed there.
                Assert.Equal(new object[] { 7, -2, -1 }, new object[] { ((cTopologyExtension.cIdcr)oCombo.Items[0]).ID,
                    ((cTopologyExtension.cIdcr)oCombo.Items[1]).ID, ((cTopologyExtension.cIdcr)oCombo.Items[2]).ID });
                // The button-style entry is placed right after the combo on the toolbar.
                Assert.Equal("A", oBar.Items[oBar.Items.IndexOf(oCombo) + 1].Text);
            }
        }

        [Fact]
        public void RebuiltIdcrListKeepsAValidSelectionAndADefaultButtonShowsItsImage()
        {
            using (cTopologyExtension oTopology = new cTopologyExtension())
            using (System.Drawing.Bitmap oImage = new System.Drawing.Bitmap(16, 16))
            {
                List<cTopologyExtension.cIdcr> lIdcrs = new List<cTopologyExtension.cIdcr>();
                lIdcrs.Add(new cTopologyExtension.cIdcr(5, "A") { ButtonStyle = true, Image = oImage });
                for (int i = 0; i < 4; i++)
                    lIdcrs.Add(new cTopologyExtension.cIdcr(10 + i, "B" + i));
                oTopology.SetIdcrs(lIdcrs, false);

                ToolStrip oBar = (ToolStrip)typeof(cTopologyExtension).GetField("m_tlbToolBar", Any).GetValue(oTopology);
                ToolStripComboBox oCombo = (ToolStripComboBox)typeof(cTopologyExtension).GetField("m_cbComboIDCRs", Any).GetValue(oTopology);
                // A default button that has an image shows both its image and its text.
                Assert.Equal(ToolStripItemDisplayStyle.ImageAndText, oBar.Items[oBar.Items.IndexOf(oCombo) + 1].DisplayStyle);

                // The user picks the last entry; the catalog then changes to one with a single IDCR.
                oCombo.SelectedIndex = 3;
                // Calls the click handler directly, so the extension records the choice just as if
                // the user had clicked.
                typeof(cTopologyExtension).GetMethod("m_cbComboIDCRs_Click", Any).Invoke(oTopology, new object[] { oCombo, EventArgs.Empty });
                oTopology.SetIdcrs(new List<cTopologyExtension.cIdcr> { new cTopologyExtension.cIdcr(20, "C") }, false);
                // Index 3 does not exist in a one-entry list, so the selection has to fall back to
                // the first entry.
                Assert.Equal(0, oCombo.SelectedIndex);
            }
        }

        [Fact]
        public void ChangingTheToolAfterTheExtensionIsDetachedLeavesItAlone()
        {
            using (Form oForm = new Form())
            using (cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI"))
            using (cTopologyExtension oTopology = new cTopologyExtension())
            {
                oMapWnd.Workspace = new c3dWorkspace("Prueba", null);
                oForm.Controls.Add(oMapWnd);
                // The form is shown so the map window has a handle, as it would in the Editor,
                // before the extension attaches.
                oForm.Show();
                oTopology.AttachWindow(oMapWnd);
                oTopology.DetachWindow();
                // Changing the tool after DetachWindow must not reach the extension; the test
                // passes as long as no exception is thrown.
                oMapWnd.UserTool = eUserToolTypes.None;
            }
        }
    }
}
