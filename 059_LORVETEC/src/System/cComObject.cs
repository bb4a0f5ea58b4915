/*
 * Wraps a COM object together with its Type so members can be called by name through late-bound
 * Type.InvokeMember. The object comes from a ProgID, is created from a Type through Activator, or
 * is taken as passed in. Dispose releases the runtime callable wrapper and clears both fields, and
 * the finalizer calls Dispose as well.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System
{
	/// <summary>
	/// Summary description for cComObject.
	/// </summary>
	internal class cComObject : IDisposable
	{
		protected Type m_oComType;
		protected object m_oComObject;

		//---------------------------------------------------------------------
		// Constructor from ProgID:
		//---------------------------------------------------------------------
		internal cComObject (string sProgID)
		{
			// GetTypeFromProgID returns null for an unregistered ProgID, and CreateInstance then
			// throws ArgumentNullException.
			m_oComType = System.Type.GetTypeFromProgID (sProgID);
			m_oComObject = System.Activator.CreateInstance (m_oComType);
		}

		//---------------------------------------------------------------------
		// Constructor from Type:
		//---------------------------------------------------------------------
		internal cComObject (Type oComType)
		{
			m_oComType = oComType;
			m_oComObject = System.Activator.CreateInstance (m_oComType);
		}

		//---------------------------------------------------------------------
		// Constructor from Object:
		//---------------------------------------------------------------------
		internal cComObject (object oComObject)
		{
			m_oComType = oComObject.GetType ();
			m_oComObject = oComObject;
		}

		//---------------------------------------------------------------------
		// Destructor:
		//---------------------------------------------------------------------
		~cComObject ()
		{
			Dispose ();
		}

		//---------------------------------------------------------------------
		// Dispose:
		//---------------------------------------------------------------------
		public void Dispose ()
		{
			m_oComType = null;
			// Clearing m_oComObject after release keeps a second Dispose, or the finalizer after
			// an explicit Dispose, from releasing it again.
			if ( m_oComObject != null ) {
				Marshal.ReleaseComObject (m_oComObject);
				m_oComObject = null;
			}
		}

		//---------------------------------------------------------------------
		// InvokeMember:
		//---------------------------------------------------------------------
		public object InvokeMember (string sMemberName, BindingFlags eMemberType, object[] pParameters)
		{
			// eMemberType selects the kind of call, such as a method, property get or property
			// set; after Dispose both fields are null, so this throws NullReferenceException.
			return m_oComType.InvokeMember (sMemberName, eMemberType, null, m_oComObject, pParameters);
		}

		public object InvokeMember (string sMemberName, BindingFlags eMemberType, object oParameter)
		{
			// A single argument is wrapped in a one-element array.
			return m_oComType.InvokeMember (sMemberName, eMemberType, null, m_oComObject, new object [] { oParameter });
		}

		public object InvokeMember (string sMemberName, BindingFlags eMemberType)
		{
			// Passing null as the argument list means the member is called without arguments.
			return m_oComType.InvokeMember (sMemberName, eMemberType, null, m_oComObject, null);
		}
	}
}
