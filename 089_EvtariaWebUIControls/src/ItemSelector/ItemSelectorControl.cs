/*
 * Builds a two-list item picker on top of AccountSelector: one grid of available items and one of
 * selected items, plus a category chooser that is either a free search text box or a tree-style
 * combo box. The base class asks for each piece through the GetWebComponent overrides, and
 * GetListDataGrid gives both grids the same table layout and event wiring. Moves, double-clicks,
 * paging and searches are passed on as this control's events or virtual hooks, and hosts push data
 * back in through DoDataBind. SearchText, SearchTextToUse and DoesSearchTextMatchCategory together
 * decide whether the typed text is a search term or just the name of a category. Exit runs the
 * closing sequence once, and ParseSelectedItemsTypes seeds SelectedObjects only on a first,
 * non-postback request.
 */
using Evtaria.Web.UI.Controls.DataGrid;
using Evtaria.Web.UI.Controls.ExtendedTextBox;
using Evtaria.Web.UI.Controls.ItemSelectionControl;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.SearchPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.Helper;
using Evtaria.Database;
using System.Data.Odbc;
using System.Data;

namespace Evtaria.Web.UI.Controls.ItemSelector
{
    using DataGrid = Evtaria.Web.UI.Controls.DataGrid.DataGrid;

    /// <summary>
    /// Both search inputs and the category combo box are created lazily on first access, so
    /// configuration properties read during creation must be set before that access.
    /// </summary>
    [DefaultProperty("Text"),
    ToolboxData("<{0}:WebCustomControl1 runat=server></{0}:WebCustomControl1>")]
    public class ItemSelectorControl : AccountSelector
    {
        private const string SELECTED_ITEMS = "SELECTED_ITEMS";

        /// <summary>
        /// Backing fields for the lazily created child controls; each is null until its property or
        /// the matching GetWebComponent override first runs.
        /// </summary>
        private ExtendedTextBoxControl m_txtSearchTextBox = null;
        private PopupSelectionControl m_destinationTypesPopupSelection = null;
        private DataGrid m_selectedItemsGrid = null;
        private DataGrid m_availableItemsGrid = null;
        private WebSearchPanel m_searchPanel = null;
        /// <summary>
        /// Explicit search text. While it is non-null, SearchTextToUse returns it instead of
        /// reading the text box or combo box.
        /// </summary>
        private string m_strSearchTextToUse = null;
        private string m_strImageUrlNavLeft = null;
        private string m_strImageUrlNavLeft2 = null;
        private string m_strImageUrlNavRight = null;
        private string m_strImageUrlNavRight2 = null;

        private List<ItemSelectorGrid> m_listGrids = new List<ItemSelectorGrid>();
        /// <summary>
        /// Stays at -1 until a host sets it; nothing in this class reads it back apart from the
        /// VirtualRecordCount property.
        /// </summary>
        private int m_iVirtualRecordCount = -1;

        /// <summary>
        /// Raised by Exit before selections are received or the session is cleared; bSaved is true
        /// only for the Close action.
        /// </summary>
        public delegate void OnClosingDelegate(bool bSaved);
        public event OnClosingDelegate OnClosing = null;

        /// <summary>
        /// Reads the session from the current HTTP context rather than from Page, so it works even
        /// when no Page is attached.
        /// </summary>
        protected HttpSessionState Session
        {
            get { return HttpContext.Current.Session; }
        }

        public ExtendedTextBoxControl SearchTextBox
        {
            get
            {
                // The EnterPressed handler is attached only when the box is first created, so it
                // is wired once per control instance.
                if (m_txtSearchTextBox == null)
                {
                    m_txtSearchTextBox = new ExtendedTextBoxControl();
                    m_txtSearchTextBox.ID = "m_txtSearchTextBox";
                    m_txtSearchTextBox.EnterPressed += new ExtendedTextBoxControl.EnterPressedDelegate(m_txtSearchTextBox_EnterPressed);
                }

                return m_txtSearchTextBox;
            }
        }

        public PopupSelectionControl DestinationTypesPopupSelection
        {
            get
            {
                // SkinIDDestinationType is read only here, on the first access; setting it
                // afterwards has no effect on the already-built combo box.
                if (m_destinationTypesPopupSelection == null)
                {
                    m_destinationTypesPopupSelection = new PopupSelectionControl();
                    m_destinationTypesPopupSelection.TextFieldNoBorder = true;
                    m_destinationTypesPopupSelection.FireOwnEvents = true;
                    m_destinationTypesPopupSelection.ID = "DestinationType";
                    m_destinationTypesPopupSelection.ControlMode = PopupSelectionControl.ControlModes.ComboBox;
                    m_destinationTypesPopupSelection.CssClass = "dropdownbox";
                    if (!string.IsNullOrEmpty(SkinIDDestinationType))
                    {
                        m_destinationTypesPopupSelection.SkinID = SkinIDDestinationType;
                    }
                    {
                        // Pressing Enter and changing the value both cause a postback, which lets
                        // ddAccountTypes_ValueChanged and ddAccountTypes_EnterPressed run on the
                        // server.
                        m_destinationTypesPopupSelection.AutoPostback = true;
                        m_destinationTypesPopupSelection.TextOverridesSelectedValues = true;
                        m_destinationTypesPopupSelection.AutoPostbackOnPopupHidden = false;
                        m_destinationTypesPopupSelection.EnterAutoPostback = true;
                        m_destinationTypesPopupSelection.EnterPressed += new PopupSelectionControl.EnterPressedDelegate(ddAccountTypes_EnterPressed);
                        m_destinationTypesPopupSelection.ValueChanged += new PopupSelectionControl.ValueChangedDelegate(ddAccountTypes_ValueChanged);
                        m_destinationTypesPopupSelection.ChildItemControlsCreatedEvent += new Evtaria.Web.UI.Controls.ExtendedComposite.ExtendedCompositeControl.ChildItemControlsCreatedDelegate(ddAccountTypes_ChildItemControlsCreatedEvent);
                    }
                }

                return m_destinationTypesPopupSelection;
            }
        }

