using System;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Roles;
using Evtaria.Common.Definitions.EnterpriseAlert;
using System.Web.Security;
using Image = System.Web.UI.WebControls.Image;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Row data summarising a profile in a grid. The parameterless constructor marks the row as a
    /// dummy user with ID -1.
    /// </summary>
    public class ProfileSummaryViewInfo : ViewInfo
    {
        protected const int DUMMY_USER_ID = -1;
        private static string CSS_CLASS_ALERTS_OFF2 = "AlertsForbidden2";

        public int ID { get; set; }
        public SystemRoles Role { get; set; }

        public string Name { get; set; }
        public string NameToolTip { get; set; }

        public string Email { get; set; }
        public string EmailToolTip { get; set; }

        /// <summary>
        /// Contains the mobile number.
        /// </summary>
        public string Mobile { get; set; }


        /// <summary>
        /// Contains the tooltip for the mobile number.
        /// </summary>
        public string MobileToolTip { get; set; }

        /// <summary>
        /// The presence state of the user.
        /// </summary>
        public UserPresenceStates PresenceState { get; set; }

        /// <summary>
        /// The notification status of the person (active or not).
        /// </summary>
        public UserStatus Status { get; set; }

        public string Presence { get; set; }


        public bool ProfileLinkVisible { get; set; }

        /// <summary>
        /// The URL for editing the profile.
        /// </summary>
        public string ProfileLink { get; set; }

        /// <summary>
        /// If defined, contains the text that will be shown as a confirmation dialog for deletion. Used when the current user is about to delete himself.
        /// </summary>
        public string DeleteConfirmationString { get; set; }


        /// <summary>
        /// Returns <c>true</c> if deletion requires confirmation.
        /// </summary>
        public bool UseDeleteConfirmation
        {
            get { return !String.IsNullOrEmpty(this.DeleteConfirmationString); }
        }

        public string StatusText { get; set; }

        public string RolePresenceImageURL { get; set; }
        public string RolePresenceImageTooltip { get; set; }

        public string UserStatusImageURL { get; set; }
        public string UserStatusImageTooltip { get; set; }


        /// <summary>
        /// Constructor.
        /// </summary>
        public ProfileSummaryViewInfo()
            : base()
        {
            this.ID = DUMMY_USER_ID;
        }

        /// <summary>
        /// Constructs a ProfileSummaryViewInfo object, using a profile and a gridView.
        /// </summary>
        /// <param name="profile">the profile.</param>
        /// <param name="gridView">the gridView that displays the information.</param>
        public ProfileSummaryViewInfo(Profile profile, GridView gridView)
            : this(profile, gridView, true)
        {
        }


        /// <summary>
        /// Constructs a ProfileSummaryViewInfo object, using a profile, a gridView, and a flag that determines if the delete confirmation (that warns when
        /// deleting self) is evaluated.
        /// </summary>
        /// <param name="profile">the profile.</param>
        /// <param name="gridView">the gridView that displays the information.</param>
        /// <param name="bCheckIfDeletingSelf">true, if the delete confirmation should be evaluated, otherwise false.</param>
        public ProfileSummaryViewInfo(Profile profile, GridView gridView, bool bCheckIfDeletingSelf)
        {
            Initialize(profile, gridView, bCheckIfDeletingSelf);
        }

        /// <summary>
        /// Determines if the ViewInfo should provide a link for editing.
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        private bool HasEditPermission(MMIdentity identity, Profile profile)
        {
            if (profile.ProfileType == ProfileTypes.SubscriptionUser)
            {
                return RoleManager.HasEditSubscriptionUserPermissions(identity.UserInfo, profile.ID);
            }
            else
            {
                return RoleManager.HasEditUserPermissions(identity.UserInfo, profile.ID);
            }

        }

        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="gridView"></param>
        /// <param name="bCheckIfDeletingSelf"></param>
        protected void Initialize(Profile profile, GridView gridView, bool bCheckIfDeletingSelf)
        {
            this.ID = profile.ID;

            this.Role = profile.SystemRole;

            string eventFieldLabelText = null;

            // The tooltip is set only when the fitted label text differs from the full value,
            // which is taken to mean it was shortened.
            Name = TextSizer.GetTextToFit(gridView, 1, profile.DisplayName, out eventFieldLabelText);
            NameToolTip = string.Empty;
            if (eventFieldLabelText != profile.DisplayName)
            {
                NameToolTip = profile.DisplayName;
            }

            Email = TextSizer.GetTextToFit(gridView, 3, profile.AddressEmail, out eventFieldLabelText);

            // An empty email address is shown as "-". The tooltip check that follows uses the
            // label text, not this placeholder.
            if (String.IsNullOrEmpty(Email))
            {
                Email = "-";
            }

            EmailToolTip = string.Empty;
            if (eventFieldLabelText != profile.AddressEmail)
            {
                EmailToolTip = profile.AddressEmail;
            }

            MobileToolTip = string.Empty;
            Mobile = TextSizer.GetTextToFit(gridView, 2, profile.AddressMobile, out eventFieldLabelText);
            if (String.IsNullOrEmpty(Mobile))
            {
                Mobile = "-";
            }

            if (eventFieldLabelText != profile.AddressMobile)
            {
                MobileToolTip = profile.AddressMobile;
            }

            this.Presence = profile.Presence;
            this.PresenceState = profile.UserStatus;

            // A profile without a status counts as Ok.
            if (profile.Status != null)
            {
                this.Status = (UserStatus)profile.Status.Value;
            }
            else
            {
                this.Status = UserStatus.Online;
            }

            MembershipProviderEA membershipProvider = (MembershipProviderEA)Membership.Provider;

            // This needs Role, Presence and Status, which are assigned above.
            SetRoleStatusInfo(membershipProvider);


            StatusText = membershipProvider.GetUserStatusDescription((int)this.Status);

            // Get the current identity
            MMIdentity identity = MMIdentity.Current;

            int iCurrentUser = identity.ID;

            // The confirmation string is set only when a user with USER delete permission views
            // their own row. Deletion itself is still validated elsewhere.
            if (bCheckIfDeletingSelf && this.ID == iCurrentUser)
            {
                // Check here if user has feeds of which he is the only manager and if deletion will therefore cause feeds to be deleted.
                // Check will be done by backend when the user is really deleted,
                // but here we will show a warning anyway and either warn that the user is the only manager or that Administrators will manage them afterwards.
                if (RoleManager.ValidatePermissions(identity.UserInfo,
                        new PermissionRequirement[] 
                        { 
                            new PermissionRequirement() 
                            { 
                                Type = Evtaria.Models.AccessControl.PermissionTypes.EditUser, 
                                Scope = RoleManager.ANY_POSITIVE_SCOPE
                            } 
                        })
                    )
                {
                    DeleteConfirmationString = Resources.StringTable.FEED_DELETE_SELF_CONFIRM;
                }
            }

            ProfileLinkVisible = this.HasEditPermission(identity, profile);

            String strState = PageState.GetStateID(Request.Url);

            if (this.ProfileLinkVisible)
            {
                if (profile.ProfileType == ProfileTypes.User)
                {
                    // The current page state is passed as "referstate" so the edit page can return
                    // to it. Any other profile type gets no link even with edit permission.
                    ProfileLink = string.Format("Users.aspx?action=edit&id={0}&{1}={2}", this.ID, "referstate", strState);
                }

                else if (profile.ProfileType == ProfileTypes.SubscriptionUser)
                {
                    ProfileLink = string.Format("SubscriptionUsers.aspx?action=edit&id={0}&{1}={2}", this.ID, "referstate", strState);
                }
            }
        }


        /// <summary>
        /// Sets the role and status information.
        /// </summary>
        /// <param name="provider">the provider</param>
        protected void SetRoleStatusInfo(MembershipProviderEA provider)
        {
            Image roleImage = provider.GetUserImage((int)Role, Presence, IconSize.Size16x16, false);
            RolePresenceImageURL = roleImage.ImageUrl;
            RolePresenceImageTooltip = roleImage.ToolTip;


            // Shows the alerts-unavailable image only for the NoAckAvailable status.
            Image statusImage = Page.GetAlertsUnavailableImage(Status == UserStatus.AlertingUnavailable, CSS_CLASS_ALERTS_OFF2);
            UserStatusImageURL = statusImage.ImageUrl;
            UserStatusImageTooltip = statusImage.ToolTip;
        }
    }
}
