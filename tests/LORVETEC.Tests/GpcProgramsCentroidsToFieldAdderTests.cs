/*
 * Tests eight GPC program DLLs by loading each from the build output folder through reflection,
 * the way the Geoprocessor finds them. It then checks that every parameter survives a write and
 * read of the workflow XML, that an input holding no file surfaces as an exception, and a few
 * internal rules of the eliminator and the field adder. Load, Call, Set and Modules reach types
 * and members this project does not reference at compile time. Every test therefore needs the DLLs
 * already built into bin/GpcPrograms. Write gives the XML text the round-trip test compares.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
    /// <summary>GPC programs 025-032, loaded as the Geoprocessor does: by DLL path from bin/GpcPrograms.</summary>
    public class GpcProgramsCentroidsToFieldAdderTests
    {
        /// <summary>
        /// Takes the test assembly's location from CodeBase as a local path, climbs three folders
        /// and enters bin/GpcPrograms; GetFullPath resolves the ".." steps. If the output layout
        /// changes, LoadFile in Load throws because no file is found.
        /// </summary>
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(GpcProgramsCentroidsToFieldAdderTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "GpcPrograms"));

        /// <summary>First exported IGpcProgram of the DLL, built and initialised (cGpcProgram.CreateProgram).</summary>
        static IGpcProgram Load(string sDll)
        {
            // IsSubclassOf matches only types that derive from IGpcProgram as a base class. The
            // first match is returned; a DLL with none gives null, which the round-trip test
            // asserts against.
            foreach (Type t in Assembly.LoadFile(Path.Combine(Dir, sDll + ".dll")).GetExportedTypes())
                if (t.IsSubclassOf(typeof(IGpcProgram)))
                {
                    IGpcProgram p = (IGpcProgram)Activator.CreateInstance(t);
                    // Both arguments are null because no host exists in the tests; each program is
                    // initialised before it is handed out.
                    p.InitObject(null, null);
                    return p;
                }
            return null;
        }

        static object Call(object o, string sMethod, params object[] args)
        {
            // Finds an instance method by name, public or not, and returns its result boxed. An
            // overloaded name makes GetMethod throw, and a missing one gives null, so Invoke
            // fails.
            return o.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
        }

        static void Set(object o, string sProperty, object value)
        {
            o.GetType().GetProperty(sProperty).SetValue(o, value, null);
        }

        static Array Modules(IGpcProgram p, string sNested, params object[] modules)
        {
            // Builds an array of the program's own nested element type rather than object[].
            // Array.Copy casts each module and throws InvalidCastException if one is not of that
            // type.
            Array a = Array.CreateInstance(p.GetType().GetNestedType(sNested, BindingFlags.Public | BindingFlags.NonPublic), modules.Length);
            Array.Copy(modules, a, modules.Length);
            return a;
        }

        /// <summary>The workflow file's form: a GeoProcessorNode holding the program's GpcProgram element.</summary>
        static string Write(IGpcProgram p)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(sw);
            // The program element is written inside a GeoProcessorNode element. Flush must run
            // before the StringWriter is read, or buffered output would be missing from the text.
            w.WriteStartElement("GeoProcessorNode");
            p.Serialize(w, true);
            w.WriteEndElement();
            w.Flush();
            return sw.ToString();
        }

        [Theory]
        [InlineData("TcGpcCentroidsGenerator")]
        [InlineData("TcGpcCleaner")]
        [InlineData("TcGpcDissolver")]
        [InlineData("TcGpcEliminator")]
        [InlineData("TcGpcExploder")]
        [InlineData("TcGpcExtractor")]
        [InlineData("TcGpcFeatureChanger")]
        [InlineData("TcGpcFieldAdder")]
        public void ParametersRoundTripThroughTheWorkflowFile(string sDll)
        {
            IGpcProgram p = Load(sDll);
            Assert.NotNull(p);
            Assert.False(string.IsNullOrEmpty(p.GetTitle()));
            foreach (cProperty oParameter in p.Parameters)
            {
                object v = oParameter.Value;
                // Every parameter is changed by its type: bool is negated, int gets +7, double
                // +1.5, string +"x". An enum at index 0 moves to index 1 and any other moves to
                // index 0; for example, index 3 becomes index 0. Enums with one value and other
                // types are left as they are.
                if (v is bool) oParameter.Value = !(bool)v;
                else if (v is int) oParameter.Value = (int)v + 7;
                else if (v is double) oParameter.Value = (double)v + 1.5;
                else if (v is string) oParameter.Value = (string)v + "x";
                else if (v is Enum && Enum.GetValues(v.GetType()).Length > 1)
                    oParameter.Value = Enum.GetValues(v.GetType()).GetValue(Array.IndexOf(Enum.GetValues(v.GetType()), v) == 0 ? 1 : 0);
            }
            // Replaces the "x"-suffixed value the string rule gave DissolveField with a plain
            // field name.
            if (sDll == "TcGpcDissolver")
                p.GetParameter("DissolveField").Value = "PARCELA";
            // Module chains and field lists: built-in modules, made as the property pages make them.
            if (sDll == "TcGpcCleaner")
                p.GetParameter("CleanerModules").Value = Modules(p, "IGpcCleanerModule",
                    Call(p, "CreateNewModule", "Corrector de Picos"), Call(p, "CreateNewModule", "Corrector de Islas"));
            // The eliminator gets a surface criterion with Area 12.5 and a chain of two
            // eliminators, the first filtered by an SQL condition.
            if (sDll == "TcGpcEliminator")
            {
                object oCriteria = Call(p, "CreateNewCriteria", "Superficie");
                Set(oCriteria, "Area", 12.5);
                object oEliminator = Call(p, "CreateNewEliminator", "Alfanumérico");
                Set(oEliminator, "SQLWhere", "CODE = 3");
                p.GetParameter("SelectionCriteriaModule").Value = oCriteria;
                p.GetParameter("EliminatorModules").Value = Modules(p, "IGPCEliminatorModule", oEliminator, Call(p, "CreateNewEliminator", "Superficie"));
            }
            if (sDll == "TcGpcFieldAdder")
            {
                // The cNewField arguments are name, type, width 12, decimals 3 and default value
                // 0.5.
                Type tField = p.GetType().GetNestedType("cNewField", BindingFlags.NonPublic);
                p.GetParameter("NewFields").Value = Modules(p, "cNewField",
                    Activator.CreateInstance(tField, "AREA", ePropertyTypes.Double, 12, 3, (object)0.5));
            }
            string sXml = Write(p);
            // A freshly loaded program must write different XML, which proves at least one change
            // reached the file.
            Assert.NotEqual(Write(Load(sDll)), sXml);

            IGpcProgram q = Load(sDll);
            // MoveToContent puts the reader on GeoProcessorNode, the element Write opened, before
            // the new instance reads it.
            XmlTextReader r = new XmlTextReader(new StringReader(sXml));
            r.MoveToContent();
            q.Serialize(r);
            // Writing the read instance must reproduce the text exactly, so any parameter dropped
            // or altered on reading shows up as a difference.
            Assert.Equal(sXml, Write(q));
        }

        [Theory]
        [InlineData("TcGpcCentroidsGenerator")]
        [InlineData("TcGpcEliminator")]
        public void AFailedFileReachesTheCallerWithoutAProgressDialog(string sDll)
        {
            IGpcProgram p = Load(sDll);
            // The eliminator gets its modules first, so the failure can only come from the result
            // that holds no file.
            if (sDll == "TcGpcEliminator")
            {
                p.GetParameter("SelectionCriteriaModule").Value = Call(p, "CreateNewCriteria", "Superficie");
                p.GetParameter("EliminatorModules").Value = Modules(p, "IGPCEliminatorModule", Call(p, "CreateNewEliminator", "Superficie"));
            }
            // A result that holds no file fails on its first read.
            Assert.ThrowsAny<NullReferenceException>(() => p.DoProcess(new[] { new cGpcResult(null, "", "", null) }, null, null));
        }

        /// <summary>The eliminator guarding the contour passes a file with no parcels through, to an empty result.</summary>
        [Fact]
        public void EliminatorGuardingTheContourPassesAnEmptyFile()
        {
            IGpcProgram p = Load("TcGpcEliminator");
            p.GetParameter("SelectionCriteriaModule").Value = Call(p, "CreateNewCriteria", "Superficie");
            p.GetParameter("EliminatorModules").Value = Modules(p, "IGPCEliminatorModule", Call(p, "CreateNewEliminator", "Superficie"));
            // GuardContour is switched on over an input whose element list is empty and which has
            // one integer CODE field.
            p.GetParameter("GuardContour").Value = true;
            cFieldsDef oDef = new cFieldsDef();
            oDef.Add(new cFieldDef("CODE", ePropertyTypes.Integer));
            cGpcResult[] aResults = p.DoProcess(new[] { new cGpcResult(new cGisFile(new cElements(), false, oDef, false), "", "", null) }, null, null);
            // No parcels go in, so the single result must hold zero elements rather than fail.
            Assert.Equal(0, aResults[0].GisFile.FeatureCursor.NumElements);
        }

        [Fact]
        public void BorderEliminatorJoinsACommonBorderThatWrapsPastTheRingStart()
        {
            // A 1x2 ring starting halfway up its left side, which it shares whole with a neighbour.
            tPoint3D[] pA = { new tPoint3D(0, 1), new tPoint3D(0, 2), new tPoint3D(1, 2), new tPoint3D(1, 0), new tPoint3D(0, 0), new tPoint3D(0, 1) };
            // Ring A shares x = 0 from (0,0) to (0,2) with ring B. In A that stretch runs from
            // index 4 (0,0) through index 5/0 (0,1) to index 1 (0,2), so it crosses the ring's
            // start.
            tPoint3D[] pB = { new tPoint3D(-1, 0), new tPoint3D(-1, 2), new tPoint3D(0, 2), new tPoint3D(0, 0), new tPoint3D(-1, 0) };
            Type t = Assembly.LoadFile(Path.Combine(Dir, "TcGpcEliminator.dll")).GetType("LORVETEC.Graphics.GeomEngine.GpcPrograms.cBorderEliminator", true);
            cPart oA = new cPart(pA, 0, pA.Length);
            // The method is looked up by its exact parameter types because it is static and
            // non-public.
            object lBorders = t.GetMethod("GetCommonBorders", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(cPart), typeof(cPart) }, null)
                .Invoke(null, new object[] { oA, new cPart(pB, 0, pB.Length) });
            // The border is reported as start index 4 and end index 1. The end is lower than the
            // start because the stretch wraps.
            Assert.Equal(new[] { 4, 1 }, (System.Collections.Generic.List<int>)lBorders);
            object lLengths = t.GetMethod("GetStretchLenghts", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(cPart), lBorders.GetType() }, null)
                .Invoke(null, new object[] { oA, lBorders });
            // One stretch is expected, with length 2.0: 1 from (0,0) to (0,1) plus 1 from (0,1) to
            // (0,2).
            Assert.Equal(new[] { 2.0 }, (System.Collections.Generic.List<double>)lLengths);
        }

        [Fact]
        public void FieldAdderNewFieldGivesItsDefinitionWithoutTheDefaultValue()
        {
            IGpcProgram p = Load("TcGpcFieldAdder");
            object oField = Activator.CreateInstance(p.GetType().GetNestedType("cNewField", BindingFlags.NonPublic),
                "AREA", ePropertyTypes.Double, 12, 3, (object)0.5);
            cFieldDef oDef = (cFieldDef)Call(oField, "ToFieldDef");
            Assert.Equal("AREA", oDef.Name);
            Assert.Equal(ePropertyTypes.Double, oDef.Type);
            Assert.Equal(12, oDef.Width);
            Assert.Equal(3, oDef.Decimals);
            // Name, type, width and decimals are carried into the definition, but the 0.5 given to
            // the constructor does not become DefaultValue.
            Assert.Null(oDef.DefaultValue);
        }
    }
}
