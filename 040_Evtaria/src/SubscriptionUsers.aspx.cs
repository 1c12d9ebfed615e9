/*
 * Serves the subscription-user page in two modes, chosen by the request action. The overview mode
 * shows a searchable, paged table of subscription users with bulk delete. The details mode is a
 * three-tab editor (general data, contact media chain, feed subscriptions) used to add or edit a
 * user, including self-registration when the query string carries register=1. Page_Init builds the
 * tabs, validators and scripts, and CustomPageInit loads the edited row into m_currentUser.
 * Page_Load fills the form and media chain, and PreRender restores passwords, stores feed grid
 * state and emits the action bar from CurrentButtons. Action-bar clicks return through
 * RaisePostBackEvent, and search text, overview page index and selected feed tag live in Session
 * so they survive moving between views.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Resources;
using Evtaria.Web;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration.Components;
using Evtaria.Common;
using Evtaria.Web.Helper;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.Security;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Web.Http;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Common.Helper;
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.SearchPanel;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.SubscriptionUsers;
using Evtaria.Web.UI.Tenants;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Feeds;
using Evtaria.Models.Profiles;
using Evtaria.DataAccess.EA.Media;
using SubscriptionOptions = Evtaria.Models.Feeds.SubscriptionOptions;

public partial class pages_SubscriptionUsers :
    SubscriptionUsersPage,
    IPostBackEventHandler
{
    /// <summary>
    /// Builds and reads the contact media chain rows shown in the contacts tab.
    /// LoadMediaChainDetails replaces this instance with a fresh one whose default media type
    /// depends on EmailRequired, so the e-mail default set in the constructor only lasts until that
    /// call.
    /// </summary>
    private MediaChainManager m_contactMediaManager = new MediaChainManager();
    /// <summary>
    /// Module addresses of the internal managers, gathered in the constructor; an entry is added
    /// only for a component whose license check succeeds, so the list can hold zero to three
    /// addresses.
    /// </summary>
    private List<string> listDefualtInterfaces = new List<string>();

    /// <summary>
    /// Characters rejected in user names by m_customValidateNameChars_ServerValidate;
    /// InvalidCharsToString builds the error text from the same array, so adding a character here
    /// changes both the check and the message.
    /// </summary>
    private char[] m_arrayInvalidProfnameChars = { ';' };

    /// <summary>
    /// Current page of feed rows filled by OnSelecting and reused by the page-size handler; it
    /// stays null until the feed data source has selected at least once in this request.
    /// </summary>
    private List<SubscriptionTag> m_listFeeds;
    /// <summary>
    /// Set by PerformActionPageLoad when search text or a filter is active and read in
    /// Page_PreRender, so the overview is built before PreRender decides whether to show the
    /// empty-state text instead of the table.
    /// </summary>
    private bool m_bSearching;

    /// <summary>
    /// Runs once per request before any control exists, so it only does license lookups through
    /// ComponentManagerProxy and does not touch controls.
    /// </summary>
    public pages_SubscriptionUsers()
    {
        this.m_contactMediaManager.DefaultMediaChainMediaType = Evtaria.Common.Definitions.MediaType.MediaTypes.Email;

        // m_compInfoEmail stays null when the E-mail component is not licensed.
        if (ComponentManagerProxy.Instance.IsComponentLicensed("E-mail"))
        {
            this.m_compInfoEmail = ComponentManagerProxy.Instance.GetComponentInformation("E-mail");
        }

        // Each licensed internal manager contributes its module address; an unlicensed one is
        // simply left out.
        if (ComponentManagerProxy.Instance.IsComponentLicensed("Internal SMTP Manager"))
        {
            this.listDefualtInterfaces.Add(ComponentManagerProxy.Instance.GetModuleAddress("Internal SMTP Manager"));
        }

        if (ComponentManagerProxy.Instance.IsComponentLicensed("Internal DB Manager"))
        {
            this.listDefualtInterfaces.Add(ComponentManagerProxy.Instance.GetModuleAddress("Internal DB Manager"));
        }

        if (ComponentManagerProxy.Instance.IsComponentLicensed("Internal Remote Manager"))
        {
            this.listDefualtInterfaces.Add(ComponentManagerProxy.Instance.GetModuleAddress("Internal Remote Manager"));
        }
    }

    #region Action

    /// <exception cref="Evtaria.Web.Security.SecurityException">Thrown when the identity doesn't have permission to view the subscription users</exception>
    protected override void OnActionPageLoad(object sender, EventArgs e)
    {
        try
        {
            // Resets the Session entry keyed UserSUContactsAddEnabled, the same key
            // ContactsAddEnabled reads, so a new add wizard starts with the contacts tab disabled
            // until Next is pressed on the details tab.
            ClearState();

            // Any positive scope is enough to view the list. The SecurityException is rethrown to
            // the caller; handlers that catch a SecurityException call this method, so a user who
            // lacks even view rights ends up with the exception raised here.
            if (!ValidatePermission(PermissionTypes.ViewSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE))
            {
                throw new Evtaria.Web.Security.SecurityException();
            }

            PerformActionPageLoad();
        }
        catch (Evtaria.Web.Security.SecurityException securityEx)
        {
            throw securityEx;
        }
    }

    /// <summary>
    /// Handles the add action only as a gate: it checks create rights, leaves a save postback to
    /// the save handlers, and after a finished registration switches to the empty view; the form
    /// itself is built in Page_Init and CustomPageInit.
    /// </summary>
    protected override void OnActionAdd()
    {
        try
        {
            try
            {
                // Self-registering visitors (register=1 in the query string) skip the create
                // permission check because they have no account yet.
                if (!Registering && !RoleManager.ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreateSubscriptionUser))
                {
                    throw new Evtaria.Web.Security.SecurityException();
                }

                // A non-empty result means the save button's form field was posted, so nothing
                // else is done here and the save handlers reached through RaisePostBackEvent do
                // the work.
                if (WebIOHelper.GetInstance().SearchValueInForm(BUTTON_SAVE_NAME_USERS) != "")
                {
                    return;
                }

                // After SaveAddClicked redirects with register=1&saved=1, the form is replaced by
                // the empty view so the visitor sees only the success message stored in the
                // session.
                if (Saved && Registering)
                {
                    this.m_MultiView.SetActiveView(this.m_viewNone);
                    return;
                }
            }
            catch (Evtaria.Web.Security.SecurityException)
            {
                // A permission failure falls back to OnActionPageLoad, which throws again when
                // viewing is not allowed either and otherwise shows the overview.
                this.OnActionPageLoad(this, new EventArgs());
                return;
            }
            catch (OdbcException DBex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, DBex);
                throw webUIEx;
            }
            catch (WebUIException webUIEx)
            {
                throw webUIEx;
            }
            catch (System.Threading.ThreadAbortException)
            {
                return; // thrown on redirect
            }
            catch (Exception ex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, ex);
                throw webUIEx;
            }
        }
        catch (WebUIException ex)
        {
            SetSiteHeader(this.m_phPageHeader, ex.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Checks edit rights for the user nID only; the form data is loaded in Page_Init and
    /// Page_Load. SaveClicked also calls this after saving so rights are checked again for the same
    /// ID.
    /// </summary>
    protected override void OnActionEdit(int nID)
    {
        try
        {
            try
            {
                // Rights are checked per target user, not only by a general permission, so an
                // editor may be allowed some users and refused others.
                if (!RoleManager.HasEditSubscriptionUserPermissions(MMIdentity.UserInfo, nID))
                {
                    throw new Evtaria.Web.Security.SecurityException();
                }
            }
            catch (Evtaria.Web.Security.SecurityException)
            {
                this.OnActionPageLoad(this, new EventArgs());
                return;
            }
            catch (OdbcException DBex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, DBex);
                throw webUIEx;
            }
            catch (Exception ex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, ex);
                throw webUIEx;
            }
        }
        catch (WebUIException ex)
        {
            SetSiteHeader(this.m_phPageHeader, ex.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Builds the overview for a first load, where the table design still has to be applied.
    /// </summary>
    private void PerformActionPageLoad()
    {
        PerformActionPageLoad(false);
    }

    /// <summary>
    /// Fills the overview table: paging restore, license check, counts, action-bar buttons, the CAL
    /// limit check, and the current page of rows. With bReload true the table was already designed
    /// earlier in the request, so only its rows are cleared; any error removes the table and shows
    /// the message in the header.
    /// </summary>
    private void PerformActionPageLoad(bool bReload)
    {
        // View index 0 is the overview; the details view uses index 1.
        this.m_MultiView.ActiveViewIndex = 0;

        try
        {
            try
            {
                // Set the paging index to 0 when the table is reloaded
                if (WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.DeleteItemIndex) < 0)
                {
                    // A negative DeleteItemIndex restores the page index saved in the session;
                    // otherwise the table's current index is saved, so returning from the details
                    // page or after a delete lands on the same page.
                    this.m_mmTableUsers.Paging.PageIndex = this.OverviewPageIndex;
                }
                else
                {
                    this.OverviewPageIndex = (int)this.m_mmTableUsers.Paging.PageIndex;
                }

                // Without a subscription license the plain Exception below is wrapped as a
                // NoSpecific WebUIException by the catch further down, so the table is removed and
                // the message goes to the header.
                bool bSubscriptionsAreLicensed = (Membership.Provider as MembershipProviderEA).AreSubscriptionsLicensed();
                if (!bSubscriptionsAreLicensed)
                {
                    throw new Exception(UserMessages.ERROR_SUBSCRIPTIONS_NOT_LICENSED);
                }
                else
                {
                    this.m_trSearch.Visible = true;
                    this.m_trSearchPadder.Visible = true;
                }

                // If we just loaded the page, reset the search text if requested.
                if (!this.IsPostBack && this.Request.QueryString["reset"] == "1"
                        && this.Request.QueryString[SEARCH_PARAM] != "1")
                {
                    // The SEARCH_PARAM check keeps the saved search when the same link asks for a
                    // search, so reset=1 only clears it on a plain fresh load.
                    SearchText = string.Empty;
                }

                string searchText = string.Empty;

                // Never use CurrentSearchText again! It will maybe not have any values since we use caching for the search text.
                // We are operating only with search text from the str panel. The search text is then copied to the CurrentSearchText for further use

                if (!string.IsNullOrEmpty(this.m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText))
                {
                    // User IS clicking the 'Search' button.
                    searchText = SearchText = m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText.Trim();
                }
                else if (!string.IsNullOrEmpty(SearchText))
                {
                    // User IS NOT clicking the 'Search' button. Maybe he's navigating pages.
                    searchText = m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText = SearchText;
                }

                // A filter search with empty text still counts as searching, which keeps the table
                // and search row visible when nothing matches.
                m_bSearching = !string.IsNullOrEmpty(searchText) || m_webSearchPanelSubscriptionUsers.FilterSearched;

                // Navigation, add and refresh links of the table all carry searchText=1 as extra
                // query parameters.
                string strNavigationTail = "searchText=1";
                this.m_mmTableUsers.ParamsOnNavigate = strNavigationTail;
                this.m_mmTableUsers.ParamsOnAddAdditional = strNavigationTail;
                this.m_mmTableUsers.ParamsOnRefresh = strNavigationTail;

                this.m_mmTableUsers.CssClass = CSS_CLASS_TABLE_OVERVIEW;
                this.m_mmTableUsers.DescriptionHeader.IsActive = false;
                this.m_mmTableUsers.DescriptionHeader.PagingVisible = false;
                this.m_mmTableUsers.DescriptionHeader.Title = StringTable.TABLE_TITLE_SUBSCRIPTION_USER_OVERVIEW;
                this.m_mmTableUsers.MessageOnEmptyTable = StringTable.PAGE_HEADER_NO_SUBSCRIPTION_USERS_FOUND;

                this.m_mmTableUsers.TableControlsToAppend = Evtaria.Web.UI.Controls.MessageMasterTable.MMTable.TableControls.Pager;

                // The design is applied once per request; a reload from a postback handler clears
                // rows instead, so the header row and design are not added twice.
                if (!bReload)
                {
                    this.EnsureMMTableDesign(this.m_mmTableUsers, true);
                }
                else
                {
                    this.m_mmTableUsers.Rows.Clear();
                }

                // Page size comes from the title control, so MaxRecordsPerPage is known before the
                // row offset is computed below.
                this.m_titleUsersOverview.SetPageSize(this.m_mmTableUsers);
                this.m_mmTableUsers.Style.Add("table-layout", "fixed");

                UserInfo currentUser = MMIdentity.UserInfo;
                // A null scope means no view permission at all; both counts then stay 0 and the
                // user list is empty, without querying the database.
                ScopeTypes? scope = RoleManager.GetPermissionScope(currentUser, PermissionTypes.ViewSubscriptionUser);
                int totalItems = scope.HasValue ? SubscriptionUserDataManager.GetCount(MMIdentity.ID, scope.Value, currentUser.IsSubscriptionUser, null) : 0;

                // The filtered count is queried only when users exist and a search is active;
                // otherwise it equals the total. Example: 120 users and a search matching 7 gives
                // TotalRecordCount 7, while totalItems 120 keeps the search row visible.
                int totalItemsFiltered = totalItems > 0 && m_bSearching ? SubscriptionUserDataManager.GetCount(MMIdentity.ID, scope.Value, currentUser.IsSubscriptionUser, searchText) : totalItems;
                this.m_mmTableUsers.Paging.TotalRecordCount = totalItemsFiltered;

                // remove search text, hide search panel if no users exist
                if (totalItems == 0)
                {
                    // With no users at all there is nothing to search, so the search row and its
                    // padding row are hidden.
                    m_trSearch.Visible = false;
                    m_trSearchPadder.Visible = false;
                }

                // Refresh is always offered; Add and Delete are added only when the permission
                // checks below allow them.
                var buttons = new List<ActionBarButtons>()
                {
                    ActionBarButtons.Refresh,
                };

                //overview page menu
                if (RoleManager.ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreateSubscriptionUser))
                {
                    buttons.Add(ActionBarButtons.Add);
                }

                // Delete is offered only when the filtered list has rows and the user may edit
                // subscription users in some scope.
                if (totalItemsFiltered > 0 && ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    buttons.Add(ActionBarButtons.Delete);
                }

                // Passing true replaces any buttons collected earlier; UpdateActionBar turns this
                // list into client script during PreRender.
                SetActionBar(buttons, true);

                // begin CAL related
                // get count of subscription users registered
                long iCALSubscriptionUsers = ComponentManagerProxy.Instance.GetLicenseInfo().SubscriptionUsers;

                // The message is placed inside single quotes of a JavaScript call, so the format
                // string expects the text to fit a quoted JS string.
                const string SCRIPT_DISPLAY_MESSAGE = "return DisplayMessage('{0}');";
                if (iCALSubscriptionUsers != -1)   // -1: no CAL check
                {
                    // More users than the licensed CAL count: the kernel is told to run its CAL
                    // check and the thrown WebUIException reaches the outer catch, which removes
                    // the table and shows the error instead of the users.
                    if (this.m_mmTableUsers.Paging.TotalRecordCount > iCALSubscriptionUsers)
                    {
                        SendCALCheckCommandToKernel();
                        WebUIException webUIEx = new WebUIException(UserMessages.ERROR_MORE_SUBSCRIPTION_USERS_THAN_CAL);
                        throw webUIEx;   // if too many subscription users exist, show an error message instead of the users
                    }
                    else if (iCALSubscriptionUsers == this.m_mmTableUsers.Paging.TotalRecordCount)
                    {
                        string strOnClickAdd = string.Format(SCRIPT_DISPLAY_MESSAGE, UserMessages.ERROR_CAL_COUNT_REACHED_SUBSCRIPTION_USERS);
                        this.m_mmTableUsers.MenuItemAdd.Attributes.Add("onclick", strOnClickAdd);
                    }
                }
                // end CAL related

                int iPageIndex = Convert.ToInt32(this.m_mmTableUsers.Paging.PageIndex * this.m_mmTableUsers.Paging.MaxRecordsPerPage);
                // iPageIndex above is a row offset, not a page number: page index 2 with 25
                // records per page gives offset 50 and size 25 for GetUserInfos.
                int iPageSize = Convert.ToInt32(this.m_mmTableUsers.Paging.MaxRecordsPerPage);
                List<UserInfo> listUsers =
                        scope.HasValue ? SubscriptionUserDataManager.GetUserInfos(MMIdentity.ID, scope.Value, currentUser.IsSubscriptionUser, searchText, iPageIndex, iPageSize) : new List<UserInfo>();

                // RecordCount is the number of rows on this page, while TotalRecordCount stays the
                // filtered total used for the pager.
                this.m_mmTableUsers.Paging.RecordCount = listUsers.Count;
                this.m_titleUsersOverview.UpdatePagingInformation(m_mmTableUsers.Paging.TotalRecordCount, (int)this.m_mmTableUsers.Paging.PageIndex);

                this.AddTableHeader();
                // The header row is added first; rows follow when searching or when this page has
                // rows. A search with no hits keeps the table in view, while no search and no rows
                // hides it so PreRender can show the empty-state text.
                if (m_bSearching || this.m_mmTableUsers.Paging.RecordCount > 0)
                {
                    foreach (UserInfo user in listUsers)
                    {
                        this.AddTableRow(user);
                    }
                }
                else
                {
                    // With nothing to list, the table and its delete menu item are hidden.
                    this.m_mmTableUsers.DescriptionHeader.IsActive = false;
                    m_mmTableUsers.Visible = false;

                    this.m_mmTableUsers.MenuItemDelete.IsVisible = false;
                }

                SetSiteHeader(this.m_phPageHeader, UserMessages.HEADER_TEXT_SUBSCRIPTION_USERS, PageHeaderInfoType.Info);
            }
            catch (WebUIException webUIEx)
            {
                throw webUIEx;
            }
            catch (OdbcException DBex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, DBex);
                throw webUIEx;
            }
            catch (Exception ex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, ex);
                throw webUIEx;
            }
        }
        catch (WebUIException webUIEx)
        {
            // Any failure while building drops the table from the view, so a half-built table or
            // users beyond the CAL limit are never rendered; only the header message remains.
            this.m_View1.Controls.Remove(this.m_mmTableUsers);
            SetSiteHeader(this.m_phPageHeader, webUIEx.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Deletes the users whose row checkboxes were ticked, then always rebuilds the overview;
    /// outcome messages go to the session and are shown on the rebuilt page.
    /// </summary>
    protected override void OnActionDelete()
    {
        try
        {
            try
            {
                if (!ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    throw new Evtaria.Web.Security.SecurityException();
                }

                // AddTableRow names each checkbox chk_TableItem followed by a space and the user
                // ID, so the ID is read back from the posted form keys.
                var selectedIDs = new List<int>();
                foreach (string key in this.Request.Form.AllKeys)
                {
                    if (key.IndexOf(CHECKBOX_TABLEITEM_NAME) == -1)
                    {
                        continue;
                    }

                    int iSelectedId = -1;
                    if ((iSelectedId = WebIOHelper.GetInstance().GetSeperatedIntFromString(key, " ")) != -1)
                    {
                        selectedIDs.Add(iSelectedId);
                    }
                }

                // Nothing ticked: the overview is rebuilt and the method returns without a message
                // and without the final rebuild below.
                if (selectedIDs.Count == 0)
                {
                    PerformActionPageLoad();
                    return;
                }

                // The edit scope decides which of the selected users this identity may touch.
                UserInfo currentUser = MMIdentity.UserInfo;
                ScopeTypes scope = RoleManager.GetUserScope(currentUser, PermissionTypes.EditSubscriptionUser);

                // This will either unassign tenants or delete depending on the given list of users.
                int successfullyDeleted = SubscriptionUserManager.UnassignTenantsOrDeleteSubscriptionUsers(currentUser.Id, scope, currentUser.IsSubscriptionUser, selectedIDs);

                // When no user was deleted or unassigned, the page is rebuilt without a success
                // message.
                if (successfullyDeleted == 0)
                {
                    PerformActionPageLoad();
                    return;
                }

                // The success message goes into the session rather than the header because the
                // overview is rebuilt afterwards.
                SaveMessageInSession(string.Format(UserMessages.OK_DATA_DELETED, StringTable.MENU_ACCOUNTS_USERS), PageHeaderInfoType.StatusOK);
            }
            catch (Evtaria.Web.Security.SecurityException)
            {
                this.OnActionPageLoad(this, new EventArgs());
                return;
            }
            catch (WebUIException webUIEx)
            {
                throw webUIEx;
            }
            catch (OdbcException DBex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.DatabaseDeleteFailed, DBex);
                throw webUIEx;
            }
            catch (Exception ex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, ex);
                throw webUIEx;
            }
        }
        catch (WebUIException ex)
        {
            // Errors are also stored in the session so they appear on the rebuilt page below.
            SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
        }

        // Reached after a success or a wrapped error; the early returns above rebuild the page
        // themselves.
        this.PerformActionPageLoad(true);   // Re-Build the page
    }

    /// <summary>
    /// Builds one overview row with three cells: selection checkbox, name, and description. The
    /// cell order must match AddTableHeader, which adds the same three columns.
    /// </summary>
    private void AddTableRow(UserInfo user)
    {
        TableRow tableRow = new TableRow();
        BaseConverter converter = new BaseConverter();
        int iRow = 0;

        // 1) Checkbox
        tableRow.Cells.Add(new TableCell()); iRow = tableRow.Cells.Count - 1;
        CheckBox checkboxAddOn = new CheckBox();
        checkboxAddOn.ID = string.Format("{0} {1}", "chk_TableItem", user.Id);
        // Checkboxes start disabled and are only enabled for editors; synchronized users stay
        // disabled even then, so OnActionDelete never receives their IDs from this page.
        checkboxAddOn.Enabled = false;

        // If there are no rights for edit, disable checkbox & ADInfo link
        if (ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE))
        {
            // Example: an editor sees an enabled checkbox for a local user and a disabled one for
            // a user with IsSynchronized set.
            checkboxAddOn.Enabled = !user.IsSynchronized;
        }

        tableRow.Cells[iRow].Controls.Add(checkboxAddOn);

        // 2 -1) link to user details
        string strLinkEditUser = null;

        // If there are no rights for edit, disable clickable link
        if (ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE))
        {
            // The edit link is built only for editors; others get a plain label in the name cell.
            List<RequestParam> listRequestParams_Details = new List<RequestParam>();
            listRequestParams_Details.Add(new RequestParam(RequestParam.ReqParams.action, StandardPageActions.edit.ToString()));
            listRequestParams_Details.Add(new RequestParam(RequestParam.ReqParams.id, user.Id.ToString()));
            strLinkEditUser = WebIOHelper.GetInstance().GetCompiledRequestUrl(listRequestParams_Details);
        }

        // Name
        TableCell tc0 = new TableCell();
        tableRow.Cells.Add(tc0); iRow = tableRow.Cells.Count - 1;

        // Falls back to Name when FullName is empty, and the same text is used as the tooltip of
        // the name panel.
        string strName = string.IsNullOrEmpty(user.FullName) ? user.Name : user.FullName;
        Panel pNamePanel = new Panel()
        {
            CssClass = "DefaultTextOverflow DivGridContentsEntity",
            ToolTip = strName
        };

        // strLinkEditUser is null exactly when the edit permission check above failed.
        if (strLinkEditUser != null)
        {
            HyperLink hlUserPropertiesLink = new HyperLink()
            {
                CssClass = "DefaultLink bold",
                Text = StringFormatter.GetEncodedSearchText(strName, m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText),
                NavigateUrl = strLinkEditUser
            };
            pNamePanel.Controls.Add(hlUserPropertiesLink);
        }
        else
        {
            Label lblUserPropertiesLabel = new Label()
            {
                Text = StringFormatter.GetEncodedSearchText(strName, m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText)
            };
            pNamePanel.Controls.Add(lblUserPropertiesLabel);
        }

        tc0.Controls.Add(pNamePanel);

        // 3) Description
        tableRow.Cells.Add(new TableCell()); iRow = tableRow.Cells.Count - 1;

        // The description passes through StringFormatter with the current search text, in the same
        // way as the name.
        tableRow.Cells[iRow].Text = StringFormatter.GetDisplayText(user.Description, m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText);

        // Rows are added through the table control rather than Rows.Add, so the table handles them
        // consistently with the header row.
        this.m_mmTableUsers.AddRow(tableRow, true, true);
    }

    /// <summary>
    /// Adds the header row: a narrow checkbox column, a 280px full-name column and a description
    /// column that takes the remaining width of the fixed-layout table.
    /// </summary>
    private void AddTableHeader()
    {
        int iCell;

        TableRow tableRowHeading = null;
        tableRowHeading = new TableRow();
        tableRowHeading.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

        tableRowHeading.Cells.Add(new TableCell()); iCell = tableRowHeading.Cells.Count - 1;
        tableRowHeading.Cells[iCell].Style.Add(HtmlTextWriterStyle.Width, "14px");  // to fit the width of the checkbox in the cell (all the table look a lot better like this - without the 'width' the table is 270px and that makes no sense)

        // The name column gets a fixed width so long names overflow inside the DefaultTextOverflow
        // panel instead of widening the table.
        tableRowHeading.Cells.Add(new TableCell()); iCell = tableRowHeading.Cells.Count - 1;
        tableRowHeading.Cells[iCell].Text = StringTable.PROFILE_PROPERTY_FULLNAME;
        tableRowHeading.Cells[iCell].Style.Add(HtmlTextWriterStyle.Width, "280px");

        tableRowHeading.Cells.Add(new TableCell()); iCell = tableRowHeading.Cells.Count - 1;
        tableRowHeading.Cells[iCell].Text = StringTable.PAGE_TABLEHEADERS_DESCRIPTION;

        this.m_mmTableUsers.AddRow(tableRowHeading, true);
    }

    #endregion

    #region SubscriptionUser

    /// <summary>
    /// Refuses the whole page when no license restrictions are found or subscriptions are disabled,
    /// before any control is built.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        LicenseRestrictions restrictions = LicenseRestrictions.GetLicenseRestrictions();
        // A null restrictions object is treated like a disabled subscription feature.
        if (restrictions == null || restrictions.IsSubscriptionDisabled)
        {
            throw new UnauthorizedAccessException();
        }

        // Normal requests and finished registrations take the base init path; only a registration
        // in progress calls Page_Init directly instead of base.OnInit.
        if (!Registering || (Registering && Saved))
        {
            base.OnInit(e);
            return;
        }

        Page_Init(this, new EventArgs());
    }

    /// <summary>
    /// Builds the page for the current action. Order matters: the tab control gets its events and
    /// tabs before the selected tab is read from the query, Referrer is stored before
    /// CustomPageInit may redirect to it, and CustomPageInit adds the tab control before Feeds_Init
    /// and the action bar script.
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e)
    {
        base.Page_Init(sender, e);

        // JS is appended to each script path, so both script references share the same suffix.
        m_ScriptManagerProxy.Scripts.Add(new ScriptReference("~/scripts/Users" + JS));
        m_ScriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/popupControl" + JS));

        // The feed grid page size is set during init so the first feed select already uses it.
        m_titleFeeds.SetPageSize(m_gridOverview);

        // Self-registering visitors have no session identity yet, so the authentication check is
        // skipped for them; AuthenticationDisabled leaves this check to the page itself.
        if (!Registering)
        {
            this.ValidateAuthentication();
        }

        // Password fields are required only when adding; when editing, an empty password means the
        // stored one is kept.
        if (CurrentAction == StandardPageActions.add)
        {
            m_requiredPassword.Visible = true;
            m_requiredPassword.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.PROFILE_PROPERTY_PASSWORD);
            m_requiredPasswordConfirm.Visible = true;
            m_requiredPasswordConfirm.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.PROFILE_PROPERTY_PASSWORD_CONFIRM);

            // During registration the header link of the master layout is disabled.
            if (Registering)
            {
                ((MasterLayout)Master).HeaderLinkDisabled = true;
            }
        }

        // Both password labels get the same complexity tooltip.
        labelPassword.ToolTip = PasswordManager.GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionTooltipKey", "PWD_STRENGTH_TEXT_TOOLTIP");
        labelPasswordConfirm.ToolTip = PasswordManager.GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionTooltipKey", "PWD_STRENGTH_TEXT_TOOLTIP");

        if (CurrentAction == StandardPageActions.edit || CurrentAction == StandardPageActions.add)
        {
            // To avoid duplication in html header
            ScriptManager.RegisterStartupScript(this, typeof(MediaChainPositionControl), "AddMediaChainControlsInit", "<script type='text/JavaScript' language='Javascript'>var arrCurrentValue = new Array();var arrControls = new Array();</script>", false);

            // Index 1 is the details view; MoveTabContentControls must run before the tabs are
            // added so the tab control owns the tab contents.
            m_MultiView.ActiveViewIndex = 1;
            this.MoveTabContentControls();

            // Events are wired before the tabs are added and FireEventHandlers is called.
            this.TabControl.TabUrlPostCompiled += new TabControl.TabUrlPostCompiledHandler(TabControl_OnTabUrlPostCompiled);
            this.TabControl.SelectionChanged += new TabControl.TabSelectionChangedHandler(TabControl_SelectionChanged);

            // Tab order defines the indexes used everywhere else: 0 details, 1 contacts, 2 feeds.
            this.TabControl.Tabs.Add(TabDetails);
            this.TabControl.Tabs.Add(TabContacts);
            this.TabControl.Tabs.Add(TabFeeds);
            this.TabControl.FireEventHandlers();

            // The selectedTab query value is honored only on GET and only within range. With three
            // tabs, 0 to 2 are accepted; -1 or 3 leave the current selection.
            int? iSelectTabIndex = UrlManager.GetQueryIntIfGET(RequestParam.ReqParams.selectedTab);
            if (iSelectTabIndex != null && iSelectTabIndex.Value > -1 && iSelectTabIndex.Value < this.TabControl.Tabs.Count)
            {
                this.TabControl.SelectedTabIndex = iSelectTabIndex.Value;
            }

            // remove search text
            this.m_trSearch.Visible = false;
            this.m_trSearchPadder.Visible = false;

            m_requiredUsername.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.PROFILE_PROPERTY_NAME);
            m_requiredFullName.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.PROFILE_PROPERTY_FULLNAME);
        }

        // Overview mode: stale tab state from an earlier details visit is cleared, and reset=1
        // also resets the page index and search text.
        if (CurrentAction != StandardPageActions.edit && CurrentAction != StandardPageActions.add)
        {
            // Control may have persisted state. When overview is shown again, the previous tab control state is not used anymore and so should be cleared
            if (!IsPostBack)
            {
                this.TabControl.ClearSelection();
            }
            // If we just loaded the page, reset the search text if requested.
            if (!this.IsPostBack && this.Request.QueryString["reset"] == "1")
            {
                // Together with the search text reset in PerformActionPageLoad, a reset link
                // starts the overview at the first page.
                this.OverviewPageIndex = 0;

                if (this.m_webSearchPanelSubscriptionUsers != null && this.m_webSearchPanelSubscriptionUsers.SearchPanel != null)
                {
                    this.m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText = null;
                }
            }
        }
        else if (CurrentAction == StandardPageActions.edit && !IsPostBack)
        {
            // store original request
            string backUrl = "SubscriptionUsers.aspx";
            // The back URL is the last path segment of the referrer, such as
            // SubscriptionUsers.aspx; Uri.Segments carries no query string, so the referrer's own
            // query parameters are dropped.
            if (Request.UrlReferrer != null && Request.UrlReferrer.Segments != null && Request.UrlReferrer.Segments.Length >= 1)
            {
                // Referrers pointing at the login page are ignored so Back does not return to
                // login; the default overview URL is kept then.
                var path =  Request.UrlReferrer.Segments[Request.UrlReferrer.Segments.Length - 1];
                if (path.IndexOf("login.aspx", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    backUrl = path;

                    int? pagingIndex = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.PagingIndex);
                    // A missing paging index gives null, and a lifted comparison with null is
                    // false, so no parameter is added in that case.
                    if (pagingIndex >= 0)
                    {
                        backUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.DeleteItemIndex, pagingIndex.Value.ToString(), backUrl);
                    }
                }
            }

            // Stored in ViewState so later postbacks of the same edit page still know where Back
            // and a not-found redirect lead.
            this.Referrer = backUrl;
        }

        // Loads the edited user and builds the tabs for edit and add; in overview mode it returns
        // at once.
        this.CustomPageInit();

        // Restores the feed grid page before the grid first binds.
        this.Feeds_Init();

        // The view number picks which action bar layout the client script initializes.
        if (CurrentAction == StandardPageActions.edit || CurrentAction == StandardPageActions.add)
        {
            InitActionBar(View.Details);
        }
        else
        {
            InitActionBar(View.Overview);
        }
    }

    /// <summary>
    /// Base load runs first, then CustomPageLoad fills the form from m_currentUser, which
    /// CustomPageInit loaded during init.
    /// </summary>
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        this.CustomPageLoad();
    }

    /// <summary>
    /// Runs the last UI updates before the base PreRender: name in headers, password restore, feed
    /// page state, action-bar script, empty-state text and the tenant warning.
    /// </summary>
    protected override void Page_PreRender(object sender, EventArgs e)
    {
        // In add mode the name comes from the full-name box, so the header follows what was typed.
        string sFullName = GetCurrentUserDisplayName();
        if (!string.IsNullOrEmpty(sFullName))
        {
            m_mmTablePropsHeader.DescriptionHeader.Title = this.SetNameInTableHeader(m_mmTablePropsHeader.DescriptionHeader.Title, sFullName);
            m_lblMediaChainTitle.Text = this.SetNameInTableHeader(m_lblMediaChainTitle.Text, sFullName);
        }

        // Password text boxes do not render their value back, so on the details tab of an add the
        // saved EnteredPassword is written into the value attribute of both fields to survive
        // postbacks such as failed validation.
        if (CurrentAction == StandardPageActions.add && TabControl.SelectedTabIndex == 0 && EnteredPassword != null)
        {
            // Restore entered password
            textPassword.Attributes.Add("value", EnteredPassword);
            textPasswordConfirm.Attributes.Add("value", EnteredPassword);
        }

        // Stores the feed grid page and tab only for the edit action.
        this.Feeds_PreRender();

        // Must run after all handlers have called SetActionBar in this request, since it emits the
        // final button list.
        this.UpdateActionBar();

        // On the overview, hide content and show descriptive text, if no Subs or Creds
        if (CurrentView == View.Overview && !m_bSearching && m_mmTableUsers.Paging.TotalRecordCount == 0)
        {
            m_divOverviewContentNone.Visible = true;
        }

        // The warning needs the details view, an existing user (CurrentID > 0), a valid page, and
        // a true result from BufferSelectedTenantIDs.
        if (CurrentView == View.Details && TenantSelectionManager.BufferSelectedTenantIDs(Session, m_pcTenants, EntityTypes.User) && CurrentID > 0 && Page.IsValid)
        {
            SetSiteHeader(m_phPageHeader, UserMessages.WARNING_SUBUSER_TENANTS_CHANGED, PageHeaderInfoType.Warning);
        }

        base.Page_PreRender(sender, e);
    }

    protected override void AddStandardMenuItems(DDMenuControl pageMenu)
    {
        // Do nothing: Menu ist set by action bar...
    }

    #endregion

    #region helper methods
    /// <summary>
    /// Always true; the page performs its own check in Page_Init through ValidateAuthentication,
    /// skipped during registration.
    /// </summary>
    protected override bool AuthenticationDisabled
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Back URL kept in ViewState; set on the first GET of an edit and used by CustomPageInit when
    /// the user no longer exists.
    /// </summary>
    protected string Referrer
    {
        get
        {
            return this.ViewState["Referrer"] as string;
        }

        set
        {
            this.ViewState["Referrer"] = value;
        }
    }

    /// <summary>
    /// True only when the query string carries register exactly equal to 1; any other value, or
    /// none, means not registering.
    /// </summary>
    private bool Registering
    {
        get
        {
            string strRegister = this.Page.Request.QueryString["register"];
            return strRegister != null && strRegister.Equals("1");
        }
    }

    /// <summary>
    /// Set by the redirect after a successful registration; read only together with Registering.
    /// </summary>
    private bool Saved
    {
        get
        {
            string strSaved = this.Page.Request.QueryString["saved"];
            return strSaved != null && strSaved.Equals("1");
        }
    }

    /// <summary>
    /// Registration always behaves as add, whatever the action parameter says.
    /// </summary>
    protected override StandardPageActions CurrentAction
    {
        get
        {
            if (Registering)
            {
                return StandardPageActions.add;
            }

            return base.CurrentAction;
        }
    }

    /// <summary>
    /// Kept in step with CurrentAction so code using the string form also sees add during
    /// registration.
    /// </summary>
    protected override string CurrentActionString
    {
        get
        {
            if (Registering)
            {
                return StandardPageActions.add.ToString();
            }

            return base.CurrentActionString;
        }
    }

    /// <summary>
    /// Resets the contacts tab flag; called at the start of OnActionPageLoad.
    /// </summary>
    private void ClearState()
    {
        Session["UserSUContactsAddEnabled"] = null;
    }

    /// <summary>
    /// Viewing subscription users in any positive scope is the page's minimum requirement.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return new PermissionRequirement[] {
                new PermissionRequirement()
                {
                    Type = PermissionTypes.ViewSubscriptionUser,
                    Scope = RoleManager.ANY_POSITIVE_SCOPE
                }
            };
        }
    }

    #endregion helper methods

    #region Features

    #region Profile Props
    public const int MAX_NAME_LENGTH = 185;
    public const int MAX_ROLE_LENGTH = 180;

    public const int MAX_DESCRIPTION_LENGTH = 250;
    public const int MAX_CREDITS_LENGTH = 80;
    public const int TEXTBOX_LENGTH = 250;

    /// <summary>
    /// Lock icon shown next to read-only contact addresses in m_tdAddressCellDataBinding.
    /// </summary>
    private const string IMAGE_AD_LOCK = "../images/lock.png";

    private const string ID_HIDDENFIELD_EXISTING_MEDIA_CHAIN = "ID_HIDDENFIELD_EXISTING_MEDIA_CHAIN";

    /// <summary>
    /// Form field searched in OnActionAdd to recognize a save postback.
    /// </summary>
    const string BUTTON_SAVE_NAME_USERS = "BUTTON_SAVE_NAME_USERS";
    /// <summary>
    /// Holds the user name as loaded, set in CustomPageLoad and passed to CheckNameForUpdate in
    /// DatabaseUpdateUser together with the new name.
    /// </summary>
    const string VIEWSTATE_KEY_OLDNAME = "VIEWSTATE_KEY_OLDNAME";

    const string COOKIE_KEY_BACK_URL_SUBSCRIPTION_USERS = "COOKIE_KEY_BACK_URL_SUBSCRIPTION_USERS";

    private const string SUBSCRIPTION_USER_ICON = "../images/stylized/user_dark_16.png";

    /// <summary>
    /// Set after a successful save so m_mediaPos_DataBinding takes positions from the reloaded data
    /// instead of the posted form values.
    /// </summary>
    private bool m_bSaved = false;

    protected List<MediaType> m_listMediaTypes = null;

    /// <summary>
    /// Filled in the constructor only when the E-mail component is licensed.
    /// </summary>
    private ComponentInformation m_compInfoEmail = null;

    private ExtendedTabControl m_TabControl = null;

    /// <summary>
    /// Created lazily once per request and shared by all callers; its handlers and session-backed
    /// state are set up on first use, and it is null until the first access.
    /// </summary>
    protected override ExtendedTabControl TabControl
    {
        get
        {
            if (this.m_TabControl == null)
            {
                this.m_TabControl = new ExtendedTabControl();
                this.m_TabControl.ID = "Tab_SUDetails";
                this.m_TabControl.SkinID = FundamentalBasePage.SKINID_TAB_CONTROL;
                this.m_TabControl.ApplyStyleSheetSkin(Page);
                // TabClicked runs validation before switching tabs, and TabControlsCreated sets up
                // the details action bar.
                this.m_TabControl.TabClicked += new ExtendedTabControl.TabClickedDelegate(m_TabControl_TabClicked);
                this.m_TabControl.TabControlsCreated += new EventHandler(m_TabControl_TabControlsCreated);
                // Selection state is kept in the session, which is why the overview clears it on a
                // fresh load.
                this.m_TabControl.EnableSessionState = true;
            }

            return this.m_TabControl;
        }
    }

    private Tab m_tabDetails = null;

    /// <summary>
    /// Tab index 0; LoadDefaultTabHeaders compares SelectedTab against this instance, so it must
    /// stay the same object for the whole request.
    /// </summary>
    public Tab TabDetails
    {
        get
        {
            if (null == this.m_tabDetails)
            {
                this.m_tabDetails = new Tab(StringTable.TAB_HEADER_GENERAL,
                                                    "../images/Tabs/preferences.png",
                                                    "",
                                                    new Unit(110, UnitType.Pixel));
                this.m_tabDetails.ID = "m_tabUserDetails";
            }

            return this.m_tabDetails;
        }
    }

    private Tab m_tabContacts = null;

    public Tab TabContacts
    {
        get
        {
            if (null == this.m_tabContacts)
            {
                this.m_tabContacts = new Tab(StringTable.TAB_HEADER_USER_CONTACTS,
                                                    "../images/Tabs/mail_write.png",
                                                    "",
                                                    new Unit(120, UnitType.Pixel));
                this.m_tabContacts.ID = "m_tabUserMembers";
            }

            return this.m_tabContacts;
        }
    }

    /// <summary>
    /// Enables the contacts tab while adding; set by OnNextClicked on the details tab and reset by
    /// ClearState.
    /// </summary>
    private bool ContactsAddEnabled
    {
        get
        {
            return this.GetStateBool("UserSUContactsAddEnabled", false);
        }

        set
        {
            this.SetStateBool("UserSUContactsAddEnabled", value);
        }
    }

    /// <summary>
    /// Overridden due to different page header container in mainlayout2.
    /// </summary>
    protected override Control PageHeaderContainer
    {
        get
        {
            return m_phPageHeader;
        }
    }

    /// <summary>
    /// Row of the user being edited; null in add mode and until InitCurrentData runs.
    /// </summary>
    private EAPortal.Data.MMEA.SubscriptionUsersRow m_currentUser = null;
    private EAPortal.Data.MMEA.SubscriptionUsersDataTable m_tableCurrentItem = null;

    /// <summary>
    /// Convenience property
    /// </summary>
    private string CurrentName
    {
        // Loads the row on first use; meant for edit mode, since with CurrentID -1 InitCurrentData
        // loads nothing.
        get
        {
            InitCurrentData();

            return ((EAPortal.Data.MMEA.SubscriptionUsersRow)m_tableCurrentItem.Rows[0]).UserName;
        }
    }

    /// <summary>
    /// Convenience property
    /// </summary>
    private MediaChainMediaTypeInfo[] MediaChainMediaInfos
    {
        // Non-null only after LoadMediaChainDetails has assigned the repeater's DataSource in this
        // request.
        get
        {
            return this.m_repeaterMediaChain.DataSource as MediaChainMediaTypeInfo[];
        }
    }

    /// <summary>
    /// Picks the details action bar from the action, the tab and whether the user exists. Example:
    /// a new user on tab 0 gets Cancel and Next; editing on the feeds tab gets Save plus the four
    /// feed buttons, of which UpdateActionBar later keeps two.
    /// </summary>
    private void InitCustomPageMenu()
    {
        var buttons = new List<ActionBarButtons>();

        // Cancel appears only while adding.
        if (CurrentAction == StandardPageActions.add)
        {
            buttons.Add(ActionBarButtons.Cancel);
        }

        // A user not yet stored (CurrentID -1) on the details tab must go through Next before
        // anything can be saved.
        if (CurrentID == -1 && this.TabControl.SelectedTabIndex == 0)
        {
            buttons.Add(ActionBarButtons.Next);
        }
        else
        {
            buttons.Add(ActionBarButtons.Save);

            if (CurrentAction == StandardPageActions.add)
            {
                buttons.Add(ActionBarButtons.SaveClose);
            }

            // Feed bulk buttons appear only on the feeds tab, matched by tab ID.
            if (this.TabControl.SelectedTab.ID == "m_tabFeeds")
            {
                buttons.Add(ActionBarButtons.SubscribeFilteredFeeds);
                buttons.Add(ActionBarButtons.UnsubscribeFilteredFeeds);
                buttons.Add(ActionBarButtons.SubscribeAllFeeds);
                buttons.Add(ActionBarButtons.UnsubscribeAllFeeds);
            }
        }

        SetActionBar(buttons, true);
    }

    /// <summary>
    /// Fills the tenant picker for a user; IDs below 1 become null, meaning a new user with no
    /// stored tenants.
    /// </summary>
    private void InitTenants(int? subUserId)
    {
        // Example: CurrentID -1 in add mode becomes null, while 42 stays 42.
        if (subUserId.HasValue && subUserId.Value < 1)
        {
            subUserId = null;
        }

        // Read before the picker is filled and used below for non-global administrators.
        bool bGlobalAdmin = MMIdentity.Current.UserInfo.IsGlobalAdmin();

        this.m_pcTenants.CheckboxesEnabled = true;

        // Returns how many tenants are offered, which feeds the check for non-global
        // administrators.
        int iTenantCount = TenantSelectionManager.InitTenantSelection(subUserId, EntityTypes.User, this.m_pcTenants, this.labelTenants, this.m_trTenants, this.m_ValidateTenants);

        if (!bGlobalAdmin)
        {
            if (subUserId.HasValue || iTenantCount < 2)
            {
                this.m_pcTenants.CheckboxesEnabled = true;
            }
        }

        // The buffered tenant selection in the session is cleared only on a first load, so it
        // survives postbacks within one edit.
        if (!IsPostBack)
        {
            TenantSelectionManager.ClearSelectedTenantIDs(Session, EntityTypes.User);
        }
    }

    /// <summary>
    /// Loads the edited user row once per request: nothing in add mode (CurrentID -1), nothing when
    /// already cached, and an error unless the ID matches exactly one row.
    /// </summary>
    protected void InitCurrentData()
    {
        if (CurrentID == -1)
        {
            return;
        }

        // Cached table; SaveClicked sets it to null to force a reload after an update.
        if (m_tableCurrentItem != null)
        {
            return;
        }

        using (EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter adapter = new EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter())
        {
            m_tableCurrentItem = adapter.GetDataByID(CurrentID);

            // Zero or several rows both count as a read failure.
            if (m_tableCurrentItem.Rows.Count != 1)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);
            }

            m_currentUser = m_tableCurrentItem[0];
        }
    }

    /// <summary>
    /// Prepares the details form for add and edit: checks the user exists, loads it, sets labels
    /// and scripts, hides fields by permission, builds the tabs and tenant picker.
    /// </summary>
    private void CustomPageInit()
    {
        if (CurrentAction != StandardPageActions.edit && CurrentAction != StandardPageActions.add)
        {
            return;
        }

        // A deleted or unknown user ID sends the browser back to Referrer with an error message in
        // the session.
        if (CurrentAction == StandardPageActions.edit && !SubscriptionsDataManager.CheckSubscriptionUserExists(CurrentID))
        {
            SaveMessageInSession(StringTable.ERROR_SUBUSER_NOT_FOUND, PageHeaderInfoType.Error);
            UrlManager.Redirect(Referrer, true);
            return;
        }

        // Loaded before the name is put into the feed title below.
        InitCurrentData();

        // Puts the user's display name into the feed table title.
        m_titleFeeds.Text = SetNameInTableHeader(m_titleFeeds.Text, GetCurrentUserDisplayName());

        m_MultiView.ActiveViewIndex = 1;

        string strLabelAppendix = FundamentalBasePage.PROPERTY_LABEL_APPENDIX;

        // The script key is the hash of the script text; CustomPageLoad registers the same text
        // with the same type, so the client script manager emits it once.
        string strTableCleanupScript = "RemoveEmptyTableRows('USER_PROP_TABLE');";
        this.Page.ClientScript.RegisterStartupScript(strTableCleanupScript.GetType(),
                                                        strTableCleanupScript.GetHashCode().ToString(),
                                                        strTableCleanupScript,
                                                        true);

        // The properties header has no paging information, unlike the overview table.
        m_mmTablePropsHeader.DescriptionHeader.IsActive = true;
        m_mmTablePropsHeader.DescriptionHeader.PagingInfos = Evtaria.Web.UI.Controls.MessageMasterTable.DescriptionHeader.PagingInformations.None;
        m_mmTablePropsHeader.DescriptionHeader.Title = StringTable.TABLE_TITLE_USER_PROPERTIES;

        labelName.Text = StringTable.PROFILE_PROPERTY_NAME + strLabelAppendix;
        labelFullName.Text = StringTable.PROFILE_PROPERTY_FULLNAME + strLabelAppendix;
        labelPassword.Text = StringTable.PROFILE_PROPERTY_PASSWORD + strLabelAppendix;
        labelPasswordConfirm.Text = StringTable.PROFILE_PROPERTY_PASSWORD_CONFIRM + strLabelAppendix;
        labelDescription.Text = StringTable.PROFILE_PROPERTY_DESCRIPTION + strLabelAppendix;
        labelPasswordCurrent.Text = StringTable.PROFILE_PROPERTY_PASSWORD_CURRENT + strLabelAppendix;

        // Registering visitors keep the default field visibility from the markup.
        if (!Registering)
        {
            // Without edit rights (for example a subscription user editing themselves) the user
            // name and description rows are hidden.
            if (!ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE))
            {
                // A stored hash equal to the hash of an empty password for this ID counts as no
                // password set, so the current password is asked for only when a real password
                // exists.
                if (m_currentUser != null && !m_currentUser.Password.Equals(CryptHelper.ComputeHash(m_currentUser.ID, string.Empty)))
                {
                    m_trPwdCurrent.Visible = true;
                    labelPasswordCurrent.Visible = true;
                    textPasswordCurrent.Visible = true;
                }

                // Without edit rights the user name row is hidden.
                m_trUserName.Visible = false;
                m_trDescription.Visible = false;
                labelDescription.Visible = false;
                textDescription.Visible = false;
            }
            else
            {
                m_trUserName.Visible = true;
            }
        }

        // Edit uses the stored name as page headline; add uses a fixed headline.
        if (CurrentAction == StandardPageActions.edit)
        {
            SetPageHeadline(m_currentUser.Name);
            PerformLoadTabs(false);
        }
        else if (CurrentAction == StandardPageActions.add)
        {
            SetPageHeadline(StringTable.PAGE_HEADLINE_NEW_SUBSCRIPTION_USER);
            PerformLoadTabs(true);
        }

        // In add mode CurrentID -1 becomes null inside InitTenants.
        InitTenants(CurrentID);
    }

    /// <summary>
    /// Detaches the tab content multiview from its place in the markup and hands it to the tab
    /// control, which then renders it as the tab contents.
    /// </summary>
    private void MoveTabContentControls()
    {
        this.m_multiViewTabs.Parent.Controls.Remove(this.m_multiViewTabs);
        this.TabControl.TabMultiView = this.m_multiViewTabs;
    }

    private void TabControl_OnTabUrlPostCompiled(ref string strTabUrl, Tab tabBeingRenered)
    {
    }

    private void TabControl_SelectionChanged(Evtaria.Web.UI.Controls.TabControl.TabControl sender, Tab selectedTab)
    {
    }

    /// <summary>
    /// Refreshes tab headers, then places the tab control in m_phContent and forces its child
    /// controls to be created; clearing first keeps only one tab control in the placeholder.
    /// </summary>
    protected void PerformLoadTabs(bool bAdd)
    {
        this.LoadDefaultTabHeaders();

        this.m_phContent.Controls.Clear();
        this.m_phContent.Controls.Add(this.TabControl);
        // Forces the tab control to build its children now instead of later in the page cycle.
        this.TabControl.DoEnsureChildControls();
    }

    /// <summary>
    /// The CSS class is set only if the tab control was created in this request; the overview never
    /// creates it.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        if (null != this.m_TabControl)
        {
            this.m_TabControl.CssClass = CSS_CLASS_TAB_CONTROL;
        }

        base.OnPreRender(e);
    }

    /// <summary>
    /// Updates enabled tabs and the page icon and header text for the selected tab; called when
    /// tabs are built and after saving.
    /// </summary>
    protected override void LoadDefaultTabHeaders()
    {
        // While adding, the contacts and feeds tabs follow their wizard flags, so they stay
        // disabled until earlier steps are passed.
        if (CurrentAction == StandardPageActions.add)
        {
            this.TabContacts.Enabled = this.ContactsAddEnabled;
            this.TabFeeds.Enabled = this.TabFeedsEnabled;
        }

        // Compared by instance, so TabDetails must be the same object that was added to the tab
        // control.
        if (this.TabControl.SelectedTab == this.TabDetails)
        {
            this.PageIconPath = "~/images/Tabs/preferences_32.png";

            string strHeaderTitle = null;

            if (this.CurrentAction == StandardPageActions.add)
            {
                if (!Registering)
                {
                    strHeaderTitle = UserMessages.HEADER_TEXT_SUBSCRIPTION_USER_ADD;
                }
                else
                {
                    strHeaderTitle = UserMessages.HEADER_TEXT_SUBSCRIPTION_USER_ADD_OWN;
                }
            }
            else
            {
                strHeaderTitle = UserMessages.HEADER_TEXT_SUBSCRIPTION_USER_DETAILS;
                // A user viewing their own record gets the "own" header text.
                if (User.MMIdentity.ID == this.CurrentID)
                {
                    strHeaderTitle = UserMessages.HEADER_TEXT_SUBSCRIPTION_USER_DETAILS_OWN;
                }
            }

            SetSiteHeader(this.m_phPageHeader, strHeaderTitle, PageHeaderInfoType.Info);
        }
        else if (this.TabControl.SelectedTab == this.TabContacts)
        {
            this.PageIconPath = "~/images/Tabs/mail_write_32.png";

            if (this.Registering)
            {
                SetSiteHeader(this.m_phPageHeader, UserMessages.HEADER_TEXT_SUBSCRIPTION_USER_CONTACT_ADDRESS_OWN_REG, PageHeaderInfoType.Info);
            }
            else
            {
                SetSiteHeader(this.m_phPageHeader, UserMessages.HEADER_TEXT_SUBSCRIPTION_USER_CONTACT_ADDRESS, PageHeaderInfoType.Info);
                if (User.MMIdentity.ID == this.CurrentID)
                {
                    SetSiteHeader(this.m_phPageHeader, UserMessages.HEADER_TEXT_SUBSCRIPTION_USER_CONTACT_ADDRESS_OWN, PageHeaderInfoType.Info);
                }
            }
        }
        else if (this.TabControl.SelectedTab == this.TabFeeds)
        {
            this.PageIconPath = "~/images/Subscriptions/notification_feed_32.png";

            SetSiteHeader(this.m_phPageHeader, UserMessages.PROFILE_FEED_HEADER, PageHeaderInfoType.Info);
        }
    }

    /// <summary>
    /// Saves the password typed on the tab being left before the base navigation, so PreRender can
    /// put it back when the details tab is shown again.
    /// </summary>
    protected override void AfterNavigateTabs(int iTabIndex, int iOldTabIndex, bool bValidation)
    {
        SaveEnteredPassword(iOldTabIndex, this.textPassword.Text);

        base.AfterNavigateTabs(iTabIndex, iOldTabIndex, bValidation);

        // Tab 2 is the feeds tab; rebinding there makes the grid call OnSelecting for fresh data.
        if (iTabIndex == 2)
        {
            this.m_gridOverview.DataBind();
        }
    }

    /// <summary>
    /// Event Handler
    /// </summary>
    protected override void OnNavigateTabs(int iTabIndex, bool bValidation)
    {
    }

    #endregion

    #region Events
    /// <summary>
    /// Event Handler
    /// </summary>
    protected void m_TabControl_TabClicked(object sender, ExtendedTabControl.TabClickedEventArgs eventArgs)
    {
        // A tab change happens only when the current tab passes validation.
        if (this.DoCurrentTabValidation())
        {
            // Going back from contacts to details navigates with validation off.
            if (eventArgs.TabIndex == 0 && this.TabControl.SelectedTabIndex == 1)
            {
                this.NavigateTabs(eventArgs.TabIndex, false);
            }
            else
            {
                this.NavigateTabs(eventArgs.TabIndex);
            }
        }
    }

    /// <summary>
    /// Event Handler
    /// </summary>
    protected void m_TabControl_TabControlsCreated(object sender, EventArgs e)
    {
        // Edit and add get the same details action bar.
        if (this.CurrentAction == StandardPageActions.edit)
        {
            this.InitCustomPageMenu();
        }
        else if (this.CurrentAction == StandardPageActions.add)
        {
            this.InitCustomPageMenu();
        }
    }

    /// <summary>
    /// Joins the invalid characters with single spaces for the error message. Example: { ';' }
    /// gives ";" and { ';', ',' } gives "; ,".
    /// </summary>
    private string InvalidCharsToString()
    {
        string strInvalidChars = "";
        foreach (char invalidChar in m_arrayInvalidProfnameChars)
        {
            if (strInvalidChars.Length > 0)
            {
                strInvalidChars += " ";
            }

            strInvalidChars += invalidChar.ToString();
        }

        return strInvalidChars;
    }

    /// <summary>
    /// Only marks the name invalid; a valid name leaves args.IsValid at its default of true.
    /// </summary>
    protected void m_customValidateNameChars_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // Any occurrence of one of the invalid characters, anywhere in the name, fails validation.
        if (this.textName.Text.IndexOfAny(this.m_arrayInvalidProfnameChars) != -1)
        {
            (source as CustomValidator).ErrorMessage = string.Format(UserMessages.ERROR_USERNAME_INVALID_CHARS, InvalidCharsToString());
            (source as CustomValidator).ToolTip = (source as CustomValidator).ErrorMessage;
            args.IsValid = false;
        }
    }

    /// <summary>
    /// Requires the current password when a subscription user changes their own password in edit
    /// mode, unless the stored password was preset empty by an administrator.
    /// </summary>
    protected void m_validatorCurrentPwdRequired_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (this.CurrentAction != StandardPageActions.edit)
        {
            return;
        }

        // All conditions must hold: a new password other than the DEFAULT_PWD placeholder, the
        // identity editing itself as a subscription user, the current password box shown, and the
        // user row loaded.
        if (textPassword.Visible
                && !string.IsNullOrEmpty(this.textPassword.Text)
                && this.textPassword.Text.Equals(DEFAULT_PWD) == false
                && MMIdentity.UserInfo.IsSubscriptionUser
                && MMIdentity.ID == CurrentID
                && textPasswordCurrent.Visible
                && m_currentUser != null)
        {
            bool bAdminPreset = false;
            // Empty or equal to the hash of an empty password for this ID means an administrator
            // preset, so no current password is needed.
            if (string.IsNullOrEmpty(m_currentUser.Password)
                    || (!string.IsNullOrEmpty(m_currentUser.Password)
                        && m_currentUser.Password.Equals(CryptHelper.ComputeHash(m_currentUser.ID, string.Empty))))
            {
                bAdminPreset = true;
            }

            // Example: a user with a real stored password who types a new one but leaves the
            // current password empty fails here.
            if (bAdminPreset == false
                    && this.textPasswordCurrent.Text.Length == 0)
            {
                args.IsValid = false;
            }
        }
    }

    /// <summary>
    /// Checks password strength only on the details tab, for a real new password, and only after
    /// the other password validators passed, so the user sees one message at a time.
    /// </summary>
    protected void m_validatePWDStrength_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (this.CurrentAction != StandardPageActions.add && this.CurrentAction != StandardPageActions.edit)
        {
            return;
        }

        // Other tabs do not post the password fields, so the check is skipped there.
        if (this.m_TabControl.SelectedTabIndex != 0)
        {
            return;
        }

        // check pwd required:
        if (string.IsNullOrEmpty(this.textPassword.Text))
        {
            return;
        }

        // Relies on the other password validators having already run in this validation pass.
        if (!this.m_validatorCurrentPwdRequired.IsValid)
        {
            return;
        }

        if (!this.m_customValidatorCurrentPwd.IsValid)
        {
            return;
        }

        if (!this.m_requiredPassword.RequiredValidator.IsValid)
        {
            return;
        }

        // The placeholder means the password is unchanged, so there is nothing to check.
        if (this.textPassword.Text.Equals(DEFAULT_PWD))
        {
            return;
        }

        // PasswordManager sets args and the validator's message from its complexity rules.
        PasswordManager.ValidatePWD(source, args, this.textPassword.Text);
    }   // protected void m_validatePWDStrength_ServerValidate(object source, ServerValidateEventArgs args)

    /// <summary>
    /// Compares the hash of the typed current password with the hash stored for this user; only in
    /// edit mode and only when the box is shown and filled.
    /// </summary>
    protected void m_customValidatorCurrentPwd_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (this.CurrentAction != StandardPageActions.edit)
        {
            return;
        }

        if (textPasswordCurrent.Visible
                && textPasswordCurrent.Text.Length > 0)
        {
            using (EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter adapter = new EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter())
            {
                // The hash is computed for CurrentID, the same ID used to store the user's
                // password.
                string hashofCurrentPwd    = CryptHelper.ComputeHash(CurrentID, textPasswordCurrent.Text, false);

                string pwOfUserFromDatabase = adapter.GetProfilePasswordByID(CurrentID);
                if (!pwOfUserFromDatabase.Equals(hashofCurrentPwd))
                {
                    args.IsValid = false;   // password does not match
                }
            }
        }
    }   // protected void m_customValidatorCurrentPwd_ServerValidate(object source, ServerValidateEventArgs args)

    /// <summary>
    /// Requires a user name that no account uses yet. When adding, any match fails. When editing, a
    /// name that differs from the stored one only by case or surrounding spaces is accepted without
    /// a query.
    /// </summary>
    protected void m_customValidateNameUnique_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // While adding, the trimmed name must not match any existing account.
        if (CurrentAction == StandardPageActions.add)
        {
            EAPortal.Data.MMEATableAdapters.AccountsTableAdapter accountsAdapter =
                new EAPortal.Data.MMEATableAdapters.AccountsTableAdapter();

            int iRows = int.Parse(accountsAdapter.GetAccountCountByName(textName.Text.Trim()).ToString());
            if (iRows > 0)
            {
                args.IsValid = false;
            }

            return;
        }

        // StandardPageActions.edit
        string strOldName = this.CurrentName;
        strOldName = strOldName.Trim();

        // Example: stored "Alice" and typed "alice " compare equal, so validation is skipped;
        // "Alicia" is checked against the accounts table.
        string newName = this.textName.Text.Trim();
        if (newName.Equals(strOldName, StringComparison.InvariantCultureIgnoreCase))
        {
            return; // saved name was not changed: skip validation!
        }

        EAPortal.Data.MMEATableAdapters.AccountsTableAdapter cizAccountsAdapter =
                new EAPortal.Data.MMEATableAdapters.AccountsTableAdapter();

        int iRows1 = int.Parse(cizAccountsAdapter.GetAccountCountByName(newName).ToString());

        if (iRows1 > 0)
        {
            args.IsValid = false;
        }
    }

    private bool IsInternalSubscriptionUser(EAPortal.Data.MMEA.SubscriptionUsersRow drUser)
    {
        return this.m_currentUser.IsStatusNull() == false
                && (this.m_currentUser.Status & (int)Evtaria.Models.Feeds.SubscriptionUserStatus.Internal) == (int)Evtaria.Models.Feeds.SubscriptionUserStatus.Internal;
    }

    /// <summary>
    /// Validates the selected tab's group: details on tab 0, contacts plus the media chain address
    /// check on tab 1; the feeds tab passes without checks. On failure the header lists the errors
    /// and false is returned.
    /// </summary>
    protected override bool DoCurrentTabValidation()
    {
        if (this.TabControl.SelectedTabIndex == 0)
        {
            Page.Validate("ValidateDetails");
        }
        else if (this.TabControl.SelectedTabIndex == 1)
        {
            Page.Validate("ValidateContacts");

            // A media chain without the required addresses fails with its own header message and
            // does not reach the validator summary below.
            if (!this.CheckMediaChainAddresses(this.MediaChainMediaInfos))
            {
                this.SetSiteHeader(m_phPageHeader, UserMessages.MEDIA_TYPE_ADDRESS_REQUIRED, PageHeaderInfoType.Error);
                return false;
            }
        }
        else
        {
            return true;
        }

        // Page.IsValid covers the group validated above; validators outside that group keep their
        // default valid state.
        if (!Page.IsValid)
        {
            string errorMessage = BuildValidationErrorMessageString();
            SetSiteHeader(m_phPageHeader, errorMessage, PageHeaderInfoType.Error, StringTable.ERROR_VALIDATION_HEADER_TITLE);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Edit saves in place; add creates the user and then opens it for editing.
    /// </summary>
    protected void OnSaveClicked()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            this.SaveClicked();
        }
        else if (CurrentAction == StandardPageActions.add)
        {
            this.SaveAddClicked(false);
        }
    }

    /// <summary>
    /// Editing saves and then leaves through OnBackClicked; adding creates the user and redirects
    /// to the overview.
    /// </summary>
    protected void OnSaveCloseClicked()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            this.SaveClicked();
            this.OnBackClicked();
        }
        else if (CurrentAction == StandardPageActions.add)
        {
            this.SaveAddClicked(true);
        }
    }

    /// <summary>
    /// Moves the add wizard forward one tab after validating the current one; from the feeds tab
    /// nothing happens.
    /// </summary>
    protected void OnNextClicked()
    {
        if (!this.DoCurrentTabValidation())
        {
            return;
        }

        // Passing the details tab unlocks the contacts tab.
        if (TabControl.SelectedTabIndex == 0)
        {
            ContactsAddEnabled = true;
        }

        // Only tabs 0 and 1 have a next tab, and only while adding.
        if (this.TabControl.SelectedTabIndex == 0 || this.TabControl.SelectedTabIndex == 1)
        {
            if (CurrentAction == StandardPageActions.add)
            {
                this.NavigateTabs(this.TabControl.SelectedTabIndex + 1);
                return;
            }
        }
    }

    /// <summary>
    /// Registering visitors and identities with SecurityLevel 5 go to the home page; everyone else
    /// returns to the overview.
    /// </summary>
    protected void OnBackClicked()
    {
        if (this.Registering || MMIdentity.Current.SecurityLevel == 5)
        {
            UrlManager.RedirectToHomePage();
            return;
        }

        UrlManager.Redirect(@"SubscriptionUsers.aspx");
    }

    /// <summary>
    /// Creates a new user from all tabs. Registration signs the name through Membership and
    /// redirects with saved=1; otherwise the browser goes to the new user's edit page, or to the
    /// overview when bRedirectToOverview is true.
    /// </summary>
    private void SaveAddClicked(bool bRedirectToOverview)
    {
        // Stored before validation so a failed validation can still restore the typed password in
        // PreRender.
        this.SaveEnteredPassword(this.m_TabControl.SelectedTabIndex, this.textPassword.Text);

        if (!this.DoCurrentTabValidation())
        {
            return;
        }

        try
        {
            try
            {
                // Checked again here because Save can be pressed on a tab where
                // DoCurrentTabValidation did not run the address check.
                if (!this.CheckMediaChainAddresses(this.MediaChainMediaInfos))
                {
                    this.SetSiteHeader(m_phPageHeader, UserMessages.MEDIA_TYPE_ADDRESS_REQUIRED, PageHeaderInfoType.Error);
                    return;
                }

                int iMediaChainItems;
                // GetPassword reads the password for the selected tab; null becomes empty so
                // Membership.ValidateUser gets a string.
                string strPassword = this.GetPassword(this.m_TabControl.SelectedTabIndex, this.textPassword);
                if (strPassword == null)
                {
                    strPassword = string.Empty;
                }

                // DatabaseInsertUser returns the new user's ID.
                int iRecord = this.DatabaseInsertUser(out iMediaChainItems);

                bool bUserCreatedOK = true;

                if (this.Registering)
                {
                    int createdUserID;

                    // Activate the created account
                    using (EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter adapterProfiles = new EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter())
                    {
                        // The row is read back by the new ID to get the stored user name for
                        // Membership.ValidateUser with the plain password.
                        EAPortal.Data.MMEA.SubscriptionUsersRow user = adapterProfiles.GetDataByID(iRecord)[0];
                        Membership.ValidateUser(user.UserName, strPassword);
                        createdUserID = user.ID;
                    }

                    if (bUserCreatedOK)
                    {
                        // Recording ok message in session
                        string newUrl = UrlManager.GetMySubscriptionsURL(true, createdUserID);
                        // The success message links to the new user's subscriptions page through
                        // an anchor built around the message text.
                        string message = string.Format(UserMessages.OK_DATA_ADDED_SUBSCRIPTION_USER, string.Format(@"<a href='{0}' class='lightLink'>", newUrl), "</a>");
                        SaveMessageInSession(message, PageHeaderInfoType.StatusOK);
                    }

                    // register=1&saved=1 makes OnInit take the base path and OnActionAdd switch to
                    // the empty view.
                    UrlManager.Redirect(@"SubscriptionUsers.aspx?register=1&saved=1");
                }
                else
                {
                    // The message is kept in the session because the request ends with a redirect.
                    SaveMessageInSession(UserMessages.OK_DATA_ADDED, PageHeaderInfoType.StatusOK);

                    // The edit URL carries subaction=added besides the action and the new ID.
                    List<RequestParam> listRequestParams = new List<RequestParam>();
                    listRequestParams.Add(new RequestParam(RequestParam.ReqParams.action, StandardPageActions.edit.ToString()));
                    listRequestParams.Add(new RequestParam(RequestParam.ReqParams.id, iRecord.ToString()));
                    listRequestParams.Add(new RequestParam(RequestParam.ReqParams.subaction, @"added"));
                    string strNewUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl(listRequestParams);

                    if (bRedirectToOverview)
                    {
                        // Response.Redirect ends the request by raising ThreadAbortException,
                        // which the catch below swallows.
                        Response.Redirect(@"SubscriptionUsers.aspx");
                    }
                    else
                    {
                        UrlManager.Redirect(strNewUrl);
                    }
                }
            }
            catch (Evtaria.Web.Security.SecurityException)
            {
                // OnActionPageLoad den Fehler auslösen lassen.
                this.OnActionPageLoad(this, new EventArgs());
                return;
            }
            catch (WebUIException webUIEx)
            {
                throw webUIEx;
            }
            catch (OdbcException DBex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, DBex);
                throw webUIEx;
            }
            catch (System.Threading.ThreadAbortException)
            {
                return; // thrown on redirect
            }
            catch (Exception ex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, ex);
                throw webUIEx;
            }
        }   // try
        catch (WebUIException ex)
        {
            this.SetSiteHeader(m_phPageHeader, ex.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Saves an edited user: validation, permission split, address check, update, identity refresh,
    /// reload of the row and media chain, then OnActionEdit rechecks rights; errors are stored in
    /// the session.
    /// </summary>
    private void SaveClicked()
    {
        // Stored before validation so PreRender can restore the typed password if validation
        // fails.
        SaveEnteredPassword(m_TabControl.SelectedTabIndex, textPassword.Text);
        if (!DoCurrentTabValidation())
        {
            return;
        }

        // Kept because CurrentID is read again after the update and by OnActionEdit at the end.
        int oldID = CurrentID;
        try
        {
            try
            {
                bool bOK = true;
                bool bUpdateOnlyOwnAccessableProps = false;

                // Both flags come from the same permission check.
                bool bValidationDetailsPermission = ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE);
                bool bValidationContactsPermission = ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE);

                // A subscription user editing their own account without edit rights is refused.
                if (MMIdentity.UserInfo.IsSubscriptionUser && MMIdentity.ID == CurrentID && (!bValidationDetailsPermission && !bValidationContactsPermission))
                {
                    throw new Evtaria.Web.Security.SecurityException();
                }
                else if (bValidationDetailsPermission && !bValidationContactsPermission)
                {
                    // With details rights but no contacts rights, only the user's own accessible
                    // properties are updated.
                    bUpdateOnlyOwnAccessableProps = true;
                }

                // The address check runs here as well because Save can be pressed on any tab.
                if (!CheckMediaChainAddresses(MediaChainMediaInfos))
                {
                    SetSiteHeader(m_phPageHeader, UserMessages.MEDIA_TYPE_ADDRESS_REQUIRED, PageHeaderInfoType.Error);
                    return;
                }

                int iMediaChainItems;
                // Zero affected rows counts as a failed update.
                if (DatabaseUpdateUser(oldID, bUpdateOnlyOwnAccessableProps, out iMediaChainItems) == 0)
                {
                    throw new WebUIException(WebUIException.MMErrors.DatabaseUpdateFailed);
                }

                // A subscription user who renames themselves gets the signed-in identity refreshed
                // with the new name.
                if (MMIdentity.ID == oldID && MMIdentity.UserInfo.IsSubscriptionUser)
                {
                    (Membership.Provider as MembershipProviderEA).RefreshCurrentIdentity(textName.Text);
                }

                // Clearing the cache makes InitCurrentData read the updated row from the database.
                m_tableCurrentItem = null;
                InitCurrentData();                  // reload data
                // Tells m_mediaPos_DataBinding to use the saved positions instead of the posted
                // ones.
                m_bSaved = true;

                // Rebinds the media chain from the reloaded row.
                LoadMediaChainDetails(m_currentUser);

                string strNewName = textName.Text;
                // The header shows the new user name typed in the form.
                this.HeaderTitle = strNewName;

                LoadDefaultTabHeaders();
                if (bOK)
                {
                    SetSiteHeader(m_phPageHeader, UserMessages.OK_DATA_UPDATED, PageHeaderInfoType.StatusOK);
                }
            }
            catch (Evtaria.Web.Security.EnterpriseAlert.AuthenticationException authEx)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, authEx);
                throw webUIEx;
            }
            catch (Evtaria.Web.Security.SecurityException secEx)
            {
                // A wrong password keeps the user on the page with a message; other security
                // errors go through OnActionPageLoad and skip the final OnActionEdit.
                if (secEx.ErrorType == WebUIException.MMErrors.InvalidPassword)
                {
                    SaveMessageInSession(UserMessages.HEADER_TEXT_USER_WRONG_PASSWORD, PageHeaderInfoType.Error);
                }
                else
                {
                    // OnActionPageLoad den Fehler auslösen lassen.
                    OnActionPageLoad(this, new EventArgs());
                    return;
                }
            }
            catch (WebUIException webUIEx)
            {
                throw webUIEx;
            }
            catch (OdbcException DBex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.DatabaseUpdateFailed, DBex);
                throw webUIEx;
            }
            catch (Exception ex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, ex);
                throw webUIEx;
            }
        }   // try
        catch (Evtaria.Web.Security.SecurityException secEx)
        {
            throw secEx;
        }
        catch (WebUIException ex)
        {
            // Errors go into the session and are shown after OnActionEdit below.
            SaveMessageInSession(ex.Message, PageHeaderInfoType.Error);
        }

        // Runs after success and after wrapped errors, so edit rights are checked again for the
        // same user ID.
        this.OnActionEdit(oldID);
    }

    private string GetMailToString(string strText)
    {
        strText = strText.Replace("\\r\\n", "\r\n");
        strText = strText.Replace(" ", "AA");
        strText = strText.Replace("®", "(R)");

        strText = strText.Replace("ä", "ae");
        strText = strText.Replace("ö", "oe");
        strText = strText.Replace("ü", "ue");

        strText = Server.UrlEncode(strText);
        strText = strText.Replace("AA", " ");
        return strText;
    }

    /// <summary>
    /// Get the current user's full name
    /// </summary>
    private string GetCurrentUserDisplayName()
    {
        // Subscription Users in Edit Mode
        if (this.m_currentUser != null)
        {
            // In edit mode the stored Name is preferred, then the UserName.
            return !string.IsNullOrEmpty(this.m_currentUser.Name) ? this.m_currentUser.Name : this.m_currentUser.UserName;
        }

        // Subscription Users in Add Mode
        if (this.textFullName != null && !string.IsNullOrEmpty(this.textFullName.Text))
        {
            // In add mode the typed full name is used.
            return this.textFullName.Text;
        }

        // Falls back to HeaderTitle when neither a row nor a typed full name exists.
        return this.HeaderTitle;
    }

    /// <summary>
    /// Writes all form and media chain values into the stored row of user nID and returns the
    /// affected row count. A new password is hashed with nID; a blank one keeps the stored hash.
    /// Full name, and e-mail when EmailRequired, must be non-blank; afterwards dynamic addresses
    /// and tenants are saved.
    /// </summary>
    private int DatabaseUpdateUser(int nID, bool bUpdateOnlyOwnAccessableProps, out int iMediaChainItems)
    {
        using (EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter adapterProfiles = new EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter())
        {
            // The original user name from ViewState is passed together with the new one to
            // CheckNameForUpdate.
            var origUsername = (string)this.ViewState[VIEWSTATE_KEY_OLDNAME];
            var userName = textName.Text != null ? textName.Text.Trim() : textName.Text;

            // Runs before any field is written, so any exception it raises stops the update.
            adapterProfiles.CheckNameForUpdate(origUsername, userName);

            // GetPassword gives the typed value for the selected tab; null and empty both keep the
            // stored password.
            string passwordHash = this.GetPassword(this.m_TabControl.SelectedTabIndex, this.textPassword);
            if (passwordHash == null)
            {
                passwordHash = "";
            }

            // process the passwd (only if it was changed)
            if (!string.IsNullOrEmpty(passwordHash))
            {
                // ProfilePasswordVersion 2 and above
                // if existing sub. user is edited with the wrong password, overwriting current password fails silently, no info/error message
                passwordHash = CryptHelper.ComputeHash(nID, passwordHash);

                // When the editing identity lacks edit permission, the current password row is
                // made visible.
                if (User.MMIdentity.UserInfo.IsSubscriptionUser && User.MMIdentity.ID == CurrentID && !ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE)
                    || !ValidatePermission(PermissionTypes.EditSubscriptionUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    m_trPwdCurrent.Visible = true;
                    labelPasswordCurrent.Visible = true;
                    textPasswordCurrent.Visible = true;
                }
            }

            string description = textDescription.Text;
            string address = textAddress.Text;
            string fullName = textFullName.Text != null ? textFullName.Text.Trim() : textFullName.Text;

            // The phone number is the VTS address for Work; the other numbers and the e-mail
            // address come from their media types in the chain.
            string mobileNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.MobilePhone, this.MediaChainMediaInfos),
                phoneNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(MediaChannelManager.GetContactMediaAddress(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, "Work"), this.MediaChainMediaInfos),
                faxNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.Fax, this.MediaChainMediaInfos),
                pagerNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.Pager, this.MediaChainMediaInfos),
                mail = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.Email, this.MediaChainMediaInfos);

            // Also returns the number of chain items through iMediaChainItems.
            string mediaChainComplString = this.m_contactMediaManager.GetMediaChainCompleteString(out iMediaChainItems, this.MediaChainMediaInfos);

            // Whitespace-only full names are rejected as well.
            if (string.IsNullOrEmpty(fullName) || fullName.Trim().Length == 0)
            {
                throw new WebUIException(UserMessages.ERROR_FULLNAME_REQUIRED);
            }

            // E-mail becomes mandatory under the EmailRequired rules.
            if (this.EmailRequired)
            {
                if (string.IsNullOrEmpty(mail) || mail.Trim().Length == 0)
                {
                    throw new WebUIException(UserMessages.ERROR_EMAIL_ADDRESS_REQUIRED);
                }
            }

            // A fresh row is read so only the fields assigned below change.
            EAPortal.Data.MMEA.SubscriptionUsersRow subscriptionUserRow = adapterProfiles.GetDataByID(nID)[0];
            subscriptionUserRow.UserName = userName;
            // The password column is written only for a new password.
            if (!string.IsNullOrEmpty(passwordHash))
            {
                subscriptionUserRow.Password = passwordHash;
            }
            subscriptionUserRow.Name = fullName;
            subscriptionUserRow.MobileNumber = mobileNumber;
            subscriptionUserRow.PhoneNumber = phoneNumber;
            subscriptionUserRow.FaxNumber = faxNumber;
            subscriptionUserRow.EmailAddress = mail;
            // Address and description pass through GetText with limits of 1000 and 255.
            subscriptionUserRow.Address = GetText(address, 1000);
            subscriptionUserRow.PagerNumber = pagerNumber;
            subscriptionUserRow.Description = GetText(description, 255);
            subscriptionUserRow.MediaChain = mediaChainComplString;

            // The number of affected rows is returned to SaveClicked, which treats 0 as failure.
            int nRecordsAffected = adapterProfiles.Update(subscriptionUserRow);

            // Dynamic addresses and tenants are written after the row update, using the same user
            // ID.
            this.UpdateDynamicAddressFields(nID);
            TenantSelectionManager.SaveTenants(nID, EntityTypes.User, this.m_pcTenants, false);

            return nRecordsAffected;
        }
    }

    /// <summary>
    /// Inserts a new user and returns its ID. The row is first inserted with an empty password,
    /// since the hash needs the new record ID; the hashed password, dynamic addresses and tenants
    /// are written afterwards.
    /// </summary>
    private int DatabaseInsertUser(out int iMediaChainItems)
    {
        string username = textName.Text;
        // A null password becomes empty and is still hashed below.
        string passwordHash = GetPassword(this.m_TabControl.SelectedTabIndex, textPassword);
        if (passwordHash == null)
        {
            passwordHash = "";
        }

        // Description and address are limited through GetText before the insert.
        string description = GetText(textDescription.Text, 255);
        string address = GetText(textAddress.Text, 1000);
        string fullName = textFullName.Text;

        string mobileNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.MobilePhone, this.MediaChainMediaInfos),
            phoneNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(MediaChannelManager.GetContactMediaAddress(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, "Work"), this.MediaChainMediaInfos),
            faxNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.Fax, this.MediaChainMediaInfos),
            pagerNumber = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.Pager, this.MediaChainMediaInfos),
            mail = this.m_contactMediaManager.GetMediaChainMediaTypeValue(Evtaria.Common.Definitions.MediaType.MediaTypes.Email, this.MediaChainMediaInfos);

        string mediaChainComplString = this.m_contactMediaManager.GetMediaChainCompleteString(out iMediaChainItems, this.MediaChainMediaInfos);

        using (EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter adapter = new EAPortal.Data.MMEATableAdapters.SubscriptionUsersTableAdapter())
        {
            // password is stored hashed in db
            int iRecord = adapter.InsertUser(username, "", fullName, address, phoneNumber, mobileNumber, mail, pagerNumber, faxNumber, mediaChainComplString, null, null, description, this.EmailRequired);

            // The hash uses the new record ID, so it can only be computed after the insert.
            passwordHash = CryptHelper.ComputeHash(iRecord, passwordHash);
            // Password für den Benutzer setzen.
            SubscriptionProfileDataManager.UpdatePWD(iRecord, passwordHash);

            // Dynamic addresses are stored per media type, site and device for the new ID.
            this.UpdateDynamicAddressFields(iRecord);

            // Tenants setzen
            TenantSelectionManager.SaveTenants(iRecord, EntityTypes.User, this.m_pcTenants, true);
            return iRecord;
        }
    }

    /// <summary>
    /// Stores each dynamic contact address of the bound media chain for a user; needs the repeater
    /// DataSource set by LoadMediaChainDetails.
    /// </summary>
    private void UpdateDynamicAddressFields(int iUserId)
    {
        MediaChainMediaTypeInfo[] infos = this.m_repeaterMediaChain.DataSource as MediaChainMediaTypeInfo[];

        foreach (MediaChainMediaTypeInfo info in infos)
        {
            // Non-dynamic values are saved with the user row instead.
            if (info.IsDynamic)
            {
                var address = info.Value;

                MediaDataManager.UpdateSubscriptionUserContactAddress(iUserId,
                    MediaType.MediaTypesToString(info.MediaType),
                    info.Site,
                    info.Device,
                    address);
            }
        }

    }

    /// <summary>
    /// E-mail is required when self-registering, or when an identity with SecurityLevel 5 edits a
    /// non-internal user who already has a non-empty e-mail address. Example: such an identity
    /// editing an internal user gets false.
    /// </summary>
    private bool EmailRequired
    {
        get
        {
            if ((CurrentAction == StandardPageActions.add && Registering)
                    || (CurrentAction == StandardPageActions.edit && MMIdentity.Current != null && MMIdentity.Current.SecurityLevel == 5
                        && m_currentUser != null && m_currentUser.IsInternal() == false && this.m_currentUser.IsEmailAddressNull() == false && string.IsNullOrEmpty(this.m_currentUser.EmailAddress) == false))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Rebuilds the media chain for a user, or for a new one when user is null. The repeater is
    /// bound with fresh data, and on postback the posted values are copied back into the infos so
    /// edits are not lost.
    /// </summary>
    private void LoadMediaChainDetails(EAPortal.Data.MMEA.SubscriptionUsersRow user)
    {
        // A new manager is created each time so its default type matches EmailRequired at this
        // moment.
        this.m_contactMediaManager = new MediaChainManager();
        if (this.EmailRequired)
        {
            this.m_contactMediaManager.DefaultMediaChainMediaType = MediaType.MediaTypes.Email;
        }
        else
        {
            this.m_contactMediaManager.DefaultMediaChainMediaType = MediaType.MediaTypes.Unknown;
        }

        // The same EmailRequired flag is passed so the chain marks e-mail consistently with the
        // default.
        List<MediaChainMediaTypeInfo> infos = this.m_contactMediaManager.GetMediaChainMediaTypeInfos(user, this.EmailRequired);
        this.m_repeaterMediaChain.DataSource = infos.ToArray();
        this.m_repeaterMediaChain.DataBind();

        // Must follow DataBind, since SetMediaValues uses the edit and position controls attached
        // during data binding.
        if (IsPostBack)
        {
            this.SetMediaValues();
        }
    }

    /// <summary>
    /// Fills the details form on load. Editing stores the original name, fills fields on the first
    /// GET, shows a placeholder password and may open a requested tab; both edit and add then bind
    /// the media chain.
    /// </summary>
    private void CustomPageLoad()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            // Builds the same cleanup script text as CustomPageInit, so the duplicate registration
            // is ignored.
            const string JS_TABLE_EMPTY_TABLE_CLEANUP_BEGIN = "RemoveEmptyTableRows('"; 
            const string JS_TABLE_EMPTY_TABLE_CLEANUP_END = "');";
            string JS_TABLE_EMPTY_TABLE_CLEANUP = JS_TABLE_EMPTY_TABLE_CLEANUP_BEGIN + "USER_PROP_TABLE" + JS_TABLE_EMPTY_TABLE_CLEANUP_END;
            this.Page.ClientScript.RegisterStartupScript(JS_TABLE_EMPTY_TABLE_CLEANUP.GetType(),
                                                            JS_TABLE_EMPTY_TABLE_CLEANUP.GetHashCode().ToString(),
                                                            JS_TABLE_EMPTY_TABLE_CLEANUP,
                                                            true);

            // Stored on every request so DatabaseUpdateUser can pass the original name to
            // CheckNameForUpdate.
            this.ViewState[VIEWSTATE_KEY_OLDNAME] = m_currentUser.UserName;

            // Fields are filled only on a first load so posted edits are not overwritten.
            if (!this.Page.IsPostBack)
            {
                this.textName.Text = m_currentUser.UserName;
                this.textFullName.Text = m_currentUser.Name;

                // Users with an ADInfoGUID get name, description and full name read-only.
                this.textName.Enabled = this.textDescription.Enabled = this.textFullName.Enabled = string.IsNullOrEmpty(m_currentUser.ADInfoGUID);

                // With a stored password, both fields show DEFAULT_PWD; focus clears the field and
                // leaving it empty puts the placeholder back, and the validators treat the
                // placeholder as unchanged.
                if (!string.IsNullOrEmpty(m_currentUser.Password))
                {
                    this.textPassword.Attributes.Add("value", DEFAULT_PWD);
                    this.textPassword.Attributes.Add("onfocus", "this.value=''");
                    this.textPassword.Attributes.Add("onblur", string.Format("if (this.value == '') {{ this.value='{0}'; }}", DEFAULT_PWD));

                    this.textPasswordConfirm.Attributes.Add("value", DEFAULT_PWD);
                    this.textPasswordConfirm.Attributes.Add("onfocus", "this.value=''");
                    this.textPasswordConfirm.Attributes.Add("onblur", string.Format("if (this.value == '') {{ this.value='{0}'; }}", DEFAULT_PWD));
                }

                // Description and address are copied from the row only on the first load.
                this.textDescription.Text = m_currentUser.Description;
                this.textAddress.Text = m_currentUser.Address;

                // A positive selectedTab opens that tab; 0 keeps the details tab.
                int request_tap_index = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.selectedTab);

                if (request_tap_index > 0)
                {
                    this.NavigateTabs(request_tap_index);
                }
            }

            // Set on every load, so the header shows the stored name until a save changes it.
            this.HeaderTitle = this.CurrentName;

            // load Media chain details
            this.LoadMediaChainDetails(m_currentUser);
        }
        else if (CurrentAction == StandardPageActions.add)
        {
            // load Media chain details
            this.LoadMediaChainDetails(null);
        }
    }   // private void CustomPageLoad()

    /// <summary>
    /// Sets up each media chain position dropdown while the repeater binds. The position comes from
    /// the data on a first load or after a save, else from the posted value if it is one of the
    /// dropdown's items, else from ViewState; ViewState keys are the ContactMedia value plus _pos.
    /// </summary>
    protected void m_mediaPos_DataBinding(object sender, EventArgs e)
    {
        MediaChainPositionControl trControl = sender as MediaChainPositionControl;

        MediaChainMediaTypeInfo info = DataBinder.GetDataItem(trControl.NamingContainer) as MediaChainMediaTypeInfo;

        // Read-only positions skip all value selection below.
        trControl.ReadOnly = info.MediaTypePositionReadonly;
        info.MediaPositionControl = trControl;
        info.MediaPositionControl.MediaInfo = info;
        // The channel count depends on whether the edited user is internal; in add mode it is
        // computed as not internal.
        info.MediaPositionControl.PositionCount = this.m_contactMediaManager.GetAvailableMediaChannelCount(false, this.m_currentUser != null && this.m_currentUser.IsInternal());

        if (!trControl.ReadOnly)
        {
            // After a save, m_bSaved forces the stored positions so the dropdowns match the
            // reloaded data.
            if (!this.Page.IsPostBack || this.m_bSaved)
            {
                trControl.InitialSelectedValue = info.MediaTypePosition.ToString();

                SetViewStateString(info.ContactMedia.ToString() + "_pos", trControl.InitialSelectedValue);
            }
            else
            {
                // A posted value outside the dropdown's items is ignored.
                string strFormValue = HttpFormHelper.GetFormValue(trControl.DropDown.ID, trControl.DropDown.ID);
                if (strFormValue != null)
                {
                    if (trControl.DropDown.Items.FindByValue(strFormValue) != null)
                    {
                        trControl.InitialSelectedValue = strFormValue;
                        SetViewStateString(info.ContactMedia.ToString() + "_pos", trControl.InitialSelectedValue);
                    }
                }
                else
                {
                    // Not posted, for example when the contacts tab was not shown: the value saved
                    // in ViewState is used if it is still a valid item.
                    strFormValue = GetViewStateString(info.ContactMedia.ToString() + "_pos");

                    if (trControl.DropDown.Items.FindByValue(strFormValue) != null)
                    {
                        trControl.InitialSelectedValue = strFormValue;
                    }
                }
            }
        }

        // Children are built after the selected value is set.
        trControl.DoEnsureChildControls();
    }

    /// <summary>
    /// Fills the address cell of a media chain row: WebPortal rows get no content, read-only rows a
    /// lock icon plus text, other rows the info's edit control.
    /// </summary>
    protected void m_tdAddressCellDataBinding(object sender, EventArgs e)
    {
        HtmlTableCell tdCell = sender as HtmlTableCell;

        MediaChainMediaTypeInfo info = DataBinder.GetDataItem(tdCell.NamingContainer) as MediaChainMediaTypeInfo;

        if (info.MediaType != MediaType.MediaTypes.WebPortal)
        {
            // Read-only addresses are shown as text with the lock icon and a title tooltip.
            if (info.Readonly)
            {
                HtmlGenericControl divAdInfoImage = new HtmlGenericControl("div");
                divAdInfoImage.Attributes.Add("class", "AddressImg");

                Image imgLock = new Image()
                {
                    ImageUrl = IMAGE_AD_LOCK,
                    ImageAlign = ImageAlign.AbsMiddle,
                    ToolTip = StringTable.TOOLTIP_AD_LOCKED
                };
                imgLock.Style.Add(HtmlTextWriterStyle.MarginRight, "5px");

                divAdInfoImage.Controls.Add(imgLock);

                tdCell.Controls.Add(divAdInfoImage);

                HtmlGenericControl divAdInfoText = new HtmlGenericControl("div");
                divAdInfoText.Attributes.Add("class", "AddressText");
                divAdInfoText.Controls.Add(new LiteralControl(info.InitialValue));
                divAdInfoText.Attributes.Add("title", info.InitialValue);

                tdCell.Controls.Add(divAdInfoText);
            }
            else
            {
                // The text box value is saved before adding the control and written back
                // afterwards, then the default CSS class is applied.
                string strOldValue = null;

                // Save old type from control
                if (info.EditControl is TextBox)
                {
                    strOldValue = (info.EditControl as TextBox).Text;
                }

                tdCell.Controls.Add(info.EditControl);

                // Reset old value of control
                if (info.EditControl is TextBox)
                {
                    (info.EditControl as TextBox).Text = strOldValue;
                    (info.EditControl as TextBox).CssClass = "DefaultTextbox";
                }
            }
        }
    }

    /// <summary>
    /// Uses a separate MediaChainManager, so address binding does not touch m_contactMediaManager.
    /// </summary>
    protected void m_phAddress_DataBinding(object sender, EventArgs e)
    {
        MediaChainManager settings = new MediaChainManager();
        settings.DataBindAddress(sender, e);
    }

    /// <summary>
    /// Passes the bound infos so the manager can build each row.
    /// </summary>
    protected void m_trMediaChainDataBinding(object sender, EventArgs e)
    {
        this.m_contactMediaManager.DataBindTableRowMediaChain(sender, e, this.MediaChainMediaInfos);
    }

    /// <summary>
    /// Adds an info's validators to its row; read-only rows and infos without validators get none,
    /// and null entries are skipped.
    /// </summary>
    protected void m_placeHolderValidatorsDataBinding(object sender, EventArgs e)
    {
        PlaceHolder rowValidators = sender as PlaceHolder;
        MediaChainMediaTypeInfo info = DataBinder.GetDataItem(rowValidators.NamingContainer) as MediaChainMediaTypeInfo;

        if (!info.Readonly && info.Validators != null)
        {
            foreach (Object validator in info.Validators)
            {
                if (validator != null)
                {
                    rowValidators.Controls.Add(validator as Control);
                }
            }
        }
    }   // protected void m_placeHolderValidatorsDataBinding(object sender, EventArgs e)

    /// <summary>
    /// Copies posted form values into the bound infos by control ID, and the positions for editable
    /// position controls.
    /// </summary>
    private void SetMediaValues()
    {
        MediaChainMediaTypeInfo[] infos = this.m_repeaterMediaChain.DataSource as MediaChainMediaTypeInfo[];

        foreach (MediaChainMediaTypeInfo info in infos)
        {
            // Each info's Value comes from the form field named after its edit control.
            info.Value = HttpFormHelper.GetFormValue(info.EditControl.ID, info.EditControl.ID);

            // Read-only position controls keep their bound value.
            if (!info.MediaPositionControl.ReadOnly)
            {
                info.MediaPositionControl.SelectedValue = HttpFormHelper.GetFormValue(info.MediaPositionControl.DropDown.ID, info.MediaPositionControl.DropDown.ID);
            }
        }
    }

    #endregion

    #region Members

    /// <summary>
    /// Tab index 2; created lazily like the other tabs.
    /// </summary>
    private Tab m_tabFeeds = null;

    public Tab TabFeeds
    {
        get
        {
            if (m_tabFeeds == null)
            {
                // ID m_tabFeeds is what InitCustomPageMenu checks to add the feed buttons.
                m_tabFeeds = new Tab(StringTable.MENU_SETUP_SUBSCRIPTION_TAGS, "../images/Subscriptions/notification_feed_16.png", "", new Unit(130, UnitType.Pixel));
                m_tabFeeds.ID = "m_tabFeeds";
                m_tabFeeds.Width = new Unit(145, UnitType.Pixel);
            }
            return m_tabFeeds;
        }
    }

    /// <summary>
    /// Enables the feeds tab while adding; read by LoadDefaultTabHeaders.
    /// </summary>
    private bool TabFeedsEnabled
    {
        get
        {
            return GetStateBool("TabFeedsEnabled", false);
        }
        set
        {
            SetStateBool("TabFeedsEnabled", value);
        }
    }

    /// <summary>
    /// Selected feed tag kept in the session; UpdateActionBar treats a non-empty value as an active
    /// filter.
    /// </summary>
    private string SelectedTag
    {
        get
        {
            // must not be stored in a ViewState! must be globally available...
            return Session["SubscriptionUsers.SelectedTag"] as string;
        }
        set
        {
            Session["SubscriptionUsers.SelectedTag"] = value;
        }
    }

    /// <summary>
    /// Returns the unsubscribe tooltip only when canEdit is false, otherwise an empty string.
    /// </summary>
    protected string GetToolTip(bool canEdit)
    {
        if (!canEdit)
        {
            return StringTable.TOOLTIP_FEED_UNSUBSCRIBE;
        }
        return string.Empty;
    }

    #endregion

    #region Init

    /// <summary>
    /// Restores the feed grid page index in edit mode, preferring PresetPageState over
    /// CurrentPageState; Feeds_PreRender writes the latter.
    /// </summary>
    private void Feeds_Init()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            if (PresetPageState != null)
            {
                m_gridOverview.PageIndex = PresetPageState.PagingIndex;
            }
            else if (CurrentPageState != null)
            {
                m_gridOverview.PageIndex = CurrentPageState.PagingIndex;
            }
        }
    }

    /// <summary>
    /// Records the edited user, feed grid page and tab in edit mode so Feeds_Init can restore them.
    /// </summary>
    private void Feeds_PreRender()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            CurrentPageState.RecordID = CurrentID;
            CurrentPageState.PagingIndex = m_gridOverview.PageIndex;
            CurrentPageState.TabIndex = TabControl.SelectedTabIndex;
            // The appendix carries action=edit and searchText=1 for the page state's return link.
            CurrentPageState.GotoPageAppendix = "&action=edit&searchText=1";
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// A new tag restarts the grid at page 0 and rebinds, which runs OnSelecting with the new tag.
    /// </summary>
    protected void m_titleFeeds_TagSelected(string selectTag)
    {
        SelectedTag = selectTag;
        m_gridOverview.PageIndex = 0;
        m_gridOverview.DataBind();
    }

    /// <summary>
    /// A new search restarts the grid at page 0.
    /// </summary>
    protected void Feeds_OnSearchTextChanged(string searchText)
    {
        m_gridOverview.PageIndex = 0;
        m_gridOverview.DataBind();
    }

    /// <summary>
    /// Resizes the grid pages using the current feed list.
    /// </summary>
    protected void m_titleFeeds_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        m_titleFeeds.OnChangeNumberOfRecords(m_gridOverview, m_listFeeds);
    }

    protected void OnDataBound(object sender, EventArgs e)
    {
        // doesn't work - at the time this event is fired, the paging hasn't been processed yet
    }

    protected void OnPageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // doesn't work - that's probably by design, because it fires *before* the paging is applied
    }

    protected void OnPageIndexChanged(object sender, EventArgs e)
    {
        // don't use the "PageIndexChanged" event, because it doesn't give us the correct index
    }

    /// <summary>
    /// Toggles one feed subscription for the edited user from a grid checkbox: an existing
    /// subscription is deleted, a missing one is inserted; the grid is then rebound.
    /// </summary>
    protected void m_chkSubscribedChanged(object sender, EventArgs e)
    {
        CheckBox chkSubscribed = sender as CheckBox;
        // Ignores senders that are not checkboxes.
        if (chkSubscribed == null)
        {
            return;
        }

        // get the feed sub tag id
        string feedID = chkSubscribed.Attributes["FeedID"];

        if (!string.IsNullOrEmpty(feedID))
        {
            int subTagID;
            // A FeedID that is missing or not an integer changes nothing.
            if (int.TryParse(feedID, out subTagID))
            {
                Subscription sub = SubscriptionsDataManager.GetSubscription(subTagID, EntityTypes.User, m_currentUser.ID);

                // No subscription yet, so one is inserted.
                if (sub == null)
                {
                    // Options depend on who subscribes: an identity that is not a subscription
                    // user gets SubscribedByOtherUser with InheritID set to its own ID; a
                    // subscription user acting on another user gets SubscribedByOtherUser without
                    // InheritID; acting on oneself gives None.
                    SubscriptionOptions options = SubscriptionOptions.None;
                    int? inheritID = null;

                    // if it's not our subscription, create a special subscription for the sub. user (Sub.Option == 1) with an inherited subscription (InheritID)
                    if (!MMIdentity.UserInfo.IsSubscriptionUser)
                    {
                        inheritID = MMIdentity.ID;
                        options = SubscriptionOptions.SubscribedByOtherUser;
                    }
                    else
                    {
                        if (m_currentUser.ID != MMIdentity.ID)  // User managed
                        {
                            options = SubscriptionOptions.SubscribedByOtherUser;
                        }
                    }

                    SubscriptionsDataManager.Insert(subTagID, EntityTypes.User, m_currentUser.ID, options, inheritID);
                }
                else
                {
                    // An existing subscription is removed by its own ID.
                    SubscriptionsDataManager.Delete(sub.ID);
                }

                // Rebinding refreshes the checkbox states through OnSelecting.
                this.m_gridOverview.DataBind();
            }
        }
    }

    /// <summary>
    /// Supplies one page of feeds to the grid's LINQ data source. It computes the effective scope,
    /// fills the tag list with the all-subscribed entry first, applies the selected tag and search
    /// text, and reports the total row count for paging.
    /// </summary>
    protected void OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        UserInfo userInfo = MMIdentity.UserInfo;

        EntityTypes entityType = userInfo != null && userInfo.IsSubscriptionUser ? EntityTypes.User : EntityTypes.User;

        // The view scope stays as overviewScope for the comparison below.
        ScopeTypes? scope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.ViewFeed);
        ScopeTypes scope1 = scope.GetValueOrDefault();
        ScopeTypes? overviewScope = scope;

        int iTagCount = 0;

        // Skip and Take come from the data source, so only the grid's current page is queried.
        QueryListParameters qp = new QueryListParameters(userInfo, scope1, userInfo.IsGlobalAdmin())
        {
            Skip = e.Arguments.StartRowIndex,
            Take = e.Arguments.MaximumRows
        };

        // Search text from the feed title control is passed to the count and list queries.
        string searchText = this.m_titleFeeds.SearchText;

        List<FeedOverviewSubscribeToInfo> result;
        if (entityType == EntityTypes.User)
        {
            // s. comments in overview.aspx.cs
            ScopeTypes? userAccessValidationScope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditEventSource);
            ScopeTypes? adminAccessValidationScope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditEventSource);

            // Starts from the lower of the two EditEventSource scopes.
            scope = RoleManager.GetLowestScope(userAccessValidationScope, adminAccessValidationScope);
            
            // A Team view scope combined with a Tenant edit scope is widened with the
            // ANY_POSITIVE_SCOPE flags; otherwise the higher of edit and view scope is used.
            if (scope1 == ScopeTypes.Team && scope == ScopeTypes.Tenant)
            {
                var currentScope = scope.Value;
                currentScope |= RoleManager.ANY_POSITIVE_SCOPE;
                scope = currentScope;
            }
            else
            {
                scope = RoleManager.GetHighestScope(scope, overviewScope);
            }

            // Tenant IDs selected in the picker on the details tab, or null when none are
            // available.
            int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(this.m_pcTenants)?.ToArray();

            // The flag is true when no tenant is selected. Example: null or an empty list gives
            // true; IDs 3 and 5 give false.
            bool bApplyTenantFilter = tenantIDs == null || !tenantIDs.Any();

            // Tag names of feeds visible in the computed scope; without a scope the list holds
            // only the entry added next.
            var tags = scope != null ? FeedDataManager.GetFeedTags(userInfo.Id, scope.Value, userInfo.IsGlobalAdmin(), tenantIDs, bApplyTenantFilter, this.m_currentUser.ID, EntityTypes.User).Select(t => t.Name).ToList() : new List<string>();
            // The all-subscribed entry always comes first in the tag list.
            tags.Insert(0, StringTable.POLICY_TAGS_ALL_SUBSCRIBED);

            // The list is bound before SelectedTag is read below.
            this.m_titleFeeds.TagList = tags.ToArray();
            this.m_titleFeeds.DataBind();

            // It is possible, that the initial list was replaced with "all of them"...
            // but it is possible that the first entry is selected ("all subscribed")
            var tagName = this.m_titleFeeds.SelectedTag;
            // The all-subscribed entry means no tag filter and a query scope of 0.
            if (tagName == StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
            {
                tagName = null;
                qp.Scope = 0; // only subscriptions
            }

            // Count and page use the same arguments, so TotalRowCount matches the rows paged
            // through.
            iTagCount = scope != null ? FeedDataManager.GetFeedCount(qp, tenantIDs, bApplyTenantFilter, this.m_currentUser.ID, EntityTypes.User, tagName, searchText) : 0;
            m_listFeeds = scope != null ? FeedDataManager.GetFeeds(qp, tenantIDs, bApplyTenantFilter, this.m_currentUser.ID, EntityTypes.User, tagName, searchText).ToList() : new List<SubscriptionTag>();
        }
        else   // if(entityType == EntityTypes.Identity)
        {
            int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(this.m_pcTenants)?.ToArray();

            bool bApplyTenantFilter = tenantIDs == null || !tenantIDs.Any();

            var tags = scope != null ? FeedDataManager.GetFeedTagsSubscriptionUser(userInfo.Id, scope.Value, tenantIDs, bApplyTenantFilter).Select(t => t.Name).ToList() : new List<string>();
            tags.Insert(0, StringTable.POLICY_TAGS_ALL_SUBSCRIBED);

            this.m_titleFeeds.TagList = tags.ToArray();
            this.m_titleFeeds.DataBind();

            // It is possible, that the initial list was replaced with "all of them"...
            // but it is possible that the first entry is selected ("all subscribed")
            var tagName = this.m_titleFeeds.SelectedTag;
            if (tagName == StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
            {
                tagName = null;
                qp.Scope = 0; // only subscriptions
            }

            iTagCount = scope != null ? FeedDataManager.GetFeedCountSubscriptionUser(qp, tenantIDs, bApplyTenantFilter, tagName, searchText) : 0;
            m_listFeeds = scope != null ? FeedDataManager.GetFeedsSubscriptionUser(qp, tenantIDs, bApplyTenantFilter, tagName, searchText).ToList() : new List<SubscriptionTag>();
        }


        // Each feed row becomes a FeedOverviewSubscribeToInfo for the grid.
        result = m_listFeeds != null ? m_listFeeds.Select(ToOverviewInfo).ToList() : new List<FeedOverviewSubscribeToInfo>();

        // The data source needs TotalRowCount to page without loading all rows.
        e.Result = result;
        e.Arguments.TotalRowCount = iTagCount;

        // update information
        m_titleFeeds.UpdatePagingInformation(iTagCount, m_gridOverview.PageIndex);
    }

    /// <summary>
    /// Wraps a feed with the grid, two edit URLs for the feed details page, the edited user's ID
    /// and the tenant filter, in the same shape OnSelecting uses.
    /// </summary>
    private FeedOverviewSubscribeToInfo ToOverviewInfo(SubscriptionTag s)
    {
        int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();
        bool bApplyTenantFilter = tenantIDs == null || !tenantIDs.Any();

        // The second URL passes 2 as an extra argument to GetEditURL.
        return new FeedOverviewSubscribeToInfo(s, m_gridOverview, GetEditURL("SubscriptionFeedDetails.aspx", s.ID), GetEditURL("SubscriptionFeedDetails.aspx", s.ID, 2), EntityTypes.User, this.CurrentID, tenantIDs, bApplyTenantFilter);
    }

    /// <summary>
    /// Subscribes the edited user to all feeds matching the current tag and search, and returns how
    /// many changed; does nothing and returns 0 when the all-subscribed entry is selected.
    /// </summary>
    private int SubscribeToAll()
    {
        string tagName = m_titleFeeds.SelectedTag;
        // Subscribing to the all-subscribed list would change nothing, so 0 is returned at once.
        if (tagName == StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
        {
            return 0;
        }

        UserInfo userInfo = MMIdentity.UserInfo;

        EntityTypes entityType = userInfo != null && userInfo.IsSubscriptionUser ? EntityTypes.User : EntityTypes.User;
        // Scope is computed like OnSelecting, except that when both the view and edit scopes equal
        // ANY_POSITIVE_SCOPE the Team flag is added.
        ScopeTypes? scope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.ViewFeed);

        if (entityType == EntityTypes.User)
        {
            // s. comments in overview.aspx.cs
            ScopeTypes? userAccessValidationScope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditEventSource);
            ScopeTypes? adminAccessValidationScope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditEventSource);

            ScopeTypes? overviewScope = scope;
            scope = RoleManager.GetLowestScope(userAccessValidationScope, adminAccessValidationScope);

            if (overviewScope == RoleManager.ANY_POSITIVE_SCOPE && scope == RoleManager.ANY_POSITIVE_SCOPE)
            {
                scope = scope.Value | ScopeTypes.Team;
            }
            else
            {
                scope = RoleManager.GetHighestScope(scope, overviewScope);
            }
        }

        int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(this.m_pcTenants)?.ToArray();
        bool bApplyTenantFilter = tenantIDs == null || !tenantIDs.Any();

        // SubscribedByOtherUser is used when the edited user is not the acting identity.
        SubscriptionOptions options = (this.m_currentUser.ID != userInfo.Id || entityType != EntityTypes.User ? SubscriptionOptions.SubscribedByOtherUser : SubscriptionOptions.None);

        string searchText = m_titleFeeds.SearchText;

        // Global admin handling is passed only for identities that are not subscription users.
        QueryListParameters qp = new QueryListParameters(userInfo, scope.Value, !userInfo.IsSubscriptionUser && userInfo.IsGlobalAdmin());
        // Rebinding afterwards shows the new subscription states.
        int iChangedCount = entityType == EntityTypes.User ? SubscriptionsDataManager.SubscribeToAll(qp, tenantIDs, bApplyTenantFilter, m_currentUser.ID, EntityTypes.User, options, tagName, searchText) : SubscriptionsDataManager.SubscribeToAllSubscriptionUser(qp, tenantIDs, bApplyTenantFilter, options, tagName, searchText);

        // refresh
        m_gridOverview.DataBind();

        return iChangedCount;
    }

    /// <summary>
    /// Unsubscribes the edited user from all feeds matching the current tag and search; runs only
    /// for the user's own identity or for identities that are not subscription users, and returns 0
    /// otherwise.
    /// </summary>
    private int UnsubscribeFromAll()
    {
        UserInfo userInfo = MMIdentity.UserInfo;

        EntityTypes entityType = userInfo != null && userInfo.IsSubscriptionUser ? EntityTypes.User : EntityTypes.User;

        // Scope is computed the same way as in SubscribeToAll.
        ScopeTypes? scope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.ViewFeed);

        if (entityType == EntityTypes.User)
        {
            // s. comments in overview.aspx.cs
            ScopeTypes? userAccessValidationScope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditEventSource);
            ScopeTypes? adminAccessValidationScope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.EditEventSource);

            ScopeTypes? overviewScope = scope;
            scope = RoleManager.GetLowestScope(userAccessValidationScope, adminAccessValidationScope);

            if (overviewScope == RoleManager.ANY_POSITIVE_SCOPE && scope == RoleManager.ANY_POSITIVE_SCOPE)
            {
                scope = scope.Value | ScopeTypes.Team;
            }
            else
            {
                scope = RoleManager.GetHighestScope(scope, overviewScope);
            }
        }

        int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(this.m_pcTenants)?.ToArray();
        bool bApplyTenantFilter = tenantIDs == null || !tenantIDs.Any();

        // bIdentity is true when the scope is not Self and the acting identity is the edited user.
        bool bIdentity = scope != ScopeTypes.Self && (MMIdentity.UserInfo.EntityType == EntityTypes.User && MMIdentity.ID == m_currentUser.ID);

        // A subscription user acting on someone else gets 0 and no change.
        if (bIdentity || !userInfo.IsSubscriptionUser)
        {
            QueryListParameters qp = new QueryListParameters(userInfo, scope.Value, !userInfo.IsSubscriptionUser && userInfo.IsGlobalAdmin());

            string searchText = m_titleFeeds.SearchText;
            string tagName = m_titleFeeds.SelectedTag;
            // The all-subscribed entry removes the tag filter and sets the query scope to 0, as in
            // OnSelecting.
            if (tagName == StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
            {
                tagName = null;
                qp.Scope = 0;
            }

            int iChangedCount = entityType == EntityTypes.User ? SubscriptionsDataManager.UnsubscribeFromAll(qp, tenantIDs, bApplyTenantFilter, this.m_currentUser.ID, EntityTypes.User, bIdentity, tagName, searchText) : SubscriptionsDataManager.UnsubscribeFromAllSubscriptionUser(qp, tenantIDs, bApplyTenantFilter, bIdentity, tagName, searchText);

            // refresh
            m_gridOverview.DataBind();
            return iChangedCount;
        }

        // Reached only when the permission branch above is skipped.
        return 0;
    }
    #endregion
    #endregion

    #region SearchPanelMethods

    /// <summary>
    /// On search text changed
    /// </summary>
    public string SearchText
    {
        // Search text kept in the session so paging and returning from details keep the search.
        get
        {
            // must not be stored in a ViewState! must be globally available...
            return Session["SubscriptionUsers.SearchText"] as string;
        }

        set
        {
            Session["SubscriptionUsers.SearchText"] = value;
        }
    }

    /// <summary>
    /// Gets or sets the index of the page in the overview table.
    /// </summary>
    protected int OverviewPageIndex
    {
        // Defaults to page 0 when nothing is stored.
        get
        {
            if (Session["SubscriptionUsers.OverviewPageIndex"] != null)
            {
                return (int)Session["SubscriptionUsers.OverviewPageIndex"];
            }

            return 0;
        }

        set
        {
            Session["SubscriptionUsers.OverviewPageIndex"] = value;
        }
    }

    #endregion

    /// <summary>
    /// Values are passed as integers to the client initActionBar function, so 1 and 2 must match
    /// the client side.
    /// </summary>
    private enum View
    {
        Overview = 1,
        Details = 2
    }

    /// <summary>
    /// Member names are sent to the client as quoted strings and parsed back by name in
    /// RaisePostBackEvent, so renaming a member changes both sides.
    /// </summary>
    protected enum ActionBarButtons
    {
        Cancel,
        Next,
        Save,
        SaveClose,
        Refresh,
        Add,
        Delete,
        Back,
        SubscribeAllFeeds,
        UnsubscribeAllFeeds,
        SubscribeFilteredFeeds,
        UnsubscribeFilteredFeeds,
    };

    /// <summary>
    /// Collected by SetActionBar during the request and emitted by UpdateActionBar in PreRender.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }

    /// <summary>
    /// Add and edit show details; every other action shows the overview.
    /// </summary>
    private View CurrentView
    {
        get
        {
            if (CurrentAction == StandardPageActions.edit || CurrentAction == StandardPageActions.add)
            {
                return View.Details;
            }

            return View.Overview;
        }
    }

    /// <summary>
    /// Receives action-bar postbacks whose argument is an ActionBarButtons name and dispatches to
    /// the handler; wrapped errors are logged and shown in the header.
    /// </summary>
    public void RaisePostBackEvent(string strButtonId)
    {
        try
        {
            try
            {
                ActionBarButtons buttonId;
                // A string that doesn't parse to an ActionBarButtons member is ignored.
                if (!BasePage.EnumTryParse<ActionBarButtons>(strButtonId, out buttonId))
                {
                    return;
                }

                // Back has no case, so it does nothing here.
                switch (buttonId)
                {
                    case ActionBarButtons.Delete:
                        OnActionDelete();
                        break;

                    case ActionBarButtons.Add:
                        // Add redirects to a fresh add page with action=add.
                        UrlManager.Redirect(@"SubscriptionUsers.aspx?action=add", true);
                        break;

                    case ActionBarButtons.Cancel:
                        // Cancel leaves the same way as Back.
                        OnBackClicked();
                        break;

                    case ActionBarButtons.Save:
                        OnSaveClicked();
                        break;

                    case ActionBarButtons.SaveClose:
                        OnSaveCloseClicked();
                        break;

                    case ActionBarButtons.Next:
                        OnNextClicked();
                        break;

                    // Filtered and all variants share one handler, since SubscribeToAll uses the
                    // current tag and search text either way.
                    case ActionBarButtons.SubscribeAllFeeds:
                    case ActionBarButtons.SubscribeFilteredFeeds:
                        SubscribeToAll();
                        break;

                    // Both unsubscribe variants share UnsubscribeFromAll for the same reason.
                    case ActionBarButtons.UnsubscribeAllFeeds:
                    case ActionBarButtons.UnsubscribeFilteredFeeds:
                        UnsubscribeFromAll();
                        break;
                }
            }
            catch (System.Data.Common.DbException DBex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.DatabaseInsertFailed, DBex);
                throw webUIEx;
            }
            catch (Evtaria.Web.Security.SecurityException securityEx)
            {
                throw securityEx;
            }
            catch (WebUIException webUIEx)
            {
                throw webUIEx;
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception Ex)
            {
                WebUIException webUIEx = new WebUIException(WebUIException.MMErrors.NoSpecific, Ex);
                throw webUIEx;
            }
        }
        catch (WebUIException webUIEx)
        {
            // The log message puts the button ID in placeholder {1} and the exception text in {0}.
            FundamentalBasePage.Logger.LogErrorFormat("Unexpected error while handling postback event for button with ID '{1}'. Exception: {0}", FundamentalBasePage.Logger.FormatExceptionLogString(webUIEx), strButtonId);
            this.SetSiteHeader(m_phPageHeader, webUIEx.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Single-button overload of the list version.
    /// </summary>
    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        this.SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
    }

    /// <summary>
    /// Creates the list on first use; with bHideOtherButtons it replaces earlier buttons, otherwise
    /// it appends.
    /// </summary>
    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        if (this.CurrentButtons == null)
        {
            this.CurrentButtons = new List<ActionBarButtons>();
        }

        if (bHideOtherButtons)
        {
            this.CurrentButtons.Clear();
        }

        this.CurrentButtons.AddRange(buttons);
    }

    /// <summary>
    /// Emits the view number as an integer argument of initActionBar.
    /// </summary>
    private void InitActionBar(View view)
    {
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "initActionBar", string.Format(";initActionBar({0});", Convert.ToInt32(view)), true);
    }

    /// <summary>
    /// Emits the current buttons to the client as a quoted list, dropping the feed buttons that do
    /// not fit the filter state. Example: Save plus all four feed buttons with no tag and no search
    /// leaves 'Save', 'SubscribeAllFeeds', 'UnsubscribeAllFeeds'.
    /// </summary>
    private void UpdateActionBar()
    {
        string strButtons = string.Empty;
        if (this.CurrentButtons != null)
        {
            // A selected tag or non-blank search text counts as a filter.
            bool bFilterApplied = !string.IsNullOrEmpty(this.SelectedTag) || !string.IsNullOrWhiteSpace(this.m_titleFeeds.SearchText);

            var lstButtons = this.CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToList();

            // With a filter the all-feeds buttons are removed; without one the filtered buttons
            // are removed.
            if (bFilterApplied)
            {
                lstButtons.Remove(string.Format("'{0}'", ActionBarButtons.SubscribeAllFeeds));
                lstButtons.Remove(string.Format("'{0}'", ActionBarButtons.UnsubscribeAllFeeds));
            }
            else
            {
                lstButtons.Remove(string.Format("'{0}'", ActionBarButtons.SubscribeFilteredFeeds));
                lstButtons.Remove(string.Format("'{0}'", ActionBarButtons.UnsubscribeFilteredFeeds));
            }

            strButtons = string.Join(", ", lstButtons);
        }

        // Registered through ScriptManager so it is emitted on partial postbacks too; the client
        // skips the update while a dialog is showing.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "updateActionBar", string.Format(";if (!Page.isDialogShowing()) updateActionBar([{0}]);", strButtons), true);
    }

    /// <summary>
    /// Does nothing without a master page or when the master is not a MasterLayout.
    /// </summary>
    protected void SetPageHeadline(string strHeadline)
    {
        if (this.Master == null)
        {
            return;
        }

        if (this.Master is MasterLayout)
        {
            (this.Master as MasterLayout).SetPageHeadline(strHeadline);
        }
    }

    /// <summary>
    /// Applies the new page size to the table, then rebuilds the overview with the reload path.
    /// </summary>
    protected void m_titleUsersOverview_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        this.m_titleUsersOverview.OnChangeNumberOfRecords(this.m_mmTableUsers);
        this.PerformActionPageLoad(true);
    }

    protected void m_webSearchPanel_AlphabeticalListClick(object sender, WebSearchPanel.AlphabeticalListClickEventArgs eventArgs)
    {
    }

    protected void m_webSearchPanel_SearchClick(object sender, Evtaria.Web.UI.Controls.SearchPanel.WebSearchPanel.SearchEventArgs e)
    {
        this.m_mmTableUsers.Rows.Clear();

        // The trimmed text is stored in the session before the reload, which reads the search
        // panel text first.
        this.SearchText = m_webSearchPanelSubscriptionUsers.SearchPanel.SearchText.Trim();

        this.PerformActionPageLoad(true);
    }

    protected void m_webSearchPanel_ChildControlsCreatedEvent(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Filter search and filter clear both rebuild the overview from the panel's current state.
    /// </summary>
    protected void m_webSearchPanel_FilterSearchClick(object sender, EventArgs e)
    {
        this.m_mmTableUsers.Rows.Clear();
        this.PerformActionPageLoad(true);
    }

    protected void m_webSearchPanel_FilterClearClick(object sender, EventArgs e)
    {
        this.m_mmTableUsers.Rows.Clear();
        this.PerformActionPageLoad(true);
    }
}
