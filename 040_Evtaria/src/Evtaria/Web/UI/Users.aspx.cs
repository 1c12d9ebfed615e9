/*
 * Code-behind for the user editing page, most of it in Page_PreRender, which prepares the output
 * according to the current action (add or edit) and the selected tab. On add and edit it buffers
 * tenant and role selections, sets up the profile image upload and warns when notification
 * profiles have lost channels. It then labels headers with the user's name, restores a typed
 * password on an add reload, and on tab index 1 registers client scripts for SMS provider domains
 * and address autocomplete. Feeds, callouts and the action bar get their own pre-render steps
 * last, and the remaining handlers react to records-per-page changes.
 */
using Evtaria.Common.Helper;
using Evtaria.Web.UI.Tenants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Evtaria.Web.UI;

    public partial class Users : UsersPage
    {
        #region Class Methods

        public class ProfileImage
        {
            public string DataTypePrefix { get; set; }
            public string ImageBase64 { get; set; }
        }

        public class AvailableCustomMediaTypesInfo
        {
            public string MediaValue { get; set; }
            public string MediaDisplay { get; set; }
        }
        #endregion

        #region Page Methods
        protected override void Page_PreRender(object sender, EventArgs e)
        {
            base.Page_PreRender(sender, e);

            // The placeholder text depends on whether images may also be supplied by link.
            textBoxUrlUpload.Attributes["placeholder"] = ApplicationSettings.AllowUserImageUploadViaLink ? Resources.StringTable.USER_PROFILE_IMAGE_WATERMARK : Resources.StringTable.USER_PROFILE_IMAGE_UPLOAD_WATERMARK;

            if (CurrentAction == StandardPageActions.add || CurrentAction == StandardPageActions.edit)
            {
                // BufferSelectedTenantIDs runs on every add or edit render because it is the first
                // operand of the &&; the warning appears only on edit, on a valid page, when it
                // returns true.
                if (TenantSelectionManager.BufferSelectedTenantIDs(Session, m_pcTenants, Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.User) && CurrentAction == StandardPageActions.edit && Page.IsValid)
                {
                    m_header.SetHeader(Resources.UserMessages.WARNING_USER_TENANTS_CHANGED, HeaderTypes.Warning);
                }
                SaveSelectedRoleIDs();

                if (TabControl.SelectedTab == TabDetails)
                {
                    // bool.ToString gives "True" or "False", so ToLower turns it into a JavaScript
                    // literal for the init call.
                    string script = "initProfileImageUpload(" + ApplicationSettings.AllowUserImageUploadViaLink.ToString().ToLower() + ");";
                    JavascriptManager.RegisterStartupScript(this, "initProfileImg", script);

                    // On add, the preview image is rebuilt from the base64 text in the hidden
                    // field whenever that field holds a value.
                    if (CurrentAction == StandardPageActions.add && !String.IsNullOrEmpty(m_profileImageValue.Value))
                    {                        
                        m_profileImage.ImageUrl = ImageHelper.GetBase64PngSource(m_profileImageValue.Value);
                    }
                }

                if (TabControl.SelectedTab == TabNotificationProfiles)
                {
                    RebindContactAddresses();

                    // Keeps profiles whose MediaTypeInfosUnavailable has at least one entry; the
                    // ?. with == true also skips a null list.
                    var profilesWithChannelsRemoved = NotificationProfileInfos.Where(n => n.MediaTypeInfosUnavailable?.Any() == true);

                    var mediaTypesUnavailable = new List<string>();

                    foreach (var profile in profilesWithChannelsRemoved)
                    {
                        // Names already collected from earlier profiles are skipped, so a media
                        // type removed from two profiles is listed once.
                        mediaTypesUnavailable.AddRange(profile.MediaTypeInfosUnavailable.Where(m => !mediaTypesUnavailable.Contains(m.MediaTypeString)).Select(m => m.MediaTypeString));
                    }

                    if (mediaTypesUnavailable.Any())
                    {
                        string warning = "";

                        // Four messages: one profile or none (Length < 2) versus several, crossed
                        // with one removed type versus many. Example: two profiles and removed
                        // types A and B give USER_NOT_PROFILES_CHANNELS_REMOVED with "A, B".
                        if (NotificationProfileInfos.Length < 2)
                        {
                            if (mediaTypesUnavailable.Count == 1)
                            {
                                warning = String.Format(Resources.UserMessages.USER_NOT_PROFILE_CHANNEL_REMOVED, mediaTypesUnavailable.Single());
                            }
                            else
                            {
                                warning = String.Format(Resources.UserMessages.USER_NOT_PROFILE_CHANNELS_REMOVED, String.Join(", ", mediaTypesUnavailable));
                            }
                        }
                        else
                        {
                            if (mediaTypesUnavailable.Count == 1)
                            {
                                warning = String.Format(Resources.UserMessages.USER_NOT_PROFILES_CHANNEL_REMOVED, mediaTypesUnavailable.Single());
                            }
                            else
                            {
                                warning = String.Format(Resources.UserMessages.USER_NOT_PROFILES_CHANNELS_REMOVED, String.Join(", ", mediaTypesUnavailable));
                            }
                        }

                        m_header.SetHeader(warning, HeaderTypes.Warning);
                    }
                }
            }

            // With a HeaderTitle set, the profile label, membership grid title and properties
            // header are rebuilt through SetNameHeader.
            if (!String.IsNullOrEmpty(HeaderTitle))
            {
                m_lblNotificationProfileName.Text = SetNameHeader(m_lblNotificationProfileName.Text, HeaderTitle);
                TitleMembershipGridView.Text = SetNameHeader(TitleMembershipGridView.Text, HeaderTitle);
                m_mmTablePropsHeader.DescriptionHeader.Title = SetNameHeader(Resources.StringTable.TABLE_TITLE_USER_PROPERTIES, HeaderTitle);
            }

            /// ============ ///
            // PERSIST ON ADD PAGE RELOAD
            /// ============ ///
            if (CurrentAction == StandardPageActions.add)
            {
                // Writing the value attribute puts the password typed before the reload back into
                // both fields while tab index 0 is shown.
                if (TabControl.SelectedTabIndex == 0 && EnteredPassword != null)
                {
                    textPassword.Attributes.Add("value", EnteredPassword);
                    textPasswordConfirm.Attributes.Add("value", EnteredPassword);
                }
            }

            if (SelectedTabIndex == 1)
            {
                // Built and registered only while the field is still null; the domains go out as
                // one ';'-separated string that the client splits into m_SMSProviderDomains.
                if (m_strSmsProvidersRegistrationScript == null)
                {

                    /// ============ ///
                    // PUT ALL SMSC PROVIDER DOMAINS IN JS
                    /// ============ ///
                    m_strSmsProvidersRegistrationScript = String.Format("m_SMSProviderDomains = '{0}'.split(\";\");", GetSMSProviderDomains());
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "m_strSmsProvidersRegistrationScript", m_strSmsProvidersRegistrationScript, true);
                }


                // Native SMS sending stays enabled unless native SMS routes already exist; if the
                // check throws, the exception goes to WebDiagnostics and the flag keeps true.
                bool bIsSendNativeSMSEnabled = true;

                try
                {
                    RoutingManager rm = new RoutingManager();
                    if (rm.NativeSMSRoutesExisting())
                    {
                        bIsSendNativeSMSEnabled = false;
                    }
                }
                catch (Exception ex)
                {
                    WebDiagnostics.Current.HandleException(ex);
                }

                /// ============ ///
                // INTIIALIZE AUTOCOMPLETE
                // ON MAIL,SMS, VCONTACT,Email
                /// ============ ///

                foreach (Control control in m_listAddressControlsToRegister)
                {
                    // The key includes each control's ClientID so every address control gets its
                    // own registration; the flag reaches registerAutoCompleteHandler as a
                    // lowercase literal.
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "script_" + control.ClientID, String.Format("jQuery(function(){{registerAutoCompleteHandler('{0}', {1});}});", control.ClientID, bIsSendNativeSMSEnabled.ToString().ToLower()), true);
                }
            }

            // These run on every render, whatever the action or tab, after the tab-specific work
            // above.
            Feeds_PreRender();
            Callouts_PreRender();
            UpdateActionBar();
        }

        protected object GetHeaderWithName(object objName)
        {
            // Only strings get the name header; null and any other object are returned unchanged.
            if (objName != null && objName is String)
            {
                return SetNameHeader((String)objName, HeaderTitle);
            }
            else
            {
                return objName;
            }
        }

        #region Title Control

        /// <summary>
        /// The numbers in the comments are the implicit enum values, so inserting or reordering
        /// members shifts every later value.
        /// </summary>
        protected enum ActionBarButtons
        {
            Cancel,             // 0
            Previous,           // 1
            Next,               // 2
            Save,               // 3
            SaveClose,          // 4
            Refresh,            // 5
            Add,                // 6
            AddLimit,           // 7
            Delete,             // 8
            DeleteThis,         // 9
            Copy,               // 10
            NotificationProfile,// 11
            SubscribeAllFeeds,  // 12
            UnsubscribeAllFeeds,// 13
            SubscribeFilteredFeeds,// 14
            UnsubscribeFilteredFeeds// 15
        }
        #endregion

        public enum Tasks
        {
            SwitchTicketAvailability
        }

        protected void m_titleUsersOverview_NumRecordsPerPageChanged(object sender, EventArgs e)
        {
            // The users table takes the new page size before the overview is redisplayed.
            m_titleUsersOverview.OnChangeNumberOfRecords(m_mmTableUsers);
            DisplayUsersOverview(true);
        }

        protected void Details_NumRecordsPerPageChanged(object sender, EventArgs e)
        {
            // The page-size change in details is applied to both the callout and the feed grids.
            TitleCalloutsView.OnChangeNumberOfRecords(GridCallouts, m_listCallouts);
            TitleFeedsView.OnChangeNumberOfRecords(GridFeeds, m_listFeeds);
        }
        #endregion
    }
