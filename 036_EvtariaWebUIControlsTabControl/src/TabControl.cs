using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.SessionState;
using Evtaria.Web.Helper;

namespace Evtaria.Web.UI.Controls.TabControl
{
    /// <summary>
    /// Designer markup used when the control is dropped onto a page.
    /// </summary>
    [ToolboxData("<{0}:TabControl runat=server></{0}:TabControl>")]
    public class TabControl : WebControl
    {
        #region Web Control IDs

        /// <summary>
        /// Base of the server ID of the header table. The control ID is appended so that tab
        /// controls in the same naming container get distinct IDs.
        /// </summary>
        protected const string ID_TABLE_MAIN = "TabTable";
        /// <summary>
        /// The id of the cell which holds the displayed name of the tab
        /// </summary>
        protected const string ID_TAB_NAME_CELL = "ID_TAB_NAME_CELL";

        /// <summary>
        /// ID of the hidden input which stores 1 or 0 to indicate whether the tab selection was changed using the tab click
        /// </summary>
        protected const string ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR = "ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR";


        #endregion

        #region Css Class IDs

        /// <summary>
        /// Class of the main table in the control
        /// </summary>
        private const string CSS_CLASS_TABLE_MAIN = "TabTable";

        /// <summary>
        /// Css class of the header of an inactive tab
        /// </summary>
        private const string CSS_CLASS_INACTIVE_TAB = "InactiveTab";

        /// <summary>
        /// Css class of the header of the active tab
        /// </summary>
        private const string CSS_CLASS_ACTIVE_TAB = "ActiveTab";


        /// <summary>
        /// Class of the cell that gets the background
        /// </summary>
        private const string CSS_CLASS_BACKGROUND_CELL = "BackgroundCell";

        /// <summary>
        /// Class of the top icons
        /// </summary>
        private const string CSS_CLASS_TOPSPACER_CELL = "TopSpacerCell";

        /// <summary>
        /// Class of the cell that contains the contents of a tab, we have initial values for this because server extras are using a bad css selector for the style!
        /// </summary>
        private const string CSS_CLASS_TABLE_TAB_CONTENT = "TableTabContent";

        /// <summary>
        /// Defines the inactive tab color, if the user enters the tab with the mouse
        /// </summary>
        private const string CSS_CLASS_INACTIVE_TAB_OVER = "InactiveTabOver";

        
        /// <summary>
        /// Css class for the bordering below an inactive tab
        /// </summary>
        private const string CSS_CLASS_TAB_BORDERER_CELL = "TabBordererCell";

        /// <summary>
        /// Css class for the bordering below the active tab
        /// </summary>
        private const string CSS_CLASS_TAB_BORDERER_ACTIVE_CELL = "TabBordererActiveCell";

        #endregion

        #region Fields & Properties

        /// <summary>
        /// Stores the HTTPSession key used for stroing the selected tab name in the session
        /// </summary>
        protected const string SESSION_KEY_SELECTED_TAB = "TabControlSelectedTab";

        /// <summary>
        /// Stores the flag if the session state should be enabled.
        /// </summary>
        private bool m_bEnableSessionState;

        /// <summary>
        /// Holds all the tabs registered within this modal tab control
        /// </summary>
        private List<Tab> m_listTabs = new List<Tab>();

        /// <summary>
        /// Gets o rsets the http request method that should be used for issueing tab changes
        /// </summary>
        private TabControl.HTTPMethod m_RequestMethod = TabControl.HTTPMethod.GET;

        /// <summary>
        /// Gets and sets the http request method for issueing selection changes
        /// </summary>
        public TabControl.HTTPMethod RequestMethod
        {
            get { return m_RequestMethod; }
            set { m_RequestMethod = value; }
        }

        /// <summary>
        /// Holds the reference to the actual tab, which is selected.
        /// The default value is the first member in the list of tabs
        /// </summary>
        Tab m_SelectedTab = null;

