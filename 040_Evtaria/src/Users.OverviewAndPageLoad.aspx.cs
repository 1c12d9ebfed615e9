/*
 * Builds the paged user overview grid and runs the init and load steps for the add and edit views
 * of the Users page. DisplayUsersOverview settles the search text, counts and fetches one page of
 * users within the caller's EditUser scope, and checks that count against the licensed CALs. It
 * then fills the grid through AddOverviewTableHeader and AddOverviewTableRow and sets the action
 * bar; the search panel handlers clear the rows and call it again. Page_Init registers scripts,
 * captures page states and calls OnPageInit, which picks the view, builds the tabs, loads the
 * profile and works out the referrer. Page_Load then toggles validators and loads the user data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common;
using Evtaria.Models.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Mobile;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Net.Jalrolio;
using Evtaria.Web.UI.License;
using Evtaria.Common.Definitions;
using Evtaria.Web.UI.Controls.SearchPanel;
using Evtaria.Common.Helper;
using Evtaria.Models;
using Evtaria.Web.Security;
using Evtaria.Web.Security.EnterpriseAlert;
using System.Threading;
using Evtaria.Web.Services;
using DataProfiles = Evtaria.DataAccess.EA.Profiles;
using System.Net.Http;
using Resources;

public partial class Users : UsersPage
{
    #region Methods
    #region Display
    /// <summary>
    /// Shows the overview view and fills the user grid. Any failure ends as a WebUIException that
    /// is caught at the bottom: the table is removed and the message is shown in the header instead
    /// of being rethrown.
    /// </summary>
    private void DisplayUsersOverview(bool bReload)
    {
        // Index 0 is the overview view. OnPageInit switches to index 1 for add and edit.
        m_multiViewOverviewOrModify.ActiveViewIndex = 0;

        try
        {
            // The inner catches turn every failure into a WebUIException so the single outer catch
            // can handle it. ODBC errors become DatabaseGeneric and anything else becomes
            // InternalError.
            try
            {
                // When the anchorPageIndex request parameter yields a negative value, the
                // remembered OverviewPageIndex is pushed into the pager. Otherwise the pager's own
                // index is stored back, so later visits can restore it. OnPageInit puts
                // anchorPageIndex into the referrer URL.
                if (WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.anchorPageIndex) < 0)
                {
                    m_mmTableUsers.Paging.PageIndex = OverviewPageIndex;
                }
                else
                {
                    OverviewPageIndex = Convert.ToInt32(m_mmTableUsers.Paging.PageIndex);
                }

                m_trSearch.Visible = true;
                m_trSearchPadder.Visible = true;

                // support of sticky search settings
                if (!IsPostBack && 
                    Request.QueryString["reset"] == "1" &&
                    Request.QueryString[SEARCH_PARAM] != "1")
                {
                    // The sticky search is dropped only on a first GET with reset=1 where the
                    // SEARCH_PARAM query value is not "1". This lets a reset link clear an old
                    // search without breaking a navigation that is still inside a search.
                    SearchText = string.Empty;
                }

                string searchText = string.Empty;
                // Panel text wins and is trimmed and saved into SearchText so it persists. For
                // example, " bob " gives "bob" for both. If the panel is empty but SearchText is
                // "ann", "ann" is written back into the panel, so the sticky search reappears on
                // screen.
                if (string.IsNullOrEmpty(m_webSearchPanelUsers.SearchPanel.SearchText) == false)
                {
                    searchText = SearchText = m_webSearchPanelUsers.SearchPanel.SearchText.Trim();
                }
                else if (string.IsNullOrEmpty(SearchText) == false)
                {
                    searchText = m_webSearchPanelUsers.SearchPanel.SearchText = SearchText;
                }

                // True when either text or a panel filter narrowed the result. It is used later so
                // that an empty result caused by a search is not treated as an error.
                bool bFilterSearched = string.IsNullOrEmpty(searchText) == false || m_webSearchPanelUsers.FilterSearched;

                // add a hidden indicator for post backs that the webSearchPanel search is still active
                string paramsOnSearch = "searchText=1";
                // The same marker goes onto the navigate, refresh and add URLs, so a search stays
                // active across those round trips.
                m_mmTableUsers.ParamsOnNavigate = paramsOnSearch;
                m_mmTableUsers.ParamsOnRefresh = paramsOnSearch;
                m_mmTableUsers.ParamsOnAddAdditional = paramsOnSearch;

                //---Set Up MM-Table
                m_mmTableUsers.CssClass = CSS_CLASS_TABLE_OVERVIEW;

                m_mmTableUsers.DescriptionHeader.IsActive = false;
                m_mmTableUsers.DescriptionHeader.PagingVisible = false;
                m_mmTableUsers.DescriptionHeader.Title = Resources.StringTable.TABLE_TITLE_USER_OVERVIEW;
                m_mmTableUsers.MessageOnEmptyTable = Resources.StringTable.PAGE_HEADER_NO_USERS_FOUND;
                // The pager and select-all checkbox are always appended. The delete button is
                // OR-ed in further down, and only for users with the EditUser permission.
                m_mmTableUsers.TableControlsToAppend =
                    MMTable.TableControls.Pager
                    | MMTable.TableControls.CheckboxSelectAll;
                m_mmTableUsers.Style.Add("table-layout", "fixed");

                // Callers without EditUser in any positive scope cannot delete everything at once.
                if (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditUser, RoleManager.ANY_POSITIVE_SCOPE) == false)
                {
                    m_mmTableUsers.EnableDeleteAll = false;
                }

                EnsureMMTableDesign(m_mmTableUsers, true);
                // The page size is applied from the title control before the count and page bounds
                // are computed below.
                m_titleUsersOverview.SetPageSize(m_mmTableUsers);

                m_mmTableUsers.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
                m_mmTableUsers.ImageUrlAdd = "../images/user_new.png";
                m_mmTableUsers.ImageUrlDelete = "../images/user_delete.png";
                m_mmTableUsers.MenuItemDelete.ConfirmationString = Resources.StringTable.CONFIRM_DELETE_USER;
                // The add menu item appears only for callers allowed to create users.
                if (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.CreateUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    m_mmTableUsers.AddAdditionalMenuItem(m_mmTableUsers.MenuItemAdd);
                    m_mmTableUsers.MenuItemAdd.Name = Resources.StringTable.PAGE_TABLECONTROLS_BTN_ADD;
                    m_mmTableUsers.ImageUrlAdd = "../images/user_new.png";
                }

                if (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    m_mmTableUsers.TableControlsToAppend = m_mmTableUsers.TableControlsToAppend | MMTable.TableControls.DeleteButton;
                }

                //--OPTION 1 enhanced search
                ScopeTypes? myScope = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.EditUser);
                // The scope comes from the caller's EditUser permission. With no scope at all, the
                // count is 0 and the list further down is empty, so the table shows its
                // empty-table message. The count is filtered by searchText, so it is the number of
                // matches, not of all users.
                m_mmTableUsers.Paging.TotalRecordCount =
                    myScope.HasValue
                        ? DataProfiles.UserDataManager.GetUserCount(MMIdentity.ID, myScope.Value, searchText)
                        : 0;
                //set the last used page size and index - after validation
                m_titleUsersOverview.UpdatePagingInformation(
                    m_mmTableUsers.Paging.TotalRecordCount,
                    Convert.ToInt32(m_mmTableUsers.Paging.PageIndex));

                //--Special case for zero search results
                if (m_mmTableUsers.Paging.TotalRecordCount == 0 && string.IsNullOrEmpty(searchText))
                {
                    // With no users and no search there is nothing to search, so the search rows
                    // are hidden. When a search returns nothing, they stay visible so the search
                    // can be changed.
                    m_trSearch.Visible = false;
                    m_trSearchPadder.Visible = false;
                }

                //---Check number of users vs. licensed CALs (OnPageLoad as not for TabControl to avoid loading lazy evaluated lists)
                long lLicensedCALs = ComponentManagerProxy.Instance.GetLicensedCALs();
                // A licensed count of -1 skips the CAL check entirely.
                bool isCalLimitReached = false;
                if (lLicensedCALs != -1)
                {
                    // More users than CALs orders a new CAL check and aborts with an error, which
                    // the outer catch shows in the header. For example, 10 CALs with 11 users
                    // gives the error, while exactly 10 users sets isCalLimitReached, and the Add
                    // button is then swapped for AddLimit.
                    if (m_mmTableUsers.Paging.TotalRecordCount > lLicensedCALs)
                    {
                        //--Order new check of CALs
                        SendCALCheckCommandToKernel();
                        throw new WebUIException(UserMessages.ERROR_MORE_USERS_THAN_CAL);
                    }
                    if (lLicensedCALs == m_mmTableUsers.Paging.TotalRecordCount)
                    {
                        isCalLimitReached = true;
                    }
                }

                // iStart is the first record of the page and iEnd holds the page size itself, not
                // start plus size. For example, page index 2 with 25 per page gives iStart 50 and
                // iEnd 25.
                int iStart = Convert.ToInt32(m_mmTableUsers.Paging.PageIndex * m_mmTableUsers.Paging.MaxRecordsPerPage);
                int iEnd = Convert.ToInt32(m_mmTableUsers.Paging.MaxRecordsPerPage);
                var userInfoList = myScope.HasValue
                    ? DataProfiles.UserDataManager.GetUserInfos(
                        MMIdentity.ID,
                        myScope.Value,
                        searchText,
                        iStart,
                        iEnd)
                    : new List<UserInfo>();

                // RecordCount is the number of rows on this page, as opposed to TotalRecordCount
                // for all matches.
                m_mmTableUsers.Paging.RecordCount = userInfoList.Count;

                //---Add the header row
                if (!bFilterSearched && myScope.HasValue && m_mmTableUsers.Paging.RecordCount == 0)
                {
                    // With a scope and no search or filter, an empty page counts as an error. The
                    // general catch wraps it as InternalError and the header shows it.
                    throw new Exception("Error: There should always be at least one user in the database of Enterprise Alert.");
                }
                // The header row is added before the data rows.
                AddOverviewTableHeader();

                //---Write the rows
                foreach (var userInfo in userInfoList)
                {
                    AddOverviewTableRow(userInfo);
                }

                // Refresh is always shown. Add or AddLimit needs CreateUser, and Delete needs
                // EditUser plus at least one matching user.
                List<ActionBarButtons> buttons = new List<ActionBarButtons>() { ActionBarButtons.Refresh };
                if (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.CreateUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    if (isCalLimitReached)
                    {
                        buttons.Add(ActionBarButtons.AddLimit);
                    }
                    else
                    {
                        buttons.Add(ActionBarButtons.Add);

                    }
                }
                if (m_mmTableUsers.Paging.TotalRecordCount > 0 &&
                    ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    buttons.Add(ActionBarButtons.Delete);
                }
                SetActionBar(buttons, true);
                
                // The table's own menu items are hidden via the "Hidden" CSS class, so only the
                // action bar buttons set above are visible.
                m_mmTableUsers.MenuItemRefresh.CssClass = "Hidden";
                m_mmTableUsers.MenuItemAdd.CssClass = "Hidden";
                m_mmTableUsers.MenuItemDelete.CssClass = "Hidden";
            }
            catch (WebUIException exc)
            {
                // A WebUIException passes through unchanged, so the general catch below cannot
                // rewrap it as InternalError.
                throw exc;
            }
            catch (System.Data.Odbc.OdbcException exc)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exc);
            }
            catch (Exception exc)
            {
                throw new WebUIException(WebUIException.MMErrors.InternalError, exc);
            }
        }
        catch (WebUIException exc)
        {
            // Nothing is rethrown here, so the page still renders, just without the grid.
            m_viewOverview.Controls.Remove(m_mmTableUsers);
            m_header.SetHeader(exc.Message, HeaderTypes.Error);
        }
    }

    /// <summary>
    /// Builds one grid row with four cells: a selection checkbox, a status icon with the name, the
    /// roles and the description. The column order must match AddOverviewTableHeader. The edit URL
    /// carries action=edit, the user id and createTabRequests=1.
    /// </summary>
    private void AddOverviewTableRow(UserInfo userInfo)
    {
        List<RequestParam> RequestParams = new List<RequestParam>();

        RequestParams.Add(new RequestParam(RequestParam.ReqParams.action, BasePage.StandardPageActions.edit.ToString()));
        RequestParams.Add(new RequestParam(RequestParam.ReqParams.id, userInfo.Id.ToString()));
        RequestParams.Add(new RequestParam(RequestParam.ReqParams.createTabRequests, "1"));

        string ModifyUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl(RequestParams);

        TableRow myRow = new TableRow();
        BaseConverter myBaseConverter = new BaseConverter();
        int iCell = 0;

        //cell selection
        myRow.Cells.Add(new TableCell()); iCell = myRow.Cells.Count - 1;

        // The checkbox ID embeds the user id so each row's box is distinct.
        CheckBox chk = new CheckBox();
        chk.ID = "chk_TableItem " + userInfo.Id;
        chk.Enabled = false;
        // Computed once and reused for both the checkbox and the name link.
        var hasEditPermission = HasEditPermission(userInfo.Id);
        // Only unsynchronized users the caller may edit can be selected; a synchronized user or a
        // missing edit permission leaves the box disabled.
        if (!userInfo.IsSynchronized & hasEditPermission)
        {
            chk.Enabled = true;
        }
        myRow.Cells[iCell].Controls.Add(chk);

        TableCell cell = new TableCell();
        myRow.Cells.Add(cell); iCell = myRow.Cells.Count - 1;

        Panel panel = new Panel();
        // Active users get the "active" icon, or "orangeCross" when their status is
        // AlertingUnavailable. Inactive users get "inactive". The tooltip follows the same choice.
        panel.CssClass = "gridActivityIndicator icon8";
        if (userInfo.IsActive)
        {
            bool isOffDutyNoAlerts = userInfo.Status == UserStatus.AlertingUnavailable;
            panel.CssClass += isOffDutyNoAlerts ? " orangeCross" : " active";
            panel.ToolTip = isOffDutyNoAlerts
                ? Resources.StringTable.ALERTS_OFF_TOOLTIP
                : Resources.StringTable.OBJECT_ACTIVE;
        }
        else
        {
            panel.CssClass += " inactive";
            panel.ToolTip = Resources.StringTable.OBJECT_NOT_ACTIVE;
        }
        cell.Controls.Add(panel);

        // name
        string name = string.IsNullOrEmpty(userInfo.FullName)
            ? userInfo.Name
            : userInfo.FullName;
        
        // The name falls back to the login Name when FullName is empty. The panel variable is
        // reused for this second container inside the same cell.
        panel = new Panel();  // container
        panel.CssClass = "DefaultTextOverflow DivGridContentsEntity";
        panel.ToolTip = name;

        // Editors get a link to the edit URL, others a plain label. Both highlight the current
        // panel search text through GetEncodedSearchText.
        if (hasEditPermission)
        {
            HyperLink link = new HyperLink();
            link.CssClass = "DefaultLink bold";
            link.Text = StringFormatter.GetEncodedSearchText(name, m_webSearchPanelUsers.SearchPanel.SearchText);
            link.NavigateUrl = ModifyUrl;
            panel.Controls.Add(link);
        }
        else
        {
            Label label = new Label();
            label.Text = StringFormatter.GetEncodedSearchText(name, m_webSearchPanelUsers.SearchPanel.SearchText);
            panel.Controls.Add(label);
        }
        cell.Controls.Add(panel);

        // roles
        myRow.Cells.Add(new TableCell()); iCell = myRow.Cells.Count - 1;
        // Role names are joined by commas with no space, for example "Admin,Operator".
        myRow.Cells[iCell].Text =
            StringFormatter.GetDisplayText(string.Join(",", userInfo.Roles.Select(r => r.Name).ToArray()));

        // description
        myRow.Cells.Add(new TableCell()); iCell = myRow.Cells.Count - 1;
        myRow.Cells[iCell].Text = StringFormatter.GetDisplayText(userInfo.Description);

        m_mmTableUsers.AddRow(myRow, true, true);
    }

    /// <summary>
    /// Builds the header with the same four columns as each data row: a 14px checkbox column, a
    /// 160px name column, a 220px role column, and a description column that takes the remaining
    /// width of the fixed-layout table.
    /// </summary>
    private void AddOverviewTableHeader()
    {
        int iCell;
        TableRow myRow = null;

        //---Table - Row
        myRow = new TableRow();
        myRow.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

        myRow.Cells.Add(new TableCell()); iCell = myRow.Cells.Count - 1;
        myRow.Cells[iCell].Style.Add(HtmlTextWriterStyle.Width, "14px");

        myRow.Cells.Add(new TableCell()); iCell = myRow.Cells.Count - 1;
        myRow.Cells[iCell].Text = Resources.StringTable.PAGE_TABLEHEADERS_NAME;
        myRow.Cells[iCell].Style.Add(HtmlTextWriterStyle.Width, "160px");

        myRow.Cells.Add(new TableCell()); iCell = myRow.Cells.Count - 1;
        myRow.Cells[iCell].Text = Resources.StringTable.PAGE_TABLEHEADERS_ROLE;
        myRow.Cells[iCell].Style.Add(HtmlTextWriterStyle.Width, "220px");

        myRow.Cells.Add(new TableCell()); iCell = myRow.Cells.Count - 1;
        myRow.Cells[iCell].Text = Resources.StringTable.PAGE_TABLEHEADERS_DESCRIPTION;

        m_mmTableUsers.AddRow(myRow, true);
    }

    #endregion

    #region Event Handling

    protected new void m_webSearchPanel_AlphabeticalListClick(object sender, WebSearchPanel.AlphabeticalListClickEventArgs eventArgs)
    {
        // Coding to support the search panel
    }

    protected void m_webSearchPanel_SearchClick(Object sender, WebSearchPanel.SearchEventArgs e)
    {
        // Rows are cleared first because DisplayUsersOverview only adds rows. The panel text is
        // copied into SearchText so the new search persists.
        m_mmTableUsers.Rows.Clear();
        this.SearchText = m_webSearchPanelUsers.SearchPanel.SearchText;
        this.DisplayUsersOverview(true);
    }

    protected void m_webSearchPanel_ChildControlsCreatedEvent(Object sender, EventArgs e)
    {
        // Coding to support the search panel
    }

    protected void m_webSearchPanel_FilterSearchClick(Object sender, EventArgs e)
    {
        // The filter search reruns the overview with the current panel state, without touching
        // SearchText directly.
        m_mmTableUsers.Rows.Clear();
        this.DisplayUsersOverview(true);
    }

    protected void m_webSearchPanel_FilterClearClick(Object sender, EventArgs e)
    {
        // Clearing the filter rebuilds the grid the same way as a filter search.
        m_mmTableUsers.Rows.Clear();
        this.DisplayUsersOverview(true);
    }

    protected override void Page_Init(object sender, EventArgs e)
    {
        // The scripts are registered before the try block, so they are added even when
        // initialization fails.
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/watermarkExtender" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/popupControl" + JS));

        try
        {
            Logger.LogDebug("ON INIT - START");
            // The feed and callout grids get their page sizes before the base init runs.
            TitleFeedsView.SetPageSize(GridFeeds);
            TitleCalloutsView.SetPageSize(GridCallouts);
            try
            {
                base.Page_Init(sender, e);
                // The preset and referring states are captured only on the first GET, while the
                // current state is read on every request.
                if (!IsPostBack)
                {
                    PresetPageState = PageState.GetInitPageState();
                    ReferringPageState = PageState.GetReferringPageState();
                }
                CurrentPageState = PageState.GetCurrentPageState();
                // OnPageInit needs the page states captured above. The action bar is set up last.
                OnPageInit(e);
                InitActionBar();
            }
            // Is thrown by the server.transfer() functions
            catch (ThreadAbortException) { }
            catch (SecurityException exc)
            {
                // Security failures are logged. Active Directory users are only told about the
                // issue, while others are also signed out of forms authentication and removed from
                // the session. Both are redirected to the login page.
                Logger.LogErrorFormat(
                    "Security issue while loading page '{0}'. Exception: {1}",
                    Request.Url,
                    Logger.FormatExceptionLogString(exc));
                if (User.AuthType == MMPrincipal.AuthenticationType.ActiveDirectory)
                {
                    m_header.SetHeader(
                        UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_AD,
                        HeaderTypes.Error);
                }
                else
                {
                    FormsAuthentication.SignOut();
                    RemoveUserFromSession();
                    m_header.SetHeader(
                        UserMessages.HEADER_TEXT_LOGIN_ERROR_SECURITY_ISSUE_CUSTOM,
                        HeaderTypes.Error);
                }
                UrlManager.RedirectToLoginPage();
            }
            catch (WebUIException)
            {
                // A WebUIException goes unchanged to the outer catch, which shows an internal
                // error and redirects to the error page. The database and generic catches below
                // log first and then wrap, so they end the same way.
                throw;
            }
            catch (System.Data.Common.DbException exc)
            {
                Logger.LogErrorFormat(
                    "A database error occurred while initializing the page '{0}'. Exception: {1}",
                    Request.Url,
                    Logger.FormatExceptionLogString(exc));
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exc);
            }
            catch (DataException exc)
            {
                Logger.LogErrorFormat(
                    "A database error occurred while initializing the page '{0}'. Exception: {1}",
                    Request.Url,
                    Logger.FormatExceptionLogString(exc));
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, exc);
            }
            catch (Exception exc)
            {
                Logger.LogErrorFormat(
                    "An unexcepted error occurred while initializing the page '{0}'. Exception: {1}",
                    Request.Url,
                    Logger.FormatExceptionLogString(exc));
                throw new WebUIException(WebUIException.MMErrors.InternalError, exc);
            }
        }
        // Is thrown by the server.transfer() functions
        catch (ThreadAbortException)
        {
        }
        catch (WebUIException)
        {
            m_header.SetHeader(UserMessages.HEADER_TEXT_LOGIN_ERROR_INTERNAL_ERROR, HeaderTypes.Error);
            UrlManager.RedirectToErrorPage();
        }
        finally
        {
            // The end marker is logged on every path, including a swallowed ThreadAbortException.
            Logger.LogDebug("ON INIT - END");
        }
    }

    /// <summary>
    /// Prepares controls that must exist on every request: validators, time zones, the referrer,
    /// the tabs, the loaded profile and the notification profiles. Tab event handlers are
    /// reattached on every request.
    /// </summary>
    private void OnPageInit(EventArgs e)
    {
        //---Init page in add/edit case
        if (CurrentAction == BasePage.StandardPageActions.add)
        {
            // Passwords are required only when adding a user.
            m_requiredPassword.Visible = true;
            m_requiredPassword.ErrorMessage = String.Format(Resources.StringTable.ERROR_VALIDATION_FIELD, Resources.StringTable.PROFILE_PROPERTY_PASSWORD);

            m_requiredPasswordConfirm.Visible = true;
            m_requiredPasswordConfirm.ErrorMessage = String.Format(Resources.StringTable.ERROR_VALIDATION_FIELD, Resources.StringTable.PROFILE_PROPERTY_PASSWORD_CONFIRM);
        }

        InitTimezones();

        if (!IsPostBack)
        {
            // The referrer defaults to "Users.aspx". Otherwise it is the last path segment of the
            // referring URL, unless that is the login page. A pageIndex parameter is carried over
            // as anchorPageIndex. For example, coming from Users.aspx with pageIndex=3 gives
            // Users.aspx plus anchorPageIndex=3, which DisplayUsersOverview stores as the page
            // index.
            var referringUrl = "Users.aspx"; // take it as default
            if (Request.UrlReferrer != null &&
                Request.UrlReferrer.Segments != null &&
                Request.UrlReferrer.Segments.Length > 0)
            {
                string urlCandidate = Request.UrlReferrer.Segments[Request.UrlReferrer.Segments.Length - 1];
                if (urlCandidate.IndexOf("login.aspx", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    referringUrl = urlCandidate;
                    int pageIndex = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.pageIndex);
                    if (pageIndex >= 0)
                    {
                        referringUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(
                            RequestParam.ReqParams.anchorPageIndex,
                            pageIndex.ToString(),
                            referringUrl);
                    }
                }
            }
            this.Referrer = referringUrl;
            // Check for the data cache to be refreshed
            if (Request.QueryString["reset"] == "1")
            {
                // reset=1 returns to the first page and empties the panel text. The sticky
                // SearchText is cleared separately in DisplayUsersOverview.
                this.OverviewPageIndex = 0;
                if (m_webSearchPanelUsers != null && m_webSearchPanelUsers.SearchPanel != null)
                {
                    // reset search if requested by page parameters
                    m_webSearchPanelUsers.SearchPanel.SearchText = null;
                }
            }
        }
        
        //---Set validation message
        m_requiredPassword.ErrorMessage = String.Format(Resources.StringTable.ERROR_VALIDATION_FIELD, Resources.StringTable.PROFILE_PROPERTY_PASSWORD);
        // The validation messages are set on every request for both add and edit.
        m_requiredUsername.ErrorMessage = String.Format(Resources.StringTable.ERROR_VALIDATION_FIELD, Resources.StringTable.PROFILE_PROPERTY_NAME);
        m_requiredFullname.ErrorMessage = String.Format(Resources.StringTable.ERROR_VALIDATION_FIELD, Resources.StringTable.PROFILE_PROPERTY_FULLNAME);
        // Both password fields show the same complexity description.
        labelPassword.ToolTip = PasswordManager.GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionTooltipKey", "PWD_STRENGTH_TEXT_TOOLTIP");
        labelPasswordConfirm.ToolTip = PasswordManager.GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionTooltipKey", "PWD_STRENGTH_TEXT_TOOLTIP");

        //---Init table/tab controls
        if (CurrentAction == BasePage.StandardPageActions.edit
            || CurrentAction == BasePage.StandardPageActions.add)
        {
            // Index 1 is the add/edit view.
            m_multiViewOverviewOrModify.ActiveViewIndex = 1;

            MoveTabContentControls();

            //Events must be regen on each postback
            TabControl.TabUrlPostCompiled += new Evtaria.Web.UI.Controls.TabControl.TabControl.TabUrlPostCompiledHandler(TabControl_OnTabUrlPostCompiled);
            TabControl.SelectionChanged += new Evtaria.Web.UI.Controls.TabControl.TabControl.TabSelectionChangedHandler(TabControl_SelectionChanged);

            // The four base tabs are always added. Feeds and callouts are added only when
            // ticketing is enabled, so the tab count is 4 or 6, and index 4 exists only for feeds.
            TabControl.Tabs.Add(TabDetails);
            TabControl.Tabs.Add(TabContacts);
            TabControl.Tabs.Add(TabNotificationProfiles);
            TabControl.Tabs.Add(TabMemberships);

            // Only add tickets tab if license has tickets enabled.
            if (!LicenseRestrictions.GetLicenseRestrictions().IsTicketingDisabled)
            {
                TabControl.Tabs.Add(TabFeeds);
                TabControl.Tabs.Add(TabCallouts);
            }

            //---Correctly select the current tab
            if (!IsPostBack && ReferringPageState != null
                && ReferringPageState.TabIndex == 4)
            {
                // Returning from a page whose state recorded tab 4 reselects it. A selectedTab
                // query value overrides this only if it is from 0 to Tabs.Count - 1. For example,
                // selectedTab=5 with four tabs is ignored.
                TabControl.SelectedTabIndex = 4;
            }
            int? tabIndex;
            if ((tabIndex = UrlManager.GetQueryIntIfGET(RequestParam.ReqParams.selectedTab)) != null
                && tabIndex > -1 && tabIndex < TabControl.Tabs.Count)
            {
                TabControl.SelectedTabIndex = (int)tabIndex;
            }
            
            // The handlers fire after the final tab selection is known.
            TabControl.FireEventHandlers();

            if (CurrentAction == BasePage.StandardPageActions.edit)
            {
                //---Load data
                if (null == m_userProfile)
                {
                    // The profile is loaded only if not yet present. If it is still missing, an
                    // error header is set, the page redirects to the referrer or Users.aspx, and
                    // the rest of init is skipped.
                    m_userProfile = DataProfiles.ProfileDataManager.GetProfileById(CurrentID);
                }
                if (null == m_userProfile)
                {
                    m_header.SetHeader(Resources.StringTable.ERROR_USER_NOT_FOUND, HeaderTypes.Error);
                    // Redirect if the selected page is not accessible
                    if (string.IsNullOrEmpty(Referrer))
                    {
                        UrlManager.Redirect("Users.aspx", true);
                    }
                    else
                    {
                        UrlManager.Redirect(this.Referrer, true);
                    }
                    return;
                }

                UserInfo userInfo = GetUser();
                string name = string.IsNullOrEmpty(userInfo.FullName)
                    ? userInfo.Name
                    : userInfo.FullName;
                // The header title is the display name cut to 50 characters.
                HeaderTitle = StringFormatter.ToMaxLengthStringCutRear(name, 50, true);
                
                // need to call it before InitUserDetails, otherwise controls are not rendered in view state
                InitTabControl();
                InitUserDetails(userInfo);
                InitRoles(userInfo.Id);
                InitTenants(userInfo.Id);
            }
            else if (CurrentAction == BasePage.StandardPageActions.add)
            {

                // In add mode there is no user yet, so roles and tenants get a null id.
                InitTabControl();
                InitUserDetailsAdd();
                InitRoles(null);
                InitTenants(null);
            }
        }

        if (CurrentAction != BasePage.StandardPageActions.edit
            && CurrentAction != BasePage.StandardPageActions.add
            && !IsPostBack)
        {
            //---This is necessary, as after calling Tabcontrol.Controls.Add in RepositionLetterTab the selected tab 
            //---and the displayed tab do not fit anymore
            TabControl.ClearSelection();
        }

        //---Init notification profiles widget
        if (CurrentAction == BasePage.StandardPageActions.add
            || CurrentAction == BasePage.StandardPageActions.edit)
        {
            // Notification profiles load in both add and edit mode with the same arguments.
            if (CurrentAction == BasePage.StandardPageActions.edit)
            {
                LoadNotificationProfiles(GetUser(), false);
            }
            else if (CurrentAction == BasePage.StandardPageActions.add)
            {
                LoadNotificationProfiles(GetUser(), false);
            }
        }

        // The search rows are hidden here; DisplayUsersOverview turns them back on when the
        // overview is shown.
        m_trSearch.Visible = false;
        m_trSearchPadder.Visible = false;

        this.Page.ClientScript.RegisterClientScriptInclude("users", "../scripts/users" + JS);

        // The feeds and callouts are initialized on every request, in any mode.
        Feeds_Init();
        Callouts_Init();

        // Unsaved media chain infos survive postbacks and are cleared only on a first GET.
        if (!IsPostBack)
            MediaChainMediaInfosUnsaved.Clear();
    }

    /// <summary>
    /// Enables the required-password check only on the first tab while adding a user, loads the
    /// user data for add and edit, refreshes the tabs, and stores the current id in the session.
    /// </summary>
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        //---Handle tab validators
        m_requiredPassword.Enabled = false;
        if (CurrentAction == BasePage.StandardPageActions.add
            && TabControl.SelectedTabIndex == 0)
        {
            // Tab 0 is the details tab, the first one added in OnPageInit.
            m_requiredPassword.Enabled = true;
        }

        //---Load user only when a page is loaded. It is not reloaded after autoschedule save!
        if (CurrentAction == BasePage.StandardPageActions.add
            || CurrentAction == BasePage.StandardPageActions.edit)
        {
            if (CurrentAction == BasePage.StandardPageActions.edit)
            {
                // In edit mode, true is passed only on a first GET.
                LoadUser(!IsPostBack);
            }
            else if (CurrentAction == BasePage.StandardPageActions.add)
            {
                // After a successful add, the new user loads like an edited one. Until then the
                // empty add form is loaded.
                if (UserAdded == true)
                {
                    LoadUser(!IsPostBack);
                }
                else
                {
                    LoadUserAdd();
                }
            }

            // The contact and notification profile tabs are rebound on every add or edit request.
            BindContactAddressTabAndNotificationProfilesTab();
        }
        // The hidden postback flag is reset to "false" on every load.
        m_hiddenDoPostback.Value = "false";

        //Handle refresh active tab
        if (TabControl != null)
        {
            // The memberships tab footer is set up only while that tab is selected.
            if (TabControl.SelectedTab == TabMemberships)
            {
                InitFooter(UserMembershipGridView);
            }
        }

        // The current id is written to the session on every load, in every mode.
        Session.Add(SESSION_KEY_USER_ID, CurrentID.ToString());        
    }
    #endregion
    #endregion
}
