using System.Collections;

namespace Evtaria.Web.UI.Controls.DropDownMenu
{
    /// <summary>
    /// Collection of DropDownMenuItem objects
    /// </summary>
    public class DropDownMenuItemList :CollectionBase
    {
        #region Constants
        /// <summary>
        /// Css id of root list
        /// </summary>
        public const string CSS_ID_ROOTLIST = "evtaria";

        /// <summary>
        /// Membervariable used in menutree to indicate definite or indefinite width
        /// </summary>
        public const int WIDTH_MENU_UNDEFINED = -1; 
        #endregion

        #region Vars
        /// <summary>
        /// Css class
        /// </summary>
        private string m_strCssClass = "";
        /// <summary>
        /// Css id
        /// </summary>
        private string m_strCssID = "";

        /// <summary>
        /// True, if background image should be visible
        /// </summary>
        private bool m_bShowBackgroundImage = true;

        /// <summary>
        /// Width of this submenu item list
        /// </summary>
        private int m_nWidth = WIDTH_MENU_UNDEFINED; 
        #endregion
        #region Properties
        /// <summary>
        /// CssClass
        /// </summary>
        public string CssClass
        {
            // Applied as the ul class. A null value makes GetMenuXml throw on its Length check.
            get { return m_strCssClass; }
            set { m_strCssClass = value; }
        }

        /// <summary>
        /// CssId
        /// </summary>
        public string CssID
        {
            // Applied as the ul id, so it should be unique on the page.
            get { return m_strCssID; }
            set { m_strCssID = value; }
        }

        /// <summary>
        /// True, if background image should be visible
        /// </summary>
        public bool ShowBackgroundImage
        {
            // Has no effect on the root list unless BackImageInRoot is set on the control.
            get { return m_bShowBackgroundImage; }
            set { m_bShowBackgroundImage = value; }
        }

        /// <summary>
        /// Width
        /// </summary>
        public int Width
        {
            // Stored only. The value -1 means "not defined".
            get { return m_nWidth; }
            set { m_nWidth = value; }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public DropDownMenuItem this[int index]
        {
            get
            {
                // The cast throws if the inner list holds something other than DropDownMenuItem.
                return ((DropDownMenuItem)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        } 
        #endregion

        #region Methods
        /// <summary>
        /// Add a menu item
        /// </summary>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        public int Add(DropDownMenuItem menuItem)
        {
            // Returns the zero-based position of the new item. Null items are not rejected.
            return List.Add(menuItem);
        }

        /// <summary>
        /// Insertion of a menu item
        /// </summary>
        /// <param name="index"></param>
        /// <param name="menuItem"></param>
        public void Insert(int index, DropDownMenuItem menuItem)
        {
            List.Insert(index, menuItem);
        }

        /// <summary>
        /// Removal of a menu item
        /// </summary>
        /// <param name="menuItem"></param>
        public void Remove(DropDownMenuItem menuItem)
        {
            // Removes only the first occurrence, compared by reference since the item type has no
            // Equals override.
            List.Remove(menuItem);
        }

        /// <summary>
        /// True if menu item does exist in list
        /// </summary>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        public bool Contains(DropDownMenuItem menuItem)
        {
            return List.Contains(menuItem);
        }


        /// <summary>
        /// Returns index of a menu item
        /// </summary>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        public int IndexOf(DropDownMenuItem menuItem)
        {
            return List.IndexOf(menuItem);
        }

        /// <summary>
        /// Searches for item with specified name
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public DropDownMenuItem GetMenuItemByName(string strName)
        {
            // A depth-first search: an item's own name is tested before its submenu, then the next
            // sibling is tried. Returns the first match or null. The comparison is case-sensitive.
            for (int i = 0; i < this.Count; i++)
            {
                DropDownMenuItem item = this[i];
                if (item.Name == strName)
                    return item;

                // Recurses with no cycle guard, like rendering does.
                DropDownMenuItem subItem = item.SubItems.GetMenuItemByName(strName);
                if (subItem != null)
                    return subItem;
            }

            return null;
        } 
        #endregion
    }
}
