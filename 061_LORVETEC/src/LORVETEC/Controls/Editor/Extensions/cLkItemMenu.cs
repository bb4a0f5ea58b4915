/*
 * Turns XML menu-definition elements into menu entries and builds WinForms menu items, tool strip
 * drop-down items or tool strip buttons from them. Each entry reads its attributes and feature
 * references from the reader's current element. The built controls carry the entry in Tag, and
 * their click and popup events are routed back to the shared handler together with that entry.
 * cLkItemMenus is a list of entries that builds controls for all of them at once. It can clear the
 * owner's items first, and it shows and enables the owner only when the owner ends up holding
 * items.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Xml;

namespace LORVETEC.Controls.Editor.Extensions
{
    /// <summary>
    /// One configured menu command, separator or visibility/selection menu. It keeps the handler
    /// that receives its clicks and popups.
    /// </summary>
    internal class cLkItemMenu
    {
        public enum eItemMenuTypes {Separator,ItemMenu,SelectMenu,VisibilityMenu};
        public enum eVisibilityTypes { Feature, Object, Layer };
        public enum eSelectionTypes { ByPoint, ByCircle, ByRectangle, ByLine, ByPolygon };

        public int Id;
        public string ImageName;
        public string Name;
        public string Title;
        public eItemMenuTypes MenuType;
        public bool MenuAsGroup;
        /// <summary>
        /// Holds cLkLocFeatureInfo objects: one for a plain element, or one per child of a
        /// searchgrouptool element.
        /// </summary>
        public ArrayList FeatureInfo = new ArrayList();
        private cLkLocHandler m_oLkHandler;

        public cLkItemMenu(cLkLocHandler oLkHandler,XmlTextReader oXreader)
        {
            m_oLkHandler = oLkHandler;
            // Convert.ToInt32 returns 0 for a missing id attribute.
            Id = Convert.ToInt32(oXreader.GetAttribute("id"));
            ImageName = oXreader.GetAttribute("image");
            // The type attribute must be present, because its value is lowercased before it is
            // compared.
            string typeName = oXreader.GetAttribute("type").ToLower();
            string element = oXreader.Name.ToLower();
            if (typeName == "separator")
            {
                MenuType = eItemMenuTypes.Separator;
                Name = Title = "-";
            }
            else
            {
                // Any type value that is not recognized falls back to ItemMenu. "visibilitygroup"
                // is a VisibilityMenu that also sets MenuAsGroup.
                MenuType = eItemMenuTypes.ItemMenu;
                if (typeName == "selectmenu") MenuType = eItemMenuTypes.SelectMenu;
                else if (typeName == "visibilitymenu") MenuType = eItemMenuTypes.VisibilityMenu;
                else if (typeName == "visibilitygroup")
                {
                    MenuType = eItemMenuTypes.VisibilityMenu;
                    MenuAsGroup = true;
                }
                Name = oXreader.GetAttribute("name");
                Title = oXreader.GetAttribute("title");

                if (element == "searchgrouptool")
                {
                    // Reads the element's child nodes until the first end tag. Each node read
                    // becomes a feature reference, so the reader finishes past the group's
                    // contents.
                    while (oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
                    {
                        FeatureInfo.Add(new cLkLocFeatureInfo(oXreader));
                    }
                }
                else FeatureInfo.Add(new cLkLocFeatureInfo(oXreader));
            }
        }

        /// <summary>
        /// Lists the id of each feature reference, in order. An id may be a feature, object or
        /// layer id, as recorded in that reference's VisibilityType.
        /// </summary>
        public int[] FeatureIDs
        {
            get 
            {
                ArrayList oArrayList = new ArrayList(FeatureInfo.Count);

                foreach (cLkLocFeatureInfo oFeatureInfo in FeatureInfo)
                {
                    oArrayList.Add(oFeatureInfo.IdFeature);
                }

                return (int[])oArrayList.ToArray(typeof(int));
            }
        }

        /// <summary>
        /// Separators (Name "-") get no handlers. With an owner, the popup handler goes on the
        /// owner, so the owner's Popup calls the handler once for each non-separator item added to
        /// it.
        /// </summary>
        public MenuItem ToItemMenu(MenuItem oOwnerMenu)
        {
            MenuItem oItemMenu = new MenuItem(Name);
            oItemMenu.Tag = this;

            if (Name != "-")
            {
                oItemMenu.Click += new EventHandler(PerformClick);
                if(oOwnerMenu != null)
                    oOwnerMenu.Popup += new EventHandler(PerformPopup);
                else
                    oItemMenu.Popup += new EventHandler(PerformPopup);
            }

            if(oOwnerMenu != null)
                oOwnerMenu.MenuItems.Add(oItemMenu);

            return oItemMenu;
        }

        public ToolStripMenuItem ToStripMenu(ToolStripSplitButton oOwnerMenu)
        {
            // Colons and "..." are stripped from the shown text, so "Find..." becomes "Find" and
            // "Layer:" becomes "Layer".
            ToolStripMenuItem oItemMenu = new ToolStripMenuItem(Name.Replace(":", "").Replace("...", ""));
            oItemMenu.Tag = this;
            oItemMenu.TextImageRelation = TextImageRelation.ImageBeforeText;
            oItemMenu.ImageScaling = ToolStripItemImageScaling.None;
            if (oOwnerMenu != null)
                oItemMenu.Image = oOwnerMenu.Image;
            oItemMenu.ToolTipText = Title.Replace(":", "").Replace("...", "");
            if (oItemMenu.Text != "-")
            {
                oItemMenu.Click += new EventHandler(PerformClick);
                // The owner raises DropDownOpening with the split button as sender.
                // PerformMenuPopup swaps in this entry's own drop-down item.
                if(oOwnerMenu != null)
                    oOwnerMenu.DropDownOpening += new EventHandler(PerformMenuPopup);
                else
                    oItemMenu.DropDownOpening += new EventHandler(PerformPopup);
            }

            if(oOwnerMenu != null)
                oOwnerMenu.DropDownItems.Add(oItemMenu);

            return oItemMenu;
        }

        public ToolStripButton ToStripButton()
        {
            ToolStripButton oButton = new ToolStripButton(Name.Replace(":", "").Replace("...", ""));
            oButton.Tag = this;
            oButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            oButton.ImageScaling = ToolStripItemImageScaling.None;

            // Looks for the image in the application directory, then in Extensions\, then in
            // Extensions\<assembly file name without extension>\, then in ..\..\Resources\. If
            // none of these exists, the button has no image.
            string FileAssembly = Assembly.GetAssembly(this.GetType()).Location;
            string AppDir = FileHelper.NormalizeDirectory(Path.GetDirectoryName(Application.ExecutablePath));
            string ImageFile = AppDir + ImageName;
            if (!File.Exists(ImageFile)) ImageFile = AppDir + @"Extensions\" + ImageName;
            if (!File.Exists(ImageFile)) ImageFile = AppDir + @"Extensions\" + Path.GetFileNameWithoutExtension(FileAssembly) + @"\" + ImageName;
            if (!File.Exists(ImageFile)) ImageFile = AppDir + @"..\..\Resources\" + ImageName;
            if (File.Exists(ImageFile))
            {
                oButton.Image = Image.FromFile(ImageFile);
            }
            oButton.Click += new EventHandler(PerformClick);

            return oButton;
        }

        public void PerformClick(Object sender, EventArgs e)
        {
            m_oLkHandler.MyPerformClick(this, sender, e);
        }

        public void PerformPopup(Object sender, EventArgs e)
        {
            m_oLkHandler.MyPerformPopup(this, sender, e);
        }

        /// <summary>
        /// Finds the drop-down item whose Tag is this entry and passes it as sender. If no such
        /// item is found, the split button remains the sender.
        /// </summary>
        private void PerformMenuPopup(Object sender, EventArgs e)
        {
            if (sender != null && sender is ToolStripSplitButton)
            {
                foreach (ToolStripMenuItem item in ((ToolStripSplitButton)sender).DropDownItems)
                {
                    if (item.Tag == this)
                    {
                        sender = item;
                        break;
                    }
                }
            }

            m_oLkHandler.MyPerformPopup(this, sender, e);
        }
    }

    /// <summary>
    /// Its indexer casts each element to cLkItemMenu, so the list must hold only entries.
    /// </summary>
    internal class cLkItemMenus : ArrayList
    {
        new public cLkItemMenu this[int index]
        {
            get
            {
                return (cLkItemMenu)base[index];
            }
            set
            {
                base[index] = value;
            }
        }


        /// <summary>
        /// Clears the owner's items once, just before the first entry is added, so an empty list
        /// leaves them as they are. The owner must not be null, because its item count is read at
        /// the end.
        /// </summary>
        public MenuItem[] ToItemMenus(MenuItem oOwnerMenu, bool bResetItemsCollection)
        {
            bool bResetted = false;
            MenuItem[] oMenuItems = new MenuItem[this.Count];

            for (int i = 0, ii = this.Count; i < ii; i++)
            {
                if (!bResetted && bResetItemsCollection)
                {
                    oOwnerMenu.MenuItems.Clear();
                    bResetted = true;
                }

                oMenuItems[i] = this[i].ToItemMenu(oOwnerMenu);
            }

            // With reset on and 3 entries, the items are cleared, 3 are added and the owner
            // becomes visible. Without reset, items that were already there also count.
            oOwnerMenu.Enabled = oOwnerMenu.Visible =  oOwnerMenu.MenuItems.Count > 0;

            return oMenuItems;
        }

        /// <summary>
        /// Builds only the entries whose type equals eMenuType. The clear happens only when at
        /// least one entry matches, so with no matches the old items stay and keep the owner
        /// visible.
        /// </summary>
        public ToolStripMenuItem[] ToItemStrips(ToolStripSplitButton oOwnerMenu, bool bResetItemsCollection, cLkItemMenu.eItemMenuTypes eMenuType)
        {
            bool bResetted = false;
            ArrayList oMenuItems = new ArrayList();
            cLkItemMenu oMyMenu = null;

            for (int i = 0, ii = this.Count; i < ii; i++)
            {
                oMyMenu = this[i];
                if (oMyMenu.MenuType != eMenuType)
                    continue;

                if (!bResetted && bResetItemsCollection)
                {
                    oOwnerMenu.DropDownItems.Clear();
                    bResetted = true;
                }

                oMenuItems.Add(oMyMenu.ToStripMenu(oOwnerMenu));
            }

            oOwnerMenu.Enabled = oOwnerMenu.Visible = oOwnerMenu.DropDownItems.Count > 0;

            return (ToolStripMenuItem[])oMenuItems.ToArray(typeof(ToolStripMenuItem));
        }

        public ToolStripItem[] ToButtonStrips()
        {
            // Has one slot per entry, in list order, and separators become ToolStripSeparator.
            ToolStripItem[] oButtons = new ToolStripItem[this.Count];

            for (int i = 0, ii = this.Count; i < ii; i++)
            {
                if (this[i].MenuType == cLkItemMenu.eItemMenuTypes.Separator)
                {
                    oButtons[i] = new ToolStripSeparator();
                }
                else
                {
                    oButtons[i] = this[i].ToStripButton();
                }
            }

            return oButtons;
        }
    }
}
