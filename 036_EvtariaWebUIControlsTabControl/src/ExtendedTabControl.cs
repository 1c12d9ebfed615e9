using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.Helper;

namespace Evtaria.Web.UI.Controls.TabControl
{
    /// <summary>
    /// This control extends the control with a new (rendered) multi view server control.
    /// In the events TabControlsCreated and TabClicked you will be able to add controls in the multi view of the tab that is selected.
    /// Actually only one view will be rendered on the client.
    /// In addition the events of the standard tab control can be used (see TabControl events).
    /// </summary>
    public class ExtendedTabControl : TabControl, IPostBackEventHandler
    {
        /// <summary>
        /// Holds all the panels that represents the different views
        /// </summary>
        List<Panel> m_listTabPanels = new List<Panel>();

        /// <summary>
        /// Will hold if the child controls where ever created
        /// </summary>
        bool m_bChildControlsCreated;

        /// <summary>
        /// Gets whether the controls where ever created
        /// </summary>
        public bool ChildControlsCreated
        {
            // Reports true once CreateChildControls has run at least once; it is never reset to
            // false afterwards.
            get => m_bChildControlsCreated;
        }

        /// <summary>
        /// Stores the currently selected tab.
        /// The default value is the first tab.
        /// If the specified tab is not part of the collection of tabs, an exception will be thrown
        /// </summary>
        public override Tab SelectedTab
        {
            get => base.SelectedTab;
            set
            {
                // The base setter throws for a tab that is not in Tabs, so neither the session nor
                // the child controls are touched for an invalid value.
                base.SelectedTab = value;
                // Store the selection in the session if enabled
                SaveStateInSession();
                // Only if the child controls where created we have to recall the creation
                if (m_bChildControlsCreated)
                {
                    // Reset the tabs
                    CreateChildControls();
                }
            }
        }

        /// <summary>
        /// Reads from HttpContext.Current rather than the page, so it returns null outside a
        /// request instead of throwing.
        /// </summary>
        public override HttpSessionState Session
        {
            get
            {
                if(HttpContext.Current == null)
                {
                    return null;
                }
                return HttpContext.Current.Session;
            }
        }

        /// <summary>
        /// Stores the multi view server control
        /// </summary>
        MultiView m_tabMultiView;

        /// <summary>
        /// Gets or sets the multi view server control
        /// </summary>
        public MultiView TabMultiView
        {
            get => m_tabMultiView;
            set => m_tabMultiView = value;
        }

        /// <summary>
        /// Does nothing because the tabs will be created in the CreateChildControl method which will be called after this one
        /// </summary>
        protected override void DoCreateChildControls()
        {
        }

