/*
 * Edits the JoinCriterion, JoinFlags and FeatureName parameters of a cGpcJoiner. Initialize copies
 * the parameter values into the controls and into m_userCriterion and m_dwFlags. The
 * CheckedChanged handlers keep those two fields in step as the user clicks. UpdateData writes the
 * fields and the feature-name text back through GetParameter. Both Initialize and every handler
 * end in RefreshDialog, which sets which controls are enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public partial class GpcJoinerPropertyPage : IPropertyPage
	{
		#region Public Method(s)

		public GpcJoinerPropertyPage( cGpcJoiner oRefObject)
		{
			m_oRefObject = oRefObject;
			InitializeComponent();
		}

		#endregion

		#region IPropertyPage Members

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.Description");
		}

		public override bool IsDirty()
		{
			// The host is always told the page has changes, so UpdateData runs whether or not the
			// user touched anything.
			return true;
		}

		public override void Initialize()
		{
			// Setting Checked fires m_rbAll_CheckedChanged, so m_userCriterion is All and
			// RefreshDialog has run even when m_oRefObject is null.
			m_rbAll.Checked = true; //< by default use All

			if ( m_oRefObject != null)
			{
				m_userCriterion = JoinCriterion;
				if ( m_userCriterion == cGpcJoiner.eJoinCriterion.All) 
				{
					m_rbAll.Checked = true;
				}
				else if ( m_userCriterion == cGpcJoiner.eJoinCriterion.ByFeatureName) 
				{
					m_rbByFeatureName.Checked = true;
				}
				else if ( m_userCriterion == cGpcJoiner.eJoinCriterion.ByPath) 
				{
					m_rbByPath.Checked = true;
				}

				// m_dwFlags must be loaded before the two checkboxes are set, because their
				// handlers only set or clear their own bit in m_dwFlags. Any other bits in the
				// loaded value pass through unchanged.
				m_dwFlags = JoinFlags;
				m_chUsePathAsFeatureName.Checked = ( ( m_dwFlags & cGpcJoiner.eJoinFlags.UsePathAsFeatureName) != 0);
				m_chClearResultPath.Checked = ( ( m_dwFlags & cGpcJoiner.eJoinFlags.ClearResultPath) != 0);

				// A null name and an empty name both leave the box unchecked and the text box
				// empty.
				m_chSetFeatureName.Checked = !String.IsNullOrEmpty( FeatureName);
				m_edFeatureName.Text = m_chSetFeatureName.Checked ? FeatureName : "";
			}

			RefreshDialog();
		}

		public override void UpdateData()
		{
			if ( m_oRefObject != null)
			{
				JoinCriterion = m_userCriterion;
				JoinFlags = m_dwFlags;
				// An unchecked box stores null rather than the typed text, so text left in a
				// disabled text box is dropped.
				FeatureName = m_chSetFeatureName.Checked ? m_edFeatureName.Text : null;
			}
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object refObject)
		{
			// Uses reference equality, so the page handles only the exact joiner instance it was
			// built with.
			return ( m_oRefObject == refObject);
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Each accessor looks the parameter up by name on every call and casts its Value. The
		/// callers guard against a null m_oRefObject first.
		/// </summary>
		private cGpcJoiner.eJoinCriterion JoinCriterion
		{
			get{ return (cGpcJoiner.eJoinCriterion) m_oRefObject.GetParameter( "JoinCriterion").Value;}
			set{ m_oRefObject.GetParameter( "JoinCriterion").Value = value;}
		}

		private cGpcJoiner.eJoinFlags JoinFlags
		{
			get{ return (cGpcJoiner.eJoinFlags) m_oRefObject.GetParameter( "JoinFlags").Value;}
			set{ m_oRefObject.GetParameter( "JoinFlags").Value = value;}
		}

		private String FeatureName
		{
			get{ return (String) m_oRefObject.GetParameter( "FeatureName").Value;}
			set{ m_oRefObject.GetParameter( "FeatureName").Value = value;}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Shared by all three radio buttons. It reads whichever button is now checked instead of
		/// using sender, so the two events raised by one click both leave the same criterion.
		/// </summary>
		private void m_rbAll_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( m_rbAll.Checked) 
			{
				m_userCriterion = cGpcJoiner.eJoinCriterion.All;
			}
			else if ( m_rbByFeatureName.Checked) 
			{
				m_userCriterion = cGpcJoiner.eJoinCriterion.ByFeatureName;
			}
			else if ( m_rbByPath.Checked) 
			{
				m_userCriterion = cGpcJoiner.eJoinCriterion.ByPath;
			}
			RefreshDialog();
		}

		private void m_chUsePathAsFeatureName_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( m_chUsePathAsFeatureName.Checked) 
			{
				m_dwFlags |= cGpcJoiner.eJoinFlags.UsePathAsFeatureName;
			}
			else 
			{
				// For example, if m_dwFlags holds both bits, unchecking clears only
				// UsePathAsFeatureName and leaves ClearResultPath set.
				m_dwFlags &= ~cGpcJoiner.eJoinFlags.UsePathAsFeatureName;
			}

			RefreshDialog();
		}

		private void m_chClearResultPath_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( m_chClearResultPath.Checked) 
			{
				m_dwFlags |= cGpcJoiner.eJoinFlags.ClearResultPath;
			}
			else 
			{
				m_dwFlags &= ~cGpcJoiner.eJoinFlags.ClearResultPath;
			}

			RefreshDialog();
		}

		private void m_chSetFeatureName_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshDialog();
		}

		private void m_rbAll_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The help label shows only the control's caption followed by " : ".
			String tip = m_rbAll.Text+" : ";
			m_stHelp.Text = tip;
		}

		private void m_rbByFeatureName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			String tip = m_rbByFeatureName.Text+" : ";
			m_stHelp.Text = tip;
		}

		private void m_rbByPath_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			String tip = m_rbByPath.Text+" : ";
			m_stHelp.Text = tip;
		}

		private void m_chUsePathAsFeatureName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			String tip = m_chUsePathAsFeatureName.Text+" : ";
			m_stHelp.Text = tip;
		}

		private void m_chClearResultPath_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			String tip = m_chClearResultPath.Text+" : ";
			m_stHelp.Text = tip;
		}

		private void m_chSetFeatureName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			String tip = m_chSetFeatureName.Text+" : ";
			m_stHelp.Text = tip;
		}

		private void RefreshDialog()
		{
			// Outside ByPath the checkbox is only disabled; its checked state and the flag bit it
			// set are kept and still saved by UpdateData.
			m_chUsePathAsFeatureName.Enabled = ( m_userCriterion == cGpcJoiner.eJoinCriterion.ByPath);
			m_edFeatureName.Enabled = m_chSetFeatureName.Checked;
		}

		#endregion

		#region Private Member(s)

		private cGpcJoiner							m_oRefObject = null;
		/// <summary>
		/// Working copies of the edited criterion and flags, written back to m_oRefObject only in
		/// UpdateData.
		/// </summary>
		private cGpcJoiner.eJoinCriterion			m_userCriterion;
		private cGpcJoiner.eJoinFlags				m_dwFlags;

		#endregion
	}
}
