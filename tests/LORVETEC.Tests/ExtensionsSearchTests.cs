using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using Xunit;

namespace LORVETEC.Tests
{
    /// <summary>Map extension 065 (search manager) over 061's locator classes, both loaded from bin/Extensions.</summary>
    public class ExtensionsSearchTests
    {
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(ExtensionsSearchTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

        static object Get(object o, string sName)
        {
            return o.GetType().GetField(sName).GetValue(o);
        }

        /// <summary>The shipped SearchManager.xml as the search manager reads it: tools, their targets and fields, one button each.</summary>
        [Fact]
        public void SearchDefinitionsAreReadFromTheXml()
        {
            Type t = Assembly.LoadFile(Path.Combine(Dir, "TcPocketGUI.dll")).GetType("LORVETEC.Controls.Editor.Extensions.cLkLocHandler");
            object oHandler = Activator.CreateInstance(t, new object[] { Path.Combine(Dir, "SearchManager.xml") });
            IList aItems = (IList)Get(oHandler, "Items");
            Assert.Equal(new string[] { "ItemMenu", "ItemMenu", "Separator", "SelectMenu" },
                Array.ConvertAll(new ArrayList(aItems).ToArray(), o => Get(o, "MenuType").ToString()));

            // the generic SQL query (-1); a search by one field of feature 1; a rectangle selection on feature 1
            Assert.Equal(-1, Get(((IList)Get(aItems[0], "FeatureInfo"))[0], "IdFeature"));
            object oInfo = ((IList)Get(aItems[1], "FeatureInfo"))[0];
            Assert.Equal(new int[] { 1 }, aItems[1].GetType().GetProperty("FeatureIDs").GetValue(aItems[1], null));
            Assert.Equal("Parcelas", Get(oInfo, "FeatureName"));
            object oField = ((IList)Get(oInfo, "Fields"))[0];
            Assert.Equal("REFCAT", Get(oField, "Field"));
            Assert.Equal("Referencia catastral", Get(oField, "Title"));
            Assert.Equal("ByRectangle", Get(((IList)Get(aItems[3], "FeatureInfo"))[0], "SelectionType").ToString());

            ToolStripItem[] aButtons = (ToolStripItem[])aItems.GetType().GetMethod("ToButtonStrips").Invoke(aItems, null);
            Assert.Equal(4, aButtons.Length);
            Assert.IsType<ToolStripSeparator>(aButtons[2]);
            Assert.Equal("Buscar parcela", aButtons[1].Text);
        }

        [Fact]
        public void HostFindsAndCreatesTheSearchManager()
        {
            cMapExtensions oExtensions = new cMapExtensions(null, Dir);
            IMapExtension oSearch = oExtensions["LORVETEC.Controls.MapEngine.Extensions.cSearchManager"];
            Assert.NotNull(oSearch);
            Assert.Equal("Gestor de búsquedas", oSearch.GetExtensionName());
        }
    }
}
