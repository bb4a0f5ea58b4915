using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using LORVETEC.Graphics.Win32;
using LORVETEC.Data;

namespace LORVETEC.Utils
{
	/// <summary>
	/// Utilidades para la gestión de funciones que requieran el uso de MicroStation
	/// </summary>
	public sealed class MicroStation
	{
		/// <summary>
		/// Private, so the class is used only through its static members and nested types.
		/// </summary>
		private MicroStation()
		{
		}

		/// <summary>
		/// Devuelve las versiones de MicroStation instaladas
		/// </summary>
		public static cMicroStationDescriptor[] GetInstalledVersions()
		{
			// Callers get null, not an empty array, when no version is found.
			cMicroStationDescriptor[] pRes = null;
			System.Collections.ArrayList aVersions = new System.Collections.ArrayList(51);
			cMicroStationDescriptor oDescriptor = null;
			// Reading V7.Descriptor runs V7's static initializer, so the drive scan happens once
			// per process.
			oDescriptor = V7.Descriptor;
			if (oDescriptor != null)
			{
				aVersions.Add(oDescriptor);
			}
			if (aVersions.Count > 0)
			{
				pRes = (cMicroStationDescriptor[])aVersions.ToArray(typeof(cMicroStationDescriptor));
			}
			return pRes;
		}

		public enum eMicroStationVersion : int { V7, V8 };
		/// <summary>
		/// Plain holder for a detected install; its setters do no checks.
		/// </summary>
		public sealed class cMicroStationDescriptor
		{
			private eMicroStationVersion m_version;
			public eMicroStationVersion Version
			{
				get
				{
					return this.m_version;
				}
				set
				{
					this.m_version = value;
				}
			}
			private string m_installPath = null;
			public string InstallPath
			{
				get
				{
					return this.m_installPath;
				}
				set
				{
					this.m_installPath = value;
				}
			}
			private string m_exePath = null;
			public string ExePath
			{
				get
				{
					return this.m_exePath;
				}
				set
				{
					this.m_exePath = value;
				}
			}
		}
		/// <summary>
		/// Funciones para trabajar con MicroStation v7
		/// </summary>
		public sealed class V7
		{
			/// <summary>
			/// Null when no drive has the executable.
			/// </summary>
			private static cMicroStationDescriptor m_descriptor = V7.GetDescriptor_Internal();
			private V7()
			{
			}
			private static cMicroStationDescriptor GetDescriptor_Internal()
			{
				cMicroStationDescriptor oDescriptor = null;
				string[] pDrives = System.IO.Directory.GetLogicalDrives();
				foreach (string s in pDrives)
				{
					string sInstallPath = s + "WIN32APP" + "\\" + "uStation";
					string sExePath = sInstallPath + "\\" + "uStation.exe";
					if (File.Exists(sExePath))
					{
						oDescriptor = new cMicroStationDescriptor();
						oDescriptor.Version = eMicroStationVersion.V7;
						oDescriptor.InstallPath = sInstallPath;
						oDescriptor.ExePath = sExePath;
						break;
					}
				}
				return oDescriptor;
			}
			public static cMicroStationDescriptor Descriptor
			{
				get
				{
					return m_descriptor;
				}
				set
				{
					// A descriptor whose ExePath does not exist is ignored; a null value throws
					// when ExePath is read.
					if (File.Exists(value.ExePath))
					{
						m_descriptor = value;
					}
				}
			}

			/// <summary>
			/// Sustituye el contenido de una celdas por el ya existente en una biblioteca.
			/// </summary>
			/// <param name="dgnFile">Fichero DGN donde se encuentras las celdas</param>
			/// <param name="cellLibrary">Biblioteca desde donde se recuperarán las celdas</param>
			/// <remarks>Las bibliotecas creadas para su uso en MicroStation 2008, no pueden utilizarse en MicroStation/J. En su lugar, es necesario utilizar la existente por defecto ("cells.cel)
			/// </remarks>
			public static void ExtractCells(string dgnFile, ref string cellLibraryFile, bool bIs3D)
			{
				if (m_descriptor != null)
				{
					string sMa = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + @"\GenLibCelDeDGN.ma";

					// Because the parameter is ref, the caller receives the default library path
					// when it passes null.
					if (cellLibraryFile == null)
					{
						cellLibraryFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + @"\cells.cel";
					}
					// The arguments are joined without quotes, so a space would split a path.
					if (cellLibraryFile.IndexOf(" ") != -1 || dgnFile.IndexOf(" ") != -1)
					{
						throw new Exception("MicroStation 95 no soporta espacios en los nombres de fichero");
					}
					if (!File.Exists(sMa))
					{
						// Embedded resources are written only when missing, so an existing file is
						// reused as is.
						ResourceHelper.SaveFile("GenLibCelDeDGN.ma", sMa);
					}
					if (!File.Exists(cellLibraryFile))
					{
						// The bundled template is chosen by bIs3D.
						ResourceHelper.SaveFile(bIs3D ? "cells3D.cel" : "cells2D.cel", cellLibraryFile);
					}
					// If either file is still missing, nothing runs and no error is raised.
					if (File.Exists(sMa) && File.Exists(cellLibraryFile))
					{
						// For example, -waC:\App\GenLibCelDeDGN.ma -iC:\d\a.dgn
						// -iFCEL:C:\App\cells.cel.
						string sArgs = "-wa" + sMa + " -i" + dgnFile + " -iFCEL:" + cellLibraryFile;
						Win32.ShellExecuteSync(IntPtr.Zero, "open", m_descriptor.ExePath, sArgs, "", Win32.eShowWindowCommands.SW_HIDE);
						Utils.FileUtils.DeleteFiles(System.IO.Path.GetDirectoryName(dgnFile) + @"\*.lis");
					}
				}
				else
				{
					throw new Exception("MicrosTation V7 no está instalado");
				}
			}

