/*
 * Holds one instance of T per closed generic type and hands it out statically or through any
 * instance.
 */
using System;
using LORVETEC.Utils;


namespace LORVETEC.RunTime.Singleton
{
   public abstract class cSingletonBase <T> : iSingleton <T> where T : class, iSingleton <T>, new ()
   {
      /// <summary>
      /// Qualified with System because inside this namespace the bare name Activator resolves to
      /// LORVETEC.RunTime.Activator.
      /// </summary>
      private static T g_oInstance = System.Activator.CreateInstance <T> ();


      public static T Instance 
      {
         get { return g_oInstance; }
      }


      public static bool IsSingletonInstance (T oInstance)
      {
         return Object.ReferenceEquals (oInstance, g_oInstance);
      }


      public T SingletonInstance 
      {
         get { return g_oInstance; }
      }
   }



   public class cSingletonHost <T> : cSingletonBase <T> where T : class, iSingleton <T>, new ()
   {
   }
}
