/*
 * Holds a template's items as an ArrayList of ITemplateItem, together with the designer context
 * and the cPrintDocument built for the collection. The creation, copy and selection methods work
 * through each item's Selected flag, and the hit tests scan in list order and return the first
 * match. Render stores the scales and flags on the document. Outside design mode it adjusts them
 * by the printer's physical offsets, then lets the graphics begin the page and renders every item
 * in list order.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace LORVETEC.Graphics.PrinterEngine
{
	public class cTemplateItems : ArrayList
	{
		internal cTemplateDesignerCtrl	m_oContext;
		/// <summary>
		/// Created once per collection and kept for its lifetime; the printer engine attaches its
		/// handlers to it.
		/// </summary>
		internal cPrintDocument			m_oDocument;

		internal cTemplateItems(cTemplateDesignerCtrl oContext)
		{
			m_oContext  = oContext;
			m_oDocument = new cPrintDocument(this);
		}

		internal cTemplateItems(cTemplateDesignerCtrl oContext, int capacity) : base(capacity)
		{
			m_oContext	= oContext;
			m_oDocument	= new cPrintDocument(this);
		}

		/// <summary>
		/// Casts on read, so a stored object that is not an ITemplateItem throws
		/// InvalidCastException.
		/// </summary>
		public new ITemplateItem this[int index]
		{
			get { return (ITemplateItem) base[index]; }
			set { base[index] = value; }
		}

		/// <summary>
		/// Returns the newly appended item, or null when the rectangle is too small or no item
		/// could be created.
		/// </summary>
		public ITemplateItem Add(ITemplateItem.eTemplateItemTypes eItemType, Rectangle rect)
		{
			if (CreateObject(eItemType, rect))
			{
				return this[this.Count-1];
			}

			return null;
		}

		public ITemplateItem Add(ITemplateItem.eTemplateItemTypes eItemType, int left, int top, int width, int height)
		{
			return Add(eItemType, new Rectangle(left, top, width, height));
		}

		internal bool CreateObject(ITemplateItem.eTemplateItemTypes eItemType, Rectangle rect)
		{
			// Rejects non-line items only when both sides are 2 or less: 2 by 50 is accepted, 2 by
			// 2 is not.
			if (eItemType != ITemplateItem.eTemplateItemTypes.Line &&
				rect.Width <= 2 && rect.Height <= 2)
			{
				return false;
			}
			
			ITemplateItem newItem = ITemplateItem.CreateObject(m_oContext, eItemType, string.Empty);
			if (newItem != null)
			{
				newItem.ClientRectangle = rect;

				// Reset the selection.
				for (int i = 0, n = this.Count; i < n; ++i)
				{
					this[i].Selected = false;
				}

				this.Add(newItem);
				return true;
			}

			return false;
		}

		internal bool CreateObject(ITemplateItem.eTemplateItemTypes eItemType, int left, int top, int width, int height)
		{
			return CreateObject(eItemType, new Rectangle(left, top, width, height));
		}

		internal bool CreateLine(int x1, int y1, int x2, int y2)
		{
			// A line is rejected only when both its horizontal and vertical extent are 2 or less,
			// so 0,0 to 3,0 is accepted.
			if (Math.Abs(x2 - x1) <= 2 && Math.Abs(y2 - y1) <= 2)
			{
				return false;
			}
			
			ITemplateItem newItem = new cItemLine(m_oContext, x1, y1, x2, y2);
			if (newItem != null)
			{
				// Reset the selection.
				for (int i = 0, n = this.Count; i < n; ++i)
				{
					this[i].Selected = false;
				}

				this.Add(newItem);
				return true;
			}

			return false;
		}
		
		public bool ClearItems(bool bOnlySelected)
		{
			bool bChanges = false;
			if (bOnlySelected)
			{
				// Walks backwards so RemoveAt does not shift items still to be checked; only this
				// branch sets the result, so the full Clear returns false.
				for (int i = this.Count-1; i >= 0; --i)
				{
					if (this[i].Selected)
					{
						RemoveAt(i);
						bChanges = true;
					}
				}
			}
			else
			{
				Clear();
			}
			
			return bChanges;
		}

		public bool CopyItems(bool bOnlySelected)
		{
			ITemplateItem newItem;
			int i = 0;
			int n = this.Count;
			// Copies are shifted by two grid steps on each axis, for example 10 units with a grid
			// size of 5.
			int offset = 2 * m_oContext.GridSize;
			bool bChanges = false;
			// n is taken before the loop, so copies appended at the end are never copied again;
			// each source item is deselected.
			for (i = n-1; i >= 0; --i)
			{
				if (!bOnlySelected || this[i].Selected)
				{
					newItem = ITemplateItem.CreateObject(this[i]);
					newItem.Offset(offset, offset);
					this[i].Selected = false;
					this.Add(newItem);
					bChanges = true;
				}
			}

			return bChanges;
		}

		internal bool IsValid()
		{
			foreach (ITemplateItem item in this)
			{
				if (!item.IsValid())
				{
					return false;
				}
			}

			return true;
		}
		
		internal ITemplateItem.eSizeControlTypes CheckSizeControl(int x, int y)
		{
			ITemplateItem.eSizeControlTypes eSizeControl = ITemplateItem.eSizeControlTypes.None;
			// Returns the first size control that is not None, in list order, or None when no item
			// reports one.
			for (int i = 0, n = this.Count; i < n; ++i)
			{
				if ((eSizeControl = this[i].CheckSizeControl(x, y)) != ITemplateItem.eSizeControlTypes.None)
				{
					return eSizeControl;
				}
			}

			return eSizeControl;
		}
		
		internal ITemplateItem GetFirstItemAtSizeControl(int x, int y)
		{
			for (int i = 0, n = this.Count; i < n; ++i)
			{
				if (this[i].CheckSizeControl(x, y) != ITemplateItem.eSizeControlTypes.None)
				{
					return this[i];
				}
			}

			return null;
		}
		
		/// <summary>
		/// Tests against SafeRectangle and returns the first match in list order, or null.
		/// </summary>
		public ITemplateItem GetFirstItemAt(Point pt, bool bMustBeSelected)
		{
			ITemplateItem item;
			int i = 0;
			int n = this.Count;
			for (i = 0; i < n; ++i)
			{
				item = this[i];
				if (item.Selected || !bMustBeSelected)
				{
					if (item.SafeRectangle.Contains(pt))
					{
						return item;
					}
				}
			}

			return null;
		}

		public ITemplateItem GetFirstItemAt(int x, int y, bool bMustBeSelected)
		{
			return GetFirstItemAt(new Point(x, y), bMustBeSelected);
		}

		/// <summary>
		/// Collects every item whose SafeRectangle contains the point; the array is empty when none
		/// does.
		/// </summary>
		public ITemplateItem[] GetItemsAt(Point pt)
		{
			ITemplateItem item;
			ArrayList tempArray = new ArrayList();
			for (int i = 0, n = this.Count; i < n; ++i)
			{
				item = this[i];
				if (item.SafeRectangle.Contains(pt))
				{
					tempArray.Add(item);
				}
			}

			ITemplateItem[] items = new ITemplateItem[tempArray.Count];
			tempArray.CopyTo(0, items, 0, tempArray.Count);

			return items;
		}

		public ITemplateItem[] GetItemsAt(int x, int y)
		{
			return GetItemsAt(new Point(x, y));
		}

		/// <summary>
		/// Keeps, in list order, the items that ClassHelper.IsDerivedOfType accepts for the given
		/// type.
		/// </summary>
		public ITemplateItem[] GetItems(System.Type eItemType)
		{
			ITemplateItem item;
			ArrayList tempArray = new ArrayList();
			for (int i = 0, n = this.Count; i < n; ++i)
			{
				item = this[i];
				if (ClassHelper.IsDerivedOfType(item, eItemType))
				{
					tempArray.Add(item);
				}
			}

			ITemplateItem[] items = new ITemplateItem[tempArray.Count];
			tempArray.CopyTo(0, items, 0, tempArray.Count);
					
			return items;
		}
		
		/// <summary>
		/// Replaces the selection: every item is set to whether it crosses the point, and the
		/// result tells whether any item did.
		/// </summary>
		public bool SelectItemsAt(Point pt)
		{
			bool bHasSelected = false;
			ITemplateItem item;
			int i = 0;
			int n = this.Count;
			for (i = 0; i < n; ++i)
			{
				item = this[i];
				item.Selected = item.Crosses(pt);
				if (item.Selected)
				{
					bHasSelected = true;
				}
			}

			return bHasSelected;
		}

		public bool SelectItemsAt(int x, int y)
		{
			return SelectItemsAt(new Point(x, y));
		}

		/// <summary>
		/// Same as the point overload, using Crosses with the rectangle.
		/// </summary>
		public bool SelectItemsAt(Rectangle rect)
		{
			bool bHasSelected = false;
			ITemplateItem item;
			int i = 0;
			int n = this.Count;
			for (i = 0; i < n; ++i)
			{
				item = this[i];
				item.Selected = item.Crosses(rect);
				if (item.Selected)
				{
					bHasSelected = true;
				}
			}

			return bHasSelected;
		}

		public bool SelectItemsAt(int left, int top, int width, int height)
		{
			return SelectItemsAt(new Rectangle(left, top, width, height));
		}
		
		/// <summary>
		/// Stores the flags and scales on the document before g.BeginPrint and each item's Render
		/// receive it.
		/// </summary>
		internal virtual void Render(IPrinterGraphics g, PrintPageEventArgs e, bool bPrinting, bool bDesignMode, SizeF oFixedScale, SizeF oPaperScale)
		{
			m_oDocument.m_bPrinting		= bPrinting;
			m_oDocument.m_bDesignMode	= bDesignMode;
			m_oDocument.m_oFixedScale	= oFixedScale;
			m_oDocument.m_oPaperScale	= oPaperScale;

			// Get the lower print margin (several printer had it)
			if (bDesignMode)
			{
				m_oDocument.m_oLowerMargin = Point.Empty;
			}
			else
			{
				const int PHYSICALOFFSETX = 112;
				const int PHYSICALOFFSETY = 113;
				// Mono no implementa PrinterSettings.CreateMeasurementGraphics: ahí el hdc de la
				// pantalla sirve para GetDeviceCaps.
				using (System.Drawing.Graphics printGraphics = (Type.GetType("Mono.Runtime") != null)
						? System.Drawing.Graphics.FromHwnd(IntPtr.Zero)
						: cPrinterEngine.ms_oPrinterSettings.CreateMeasurementGraphics())
				{
					IntPtr dc = printGraphics.GetHdc();
					// Indices 112 and 113 are the GDI PHYSICALOFFSETX and PHYSICALOFFSETY
					// capabilities; each result is divided by 10.
					int printableAreaLeftMargin		= Win32.Win32.GetDeviceCaps(dc, PHYSICALOFFSETX) / 10;
					int printableAreaUpperMargin	= Win32.Win32.GetDeviceCaps(dc, PHYSICALOFFSETY) / 10;

					// For a left offset result of 7, rApp is 203/210, about 0.967, and both the
					// fixed and paper widths shrink by that ratio.
					float rApp = (210 - printableAreaLeftMargin) / 210f;
					float rM   = (297 - printableAreaUpperMargin) / 297f;
					
					m_oDocument.m_oFixedScale = new SizeF(oFixedScale.Width*rApp, oFixedScale.Height*rM);
					m_oDocument.m_oPaperScale = new SizeF(oPaperScale.Width*rApp, oPaperScale.Height*rM);

					// When printing there is no lower margin; otherwise, as in preview, half of
					// each offset is used, so 7 gives 3.
					m_oDocument.m_oLowerMargin = (m_oDocument.m_bPrinting)
											   ? Point.Empty
											   : new Point(printableAreaLeftMargin/2, printableAreaUpperMargin/2);

					// The device context is released before the Graphics is disposed, as GetHdc
					// requires.
					printGraphics.ReleaseHdc(dc);
					printGraphics.Dispose();
				}
			}
			
			g.BeginPrint(m_oDocument, e);
			// If the graphics cancels the page, no item is rendered.
			if (e.Cancel)
			{
				return;
			}

			for (int i = 0, n = this.Count; i < n; ++i)
			{
				this[i].Render(m_oDocument, g, e);
			}
		}

		/// <summary>
		/// Print and preview use this to decide whether to show the editor dialog.
		/// </summary>
		internal bool HasEditableItems()
		{
			for (int i = 0, n = this.Count; i < n; ++i)
			{
				if (this[i].Editable)
				{
					return true;
				}
			}

			return false;
		}
	}
}
