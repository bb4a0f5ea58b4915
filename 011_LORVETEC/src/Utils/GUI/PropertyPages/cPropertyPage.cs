/*
 * Serves as the base control for a property page that edits one object. It holds that object along
 * with dirty and read-only flags, and raises events when they change or when the object is
 * committed or reverted. Subclasses override UpdateDialog_Internal to load their controls from
 * CurrentObject, and can extend UpdateObject and CancelUpdate. Setting CurrentObject resets Dirty
 * and refreshes the controls. UpdatingDialog stays true during a refresh, so subclasses can tell
 * their own control changes from user edits.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LORVETEC.Utils.GUI.PropertyPages
{
	[ComVisible(false),DefaultEvent("DirtyChanged")]
	public class cPropertyPage : System.Windows.Forms.UserControl, iPropertyPageOperations, iPropertyPageEvents
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The host container for this page, assigned by the caller.
		/// </summary>
		private iPropertyPageContainer m_oContainer;
		private object m_oCurrentObject;
		private bool m_bDirty = false;
		private bool m_bReadOnly = false;
		#region Construction
		public cPropertyPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
		#endregion
		#region Class "cCustomEventArg"
		/// <summary>
		/// Identifies the kind of cCustomEventArg; NotifyNameChanged uses Namechanged.
		/// </summary>
		public enum eCustomEventType{Unknown, Namechanged}

		public class cCustomEventArg
		{
			private object m_oData;
			private eCustomEventType m_eEventType;
			public cCustomEventArg(eCustomEventType eType, object oData)
			{
				m_eEventType = eType;
				m_oData = oData;
			}
			public eCustomEventType EventType
			{
				get{return m_eEventType;}
			}
			public object Data
			{
				get{return m_oData;}
			}
		}

		#endregion
		#region interface "iPropertyPageOperations"
		
		public virtual iPropertyPageContainer PropertyPagesContainer
		{
			get{return m_oContainer;}
			set{m_oContainer = value;}
		}

		public virtual object CurrentObject
		{
			get{return m_oCurrentObject;}
			// Dirty is cleared before the refresh, so DirtyChanged subscribers see a clean page
			// while the new object's values are loaded.
			set
			{
				m_oCurrentObject = value;
				Dirty = false;
				UpdateDialog();
			}
		}

		/// <summary>
		/// Increments and later decrements the UpdatingDialog counter around the refresh, so a
		/// nested call keeps it true until the outermost call finishes.
		/// </summary>
		public void UpdateDialog()
		{
			UpdatingDialog = true;
			UpdateDialog_Internal();
			UpdatingDialog = false;
		}

		/// <summary>
		/// The base version only marks the page clean and raises ObjectUpdated with the current
		/// object.
		/// </summary>
		public virtual void UpdateObject()
		{
			Dirty = false;
			OnObjectUpdated();
		}

		/// <summary>
		/// Marks the page clean, raises UpdateCancelled and then reloads the controls from the
		/// unchanged object, in that order.
		/// </summary>
		public virtual void CancelUpdate()
		{
			Dirty = false;
			OnUpdateCancelled();
			UpdateDialog();
		}

		public virtual bool Dirty
		{
			get{return m_bDirty;}
			set
			{
				// Raises DirtyChanged only on a real change, so repeated assignments of the same
				// value are silent.
				if (m_bDirty == value)
					return;
				m_bDirty = value;
				OnDirtyChanged(m_bDirty);
			}
		}

		public virtual bool ReadOnly
		{
			get{return m_bReadOnly;}
			set
			{
				if (m_bReadOnly == value)
					return;
				m_bReadOnly = value;
				OnReadOnlyChanged(m_bReadOnly);
			}
		}
		#endregion
		#region Interface "iPropertyPageEvents"
		public event PropertyPageEvent ObjectUpdated;
		public event PropertyPageEvent UpdateCancelled;
		public event BoolPropertyPageEvent DirtyChanged;
		public event BoolPropertyPageEvent ReadOnlyChanged;
		public event PropertyPageEvent PropertyPageEvent;
		#endregion
		#region Essencial events
		/// <summary>
		/// These attributes make the inherited Text property show in the designer and property grid
		/// and be serialized by the designer.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		[Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		#endregion
		#region Protected members

		protected virtual void OnObjectUpdated()
		{
			if (ObjectUpdated != null)
				ObjectUpdated(this, m_oCurrentObject);
		}

		protected virtual void OnUpdateCancelled()
		{
			if (UpdateCancelled != null)
				UpdateCancelled(this, m_oCurrentObject);
		}

		protected virtual void OnDirtyChanged(bool bDirty)
		{
			if (DirtyChanged != null)
				DirtyChanged(this, bDirty);
		}

		protected virtual void OnReadOnlyChanged(bool bReadOnly)
		{
			if (ReadOnlyChanged != null)
				ReadOnlyChanged(this, bReadOnly);
		}

		protected virtual void OnPropertyPageEvent(object oData)
		{
			if (PropertyPageEvent != null)
				PropertyPageEvent(this, oData);
		}

		protected virtual void UpdateDialog_Internal()
		{
		}
		#endregion
		#region Helpers

		private int m_nUpdatingDialog = 0;
		/// <summary>
		/// Acts as a nesting counter: two true sets followed by one false leave it at 1, so it
		/// still reads true. Extra false sets clamp the counter at 0.
		/// </summary>
		protected bool UpdatingDialog
		{
			get
			{
				return m_nUpdatingDialog > 0;
			}
			set
			{
				if (value)
					m_nUpdatingDialog++;
				else
					m_nUpdatingDialog--;
				if (m_nUpdatingDialog < 0)
					m_nUpdatingDialog = 0;
			}
		}
		/// <summary>
		/// Raises PropertyPageEvent with a Namechanged argument whose Data is the new name.
		/// </summary>
		protected void NotifyNameChanged(string sNewName)
		{
			OnPropertyPageEvent(new cCustomEventArg(eCustomEventType.Namechanged, sNewName));
		}

		#endregion
	}
}