        /// <summary>
        /// The control will be newly created to ensure that the actual sub controls of the selected tab will be created.
        /// Additionally a TabControlsCreated event will be fired
        /// </summary>
        protected override void CreateChildControls()
        {
            // First we have to declare the variables that will be used
            int         nTableCellIndex             = 0;
            // Index of the active tab's cell within mainRowTabs, where spacer cells sit between
            // the tabs. With three tabs and the second one selected it is 2, not 1.
            int         nActiveTabIndex             = -1;
            // Position of the active tab in Tabs, without counting spacers. It only serves as a
            // flag that some tab is active before the multi view gets filled.
            int         nActiveTableCellIndex       = -1;
            TableRow    mainRowTabs                 = new TableRow();
            TableCell   cellTabSpacer               = new TableCell();
            int         nBackgroundIconIndex        = 0;
            int         nTabIndex                   = 0;
            TableRow    topSpacerRow; TableRow bottomBorderRow;

            // Reset the panel collection
            m_listTabPanels = new List<Panel>();

            // Reset the main table
            m_tabTable = new Table();

            // Maps each tab to its name cell so the names can be written again once the multi view
            // has been built.
            Dictionary<Tab, TableCell> dictTabTable = new Dictionary<Tab, TableCell>();

            // We have to clear the current controls so the should be remarked at the page the last time for the current rendering/postback round only
            Controls.Clear();

            // Add the control because after the clearing we need it again
            Controls.Add(TabTable);

            // This builds the same header layout as TabControl.DoOnPreRender but sends clicks as a
            // post back to this control. It also leaves out the hover handlers, the AddTabName
            // hook and the hidden indicator input.
            foreach(Tab tab in Tabs)
            {
                TableCell tabCell = new TableCell();
                // The width we can set here directly but we want this tooltip later but before the other styles to ensure that they will be rendered correct
                tabCell.Width = tab.Width;

                // Set the tooltip which will be used in the web control
                tabCell.ToolTip = tab.Tooltip;

                // See if the tab is disabled for mouse interaction
                if(tab.Enabled == true)
                {
                    tabCell.CssClass = CssClassInactiveTab;
                }
                else
                {
                    tabCell.CssClass = CssClassDisabledTab;
                }

                // Set the id to the name as fall back if it is not yet set
                // NOTE: If two tabs will be given without an ID the ID will be equal which can cause to undefined behavior if you use the IDs always as unique ones. 
                if(tab.ID.Length == 0)
                {
                    // The ID is written back onto the tab, so a tab without an ID keeps its name
                    // as ID on later rebuilds even if the name changes.
                    tabCell.ID = tab.Name;
                    tab.ID = tab.Name;
                }
                else
                {
                    tabCell.ID = tab.ID;
                }

                // Create the url for selection and retrieve the selection of a certain identifier (the ID of the control suffixed with the tab index within the page tabs)
                string strTabUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(new RequestParam(RequestParam.ReqParams.TabControlSelectionChangedGET, ID + Tabs.IndexOf(tab).ToString()));

                // Now give the possibility to the client to modify this url eventually (call the event of tab being compiled and assign a selection url)
                OnTabUrlPostCompiled(ref strTabUrl, tab);

                // The post back argument is the plain tab index without the control ID prefix.
                // RaisePostBackEvent reads it back as an int.
                if (tab.Enabled == true)
                {
                    // Add the link which needs to be clicked
                    // NOTE: This should work both for showing and hiding the search because it is derived from the clicked tab index!
                    tabCell.Attributes.Add("onmousedown", Page.ClientScript.GetPostBackEventReference(this, nTabIndex.ToString()));
                }

                // Reset the tab header with the appropriate css classes
                if(ReferenceEquals(SelectedTab, tab))
                {
                    tabCell.CssClass = CssClassActiveTab;
                }


                // This literal is replaced later by the loop that rewrites the names, so anything
                // done to it here does not last.
                LiteralControl textTabName = new LiteralControl(tab.Name);

                // Implement the table for enabling styles of the text. We can not use the control style so we have to use a table
                Table tableTabName = new Table();
                tableTabName.CellPadding = 0;
                tableTabName.CellSpacing = 0;
                TableRow rowTabName = new TableRow();
                rowTabName.Cells.Add(new TableCell());
                nTableCellIndex = rowTabName.Cells.Count - 1;
                rowTabName.Cells[nTableCellIndex].Controls.Add(textTabName);

                rowTabName.Cells[nTableCellIndex].ID = ID_TAB_NAME_CELL + tab.ID;
                dictTabTable.Add(tab, rowTabName.Cells[nTableCellIndex]);


                tableTabName.Rows.Add(rowTabName);
                tabCell.Controls.Add(tableTabName);

                // The active tab is recognised by its css class. If CssClassActiveTab is equal to
                // the inactive or disabled class, other tabs are counted as active as well.
                if (tabCell.CssClass == CssClassActiveTab)
                {
                    mainRowTabs.Cells.Add(tabCell);
                    nActiveTabIndex = mainRowTabs.Cells.Count - 1;
                    nActiveTableCellIndex = nTabIndex;
                }
                else
                {
                    mainRowTabs.Cells.Add(tabCell);
                }

                // Create a spacer after the cell only if it is not the last tab
                if(ReferenceEquals(Tabs[Tabs.Count - 1], tab) == false)
                {
                    cellTabSpacer = new TableCell();
                    cellTabSpacer.CssClass = CssClassBackgroundCell;
                    mainRowTabs.Cells.Add(cellTabSpacer);
                }

                nTabIndex++;
            }

            // The last iteration ends with the possibility to create the last spacer
            topSpacerRow = new TableRow();
            // There is one top spacer for every header cell, spacers included, so the rows line up
            // column by column.
            for (int i = 0; i < mainRowTabs.Cells.Count; i++ )
            {
                topSpacerRow.Cells.Add(new TableCell() { CssClass = CssClassTopSpacerCell });
                nBackgroundIconIndex = topSpacerRow.Cells.Count - 1;
            }

            // The border row will only be created if the tab is enabled at all
            bottomBorderRow = null;
            // There is no border row when no cell carries the active class, for example when Tabs
            // is empty.
            if(nActiveTabIndex != -1)
            {
                bottomBorderRow = new TableRow();
                for(int i=0; i < mainRowTabs.Cells.Count; i++)
                {
                    bottomBorderRow.Cells.Add(new TableCell());
                    nBackgroundIconIndex = bottomBorderRow.Cells.Count - 1;
                    bottomBorderRow.Cells[nBackgroundIconIndex].CssClass = CssClassActiveTabBordering;
                    if( i == nActiveTabIndex)
                    {
                        bottomBorderRow.Cells[nBackgroundIconIndex].CssClass = CssClassActiveTabBorderCell;
                    }
                }
            }


            TabTable.Rows.Add(topSpacerRow);
            // Add the collected row to the table
            TabTable.Rows.Add(mainRowTabs);

            // Add the bottom spacer only if the border row was created which will only be the case if we have an enabled tab at all
            if(bottomBorderRow != null)
            {
                TabTable.Rows.Add(bottomBorderRow);
            }

            // Initialize the padding and spacings for the table
            TabTable.CellPadding = 0;
            TabTable.CellSpacing = 0;

            // If there was an active tab registered add the contents of all tabs into the views of the multi view
            if(nActiveTableCellIndex != -1)
            {
                // Views are matched to tabs by index, so TabMultiView must have at least
                // Tabs.Count views or Views[i] throws. TabMultiView must also be assigned before
                // this runs.
                for(int i = 0; i < Tabs.Count; i++)
                {
                    // Adding a control to a view takes it out of its previous parent, so on a
                    // rebuild the same controls move into the views again.
                    foreach(Control control in Tabs[i].Controls)
                    {
                        if(control != null)
                        {
                            TabMultiView.Views[i].Controls.Add(control);
                        }
                    }
                }

                // Add the multi view in this step
                TabMultiView.ActiveViewIndex = SelectedTabIndex;
                // The multi view is added after the header table, so it renders below the tabs.
                Controls.Add(TabMultiView);
                // Taking the views out of their former parent unloaded their validators, which
                // leave the page's list on unload: they are listed again, so the page validates them.
                RegisterValidators(TabMultiView);
            }

            // At least the name of the tab should be part of the created client items. Thus we need for each tab an identifier
            foreach (var tabItem in Tabs)
            {
                // The name cells get a new literal here, so the names are set even though
                // DoRenderControl is empty in this class.
                TableCell tableTo = dictTabTable[tabItem];
                tableTo.Controls.Clear();
                tableTo.Controls.Add(new LiteralControl(tabItem.Name));
            }

            // Mark the child controls as created
            m_bChildControlsCreated = true;
            // Child view state is dropped because the tree is rebuilt from scratch, and old state
            // would not match the new controls.
            ClearChildViewState();

            // Call the base implementation; the table is not added again because DoCreateChildControls does nothing here
            base.CreateChildControls();

            // Give the event to the parent to create the actual tab's tab control
            TabControlsCreated?.Invoke(this, new System.EventArgs());
        }


