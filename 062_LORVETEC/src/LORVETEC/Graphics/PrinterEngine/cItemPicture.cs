/*
 * Defines a page-template item that holds a picture file path and draws that picture on a printed
 * or designed page. The image is loaded on the first Render and kept in m_oImage. Stretch,
 * ImageFile and ContextValue drop that cached image when their value changes, so the next Render
 * loads it again. The path and flags are written and read as XML attributes, and Copy takes them
 * from another picture item.
 */
using System;
using LORVETEC.Data;
using System.Drawing;
using System.Drawing.Printing;
using LORVETEC.Graphics.GeomEngine;
using System.Xml;


namespace LORVETEC.Graphics.PrinterEngine
{
	public class cItemPicture : ITemplateItem, IDisposable
	{
		internal bool   m_bEditable = false; 
		private bool    m_bStretch = true;
		private string  m_sImageFile = String.Empty;
		/// <summary>
		/// Cached image, null until Render loads it; DisposeResources or a changed setting releases
		/// it.
		/// </summary>
		private Image   m_oImage = null;

                internal cItemPicture(cTemplateDesignerCtrl oContext) : base(oContext)
		{
			Type = ITemplateItem.eTemplateItemTypes.Picture;
		}
		internal cItemPicture(cTemplateDesignerCtrl oContext, Rectangle rect) : base(oContext, rect)
		{
			Type = ITemplateItem.eTemplateItemTypes.Picture;
		}
		internal cItemPicture(ITemplateItem oItem) : base(oItem)
		{
		}
		~cItemPicture()
				{
			DisposeResources();
		}
		public void Dispose()
		{
			DisposeResources();
		}
		public bool Stretch
				{
			get
					{
				return m_bStretch;
			}
			set
					{
				// Only a real change discards the cached image; setting the same value keeps it.
				if(m_oImage != null && m_bStretch != value)
							{
					m_oImage.Dispose();
					m_oImage = null;
				}
				m_bStretch = value;
			}
		}
		public string ImageFile
			{
			get
					{
				return m_sImageFile;
			}
			set
					{
				if(value == null)
					value = String.Empty;
				// The comparison ignores case, so changing only the letter case of the path keeps
				// the cached image.
				if(m_oImage != null && String.Compare(m_sImageFile,value, true) != 0)
							{
					m_oImage.Dispose();
					m_oImage = null;
				}
				m_sImageFile = value;
			}
		}
		public override bool Editable
		{
			get
					{
				return m_bEditable;
			}
			set
				{
				m_bEditable = value;
			}
		}
		internal override void DisposeResources()
				{
			if(m_oImage != null)
						{
				m_oImage.Dispose();
				m_oImage = null;
			}
		}
		internal override string GetDescriptorName()
				{
			return "Picture";
		}
		internal override string ContextValue
			{
			get
					{
				return m_sImageFile;
			}
			set
				{
				// Unlike ImageFile, this setter accepts null.
				if(m_oImage != null && String.Compare(m_sImageFile,value, true) != 0)
				{
					m_oImage.Dispose();
					m_oImage = null;
				}
				m_sImageFile = value;
			}
		}
		
		
		internal override void Render(cPrintDocument oDocument, IPrinterGraphics g, PrintPageEventArgs e)
				{
			Rectangle rc = oDocument.GetPageSystemRectangle(this);
			if(m_oImage == null && m_sImageFile != null)
					{   //if there were no images load/it
					string sImgPath = m_sImageFile;
					// A path not found as given is tried again relative to the template file's
					// folder, for example a bare file name stored next to the template.
					if(!System.IO.File.Exists(sImgPath) && System.IO.File.Exists(oDocument.TemplateFile))
							{
								sImgPath = System.IO.Path.GetDirectoryName(oDocument.TemplateFile) + "/" + sImgPath;
					}
					if(System.IO.File.Exists(sImgPath))
							{
						// A file that fails to load leaves m_oImage null, so nothing is drawn and
						// the load is tried again on each Render.
						try{m_oImage = Image.FromFile(sImgPath, true);} catch{}
					}
				}
			if(m_oImage != null && m_bStretch)
					{
				g.DrawImage(m_oImage, rc);
			}else if(m_oImage != null)
					{
				// Compares the slot and image aspect ratios by cross-multiplying, which avoids
				// division; true means the image is relatively wider, so the width is kept and the
				// height shrinks.
				if((float)rc.Width * m_oImage.Height <= (float)rc.Height * m_oImage.Width)
							{
					// Keeps the aspect ratio by fitting the whole image inside the slot;
					// e.g. a 200x300 slot with a 400x200 image gives height 200*200/400 = 100.
					rc.Height = (int)((float)(rc.Width * m_oImage.Height)/(float)m_oImage.Width);
				}else
							{
					// Otherwise the height is kept; e.g. a 300x100 slot with a 200x200 image gives
					// width 100*200/200 = 100, anchored at the slot's top-left corner.
					rc.Width = (int)((float)(rc.Height * m_oImage.Width)/(float)m_oImage.Height);
				}
				g.DrawImage(m_oImage, rc);
			}
			if(oDocument.DesignMode)    //on design mode draw a red rect over picture which is of red color
					{
				// Without Stretch, rc has already been fitted, so the outline frames the drawn
				// image rather than the whole slot.
				g.DrawRectangle(Pens.Red, rc);
			}
			base.Render(oDocument, g, e);
		}
		
