/*
 * Converts objects to and from a custom XML text format in which each value is an
 * ObjectPersistency element. The element carries a Name, a TypeName and, for types outside the
 * core library, an Assembly attribute. Serialize dispatches on the runtime type: simple values
 * become a quoted Value child, arrays, lists and dictionaries become an Elements child of nested
 * entries, and other objects become one nested entry per eligible read/write property, recursing
 * throughout. DeSerialize mirrors this: it finds an entry by name, resolves the type among loaded
 * assemblies through GetType and GetAssembly, and rebuilds the value, creating collection and
 * object instances with CreateInstance before filling them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.ComponentModel.Design;


namespace System.Xml
{
    internal sealed class XmlSerializer
    {

        /// <summary>
        /// A fixed culture keeps decimal separators and date text from depending on the machine's
        /// regional settings.
        /// </summary>
        private static System.Globalization.CultureInfo m_engCultureInfo = new System.Globalization.CultureInfo("en-us");

        public static string Serialize(object oObject, string sObjectName)
        {
            string sXMLText = string.Empty;

            if (oObject == null)
            {
                // A null value is written with TypeName null and no content, and DeSerialize turns
                // that back into null.
                sXMLText = "<ObjectPersistency Name=\"" + sObjectName + "\" TypeName=\"null\">";
            }
            else
            {
                Type oObjectType = oObject.GetType();


                string sAssemblyName = oObjectType.FullName;
                String sAssemblyFullName = oObjectType.Assembly.FullName;

                // Types from the core library, the assembly that holds int, are written without an
                // Assembly attribute. DeSerialize falls back to that same assembly when the
                // attribute is missing.
                if (sAssemblyFullName == typeof(int).Assembly.FullName)
                    sAssemblyFullName = null;


                if (sAssemblyFullName == null)
                    sXMLText = "<ObjectPersistency Name=\"" + sObjectName + "\" TypeName=\"" + sAssemblyName + "\">";
                else
                    sXMLText = "<ObjectPersistency Name=\"" + sObjectName + "\" TypeName=\"" + sAssemblyName + "\" Assembly=\"" + sAssemblyFullName + "\">";


                // For example, Serialize(5, "X") yields an entry named X with TypeName
                // System.Int32 and a Value child containing "5", quotes included. DateTime uses
                // the round-trip o format, so its Kind and full tick precision survive.
                if (oObjectType.IsPrimitive || oObjectType == typeof(Guid) || oObjectType == typeof(decimal) || oObjectType == typeof(DateTime))
                {
                    sXMLText += System.Environment.NewLine + "<Value>\"";
                    sXMLText += (oObject is DateTime) ? ((DateTime)oObject).ToString("o", m_engCultureInfo) : Convert.ToString(oObject, m_engCultureInfo);
                    sXMLText += "\"</Value>";
                }
                else if (oObjectType == typeof(string))
                {
                    sXMLText += System.Environment.NewLine + "<Value>\"";
                    // Escapes XML markup characters. The surrounding quotes are literal and are
                    // stripped again on reading.
                    sXMLText += EncodeStringValue(oObject.ToString());
                    sXMLText += "\"</Value>";
                }
                else if (oObjectType.IsEnum)
                {
                    sXMLText += System.Environment.NewLine + "<Value>\"";
                    // Enums are stored by name, which Enum.Parse reads back.
                    sXMLText += oObject.ToString();
                    sXMLText += "\"</Value>";
                }
                else if (oObjectType.IsArray)
                {

                    // Arrays also implement IList, so this branch must come before the IList test.
                    // Only one-dimensional arrays write elements; any other array is written with
                    // just its opening and closing tags.
                    if (oObjectType.GetArrayRank() == 1)
                    {
                        sXMLText += System.Environment.NewLine + "<Elements>";
                        foreach (object o in ((Array)oObject))
                        {
                            // Items are named after the container with [] appended, for example
                            // Points[]. Deserialization reads them by position, not by name.
                            string sXMLText2 = Serialize(o, sObjectName + "[]");
                            sXMLText += System.Environment.NewLine + sXMLText2;
                        }
                        sXMLText += System.Environment.NewLine + "</Elements>";
                    }

                }
                else if (ImplementsInterface(oObjectType, typeof(System.Collections.IList)))
                {
                    // A type that implements both IList and IDictionary takes this list branch.
                    sXMLText += System.Environment.NewLine + "<Elements>";
                    foreach (object o in ((System.Collections.IList)oObject))
                    {
                        string sXMLText2 = Serialize(o, sObjectName + "[]");
                        sXMLText += System.Environment.NewLine + sXMLText2;
                    }
                    sXMLText += System.Environment.NewLine + "</Elements>";
                }
                else if (ImplementsInterface(oObjectType, typeof(System.Collections.IDictionary)))
                {
                    sXMLText += System.Environment.NewLine + "<Elements>";
                    foreach (DictionaryEntry oPair in ((System.Collections.IDictionary)oObject))
                    {
                        string sKeyXMLText = Serialize(oPair.Key, sObjectName + "[]");
                        string sValXMLText = Serialize(oPair.Value, sObjectName + "[]");


                        // Each pair holds the key entry and the value entry side by side, inside
                        // Key and Val wrappers.
                        sXMLText += System.Environment.NewLine + "<Pair>";
                        sXMLText += "<Key>" + sKeyXMLText + "</Key>" + System.Environment.NewLine;
                        sXMLText += "<Val>" + sValXMLText + "</Val>" + System.Environment.NewLine;
                        sXMLText += "</Pair>";
                    }
                    sXMLText += System.Environment.NewLine + "</Elements>";

                }
                else
                {
                    //Se serializan las propiedades de lectura/escritura que no tengan NonSerializablePropertyAttribute.
                    //Si el tipo tiene ExplicitPropertySerialization, sólo las que además tengan SerializablePropertyAttribute.

                    bool bExplicitPropertySerialization = Attribute.IsDefined(oObjectType, typeof(ExplicitPropertySerializationAttribute));

                    foreach (PropertyInfo pi in oObjectType.GetProperties())
                    {
                        // Indexed properties are skipped further down because GetValue with no
                        // index arguments cannot read them.
                        bool bSerializable = pi.CanRead && pi.CanWrite && !Attribute.IsDefined(pi, typeof(NonSerializablePropertyAttribute));
                        if (bExplicitPropertySerialization)
                        {
                            if (bSerializable)
                            {
                                bSerializable = Attribute.IsDefined(pi, typeof(SerializablePropertyAttribute));
                            }
                        }
                        if (bSerializable && pi.GetIndexParameters().Length == 0)
                        {
                            // A null property value is still written, as an entry with TypeName
                            // null.
                            object oPropertyValue = pi.GetValue(oObject, null);
                            string sSerializedProperty = Serialize(oPropertyValue, pi.Name);
                            sXMLText += System.Environment.NewLine + sSerializedProperty;
                        }
                    }
                }
            }

            sXMLText += System.Environment.NewLine + "</ObjectPersistency>";
            return sXMLText;
        }

        public static object DeSerialize(string xmlText, string sObjectName)
        {
            object oObject = null;

            StringReader xmlStringReader = new StringReader(xmlText);
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            // DTDs are rejected and no resolver is set, so the parser reads nothing beyond the
            // given text.
            xmlSettings.DtdProcessing = DtdProcessing.Prohibit;
            xmlSettings.XmlResolver = null;
            XmlReader xmlReader = XmlReader.Create(xmlStringReader, xmlSettings);
            XPathDocument xpathDocument = new XPathDocument(xmlReader);
            XPathNavigator xpathNavigator = xpathDocument.CreateNavigator();

            // Searches the whole document for the first entry with the requested name.
            oObject = DeSerialize(xpathNavigator, sObjectName);

            xmlReader.Close();
            xmlStringReader.Close();

            return oObject;
        }

        public static object DeSerialize(XPathNavigator xpathNavigator, string sObjectName)
        {
            return DeSerialize(xpathNavigator, sObjectName, true);
        }

        public static object DeSerialize(XPathNavigator xpathNavigator, string sObjectName, bool bRecursiveSearch)
        {
            object oObject = null;

            string sXPath = "";

            if (bRecursiveSearch)
            {
                // A path starting with // searches from the document root no matter where the
                // navigator stands, so a nested property entry with the same name can match if it
                // comes first in document order. The ./ form looks only at direct children.
                sXPath = "//ObjectPersistency[@Name=\"" + sObjectName + "\"]";
            }
            else
            {
                sXPath = "./ObjectPersistency[@Name=\"" + sObjectName + "\"]";
            }

            XPathNodeIterator xpathIterator = xpathNavigator.Select(sXPath);
            // Only the first match is used, and when there is none the result is null.
            if (xpathIterator.MoveNext())
            {
                oObject = DeSerialize(xpathIterator.Current);
            }

            return oObject;
        }

        public static object DeSerialize(XPathNavigator xmlNavigator)
        {
            // Called on any other node, this returns the boxed value false rather than null.
            if (xmlNavigator.Name != "ObjectPersistency")
                return false;

            object oObject = null;

            string sObjectName = string.Empty;
            // This default applies when the Assembly attribute is absent, matching Serialize,
            // which omits the attribute for core-library types.
            string sAssemblyName = typeof(int).Assembly.FullName;
            string sTypeName = string.Empty;

            bool bPrimitive = false;
            bool bIsEnum = false;
            XPathNodeIterator xpathIt = null;

            //Get ObjectName
            if (xmlNavigator.MoveToAttribute("Name", string.Empty))
            {
                sObjectName = xmlNavigator.Value;
                // MoveToAttribute moves onto the attribute, so MoveToParent returns to the element
                // before the next attribute lookup or child select.
                xmlNavigator.MoveToParent();

                if (xmlNavigator.MoveToAttribute("Assembly", string.Empty))
                {
                    sAssemblyName = xmlNavigator.Value;
                    xmlNavigator.MoveToParent();
                }

                if (xmlNavigator.MoveToAttribute("TypeName", string.Empty))
                {
                    sTypeName = xmlNavigator.Value;
                    xmlNavigator.MoveToParent();

                    if (sTypeName != "null")
                    {
                        Type oType = XmlSerializer.GetType(sAssemblyName, sTypeName);
                        if (oObject != null)
                        {
                            Type oObjType = oObject.GetType();
                            if (oObjType != oType)
                            {
                                throw new System.Runtime.Serialization.SerializationException("El tipo del objeto proporcionado no coincide con el especificado en el XML");
                            }
                        }

                        //Primero comprobamos si se trata de un tipo primitivo
                        bPrimitive = oType.IsPrimitive;
                        bPrimitive = bPrimitive || (oType == typeof(string));
                        bPrimitive = bPrimitive || (oType == typeof(Guid));
                        // DateTime, decimal, string and Guid are grouped with the true primitives
                        // because each is stored as a single Value text.
                        bPrimitive = bPrimitive || (oType == typeof(decimal)) || (oType == typeof(DateTime));
                        bIsEnum = oType.IsEnum;

                        if (bPrimitive || bIsEnum)
                        {
                            xpathIt = xmlNavigator.Select("./Value");
                            if (xpathIt.MoveNext())
                            {
                                // XPath Value returns the text with XML escapes already resolved,
                                // so strings written through EncodeStringValue come back unchanged
                                // once the surrounding quotes are removed.
                                string sValue = xpathIt.Current.Value;
                                if (sValue.Length >= 2 && sValue[0] == '"' && sValue[sValue.Length - 1] == '"')
                                    sValue = sValue.Substring(1, sValue.Length - 2);

                                // Each type is matched one by one. Float is read as a double and
                                // then narrowed, and DateTime uses RoundtripKind so the Kind
                                // written by the o format is restored.
                                if (oType == typeof(string))
                                    oObject = sValue;
                                else if (oType == typeof(Guid))
                                    oObject = new Guid(sValue);
                                else if (oType.IsEnum)
                                    oObject = Enum.Parse(oType, sValue);
                                else if (oType == typeof(bool))
                                    oObject = Convert.ToBoolean(sValue);
                                else if (oType == typeof(byte))
                                    oObject = Convert.ToByte(sValue);
                                else if (oType == typeof(short))
                                    oObject = Convert.ToInt16(sValue);
                                else if (oType == typeof(ushort))
                                    oObject = Convert.ToUInt16(sValue);
                                else if (oType == typeof(int))
                                    oObject = Convert.ToInt32(sValue);
                                else if (oType == typeof(uint))
                                    oObject = Convert.ToUInt32(sValue);
                                else if (oType == typeof(long))
                                    oObject = Convert.ToInt64(sValue);
                                else if (oType == typeof(ulong))
                                    oObject = Convert.ToUInt64(sValue);
                                else if (oType == typeof(char))
                                    oObject = Convert.ToChar(sValue);
                                else if (oType == typeof(sbyte))
                                    oObject = Convert.ToSByte(sValue, m_engCultureInfo);
                                else if (oType == typeof(float))
                                    oObject = (float)Convert.ToDouble(sValue, m_engCultureInfo);
                                else if (oType == typeof(double))
                                    oObject = Convert.ToDouble(sValue, m_engCultureInfo);
                                else if (oType == typeof(decimal))
                                    oObject = Convert.ToDecimal(sValue, m_engCultureInfo);
                                else if (oType == typeof(DateTime))
                                    oObject = DateTime.Parse(sValue, m_engCultureInfo, System.Globalization.DateTimeStyles.RoundtripKind);
                                else
                                {
                                    // A type that IsPrimitive marks as primitive but that is not
                                    // listed above, such as IntPtr, yields null.
                                    oObject = null;
                                }
                            }
                        }
                        else if (oType.IsArray)
                        {
                            if (oType.GetArrayRank() == 1)
                            {
                                xpathIt = xmlNavigator.Select("./Elements");
                                if (xpathIt.MoveNext())
                                {

                                    Type oElemType = oType.GetElementType();
                                    ArrayList oElemArrayList = new ArrayList();

                                    object oElement = null;

                                    // Reads only the direct ObjectPersistency children of
                                    // Elements, in document order.
                                    xpathIt = xpathIt.Current.Select("./ObjectPersistency");
                                    while (xpathIt.MoveNext())
                                    {
                                        oElement = XmlSerializer.DeSerialize(xpathIt.Current);

                                        oElemArrayList.Add(oElement);
                                    }

                                    // ToArray copies the items into an array of the declared
                                    // element type, and throws if an item cannot be stored in it.
                                    oObject = oElemArrayList.ToArray(oElemType);
                                }
                            }
                        }
                        else if (ImplementsInterface(oType, typeof(System.Collections.IList)))
                        {
                            // oObject is still null at this point, so the list is created from the
                            // stored type name and then filled with Add.
                            if (oObject == null)
                                oObject = XmlSerializer.CreateInstance(sAssemblyName, sTypeName);

                            System.Collections.IList lstObject = oObject as System.Collections.IList;
                            // Selects entries nested directly under Elements, so an entry without
                            // Elements leaves the list as created.
                            xpathIt = xmlNavigator.Select("./Elements/ObjectPersistency");

                            object oElement = null;
                            while (xpathIt.MoveNext())
                            {
                                oElement = XmlSerializer.DeSerialize(xpathIt.Current);
                                lstObject.Add(oElement);
                            }


                        }
                        else if (ImplementsInterface(oType, typeof(System.Collections.IDictionary)))
                        {
                            if (oObject == null)
                                oObject = XmlSerializer.CreateInstance(sAssemblyName, sTypeName);

                            System.Collections.IDictionary dictObject = oObject as System.Collections.IDictionary;
                            XPathNodeIterator buleIt = xmlNavigator.Select("./Elements/Pair");

                            // A pair is added only when both its Key and Val entries exist. Add
                            // throws on a duplicate key for dictionaries that reject duplicates.
                            while (buleIt.MoveNext())
                            {
                                object oKey = null;
                                object oVal = null;

                                xpathIt = buleIt.Current.Select("./Key/ObjectPersistency");
                                if (xpathIt.MoveNext())
                                {
                                    oKey = XmlSerializer.DeSerialize(xpathIt.Current);

                                    xpathIt = buleIt.Current.Select("./Val/ObjectPersistency");
                                    if (xpathIt.MoveNext())
                                    {
                                        oVal = XmlSerializer.DeSerialize(xpathIt.Current);

                                        dictObject.Add(oKey, oVal);
                                    }
                                }
                            }


                        }
                        else
                        {
                            if (oObject == null)
                                oObject = XmlSerializer.CreateInstance(sAssemblyName, sTypeName);

                            //Se deserializan las propiedades de lectura/escritura que no tengan NonSerializablePropertyAttribute.
                            //Si el tipo tiene ExplicitPropertySerialization, sólo las que además tengan SerializablePropertyAttribute.

                            bool bExplicitPropertySerialization = Attribute.IsDefined(oType, typeof(ExplicitPropertySerializationAttribute));

                            // Each eligible property is looked up by name among the direct
                            // children. A property absent from the XML keeps the value the
                            // constructor gave it.
                            foreach (PropertyInfo pi in oType.GetProperties())
                            {
                                bool bSerializable = pi.CanRead && pi.CanWrite && !Attribute.IsDefined(pi, typeof(NonSerializablePropertyAttribute));
                                if (bExplicitPropertySerialization)
                                {
                                    if (bSerializable)
                                    {
                                        bSerializable = Attribute.IsDefined(pi, typeof(SerializablePropertyAttribute));
                                    }
                                }
                                if (bSerializable)
                                {
                                    string sXPath = "./ObjectPersistency[@Name=\"" + pi.Name + "\"]";
                                    xpathIt = xmlNavigator.Select(sXPath);
                                    if (xpathIt.MoveNext())
                                    {
                                        object oPropObject = DeSerialize(xpathIt.Current);
                                        pi.SetValue(oObject, oPropObject, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return oObject;
        }

        /// <summary>
        /// joder, ahora iba a confiar en Type.GetType(string) pero debe ser que esta función sólo encuentra assemblies 
        /// en el directorio de ejecución y éste no está en el current dir. Mejor uso mi función iterativa en cada assembly
        /// de AppDomain.CurrentDomain.GetAssemblies() que sea compatible por assembly y por typename.
        /// </summary>
        /// <param name="assemblyName">AssemblyFullName (nombre y versión: Type.Assembly.FullName)</param>
        /// <param name="typeName">TypeFullName (namespace+clasename: Type.FullName)</param>
        /// <returns></returns>
        public static Type GetType(string assemblyName, string typeName)
        {
            // Tries the assembly found by GetAssembly first, then falls back to Type.GetType with
            // the bare type name.
            Type t = null;

            if (t == null)
            {
                Assembly a = GetAssembly(assemblyName, typeName);
                t = a.GetType(typeName);
            }

            if (t == null)
            {
                t = Type.GetType(typeName);
            }

            return t;
        }

        public static object CreateInstance(Type type)
        {
            return CreateInstance(type, null);
        }

        public static object CreateInstance(Type type, object[] pArgs)
        {
            object o = null;

            // Returns null when no loaded assembly matches. An array type comes back as a
            // zero-length array of its element type.
            Assembly a = GetAssembly(type.Assembly.FullName, type.FullName);
            if (a != null)
            {
                if (type.IsArray)
                {

                    Type oElemType = type.GetElementType();
                    o = Array.CreateInstance(oElemType, 0);
                }
                else
                {
                    o = a.CreateInstance(type.FullName, false, BindingFlags.CreateInstance, null, pArgs, null, null);
                }
            }

            return o;
        }

        public static object CreateInstance(string assemblyName, string typeName)
        {
            object o = null;

            Assembly a = GetAssembly(assemblyName, typeName);
            if (a != null)
            {
                // Array type names are handled by removing every [] and creating a zero-length
                // array, so Foo.Bar[] gives an empty Foo.Bar array.
                if (typeName.IndexOf("[]") != -1)
                {
                    string sRepTypeName = typeName.Replace("[]", "");

                    Type oElemType = a.GetType(sRepTypeName);
                    o = Array.CreateInstance(oElemType, 0);
                }
                else
                {
                    o = a.CreateInstance(typeName);

                }
            }

            // Assembly.CreateInstance returns null when the assembly does not define the type, so
            // this falls back to resolving the type and creating it with Activator.
            if (o == null)
            {
                Type t = GetType(assemblyName, typeName);
                o = Activator.CreateInstance(t);
            }

            return o;
        }

        public static bool ImplementsInterface(Type oType, Type oInterfaceType)
        {
            // GetInterfaces also returns interfaces inherited from base types and from other
            // interfaces, so indirect implementation counts too.
            foreach (Type oImplementedInterfaceType in oType.GetInterfaces())
            {
                if (oImplementedInterfaceType.Equals(oInterfaceType))
                {
                    return true;
                }
            }

            return false;
        }

        private static Assembly GetAssembly(string assemblyName, string typeName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            //Este primer vector buscar una coincidencia de AssemblyName, al ser una comparación de texto, es rápido.
            //El segundo vector busca si el assembly tiene el tipo, esta operación es lenta. Por eso compongo un 
            //vector optimista donde compruebo en primer lugar el assemblyName. En caso de fallar barro por assemblies
            //aleatoriamente.

            foreach (Assembly a in assemblies)
            {
                // The first pass needs an exact full-name match, which includes the version,
                // culture and public key token text.
                if (a.FullName == assemblyName)
                {
                    return a;
                }
            }

            //aquí he reusado un objeto type para almacenar el type del assembly sólo coincidente por typename (lazy mode).
            foreach (Assembly a in assemblies)
            {
                // Searches only assemblies already loaded into the AppDomain and loads nothing
                // new. The first assembly that defines the type is returned.
                Type t = a.GetType(typeName);
                if (t != null)
                {
                    return a;
                }
            }

            return null;
        }

        public static string EncodeStringValue(string value)
        {
            StringBuilder oBuilder = new StringBuilder();
            StringWriter oWriter = new StringWriter(oBuilder);
            XmlTextWriter oXmlWriter = new XmlTextWriter(oWriter);

            // WriteValue escapes characters that cannot appear in element text, so a<b&c becomes
            // a&lt;b&amp;c.
            oXmlWriter.WriteValue(value);

            return oBuilder.ToString();
        }

        public static string DecodeStringValue(string value)
        {
            string sDecodedValue = "";
            // Wrapping the text in an element lets the reader turn entities such as &lt; back into
            // <. Text that fails to parse yields an empty string.
            StringReader oReader = new StringReader("<a>" + value + "</a>");
            XmlTextReader oXmlReader = new XmlTextReader(oReader);

            try
            {
                oXmlReader.Read();
                sDecodedValue = oXmlReader.ReadElementContentAsString();
            }
            catch
            {
            }

            return sDecodedValue;
        }


    }
}