        private void RegisterValidators(Control control)
        {
            // HasControls leaves composite controls that have not made their children yet as they are.
            if (!control.HasControls())
                return;
            foreach (Control child in control.Controls)
            {
                IValidator validator = child as IValidator;
                if (validator != null && Page != null && !Page.Validators.Contains(validator))
                {
                    Page.Validators.Add(validator);
                }
                RegisterValidators(child);
            }
        }

        /// <summary>
        /// Ensure the child controls, This can be used from outside.
        /// In the classic ensure child controls the DoCreateChildControls is called which
        /// does not create the data of the extended tabcontrol
        /// </summary>
        public void DoEnsureChildControls()
        {
            // Builds the controls only if they are not yet created. Use RecreateChildControls to
            // force a rebuild.
            EnsureChildControls();
        }

        /// <summary>
        /// Will set the view index of the multi view
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(System.EventArgs e)
        {
            // The active view is synced again just before rendering in case SelectedTab changed
            // after the build. This throws if TabMultiView was never set.
            m_tabMultiView.ActiveViewIndex = Tabs.IndexOf(SelectedTab);
            base.OnPreRender(e);
        }

        // Overwriting this method is needed to avoid the default pre rendering because we override the namings for the table cell with the current naming
        protected override void DoOnPreRender()
        {
        }

