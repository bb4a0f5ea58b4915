/*
 * A modal Windows Forms dialog that shows a sorted tree of elements under a banner image and a
 * prompt, with OK and Cancel buttons that close it with the matching DialogResult. Callers fill
 * and read the tree through the TreeView property.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions
{
/// <summary>
/// Dialog box to pick a set of elements 
/// </summary>
internal class CheckItemsDlg : System.Windows.Forms.Form
{
	private System.Windows.Forms.Button cmdAccept;
	private System.Windows.Forms.Button cmdCancel;
	private System.Windows.Forms.PictureBox pctPictureBox;
	private System.Windows.Forms.Label lblMessage;
	private System.ComponentModel.Container components = null;
	[Browsable (false)]
	protected System.Windows.Forms.TreeView treElements;

	public CheckItemsDlg()
	{
		InitializeComponent();
	}
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null)) components.Dispose();
		base.Dispose (disposing);
	}
	///<summary>    Necesario para compatibilidad con el diseñador de Windows Forms.</summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resLocalization = new System.Resources.ResourceManager (typeof (CheckItemsDlg));
		cmdAccept = new System.Windows.Forms.Button();
		cmdCancel = new System.Windows.Forms.Button();
		pctPictureBox = new System.Windows.Forms.PictureBox();
		lblMessage = new System.Windows.Forms.Label();
		treElements = new System.Windows.Forms.TreeView();
		SuspendLayout();

		cmdAccept.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		cmdAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
		cmdAccept.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		cmdAccept.Location = new System.Drawing.Point (24, 392);
		cmdAccept.Name = "cmdAccept";
		cmdAccept.Size = new System.Drawing.Size (104, 32);
		cmdAccept.TabIndex = 1;
		cmdAccept.Text = "&Aceptar";

		cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		cmdCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		cmdCancel.Location = new System.Drawing.Point (184, 392);
		cmdCancel.Name = "cmdCancel";
		cmdCancel.Size = new System.Drawing.Size (104, 32);
		cmdCancel.TabIndex = 2;
		cmdCancel.Text = "&Cancelar";

		pctPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
		pctPictureBox.Image = (System.Drawing.Image) (resLocalization.GetObject ("pctPictureBox.Image"));
		pctPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		pctPictureBox.Location = new System.Drawing.Point (0, 0);
		pctPictureBox.Name = "pctPictureBox";
		pctPictureBox.Size = new System.Drawing.Size (320, 31);
		pctPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		pctPictureBox.TabIndex = 3;
		pctPictureBox.TabStop = false;

		lblMessage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		lblMessage.Location = new System.Drawing.Point (0, 35);
		lblMessage.Name = "lblMessage";
		lblMessage.Size = new System.Drawing.Size (320, 32);
		lblMessage.TabIndex = 4;
		lblMessage.Text = "Seleccione las entidades CAD/GIS modificadas que desea guardar:";

		treElements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
		treElements.ImageIndex = -1;
		treElements.Indent = 19;
		treElements.ItemHeight = 16;
		treElements.Location = new System.Drawing.Point (2, 64);
		treElements.Name = "treElements";
		treElements.PathSeparator = "/";
		treElements.SelectedImageIndex = -1;
		treElements.ShowRootLines = false;
		treElements.Size = new System.Drawing.Size (308, 312);
		treElements.Sorted = true;
		treElements.TabIndex = 0;
		treElements.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(treElements_AfterCheck);

		AcceptButton = cmdAccept;
		AutoScaleBaseSize = new System.Drawing.Size (5, 13);
		CancelButton = cmdCancel;
		ClientSize = new System.Drawing.Size (312, 429);
		Controls.Add (treElements);
		Controls.Add (pctPictureBox);
		Controls.Add (cmdCancel);
		Controls.Add (cmdAccept);
		Controls.Add (lblMessage);
		Name = "CheckItemsDlg";
		StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		Text = " Lista de elementos";
		ResumeLayout (false);
	}

	/// <summary>
	/// Setting each child's Checked raises AfterCheck again for that child, so the state cascades
	/// through the whole subtree, not just one level.
	/// </summary>
	private void treElements_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
	{
		foreach (TreeNode node in e.Node.Nodes)
		node.Checked = e.Node.Checked;
	}
	public Button ButtonCancel{get{return cmdCancel;}}
	public TreeView TreeView{get{return treElements;}}
}
}
