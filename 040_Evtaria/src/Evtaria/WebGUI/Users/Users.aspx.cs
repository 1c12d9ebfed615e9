    /*
     * Sets up the user add and edit form: it fills the detail fields from the stored user and
     * profile, sets which rows and validators are shown, and rebuilds the page's action menu for
     * the current action and tab. InitUserDetails and LoadUserDetails share the cached
     * m_userProfile. LoadUserDetails reloads it when a refresh is requested, while InitUserDetails
     * loads it only if it is still null. LoadUserDetails also stores the user's original name,
     * distinguished name, SIP address and SIP service in view state so they survive postbacks.
     * Stored passwords and PINs are never written into the page; placeholders stand in for them.
     * InitCustomPageMenu removes any earlier menu instance and then attaches a new one to the
     * selected tab.
     */
    using AjaxControlToolkit;
    using Evtaria.Common;
    using Evtaria.Common.Definitions;
    using Evtaria.Common.Helper;
    using Evtaria.Common.Security;
    using Evtaria.DataAccess.EA;
    using Evtaria.DataAccess.EA.Callouts;
    using Evtaria.DataAccess.EA.Database;
    using Evtaria.DataAccess.EA.Profiles;
    using Evtaria.Messaging;
    using Evtaria.Models.AccessControl;
    using Evtaria.Models.Callouts;
    using Evtaria.Models.Common;
    using Evtaria.Models.Profiles;
    using Evtaria.Web.UI;
    using Evtaria.Web.UI.Controls.DropDownMenu;
    using Evtaria.Web.UI.Controls.MessageMasterTable;
    using Evtaria.Web.UI.Controls.PopupSelection;
    using Evtaria.Web.UI.Controls.SearchPanel;
    using Evtaria.Web.UI.Controls.TabControl;
    using Evtaria.Web.UI.Controls.Validators;
    using RegularExpressionValidator = Evtaria.Web.UI.Controls.Validators.RegularExpressionValidator;
    using Evtaria.Web.UI.License;
    using Evtaria.Web.UI.Roles;
    using Evtaria.Web.UI.Users;
    using Evtaria.Web.Security;
    using Resources;
    using System;
    using System.Collections.Generic;
    using System.Data.Odbc;
    using System.Linq;
    using System.Threading;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using FileUpload = System.Web.UI.WebControls.FileUpload;

    using UserManager = Evtaria.Web.UI.Users.UserManager;

    public partial class Users : UsersPage
    {
        #region Variables

        public const int    MAX_NAME_LENGTH                 = 185;  // Max char length for the name fields
        public const int    MAX_ROLE_LENGTH                 = 180;  // Max char length for roles
        public const int    MAX_DESCRIPTION_LENGTH         = 250;  // Max char length for descriptions
        public const int    MAX_CREDITS_LENGTH                 = 80;   // Max char length for credits
        public const int    TEXTBOX_LENGTH                     = 250;  // length for general text fields
        /// <summary>
        /// 524288 bytes is 512 × 1024, i.e. 512 KiB.
        /// </summary>
        private const int   MAX_FILE_SIZE                   = 524288; // Max byte length for uploaded file

        private const string COLOR_ERROR_STRING             = "#FF5544";
        private const string COLOR_TEXT_STRING              = "#000000";
        /// <summary>
        /// Shown in the PIN box when a PIN is already stored, so the real PIN never reaches the
        /// browser.
        /// </summary>
        private const string FAKE_PIN                       = "****";
        
        private const string ID_HIDDENFIELD_EXISTING_MEDIA_CHAIN = "ID_HIDDENFIELD_EXISTING_MEDIA_CHAIN";

        /// <summary>
        /// IDs given to the action menu items; GetSaveButton passes ID_BUTTON_SAVE as both
        /// arguments to the client-side IndicateButtonPush call.
        /// </summary>
        protected const string ID_BUTTON_SAVE               = "BUTTON_SAVE_NAME_USERS";
        protected const string ID_BUTTON_DELETE             = "BUTTON_DELETE_USER";
        protected const string ID_BUTTON_ADD_NOTIFICATION_PROFILE = "BUTTON_ADD_NOTIFICATION_PROFILE";
        protected const string ID_BUTTON_SUBSCRIBE_FILTERED_FEEDS = "BUTTON_SUBSCRIBE_FILTERED_FEEDS";
        protected const string ID_BUTTON_UNSUBSCRIBE_FILTERED_FEEDS = "BUTTON_UNSUBSCRIBE_FILTERED_FEEDS";
        protected const string ID_BUTTON_SUBSCRIBE_ALL_FEEDS = "BUTTON_SUBSCRIBE_ALL_FEEDS";
        protected const string ID_BUTTON_UNSUBSCRIBE_ALL_FEEDS = "BUTTON_UNSUBSCRIBE_ALL_FEEDS";
        protected const string ID_BUTTON_ADD_ANOTHER_USER   = "BUTTON_FINISH_AND_ADD_NEW";

        /// <summary>
        /// Key under which LoadUserDetails stores the user's name as it was loaded, never null
        /// (empty string instead).
        /// </summary>
        private const string VIEWSTATE_KEY_OLDNAME          = "VIEWSTATE_KEY_OLDNAME";
        /// <summary>
        /// Holds the Active Directory distinguished name, or an empty string when the user has no
        /// directory entry.
        /// </summary>
        private const string VIEWSTATE_KEY_DISTNAME         = "VIEWSTATE_KEY_DISTNAME";

        private const string VIEWSTATE_KEY_SIPSERVICES      = "VIEWSTATE_KEY_SIPSERVICES";
        /// <summary>
        /// Original instant-message address and SIP service, captured in LoadUserDetails with
        /// empty-string fallbacks.
        /// </summary>
        private const string VIEWSTATE_KEY_OLDSIPADR        = "VIEWSTATE_KEY_OLDSIPADR";
        private const string VIEWSTATE_KEY_OLDSIPSERVICE    = "VIEWSTATE_KEY_OLDSIPSERVICE";

        private const string COOKIE_KEY_BACK_URL            = "COOKIE_KEY_BACK_URL";

        private const string IMAGE_URL_AD_LOCK              = "~/images/stylized/lock_dark_16.png";
        private const string SESSION_KEY_USER_ID            = "SESSION_KEY_USER_ID";
        

        private UserInfo m_User;

        private DropDownList m_ddAddMediaType;
        private TextBox m_txtContactAddressNameNew;
        private TextBox m_txtContactAddressNew;

        /// <summary>
        /// Cached profile row of the current user, shared by InitUserDetails and LoadUserDetails so
        /// one request reads it from the database at most once unless a refresh is forced.
        /// </summary>
        private MMPROFILE m_userProfile;

        private string                      m_strSmsProvidersRegistrationScript;
        /// <summary>
        /// Rebuilt on every InitCustomPageMenu call; the previous instance is detached from its
        /// parent first.
        /// </summary>
        private DDMenuControl               m_pageMenu;
        private string                      m_stateID;

        private ProfileMembershipInfo       m_dummyTeam;

        private int                         m_nCurrentNotificationProfileInfoIndex;

        private ExtendedTabControl          m_TabControl;
        private Tab                         m_tabDetails;
        private Tab                         m_tabContacts;
        private Tab                         m_tabNotificationProfiles;
        private Tab                         m_tabMemberships;
        private Tab                         m_tabFeeds;
        private Tab                         m_tabCallouts;

        private List<Evtaria.DataAccess.EA.Database.SubscriptionTag> m_listFeeds;
        private List<Evtaria.DataAccess.EA.Callouts.CalloutOverviewInfo> m_listCallouts;

        #endregion

        #region Controls

        /// <summary>
        /// Controls declared in the markup; the page framework assigns them to these fields by
        /// their IDs.
        /// </summary>
        protected ScriptManagerProxy m_scriptManagerProxy;
        protected UpdatePanel updatePanelHeader;
        protected Panel m_panelHeader;
        protected HeaderControl m_header;
        protected UpdatePanel updatePanelSearch;
        protected HtmlTableRow m_trSearch;
        protected SearchContainer m_webSearchPanelUsers;
        protected HtmlTableCell m_trSearchPadder;
        protected UpdatePanel updatePanelTabs;
        protected MultiView m_multiViewOverviewOrModify;
        protected View m_viewOverview;
        protected TableTitleControl m_titleUsersOverview;
        protected MMTable m_mmTableUsers;
        protected View m_ViewModify;
        protected MultiView m_multiViewTabs;
        protected View m_viewDetails;
        protected MMTable m_mmTablePropsHeader;
        protected Label Label5;
        protected Label Label8;
        protected HtmlTableRow m_trActive;
        protected Label labelActive;
        protected CheckBox textActive;
        protected HtmlTableRow m_trName;
        protected Label labelName;
        protected GroupedFieldValidator m_requiredUsername;
        protected CustomValidator m_customValidateNameChars;
        protected CustomValidator m_customValidateNameUnique;
        protected TextBox textName;
        protected HtmlTableRow m_trPasswordCurrent;
        protected Label labelPasswordCurrent;
        protected CustomValidator m_customValidatorCurrentPwd;
        protected CustomValidator m_validatorCurrentPwdRequired;
        protected TextBox textPasswordCurrent;
        protected Label labelPassword;
        protected GroupedFieldValidator m_requiredPassword;
        protected CustomValidator m_validatePWDStrength;
        protected TextBox textPassword;
        protected Label labelPasswordConfirm;
        protected GroupedFieldValidator m_requiredPasswordConfirm;
        protected CompareValidator m_CompareValidatorPasswords;
        protected TextBox textPasswordConfirm;
        protected HtmlTableRow trRemoteActionPIN;
        protected Label labelRemoteActionPIN;
        protected RegularExpressionValidator validatePIN;
        protected TextBox textRemoteActionPIN;
        protected HtmlTableRow m_trAclRoles;
        protected HtmlGenericControl labelAclRoles;
        protected GroupedFieldValidator m_ValidateAclRoles;
        protected PopupControl m_pcAclRoles;
        protected HtmlTableRow m_trTenants;
        protected Label labelTenants;
        protected GroupedFieldValidator m_ValidateTenants;
        protected PopupControl m_pcTenants;
        protected Label labelFullName;
        protected GroupedFieldValidator m_requiredFullname;
        protected CustomValidator m_customValidateFullnameChars;
        protected TextBox textFullName;
        protected HtmlTableRow m_trDepartment;
        protected Label labelDepartment;
        protected TextBox textDepartment;
        protected HtmlTableRow m_trCostCenter;
        protected Label labelCostCenter;
        protected TextBox textCostCenter;
        protected HtmlTableRow m_trDescription;
        protected Label labelDescription;
        protected TextBox textDescription;
        protected HtmlTableRow m_trTimezone;
        protected DropDownList drpTimezone;
        protected HtmlTableRow m_trFloodProtectionEnabled;
        protected CheckBox m_cbFloodProtectionEnabled;
        protected HtmlTableRow m_trAlertsOnOff;
        protected Label m_lblAlertsOn;
        protected CheckBox m_chkAlertOnOff;
        protected HtmlTableRow m_trProfileImage;
        protected HiddenField m_profileImgChanged;
        protected HiddenField m_profileImageValue;
        protected System.Web.UI.WebControls.Image m_profileImage;
        protected TextBox textBoxUrlUpload;
        protected HtmlTableRow m_trPOP3;
        protected Label labelPOP3;
        protected CheckBox textPOP3;
        protected View m_viewContactAddresses;
        protected HtmlTable m_tcContentContactAddresses;
        protected HtmlTable m_tbMediaTop;
        protected Label m_lblNotificationProfileName;
        protected HtmlTable m_tbMediaColumnNames;
        protected Label Label1;
        protected Label Label3;
        protected ClickProxy m_btAddAddressProxy;
        protected ClickProxy m_btDeleteAddressProxy;
        protected Repeater m_repeaterContactAddresses;
        protected View m_viewMediaChain;
        protected HtmlTable m_tcContentMediaChain;
        protected Repeater m_repeaterNotificationProfiles;
        protected View m_viewMembership;
        protected Button HiddenButton;
        protected TableTitleControl TitleMembershipGridView;
        protected GridView UserMembershipGridView;
        protected View m_viewNotificationFeeds;
        protected HtmlTable Table1;
        protected TableTitleControl TitleFeedsView;
        protected GridView GridFeeds;
        protected LinqDataSource DataSourceFeeds;
        protected View m_viewCallouts;
        protected HtmlTable Table2;
        protected TableTitleControl TitleCalloutsView;
        protected GridView GridCallouts;
        protected LinqDataSource DataSourceCallouts;
        protected PlaceHolder m_phContent;
        protected Button m_btnSubmit;
        protected HiddenField m_hiddenDoPostback;
        protected NotificationProfileWizard NotificationProfileWizard;

        #endregion

        #region Init GUI

        /// <summary>
        /// inits the GUI for detailed view for given User.
        /// </summary>
        /// <param name="user"></param>
        private void InitUserDetails(UserInfo user)
        {
            // Lazy load: if LoadUserDetails already fetched the profile in this request, that copy
            // is reused.
            if (m_userProfile == null)
            {
                m_userProfile = ProfileDataManager.GetProfileById(user.Id);
            }

            bool bIsSynchronized = user.IsSynchronized;

            // The row cleanup is deferred with setTimeout 0 so it runs after the current script
            // finishes. The script's hash is used as the registration key, so repeated
            // registration in one request produces a single block.
            string strBodyOnLoadScript = "setTimeout('RemoveEmptyTableRows(\\'USER_PROP_TABLE\\')', 0);";
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), strBodyOnLoadScript.GetHashCode().ToString(), strBodyOnLoadScript, true);

            m_mmTablePropsHeader.DescriptionHeader.IsActive = true;
            // Makes the properties table header show an item count.
            m_mmTablePropsHeader.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.ItemCount;

            // Directory-synchronized users get their identity fields locked. The full-name
            // required validator is disabled along with its box, so a disabled empty field cannot
            // block validation.
            if (bIsSynchronized)
            {
                textName.Enabled = false;
                textFullName.Enabled = false;
                m_requiredFullname.Enabled = false;
                textActive.Enabled = false;
                textDepartment.Enabled = false;
                // Cost center is checked per field: it stays editable unless that specific field
                // is flagged as AD-synchronized.
                textCostCenter.Enabled = !user.IsFieldADSynchronized(Evtaria.Common.Definitions.EnterpriseAlert.ADSyncItems.CostCenter); 
                textDescription.Enabled = false;
            }

            // True when the stored hash equals ComputeHash(profile ID, empty string), meaning the
            // stored password is the empty one. A null profile counts as not default.
            bool isDefaultPassword = ((m_userProfile != null) && (m_userProfile.PROFPWD.Equals(CryptHelper.ComputeHash(m_userProfile.ID, string.Empty))));
            // The current-password row appears only when users edit their own account, already
            // have a non-empty password, and hold EditUser permission in some scope.
            if ((MMIdentity.ID == CurrentID)) 
            {
                if ((!isDefaultPassword) && (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditUser, RoleManager.ANY_POSITIVE_SCOPE)))
                {
                    this.labelPasswordCurrent.Visible = true;
                    this.textPasswordCurrent.Visible = true;
                    this.m_trPasswordCurrent.Visible = true;
                }
            }

            // Without EditRoleMemberships permission the label, the role popup and the whole row
            // are all hidden.
            if(!ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditRoleMemberships, RoleManager.ANY_POSITIVE_SCOPE))
            {
                labelAclRoles.Visible = false;
                m_pcAclRoles.Visible = false;
                m_trAclRoles.Visible = false;
            }

            trRemoteActionPIN.Visible = CanEditRemoteActionPIN;

            LicenseRestrictions licenseRestriction = LicenseRestrictions.GetLicenseRestrictions();
            // A null license restriction object falls through to the restricted title, as does
            // escalation being disabled.
            if ((licenseRestriction != null) && (licenseRestriction.IsEscalationDisabled == false))
            {
                TitleMembershipGridView.Text = StringTable.TABLE_TITLE_USER_MEMBERSHIPS;
            }
            else
            {
                TitleMembershipGridView.Text = StringTable.TABLE_TITLE_USER_MEMBERSHIPS_RESTRICTED;
            }

            // Binding must come first: the grid builds its FooterRow during data binding, and
            // InitFooter reads that row.
            BindMembershipInfoToGridView();
            InitFooter(UserMembershipGridView);
        }

        /// <summary>
        /// A refresh reads the user and image from the database. Otherwise the image is rebuilt
        /// from the hidden field the browser posted back, or from the markup's data-defaultsrc
        /// attribute when no image source is held.
        /// </summary>
        private void LoadUser(bool bRefreshFromDB)
        {
            var user = GetUser(CurrentID, bRefreshFromDB);

            if (bRefreshFromDB)
            {
                LoadUserDetails(user, bRefreshFromDB);

                // The source is kept in m_profileImageValue so postbacks without a refresh can
                // redraw the image without another database call.
                string profileImageSource = UserManager.GetProfileImageSource(user.Id, 48, false);
                if (!string.IsNullOrEmpty(profileImageSource))
                {
                    this.m_profileImageValue.Value  = profileImageSource;
                    // The hidden field holds the raw source; only the Image control gets the
                    // base64 PNG form from ImageHelper.
                    this.m_profileImage.ImageUrl    = Evtaria.Common.Helper.ImageHelper.GetBase64PngSource(profileImageSource);
                }
            }
            else
            {
                if(!string.IsNullOrEmpty(m_profileImageValue.Value))
                {
                    this.m_profileImage.ImageUrl = Evtaria.Common.Helper.ImageHelper.GetBase64PngSource(m_profileImageValue.Value);
                }
                else
                {
                    this.m_profileImage.ImageUrl = m_profileImage.Attributes["data-defaultsrc"];
                }
            }
        }

        /// <summary>
        /// Loads the details of the given user into the form.
        /// </summary>
        /// <param name="user">A given user</param>
        private void LoadUserDetails(UserInfo user, bool bRefreshFromDB)
        {
            // Reloads when nothing is cached or the caller asks for fresh data, replacing any
            // profile cached earlier.
            if ((m_userProfile == null) || bRefreshFromDB)
            {
                m_userProfile = ProfileDataManager.GetProfileById(user.Id);
            }

            // Nulls are replaced by empty strings so the view state entries are always strings.
            this.ViewState[VIEWSTATE_KEY_DISTNAME] = user.ActiveDirectory?.DistinguishedName ?? string.Empty; 
            this.ViewState[VIEWSTATE_KEY_OLDNAME]  = user.Name ?? string.Empty;
            this.ViewState[VIEWSTATE_KEY_OLDSIPADR] = (user.Addresses != null && user.Addresses.InstantMessage != null)
                ? user.Addresses.InstantMessage
                : string.Empty;
            this.ViewState[VIEWSTATE_KEY_OLDSIPSERVICE] = (m_userProfile != null && !string.IsNullOrEmpty(m_userProfile.SIPSERVICE))
                ? m_userProfile.SIPSERVICE
                : string.Empty;

            textName.Text = user.Name;
            textFullName.Text = user.FullName;
            textDepartment.Text = user.Department;
            textCostCenter.Text = user.CostCenter;
            textDescription.Text = user.Description;
            textActive.Checked = user.IsActive;
            
            // The POP3 option is always forced on and hidden from the user.
            textPOP3.Checked = true;
            textPOP3.Visible = false;

            // When a password is stored, both password boxes get DEFAULT_PWD as their HTML value.
            // Focus clears the box, and leaving it empty restores the placeholder, so an untouched
            // box posts DEFAULT_PWD instead of a real password.
            if (ProfileDataManager.IsProfilePasswordSet(m_userProfile))
            {
                textPassword.Attributes.Add("value", DEFAULT_PWD);
                textPassword.Attributes.Add("onfocus", "this.value=''");
                textPassword.Attributes.Add("onblur", string.Format("if (this.value == '') {{ this.value='{0}'; }}", DEFAULT_PWD));

                // Simulate a default password
                textPasswordConfirm.Attributes.Add("value", DEFAULT_PWD);
                // Same focus and blur behaviour as the main password box, so the placeholders in
                // the two boxes still match.
                textPasswordConfirm.Attributes.Add("onfocus", "this.value=''");
                textPasswordConfirm.Attributes.Add("onblur", string.Format( "if (this.value == '') {{ this.value='{0}'; }}", DEFAULT_PWD));
            }

            if (CanEditRemoteActionPIN)
            {
                // The extension row is read only to learn whether a PIN exists; its value is never
                // shown.
                ProfilesExtension profilesExtension = ProfileDataManager.GetProfilesExtension(user.Id);

                // Simulate a default PIN
                if(profilesExtension != null && profilesExtension.RemoteActionPIN != null)
                {
                    textRemoteActionPIN.Attributes.Add("value", FAKE_PIN);
                    textRemoteActionPIN.Attributes.Add("onfocus", "this.value=''");
                    textRemoteActionPIN.Attributes.Add("onblur", string.Format("if (this.value == '') {{ this.value='{0}'; }}", FAKE_PIN));
                }
                // The remote action PIN is not set
                else
                {
                    // No stored PIN or no extension row: the box starts empty with no placeholder
                    // handlers.
                    textRemoteActionPIN.Text = string.Empty;
                }
            }

            // The alerts box is checked when PROFSTATUS is null or its bit with value 2 is clear.
            // For example, PROFSTATUS 3 gives 3 & 2 = 2, so the box is unchecked; 5 gives 5 & 2 =
            // 0, so it is checked.
            m_chkAlertOnOff.Checked = !m_userProfile.PROFSTATUS.HasValue || ((m_userProfile.PROFSTATUS.Value & 2) <= 0);
            m_lblAlertsOn.Text = StringTable.DASHBOARD_ALERTS_ON;
            // Flood protection is a flag inside ProfileOptions; any set FloodProtectionEnabled bit
            // checks the box.
            m_cbFloodProtectionEnabled.Checked = (m_userProfile.ProfileOptions & ProfileOptions.FloodProtectionEnabled) > 0;

            // The edited user's full name becomes the page headline.
            SetPageHeadline(user.FullName);
        }

        /// <summary>
        /// inits the GUI for adding new User.
        /// </summary>
        private void InitUserDetailsAdd()
        {
            // Same deferred empty-row cleanup as the edit view, registered under the same hash
            // key.
            string strBodyOnLoadScript = "setTimeout('RemoveEmptyTableRows(\\'USER_PROP_TABLE\\')', 0);";
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), strBodyOnLoadScript.GetHashCode().ToString(), strBodyOnLoadScript, true);

            m_mmTablePropsHeader.DescriptionHeader.IsActive = true;
            m_mmTablePropsHeader.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.ItemCount;

            // New users never see the remote action PIN row.
            trRemoteActionPIN.Visible = false;
            
            // The membership grid is bound for the add view as well; no footer setup follows here.
            BindMembershipInfoToGridView();
        }

        /// <summary>
        /// Inits the footer of the given grid view.
        /// It has to been called when the add or edit button is clicked.
        /// </summary>
        /// <param name="currentGridView">The Grid view to be processed.</param>
        private void InitFooter(GridView currentGridView)
        {
            // A null grid is ignored. The footer is only reshaped when it exists and has more than
            // one cell.
            if (currentGridView == null)
            {
                return;
            }
            if ((currentGridView.FooterRow != null) && (currentGridView.FooterRow.Cells.Count > 1))
            {
                // Without permission to add teams, the whole footer is hidden and left unchanged.
                if (!Evtaria.Web.UI.Roles.RoleManager.HasPermissionToAddTeams(MMIdentity.UserInfo))
                {
                    currentGridView.FooterRow.Visible = false;
                    return; //no permission to add teams
                }

                TableCell oFooterCell = currentGridView.FooterRow.Cells[0];

                //Do nothing, if there is no cell.
                if (oFooterCell != null)
                {
                    // Remove the seperators between the elements
                    oFooterCell.ColumnSpan = currentGridView.FooterRow.Cells.Count;
                    // The first cell has been widened to span all columns, and the loop then
                    // removes the others from last to index 1. Going backwards keeps the remaining
                    // indices valid; with 4 cells, ColumnSpan becomes 4 and cells 3, 2 and 1 are
                    // removed.
                    for (int i = currentGridView.FooterRow.Cells.Count - 1; i > 0; i--)
                    {
                        currentGridView.FooterRow.Cells.RemoveAt(i);
                    }

                    // Inits the footer with the given name and role name.
                    AutoCompleteExtender autoCompleteExtender = oFooterCell.FindControl("AddNameTextbox_AutoComplete") as AutoCompleteExtender;
                    // If the footer cell holds the autocomplete extender, picking a suggestion
                    // posts the grid back with an empty argument, so the server handles the
                    // selection without a button click.
                    if (autoCompleteExtender != null)
                    {
                        // Sets the call of backend post back after the user has choosen an entry 
                        // from the suggested browsing list.
                        autoCompleteExtender.OnClientItemSelected = "function() { __doPostBack('" + currentGridView.ClientID + "',''); }";
                    }
                }
            }
        }

        /// <summary>
        /// This method loads a user an initiates the detail view
        /// </summary>
        private void LoadUserAdd()
        {
            // The inner block turns failures into WebUIException (database errors become
            // DatabaseReadFailed, anything else InternalError). The outer block shows that message
            // in the page header and rebuilds the menu.
            try
            {
                try
                {
                    // Missing CreateUser permission is raised as SecurityException, which the
                    // handler below turns into a normal action page load instead of an error
                    // header.
                    if (!ValidatePermission(MMIdentity.UserInfo, PermissionTypes.CreateUser, RoleManager.ANY_POSITIVE_SCOPE))
                    {
                        throw new SecurityException();
                    }

                    // Defaults are applied only on the first request, so postbacks keep the values
                    // the user typed.
                    if (!IsPostBack)
                    {
                        // Fresh start of a new User. Initialize the GUI and the objects.
                        LoadUserDetailsAdd();
                    }
                }
                catch (Evtaria.Web.Security.SecurityException)
                {
                    OnActionPageLoad(this, new EventArgs());
                    return;
                }
                catch (OdbcException exc)
                {
                    throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, exc);
                }
                catch (WebUIException exc)
                {
                    throw exc;
                }
                catch (ThreadAbortException)
                {
                    // Thread aborts, such as those raised when the response is ended, end the
                    // method without showing an error header.
                    return;
                }
                catch (Exception exc)
                {
                    throw new WebUIException(WebUIException.MMErrors.InternalError, exc);
                }
            }
            catch (Evtaria.Web.UI.WebUIException exc)
            {
                m_header.SetHeader(exc.Message, Evtaria.Web.UI.HeaderTypes.Error);
                InitCustomPageMenu();
            }
        }

        /// <summary>
        /// Inits the detail view.
        /// </summary>
        private void LoadUserDetailsAdd()
        {
            // Same rule as the edit view: without EditRoleMemberships the role row is hidden
            // entirely.
            if (!ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditRoleMemberships, RoleManager.ANY_POSITIVE_SCOPE))
            {
                labelAclRoles.Visible = false;
                m_pcAclRoles.Visible = false;
                m_trAclRoles.Visible = false;
            }

            textPOP3.Visible = false;
            textPOP3.Checked = true;

            // New users start active with flood protection off.
            textActive.Checked = true;
            m_cbFloodProtectionEnabled.Checked = false;
           
            // Only new users
            SetPageHeadline(StringTable.PAGE_HEADLINE_NEW_USER);
        }
        #endregion

        #region UI methodes
        /// <summary>
        /// Inits the page with the standard buns.
        /// to refresh buttons: InitCustomPageMenu();
        /// </summary>
        private void InitCustomPageMenu()
        {
            // Detaching the old menu before creating a new one keeps repeated calls within a
            // request from leaving two menus in the tab.
            if (m_pageMenu != null)
            {
                m_pageMenu.Parent.Controls.Remove(m_pageMenu);
            }
            m_pageMenu = new DDMenuControl(this, false);
            m_pageMenu.ID = "m_pageActions"; //keep the id
            m_pageMenu.Align = DDMenuControl.MenuAlign.Right;
            m_pageMenu.CssID = CSS_ID_ADDITIONAL_MENU;
            m_pageMenu.SkinID = SKINID_MENU_MAIN;
            m_pageMenu.Reinitialize = true;
            m_pageMenu.ApplyStyleSheetSkin(Page);
            List<ActionBarButtons> listPageActionButtons = new List<ActionBarButtons>();

            // In add mode, before the user has been saved (UserAdded false) the menu offers Cancel
            // plus Next on Details or Save-and-next on Contacts; other tabs get only Cancel. After
            // saving, Save is always offered, plus tab-specific items.
            if (CurrentAction == StandardPageActions.add)
            {
                if (!UserAdded)
                {
                    m_pageMenu.MenuItems.Add(GetCancelButton());
                    listPageActionButtons.Add(ActionBarButtons.Cancel);
#region Tab: Details
                if (TabControl.SelectedTab == TabDetails)
                    {
                        m_pageMenu.MenuItems.Add(GetNextButton());
                        listPageActionButtons.Add(ActionBarButtons.Next);
                    }
#endregion
#region Tab: Contacts
                else if (TabControl.SelectedTab == TabContacts)
                    {
                        // One menu item here maps to two action bar entries, Save and SaveClose,
                        // so the action bar list need not match the menu item count.
                        m_pageMenu.MenuItems.Add(GetSaveAndNextButton());
                        listPageActionButtons.Add(ActionBarButtons.Save);
                        listPageActionButtons.Add(ActionBarButtons.SaveClose);
                    }
#endregion
                    
                }
                else 
                {
                    m_pageMenu.MenuItems.Add(GetSaveButton());
                    listPageActionButtons.Add(ActionBarButtons.Save);
#region Tab: NotificationProfiles
                    if (TabControl.SelectedTab == TabNotificationProfiles)
                    {
                        m_pageMenu.MenuItems.Add(GetAddNotificationProfileButton());
                        listPageActionButtons.Add(ActionBarButtons.NotificationProfile);
                    }
#endregion
#region TAB: FEEDS           
                    // The Feeds tab gets four subscription items, for the filtered feeds and for
                    // all feeds.
                    if (TabControl.SelectedTab == TabFeeds)
                    {
                        // subscribe filtered
                        m_pageMenu.MenuItems.Add(GetSubscribeFilteredButton());
                        m_pageMenu.MenuItems.Add(GetUnsubscribeFilteredButton());
                        listPageActionButtons.Add(ActionBarButtons.SubscribeFilteredFeeds);
                        listPageActionButtons.Add(ActionBarButtons.UnsubscribeFilteredFeeds);

                        // subscribe all
                        m_pageMenu.MenuItems.Add(GetSubscribeAllButton());
                        m_pageMenu.MenuItems.Add(GetUnsubscribeAllButton());
                        listPageActionButtons.Add(ActionBarButtons.SubscribeAllFeeds);
                        listPageActionButtons.Add(ActionBarButtons.UnsubscribeAllFeeds);
                    }
#endregion
                }
            }
            else if (CurrentAction == StandardPageActions.edit)
            {
                // Delete is offered only to holders of EditUser permission in some scope; a tab
                // not listed below, such as Callouts, gets at most this item.
                if (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditUser, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    m_pageMenu.MenuItems.Add(GetDeleteButton());
                    listPageActionButtons.Add(ActionBarButtons.DeleteThis);
                }

                // These four tabs share the plain Save item; Feeds adds its subscription items
                // after it.
                if ((TabControl.SelectedTab == TabDetails) ||
                    (TabControl.SelectedTab == TabContacts) ||
                    (TabControl.SelectedTab == TabMemberships) ||
                    (TabControl.SelectedTab == TabFeeds))
                {
                    m_pageMenu.MenuItems.Add(GetSaveButton());

                    listPageActionButtons.Add(ActionBarButtons.Save);
#region TAB: FEEDS           
                    if (TabControl.SelectedTab == TabFeeds)
                    {
                        // subscribe filtered
                        m_pageMenu.MenuItems.Add(GetSubscribeFilteredButton());
                        m_pageMenu.MenuItems.Add(GetUnsubscribeFilteredButton());
                        listPageActionButtons.Add(ActionBarButtons.SubscribeFilteredFeeds);
                        listPageActionButtons.Add(ActionBarButtons.UnsubscribeFilteredFeeds);

                        // subscribe all
                        m_pageMenu.MenuItems.Add(GetSubscribeAllButton());
                        m_pageMenu.MenuItems.Add(GetUnsubscribeAllButton());
                        listPageActionButtons.Add(ActionBarButtons.SubscribeAllFeeds);
                        listPageActionButtons.Add(ActionBarButtons.UnsubscribeAllFeeds);
                    }
#endregion
                }
                else if (TabControl.SelectedTab == TabNotificationProfiles)
                {
                    m_pageMenu.MenuItems.Add(GetAddNotificationProfileButton());
                    listPageActionButtons.Add(ActionBarButtons.NotificationProfile);

                    m_pageMenu.MenuItems.Add(GetSaveButton());
                    listPageActionButtons.Add(ActionBarButtons.Save);
                }
                
            }

            // The menu is placed in the first cell of the first row of the first HtmlTable
            // directly inside the selected tab's view. If that view has no such table, the new
            // menu is not attached anywhere.
            View v = TabControl.TabMultiView.Views[TabControl.SelectedTabIndex];
            HtmlTable t = null;

            foreach (System.Web.UI.Control c in v.Controls)
            {
                if (c is HtmlTable)
                {
                    t = c as HtmlTable;
                    break;
                }
            }

            if (t != null)
            {
                HtmlTableCell cell = t.Rows[0].Cells[0];
                // Only the first DDMenuControl found in that cell is removed before the new menu
                // is added.
                for (int i = 0; i < cell.Controls.Count; i++)
                {
                    System.Web.UI.Control c = cell.Controls[i];
                    if (c is Evtaria.Web.UI.Controls.DropDownMenu.DDMenuControl)
                    {
                        cell.Controls.Remove(c);
                        break;
                    }
                }
                t.Rows[0].Cells[0].Controls.Add(m_pageMenu);
            }

            // Every menu item gets the Hidden CSS class, and the collected list of buttons is
            // passed to SetActionBar.
            m_pageMenu.MenuItemClicked += new Evtaria.Web.UI.Controls.DropDownMenu.DDMenuControl.MenuItemClickedDelegate(pageMenu_MenuItemClicked);
            foreach (DDMenuItem item in m_pageMenu.MenuItems)
            {
                item.CssClass = "Hidden";
            }
            SetActionBar(listPageActionButtons, true);
        }

        /// <summary>
        /// Creates the save menu item, which submits the user form.
        /// </summary>
        protected override DDMenuItem GetSaveButton()
        {
            // The menu item's link calls SubmitUserSave, defined by the startup script below. That
            // function marks the save item as pushed and then posts back as m_btnSubmit. In
            // WebForm_PostBackOptions the third argument true requests client validation with an
            // empty validation group, and the last true requests client submit.
            string strButtonIndicatorScript  = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_SAVE, ID_BUTTON_SAVE);
            string strButtonClickScript      = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", m_btnSubmit.ClientID);

            DDMenuItem pageMenuItemSave      = new DDMenuItem(StringTable.PAGE_SAVE, "javascript:" + "SubmitUserSave()", "../images/floppy_disk.png");
            pageMenuItemSave.ID                       = ID_BUTTON_SAVE;
            pageMenuItemSave.IsPostbackButton         = true;
            pageMenuItemSave.EnableStandardPostBehaviour = true;
            string strStartupScript          = string.Format("function SubmitUserSave() {{ {0}; {1}; }}", strButtonIndicatorScript, strButtonClickScript);

            // The hash of the script text is the registration key, so calling this method several
            // times in one request registers the function once.
            Page.ClientScript.RegisterStartupScript(strStartupScript.GetType(), strStartupScript.GetHashCode().ToString(), strStartupScript, true);

            return pageMenuItemSave;
        }

        #endregion
    }
