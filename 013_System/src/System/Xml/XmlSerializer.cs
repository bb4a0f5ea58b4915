using System;
using System.IO;
using System.Xml;

namespace System.Xml
{
    /// <summary>
    /// Serializa objetos a fichero XML. Los objetos admitidos para serializar a XML son:
    /// Objetos de la propia aplicaci¾n con las siguientes limitaciones y atributos:
    /// - El objeto o sus descendientes tienen que tener las propiedades escritura y lectura.
    /// - Las clases no deben tener parßmetros en el constructor.
    /// - No se pueden serializar matrices salvo que sean de una propiedad de un objeto.
    /// - Los tipos bases son: 
    /// 	- Enumeradores.
    ///		- cadenas de caracters.
    ///		- Boleanos
    /// 	- Numķricos enteros 8, 16, 32 y 64 bits con y sin signo.
    /// 	- Numķricos con signo 
    /// - El XML generado sigue las premisas de la normativa XML.
    /// </summary>
    internal sealed class XmlSerializer
    {
        /// <summary>
        /// Grapa un objeto mediante persistensia guardįndolo en cadena.
        /// </summary>
        /// <param name="oObject"> Objeto a grapar</param>
        /// <param name="sObjectName"> Prŗmetro complementario de tipo. Tāpicamente se pasa el nombre del objeto pero puede ser el del campo
        /// en el caso de que el objeto pertenesca a otro.
        /// </param>
        public static string Serialize(object oObject, string sObjectName)
        {
            string sXml = string.Empty;
            if (oObject == null)
            {
                // A null value is written with FieldType="null" and no children. DeSerialize
                // returns null for it.
                sXml = "<ObjectPersistency TypeName=\"" + sObjectName + "\" FieldType=\"null\">";
            }
            else
            {
                Type oType = oObject.GetType();
                string sTypeName = oType.FullName;                
                string sAssembly = oType.Assembly.FullName;
                // Types from the core library omit the Assembly attribute. DeSerialize falls back
                // to that same assembly when the attribute is absent.
                if (sAssembly == typeof(int).Assembly.FullName)
                {
                    sAssembly = null;  //Ęste es el caso teórico de todos los tipos primitivos, evitamos poner el largo de nombre del assembly
                }
                if (sAssembly == null)
                    sXml = "<ObjectPersistency TypeName=\"" + sObjectName + "\" FieldType=\"" + sTypeName + "\">";
                else
                    sXml = "<ObjectPersistency TypeName=\"" + sObjectName + "\" FieldType=\"" + sTypeName + "\" Assembly=\"" + sAssembly + "\">";

                // Scalars are written inside literal quotes, which DeSerialize strips.
                if (oType.IsPrimitive || oType == typeof(string) || oType == typeof(decimal) || oType == typeof(DateTime))  
                {
                    sXml += Environment.NewLine + "<Value>\"";
                    // DateTime uses the round-trip "o" format so its ticks and kind survive.
                    // Numbers use ToString with the current culture, and Convert reads them back
                    // with the current culture, so both sides must run under the same culture.
                    sXml += System.Security.SecurityElement.Escape(oObject is DateTime ? ((DateTime)oObject).ToString("o") : oObject.ToString());
                    sXml += "\"</Value>";
                }
                else if (oType.IsEnum)
                {
                    // Enums are written by name, or as comma-separated names for flag
                    // combinations, which is the form Enum.Parse accepts.
                    sXml += Environment.NewLine + "<Value>\"";
                    sXml += oObject.ToString();
                    sXml += "\"</Value>";
                }
                else if (oType.IsArray)
                {
                    // Only one-dimensional arrays get children. Other ranks produce an empty
                    // element that DeSerialize turns into null.
                    if (oType.GetArrayRank() == 1)
                    {//Soporte de matrices 1D no anidadas
                        Type oElementType = oType.GetElementType();
                        sXml += Environment.NewLine + "<Elements>";
                        foreach (object o in (System.Array)oObject)
                        {
                            // Each element is tagged objectName + "[]". On reading, elements are
                            // taken in document order and this name is not checked.
                            string s1 = Serialize(o, sObjectName + "[]");
                            sXml += Environment.NewLine + s1;
                        }
                        sXml += Environment.NewLine + "</Elements>";
                    }
                }
                else
                {
                    System.Reflection.PropertyInfo[] oProperties = oType.GetProperties();
                    foreach (System.Reflection.PropertyInfo oPropertyInfo in oProperties)
                    {
                        // Only public read-write, non-indexed properties are written; fields are
                        // skipped. Each value recurses, so the object graph must not contain
                        // cycles.
                        if (oPropertyInfo.CanRead && oPropertyInfo.CanWrite && oPropertyInfo.GetIndexParameters().Length == 0)
                        {
                            object pObject = oPropertyInfo.GetValue(oObject, null);
                            string s1 = Serialize(pObject, oPropertyInfo.Name);
                            sXml += Environment.NewLine + s1;
                        }
                    }
                }
            }
            // Closes the element in every branch, including the null case.
            sXml += Environment.NewLine + "</ObjectPersistency>";
            return sXml;
        }

