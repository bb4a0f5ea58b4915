/*
 * Lets a user edit the settings of one cImageFilter.cFilterInfo: RGB inversion, shadow generation,
 * palette-based colour remapping with a choice of R, G, B and A components, and, for 3D rasters
 * only, a texture image file. Initialize copies the filter info into the controls, and the
 * CheckedChanged handlers keep the palette and texture options exclusive and enable the matching
 * controls. IsDirty compares the controls with the stored values. UpdateData writes them back and
 * asks the filter info to rebuild its textures. A default palette is deserialized once per process
 * and shared by every page.
 */
#region USING DIRECTIVES
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Text;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using General;
#endregion

namespace LORVETEC.Controls.MapEngine.Extensions
{
	internal class cImageFilterPage : IPropertyPage
	{
		#region LOCAL DATA
		private ToolTip oToolTip;
		private CheckBox chkInvertRGB;
		private CheckBox chkDefinePLT;
		private CheckBox chkCreateSDW;
		private GroupBox	frmFramePLT;
		private Button			cmdSelectPaletteFile;
		private TextBox txtPaletteName;
		private Label lblCaption;
		private Button			cmdConfigPalette;
		private CheckBox chkUseCompR;
		private CheckBox chkUseCompG;
		private CheckBox chkUseCompB;
		private CheckBox chkUseCompA;
		private GroupBox frmFrameTEX;
		private CheckBox chkDefineTEX;
		private TextBox txtTextureFile;
		private Label			label1;
		private Button			cmdSelectTextureFile;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Passed to m_oRefObject.UpdateTextures when UpdateData commits the edits.
		/// </summary>
		protected cImageFilter m_oImageFilter;
		/// <summary>
		/// The settings object this page reads in Initialize, writes in UpdateData and matches in
		/// HandleObject.
		/// </summary>
		protected cImageFilter.cFilterInfo m_oRefObject;
		/// <summary>
		/// Shared by all instances and filled once by the static constructor;
		/// cmdConfigPalette_Click saves it to disk when no palette file is selected.
		/// </summary>
		private static PaletaColor ms_oDefaultPalette;
		#endregion

		#region Constructor
		/// <summary>
		/// Runs once before the type is first used: it deserializes the palette with
		/// BinaryFormatter from the DtmColorPalette.pcl stream that ResourceHelper returns, then
		/// closes that stream.
		/// </summary>
		static cImageFilterPage()
		{
			if (ms_oDefaultPalette == null)
			{
				Stream oStream = ResourceHelper.GetFile("DtmColorPalette.pcl");
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter oFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter( );
				ms_oDefaultPalette = (PaletaColor)oFormatter.Deserialize(oStream);
				oStream.Close( );
			}
		}

