/*
 * Loads four map extensions from the Extensions folder and checks their behaviour, mostly by
 * reading their private controls through reflection. Some tests build extensions through the
 * cMapExtensions host and look them up by full type name. Others load one DLL with Create and call
 * Initialize, with the stub TestApp or null as the application. Element hands ParseAttributeString
 * a navigator already on the root element, the same shape a saved map setting has. The bookmark
 * test writes TcBookmarks.xml in the user's local application data folder and deletes it again
 * before the manager writes it back.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
	/// <summary>Map extensions 006-009, created as the Editor does: cMapExtensions over bin/Extensions.</summary>
	public class ExtensionsLayerToggleSnapperBookmarkBufferTests
	{
		/// <summary>
		/// Three levels up from the test assembly's folder, then into bin/Extensions. CodeBase is a
		/// URI, so it goes through Uri.LocalPath before the folder is taken from it.
		/// </summary>
		static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
			new Uri(typeof(ExtensionsLayerToggleSnapperBookmarkBufferTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

		/// <summary>
		/// Minimal host: every panel and Aliases are null, and pWorkspaces is a public field so a
		/// test can choose which documents count as open.
		/// </summary>
		class TestApp : IMapApplication
		{
			public c3dWorkspace[] pWorkspaces = new c3dWorkspace[0];
			public override StatusBarPanel StatusMessagePanel { get { return null; } }
			public override StatusBarPanel StatusCrPointPanel { get { return null; } }
			public override StatusBarPanel StatusCrScalePanel { get { return null; } }
			public override ProgressBar ProgressPanel { get { return null; } }
			public override c3dWorkspace[] Workspaces { get { return pWorkspaces; } }
			public override cMapAliases Aliases { get { return null; } }
		}

		/// <summary>
		/// Passing true to GetType makes a mistyped type name throw at once instead of failing
		/// later on a null cast. Initialize runs before the extension is returned, so every test
		/// gets an extension that has already seen its application, even when that application is
		/// null.
		/// </summary>
		static IMapExtension Create(string sDll, string sType, IMapApplication oApp)
		{
			IMapExtension oExt = (IMapExtension)Activator.CreateInstance(Assembly.LoadFile(Path.Combine(Dir, sDll + ".dll")).GetType(sType, true));
			oExt.Initialize(oApp);
			return oExt;
		}

		/// <summary>
		/// Only non-public instance fields declared on the object's runtime type are found. An
		/// unknown name makes GetField return null, and the test then fails with a
		/// NullReferenceException.
		/// </summary>
		static object Field(object o, string sName)
		{
			return o.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		/// <summary>
		/// The navigator starts on the document root; MoveToFirstChild puts it on the Extension
		/// element, whose attributes the extension then reads.
		/// </summary>
		static XPathNavigator Element(string sXml)
		{
			XPathNavigator oNav = new XPathDocument(new StringReader(sXml)).CreateNavigator();
			oNav.MoveToFirstChild();
			return oNav;
		}

		[Fact]
		public void HostCreatesTheFourExtensionsEachWithItsOwnName()
		{
			cMapExtensions oExts = new cMapExtensions(new TestApp(), Dir);
			string[] pNames = { "LORVETEC.Controls.MapEngine.Extensions.cLayerToggle", "LORVETEC.Controls.MapEngine.Extensions.cAutoSnapper",
				"LORVETEC.Controls.MapEngine.Extensions.cBookmarkManager", "LORVETEC.Controls.MapEngine.Extensions.cBufferFilter" };
			// Keyed by display name, so the count of 4 below holds only when no two extensions
			// report the same name.
			Hashtable oSeen = new Hashtable();
			foreach (string sName in pNames)
			{
				IMapExtension oExt = oExts[sName];
				Assert.NotNull(oExt);
				Assert.False(string.IsNullOrEmpty(oExt.GetExtensionName()));
				oSeen[oExt.GetExtensionName()] = sName;
			}
			// Extensions sharing the string-table names read their own table.
			Assert.Equal(4, oSeen.Count);
			oExts.Dispose();
		}

		[Fact]
		public void LayerToggleMakesOneButtonPerNamedLayerFromItsConfigFile()
		{
			// Fixed name in the temp folder, so each run overwrites the previous file.
			string sFile = Path.Combine(Path.GetTempPath(), "LayerToggleLayers.xml");
			File.WriteAllText(sFile, "<Configuration><Layers>" +
				"<Layer name='Agua' description='Hidrografía'><Feature val='5'/><FeatureRange min='100' max='199'/></Layer>" +
				"<Separator/><Layer name='SinDescripcion'/><Layer name='Vías' description='Carreteras' bold='true'/></Layers></Configuration>");
			IMapExtension oToggle = Create("DalmeVik", "LORVETEC.Controls.MapEngine.Extensions.cLayerToggle", null);
			oToggle.ParseAttributeString(Element("<Extension ConfigFile='" + sFile + "'/>"));

			ArrayList oTexts = new ArrayList();
			object oAgua = null;
			foreach (ToolStripItem oItem in ((ToolStrip)Field(oToggle, "tsToolStrip")).Items)
			{
				// Only items that carry a Tag are compared. The expected list has no entry for the
				// layer without a description, and the Separator element from the file is expected
				// to appear as a tagged separator.
				if (oItem.Tag == null) continue;
				oTexts.Add(oItem is ToolStripSeparator ? "|" : oItem.Text + ":" + oItem.ToolTipText);
				if (oItem.Text == "Agua") oAgua = oItem.Tag;
			}
			Assert.Equal(new object[] { "Agua:Hidrografía", "|", "Vías:Carreteras" }, oTexts.ToArray());
			// HasFeature is reached by reflection because the Tag's type is known only at run
			// time. Worked cases: 5 matches the Feature value, 100 and 199 are both ends of the
			// inclusive range, 200 lies just past max, and 6 matches neither.
			MethodInfo oHas = oAgua.GetType().GetMethod("HasFeature");
			Assert.Equal(new object[] { true, true, true, false, false },
				new object[] { oHas.Invoke(oAgua, new object[] { 5 }), oHas.Invoke(oAgua, new object[] { 100 }), oHas.Invoke(oAgua, new object[] { 199 }),
					oHas.Invoke(oAgua, new object[] { 200 }), oHas.Invoke(oAgua, new object[] { 6 }) });
			oToggle.Dispose();
		}

		[Fact]
		public void SnapperIsTheMapSnapProviderAndTakesTheAngleLockInDegrees()
		{
			IMapExtension oSnapper = Create("TcAutoSnapper", "LORVETEC.Controls.MapEngine.Extensions.cAutoSnapper", null);
			using (cMapWndCtrl oMap = new cMapWndCtrl("GDI"))
			{
				oMap.Workspace = new c3dWorkspace("", null);
				oSnapper.AttachWindow(oMap);
				Assert.Same(oSnapper, oMap.SnapProvider);

				((TextBox)Field(oSnapper, "txtLockedLRT")).Text = "90";
				// "90" typed in degrees must reach the engine as π/2 radians, compared to 9
				// decimal places.
				Assert.Equal(Math.PI / 2, oMap.DrawingEngine.LockedAngle, 9);

				// A pushed lock enables its text box; the engine's flags drive the buttons.
				oMap.DrawingEngine.SnapMethod = eSnapMethodTypes.FinalVertex | eSnapMethodTypes.LockedDistance;
				// Nothing is set on the snapper itself; its controls must follow the engine's
				// SnapMethod flags.
				Assert.True(((TextBox)Field(oSnapper, "txtLockedLDS")).Enabled);
				Assert.True(((ToolBarButton)Field(oSnapper, "tbSnapToEND")).Pushed);
				Assert.False(((ToolBarButton)Field(oSnapper, "tbSnapToMID")).Pushed);

				// No snap entities are chosen yet.
				Assert.Empty(((ISnapProvider)oSnapper).GetCurrentSnapperEntities());

				oSnapper.DetachWindow();
				// Detaching has to clear the provider that AttachWindow set on the map.
				Assert.Null(oMap.SnapProvider);
			}
			oSnapper.Dispose();
		}

		[Fact]
		public void BookmarksRoundTripThroughTcBookmarksXmlKeepingClosedDocuments()
		{
			// This is the real per-user location, so running the test replaces any bookmarks file
			// already there.
			string sPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\LORVETEC\GPCPrograms";
			Directory.CreateDirectory(sPath);
			sPath += @"\TcBookmarks.xml";
			TestApp oApp = new TestApp();
			c3dWorkspace oOpen = new c3dWorkspace("", null);
			Guid oClosed = Guid.NewGuid();
			oApp.pWorkspaces = new c3dWorkspace[] { oOpen };
			string sBookmark = "<Bookmark><Name>Plaza &amp; torre</Name><EyePosX>10</EyePosX><EyePosY>20</EyePosY><EyePosZ>100</EyePosZ>" +
				"<LookAtPosX>10</LookAtPosX><LookAtPosY>20</LookAtPosY><LookAtPosZ>0</LookAtPosZ><UpvectorX>0</UpvectorX><UpvectorY>1</UpvectorY><UpvectorZ>0</UpvectorZ></Bookmark>";
			// Each document sits in its own Documents element with its ID in braces. The second ID
			// matches no workspace in oApp, so it stands for a closed document.
			File.WriteAllText(sPath, "<TcBookmarks><Documents><Document><ID>{" + oOpen.Guid + "}</ID><Bookmarks>" + sBookmark + "</Bookmarks></Document></Documents>" +
				"<Documents><Document><ID>{" + oClosed + "}</ID><Bookmarks>" + sBookmark + "</Bookmarks></Document></Documents></TcBookmarks>");

			IMapExtension oManager = Create("TcBookmarkManager", "LORVETEC.Controls.MapEngine.Extensions.cBookmarkManager", oApp);
			// Loaded='True' is the attribute that makes the manager read the bookmarks file while
			// its settings are parsed.
			oManager.ParseAttributeString(Element("<Extension Loaded='True'/>"));
			// With the file gone, whatever is loaded below can only come from
			// WriteAttributeString. The XmlTextWriter's own output goes into a StringWriter and is
			// never checked.
			File.Delete(sPath);
			oManager.WriteAttributeString(new XmlTextWriter(new StringWriter()));

			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(sPath);
			XmlNodeList oDocs = oDoc.SelectNodes("/TcBookmarks/Documents/Document");
			// A document that is not open keeps its bookmarks in the file.
			Assert.Equal(2, oDocs.Count);
			// Both lists are sorted before comparing, so the order of documents in the file does
			// not matter.
			Assert.Equal(new Guid[] { oOpen.Guid, oClosed }.OrderBy(g => g), oDocs.Cast<XmlNode>().Select(n => new Guid(n.SelectSingleNode("ID").InnerText)).OrderBy(g => g));
			foreach (XmlNode oNode in oDocs)
			{
				// The escaped &amp; must come back as a plain & after a full read and write.
				Assert.Equal("Plaza & torre", oNode.SelectSingleNode("Bookmarks/Bookmark/Name").InnerText);
				Assert.Equal(100.0, double.Parse(oNode.SelectSingleNode("Bookmarks/Bookmark/EyePosZ").InnerText));
				Assert.Equal(1.0, double.Parse(oNode.SelectSingleNode("Bookmarks/Bookmark/UpvectorY").InnerText));
			}
			oManager.Dispose();
		}
	}
}
