namespace LORVETEC.Services.RasterServer
{
	using System;
	using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;

	/// <summary>
	/// Descripción breve de cRasterServerFactory.
	/// </summary>
	public class cRasterServerFactory
	{
		#region :: Constantes privadas

		/// <summary>
		/// Used as the port by CreateObject and by the three-argument CreateRmtObject1 whenever no
		/// port is given.
		/// </summary>
		protected const int DEFAULT_PORT = 50531;
	
		#endregion

		#region :: Miembros públicos

		/// <summary>
		/// Crea un objeto remoto de tipo TerrainRmtReader a partir de una familia de capas
		/// </summary>
		/// <param name="sRmtChannel">Canal de comunicación remota utilizado, tcp // http</param>
		/// <param name="sRmtHost">Servidor Cartográfico</param>
		/// <param name="sRmpPort">Puerto del canal de comunicación remota</param>
		/// <param name="sRmtFamily">Familia de capas del Canal remoto</param>
		/// <returns></returns>
		public static LORVETEC.Services.TerrainServer.ITerrainServer CreateRmtObject1(string sRmtChannel,string sRmtHost,int sRmpPort,string sRmtFamily)
		{
			if (sRmtFamily!=null && sRmtFamily.Length>0)
				return cRasterServerFactory.CreateRmtObject2(sRmtChannel,string.Format("{0}://{1}:{2}/{3}_TerrainRmtReader.soap",sRmtChannel,sRmtHost,sRmpPort,sRmtFamily));
			else
				return cRasterServerFactory.CreateRmtObject2(sRmtChannel,string.Format("{0}://{1}:{2}/TerrainRmtReader.soap",sRmtChannel,sRmtHost,sRmpPort));
		}

		/// <summary>
		/// Crea un objeto remoto de tipo TerrainRmtReader a partir de una familia de capas
		/// </summary>
		/// <param name="sRmtChannel">Canal de comunicación remota utilizado, tcp // http</param>
		/// <param name="sRmtHost">Servidor Cartográfico</param>
		/// <param name="sRmtFamily">Familia de capas del Canal remoto</param>
		/// <returns></returns>
		public static LORVETEC.Services.TerrainServer.ITerrainServer CreateRmtObject1(string sRmtChannel,string sRmtHost,string sRmtFamily)
		{
			return cRasterServerFactory.CreateRmtObject1(sRmtChannel,sRmtHost,cRasterServerFactory.DEFAULT_PORT,sRmtFamily);
		}

		/// <summary>
		/// Crea un objeto remoto de tipo TerrainRmtReader
		/// </summary>
		/// <param name="sRmtChannel">Canal de comunicación remota utilizado</param>
		/// <param name="sRmtObjectUri">Uri del objeto remoto</param>
		/// <returns></returns>
		public static LORVETEC.Services.TerrainServer.ITerrainServer CreateRmtObject2(string sRmtChannel,string sRmtObjectUri)
		{
			// Only "tcp", in any case, selects TCP. Every other channel value, including an empty
			// one, falls back to HTTP.
			if (string.Compare(sRmtChannel,"tcp",true)==0)
			{
                IChannel oRmtChannel = System.Runtime.Remoting.Channels.ChannelServices.GetChannel("tcp");
				// A channel name can be registered only once per application domain, so an
				// existing channel is reused. Registering it again would throw.
				if (oRmtChannel==null)
				{
					oRmtChannel = new TcpChannel();
					System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(oRmtChannel,false);
				}
			}
			else
			{
                IChannel oRmtChannel = System.Runtime.Remoting.Channels.ChannelServices.GetChannel("http");
				if (oRmtChannel==null)
				{
					oRmtChannel = new HttpChannel();
					System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(oRmtChannel,false);
				}
			}

			// GetObject only builds a proxy. The server is first contacted, and connection errors
			// are raised, on the first call made through it.
			return (LORVETEC.Services.TerrainServer.ITerrainServer) System.Activator.GetObject(typeof(LORVETEC.Services.TerrainServer.ITerrainServer),sRmtObjectUri);
		}

