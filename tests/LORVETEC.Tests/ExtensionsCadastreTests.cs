using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using Xunit;

namespace LORVETEC.Tests
{
	/// <summary>Cadastre extensions (013 croquis editor), found and created by the host from bin/Extensions.</summary>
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
	}
}
