// Stand-in for Microsoft Excel driven by late-bound COM ("Excel.Application"), which is a host
// program that can't be had here. Only the members the suite invokes (017 cXlApplication,
// cXlWorkbooks, cXlWorkbook, cXlWorksheet, cXlRange) exist. It keeps the cells it is given;
// a workbook is saved to and opened from a small XML file (sheets, cells, comments).
// Microsoft.VisualBasic.Interaction.CreateObject("Excel.Application") returns it under Mono.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;

namespace Stubs.Excel
{
	[ProgId("Excel.Application"), ComVisible(true)]
	public class Application
	{
		public bool Visible { get; set; }
		public bool DisplayAlerts { get; set; } = true;
		public bool ScreenUpdating { get; set; } = true;
		private readonly Workbooks m_oWorkbooks = new Workbooks();

		public Workbooks Workbooks { get { return m_oWorkbooks; } }
		/// <summary>
		/// A fixed "12.0" in this stub; Excel gives the version of the copy that is running.
		/// </summary>
		public string Version { get { return "12.0"; } }
		public void Quit() { m_oWorkbooks.Close(); }
	}

	public class Workbooks
	{
		private readonly List<Workbook> m_oItems = new List<Workbook>();

		/// <summary> A new workbook; from a template saved by this stand-in when one is given </summary>
		public Workbook Add(object Template = null)
		{
			string sFile = Template as string;
			Workbook oBook = (sFile != null && System.IO.File.Exists(sFile)) ? Workbook.Load(sFile, null) : new Workbook(null);
			m_oItems.Add(oBook);
			return oBook;
		}

		/// <summary> Excel's Open, invoked as a property ("Open") with the file name </summary>
		[IndexerName("Open")]
		public Workbook this[object Filename]
		{
			get
			{
				Workbook oBook = Workbook.Load((string)Filename, (string)Filename);
				m_oItems.Add(oBook);
				return oBook;
			}
		}

		public void Close() { m_oItems.Clear(); }
	}

	public class Workbook
	{
		private readonly Sheets m_oSheets = new Sheets();
		private string m_sFileName;

		internal Workbook(string sFileName)
		{
			m_sFileName = sFileName;
			if(sFileName == null)
				m_oSheets.Add(new Worksheet("Hoja1"));
		}

		public Sheets Worksheets { get { return m_oSheets; } }
		public Worksheet ActiveSheet { get { return m_oSheets.Count > 0 ? m_oSheets[1] : null; } }
		/// <summary>
		/// Does nothing here, so the workbook stays in Workbooks; Excel closes it and drops it from
		/// there.
		/// </summary>
		public void Close() { }

		/// <summary>
		/// Writes this stub's own XML of sheets, cell values and comments, ignoring every argument
		/// but Filename; Excel writes a workbook file in the format asked for.
		/// </summary>
		public void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null,
			object ReadOnlyRecommended = null, object CreateBackup = null, object AccessMode = null, object ConflictResolution = null,
			object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
		{
			m_sFileName = (string)Filename;
			XmlTextWriter oWriter = new XmlTextWriter(m_sFileName, System.Text.Encoding.UTF8);
			oWriter.WriteStartElement("Workbook");
			foreach(Worksheet oSheet in m_oSheets.Items)
				oSheet.Write(oWriter);
			oWriter.WriteEndElement();
			oWriter.Close();
		}

		public void PrintOut(object From = null, object To = null, object Copies = null, object Preview = null,
			object ActivePrinter = null, object PrintToFile = null, object Collate = null, object PrToFileName = null)
		{
		}

		internal static Workbook Load(string sFile, string sFileName)
		{
			Workbook oBook = new Workbook(sFileName);
			oBook.m_oSheets.Items.Clear();
			XmlDocument oDoc = new XmlDocument();
			oDoc.XmlResolver = null;
			oDoc.Load(sFile);
			foreach(XmlElement oSheet in oDoc.DocumentElement.SelectNodes("Worksheet"))
				oBook.m_oSheets.Add(Worksheet.Read(oSheet));
			return oBook;
		}
	}

	public class Sheets
	{
		internal readonly List<Worksheet> Items = new List<Worksheet>();

