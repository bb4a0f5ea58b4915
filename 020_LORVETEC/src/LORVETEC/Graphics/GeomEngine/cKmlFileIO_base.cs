/*
 * Reads KML documents into an in-memory recordset of cElement geometries with typed attribute
 * columns, and writes that recordset back out as KML. Open and Close call the abstract,
 * subclass-defined LoadElements and SaveElements, while the protected overloads that take an
 * XmlDocument do the conversion work. Loading builds the field list from a TcGISElement Schema or
 * from element children, then turns each TcGISElement or Placemark into a cElement. Saving writes
 * a schema, two shared styles and one Folder per feature id. Append, update, delete and Create set
 * a dirty flag, and Close writes only when that flag is set and the recordset is open and
 * writable. Polygon rings follow one convention on both paths: outer rings clockwise, holes
 * counter-clockwise.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace LORVETEC.Graphics.GeomEngine
{
	#region class cKmlFileIO_base
	/// <summary>
	/// Subclasses supply only the parameterless LoadElements and SaveElements; element storage,
	/// fields and extent live in the inherited m_oMemElements, m_oFields and m_oExtent.
	/// </summary>
	abstract class cKmlFileIO_base: IMemRecordset
	{
		#region Public Members

		/// <summary>
		/// Serves both as the Schema name matched on load and as the tag of every element written
		/// on save, so files written here are found again by the TcGISElement query in
		/// LoadElements.
		/// </summary>
		internal const string SCHEMA_ITEM_NAME	= "TcGISElement";
		
		/// <summary>
		/// The first five tag names are also excluded from the columns inferred in ParseAttributes,
		/// so geometry, LookAt and Style children never become attribute fields.
		/// </summary>
		internal const string POINT_TAG_NAME	= "Point";
		internal const string LINE_TAG_NAME		= "LineString";
		internal const string POLYGON_TAG_NAME	= "Polygon";
		internal const string LOOKAT_TAG_NAME	= "LookAt";
		internal const string STYLE_TAG_NAME	= "Style";
		/// <summary>
		/// Ids of the two shared styles written by AddStyles; point elements refer to them as
		/// "#PointStyle" or "#TextStyle".
		/// </summary>
		internal const string POINT_STYLE_NAME	= "PointStyle";
		internal const string TEXT_STYLE_NAME	= "TextStyle";

		/// <summary>
		/// Called by Open after m_sFileName is set; a false result makes Open return false without
		/// opening the base.
		/// </summary>
		protected abstract bool LoadElements();
		/// <summary>
		/// Called by Close only when the dirty flag is set and the recordset is open and writable.
		/// </summary>
		protected abstract bool SaveElements();

		#endregion

		#region Private Members

		/// <summary>
		/// Dirty flag: set by Create and by every append, update or delete, cleared by Open and
		/// Close; it decides whether Close writes the file.
		/// </summary>
		private bool m_bNeedFlushing;
		protected string m_sFileName = String.Empty;

		/// <summary>
		/// Starting field list for every load and the layout reported while there are neither
		/// fields nor elements; GetTableDef then returns this shared instance itself rather than a
		/// copy.
		/// </summary>
		private static readonly cFieldsDef ms_defaultTableDef = new cFieldsDef( new cFieldDef[] {
			new cFieldDef("shape",		ePropertyTypes.Geometry,		-1, 0),
			new cFieldDef("feature",	ePropertyTypes.Integer,	-1, 0),
			new cFieldDef("mslink",		ePropertyTypes.Integer,	-1, 0),
			new cFieldDef("name",		ePropertyTypes.String,	50, 0)
		} );

		#endregion


		#region Construction/Destruction

		protected cKmlFileIO_base(): base()
		{
			// Cleared so that GetTableDef sees no elements before the first Open or Create.
			m_oMemElements = null;
		}
		
		#endregion	// Construction/Destruction

		#region Public Overloads

		/// <summary>
		/// Picks the reader by extension, ignoring case: "roads.KML" gives cKmlFileIO, while
		/// "roads.kmz" or any other extension, including none, gives cKmzFileIO; a null or empty
		/// name gives null.
		/// </summary>
		public static IGisRecordset CreateInstance(string sSourceName)
		{
			if (sSourceName != null  &&  sSourceName.Length > 0)
			{
				if (String.Compare(Path.GetExtension(sSourceName), ".kml", true) == 0)
					return new cKmlFileIO();
				else
					return new cKmzFileIO();
			}

			return null;
		}

		/// <summary>
		/// Fails when already open. Otherwise the file name is stored before LoadElements runs, and
		/// the loaded m_oMemElements is handed to the base Open with the requested read-only mode.
		/// </summary>
		public override bool Open(string sSourceName, bool bReadOnly, Hashtable oUserParameters)
		{
			if ( !IsOpen() )
			{
				m_sFileName = sSourceName;
				m_bNeedFlushing = false;

				if ( LoadElements() )
					return base.Open(m_oMemElements, bReadOnly);
			}

			return false;
		}

		/// <summary>
		/// Opens an empty, writable element set instead of reading a file; with a seed recordset,
		/// its table definition is copied into m_oFields, otherwise GetTableDef falls back to the
		/// default columns.
		/// </summary>
		public override bool Create(string sSourceName, IGisRecordset oSeedRecordset, Hashtable oUserParameters)
		{
			if ( !IsOpen() )
			{
				m_sFileName = sSourceName;
				// Set straight away so that Close writes the new file even if no element is ever
				// added.
				m_bNeedFlushing = true;
				
				if ( base.Open(new cElements(), false) )
				{
					if (oSeedRecordset != null)
						m_oFields = new cFieldsDef( oSeedRecordset.GetTableDef() );

					return true;
				}
			}

			return false;
		}

		public override void Close()
		{
			// SaveElements reads m_sFileName for the document name, so it must run before the name
			// is cleared below.
			if ( m_bNeedFlushing  &&  !m_bReadOnly  &&  IsOpen() )
				SaveElements();

			m_sFileName = String.Empty;
			m_bNeedFlushing = false;

			base.Close();
		}

		public override string GetSourceName()
		{
			return m_sFileName;
		}

		public override string GetTableName()
		{
			// For example "C:\data\roads.kml" gives "roads"; after Close the name is empty.
			return Path.GetFileNameWithoutExtension(m_sFileName);
		}

		public override cFieldsDef GetTableDef()
		{
			// Reports the base definition once fields were set or elements loaded; otherwise the
			// four default columns.
			return (m_oFields != null  ||  (m_oMemElements != null  &&  m_oMemElements.Count > 0) ? base.GetTableDef() : ms_defaultTableDef);
		}

		/// <summary>
		/// Guarantees a Geometry "shape" column: if missing it is inserted at position 0, and if
		/// present its type is forced to Geometry, whatever type the schema declared.
		/// </summary>
		private static void NormalizeTableDef(cFieldsDef oTableDef)
		{
			cFieldDef oShapeColumn = oTableDef["shape"];
			if (oShapeColumn == null)
				oTableDef.Insert(0, new cFieldDef("shape", ePropertyTypes.Geometry, -1, -1));
			else
				oShapeColumn.Type = ePropertyTypes.Geometry;
		}

		public override int GetSRS(string sSourceName)
		{
			// Coordinates are always taken as WGS84 (EPSG 4326); the source name is not consulted.
			return 4326;	// WGS84
		}

		public override int AppendElement(cElement oElement, cProperty[] oUseProperties)
		{
			// The base receives the result of oElement.Clone rather than the caller's instance.
			m_bNeedFlushing = true;
			return base.AppendElement(oElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone), oUseProperties);
		}

		public override int UpdateElement(int index, cElement oElement, cProperty[] oUseProperties)
		{
			m_bNeedFlushing = true;
			return base.UpdateElement(index, oElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone), oUseProperties);
		}

		public override bool DeleteElement(int index)
		{
			// The flag is set before the bounds check, so even a rejected index marks the file for
			// rewriting.
			m_bNeedFlushing = true;

			if ( IsOpen()  &&  index >= 0  &&  index < m_oMemElements.Count )
			{
				// The slot is nulled instead of removed so that later indexes stay valid;
				// SaveElements skips null slots.
				m_oMemElements[index] = null;
				return true;
			}

			return false;
		}

		#endregion	// Public Overloads

		#region Load/Save KML Document

		/// <summary>
		/// Rebuilds elements, fields and extent from the document. Schemas are read first because
		/// they decide whether ParseAttributes may add columns; then each element is parsed,
		/// stamped with shape, mslink and name, and added to the extent.
		/// </summary>
		protected bool LoadElements(XmlDocument oKmlDocument)
		{
			m_oMemElements = new cElements();
			m_oFields = new cFieldsDef(ms_defaultTableDef);
			// Extent starts empty and grows with each kept element below.
			m_oExtent.Dummy3D();

			XmlNamespaceManager oNamespaceMgr = new XmlNamespaceManager(oKmlDocument.NameTable);
			// The "kml" prefix is bound to the root element's own namespace, whatever attributes
			// the root carries, so a root with no namespace matches elements with none.
			oNamespaceMgr.AddNamespace("kml", oKmlDocument.DocumentElement.NamespaceURI);

			XPathNavigator oNavigator = oKmlDocument.CreateNavigator();

			// Attributes Schema
			bool bSchemaDefined = false;

			XPathNodeIterator oSchemaNodes = oNavigator.Select("//kml:Schema", oNamespaceMgr);
			while (oSchemaNodes.MoveNext())
			{
				XPathNavigator oSchemaNode = oSchemaNodes.Current;

				string sSchemaName = XmlUtils.GetNodeName(oSchemaNode, oNamespaceMgr);
				// Only a schema whose name, taken from a <name> child or a name attribute, equals
				// TcGISElement in any case replaces the field list.
				if (String.Compare(sSchemaName, SCHEMA_ITEM_NAME, true) == 0)
				{
					m_oFields = new cFieldsDef();

					XPathNodeIterator oFieldNodes = oSchemaNode.Select("*", oNamespaceMgr);
					while (oFieldNodes.MoveNext())
					{
						XPathNavigator oFieldNode = oFieldNodes.Current;

						if (String.Compare(oFieldNode.Name, "SimpleField", true) == 0)
						{
							string sFieldName = XmlUtils.GetNodeName(oFieldNode, oNamespaceMgr);
							ePropertyTypes eFieldType = XmlUtils.ParseFieldType(oFieldNode, oNamespaceMgr);

							// SimpleFields with no name or an unrecognised type, such as "date",
							// are dropped.
							if (sFieldName != ""  &&  eFieldType != ePropertyTypes.Unknown)
								m_oFields.Add( new cFieldDef(sFieldName, eFieldType) );
						}
					}

					NormalizeTableDef(m_oFields);
				}

				// Set for every Schema node, matching name or not, which stops ParseAttributes
				// from inferring columns from element children.
				bSchemaDefined = true;
			}

			// Geometry Elements
			XPathNodeIterator oElementNodes = oNavigator.Select("//kml:TcGISElement | //kml:Placemark", oNamespaceMgr);
			// Elements are visited in document order whether tagged TcGISElement or Placemark, so
			// mslink numbers follow file order.
			while (oElementNodes.MoveNext())
			{
				XPathNavigator oXmlElement = oElementNodes.Current;

				eGeometryStates eElementState;
				cElement oElement = XmlUtils.ParseGeometryElement(oXmlElement, oNamespaceMgr, out eElementState);

				// Elements with no recognised geometry or no parsed coordinates are skipped and
				// take no mslink number.
				if (oElement != null  &&  oElement.Geometry.NumPoints > 0)
				{
					// Adds the Text or Cell flag that GetElementType found, keeping any states
					// already set.
					oElement.State |= eElementState;
					oElement.pProperties = XmlUtils.ParseAttributes(oXmlElement, oNamespaceMgr, m_oFields, bSchemaDefined);

					// These three values override whatever ParseAttributes read for the same
					// columns.
					oElement.SetProperty("shape", oElement.Type);
					// Index in load order of kept elements: the third kept element gets 2.
					oElement.SetProperty("mslink", m_oMemElements.Count);
					oElement.SetProperty("name", XmlUtils.GetNodeName(oXmlElement, oNamespaceMgr));

					m_oMemElements.Add(oElement);
					m_oExtent.Add(oElement.GetExtent());
				}
			}

			return true;
		}

		/// <summary>
		/// Writes the whole recordset into oKmlDocument, creating one when null, which is why it is
		/// passed by ref. Returns false without touching the document when nothing is loaded or the
		/// recordset is read-only.
		/// </summary>
		protected bool SaveElements(ref XmlDocument oKmlDocument)
		{
			if (m_oMemElements != null  &&  !m_bReadOnly)
			{
				if (oKmlDocument == null)
					oKmlDocument = new XmlDocument();

				oKmlDocument.AppendChild(oKmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null));

				XmlNode oKmlNode = XmlUtils.AddNode(oKmlDocument, "kml");
				XmlUtils.AddAttribute(oKmlNode, "xmlns", "http://earth.google.com/kml/2.0");

				// The Document is named after the file, so "roads.kml" gives a Document named
				// "roads".
				XmlNode oDocNode = XmlUtils.AddDocument(oKmlNode, Path.GetFileNameWithoutExtension(m_sFileName));
				// The written schema comes from GetTableDef, so an empty recordset still writes
				// the four default columns.
				XmlUtils.AddSchema(oDocNode, GetTableDef());
				XmlUtils.AddStyles(oDocNode);

				// Group the elements by feature
				Hashtable oFeatures = new Hashtable();

				// Groups the live elements by idFeature, keeping their original order within each
				// group.
				foreach (cElement oElement in m_oMemElements)
				{
					// Null slots left by DeleteElement and elements flagged Deleted are not
					// written.
					if (oElement != null  &&  (oElement.State & eGeometryStates.Deleted) == 0)
					{
						int idFeature = oElement.idFeature;
						cElements oFeatureElements = null;

						if (oFeatures.ContainsKey(idFeature))
							oFeatureElements = (cElements)oFeatures[idFeature];
						else
							oFeatures.Add(idFeature, oFeatureElements = new cElements());

						oFeatureElements.Add(oElement);
					}
				}

				// Folders are written in ascending feature id: features 7, 3, 7 give "Feature
				// 0003" with one element, then "Feature 0007" with two.
				ArrayList oFeatureIds = new ArrayList(oFeatures.Keys);
				oFeatureIds.Sort();

				foreach (int idFolder in oFeatureIds)
					XmlUtils.AddFolder(oDocNode, idFolder, (cElements)oFeatures[idFolder], m_oFields);

				return true;
			}

			return false;
		}

		#endregion	// Load/Save KML Document


		#region class Style
		/// <summary>
		/// Holds one KML style: NodeID is the id written on the Style element and TextKML its inner
		/// XML.
		/// </summary>
		private class Style
		{
			//---------------------------------------------

			static System.Random ms_irv = new Random();

			//---------------------------------------------

			public string NodeID;
			/// <summary>
			/// Fragment of KML style XML placed as the Style element's InnerXml.
			/// </summary>
			public string TextKML;

			//---------------------------------------------

			public Style(string xmlns, string nodeID, XmlTextReader reader)
			{
				this.NodeID = nodeID;
				// Reads the reader's current node as outer XML and removes every occurrence of the
				// xmlns text from it.
				this.TextKML = (xmlns.Length > 0 ? reader.ReadOuterXml().Replace(xmlns, String.Empty) : reader.ReadOuterXml());
			}

			/// <summary>
			/// Builds a style named after the element id, e.g. "elementStyle_42"; AddElement
			/// creates one only for lines and polygons.
			/// </summary>
			public Style(cElement element)
			{
				this.NodeID = $"elementStyle_{element.id.ToString()}";

				cProperty oProp;

				double height	= 1.0;
				int width		= 1;
				// Default colour is a random opaque RGB drawn from the shared generator, so
				// elements without an rgbcolor property get differing colours on every save.
				int color		= ColorTranslator.ToWin32(Color.FromArgb((byte)(255 * ms_irv.NextDouble()), (byte)(255 * ms_irv.NextDouble()), (byte)(255 * ms_irv.NextDouble())));

				// The rgbcolor property is taken as a Win32 colour integer, which FromWin32
				// converts back below.
				if ( (oProp = element.GetProperty("rgbcolor")) != null )
					color = ClassHelper.ToInt32(oProp.Value);

				if ( (oProp = element.GetProperty("width")) != null )
					width = Math.Min(1, ClassHelper.ToInt32(oProp.Value));

				if ( (oProp = element.GetProperty("height")) != null )
					height = Math.Min(1.0, ClassHelper.ToDouble(oProp.Value));

				var colorGIS = ColorTranslator.FromWin32(color);

				// Lines get a LineStyle, polygons get an outline in ToShadowRGB of the colour plus
				// a fill in the colour itself, and other types get a label or icon style.
				switch (element.Type)
				{
					case eGeometryTypes.Line:
						this.TextKML = $"<LineStyle> <color>{ClassHelper.ToHexadecimalRGB(colorGIS)}</color> <width>{width}</width> </LineStyle>";
						break;

					case eGeometryTypes.Polygon:
						this.TextKML = $"<LineStyle> <color>{ClassHelper.ToHexadecimalRGB(ClassHelper.ToShadowRGB(colorGIS))}</color> <width>{width}</width> </LineStyle> <PolyStyle> <color>{ClassHelper.ToHexadecimalRGB(colorGIS)}</color> </PolyStyle>";
						break;

					default:
						// Text points get a LabelStyle whose scale is formatted with
						// ClassHelper.EngCultureInfo rather than the current culture.
						if ((element.State & eGeometryStates.Text) == eGeometryStates.Text)
							this.TextKML = $"<LabelStyle> <color>{ClassHelper.ToHexadecimalRGB(colorGIS)}</color> <scale>{height.ToString(ClassHelper.EngCultureInfo)}</scale> </LabelStyle>";
						else
							this.TextKML = $"<IconStyle> <Icon><href>http://maps.google.com/mapfiles/kml/pal3/icon19.png</href></Icon> </IconStyle>";
						break;
				}
			}
		}
		#endregion Class Style

		#region class XmlUtils
		/// <summary>
		/// Static helpers: node building for SaveElements and XPath parsing for LoadElements, all
		/// resolving the "kml" prefix through the namespace manager LoadElements set up.
		/// </summary>
		private class XmlUtils
		{
			#region Basic Node and Attribute manipulation

			private static XmlNode AddComment(XmlNode oParentNode, string text)
			{
				XmlNode oComment = GetDocument(oParentNode).CreateComment(text);
				oParentNode.AppendChild(oComment);
				return oComment;
			}

			public static XmlAttribute AddAttribute(XmlNode oParentNode, string name, string value)
			{
				XmlAttribute oAttr = GetDocument(oParentNode).CreateAttribute(name);
				oAttr.Value = value;
				oParentNode.Attributes.Append(oAttr);
				return oAttr;
			}

			/// <summary>
			/// Takes a backslash-separated path: leading and trailing backslashes are trimmed and
			/// doubled ones collapsed. Inner segments reuse an existing child of that name; a
			/// single-segment path always appends a new element, which is why repeated AddNode(x,
			/// "name") calls create siblings.
			/// </summary>
			public static XmlNode AddNode(XmlNode oParentNode, string nodeName)
			{
				XmlNode oNode = null;

				nodeName = nodeName.Trim('\\');		// Trim
				nodeName = nodeName.Replace(@"\\", @"\");

				XmlDocument oXmlDoc = XmlUtils.GetDocument(oParentNode);
				
				string[] nodes = nodeName.Split('\\');
				for (int inx = 0; inx < nodes.Length; ++inx)
				{
					string nx = nodes[inx];
					
					XmlNode oXmlNode = oParentNode.SelectSingleNode("./"+nx);

					if (oXmlNode == null  ||  nodes.Length == 1)
					{
						// Elements are created with an empty namespace URI.
						oXmlNode = oXmlDoc.CreateNode(XmlNodeType.Element, nx, String.Empty);
						oParentNode.AppendChild(oXmlNode);
					}

					if (inx < nodes.Length - 1)
						oParentNode = oXmlNode;		// continue
					else
						oNode = oXmlNode;			// leaf
				}
				
				return oNode;
			}

			/// <summary>
			/// InnerText lets XmlNode escape characters such as "&lt;" and "&amp;" in the value.
			/// </summary>
			private static XmlNode AddNode(XmlNode oParentNode, string nodeName, string value)
			{
				XmlNode oNode = AddNode(oParentNode, nodeName);
				oNode.InnerText = value;

				return oNode;
			}

			#endregion

			#region Topology KML Elements

			public static XmlNode AddDocument(XmlNode oParentNode, string documentName)
			{
				XmlNode oDocNode = AddNode(oParentNode, "Document");
				AddName(oDocNode, documentName);
				
				return oDocNode;
			}

			public static XmlNode AddName(XmlNode oParentNode, string name)
			{
				return AddNode(oParentNode, "name", name);
			}

			public static XmlNode AddFolder(XmlNode oParentNode, string folderName)
			{
				XmlNode oFolderNode = AddNode(oParentNode, "Folder");
				AddName(oFolderNode, folderName);
				return oFolderNode;
			}

			public static XmlNode AddFolder(XmlNode oParentNode, int idFeature, cElements oElements, cFieldsDef oTableDef)
			{
				// The id is padded to four digits, so 7 gives "Feature 0007" and the -9999
				// missing-feature value gives "Feature -9999".
				string sFolderName = "Feature " + idFeature.ToString("0000");

				XmlNode oFolderNode = AddFolder(oParentNode, sFolderName);
				AddAttribute(oFolderNode, "id", idFeature.ToString());

				foreach (cElement oElement in oElements)
					AddElement(oFolderNode, oElement, oTableDef);

				return oFolderNode;
			}

			/// <summary>
			/// Writes one SimpleField per IsNormalType field. Integer, Double, String and Boolean
			/// map to uint, double, string and bool, which ParseFieldType maps back on load; a
			/// field of any other type is written without a type node and is dropped on reload.
			/// </summary>
			public static XmlNode AddSchema(XmlNode oParentNode, cFieldsDef oTableDef)
			{
				AddComment(oParentNode, "TableDef Attributes Schema for GIS Elements");

				XmlNode oSchemaNode = AddNode(oParentNode, "Schema");
				AddName(oSchemaNode, SCHEMA_ITEM_NAME);
				AddNode(oSchemaNode, "parent", "Placemark");

				foreach (cFieldDef oFieldDef in oTableDef)
				{
					if ( oFieldDef.IsNormalType() )
					{
						XmlNode oDataNode = AddNode(oSchemaNode, "SimpleField");
						AddName(oDataNode, oFieldDef.Name);

						if (oFieldDef.Type == ePropertyTypes.Integer)
							AddNode(oDataNode, "type", "uint");
						else if (oFieldDef.Type == ePropertyTypes.Double)
							AddNode(oDataNode, "type", "double");
						else if (oFieldDef.Type == ePropertyTypes.String)
							AddNode(oDataNode, "type", "string");
						else if (oFieldDef.Type == ePropertyTypes.Boolean)
							AddNode(oDataNode, "type", "bool");
					}
				}

				return oSchemaNode;
			}

			/// <summary>
			/// Writes the shared PointStyle and TextStyle. They differ only in the icon's x offset,
			/// 32 against 96, and in label scale: 0 for plain points, which hides their label, and
			/// 1 for text and cell points.
			/// </summary>
			public static void AddStyles(XmlNode oParentNode)
			{
				AddComment(oParentNode, "Common Styles");

				XmlNode oStyleNode = AddNode(oParentNode, STYLE_TAG_NAME);
				AddAttribute(oStyleNode, "id", POINT_STYLE_NAME);

				XmlNode oIconNode = AddNode(oStyleNode, "IconStyle");
				AddNode(oIconNode, "scale", "0.5");
				XmlNode oSubIconNode = AddNode(oIconNode, "Icon");
				AddNode(oSubIconNode, "href", "root://icons/palette-4.png");
				AddNode(oSubIconNode, "x", "32");
				AddNode(oSubIconNode, "y", "0");
				AddNode(oSubIconNode, "w", "32");
				AddNode(oSubIconNode, "h", "32");

				XmlNode oLabelNode = AddNode(oStyleNode, "LabelStyle");
				AddNode(oLabelNode, "scale", "0");

				oStyleNode = AddNode(oParentNode, STYLE_TAG_NAME);
				AddAttribute(oStyleNode, "id", TEXT_STYLE_NAME);

				oIconNode = AddNode(oStyleNode, "IconStyle");
				AddNode(oIconNode, "scale", "0.5");
				oSubIconNode = AddNode(oIconNode, "Icon");
				AddNode(oSubIconNode, "href", "root://icons/palette-4.png");
				AddNode(oSubIconNode, "x", "96");
				AddNode(oSubIconNode, "y", "0");
				AddNode(oSubIconNode, "w", "32");
				AddNode(oSubIconNode, "h", "32");

				oLabelNode = AddNode(oStyleNode, "LabelStyle");
				AddNode(oLabelNode, "scale", "1");
			}

			/// <summary>
			/// Part 0 is always an outer ring, so only later parts are checked; any clockwise one
			/// is a second outer ring. For example, clockwise plus counter-clockwise gives false
			/// and one Polygon with a hole, while clockwise, counter-clockwise, clockwise gives
			/// true.
			/// </summary>
			private static bool cElement_Geometry_IsMultiPart(cElement oElement)
			{
				for (int pno = 1, maxpart = oElement.Geometry.GetSafeNumParts(); pno < maxpart; ++pno)
				{
					var oPart = oElement.Geometry[pno];
					if (!oPart.IsCCW())
						return true;
				}
				return false;
			}

			/// <summary>
			/// Writes one TcGISElement node: name, style reference, geometry, then one child per
			/// table field with a value. Null-typed or pointless elements are skipped entirely.
			/// </summary>
			private static void AddElement(XmlNode oParentNode, cElement oElement, cFieldsDef oTableDef)
			{
				if (oElement.Type == eGeometryTypes.Null  ||  oElement.Geometry.pPoints == null)
					return;

				XmlNode oAnnotationNode = AddNode(oParentNode, SCHEMA_ITEM_NAME);

				if (oElement.Type == eGeometryTypes.Point)
				{
					cProperty oProp = null;

					// && binds tighter than ||, so this reads as text state with a "text"
					// property, or cell state with a "symbol" property; oProp holds whichever
					// matched and becomes the node's name.
					if ( (oElement.State & eGeometryStates.Text) != 0  &&  (oProp = oElement.GetProperty("text")) != null ||
						 (oElement.State & eGeometryStates.Cell) != 0  &&  (oProp = oElement.GetProperty("symbol")) != null )
					{
						AddName(oAnnotationNode, oProp.SafeValue.ToString());
						AddNode(oAnnotationNode, "styleUrl", $"#{TEXT_STYLE_NAME}");
					}
					else
					{
						AddName(oAnnotationNode, POINT_TAG_NAME);
						AddNode(oAnnotationNode, "styleUrl", $"#{POINT_STYLE_NAME}");
					}

					XmlNode oPointNode = AddNode(oAnnotationNode, POINT_TAG_NAME);
					// Only the first point is written, even when the geometry holds more.
					AddCoordinate(oPointNode, oElement.Geometry.pPoints[0]);
				}
				else if (oElement.Type == eGeometryTypes.Line)
				{
					var oDoc = XmlUtils.GetDocument(oAnnotationNode);
					var oParent = oAnnotationNode;

					var maxpart = oElement.Geometry.GetSafeNumParts();

					AddName(oAnnotationNode, LINE_TAG_NAME);

					// Each line carries its own inline Style, and its styleUrl points to that
					// local id.
					var oStyle = new Style(oElement);
					var oStyleNode = oDoc.CreateElement(STYLE_TAG_NAME);
					oStyleNode.SetAttribute("id", oStyle.NodeID);
					oStyleNode.InnerXml = oStyle.TextKML;
					oAnnotationNode.AppendChild(oStyleNode);

					AddNode(oAnnotationNode, "styleUrl", "#"+oStyle.NodeID);

					// A line with several parts is wrapped in MultiGeometry, with one LineString
					// per part.
					if (maxpart > 1)
					{
						var oMultiNode = AddNode(oAnnotationNode, "MultiGeometry");
						oParent = oMultiNode;
					}

					for (int pno = 0; pno < maxpart; ++pno)
					{
						var oPart = oElement.Geometry[pno];

						var oLineNode = AddNode(oParent, LINE_TAG_NAME);
						AddCoordinates(oLineNode, oPart.pElmPoints, oPart.StartIndex, oPart.NumPoints);
						
						oParent.AppendChild(oLineNode);
					}
				}
				else if (oElement.Type == eGeometryTypes.Polygon)
				{
					var oDoc = XmlUtils.GetDocument(oAnnotationNode);
					var oParent = oAnnotationNode;

					var maxpart = oElement.Geometry.GetSafeNumParts();
					
					AddName(oAnnotationNode, POLYGON_TAG_NAME);

					var oStyle = new Style(oElement);
					var oStyleNode = oDoc.CreateElement(STYLE_TAG_NAME);
					oStyleNode.SetAttribute("id", oStyle.NodeID);
					oStyleNode.InnerXml = oStyle.TextKML;
					oAnnotationNode.AppendChild(oStyleNode);
						
					AddNode(oAnnotationNode, "styleUrl", "#"+oStyle.NodeID);

					XmlNode oPolyNode = null;
					XmlNode oLinearNode = null;

					// MultiGeometry is used only when a second outer ring exists; a ring with
					// holes stays a single Polygon.
					if (cElement_Geometry_IsMultiPart(oElement))
					{
						var oMultiNode = AddNode(oAnnotationNode, "MultiGeometry");
						oParent = oMultiNode;
					}

					for (int pno = 0; pno < maxpart; ++ pno)
					{
						var oPart = oElement.Geometry[pno];

						// Clockwise parts, and the first part whatever its winding, start a new
						// Polygon as outer boundary; later counter-clockwise parts become holes of
						// the most recent outer ring, which matches how ParsePolygon orients them
						// on load.
						if (oPart.IsCCW() == false  ||  oPolyNode == null)
						{
							oPolyNode = AddNode(oParent, POLYGON_TAG_NAME);
							oLinearNode = AddNode(oPolyNode, "outerBoundaryIs");
						}
						else
						{
							oLinearNode = AddNode(oPolyNode, "innerBoundaryIs");
						}

						var oRingNode = AddNode(oLinearNode, "LinearRing");
						AddCoordinates(oRingNode, oPart.pElmPoints, oPart.StartIndex, oPart.NumPoints);
					}
				}

				// Each field with a non-null value becomes a child element; for text and cell
				// points the shape value is written as "Text" or "Cell" instead of the geometry
				// type name.
				foreach (cFieldDef oFieldDef in oTableDef)
				{
					cProperty prop = oElement.GetProperty(oFieldDef.Name);
					if (prop != null  &&  prop.Value != null)
					{
						string sNodeValue = prop.Value.ToString();

						if ((oElement.State & eGeometryStates.Text) == eGeometryStates.Text  &&
							prop.Name == "shape")
							sNodeValue = "Text";
						else if ((oElement.State & eGeometryStates.Cell) == eGeometryStates.Cell  &&
								prop.Name == "shape")
							sNodeValue = "Cell";

						AddNode(oAnnotationNode, oFieldDef.Name, sNodeValue);
					}
				}
			}

			private static void AddCoordinate(XmlNode oParentNode, tPoint3D pt)
			{
				AddNode(oParentNode, "coordinates", GetCoordinateText(pt));
			}

			private static void AddCoordinates(XmlNode oParentNode, tPoint3D[] pPoints)
			{
				AddCoordinates(oParentNode, pPoints, 0, pPoints.Length);
			}
			/// <summary>
			/// Writes each point on its own line as "x,y,z", with a line break before each point
			/// and one at the end.
			/// </summary>
			private static void AddCoordinates(XmlNode oParentNode, tPoint3D[] pPoints, int beginIndex, int length)
			{
				StringBuilder oCoordsSB = new StringBuilder(1024);

				for (int i = 0; i < length; ++i)
					oCoordsSB.Append( Environment.NewLine + GetCoordinateText(pPoints[beginIndex+i]) );

				oCoordsSB.Append( Environment.NewLine );

				AddNode(oParentNode, "coordinates", oCoordsSB.ToString());
			}

			private static string GetCoordinateText(tPoint3D pt)
			{
				return GetCoordinateComponentText(pt.x) + ',' +
					   GetCoordinateComponentText(pt.y) + ',' +
					   GetCoordinateComponentText(pt.z);
			}

			/// <summary>
			/// Exact zero is written as "0"; any other value uses the fixed ten-decimal format
			/// below.
			/// </summary>
			private static string GetCoordinateComponentText(double coordinate)
			{
				if (coordinate == 0.0)
					return "0";

				return LORVETEC.Utils.TextUtils.ConvertToString(coordinate, ms_sDoubleFormat, true);
			}

			/// <summary>
			/// PadLeft on the empty string gives ten zeros, so the format is "0.0000000000".
			/// </summary>
			private static string ms_sDoubleFormat = "0." + "".PadLeft(10, '0');

			#endregion

			#region Parsing Utilities

			#region Basic Utils

			/// <summary>
			/// Finds only a direct child in the kml namespace, not a deeper descendant.
			/// </summary>
			private static XPathNavigator GetChildNode(XPathNavigator oNode, string nodeName, XmlNamespaceManager oNamespaceMgr)
			{
				return oNode.SelectSingleNode("kml:"+nodeName, oNamespaceMgr);
			}

			private static string GetChildNodeValue(XPathNavigator oNode, string nodeName, XmlNamespaceManager oNamespaceMgr)
			{
				XPathNavigator oChildNode = GetChildNode(oNode, nodeName, oNamespaceMgr);
				return (oChildNode != null ? oChildNode.Value : String.Empty);
			}

			/// <summary>
			/// Prefers the text of a child element and falls back to an attribute of the same name,
			/// so &lt;Schema name="X"&gt; and
			/// &lt;Schema&gt;&lt;name&gt;X&lt;/name&gt;&lt;/Schema&gt; both give "X"; a null node
			/// gives an empty string.
			/// </summary>
			private static string GetNodeValue(XPathNavigator oNode, string nodeName, XmlNamespaceManager oNamespaceMgr)
			{
				string sValue = String.Empty;

				if (oNode != null)
				{
					XPathNavigator oChildNode = GetChildNode(oNode, nodeName, oNamespaceMgr);
					if (oChildNode != null)
						sValue = oChildNode.Value;
					
					if (String.IsNullOrEmpty(sValue))
						sValue = oNode.GetAttribute(nodeName, String.Empty);
				}

				return sValue;
			}

			public static string GetNodeName(XPathNavigator oNode, XmlNamespaceManager oNamespaceMgr)
			{
				return GetNodeValue(oNode, "name", oNamespaceMgr);
			}

			/// <summary>
			/// OwnerDocument is null only for the document itself, so passing the XmlDocument as
			/// parent, as SaveElements does for the kml root, still works.
			/// </summary>
			private static XmlDocument GetDocument(XmlNode oNode)
			{
				XmlDocument oDocument = oNode.OwnerDocument;
				if (oDocument != null)
					return oDocument;

				return oNode as XmlDocument;
			}

			#endregion

			/// <summary>
			/// Tests descendants in a fixed order (Cell, Text, Point, LineString, Polygon) and
			/// stops at the first match; a placemark holding both a Point and a LineString is typed
			/// as a point. Only Cell and Text set a state.
			/// </summary>
			private static eGeometryTypes GetElementType(XPathNavigator oXmlElement, XmlNamespaceManager oNamespaceMgr, out eGeometryStates eElementState)
			{
				eElementState = eGeometryStates.None;

				if (oXmlElement.SelectSingleNode(".//kml:Cell", oNamespaceMgr) is XPathNavigator)
				{
					eElementState = eGeometryStates.Cell;
					return eGeometryTypes.Point;
				}
				if (oXmlElement.SelectSingleNode(".//kml:Text", oNamespaceMgr) is XPathNavigator)
				{
					eElementState = eGeometryStates.Text;
					return eGeometryTypes.Point;
				}
				if (oXmlElement.SelectSingleNode(".//kml:Point", oNamespaceMgr) is XPathNavigator)
					return eGeometryTypes.Point;
				if (oXmlElement.SelectSingleNode(".//kml:LineString", oNamespaceMgr) is XPathNavigator)
					return eGeometryTypes.Line;
				if (oXmlElement.SelectSingleNode(".//kml:Polygon", oNamespaceMgr) is XPathNavigator)
					return eGeometryTypes.Polygon;

				return eGeometryTypes.Null;
			}

			public static cElement ParseGeometryElement(XPathNavigator oXmlElement, XmlNamespaceManager oNamespaceMgr, out eGeometryStates eElementState)
			{
				eGeometryTypes eElementType = GetElementType(oXmlElement, oNamespaceMgr, out eElementState);
				
				if (eElementType == eGeometryTypes.Point)
					return ParseGeometryPoint(oXmlElement, oNamespaceMgr);
				else if (eElementType == eGeometryTypes.Line)
					return ParseGeometryLine(oXmlElement, oNamespaceMgr);
				else if (eElementType == eGeometryTypes.Polygon)
					return ParseGeometryPolygon(oXmlElement, oNamespaceMgr);
				
				return null;
			}

			/// <summary>
			/// Reads the first descendant Point; all of its coordinates become one part, and an
			/// element with no points is returned for the caller to drop.
			/// </summary>
			private static cElement ParseGeometryPoint(XPathNavigator oXmlElement, XmlNamespaceManager oNamespaceMgr)
			{
				cElement oElement = new cElement();
				oElement.Type = eGeometryTypes.Point;
				oElement.Geometry = new cParts();

				XPathNavigator oGeometryNode = oXmlElement.SelectSingleNode(".//kml:Point", oNamespaceMgr);
				if (oGeometryNode != null)
				{
					tPoint3D[] pPoints = ParseCoordinates(oGeometryNode, oNamespaceMgr);
					if (pPoints != null  &&  pPoints.Length > 0)
						oElement.Geometry.Add(pPoints, true);
				}

				return oElement;
			}

			/// <summary>
			/// Every descendant LineString, including those inside MultiGeometry, becomes one part
			/// of the same line element.
			/// </summary>
			private static cElement ParseGeometryLine(XPathNavigator oXmlElement, XmlNamespaceManager oNamespaceMgr)
			{
				cElement oElement = new cElement();
				oElement.Type = eGeometryTypes.Line;
				oElement.Geometry = new cParts();

				XPathNodeIterator oGeometryNodes = oXmlElement.Select(".//kml:LineString", oNamespaceMgr);
				while (oGeometryNodes.MoveNext())
				{
					XPathNavigator oGeometryNode = oGeometryNodes.Current;
					
					tPoint3D[] pPoints = ParseCoordinates(oGeometryNode, oNamespaceMgr);
					if (pPoints != null  &&  pPoints.Length > 0)
						oElement.Geometry.Add(pPoints, true);
				}

				return oElement;
			}

			/// <summary>
			/// Every descendant Polygon is read; the direct children named outerBoundaryIs and
			/// innerBoundaryIs become parts in file order, and their windings are normalised below.
			/// </summary>
			private static cElement ParseGeometryPolygon(XPathNavigator oXmlElement, XmlNamespaceManager oNamespaceMgr)
			{
				cElement oElement = new cElement();
				oElement.Type = eGeometryTypes.Polygon;
				oElement.Geometry = new cParts();

				XPathNodeIterator oGeometryNodes = oXmlElement.Select(".//kml:Polygon", oNamespaceMgr);
				while (oGeometryNodes.MoveNext())
				{
					XPathNavigator oGeometryNode = oGeometryNodes.Current;
					
					XPathNodeIterator oRingNodes = oGeometryNode.Select("*", oNamespaceMgr);
					while (oRingNodes.MoveNext())
					{
						XPathNavigator oRingNode = oRingNodes.Current;

						if (String.Compare(oRingNode.Name, "outerBoundaryIs", true) == 0)
						{
							tPoint3D[] pPoints = ParseCoordinates(oRingNode, oNamespaceMgr);
							if (pPoints != null  &&  pPoints.Length > 0)
							{
								cPart oPart = new cPart(pPoints, 0, pPoints.Length);
								// Outer rings are stored clockwise, which is the convention
								// AddElement and cElement_Geometry_IsMultiPart rely on when
								// saving.
								if (oPart.IsCCW())
									oPart.SwapPoints();

								oElement.Geometry.Add(oPart.pElmPoints, true);
							}
						}
						else if (String.Compare(oRingNode.Name, "innerBoundaryIs", true) == 0)
						{
							tPoint3D[] pPoints = ParseCoordinates(oRingNode, oNamespaceMgr);
							if (pPoints != null  &&  pPoints.Length > 0)
							{
								cPart oPart = new cPart(pPoints, 0, pPoints.Length);
								// Holes are stored counter-clockwise, whatever winding the file
								// used.
								if (!oPart.IsCCW())
									oPart.SwapPoints();

								oElement.Geometry.Add(oPart.pElmPoints, true);
							}
						}
					}
				}

				return oElement;
			}

			/// <summary>
			/// Accepts either the coordinates node itself or any ancestor of it, and returns null
			/// when no coordinates node exists.
			/// </summary>
			private static tPoint3D[] ParseCoordinates(XPathNavigator oGeometryPart, XmlNamespaceManager oNamespaceMgr)
			{
				tPoint3D[] pPoints = null;

				XPathNavigator oRingNode = oGeometryPart;
				if (oRingNode.Name.ToLower() != "coordinates")
					oRingNode = oRingNode.SelectSingleNode(".//kml:coordinates", oNamespaceMgr);

				if (oRingNode != null)
				{
					string[] sDelims = new string[] { ",", " ", "\t", "\r", "\n", Environment.NewLine };
					// Commas and whitespace are both delimiters, so tuples are not kept apart; the
					// point size is inferred from the total count and the first tuple below.
					string[] coordComponents = oRingNode.Value.Trim().Split(sDelims, StringSplitOptions.RemoveEmptyEntries);

					// retire all empty cells
					{
						// Rebuilds the list with trimmed, non-empty entries only.
						var strs = new ArrayList();
						foreach (var component in coordComponents)
							if (!String.IsNullOrEmpty(component.Trim()))
								strs.Add(component.Trim());
					
						coordComponents = (string[])strs.ToArray(typeof(string));
					}

					// Counts divisible by 3 are read as x,y,z, for example 6 values give 2 points,
					// unless the first tuple is a plain "x,y": a 2D list of 6 values is then read
					// as three points. Odd counts that are not multiples of 3 return null.
					if (coordComponents.Length%3 == 0  &&  oRingNode.Value.Trim().Split()[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length != 2)
					{
						// An empty coordinates node reaches this branch with zero components and
						// gives a zero-length array, which every caller ignores.
						int numPoints = coordComponents.Length/3;
						pPoints = new tPoint3D[numPoints];

						int i = 0, j = 0;
						while (i < coordComponents.Length)
						{
							tPoint3D oPoint = tPoint3D.Empty;
							oPoint.x = ClassHelper.ToDouble( coordComponents[i] );
							oPoint.y = ClassHelper.ToDouble( coordComponents[i+1] );
							oPoint.z = ClassHelper.ToDouble( coordComponents[i+2] );
							pPoints[j] = oPoint;

							i += 3;
							j++;
						}
					}
					// Coordinates without z-axis
					else if (coordComponents.Length%2 == 0)
					{
						// For example "1,2 3,4" gives four components, not a multiple of 3, so two
						// points (1,2) and (3,4) whose z keeps its tPoint3D.Empty value.
						int numPoints = coordComponents.Length/2;
						pPoints = new tPoint3D[numPoints];

						int i = 0, j = 0;
						while (i < coordComponents.Length)
						{
							tPoint3D oPoint = tPoint3D.Empty;
							oPoint.x = ClassHelper.ToDouble( coordComponents[i] );
							oPoint.y = ClassHelper.ToDouble( coordComponents[i+1] );
							pPoints[j] = oPoint;

							i += 2;
							j++;
						}
					}
				}

				return pPoints;
			}

			/// <summary>
			/// With no schema, each element's children can add columns to oTableDef, the shared
			/// m_oFields, so the field list grows as elements are read. Each column's value is then
			/// read from the direct child of the same name and converted by type, or defaulted when
			/// absent.
			/// </summary>
			public static cProperty[] ParseAttributes(XPathNavigator oXmlElement, XmlNamespaceManager oNamespaceMgr, cFieldsDef oTableDef, bool bSchemaDefined)
			{
				// Collect Attributes for Vector Data Set ---- //
				if (!bSchemaDefined  &&  oXmlElement.MoveToFirstChild())
				{
					do 
					{
						if (oXmlElement.NodeType == XPathNodeType.Element)
						{
							string nodeName = oXmlElement.LocalName;
							// A child becomes a new column only if no field of that name exists
							// and it is not a geometry, LookAt or Style tag; its type comes from
							// the navigator's ValueType via cFieldDef.GetBasicType.
							if (oTableDef[nodeName] == null  &&
								String.Compare(nodeName, POINT_TAG_NAME, true) != 0  &&
								String.Compare(nodeName, LINE_TAG_NAME, true) != 0  &&
								String.Compare(nodeName, POLYGON_TAG_NAME, true) != 0  &&
								String.Compare(nodeName, LOOKAT_TAG_NAME, true) != 0  &&
								String.Compare(nodeName, STYLE_TAG_NAME, true) != 0)
								oTableDef.Add( new cFieldDef( nodeName, cFieldDef.GetBasicType( oXmlElement.ValueType ) ) );
						}
					} while ( oXmlElement.MoveToNext() );
					// Returns the navigator to the element, since the value lookups below are
					// relative to it.
					oXmlElement.MoveToParent();
				}
				// ---- //

				// Assume that the table definition cannot change
				cProperty[] results = oTableDef.ToProperties();

				// Each property is looked up as a direct child of the element named after its
				// column.
				foreach (cProperty oProp in results)
				{
					object value = null;
					XPathNavigator oXmlPropNode = oXmlElement.SelectSingleNode("./kml:" + oProp.Name, oNamespaceMgr);

					if (oXmlPropNode != null)
					{
						// Convert.ToInt32 and Convert.ToBoolean throw FormatException on text such
						// as "3.5" or "yes", and the exception leaves this method with no result.
						switch (oProp.Type)
						{
							case ePropertyTypes.Integer:	value = Convert.ToInt32 (oXmlPropNode.Value);	break;
							case ePropertyTypes.Double:		value = ClassHelper.ToDouble(oXmlPropNode.Value);			break;
							default:								value = oXmlPropNode.Value;						break;
							case ePropertyTypes.Boolean:		value = Convert.ToBoolean (oXmlPropNode.Value);	break;
						}
					}
					else
					{
						// A missing feature gets -9999 and a missing shape gets Null; other
						// missing columns get their type's zero or an empty string.
						if (String.Compare(oProp.Name, "feature", true) == 0)
							value = -9999;
						else if (String.Compare(oProp.Name, "shape", true) == 0)
							value = eGeometryTypes.Null;
						else
						{
							switch (oProp.Type)
							{
								case ePropertyTypes.Integer:	value = 0;		break;
								case ePropertyTypes.Double:		value = (double)0;	break;
								default:								value = String.Empty;	break;
								// A missing boolean gets false, which is written back as "False".
								case ePropertyTypes.Boolean:		value = false;	break;
							}
						}
					}

					oProp.Value = value;
				}

				return results;
			}

			/// <summary>
			/// Reads the type from a child &lt;type&gt; or a type attribute, ignoring case; for
			/// example "Float" gives Double, and a missing or unlisted type gives Unknown, which
			/// makes LoadElements drop the field.
			/// </summary>
			public static ePropertyTypes ParseFieldType(XPathNavigator oNode, XmlNamespaceManager oNamespaceMgr)
			{
				string sType = GetNodeValue(oNode, "type", oNamespaceMgr).ToLower();

				if (sType == "uint" ||
					sType == "int" ||
					sType == "short" ||
					sType == "ushort")
					return ePropertyTypes.Integer;

				if (sType == "float" ||
					sType == "double")
					return ePropertyTypes.Double;

				if (sType == "string" ||
					sType == "wstring")
					return ePropertyTypes.String;

				if (sType == "bool")
					return ePropertyTypes.Boolean;

				return ePropertyTypes.Unknown;
			}
			#endregion
		}
		#endregion Class XmlUtils
	}
	#endregion
}
