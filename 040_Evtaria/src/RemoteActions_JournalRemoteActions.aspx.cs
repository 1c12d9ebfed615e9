/*
 * Renders a paged, searchable journal of remote job runs and a details view of one run, switching
 * between the two views of one multiView. Page_Init checks the license, sets the header and
 * records where Back should lead. Page_Load shows the details for CurrentID when the action is
 * view, and OnActionPageLoad loads the journal. Search text, selected tag, page index and the IDs
 * of the journal page last shown are kept in session, and the details view's Previous/Next buttons
 * step through those IDs. Each load fills CurrentButtons, which Page_PreRender turns into a client
 * call that updates the action bar.
 */
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.SearchPanel;
using Evtaria.Web.UI.Controls.TabControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Web.Helper;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models.RemoteActions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using System.Threading;
using Evtaria.Web.UI.RemoteActions;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Web.Security;
using Evtaria.Web.UI.License;
using Evtaria.DataAccess.EA.AccessControl;

/// <summary>
/// Journal of remote actions
/// </summary>
public partial class pages_JournalRemoteActions : BasePage, IPostBackEventHandler
{
    // column length restrictions
    private const int MAX_NAME_LENGTH = 28;
    private const int MAX_PROFILE_LENGTH = 16;
    private const int MAX_LOCATION_LENGTH = 16;
    private const int MAX_DESCRIPTION_LENGTH = 24;
    private const int MAX_LENGTH_EXECUTOR_TYPE = 17;

    private const string CSS_CLASS_LAYOUT_TABLE_CELL = "layoutTableCell";

    private const string IMAGE_URL_TYPE_COMMAND_LINE = "~/images/Modules/clock.png";
    private const string IMAGE_URL_TYPE_SCO = "~/images/Modules/server.png";
    private const string IMAGE_URL_TYPE_INACTIVE = "~/images/navigate_cross_grey.png";
    /// <summary>
    /// Fallback icon returned by RemoteActionTypeToImageUrl when the resource manager gives no
    /// image or an empty image URL for a type.
    /// </summary>
    private const string IMAGE_URL_TYPE_UNKNOWN = "~/images/gear.png";

    private const string IMAGE_URL_PAGE_ICON = "~/images/Alarm/console_32_certificate.png";
    /// <summary>
    /// Filled in by RoleToImageUrl with a role image name, e.g. the Administrator role gives
    /// ~/images/users/AdminOnline.png.
    /// </summary>
    private const string IMAGE_URL_ROLE_FORMAT_STRING = "~/images/users/{0}.png";
    private const string IMAGE_URL_DETAILS = "~/images/view.png";
    private const string IMAGE_URL_BACK = "../images/nav_left_green.png";
    /// <summary>
    /// Picked by RemoteJobStatusToImageUrl; a status outside the five known values also gets the
    /// inactive image, not the unknown one.
    /// </summary>
    private const string IMAGE_URL_STATUS_INACTIVE = "~/images/help2.png";
    private const string IMAGE_URL_STATUS_READY = "~/images/hourglass.png";
    private const string IMAGE_URL_STATUS_RUNNING = "~/images/media_play_green.png";
    private const string IMAGE_URL_STATUS_EXECUTED = "~/images/ok.png";
    private const string IMAGE_URL_STATUS_ERROR = "~/images/error.png";
    private const string IMAGE_URL_STATUS_UNKNOWN = "~/images/help2.png";

    private const string REQUEST_URL_PARAM_ADD_PERMISSON = "&permission=add";

    #region RPC
    /// <summary>
    /// The member names are the strings UpdateActionBar sends to the client action bar, and
    /// RaisePostBackEvent parses them back. Renaming a member changes what the client must post.
    /// </summary>
    public enum ActionBarButtons : int { Refresh, Previous, Next }

    // the views of multiView, in their order
    private enum VIEWINDEX : int { OVERVIEW, DETAILS }
    #endregion

    /// <summary>
    /// Computed once on the first request in Page_Init and kept in view state across postbacks.
    /// PerformDetailsLoad redirects here when the requested job no longer exists.
    /// </summary>
    protected string Referrer
    {
        get { return ViewState["Referrer"] as string; }
        set { ViewState["Referrer"] = value; }
    }

    // ----------------------
    //  Private properties
    // ----------------------

    private string SearchText
    {
        // Kept in session so the search survives paging, the details view and coming back.
        // PerformJournalLoad refills the search panel from it when the panel is empty, and
        // Next/Previous pass it to the ID queries so stepping follows the same filter.
        get { return Session["JournalRemoteActions.SearchText"] as string; }
        set { Session["JournalRemoteActions.SearchText"] = value; }
    }

    private string SelectedTag
    {
        // Copied from the overview title on every journal load, so the details view's
        // Next/Previous queries filter by the same tag the user picked.
        get { return Session["JournalRemoteActions.SelectedTag"] as string; }
        set { Session["JournalRemoteActions.SelectedTag"] = value; }
    }

    #region state properties

    protected int OverviewPageIndex
    {
        // Journal page index held in session, 0 when nothing is stored. PerformJournalLoad either
        // restores the table's paging from it or saves the table's index into it.
        get { return Session["Users.OverviewPageIndex"] != null ? (int)Session["Users.OverviewPageIndex"] : 0; }
        set { Session["Users.OverviewPageIndex"] = value; }
    }

    /// <summary>
    /// Per-request cache of the session list, so the session entry is read at most once per
    /// request.
    /// </summary>
    private List<int> m_listHistoryIDs;
    private List<int> ListHistoryIDs
    {
        get
        {
            // Lazily reads the session entry and substitutes an empty list when none is stored, so
            // the getter never returns null. That empty list lives only in the field until the
            // setter stores a list.
            if (m_listHistoryIDs == null)
            {
                m_listHistoryIDs = Session["JournalRemoteActions.ListHistoryIDs"] as List<int>;
                if (m_listHistoryIDs == null)
                {
                    m_listHistoryIDs = new List<int>();
                }
            }
            return m_listHistoryIDs;
        }
        set
        {
            // Writes both the field and the session, so later reads in this request and in later
            // requests agree.
            m_listHistoryIDs = value;
            Session["JournalRemoteActions.ListHistoryIDs"] = value;
        }
    }

    #endregion state properties

