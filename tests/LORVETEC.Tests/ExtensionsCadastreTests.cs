extern alias Extensions;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using Xunit;
using Altavan = Extensions::LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan;

namespace LORVETEC.Tests
{
	/// <summary>Cadastre extensions (013 croquis editor, 003 cadastre toolbar), found and created by the host from bin/Extensions.</summary>
	public class ExtensionsCadastreTests
	{
		static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
			new Uri(typeof(ExtensionsCadastreTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

		/// <summary>The smallest host: the panels the extensions read, no workspace.</summary>
		class Host : IMapApplication
		{
			StatusBarPanel m_oPanel = new StatusBarPanel();
			public override StatusBarPanel StatusMessagePanel { get { return m_oPanel; } }
			public override StatusBarPanel StatusCrPointPanel { get { return m_oPanel; } }
			public override StatusBarPanel StatusCrScalePanel { get { return m_oPanel; } }
			public override ProgressBar ProgressPanel { get { return null; } }
			public override c3dWorkspace[] Workspaces { get { return new c3dWorkspace[0]; } }
			public override LORVETEC.Catalog.GeoModel.cMapAliases Aliases { get { return null; } }
		}

		static IMapExtension Find(cMapExtensions oExtensions, string sType)
		{
			foreach (IMapExtension oExt in oExtensions)
				if (oExt.GetType().Name == sType)
					return oExt;
			return null;
		}

		[Fact]
		public void HostCreatesCroquisEditorFromExtensionsFolder()
		{
			using (Host oHost = new Host())
			{
				cMapExtensions oExtensions = new cMapExtensions(oHost, Dir);
				IMapExtension oEditor = Find(oExtensions, "cCroquisEditor");
				Assert.NotNull(oEditor);
				Assert.Equal("Edición de Croquis", oEditor.GetExtensionName());
				Assert.Same(oEditor, oExtensions["Edición de Croquis"]);
				oExtensions.Dispose();
			}
		}

		/// <summary>A CROQUISCONFIG whose parcel provider can't be loaded is refused whole: the setter
		/// throws the string-table message, and the refused name is neither kept nor persisted.</summary>
		[Fact]
		public void CroquisConfigWithoutProviderIsRefused()
		{
			using (Host oHost = new Host())
			{
				cMapExtensions oExtensions = new cMapExtensions(oHost, Dir);
				IMapExtension oEditor = Find(oExtensions, "cCroquisEditor");
				string sFile = Path.GetTempFileName();
				File.WriteAllText(sFile, "<CROQUISCONFIG><CONTROLADOR Path=\"NoSuchProvider\"/><PLANTAS><PLANTA Id=\"1\" Nombre=\"Baja\" Nivel=\"0\"/></PLANTAS></CROQUISCONFIG>");
				PropertyInfo oConfig = oEditor.GetType().GetProperty("ConfigFile");
				TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => oConfig.SetValue(oEditor, sFile, null));
				Assert.Equal("El fichero de configuración del croquis no es válido.", e.InnerException.Message);
				Assert.Equal("", oConfig.GetValue(oEditor, null));

				StringWriter sw = new StringWriter();
				System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(sw);
				xw.WriteStartElement("Extension");
				oEditor.WriteAttributeString(xw);
				xw.WriteEndElement();
				Assert.DoesNotContain("ConfigFile", sw.ToString());
				File.Delete(sFile);
				oExtensions.Dispose();
			}
		}
		/// <summary>061: the Editor's compact toolbar (an IExtension of the Editor) is found and created by the host.</summary>
		[Fact]
		public void HostCreatesPocketGUI()
		{
			using (Host oHost = new Host())
			{
				cMapExtensions oExtensions = new cMapExtensions(oHost, Dir);
				IMapExtension oPocket = Find(oExtensions, "cPocketGUI");
				Assert.IsAssignableFrom<LORVETEC.Controls.Editor.IExtension>(oPocket);
				Assert.Equal("PocketGUI", oPocket.GetExtensionName());
				oExtensions.Dispose();
			}
		}

		/// <summary>003: the host creates the cadastre toolbar, which reads Extensions\IxdaRel\config.xml beside the
		/// program: a floor per generic level (min..max), and the use options as main items, "Especiales" and
		/// sub-menus by initial.</summary>
		[Fact]
		public void HostCreatesCadastreToolbarWithItsConfig()
		{
			using (Host oHost = new Host())
			{
				cMapExtensions oExtensions = new cMapExtensions(oHost, Dir);
				IMapExtension oBar = Find(oExtensions, "cCadsToolBar");
				Assert.Equal("Barra de catastro", oBar.GetExtensionName());
				Func<string, Menu.MenuItemCollection> Items = s => ((Menu)oBar.GetType().GetField(s, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oBar)).MenuItems;
				Assert.Equal(9, Items("cmnSelFloor").Count);
				Assert.Equal("Planta -2", Items("cmnSelFloor")[0].Text);
				Menu.MenuItemCollection oUses = Items("cmnSelUse");
				string[] aTexts = new string[oUses.Count];
				for (int i = 0; i < aTexts.Length; i++) aTexts[i] = oUses[i].Text;
				Assert.Equal(new string[] { "V  \t   Vivienda", "-", "Especiales", "-", "A..." }, aTexts);
				Assert.Equal("PTO\t   Porche", oUses[2].MenuItems[0].Text);
				Assert.Equal("AAL\t   Almacén", oUses[4].MenuItems[0].Text);
				oExtensions.Dispose();
			}
		}

		/// <summary>003 extraction config: a label's fixed rotation written with a decimal point reads the same
		/// under a culture whose decimal separator is a comma.</summary>
		[Fact]
		public void ExtractionConfigReadsLabelRotationWithADecimalPoint()
		{
			using (Host oHost = new Host())
			{
				cMapExtensions oExtensions = new cMapExtensions(oHost, Dir);
				IMapExtension oBar = Find(oExtensions, "cCadsToolBar");
				string sFile = Path.GetTempFileName();
				File.WriteAllText(sFile, "<transform xmlns:binout=\"urn:binout\"><element description=\"Rótulo\" type=\"Point\">"
					+ "<binout:label binout:cod=\"7\" binout:rotation=\"1.5\"/></element></transform>");
				System.Globalization.CultureInfo oCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
				object oType;
				try { oType = oBar.GetType().GetMethod("LoadTransformsConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oBar, new object[] { sFile }); }
				finally { System.Threading.Thread.CurrentThread.CurrentCulture = oCulture; File.Delete(sFile); }
				object oTransform = ((System.Collections.IList)oType.GetType().GetField("Transforms").GetValue(oType))[0];
				object oOutput = ((System.Collections.IList)oTransform.GetType().GetField("OutElements").GetValue(oTransform))[0];
				Assert.Equal(1.5, (double?)oOutput.GetType().GetField("LabelRotation").GetValue(oOutput));
				oExtensions.Dispose();
			}
		}

		/// <summary>003: a floor picked from the floors menu while no map window is attached (one that was
		/// detached leaves its floors marked as existing) becomes current and the tool buttons stay off.</summary>
		[Fact]
		public void CadsFloorPickedWithoutWindowDisablesTools()
		{
			using (Host oHost = new Host())
			{
				cMapExtensions oExtensions = new cMapExtensions(oHost, Dir);
				IMapExtension oBar = Find(oExtensions, "cCadsToolBar");
				BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
				MenuItem oItem = ((Menu)oBar.GetType().GetField("cmnSelFloor", f).GetValue(oBar)).MenuItems[2];
				oItem.Tag.GetType().GetField("Existing").SetValue(oItem.Tag, true);
				oItem.PerformClick();
				object oFloors = oBar.GetType().GetField("_FloorCtrl", f).GetValue(oBar);
				Assert.Same(oItem.Tag, oFloors.GetType().GetProperty("CurrentFloor").GetValue(oFloors, null));
				Assert.False(((ToolBarButton)oBar.GetType().GetField("tbbUseN", f).GetValue(oBar)).Enabled);
				oExtensions.Dispose();
			}
		}

			/// <summary>014 use-text tool: each child of its node is an option; an option without an
		/// abbreviation takes its key, and the status text shows the abbreviation only when they are on.</summary>
		[Fact]
		public void UseTextToolOptionsAndAbbreviations()
		{
			Altavan.Tools.cUseTextTool oTool = new Altavan.Tools.cUseTextTool();
			oTool.LoadFromXML(new System.Xml.XPath.XPathDocument(new StringReader("<t description=\"Uso\" feature=\"2508\">"
				+ "<o value=\"VIVIENDA\" Abreviation=\"V\" description=\"Vivienda\" group=\"2\"/><o value=\"GARAJE\"/></t>")).CreateNavigator().SelectSingleNode("t"));
			Assert.Equal(2508, oTool.Feature);
			Assert.Equal(2, oTool.GetOption("VIVIENDA").Group);
			Assert.Equal("GARAJE", ((Altavan.Tools.cUseTextTool.cUseOption)oTool.GetOption("GARAJE")).Abreviation);
			Altavan.Tools.cUseTextTool.UseAbreviations = false;
			Assert.Equal("Uso Vivienda", oTool.GetStatusText("VIVIENDA"));
			Altavan.Tools.cUseTextTool.UseAbreviations = true;
			Assert.Equal("Uso Vivienda (V)", oTool.GetStatusText("VIVIENDA"));
			Altavan.Tools.cUseTextTool.UseAbreviations = false;
		}

		/// <summary>014 alphanumeric data: floors are saved in Order, renumbered 0..n-1, and come back
		/// keyed by that number; the underground marker and the elevation survive the round trip.</summary>
		[Fact]
		public void AlphanumericInfoRenumbersFloorsOnSave()
		{
			Altavan.Alphanumeric.cAlphanumericInfo oInfo = new Altavan.Alphanumeric.cAlphanumericInfo();
			oInfo.ParcelId = 17;
			foreach (int i in new int[] { 7, 3 })
			{
				Altavan.Alphanumeric.cAlphanumericInfo.cFloor oFloor = new Altavan.Alphanumeric.cAlphanumericInfo.cFloor();
				oFloor.Id = i; oFloor.Order = i + 2; oFloor.Name = "P" + i; oFloor.Underground = i == 7; oFloor.Elevation = 2.5 * i;
				oInfo.Floors[i] = oFloor;
			}
			Altavan.Alphanumeric.cAlphanumericInfo oBack = new Altavan.Alphanumeric.cAlphanumericInfo();
			oBack.LoadFromXML(oInfo.SaveToXML());
			Assert.Equal(17, oBack.ParcelId);
			Assert.Equal("P3", oBack.Floors[0].Name);
			Assert.False(oBack.Floors[0].Underground);
			Assert.Equal("P7", oBack.Floors[1].Name);
			Assert.True(oBack.Floors[1].Underground);
			Assert.Equal(17.5, oBack.Floors[1].Elevation);
		}

		/// <summary>014 alphanumeric data: an urban unit keeps its subarea through a save and load.</summary>
		[Fact]
		public void UrbanUnitKeepsItsSubareaOnSave()
		{
			Altavan.Alphanumeric.cAlphanumericInfo oInfo = new Altavan.Alphanumeric.cAlphanumericInfo();
			oInfo.Floors[0] = new Altavan.Alphanumeric.cAlphanumericInfo.cFloor();
			Altavan.Alphanumeric.cAlphanumericInfo.cUrbanUnit oUnit = new Altavan.Alphanumeric.cAlphanumericInfo.cUrbanUnit();
			oUnit.Id = 4; oUnit.SubareaId = 12; oUnit.Floor = oInfo.Floors[0];
			oInfo.UrbanUnits[4] = oUnit;
			Altavan.Alphanumeric.cAlphanumericInfo oBack = new Altavan.Alphanumeric.cAlphanumericInfo();
			oBack.LoadFromXML(oInfo.SaveToXML());
			Assert.Equal(12, oBack.UrbanUnits[4].SubareaId);
		}

		/// <summary>014 validation errors: a message stops the check (thrown, not recorded); an empty
		/// element list records nothing, so neither the catalogue nor the floor controller is asked.</summary>
		[Fact]
		public void ManagerErrorThrowsMessagesAndSkipsEmptyLists()
		{
			Exception e = Assert.Throws<Exception>(() => Altavan.Alphanumeric.Validation.cManagerError.SaveError("Errores de topología"));
			Assert.Equal("Errores de topología", e.Message);
			Altavan.Alphanumeric.Validation.cManagerError.SaveError(null, null, new LORVETEC.Graphics.GeomEngine.cElements(),
				Altavan.Alphanumeric.Validation.enumError.ErrorTextDuplicate, LORVETEC.Catalog.GeoModel.cEcfConfiguration.cErrorsHandler.eErrorStates.Normal);
		}

		/// <summary>The croquis editor (of the JalreTec the Altavan DLL binds to) with a CROQUISCONFIG naming
		/// bin/LORVETEC's Altavan DLL.</summary>
		static IMapExtension CroquisEditorWithAltavan(IMapApplication oHost, string sExtra)
		{
			IMapExtension oEditor = (IMapExtension)Activator.CreateInstance(typeof(Altavan.cAltavanFloorController).BaseType.Assembly.GetType("LORVETEC.Controls.MapEngine.Extensions.cCroquisEditor"));
			oEditor.Initialize(oHost);
			string sFile = Path.GetTempFileName();
			File.WriteAllText(sFile, "<CROQUISCONFIG><CONTROLADOR Path=\"" + Path.Combine(Dir, "..", "LORVETEC", "JalreTecControllerAltavan.dll") + "\"/>" + sExtra + "</CROQUISCONFIG>");
			oEditor.GetType().GetProperty("ConfigFile").SetValue(oEditor, sFile, null);
			return oEditor;
		}

		static object Get(object o, string sName)
		{
			return o.GetType().GetProperty(sName).GetValue(o, null);
		}

		/// <summary>013+014: the editor creates the Altavan controllers from their DLL and starts them on an
		/// attached map window, one toolbar each; the floor controller's "new height" takes the place of the
		/// base "new floor". The temporary sketch file the editor makes on attach is refused by the licence check.</summary>
		[Fact]
		public void CroquisEditorCreatesAltavanControllersAndStartsThemOnAWindow()
		{
			using (Host oHost = new Host())
			using (cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI"))
			{
				IMapExtension oEditor = CroquisEditorWithAltavan(oHost, "");
				object oFloors = Get(oEditor, "FloorController");
				Assert.Equal("cAltavanFloorController", oFloors.GetType().Name);
				Assert.Equal("cAltavanAlphanumericController", Get(oEditor, "AlphanumericController").GetType().Name);
				Assert.Equal("cAltavanExtractionController", Get(oEditor, "ExtractionController").GetType().Name);

				oMapWnd.Legend = new cMapLegendCtrl();
				oMapWnd.Workspace = new c3dWorkspace("Prueba", null);
				Exception e = Assert.Throws<InvalidOperationException>(() => oEditor.AttachWindow(oMapWnd));
				Assert.Contains("dongle", e.Message);
				System.Collections.IList lCommands = (System.Collections.IList)Get(oFloors, "Commands");
				Assert.Equal(3, lCommands.Count);
				Assert.Equal("Nueva altura", Get(lCommands[1], "Text"));
				Assert.Equal("Gestor de plantas", Get(lCommands[2], "Text"));
				Assert.Same(oMapWnd, Get(oFloors, "MapWindow"));
				oEditor.Dispose();
			}
		}

		/// <summary>014 extraction: the polygons of a municipality and the drawing of a polygon come from the
		/// ALTAVAN table with the given SQL, here through ODBC (the setting is a DSN= string).</summary>
		[Fact]
		public void ExtractionReadsPolygonsTableThroughOdbc()
		{
			using (var c = new System.Data.Odbc.OdbcConnection("DSN=lorvetec_test;"))
			{
				c.Open();
				foreach (string sql in new[] { "DROP TABLE IF EXISTS poligonos", "CREATE TABLE poligonos (codmun INT, pol INT, nomdib VARCHAR(20))",
					"INSERT INTO poligonos VALUES (5, 7, 'D005P07.DGN'), (5, 9, 'D005P09.DGN'), (6, 1, 'D006P01.DGN')" })
					using (var cmd = new System.Data.Odbc.OdbcCommand(sql, c)) cmd.ExecuteNonQuery();
			}
			using (Host oHost = new Host())
			{
				IMapExtension oEditor = CroquisEditorWithAltavan(oHost, "<ControladorExtracción><BbbddDgnsPol><BBDD>DSN=lorvetec_test;</BBDD>"
					+ "<Table>poligonos</Table></BbbddDgnsPol></ControladorExtracción>");
				object oExtraction = Get(oEditor, "ExtractionController");
				BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
				System.Collections.Generic.List<string> lPolygons = (System.Collections.Generic.List<string>)oExtraction.GetType().GetMethod("Loadpolygons", f).Invoke(oExtraction, new object[] { 5 });
				Assert.Equal(new[] { "7", "9" }, lPolygons.ToArray());
				Assert.Equal("D005P09.DGN", oExtraction.GetType().GetMethod("GetDGNName", f).Invoke(oExtraction, new object[] { 5, 9 }));
				oEditor.Dispose();
			}
		}

		/// <summary>014 floors: each floor owns a block of features from its base, the general floor is 0; the
		/// context's floor list keeps its order, drops stale ids and appends missing ones; the general floor can't
		/// be removed, and removing the current floor tells the listeners and falls back to the general one.</summary>
		[Fact]
		public void AltavanFloorsFeatureBlocksAndRemoval()
		{
			Altavan.cAltavanFloorController oFloors = new Altavan.cAltavanFloorController();
			Altavan.cAltavanFloorController.cAltavanFloorControllerContext oContext = new Altavan.cAltavanFloorController.cAltavanFloorControllerContext();
			oFloors.CurrentContext = oContext;
			for (int i = 0; i < 3; i++)
			{
				Altavan.cAltavanFloorController.cAltavanFloorInfo oFloor = new Altavan.cAltavanFloorController.cAltavanFloorInfo();
				oFloor.Id = i; oFloor.Name = "P" + i; oFloor.BaseFeature = i * 10000; oFloor.FeatureCount = 10000;
				oContext.AvailableFloors[i] = oFloor;
			}
			Assert.Equal(12506, oFloors.GetFloorFeature(22506, oFloors.GetFloor(1)));
			Assert.Equal(2506, oFloors.GetGeneralFloorFeature(22506));

			oContext.Floors.AddRange(new[] { 2, 7, 0 });
			BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
			typeof(Altavan.cAltavanFloorController).GetMethod("UpdateCurrentContextFloors", f).Invoke(oFloors, null);
			Assert.Equal(new[] { 2, 0, 1 }, oContext.Floors.ToArray());

			string sRemoved = "";
			oFloors.FloorRemoved += (c, oFloor) => sRemoved += oFloor.Name;
			MethodInfo oRemove = typeof(Altavan.cAltavanFloorController).GetMethod("RemoveFloor", f);
			oRemove.Invoke(oFloors, new object[] { oFloors.GetFloor(0) });
			oContext.CurrentFloor = 2;
			oRemove.Invoke(oFloors, new object[] { oFloors.GetFloor(2) });
			Assert.Equal("P2", sRemoved);
			Assert.Equal(new[] { 0, 1 }, oContext.Floors.ToArray());
			Assert.Null(oFloors.GetFloor(2));
			Assert.Equal("P0", oFloors.CurrentFloor.Name);
		}
	}
}
