/*
 * Draws a placeholder item whose picture comes from outside the template. At render time a
 * registered resolver supplies an IUserItem for the KeyName/KeyItem pair, and that object turns
 * itself into a bitmap. The bitmap is sized from the printer's resolution and the current print
 * mode, and it is cached in m_oImage. A new bitmap is made only when the required pixel size
 * changes. When no bitmap can be obtained, a red crossed box labelled with the keys is drawn
 * instead. The cached image is released through DisposeResources, whether that call comes from
 * Dispose or from the finalizer.
 */
namespace LORVETEC.Graphics.PrinterEngine
{
    public class cItemUser : ITemplateItem, System.IDisposable
    {
        /// <summary>
        /// Last bitmap produced by the resolved user item. It is reused across renders while its
        /// pixel size still matches the computed target.
        /// </summary>
        System.Drawing.Image m_oImage = null;

        public string KeyName = string.Empty;
        public string KeyItem = string.Empty;

        #region <CTor-DTor>

        internal cItemUser(cTemplateDesignerCtrl oContext)
                : base(oContext)
        {
            Type = eTemplateItemTypes.UserItem;
        }
        internal cItemUser(cTemplateDesignerCtrl oContext, System.Drawing.Rectangle rect)
            : base(oContext, rect)
        {
            Type = eTemplateItemTypes.UserItem;
        }
        internal cItemUser(ITemplateItem oItem)
            : base(oItem)
        { }         
        ~cItemUser()
        {
            DisposeResources();
        }

        public void Dispose()
        {
            DisposeResources();
        }
        /// <summary>
        /// Setting the field to null after disposing makes repeated calls from Dispose and the
        /// finalizer harmless.
        /// </summary>
        internal override void DisposeResources()
        {
            if (m_oImage != null)
            {
                m_oImage.Dispose();
                m_oImage = null;
            }
        }
        #endregion


