using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GARVEREX.Cadastre.Diagrams
{
	/// <summary>
	/// Parcela de diagramación: sus plantas ("gen" es la planta general, las demás se numeran).
	/// Mismo modelo que el croquis catastral (GARVEREX.Catastro.Croquis.ParcelaCC), con la
	/// referencia catastral escrita y los centroides/posiciones que usa DiagramExporter.Check.
	/// </summary>
	[XmlRoot("Parcel")]
	public class DiagramParcel
	{
		protected string _reference = "";
		protected List<DiagramFloor> _floors = new List<DiagramFloor>();

		public DiagramParcel()
		{
		}

		public DiagramParcel(string reference)
		{
			_reference = reference;
		}

		[XmlAttribute("reference")]
		public string Reference
		{
			get { return _reference; }
			set { _reference = value; }
		}

		[XmlArray("Floors")]
		[XmlArrayItem("Floor", typeof(DiagramFloor))]
		public List<DiagramFloor> Floors
		{
			get { return _floors; }
			set { _floors = value; }
		}

		public void AddFloor(DiagramFloor floor)
		{
			_floors.Add(floor);
		}

		/// <summary>
		/// La planta general (nombre "gen", sin distinguir mayúsculas); null si no hay.
		/// </summary>
		public DiagramFloor GetGeneralFloor()
		{
			foreach (DiagramFloor floor in _floors)
				if (floor.Name.Equals("gen", StringComparison.CurrentCultureIgnoreCase))
					return floor;
			return null;
		}

		/// <summary>
		/// Las plantas de construcción, en su orden: todas menos la general.
		/// </summary>
		public List<DiagramFloor> GetRealFloors()
		{
			List<DiagramFloor> floors = new List<DiagramFloor>();
			foreach (DiagramFloor floor in _floors)
				if (!floor.Name.Equals("gen", StringComparison.CurrentCultureIgnoreCase))
					floors.Add(floor);
			return floors;
		}

		/// <summary>
		/// Escribe la parcela en XML; false si no se pudo.
		/// </summary>
		public bool SerializeToXML(string fileName)
		{
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(DiagramParcel));
				using (System.IO.TextWriter writer = new System.IO.StreamWriter(fileName))
					xmlSerializer.Serialize(writer, this);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Recinto de una planta: superficie, centroide y textos (rótulos) que contiene.
	/// </summary>
	public class DiagramPrecinct
	{
		protected double _area;
		protected double _centroidX;
		protected double _centroidY;
		protected List<DiagramText> _texts = new List<DiagramText>();

		public DiagramPrecinct()
		{
		}

		public DiagramPrecinct(double area, double centroidX, double centroidY)
		{
			_area = area;
			_centroidX = centroidX;
			_centroidY = centroidY;
		}

		[XmlAttribute("area")]
		public double Area
		{
			get { return _area; }
			set { _area = value; }
		}

		[XmlAttribute("x")]
		public double CentroidX
		{
			get { return _centroidX; }
			set { _centroidX = value; }
		}

		[XmlAttribute("y")]
		public double CentroidY
		{
			get { return _centroidY; }
			set { _centroidY = value; }
		}

		[XmlArray("Texts")]
		[XmlArrayItem("Text", typeof(DiagramText))]
		public List<DiagramText> Texts
		{
			get { return _texts; }
			set { _texts = value; }
		}

		public void AddText(DiagramText text)
		{
			_texts.Add(text);
		}
	}

	/// <summary>
	/// Texto (rótulo) de diagramación: código, valor y posición. Los textos de uso tienen la
	/// forma destino[.puerta[.escalera]].
	/// </summary>
	public class DiagramText
	{
		protected int _code = -1;
		protected string _value = "";
		protected double _locationX;
		protected double _locationY;

		public DiagramText()
		{
		}

		public DiagramText(int code, string value, double locationX, double locationY)
		{
			_code = code;
			_value = value;
			_locationX = locationX;
			_locationY = locationY;
		}

		[XmlAttribute("code")]
		public int Code
		{
			get { return _code; }
			set { _code = value; }
		}

		[XmlAttribute("value")]
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		[XmlAttribute("x")]
		public double LocationX
		{
			get { return _locationX; }
			set { _locationX = value; }
		}

		[XmlAttribute("y")]
		public double LocationY
		{
			get { return _locationY; }
			set { _locationY = value; }
		}

		/// <summary>
		/// Destino del texto de uso: la parte antes del primer punto.
		/// </summary>
		public string GetUseTextDestination()
		{
			return _value.Split('.')[0];
		}

		/// <summary>
		/// Puerta del texto de uso: la segunda parte; cadena vacía si no la lleva.
		/// </summary>
		public string GetUseTextDoor()
		{
			string[] vals = _value.Split('.');
			return (vals.Length > 1) ? vals[1] : "";
		}
	}
}
