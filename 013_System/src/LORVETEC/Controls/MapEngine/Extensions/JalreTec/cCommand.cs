/*
 * Defines the toolbar commands of a sketch controller. A cCommand keeps its text, image and
 * checked, enabled and visible states. It creates its ToolStripItem on first request and copies
 * its state into that item on every change. Clicking the button calls the owning controller's
 * ExecuteCommand. cCommandCombo holds child commands shown as a drop-down list, and picking one
 * executes that child. Labels and separators have a null controller and create items that cannot
 * be clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec
{
	/// <summary>
	/// Orden de un controlador. El editor de croquis la muestra en la barra del controlador; al
	/// pulsarla se llama a ExecuteCommand del controlador que la creó.
	/// </summary>
	public class cCommand
	{
		/// <summary>
		/// Shared counter behind the Id of every command created in the process.
		/// </summary>
		static int s_nNextId = 0;

		protected cControllerBase m_oController;
		protected ToolStripItem m_oItem = null;
		/// <summary>
		/// Pre-incremented, so the first command gets Id 1, the next 2, and so on.
		/// </summary>
		int m_nId = ++s_nNextId;
		string m_sText = "";
		Image m_oImage = null;
		object m_oTag = null;
		bool m_bChecked = false;
		bool m_bEnabled = true;
		bool m_bVisible = true;
		/// <summary>
		/// Set only by cCommandCombo.AddCommand.
		/// </summary>
		internal cCommandCombo m_oParent = null;

		public event EventHandler CheckedChanged;

		public cCommand(cControllerBase oController)
		{
			m_oController = oController;
		}

		public int Id { get { return m_nId; } }
		public cCommandCombo Parent { get { return m_oParent; } }
		public object Tag { get { return m_oTag; } set { m_oTag = value; } }
		/// <summary>
		/// Setters call UpdateItem so an existing item follows the change. Before GetItem there is
		/// no item and the call returns at once.
		/// </summary>
		public string Text { get { return m_sText; } set { m_sText = value; UpdateItem(); } }
		public Image Image { get { return m_oImage; } set { m_oImage = value; UpdateItem(); } }
		public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; UpdateItem(); } }
		public bool Visible { get { return m_bVisible; } set { m_bVisible = value; UpdateItem(); } }

		public bool Checked
		{
			get { return m_bChecked; }
			set
			{
				// Assigning the same value neither updates the item nor raises CheckedChanged.
				if (m_bChecked == value)
					return;
				m_bChecked = value;
				UpdateItem();
				if (CheckedChanged != null)
					CheckedChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>El elemento de barra de la orden; se crea la primera vez.</summary>
		public ToolStripItem GetItem()
		{
			if (m_oItem == null)
			{
				// UpdateItem after creation applies any state set before the item existed.
				m_oItem = CreateItem();
				UpdateItem();
			}
			return m_oItem;
		}

		protected virtual ToolStripItem CreateItem()
		{
			ToolStripButton oButton = new ToolStripButton();
			// The handler passes this command and null data to the controller that created it.
			oButton.Click += delegate { m_oController.ExecuteCommand(this, null); };
			return oButton;
		}

		protected virtual void UpdateItem()
		{
			if (m_oItem == null)
				return;
			m_oItem.Text = m_sText;
			m_oItem.ToolTipText = m_sText;
			m_oItem.Image = m_oImage;
			m_oItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			m_oItem.Enabled = m_bEnabled;
			m_oItem.Visible = m_bVisible;
			ToolStripButton oButton = m_oItem as ToolStripButton;
			// Only buttons can show the checked state; labels and separators ignore it.
			if (oButton != null)
				oButton.Checked = m_bChecked;
		}
	}

	/// <summary>
	/// Lista desplegable de órdenes: elegir una llama a ExecuteCommand con la orden elegida, cuyo
	/// Parent es la lista.
	/// </summary>
	public class cCommandCombo : cCommand
	{
		List<cCommand> m_lCommands = new List<cCommand>();
		/// <summary>
		/// -1 means no command is selected.
		/// </summary>
		int m_nSelectedIndex = -1;
		/// <summary>
		/// True while code itself changes the combo, so its SelectedIndexChanged does not execute a
		/// command.
		/// </summary>
		bool m_bUpdating = false;

		public cCommandCombo(cControllerBase oController) : base(oController)
		{
		}

		public List<cCommand> Commands { get { return m_lCommands; } }
		public int SelectedIndex { get { return m_nSelectedIndex; } }

		public cCommand AddCommand(string sText)
		{
			// Children share the combo's controller. They are shown only as text in the combo and
			// never get their own item.
			cCommand oCommand = new cCommand(m_oController);
			oCommand.Text = sText;
			oCommand.m_oParent = this;
			m_lCommands.Add(oCommand);
			return oCommand;
		}

		public void Clear()
		{
			m_lCommands.Clear();
			m_nSelectedIndex = -1;
			NotifyCommandChanged();
		}

		public void SortByName()
		{
			// Reorders only the list; the displayed items change at the next NotifyCommandChanged.
			m_lCommands.Sort(delegate(cCommand a, cCommand b) { return string.Compare(a.Text, b.Text); });
		}

		public bool ContainsCommandByText(string sText)
		{
			return m_lCommands.Exists(delegate(cCommand c) { return c.Text == sText; });
		}

		/// <summary>Marca la orden de ese texto sin ejecutarla.</summary>
		public void SelectCommandByText(string sText)
		{
			// A missing text gives -1, which clears the selection. UpdateItem sets the combo under
			// m_bUpdating, so no command runs.
			m_nSelectedIndex = m_lCommands.FindIndex(delegate(cCommand c) { return c.Text == sText; });
			UpdateItem();
		}

		/// <summary>Vuelve a llenar la lista mostrada tras cambiar las órdenes.</summary>
		public void NotifyCommandChanged()
		{
			ToolStripComboBox oCombo = m_oItem as ToolStripComboBox;
			// Before the combo exists there is nothing to refill.
			if (oCombo == null)
				return;
			m_bUpdating = true;
			oCombo.Items.Clear();
			foreach (cCommand oCommand in m_lCommands)
				oCombo.Items.Add(oCommand.Text);
			m_bUpdating = false;
			// Restores the selection, which Items.Clear dropped.
			UpdateItem();
		}

		protected override ToolStripItem CreateItem()
		{
			ToolStripComboBox oCombo = new ToolStripComboBox();
			oCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			oCombo.SelectedIndexChanged += delegate
			{
				if (m_bUpdating || oCombo.SelectedIndex < 0)
					return;
				// Combo entries are added in list order, so the combo index is also the index in
				// m_lCommands.
				m_nSelectedIndex = oCombo.SelectedIndex;
				m_oController.ExecuteCommand(m_lCommands[m_nSelectedIndex], null);
			};
			// Assigned before NotifyCommandChanged, which reads m_oItem to fill the new combo.
			m_oItem = oCombo;
			NotifyCommandChanged();
			return oCombo;
		}

		/// <summary>
		/// Does not call the base method: text, image and checked state are not shown on the combo.
		/// </summary>
		protected override void UpdateItem()
		{
			ToolStripComboBox oCombo = m_oItem as ToolStripComboBox;
			if (oCombo == null)
				return;
			oCombo.Enabled = Enabled;
			oCombo.Visible = Visible;
			m_bUpdating = true;
			// For example, an index of 3 with only 2 entries shown becomes -1.
			oCombo.SelectedIndex = m_nSelectedIndex < oCombo.Items.Count ? m_nSelectedIndex : -1;
			m_bUpdating = false;
		}
	}

	/// <summary>Texto fijo en la barra.</summary>
	public class cCommandLabel : cCommand
	{
		/// <summary>
		/// The null controller is never used, because a label creates no clickable item.
		/// </summary>
		public cCommandLabel(string sText) : base(null)
		{
			Text = sText;
		}

		protected override ToolStripItem CreateItem()
		{
			return new ToolStripLabel();
		}
	}

	/// <summary>Separador en la barra.</summary>
	public class cCommandSeparator : cCommand
	{
		public cCommandSeparator() : base(null)
		{
		}

		protected override ToolStripItem CreateItem()
		{
			return new ToolStripSeparator();
		}
	}
}
