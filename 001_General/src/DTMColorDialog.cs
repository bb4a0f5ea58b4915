/*
 * A modal WinForms dialog for editing a PaletaColor, held in the single field mPaleta. A palette
 * has a maximum value with its color, plus a list of intervals, each with start and end values and
 * colors; the list is drawn as a strip in pictureBoxColors. On Load the palette is read from a
 * file in the temp folder, and clicking OK writes it back there; Cargar and Salvar read and write
 * files the user picks. Text-box Leave handlers and the color buttons write the pending values
 * into mPaleta, and buttonNuevoInt turns those values into a new interval. nUDIntervalo picks an
 * interval, counting from 1, to show in the Principio/Fin controls; its 0..0 range with value 0
 * stands for "no intervals", and every handler that changes the list resets its limits and calls
 * Invalidate so the Paint handler redraws the strip.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


#endregion

namespace General
{
	/// <summary>
	/// Summary description for DTMColorDialog.
	/// </summary>

	public class DTMColorDialog : System.Windows.Forms.Form
	{
		// Atributos de la clase
		private PaletaColor mPaleta;
		private System.Windows.Forms.PictureBox pictureBoxColors;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.Button buttonPrincipio;
		private System.Windows.Forms.PictureBox pictureBoxPrincipio;
		private System.Windows.Forms.Button buttonFin;
		private System.Windows.Forms.PictureBox pictureBoxFin;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxPrincipio;
		private System.Windows.Forms.TextBox textBoxFin;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxMax;
		private System.Windows.Forms.Button buttonMax;
		private System.Windows.Forms.PictureBox pictureBoxMax;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button buttonNuevoInt;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Button buttonSalvar;
		private System.Windows.Forms.Button buttonCargar;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox checkBoxVerInt;
		private System.Windows.Forms.NumericUpDown nUDIntervalo;
		private System.Windows.Forms.Button buttonSombras;
		private System.Windows.Forms.Button buttonBorrar;
		private System.Windows.Forms.Button buttonBorrarTodos;
		private System.Windows.Forms.Button buttonPendientes;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		// El constructor de la clase
		public DTMColorDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			// El try-catch es para el bug de mono 1.1.3 que no hace el InitializeComponent
			// la primera vez y salta algún error. Nadie sabe muy bien el por qué.
			try 
			{
				// If the second call also throws, the exception leaves the constructor.
				InitializeComponent();
			}
			catch
			{
				InitializeComponent();
			}

			// Iniciamos la paleta de colores a los valores por defecto
			mPaleta = new PaletaColor(0.0, 0.0, 0.0, 
				Color.FromArgb(255,255,255), Color.FromArgb(255,255,255),
				Color.FromArgb(255,255,255));

			// Deshabilitamos los controles de visualización de intervalos
			checkBoxVerInt.Checked = false;
			// Value is set to 0 before the limits shrink to 0..0, so the value stays in range at
			// each step.
			checkBoxVerInt.Enabled = false;
			nUDIntervalo.Value = 0;
			nUDIntervalo.Minimum = 0;
			nUDIntervalo.Maximum = 0;

		}
		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.pictureBoxColors = new System.Windows.Forms.PictureBox();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.buttonPrincipio = new System.Windows.Forms.Button();
			this.pictureBoxPrincipio = new System.Windows.Forms.PictureBox();
			this.buttonFin = new System.Windows.Forms.Button();
			this.pictureBoxFin = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxPrincipio = new System.Windows.Forms.TextBox();
			this.textBoxFin = new System.Windows.Forms.TextBox();
			this.buttonNuevoInt = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxMax = new System.Windows.Forms.TextBox();
			this.buttonMax = new System.Windows.Forms.Button();
			this.pictureBoxMax = new System.Windows.Forms.PictureBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.buttonSalvar = new System.Windows.Forms.Button();
			this.buttonCargar = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.buttonBorrarTodos = new System.Windows.Forms.Button();
			this.buttonBorrar = new System.Windows.Forms.Button();
			this.nUDIntervalo = new System.Windows.Forms.NumericUpDown();
			this.checkBoxVerInt = new System.Windows.Forms.CheckBox();
			this.buttonSombras = new System.Windows.Forms.Button();
			this.buttonPendientes = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nUDIntervalo)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxColors
			// 
			this.pictureBoxColors.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxColors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxColors.Location = new System.Drawing.Point(32, 288);
			this.pictureBoxColors.Name = "pictureBoxColors";
			this.pictureBoxColors.Size = new System.Drawing.Size(512, 50);
			this.pictureBoxColors.TabIndex = 0;
			this.pictureBoxColors.TabStop = false;
			this.pictureBoxColors.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxColors_Paint);
			// 
			// buttonPrincipio
			// 
			this.buttonPrincipio.Location = new System.Drawing.Point(288, 120);
			this.buttonPrincipio.Name = "buttonPrincipio";
			this.buttonPrincipio.Size = new System.Drawing.Size(24, 23);
			this.buttonPrincipio.TabIndex = 3;
			this.buttonPrincipio.Text = "...";
			this.buttonPrincipio.Click += new System.EventHandler(this.buttonPrincipio_Click);
			// 
			// pictureBoxPrincipio
			// 
			this.pictureBoxPrincipio.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxPrincipio.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPrincipio.Location = new System.Drawing.Point(232, 120);
			this.pictureBoxPrincipio.Name = "pictureBoxPrincipio";
			this.pictureBoxPrincipio.Size = new System.Drawing.Size(40, 23);
			this.pictureBoxPrincipio.TabIndex = 2;
			this.pictureBoxPrincipio.TabStop = false;
			this.pictureBoxPrincipio.MouseLeave += new System.EventHandler(this.pictureBoxMax_MouseLeave);
			this.pictureBoxPrincipio.MouseEnter += new System.EventHandler(this.pictureBoxMax_MouseEnter);
			// 
			// buttonFin
			// 
			this.buttonFin.Location = new System.Drawing.Point(288, 160);
			this.buttonFin.Name = "buttonFin";
			this.buttonFin.Size = new System.Drawing.Size(24, 23);
			this.buttonFin.TabIndex = 5;
			this.buttonFin.Text = "...";
			this.buttonFin.Click += new System.EventHandler(this.buttonFin_Click);
			// 
			// pictureBoxFin
			// 
			this.pictureBoxFin.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxFin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxFin.Location = new System.Drawing.Point(232, 160);
			this.pictureBoxFin.Name = "pictureBoxFin";
			this.pictureBoxFin.Size = new System.Drawing.Size(40, 23);
			this.pictureBoxFin.TabIndex = 4;
			this.pictureBoxFin.TabStop = false;
			this.pictureBoxFin.MouseLeave += new System.EventHandler(this.pictureBoxMax_MouseLeave);
			this.pictureBoxFin.MouseEnter += new System.EventHandler(this.pictureBoxMax_MouseEnter);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(32, 120);
			this.label1.Name = "label1";
			this.label1.TabIndex = 5;
			this.label1.Text = "Principio";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(32, 160);
			this.label2.Name = "label2";
			this.label2.TabIndex = 6;
			this.label2.Text = "Fin";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxPrincipio
			// 
			this.textBoxPrincipio.Location = new System.Drawing.Point(112, 120);
			this.textBoxPrincipio.Name = "textBoxPrincipio";
			this.textBoxPrincipio.TabIndex = 2;
			this.textBoxPrincipio.Text = "0";
			this.textBoxPrincipio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxPrincipio.Leave += new System.EventHandler(this.textBoxPrincipio_Leave);
			// 
			// textBoxFin
			// 
			this.textBoxFin.Location = new System.Drawing.Point(112, 160);
			this.textBoxFin.Name = "textBoxFin";
			this.textBoxFin.TabIndex = 4;
			this.textBoxFin.Text = "0";
			this.textBoxFin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxFin.Leave += new System.EventHandler(this.textBoxFin_Leave);
			// 
			// buttonNuevoInt
			// 
			this.buttonNuevoInt.Location = new System.Drawing.Point(112, 208);
			this.buttonNuevoInt.Name = "buttonNuevoInt";
			this.buttonNuevoInt.Size = new System.Drawing.Size(128, 23);
			this.buttonNuevoInt.TabIndex = 6;
			this.buttonNuevoInt.Text = "Nuevo intervalo";
			this.buttonNuevoInt.Click += new System.EventHandler(this.buttonNuevoInt_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(16, 96);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(320, 152);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Creación de intervalos";
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(16, 264);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(544, 88);
			this.groupBox2.TabIndex = 11;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Colores";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(18, 376);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 7;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(478, 376);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "Cancel";
			// 
			// textBoxMax
			// 
			this.textBoxMax.Location = new System.Drawing.Point(185, 40);
			this.textBoxMax.Name = "textBoxMax";
			this.textBoxMax.TabIndex = 0;
			this.textBoxMax.Text = "0";
			this.textBoxMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxMax.Leave += new System.EventHandler(this.textBoxMax_Leave);
			// 
			// buttonMax
			// 
			this.buttonMax.Location = new System.Drawing.Point(361, 40);
			this.buttonMax.Name = "buttonMax";
			this.buttonMax.Size = new System.Drawing.Size(24, 23);
			this.buttonMax.TabIndex = 1;
			this.buttonMax.Tag = "";
			this.buttonMax.Text = "...";
			this.buttonMax.Click += new System.EventHandler(this.buttonMax_Click);
			// 
			// pictureBoxMax
			// 
			this.pictureBoxMax.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxMax.Location = new System.Drawing.Point(305, 40);
			this.pictureBoxMax.Name = "pictureBoxMax";
			this.pictureBoxMax.Size = new System.Drawing.Size(40, 23);
			this.pictureBoxMax.TabIndex = 16;
			this.pictureBoxMax.TabStop = false;
			this.pictureBoxMax.MouseLeave += new System.EventHandler(this.pictureBoxMax_MouseLeave);
			this.pictureBoxMax.MouseEnter += new System.EventHandler(this.pictureBoxMax_MouseEnter);
			// 
			// groupBox3
			// 
			this.groupBox3.Location = new System.Drawing.Point(169, 16);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(232, 64);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Valor máximo";
			// 
			// buttonSalvar
			// 
			this.buttonSalvar.Location = new System.Drawing.Point(202, 376);
			this.buttonSalvar.Name = "buttonSalvar";
			this.buttonSalvar.TabIndex = 9;
			this.buttonSalvar.Text = "Salvar";
			this.buttonSalvar.Click += new System.EventHandler(this.buttonSalvar_Click);
			// 
			// buttonCargar
			// 
			this.buttonCargar.Location = new System.Drawing.Point(110, 376);
			this.buttonCargar.Name = "buttonCargar";
			this.buttonCargar.TabIndex = 8;
			this.buttonCargar.Text = "Cargar";
			this.buttonCargar.Click += new System.EventHandler(this.buttonCargar_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.buttonBorrarTodos);
			this.groupBox4.Controls.Add(this.buttonBorrar);
			this.groupBox4.Controls.Add(this.nUDIntervalo);
			this.groupBox4.Controls.Add(this.checkBoxVerInt);
			this.groupBox4.Location = new System.Drawing.Point(352, 96);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(208, 152);
			this.groupBox4.TabIndex = 11;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Manipulación de intervalos";
			// 
			// buttonBorrarTodos
			// 
			this.buttonBorrarTodos.Enabled = false;
			this.buttonBorrarTodos.Location = new System.Drawing.Point(56, 112);
			this.buttonBorrarTodos.Name = "buttonBorrarTodos";
			this.buttonBorrarTodos.Size = new System.Drawing.Size(88, 23);
			this.buttonBorrarTodos.TabIndex = 3;
			this.buttonBorrarTodos.Text = "Borrar todos";
			this.buttonBorrarTodos.Click += new System.EventHandler(this.buttonBorrarTodos_Click);
			// 
			// buttonBorrar
			// 
			this.buttonBorrar.Enabled = false;
			this.buttonBorrar.Location = new System.Drawing.Point(64, 72);
			this.buttonBorrar.Name = "buttonBorrar";
			this.buttonBorrar.TabIndex = 2;
			this.buttonBorrar.Text = "Borrar";
			this.buttonBorrar.Click += new System.EventHandler(this.buttonBorrar_Click);
			// 
			// nUDIntervalo
			// 
			this.nUDIntervalo.Location = new System.Drawing.Point(128, 32);
			this.nUDIntervalo.Name = "nUDIntervalo";
			this.nUDIntervalo.ReadOnly = true;
			this.nUDIntervalo.Size = new System.Drawing.Size(64, 22);
			this.nUDIntervalo.TabIndex = 1;
			this.nUDIntervalo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nUDIntervalo.ValueChanged += new System.EventHandler(this.nUDIntervalo_ValueChanged);
			// 
			// checkBoxVerInt
			// 
			this.checkBoxVerInt.Location = new System.Drawing.Point(16, 32);
			this.checkBoxVerInt.Name = "checkBoxVerInt";
			this.checkBoxVerInt.TabIndex = 0;
			this.checkBoxVerInt.Text = "Visualizar";
			this.checkBoxVerInt.Click += new System.EventHandler(this.checkBoxVerInt_Click);
			// 
			// buttonSombras
			// 
			this.buttonSombras.Location = new System.Drawing.Point(294, 376);
			this.buttonSombras.Name = "buttonSombras";
			this.buttonSombras.TabIndex = 17;
			this.buttonSombras.Text = "Sombras";
			this.buttonSombras.Click += new System.EventHandler(this.buttonSombras_Click);
			// 
			// buttonPendientes
			// 
			this.buttonPendientes.Location = new System.Drawing.Point(386, 376);
			this.buttonPendientes.Name = "buttonPendientes";
			this.buttonPendientes.TabIndex = 18;
			this.buttonPendientes.Text = "Pend.";
			this.buttonPendientes.Click += new System.EventHandler(this.buttonPendientes_Click);
			// 
			// DTMColorDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(570, 409);
			this.Controls.Add(this.buttonPendientes);
			this.Controls.Add(this.buttonSombras);
			this.Controls.Add(this.buttonCargar);
			this.Controls.Add(this.buttonSalvar);
			this.Controls.Add(this.textBoxMax);
			this.Controls.Add(this.textBoxFin);
			this.Controls.Add(this.textBoxPrincipio);
			this.Controls.Add(this.buttonMax);
			this.Controls.Add(this.pictureBoxMax);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonNuevoInt);
			this.Controls.Add(this.buttonFin);
			this.Controls.Add(this.pictureBoxFin);
			this.Controls.Add(this.buttonPrincipio);
			this.Controls.Add(this.pictureBoxColors);
			this.Controls.Add(this.pictureBoxPrincipio);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox4);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "DTMColorDialog";
			this.Text = "DTM. Paleta de colores";
			this.Click += new System.EventHandler(this.checkBoxVerInt_Click);
			this.Load += new System.EventHandler(this.DTMColorDialog_Load);
			this.groupBox4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nUDIntervalo)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void DTMColorDialog_Load(object sender, System.EventArgs e)
		{
			// Cargo la paleta de color de la sesión anterior
			string tempDir = System.IO.Path.GetTempPath();
			// GetTempPath ends with a separator, so appending the name gives a full path.
			// buttonOK_Click builds the same path, so whatever OK saves is what the next Load
			// reads.
			tempDir += "TcDTMColores.pcl";

			try
			{
				mPaleta = PaletaColor.CrearDesdeFichero(tempDir);
			}
			catch(PaletaColorDTMException)
			{
				MessageBox.Show("No se ha podido cargar la paleta de color.\nSe asignarán los valore por defecto.", 
					"DTM. Paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Only PaletaColorDTMException is caught. On failure mPaleta keeps the constructor
				// defaults (zeros and white), and the controls keep the designer's "0" texts.
				return;
			}

			// Asignamos los valores
			this.textBoxMax.Text = mPaleta.Max.ToString();
			this.pictureBoxMax.BackColor = mPaleta.ColorMax;
			// With intervals, the fields show palette index 0. That matches spinner value 1,
			// because the spinner counts from 1 and the palette from 0.
			if (mPaleta.NIntervalos == 0) // No hay intervalos
			{
				this.textBoxPrincipio.Text = mPaleta.Principio.ToString();
				this.textBoxFin.Text = mPaleta.Fin.ToString();
				this.pictureBoxPrincipio.BackColor = mPaleta.ColorPrincipio;
				this.pictureBoxFin.BackColor = mPaleta.ColorFin;
				// A chained assignment runs right to left: Value, then Minimum, then Maximum all
				// become 0.
				this.nUDIntervalo.Maximum = this.nUDIntervalo.Minimum = this.nUDIntervalo.Value = 0;
				this.checkBoxVerInt.Enabled = false;
			}
			else // Sí hay intervalos
			{
				this.textBoxPrincipio.Text = mPaleta.SelectMin(0).ToString();
				this.textBoxFin.Text = mPaleta.SelectMax(0).ToString();
				this.pictureBoxPrincipio.BackColor = mPaleta.SelectColorMin(0);
				this.pictureBoxFin.BackColor = mPaleta.SelectColorMax(0);
				this.nUDIntervalo.Maximum = mPaleta.NIntervalos;
				// Maximum is set on the line above, before Value becomes 1. Setting Value 1 while
				// the limits are still 0..0 would be out of range and throw.
				this.nUDIntervalo.Minimum = this.nUDIntervalo.Value = 1;
				this.checkBoxVerInt.Enabled = true;
			}
			// The custom colors stored with the palette are handed to the shared colorDialog1.
			this.colorDialog1.CustomColors = mPaleta.CustomColors;

		}

		private void pictureBoxColors_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle rect = new Rectangle(new Point (0,0), this.pictureBoxColors.Size);
			// The rectangle covers the whole picture box. When Visualizar is checked, the selected
			// interval is passed as a 0-based index, e.g. spinner 3 gives index 2.
			if (this.checkBoxVerInt.Checked)
				mPaleta.DibujaIntervalos(e.Graphics, rect, true, (int) this.nUDIntervalo.Value-1);
			else
				mPaleta.DibujaIntervalos(e.Graphics, rect, false, 0);
		}

		/// <summary>
		/// The three color buttons share colorDialog1. On OK the chosen color goes into the
		/// palette, and the dialog's custom colors are copied back so they are saved with the
		/// palette. The strip is not redrawn here.
		/// </summary>
		private void buttonPrincipio_Click(object sender, System.EventArgs e)
		{
			DialogResult res = this.colorDialog1.ShowDialog();
			if (res != DialogResult.OK) return;
			// This writes the palette's own ColorPrincipio, not the selected interval.
			// buttonNuevoInt_Click reads it.
			this.mPaleta.ColorPrincipio = this.colorDialog1.Color;
			this.mPaleta.CustomColors = this.colorDialog1.CustomColors;
			this.pictureBoxPrincipio.BackColor = this.mPaleta.ColorPrincipio;

		}

		private void buttonFin_Click(object sender, System.EventArgs e)
		{
			DialogResult res = this.colorDialog1.ShowDialog();
			if (res != DialogResult.OK) return;
			this.mPaleta.ColorFin = this.colorDialog1.Color;
			this.mPaleta.CustomColors = this.colorDialog1.CustomColors;
			this.pictureBoxFin.BackColor = this.mPaleta.ColorFin;
		
		}

		private void buttonMax_Click(object sender, System.EventArgs e)
		{
			DialogResult res = this.colorDialog1.ShowDialog();
			if (res != DialogResult.OK) return;
			this.mPaleta.ColorMax = this.colorDialog1.Color;
			this.mPaleta.CustomColors = this.colorDialog1.CustomColors;
			this.pictureBoxMax.BackColor = this.mPaleta.ColorMax;
		
		}

		private void textBoxMax_Leave(object sender, System.EventArgs e)
		{
			double valor;
			// Text that does not parse is replaced with the stored Max, so the box never keeps an
			// invalid entry. A valid value redraws the strip.
			if (!Double.TryParse(textBoxMax.Text, out valor)) { textBoxMax.Text = this.mPaleta.Max.ToString(); return; }
			this.mPaleta.Max = valor;
			this.pictureBoxColors.Invalidate();
		}

		private void textBoxPrincipio_Leave(object sender, System.EventArgs e)
		{
			double valor;
			// Same parse-or-restore pattern, but with no redraw; the value is used only when a new
			// interval is created.
			if (!Double.TryParse(textBoxPrincipio.Text, out valor)) { textBoxPrincipio.Text = this.mPaleta.Principio.ToString(); return; }
			this.mPaleta.Principio = valor;
		
		}

		private void textBoxFin_Leave(object sender, System.EventArgs e)
		{
			double valor;
			if (!Double.TryParse(textBoxFin.Text, out valor)) { textBoxFin.Text = this.mPaleta.Fin.ToString(); return; }
			this.mPaleta.Fin = valor;

		}

		private void buttonNuevoInt_Click(object sender, System.EventArgs e)
		{
			int id;
			try
			{
				// The new interval is built from the four pending values. The returned id becomes
				// the spinner Value below, so it must fall between 1 and the updated Maximum.
				id = mPaleta.NuevoIntervalo(mPaleta.Principio, mPaleta.Fin,
					mPaleta.ColorPrincipio, mPaleta.ColorFin);
			}
			catch(PaletaColorDTMException excep)
			{
				string msge = "Error al crear el intervalo.\n";
				msge += excep.Message;
				MessageBox.Show(msge, "Crear intervalo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Cambiar el valor del nUDIntervalo y actualizar los controles
			bool sinInt = (this.nUDIntervalo.Maximum == 0);
			this.nUDIntervalo.Minimum = 1;
			if (!sinInt) 
				this.nUDIntervalo.Maximum++;
			this.nUDIntervalo.Value = id;
			this.checkBoxVerInt.Enabled = true;

			// Dibujar los intervalos
			this.pictureBoxColors.Invalidate();
		}

		private void buttonSalvar_Click(object sender, System.EventArgs e)
		{
			// Saving does not close the form. Errors are shown, and the palette in memory stays as
			// it was.
			this.saveFileDialog1.DefaultExt = "cpl";
			this.saveFileDialog1.Filter = "DTM. Paletas de color (*.cpl)|*.cpl|Todos los ficheros (*.*)|*.*";
			this.saveFileDialog1.Title = "DTM. Crear paleta de color";
			this.saveFileDialog1.OverwritePrompt = true;
			if (this.saveFileDialog1.ShowDialog() != DialogResult.OK) return;
			// Guardar el fichero
			try
			{
				mPaleta.SalvarEnDisco(this.saveFileDialog1.FileName);
			}
			catch(PaletaColorDTMException except)
			{
				string msge = "Error al serializar la paleta de color.\n" + except.Message;
				MessageBox.Show(msge, "Salvar paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void buttonCargar_Click(object sender, System.EventArgs e)
		{
			this.openFileDialog1.Title = "DTM. Cargar paleta de color"; 
			this.openFileDialog1.Filter = "DTM. Paletas de color (*.cpl)|*.cpl|Todos los ficheros (*.*)|*.*";
			if (this.openFileDialog1.ShowDialog() != DialogResult.OK) return;

			// Mirar a ver si ha leido bien el fichero (usando excepciones)
			try
			{
				// mPaleta is replaced only if reading succeeds, so a failed load keeps the current
				// palette and controls.
				mPaleta = PaletaColor.CrearDesdeFichero(this.openFileDialog1.FileName);
			}
			catch(PaletaColorDTMException except)
			{
				string msge = "Error al deserializar la paleta de color.\n" + except.Message;
				MessageBox.Show(msge, "Cargar paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			// Asignamos los valores
			this.textBoxMax.Text = mPaleta.Max.ToString();
			this.pictureBoxMax.BackColor = mPaleta.ColorMax;
			if (mPaleta.NIntervalos == 0) // No hay intervalos
			{
				this.textBoxPrincipio.Text = mPaleta.Principio.ToString();
				this.textBoxFin.Text = mPaleta.Fin.ToString();
				this.pictureBoxPrincipio.BackColor = mPaleta.ColorPrincipio;
				this.pictureBoxFin.BackColor = mPaleta.ColorFin;
				// Minimum is set before Maximum; Value is then set to 0 inside the 0..0 range.
				this.nUDIntervalo.Maximum = this.nUDIntervalo.Minimum = 0;
				this.nUDIntervalo.Value = 0;
				this.checkBoxVerInt.Enabled = false;
			}
			else // Sí hay intervalos
			{
				this.textBoxPrincipio.Text = mPaleta.SelectMin(0).ToString();
				this.textBoxFin.Text = mPaleta.SelectMax(0).ToString();
				this.pictureBoxPrincipio.BackColor = mPaleta.SelectColorMin(0);
				this.pictureBoxFin.BackColor = mPaleta.SelectColorMax(0);
				this.nUDIntervalo.Maximum = mPaleta.NIntervalos;
				this.nUDIntervalo.Minimum = this.nUDIntervalo.Value = 1;
				this.checkBoxVerInt.Enabled = true;
			}
			this.colorDialog1.CustomColors = mPaleta.CustomColors;
			// Unlike Load, this runs while the form is showing, so the strip must be redrawn
			// explicitly.
			this.pictureBoxColors.Invalidate();

		}

		private void nUDIntervalo_ValueChanged(object sender, System.EventArgs e)
		{
			// Value 0 is the "no intervals" state. Without this guard, SelectMin would be called
			// with -1.
			if (nUDIntervalo.Value == 0) return;
		
			// Turns the spinner value into a 0-based index, e.g. 1 gives 0.
			int id = (int) nUDIntervalo.Value - 1;
			this.textBoxPrincipio.Text = mPaleta.SelectMin(id).ToString();
			this.textBoxFin.Text = mPaleta.SelectMax(id).ToString();
			this.pictureBoxPrincipio.BackColor = mPaleta.SelectColorMin(id);
			this.pictureBoxFin.BackColor = mPaleta.SelectColorMax(id);
			this.pictureBoxColors.Invalidate();
		}

		/// <summary>
		/// This is also hooked to the form's own Click. The delete buttons are enabled only while
		/// intervals are being shown, and the redraw switches the strip's highlighting on or off.
		/// </summary>
		private void checkBoxVerInt_Click(object sender, System.EventArgs e)
		{
			this.pictureBoxColors.Invalidate();
			if (this.checkBoxVerInt.Checked)
			{
				this.buttonBorrar.Enabled = true;
				this.buttonBorrarTodos.Enabled = true;
			}
			else
			{
				this.buttonBorrar.Enabled = false;
				this.buttonBorrarTodos.Enabled = false;
			}

		}

		/// <summary>
		/// buttonOK has DialogResult.OK, so the form closes after this handler even if saving fails
		/// and the error is shown.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Salvamos el resultado en el fichero temporal
			string tempDir = System.IO.Path.GetTempPath();
			tempDir += "TcDTMColores.pcl";
			try
			{
				mPaleta.SalvarEnDisco(tempDir);
			}
			catch(PaletaColorDTMException except)
			{
				string msge = "Error al serializar la paleta de color.\n" + except.Message;
				MessageBox.Show(msge, "Salvar paleta de color", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Opens DTMColorDialogS modally and ignores its result; mPaleta is not passed to it.
		/// </summary>
		private void buttonSombras_Click(object sender, System.EventArgs e)
		{
			DTMColorDialogS c = new DTMColorDialogS();
			c.ShowDialog();
		}

		private void buttonBorrar_Click(object sender, System.EventArgs e)
		{
			// Deletes the selected interval. The button is enabled only while Visualizar is
			// checked, and that is only possible when intervals exist, so the spinner is at least
			// 1.
			mPaleta.BorrarIntervalo((int)this.nUDIntervalo.Value-1);
			if (mPaleta.NIntervalos == 0) // No hay más intervalos
			{
				// After the last interval is removed, the pending values and Max go back to 0 and
				// both colors to white, as in the constructor; ColorMax is left unchanged.
				this.textBoxPrincipio.Text = "0"; mPaleta.Principio = 0;
				this.textBoxFin.Text = "0"; mPaleta.Fin = 0;
				this.textBoxMax.Text = "0"; mPaleta.Max= 0;
				this.pictureBoxPrincipio.BackColor = mPaleta.ColorPrincipio = Color.FromArgb(255,255,255); 
				this.pictureBoxFin.BackColor = mPaleta.ColorFin = Color.FromArgb(255,255,255);
				this.nUDIntervalo.Maximum = this.nUDIntervalo.Minimum = 0;
				this.nUDIntervalo.Value = 0;
				this.checkBoxVerInt.Checked = false;
				this.checkBoxVerInt.Enabled = false;
				this.buttonBorrar.Enabled = false;
				this.buttonBorrarTodos.Enabled = false;
			}
			else
			{
				this.textBoxPrincipio.Text = mPaleta.SelectMin(0).ToString();
				this.textBoxFin.Text = mPaleta.SelectMax(0).ToString();
				this.pictureBoxPrincipio.BackColor = mPaleta.SelectColorMin(0);
				this.pictureBoxFin.BackColor = mPaleta.SelectColorMax(0);
				this.nUDIntervalo.Maximum = mPaleta.NIntervalos;
				// Maximum is lowered first, and then the selection moves to the first interval,
				// whichever interval was deleted.
				this.nUDIntervalo.Minimum = this.nUDIntervalo.Value = 1;
				this.checkBoxVerInt.Enabled = true;
			}

			this.pictureBoxColors.Invalidate();
		}

		private void buttonBorrarTodos_Click(object sender, System.EventArgs e)
		{
			// Resets the same state as deleting the last interval in buttonBorrar_Click.
			mPaleta.BorrarTodos();
			this.textBoxPrincipio.Text = "0"; mPaleta.Principio = 0;
			this.textBoxFin.Text = "0"; 
			this.textBoxMax.Text = "0"; mPaleta.Max= 0;
			mPaleta.Fin = 0;
			this.pictureBoxPrincipio.BackColor = mPaleta.ColorPrincipio = Color.FromArgb(255,255,255); 
			this.pictureBoxFin.BackColor = mPaleta.ColorFin = Color.FromArgb(255,255,255);
			this.nUDIntervalo.Maximum = this.nUDIntervalo.Minimum = 0;
			this.nUDIntervalo.Value = 0;
			this.checkBoxVerInt.Checked = false;
			this.checkBoxVerInt.Enabled = false;
			this.buttonBorrar.Enabled = false;
			this.buttonBorrarTodos.Enabled = false;

			this.pictureBoxColors.Invalidate();
		}

		private void buttonPendientes_Click(object sender, System.EventArgs e)
		{
			DTMColorDialogP c = new DTMColorDialogP();
			c.ShowDialog();
		}

		/// <summary>
		/// Shared by the three color boxes. The tooltip shows the box's color in decimal, e.g.
		/// white gives "RGB=(255,255,255)".
		/// </summary>
		private void pictureBoxMax_MouseEnter(object sender, System.EventArgs e)
		{
			PictureBox p=(PictureBox)sender;
			Color c=p.BackColor;
			string str="RGB=("+c.R.ToString()+","+c.G.ToString()+","+c.B.ToString()+")";
			toolTip1.SetToolTip(sender as Control, str);
	
			this.toolTip1.Active=true;	
		}

		private void pictureBoxMax_MouseLeave(object sender, System.EventArgs e)
		{
		
			// Turning the tooltip off on leave keeps it visible only while the pointer is over a
			// box.
			this.toolTip1.Active=false;	
		}
	}
}
