/*
 * Reads an XML configuration file once in the constructor and stores the values in private fields.
 * The values are a Remoting host, channel type, port and URL, plus a Web Service URL, all exposed
 * through read-only properties. A load failure, a missing element or a non-numeric port all
 * surface as ApplicationException, so a constructed instance has every field assigned. URLCompleta
 * joins the Remoting values into one address.
 */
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

			XmlDocument doc = new XmlDocument();			
			// A null XmlResolver stops Load from fetching external resources, such as DTDs, that
			// the file references.
			doc.XmlResolver = null;

			try
			{
				doc.Load(configFile);
			}
			catch(XmlException e)
			{
				// Both catch branches wrap the failure the same way and keep the original
				// exception as the inner exception.
				string mensaje = "Error al cargar " + configFile;
				throw new System.ApplicationException(mensaje, e);
			}
			catch(Exception e)
			{
				string mensaje = "Error al cargar " + configFile;
				throw new System.ApplicationException(mensaje, e);
			}

			XmlNode root = doc.DocumentElement;
			
			XmlNode oNode = null;
            
			// The child:: axis matches only direct children. The expected layout is root >
			// Remoting > (Host, Channel > (Tipo, Puerto), URL) and root > WebService > URL.
			XmlNode oRemotingNode = root.SelectSingleNode("child::Remoting");
			if(oRemotingNode == null)
				throw new System.ApplicationException("No existe el nodo Remoting en el fichero de configuración.");

			oNode = oRemotingNode.SelectSingleNode("child::Host");
			if(oNode == null)
				throw new System.ApplicationException("No existe el nodo Host en el fichero de configuración.");

			mHost = oNode.InnerText;

			XmlNode oChannelNode = oRemotingNode.SelectSingleNode("child::Channel");
			if(oChannelNode == null)
				throw new System.ApplicationException("No existe el nodo Channel en el fichero de configuración.");

			oNode = oChannelNode.SelectSingleNode("child::Tipo");
			if(oNode == null)
				throw new System.ApplicationException("No existe el nodo Tipo en el fichero de configuración.");

			mChannelType = oNode.InnerText;

			oNode = oChannelNode.SelectSingleNode("child::Puerto");
			if(oNode == null)
				throw new System.ApplicationException("No existe el nodo Puerto en el fichero de configuración.");

			try
			{
				// Convert.ToInt32 throws on non-numeric or out-of-range text. For example, "8080"
				// gives 8080, while "abc" ends up as an ApplicationException.
				mChannelPort = System.Convert.ToInt32(oNode.InnerText);
			}
			catch (System.Exception e)
			{
				string mensaje = "Error al convertir el puerto.";
				throw new System.ApplicationException(mensaje, e);
			}

			oNode = oRemotingNode.SelectSingleNode("child::URL");
			if(oNode == null)
				throw new System.ApplicationException("No existe el nodo URL en el fichero de configuración.");

			mURL = oNode.InnerText;

			XmlNode oWebServiceNode = root.SelectSingleNode("child::WebService");
			if(oWebServiceNode == null)
				throw new System.ApplicationException("No existe el nodo WebService en el fichero de configuración.");

			// This URL is a child of WebService, separate from the Remoting URL read earlier.
			oNode = oWebServiceNode.SelectSingleNode("child::URL");
			if(oNode == null)
				throw new System.ApplicationException("No existe el nodo URL (Web Service) en el fichero de configuración.");

			mWebServiceURL = oNode.InnerText;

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
