/*
 * Edits a list view cell that holds a file path. The cell shows chosen parts of the path, and
 * editing opens a file-picking control whose chosen name becomes the value. A run area can let the
 * user launch the file, drawn either as an image button at the cell's right edge or as the cell
 * text styled as a hyperlink. Drawing computes the run area's rectangle, and the mouse handlers
 * test the cursor against it, so hit testing follows the last paint. A click there raises
 * RunClicked, which handlers may cancel before the file is executed.
 */
#region usings

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using LORVETEC.Utils.GUI.CommonControls;
using System.IO;

#endregion

namespace LORVETEC.Utils.GUI.CommonControls.EditableListView.Editors
{
	public class cFileItemEditor : cEditableListView.cSimpleItemEditorBase, cEditableListView.iSubItemMouseEvents
	{
		#region Public properties

		public string Filter
		{
			get { return m_sFilter; }
			set { m_sFilter = value; }
		}

		public bool FileMustExist
		{
			get { return m_bFileMustExist; }
			set { m_bFileMustExist = value; }
		}

		public eFileParts DisplayStyle
		{
			get { return m_oDisplayStyle; }
			set { m_oDisplayStyle = value; UpdateGUI(); }
		}

		public bool AllowRun
		{
			get { return m_bAllowRun; }
			set { m_bAllowRun = value; }
		}

		public eRunMode RunMode
		{
			get { return m_oRunMode; }
			// Button mode clears the hyperlink font, brush and cursor. HyperLink mode sets a blue
			// brush and an underlined default font, which drawing then uses for the cell text.
			set
			{
				m_oRunMode = value;
				if (m_oRunMode == eRunMode.Button)
				{
					m_oHyperLinkForeBrush = null;
					m_oHyperLinkFont = null;
					Cursor = null;
				}
				else if (m_oRunMode == eRunMode.HyperLink)
				{
					m_oHyperLinkForeBrush = Brushes.Blue;
					m_oHyperLinkFont = new Font(SystemFonts.DefaultFont, FontStyle.Underline);
				}
			}
		}

		public Image RunImage
		{
			get	{ return m_oRunImage; }
			set
			{
				if (value == null)
					value = g_oRunImage;

				g_oRunImage = value;
			}
		}

		#endregion

		#region Nested types

		[Flags]
		public enum eFileParts
		{
			None =		0,
			Drive =		1,
			Directory =	2,
			FileTitle =	4,
			Extension =	8,
			Path =		Drive | Directory,
			FileName =	FileTitle | Extension,
			All =		-1
		}

		public enum eRunMode
		{
			Button = 1,
			HyperLink = 2
		}

		#endregion

		#region Variables

		private Image m_oRunImage = g_oRunImage;
		/// <summary>
		/// Computed while drawing and read by the mouse handlers, so clicks and hovers are tested
		/// against the last painted position.
		/// </summary>
		private Rectangle m_oRunButtonRect = Rectangle.Empty;
		/// <summary>
		/// Tooltip saved on MouseEnter so that it can be restored after the run tooltip is shown.
		/// </summary>
		private string m_sToolTip = "";
		private eFileParts m_oDisplayStyle = eFileParts.All;
		private string m_sFilter = "";
		private bool m_bAllowRun = true;
		private eRunMode m_oRunMode = eRunMode.Button;
		private cFileItemControl m_oEditor = new cFileItemControl();

		#endregion

		public cFileItemEditor()
		{
		}

		/// <summary>
		/// Shared by every instance; drawing and layout read this static image rather than the
		/// instance field.
		/// </summary>
		private static Image g_oRunImage = Utils.GUI.Properties.Resources.LightiningSmall;

		#region RunClicked event

		public event System.ComponentModel.CancelEventHandler RunClicked;

		protected virtual void OnRunClicked()
		{
			// Any handler can set Cancel to stop the file from being executed; with no handlers,
			// the file always runs.
			CancelEventArgs oCancelEventArgs;

			if (RunClicked != null)
			{
				oCancelEventArgs = new CancelEventArgs();

				RunClicked(this, oCancelEventArgs);

				if (oCancelEventArgs.Cancel)
					return;
			}

			string sFilePath = Value as string;

			SystemUtils.ExecuteFile(sFilePath, false);
		}

		#endregion

		#region cSimpleItemEditorBase implementation

		public override Type DataType
		{
			get	{ return base.DataType;	}
			// Whatever is assigned, the stored type is forced to string.
			set	{ base.DataType = typeof(string); }
		}

