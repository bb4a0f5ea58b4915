/*
 * Converts objects to and from a text XML format in which every value is an ObjectPersistency
 * element with Name, TypeName and, for types outside the core library, Assembly attributes.
 * Serialize builds the text recursively. Primitives, strings, enums, Guid, decimal and DateTime
 * become a quoted Value child. One-dimensional arrays and IList values become Elements children,
 * and IDictionary values become Pair/Key/Val children. Other objects become one child per
 * qualifying public property. DeSerialize finds an element by Name with XPath and resolves its
 * type among assemblies already loaded, through GetType and GetAssembly. It then rebuilds the same
 * shapes.
 */
using System;
using System.Collections;
using System.IO; 
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Windows.Forms;

namespace System.Xml
{
    /// <summary>
    ///  XmlSerializer Class: Proporciona métodos básicos de serialización.
    /// </summary>
    internal sealed class XmlSerializer
    {
        /// <summary>
        /// Fixed culture so that number and date text does not depend on the thread culture;
        /// DeSerialize uses it only for float, double, decimal and DateTime.
        /// </summary>
        private static System.Globalization.CultureInfo m_engCultureInfo = new System.Globalization.CultureInfo("en-us");

        #region Serialización

        /// <summary>
        /// Serialize(5,"X") yields an element with Name "X" and TypeName "System.Int32", a Value
        /// child holding "5" in quotes, and the closing tag on its own line. A null object yields
        /// TypeName "null" and no children.
        /// </summary>
        public static string Serialize(object oObject,string sObjectName)
        {
            string sValue = string.Empty;
            if(oObject == null)
            {
                sValue = "<ObjectPersistency Name=\"" + sObjectName + "\" TypeName=\"null\">";
            }
            else
            {
                Type type = oObject.GetType();
                string sTypeName = type.FullName;
                string sTypeAssemblyFullName = type.Assembly.FullName;
                // Types from the same assembly as int get no Assembly attribute; DeSerialize falls
                // back to that assembly name when the attribute is absent.
                if(sTypeAssemblyFullName == typeof(int).Assembly.FullName)
                    sTypeAssemblyFullName = null;
                if(sTypeAssemblyFullName == null)
                    sValue = "<ObjectPersistency Name=\"" + sObjectName
                     + "\" TypeName=\"" + sTypeName + "\">";
                else
                    sValue = "<ObjectPersistency Name=\"" + sObjectName
                        + "\" TypeName=\"" + sTypeName + "\" Assembly=\""
                        + sTypeAssemblyFullName + "\">";
                if(type.IsPrimitive || (type == typeof(Guid)) || (type == typeof(decimal)) || (type == typeof(DateTime)))
                {
                    sValue += System.Environment.NewLine + "<Value>\"";
                    // DateTime uses the round-trip "o" format, which DeSerialize reads back with
                    // DateTimeStyles.RoundtripKind so the Kind survives.
                    sValue += (oObject is DateTime) ? ((DateTime)oObject).ToString("o", m_engCultureInfo) : Convert.ToString(oObject, m_engCultureInfo);
                    sValue += "\"</Value>";
                }
                else if(type == typeof(string))
                {
                    sValue += System.Environment.NewLine + "<Value>\"";
                    // The string is XML-escaped by EncodeStringValue; the surrounding quotes are
                    // stripped again when read.
                    sValue += EncodeStringValue(oObject.ToString());
                    sValue += "\"</Value>";
                }
                else if(type.IsEnum)
                {
                    sValue += System.Environment.NewLine + "<Value>\"";
                    sValue += oObject.ToString();
                    sValue += "\"</Value>";
                }
                else if(type.IsArray)
                {
                    // Arrays of rank above one get an element with no children, and DeSerialize
                    // returns null for them.
                    if(type.GetArrayRank()==1)
                    {
                        sValue += System.Environment.NewLine + "<Elements>";
                        // Every element is named after the parent plus "[]", for example
                        // "Points[]"; reading relies on document order, not on these names.
                        foreach(object oElement in (Array)oObject)
                        {
                            // Recursive call
                            string sElement= Serialize(oElement,sObjectName+"[]");
                            sValue += System.Environment.NewLine + sElement;
                        }
                        sValue += System.Environment.NewLine + "</Elements>";
                    }
                }
                else if(ImplementsInterface(type,typeof(IList)))
                {
                    sValue += System.Environment.NewLine + "<Elements>";
                    foreach(object oElement in (System.Collections.IList)oObject)
                    {
                        string sElement = Serialize(oElement,sObjectName+"[]");
                        sValue += System.Environment.NewLine + sElement;
                    }
                    sValue += System.Environment.NewLine + "</Elements>";
                }
                else if(ImplementsInterface(type,typeof(IDictionary)))
                {
                    sValue += System.Environment.NewLine + "<Elements>";
                    // Key and value are each serialized as a full ObjectPersistency element, so
                    // both carry their own type.
                    foreach(DictionaryEntry deElement in (System.Collections.IDictionary)oObject)
                    {
                        string sKey = Serialize(deElement.Key,sObjectName+"[]");
                        string sValueElement = Serialize(deElement.Value,sObjectName+"[]");
                        sValue += System.Environment.NewLine + "<Pair>";
                        sValue += "<Key>" + sKey + "</Key>" + System.Environment.NewLine;
                        sValue += "<Val>" + sValueElement + "</Val>" + System.Environment.NewLine;
                        sValue += "</Pair>";
                    }
                    sValue += System.Environment.NewLine + "</Elements>";
                }
                else
                {
                    // A property is written when it is public, readable and writable and not
                    // marked NonSerializablePropertyAttribute. If the type carries
                    // ExplicitPropertySerializationAttribute, the property must also be marked
                    // SerializablePropertyAttribute.
                    bool bExplicitPropSerialization = Attribute.IsDefined(type,typeof(ExplicitPropertySerializationAttribute));
                    PropertyInfo[] propertyInfoArray = type.GetProperties();
                    foreach(PropertyInfo piProperty in propertyInfoArray)
                    {
                        bool bSerializeProperty = piProperty.CanRead && piProperty.CanWrite && !Attribute.IsDefined(piProperty,typeof(NonSerializablePropertyAttribute));
                        if(bExplicitPropSerialization && bSerializeProperty)
                        {
                            bSerializeProperty = Attribute.IsDefined(piProperty,typeof(SerializablePropertyAttribute));
                        }
                        // Indexed properties are skipped because GetValue needs index arguments.
                        if(bSerializeProperty && piProperty.GetIndexParameters().Length == 0)
                        {
                            object oValue = piProperty.GetValue(oObject,null);
                            // Recursive call
                            string sProperty = Serialize(oValue,piProperty.Name);
                            sValue += System.Environment.NewLine + sProperty;
                        }
                    }
                }
            }
            sValue += System.Environment.NewLine + "</ObjectPersistency>";
            return sValue;
        }

