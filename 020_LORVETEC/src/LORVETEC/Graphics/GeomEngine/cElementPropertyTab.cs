/*
 * Builds the element tab of a property grid by turning one GIS element's geometry measures and
 * attribute fields into runtime property descriptors. GetProperties casts the component to
 * cElementPropertyTabComponent. It adds read-only extent and centroid entries, adds perimeter and
 * area according to geometry type, then adds one descriptor per visible, non-geometric field
 * definition, and finally an ECF feature entry when a context exists. Every descriptor keeps that
 * owner and reads the element through it when the grid asks, so values are not cached (the ECF
 * feature lookup excepted). Field editors derive from cPropertyEditorControl and are wrapped as
 * UITypeEditors through ToEditor; values pass to and from them through SetValue and GetValue. The
 * tab icon is rebuilt from an embedded serialized bitmap, and a binder restricts deserialization
 * to the Bitmap type.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Resources; 
using System.Reflection; 
using LORVETEC.Data;
using LORVETEC.Catalog;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Cumple las funcionalidades de la interfaz Property Tab.
	/// </summary>
	internal class cElementPropertyTab : PropertyTab
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public cElementPropertyTab()
		{
		}

		#endregion

		#region Add-in Interface Methods
		/// <summary>
		/// Este método devuelve la colección de descriptores de Propiedades 
		/// que crea propiedades definidas en tiempo de ejecución
		/// </summary>
		/// <param name="component">elemento obtenido de la clase cPropertyTabComponent</param> 
		/// <param name="attributes">atributos de las propiedades</param>
		/// <returns> devuelve la colección de propiedades que crean las propiedades visibles en el grid de propiedades.</returns>
		public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
		{
			// The cast throws InvalidCastException when the grid hands over any other component
			// type, so this tab is only usable with cElementPropertyTabComponent.
			cElementPropertyTabComponent pOwner = (cElementPropertyTabComponent)component;
			
			// With no element the method returns null rather than an empty collection, so the tab
			// shows no rows.
			if(pOwner.Element == null)
				return null;			

			ArrayList oArrayList = new ArrayList();
			// pGisFile stays null when the owner has no recordset; the name-based editors further
			// down require it to be non-null and open.
			cGisFile pGisFile = pOwner.Recordset != null ? pOwner.Recordset.OwnerFile : null;

			//Agrega la propiedad Extent			
			oArrayList.Add(new _cExtentDescriptor(pOwner));

			//Agrega la propiedad Centroid			
			oArrayList.Add(new _cCentroidDescriptor(pOwner));

			//Existen más propiedades para el objeto polilinea ó polígono			
			switch(pOwner.Element.Type)
			{
				//Si es polilinea agrega Perimeter
				case eGeometryTypes.Line: 
					// Lines get only the perimeter descriptor, which titles itself as a length for
					// this geometry type; other types besides Polygon get neither perimeter nor
					// area.
					oArrayList.Add(new _cPerimeterDescriptor(pOwner)); 
					break;
				//Si es polígono agrega Perimeter y Area
				case eGeometryTypes.Polygon:
					// Polygons get both perimeter and area, added in that order after extent and
					// centroid.
					oArrayList.Add(new _cPerimeterDescriptor(pOwner));
					oArrayList.Add(new _cAreaDescriptor(pOwner));
					break;
			}

			//Obtiene definición de campos
			cFieldsDef oDef = pOwner.PreparingProperties(pOwner.Element);
			// Field definitions are tried in order: the owner's PreparingProperties result, then
			// the recordset's table definition, then a definition built from the element's own
			// pProperties array. An empty first result counts the same as null.
			if(oDef == null || oDef.Count == 0)
				oDef = pOwner.Recordset != null? pOwner.Recordset.GetTableDef(): new cFieldsDef(pOwner.Element.pProperties);

			//Recorre definición de campos, y agrega propiedad correspondiente
			if(oDef != null)
				for(int i= 0, size = oDef.Count; i < size; i++)
				{
					//Obtiene descriptor
					cFieldDef oFieldDef = oDef[i];
					// Hidden fields are skipped, but i still advances, so each descriptor's index
					// stays equal to the field's position in the definition and is later used as
					// an index into pProperties.
					if((oFieldDef.State & cFieldDef.eFieldStates.Visible) != 0)
					{
						//Determina tipo de propiedad:
						string lname = oFieldDef.Name.ToLower();
						// Bounding-box and shape area/length fields are left out of the list. The
						// element's extent, perimeter and area already appear as the computed
						// descriptors added above.
						if(lname     == "eminx" || lname == "eminy" || lname == "eminz" ||
							lname == "emaxx" || lname == "emaxy" || lname == "emaxz" ||
							lname == "shape_area" || lname == "shape_length") continue;

						//Grupo de propiedades
						if(oFieldDef.Type == ePropertyTypes.PropertyP)
						{
							// Group fields get a group descriptor with no editor and skip the
							// geometric-type check and the editor selection below.
							oArrayList.Add(new _cPropertyCmpxDescriptor(pOwner, i, oFieldDef, null)); 
							continue;
						}

						//Ignora campos geométricos:
						if(cFieldDef.IsGeometricType(oFieldDef.Type))
							continue;

						//Determina la interfaz del editor
						UITypeEditor oEditorCtrl = pOwner.PreparingPropertyEditor(pOwner.Element, oFieldDef);
						// Name-based editors are only chosen when the owner's
						// PreparingPropertyEditor returned none and the owning file is open.
						// Otherwise oEditorCtrl stays as it is, and a null editor makes the
						// descriptor fall back to the grid's default editor.
						if(oEditorCtrl == null && pGisFile != null && pGisFile.IsOpen())
						{
							// Matching is case-insensitive because the name is lowercased; "Just"
							// and "justification" both select the justification editor.
							switch(oFieldDef.Name.ToLower())
							{
								//Level:
								case "level": 
									oEditorCtrl = new _cLevelEditorUI().ToEditor(pGisFile, pOwner.Element, oFieldDef);
									break;
								//Justification:
								case "just": case "justification": 
									oEditorCtrl = new _cJustTEditorUI().ToEditor(pGisFile, pOwner.Element, oFieldDef); 
									break;
								//Color:
								case "color": 
									// For "color" the palette editor runs in index mode only when
									// the recordset has a palette. Otherwise the editor stays
									// null, so the enum-list fallback below can still apply.
									oEditorCtrl = pGisFile.Recordset.HasColorPalette()? new _cPaletteEditorUI(true).ToEditor(pGisFile, pOwner.Element, oFieldDef): null;
									break;
								case "rgbcolor":
									// For "rgbcolor" the palette editor runs in RGB mode when a
									// palette exists; without one the standard color picker
									// wrapper is used instead.
									oEditorCtrl = pGisFile.Recordset.HasColorPalette()? new _cPaletteEditorUI(false).ToEditor(pGisFile, pOwner.Element, oFieldDef): new _cColorEditorUI();
									break;
							}
							// The enum list editor is the last resort. It also covers field names
							// not matched above, but only when the field has at least one
							// enumerated value.
							if(oEditorCtrl == null && oFieldDef.AvailableEnumValues != null && oFieldDef.AvailableEnumValues.Count > 0)
								oEditorCtrl = new _cListEditorUI(oFieldDef).ToEditor(pGisFile, pOwner.Element, oFieldDef);
						}

						//Crea descriptor de propiedad
						oArrayList.Add(new _cPropertyDescriptor(pOwner, i, oFieldDef, oEditorCtrl));
					}
				}

			//Propiedad ECF FeatureType:
			if(pOwner.EcfContext != null)
				oArrayList.Add(new _cEcfFeatureDescriptor(pOwner));

			//Devuelve la matriz de descriptores
			PropertyDescriptor[] propArray = (PropertyDescriptor[])oArrayList.ToArray(typeof(PropertyDescriptor));
			// The resulting order is extent, centroid, perimeter, area, the field descriptors in
			// definition order, then the ECF entry.
			return new PropertyDescriptorCollection(propArray);
		}

		/// <summary>
		/// Este método devuelve la colección de descriptores de Propiedades 
		/// que crea propiedades definidas en tiempo de ejecución
		/// </summary>
		/// <param name="component">elemento obtenido de la clase cPropertyTabComponent</param> 
		/// <returns> devuelve la colección de propiedades que crean las propiedades visibles en el grid de propiedades.</returns>
		public override System.ComponentModel.PropertyDescriptorCollection GetProperties(object component)
		{
			// Delegates with null attributes; the two-argument overload never consults its
			// attributes argument, so both overloads return the same set.
			return GetProperties(component, null);
		}

		/// <summary>
		/// Nombre de las propiedades
		/// </summary>
		public override string TabName 
		{
			get 
			{
				// The tab title comes from the resource key below on every access.
				return ResourceHelper.GetString("GisRecordset.ElmTabTitle");
			}
		}

		/// <summary>
		/// Imagén del control
		/// </summary>
		public override Bitmap Bitmap 
		{
			get 
			{
				// Each access decodes the embedded string again and wraps the image in a new
				// Bitmap.
				Bitmap bm= new Bitmap(DeserializeFromBase64Text(img));

				return bm;
			}
		}
		/// <summary>
		/// Decodes base64 text into bytes, then runs BinaryFormatter over them with the bitmap-only
		/// binder, and returns the result cast to Image.
		/// </summary>
		private Image DeserializeFromBase64Text(string text)
		{
			Image im = null;

			byte[] arrayBM = Convert.FromBase64String(text);

			IFormatter formatter = new BinaryFormatter();
			// The binder must be assigned before Deserialize, because type resolution during
			// deserialization goes through it.
			formatter.Binder = new _cBitmapBinder();
			MemoryStream stream = new MemoryStream(arrayBM);
			im = (Image)formatter.Deserialize(stream);

			stream.Close();

			return im;
		}

		/// <summary>
		/// Solo permite deserializar mapas de bits.
		/// </summary>
		private class _cBitmapBinder : SerializationBinder
		{
			/// <summary>
			/// Only the full type name is compared and the assembly name is ignored. Any other type
			/// throws SerializationException carrying that name, which aborts the whole Deserialize
			/// call.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if(typeName == typeof(Bitmap).FullName)
					return typeof(Bitmap);

				throw new SerializationException(typeName);
			}
		}

		/// <summary>
		/// Base64 text of a serialized Bitmap; the Bitmap property getter is its only reader.
		/// </summary>
		[Browsable(true)]
		private static string img = "AAEAAAD/////AQAAAAAAAAAMAgAAAFRTeXN0ZW0uRHJhd2luZywgVmVyc2lvbj0xLjAuMzMwMC4wLCBDdWx0dXJlPW5ldXRyYWwsIFB1YmxpY0tleVRva2VuPWIwM2Y1ZjdmMTFkNTBhM2EFAQAAABVTeXN0ZW0uRHJhd2luZy5CaXRtYXABAAAABERhdGEHAgIAAAAJAwAAAA8DAAAA9gAAAAJCTfYAAAAAAAAANgAAACgAAAAIAAAACAAAAAEAGAAAAAAAAAAAAMQOAADEDgAAAAAAAAAAAAD///////////////////////////////////9ZgABZgADzPz/zPz/zPz9AgP//////////gAD/gAD/AAD/AAD/AACKyub///////+AAACAAAAAAP8AAP8AAP9AgP////////9ZgABZgABz13hz13hz13hAgP//////////gAD/gACA/wCA/wCA/wAA//////////+AAACAAAAAAP8AAP8AAP9AgP////////////////////////////////////8L";
		#endregion

		#region Extent Descriptor
		/// <summary>
		/// Read-only descriptor that shows the element's bounding extent under the graphics
		/// category.
		/// </summary>
		private class _cExtentDescriptor : PropertyDescriptor
		{
			private cElementPropertyTabComponent m_owner;

			/// <summary>
			/// RefreshPropertiesAttribute.All makes the grid re-query every property when this one
			/// reports a change.
			/// </summary>
			public _cExtentDescriptor(cElementPropertyTabComponent owner) : base(
				"Extent", 
				new Attribute[]{ 
								   new TypeConverterAttribute(typeof(cExtentTypeConverter)),
								   new CategoryAttribute(ResourceHelper.GetString("GisRecordset.ElmTabCatGraphics")),
								   RefreshPropertiesAttribute.All
							   })
			{
				m_owner = owner;
			}

			public override string DisplayName 
			{
				get 
				{
					return ResourceHelper.GetString("GisRecordset.ElmExtentTitle");
				}
			}

			public override Type ComponentType 
			{
				get
				{
					return typeof(cElementPropertyTabComponent);
				}
			}

			public override Type PropertyType 
			{
				get
				{
					return typeof(cExtent);
				}
			}

			public override bool IsReadOnly 
			{
				get 
				{
					return true;
				}
			}

			public override object GetValue(object component)
			{
				// The element's extent is wrapped in a new cExtent and passed through the owner's
				// ResetTransform, and the result is cast back. The cast requires ResetTransform to
				// hand back a cExtent for this input.
				cExtent oExtent = (cExtent) m_owner.ResetTransform(new cExtent(m_owner.Element.GetExtent()));

				return oExtent;
			}

			/// <summary>
			/// Left empty because the descriptor reports itself read-only.
			/// </summary>
			public override void SetValue(object component, object value)
			{
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
            {
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
		#endregion

		#region Centroid Descriptor
		/// <summary>
		/// Read-only descriptor that shows the element's centroid as a 3D point under the graphics
		/// category.
		/// </summary>
		private class _cCentroidDescriptor : PropertyDescriptor
		{
			private cElementPropertyTabComponent m_owner;

			public _cCentroidDescriptor(cElementPropertyTabComponent owner) : base(
				"Centroid", 
				new Attribute[]{ new TypeConverterAttribute(typeof(c3DPointTypeConverter)),
								   new CategoryAttribute(ResourceHelper.GetString("GisRecordset.ElmTabCatGraphics")),
								   RefreshPropertiesAttribute.All })
			{
				m_owner = owner;
			}

			public override string DisplayName 
			{
				get 
				{
					return ResourceHelper.GetString("GisRecordset.ElmCentroidTitle");
				}
			}

			public override Type ComponentType 
			{
				get
				{
					return typeof(cElementPropertyTabComponent);
				}
			}

			public override Type PropertyType 
			{
				get
				{
					return typeof(tPoint3D);
				}
			}

			public override bool IsReadOnly 
			{
				get 
				{
					return true;
				}
			}

			public override object GetValue(object component)
			{
				// The centroid is searched in Normal mode, then passed through ResetTransform like
				// the extent; the result must be a tPoint3D for the cast to succeed.
				tPoint3D oCentroid = (tPoint3D) m_owner.ResetTransform(m_owner.Element.GetCentroid(eCentroidSearchingModes.Normal));

				return oCentroid;
			}

			public override void SetValue(object component, object value)
			{
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
            {
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
		#endregion

		#region Property Descriptor
		/// <summary>
		/// Descriptor for one plain attribute field. It is tied to its value only by a position in
		/// the element's pProperties array, plus the field definition that supplies alias, state
		/// and editor.
		/// </summary>
		private class _cPropertyDescriptor : PropertyDescriptor
		{
			private UITypeEditor m_oEditorCtrl;
			private cElementPropertyTabComponent m_owner;
			/// <summary>
			/// m_index is the field's position in the definition list. It assumes the definition
			/// order matches the order of the element's properties.
			/// </summary>
			private int m_index;
			private cFieldDef m_oFieldDef;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="owner">Una instancia del componente Property</param>
			public _cPropertyDescriptor(cElementPropertyTabComponent owner, int index, cFieldDef oFieldDef, UITypeEditor oEditorCtrl) : base(
				"Propiedad", 
				new Attribute[]{ new TypeConverterAttribute(typeof(cPropertyValTypeConverter)),
								   new CategoryAttribute(ResourceHelper.GetString("GisRecordset.ElmTabCatAlpha")),
								   RefreshPropertiesAttribute.Default
							   })
			{
				// The fields are stored before the converter is configured because GetProperty
				// reads m_owner and m_index. The converter receives the cProperty found at
				// construction time together with the field definition. The cast is valid because
				// the TypeConverterAttribute above makes Converter a cPropertyValTypeConverter.
				m_oEditorCtrl = oEditorCtrl;
				m_oFieldDef = oFieldDef;
				m_owner = owner;
				m_index = index;
				
				//Load ConverterClass
				((cPropertyValTypeConverter)Converter).Property = GetProperty();
				((cPropertyValTypeConverter)Converter).FieldDef = m_oFieldDef;
			}

			/// <summary>
			/// Returns null when the element has no properties array or the index is past its end.
			/// Callers treat that null as an empty string value.
			/// </summary>
			private cProperty GetProperty()
			{
				//Evita accesos fuera de rango:
				if(m_owner.Element.pProperties == null || m_index >= m_owner.Element.pProperties.GetLength(0))
					return null;

				return m_owner.Element.pProperties[m_index];
			}

			public override string DisplayName 
			{
				get 
				{
					// A non-empty alias wins; otherwise the property's own name is shown. Every
					// field descriptor is created with the same base name, so the grid
					// distinguishes rows by this value.
					if(m_oFieldDef != null && m_oFieldDef.AliasName != null && m_oFieldDef.AliasName.Length > 0)
						return m_oFieldDef.AliasName;

					cProperty oProperty = GetProperty();

					return oProperty == null? string.Empty: oProperty.Name;
				}
			}

			public override Type ComponentType 
			{
				get
				{
					return typeof(cElementPropertyTabComponent);
				}
			}

			public override Type PropertyType 
			{
				get
				{
					cProperty oProperty = GetProperty();
					
					// The reported type follows the current runtime value and falls back to string
					// when the property or its value is missing.
					return oProperty == null || oProperty.Value == null? typeof(string): oProperty.Value.GetType();
				}
			}

			public override bool IsReadOnly 
			{
				get 
				{
					// The field is editable only with a recordset that is not read-only and a
					// field definition without the ReadOnly state flag.
					return m_owner.Recordset == null || m_owner.Recordset.IsReadOnly() || ((m_oFieldDef.State & cFieldDef.eFieldStates.ReadOnly) != 0);
				}
			}

			public override object GetValue(object component)
			{
				cProperty oProperty = GetProperty();

				// Missing values are shown as an empty string rather than null.
				return oProperty == null || oProperty.Value == null? string.Empty: oProperty.Value;
			}

			public override void SetValue(object component, object value)
			{
				// Checked again here so that writes arriving through other paths also respect the
				// read-only state.
				if(IsReadOnly) return;
				cProperty oProperty = GetProperty();
				// Unchanged values are ignored, so the element is not marked edited; object.Equals
				// also handles null on either side.
				if(oProperty != null && ! object.Equals(oProperty.Value, value))
				{
					oProperty.Value = value;
					// The element is flagged in the owning file as having edited properties. When
					// the property is named "Feature" (case-insensitive) and a file exists, the
					// file's ChangeFeature is also called with the value converted to int.
					cGisFile.ChangeGeometryState(m_owner.Element, m_owner.Recordset.OwnerFile, eGeometryStates.Properties | eGeometryStates.Edited);

					//Update Feature
					if(m_owner.Recordset.OwnerFile != null && string.Compare(oProperty.Name, "Feature", true) == 0)
						m_owner.Recordset.OwnerFile.ChangeFeature(m_owner.Element, ClassHelper.ToInt32(value));
				}
			}

			public override object GetEditor(Type editorBaseType)
			{
				// The editor chosen in GetProperties takes priority; without one the grid receives
				// the base editor for the property type.
				if(m_oEditorCtrl == null)
					return base.GetEditor(editorBaseType);

				return m_oEditorCtrl;
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
            {
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}

		#endregion

		#region Property Complex Type Descriptor
		/// <summary>
		/// Descriptor for a group field whose value is an array of nested properties, expanded by
		/// cPropertyArrTypeConverter.
		/// </summary>
		private class _cPropertyCmpxDescriptor : PropertyDescriptor
		{
			private UITypeEditor m_oEditorCtrl;
			private cElementPropertyTabComponent m_owner;
			private int m_index;
			private cFieldDef m_oFieldDef;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="owner">Una instancia del componente Property</param>
			public _cPropertyCmpxDescriptor(cElementPropertyTabComponent owner, int index, cFieldDef oFieldDef, UITypeEditor oEditorCtrl) : base(
				"Grupo", 
				new Attribute[]{ 
								   new TypeConverterAttribute(typeof(cPropertyArrTypeConverter)),
								   new CategoryAttribute(ResourceHelper.GetString("GisRecordset.ElmTabCatGroup")),
								   RefreshPropertiesAttribute.All
							   })
			{
				m_oEditorCtrl = oEditorCtrl;
				m_oFieldDef = oFieldDef;
				m_owner = owner;
				m_index = index;
			}

			private cProperty GetProperty()
			{
				//Evita accesos fuera de rango:
				if(m_owner.Element.pProperties == null || m_index >= m_owner.Element.pProperties.GetLength(0))
					return null;

				return m_owner.Element.pProperties[m_index];
			}

			public override string DisplayName 
			{
				get 
				{
					// A non-empty alias wins. Otherwise only the text after the last underscore is
					// shown: "Road_Width" becomes "Width", a name with no underscore is shown
					// whole, and a trailing underscore yields an empty name.
					if(m_oFieldDef != null && m_oFieldDef.AliasName != null && m_oFieldDef.AliasName.Length > 0)
						return m_oFieldDef.AliasName;

					cProperty oProperty = GetProperty();
					if(oProperty != null)
					{
						//Obtiene nombre del campo:
						string sName = oProperty.Name;

						//Si no tiene delimitador, muestra el nombre completo:
						int iIndex = sName.LastIndexOfAny(new char[]{'_'});
						if(iIndex == -1) return sName;

						//Muestra el texto posterior al último delimitador:
						return sName.Substring(iIndex + 1);
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Gets the base editor given the base type
			/// </summary>
			/// <param name="editorBaseType">The Type of the base editor</param>
			/// <returns>An object that represents the editor</returns> 
			public override object GetEditor(Type editorBaseType)
			{
				if(m_oEditorCtrl == null)
					return base.GetEditor(editorBaseType);

				return m_oEditorCtrl;
			}

			public override Type ComponentType 
			{
				get
				{
					return typeof(cElementPropertyTabComponent);
				}
			}

			public override Type PropertyType 
			{
				get
				{
					return typeof(string);
				}
			}

			public override bool IsReadOnly 
			{
				get 
				{
					// Same rule as the plain field descriptor: editable only with a writable
					// recordset and a field not flagged ReadOnly.
					return m_owner.Recordset == null || m_owner.Recordset.IsReadOnly() || ((m_oFieldDef.State & cFieldDef.eFieldStates.ReadOnly) != 0);
				}
			}

			public override object GetValue(object component)
			{
				cProperty oProperty = GetProperty();

				// A missing group yields an empty cProperty array, so the converter always
				// receives an array-like value instead of null.
				return oProperty == null || oProperty.Value == null? new cProperty[0]: oProperty.Value;
			}

			/// <summary>
			/// Assignments to the group value as a whole are not stored here.
			/// </summary>
			public override void SetValue(object component, object value)
			{
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}

		#endregion

		#region Property Complex Type Editor UI class
		/// <summary>
		/// Popup editor control that hosts a borderless, read-only multiline text box filling the
		/// control.
		/// </summary>
		private class _cPropertyCmpxEditorUI : cGisRecordsetCtrl.cPropertyEditorControl
		{
			public _cPropertyCmpxEditorUI() : base()
			{
				Cursor = Cursors.Hand;

				TextBox oTextBox = new TextBox();
				oTextBox.BorderStyle = BorderStyle.None;
				oTextBox.ReadOnly = true;
				oTextBox.Dock = DockStyle.Fill;
				oTextBox.Multiline = true;
				Controls.Add(oTextBox);
			}

			#region Public Methods:
			public override void SetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef, object value)
			{
			}

			public override object GetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
			{
				// Reads the value by field name from the element; the GetProperty lookup must find
				// the field, because its result is dereferenced directly.
				return oElement.GetProperty(oFieldDef.Name).Value;
			}

			#endregion
		}

		#endregion

		#region List editor UI class

		/// <summary>
		/// Drop-down editor that lists a field's enumerated values by their display text and maps
		/// the chosen text back to its key.
		/// </summary>
		private class _cListEditorUI : cGisRecordsetCtrl.cPropertyEditorControl
		{
			private readonly cFieldDef m_oFieldDef;
			public _cListEditorUI(cFieldDef oFieldDef) : base()
			{
				// After filling the list the constructor selects the field's default value, or the
				// first item when there is no default. Selecting index 0 needs at least one item;
				// GetProperties only builds this editor when AvailableEnumValues has entries.
				m_oFieldDef = oFieldDef;

				Cursor = Cursors.Hand;

				ListBox ctrlList = new ListBox();
				ctrlList.BorderStyle = BorderStyle.None;
				ctrlList.Dock = DockStyle.Fill;
				// Sorted makes the list order alphabetical rather than the dictionary's order, so
				// SetValue and GetValue match items by text, never by position.
				ctrlList.Sorted = true;
				ctrlList.Click += new EventHandler(OnListCtrl_Click);
				Controls.Add(ctrlList);

				//Load values
				ctrlList.BeginUpdate();
				ctrlList.Items.Clear();
				// Only the dictionary's values, as text, are listed; the keys are recovered in
				// GetValue.
				IDictionaryEnumerator enumerator = oFieldDef.AvailableEnumValues.GetEnumerator();
				while(enumerator.MoveNext())
					ctrlList.Items.Add(enumerator.Value.ToString());
				ctrlList.EndUpdate();
	
				//Set default
				if(oFieldDef.DefaultValue != null)
					SetValue(null, null, m_oFieldDef, m_oFieldDef.DefaultValue);
				else
					ctrlList.SelectedIndex = 0;
			}

			private void OnListCtrl_Click(object sender, EventArgs e)
			{
				// A single click commits the selection by closing the popup.
				CloseControl();
			}

			#region Public Methods:
			public override void SetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef, object value)
			{
				// The incoming value is treated as a dictionary key. An unknown key, or text not
				// found in the list, leaves the current selection as it is; text is compared
				// case-insensitively.
				if(oFieldDef.AvailableEnumValues.ContainsKey(value))
				{
					string sText = oFieldDef.AvailableEnumValues[value].ToString();
					int iItem = 0;
					foreach(object item in ((ListBox)Controls[0]).Items)
					{
						if(string.Compare(item.ToString(), sText, true) == 0)
						{
							((ListBox)Controls[0]).SelectedIndex = iItem;
							return;
						}
						iItem ++;
					}
				}
			}

			public override object GetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
			{
				// Reverse lookup from the selected text to the first key whose value text matches,
				// ignoring case. With {1:"Road", 2:"River"} and "River" selected, the result is 2.
				// When nothing matches, the field's default value is returned.
				string sText = ((ListBox)Controls[0]).Text;
				IDictionaryEnumerator enumerator = oFieldDef.AvailableEnumValues.GetEnumerator();
				while(enumerator.MoveNext())
				{
					if(string.Compare(enumerator.Value.ToString(), sText, true) == 0)
						return enumerator.Key;
				}

				return oFieldDef.DefaultValue;
			}
			#endregion
		}
		#endregion

		#region Justification editor UI class
		/// <summary>
		/// Popup editor that shows a cJustificationUI control on a light gray background for
		/// choosing text justification.
		/// </summary>
		private class _cJustTEditorUI : cGisRecordsetCtrl.cPropertyEditorControl
		{
			public _cJustTEditorUI() : base()
			{
				Cursor = Cursors.Hand;

				cJustificationUI ctrlJust = new cJustificationUI();
				ctrlJust.Dock = DockStyle.Fill;
				ctrlJust.BackColor = Color.LightGray;
				ctrlJust.DoubleClick += new EventHandler(OnJustCtrl_DoubleClick);
				Controls.Add(ctrlJust);
			}

			private void OnJustCtrl_DoubleClick(object sender, EventArgs e)
			{
				// Double-clicking the justification control commits the choice and closes the
				// popup.
				CloseControl();
			}

			#region Public Methods:
			public override void SetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef, object value)
			{
				cJustificationUI ctrlJust = Controls[0] as cJustificationUI;

				// The incoming value is converted to int and mapped to an alignment; GetValue
				// applies the reverse mapping.
				ctrlJust.Alignment = cJustificationUI.ConvertJustToAlignment(Convert.ToInt32(value));
			}

			public override object GetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
			{
				cJustificationUI ctrlJust = Controls[0] as cJustificationUI;

				return cJustificationUI.ConvertAlignmentToJust(ctrlJust.Alignment);
			}

			#endregion
		}
		#endregion

		#region Level editor UI class
		/// <summary>
		/// Popup editor that draws an 8x8 grid whose cells are numbered 1 to 63 left to right, top
		/// to bottom, leaving the bottom-right cell unnumbered, and stores the clicked number as
		/// the level.
		/// </summary>
		private class _cLevelEditorUI : cGisRecordsetCtrl.cPropertyEditorControl
		{
			/// <summary>
			/// Starts at 1 until SetValue or a click replaces it.
			/// </summary>
			private int m_iLevel = 1;

			public _cLevelEditorUI() : base()
			{
				Cursor = Cursors.Hand;
			}

			#region Public Methods:
			public override void SetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef, object value)
			{
				m_iLevel = Convert.ToInt32(value);
			}

			public override object GetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
			{
				return m_iLevel;
			}
			#endregion

			#region Overridable PaintMethods
			protected override void OnMouseDown(MouseEventArgs e)
			{
				int i, j, k;
				RectangleF pCell;
				float dCellWidth, dCellHeight, dX, dY;

				//Obtiene tamaño de celda:
				Rectangle rcClient = ClientRectangle;
				// Cell size comes from the client area divided into eight columns and eight rows.
				dCellWidth = rcClient.Width / 8f;
				dCellHeight = rcClient.Height / 8f;

				//Busca la celda pulsada
				for(j = k = 0; j < 8; j ++)
					for(i = 0; i < 8; i ++)
					{
						// k is the 1-based cell number. When it reaches 64 the inner loop stops,
						// so the last cell never sets a level.
						if(++k == 64) break;
						dX = i * dCellWidth;
						dY = j * dCellHeight;
						pCell = RectangleF.FromLTRB(dX, dY, dX + dCellWidth, dY + dCellHeight);
						if(pCell.Contains(e.X, e.Y))
						{
							// The number of the cell under the pointer becomes the level. Clicking
							// column 2 of row 1 (both counted from 0) gives k = 1*8 + 2 + 1 = 11.
							// A click in the unnumbered cell leaves the level unchanged.
							m_iLevel = k;
							break;
						}
					}

				base.OnMouseDown(e);
				// Repaints so the highlighted cell moves to the new level.
				Invalidate();
			}
			protected override void OnPaint(PaintEventArgs e)
			{
				int i, j, k;
				float dCellWidth, dCellHeight, dX, dY;

				//Obtiene tamaño de celda:
				dCellWidth = e.ClipRectangle.Width / 8f;
				// Painting derives cell size from the clip rectangle, not the client rectangle
				// used for hit testing.
				dCellHeight = e.ClipRectangle.Height / 8f;

				//Fondo:
				e.Graphics.FillRectangle(Brushes.LightGray, e.ClipRectangle);
				StringFormat oStringFormat = new StringFormat();
				oStringFormat.Alignment = oStringFormat.LineAlignment = StringAlignment.Center;

				// Inverse of the click mapping. Level 11 gives row (11-1)/8 = 1 by integer
				// division and column 10 - 8 = 2, and that cell is filled magenta. Levels outside
				// 1..63 highlight nothing.
				if(m_iLevel > 0 && m_iLevel < 64)
				{
					dY = (m_iLevel - 1) / 8;
					dX = m_iLevel - 1 - dY * 8;
					e.Graphics.FillRectangle(Brushes.Magenta, dX * dCellWidth, dY * dCellHeight, dCellWidth, dCellHeight);
				}

				//Grid:
				for(i = 0; i < 7; i ++)
				{
					//Vertical and Horizontal lines:
					dX = (i + 1) * dCellWidth;
					// Seven interior lines in each direction divide the area into the 8x8 cells.
					dY = (i + 1) * dCellHeight;
					e.Graphics.DrawLine(Pens.Gray, 0, dY, e.ClipRectangle.Width, dY);
					e.Graphics.DrawLine(Pens.Gray, dX, 0, dX, e.ClipRectangle.Height);
				}
				for(j = k = 0; j < 8; j ++)
					for(i = 0; i < 8; i ++)
					{
						// Draws each number 1..63 centered in its cell, using the same row-major
						// order as the click handler.
						if(++k == 64) break;
						dX = (i + 0.5f) * dCellWidth;
						dY = (j + 0.5f) * dCellHeight;
						e.Graphics.DrawString(k.ToString(), Font, Brushes.Black, dX, dY, oStringFormat);
					}

				base.OnPaint (e);
			}
			#endregion
		}
		#endregion

		#region Palette editor UI class
		/// <summary>
		/// Popup editor that shows a 256-color palette as a 16x16 grid of 14-pixel cells. It works
		/// either on palette indexes or on RGB values mapped to the nearest palette index.
		/// </summary>
		private class _cPaletteEditorUI : cGisRecordsetCtrl.cPropertyEditorControl
		{
			private const int ms_iCellSize = 14;
			private const int ms_iPlttSize = 16;
			private System.ComponentModel.IContainer components;
			private ToolTip m_oToolTip;

			/// <summary>
			/// Index of the selected palette entry, kept in both modes.
			/// </summary>
			private int m_iColor = 0;
			private int[] m_pPalette = null;
			/// <summary>
			/// True when the field stores palette indexes, false when it stores RGB values.
			/// </summary>
			private bool m_bColorIndexMode = true;

			public _cPaletteEditorUI(bool bColorIndexMode) : base()
			{
				m_bColorIndexMode = bColorIndexMode;

				Cursor = Cursors.Hand;

				// Sixteen cells of 14 pixels each give a 224x224 control.
				Size = new Size(ms_iCellSize * 16, ms_iCellSize * 16);

				components = new System.ComponentModel.Container();

				// The tooltip is registered in components so that Dispose releases it.
				m_oToolTip = new ToolTip(components);
			}

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }

			#region Public Methods:
			public override void SetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef, object value)
			{
				// The palette is reloaded from the recordset on every SetValue, and SetValue must
				// run before painting or mouse handling can use it. In index mode, or when the
				// recordset has no palette, the value is taken directly as the index.
				m_pPalette = oOwnerFile.Recordset.GetColorPalette();
				if(!m_bColorIndexMode && m_pPalette != null) //Si es modo RGB:
				{
					// In RGB mode an int "color" property on the element is trusted as the palette
					// index. Only without one is the RGB value searched for in the palette.
					cProperty oRealPoly = oElement.GetProperty("color");
					if(oRealPoly != null && oRealPoly.Value != null && oRealPoly.Value is int)
						m_iColor = Convert.ToInt32(oRealPoly.Value);

					//Caso contrario, busca el más cercano:
					else
					{
						// Exact match first: the first of 256 entries equal to the RGB value wins;
						// the palette is assumed to hold at least 256 entries.
						int rgb = Convert.ToInt32(value);
						m_iColor = -1;
						for(int i = 0; i < 256; i ++)
						{
							if(m_pPalette[i] == rgb)
							{
								m_iColor = i;
								break;
							}
						}
						if(m_iColor == -1)
						{
							int iR, iG, iB, iMaskR, iMaskG, iMaskB;
							iMaskR = iMaskG = iMaskB = int.MaxValue;
							int r = ClassHelper.GetRValue(rgb);
							int g = ClassHelper.GetGValue(rgb);
							int b = ClassHelper.GetBValue(rgb);
							for(int i = 0; i < 256; i ++)
							{
								iR = ClassHelper.GetRValue(m_pPalette[i]);
								iG = ClassHelper.GetGValue(m_pPalette[i]);
								iB = ClassHelper.GetBValue(m_pPalette[i]);
								// An entry replaces the current best only when all three channel
								// differences are strictly smaller than the best ones. Best
								// (10,10,10) rejects a candidate at (5,20,0) because green is not
								// closer. The first entry always passes, since the bounds start at
								// int.MaxValue.
								if(Math.Abs(iR - r) < iMaskR && Math.Abs(iG - g) < iMaskG && Math.Abs(iB - b) < iMaskB)
								{
									m_iColor = i;
									iMaskR = Math.Abs(iR - r);
									iMaskG = Math.Abs(iG - g);
									iMaskB = Math.Abs(iB - b);
								}
							}
						}
					}
				}
				else
					m_iColor = Convert.ToInt32(value);
			}

			public override object GetValue(cGisFile oOwnerFile, cElement oElement, cFieldDef oFieldDef)
			{
				// The tooltip is cleared when the value is committed.
				m_oToolTip.SetToolTip(this, string.Empty);
				// Without a palette, the element's current value for the field is returned
				// unchanged.
				if(m_pPalette == null)
					return oElement.GetProperty(oFieldDef.Name).Value;
				
				// The two color properties are kept in step. In index mode the chosen RGB is
				// written to "rgbcolor" and the index is returned. In RGB mode the index is
				// written to "color" and the RGB value is returned.
				if(m_bColorIndexMode)
				{
					cProperty oLocalColor = oElement.GetProperty("rgbcolor");
					if(oLocalColor != null)	oLocalColor.Value = m_pPalette[m_iColor];
					return m_iColor;
				}
				cProperty oLocalColor2 = oElement.GetProperty("color");
				if(oLocalColor2 != null) oLocalColor2.Value = m_iColor;
				return m_pPalette[m_iColor];
			}
			#endregion

			#region Overridable PaintMethods
			protected override void OnMouseMove(MouseEventArgs e)
			{
				// Maps the pointer to a row-major cell index. X = 30, Y = 20 gives (20/14)*16 +
				// 30/14 = 16 + 2 = 18. The tooltip shows the index and its RGB components.
				int iCell = ((e.Y / ms_iCellSize) * ms_iPlttSize) + (e.X / ms_iCellSize);
				if(iCell >= 0 && iCell < m_pPalette.GetLength(0))
					m_oToolTip.SetToolTip(this, m_pPalette != null? string.Format("Color: {0} RGB: ({1},{2},{3}) -> {4}", iCell, ClassHelper.GetRValue(m_pPalette[iCell]), ClassHelper.GetGValue(m_pPalette[iCell]), ClassHelper.GetBValue(m_pPalette[iCell]), m_pPalette[iCell]): string.Format("Color: {0}", iCell));

				base.OnMouseMove(e);
			}
			protected override void OnMouseDown(MouseEventArgs e)
			{
				int iCell = ((e.Y / ms_iCellSize) * ms_iPlttSize) + (e.X / ms_iCellSize);
				// The same mapping as the tooltip selects the clicked entry, and Invalidate moves
				// the highlight frame.
				if(iCell >= 0 && iCell < m_pPalette.GetLength(0))
					m_iColor = iCell;

				base.OnMouseDown(e);
				Invalidate();
			}
			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.FillRectangle(Brushes.LightGray, e.ClipRectangle);
				// Without a palette only the gray background is drawn.
				if(m_pPalette == null) return;
				SolidBrush oBrush = new SolidBrush(Color.Black);

				//Grid:
				Rectangle rectangle = Rectangle.Empty; 
				// Rows i and columns j are filled in row-major order with a counter k, matching
				// the mouse mapping. The cell whose k equals the selected index is remembered and
				// framed after all cells are drawn.
				for(int i = 0, k = 0; i < 16; i ++)
					for(int j = 0; j < 16; j ++)
					{
						oBrush.Color = ClassHelper.RgbToArgb(m_pPalette[k]);
						e.Graphics.FillRectangle(oBrush, j * ms_iCellSize, i * ms_iCellSize, ms_iCellSize, ms_iCellSize);
						if(k ++ == m_iColor)
							rectangle = new Rectangle(j * ms_iCellSize, i * ms_iCellSize, ms_iCellSize, ms_iCellSize);
					}
				if(!rectangle.IsEmpty)
					ControlPaint.DrawLockedFrame(e.Graphics, rectangle, true);

				//Cleanup:
				oBrush.Dispose();

				base.OnPaint (e);
			}
			#endregion
		}
		#endregion

		#region Color editor UI class

		/// <summary>
		/// Wraps the standard color editor so it can edit int RGB values and paint them as color
		/// swatches.
		/// </summary>
		private class _cColorEditorUI : ColorEditor
		{
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
			{
				if(value != null && value is int)
				{
					// Int values are converted to a Color for the standard picker, and the picked
					// Color is converted back to an int, so the property keeps its int type. Other
					// values pass through untouched.
					object oRgbColor = ClassHelper.RgbToArgb((int)value);
					object oColor = base.EditValue (context, provider, oRgbColor);

					return ClassHelper.ToRGB((Color) oColor);
				}
				else
					return base.EditValue (context, provider, value);
			}

			public override void PaintValue(PaintValueEventArgs e)
			{
				//Si el valor es un entero, se convierte a color:
				if(e.Value != null && e.Value is int)
				{
					// Int values are converted to a Color before painting, because the base editor
					// paints Color values.
					Color color = ClassHelper.RgbToArgb((int) e.Value);
					e = new PaintValueEventArgs(e.Context, color, e.Graphics, e.Bounds);
					base.PaintValue(e);
				}
				else
					base.PaintValue(e);
			}
		}
		#endregion

		#region Perimeter Descriptor
		/// <summary>
		/// Read-only descriptor that shows the element's perimeter, titled as length for lines, as
		/// formatted text.
		/// </summary>
		private class _cPerimeterDescriptor : PropertyDescriptor
		{
			private cElementPropertyTabComponent m_owner;

			public _cPerimeterDescriptor(cElementPropertyTabComponent owner) : base(
				"Perimeter", 
				new Attribute[]{ 
								   new CategoryAttribute(ResourceHelper.GetString("GisRecordset.ElmTabCatGraphics")),
								   RefreshPropertiesAttribute.Default })
			{
				m_owner = owner;
			}

			public override string DisplayName 
			{
				get 
				{
					// Lines get the length title and every other type gets the perimeter title;
					// only lines and polygons reach this descriptor.
					return ResourceHelper.GetString(m_owner.Element.Type == eGeometryTypes.Line? "GisRecordset.ElmLengthTitle": "GisRecordset.ElmPerimeterTitle");
				}
			}

			public override Type ComponentType 
			{
				get
				{
					return typeof(cElementPropertyTabComponent);
				}
			}

			public override Type PropertyType 
			{
				get
				{
					return typeof(string);
				}
			}

			public override bool IsReadOnly 
			{
				get 
				{
					return true;
				}
			}

			public override object GetValue(object component)
			{
				double dPerimeter = m_owner.Element.GetPerimeter();
				// The "N" format uses the current culture's group separators and default decimals;
				// in en-US, 1234.5 is shown as "1,234.50".
				return string.Format("{0:N}", dPerimeter);
			}

			public override void SetValue(object component, object value)
			{
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
		#endregion

		#region Area Descriptor
		/// <summary>
		/// Read-only descriptor that shows a polygon's area as formatted text, using the same
		/// number format as the perimeter.
		/// </summary>
		private class _cAreaDescriptor : PropertyDescriptor
		{
			private cElementPropertyTabComponent m_owner;

			public _cAreaDescriptor(cElementPropertyTabComponent owner) : base(
				"Area", 
				new Attribute[]{ 
								   new CategoryAttribute(ResourceHelper.GetString("GisRecordset.ElmTabCatGraphics")),
								   RefreshPropertiesAttribute.Default })
			{
				m_owner = owner;
			}

			public override string DisplayName 
			{
				get 
				{
					return ResourceHelper.GetString("GisRecordset.ElmAreaTitle");
				}
			}

			public override Type ComponentType 
			{
				get
				{
					return typeof(cElementPropertyTabComponent);
				}
			}

			public override Type PropertyType 
			{
				get
				{
					return typeof(string);
				}
			}

			public override bool IsReadOnly 
			{
				get 
				{
					return true;
				}
			}

			public override object GetValue(object component)
			{
				// The area comes from the element's Geometry, while the perimeter above is asked
				// of the element itself.
				double dArea = m_owner.Element.Geometry.GetArea();
				return string.Format("{0:N}", dArea);
			}

			public override void SetValue(object component, object value)
			{
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
		#endregion

		#region Ecf Feature Descriptor
		/// <summary>
		/// Read-only descriptor that shows the description of the element's ECF feature type.
		/// </summary>
		private class _cEcfFeatureDescriptor : PropertyDescriptor
		{
			private cElementPropertyTabComponent m_owner;
			private cEcfConfiguration.cFeature m_ecfFeature;

			public _cEcfFeatureDescriptor(cElementPropertyTabComponent owner) : base(
				"ECF", 
				new Attribute[]{ 
								   new CategoryAttribute(ResourceHelper.GetString("GisRecordset.ElmTabEcfContext")),
								   RefreshPropertiesAttribute.Default })
			{
				m_owner = owner;
				// The feature is looked up once, by the element's idFeature, when the descriptor
				// is built. A later feature change only shows after GetProperties runs again.
				m_ecfFeature = m_owner.EcfContext != null? m_owner.EcfContext.GetFeature(m_owner.Element.idFeature): null;
			}

			public override string DisplayName 
			{
				get 
				{
					return ResourceHelper.GetString("GisRecordset.ElmEcfFeatureType");
				}
			}

			public override Type ComponentType 
			{
				get
				{
					return typeof(cElementPropertyTabComponent);
				}
			}

			public override Type PropertyType 
			{
				get
				{
					return typeof(string);
				}
			}

			public override bool IsReadOnly 
			{
				get 
				{
					return true;
				}
			}

			public override object GetValue(object component)
			{
				// With no matching feature an empty string is shown.
				return m_ecfFeature == null ? string.Empty : m_ecfFeature.Description;
			}

			public override void SetValue(object component, object value)
			{
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}
		#endregion
	}
}