    /// <summary>
    /// Required role in order to access this page
    /// </summary>
    protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return Evtaria.Web.UI.Roles.PermissionRequirements.ViewRemoteActionHistory;
        }
    }

    /// <summary>
    /// Page Headline
    /// </summary>
    public override string HeadLine
    {
        get
        {
            return Resources.StringTable.PAGE_HEADER_JOURNAL_REMOTE_ACTIONS;
        }
    }

    /// <summary>
    /// InitializeComponent
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e)
    {
        // ensure license check
        var restrictions = LicenseRestrictions.GetLicenseRestrictions();
        // A null restrictions object is handled like a license without remote actions.
        if (restrictions == null || !restrictions.IsRemoteActionsEnabled)
        {
            // The redirect runs inside a try that catches ThreadAbortException, the exception
            // ASP.NET raises when a redirect ends the response.
            try { RedirectForInsufficientLicense(); }
            catch (ThreadAbortException) { }
        }
        
        PageIconPath = IMAGE_URL_PAGE_ICON;

        string strText = string.Empty;
        PageHeaderInfoType headerType = PageHeaderInfoType.None;
        // A message saved in session by an earlier request takes precedence over the default info
        // header. An example is the not-found error that PerformDetailsLoad saves before
        // redirecting.
        GetMessageFromSession(ref strText, ref headerType);
        if (!string.IsNullOrEmpty(strText) && headerType != PageHeaderInfoType.None)
        {
            DisplaySiteHeader(phPageHeader, strText, headerType);
        }
        else
        {
            DisplaySiteHeader(phPageHeader, Resources.UserMessages.HEADER_TEXT_REMOTE_JOBS, PageHeaderInfoType.Info);
        }

        // Registers the client initActionBar call on every request. UpdateActionBar registers the
        // button list later under a separate script key.
        InitActionBar();

        if (!this.Page.IsPostBack)
        {
            trSearch.Visible = false;
            trSearchPadder.Visible = false;

            // This page itself is the default target, used when there is no usable referrer or the
            // user came from the login page, so Back never leads to login.
            string referrer = "JournalRemoteActions.aspx";
            Uri uriReferrer = this.Request.UrlReferrer;
            if (uriReferrer != null && uriReferrer.Segments != null && uriReferrer.Segments.Length > 0)
            {
                // Only the last path segment is kept, without the query, e.g. a referrer
                // /app/pages/Users.aspx?x=1 gives Users.aspx.
                string strSegment = uriReferrer.Segments[uriReferrer.Segments.Length - 1];
                if (strSegment.IndexOf("login.aspx", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    referrer = strSegment;
                    // We want to come back to the referring page
                    // by keeping the request param that identifies the referring users page
                    int refId = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.ref_id);
                    // A ref_id of 3 on this request turns the target into Users.aspx with
                    // pageIndex=3 appended, so the referring list reopens on that page. A negative
                    // result leaves the segment as it is.
                    if (refId >= 0)
                        referrer = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.pageIndex, refId.ToString(), referrer);
                }
            }
            Referrer = referrer;
        }
    }

    /// <summary>
    /// Page_Load
    /// </summary>
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        // Only the view action is handled here; it switches to the details view for CurrentID.
        switch (CurrentAction)
        {
            case StandardPageActions.view:
                PerformDetailsLoad();
                break;
        }
    }

    /// <summary>
    /// Gets called in the page load method after all basic initializations have been executed.
    /// </summary>
    protected override void OnActionPageLoad(object sender, EventArgs e)
    {
        try
        {
            PerformJournalLoad();
        }
        catch (Evtaria.Web.Security.SecurityException exc)
        {
            throw exc;
        }
    }

    /// <summary>
    /// PagePreRender
    /// </summary>
    protected override void Page_PreRender(object sender, EventArgs e)
    {
        base.Page_PreRender(sender, e);
        string strURL = this.Request.Url.AbsolutePath.ToString();

        // Captures the journal's page index and selected tag with this page's path. Other pages
        // can then link back to the same journal state through PageState.
        PageState state = new PageState()
        {
            PagingIndex = (int)mmTableJournal.Paging.PageIndex,
            Tag = m_titleOverview.SelectedTag,
            PageURL = strURL
        };

        PageState stateRef = PageState.GetReferringPageState();
        if (stateRef != null)
        {
            // When this page was itself opened from another page's state, its ID is appended as
            // &referstate=<id>, so a later return keeps the chain back to that page.
            state.GotoPageAppendix += string.Format("&{0}={1}", "referstate", stateRef.StateID);
        }

        PageState.SetPageState(state);

        // Runs late in the request, so it sees the buttons chosen by whichever load ran last.
        UpdateActionBar();
    }

    /// <summary>
    /// perform page load for journal!
    /// </summary>
    private void PerformJournalLoad()
    {
        PerformJournalLoad(false);
    }

    /// <summary>
    /// perform page load for journal
    /// </summary>
    /// <param name="bReload">true: the page will be loaded differently because of search</param>
    private void PerformJournalLoad(bool bReload)
    {
        // Always selects the overview, also for reloads triggered by search, filter, tag or
        // page-size events.
        multiView.ActiveViewIndex = (int)VIEWINDEX.OVERVIEW;
        try
        {
            m_titleOverview.SetPageSize(mmTableJournal);
            // Rows are cleared first, so a second call within one request rebuilds the table
            // instead of appending to it. The search, filter, tag and page-size handlers make such
            // calls with bReload true.
            mmTableJournal.Rows.Clear();

            // The overview shows only Refresh; true drops any buttons set earlier in the request.
            SetActionBar(ActionBarButtons.Refresh, true);
            
            #region search handling

            if (!IsPostBack)
            {
                // reset=1 clears the search text, the tag and the saved page index, unless the
                // SEARCH_PARAM query value is "1".
                if (Request.QueryString["reset"] == "1" && Request.QueryString[SEARCH_PARAM] != "1")
                {
                    SearchText = webSearchPanel.SearchPanel.SearchText = string.Empty;
                    m_titleOverview.SelectedTag = string.Empty;
                    OverviewPageIndex = 0;
                }
                else
                {
                    // searchText=1 is the marker that ParamsOnNavigate adds to paging links. It
                    // leaves the panel unchanged so the session value is restored below. Any other
                    // non-empty value becomes the search text, and a missing one empties the
                    // panel.
                    string searchText = Request.QueryString[RequestParam.ReqParams.searchText.ToString()];
                    if (string.IsNullOrEmpty(searchText))
                    {
                        webSearchPanel.SearchPanel.SearchText = string.Empty;
                    }
                    else if (searchText != "1")
                    {
                        webSearchPanel.SearchPanel.SearchText = searchText;
                    }
                }
            }

            // A negative pageIndex result (no usable parameter) restores the table's page from
            // session. Otherwise the table's current page index is saved into session.
            if (WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.pageIndex) < 0)
            {
                mmTableJournal.Paging.PageIndex = OverviewPageIndex;
            }
            else
            {
                OverviewPageIndex = (int)mmTableJournal.Paging.PageIndex;
            }

            string searchtext = string.Empty;
            // Non-empty panel text wins and is stored trimmed in session. An empty panel is
            // refilled from session, so a search survives leaving the page and coming back.
            if (!string.IsNullOrEmpty(webSearchPanel.SearchPanel.SearchText))
            {
                searchtext = SearchText = webSearchPanel.SearchPanel.SearchText.Trim();
            }
            else
            {
                searchtext = webSearchPanel.SearchPanel.SearchText = SearchText;
            }

            // Empty text without an active filter search becomes null, and the count and paging
            // queries receive null instead of an empty string. Null also decides the search row's
            // visibility below.
            if (string.IsNullOrEmpty(searchtext) && !webSearchPanel.FilterSearched)
            {
                searchtext = null;
            }
            
            // Adding the search parameter to navigation in table control to achieve persistent searchtext
            //   when user navigates in table control
            string paramsOnNavigate = "searchText=1";
            mmTableJournal.ParamsOnNavigate = paramsOnNavigate;
            #endregion search handling

            // since we are on the first page here, we force style in order to override
            // any errors if the user logged in using SSO
            this.mmTableJournal.CssClass = CSS_CLASS_TABLE_OVERVIEW;
            mmTableJournal.DescriptionHeader.IsActive = false;
            mmTableJournal.MessageOnEmptyTable = Resources.StringTable.PAGE_HEADER_NO_REMOTE_JOBS_FOUND;

            mmTableJournal.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
            mmTableJournal.MenuAdditionalControls.Reinitialize = true;

            // Design setup runs only on the plain load; the reload handlers pass true and skip it.
            if (!bReload)
            {
                EnsureMMTableDesign(mmTableJournal, true);
            }

            UserInfo userInfo = MMIdentity.UserInfo;
            // This scope, the user ID and the global-admin flag go to every query, so the count,
            // the tags and the page all work from the same visibility rules.
            ScopeTypes scope = Evtaria.Web.UI.Roles.RoleManager.GetUserScope(userInfo, PermissionTypes.ViewRemoteActionHistory);

            string selectedTag = m_titleOverview.SelectedTag;
            SelectedTag = selectedTag;

            // Count and page use the same search and tag filters, so the paging total matches the
            // rows. The tag list ignores both filters and is limited by the argument 50.
            long recordsTotal = ActionDataManager.GetJobHistoryCount(userInfo.Id, scope, userInfo.IsGlobalAdmin(), searchtext, selectedTag);
            mmTableJournal.Paging.TotalRecordCount = recordsTotal;
            m_titleOverview.TagList = ActionDataManager.GetJobHistoryTags(userInfo.Id, scope, userInfo.IsGlobalAdmin(), 50).ToArray();
            m_titleOverview.DataBind();
            m_titleOverview.UpdatePagingInformation(recordsTotal, (int)mmTableJournal.Paging.PageIndex);

            var history = new List<RemoteJobsHistory>();
            // The offset is page index times page size. Page 2 with 25 records per page skips 50
            // rows and fetches up to 25.
            history.AddRange(ActionDataManager.GetJobHistoryPaged(userInfo.Id, scope, userInfo.IsGlobalAdmin(), (int)mmTableJournal.Paging.PageIndex * (int)mmTableJournal.Paging.MaxRecordsPerPage, (int)mmTableJournal.Paging.MaxRecordsPerPage, searchtext, selectedTag));

            // The IDs of the page just shown are stored in display order. DetailsNextButtonClick
            // and DetailsPreviousButtonClick step through them without a query.
            ListHistoryIDs = history.Select(h => h.ID).ToList();

            mmTableJournal.Paging.RecordCount = history.Count;

            this.mmTableJournal.Style.Add("table-layout", "fixed");
            AddJournalTableHeader();

            foreach (var entry in history)
            {
                AddJournalTableRow(entry);
            }

            // The search row is hidden only when no search is active and there are no records at
            // all. An empty search result still shows the search box, so the search can be
            // changed.
            trSearch.Visible = trSearchPadder.Visible = (searchtext != null || recordsTotal > 0);
        }
        catch (WebUIException wexc)
        {
            // On failure the table is removed from the view and the error message is shown in the
            // page header, then logged with its inner exception.
            viewJournal.Controls.Remove(mmTableJournal);
            SetSiteHeader(phPageHeader, wexc.Message, PageHeaderInfoType.Error);
            Logger.LogErrorFormat("{0} | Exception: {1}", wexc.Message, Logger.FormatExceptionLogString(wexc.InnerException));
        }
        catch (Exception exc)
        {
            // Database exceptions are wrapped as a database error and all others as a non-specific
            // error. The header therefore always shows a WebUIException message.
            WebUIException wexc;
            if (exc is WebUIException)
            {
                wexc = (WebUIException)exc;
            }
            else if (exc is DbException)
            {
                wexc = new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exc);
            }
            else
            {
                wexc = new WebUIException(WebUIException.MMErrors.NoSpecific, exc);
            }

            viewJournal.Controls.Remove(mmTableJournal);

            SetSiteHeader(phPageHeader, wexc.Message, PageHeaderInfoType.Error);
            Logger.LogErrorFormat("{0} | Exception: {1}", wexc.Message, Logger.FormatExceptionLogString(wexc.InnerException));
        }
    }

    /// <summary>
    /// The tag argument is not used; the reload reads the selection from m_titleOverview.
    /// </summary>
    public void Overview_TagSelected(string selectedTag)
    {
        PerformJournalLoad(true);
    }

    /// <summary>
    /// creates the table's header
    /// </summary>
    private void AddJournalTableHeader()
    {
        // nTemp always holds the index of the cell just appended.
        int nTemp = 0;

        TableRow row = new TableRow();
        row.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

        // Six columns, in the order AddJournalTableRow fills them. Fixed pixel widths apply to all
        // but Status, which takes the remaining width under the fixed table layout set before this
        // call.
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        // Name
        row.Cells[nTemp].Text = Resources.StringTable.PAGE_TABLEHEADERS_REMOTE_ACTION;
        row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.Width, "180px");
        // Executed from
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = Resources.StringTable.PAGE_TABLEHEADERS_EXECUTED_FROM;
        row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.Width, "120px");
        // Executed by
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = Resources.StringTable.PAGE_TABLEHEADERS_EXECUTED_BY;
        row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.Width, "120px");
        // Timestamp
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = Resources.StringTable.PAGE_TABLEHEADERS_TIMESTAMP;
        row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.Width, "140px");
        // Status
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = Resources.StringTable.PAGE_TABLEHEADERS_STATUS;
        // Column for details
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.Width, "32px");

        mmTableJournal.AddRow(row, true);
    }

    /// <summary>
    /// Builds one journal row whose six cells match the header: name with type icon, executed from,
    /// executed by, timestamp, status with description, and a details link.
    /// </summary>
    private void AddJournalTableRow(RemoteJobsHistory entry)
    {
        TableRow row = new TableRow();
        BaseConverter converter = new BaseConverter();

        int insertIndex = 0;
        string name = string.Empty;

        string statusDescription = string.Empty;
        // These defaults stay when the entry has no RemoteActionsHistory: status Ready, type
        // Unknown, and an empty name and description.
        RemoteJobStatus status = RemoteJobStatus.Ready;
        RemoteActionTypes type = RemoteActionTypes.Unknown;

        int? j_id = null;
        // When the action definition is still linked, its ID and name are used, the type comes
        // from the history, and the name can become an edit link. Otherwise the name stored in the
        // history is shown as plain text with type Unknown.
        if (entry.RemoteActionsHistory != null)
        {
            if (entry.RemoteActionsHistory.RemoteAction != null)
            {
                j_id = entry.RemoteActionsHistory.RemoteAction.ID;

                int? rAID = entry.RemoteActionsHistory.RemoteAction.CreatedBy;
                name = entry.RemoteActionsHistory.RemoteAction.Name;
                type = entry.RemoteActionsHistory.ActionType;
            }
            else
            {
                int? rAID = entry.RemoteActionsHistory.CreatedBy;

                name = entry.RemoteActionsHistory.Name;
            }

            // The stored status is cast to the enum. A value outside the known ones gets the
            // unknown text and the inactive image from the helpers.
            status = (RemoteJobStatus)entry.Status;
            statusDescription = entry.StatusDescription;
        }

        // ProfileID of last/latest remote action
        string profileName = entry.MMPROFILE != null ?
            (string.IsNullOrEmpty(entry.MMPROFILE.ADRNAME) ? entry.MMPROFILE.PROFNAME : entry.MMPROFILE.ADRNAME) :
            (string.IsNullOrEmpty(entry.ProfileName) ? Resources.StringTable.REMOTE_JOB_EXECUTED_BY_SYSTEM : entry.ProfileName);

        string hostname = entry.RemoteActionsHistory == null ? string.Empty : entry.RemoteActionsHistory.Location;

        // -------------------------------
        // * add columns for this row

        // Name & Type
        
        Table tableJournalNameParent = new Table()
        {
            Width = new Unit(100, UnitType.Percentage)
        };
        // Nested borderless table that keeps the 20px type icon and the name side by side; the
        // fixed layout lets the name cell take the rest of the width.
        tableJournalNameParent.CellSpacing = 0;
        tableJournalNameParent.CellPadding = 0;
        tableJournalNameParent.BorderWidth = new Unit(0, UnitType.Pixel);
        tableJournalNameParent.Style.Add("table-layout", "fixed");
        
        TableRow rowNameParent = new TableRow()
        {
            HorizontalAlign = HorizontalAlign.Left
        };
                
        TableCell cellNameParentImage = new TableCell()
        {
            Width = new Unit(20, UnitType.Pixel)
        };
        // Icon from the resource manager, with the gear image as fallback; the type text serves as
        // alternate text and tooltip.
        Image notificationTypeImage = new Image()
        {
            ImageUrl = RemoteActionTypeToImageUrl(type),
            AlternateText = RemoteActionTypeToString(type),
            ToolTip = RemoteActionTypeToString(type),
            ImageAlign = ImageAlign.AbsMiddle
        };
        cellNameParentImage.Controls.Add(notificationTypeImage);
        rowNameParent.Controls.Add(cellNameParentImage);
        
        TableCell cellNameParentName = new TableCell();
        // The edit link appears only for users with edit rights on that action. The referstate
        // parameter carries this page's state ID so the edit page can lead back here.
        if (j_id != null && Evtaria.Web.UI.Roles.RoleManager.HasEditRemoteActionPermissions(MMIdentity.UserInfo, (int)j_id))
        {
            List<RequestParam> parameters = new List<RequestParam>();
            parameters.Add(new RequestParam(RequestParam.ReqParams.action, StandardPageActions.edit.ToString()));
            parameters.Add(new RequestParam(RequestParam.ReqParams.id, j_id.ToString()));

            string strURLDetails = WebIOHelper.GetInstance().GetCompiledRequestUrl(parameters, "~/pages/RemoteActions.aspx");
            string strUniqueServerConstant = PageState.GetStateID((Request.Url));
            strURLDetails = WebIOHelper.GetInstance().AddRequestParameterToURI(strURLDetails, "referstate", strUniqueServerConstant);

            HyperLink link = new HyperLink() {
                Text = name,
                NavigateUrl = strURLDetails,
                CssClass = "DefaultHyperLink"
            };
            // The current search text goes to the display formatter along with the link, as it
            // does for the other searchable cells.
            cellNameParentName.Controls.Add(StringFormatter.GetDisplayHyperlink(link, webSearchPanel.SearchPanel.SearchText));
        }
        else
        {
            cellNameParentName.Controls.Add(StringFormatter.GetDisplayTextAsControl(name, webSearchPanel.SearchPanel.SearchText));
        }
        rowNameParent.Controls.Add(cellNameParentName);

        tableJournalNameParent.Controls.Add(rowNameParent);

        row.Cells.Add(new TableCell()); insertIndex = row.Cells.Count - 1;
        row.Cells[insertIndex].Controls.Add(tableJournalNameParent);
                
        // Executed from
        row.Cells.Add(new TableCell()); insertIndex = row.Cells.Count - 1;
        //   - Display executortype
        AddContentExecutorType(row.Cells[insertIndex], entry);
        

        // Executed by
        row.Cells.Add(new TableCell()); insertIndex = row.Cells.Count - 1;
        // profileName was chosen above. With a linked profile it is ADRNAME, or PROFNAME when
        // ADRNAME is empty. Without one it is the stored ProfileName, or the executed-by-system
        // text when that is empty.
        row.Cells[insertIndex].Controls.Add(StringFormatter.GetDisplayTextAsControl(profileName, webSearchPanel.SearchPanel.SearchText));
                
        // Timestamp
        row.Cells.Add(new TableCell()); insertIndex = row.Cells.Count - 1;
        // A missing timestamp shows the not-available text rather than an empty cell.
        if (entry.LastTimestamp.HasValue)
        {
            row.Cells[insertIndex].Text = DateTimeManager.GetDateTimeDisplayString(entry.LastTimestamp.Value, true);
        }
        else
        {
            row.Cells[insertIndex].Text = Resources.StringTable.NOT_AVAILABLE;
        }

        // Status & status descripton
        
        Table tableJournalStatusParent = new Table()
        {
            Width = new Unit(100, UnitType.Percentage)
        };
        tableJournalStatusParent.CellSpacing = 0;
        tableJournalStatusParent.CellPadding = 0;
        tableJournalStatusParent.BorderWidth = new Unit(0, UnitType.Pixel);
        tableJournalStatusParent.Style.Add("table-layout", "fixed");

        TableRow rowStatusParent = new TableRow()
        {
            HorizontalAlign = HorizontalAlign.Left
        };

        TableCell cellStatusParentImage = new TableCell()
        {
            Width = new Unit(20, UnitType.Pixel)
        };
        // Status icon and alternate text both derive from the same status, so a new status value
        // must be added to both mapping helpers.
        Image imgRunningImage = new Image()
        {
            ImageUrl = RemoteJobStatusToImageUrl(status),
            AlternateText = RemoteJobStatusToString(status),
            ImageAlign = ImageAlign.AbsMiddle
        };
        cellStatusParentImage.Controls.Add(imgRunningImage);
        rowStatusParent.Controls.Add(cellStatusParentImage);

        TableCell cellStatusParentDescription= new TableCell();
        
        cellStatusParentDescription.Controls.Add(StringFormatter.GetDisplayTextAsControl(statusDescription, webSearchPanel.SearchPanel.SearchText));
        rowStatusParent.Controls.Add(cellStatusParentDescription);
        
        tableJournalStatusParent.Controls.Add(rowStatusParent);

        row.Cells.Add(new TableCell()); insertIndex = row.Cells.Count - 1;
        row.Cells[insertIndex].Controls.Add(tableJournalStatusParent);
        

        // Details icon
        row.Cells.Add(new TableCell()); insertIndex = row.Cells.Count - 1;

        List<RequestParam> reqParameters = new List<RequestParam>();
        reqParameters.Add(new RequestParam(RequestParam.ReqParams.action, BasePage.StandardPageActions.view.ToString()));
        // Reopens this page with action=view and the journal entry's own ID (not the action ID),
        // which Page_Load routes to PerformDetailsLoad.
        reqParameters.Add(new RequestParam(RequestParam.ReqParams.id, entry.ID.ToString()));

        string strURL = WebIOHelper.GetInstance().GetCompiledRequestUrl(reqParameters);

        HyperLink urlDetails = new HyperLink()
        {
            ImageUrl = IMAGE_URL_DETAILS,
            NavigateUrl = strURL,
            Text = Resources.StringTable.PAGE_TABLECONTROLS_BTN_EDIT
        };

        row.Cells[insertIndex].Controls.Add(urlDetails);

        row.Cells[insertIndex].Attributes.Add("align", "right");
        row.Cells[insertIndex].Style.Add(HtmlTextWriterStyle.Width, "32px");

        mmTableJournal.AddRow(row, true, true);
    }
    
    /// <summary>
    /// Add profile content, i.e. made by executor profile type including image in destined WebControl
    /// </summary>
    /// <param name="webControl"></param>
    /// <param name="remoteJob"></param>
    protected void AddContentExecutorType(WebControl webControl, RemoteJobsHistory remoteJob)
    {
        // Nothing is added when the job has no action history, leaving the cell empty.
        if (webControl == null || remoteJob?.RemoteActionsHistory == null)
            return;

        // Get text for name display
        string text = RemoteActionResourceManager.GetExecutorTypeText(remoteJob);
        if (!string.IsNullOrEmpty(text))
        {
            text = StringFormatter.GetDisplayText(text);
        }
        // Get image
        Image img = RemoteActionResourceManager.GetExecutorTypeImage(remoteJob);

        // The text may be empty and the image is whatever the resource manager returned; both are
        // handed to LayoutTextAndImage as they are.
        Table t = LayoutTextAndImage(text, img);
        webControl.Controls.Add(t);
    }

    public void OnRefreshClicked()
    {

    }
    
    /// <summary>
    /// perform page load for journal details
    /// </summary>
    private void PerformDetailsLoad()
    {
        PerformDetailsLoad(false);
    }

    /// <summary>
    /// Steps to the next journal entry. It uses the IDs stored by the last overview load, or
    /// queries up to 100 IDs from the current one onward when the list is empty or the current ID
    /// is missing or last.
    /// </summary>
    protected void DetailsNextButtonClick()
    {
        UserInfo userinfo = MMIdentity.UserInfo;
        ScopeTypes scope = Evtaria.Web.UI.Roles.RoleManager.GetUserScope(userinfo, PermissionTypes.ViewRemoteActionHistory);

        if (ListHistoryIDs == null || ListHistoryIDs.Count == 0)
        {
            ListHistoryIDs = ActionDataManager.GetNextJobHistoryIDs(userinfo.Id, scope, userinfo.IsGlobalAdmin(), CurrentID, 100, SearchText, SelectedTag);
        }

        // Example: stored IDs [5, 9, 12] with CurrentID 9 give index 1, so the target is 12. With
        // CurrentID 12 the index is the last one, so the list is refetched from 12 and the lookup
        // retried.
        var nIndex = ListHistoryIDs.IndexOf(CurrentID);
        var nIDToGoTo = -1;
        if ((nIndex >= 0) && (nIndex < (ListHistoryIDs.Count - 1)))
        {
            nIDToGoTo = ListHistoryIDs[nIndex + 1];
        }
        else
        {
            // Rearrange our list
            ListHistoryIDs = ActionDataManager.GetNextJobHistoryIDs(userinfo.Id, scope, userinfo.IsGlobalAdmin(), CurrentID, 100, SearchText, SelectedTag);
            nIndex = ListHistoryIDs.IndexOf(CurrentID);
            if ((nIndex >= 0) && (nIndex < (ListHistoryIDs.Count - 1)))
            {
                nIDToGoTo = ListHistoryIDs[nIndex + 1];
            }
        }

        // A target of 0 or less means no next entry was found. CurrentID stays, a fading notice is
        // shown, and the same details are reloaded.
        if (nIDToGoTo > 0)
        {
            CurrentID = nIDToGoTo;
        }
        else
        {
            m_titleDetails.FadingNotificationText = Resources.StringTable.TABLE_TITLE_NOTIFICATION_NO_NEXT_REMOTE_ACTION;
            m_titleDetails.ShowFadingNotification();
        }

        // Reload details page
        PerformDetailsLoad(true);
    }

    /// <summary>
    /// Mirror of DetailsNextButtonClick. Stored IDs [5, 9, 12] with CurrentID 9 give index 1, so
    /// the target is 5. With CurrentID 5 (index 0) up to 100 previous IDs are fetched and the
    /// lookup retried.
    /// </summary>
    protected void DetailsPreviousButtonClick()
    {
        UserInfo userinfo = MMIdentity.UserInfo;
        ScopeTypes scope = Evtaria.Web.UI.Roles.RoleManager.GetUserScope(userinfo, PermissionTypes.ViewRemoteActionHistory);

        if (ListHistoryIDs == null || ListHistoryIDs.Count == 0)
        {
            ListHistoryIDs = ActionDataManager.GetPreviousJobHistoryIDs(userinfo.Id, scope, userinfo.IsGlobalAdmin(), CurrentID, 100, SearchText, SelectedTag);
        }

        var nIndex = ListHistoryIDs.IndexOf(CurrentID);
        var nIDToGoTo = -1;
        if ((nIndex > 0) && (nIndex < ListHistoryIDs.Count))
        {
            nIDToGoTo = ListHistoryIDs[nIndex - 1];
        }
        else
        {
            // Rearrange our list
            ListHistoryIDs = ActionDataManager.GetPreviousJobHistoryIDs(userinfo.Id, scope, userinfo.IsGlobalAdmin(), CurrentID, 100, SearchText, SelectedTag);
            nIndex = ListHistoryIDs.IndexOf(CurrentID);
            if ((nIndex > 0) && (nIndex < ListHistoryIDs.Count))
            {
                nIDToGoTo = ListHistoryIDs[nIndex - 1];
            }
        }

        if (nIDToGoTo > 0)
        {
            CurrentID = nIDToGoTo;
        }
        else
        {
            m_titleDetails.FadingNotificationText = Resources.StringTable.TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_REMOTE_ACTION;
            m_titleDetails.ShowFadingNotification();
        }

        // Reload details page
        PerformDetailsLoad(true);
    }

    protected void m_btBack_OnClick(object sender, EventArgs e)
    {
        // A recorded referring page state is the preferred target. Without one, the current URL
        // stripped of action and id leads back to the journal overview.
        var referingPageState = PageState.GetReferringPageState();
        if (referingPageState != null)
        {
            UrlManager.Redirect(referingPageState.GotoPageURL);
        }

        UrlManager.Redirect(WebIOHelper.GetInstance().RemoveRequestParamsFromActualUrl(new RequestParam.ReqParams[]{ RequestParam.ReqParams.action, RequestParam.ReqParams.id }));
    }


    /// <summary>
    /// perform page load for journal details
    /// </summary>
    /// <param name="bReload">true: the page will be loaded differently because of search</param>
    private void PerformDetailsLoad(bool bReload)
    {
        multiView.ActiveViewIndex = (int)VIEWINDEX.DETAILS;
        try
        {

            // For a missing job an error is saved in session before redirecting to Referrer.
            // Page_Init shows that message when Referrer points back to this page.
            if (!ActionDataManager.CheckJobHistoryExists(CurrentID))
            {
                SaveMessageInSession(Resources.StringTable.ERROR_REMOTEJOB_NOT_FOUND, PageHeaderInfoType.Error);
                UrlManager.Redirect(Referrer, false);
                return;
            }

            // The details view offers only Previous and Next, replacing any buttons set earlier in
            // the request.
            SetActionBar(new List<ActionBarButtons>() { ActionBarButtons.Previous, ActionBarButtons.Next }, true);
            m_mmTableDetails.Rows.Clear();

            this.m_mmTableDetails.CssClass = CSS_CLASS_TABLE_SECONDARY_EDIT_DYN;
            m_mmTableDetails.DescriptionHeader.IsActive = false;
            m_mmTableDetails.DescriptionHeader.Title = Resources.StringTable.TABLE_TITLE_REMOTE_ACTION_HISTORY_DETAILS;
            m_mmTableDetails.TableControlsToAppend = MMTable.TableControls.NoControls;

            if (!bReload)
            {
                EnsureMMTableDesign(mmTableJournal, true);
            }

            AddDetailsTableHeader();            
            // The header row is added first. AddDetailsTableContent adds nothing when the entry or
            // its action history is null, so only the header shows.
            RemoteJobsHistory entry = ActionDataManager.GetJobHistory(CurrentID);
            AddDetailsTableContent(entry);

            SetSiteHeader(phPageHeader, Resources.UserMessages.HEADER_TEXT_REMOTE_JOBS_DETAILS, PageHeaderInfoType.Info);
        }
        catch (WebUIException wexc)
        {
            // As in PerformJournalLoad, errors remove the details table and appear in the header
            // instead of ending the request.
            viewDetails.Controls.Remove(m_mmTableDetails);
            SetSiteHeader(phPageHeader, wexc.Message, PageHeaderInfoType.Error);
            Logger.LogErrorFormat("{0} | Exception: {1}", wexc.Message, Logger.FormatExceptionLogString(wexc.InnerException));
        }
        catch (Exception exc)
        {
            WebUIException wexc;
            if (exc is WebUIException)
            {
                wexc = (WebUIException)exc;
            }
            else if (exc is DbException)
            {
                wexc = new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exc);
            }
            else
            {
                wexc = new WebUIException(WebUIException.MMErrors.NoSpecific, exc);
            }

            viewDetails.Controls.Remove(m_mmTableDetails);     

            SetSiteHeader(phPageHeader, wexc.Message, PageHeaderInfoType.Error);
            Logger.LogErrorFormat("{0} | Exception: {1}", wexc.Message, Logger.FormatExceptionLogString(wexc.InnerException));
        }
    }

    /// <summary>
    /// creates the details' table header
    /// </summary>
    private void AddDetailsTableHeader()
    {

        int nTemp = 0;
        TableRow row = new TableRow();
        row.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

        // Label for property
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = Resources.StringTable.LABEL_PROPERTY;
        row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.Width, "200px");
        // Label for value
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = Resources.StringTable.LABEL_VALUE;

        m_mmTableDetails.AddRow(row, true);
    }

    private void AddDetailsTableRow(string strProperty, string strValue)
    {
        AddDetailsTableRow(strProperty, strValue, false);
    }

    private void AddDetailsTableRow(string strProperty, string strValue, bool bBold)
    {
        // A null or empty value skips the whole row, so properties without a value are simply left
        // out of the details table.
        if (string.IsNullOrEmpty(strValue))
        {
            return;
        }

        
        int nTemp = 0;
        string NBSP = "{0}";

        TableRow row = new TableRow();
        // Properties
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = String.Format(NBSP, strProperty);
        if (bBold)
        {
            row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.FontWeight, "bold");
        }
        // Value
        row.Cells.Add(new TableCell()); nTemp = row.Cells.Count - 1;
        row.Cells[nTemp].Text = HTMLManager.AddLineBreaks(strValue);
        if (bBold)
        {
            row.Cells[nTemp].Style.Add(HtmlTextWriterStyle.FontWeight, "bold");
        }


        m_mmTableDetails.AddRow(row, true, true);

    }

    /// <summary>
    /// creates the overview table's content
    /// </summary>
    private void AddDetailsTableContent(RemoteJobsHistory jobHistory)
    {
        if (jobHistory == null || jobHistory.RemoteActionsHistory == null)
        {
            return;
        }

        // Rows follow a fixed order: name and status, times, executor, command and arguments,
        // parameters, options and type, description, definition data, and finally the job ID.
        RemoteActionsHistory actionHistory = jobHistory.RemoteActionsHistory;

        // Fill up HistoryDetailsList
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_NAME, actionHistory.Name);
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_STATUS, RemoteJobStatusToString((RemoteJobStatus)jobHistory.Status), true);
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_STATUS_DESCRIPTION, jobHistory.StatusDescription, true);
        // ResultCode is always turned into text, so this row is never skipped.
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_RESULT_CODE, jobHistory.ResultCode.ToString());
        // The time rows depend on state. Ready shows the creation time and Running the start time.
        // Every other status shows both the start time and the last timestamp.
        if (jobHistory.JobStatus == RemoteJobStatus.Ready)
        {
            AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_CREATED, DateTimeManager.GetDateTimeDisplayString(jobHistory.CreationTime));
        }
        else if (jobHistory.JobStatus == RemoteJobStatus.Running)
        {
            AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_STARTED, DateTimeManager.GetDateTimeDisplayString(jobHistory.StartTime));
        }
        else
        {
            AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_STARTED, DateTimeManager.GetDateTimeDisplayString(jobHistory.StartTime));
            AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_EXECUTED, DateTimeManager.GetDateTimeDisplayString(jobHistory.LastTimestamp));
        }

        string profileName = jobHistory.ProfileName;
        string fullName = string.Empty;
        // An empty profile name means the system ran the job. Otherwise the full name is looked up
        // and cut to MAX_NAME_LENGTH (28) characters, keeping the user name when no full name is
        // found.
        if (string.IsNullOrEmpty(profileName))
        {
            profileName = Resources.StringTable.REMOTE_JOB_EXECUTED_BY_SYSTEM;
        }
        else if (!String.IsNullOrEmpty((fullName = ProfileDataManager.GetProfileFullnameByUsername(profileName))))
        {
            profileName = StringFormatter.ToMaxLengthStringCutRear(fullName, MAX_NAME_LENGTH);
        }

        // A null JobOptions becomes 0, which has no flags set, so the suffix is added only when
        // the stored options carry CreatedFromCloudTeam.
        if (((RemoteJobOptions)jobHistory.JobOptions.GetValueOrDefault()).HasFlag(RemoteJobOptions.CreatedFromCloudTeam))
        {
            profileName += " (" + Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_JALROLIO + ")";
        }

        // The label follows the same status split as the time rows: created by, started by, or
        // executed by.
        if (jobHistory.JobStatus == RemoteJobStatus.Ready)
        {
            AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_CREATED_BY, profileName);
        }
        else if (jobHistory.JobStatus == RemoteJobStatus.Running)
        {
            AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_STARTED_BY, profileName);
        }
        else
        {
            AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_EXECUTED_BY, profileName);
        }

        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_COMMAND, actionHistory.Command);
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_ARGUMENTS, actionHistory.Arguments);

        // Each stored parameter gets its own row, labelled "DisplayName (Name)", or just Name when
        // there is no display name. Empty values are skipped like any other row.
        foreach (RemoteJobsHistoryParameter param in jobHistory.RemoteJobsHistoryParameters)
        {
            string name = !string.IsNullOrEmpty(param.DisplayName) ? string.Format("{0} ({1})", param.DisplayName, param.Name) : param.Name;
            AddDetailsTableRow(name, param.Value);
        }

        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_OPTIONS, actionHistory.Options.ToString());
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_TYPE, RemoteActionTypeToString((RemoteActionTypes)actionHistory.Type));

        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_DESCRIPTION, actionHistory.Description);

        // The action definition's creator is looked up and truncated like the executor, but
        // without a system fallback, so an empty creator name leaves the row out.
        profileName = actionHistory.CreatedByProfName;
        fullName = string.Empty;
        if (!String.IsNullOrEmpty((fullName = ProfileDataManager.GetProfileFullnameByUsername(profileName))))
        {
            profileName = StringFormatter.ToMaxLengthStringCutRear(fullName, MAX_NAME_LENGTH);
        }

        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_ACTION_CREATED_BY, profileName);
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_DEFINITION, actionHistory.DefinitionName);
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_DEFINITION_DESCRIPTION, actionHistory.DefinitionDescription);
        // A null ModuleService gives a null ID and so no row.
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_MODULE_SERVICE, actionHistory.ModuleService?.ServiceID);
        AddDetailsTableRow(Resources.StringTable.REMOTE_JOB_PROPERTY_ID, jobHistory.ID.ToString());
    }

    protected void OnSearchClicked(object sender, WebSearchPanel.SearchEventArgs e)
    {
        // The trimmed text is stored before the reload, which trims the panel text and saves it
        // again.
        SearchText = webSearchPanel.SearchPanel.SearchText.Trim();
        PerformJournalLoad(true);
    }

    protected void OnFilterSearchClicked(object sender, EventArgs e)
    {
        PerformJournalLoad(true);
    }

    protected void OnFilterClearClicked(object sender, EventArgs e)
    {
        PerformJournalLoad(true);
    }

    protected List<ActionBarButtons> CurrentButtons { get; set; }

    /// <summary>
    /// Called by ASP.NET with the argument of a client postback. Strings that don't parse into
    /// ActionBarButtons are ignored, and Refresh currently leads to an empty handler.
    /// </summary>
    public void RaisePostBackEvent(string strButtonId)
    {
        ActionBarButtons buttonId;
        if (EnumTryParse<ActionBarButtons>(strButtonId, out buttonId))
        {
            switch (buttonId)
            {
                case ActionBarButtons.Refresh:
                    OnRefreshClicked();
                    break;

                case ActionBarButtons.Next:
                    DetailsNextButtonClick();
                    break;

                case ActionBarButtons.Previous:
                    DetailsPreviousButtonClick();
                    break;
            }
        }
    }

    private void SetActionBar(ActionBarButtons button, bool bExclusive)
    {
        SetActionBar(new List<ActionBarButtons>() { button }, bExclusive);
    }

    /// <summary>
    /// Without bHideOtherButtons the buttons are appended to the current list, and duplicates are
    /// kept.
    /// </summary>
    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        // CurrentButtons is a plain property, so the list lives only for the current request and
        // each load builds it afresh.
        if (CurrentButtons == null)
        {
            CurrentButtons = new List<ActionBarButtons>();
        }

        if (bHideOtherButtons)
        {
            CurrentButtons.Clear();
        }

        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        string initFunctionCall = ";initActionBar();";
        Page.ClientScript.RegisterStartupScript(GetType(), "initActionBar", initFunctionCall, true);
    }

    /// <summary>
    /// Updates the page specific ActionButtonBar JavaScript object to the actual one
    /// </summary>
    private void UpdateActionBar()
    {
        string buttons = string.Empty;
        if (CurrentButtons != null)
        {
            // Example: Previous and Next produce ;updateActionBar(['Previous', 'Next']);, and no
            // buttons produce ;updateActionBar([]);.
            buttons = string.Join(", ", CurrentButtons.Select((s) => { return string.Format("'{0}'", s.ToString()); }).ToArray());
        }

        string updateFunctionCall = string.Format(";updateActionBar([{0}]);", buttons);
        // RegisterStartupScript keeps only the first script per type and key, so only the first
        // call in a request takes effect.
        Page.ClientScript.RegisterStartupScript(GetType(), "updateActionBar", updateFunctionCall, true);
    }

    private static string RoleToImageUrl(int? nRoleId)
    {
        // Maps a system role ID to its user image name. Null and unrecognised IDs both give
        // UserUnknown.
        if (nRoleId != null)
        {
            switch (nRoleId)
            {
                case (int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.Administrator:
                    return string.Format(IMAGE_URL_ROLE_FORMAT_STRING, "AdminOnline");
                case (int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.PowerUser:
                    return string.Format(IMAGE_URL_ROLE_FORMAT_STRING, "PowerUserOnline");
                case (int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.AlertUser:
                    return string.Format(IMAGE_URL_ROLE_FORMAT_STRING, "AlertUserOnline");
                case (int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.User:
                    return string.Format(IMAGE_URL_ROLE_FORMAT_STRING, "UserOnline");
                default:
                    return string.Format(IMAGE_URL_ROLE_FORMAT_STRING, "UserUnknown");
            }
        }
        else
        {
            return string.Format(IMAGE_URL_ROLE_FORMAT_STRING, "UserUnknown");
        }
    }

    private static string RemoteJobStatusToString(RemoteJobStatus status)
    {
        // Statuses outside the five known values map to the unknown status text.
        switch (status)
        {
            case RemoteJobStatus.Inactive: return Resources.StringTable.REMOTE_JOB_STATUS_INACTIVE;
            case RemoteJobStatus.Ready: return Resources.StringTable.REMOTE_JOB_STATUS_READY;
            case RemoteJobStatus.Running: return Resources.StringTable.REMOTE_JOB_STATUS_RUNNING;
            case RemoteJobStatus.Executed: return Resources.StringTable.REMOTE_JOB_STATUS_EXECUTED;
            case RemoteJobStatus.Error: return Resources.StringTable.REMOTE_JOB_STATUS_ERROR;
            default: return Resources.StringTable.REMOTE_JOB_STATUS_UNKNOWN;
        }
    }

    private static string RemoteJobStatusToImageUrl(RemoteJobStatus status)
    {
        switch (status)
        {
            case RemoteJobStatus.Inactive: return IMAGE_URL_STATUS_INACTIVE;
            case RemoteJobStatus.Ready: return IMAGE_URL_STATUS_READY;
            case RemoteJobStatus.Running: return IMAGE_URL_STATUS_RUNNING;
            case RemoteJobStatus.Executed: return IMAGE_URL_STATUS_EXECUTED;
            case RemoteJobStatus.Error: return IMAGE_URL_STATUS_ERROR;
            default: return IMAGE_URL_STATUS_INACTIVE;
        }
    }

    private static string ProfileActionTypeToString(ProfileActionTypes type)
    {
        // Only Created and Executed have their own text; every other value maps to the unknown
        // text.
        switch (type)
        {
            case ProfileActionTypes.Created: return Resources.StringTable.REMOTE_ACTIONS_PROFILE_ACTION_CREATED;
            case ProfileActionTypes.Executed: return Resources.StringTable.REMOTE_ACTIONS_PROFILE_ACTION_EXECUTED;
            default: return Resources.StringTable.REMOTE_ACTIONS_PROFILE_ACTION_UNKNOWN;
        }
    }

    private static string RemoteActionTypeToString(RemoteActionTypes type)
    {
        return RemoteActionResourceManager.GetActionTypeText(type);
    }

    private static string RemoteActionTypeToImageUrl(RemoteActionTypes type)
    {
        // Falls back to the gear image when there is no image object or its URL is empty.
        var img = RemoteActionResourceManager.GetActionTypeImage(type);
        if (img != null && !string.IsNullOrEmpty(img.ImageUrl))
        {
            return img.ImageUrl;
        }
        return IMAGE_URL_TYPE_UNKNOWN;
    }

    protected void m_titleOverview_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        // The title control applies the new page size to the table first, and the reload then
        // pages with that size.
        m_titleOverview.OnChangeNumberOfRecords(mmTableJournal);
        PerformJournalLoad(true);
    }
}
