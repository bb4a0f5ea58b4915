/*
 * Forwards every creation request to SystemUtils.CreateInstance, by qualified type name, by
 * assembly and type name, or by Type with optional constructor arguments; the generic overloads
 * pass typeof(T) and cast the result to T, which throws if the returned object is not a T.
 */
using System;
using LORVETEC.Utils;


namespace LORVETEC.RunTime
{
   public static class Activator
   {
      public static object CreateInstance (string sFullQualifiedTypeName)
      {
         return SystemUtils.CreateInstance (sFullQualifiedTypeName);
      }

      public static object CreateInstance (string sAssemblyName, string sTypeName)
      {
         return SystemUtils.CreateInstance (sAssemblyName, sTypeName);
      }

      public static object CreateInstance (Type oType)
      {
         return SystemUtils.CreateInstance (oType);
      }

      public static object CreateInstance (Type oType, params object [] pArgs)
      {
         return SystemUtils.CreateInstance (oType, pArgs);
      }

      public static T CreateInstance <T> ()
      {
         return (T) SystemUtils.CreateInstance (typeof (T));
      }

      public static T CreateInstance <T> (params object [] pArgs)
      {
         return (T) SystemUtils.CreateInstance (typeof (T), pArgs);
      }

   }
}