		protected override void UpdateGUI()
		{
			if (Value != NullValue)
			{
				string sValue = "";
				try
				{
					string sFilePath = Value.ToString();
					// A missing file throws here, and the catch below then shows the full path
					// unchanged.
					if (FileMustExist && !File.Exists(sFilePath))
						throw new Exception("File must exist (" + sFilePath + ")");

					// For "C:\a\b.txt" with FileName only, the cell shows "b.txt". A separator is
					// placed between the directory and the title when needed.
					if (SystemUtils.HasFlag<eFileParts>(m_oDisplayStyle, eFileParts.Directory))
					{
						sValue += Path.GetDirectoryName(sFilePath);
					}
					else if (SystemUtils.HasFlag<eFileParts>(m_oDisplayStyle, eFileParts.Drive))
					{
						sValue += Path.GetPathRoot(sFilePath);
					}

					// With Path and FileTitle for "C:\a\b.txt", this gives "C:\a" combined with
					// "b", so "C:\a\b". With Extension alone, sValue is still empty, so the result
					// is ".txt". If no part is selected, the empty result falls back to the full
					// path.
					if (SystemUtils.HasFlag<eFileParts>(m_oDisplayStyle, eFileParts.FileTitle))
						sValue = Path.Combine(sValue, Path.GetFileNameWithoutExtension(sFilePath));

					if (SystemUtils.HasFlag<eFileParts>(m_oDisplayStyle, eFileParts.Extension))
						sValue += Path.GetExtension(sFilePath);

					if (sValue == "")
						sValue = sFilePath;
				}
				catch
				{
					sValue = Value.ToString();
				}

				ValueWrapper.Text = sValue;
				ToolTip = Value.ToString();
			}

			base.UpdateGUI();
		}

		protected override void UpdateValue()
		{
			if (CurrentControl != null)
			{
				object oValue = Value;
				if (m_oEditor != null)
				{
					// When the file must exist and the chosen name is missing, the previous value
					// is kept.
					if (!FileMustExist || File.Exists(m_oEditor.FileName))
						oValue = m_oEditor.FileName;
				}
				Value = oValue;
			}
		}

		protected override Control CreateControl(ref Size oSize)
		{
			Control oControl = null;

			string sValue = Value == null ? "" : Value.ToString();

			// A new picker is built for each edit session and replaces the previous one, seeded
			// with the current value and the filter settings.
			m_oEditor = new cFileItemControl();
			m_oEditor.FileName = sValue;
			m_oEditor.Filter = m_sFilter;
			m_oEditor.FileMustExist = m_bFileMustExist;
			m_oEditor.BeforeSelectFileDialog += new EventHandler(m_oEditor_BeforeSelectFileDialog);
			m_oEditor.AfterSelectFileDialog += new EventHandler(m_oEditor_AfterSelectFileDialog);
			oControl = m_oEditor;

			if (oControl != null)
			{
				oControl.Font =		ListView.Font;
				oControl.BackColor =	ListView.BackColor;
				oControl.ForeColor =	ListView.ForeColor;

				System.Drawing.Graphics oGR = oControl.CreateGraphics();
				SizeF oSizeF = oGR.MeasureString(oControl.Text, oControl.Font);

				// Add button size
				oSizeF.Width += 25;

				// If text size is greater than current size, the update size
				if (oSize.Width < oSizeF.Width)
					oSize.Width = Convert.ToInt32(oSizeF.Width);
				oGR.Dispose();
			}

			return oControl;
		}

		protected override void DestroyControl()
		{
			if (m_oEditor != null)
			{
				// Newly created delegates with the same target and method compare equal, so these
				// removals detach the handlers added in CreateControl.
				m_oEditor.BeforeSelectFileDialog -= new EventHandler(m_oEditor_BeforeSelectFileDialog);
				m_oEditor.AfterSelectFileDialog -= new EventHandler(m_oEditor_AfterSelectFileDialog);
				m_oEditor.Parent = null;
				m_oEditor = null;
			}
		}

		private void m_oEditor_BeforeSelectFileDialog(object sender, EventArgs e)
		{
			// Keeps focus moving to the file dialog from ending the edit.
			m_bIgnoreFocusLost = true;
		}

		private void m_oEditor_AfterSelectFileDialog(object sender, EventArgs e)
		{
			m_bIgnoreFocusLost = false;
			// Editing ends once the dialog closes, so the selection is applied without another
			// click.
			StopEditing(false);
		}

		#endregion

		#region Drawing

		protected override bool CustomDraw
		{
			// Custom drawing is forced on whenever a run area must be laid out.
			get	{ return base.CustomDraw || m_bAllowRun; }
		}

