/*
 * Code-behind for the page that creates and edits a single user. It also edits that user's
 * notification profiles, each of which holds an ordered chain of media channels. Data-binding
 * handlers attach client scripts that post back with arguments such as "AddMedia_0_…" or
 * "MoveMedia_0_2_3". The profile and media indexes in these arguments come from
 * m_nCurrentNotificationProfileInfoIndex and MediaTypeInfoIndex as they stand when each control is
 * bound. AddMedia, RemoveMedia, MoveMedia and UpdateNagChannel change the shared
 * NotificationProfileInfos list, mark the profile Changed, and then call SaveNotificationProfiles
 * to persist it. The rest of the class lazily builds the tab control and tabs, keeps small values
 * in ViewState or Session, and handles the add, edit, delete and page-load actions, including
 * permission checks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Linq;
using EAPortal.Data.MMEATableAdapters;
using EAPortal.Data;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Web;
using Evtaria.Web.Helper;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.TabControl;
using Resources;
using MediaType = Evtaria.Common.Definitions.MediaType;

public partial class Users : UsersPage
{
    private string VALIDATION_GROUP_NEWCONTACTADDRESS = "vgNewContactAddress";

    private System.Drawing.Color COLOR_ERROR = System.Drawing.Color.FromName("#FF5544");

    private System.Drawing.Color COLOR_BLANK = System.Drawing.Color.Empty;

    private char[] m_arrayInvalidProfnameChars = new char[] { ';' };

    private List<System.Web.UI.Control> m_listAddressControlsToRegister =
        new List<System.Web.UI.Control>();

    /// <summary>
    /// One manager per page instance, shared by AddMedia, SaveNotificationProfiles and the contact
    /// validator binding.
    /// </summary>
    private MediaChainManager m_contactMediaManager = new MediaChainManager();

    /// <summary>
    /// Filled by the constructor with the module address of each licensed internal component; stays
    /// empty when none is licensed.
    /// </summary>
    private List<string> m_listDefaultInterfaces = new List<string>();

    /// <summary>
    /// Builds the items for the "add channel" dropdown. The first item is always a prompt, followed
    /// by the display names of usable channels not already present in MediaChainMediaInfosAll,
    /// ordered by DisplayOrder. For example, with three usable channels of which two are already in
    /// the chain, the result is the prompt plus one name.
    /// </summary>
    protected string[] GetMediasToAdd()
    {
        // Usable means having a non-empty Value, not being a link, and not being hidden for
        // tenants.
        var validMedias = MediaChainMediaInfosDb.Where(m =>
            !string.IsNullOrEmpty(m.Value) &&
            m.Link == false && !m.NotAvailableForTenants)
            .ToList();

        if (!validMedias.Exists(m => m.MediaType == MediaType.MediaTypes.SIGNL))
        {
            if (validMedias.Exists(m => m.MediaType == MediaType.MediaTypes.WorkPhone))
            {
                // The SIGNL entry is looked up in the unfiltered list, so it can be offered
                // alongside a WorkPhone even when the Value or Link filter above excluded it; only
                // NotAvailableForTenants still blocks it.
                var signalInfo = MediaChainMediaInfosDb.Where(
                        m => m.MediaType == MediaType.MediaTypes.SIGNL).FirstOrDefault();

                if (signalInfo != null && signalInfo.NotAvailableForTenants == false)
                {
                    validMedias.Add(signalInfo);
                }
            }
        }
        
        List<string> listAdd =
            new List<string>();
        listAdd.Add(StringTable.MEDIA_TYPE_DROPDOWN_ADD_CHANNEL);

        // A channel counts as already present when MediaChainMediaInfosAll holds an entry with the
        // same MediaType and the same Site.
        listAdd.AddRange(
            validMedias.Where(
                    m =>
                        MediaChainMediaInfosAll.Count(
                            m1 => m1.MediaType == m.MediaType && m1.Site == m.Site) == 0).
                OrderBy(m => m.DisplayOrder).Select(m => m.MediaTypeAndSiteDisplay));
       
        // Only the prompt is left, so it is replaced by the "no more channels" text; the list then
        // still has one item, which makes m_ddAddMedia_DataBound disable the dropdown.
        if (listAdd.Count == 1)
        {
            listAdd.Clear();
            listAdd.Add(StringTable.MEDIA_TYPE_DROPDOWN_NO_MORE_CHANNELS);
        }

        return listAdd.ToArray();
    }

    /// <summary>
    /// strMedia is the display text posted back by the add dropdown, matched against
    /// MediaTypeAndSiteDisplay; an empty value does nothing.
    /// </summary>
    protected void AddMedia(int nNotificationProfileInfoIndex, string strMedia)
    {
        if (string.IsNullOrEmpty(strMedia))
        {
            return;
        }

        var notiProfile = NotificationProfileInfos[nNotificationProfileInfoIndex];
        MediaChainMediaTypeInfo mediaInfo =
            MediaChainMediaInfosDb.
                Where(m => m.MediaTypeAndSiteDisplay == strMedia).FirstOrDefault();

        // Adding a channel whose MediaType and Site already appear in this profile is ignored, so
        // a profile holds each type/site pair at most once.
        if (notiProfile.MediaTypeInfos.Exists(
                m => m.MediaType == mediaInfo.MediaType && m.Site == mediaInfo.Site))
        {
            return;
        }

        // The changes below are made on the result of Clone rather than on the entry taken from
        // MediaChainMediaInfosDb.
        mediaInfo = mediaInfo.Clone();

        if (mediaInfo.MediaType == MediaType.MediaTypes.SIGNL)
        {
            // A SIGNL channel gets its contact address loaded for the current user before it is
            // added.
            m_contactMediaManager.LoadMediaChainMediaTypeInfoContactAddress(mediaInfo, GetUser());
        }

        // Readonly makes m_placeHolderValidatorsDataBinding skip contact validation for this entry
        // and makes m_phSynchIcon_DataBinding show the sync icon.
        mediaInfo.Readonly = true;

        // The position equals the list count before Add, which is the index the new entry takes in
        // the list.
        mediaInfo.MediaTypePosition = NotificationProfileInfos[nNotificationProfileInfoIndex].MediaTypeInfos.Count;

        mediaInfo.CreateMediaInfoControls(true);

        NotificationProfileInfos[nNotificationProfileInfoIndex].MediaTypeInfos.Add(mediaInfo);
        NotificationProfileInfos[
            nNotificationProfileInfoIndex].ModificationIndicator = ModificationIndicators.Changed;

        SaveNotificationProfiles();
    }

    /// <summary>
    /// Removes the entry at nMediaIndex and saves. The remaining entries keep their
    /// MediaTypePosition values, because no renumbering happens here, unlike in MoveMedia.
    /// </summary>
    protected void RemoveMedia(int nNotificationProfileInfoIndex, int nMediaIndex)
    {
        var mediaInfos = NotificationProfileInfos[nNotificationProfileInfoIndex].MediaTypeInfos;
        MediaChainMediaTypeInfo mInfo = mediaInfos[nMediaIndex];

        mediaInfos.RemoveAt(nMediaIndex);

        NotificationProfileInfos[
            nNotificationProfileInfoIndex].ModificationIndicator = ModificationIndicators.Changed;

        SaveNotificationProfiles();
    }

    /// <summary>
    /// Keeps at most one nag channel per profile: every entry is cleared first, then the chosen one
    /// is set to bValue, so a false value leaves the profile with none.
    /// </summary>
    protected void UpdateNagChannel(int nNotificationProfileInfoIndex, int nMediaIndex, bool bValue)
    {
        List<MediaChainMediaTypeInfo> mediaInfos = NotificationProfileInfos[nNotificationProfileInfoIndex].MediaTypeInfos;

        mediaInfos.ForEach(m => { m.UseNagChannel = false; });
        mediaInfos[nMediaIndex].UseNagChannel = bValue;

        NotificationProfileInfos[
            nNotificationProfileInfoIndex].ModificationIndicator = ModificationIndicators.Changed;

        SaveNotificationProfiles();
    }

    /// <summary>
    /// nNewPos is 1-based, as offered by m_ddMediaPos_DataBinding. Example: with [A,B,C], moving
    /// index 0 to position 3 removes A to give [B,C], inserts it at index 2 to give [B,C,A], and
    /// renumbers the positions as 1, 2 and 3.
    /// </summary>
    protected void MoveMedia(int nNotificationProfileInfoIndex, int nMediaIndex, int nNewPos)
    {
        List<MediaChainMediaTypeInfo> mediaInfos = NotificationProfileInfos[nNotificationProfileInfoIndex].MediaTypeInfos;

        MediaChainMediaTypeInfo mInfo = mediaInfos[nMediaIndex];

        // The entry is removed before the insert, so nNewPos - 1 is an index into the shortened
        // list; nNewPos must therefore lie between 1 and the original count.
        mediaInfos.RemoveAt(nMediaIndex);
        mediaInfos.Insert(nNewPos - 1, mInfo);

        // Every entry is renumbered from 1 in list order, so positions stay contiguous after the
        // move.
        int nPos = 1;
        foreach (MediaChainMediaTypeInfo info in mediaInfos)
        {
            info.MediaTypePosition = nPos++;
        }

        NotificationProfileInfos[
            nNotificationProfileInfoIndex].ModificationIndicator = ModificationIndicators.Changed;

        SaveNotificationProfiles();
    }

    /// <summary>
    /// Persists all notification profiles of CurrentID, and every edit method ends here. Before
    /// saving, profiles that contain unavailable media types are marked Changed; afterwards the
    /// stored media chain is updated and the user cache clear command is sent.
    /// </summary>
    private void SaveNotificationProfiles()
    {
        foreach (NotificationProfileInfo profileInfo in
            NotificationProfileInfos.Where(
                n =>
                    n.MediaTypeInfosUnavailable != null &&
                        n.MediaTypeInfosUnavailable.Any()))
        {
            // Only profiles still marked None are promoted to Changed; any other indicator is left
            // as it is.
            if (profileInfo.ModificationIndicator == ModificationIndicators.None)
            {
                profileInfo.ModificationIndicator = ModificationIndicators.Changed;
            }
        }


        m_contactMediaManager.SaveNotificationProfileInfos(CurrentID, NotificationProfileInfos);

        var userInfo = GetUser();
        // This branch runs only when the user has a non-empty MediaChain. It writes an empty
        // string as the media chain for profile CurrentID, and any exception is swallowed, so the
        // profile save above stands either way.
        if (userInfo != null && userInfo.MediaChain != null && userInfo.MediaChain.Length > 0)
        {
            try
            { 
                var mmprofilesAdapter = new MMPROFILESTableAdapter();
                mmprofilesAdapter.UpdateMediaChainByProfID("", CurrentID);
            }
            catch
            {
            }
        }

        // Runs on every save, whether or not the media chain update above ran or failed.
        SendClearUserCacheCommandToKernel();
    }

    /// <summary>
    /// The click posts back "NagChannelChanged_{profile}_{media}_{checked}". For example, checking
    /// media 2 of profile 0 sends "NagChannelChanged_0_2_true". The check state is read with jQuery
    /// at click time, and the postback itself is deferred by setTimeout.
    /// </summary>
    protected void m_chkNagChannel_DataBinding(object sender, EventArgs e)
    {
        CheckBox chkNagChannel = sender as CheckBox;

        chkNagChannel.Attributes.Add("onclick",
            string.Format("javascript:setTimeout('__doPostBack(\\'{0}\\',\\'{1}_{2}_' + $(this).is(':checked') + '\\')', 0)",
            chkNagChannel.UniqueID, "NagChannelChanged_" + m_nCurrentNotificationProfileInfoIndex.ToString(),
            MediaTypeInfoIndex));
    }

    /// <summary>
    /// The change posts back "AddMedia_{profile}_{selected text}". The list is enabled only with
    /// more than one item, so a lone prompt or "no more channels" item cannot be chosen.
    /// </summary>
    protected void m_ddAddMedia_DataBound(object sender, EventArgs e)
    {
        DropDownList ddAddMedia = sender as DropDownList;

        ddAddMedia.Attributes.Add("onchange",
            string.Format("javascript:setTimeout('__doPostBack(\\'{0}\\',\\'{1}_' + this.value + '\\')', 0)",
            ddAddMedia.UniqueID, "AddMedia_" + m_nCurrentNotificationProfileInfoIndex.ToString()));

        ddAddMedia.Enabled = ddAddMedia.Items.Count > 1;
    }

    /// <summary>
    /// The change posts back "MoveMedia_{profile}_{media}_{new position}". The items run from 1 to
    /// the length of MediaChainMediaInfosAll, and the 0-based MediaTypeInfoIndex preselects the
    /// matching 1-based position.
    /// </summary>
    protected void m_ddMediaPos_DataBinding(object sender, EventArgs e)
    {
        DropDownList ddMediaPos = sender as DropDownList;

        ddMediaPos.Attributes.Add("onchange",
                string.Format("javascript:setTimeout('__doPostBack(\\'{0}\\',\\'MoveMedia_{1}_{2}_' + this.value + '\\')', 0)",
                    ddMediaPos.UniqueID, m_nCurrentNotificationProfileInfoIndex,
                    MediaTypeInfoIndex));

        for (int i = 0; i < MediaChainMediaInfosAll.Length; i++)
        {
            ddMediaPos.Items.Add((i + 1).ToString());
        }

        ddMediaPos.SelectedIndex = MediaTypeInfoIndex;
    }

    /// <summary>
    /// The image acts as a button and posts back "RemoveMedia_{profile}_{media}" on click.
    /// </summary>
    protected void m_butRemoveMedia_DataBinding(object sender, EventArgs e)
    {
        Image butRemoveMedia = sender as Image;

        butRemoveMedia.Attributes.Add("onclick",
            string.Format("javascript:setTimeout('__doPostBack(\\'{0}\\',\\'RemoveMedia_{1}_{2}\\')', 0)",
            butRemoveMedia.UniqueID,
            m_nCurrentNotificationProfileInfoIndex,
            MediaTypeInfoIndex));
    }

    /// <summary>
    /// Adds the "ValidateContacts" validator from the media manager under the bound media entry.
    /// This happens only when the entry is not readonly, at least one profile holds a matching
    /// channel, and the user is not a synchronized user with a media chain.
    /// </summary>
    protected void m_placeHolderValidatorsDataBinding(object sender, EventArgs e)
    {
        PlaceHolder placeHolderValidators = sender as PlaceHolder;

        object objBoundData =
            DataBinder.GetDataItem(placeHolderValidators.NamingContainer);

        var mediaInfo = (objBoundData as MediaChainMediaTypeInfo);

        // Validation for "Contacts" must only be shown if media info has no readonly flag.
        // Contact Validators for readonly mediainfos must not be added because the user is able
        // to enter the contact addresses at the external directory manager.
        if (!mediaInfo.Readonly)
        {
            int nNumOfOtherMediaTypes = 0;
            // A WorkPhone without a site counts profiles holding either a site-less WorkPhone or a
            // site-less SIGNL; a profile with only a site-less SIGNL therefore also counts.
            if (mediaInfo.MediaType == MediaType.MediaTypes.WorkPhone && mediaInfo.Site == null)
            {
                nNumOfOtherMediaTypes =
                    NotificationProfileInfos.Where(
                        prof =>
                            prof.MediaTypeInfos.Where(
                                media =>
                                    (media.MediaType == MediaType.MediaTypes.WorkPhone || media.MediaType == MediaType.MediaTypes.SIGNL) &&
                                    media.Site == null).Count() > 0).Count();
            }
            else
            {
                // Every other channel counts profiles holding an entry with the same MediaType and
                // Site. The result is a number of profiles, not of entries.
                nNumOfOtherMediaTypes =
                    NotificationProfileInfos.Where(
                        prof =>
                            prof.MediaTypeInfos.Where(
                                media =>
                                    media.MediaType == mediaInfo.MediaType &&
                                    media.Site == mediaInfo.Site).Count() > 0).Count();
            }

            if (nNumOfOtherMediaTypes > 0)
            {
                var user = GetUser();
                // A synchronized user with a non-empty media chain gets no contact validator.
                if (user != null && user.IsSynchronized &&
                    user.MediaChain != null && user.MediaChain.Length > 0)
                {
                    return;
                }

                Control validatorControl =
                    m_contactMediaManager.GetFieldValidatorControl(mediaInfo,
                        "ValidateContacts");

                // The manager may return null, in which case nothing is added.
                if (validatorControl != null)
                {
                    placeHolderValidators.Controls.Add(validatorControl);
                }
            }
        }
    }

    /// <summary>
    /// Shows the refresh icon only for readonly media entries; any other bound item leaves the
    /// placeholder empty.
    /// </summary>
    protected void m_phSynchIcon_DataBinding(object sender, EventArgs e)
    {
        var placeHolder = sender as PlaceHolder;

        var objBoundData =
            DataBinder.GetDataItem(placeHolder.NamingContainer);

        var mediaInfo = objBoundData as MediaChainMediaTypeInfo;
        if (mediaInfo != null && mediaInfo.Readonly)
        {
            placeHolder.Controls.Add(new Image
            {
                ImageUrl = ICON_URL_REFRESH_SMALL,
                ToolTip = "AD Synched"
            });
        }
    }

    /// <summary>
    /// Renders the type/site control for the bound media entry; a sender that is not a PlaceHolder,
    /// or a bound item that is not a media entry, is ignored.
    /// </summary>
    protected void m_phAddress_DataBinding(object sender, EventArgs e)
    {
        var placeHolderEmailAddress = sender as PlaceHolder;
        if (placeHolderEmailAddress == null)
        {
            return;
        }

        object objBoundData = DataBinder.GetDataItem(placeHolderEmailAddress.NamingContainer);
        var mediaInfo = objBoundData as MediaChainMediaTypeInfo;
        if (mediaInfo == null)
        {
            return;
        }

        AddMediaTypeSiteControl(placeHolderEmailAddress, mediaInfo);
    }

    protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
    {
        get
        {
            // Opening the page requires the CreateUser permission with any positive scope.
            return new Evtaria.Web.UI.Roles.PermissionRequirement[] {
                new Evtaria.Web.UI.Roles.PermissionRequirement() {
                    Type=Evtaria.Models.AccessControl.PermissionTypes.CreateUser,
                    Scope=Evtaria.Web.UI.Roles.RoleManager.ANY_POSITIVE_SCOPE} };
        }
    }
    public string RoleChangeConfirmJavascriptString
    {
        get
        {
            // Single quotes in the warning text are escaped so it stays inside the JavaScript
            // string literal.
            return string.Format("return onChangeRole(this, '{0}');", StringTable.PROFILES_WARN_ROLE_CHANGE.Replace("'", "\\'"));
        }
    }

    protected string Referrer
    {
        // Kept in ViewState, so the value lives only across postbacks of this page.
        get { return ViewState["Referrer"] as string; }
        set { ViewState["Referrer"] = value; }
    }

    /// <summary>
    /// Caches the profile count in ViewState. A missing or negative cached value triggers a reload,
    /// and a failed load is stored as 0, so later postbacks do not retry it.
    /// </summary>
    protected long ProfilesCount
    {
        get
        {
            long? numOfProfiles = (long?)ViewState["NumberOfProfiles"];
            if (numOfProfiles == null || numOfProfiles < 0)
            {
                try
                {

                    numOfProfiles =
                        ProfileDataManager.GetNumberOfProfiles();
                }
                catch
                {
                    numOfProfiles = 0;
                }

                ViewState["NumberOfProfiles"] = numOfProfiles;
            }

            return (numOfProfiles == null ? 0 : (long)numOfProfiles);
        }
    }

    protected int OverviewPageIndex
    {
        get
        {
            // Kept in Session, so the overview page index survives leaving and returning to the
            // page; the default is 0.
            return Session["Users.OverviewPageIndex"] != null ? (int)Session["Users.OverviewPageIndex"] : 0;
        }
        set
        {
            Session["Users.OverviewPageIndex"] = value;
        }
    }


    private bool UserAdded
    {
        get
        {
            // True when the subaction request parameter is exactly "added".
            return WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.subaction) == "added";
        }
    }

    private bool CanEditRemoteActionPIN
    {
        get
        {
            // True only while the signed-in user is editing their own record.
            return this.CurrentAction == BasePage.StandardPageActions.edit && this.CurrentID == this.MMIdentity.ID;
        }
    }

    public string SearchText
    {
        get
        {
            return Session["Users.SearchText"] as string;
        }
        set
        {
            Session["Users.SearchText"] = value;
        }
    }

    protected string StateID
    {
        get
        {
            // Computed from the request URL on first use and reused after that; an empty value is
            // computed again.
            if (string.IsNullOrEmpty(m_stateID))
            {
                m_stateID = Evtaria.Web.UI.PageState.GetStateID(this.Request.Url);
            }

            return m_stateID;
        }
    }

    private ProfileMembershipInfo DummyTeam
    {
        get
        {
            // Created once per page instance as a placeholder membership with ID -1 and no
            // members.
            if (m_dummyTeam == null)
            {
                m_dummyTeam = new ProfileMembershipInfo()
                {
                    ID = -1,
                    Name = "dummy",
                    Description = "",
                    Options = 0,
                    MemberCount = 0
                };
            }

            return m_dummyTeam;
        }
    }

    public bool IsUserRolesEnabled
    {
        get
        {
            Evtaria.Web.UI.License.LicenseRestrictions licenseRestrictions = Evtaria.Web.UI.License.LicenseRestrictions.GetLicenseRestrictions();
            // Returns false when no license restrictions can be obtained.
            return (licenseRestrictions != null && licenseRestrictions.IsUserRolesEnabled);
        }
    }

    protected override ExtendedTabControl TabControl
    {
        get
        {
            // Built once per page instance. Skin application and the TabClicked and
            // TabControlsCreated handlers are set up here, so every access returns the same wired
            // control.
            if (m_TabControl == null)
            {
                m_TabControl = new ExtendedTabControl();
                
                m_TabControl.ID = "Tab_UserDetails";
                m_TabControl.SkinID = Evtaria.Web.UI.FundamentalBasePage.SKINID_TAB_CONTROL;
                m_TabControl.ApplyStyleSheetSkin(Page);
                m_TabControl.TabClicked += new ExtendedTabControl.TabClickedDelegate(m_TabControl_TabClicked);
                m_TabControl.TabControlsCreated += new EventHandler(m_TabControl_TabControlsCreated);
                m_TabControl.EnableSessionState = true;
            }
            return m_TabControl;
        }
    }

    public Evtaria.Web.UI.Controls.TabControl.Tab TabDetails
    {
        get
        {
            // Each tab getter below creates its tab once, with its header text, icon and fixed
            // pixel width, and returns that same instance afterwards.
            if (m_tabDetails == null)
            {
                m_tabDetails = new Evtaria.Web.UI.Controls.TabControl.Tab(
                    StringTable.TAB_HEADER_GENERAL, "../images/Tabs/preferences.png", "", new Unit(110d, UnitType.Pixel));

                m_tabDetails.ID = "m_tabUserDetails";
            }
            return m_tabDetails;
        }
    }

    public Evtaria.Web.UI.Controls.TabControl.Tab TabContacts
    {
        get
        {
            if (m_tabContacts == null)
            {
                m_tabContacts = new Evtaria.Web.UI.Controls.TabControl.Tab(StringTable.TAB_HEADER_USER_CONTACTS, "../images/Tabs/mail_write.png", "", new Unit(120d, UnitType.Pixel));

                m_tabContacts.ID = "m_tabUserMembers";
            }
            return m_tabContacts;
        }
    }

    public Evtaria.Web.UI.Controls.TabControl.Tab TabNotificationProfiles
    {
        get
        {
            if (m_tabNotificationProfiles == null)
            {
                m_tabNotificationProfiles = new Evtaria.Web.UI.Controls.TabControl.Tab(StringTable.TAB_HEADER_USER_NOTIFICATION_PROFILES, "../images/Tabs/mobilephone3_clock.png", "", new Unit(120d, UnitType.Pixel));

                m_tabNotificationProfiles.ID = "m_tabNotificationProfile";
            }
            return m_tabNotificationProfiles;
        }
    }

    public Evtaria.Web.UI.Controls.TabControl.Tab TabMemberships
    {
        get
        {
            if (m_tabMemberships == null)
            {
                m_tabMemberships = new Evtaria.Web.UI.Controls.TabControl.Tab(StringTable.TAB_HEADER_USER_MEMBERSHIPS, "../images/Tabs/users_16.png", "", new Unit(110d, UnitType.Pixel));

                m_tabMemberships.ID = "m_tabUserMemberships";
            }
            return m_tabMemberships;
        }
    }

    public Evtaria.Web.UI.Controls.TabControl.Tab TabFeeds
    {
        get
        {
            if (m_tabFeeds == null)
            {
                m_tabFeeds = new Evtaria.Web.UI.Controls.TabControl.Tab(StringTable.MENU_SETUP_SUBSCRIPTION_TAGS, "../images/Subscriptions/notification_feed_16.png", "", new Unit(140d, UnitType.Pixel));

                m_tabFeeds.ID = "m_tabFeeds";
            }
            return m_tabFeeds;
        }
    }

    public Evtaria.Web.UI.Controls.TabControl.Tab TabCallouts
    {
        get
        {
            if (m_tabCallouts == null)
            {
                m_tabCallouts = new Evtaria.Web.UI.Controls.TabControl.Tab(StringTable.MENU_CALLOUTS_MAIN, "../images/Callout/callouts_16_b.png", "", new Unit(140d, UnitType.Pixel));

                m_tabCallouts.ID = "m_tabCallouts";
            }
            return m_tabCallouts;
        }
    }

    private bool TabContactsEnabled
    {
        get
        {
            // The tab-enabled flags are read from page state with a default of false, so a tab
            // stays disabled until its setter has stored true.
            return GetStateBool("TabContactsEnabled", false);
        }
        set
        {
            SetStateBool("TabContactsEnabled", value);
        }
    }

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

    private bool TabCalloutsEnabled
    {
        get
        {
            return GetStateBool("TabCalloutsEnabled", false);
        }
        set
        {
            SetStateBool("TabCalloutsEnabled", value);
        }
    }

    private bool TabNotificationProfilesEnabled
    {
        get
        {
            return GetStateBool("TabNotificationProfilesEnabled", false);
        }
        set
        {
            SetStateBool("TabNotificationProfilesEnabled", value);
        }
    }

    private bool TabMembershipsEnabled
    {
        get
        {
            return GetStateBool("TabMembershipsEnabled", false);
        }
        set
        {
            SetStateBool("TabMembershipsEnabled", value);
        }
    }

    public Users()
    {
        // For each of the three internal components, its module address is appended only if it is
        // licensed, in the order checked here.
        if (Evtaria.Web.UI.Modules.ComponentManagerProxy.Instance.IsComponentLicensed("Internal SMTP Manager"))
        {
            m_listDefaultInterfaces.Add(Evtaria.Web.UI.Modules.ComponentManagerProxy.Instance.GetModuleAddress("Internal SMTP Manager"));
        }

        if (Evtaria.Web.UI.Modules.ComponentManagerProxy.Instance.IsComponentLicensed("Internal DB Manager"))
        {
            m_listDefaultInterfaces.Add(Evtaria.Web.UI.Modules.ComponentManagerProxy.Instance.GetModuleAddress("Internal DB Manager"));
        }

        if (Evtaria.Web.UI.Modules.ComponentManagerProxy.Instance.IsComponentLicensed("Internal Remote Manager"))
        {
            m_listDefaultInterfaces.Add(Evtaria.Web.UI.Modules.ComponentManagerProxy.Instance.GetModuleAddress("Internal Remote Manager"));
        }
    }

    protected override void OnActionAdd()
    {
        // -1 marks a user that does not exist yet.
        this.CurrentID = -1;
    }

    /// <summary>
    /// Subscription users never get edit permission. A user just added in this session may be
    /// edited by anyone holding CreateUser with any positive scope; in every other case the role
    /// manager decides.
    /// </summary>
    private bool HasEditPermission(int userId)
    {
        if (this.MMIdentity.UserInfo.IsSubscriptionUser)
        {
            return false;
        }

        // When the session holds no added-user ID, the as-cast yields null and the comparison is
        // false.
        if (this.UserAdded && Session["Users.AddedUserID"] as int? == userId && FundamentalBasePage.ValidatePermission(PermissionTypes.CreateUser, Evtaria.Web.UI.Roles.RoleManager.ANY_POSITIVE_SCOPE))
        {
            return true;
        }

        return Evtaria.Web.UI.Roles.RoleManager.HasEditUserPermissions(this.MMIdentity.UserInfo, userId);
    }

    protected override void OnActionEdit(int nID)
    {
        try
        {
            // A missing permission redirects; SecurityException is rethrown.
            if (!HasEditPermission(nID))
            {
                this.RedirectForInsufficientPermissions();
            }
        }
        catch (Evtaria.Web.Security.SecurityException ex)
        {
            throw ex;
        }
        try
        {
            try
            {
                // The task parameter selects switching ticket availability; any other request
                // clears the page state instead.
                if (WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.task) == Tasks.SwitchTicketAvailability.ToString())
                {
                    SwitchTicketAvailability(nID);
                }
                else
                {
                    this.ClearState();
                }
            }
            catch (System.Data.Odbc.OdbcException exOE)
            {
                // ODBC errors become DatabaseGeneric and all other errors become NoSpecific; the
                // outer catch shows either one as an error header instead of letting it propagate.
                throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.DatabaseGeneric, exOE);
            }
            catch (Exception ex)
            {
                throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.NoSpecific, ex);
            }
        }
        catch (Evtaria.Web.UI.WebUIException exUI)
        {
            this.m_header.SetHeader(exUI.Message, Evtaria.Web.UI.HeaderTypes.Error);
        }
    }

    protected override void OnActionPageLoad(object sender, EventArgs e)
    {
        try
        {
            // State is cleared before the overview is shown, so no edit state carries over into
            // it.
            this.ClearState();
            DisplayUsersOverview(false);
        }
        catch (Evtaria.Web.Security.SecurityException ex)
        {
            throw ex;
        }
    }

    protected override void OnActionDelete()
    {
        List<int> listIDs =
            new List<int>();

        // Selected rows are found by form keys containing the checkbox name; the ID is parsed from
        // the space-separated part of the key, and -1 means no ID could be read.
        string[] strArrayKeys = Request.Form.AllKeys;
        foreach (string strKey in strArrayKeys)
        {
            if (strKey.IndexOf(CHECKBOX_TABLEITEM_NAME) != -1)
            {
                int nID = -1;
                if ((nID = WebIOHelper.GetInstance().GetSeperatedIntFromString(strKey, " ")) != -1)
                {
                    listIDs.Add(nID);
                }
            }
        }

        // Deletion runs only when at least one ID was found, while the overview is redisplayed in
        // every case.
        if (listIDs.Count > 0)
        {
            DeleteUsers(listIDs);
        }

        DisplayUsersOverview(false);
    }
}
