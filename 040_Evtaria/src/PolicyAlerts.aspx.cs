/*
 * Lists the alert policies the current user may view in a paged, sortable grid with a tag filter
 * and search text, and runs the toolbar actions on the checked rows. Page_Init checks the license
 * and server suspension and restores the page index and tag. Page_Load then sizes the header and
 * action buttons from RowCount. The grid's data source calls OnSelecting, which fetches one page
 * from PolicyDataManager using the sort, filter and tag kept in session; OnRowDataBound then
 * decorates each row. Action bar buttons post back by name through RaisePostBackEvent, and each
 * handler collects the checked rows, changes the data, notifies PolicyManager and
 * EventProviderManager, and rebinds. Page_PreRender saves the paging state and emits the client
 * script that enables the buttons collected in CurrentButtons.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Evtaria.Configuration;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;

using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;

using Evtaria.Web.Helper;
using static Evtaria.Web.Helper.RequestParam;

using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.SearchPanel;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Roles;


using AccessControlResources = Resources.StringTable;

public partial class pages_PolicyAlerts : BasePage, IPostBackEventHandler
{

    #region members
    // Contains the absolute URL to the page for creating and editing policies
    // without the reference of the referring page.
    private const string PAGE_URL_POLICY_EDIT = "PolicyAlertsEdit.aspx";

    // Contains the relative path to the image file that should be used as icon.
    private const string IMAGE_URL_PAGE_ICON = "~/images/Alarm/alarm_32_certificate.png";

    // Contains the relative path to the image file that indicates sorting up.
    private const string IMAGE_URL_SORT_UP = "~/images/sort_up.png";

    // Contains the relative path to the image file that indicates sorting down.
    private const string IMAGE_URL_SORT_DOWN = "~/images/sort_down.png";

    // Contains the relative path to the image file that shows an edit button.
    private const string IMAGE_URL_EDIT = "~/images/edit.png";

    // Contains the relative path to the image file that shows an edit button with read only access.
    private const string IMAGE_URL_EDIT_READONLY = "~/images/edit_readonly.png";

    // Contains the relative path to the image file that shows an edit button with no access.
    private const string IMAGE_URL_EDIT_NO_ACCESS = "~/images/navigate_cross_grey.png";

    // Contains the sort expression equivalent for the column Name.
    private const string SORT_EXPRESSION_NAME = "Name";

    // Contains the sort expression equivalent for the column Source.
    private const string SORT_EXPRESSION_SOURCE = "SourceDisplay";

    // Contains the sort expression equivalent for the column Destination.
    private const string SORT_EXPRESSION_DESTINATION = "DestinationDisplay";

    // Contains the sort expression equivalent for the column ExecutionLastTimestamp.
    private const string SORT_EXPRESSION_EXECUTION_TIMESTAMP = "ExecutionLastTimestamp";

    // Contains the sort expression equivalent for the column ExecutionCountTotal.
    private const string SORT_EXPRESSION_EXECUTION_TOTAL = "ExecutionCountTotal";

    // Contains the sort expression equivalent for the column ExecutionCountLast24h.
    private const string SORT_EXPRESSION_EXECUTION_24 = "ExecutionCountLast24h";

    // Contains the css class use for the tags row layout.
    private const string CSS_CLASS_TITLE_TAGS = "TitleTagCell";

    // Contains the css class use for the tags hyperlink
    private const string CSS_CLASS_TITLE_TAGS_LINK = "TitleTagLink";

    // Contains the css class use for the selected tags hyperlink.
    private const string CSS_CLASS_TITLE_TAGS_LINK_SELECTED = "TitleSelectedTagLink";

    // Contains the css class use for the layout table cell.
    private const string CSS_CLASS_LAYOUT_TABLE_CELL = "layoutTableCell";

    // Contains the recommended maximum number of characters that messages should have.
    private const int MAX_LENGTH_NAME = 26;

    // Contains the recommended maximum number of characters that messages should have.
    private const int MAX_LENGTH_SOURCE = 20;

    // Contains the recommended maximum number of characters that messages should have.
    private const int MAX_LENGTH_DESTINATION = 20;

    // Contains the list of policy of the current page.
    private List<Policy> m_listPolicies;

    /// <summary>
    /// Cached total of policies matching the current filter and tag; null means RowCount must query
    /// again. It is cleared before each data selection, on page change and on tag change, so that a
    /// new filter or tag gets a fresh count.
    /// </summary>
    private int? m_iRowCount;
    #endregion

    #region properties

    /// <summary>
    /// The page demands the ViewPolicy permission set; the same permission type also decides the
    /// scope used for the counts and lists below.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get { return PermissionRequirements.ViewPolicy; }
    }

    #endregion

    #region session properties

    /// <summary>
    /// Stored in session under a page-specific key, so it outlives the request; it reads as null
    /// until it has been set.
    /// </summary>
    private bool? IsDatabaseUpdateStarted
    {
        get { return Session["PolicyAlerts.IsDatabaseUpdateStarted"] as bool?; }
        set { Session["PolicyAlerts.IsDatabaseUpdateStarted"] = value; }
    }

    /// <summary>
    /// Search text kept in session across requests; a null or empty value means no text filter in
    /// the count, the list and the highlighting of cells.
    /// </summary>
    private string SearchFilterText
    {
        get { return Session["PolicyAlerts.SearchFilterText"] as string; }
        set { Session["PolicyAlerts.SearchFilterText"] = value; }
    }

    /// <summary>
    /// Tag chosen in the title control, kept in session; null means no tag filter.
    /// Overview_TagSelected sets it, and a request with reset=1 clears it.
    /// </summary>
    private string SelectedTag
    {
        get { return Session["PolicyAlerts.SelectedTag"] as string; }
        set { Session["PolicyAlerts.SelectedTag"] = value; }
    }

    /// <summary>
    /// Sort state spread over three session keys, because the GridViewSortEventArgs object itself
    /// is not stored. Null means no sort was chosen, and then OnSelecting falls back to sorting by
    /// name with no direction.
    /// </summary>
    private GridViewSortEventArgs SortArguments
    {
        get
        {
            var sorting = Session["PolicyAlerts.Sorting"] as bool?;
            // A missing or false Sorting flag yields null. When the flag is true the setter has
            // always stored the direction too, so the unboxing cast to SortDirection has a value
            // to read.
            return !sorting.HasValue 
                || !sorting.Value 
                ? null : new GridViewSortEventArgs(Session["PolicyAlerts.SortExpression"] as string,
                (SortDirection)Session["PolicyAlerts.SortDirection"]);
        }
        set
        {
            // Assigning null only clears the flag; the old expression and direction stay in
            // session but are ignored by the getter.
            if (value == null)
            {
                Session["PolicyAlerts.Sorting"] = false;
            }
            else
            {
                Session["PolicyAlerts.Sorting"] = true;
                Session["PolicyAlerts.SortExpression"] = value.SortExpression;
                Session["PolicyAlerts.SortDirection"] = value.SortDirection;
            }
        }
    }

    /// <summary>
    /// Page index to restore on later visits; null until one of the paging handlers, the tag
    /// handler or Page_Init stores a value.
    /// </summary>
    private int? CurrentPageIndex
    {
        get { return Session["PolicyAlerts.CurrentPageIndex"] as int?; }
        set { Session["PolicyAlerts.CurrentPageIndex"] = value; }
    }

    #endregion

    #region Protected Properties
    /// <summary>
    /// Gets the number of policy rows.
    /// </summary>
    protected int RowCount
    {
        get
        {
            // Computed once per request unless m_iRowCount was cleared. The pattern match succeeds
            // only for a non-null scope, so a user with no ViewPolicy scope gets 0 and no database
            // query is made.
            if (!m_iRowCount.HasValue)
            {
                UserInfo user = MMIdentity.UserInfo;
                m_iRowCount = RoleManager.GetPermissionScope(user, PermissionTypes.ViewPolicy) is ScopeTypes scope 
                    ? PolicyDataManager.GetPoliciesCount(user.Id, scope, user.IsGlobalAdmin(), SearchFilterText, SelectedTag) : 0;
            }

            return m_iRowCount.Value;
        }
    }

    #endregion

    #region Overrides (BasePage)

    /// <summary>
    /// Runs before Page_Load. Its early return on a suspended server skips page sizing, the action
    /// bar script and the restoring of state.
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e)
    {
        // A license maximum of zero sends the user away as if permission were missing.
        // OnActivateClicked, by contrast, treats only positive values as a cap.
        if (LicenseRestrictions.GetLicenseRestrictions().MaxAlertPolicies == 0)
        {
            RedirectForInsufficientPermissions();
        }

        PageIconPath = IMAGE_URL_PAGE_ICON;

        string strSummary = string.Empty;
        // Always disable page functionality when server is suspended
        if (CheckIfServerSuspended(Resources.StringTable.HEADER_TEXT_CONFIG_SUSPENDED_ALERT_POLICIES, out strSummary))
        {
            DisplaySiteHeader(phPageHeader, strSummary, PageHeaderInfoType.Warning);
            // Leaves the rest of the setup undone; Page_Load then hides the content through
            // ServerSuspended.
            return;
        }
        // The page size is set before any data binding, so the StartRowIndex and MaximumRows given
        // to OnSelecting match the size the user chose.
        m_titleOverview.SetPageSize(OverviewGridView);

        InitActionBar();

        // Only read search filter value after post back
        if (!IsPostBack)
        {
            // With reset=1 the page index, tag and sort are cleared; the search text in session is
            // left as it was.
            if (Request.QueryString["reset"] == "1")
            {
                // Reset the filter values if requested
                CurrentPageIndex = 0;
                SelectedTag = null;
                SortArguments = null;
            }
            else
            {
                // Otherwise check for new filter information from search request.
                PageState state = PageState.GetInitPageState();
                if (state != null)
                {
                    // Restores the paging index and tag saved by Page_PreRender through
                    // PageState.SetPageState, for example when the user returns from the edit
                    // page.
                    CurrentPageIndex = state.PagingIndex;
                    SelectedTag = state.Tag;
                }
            }
        }

    }

    /// <summary>
    /// Handles the page load event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event detail arguments.</param>
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        // Always disable page functionality when server is suspended
        if (ServerSuspended)
        {
            DivContent.Visible = false;
            m_divContentNone.Visible = true;
        }
        else
        {
            InitOverview();
        }
    }

    /// <summary>
    /// Event handler that handles the pre render event of a page.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event detail arguments.</param>
    protected override void Page_PreRender(object sender, EventArgs e)
    {
        base.Page_PreRender(sender, e);

        // Saves the state that Page_Init reads back on a later first visit. The stored page index
        // falls back to the grid's own index when none was kept, and the tag comes from the title
        // control rather than from session.
        PageState ps = new PageState()
        {
            PagingIndex = (CurrentPageIndex ?? OverviewGridView.PageIndex),
            Tag = m_titleOverview.SelectedTag,
            PageURL = Request.Url.AbsolutePath.ToString(),
        };
        PageState.SetPageState(ps);

        // Runs last in the page cycle, after every event handler has had a chance to change
        // CurrentButtons, so the emitted script enables exactly the final set of buttons.
        UpdateActionBar();
    }


    #endregion

    #region Overview Table Methods

    /// <summary>
    /// Initializes the overview.
    /// </summary>
    private void InitOverview()
    {
        // Search for previous saved messages structure
        string strMessage = string.Empty;
        // A message saved in session by an earlier failed action takes precedence over the default
        // info header. Both the text and a status other than None are needed for it to be shown.
        PageHeaderInfoType enumStatus = PageHeaderInfoType.None;
        GetMessageFromSession(ref strMessage, ref enumStatus);
        if (!string.IsNullOrEmpty(strMessage) && enumStatus != PageHeaderInfoType.None)
        {
            DisplaySiteHeader(phPageHeader, strMessage, enumStatus);
        }
        else
        {
            DisplaySiteHeader(phPageHeader, Resources.UserMessages.HEADER_TEXT_POLICY_ALERTS, PageHeaderInfoType.Info);
        }

        // Refresh is always offered and Add only with the CreatePolicy permission; the edit
        // buttons are added further down only when rows exist.
        List<ActionBarButtons> buttons = new List<ActionBarButtons>() { ActionBarButtons.Refresh };
        if (ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreatePolicy))
            buttons.Add(ActionBarButtons.Add);

        // An empty result with no search text and no tag means the user has no policies at all, so
        // the search panel, title and grid are hidden and a hint to add one is shown. An empty
        // result under a filter keeps them visible so the filter can be changed.
        if (RowCount == 0)
        {
            if (string.IsNullOrEmpty(SearchFilterText) && string.IsNullOrEmpty(SelectedTag))
            {
                SetSiteHeader(phPageHeader, String.Format(Resources.UserMessages.HEADER_TEXT_EMPTY_TABLE_ADD, Resources.StringTable.MENU_FILTER), PageHeaderInfoType.Info);
                DivSearchPanel.Visible = false;
                m_titleOverview.Visible = false;
                OverviewGridView.Visible = false;
            }

            DivCheckboxSelectAll.Visible = false;
            m_titleOverview.ShowPagingInformation = false;
            // The true flag replaces any earlier list rather than appending, and the return skips
            // the edit buttons because there are no rows to act on.
            SetActionBar(buttons, true);
            return;
        }
        else
        {
            DivSearchPanel.Visible = true;
            m_titleOverview.Visible = true;
            OverviewGridView.Visible = true;
            DivCheckboxSelectAll.Visible = true;
            m_titleOverview.ShowPagingInformation = true;
        }

        // HasPositiveScope gates the buttons for the whole page; each row's checkbox is still
        // checked against its own policy in OnRowDataBound.
        if (RoleManager.HasPositiveScope(MMIdentity.UserInfo, PermissionTypes.EditPolicy))
        {
            buttons.Add(ActionBarButtons.Copy);
            buttons.Add(ActionBarButtons.Activate);
            buttons.Add(ActionBarButtons.Deactivate);
            buttons.Add(ActionBarButtons.Delete);
        }

        SetActionBar(buttons, true);

        // Only on the first request is the box filled from session; on postbacks the control keeps
        // what the user typed.
        if (!IsPostBack)
        {
            // Restore the search text in the search panel from a previous
            // visit if there is one.
            SearchPanelContainer.SearchPanel.SearchText = this.SearchFilterText;
        }
    }

    #endregion

    #region OverviewGridView

    /// <summary>
    /// Selecting handler of the grid's LinqDataSource, so paging, sorting and counting are done
    /// here rather than by the data source. It clears the cached count first so that TotalRowCount
    /// below reflects the current filter and tag.
    /// </summary>
    protected void OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        m_iRowCount = null;
        UserInfo user = MMIdentity.UserInfo;
        ScopeTypes? scope = RoleManager.GetPermissionScope(user, PermissionTypes.ViewPolicy);
        // Tag names are fetched with no search text and no tag, so the tag list always offers
        // every tag in the user's scope and not only the tags of the filtered rows.
        string[] tagNames = scope is ScopeTypes permScope ? PolicyDataManager.GetPoliciesTagNames(user.Id,
                permScope,
                user.IsGlobalAdmin(),
                null,
                null) : new string[0];

        m_titleOverview.TagList = tagNames;
        m_titleOverview.DataBind();

        SortDirections sortDirections = SortDirections.NONE;
        PolicyColumns policyColumns = PolicyColumns.Name;
        if (SortArguments != null)
        {
            // The direction is converted by numeric cast, so the values of SortDirection and
            // SortDirections must match one for one. An expression not listed in the switch keeps
            // the Name column.
            sortDirections = (SortDirections)SortArguments.SortDirection;
            switch (SortArguments.SortExpression)
            {
                case SORT_EXPRESSION_SOURCE:
                    policyColumns = PolicyColumns.Source;
                    break;
                case SORT_EXPRESSION_DESTINATION:
                    policyColumns = PolicyColumns.Destination;
                    break;
                case SORT_EXPRESSION_EXECUTION_TIMESTAMP:
                    policyColumns = PolicyColumns.LastExecutionTimeStamp;
                    break;
                case SORT_EXPRESSION_EXECUTION_TOTAL:
                    policyColumns = PolicyColumns.TotalExecutions;
                    break;
                case SORT_EXPRESSION_EXECUTION_24:
                    policyColumns = PolicyColumns.ExecutionCountLast24Hours;
                    break;
                case SORT_EXPRESSION_NAME:
                    policyColumns = PolicyColumns.Name;
                    break;
            }
        }

        // The grid's paging window is passed to the database as offset and row count. For example,
        // page index 2 with a page size of 10 gives a start of 20 and a fetch of 10.
        int? count = new int?(e.Arguments.StartRowIndex);
        int? fetch = new int?(e.Arguments.MaximumRows);

        // A user without a ViewPolicy scope gets an empty list instead of a query, matching the 0
        // returned by RowCount.
        m_listPolicies = scope is ScopeTypes scopeId
                ? PolicyDataManager.GetPolicies(user.Id,
                scopeId,
                user.IsGlobalAdmin(),
                SearchFilterText,
                SelectedTag,
                false,
                true,
                policyColumns,
                sortDirections,
                Resources.StringTable.POLICY_SOURCE_UNKNOWN,
                Resources.StringTable.POLICY_DESTINATION_UNKNOWN,
                count, fetch)
                : new List<Policy>();

        // The display texts are filled in only after the fetch; the SourceDisplay and
        // DestinationDisplay sort expressions name these properties.
        foreach (Policy policy in m_listPolicies)
        {
            policy.DestinationDisplay = PolicyUIManager.GetDestinationText(policy);
            policy.SourceDisplay = PolicyUIManager.GetSourceText(policy);
        }

        // Each policy is wrapped for the grid together with the current user's info.
        // m_listPolicies still holds the raw page for m_titleOverview_NumRecordsPerPageChanged.
        e.Result = m_listPolicies.Select(p => new PolicyOverviewInfo(MMIdentity.UserInfo, p)).ToList();
        // The total comes from RowCount, which queries again because the cache was cleared above;
        // the grid uses this number to work out its page count.
        e.Arguments.TotalRowCount = RowCount;
    }

    protected void OnSelected(object sender, LinqDataSourceStatusEventArgs e)
    {
        // Passes the total and the current page to the title control's paging text.
        m_titleOverview.UpdatePagingInformation(e.TotalRowCount, OverviewGridView.PageIndex);

        // When there are more rows than fit on one page the pager row is shown, and the select-all
        // box is moved up by 28 pixels to line up with it; otherwise it keeps a small top margin.
        if (RowCount > OverviewGridView.PageSize)
        {
            DivCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "-28px");
        }
        else
        {
            DivCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "6px");
        }
    }

    protected void OnSorting(object sender, GridViewSortEventArgs e)
    {
        // Only stores the requested sort. It takes effect at the next OnSelecting and in the
        // header icon drawn by OnRowDataBound.
        this.SortArguments = e;
    }

    protected void OnPageIndexChanged(object sender, EventArgs e)
    {
        // The rows of the new page are fresh, so a select-all tick left from the old page would
        // not match them.
        CheckboxSelectAll.Checked = false;
        CurrentPageIndex = OverviewGridView.PageIndex;
    }

    protected void GridView_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The new index is kept in session at once. Only when a grid view raised the event is the
        // count reset and the grid rebound here.
        CurrentPageIndex = e.NewPageIndex;
        if (sender is GridView)
        {
            m_iRowCount = null;
            OverviewGridView.DataBind();
        }
    }

    protected void OnDataBound(object sender, EventArgs e)
    {
        // Only on the first request is a saved page index applied, and only if it still falls
        // inside the current page count. For example, a saved index of 5 with only 3 pages leaves
        // the grid on its default page.
        if (!IsPostBack)
        {
            if (CurrentPageIndex != null)
            {
                if (OverviewGridView.PageCount > CurrentPageIndex.Value)
                {
                    OverviewGridView.PageIndex = CurrentPageIndex.Value;
                }
            }
        }
    }

    protected void OnPageButtonDataBind(object sender, EventArgs e)
    {
        ImageButton btn = sender as ImageButton;
        if (btn.ID == "m_btFirst" || btn.ID == "m_btPrev")
        {
            // First and Previous are hidden on the first page, or when every row fits on one page.
            if (OverviewGridView.PageIndex <= 0 || RowCount <= OverviewGridView.PageSize)
            {
                btn.Visible = false;
            }
        }
        else if (btn.ID == "m_btNext" || btn.ID == "m_btLast")
        {
            int pageCount = 0;

            if (RowCount > 0)
            {
                // Float division rounded up gives the page count. For example, 45 rows with a page
                // size of 20 gives 2.25, rounded up to 3 pages, so Next and Last are hidden on
                // page index 2.
                pageCount = (int)Math.Ceiling((float)RowCount / (float)OverviewGridView.PageSize);
            }

            if (OverviewGridView.PageIndex >= pageCount - 1 || RowCount <= OverviewGridView.PageSize)
            {
                btn.Visible = false;
            }
        }
    }

    public void OnRowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Add sorting images to header cells
        if (e.Row.RowType == DataControlRowType.Header)
        {
            // Columns 5 and 6 are centered in both the header and the data rows. Column 0 holds
            // the selection checkbox and columns 1 to 6 match the sort expressions in the switch
            // below.
            e.Row.Cells[5].CssClass = "center";
            e.Row.Cells[6].CssClass = "center";
            if (this.SortArguments != null)
            {
                TableCell columnToAddSortImage = null;
                string sortImageUrl = null;

                switch (this.SortArguments.SortExpression)
                {
                    case SORT_EXPRESSION_NAME:
                        columnToAddSortImage = e.Row.Cells[1];
                        break;
                    case SORT_EXPRESSION_SOURCE:
                        columnToAddSortImage = e.Row.Cells[2];
                        break;
                    case SORT_EXPRESSION_DESTINATION:
                        columnToAddSortImage = e.Row.Cells[3];
                        break;
                    case SORT_EXPRESSION_EXECUTION_TIMESTAMP:
                        columnToAddSortImage = e.Row.Cells[4];
                        break;
                    case SORT_EXPRESSION_EXECUTION_TOTAL:
                        columnToAddSortImage = e.Row.Cells[5];
                        break;
                    case SORT_EXPRESSION_EXECUTION_24:
                        columnToAddSortImage = e.Row.Cells[6];
                        break;
                    default:
                        // An unknown sort expression adds no icon to any column.
                        return;
                }

                switch (this.SortArguments.SortDirection)
                {
                    case SortDirection.Ascending:
                        sortImageUrl = IMAGE_URL_SORT_UP;
                        break;
                    case SortDirection.Descending:
                        sortImageUrl = IMAGE_URL_SORT_DOWN;
                        break;
                }

                // A space separates the header text from the sort icon that follows it.
                columnToAddSortImage.Controls.Add(new LiteralControl(" "));
                var oImg = new Image
                {
                    ImageUrl = sortImageUrl,
                    ImageAlign = ImageAlign.Middle
                };
                columnToAddSortImage.Controls.Add(oImg);
            }
        }
        else if (e.Row.RowType == DataControlRowType.DataRow)
        {
            var policyOverview = e.Row.DataItem as PolicyOverviewInfo;

            // Add row content
            if (policyOverview == null)
            {
                // Rows bound to anything other than a PolicyOverviewInfo are left as the grid
                // rendered them.
                return;
            }

            // Columns 2 to 4 get built content (highlighted source, destination with icon and
            // link, last-triggered link) in place of plain bound text.
            AddContentSource(e.Row.Cells[2], policyOverview);
            AddContentDestination(e.Row.Cells[3], policyOverview);
            AddContentLastTriggered(e.Row.Cells[4], policyOverview);
            e.Row.Cells[5].CssClass = "center";
            e.Row.Cells[6].CssClass = "center";

            // Permission is checked per policy. A disabled checkbox also keeps the row out of
            // select-all, because OnCheckedChanged only touches enabled boxes.
            bool editAccess = RoleManager.HasEditPolicyPermissions(MMIdentity.UserInfo, policyOverview.ID);
            // Add selection checkbox control for policies and configure user access
            if (e.Row.Cells[0].Controls[1] is CheckBox oCheckBox && editAccess == false)
            {
                oCheckBox.Enabled = false;
            }
        }
    }

    protected void OnRowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            try
            {
                // Only the Edit command with an id argument is handled; the id goes to the edit
                // page as the id request parameter.
                if (e.CommandName != "Edit" || e.CommandArgument == null)
                    return;

                // Show editor page
                string sRedirectTarget = Evtaria.Web.Helper.WebIOHelper.GetInstance().
                    AddRequestParameterToURI(PAGE_URL_POLICY_EDIT, ReqParams.id.ToString(),
                        e.CommandArgument.ToString());

                // Event providers are refreshed with false before the redirect, so the edit page
                // starts from current provider data.
                EventProviderManager.RefreshEventProviders(false);
                // A redirect that ends the response raises ThreadAbortException, which the catch
                // below lets pass quietly.
                UrlManager.Redirect(sRedirectTarget, true);
            }
            catch (WebUIException)
            {
                // Errors that are already WebUIException go to the outer handler unchanged; any
                // other error is wrapped as InternalError first.
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
                /* This error occurs usually only by redirecting to another page, 
                 * so just ignore it and leaf the execution of this method.
                 */
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
            }
        }
        catch (WebUIException ex)
        {
            // The message is kept in session, so InitOverview shows it as the page header on the
            // next load, and the inner exception is written to the log.
            this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
            Logger.LogErrorFormat("{0} | Exception: {1}", ex.Message, Logger.FormatExceptionLogString(ex.InnerException));
        }
    }


    #endregion

    #region Event handlers (SearchPanel)

    /// <summary>
    /// Receives search events from the search panel when search criteria
    /// changes.
    /// </summary>
    protected void OnSearchClicked(object sender, WebSearchPanel.SearchEventArgs e)
    {
    }

    #endregion

    #region Button Click Event Handlers

    /// <summary>
    /// Called when the delete button was clicked.
    /// </summary>
    protected void OnDeleteClicked()
    {
        try
        {
            try
            {
                // Run through all rows and delete selected ones
                var selectedPolicyIds = new List<int>();
                // Only rows on the current grid page are looked at, so a selection covers at most
                // one page.
                foreach (GridViewRow row in OverviewGridView.Rows)
                {
                    // Check for selection
                    if (row.Cells[0].Controls[1] is CheckBox && (row.Cells[0].Controls[1] as CheckBox).Checked)
                    {
                        selectedPolicyIds.Add(Convert.ToInt32(OverviewGridView.DataKeys[row.RowIndex].Value));
                    }
                }
                // Provider ids are taken for the full selection before the permission check and
                // before the delete runs.
                List<int> providerIds = PolicyDataManager.GetProviderIds(selectedPolicyIds);
                bool deleted = false;
                // The list is passed by ref, so the ids left after the check are the ones deleted.
                // The count check keeps an empty list from reaching DeletePolicies.
                if (RoleManager.HasEditPoliciesPermissions(MMIdentity.UserInfo, ref selectedPolicyIds) && selectedPolicyIds.Count > 0)
                {
                    deleted = PolicyDataManager.DeletePolicies(selectedPolicyIds);
                }

                if (deleted)
                {
                    // After a delete, tags left without policies are removed, the policy refresh
                    // is sent, and the affected providers' parameter values are reloaded.
                    PolicyDataManager.DeleteUnassignedPolicyTags();

                    PolicyManager.SendRefreshPoliciesCommand(null);
                    EventProviderManager.RefreshEventParameterValues(providerIds.ToArray());
                    SetSiteHeader(phPageHeader, String.Format(Resources.UserMessages.OK_DATA_DELETED, Resources.StringTable.MENU_FILTER), PageHeaderInfoType.StatusOK);
                }
                else
                {
                    SetSiteHeader(phPageHeader, Resources.UserMessages.ERROR_DELETE_ALERT_POLICIES, PageHeaderInfoType.Error);
                }
            }
            catch (DbException ex)
            {
                // Database errors are reported as DatabaseReadFailed; both kinds of failure end up
                // as a session message shown on the next load.
                throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, ex);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
            }
        }
        catch (WebUIException ex)
        {
            this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
        }
        finally
        {
            // Runs on success and on failure, so the grid and the select-all box always show the
            // data as it stands after the attempt.
            CheckboxSelectAll.Checked = false;
            OverviewGridView.DataBind();
        }
    }

    /// <summary>
    /// Called when the add policy button was clicked.
    /// </summary>
    protected void OnAddClicked()
    {
        try
        {
            try
            {
                // redirect to policy edit page
                EventProviderManager.RefreshEventProviders(false);
                // No id parameter is added, so the edit page opens for a new policy.
                UrlManager.Redirect(PAGE_URL_POLICY_EDIT, true);
            }
            catch (System.Threading.ThreadAbortException)
            {
                /* This error occurs usually only by redirecting to another page, 
                 * so just ignore it and leaf the execution of this method.
                 */
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
            }
        }
        catch (WebUIException ex)
        {
            this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Called when the copy policy button was clicked.
    /// </summary>
    protected void OnCopyClicked()
    {
        try
        {
            try
            {

                // Copying checks CreatePolicy instead of per-policy edit rights, since the copies
                // are new policies owned through MMIdentity.ID.
                var selectedPolicyIds = new List<int>();
                foreach (GridViewRow row in OverviewGridView.Rows)
                {
                    // Check for selection
                    if (row.Cells[0].Controls[1] is CheckBox && (row.Cells[0].Controls[1] as CheckBox).Checked)
                    {
                        selectedPolicyIds.Add(Convert.ToInt32(OverviewGridView.DataKeys[row.RowIndex].Value));
                    }
                }

                if (FundamentalBasePage.ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreatePolicy) && selectedPolicyIds.Count > 0)
                {
                    PolicyDataManager.CopyPolicies(MMIdentity.ID, selectedPolicyIds, Resources.StringTable.POLICY_ALERT_COPY_FORMAT_STRING);
                }


                // The provider refresh and policy refresh below run whether or not any copy was
                // made.
                EventProviderManager.RefreshEventParameterValues(PolicyDataManager.GetProviderIds(selectedPolicyIds).ToArray());
                PolicyManager.SendRefreshPoliciesCommand(null);
                SetSiteHeader(phPageHeader, String.Format(Resources.UserMessages.OK_DATA_COPIED, Resources.StringTable.MENU_FILTER), PageHeaderInfoType.StatusOK);
            }
            catch (DbException ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseUpdateFailed, ex);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
            }
        }
        catch (WebUIException ex)
        {
            // Unlike the other actions, a failed copy shows its message in the header at once
            // rather than saving it to session.
            this.SetSiteHeader(phPageHeader, ex.Message, PageHeaderInfoType.Error);
        }
        finally
        {
            CheckboxSelectAll.Checked = false;
            OverviewGridView.DataBind();
        }
    }

    /// <summary>
    /// Called when the refresh button was clicked.
    /// </summary>
    protected void OnRefreshClicked()
    {
        try
        {
            try
            {
                // The grid is rebound before the provider calls, so a later failure still leaves
                // the grid refreshed.
                CheckboxSelectAll.Checked = false;
                OverviewGridView.DataBind();
                EventProviderManager.RefreshEventProviders(true);
                // Providers with ID 0 or -1 are left out of the parameter value refresh.
                var providers = EventProviderManager.GetEventProviders()
                                        .Where(p => p.ID != 0 && p.ID != -1)
                                        .Select(p => p.ID)
                                        .ToList();
                EventProviderManager.RefreshEventParameterValues(providers.ToArray());
            }
            catch (DbException ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, ex);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
            }
        }
        catch (WebUIException ex)
        {
            this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Called when the deactivate button was clicked.
    /// </summary>
    protected void OnDeactivateClicked()
    {
        try
        {
            try
            {
                var selectedPolicyIds = new List<int>();
                foreach (GridViewRow row in OverviewGridView.Rows)
                {
                    // Check for selection
                    if (row.Cells[0].Controls[1] is CheckBox && (row.Cells[0].Controls[1] as CheckBox).Checked)
                    {
                        selectedPolicyIds.Add(Convert.ToInt32(OverviewGridView.DataKeys[row.RowIndex].Value));
                    }
                }

                PolicyDataManager.PolicyActivationResult result = null;
                // As in delete, the ref list is narrowed to policies the user may edit. With no
                // ids left, result stays null and the warning header is shown.
                if (RoleManager.HasEditPoliciesPermissions(MMIdentity.UserInfo, ref selectedPolicyIds) && selectedPolicyIds.Count > 0)
                {
                    result = PolicyDataManager.DeactivatePolicies(MMIdentity.ID, selectedPolicyIds);
                }

                EventProviderManager.RefreshEventParameterValues(PolicyDataManager.GetProviderIds(selectedPolicyIds).ToArray());
                // Here the refresh command names the affected policies, while delete and copy send
                // null.
                PolicyManager.SendRefreshPoliciesCommand(selectedPolicyIds);

                // Success needs every permitted policy to have changed; a partial result shows the
                // warning instead.
                if (result != null && result.ChangedCount == selectedPolicyIds.Count)
                {
                    SetSiteHeader(phPageHeader, Resources.UserMessages.OK_ALERTPOLICY_DEACTIVATED, PageHeaderInfoType.StatusOK);
                }
                else
                {
                    SetSiteHeader(phPageHeader, Resources.UserMessages.WARNING_ALERTPOLICY_DEACTIVATED, PageHeaderInfoType.Warning);
                }
            }
            catch (DbException ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseUpdateFailed, ex);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
            }
        }
        catch (WebUIException ex)
        {
            this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
        }
        finally
        {
            CheckboxSelectAll.Checked = false;
            OverviewGridView.DataBind();
        }
    }

    /// <summary>
    /// Called when the activate button was clicked.
    /// </summary>
    protected void OnActivateClicked()
    {
        try
        {
            try
            {
                var selectedPolicyIds = new List<int>();
                foreach (GridViewRow row in OverviewGridView.Rows)
                {
                    // Check for selection
                    if (row.Cells[0].Controls[1] is CheckBox && (row.Cells[0].Controls[1] as CheckBox).Checked)
                    {
                        selectedPolicyIds.Add(Convert.ToInt32(OverviewGridView.DataKeys[row.RowIndex].Value));
                    }
                }

                int? licensedPoliciesCount = null;
                LicenseRestrictions licRestr = LicenseRestrictions.GetLicenseRestrictions();
                // Only a positive license maximum is passed to ActivatePolicies as a cap;
                // otherwise null goes through and this page sets no limit.
                if (licRestr.MaxAlertPolicies > 0)
                {
                    licensedPoliciesCount = (int)licRestr.MaxAlertPolicies;
                }

                PolicyDataManager.PolicyActivationResult result = null;
                if (RoleManager.HasEditPoliciesPermissions(MMIdentity.UserInfo, ref selectedPolicyIds) && selectedPolicyIds.Count > 0)
                {
                    result = PolicyDataManager.ActivatePolicies(MMIdentity.ID, selectedPolicyIds, licensedPoliciesCount);
                }

                EventProviderManager.RefreshEventParameterValues(PolicyDataManager.GetProviderIds(selectedPolicyIds).ToArray());
                PolicyManager.SendRefreshPoliciesCommand(selectedPolicyIds);

                // The license message is used when a cap exists and some inactive policies that
                // could be activated were not. For example, with 5 such policies and room for 2,
                // the warning reports 2 changed; with no room at all, ChangedCount is 0 and the
                // error is shown.
                if (licensedPoliciesCount != null
                    && result != null
                    && result.InactiveChangeablePoliciesCount > 0
                    && result.InactiveChangeablePoliciesCount != result.InactiveChangedPoliciesCount)
                {
                    if (result.ChangedCount == 0)
                    {
                        SetSiteHeader(phPageHeader, Resources.UserMessages.HEADER_LICENSING_POLICIES_NONE_ACTIVATION, PageHeaderInfoType.Error);
                    }
                    else
                    {
                        SetSiteHeader(phPageHeader, String.Format(Resources.UserMessages.HEADER_LICENSING_POLICIES_ACTIVATION, result.ChangedCount, result.ChangeablePoliciesCount), PageHeaderInfoType.Warning);
                    }
                }
                else if (result != null && result.ChangedCount == selectedPolicyIds.Count)
                {
                    SetSiteHeader(phPageHeader, Resources.UserMessages.OK_ALERTPOLICY_ACTIVATED, PageHeaderInfoType.StatusOK);
                }
                else
                {
                    SetSiteHeader(phPageHeader, Resources.UserMessages.WARNING_ALERTPOLICY_ACTIVATED, PageHeaderInfoType.Warning);
                }
            }
            catch (DbException ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseUpdateFailed, ex);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
            }
        }
        catch (WebUIException ex)
        {
            this.SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
        }
        finally
        {
            CheckboxSelectAll.Checked = false;
            OverviewGridView.DataBind();
        }
    }

    /// <summary>
    /// Resets the grid view or select the data contained within it.
    /// </summary>
    /// <param name="sender">The calling object.</param>
    /// <param name="e">The event parameters.</param>
    protected void OnCheckedChanged(object sender, EventArgs e)
    {
        // Rebinding first recreates the rows, so every enabled row checkbox is then set to the
        // select-all state; disabled ones stay unchecked.
        OverviewGridView.DataBind();
        CheckBox oCheckBox;
        foreach (GridViewRow row in OverviewGridView.Rows)
        {
            if (row.Cells[0].Controls[1] is CheckBox)
            {
                // The first test looks at the cell's second control, but the box that is changed
                // is found by its ID CheckboxRowSelector.
                oCheckBox = row.Cells[0].FindControl("CheckboxRowSelector") as CheckBox;
                if (oCheckBox != null)
                {
                    if (oCheckBox.Enabled)
                    {
                        oCheckBox.Checked = CheckboxSelectAll.Checked;
                    }
                }
            }
        }
    }

    #endregion

    #region Custom Methods

    protected void Overview_TagSelected(string selectTag)
    {
        // A new tag makes the old count and page invalid: the count is cleared, both the grid and
        // the session go back to page 0, and the grid is rebound.
        m_iRowCount = null;
        SelectedTag = selectTag;
        CurrentPageIndex = OverviewGridView.PageIndex = 0;
        OverviewGridView.DataBind();
    }

    protected void AddContentSource(WebControl webControl, PolicyOverviewInfo policy)
    {
        if (webControl == null || policy == null)
            return;

        string sValue = policy.SourceDisplay;
        // The search text is highlighted inside the source text; an empty value is added as it is.
        if (!string.IsNullOrEmpty(sValue))
            sValue = StringFormatter.GetDisplayText(sValue, this.SearchFilterText);
        // Set column value and appearance
        webControl.Controls
            .Add(new Literal { Text = sValue });
    }

    protected void AddContentDestination(WebControl webControl, PolicyOverviewInfo policy)
    {
        if (webControl == null || policy == null)
            return;

        string sValue = policy.DestinationDisplay;
        bool isAccessibleResource = false;
        string redirectTarget = null;

        // A null or zero destination type shows only the text, with no link and the icon for a
        // resource that cannot be reached.
        if (policy.DestinationType != null && policy.DestinationType != 0)
        {
            if (policy.DestinationType == -1)
            {
                // For type -1, a value starting with mm_message/ is an XPath that is swapped for
                // the parameter's display name, or UNKNOWN when no parameter matches.
                if (sValue.StartsWith("mm_message/"))
                {
                    EventParameter parameter = EventParameterManager.GetEventParameterByXPath(sValue);
                    sValue = (parameter != null)
                        ? EventParameterManager.GetEventParameterDisplayName(parameter)
                        : Resources.StringTable.UNKNOWN;
                }
                else if (!string.IsNullOrEmpty(policy.Destination))
                {
                    var eventProvider = policy.EventProviderID != null
                        ? EventProviderManager.GetEventProviderByID((int)policy.EventProviderID) : null;
                    // For type -1 values that are not XPaths, the destination counts as reachable
                    // only if the policy's provider has a parameter with that display name for the
                    // policy's event type.
                    if (eventProvider != null)
                        isAccessibleResource = EventParameterManager.GetEventParameterByDisplayName(sValue, eventProvider, policy.EventTypeID) != null;
                }
            }
            else
            {
                // Other types let PolicyUIManager decide whether the destination can be reached
                // and where its link points.
                PolicyUIManager.GetDestinationNavigationInfo(policy.Policy,
                    out isAccessibleResource, out redirectTarget);
            }
        }

        if (string.IsNullOrEmpty(sValue))
            sValue = Resources.StringTable.UNKNOWN;

        // Highlighting runs after the UNKNOWN fallback, so even the fallback text is matched
        // against the search text.
        sValue = StringFormatter.GetDisplayText(sValue, this.SearchFilterText);
        // Set column value and appearance
        Table layoutTable = LayoutTextAndImage(sValue, redirectTarget,
            PolicyUIManager.GetDestinationIcon(policy.Policy, isAccessibleResource));

        webControl.Controls.Add(layoutTable);
    }

    protected void AddContentLastTriggered(TableCell tableCell, PolicyOverviewInfo policy)
    {
        if (tableCell == null || policy == null)
            return;

        // A link is built only when the policy has been run; otherwise the cell shows the "none"
        // text.
        if (policy.ExecutionLastTimestamp != null)
        {
            // If the last execution timestamp is available, redirect to a filtered row count page.
            var queryParameters = new List<RequestParam>
            {
                new RequestParam(ReqParams.searchText, Server.UrlEncode(policy.Name)),
                new RequestParam(ReqParams.pageIndex, "0")
            };

            string targetPage = string.Empty;

            // Without a provider id, or when no provider is found, the timestamp is shown as plain
            // text through ToString rather than the display formatter used for the link.
            if (policy.EventProviderID == null)
            {
                tableCell.Text = policy.ExecutionLastTimestamp.Value.ToString();
                return;

            }
            EventProvider prov = EventProviderManager.GetEventProviderByID((int)policy.EventProviderID);
            if (prov == null)
            {
                tableCell.Text = policy.ExecutionLastTimestamp.Value.ToString();
                return;
            }

            // Policies triggered by a messaging-module provider link to the message journal and
            // all others to the event journal, both searching for the policy name on page 0.
            if (prov.ProviderType == Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.MessagingModule)
            {
                // The policy activation was triggered by a normal message.
                targetPage = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetCompiledRequestUrl(queryParameters, "~/pages/JournalMessages.aspx");
            }
            else
            {
                // The policy activation was triggered by an event from an EventQueue.
                targetPage = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetCompiledRequestUrl(queryParameters, "~/pages/JournalEvents.aspx");
            }

            // The id of this page's saved state is added as referstate, so the journal page can
            // find its way back here.
            string referStateId = PageState.GetStateID(Request.Url);
            targetPage = WebIOHelper.GetInstance().AddRequestParameterToURI(targetPage, "referstate", referStateId);

            // Set the column value and use a hyperlink.
            tableCell.Controls.Add(new HyperLink
            {
                ID = "LastTriggeredLink",
                Text = DateTimeManager.GetDateTimeDisplayString(policy.ExecutionLastTimestamp.Value),
                NavigateUrl = targetPage,
                CssClass = "DefaultHyperLink"
            });
        }
        else
        {
            // Otherwise, set the column text to "none".
            tableCell.Text = Resources.StringTable.POLICY_PROPERTY_EXECUTION_TIMESTAMP_NONE;
        }
    }


    #endregion

    #region Custom button event handling
    // Enumerations for custom "virtual" postbacks using by the action bar buttons.
    protected enum ActionBarButtons
    {
        /// <summary>
        /// The names of these values are the strings the client-side action bar uses:
        /// UpdateActionBar writes them with ToString and RaisePostBackEvent parses them back, so
        /// renaming one changes what the client must send.
        /// </summary>
        Refresh,
        Add,
        Delete,
        Copy,
        Activate,
        Deactivate,
    }

    /// <summary>
    /// Built up during the request by SetActionBar and read in Page_PreRender; it is not kept
    /// between requests.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }

    public void RaisePostBackEvent(string strButtonId)
    {
        // The postback argument is a button name; anything that does not parse to an
        // ActionBarButtons value is ignored.
        if (!EnumTryParse(strButtonId, out ActionBarButtons button))
        {
            return;
        }

        switch (button)
        {
            case ActionBarButtons.Refresh:
                OnRefreshClicked();
                break;
            case ActionBarButtons.Delete:
                OnDeleteClicked();
                break;
            case ActionBarButtons.Add:
                OnAddClicked();
                break;
            case ActionBarButtons.Copy:
                OnCopyClicked();
                break;
            case ActionBarButtons.Activate:
                OnActivateClicked();
                break;
            case ActionBarButtons.Deactivate:
                OnDeactivateClicked();
                break;
        }
    }

    /// <summary>
    /// Wraps a single button in a list for the overload below.
    /// </summary>
    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
    }

    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        // Created on first use, so a request that never calls SetActionBar leaves it null and
        // UpdateActionBar emits an empty list.
        if (CurrentButtons == null)
        {
            CurrentButtons = new List<ActionBarButtons>();
        }

        if (bHideOtherButtons)
        {
            // With the flag set, earlier buttons are dropped; otherwise the new ones are appended
            // and a value can appear twice.
            CurrentButtons.Clear();
        }

        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        // The script key makes this register once per page; it is registered only from Page_Init,
        // after the suspension check.
        Page.ClientScript.RegisterStartupScript(GetType(), "initActionBar",
            ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        string sEnabledButtons = string.Empty;

        if (CurrentButtons != null && CurrentButtons.Count > 0)
        {
            // Each value is quoted for a script array. For example, Refresh and Add give
            // updateActionBar(['Refresh', 'Add']), and no buttons give updateActionBar([]).
            sEnabledButtons = string.Join(", ",
                CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());
        }

        Page.ClientScript.RegisterStartupScript(GetType(), "updateActionBar",
            string.Format(";updateActionBar([{0}]);", sEnabledButtons), true);
    }
    #endregion

    protected void m_titleOverview_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        // Hands over the policies loaded by the last OnSelecting in this request together with the
        // grid, so the title control can apply the new number of records per page.
        m_titleOverview.OnChangeNumberOfRecords(OverviewGridView, m_listPolicies);
    }
}