		protected override void GetSubItemDrawParameters(ref DrawListViewSubItemEventArgs e, out string sText, out Image oImage, out Font oFont, out StringFormat oStringFormat, out Brush oForeBrush, out Brush oBackBrush, out Rectangle oBackRectangle, out Rectangle oTextRect, out Rectangle oImageRect)
		{
			base.GetSubItemDrawParameters(ref e, out sText, out oImage, out oFont, out oStringFormat, out oForeBrush, out oBackBrush, out oBackRectangle, out oTextRect, out oImageRect);

			// Changes the size of the text rectangle to save
			// space for the run button
			if (m_bAllowRun)
			{
				if (m_oRunMode == eRunMode.Button)
				{
					// For a text rectangle at x=10 that is 200 wide, with a 16-wide image, the
					// text shrinks to 184 and the button sits at x=194.
					oTextRect.Width -= g_oRunImage.Width;
					m_oRunButtonRect = new Rectangle(oTextRect.Right, oTextRect.Top, g_oRunImage.Width, g_oRunImage.Height);
				}
				else if (m_oRunMode == eRunMode.HyperLink)
				{
					oFont = m_oHyperLinkFont;
					oForeBrush = m_oHyperLinkForeBrush;
					// In hyperlink mode, the clickable area is just the measured text, wrapped to
					// the cell width, starting at the text location.
					SizeF oSize = e.Graphics.MeasureString(sText, oFont, oTextRect.Width);
					m_oRunButtonRect = new Rectangle(oTextRect.Location, oSize.ToSize());
				}
			}
		}

		protected override void AfterSubItemDraw(ref DrawListViewSubItemEventArgs e, ref string sText, Image oImage, Font oFont, StringFormat oStringFormat, Brush oForeBrush, Brush oBackBrush, ref Rectangle oBackRect, ref Rectangle oTextRect, ref Rectangle oImageRect)
		{
			// The button is drawn only while the cursor is over the cell, and it is outlined,
			// inset by one pixel, while the cursor is over the button itself.
			if (m_bAllowRun && m_bCursorOverSubItem)
			{
				if (m_oRunMode == eRunMode.Button)
				{
					GraphicUtils.DrawImage(e.Graphics, g_oRunImage, m_oRunButtonRect.Location);
					if (m_bCursorOverRunButton)
					{
						Rectangle oRect = m_oRunButtonRect;
						oRect.Inflate(-1, -1);
						e.Graphics.DrawRectangle(Pens.Black, oRect);
					}
				}
			}
		}

		#endregion

		#region iSubItemMouseEvents implementation

		public void MouseMove(LORVETEC.Utils.GUI.Events.CancelMouseEventArgs e)
		{
			#region Set if he cursor is over the run button

			if (m_bAllowRun)
			{
				bool bCursorOverRunButton = m_oRunButtonRect.Contains(e.Location);

				if (m_oRunMode == eRunMode.Button)
				{
					// Only do if he state is chaged
					if (m_bCursorOverRunButton != bCursorOverRunButton)
					{
						m_bCursorOverRunButton = bCursorOverRunButton;
						Invalidate();

						if (m_bCursorOverRunButton)
							ToolTip = "Ejecutar " + Value;
						else
							ToolTip = m_sToolTip;
					}
				}
				else
				{
					m_bCursorOverRunButton = bCursorOverRunButton;
					// Hyperlink mode gives feedback through the hand cursor rather than by
					// repainting.
					Cursor = m_bCursorOverRunButton ? Cursors.Hand : null;
				}
			}

			#endregion
		}

		public void MouseClick(LORVETEC.Utils.GUI.Events.CancelMouseEventArgs e)
		{
			#region Click over the run button. Run file through very simple but effective shellexecute

			if (m_bAllowRun && e.Button == MouseButtons.Left)
			{
				bool bHandled = false;

				#region Click

				// Determine if cursor is over the run button
				m_bCursorOverRunButton = m_oRunButtonRect.Contains(e.Location);
				if (m_bCursorOverRunButton)
					bHandled = true;

				#endregion

				if (bHandled)
				{
					OnRunClicked();

					// Marks the click as handled so the caller can tell it was consumed by the run
					// area.
					e.Cancel = true;
				}
			}

			#endregion
		}

		public void MouseDoubleClick(LORVETEC.Utils.GUI.Events.CancelMouseEventArgs e)
		{
		}

		#region MouseEnter and MouseLeave

		public void MouseEnter()
		{
			// The current tooltip is saved so that MouseLeave and the run-button hover can restore
			// it.
			m_sToolTip = ToolTip;
			m_bCursorOverSubItem = true;

			if (m_bAllowRun)
				Invalidate();
		}

		public void MouseLeave()
		{
			ToolTip = m_sToolTip;
			m_bCursorOverSubItem = false;
			// Both hover flags are cleared so the button is not left highlighted after the cursor
			// exits.
			m_bCursorOverRunButton = false;

			if (m_bAllowRun)
				Invalidate();
		}

		#endregion

		#region Invalidate

		private void Invalidate()
		{
			Rectangle oRect = ListViewItem.Bounds;

			// The whole item row, grown by one pixel on each side, is repainted together with its
			// child controls.
			oRect.Inflate(1, 1);

			ListView.Invalidate(oRect, true);
		}

		#endregion

		#endregion

		#region Color variables

		private Brush m_oHyperLinkForeBrush;
		private Font m_oHyperLinkFont;

		#endregion

		#region Mouse events variables

		private bool m_bCursorOverRunButton;
		private bool m_bCursorOverSubItem;
		private bool m_bFileMustExist;

		#endregion
	}
}
