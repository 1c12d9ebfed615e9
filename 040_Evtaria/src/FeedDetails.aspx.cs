/*
 * Serves the page that creates or edits a subscription feed: its name, description, public flag,
 * tags and tenants, plus the list of its subscribers. Page_Init checks permissions against the
 * feed loaded through Feed for CurrentID and fills the General tab. SetActions then fills
 * CurrentButtons, and PreRender hands that list to the client-side updateActionBar script. Action
 * bar clicks come back through RaisePostBackEvent, which validates the "ValidateDetails" group and
 * dispatches to handlers that call Save, which returns the feed ID or -1. The subscriber grid
 * pages on the server and pads an empty page with a hidden placeholder row, and two static page
 * methods feed autocompletion for subscriber names and tags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;

using System.Web.Script.Services;

using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Text;

using Evtaria.DataAccess;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.CommonData;
using Evtaria.DataAccess.EA.ActiveDirectory;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.DataAccess.EA.Feeds;

using Evtaria.Web.UI;

using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Tenants;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.Http;
using Evtaria.Models.Feeds;
using Evtaria.Xml.UserMessages;

public partial class SubscriptionFeedDetailsPage : DetailsPage, IPostBackEventHandler
{
    /// <summary>
    /// Values match the tab indices of m_tabHeader. Page_PreRender compares SelectedIndex against
    /// Managers, and Page_Load uses the member count (3) as the upper bound for PresetTabIndex.
    /// </summary>
    private enum Tabs
    {
        General = 0,
        Subscriptions = 1,
        Managers = 2
    }

    #region "Fields"

    /// <summary>
    /// Target for item-not-found redirects, the back button, Save &amp; Close and Finish.
    /// </summary>
    private const string OVERVIEW_PAGE = "SubscriptionFeeds.aspx";
    #endregion

    #region "Properties"

    /// <summary>
    /// Loaded lazily at most once per request and cached in m_feed, so repeated reads in Init,
    /// PreRender and the grid handlers query once. It stays null while CurrentID is zero or
    /// negative, which is how the rest of the page detects a feed that hasn't been saved yet.
    /// </summary>
    private SubscriptionTag Feed
    {
        get
        {
            if (CurrentID > 0 && m_feed == null)
            {
                m_feed = SubscriptionsDataManager.GetSubscriptionTag(CurrentID);
            }

            return m_feed;
        }
        set { m_feed = value; }
    }
    private SubscriptionTag m_feed;

    protected bool DummyManagerEntryUsed
    {
        get;
        set;
    }

    /// <summary>
    /// Set by m_gridViewSubscriber_OnSelecting when no real subscriber exists, so
    /// m_gridViewSubscriber_DataBound knows row 0 is only a placeholder and hides it.
    /// </summary>
    protected bool DummySubscriberEntryUsed
    {
        get;
        set;
    }

    protected override object CurrentItem
    {
        get { return Feed; }
    }

    protected override HeaderControl Header
    {
        get { return m_header; }
    }

    protected override TabHeader TabHeaderControl
    {
        get { return m_tabHeader; }
    }

    #endregion

    /// <summary>
    /// Only feed-level view and edit permissions in any positive scope are listed here. The check
    /// against this specific feed, or against CreateFeed for a new one, is done in Page_Init.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return new PermissionRequirement[]
            {
                //No global manage permission is required here

                new PermissionRequirement
                {
                    Type = Evtaria.Models.AccessControl.PermissionTypes.ViewFeed,
                    Scope = RoleManager.ANY_POSITIVE_SCOPE
                },

                new PermissionRequirement
                {
                    Type = Evtaria.Models.AccessControl.PermissionTypes.EditFeed,
                    Scope = RoleManager.ANY_POSITIVE_SCOPE
                }
            };
        }
    }

    #region "Events"

    /// <summary>
    /// Scripts are registered before the redirect checks. Each redirect branch returns, so tenant
    /// and form initialisation never run for a rejected request. Controls are filled in Init,
    /// before ASP.NET applies posted form data, so on a postback the user's entered values replace
    /// the values loaded from the database.
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e)
    {
        base.Page_Init(sender, e);

        m_titleSubscriptions.SetPageSize(m_gridViewSubscriber);

        //Script registrieren
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/watermarkExtender" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/popupControl" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/ownershipTable" + JS));

        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/controls" + JS));

        //Bei Fehlern zurückleiten
        if (DetailsPageState == DetailsPageStates.EditRecordNotFound)
        {
            RedirectForItemNotFound(OVERVIEW_PAGE);
            return;
        }
        else if (Feed == null)
        {
            // A null Feed without a not-found state means a new feed is being added, which needs
            // CreateFeed rather than an edit right on an existing feed.
            if (!ValidatePermission(MMIdentity.UserInfo, Evtaria.Models.AccessControl.PermissionTypes.CreateFeed, RoleManager.ANY_POSITIVE_SCOPE))
            {
                //The user has no permission to create new feeds
                RedirectForInsufficientPermissions();
                return;
            }
        }
        else if (!RoleManager.HasEditFeedPermissions(MMIdentity.UserInfo, Feed.ID))
        {
            RedirectForInsufficientPermissions();
            return;
        }

        // Passes null for a new feed, so the tenant selector starts without stored tenants.
        InitTenants(Feed?.ID);

        //Allgemein
        InitGeneralTag(Feed);

        InitActionBar();
    }

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        //Willkommensseite
        if (!IsPostBack && DetailsPageState == DetailsPageStates.Add)
        {
            m_tabHeader.DisableAllTabsExceptFirst();
        }

        //Ggf. Tabnummer (aud dem PageState) selektieren
        if (DetailsPageState == DetailsPageStates.Add)
        {
            // In add mode the tag box is prefilled from the tag carried in the referring page's
            // state.
            if (ReferringPageState != null && !string.IsNullOrEmpty(ReferringPageState.Tag))
            {
                m_txtTag.Text = ReferringPageState.Tag;
            }
        }

        // Rejects out-of-range indices, e.g. with three tabs a preset of 3 is ignored and 2
        // navigates to Managers.
        if (PresetTabIndex != null && PresetTabIndex < Enum.GetValues(typeof(Tabs)).Length)
        {
            m_tabHeader.NavigateTo(PresetTabIndex.Value);
        }

        // Recomputed on every load, because the active view and CurrentID decide which buttons
        // apply.
        SetActions();
    }

    protected override void Page_PreRender(object sender, EventArgs e)
    {
        // Fill page state
        CurrentPageState.RecordID = CurrentID;
        CurrentPageState.GotoPageAppendix = Request.Url.Query;

        //Page Headlines initialisieren
        InitSubHeaders(Feed);

        //Register initializing script in sync mode if edit tab is selected
        //(Needed for copy events to be loaded and editable)
        if (m_tabHeader.SelectedIndex == (int)Tabs.Managers)
        {
            // The ownership table is only initialised when the Managers tab is the one shown.
            ScriptManager.RegisterStartupScript(this, GetType(), "initOwnerTable", ";initOwnership();", true);
        }

        UpdateActionBar();

        //If there is a change at the tenant configuration, the
        //feed must be updated also if the feed itself is unchanged
        if (TenantSelectionManager.BufferSelectedTenantIDs(Session, m_pcTenants, EntityTypes.Feed))
        {
            // The warning only makes sense for an existing feed that passed validation; in add
            // mode nothing has been stored yet.
            if (this.DetailsPageState == DetailsPageStates.Edit && this.Page.IsValid == true)
            {
                m_header.SetHeader(Resources.UserMessages.WARNING_FEED_TENANTS_CHANGED, HeaderTypes.Warning);
            }
        }

        base.Page_PreRender(sender, e);
    }

    #endregion

    #region "Event handler"

    //Display the current feed name in the headline
    private void InitSubHeaders(SubscriptionTag feed)
    {
        // Appends the feed name to each section title, e.g. a "General" title becomes "General
        // (Alerts)" for a feed named Alerts. A new feed gets the generic headline only when the
        // action is add.
        if (feed != null)
        {
            m_titleGeneral.Text += string.Format(" ({0})", feed.Name);
            m_titleSubscriptions.Text += string.Format(" ({0})", feed.Name);

            SetPageHeadline(feed.Name);
        }
        else if (CurrentAction == StandardPageActions.add)
        {
            SetPageHeadline(Resources.StringTable.PAGE_HEADLINE_NEW_NOTIFICATION_FEED);
        }
    }

    private void InitGeneralTag(SubscriptionTag feed)
    {
        if (feed != null)
        {
            m_txtName.Text = feed.Name;
            m_txtDescription.Text = feed.Description;

            // The AD name and AD description rows are shown only for AD-synchronized feeds. The AD
            // description row always follows the visibility of the AD name row.
            m_trADName.Visible = feed.IsADSynchronized;
            m_trADDescription.Visible = m_trADName.Visible;

            // Null AD values leave the controls at their markup defaults instead of writing null
            // into them.
            if (feed.ADName != null)
            {
                m_labelADNameValue.Text = feed.ADName;
            }

            if (feed.ADDescription != null)
            {
                m_txtADDescription.Text = feed.ADDescription;
            }

            // IsPublic is compared with == true, so a null value shows as unchecked.
            m_chkPublic.Checked = feed.IsPublic == true;

            // Tags are shown comma-separated. Save splits this text on ',' and ';' without
            // trimming, so "a, b" comes back as "a" and " b".
            var tags = FeedDataManager.GetFeedTags(feed.ID).Select(t => t.Name).ToArray();
            m_txtTag.Text = string.Join(", ", tags);
        }
        else
        {
            m_trADName.Visible = false;
            m_trADDescription.Visible = false;
        }
    }

    private void InitTenants(int? feedId)
    {
        TenantSelectionManager.InitTenantSelection(feedId, EntityTypes.Feed, m_pcTenants, labelTenants, m_trTenants, m_ValidateTenants);

        // On a fresh GET the session buffer is emptied, so a tenant selection left from an earlier
        // visit doesn't leak into this feed's subscriber lookups.
        if (!IsPostBack)
        {
            //Clear selection (empty the session buffer) after page refresh
            TenantSelectionManager.ClearSelectedTenantIDs(Session, EntityTypes.Feed);
        }
    }

    /// <summary>
    /// The row's data key is the subscription's ID and is passed to the delete call. The grid's
    /// data source then rebinds as usual.
    /// </summary>
    protected void m_gridViewSubscriber_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        //Remove Recipient
        SubscriptionsDataManager.Delete(Convert.ToInt32(m_gridViewSubscriber.DataKeys[e.RowIndex].Value));
    }

    /// <summary>
    /// Autocomplete page method; it is static, so it can't use Feed and takes the feed ID from the
    /// stored page state. Results are cached in SessionCache for 150 ms keyed only by prefixText,
    /// so a repeated prefix within that window returns the earlier array whatever count is passed.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public static string[] GetSubscriberNames(string prefixText, int count)
    {
        string[] values = SessionCache.Get(prefixText) as string[];
        if (values != null)
        {
            return values;
        }

        PageMethodResult result = FundamentalBasePage.PerformWebMethodAction(delegate ()
        {
            var user = MMIdentity.Current.UserInfo;
            PageState pageState = PageState.GetCurrentPageState();

            // Without a record ID in the page state there is no feed to look subscribers up for,
            // so an empty list is returned.
            if (pageState.RecordID == null)
            {
                //no current tag -> no further handling
                return new string[] { };
            }

            //Result
            int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(HttpContextManager.GetCurrentHttpContext()?.Session, EntityTypes.Feed)?.ToArray();
            // The global-admin flag is true only when no tenant is selected and the user is a
            // global admin. For example, a null buffer plus a global admin gives true, while a
            // selection of {3} gives false regardless of role.
            return SubscriptionsDataManager.GetAvailableSubscribers(user.Id, pageState.RecordID.Value, tenantIDs,
                                  (tenantIDs == null || tenantIDs.Any() == false) && user.IsGlobalAdmin(), prefixText, count)
                .Select(u => u.DisplayName).ToArray();
        });

        // Any non-OK status, or a null result, yields an empty array instead of an error, so the
        // autocomplete shows no suggestions.
        if (result != null && result.Status == PAGE_METHOD_STATUS_OK)
        {
            values = result.Result as string[];
            SessionCache.Add(prefixText, values, TimeSpan.FromMilliseconds(150));
            return values;
        }

        return new string[] { };
    }

    /// <summary>
    /// Requires a saved feed, because Feed.ID is dereferenced after the user check. Checks run in
    /// order: blank input is ignored, an unknown user name is rejected, an already subscribed user
    /// is rejected, and a user outside the selected tenants is rejected with the same not-found
    /// message as an unknown name. Each rejection clears the box.
    /// </summary>
    public void m_txtAddSubscriber_OnTextChanged(object sender, EventArgs e)
    {
        var textBox = sender as TextBox;
        string value = textBox.Text.Trim();
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        if (!SystemObjectDataManager.ObjectExists(value, EntityTypes.User))
        {
            //Wrong user ID
            m_header.SetHeader(string.Format(Resources.UserMessages.ERROR_USERNAME_NOT_FOUND, value), HeaderTypes.Error);
            textBox.Text = "";
            return;
        }

        var user = MMIdentity.Current.UserInfo;
        int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(Session, EntityTypes.Feed)?.ToArray();

        var availableSubscriber = SubscriptionsDataManager.GetAvailableSubscriber(Feed.ID, value);
        // A null result from GetAvailableSubscriber is reported as an existing subscription for
        // this feed.
        if (availableSubscriber == null)
        {
            m_header.SetHeader(string.Format(Resources.StringTable.FEED_DETAILS_SUBSCRIPTION_ALREADY_EXISTS, value, Feed.Name), HeaderTypes.Error);
            textBox.Text = "";
            return;
        }

        if (!SubscriptionsDataManager.IsSubscriberAvailableFor(user.Id, Feed.ID, tenantIDs,
                    (tenantIDs == null || tenantIDs.Any() == false) && user.IsGlobalAdmin(), availableSubscriber))
        {
            m_header.SetHeader(string.Format(Resources.UserMessages.ERROR_USERNAME_NOT_FOUND, value), HeaderTypes.Error);
            textBox.Text = "";
            return;
        }

        // The subscription is recorded as made by another user, with the current user as the
        // actor. The grid then rebinds to show the new row.
        SubscriptionsDataManager.Insert(Feed.ID, availableSubscriber.SystemType, availableSubscriber.ID.Value, Evtaria.Models.Feeds.SubscriptionOptions.SubscribedByOtherUser, MMIdentity.ID);

        //Update Grid View
        m_gridViewSubscriber.DataBind();
    }

    /// <summary>
    /// Adjusts each row's delete button as it binds. AD-synchronized subscribers can't be deleted
    /// here, so their button is disabled and greyed.
    /// </summary>
    protected void btDeleteSubscriber_DataBinding(object sender, EventArgs e)
    {
        //Modify delete button properties based on the currently bound dataitem

        ImageButtonControl rowDeleteButton = sender as ImageButtonControl;
        if (rowDeleteButton != null)
        {
            SubscriberViewInfo subscriberInfo = DataBinder.GetDataItem(rowDeleteButton.NamingContainer) as SubscriberViewInfo;
            if (subscriberInfo != null)
            {
                if (subscriberInfo.IsADSynchronized)
                {
                    rowDeleteButton.Enabled = false;
                    rowDeleteButton.ImageUrl = "~/images/delete2_disabled.png";
                }
                else if (subscriberInfo.UseDeleteConfirmation)
                {
                    // Wraps the existing postback script in a confirm prompt. The "javascript:"
                    // prefix is stripped so the call can sit inside the braces, and
                    // JavaScriptStringEncode keeps quotes in the message from ending the '...'
                    // literal. For example, "javascript:__doPostBack(x)" becomes "if
                    // (confirm('msg')) { __doPostBack(x) } else return false;".
                    rowDeleteButton.OnClientClick = string.Format("if (confirm('{0}')) {{ {1} }} else return false;",
                        HttpUtility.JavaScriptStringEncode(subscriberInfo.DeleteConfirmationString), rowDeleteButton.OnClientClick.Replace("javascript:", ""));
                }
            }
        }
    }

    /// <summary>
    /// Holds the list built by the last Selecting call in this request. It is the same list object
    /// that may later receive the placeholder row, and it is null if no select ran.
    /// </summary>
    private List<SubscriberViewInfo> m_listSubscribers = null;

    /// <summary>
    /// Paging is done in the data layer. Only the requested page is fetched, and the total comes
    /// from a separate count query so the pager can span all pages.
    /// </summary>
    protected void m_gridViewSubscriber_OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        var startRowIndex = Utils.ToNullable(e.Arguments.StartRowIndex);
        var maximumRows = Utils.ToNullable(e.Arguments.MaximumRows);

        var tag = Feed;
        var subscribers = tag != null
            ? SubscriptionsDataManager.GetSubscriptions(MMIdentity.ID, MMIdentity.IsGlobalAdmin, tag.ID, startRowIndex, maximumRows)
                .Select(q => new SubscriberViewInfo(q, this.m_gridViewSubscriber)).ToList()
            : new List<SubscriberViewInfo>();

        m_listSubscribers = subscribers;

        var subscribersCount = tag != null ? SubscriptionsDataManager.GetSubscriptionCount(MMIdentity.ID, MMIdentity.IsGlobalAdmin, tag.ID) : 0;

        // An empty page gets a placeholder item so the grid still renders a row and its footer
        // with the add control. The reported total is forced to 1 to match, while the pager title
        // receives the real count of 0.
        if (subscribers.Count == 0)
        {
            subscribers.Add(new SubscriberViewInfo());
            DummySubscriberEntryUsed = true;
        }

        e.Result = subscribers;
        e.Arguments.TotalRowCount = (subscribersCount != 0 ? subscribersCount : 1);

        //Update pager information
        m_titleSubscriptions.UpdatePagingInformation(subscribersCount, m_gridViewSubscriber.PageIndex);
    }

    protected void m_gridViewSubscriber_DataBound(object sender, EventArgs e)
    {
        if (DummySubscriberEntryUsed)
        {
            // Row 0 is the placeholder added in the Selecting handler, and it is hidden after
            // binding.
            m_gridViewSubscriber.Rows[0].Visible = false;
        }
    }

    protected void m_gridViewSubscriber_PreRender(object sender, EventArgs e)
    {
        // Always show footer to access "add" control
        GridViewManager.InitGridViewFooterForAddControl(m_gridViewSubscriber);
    }

    /// <summary>
    /// Button names travel as strings. UpdateActionBar sends them to the client with ToString, and
    /// RaisePostBackEvent parses the posted name back into this enum.
    /// </summary>
    protected enum ActionBarButtons
    {
        Cancel,
        Next,
        Save,
        SaveClose
    }

    /// <summary>
    /// In add mode on the first view, a feed without an ID gets Cancel, Save and Save &amp; Close,
    /// and one with an ID gets only the two save buttons. Other views get an empty list, which
    /// still clears earlier buttons. Edit mode shows Save only, and other states leave
    /// CurrentButtons unchanged.
    /// </summary>
    private void SetActions()
    {
        if (DetailsPageState == DetailsPageStates.Add)
        {
            List<ActionBarButtons> buttons = new List<ActionBarButtons>();

            if (m_multiView.ActiveViewIndex == 0 && CurrentID <= 0)
            {
                buttons.Add(ActionBarButtons.Cancel);
            }
            if (m_multiView.ActiveViewIndex == 0)
            {
                buttons.Add(ActionBarButtons.Save);
                buttons.Add(ActionBarButtons.SaveClose);
            }

            SetActionBar(buttons, true);
        }
        else if (DetailsPageState == DetailsPageStates.Edit)
        {
            SetActionBar(ActionBarButtons.Save, true);
        }
    }

    #endregion

    #region "Database"

    /// <summary>
    /// Returns the new or existing feed ID, or -1 when the page is invalid. It relies on validation
    /// having run first, which RaisePostBackEvent does by validating the "ValidateDetails" group.
    /// </summary>
    private int Save()
    {
        if (this.Page.IsValid)
        {
            SubscriptionTag feed;
            bool bNewEntry;
            if (CurrentID > 0)
            {
                feed = Feed;
                bNewEntry = false;
            }
            else
            {
                feed = new SubscriptionTag();
                bNewEntry = true;
            }

            //Initialize
            feed.Name = m_txtName.Text;
            feed.IsPublic = m_chkPublic.Checked;
            // The description is limited to its first 1000 characters, e.g. 1200 typed characters
            // store characters 0 to 999.
            if (m_txtDescription.Text.Length >= 1000)
            {
                feed.Description = StringHelper.SafeSubstring(m_txtDescription.Text, 0, 1000);
            }
            else
            {
                feed.Description = m_txtDescription.Text;
            }
            string[] tags = m_txtTag.Text.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

            if (!bNewEntry)
            {
                //Update
                if (feed.IsADSynchronized)
                {
                    // FeedOptions is rebuilt from scratch on each update. It starts from the AD
                    // flag and adds an edited flag for the name or the description when it differs
                    // from the AD value.
                    feed.FeedOptions = FeedOptions.AD_Synchronized;
                    if (feed.Name != feed.ADName)
                    {
                        feed.FeedOptions = feed.FeedOptions | FeedOptions.AD_SyncedFeedNameEdited;
                    }
                    // A description that differs only as blank versus null, e.g. "" against a null
                    // AD description, doesn't count as edited, because at least one side must
                    // contain non-whitespace.
                    if (feed.Description != feed.ADDescription && (!string.IsNullOrWhiteSpace(feed.Description) || !string.IsNullOrWhiteSpace(feed.ADDescription)))
                    {
                        feed.FeedOptions = feed.FeedOptions | FeedOptions.AD_SyncedFeedDescriptionEdited;
                    }
                }
                else
                {
                    feed.FeedOptions = FeedOptions.None;
                }

                FeedDataManager.UpdateFeed(feed, tags);

                TenantSelectionManager.SaveTenants(feed.ID, EntityTypes.Feed, m_pcTenants, false);
                if (feed.IsADSynchronized)
                {
                    // The AD object record linked to this feed gets the same tenant IDs, so its
                    // tenants follow the feed's.
                    int? adId = ActiveDirectoryDataManager.GetActiveDirectoryInfoID(ObjectTypes.SubscriptionTeam, feed.ID);
                    if (adId != null)
                    {
                        TenantDataManager.SetTenantsOfEntity(adId.Value, EntityTypes.ADObject, TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants));
                    }
                }
            }
            else
            {
                //Insert
                int nID = FeedDataManager.InsertFeed(feed, MMIdentity.ID, tags);
                TenantSelectionManager.SaveTenants(nID, EntityTypes.Feed, m_pcTenants, true);

                return nID;
            }

            return feed.ID;
        }
        else
        {
            SetValidationErrorIfInvalid(m_header);
        }

        return -1;
    }

    #endregion

    #region "Events Actionbar"

    protected override void m_btBack_OnClick(object sender, EventArgs e)
    {
        RedirectToOverviewOrReferrer(OVERVIEW_PAGE);
    }

    protected override void m_btSave_OnClick(object sender, EventArgs e)
    {
        // Taken before Save so the add-versus-edit decision reflects the state the user submitted
        // from.
        bool bNew = CurrentID <= 0;
        int? nID = Save();

        if (nID != -1)
        {
            m_header.SetHeader(Resources.UserMessages.OK_DATA_ADDED, PageHeaderInfoType.StatusOK);

            // After an add, the browser is redirected to the same page with action=edit, the new
            // id and subaction=added. The reload then runs in edit mode for the stored feed.
            if (bNew)
            {
                //Redirect after add
                List<Evtaria.Web.Helper.RequestParam> reqParams = new List<Evtaria.Web.Helper.RequestParam>();
                reqParams.Add(new Evtaria.Web.Helper.RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.action, StandardPageActions.edit.ToString()));
                reqParams.Add(new Evtaria.Web.Helper.RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.id, nID.ToString()));
                reqParams.Add(new Evtaria.Web.Helper.RequestParam(Evtaria.Web.Helper.RequestParam.ReqParams.subaction, "added"));

                UrlManager.Redirect(Evtaria.Web.Helper.WebIOHelper.GetInstance().GetCompiledRequestUrl(reqParams));
            }
        }
    }

    protected override void m_btSaveFinish_OnClick(object sender, EventArgs e)
    {
        int? nID = Save();
        if (nID != -1)
        {
            m_header.SetHeader(Resources.UserMessages.OK_DATA_ADDED, PageHeaderInfoType.StatusOK);
            RedirectToOverviewOrReferrer(OVERVIEW_PAGE);
        }
    }

    protected override void m_btSaveNext_OnClick(object sender, EventArgs e)
    {
        int? nID = Save();

        if (nID != -1)
        {
            bool bNew = CurrentID <= 0;

            // Note: Some conditions in Next Callback are triggered by CurrentID
            //       -> Set CurrentID before calling next callback.
            this.CurrentID = (int)nID;
            if (bNew)
            {
                InitSubHeaders(Feed);
            }

            this.TabHeaderControl.NavigateNext();
        }
    }

    protected override void m_btFinish_OnClick(object sender, EventArgs e)
    {
        UrlManager.Redirect(GetBackToOverviewURL(OVERVIEW_PAGE), true);
    }

    protected void m_tabHeader_ValidationFailure(object sender, EventArgs e)
    {
        SetValidationErrorIfInvalid(m_header);
    }

    protected void m_tabHeader_NavigatedEvent(object sender, TabHeader.NavigationEventArgs args)
    {
        SetActions();
    }

    protected void m_tabHeader_NavigateToEvent(object sender, TabHeader.NavigateToEventArgs args)
    {
    }

    protected void m_validateNameUnique_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // When editing, the name check excludes this feed's own ID within the subscription-feed
        // type. For a new feed the name is checked without a type or ID.
        if (CurrentID > 0)
        {
            args.IsValid = !SystemObjectDataManager.NameExists(m_txtName.Text, RecipientTypes.SubscriptionFeed, CurrentID);
        }
        else
        {
            args.IsValid = !SystemObjectDataManager.NameExists(m_txtName.Text);
        }
    }

    /// <summary>
    /// Tag autocomplete limited to the user's ViewFeed scope. A user without that scope makes the
    /// delegate return null, and the cast below passes that null through when the status is OK.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public static string[] GetTabCompletionList(string prefixText, int count, string contextKey)
    {
        PageMethodResult result = FundamentalBasePage.PerformWebMethodAction(delegate ()
        {
            var user = MMIdentity.Current.UserInfo;
            var scope = RoleManager.GetPermissionScope(user, Evtaria.Models.AccessControl.PermissionTypes.ViewFeed);
            if (scope == null)
                return null;
            return FeedDataManager.GetFeedTags(user.Id, scope.Value, user.IsGlobalAdmin(), prefixText, count).Select(t => t.Name).ToArray();
        });

        if (result != null && result.Status == PAGE_METHOD_STATUS_OK)
        {
            return (string[])result.Result;
        }

        return new string[] { };
    }

    #endregion

    #region IPostBackEventHandler interface implementation ( for action bar )

    /// <summary>
    /// Rebuilt on each request by SetActions and sent to the client by UpdateActionBar in
    /// PreRender.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }

    /// <summary>
    /// The argument is a button name from the client action bar. Names that don't parse as
    /// ActionBarButtons are ignored.
    /// </summary>
    public void RaisePostBackEvent(string strButtonId)
    {
        try
        {
            try
            {
                if (!EnumTryParse(strButtonId, out ActionBarButtons button))
                {
                    return;
                }

                if (button == ActionBarButtons.Cancel)
                {
                    m_btBack_OnClick(this, null);
                }

                // Validation runs before dispatch, so Save sees a valid or invalid page instead of
                // one that was never validated.
                Page.Validate("ValidateDetails");

                switch (button)
                {
                    case ActionBarButtons.Save:
                        m_btSave_OnClick(this, null);
                        break;

                    case ActionBarButtons.SaveClose:
                        m_btSaveFinish_OnClick(this, null);
                        break;

                    case ActionBarButtons.Next:
                        m_btNext_OnClick(this, null);
                        break;
                }
            }
            catch (System.Data.Common.DbException e)
            {
                // Database errors are wrapped as a generic database WebUIException, which the
                // outer catch logs and shows in the header.
                throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.DatabaseGeneric, e);
            }
            catch (Evtaria.Web.Security.SecurityException)
            {
                // Security exceptions skip the outer catch, which only handles WebUIException, and
                // leave this method.
                throw;
            }
            catch (Evtaria.Web.UI.WebUIException)
            {
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.InternalError, e);
            }
        }
        catch (Evtaria.Web.UI.WebUIException ex)
        {
            // The format places the exception at {0} and the button ID at {1}, matching the
            // argument order.
            Logger.LogErrorFormat("Unexpected error while handling postback event for button with ID '{1}'. Exception: {0}", Logger.FormatExceptionLogString(ex), strButtonId);
            m_header.SetHeader(ex.Message, PageHeaderInfoType.Error);
        }
    }

    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        //Set Actionbar Button
        SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
    }

    /// <summary>
    /// With bHideOtherButtons set, the list is cleared and replaced; otherwise the buttons are
    /// appended to those already set in this request.
    /// </summary>
    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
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

    protected void InitActionBar()
    {
        //Initialize the Actionbar
        Page.ClientScript.RegisterStartupScript(GetType(), "initActionBar", "initActionBar();", true);
    }

    /// <summary>
    /// Example: CurrentButtons [Save, SaveClose] produces ";updateActionBar(['Save',
    /// 'SaveClose']);", and a null list produces ";updateActionBar([]);". The leading semicolon
    /// ends any preceding unterminated startup script.
    /// </summary>
    private void UpdateActionBar()
    {
        //Helper to change action bar buttons after page load

        string str = string.Empty;
        if (CurrentButtons != null)
        {
            str = string.Join(", ", CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());
        }

        Page.ClientScript.RegisterStartupScript(GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", str), true);
    }

    #endregion

    #region "Helper"

    protected void SetPageHeadline(string strHeadline)
    {
        // The headline is set only under a MasterLayout master page; with any other master, or
        // none, the call does nothing.
        if (Master == null)
        {
            return;
        }

        if (Master is MasterLayout)
        {
            (Master as MasterLayout).SetPageHeadline(strHeadline);
        }
    }

    protected void m_titleSubscriptions_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        // Uses the list kept from this request's Selecting call, which may include the placeholder
        // row or be null if no select ran.
        m_titleSubscriptions.OnChangeNumberOfRecords(m_gridViewSubscriber, m_listSubscribers);
    }

    #endregion
}
