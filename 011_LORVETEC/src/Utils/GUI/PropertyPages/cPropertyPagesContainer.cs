/*
 * A user control that shows the property pages of an edited object and collects their edit state.
 * With no pages it shows an empty-text label, with one page it docks that page straight into a
 * panel, and with several it wraps each page in its own tab. Every SetPropertyPages overload ends
 * in the list overload, which clears the previous pages, wires up the new ones and can resize this
 * control and its parent to fit the largest page. RefreshStatus works out the combined dirty flag
 * from the pages and updates the OK and Cancel buttons; it runs after nearly every state change.
 * Page notifications are passed on through this control's own events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Utils.GUI.PropertyPages
{
    [DefaultEvent("DirtyChanged")]
    public partial class cPropertyPagesContainer : UserControl, iPropertyPageContainer, iPropertyPageOperations, iPropertyPageEvents
    {
        #region Events

        /// <summary>
        /// Raised by UpdateObject after the dirty pages have been committed, with null event
        /// arguments.
        /// </summary>
        public event EventHandler OnOk;
        /// <summary>
        /// The bool gives the dirty state as it was before the pages reverted their edits.
        /// </summary>
        public delegate void CancelEventHandler(object oSender, bool bDirty);
        public event CancelEventHandler OnCancel;
        public event PropertyPageEvent ObjectUpdated;
        public event PropertyPageEvent UpdateCancelled;
        /// <summary>
        /// Raised both from page dirty notifications and from RefreshStatus when the combined dirty
        /// flag flips.
        /// </summary>
        public event BoolPropertyPageEvent DirtyChanged;
        public event BoolPropertyPageEvent ReadOnlyChanged;
        public event PropertyPageEvent PropertyPageEvent;
        #endregion
        /// <summary>
        /// Tab page that hosts one property page, used only when there are two or more pages.
        /// </summary>
        private class cPropertyTab : TabPage
        {
            private cPropertyPage m_oPropPage;

            public cPropertyTab(cPropertyPage oPropPage)
            {
                this.m_oPropPage = oPropPage;
                // Setting Parent moves the page into this tab's controls. The tab caption is
                // copied from the page Text once, at construction.
                this.m_oPropPage.Parent = this;
                this.m_oPropPage.Dock = DockStyle.Fill;
                this.Text = oPropPage.Text;
            }
            public cPropertyPage PropertyPage
            {
                get
                {
                    return this.m_oPropPage;
                }
            }
        }
        #region Atributos
        /// <summary>
        /// Disposed in the designer's Dispose override.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// When null, the banner paints the shared default image instead.
        /// </summary>
        private Image m_oImage = null;
        /// <summary>
        /// Combined dirty flag of all pages, recomputed in RefreshStatus.
        /// </summary>
        private bool m_bDirty = false;
        private bool m_bReadOnly = false;
        /// <summary>
        /// When true, the button strip is also hidden while the control is read-only.
        /// </summary>
        private bool m_bAutoHideButtons = false;
        /// <summary>
        /// Read only by SetPropertyPages, so a change takes effect the next time pages are set.
        /// </summary>
        private bool m_bAdoptPagesSize = false;
        private bool m_bUpdateParentSize = true;
        /// <summary>
        /// When true, Clear commits dirty pages before discarding them.
        /// </summary>
        private bool m_bAutoUpdateObject = false;
        /// <summary>
        /// Set while UpdateObject runs, so that dirty notifications from pages being committed are
        /// dropped.
        /// </summary>
        private bool m_bIgnoreEvents = false;
        private bool m_bShowButtons = true;
        /// <summary>
        /// Cancel button caption while there are pending edits; the clean-state caption follows.
        /// </summary>
        private string m_sDirtyCancelText = ResourceHelper.GetString("Cancel");
        private string m_sNonDirtyCancelText = ResourceHelper.GetString("Close");
        private List<cPropertyPage> m_lPropertyPages = new List<cPropertyPage>();
        /// <summary>
        /// Static, so every instance shares the same fallback image.
        /// </summary>
        private static Image m_oDefaultImage = LORVETEC.Utils.GUI.Properties.Resources.EditBig; 
        #endregion

        public cPropertyPagesContainer()
        {
            this.InitializeComponent();
            // Starts in the empty state with the label shown, then sets up the buttons.
            this.Clear();
            this.RefreshStatus();
        }
        #region Manejadores NET

        /// <summary>
        /// The icon picture box itself is hidden by the designer; it only gives the position where
        /// the image is drawn over the banner picture, scaled to 32 by 32.
        /// </summary>
        private void Icon_Paint(object sender, PaintEventArgs e)
        {
            Image oImage = ((this.m_oImage != null) ? this.m_oImage : m_oDefaultImage);
            e.Graphics.DrawImage(oImage, this.m_stIcon.Left, this.m_stIcon.Top, 32, 32);
        }

        #endregion
        #region Interface iPropertyPageContainer
        [DefaultValue(null)]
        public Image Image
        {
            get
            {
                return this.m_oImage;
            }
            set
            {
                this.m_oImage = value;
                // Repaints so the banner draws the new image at once.
                this.Refresh();
            }
        }
        [DefaultValue(true)]
        public bool ShowBanner
        {
            get
            {
                return this.m_stBanner.Visible;
            }
            set
            {
                this.m_stBanner.Visible = value;
            }
        }
        [DefaultValue(true)]
        public bool ShowButtons
        {
            get
            {
                return this.m_bShowButtons;
            }
            set
            {
                this.m_bShowButtons = value;
                // RefreshStatus recomputes the button strip visibility from this flag.
                this.RefreshStatus();
            }
        }
        [DefaultValue(false)]
        public bool AutoHideButtons
        {
            get
            {
                return this.m_bAutoHideButtons;
            }
            set
            {
                this.m_bAutoHideButtons = value;
                this.RefreshStatus();
            }
        }
        /// <summary>
        /// Must match the label text set in the designer so the designer treats it as unchanged.
        /// </summary>
        [DefaultValue("El objeto no tiene páginas de propiedades")]
        public string EmptyText
        {
            get
            {
                return this.m_stEmptyLabel.Text;
            }
            set
            {
                this.m_stEmptyLabel.Text = value;
            }
        }
        public string NonDirtyCancelText
        {
            get
            {
                return this.m_sNonDirtyCancelText;
            }
            set
            {
                this.m_sNonDirtyCancelText = value;
                // Null or empty falls back to the resource string "Close".
                if (String.IsNullOrEmpty(this.m_sNonDirtyCancelText))
                    this.m_sNonDirtyCancelText = ResourceHelper.GetString("Close");
                this.RefreshStatus();
            }
        }
        [DefaultValue(false)]
        public bool AdoptPagesSize
        {
            get
            {
                return this.m_bAdoptPagesSize;
            }
            set
            {
                this.m_bAdoptPagesSize = value;
            }
        }
        [DefaultValue(true)]
        public bool UpdateParentSize
        {
            get
            {
                return this.m_bUpdateParentSize;
            }
            set
            {
                this.m_bUpdateParentSize = value;
            }
        }
        [DefaultValue(false)]
        public bool AutoUpdateObject
        {
            get
            {
                return this.m_bAutoUpdateObject;
            }
            set
            {
                this.m_bAutoUpdateObject = value;
            }
        }
        /// <summary>
        /// Size of the single-page panel; it is docked like the tab control, so it is the area
        /// either layout gives to pages.
        /// </summary>
        public Size PropertyPagesAreaSize
        {
            get
            {
                return m_stContainer.Size;
            }
        }
        /// <summary>
        /// An object without iPropertyPages, or one that returns an empty list, ends up as null and
        /// shows the empty label.
        /// </summary>
        public void SetPropertyPages(object oObj)
        {
            List<cPropertyPage> oList = null;
            iPropertyPages iPages = oObj as iPropertyPages;
            if (iPages != null)
                oList = iPages.PropertyPages;
            
            if (oList != null && oList.Count == 0)
                oList = null;

            SetPropertyPages(oList);
        }
        /// <summary>
        /// iPropertyPagesEx takes precedence, so the context chooses the pages; otherwise this
        /// falls back to the plain page list.
        /// </summary>
        public void SetPropertyPages(object oObj, ePropertyPageContext oContext)
        {
            List<cPropertyPage> oList = null;
            iPropertyPagesEx iEx = oObj as iPropertyPagesEx;
            iPropertyPages iPages = oObj as iPropertyPages;
            if (iEx != null)
                oList = iEx.GetPropertyPages(oContext);
            else if (iPages != null)
                oList = iPages.PropertyPages;
            
            if (oList != null && oList.Count == 0)
                oList = null;

            SetPropertyPages(oList);
        }
        /// <summary>
        /// Wraps a single page in a one-item list; a null page clears the control.
        /// </summary>
        public void SetPropertyPages(cPropertyPage oPropPage)
        {
            List<cPropertyPage> oList = null;
            if (oPropPage != null)
                oList = new List<cPropertyPage>(new cPropertyPage[] { oPropPage });

            SetPropertyPages(oList);
        }
        /// <summary>
        /// The list is copied, but the pages themselves are shared with the caller and reparented
        /// into this control.
        /// </summary>
        public void SetPropertyPages(List<cPropertyPage> lPropPages)
        {
            Tracer.WriteLine("Enter");
            // Width and height maxima are taken separately, so they may come from different pages,
            // e.g. 400x200 and 300x350 give 400x350.
            Size oPageMaxSize = Size.Empty;
            this.SuspendLayout();
            // Passes false because layout is already suspended here. If AutoUpdateObject is on,
            // this may commit the previous pages.
            this.Clear(false);
            if (lPropPages != null)
            {
                Tracer.WriteLine("Retrieving Pages Sizes");
                Control oControl = null;
                this.m_tcTabs.TabPages.Clear();
                this.m_lPropertyPages = new List<cPropertyPage>(lPropPages);
                foreach (cPropertyPage oPage in this.m_lPropertyPages)
                {
                    // Forces the page to be created before its size is read.
                    oPage.CreateControl();
                    if (oPage.Width > oPageMaxSize.Width)
                        oPageMaxSize.Width = oPage.Width;
                    if (oPage.Height > oPageMaxSize.Height)
                        oPageMaxSize.Height = oPage.Height;

                    oPage.PropertyPagesContainer = this;
                    oPage.ReadOnly = this.m_bReadOnly;

                    // These subscriptions match the removals in Clear, which keeps each page from
                    // being wired twice.
                    oPage.DirtyChanged += new BoolPropertyPageEvent(oPropPage_OnDirtyChanged);
                    oPage.ReadOnlyChanged += new BoolPropertyPageEvent(oPropPage_OnReadOnlyChanged);
                    oPage.PropertyPageEvent += new PropertyPageEvent(oPropPage_OnPropertyPageEvent);
                    oPage.ObjectUpdated += new PropertyPageEvent(oPropPage_ObjectUpdated);
                    oPage.UpdateCancelled += new PropertyPageEvent(oPropPage_UpdateCancelled);
                }
                // A non-null but empty list, which only the direct overload can pass, returns to
                // the empty state.
                if (this.m_lPropertyPages.Count == 0)
                    this.Clear();
                else
                {
                    Tracer.WriteLine("Setting Pages in Container");
                    this.m_stEmptyLabel.Visible = false;
                    Tracer.WriteLine("Page Count : " + this.m_lPropertyPages.Count);
                    // A single page skips the tabs and is docked into the plain panel.
                    if (this.m_lPropertyPages.Count == 1)
                    {
                        this.m_tcTabs.Visible = false;
                        this.m_stContainer.Visible = true;
                        oControl = this.m_stContainer;
                        this.m_lPropertyPages[0].SuspendLayout();
                        this.m_lPropertyPages[0].Dock = DockStyle.Fill;
                        this.m_lPropertyPages[0].Parent = m_stContainer;
                        this.m_lPropertyPages[0].ResumeLayout();
                    }
                    else
                    {
                        this.m_tcTabs.Visible = true;
                        this.m_stContainer.Visible = false;
                        oControl = this.m_tcTabs;
                        foreach (cPropertyPage oPage in this.m_lPropertyPages)
                        {
                            cPropertyTab oNewTab = new cPropertyTab(oPage);
                            this.m_tcTabs.TabPages.Add(oNewTab);
                        }
                    }
                }

                Tracer.WriteLine("Setting Container Size");
                if (oControl != null)
                {
                    // The chrome is the space outside the page area. At designer size, 488x479
                    // minus 488x384 gives 0x95, so a largest page of 400x300 makes the control
                    // 400x395.
                    int iTotalWidth = this.Width - oControl.Width;
                    int iTotalHeight = this.Height - oControl.Height;
                    int iToPutWidth = oPageMaxSize.Width + iTotalWidth;
                    int iToPutHeight = oPageMaxSize.Height + iTotalHeight;

                    // Resizes only with AdoptPagesSize. UpdateParentSize also keeps the parent's
                    // margin around this control: a 500x520 parent around 488x479 keeps 12x41, so
                    // it becomes 412x436.
                    if (this.m_bAdoptPagesSize)
                    {
                        if (this.m_bUpdateParentSize)
                        {
                            if (this.Parent != null)
                            {
                                int iParentOffsetWidth = this.Parent.Width - this.Width;
                                int iParentOffsetHeight = this.Parent.Height - this.Height;
                                Size oParentNewSize = new Size(iToPutWidth + iParentOffsetWidth, iToPutHeight + iParentOffsetHeight);
                                this.Parent.Size = oParentNewSize;
                            }
                        }
                        Size oToPutSize = new Size(iToPutWidth, iToPutHeight);
                        this.Size = oToPutSize;
                    }
                }
            }
            // Recomputes dirty state and buttons for the new pages before layout resumes.
            this.RefreshStatus();
            this.ResumeLayout();
            Tracer.WriteLine("Exit");
        }
        public void Clear()
        {
            this.Clear(true);
        }
        /// <summary>
        /// bRefresh is false when the caller has already suspended layout.
        /// </summary>
        protected void Clear(bool bRefresh)
        {
            if (bRefresh)
                this.SuspendLayout();
            // Saves pending edits first when AutoUpdateObject is set, since the pages are about to
            // be discarded.
            if ((this.m_lPropertyPages.Count > 0) && this.Dirty && this.m_bAutoUpdateObject)
                this.UpdateObject();

            this.m_stEmptyLabel.Visible = true;
            this.m_tcTabs.Visible = false;
            this.m_stContainer.Visible = false;
            foreach (cPropertyPage oPage in this.m_lPropertyPages)
            {
                // Detaches each page from its host and its object and removes its event handlers.
                oPage.Parent = null;
                oPage.CurrentObject = null;
                oPage.DirtyChanged -= new BoolPropertyPageEvent(oPropPage_OnDirtyChanged);
                oPage.ReadOnlyChanged -= new BoolPropertyPageEvent(oPropPage_OnReadOnlyChanged);
                oPage.PropertyPageEvent -= new PropertyPageEvent(oPropPage_OnPropertyPageEvent);
                oPage.ObjectUpdated -= new PropertyPageEvent(oPropPage_ObjectUpdated);
                oPage.UpdateCancelled -= new PropertyPageEvent(oPropPage_UpdateCancelled);
            }
            this.m_lPropertyPages.Clear();
            this.m_tcTabs.TabPages.Clear();
            // Reset before RefreshStatus so the old value equals the new false, and no
            // DirtyChanged is raised for the cleared state.
            m_bDirty = false;
            this.RefreshStatus();
            if (bRefresh)
                this.ResumeLayout();
        }
        private void oPropPage_UpdateCancelled(cPropertyPage sender, object oData)
        {
            this.OnUpdateCancelled(sender, oData);
        }
        private void oPropPage_ObjectUpdated(cPropertyPage sender, object oData)
        {
            this.OnObjectUpdated(sender, oData);
        }
        private void oPropPage_OnPropertyPageEvent(cPropertyPage sender, object oData)
        {
            if (PropertyPageEvent != null)
                PropertyPageEvent(sender, oData);
        }
        private void oPropPage_OnReadOnlyChanged(cPropertyPage sender, bool bValue)
        {
        }

        /// <summary>
        /// Only a true value is stored here; a page becoming clean is settled by RefreshStatus,
        /// which checks all pages. Because m_bDirty is already true, RefreshStatus does not raise
        /// DirtyChanged a second time.
        /// </summary>
        private void oPropPage_OnDirtyChanged(cPropertyPage sender, bool bValue)
        {
            if (this.m_bIgnoreEvents)
                return;

            if (bValue)
                this.m_bDirty = bValue;

            if (DirtyChanged != null)
                DirtyChanged(sender, this.m_bDirty);

            this.RefreshStatus();
        }

        private void m_btOk_Click(object sender, EventArgs e)
        {
            this.UpdateObject();
        }
        private void m_btCancel_Click(object sender, EventArgs e)
        {
            this.CancelUpdate();
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<cPropertyPage> PropertyPages { get { return this.m_lPropertyPages; } set { SetPropertyPages(value); } }
        /// <summary>
        /// Also pushes the container's read-only state to every page on each call.
        /// </summary>
        public void RefreshStatus()
        {
            bool bOldDirty = this.m_bDirty;
            this.m_bDirty = false;
            cPropertyPage oDirty = null;
            if (this.m_lPropertyPages != null)
                foreach (cPropertyPage oPropPage in this.m_lPropertyPages)
                {
                    oPropPage.ReadOnly = m_bReadOnly;
                    if (oPropPage.Dirty)
                    {
                        this.m_bDirty = true;
                        // The last dirty page in list order becomes the DirtyChanged sender; it
                        // stays null when nothing is dirty.
                        oDirty = oPropPage;
                    }
                }

            this.m_btOk.Enabled = this.m_bDirty;
            if (this.m_bDirty)
                this.m_btCancel.Text = this.m_sDirtyCancelText;
            else
                this.m_btCancel.Text = this.m_sNonDirtyCancelText;

            // Raised only when the combined flag actually changes.
            if (bOldDirty != this.m_bDirty)
                if (DirtyChanged != null)
                    DirtyChanged(oDirty, this.m_bDirty);

            // With AutoHideButtons, read-only hides the buttons even when ShowButtons is true.
            if (this.m_bAutoHideButtons)
                this.m_stButtons.Visible = this.m_bShowButtons && !m_bReadOnly;
            else
                this.m_stButtons.Visible = this.m_bShowButtons;
        }
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return this.m_bReadOnly;
            }
            set
            {
                // Assigning the current value does nothing. ReadOnlyChanged is raised with a null
                // sender because the change comes from the container.
                if (this.m_bReadOnly != value)
                {
                    this.m_bReadOnly = value;
                    foreach (cPropertyPage oProp in this.m_lPropertyPages)
                        oProp.ReadOnly = this.m_bReadOnly;

                    if (this.ReadOnlyChanged != null)
                        this.ReadOnlyChanged(null, this.m_bReadOnly);

                    this.RefreshStatus();
                }
            }
        }
        /// <summary>
        /// Assignments have no effect; the value is the one RefreshStatus works out from the pages.
        /// </summary>
        [Browsable(false)]
        public bool Dirty 
        { 
            get 
            { 
                return this.m_bDirty; 
            } 
            set
            {
            }
        }
        /// <summary>
        /// Called by the OK button and by Clear when AutoUpdateObject is on. Only dirty pages
        /// commit, then OnOk is raised and RefreshStatus works out the final dirty state once.
        /// </summary>
        public void UpdateObject()
        {
            m_bIgnoreEvents = true;

            foreach (cPropertyPage oPage in this.m_lPropertyPages)
            {
                oPage.ReadOnly = m_bReadOnly;
                if (oPage.Dirty)
                    oPage.UpdateObject();
            }

            if (this.OnOk != null)
                this.OnOk(this, null);

            RefreshStatus();

            m_bIgnoreEvents = false;
        }
        public void CancelUpdate()
        {
            // Captured before the pages revert, so OnCancel can tell handlers whether edits were
            // discarded.
            bool bDirty = this.Dirty;
            foreach (cPropertyPage oPage in this.m_lPropertyPages)
            {
                oPage.ReadOnly = m_bReadOnly;
                if (oPage.Dirty)
                    oPage.CancelUpdate();
            }

            if (this.OnCancel != null)
                this.OnCancel(this, bDirty);

            this.RefreshStatus();
        }
        #endregion

        #region Events de los propertyPages
        /// <summary>
        /// Derived classes can override these to act on page notifications before the matching
        /// event is raised.
        /// </summary>
        protected virtual void OnObjectUpdated(cPropertyPage sender, object oData)
        {
            if (ObjectUpdated != null)
                ObjectUpdated(sender, oData);
        }
        protected virtual void OnUpdateCancelled(cPropertyPage sender, object oData)
        {
            if (UpdateCancelled != null)
                UpdateCancelled(sender, oData);
        }
        protected virtual void OnDirtyChanged(cPropertyPage sender, bool bDirty)
        {
            if (DirtyChanged != null)
                DirtyChanged(sender, bDirty);
        }
        protected virtual void OnReadOnlyChanged(cPropertyPage sender, bool bReadOnly)
        {
            if (ReadOnlyChanged != null)
                ReadOnlyChanged(sender, bReadOnly);
        }
        protected virtual void OnPropertyPageEvent(cPropertyPage sender, object oData)
        {
            if (PropertyPageEvent != null)
                PropertyPageEvent(sender, oData);
        }
        #endregion

    }


}
