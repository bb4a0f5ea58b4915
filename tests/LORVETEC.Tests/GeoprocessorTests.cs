using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GeoProcessor;
using Xunit;
using T = LORVETEC.Graphics.GeomEngine.GeoProcessor.IGeoProcessorNode.eGeoProcessorTypes;

namespace LORVETEC.Tests
{
    /// <summary>A GPC program the control loads from this assembly's file, as it loads any program DLL.</summary>
    public class TestGpcProgram : IGpcProgram
    {
        public override string GetTitle() { return "Test"; }
        public override string GetCategoryName() { return "Test"; }
        public override cFieldsDef GetParametersDef() { cFieldsDef d = new cFieldsDef(); d.Add(new cFieldDef("Tolerance", ePropertyTypes.Double)); return d; }
        /// <summary>
        /// The default of 1.0 differs from the 2.5 set in the round-trip test, so a value lost on
        /// reading would show there.
        /// </summary>
        public override void InitializeParameters() { GetParameter("Tolerance").Value = 1.0; }
        /// <summary>
        /// The program passes its input through unchanged; the tests only need it to load and keep
        /// parameters.
        /// </summary>
        public override cGpcResult[] DoProcess(cGpcResult[] p, cEcfConfiguration e, cGpcProgressDlg d) { return p; }
        public override IPropertyPage[] GetPropertyPages() { return new IPropertyPage[0]; }
    }

    public class GeoprocessorTests
    {
        static IGeoProcessorNode Link(cGeoProcessorCtrl c, int x0, int y0, int x1, int y1)
        {
            // The rectangle holds only the bounding box of the link, so m_iOrderFigure keeps its
            // direction: 0 rightward with y growing, 3 rightward with y shrinking, 1 leftward with
            // y growing, and 2 leftward with y shrinking.
            var l = (cGpcLink)c.Nodes.Add(T.Link, Rectangle.FromLTRB(Math.Min(x0, x1), Math.Min(y0, y1), Math.Max(x0, x1), Math.Max(y0, y1)));
            l.m_iOrderFigure = x1 >= x0 ? (y1 >= y0 ? 0 : 3) : (y1 >= y0 ? 1 : 2);
            return l;
        }

        [Fact]
        public void WorkflowWrittenByTheControlReadsBackWithNodesLinksAndProgramParameters()
        {
            string file = Path.Combine(Path.GetTempPath(), "gpc_roundtrip.cgprc");
            using (var c = new cGeoProcessorCtrl())
            {
                var src = (cGpcSourceData)c.Nodes.Add(T.Source, new Rectangle(20, 20, 60, 40));
                src.SourceName = "roads.shp";
                var prg = (cGpcProgram)c.Nodes.Add(T.Program, new Rectangle(140, 20, 60, 40));
                prg.ProgramName = typeof(TestGpcProgram).Assembly.Location;
                prg.Program.GetParameter("Tolerance").Value = 2.5;
                var outp = (cGpcOutputData)c.Nodes.Add(T.Output, new Rectangle(260, 20, 60, 40));
                outp.OutputName = "out.shp";
                // Each link runs from a node's right edge (x 20 + 60 = 80) to the next node's left
                // edge (x 140), at mid-height y 40. UpdateLinks then resolves which nodes each
                // link touches.
                Link(c, 80, 40, 140, 40); Link(c, 200, 40, 260, 40);
                c.Nodes.UpdateLinks();
                Assert.Same(prg, src.RightLink.RightLink);
                c.SaveToFile(file);
            }
            using (var c = new cGeoProcessorCtrl())
            {
                Assert.True(c.OpenFromFile(file));
                // The count includes the links: 3 nodes plus 2 links gives 5.
                Assert.Equal(5, c.Nodes.Count);
                var src = (cGpcSourceData)c.Nodes.GetNodes(typeof(cGpcSourceData))[0];
                var prg = (cGpcProgram)src.RightLink.RightLink;
                Assert.Equal("roads.shp", src.SourceName);
                // The stored 2.5 must win over the 1.0 that InitializeParameters sets when the
                // program is loaded.
                Assert.Equal(2.5, prg.Program.GetParameter("Tolerance").Value);
                Assert.Equal("out.shp", ((cGpcOutputData)prg.RightLink.RightLink).OutputName);
                Assert.True(c.Nodes.IsValid());
            }
        }

