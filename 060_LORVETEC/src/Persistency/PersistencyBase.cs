/*
 * Gives persistent objects a default identity and empty lifecycle hooks: construction asks GetId
 * for the type's Guid and copies the type's simple name into Name, and subclasses override only
 * the hooks they need. cEmptyObject offers one shared placeholder instance.
 */
using System;
using System.Reflection;
using LORVETEC.Utils;
using VelviRia.Resources;

namespace LORVETEC.Persistency
{
   public abstract class cObjectBase : iObject, iPersistencyEvents
   {
      private Guid m_oId = Guid.Empty;
      private string m_sName = "";


      public cObjectBase ()
      {
	 InitializeObjectToDefault (this);
      }


      public static void InitializeObjectToDefault (iObject oObj)
      {
	 Type oObjType = oObj.GetType ();
	 oObj.Id = GetId (oObjType);
	 oObj.Name = oObjType.Name;
	}

      public static Guid GetId (Type oType)
      {
	 Guid oId = SystemUtils.GetTypeGuid (oType);
	 // A type with no Guid of its own but marked with NewTypeGuidAttribute, inherited markings
	 // included, gets a fresh Guid on every call, so each of its instances ends up with a
	 // different Id.
	 if (oId == Guid.Empty && 
	     SystemUtils.GetCustomAttribute (oType, typeof (NewTypeGuidAttribute), true) != null)
	 {
	    oId = Guid.NewGuid ();
	 }
	 return oId;
      }


      public virtual Guid Id
      {
	 get { return m_oId; }
	 set { m_oId = value; }
      }

      
      public virtual string Name
      {
	 get { return m_sName; }
	 set { m_sName = value; }
      }


      public virtual void AfterLoad () {}

      public virtual void BeforeSave () {}

      public virtual void AfterSave () {}

      /// <summary>
      /// Overrides may set bCancel; the default leaves it unchanged.
      /// </summary>
      public virtual void BeforeDelete (ref bool bCancel) {}

      public virtual void AfterDelete () {}
   }


   public class cEmptyObject : cObjectBase
   {
      public cEmptyObject () {}
      public static cEmptyObject Value = new cEmptyObject ();
   }
}