        #endregion

        #region Deserialización por código

        /// <summary>
        /// Parses the whole text and searches for the named element anywhere in the document.
        /// </summary>
        public static object DeSerialize(string xmlText, string sObjectName)
        { 
            object oObjectDeserialized = null;
            System.IO.StringReader oStringReader = new System.IO.StringReader(xmlText);
            System.Xml.XPath.XPathDocument oXpathDocument = new System.Xml.XPath.XPathDocument(oStringReader);
            System.Xml.XPath.XPathNavigator oXpathNavigator = oXpathDocument.CreateNavigator();
            oObjectDeserialized = DeSerialize(oXpathNavigator,sObjectName);
            oStringReader.Close();
            return oObjectDeserialized;
        }

        public static object DeSerialize(XPathNavigator xpathNavigator,string sObjectName)
        {
            return DeSerialize(xpathNavigator,sObjectName,true);
        }

        /// <summary>
        /// With bRecursiveSearch the search covers all descendants ("//"), otherwise only direct
        /// children of the current node. Only the first match is read, and null is returned when
        /// none matches.
        /// </summary>
        public static object DeSerialize(XPathNavigator xpathNavigator,string sObjectName, bool bRecursiveSearch)
        {
            object oObjectDeserialized = null;
            string sSearch = "";
            if(bRecursiveSearch)
                 sSearch = "//ObjectPersistency[@Name=\"" + sObjectName + "\"]";
            else
                sSearch = "./ObjectPersistency[@Name=\"" + sObjectName + "\"]";
            System.Xml.XPath.XPathNodeIterator xpathNodeIterator = xpathNavigator.Select(sSearch);

            if(xpathNodeIterator.MoveNext())
            {
                oObjectDeserialized = DeSerialize(xpathNodeIterator.Current);
            }
            return oObjectDeserialized;
        }

