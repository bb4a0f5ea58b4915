/*
 * Checks that several GPC programs keep their parameters through the workflow XML and follow their
 * rules: composer field tables and string functions, the database field editor, generalizer
 * tolerance, duplicate-hole detection and filter conditions. The programs are referenced under the
 * GpcPrograms alias, so their namespace is reached through the GpcPrograms:: prefix. Program
 * builds and initialises an instance. RoundTrip writes it inside a node element and reads the text
 * into a second instance of the same type.
 */
extern alias GpcPrograms;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using LORVETEC.Graphics.GeomEngine;
using GpcPrograms::LORVETEC.Graphics.GeomEngine.GpcPrograms;
using Xunit;
using Composer = GpcPrograms::LORVETEC.Graphics.GeomEngine.GpcPrograms.cGPCFieldComposer;

namespace LORVETEC.Tests
{
    /// <summary>GPC programs 033-040: parameters as the workflow file keeps them, and the rules they run on.</summary>
    public class GpcProgramsFieldComposerToMultiPartTests
    {
        static IGpcProgram Program(Type t)
        {
            var p = (IGpcProgram)Activator.CreateInstance(t);
            p.InitObject(null, null);
            return p;
        }

        /// <summary>Writes the program inside its node element, as cGpcProgram does, and reads it into a new instance.</summary>
        static IGpcProgram RoundTrip(IGpcProgram p)
        {
            var sw = new StringWriter();
            var w = new XmlTextWriter(sw);
            w.WriteStartElement("GeoProcessorNode");
            p.Serialize(w, true);
            w.WriteEndElement();
            w.Flush();
            var r = new XmlTextReader(new StringReader(sw.ToString()));
            r.MoveToContent();
            // The reading instance is new and initialised, so its values can come only from the
            // XML.
            IGpcProgram q = Program(p.GetType());
            q.Serialize(r);
            return q;
        }

        /// <summary>
        /// The SQLWhere value holds '&lt;', '&amp;' and quotes, so it reads back equal only if
        /// writing escapes them and reading restores them.
        /// </summary>
        [Theory]
        [InlineData(typeof(cGpcFilter), "SQLWhere", "ANCHO > 3 AND TIPO = '<B&C>'")]
        [InlineData(typeof(cGpcGeneralizer), "Tolerance", 0.125)]
        [InlineData(typeof(cGpcHoleMaker), "RptAutonulled", 0)]
        [InlineData(typeof(cGpcHoleRemover), "EliminateDuplicates", true)]
        public void ScalarParametersReadBackFromTheWorkflowXml(Type tProgram, string sName, object oValue)
        {
            IGpcProgram p = Program(tProgram);
            // The value must differ from the default first, so an unchanged default cannot pass
            // the round trip by accident.
            Assert.NotEqual(oValue, p.GetParameter(sName).Value);
            p.GetParameter(sName).Value = oValue;
            Assert.Equal(oValue, RoundTrip(p).GetParameter(sName).Value);
        }

        [Fact]
        public void ListAndFlagParametersReadBackFromTheWorkflowXml()
        {
            IGpcProgram p = Program(typeof(cGPCFieldRemover));
            p.GetParameter("FieldsToRemove").Value = new[] { "ALTURA", "NOMBRE" };
            Assert.Equal(new[] { "ALTURA", "NOMBRE" }, (string[])RoundTrip(p).GetParameter("FieldsToRemove").Value);

            p = Program(typeof(cGpcJoiner));
            p.GetParameter("JoinCriterion").Value = cGpcJoiner.eJoinCriterion.ByPath;
            // Two flags are combined so that the flags enum must keep both bits through the XML.
            p.GetParameter("JoinFlags").Value = cGpcJoiner.eJoinFlags.UsePathAsFeatureName | cGpcJoiner.eJoinFlags.ClearResultPath;
            IGpcProgram q = RoundTrip(p);
            Assert.Equal(cGpcJoiner.eJoinCriterion.ByPath, q.GetParameter("JoinCriterion").Value);
            Assert.Equal(cGpcJoiner.eJoinFlags.UsePathAsFeatureName | cGpcJoiner.eJoinFlags.ClearResultPath, q.GetParameter("JoinFlags").Value);
        }

        [Fact]
        public void ComposerFieldsReadBackAndMergeIntoTheOutputTableDef()
        {
            // One new field and one existing field are defined; the existing field takes its data
            // from the column "NAME" but is named "NOMBRE".
            var filter = new Composer.cFeatureFilter();
            filter.FieldDefinitions = new Composer.IFieldDefinition[] {
                new Composer.cNewField("ALTURA", ePropertyTypes.Double, 10, 2, 0.0),
                new Composer.cExistingField("NOMBRE", ePropertyTypes.String, 50, 0, "NAME") };
            IGpcProgram p = Program(typeof(Composer));
            p.GetParameter("NewFields").Value = new[] { filter };

            var read = (Composer.cFeatureFilter[])RoundTrip(p).GetParameter("NewFields").Value;
            Assert.Equal("NAME", ((Composer.cExistingField)read[0].FieldDefinitions[1]).ExistingFieldName);
            // The table definition is keyed by the output names ALTURA and NOMBRE, not by the
            // source column. A filter with no fields yields an empty definition.
            cFieldsDef def = read[0].ToFieldsDef();
            Assert.Equal(2, def.Count);
            Assert.Equal(ePropertyTypes.Double, def["ALTURA"].Type);
            Assert.Equal(ePropertyTypes.String, def["NOMBRE"].Type);
            Assert.Equal(0, new Composer.cFeatureFilter().ToFieldsDef().Count);
        }