        public string SkinIDDestinationType
        {
            get;
            set;
        }

        public override AccountCategory SelectedCategory
        {
            set
            {
                // SelectedCategorySet is raised only for assignments made outside initialization.
                // ddAccountTypes_ChildItemControlsCreatedEvent then copies the category's display
                // name into the combo box. Internal code that assigns base.SelectedCategory
                // directly skips this flag.
                base.SelectedCategory = value;
                if (!Initializing)
                {
                    SelectedCategorySet = true;
                }
            }
            get
            {
                return base.SelectedCategory;
            }
        }

        private bool SelectedCategorySet
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>SelectedItemsGrid</c> gets the grid that shows the selected items
        /// </summary>
        public DataGrid SelectedItemsGrid
        {
            get
            {
                return m_selectedItemsGrid;
            }
        }

        /// <summary>
        /// Property <c>AvailableItemsGrid</c> gets the grid that shows the available items
        /// </summary>
        public DataGrid AvailableItemsGrid
        {
            get
            {
                return m_availableItemsGrid;
            }
        }

        /// <summary>
        /// Property <c>DataGridTableCssStyle</c> gets the CSS Style to use when rendering the lists
        /// </summary>
        public string DataGridTableCssStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>ImageCssStyle</c> gets the CSS Style to use when rendering the CSS class for images
        /// </summary>
        public string ImageCssStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>FooterCssStyle</c> gets the CSS Style to use when rendering the CSS class for footer
        /// </summary>
        public string FooterCssStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>ShowPaging</c> gets/sets whether control is to show paging
        /// </summary>
        public bool ShowPaging
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>ShowMaxRecordsExceededLabel</c> gets/sets whether control is to show the max records exceeded label
        /// </summary>
        public bool ShowMaxRecordsExceededLabel
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>CssClassMaxRecordsExceededLabel</c> 
        /// </summary>
        public string CssClassMaxRecordsExceededLabel
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>MaxRecordsToShow</c> = 0: no restriction
        /// </summary>
        public int MaxRecordsToShow
        {
            get;
            set;
        }

        /// <summary>
        /// Property <c>MaxRecordsToShowExceededMessageFormatString</c>
        /// </summary>
        public string MaxRecordsToShowExceededMessageFormatString
        {
            get;
            set;
        }

        public string CssClassSearchPanel
        {
            set
            {
                SearchPanel.CssClassMainContainer = value;
            }
            get
            {
                return SearchPanel.CssClassMainContainer;
            }
        }

        public string CssContentCell
        {
            get;
            set;
        }

        public WebSearchPanel SearchPanel
        {
            get
            {
                // The panel's ID is taken from this.ID when the panel is first built, so a later
                // change to this control's ID does not rename it. Reading CssClassSearchPanel also
                // builds it.
                if (m_searchPanel == null)
                {
                    m_searchPanel = new Evtaria.Web.UI.Controls.SearchPanel.WebSearchPanel();

                    m_searchPanel.ID = this.ID + "_searchPanel";
                    m_searchPanel.ShowSearchBox = true;
                    m_searchPanel.ShowFilterControl = false;
                    m_searchPanel.ShowAlphabeticalAll = false;
                    m_searchPanel.ShowAlphabeticalList = false;
                    m_searchPanel.FireOwnEvents = true;
                    m_searchPanel.SearchClick += new Evtaria.Web.UI.Controls.SearchPanel.WebSearchPanel.SearchClickDelegate(searchPanel_SearchClick);
                }

                return m_searchPanel;
            }
        }

        private string SearchTextToUse
        {
            get
            {
                // The order of checks is: an explicit override, then the free text box when the
                // "all" category is active, then the combo box. On a postback the combo box's
                // posted text field is read, because its Value is not yet restored from the form
                // at that point.
                if (m_strSearchTextToUse != null)
                {
                    return m_strSearchTextToUse;
                }
                else if (SelectedCategory == base.AccountTypeSubscriptions.CategoryAll)
                {
                    return SearchTextBox.Text;
                }
                else
                {
                    if (Page.IsPostBack)
                    {
                        return DestinationTypesPopupSelection.FormValueTextField;
                    }
                    else
                    {
                        return DestinationTypesPopupSelection.Value;
                    }
                }
            }
            set
            {
                m_strSearchTextToUse = value;
            }
        }

