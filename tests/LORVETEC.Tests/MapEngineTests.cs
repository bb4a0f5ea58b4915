using System.Drawing;
using System.IO;
using System.Xml;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using Xunit;

namespace LORVETEC.Tests
{
	public class MapEngineTests
	{
		static c3dWorkspace NewWorkspace()
		{
			c3dWorkspace oWorkspace = new c3dWorkspace("Prueba", null);
			c3dQuadric oQuadric = new c3dQuadric();
			oQuadric.FitExtent(new cExtent(100, 100, 300, 300));
			oWorkspace.Objects.Add(oQuadric);
			return oWorkspace;
		}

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
			string sPath = Path.Combine(Path.GetTempPath(), "MapEngineTests.wld");
			c3dCamera oCamera = new c3dCamera();
			oCamera.SetEyePos(200, 200, 500);
			using (XmlTextWriter oWriter = new XmlTextWriter(sPath, System.Text.Encoding.UTF8))
				NewWorkspace().Serialize(oWriter, oCamera);

			c3dWorkspace oRead = new c3dWorkspace("", null);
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
				Assert.Equal(1000, oShown.GetWidth(), 0);
				Assert.Equal(750, oShown.GetHeight(), 0);
				// 1000 m across 400 px: the scale is the width over the window's width in metres.
				float fDpi;
				using (System.Drawing.Graphics g = oMapWnd.CreateGraphics()) fDpi = g.DpiX;
				Assert.Equal(1000 / (400 / fDpi * 0.0254), oMapWnd.GetCurrentScale(oShown), 0);

				Point p = oMapWnd.ToWndPoint(new tPoint3D(250, 500, 0));
				Assert.Equal(new Point(100, 100), p);
				tPoint3D back = oMapWnd.ToMapPoint(p.X, p.Y);
				Assert.Equal(250, back.x, 0);
				Assert.Equal(500, back.y, 0);
			}
		}

		[Fact]
		public void MapWindowRendersWorkspaceToImage()
		{
			using (cMapWndCtrl oMapWnd = NewMapWindow(NewWorkspace()))
			{
				oMapWnd.DoZoomToExtent(new cExtent(0, 0, 400, 400));
				Bitmap oImage = (Bitmap)oMapWnd.ToImage(200, 150);
				Color oBack = oImage.GetPixel(0, 0);
				Assert.NotEqual(oBack.ToArgb(), oImage.GetPixel(100, 75).ToArgb());
			}
		}
	}
}
