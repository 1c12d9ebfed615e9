/*
 * Server-side code for a user edit page: it builds the page's dropdown menu items, routes their
 * clicks and the page's custom postback arguments, validates the entered account data, and creates
 * a new user. Each script-backed menu builder registers a small client function that marks the
 * pushed button through IndicateButtonPush and then posts back through m_btnSubmit, so
 * pageMenu_MenuItemClicked receives the item's ID and sends it to saving, tab navigation, feed
 * subscription, the profile wizard or deletion. Data-bound profile links and icons emit
 * __doPostBack arguments such as RemoveProfile_2, which OnHandlePostBack splits at underscores.
 * GetUser caches the loaded user in m_User, and CurrentID, ViewState and Session carry the user's
 * identity between requests.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Security;
using Evtaria.Common.Collections;
using Evtaria.Models;
using Evtaria.Models.Mobile;
using Evtaria.Models.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Feeds;
using Evtaria.Web;
using Evtaria.Web.Helper;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Media;
using _ADS = Evtaria.Models.ActiveDirectory;

using Evtaria.Common;
using System.Security.Permissions;
using Evtaria.Web.UI.Controls.TabControl;
using Resources;
using Evtaria.Configuration;
using Evtaria.Web.Security;
using Evtaria.DataAccess.EA.Callouts;
using static Evtaria.DataAccess.EA.Media.MediaDataManager;

public partial class Users : UsersPage
{
    /// <summary>
    /// Builds the Delete item; its href calls SubmitUserDelete, which first passes ID_BUTTON_DELETE
    /// to IndicateButtonPush and then submits the form, so the click reaches
    /// pageMenu_MenuItemClicked under that ID.
    /// </summary>
    protected DDMenuItem GetDeleteButton()
    {
        string buttonPushscript = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_DELETE, ID_BUTTON_DELETE);
        // The WebForm_PostBackOptions arguments are event target, event argument, validation,
        // validation group, action URL, track focus and client submit: client validation runs for
        // the empty group, the action URL stays as it is, and the form is submitted with
        // m_btnSubmit as the postback target.
        string saveScript = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", this.m_btnSubmit.ClientID);
        DDMenuItem item = new DDMenuItem(StringTable.PAGE_TABLECONTROLS_BTN_DELETE, "javascript:SubmitUserDelete()", "../images/user_delete.png");
        // Of the items built in this class, only the delete item sets a confirmation text.
        item.ConfirmationString = StringTable.CONFIRM_DELETE_USER_IN_DETAILS;
        item.ID = ID_BUTTON_DELETE;
        item.IsPostbackButton = true;
        item.EnableStandardPostBehaviour = true;
        string submitscript = String.Format("function SubmitUserDelete() {{ {0}; {1}; }}", buttonPushscript, saveScript);
        // The script key is the script's own hash, so builders that emit the same text register it
        // once. Delete, Save-and-next and Add-profile each define their own function name, so
        // each item calls its own definition.
        this.Page.ClientScript.RegisterStartupScript(submitscript.GetType(), submitscript.GetHashCode().ToString(), submitscript, true);

        return item;
    }

    /// <summary>
    /// Builds the Save-and-next item; its ID_BUTTON_SAVE is handled as a save (SaveClicked, or
    /// SaveAddClicked before the user exists) rather than as a move to the next tab.
    /// </summary>
    protected DDMenuItem GetSaveAndNextButton()
    {
        string buttonPushscript = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_SAVE, ID_BUTTON_SAVE);
        string saveScript = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", this.m_btnSubmit.ClientID);
        DDMenuItem item = new DDMenuItem(StringTable.PAGE_SAVE_AND_NEXT, "javascript:SubmitUserSave()", "../images/floppy_disk2_next.png");
        item.ID = ID_BUTTON_SAVE;
        item.IsPostbackButton = true;
        item.EnableStandardPostBehaviour = true;
        string submitscript = String.Format("function SubmitUserSave() {{ {0}; {1}; }}", buttonPushscript, saveScript);
        this.Page.ClientScript.RegisterStartupScript(submitscript.GetType(), submitscript.GetHashCode().ToString(), submitscript, true);

        return item;
    }

    /// <summary>
    /// Builds the Add-profile item; its click opens NotificationProfileWizard in
    /// WizardEnterNameFirst mode.
    /// </summary>
    protected DDMenuItem GetAddNotificationProfileButton()
    {
        string buttonPushscript = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_ADD_NOTIFICATION_PROFILE, ID_BUTTON_ADD_NOTIFICATION_PROFILE);
        string saveScript = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", this.m_btnSubmit.ClientID);
        DDMenuItem item = new DDMenuItem(StringTable.PAGE_ADD_PROFILE, "javascript:SubmitAddNotificationProfile()", "../images/Media/mobilephone3_clock_add.png");
        item.ID = ID_BUTTON_ADD_NOTIFICATION_PROFILE;
        item.IsPostbackButton = true;
        item.EnableStandardPostBehaviour = true;
        string submitscript = String.Format("function SubmitAddNotificationProfile() {{ {0}; {1}; }}", buttonPushscript, saveScript);
        this.Page.ClientScript.RegisterStartupScript(submitscript.GetType(), submitscript.GetHashCode().ToString(), submitscript, true);

        return item;
    }

    /// <summary>
    /// Builds the Subscribe-filtered item; its ID and ID_BUTTON_SUBSCRIBE_ALL_FEEDS share one
    /// branch in pageMenu_MenuItemClicked, and that branch calls SubscribeToAll.
    /// </summary>
    protected DDMenuItem GetSubscribeFilteredButton()
    {
        string buttonPushscript = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_SUBSCRIBE_FILTERED_FEEDS, ID_BUTTON_SUBSCRIBE_FILTERED_FEEDS);
        string saveScript = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", this.m_btnSubmit.ClientID);
        DDMenuItem item = new DDMenuItem(StringTable.PAGE_SUBSCRIBE_FILTERED_FEEDS, "javascript:SubscribeFilteredFeeds()", "../images/Actions/add_white_24.png");
        item.ID = ID_BUTTON_SUBSCRIBE_FILTERED_FEEDS;
        item.IsPostbackButton = true;
        item.EnableStandardPostBehaviour = true;
        string submitscript = String.Format("function SubscribeFilteredFeeds() {{ {0}; {1}; }}", buttonPushscript, saveScript);
        this.Page.ClientScript.RegisterStartupScript(submitscript.GetType(), submitscript.GetHashCode().ToString(), submitscript, true);

        return item;
    }

    protected DDMenuItem GetSubscribeAllButton()
    {
        string buttonPushscript = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_SUBSCRIBE_ALL_FEEDS, ID_BUTTON_SUBSCRIBE_ALL_FEEDS);
        string saveScript = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", this.m_btnSubmit.ClientID);
        // This item calls its own SubscribeAllFeeds function, so its own ID is reported to
        // pageMenu_MenuItemClicked.
        DDMenuItem item = new DDMenuItem(StringTable.PAGE_SUBSCRIBE_All_FEEDS, "javascript:SubscribeAllFeeds()", "../images/Actions/add_white_24.png");
        item.ID = ID_BUTTON_SUBSCRIBE_ALL_FEEDS;
        item.IsPostbackButton = true;
        item.EnableStandardPostBehaviour = true;
        string submitscript = String.Format("function SubscribeAllFeeds() {{ {0}; {1}; }}", buttonPushscript, saveScript);
        this.Page.ClientScript.RegisterStartupScript(submitscript.GetType(), submitscript.GetHashCode().ToString(), submitscript, true);

        return item;
    }

    /// <summary>
    /// Builds the Unsubscribe-filtered item; its ID and ID_BUTTON_UNSUBSCRIBE_ALL_FEEDS share one
    /// branch, and that branch calls UnsubscribeFromAll.
    /// </summary>
    protected DDMenuItem GetUnsubscribeFilteredButton()
    {
        string buttonPushscript = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_UNSUBSCRIBE_FILTERED_FEEDS, ID_BUTTON_UNSUBSCRIBE_FILTERED_FEEDS);
        string saveScript = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", this.m_btnSubmit.ClientID);
        DDMenuItem item = new DDMenuItem(StringTable.PAGE_UNSUBSCRIBE_FILTERED_FEEDS, "javascript:UnsubscribeFilteredFeeds()", "../images/Actions/add_white_24.png");
        item.ID = ID_BUTTON_UNSUBSCRIBE_FILTERED_FEEDS;
        item.IsPostbackButton = true;
        item.EnableStandardPostBehaviour = true;
        string submitscript = String.Format("function UnsubscribeFilteredFeeds() {{ {0}; {1}; }}", buttonPushscript, saveScript);
        this.Page.ClientScript.RegisterStartupScript(submitscript.GetType(), submitscript.GetHashCode().ToString(), submitscript, true);

        return item;
    }

    protected DDMenuItem GetUnsubscribeAllButton()
    {
        string buttonPushscript = string.Format("IndicateButtonPush('{0}', '{1}')", ID_BUTTON_UNSUBSCRIBE_ALL_FEEDS, ID_BUTTON_UNSUBSCRIBE_ALL_FEEDS);
        string saveScript = string.Format("WebForm_DoPostBackWithOptions(new WebForm_PostBackOptions(\"{0}\", \"\", true, \"\", \"\", false, true))", this.m_btnSubmit.ClientID);
        // Uses its own UnsubscribeAllFeeds function, so its own ID reaches the server.
        DDMenuItem item = new DDMenuItem(StringTable.PAGE_UNSUBSCRIBE_All_FEEDS, "javascript:UnsubscribeAllFeeds()", "../images/Actions/add_white_24.png");
        item.ID = ID_BUTTON_UNSUBSCRIBE_ALL_FEEDS;
        item.IsPostbackButton = true;
        item.EnableStandardPostBehaviour = true;
        string submitscript = String.Format("function UnsubscribeAllFeeds() {{ {0}; {1}; }}", buttonPushscript, saveScript);
        this.Page.ClientScript.RegisterStartupScript(submitscript.GetType(), submitscript.GetHashCode().ToString(), submitscript, true);

        return item;
    }

    /// <summary>
    /// Unlike the other builders, this one registers no client script and gives the item an empty
    /// URL; its ID alone leads the click handler to clear the tab selection and redirect to
    /// Users.aspx?action=add&amp;searchText=1.
    /// </summary>
    protected DDMenuItem GetAddAnotherUserButton()
    {
        return new DDMenuItem(StringTable.PAGE_ADD_ANOTHER_USER, "", "../images/user_new.png")
        {
            ID = ID_BUTTON_ADD_ANOTHER_USER,
            IsPostbackButton = true,
            EnableStandardPostBehaviour = true
        };
    }

    /// <summary>
    /// Runs while each notification profile row is bound, with
    /// m_nCurrentNotificationProfileInfoIndex holding that row's index. The default profile gets no
    /// remove icon. Every other row posts back RemoveProfile_{index}, with the image's UniqueID as
    /// the target. For UniqueID a$b and index 2, the onclick is
    /// setTimeout('__doPostBack(\'a$b\',\'RemoveProfile_2\')', 0). The doubled backslashes in C#
    /// become \' inside the single-quoted JavaScript string.
    /// </summary>
    protected void m_butRemoveProfile_DataBinding(object sender, EventArgs e)
    {
        Image img = sender as Image;

        if (NotificationProfileInfo.IsDefault)
        {
            img.Visible = false;
            return;
        }

        img.Attributes.Add("onclick", string.Format("javascript:setTimeout('__doPostBack(\\'{0}\\',\\'RemoveProfile_{1}\\')', 0)", img.UniqueID, this.m_nCurrentNotificationProfileInfoIndex));
    }

    /// <summary>
    /// On the default profile row this link starts a new profile (AddProfile, which opens the
    /// wizard in WizardEditTimeFramesFirst mode). On any other row it posts EditTimeFrames_{index}
    /// for that row.
    /// </summary>
    protected void m_linkTimeFrames_DataBinding(object sender, EventArgs e)
    {
        HyperLink hl = sender as HyperLink;
        if (NotificationProfileInfo.IsDefault)
        {
            hl.NavigateUrl = string.Format("javascript:__doPostBack('{0}','AddProfile')", hl.UniqueID);
            return;
        }

        hl.NavigateUrl = string.Format("javascript:__doPostBack('{0}','EditTimeFrames_{1}')", hl.UniqueID, this.m_nCurrentNotificationProfileInfoIndex);
    }
    
    /// <summary>
    /// The name link is hidden on the default profile row, so that row's name can't be edited from
    /// here; other rows post EditProfileName_{index}.
    /// </summary>
    protected void m_linkProfileName_DataBinding(object sender, EventArgs e)
    {
        HyperLink hl = sender as HyperLink;

        if (NotificationProfileInfo.IsDefault)
        {
            hl.Visible = false;
            return;
        }

        hl.NavigateUrl = string.Format("javascript:__doPostBack('{0}','EditProfileName_{1}')", hl.UniqueID, this.m_nCurrentNotificationProfileInfoIndex);
    }


    /// <summary>
    /// Dispatches custom postback arguments by prefix, after splitting at '_' so that position 1
    /// onward holds the values. For example, MoveMedia_3_1_2 calls MoveMedia(3, 1, 2), and
    /// NagChannelChanged_4_7_true calls UpdateNagChannel(4, 7, true). Malformed numbers make
    /// int.Parse or bool.Parse throw. A value that itself contains '_' is cut at that underscore.
    /// Arguments that match no prefix do nothing, and the method returns true in every case.
    /// </summary>
    protected override bool OnHandlePostBack(string strEventTarget, string strEventArgument)
    {
        if (!String.IsNullOrEmpty(strEventArgument))
        {
            if (strEventArgument.StartsWith("AddMedia_"))
            {
                // For AddMedia_, the second part is parsed as an int and the third part is passed
                // on as text.
                string[] args = strEventArgument.Split('_');

                this.AddMedia(int.Parse(args[1]), args[2]);
            }
            else if (strEventArgument.StartsWith("NagChannelChanged_")) // nag channel change                
            {
                string[] args = strEventArgument.Split('_');

                this.UpdateNagChannel(int.Parse(args[1]), int.Parse(args[2]), bool.Parse(args[3]));
            }
            else if (strEventArgument.StartsWith("RemoveMedia_"))
            {
                string[] args = strEventArgument.Split('_');

                this.RemoveMedia(int.Parse(args[1]), int.Parse(args[2]));
            }
            else if (strEventArgument.StartsWith("MoveMedia_"))
            {
                string[] args = strEventArgument.Split('_');

                this.MoveMedia(int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]));
            }
            else if (strEventArgument.StartsWith("m_chkNagChannel")) //replaced by "NagChannelChanged"
            {
                string[] args = strEventArgument.Split('_');
            }
            else if (strEventArgument.Equals("AddProfile"))
            {
                // This is the argument the default profile's time-frames link sends; the wizard
                // opens on the time-frame step first.
                NotificationProfileWizard.OperationMode = NotificationProfileWizard.OperationModes.WizardEditTimeFramesFirst;
                NotificationProfileWizard.Show();
            }
            else if (strEventArgument.StartsWith("RemoveProfile_"))
            {
                string[] args = strEventArgument.Split('_');

                // The number is an index into NotificationProfileInfos as it stood when the rows
                // were bound. The profile is marked Deleted, persisted by
                // SaveNotificationProfiles, and the list is then reloaded for the current user.
                NotificationProfileInfos[int.Parse(args[1])].ModificationIndicator = ModificationIndicators.Deleted;

                this.SaveNotificationProfiles();
                this.LoadNotificationProfiles(GetUser(), true);
            }
            else if (strEventArgument.StartsWith("EditProfileName_"))
            {
                string[] args = strEventArgument.Split('_');
                // Loads the chosen profile's ID, name and time frames into the wizard before
                // showing it, so the dialog edits that existing profile. ToArray gives the wizard
                // a new array rather than the list itself.
                NotificationProfileInfo info = NotificationProfileInfos[int.Parse(args[1])];
                this.NotificationProfileWizard.ProfileID = info.ID;
                this.NotificationProfileWizard.ProfileName = info.Name;
                this.NotificationProfileWizard.TimeFrames = info.TimeFrameInfos.ToArray();
                this.NotificationProfileWizard.OperationMode = NotificationProfileWizard.OperationModes.DialogEnterName;
                NotificationProfileWizard.Show();
            }
            else if (strEventArgument.StartsWith("EditTimeFrames_"))
            {
                string[] args = strEventArgument.Split('_');
                // Same preparation as the name edit, but the wizard opens in DialogEditTimeFrames
                // mode.
                NotificationProfileInfo info = NotificationProfileInfos[int.Parse(args[1])];              
                this.NotificationProfileWizard.ProfileID = info.ID;
                this.NotificationProfileWizard.ProfileName = info.Name;
                this.NotificationProfileWizard.TimeFrames = info.TimeFrameInfos.ToArray();
                this.NotificationProfileWizard.OperationMode = NotificationProfileWizard.OperationModes.DialogEditTimeFrames;
                NotificationProfileWizard.Show();             
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the user for CurrentID, using the cache unless a different user is requested.
    /// </summary>
    private UserInfo GetUser()
    {
        return GetUser(CurrentID, false);
    }

    /// <summary>
    /// Returns null for a negative ID. Otherwise it reloads from UserDataManager when a refresh is
    /// asked for, when nothing is cached, or when the cached user has another ID. For example, with
    /// m_User.Id 5 and nID 7 the user is fetched again and replaces the cache. All callers share
    /// m_User.
    /// </summary>
    private UserInfo GetUser(int nID, bool bRefreshFromDB)
    {
        if (nID < 0)
            return null;

        if (bRefreshFromDB || (m_User == null || m_User.Id != nID))
        {
            m_User = UserDataManager.GetUserInfo(nID, true);
        }

        return m_User;

    }

    /// <summary>
    /// Joins m_arrayInvalidProfnameChars with single spaces for the error message, so { '&lt;',
    /// '&gt;' } becomes "&lt; &gt;". An empty array yields an empty string.
    /// </summary>
    private string InvalidCharsToString()
    {
        string strRet = "";

        foreach (char c in this.m_arrayInvalidProfnameChars)
        {
            if (strRet.Length > 0)
                strRet += " ";

            strRet += c.ToString();
        }
        return strRet;
    }

    protected void m_customValidateNameChars_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // Fails when the trimmed or untrimmed name holds any forbidden character; the message
        // lists them all, and the tooltip repeats it. If no forbidden character is found,
        // args.IsValid is left as it was, so the validator passes.
        if (this.textName.Text.IndexOfAny(m_arrayInvalidProfnameChars) != -1)
        {
            (source as CustomValidator).ErrorMessage = String.Format(Resources.UserMessages.ERROR_USERNAME_INVALID_CHARS, this.InvalidCharsToString());            
            (source as CustomValidator).ToolTip = (source as CustomValidator).ErrorMessage;
            args.IsValid = false;         
        }
    }
    protected void m_customValidateAclRoles_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // At least one role must be selected, as counted by GetSelectedRoleIDs(false).
        if (GetSelectedRoleIDs(false).Count() == 0)
        {
            (source as CustomValidator).ErrorMessage = Resources.UserMessages.ERROR_NO_PROFILE_ROLE_SELECTED;
            (source as CustomValidator).ToolTip = (source as CustomValidator).ErrorMessage;
            args.IsValid = false;
        }
    }

    /// <summary>
    /// Only in edit mode, and only when a new password other than DEFAULT_PWD is typed by a user
    /// editing their own account with EditUser permission, this checks that the current password
    /// was entered. A stored password that is empty, or that equals the hash of an empty password
    /// for this profile ID, counts as having no real password, and then the current-password field
    /// may stay blank.
    /// </summary>
    protected void m_validatorCurrentPwdRequired_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (CurrentAction != StandardPageActions.edit) return;

        if (this.textPassword.Visible && !string.IsNullOrEmpty(this.textPassword.Text) &&
            !this.textPassword.Text.Equals(DEFAULT_PWD) &&
            MMIdentity.ID == CurrentID &&
            ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditUser, RoleManager.ANY_POSITIVE_SCOPE))
        {
            // check if exixtent user has a password
            MMPROFILE profile = ProfileDataManager.GetProfileById(CurrentID);

            // If no profile is found, this is probably because this tab has not been loaded yet. Since this check is only 
            // relevant in tab 1, we can return here.
            if (profile == null)
            {
                return;
            }

            if (this.textPasswordCurrent.Visible)
            {
                bool bWasDefaultPassword = false;
                if (string.IsNullOrEmpty(profile.PROFPWD) || (!string.IsNullOrEmpty(profile.PROFPWD) && profile.PROFPWD.Equals(Evtaria.Common.Security.CryptHelper.ComputeHash(profile.ID, string.Empty))))
                    bWasDefaultPassword = true;

                // user has ab password, do we have also have "this.textPasswordCurrent.Text.Length > 0"
                if (!bWasDefaultPassword && this.textPasswordCurrent.Text.Length == 0)
                {
                    args.IsValid = false;
                }
            }

        }
    }

    protected void m_customValidatorCurrentPwd_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (CurrentAction != StandardPageActions.edit)
            return;
        // A blank current-password field is left to the required check above; here a typed value
        // is hashed with CurrentID and compared with the stored hash for that profile, and any
        // mismatch fails.
        if (this.textPasswordCurrent.Visible && textPasswordCurrent.Text.Length > 0)
        {
            using (EAPortal.Data.MMEATableAdapters.MMPROFILESTableAdapter adapter = new EAPortal.Data.MMEATableAdapters.MMPROFILESTableAdapter())
            {
                String currentPasswordHash = CryptHelper.ComputeHash(this.CurrentID, textPasswordCurrent.Text, false);

                if (!adapter.GetProfilePasswordByID(CurrentID).Equals(currentPasswordHash))
                {
                    args.IsValid = false;
                }
            }
        }
    }

    /// <summary>
    /// Applies the strength rules from PasswordManager.ValidatePWD only on the details tab (index
    /// 0), in add or edit mode, and only for a newly typed password that isn't DEFAULT_PWD.
    /// </summary>
    protected void m_validatePWDStrength_ServerValidate(object source, ServerValidateEventArgs args)
    {
        if (this.CurrentAction != StandardPageActions.add && this.CurrentAction != StandardPageActions.edit)
            return;
        if (this.m_TabControl.SelectedTabIndex != 0)
            return;

        if (string.IsNullOrEmpty(textPassword.Text))
            return;

        // Strength is not checked when a current-password validator or the required-password
        // validator already reports failure, so the user sees only that earlier error.
        if (!m_validatorCurrentPwdRequired.IsValid)
            return;

        if (!m_customValidatorCurrentPwd.IsValid)
            return;

        if (!m_requiredPassword.RequiredValidator.IsValid)
            return;

        if (this.textPassword.Text.Equals(DEFAULT_PWD))
            return;

        PasswordManager.ValidatePWD(source, args, this.textPassword.Text);
    }

    /// <summary>
    /// Checks that the account name is free, comparing trimmed names case-insensitively. In edit
    /// mode, or in add mode after the user was created, the old name in ViewState is used: renaming
    /// "Anna" to " anna " matches and skips the query. When there is no old name, as when adding
    /// before the first save, the count query always runs, and a count above zero fails.
    /// </summary>
    protected void m_customValidateNameUnique_ServerValidate(object source, ServerValidateEventArgs args)
    {
        String strOldUserName = null;

        if (this.CurrentAction == StandardPageActions.edit ||
            (this.CurrentAction == StandardPageActions.add && UserAdded))
        {
            strOldUserName = (String)ViewState[VIEWSTATE_KEY_OLDNAME];
            if (strOldUserName != null)
                strOldUserName = strOldUserName.Trim();
        }

        String strNewUserName = textName.Text.Trim();
        if (strOldUserName == null || (strOldUserName != null && !strNewUserName.Equals(strOldUserName, StringComparison.InvariantCultureIgnoreCase)))
        {
            // User name changed, check if unique by querying the number of found users
            EAPortal.Data.MMEATableAdapters.AccountsTableAdapter adapter = new EAPortal.Data.MMEATableAdapters.AccountsTableAdapter();
            // The scalar count comes back as an object, so it is turned into text and parsed as an
            // int.
            if (int.Parse(adapter.GetAccountCountByName(strNewUserName).ToString()) > 0)
            {
                args.IsValid = false;
            }
        }
    }

    /// <summary>
    /// Validates only the group that belongs to the selected tab: details (0) or contacts (1).
    /// Other tabs always pass. On failure, the header shows the built summary of validation errors
    /// and false is returned, which stops the save and Next paths.
    /// </summary>
    protected override bool DoCurrentTabValidation()
    {
        if (this.TabControl.SelectedTabIndex == 0)
        {
            this.Page.Validate("ValidateDetails");
        }       
        else if (this.TabControl.SelectedTabIndex == 1)
        {
            this.Page.Validate("ValidateContacts");
        }
        else
            return true;

        if (!this.Page.IsValid)
        {
            string strValidationSummaryMsg = BuildValidationErrorMessageString();
            this.m_header.SetHeader(strValidationSummaryMsg, HeaderTypes.Error, StringTable.ERROR_VALIDATION_HEADER_TITLE);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Routes menu clicks by item ID, compared case-insensitively. Save in add mode calls
    /// SaveAddClicked until UserAdded is set, and SaveClicked after that. Next first validates the
    /// current tab, then enables the following tab and moves to it. Finish saves without the
    /// redirect to edit and then returns to the list. Delete acts only in edit mode.
    /// </summary>
    protected void pageMenu_MenuItemClicked(DDMenuControl sender, DDMenuControl.MenuItemClickedEventArgs e)
    {
        if (e.MenuID.Equals(ID_BUTTON_SAVE, StringComparison.InvariantCultureIgnoreCase))
        {
            if (CurrentAction == StandardPageActions.edit)
            {
                this.SaveClicked();
                return;
            }
            else if (CurrentAction == StandardPageActions.add)
            {
                if (this.UserAdded)
                    this.SaveClicked();
                else
                    this.SaveAddClicked();
                return;
            }
        }
        else if (e.MenuID.Equals(ID_BUTTON_NEXT, StringComparison.InvariantCultureIgnoreCase))
        {
            if (!DoCurrentTabValidation())
                return;

            // The Next mapping goes from details to tab 1, from notification profiles to tab 3,
            // and from memberships to tab 4. Each target tab is enabled before NavigateTabs so the
            // move is allowed.
            if (this.TabControl.SelectedTab == this.TabDetails)
            {
                this.TabContactsEnabled = true;
                NavigateTabs(1);
                return;
            }
            else if (this.TabControl.SelectedTab == this.TabNotificationProfiles)
            {
                this.TabMembershipsEnabled = true;
                NavigateTabs(3);
                return;
            }
            else if (this.TabControl.SelectedTab == this.TabMemberships)
            {
                this.TabFeedsEnabled = true;
                NavigateTabs(4);
                return;
            }
            else if (this.TabControl.SelectedTab == this.TabCallouts)
            {
                this.TabCalloutsEnabled = true;
                NavigateTabs(5);
                return;
            }
        }
        else if (e.MenuID.Equals(ID_BUTTON_BACK, StringComparison.InvariantCultureIgnoreCase))
        {
            // In add mode Back steps to the previous wizard tab. In edit mode it leaves the page
            // instead.
            if (CurrentAction == StandardPageActions.add)
            {
                if (this.TabControl.SelectedTabIndex == 1)
                {
                    NavigateTabs(0);
                    return;
                }
                if (this.TabControl.SelectedTabIndex == 2)
                {
                    NavigateTabs(1);
                    return;
                }
                else if (this.TabControl.SelectedTab == this.TabMemberships)
                {
                    NavigateTabs(2);
                    return;
                }
                if (this.TabControl.SelectedTab == this.TabFeeds)
                {
                    NavigateTabs(3);
                    return;
                }
                else if (this.TabControl.SelectedTab == this.TabCallouts)
                {
                    NavigateTabs(5);
                    return;
                }
            }
            else
            {
                // Returns to the URL stored in the session cookie under COOKIE_KEY_BACK_URL; any
                // exception while reading it or redirecting falls back to the user list.
                try
                {
                    WebCookieHelper manager = WebCookieHelper.GetInstance();
                    UrlManager.Redirect(manager.GetSessionCookieValue(COOKIE_KEY_BACK_URL));
                }
                catch
                {
                    UrlManager.Redirect("Users.aspx");
                }
            }
            return;
        }
        else if (e.MenuID.Equals(ID_BUTTON_CANCEL, StringComparison.InvariantCultureIgnoreCase))
        {
            UrlManager.Redirect("Users.aspx");
            return;
        }
        else if (e.MenuID.Equals(ID_BUTTON_ADD_ANOTHER_USER, StringComparison.InvariantCultureIgnoreCase))
        {
            this.TabControl.ClearSelection();
            UrlManager.Redirect("Users.aspx?action=add&searchText=1");
            return;
        }
        else if (e.MenuID.Equals(ID_BUTTON_FINISH, StringComparison.InvariantCultureIgnoreCase))
        {
            if (CurrentAction == StandardPageActions.edit)
            {
                this.SaveClicked();
            }
            else if (CurrentAction == StandardPageActions.add)
            {
                if (this.UserAdded)
                    this.SaveClicked();
                else
                    this.SaveAddClicked(false);
            }

            UrlManager.Redirect("Users.aspx");
            return;
        }
        else if (e.MenuID.Equals(ID_BUTTON_ADD_NOTIFICATION_PROFILE, StringComparison.InvariantCultureIgnoreCase))
        {
            NotificationProfileWizard.OperationMode = NotificationProfileWizard.OperationModes.WizardEnterNameFirst;
            NotificationProfileWizard.Show();
            return;
        }
        else if (e.MenuID.Equals(ID_BUTTON_SUBSCRIBE_FILTERED_FEEDS, StringComparison.InvariantCultureIgnoreCase) ||
                 e.MenuID.Equals(ID_BUTTON_SUBSCRIBE_ALL_FEEDS, StringComparison.InvariantCultureIgnoreCase))
        {
            this.SubscribeToAll();
            return;
        }
        else if (e.MenuID.Equals(ID_BUTTON_UNSUBSCRIBE_FILTERED_FEEDS, StringComparison.InvariantCulture) ||
                 e.MenuID.Equals(ID_BUTTON_UNSUBSCRIBE_ALL_FEEDS, StringComparison.InvariantCultureIgnoreCase))
        {
            this.UnsubscribeFromAll();
            return;
        }
        else if (e.MenuID.Equals(ID_BUTTON_DELETE, StringComparison.InvariantCultureIgnoreCase))
        {
            if (CurrentAction == StandardPageActions.edit)
            {
                // Deletion goes through the same DeleteUsers path as a list deletion, with a
                // one-element ID array, and the page leaves only when that call reports success.
                int[] nArray = new int[] { CurrentID };

                if (DeleteUsers(nArray))
                    UrlManager.Redirect("Users.aspx");
            }
        }
    }

    /// <summary>
    /// Creates the user and then redirects to the page in edit mode.
    /// </summary>
    private void SaveAddClicked()
    {
        SaveAddClicked(true);
    }

    /// <summary>
    /// Creates the user from the entered data. The steps are: validate the current tab, keep the
    /// password, insert the user and adopt its new ID, link the pending contact entries to the new
    /// profile, save those contacts as part of the default notification profile, then either
    /// redirect to edit mode or reload the user here. All errors reach the user as a header message
    /// instead of an error page.
    /// </summary>
    private void SaveAddClicked(bool bRedirectToEdit)
    {
        if (!DoCurrentTabValidation())
            return;

        // Save the PWD in the current tab because controls are not available in save tabs
        SaveEnteredPassword(this.m_TabControl.SelectedTabIndex, this.textPassword.Text);

        try
        {
            try
            {
                bool bRaiseHeader = true;
                 
                // DatabaseInsertUser returns the new user's ID, and later steps depend on it:
                // CurrentID, the session entry, the manifest lookup and the redirect parameters.
                int nCreatedUserId = this.DatabaseInsertUser();

                this.CurrentID = nCreatedUserId;
                // The "added" subaction below lets this new user alone be edited without an edit
                // permission on it (HasEditPermission).
                Session["Users.AddedUserID"] = nCreatedUserId;

                // first of all, update userid in all contacts
                foreach (MediaChainMediaTypeInfo mediaChainType in MediaChainMediaInfosContactAddressesAll.Where(m => m.Manifest != null && m.Manifest.ID == 0).ToList())
                {
                    // Contact entries whose manifest has ID 0 were not yet stored. Each one is
                    // pointed to the new profile's stored manifest with the same media type, site
                    // and device, or to null if none matches.
                    MediaTypesManifest existingManifest = MediaDataManager.GetMediaTypesManifestsByProfile(nCreatedUserId).FirstOrDefault(m => m.MediaType == mediaChainType.Manifest.MediaType && m.Site == mediaChainType.Site && m.Device == mediaChainType.Device);
                    
                    mediaChainType.Manifest = existingManifest;
                }

                // now create all contacts that contain contact address
                var mediaInfos = MediaChainMediaInfosContactAddressesAll.Where(m => !string.IsNullOrEmpty(m.Value) && !m.Readonly).ToList();

                this.NotificationProfileInfoDefault.MediaTypeInfos.AddRange(mediaInfos);
                this.NotificationProfileInfoDefault.ModificationIndicator = ModificationIndicators.New;

                // save all "new" infos
                this.SaveNotificationProfiles();
                
                if (bRaiseHeader == true)
                {
                    // Show success message and description of how to setup IM
                    this.m_header.SetHeader(Resources.UserMessages.OK_DATA_ADDED, HeaderTypes.OK);
                }

                // Enable tabs after user successfully added
                this.TabNotificationProfilesEnabled = true;
                
                // For new user 42, the redirect URL carries action=edit, id=42 and
                // subaction=added.
                if (bRedirectToEdit)
                {
                    // Redirect to edit page switching from add to edit mode
                    List<RequestParam> parameters = new List<RequestParam>();
                    parameters.Add(new RequestParam(RequestParam.ReqParams.action, BasePage.StandardPageActions.edit.ToString()));
                    parameters.Add(new RequestParam(RequestParam.ReqParams.id, nCreatedUserId.ToString()));
                    parameters.Add(new RequestParam(RequestParam.ReqParams.subaction, "added")); // tell the new page that it is reloaded after an add, not to highlight empty fields after add
                    UrlManager.Redirect(WebIOHelper.GetInstance().GetCompiledRequestUrl(parameters));
                }

                // LoadUser(true) reloads the user on this page; it is reached when bRedirectToEdit
                // is false, as on Finish.
                LoadUser(true);

            }
            catch (SecurityException)
            {
                // On a SecurityException the page is set up again through OnActionPageLoad and the
                // method returns without an error header.
                this.OnActionPageLoad(this, new EventArgs());
                return;
            }
            catch (System.Data.Odbc.OdbcException ex)
            {
                // ODBC failures become a DatabaseGeneric WebUIException, and the outer catch shows
                // its message in the header.
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, ex);
            }
            catch (WebUIException ex)
            {
                throw ex;
            }
            catch (ThreadAbortException)
            {
                // If the thread is aborted, the method returns without showing an error header.
                return;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped as NoSpecific, so it is shown in the header below.
                throw new WebUIException(WebUIException.MMErrors.NoSpecific, ex);
            }
        }
        catch (WebUIException ex)
        {
            this.m_header.SetHeader(ex.Message, HeaderTypes.Error);
        }
    }        
}