        public string SearchText
        {
            set
            {
                // A non-empty value goes straight into whichever input the current category shows:
                // the text box for the "all" category, the combo box otherwise.
                if (!string.IsNullOrEmpty(value))
                {
                    if (SelectedCategory == base.AccountTypeSubscriptions.CategoryAll)
                    {
                        SearchTextBox.Text = value;
                    }
                    else
                    {
                        DestinationTypesPopupSelection.SelectedValue = value;
                    }
                }
                else
                {
                    // With an empty value, the text box and combo box are not touched directly.
                    // Instead, the override held in m_strSearchTextToUse is set. When the current
                    // text names no category, the combo box is cleared and the override falls back
                    // to the first remaining selected item's text, or "". When the current text
                    // does name a category, the override keeps the combo box's Value so the
                    // category stays shown.
                    if (!SearchTextMatchesCategory)
                    {
                        if (SelectedCategory == base.AccountTypeSubscriptions.CategoryAll)
                        {
                            SearchTextToUse = "";
                        }
                        else
                        {
                            DestinationTypesPopupSelection.ClearTextBoxAndSelectedValue();

                            if (DestinationTypesPopupSelection.SelectedIndex != -1)
                            {
                                SearchTextToUse = DestinationTypesPopupSelection.SelectedItem.Text;
                            }
                            else
                            {
                                SearchTextToUse = "";
                            }
                        }
                    }
                    else
                    {
                        if (SelectedCategory == base.AccountTypeSubscriptions.CategoryAll)
                        {
                            SearchTextToUse = "";
                        }
                        else
                        {
                            SearchTextToUse = DestinationTypesPopupSelection.Value;
                        }
                    }
                }
            }
            get
            {
                // The text counts as no search at all when it equals a category display name. For
                // example, typing " Groups " while a category is displayed as "groups" makes this
                // return "", because the comparison trims the text and ignores case.
                if (SearchTextMatchesCategory)
                {
                    return string.Empty;
                }
                else
                {
                    return SearchTextToUse;
                }
            }
        }

        public bool EnableSearch
        {
            get;
            set;
        }


        /// <summary>
        /// Property <c>SearchTextMatchCategory</c> checks whether search textbox (search category) content matches an account category
        /// </summary>
        public bool SearchTextMatchesCategory
        {
            get
            {
                return DoesSearchTextMatchCategory(false);
            }
        }

        /// <summary>
        /// Property <c>SearchTextMatchVisibleCategory</c> checks whether search textbox (search category) content matches a visible
        /// account category
        /// </summary>
        public bool SearchTextMatchesVisibleCategory
        {
            get
            {
                return DoesSearchTextMatchCategory(true);
            }
        }

        /// <summary>
        /// Property <c>ImageUrlNavLeft</c> return path to image NAV LEFT
        /// </summary>
        public string ImageUrlNavLeft
        {
            get { return m_strImageUrlNavLeft; }
            set { m_strImageUrlNavLeft = value; }
        }

        /// <summary>
        /// Property <c>ImageUrlNavLeft2</c> return path to image NAV LEFT 2
        /// </summary>
        public string ImageUrlNavLeft2
        {
            get { return m_strImageUrlNavLeft2; }
            set { m_strImageUrlNavLeft2 = value; }
        }

        /// <summary>
        /// Property <c>ImageUrlNavRight</c> return path to image NAV RIGHT
        /// </summary>
        public string ImageUrlNavRight
        {
            get { return m_strImageUrlNavRight; }
            set { m_strImageUrlNavRight = value; }
        }

        /// <summary>
        /// Property <c>ImageUrlNavRight2</c> return path to image NAV RIGHT 2
        /// </summary>
        public string ImageUrlNavRight2
        {
            get { return m_strImageUrlNavRight2; }
            set { m_strImageUrlNavRight2 = value; }
        }

        public bool UseImagesForPaging
        {
            get;
            set;
        }

        public bool AllSelected
        {
            get
            {
                // The flag lives in ViewState as "1" or "0", so it survives postbacks. A missing
                // or non-string entry reads as false.
                if (ViewState["HiddenSelectedAll"] is string hiddenSelectedAll)
                {
                    return hiddenSelectedAll.Equals("1");
                }
                else
                {
                    return false;
                }
            }
            set
            {
                ViewState["HiddenSelectedAll"] = value ? "1" : "0";
            }
        }




        public string DataGridSkinID
        {
            get;
            set;
        }

        public override object DataSource
        {
            set
            {
                // The value reaches the available-items grid only if that grid already exists. The
                // base class always stores it, whatever the grid's state.
                if (m_availableItemsGrid != null)
                {
                    m_availableItemsGrid.DataSource = value;
                }

                base.DataSource = value;
            }
            get
            {
                return base.DataSource;
            }
        }

