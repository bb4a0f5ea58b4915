using System;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Persistency;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec
{
	/// <summary>
	/// Base de los controladores del editor de croquis. El Guid de la clase es su Id, la clave de
	/// los datos que el controlador guarda en cada croquis.
	/// </summary>
	public abstract class cControllerBase
	{
		string m_sAlias = "";

		public string Alias
		{
			get { return m_sAlias; }
			set { m_sAlias = value; }
		}

		public Guid Id
		{
			get { return GetType().GUID; }
		}

		/// <summary>
		/// Lee la configuración del controlador; cada controlador busca su propio nodo bajo oNavigator.
		/// </summary>
		public virtual void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator)
		{
		}
	}

	/// <summary>
	/// Una planta del croquis: cada planta ocupa FeatureCount códigos de feature a partir de
	/// BaseFeature. La planta 0 es la planta general.
	/// </summary>
	public class cFloorInfo
	{
		int m_nId;
		string m_sName = "";
		int m_nBaseFeature;
		int m_nFeatureCount;

		public cFloorInfo()
		{
		}

		public int Id
		{
			get { return m_nId; }
			set { m_nId = value; }
		}

		public string Name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		public int BaseFeature
		{
			get { return m_nBaseFeature; }
			set { m_nBaseFeature = value; }
		}

		public int FeatureCount
		{
			get { return m_nFeatureCount; }
			set { m_nFeatureCount = value; }
		}

		public int MinFeature
		{
			get { return m_nBaseFeature; }
		}

		public int MaxFeature
		{
			get { return m_nBaseFeature + m_nFeatureCount - 1; }
		}

		public bool IsGeneral
		{
			get { return m_nId == 0; }
		}
	}

	/// <summary>
	/// Controlador de plantas: traduce los features de la planta general a los de cada planta.
	/// </summary>
	public interface iFloorController
	{
		cFloorInfo CurrentFloor { get; }
		int GetFloorFeature(int nGeneralFeature, cFloorInfo oFloorInfo);
		cGisFile GetSketchGisFile(int nFeature);
	}
}
