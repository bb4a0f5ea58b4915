/*
 * Defines a printing drawing surface: subclasses implement the abstract rectangle, line, string
 * and image primitives and the BeginPrint hook, and the non-abstract overloads convert their
 * arguments and forward to those primitives. CreateGraphics wraps a System.Drawing.Graphics in the
 * built-in cDrawingGraphics, which draws straight onto it. AvailableExtensions builds further
 * implementations from DLLs in a folder. LoadExtensions then adds one menu entry per instance,
 * with the instance kept in the entry's Tag. EndPrint is an optional closing hook that does
 * nothing unless overridden.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
{
	public abstract class IPrinterGraphics
	{
		#region Abstract Methods
		public abstract string GetDescriptionMenu();

		public abstract void FillRectangle(Brush brush, Rectangle rect);
		public abstract void DrawRectangle(Pen pen, Rectangle rect);
		public abstract void DrawLine(Pen pen, int x1, int y1, int x2, int y2);
		public abstract void DrawString(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format);
		public abstract void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit);

		public abstract void BeginPrint(cPrintDocument oDocument, PrintPageEventArgs e);
		#endregion

		#region Static Methods
		public static IPrinterGraphics CreateGraphics(System.Drawing.Graphics g)
		{
			return new cDrawingGraphics(g);
		}

		/// <summary>
		/// Returns an empty array for a null, empty or missing directory. A DLL that fails to load
		/// or instantiate is reported in a message box and skipped, so the remaining DLLs are still
		/// tried. A failure outside the per-file loop returns whatever was collected so far.
		/// </summary>
		public static IPrinterGraphics[] AvailableExtensions(string sExtensionDirectory)
		{
			if (null == sExtensionDirectory || 0 == sExtensionDirectory.Length || !Directory.Exists(sExtensionDirectory))
				return new IPrinterGraphics[0];

			// make sure we've got a directory name, not a full wildcard spec
			ArrayList alExtensions = new ArrayList();
			int nExtension = 0;
			// The folder becomes a search spec; GetDirectoryName and GetFileName split it back
			// into the folder to list and the *.dll mask.
			sExtensionDirectory = FileHelper.NormalizeDirectory(sExtensionDirectory) + "*.dll";
			DirectoryInfo oDirInfo = new DirectoryInfo(Path.GetDirectoryName(sExtensionDirectory));
			try
			{
				ApplicationHelper.AppendPrivatePath(new string[] { "CommonLibs", "Libs", "Extensions", "PrinterExtensions" });

				FileSystemInfo[] oDllFiles = oDirInfo.GetFileSystemInfos(Path.GetFileName(sExtensionDirectory));
				int nLength = oDllFiles.GetLength(0);
				for (int f = 0; f < nLength; f++)
				{
					// Only files with the Archive attribute set are tried; others are skipped
					// silently. Mono reports plain files as Normal, never as Archive.
					if ((oDllFiles[f].Attributes & (FileAttributes.Archive | FileAttributes.Normal)) != 0)
					{
						try
						{
							Assembly oPlugInAssembly = Assembly.LoadFile(oDllFiles[f].FullName);
							ApplicationHelper.AppendPrivatePath("PrinterExtensions/" + Path.GetFileNameWithoutExtension(oDllFiles[f].FullName));
							Type[] arrPlugIns = oPlugInAssembly.GetExportedTypes();

							foreach (Type plugInType in arrPlugIns)
							{
								if (ClassHelper.IsDerivedOfType(plugInType, typeof(IPrinterGraphics)))
								{
									// Each matching exported type is created through its
									// parameterless constructor; if that throws, the rest of the
									// types in the same DLL are lost to the inner catch.
									IPrinterGraphics g = (IPrinterGraphics)Activator.CreateInstance(plugInType);
									alExtensions.Add(g);
									++nExtension;
								}
							}
						}
						catch (Exception exc)
						{
							MessageBox.Show("DllName=" + oDllFiles[f].FullName + exc.ToString(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
				}
			}
			catch (Exception toPPException)
			{
				MessageBox.Show(toPPException.ToString(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

			// The order follows the file listing, then the order of exported types within each
			// DLL.
			return ((IPrinterGraphics[])alExtensions.ToArray(typeof(IPrinterGraphics)));
		}

		/// <summary>
		/// Entries go directly after itemFirstMenu in array order, because indexOf is advanced
		/// before each insert: an anchor at index 2 puts three extensions at 3, 4 and 5. The menu
		/// is touched only when the anchor has a parent, but the array is returned either way.
		/// </summary>
		public static IPrinterGraphics[] LoadExtensions(string sExtensionDirectory, MenuItem itemFirstMenu, EventHandler fnOnItemMenuClick)
		{
			IPrinterGraphics[] arrMetafileFilters = AvailableExtensions(sExtensionDirectory);

			if (null != arrMetafileFilters && null != itemFirstMenu && null != itemFirstMenu.Parent)
			{
				Menu parent = itemFirstMenu.Parent;
				int indexOf = parent.MenuItems.IndexOf(itemFirstMenu);
				foreach (IPrinterGraphics imf in arrMetafileFilters)
				{
					// fnOnItemMenuClick must be non-null whenever an extension is found. The
					// handler's sender is the new MenuItem, whose Tag carries the extension.
					MenuItem newitem = new MenuItem(imf.GetDescriptionMenu(), new EventHandler(fnOnItemMenuClick.Invoke));
					newitem.Tag = imf;
					parent.MenuItems.Add(indexOf = indexOf + 1, newitem);
				}
			}
			return arrMetafileFilters;
		}
		#endregion

		#region Non-Abstract Methods
		public void FillRectangle(Brush brush, int x, int y, int width, int height)
		{
			this.FillRectangle(brush, new Rectangle(x, y, width, height));
		}

		public void DrawRectangle(Pen pen, int x, int y, int width, int height)
		{
			this.DrawRectangle(pen, new Rectangle(x, y, width, height));
		}

		public void DrawLine(Pen pen, Point pt1, Point pt2)
		{
			this.DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
		}

		public void DrawString(string text, Font font, Brush brush, float x, float y)
		{
			// A zero-size layout rectangle leaves the text unbounded, so it starts at (x, y)
			// without wrapping or clipping.
			this.DrawString(text, font, brush, new RectangleF(x, y, 0, 0), StringFormat.GenericTypographic);
		}

		public void DrawImage(Image image, Rectangle destRect)
		{
			// Source rectangle is the whole image, measured in pixels.
			this.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
		}
		#endregion

		#region Virtual Methods
		public virtual	void EndPrint(cPrintDocument oDocument)
		{
		}
		#endregion
	}
}
