/*
 * Collects the settings for an indexing run and turns them into pseudo command-line arguments. The
 * constructor presets the source spec to the working directory plus a "*.*" wildcard. The user can
 * replace that spec by dropping files or folders on the field, or by picking a folder. Two
 * checkboxes enable the group boxes that hold their extra fields. GetCommandArgs then reads every
 * control and emits the source spec first, followed by "Key=value" flags.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Controls {
    /// <summary>
    /// Formulario de captura de parámetros.
    /// </summary>
    internal partial class cArgsFormDlg : Form {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="cArgsFormDlg"/>.
        /// </summary>
        public cArgsFormDlg() {
            InitializeComponent();
            // Prefilling means that accepting the dialog unchanged processes the current working
            // directory.
            txtSourceDir.Text = FileHelper.NormalizeDirectory(System.Environment.CurrentDirectory) + "*.*";
            // Without AllowDrop the DragEnter and DragDrop handlers wired in the designer never
            // fire.
            txtSourceDir.AllowDrop = true;
        }

        private void txtSourceDir_DragEnter(object sender, DragEventArgs e) {
            // Only file drops get the Copy effect, and DragDrop checks for that effect before it
            // uses the data.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void txtSourceDir_DragDrop(object sender, DragEventArgs e) {
            if (e.Effect == DragDropEffects.Copy && e.Data.GetDataPresent(DataFormats.FileDrop)) {
                String filespec = string.Empty;
                // Each dropped folder becomes a wildcard spec, while dropped files are kept as
                // they are. All entries are joined with ';'. For example, a folder C:\a and a file
                // C:\b.txt give "C:\a\*.*;C:\b.txt".
                foreach (string fileName in (string[])e.Data.GetData(DataFormats.FileDrop)) {
                    //Normalizar
                    string path = fileName;
                    if (System.IO.Directory.Exists(path)) {
                        path += @"\*.*";
                    }
                    filespec += (filespec.Length == 0 ? path : ";" + path);
                }
                // The new drop replaces whatever spec was already in the field rather than adding
                // to it.
                txtSourceDir.Text = filespec;
            }
        }

        private void chkCreateIxMDB_CheckedChanged(object sender, EventArgs e) {
            // Disabling the GroupBox also disables the path and field boxes inside it.
            frmFrameDB.Enabled = chkCreateIxMDB.Checked;
        }

        private void chkCreateIxREC_CheckedChanged(object sender, EventArgs e) {
            frmFrameID.Enabled = chkCreateIxREC.Checked;
        }

        private void cmdSelectOutputDB_Click(object sender, EventArgs e) {
            string path = txtOutputDB.Text;
            // With an empty field, the dialog opens in the working directory with a suggested file
            // name.
            if (path.Length <= 0) {
                path = System.Environment.CurrentDirectory + @"\MiFichero.ixmdb";
            }
            try {
                OpenFileDialog dlgOpenFile = new OpenFileDialog();
                dlgOpenFile.InitialDirectory = System.IO.Path.GetDirectoryName(path);
                dlgOpenFile.Filter = "Microsoft Access (*.mdb;*.ixmdb)|*.mdb;*.ixmdb";
                dlgOpenFile.FilterIndex = 0;
                dlgOpenFile.RestoreDirectory = true;
                dlgOpenFile.ShowReadOnly = false;
                dlgOpenFile.ReadOnlyChecked = true;
                // CheckFileExists is false, so the user can name a database file that does not
                // exist yet.
                dlgOpenFile.CheckFileExists = false;
                dlgOpenFile.FileName = path;
                if (dlgOpenFile.ShowDialog() != DialogResult.OK) {
                    // Cancelling returns before the Focus call at the end, so focus moves back
                    // only after a choice or an error.
                    return;
                }
                txtOutputDB.Text = dlgOpenFile.FileName;
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            txtOutputDB.Focus();
        }

        private void cmdSelectSourceDir_Click(object sender, EventArgs e) {
            try {
                FolderBrowserDialog browserFolder = new FolderBrowserDialog();
                browserFolder.Description = "Seleccione el directorio de procesamiento";
                browserFolder.ShowNewFolderButton = true;
                // An existing file path opens its own folder. Wildcard text such as "C:\x\*.*"
                // falls to the last branch, where GetDirectoryName strips the wildcard and leaves
                // "C:\x".
                if (System.IO.File.Exists(txtSourceDir.Text)) {
                    browserFolder.SelectedPath = System.IO.Path.GetDirectoryName(txtSourceDir.Text);
                } else if (txtSourceDir.Text.Length <= 0) {
                    browserFolder.SelectedPath = System.Environment.CurrentDirectory;
                } else {
                    browserFolder.SelectedPath = System.IO.Path.GetDirectoryName(txtSourceDir.Text);
                }
                if (browserFolder.ShowDialog() == DialogResult.OK) {
                    // The chosen folder replaces the whole spec, including any multi-entry spec
                    // built by a drop.
                    txtSourceDir.Text = browserFolder.SelectedPath + @"\*.*";
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            txtSourceDir.Focus();
        }

        /// <summary>
        /// Constructs the pseudo command-line argument to pass to the shell tool.
        /// </summary>
        /// <returns></returns>
        public String[] GetCommandArgs() {
            // The source spec is always the first element, and the flags follow in a fixed order.
            List<string> listArgs = new List<string>();
            //
            // Flags - Archivo padrón a procesar
            //
            listArgs.Add(txtSourceDir.Text);
            //
            // Flags - Altura del Árbol a procesar
            //
            if (txtTreeDepth.Text.Length > 0) {
                // TreeDepth is omitted entirely when the box is empty.
                listArgs.Add("TreeDepth=" + ClassHelper.ToInt32(txtTreeDepth.Text).ToString());
            }
            //
            // Flags - Indica si el procesamiento será en forma recursiva
            //
            if (chkDoRecursive.Checked) {
                // DoRecursive, DeleteINDEX, CreateIXDBF and CreateIXFTE are always sent, as either
                // 1 or 0.
                listArgs.Add("DoRecursive=1");
            }
            else {
                listArgs.Add("DoRecursive=0");
            }
            //
            // Flags - Eliminar los índices existentes
            //
            if (chkDeleteINDEX.Checked) {
                listArgs.Add("DeleteINDEX=1");
            }
            else {
                listArgs.Add("DeleteINDEX=0");
            }
            //
            // Flags - Crear un indice a nivel DBF (Visual FoxPro)
            //
            if (chkCreateIxVFP.Checked) {
                listArgs.Add("CreateIXDBF=1");
            }
            else {
                listArgs.Add("CreateIXDBF=0");
            }
            //
            // Flags - Crear un indice FTE
            //
            if (chkCreateIxFTE.Checked) {
                listArgs.Add("CreateIXFTE=1");
            }
            else {
                listArgs.Add("CreateIXFTE=0");
            }
            //
            // Flags - Crear una clave unica a nivel registro
            //
            if (chkCreateIxREC.Checked) {
                // When the record key is requested, its field name defaults to "irecord" if the ID
                // box is empty. No CreateIXREC flag is sent when the box is unchecked.
                listArgs.Add("CreateIXREC=" + (txtOutputID.Text.Length>0 ? txtOutputID.Text : "irecord"));
            }
            //
            // Flags - Crear un indice en Microsoft access
            //
            if (chkCreateIxMDB.Checked) {
                if (txtOutputDB.Text.Length > 0) {
                    // The arguments go straight to Main, no shell strips quotes: the path is sent as
                    // it is. Nothing is sent when the path is empty, and IxMdbField only with a path.
                    listArgs.Add(String.Format("IxMdbPath={0}", txtOutputDB.Text));
                    if (txtOutputFD.Text.Length > 0) {
                        listArgs.Add("IxMdbField=" + txtOutputFD.Text);
                    }
                }
            }
            // When both optional database flags apply, the array holds at most nine entries: the
            // source spec plus eight flags.
            return listArgs.ToArray();
        }

    }
}
