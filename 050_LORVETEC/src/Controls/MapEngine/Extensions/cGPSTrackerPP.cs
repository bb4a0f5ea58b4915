using System;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using System.IO.Ports;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Property Page of the cGPSTracker.
	/// </summary>
	public class cGPSTrackerPP : IPropertyPage
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox m_stGPSConfig;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox m_cbBaudRates;
		private System.Windows.Forms.ComboBox m_cbSerialPorts;
		/// <summary>
		/// Tracker edited by this page. May be null; Initialize and UpdateData then do nothing with
		/// it.
		/// </summary>
		private cGPSTracker m_refObject;

		/// <summary>
		/// Constructor of the cGPSTrackerPP class.
		/// </summary>
		/// <param name="refObject">object instance of the cGPSTracker.</param>
		public cGPSTrackerPP(cGPSTracker refObject)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			m_refObject = refObject;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates and lays out the controls of the property page.
		/// </summary>
		private void InitializeComponent()
		{ 
			ComponentResourceManager resources = new ComponentResourceManager(typeof(cGPSTrackerPP));
			m_stGPSConfig = new System.Windows.Forms.GroupBox();
			m_cbBaudRates = new System.Windows.Forms.ComboBox();
			m_cbSerialPorts = new System.Windows.Forms.ComboBox();
			label2 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			m_stGPSConfig.SuspendLayout();
			SuspendLayout();
			// 
			// m_stGPSConfig
			// 
			m_stGPSConfig.Controls.Add(m_cbBaudRates);
			m_stGPSConfig.Controls.Add(m_cbSerialPorts);
			m_stGPSConfig.Controls.Add(label2);
			m_stGPSConfig.Controls.Add(label1);
			m_stGPSConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(m_stGPSConfig, "m_stGPSConfig");
			m_stGPSConfig.Name = "m_stGPSConfig";
			m_stGPSConfig.TabStop = false;
			// 
			// m_cbBaudRates
			// 
			m_cbBaudRates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			m_cbBaudRates.FormattingEnabled = true;
			resources.ApplyResources(m_cbBaudRates, "m_cbBaudRates");
			m_cbBaudRates.Name = "m_cbBaudRates";
			// 
			// m_cbSerialPorts
			// 
			m_cbSerialPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			m_cbSerialPorts.FormattingEnabled = true;
			resources.ApplyResources(m_cbSerialPorts, "m_cbSerialPorts");
			m_cbSerialPorts.Name = "m_cbSerialPorts";
			// 
			// label2
			// 
			label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// label1
			// 
			label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// cGPSTrackerPP
			// 
			Controls.Add(m_stGPSConfig);
			Name = "cGPSTrackerPP";
			resources.ApplyResources(this, "$this");
			m_stGPSConfig.ResumeLayout(false);
			ResumeLayout(false);

		}

		/// <summary>
		/// Gets the title of the property page shown in dialog box.
		/// </summary>
		/// <returns>Returns the title.</returns>
		public override string GetTitle()
		{
			return ResourceHelper.GetString("GPSTrackerPP.Title");
		}

		/// <summary>
		/// Gets wheter the property page has been modified or not.
		/// </summary>
		/// <returns>Returns true or false.</returns>
		public override bool IsDirty()
		{
			// Always reports changes, so the host applies UpdateData even when nothing was edited.
			return true;
		}

		/// <summary>
		/// Initialize all items shown in property page.
		/// </summary>
		public override void Initialize()
		{
			// Ports present at the time the page opens; a receiver plugged in later only shows
			// after Initialize runs again.
			String[] sPortNames = SerialPort.GetPortNames();

			m_cbSerialPorts.Items.Clear();
			foreach(String oPort in sPortNames)
			{
				m_cbSerialPorts.Items.Add(oPort);
			}

			m_cbBaudRates.Items.Clear();
			m_cbBaudRates.Items.Add(2400);
			m_cbBaudRates.Items.Add(4800);
			m_cbBaudRates.Items.Add(9600);
			m_cbBaudRates.Items.Add(14400);
			m_cbBaudRates.Items.Add(28800);
			m_cbBaudRates.Items.Add(57600);
			m_cbBaudRates.Items.Add(115200);

			if (m_refObject != null)
			{

				// Setting Text selects the matching port only if it is still in the list;
				// otherwise SelectedIndex stays -1.
				m_cbSerialPorts.Text = m_refObject.SerialPort;
				// Items are boxed ints, so this matches only when BaudRate equals one of the
				// listed values, e.g. 4800; a value such as 19200 leaves no selection.
				m_cbBaudRates.SelectedItem = m_refObject.BaudRate;
				if(m_cbSerialPorts.SelectedIndex == -1 && m_cbSerialPorts.Items.Count > 0)
				{
					m_cbSerialPorts.SelectedIndex = 0;
				}
				if(m_cbBaudRates.SelectedIndex == -1 && m_refObject.BaudRate > 0)
				{
					// A stored rate that is not in the list is added so it is kept.
					m_cbBaudRates.Items.Add(m_refObject.BaudRate);
					m_cbBaudRates.SelectedItem = m_refObject.BaudRate;
				}
				if(m_cbBaudRates.SelectedIndex == -1)
				{
					// Fallback when there is no usable stored rate.
					m_cbBaudRates.SelectedItem = 9600;
				}				
			}

		}

		/// <summary>
		/// Applies the serial port and baud rate of the property page to the cGPSTracker.
		/// </summary>
		public override void UpdateData()
		{
			if (m_refObject != null)
			{
				bool bPrevState = m_refObject.Started;
				// Tracker is stopped before the port and rate change so they are not applied to an
				// open connection, then restored to its earlier state.
				m_refObject.Started = false;

				// With no ports found, Text is empty and an empty port name is written.
				m_refObject.SerialPort = m_cbSerialPorts.Text;
				// SelectedItem is always set by Initialize when a tracker exists; a null item
				// would convert to 0.
				m_refObject.BaudRate = System.Convert.ToInt32(m_cbBaudRates.SelectedItem);

				m_refObject.Started = bPrevState;
			}

		}

		/// <summary>
		/// Resets the dirty status of the property page.
		/// </summary>
		public override void CancelData()
		{
		}

		/// <summary>
		/// Checks if the cGPSTracker instance is equal to the object instance.
		/// </summary>
		/// <param name="oRefObject">object instance of the cGPSTracker.</param>
		/// <returns>Returns true if object instance is equal to m_refObject, otherwise false.</returns>
		public override bool HandleObject(object oRefObject)
		{
			// Reference comparison: the page handles only the exact tracker instance it was built
			// for.
			return m_refObject == oRefObject;
		}
	}

}