			public static void FixCells(string dgnFile, string cellLibraryFile)
			{
				if (m_descriptor != null)
				{
					string sMa = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + @"\procele.ma";
					if (cellLibraryFile.IndexOf(" ") != -1 || dgnFile.IndexOf(" ") != -1 || sMa.IndexOf(" ") != -1)
					{
						throw new Exception("MicroStation 95 no soporta espacios en los nombres de fichero");
					}
					if (!File.Exists(sMa))
					{
						ResourceHelper.SaveFile("procele.ma", sMa);
					}
					// Here the cell library is never created, so a missing library skips the run
					// silently.
					if (File.Exists(sMa) && File.Exists(cellLibraryFile))
					{
						string sArgs = "-wa" + sMa + " -i" + dgnFile + " -ite:2 -i/updcell:" + cellLibraryFile;
						Win32.ShellExecuteSync(IntPtr.Zero, "open", m_descriptor.ExePath, sArgs, "", Win32.eShowWindowCommands.SW_SHOWMINIMIZED);
						Utils.FileUtils.DeleteFiles(System.IO.Path.GetDirectoryName(dgnFile) + @"\*.lis");
					}
				}
				else
				{
					throw new Exception("MicrosTation V7 no está instalado");
				}
			}

			/// <summary>
			/// Reads consecutive records: if LoByte of word i is 2, the record is that word plus
			/// the next 2 words, and parsing continues 3 words later.
			/// </summary>
			public static List<int[]> SplitAssignations(int[] pAttribs)
			{
				List<int[]> lRes = new List<int[]>();
				int i = 0;
				while (i < pAttribs.Length)
				{
					// Convert.ToUInt16 throws OverflowException for negative values or values
					// above 65535.
					UInt16 nSize = System.Convert.ToUInt16(pAttribs[i]);
					int nCount = (1 + ((int)(BufferUtils.LoByte(nSize)))); // Sumamos 1 para contar el que indica el tamaño
					int[] pAssignation = new int[nCount];
					// Array.Copy throws ArgumentException when the last record claims more words
					// than remain.
					System.Array.Copy(pAttribs, i, pAssignation, 0, nCount);
					lRes.Add(pAssignation);
					i += nCount;
				}
				return lRes;
			}

			/// <summary>
			/// The array overloads split the array first, then delegate to the list versions.
			/// </summary>
			public static int[] FindAssignation(int[] pAttribs, int nId)
			{
				return FindAssignation(SplitAssignations(pAttribs), nId);
			}
			/// <summary>
			/// The id is each record's second word; the first matching record is returned, or null
			/// if none matches. A one-word record makes index 1 throw.
			/// </summary>
			public static int[] FindAssignation(List<int[]> lAttribs, int nId)
			{
				int[] pRes = null;
				int nCheckId;
				foreach (int[] pAssignation in lAttribs)
				{
					nCheckId = pAssignation[1];
					if (nCheckId == nId)
					{
						pRes = pAssignation;
						break;
					}
				}
				return pRes;
			}
			public static int[] FindAssignation(int[] pAttribs, params int[] pIds)
			{
				return FindAssignation(SplitAssignations(pAttribs), pIds);
			}
			/// <summary>
			/// Ids are tried in argument order, and the first id with any record wins, whatever
			/// that record's position.
			/// </summary>
			public static int[] FindAssignation(List<int[]> lAttribs, params int[] pIds)
			{
				int[] pRes = null;
				foreach (int nId in pIds)
				{
					pRes = FindAssignation(lAttribs, nId);
					if (pRes != null)
					{
						break;
					}
				}
				return pRes;
			}
			public static List<int[]> FindAssignations(int[] pAttribs, params int[] pIds)
			{
				return FindAssignations(SplitAssignations(pAttribs), pIds);
			}
			/// <summary>
			/// Returns one record per matching id, in id order; a repeated id adds the same record
			/// twice, and ids with no record are skipped.
			/// </summary>
			public static List<int[]> FindAssignations(List<int[]> lAttribs, params int[] pIds)
			{
				List<int[]> lRes = new List<int[]>();
				int[] pRes;
				foreach (int nId in pIds)
				{
					pRes = FindAssignation(lAttribs, nId);
					if (pRes != null)
					{
						lRes.Add(pRes);
					}
				}
				return lRes;
			}
		}
	}
}
