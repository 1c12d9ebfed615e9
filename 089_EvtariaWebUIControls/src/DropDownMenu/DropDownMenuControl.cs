using Evtaria.Web.Helper;
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Controls.DropDownMenu
{
    /// <summary>
    /// DropDownMenuControl
    /// </summary>
    [DefaultProperty("CssID"), ToolboxData("<{0}:DDMenuControl runat=server></{0}:DDMenuControl>")]
    [ToolboxBitmap(typeof(DropDownMenuControl), "Resources.element_copy.png")]
    public class DropDownMenuControl : WebControl
    {
        #region Constants
        /// <summary>
        /// Standard namespace of this components resources
        /// </summary>
        public const string STD_NAMESPACE = "Evtaria.Web.UI.Controls.DropDownMenu";
        /// <summary>
        /// Css id of menu's root element
        /// </summary>
        public const string CSS_ID_MENU = "menu";
        /// <summary>
        /// Id of the td element that is used to fix total width of menu
        /// </summary>
        private const string ID_TD_FORRIGHTMENUALIGN = "RightMenuAlignDummyTable"; 
        #endregion
        /// <summary>
        /// Menustyle
        /// </summary>
        public enum MenuType
        {
            /// <summary>
            /// Default dropdown menu
            /// </summary>
            Normal,
            /// <summary>
            /// A context menu
            /// </summary>
            Context,
        }

        /// <summary>
        /// Alignment of menu
        /// </summary>
        public enum MenuAlign
        {
            /// <summary>
            /// Left alignment
            /// </summary>
            Left,
            /// <summary>
            /// Right alignment
            /// </summary>
            Right
        }

        #region Vars

        /// <summary>
        ///  If true, WCH-Plugin is integrated
        /// </summary>
        public bool m_bIsWCHEnabled;

        /// <summary>
        /// Items
        /// </summary>
        private DropDownMenuItemList m_MenuItems;

        /// <summary>
        ///  Handler to verify the vilibility of menu items
        /// </summary>
        private VerifyMenuItemHandlerDelegate m_MenuItemHandlerDelegate;

        /// <summary>
        /// Css id of menu
        /// </summary>
        private string m_strCssID = "";

        /// <summary>
        /// Icon to use for submenu expand icon
        /// </summary>
        private string m_strSubmenuExpandIcon = "";

        /// <summary>
        /// Background image to use for submenu
        /// </summary>
        private string m_strSubmenuBackgroundImage = "";

        /// <summary>
        /// Bg color for menu item in mouse over condition
        /// </summary>
        private string m_strBgColorMenuItemOver = "#00638F";

        /// <summary>
        /// border color for menu item in mouse over condition
        /// </summary>
        private string m_strBorderColorMenuItemOver = "#004261";

        /// <summary>
        /// If true, the background image is also shown in the root menu
        /// </summary>
        private bool m_bBackImageInRoot = false;

        /// <summary>
        /// Menu type - Normal or ContextMenu
        /// </summary>
        private MenuType m_Type;
        /// <summary>
        /// Menu alignment
        /// </summary>
        private MenuAlign m_Align;
        #endregion

        #region Properties

        /// <summary>
        /// Css id of menu
        /// </summary>
        public string CssID
        {
            // Setting this to an empty string leaves the outer div of the menu without an id
            // attribute.
            get { return m_strCssID; }
            set { m_strCssID = value; }
        }

        /// <summary>
        /// If true, WCH-Plugin is integrated
        /// </summary>
        public bool IsWCHEnabled
        {
            // Only read in AddFileIncludesToPage, which runs from OnInit, so a change after OnInit
            // does not change which scripts are registered.
            get { return m_bIsWCHEnabled; }
            set { m_bIsWCHEnabled = value; }
        }

        /// <summary>
        /// Menu items
        /// </summary>
        public DropDownMenuItemList MenuItems
        {
            // A null list makes RenderContents fail on its Count check, so assign an empty list
            // rather than null.
            get { return m_MenuItems; }
            set { m_MenuItems = value; }
        }

        /// <summary>
        /// Handler for verification of vilibility of each menu item
        /// If not set, then all menu items are visible
        /// </summary>
        public VerifyMenuItemHandlerDelegate MenuItemHandlerDelegate
        {
            // There is no getter. GetMenuXml calls the handler for every item at every depth,
            // before it checks IsVisible.
            set { m_MenuItemHandlerDelegate = value; }
        }

        /// <summary>
        /// If true, the background image is also shown in the root menu
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public bool BackImageInRoot
        {
            get { return m_bBackImageInRoot; }
            set { m_bBackImageInRoot = value; }
        }

        /// <summary>
        /// Menu type - normal or contextmenu
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public MenuType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// Menu aligment
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public MenuAlign Align
        {
            get { return m_Align; }
            set { m_Align = value; }
        }

        /// <summary>
        /// Icon to use for submenu expand icon
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public string SubmenuExpandIcon
        {
            get { return m_strSubmenuExpandIcon; }
            set { m_strSubmenuExpandIcon = value; }
        }

        /// <summary>
        /// Background image to use for submenu
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public string SubmenuBackgroundImage
        {
            get { return m_strSubmenuBackgroundImage; }
            set { m_strSubmenuBackgroundImage = value; }
        }

        /// <summary>
        /// Bg-color which is applied to menu item in mouse over state
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public string BgColorMenuItemOver
        {
            get { return m_strBgColorMenuItemOver; }
            set { m_strBgColorMenuItemOver = value; }

        }

        /// <summary>
        /// Border color which is applied to menu item in mouse over state
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        public string BorderColorMenuItemOver
        {
            get { return m_strBorderColorMenuItemOver; }
            set { m_strBorderColorMenuItemOver = value; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Creates a menu control instance
        /// </summary>
        public DropDownMenuControl()
            : base()
        {
            m_MenuItems = new DropDownMenuItemList();
            // The root list id matches DropDownMenuItemList.CSS_ID_ROOTLIST.
            m_MenuItems.CssID = "evtaria";
            m_strCssID = CSS_ID_MENU;
        }

        /// <summary>
        ///  Creates a menu instance with WCH support
        /// </summary>
        /// <param name="bWCHEnabled"></param>
        public DropDownMenuControl(bool bWCHEnabled)
            : base()
        {
            // Same defaults as the parameterless constructor, plus the WCH flag.
            m_MenuItems = new DropDownMenuItemList();
            m_MenuItems.CssID = "evtaria";
            m_strCssID = CSS_ID_MENU;
            m_bIsWCHEnabled = bWCHEnabled;
        }

        /// <summary>
        /// Creates a menu using data from passed menu
        /// </summary>
        /// <param name="menu"></param>
        public DropDownMenuControl(DropDownMenuControl menu)
            : base()
        {
            // Only these fields are taken over. The item list is the same instance, so an item
            // added to either control appears in both.
            m_bBackImageInRoot = menu.m_bBackImageInRoot;
            m_bIsWCHEnabled = menu.m_bIsWCHEnabled;
            m_MenuItems = menu.m_MenuItems;
            m_strCssID = menu.m_strCssID;
            m_strSubmenuBackgroundImage = menu.m_strSubmenuBackgroundImage;
            m_strSubmenuExpandIcon = menu.m_strSubmenuExpandIcon;
        } 
        #endregion
        /// <summary>
        /// Validates if passed file exists on disk with passed url
        /// </summary>
        /// <param name="strFileUrl"></param>
        private void ValidateExternalFileOnDisk(string strFileUrl)
        {
            // WebResource.axd URLs are served from embedded resources and have no file on disk, so
            // MapPath is not applied to them.
            if (strFileUrl.Contains("WebResource.axd?"))
                return;
            // Needs a Page. A URL that MapPath rejects throws here before the existence check
            // runs.
            string strDiskFile = this.Page.Server.MapPath(strFileUrl);
            
            // A missing file stops the whole render with an exception instead of emitting a broken
            // image reference.
            if (!File.Exists(strDiskFile))
                throw new Exception("Following file could not be opened on disk: " + strDiskFile +
                    "! Maybe its Url has a typing error: " + strFileUrl +".");
        }


        /// <summary>
        /// Adds file module's js file to pending registration queue 
        /// If menu in WCH Mode, then add path to the WCHpluginDriverService.js on client side
        /// to include it dynamically later
        /// </summary>
        public void AddFileIncludesToPage()
        {
            // Keys equal to the resource names keep each include to one registration per page,
            // even with several menus.
            string strClientScript = "";
            string strIsWCHMode = "false";

            ////////////////////////////////////////////////////////////////////
            /// Js file necessary for ddmenu-control
            ////////////////////////////////////////////////////////////////////
            Page.ClientScript.RegisterClientScriptInclude
                ("Evtaria.Web.UI.Controls.DropDownMenu.scripts.ddmenu.js",
                Page.ClientScript.GetWebResourceUrl
               (GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.scripts.ddmenu.js"));

            // Registers the same script through ScriptManager so that it is also delivered on
            // partial postbacks.
            ScriptManager.RegisterClientScriptInclude
               (Page, GetType(),
               "Evtaria.Web.UI.Controls.DropDownMenu.scripts.ddmenu.js",
               Page.ClientScript.GetWebResourceUrl(GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.scripts.ddmenu.js"));


            ////////////////////////////////////////////////////////////////////
            /// Js file necessary for context menus
            ////////////////////////////////////////////////////////////////////
            Page.ClientScript.RegisterClientScriptInclude
                ("Evtaria.Web.UI.Controls.DropDownMenu.scripts.CContextMenu.js",
                Page.ClientScript.GetWebResourceUrl
               (GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.scripts.CContextMenu.js"));


            
            ////////////////////////////////////////////////////////////////////
            /// Js for WCHManager-class if in WCH-Mode
            ////////////////////////////////////////////////////////////////////
            if (IsWCHEnabled)
            {
                // The WCH manager script is included only in WCH mode. The "true" passed to
                // MenuInit below depends on it being present.
                Page.ClientScript.RegisterClientScriptInclude
                     ("Evtaria.Web.UI.Controls.DropDownMenu.scripts.CWCHManager.js",
                     Page.ClientScript.GetWebResourceUrl
                    (GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.scripts.CWCHManager.js"));

                ScriptManager.RegisterClientScriptInclude
                      (this.Page, GetType(),
                     "Evtaria.Web.UI.Controls.DropDownMenu.scripts.CWCHManager.js",
                     Page.ClientScript.GetWebResourceUrl(GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.scripts.CWCHManager.js"));

                // Inserted as a bare JavaScript literal into MenuInit(...), so it must stay the
                // text "true" or "false".
                strIsWCHMode = "true";
            }


            ///////////////////////////////////////////////////////////////////
            /// Startup script 1 for menu
            ///////////////////////////////////////////////////////////////////
            strClientScript = String.Format
                ("MenuInit({0});", strIsWCHMode);

            // Both init calls run for every menu, whatever its MenuType.
            strClientScript += "ContextMenuInit();";

            // The key includes the control ID, so each menu instance registers its own startup
            // script.
            Page.ClientScript.RegisterStartupScript
               (GetType(),
               ID + "_MenuStartup",
               strClientScript, true);

            // Same key as above, repeated for partial postbacks.
            ScriptManager.RegisterStartupScript
                (this.Page, GetType(),
               ID + "_MenuStartup",
               strClientScript, true);
        }

        #region Methods
        /// <summary>
        /// Override method of WebControl-class
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Scripts are registered in OnInit so they are queued before the page renders. In the
            // designer there is no live page to register them on.
            base.OnInit(e);
            if (DesignMode)
                return;

            AddFileIncludesToPage();
        }

        /// <summary>
        /// Method that is passed because of overriding. This method renders 
        /// the html code of the menu web control
        /// </summary>
        /// <param name="output"></param>
        protected override void RenderContents(HtmlTextWriter output)
        {
            // At design time a placeholder box is drawn instead of the menu.
            if (DesignMode)
            {
                output.Write(GetDesignTimeHtml());
                return;
            }

            //No html code rendered
            if (m_MenuItems.Count == 0)
                return;

            // Both lists are filled while the XML tree is built. The image list is collected but
            // not read again in this method.
            List<HiddenField> listHiddenFields = new List<HiddenField>();
            List<String> listImageUrlsToPreload = new List<string>();

            // The hash code only separates instances within one render. It is not stable between
            // requests, so client code should not store it.
            string id = GetHashCode().ToString();

            //Create xml document and Main data element
            XmlDocument xmlDocument = new XmlDocument();

            // The menu is assembled as an XML tree and written out as its InnerXml text. Attribute
            // values are therefore escaped by XmlDocument.
            XmlElement xmlDataElement = xmlDocument.CreateElement("div");
            xmlDataElement.SetAttribute("datafld", id);


            if (m_strCssID.Length > 0)
                xmlDataElement.SetAttribute("id", m_strCssID);

            if (CssClass.Length > 0)
                xmlDataElement.SetAttribute("class", CssClass);

            //current generation of xml node tree for menu
            XmlElement xmlMenuList = GetMenuXml(m_MenuItems, ref xmlDocument, ref listHiddenFields, ref listImageUrlsToPreload, output);

            // Overrides whatever id and class GetMenuXml set on the root ul from the same list, so
            // the result is identical.
            if (m_MenuItems.CssID.Length > 0)
                xmlMenuList.SetAttribute("id", m_MenuItems.CssID);

            if (m_MenuItems.CssClass.Length > 0)
                xmlMenuList.SetAttribute("class", m_MenuItems.CssClass);

            xmlDataElement.AppendChild(xmlMenuList);

            xmlDocument.AppendChild(xmlDataElement);


            //The hiddenFields of menu item have to be rendered explicitly since they are not div container
            //of whole html structure, so they are not rendered automatically by method overriding.
            foreach (HiddenField hfDo in listHiddenFields)
            {
                // Postback hidden fields go out before the menu markup. Their IDs are the item IDs
                // that DoPostAction is given.
                hfDo.RenderControl(output);
            }

            //Generate xml-formatted html-code and write this to output
            if (m_Align == MenuAlign.Left)
            {
                output.Write(xmlDocument.InnerXml);
            }
            //Align::Right only works well on IE7.. but renders a double border 
            //effect on other browsers than IE7
            else if (m_Align == MenuAlign.Right)
            {
                // Example: "RightMenuAlignDummyTable" + "12345678" gives the id of the empty left
                // cell. SetWidthOfMenuDiv reads this cell to size the menu.
                string strIdTable = ID_TD_FORRIGHTMENUALIGN + id;

                //Necesary to know the width of the menu beforhand !!!
                Table tableDummy = new Table();
                tableDummy.CellPadding = 0;
                tableDummy.CellSpacing = 0;

                TableRow tableRow = new TableRow();
                TableCell tableCell = new TableCell();
                tableCell.ID = strIdTable;
                tableRow.Cells.Add(tableCell);

                tableCell = new TableCell();
                // The menu markup sits in the second cell, so the empty first cell takes up the
                // remaining width and pushes the menu right.
                tableCell.Controls.Add(new LiteralControl(xmlDocument.InnerXml));
                tableRow.Cells.Add(tableCell);

                tableDummy.Rows.Add(tableRow);

                tableDummy.RenderControl(output);

                // The third argument is the same hash code that was written into the datafld
                // attribute.
                String strSetWidth =
                    String.Format("SetWidthOfMenuDiv('{0}','{1}','{2}');", m_strCssID, strIdTable,
                    GetHashCode().ToString());

                Page.ClientScript.RegisterStartupScript
                    (GetType(),
                    "MenuSetWidthScript" + GetHashCode().ToString(),
                    strSetWidth, true);
            }


            ///////////////////////////////////////////////////////////////////
            ///Bg-color properties not available in xslt
            ///////////////////////////////////////////////////////////////////
            string strJs =
                String.Format("m_strBgColorMenuItemOver = \"{0}\";m_strBorderColorMenuItemOver = \"{1}\";",
                m_strBgColorMenuItemOver, m_strBorderColorMenuItemOver);

            // Keyed by the script text's hash, so menus with identical colours register the script
            // only once. The last registered values win on the client.
            Page.ClientScript.RegisterStartupScript
               (strJs.GetType(),
               strJs.GetHashCode().ToString(),
               strJs, true);
        }

        /// <summary>
        /// Recursive method that generates the xml-formatted menu code
        /// </summary>
        /// <returns></returns>
        private XmlElement GetMenuXml(DropDownMenuItemList MenuItems, ref XmlDocument xmlDocument,
            ref List<HiddenField> listHiddenFields, ref List<String> listImageUrlsToPreload, HtmlTextWriter output)
        {
            String strStyle = "";
            String strSrc = "";

            // The style attribute starts out empty so the background style below can be appended
            // to it.
            XmlElement listElementUL = xmlDocument.CreateElement("ul");
            listElementUL.SetAttribute("style", "");

            if (MenuItems.CssID.Length > 0)
                listElementUL.SetAttribute("id", MenuItems.CssID);

            if (MenuItems.CssClass.Length > 0)
                listElementUL.SetAttribute("class", MenuItems.CssClass);

            // Sub lists get the background image when their ShowBackgroundImage flag is set.
            // BackImageInRoot forces it on every list, including the root.
            if ((MenuItems != m_MenuItems &&
                MenuItems.ShowBackgroundImage) || m_bBackImageInRoot)
            {
                if (m_strSubmenuBackgroundImage.Length > 0)
                {
                    ValidateExternalFileOnDisk(m_strSubmenuBackgroundImage);
                    strStyle = String.Format("background-image: url({0});", m_strSubmenuBackgroundImage);
                }
                else
                {
                    // Without a custom image, the embedded iconbg.gif is used.
                    strSrc = Page.ClientScript.GetWebResourceUrl
                        (GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.images.iconbg.gif");
                    strStyle = String.Format("background-image: url({0});", strSrc);
                }

                strStyle += "background-repeat: repeat-y;";

                // The attribute is always empty at this point, so no separator is ever added.
                if(listElementUL.Attributes["style"].Value.Length>0)
                    listElementUL.Attributes["style"].Value += ";";

                //Only the root menu element is expected not having to have a background image 
                listElementUL.Attributes["style"].Value += strStyle;
            }

            foreach (DropDownMenuItem DropDownItem in MenuItems)
            {
                ///////////////////////////////////////////////////////////////
                /// Verification if this element is available for this user
                ///////////////////////////////////////////////////////////////
                if (this.m_MenuItemHandlerDelegate != null)
                {
                    // An item the handler rejects is dropped together with its whole submenu.
                    if (m_MenuItemHandlerDelegate(DropDownItem) == false)
                        continue;
                }
                //If user doesn't have permissions menu item isn't included into output
                if (DropDownItem.IsVisible == false)
                    continue;

                XmlElement listItemElement = xmlDocument.CreateElement("li");

                // Later content goes inside the image div when there is one, otherwise straight
                // into the li.
                XmlNode elementForNextProperties = listItemElement;

                if (DropDownItem.ID.Length > 0)
                    listItemElement.SetAttribute("id", DropDownItem.ID);

                if (DropDownItem.CssClass.Length > 0)
                    listItemElement.SetAttribute("class", DropDownItem.CssClass);


                //If an image is set for an item, then it's always included into output
                //including a div element enclosing this image as background image
                if (DropDownItem.ImageUrl.Length > 0)
                {
                    // An item image is checked on disk through WebResourceHelper, not through this
                    // class's own check.
                    listImageUrlsToPreload.Add(DropDownItem.ImageUrl);

                    WebResourceHelper.GetInstance().ValidateExternalFileOnDisk
                        (DropDownItem.ImageUrl);

                    XmlElement imageListItemElement = xmlDocument.CreateElement("div");

                    strStyle = String.Format("background-image: url({0});", DropDownItem.ImageUrl);
                    // With an image set through the ImageUrl property, this gives
                    // "background-position: 2px 50%;".
                    strStyle += String.Format("background-position: {0} {1};",
                        DropDownItem.ImageHorizontalPosition, DropDownItem.ImageVerticalPosition);
                    strStyle += "background-repeat: no-repeat;";

                    imageListItemElement.SetAttribute("style", strStyle);

                    listItemElement.AppendChild(imageListItemElement);

                    elementForNextProperties = imageListItemElement;
                }

                //Adding a link or an action to call in JS
                if (DropDownItem.NavigateURL.Length > 0 ||
                    (DropDownItem.IsPostbackButton && DropDownItem.ID.Length > 0) ||
                    DropDownItem.EnableShowHideFunctionality)
                {
                    XmlElement listItemElementUrl = xmlDocument.CreateElement("a");
                    listItemElementUrl.InnerText = DropDownItem.Name;


                    string strJsAction = "";

                    if (DropDownItem.NavigateURL.Length > 0)
                    {
                        strJsAction = DropDownItem.NavigateURL;
                    }

                    if (DropDownItem.IsPostbackButton && DropDownItem.ID.Length > 0)
                    {
                        // An explicit NavigateURL takes precedence over the postback call. The
                        // hidden field is still created in that case.
                        if (strJsAction.Length == 0)
                        {
                            // Example: ID "Save" gives "JavaScript:DoPostAction('Save','Save');".
                            strJsAction = String.Format("JavaScript:DoPostAction('{0}','{0}');", DropDownItem.ID);
                        }

                        HiddenField hfDo = new HiddenField();

                        hfDo.ID = DropDownItem.ID;
                        listHiddenFields.Add(hfDo);
                    }

                    if (DropDownItem.EnableShowHideFunctionality)
                    {
                        // Show/hide takes priority over both the URL and the postback action,
                        // because it is assigned last. The name and alternative name are escaped
                        // for single-quoted strings.
                        strJsAction = String.Format
                                ("JavaScript:ShowHideElement('{0}','{1}','{2}','{3}','{4}','{5}');",
                                DropDownItem.ID, DropDownItem.IDElementShowHide,
                                DropDownItem.Name.Replace("\\", "\\\\").Replace("'", "\\'"),
                                DropDownItem.AlternativeName.Replace("\\", "\\\\").Replace("'", "\\'"),
                                DropDownItem.ImageUrl, DropDownItem.AlternativeImageUrl);
                    }

                    listItemElementUrl.SetAttribute("href", strJsAction);

                    //Add custom attributes
                    foreach (string sAttr in DropDownItem.Attributes.AllKeys)
                    {
                        // Custom attributes are applied after href, so a custom "href" replaces
                        // it. A later "class" or "style" may be overwritten by the submenu styling
                        // below.
                        listItemElementUrl.SetAttribute(sAttr, DropDownItem.Attributes[sAttr]);
                    }


                    // The expand arrow is drawn only on items below the root. Root items that have
                    // submenus keep their plain style.
                    if (DropDownItem.SubItems.Count > 0 &&
                        MenuItems != this.m_MenuItems)
                    {
                        listItemElementUrl.SetAttribute("class", DropDownMenuItem.CSS_CLASS_FOR_SUBMENU);

                        strStyle = "";

                        if (m_strSubmenuExpandIcon.Length > 0)
                        {
                            ValidateExternalFileOnDisk(m_strSubmenuExpandIcon);
                            strStyle = String.Format("background-image: url({0});", m_strSubmenuExpandIcon);
                        }
                        else
                        {
                            strSrc = Page.ClientScript.GetWebResourceUrl
                                (GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.images.arrow-b.gif");
                            strStyle = String.Format("background-image: url({0});", strSrc);
                        }

                        strStyle += String.Format("background-position: right;");
                        strStyle += "background-repeat: no-repeat;";

                        // Placeholder items with "#" as their URL get a fixed grey text colour.
                        if (DropDownItem.NavigateURL == "#")
                            strStyle += "color: #454545;";

                        listItemElementUrl.SetAttribute("style", strStyle);
                    }

                    elementForNextProperties.AppendChild(listItemElementUrl);
                }

                //PlaceHolder control is used.. all other controls are converted into xml tree
                //by using a simple workaround
                if (DropDownItem.Controls.Count > 0)
                {
                    foreach (Control tag in DropDownItem.Controls)
                    {
                        XmlElement div = xmlDocument.CreateElement("div");

                        //Insert control as xml using this workaround - ugly!!!!
                        StringWriter sw = new StringWriter();
                        XhtmlTextWriter tw = new XhtmlTextWriter(sw);
                        // Each control must render well-formed XHTML. A control whose output does
                        // not parse as one XML document is skipped without any notice.
                        tag.RenderControl(tw);
                        XmlDocument tempDoc = new XmlDocument();
                        try
                        {
                            tempDoc.LoadXml(sw.ToString());
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        // Assigning InnerXml reparses the text into this document, because nodes
                        // from tempDoc cannot be appended directly.
                        div.InnerXml = tempDoc.OuterXml;

                        elementForNextProperties.AppendChild(div);
                    }
                }

                listElementUL.AppendChild(listItemElement);

                if (DropDownItem.SubItems.Count > 0)
                {
                    // Recursion follows SubItems with no depth or cycle guard. A list that
                    // contains itself never ends.
                    XmlElement menuList = GetMenuXml(DropDownItem.SubItems, ref xmlDocument, ref listHiddenFields, ref listImageUrlsToPreload, output);

                    // A submenu whose items are all filtered out is left out rather than rendered
                    // as an empty ul.
                    if (menuList.ChildNodes.Count > 0)
                        listItemElement.AppendChild(menuList);
                }
            }

            return listElementUL;
        }

        /// <summary>
        /// Returns the html shown at design time
        /// </summary>
        /// <returns></returns>
        public string GetDesignTimeHtml()
        {
            // Fixed markup that is independent of any property.
            return "<div style='background-color:gray;color:navy;font-weight:bold;'>\r\n                        DropDownMenu</div>";
        }
        #endregion
        #region Types
        /// <summary>
        /// Definition of delegate that is used to test for each item if it should be visible or not
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public delegate bool VerifyMenuItemHandlerDelegate(DropDownMenuItem item);
        #endregion
    }
}
