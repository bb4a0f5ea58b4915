/*
 * Defines the concrete property pages for each 3D object type. Each page declares its rows through
 * c3dValuesPage.AddRow, giving a getter and a setter lambda over the edited object. The base class
 * builds the controls and fills them in Initialize. UpdateData writes back only the values that
 * changed, then asks the workspace to redraw. A row given a null setter, such as the source name,
 * is shown read-only, and several setters clamp or adjust the value before storing it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Xml;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Renderer;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>Datos generales de un objeto 3D: nombre, origen, visibilidad y alambre.</summary>
	internal class c3dObjectPage : c3dValuesPage
	{
		public c3dObjectPage(c3dObject o) : base("General", o, o.Workspace)
		{
			AddRow("Nombre", typeof(string), () => o.Name, v => o.Name = (string)v);
			AddRow("Origen", typeof(string), () => o.SourceName, null);
			// The reference system is read-only here, although the layer page lets it be edited.
			AddRow("Sistema de referencia", typeof(int), () => o.SRS, null);
			AddRow("Visible", typeof(bool), () => o.GetEnabled(), v => o.SetEnabled((bool)v));
			AddRow("Oculto en la leyenda", typeof(bool), () => o.InvisibleInLegend, v => o.InvisibleInLegend = (bool)v);
			AddRow("Alambre", typeof(bool), () => o.GetWireframe(), v => o.SetWireframe((bool)v));
		}
	}

	/// <summary>Posición, giro y escala de un objeto situado en el mapa.</summary>
	internal class c3dObjectAtPosPage : c3dValuesPage
	{
		public c3dObjectAtPosPage(c3dObjectAtPos o) : base("Posición", o, o.Workspace)
		{
			string[] pAxis = { "X", "Y", "Z" };
			for (int i = 0; i < 3; i++)
			{
				// The loop variable is copied because a for loop shares one variable across
				// iterations. Without the copy, every lambda would run with i equal to 3 and
				// therefore edit Z.
				int ix = i;
				// The whole point is read, one component is changed, and the result is assigned
				// back through the property. Setting "Posición Y" to 5 assigns (x, 5, z).
				AddRow("Posición " + pAxis[i], typeof(double), () => Get(o.Position, ix), v => o.Position = Set(o.Position, ix, v));
				AddRow("Giro " + pAxis[i], typeof(double), () => Get(o.Rotation, ix), v => o.Rotation = Set(o.Rotation, ix, v));
				AddRow("Escala " + pAxis[i], typeof(double), () => Get(o.Scale, ix), v => o.Scale = Set(o.Scale, ix, v));
			}
		}

		private static object Get(tPoint3D pt, int i)
		{
			// Index 0 gives x, 1 gives y, and any other index gives z. The result is a boxed
			// double, which matches the row type when IsDirty compares values with Equals.
			return i == 0 ? pt.x : i == 1 ? pt.y : pt.z;
		}

		private static tPoint3D Set(tPoint3D pt, int i, object v)
		{
			// v is already a double, because ReadValue converts the text to the row's type before
			// the setter is called.
			if (i == 0) pt.x = (double)v; else if (i == 1) pt.y = (double)v; else pt.z = (double)v;
			return pt;
		}
	}

	/// <summary>Opciones de dibujo de un modelo cargado de fichero.</summary>
	internal class c3dObjectFilePage : c3dValuesPage
	{
		public c3dObjectFilePage(c3dObjectFile o) : base("Modelo", o, o.Workspace)
		{
			AddRow("Repetir textura", typeof(bool), () => o.ForceRepeatTexture, v => o.ForceRepeatTexture = (bool)v);
			AddRow("Doble cara", typeof(bool), () => o.ForceDoubleSided, v => o.ForceDoubleSided = (bool)v);
			AddRow("Animar textura", typeof(bool), () => o.AnimateTexture, v => o.AnimateTexture = (bool)v);
		}
	}

	/// <summary>Transparencia de una textura; al aplicar avisa a las texturas que la usan.</summary>
	internal class c3dTransparencyPage : c3dValuesPage
	{
		private ITexture.cTransparency m_oTransparency;
		private c3dWorkspace m_oWs;

		/// <summary>
		/// The base receives a null workspace, so base.UpdateData does not call NotifyInvalidate;
		/// ApplyChanges with the stored workspace is called instead. HandleObject matches the
		/// transparency object itself.
		/// </summary>
		public c3dTransparencyPage(ITexture.cTransparency t, c3dWorkspace oWorkspace) : base("Transparencia", t, null)
		{
			m_oTransparency = t;
			m_oWs = oWorkspace;
			AddRow("Activa", typeof(bool), () => t.Enabled, v => t.Enabled = (bool)v);
			// The value is clamped to 0..100, so 150 is stored as 100 and -5 as 0.
			AddRow("Transparencia (0-100)", typeof(int), () => t.Transparency, v => t.Transparency = Math.Max(0, Math.Min(100, (int)v)));
			AddRow("Color transparente", typeof(int), () => t.TransparentColor, v => t.TransparentColor = (int)v);
			AddRow("Tolerancia de color", typeof(int), () => t.TransparentRange, v => t.TransparentRange = (int)v);
			AddRow("Ajuste", typeof(ITexture.cTransparency.eTextureWrappingModes), () => t.WrappingMode, v => t.WrappingMode = (ITexture.cTransparency.eTextureWrappingModes)v);
			AddRow("Filtro de reducción", typeof(ITexture.cTransparency.eTextureFilterModes), () => t.MinFilter, v => t.MinFilter = (ITexture.cTransparency.eTextureFilterModes)v);
			AddRow("Filtro de ampliación", typeof(ITexture.cTransparency.eTextureFilterModes), () => t.MagFilter, v => t.MagFilter = (ITexture.cTransparency.eTextureFilterModes)v);
		}

		public override void UpdateData()
		{
			// Dirtiness must be read before base.UpdateData writes the values, since afterwards
			// the controls match the object. If the text cannot be parsed, IsDirty reports true
			// but the base then throws before ApplyChanges is reached.
			bool bDirty = IsDirty();
			base.UpdateData();
			if (bDirty)
				m_oTransparency.ApplyChanges(m_oWs);
		}
	}

	/// <summary>Datos de una capa GIS: nombre, origen, sistema, visibilidad y carga por demanda.</summary>
	internal class c3dFeatureFilePage : c3dValuesPage
	{
		public c3dFeatureFilePage(c3dFeatureFile o) : base("Capa", o, o.Workspace)
		{
			AddRow("Nombre", typeof(string), () => o.Name, v => o.Name = (string)v);
			AddRow("Origen", typeof(string), () => o.SourceName, null);
			AddRow("Sistema de referencia", typeof(int), () => o.SRS, v => o.SRS = (int)v);
			AddRow("Visible", typeof(bool), () => o.GetEnabled(), v => o.SetEnabled((bool)v));
			AddRow("Carga por demanda", typeof(bool), () => o.Streaming, v => o.Streaming = (bool)v);
			AddRow("Guardar simbología", typeof(bool), () => o.ForceSavingSymbology, v => o.ForceSavingSymbology = (bool)v);
			// Writes the field directly; per the caption, -1 means no explicit color.
			AddRow("Color del objeto (-1 ninguno)", typeof(int), () => o.m_iExplicitObjColor, v => o.m_iExplicitObjColor = (int)v);
		}
	}

	/// <summary>Modelo digital de elevaciones: nivel de detalle y textura.</summary>
	internal class c3dHeightFilePage : c3dValuesPage
	{
		public c3dHeightFilePage(c3dHeightFile o) : base("Elevaciones", o, o.Workspace)
		{
			AddRow("Nivel de detalle", typeof(c3dHeightFile.eLODMethodTypes), () => o.LODMethod, v => o.LODMethod = (c3dHeightFile.eLODMethodTypes)v);
			AddRow("Paso XY", typeof(int), () => o.LODStepXY, v => o.LODStepXY = (int)v);
			AddRow("Textura", typeof(c3dHeightFile.eTextureMethodTypes), () => o.TextureMethod, v => o.TextureMethod = (c3dHeightFile.eTextureMethodTypes)v);
			AddRow("Fichero de textura", typeof(string), () => o.TextureFile, v => o.TextureFile = (string)v);
			AddRow("Tamaño del mapa de alturas", typeof(int), () => o.HBmSize, v => o.HBmSize = (int)v);
			AddRow("Cota cero es mar", typeof(bool), () => o.ZzeroIsOcean, v => o.ZzeroIsOcean = (bool)v);
		}
	}

	/// <summary>Cuádrica: tipo, color, resolución y origen del globo.</summary>
	internal class c3dQuadricPage : c3dValuesPage
	{
		public c3dQuadricPage(c3dQuadric o) : base("Cuádrica", o, o.Workspace)
		{
			AddRow("Tipo", typeof(eQuadricTypes), () => o.QuadricType, v => o.QuadricType = (eQuadricTypes)v);
			// The color is stored as an int in 0xRRGGBB form. ToColor adds full alpha and ToRGB
			// drops it, so 0x00FF00 is shown as opaque green and stored back as 0x00FF00.
			AddRow("Color", typeof(Color), () => ToColor(o.Color), v => o.Color = ToRGB(v));
			// A minimum of 3 sectors and 2 stacks is enforced, so entering 1 sector stores 3.
			AddRow("Sectores", typeof(int), () => o.Slices, v => o.Slices = Math.Max(3, (int)v));
			AddRow("Pilas", typeof(int), () => o.Stacks, v => o.Stacks = Math.Max(2, (int)v));
			AddRow("Origen del globo", typeof(string), () => o.GlobeSourceName, v => o.GlobeSourceName = (string)v);
		}
	}

	/// <summary>Terreno servido: modo 2D y desplazamiento en Z sobre el terreno 3D.</summary>
	internal class c3dTerrainPage : c3dValuesPage
	{
		public c3dTerrainPage(c3dTerrain o) : base("Terreno", o, o.Workspace)
		{
			AddRow("Nombre", typeof(string), () => o.Name, v => o.Name = (string)v);
			AddRow("Origen", typeof(string), () => o.SourceName, null);
			AddRow("Visible", typeof(bool), () => o.GetEnabled(), v => o.SetEnabled((bool)v));
			AddRow("Dibujar como 2D", typeof(bool), () => o.m_bMakeAs2D, v => o.m_bMakeAs2D = (bool)v);
			// The text is parsed with English culture, so "1.5" is read with a point as the
			// decimal separator.
			AddRow("Desplazamiento Z", typeof(float), () => o.ZoffsetToTerrain3D, v => o.ZoffsetToTerrain3D = (float)v);
		}
	}

	/// <summary>Universo del servidor que muestra el terreno, entre los que el servidor ofrece.</summary>
	internal class c3dTerrainUniversesPage : c3dValuesPage
	{
		public c3dTerrainUniversesPage(c3dTerrain o) : base("Universos", o, o.Workspace)
		{
			// Passing choices gives an editable drop-down, so a universe name that is not in the
			// list can still be typed.
			AddRow("Universo", typeof(string), () => o.Universe, v => o.Universe = (string)v, GetUniverses(o));
		}

		/// <summary>Los nombres ("nombre") de los elementos Universo del XML de universos del servidor.</summary>
		private static string[] GetUniverses(c3dTerrain o)
		{
			ArrayList oNames = new ArrayList();
			try
			{
				// A terrain with no server, or a null reply, produces an empty list.
				byte[] pXml = o.m_oTrrServer != null ? o.m_oTrrServer.AvailableUniverses() : null;
				if (pXml != null)
				{
					XmlDocument oDoc = new XmlDocument();
					// Trailing NUL characters and a leading byte-order mark are removed before
					// LoadXml parses the text.
					oDoc.LoadXml(Encoding.UTF8.GetString(pXml).TrimEnd('\0').TrimStart('\uFEFF'));
					foreach (XmlElement oNode in oDoc.GetElementsByTagName("Universo"))
						oNames.Add(oNode.GetAttribute("nombre"));
				}
			}
			catch (Exception)
			{
			}
			// This line is also reached after any failure, because the catch discards the error.
			// The list then holds whatever names were collected before the failure, so the page
			// still opens.
			return (string[])oNames.ToArray(typeof(string));
		}
	}
}