        /// <summary>
        /// DesGrapa un objeto mediante persistensia leyendo de la cadena generada por Serialize.
        /// </summary>
        /// <param name="xmlText"> Tipo definido en Serialize</param>
        /// <param name="sObjectName"> Prŗmetro complementario de tipo. Tāpicamente se pasa el nombre del objeto pero puede ser el del campo
        /// en el caso de que el objeto pertenesca a otro.
        /// </param>
        public static object DeSerialize(string xmlText, string sObjectName)
        {
            object oObject = null;

            StringReader xmlReader = new StringReader(xmlText);

            System.Xml.XmlReaderSettings oReaderSettings = new System.Xml.XmlReaderSettings();
            // DTDs are prohibited and no resolver is set, so no external entities or documents are
            // fetched while parsing.
            oReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            oReaderSettings.XmlResolver = null;
            System.Xml.XmlReader oSafeReader = System.Xml.XmlReader.Create(xmlReader, oReaderSettings);
             
            System.Xml.XPath.XPathDocument xPathDocument = new System.Xml.XPath.XPathDocument(oSafeReader);
            System.Xml.XPath.XPathNavigator xmlNavigator = xPathDocument.CreateNavigator();            
            // sObjectName is placed inside XPath double quotes, so it must not contain '"'.
            // Returns null when no root element carries that TypeName.
            System.Xml.XPath.XPathNodeIterator xmlIterator = xmlNavigator.Select("ObjectPersistency[@TypeName=\"" + sObjectName + "\"]");
            if (xmlIterator.MoveNext())
            {
                oObject = DeSerialize(xmlIterator.Current);
            }
            oSafeReader.Close();
            xmlReader.Close();			
            return oObject;
        }

