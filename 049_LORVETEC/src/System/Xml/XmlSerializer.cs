using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO;


namespace System.Xml
{
	#region Custom Attributes

	/// <summary>
	/// Aplíquese a la clase que se quiere serializar.
	/// Indica que sólo las propiedades a que se les hayan aplicado
	/// el atributo SerializablePropertyAttribute serán
	/// serializadas y deserializadas.
	/// </summary>
	[ AttributeUsage( AttributeTargets.Class ), ]
	internal sealed class ExplicitPropertySerializationAttribute: Attribute
	{
		/// <summary>
		/// Crea una nueva instancia
		/// </summary>
		public ExplicitPropertySerializationAttribute ()
		{
			// Aquí no hacemos nada
		}
	}

	/// <summary>
	/// Aplíquese a aquellas propiedades de una clase definida como
	/// multipersistente que deban ser serializables.
	/// </summary>
	[ AttributeUsage( AttributeTargets.Property ), ]
	internal sealed class SerializablePropertyAttribute: Attribute
	{
		/// <summary>
		/// Crea una nueva instancia
		/// </summary>
		public SerializablePropertyAttribute ()
		{
			// Aquí no hacemos nada
		}
	}

	/// <summary>
	/// Aplíquese a aquellas propiedades de una clase definida como
	/// multipersistente que NO deban ser serializables.
	/// </summary>
	[ AttributeUsage( AttributeTargets.Property ), ]
	internal sealed class NonSerializablePropertyAttribute: Attribute
	{
		/// <summary>
		/// Crea una nueva instancia
		/// </summary>
		public NonSerializablePropertyAttribute ()
		{
			// Aquí no hacemos nada
		}
	}

	#endregion

	#region Exceptions
	/// <summary>
	/// DeSerialize raises this when a supplied instance's type differs from the TypeName in the
	/// XML.
	/// </summary>
	internal class SerializationException : Exception
	{
		/// <summary>
		/// Crea una nueva instancia
		/// </summary>
		public SerializationException()
		{
		}

		/// <summary>
		/// Crea una nueva instancia
		/// </summary>
		/// <param name="message">El mensaje</param>
		public SerializationException(string message) : base(message)
		{
		}

		/// <summary>
		/// Crea una nueva instancia
		/// </summary>
		/// <param name="message">El mensaje</param>
		/// <param name="innerException">La excepción interna</param>
		public SerializationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
	#endregion