        /// <summary>
        /// Overwriten to avoid code duplication, but the active tabs content is always the same
	    /// as the tabs, only 1 view is rendered on the client
        /// </summary>
        protected override void DoRenderControl()
        {
        }


        /// <summary>
        /// Tabcontrols need to be newly created to register the javascript tab width
        /// </summary>
        public void RecreateChildControls()
        {
            // Always rebuilds, even if the controls already exist, which also resets the panels
            // and the header table.
            CreateChildControls();
        }

        #region IPostBackEventHandler Members

        /// <summary>
        /// Fires the tab clicked event in the case an eventargument was given
        /// </summary>
        /// <param name="eventArgument"></param>
        public void RaisePostBackEvent(string eventArgument)
        {
            int nTabIndexClicked;

            // Only the TabClicked event is raised. SelectedTab is not changed here, so handlers
            // have to set it themselves if needed.
            if (int.TryParse(eventArgument, out nTabIndexClicked) && TabClicked != null)
            {
                // The index is passed as parsed, with no range check against Tabs.
                TabClickedEventArgs args = new TabClickedEventArgs();
                args.TabIndex = nTabIndexClicked;
                TabClicked.Invoke(this, args);
            }
        }

        #endregion

        /// <summary>
        /// This method should be used to clear the saved object from session
        /// Normally not needed, but if you have more than one tab based controls on one page
        /// and you want to get back from a details view to the main tabs, this methods should be helpfull
        /// </summary>
        public static void ClearAllSessionStates()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                // Setting an entry to null keeps the key, so Count and the indexes stay valid
                // while the loop runs.
                for (int i = 0; i < HttpContext.Current.Session.Count; i++)
                {
                    string sessionKey = HttpContext.Current.Session.Keys[i];
                    // Matches the session keys built from SESSION_KEY_SELECTED_TAB plus "_" plus
                    // the control ID, across every tab control in the session.
                    if (sessionKey.StartsWith("TabControlSelectedTab_"))
                    {
                        HttpContext.Current.Session[sessionKey] = null;
                    }
                }
            }
        }

        #region Nested type: TabClickedEventArgs

        /// <summary>
        /// Event arguments holding the index of the tab that was clicked
        /// </summary>
        public class TabClickedEventArgs : System.EventArgs
        {
            /// <summary>
            /// Zero-based position in Tabs of the clicked tab, taken from the post back argument.
            /// </summary>
            public int TabIndex { get; set; }
        }

        #endregion

        #region Nested type: TabClickedDelegate

        /// <summary>
        /// Handler signature for TabClicked.
        /// </summary>
        public delegate void TabClickedDelegate(object sender, TabClickedEventArgs eventArgs);

        #endregion

        #region Events

        /// <summary>
        /// Will be called when a tab was clicked on the client and the post back arrived
        /// </summary>
        public event TabClickedDelegate TabClicked;


        /// <summary>
        /// Will be called after the children controls will be built, so you have the time to add the created controls in you tab view
        /// </summary>
        public event System.EventHandler TabControlsCreated;

        #endregion
    }
}