		internal void Add(Worksheet oSheet) { Items.Add(oSheet); }
		public int Count { get { return Items.Count; } }

		/// <summary> By 1-based position or by name </summary>
		[IndexerName("Item")]
		public Worksheet this[object Index]
		{
			get
			{
				if(Index is string)
				{
					foreach(Worksheet oSheet in Items)
						if(string.Compare(oSheet.Name, (string)Index, true) == 0)
							return oSheet;
					throw new ArgumentException("No existe la hoja " + Index);
				}
				return Items[Convert.ToInt32(Index) - 1];
			}
		}
	}

	public class Worksheet
	{
		internal readonly Dictionary<string, Range> Cells = new Dictionary<string, Range>();
		public string Name;

		internal Worksheet(string sName) { Name = sName; }

		/// <summary> A cell by its address ("C5") or name ("ThField"); Excel's Range(Cell1, Cell2) </summary>
		[IndexerName("Range")]
		public Range this[object Cell1, object Cell2 = null]
		{
			// Cell2 is ignored and the text of Cell1 keys one stored cell, so "A1:B2" is a single
			// entry; Excel gives the whole span of cells.
			get
			{
				string sKey = ((string)Cell1).ToUpperInvariant();
				Range oRange;
				if(!Cells.TryGetValue(sKey, out oRange))
					Cells[sKey] = oRange = new Range();
				return oRange;
			}
		}

		/// <summary>
		/// Copy, Delete and Paste do nothing in this stub; Excel copies or deletes the sheet, or
		/// pastes.
		/// </summary>
		public void Copy(object Before = null, object After = null) { }
		public void Delete() { }
		public void Paste(object Destination = null) { }

		internal void Write(XmlTextWriter oWriter)
		{
			oWriter.WriteStartElement("Worksheet");
			oWriter.WriteAttributeString("Name", Name);
			foreach(KeyValuePair<string, Range> oCell in Cells)
			{
				if(oCell.Value.Value == null && oCell.Value.Comment == null) continue;
				oWriter.WriteStartElement("Cell");
				oWriter.WriteAttributeString("Ref", oCell.Key);
				if(oCell.Value.Value != null)
				{
					oWriter.WriteAttributeString("Type", oCell.Value.Value.GetType().FullName);
					oWriter.WriteAttributeString("Value", Convert.ToString(oCell.Value.Value, System.Globalization.CultureInfo.InvariantCulture));
				}
				if(oCell.Value.Comment != null)
					oWriter.WriteAttributeString("Comment", oCell.Value.Comment.Note);
				oWriter.WriteEndElement();
			}
			oWriter.WriteEndElement();
		}

		internal static Worksheet Read(XmlElement oElement)
		{
			Worksheet oSheet = new Worksheet(oElement.GetAttribute("Name"));
			foreach(XmlElement oCell in oElement.SelectNodes("Cell"))
			{
				Range oRange = oSheet[oCell.GetAttribute("Ref")];
				if(oCell.HasAttribute("Type"))
					oRange.Value = Convert.ChangeType(oCell.GetAttribute("Value"), Type.GetType(oCell.GetAttribute("Type")), System.Globalization.CultureInfo.InvariantCulture);
				if(oCell.HasAttribute("Comment"))
				{
					oRange.AddComment();
					oRange.Comment.Text(oCell.GetAttribute("Comment"));
				}
			}
			return oSheet;
		}
	}

	public class Range
	{
		public object Value { get; set; }
		public Comment Comment { get; private set; }
		public Columns Columns { get; } = new Columns();

		public void AddComment()
		{
			if(Comment != null) throw new InvalidOperationException("La celda ya tiene un comentario");
			Comment = new Comment();
		}

		/// <summary>
		/// Select, AutoFilter and Copy do nothing here, unlike Excel.
		/// </summary>
		public void Select() { }
		public void AutoFilter() { }
		public void Copy(object Destination = null) { }
	}

	public class Comment
	{
		internal string Note = string.Empty;
		public string Text(object Text = null) { if(Text != null) Note = Text.ToString(); return Note; }
	}

	public class Columns
	{
		public bool Hidden { get; set; }
	}
}