        internal override string GetDescriptorName() { return "UserItem"; }
        /// <summary>
        /// For this item the context value is the KeyName itself.
        /// </summary>
        internal override string ContextValue
        {
            get { return KeyName; }
            set { KeyName = value; }
        }
        public override bool Crosses(System.Drawing.Point pt)
        {
            return CrossesHollow(pt);
        }
        internal override void Render(cPrintDocument oDocument, IPrinterGraphics g, System.Drawing.Printing.PrintPageEventArgs e)
        {
            System.Drawing.Rectangle rectPage = oDocument.GetPageSystemRectangle(this);
            System.Drawing.Rectangle rectUser = SafeRectangle;

            // The device context is released right after the two capability queries, because
            // e.Graphics is passed on to ToImage and is drawn with afterwards.
            System.IntPtr hdc = e.Graphics.GetHdc();
            int iXDPI = LORVETEC.Graphics.Win32.Win32.GetDeviceCaps(hdc, (int)LORVETEC.Graphics.Win32.Win32.DeviceCap.HORZRES);
            int iYDPI = LORVETEC.Graphics.Win32.Win32.GetDeviceCaps(hdc, (int)LORVETEC.Graphics.Win32.Win32.DeviceCap.VERTRES);
            e.Graphics.ReleaseHdc(hdc);

            // Example: Width 100 and HORZRES 4960 give 100*4960/210 = 2361 pixels, which drops to
            // 236 after the design-mode or preview division by 10.
            int iWidth = (int)((float)rectUser.Width * (float)iXDPI / 210f);
            int iHeight = (int)((float)rectUser.Height * (float)iYDPI / 297f);

            // The designer and on-screen preview use a tenth of the size. Printing divides by 8, 4
            // or 1 depending on QualityOutput, and any other quality value keeps the full size.
            if ((oDocument.m_bDesignMode) || (!oDocument.m_bPrinting))
            {
                iWidth /= 10;
                iHeight /= 10;
            }
            else
            {
                if (oDocument.QualityOutput == eQualityOutputTypes.SuperFine)
                {
                    iWidth /= 8;
                    iHeight /= 8;
                }
                else if (oDocument.QualityOutput == eQualityOutputTypes.Normal)
                {
                    iWidth /= 4;
                    iHeight /= 4;
                }
                else if (oDocument.QualityOutput == eQualityOutputTypes.Normal2)
                {
                    iWidth /= 1;
                    iHeight /= 1;
                }
            }

            if (m_oImage != null)
            {
                // A cached bitmap of a different size is dropped so it gets regenerated at the new
                // size.
                if ((m_oImage.Width != iWidth) || (m_oImage.Height != iHeight))
                {
                    m_oImage.Dispose();
                    m_oImage = null;
                }
            }

            // Resolution is tried only when a handler is registered. Otherwise the image stays
            // null and the placeholder is drawn.
            if (m_oImage == null)
            {
                //generate image from client user
                if (cPrintDocument.HasResolveUserItemEventHandler())
                {
                    try
                    {
                        IUserItem oUser = cPrintDocument.ResolveUserItem(KeyName, KeyItem);

                        if (oUser != null)
                        {
                            m_oImage = oUser.ToImage(oDocument, this, e.Graphics, iWidth, iHeight);
                        }
                        else
                            m_oImage = null;
                    }
                    catch (System.Exception e1)
                    {
                        // A failing resolver is reported in a message box and leaves the image
                        // null. Rendering then falls back to the placeholder, and the next render
                        // tries again.
                        System.Windows.Forms.MessageBox.Show(e1.Message, "Info", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }

            if (m_oImage != null)
            {
                //draw image
                g.DrawImage(m_oImage, rectPage, 0, 0, m_oImage.Width, m_oImage.Height, System.Drawing.GraphicsUnit.Pixel);
            }
            else
            {
                //no image defined
                g.DrawRectangle(System.Drawing.Pens.Red, rectPage);
                g.DrawLine(System.Drawing.Pens.Red, rectPage.Left, rectPage.Top, rectPage.Right, rectPage.Bottom);
                g.DrawLine(System.Drawing.Pens.Red, rectPage.Left, rectPage.Bottom, rectPage.Right, rectPage.Top);

                string sKey = KeyName;
                // Example: KeyName "Chart" and KeyItem "Q1" give the label "Chart - Q1". An empty
                // KeyItem leaves just "Chart".
                if (KeyItem.Length > 0)
                    sKey += " - " + KeyItem;

                g.DrawString(sKey, System.Windows.Forms.Control.DefaultFont, System.Drawing.Brushes.Black, rectPage.Left, rectPage.Top);
            }

            //render inherited
            base.Render(oDocument, g, e);
        }
        #region serializations
        /// <summary>
        /// Only the two keys are copied, and only from a cItemUser or a type derived from it. The
        /// cached bitmap is not copied, so the copy builds its own when it is rendered.
        /// </summary>
        public override void Copy(ITemplateItem oTemplateItem)
        {
            base.Copy(oTemplateItem);

            if (System.ClassHelper.IsDerivedOfType(oTemplateItem, typeof(cItemUser)))
            {
                cItemUser item = (cItemUser)oTemplateItem;

                KeyName = item.KeyName;
                KeyItem = item.KeyItem;
            }
        }
        public override void Serialize(System.Xml.XmlTextWriter oXwriter, bool bCloseHdrElement)
        {
            // The base writes its attributes without closing the element, so the keys are added to
            // that same element.
            base.Serialize(oXwriter, false);

            oXwriter.WriteAttributeString("KeyName", KeyName);
            oXwriter.WriteAttributeString("KeyItem", KeyItem);

            if (bCloseHdrElement)
                oXwriter.WriteEndElement();
        }
        public override void Serialize(System.Xml.XmlTextReader oXreader)
        {
            base.Serialize(oXreader);

            // GetAttribute returns null when the attribute is absent, so the keys can end up null
            // here.
            KeyName = oXreader.GetAttribute("KeyName");
            KeyItem = oXreader.GetAttribute("KeyItem");
        }
        public override bool Validate(out string pErrMessage)
        {
            pErrMessage = string.Empty;

            // An empty KeyName adds a localized message. The item is valid only when no message
            // was collected.
            if (this.KeyName.Length == 0)
                pErrMessage += LORVETEC.Data.ResourceHelper.GetString("TemplateDesigner.PromptNullFile") + System.Environment.NewLine;

            return (pErrMessage.Length == 0);
        }
        /// <summary>
        /// Unlike Validate, this also treats a null KeyName as invalid.
        /// </summary>
        internal override bool IsValid()
        {
            return ((KeyName != null) && (KeyName.Length > 0));
            }
        #endregion
        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        public override bool Editable
        {
            get { return false; }
            set { }
        }
        /// <summary>
        /// The general item page comes first, then the page for editing the user keys.
        /// </summary>
        public override LORVETEC.Graphics.GeomEngine.IPropertyPage[] GetPropertyPages()
        {
            LORVETEC.Graphics.GeomEngine.IPropertyPage[] pages = new LORVETEC.Graphics.GeomEngine.IPropertyPage[2];
            pages[0] = new cTemplateItemPage(this);
            pages[1] = new cTemplateUserPage(this);
            return pages;
        }
    }
}