        /// <summary>
        /// DesGrapa un objeto mediante persistensia leyendo de la cadena generada por Serialize.
        /// </summary>
        /// <param name="xmlNavigator"> Navigator</param>
        static private object DeSerialize(System.Xml.XPath.XPathNavigator xmlNavigator)
        {
            object oObject = null;
            string sTypeName = string.Empty;
            string sAssemblyName = typeof(int).Assembly.FullName;
            System.Xml.XPath.XPathNodeIterator xmlIterator = null;
            // An element without TypeName or FieldType yields null.
            if (xmlNavigator.MoveToAttribute("TypeName", ""))
            {
                sTypeName = xmlNavigator.Value;
                xmlNavigator.MoveToParent();
                if (xmlNavigator.MoveToAttribute("Assembly", ""))
                {
                    sAssemblyName = xmlNavigator.Value;
                    xmlNavigator.MoveToParent();
                }

                if (xmlNavigator.MoveToAttribute("FieldType", ""))
                {
                    string sFieldType = xmlNavigator.Value;
                    xmlNavigator.MoveToParent();
                    if (sFieldType != "null")
                    {
                        Type oFieldType = GetType(sAssemblyName, sFieldType);
                        bool bIsString = oFieldType == typeof(string);
                        if (oFieldType.IsPrimitive || bIsString || oFieldType.IsEnum || oFieldType == typeof(decimal) || oFieldType == typeof(DateTime))
                        {
                            xmlIterator = xmlNavigator.Select("Value");
                            if (xmlIterator.MoveNext())
                            {
                                string sValue = xmlIterator.Current.Value;
                                // Removes the quotes Serialize added. The entities added by
                                // SecurityElement.Escape have already been decoded by the XML
                                // reader.
                                if (sValue.Length >= 2 && sValue[0] == '\"' && sValue[sValue.Length - 1] == '\"')
                                    sValue = sValue.Substring(1, sValue.Length - 2);
                                //Creamos una cadena vacķa que representa la instancia de un tipo por defecto, i.e. la cadena vacķa
                                if (bIsString)
                                    oObject = string.Empty;
                                else
                                {//Todos los tipos primitivos tienen constructor por defecto
                                    // This default instance is always replaced by the parsed value
                                    // below.
                                    oObject = CreateInstance(sAssemblyName, sFieldType);
                                }
                                
                                //Ahora seteamos el valor. El resto de los tipos primitivos serßn tratados por validaciones del setter
                                if (bIsString)
                                {
                                    oObject = sValue;
                                }
                                else if (oFieldType.IsEnum)
                                {
                                    oObject = Enum.Parse(oFieldType, sValue);
                                }
                                else if (oFieldType == typeof(bool))
                                {
                                    // Convert parsing follows the current culture, for example for
                                    // the decimal separator in "1.5" versus "1,5".
                                    oObject = Convert.ToBoolean(sValue);
                                }
                                else if (oFieldType == typeof(byte))
                                {
                                    oObject = Convert.ToByte(sValue);
                                }
                                else if (oFieldType == typeof(sbyte))
                                {
                                    oObject = Convert.ToSByte(sValue);
                                }
                                else if (oFieldType == typeof(char))
                                {
                                    oObject = Convert.ToChar(sValue);
                                }
                                else if (oFieldType == typeof(short))
                                {
                                    oObject = Convert.ToInt16(sValue);
                                }
                                else if (oFieldType == typeof(ushort))
                                {
                                    oObject = Convert.ToUInt16(sValue);
                                }
                                else if (oFieldType == typeof(int))
                                {
                                    oObject = Convert.ToInt32(sValue);
                                }
                                else if (oFieldType == typeof(uint))
                                {
                                    oObject = Convert.ToUInt32(sValue);
                                }
                                else if (oFieldType == typeof(long))
                                {
                                    oObject = Convert.ToInt64(sValue);
                                }
                                else if (oFieldType == typeof(ulong))
                                {
                                    oObject = Convert.ToUInt64(sValue);
                                }							
                                else if (oFieldType == typeof(float))
                                {
                                    oObject = Convert.ToSingle(sValue);
                                }							
                                else if (oFieldType == typeof(double))
                                {
                                    oObject = Convert.ToDouble(sValue);
                                }	
                                else if (oFieldType == typeof(decimal))
                                {
                                    oObject = Convert.ToDecimal(sValue);
                                }
                                else if (oFieldType == typeof(DateTime))
                                {
                                    // RoundtripKind restores the Utc, Local or Unspecified kind
                                    // written by the "o" format.
                                    oObject = DateTime.Parse(sValue, null, System.Globalization.DateTimeStyles.RoundtripKind);
                                }
                                else
                                {
                                    oObject = null;
                                }
                            }
                        }
                        else if (oFieldType.IsArray)
                        {
                            if (oFieldType.GetArrayRank() == 1)
                            {//Soporte de matrices 1D no anidadas
                                xmlIterator = xmlNavigator.Select("Elements");
                                if (xmlIterator.MoveNext())
                                {
                                    Type oElementType = oFieldType.GetElementType();
                                    // 51 is only the starting capacity. The list grows as needed.
                                    System.Collections.ArrayList oArrayList = new System.Collections.ArrayList(51);
                                    object oObjectAux = null;
                                    // Only ObjectPersistency children of Elements become array
                                    // items.
                                    xmlIterator = xmlIterator.Current.Select("ObjectPersistency");  //Non soportado utilizando elements simplificado
                                    while (xmlIterator.MoveNext())
                                    {
                                        oObjectAux = DeSerialize(xmlIterator.Current);
                                        oArrayList.Add(oObjectAux);
                                    }
                                    // Every item must be assignable to the element type. Null
                                    // items are kept for reference element types.
                                    oObject = oArrayList.ToArray(oElementType);
                                }
                            }
                        }
                        else
                        {
                            //Levantamos el objeto por reflexi¾n
                            oObject = CreateInstance(sAssemblyName, sFieldType);

                            //Buscamos los hijos leidos desde el documento XML
                            System.Reflection.PropertyInfo[] oProperties = oFieldType.GetProperties();
                            foreach (System.Reflection.PropertyInfo oPropertyInfo in oProperties)
                            {
                                // Properties with no matching child element keep the value the
                                // parameterless constructor gave them.
                                if (oPropertyInfo.CanRead && oPropertyInfo.CanWrite)  
                                {
                                    xmlIterator = xmlNavigator.Select("ObjectPersistency[@TypeName=\"" + oPropertyInfo.Name + "\"]");
                                    if (xmlIterator.MoveNext())
                                    {
                                        object oPropertyValue = DeSerialize(xmlIterator.Current);
                                        oPropertyInfo.SetValue(oObject, oPropertyValue, null);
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
        /// Obtiene un tipo de objeto CLR
        /// </summary>
        /// <param name="assemblyName"> Nombre del assembly</param>
        /// <param name="typeName"> Nombre del tipo</param>
        static private Type GetType(string assemblyName, string typeName)
        {
            Type oInstanceType = null;
            if (oInstanceType == null)
            {
                System.Reflection.Assembly assemblyCreator = GetAssembly(assemblyName, typeName);
                oInstanceType = assemblyCreator.GetType(typeName);
            }
            return oInstanceType;
        }

        /// <summary>
        /// Crea una instancia de un objeto según el tipo definido
        /// </summary>
        /// <param name="type"> Tipo</param>
        static public object CreateInstance(Type type)
        {
            return CreateInstance(type, null);
        }

        /// <summary>
        /// Crea una instancia de un objeto según el tipo definido
        /// </summary>
        /// <param name="type"> Tipo</param>
        static public object CreateInstance(Type type, object[] pArgs)
        {
            object oObject = null;
            System.Reflection.Assembly oAssemblyCreator = GetAssembly(type.Assembly.FullName, type.FullName);
            if (oAssemblyCreator != null)
            {
                if (type.IsArray)
                {
                    Type oElementType = type.GetElementType();
                    // Array types produce an empty array of the element type.
                    oObject = Array.CreateInstance(oElementType, 0);
                }
                else
                {
                    oObject = oAssemblyCreator.CreateInstance(type.FullName, false, System.Reflection.BindingFlags.CreateInstance, null, pArgs, null, null);
                }
            }
            return oObject;
        }

        /// <summary>
        /// Crea una instancia de un objeto según el tipo definido
        /// </summary>
        /// <param name="assemblyName"> Nombre del assembly</param>
        /// <param name="typeName"> Nombre del tipo</param>
        static public object CreateInstance(string assemblyName, string typeName)
        {
            object oObject = null;
            System.Reflection.Assembly oAssemblyCreator = GetAssembly(assemblyName, typeName);
            if (oAssemblyCreator != null)
            {
                // Any name containing "[]" produces an empty array of the element type, so
                // "System.Int32[]" looks up "System.Int32".
                if (typeName.IndexOf("[]") != -1)
                {
                    string sElementTypeName = typeName.Replace("[]", "");
                    Type oElementType = oAssemblyCreator.GetType(sElementTypeName);
                    oObject = Array.CreateInstance(oElementType, 0);
                }
                else
                {
                    oObject = oAssemblyCreator.CreateInstance(typeName);
                }
            }
            return oObject;
        }		

        /// <summary>
        /// Obtiene el ensamblado al que pertenece un objeto definido por typeName
        /// </summary>
        static private System.Reflection.Assembly GetAssembly(string assemblyName, string typeName)
        {
            // An exact assembly full-name match is preferred. Otherwise the first loaded assembly
            // that defines typeName is used. Only assemblies already loaded into the AppDomain are
            // searched.
            System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(System.Reflection.Assembly assembly in assemblies)
            {
                if (assembly.FullName == assemblyName)
                {
                    return assembly;
                }
            }

            foreach(System.Reflection.Assembly assembly in assemblies)
            {
                Type oType = assembly.GetType(typeName);
                if (oType != null)
                {
                    return assembly;
                }
            }

            // null means neither the assembly nor the type was found among loaded assemblies.
            return null;
        }
    }
}
