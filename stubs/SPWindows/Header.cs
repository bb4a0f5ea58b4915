// Stands in for SP.Windows (an outside header-control library: Header, HeaderSection and the
// section tracking events), written from the callers in 011 cTreeListView: it paints the sections
// and lets the user drag a section's right edge, raising BeforeSectionTrack (which may refuse)
// and AfterSectionTrack.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SP.Windows
{
	public enum HeaderSectionSortMarks { Non, Up, Down }

	public class HeaderSection : Component
	{
		private int m_nWidth = 100;
		private string m_sText = "";
		internal Header Owner;

		public Bitmap Bitmap { get; set; }
		public HorizontalAlignment ContentAlign { get; set; }
		public LeftRightAlignment ImageAlign { get; set; }
		public RightToLeft RightToLeft { get; set; }
		public HeaderSectionSortMarks SortMark { get; set; }
		public object Tag { get; set; }

		public string Text
		{
			get { return m_sText; }
			set { m_sText = value ?? ""; if (Owner != null) Owner.Invalidate(); }
		}

		public int Width
		{
			get { return m_nWidth; }
			set { m_nWidth = Math.Max(0, value); if (Owner != null) Owner.Invalidate(); }
		}
	}

	public class HeaderSectionCollection : Collection<HeaderSection>
	{
		private Header m_oOwner;

		internal HeaderSectionCollection(Header oOwner)
		{
			m_oOwner = oOwner;
		}

		protected override void InsertItem(int index, HeaderSection item)
		{
			item.Owner = m_oOwner;
			base.InsertItem(index, item);
			m_oOwner.Invalidate();
		}
	}

	public class HeaderSectionWidthEventArgs : EventArgs
	{
		public HeaderSectionWidthEventArgs(HeaderSection oItem, int nWidth)
		{
			Item = oItem;
			Width = nWidth;
		}

		public HeaderSection Item { get; private set; }
		public int Width { get; private set; }
	}

	public class HeaderSectionWidthConformableEventArgs : HeaderSectionWidthEventArgs
	{
		public HeaderSectionWidthConformableEventArgs(HeaderSection oItem, int nWidth) : base(oItem, nWidth)
		{
			Accepted = true;
		}

		public bool Accepted { get; set; }
	}

	public delegate void HeaderSectionWidthEventHandler(object sender, HeaderSectionWidthEventArgs ea);
	public delegate void HeaderSectionWidthConformableEventHandler(object sender, HeaderSectionWidthConformableEventArgs ea);

	public class Header : Control
	{
		private const int EDGE = 3;
		private HeaderSectionCollection m_lSections;
		private HeaderSection m_oTracked;
		private int m_nTrackStartX, m_nTrackStartWidth;

		public Header()
		{
			m_lSections = new HeaderSectionCollection(this);
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public HeaderSectionCollection Sections
		{
			get { return m_lSections; }
		}

		public event HeaderSectionWidthConformableEventHandler BeforeSectionTrack;
		public event HeaderSectionWidthEventHandler AfterSectionTrack;

		/// <summary>
		/// Draws only each section's Text placed by ContentAlign; Bitmap, ImageAlign, RightToLeft
		/// and SortMark are kept but not drawn in this stub, unlike SP.Windows, whose header shows
		/// a section's picture and sort arrow.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			int nX = 0;
			foreach (HeaderSection oSection in m_lSections)
			{
				Rectangle oRect = new Rectangle(nX, 0, oSection.Width, Height);
				ControlPaint.DrawButton(e.Graphics, oRect, ButtonState.Normal);
				TextFormatFlags eAlign = oSection.ContentAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter
					: oSection.ContentAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
				TextRenderer.DrawText(e.Graphics, oSection.Text, Font, Rectangle.Inflate(oRect, -4, 0), ForeColor,
					eAlign | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				nX += oSection.Width;
			}
			base.OnPaint(e);
		}

		private HeaderSection SectionAtEdge(int nX)
		{
			int nRight = 0;
			foreach (HeaderSection oSection in m_lSections)
			{
				nRight += oSection.Width;
				if (Math.Abs(nX - nRight) <= EDGE)
					return oSection;
			}
			return null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			HeaderSection oSection = (e.Button == MouseButtons.Left) ? SectionAtEdge(e.X) : null;
			if (oSection == null)
				return;
			HeaderSectionWidthConformableEventArgs ea = new HeaderSectionWidthConformableEventArgs(oSection, oSection.Width);
			if (BeforeSectionTrack != null)
				BeforeSectionTrack(this, ea);
			if (!ea.Accepted)
				return;
			m_oTracked = oSection;
			m_nTrackStartX = e.X;
			m_nTrackStartWidth = oSection.Width;
			Capture = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_oTracked != null)
				m_oTracked.Width = m_nTrackStartWidth + e.X - m_nTrackStartX;
			Cursor = (m_oTracked != null || SectionAtEdge(e.X) != null) ? Cursors.VSplit : Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_oTracked == null)
				return;
			HeaderSection oSection = m_oTracked;
			m_oTracked = null;
			Capture = false;
			if (AfterSectionTrack != null)
				AfterSectionTrack(this, new HeaderSectionWidthEventArgs(oSection, oSection.Width));
		}
	}
}