		public static LORVETEC.Services.TerrainServer.ITerrainServer CreateObject(string sSourceName,out int pOutputSRS)
		{
			string sServerType=string.Empty;
			string sRmtChannel=string.Empty;
			string sRmtHost=string.Empty;
			string sRmtFamily=string.Empty;
			int sRmtPort=DEFAULT_PORT;
			string sXmlConfig=string.Empty;
			string user = string.Empty;
			string password = string.Empty;

			// Set first so every return path assigns the out value. It stays 0 unless a
			// SystemReference option appears.
			pOutputSRS = 0;

			// Decodificar la cadena de conexión
			sSourceName = LORVETEC.Graphics.GeomEngine.cElement.DecodeConnectionString(sSourceName);

			// Image files skip option parsing. Their server type matches no case below, so the
			// default provider receives the file path as its config.
			if (Path.GetExtension(sSourceName).ToLower()==".ecw" || Path.GetExtension(sSourceName).ToLower()==".jp2" || Path.GetExtension(sSourceName).ToLower()==".sid")
			{
				sServerType="EcwImageFile";
				sXmlConfig = sSourceName;
			}
			else
			{
				foreach (string sOpt in sSourceName.Split(new char[]{';'}))
				{
					// Keys are compared case-insensitively, and a repeated key keeps its last
					// value. A pair that does not split into exactly two parts, such as a value
					// containing '=', is skipped. A non-numeric RmtPort throws FormatException.
					string[] sValOpt = sOpt.Split(new char[]{'='});

					if (sValOpt.GetLength(0)==2)
					{
						if (string.Compare(sValOpt[0],"RasterServerType",true)==0 || string.Compare(sValOpt[0],"TerrainServerType",true)==0)
							sServerType = sValOpt[1].ToLower();
						else if (string.Compare(sValOpt[0],"RmtChannel",true)==0)
							sRmtChannel = sValOpt[1];
						else if (string.Compare(sValOpt[0],"RmtHost",true)==0)
							sRmtHost = sValOpt[1];
						else if (string.Compare(sValOpt[0],"RmtPort",true)==0)
							sRmtPort = System.Convert.ToInt32(sValOpt[1]);
						else if (string.Compare(sValOpt[0],"RmtFamily",true)==0)
							sRmtFamily = sValOpt[1];
						else if (string.Compare(sValOpt[0],"XmlConfigFile",true)==0)
							sXmlConfig = sValOpt[1];
						else if (string.Compare(sValOpt[0],"SystemReference",true)==0)
						{
							pOutputSRS = LORVETEC.Graphics.GeomEngine.SystemConverter.GetSystemCode(sValOpt[1]);
						}
						else if (string.Compare(sValOpt[0], "Username", true) == 0)
						{
							user = sValOpt[1];
						}
						else if (string.Compare(sValOpt[0], "Password", true) == 0)
						{
							password = sValOpt[1];
						}
					}
				}
			}

			// Crear el objeto
			switch (sServerType) 
			{
				// Only the server type is lowercased, so these labels match whatever case was
				// given. An empty or unknown type reaches the default.
				case "remoting":
					return cRasterServerFactory.CreateRmtObject1(sRmtChannel,sRmtHost,sRmtPort,sRmtFamily);
				case "webservice":
					return new LORVETEC.Services.TerrainServer.cWebTerrainProvider(user,password);
				case "wmsservice":
					return new LORVETEC.Services.TerrainServer.cWmsTerrainProvider(sRmtHost,pOutputSRS);
				case "webrsrservice":
					return new LORVETEC.Services.TerrainServer.cRsrTerrainProvider(sRmtHost,user,password);
				default:
					return new LORVETEC.Services.TerrainServer.cTerrainProvider(sXmlConfig);
			}
		}

		#endregion
	}
}
