/*
 * Builds a collapsible search bar as a server control: a title row with a show/hide activator and
 * optional header fields, a form table of search fields, and a drop-down menu holding search and
 * clear entries. Callers create rows and fields through the API methods before render. They then
 * read the posted values through SearchFieldsBeforeRender, which detects which button was pressed
 * from the raw form data. The show/hide flag round-trips through view state, and with
 * EnableSessionState both the flag and the field values are also kept in session under keys
 * suffixed with SearchBarID. OnPreRender restores session state, trims the hidden rows and
 * decorates the visible fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

using Evtaria.Web;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.PopupSelection;
using System.Collections.Specialized;

namespace Evtaria.Web.UI.Controls.SearchControl
{
    /// <summary>
    /// Web control that owns every child table and button itself and adds only the main table to
    /// its Controls collection, in OnInit.
    /// </summary>
    [ToolboxData("<{0}:CSearchControl runat=\"server\"> </{0}:CSearchControl>")]
    public class CSearchControl : WebControl
    {

        #region Private Constants

        // ids of sub controls and viewstate keys
        private const string SEARCH_BUTTON_ID = "_buttonSearch";
        private const string SEARCH_BUTTON_HEADER_ID = "_headerButtonSearch"; //Added because Search Field in Header was not updated on SearchButton.click
        private const string CLEAR_BUTTON_ID = "_buttonClear";
        /// <summary>
        /// Keys of the Hashtable that SaveViewState returns and LoadViewState unpacks.
        /// </summary>
        private const string VIEWSTATE_KEY_BASE = "base";
        private const string VIEWSTATE_KEY_SHOW_SEARCH_FORM = "ShowSearchForm";

        // session keys
        private const string SESSION_KEY_SEARCH_FIELD_VALUES = "SearchFieldValues";
        /// <summary>
        /// Session keys are always followed by "_" and SearchBarID, so that several search bars can
        /// share one session; RemoveAllSearchControlsFromSession matches on these prefixes alone.
        /// </summary>
        private const string SESSION_KEY_SHOW_SEARCH_FORM = "ShowSearchForm";

        // resources
        private const string RESSOURCE_IMAGE_SHOW_SEARCHBAR = "Evtaria.Web.UI.Controls.SearchControl.images.showSearchBar.gif";
        /// <summary>
        /// Names of embedded resources, passed to WebResourceHelper.UpdateFileUrlForInclude to turn
        /// them into includable URLs.
        /// </summary>
        private const string RESSOURCE_IMAGE_HIDE_SEARCHBAR = "Evtaria.Web.UI.Controls.SearchControl.images.hideSearchBar.gif";
        private const string RESSOURCE_IMAGE_INVALID_FIELD_VALUE = "Evtaria.Web.UI.Controls.SearchControl.images.warning.gif";
        private const string RESSOURCE_STYLESHEET = "Evtaria.Web.UI.Controls.SearchControl.styles.SearchControl.css";
        private const string RESSOURCE_SCRIPT = "Evtaria.Web.UI.Controls.SearchControl.scripts.searchControl.js";

        // string constants
        private const string CSS_CLASS = "SearchControl";
        /// <summary>
        /// The title cell class is also the selector of the background-image rule that
        /// AddFileIncludesToPage writes into the page header.
        /// </summary>
        private const string CSS_CLASS_SEARCH_BAR_TABLE = "SearchControlSearchBar";
        private const string CSS_CLASS_INVALID_FIELD_VALUE = "InvalidFieldValue";
        private const string CSS_CLASS_TITLE_TABLE_FRAME = "SearchBarTitleCell";

        #endregion

        #region Private Members

        /// <summary>
        /// Child controls are created in the constructor, so the public getters and the API methods
        /// can be used before OnInit has built the layout.
        /// </summary>
        private Table m_tableMain;
        private Table m_tableSearchForm;
        private ImageButton m_linkSearchActivatorImage;
        private Button m_linkSearchActivatorText;
        private ImageButton m_headerSearchButton;
        private Panel m_headerControlPanel;
        /// <summary>
        /// Both dictionaries are keyed by the ID of each field's ValueField, and the header fields
        /// are copied into m_dictSearchFields by several readers, so after those calls one
        /// SearchField object can sit in both dictionaries.
        /// </summary>
        private Dictionary<string, SearchField> m_dictSearchFields;
        private Dictionary<string, SearchField> m_dictHeaderSearchFields;
        private string m_strStyleSheet;
        /// <summary>
        /// Applied to the drop-down menu in OnInit only when not empty.
        /// </summary>
        private string m_strMenuSkinID = "";
        private bool m_bEnableSessionState;
        private bool m_bIncludeDescriptionHeaderTableStyleSheet = true;
        private bool m_bShowSearchActivator = true;
        private bool m_bShowSearchForm;
        private bool m_bShowClearButton = true;
        private string m_strSearchBarCssClass = CSS_CLASS_SEARCH_BAR_TABLE;
        private string m_strInvalidFieldValueCssClass = CSS_CLASS_INVALID_FIELD_VALUE;
        private string m_strImgUrlInvalidFieldValue = RESSOURCE_IMAGE_INVALID_FIELD_VALUE;
        /// <summary>
        /// These two URLs are resolved through WebResourceHelper once for each instance, when the
        /// field initialisers run.
        /// </summary>
        private string m_strImgUrlSearch = WebResourceHelper.GetInstance().GetWebResourceUrl("images.view.gif");
        private string m_strImgUrlUndo = WebResourceHelper.GetInstance().GetWebResourceUrl("images.undo.gif");
        private string m_strImgUrlShowSearchBar = RESSOURCE_IMAGE_SHOW_SEARCHBAR;
        private string m_strImgUrlHideSearchBar = RESSOURCE_IMAGE_HIDE_SEARCHBAR;
        private string m_strSearchBarTitle = StringTable.SEARCH_BAR_TITLE;
        private string m_strSearchBarToolTip = StringTable.SEARCH_BAR_TOOLTIP;
        /// <summary>
        /// Null means SearchBarID builds its value from the page and the control ID.
        /// </summary>
        private string m_strSearchBarID = null;
        /// <summary>
        /// Static, so the value is shared by every instance in the application domain and is read
        /// by each one in OnInit.
        /// </summary>
        private static string g_strAdditionalMenuID = "";
        private bool m_bIgnoreValuesOnDifferentReferrerUrl = false;

        /// <summary>
        /// Stored already wrapped in parentheses by the property setters; both stay null until set.
        /// </summary>
        private string m_searchActivatorTextShow;
        private string m_searchActivatorTextHide;

        /// <summary>
        /// Set by AddSearchFieldToHeader and never reset within this class.
        /// </summary>
        private bool m_bHeaderHasSearchFields = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets CssClass before copying it to the main table, so the main table, its rows and its
        /// cells all start with the "SearchControl" class.
        /// </summary>
        public CSearchControl()
        {
            // create main table
            m_tableMain = new Table();
            m_tableMain.CellPadding = 0;
            m_tableMain.CellSpacing = 0;
            this.CssClass = CSS_CLASS;
            m_tableMain.CssClass = this.CssClass;

            // create search form
            m_tableSearchForm = new Table();
            m_tableSearchForm.CssClass = CSS_CLASS_SEARCH_BAR_TABLE;

            m_dictSearchFields = new Dictionary<string, SearchField>();
            m_dictHeaderSearchFields = new Dictionary<string, SearchField>();
            m_linkSearchActivatorImage = new System.Web.UI.WebControls.ImageButton();
            m_linkSearchActivatorText = new Button();
            m_headerSearchButton = new ImageButton();
            m_headerControlPanel = new Panel();
        }

        #endregion

        #region Properties


        /// <summary>
        /// Exposes the layout tables and activator buttons so callers can style them. The rows
        /// themselves only exist after OnInit.
        /// </summary>
        public System.Web.UI.WebControls.Table TableMain
        {

            get { return m_tableMain; }
        }

        public System.Web.UI.WebControls.Table TableSearchForm
        {

            get { return m_tableSearchForm; }
        }

        public ImageButton LinkSearchActivator
        {

            get { return m_linkSearchActivatorImage; }
        }

        public Button LinkSearchActivatorText
        {

            get { return m_linkSearchActivatorText; }
        }

        /// <summary>
        /// Skin ID for the drop-down menu. It must be set before OnInit, because the menu is built
        /// there.
        /// </summary>
        public string MenuSkinID
        {
            get { return m_strMenuSkinID; }
            set { m_strMenuSkinID = value; }
        }

        /// <summary>
        /// When false, AddFileIncludesToPage skips both the stylesheet import and the title
        /// background rule.
        /// </summary>
        public bool IncludeDescriptionHeaderTableStyleSheet
        {
            get { return m_bIncludeDescriptionHeaderTableStyleSheet; }
            set { m_bIncludeDescriptionHeaderTableStyleSheet = value; }
        }

        /// <summary>
        /// Turns on the session reads in OnPreRender, SearchFields and SearchFieldsBeforeRender,
        /// and the session writes in the click handlers.
        /// </summary>
        [Bindable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Stores the values of the search fields and the show / hide state in the session if enabled.")]
        public bool EnableSessionState
        {
            get { return m_bEnableSessionState; }
            set { m_bEnableSessionState = value; }
        }

        [Bindable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Shows / Hides the button for activating the Search formular.")]
        public bool ShowSearchActivator
        {
            get { return m_bShowSearchActivator; }
            set { m_bShowSearchActivator = value; }
        }


        /// <summary>
        /// Also kept in view state and, with session state on, restored from the session in
        /// OnPreRender, after any value set by a caller.
        /// </summary>
        [Bindable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Shows / Hides the Search formular.")]
        public bool ShowSearchForm
        {
            get { return m_bShowSearchForm; }
            set { m_bShowSearchForm = value; }
        }

        [Bindable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Shows / Hides the button for clear the search fields.")]
        public bool ShowClearButton
        {
            get { return m_bShowClearButton; }
            set { m_bShowClearButton = value; }
        }

        /// <summary>
        /// Applied in RestoreSearchFieldValues to every visible field whose value is valid.
        /// </summary>
        [Bindable(true)]
        [Category("CssClasses")]
        [DefaultValue(false)]
        [Description("CssClass of the rows of the Main Table.")]
        public string SearchBarCssClass
        {
            get { return m_strSearchBarCssClass; }
            set { m_strSearchBarCssClass = value; }
        }


        [Bindable(true)]
        [Category("CssClasses")]
        [DefaultValue(false)]
        [Description("CssClass of the table cell of a search field with an invalid value.")]
        public string InvalidFieldValueCssClass
        {
            get { return m_strInvalidFieldValueCssClass; }
            set { m_strInvalidFieldValueCssClass = value; }
        }

        /// <summary>
        /// The setter stores the value and then hands it by reference, with the embedded warning
        /// image name, to UpdateFileUrlForInclude, which may rewrite it. AddFileIncludesToPage
        /// passes it through the same call again.
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Image which is displayed if a field value contains an invalid value.")]
        public string ImgUrlInvalidFieldValue
        {
            get { return m_strImgUrlInvalidFieldValue; }
            set { m_strImgUrlInvalidFieldValue = value; WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlInvalidFieldValue, this.GetType(), RESSOURCE_IMAGE_INVALID_FIELD_VALUE); }
        }

        /// <summary>
        /// Image of the search menu entry and of the header search button. It is read in OnInit, so
        /// later changes don't reach those controls.
        /// </summary>
        public string ImgUrlSearch
        {
            get { return m_strImgUrlSearch; }
            set { m_strImgUrlSearch = value; }
        }


        public string ImgUrlUndo
        {
            get { return m_strImgUrlUndo; }
            set { m_strImgUrlUndo = value; }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Image of the button to show the show bar.")]
        public string ImgUrlShowSearchBar
        {
            get { return m_strImgUrlShowSearchBar; }
            set { m_strImgUrlShowSearchBar = value; WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlShowSearchBar, this.GetType(), RESSOURCE_IMAGE_SHOW_SEARCHBAR); }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Image of the button to hide the search bar.")]
        public string ImgUrlHideSearchBar
        {
            get { return m_strImgUrlHideSearchBar; }
            set { m_strImgUrlHideSearchBar = value; WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlHideSearchBar, this.GetType(), RESSOURCE_IMAGE_HIDE_SEARCHBAR); }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Title of the search bar.")]
        public string SearchBarTitle
        {
            get { return m_strSearchBarTitle; }
            set { m_strSearchBarTitle = value; }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Tooltip of the search bar.")]
        public string SearchBarToolTip
        {
            get { return m_strSearchBarToolTip; }
            set { m_strSearchBarToolTip = value; }
        }

        /// <summary>
        /// The ID is part of every session key of this control, so two controls with the same
        /// SearchBarID share their stored values.
        /// </summary>
        public string SearchBarID
        {
            get
            {
                // if id is not set, use the page name added with the search control id
                if (m_strSearchBarID == null)
                {
                    // Concatenating Page uses the Page object's string form. Without a page the
                    // key is just the control ID.
                    if (Page != null)
                        return Page + "_" + this.ID;
                    else
                        return this.ID;
                }
                return m_strSearchBarID;
            }

            set { m_strSearchBarID = value; }
        }

        /// <summary>
        /// CssID given to the drop-down menu of each instance, since it is backed by the static
        /// field.
        /// </summary>
        public static string DefaultAdditionalMenuID
        {
            get { return g_strAdditionalMenuID; }
            set { g_strAdditionalMenuID = value; }
        }

        /// <summary>
        /// Gets or sets the ignore values on different referrer URL.
        /// </summary>
        /// <value>
        /// The ignore values on different referrer URL.
        /// </value>
        public bool IgnoreValuesOnDifferentReferrerUrl
        {
            // When true and the referrer path differs from the current path,
            // RestoreStateFromSession drops all stored search values instead of applying them.
            get { return m_bIgnoreValuesOnDifferentReferrerUrl; }
            set { m_bIgnoreValuesOnDifferentReferrerUrl = value; }
        }

        /// <summary>
        /// Gets or sets the text mode of the search activator.
        /// </summary>
        /// <value>
        /// The text mode of the search activator.
        /// </value>
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(bool), "False")]
        public bool SearchActivatorTextMode { get; set; }

        /// <summary>
        /// Gets or sets the text of the search activator when the search bar is SHOWED.
        /// </summary>
        /// <value>
        /// The search activator text (show state).
        /// </value>
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string SearchActivatorTextShow
        {
            get{ return m_searchActivatorTextShow; }
            // Wraps the given text, so setting "Search" stores and returns "(Search)". Setting
            // null stores "()".
            set{ m_searchActivatorTextShow = "(" + value + ")"; }
        }

        /// <summary>
        /// Gets or sets the text of the search activator when the search bar is HIDDEN.
        /// </summary>
        /// <value>
        /// The search activator text (hide state).
        /// </value>
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string SearchActivatorTextHide
        {
            get{ return m_searchActivatorTextHide; }
            // Same wrapping as SearchActivatorTextShow; this text is shown while the form is
            // visible.
            set{ m_searchActivatorTextHide = "(" + value + ")"; }
        }

        /// <summary>
        /// Gets a value indicating whether [header has search fields].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [header has search fields]; otherwise, <c>false</c>.
        /// </value>
        public bool HeaderHasSearchFields
        {
            // True once any field was added to the header. There is no way to reset it.
            get { return m_bHeaderHasSearchFields; }
        }


        #endregion

        #region Protected Methods

        /// <summary>
        /// Saves the user control's current view state.
        /// </summary>
        protected override Object SaveViewState()
        {
            // Packs the base view state and the show flag into one Hashtable; LoadViewState must
            // read the same two keys.
            Hashtable hashOfState = new Hashtable();
            hashOfState.Add(VIEWSTATE_KEY_BASE, base.SaveViewState());
            hashOfState.Add(VIEWSTATE_KEY_SHOW_SEARCH_FORM, m_bShowSearchForm);

            return hashOfState;
        }

        /// <summary>
        /// Loads the user control's saved view state.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            // A state that isn't a Hashtable is passed on to the base class unchanged, and the
            // show flag keeps its current value.
            if (savedState != null && savedState is Hashtable)
            {
                Hashtable hashOfState = savedState as Hashtable;
                Object objValue;

                // Replaces the parameter with the nested base state, so base.LoadViewState below
                // receives only what base.SaveViewState produced.
                savedState = hashOfState[VIEWSTATE_KEY_BASE];

                objValue = hashOfState[VIEWSTATE_KEY_SHOW_SEARCH_FORM];
                if (objValue != null)
                    m_bShowSearchForm = (bool)objValue;
            }
            // Runs on both paths, once with the unpacked base state and once with the original
            // object.
            base.LoadViewState(savedState);
        }


        #endregion

        #region Control Events

        /// <summary>
        /// raise OnInit event
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Builds the whole layout once, as three rows of m_tableMain: row 0 holds the title,
            // row 1 the search form table, row 2 the drop-down menu. OnPreRender removes rows 1
            // and 2 by index when the form is hidden, so this order must not change.
            base.OnInit(e);


            // init main table
            m_tableMain.Width = new Unit("100%");

            // create table header row with title, show/hide button
            TableRow titleRow = new TableRow();
            // Inner cells take the class of the main table, that is the CssClass set in the
            // constructor.
            titleRow.CssClass = m_tableMain.CssClass;
            TableCell titleCell = new TableCell();
            titleCell.CssClass = m_tableMain.CssClass;
            titleCell.Width = new Unit("100%");

            // Nested table holding the title, the hidden Enter button, the header field panel and
            // the activator.
            Table titleTable = new Table();
            titleTable.Width = new Unit("100%");
            TableRow titleTableRow = new TableRow();

            TableCell titleTableCellSearchBar = new TableCell();
            titleTableCellSearchBar.HorizontalAlign = HorizontalAlign.Left;
            titleTableCellSearchBar.Width = new Unit("65px");

            // The title cell is fixed at 65px, so these styles keep a longer title on one line and
            // let it spill over instead of wrapping.
            titleTableCellSearchBar.Style.Add(
                HtmlTextWriterStyle.WhiteSpace,
                "nowrap !important");

            titleTableCellSearchBar.Style.Add(
                HtmlTextWriterStyle.Overflow,
                "visible !important");

            titleTableCellSearchBar.Controls.Add(new LiteralControl(m_strSearchBarTitle));

            // create Enter-Button 
            Button fieldSearchButton = new Button();
            // Zero-sized, transparent, borderless button with the ID ClientID plus
            // "_buttonSearch". OnPreRender makes it the form's default button while the form is
            // shown, so pressing Enter posts it, and SearchFieldsBeforeRender looks for its name
            // in the form data.
            fieldSearchButton.ID = this.ClientID + SEARCH_BUTTON_ID;
            fieldSearchButton.Style.Add(HtmlTextWriterStyle.Width, "0px");
            fieldSearchButton.Style.Add(HtmlTextWriterStyle.Height, "0px");
            fieldSearchButton.Style.Add(HtmlTextWriterStyle.BackgroundColor, "Transparent");
            fieldSearchButton.Style.Add(HtmlTextWriterStyle.BorderStyle, "None");
            fieldSearchButton.Style.Add(HtmlTextWriterStyle.BorderCollapse, "collapse");

            // The button is added to the outer title cell and then to the inner title cell. It
            // ends up in the inner cell, since adding a control to a second Controls collection
            // moves it there.
            titleCell.Controls.Add(fieldSearchButton);
            titleTableCellSearchBar.Controls.Add(fieldSearchButton);

            titleTableRow.Cells.Add(titleTableCellSearchBar);

            // With the activator off, no activator, header panel or header search button is added
            // to the title.
            if (m_bShowSearchActivator)
            {
                // Text mode adds a text activator button, the header field panel and a header
                // search image button. Image mode adds only the header panel and the image
                // activator.
                if (SearchActivatorTextMode)
                {
                    // create search activator link TEXT
                    titleTableCellSearchBar = new TableCell();
                    titleTableCellSearchBar.HorizontalAlign = HorizontalAlign.Left;
                    m_linkSearchActivatorText.CssClass = "LinkSearchActivatorText";
                    m_linkSearchActivatorText.Click += new EventHandler(m_linkSearchActivatorText_Click);
                    titleTableCellSearchBar.Controls.Add(m_linkSearchActivatorText);
                    titleTableRow.Cells.Add(titleTableCellSearchBar);
                    // --------------------

                    titleTableCellSearchBar = new TableCell();
                    titleTableCellSearchBar.HorizontalAlign = HorizontalAlign.Right;
                    titleTableCellSearchBar.Style.Add(HtmlTextWriterStyle.Width, "*");
                    titleTableCellSearchBar.Controls.Add(m_headerControlPanel);
                    titleTableRow.Cells.Add(titleTableCellSearchBar);

                    //Header search button
                    titleTableCellSearchBar = new TableCell();
                    titleTableCellSearchBar.Width = new Unit("16px");
                    titleTableCellSearchBar.Style.Add(HtmlTextWriterStyle.PaddingRight, "12px");
                    titleTableCellSearchBar.HorizontalAlign = HorizontalAlign.Right;

                    // The header button reuses the search image and an ID built like the Enter
                    // button's ID, with the "_headerButtonSearch" suffix.
                    m_headerSearchButton.ImageUrl = ImgUrlSearch;
                    m_headerSearchButton.ID = this.ClientID + SEARCH_BUTTON_HEADER_ID;

                    titleTableCellSearchBar.Controls.Add(m_headerSearchButton);
                    titleTableRow.Cells.Add(titleTableCellSearchBar);
                    // Registers a hidden field whose name and value are both the header button ID.
                    // SearchFieldsBeforeRender treats a posted value under that name, together
                    // with no clear value, as a search request.
                    Page.ClientScript.RegisterHiddenField(this.ClientID + SEARCH_BUTTON_HEADER_ID, this.ClientID + SEARCH_BUTTON_HEADER_ID);

                    titleTable.Rows.Add(titleTableRow);
                }
                else
                {
                    // The header panel sits right-aligned before the image activator, so header
                    // fields show even while the form is collapsed.
                    titleTableCellSearchBar = new TableCell();
                    titleTableCellSearchBar.HorizontalAlign = HorizontalAlign.Right;
                    titleTableCellSearchBar.Controls.Add(m_headerControlPanel);
                    titleTableRow.Cells.Add(titleTableCellSearchBar);


                    // create search activator link
                    titleTableCellSearchBar = new TableCell();
                    titleTableCellSearchBar.HorizontalAlign = HorizontalAlign.Right;
                    // Click handlers are wired here, so the activator buttons raise events only
                    // when ShowSearchActivator was true at init time.
                    m_linkSearchActivatorImage.Click += new ImageClickEventHandler(m_linkSearchActivatorImage_Click);
                    titleTableCellSearchBar.Controls.Add(m_linkSearchActivatorImage);
                    titleTableRow.Cells.Add(titleTableCellSearchBar);

                    titleTable.Rows.Add(titleTableRow);
                }
            }
            titleCell.Controls.Add(titleTable);

            // Replaces the class set earlier on this cell, so the title cell gets the class of the
            // background-image rule written into the page header.
            titleCell.CssClass = CSS_CLASS_TITLE_TABLE_FRAME;

            titleRow.Cells.Add(titleCell);
            m_tableMain.Rows.Add(titleRow);


            // create search fields
            TableRow searchRow = new TableRow();
            // Row 1 holds the whole m_tableSearchForm table, which the API methods fill with rows
            // and cells.
            searchRow.CssClass = m_tableMain.CssClass;
            TableCell searchCell = new TableCell();
            searchCell.CssClass = m_tableMain.CssClass;
            searchCell.Width = new Unit("100%");

            // Set here rather than in the constructor, so a width set by a caller before OnInit is
            // overwritten.
            m_tableSearchForm.Width = new Unit("100%");
            searchCell.Controls.Add(m_tableSearchForm);

            searchRow.Cells.Add(searchCell);
            m_tableMain.Rows.Add(searchRow);

            // create clear and search button
            DDMenuControl ddMenu = new DDMenuControl(Page, false);

            // Every instance uses the static DefaultAdditionalMenuID as the menu's CssID.
            ddMenu.CssID = DefaultAdditionalMenuID;
            ddMenu.Align = DDMenuControl.MenuAlign.Left;
            // The skin is applied only when an ID is set, so the default menu look stays
            // otherwise.
            if (!string.IsNullOrEmpty(MenuSkinID))
            {
                ddMenu.SkinID = MenuSkinID;
                ddMenu.ApplyStyleSheetSkin(Page);
            }

            string imgUrl = "";

            searchRow = new TableRow();
            searchRow.CssClass = m_tableMain.CssClass;
            searchCell = new TableCell();
            searchCell.CssClass = m_tableMain.CssClass;

            if (m_bShowClearButton)
            {
                imgUrl = ImgUrlUndo;
                // The menu item ID is ClientID plus "_buttonClear", the same string that
                // OnPreRender and SearchFieldsBeforeRender compare against the form value to
                // detect a clear request.
                ddMenu.MenuItems.Add(new DDMenuItem(StringTable.CLEAR_BUTTON_TEXT, imgUrl, this.ClientID + CLEAR_BUTTON_ID, true));
            }

            imgUrl = ImgUrlSearch;
            // The search entry is always present and uses the same ID as the hidden Enter button,
            // so a search posted from the menu is detected the same way as a press of Enter.
            ddMenu.MenuItems.Add(new DDMenuItem(StringTable.SEARCH_BUTTON_TEXT, imgUrl, this.ClientID + SEARCH_BUTTON_ID, true));

            searchCell.Controls.Add(ddMenu);

            searchRow.Cells.Add(searchCell);
            m_tableMain.Rows.Add(searchRow);


            // add table to control
            this.Controls.Add(m_tableMain);
        }

        /// <summary>
        /// raise OnPreRender event
        /// - handle a click on the clear button
        /// - add css and js files
        /// - initialize search fields
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // A clear request is recognised when the form value found for the clear ID equals that
            // ID itself. The values are then emptied before the session restore and the field
            // decoration below.
            if( WebIOHelper.GetInstance().SearchValueInForm( this.ClientID + CLEAR_BUTTON_ID ) == this.ClientID + CLEAR_BUTTON_ID )
            {
                clearButton_Click(null, null);
            }

            // add css and js file to the header
            AddFileIncludesToPage();

            // restore session if enabled
            if (EnableSessionState)
            {
                // With session state on, this restores the show flag and field values and can
                // override what view state or the click handlers set earlier in this request.
                RestoreStateFromSession();
            }

            // initialize field values according to the current show state
            if (!m_bShowSearchForm)
            {
                if (SearchActivatorTextMode)
                {
                    // In text mode with the form hidden, Enter submits the header search button,
                    // whose full name is the parent's UniqueID, the separator and the button ID.
                    this.Page.Form.DefaultButton = this.Parent.UniqueID + this.IdSeparator + this.ClientID + SEARCH_BUTTON_HEADER_ID;
                }
                // Index 2 is removed first so that index 1 still points at the search form row.
                // Only the title row stays, and the drop-down menu with search and clear is gone.
                m_tableMain.Rows.RemoveAt(2);
                m_tableMain.Rows.RemoveAt(1);
                // The activator now offers to show the bar: show image, show tooltip and
                // SearchActivatorTextShow.
                m_linkSearchActivatorImage.ImageUrl = m_strImgUrlShowSearchBar;
                m_linkSearchActivatorImage.ToolTip = StringTable.SEARCH_BAR_ACTIVATOR_TOOLTIP_SHOW;
                m_linkSearchActivatorText.Text = SearchActivatorTextShow;
                m_linkSearchActivatorText.ToolTip = StringTable.SEARCH_BAR_ACTIVATOR_TOOLTIP_SHOW;

                // prepare header search fields
                foreach (SearchField searchField in m_dictHeaderSearchFields.Values)
                {
                    // While collapsed, only the header fields get default values, invalid marking
                    // and click handlers.
                    RestoreSearchFieldValues(searchField);
                }
            }
            else
            {
                // With the form shown, Enter submits the hidden Enter button built in OnInit.
                this.Page.Form.DefaultButton = this.Parent.UniqueID + this.IdSeparator + this.ClientID + SEARCH_BUTTON_ID;
                m_linkSearchActivatorImage.ImageUrl = m_strImgUrlHideSearchBar;
                m_linkSearchActivatorImage.ToolTip = StringTable.SEARCH_BAR_ACTIVATOR_TOOLTIP_HIDE;
                m_linkSearchActivatorText.Text = SearchActivatorTextHide;
                m_linkSearchActivatorText.ToolTip = StringTable.SEARCH_BAR_ACTIVATOR_TOOLTIP_HIDE;

                // prepare additional search fields
                foreach (SearchField searchField in m_dictSearchFields.Values)
                {
                    // Only form fields are decorated here. Header fields that were merged into
                    // m_dictSearchFields are included, since they are in the same dictionary.
                    RestoreSearchFieldValues(searchField);
                }
            }
        }


        /// <summary>
        /// apply the default value, the invalid value marking and the click handler to a search field
        /// </summary>
        private void RestoreSearchFieldValues(SearchField searchField)
        {
            // Gives a field its default value only when its value is null or empty. A caller can
            // therefore never keep an empty value on a field that has a DefaultValue.
            if (searchField.DefaultValue != null)
            {
                if (searchField.Value == null || searchField.Value == "")
                {
                    searchField.Value = searchField.DefaultValue;
                }
            }

            // An invalid field gets the invalid class and its error message as tooltip on the
            // label and the value control. A valid field is reset to the search bar class.
            if (searchField.InvalidValue)
            {
                searchField.CssClass = m_strInvalidFieldValueCssClass;
                if( searchField.Label != null)
                    searchField.Label.ToolTip = searchField.ErrorMsg;
                searchField.ValueField.ToolTip = searchField.ErrorMsg;

                // add warning image if needed
                if (m_strImgUrlInvalidFieldValue != null && searchField.ShowWarningImage == true)
                {
                    // A new warning image is added on each call. It is shown only when a warning
                    // image URL exists and the field asks for it.
                    Image invalidFieldValueImage = new Image();
                    invalidFieldValueImage.ImageUrl = m_strImgUrlInvalidFieldValue;
                    invalidFieldValueImage.ToolTip = searchField.ErrorMsg;

                    searchField.VerticalAlign = VerticalAlign.Bottom;
                    searchField.Controls.Add(invalidFieldValueImage);
                }
            }
            else
            {
                searchField.CssClass = m_strSearchBarCssClass;
            }

            // add handler to ValueField if needed
            if (searchField.ClearValueOnClick == ClearValueOnClick.Always)
            {
                // Emits a client-side call of SetFieldValue with the field's UniqueID and two
                // empty strings, on every click.
                searchField.ValueField.Attributes["onclick"] = "SetFieldValue(\"" + searchField.ValueField.UniqueID + "\", \"\", \"\")";
            }
            else if (searchField.ClearValueOnClick == ClearValueOnClick.IfValueIsDefaultValue)
            {
                // Passes the default value as the third argument, so the client script gets the
                // value that may be cleared. The default is inserted into the quoted script as it
                // is.
                searchField.ValueField.Attributes["onclick"] = "SetFieldValue(\"" + searchField.ValueField.UniqueID + "\", \"\", \"" + searchField.DefaultValue + "\")";
            }
        }

        #endregion

        #region API

        /// <summary>
        /// Creates an empty row in the search form table. Only rows from here, or from tables
        /// nested in it, are accepted by AddSearchField and AddSearchFieldSubTable.
        /// </summary>
        public TableRow AddSearchRow()
        {
            TableRow row = new TableRow();

            row.CssClass = m_tableSearchForm.CssClass;

            m_tableSearchForm.Rows.Add(row);

            return row;
        }

        /// <summary>
        /// Header fields skip the row check and go into the header panel, which is only part of the
        /// layout when ShowSearchActivator is on.
        /// </summary>
        public void AddSearchFieldToHeader(SearchField searchField)
        {
            m_bHeaderHasSearchFields = true;
            // Dictionary.Add throws on a second field whose ValueField has the same ID, including
            // an ID already used in the header.
            m_dictHeaderSearchFields.Add(searchField.ValueField.ID, searchField);
            if (searchField.Label != null)
                searchField.Label.CssClass = searchField.CssClass;
            // Only the value control goes into the panel. The label gets its class but is not
            // placed in the header.
            m_headerControlPanel.Controls.Add(searchField.ValueField);
        }


        /// <summary>
        /// Each search field is itself a table cell added to the given row. It takes the row's
        /// class and then holds the optional label, a line break and the value control.
        /// </summary>
        public void AddSearchField(TableRow targetRow, SearchField searchField)
        {
            // Validated with IsRowValid, which also accepts rows of tables nested in the form,
            // such as those returned by AddSearchFieldSubTable.
            if (IsRowValid(m_tableSearchForm, targetRow) == false)
                throw new ArgumentException("The given targetRow is not part of this object. User AddSearchRow() to create a valid row.", "targetRow");

            // A second field with the same ValueField ID makes Add throw before anything is added
            // to the row.
            m_dictSearchFields.Add(searchField.ValueField.ID, searchField);
            searchField.CssClass = targetRow.CssClass;
                targetRow.Cells.Add(searchField);

            // The label is placed above the value, separated by a literal line break.
            if (searchField.Label != null)
            {
                searchField.Label.CssClass = searchField.CssClass;
                searchField.Controls.Add(searchField.Label);
                searchField.Controls.Add(new LiteralControl("<br />"));
            }
            searchField.Controls.Add(searchField.ValueField);
        }

        /// <summary>
        /// Adds a cell holding an optional label and a new nested table, and returns that table so
        /// the caller can add rows to it. AddSearchField accepts those rows, because IsRowValid
        /// searches nested tables.
        /// </summary>
        public Table AddSearchFieldSubTable(TableRow targetRow, string strToolTip, string strLabelTxt, int nFieldColSpan, int nFieldRowSpan)
        {
            if (IsRowValid(m_tableSearchForm, targetRow) == false)
                throw new ArgumentException("The given targetRow is not part of this object. User AddSearchRow() to create a valid row.", "targetRow");

            Table fieldTable = new Table();

            TableCell valueCell = new TableCell();
            valueCell.CssClass = targetRow.CssClass;

            if (strLabelTxt != null)
            {
                Label fieldLabel = new Label();
                fieldLabel.CssClass = targetRow.CssClass;
                // A colon is appended, so "Name" is shown as "Name:". A null label text adds no
                // label or line break.
                fieldLabel.Text = strLabelTxt + ":";
                fieldLabel.ToolTip = strToolTip;

                valueCell.Controls.Add(fieldLabel);
                valueCell.Controls.Add(new LiteralControl("<br />"));
            }

            // Span values are passed straight to the cell.
            valueCell.ColumnSpan = nFieldColSpan;
            valueCell.RowSpan = nFieldRowSpan;

            fieldTable.ToolTip = strToolTip;
            fieldTable.CssClass = targetRow.CssClass;
            valueCell.Controls.Add(fieldTable);

            targetRow.Cells.Add(valueCell);

            // The caller owns the returned table's rows. Its class and tooltip are already set
            // from the row and the arguments.
            return fieldTable;
        }


        /// <summary>
        /// With session state on, this restores the session values into the fields on each read
        /// before returning the dictionary. Otherwise header fields are merged in first.
        /// </summary>
        public Dictionary<string, SearchField> SearchFields
        {
            get
            {
                if (EnableSessionState)
                {
                    RestoreStateFromSession();

                    return m_dictSearchFields;
                }
                else
                    return SearchFieldsAfterRender;
            }
        }


        /// <summary>
        /// Adds every header field whose key is missing to m_dictSearchFields. Existing entries
        /// keep their object, so form fields win over header fields with the same key.
        /// </summary>
        private Dictionary<string, SearchField> SearchFieldsAfterRender
        {
            get
            {
                if (m_dictHeaderSearchFields.Count > 0)
                {
                    foreach (KeyValuePair<string, SearchField> pair in m_dictHeaderSearchFields)
                    {
                        if (!m_dictSearchFields.ContainsKey(pair.Key))
                            m_dictSearchFields.Add(pair.Key, pair.Value);
                    }
                }
                return m_dictSearchFields;
            }
        }


        /// <summary>
        /// Reads the current request to work out which action was taken and returns the field
        /// dictionary filled to match. It is meant to run before OnPreRender, whose clear and
        /// session handling it mirrors.
        /// </summary>
        public Dictionary<string, SearchField> SearchFieldsBeforeRender
        {
            get
            {
                // An image button posts its click position as name.x and name.y, so a value under
                // name.x shows that the image activator was clicked. Only the header fields are
                // merged and no values are read.
                if (Page.Request.Form[m_linkSearchActivatorImage.UniqueID + ".x"] != null)
                {
                    foreach (string key in m_dictHeaderSearchFields.Keys)
                    {
                        if (!m_dictSearchFields.ContainsKey(key))
                            m_dictSearchFields.Add(key, m_dictHeaderSearchFields[key]);
                    }
                    // Early return: none of the search, clear or session branches below run on an
                    // activator click.
                    return m_dictSearchFields;
                }

                // check if search button was clicked
                if (WebIOHelper.GetInstance().SearchValueInForm(this.ClientID + SEARCH_BUTTON_ID) == this.ClientID + SEARCH_BUTTON_ID ||
                    Page.Request.Form[this.Parent.UniqueID + this.IdSeparator + this.ClientID + SEARCH_BUTTON_ID] != null ||
                    (Page.Request.Form[this.ClientID + SEARCH_BUTTON_HEADER_ID] != null &&
                    string.IsNullOrEmpty(Page.Request.Form[this.ClientID + CLEAR_BUTTON_ID])))
                {
                    //
                    // search button was clicked -> get values of fields from the request
                    //
                    foreach (string key in m_dictSearchFields.Keys)
                    {
                        // A field missing from the post is set to null, which clears any earlier
                        // value.
                        string strValueFromRequest = Page.Request.Form[m_dictSearchFields[key].ValueField.UniqueID];
                        // checkboxes does't post a value for "on" - if the checkbox is checked, and the value is not set to  "0", the value must set to 1
                        if (m_dictSearchFields[key].ValueField is CheckBox && strValueFromRequest != null)
                            strValueFromRequest = "1";

                        // In case of popup selection control postback value empty ("") means the control was resetted, the value must be set empty
                        if (m_dictSearchFields[key].ValueField is PopupSelectionControl)
                        {
                            // A popup selection that posted nothing keeps its value. A posted
                            // empty string still overwrites it, so a reset control ends up empty.
                            if (strValueFromRequest != null)
                                m_dictSearchFields[key].Value = strValueFromRequest;
                        }
                        else
                            m_dictSearchFields[key].Value = strValueFromRequest;
                    }
                    // Header values are read the same way but without the popup rule, then merged
                    // in only when the key is new.
                    foreach (string key in m_dictHeaderSearchFields.Keys)
                    {
                        string strValueFromRequest = Page.Request.Form[m_dictHeaderSearchFields[key].ValueField.UniqueID];
                        // checkboxes does't post a value for "on" - if the checkbox is checked, and the value is not set to  "0", the value must set to 1
                        if (m_dictHeaderSearchFields[key].ValueField is CheckBox && strValueFromRequest != null)
                            strValueFromRequest = "1";

                        // A header field with the same key as a form field updates only the header
                        // object. The merged dictionary keeps the form field's object.
                        m_dictHeaderSearchFields[key].Value = strValueFromRequest;
                        if (!m_dictSearchFields.ContainsKey(key))
                            m_dictSearchFields.Add(key, m_dictHeaderSearchFields[key]);
                    }

                    // call event handler
                    searchButton_Click(null, null);

                }
                else if (WebIOHelper.GetInstance().SearchValueInForm(this.ClientID + CLEAR_BUTTON_ID) == this.ClientID + CLEAR_BUTTON_ID)
                {
                    // call event handler
                    clearButton_Click(null, null);
                }
                else if (EnableSessionState)
                {
                    // With no button pressed, values come from the session instead of the request.
                    RestoreStateFromSession();

                    if (m_dictHeaderSearchFields.Count > 0)
                    {
                        foreach (KeyValuePair<string, SearchField> pair in m_dictHeaderSearchFields)
                        {
                            // Unlike the merges above, the indexer replaces existing entries, so
                            // here header fields win over form fields with the same key.
                            m_dictSearchFields[pair.Key] = pair.Value;
                        }
                    }
                }
                return m_dictSearchFields;
            }
        }


        /// <summary>
        /// Reads both session entries of this SearchBarID. Missing entries or entries of another
        /// type leave the flag and the values unchanged.
        /// </summary>
        private void RestoreStateFromSession()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                Object objValue;

                // With SearchBarID "X" the key is "ShowSearchForm_X"; the values key is
                // "SearchFieldValues_X".
                objValue = HttpContext.Current.Session[SESSION_KEY_SHOW_SEARCH_FORM + "_" + SearchBarID];
                if (objValue is bool)
                    m_bShowSearchForm = (bool)objValue;

                objValue = HttpContext.Current.Session[SESSION_KEY_SEARCH_FIELD_VALUES + "_" + SearchBarID];
                if (objValue is NameValueCollection)
                {
                    // Compares only the absolute paths, so a postback to the same page, even with
                    // a different query string, still restores. A request without a referrer
                    // always restores.
                    if (IgnoreValuesOnDifferentReferrerUrl && Page.Request.UrlReferrer != null && !Page.Request.Url.AbsolutePath.Equals(Page.Request.UrlReferrer.AbsolutePath))
                    {
                        // Passes false, so the stored values and show flags of every search bar in
                        // the session are removed, this one's included. The show flag read above
                        // stays in effect for this request.
                        RemoveAllSearchControlsFromSession(false);
                    }
                    else if (m_bShowSearchForm)
                    {
                        // With the form shown, each stored key updates the form field with that
                        // ID, or else the header field, which is also merged into the form
                        // dictionary. Unknown keys are skipped.
                        NameValueCollection nameValueCollection = objValue as NameValueCollection;
                        foreach (string key in nameValueCollection.Keys)
                        {
                            if (m_dictSearchFields.ContainsKey(key))
                            {
                                m_dictSearchFields[key].Value = nameValueCollection[key];
                            }
                            else if (m_dictHeaderSearchFields.ContainsKey(key))
                            {
                                m_dictHeaderSearchFields[key].Value = nameValueCollection[key];
                                if (m_dictSearchFields.ContainsKey(key))
                                    m_dictSearchFields[key].Value = nameValueCollection[key];
                                else
                                    m_dictSearchFields.Add(key, m_dictHeaderSearchFields[key]);
                            }
                        }
                    }
                    else
                    {
                        // With the form hidden, only header fields are restored. Form fields keep
                        // their values until the form is shown again.
                        if (m_dictHeaderSearchFields.Count > 0)
                        {
                            NameValueCollection nameValueCollection = objValue as NameValueCollection;
                            foreach (string key in nameValueCollection.Keys)
                            {
                                if (m_dictHeaderSearchFields.ContainsKey(key))
                                {
                                    m_dictHeaderSearchFields[key].Value = nameValueCollection[key];
                                    if (m_dictSearchFields.ContainsKey(key))
                                        m_dictSearchFields[key].Value = nameValueCollection[key];
                                    else
                                        m_dictSearchFields.Add(key, m_dictHeaderSearchFields[key]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the show flag and a NameValueCollection of field IDs and values under this
        /// control's keys. Session.Add replaces an existing entry with the same name.
        /// </summary>
        private void SaveStateInSession()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                // The flag is always stored, even when the value list written below is empty.
                HttpContext.Current.Session.Add(SESSION_KEY_SHOW_SEARCH_FORM + "_" + SearchBarID, m_bShowSearchForm);

                // While hidden, only header values are saved, so the form values stored before are
                // dropped from the session.
                if (m_bShowSearchForm == false)
                {
                    HttpContext.Current.Session.Remove(SESSION_KEY_SEARCH_FIELD_VALUES + "_" + SearchBarID);
                    NameValueCollection nameValueCollection = new NameValueCollection();
                    foreach (SearchField searchFieldsValue in m_dictHeaderSearchFields.Values)
                    {
                        nameValueCollection.Add(searchFieldsValue.ValueField.ID, searchFieldsValue.Value);
                    }
                    HttpContext.Current.Session.Add(SESSION_KEY_SEARCH_FIELD_VALUES + "_" + SearchBarID, nameValueCollection);
                }
                else
                {
                    // While shown, everything in m_dictSearchFields is saved, including header
                    // fields merged into it earlier.
                    NameValueCollection nameValueCollection = new NameValueCollection();
                    foreach (SearchField searchFieldsValue in m_dictSearchFields.Values)
                    {
                        nameValueCollection.Add(searchFieldsValue.ValueField.ID, searchFieldsValue.Value);
                    }
                    HttpContext.Current.Session.Add(SESSION_KEY_SEARCH_FIELD_VALUES + "_" + SearchBarID, nameValueCollection);
                }
            }
        }

        /// <summary>
        /// Returns true when the row belongs to the given table or, recursively, to a table placed
        /// directly in one of its cells. A row found nowhere in the tree gives false.
        /// </summary>
        private bool IsRowValid(Table tableContainer, TableRow targetRow)
        {

            // GetRowIndex gives -1 for a row that isn't in this table, so any non-negative index
            // counts as found.
            if (tableContainer.Rows.GetRowIndex(targetRow) >= 0)
                return true;
            else
            {
                // Searches depth-first and stops at the first nested table that holds the row.
                // Controls inside a cell that are not tables are not searched.
                foreach (TableRow row in tableContainer.Rows)
                {
                    foreach (TableCell cell in row.Cells)
                    {
                        foreach (Control ctlr in cell.Controls)
                        {
                            if (ctlr is Table)
                            {
                                if (IsRowValid(ctlr as Table, targetRow))
                                    return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Adds the script, the stylesheet and the title background rule to the page header, and
        /// resolves the activator and warning image URLs. OnPreRender calls it before it assigns
        /// those image URLs to the activator.
        /// </summary>
        protected void AddFileIncludesToPage()
        {
            string fileHtml;
            /*****************************************************
            * JAVASCRIPT
            *****************************************************/
            string scriptUrl = "";
            // The script URL starts empty and is filled by the helper from the embedded resource
            // name.
            WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref scriptUrl, this.GetType(), RESSOURCE_SCRIPT);
            if (!WebResourceHelper.GetInstance().IsExternalFileIncluded(scriptUrl))
            {
                fileHtml = "<script language=\"javascript\" type=\"text/javascript\" src=\"" + scriptUrl + "\"></script>";
                this.Page.Header.Controls.Add(new LiteralControl(fileHtml));
            }


            // Gates both the stylesheet import and the background rule. The script and image URLs
            // are handled either way.
            if (this.IncludeDescriptionHeaderTableStyleSheet)
            {
                /*****************************************************
                * CSS
                *****************************************************/
                // download css if necessary
                WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strStyleSheet, this.GetType(), RESSOURCE_STYLESHEET);

                // The import is written only when the helper doesn't report the file as already
                // included, so several controls on one page can share one include.
                if (!WebResourceHelper.GetInstance().IsExternalFileIncluded(m_strStyleSheet))
                {
                    fileHtml = "<style type=\"text/css\" media=\"screen, tv, projection\">" +
                                "@import \"" + m_strStyleSheet + "\";" +
                                "</style>";
                    this.Page.Header.Controls.Add(new LiteralControl(fileHtml));
                }


                // add style and attach backgroung image to table frame

                fileHtml = string.Format(
                    "<style>" +
                    ".{0} {{ background-image: url('{1}');}}" +
                    "</style>",
                    CSS_CLASS_TITLE_TABLE_FRAME,
                    WebResourceHelper.GetInstance().GetWebResourceUrl("images.tab_bg.gif"));

                (HttpContext.Current.Handler as Page).Header.Controls.Add(new LiteralControl(fileHtml));
            }



            /*****************************************************
             * IMAGE
             *****************************************************/

            WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlShowSearchBar, this.GetType(), RESSOURCE_IMAGE_SHOW_SEARCHBAR);
            // The two activator images and the warning image are resolved through the same helper
            // on each call, whether or not the setters already did so.
            WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlHideSearchBar, this.GetType(), RESSOURCE_IMAGE_HIDE_SEARCHBAR);
            WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlInvalidFieldValue, this.GetType(), RESSOURCE_IMAGE_INVALID_FIELD_VALUE);
        }


        /// <summary>
        /// Removes the search value and show-flag entries of all search bars from the session. With
        /// bButThis true, the two entries under this control's SearchBarID are kept.
        /// </summary>
        private void RemoveAllSearchControlsFromSession(bool bButThis)
        {
            if ((HttpContext.Current != null) && (HttpContext.Current.Session != null))
            {
                StringCollection keyNames = new StringCollection();

                foreach (string key in HttpContext.Current.Session.Keys)
                {
                    // Matching is by prefix only, so any other session key that starts with
                    // "SearchFieldValues" or "ShowSearchForm" is also removed.
                    if (key.StartsWith(SESSION_KEY_SEARCH_FIELD_VALUES))
                    {
                        // The bButThis check inside the right-hand clause repeats the outer
                        // condition, so this reads as: keep the key only when bButThis is set and
                        // the key is this control's own.
                        if ((!bButThis) || ((bButThis) && (key != (SESSION_KEY_SEARCH_FIELD_VALUES + "_" + this.SearchBarID))))
                            keyNames.Add(key);
                    }
                    else if (key.StartsWith(SESSION_KEY_SHOW_SEARCH_FORM))
                    {
                        if ((!bButThis) || ((bButThis) && (key != (SESSION_KEY_SHOW_SEARCH_FORM + "_" + this.SearchBarID))))
                            keyNames.Add(key);
                    }
                }

                // Keys are collected first and removed afterwards, so the session is not changed
                // while its Keys are being enumerated.
                foreach (string key in keyNames)
                {
                    HttpContext.Current.Session.Remove(key);
                }
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Toggles the form. On hiding, it nulls every value in m_dictSearchFields, including
        /// header fields merged into it. With session state on, the new flag and values are then
        /// saved.
        /// </summary>
        private void m_linkSearchActivatorImage_Click(object sender, ImageClickEventArgs e)
        {
            m_bShowSearchForm = !m_bShowSearchForm;

            if (m_bShowSearchForm == false)
            {
                // Runs before SaveStateInSession, so the stored values are already cleared.
                foreach (SearchField sf in m_dictSearchFields.Values)
                {
                    sf.Value = null;
                }
            }

            if (EnableSessionState)
            {
                SaveStateInSession();
            }
        }

        /// <summary>
        /// Toggles like the image activator, but on hiding it keeps the values of fields that are
        /// also header fields, since those stay visible in text mode.
        /// </summary>
        private void m_linkSearchActivatorText_Click(object sender, EventArgs e)
        {
            m_bShowSearchForm = !m_bShowSearchForm;

            if (m_bShowSearchForm == false)
            {
                bool isHeaderElement;
                foreach (SearchField sf in m_dictSearchFields.Values)
                {
                    isHeaderElement = false;
                    foreach (SearchField hf in m_dictHeaderSearchFields.Values)
                    {
                        // The inner loop over the header fields finds whether the form field is
                        // one of them, using Equals, and stops at the first match.
                        if (sf.Equals(hf))
                        {
                            isHeaderElement = true;
                            break;
                        }
                    }
                    if (!isHeaderElement)
                        sf.Value = null;
                }
            }

            if (EnableSessionState)
            {
                SaveStateInSession();
            }
        }


        /// <summary>
        /// Called from SearchFieldsBeforeRender after the posted values are stored in the fields,
        /// so the session gets the values just searched for.
        /// </summary>
        private void searchButton_Click(object sender, EventArgs e)
        {
            if (EnableSessionState)
            {
                SaveStateInSession();
            }
        }

        /// <summary>
        /// Both callers pass null arguments; the work is done in ClearValues.
        /// </summary>
        private void clearButton_Click(object sender, EventArgs e)
        {
            ClearValues();
        }

        /// <summary>
        /// Nulls every form and header value. RestoreSearchFieldValues may later put defaults back
        /// into the fields it decorates.
        /// </summary>
        private void ClearValues()
        {
            foreach (SearchField searchField in m_dictSearchFields.Values)
            {
                searchField.Value = null;
            }
            foreach (SearchField searchField in m_dictHeaderSearchFields.Values)
            {
                searchField.Value = null;
            }

            // remove form values from the session if enabled
            if (EnableSessionState)
            {
                // Removes only this control's stored values. The show flag in the session is kept,
                // so the bar stays open or closed.
                if (HttpContext.Current != null && HttpContext.Current.Session != null)
                    HttpContext.Current.Session.Remove(SESSION_KEY_SEARCH_FIELD_VALUES + "_" + this.SearchBarID);
            }
        }

        #endregion
    }
}