        [Fact]
        public void CommandLineRedefinesSourceAndOutputNamesButNotParameterOutputs()
        {
            using (var c = new cGeoProcessorCtrl())
            {
                var s1 = (cGpcSourceData)c.Nodes.Add(T.Source, new Rectangle(20, 20, 60, 40));
                var o1 = (cGpcOutputData)c.Nodes.Add(T.Output, new Rectangle(260, 20, 60, 40));
                var o2 = (cGpcOutputData)c.Nodes.Add(T.Output, new Rectangle(260, 100, 60, 40));
                o1.OutputName = o2.OutputName = "old.shp";
                o2.WorkAsParameter = true;
                // The source and output names are replaced, except on an output marked
                // WorkAsParameter, which keeps "old.shp". The table entry sets the source's
                // Description.
                c.RedefineParameters("new.shp", "result.shp", new Hashtable { { "Description", "night run" } });
                Assert.Equal("new.shp", s1.SourceName);
                Assert.Equal("result.shp", o1.OutputName);
                Assert.Equal("old.shp", o2.OutputName);
                Assert.Equal("night run", s1.Description);
            }
        }

        [Fact]
        public void NodePagesOpenWithTheNodeSettingsAndWriteEditsBack()
        {
            using (var c = new cGeoProcessorCtrl())
            {
                var src = (cGpcSourceData)c.Nodes.Add(T.Source, new Rectangle(20, 20, 60, 40));
                src.SourceName = "roads.shp";
                var outp = (cGpcOutputData)c.Nodes.Add(T.Output, new Rectangle(260, 20, 60, 40));
                outp.OutputName = "out.shp";
                var j = (cGpcJunction)c.Nodes.Add(T.Junction, new Rectangle(100, 20, 40, 40));
                foreach (IGeoProcessorNode n in new IGeoProcessorNode[] { src, outp, j })
                {
                    IPropertyPage p = n.GetPropertyPages()[0];
                    // A page freshly initialised from its node must not report changes.
                    p.Initialize();
                    Assert.False(p.IsDirty());
                }
                IPropertyPage page = outp.GetPropertyPages()[0];
                page.Initialize();
                // The control is found by its designer name, so renaming txtOutputName breaks this
                // test.
                page.Controls.Find("txtOutputName", true)[0].Text = "new.shp";
                Assert.True(page.IsDirty());
                // UpdateData writes the edited name back to the node.
                page.UpdateData();
                Assert.Equal("new.shp", outp.OutputName);
            }
        }

        [Fact]
        public void JunctionPairsFiltersWithBranchesUnlessCloningAndKeepsTheStreamOnTheRemainBranch()
        {
            using (var c = new cGeoProcessorCtrl())
            {
                var j = (cGpcJunction)c.Nodes.Add(T.Junction, new Rectangle(100, 20, 40, 40));
                // The junction's left edge is x 100 and its right edge x 140 at mid-height y 40.
                // One link comes in, and two go out to y 20 and y 80.
                Link(c, 40, 40, 100, 40); Link(c, 140, 40, 200, 20); Link(c, 140, 40, 200, 80);
                c.Nodes.UpdateLinks();
                Assert.Equal(2, j.RightLinks.Count);
                string remain = ResourceHelper.GetString("GeoProcessor.PromptRemainFilter");
                // With two branches a single condition is invalid; the remain filter completes the
                // pair.
                j.Filters.Add("feature = 3");
                Assert.False(j.IsValid());
                j.Filters.Add(remain);
                Assert.True(j.IsValid());
                // A lone cloner entry passes validation with two branches and switches
                // FilterClonerMode on.
                j.Filters.Clear(); j.Filters.Add(ResourceHelper.GetString("GeoProcessor.PromptRemainCloner"));
                Assert.True(j.FilterClonerMode && j.IsValid());

                j.Filters.Clear(); j.Filters.Add(remain);
                var stream = new[] { new cGpcResult(new cGisFile(new cElements(), false, new cFieldsDef(), false), "north", "roads", null),
                                     new cGpcResult(new cGisFile(new cElements(), false, new cFieldsDef(), false), "south", "rivers", null) };
                // Branch 0 carries the remain filter, so both results come through in order with
                // their output paths and features kept.
                cGpcResult[] branch = j.MyProcess(stream, 0, false, false, null);
                Assert.Equal(new[] { "north", "south" }, Array.ConvertAll(branch, r => r.OutputPath));
                Assert.Equal("rivers", branch[1].OutputFeature);
                j.Dispose();
            }
        }
    }
}
