/*
 * Handles the Users page's contact addresses and notification profiles: adding, validating,
 * deleting and rendering addresses, and creating or editing profiles through the wizard. Input
 * from the new-address row passes the server validator, then AddContactAddress either queues it in
 * MediaChainMediaInfosUnsaved for a user not yet stored or writes it for an existing user.
 * RebindContactAddresses and NotificationProfileWizard_Completed refresh cached state through
 * LoadNotificationProfiles and then bind both repeaters. That cached state is
 * NotificationProfileInfos, MediaChainMediaInfosDb, the unsaved list and their combined array. The
 * data-binding handlers read it to build cells, icons, styles and client scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.Http;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Media;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;

public partial class Users : UsersPage
{
    /// <summary>
    /// Renders a media type's site as a read-only label by delegating to m_phAddress_AddLabel, so
    /// no text box is created on this path.
    /// </summary>
    private void AddMediaTypeSiteControl(PlaceHolder placeHolder, MediaChainMediaTypeInfo mediaInfo)
    {
        m_phAddress_AddLabel(placeHolder, mediaInfo);
    }

    /// <summary>
    /// Adds an editable text box prefilled with the media info's Site and does nothing when either
    /// argument is null; the fixed ID allows one such box per naming container.
    /// </summary>
    private void m_phAddress_AddTextBox(PlaceHolder placeHolder, MediaChainMediaTypeInfo mediaInfo)
    {
        if (placeHolder == null || mediaInfo == null)
        {
            return;
        }

        TextBox tbxSite = new TextBox()
        {
            Text = mediaInfo.Site,
            ID = "m_tbxAddress"
        };
        placeHolder.Controls.Add(tbxSite);
    }

    /// <summary>
    /// Shows the address text in a label and, for editable entries, gives it the RequiredField
    /// class when at least one notification profile uses the same channel. Null arguments add
    /// nothing.
    /// </summary>
    private void m_phAddress_AddLabel(PlaceHolder placeHolder, MediaChainMediaTypeInfo mediaInfo)
    {
        if (placeHolder == null || mediaInfo == null)
        {
            return;
        }

        Label lblAddress = new Label
        {
            Text = mediaInfo.TextAddress
        };

        // Read-only entries skip the usage count and are never styled RequiredField, but their
        // label is still added below.
        if (!mediaInfo.Readonly)
        {
            int iNbrofNPsUsingMCMI = 0;          

            switch (mediaInfo.MediaType)
            {
                // A site-less SMS entry is the default channel for SMS and MMS together, so a
                // profile counts when it has any SMS or MMS entry with a null Site. For example, a
                // profile holding only a site-less MMS entry still marks the default SMS label.
                case MediaType.MediaTypes.Sms:
                {
                    // Special default handling SMS => All SMS and MMS
                    if (mediaInfo.Site == null)
                    {
                        // Without a Site, MediaType, and Site must be null => filter for this specific situation
                        iNbrofNPsUsingMCMI = NotificationProfileInfos
                            .Where(prof => prof.MediaTypeInfos
                                .Where(media => (media.MediaType == MediaType.MediaTypes.Sms
                                                        || media.MediaType == MediaType.MediaTypes.Mms)
                                                    && media.Site == null)
                                .Count() > 0)
                            .Count();
                    }
                    else
                    {
                        // With a Site, it is a normal case
                        iNbrofNPsUsingMCMI = NotificationProfileInfos
                            .Where(prof => prof.MediaTypeInfos
                                .Where(media => media.MediaType == mediaInfo.MediaType && media.Site == mediaInfo.Site)
                                .Count() > 0)
                            .Count();
                    }

                    break;
                }    

                default:
                {
                    // A profile counts once if at least one of its entries has the same type and
                    // an equal Site; string == compares ordinally and case-sensitively.
                    iNbrofNPsUsingMCMI = NotificationProfileInfos
                        .Where(prof => prof.MediaTypeInfos
                            .Where(media => media.MediaType == mediaInfo.MediaType && media.Site == mediaInfo.Site)
                            .Count() > 0)
                        .Count();

                    break;
                }
            }

            // bold when it is used by at least one Notification Profile
            if (iNbrofNPsUsingMCMI > 0)
            {
                lblAddress.CssClass = "RequiredField";
            }
        }

        placeHolder.Controls.Add(lblAddress);
    }

    /// <summary>
    /// Disables the media type drop-down when binding leaves one item or none, since there is then
    /// nothing to choose.
    /// </summary>
    protected void m_ddAddAddress_DataBound(object sender, EventArgs e)
    {
        DropDownList ddMediaType = sender as DropDownList;
        if (ddMediaType == null)
        {
            return;
        }
        ddMediaType.Enabled = ddMediaType.Items.Count > 1;
    }

    /// <summary>
    /// Stores the bound instance in the field so the validator and AddContactAddress later read
    /// this very text box.
    /// </summary>
    protected void m_txtContactAddressNameNew_DataBinding(object sender, EventArgs e)
    {
        m_txtContactAddressNameNew = sender as TextBox;

        // Clears the italic, background and color error styling that the server validator may have
        // added earlier, so each binding starts unmarked.
        m_txtContactAddressNameNew.Style.Remove(HtmlTextWriterStyle.FontStyle);
        m_txtContactAddressNameNew.Style.Remove(HtmlTextWriterStyle.BackgroundColor);
        m_txtContactAddressNameNew.Style.Remove(HtmlTextWriterStyle.Color);

        // Refills the text from the posted form value, because rebinding recreates the content and
        // the typed name would otherwise be lost.
        m_txtContactAddressNameNew.Text = HttpFormHelper.GetFormValue(m_txtContactAddressNameNew.ID, m_txtContactAddressNameNew.ID);

        // When dd_IsRKey accepts the key, the add-address proxy's client click runs and the
        // default action is cancelled, so the key adds the address instead of submitting
        // otherwise. The doubled braces yield literal braces in the script.
        m_txtContactAddressNameNew.Attributes.Add("onkeypress", string.Format("if (dd_IsRKey(event) == true) {{{0}; return false; }}; return true;",
                                                    m_btAddAddressProxy.GetClientClick()));
    }

    protected void m_txtContactAddressNew_DataBinding(object sender, EventArgs e)
    {
        // Same pattern as the name box: keep the instance, restore the posted address text and
        // wire the add key.
        m_txtContactAddressNew = sender as TextBox;

        m_txtContactAddressNew.Text = HttpFormHelper.GetFormValue(m_txtContactAddressNew.ID, m_txtContactAddressNew.ID);

        // These attributes give client code the media type drop-down's client ID and the SMS;MMS
        // values to check against.
        m_txtContactAddressNew.Attributes.Add("checkCtrl", m_txtContactAddressNew.NamingContainer.FindControl("m_ddAddMediaType").ClientID);
        m_txtContactAddressNew.Attributes.Add("checkValue", "SMS;MMS");
        m_txtContactAddressNew.Attributes.Add("onkeypress", String.Format("if (dd_IsRKey(event) == true) {{{0}; return false; }}; return true;",
                                                m_btAddAddressProxy.GetClientClick()));

        // Joins m_listAddressControlsToRegister, the same list that SMS and MMS edit boxes enter
        // in m_tdAddressCellDataBinding.
        m_listAddressControlsToRegister.Add(m_txtContactAddressNew);
    }

    protected void m_ddAddMediaType_DataBinding(object sender, EventArgs e)
    {
        m_ddAddMediaType = sender as DropDownList;

        // Removes error styling left by the validator, as for the name box.
        m_ddAddMediaType.Style.Remove(HtmlTextWriterStyle.FontStyle);
        m_ddAddMediaType.Style.Remove(HtmlTextWriterStyle.BackgroundColor);
        m_ddAddMediaType.Style.Remove(HtmlTextWriterStyle.Color);

        string strValue = HttpFormHelper.GetFormValue(m_ddAddMediaType.ID, m_ddAddMediaType.ID);
        // The posted selection is restored only when non-empty; otherwise the bound default stays
        // selected.
        if (strValue != null && strValue.Length > 0)
        {
            m_ddAddMediaType.SelectedValue = strValue;
        }
    }

    /// <summary>
    /// Adds the address from the new-address row. The validation group runs first, and nothing
    /// changes while any validator in it fails.
    /// </summary>
    protected void AddContactAddress()
    {
        Page.Validate(VALIDATION_GROUP_NEWCONTACTADDRESS);
        if (this.Page.IsValid == true)
        {
            MediaType.MediaTypes mt = MediaType.MediaTypesFromString(m_ddAddMediaType.SelectedValue);

            // A CurrentID of zero or less means the user is not stored yet, so the address can
            // only be held in memory until the user is created.
            if (this.CurrentID <= 0)
            {
                // New user
                // Save this address for when this user will be created
                string strSite = m_txtContactAddressNameNew.Text.Trim();

                // Builds an in-memory entry from a manifest whose site and display name are the
                // trimmed name; it is writable for both AD and ES, so it later gets a delete
                // button.
                MediaChainMediaTypeInfo mi = m_contactMediaManager.GetMediaChainMediaTypeInfo(new MediaTypesManifest()
                {
                    MediaType = m_ddAddMediaType.SelectedValue,
                    Site = strSite,
                    SiteDisplay = strSite,
                    AddressDisplayName = m_txtContactAddressNameNew.Text,
                    DisplayOrder = 100,
                    Device = null,

                    // set write permission
                    Options = (int)(MediaTypeManifestOptions.AD_Writable | MediaTypeManifestOptions.ES_Writable),

                    // fields added to the manifest
                    MediaTypeDisplay = MediaTypeManager.GetMediaTypeDisplayKey(mt),
                    Icon = MediaTypeManager.GetMediaTypeIconUrl(mt)
                });

                // InitialValue carries the typed address along with the unsaved entry.
                mi.InitialValue = m_txtContactAddressNew.Text;

                MediaChainMediaInfosUnsaved.Add(mi);
            }
            else
            {
                // Edit user
                // Save it, reload all user addresses
                MediaTypeManager.InsertMediaTypeManifest(this.CurrentID,
                    mt, m_txtContactAddressNameNew.Text,
                    MediaTypeManifestOptions.AD_Writable | MediaTypeManifestOptions.ES_Writable);

                // The manifest above is stored either way. Writing the address, merging into the
                // cache and updating the default profile happen only when an address was typed.
                if (m_txtContactAddressNew.Text.Length > 0)
                {
                    MediaDataManager.UpdateContactAddress(CurrentID, m_ddAddMediaType.SelectedValue, m_txtContactAddressNameNew.Text, null, m_txtContactAddressNew.Text);

                    // tenantIDs stays null for global admins; other users have the lookup limited
                    // to the selected tenants.
                    int[] tenantIDs = null;
                    if (RoleManager.IsGlobalAdmin(this.GetSelectedRoleIDs(true)) == false)
                    {
                        tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(Session, m_pcTenants, EntityTypes.User)?.ToArray();
                    }

                    // Re-reads the available entries and keeps those with the new type and site
                    // name, which picks up the address just stored.
                    var mcmi = m_contactMediaManager.GetAvailableMediaChainMediaTypeInfosWithAddresses(GetUser(), true, tenantIDs)
                        .Where(m => m.MediaType == mt && m.Site == m_txtContactAddressNameNew.Text)
                        .ToList();

                    // The matches are appended to the cached MediaChainMediaInfosDb array rather
                    // than replacing it, and are also added to the default profile.
                    var mcmui = MediaChainMediaInfosDb.ToList();
                    mcmui.AddRange(mcmi);

                    MediaChainMediaInfosDb = mcmui.ToArray();
                    AddMediaTypesToDefaultProfile(mcmi);
                }
            }

            // Ensure DNS caching on first creation of one specific sms & mms domain provider, afterwards remains in cache
            if (mt == MediaType.MediaTypes.Sms || mt == MediaType.MediaTypes.Mms)
            {
                // Runs for new and existing users alike, using the raw typed address.
                ContactAddressManager.AddSMSProviderDomainsForAddress(mt, m_txtContactAddressNew.Text);
            }

            // Rebinding happens before the inputs are cleared, and for an existing user it reloads
            // addresses and profiles.
            RebindContactAddresses();

            // Resets the row for another entry; index 0 is the prompt item that the validator
            // rejects.
            m_txtContactAddressNew.Text = "";
            m_txtContactAddressNameNew.Text = "";
            m_ddAddMediaType.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Server side of the add proxy, reached from the add image or the Enter-key script.
    /// </summary>
    protected void m_btAddContactAddressProxy_Click(ClickProxy sender, ClickProxy.ClickArgs args)
    {
        AddContactAddress();
    }

    /// <summary>
    /// Collects every failed rule so the page header can list them all, while the validator itself
    /// shows only the first.
    /// </summary>
    protected void m_validateNewContactAddress_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // display invalid inputs
        List<string> stringsErrors = new List<string>();
        // Index 0 counts as no channel chosen, so the drop-down is marked with the error style.
        if (m_ddAddMediaType.SelectedIndex <= 0)
        {
            stringsErrors.Add(Resources.UserMessages.ERROR_CONTACT_ADDRESS_NOTIFICATION_CHANNEL);

            m_ddAddMediaType.Style.Add(HtmlTextWriterStyle.FontStyle, "italic");
            m_ddAddMediaType.Style.Add(HtmlTextWriterStyle.Color, COLOR_TEXT_STRING);
            m_ddAddMediaType.Style.Add(HtmlTextWriterStyle.BackgroundColor, COLOR_ERROR_STRING);
        }

        // Set when the name fails any check, so the name box is styled once whichever check
        // failed.
        bool bTextWasValidated = false;
        string strContactAddressName = m_txtContactAddressNameNew.Text.Trim();
        MediaType.MediaTypes addressType = MediaType.MediaTypesFromString(m_ddAddMediaType.SelectedValue);
        // The name checks are exclusive, in the order empty, restricted, duplicate, and only the
        // first failure is reported.
        if (strContactAddressName == null || strContactAddressName.Length == 0)
        {
            stringsErrors.Add(Resources.UserMessages.ERROR_CONTACT_ADDRESS_NAME);
            bTextWasValidated = true;
        }
        else if (MediaChannelManager.IsSiteNameRestricted(strContactAddressName))
        {
            stringsErrors.Add(Resources.UserMessages.ERROR_CONTACT_ADDRESS_NAME_RESTRICTED);
            bTextWasValidated = true;
        }
        else if (MediaChainMediaInfosContactAddressesAll.Any(m => m.MediaType == addressType &&
            (String.Equals(m.Site, strContactAddressName, StringComparison.InvariantCultureIgnoreCase) ||
            String.Equals(m.AddressDisplayName, strContactAddressName, StringComparison.InvariantCultureIgnoreCase))))
        {
            // A duplicate is an entry of the same type whose Site or display name equals the name,
            // ignoring case; for example, "Office" clashes with an SMS entry named "office" but
            // not with an MMS one.
            stringsErrors.Add(Resources.UserMessages.ERROR_CONTACT_ADDRESS_NAME_EXISTS);
            bTextWasValidated = true;
        }

        if (bTextWasValidated == true)
        {
            m_txtContactAddressNameNew.Style.Add(HtmlTextWriterStyle.FontStyle, "italic");
            m_txtContactAddressNameNew.Style.Add(HtmlTextWriterStyle.Color, COLOR_TEXT_STRING);
            m_txtContactAddressNameNew.Style.Add(HtmlTextWriterStyle.BackgroundColor, COLOR_ERROR_STRING);
        }

        if (stringsErrors.Count > 0)
        {
            args.IsValid = false;
            CustomValidator customValidator = source as CustomValidator;

            // The header shows all collected messages combined, under the validation title.
            m_header.SetHeader(ValidationManager.GetValidationErrorMessageString(stringsErrors.ToArray()), HeaderTypes.Error,
                                Resources.StringTable.ERROR_VALIDATION_HEADER_TITLE);

            // The validator's message and tooltip show only the first error.
            customValidator.ErrorMessage = stringsErrors[0];
            customValidator.ToolTip = customValidator.ErrorMessage;
        }
    }

    /// <summary>
    /// Looks the entry up by UniqueID across stored and unsaved addresses; an unknown ID changes
    /// nothing.
    /// </summary>
    protected void m_btDeleteAddressProxy_Click(ClickProxy sender, ClickProxy.ClickArgs args)
    {
        MediaChainMediaTypeInfo mcmi = MediaChainMediaInfosContactAddressesAll.FirstOrDefault(m => m.UniqueID == args.ID);
        if (mcmi == null)
        {
            return;
        }

        // Unsaved entries exist only in memory, so they leave both the unsaved list and the
        // combined array. Stored entries are deleted through their manifest ID.
        if (MediaChainMediaInfosUnsaved.Contains(mcmi) == true)
        {
            MediaChainMediaInfosUnsaved.Remove(mcmi);

            var mcmi2 = new List<MediaChainMediaTypeInfo>(MediaChainMediaInfosContactAddressesAll);
            mcmi2.Remove(mcmi);
            // For a new user RebindContactAddresses does not reload, so without this step the
            // removed row would be bound again.
            MediaChainMediaInfosContactAddressesAll = mcmi2.ToArray();
        }
        else if (mcmi.Manifest.ID > 0)
        {
            // An entry neither unsaved nor with a positive manifest ID is left alone, but the grid
            // is still rebound.
            MediaTypeManager.DeleteMediaTypesManifest(mcmi.Manifest.ID);
        }

        RebindContactAddresses();
    }

    /// <summary>
    /// Binds the contact addresses and the notification profiles to their repeaters.
    /// </summary>
    private void BindContactAddressTabAndNotificationProfilesTab()
    {
        // Both repeaters bind from the cached arrays, so when data changes
        // LoadNotificationProfiles must run first.
        m_repeaterContactAddresses.DataSource = MediaChainMediaInfosContactAddressesAll;
        m_repeaterContactAddresses.DataBind();
        m_repeaterNotificationProfiles.DataSource = NotificationProfileInfos;
        m_repeaterNotificationProfiles.DataBind();
    }

    private void RebindContactAddresses()
    {
        // A stored user is reloaded from the database before binding. A new user only has the
        // cached arrays rebound, so in-memory changes must already be in them.
        if (CurrentID > 0)
        {
            // Edit user
            Evtaria.Models.Profiles.UserInfo userInfo = GetUser();

            // reload profiles and contact addresses
            userInfo.ContactAddresses = MediaDataManager.GetContactAddresses(userInfo.Id);

            // Forced reload, so profiles are re-read even when some are cached.
            LoadNotificationProfiles(userInfo, true);
        }

        BindContactAddressTabAndNotificationProfilesTab();
    }

    /// <summary>
    /// Shows the delete image only when the entry has both AD_Writable and ES_Writable and hides it
    /// if either is missing. The click passes the entry's UniqueID, which
    /// m_btDeleteAddressProxy_Click matches.
    /// </summary>
    protected void m_butRemoveAddress_DataBinding(object sender, EventArgs e)
    {
        Image imgButton = sender as Image;
        if (imgButton == null)
        {
            return;
        }

        MediaChainMediaTypeInfo mcmi = DataBinder.GetDataItem(imgButton.NamingContainer) as MediaChainMediaTypeInfo;
        if (mcmi == null)
        {
            return;
        }

        if ((mcmi.Options & (MediaTypeManifestOptions.AD_Writable | MediaTypeManifestOptions.ES_Writable)) == (MediaTypeManifestOptions.AD_Writable | MediaTypeManifestOptions.ES_Writable))
        {
            imgButton.ImageUrl = "~/images/delete2.png";
            imgButton.Attributes.Add("onclick", m_btDeleteAddressProxy.GetClientClick(imgButton, mcmi.UniqueID));
        }
        else
        {
            imgButton.Visible = false;
        }
    }

    protected void m_btAddAddress_DataBinding(object sender, EventArgs e)
    {
        Image imgButton = sender as Image;
        // Wires the add image to the add proxy, passing "AddAddress" as the click ID.
        imgButton.Attributes.Add("onclick", m_btAddAddressProxy.GetClientClick(imgButton, "AddAddress"));
    }

    /// <summary>
    /// Sorts the provider domains and joins them with ';'; for example, domains b and a yield
    /// "a;b", and an empty set gives an empty string.
    /// </summary>
    public string GetSMSProviderDomains()
    {
        return String.Join(";", ContactAddressManager.GetSMSProviderDomains().OrderBy(d => d).ToArray());
    }

    /// <summary>
    /// Rejects a time frame when, together with the wizard's frames, it makes a full-time profile,
    /// or when it overlaps a frame of another profile.
    /// </summary>
    protected void NotificationProfileWizard_TimeFrameValidate(object sender, TimeFrameValidationEventArgs args)
    {
        NotificationProfileWizard dialogNotificationProfilesTime = NotificationProfileWizard;

        List<TimeFrameInfo> listTimeFrameInfos = new List<TimeFrameInfo>(dialogNotificationProfilesTime.TimeFrames);
        listTimeFrameInfos.Add(args.TimeFrame);
        // The candidate is merged with the wizard's frames first, so the full-time and overlap
        // tests see the combined frames and not the single new one.
        listTimeFrameInfos = TimeFrameInfo.CombineTimeFrameInfosOverAllDays(listTimeFrameInfos);

        if (listTimeFrameInfos.Exists(tf => tf.IsFullTime()) == true)
        {
            args.ErrorMessage = Resources.StringTableDialogs.NOT_PROFILES_ERROR_TIMEFRAME_FULLTIME;
            args.IsValid = false;
            return;
        }

        // The profile being edited, matched by args.NotificationProfileID, is skipped so its own
        // stored frames do not conflict; profiles with null TimeFrameInfos are skipped as well.
        foreach (NotificationProfileInfo npInfo in NotificationProfileInfos)
        {
            // Test only other notification profiles retrieved from database (not default or other new ones)
            if (npInfo.ID != args.NotificationProfileID && npInfo.TimeFrameInfos != null)
            {
                foreach (TimeFrameInfo tfInfo in npInfo.TimeFrameInfos)
                {
                    if (listTimeFrameInfos.Exists(tf => tfInfo.IsOverlappingWith(tf)) == true)
                    {
                        // The first conflicting profile's name goes into the message, and the
                        // search stops there.
                        args.ErrorMessage = string.Format(Resources.StringTableDialogs.NOT_PROFILES_ERROR_TIMEFRAME_OVERLAPPING, npInfo.Name);
                        args.IsValid = false;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the wizard result: a profile ID of zero or less creates a profile, otherwise the
    /// matching profile is updated in place. Then it saves, reloads and redraws the tabs.
    /// </summary>
    protected void NotificationProfileWizard_Completed(object sender, EventArgs args)
    {
        TimeFrameInfo[] timeFrameInfos = NotificationProfileWizard.TimeFrames;
        string strNotificationProfileName = NotificationProfileWizard.ProfileName;
        int nProfileId = NotificationProfileWizard.ProfileID;

        if (nProfileId <= 0)
        {
            // new profile
            NotificationProfileInfo npInfo = new NotificationProfileInfo(strNotificationProfileName, timeFrameInfos);
            npInfo.ModificationIndicator = ModificationIndicators.New;

            List<NotificationProfileInfo> listInfos = new List<NotificationProfileInfo>(NotificationProfileInfos);
            // Inserted at index 0 so the new profile is listed first; the argument to
            // CreateUIControlValues is true here because the list holds at least this entry.
            listInfos.Insert(0, npInfo);
            npInfo.CreateUIControlValues(listInfos.Count > 0);

            NotificationProfileInfos = listInfos.ToArray();
        }
        else
        {
            // edit existing profile
            NotificationProfileInfo npInfo = NotificationProfileInfos.Where(p => p.ID == nProfileId).SingleOrDefault();
            // SingleOrDefault yields null when no profile has the ID, and then the update is
            // skipped.
            if (npInfo != null)
            {
                npInfo.Name = strNotificationProfileName;
                // Clear then AddRange replaces the frames inside the existing list object.
                npInfo.TimeFrameInfos.Clear();
                npInfo.TimeFrameInfos.AddRange(timeFrameInfos);
                npInfo.ModificationIndicator = ModificationIndicators.Changed;
                npInfo.CreateUIControlValues(NotificationProfileInfos.Length > 0);
            }
        }

        SaveNotificationProfiles();

        // The forced reload replaces the cached profiles with the saved state before binding;
        // updatePanelTabs.Update redraws the tab panel during the partial postback.
        LoadNotificationProfiles(GetUser(), true);
        BindContactAddressTabAndNotificationProfilesTab();
        updatePanelTabs.Update();
    }

    /// <summary>
    /// Refreshes cached profile and address state for the user. Profiles are fetched only when none
    /// are cached or bForceReload is set, while the address arrays are always re-read.
    /// </summary>
    private void LoadNotificationProfiles(Evtaria.Models.Profiles.UserInfo user, bool bForceReload)
    {
        int[] tenantIDs = null;
        if (RoleManager.IsGlobalAdmin(this.GetSelectedRoleIDs(true)) == false)
        {
            tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(Session, m_pcTenants, EntityTypes.User)?.ToArray();
        }

        if (NotificationProfileInfos == null || bForceReload == true)
        {
            List<NotificationProfileInfo> listInfos = m_contactMediaManager.GetNotificationProfileInfos(user, tenantIDs);
            NotificationProfileInfos = listInfos.ToArray();
        }

        // Null when no profile is marked default; SingleOrDefault throws if several are.
        NotificationProfileInfoDefault = NotificationProfileInfos.Where(p => p.IsDefault == true).SingleOrDefault();

        MediaChainMediaInfosDb = m_contactMediaManager.GetAvailableMediaChainMediaTypeInfosWithAddresses(user, false, tenantIDs).ToArray();
        // The contacts tab lists the stored addresses and the ones not saved yet.
        MediaChainMediaInfosContactAddressesAll = MediaChainMediaInfosDb.Concat(MediaChainMediaInfosUnsaved).ToArray();
    }

    public NotificationProfileInfo[] NotificationProfileInfos { get; set; }

    /// <summary>
    /// The profile the repeater is on, read at m_nCurrentNotificationProfileInfoIndex; it is valid
    /// only while that index is inside NotificationProfileInfos.
    /// </summary>
    private NotificationProfileInfo NotificationProfileInfo
    {
        get { return NotificationProfileInfos[m_nCurrentNotificationProfileInfoIndex]; }
    }

    private NotificationProfileInfo NotificationProfileInfoDefault { get; set; }

    /// <summary>
    /// Keeps m_nCurrentNotificationProfileInfoIndex in step with the profile repeater. The header
    /// resets it to 0, and each item or alternating item advances it, capped at the last index so
    /// the indexer stays in range.
    /// </summary>
    protected void m_repeaterNotificationProfiles_OnItemDataBound(object sender, EventArgs e)
    {
        RepeaterItemEventArgs repeaterEvent = e as RepeaterItemEventArgs;
        if (repeaterEvent.Item.ItemType == ListItemType.Header)
        {
            m_nCurrentNotificationProfileInfoIndex = 0;
        }
        else if (repeaterEvent.Item.ItemType == ListItemType.Item ||
                repeaterEvent.Item.ItemType == ListItemType.AlternatingItem)
        {
            if (m_nCurrentNotificationProfileInfoIndex < (NotificationProfileInfos.Length - 1))
            {
                m_nCurrentNotificationProfileInfoIndex++;
            }
        }

        // Runs for every item type, the header included, so nested rows stripe against the current
        // profile's media list.
        this.MediaChainMediaInfosAll = NotificationProfileInfo.MediaTypeInfos.ToArray();
    }

    protected void m_lblMediaChainTitle_OnInit(object sender, EventArgs e)
    {
        Label lblTitle = sender as Label;
        // Rebuilds the title text at init through SetNameHeader with HeaderTitle.
        lblTitle.Text = this.SetNameHeader(lblTitle.Text, this.HeaderTitle);
    }

    /// <summary>
    /// Adds a lock icon for read-only entries except MMS and Other types, then fills the cell as
    /// m_tdAddressCellDataBinding does.
    /// </summary>
    protected void m_tdAddressCellDataBindingWithIcon(object sender, EventArgs e)
    {
        HtmlTableCell tdAddressCell = sender as HtmlTableCell;
        MediaChainMediaTypeInfo mcmi = DataBinder.GetDataItem(tdAddressCell.NamingContainer) as MediaChainMediaTypeInfo;

        // Add an icon to specify the item is locked
        if (mcmi.MediaType != MediaType.MediaTypes.Mms && mcmi.MediaType != MediaType.MediaTypes.Other && mcmi.Readonly)
        {
            tdAddressCell.Controls.Add(new Image
            {
                ImageUrl = IMAGE_URL_AD_LOCK,
                ImageAlign = ImageAlign.AbsMiddle,
                ToolTip = Resources.StringTable.TOOLTIP_AD_LOCKED
            });
        }

        // Then handle the editable cell content
        m_tdAddressCellDataBinding(sender, e);
    }

    protected void m_tdAddressCellDataBinding(object sender, EventArgs e)
    {
        HtmlTableCell tdAddressCell = sender as HtmlTableCell;
        MediaChainMediaTypeInfo mcmi = DataBinder.GetDataItem(tdAddressCell.NamingContainer) as MediaChainMediaTypeInfo;

        string strValue = null;
        // The text box's value is read before the control joins the cell and written back
        // afterwards, so the value held beforehand is the one rendered.
        if (mcmi.EditControl is TextBox)
        {
            strValue = (mcmi.EditControl as TextBox).Text;
            (mcmi.EditControl as TextBox).CssClass = "DefaultTextbox";
        }
        else if (mcmi.EditControl is Label)
        {
            // Resize selflabeled channels to standard size, because there is no constraint
            Label labelTemp = mcmi.EditControl as Label;
            if (labelTemp != null)
            {
                HtmlTableCell htc = sender as HtmlTableCell;
                // Label text is cut at the rear to 60 characters, or to 35 in the m_tdAddressCell
                // column, with the full text kept as the tooltip. For example, a 50-character
                // label stays whole at 60 but is shortened at 35.
                int cutLength = 60;

                if (htc.ID.Equals("m_tdAddressCell"))
                {
                    // narrow Send With column in MediaChainManager
                    cutLength = 35;
                }

                labelTemp.ToolTip = labelTemp.Text;
                labelTemp.Text = StringFormatter.ToMaxLengthStringCutRear(labelTemp.Text, cutLength, true);
            }
        }

        tdAddressCell.Controls.Add(mcmi.EditControl);

        if (mcmi.EditControl is TextBox)
        {
            // SMS and MMS edit boxes join the registration list, like the new-address box.
            if (mcmi.MediaType == MediaType.MediaTypes.Sms || mcmi.MediaType == MediaType.MediaTypes.Mms)
            {
                this.m_listAddressControlsToRegister.Add(mcmi.EditControl);
            }
            (mcmi.EditControl as TextBox).Text = strValue;
            (mcmi.EditControl as TextBox).CssClass = "DefaultTextbox";
        }
    }

    /// <summary>
    /// Continues the row striping for the add row: with 3 entries the rows at indexes 0, 1, 2 are
    /// Odd, Even, Odd, so the add row gets EvenLast, and with 2 entries it gets OddLast.
    /// </summary>
    protected void m_trMediaChainAddItemDataBinding(object sender, EventArgs e)
    {
        HtmlTableRow trMediaChainItem = sender as HtmlTableRow;

        if (MediaChainMediaInfosAll.Length % 2 != 0)
        {
            trMediaChainItem.Attributes.Add("class", "TableGeneralRowEvenLast");
        }
        else
        {
            trMediaChainItem.Attributes.Add("class", "TableGeneralRowOddLast");
        }
    }

    /// <summary>
    /// Position of the row most recently bound by m_trMediaChainItemDataBinding.
    /// </summary>
    private int MediaTypeInfoIndex { get; set; }

    protected void m_trMediaChainItemDataBinding(object sender, EventArgs e)
    {
        HtmlTableRow trMediaChainItem = sender as HtmlTableRow;
        object mcmi = DataBinder.GetDataItem(trMediaChainItem.NamingContainer);

        MediaChainMediaTypeInfo mediaTypeInfo = mcmi as MediaChainMediaTypeInfo;
        // The row binds before its cells, so the controls created here include the EditControl
        // that m_tdAddressCellDataBinding puts into the cell.
        mediaTypeInfo.CreateMediaInfoControls();

        // Striping uses the item's position in MediaChainMediaInfosAll, found by reference, or in
        // the contact addresses, whose rows are bound before any profile's. Odd positions get the
        // Even style, so position 0 is styled Odd.
        MediaTypeInfoIndex = Array.FindIndex(MediaChainMediaInfosAll ?? MediaChainMediaInfosContactAddressesAll, m => m == mediaTypeInfo);
        // FindIndex gives -1 when the item is not found, and -1 % 2 is -1, so such a row gets the
        // Even style.
        if (MediaTypeInfoIndex % 2 != 0)
        {
            trMediaChainItem.Attributes.Add("class", "TableGeneralRowEven");
        }
        else
        {
            trMediaChainItem.Attributes.Add("class", "TableGeneralRowOdd");
        }
    }
}