		public cImageFilterPage(cImageFilter oImageFilter, cImageFilter.cFilterInfo oRefObject)
		{
			// The resource helper is initialised before the controls are built and before any
			// handler reads resource strings.
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");
			InitializeComponent();
			this.m_oImageFilter		= oImageFilter;
			this.m_oRefObject			= oRefObject;
			// Texture controls become visible only for rasters derived from c3dImageFile;
			// otherwise they stay hidden as InitializeComponent left them, and Initialize skips
			// loading texture values.
			this.chkDefineTEX.Visible		= 
			this.frmFrameTEX.Visible		= ClassHelper.IsDerivedOfType(oRefObject.RasterFile, typeof(c3dImageFile));
		}

		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Método necesario para admitir el Diseñador, no se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cImageFilterPage));
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdSelectPaletteFile = new System.Windows.Forms.Button();
			this.txtPaletteName = new System.Windows.Forms.TextBox();
			this.cmdConfigPalette = new System.Windows.Forms.Button();
			this.chkUseCompR = new System.Windows.Forms.CheckBox();
			this.chkUseCompG = new System.Windows.Forms.CheckBox();
			this.chkUseCompB = new System.Windows.Forms.CheckBox();
			this.chkUseCompA = new System.Windows.Forms.CheckBox();
			this.cmdSelectTextureFile = new System.Windows.Forms.Button();
			this.txtTextureFile = new System.Windows.Forms.TextBox();
			this.chkInvertRGB = new System.Windows.Forms.CheckBox();
			this.chkDefinePLT = new System.Windows.Forms.CheckBox();
			this.chkCreateSDW = new System.Windows.Forms.CheckBox();
			this.frmFramePLT = new System.Windows.Forms.GroupBox();
			this.lblCaption = new System.Windows.Forms.Label();
			this.frmFrameTEX = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.chkDefineTEX = new System.Windows.Forms.CheckBox();
			this.frmFramePLT.SuspendLayout();
			this.frmFrameTEX.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdSelectPaletteFile
			// 
			this.cmdSelectPaletteFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectPaletteFile.Enabled = false;
			this.cmdSelectPaletteFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectPaletteFile.Image")));
			this.cmdSelectPaletteFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectPaletteFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectPaletteFile.Location = new System.Drawing.Point(279, 63);
			this.cmdSelectPaletteFile.Name = "cmdSelectPaletteFile";
			this.cmdSelectPaletteFile.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectPaletteFile.TabIndex = 4;
			this.oToolTip.SetToolTip(this.cmdSelectPaletteFile, "Seleccionar paleta de colores...");
			this.cmdSelectPaletteFile.Click += new System.EventHandler(this.cmdSelectPaletteFile_Click);
			// 
			// txtPaletteName
			// 
			this.txtPaletteName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtPaletteName.Enabled = false;
			this.txtPaletteName.Location = new System.Drawing.Point(8, 65);
			this.txtPaletteName.Name = "txtPaletteName";
			this.txtPaletteName.Size = new System.Drawing.Size(267, 20);
			this.txtPaletteName.TabIndex = 3;
			this.txtPaletteName.Text = "";
			this.oToolTip.SetToolTip(this.txtPaletteName, "Archivo de paleta... ó vacío para usar paleta DTM por defecto.");
			// 
			// cmdConfigPalette
			// 
			this.cmdConfigPalette.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdConfigPalette.Enabled = false;
			this.cmdConfigPalette.Image = ((System.Drawing.Image)(resources.GetObject("cmdConfigPalette.Image")));
			this.cmdConfigPalette.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdConfigPalette.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdConfigPalette.Location = new System.Drawing.Point(306, 63);
			this.cmdConfigPalette.Name = "cmdConfigPalette";
			this.cmdConfigPalette.Size = new System.Drawing.Size(24, 24);
			this.cmdConfigPalette.TabIndex = 5;
			this.oToolTip.SetToolTip(this.cmdConfigPalette, "Configurar archivos de paleta de colores...");
			this.cmdConfigPalette.Click += new System.EventHandler(this.cmdConfigPalette_Click);
			// 
			// chkUseCompR
			// 
			this.chkUseCompR.Checked = true;
			this.chkUseCompR.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseCompR.Location = new System.Drawing.Point(8, 97);
			this.chkUseCompR.Name = "chkUseCompR";
			this.chkUseCompR.Size = new System.Drawing.Size(304, 16);
			this.chkUseCompR.TabIndex = 6;
			this.chkUseCompR.Text = "Considerar componente R del pixel.";
			this.oToolTip.SetToolTip(this.chkUseCompR, "Incluye la componente R para calcular la correspondencia color de pixel - color d" +
				"e paleta");
			// 
			// chkUseCompG
			// 
			this.chkUseCompG.Checked = true;
			this.chkUseCompG.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseCompG.Location = new System.Drawing.Point(8, 121);
			this.chkUseCompG.Name = "chkUseCompG";
			this.chkUseCompG.Size = new System.Drawing.Size(304, 16);
			this.chkUseCompG.TabIndex = 7;
			this.chkUseCompG.Text = "Considerar componente G del pixel.";
			this.oToolTip.SetToolTip(this.chkUseCompG, "Incluye la componente G para calcular la correspondencia color de pixel - color d" +
				"e paleta");
			// 
			// chkUseCompB
			// 
			this.chkUseCompB.Checked = true;
			this.chkUseCompB.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseCompB.Location = new System.Drawing.Point(8, 145);
			this.chkUseCompB.Name = "chkUseCompB";
			this.chkUseCompB.Size = new System.Drawing.Size(304, 16);
			this.chkUseCompB.TabIndex = 8;
			this.chkUseCompB.Text = "Considerar componente B del pixel.";
			this.oToolTip.SetToolTip(this.chkUseCompB, "Incluye la componente B para calcular la correspondencia color de pixel - color d" +
				"e paleta");
			// 
			// chkUseCompA
			// 
			this.chkUseCompA.Checked = true;
			this.chkUseCompA.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseCompA.Location = new System.Drawing.Point(8, 169);
			this.chkUseCompA.Name = "chkUseCompA";
			this.chkUseCompA.Size = new System.Drawing.Size(304, 16);
			this.chkUseCompA.TabIndex = 9;
			this.chkUseCompA.Text = "Considerar componente A del pixel.";
			this.oToolTip.SetToolTip(this.chkUseCompA, "Incluye la componente A para calcular la correspondencia color de pixel - color d" +
				"e paleta");
			// 
			// cmdSelectTextureFile
			// 
			this.cmdSelectTextureFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectTextureFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectTextureFile.Image")));
			this.cmdSelectTextureFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectTextureFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectTextureFile.Location = new System.Drawing.Point(306, 40);
			this.cmdSelectTextureFile.Name = "cmdSelectTextureFile";
			this.cmdSelectTextureFile.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectTextureFile.TabIndex = 10;
			this.oToolTip.SetToolTip(this.cmdSelectTextureFile, "Seleccionar archivo imagen...");
			this.cmdSelectTextureFile.Click += new System.EventHandler(this.cmdSelectTextureFile_Click);
			// 
			// txtTextureFile
			// 
			this.txtTextureFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTextureFile.Location = new System.Drawing.Point(8, 40);
			this.txtTextureFile.Name = "txtTextureFile";
			this.txtTextureFile.Size = new System.Drawing.Size(294, 20);
			this.txtTextureFile.TabIndex = 9;
			this.txtTextureFile.Text = "";
			this.oToolTip.SetToolTip(this.txtTextureFile, "Archivo de imagen para texturizar el mapa de alturas.");
			// 
			// chkInvertRGB
			// 
			this.chkInvertRGB.Location = new System.Drawing.Point(8, 8);
			this.chkInvertRGB.Name = "chkInvertRGB";
			this.chkInvertRGB.Size = new System.Drawing.Size(288, 16);
			this.chkInvertRGB.TabIndex = 0;
			this.chkInvertRGB.Text = "Invertir componentes de color RGB a BGR.";
			// 
			// chkDefinePLT
			// 
			this.chkDefinePLT.Location = new System.Drawing.Point(8, 38);
			this.chkDefinePLT.Name = "chkDefinePLT";
			this.chkDefinePLT.Size = new System.Drawing.Size(312, 16);
			this.chkDefinePLT.TabIndex = 1;
			this.chkDefinePLT.Text = "Redefinir colores desde correspondencia en paleta DTM.";
			this.chkDefinePLT.CheckedChanged += new System.EventHandler(this.chkDefinePLT_CheckedChanged);
			// 
			// chkCreateSDW
			// 
			this.chkCreateSDW.Location = new System.Drawing.Point(8, 58);
			this.chkCreateSDW.Name = "chkCreateSDW";
			this.chkCreateSDW.Size = new System.Drawing.Size(330, 16);
			this.chkCreateSDW.TabIndex = 2;
			this.chkCreateSDW.Text = "Generar sombras desde mapeado de colores como alturas.";
			this.chkCreateSDW.CheckedChanged += new System.EventHandler(this.chkCreateSDW_CheckedChanged);
			// 
			// frmFramePLT
			// 
			this.frmFramePLT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.frmFramePLT.Controls.Add(this.cmdConfigPalette);
			this.frmFramePLT.Controls.Add(this.cmdSelectPaletteFile);
			this.frmFramePLT.Controls.Add(this.txtPaletteName);
			this.frmFramePLT.Controls.Add(this.lblCaption);
			this.frmFramePLT.Controls.Add(this.chkUseCompR);
			this.frmFramePLT.Controls.Add(this.chkUseCompG);
			this.frmFramePLT.Controls.Add(this.chkUseCompB);
			this.frmFramePLT.Controls.Add(this.chkUseCompA);
			this.frmFramePLT.Enabled = false;
			this.frmFramePLT.Location = new System.Drawing.Point(4, 40);
			this.frmFramePLT.Name = "frmFramePLT";
			this.frmFramePLT.Size = new System.Drawing.Size(336, 198);
			this.frmFramePLT.TabIndex = 10;
			this.frmFramePLT.TabStop = false;
			// 
			// lblCaption
			// 
			this.lblCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCaption.Location = new System.Drawing.Point(8, 49);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(272, 16);
			this.lblCaption.TabIndex = 8;
			this.lblCaption.Text = "Paleta de colores para la conversión:";
			// 
			// frmFrameTEX
			// 
			this.frmFrameTEX.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.frmFrameTEX.Controls.Add(this.cmdSelectTextureFile);
			this.frmFrameTEX.Controls.Add(this.txtTextureFile);
			this.frmFrameTEX.Controls.Add(this.label1);
			this.frmFrameTEX.Enabled = false;
			this.frmFrameTEX.Location = new System.Drawing.Point(4, 248);
			this.frmFrameTEX.Name = "frmFrameTEX";
			this.frmFrameTEX.Size = new System.Drawing.Size(336, 72);
			this.frmFrameTEX.TabIndex = 11;
			this.frmFrameTEX.TabStop = false;
			this.frmFrameTEX.Visible = false;
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(272, 16);
			this.label1.TabIndex = 11;
			this.label1.Text = "Archivo imagen para la conversión:";
			// 
			// chkDefineTEX
			// 
			this.chkDefineTEX.Location = new System.Drawing.Point(8, 246);
			this.chkDefineTEX.Name = "chkDefineTEX";
			this.chkDefineTEX.Size = new System.Drawing.Size(232, 16);
			this.chkDefineTEX.TabIndex = 10;
			this.chkDefineTEX.Text = "Redefinir colores desde archivo imagen.";
			this.chkDefineTEX.Visible = false;
			this.chkDefineTEX.CheckedChanged += new System.EventHandler(this.chkDefineTEX_CheckedChanged);
			// 
			// cImageFilterPage
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.chkDefineTEX);
			this.Controls.Add(this.frmFrameTEX);
			this.Controls.Add(this.chkDefinePLT);
			this.Controls.Add(this.chkCreateSDW);
			this.Controls.Add(this.frmFramePLT);
			this.Controls.Add(this.chkInvertRGB);
			this.Name = "cImageFilterPage";
			this.Size = new System.Drawing.Size(344, 328);
			this.frmFramePLT.ResumeLayout(false);
			this.frmFrameTEX.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region EVENT HANDLERS
		/// <summary>
		/// Checking the palette option clears the texture option, but only while that checkbox is
		/// visible. The frame holds the component checkboxes and stays enabled if either shadowing
		/// or palette remapping is on, while the palette name controls follow the palette option
		/// alone.
		/// </summary>
		private void chkDefinePLT_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.chkDefinePLT.Visible && this.chkDefinePLT.Checked)
			{
				this.chkDefineTEX.Checked = false;
			}
			this.lblCaption.Enabled					= 
			this.txtPaletteName.Enabled			= 
			this.cmdConfigPalette.Enabled		= 
			this.cmdSelectPaletteFile.Enabled	= this.chkDefinePLT.Checked;
			this.frmFramePLT.Enabled				= this.chkCreateSDW.Checked || this.chkDefinePLT.Checked;
		}

		/// <summary>
		/// Checking the texture option clears the palette option. That fires
		/// chkDefinePLT_CheckedChanged, which sees the palette unchecked and leaves this checkbox
		/// alone, so the handlers do not loop.
		/// </summary>
		private void chkDefineTEX_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.chkDefineTEX.Visible && this.chkDefineTEX.Checked)
			{
				this.chkDefinePLT.Checked	= false;
				this.frmFrameTEX.Enabled		= true;
			}
			else this.frmFrameTEX.Enabled	= false;
		}

		private void chkCreateSDW_CheckedChanged(object sender, System.EventArgs e)
		{
			// Shadowing affects only whether the palette frame is enabled, so the palette handler
			// is reused to work that out again.
			chkDefinePLT_CheckedChanged(sender, e);
		}

		private void cmdSelectPaletteFile_Click(object sender, System.EventArgs e)
		{
			try
			{
				OpenFileDialog oFileDialog			= new OpenFileDialog();
				oFileDialog.InitialDirectory		= Environment.CurrentDirectory;
				oFileDialog.Title						= ResourceHelper.GetString("Palette.FilterTitle");
				oFileDialog.Filter					= ResourceHelper.GetString("Palette.FilterExtensions");
				// An empty box gives filter index 0; otherwise the index comes from the current
				// file name.
				oFileDialog.FilterIndex				= this.txtPaletteName.Text.Length > 0 ? FileHelper.GetFilterIndex(this.txtPaletteName.Text, oFileDialog.Filter) : 0;
				oFileDialog.RestoreDirectory		= true;
				oFileDialog.ShowReadOnly			= false;
				oFileDialog.ReadOnlyChecked		= true;
				oFileDialog.FileName					= this.txtPaletteName.Text;
				if (oFileDialog.ShowDialog() != DialogResult.OK)
				{
					this.txtPaletteName.Focus();
					return;
				}
				// A name that does not exist shows a warning and keeps the previous text; any
				// exception is reported as a warning instead of escaping the click handler.
				if (!File.Exists(oFileDialog.FileName))
				{
					MessageBox.Show(ResourceHelper.GetString("Palette.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
					this.txtPaletteName.Text		= oFileDialog.FileName;
			}
			catch (Exception oException)
			{
				MessageBox.Show(oException.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			this.txtPaletteName.Focus();
		}

		private void cmdConfigPalette_Click(object sender, System.EventArgs e)
		{
			// A fixed file name in the temp folder receives the chosen palette, or the default
			// palette when the box is empty or names a missing file. The finally block deletes it
			// whether or not the dialog succeeds, ignoring delete errors.
			string sDtmColorPaletteFile	= FileHelper.NormalizeDirectory(Path.GetTempPath()) + "TcDTMColores.pcl";
			if (this.txtPaletteName.Text.Length > 0 && File.Exists(this.txtPaletteName.Text))
				File.Copy(this.txtPaletteName.Text, sDtmColorPaletteFile, true);
			else
				DefaultPalette.SalvarEnDisco(sDtmColorPaletteFile);
			try
			{
				DTMColorDialog oDtmColorDialog	= new DTMColorDialog();
				if (oDtmColorDialog.ShowDialog() == DialogResult.OK)
				{
					// An empty result, when no file dialog inside DTMColorDialog holds a name,
					// leaves the text box unchanged.
					string sSelectedFile					= GetSelectPaletteFile(oDtmColorDialog);
					if (sSelectedFile.Length > 0)
						this.txtPaletteName.Text			= sSelectedFile;
				}
			}
			finally
			{
				if (File.Exists(sDtmColorPaletteFile))
				{
					try{File.Delete(sDtmColorPaletteFile);}
					catch{}
				}
			}
		}

		private void cmdSelectTextureFile_Click(object sender, System.EventArgs e)
		{
			this.txtTextureFile.Focus();
			OpenFileDialog oFileDialog		= new OpenFileDialog();
			oFileDialog.InitialDirectory	= Environment.CurrentDirectory;
			oFileDialog.Title					= ResourceHelper.GetString("Images.FilterTitle");
			oFileDialog.Filter				= ResourceHelper.GetString("Images.FilterExtensions");
			// Unlike the palette picker, the filter index is computed even when the box is empty.
			// A chosen file that does not exist is ignored without a message.
			oFileDialog.FilterIndex			= FileHelper.GetFilterIndex(this.txtTextureFile.Text, oFileDialog.Filter);
			oFileDialog.ShowReadOnly		= false;
			oFileDialog.ReadOnlyChecked	= true;
			oFileDialog.FileName				= this.txtTextureFile.Text;
			if (oFileDialog.ShowDialog() != DialogResult.OK) return;
			if (File.Exists(oFileDialog.FileName))
				this.txtTextureFile.Text	= oFileDialog.FileName;
			this.txtTextureFile.Focus();
			this.txtTextureFile.SelectAll();
		}

		#endregion
		#region PROPERTIES
		public static PaletaColor					DefaultPalette				{get{return ms_oDefaultPalette;}}
		#endregion
		#region PRIVATE METHODS
		/// <summary>
		/// Scans the dialog's instance fields, public and non-public, for OpenFileDialog or
		/// SaveFileDialog values. When several hold a non-empty FileName, the last one in field
		/// enumeration order wins; with none, an empty string is returned.
		/// </summary>
		private string GetSelectPaletteFile(DTMColorDialog oColorDlg)
		{
			string sSelectedFile					= string.Empty;
			foreach (FieldInfo oFieldInfo in oColorDlg.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (ClassHelper.IsDerivedOfType(oFieldInfo.FieldType, typeof(OpenFileDialog)))
				{
					OpenFileDialog oFileDialog		= (OpenFileDialog)oFieldInfo.GetValue(oColorDlg);
					if (oFileDialog != null && oFileDialog.FileName.Length > 0)
						sSelectedFile					= oFileDialog.FileName;
				}
				else if (ClassHelper.IsDerivedOfType(oFieldInfo.FieldType, typeof(SaveFileDialog)))
				{
					SaveFileDialog oFileDialog	= (SaveFileDialog)oFieldInfo.GetValue(oColorDlg);
					if (oFileDialog != null && oFileDialog.FileName.Length > 0)
						sSelectedFile					= oFileDialog.FileName;
				}
			}
			return sSelectedFile;
		}

		/// <summary>
		/// The get concatenates the checked letters in R, G, B, A order; for example, with only A
		/// unchecked it returns "RGB". The set ignores case, so "rb" checks R and B only, and null
		/// or empty unchecks all four.
		/// </summary>
		private string	SelectedPaletteComp
		{
			get
			{
				string	sComponents						= string.Empty;
				sComponents										+= this.chkUseCompR.Checked ? "R" : "";
				sComponents										+= this.chkUseCompG.Checked ? "G" : "";
				sComponents										+= this.chkUseCompB.Checked ? "B" : "";
				sComponents										+= this.chkUseCompA.Checked ? "A" : "";
				return sComponents;
			}

			set
			{
				if (value == null) value						= string.Empty;
				else value											= value.ToUpper();
				this.chkUseCompR.Checked						= value.IndexOf("R") != -1;
				this.chkUseCompG.Checked						= value.IndexOf("G") != -1;
				this.chkUseCompB.Checked						= value.IndexOf("B") != -1;
				this.chkUseCompA.Checked						= value.IndexOf("A") != -1;
			}
		}

		/// <summary>
		/// The get returns empty when remapping is off, and the "$DEFAULT_PALETTE$" marker when it
		/// is on with an empty name.
		/// </summary>
		private string	SelectedPaletteFile
		{
			get
			{
				if (this.chkDefinePLT.Checked)
				{
					if (this.txtPaletteName.Text.Length == 0)
						return "$DEFAULT_PALETTE$";
					else
						return this.txtPaletteName.Text;
				}
				else
					return string.Empty;
			}
			// Any non-empty value turns remapping on, which fires the palette handler. The marker
			// leaves the text box untouched, so it keeps whatever it already held.
			set
			{
				if (value == null) value							= string.Empty;
				if (value.Length > 0)
				{
					this.chkDefinePLT.Checked					= true;
					if (string.Compare(value, "$DEFAULT_PALETTE$", true) != 0)
						this.txtPaletteName.Text				= value;
				}
				else
				{
					this.chkDefinePLT.Checked					= false;
				}
			}
		}
		#endregion
		#region OVERRIDEN METHODS
		public override string		GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptFilter");
		}

		/// <summary>
		/// Palette and texture names are compared case-insensitively, so "A.PCL" and "a.pcl" do not
		/// make the page dirty.
		/// </summary>
		public override bool			IsDirty()
		{
			if (this.m_oRefObject.InvertRGB	!= this.chkInvertRGB.Checked	) return true;
			if (this.m_oRefObject.Shadowing	!= this.chkCreateSDW.Checked	) return true;
			if (this.m_oRefObject.TextureRGB	!= this.chkDefineTEX.Checked	) return true;
			if (string.Compare(this.m_oRefObject.PaletteFile, this.SelectedPaletteFile, true) != 0) return true;
			if (string.Compare(this.m_oRefObject.PaletteComp, this.SelectedPaletteComp, true) != 0) return true;
			if (string.Compare(this.m_oRefObject.TextureFile, this.txtTextureFile.Text, true) != 0) return true;
			return false;
		}

		/// <summary>
		/// The order matters. If the stored TextureRGB is true and PaletteFile is non-empty,
		/// checking the texture first clears the palette, and the later SelectedPaletteFile set
		/// checks the palette again and clears the texture, so the palette wins.
		/// </summary>
		public override void			Initialize()
		{
			if (this.m_oRefObject == null) return;
			if (this.chkDefineTEX.Visible)
			{
				this.chkDefineTEX.Checked 	= this.m_oRefObject.TextureRGB;
				this.txtTextureFile.Text	= this.m_oRefObject.TextureFile;
			}
			this.chkInvertRGB.Checked		= this.m_oRefObject.InvertRGB;
			this.chkCreateSDW.Checked		= this.m_oRefObject.Shadowing;
			this.SelectedPaletteFile		= this.m_oRefObject.PaletteFile;
			this.SelectedPaletteComp		= this.m_oRefObject.PaletteComp;
		}

		/// <summary>
		/// Every control value is written back before UpdateTextures runs, so the textures are
		/// rebuilt from the final settings.
		/// </summary>
		public override void			UpdateData()
		{
			if (this.m_oRefObject == null) return;
			this.m_oRefObject.InvertRGB			= this.chkInvertRGB.Checked;
			this.m_oRefObject.Shadowing			= this.chkCreateSDW.Checked;
			this.m_oRefObject.PaletteFile			= this.SelectedPaletteFile;
			this.m_oRefObject.PaletteComp			= this.SelectedPaletteComp;
			this.m_oRefObject.TextureFile			= this.txtTextureFile.Text;
			this.m_oRefObject.TextureRGB			= this.chkDefineTEX.Checked;
			this.m_oRefObject.UpdateTextures(this.m_oImageFilter, false);
		}

		/// <summary>
		/// Controls reach m_oRefObject only through UpdateData, so there is nothing to roll back
		/// here.
		/// </summary>
		public override void CancelData()
		{
		}

		/// <summary>
		/// Matches by reference identity, not by equal settings.
		/// </summary>
		public override bool			HandleObject(object oRefObject)
		{
			return (object)this.m_oRefObject == oRefObject;
		}
		#endregion
	}
}
