/*
 * A Windows Forms dialog that gathers the parameters for a GIS/CAD data conversion: a list of
 * input sources (files, directory wildcard patterns, database and web connections), an output
 * connection string and output options. The input list, the output text, m_sPreservedFeature and
 * UserParameters are shared by the event handlers, the XML load/save pair and GetCommandArgs. When
 * output type 0 is chosen, the table name inside the output text is swapped for the
 * "$PRESERVE_FEATURE$" placeholder and the real name is kept in m_sPreservedFeature. SaveXmlFile
 * writes the real name back, and GetCommandArgs resolves the placeholder for a single source. The
 * settings round-trip through a .cvgis XML file, which can be loaded from a button, a file drop or
 * the constructor, and they end up as a string array of command arguments.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using LORVETEC.Data;
using LORVETEC.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls
{
	/// <summary>
	/// Diálogo de parámetros para la conversión.
	/// </summary>
	internal class cArgsFormDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdAccept;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.PictureBox pctPictureBox;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.TabControl frmFrame;
		private System.Windows.Forms.TabPage tabSourceName;
		private System.Windows.Forms.TabPage tabOutputName;
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.ListBox lstSourceNames;
		private System.Windows.Forms.Label lblCaption1;
		private System.Windows.Forms.TextBox txtOutputName;
		private System.Windows.Forms.Button cmdSelectSourceFile;
		private System.Windows.Forms.Button cmdSelectSourceDir;
		private System.Windows.Forms.Button cmdSelectSourceDB;
		private System.Windows.Forms.Button cmdSelectSourceWEB;
		private System.Windows.Forms.Button cmdRemoveSource;
		private System.Windows.Forms.Button cmdOutputName;
		private System.Windows.Forms.Label lblCaption3;
		private System.Windows.Forms.Label lblCaption2;
		private System.Windows.Forms.Button cmdSelectEcfFileName;
		private System.Windows.Forms.TextBox txtEcfFileName;
		private System.Windows.Forms.CheckBox chkDoRecursive;
		private System.Windows.Forms.ComboBox lstOutputTypes;
		private System.Windows.Forms.Label lblCaption4;
		private System.Windows.Forms.CheckBox chkForce3D;
		private System.Windows.Forms.Label lblOffset;
		private System.Windows.Forms.Button cmdSelectOffset;
		private System.Windows.Forms.Label lblCaption6;
		private System.Windows.Forms.Button cmdSelectFormatter;
		private System.Windows.Forms.TextBox txtFormatter;
		private System.Windows.Forms.Button cmdLoadXmlFile;
		private System.Windows.Forms.Button cmdSaveXmlFile;
		private System.Windows.Forms.CheckBox chkIgnoreCmpxFields;
		private System.Windows.Forms.CheckBox chkIgnoreNullPoints;
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Extra connection parameters. They come either from cGisFile.GetConnectionFactory or from
		/// the attributes of a UserParameters element, and SaveXmlFile writes each pair back as an
		/// attribute. It is null until one of those sources fills it.
		/// </summary>
		public System.Collections.Hashtable UserParameters;
		/// <summary>
		/// The real feature (table) name of the output, held here while the output text shows the
		/// placeholder under output type 0. Null until an output is chosen or loaded.
		/// </summary>
		private string m_sPreservedFeature = null;
		/// <summary>
		/// The last .cvgis file loaded or saved successfully; the load dialog offers it as the
		/// default file name.
		/// </summary>
		private string m_sXmlDefaultFile = String.Empty;

		public cArgsFormDlg()
		{
			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			InitializeComponent();
			// Moving the selection from none to 0 raises SelectedIndexChanged, so the placeholder
			// logic runs once when the form is built.
			lstOutputTypes.SelectedIndex = 0;
		}
	    
		public cArgsFormDlg(string sXmlFileName)
		{
			//
			// Necesario para admitir el Diseñador de Windows Forms
			//
			InitializeComponent();
			lstOutputTypes.SelectedIndex = 0;
			// If the file does not exist, LoadXmlFile returns false and the dialog keeps its
			// defaults, with no message.
			LoadXmlFile(sXmlFileName);
		}

		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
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

		/// <summary>
		/// Builds the two tabs, Entrada for the sources and Salida for the output options. Accept
		/// and Remove start disabled, and the complex-fields box starts checked but disabled until
		/// the output text names a supported source type. AllowDrop and the drag handlers let a
		/// .cvgis file be dropped onto the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cArgsFormDlg));
			this.cmdAccept = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.pctPictureBox = new System.Windows.Forms.PictureBox();
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.frmFrame = new System.Windows.Forms.TabControl();
			this.tabSourceName = new System.Windows.Forms.TabPage();
			this.chkDoRecursive = new System.Windows.Forms.CheckBox();
			this.cmdRemoveSource = new System.Windows.Forms.Button();
			this.cmdSelectSourceWEB = new System.Windows.Forms.Button();
			this.cmdSelectSourceDB = new System.Windows.Forms.Button();
			this.cmdSelectSourceDir = new System.Windows.Forms.Button();
			this.cmdSelectSourceFile = new System.Windows.Forms.Button();
			this.lstSourceNames = new System.Windows.Forms.ListBox();
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.tabOutputName = new System.Windows.Forms.TabPage();
			this.chkIgnoreNullPoints = new System.Windows.Forms.CheckBox();
			this.chkIgnoreCmpxFields = new System.Windows.Forms.CheckBox();
			this.cmdSelectFormatter = new System.Windows.Forms.Button();
			this.txtFormatter = new System.Windows.Forms.TextBox();
			this.lblCaption6 = new System.Windows.Forms.Label();
			this.cmdSelectOffset = new System.Windows.Forms.Button();
			this.lblOffset = new System.Windows.Forms.Label();
			this.chkForce3D = new System.Windows.Forms.CheckBox();
			this.lblCaption4 = new System.Windows.Forms.Label();
			this.lstOutputTypes = new System.Windows.Forms.ComboBox();
			this.cmdSelectEcfFileName = new System.Windows.Forms.Button();
			this.txtEcfFileName = new System.Windows.Forms.TextBox();
			this.lblCaption2 = new System.Windows.Forms.Label();
			this.lblCaption3 = new System.Windows.Forms.Label();
			this.cmdOutputName = new System.Windows.Forms.Button();
			this.txtOutputName = new System.Windows.Forms.TextBox();
			this.lblCaption1 = new System.Windows.Forms.Label();
			this.cmdLoadXmlFile = new System.Windows.Forms.Button();
			this.cmdSaveXmlFile = new System.Windows.Forms.Button();
			this.frmFrame.SuspendLayout();
			this.tabSourceName.SuspendLayout();
			this.tabOutputName.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdAccept
			// 
			this.cmdAccept.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdAccept.Enabled = false;
			this.cmdAccept.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdAccept.Location = new System.Drawing.Point(104, 472);
			this.cmdAccept.Name = "cmdAccept";
			this.cmdAccept.Size = new System.Drawing.Size(104, 32);
			this.cmdAccept.TabIndex = 3;
			this.cmdAccept.Text = "&Aceptar";
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdCancel.Location = new System.Drawing.Point(216, 472);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(104, 32);
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.Text = "&Cancelar";
			// 
			// pctPictureBox
			// 
			this.pctPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pctPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.Image")));
			this.pctPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pctPictureBox.Location = new System.Drawing.Point(0, 0);
			this.pctPictureBox.Name = "pctPictureBox";
			this.pctPictureBox.Size = new System.Drawing.Size(338, 31);
			this.pctPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pctPictureBox.TabIndex = 3;
			this.pctPictureBox.TabStop = false;
			// 
			// frmFrame
			// 
			this.frmFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.frmFrame.Controls.Add(this.tabSourceName);
			this.frmFrame.Controls.Add(this.tabOutputName);
			this.frmFrame.Location = new System.Drawing.Point(8, 36);
			this.frmFrame.Name = "frmFrame";
			this.frmFrame.SelectedIndex = 0;
			this.frmFrame.Size = new System.Drawing.Size(312, 430);
			this.frmFrame.TabIndex = 0;
			// 
			// tabSourceName
			// 
			this.tabSourceName.Controls.Add(this.chkDoRecursive);
			this.tabSourceName.Controls.Add(this.cmdRemoveSource);
			this.tabSourceName.Controls.Add(this.cmdSelectSourceWEB);
			this.tabSourceName.Controls.Add(this.cmdSelectSourceDB);
			this.tabSourceName.Controls.Add(this.cmdSelectSourceDir);
			this.tabSourceName.Controls.Add(this.cmdSelectSourceFile);
			this.tabSourceName.Controls.Add(this.lstSourceNames);
			this.tabSourceName.Controls.Add(this.lblCaption0);
			this.tabSourceName.Location = new System.Drawing.Point(4, 22);
			this.tabSourceName.Name = "tabSourceName";
			this.tabSourceName.Size = new System.Drawing.Size(304, 404);
			this.tabSourceName.TabIndex = 0;
			this.tabSourceName.Text = "Entrada";
			// 
			// chkDoRecursive
			// 
			this.chkDoRecursive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkDoRecursive.Location = new System.Drawing.Point(8, 382);
			this.chkDoRecursive.Name = "chkDoRecursive";
			this.chkDoRecursive.Size = new System.Drawing.Size(288, 16);
			this.chkDoRecursive.TabIndex = 6;
			this.chkDoRecursive.Text = "Tratar los patrones de directorio recursivamente.";
			// 
			// cmdRemoveSource
			// 
			this.cmdRemoveSource.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.cmdRemoveSource.Enabled = false;
			this.cmdRemoveSource.Image = ((System.Drawing.Image)(resources.GetObject("cmdRemoveSource.Image")));
			this.cmdRemoveSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdRemoveSource.Location = new System.Drawing.Point(272, 8);
			this.cmdRemoveSource.Name = "cmdRemoveSource";
			this.cmdRemoveSource.Size = new System.Drawing.Size(24, 24);
			this.cmdRemoveSource.TabIndex = 4;
			this.oToolTip.SetToolTip(this.cmdRemoveSource, "Eliminar elemento del conjunto");
			this.cmdRemoveSource.Click += new System.EventHandler(this.cmdRemoveSource_Click);
			// 
			// cmdSelectSourceWEB
			// 
			this.cmdSelectSourceWEB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectSourceWEB.BackColor = System.Drawing.SystemColors.Control;
			this.cmdSelectSourceWEB.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceWEB.Image")));
			this.cmdSelectSourceWEB.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectSourceWEB.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectSourceWEB.Location = new System.Drawing.Point(240, 8);
			this.cmdSelectSourceWEB.Name = "cmdSelectSourceWEB";
			this.cmdSelectSourceWEB.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectSourceWEB.TabIndex = 3;
			this.oToolTip.SetToolTip(this.cmdSelectSourceWEB, "Añadir Feature desde acceso WEB a procesar...");
			this.cmdSelectSourceWEB.Click += new System.EventHandler(this.cmdSelectSourceWEB_Click);
			// 
			// cmdSelectSourceDB
			// 
			this.cmdSelectSourceDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectSourceDB.BackColor = System.Drawing.SystemColors.Control;
			this.cmdSelectSourceDB.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceDB.Image")));
			this.cmdSelectSourceDB.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectSourceDB.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectSourceDB.Location = new System.Drawing.Point(216, 8);
			this.cmdSelectSourceDB.Name = "cmdSelectSourceDB";
			this.cmdSelectSourceDB.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectSourceDB.TabIndex = 2;
			this.oToolTip.SetToolTip(this.cmdSelectSourceDB, "Añadir Feature de DB a procesar...");
			this.cmdSelectSourceDB.Click += new System.EventHandler(this.cmdSelectSourceDB_Click);
			// 
			// cmdSelectSourceDir
			// 
			this.cmdSelectSourceDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectSourceDir.BackColor = System.Drawing.SystemColors.Control;
			this.cmdSelectSourceDir.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceDir.Image")));
			this.cmdSelectSourceDir.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectSourceDir.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectSourceDir.Location = new System.Drawing.Point(192, 8);
			this.cmdSelectSourceDir.Name = "cmdSelectSourceDir";
			this.cmdSelectSourceDir.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectSourceDir.TabIndex = 1;
			this.oToolTip.SetToolTip(this.cmdSelectSourceDir, "Añadir directorio a procesar...");
			this.cmdSelectSourceDir.Click += new System.EventHandler(this.cmdSelectSourceDir_Click);
			// 
			// cmdSelectSourceFile
			// 
			this.cmdSelectSourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectSourceFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectSourceFile.Image")));
			this.cmdSelectSourceFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectSourceFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectSourceFile.Location = new System.Drawing.Point(168, 8);
			this.cmdSelectSourceFile.Name = "cmdSelectSourceFile";
			this.cmdSelectSourceFile.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectSourceFile.TabIndex = 0;
			this.oToolTip.SetToolTip(this.cmdSelectSourceFile, "Añadir fichero a  procesar...");
			this.cmdSelectSourceFile.Click += new System.EventHandler(this.cmdSelectSourceFile_Click);
			// 
			// lstSourceNames
			// 
			this.lstSourceNames.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstSourceNames.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lstSourceNames.Location = new System.Drawing.Point(2, 40);
			this.lstSourceNames.Name = "lstSourceNames";
			this.lstSourceNames.Size = new System.Drawing.Size(300, 329);
			this.lstSourceNames.TabIndex = 5;
			this.lstSourceNames.DoubleClick += new System.EventHandler(this.lstSourceNames_DoubleClick);
			// 
			// lblCaption0
			// 
			this.lblCaption0.Location = new System.Drawing.Point(0, 8);
			this.lblCaption0.Name = "lblCaption0";
			this.lblCaption0.Size = new System.Drawing.Size(160, 16);
			this.lblCaption0.TabIndex = 0;
			this.lblCaption0.Text = "Ficheros CAD/GIS de entrada:";
			// 
			// tabOutputName
			// 
			this.tabOutputName.Controls.Add(this.chkIgnoreNullPoints);
			this.tabOutputName.Controls.Add(this.chkIgnoreCmpxFields);
			this.tabOutputName.Controls.Add(this.cmdSelectFormatter);
			this.tabOutputName.Controls.Add(this.txtFormatter);
			this.tabOutputName.Controls.Add(this.lblCaption6);
			this.tabOutputName.Controls.Add(this.cmdSelectOffset);
			this.tabOutputName.Controls.Add(this.lblOffset);
			this.tabOutputName.Controls.Add(this.chkForce3D);
			this.tabOutputName.Controls.Add(this.lblCaption4);
			this.tabOutputName.Controls.Add(this.lstOutputTypes);
			this.tabOutputName.Controls.Add(this.cmdSelectEcfFileName);
			this.tabOutputName.Controls.Add(this.txtEcfFileName);
			this.tabOutputName.Controls.Add(this.lblCaption2);
			this.tabOutputName.Controls.Add(this.lblCaption3);
			this.tabOutputName.Controls.Add(this.cmdOutputName);
			this.tabOutputName.Controls.Add(this.txtOutputName);
			this.tabOutputName.Controls.Add(this.lblCaption1);
			this.tabOutputName.Location = new System.Drawing.Point(4, 22);
			this.tabOutputName.Name = "tabOutputName";
			this.tabOutputName.Size = new System.Drawing.Size(304, 404);
			this.tabOutputName.TabIndex = 1;
			this.tabOutputName.Text = "Salida";
			// 
			// chkIgnoreNullPoints
			// 
			this.chkIgnoreNullPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkIgnoreNullPoints.Checked = true;
			this.chkIgnoreNullPoints.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkIgnoreNullPoints.Location = new System.Drawing.Point(4, 182);
			this.chkIgnoreNullPoints.Name = "chkIgnoreNullPoints";
			this.chkIgnoreNullPoints.Size = new System.Drawing.Size(292, 16);
			this.chkIgnoreNullPoints.TabIndex = 4;
			this.chkIgnoreNullPoints.Text = "Ignorar en la salida las geometrías nulas.";
			this.oToolTip.SetToolTip(this.chkIgnoreNullPoints, "Si se selecciona, la salida generada sólo tendrá geometrías sin coordenadas nulas" +
				".");
			// 
			// chkIgnoreCmpxFields
			// 
			this.chkIgnoreCmpxFields.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkIgnoreCmpxFields.Checked = true;
			this.chkIgnoreCmpxFields.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkIgnoreCmpxFields.Enabled = false;
			this.chkIgnoreCmpxFields.Location = new System.Drawing.Point(4, 158);
			this.chkIgnoreCmpxFields.Name = "chkIgnoreCmpxFields";
			this.chkIgnoreCmpxFields.Size = new System.Drawing.Size(260, 16);
			this.chkIgnoreCmpxFields.TabIndex = 3;
			this.chkIgnoreCmpxFields.Text = "Ignorar en la salida los atributos complejos.";
			this.oToolTip.SetToolTip(this.chkIgnoreCmpxFields, "Si se selecciona, la salida  generada sólo tendrá campos simples (Sin campos array" +
				").");
			// 
			// cmdSelectFormatter
			// 
			this.cmdSelectFormatter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectFormatter.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectFormatter.Image")));
			this.cmdSelectFormatter.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectFormatter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectFormatter.Location = new System.Drawing.Point(272, 366);
			this.cmdSelectFormatter.Name = "cmdSelectFormatter";
			this.cmdSelectFormatter.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectFormatter.TabIndex = 11;
			this.oToolTip.SetToolTip(this.cmdSelectFormatter, "Seleccionar fichero componente DLL...");
			this.cmdSelectFormatter.Click += new System.EventHandler(this.cmdSelectFormatter_Click);
			// 
			// txtFormatter
			// 
			this.txtFormatter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFormatter.Location = new System.Drawing.Point(4, 366);
			this.txtFormatter.Name = "txtFormatter";
			this.txtFormatter.Size = new System.Drawing.Size(262, 20);
			this.txtFormatter.TabIndex = 10;
			this.txtFormatter.Text = "";
			this.oToolTip.SetToolTip(this.txtFormatter, "Fuente de datos del objeto");
			// 
			// lblCaption6
			// 
			this.lblCaption6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblCaption6.Location = new System.Drawing.Point(2, 350);
			this.lblCaption6.Name = "lblCaption6";
			this.lblCaption6.Size = new System.Drawing.Size(288, 16);
			this.lblCaption6.TabIndex = 25;
			this.lblCaption6.Text = "Aplicar GisFormatter en componente DLL:";
			// 
			// cmdSelectOffset
			// 
			this.cmdSelectOffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectOffset.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectOffset.Image")));
			this.cmdSelectOffset.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cmdSelectOffset.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectOffset.Location = new System.Drawing.Point(272, 318);
			this.cmdSelectOffset.Name = "cmdSelectOffset";
			this.cmdSelectOffset.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectOffset.TabIndex = 9;
			this.oToolTip.SetToolTip(this.cmdSelectOffset, "Definir desplazamiento...");
			this.cmdSelectOffset.Click += new System.EventHandler(this.cmdSelectOffset_Click);
			// 
			// lblOffset
			// 
			this.lblOffset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblOffset.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblOffset.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblOffset.Location = new System.Drawing.Point(4, 318);
			this.lblOffset.Name = "lblOffset";
			this.lblOffset.Size = new System.Drawing.Size(262, 20);
			this.lblOffset.TabIndex = 8;
			this.lblOffset.Text = "0,0,0";
			this.lblOffset.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblOffset.DoubleClick += new System.EventHandler(this.lblOffset_DoubleClick);
			// 
			// chkForce3D
			// 
			this.chkForce3D.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkForce3D.Location = new System.Drawing.Point(4, 136);
			this.chkForce3D.Name = "chkForce3D";
			this.chkForce3D.Size = new System.Drawing.Size(216, 16);
			this.chkForce3D.TabIndex = 2;
			this.chkForce3D.Text = "Forzar la salida a geometrías 3D.";
			this.oToolTip.SetToolTip(this.chkForce3D, "Si se selecciona, la salida  generada será 3D, en caso contrario será explícitame" +
				"nte 2D.");
			// 
			// lblCaption4
			// 
			this.lblCaption4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblCaption4.Location = new System.Drawing.Point(2, 302);
			this.lblCaption4.Name = "lblCaption4";
			this.lblCaption4.Size = new System.Drawing.Size(288, 16);
			this.lblCaption4.TabIndex = 21;
			this.lblCaption4.Text = "Aplicar desplazamiento XYZ de las geometrías a grabar:";
			// 
			// lstOutputTypes
			// 
			this.lstOutputTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstOutputTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstOutputTypes.Items.AddRange(new object[] {
															"Un Fichero de entrada genera un Fichero de salida",
															"Los Ficheros de entrada se unen en un Fichero de salida",
															"Los Ficheros de salida se resuelven de su Feature en el ECF"});
			this.lstOutputTypes.Location = new System.Drawing.Point(4, 270);
			this.lstOutputTypes.Name = "lstOutputTypes";
			this.lstOutputTypes.Size = new System.Drawing.Size(290, 21);
			this.lstOutputTypes.TabIndex = 7;
			this.oToolTip.SetToolTip(this.lstOutputTypes, "Tipos de conversión disponibles");
			this.lstOutputTypes.SelectedIndexChanged += new System.EventHandler(this.lstOutputTypes_SelectedIndexChanged);
			// 
			// cmdSelectEcfFileName
			// 
			this.cmdSelectEcfFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdSelectEcfFileName.Image = ((System.Drawing.Image)(resources.GetObject("cmdSelectEcfFileName.Image")));
			this.cmdSelectEcfFileName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdSelectEcfFileName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSelectEcfFileName.Location = new System.Drawing.Point(272, 222);
			this.cmdSelectEcfFileName.Name = "cmdSelectEcfFileName";
			this.cmdSelectEcfFileName.Size = new System.Drawing.Size(24, 24);
			this.cmdSelectEcfFileName.TabIndex = 6;
			this.oToolTip.SetToolTip(this.cmdSelectEcfFileName, "Seleccionar fichero catálogo ECF...");
			this.cmdSelectEcfFileName.Click += new System.EventHandler(this.cmdSelectEcfFileName_Click);
			// 
			// txtEcfFileName
			// 
			this.txtEcfFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtEcfFileName.Location = new System.Drawing.Point(4, 222);
			this.txtEcfFileName.Name = "txtEcfFileName";
			this.txtEcfFileName.Size = new System.Drawing.Size(264, 20);
			this.txtEcfFileName.TabIndex = 5;
			this.txtEcfFileName.Text = "";
			this.oToolTip.SetToolTip(this.txtEcfFileName, "Fuente de datos del objeto");
			// 
			// lblCaption2
			// 
			this.lblCaption2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblCaption2.Location = new System.Drawing.Point(2, 206);
			this.lblCaption2.Name = "lblCaption2";
			this.lblCaption2.Size = new System.Drawing.Size(280, 16);
			this.lblCaption2.TabIndex = 17;
			this.lblCaption2.Text = "Fichero catálogo ECF para filtrado de elementos:";
			// 
			// lblCaption3
			// 
			this.lblCaption3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblCaption3.Location = new System.Drawing.Point(2, 254);
			this.lblCaption3.Name = "lblCaption3";
			this.lblCaption3.Size = new System.Drawing.Size(272, 16);
			this.lblCaption3.TabIndex = 16;
			this.lblCaption3.Text = "Tipo de conversión:";
			// 
			// cmdOutputName
			// 
			this.cmdOutputName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdOutputName.Image = ((System.Drawing.Image)(resources.GetObject("cmdOutputName.Image")));
			this.cmdOutputName.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.cmdOutputName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdOutputName.Location = new System.Drawing.Point(272, 8);
			this.cmdOutputName.Name = "cmdOutputName";
			this.cmdOutputName.Size = new System.Drawing.Size(24, 24);
			this.cmdOutputName.TabIndex = 0;
			this.oToolTip.SetToolTip(this.cmdOutputName, "Definir la Fuente de Datos donde guardar la conversión...");
			this.cmdOutputName.Click += new System.EventHandler(this.cmdOutputName_Click);
			// 
			// txtOutputName
			// 
			this.txtOutputName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtOutputName.Location = new System.Drawing.Point(4, 40);
			this.txtOutputName.Multiline = true;
			this.txtOutputName.Name = "txtOutputName";
			this.txtOutputName.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtOutputName.Size = new System.Drawing.Size(290, 88);
			this.txtOutputName.TabIndex = 1;
			this.txtOutputName.Text = "";
			this.txtOutputName.TextChanged += new System.EventHandler(this.txtOutputName_TextChanged);
			// 
			// lblCaption1
			// 
			this.lblCaption1.Location = new System.Drawing.Point(2, 8);
			this.lblCaption1.Name = "lblCaption1";
			this.lblCaption1.Size = new System.Drawing.Size(272, 16);
			this.lblCaption1.TabIndex = 1;
			this.lblCaption1.Text = "Cadena de conexión de Fichero CAD/GIS de salida:";
			// 
			// cmdLoadXmlFile
			// 
			this.cmdLoadXmlFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdLoadXmlFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdLoadXmlFile.Image")));
			this.cmdLoadXmlFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdLoadXmlFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdLoadXmlFile.Location = new System.Drawing.Point(8, 478);
			this.cmdLoadXmlFile.Name = "cmdLoadXmlFile";
			this.cmdLoadXmlFile.Size = new System.Drawing.Size(24, 24);
			this.cmdLoadXmlFile.TabIndex = 0;
			this.oToolTip.SetToolTip(this.cmdLoadXmlFile, "Cargar configuración desde fichero XML...");
			this.cmdLoadXmlFile.Click += new System.EventHandler(this.cmdLoadXmlFile_Click);
			// 
			// cmdSaveXmlFile
			// 
			this.cmdSaveXmlFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdSaveXmlFile.Image = ((System.Drawing.Image)(resources.GetObject("cmdSaveXmlFile.Image")));
			this.cmdSaveXmlFile.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.cmdSaveXmlFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cmdSaveXmlFile.Location = new System.Drawing.Point(40, 478);
			this.cmdSaveXmlFile.Name = "cmdSaveXmlFile";
			this.cmdSaveXmlFile.Size = new System.Drawing.Size(24, 24);
			this.cmdSaveXmlFile.TabIndex = 1;
			this.oToolTip.SetToolTip(this.cmdSaveXmlFile, "Salvaguardar la configuración a fichero XML...");
			this.cmdSaveXmlFile.Click += new System.EventHandler(this.cmdSaveXmlFile_Click);
			// 
			// cArgsFormDlg
			// 
			this.AcceptButton = this.cmdAccept;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(330, 509);
			this.AllowDrop = true;
			this.Controls.Add(this.cmdSaveXmlFile);
			this.Controls.Add(this.cmdLoadXmlFile);
			this.Controls.Add(this.frmFrame);
			this.Controls.Add(this.pctPictureBox);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdAccept);
			this.MinimumSize = new System.Drawing.Size(338, 498);
			this.Name = "cArgsFormDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Lista de parámetros para la conversión";
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this.frmFrame.ResumeLayout(false);
			this.tabSourceName.ResumeLayout(false);
			this.tabOutputName.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Drag&Drop External events

		private void OnDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only file drops are offered the copy effect; any other data is refused before
			// OnDragDrop runs.
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
		} 

		private void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{ 
			if(e.Effect == DragDropEffects.Copy && e.Data.GetDataPresent(DataFormats.FileDrop)) 
			{
				try 
				{
					Object dataObject = e.Data.GetData(DataFormats.FileDrop);
					// FileDrop data is normally a string array; anything else is wrapped as a
					// single name.
					string[] filenames = dataObject is String[] ? (string[]) dataObject : new string[] { dataObject.ToString() };
				
					if(filenames !=null)
					{
						foreach (string filename in filenames)
						{
							// Only an existing file whose extension is .cvgis, compared
							// case-insensitively, is accepted, so dropped images or shapefiles are
							// ignored.
							if(File.Exists(filename) && Path.GetExtension(filename).ToLower() == ".cvgis")
							{
								LoadXmlFile(filename);
								// Only the first matching file is loaded, because each load resets
								// every control and a later file would overwrite the earlier one.
								break;
							}
						}
					}
				} 
				catch (Exception oErr) 
				{
					MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		#endregion

		#region Events

		private void txtOutputName_TextChanged(object sender, System.EventArgs e)
		{
			// TypeOfSource classifies the connection string each time it changes. The result
			// decides whether the IgnoreCmpxFields option is saved and whether it is passed in
			// GetCommandArgs, since both check Enabled.
			eSourceTypes eType = IGisRecordset.TypeOfSource(txtOutputName.Text);
			switch(eType)
			{
				case eSourceTypes.ShapeFile:
				case eSourceTypes.GisDocument:
				case eSourceTypes.DbmsFile:
				case eSourceTypes.GmdbFile:
					chkIgnoreCmpxFields.Enabled = true;
					break;
				
				default:
					chkIgnoreCmpxFields.Enabled = false;
					break;
			}
		}

		private void lstOutputTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Output type 0 turns the table name in the output into the placeholder so that each
			// input keeps its own feature name. The current name is stashed first so it can be
			// restored later. For example, with table Roads, choosing 0 stores "Roads" and shows
			// $PRESERVE_FEATURE$, and choosing 1 puts Roads back.
			if(lstOutputTypes.SelectedIndex == 0)
			{
				m_sPreservedFeature = IGisRecordset.ExtractTableName(txtOutputName.Text);
				txtOutputName.Text = IGisRecordset.ReplaceTableName(txtOutputName.Text, "$PRESERVE_FEATURE$");
			}
			else 
			{
				// When no name was ever stashed, the literal "MyFeature" is used so the output
				// still names a table.
				if(m_sPreservedFeature == null || m_sPreservedFeature.Length <= 0)
					 m_sPreservedFeature = "MyFeature";
			
				txtOutputName.Text = IGisRecordset.ReplaceTableName(txtOutputName.Text, m_sPreservedFeature);
			}
		}
		#endregion

		#region Public Methods

		private void cmdSelectSourceFile_Click(object sender, System.EventArgs e)
		{
			try
			{
			
				System.Windows.Forms.OpenFileDialog oDialog = new System.Windows.Forms.OpenFileDialog();
				oDialog.InitialDirectory = System.Environment.CurrentDirectory;
				oDialog.Title = ResourceHelper.GetString("Documents.FilterTitle");
				oDialog.Filter	= ResourceHelper.GetString("Documents.FilterExtensions");
				
				if(oDialog.ShowDialog() != DialogResult.OK)
				{
					lstSourceNames.Focus();
					return;
				}

				if(!File.Exists(oDialog.FileName))
				{
					MessageBox.Show(ResourceHelper.GetString("Application.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					// Selecting the new entry lets Remove act on it at once. One source is enough
					// to enable Accept.
					lstSourceNames.Items.Add(oDialog.FileName);
					lstSourceNames.SelectedIndex = lstSourceNames.Items.Count - 1;
					cmdAccept.Enabled = cmdRemoveSource.Enabled = true;
				}

			}
			catch (Exception oErr) 
			{
				MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			lstSourceNames.Focus();
			return;
		}

		private void cmdSelectSourceDir_Click(object sender, System.EventArgs e)
		{
			try
			{
                System.Windows.Forms.FolderBrowserDialog oDialog = new System.Windows.Forms.FolderBrowserDialog();
				oDialog.Description = ResourceHelper.GetString("Documents.FolderTitle");
				oDialog.ShowNewFolderButton = false;
				oDialog.SelectedPath = System.Environment.CurrentDirectory;
				
				if(oDialog.ShowDialog() != DialogResult.OK)
				{
					lstSourceNames.Focus();
					return;
				}

				// A directory is stored as a wildcard pattern, so C:\Data becomes C:\Data\*.*. The
				// recursive checkbox applies to patterns like this.
				lstSourceNames.Items.Add(oDialog.SelectedPath + "\\*.*");
				lstSourceNames.SelectedIndex = lstSourceNames.Items.Count - 1;
				cmdAccept.Enabled = cmdRemoveSource.Enabled = true;

			}
			catch (Exception oErr) 
			{
				MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			lstSourceNames.Focus();
			return;
		}
		
		private void cmdSelectSourceDB_Click(object sender, System.EventArgs e)
		{
			// No try/catch here, unlike the file and directory handlers.
			cDbmsConnectionDlg oDBDialog = new cDbmsConnectionDlg(false);

			if(oDBDialog.ShowDialog() == DialogResult.OK)
			{
				string sConnection = oDBDialog.GetFeatureConnectionName();

				// A null or empty connection from the dialog adds nothing and leaves the buttons
				// unchanged.
				if(sConnection != null && sConnection.Length > 0)
				{
					lstSourceNames.Items.Add(sConnection);
					lstSourceNames.SelectedIndex = lstSourceNames.Items.Count - 1;
		 			cmdAccept.Enabled = cmdRemoveSource.Enabled = true;
				}
			}
			
			return;
		}

		private void cmdSelectSourceWEB_Click(object sender, System.EventArgs e)
		{
			cWebFileConnectionDlg	oWebConnDlg = new cWebFileConnectionDlg(string.Empty);
			if(oWebConnDlg.ShowDialog(this) == DialogResult.OK)
			{
				string sConnection = oWebConnDlg.Connection;

				if(sConnection != null && sConnection.Length > 0)
				{
					lstSourceNames.Items.Add(sConnection);
					lstSourceNames.SelectedIndex = lstSourceNames.Items.Count - 1;
		 			cmdAccept.Enabled = cmdRemoveSource.Enabled = true;
				}
			}

			return;
		}

		private void cmdRemoveSource_Click(object sender, System.EventArgs e)
		{
			// Does nothing unless an entry is selected. After the removal, Accept and Remove stay
			// enabled only while at least one entry remains.
			if(lstSourceNames.SelectedIndex != -1)
			{
				lstSourceNames.Items.RemoveAt(lstSourceNames.SelectedIndex);
				cmdAccept.Enabled = cmdRemoveSource.Enabled = (lstSourceNames.Items.Count > 0);
			}
			return;
		}
		
		private void cmdOutputName_Click	(object sender, System.EventArgs e)
		{
			string sName;
			Hashtable Parameters;
			IGisRecordset oGisRst;

			// Passes the current text and UserParameters so the factory can start from them. On
			// false, for example when the user cancels, the output and parameters stay untouched.
			if(!cGisFile.GetConnectionFactory(txtOutputName.Text,null, UserParameters, true, out sName, out oGisRst, out Parameters))
				return;

			txtOutputName.Text = sName;
			txtOutputName.Focus();
			txtOutputName.SelectAll();
			cmdAccept.Enabled = true;

			// The real table name is recorded before the output type is reapplied, so under type 0
			// the new name is hidden behind the placeholder but can still be restored.
			m_sPreservedFeature = IGisRecordset.ExtractTableName (txtOutputName.Text);
			lstOutputTypes_SelectedIndexChanged(sender, e);
			// Replaces the earlier parameter set completely with the one tied to the new
			// connection.
			UserParameters = Parameters;
		
			return;
		}

		private void cmdSelectEcfFileName_Click(object sender, System.EventArgs e)
		{
			try
			{
			
				System.Windows.Forms.OpenFileDialog oDialog = new System.Windows.Forms.OpenFileDialog();
				oDialog.InitialDirectory = System.Environment.CurrentDirectory;
				oDialog.Title = ResourceHelper.GetString("EcfConfiguration.FilterTitle");
				oDialog.Filter	= ResourceHelper.GetString("EcfConfiguration.FilterExtensions");
				// The current ECF path is preselected, and it is kept only if the chosen file
				// exists.
				oDialog.FilterIndex = 0;
				oDialog.FileName = txtEcfFileName.Text;

				if(oDialog.ShowDialog() != DialogResult.OK)
				{
					txtEcfFileName.Focus();
					return;
				}

				if(!File.Exists(oDialog.FileName))
				{
					MessageBox.Show(ResourceHelper.GetString("Application.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					txtEcfFileName.Text = oDialog.FileName;
				}

			}
			catch (Exception oErr) 
			{
				MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			txtEcfFileName.Focus();
			return;
		}
		
		private void cmdSelectFormatter_Click(object sender, System.EventArgs e)
		{
			try
			{
			
				System.Windows.Forms.OpenFileDialog oDialog = new System.Windows.Forms.OpenFileDialog();
				oDialog.InitialDirectory = System.Environment.CurrentDirectory;
				oDialog.Title = ResourceHelper.GetString("Formatter.FilterTitle");
				oDialog.Filter	= ResourceHelper.GetString("Formatter.FilterExtensions");
				oDialog.FileName = txtFormatter.Text;

				if(oDialog.ShowDialog() != DialogResult.OK)
				{
					txtFormatter.Focus();
					return;
				}

				if(!File.Exists(oDialog.FileName))
				{
					MessageBox.Show(ResourceHelper.GetString("Application.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					txtFormatter.Text = oDialog.FileName;
				}

			}
			catch (Exception oErr) 
			{
				MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			txtFormatter.Focus();
			return;
		}

		private void cmdSelectOffset_Click(object sender, System.EventArgs e)
		{
			// The offset label text, "0,0,0" by default, is parsed into a point, edited by
			// reference in PointDlg, and written back only when the dialog returns OK.
			tPoint3D oPoint = new tPoint3D(lblOffset.Text);
			if(PointDlg.InputDistance(true, ref oPoint) == DialogResult.OK)
				lblOffset.Text = oPoint.ToParsedString();
		}

		private void lblOffset_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking the label works the same as the offset button.
			cmdSelectOffset_Click(sender, e);
		}

		private void lstSourceNames_DoubleClick(object sender, System.EventArgs e)
		{
			if(lstSourceNames.SelectedIndex != -1)
			{
				// Lets the user edit a source entry in place, for example to change a pattern. Its
				// current text is offered as the default.
				string sNew = InputTextDlg.InputText(ResourceHelper.GetString("Documents.FilterTitle"), ResourceHelper.GetString("Documents.PromptEditTitle"), lstSourceNames.Text);
				
				// The entry is replaced only by a non-empty text that differs from the old one
				// ignoring case, so a change of letter case alone is discarded.
				if(sNew != null && sNew.Length > 0 && string.Compare(sNew, lstSourceNames.Text, true) != 0)
					lstSourceNames.Items[lstSourceNames.SelectedIndex] = sNew;
			}
		}

		#endregion

		#region Properties

		public string SourceNamesSelected 
		{
			get
			{
				// Joins all entries with "+", with no trailing separator. For example, a.shp and
				// b.shp give "a.shp+b.shp", and an empty list gives an empty string, which
				// GetCommandArgs treats as nothing to process.
				string sNames = String.Empty;

				for (int i = 0, j = lstSourceNames.Items.Count; i < j; i++)
					sNames += (i < j - 1) ? lstSourceNames.Items[i].ToString() + "+" : lstSourceNames.Items[i].ToString();
				
				return sNames;
			}
		}
		#endregion

		#region Xml methods
		
		/// <summary>
		/// Returns false if the file is missing or its root element is not Document (compared
		/// ignoring case). Any reader exception is shown as an error and also gives false. True
		/// means the controls now reflect the file.
		/// </summary>
		public bool LoadXmlFile (string sXmlFileName)
		{
			XmlTextReader oXmlReader;
			
			if(!File.Exists (sXmlFileName))
				return false;

			try
			{
				// 1 - Abrimos documento con lector xml...
				oXmlReader = new XmlTextReader (sXmlFileName);
				// With no resolver, the reader does not fetch external resources such as a
				// referenced DTD.
				oXmlReader.XmlResolver = null;
				oXmlReader.WhitespaceHandling = WhitespaceHandling.None;
			
				// 2 - Validamos documento...
				oXmlReader.MoveToContent ();
				if (String.Compare(oXmlReader.LocalName, "Document", true) != 0)
				{
					oXmlReader.Close ();
					return false;
				}
				
				// 3 - Iniciamos datos...
				lstSourceNames.Items.Clear ();
				// Every control is reset before reading, so an element missing from the file
				// leaves the default rather than the previous value. The IgnoreNullPoints box is
				// not reset here.
				chkDoRecursive.Checked = false;
				chkForce3D.Checked = false;
				chkIgnoreCmpxFields.Checked = chkIgnoreCmpxFields.Enabled = true;
				lblOffset.Text = "0,0,0";
				txtEcfFileName.Text = txtFormatter.Text = txtOutputName.Text = String.Empty;
				lstOutputTypes.SelectedIndex = 0;
				cmdAccept.Enabled = cmdRemoveSource.Enabled = false;
				UserParameters = null;

				// Scans the whole document flat. End tags are skipped, and Source, Output and
				// UserParameters are matched by local name, ignoring case.
				while (oXmlReader.Read ())
				{
					if(oXmlReader.NodeType == XmlNodeType.EndElement)
						continue;

					if (String.Compare(oXmlReader.LocalName, "Source", true) == 0 )
					{
						// Convert.ToBoolean turns a missing attribute (null) into false. It reads
						// back the "True"/"False" text that SaveXmlFile writes.
						chkDoRecursive.Checked = Convert.ToBoolean(oXmlReader.GetAttribute ("Recursive"));
						
						// ReadString leaves the reader on each SourceName end tag. The next Read
						// then reaches either the next SourceName or the end of Source, which
						// stops the loop.
						// An empty Source element holds no names and has no end tag to stop at.
						if(!oXmlReader.IsEmptyElement)
						while(oXmlReader.Read())
						{
							if(oXmlReader.NodeType == XmlNodeType.EndElement)
								break;

							lstSourceNames.Items.Add(oXmlReader.ReadString ());
						}
					}
					else if (String.Compare(oXmlReader.LocalName, "Output", true) == 0 )
					{
						chkForce3D.Checked = Convert.ToBoolean(oXmlReader.GetAttribute ("Force3D"));
						txtEcfFileName.Text = oXmlReader.GetAttribute ("EcfSourceName");
						txtFormatter.Text = oXmlReader.GetAttribute ("GisFormatter");
						// Setting the index raises SelectedIndexChanged, but the output text is
						// still empty at this point. The call after the OutputName loop applies
						// the type to the real text.
						lstOutputTypes.SelectedIndex = ClassHelper.ToInt32(oXmlReader.GetAttribute ("OutputType"));
						lblOffset.Text = oXmlReader.GetAttribute ("Offset");
						// Only changes the box when the attribute exists. SaveXmlFile writes it
						// only when the box is checked, so a file without it leaves the box as it
						// was.
						string sValue = oXmlReader.GetAttribute ("IgnoreNullPoints");
						if(sValue != null && sValue.Length > 0)
							chkIgnoreNullPoints.Checked = Convert.ToBoolean(sValue);

						while (oXmlReader.Read ())
						{
							if(oXmlReader.NodeType == XmlNodeType.EndElement)
								break;

							// The last text node before the Output end tag wins. ReadString leaves
							// the reader on the OutputName end tag, and the next Read reaches the
							// end of Output.
							txtOutputName.Text = oXmlReader.ReadString ();
						}

						// The file holds the real table name, so it is stashed and the output type
						// is applied again. Under type 0 this shows the placeholder, as if the
						// user had chosen it. The handler ignores its null arguments.
						m_sPreservedFeature = IGisRecordset.ExtractTableName (txtOutputName.Text);
						lstOutputTypes_SelectedIndexChanged(null, null);
					}
					else if (String.Compare(oXmlReader.LocalName, "UserParameters", true) == 0 && oXmlReader.HasAttributes)
					{
						// Each attribute becomes one key/value string pair; the element's content
						// is not read.
						UserParameters = new Hashtable();
						while(oXmlReader.MoveToNextAttribute())
							UserParameters.Add(oXmlReader.Name,oXmlReader.Value);
					}
				}

				oXmlReader.Close ();
				oXmlReader = null;

				cmdRemoveSource.Enabled = (lstSourceNames.Items.Count > 0);
				// Accept needs both at least one source and a non-empty output.
				cmdAccept.Enabled = (lstSourceNames.Items.Count > 0 && txtOutputName.Text.Length > 0);
				m_sXmlDefaultFile = sXmlFileName;

				return true;
			}
			catch (Exception oErr) 
			{
				MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return false;
		}
		
		/// <summary>
		/// Writes the current settings as an indented UTF-8 XML document that LoadXmlFile can read
		/// back. Returns true on success; any exception is shown as an error and gives false.
		/// </summary>
		public bool SaveXmlFile (string sXmlFileName)
		{
			XmlTextWriter oXmlWriter;
			string sOutputName;

			try
			{
				// 1 - Creamos el documento...
				oXmlWriter = new XmlTextWriter (sXmlFileName, Encoding.UTF8);
				oXmlWriter.Formatting = System.Xml.Formatting.Indented;
				
				// 2 - Iniciamos el documento con el produnciador...
				oXmlWriter.WriteStartDocument ();
				oXmlWriter.WriteComment("Documento de configuración de conversor de datos GIS.");
				oXmlWriter.WriteComment("Ejemplo Cartografía, S.L. - contacto@ejemplo.example ");

				// 3 - Raiz del documento...
				oXmlWriter.WriteStartElement ("Document");
				oXmlWriter.WriteAttributeString ("Name","GisConverter");
				// The date uses the current culture's format and is not read back by LoadXmlFile.
				oXmlWriter.WriteAttributeString ("Date",DateTime.Now.ToString());

				// 4 - Ficheros de entrada...
				oXmlWriter.WriteStartElement ("Source");
				oXmlWriter.WriteAttributeString ("Recursive",chkDoRecursive.Checked.ToString());
				for( int i = 0, j = lstSourceNames.Items.Count; i < j; i++)
					oXmlWriter.WriteElementString ("SourceName",lstSourceNames.Items[i].ToString());
				oXmlWriter.WriteEndElement ();

				// 5 - Ficheros de salida...
				oXmlWriter.WriteStartElement ("Output");
				oXmlWriter.WriteAttributeString ("Force3D",chkForce3D.Checked.ToString());
				oXmlWriter.WriteAttributeString ("EcfSourceName",txtEcfFileName.Text);
				oXmlWriter.WriteAttributeString ("GisFormatter",txtFormatter.Text);
				oXmlWriter.WriteAttributeString ("OutputType",lstOutputTypes.SelectedIndex.ToString());
				oXmlWriter.WriteAttributeString ("Offset", lblOffset.Text);
				// Written only while the option is enabled for the current output type.
				if(chkIgnoreCmpxFields.Enabled)
					oXmlWriter.WriteAttributeString ("IgnoreCmpxFields",chkIgnoreCmpxFields.Checked.ToString());

				if(chkIgnoreNullPoints.Checked)
					oXmlWriter.WriteAttributeString ("IgnoreNullPoints", chkIgnoreNullPoints.Checked.ToString());

				sOutputName = txtOutputName.Text;
				// Under output type 0 the text box shows the placeholder, so the stashed real name
				// is written instead. For example, "...$PRESERVE_FEATURE$" is saved as "...Roads",
				// and LoadXmlFile puts the placeholder back when it reapplies type 0.
				if(sOutputName.Length > 0 && lstOutputTypes.SelectedIndex == 0 && m_sPreservedFeature != null && m_sPreservedFeature.Length > 0)
					sOutputName = IGisRecordset.ReplaceTableName(sOutputName, m_sPreservedFeature);

				oXmlWriter.WriteElementString ("OutputName",sOutputName);
				oXmlWriter.WriteEndElement ();

				if(UserParameters != null && UserParameters.Count > 0)
				{
					oXmlWriter.WriteStartElement ("UserParameters");
					System.Collections.IDictionaryEnumerator oEnumerator = UserParameters.GetEnumerator();
					while(oEnumerator.MoveNext())
						oXmlWriter.WriteAttributeString (oEnumerator.Key.ToString(),oEnumerator.Value.ToString());
					oXmlWriter.WriteEndElement ();
				}

            	oXmlWriter.WriteEndElement ();
				oXmlWriter.WriteEndDocument ();

				// 7 - Fin de escritura, se cierra el documento...
				oXmlWriter.Close ();
				oXmlWriter = null;

				m_sXmlDefaultFile = sXmlFileName;
				return true;
			}
			catch (Exception oErr) 
			{
				MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return false;
		}

		private void cmdLoadXmlFile_Click(object sender, System.EventArgs e)
		{
			try
			{
			
				System.Windows.Forms.OpenFileDialog oDialog = new System.Windows.Forms.OpenFileDialog();
				oDialog.InitialDirectory = System.Environment.CurrentDirectory;
				oDialog.Title = ResourceHelper.GetString("XmlFileTitle.FilterTitle");
				oDialog.Filter	= ResourceHelper.GetString("XmlFileTitle.FilterExtensions");
				oDialog.FilterIndex = 0;
				// The last file loaded or saved is preselected.
				oDialog.FileName = m_sXmlDefaultFile;
				
				if(oDialog.ShowDialog() != DialogResult.OK)
				{
					lstSourceNames.Focus();
					return;
				}

				if(!File.Exists(oDialog.FileName))
				{
					MessageBox.Show(ResourceHelper.GetString("Application.InvalidObject"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					LoadXmlFile(oDialog.FileName);
				}
			}
			catch (Exception oErr) 
			{
				MessageBox.Show(oErr.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			lstSourceNames.Focus();
			return;
		}

		private void cmdSaveXmlFile_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog oDialog = new System.Windows.Forms.SaveFileDialog();
			oDialog.InitialDirectory = System.Environment.CurrentDirectory;
			oDialog.Title = ResourceHelper.GetString("XmlFileTitle.FilterTitleOUT");
			oDialog.Filter	= ResourceHelper.GetString("XmlFileTitle.FilterExtensions");
			oDialog.FilterIndex = 0;
			oDialog.OverwritePrompt = true;

			if(oDialog.ShowDialog() != DialogResult.OK || oDialog.FileName.Length < 0)
				return;

			// The extension is forced, so cfg.xml is saved as cfg.cvgis, the only extension the
			// drag-and-drop path accepts.
			SaveXmlFile(Path.ChangeExtension(oDialog.FileName, ".cvgis"));
		}

		#endregion

		#region Command Args

		/// <summary>
		/// Returns an empty array when there are no sources or no output. Otherwise the order is:
		/// joined sources, output, OutputType, Offset, DoRecursive, then Force3D=1 or Force2D=1,
		/// then the optional flags. The ECF and formatter paths are added only if those files
		/// exist.
		/// </summary>
		public string[] GetCommandArgs()
		{
			string sSource = this.SourceNamesSelected;
			string sOutput = txtOutputName.Text;
			
			if(sSource.Length <= 0 || sOutput.Length <= 0)
				return new string [0];

			// The output type may be changed below for a single-source conversion.
			int nType = lstOutputTypes.SelectedIndex;

			// Caso especial, un único fichero de entrada que no preserva el feature de salida...
			if(lstSourceNames.Items.Count == 1 && IGisRecordset.ExtractTableName(sOutput).ToUpper() == "$PRESERVE_FEATURE$")
			{
				// Reached only with exactly one source while the output table is the placeholder.
				// Substituting the source's own feature name shows what the output would resolve
				// to.
				string sSourceName = lstSourceNames.Items[0].ToString();
				string sSourceFeature = IGisRecordset.ExtractTableName (sSourceName);
				string sNewOutputName = IGisRecordset.ReplaceTableName(sOutput, sSourceFeature);
				string sOutputFeature = IGisRecordset.ExtractTableName(sOutput);
				
				// If that name equals the source itself (ignoring case), the output would point at
				// the input. In that case the stashed real feature name is used and the type is
				// switched to 1.
				if(String.Compare(sSourceName, sNewOutputName, true) == 0)
				{
					sOutput = IGisRecordset.ReplaceTableName(sOutput, m_sPreservedFeature);
					nType = 1;
				}
			}

			ArrayList     oArgs = new ArrayList();
			oArgs.Add (sSource);
			oArgs.Add (sOutput);
			oArgs.Add ("OutputType=" + nType.ToString());
			oArgs.Add ("Offset=" + lblOffset.Text);
			if(chkDoRecursive.Checked)
				oArgs.Add ("DoRecursive=1");
			else
				oArgs.Add ("DoRecursive=0");
			if(chkForce3D.Checked)
				oArgs.Add ("Force3D=1");
			else
				oArgs.Add ("Force2D=1");
			
			if(chkIgnoreCmpxFields.Enabled && chkIgnoreCmpxFields.Checked)
				oArgs.Add ("IgnoreCmpxFields=1");

			if(chkIgnoreNullPoints.Checked)
				oArgs.Add ("IgnoreNullPoints=1");

			if(txtEcfFileName.Text.Length > 0 && File.Exists(txtEcfFileName.Text))
				oArgs.Add ("EcfSourceName=" + txtEcfFileName.Text);

			if(txtFormatter.Text.Length > 0 && File.Exists(txtFormatter.Text))
				oArgs.Add ("GisFormatter=" + txtFormatter.Text);
			
			return (string[]) oArgs.ToArray(typeof(string));   
		}

		public bool CanProcess()
		{
			string [] sArgs = this.GetCommandArgs ();
			
			// GetCommandArgs returns either an empty array or one whose first two entries are the
			// non-empty source and output, so this is true exactly when both are filled in.
			return (sArgs != null && sArgs.GetLength(0) >= 2 && sArgs[0].Length > 0 && sArgs[1].Length > 0);
		}

		#endregion
	}
}