        [Fact]
        public void ComposerStringFunctionsWorkWithoutACatalog()
        {
            var field = new Composer.cExpressionField("TXT", ePropertyTypes.String, 10, "");
            // StartProcessing gets the composer with a null second argument, and the private
            // resolver is then called with a function name and its arguments.
            field.StartProcessing((Composer)Program(typeof(Composer)), null);
            MethodInfo resolve = typeof(Composer.cExpressionField).GetMethod("OnExpressionResolve", BindingFlags.NonPublic | BindingFlags.Instance);
            // Expected results are "ab" has length 2, " ab " trimmed gives "ab", and spaces in "a
            // b" replaced by "-" give "a-b".
            Assert.Equal(2, resolve.Invoke(field, new object[] { "Str_Len", new object[] { "ab" } }));
            Assert.Equal("ab", resolve.Invoke(field, new object[] { "Str_Trim", new object[] { " ab " } }));
            Assert.Equal("a-b", resolve.Invoke(field, new object[] { "Str_Replace", new object[] { "a b", " ", "-" } }));
        }

        [Fact]
        public void DataBaseFieldEditorSwitchedToAnUntypedFieldNoLongerEditsThePreviousOne()
        {
            var previous = new Composer.cDataBaseField("ALTURA", ePropertyTypes.Integer, 10, 0, "", "", "", "", "");
            using (var editor = new cDataBaseFieldEditor())
            {
                editor.CurrentObject = previous;
                // A new database field has no type until a column is chosen.
                editor.CurrentObject = new Composer.cDataBaseField("NUEVO", ePropertyTypes.Unknown, 0, 0, "", "", "", "", "");
                var baseEditor = (GpcPrograms::LORVETEC.Graphics.GeomEngine.GpcPrograms.Controls.GPCFieldComposer.cBaseFieldEditor)
                    typeof(cDataBaseFieldEditor).GetField("m_baseEditor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
                baseEditor.NameEditor.Text = "OTRO";
            }
            Assert.Equal("ALTURA", previous.Name);
        }

        [Fact]
        public void GeneralizerToleranceMergesTheVerticesItCovers()
        {
            var line = new tPoint3D[9];
            // A zigzag with x from 0 to 8 and y alternating between 0 and 0.1.
            for (int i = 0; i < 9; i++) line[i] = new tPoint3D(i, (i % 2) * 0.1);
            var g = new cParts();
            g.Add(line, true);
            // GnMethod 0, the generalizer's default.
            Assert.Equal(9, g.Generalize(eGeneralizingModes.ChordTube, 0.01).NumPoints);
            cParts coarse = g.Generalize(eGeneralizingModes.ChordTube, 100);
            // With tolerance 100 only points 0, 4 and 8 are expected to remain.
            Assert.Equal(new[] { line[0], line[4], line[8] }, coarse.pPoints);
        }

        [Fact]
        public void HoleRemoverTakesTheSameRingFromAnyVertexOrDirectionAsADuplicate()
        {
            MethodInfo same = typeof(cGpcHoleRemover).GetMethod("IsSamePart", BindingFlags.NonPublic | BindingFlags.Instance);
            var hole = new[] { new tPoint3D(4, 4), new tPoint3D(6, 4), new tPoint3D(6, 6), new tPoint3D(4, 6), new tPoint3D(4, 4) };
            // The same square started at (6,6) and walked the other way round.
            var turned = new[] { new tPoint3D(6, 6), new tPoint3D(6, 4), new tPoint3D(4, 4), new tPoint3D(4, 6), new tPoint3D(6, 6) };
            // The same square with one vertex moved from (6,6) to (6,7), which must not count as a
            // duplicate.
            var moved = new[] { new tPoint3D(4, 4), new tPoint3D(6, 4), new tPoint3D(6, 7), new tPoint3D(4, 6), new tPoint3D(4, 4) };
            object remover = Program(typeof(cGpcHoleRemover));
            Func<tPoint3D[], tPoint3D[], bool> isSame = (a, b) => (bool)same.Invoke(remover, new object[] { new cPart(a, 0, a.Length), new cPart(b, 0, b.Length) });
            Assert.True(isSame(hole, turned));
            Assert.False(isSame(hole, moved));
        }

        [Fact]
        public void FilterConditionResolvesToOneGeoSQLDefinition()
        {
            IGpcProgram p = Program(typeof(cGpcFilter));
            // The default condition is an empty string.
            Assert.Equal(string.Empty, p.GetParameter("SQLWhere").Value);
            p.GetParameter("SQLWhere").Value = "ANCHO > 3";
            var h = (LORVETEC.Catalog.GeoSQL.GeoSQLHandler)cGisFile.GetSQLValidator((string)RoundTrip(p).GetParameter("SQLWhere").Value);
            // The condition read back from the XML must parse into exactly one SQL definition.
            Assert.Single(h.SQLDefs);
        }
    }
}
