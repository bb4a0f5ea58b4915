using System;
using System.Xml;
using System.Xml.Serialization;

namespace General
{
	/// <summary>
	/// ClienteConfig: 
	/// Carga y almacena los datos contenidos en un fichero que referencia un objeto remoto
	/// (Remoting o Web Service).
	/// </summary>
	public class ClienteConfig
	{

		private string mHost;
		private string mChannelType;
		private int mChannelPort;
		private string mURL;
		private string mWebServiceURL;

		public ClienteConfig(string configFile)
		{

			// XmlResolver is cleared so loading never fetches external DTDs or entities; the file
			// is read as standalone XML.
			XmlDocument doc = new XmlDocument();			
			doc.XmlResolver = null;

			// Load failures are wrapped so callers see the file name.
			try
			{
				doc.Load(configFile);
			}
			catch(XmlException e)
			{
				string mensaje = "Error al cargar " + configFile;
				throw new System.ApplicationException(mensaje, e);
			}
			catch(Exception e)
			{
				string mensaje = "Error al cargar " + configFile;
				throw new System.ApplicationException(mensaje, e);
			}

			XmlNode root = doc.DocumentElement;
			
			XmlNode foo = null;
            
			// Every node is required; the first missing one aborts construction with a message
			// naming it, so a partly read configuration is never returned.
			XmlNode foo1 = root.SelectSingleNode("child::Remoting");
			if(foo1 == null)
				throw new System.ApplicationException("No existe el nodo Remoting en el fichero de configuración.");

			foo = foo1.SelectSingleNode("child::Host");
			if(foo == null)
				throw new System.ApplicationException("No existe el nodo Host en el fichero de configuración.");

			mHost = foo.InnerText;

			XmlNode foo2 = foo1.SelectSingleNode("child::Channel");
			if(foo2 == null)
				throw new System.ApplicationException("No existe el nodo Channel en el fichero de configuración.");

			foo = foo2.SelectSingleNode("child::Tipo");
			if(foo == null)
				throw new System.ApplicationException("No existe el nodo Tipo en el fichero de configuración.");

			mChannelType = foo.InnerText;

			foo = foo2.SelectSingleNode("child::Puerto");
			if(foo == null)
				throw new System.ApplicationException("No existe el nodo Puerto en el fichero de configuración.");

			try
			{
				// Convert.ToInt32 rejects empty, non-numeric or out-of-range text; any such
				// failure is rethrown as one ApplicationException. No port range check is made, so
				// zero or negative values pass.
				mChannelPort = System.Convert.ToInt32(foo.InnerText);
			}
			catch (System.Exception e)
			{
				string mensaje = "Error al convertir el puerto.";
				throw new System.ApplicationException(mensaje, e);
			}

			foo = foo1.SelectSingleNode("child::URL");
			if(foo == null)
				throw new System.ApplicationException("No existe el nodo URL en el fichero de configuración.");

			mURL = foo.InnerText;

			XmlNode foo3 = root.SelectSingleNode("child::WebService");
			if(foo3 == null)
				throw new System.ApplicationException("No existe el nodo WebService en el fichero de configuración.");

			// This URL is looked up under WebService, distinct from the Remoting URL read above.
			foo = foo3.SelectSingleNode("child::URL");
			if(foo == null)
				throw new System.ApplicationException("No existe el nodo URL (Web Service) en el fichero de configuración.");

			mWebServiceURL = foo.InnerText;

			doc = null;
		}
		

		public string Host
		{
			get
			{
				return mHost;
			}
		}


		public string ChannelType
		{
			get
			{
				return mChannelType;
			}
		}


		public int ChannelPort
		{
			get
			{
				return mChannelPort;
			}
		}


		public string URL
		{
			get
			{
				return mURL;
			}
		}


		public string WebServiceURL
		{
			get
			{
				return mWebServiceURL;
			}
		}


		public string URLCompleta
		{
			get
			{
				return (mChannelType + "://" + mHost + ":" + mChannelPort.ToString() + "/" + mURL);
			}
		}

	}
}