        public static object DeSerialize(XPathNavigator xmlNavigator)
        {
            // When the navigator is not on an ObjectPersistency element, the boxed value false is
            // returned.
            if(xmlNavigator.Name != "ObjectPersistency") return false;
            object oObjectDeserialized = null;
            string sName = string.Empty;
            string sAssemblyName = typeof(int).Assembly.FullName;
            System.Xml.XPath.XPathNodeIterator oChildNavigator = null;
            // MoveToAttribute moves the navigator onto the attribute, so each successful lookup is
            // followed by MoveToParent to return to the element before the next lookup.
            if(xmlNavigator.MoveToAttribute("Name",""))
            {
                sName = xmlNavigator.Value;
                xmlNavigator.MoveToParent();
                if(xmlNavigator.MoveToAttribute("Assembly",""))
                {
                    sAssemblyName = xmlNavigator.Value;
                    xmlNavigator.MoveToParent();
                }
                if(xmlNavigator.MoveToAttribute("TypeName",""))
                {
                    string sTypeName = xmlNavigator.Value;
                    xmlNavigator.MoveToParent();
                    // TypeName "null" leaves the result null, matching how Serialize writes a null
                    // object.
                    if(sTypeName != "null")
                    {
                        Type oNewType = GetType(sAssemblyName,sTypeName);
                        if(oObjectDeserialized != null)
                        {
                            Type oLoadedType = oObjectDeserialized.GetType();
                            if(oLoadedType != oNewType)
                                throw new SerializationException("El tipo del objeto proporcionado no coincide con el especificado en el XML");
                        }
                        bool bIsString = oNewType == typeof(string);
                        bool bIsGuid = oNewType == typeof(Guid);
                        if(oNewType.IsPrimitive || bIsString || bIsGuid || oNewType.IsEnum || oNewType == typeof(decimal) || oNewType == typeof(DateTime))
                        {
                            oChildNavigator = xmlNavigator.Select("./Value");
                            if(oChildNavigator.MoveNext())
                            {
                                string sValue = oChildNavigator.Current.Value;
                                // Strips the quotes that Serialize puts around every Value, so the
                                // text "5" in quotes becomes 5.
                                if(sValue.Length >= 2 && sValue[0] == '"' && sValue[sValue.Length - 1] == '"')
                                    sValue = sValue.Substring(1, sValue.Length - 2);
                                // Integer types, bool and char are converted with the current
                                // culture, while float, double, decimal and DateTime use the fixed
                                // en-us culture. A primitive not listed yields null.
                                if(bIsString) oObjectDeserialized = sValue;
                                else if(bIsGuid) oObjectDeserialized = new Guid(sValue);
                                else if(oNewType.IsEnum) oObjectDeserialized = Enum.Parse(oNewType,sValue);
                                else if(oNewType == typeof(bool)) oObjectDeserialized = Convert.ToBoolean(sValue);
                                else if(oNewType == typeof(byte)) oObjectDeserialized = Convert.ToByte(sValue);
                                else if(oNewType == typeof(short)) oObjectDeserialized = Convert.ToInt16(sValue);
                                else if(oNewType == typeof(ushort)) oObjectDeserialized = Convert.ToUInt16(sValue);
                                else if(oNewType == typeof(int)) oObjectDeserialized = Convert.ToInt32(sValue);
                                else if(oNewType == typeof(uint)) oObjectDeserialized = Convert.ToUInt32(sValue);
                                else if(oNewType == typeof(long)) oObjectDeserialized = Convert.ToInt64(sValue);
                                else if(oNewType == typeof(ulong)) oObjectDeserialized = Convert.ToUInt64(sValue);
                                else if(oNewType == typeof(float)) oObjectDeserialized = (float)Convert.ToDouble(sValue,m_engCultureInfo);
                                else if(oNewType == typeof(double)) oObjectDeserialized = Convert.ToDouble(sValue, m_engCultureInfo);
                                else if(oNewType == typeof(char)) oObjectDeserialized = Convert.ToChar(sValue);
                                else if(oNewType == typeof(sbyte)) oObjectDeserialized = Convert.ToSByte(sValue);
                                else if(oNewType == typeof(decimal)) oObjectDeserialized = Convert.ToDecimal(sValue, m_engCultureInfo);
                                else if(oNewType == typeof(DateTime)) oObjectDeserialized = DateTime.Parse(sValue, m_engCultureInfo, System.Globalization.DateTimeStyles.RoundtripKind);
                                else oObjectDeserialized = null;
                            }
                        }
                        else if(oNewType.IsArray)
                        {
                            if(oNewType.GetArrayRank() == 1)
                            {
                                oChildNavigator = xmlNavigator.Select("./Elements");
                                if(oChildNavigator.MoveNext())
                                {
                                    Type oElementType = oNewType.GetElementType();
                                    // Elements are collected untyped and then copied by ToArray
                                    // into an array of the element type, so three Int32 elements
                                    // become an int[3].
                                    ArrayList oElements = new ArrayList(51);
                                    object oElement = null;
                                    oChildNavigator = oChildNavigator.Current.Select("./ObjectPersistency");
                                    while(oChildNavigator.MoveNext())
                                    {                            
                                        oElement = DeSerialize(oChildNavigator.Current);
                                        oElements.Add(oElement);
                                    }
                                    oObjectDeserialized = oElements.ToArray(oElementType);
                                }
                            }
                        }
                        else if(ImplementsInterface(oNewType,typeof(IList)))
                        {
                            // The list is created from the type and assembly names, and children
                            // are appended in document order.
                            if(oObjectDeserialized == null)
                                oObjectDeserialized = CreateInstance(sAssemblyName,sTypeName);
                            System.Collections.IList oList = oObjectDeserialized as System.Collections.IList;
                            oChildNavigator = xmlNavigator.Select("./Elements/ObjectPersistency");
                            object oElement = null;
                            while(oChildNavigator.MoveNext())
                            {
                                oElement = DeSerialize(oChildNavigator.Current);
                                oList.Add(oElement);
                            }
                        }
                        else if(ImplementsInterface(oNewType,typeof(IDictionary)))
                        {
                            if(oObjectDeserialized == null)
                                oObjectDeserialized = CreateInstance(sAssemblyName,sTypeName);
                            System.Collections.IDictionary oDictionary = oObjectDeserialized as System.Collections.IDictionary;
                            // A Pair without both a Key and a Val child is skipped.
                            // IDictionary.Add throws ArgumentException when a key is already
                            // present.
                            System.Xml.XPath.XPathNodeIterator oPairNavigator = xmlNavigator.Select("./Elements/Pair");
                            while(oPairNavigator.MoveNext())
                            {
                                object oKey = null;
                                object oValue = null;
                                oChildNavigator = oPairNavigator.Current.Select("./Key/ObjectPersistency");
                                if(oChildNavigator.MoveNext())
                                {
                                    oKey = DeSerialize(oChildNavigator.Current);
                                    oChildNavigator = oPairNavigator.Current.Select("./Val/ObjectPersistency");
                                    if(oChildNavigator.MoveNext())
                                    {                            
                                        oValue = DeSerialize(oChildNavigator.Current);
                                        oDictionary.Add(oKey,oValue);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The same property filter as Serialize is applied. A property without
                            // a matching child element keeps the value the constructor gave it.
                            if(oObjectDeserialized == null)
                                oObjectDeserialized = CreateInstance(sAssemblyName,sTypeName);
                            bool bExplicitPropSerialization = Attribute.IsDefined(oNewType,typeof(ExplicitPropertySerializationAttribute));
                            PropertyInfo[] propertyInfoArray = oNewType.GetProperties();
                            foreach(PropertyInfo piProperty in propertyInfoArray)
                            {
                                bool bSerializeProperty = piProperty.CanRead && piProperty.CanWrite && !Attribute.IsDefined(piProperty, typeof(NonSerializablePropertyAttribute));
                                if(bExplicitPropSerialization && bSerializeProperty)
                                {
                                    bSerializeProperty = Attribute.IsDefined(piProperty,typeof(SerializablePropertyAttribute));
                                }
                                if(bSerializeProperty)
                                {
                                    oChildNavigator = xmlNavigator.Select("./ObjectPersistency[@Name=\"" + piProperty.Name + "\"]");
                                    if(oChildNavigator.MoveNext())
                                    {                              
                                        object oChildObject = DeSerialize(oChildNavigator.Current);
                                        piProperty.SetValue(oObjectDeserialized,oChildObject,null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return oObjectDeserialized;
        }
         
        /// <summary>
        /// Looks first in the assembly found by GetAssembly, then falls back to Type.GetType, which
        /// resolves only assembly-qualified names or types in the calling or core assembly.
        /// </summary>
        public static Type GetType(string assemblyName,string typeName)
        {
            Type oNewType = null;
            if(oNewType == null)
            {
                Assembly oAssembly = GetAssembly(assemblyName,typeName);
                if(oAssembly != null)
                    oNewType = oAssembly.GetType(typeName);
            }
            if(oNewType == null)
                oNewType = Type.GetType(typeName);
            return oNewType;
        }

        public static object CreateInstance(Type type)
        {
            return CreateInstance(type,null);
        }

        /// <summary>
        /// Array types produce a zero-length array of the element type; other types are created by
        /// the assembly, with pArgs passed on to the constructor.
        /// </summary>
        public static object CreateInstance(Type type,object[] pArgs)
        {

            object oInstance = null;
            Assembly oAssembly = GetAssembly(type.Assembly.FullName,type.FullName);
            if(oAssembly != null)
            {
                if(type.IsArray)
                {
                    Type oElementType = type.GetElementType();
                    oInstance = Array.CreateInstance(oElementType,0);
                }
                else
                    oInstance = oAssembly.CreateInstance(type.FullName, false,BindingFlags.CreateInstance, null, pArgs,null,null);
            }
            return oInstance;
        }

        /// <summary>
        /// A type name containing "[]" gives a zero-length array of the element type found by
        /// removing "[]". Otherwise the default constructor runs. When the assembly is not found or
        /// cannot create the type, Activator.CreateInstance is used on the resolved type.
        /// </summary>
        public static object CreateInstance(string assemblyName, string typeName)
        {
            object oThisInstance = null;
            Assembly oAssembly = GetAssembly(assemblyName,typeName);
            if(oAssembly != null)
            {
                if(typeName.IndexOf("[]") != -1)
                {
                    string sElementTypeName = typeName.Replace("[]","");
                    Type oElementType = oAssembly.GetType(sElementTypeName);
                    oThisInstance = Array.CreateInstance(oElementType,0);
                }
                else
                    oThisInstance = oAssembly.CreateInstance(typeName);
            }
            if(oThisInstance == null)
            {
                Type oType = GetType(assemblyName,typeName);
                oThisInstance = Activator.CreateInstance(oType);
            }
            return oThisInstance;
        }

        /// <summary>
        /// Compares the type's full interface list, inherited interfaces included, against one
        /// exact interface type.
        /// </summary>
        public static bool ImplementsInterface(Type oType, Type oInterfaceType)
        {
            Type[] interfaceTypes = oType.GetInterfaces();
            foreach(Type itype in interfaceTypes)
            {
                if (itype.Equals(oInterfaceType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only assemblies already loaded in the current AppDomain are searched. An exact full-name
        /// match wins first; otherwise the first assembly defining typeName is returned, or null
        /// when none does.
        /// </summary>
        private static Assembly GetAssembly(string assemblyName,string typeName)
        {
            // Search in all the assemblies on current domain for the type specified

            Assembly[] oAssembliesOnDomain = AppDomain.CurrentDomain.GetAssemblies();
            foreach(Assembly oAssembly in oAssembliesOnDomain)
            {
                if(oAssembly.FullName == assemblyName)
                    return oAssembly;
            }

            // Not found, search type in other assemblies
            foreach(Assembly oAssemblyIteration in oAssembliesOnDomain)
            {
                Type oType = oAssemblyIteration.GetType(typeName);
                if(oType != null)
                    return oAssemblyIteration;
            }
            return null;
        }
		#endregion

        /// <summary>
        /// XmlTextWriter.WriteValue escapes XML special characters in the text, and the escaped
        /// text is read back from the StringBuilder.
        /// </summary>
        public static string EncodeStringValue(string value)
        {
            System.Text.StringBuilder sbBuilder = new System.Text.StringBuilder();
            System.IO.StringWriter sWriter = new System.IO.StringWriter(sbBuilder);
            System.Xml.XmlTextWriter xmlWriter = new XmlTextWriter(sWriter);
            xmlWriter.WriteValue(value);
            return sbBuilder.ToString();
        }

        public static string DecodeStringValue(string value)
        {
            string sValue = "";
            // Wraps the value in a dummy element so the reader can parse it and return its
            // unescaped text content.
            System.IO.StringReader sReader = new System.IO.StringReader("<a>" + value + "</a>");
            System.Xml.XmlTextReader xmlReader = new XmlTextReader(sReader);
            try
            {
                xmlReader.Read();
                sValue = xmlReader.ReadElementContentAsString();
            }
            catch
            {

            }
            return sValue;
        }
    }
}
