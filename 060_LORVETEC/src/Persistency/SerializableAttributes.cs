/*
 * Declares the attributes that mark classes and properties for serialization and carry
 * per-property options: direction flags, persistency context, tag path, text format and
 * per-instance type Guids. Each attribute stores its constructor arguments and exposes them, and
 * checks such as CanSerialize and SupportsContext are computed from the stored flags.
 */
using System;
using LORVETEC.Utils;

namespace LORVETEC.Persistency
{
   #region ExplicitMemberSerializationAttribute

   [AttributeUsage (AttributeTargets.Class)]
   public sealed class ExplicitMemberSerializationAttribute : Attribute
   {
      public ExplicitMemberSerializationAttribute ()
      {
      }
   }

   #endregion


   #region SerializablePropertyAttribute

   [AttributeUsage (AttributeTargets.Property)]
   public sealed class SerializablePropertyAttribute : Attribute
   {
      /// <summary>
      /// Stays at the enum's zero value unless a constructor sets it, which includes neither
      /// SerializeOnly nor DeserializeOnly, so the property is both written and read.
      /// </summary>
      private eMemberSerializationFlags m_oSerializationFlags;
      private ePersistencyContext m_oPersistencyContext = ePersistencyContext.All;

      public SerializablePropertyAttribute ()
      {
      }


      public SerializablePropertyAttribute (eMemberSerializationFlags oSerializationFlags)
      {
         m_oSerializationFlags = oSerializationFlags;
      }


      public SerializablePropertyAttribute (ePersistencyContext oContext)
      {
         m_oPersistencyContext = oContext;
      }


      public SerializablePropertyAttribute (ePersistencyContext oContext,
					    eMemberSerializationFlags oSerializationFlags)
      {
         m_oPersistencyContext = oContext;
         m_oSerializationFlags = oSerializationFlags;
      }


      public bool CanSerialize
      {
	 // Only DeserializeOnly blocks writing; a value carrying both SerializeOnly and
	 // DeserializeOnly makes CanSerialize and CanDeserialize both false.
	 get { return !m_oSerializationFlags.HasFlag (eMemberSerializationFlags.DeserializeOnly); }
      }


      public bool CanDeserialize
      {
	 get { return !m_oSerializationFlags.HasFlag (eMemberSerializationFlags.SerializeOnly); }
      }


      public bool ReuseInstance
      {
	 get { return m_oSerializationFlags.HasFlag (eMemberSerializationFlags.ReuseInstance); }
      }


      public eMemberSerializationFlags SerializationFlags
      {
	 get { return m_oSerializationFlags; }
      }


      public ePersistencyContext PersistencyContext
      {
	 get { return m_oPersistencyContext; }
      }


      public bool SupportsContext (ePersistencyContext oContext)
      {
         // True when the queried context shares at least one bit with the stored one, so a
         // property left at All matches any context that has a bit in common with All.
         return ((oContext & m_oPersistencyContext) != 0);
      }
   }

   #endregion


   #region NonSerializablePropertyAttribute

   [AttributeUsage (AttributeTargets.Property)]
   public sealed class NonSerializablePropertyAttribute : Attribute
   {
      public NonSerializablePropertyAttribute ()
      {
      }
   }

   #endregion


   #region TypeSerializationModeAttribute

   /// <summary>
   /// Not sealed because SerializationTagNameAttribute derives from it, always passing Implicit.
   /// </summary>
   [AttributeUsage (AttributeTargets.Class | AttributeTargets.Property)]
   public class TypeSerializationModeAttribute : Attribute
   {
      private eTypeSerializationMode m_oMode = eTypeSerializationMode.Implicit;

      public TypeSerializationModeAttribute (eTypeSerializationMode oMode)
      {
         m_oMode = oMode;
      }


      public eTypeSerializationMode Mode
      {
	 get { return m_oMode; }
      }
   }

   #endregion


   #region SerializationTagNameAttribute

   [AttributeUsage (AttributeTargets.Class | AttributeTargets.Property)]
   public sealed class SerializationTagNameAttribute : TypeSerializationModeAttribute
   {
      private string m_sRootPath = "";
      private string m_sName = "";
       

      public SerializationTagNameAttribute (string sName) : base (eTypeSerializationMode.Implicit)
      {
         // Splits a backslash path into root and leaf: "\Config\Items\Item\" is trimmed to
         // "Config\Items\Item", and the last backslash splits that into RootPath "\Config\Items\"
         // and Name "Item", so FullPath is "\Config\Items\Item"; a name without a backslash, such
         // as "Item", leaves RootPath empty.
         sName = sName.Trim ('\\');
         int nPos = sName.LastIndexOf ('\\');
         if (nPos != -1)
         {
            m_sRootPath = "\\" + sName.Substring (0, nPos) + "\\";
            m_sName = sName.Substring (nPos + 1);
         }
         else
            m_sName = sName;
      }


      public SerializationTagNameAttribute (string sName, string sElementTag,
                                            string sElementsTag) : base (eTypeSerializationMode.Implicit)
      {
         // sName is split the same way as in the one-argument constructor.
         sName = sName.Trim ('\\');
         int nPos = sName.LastIndexOf ('\\');
         if (nPos != -1)
         {
            m_sRootPath = "\\" + sName.Substring (0, nPos) + "\\";
            m_sName = sName.Substring (nPos + 1);
         }
         else
            m_sName = sName;
      }


      public string RootPath
      {
         get { return m_sRootPath; }
      }


      public string Name
      {
         get { return m_sName; }
      }


      public string FullPath
      {
         // Plain concatenation is enough because RootPath, when not empty, already ends in a
         // backslash.
         get { return m_sRootPath + m_sName; }
      }
   }

   #endregion


#region SerializationFormatAttribute

   [AttributeUsage (AttributeTargets.Property)]
   public sealed class SerializationFormatAttribute : Attribute
   {
      private string m_sFormat = "";
      /// <summary>
      /// Used unless a constructor supplies another provider; Format stays empty unless one is
      /// given.
      /// </summary>
      private IFormatProvider m_piFormatProvider = TextUtils.CultureInfoEnglish;


      public SerializationFormatAttribute (string sFormat)
      {
         m_sFormat = sFormat;
      }


      public SerializationFormatAttribute (IFormatProvider piFormatProvider)
      {
         m_piFormatProvider = piFormatProvider;
      }


      public SerializationFormatAttribute (string sFormat,
	 				   IFormatProvider piFormatProvider)
      {
         m_sFormat = sFormat;
         m_piFormatProvider = piFormatProvider;
      }

      public string Format
      {
         get { return m_sFormat; }
      }


      public IFormatProvider FormatProvider
      {
         get { return m_piFormatProvider; }
      }
   }

   #endregion


   #region NewTypeGuidAttribute

   /// <summary>
   /// Has no AttributeUsage, so it can be placed on any target; cObjectBase.GetId looks for it on
   /// types.
   /// </summary>
   public sealed class NewTypeGuidAttribute : Attribute
   {
      public NewTypeGuidAttribute ()
      {
      }
   }

   #endregion
}
