/*
 * Loads map extensions by DLL path from bin/Extensions, as the host does, and attaches and
 * detaches the four that come from the image locator, splitter, sketch and sound assemblies. The
 * image locator's nested transform fitter is found by reflection in its DLL and tested on exact
 * and least-squares pairs. A sketch stroke is rasterized, and its world file is checked against
 * the window's map extent. The go-to-point dialog is filled in and accepted from a timer while
 * InputPoint waits.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Forms;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
	/// <summary>Map extensions 054, 058, 066, 067, loaded as the host does: by DLL path from bin/Extensions.</summary>
	public class ExtensionsImageSplitterSketchSoundTests
	{
		static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
			new Uri(typeof(ExtensionsImageSplitterSketchSoundTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

		/// <summary>
		/// A minimal host: one panel serves all three status panels, with no progress bar,
		/// workspaces or aliases.
		/// </summary>
		class TestApplication : IMapApplication
		{
			readonly StatusBarPanel m_oPanel = new StatusBarPanel();
			public override StatusBarPanel StatusMessagePanel { get { return m_oPanel; } }
			public override StatusBarPanel StatusCrPointPanel { get { return m_oPanel; } }
			public override StatusBarPanel StatusCrScalePanel { get { return m_oPanel; } }
			public override ProgressBar ProgressPanel { get { return null; } }
			public override c3dWorkspace[] Workspaces { get { return new c3dWorkspace[0]; } }
			public override LORVETEC.Catalog.GeoModel.cMapAliases Aliases { get { return null; } }
		}

		[Fact]
		public void HostCreatesTheExtensionsAndAttachesThemToAMapWindow()
		{
			using (Form oForm = new Form())
			using (cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI"))
			{
				oMapWnd.Dock = DockStyle.Fill;
				oMapWnd.Workspace = new c3dWorkspace("Prueba", null);
				oForm.Controls.Add(oMapWnd);
				oForm.Show();
				cMapExtensions oExtensions = new cMapExtensions(new TestApplication(), Dir);
				string sNames = "";
				foreach (IMapExtension oExtension in oExtensions)
				{
					// Only extensions from these four assemblies are exercised; any other
					// extension in the folder is skipped.
					if (Array.IndexOf(new string[] { "TcImageLocator", "TcMapSplitter", "TcSketchHandler", "TcSoundPlayer" }, oExtension.GetType().Assembly.GetName().Name) < 0)
						continue;
					// Attach then detach; the test only requires that neither throws.
					oExtension.AttachWindow(oMapWnd);
					oExtension.DetachWindow();
					// Type names and extension names both go into one list, each followed by ';',
					// so the check below matches either, as for "Croquis".
					sNames += oExtension.GetType().Name + ";" + oExtension.GetExtensionName() + ";";
				}
				foreach (string sName in new string[] { "cImageLocator", "cMapSplitter", "cSketchHandler", "cSoundPlayer", "Croquis" })
					Assert.Contains(sName + ";", sNames);
			}
		}

		/// <summary>054: _cTransformInfo.CalculateTransform(type, sources, outputs, out residuals).</summary>
		static cMatrix44 Fit(string sType, tPoint3D[] pSrc, tPoint3D[] pOut, out double[,] pErrors)
		{
			// A '+' in the type name reaches the nested _cTransformInfo class.
			Type t = Assembly.LoadFile(Path.Combine(Dir, "TcImageLocator.dll")).GetType("LORVETEC.Controls.MapEngine.Extensions.cImageLocator+_cTransformInfo");
			// The fourth slot is the out residuals array; Invoke writes it back into args[3].
			object[] args = { Enum.Parse(t.GetNestedType("eTransformTypes"), sType), pSrc, pOut, null };
			MethodInfo m = t.GetMethod("CalculateTransform", BindingFlags.Public | BindingFlags.Static);
			// Invoke wraps any exception in TargetInvocationException; throwing the inner one lets
			// callers assert the real type.
			try
			{
				cMatrix44 oMatrix = (cMatrix44)m.Invoke(null, args);
				pErrors = (double[,])args[3];
				return oMatrix;
			}
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		static tPoint3D P(double x, double y) { return new tPoint3D(x, y, 0); }

		/// <summary>
		/// Only x and y are compared, to 6 decimals; z is ignored.
		/// </summary>
		static void AssertMaps(cMatrix44 m, tPoint3D[] pSrc, tPoint3D[] pOut)
		{
			for (int i = 0; i < pSrc.Length; i++)
			{
				tPoint3D pt = m.Transform(pSrc[i]);
				Assert.Equal(pOut[i].x, pt.x, 6);
				Assert.Equal(pOut[i].y, pt.y, 6);
			}
		}

		[Fact]
		public void ImageLocatorFitsEachTransformExactlyOnConsistentPairs()
		{
			// Five pairs, more than any of these fits needs, so every fit is least squares.
			tPoint3D[] pSrc = { P(0, 0), P(100, 0), P(100, 50), P(0, 50), P(30, 20) };
			double[,] pErrors;
			// Affine u = 2x + 0.5y + 1000, v = -0.3x + 1.5y + 500, from five pairs (least squares, zero residuals).
			tPoint3D[] pAff = Array.ConvertAll(pSrc, p => P(2 * p.x + 0.5 * p.y + 1000, -0.3 * p.x + 1.5 * p.y + 500));
			AssertMaps(Fit("Affine2D", pSrc, pAff, out pErrors), pSrc, pAff);
			// Residuals are indexed [point, axis]; [4, 1] is the y residual of the interior point
			// (30, 20).
			Assert.Equal(0, pErrors[4, 1], 6);
			// Helmert: a quarter turn clockwise with scale 2 (a = 0, b = 2) plus (10, 20).
			tPoint3D[] pHlm = Array.ConvertAll(pSrc, p => P(2 * p.y + 10, -2 * p.x + 20));
			// For example, (100, 0) maps to (2·0 + 10, -2·100 + 20) = (10, -180).
			AssertMaps(Fit("Helmert2D", pSrc, pHlm, out pErrors), pSrc, pHlm);
			// Projective: the rectangle onto a trapezoid, with the shared divisor 1 + 0.002x + 0.001y.
			tPoint3D[] pPrj = Array.ConvertAll(pSrc, p => P((5 + 3 * p.x + p.y) / (1 + 0.002 * p.x + 0.001 * p.y), (7 + p.x + 2 * p.y) / (1 + 0.002 * p.x + 0.001 * p.y)));
			// For example, (100, 0): divisor 1.2, so (305 / 1.2, 107 / 1.2) ≈ (254.17, 89.17).
			AssertMaps(Fit("Projective2D", pSrc, pPrj, out pErrors), pSrc, pPrj);
			// Translation takes the first pair only; every residual stays 0.
			cMatrix44 oTrn = Fit("Translation", pSrc, new tPoint3D[] { P(5, 5), P(0, 0), P(0, 0), P(0, 0), P(0, 0) }, out pErrors);
			Assert.Equal(P(105, 5).x, oTrn.Transform(P(100, 0)).x, 6);
			Assert.Equal(0, pErrors[1, 0]);
		}

		[Fact]
		public void ImageLocatorLeastSquaresSpreadsResidualsAndRefusesTooFewOrCollinearPoints()
		{
			tPoint3D[] pSrc = { P(0, 0), P(10, 0), P(10, 10), P(0, 10) };
			tPoint3D[] pOut = { P(0, 0), P(10, 0), P(10, 10), P(0, 10.4) };
			double[,] pErrors;
			cMatrix44 m = Fit("Affine2D", pSrc, pOut, out pErrors);
			// One target off by 0.4 in y: the fit spreads it, 0.1 on every point, signs alternating round the
			// square, and the y residuals add up to 0.
			Assert.Equal(-0.1, pErrors[3, 1], 6);
			// A residual is fitted minus target: the fit y' = 0.1 - 0.02x + 1.02y gives 0.1 at (0,
			// 0) against 0, and 10.3 at (0, 10) against 10.4.
			Assert.Equal(0.1, pErrors[0, 1], 6);
			Assert.Equal(0, pErrors[0, 1] + pErrors[1, 1] + pErrors[2, 1] + pErrors[3, 1], 6);
			// The x targets match the sources exactly, so the x residuals are 0.
			Assert.Equal(0, pErrors[3, 0], 6);
			// Three pairs are too few for a projective fit, which returns null.
			Assert.Null(Fit("Projective2D", new tPoint3D[] { P(0, 0), P(1, 0), P(0, 1) }, new tPoint3D[] { P(0, 0), P(1, 0), P(0, 1) }, out pErrors));
			// Four sources against one target also returns null.
			Assert.Null(Fit("Affine2D", pSrc, new tPoint3D[] { P(0, 0) }, out pErrors));
			tPoint3D[] pLine = { P(0, 0), P(1, 1), P(2, 2), P(3, 3) };
			// Collinear sources leave the affine system with no unique solution, which throws
			// instead of returning null.
			Assert.Throws<InvalidOperationException>(() => Fit("Affine2D", pLine, pLine, out pErrors));
		}

		[Fact]
		public void SketchIsSavedWithTheWorldFileOfItsMapExtent()
		{
			using (Form oForm = new Form())
			using (cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI"))
			{
				oForm.ClientSize = new Size(400, 400);
				oMapWnd.Size = new Size(400, 400);
				oForm.Controls.Add(oMapWnd);
				oMapWnd.Workspace = new c3dWorkspace("Prueba", null);
				oForm.Show();
				oMapWnd.DoZoomToExtent(new cExtent(0, 0, 400, 400));
				// The pixel size is measured from the extent the window ended up with, not
				// assumed.
				double dPixel = (oMapWnd.GetExtent().xHigh - oMapWnd.GetExtent().xLow) / 400;
				cExtent oExtent;
				Bitmap oBitmap = oMapWnd.DrawingEngine.RasterizeSketch(new Point[] { new Point(100, 100), new Point(150, 120), new Point(199, 179) }, Color.Red, out oExtent);
				// The stroke's box plus a pixel each side: 102 x 82 pixels, black but for the red stroke.
				Assert.Equal(new Size(102, 82), oBitmap.Size);
				// The stroke spans window x 100..199 and y 100..179, so with a pixel each side the
				// bitmap starts at window (99, 99); (100, 2) lies far from the stroke and stays
				// black.
				Assert.Equal(Color.Black.ToArgb(), oBitmap.GetPixel(100, 2).ToArgb());
				// Window point (150, 120) minus the origin (99, 99) is bitmap pixel (51, 21).
				Assert.Equal(Color.Red.ToArgb(), oBitmap.GetPixel(51, 21).ToArgb());
				string sFile = Path.Combine(Path.GetTempPath(), "e3sketch.png");
				oBitmap.Save(sFile);
				Assert.True(c3dImageFile.SaveGorgRsrFile(sFile, oBitmap.Size, oExtent));
				// World file lines: 1 is the pixel width, 4 the negative pixel height, 5 and 6 the
				// centre of the upper-left pixel.
				string[] pLines = File.ReadAllLines(Path.ChangeExtension(sFile, "jgw"));
				Assert.Equal(dPixel, double.Parse(pLines[0], System.Globalization.CultureInfo.InvariantCulture), 4);
				Assert.Equal(-dPixel, double.Parse(pLines[3], System.Globalization.CultureInfo.InvariantCulture), 4);
				// The upper-left pixel's centre: window pixel (99.5, 99.5) on the map.
				tPoint3D oCorner = oMapWnd.ToMapPoint(99, 99);
				// ToMapPoint(99, 99) is that pixel's corner; the centre is half a pixel right and
				// half a pixel down, so y is lower on the map.
				Assert.Equal(oCorner.x + dPixel / 2, double.Parse(pLines[4], System.Globalization.CultureInfo.InvariantCulture), 3);
				Assert.Equal(oCorner.y - dPixel / 2, double.Parse(pLines[5], System.Globalization.CultureInfo.InvariantCulture), 3);
			}
		}

		[Fact]
		public void GoToPointDialogOpensAndReturnsTheTypedPoint()
		{
			tPoint3D pt = new tPoint3D(1, 2, 3);
			// The Tick handler runs on the UI thread, so it can reach the dialog while InputPoint
			// is still waiting for it.
			Timer oTimer = new Timer();
			string sTitle = null;
			oTimer.Interval = 200;
			oTimer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f is PointDlg)
					{
						// The timer stops first, so no later tick acts on the dialog again.
						oTimer.Stop();
						sTitle = f.Text;
						f.Controls["txtPositionX"].Text = "456.25";
						f.Controls["txtPositionY"].Text = "-12.5";
						// The Z box is disabled, and the z value is checked to keep its 3 below.
						Assert.False(f.Controls["txtPositionZ"].Enabled);
						Assert.False(f.Controls["lstProjectionsOBJ"].Visible);
						((Button)f.Controls["cmdAccept"]).PerformClick();
						break;
					}
			};
			oTimer.Start();
			// On OK the typed values come back through the ref point.
			Assert.Equal(DialogResult.OK, PointDlg.InputPoint("Ir a punto", false, ref pt));
			Assert.Equal("Ir a punto", sTitle);
			Assert.Equal(456.25, pt.x);
			Assert.Equal(-12.5, pt.y);
			Assert.Equal(3, pt.z);
		}
	}
}
