using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI;
using Evtaria.Web.UI.EnterpriseAlert;
using Evtaria.Web.UI.License;
using Evtaria.Xml;
using static Evtaria.Xml.XMLMessagePriorities;

namespace Evtaria.Web.Security.EnterpriseAlert
{
    #region MembershipProviderEA

    /// <summary>
    /// The portal's membership provider: signs a user in against the MMEA profiles (the password
    /// hashed with the user's ID) and keeps the user's MMPrincipal in the session under
    /// SESSION_KEY_SECURITY_CONTEXT. Empty credentials sign in the user that the request's own
    /// sign-in (directory or claims) has authenticated, where the profiles know that name. As in
    /// RoleProviderEA, the members of MembershipProvider that the portal does not call throw
    /// NotImplementedException.
    /// </summary>
    public class MembershipProviderEA : MembershipProvider, IMembershipProvider
    {
        public const string SESSION_KEY_SECURITY_CONTEXT = "SESSION_KEY_SECURITY_CONTEXT";

        private const string IMAGE_PATH_ROLES = "~/images/Roles/";

        #region sign-in

        public override bool ValidateUser(string username, string password)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Session == null)
                return false;

            UserInfo userInfo;
            MMPrincipal.AuthenticationType authType;
            if (string.IsNullOrEmpty(username))
            {
                // The request's own sign-in names the user; the profile must be active.
                if (context.User == null || context.User.Identity == null || !context.User.Identity.IsAuthenticated || context.User is MMPrincipal)
                    return false;
                userInfo = UserDataManager.GetUserInfoByName(context.User.Identity.Name, true);
                authType = MMPrincipal.AuthenticationType.ActiveDirectory;
            }
            else
            {
                UserInfo userByName = UserDataManager.GetUserInfoByName(username, true);
                if (userByName == null)
                    return false;
                userInfo = UserDataManager.GetUserInfoByCredentials(username, CryptHelper.ComputeHash(userByName.Id, password ?? ""));
                authType = MMPrincipal.AuthenticationType.Custom;
            }
            if (userInfo == null)
                return false;

