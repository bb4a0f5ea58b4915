/*
 * Wraps a COM object for late-bound calls. The object is created from a ProgID or a Type, or an
 * existing instance is wrapped directly. InvokeMember passes member calls through the stored
 * Type's reflection binder. Dispose, or the finalizer if Dispose was never called, releases the
 * object with Marshal.ReleaseComObject.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System
{
	internal class cComObject: IDisposable 
	{
		protected Type m_oComType;
		protected Object m_oComObject;

		internal cComObject(string sProgID)
		{
			m_oComType = Type.GetTypeFromProgID(sProgID);
			m_oComObject = Activator.CreateInstance(m_oComType);
		}

		internal cComObject(Type oComType)
		{
			m_oComType = oComType;
			m_oComObject = Activator.CreateInstance(m_oComType);
		}
	
		internal cComObject(Object oComObject)
		{
			m_oComType = oComObject.GetType();
			m_oComObject = oComObject;
		}
	
		~cComObject()
		{
			Dispose();
		}

		public void Dispose()
		{
			m_oComType = null;
			// The null check makes a second Dispose, such as the finalizer's call after an
			// explicit one, do nothing.
			if (m_oComObject != null)
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(m_oComObject);
				m_oComObject = null;
			}
		}

		public object InvokeMember(string sMemberName, BindingFlags eMemberType, object[] pParameters)
		{
			// No binder is passed, so the default binder is used.
			return m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, pParameters);
		}

		public object InvokeMember(string sMemberName, BindingFlags eMemberType, object oParameter)
		{
			return m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, new Object[] {oParameter});
		}

		public object InvokeMember(string sMemberName, BindingFlags eMemberType)
		{
			return m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, null);
		}
	}
}
