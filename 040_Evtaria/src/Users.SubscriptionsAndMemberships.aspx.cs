/*
 * Code-behind for the user edit page that manages the edited user's feed subscriptions, callouts,
 * team memberships and media channel choices. The feed and callout grids are filled by
 * LinqDataSource Selecting handlers. Each handler works out the viewer's permission scope, reads
 * the search text and tag from its title view, queries one page of rows plus a total count, and
 * hands both back to the grid pager. Subscribe and unsubscribe actions write through
 * SubscriptionsDataManager for the user in m_User and then rebind GridFeeds. Membership rows are
 * bound by hand from ProfileDataManager, and add or delete actions rebind the grid and rerun
 * Page_Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Web.Script.Services;
using System.Diagnostics;
using System.Data;
using System.Data.Linq;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Teams;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Feeds;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.TabControl;
using Media = Evtaria.DataAccess.EA.Media;
using Evtaria.Common.Definitions;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.AccessControl;
using SubscriptionOptions = Evtaria.Models.Feeds.SubscriptionOptions;
using TeamUserTypes = Evtaria.DataAccess.EA.Teams.TeamUserTypes;

public partial class Users : UsersPage
{
    #region SubscribedFeedsGridView

    /// <summary>
    /// Gives a tooltip only for rows the viewer cannot edit; editable rows get an empty string.
    /// </summary>
    protected string Feeds_GetToolTip(bool canEdit)
    {
        if (!canEdit)
            return Resources.StringTable.TOOLTIP_FEED_UNSUBSCRIBE;

        return string.Empty;
    }

    /// <summary>
    /// Toggles one feed subscription for the edited user: if a subscription exists it is deleted,
    /// otherwise one is inserted. The grid is then rebound so the checkbox reflects the stored
    /// state.
    /// </summary>
    protected void Feeds_OnSubscribedChanged(object sender, EventArgs e)
    {
        var checkBox = sender as CheckBox;

        if (checkBox == null)
            return;

        // The feed id travels as a custom attribute on the checkbox; a missing or non-numeric
        // value makes the handler do nothing.
        var id = checkBox.Attributes["FeedID"];

        int intID;

        if (!string.IsNullOrEmpty(id) && int.TryParse(id, out intID))
        {
            var subscription = SubscriptionsDataManager.GetSubscription(intID, EntityTypes.User,
                                                                        m_User.Id);

            if (subscription == null)
            {
                var options = SubscriptionOptions.None;

                // Marks the subscription as made by someone else when the logged-in identity
                // differs from the edited user, e.g. identity 5 editing user 12 gives
                // SubscribedByOtherUser, while user 12 on their own page gives None.
                if (m_User.Id != MMIdentity.ID)
                    options |= SubscriptionOptions.SubscribedByOtherUser;

                SubscriptionsDataManager.Insert(intID, EntityTypes.User, m_User.Id,
                                                options, MMIdentity.ID);
            }
            else
                SubscriptionsDataManager.Delete(subscription.ID);

            GridFeeds.DataBind();
        }
    }

    /// <summary>
    /// Selecting handler for GridFeeds. It supplies the tag list, the current page of feed rows and
    /// the total row count used by the pager.
    /// </summary>
    protected void Feeds_OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        var editPermissionScope = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.EditFeed);

        var maxAllowedUserScope = RoleManager.GetLowestScope(RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.SubscribeFeed),
                                             RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.SubscribeFeed));

        // When the EditFeed scope is exactly Owner and the subscribe scope equals
        // ANY_POSITIVE_SCOPE, the Owner flag is added; otherwise the higher of the two scopes
        // wins. SubscribeToAll and UnsubscribeFromAll repeat this computation, so all three must
        // change together.
        if ((editPermissionScope != null) && ((int)editPermissionScope == (int)ScopeTypes.Owner) && maxAllowedUserScope == RoleManager.ANY_POSITIVE_SCOPE)
        {
            maxAllowedUserScope |= ScopeTypes.Owner;
        }
        else
        {
            maxAllowedUserScope = RoleManager.GetHighestScope(maxAllowedUserScope, editPermissionScope);
        }

        var selectedTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();
        var isGlobal = RoleManager.IsGlobalAdmin(GetSelectedRoleIDs());

        // The tag list is rebuilt on every select from the tags visible at this scope, tenant
        // selection and record.
        var neededTags = FeedDataManager
                         .GetFeedTags(MMIdentity.ID, maxAllowedUserScope, MMIdentity.IsGlobalAdmin, selectedTenantIDs, isGlobal, CurrentID)
                         .Select(t => t.Name)
                         .ToList();

        // The "all subscribed" pseudo-tag is inserted at index 0 so it is the first choice ahead
        // of the real tag names.
        neededTags.Insert(0, Resources.StringTable.POLICY_TAGS_ALL_SUBSCRIBED);

        TitleFeedsView.TagList = neededTags.ToArray();

        // The title view is bound with the new tag list before its SearchText and SelectedTag are
        // read below.
        TitleFeedsView.DataBind();

        var searchString = TitleFeedsView.SearchText;

        // Skip and Take come from the grid's paging arguments, e.g. the third page of a 10-row
        // grid gives StartRowIndex 20 and MaximumRows 10.
        var parameters = new QueryListParameters(MMIdentity.UserInfo, maxAllowedUserScope,
                                                 MMIdentity.IsGlobalAdmin)
            {
                Skip = e.Arguments.StartRowIndex,
                Take = e.Arguments.MaximumRows,
            };

        var selectedTag = TitleFeedsView.SelectedTag;

        // Choosing the pseudo-tag sends a null tag and Scope None to both GetFeeds and
        // GetFeedCount in place of a tag filter.
        if (selectedTag == Resources.StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
        {
            selectedTag = null;
            parameters.Scope = ScopeTypes.None;
        }

        // The raw feed list is kept in m_listFeeds, and each entry is mapped to a grid row through
        // Feeds_ToOverviewInfo.
        var infos = (m_listFeeds = FeedDataManager.GetFeeds(parameters,
                                                            selectedTenantIDs,
                                                            isGlobal,
                                                            CurrentID,
                                                            selectedTag,
                                                            searchString)).Select(Feeds_ToOverviewInfo).ToList();

        // The count uses the same parameters, tenants, tag and search text as the page query, so
        // the pager total matches the rows it pages through.
        var count = FeedDataManager.GetFeedCount(parameters,
                                                  selectedTenantIDs,
                                                  isGlobal,
                                                  CurrentID,
                                                  selectedTag,
                                                  searchString);

        e.Result = infos;

        e.Arguments.TotalRowCount = count;

        TitleFeedsView.UpdatePagingInformation(count, GridFeeds.PageIndex);
    }


    /// <summary>
    /// Builds one grid row, re-reading the tenant selection and the global-admin flag for each
    /// feed. The second edit URL differs only by its extra argument 2.
    /// </summary>
    private FeedOverviewSubscribeToInfo Feeds_ToOverviewInfo(SubscriptionTag s)
    {
        var selectedTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();
        var isGlobal = RoleManager.IsGlobalAdmin(GetSelectedRoleIDs());

        return new FeedOverviewSubscribeToInfo(s, GridFeeds, GetEditURL("SubscriptionFeedDetails.aspx", s.ID),
                                               GetEditURL("SubscriptionFeedDetails.aspx", s.ID, 2),
                                               EntityTypes.User, CurrentID, selectedTenantIDs, isGlobal);
    }

    /// <summary>
    /// Subscribes the edited user to every feed matching the selected tag and search text, and
    /// returns how many subscriptions the data layer reports. With the pseudo-tag selected it
    /// returns 0 and changes nothing.
    /// </summary>
    private int SubscribeToAll()
    {
        var searchFilter = TitleFeedsView.SelectedTag;

        if (searchFilter == Resources.StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
            return 0;

        var user = MMIdentity.UserInfo;

        var editPermissionScope = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.EditFeed);

        var maxAllowedUserScope = RoleManager.GetLowestScope(RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.SubscribeFeed),
                                             RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.SubscribeFeed));

        if ((editPermissionScope != null) && ((int)editPermissionScope == (int)ScopeTypes.Owner) && maxAllowedUserScope == RoleManager.ANY_POSITIVE_SCOPE)
        {
            maxAllowedUserScope |= ScopeTypes.Owner;
        }
        else
        {
            maxAllowedUserScope = RoleManager.GetHighestScope(maxAllowedUserScope, editPermissionScope);
        }

        var isGlobal = RoleManager.IsGlobalAdmin(GetSelectedRoleIDs());

        var selectedTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();

        // A scope of None or Self stops the bulk action with a result of 0 before any data call.
        if (maxAllowedUserScope == ScopeTypes.None || maxAllowedUserScope == ScopeTypes.Self)
        {
            // User isn't allowed to see all feeds
            return 0;
        }

        // The subscription is flagged as made by another user unless the logged-in identity
        // matches the edited user in both Id and EntityType.
        var subscriptionOptions = (m_User.Id == user.Id && m_User.EntityType == user.EntityType) ? SubscriptionOptions.None : SubscriptionOptions.SubscribedByOtherUser;

        var searchString = TitleFeedsView.SearchText;

        // The global-admin flag here comes from the selected roles, as does the isGlobal argument.
        var count = SubscriptionsDataManager.SubscribeToAll(new QueryListParameters(user, maxAllowedUserScope, isGlobal),
                                                            selectedTenantIDs,
                                                            isGlobal,
                                                            m_User.Id,
                                                            m_User.EntityType,
                                                            subscriptionOptions,
                                                            searchFilter,
                                                            searchString);

        GridFeeds.DataBind();

        return count;
    }

    /// <summary>
    /// Removes the edited user's subscriptions that match the current tag and search text, and
    /// returns the count reported by the data layer. It uses the same scope rules as
    /// SubscribeToAll.
    /// </summary>
    private int UnsubscribeFromAll()
    {
        var user = MMIdentity.UserInfo;

        var editPermissionScope = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.EditFeed);

        var maxAllowedUserScope = RoleManager.GetLowestScope(RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.SubscribeFeed),
                                             RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.SubscribeFeed));

        if ((editPermissionScope != null) && ((int)editPermissionScope == (int)ScopeTypes.Owner) && maxAllowedUserScope == RoleManager.ANY_POSITIVE_SCOPE)
        {
            maxAllowedUserScope |= ScopeTypes.Owner;
        }
        else
        {
            maxAllowedUserScope = RoleManager.GetHighestScope(maxAllowedUserScope, editPermissionScope);
        }

        var isGlobal = RoleManager.IsGlobalAdmin(GetSelectedRoleIDs());

        var selectedTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();

        if (maxAllowedUserScope == ScopeTypes.None || maxAllowedUserScope == ScopeTypes.Self)
        {
            // User isn't allowed to see all feeds
            return 0;
        }

        // True only when the viewer's scope is not System and the viewer is the edited user. For
        // example, a user editing their own profile with a tenant-level scope gets true, a
        // System-scope viewer gets false, and anyone editing another user gets false.
        var hasNotTheRightToUnsubscribeAwkwardSubscriptions = !(maxAllowedUserScope == ScopeTypes.System) &&
                                                              (user.EntityType == m_User.EntityType &&
                                                               user.Id == m_User.Id);

        // When the flag is false and the viewer is a subscription user, the method returns 0
        // without unsubscribing anything.
        if (!hasNotTheRightToUnsubscribeAwkwardSubscriptions && user.IsSubscriptionUser)
        {
            return 0;
        }

        var parameters = new QueryListParameters(user, maxAllowedUserScope, isGlobal);

        var searchString = TitleFeedsView.SearchText;
        var searchFilter = TitleFeedsView.SelectedTag;

        // Unlike SubscribeToAll, the pseudo-tag does not stop the action here. It clears the tag
        // filter and sets Scope None, so the unsubscribe is not limited to one tag.
        if (searchFilter == Resources.StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
        {
            searchFilter = null;
            parameters.Scope = ScopeTypes.None;
        }

        // The flag is passed on to the data layer together with the user, tenant and search
        // filters.
        var count = SubscriptionsDataManager.UnsubscribeFromAll(parameters,
                                                          selectedTenantIDs,
                                                          isGlobal,
                                                          m_User.Id, m_User.EntityType,
                                                          hasNotTheRightToUnsubscribeAwkwardSubscriptions, searchFilter,
                                                          searchString);
        GridFeeds.DataBind();

        return count;
    }
    #endregion


    #region SubscribedCalloutsGridView

    /// <summary>
    /// In edit mode restores the callout grid's page index. A preset state takes precedence over
    /// the current state; the key must match the one written in Callouts_PreRender.
    /// </summary>
    private void Callouts_Init()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            if (PresetPageState != null)
                GridCallouts.PageIndex = PresetPageState.Get<int>("PagingIndexCallouts");
            // Page is reloaded from it's oldest save point
            else if (CurrentPageState != null)
                GridCallouts.PageIndex = CurrentPageState.Get<int>("PagingIndexCallouts");
        }
    }

    /// <summary>
    /// Saves the record id, the callout page index, the active tab and the return URL appendix into
    /// the current page state, so Callouts_Init can restore them later.
    /// </summary>
    private void Callouts_PreRender()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            CurrentPageState.RecordID = CurrentID;
            CurrentPageState["PagingIndexCallouts"] = GridCallouts.PageIndex;
            CurrentPageState.TabIndex = TabControl.SelectedTabIndex;
            CurrentPageState.GotoPageAppendix = "&action=edit&searchText=1";
        }
    }

    /// <summary>
    /// A new search moves the grid back to its first page before rebinding, so the old page index
    /// is not applied to a different result set.
    /// </summary>
    protected void Callouts_OnSearchTextChanged(String searchText)
    {
        GridCallouts.PageIndex = 0;
        GridCallouts.DataBind();
    }



    protected string Callouts_GetToolTip(bool canEdit)
    {
        if (!canEdit)
            return Resources.StringTable.TOOLTIP_FEED_UNSUBSCRIBE;

        return string.Empty;
    }



    /// <summary>
    /// Selecting handler for GridCallouts. The callout grid has no tags, so its title view gets an
    /// empty tag list and only the search text filters.
    /// </summary>
    protected void Callouts_OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        var user = MMIdentity.Current.UserInfo;

        var editPermissionScope = RoleManager.GetUserScope(user, PermissionTypes.EditCallout);

        TitleCalloutsView.TagList = new String[0] { };
        TitleCalloutsView.DataBind();
        var searchString = TitleCalloutsView.SearchText;

        // Without a saved record (CurrentID 0 or below) the list is empty and no callout query
        // runs; GetCount below is still called with that id.
        var callouts = (m_listCallouts = CurrentID <= 0
            ? new List<CalloutOverviewInfo>()
            : CalloutManager.GetOverviewInfo(user, editPermissionScope, e.Arguments.StartRowIndex,
                                            e.Arguments.MaximumRows, searchString, CurrentID).ToList());

        var views = new List<CalloutView>();

        foreach (var c in callouts)
        {
            var view = new CalloutView
                {
                    Id = c.ID,
                    Code = c.Code,
                    Name = c.Name
                    
                };

            // Edit rights are checked per callout, one RoleManager call per row.
            view.CanEdit = RoleManager.HasEditCalloutPermissions(MMIdentity.UserInfo, c.ID);

            // A callout that never ran shows the "none" string; otherwise its time is formatted by
            // DateTimeManager.
            if (!c.LastCallout.HasValue)
                view.LastCallout = Resources.StringTable.CALLOUT_OVERVIEW_LASTCALLOUT_NONE;
            else
                view.LastCallout = DateTimeManager.GetDateTimeDisplayString(c.LastCallout.Value);

            views.Add(view);
        }

        // Hyperlinks should be added last, as their properties are calculated before the Datasource has been set.
        foreach (var view in views)
        {
            // The grid reference and edit URL are set in a second pass, after every view has been
            // built.
            view.Grid = GridCallouts;
            view.EditURL = GetEditURL("CalloutsEdit.aspx", view.Id);
        }

        var count = CalloutManager.GetCount(user, editPermissionScope, searchString, CurrentID);

        // The result and total row count go back to the data source, and the same count feeds the
        // title view's paging display.
        e.Result = views;
        e.Arguments.TotalRowCount = count;
        TitleCalloutsView.UpdatePagingInformation(count, GridCallouts.PageIndex);
    }
    #endregion

    #region MembershipGridView

    /// <summary>
    /// Builds each membership row's cells by hand. The hidden placeholder team is skipped, so it
    /// gets no indicator, link or text.
    /// </summary>
    public void MembershipGridView_OnRowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            if (e.Row.DataItem is ProfileMembershipInfo)
            {
                ProfileMembershipInfo dataItem = e.Row.DataItem as ProfileMembershipInfo;

                if (dataItem.ID != DummyTeam.ID)
                {
                    System.Web.UI.WebControls.Panel panel = new Panel();

                    // The indicator's CSS class switches between active and inactive from the
                    // team's Active flag.
                    panel.CssClass = "gridActivityIndicator icon8 " + (dataItem.Active ? "active" : "inactive");

                    e.Row.Cells[0].Controls.Add(panel);

                    if (dataItem.HasEditTeamPermissions)
                    {
                        var link = new HyperLink();

                        // With a page state present, the team link carries referstate and this
                        // page's StateID, so the team page can return here.
                        if (CurrentPageState != null)
                        {
                            link.NavigateUrl = string.Format("ServiceTeams.aspx?action=edit&id={0}&{1}={2}", dataItem.ID.ToString(), "referstate", StateID);
                        }
                        else
                        {
                            link.NavigateUrl = string.Format("ServiceTeams.aspx?action=edit&id={0}", dataItem.ID.ToString());
                        }

                        link.Text = dataItem.Name;
                        link.CssClass = "DefaulLink bold";

                        // Only viewers with team edit rights get a link; others see the name as
                        // plain text.
                        e.Row.Cells[0].Controls.Add(link.GetDisplayHyperlink());
                    }
                    else
                        e.Row.Cells[0].Controls.Add(dataItem.Name.GetDisplayTextAsControl());

                    e.Row.Cells[1].Text = dataItem.Description.GetDisplayText();
                    e.Row.Cells[2].Text = dataItem.MemberCount.ToString().GetDisplayText();

                    // Deleting doesn't work on a AD-member team
                    if (!dataItem.HasEditTeamPermissions || dataItem.IsADTeamMember)
                    {
                        // The delete control is taken to be the first control in the fourth cell.
                        // It is disabled and shown with the greyed image, and only AD memberships
                        // also get an explanatory tooltip.
                        var imageButton = e.Row.Cells[3].Controls[0] as ImageButton;

                        imageButton.Enabled = false;
                        imageButton.ImageUrl = "~/images/delete2_disabled.png";

                        if (dataItem.IsADTeamMember)
                        {
                            imageButton.ToolTip = Resources.StringTable.TOOLTIP_AD_TEAM_MEMBERSHIP_NOT_DELETABLE;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the edited user from the team whose key is at the deleted row's index, but only when
    /// the viewer may edit that team. Page_Load runs again for any GridView sender, whether or not
    /// anything was deleted.
    /// </summary>
    public void MembershipGridView_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (sender is GridView)
        {
            if ((sender as GridView).ID.Equals(UserMembershipGridView.ID))
            {
                int intSTID = Convert.ToInt32(UserMembershipGridView.DataKeys[e.RowIndex].Value);

                // Check permission
                if (RoleManager.HasEditTeamPermissions(MMIdentity.UserInfo, intSTID))
                {
                    // Delete membership
                    ServiceTeamDataManager.DeleteUserFromServiceTeam(CurrentID, intSTID, TeamUserTypes.Member);
                    BindMembershipInfoToGridView();
                }
            }

            Page_Load(sender, null);
        }
    }

    /// <summary>
    /// Webmethod used by the browser for autocompletion on the text boxes
    /// </summary>
    /// <param name="prefixText">the text to find in the items list</param>
    /// <param name="count">the maximum number of entries</param>
    /// <returns>all items that start with the prefixText in an array of strings</returns>
    [WebMethod(EnableSession = true), ScriptMethod]
    public static string[] GetTeamNames(string prefixText, int count)
    {
        // Results are cached in the session keyed by the prefix text, and a hit is returned
        // without a lookup. Entries are added with a 150-millisecond lifetime.
        string[] arrayTeams = SessionCache.Get(prefixText) as string[];

        if (arrayTeams != null)
            return arrayTeams;

        // The lookup runs inside PerformWebMethodAction. Its result is returned only when the
        // status is OK and the result is not null; every other outcome yields an empty array.
        PageMethodResult result = FundamentalBasePage.PerformWebMethodAction(() =>
        {
            // The page instance comes from the current HTTP handler; if the handler is not a Users
            // page, the lambda returns null.
            Users page = HttpContext.Current.Handler as Users;

            if (page != null)
            {
                try
                {
                    // The edited user's id is read from the session, and a value of 0 or below
                    // skips the lookup.
                    var strUserId = Convert.ToInt32(page.Session[SESSION_KEY_USER_ID]);

                    if (strUserId > 0)
                    {
                        Logger.LogDebugFormat("Getting available teams for User with ID '{0}'.", strUserId);

                        var userInfo = MMIdentity.Current.UserInfo;
                        var scope = RoleManager.GetUserScope(userInfo, PermissionTypes.EditTeam);
                        var isGlobal = RoleManager.IsGlobalAdmin(page.GetSelectedRoleIDs());

                        var selectedTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(page.Session, EntityTypes.User)?.ToArray();
                        arrayTeams = ServiceTeamDataManager.GetAvailableServiceTeamNames(userInfo.Id, scope, userInfo.IsGlobalAdmin(), strUserId, selectedTenantIDs, isGlobal, prefixText, count);

                        if (arrayTeams != null)
                        {
                            SessionCache.Add(prefixText, arrayTeams, new TimeSpan(0, 0, 0, 0, 150));
                            return arrayTeams;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed, so the caller receives an empty array.
                    Logger.LogErrorFormat("Error while looking up available Teams for UserMembership. Exception: {0}",
                                          Logger.FormatExceptionLogString(ex));
                }
            }

            return null;
        }, true);

        if (result != null && result.Result != null && String.Equals(result.Status, FundamentalBasePage.PAGE_METHOD_STATUS_OK))
        {
            return (string[])result.Result;
        }

        return new string[0];
    }

    /// <summary>
    /// Binds the edited user's team memberships at the narrower of the viewer's EditTeam and
    /// ViewTeam scopes. It does nothing for an unsaved record.
    /// </summary>
    private void BindMembershipInfoToGridView()
    {
        if (CurrentID <= 0)
            return;

        UserInfo user = MMIdentity.UserInfo;

        var scope = RoleManager.GetLowestScope(RoleManager.GetPermissionScope(user, PermissionTypes.EditTeam),
                                               RoleManager.GetPermissionScope(user, PermissionTypes.ViewTeam));

        List<ProfileMembershipInfo> userMemberships = ProfileDataManager.GetMembershipInfos(user.Id, scope, user.IsGlobalAdmin(), CurrentID);

        UserMembershipGridView.DataSource = userMemberships;
        UserMembershipGridView.DataBind();

        // An empty GridView renders no footer. For viewers who may add teams, the placeholder team
        // is therefore bound and its row hidden, which keeps the footer and its add box visible.
        if (RoleManager.HasPermissionToAddTeams(user))
        {
            bool blnForceDataBind = false;

            if ((UserMembershipGridView.DataSource == null) || (UserMembershipGridView.Rows.Count == 0))
            {
                userMemberships.Add(DummyTeam);
                blnForceDataBind = true;
            }

            UserMembershipGridView.DataBind();

            if (blnForceDataBind)
            {
                UserMembershipGridView.Rows[0].Visible = false;
            }
        }
        // The footer is initialised after the final bind, including when the placeholder row was
        // added.
        InitFooter(UserMembershipGridView);
    }

    /// <summary>
    /// Adds the edited user to the team named in the footer text box. Unknown names and existing
    /// memberships set an error header; adding happens only if CanAddUserToTeam allows it. The grid
    /// is rebound and Page_Load rerun whatever the outcome, even for an empty box.
    /// </summary>
    public void AddTeam_OnTextChanged(object sender, EventArgs e)
    {
        var textBox = UserMembershipGridView.FooterRow.FindControl("AddNameTextbox") as TextBox;
        if (textBox != null)
        {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                string strName = textBox.Text;
                int nTeamId = ServiceTeamDataManager.GetServiceTeamId(strName);
                if (nTeamId <= 0)
                {
                    // Service team does not exist
                    m_header.SetHeader(string.Format(Resources.UserMessages.ERROR_TEAMNAME_NOT_FOUND, strName),
                                       HeaderTypes.Error);
                }
                else if (!IsAlreadyTeamMember(nTeamId, strName, TeamUserTypes.Member, CurrentID))
                {
                    // Check permissions
                    var isGlobal = RoleManager.IsGlobalAdmin(GetSelectedRoleIDs());

                    var selectedTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(Session, EntityTypes.User)?.ToArray();

                    if (RoleManager.CanAddUserToTeam(MMIdentity.UserInfo, nTeamId, selectedTenantIDs, isGlobal))
                    {
                        try
                        {
                            ServiceTeamDataManager.AddUserToServiceTeam(nTeamId, TeamUserTypes.Member, CurrentID);
                        }
                        catch (ArgumentException arEx)
                        {
                            // The message of an ArgumentException from the data layer is shown in
                            // the page header instead of propagating.
                            m_header.SetHeader(arEx.Message, HeaderTypes.Error);
                        }
                    }
                }
            }
        }
        BindMembershipInfoToGridView();
        Page_Load(sender, null);
    }

    /// <summary>
    /// Returns true only when the profile is already a member or manager of the team, as userType
    /// asks. In that case it also writes the error header naming the profile and team; other user
    /// types and ids of 0 or below return false.
    /// </summary>
    public bool IsAlreadyTeamMember(Int32 nTeamId, string strTeamName, TeamUserTypes userType, int nProfileId)
    {
        if (nTeamId <= 0)
            return false;

        var exists = false;

        switch (userType)
        {
            case TeamUserTypes.Member:
                exists = ServiceTeamDataManager.IsTeamMember(nTeamId, nProfileId);
                break;
            case TeamUserTypes.Manager:
                exists = ServiceTeamDataManager.IsTeamManager(nTeamId, nProfileId);
                break;
        }

        if (!exists)
            return false;

        // The profile is looked up only after a match is found, to get the name for the message.
        string strProfileName = ProfileDataManager.GetProfileById(nProfileId).PROFNAME;
        m_header.SetHeader(userType == TeamUserTypes.Manager ? string.Format(Resources.UserMessages.ERROR_USERNAME_MANAGER_EXISTS_IN_TEAM, strProfileName, strTeamName) : string.Format(Resources.UserMessages.ERROR_USERNAME_MEMBER_EXISTS_IN_TEAM, strProfileName, strTeamName),
                           HeaderTypes.Error);

        return true;
    }
    #endregion

    #region Media
    /// <summary>
    /// Media channel arrays exposed to the page; only the page class itself can set them.
    /// </summary>
    protected MediaChainMediaTypeInfo[] MediaChainMediaInfosDb { get; private set; }

    /// <summary>
    /// A list of unsaved media entries kept in the session under a fixed key. It is created and
    /// stored on first read, so it lasts across postbacks within the same session.
    /// </summary>
    protected List<MediaChainMediaTypeInfo> MediaChainMediaInfosUnsaved
    {
        get
        {
            var value = (Session["USERS_MEDIACHAIN_INFOS_UNSAVED"] as List<MediaChainMediaTypeInfo>);

            if (!(value is List<MediaChainMediaTypeInfo>))
            {
                value = new List<MediaChainMediaTypeInfo>();
                Session["USERS_MEDIACHAIN_INFOS_UNSAVED"] = value;
            }

            return value;
        }
    }

    protected MediaChainMediaTypeInfo[] MediaChainMediaInfosAll { get; private set; }

    protected MediaChainMediaTypeInfo[] MediaChainMediaInfosContactAddressesAll { get; private set; }

    /// <summary>
    /// Returns the choices for adding a media channel. The first entry is a prompt whose value and
    /// display text are the same string, followed by Email, Fax, VTS and Sms with values from
    /// MediaTypesToString and names from the string table.
    /// </summary>
    protected AvailableCustomMediaTypesInfo[] GetAddressTypesToAdd()
    {
        return new AvailableCustomMediaTypesInfo[] 
        {
            new AvailableCustomMediaTypesInfo(){ MediaValue=Resources.StringTable.MEDIA_TYPE_DROPDOWN_ADD_CHANNEL, MediaDisplay=Resources.StringTable.MEDIA_TYPE_DROPDOWN_ADD_CHANNEL},
            new AvailableCustomMediaTypesInfo(){ MediaValue = Evtaria.Common.Definitions.MediaType.MediaTypesToString(Evtaria.Common.Definitions.MediaType.MediaTypes.Email), MediaDisplay = MediaChannelManager.GetMediaTypeNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes.Email)},
            new AvailableCustomMediaTypesInfo(){ MediaValue = Evtaria.Common.Definitions.MediaType.MediaTypesToString(Evtaria.Common.Definitions.MediaType.MediaTypes.Fax), MediaDisplay = MediaChannelManager.GetMediaTypeNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes.Fax)},
            new AvailableCustomMediaTypesInfo(){ MediaValue = Evtaria.Common.Definitions.MediaType.MediaTypesToString(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS), MediaDisplay = MediaChannelManager.GetMediaTypeNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS)},
            new AvailableCustomMediaTypesInfo(){ MediaValue = Evtaria.Common.Definitions.MediaType.MediaTypesToString(Evtaria.Common.Definitions.MediaType.MediaTypes.Sms), MediaDisplay = MediaChannelManager.GetMediaTypeNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes.Sms)}
        };
    }

    protected void m_ddAddMedia_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    #endregion

}
