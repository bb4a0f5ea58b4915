/*
 * Stores a sketch's data and converts it to and from an XML document whose root is Croquis. The
 * data is a header (municipality, polygon and parcel) plus three dictionaries of floors, subareas
 * and urban units, each keyed by Id. Each nested type reads its own element through an
 * XPathNavigator and writes itself out as a standalone XML fragment. The outer class drives both
 * directions: on load it walks the Alturas, Subareas and UnidadesUrbanas children and files each
 * item under its Id; on save it sorts each collection and grafts every fragment under the matching
 * section. During save, floors are renumbered from their Order and urban units write their linked
 * floor's Order, so that link must be set before saving.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;
using LORVETEC.Persistency;
using LORVETEC.Persistency.Xml;
using LORVETEC.Utils;
using LORVETEC.Utils.GUI.PropertyPages;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric
{
	#region cAlphanumericInfo

	/// <summary>
	/// Loading into an existing instance adds to or replaces entries in the three dictionaries
	/// without clearing them first, so earlier contents survive a second load.
	/// </summary>
	public class cAlphanumericInfo : iPersistency
	{
		#region Private data members

		/// <summary>
		/// Nothing in this class reads or changes this flag apart from its property.
		/// </summary>
		private bool m_bSynchronized;
		private int m_sMunId;
		private string m_sMunName = "";
		private int m_nPolygonId;
		private int m_nParcelId;
		private int m_nParcelType;
		/// <summary>
		/// Keyed by the floor's Id as read from XML; on load a later floor with the same Id
		/// replaces an earlier one, and a floor without an Id element lands under key 0.
		/// </summary>
		private Dictionary<int, cFloor> m_mFloors = new Dictionary<int, cFloor>();
		private Dictionary<int, cSubarea> m_mSubareas = new Dictionary<int, cSubarea>();
		private Dictionary<int, cUrbanUnit> m_mUrbanUnits = new Dictionary<int, cUrbanUnit>();

		#endregion

		#region Public properties

		public bool Synchronized
		{
			get { return m_bSynchronized; }
			set { m_bSynchronized = value; }
		}

		public int MunId
		{
			get { return m_sMunId; }
			set { m_sMunId = value; }
		}

		public string MunName
		{
			get { return m_sMunName; }
			set { m_sMunName = value; }
		}

		public int PolygonId
		{
			get { return m_nPolygonId; }
			set { m_nPolygonId = value; }
		}

		public int ParcelId
		{
			get { return m_nParcelId; }
			set { m_nParcelId = value; }
		}

		public int ParcelType
		{
			get { return m_nParcelType; }
			set { m_nParcelType = value; }
		}

		/// <summary>
		/// The getter hands out the live dictionary, so a caller that adds to it changes what
		/// SaveToXML writes. The setter replaces the whole collection.
		/// </summary>
		public Dictionary<int, cFloor> Floors
		{
			get { return m_mFloors; }
			set { m_mFloors = value; }
		}

		public Dictionary<int, cSubarea> Subareas
		{
			get { return m_mSubareas; }
			set { m_mSubareas = value; }
		}

		public Dictionary<int, cUrbanUnit> UrbanUnits
		{
			get { return m_mUrbanUnits; }
			set { m_mUrbanUnits = value; }
		}

		#endregion

		#region Inner classes

		#region cFloor

		/// <summary>
		/// One floor, read from and written to an Altura element.
		/// </summary>
		public class cFloor : iPersistency, iPropertyPages
		{
			#region Private data members

			private int m_nOrder;
			private int m_nId;
			private string m_sName = "";
			bool m_bUnderground;
			bool m_bMezzanine;
			int m_nMezzanineHeightId;
			double m_nElevation;

			#endregion

			#region Constructors/destructors

			public cFloor()
			{
			}

			/// <summary>
			/// Copies only Id and Name from oFloorInfo and sets Underground to true. Order,
			/// Mezzanine, MezzanineHeightId and Elevation keep their defaults of zero or false.
			/// </summary>
			public cFloor(cFloorInfo oFloorInfo)
			{
				Id = oFloorInfo.Id;
				Name = oFloorInfo.Name;
				Underground= true;
			}

			#endregion

			#region Public properties

			/// <summary>
			/// Sort key used only by the container's SaveToXML, which overwrites it with the
			/// floor's sorted position 0..n-1 and then writes it as the Id element.
			/// </summary>
			public int Order
			{
				get { return m_nOrder; }
				set { m_nOrder = value; }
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

			public bool Underground
			{
				get { return m_bUnderground; }
				set { m_bUnderground = value; }
			}

			public bool Mezzanine
			{
				get { return m_bMezzanine; }
				set { m_bMezzanine = value; }
			}

			public int MezzanineHeightId
			{
				get { return m_nMezzanineHeightId; }
				set { m_nMezzanineHeightId = value; }
			}

			public double Elevation
			{
				get { return m_nElevation; }
				set { m_nElevation = value; }
			}

			#endregion

			#region Public methods

			/// <summary>
			/// Copies Id and Name back into oFloorInfo, the reverse of the cFloorInfo constructor;
			/// the other floor fields have no counterpart there.
			/// </summary>
			public void UpdateFloorInfo(ref cFloorInfo oFloorInfo)
			{
				oFloorInfo.Id = Id;
				oFloorInfo.Name = Name;
			}

			#endregion

			#region iPropertyPages Members

			/// <summary>
			/// Builds a new list on every read, holding a single cFloorPP bound to this instance,
			/// so edits made through the page act on this floor directly.
			/// </summary>
			public List<cPropertyPage> PropertyPages
			{
				get 
				{ 
					List<cPropertyPage> vPPs = new List<cPropertyPage>();
					cFloorPP oFloorPP = new cFloorPP(this);

					vPPs.Add(oFloorPP);

					return vPPs;
				}
			}



			#endregion

			#region iPersistency Members

			/// <summary>
			/// The resolver is set to null so the parser fetches no external DTDs or entities.
			/// Every exception from parsing or reading is caught and dropped, so bad input leaves
			/// the floor unchanged or only partly filled.
			/// </summary>
			public void LoadFromXML(string xml)
			{
				try
				{
					System.Xml.XmlDocument oXML = new System.Xml.XmlDocument();
					oXML.XmlResolver = null;
					oXML.LoadXml(xml);
					this.LoadFromXML(oXML.CreateNavigator());
				}
				catch
				{
				}
			}


			/// <summary>
			/// Does nothing unless the navigator sits on an Altura element. Every child is
			/// optional, and a missing one keeps the current value. BajoRasante and Entreplanta are
			/// flags set by their presence alone, and their absence never resets them to false. Id
			/// and Nivel go through ValueAsInt, which throws on text that is not an integer.
			/// </summary>
			public void LoadFromXML(System.Xml.XPath.XPathNavigator oMainNavigator)
			{
				if (oMainNavigator.Name != "Altura")
					return;

				XPathNavigator oChildNavigator = null;
				
				oChildNavigator = oMainNavigator.SelectSingleNode("./Id");
				if (oChildNavigator != null)
				{
					Id = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Nombre");
				if (oChildNavigator != null)
				{
					Name = oChildNavigator.Value;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./BajoRasante");
				if (oChildNavigator != null)
				{
					Underground = true;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Entreplanta");
				if (oChildNavigator != null)
				{
					Mezzanine = true;
				}
				// Nivel is read from inside Entreplanta, matching the nesting that SaveToXML
				// writes.
				oChildNavigator = oMainNavigator.SelectSingleNode("./Entreplanta/Nivel");
				if (oChildNavigator != null)
				{
					MezzanineHeightId = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Cota");
				if (oChildNavigator != null)
				{
					Elevation = TextUtils.ConvertToDouble(oChildNavigator.Value);
				}

			}
			
			/// <summary>
			/// Writes a standalone Altura fragment with no XML declaration, since
			/// WriteStartDocument is never called; the container grafts it under Alturas.
			/// </summary>
			public string SaveToXML()
			{
				StringBuilder sbSB = new StringBuilder();
				System.Xml.XmlTextWriter oXmlTw = new System.Xml.XmlTextWriter(new System.IO.StringWriter(sbSB));
				
				oXmlTw.WriteStartElement("Altura");

				// The Id element gets Order, not Id. The container sets Order to the floor's
				// sorted position just before this call, so a reload keys the floor by that
				// position. For example, floors with Order 5, 2 and 9 are saved with Id 1, 0 and
				// 2.
				oXmlTw.WriteElementString("Id", Order.ToString());
				oXmlTw.WriteElementString("Nombre", Name);
				if (Underground)
				{
					// An empty element acts as a flag, matching the presence test in LoadFromXML.
					oXmlTw.WriteElementString("BajoRasante", "");
				}
				if (Mezzanine)
				{
					oXmlTw.WriteStartElement("Entreplanta");
					oXmlTw.WriteElementString("Nivel", MezzanineHeightId.ToString());
					oXmlTw.WriteEndElement();
				}
				oXmlTw.WriteElementString("Cota", TextUtils.ConvertToString(Elevation, true));

				oXmlTw.WriteEndElement();
				
				// Close flushes the writer and closes the StringWriter before the builder's text
				// is returned.
				oXmlTw.Close();

				return sbSB.ToString();
			}
			#endregion
		}

		#endregion

		#region cSubarea

		/// <summary>
		/// One subarea, read from and written to a Subarea element.
		/// </summary>
		public class cSubarea : iPersistency, iPropertyPages
		{
			#region Private data members

			private int m_nId;
			private bool m_bUnderground;
			private double m_nSurface;
			private double m_nOccupiedSurface;
			private string m_sLocation = "";
			private string m_sRouteType = "";
			private string m_sRouteName = "";
			private int m_nRouteCode;
			private string m_sPostalCode = "";
			private int m_nCentroidsCount;

			#endregion

			#region Constructors/destructors

			public cSubarea()
			{
			}

			#endregion

			#region Public properties

			public int Id
			{
				get { return m_nId; }
				set { m_nId = value; }
			}

			public bool Underground
			{
				get { return m_bUnderground; }
				set { m_bUnderground = value; }
			}

			public double Surface
			{
				get { return m_nSurface; }
				set { m_nSurface = value; }
			}

			public double OccupiedSurface
			{
				get { return m_nOccupiedSurface; }
				set { m_nOccupiedSurface = value; }
			}

			public string Location
			{
				get { return m_sLocation; }
				set { m_sLocation = value; }
			}

			public string RouteType
			{
				get { return m_sRouteType; }
				set { m_sRouteType = value; }
			}

			public string RouteName
			{
				get { return m_sRouteName; }
				set { m_sRouteName = value; }
			}

			public int RouteCode
			{
				get { return m_nRouteCode; }
				set { m_nRouteCode = value; }
			}

			public string PostalCode
			{
				get { return m_sPostalCode; }
				set { m_sPostalCode = value; }
			}

			[NonSerializableProperty]
			public int CentroidsCount
			{
				get { return m_nCentroidsCount; }
				set { m_nCentroidsCount = value; }
			}

			
			#endregion

			#region iPropertyPages Members

			public List<cPropertyPage> PropertyPages
			{
				get 
				{ 
					List<cPropertyPage> vPPs = new List<cPropertyPage>();
					cSubareaPP oSubareaPP = new cSubareaPP(this);

					vPPs.Add(oSubareaPP);

					return vPPs;
				}
			}



			#endregion

			#region iPersistency Members

			public void LoadFromXML(string xml)
			{
				try
				{
					System.Xml.XmlDocument oXML = new System.Xml.XmlDocument();
					oXML.XmlResolver = null;
					oXML.LoadXml(xml);
					this.LoadFromXML(oXML.CreateNavigator());
				}
				catch
				{
				}
			}


			/// <summary>
			/// Uses the same rules as the floor loader: a name check on Subarea, optional children,
			/// and BajoRasante as a presence flag. Several element names contain accented
			/// characters, and they must match those in SaveToXML exactly, or the field quietly
			/// keeps its old value.
			/// </summary>
			public void LoadFromXML(System.Xml.XPath.XPathNavigator oMainNavigator)
			{
				if (oMainNavigator.Name != "Subarea")
					return;

				XPathNavigator oChildNavigator = null;
				
				oChildNavigator = oMainNavigator.SelectSingleNode("./Id");
				if (oChildNavigator != null)
				{
					Id = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./BajoRasante");
				if (oChildNavigator != null)
				{
					Underground = true;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Superficie");
				if (oChildNavigator != null)
				{
					Surface = TextUtils.ConvertToDouble(oChildNavigator.Value);
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./SuperficieOcupada");
				if (oChildNavigator != null)
				{
					OccupiedSurface = TextUtils.ConvertToDouble(oChildNavigator.Value);
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Ubicación");
				if (oChildNavigator != null)
				{
					Location = oChildNavigator.Value;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./TipoVía");
				if (oChildNavigator != null)
				{
					RouteType = oChildNavigator.Value;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./NombreVía");
				if (oChildNavigator != null)
				{
					RouteName = oChildNavigator.Value;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./CódigoVía");
				if (oChildNavigator != null)
				{
					RouteCode= oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./NúmeroPostal");
				if (oChildNavigator != null)
				{
					PostalCode = oChildNavigator.Value;
				}
			}
			
			/// <summary>
			/// Writes every field except CentroidsCount, including empty strings, so a reload sets
			/// each field the loader knows.
			/// </summary>
			public string SaveToXML()
			{
				StringBuilder sbSB = new StringBuilder();
				System.Xml.XmlTextWriter oXmlTw = new System.Xml.XmlTextWriter(new System.IO.StringWriter(sbSB));
				
				oXmlTw.WriteStartElement("Subarea");

				oXmlTw.WriteElementString("Id", Id.ToString());

				if (Underground)
				{
					oXmlTw.WriteElementString("BajoRasante", "");
				}
				oXmlTw.WriteElementString("Superficie", TextUtils.ConvertToString(Surface, true));
				oXmlTw.WriteElementString("SuperficieOcupada", TextUtils.ConvertToString(OccupiedSurface, true));
				oXmlTw.WriteElementString("Ubicación", Location);
				oXmlTw.WriteElementString("TipoVía", RouteType);
				oXmlTw.WriteElementString("NombreVía", RouteName);
				oXmlTw.WriteElementString("CódigoVía", RouteCode.ToString());
				oXmlTw.WriteElementString("NúmeroPostal", PostalCode);
				
				oXmlTw.WriteEndElement();
				
				oXmlTw.Close();

				return sbSB.ToString();
			}

			#endregion
		}
		#endregion

		#region cUrbanUnit

		/// <summary>
		/// One urban unit, read from and written to an UnidadUrbana element, and tied to a floor by
		/// FloorId and Floor.
		/// </summary>
		public class cUrbanUnit : iPersistency, iPropertyPages
		{
			#region Private data members

			private int m_nId;
			private int m_nFloorId;
			private int m_nSubareaId;
			private int m_nDestUseCode;
			private double m_fSurface;
			private double m_fClosedSurface;
			private double m_fSurfaceED;
			private string m_sClass = "";
			private string m_sConstructionType = "";
			private int m_nFloorPostalCode;
			private int m_nHeightTypeCode;
			private int m_nAccessLevels;
			/// <summary>
			/// Never set from XML: LoadFromXML fills only FloorId, so a caller must assign Floor
			/// before SaveToXML, which reads m_oFloor.Order.
			/// </summary>
			private cFloor m_oFloor = null;
			private int m_nCentroidsCount;

			//Valores por defecto
			private static string m_sLastClass = "";
			/// <summary>
			/// These statics are shared by every cUrbanUnit in the process. Each setter of Class,
			/// ConstructionType, FloorPostalCode, HeightTypeCode and AccessLevels stores its value
			/// here, and the constructor copies them into each new unit.
			/// </summary>
			private static string m_sLastConstructionType = "";
			private static int m_nLastFloorPostalCode = 0;
			private static int m_nLastHeightTypeCode = 0;
			private static int m_nLastAccessLevels = 0;

			#endregion

			#region Constructors/destructors

			/// <summary>
			/// Seeds the five tracked fields from the static last-used values. For example, after a
			/// unit loads Clase "B", the next new cUrbanUnit() starts with Class "B", even in
			/// another container.
			/// </summary>
			public cUrbanUnit()
			{
				m_sClass = m_sLastClass;
				m_sConstructionType = m_sLastConstructionType;
				m_nFloorPostalCode = m_nLastFloorPostalCode;
				m_nHeightTypeCode = m_nLastHeightTypeCode;
				m_nAccessLevels = m_nLastAccessLevels;
			}

			#endregion

			#region Public properties

			public int Id
			{
				get { return m_nId; }
				set { m_nId = value; }
			}

			public int FloorId
			{
				get { return m_nFloorId; }
				set { m_nFloorId = value; }
			}

			public int SubareaId
			{
				get { return m_nSubareaId; }
				set { m_nSubareaId = value; }
			}

			public int DestUseCode
			{
				get { return m_nDestUseCode; }
				set { m_nDestUseCode = value; }
			}

			public double Surface
			{
				get { return m_fSurface; }
				set { m_fSurface = value; }
			}

			public double ClosedSurface
			{
				get { return m_fClosedSurface; }
				set { m_fClosedSurface = value; }
			}

			public double SurfaceED
			{
				get { return m_fSurfaceED; }
				set { m_fSurfaceED = value; }
			}

			/// <summary>
			/// Besides the instance field, the setter records the value as the default for units
			/// created later.
			/// </summary>
			public string Class
			{
				get { return m_sClass; }
				set 
				{ 
					m_sClass = value;
					m_sLastClass = value;
				}
			}

			public string ConstructionType
			{
				get { return m_sConstructionType; }
				set 
				{ 
					m_sConstructionType = value;
					m_sLastConstructionType = value;
				}
			}

			public int FloorPostalCode
			{
				get { return m_nFloorPostalCode; }
				set 
				{ 
					m_nFloorPostalCode = value;
					m_nLastFloorPostalCode = value;
				}
			}

			public int HeightTypeCode
			{
				get { return m_nHeightTypeCode; }
				set 
				{ 
					m_nHeightTypeCode = value;
					m_nLastHeightTypeCode = value;
				}
			}

			public int AccessLevels
			{
				get { return m_nAccessLevels; }
				set 
				{ 
					m_nAccessLevels = value;
					m_nLastAccessLevels = value;
				}
			}

			/// <summary>
			/// Assigning a non-null floor also copies its Id into FloorId; assigning null clears
			/// the link but leaves FloorId as it was.
			/// </summary>
			[NonSerializableProperty]
			public cFloor Floor
			{
				get { return m_oFloor; }
				set 
				{ 
					m_oFloor = value;
					if (m_oFloor != null) FloorId = m_oFloor.Id;
				}
			}

			[NonSerializableProperty]
			public int CentroidsCount
			{
				get { return m_nCentroidsCount; }
				set { m_nCentroidsCount = value; }
			}
			
			#endregion

			#region iPropertyPages Members

			public List<cPropertyPage> PropertyPages
			{
				get 
				{ 
					List<cPropertyPage> vPPs = new List<cPropertyPage>();
					cUrbanUnitPP oUrbanUnitPP = new cUrbanUnitPP(this);

					vPPs.Add(oUrbanUnitPP);

					return vPPs;
				}
			}

			#endregion

			#region iPersistency Members

			public void LoadFromXML(string xml)
			{
				try
				{
					System.Xml.XmlDocument oXML = new System.Xml.XmlDocument();
					oXML.XmlResolver = null;
					oXML.LoadXml(xml);
					this.LoadFromXML(oXML.CreateNavigator());
				}
				catch
				{
				}
			}

			/// <summary>
			/// Same pattern as the other loaders, with a name check on UnidadUrbana. Because values
			/// pass through the property setters, loading also updates the static defaults for the
			/// five tracked fields. Planta fills FloorId only and does not set Floor.
			/// </summary>
			public void LoadFromXML(System.Xml.XPath.XPathNavigator oMainNavigator)
			{
				if(oMainNavigator.Name != "UnidadUrbana")
					return;

				XPathNavigator oChildNavigator = null;
				
				oChildNavigator = oMainNavigator.SelectSingleNode("./Id");
				if (oChildNavigator != null)
				{
					Id = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Planta");
				if (oChildNavigator != null)
				{
					FloorId = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Subarea");
				if (oChildNavigator != null)
				{
					SubareaId = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./Superficie");
				if (oChildNavigator != null)
				{
					Surface = TextUtils.ConvertToDouble(oChildNavigator.Value);
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./SuperficieCerrada");
				if (oChildNavigator != null)
				{
					ClosedSurface = TextUtils.ConvertToDouble(oChildNavigator.Value);
				}
				
				oChildNavigator = oMainNavigator.SelectSingleNode("./Clase");
				if (oChildNavigator != null)
				{
					Class = oChildNavigator.Value;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./TipoConstrucción");
				if (oChildNavigator != null)
				{
					ConstructionType = oChildNavigator.Value;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./CódigoPostal");
				if (oChildNavigator != null)
				{
					FloorPostalCode = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./CódigoTipoAltura");
				if (oChildNavigator != null)
				{
					HeightTypeCode = oChildNavigator.ValueAsInt;
				}
				oChildNavigator = oMainNavigator.SelectSingleNode("./NivelesAcceso");
				if (oChildNavigator != null)
				{
					AccessLevels = oChildNavigator.ValueAsInt;
				}
			}
			
			/// <summary>
			/// Writes a standalone UnidadUrbana fragment with every serialized field, to be grafted
			/// under UnidadesUrbanas by the container.
			/// </summary>
			public string SaveToXML()
			{
				StringBuilder sbSB = new StringBuilder();
				System.Xml.XmlTextWriter oXmlTw = new System.Xml.XmlTextWriter(new System.IO.StringWriter(sbSB));
				
				oXmlTw.WriteStartElement("UnidadUrbana");

				oXmlTw.WriteElementString("Id", Id.ToString());
				// Planta comes from the linked floor's Order, not from FloorId. The container
				// saves floors first and renumbers their Order, so this equals the Id that floor
				// was just written with, as long as Floor is one of the same container's Floors.
				// Example: a floor with Order 9 that sorts third gets Order 2, and both the
				// floor's Id and this Planta are saved as 2.
				oXmlTw.WriteElementString("Planta", m_oFloor.Order.ToString());
				oXmlTw.WriteElementString("Subarea", SubareaId.ToString());
				oXmlTw.WriteElementString("Superficie", TextUtils.ConvertToString(Surface, true));
				oXmlTw.WriteElementString("SuperficieCerrada", TextUtils.ConvertToString(ClosedSurface, true));
				oXmlTw.WriteElementString("Clase", Class);
				oXmlTw.WriteElementString("TipoConstrucción", ConstructionType);
				oXmlTw.WriteElementString("CódigoPostal", FloorPostalCode.ToString());
				oXmlTw.WriteElementString("CódigoTipoAltura", HeightTypeCode.ToString());
				oXmlTw.WriteElementString("NivelesAcceso", AccessLevels.ToString());

				oXmlTw.WriteEndElement();
				
				oXmlTw.Close();

				return sbSB.ToString();
			}

			#endregion
		}

		#endregion

		#endregion

		#region Constructors/destructors

		public cAlphanumericInfo()
		{
		}

		/// <summary>
		/// The string constructor catches and traces load errors; the navigator constructor lets
		/// them propagate to the caller.
		/// </summary>
		public cAlphanumericInfo(string xml)
		{
			LoadFromXML(xml);
		}

		public cAlphanumericInfo(System.Xml.XPath.XPathNavigator oNavigator)
		{
			LoadFromXML(oNavigator);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Copies the five header fields from the sketch tag; the floor, subarea and urban unit
		/// collections are left untouched.
		/// </summary>
		public void ImportSketchData(cAltavanSketchInfo oSketchTag)
		{
			MunId = oSketchTag.MunId;
			MunName = oSketchTag.MunName;
			PolygonId = oSketchTag.PolygonId;
			ParcelId = oSketchTag.ParcelId;
			ParcelType = oSketchTag.ParcelType;
		}

		#endregion

		#region iPersistency Members

		/// <summary>
		/// Same parsing as the nested classes, except that failures are passed to Tracer.WriteError
		/// instead of being dropped.
		/// </summary>
		public void LoadFromXML(string xml)
		{
			try
			{
				System.Xml.XmlDocument oXML = new System.Xml.XmlDocument();
				oXML.XmlResolver = null;
				oXML.LoadXml(xml);
				this.LoadFromXML(oXML.CreateNavigator());
			}
			catch(Exception e)
			{
				Tracer.WriteError(e);
			}
		}

		/// <summary>
		/// The absolute path /Croquis finds the root element from any position in the document, so
		/// a document-level navigator works here. If there is no Croquis root, the result is null
		/// and the next SelectSingleNode call throws.
		/// </summary>
		public void LoadFromXML(System.Xml.XPath.XPathNavigator oMainNavigator)
		{
			oMainNavigator = oMainNavigator.SelectSingleNode("/Croquis");

			XPathNavigator oChildNavigator = null;
			XPathNodeIterator oChildIterator = null;

			oChildNavigator = oMainNavigator.SelectSingleNode("./Municipio/Id");
			if (oChildNavigator != null)
			{
				MunId = oChildNavigator.ValueAsInt;
			}
			oChildNavigator = oMainNavigator.SelectSingleNode("./Municipio/Nombre");
			if (oChildNavigator != null)
			{
				MunName = oChildNavigator.Value;
			}
			oChildNavigator = oMainNavigator.SelectSingleNode("./Polígono");
			if (oChildNavigator != null)
			{
				PolygonId = oChildNavigator.ValueAsInt;
			}
			oChildNavigator = oMainNavigator.SelectSingleNode("./Parcela/Id");
			if (oChildNavigator != null)
			{
				ParcelId = oChildNavigator.ValueAsInt;
			}
			oChildNavigator = oMainNavigator.SelectSingleNode("./Parcela/Tipo");
			if (oChildNavigator != null)
			{
				ParcelType= oChildNavigator.ValueAsInt;
			}

			// Each floor is built fresh, loaded from its element and stored by Id, so when two
			// elements share an Id the one later in the document wins.
			oChildIterator = oMainNavigator.Select("./Alturas/Altura");
			while( oChildIterator.MoveNext())
			{
				cFloor oFloor = new cFloor();
				oFloor.LoadFromXML(oChildIterator.Current);
				m_mFloors[oFloor.Id] = oFloor;
			}

			// Subareas are loaded the same way, keyed by their Id element, and missing Ids land
			// under key 0.
			oChildIterator = oMainNavigator.Select("./Subareas/Subarea");
			while (oChildIterator.MoveNext())
			{
				cSubarea oSubarea = new cSubarea();
				oSubarea.LoadFromXML(oChildIterator.Current);
				m_mSubareas[oSubarea.Id] = oSubarea;
			}
			
			oChildIterator = oMainNavigator.Select("./UnidadesUrbanas/UnidadUrbana");
			while (oChildIterator.MoveNext())
			{
				// The constructor pulls in the static defaults, so a field absent from this
				// element ends up with the last-used value rather than empty or zero.
				cUrbanUnit oUrbanUnit = new cUrbanUnit();
				oUrbanUnit.LoadFromXML(oChildIterator.Current);
				m_mUrbanUnits[oUrbanUnit.Id] = oUrbanUnit;
			}
		}

		/// <summary>
		/// Builds a new XmlDocument with two leading comments and a Croquis root holding the
		/// header, then the Alturas, Subareas and UnidadesUrbanas sections in that order. Returns
		/// OuterXml, which has no XML declaration since none is added.
		/// </summary>
		public string SaveToXML()
		{
			System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();

			XmlUtils.AddComment(oDoc, "Información alfanumérica de Croquis Catastral de Altavan");
			XmlUtils.AddComment(oDoc, "(C) 2007 Example Surveys Ltd");

			System.Xml.XmlNode oCroquisNode = XmlUtils.AddNode(oDoc, "Croquis");

			// The loader reads these back from ./Municipio/Id, ./Municipio/Nombre, ./Polígono,
			// ./Parcela/Id and ./Parcela/Tipo.
			XmlUtils.AddNode(oCroquisNode, "Municipio\\Id", MunId.ToString());
			XmlUtils.AddNode(oCroquisNode, "Municipio\\Nombre", MunName);
			XmlUtils.AddNode(oCroquisNode, "Polígono", PolygonId.ToString());
			XmlUtils.AddNode(oCroquisNode, "Parcela\\Id", ParcelId.ToString());
			XmlUtils.AddNode(oCroquisNode, "Parcela\\Tipo", ParcelType.ToString());
			
			System.Xml.XmlNode oFloorsNode = XmlUtils.AddNode(oCroquisNode, "Alturas");
			// Ordenación de las plantas por su campo "Order", adhoc, no tiene sentido de
			// negocio en la estructura porque las plantas no tienen jerarquía, sólo hemos
			// elegido el campo "Order" para conseguirlo, podríamos haber usado otro campo,
			// sólo nos vale para ordenar arbitráriamente las plantas y que no cambie el
			// orden del croquis entre salvado y carga.
			List<cFloor> vFloors = new List<cFloor>(m_mFloors.Values);
			// Sorts in ascending Order. List.Sort is not stable, so floors with equal Order may
			// come out in either order.
			vFloors.Sort(delegate(cFloor o1, cFloor o2) 
			{ 
				if (o1.Order == o2.Order) return 0;
				return o1.Order > o2.Order ? 1 : -1;
			});
			// Renumbering changes Order on the live floor objects, so saving has a side effect
			// callers can see. It must run before urban units are saved, because their Planta
			// reads these new values.
			int nFloorIndex = 0;

			foreach (cFloor oFloor in vFloors)
			{
				oFloor.Order = nFloorIndex;
				string sFloorXml = oFloor.SaveToXML();
				XmlUtils.AddBranch(oFloorsNode, sFloorXml);
				nFloorIndex++;
			}

			System.Xml.XmlNode oSubareasNode = XmlUtils.AddNode(oCroquisNode, "Subareas");

			// Subareas are sorted by ascending Id and written with their Id unchanged, so the file
			// order stays the same across save and load.
			List<cSubarea> vSubareas = new List<cSubarea>(m_mSubareas.Values);
			vSubareas.Sort(delegate(cSubarea o1, cSubarea o2)
			{
				if (o1.Id == o2.Id) return 0;
				return o1.Id > o2.Id ? 1 : -1;
			});

			foreach (cSubarea oSubarea in vSubareas)
			{
				string sSubareasXml = oSubarea.SaveToXML();
				XmlUtils.AddBranch(oSubareasNode, sSubareasXml);
			}
			
			System.Xml.XmlNode oUUNode = XmlUtils.AddNode(oCroquisNode, "UnidadesUrbanas");
			
			// Urban units are sorted by ascending Id and saved last, after every floor's Order has
			// been renumbered.
			List<cUrbanUnit> vUrbanUnits = new List<cUrbanUnit>(m_mUrbanUnits.Values);
			vUrbanUnits.Sort(delegate(cUrbanUnit o1, cUrbanUnit o2)
			{
				if (o1.Id == o2.Id) return 0;
				return o1.Id > o2.Id ? 1 : -1;
			});

			foreach (cUrbanUnit oUrbanUnit in vUrbanUnits)
			{
				// Throws if this unit's Floor is null, since the Planta value is taken from it.
				string sUrbanUnitXml = oUrbanUnit.SaveToXML();
				XmlUtils.AddBranch(oUUNode, sUrbanUnitXml);
			}

			return oDoc.OuterXml;
		}


		#endregion
	}

	#endregion
}
