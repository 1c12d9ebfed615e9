/*
 * Renders a hierarchical drop-down menu as nested ul/li markup inside a div, and wires the client
 * scripts and stylesheets it needs into the page. AddFileIncludesToPage adds header includes,
 * chosen by browser type and major version, and registers a startup call to MenuInit and
 * ContextMenuInit; OnInit, several constructors, and the Page and stylesheet setters all call it.
 * RenderContents walks the MenuItems tree through the recursive GetMenuXml, which builds XML
 * elements, collects hidden fields for postback items and filters items through an optional
 * delegate. Standard postback links call back into RaisePostBackEvent, which raises
 * MenuItemClicked with the item ID. DDMenuItem holds each item's text, link, image, postback and
 * show/hide settings plus its own sub-item list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Evtaria.Web.UI.Controls.DropDownMenu 
{ 
    /// <summary>
    /// Makes CssID the designer's default property and supplies the tag markup the toolbox inserts
    /// when the control is dropped on a page.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(DDMenuControl), "Resources.element_copy.png"), DefaultProperty("CssID"), ToolboxData("<{0}:DDMenuControl runat=server></{0}:DDMenuControl>")] 
    public class DDMenuControl : System.Web.UI.WebControls.WebControl, System.Web.UI.IPostBackEventHandler
    {
        /// <summary>
        /// Raised from RaisePostBackEvent only when a handler is attached; the event arguments
        /// carry the ID of the clicked item.
        /// </summary>
        public event MenuItemClickedDelegate MenuItemClicked;

        public const string STD_NAMESPACE       = "Evtaria.Web.UI.Controls.DropDownMenu";
        /// <summary>
        /// Default id of the outer div; the parameterised constructors assign it, and the copy
        /// constructor takes the source's id instead.
        /// </summary>
        public const string CSS_ID_MENU         = "menu";
        /// <summary>
        /// Prefix for the id of the empty left table cell used for right alignment; the control's
        /// hash code is appended so each menu instance gets its own cell id.
        /// </summary>
        private const string ID_TD_FORRIGHTMENUALIGN = "RightMenuAlignDummyTable";
        
        /// <summary>
        /// Set once a skin has been applied, so RenderContents applies it at most once per
        /// instance.
        /// </summary>
        private bool        m_bStylesheetApplied;
        /// <summary>
        /// Backing field for Page; when null, the Page getter fills it from the current HTTP
        /// handler.
        /// </summary>
        private Page        m_Page;
        /// <summary>
        /// Sent lower-cased as the second MenuInit argument, so it must be set before
        /// AddFileIncludesToPage runs to have any effect.
        /// </summary>
        private bool        m_bReinitialize = false;
        /// <summary>
        /// Only matters for browsers whose type contains "IE" with major version 6 or lower: then
        /// the CWCHManager script is included and MenuInit receives true.
        /// </summary>
        public  bool        m_bIsWCHEnabled;
        /// <summary>
        /// Root item list; RenderContents writes nothing at all when it is empty.
        /// </summary>
        private MenuItemList m_MenuItems;
        /// <summary>
        /// When true, every rendered li gets noBorderMod="1".
        /// </summary>
        public bool NoBorderMod { get; set; }
        /// <summary>
        /// When true, every rendered li gets noPaddingMod="1".
        /// </summary>
        public bool NoPaddingMod { get; set; }
        
        /// <summary>
        /// Optional filter used by GetMenuXml: when set, an item for which it returns false is
        /// skipped together with its whole subtree. Null lets every item through.
        /// </summary>
        private VerifyMenuItemHandlerDelegate    m_MenuItemHandlerDelegate = null;
        /// <summary>
        /// When true, every ul in the menu, the root included, gets the submenu background image,
        /// whatever its ShowBackgroundImage says.
        /// </summary>
        private bool        m_bBackImageInRoot;
        private MenuType    m_Type;
        /// <summary>
        /// Left writes the menu markup directly; Right wraps it in a full-width table and registers
        /// a width script.
        /// </summary>
        private MenuAlign   m_Align;

        #region Properties
        

        /// <summary>
        /// The getter resolves the page lazily by casting HttpContext.Current.Handler, so it needs
        /// a live request whose handler is a Page. The setter re-runs AddFileIncludesToPage against
        /// the new page.
        /// </summary>
        public override Page Page
        {
            get
            {
                if (m_Page == null)
                    m_Page = (System.Web.UI.Page)System.Web.HttpContext.Current.Handler;
                return m_Page;
            }
            set { m_Page = value;
                  AddFileIncludesToPage();
                }
        }

        /// <summary>
        /// Id of the outer div; an empty string leaves the id out. It is also the first argument of
        /// SetWidthOfMenuDiv for right-aligned menus.
        /// </summary>
        public string CssID
        {
            get { return m_strCssID; }
            set { m_strCssID = value; }
        }

        /// <summary>
        /// Because OnInit calls AddFileIncludesToPage, setting this after Init only affects later
        /// calls. Those later calls register under the same "MenuScript" key, which the page has
        /// already taken.
        /// </summary>
        public bool Reinitialize
        {
            get { return m_bReinitialize; }
            set { m_bReinitialize = value; }
        }

        public bool IsWCHEnabled { set { m_bIsWCHEnabled = value; } get { return m_bIsWCHEnabled; } }

        /// <summary>
        /// Replacing the list swaps the whole tree; the new list's CssID and CssClass then become
        /// the id and class of the root ul.
        /// </summary>
        public MenuItemList MenuItems { set { m_MenuItems = value; } get { return m_MenuItems; } }

        /// <summary>
        /// Write-only; null disables filtering in GetMenuXml.
        /// </summary>
        public VerifyMenuItemHandlerDelegate   MenuItemHandlerDelegate { set { m_MenuItemHandlerDelegate= value;} }

        /// <summary>
        /// Starts empty, but every constructor except the copy constructor overwrites it with
        /// CSS_ID_MENU.
        /// </summary>
        private string      m_strCssID                  = "";
        private string      m_strStyleSheet             = "";
        private string      m_strStyleSheetNonIE        = "";
        private string      m_strStyleSheetIE           = "";
        private string      m_strStyleSheetIE7          = "";
        private string      m_strSubmenuExpandIcon      = "";
        private string      m_strSubmenuBackgroundImage = "";
        /// <summary>
        /// Default hover colours, sent to the browser as global script variables by RenderContents
        /// and SetScriptFromRender.
        /// </summary>
        private string      m_strBgColorMenuItemOver    = "#00638F";
        private string      m_strBorderColorMenuItemOver= "#004261";
        /// <summary>
        /// Text colour added to links of expandable submenu items whose NavigateURL is exactly "#".
        /// </summary>
        private string      m_strLinkColorExpandableMenu= "#454545";
        /// <summary>
        /// Accumulates the script text built by AddFileIncludesToPage, RenderContents and
        /// SetScriptFromRender. It is never cleared, so each call appends another copy.
        /// </summary>
        private string      m_strScriptsForRegistration = "";

        /// <summary>
        /// Each of the four stylesheet setters runs the whole include pass again, re-adding any
        /// file the helper does not report as included and retrying the MenuScript registration.
        /// </summary>
        [Category("Layout")]
        public string   StyleSheetMain
        {
            get { return m_strStyleSheet; }
            set { m_strStyleSheet = value;
            AddFileIncludesToPage();
            }
        }
        
        /// <summary>
        /// Only consulted when the browser type does not contain "IE".
        /// </summary>
        [Category("Layout")]
        public  string      StyleSheetNonIE
        {
            get { return m_strStyleSheetNonIE; }
            set { m_strStyleSheetNonIE = value;
                    AddFileIncludesToPage();
                }
        }
        
        /// <summary>
        /// Only consulted for "IE" browsers with major version 6 or lower.
        /// </summary>
        [Category("Layout")]
        public  string      StyleSheetIE
        {
            get { return m_strStyleSheetIE; }
            set { m_strStyleSheetIE = value;
                  AddFileIncludesToPage();
            }
        }

        /// <summary>
        /// Only consulted for "IE" browsers with major version 7 or higher.
        /// </summary>
        [Category("Layout")]
        public  string      StyleSheetIE7
        {
            get { return m_strStyleSheetIE7; }
            set { m_strStyleSheetIE7 = value;
                  AddFileIncludesToPage();
            }
        }

        

        [Category("Appearance")]
        public bool    BackImageInRoot
        {
            get { return m_bBackImageInRoot; }
            set { m_bBackImageInRoot = value; }
        }

        [Category("Appearance")]
        public MenuType    Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        
        [Category("Appearance")]
        public MenuAlign   Align
        {
            get { return m_Align; }
            set { m_Align = value; }
        }
        
        /// <summary>
        /// When empty, the embedded arrow-b.gif is used. When set, the URL is checked on disk
        /// during rendering, and rendering throws if the file is missing, unless the URL contains
        /// "WebResource.axd?".
        /// </summary>
        [Category("Appearance")]
        public string      SubmenuExpandIcon
        {
            get {return m_strSubmenuExpandIcon;}
            set { m_strSubmenuExpandIcon = value; }
        }
        
        /// <summary>
        /// When empty, the embedded iconbg.gif is used. A set URL goes through the same disk check
        /// as SubmenuExpandIcon.
        /// </summary>
        [Category("Appearance")]
        public string      SubmenuBackgroundImage
        {
            get {return m_strSubmenuBackgroundImage;}
            set { m_strSubmenuBackgroundImage = value; }
        }
        
        [Category("Appearance")]
        public string      BgColorMenuItemOver
        {
            get { return m_strBgColorMenuItemOver; }
            set { m_strBgColorMenuItemOver = value; }
        }

        [Category("Appearance")]
        public string      BorderColorMenuItemOver
        {
            get { return m_strBorderColorMenuItemOver; }
            set { m_strBorderColorMenuItemOver = value; }
        }
        

        [Category("Appearance")]
        public string      LinkColorExpandableMenu
        {
            get { return m_strLinkColorExpandableMenu; }
            set { m_strLinkColorExpandableMenu = value; }
        }

        /// <summary>
        /// Read-only view of the accumulated script text described at m_strScriptsForRegistration.
        /// </summary>
        public string ScriptsForRegistration
        {
            get { return m_strScriptsForRegistration; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Does not touch the page, so the includes are added later, when OnInit runs.
        /// </summary>
        public DDMenuControl()
        {
            m_MenuItems         = new MenuItemList();
            m_MenuItems.CssID   = "evtaria";
            m_strCssID          = CSS_ID_MENU;
        }

        /// <summary>
        /// Calls AddFileIncludesToPage immediately. That resolves Page from HttpContext.Current and
        /// writes into Page.Header, so it needs a running page request with a server-side head.
        /// </summary>
        public DDMenuControl(bool bWCHEnabled)
        {
            m_MenuItems         = new MenuItemList();
            m_MenuItems.CssID   = "evtaria";
            m_strCssID          = CSS_ID_MENU;

            m_bIsWCHEnabled = bWCHEnabled;
            AddFileIncludesToPage();
        }

        /// <summary>
        /// The page is stored before AddFileIncludesToPage runs, so the includes go into this
        /// page's header rather than the current handler's.
        /// </summary>
        public DDMenuControl(Page page, bool bWCHEnabled)
        {
            m_MenuItems         = new MenuItemList();
            m_MenuItems.CssID   = "evtaria";
            m_strCssID          = CSS_ID_MENU;
            m_Page              = page;
            m_bIsWCHEnabled     = bWCHEnabled;

            AddFileIncludesToPage();
        }

        /// <summary>
        /// Shares the source's MenuItemList instance rather than building a new one, so item
        /// changes show up in both menus. Fields not assigned here, such as the hover colours,
        /// Align and Type, keep their defaults. No includes are added.
        /// </summary>
        public DDMenuControl(DDMenuControl menu)
        {
            m_bBackImageInRoot          = menu.m_bBackImageInRoot;
            m_bIsWCHEnabled             = menu.m_bIsWCHEnabled;
            m_MenuItems                 = menu.m_MenuItems;
            m_Page                      = menu.m_Page;
            m_strCssID                  = menu.m_strCssID;
            m_strStyleSheet             = menu.m_strStyleSheet;
            m_strStyleSheetIE           = menu.m_strStyleSheetIE;
            m_strStyleSheetNonIE        = menu.m_strStyleSheetNonIE;
            m_strSubmenuBackgroundImage = menu.m_strSubmenuBackgroundImage;
            m_strSubmenuExpandIcon      = menu.m_strSubmenuExpandIcon;
        }
        #endregion

        #region Methods
        /// <summary>
        /// URLs containing "WebResource.axd?" are embedded resources with no file of their own and
        /// are skipped. Any other URL is mapped to a physical path, and a plain Exception naming
        /// both paths is thrown if no file exists there.
        /// </summary>
        private void ValidateExternalFileOnDisk(string strFileUrl)
        {
            if(strFileUrl.Contains("WebResource.axd?"))
                return;

            string strPhysicalPath = Page.Server.MapPath(strFileUrl);
            if(!File.Exists(strPhysicalPath))
                throw new Exception("Following file could not be opened on disk: " + strPhysicalPath + "! Maybe its Url has a typing error: " + strFileUrl + ".");
        }

        /// <summary>
        /// For each file, the helper resolves the URL, falling back to the embedded resource name,
        /// and a tag is added to Page.Header only when the helper does not report it as already
        /// included. This keeps files from being duplicated across several menus or repeated calls.
        /// Page.Header must exist, so the page needs a head with runat=server.
        /// </summary>
        public void AddFileIncludesToPage()
        {
            string strScriptTag;
            // Becomes "true" only if this very call adds the CWCHManager tag; a later call that
            // finds it already included leaves it "false".
            string bUseWCHManager = "false";

            string  strExternalWebFileUrl = "";
            
            // The script URL starts empty, so the helper has only the resource name to work from.
            Evtaria.Web.Helper.WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref strExternalWebFileUrl, this.GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.scripts.ddmenu.js");
            if (!Evtaria.Web.Helper.WebResourceHelper.GetInstance().IsExternalFileIncluded(strExternalWebFileUrl))
            {
                strScriptTag  = "<script language=\"javascript\" type=\"text/javascript\" src=\"" + strExternalWebFileUrl + "\"></script>";
                Page.Header.Controls.Add(new LiteralControl(strScriptTag));
            }

            // The context-menu script is registered by the helper itself rather than through a
            // header tag.
            Evtaria.Web.Helper.WebResourceHelper.GetInstance().RegisterClientScriptInclude("scripts.CContextMenu.js");

            // Include CSS-file
            Evtaria.Web.Helper.WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strStyleSheet, this.GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.styles.ddmenu.css");
            if (!Evtaria.Web.Helper.WebResourceHelper.GetInstance().IsExternalFileIncluded(m_strStyleSheet))
            {   
                strScriptTag  = "<style type=\"text/css\" media=\"screen, tv, projection\">@import \"" + m_strStyleSheet + "\";</style>";
                Page.Header.Controls.Add(new LiteralControl(strScriptTag));
            }

            // Include CSS-file
            if (!HttpContext.Current.Request.Browser.Type.Contains("IE"))
            {
                Evtaria.Web.Helper.WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strStyleSheetNonIE, this.GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.styles.ddmenuNonIE.css");
                if (!Evtaria.Web.Helper.WebResourceHelper.GetInstance().IsExternalFileIncluded(m_strStyleSheetNonIE))
                {
                    strScriptTag = "<style type=\"text/css\" media=\"screen, tv, projection\">@import \"" + m_strStyleSheetNonIE + "\";</style>";
                    Page.Header.Controls.Add(new LiteralControl(strScriptTag));
                }
            }
            else
            {
                if (HttpContext.Current.Request.Browser.MajorVersion <= 6)
                {
                    Evtaria.Web.Helper.WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strStyleSheetIE, this.GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.styles.ddmenuIE.css");
                    if (!Evtaria.Web.Helper.WebResourceHelper.GetInstance().IsExternalFileIncluded(m_strStyleSheetIE))
                    {
                        strScriptTag = "<style type=\"text/css\" media=\"screen, tv, projection\">@import \"" + m_strStyleSheetIE + "\";</style>";
                        Page.Header.Controls.Add(new LiteralControl(strScriptTag));
                    }


                    // Include JS-file
                    if (m_bIsWCHEnabled)
                    {
                        string strExternalWCH = "";
                        Evtaria.Web.Helper.WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref strExternalWCH, this.GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.scripts.CWCHManager.js");
                        if (!Evtaria.Web.Helper.WebResourceHelper.GetInstance().IsExternalFileIncluded(strExternalWCH))
                        {
                            strScriptTag = "<script language=\"javascript\" type=\"text/javascript\" src=\"" + strExternalWCH + "\"></script>";
                            Page.Header.Controls.Add(new LiteralControl(strScriptTag));

                            bUseWCHManager = "true";
                        }
                    }
                }
                else if (HttpContext.Current.Request.Browser.MajorVersion >= 7)
                {
                    Evtaria.Web.Helper.WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strStyleSheetIE7, this.GetType(), "Evtaria.Web.UI.Controls.DropDownMenu.styles.ddmenuIE7.css");
                    if (!Evtaria.Web.Helper.WebResourceHelper.GetInstance().IsExternalFileIncluded(m_strStyleSheetIE7))
                    {
                        strScriptTag = "<style type=\"text/css\" media=\"screen, tv, projection\">@import \"" + m_strStyleSheetIE7 + "\";</style>";
                        Page.Header.Controls.Add(new LiteralControl(strScriptTag));
                    }
                }
            }

            // Example: with the CWCHManager script just added and Reinitialize false, this yields
            // "MenuInit(true, false);ContextMenuInit();". ToLower turns "False" into a valid
            // script literal.
            strScriptTag = string.Format("MenuInit({0}, {1});", bUseWCHManager, Reinitialize.ToString().ToLower());
            strScriptTag += "ContextMenuInit();";

            // The key is fixed per control type, and the page ignores a second registration under
            // the same type and key. With several menus, or repeated calls, only the first call's
            // script is emitted.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "MenuScript", strScriptTag, true);

            // Appended even when the registration above was ignored as a duplicate.
            m_strScriptsForRegistration += strScriptTag;
        }

        /// <summary>
        /// Records that a skin was applied, so RenderContents does not apply it again.
        /// </summary>
        public override void ApplyStyleSheetSkin(System.Web.UI.Page page)
        {
            base.ApplyStyleSheetSkin(page);
            m_bStylesheetApplied = true;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Skipped in the designer, where the include logic's dependence on HttpContext.Current and
        /// Page.Header cannot be met.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {   
            base.OnInit(e);
            // do nothing at design time:
            if (this.DesignMode)  return; 

            AddFileIncludesToPage();
        }


        protected override void RenderContents(HtmlTextWriter output)
        {
            // The designer gets only a fixed placeholder block.
            if (this.DesignMode) 
            { 
                output.Write(GetDesignTimeHtml()); return; 
            }

            // Applies the skin lazily if nothing has done so yet. Any exception is swallowed so
            // that the menu still renders.
            try
            {
                if (!m_bStylesheetApplied)
                {
                    ApplyStyleSheetSkin(Page);
                    m_bStylesheetApplied = true;
                }
            }
            catch{}

            // Render Menu only if there are menu items defined
            if (m_MenuItems.Count == 0) return;

            List<HiddenField>   listHiddenFields    = new List<HiddenField>();
            List<string>        listImageUrlsToPreload = new List<string>();
            // The control's hash code serves as a per-instance id: it goes into the div's datafld
            // attribute, into the right-align cell id and into the script keys.
            string              xmlElementMenuID    = GetHashCode().ToString();

            XmlDocument     xmlDocument     = new XmlDocument();

            XmlElement      xmlMenuHolder   = xmlDocument.CreateElement("div"); 
            xmlMenuHolder.SetAttribute("datafld", xmlElementMenuID);
            if(m_strCssID.Length > 0) xmlMenuHolder.SetAttribute("id", m_strCssID);
            if (CssClass.Length > 0) xmlMenuHolder.SetAttribute("class", CssClass);

            // Builds the root ul. Its id and class come from the root list, which defaults to the
            // id "evtaria".
            XmlElement  xmlChildNodes = GetMenuXml(m_MenuItems, ref xmlDocument, ref listHiddenFields, ref listImageUrlsToPreload, output);
            if (m_MenuItems.CssID.Length > 0)
                xmlChildNodes.SetAttribute("id", m_MenuItems.CssID);
            if (m_MenuItems.CssClass.Length > 0)
                xmlChildNodes.SetAttribute("class", m_MenuItems.CssClass);
                

            xmlMenuHolder.AppendChild(xmlChildNodes);
            xmlDocument.AppendChild(xmlMenuHolder);


            // Hidden fields are written before the menu markup, one per postback item with an ID,
            // each using that item's ID as its own.
            foreach(HiddenField HidFld in listHiddenFields)
                HidFld.RenderControl(output);

            if (m_Align == MenuAlign.Left)
                output.Write(xmlDocument.InnerXml);
            else
            if (m_Align == MenuAlign.Right)
            {
                // Right alignment uses a 100% wide, two-cell table: an empty left cell carrying an
                // id, and a right-aligned cell holding the menu. With hash 12345678, the cell id
                // is "RightMenuAlignDummyTable12345678".
                string strTableID                   = ID_TD_FORRIGHTMENUALIGN + xmlElementMenuID;
                Table   tableMenuWrapper            = new Table();
                tableMenuWrapper.CellPadding        = 0;
                tableMenuWrapper.CellSpacing        = 0;
                tableMenuWrapper.Width              = Unit.Percentage(100);

                TableRow row  = new TableRow();
                TableCell cell = new TableCell();
                cell.ID = strTableID;
                row.Cells.Add(cell);

                cell = new TableCell();
                cell.HorizontalAlign = HorizontalAlign.Right;
                // The document's InnerXml is the outer div with the whole nested list.
                cell.Controls.Add(new LiteralControl(xmlDocument.InnerXml)); 
                row.Cells.Add(cell);

                tableMenuWrapper.Rows.Add(row);
                tableMenuWrapper.RenderControl(output);

                
                // SetWidthOfMenuDiv receives the div id, the left cell id and the hash code, in
                // that order.
                string strRightAlignId = string.Format("SetWidthOfMenuDiv('{0}','{1}','{2}');",
                                                        m_strCssID,
                                                        strTableID,
                                                        GetHashCode().ToString());

                m_strScriptsForRegistration += strRightAlignId;

                // The key includes the hash code, so each right-aligned menu registers its own
                // width script. SetScriptFromRender uses the same key, so whichever registers
                // second is ignored.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "MenuSetWidthScript" + (GetHashCode()).ToString(), strRightAlignId, true);
            }
            
            // Sets two global script variables. The key is the hash of the script text, so menus
            // with identical colours share one registration; with different colours, whichever
            // script runs last decides.
            string strScript = string.Format("m_strBgColorMenuItemOver = \"{0}\";m_strBorderColorMenuItemOver = \"{1}\";",
                m_strBgColorMenuItemOver, m_strBorderColorMenuItemOver);

            m_strScriptsForRegistration += strScript;

            Page.ClientScript.RegisterStartupScript(strScript.GetType(), strScript.GetHashCode().ToString(), strScript, true);
        }

        /// <summary>
        /// Builds the same right-align and colour scripts as RenderContents without rendering any
        /// markup. The width script is registered and appended, but the colour script is only
        /// appended to ScriptsForRegistration, not registered.
        /// </summary>
        public void SetScriptFromRender()
        {
            // register script if align == "right" for setting the width correctly
            string strXmlElementMenuID = GetHashCode().ToString();
            if (m_Align == MenuAlign.Right)
            {
                string strTableID = ID_TD_FORRIGHTMENUALIGN + strXmlElementMenuID;
                string strRightAlignId = string.Format("SetWidthOfMenuDiv('{0}','{1}','{2}');",m_strCssID,strTableID,GetHashCode().ToString());

                m_strScriptsForRegistration += strRightAlignId;
                Page.ClientScript.RegisterStartupScript(this.GetType(), "MenuSetWidthScript" + (GetHashCode()).ToString(), strRightAlignId, true);
            }

            // register script which passes colors
            string strScript = string.Format("m_strBgColorMenuItemOver = \"{0}\";m_strBorderColorMenuItemOver = \"{1}\";",
                m_strBgColorMenuItemOver, m_strBorderColorMenuItemOver);

            m_strScriptsForRegistration += strScript;
        }

        #endregion
        #region Methods
        /// <summary>
        /// Recursively turns one item list into a ul. Every item that passes the filter and is
        /// visible becomes an li; postback items add hidden fields and image URLs are collected
        /// along the way. The ul is returned even when it holds no li: the root caller always uses
        /// it, while sublists are attached only when non-empty.
        /// </summary>
        private XmlElement GetMenuXml(MenuItemList MenuItems, ref XmlDocument xmlDocument, ref List<HiddenField> listHiddenFields, ref List<string> listImageUrlsToPreload, HtmlTextWriter output)
        {
            string      strAttribValue      = "";
            XmlElement  xmlElementContainer = xmlDocument.CreateElement("ul");
            // Created empty so that Attributes["style"] exists when the background branch below
            // appends to it.
            xmlElementContainer.SetAttribute("style", "");
            if(MenuItems.CssID.Length > 0)
                xmlElementContainer.SetAttribute("id", MenuItems.CssID);
            if (MenuItems.CssClass.Length > 0)
                xmlElementContainer.SetAttribute("class", MenuItems.CssClass );

            // && binds tighter than ||, so this reads (sublist and ShowBackgroundImage) or
            // BackImageInRoot. A sublist with ShowBackgroundImage gets the image, the root gets it
            // only through BackImageInRoot, and BackImageInRoot true gives it to every list.
            if((MenuItems != m_MenuItems) && MenuItems.ShowBackgroundImage || m_bBackImageInRoot )
            {
                string strBackimageUrl;
                if (m_strSubmenuBackgroundImage.Length > 0)
                {
                    ValidateExternalFileOnDisk(m_strSubmenuBackgroundImage);
                    strAttribValue = string.Format("background-image: url({0});", m_strSubmenuBackgroundImage);
                }
                else
                {
                    strBackimageUrl = Evtaria.Web.Helper.WebResourceHelper.GetInstance().GetWebResourceUrl("images.iconbg.gif");
                    strAttribValue = string.Format("background-image: url({0});", strBackimageUrl);
                }
                // repeat-y tiles the image down the list's left edge.
                strAttribValue += "background-repeat: repeat-y;";
                if (xmlElementContainer.Attributes["style"].Value.Length > 0)
                    xmlElementContainer.Attributes["style"].Value += ";";
                xmlElementContainer.Attributes["style"].Value += strAttribValue;
            }

            foreach (DDMenuItem menuItem in MenuItems)
            {
                // A rejected item is dropped with its whole subtree, and no hidden field is
                // created for it.
                if (m_MenuItemHandlerDelegate == null || m_MenuItemHandlerDelegate.Invoke(menuItem))
                {
                    if (menuItem.IsVisible)
                    {
                        XmlElement xmlElementMenuItem = xmlDocument.CreateElement("li");

                        if (NoBorderMod)
                            xmlElementMenuItem.SetAttribute("noBorderMod", "1");

                        if (NoPaddingMod)
                            xmlElementMenuItem.SetAttribute("noPaddingMod", "1");

                        // Target for the link and any control divs: the li itself, or the image
                        // div when the item has an image.
                        XmlNode xmlParentNode = xmlElementMenuItem;
                        if (menuItem.ID.Length > 0)
                            xmlElementMenuItem.SetAttribute("id", menuItem.ID);

                        if (menuItem.CssClass.Length > 0)
                            xmlElementMenuItem.SetAttribute("class", menuItem.CssClass);

                        // Check Image for MenuItem
                        if (menuItem.ImageUrl.Length > 0)
                        {
                            listImageUrlsToPreload.Add(menuItem.ImageUrl);
                            // Uses the helper's disk check here, not this class's private
                            // ValidateExternalFileOnDisk.
                            Evtaria.Web.Helper.WebResourceHelper.GetInstance().ValidateExternalFileOnDisk(menuItem.ImageUrl);

                            XmlElement xmlElementImageDiv = xmlDocument.CreateElement("div");

                            strAttribValue = string.Format("background-image: url({0});", menuItem.ImageUrl);

                            // The ImageUrl setter resets both positions, so an item built with an
                            // image renders "background-position: 2px 50%;" unless the positions
                            // were changed after the URL was set.
                            strAttribValue += string.Format("background-position: {0} {1};", menuItem.ImageHorizontalPosition, menuItem.ImageVerticalPosition);
                            strAttribValue += "background-repeat: no-repeat;";

                            xmlElementImageDiv.SetAttribute("style", strAttribValue);

                            xmlElementMenuItem.AppendChild(xmlElementImageDiv);

                            xmlParentNode = xmlElementImageDiv;
                        }

                        // A link is created when there is a NavigateURL, a postback flag with an
                        // ID, or show/hide enabled; && binds tighter than || here too. An item
                        // with none of these renders no text at all, only its image div, controls
                        // and subitems.
                        if ((menuItem.NavigateURL.Length > 0) 
                            || (menuItem.IsPostbackButton && (menuItem.ID.Length > 0) || menuItem.EnableShowHideFunctionality ) )
                        {
                            XmlElement xmlElementMenuItemLink = xmlDocument.CreateElement("a");
                            xmlElementMenuItemLink.InnerText = menuItem.Name;

                            string strNavigateURL = "";

                            if (menuItem.NavigateURL.Length > 0)
                                strNavigateURL = menuItem.NavigateURL;
    
                            // Standard postback sets href to the page's postback reference with
                            // the item ID as argument, optionally wrapped in confirm(). That is
                            // how RaisePostBackEvent gets the ID. Otherwise, an explicit
                            // NavigateURL wins, and only without one does href call DoPostAction
                            // with the ID twice.
                            if (menuItem.IsPostbackButton && (menuItem.ID.Length > 0))
                            {
                                if (menuItem.EnableStandardPostBehaviour == true)
                                {
                                    if (!string.IsNullOrEmpty(menuItem.ConfirmationString))
                                        strNavigateURL = string.Format("JavaScript:if (confirm('{0}')) {{ {1} }};", menuItem.ConfirmationString, Page.ClientScript.GetPostBackEventReference(this, menuItem.ID));
                                    else
                                        strNavigateURL = "JavaScript:" + Page.ClientScript.GetPostBackEventReference(this, menuItem.ID);
                                    xmlElementMenuItemLink.SetAttribute("standardPostback", "1");
                                    xmlElementMenuItemLink.SetAttribute("postbackUrl", strNavigateURL);
                                }
                                else
                                {
                                    if (strNavigateURL.Length == 0)
                                    {
                                        if (!string.IsNullOrEmpty(menuItem.ConfirmationString))
                                            strNavigateURL = string.Format("JavaScript:if (confirm('{0}')) DoPostAction('{1}','{1}');", menuItem.ConfirmationString, menuItem.ID);
                                        else
                                            strNavigateURL = string.Format("JavaScript:DoPostAction('{0}','{0}');", menuItem.ID);
                                    }
                                }

                                // Created in both postback modes, so a hidden field named after
                                // the item ID always accompanies a postback link.
                                HiddenField hidFld = new HiddenField();
                                hidFld.ID = menuItem.ID;
                                listHiddenFields.Add(hidFld);
                            }
                            
                            // This Part is for the greyened Icons
                            if (menuItem.EnableShowHideFunctionality)
                            {
                                // Overrides any href built above. Backslashes are doubled before
                                // quotes are escaped, so the backslashes added for quotes are not
                                // doubled again: O'Neil becomes O\'Neil. The ID, element id and
                                // image URLs are inserted unchanged.
                                strNavigateURL = string.Format("JavaScript:ShowHideElement('{0}','{1}','{2}','{3}','{4}','{5}');",
                                    menuItem.ID, 
                                    menuItem.IDElementShowHide,
                                    menuItem.Name.Replace("\\", "\\\\").Replace("'", "\\'"),
                                    menuItem.AlternativeName.Replace("\\", "\\\\").Replace("'", "\\'"),
                                    menuItem.ImageUrl, menuItem.AlternativeImageUrl);
                            }
                            xmlElementMenuItemLink.SetAttribute("href", strNavigateURL);

                            // Add custom attributes
                            foreach (string key in menuItem.Attributes.AllKeys)
                            {
                                xmlElementMenuItemLink.SetAttribute(key, menuItem.Attributes[key]);
                            }
                            
                            // add a background image to the right side for subitems
                            if (menuItem.SubItems.Count > 0 && MenuItems != m_MenuItems)
                            {
                                // set class
                                xmlElementMenuItemLink.SetAttribute("class", "submenu");

                                // set style
                                strAttribValue = "";
                                string strExpandIconUrl;

                                if (m_strSubmenuExpandIcon.Length > 0)
                                {
                                    ValidateExternalFileOnDisk(m_strSubmenuExpandIcon);
                                    strAttribValue = string.Format("background-image: url({0});", m_strSubmenuExpandIcon);
                                }
                                else
                                {
                                    strExpandIconUrl = Evtaria.Web.Helper.WebResourceHelper.GetInstance().GetWebResourceUrl("images.arrow-b.gif");
                                    strAttribValue = string.Format("background-image: url({0});", strExpandIconUrl);
                                }

                                strAttribValue += string.Format("background-position: right;");
                                strAttribValue += "background-repeat: no-repeat;";

                                if (menuItem.NavigateURL == "#")
                                    strAttribValue += "color: " + m_strLinkColorExpandableMenu + ";";

                                xmlElementMenuItemLink.SetAttribute("style", strAttribValue);
                            }

                            xmlParentNode.AppendChild(xmlElementMenuItemLink);
                        }

                        // Add Controls
                        if (menuItem.Controls.Count > 0)
                        {
                            foreach (Control c in menuItem.Controls)
                            {
                                XmlElement xmlElementMenuItemDiv = xmlDocument.CreateElement("div");

                                StringWriter codeWriter = new StringWriter();
                                XhtmlTextWriter htmlWriter = new XhtmlTextWriter(codeWriter);
                                c.RenderControl(htmlWriter);

                                XmlDocument xmlDocForTxt = new XmlDocument();
                                try
                                {
                                    xmlDocForTxt.LoadXml(codeWriter.ToString());
                                }
                                catch (Exception)
                                {
                                    continue;
                                }

                                xmlElementMenuItemDiv.InnerXml = xmlDocForTxt.OuterXml;
                                xmlParentNode.AppendChild(xmlElementMenuItemDiv);
                            }

                        }

                        // Add SubItems
                        if (menuItem.SubItems.Count > 0)
                        {
                            XmlElement xmlElementSubItems = GetMenuXml(menuItem.SubItems, ref xmlDocument, ref listHiddenFields, ref listImageUrlsToPreload, output);
                            if (xmlElementSubItems.ChildNodes.Count > 0)
                            {
                                xmlElementContainer.AppendChild(xmlElementMenuItem);
                                xmlElementMenuItem.AppendChild(xmlElementSubItems);
                            }
                        }
                        else
                        {
                            xmlElementContainer.AppendChild(xmlElementMenuItem);
                        }

                    }
                }
            }

            return xmlElementContainer;
        }
        #endregion

        /// <summary>
        /// Static placeholder shown in the designer instead of the real menu.
        /// </summary>
        public string GetDesignTimeHtml()
        {
            string strDesignTimeControl =
                    @"<div style='background-color:gray;color:navy;font-weight:bold;'>
                        DropDownMenu</div>";
            return strDesignTimeControl;
        }

        #region IPostBackEventHandler Members
        /// <summary>
        /// The argument is the item ID embedded by GetPostBackEventReference for standard postback
        /// items; with no handler attached, the postback does nothing.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (MenuItemClicked != null)
            {
                MenuItemClickedEventArgs e = new MenuItemClickedEventArgs();
                e.MenuID = eventArgument;
                MenuItemClicked(this,e);
            }
        }
        #endregion

        /// <summary>
        /// Carries the ID of the clicked menu item.
        /// </summary>
        public class MenuItemClickedEventArgs : EventArgs
        {
            public string MenuID { set; get; }
        }

        #region Delegates
        public delegate void MenuItemClickedDelegate(DDMenuControl sender, MenuItemClickedEventArgs e);
        #endregion

        #region Enumerations
        /// <summary>
        /// Stored through the Type property; rendering in this class does not branch on it.
        /// </summary>
        public enum MenuType : int
        {
            Normal = 0,
            Context = 1
        }

        public enum MenuAlign : int
        {
            Left = 0,
            Right = 1
        }
        #endregion

        /// <summary>
        /// Returns true to render the item and its subtree, false to omit both.
        /// </summary>
        public delegate bool VerifyMenuItemHandlerDelegate(DDMenuItem item);
    }

    /// <summary>
    /// Plain data holder for one menu entry. Its Name, URL, image, ID and flags drive how
    /// GetMenuXml builds the li, its link and any nested list.
    /// </summary>
    public class DDMenuItem
    {
        /// <summary>
        /// Same class name that GetMenuXml puts on links of expandable sublist items.
        /// </summary>
        public const string CSS_CLASS_FOR_SUBMENU = "submenu";

        private string  m_strName                   = "";                   // ContextMenu text
        private object  m_Ref;                              // Referenced object
        private string  m_strCssClass               = "";                   // CSSClass
        private string  m_strID                     = "";                   // Context ID
        private string  m_strUrl                    = "";                   // Context Action
        private MenuItemList    m_SubItems          = new MenuItemList();   // SubItems
        /// <summary>
        /// Arbitrary server controls rendered into the item; each must produce well-formed XML or
        /// it is dropped.
        /// </summary>
        private List<Control> m_Controls            = new List<Control>(); // Controls
        private string  m_strImageUrl               = "";                   // ImageURL
        private string  m_strAlternativeImageUrl    = "";
        private string  m_strAlternativeName        = "";
        private string  m_strIDElementShowHide      = "";
        private bool    m_bIsPostbackButton;
        private string  m_strHorizontalPosition     = "";
        private string  m_strVerticalPosition       = "";
        private bool    m_bEnableShowHideFunctionality;
        /// <summary>
        /// Items are visible by default; an invisible item is skipped along with its subitems.
        /// </summary>
        private bool    m_bVisible = true;

        /// <summary>
        /// Created on first access through Attributes, so reading it never yields null.
        /// </summary>
        private NameValueCollection m_Attributes    = null;

        public string Name { get { return m_strName; } set { m_strName = value;} }
        public object Ref { set { m_Ref = value;} get { return m_Ref; } }
        public string CssClass { get { return m_strCssClass; } set { m_strCssClass = value; } }
        public string ID { get { return m_strID; } set { m_strID = value; } }
        public string NavigateURL { get { return m_strUrl; } set { m_strUrl = value; } }
        public MenuItemList SubItems { get { return m_SubItems; } set { m_SubItems = value; } }
        public List<Control> Controls { get { return m_Controls; } set { m_Controls = value; } }
        /// <summary>
        /// Setting the URL always resets the positions to 2px and 50%, so custom positions must be
        /// set after ImageUrl.
        /// </summary>
        public string ImageUrl
        {
            get { return m_strImageUrl; }
            set { m_strImageUrl = value; m_strHorizontalPosition = "2px"; m_strVerticalPosition = "50%"; }
        }
        public string AlternativeImageUrl { get { return m_strAlternativeImageUrl; } set { m_strAlternativeImageUrl = value; } }
        public string AlternativeName { get { return m_strAlternativeName; } set { m_strAlternativeName = value; } }
        public string IDElementShowHide { set { m_strIDElementShowHide = value; } get { return m_strIDElementShowHide; } }
        public string ImageHorizontalPosition { get { return m_strHorizontalPosition; } set { m_strHorizontalPosition = value; } }
        public string ImageVerticalPosition { get { return m_strVerticalPosition; } set { m_strVerticalPosition = value; } }
        public bool IsVisible { get { return m_bVisible; } set { m_bVisible = value; } }
        public bool IsPostbackButton { set { m_bIsPostbackButton = value; } get { return m_bIsPostbackButton; } }
        public bool EnableShowHideFunctionality { set { m_bEnableShowHideFunctionality = value; } get { return m_bEnableShowHideFunctionality; } }

        public NameValueCollection Attributes
        {
            get 
            {
                if(m_Attributes == null)
                    m_Attributes = new NameValueCollection();
                return m_Attributes;
            }
        }

        /// <summary>
        /// Only consulted when IsPostbackButton is true and ID is non-empty.
        /// </summary>
        public bool EnableStandardPostBehaviour { set; get; }

        /// <summary>
        /// When non-empty, the postback call is wrapped in confirm() with this text inside single
        /// quotes.
        /// </summary>
        public string ConfirmationString { set; get; }

        #region Constructors
        public DDMenuItem()
        { }

        public DDMenuItem(string strName, string strUrl)
        { 
            m_strName   = strName;
            m_strUrl    = strUrl;
        }

        public DDMenuItem(string strName, string strUrl, string strImageUrl)
        { 
            m_strName       = strName;
            m_strUrl        = strUrl;
            ImageUrl = strImageUrl;
        }

        public DDMenuItem(string strName, string strUrl, string strImageUrl, object objRef)
        { 
            m_strName           = strName;
            m_strUrl            = strUrl;
            ImageUrl = strImageUrl;
            m_Ref               = objRef;
        }

        /// <summary>
        /// Has no URL, so a link appears only because of the postback flag, and only if strID is
        /// non-empty.
        /// </summary>
        public DDMenuItem(string strName, string strImageUrl, string strID, bool bIsPostbackButton)
        { 
            m_strName       = strName;
            ImageUrl = strImageUrl;
            m_strID         = strID;
            m_bIsPostbackButton = bIsPostbackButton;
        }

        /// <summary>
        /// Builds a show/hide item; the alternative name, image and target element id are set
        /// afterwards through properties.
        /// </summary>
        public DDMenuItem(string strName, string strID, bool bEnableShowHideFunctionality)
        { 
            m_strName                   = strName;
            m_strID                     = strID;
            m_bEnableShowHideFunctionality  = bEnableShowHideFunctionality;
        }

        /// <summary>
        /// The strCssID argument becomes ID, which is used as the li id and, for postback items, as
        /// the postback argument.
        /// </summary>
        public DDMenuItem(string strName, string strUrl, string strImageUrl, string strCssClass, string strCssID)
        {
            m_strName       = strName;
            m_strCssClass   = strCssClass;
            m_strID         = strCssID;
            m_strUrl        = strUrl;
            ImageUrl = strImageUrl;
        }

        /// <summary>
        /// Keeps the passed list instance itself as the sub-item list, so later changes to that
        /// list show up in this item.
        /// </summary>
        public DDMenuItem(string strName, string strUrl, MenuItemList SubItems)
        { 
            m_SubItems      = SubItems;
            m_strName       = strName;
            m_strUrl        = strUrl;
        }

        public DDMenuItem(string strName, string strUrl, string strImageUrl, MenuItemList SubItems)
        { 
            m_SubItems     = SubItems;
            m_strName       = strName;
            m_strUrl        = strUrl;
            ImageUrl = strImageUrl;
        }

        public DDMenuItem(string strName, string strUrl, MenuItemList SubItems, string strCssClass, string strCssID)
        {
            m_SubItems      = SubItems;
            m_strName       = strName;
            m_strCssClass   = strCssClass;
            m_strID         = strCssID;
            m_strUrl        = strUrl;
        }

        public DDMenuItem(string strName, string strUrl, string strImageUrl, MenuItemList SubItems, string strCssClass, string strCssID)
        {
            m_SubItems     = SubItems;
            m_strName       = strName;
            m_strCssClass   = strCssClass;
            m_strID         = strCssID;
            m_strUrl        = strUrl;
            ImageUrl = strImageUrl;
        }
        #endregion
    }

}
