/*
 * Handles the Users page's create, delete and profile-settings work: roles, tenants, time zones,
 * profile images, alerting check-in and check-out, and the client action bar. DatabaseInsertUser
 * builds a Profile from the form and media chain addresses and inserts it. It then uses the
 * returned ID to save addresses, tenants, image, time zone and options. Session keys carry the
 * selected role IDs and the selected and current time zone IDs across postbacks, and InitRoles and
 * InitTenants clear their stored selections only on the first request. Image uploads come through
 * two page methods, from a temp file or an HTTP(S) link, and both go through ProcessUploadedImage.
 * Buttons collected in CurrentButtons reach the browser as a startup-script call to
 * updateActionBar.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Script.Services;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Messaging;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.Helper;
using Evtaria.Web.Security;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Media;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.Web.UI.Users;
using Evtaria.Xml;

using Resources;
using StringTable = Resources.StringTable;
using UserMessages = Resources.UserMessages;
using Image = System.Drawing.Image;
using WebException = System.Net.WebException;

public partial class Users : UsersPage
{
    /// <summary>
    /// Inserts the new profile and returns its ID. Every save after InsertProfile is keyed by that
    /// ID, so those steps must stay after the insert.
    /// </summary>
    private int DatabaseInsertUser()
    {
        String strInterfaces = "";

        // Each default interface gets a trailing separator, so defaults "A" and "B" give "A;B;".
        foreach (string strDefaultInterface in m_listDefaultInterfaces)
        {
            strInterfaces += strDefaultInterface + ";";
        }

        String strAccessRights = @"/Routing/*;";

        var roleIDs = GetSelectedRoleIDs();
        // If any selected role ID belongs to a role of Administrator type, the wildcard "*"
        // replaces both the routing-only access rights and the interface list built above.
        if (RoleManager.GetUserRolesData().Where(r => roleIDs.Contains(r.ID)).Any(r => r.Type == RoleTypes.Administrator))
        {
            strAccessRights = @"*";
            strInterfaces = @"*";
        }

        // The trimmed name is used as the profile Name and inside the receive filter, so " jdoe "
        // gives Name "jdoe" and ReceiveFilter "B:jdoe".
        String strContactGroupFilter = Convert.ToString(textName.Text.Trim());
        // The mobile address first comes from the overload without a default value. Only if that
        // returns null does the code call the overload that takes an empty-string default.
        string mobileAddress = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Sms,
            MediaChainMediaInfosDb) ?? m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Sms, MediaChainMediaInfosDb, string.Empty);

        // The system role is always SystemRoles.User; the selected ACL roles are passed separately
        // as roleIDs. The status comes from the inverted alert on/off checkbox, and the password
        // comes from GetPassword for the currently selected tab.
        int nProfileId = ProfileDataManager.InsertProfile(new Profile()
        {
            IsActivated = textActive.Checked,
            Name = strContactGroupFilter,
            FullName = textFullName.Text,
            Role = (int)Evtaria.Common.Definitions.EnterpriseAlert.SystemRoles.User,
            Description = GetText(textDescription.Text, 255),
            Department = textDepartment.Text,
            CostCenter = textCostCenter.Text,
            ReceiveFilter = string.Format("B:{0}", strContactGroupFilter),
            AccessRights = strAccessRights,
            Interfaces = strInterfaces,
            Status = (int)UserManager.GetUserStatus(!m_chkAlertOnOff.Checked),
            AddressInstantMessaging = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.IM, MediaChainMediaInfosDb, string.Empty),
            AddressMobile = mobileAddress,
            AddressVoiceWork = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.VTS, "Work", MediaChainMediaInfosDb, string.Empty),
            AddressFax = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Fax, MediaChainMediaInfosDb, string.Empty),
            AddressPager = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Pager, MediaChainMediaInfosDb, string.Empty),
            AddressEmail = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Email, MediaChainMediaInfosDb, string.Empty)
        },
        GetPassword(m_TabControl.SelectedTabIndex, textPassword), roleIDs, drpTimezone.SelectedValue);

        // The mobile number's SMS provider domains are registered with the same value stored in
        // AddressMobile.
        ContactAddressManager.AddSMSProviderDomainsForAddress(MediaType.MediaTypes.Sms, mobileAddress);

        // Passes an empty list as the existing media type infos for the newly inserted profile.
        UpdateDynamicAddressFields(nProfileId, new List<MediaChainMediaTypeInfo>());

        TenantSelectionManager.SaveTenants(
            nProfileId, EntityTypes.User, m_pcTenants, true);

        SaveProfileImg(nProfileId);

        // The time zone already went to InsertProfile, so only the display zone, session value
        // and, for one's own profile, the identity are updated here.
        SetProfileTimezone(nProfileId, drpTimezone.SelectedValue);

        // Nothing is written for flood protection unless the checkbox is checked.
        if (m_cbFloodProtectionEnabled.Checked)
        {
            ProfileDataManager.SetProfileOptions(nProfileId, ProfileOptions.FloodProtectionEnabled);
        }

        return nProfileId;
    }

    /// <summary>
    /// Returns true only when deletion succeeded. The inner try turns database and unexpected
    /// errors into WebUIException, and the outer catch shows that message in the header and returns
    /// false.
    /// </summary>
    private Boolean DeleteUsers(IEnumerable<int> listIDs)
    {
        try
        {
            try
            {
                var currentUser = MMIdentity.UserInfo;
                var userScope = RoleManager.GetUserScope(currentUser, PermissionTypes.EditUser);
                // The operation is limited to the current user's EditUser scope. A result of 0
                // counts as failure: the overview is redrawn and false is returned without any
                // header message.
                if (UserManager.UnassignTenantsOrDeleteUsers(currentUser.Id, userScope, listIDs) == 0)
                {
                    DisplayUsersOverview(false);
                    return false;
                }

                // Display success message
                m_header.SetHeader(string.Format(UserMessages.OK_DATA_DELETED, StringTable.MENU_ACCOUNTS_USERS), HeaderTypes.OK);
            }
            catch (SecurityException)
            {
                // A SecurityException reruns the action page load instead of showing an error
                // header.
                OnActionPageLoad(this, new EventArgs());

                return false;
            }
            catch (WebUIException ex)
            {
                throw ex;
            }
            catch (OdbcException ex)
            {
                // ODBC errors and any other errors both become DatabaseDeleteFailed, so the outer
                // catch shows one consistent message.
                throw new WebUIException(WebUIException.MMErrors.DatabaseDeleteFailed, ex);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseDeleteFailed, ex);
            }
        }
        catch (WebUIException ex)
        {
            m_header.SetHeader(ex.Message, HeaderTypes.Error);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes the two session flags for the add-enabled state of contacts and memberships.
    /// </summary>
    private void ClearState()
    {
        Session["UserContactsAddEnabled"] = null;
        Session["UserTabMembershipsAddEnabled"] = null;
    }

    /// <summary>
    /// Toggles the AlertingUnavailable bit on the signed-in user's own status and returns at once
    /// for any other ID. It then writes the new status, refreshes the identity, clears the kernel
    /// user cache, remembers a back URL and replaces the users grid with a back button.
    /// </summary>
    private void SwitchTicketAvailability(int nUserID)
    {
        if (nUserID != User.MMIdentity.ID) return;
        
        int nNewStatus = -1;
        String strMessage = "";

        // check in sign-in when checked out
        if (((int)User.MMIdentity.UserInfo.Status & (int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable) != (int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable)
        {
            // calculate new status
            nNewStatus = (int)User.MMIdentity.UserInfo.Status + (int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable;
            strMessage = String.Format(UserMessages.HEADER_TEXT_USER_CHECKED_OUT, StringTable.MENU_CHECK_IN);

            // send message to find out if a notification must be sent because of empty groups
            using (ConfigManager cm = new ConfigManager())
            {
                // Only when checking out, a NotifyIfGroupsEmpty command carrying the user's name
                // goes to the Internal Profile Manager through a ConfigManager initialised for
                // "mmserver-cfg".
                cm.Init("mmserver-cfg", false);
                CXMLMessage msg = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", "/Internal Profile Manager/", "NotifyIfGroupsEmpty");
                msg.PutCommandParameter("UserNames", MMIdentity.Name);
                cm.SendMessage(msg);
            }
        }

        // sign-out when checked in
        else
        {
            nNewStatus = (int)User.MMIdentity.UserInfo.Status - (int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable;
            strMessage = String.Format(UserMessages.HEADER_TEXT_USER_CHECKED_IN, StringTable.MENU_CHECK_OUT);
        }

        // update profile
        EAPortal.Data.MMEATableAdapters.MMPROFILESTableAdapter ta = new EAPortal.Data.MMEATableAdapters.MMPROFILESTableAdapter();
        // Exactly one row must change. Any other count throws before the identity refresh and
        // cache clear, so a failed update leaves the cached status alone.
        if (ta.UpdateStatusByID(nNewStatus, User.MMIdentity.ID) != 1)
        {
            throw new WebUIException(WebUIException.MMErrors.DatabaseUpdateFailed);
        }

        // user has been changed
        ((Evtaria.Web.Security.EnterpriseAlert.MembershipProviderEA)Membership.Provider).RefreshCurrentIdentity(MMIdentity.Name);
        SendClearUserCacheCommandToKernel();

        // get return urls
        WebCookieHelper cookieHelper = WebCookieHelper.GetInstance();
        // A referrer is stored only when it is not users.aspx (compared in lower case). Toggling
        // from within this page therefore keeps the back URL stored on an earlier request.
        if (Request.UrlReferrer != null && !Request.UrlReferrer.OriginalString.ToLower().Contains("users.aspx"))
        {
            NameValueCollection appendix = new NameValueCollection();
            appendix.Add(COOKIE_KEY_BACK_URL, cookieHelper.ConvertFromUrl(Request.UrlReferrer.OriginalString));
            cookieHelper.SetSessionCookie(appendix, true);
        }
        String strCurrPageOnBack = cookieHelper.ConvertToUrl(cookieHelper.GetSessionCookieValue(COOKIE_KEY_BACK_URL));

        // put out result
        m_header.SetHeader(strMessage, HeaderTypes.OK);
        m_mmTableUsers.TableControlsToAppend = MMTable.TableControls.NoControls;

        String urlOnBack = m_mmTableUsers.UrlOnBack;
        // A non-empty back URL from the session cookie wins over the grid's own UrlOnBack.
        if (strCurrPageOnBack != null && strCurrPageOnBack.Length > 0)
            urlOnBack = strCurrPageOnBack;

        // Insert back button
        DDMenuItem controlBackMenuItemBack = new DDMenuItem(StringTable.MESSAGEBOX_MENU_BACK, urlOnBack, "../images/nav_left_green.png");
        DDMenuControl controlBackButtonMenu = new DDMenuControl(this, false);
        controlBackButtonMenu.Align = DDMenuControl.MenuAlign.Left;
        controlBackButtonMenu.CssID = FundamentalBasePage.CSS_ID_ADDITIONAL_MENU2;
        controlBackButtonMenu.SkinID = FundamentalBasePage.SKINID_MENU_MAIN2;
        controlBackButtonMenu.ApplyStyleSheetSkin(Page);

        controlBackButtonMenu.MenuItems.Add(controlBackMenuItemBack);

        // Remove original controls grid control
        m_viewOverview.Controls.Remove(m_mmTableUsers);

        m_viewOverview.Controls.Add(controlBackButtonMenu);
        m_viewOverview.Controls.Add(new LiteralControl("<br />"));

        // Display overview
        m_multiViewOverviewOrModify.SetActiveView(m_viewOverview);
    }

    /// <summary>
    /// Sends a ClearUserCache command from the WebPortal module address of "mmserver-cfg" to the
    /// Internal Profile Manager. If no ComponentManager instance exists, it returns silently.
    /// </summary>
    private void SendClearUserCacheCommandToKernel()
    {
        using (ComponentManager cm = ComponentManager.GetInstance())
        {
            if (cm == null) return;

            // Set Message Properties
            string strCommand = "ClearUserCache";
            string receiverAddress = CXMLMessage.CreateModuleAddress("Internal Profile Manager");
            string senderAddress = CXMLMessage.CreateModuleAddress("mmserver-cfg", "WebPortal");
            CXMLMessage msg = CXMLMessage.CreateCommandMessage(0, senderAddress, receiverAddress, strCommand);

            // Send Message
            cm.SendMessage(msg);
        }
    }

    /// <summary>
    /// Wraps a single button in a list for the list overload.
    /// </summary>
    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
    }

    /// <summary>
    /// Buttons gathered during this request for UpdateActionBar. The list is created on first use.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }

    /// <summary>
    /// With bHideOtherButtons the earlier buttons are dropped first. Otherwise the new ones are
    /// appended, and because this is a plain list the same button can appear twice.
    /// </summary>
    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        if(CurrentButtons == null)
            CurrentButtons = new List<ActionBarButtons>();
        if(bHideOtherButtons)
            CurrentButtons.Clear();
        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        // Queues a client call to initActionBar. The fixed key "initActionBar" stops it from being
        // registered twice on one page.
        ScriptManager.RegisterStartupScript(this.Page, GetType(), "initActionBar", ";initActionBar();", true);
    }

    /// <summary>
    /// Sends the collected buttons to the client as quoted names, such as updateActionBar(['Save',
    /// 'Cancel']), or as an empty array when none were set. The client skips the call while a
    /// dialog is showing.
    /// </summary>
    private void UpdateActionBar()
    {
        string strCurrentButtons = string.Empty;

        if (CurrentButtons != null)
        {
            // A filter counts as active when a tag is selected or the search text holds something
            // other than whitespace. With a filter, the all-feeds subscribe buttons are removed;
            // without one, the filtered-feeds buttons are removed. List.Remove drops only the
            // first match.
            bool filterActive = !string.IsNullOrEmpty(TitleFeedsView.SelectedTag) 
                                || !string.IsNullOrWhiteSpace(TitleFeedsView.SearchText);

            var buttons = CurrentButtons.Select(s => string.Format("'{0}'", s)).ToList();
            if (filterActive)
            {
                buttons.Remove(string.Format("'{0}'", ActionBarButtons.SubscribeAllFeeds));
                buttons.Remove(string.Format("'{0}'", ActionBarButtons.UnsubscribeAllFeeds));
            }
            else
            {
                buttons.Remove(string.Format("'{0}'", ActionBarButtons.SubscribeFilteredFeeds));
                buttons.Remove(string.Format("'{0}'", ActionBarButtons.UnsubscribeFilteredFeeds));
            }

            strCurrentButtons = string.Join(", ", buttons);
        }

        ScriptManager.RegisterStartupScript(Page, GetType(), "updateActionBar",
            string.Format(";if (!Page.isDialogShowing()) updateActionBar([{0}]);", strCurrentButtons), true);
    }

    /// <summary>
    /// Does nothing unless the master page is a MasterLayout.
    /// </summary>
    protected void SetPageHeadline(string strHeadline)
    {
        if (Master == null)
            return;

        // update page title
        if (Master is MasterLayout)
            (Master as MasterLayout).SetPageHeadline(strHeadline);
    }

    /// <summary>
    /// The time zone picked in the dropdown, kept in session. With no HTTP context or session the
    /// getter returns null and the setter does nothing.
    /// </summary>
    public static string SelectedTimeZoneID
    {
        get
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return null;

            return HttpContext.Current.Session["Users.SelectedTimeZoneID"] as string;
        }
        set
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return;

            HttpContext.Current.Session["Users.SelectedTimeZoneID"] = value;
        }
    }

    /// <summary>
    /// The time zone in effect for the profile being added or edited, kept in session under its own
    /// key with the same null handling as SelectedTimeZoneID.
    /// </summary>
    public static string CurrentTimeZoneID
    {
        get
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return null;

            return HttpContext.Current.Session["Users.CurrentTimeZoneID"] as string;
        }
        set
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return;

            HttpContext.Current.Session["Users.CurrentTimeZoneID"] = value;
        }
    }

    /// <summary>
    /// Fills the role tree in name order. Roles the current user may not grant are hidden unless
    /// the profile already has them, and then they are shown disabled. An existing profile starts
    /// with its own roles selected; a new one starts with the roles flagged DefaultRole.
    /// </summary>
    private void InitRoles(int? nProfileID)
    {
        m_pcAclRoles.CheckboxesEnabled = IsUserRolesEnabled;
        var allowedRoles = RoleManager.GetRolesBasicInfos(false, false, true);
        var assignedRoles = RoleDataManager.GetRolesForUser(MMIdentity.ID, true);
        // With no profile ID (adding), the signed-in user's own roles stand in for the profile's
        // roles.
        var currentUserAssignedRoles = nProfileID.HasValue ? RoleDataManager.GetRolesForUser(nProfileID.Value, true) : assignedRoles;
        List<RoleBasicInfo> orderRolesByName = allowedRoles.OrderBy(r => r.Name).ToList();
        
        var currentIdentity = MMIdentity.Current;
        foreach (var role in orderRolesByName)
        {
            var disabled = false;
            // Non-admins cannot grant AdministratorOnly roles. Users who are not global admins
            // cannot grant GlobalSystemAccess roles or roles of Administrator type.
            disabled = disabled || !currentIdentity.IsAdmin && role.Options.HasFlag(RoleOptions.AdministratorOnly);
            disabled = disabled || !currentIdentity.IsGlobalAdmin && (role.Options.HasFlag(RoleOptions.GlobalSystemAccess) || role.Type == RoleTypes.Administrator);
            if (disabled && !currentUserAssignedRoles.Any(r => r.ID == role.ID)) 
                continue;
            
            var selectedByCurrentUser = currentUserAssignedRoles.Where(r => r.ID == role.ID)
                .Any(r => r.ProfileRoleOptions.HasFlag(ProfileRoleOptions.Synchronized));

            // On an existing profile, a role the profile holds with the Synchronized option cannot
            // be toggled.
            disabled = disabled || (selectedByCurrentUser && nProfileID.HasValue);

            // In Selected, && binds tighter than ||, so the two cases are edit-and-assigned or
            // add-and-default.
            m_pcAclRoles.Items.Add(
            new TreeListItem(role.Name, role.ID.ToString(), true)
            {
                Tag = role,
                CanCheck = true,
                Enabled = !disabled,
                Selected = nProfileID.HasValue && currentUserAssignedRoles.Any(r => r.ID == role.ID) || (!nProfileID.HasValue && role.Options.HasFlag(RoleOptions.DefaultRole))
            });
        }

        // Clearing the stored role IDs on the first request stops GetSelectedRoleIDs from
        // returning a list left over from an earlier visit.
        if (!IsPostBack)
        {
            ClearSelectedRoleIDs();
        }
    }

    private void InitTenants(int? userId)
    {
        var isGlobalAdmin = MMIdentity.Current.UserInfo.IsGlobalAdmin();

        m_pcTenants.CheckboxesEnabled = true;
        // InitTenantSelection fills the tenant tree, label, row and validator, and returns the
        // tenant count.
        int tenantCount = TenantSelectionManager.InitTenantSelection(userId,
            EntityTypes.User, m_pcTenants, labelTenants, m_trTenants, m_ValidateTenants);

        if (!isGlobalAdmin)
        {
            if (userId.HasValue || tenantCount < 2)
            {
                m_pcTenants.CheckboxesEnabled = true;
            }
        }

        // The session tenant selection for users is reset only on the first request, so postbacks
        // keep the user's choices.
        if (!IsPostBack)
        {
            TenantSelectionManager.ClearSelectedTenantIDs(Session, EntityTypes.User);
        }
    }

    /// <summary>
    /// Runs only for add and edit. It lists system time zones sorted by base UTC offset and then
    /// display name, loads CurrentTimeZoneID once (from the database or the default), and applies
    /// it as the display zone. For any other action both session IDs are cleared, so the next edit
    /// reads the database again.
    /// </summary>
    private void InitTimezones()
    {
        if (CurrentAction == StandardPageActions.edit || CurrentAction == StandardPageActions.add)
        {
            var tz = TimeZoneInfo.GetSystemTimeZones().ToList().OrderBy(t => t.BaseUtcOffset)
                        .ThenBy(t => t.DisplayName).ToList();

            foreach (var timeZone in tz)
            {
                this.drpTimezone.Items.Add(new ListItem(timeZone.DisplayName, timeZone.Id));
            }

            if (CurrentTimeZoneID == null)
            {
                var timeZoneFromDb = ProfileDataManager.GetProfileTimeZoneId(CurrentID);
                // A missing or empty stored ID falls back to DateTimeManager's default display
                // zone.
                CurrentTimeZoneID = !string.IsNullOrEmpty(timeZoneFromDb) ? timeZoneFromDb : DateTimeManager.DEFAULT_TIMEZONE_DISPLAY.Id;
            }
            // FindSystemTimeZoneById throws if the stored ID is unknown on this machine.
            DateTimeManager.TimeZoneDisplay = TimeZoneInfo.FindSystemTimeZoneById(CurrentTimeZoneID);

            if (!IsPostBack)
            {
                if (SelectedTimeZoneID == null)
                {
                    SelectedTimeZoneID = CurrentTimeZoneID;
                }
                // On later postbacks the dropdown keeps its posted value, and only
                // OnTimezoneIndexChanged updates the session copy.
                this.drpTimezone.SelectedValue = SelectedTimeZoneID;
            }
        }
        else
        {
            SelectedTimeZoneID = null;
            CurrentTimeZoneID = null;
        }
    }

    /// <summary>
    /// Persists the time zone and applies it to the display, session and identity only if the
    /// database write reports success. It returns that result.
    /// </summary>
    private bool SaveProfileTimezone(int nProfileId, string strTimeZoneId)
    {
        var changeSuccess = ProfileDataManager.SetProfileTimeZoneId(nProfileId, strTimeZoneId);
        if (changeSuccess)
        {
            // update current identity if own time zone is changed
            SetProfileTimezone(nProfileId, strTimeZoneId);
        }

        return changeSuccess;
    }

    /// <summary>
    /// Sets the display zone and session value. The signed-in identity changes only when the
    /// profile is the user's own.
    /// </summary>
    private void SetProfileTimezone(int nProfileId, string strTimeZoneId)
    {
        DateTimeManager.TimeZoneDisplay = TimeZoneInfo.FindSystemTimeZoneById(strTimeZoneId);
        CurrentTimeZoneID = strTimeZoneId;
        if (nProfileId == MMIdentity.ID)
        {
            // update current identity if own time zone is changed
            MMIdentity.SetTimeZone(strTimeZoneId);
        }
    }

    protected  void OnTimezoneIndexChanged(object sender, EventArgs e)
    {
        SelectedTimeZoneID = drpTimezone.SelectedValue;
    }

    /// <summary>
    /// The base method is asked to set the time zone only for add and edit.
    /// </summary>
    protected override void UpdateTimeZoneInfo()
    {
        bool setTimeZone = (CurrentAction == StandardPageActions.add || CurrentAction == StandardPageActions.edit);
        base.UpdateTimeZoneInfo(setTimeZone);
    }

    /// <summary>
    /// Page method, accepted by POST only with session access. It turns the uploaded temp file into
    /// a cropped base64 image. An invalid or missing file, or an argument error, gives ERROR with
    /// the invalid-image message; any other exception gives the unknown-error message. The finally
    /// block logs the end marker on every path.
    /// </summary>
    [ScriptMethod(UseHttpGet = false)]
    [WebMethod(EnableSession = true)]
    public static PageMethodResult SetUserImage(UploadedFile file)
    {
        return PerformWebMethodAction(() =>
        {
            try
            {
                Logger.LogDebug("UPLOAD IMAGE START");
                return ProcessUploadedImage(file);
            }
            catch (OutOfMemoryException ex)
            {
                Logger.FormatExceptionLogString(ex);
                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = UserMessages.FILEUPLOAD_INVALID_IMAGE
                };
            }
            catch (FileNotFoundException ex)
            {
                Logger.FormatExceptionLogString(ex);
                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = UserMessages.FILEUPLOAD_INVALID_IMAGE
                };
            }
            catch (ArgumentException ex)
            {
                Logger.FormatExceptionLogString(ex);
                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = UserMessages.FILEUPLOAD_INVALID_IMAGE
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while uploding link. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = UserMessages.FILEUPLOAD_UNKNOWN_ERROR
                };
            }
            finally
            {
                Logger.LogDebug("UPLOAD IMAGE END");
            }
        }, true);
    }

    /// <summary>
    /// When image upload via link is switched off, it returns a forbidden result without fetching
    /// anything. Otherwise a bad URL gives the invalid-URL message, a WebException gives the
    /// download-error message and anything else gives the unknown-error message.
    /// </summary>
    [ScriptMethod(UseHttpGet = false)]
    [WebMethod(EnableSession = true)]
    public static PageMethodResult UploadImageLink(string strLink)
    {
        if (!ApplicationSettings.AllowUserImageUploadViaLink)
        {
            return new PageMethodResult
            {
                Status = "ERROR",
                Result = PAGE_METHOD_RESULT_FORBIDDEN,
                StatusDescription = UserMessages.ERROR_PAGE_FORBIDDEN
            };
        }

        return PerformWebMethodAction(() =>
        {
            try
            {
                Logger.LogDebug("UPLOAD LINK START");
                return ReadImageFromURL(strLink);
            }
            catch (UriFormatException ex)
            {
                Logger.FormatExceptionLogString(ex);
                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = UserMessages.FILEUPLOAD_INVALID_URL
                };
            }
            catch (WebException ex)
            {
                Logger.FormatExceptionLogString(ex);
                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = UserMessages.FILEUPLOAD_DOWNLOAD_ERROR
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while uploding link. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = UserMessages.FILEUPLOAD_UNKNOWN_ERROR
                };
            }
            finally
            {
                Logger.LogDebug("UPLOAD LINK END");
            }
        }, true);
    }

    public static PageMethodResult ReadImageFromURL(string url)
    {
        url = url.Trim().Trim('\r', '\n');
        if (!url.ToLower().StartsWith("http://") && !url.ToLower().StartsWith("https://"))
        {
            throw new UriFormatException("Only Http or Https Urls are allowed.");
        }

        Path.GetFileName(url);

        WebResponse response = WebRequest.Create(url).GetResponse();

        Stream stream = response.GetResponseStream();

        int length = 0;
        if (int.TryParse(response.Headers.Get("Content-Length"), out length))
        {
            // Image.FromStream throws ArgumentException for data that is not an image.
            // UploadImageLink catches no ArgumentException of its own, so that case ends in its
            // generic unknown-error result.
            Image image = Image.FromStream(stream);
            if (image != null)
            {
                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = ProcessUploadedImage(image)
                };
            }

            return new PageMethodResult
            {
                Status = "ERROR",
                StatusDescription = UserMessages.FILEUPLOAD_INVALID_IMAGE
            };
        }

        Logger.LogError(UserMessages.FILEUPLOAD_INVALID_IMAGE);
        return new PageMethodResult
        {
            Status = "ERROR",
            StatusDescription = UserMessages.FILEUPLOAD_INVALID_IMAGE
        };
    }

    /// <summary>
    /// Loads the upload from the temp path that FileContentsManager gives for the file name, using
    /// embedded colour management.
    /// </summary>
    private static ProfileImage ProcessUploadedImage(UploadedFile file)
    {
        Image imageProcessed = Image.FromFile(FileContentsManager.GetTempFilePath(file.FileName), true);
        return ProcessUploadedImage(imageProcessed);
    }

    private static ProfileImage ProcessUploadedImage(Image image)
    {
        // The image is cropped by ImageHelper with 512 as the size argument, then returned as
        // base64 with a PNG data-URI prefix.
        image = ImageHelper.CropImage(image, 512);

        return new ProfileImage
        {
            DataTypePrefix = "data:image/png;base64",
            ImageBase64 = ImageHelper.ToBase64(image)
        };
    }

    /// <summary>
    /// Stores the roles currently checked in the tree in session under "User_RoleIDs".
    /// </summary>
    internal void SaveSelectedRoleIDs()
    {
        if (Session == null) return;
        var list = GetSelectedRoleIDs();
        Session["User_RoleIDs"] = list;
    }

    internal void ClearSelectedRoleIDs()
    {
        if (Session == null) return;
        Session.Remove("User_RoleIDs");
    }
    
    /// <summary>
    /// Lookup order: the session list first, but only when preferSession is set and a list is
    /// stored. Next the tree whenever it exists, even if nothing is checked. Then the session list.
    /// Last, an empty list. For example, with preferSession false and the tree present, a stored
    /// session list is ignored.
    /// </summary>
    private List<int> GetSelectedRoleIDs(bool preferSession = false)
    {
        if (preferSession && Session != null)
        {
            var roleIdsFromSession = Session["User_RoleIDs"] as List<int>;
            if (roleIdsFromSession != null)
            {
                return roleIdsFromSession;
            }
        }
        
        if (m_pcAclRoles != null)
        {
            var roleIDs = new List<int>();
            foreach (TreeListItem item in m_pcAclRoles.Items)
            {
                if (item.Selected)
                {
                    int id;
                    // Items whose value is not an integer are skipped.
                    if (int.TryParse(item.Value, out id))
                    {
                        roleIDs.Add(id);
                    }
                }
            }
            return roleIDs;
        }

        if (Session != null)
        {
            var roleIdsFromSession = Session["User_RoleIDs"] as List<int>;
            if (roleIdsFromSession != null)
            {
                return roleIdsFromSession;
            }
        }
        
        return new List<int>();
    }

    #region Feeds
    /// <summary>
    /// Only when editing, it restores the feeds grid page, taking the preset page state before the
    /// current one.
    /// </summary>
    private void Feeds_Init()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            if (PresetPageState != null)
                GridFeeds.PageIndex = PresetPageState.PagingIndex;
            else
                if (CurrentPageState != null)
                    GridFeeds.PageIndex = CurrentPageState.PagingIndex;
        }
    }

    /// <summary>
    /// Records the record ID, grid page and tab while editing, so a return to the page can reopen
    /// the same view through the edit appendix.
    /// </summary>
    private void Feeds_PreRender()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            // save current page state
            CurrentPageState.RecordID = CurrentID;
            CurrentPageState.PagingIndex = GridFeeds.PageIndex;
            CurrentPageState.TabIndex = TabControl.SelectedTabIndex;
            CurrentPageState.GotoPageAppendix = "&action=edit&searchText=1";
        }
    }

    /// <summary>
    /// Goes back to the first page before rebinding, because the new tag filter can leave fewer
    /// pages than the current index.
    /// </summary>
    protected void Feeds_OnTagSelected(string selectTag)
    {
        GridFeeds.PageIndex = 0;

        GridFeeds.DataBind();
    }

    /// <summary>
    /// Resets to the first page for the same reason when the search text changes.
    /// </summary>
    protected void Feeds_OnSearchTextChanged(string searchText)
    {
        GridFeeds.PageIndex = 0;

        GridFeeds.DataBind();
    }
    #endregion
}
