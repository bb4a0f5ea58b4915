using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Common useful methods for application and plugin development.
    /// </summary>
    static class SystemUtils
    {
        /// <summary>
        /// Konvertiert einen beliebigen in einen GUID-Wert.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Guid ConvertToGuid (object value)
        {
            // A null value has no type to inspect, so it maps to the empty GUID rather than
            // throwing.
            if (value == null)
            {
                return Guid.Empty;
            }

            Type oValueType = value.GetType();
            if (oValueType == typeof(Guid))
            {
                // A boxed Guid is returned as is; without this check it would fall through to the
                // attribute lookup on System.Guid.
                return (Guid) value;
            }

            //First check if the value is a class with a GuidAttribute
            //(a plugin implementation supporting a IExtensionInterface
            // or a IExtensionManager for instance).
            Guid oGuid = GetTypeGuid(oValueType);
            // A GuidAttribute on the value's class (or a base class) wins over the value's text,
            // so an instance maps to its type's GUID, not to anything its ToString yields.
            if (oGuid != Guid.Empty)
            {
                return oGuid;
            }

            //Try to create a GUID from the string
            oGuid = TextUtils.GetGuidFromString(value.ToString());
            return oGuid;
        }

        /// <summary>
        /// Liefert die GUID, eines Types welche mittels des GuidAttribute gesetzt wurde
        /// </summary>
        /// <param name="oType"></param>
        /// <returns></returns>
        public static Guid GetTypeGuid(Type oType)
        {
            Guid oGuid = Guid.Empty;

            GuidAttribute oGuidAttribute = GetCustomAttribute(oType, typeof(GuidAttribute), true) as GuidAttribute;
            if (oGuidAttribute != null)
            {
                // The attribute text must be a valid GUID format; a malformed attribute value
                // throws here instead of yielding Guid.Empty.
                oGuid = new Guid(oGuidAttribute.Value);
            }
            return oGuid;
        }

        /// <summary>
        /// Liefert das Attribut eines Types aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static Attribute GetCustomAttribute(Type oType, Type oAttributeType)
        {
            return GetCustomAttribute(oType, oAttributeType, true);
        }

        /// <summary>
        /// Liefert das Attribut eines Types aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static Attribute GetCustomAttribute(Type oType, Type oAttributeType, bool bInherit)
        {
            Attribute oCustomAttribute = null;
            if (oType != null)
            {
                // Each level is queried on its own and the walk follows BaseType by hand, so the
                // first class up the chain that carries the attribute wins. The recursion ends
                // when BaseType becomes null after System.Object.
                oCustomAttribute = Attribute.GetCustomAttribute(oType, oAttributeType);
                if (oCustomAttribute == null)
                {
                    if (bInherit == true)
                    {
                        oCustomAttribute = GetCustomAttribute(oType.BaseType, oAttributeType, bInherit);
                    }
                }
            }
            return oCustomAttribute;
        }

        /// <summary>
        /// Liefert das Attribut eines Members aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static Attribute GetCustomAttribute(MemberInfo oMemberInfo, Type oAttributeType)
        {
            return Attribute.GetCustomAttribute(oMemberInfo, oAttributeType);
        }

        /// <summary>
        /// Liefert das Attribut eines Types aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static Attribute GetCustomAttribute(Assembly oAssembly, Type oAttributeType)
        {
            return Attribute.GetCustomAttribute(oAssembly, oAttributeType);
        }

        /// <summary>
        /// Liefert das Attribut eines Types aus.
        /// </summary>
        /// <typeparam name="T">AttributeType</typeparam>
        /// <param name="oType"></param>
        /// <returns></returns>
        public static T GetCustomAttribute<T>(Type oType) where T : Attribute
        {
            return GetCustomAttribute<T>(oType, true);
        }

        /// <summary>
        /// Liefert das Attribut eines Types aus.
        /// </summary>
        /// <typeparam name="T">AttributeType</typeparam>
        /// <param name="oType"></param>
        /// <returns></returns>
        public static T GetCustomAttribute<T>(Type oType, bool bInherit) where T : Attribute
        {
            T oCustomAttribute;
            oCustomAttribute = null;

            if (oType != null)
            {
                oCustomAttribute = Attribute.GetCustomAttribute(oType, typeof(T)) as T;
                if (oCustomAttribute == null)
                {
                    if (bInherit == true)
                    {
                        oCustomAttribute = GetCustomAttribute<T>(oType.BaseType, bInherit);
                    }
                }
            }
            return oCustomAttribute;
        }

        /// <summary>
        /// Liefert das Attribut eines Members aus.
        /// </summary>
        /// <typeparam name="T">AttributeType</typeparam>
        /// <param name="oMemberInfo"></param>
        /// <returns></returns>
        public static T GetCustomAttribute<T>(MemberInfo oMemberInfo) where T : Attribute
        {
            return Attribute.GetCustomAttribute(oMemberInfo, typeof(T)) as T;
        }

        /// <summary>
        /// Liefert das Attribut eines Assembly aus.
        /// </summary>
        /// <typeparam name="T">AttributeType</typeparam>
        /// <param name="oAssembly"></param>
        /// <returns></returns>
        public static T GetCustomAttribute<T>(Assembly oAssembly) where T : Attribute
        {
            T oCustomAttribute;
            oCustomAttribute = null;

            // Attributes cannot be instantiated from a reflection-only assembly, so such an
            // assembly yields null instead of throwing.
            if (!oAssembly.ReflectionOnly)
            {
                oCustomAttribute = Attribute.GetCustomAttribute(oAssembly, typeof(T)) as T;
            }
            return oCustomAttribute;
        }

        /// <summary>
        /// Liefert die Attribute eines Types aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static List<Attribute> GetCustomAttributes(Type oType, Type oAttributeType)
        {
            return GetCustomAttributes(oType, oAttributeType, true);
        }

        /// <summary>
        /// Liefert die Attribute eines Types aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static List<Attribute> GetCustomAttributes(Type oType, Type oAttributeType, bool bInherit)
        {
            List<Attribute> lAttributes = new List<Attribute>();
            if (oType != null)
            {
                Attribute[] lCustomAttributes = Attribute.GetCustomAttributes(oType, oAttributeType);
                lAttributes.AddRange(lCustomAttributes);

                // The base chain is always walked here; bInherit is only passed down and never
                // consulted, so false does not limit the result to the type itself.
                List<Attribute> lBaseCustomAttributes = GetCustomAttributes(oType.BaseType, oAttributeType, bInherit);
                List<Attribute> lNewCustomAttributes = new List<Attribute>();
                foreach (Attribute oCustomAttribute in lBaseCustomAttributes)
                {
                    Type oCustomAttributeType = oCustomAttribute.GetType();
                    bool bIsAlreadyAvailable = false;
                    // A base attribute is dropped when the derived level already holds one of the
                    // same concrete type, so derived attributes shadow base ones by type. Example:
                    // Derived has [A(1)] and Base has [A(2)], [B]; the result is A(1), B.
                    foreach (Attribute oAttribute in lAttributes)
                    {
                        if (oCustomAttributeType == oAttribute.GetType())
                        {
                            bIsAlreadyAvailable = true;
                            break;
                        }
                    }
                    if (!bIsAlreadyAvailable)
                    {
                        lNewCustomAttributes.Add(oCustomAttribute);
                    }
                }
                lAttributes.AddRange(lNewCustomAttributes);
            }
            return lAttributes;
        }

        /// <summary>
        /// Liefert die Attribute eines Types aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static List<T> GetCustomAttributes<T>(Type oType) where T : Attribute
        {
            return GetCustomAttributes<T>(oType, true);
        }

        /// <summary>
        /// Liefert die Attribute eines Types aus.
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oAttributeType">AttributeType</param>
        /// <returns></returns>
        public static List<T> GetCustomAttributes<T>(Type oType, bool bInherit) where T : Attribute
        {
            List<Attribute> lAttributes = GetCustomAttributes(oType, typeof(T), bInherit);
            return CollectionUtils.ConvertList<T>(lAttributes);
        }

        /// <summary>
        /// Prüft ob ein Objekt von einem anderen ableitet
        /// </summary>
        /// <param name="oObj"></param>
        /// <param name="oSupperType"></param>
        /// <returns></returns>
        public static bool IsSubclass(object oObj, Type oSuperType)
        {
            // A null object counts as a subclass of anything, so callers get true, not false, for
            // null.
            bool bIsSubclass = true;
            if (oObj != null)
            {
                Type oType = oObj.GetType();
                bIsSubclass = IsSubclass(oType, oSuperType);
            }
            return bIsSubclass;
        }

        /// <summary>
        /// Prüft ob ein Object von einem anderen ableitet
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oSuperType"></param>
        /// <returns></returns>
        public static bool IsSubclass(Type oType, Type oSuperType)
        {
            bool bIsSubclass = false;

            // An exact type match counts as a subclass, which Type.IsSubclassOf alone would deny.
            if (oSuperType.Equals(oType))
            {
                bIsSubclass = true;
            }
            else if (oSuperType.IsClass)
            {
                bIsSubclass = oType.IsSubclassOf(oSuperType);
            }
            else
            {
                // Interfaces are matched by simple name only, so an unrelated interface with the
                // same name in another namespace also matches.
                bIsSubclass = oType.GetInterface(oSuperType.Name) != null;
            }
            return bIsSubclass;
        }

        /// <summary>
        /// Prüft ob ein Object ein anderes implementiert
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="oInterfaceType"></param>
        /// <returns></returns>
        public static bool ImplementsInterface(Type oType, Type oInterfaceType)
        {
            return oType.GetInterface(oInterfaceType.Name) != null;
        }

        /// <summary>
        /// Zerlegt den Full-Qualified-Name in Assembly- und TypeName
        /// </summary>
        public static void SplitFullQualifiedTypeName(string sFullQualifiedTypeName, out string sAssemblyName, out string sTypeName)
        {
            sAssemblyName = "";
            sTypeName = "";

            if (!string.IsNullOrEmpty(sFullQualifiedTypeName))
            {

                // Generic type names carry their argument assembly names inside square brackets.
                // Only a comma after the last ']' separates the outer assembly. Example:
                // "List`1[[Int32, mscorlib]], mscorlib" splits at the comma after "]]".
                int nIndexOfLastSpecialChar = sFullQualifiedTypeName.LastIndexOf(']');
                int nIndexOfSplitter = sFullQualifiedTypeName.IndexOf(',', nIndexOfLastSpecialChar + 1);
                if (nIndexOfSplitter > nIndexOfLastSpecialChar)
                {
                    // The assembly part keeps any leading space after the comma; Assembly.Load
                    // accepts it, but the string comparison in GetAssembly does not trim it.
                    sAssemblyName = sFullQualifiedTypeName.Substring(nIndexOfSplitter + 1);
                    sTypeName = sFullQualifiedTypeName.Substring(0, nIndexOfSplitter);
                }
                else
                {
                    // Without an assembly part the name is resolved against the assembly that
                    // defines System.String, so core framework types resolve without
                    // qualification.
                    sAssemblyName = typeof(string).Assembly.FullName;
                    sTypeName = sFullQualifiedTypeName;
                }
            }
        }

        public static string GetAssemblyName(string sFullQualifiedTypeName)
        {
            string sAssemblyName = "";
            string sTypeName = "";
            SplitFullQualifiedTypeName(sFullQualifiedTypeName, out sAssemblyName, out sTypeName);
            return sAssemblyName;
        }

        public static string GetTypeName(string sFullQualifiedTypeName)
        {
            string sAssemblyName = "";
            string sTypeName = "";
            SplitFullQualifiedTypeName(sFullQualifiedTypeName, out sAssemblyName, out sTypeName);
            return sTypeName;
        }

        /// <summary>
        /// Liefert eine Assembly anhand des übergebenen Typnamens aus, die den Typ enthält.
        /// </summary>
        public static Assembly GetAssembly(string sFullQualifiedTypeName)
        {
            string sAssemblyName = "";
            string sTypeName = "";
            SplitFullQualifiedTypeName(sFullQualifiedTypeName, out sAssemblyName, out sTypeName);
            return GetAssembly(sAssemblyName, sTypeName);
        }

        /// <summary>
        /// Liefert eine Assembly aus der bereits geladenen Assemblies
        /// anhand des übergebenen Typnamens aus, die den Typ enthält.
        /// </summary>
        public static Assembly GetAssembly(string aAssemblyName, string sTypeName)
        {
            // Lookup order: load by name, then an exact FullName match among loaded assemblies,
            // then any loaded assembly that defines the type. An empty assembly name skips all
            // three and yields null.
            if (!string.IsNullOrEmpty(aAssemblyName))
            {
                //try to load the given assembly
                try
                {
                    // Load failures of any kind are swallowed so the fallbacks below still run.
                    return Assembly.Load(aAssemblyName);
                }
                catch
                {
                }

                //try to find the assembly among the currently loaded assemblies
                Assembly[] lAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly oLoadedAssembly in lAssemblies)
                {
                    string sLoadedName = oLoadedAssembly.FullName;
                    if (sLoadedName == aAssemblyName)
                    {
                        return oLoadedAssembly;
                    }
                }

                //try to load type from any other currently loaded assemblies
                if (!string.IsNullOrEmpty(sTypeName))
                {
                    foreach (Assembly oLoadedAssembly in lAssemblies)
                    {
                        Type oType = oLoadedAssembly.GetType(sTypeName);
                        if (oType != null)
                        {
                            return oLoadedAssembly;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Liefert einen Type anhand des übergebenen QualifiedTypenamens
        /// </summary>
        public static Type GetType(string sFullQualifiedTypeName)
        {
            string sAssemblyName = "";
            string sTypeName = "";
            SplitFullQualifiedTypeName(sFullQualifiedTypeName, out sAssemblyName, out sTypeName);
            return GetType(sAssemblyName, sTypeName);
        }

        /// <summary>
        /// Liefert einen Type aus der bereits geladenen Assemblies
        /// anhand des übergebenen AssemblyNamens und Typnamens aus.
        /// </summary>
        public static Type GetType(string sAssemblyName, string sTypeName)
        {
            Type oType = null;
            if (!string.IsNullOrEmpty(sTypeName))
            {
                if (oType == null)
                {
                    Assembly oAssembly = GetAssembly(sAssemblyName, sTypeName);
                    if (oAssembly != null)
                    {
                        oType = oAssembly.GetType(sTypeName);
                    }
                }
                if (oType == null)
                {
                    // Last resort when no assembly was found or it lacks the type; Type.GetType
                    // searches only the calling assembly and mscorlib for an unqualified name.
                    oType = Type.GetType(sTypeName);
                }
            }
            return oType;
        }

        /// <summary>
        /// Erzeugt anhand des übergebenen vollen Typnamens eine Instance.
        /// </summary>
        public static object CreateInstance(string sFullQualifiedTypeName)
        {
            string sAssemblyName = "";
            string sTypeName = "";
            SplitFullQualifiedTypeName(sFullQualifiedTypeName, out sAssemblyName, out sTypeName);
            return CreateInstance(sAssemblyName, sTypeName);
        }

        /// <summary>
        /// Creates an instance of the specified type from the specified assembly.
        /// </summary>
        /// <param name="sAssemblyName">Name of the assembly</param>
        /// <param name="sTypeName">Name of the type</param>
        /// <returns>An instance of sTypeName</returns>
        public static object CreateInstance(string sAssemblyName, string sTypeName)
        {
            object oObj = null;
            Assembly oAssembly = GetAssembly(sAssemblyName, sTypeName);
            if (oAssembly != null)
            {
                //create the instance from the found assembly
                if (sTypeName.IndexOf("[]") != -1)
                {
                    string sSubTypeName = sTypeName.Replace("[]", "");
                    Type oTempSubType = oAssembly.GetType(sSubTypeName);
                    oObj = Array.CreateInstance(oTempSubType, 0);
                }
                else
                {
                    oObj = oAssembly.CreateInstance(sTypeName);
                }
            }

            // If the direct creation gave nothing, it is retried via the resolved Type, which also
            // covers primitives, strings and enums.
            if (oObj == null)
            {
                Type oType = GetType(sAssemblyName, sTypeName);
                oObj = oType != null ? CreateInstance(oType) : null;
            }
            return oObj;
        }

        /// <summary>
        /// Erzeugt eine Instance der übergebenen Klasse.
        /// </summary>
        public static object CreateInstance(Type oType)
        {
            return CreateInstance(oType, null);
        }

        /// <summary>
        /// Erzeugt eine Instance der übergebenen Klasse.
        /// </summary>
        public static object CreateInstance(Type oType, params object[] pArgs)
        {
            object oObj = null;

            Assembly oAssembly = oType.Assembly;
            if (oAssembly != null)
            {
                //check for simple types
                bool bStringType = oType == typeof(string);
                bool bGuidType = oType == typeof(Guid);
                // Value-like types get a default value instead of a constructor call. An enum gets
                // its first declared value, which Enum.GetValues sorts by numeric value, so it is
                // not necessarily zero.
                if (oType.IsPrimitive || bStringType || bGuidType || oType.IsEnum)
                {
                    if (bStringType)
                    {
                        oObj = string.Empty;
                    }
                    else if (bGuidType)
                    {
                        oObj = System.Guid.Empty;
                    }
                    else if (oType.IsEnum)
                    {
                        //get first possible enum value
                        oObj = Enum.GetValues(oType).GetValue(0);
                    }
                    else if (oType == typeof(bool))
                    {
                        oObj = false;
                    }
                    else if (oType == typeof(System.Byte))
                    {
                        oObj = (byte)0;
                    }
                    else if (oType == typeof(System.Int16))
                    {
                        oObj = (short)0;
                    }
                    else if (oType == typeof(System.UInt16))
                    {
                        oObj = (ushort)0;
                    }
                    else if (oType == typeof(System.Int32))
                    {
                        oObj = (int)0;
                    }
                    else if (oType == typeof(System.UInt32))
                    {
                        oObj = (uint)0;
                    }
                    else if (oType == typeof(System.Int64))
                    {
                        oObj = (long)0;
                    }
                    else if (oType == typeof(System.UInt64))
                    {
                        oObj = (ulong)0;
                    }
                    else if (oType == typeof(System.Single))
                    {
                        oObj = (float)0;
                    }
                    else if (oType == typeof(System.Double))
                    {
                        oObj = (double)0;
                    }
                    else
                    {
                        // Primitives not listed above (char, IntPtr, etc.) yield null instead of
                        // their default.
                        oObj = null;
                    }
                }
                else if (oType.IsArray)
                {
                    Type oSubType = oType.GetElementType();
                    oObj = Array.CreateInstance(oSubType, 0);
                }
                else
                {
                    // The resolver is attached only for this call, so dependencies needed by the
                    // constructor can be matched against assemblies already loaded under their
                    // exact full name.
                    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
                    // pArgs picks the matching constructor; null means the parameterless one.
                    // Non-public constructors are not used because BindingFlags contains neither
                    // Public nor NonPublic beyond CreateInstance.
                    oObj = oAssembly.CreateInstance(oType.FullName, false, BindingFlags.CreateInstance, null, pArgs, null, null);
                    AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
                }
            }
            return oObj;
        }

        /// <summary>
        /// Sucht im AppDomain die geforderte Assembly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly[] myCurrentAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            Assembly assembly = null;
            foreach (Assembly myCurrentAssembly in myCurrentAssemblies)
            {
                // Only an exact full-name match is accepted; a request for a different version
                // returns null and the load fails as before.
                if (myCurrentAssembly.FullName == args.Name)
                {
                    assembly = myCurrentAssembly;
                    break;
                }
            }
            return assembly;
        }

        /// <summary>
        /// Liefert den Wert einer Eigenschaft eines Objektes
        /// </summary>
        /// <param name="oObject"></param>
        /// <param name="sPropertyName"></param>
        /// <returns></returns>
        public static object GetPropertyValue(object oObject, string sPropertyName)
        {
            object oValue = null;
            if (oObject != null)
            {
                // Property paths use backslashes as separators, e.g. "Layer\\Style\\Color";
                // leading and trailing separators are ignored.
                sPropertyName = sPropertyName.Trim('\\');
                int nPosSlash = sPropertyName.IndexOf('\\');
                if (nPosSlash > 0)
                {
                    string sCurrentProp = sPropertyName.Substring(0, nPosSlash);
                    string sNextProp = sPropertyName.Substring(nPosSlash + 1);
                    object oCurObj = GetPropertyValue(oObject, sCurrentProp);
                    // A null intermediate value ends the walk with null instead of throwing, since
                    // the recursive call skips null objects.
                    oValue = GetPropertyValue(oCurObj, sNextProp);
                }
                else
                {
                    Type oObjectType = oObject.GetType();
                    PropertyInfo oPropInfos = oObjectType.GetProperty(sPropertyName);
                    if (oPropInfos != null)
                    {
                        oValue = oPropInfos.GetValue(oObject, null);
                    }
                    else
                    {
                        // Unlike a null object, an unknown property name is an error and throws.
                        throw new Exception("Property " + sPropertyName + " not found in Type " + oObjectType.Name);
                    }
                }
            }
            return oValue;
        }

        /// <summary>
        /// Setzt den Wert einer Eigenschaft eines Objektes
        /// </summary>
        /// <param name="oObject"></param>
        /// <param name="sPropertyName"></param>
        public static void SetPropertyValue(object oObject,
                                            string sPropertyName,
                                            object oValue)
        {
            if (oObject != null)
            {
                sPropertyName = sPropertyName.Trim('\\');
                int nPosSlash = sPropertyName.IndexOf('\\');
                if (nPosSlash > 0)
                {
                    string sCurrentProp = sPropertyName.Substring(0, nPosSlash);
                    string sNextProp = sPropertyName.Substring(nPosSlash + 1);
                    // The intermediate object is read and then written into. If it is a struct,
                    // the write goes to a boxed copy and the owner does not see it.
                    object oCurObj = GetPropertyValue(oObject, sCurrentProp);
                    SetPropertyValue(oCurObj, sNextProp, oValue);
                }
                else
                {
                    Type oObjectType = oObject.GetType();
                    PropertyInfo oPropInfos = oObjectType.GetProperty(sPropertyName);
                    if (oPropInfos != null)
                    {
                        oPropInfos.SetValue(oObject, oValue, null);
                    }
                    else
                    {
                        throw new Exception("Property " + sPropertyName + " not found in Type " + oObjectType.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Liefert die Beschreibung einer Eigenschaft eines Objektes
        /// </summary>
        /// <param name="oObject"></param>
        /// <param name="sPropertyName"></param>
        /// <returns></returns>
        public static PropertyInfo GetProperty(object oObject, string sPropertyName)
        {
            PropertyInfo oPropertyInfo = null;
            if (oObject != null)
            {
                sPropertyName = sPropertyName.Trim('\\');
                int nPosSlash = sPropertyName.IndexOf('\\');
                if (nPosSlash > 0)
                {
                    string sCurrentProp = sPropertyName.Substring(0, nPosSlash);
                    string sNextProp = sPropertyName.Substring(nPosSlash + 1);
                    // The walk reads real values, so the PropertyInfo returned comes from the
                    // runtime type of the last object, not the declared property type. It is null
                    // when an intermediate value is null.
                    object oCurObj = GetPropertyValue(oObject, sCurrentProp);
                    oPropertyInfo = GetProperty(oCurObj, sNextProp);
                }
                else
                {
                    Type oObjectType = oObject.GetType();
                    oPropertyInfo = oObjectType.GetProperty(sPropertyName);
                    if (oPropertyInfo == null)
                    {
                        throw new Exception("Property " + sPropertyName + " not found in Type " + oObjectType.Name);
                    }
                }
            }

            return oPropertyInfo;
        }

        /// <summary>
        /// Vergleicht 2 Objekte auf Gleichheit.
        /// </summary>
        /// <param name="oObj1"></param>
        /// <param name="oObj2"></param>
        /// <returns></returns>
        public static bool Equals(object oObj1, object oObj2)
        {
            bool bEquals = false;
            // Two nulls are equal; exactly one null is unequal; otherwise the left operand's
            // Equals decides.
            if (oObj1 == null && oObj2 == null)
            {
                bEquals = true;
            }
            else if (oObj1 != null && oObj2 != null)
            {
                bEquals = oObj1.Equals(oObj2);
            }
            return bEquals;
        }

        /// <summary>
        /// Prüft ob das übergebene Flag gesetzt ist (mittels Bitoperation).
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oFlags"></param>
        /// <param name="oFlag"></param>
        /// <returns></returns>
        public static bool HasFlag<T>(T oFlags, T oFlag)
        {
            //flags and value will be reinterpreted as bit fields, see "Bit Manipulation"
            long nFlags = Convert.ToInt64(oFlags);
            long nFlag = Convert.ToInt64(oFlag);

            // True if any bit of oFlag is set, not all bits. Example: flags 0b0101 and oFlag
            // 0b0011 give true. A zero flag is never reported as set.
            return (nFlags & nFlag) != 0;
        }

        /// <summary>
        /// Setzt das übergebene Flag (mittels Bitoperation).
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oFlags"></param>
        /// <param name="oFlag"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public static T SetFlag<T>(T oFlags, T oFlag, bool bEnable)
        {
            //find out type of enum
            Type eType = typeof(T);

            //declare and initialize return value
            object oValue = Enum.ToObject(eType, oFlags);

            //reinterpret enums as bit patterns
            long nEnumFlags = Convert.ToInt64(oFlags);
            long nFlag = Convert.ToInt64(oFlag);
            if (bEnable)
            {
                //set flag bit
                oValue = Enum.ToObject(eType, nEnumFlags | nFlag);
            }
            else
            {
                //clear flag bit
                oValue = Enum.ToObject(eType, nEnumFlags & ~nFlag);
            }

            //return promoted value as original enum type
            return (T)oValue;
        }

        public static int ExecuteFile(string sFile, bool bWaitToEnd)
        {
            return ExecuteFile(sFile, "", bWaitToEnd);
        }

        public static int ExecuteFile(string sFile, string sParams, bool bWaitToEnd)
        {
            int nErrorCode = 0;
            Process p = new Process();
            p.StartInfo.FileName = sFile;
            p.StartInfo.Arguments = sParams;
            // Shell execute lets documents open in their associated program, not just executables.
            p.StartInfo.UseShellExecute = true;

            // Start the process
            try
            {
                p.Start();

                // Wait until the process end
                if (bWaitToEnd)
                {
                    p.WaitForExit();
                    nErrorCode = p.ExitCode;
                }
            }
            catch
            {
                // A failed start or wait returns -1; a successful start without waiting returns 0,
                // whatever the process later exits with.
                nErrorCode = -1;
            }

            return nErrorCode;
        }

        /// <summary>
        /// Klont das übergebene Object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oObj"></param>
        /// <returns></returns>
        public static T Clone<T>(T oObj) where T : class, ICloneable
        {
            T oClone;
            oClone = null;
            if (oObj != null)
            {
                // A Clone result of another type than T becomes null.
                oClone = oObj.Clone() as T;
            }
            return oClone;
        }

        /// <summary>
        /// Toleranz, die bei der Vergleich von 2 double-Werten Verwendung findet.
        /// </summary>
        private static double g_fStandardDoubleTolerance = 0.000001;

        /// <summary>
        /// Liefert bzw. setzt den Standardwert, der zur Berechnung der Gleichheit bei doubles herangezogen wird.
        /// </summary>
        public static double StandardDoubleTolerance
        {
            get
            {
                return SystemUtils.g_fStandardDoubleTolerance;
            }
            set
            {
                SystemUtils.g_fStandardDoubleTolerance = value;
            }
        }
        
        /// <summary>
        /// Vergleicht zwei Doublezahlen auf Gleichheit.
        /// </summary>
        /// <param name="f1"></param>
        /// <param name="f2"></param>
        /// <returns>True wenn beiden Float-Werte gleich sind.</returns>
        public static bool Equals(double f1, double f2)
        {
            // floating point numbers may differ by a tiny amount, so when comparing floating point
            // numbers, we compare to within a certain tolerance.
            return SystemUtils.Equals(f1, f2, SystemUtils.g_fStandardDoubleTolerance);
        }
        
        /// <summary>
        /// Vergleicht zwei Doublezahlen auf Gleichheit unter Berücksichtig der übergebenen Toleranz.
        /// </summary>
        /// <param name="f1"></param>
        /// <param name="f2"></param>
        /// <param name="fTolerance"></param>
        /// <returns>True wenn beiden Float-Werte gleich sind.</returns>
        public static bool Equals(double f1, double f2, double fTolerance)
        {
            // The tolerance is strict: with 0.000001, values exactly that far apart are unequal.
            // NaN never equals anything, including itself.
            return Math.Abs(f2 - f1) < fTolerance;        
        }
    }
}