        /// <summary>
        /// Gets the flag if the session state should be used for storing information.
        /// This might be used to store persistent information in the tab control in the session to be used over
        /// the next page requests.
        /// </summary>
        [Bindable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Stores the values of the search fields and the show / hide state in the session if enabled.")]
        public bool EnableSessionState
        {
            get => m_bEnableSessionState;
            set => m_bEnableSessionState = value;
        }

        /// <summary>
        /// Returns a collection of tab objects which hold references to the pane and some simple caching information.
        /// </summary>
        public List<Tab> Tabs
        {
            get => m_listTabs;
        }

        /// <summary>
        /// Gets and sets the active tab within the tab control.
        /// If a tab will be set which is not included in the set of tabs an exception will be thrown.
        /// </summary>
      public virtual Tab SelectedTab
      {
          get
          {
              // Attempt to get the actual state directly arriving from the session
              RestoreStateFromSession();

              // Falls back to the first tab and caches it in the field, so a null selection is
              // only seen while Tabs is empty.
              if (m_SelectedTab == null && Tabs.Count > 0)
              {
                  m_SelectedTab = Tabs[0];
              }
              return m_SelectedTab;
          }
          set
          {
              // Checks by List.Contains, which for Tab uses reference equality. An equal-looking
              // copy is rejected.
              if (!Tabs.Contains(value))
                  throw new ArgumentException("The given tab is not registered in the tab control");

              m_SelectedTab = value;
              SaveStateInSession();
          }
      }

        /// <summary>
        /// Gets or sets the index of the selected tab
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                // Returns -1 only when Tabs is empty.
                if (SelectedTab == null) return -1;
                return Tabs.IndexOf(SelectedTab);
            }
            set
            {
                // Selection goes through the name, so with duplicate names the first tab with that
                // name is chosen, not always the one at this index.
                if (value > -1 && value < Tabs.Count)
                {
                    SelectedTabName = Tabs[value].Name;
                }
                else
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the name of the tab which is actively selected
        /// </summary>
        public string SelectedTabName
        {
            get
            {
                if (SelectedTab == null)
                    return null;

                return SelectedTab.Name;
            }
            set
            {

                // Exact, case-sensitive name match. The first match wins.
                Tab tab = FindTab(value);
                if (tab == null)
                {
                    throw new ArgumentException("The given tab name is not registered in the tab control");
                }

                SelectedTab = tab;
            }
        }


        public Tab FindTab(string strTabName)
        {
            foreach (Tab tab in Tabs)
            {
                if (tab.Name == strTabName) return tab;
            }
            return null;
        }

        #endregion

        #region Events

        /// <summary>
        /// Attach to this event using the += operator to obtain results and actions when the selection is changed.
        /// </summary>
        public event TabSelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Attach to this event using the += operator to obtain the tab url to extend it with further embedded urls.
        /// </summary>
        public event TabUrlPostCompiledHandler TabUrlPostCompiled;

        #endregion

        #region Delegate / Enums

        /// <summary>
        /// Used to identify the transport type of the request, either the url itself or via the form action of the webpage
        /// </summary>
        public enum HTTPMethod
        {
            /// <summary>
            /// Identifies selection changes as POST form submit
            /// </summary>
            POST = 0,

            /// <summary>
            /// Identifies tab selection via the url parameter GET transport
            /// </summary>
            GET
        }

        /// <summary>
        /// Used to specify the callback that is invoked when the tab selection was changed
        /// </summary>
        /// <param name="sender">The tab control whose selection changed</param>
        /// <param name="selectedTab">The tab that is selected now</param>
        [Category("Action")]
        public delegate void TabSelectionChangedHandler(TabControl sender, Tab selectedTab);

        /// <summary>
        /// Used to implement callback that allows to post-modifiy the tab url to an pattern specific for the tab url.
        /// The implemnetation of this method is needed in order to ensure that your own url pattern is guaranteed to be applied
        /// to the tab selections.
        /// </summary>
        /// <param name="strTabUrl">The url that normally would have been assigned to the tabs will be modifiy with an  own rewritten pattern</param>
        /// <param name="tabBeingRenered">The tab that currently processed (is being rendered)</param>
        public delegate void TabUrlPostCompiledHandler(ref string strTabUrl, Tab tabBeingRenered);

        /// <summary>
        /// Passed to AddTabName. Handlers may replace NameControl, and the returned control is put
        /// into the name cell.
        /// </summary>
        public class AddTabNameEventArgs : EventArgs
        {
            /// <summary>
            /// Used to access the default tab literal which will be a LiteralControl.
            /// The name can be modified by its text property
            /// If you change the LiteralControl to an different Control you must access the NameControl Property
            /// </summary>
            public LiteralControl NameLiteral { get; set; }

            /// <summary>
            /// Used to modify the tab of the name which is displayed. If you want to change the tab name you can set this 
            /// Control to a different control.
            /// </summary>
            public Control NameControl { get; set; }

            /// <summary>
            /// Gets the tab for which the tab name should be added
            /// </summary>
            public Tab Tab { get; set; }
        }

        /// <summary>
        /// Handler signature for AddTabName.
        /// </summary>
        public delegate void AddTabNameDelegate(object sender, AddTabNameEventArgs args);

        /// <summary>
        /// This event can be used to specify a custom control which will be added to the tabname
        /// </summary>
        public event AddTabNameDelegate AddTabName;

        #endregion

        /// <summary>
        /// The most generic visual element
        /// </summary>
        protected Table m_tabTable;

        /// <summary>
        /// Gets the main table of the control.
        /// </summary>
        protected Table TabTable
        {
            get
            {
                // Created on first use, so CssClass can be set before OnInit has run.
                if (m_tabTable == null)
                {
                    m_tabTable = new Table();
                }
                return m_tabTable;
            }
        }

        /// <summary>
        /// Overrides the css class setter because we want the table of the tab control to implement the css rule
        /// </summary>
        public override string CssClass
        {
            set
            {
                // The class goes to the header table rather than the outer element. OnInit then
                // overwrites it with the default table class.
                TabTable.CssClass = value;
            }
            get
            {
                return TabTable.CssClass;
            }
        }

        /// <summary>
        /// Css class of the tab which is selected
        /// </summary>
        private string m_strCssClassActiveTab = CSS_CLASS_ACTIVE_TAB;

        /// <summary>
        /// Css class of the tab which is selected
        /// </summary>
        public string CssClassActiveTab
        {
            get => m_strCssClassActiveTab;
            set => m_strCssClassActiveTab = value;
        }

        /// <summary>
        /// Gets or sets the css class that will be used for disabled tabs
        /// </summary>
        public string CssClassDisabledTab { get; set; }

        /// <summary>
        /// Css class of the table cell which contains the tab headers
        /// </summary>
        private string m_strCssClassInactiveTab = CSS_CLASS_INACTIVE_TAB;

        /// <summary>
        /// Css class of the tab which is not selected
        /// </summary>
        public string CssClassInactiveTab
        {
            get => m_strCssClassInactiveTab;
            set => m_strCssClassInactiveTab = value;
        }

        /// <summary>
        /// Class of the cell that shows the background
        /// </summary>
        private string m_strCssClassBackgroundCell = CSS_CLASS_BACKGROUND_CELL;

        /// <summary>
        /// Gets or sets the css class of the background cell
        /// </summary>
        public string CssClassBackgroundCell
        {
            get => m_strCssClassBackgroundCell;
            set => m_strCssClassBackgroundCell = value;
        }

        /// <summary>
        /// Class of the cell that shows the top icons
        /// </summary>
        private string m_strCssClassTopSpacerCell = CSS_CLASS_TOPSPACER_CELL;

        /// <summary>
        /// Css class of the cell that show the top icons
        /// </summary>
        public string CssClassTopSpacerCell
        {
            get => m_strCssClassTopSpacerCell;
            set => m_strCssClassTopSpacerCell = value;
        }

        /// <summary>
        /// Class of the table that contains the contents of a tab
        /// </summary>
        private string m_strCssClassTableTabContent = CSS_CLASS_TABLE_TAB_CONTENT;

        /// <summary>
        /// Gets or sets the css class of the table cell which contains the tab contents
        /// </summary>
        public string CssClassTableTabContent
        {
            get => m_strCssClassTableTabContent;
            set => m_strCssClassTableTabContent = value;
        }

        /// <summary>
        /// Class of the cell that is used to implement the bordering below the active tab
        /// </summary>
        private string m_strCssClassActiveTabBordering = CSS_CLASS_TAB_BORDERER_CELL;

        /// <summary>
        /// Gets or sets the css class string to extend the style of the active tabs bordering (the line below the active tab)
        /// By default the class SelectedTab is used.
        /// Use this to add more style to the tab header, to background images and similar
        /// </summary>
        public string CssClassActiveTabBordering
        {
            get => m_strCssClassActiveTabBordering;
            set => m_strCssClassActiveTabBordering = value;
        }

        /// <summary>
        /// Class of the cell where the bordering is below the active tab
        /// </summary>
        private string m_strCssClassActiveTabBorderCell = CSS_CLASS_TAB_BORDERER_ACTIVE_CELL;

        /// <summary>
        /// Gets or sets the css class string to extend the style of the active tabs bordering (the line below the active tab)
        /// By default the class SelectedTab is used.
        /// Use this to add more style to the tab header, to background images and similar
        /// 
        /// This will add more style to the cell of the currently selected tab
        /// </summary>
        public string CssClassActiveTabBorderCell
        {
            get => m_strCssClassActiveTabBorderCell;
            set => m_strCssClassActiveTabBorderCell = value;
        }

        /// <summary>
        /// Defines the class of the inactive tab if the mouse is over this tab
        /// </summary>
        private string m_strCssClassInActiveTabOver = CSS_CLASS_INACTIVE_TAB_OVER;

        /// <summary>
        /// Gets or sets the css class to use for inactive tabs if the mouse is above the inactive tab.
        /// This will extend the inactive tab with styles (e.g. background images).
        /// </summary>
        public string CssClassInActiveTabOver
        {
            get => m_strCssClassInActiveTabOver;
            set => m_strCssClassInActiveTabOver = value;
        }


		/// <summary>
        /// Gets or sets the offset of subcontrols above and below the full tab control
        /// </summary>
        private int m_nTabContentOffset = 10;

		/// <summary>
        /// Gets the offset of content of the tab control
        /// </summary>
        public int TabContentOffset
        {
            get => m_nTabContentOffset;
            set => m_nTabContentOffset = value;
        }

		///<summary>
        /// The session state
        ///</summary>
        public virtual HttpSessionState Session
        {
            get
            {
                if(HttpContext.Current == null)
                    return null;
                return HttpContext.Current.Session;
            }
        }

        #region Public Methods

        /// <summary>
        /// Will clear the selection from the session and reset the selection in the browser
        /// </summary>
        public void ClearSelection()
        {
            if(Session != null)
            {
                // Clears the entry whether or not EnableSessionState is on, but does not change
                // m_SelectedTab for the current request.
                Session[SESSION_KEY_SELECTED_TAB + "_" + ID] = null;
            }
        }

        /// <summary>
        /// This method will attempt to read the selected tab from the session and restores the selection of the tab control.
        /// If enabled the session state will be accessed and the selected tab will be restored from the session variable.
        /// </summary>
        public void RestoreStateFromSession()
        {
            if (!EnableSessionState) return;
            if (Session != null)
            {
                // The key includes the control ID, so controls with different IDs keep separate
                // selections while controls with the same ID share one.
                object obj = Session[SESSION_KEY_SELECTED_TAB + "_" + ID];
                if (obj != null && obj is int)
                {
                    int nSelectedTabIndex = (int)obj;
                    // A stored index is ignored once the tab list has become shorter. Negative
                    // values are not expected because only IndexOf results of tabs that were found
                    // are stored.
                    if (nSelectedTabIndex < Tabs.Count)
                    {
                        Tab tabSelected = Tabs[nSelectedTabIndex];
                        if (tabSelected != null)
                        {
                            this.m_SelectedTab = tabSelected;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// If enabled the selected tab will be written to the users session.
        /// </summary>
        public void SaveStateInSession()
        {
            if (!EnableSessionState) return;
            // Store the state in the session for persistency across page reloads.
            if (Session != null)
            {
                // Stores the index rather than the tab object, so the selection survives the Tabs
                // list being rebuilt on every request.
                if (m_SelectedTab != null)
                    Session[SESSION_KEY_SELECTED_TAB + "_" + ID] = (object)Tabs.IndexOf(m_SelectedTab);
            }
        }

        /// <summary>
        /// Calls the event handler and proposes the tab url to be changed using the eventhandler delegate
        /// </summary>
        /// <param name="strUrl">The url that should be updated</param>
        /// <param name="tab">The tab which is relevant for being rendered.</param>
        protected void OnTabUrlPostCompiled(ref string strUrl, Tab tab)
        {
            if (TabUrlPostCompiled != null)
            {
                TabUrlPostCompiled(ref strUrl, tab);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Initializes the Control and establishes the basic look of the tabs
        /// </summary>
        /// <param name="e">The EventArgs</param>
        protected override void OnInit(EventArgs e)
        {
            // Runs before base.OnInit, so the table ID and class are set before any handlers
            // attached to Init run.
            TabTable.ID = ID_TABLE_MAIN + ID;
            TabTable.CssClass = CSS_CLASS_TABLE_MAIN;

            // Have to issue these within a form because the issuer will try to register hidden fields for viewstate and so on
            WebResourceHelper.GetInstance().RegisterStyleSheetInclude("styles.TabControlDefault.css");
            WebResourceHelper.GetInstance().RegisterClientScriptInclude("scripts.TabControl.js");
            // Image URLs come from embedded resources, so they go into an inline style block
            // instead of a static stylesheet.
            string tr_bgImgCss = "<style>" +
                 "." + CSS_CLASS_TABLE_MAIN + " { background-image: url('" + WebResourceHelper.GetInstance().GetWebResourceUrl("images.tab_bg.gif") + "');}" +
                 "." + CSS_CLASS_TABLE_MAIN + " ." + CSS_CLASS_BACKGROUND_CELL + " { background-image: url('" + WebResourceHelper.GetInstance().GetWebResourceUrl("images.tab_bg_border.gif") + "');}" +
                 "</style>";
            ((Page)HttpContext.Current.Handler).Header.Controls.Add(new LiteralControl(tr_bgImgCss));

            // Call this by hand while handling the request. It reads the selection parameter,
            // raises SelectionChanged and stores the new selection.
            base.OnInit(e);
        }

        public void FireEventHandlers()
        {
            string strSelectdTabWithIDPrefix = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.TabControlSelectionChangedGET);

            // First remove the unique ID prefix

            if (this.ID != null)
            {
                // The parameter value is the control ID followed by the tab index, for example
                // "Tabs" followed by "2". A request aimed at another control is ignored. This
                // throws if the parameter is missing and GetRequestParamString returns null.
                if (strSelectdTabWithIDPrefix.StartsWith(this.ID))
                {
                    // An ID that is a prefix of another control's ID, such as "Tab" and "Tab1",
                    // can take over the other control's value. "Tab1" plus "0" would leave "10"
                    // for "Tab".
                    strSelectdTabWithIDPrefix = strSelectdTabWithIDPrefix.Substring(this.ID.Length);
                }
                else
                    return;
            }

            int tabSelect;
            if (
                Int32.TryParse(strSelectdTabWithIDPrefix, out tabSelect)
                && tabSelect >= 0 && Tabs.Count > tabSelect
                )
            {

                Tab selectedTab = Tabs[tabSelect];
                if (selectedTab != null)
                {

                    // For a POST the event fires only when the script has set the hidden indicator
                    // to its own name. This tells a tab click apart from other form submits.
                    bool isPostBackIndicatorApplicable = HttpContext.Current.Request.RequestType.Equals("POST");

                    // if we started a normal get request we simply have to ensure that it is valid for being the selected tab
                    if (!isPostBackIndicatorApplicable && !ReferenceEquals(SelectedTab, selectedTab) && SelectionChanged != null)
                    {
                        SelectionChanged(this, selectedTab);
                    }
                    // else it was a form submit post request where we need to check the online flag for selection changed 
                    else if (isPostBackIndicatorApplicable && HttpContext.Current.Request.Form[ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR] == ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR
                        && SelectionChanged != null)
                    {
                        SelectionChanged(this, selectedTab);
                    }

                    // The selection is applied after the event has fired, so handlers still see
                    // the old tab in SelectedTab.
                    SelectedTab = selectedTab;

                    // Save the state in the session that is used for persistency across page loads
                    SaveStateInSession();
                }
            }
        }

        protected override void CreateChildControls()
        {
            // Derived controls override DoCreateChildControls to replace or skip adding the table,
            // as ExtendedTabControl does.
            DoCreateChildControls();
            base.CreateChildControls();
        }

        protected virtual void DoCreateChildControls()
        {
            Controls.Add(TabTable);
        }

        /// <summary>
        /// Overrides the OnPreRender method of a web control
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnPreRender(EventArgs e)
        {
          // The header rows are built here rather than in CreateChildControls, so changes to Tabs
          // or the selection made during the page events are reflected. Every call adds rows to
          // TabTable again.
          DoOnPreRender();
          base.OnPreRender(e);
        }

        /// <summary>
        /// Builds the header row, the hover handlers, the active tab's content table and the hidden
        /// selection indicator.
        /// </summary>
        protected virtual void DoOnPreRender()
        {

            // Holds the contents of the tab
            List<Control> activeTabContent = null;

            // Declare the variables that will be used

            int nTableCellIndex = 0;
            int nActiveTabIndex = -1;
            TableRow mainRowTabs = new TableRow();
            TableCell cellTabSpacer = new TableCell();
            // Lets the hover pass below find the tab behind each header cell and skip spacer
            // cells.
            Dictionary<TableCell, Tab> dictTableTabCellToTab = new Dictionary<TableCell, Tab>();


            foreach (Tab tab in Tabs)
            {
                TableCell tabCell = new TableCell();
                dictTableTabCellToTab.Add(tabCell, tab);
                // The width we can set here directly but we want this tooltip later but before the other styles to ensure that they will be rendered correct
                tabCell.Width = tab.Width;

                // Set the tooltip which will be used in the web control
                tabCell.ToolTip = tab.Tooltip;

                // See if the tab is disabled for mouse interaction
                if (tab.Enabled == true)
                {
                    tabCell.CssClass = m_strCssClassInactiveTab;
                }
                else
                    tabCell.CssClass = CssClassDisabledTab;

                // Set the id to the name as fall back if it is not yet set
                // NOTE: If two tabs will be given without an ID the ID will be equal which can cause to undefined behavior if you use the IDs always as unique ones. 
                if (tab.ID.Length == 0)
                {
                    tabCell.ID = tab.Name;
                    tab.ID = tab.Name;
                }
                else
                {
                    tabCell.ID = tab.ID;
                }

                // Create the url for selection and retrieve the selection of a certain identifier (the ID of the control suffixed with the tab index within the page tabs)

                string strTabUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.TabControlSelectionChangedGET, ID + Tabs.IndexOf(tab)));

                // Now give the possibility to the client to modify this url eventually (call the event of tab being compiled and assign a selection url)
                if (TabUrlPostCompiled != null)
                {
                    TabUrlPostCompiled(ref strTabUrl, tab);
                }

                if (tab.Enabled == true)
                {
                    // Add the link which needs to be clicked
                    // NOTE: This should work both for showing and hiding the search because it is derived from the clicked tab index!
                    if (RequestMethod == HTTPMethod.GET)
                    {
                        // The choice between GET and POST only decides which client script
                        // function the mousedown calls. The URL is the same for both.
                        tabCell.Attributes.Add("onmousedown", WebIOHelper.GetInstance().GetCompiledRequestUrl("SendTabSelectionChangedGET", new object[] { strTabUrl }));
                    }
                    else if (RequestMethod == HTTPMethod.POST)
                    {
                        tabCell.Attributes.Add("onmousedown", WebIOHelper.GetInstance().GetCompiledRequestUrl("SendTabSelectionChangedPOST", new object[] { strTabUrl, ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR }));
                    }
                }

                // Reset the tab header with the appropriate css classes
                if (ReferenceEquals(this.SelectedTab, tab))
                {
                    tabCell.CssClass = this.m_strCssClassActiveTab;
                }

                // The next steps involve using the ability to add custom controls to the literals that make up the names of the tabs

                // Literal serves as default for displaying something in the tab name
                LiteralControl textTabName = new LiteralControl(tab.Name);

                // Default case the tab control will use the literal to display them
                Control controlTabName = textTabName;


                // Check if the user likes to change the way the tab name is displayed
                if (AddTabName != null)
                {
                    AddTabNameEventArgs args = new AddTabNameEventArgs();
                    args.NameLiteral = textTabName;
                    args.NameControl = textTabName;
                    args.Tab = tab;
                    AddTabName(this, args);
                    // A handler may set NameControl to null, and that null is added to the cell
                    // unchecked.
                    controlTabName = args.NameControl;
                }

                // Implement the table for enabling styles of the text. We can not use the control style so we have to use a table
                Table tableTabName = new Table();
                // The "tb_" prefix keeps the name table's ID apart from the cell ID, which uses
                // the same tab ID.
                tableTabName.ID = "tb_" + tab.ID;
                tableTabName.CellPadding = 0;
                tableTabName.CellSpacing = 0;
                TableRow rowTabName = new TableRow();
                rowTabName.Cells.Add(new TableCell());
                nTableCellIndex = rowTabName.Cells.Count - 1;
                rowTabName.Cells[nTableCellIndex].Controls.Add(controlTabName);

                rowTabName.Cells[nTableCellIndex].ID = ID_TAB_NAME_CELL + tab.ID;

                tableTabName.Rows.Add(rowTabName);
                tabCell.Controls.Add(tableTabName);

                if (tabCell.CssClass == m_strCssClassActiveTab)
                {
                    mainRowTabs.Cells.Add(tabCell);
                    nActiveTabIndex = mainRowTabs.Cells.Count - 1;
                    // Only the active tab's controls are added to the page, so controls in other
                    // tabs do not take part in this request's rendering.
                    activeTabContent = tab.Controls;
                }
                else
                    mainRowTabs.Cells.Add(tabCell);

                // Create a spacer after the cell only if it is not the last tab
                if (ReferenceEquals(Tabs[Tabs.Count - 1], tab) == false)
                {
                    cellTabSpacer = new TableCell();
                    cellTabSpacer.CssClass = m_strCssClassBackgroundCell;
                    mainRowTabs.Cells.Add(cellTabSpacer);
                }
            }

            // The last iteration ends with the possibility to create the last spacer
            TableRow topSpacerRow = new TableRow();
            for (int i = 0; i < mainRowTabs.Cells.Count; i++)
            {
                topSpacerRow.Cells.Add(new TableCell() { CssClass = m_strCssClassTopSpacerCell });
                int nBackgroundIconIndex = topSpacerRow.Cells.Count - 1;
            }

            // The border row will only be created if the tab is enabled at all
            TableRow bottomBorderRow = null;
            if (nActiveTabIndex != -1)
            {
                bottomBorderRow = new TableRow();
                for (int i = 0; i < mainRowTabs.Cells.Count; i++)
                {
                    bottomBorderRow.Cells.Add(new TableCell());
                    int nBackgroundIconIndex = bottomBorderRow.Cells.Count - 1;
                    bottomBorderRow.Cells[nBackgroundIconIndex].CssClass = m_strCssClassActiveTabBordering;
                    if (i == nActiveTabIndex)
                    {
                        bottomBorderRow.Cells[nBackgroundIconIndex].CssClass = m_strCssClassActiveTabBorderCell;
                    }
                }
            }


            TabTable.Rows.Add(topSpacerRow);
            // Add the collected row to the table
            TabTable.Rows.Add(mainRowTabs);

            // Add the bottom spacer only if the border row was created which will only be the case if we have an enabled tab at all
            if (bottomBorderRow != null)
            {
                TabTable.Rows.Add(bottomBorderRow);
            }

            // Initialize the padding and spacings for the table
            TabTable.CellPadding = 0;
            TabTable.CellSpacing = 0;


            // Remove the selection framening relation for tabs that are inactive yet
            foreach (TableRow row in TabTable.Rows)
            {
                foreach (TableCell cell in row.Cells)
                {
                    if (dictTableTabCellToTab.ContainsKey(cell))
                    {
                        Tab tab = dictTableTabCellToTab[cell];
                        // Hover effects go only on enabled tabs that are not active. Disabled and
                        // active tabs get no hover handlers.
                        if (cell.CssClass == m_strCssClassInactiveTab && tab.Enabled == true)
                        {
                            // ClientID is read after the cell is in the row. The client script
                            // swaps css classes by the element's ID.
                            cell.Attributes.Add("onmouseover", WebIOHelper.GetInstance().GetCompiledRequestUrl("OnTabOver", new object[] { cell.ClientID, m_strCssClassInActiveTabOver }));
                            cell.Attributes.Add("onmouseout", WebIOHelper.GetInstance().GetCompiledRequestUrl("OnTabOut", new object[] { cell.ClientID, m_strCssClassInactiveTab }));
                        }
                        else
                        {
                            cell.Attributes.Remove("onmouseover");
                            cell.Attributes.Remove("onmouseout");
                        }
                    }
                }
            }


            // Add the content for the current active tab if the control contains one at all
            if (activeTabContent != null)
            {
                // Add the table for styling the contents of the tabs
                Table tableTabContents = new Table();
                // Add a class for the table which contains the content of the tabs
                // We allow to override the css class for rendering the tab contents
                tableTabContents.CssClass = m_strCssClassTableTabContent;
                tableTabContents.CellPadding = 0;
				// TabContentOffset is used as the cell spacing, so it sets the gap around the
				// content in pixels.
				tableTabContents.CellSpacing = TabContentOffset;
                TableRow rowTabContents = new TableRow();
                rowTabContents.Cells.Add(new TableCell());
                int nIndex = rowTabContents.Cells.Count - 1;
                foreach (Control control in activeTabContent)
                {
                    rowTabContents.Cells[nIndex].Controls.Add(control);
                }
                tableTabContents.Rows.Add(rowTabContents);
                Controls.Add(tableTabContents);
            }

            LiteralControl hiddenInput = new LiteralControl();
            // Starts empty, and the client script fills it for a POST tab change.
            // FireEventHandlers compares it with its own name. It uses a fixed name, so two tab
            // controls on the same form share one indicator.
            hiddenInput.Text = "<input type=\"hidden\" name=\"{0}\" id=\"{0}\" value=\"\" />";
            hiddenInput.Text = string.Format(hiddenInput.Text, ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR);
            Controls.Add(hiddenInput);
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
          // The name cells are rewritten just before rendering, so the AddTabName output reflects
          // state as it is at render time.
          DoRenderControl();
          // Do these invocations to enable other applications to easiliy extend the functionality of the tabcontrol
          if (RenderEvent != null)
          {
            RenderEvent(this, new System.EventArgs());
          }
          base.RenderControl(writer);
        }

        protected virtual void DoRenderControl()
        {
            // Do some modifications of the name cells, which might be changed because of the nature of the AddTabName event

            foreach (Tab tabItem in Tabs)
            {
                // Looks up each name cell by the ID set in DoOnPreRender. A tab added after
                // prerender has no cell, so the cast value is null and the tab is skipped.
                TableCell tableTo = (TableCell)this.FindControl(ID_TAB_NAME_CELL + tabItem.ID);
                if (tableTo == null)
                    continue;
                tableTo.Controls.Clear();
                LiteralControl textTabName = new LiteralControl(tabItem.Name);

                // Default case the tab control will use the literal to display them
                Control controlTabName = textTabName;


                // Check if the user likes to change the way the tab name is displayed
                if (AddTabName != null)
                {
                    AddTabNameEventArgs args = new AddTabNameEventArgs();

                    args.NameLiteral = textTabName;

                    args.NameControl = textTabName;
                    args.Tab = tabItem;
                    AddTabName(this, args);
                    controlTabName = args.NameControl;
                }
                tableTo.Controls.Add(controlTabName);
            }
        }

        public event EventHandler RenderEvent;

        #endregion

    }
}
