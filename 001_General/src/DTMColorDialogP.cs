/*
 * Runs a modal dialog for editing a slope colour table whose rows hold a Desde/Hasta range of
 * doubles and an ARGB colour as an int, shown in a DataGrid. On load it reads the table and the
 * colour dialog's custom colours from a fixed temp file, or falls back to an empty three-column
 * table if that read fails. Clicking the colour column opens a ColorDialog, and new rows get a
 * pending colour through the table's RowChanged event. OK and Salvar check that the ranges are
 * contiguous, then write the table followed by the custom colours, and Cargar replaces the table
 * from a chosen file. An open-ended Hasta is stored as -1 in files but shown and edited as 0.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace General
{
	public class DTMColorDialogP : System.Windows.Forms.Form
	{
		/// <summary>
		/// Bound to the grid; Cargar replaces it, so the RowChanged handler has to be moved onto
		/// each new instance.
		/// </summary>
		private System.Data.DataTable mDT;

		/// <summary>
		/// Colour stamped onto the next row added; mNextColor2 holds a colour queued for the row
		/// after that while mNextColor2InUse is true.
		/// </summary>
		private Color	mNextColor;
		private Color	mNextColor2;
		private bool	mNextColor2InUse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCargar;
		private System.Windows.Forms.Button buttonSalvar;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.DataGrid dataGridPendientes;
		private System.Windows.Forms.ColorDialog colorDialog1;

		/// <summary>
		/// Row the tooltip was last built for, so the tooltip is only rebuilt when the pointer
		/// reaches a different row; -1 means none.
		/// </summary>
		private int mLastRow;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Custom palette of colorDialog1; it is serialized after the table in the same file.
		/// </summary>
		private int[] mCustomColors;

		public DTMColorDialogP()
		{
			InitializeComponent();
			mNextColor = Color.FromArgb(255, 255, 255);
			mNextColor2InUse = false;
			mLastRow = -1;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dataGridPendientes = new System.Windows.Forms.DataGrid();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCargar = new System.Windows.Forms.Button();
			this.buttonSalvar = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGridPendientes)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridPendientes
			// 
			this.dataGridPendientes.AllowSorting = false;
			this.dataGridPendientes.CaptionText = "Pendientes en %";
			this.dataGridPendientes.DataMember = "";
			this.dataGridPendientes.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridPendientes.Location = new System.Drawing.Point(8, 8);
			this.dataGridPendientes.Name = "dataGridPendientes";
			this.dataGridPendientes.Size = new System.Drawing.Size(464, 336);
			this.dataGridPendientes.TabIndex = 0;
			this.dataGridPendientes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridPendientes_MouseDown);
			this.dataGridPendientes.CurrentCellChanged += new System.EventHandler(this.dataGridPendientes_CurrentCellChanged);
			this.dataGridPendientes.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dataGridPendientes_MouseMove);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(59, 360);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCargar
			// 
			this.buttonCargar.Location = new System.Drawing.Point(155, 360);
			this.buttonCargar.Name = "buttonCargar";
			this.buttonCargar.TabIndex = 2;
			this.buttonCargar.Text = "Cargar";
			this.buttonCargar.Click += new System.EventHandler(this.buttonCargar_Click);
			// 
			// buttonSalvar
			// 
			this.buttonSalvar.Location = new System.Drawing.Point(251, 360);
			this.buttonSalvar.Name = "buttonSalvar";
			this.buttonSalvar.TabIndex = 3;
			this.buttonSalvar.Text = "Salvar";
			this.buttonSalvar.Click += new System.EventHandler(this.buttonSalvar_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(347, 360);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// DTMColorDialogP
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(480, 394);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSalvar);
			this.Controls.Add(this.buttonCargar);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.dataGridPendientes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "DTMColorDialogP";
			this.Text = "DTM. Mapa de pendientes";
			this.Load += new System.EventHandler(this.DTMColorDialogP_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGridPendientes)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void DTMColorDialogP_Load(object sender, System.EventArgs e)
		{					
			// Same path that buttonOK_Click writes to, so the last accepted table is restored each
			// time the dialog opens.
			string tempFile = System.IO.Path.GetTempPath();
			tempFile += "TCDTMColores.pcp";
			FileStream File = null;
			
			try
			{
								
				File = new System.IO.FileStream(tempFile,FileMode.Open,FileAccess.Read,FileShare.None);
			
				BinaryFormatter br  = new BinaryFormatter();
				br.Binder = new TablaPendientesBinder();
				// Reads must follow the write order in buttonOK_Click and buttonSalvar_Click: the
				// DataTable first, then the int array.
				mDT = (DataTable)br.Deserialize(File);

				mCustomColors = (int[])br.Deserialize(File);
				File.Close();

				// Saved tables mark an open end as -1, which is turned back to 0 for editing;
				// ValidateData turns 0 into -1 again before saving.
				foreach ( DataRow dr in mDT.Rows)
				{
					if (dr["Hasta"] == System.DBNull.Value || (double)dr["Hasta"] == -1)
					{
						dr["Hasta"] = 0;
					}
				}
				colorDialog1.CustomColors = mCustomColors;
			}
			catch (Exception er)
			{
				// The stream may already be open when a later step throws, so it is closed here.
				if (File != null) File.Close();
				string strError;
				strError = "No se ha podido cargar la tabla de pendientes.\n" + er.Message+"\n";
				strError += "Se asignarán los valore por defecto.";
				MessageBox.Show(strError,"DTM. Paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// The table name "Pendientes" has to match gridStyle.MappingName below, or the
				// custom column styles are not applied.
				mDT = new DataTable("Pendientes");
				mDT.Columns.Add("Desde", System.Type.GetType("System.Double"));
				mDT.Columns.Add("Hasta", System.Type.GetType("System.Double"));
				mDT.Columns.Add("Color", System.Type.GetType("System.Int32"));
			}

			mDT.RowChanged += new DataRowChangeEventHandler(OnRowChanged);
			dataGridPendientes.SetDataBinding(mDT, null);

			DataGridTableStyle gridStyle = new DataGridTableStyle();
			gridStyle.MappingName = "Pendientes";
		
			// The colour column is added first, so it is column 0, which the mouse handlers and
			// CurrentCellChanged rely on; its cells are painted by OnFormatCell and cannot be
			// typed into.
			FormattableTextBoxColumn columna1 = new FormattableTextBoxColumn();
			columna1.MappingName = "Color";
			columna1.HeaderText = "Color";
			columna1.NullText = string.Empty;
			columna1.ReadOnly = true;
			columna1.OnFormatCell += new FormattableTextBoxColumn.FormatCell(OnFormatCell);	
			gridStyle.GridColumnStyles.Add(columna1);

			DataGridTextBoxColumn columna;
			columna = new DataGridTextBoxColumn();
			columna.MappingName = "Desde";
			columna.HeaderText = "Desde";
			columna.NullText = "0";
			gridStyle.GridColumnStyles.Add(columna);

			columna = new DataGridTextBoxColumn();
			columna.MappingName = "Hasta";
			columna.HeaderText = "Hasta";
			columna.NullText = "0";
			gridStyle.GridColumnStyles.Add(columna);
		
			dataGridPendientes.TableStyles.Add(gridStyle);
			// Starts on column 1 so that keyboard focus is never in the read-only colour column.
			dataGridPendientes.CurrentCell = new DataGridCell(0,1);
		}

		public string GridCaption
		{
			set { dataGridPendientes.CaptionText  = value;}
		}

		/// <summary>
		/// On each added row, stamps the pending colour, then advances the queue: the queued
		/// mNextColor2 if set, otherwise white.
		/// </summary>
		private void OnRowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Add)
			{
				e.Row["Color"] = mNextColor.ToArgb();
				if (mNextColor2InUse)
				{
					mNextColor = mNextColor2;
					mNextColor2InUse = false;
				}
				else
				{
					mNextColor = Color.FromArgb(255, 255, 255);
				}
			}
		}
		
		/// <summary>
		/// A row number past the table's end is the grid's append line, painted with the pending
		/// colour; for example, with 3 rows, RowNumber 3 gives 3 &lt; 4. Rows whose colour is
		/// DBNull are painted white.
		/// </summary>
		private void OnFormatCell(object sender, FormatCellEventArgs e)
		{
			if (mDT.Rows.Count < e.RowNumber+1) 
			{	// Al añadir la nueva fila
				e.BrushColor = mNextColor;  
			}
			else
			{
				if (mDT.Rows[e.RowNumber]["Color"] != System.DBNull.Value)
				{
					e.BrushColor = Color.FromArgb((int)mDT.Rows[e.RowNumber]["Color"]);
				}
				else
				{
					e.BrushColor = Color.FromArgb(255, 255, 255);						
				}
			}
		}
		
		private void dataGridPendientes_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid.HitTestInfo hitTestInfo;
			hitTestInfo = dataGridPendientes.HitTest(e.X, e.Y);
						
			// Clicks on headers or outside the rows give a negative row and are ignored.
			if (hitTestInfo.Row < 0) return;
			if (hitTestInfo.Column == 0)
			{
				if (colorDialog1.ShowDialog(this) == DialogResult.OK)
				{
					if (mDT.Rows.Count < hitTestInfo.Row + 1) 
					{	// Al añadir la nueva fila
						// Row equal to Count is the append line and sets mNextColor directly; a
						// row one past Count queues the colour in mNextColor2, which OnRowChanged
						// moves into mNextColor after the next add.
						if (hitTestInfo.Row - mDT.Rows.Count == 1)
						{	// Para cambiar el color del proximo 
							mNextColor2 = colorDialog1.Color;
							mNextColor2InUse = true;
						}
						else
						{
							mNextColor = colorDialog1.Color;
						}
					}
					else
					{
						mDT.Rows[hitTestInfo.Row]["Color"] = colorDialog1.Color.ToArgb();
					}
					// Keeps any custom colours the user defined, so they are saved with the table.
					mCustomColors = colorDialog1.CustomColors;
				}
				// Repaints so that OnFormatCell picks up the new colour; this also runs when the
				// colour dialog was cancelled.
				dataGridPendientes.Invalidate();
			}
			
		}

		/// <summary>
		/// Moves the current cell off the colour column to column 1 whenever it lands there.
		/// </summary>
		private void dataGridPendientes_CurrentCellChanged(object sender, System.EventArgs e)
		{
			DataGridCell TmpCell = dataGridPendientes.CurrentCell;
			if(TmpCell.ColumnNumber==0)
			{
				TmpCell.ColumnNumber++;
				dataGridPendientes.CurrentCell = TmpCell;
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (!ValidateData()) 
			{
				MessageBox.Show("El principio de cada intervalo de valores debe ser igual al final del anterior", "DTM. Tabla de colores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			string tempFile = System.IO.Path.GetTempPath();
			tempFile += "TCDTMColores.pcp";

			try
			{			
				// FileMode.Create truncates the previous temp table.
				FileStream strFile = new System.IO.FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.None); 
				BinaryFormatter bf = new BinaryFormatter();			
				bf.Serialize(strFile, mDT);
				// Writing an empty array when it is null keeps the second Deserialize in Load and
				// Cargar supplied with an int[].
				if (mCustomColors == null) mCustomColors = new int[0];//No sé por qué, ha dado un error de referencia a NULL
				bf.Serialize(strFile, mCustomColors);
				strFile.Close();
			}
			catch(Exception er)
			{
				string strError;
				strError = "Error al salvar la tabla de pendientes.\n" + er.Message;
				MessageBox.Show(strError,"DTM. Paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Closes only after a successful write; if the write fails, the dialog stays open.
			this.Close();				
		}

		
		private void buttonSalvar_Click(object sender, System.EventArgs e)
		{
			if (!ValidateData()) 
			{
				MessageBox.Show("El principio de cada intervalo de valores debe ser igual al final del anterior", "DTM. Tabla de colores", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
		
			saveFileDialog1.DefaultExt = "cpl";
			saveFileDialog1.Filter = "DTM. Tablas de pendiente (*.pcp)|*.pcp|Todos los ficheros (*.*)|*.*";	
			saveFileDialog1.Title = "DTM. Crear tabla de pendiente";			
			saveFileDialog1.OverwritePrompt = true;			
			if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;

			try
			{			
				FileStream strFile = new System.IO.FileStream (saveFileDialog1.FileName, FileMode.Create, FileAccess.Write, FileShare.None); 
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(strFile, mDT);
				if (mCustomColors == null) mCustomColors = new int[0];//No sé por qué, ha dado un error de referencia a NULL
				bf.Serialize(strFile, mCustomColors);
				strFile.Close();
			}
			catch(Exception er)
			{
				string strError;
				strError = "Error al salvar la tabla de pendientes.\n" + er.Message;
				MessageBox.Show(strError,"DTM. Paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// ValidateData left -1 in open-ended Hasta cells; they are reset to 0 because the
			// dialog stays open for further editing.
			foreach ( DataRow dr in mDT.Rows)
			{
				if (dr["Hasta"] == System.DBNull.Value || (double)dr["Hasta"] == -1)
				{
					dr["Hasta"] = 0;
				}
			}

		}

		private void buttonCargar_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.Title = "DTM. Cargar tabla de pendiente";
			openFileDialog1.Filter = "DTM. Tablas de pendiente (*.pcp)|*.pcp|Todos los ficheros (*.*)|*.*";	
			
			if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
			
			try
			{				
				FileStream File = new System.IO.FileStream(openFileDialog1.FileName,FileMode.Open,FileAccess.Read,FileShare.None);
				BinaryFormatter br  = new BinaryFormatter();
				br.Binder = new TablaPendientesBinder();
				
				// Both objects are read before any field changes, so a file that fails to load
				// leaves the current table untouched.
				DataTable loadedDT = (DataTable)br.Deserialize(File);
				int[] loadedColors = (int[])br.Deserialize(File);
				// The handler is moved from the old table to the new one, so added rows keep
				// getting colours and the discarded table no longer calls back.
				mDT.RowChanged -= new DataRowChangeEventHandler(OnRowChanged);
				mDT = loadedDT;
				mCustomColors = loadedColors;
				mDT.RowChanged += new DataRowChangeEventHandler(OnRowChanged);
				
				File.Close();

				foreach ( DataRow dr in mDT.Rows)
				{
					if (dr["Hasta"] == System.DBNull.Value || (double)dr["Hasta"] == -1)
					{
						dr["Hasta"] = 0;
					}
				}

				// Rebinding resets the grid's position, which is why the current cell is set after
				// it.
				dataGridPendientes.SetDataBinding(mDT, null);

				// Debo Posicionarlo DESPVUES DE DATABINDING -20/01/03
				dataGridPendientes.CurrentCell = new DataGridCell(0,1); 
				
				colorDialog1.CustomColors = mCustomColors;
			}
			catch (Exception er)
			{
				string strError;
				strError = "Error al cargar la tabla de pendientes.\n" + er.Message;
				MessageBox.Show(strError,"DTM. Paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// First pass clears old row highlights, sets an empty Desde to 0, and sets an empty or
		/// zero Hasta to -1. Second pass highlights every row whose Desde differs from the previous
		/// row's Hasta. For example, with (0,10), (10,20) and (25,30), the third row is selected
		/// and the method returns false. With zero or one row it always returns true.
		/// </summary>
		private bool ValidateData()
		{
			int i;
			bool result = false;
			double last = 0;

			for(i=0; i < mDT.Rows.Count; i++)
			{	// Eliminar seleciones de línea anteriores
				dataGridPendientes.UnSelect(i);
				if (mDT.Rows[i]["Desde"] == System.DBNull.Value)
				{
					mDT.Rows[i]["Desde"] = 0;
				}
				if (mDT.Rows[i]["Hasta"] == System.DBNull.Value || (double)mDT.Rows[i]["Hasta"] == 0)
				{
					mDT.Rows[i]["Hasta"] = -1;
				}
			}	

			if (mDT.Rows.Count > 1)
			{
				i = 0;
				foreach ( DataRow dr in mDT.Rows)
				{
					if ( (i > 0) && (double)dr["Desde"] != last) 
					{
						dataGridPendientes.Select(i);
						result = true;
					}
					last = (double)dr["Hasta"];
					i++;
				}
			}
			if (result) return false;
			return true;
		}

		private void dataGridPendientes_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid.HitTestInfo hitTestInfo;
			hitTestInfo = dataGridPendientes.HitTest(e.X, e.Y);
			// Off the colour column, on a header, or on the append line, the tooltip is switched
			// off; recording the row lets it be shown again when the pointer comes back.
			if (hitTestInfo.Row < 0 || hitTestInfo.Column != 0 || mDT.Rows.Count < hitTestInfo.Row+1)
			{
				toolTip1.Active = false;
				mLastRow = hitTestInfo.Row;
			}
			else
			{
				// A row without a colour leaves the tooltip as it is.
				if (mDT.Rows[hitTestInfo.Row]["Color"] == System.DBNull.Value) return;

				if (hitTestInfo.Row != mLastRow)
				{
					if (toolTip1.Active) toolTip1.Active = false;
					Color valor = Color.FromArgb((int)mDT.Rows[hitTestInfo.Row]["Color"]);
					string Caption;
					// Shows the colour channels without alpha, for example RGB=(255,0,0).
					Caption =  "RGB=(" + valor.R + "," + valor.G + "," + valor.B + ")";
					toolTip1.SetToolTip(dataGridPendientes, Caption);
					toolTip1.Active = true;
					mLastRow = hitTestInfo.Row;
				}
			}
		}

		/// <summary>
		/// Una tabla de pendientes solo guarda la DataTable (que añade su System.Version) y el
		/// int[] de colores, que no pasa por el binder; cualquier otro tipo del fichero se rechaza
		/// antes de crearlo.
		/// </summary>
		private class TablaPendientesBinder : SerializationBinder
		{
			/// <summary>
			/// Matches on the type name only, whatever assembly name the file gives.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(DataTable).FullName) return typeof(DataTable);
				if (typeName == typeof(Version).FullName) return typeof(Version);
				throw new SerializationException("Tipo no admitido en una tabla de pendientes: " + typeName);
			}
		}
	}
}