        public int VirtualRecordCount
        {
            get
            {
                return m_iVirtualRecordCount;
            }
            set
            {
                m_iVirtualRecordCount = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSelectorControl"/> class.
        /// </summary>
        /// <param name="db">The db.</param>
        /// <param name="strControlName">Name of the control.</param>
        public ItemSelectorControl(DatabaseHelper db, string strControlName) : base(db, strControlName)
        {
            // Both constructors apply the same defaults after the base constructor has run, so
            // these override any values set there.
            RegisterScript = false;
            LegacyMode = false;
            UseImagesForPaging = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSelectorControl"/> class.
        /// </summary>
        /// <param name="db">The db.</param>
        /// <param name="strControlName">Name of the control.</param>
        /// <param name="bRefreshSourceWindowOnExit">if set to <c>true</c> [b refresh source window on exit].</param>
        /// <param name="bResetSourceWindowFormOnExit">if set to <c>true</c> [b reset source window form on exit].</param>
        public ItemSelectorControl(DatabaseHelper db, string strControlName, bool bRefreshSourceWindowOnExit, bool bResetSourceWindowFormOnExit) : base(db, strControlName, bRefreshSourceWindowOnExit, bResetSourceWindowFormOnExit)
        {
            RegisterScript = false;
            LegacyMode = false;
            UseImagesForPaging = true;
        }


        protected override Control GetWebComponentSelectedItems()
        {
            // The selected-items grid is built with bSource false, so it gets the large page size
            // instead of MaxRecordsToShow. The new grid is kept so SelectedItemsGrid, OnMove and
            // DoDataBind can reach it.
            DataGrid dummy;
            Control control = GetListDataGrid("selectedItemsGrid", out dummy, false);
            m_selectedItemsGrid = dummy;

            return control;
        }

        /// <summary>
        /// Builds an outer table with two rows: a content row holding an inner table with the grid,
        /// and a footer row used as the pager cell. All three are recorded in a new
        /// ItemSelectorGrid added to m_listGrids. Each call creates a fresh grid and a new list
        /// entry. bSource marks the available-items grid, which is the only one that gets the
        /// record limit settings.
        /// </summary>
        private Control GetListDataGrid(string strID, out DataGrid dataGrid, bool bSource)
        {
            ItemSelectorGrid grid = new ItemSelectorGrid();

            Table table = new Table();
            table.ID = "tb" + strID;
            {
                if (!string.IsNullOrEmpty(DataGridTableCssStyle))
                {
                    table.CssClass = DataGridTableCssStyle;
                }
                table.CellPadding = 0;
                table.CellSpacing = 0;
            }
            grid.MainTable = table;

            TableRow tableRow = new TableRow();
            table.Rows.Add(tableRow);

            TableCell tableCell = new TableCell();
            // The "content" and, further down, the "footer" attributes are custom markers written
            // into the rendered cells.
            tableCell.Attributes.Add("content", "1");
            if (!string.IsNullOrEmpty(CssContentCell))
            {
                tableCell.CssClass = CssContentCell;
            }
            tableRow.Cells.Add(tableCell);

            grid.ContentCell = tableCell;

            Table innerTable = new Table();
            innerTable.CellPadding = 0;
            innerTable.CellSpacing = 0;
            innerTable.Rows.Add(new TableRow());

            TableCell innerCell = new TableCell();
            innerTable.Rows[0].Cells.Add(innerCell);

            dataGrid = new Evtaria.Web.UI.Controls.DataGrid.DataGrid();

            dataGrid.ID = strID;
            {
                dataGrid.ShowPaging = ShowPaging;
                dataGrid.ShowMaxRecordsExceededLabel = ShowMaxRecordsExceededLabel;

                // With MaxRecordsToShow = 50, the available grid pages at 50 rows, while the
                // selected grid gets a page size of 100000, so it shows up to 100000 rows on one
                // page. With 0, neither PageSize is set and both grids keep their own default.
                if (bSource)
                {
                    dataGrid.MaxRecordsToShow = MaxRecordsToShow;
                    dataGrid.MaxRecordsToShowExceededMessageFormatString = MaxRecordsToShowExceededMessageFormatString;
                    dataGrid.CssClassMaxRecordsExceededLabel = CssClassMaxRecordsExceededLabel;

                    if (MaxRecordsToShow > 0)
                    {
                        dataGrid.PageSize = MaxRecordsToShow;
                    }
                }
                else
                {
                    if (MaxRecordsToShow > 0)
                    {
                        dataGrid.PageSize = 100000;
                    }
                }
                dataGrid.UsePagingBasicArrows = true;
                dataGrid.UsePagingImages = false;
                dataGrid.ImageUrlNavLeft = this.ImageUrlNavLeft;
                dataGrid.ImageUrlNavLeft2 = this.ImageUrlNavLeft2;
                dataGrid.ImageUrlNavRight = this.ImageUrlNavRight;
                dataGrid.ImageUrlNavRight2 = this.ImageUrlNavRight2;
                // The grid is given this control's Page explicitly, because it is not in the
                // control tree yet when it is configured here.
                dataGrid.Page = this.Page;

                dataGrid.InsideUpdatePanel = false;
                if (!string.IsNullOrEmpty(DataGridSkinID))
                {
                    dataGrid.SkinID = DataGridSkinID;
                }
                dataGrid.Width = new Unit(100, UnitType.Percentage);

                dataGrid.UseBasicPagingDisplay = true;
                dataGrid.UseBasicSelectAll = true;
                dataGrid.ShowFooter = false;
                dataGrid.ShowHeader = false;
                dataGrid.ShowCustomHeader = false;
                dataGrid.ShowPagingTextInHeader = false;
                dataGrid.HidePagingTextInFooter = true;
                dataGrid.EnablePostbackOnSelectAllOrItems = false;
                dataGrid.AutoGenerateColumns = false;
                dataGrid.AllowPaging = true;
                dataGrid.FireOwnEvents = true;
                // Row creation turns on double-click handling for every row, and the double-click
                // then goes through OnItemDoubleClick to the ItemDoubleClick event.
                dataGrid.DataGridRowDoubleClicked += new DataGrid.RowDoubleClickDelegate(dataGrid_DataGridRowDoubleClicked);
                dataGrid.DataGridRowCreated += new DataGrid.DataGridRowCreatedDelegate(dataGrid_DataGridRowCreated);
            }

            // Only the Single and Multiple modes configure selection. Any other SelectionMode
            // value leaves the grid's own selection defaults. In both handled modes the
            // server-side select-all stays off, and only Multiple allows client-side select-all.
            if (SelectionMode == SelectionModes.Single)
            {
                dataGrid.RowSelectionMode = DataGrid.RowSelectionModes.ClientSingle;
                dataGrid.EnableClientRowSelectAll = false;
                dataGrid.EnableSelectAll = false;
            }
            else if (SelectionMode == SelectionModes.Multiple)
            {
                dataGrid.RowSelectionMode = DataGrid.RowSelectionModes.ClientMultiple;
                dataGrid.EnableClientRowSelectAll = true;
                dataGrid.EnableSelectAll = false;
            }

            dataGrid.DataMember = null;
            dataGrid.DataKeyNames = null;

            // The fixed 22-pixel image column comes first, then the text column. Column order
            // matters to ItemSelectorField's bindings only through BindImage and BindText, which
            // pick what each column shows.
            ItemSelectorField imageColumn = new ItemSelectorField();
            imageColumn.BindImage = true;
            imageColumn.ItemStyle.Width = Unit.Pixel(22);
            imageColumn.ItemStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
            if (ImageCssStyle != null)
            {
                imageColumn.ItemStyle.CssClass = ImageCssStyle;
            }

            dataGrid.Columns.Add(imageColumn);

            ItemSelectorField textColumn = new ItemSelectorField();
            textColumn.BindText = true;
            textColumn.ItemStyle.Width = new Unit(90, UnitType.Percentage);
            textColumn.ItemStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
            dataGrid.Columns.Add(textColumn);

            dataGrid.PageIndexChanging += new GridViewPageEventHandler(dataGrid_PageIndexChanging);
            // Each row's identifier comes from dataGrid_RowIdentifierBinding, which requires the
            // bound items to be SelectionObject instances.
            dataGrid.RowIdentifierBinding += new DataGrid.RowIdentifierBindingHandler(dataGrid_RowIdentifierBinding);

            grid.DataGrid = dataGrid;

            innerCell.Controls.Add(dataGrid);

            tableCell.Controls.Add(innerTable);

            TableRow rowPager = new TableRow();
            table.Rows.Add(rowPager);

            tableCell = new TableCell();
            tableCell.ID = "footer" + strID;
            tableCell.Attributes.Add("footer", "1");
            if (FooterCssStyle != null)
            {
                tableCell.CssClass = FooterCssStyle;
            }
            rowPager.Cells.Add(tableCell);

            grid.PagerCell = tableCell;

            m_listGrids.Add(grid);

            return table;
        }

        /// <summary>
        /// Function <c>GetWebComponentUnderRightUpper</c> returns the base component, aligning its first row cells to the bottom when search is enabled
        /// </summary>
        protected override Control GetWebComponentUnderRightUpper()
        {
            Control c = base.GetWebComponentUnderRightUpper();

            if (c is Table t)
            {
                if (EnableSearch)
                {
                    // Reads Rows[0] without a check, so the base component must have at least one
                    // row whenever search is enabled.
                    foreach (TableCell cell in t.Rows[0].Cells)
                    {
                        cell.VerticalAlign = VerticalAlign.Bottom;
                    }
                }
            }

            return c;
        }

        protected override Control GetWebComponentPotentialDestinations()
        {
            DataGrid dummy;
            // The available-items grid is the only one built with bSource true, so it alone
            // receives MaxRecordsToShow and the exceeded-label settings.
            Control control = GetListDataGrid("DataGridPotentialDestinations", out dummy, true);
            m_availableItemsGrid = dummy;

            return control;
        }

        protected override Control GetWebComponentDestinationType()
        {
            // Keyed by account type name. A type's unselectable header node is added only when the
            // first visible category of that type is met, so types without visible categories get
            // no header. Two types with the same name share one header.
            Dictionary<string, TreeListItem> dicAccountTypeItems = new Dictionary<string, TreeListItem>();

            foreach (AccountType accountType in AccountTypes)
            {
                if (accountType.IsVisible)
                {
                    foreach (AccountCategory accountCategory in accountType.AccountCaterories)
                    {
                        if (accountCategory.IsVisible)
                        {
                            // add meta type item
                            TreeListItem treeListItemMetaType;
                            if (!dicAccountTypeItems.ContainsKey(accountType.Name))
                            {
                                treeListItemMetaType = new TreeListItem(accountType.Name);
                                treeListItemMetaType.Selectable = false;

                                DestinationTypesPopupSelection.Items.Add(treeListItemMetaType);

                                dicAccountTypeItems.Add(accountType.Name, treeListItemMetaType);
                            }

                            TreeListItem parentTreeListItem = dicAccountTypeItems[accountType.Name];

                            // add type item
                            TreeListItem treeListItem = new TreeListItem(accountCategory.DisplayName, accountCategory.DisplayName);

                            // Matching is by Name, not by reference, so a category object equal in
                            // name to SelectedCategory is preselected.
                            if (accountCategory.Name.Equals(SelectedCategory.Name))
                            {
                                treeListItem.Selected = true;
                            }

                            parentTreeListItem.Items.Add(treeListItem);
                        }
                    }
                }
            }

            if (!IsTypeSelectable)
            {
                DestinationTypesPopupSelection.Enabled = false;
            }


            LiteralControl indicationHiddenField = new LiteralControl();
            // The hidden field is rendered with an empty value. ParseSelectedItemsTypes reads its
            // posted value to tell whether the type was changed on the client.
            indicationHiddenField.Text = "<input type=\"hidden\" name=\"{0}\" id=\"{0}\" value=\"\" />";
            indicationHiddenField.Text = string.Format(indicationHiddenField.Text, "ID_INPUT_HIDDEN_FIELD_TYPE_CHANGED_INDICATOR");

            PlaceHolder placeHolder = new PlaceHolder();
            // Only one input is placed in the tree. The combo box's items were still filled above
            // even when the "all" category shows the text box instead.
            if (SelectedCategory == base.AccountTypeSubscriptions.CategoryAll)
            {
                placeHolder.Controls.Add(SearchTextBox);
            }
            else
            {
                placeHolder.Controls.Add(DestinationTypesPopupSelection);
            }

            placeHolder.Controls.Add(indicationHiddenField);

            return placeHolder;
        }

        public delegate void MoveSelectedItemsDelegate(bool bRemove, bool bAll, string[] items);

        public event MoveSelectedItemsDelegate MoveItems = null;
        public event GridViewPageEventHandler PageIndexChanging = null;

        /// <summary>
        /// The action argument is ignored; moving left always maps to a Remove.
        /// </summary>
        protected override void MoveLeft(Actions action)
        {
            OnMove(Actions.Remove);
        }

        protected override void MoveRight()
        {
            OnMove(Actions.Add);
        }

        protected virtual void OnSearch(object sender, WebSearchPanel.SearchEventArgs e)
        {
        }

        protected virtual void OnMove(Actions action)
        {
            // Nothing happens when MoveItems has no subscribers, and in that case
            // FireSelectedObjectsChanged is not raised either.
            if (MoveItems != null)
            {
                DataGrid grid;

                if (action == Actions.Remove)
                {
                    grid = SelectedItemsGrid;
                }
                else
                {
                    grid = AvailableItemsGrid;
                }

                if (grid != null)
                {
                    // Here the bool is true for a removal, which reads from the selected-items
                    // grid. grid.SelectItemsSelected is passed as the "all" flag, and the selected
                    // row identifiers as the items.
                    bool bLeft = action == Actions.Remove;

                    MoveItems(bLeft, grid.SelectItemsSelected, grid.SelectedRowIdentifiersString);
                }

                FireSelectedObjectsChanged();
            }
        }

        public delegate void ItemDoubleClickDelegate(bool bLeftHandGrid, string strRowIdentifier);

        public event ItemDoubleClickDelegate ItemDoubleClick = null;

        protected virtual void OnItemDoubleClick(object sender, DataGrid.RowDoubleClickEventArgs args)
        {
            if (ItemDoubleClick != null)
            {
                // Here the bool is true when the double-click came from the available-items grid.
                // This is the opposite side from OnMove, where true means the selected-items grid.
                bool bLeft = sender as DataGrid == m_availableItemsGrid;

                ItemDoubleClick(bLeft, args.RowIdentifier);
            }
        }

        protected void dataGrid_DataGridRowCreated(object sender, DataGrid.RowCreatedEventArgs args)
        {
            // Without this flag set on each created row, the grid would not raise
            // DataGridRowDoubleClicked.
            args.HandleDoubleClick = true;
        }

        protected void dataGrid_DataGridRowDoubleClicked(object sender, DataGrid.RowDoubleClickEventArgs args)
        {
            OnItemDoubleClick(sender, args);
        }

        protected virtual void OnAccountTypeValueChanged(PopupSelectionControl sender, PopupSelectionControl.ValueChangedEventArgs e)
        {
        }

        protected void ddAccountTypes_ValueChanged(PopupSelectionControl sender, PopupSelectionControl.ValueChangedEventArgs e)
        {
            // Finds the first visible category in a visible type whose DisplayName equals the new
            // value. It assigns base.SelectedCategory directly, so SelectedCategorySet is not
            // raised. It then calls the OnAccountTypeValueChanged hook and stops. If nothing
            // matches, neither the category nor the hook is touched.
            string strValue = e.NewValue;

            foreach (AccountType accountType in AccountTypes)
            {
                if (accountType.IsVisible)
                {
                    foreach (AccountCategory accountCategory in accountType.AccountCaterories)
                    {
                        if (accountCategory.IsVisible)
                        {
                            if (accountCategory.DisplayName.Equals(strValue))
                            {
                                base.SelectedCategory = accountCategory;
                                OnAccountTypeValueChanged(sender, e);

                                return;
                            }
                        }
                    }
                }
            }
        }

        protected void m_txtSearchTextBox_EnterPressed(object sender, EventArgs e)
        {
            // Enter in either input searches with SearchText, which is "" when the typed text is
            // just a category name. The search panel instead passes along its own event arguments.
            OnSearch(this, new WebSearchPanel.SearchEventArgs(SearchText));
        }

        protected void ddAccountTypes_EnterPressed(object sender, EventArgs e)
        {
            OnSearch(this, new WebSearchPanel.SearchEventArgs(SearchText));
        }

        protected void searchPanel_SearchClick(object sender, WebSearchPanel.SearchEventArgs e)
        {
            OnSearch(this, e);
        }

        protected object dataGrid_RowIdentifierBinding(GridViewRowEventArgs e)
        {
            // Rows must be bound to SelectionObject items. For any other item, the as-cast yields
            // null and reading UniqueIdentifier throws.
            return (e.Row.DataItem as SelectionObject).UniqueIdentifier;
        }

        protected void dataGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (PageIndexChanging != null)
            {
                PageIndexChanging(sender, e);
            }
        }

        void ddAccountTypes_ChildItemControlsCreatedEvent(object sender, EventArgs e)
        {
            // Pushes the display name of a category assigned from outside into the combo box once
            // its child items exist. This is what makes that selection appear, since items are
            // otherwise preselected only by name during GetWebComponentDestinationType.
            if (SelectedCategorySet)
            {
                (sender as PopupSelectionControl).SelectedValue = SelectedCategory.DisplayName;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The embedded script goes through the ScriptManager when one is present, and through
            // the page's ClientScript otherwise, so Exit can emit ExitControl calls either way.
            if (ScriptManager.GetCurrent(Page) != null)
            {
                ScriptManager.RegisterClientScriptResource(
                    this.Page,
                    typeof(ItemSelectorControl),
                    "Evtaria.Web.UI.Controls.ItemSelector.scripts.JScript.js"
                );
            }
            else
            {
                Page.ClientScript.RegisterClientScriptResource(
                    typeof(ItemSelectorControl),
                    "Evtaria.Web.UI.Controls.ItemSelector.scripts.JScript.js"
                );
            }

            base.OnPreRender(e);
        }

        public void DoDataBind(List<SelectionObject> destinationSelectionObjects, int iVirtualRecordCountDestinationTable, List<SelectionObject> selectedItemsObjects, int iVirtualRecordCountSelectedItemsTable)
        {
            // Each grid is skipped if its GetWebComponent override has not run yet. The label
            // argument is accepted but not used by the private overload.
            DoDataBind(m_availableItemsGrid, destinationSelectionObjects, iVirtualRecordCountDestinationTable, AvailableItemsLabel);
            DoDataBind(m_selectedItemsGrid, selectedItemsObjects, iVirtualRecordCountSelectedItemsTable, SelectedItemsLabel);
        }

        private void DoDataBind(DataGrid dataGrid, List<SelectionObject> selectionObjects, int iVirtualRecordCount, Label lblTitle)
        {
            if (dataGrid != null)
            {
                // The virtual count is set before the data source and binding, so the pager is
                // built from that total rather than from the size of the bound list.
                dataGrid.VirtualRecordCount = iVirtualRecordCount;
                dataGrid.DataSource = selectionObjects;
                dataGrid.DataBind();
            }
        }

        /// <summary>
        /// Function <c>PerformExitAction</c> 
        /// </summary>
        /// <returns>True if the exit action could be performed</returns>
        protected override bool PerformExitAction(string strAction)
        {
            // Close means the selections are saved and Cancel means they are discarded. Any other
            // action string returns false and runs nothing.
            bool? bPerformAbot = null;

            if (strAction == Actions.Close.ToString())
            {
                bPerformAbot = true;
            }
            else if (strAction == Actions.Cancel.ToString())
            {
                bPerformAbot = false;
            }

            if (bPerformAbot != null)
            {
                Exit(bPerformAbot.Value);

                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Exit()
        {
            Exit(false);
        }

        protected override void Exit(bool bSaved)
        {
            // Exited makes the sequence run at most once per instance. The order is: notify
            // OnClosing, receive selections only when saved, clear the session, and then
            // optionally ask the client to close or refresh.
            if (!Exited)
            {
                Exited = true;

                if (OnClosing != null)
                {
                    OnClosing(bSaved);
                }

                if (bSaved)
                {
                    OnReceiveSelections();
                }

                ClearSession();

                if (CloseWindowOnExit || RefreshSourceWindowOnSave)
                {
                    // bool.ToString gives "True" or "False", so lowering the case produces
                    // JavaScript literals. For example, closing without a refresh emits
                    // "ExitControl(true, false);".
                    string strScript = string.Format("ExitControl({0}, {1});",
                        CloseWindowOnExit.ToString().ToLower(),
                        RefreshSourceWindowOnSave.ToString().ToLower()
                    );

                    if (this.Page != null)
                    {
                        // With a ScriptManager present, the script key is tied to this control's
                        // UniqueID. Without one, the key is the script text's hash, so identical
                        // scripts collapse into one registration.
                        if (ScriptManager.GetCurrent(Page) != null)
                        {
                            ScriptManager.RegisterStartupScript(
                                this,
                                this.GetType(),
                                this.UniqueID + "_script",
                                strScript,
                                true
                            );
                        }
                        else
                        {
                            Page.ClientScript.RegisterStartupScript(
                                this.GetType(),
                                strScript.GetHashCode().ToString(),
                                strScript,
                                true
                            );
                        }
                    }
                }
            }
        }

        public override void SavePostedValues()
        {
            try
            {
                string strSelectedDisplayName;

                // SearchText is empty both when nothing is typed and when the text equals a
                // category name. Only in that case is the combo box's Value used to pick the
                // category.
                if (string.IsNullOrEmpty(SearchText))
                {
                    strSelectedDisplayName = DestinationTypesPopupSelection.Value;
                }
                else
                {
                    // A real search term switches to the "all" category, unless it is already
                    // active, and returns before DataSource is cleared.
                    if (SelectedCategory != AccountTypeSubscriptions.CategoryAll)
                    {
                        base.SelectedCategory = AccountTypeUsers.CategoryAll;
                    }

                    return;
                }

                foreach (AccountType accountType in AccountTypes)
                {
                    // Categories are matched by display name without a visibility check. The break
                    // leaves only the inner loop, so when two types hold the same display name the
                    // match in the later type wins.
                    foreach (AccountCategory category in accountType.AccountCaterories)
                    {
                        if (category.DisplayName == strSelectedDisplayName)
                        {
                            base.SelectedCategory = category;

                            break;
                        }
                    }
                }

                // Clearing DataSource also clears the available grid's source if that grid exists,
                // through the overridden setter.
                DataSource = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When a category other than "all" is active, the combo box's children are created before
        /// the base runs. This fires ChildItemControlsCreatedEvent, which applies an externally set
        /// category.
        /// </summary>
        protected override void OnChildControlsCreated(object sender, EventArgs e)
        {
            if (SelectedCategory != AccountTypeSubscriptions.CategoryAll)
            {
                DestinationTypesPopupSelection.EnsureChildControls();
            }

            base.OnChildControlsCreated(sender, e);
        }

        /// <summary>
        ///  Returns the value of column strColumnName from the dt
        /// </summary>
        /// <param name="dt">DataTable dt (with a column strColumnName)</param>
        protected T[] GetList<T>(DataTable dt, string strColumnName)
        {
            List<T> list = new List<T>();
            // The cast is an unboxing or reference cast of the raw column value. T must match the
            // stored type exactly, and a DBNull cell throws.
            foreach (DataRow row in dt.Rows)
            {
                T name = (T)row[strColumnName];
                list.Add(name);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns an array of items from OdbcReader dataReader, looping through
        /// the values of column strColumnName
        /// </summary>
        /// <param name="dataReader">OdbcDataReader dataReader that has a column named strColumnName</param>
        protected T[] GetList<T>(OdbcDataReader dataReader, string strColumnName)
        {
            List<T> list = new List<T>();
            // Reads the reader through to its end and leaves it positioned past the last row; it
            // neither closes nor rewinds it.
            while (dataReader.Read())
            {
                T name = (T)dataReader[strColumnName];
                list.Add(name);
            }

            return list.ToArray();
        }

        protected string GetSQLItems(string[] items)
        {
            // Produces a comma-separated list of quoted values, each passed through
            // DatabaseHelper.ValidateInput first. Two items give the shape 'x','y', where x and y
            // are ValidateInput's output, and an empty array gives "".
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i];

                if (i > 0)
                {
                    builder.Append(",");
                }

                builder.Append("'");
                builder.Append(DatabaseHelper.ValidateInput(item));
                builder.Append("'");
            }

            return builder.ToString();
        }

        protected string GetSQLItems(List<string> items)
        {
            // Same output as the array overload, for a list; an empty list gives "".
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < items.Count; i++)
            {
                string item = items[i];

                if (i > 0)
                {
                    builder.Append(",");
                }

                builder.Append("'");
                builder.Append(DatabaseHelper.ValidateInput(item));
                builder.Append("'");
            }

            return builder.ToString();
        }

        public virtual string[] GetSelectedItemNames()
        {
            // Names are returned in SelectedObjects order; duplicates are kept.
            List<SelectionObject> list = SelectedObjects;
            List<string> names = new List<string>();

            foreach (SelectionObject account in list)
            {
                names.Add(account.Name);
            }

            return names.ToArray();
        }

        public virtual List<string> GetSelectedItemNameList()
        {
            // Same names as GetSelectedItemNames, returned as a new list instead of an array.
            List<SelectionObject> list = SelectedObjects;
            List<string> names = new List<string>();

            foreach (SelectionObject account in list)
            {
                names.Add(account.Name);
            }

            return names;
        }

        /// <summary>
        ///  Check if search string matches an account category
        /// </summary>
        /// <param name="bCheckVisible">If set to true a match is returned only a match refers to a visible account category</param>
        public bool DoesSearchTextMatchCategory(bool bCheckVisible)
        {
            string strSearchText = SearchTextToUse;
            // The text is trimmed and compared case-insensitively using the invariant culture.
            // With bCheckVisible, a hidden category that matches does not end the search, so a
            // later visible category with the same display name can still return true.
            strSearchText = strSearchText.Trim();

            foreach (AccountType accountType in AccountTypes)
            {
                foreach (AccountCategory category in accountType.AccountCaterories)
                {
                    if (category.DisplayName.Equals(strSearchText, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!bCheckVisible || (bCheckVisible && category.IsVisible))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override void ParseSelectedItemsTypes(List<string> listSelectedItems)
        {
            // Returns early on every postback, and also when the request's ACTION parameter is
            // Close. The selection is therefore seeded from listSelectedItems only on a first,
            // non-Close request.
            if (Page.IsPostBack || (SelectedObjects.Count > 0 && Page.IsPostBack) || WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.ACTION) == Actions.Close.ToString() || (Page.IsPostBack && HttpContext.Current.Request.Form["ID_INPUT_HIDDEN_FIELD_BUTTON_INDICATOR"] == "ID_INPUT_HIDDEN_FIELD_BUTTON_INDICATOR" || Page.IsPostBack && HttpContext.Current.Request.Form["ID_INPUT_HIDDEN_FIELD_TYPE_CHANGED_INDICATOR"] == "ID_INPUT_HIDDEN_FIELD_TYPE_CHANGED_INDICATOR"))
            {
                return;
            }

            List<SelectionObject> listSelectionObjects = new List<SelectionObject>();

            if (Database == null)
            {
                return;
            }

            // The session is cleared before parsing, so earlier selections do not mix with the new
            // list.
            ClearSession();

            foreach (string strItem in listSelectedItems)
            {
                SelectionObject ei = ParseStringToAccount(strItem);

                // Entries that ParseStringToAccount cannot turn into an object come back as null
                // and are dropped, so the result may be shorter than the input.
                if (ei != null)
                {
                    listSelectionObjects.Add(ei);
                }
            }

            SelectedObjects = listSelectionObjects;
        }
    }
}
