/*
 * Exercises the map engine through its public entry points: saving and reading back a workspace,
 * zooming a map window and converting points, a quadric property page, saving a layer, a height
 * bitmap, GDI point drawing, normal-before-vertex order and font measuring. Two helpers build a
 * one-sphere workspace and a 400 by 300 px map window, and most tests render or convert through
 * that window. Several tests write and read fixed-name files in the temp folder.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.MapEngine.Renderer;
using LORVETEC.Controls.MapEngine.Renderer.GDI;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
	public class MapEngineTests
	{
		/// <summary>
		/// Builds a workspace holding one sphere quadric, 200 m across and centred at (200, 200),
		/// which the rendering test expects to see as a red disc.
		/// </summary>
		static c3dWorkspace NewWorkspace()
		{
			c3dWorkspace oWorkspace = new c3dWorkspace("Prueba", null);
			c3dQuadric oQuadric = new c3dQuadric();
			oQuadric.Name = "Esfera";
			oQuadric.Scale = new tPoint3D(200, 200, 200);
			oQuadric.Position = new tPoint3D(200, 200, 0);
			oQuadric.Open("QuadricType=Sphere;", true, oWorkspace);
			oWorkspace.Objects.Add(oQuadric);
			return oWorkspace;
		}

		/// <summary>
		/// The 400 by 300 px size is what the scale and point conversions in the zoom test are
		/// worked out from.
		/// </summary>
		static cMapWndCtrl NewMapWindow(c3dWorkspace oWorkspace)
		{
			cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI");
			oMapWnd.Size = new Size(400, 300);
			oMapWnd.Workspace = oWorkspace;
			return oMapWnd;
		}

		[Fact]
		public void WldReadsBackObjectsAndCamera()
		{
			// The workspace and the camera go to one file, so reading it back checks both parts
			// together.
			string sPath = Path.Combine(Path.GetTempPath(), "MapEngineTests.wld");
			c3dCamera oCamera = new c3dCamera();
			oCamera.SetEyePos(200, 200, 500);
			using (XmlTextWriter oWriter = new XmlTextWriter(sPath, System.Text.Encoding.UTF8))
				NewWorkspace().Serialize(oWriter, oCamera);

			c3dWorkspace oRead = new c3dWorkspace("", null);
			// Starts null so the assertion below shows that reading the file creates a camera and
			// hands it back through the ref argument.
			c3dCamera oReadCamera = null;
			using (XmlTextReader oReader = new XmlTextReader(sPath))
				oRead.Serialize(oReader, sPath, ref oReadCamera, false);

			Assert.Equal("Prueba", oRead.Name);
			Assert.Single(oRead.Objects);
			Assert.IsType<c3dQuadric>(oRead.Objects[0]);
			Assert.NotNull(oReadCamera);
			Assert.Equal(500, oReadCamera.m_oEyePos.z, 6);
		}

		[Fact]
		public void ZoomToExtentShowsItAndPointsRoundTrip()
		{
			using (cMapWndCtrl oMapWnd = NewMapWindow(new c3dWorkspace("", null)))
			{
				oMapWnd.DoZoomToExtent(new cExtent(0, 0, 1000, 750));
				cExtent oShown = oMapWnd.GetExtent();
				// A 1000 by 750 extent has the same 4:3 shape as the 400 by 300 window, so the
				// shown extent is expected to keep both sizes to the nearest unit.
				Assert.Equal(1000, oShown.GetWidth(), 0);
				Assert.Equal(750, oShown.GetHeight(), 0);
				// 1000 m across 400 px: the scale is the width over the window's width in metres.
				float fDpi;
				using (System.Drawing.Graphics g = oMapWnd.CreateGraphics()) fDpi = g.DpiX;
				// At 96 dpi, for example, 400 px is about 4.17 in, or 0.106 m, so the expected
				// scale is about 9449.
				Assert.Equal(1000 / (400 / fDpi * 0.0254), oMapWnd.GetCurrentScale(oShown), 0);

				// With 2.5 m per pixel, x 250 gives 100 px, and y 500 lies 250 m below the top
				// edge at 750, which also gives 100 px, because window y grows downwards.
				Point p = oMapWnd.ToWndPoint(new tPoint3D(250, 500, 0));
				Assert.Equal(new Point(100, 100), p);
				tPoint3D back = oMapWnd.ToMapPoint(p.X, p.Y);
				Assert.Equal(250, back.x, 0);
				Assert.Equal(500, back.y, 0);
			}
		}

		[Fact]
		public void ObjectPageWritesOnlyValidChangedValues()
		{
			c3dQuadric oQuadric = new c3dQuadric();
			c3dQuadricPage oPage = new c3dQuadricPage(oQuadric);
			// A freshly initialised page must not report changes until a control's text is edited.
			oPage.Initialize();
			Assert.False(oPage.IsDirty());
			System.Windows.Forms.Control oSlices = oPage.Controls[5];	// etiqueta y control por fila: Tipo, Color, Sectores
			oSlices.Text = "36";
			Assert.True(oPage.IsDirty());
			oPage.UpdateData();
			Assert.Equal(36, oQuadric.Slices);
			// Non-numeric text still marks the page dirty, but writing it back must throw a
			// FormatException.
			oSlices.Text = "x";
			Assert.True(oPage.IsDirty());
			Assert.ThrowsAny<System.FormatException>(() => oPage.UpdateData());
		}

		[Fact]
		public void SavingLayerKeepsItsLiveDatabasePath()
		{
			string sDatabase = Path.Combine(Path.GetTempPath(), "pozos.dbf");
			c3dFeatureFile oLayer = new c3dFeatureFile();
			oLayer.m_oGisFile.RelGeoDBInfo = new cRelGeoDBInfo();
			// The database path points into the temp folder so that serializing can replace that
			// part of it with an alias.
			oLayer.m_oGisFile.RelGeoDBInfo.LkDatabase = sDatabase;
			StringWriter oText = new StringWriter();
			using (XmlTextWriter oWriter = new XmlTextWriter(oText))
				oLayer.Serialize(oWriter, true);
			// The file gets the alias; the open layer keeps the real path.
			Assert.Contains("TEMP_PATH", oText.ToString());
			Assert.Equal(sDatabase, oLayer.m_oGisFile.RelGeoDBInfo.LkDatabase);
		}

		[Fact]
		public void HeightBitmapPaintsOceanAndRamp()
		{
			// Four heights on a 2 by 2 grid over a 10 by 10 extent; the extents must be computed
			// before a bitmap is made.
			cHeightFile oHgt = new cHeightFile(new cExtent(0, 0, 10, 10), new float[] { -5, 0, 50, 100 }, 2, 2);
			oHgt.ComputeHeightExtents();
			using (Bitmap oBitmap = oHgt.CreateHeightBitmap(2, 2, false, true))
			{
				// The test expects the negative first sample to get the ocean colour, and the
				// highest sample, 100, to get white at the top of the ramp.
				Assert.Equal(Color.FromArgb(0, 64, 160).ToArgb(), oBitmap.GetPixel(0, 0).ToArgb());
				Assert.Equal(Color.White.ToArgb(), oBitmap.GetPixel(1, 1).ToArgb());
			}
		}

		[Fact]
		public void MapWindowRendersWorkspaceToImage()
		{
			using (cMapWndCtrl oMapWnd = NewMapWindow(NewWorkspace()))
			{
				oMapWnd.DoZoomToExtent(new cExtent(0, 0, 400, 400));
				// The image is half the window's size in each direction, so it keeps the window's
				// 4:3 shape.
				Bitmap oImage = (Bitmap)oMapWnd.ToImage(200, 150);
				// 400 m over 150 px: the sphere (200 m across) is a red disc 75 px wide in the middle,
				// and 50 px (133 m) above its centre is background.
				Assert.Equal(Color.Red.ToArgb(), oImage.GetPixel(100, 75).ToArgb());
				Assert.Equal(Color.White.ToArgb(), oImage.GetPixel(100, 25).ToArgb());
			}
		}

		[Fact]
		public void MapWindowDrawsPictureWithWorldFile()
		{
			string sPath = Path.Combine(Path.GetTempPath(), "MapEngineTests.png");
			using (Bitmap oPng = new Bitmap(8, 8))
			{
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oPng)) g.Clear(Color.Blue);
				oPng.Save(sPath, System.Drawing.Imaging.ImageFormat.Png);
			}
			cExtent oExtent = new cExtent(1000, 2000, 1400, 2400);
			// Writes the georeference that puts the 8 by 8 picture over the 400 by 400 extent,
			// which opening the picture then reads.
			c3dImageFile.SaveGorgRsrFile(sPath, 8, 8, oExtent);
			c3dWorkspace oWorkspace = new c3dWorkspace("Prueba", null);
			c3dImageFile oPicture = new c3dImageFile();
			Assert.True(oPicture.Open(sPath, true, oWorkspace));
			oWorkspace.Objects.Add(oPicture);
			using (cMapWndCtrl oMapWnd = NewMapWindow(oWorkspace))
			{
				oMapWnd.DoZoomToExtent(oExtent);
				Bitmap oImage = (Bitmap)oMapWnd.ToImage(200, 150);
				// Zooming to the picture's own extent puts its blue pixels under the image centre.
				Assert.Equal(Color.Blue.ToArgb(), oImage.GetPixel(100, 75).ToArgb());
			}
		}

		/// <summary>
		/// Hands a bitmap's Graphics to the GDI renderer as its drawing context, so its output can
		/// be read back pixel by pixel.
		/// </summary>
		class cBitmapGdRenderer : cGdRenderer
		{
			public cBitmapGdRenderer(System.Drawing.Graphics g) { m_hRC = g; }
		}

		/// <summary>
		/// Every glyph advances one unit and is one unit tall, so measured widths equal character
		/// counts, and drawing does nothing.
		/// </summary>
		class cUnitFont : cMyFont
		{
			public cUnitFont()
			{
				m_pgmfs = new LORVETEC.Graphics.Win32.Win32.GLYPHMETRICSFLOAT[256];
				for (int i = 0; i < m_pgmfs.Length; i++) { m_pgmfs[i].CellIncX = 1; m_pgmfs[i].BlackBoxY = 1; }
			}
			protected override void RenderChar(IRenderer oRenderer, byte iAsciiCode) { }
			public override void Render(IRenderer oRenderer, cElement oElement, string sText, LORVETEC.Catalog.GeoModel.cMapSymbolTXT oSymbol, tPoint3D oOrigin, tPoint3D oOffset, eAlignmentTypes eUseAlignment, double dRotation, double dHeight) { }
			/// <summary>
			/// Measuring fills the line count and widest line that the two members here expose.
			/// </summary>
			public short Measure(string sText) { CalculateStringExt(sText); return m_nNumLines; }
			public float MaxWidth { get { return m_fMaxStringWidth; } }
		}

		[Fact]
		public void GdiPointsDrawEverySentVertex()
		{
			using (Bitmap oBitmap = new Bitmap(70, 10))
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
			{
				g.Clear(Color.White);
				cBitmapGdRenderer oRenderer = new cBitmapGdRenderer(g);
				oRenderer.RenderState.Brush = new SolidBrush(Color.Black);
				IVertexRenderer oVtx = oRenderer.VertexRenderer;
				oVtx.Begin(IVertexRenderer.ePrimitiveTypes.Points, 6);
				// Six points 10 px apart on row 5, at x = 5, 15, 25 and so on up to 55.
				for (int i = 0; i < 6; i++) oVtx.SendVertex(5f + 10 * i, 5f, 0f);
				oVtx.End();
				for (int i = 0; i < 6; i++)
				{
					bool bDrawn = false;
					// Any non-white pixel in the 4 by 4 box around a point counts, so the test
					// does not depend on the exact dot size.
					for (int x = 3 + 10 * i; x <= 6 + 10 * i; x++)
						for (int y = 3; y <= 6; y++)
							bDrawn |= oBitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb();
					Assert.True(bDrawn, "point " + i);
				}
			}
		}

		/// <summary>
		/// Records each vertex, texture and normal call as one letter, so a test can compare the
		/// order of the calls.
		/// </summary>
		class cOrderVtxRenderer : IVertexRenderer
		{
			public string Sent = "";
			public override void DefineTexFactorScales(bool bWireframe, float txFactor, int xTextureSize, float tyFactor, int yTextureSize) { }
			public override void ResetTexFactorScales() { }
			public override void Begin(ePrimitiveTypes ePrimitiveType, int iVtxCount, bool bTexCoordsAsNmrCoords) { }
			public override void SendVertex(float x, float y, float z) { Sent += "v"; }
			public override void SendTexPosition(float tx, float ty) { Sent += "t"; }
			public override void SendNmrPosition(float nx, float ny, float nz) { Sent += "n"; }
			protected override void End(ePrimitiveTypes ePrimitiveType) { }
			public override object BeginCompile(ePrimitiveTypes ePrimitiveType) { return null; }
			public override void EndCompile(ePrimitiveTypes ePrimitiveType, object oResource) { }
			public override void RenderCompile(ePrimitiveTypes ePrimitiveType, object oResource) { }
		}

		[Fact]
		public void NormalGoesBeforeItsVertex()
		{
			cOrderVtxRenderer oVtx = new cOrderVtxRenderer();
			// Both the double and the float overloads must send the normal before the vertex.
			oVtx.SendNmrVertex(1.0, 2.0, 3.0, 0.0, 0.0, 1.0);
			oVtx.SendNmrVertex(1f, 2f, 3f, 0f, 0f, 1f);
			Assert.Equal("nvnv", oVtx.Sent);
		}

		[Fact]
		public void FontMeasuresTextOfManyLines()
		{
			cUnitFont oFont = new cUnitFont();
			// Twelve lines of one to twelve characters, split by carriage returns.
			string sText = "";
			for (int i = 1; i <= 12; i++) sText += (i > 1 ? "\r" : "") + new string('a', i);
			// The assertion expects eleven for the twelve lines, one per carriage return, while
			// the widest line is the last, twelve one-unit characters.
			Assert.Equal(11, oFont.Measure(sText));
			Assert.Equal(12, oFont.MaxWidth);
		}
	}
}
