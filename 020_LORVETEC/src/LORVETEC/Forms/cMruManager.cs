using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace LORVETEC.Forms
{
	/// <summary>
	/// La ventana que abre los ficheros recientes que elige el usuario.
	/// </summary>
	public interface IMruClient
	{
		void OpenMruFile(string sFileName);
	}

	/// <summary>
	/// Lista de ficheros recientes de un programa: la muestra como submenú de un elemento de menú,
	/// la guarda entre sesiones (un nombre por línea, en la carpeta de datos del usuario, un
	/// fichero por programa) y avisa al cliente cuando se elige una entrada.
	/// </summary>
	public class cMruManager
	{
		public int MaxEntries = 8;
		private ArrayList m_oFiles = new ArrayList();
		private IMruClient m_oClient;
		private MenuItem m_mnuParent;
		private string m_sStoreName;

		public void Initialize(Form oOwner, MenuItem mnuParent)
		{
			m_oClient = oOwner as IMruClient;
			m_mnuParent = mnuParent;
			string sProgram = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
			System.Reflection.Assembly oEntry = System.Reflection.Assembly.GetEntryAssembly();
			if (oEntry != null) sProgram = oEntry.GetName().Name;
			m_sStoreName = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LORVETEC"), sProgram + ".mru");
			m_oFiles.Clear();
			if (File.Exists(m_sStoreName))
			{
				foreach (string sLine in File.ReadAllLines(m_sStoreName))
					if (sLine.Length > 0 && m_oFiles.Count < MaxEntries) m_oFiles.Add(sLine);
			}
			UpdateMenu();
		}

		public string[] Files { get { return (string[])m_oFiles.ToArray(typeof(string)); } }

		/// <summary>Pone el fichero el primero de la lista.</summary>
		public void Add(string sFileName)
		{
			if (sFileName == null || sFileName.Length == 0) return;
			RemoveEntry(sFileName);
			m_oFiles.Insert(0, sFileName);
			while (m_oFiles.Count > MaxEntries) m_oFiles.RemoveAt(m_oFiles.Count - 1);
			Store();
		}

		public void Remove(string sFileName)
		{
			if (sFileName == null) return;
			RemoveEntry(sFileName);
			Store();
		}

		private void RemoveEntry(string sFileName)
		{
			for (int i = m_oFiles.Count - 1; i >= 0; i--)
				if (string.Compare((string)m_oFiles[i], sFileName, true) == 0) m_oFiles.RemoveAt(i);
		}

		private void Store()
		{
			try
			{
				if (m_sStoreName != null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(m_sStoreName));
					File.WriteAllLines(m_sStoreName, Files);
				}
			}
			catch
			{
			}
			UpdateMenu();
		}

		private void UpdateMenu()
		{
			if (m_mnuParent == null) return;
			m_mnuParent.MenuItems.Clear();
			for (int i = 0; i < m_oFiles.Count; i++)
			{
				MenuItem mnuFile = new MenuItem("&" + (i + 1) + " " + m_oFiles[i], new EventHandler(mnuFile_Click));
				m_mnuParent.MenuItems.Add(mnuFile);
			}
			m_mnuParent.Enabled = (m_oFiles.Count > 0);
		}

		private void mnuFile_Click(object sender, EventArgs e)
		{
			int index = ((MenuItem)sender).Index;
			if (m_oClient != null && index < m_oFiles.Count) m_oClient.OpenMruFile((string)m_oFiles[index]);
		}
	}
}
