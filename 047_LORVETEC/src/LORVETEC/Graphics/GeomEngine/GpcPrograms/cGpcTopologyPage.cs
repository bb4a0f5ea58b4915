using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using LORVETEC.Data;


namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
	/// Summary description for GpcTopologyPage.
	/// </summary>
	public class cGpcTopologyPage : IPropertyPage
	{
    	#region Private Attributes

		private System.ComponentModel.Container components;

		#endregion
		protected cGpcTopology		m_oRefObject = null;

		#region Init

		public cGpcTopologyPage(cGpcTopology oRefObject)
    	{
            // The resource manager is shared and set only once, so whichever prefix is registered
            // first wins for the whole assembly.
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
    		//
    		// Required for Windows Form Designer support
    		//
    		InitializeComponent();	
    		m_oRefObject	= oRefObject;
		}
 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support 
		/// do not modify the contents of this method with the
		/// code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.Size		= new System.Drawing.Size(300,300);
			this.Text		= "GpcTopologyPage";
		}
		#endregion

		#endregion

		#region IPropertyPage Interface Impl.

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptData");
		}

		public override bool IsDirty()
		{
			return false;
		}

		/// <summary>
		/// Nothing to load yet; the early return keeps a page built without a program object from
		/// touching it.
		/// </summary>
		public override void Initialize()
		{
			if (m_oRefObject == null)
				return;

		}

		public override void UpdateData()
		{
			if (m_oRefObject == null)
				return;

		}

        public override void CancelData()
        {
        }

		/// <summary>
		/// Reference comparison: the page claims only the exact program instance it was built for.
		/// </summary>
		public override bool HandleObject(object oRefObject)
		{
			// Returns false for a different instance of the same program type.
			return (m_oRefObject == oRefObject);
		}

		#endregion

    }
}
