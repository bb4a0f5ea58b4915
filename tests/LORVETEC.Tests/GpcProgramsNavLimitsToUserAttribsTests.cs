extern alias GpcPrograms;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using LORVETEC.Graphics.GeomEngine;
using GpcPrograms::LORVETEC.Graphics.GeomEngine.GpcPrograms;
using Xunit;

namespace LORVETEC.Tests
{
    /// <summary>GPC programs 041-049: each one's parameters as a workflow file keeps them, its pages, and the rules that run without a new element.</summary>
    public class GpcProgramsNavLimitsToUserAttribsTests
    {
        /// <summary>The program's parameters written as the workflow writes a program node, read into a new program.</summary>
        readonly System.Collections.Generic.HashSet<string> titles = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// xUnit makes a new class instance for each test, so titles fills per test method, and one
        /// test can round-trip each program type only once.
        /// </summary>
        T RoundTrip<T>(T prg, Action<T> set) where T : IGpcProgram, new()
        {
            // Initialised before set runs, because set reads parameters through GetParameter.
            prg.InitObject(null, null);
            set(prg);
            Assert.True(titles.Add(prg.GetTitle()));    // each program answers from its own string table
            // Every property page is created and disposed, so a page that cannot open fails the
            // test here.
            foreach (IPropertyPage page in prg.GetPropertyPages()) page.Dispose();
            StringWriter sw = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(sw);
            // The program's XML goes inside a node element, as the workflow file writes a program
            // node.
            w.WriteStartElement("Node"); prg.Serialize(w, true); w.WriteEndElement(); w.Flush();
            T back = new T();
            // The read goes into a newly initialised program, so any value that matches came
            // through the XML.
            back.InitObject(null, null);
            XmlTextReader r = new XmlTextReader(new StringReader(sw.ToString()));
            r.MoveToContent();
            back.Serialize(r);
            return back;
        }

        [Fact]
        public void ProgramParametersReadBackFromTheWorkflowAndPagesOpen()
        {
            Assert.Equal("/d/nav.mdb", RoundTrip(new cGPCNavLimitsProcessor(), p => p.GetParameter("DataBase").Value = "/d/nav.mdb").GetParameter("DataBase").Value);
            // The normalizer has no parameters, and it must still write and read back with none.
            Assert.Empty(RoundTrip(new cGpcNormalizer(), p => { }).Parameters);
            Assert.Equal(7, RoundTrip(new cGPCPointsToLineConverter(), p => p.GetParameter("DummyParam2").Value = 7).GetParameter("DummyParam2").Value);
            Assert.Equal(true, RoundTrip(new cGpcSorter(), p => p.GetParameter("InverseOrder").Value = true).GetParameter("InverseOrder").Value);
            cGpcSpatialFilter sf = RoundTrip(new cGpcSpatialFilter(), p => { p.GetParameter("SfMethod").Value = 3; p.GetParameter("StrSQLWhere").Value = "[AREA] > 10"; });
            Assert.Equal(3, sf.GetParameter("SfMethod").Value);
            Assert.Equal("[AREA] > 10", sf.GetParameter("StrSQLWhere").Value);
            cGpcTinMaker tin = RoundTrip(new cGpcTinMaker(), p => { p.GetParameter("OutputFileName").Value = "/d/t.mdt"; p.GetParameter("ForceCDT").Value = 1; });
            Assert.Equal("/d/t.mdt", tin.GetParameter("OutputFileName").Value);
            Assert.Equal(1, tin.GetParameter("ForceCDT").Value);
            Assert.Empty(RoundTrip(new cGpcTopology(), p => { }).Parameters);
            cGpcTransformer tr = RoundTrip(new cGpcTransformer(), p => { p.GetParameter("xOffset").Value = 2.5; p.GetParameter("zScale").Value = 0.5; p.GetParameter("OutputSRS").Value = 25830; });
            Assert.Equal(2.5, tr.GetParameter("xOffset").Value);
            Assert.Equal(0.5, tr.GetParameter("zScale").Value);
            Assert.Equal(25830, tr.GetParameter("OutputSRS").Value);
        }

        [Fact]
        public void UserAttributeModulesReadBackWithTheirExpression()
        {
            cGPCUserAttribsComposer c = RoundTrip(new cGPCUserAttribsComposer(), p =>
            {
                // The first registered module must be an expression attribute, or this cast
                // throws.
                cExpressionAttrib m = (cExpressionAttrib)p.CreateNewModule(p.GetRegisteredModules()[0]);
                m.Expression = "[AREA] * 2"; m.BufferType = cExpressionAttrib.eBufferType.Integer; m.DataSize = 4; m.Name = "area2";
                p.GetParameter("AttribModules").Value = new cGPCUserAttribsComposer.IGPCUserAttrib[] { m };
            });
            // The module is read back into a new object, so all four properties must have been
            // written.
            cExpressionAttrib back = (cExpressionAttrib)((cGPCUserAttribsComposer.IGPCUserAttrib[])c.GetParameter("AttribModules").Value)[0];
            Assert.Equal("[AREA] * 2", back.Expression);
            Assert.Equal(cExpressionAttrib.eBufferType.Integer, back.BufferType);
            Assert.Equal(4, back.DataSize);
            Assert.Equal("area2", back.Name);
        }

        [Fact]
        public void SorterPutsTheLargestAreaFirstUnlessInverseOrder()
        {
            // _cElementArea and the comparers are non-public nested types found by name, so
            // renaming any of them breaks the lookup.
            Type tArea = typeof(cGpcSorter).GetNestedType("_cElementArea", BindingFlags.NonPublic);
            Func<string, int[]> sort = sComparer =>
            {
                Array a = Array.CreateInstance(tArea, 3);
                // Areas 5, 9 and 0 at indices 0, 1 and 2: largest first gives 1, 0, 2 and smallest
                // first gives 2, 0, 1.
                double[] pAreas = { 5.0, 9.0, 0.0 };
                for (int i = 0; i < 3; i++) a.SetValue(Activator.CreateInstance(tArea, i, pAreas[i]), i);
                Array.Sort(a, (System.Collections.IComparer)Activator.CreateInstance(typeof(cGpcSorter).GetNestedType(sComparer, BindingFlags.NonPublic)));
                int[] pIx = new int[3];
                // Index is the element's position before sorting, so the array it returns is the
                // sorted order.
                for (int i = 0; i < 3; i++) pIx[i] = (int)tArea.GetField("Index").GetValue(a.GetValue(i));
                return pIx;
            };
            Assert.Equal(new[] { 1, 0, 2 }, sort("_cComparerByAreaINV"));   // InverseOrder false
            Assert.Equal(new[] { 2, 0, 1 }, sort("_cComparerByAreaNMR"));   // InverseOrder true
        }
    }
}