		public override void Copy(ITemplateItem oItem)
				{
			base.Copy(oItem);
			if(ClassHelper.IsDerivedOfType(oItem, typeof(cItemPicture)))
					{
				cItemPicture oPicture = (cItemPicture) oItem;
				// Uses the setters rather than the fields so that a differing path or stretch flag
				// releases this item's cached image.
				ImageFile = oPicture.m_sImageFile;
				Stretch = oPicture.m_bStretch;
				m_bEditable = oPicture.m_bEditable;
				
			}
		}
		
		public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
				{
			// Passes false so the element stays open and the attributes below are added to it.
			base.Serialize (oXwriter, false);
			oXwriter.WriteAttributeString("ImageFile", m_sImageFile);
			oXwriter.WriteAttributeString("Stretch", m_bStretch.ToString());
			oXwriter.WriteAttributeString("Editable", m_bEditable.ToString());
			if(bCloseHdrElement) 
					{
				oXwriter.WriteEndElement();
			}
		}
		public override void Serialize(XmlTextReader oXreader)
			{
			base.Serialize (oXreader);
			// A missing ImageFile attribute gives null, which Validate and IsValid treat as no
			// file; missing Stretch or Editable reads as false.
			m_sImageFile = oXreader.GetAttribute("ImageFile");
			m_bStretch = Convert.ToBoolean(oXreader.GetAttribute("Stretch"));
			m_bEditable = Convert.ToBoolean(oXreader.GetAttribute("Editable"));
		}
		
		
		public override bool Validate(out string pErrMessage)
				{
			pErrMessage = String.Empty;
			if(m_sImageFile == null || m_sImageFile.Length == 0)
					{
						pErrMessage += ResourceHelper.GetString("TemplateDesigner.PromptNullFile") + Environment.NewLine;
			}
			return pErrMessage.Length == 0;
		}
		internal override bool IsValid()
				{
			return m_sImageFile != null && m_sImageFile.Length > 0;
		}
		
		public override LORVETEC.Graphics.GeomEngine.IPropertyPage[] GetPropertyPages()
				{
			// Page order is the general item page first, then the picture-specific page.
			IPropertyPage[] ppages = new IPropertyPage[2];
			ppages[0] = new cTemplateItemPage(this);
			ppages[1] = new cTemplatePicturePage(this);
			return ppages;
		}
	}
}
