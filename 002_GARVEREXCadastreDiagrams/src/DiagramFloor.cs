/*
 * Holds one floor of a cadastre diagram for XML serialization: a name and integer code base stored
 * as attributes, plus precincts and outer texts stored as wrapped element lists that the Add
 * methods append to.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace GARVEREX.Cadastre.Diagrams
{
	public class DiagramFloor
	{
		protected string _name = "";
		/// <summary>
		/// Stays -1 unless the two-argument constructor or the setter supplies a value.
		/// </summary>
		protected int _codeBase = -1;
		protected List<DiagramPrecinct> _precincts = new List<DiagramPrecinct>();
		protected List<DiagramText> _outerTexts = new List<DiagramText>();

		/// <summary>
		/// XmlSerializer needs a parameterless constructor to create the object before filling it
		/// from XML.
		/// </summary>
		public DiagramFloor()
		{
		}

		public DiagramFloor(string name, int codeBase)
		{
			_name = name;
			_codeBase = codeBase;
		}

		[XmlAttribute("name")]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		[XmlAttribute("codebase")]
		public int CodeBase
		{
			get
			{
				return _codeBase;
			}
			set
			{
				_codeBase = value;
			}
		}

		[XmlArray("Precincts")]
		[XmlArrayItem("Precinct", typeof(DiagramPrecinct))]
		public List<DiagramPrecinct> Precincts
		{
			get
			{
				return _precincts;
			}
			// Assigning replaces the list that AddPrecinct later appends to.
			set
			{
				_precincts = value;
			}
		}

		[XmlArray("OuterTexts")]
		[XmlArrayItem("OuterText", typeof(DiagramText))]
		public List<DiagramText> OuterTexts
		{
			get
			{
				return _outerTexts;
			}
			set
			{
				_outerTexts = value;
			}
		}

		public void AddPrecinct(DiagramPrecinct precinct)
		{
			_precincts.Add(precinct);
		}

		public void AddOuterText(DiagramText text)
		{
			_outerTexts.Add(text);
		}
	}
}