            MMPrincipal principal = new MMPrincipal(CreateIdentity(userInfo, authType.ToString()), authType);
            context.Session[SESSION_KEY_SECURITY_CONTEXT] = principal;
            context.User = principal;
            return true;
        }

        private static MMIdentity CreateIdentity(UserInfo userInfo, string strAuthenticationType)
        {
            UserAddressInfo addresses = UserDataManager.GetUserInfo(userInfo.Id, true).Addresses;
            return new MMIdentity(userInfo, 0,
                addresses == null ? null : addresses.Mobile,
                addresses == null ? null : addresses.EMail,
                addresses == null ? null : addresses.InstantMessage,
                addresses == null ? null : addresses.Pager,
                addresses == null ? null : addresses.VoiceWork,
                strAuthenticationType, true, UserPresenceStates.Online.ToString());
        }

        /// <summary>
        /// Reads the signed-in user anew from the profiles, after the user was changed under the
        /// name.
        /// </summary>
        public void RefreshCurrentIdentity(string strUserName)
        {
            HttpContext context = HttpContext.Current;
            MMPrincipal principal = context == null || context.Session == null ? null : context.Session[SESSION_KEY_SECURITY_CONTEXT] as MMPrincipal;
            if (principal == null || principal.MMIdentity == null)
                return;
            UserInfo userInfo = UserDataManager.GetUserInfoByName(strUserName, true);
            if (userInfo == null || userInfo.Id != principal.MMIdentity.ID)
                return;
            MMPrincipal refreshed = new MMPrincipal(CreateIdentity(userInfo, principal.MMIdentity.AuthenticationType), principal.AuthType);
            refreshed.ADUserLoggedOnAsCustom = principal.ADUserLoggedOnAsCustom;
            context.Session[SESSION_KEY_SECURITY_CONTEXT] = refreshed;
            context.User = refreshed;
        }

        public void RefreshCurrentIdentity()
        {
            if (MMIdentity.Current != null)
                RefreshCurrentIdentity(MMIdentity.Current.Name);
        }

        /// <summary>
        /// True where the user has no password (a directory user).
        /// </summary>
        public bool PasswordEmpty(int nUserID)
        {
            return string.IsNullOrEmpty(new EAPortal.Data.MMEATableAdapters.MMPROFILESTableAdapter().GetProfilePasswordByID(nUserID));
        }

        #endregion

        #region licence

        /// <summary>
        /// The installed licence grants subscription users; no licence information, none.
        /// </summary>
        public bool AreSubscriptionsLicensed()
        {
            return GetNumberOfSubscriptionCALs() > 0;
        }

        public int GetNumberOfSubscriptionCALs()
        {
            LicenseKeyInfos licenseInfo = LicenseManager.GetLicenseInfo();
            return licenseInfo == null ? 0 : licenseInfo.SubscriptionUserCALs;
        }

        #endregion

        #region users' values

        public NameValueCollection GetUserProfMeta(string strProfMeta)
        {
            // PROFMETA holds "key=value" pairs, one a line.
            NameValueCollection values = new NameValueCollection();
            foreach (string strLine in (strProfMeta ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nIndex = strLine.IndexOf('=');
                if (nIndex > 0)
                    values[strLine.Substring(0, nIndex).Trim()] = strLine.Substring(nIndex + 1).Trim();
            }
            return values;
        }

        public UserStatus GetUserStatus(int nStatus)
        {
            return (UserStatus)nStatus;
        }

        public UserNotifications GetUserNotifications(int nNotifications)
        {
            return (UserNotifications)nNotifications;
        }

        public UserNewInfos GetUserNewInfos(int nNewInfos)
        {
            return (UserNewInfos)nNewInfos;
        }

        public UserOptions GetUserOptions(int nUserOptions)
        {
            return (UserOptions)nUserOptions;
        }

        public MessagePriority GetUserMessagePriority(int nPriority)
        {
            return (MessagePriority)nPriority;
        }

        public string[] GetUserInterfaces(string strInterfaces)
        {
            return SplitList(strInterfaces);
        }

        public string[] GetUserMediaChain(string strMediaChain)
        {
            return SplitList(strMediaChain);
        }

        private static string[] SplitList(string strList)
        {
            return (strList ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
        }

        public UserPresenceStates GetUserPresenceState(string strPresenceState)
        {
            UserPresenceStates state;
            return Enum.TryParse(strPresenceState, true, out state) ? state : UserPresenceStates.Unknown;
        }

        /// <summary>
        /// The text of a user's alert status: alerts off for a user who can't take alerts.
        /// </summary>
        public string GetUserStatusDescription(int nStatus)
        {
            return ((UserStatus)nStatus & UserStatus.AlertingUnavailable) == UserStatus.AlertingUnavailable ? Resources.StringTable.USER_STATUS_ALERTS_OFF : Resources.StringTable.USER_STATUS_ALERTS_AVAILABLE;
        }

        public IImageConvertableUser[] GetAllMMUsers()
        {
            throw new NotImplementedException();
        }

        public IImageConvertableUser GetMMUserByName(string strName)
        {
            UserInfo userInfo = UserDataManager.GetUserInfoByName(strName, false);
            return userInfo == null ? null : new RoleUser(userInfo.Name, UserPresenceStates.Unknown);
        }

        #endregion

        #region users' images

        /// <summary>
        /// The role's icon in the presence's color: images/Roles/{role}_{presence}_{16|32}[_shadow].png.
        /// </summary>
        public string GetUserImageUrl(string strRoleIconBaseName, UserPresenceStates presenceState, IconSize iconSize, bool bShadow)
        {
            return string.Format("{0}{1}_{2}_{3}{4}.png", IMAGE_PATH_ROLES, string.IsNullOrEmpty(strRoleIconBaseName) ? "user" : strRoleIconBaseName,
                presenceState.ToString().ToLowerInvariant(), iconSize == IconSize.Size32x32 ? "32" : "16", bShadow ? "_shadow" : "");
        }

        public string GetUserImageUrl(RoleUser user, IconSize iconSize, bool bShadow)
        {
            return GetUserImageUrl(user.RoleIconBaseName, user.PresenceState, iconSize, bShadow);
        }

        public string GetUserImageTooltip(RoleUser user)
        {
            return string.Format("{0} ({1})", user.Name, user.PresenceState);
        }

        public Image GetUserImage(IImageConvertableUser user, IconSize iconSize, bool bShadow)
        {
            return new Image
            {
                ImageUrl = GetUserImageUrl(user.RoleIconBaseName, user.PresenceState, iconSize, bShadow),
                ToolTip = string.Format("{0} ({1})", user.Name, user.PresenceState)
            };
        }

        /// <summary>
        /// The icon of the system role in the presence's color.
        /// </summary>
        public Image GetUserImage(int nRole, string strPresence, IconSize iconSize, bool bShadow)
        {
            string strRole = Enum.IsDefined(typeof(SystemRoles), nRole) ? ((SystemRoles)nRole).ToString() : "user";
            UserPresenceStates presence = GetUserPresenceState(strPresence);
            return new Image
            {
                ImageUrl = GetUserImageUrl(strRole.ToLowerInvariant(), presence, iconSize, bShadow),
                ToolTip = string.Format("{0} ({1})", strRole, presence)
            };
        }

        public Image GetUserStatusImage(IStatusUser user, IImageConvertableUser userImgRole, IconSize iconSize, bool bSwapIcons, bool bShadow)
        {
            return GetUserImage(userImgRole, iconSize, bShadow);
        }

        #endregion

        #region MembershipProvider

        public override string ApplicationName
        {
            get { return "EAPortal"; }
            set { }
        }

        public override bool EnablePasswordReset { get { return false; } }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return int.MaxValue; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override int MinRequiredPasswordLength { get { return 0; } }
        public override int PasswordAttemptWindow { get { return 0; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Hashed; } }
        public override string PasswordStrengthRegularExpression { get { return ""; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { return false; } }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            throw new NotImplementedException();
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            throw new NotImplementedException();
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            throw new NotImplementedException();
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            throw new NotImplementedException();
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotImplementedException();
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotImplementedException();
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotImplementedException();
        }

        public override int GetNumberOfUsersOnline()
        {
            throw new NotImplementedException();
        }

        public override string GetPassword(string username, string answer)
        {
            throw new NotImplementedException();
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            throw new NotImplementedException();
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            throw new NotImplementedException();
        }

        public override string GetUserNameByEmail(string email)
        {
            throw new NotImplementedException();
        }

        public override string ResetPassword(string username, string answer)
        {
            throw new NotImplementedException();
        }

        public override bool UnlockUser(string userName)
        {
            throw new NotImplementedException();
        }

        public override void UpdateUser(MembershipUser user)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    #endregion
}
