/*
 * Saves the add/edit user page and keeps its tabs in step. SaveClicked validates the current tab
 * and checks permission, and for a user editing their own account it checks the current password.
 * DatabaseUpdateUser then writes the profile, roles, tenants, image, options and addresses, and
 * SaveClicked finishes with the PIN, headline, identity and notification profiles before reloading
 * the user. Moving between tabs (AfterNavigateTabs) keeps the typed password per tab, writes
 * contact addresses when leaving tab index 1 and binds the grid of the tab being entered. Both
 * save paths share one address flow: GetAddressesToAddToDefaultProfile picks candidate media
 * types, UpdateDynamicAddressFields writes dynamic addresses and prunes that list, and
 * AddMediaTypesToDefaultProfile appends what remains to the default notification profile. The
 * ViewState keys for distinguished name and old name carry state between postbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Helper;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Web.UI.Media;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Database = EAPortal.Data;

/// <summary>
/// User page. Add or edit user.
/// </summary>
public partial class Users : UsersPage
{

    #region Methodes

    #region Private Methods

    /// <summary>
    /// Runs the whole save. Errors become header messages, and the page is then reloaded with
    /// LoadUser(true) unless a non-password security error sends it back through OnActionPageLoad.
    /// </summary>
    private void SaveClicked()
	{
		// A failed validation on the selected tab stops the save before anything is written.
		if(!DoCurrentTabValidation())
			return;
        // Stores the typed password under the current tab index so that GetPassword in
        // DatabaseUpdateUser can read it back for that tab.
        SaveEnteredPassword(m_TabControl.SelectedTabIndex, this.textPassword.Text);
		int nID = CurrentID;

		try
		{
			try
			{
				bool showUpdate = true;

				// Perform standard security check here ...
				if(!HasEditPermission(nID))
					throw new Evtaria.Web.Security.SecurityException();

				// Only self-edits by users holding EditUser in some positive scope reach the
				// current-password check below; other edits rely on HasEditPermission alone.
				if (MMIdentity.ID == nID && ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditUser, 
                                       RoleManager.ANY_POSITIVE_SCOPE))
				{
                    // A current password is demanded only from users changing their own, only for
                    // accounts with no distinguished name, and only when a new password is typed
                    // that is not the DEFAULT_PWD placeholder. The stored hash is compared with the
                    // entered current password, hashed with the same user ID as salt.
                    if ((ViewState[VIEWSTATE_KEY_DISTNAME].ToString().Length == 0) &&
                        (!string.IsNullOrEmpty(this.textPassword.Text)) &&
                        (!this.textPassword.Text.Equals(DEFAULT_PWD)) &&
						!new Database.MMEATableAdapters.MMPROFILESTableAdapter().GetProfilePasswordByID(nID).Equals(CryptHelper.ComputeHash(nID, textPasswordCurrent.Text)))
						throw new Evtaria.Web.Security.SecurityException(WebUIException.MMErrors.InvalidPassword);
				}

				// The loaded profile carries the ProfileOptions flags that DatabaseUpdateUser
				// changes and stores, and supplies the ID used as hash salt.
				Evtaria.DataAccess.EA.Database.MMPROFILE profile = Evtaria.DataAccess.EA.Profiles.ProfileDataManager.GetProfileById(nID);
				// DatabaseUpdateUser returns the row count of the main profile update, so zero
				// means the profile row was not written.
				if (DatabaseUpdateUser(profile) == 0)
					throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric);

                //Save Remote Action PIN
                if (CanEditRemoteActionPIN && !textRemoteActionPIN.Text.Equals(FAKE_PIN) && textRemoteActionPIN.Text != string.Empty)
                {
                    int pinTester;
                    string hashedPIN = null;

                    // The PIN is saved only when it is non-empty, differs from the FAKE_PIN
                    // placeholder and parses as an int after trimming. For example, " 1234 " is
                    // hashed as "1234" with the user ID as salt, while "12a4" is skipped without
                    // any message.
                    if (int.TryParse(textRemoteActionPIN.Text.Trim(),out pinTester))
                    {
                        hashedPIN = CryptHelper.ComputeHash(nID, textRemoteActionPIN.Text.Trim());
                        Evtaria.DataAccess.EA.Profiles.ProfileDataManager.SetRemoteActionPIN(nID, hashedPIN);
                    }
                }

				// The headline uses the full name, or the login name when the full name is blank,
				// and is cut to 50 characters.
				string strName = string.IsNullOrEmpty(textFullName.Text.Trim()) ? textName.Text.Trim() : textFullName.Text.Trim();
				SetPageHeadline(StringFormatter.ToMaxLengthStringCutRear(strName, 50, true));
                // The next save passes this value as oldName to UpdateProfileByProfID, so it must
                // track the name that was just stored.
                ViewState[VIEWSTATE_KEY_OLDNAME] = textName.Text;

                // When users rename their own account, the signed-in identity is refreshed under
                // the new login name.
                if (MMIdentity.ID == nID)
                    ((Evtaria.Web.Security.EnterpriseAlert.MembershipProviderEA)System.Web.Security.Membership.Provider).RefreshCurrentIdentity(textName.Text);
				
                // Notification profiles are saved only while their tab is selected.
                if (ReferenceEquals(TabControl.SelectedTab, TabNotificationProfiles))
                {
                    SaveNotificationProfiles();
                }

                if (showUpdate)
		    	    m_header.SetHeader(Resources.UserMessages.OK_DATA_UPDATED, HeaderTypes.OK);
			} 
            catch(Evtaria.Web.Security.EnterpriseAlert.AuthenticationException authEx)
			{
				// Authentication failures are rethrown as an InternalError WebUIException, which
				// the outer catch shows in the header.
				throw new WebUIException(WebUIException.MMErrors.InternalError, authEx);
			}
            catch(Evtaria.Web.Security.SecurityException secEx)
            {
                // A wrong current password only shows a header message and then falls through to
                // LoadUser. Any other security error reruns OnActionPageLoad and returns without
                // reloading the user.
                if (secEx.ErrorType == WebUIException.MMErrors.InvalidPassword)
                {
                    m_header.SetHeader(Resources.UserMessages.HEADER_TEXT_USER_WRONG_PASSWORD, HeaderTypes.Error);
                }
                else
                {
                    OnActionPageLoad(this, new EventArgs());
                    return;
                }
            }
			catch(WebUIException exWUI)
			{
				// WebUIExceptions, such as NoAdmin or DatabaseGeneric from DatabaseUpdateUser,
				// pass unchanged to the outer handler.
				throw exWUI;
			}
            catch (System.Data.Odbc.OdbcException dbEx)
            {
            	// ODBC errors surface as the generic database error, and all other exceptions as
            	// an internal error.
            	throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, dbEx);
            }
			catch(Exception ex)
			{
				throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
			}
		}
		catch(Evtaria.Web.Security.SecurityException secEx)
		{
			// A security exception escaping the inner handlers, for example one thrown by
			// OnActionPageLoad, goes on to the caller.
			throw secEx;
		}
		catch(WebUIException exWUI) 
		{
			// The exception message is shown as an error header, and execution continues to the
			// reload below.
			m_header.SetHeader(exWUI.Message, HeaderTypes.Error);
		}

        // Reloads the user so the page shows what is now stored, also after an error header has
        // been set.
        LoadUser(true);
	}

	public void HiddenButton_OnClick(object sender, EventArgs e)
	{
	}

	// move the tab control's MultiView to the body's content container where all other body content is located
	private void MoveTabContentControls()
	{
		// The MultiView is detached from its current parent before the tab control takes it over
		// as TabMultiView.
		m_multiViewTabs.Parent.Controls.Remove(m_multiViewTabs);
		TabControl.TabMultiView = m_multiViewTabs;
	}

	private void TabControl_OnTabUrlPostCompiled(ref string strTabUrl, Tab tabBeingRenered)
	{
	}

	private void TabControl_SelectionChanged(Evtaria.Web.UI.Controls.TabControl.TabControl sender, Tab selectedTab)
	{
	}

	/// <summary>
	/// Records the selected tab in the page state, and on add enables each tab from its matching
	/// *Enabled property. It then picks the page icon for the selected tab.
	/// </summary>
	protected override void LoadDefaultTabHeaders()
	{
		CurrentPageState.TabIndex = TabControl.SelectedTabIndex;

		if (this.CurrentAction == Users.StandardPageActions.add)
		{
			this.TabContacts.Enabled = TabContactsEnabled;
			this.TabMemberships.Enabled = TabMembershipsEnabled;
			this.TabNotificationProfiles.Enabled = TabNotificationProfilesEnabled;
			this.TabFeeds.Enabled = TabFeedsEnabled;
			this.TabCallouts.Enabled = TabCalloutsEnabled;
		}

		if (ReferenceEquals(TabControl.SelectedTab, TabDetails))
		{
			PageIconPath = "~/images/Tabs/preferences_32.png";
		}
		else if (ReferenceEquals(TabControl.SelectedTab, TabContacts)) {
			PageIconPath = "~/images/Tabs/mail_write_32.png";
		}
		else if (ReferenceEquals(TabControl.SelectedTab, TabNotificationProfiles))
		{
			PageIconPath = "~/images/Tabs/mobilephone3_clock_32.png";
            // The notification profiles tab also sets the hidden postback flag to "true".
            m_hiddenDoPostback.Value = "true";
		}
		else if (ReferenceEquals(TabControl.SelectedTab, TabMemberships)) {
			PageIconPath = "~/images/Tabs/users_32_shadow.png";
		}
		else if (ReferenceEquals(TabControl.SelectedTab, TabFeeds)) {
			PageIconPath = "~/images/Subscriptions/notification_feed_32.png";
		}
		else if (ReferenceEquals(TabControl.SelectedTab, TabCallouts)) {
			PageIconPath = "~/images/Menu/megaphone_32x32_b.png";
		}
	}

	/// <summary>
	/// Order matters here: headers and icon first, then the placeholder is cleared and the tab
	/// control added, then its child controls are ensured so tab contents exist for the rest of the
	/// lifecycle.
	/// </summary>
	protected void InitTabControl()
	{
		LoadDefaultTabHeaders();
		m_phContent.Controls.Clear();
		m_phContent.Controls.Add(TabControl);

		TabControl.DoEnsureChildControls();
	}

	protected override void OnPreRender(EventArgs e)
	{
        if (m_TabControl != null)
        {
            m_TabControl.CssClass = CSS_CLASS_TAB_CONTROL;
        }

        // Only on the first GET of an edit right after a user was added, and only when the current
        // user's EditUser scope is Team, is an info header shown.
        if (!IsPostBack && CurrentAction == StandardPageActions.edit && UserAdded)
        {
            ScopeTypes? scope = RoleManager.GetPermissionScope(MMIdentity.UserInfo,
                PermissionTypes.EditUser);

            if (scope.HasValue && scope == ScopeTypes.Team)
            {
                m_header.SetHeader(Resources.UserMessages.INFO_USER_ADD_WITH_TEAM_SCOPE,
                    PageHeaderInfoType.StatusOK, Resources.UserMessages.INFO_USER_ADD_WITH_TEAM_SCOPE_TITLE);
            }
        }

		// The base call comes last so the CSS class and header set above are in place when it
		// runs.
		base.OnPreRender (e);
	}

	protected override void AfterNavigateTabs(int iTabIndex, int iOldTabIndex, bool bValidation)
	{
        base.AfterNavigateTabs(iTabIndex, iOldTabIndex, bValidation);

        // The password typed on the tab being left is stored under that tab's index before the
        // other tab is shown.
        SaveEnteredPassword(iOldTabIndex, textPassword.Text);

        // Leaving tab index 1 for a user that already exists (CurrentID >= 0) writes the contact
        // addresses and rebinds the contact and notification profile tabs. A new user with a
        // negative ID skips this.
        if (iOldTabIndex == 1 & CurrentID >= 0)
        {
            DatabaseUpdateUserAddresses(CurrentID);
            BindContactAddressTabAndNotificationProfilesTab();
        }

        // Only the grid of the tab being entered is bound: 4 feeds, 5 callouts, 3 memberships; 0
        // registers the image upload script.
        if (iTabIndex == 4)
        {
            GridFeeds.DataBind();
        }
        else if (iTabIndex == 5)
        {
            GridCallouts.DataBind();
        }
        else if (iTabIndex == 3)
        {
            BindMembershipInfoToGridView();
        }
        else if (iTabIndex == 0) //details
        {
            // bool.ToString() gives "True"/"False", so it is lowercased to a JavaScript literal;
            // for example, true yields "initProfileImageUpload(true);".
            string initFunction = "initProfileImageUpload(" + ApplicationSettings.AllowUserImageUploadViaLink.ToString().ToLower() + ");";
            JavascriptManager.RegisterStartupScript(this, "initProfileImg", initFunction);
        }
    }

	protected void m_TabControl_TabControlsCreated(object sender, EventArgs e)
	{
        if (CurrentAction == StandardPageActions.edit || CurrentAction == StandardPageActions.add)
        {
            InitCustomPageMenu();

            Evtaria.Models.Profiles.UserInfo user = GetUser();

            // A synchronized user loses the delete menu item and the DeleteThis action button.
            if (user != null && user.IsSynchronized)
            {
                foreach (DDMenuItem item in m_pageMenu.MenuItems)
                {
                    if (item.ID == ID_BUTTON_DELETE)
                    {
                        m_pageMenu.MenuItems.Remove(item);
                        if (CurrentButtons != null)
                        {
                            this.CurrentButtons.RemoveAll(b => b == ActionBarButtons.DeleteThis);
                        }
                        // Leaving the loop right after Remove keeps the foreach from going on over
                        // a collection that has just been changed.
                        break;
                    }
                }
            }
        }
	}

    /// <summary>
    /// Starts from the user's available media types with addresses, limited to the selected tenants
    /// unless the selected roles make the user a global admin (null then means no tenant filter).
    /// Only non-readonly entries with an empty Value are kept. Each media type whose matching
    /// address argument is empty is then dropped.
    /// </summary>
    private List<MediaChainMediaTypeInfo> GetAddressesToAddToDefaultProfile(string strSipAddress, string strAdrMobile, string strAdrPhone, string strAdrFax, string strAdrPager, string strAdrEmail)
    {
        List<MediaChainMediaTypeInfo> addressesAddToDefaultProfile = m_contactMediaManager.GetAvailableMediaChainMediaTypeInfosWithAddresses(GetUser(), true, RoleManager.IsGlobalAdmin(GetSelectedRoleIDs(true)) ? null : TenantSelectionManager.GetSelectedTenantIDs(Session, m_pcTenants, EntityTypes.User)?.ToArray()).Where(a => string.IsNullOrEmpty(a.Value) && !a.Readonly).ToList();
        if (string.IsNullOrEmpty(strSipAddress))
        {
            addressesAddToDefaultProfile.RemoveAll(a => a.MediaType == MediaType.MediaTypes.IM);
        }
        if (string.IsNullOrEmpty(strAdrMobile))
        {
            addressesAddToDefaultProfile.RemoveAll(a => a.MediaType == MediaType.MediaTypes.Sms); // ADRMOBILE
        }
        if (string.IsNullOrEmpty(strAdrPhone))
        {
            // Only VTS entries with the "Work" site match the phone argument; other VTS sites are
            // left in.
            addressesAddToDefaultProfile.RemoveAll(a => a.MediaType == MediaType.MediaTypes.VTS && string.Equals(a.Site, "Work")); // ADRPHONE
        }
        if (string.IsNullOrEmpty(strAdrFax))
        {
            addressesAddToDefaultProfile.RemoveAll(a => a.MediaType == MediaType.MediaTypes.Fax); // ADRFAX
        }
        if (string.IsNullOrEmpty(strAdrPager))
        {
            addressesAddToDefaultProfile.RemoveAll(a => a.MediaType == MediaType.MediaTypes.Pager); // ADRPAGER
        }
        if (string.IsNullOrEmpty(strAdrEmail))
        {
            addressesAddToDefaultProfile.RemoveAll(a => a.MediaType == MediaType.MediaTypes.Email); // ADREMAIL
        }

        return addressesAddToDefaultProfile;
    }

    /// <summary>
    /// Appends each given media type to the first profile marked IsDefault, found by its position
    /// in NotificationProfileInfos. Without a default profile nothing is added.
    /// </summary>
    private void AddMediaTypesToDefaultProfile(List<MediaChainMediaTypeInfo> mediatypesToAdd)
    {
        var profileToAdd = NotificationProfileInfos.FirstOrDefault(p => p.IsDefault);
        if (profileToAdd == null)
        {
            return; //user has no default profile yet or no notification profile yet
        }
        int profileIndex = NotificationProfileInfos.ToList().IndexOf(profileToAdd);
        foreach (var mediaInfo in mediatypesToAdd)
        {
            this.AddMedia(profileIndex, mediaInfo.MediaTypeAndSiteDisplay);
        }
    }

	private int DatabaseUpdateUserAddresses(int nID)
	{
		// Negative IDs, meaning no stored user, write nothing and report zero rows.
		if (nID < 0) return 0;

        string strAdrSIP = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.IM, MediaChainMediaInfosDb, string.Empty);
        // The null default marks a missing SMS address, so the VTS value without a site is used as
        // the mobile address instead.
        string strAdrMobile = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Sms, MediaChainMediaInfosDb, null);
        if (strAdrMobile == null)
        {
            //in case it's not there check for call
            strAdrMobile = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.VTS, MediaChainMediaInfosDb, string.Empty);
        }
        string strAdrPhone  = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.VTS, "Work", MediaChainMediaInfosDb, string.Empty);
        string strAdrFax    = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Fax, MediaChainMediaInfosDb, string.Empty);
        string strAdrPager  = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Pager, MediaChainMediaInfosDb, string.Empty);
        string strAdrMail   = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Email, MediaChainMediaInfosDb, string.Empty);
		List<MediaChainMediaTypeInfo> mediatypesToAddToDefaultProfile = GetAddressesToAddToDefaultProfile(strAdrSIP, strAdrMobile, strAdrPhone, strAdrFax, strAdrPager, strAdrMail);

        var mmTable = new Database.MMEATableAdapters.MMPROFILESTableAdapter();

        // Only the address columns are updated here; the full profile update is in
        // DatabaseUpdateUser.
        int nUpdated = mmTable.UpdateProfileByProfID( strAdrMobile, strAdrPhone, strAdrFax, strAdrPager, strAdrMail, strAdrSIP, string.Empty, nID);

        // Dynamic fields are written before the default profile is extended, because
        // UpdateDynamicAddressFields removes entries from the list.
        UpdateDynamicAddressFields(nID, mediatypesToAddToDefaultProfile);

		AddMediaTypesToDefaultProfile(mediatypesToAddToDefaultProfile);

		// The user cache is cleared after all writes so cached data reflects the new addresses.
		SendClearUserCacheCommandToKernel();

		return nUpdated;
	}

	/// <summary>
	/// Writes every field of the edit form for the given profile and returns the row count of the
	/// main profile update. The last-admin check throws before any write.
	/// </summary>
	private int DatabaseUpdateUser(Evtaria.DataAccess.EA.Database.MMPROFILE profile)
	{
        int nID = profile.ID;
        string distinguishedName = (string)ViewState[VIEWSTATE_KEY_DISTNAME];
		string oldName = (string)ViewState[VIEWSTATE_KEY_OLDNAME];
        string name = textName.Text != null ? textName.Text.Trim() : textName.Text;

		// If the Password is empty, we set an empty string in the database
        string password = GetPassword(m_TabControl.SelectedTabIndex, textPassword);
        if (password == null)
            password = "";

		if(!string.IsNullOrEmpty(password))
		{
			// A non-empty password is hashed with the user ID as salt, the same scheme SaveClicked
			// uses for the current-password check.
			password = CryptHelper.ComputeHash(nID,password);
			if(!HasEditPermission(CurrentID))
			{
				labelPasswordCurrent.Visible = true;
				textPasswordCurrent.Visible = true;
				m_trPasswordCurrent.Visible = true;
			}
		}

		string description	= GetText(textDescription.Text, 255);
		string fullname		= textFullName.Text != null ? textFullName.Text.Trim() : textFullName.Text;
		string department	= textDepartment.Text;
		string costcenter	= textCostCenter.Text;
		// The mask is "B:" plus the trimmed login name, e.g. "ops" gives "B:ops", stored with mask
		// type 2.
		string ccMask		= "B:" + name;
		int maskType		= 2;
        bool active			= textActive.Checked;
		string strAdrSIP = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.IM, MediaChainMediaInfosDb, string.Empty);
        // This overload is passed a null site, and its null default lets a missing SMS address
        // fall back to VTS below.
        string strAdrMobile = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Sms, null, MediaChainMediaInfosDb, null);
        if (strAdrMobile == null)
        {
            //in case it's not there check for call
            strAdrMobile = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.VTS, MediaChainMediaInfosDb, string.Empty);
        }
        string strAdrPhone  = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.VTS, "Work", MediaChainMediaInfosDb, string.Empty);
        string strAdrFax = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Fax, MediaChainMediaInfosDb, string.Empty);
        string strAdrPager = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Pager, MediaChainMediaInfosDb, string.Empty);
        string strAdrMail = m_contactMediaManager.GetMediaChainMediaTypeValue(MediaType.MediaTypes.Email, null, MediaChainMediaInfosDb, string.Empty);
		List<MediaChainMediaTypeInfo> mediatypesToAddToDefaultProfile = GetAddressesToAddToDefaultProfile(strAdrSIP, strAdrMobile, strAdrPhone, strAdrFax, strAdrPager, strAdrMail);

        // The flood protection bit is set or cleared in memory here and only saved later by
        // SetProfileOptions.
        if (m_cbFloodProtectionEnabled.Checked)
        {
            profile.ProfileOptions |= Evtaria.DataAccess.EA.Profiles.ProfileOptions.FloodProtectionEnabled;
        }
        else
        {
            profile.ProfileOptions &= ~Evtaria.DataAccess.EA.Profiles.ProfileOptions.FloodProtectionEnabled;
        }

		//Set the configuration
        bool isAdministrator = Evtaria.DataAccess.EA.AccessControl.RoleDataManager.GetRolesForUser(nID, false).Any(r => r.Type == RoleTypes.Administrator);
		string configurationScope = "/Routing/*;";
        
        if (isAdministrator)
        {
            configurationScope = "*";
        }

        // When the user is an administrator and only one active admin exists, saving fails with
        // NoAdmin if the selected roles include no Administrator role or the user is being
        // deactivated.
        if (isAdministrator && Evtaria.DataAccess.EA.AccessControl.RoleDataManager.GetActiveAdminCount() == 1)
        {
            if (!Evtaria.DataAccess.EA.AccessControl.RoleDataManager.GetRoles(false).Any(r => GetSelectedRoleIDs(false).Contains(r.ID) && r.Type == RoleTypes.Administrator) || !active)
            {
                throw new WebUIException(WebUIException.MMErrors.NoAdmin);
            }
        }
        
        #region Update profile

        var mmTable = new Database.MMEATableAdapters.MMPROFILESTableAdapter();
        int nUpdated = mmTable.UpdateProfileByProfID(distinguishedName, oldName, name, password, description, fullname,
            department, costcenter, ccMask,
            maskType, configurationScope, active, strAdrMobile, strAdrPhone, strAdrFax, strAdrPager, strAdrMail,
            strAdrSIP, string.Empty, nID);

        #endregion

        #region Save profile timezone

        // Timezone, options, roles, tenants and image are saved after the profile row, and each
        // uses the same ID.
        SaveProfileTimezone(nID, drpTimezone.SelectedValue);            

        #endregion

        #region Save profile options

        Evtaria.DataAccess.EA.Profiles.ProfileDataManager.SetProfileOptions(profile.ID, profile.ProfileOptions);
        
        #endregion

        Evtaria.DataAccess.EA.AccessControl.RoleDataManager.SetRolesForUser(nID, GetSelectedRoleIDs(false));

        #region Tenant memberships
        Evtaria.Web.UI.Tenants.TenantSelectionManager.SaveTenants(nID, EntityTypes.User, m_pcTenants, false);
        #endregion

        #region Save profile img

        SaveProfileImg(nID);

        #endregion

        //make sure smsmaildomains are in db
        Evtaria.Web.UI.Media.ContactAddressManager.AddSMSProviderDomainsForAddress(MediaType.MediaTypes.Sms, strAdrMobile);

		UpdateDynamicAddressFields(nID, mediatypesToAddToDefaultProfile);

		AddMediaTypesToDefaultProfile(mediatypesToAddToDefaultProfile);

		SendClearUserCacheCommandToKernel();

        // Update alert availability for user
        Evtaria.Web.UI.Users.UserManager.UpdateAlertAvailability(profile, !m_chkAlertOnOff.Checked);

		// Only the main profile update decides this return value; the later saves do not change
		// it.
		return nUpdated;
	}

    private void SaveProfileImg(int nID)
    {
        // The hidden field holds the image as base64. An empty field means the image should be
        // removed.
        string originalBytes = m_profileImageValue.Value;

        if (!string.IsNullOrEmpty(originalBytes))
        {
            // A non-empty image is stored only when the changed flag is "1", so an unchanged image
            // is not rewritten.
            if (m_profileImgChanged.Value.Equals("1"))
            {
                Image profileImage = ImageHelper.FromBase64(originalBytes);

                // For the signed-in user's own account, the parent frame's menu receives 32 and 48
                // pixel PNG sources of the new image.
                if (nID == MMIdentity.Current.ID)
                {
                    string myScript = "window.parent.m_menu.setProfileImage('"
                                        + ImageHelper.GetBase64PngSource(profileImage, 32)
                                        + "', '" + ImageHelper.GetBase64PngSource(profileImage, 48) + "');";
                    JavascriptManager.RegisterStartupScript(this, "setProfImg", myScript);
                }

                ProfileDataManager.SetProfileImage(nID, originalBytes);
            }
        }
        else
        {
            if (nID == MMIdentity.Current.ID)
            {
                string myScript = "window.parent.m_menu.removeProfileImage();";
                JavascriptManager.RegisterStartupScript(this, "RemoveProfImg", myScript);
            }

            ProfileDataManager.DeleteProfileImage(nID);
        }

        // The flag is reset so a later save of an unchanged image skips the write.
        m_profileImgChanged.Value = "0";
    }

    /// <summary>
    /// Each unsaved media type is added to the default profile candidates and gets a Custom
    /// manifest entry. Clearing the list afterwards stops a later save from inserting the same
    /// manifests again.
    /// </summary>
    private void AddUnsavedMediaTypeInfos(int iUserId, List<MediaChainMediaTypeInfo> addressesAddToDefaultProfile)
    {
        foreach (MediaChainMediaTypeInfo mediaInfo in MediaChainMediaInfosUnsaved)
        {
            addressesAddToDefaultProfile.Add(mediaInfo);
            MediaTypeManager.InsertMediaTypeManifest(iUserId, mediaInfo.MediaType, mediaInfo.Site, Evtaria.DataAccess.EA.Media.MediaTypeManifestOptions.None | Evtaria.DataAccess.EA.Media.MediaTypeManifestOptions.Custom);
        }
        MediaChainMediaInfosUnsaved.Clear();
    }

    private void UpdateDynamicAddressFields(int iUserId, List<MediaChainMediaTypeInfo> addressesAddToDefaultProfile)
    {
        Evtaria.Models.Profiles.UserInfo user = Evtaria.DataAccess.EA.Profiles.UserDataManager.GetUserInfo(iUserId, false);

        // add unsaved mediaTypeInfosDb
        AddUnsavedMediaTypeInfos(iUserId, addressesAddToDefaultProfile);
        
        foreach (MediaChainMediaTypeInfo mediaInfo in MediaChainMediaInfosContactAddressesAll)
        {
            if (mediaInfo.IsDynamic)
            {
                // Readonly entries are not writable, but for VTS "Home" and "Mobile" only AD
                // synchronization of the matching phone field decides.
                bool isValueWritable = !mediaInfo.Readonly;
                if (mediaInfo.MediaType == MediaType.MediaTypes.VTS && mediaInfo.Site != null)
                {
                    if (mediaInfo.Site.Equals("Home"))
                        isValueWritable = !user.IsFieldADSynchronized(Evtaria.Common.Definitions.EnterpriseAlert.ADSyncItems.HomePhone);
                    else if (mediaInfo.Site.Equals("Mobile"))
                        isValueWritable = !user.IsFieldADSynchronized(Evtaria.Common.Definitions.EnterpriseAlert.ADSyncItems.MobilePhone);
                }

                if (isValueWritable)
                {
                    string value = mediaInfo.Value;

                    // SMS and VTS addresses also register SMS provider domains before the address
                    // is written.
                    if (mediaInfo.MediaType == MediaType.MediaTypes.Sms || mediaInfo.MediaType == MediaType.MediaTypes.VTS)
                    {
                        Evtaria.Web.UI.Media.ContactAddressManager.AddSMSProviderDomainsForAddress(mediaInfo.MediaType, value);
                    }

                    Evtaria.DataAccess.EA.Media.MediaDataManager.UpdateContactAddress(iUserId, MediaType.MediaTypesToString(mediaInfo.MediaType), mediaInfo.Site, mediaInfo.Device, value);
                    // An empty value removes entries of that media type from the candidate list,
                    // and of that site too when the entry has one. With no site, every entry of
                    // the type is dropped.
                    if (string.IsNullOrEmpty(value))
                    {
                        addressesAddToDefaultProfile.RemoveAll(a => a.MediaType == mediaInfo.MediaType && (string.IsNullOrEmpty(mediaInfo.Site) || string.Equals(a.Site, mediaInfo.Site)));
                    }
                }
                else
                {
                    // Addresses that cannot be written are not added to the default profile.
                    addressesAddToDefaultProfile.Remove(mediaInfo);
                }
            }
        }
    }

    #endregion
    #endregion
}
