/*
 * Converts objects to and from an XML text format in which each value is an ObjectPersistency
 * element with Name, TypeName and, outside the core library, Assembly attributes. Serialize walks
 * an object with reflection, writing scalars as a quoted Value child, arrays, lists and
 * dictionaries as an Elements child, and other objects as one nested element per selected
 * property, named after it. DeSerialize locates an element by Name with XPath, resolves its type
 * among loaded assemblies and rebuilds the value recursively. The same property-selection rule
 * runs in both directions, so every written property is found again by name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Globalization;
using System.Collections;

namespace System.Xml
{
   /// <summary>
   /// Switches a class to opt-in mode: only properties that also carry
   /// SerializablePropertyAttribute are written and read.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class)]
   internal sealed class ExplicitPropertySerializationAttribute : Attribute
   {
   }

   /// <summary>
   /// Selects a property in opt-in mode; on a class without ExplicitPropertySerializationAttribute
   /// it has no effect, because all readable and writable properties are already taken.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   internal sealed class SerializablePropertyAttribute : Attribute
   {
   }

   /// <summary>
   /// Excludes a property in both modes; the exclusion is tested before the opt-in check, so it
   /// wins over SerializablePropertyAttribute.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   internal sealed class NonSerializablePropertyAttribute : Attribute
   {
   }

   internal sealed class XmlSerializer
   {
      /// <summary>
      /// Fixed culture for number and date text, so the output does not depend on the machine's
      /// culture: 1.5 is written as "1.5", never "1,5". DeSerialize reads float, double, decimal
      /// and DateTime with the same culture.
      /// </summary>
      static CultureInfo m_engCultureInfo = new CultureInfo("en-us");

      #region Serialize
      /// <summary>
      /// Metodo de serializacion utilizado por Graph Server y sus herencias.
      /// Este metodo sigue el formato de serializacion que utiliza la clase persistency,
      /// de la herencia de TcProceso.
      /// </summary>   
      public static string Serialize(object oObject, string sObjectName)
      {
         // Every branch below only appends to the opening tag built here, and the closing tag is
         // added once at the end, so each call yields exactly one balanced ObjectPersistency
         // element. Example: Serialize(5, "x") gives the opening tag with Name="x"
         // TypeName="System.Int32", then <Value>"5"</Value>, then the closing tag.
         string sXml = string.Empty;
         if (oObject == null)
         {
            // A null value is written with the literal TypeName "null" and no children;
            // DeSerialize recognizes that literal and returns null.
            sXml = "<ObjectPersistency Name=\"" + sObjectName + "\" TypeName=\"null\">";
         }
         else
         {
            Type oType = oObject.GetType(); 
            string sTypeName = oType.FullName;
            string sAssemblyName = oType.Assembly.FullName;
            // Types from the core library omit the Assembly attribute; DeSerialize defaults a
            // missing Assembly to this same assembly name, so the two sides agree.
            if (sAssemblyName == typeof(int).Assembly.FullName)
            {
               sAssemblyName = null;
            }


            if (sAssemblyName == null)
            {
               sXml = "<ObjectPersistency Name=\"" + sObjectName + "\" TypeName=\"" + sTypeName + "\">";
            }
            else
            {
               sXml = "<ObjectPersistency Name=\"" + sObjectName + "\" TypeName=\"" + sTypeName + "\" Assembly=\"" + sAssemblyName + "\">";
            }


            // Guid, decimal and DateTime are not primitive types, so they are listed explicitly to
            // share the quoted scalar format.
            if (oType.IsPrimitive || oType == typeof(Guid) || oType == typeof(decimal) || oType == typeof(DateTime))
            {
               sXml = sXml + Environment.NewLine + "<Value>\"";
               // DateTime uses the round-trip "o" format, which keeps fractional seconds and the
               // Kind, so DateTime.Parse with RoundtripKind in DeSerialize restores the same
               // value.
               sXml += (oObject is DateTime) ? ((DateTime)oObject).ToString("o", m_engCultureInfo) : Convert.ToString(oObject, m_engCultureInfo);
               sXml += "\"</Value>";
            }
            else if (oType == typeof(string))
            {
               sXml = sXml + Environment.NewLine + "<Value>\"";
               // Strings are entity-escaped by EncodeStringValue so characters such as '<' or '&'
               // do not break the surrounding XML; the quotes around them are stripped again on
               // reading.
               sXml += EncodeStringValue(oObject.ToString());
               sXml += "\"</Value>";
            }
            else if (oType.IsEnum)
            {
               sXml = sXml + Environment.NewLine + "<Value>\"";
               // Enums are written by name (ToString), and DeSerialize restores them with
               // Enum.Parse.
               sXml += oObject.ToString();
               sXml += "\"</Value>";
            }
            else
            {
               // Arrays are tested before IList because arrays also implement IList; this branch
               // keeps them on the array path, which DeSerialize restores with the element type.
               if (oType.IsArray)
               {
                  // Only single-dimension arrays get an Elements child; any other rank writes just
                  // the empty element.
                  if (oType.GetArrayRank() == 1)
                  {
                     sXml = sXml + Environment.NewLine + "<Elements>";
                     foreach (object oElem in (Array)oObject)
                     {
                        // Each element is written as a complete nested ObjectPersistency named
                        // after the container with "[]" appended; DeSerialize reads elements by
                        // position, not by this name.
                        string sElment = Serialize(oElem, sObjectName + "[]");
                        sXml = sXml + Environment.NewLine + sElment;
                     }
                     sXml = sXml + Environment.NewLine + "</Elements>";
                  }
               }
               else if (ImplementsInterface(oType, typeof(System.Collections.IList)))
               {
                  sXml = sXml + Environment.NewLine + "<Elements>";
                  foreach (object oElem in (System.Collections.IList)oObject)
                  {
                     string sElment = Serialize(oElem, sObjectName + "[]");
                     sXml = sXml + Environment.NewLine + sElment;
                  }
                  sXml = sXml + Environment.NewLine + "</Elements>";
               }
               else if (ImplementsInterface(oType, typeof(System.Collections.IDictionary)))
               {
                  sXml = sXml + Environment.NewLine + "<Elements>";
                  foreach (System.Collections.DictionaryEntry oPair in (System.Collections.IDictionary)oObject)
                  {
                     // Key and value are each serialized as full elements, so either can be any
                     // supported type, including null, collections or objects.
                     string sKey = Serialize(oPair.Key, sObjectName + "[]");
                     string sVal = Serialize(oPair.Value, sObjectName + "[]");

                     // Each entry becomes a Pair with Key and Val children; DeSerialize skips a
                     // Pair that lacks either one.
                     sXml = sXml + Environment.NewLine + "<Pair>";
                     sXml = sXml + "<Key>" + sKey + "</Key>" + Environment.NewLine;
                     sXml = sXml + "<Val>" + sVal + "</Val>" + Environment.NewLine;
                     sXml = sXml + "</Pair>";
                  }
                  sXml = sXml + Environment.NewLine + "</Elements>";
               }
               else
               {
                  // This selection rule must match the one in DeSerialize: a property is taken
                  // when it is readable, writable and not excluded, and, in opt-in mode, also
                  // marked SerializableProperty.
                  bool isPropertySerializationExplicit = Attribute.IsDefined(oType, typeof(ExplicitPropertySerializationAttribute));

                  foreach (PropertyInfo oInfo in oType.GetProperties())
                  {
                     bool bSerializeProperty = oInfo.CanRead && oInfo.CanWrite && !Attribute.IsDefined(oInfo, typeof(NonSerializablePropertyAttribute));
                     if (isPropertySerializationExplicit)
                     {
                        if (bSerializeProperty)
                        {
                           bSerializeProperty = Attribute.IsDefined(oInfo, typeof(SerializablePropertyAttribute));
                        }
                     }
                     // Indexers are skipped because GetValue with no index arguments cannot read
                     // them.
                     if (bSerializeProperty && oInfo.GetIndexParameters().Length == 0)
                     {
                        object oValue = oInfo.GetValue(oObject, null);
                        // The child element is named after the property, which is how DeSerialize
                        // finds it again with a Name filter.
                        string sElement = Serialize(oValue, oInfo.Name);
                        sXml = sXml + Environment.NewLine + sElement;
                     }
                  }
               }
            }
         }

         sXml = sXml + Environment.NewLine + "</ObjectPersistency>";
         return sXml;
      }
      #endregion

      #region FormatXML
      /// <summary>
      /// Pretty-prints XML text with indentation; the document loads with no resolver, so no
      /// external resources are fetched.
      /// </summary>
      public static string FormatXml(string xmlTxt)
      {
         StringBuilder sb = new StringBuilder();
         StringWriter sw = new StringWriter(sb);
         XmlTextWriter writer = new XmlTextWriter(sw);
         writer.Formatting = Formatting.Indented;

         // Any parse error is swallowed, so malformed input returns whatever was written before
         // the failure; when LoadXml fails, nothing was written and the result is empty.
         try
         {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlTxt);
            doc.WriteTo(writer);
         }
         catch
         {
         }
         finally
         {
            // Closing the writer flushes the indented output into the StringBuilder before it is
            // read.
            writer.Close();
         }
         return sb.ToString();
      }
      #endregion

      #region DeSerialize with sObjectName
      /// <summary>
      /// Parses the whole text, then returns the first element anywhere in it whose Name matches,
      /// or null when none does.
      /// </summary>
      public static object DeSerialize(string xmlText, string sObjectName)
      {
         object oObject = null;
         StringReader stringReader = new StringReader(xmlText);
         XmlReaderSettings readerSettings = new XmlReaderSettings();
         // No resolver and ignored DTDs keep parsing from fetching external entities or
         // definitions.
         readerSettings.XmlResolver = null;
         readerSettings.DtdProcessing = DtdProcessing.Ignore;
         XPathDocument xpDoc = new XPathDocument(XmlReader.Create(stringReader, readerSettings));
         XPathNavigator xmlNavigator = xpDoc.CreateNavigator();
         oObject = DeSerialize(xmlNavigator, sObjectName);
         stringReader.Close();
         return oObject;
      }

      /// <summary>
      /// Uses the recursive search, so the match may be at any depth of the document.
      /// </summary>
      public static object DeSerialize(XPathNavigator xpathNavigator, string sObjectName)
      {
         return DeSerialize(xpathNavigator, sObjectName, true);
      }

      /// <summary>
      /// Metodo de deserializacion utilizado por Graph Server y sus herencias.
      /// Este metodo sigue el formato de serializacion que utiliza la clase persistency,
      /// de la herencia de TcProceso.
      /// </summary>
      /// <param name="xpathNavigator"></param>
      /// <param name="sObjectName"></param>
      /// <returns></returns>
      public static object DeSerialize(XPathNavigator xpathNavigator, string sObjectName, bool bRecursiveSearch)
      {
         object oObject = null;
         string sSearchExpression = "";
         // "//" searches the entire document that the navigator belongs to, whatever node it is
         // on; "./" looks only at direct children of the current node.
         if (bRecursiveSearch)
         {
            sSearchExpression = "//ObjectPersistency[@Name=\"" + sObjectName + "\"]";
         }
         else
         {
            sSearchExpression = "./ObjectPersistency[@Name=\"" + sObjectName + "\"]";
         }
         XPathNodeIterator nodeIterator = xpathNavigator.Select(sSearchExpression);
         // Only the first matching element is used; later elements with the same Name are ignored.
         if (nodeIterator.MoveNext() == true)
         {
            oObject = XmlSerializer.DeSerialize(nodeIterator.Current);
         }
         return oObject;
      }

      /// <summary>
      /// Metodo de deserializacion utilizado por Graph Server y sus herencias.
      /// Este metodo sigue el formato de serializacion que utiliza la clase persistency,
      /// de la herencia de TcProceso.
      /// </summary>
      /// <param name="xmlNavigator"></param>
      /// <returns></returns>
      public static object DeSerialize(XPathNavigator xmlNavigator)
      {
         // Anything other than an ObjectPersistency element returns the boxed value false, not
         // null.
         if (xmlNavigator.Name != "ObjectPersistency")
         {
            return false;
         }

         object oObject = null;

         string objectName = string.Empty;

         // Default for a missing Assembly attribute, matching Serialize, which omits it for
         // core-library types.
         string strAssemblyName = typeof(int).Assembly.FullName;
         XPathNodeIterator valueIt = null;

         // Each MoveToAttribute is paired with MoveToParent so the navigator is back on the
         // element before the next attribute or the child selects. All reading depends on the Name
         // attribute being present; without it the result is null.
         if (xmlNavigator.MoveToAttribute("Name", ""))
         {
            objectName = xmlNavigator.Value;
            xmlNavigator.MoveToParent();

            if (xmlNavigator.MoveToAttribute("Assembly", ""))
            {
               strAssemblyName = xmlNavigator.Value;
               xmlNavigator.MoveToParent();
            }
            if (xmlNavigator.MoveToAttribute("TypeName", ""))
            {
               string sTypeName = xmlNavigator.Value;
               xmlNavigator.MoveToParent();

               if (sTypeName != "null")
               {
                  // GetType searches only assemblies already loaded into the current AppDomain,
                  // then falls back to Type.GetType.
                  Type oType = GetType(strAssemblyName, sTypeName);

                  if (oObject != null)
                  {
                     Type type = oObject.GetType();
                     if (type != oType)
                     {
                        throw new SerializationException("El tipo del objeto proporcionado no coincide con el especificado en el XML");
                     }
                  }

                  bool isStringType = (oType == typeof(string));
                  bool isGuidType = (oType == typeof(Guid));

                  // This scalar list mirrors the scalar branches of Serialize, which is why string
                  // is tested here before IsArray and the collection checks.
                  if (oType.IsPrimitive || isStringType || isGuidType || oType.IsEnum || oType == typeof(decimal) || oType == typeof(DateTime))
                  {
                     valueIt = xmlNavigator.Select("./Value");
                     // A missing Value child leaves the result null.
                     if (valueIt.MoveNext())
                     {
                        // Serialize wraps the value in one pair of quotes; only that pair is
                        // removed, so a string that itself starts or ends with '"' keeps it.
                        string sValue = valueIt.Current.Value;
                        if (sValue.Length >= 2 && sValue[0] == '"' && sValue[sValue.Length - 1] == '"')
                           sValue = sValue.Substring(1, sValue.Length - 2);

                        // The Value text already has XML entities resolved by the navigator, so an
                        // escaped string comes back as the original characters.
                        if (isStringType)
                        {
                           oObject = sValue;
                        }
                        else if (isGuidType)
                        {
                           oObject = new Guid(sValue);
                        }
                        else if (oType.IsEnum)
                        {
                           oObject = Enum.Parse(oType, sValue);
                        }
                        else if (oType == typeof(Boolean))
                        {
                           oObject = Convert.ToBoolean(sValue);
                        }
                        else if (oType == typeof(byte))
                        {
                           oObject = Convert.ToByte(sValue);
                        }
                        else if (oType == typeof(short))
                        {
                           oObject = Convert.ToInt16(sValue);
                        }
                        else if (oType == typeof(ushort))
                        {
                           oObject = Convert.ToUInt16(sValue);
                        }
                        else if (oType == typeof(int))
                        {
                           oObject = Convert.ToInt32(sValue);
                        }
                        else if (oType == typeof(uint))
                        {
                           oObject = Convert.ToUInt32(sValue);
                        }
                        else if (oType == typeof(long))
                        {
                           oObject = Convert.ToInt64(sValue);
                        }
                        else if (oType == typeof(ulong))
                        {
                           oObject = Convert.ToUInt64(sValue);
                        }
                        else if (oType == typeof(float))
                        {
                           // Float is parsed as double with the fixed culture and then narrowed,
                           // keeping the decimal separator consistent with Serialize.
                           oObject = (float)Convert.ToDouble(sValue, m_engCultureInfo);
                        }
                        else if (oType == typeof(double))
                        {
                           oObject = Convert.ToDouble(sValue, m_engCultureInfo);
                        }
                        else if (oType == typeof(char))
                        {
                           oObject = Convert.ToChar(sValue);
                        }
                        else if (oType == typeof(sbyte))
                        {
                           oObject = Convert.ToSByte(sValue);
                        }
                        else if (oType == typeof(decimal))
                        {
                           oObject = Convert.ToDecimal(sValue, m_engCultureInfo);
                        }
                        else if (oType == typeof(DateTime))
                        {
                           // RoundtripKind restores the Kind recorded by the "o" format: a
                           // trailing "Z" yields a UTC value, and an offset or no suffix yields
                           // local or unspecified.
                           oObject = DateTime.Parse(sValue, m_engCultureInfo, DateTimeStyles.RoundtripKind);
                        }
                        else
                        {
                           oObject = null;
                        }
                     }
                  }
                  else if (oType.IsArray)
                  {
                     if (oType.GetArrayRank() == 1)
                     {
                        valueIt = xmlNavigator.Select("./Elements");
                        // Without an Elements child the result stays null rather than an empty
                        // array.
                        if (valueIt.MoveNext())
                        {
                           Type elementType = oType.GetElementType();
                           // Elements are gathered untyped first because their count is not known;
                           // ToArray(elementType) then copies them into an array of the declared
                           // element type, and an element of the wrong type makes that copy throw.
                           System.Collections.ArrayList oArrayList = new System.Collections.ArrayList(51);
                           object oElement = null;
                           valueIt = valueIt.Current.Select("./ObjectPersistency");
                           while (valueIt.MoveNext())
                           {
                              oElement = XmlSerializer.DeSerialize(valueIt.Current);
                              oArrayList.Add(oElement);
                           }
                           oObject = oArrayList.ToArray(elementType);
                        }
                     }
                  }
                  else if (ImplementsInterface(oType, typeof(System.Collections.IList)))
                  {
                     if (oObject == null)
                     {
                        // Lists are built through their parameterless constructor and filled with
                        // Add in document order.
                        oObject = XmlSerializer.CreateInstance(strAssemblyName, sTypeName);
                     }
                     System.Collections.IList oArrayList = oObject as System.Collections.IList;
                     valueIt = xmlNavigator.Select("./Elements/ObjectPersistency");
                     object oElement = null;
                     while (valueIt.MoveNext())
                     {
                        oElement = XmlSerializer.DeSerialize(valueIt.Current);
                        oArrayList.Add(oElement);
                     }
                  }
                  else if (ImplementsInterface(oType, typeof(System.Collections.IDictionary)))
                  {
                     if (oObject == null)
                     {
                        oObject = XmlSerializer.CreateInstance(strAssemblyName, sTypeName);
                     }
                     System.Collections.IDictionary oHashtable = oObject as System.Collections.IDictionary;
                     // Each Pair needs both a Key and a Val element; a Pair missing either is
                     // skipped. Add on the standard dictionaries throws when a key repeats.
                     XPathNodeIterator pairIt = xmlNavigator.Select("./Elements/Pair");
                     while (pairIt.MoveNext())
                     {
                        object oKey = null;
                        object oVal = null;
                        valueIt = pairIt.Current.Select("./Key/ObjectPersistency");
                        if (valueIt.MoveNext())
                        {
                           oKey = XmlSerializer.DeSerialize(valueIt.Current);
                           valueIt = pairIt.Current.Select("./Val/ObjectPersistency");
                           if (valueIt.MoveNext())
                           {
                              oVal = XmlSerializer.DeSerialize(valueIt.Current);
                              oHashtable.Add(oKey, oVal);
                           }
                        }
                     }
                  }
                  else
                  {
                     if (oObject == null)
                     {
                        // The object is created with its parameterless constructor before any
                        // property is set, so properties with no matching child element keep their
                        // constructor values.
                        oObject = XmlSerializer.CreateInstance(strAssemblyName, sTypeName);
                     }

                     bool isPropertySerializationExplicit = Attribute.IsDefined(oType, typeof(ExplicitPropertySerializationAttribute));

                     foreach (PropertyInfo oInfo in oType.GetProperties())
                     {
                        bool bSerializeProperty = oInfo.CanRead && oInfo.CanWrite && !Attribute.IsDefined(oInfo, typeof(NonSerializablePropertyAttribute));
                        if (isPropertySerializationExplicit)
                        {
                           if (bSerializeProperty)
                           {
                              bSerializeProperty = Attribute.IsDefined(oInfo, typeof(SerializablePropertyAttribute));
                           }
                        }
                        // Same selection rule as Serialize, so every property written there is
                        // looked up here by its name.
                        if (bSerializeProperty)
                        {
                           // Only direct children are searched, so a property name reused deeper
                           // in the tree cannot be picked up by mistake.
                           valueIt = xmlNavigator.Select("./ObjectPersistency[@Name=\"" + oInfo.Name + "\"]");
                           if (valueIt.MoveNext())
                           {
                              object oValue = XmlSerializer.DeSerialize(valueIt.Current);
                              oInfo.SetValue(oObject, oValue, null);
                           }
                        }
                     }
                  }
               }
            }
         }
         return oObject;
      }
      #endregion

      #region SerializationHelper
      /// <summary>
      /// Resolves a type from names alone: first in the loaded assembly found by GetAssembly, then
      /// through Type.GetType. It returns null when neither finds the type, and DeSerialize then
      /// fails when it reads the type's members.
      /// </summary>
      public static Type GetType(string assemblyName, string typeName)
      {
         Type oType = null;

         if (oType == null)
         {
            Assembly service = GetAssembly(assemblyName, typeName);
            if (service != null)
            {
               oType = service.GetType(typeName);
            }
         }

         if (oType == null)
         {
            oType = Type.GetType(typeName);
         }

         return oType;
      }

      /// <summary>
      /// Runs the type's parameterless constructor, or returns a zero-length array for array types.
      /// </summary>
      public static object CreateInstance(Type type)
      {
         return CreateInstance(type, null);
      }

      /// <summary>
      /// Returns null when GetAssembly finds no loaded assembly for the type. Otherwise array types
      /// yield a zero-length array and other types are built with the constructor that matches
      /// pArgs.
      /// </summary>
      public static object CreateInstance(Type type, object[] pArgs)
      {
         object oObject = null;
         Assembly assembly = GetAssembly(type.Assembly.FullName, type.FullName);
         if (assembly != null)
         {
            if (type.IsArray)
            {
               Type elementType = type.GetElementType();
               oObject = Array.CreateInstance(elementType, 0);
            }
            else
            {
               oObject = assembly.CreateInstance(type.FullName, false, BindingFlags.CreateInstance, null, pArgs, null, null);
            }
         }
         return oObject;
      }

      /// <summary>
      /// The first attempt looks the type up in a loaded assembly; when that yields nothing, the
      /// Activator fallback resolves the type through GetType.
      /// </summary>
      public static object CreateInstance(string assemblyName, string typeName)
      {
         object oObject = null;
         Assembly oAssembly = GetAssembly(assemblyName, typeName);
         if (oAssembly != null)
         {
            // Every "[]" is removed from the name, so "T[]" produces a zero-length T[]; the
            // element type must be found in the same assembly.
            if (typeName.IndexOf("[]") != -1)
            {
               //
               // Handle arrays
               //
               string sCleanTypeName = typeName.Replace("[]", "");
               Type oType = oAssembly.GetType(sCleanTypeName);
               oObject = Array.CreateInstance(oType, 0);
            }
            else
            {
               // Assembly.CreateInstance returns null when the name is not a type of that
               // assembly, which triggers the Activator fallback below.
               oObject = oAssembly.CreateInstance(typeName);
            }
         }
         if (oObject == null)
         {
            Type oType = GetType(assemblyName, typeName);
            oObject = Activator.CreateInstance(oType);
         }
         return oObject;
      }

      /// <summary>
      /// Compares against every interface the type implements, including inherited ones; only exact
      /// matches count, so a generic list such as List&lt;T&gt; matches IList through its
      /// non-generic interface, not through IList&lt;T&gt;.
      /// </summary>
      public static bool ImplementsInterface(Type oType, Type oInterfaceType)
      {
         //
         // Returns true if a type implements an interface.
         //
         System.Type[] arrTypes = oType.GetInterfaces();
         foreach (Type interfaceType in arrTypes)
         {
            if (interfaceType.Equals(oInterfaceType))
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Searches only assemblies already loaded into the current AppDomain, in two passes: first
      /// an exact match on the full assembly name, then the first loaded assembly that defines
      /// typeName. Returns null when both fail.
      /// </summary>
      private static Assembly GetAssembly(string assemblyName, string typeName)
      {
         Assembly[] rgAssemblies = AppDomain.CurrentDomain.GetAssemblies();
         foreach (Assembly oAssembly in rgAssemblies)
         {
            if (oAssembly.FullName == assemblyName)
            {
               return oAssembly;
            }
         }

         foreach (Assembly oAssembly in rgAssemblies)
         {
            Type oType = oAssembly.GetType(typeName);
            if (oType != null)
            {
               return oAssembly;
            }
         }

         return null;
      }
      #endregion

      #region EncodeStringValue and DecodeStringValue
      /// <summary> 
      /// Realiza una secuencia de escape de una cadena para que pueda ser almacenada dentro de un XML
      /// </summary> 
      /// <param name="value">Cadena a transformar</param> 
      /// <returns>Cadena transformada</returns> 
      public static string EncodeStringValue(string value)
      {
         // Writing the text as an element value makes XmlTextWriter escape markup characters, so
         // "a<b" becomes "a&lt;b".
         StringBuilder sb = new StringBuilder();
         StringWriter sw = new StringWriter(sb);
         XmlTextWriter writer = new XmlTextWriter(sw);
         writer.WriteValue(value);

         return sb.ToString();
      }

      /// <summary> 
      /// Deshace la secuencia de escape de una cadena de texto extraida desde un XML
      /// </summary> 
      /// <param name="value">Cadena a transformar</param> 
      /// <returns>Cadena transformada</returns> 
      public static string DecodeStringValue(string value)
      {
         // Reverses EncodeStringValue by wrapping the text in a temporary element and reading its
         // content, so entities such as "&lt;" become '<'.
         string result = "";
         StringReader sr = new StringReader("<a>" + value + "</a>");
         XmlTextReader reader = new XmlTextReader(sr);

         // Malformed input is swallowed and returns an empty string instead of throwing.
         try
         {
            reader.Read();
            result = reader.ReadElementContentAsString();
         }
         catch
         {
         }

         return result;
      }
      #endregion
   }
}