	/// <summary>
	///  Serializa y deserializa objetos personalizados en un estilo XML
	/// </summary>
	internal sealed class XmlSerializer
	{
		/// <summary>
		/// Esta función serializa la salida como texto XML
		/// </summary>
		/// <param name="oObject">[in] El objeto a serializar</param>
		/// <param name="sObjectName">[in] El nombre de la propiedad</param>
		/// <returns>Una cadena con el texto XML</returns>
		public static string Serialize(object oObject, string sObjectName) 
		{
			#region Serializar el objeto (primitivos, cadenas y colecciones)
			// Null produces an element with TypeName="null" and no children, which reads back as
			// null.
			string sSerial = string.Empty;

			// Puede pasarse un null como objeto
			if(oObject != null)
			{
				// Obtener el nombre del assembly
				Type olType = oObject.GetType();
				string sTypeName = olType.FullName;
				string sAssemblyName = olType.Assembly.FullName;
				// Types from the core library (the assembly of Int32) get no Assembly attribute.
				// DeSerialize falls back to that same assembly when the attribute is missing.
				if(sAssemblyName == typeof(System.Int32).Assembly.FullName) sAssemblyName = null;
                
				#region Inicializar el elemento del objeto
				if(sAssemblyName == null)
				{
					// Si el objeto está en el mismo assembly sólo anotar el nombre del tipo
					sSerial = @"<ObjectPersistency Name=""" + sObjectName + @""" TypeName=""" + sTypeName + @""">";
				}
				else
				{
					// Si es un objeto de otro assembly anotar que pertenece al assembly
					sSerial = @"<ObjectPersistency Name=""" + sObjectName + @""" TypeName=""" + sTypeName + @""" Assembly=""" + sAssemblyName + @""">";
				}
				#endregion
			
				#region Serializar los tipos de datos primitivos (y Guid, decimal y DateTime)
				// Every Value is wrapped in literal quotes, and the reader strips them.
				if(olType.IsPrimitive || olType == typeof(Guid) || olType == typeof(decimal) || olType == typeof(DateTime))
				{
					// Coger el texto del objeto como está
					sSerial += Environment.NewLine + @"<Value>""";
					// DateTime uses the round-trip "o" format, which keeps its kind. Other values
					// use en-us, so 1.5 is written "1.5" whatever the machine culture.
					sSerial += (oObject is DateTime) ? ((DateTime)oObject).ToString("o", m_engCultureInfo) : Convert.ToString(oObject, m_engCultureInfo);
					sSerial += @"""</Value>";
				}
				#endregion

				#region Serializar cadenas de texto o caracteres
				else if(olType == typeof(string))
				{
					// Coger el texto del objeto como está
					sSerial += Environment.NewLine + @"<Value>""";
					// Escaping stops &, < and > from breaking the XML. The reader gets the
					// unescaped text straight from the navigator.
					sSerial += EncodeStringValue(oObject.ToString());
					sSerial += @"""</Value>";
				}
				#endregion

				#region Serializar enumeraciones
				else if(olType.IsEnum)
				{
					// Agregar el texto
					sSerial += Environment.NewLine + @"<Value>""";
					// Enums are written by name. A flags value becomes a list such as "A, B",
					// which Enum.Parse accepts.
					sSerial += oObject.ToString();
					sSerial += @"""</Value>";
				}
				#endregion
			
				#region Serializar los diferentes tipos conjuntos
				else if(olType.IsArray)
				{
					// Serializar el array, de un nivel, y luego recursivamente
					if(olType.GetArrayRank() == 1)
					{
						// Manejar los elementos del subtipo
						sSerial += Environment.NewLine + @"<Elements>";
						// Only rank-1 arrays get an Elements child. A higher-rank array produces
						// an empty element, which reads back as null.
						foreach(object oArrayItem in (Array)oObject)
						{
							// Items take the name with "[]" appended, but the reader ignores item
							// names and keeps document order.
							string sListItem = Serialize(oArrayItem, sObjectName + "[]");
							sSerial += Environment.NewLine + sListItem;
						}
						sSerial += Environment.NewLine + @"</Elements>";
					}
				}
				else if (ImplementsInterface(olType, typeof(IList)))
				{
					// Manejar los elementos del subtipo
					sSerial += Environment.NewLine + @"<Elements>";
					foreach(object oListItem in (IList)oObject)
					{
						string sListItem = Serialize(oListItem, sObjectName + "[]");
						sSerial += Environment.NewLine + sListItem;
					}
					sSerial += Environment.NewLine + @"</Elements>";
				}
				else if (ImplementsInterface(olType, typeof(IDictionary)))
				{
					// Manejar los elementos del subtipo
					sSerial += Environment.NewLine + @"<Elements>";
					// Key and value each hold a complete element, so a null on either side is
					// written as TypeName="null".
					foreach(DictionaryEntry oDictItem in (IDictionary)oObject)
					{
						string sKeyItem = Serialize(oDictItem.Key, sObjectName + "[]");
						string sValItem = Serialize(oDictItem.Value, sObjectName + "[]");
						sSerial = sSerial + Environment.NewLine + @"<Pair>" + @"<Key>" + sKeyItem + "</Key>" + Environment.NewLine + @"<Val>" + sValItem + "</Val>" + Environment.NewLine + "</Pair>";
					}
					sSerial = sSerial + Environment.NewLine + @"</Elements>";
				}
				#endregion
			
				#region Serializar los objetos
				else
				{
					// Si todas las propiedades explícitas deben serializarse, calcularlo
					bool bExplicitPropertySerialization = Attribute.IsDefined(olType, typeof(ExplicitPropertySerializationAttribute));

					// Recorrer todas las propiedades del objeto serializándolas (también las que estén en herencia)
					foreach(PropertyInfo olProperty in olType.GetProperties())
					{
						// Saber si los atributos de la propiedad lo permiten
						bool bSerializablePropertyAttribute = 
							olProperty.CanRead && 
							olProperty.CanWrite && 
							!Attribute.IsDefined(olProperty, typeof(NonSerializablePropertyAttribute));
						// With ExplicitPropertySerialization on the class, a property also needs
						// SerializableProperty. Otherwise every public readable and writable
						// property is written, inherited ones included, unless it is marked
						// NonSerializableProperty.
						if(bExplicitPropertySerialization)
						{
							if(bSerializablePropertyAttribute) bSerializablePropertyAttribute = Attribute.IsDefined(olProperty, typeof(SerializablePropertyAttribute));
						}
					
						// Si la propiedad puede serailizarse, conseguir los datos del objeto aggregado
						if(bSerializablePropertyAttribute && olProperty.GetIndexParameters().Length == 0)
						{
							// Indexed properties were skipped above. The property name becomes the
							// Name attribute that the reader looks up among direct children.
							object oPropertyObject = olProperty.GetValue(oObject, null);
							string sProperty = Serialize(oPropertyObject, olProperty.Name);
							sSerial += Environment.NewLine + sProperty;
						}
					}
				}
				#endregion
			}
			else
			{
				// Si ha nulo serializarlo de esta forma
				sSerial = @"<ObjectPersistency Name=""" + sObjectName + @""" TypeName=""null"">";
			}
			#endregion

			#region Cerrar los datos y devolver la cadena
			// El cierre del elemento del objeto
			sSerial += Environment.NewLine + @"</ObjectPersistency>";

			// Devolver el XML del objeto
			return sSerial;
			#endregion
		}

		/// <summary>
		/// Esta función deserializa un objeto a partir de texto XML
		/// </summary>
		/// <param name="xmlText">[in] Una cadena XML</param>
		/// <param name="sObjectName">[in] El nombre de la propiedad</param> 
		/// <returns>La instancia deserializada</returns>
		public static object DeSerialize(string xmlText, string sObjectName) 
		{
			// Se cargan los datos XML en un documento navegador poara buscar dentrox
			object oInst = null;
			StringReader stringReader = new StringReader(xmlText);
			XmlReaderSettings oReaderSettings = new XmlReaderSettings();
			// A DTD makes the reader throw, and with no resolver no external resource is fetched.
			oReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
			oReaderSettings.XmlResolver = null;
			XmlReader xmlReader = XmlReader.Create(stringReader, oReaderSettings);
			// XPathDocument reads all of the input here, so closing the readers after navigation
			// loses nothing.
			XPathDocument doc = new XPathDocument(xmlReader);
			XPathNavigator navigator = doc.CreateNavigator();

			// Coger y evaluar el objeto
			oInst = DeSerialize(navigator, sObjectName);

			// Cerrar los datos termporales y devolver la instancia
			xmlReader.Close();
			stringReader.Close();
			return oInst;
		}

		/// <summary>
		/// Esta función deserializa un objeto a partir de un navegador XML
		/// </summary>
		/// <param name="xpathNavigator">[in] Un objeto navegador XML</param>
		/// <param name="sObjectName">[in] El nombre de la propiedad</param> 
		/// <returns>La instancia deserializada</returns>
		public static object DeSerialize(XPathNavigator xpathNavigator, string sObjectName) 
		{
			return DeSerialize(xpathNavigator, sObjectName, true);
		}

		/// <summary>
		/// Esta función deserializa un objeto a partir de un navegador XML
		/// </summary>
		/// <param name="xpathNavigator">[in] Un objeto navegador XML</param>
		/// <param name="sObjectName">[in] El nombre de la propiedad</param> 
		/// <param name="bRecursiveSearch">[in] Indica si debe buscarse comparando con toda la lista (con ObjectPersistency[@Name="') o sólo en sus miembros directos (ObjectPersistency[@Name="')</param> 
		/// <returns>La instancia deserializada</returns>
		public static object DeSerialize(XPathNavigator xpathNavigator, string sObjectName, bool bRecursiveSearch)
		{
			// Guardar la instancia temporal
			object oInstance = null;

			// Capturar los datos para la deserialización
			string sXObjectName = "";
			// "//" searches from the document root wherever the navigator stands, and the first
			// match in document order wins. A nested element with the same name can be picked if
			// it comes first. "./" looks only at direct children.
			if(bRecursiveSearch)
				sXObjectName = @"//ObjectPersistency[@Name=""" + sObjectName + @"""]";
			else
				sXObjectName = @"./ObjectPersistency[@Name=""" + sObjectName + @"""]";

			// Coger los datos del elemento
			XPathNodeIterator olObjectIterator = xpathNavigator.Select(sXObjectName);
			// No match gives null. The node found is always ObjectPersistency, so the boxed false
			// from the one-argument overload never comes back here.
			if(olObjectIterator.MoveNext())
			{
				// Deserializar el objeto completo
				oInstance = DeSerialize(olObjectIterator.Current);
			}

			// Devolver la instancia
			return oInstance;
		}

		/// <summary>
		/// Esta función desserializa un objeto
		/// </summary>
		/// <param name="xmlNavigator">[in] Un navegador XMl situado en un nodo XML</param>
		/// <returns>La instancia deserializada, o false si el nodo no es un nodo de serialización</returns>
		public static object DeSerialize(XPathNavigator xmlNavigator) 
		{
			#region Comprobar que se puede deserializar el objeto (si cesto no es un nodo ObjectPersistency no puede) y obtener los datos descriptores del mismo
			// Si no se trata de un nodo de serialización, devolver falso
			if(xmlNavigator.Name != "ObjectPersistency")
				return false;

			// Guardar la variable de referencia a la instancia
			object oInstance = null;
			// This default is the same core library the serializer leaves out of the Assembly
			// attribute.
			string sAssemblyName = typeof(System.Int32).Assembly.FullName;

			// Preparar el navegador XML
			XPathNodeIterator olObjectIterator = null;

			// Coger el nombre de la variable que contienen los datos serializados del obejto
			if(xmlNavigator.MoveToAttribute("Name", ""))
			{
				// MoveToAttribute moves onto the attribute, so each successful lookup must return
				// to the element before the next query.
				xmlNavigator.MoveToParent();
			
				// Coger el nombre y el tipo del ensamblado que contiene la variable
				if(xmlNavigator.MoveToAttribute("Assembly", ""))
				{
					sAssemblyName = xmlNavigator.Value;
					xmlNavigator.MoveToParent();
				}
				#endregion

				#region Deserializar un objeto que está en el assembly principal
				if(xmlNavigator.MoveToAttribute("TypeName", ""))
				{
					// Coger el tipo del objeto
					string sInstanceType = xmlNavigator.Value;
					xmlNavigator.MoveToParent();

					// Si el objeto no es nulo, buscar sus datos de deserialización
					if(sInstanceType != "null")
					{
						// Obtener el tipo del elemento
						Type olType = GetType(sAssemblyName, sInstanceType);

						// Si la instancia no es nula, comprobar que la instancia encaja con las especificaciones
						Type olInstanceType;
						if(oInstance != null)
						{
							olInstanceType = oInstance.GetType();
							if(olInstanceType != olType)
								throw new SerializationException("El tipo del objeto proporcionado no coincide con el especificado en el XML");
						}

						// Comprobar que el tipo de objeto es cadena, Guid o tipo primitivo
						bool bString = olType == typeof(string);
						bool bGuid = olType == typeof(Guid);
					
						#region (De)serializar datos primitivos, cadenas de texto y enumeraciones
						// This is the set the serializer writes as a single Value, plus enums. A
						// missing Value child leaves the result null.
						if(olType.IsPrimitive || bString || bGuid || olType.IsEnum || olType == typeof(decimal) || olType == typeof(DateTime))
						{
							// Coger el texto del objeto
							olObjectIterator = xmlNavigator.Select(@"./Value");
							if(olObjectIterator.MoveNext())
							{
								// Coger el texto con los datos del objeto
								string sObjectValue = olObjectIterator.Current.Value;
								// This strips the quotes Serialize puts around every Value. A
								// value without both quotes, such as a lone quote character, is
								// used as it is.
								if(sObjectValue.Length >= 2 && sObjectValue[0] == '"' && sObjectValue[sObjectValue.Length - 1] == '"')
									sObjectValue = sObjectValue.Substring(1, sObjectValue.Length - 2);

								// Convertir los datos en objeto
								if(bString)
									oInstance = sObjectValue;
								else if(bGuid)
									oInstance = new Guid(sObjectValue);
								else if(olType.IsEnum)
									oInstance = Enum.Parse(olType, sObjectValue);
								else if(olType == typeof(bool))
									oInstance = Convert.ToBoolean(sObjectValue);
								else if(olType == typeof(byte))
									oInstance = Convert.ToByte(sObjectValue);
								else if(olType == typeof(short))
									oInstance = Convert.ToInt16(sObjectValue);
								else if(olType == typeof(ushort))
									oInstance = Convert.ToUInt16(sObjectValue);
								else if(olType == typeof(int))
									oInstance = Convert.ToInt32(sObjectValue);
								else if(olType == typeof(uint))
									oInstance = Convert.ToUInt32(sObjectValue);
								else if(olType == typeof(long))
									oInstance = Convert.ToInt64(sObjectValue);
								else if(olType == typeof(ulong))
									oInstance = Convert.ToUInt64(sObjectValue);
								else if(olType == typeof(float))
									oInstance = (float)Convert.ToDouble(sObjectValue, m_engCultureInfo);
								else if(olType == typeof(double))
									oInstance = Convert.ToDouble(sObjectValue, m_engCultureInfo);
								else if(olType == typeof(char))
									oInstance = Convert.ToChar(sObjectValue);
								else if(olType == typeof(sbyte))
									oInstance = Convert.ToSByte(sObjectValue);
								else if(olType == typeof(decimal))
									oInstance = Convert.ToDecimal(sObjectValue, m_engCultureInfo);
								else if(olType == typeof(DateTime))
									oInstance = DateTime.Parse(sObjectValue, m_engCultureInfo, DateTimeStyles.RoundtripKind);
								else oInstance = null;
							}//if sObjectValue
						}
						#endregion

						#region (De)serializar arrays		
						else if(olType.IsArray)
						{
							// Deserializar el array, de un nivel, y luego recursivamente
							if(olType.GetArrayRank() == 1)
							{
								// Coger todos los elementos del objeto
								olObjectIterator = xmlNavigator.Select(@"./Elements");
								// Without an Elements child, the array result stays null rather
								// than empty.
								if(olObjectIterator.MoveNext())
								{
									// Coger el tipo de los datos del array
									Type olArrayItemType = olType.GetElementType();

									// Guardar la lista temporal
									ArrayList olTempArrayList = new ArrayList(51);

									// Variables de lectura de subelementos
									object oArrayItemInstance = null;

									// Coger todos los elementos del objeto
									olObjectIterator = olObjectIterator.Current.Select(@"./ObjectPersistency");
									while(olObjectIterator.MoveNext())
									{
										// Coger el objeto y añadirlo a la cola
										oArrayItemInstance = DeSerialize(olObjectIterator.Current);
										// ToArray converts to the element type. An item that
										// cannot be cast to it throws InvalidCastException.
										olTempArrayList.Add(oArrayItemInstance);
									}

									// Rellenar el array con los valores deserializados
									oInstance = olTempArrayList.ToArray(olArrayItemType);
								}
							}
						}
						else if(ImplementsInterface(olType, typeof(IList)))
						{
							// Lists are created with their parameterless constructor and filled
							// with Add in document order.
							if(oInstance == null)
								oInstance = CreateInstance(sAssemblyName, sInstanceType);
							IList olIList = oInstance as IList;

							// Coger todos los elementos del objeto
							olObjectIterator = xmlNavigator.Select(@"./Elements/ObjectPersistency");
							object oListItemInstance = null;
							while(olObjectIterator.MoveNext())
							{
								// Coger el objeto y añadirlo a la cola
								oListItemInstance = DeSerialize(olObjectIterator.Current);
								olIList.Add(oListItemInstance);
							}

						}
						else if(ImplementsInterface(olType, typeof(IDictionary)))
						{
							if(oInstance == null)
								oInstance = CreateInstance(sAssemblyName, sInstanceType);
							IDictionary olIDictionary = oInstance as IDictionary;

							// Coger todos los pares del objeto
							XPathNodeIterator olPairIterator = xmlNavigator.Select(@"./Elements/Pair");
							while(olPairIterator.MoveNext())
							{
								// Coger el objeto como clave y valor de colección hash
								object oKeyInstance = null;
								object oValInstance = null;

								// Obtener la clave
								olObjectIterator = olPairIterator.Current.Select(@"./Key/ObjectPersistency");
								if(olObjectIterator.MoveNext())
								{
									// Coger la clave
									oKeyInstance = DeSerialize(olObjectIterator.Current);

									// Coger el valor y añadirlo a la tabla
									olObjectIterator = olPairIterator.Current.Select(@"./Val/ObjectPersistency");
									if(olObjectIterator.MoveNext())
									{
										// Coger el valor
										oValInstance = DeSerialize(olObjectIterator.Current);

										// A pair without Key or Val is skipped. IDictionary.Add
										// throws ArgumentException for a key that is already
										// present.
										olIDictionary.Add(oKeyInstance, oValInstance);
									}
								}
							}
						}
						#endregion

						#region (De)serializar objeto
						else
						{
							// Properties with no matching child element keep whatever the
							// constructor set.
							if(oInstance == null)
								oInstance = CreateInstance(sAssemblyName, sInstanceType);

							// Si todas las propiedades explícitas deben serializarse, calcularlo
							bool bExplicitPropertySerialization = Attribute.IsDefined(olType, typeof(ExplicitPropertySerializationAttribute));

							// Recorrer todas las propiedades del objeto serializándolas (también las que estén en herencia)
							foreach(PropertyInfo olProperty in olType.GetProperties())
							{
								// Saber si los atributos de la propiedad lo permiten
								bool bSerializablePropertyAttribute = 
									olProperty.CanRead && 
									olProperty.CanWrite && 
									!Attribute.IsDefined(olProperty, typeof(NonSerializablePropertyAttribute));
								if(bExplicitPropertySerialization)
								{
									if(bSerializablePropertyAttribute) bSerializablePropertyAttribute = Attribute.IsDefined(olProperty, typeof(SerializablePropertyAttribute));
								}

								// Si la propiedad puede deserializarse, añadir la propiedad
								if(bSerializablePropertyAttribute)
								{
									// Obtener el navegador para la propiedad de este objeto
									olObjectIterator = xmlNavigator.Select(@"./ObjectPersistency[@Name=""" + olProperty.Name + @"""]");
									if(olObjectIterator.MoveNext())
									{
										// Aplicar la propiedad, cargando también el objeto serializado en su interior
										object oPropInstance = DeSerialize(olObjectIterator.Current);
										// SetValue throws when the deserialized value does not fit
										// the property type.
										olProperty.SetValue(oInstance, oPropInstance, null);
									}//if olObjectIterator
								}//if ReadWrite
							}//for OlProperty
						}
						#endregion
					}
				}
				#endregion
			}
			
			// Devolver la instancia
			return oInstance;
		}

		#region Auxiliar
		/// <summary>
		/// Devuelve un tipo dado el Assembly en que está definido y su nombre
		/// </summary>
		/// <param name="assemblyName">El nombre y tipo del Assmbly</param>
		/// <param name="typeName">El tipo</param>
		/// <returns>El tipo</returns>
		public static Type GetType(string assemblyName, string typeName) 
		{
			Type oType = null;

			if (oType == null) 
			{
				Assembly oAssembly = GetAssembly(assemblyName, typeName);
				
				// Get a reference to the type from the Assembly instance
				oType = oAssembly.GetType(typeName);
			}
			if (oType == null)
				oType = Type.GetType(typeName);
			return oType;
		}

		/// <summary>
		/// Crea una nueva instancia del tipo especificado utilizando una lista de parámetros
		/// </summary>
		/// <param name="type">Especificación del tipo de la instancia a crear</param>
		/// <returns>La nueva instancia</returns>
		public static object CreateInstance(Type type) 
		{
			return CreateInstance(type, null);
		}

		/// <summary>
		/// Crea una nueva instancia del tipo especificado utilizando una lista de parámetros
		/// </summary>
		/// <param name="type">Especificación del tipo de la instancia a crear</param>
		/// <param name="pArgs">Lista de parámetros para el constructor del tipo</param>
		/// <returns>La nueva instancia</returns>
		public static object CreateInstance(Type type, object[] pArgs)
		{
			// Esta función se usará en lugar de object.CreateInstance cuando no se sepa si el objeto
			// que se crea es un array o no (al serializar expresamente timpo object), instanciando
			// los arrays mediante Array.CreateInstance que crea arrays vacíos.

			object oInstance = null;
			Assembly oAssembly = GetAssembly(type.Assembly.FullName, type.FullName);
			
			if (oAssembly != null)
			{
				if (type.IsArray)
				{
					Type olArrayItemType = type.GetElementType();
					// Arrays are always created with length 0.
					oInstance = Array.CreateInstance(olArrayItemType, 0);
				}
				else
				{
					oInstance = oAssembly.CreateInstance(type.FullName,
						false, System.Reflection.BindingFlags.CreateInstance,
						null, pArgs, null, null);
				}
			}
			return oInstance;
		}

		/// <summary>
		/// Crea una nueva instancia del tipo especificado utilizando una lista de parámetros
		/// </summary>
		/// <param name="assemblyName">Nombre y tipo del assembly en que está el objeto</param>
		/// <param name="typeName">Especificación del tipo de la instancia a crear</param>
		/// <returns>La nueva instancia</returns>
		public static object CreateInstance(string assemblyName, string typeName)
		{
			// Esta función se usará en lugar de object.CreateInstance cuando no se sepa si el objeto
			// que se crea es un array o no (al serializar expresamente timpo object), instanciando
			// los arrays mediante Array.CreateInstance que crea arrays vacíos.

			object oInstance = null;
			Assembly oAssembly = GetAssembly(assemblyName, typeName);
			
			if (oAssembly != null)
			{
				if (typeName.IndexOf("[]") != -1)
				{
					// Every "[]" is removed. Both "System.Int32[]" and "System.Int32[][]" become
					// "System.Int32", so the result is a zero-length Int32[].
					string sNewTypeName = typeName.Replace("[]", "");
					Type olArrayItemType = oAssembly.GetType(sNewTypeName);
					oInstance = Array.CreateInstance(olArrayItemType, 0);
				}
				else
				{
					oInstance = oAssembly.CreateInstance(typeName);
				}
			}
			// Assembly.CreateInstance returns null when the type is not found there. Activator
			// then needs a parameterless constructor and throws without one.
			if(oInstance == null)
			{
				// Probar con la clase activador
				Type oType = GetType(assemblyName, typeName);
				oInstance = Activator.CreateInstance(oType);
			}
			return oInstance;
		}

		/// <summary>
        /// Determina si un objeto implementa un interfaz dado
		/// </summary>
		/// <param name="oType">El tipo a comprobar</param>
		/// <param name="oInterfaceType">El tipo del interfaz</param>
		/// <returns>true si el tipo implementa el interfaz</returns>
		public static bool ImplementsInterface(Type oType, Type oInterfaceType)
		{
			Type[] olTypes = oType.GetInterfaces();
			foreach(Type olType in olTypes)
			{
				// This is an exact match over all interfaces the type implements, inherited ones
				// included. An interface type does not count as implementing itself.
				if(olType.Equals(oInterfaceType))	return true;
			}
			return false;
		}

		/// <summary>
		/// Busca un assembly dado su tipo en la ventana del AplicationDomain
		/// </summary>
		/// <param name="assemblyName">El nombre y tipo del Assmbly</param>
		/// <param name="typeName">El nombre del tipo (por si estuviera en otro assembly)</param>
		/// <returns>El tipo</returns>
		private static Assembly GetAssembly(string assemblyName, string typeName)
		{
			// Cualquier clase en el momento de la deserialización tiene que estar cargada.  
			// Guardar los assemblies que tenga la aplicación aquí
			Assembly[] olAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			
			// Comparar los nombres de los assemblies contra el nombre del tipo
			foreach(Assembly olAssembly in olAssemblies)
			{
				// Si los nombres de las clases coinciden, cambiar el tipo pasado como parámetro
				if(olAssembly.FullName == assemblyName)
				{
					// The first pass needs an exact full name: name, version, culture and public
					// key token.
					return olAssembly;
				}
			}

			// Guardar la referenciar a la instancia
			Type oType;
			// The second pass takes the first loaded assembly that defines the type name.
			// Assemblies that are not already loaded are never searched.
			foreach(Assembly olAssembly in olAssemblies)
			{
				oType = olAssembly.GetType(typeName);
				if(oType != null) return olAssembly;
			}

			// Devolver null si no hemos funcionado
			return null;
		}
		#endregion

		#region Privates
		/// <summary>
		/// en-us fixes '.' as the decimal separator wherever this culture is passed.
		/// </summary>
		static private CultureInfo m_engCultureInfo = new CultureInfo("en-us");
		
		/// <summary>
		/// Esta función codifica una cadena de texto para poderse guardar como 
		/// una cdena en un archivo XML
		/// </summary>
		/// <param name="value">[in] La cadena de texto de entrada</param>
		/// <returns>Una cadena con el texto XML</returns>
		public static string EncodeStringValue(string value)
		{
			// Crear un objeto escritor de datos
			StringBuilder olBuilder = new StringBuilder();
			StringWriter olStringWriter = new StringWriter(olBuilder);
			// WriteValue escapes the text as element content, so "a<b" becomes "a&lt;b".
			XmlTextWriter olDataWriter = new XmlTextWriter(olStringWriter);

			// Guardar el texto y devolverlo
			olDataWriter.WriteValue(value);
			return olBuilder.ToString();
		}

		/// <summary>
		/// Esta función decodifica una cadena en formato XML a una normal
		/// </summary>
		/// <param name="value">[in] La cadena de texto de entrada</param>
		/// <returns>La cadena de texto decodificada</returns>
		public static string DecodeStringValue(string value)
		{
			// Guardar la variable de salida
			string sOutput = "";

			// Generar un lector de lo que se quiere decodificar
			StringReader oStringReader = new StringReader("<a>" + value + "</a>");
			// Wrapping the value in an element lets the reader turn entities back into characters,
			// so "a&lt;b" gives "a<b".
			XmlTextReader oDataReader = new XmlTextReader(oStringReader);
			try
			{
				oDataReader.Read();
				// Any parse failure, including value text that forms child elements, leaves an
				// empty string.
				sOutput = oDataReader.ReadElementContentAsString();
			}
			catch
			{
			}

			// Devolver la cadena de texto decodificada
			return sOutput;
		}
		#endregion
	}
}
