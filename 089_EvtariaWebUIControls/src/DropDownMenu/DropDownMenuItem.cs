using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.DropDownMenu
{
    /// <summary>
    /// Item of a dropdown menu
    /// </summary>
    public class DropDownMenuItem
    {
        /// <summary>
        /// Css class name for submenu
        /// </summary>
        public const string CSS_CLASS_FOR_SUBMENU = "submenu";

        /// <summary>
        /// Name
        /// </summary>
        private string m_strName = "";

        /// <summary>
        /// Obj Ref
        /// </summary>
        private object m_Ref;

        /// <summary>
        ///  Css class of menu item
        /// </summary>
        private string m_strCssClass = "";

        /// <summary>
        /// Id of menu
        /// </summary>
        private string m_strID = "";

        /// <summary>
        /// If true, than item is a button and postback is done, default is false
        /// </summary>
        private bool m_bIsPostbackButton = false;

        /// <summary>
        /// If true, then the functionality to show/hide contained text by using
        /// its container div id's is available.
        /// </summary>
        private bool m_bEnableShowHideFunctionality = false;

        /// <summary>
        /// Navigation url or javascript call
        /// </summary>
        private string m_strUrl = "";

        /// <summary>
        /// Submenu
        /// </summary>
        private DropDownMenuItemList m_SubItems = new DropDownMenuItemList();

        /// <summary>
        /// If set, then other controls than plain text and hyperlink are possible
        /// </summary>
        private List<Control> m_Controls = new List<Control>();

        /// <summary>
        /// Path to image to use for this item
        /// </summary>
        private string m_strImageUrl = "";

        /// <summary>
        /// Path of alternative image to show if set
        /// </summary>
        private string m_strAlternativeImageUrl = "";

        /// <summary>
        /// Name of alternative item, that is shown if option shown above
        /// </summary>
        private string m_strAlternativeName = "";

        /// <summary>
        /// ID of element that contains the text that is shown/hiden
        /// </summary>
        private string m_strIDElementShowHide = "";

        /// <summary>
        /// Horizontal position of image
        /// </summary>
        private string m_strHorizontalPosition = "";
        /// <summary>
        /// Vertical position of image
        /// </summary>
        private string m_strVerticalPosition = "";

        /// <summary>
        /// If visible, then item will be added to output
        /// </summary>
        private bool m_bVisible = true;

        /// <summary>
        /// Custom attributes
        /// </summary>
        private NameValueCollection m_Attributes = null;


        #region Properties
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Used as the anchor text, in ShowHideElement arguments, and as the lookup key in
            // GetMenuItemByName.
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// Object reference
        /// </summary>
        public object Ref
        {
            // Not used for rendering. It lets the visibility handler or the caller link an item to
            // its own data.
            get { return m_Ref; }
            set { m_Ref = value; }
        }

        /// <summary>
        /// Css class name of menu item
        /// </summary>
        public string CssClass
        {
            get { return m_strCssClass; }
            set { m_strCssClass = value; }
        }

        /// <summary>
        /// Menu item id
        /// </summary>
        public string ID
        {
            // Serves as the li id, the postback hidden field ID, and the first ShowHideElement
            // argument. Postback output is suppressed when it is empty.
            get { return m_strID; }
            set { m_strID = value; }
        }

        /// <summary>
        /// Url to call if clicked
        /// </summary>
        public string NavigateURL
        {
            // Used directly as the href. The value "#" also triggers the grey colour on submenu
            // items.
            get { return m_strUrl; }
            set { m_strUrl = value; }
        }

        /// <summary>
        /// Submenu
        /// </summary>
        public DropDownMenuItemList SubItems
        {
            // Never null by default. A null assigned here makes GetMenuXml and GetMenuItemByName
            // throw.
            get { return m_SubItems; }
            set { m_SubItems = value; }
        }

        /// <summary>
        /// Controls
        /// </summary>
        public List<Control> Controls
        {
            // Each control is rendered to text and reparsed as XML during menu rendering, so it
            // must produce well-formed XHTML.
            get { return m_Controls; }
            set { m_Controls = value; }
        }
        #region Property:ImageUrl
        /// <summary>
        /// Url to the image set
        /// </summary>
        public string ImageUrl
        {
            get { return m_strImageUrl; }
            set 
            {
                // Setting the image always resets the position to 2px / 50%. Set the position
                // properties after ImageUrl, or they are lost.
                m_strImageUrl = value;
                m_strHorizontalPosition = "2px";
                m_strVerticalPosition = "50%";
            }
        } 
        #endregion

        #region Property:AlternativeImageUrl
        /// <summary>
        /// Url to alternative image
        /// </summary>
        public string AlternativeImageUrl
        {
            // Passed only to ShowHideElement for the alternate state, and not checked on disk.
            get { return m_strAlternativeImageUrl; }
            set { m_strAlternativeImageUrl = value; }
        } 
        #endregion

        #region Property:AlternativeName
        /// <summary>
        /// Name of alternative item
        /// </summary>
        public string AlternativeName
        {
            // The text ShowHideElement switches to in the alternate state.
            get { return m_strAlternativeName; }
            set { m_strAlternativeName = value; }
        } 
        #endregion

        #region Property:IDElementShowHide
        /// <summary>
        /// Id of element show/hide
        /// </summary>
        public string IDElementShowHide
        {
            // Id of the page element that ShowHideElement toggles.
            get { return m_strIDElementShowHide; }
            set { m_strIDElementShowHide = value; }
        } 
        #endregion

        /// <summary>
        /// Horizontal position of image
        /// </summary>
        public string ImageHorizontalPosition
        {
            get { return m_strHorizontalPosition; }
            set { m_strHorizontalPosition = value; }
        }

        /// <summary>
        ///  Vertical position of image
        /// </summary>
        public string ImageVerticalPosition
        {
            get { return m_strVerticalPosition; }
            set { m_strVerticalPosition = value; }
        }

        #region Property:IsVisible
        /// <summary>
        /// If visible, then item will be added to output
        /// </summary>
        public bool IsVisible
        {
            // Checked after the visibility handler. Either one can drop the item and its submenu.
            get { return m_bVisible; }
            set { m_bVisible = value; }
        } 
        #endregion

        /// <summary>
        /// If true, than item is a button and postback is done, default is false
        /// </summary>
        public bool IsPostbackButton
        {
            // Ignored unless ID is non-empty.
            get { return m_bIsPostbackButton; }
            set { m_bIsPostbackButton = value; }
        }

        /// <summary>
        /// If true, then the functionality to show/hide contained text by using
        /// its container div id's is available.
        /// </summary>
        public bool EnableShowHideFunctionality
        {
            // Overrides both NavigateURL and postback as the anchor's href.
            get { return m_bEnableShowHideFunctionality; }
            set { m_bEnableShowHideFunctionality = value; }
        }

        /// <summary>
        /// Collection of custom attributes
        /// </summary>
        public NameValueCollection Attributes
        {
            get
            {
                // Created on first access so that items without custom attributes allocate
                // nothing.
                if (m_Attributes == null)
                    m_Attributes = new NameValueCollection();

                return m_Attributes;
            }
        } 
        #endregion

        #region Constructor
        /// <summary>
        /// Minimal constructor
        /// </summary>
        public DropDownMenuItem()
        {
        }

        /// <summary>
        /// Constructor that adds name and url
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        public DropDownMenuItem(string strName, string strUrl)
        {
            m_strName = strName;
            m_strUrl = strUrl;
        }

        /// <summary>
        /// Constructor that adds name, url and image url
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        /// <param name="strImageUrl"></param>
        public DropDownMenuItem(string strName, string strUrl, string strImageUrl)
        {
            m_strName = strName;
            m_strUrl = strUrl;
            // Goes through the property, so the default image position is also set.
            ImageUrl = strImageUrl;
        }

        /// <summary>
        /// Constructor that adds name, url, image url and object reference 
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        /// <param name="strImageUrl"></param>
        /// <param name="objRef"></param>
        public DropDownMenuItem(string strName, string strUrl, string strImageUrl,object objRef)
        {
            m_strName = strName;
            m_strUrl = strUrl;
            ImageUrl = strImageUrl;
            m_Ref = objRef;
        }

        /// <summary>
        /// Constructor that adds name, image url, menu item id for html and indication
        /// that this item is a postback button
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strImageUrl"></param>
        /// <param name="strID"></param>
        /// <param name="bIsPostbackButton"></param>
        public DropDownMenuItem(string strName, string strImageUrl, string strID,bool bIsPostbackButton)
        {
            m_strName = strName;
            // A null image URL here makes GetMenuXml throw on its Length check, so pass "" when
            // there is no image.
            ImageUrl = strImageUrl;
            m_strID = strID;
            m_bIsPostbackButton = bIsPostbackButton;
        }

        /// <summary>
        /// Constructor that adds name,
        /// id of element to show or hide and indication
        /// that this item is a show/hide functionality enables button
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strID"></param>
        /// <param name="bEnableShowHideFunctionality"></param>
        public DropDownMenuItem(string strName, string strID, bool bEnableShowHideFunctionality)
        {
            // No URL and no image. The anchor comes from the show/hide flag.
            m_strName = strName;
            m_strID = strID;
            m_bEnableShowHideFunctionality = bEnableShowHideFunctionality;
        }

        /// <summary>
        /// Constructor that adds name, url, image url, css class and css id
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        /// <param name="strImageUrl"></param>
        /// <param name="strCssClass"></param>
        /// <param name="strCssID"></param>
        public DropDownMenuItem(string strName, string strUrl, string strImageUrl,
            string strCssClass, string strCssID)
        {
            m_strName = strName;
            m_strCssClass = strCssClass;
            // The "CssID" argument becomes the item ID, with the same postback and show/hide
            // roles.
            m_strID = strCssID;
            m_strUrl = strUrl;
            ImageUrl = strImageUrl;
        }

        /// <summary>
        /// Constructor that adds name, url and submenu
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        /// <param name="SubItems"></param>
        public DropDownMenuItem(string strName, string strUrl, DropDownMenuItemList  SubItems)
        {
            // The passed list is stored by reference, not copied, and must not be null.
            m_SubItems = SubItems;
            m_strName = strName;
            m_strUrl = strUrl;
        }

        /// <summary>
        /// Constructor that adds name, url, image url and submenu 
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        /// <param name="strImageUrl"></param>
        /// <param name="SubItems"></param>
        public DropDownMenuItem(string strName, string strUrl, string strImageUrl, DropDownMenuItemList SubItems)
        {
            m_SubItems = SubItems;
            m_strName = strName;
            m_strUrl = strUrl;
            ImageUrl = strImageUrl;
        }

        /// <summary>
        /// Constructor that adds name, url, css class, css id and submenu
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        /// <param name="SubItems"></param>
        /// <param name="strCssClass"></param>
        /// <param name="strCssID"></param>
        public DropDownMenuItem(string strName, string strUrl, DropDownMenuItemList SubItems,
            string strCssClass, string strCssID)
        {
            m_SubItems = SubItems;
            m_strName = strName;
            m_strCssClass = strCssClass;
            m_strID = strCssID;
            m_strUrl = strUrl;
        }

        /// <summary>
        /// Constructor that adds name, url, image url, submenu, css class and css id
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strUrl"></param>
        /// <param name="strImageUrl"></param>
        /// <param name="SubItems"></param>
        /// <param name="strCssClass"></param>
        /// <param name="strCssID"></param>
        public DropDownMenuItem(string strName, string strUrl, string strImageUrl, DropDownMenuItemList SubItems,
            string strCssClass, string strCssID)
        {
            m_SubItems = SubItems;
            m_strName = strName;
            m_strCssClass = strCssClass;
            m_strID = strCssID;
            m_strUrl = strUrl;
            ImageUrl = strImageUrl;
        }
        #endregion

    }
}
