/*
 * Runs an ASP.NET Web Forms overview page that lists subscription feeds in a paged grid, filtered
 * by a tag picker, with refresh, add and delete actions. Page_Init checks the license and sets the
 * header, and Page_Load picks the action-bar buttons the user may use. The grid's LinqDataSource
 * Selecting handler loads one page of feeds within the user's ViewFeed scope and fills the tag
 * list. Page_PreRender saves paging and tag into page state and registers script that redraws the
 * client action bar from CurrentButtons. Action-bar clicks post back through RaisePostBackEvent,
 * which dispatches on the button id string.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Evtaria.DataAccess.EA;
using Evtaria.Models.Tags;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Tags;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Feeds;
using Evtaria.Web.UI;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;
using Resources;

public partial class SubscriptionFeedsPage : OverviewPage, IPostBackEventHandler
{
    #region Private members

    /// <summary>
    /// Raw feeds from the last select, or null when the user has no ViewFeed scope; handed to the
    /// records-per-page handler.
    /// </summary>
    private List<SubscriptionTag> m_listFeeds;

    #endregion Private members
    #region Constants

    /// <summary>
    /// RaisePostBackEvent compares against these exact strings, so client script must post the same
    /// values.
    /// </summary>
    protected const string ButtonId_Refresh = "ButtonId_Refresh";
    protected const string ButtonId_Add = "ButtonId_Add";
    protected const string ButtonId_Delete = "ButtonId_Delete";

    #endregion

    #region Properties

    protected override PermissionRequirement[] RequiredPermissions
    {
        // Any positive-scope ViewFeed permission is enough to open the page.
        get { return new[] { new PermissionRequirement { Type = PermissionTypes.ViewFeed, Scope = RoleManager.ANY_POSITIVE_SCOPE } }; }
    }

    #endregion Properties

    #region Event Handlers

    protected override void Page_Init(object sender, System.EventArgs e)
    {
        // A license with ticketing disabled redirects away before base initialisation runs.
        if (LicenseRestrictions.GetLicenseRestrictions().IsTicketingDisabled) 
        {
            RedirectForInsufficientLicense();
        }

        base.Page_Init(sender, e);

        m_titleOverview.SetPageSize(m_gridOverview);
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
        

        // A not-found state from the referring page shows its error once, then is cleared so a
        // later load falls back to the info header.
        if (ReferringPageState != null && ReferringPageState.StateType == PageStateTypes.ItemNoFound)
        {
            m_header.SetHeader(StringTable.FEED_NOT_FOUND, HeaderTypes.Error);
            ReferringPageState.Clear();
            ReferringPageState = null;
        }
        else
            m_header.SetHeader(UserMessages.HEADER_TEXT_SUBSCRIPTION_TAGS, HeaderTypes.Info);

        InitActionBar();
    }

    protected override void Page_Load(object sender, System.EventArgs e)
    {
        base.Page_Load(sender, e);

        var buttons = new List<ActionBarButtons> { ActionBarButtons.Refresh };
        if (ValidatePermission(PermissionTypes.EditFeed, RoleManager.ANY_POSITIVE_SCOPE))
        {
            buttons.Add(ActionBarButtons.New);
        }
        // Delete also needs at least one row, since an empty grid has nothing to select.
        if (ValidatePermission(PermissionTypes.EditFeed, RoleManager.ANY_POSITIVE_SCOPE) && RowCount > 0)
        {
            buttons.Add(ActionBarButtons.Delete);
        }
         
        // Passing true drops any buttons left from earlier calls before adding these.
        SetActionBar(buttons, true);

        // Apply Preset
        if (PresetPageState != null && !string.IsNullOrEmpty(PresetPageState.Tag))
        {
            m_titleOverview.SelectedTag = PresetPageState.Tag;
        }
    }

    protected override void Page_PreRender(object sender, System.EventArgs e)
    {
        PageState pageState        = CurrentPageState;
        // A preset paging index takes priority over the grid's current index.
        pageState.PagingIndex = PresetPageState != null ? PresetPageState.PagingIndex : m_gridOverview.PageIndex;
        pageState.Tag  = m_titleOverview.SelectedTag;
        
        UpdateActionBar();

        if (RowCount == 0)
        {
            m_divContent.Visible = false;
            m_divContentNone.Visible = true;
        }
        
        base.Page_PreRender(sender, e);
    }
    

    protected void OnRefreshClicked()
    {
        m_gridOverview.DataBind();
        m_header.SetHeader(string.Format(UserMessages.HEADER_TEXT_DETAILS_REFRESH, DateTimeManager.GetDisplayNow().ToLongTimeString()), HeaderTypes.Info);
    }

    protected void AddClicked()
    {        
        UrlManager.Redirect(GetAddURL("SubscriptionFeedDetails.aspx"));
    }

    protected void OnDeleteClicked()
    {
        if (!ValidatePermission(PermissionTypes.EditFeed, RoleManager.ANY_POSITIVE_SCOPE))
        {
            return;
        }

        // Pairs each grid row with its selector checkbox, keeps the checked ones, maps RowIndex to
        // the grid's data key, then drops feeds the user may not edit. Example: rows 0 and 2
        // checked with keys 14 and 9, edit right only on 9, gives [9].
        var feedIds = (from row in (from GridViewRow row in m_gridOverview.Rows select new { Row = row, CheckBoxControl = row.Cells[0].FindControl("chkRowSelector") })
                       where row != null && ((CheckBox)row.CheckBoxControl).Checked
                       select Convert.ToInt32(m_gridOverview.DataKeys[row.Row.RowIndex].Value))
                       .Where(id => RoleManager.HasEditFeedPermissions(MMIdentity.UserInfo, id)).ToList();

        // Covers both nothing checked and every checked feed being non-editable.
        if (feedIds.Count == 0)
        {
            m_header.SetHeader(StringTable.SUBSCRIPTION_TAGS_NONE_SELECTED, HeaderTypes.Error);
            return;
        }

        FeedDataManager.DeleteFeeds(ScopeTypes.System, EntityTypes.Feed, 0, feedIds.ToArray());

        // Deleting the last feeds carrying the selected tag can remove the tag, so the filter is
        // cleared rather than left pointing at a tag that no longer exists.
        if (!string.IsNullOrEmpty(m_titleOverview.SelectedTag) && !TagDataManager.TagExists(m_titleOverview.SelectedTag, Evtaria.DataAccess.EA.Tags.TagTypes.SubscriptionFeed))
        {
            m_titleOverview.SelectedTag = null;
        }

        m_header.SetHeader(StringTable.OK_DATA_DELETED_SUBSCRIPTION_TAGS, HeaderTypes.OK);
        m_checkBoxAll.Checked = false;
        m_gridOverview.DataBind();
        
        UpdateActionBar();
    }

    protected void OnDataBound(object sender, System.EventArgs e)
    {
        // The preset page is restored only while still in range; PagingIndex 3 with PageCount 3 is
        // ignored.
        if (PresetPageState != null && m_gridOverview.PageCount > PresetPageState.PagingIndex)
        {
            m_gridOverview.PageIndex = PresetPageState.PagingIndex;
        }
    }
    
    protected void OnPageIndexChanged(object sender, EventArgs e)
    {
        // Rows on the new page start unchecked, so the select-all box is reset to match.
        m_checkBoxAll.Checked = false;
    }
    protected void OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        // Called on every bind of the grid's data source.
        ResetRowCount();
        
        var scope = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.ViewFeed);
        // Without a ViewFeed scope the tag list is null.
        var tags = scope.HasValue ? FeedDataManager.GetFeedTags(MMIdentity.ID, scope.Value, MMIdentity.IsGlobalAdmin, null).Select(t => t.Name).ToArray() : null;
        m_titleOverview.TagList = tags;
        m_titleOverview.DataBind();
        // Skip and Take come from grid paging; page 2 with page size 20 gives Skip 40, Take 20.
        var qryListParam = new QueryListParameters(MMIdentity.UserInfo, scope.GetValueOrDefault(), MMIdentity.IsGlobalAdmin)
            {
                Skip = e.Arguments.StartRowIndex,
                Take = e.Arguments.MaximumRows,
            };
        // With no scope the grid gets an empty list while m_listFeeds stays null. Each feed is
        // wrapped with its edit URL and a second URL built with the extra argument 1.
        var feeds = ((m_listFeeds = (scope.HasValue) ? FeedDataManager.GetFeedsWithSubscriberInfos(qryListParam, m_titleOverview.SelectedTag, null) : null) ?? new List<SubscriptionTag>()).Select(s => new FeedOverviewViewInfo(s, m_gridOverview, GetEditURL("SubscriptionFeedDetails.aspx", s.ID), GetEditURL("SubscriptionFeedDetails.aspx", s.ID, 1))).ToList();
        foreach (var feed in feeds) 
        {
            feed.CanEdit = RoleManager.HasEditFeedPermissions(MMIdentity.UserInfo, feed.ID);
            // AD-synchronized feeds may be edited but never deleted.
            feed.CanDelete = feed.CanEdit && !feed.FeedOptions.HasFlag(FeedOptions.AD_Synchronized);
        }
        
        e.Result = feeds;
        // The total comes from RowCount, not feeds.Count, because feeds holds only the current
        // page and the grid needs the full count to build its pager.
        e.Arguments.TotalRowCount = RowCount;

        bool hasResults = RowCount > 0;

        if(!hasResults && !string.IsNullOrEmpty(m_titleOverview.SelectedTag))
        { 
            //Reinsert current selected tag so it can be deleted or deselected
            string[] currentTags = {m_titleOverview.SelectedTag};
            // Example: tags ["b","c"] with selected tag "a" gives ["a","b","c"]; with no tags the
            // list is just ["a"].
            m_titleOverview.TagList = tags != null && tags.Length > 0 ? tags.Concat(currentTags).OrderBy(t => t).ToArray() : currentTags;
            m_titleOverview.DataBind();
            hasResults = true;
        }
        
        m_titleOverview.Visible = hasResults;
        m_gridOverview.Visible = hasResults;
        m_divCheckboxSelectAll.Visible = hasResults;
        m_titleOverview.UpdatePagingInformation(RowCount, m_gridOverview.PageIndex);
        // More rows than one page means a pager row is shown, so the select-all box is shifted up
        // to sit beside it.
        if (RowCount > m_gridOverview.PageSize)
        {
            m_divCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "-28px");
        }
        else
        {
            m_divCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "6px");
        }
    }

    protected void OnSelectAllChanged(object sender, System.EventArgs e)
    {
        var checkBoxes =
            from GridViewRow row in
                m_gridOverview.Rows
            select row.Cells[0].FindControl("chkRowSelector") as CheckBox;

        foreach (var checkBox in checkBoxes)
        {
            // Disabled checkboxes keep their state when select-all toggles.
            if (checkBox != null && checkBox.Enabled)
            {
                checkBox.Checked = m_checkBoxAll.Checked;
            }
        }
    }

    protected void OnTagSelected(string selectTag)
    {
        // A new tag filter restarts on the first page so the index cannot point past the filtered
        // results.
        ResetRowCount();
        m_gridOverview.PageIndex = 0;
        m_gridOverview.DataBind();
    }

    #endregion Event Handlers

    #region Protected Methods

    protected override int GetRowCount()
    {
        var scope = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.ViewFeed);
        // No ViewFeed scope means no visible feeds, so the count is 0.
        if (!scope.HasValue)
        {
            return 0;
        }
        // Uses the same scope and selected tag as OnSelecting so the count matches the listed
        // rows.
        return FeedDataManager.GetFeedCount(new QueryParameters(MMIdentity.UserInfo, scope.Value, MMIdentity.IsGlobalAdmin), m_titleOverview.SelectedTag, null);
    }

    #endregion Protected Methods
    #region Action Bar

    /// <summary>
    /// Button names reach the client script through ToString, so renaming a member changes what the
    /// script receives.
    /// </summary>
    public enum ActionBarButtons
    {
        Refresh = 0,
        New = 1,
        Delete = 2,
    }

    public void RaisePostBackEvent(string strButtonId)
    {
        // Ids that match none of the three constants are ignored.
        if (strButtonId == ButtonId_Refresh)
            OnRefreshClicked();
        else
            if (strButtonId == ButtonId_Add)
                AddClicked();
            else
                if (strButtonId == ButtonId_Delete)
                    OnDeleteClicked();
    }


    protected List<ActionBarButtons> CurrentButtons { get; set; }

    private void ClearActionBar()
    {
        if (CurrentButtons != null)
        {
            CurrentButtons.Clear();
        }
    }

    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(
            new List<ActionBarButtons>
                {
                    button
                }, bHideOtherButtons);
    }

    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        // Created lazily, so the list stays null until the first SetActionBar call.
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

    private void RemoveActionBarButton(ActionBarButtons button)
    {
        if (CurrentButtons == null)
        {
            return;
        }

        // Removes every occurrence of the button; does nothing when no list exists yet.
        CurrentButtons.RemoveAll(b => b == button);
    }

    private void InitActionBar()
    {
        // Registered under its own key so the client action bar is set up on page start.
        Page.ClientScript.RegisterStartupScript(GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        var cmdScript = string.Empty;
        if (CurrentButtons != null)
        {
            // Example: [Refresh, New] becomes "'Refresh', 'New'", giving
            // ";updateActionBar(['Refresh', 'New']);".
            cmdScript = string.Join(", ", (from s in CurrentButtons select string.Format("'{0}'", s.ToString())).ToArray());
        }

        Page.ClientScript.RegisterStartupScript(GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", cmdScript), true);
    }

    #endregion

    protected void m_titleOverview_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        // m_listFeeds comes from the last select and can be null.
        m_titleOverview.OnChangeNumberOfRecords(m_gridOverview, m_listFeeds);
    }
}
