using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System
{
	/// <summary>
	/// Wraps a COM instance for late-bound calls by member name and releases it on Dispose.
	/// </summary>
	internal class cComObject : IDisposable
	{
		protected Type		m_oComType;
		protected object	m_oComObject;

		/// <summary>
		/// Creams referencia al objeto COM
		/// </summary>
		/// <param name="sProgID">Identificador del objeto COM, por ejemplo "geomodelhandler.cgmhandler"</param>
		internal cComObject(string sProgID)
		{
			// If the ProgID is not registered, the type is null and CreateInstance throws.
			m_oComType = Type.GetTypeFromProgID (sProgID);
			m_oComObject = Activator.CreateInstance(m_oComType);
		}

		/// <summary>
		/// Creams referencia al objeto COM
		/// </summary>
		/// <param name="oComType">Tipo del objeto COM a crear</param>
		internal cComObject(System.Type oComType)
		{
			m_oComType = oComType;
			m_oComObject = Activator.CreateInstance(m_oComType);
		}

		/// <summary>
		/// Creams referencia al objeto COM
		/// </summary>
		/// <param name="oComObject">Objeto COM ya creado</param>
		internal cComObject(object oComObject)
		{
			// Takes ownership of an existing COM object, which Dispose will release.
			m_oComType = oComObject.GetType();
			m_oComObject = oComObject;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~cComObject()
		{
			// The finalizer calls Dispose, so the release also runs when Dispose was never called
			// explicitly.
			Dispose();
		}

		/// <summary>
		/// Desconecta el objeto C#
		/// </summary>
		public void Dispose()
		{
			m_oComType = null;
			if (m_oComObject!=null)
			{
				// Setting the field to null after the release makes a second Dispose, such as from
				// the finalizer, a no-op.
				Marshal.ReleaseComObject(m_oComObject);
				m_oComObject = null;
			}
		}

		/// <summary>
		/// Invoca un método asociado con un objeto COM
		/// </summary>
		/// <param name="sMemberName">Nombre del método o variable a que se quiere acceder</param>
		/// <param name="eMemberType">Indica si se quiere acceder a un método o a una variable</param>
		/// <param name="pParameters">Parámetros que se deben pasar al método</param>
		/// <returns>null en caso de error, o el retorno del método o variable</returns>
		public object InvokeMember(string sMemberName, BindingFlags eMemberType, object[] pParameters)
		{
			// eMemberType must include the invoke or get/set flags for the member kind; errors
			// from the COM call are thrown to the caller.
			return (m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, pParameters));
		}

		/// <summary>
		/// Invoca un método con un único parámetro asociado con un objeto COM
		/// </summary>
		/// <param name="sMemberName">Nombre del método o variable a que se quiere acceder</param>
		/// <param name="eMemberType">Indica si se quiere acceder a un método o a una variable</param>
		/// <param name="oParameter">Parámetro único que se quiere pasar al método</param>
		/// <returns>null en caso de error, o el retorno del método o variable</returns>
		public object InvokeMember(string sMemberName, BindingFlags eMemberType, object oParameter)
		{
			return (m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, new object[]{oParameter}));
		}

		/// <summary>
		/// Invoca un método sin parámetros asociado con un objeto COM
		/// </summary>
		/// <param name="sMemberName">Nombre del método o variable a que se quiere acceder</param>
		/// <param name="eMemberType">Indica si se quiere acceder a un método o a una variable</param>
		/// <returns>null en caso de error, o el retorno del método o variable</returns>
		public object InvokeMember(string sMemberName, BindingFlags eMemberType)
		{
			return (m_oComType.InvokeMember(sMemberName, eMemberType, null, m_oComObject, null));
		}
	}
}
