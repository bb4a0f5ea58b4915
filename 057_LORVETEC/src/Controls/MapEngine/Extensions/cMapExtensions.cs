using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>
	/// Las extensiones de una aplicación de mapas: cada tipo exportado derivado de IMapExtension en
	/// las DLL de la carpeta de extensiones, creado con su constructor público sin parámetros e
	/// inicializado con la aplicación.
	/// </summary>
	public class cMapExtensions : IEnumerable, IDisposable
	{
		private IMapApplication m_oApplication;
		private string m_sFolder;
		private ArrayList m_oExtensions = new ArrayList();

		public cMapExtensions(IMapApplication oApplication, string sExtensionsFolder)
		{
			m_oApplication = oApplication;
			m_sFolder = sExtensionsFolder;
			if (sExtensionsFolder == null || !Directory.Exists(sExtensionsFolder))
				return;

			foreach (string sDllFile in Directory.GetFiles(sExtensionsFolder, "*.dll"))
			{
				Type[] pTypes;
				try
				{
					pTypes = Assembly.LoadFile(Path.GetFullPath(sDllFile)).GetExportedTypes();
				}
				catch (Exception exc)
				{
					// Una DLL que no es una extensión (o no carga) se ignora.
					System.Diagnostics.Debug.WriteLine(sDllFile + ": " + exc.Message);
					continue;
				}
				foreach (Type oType in pTypes)
				{
					if (oType.IsAbstract || !oType.IsSubclassOf(typeof(IMapExtension)) || oType.GetConstructor(Type.EmptyTypes) == null)
						continue;
					try
					{
						IMapExtension oExtension = (IMapExtension)Activator.CreateInstance(oType);
						if (oExtension.Initialize(oApplication))
							m_oExtensions.Add(oExtension);
						else
							oExtension.Dispose();
					}
					catch (Exception exc)
					{
						System.Diagnostics.Debug.WriteLine(oType.FullName + ": " + exc.ToString());
					}
				}
			}
		}

		/// <summary>La carpeta de la que se leyeron las extensiones.</summary>
		public string Folder
		{
			get { return m_sFolder; }
		}

		public int Count
		{
			get { return m_oExtensions.Count; }
		}

		public IMapExtension this[int index]
		{
			get { return (IMapExtension)m_oExtensions[index]; }
		}

		/// <summary>
		/// La extensión cuyo tipo (nombre completo, que es también su cadena de persistencia en la
		/// disposición de paneles) o nombre de extensión es el dado; null si no hay ninguna.
		/// </summary>
		public IMapExtension this[string sName]
		{
			get
			{
				foreach (IMapExtension oExtension in m_oExtensions)
					if (oExtension.GetType().ToString() == sName || string.Compare(oExtension.GetExtensionName(), sName, true) == 0)
						return oExtension;
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_oExtensions.GetEnumerator();
		}

		/// <summary>Termina y libera todas las extensiones.</summary>
		public void Dispose()
		{
			foreach (IMapExtension oExtension in m_oExtensions)
			{
				try
				{
					oExtension.m_bUnloadingApplication = true;
					oExtension.DetachWindow();
					oExtension.Terminate();
					oExtension.Dispose();
				}
				catch (Exception exc)
				{
					System.Diagnostics.Debug.WriteLine(exc.Message);
				}
			}
			m_oExtensions.Clear();
		}
	}
}
