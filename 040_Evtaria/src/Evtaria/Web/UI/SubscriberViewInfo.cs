/*
 * Builds the grid row model for one subscription. A subscription with a profile is handed to the
 * base class's Initialize. A team subscription gets its display fields filled here: a name fitted
 * to the Name column, italic Team markers, a status derived from activation, and an edit link
 * shown only with edit-team permission. In every case the subscription's ID, type and option flags
 * are copied last, and IsADSynchronized reads one flag from those options.
 */
namespace Evtaria.Web.UI
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using global::Evtaria.Common.Definitions;
    using global::Evtaria.DataAccess.EA;
    using global::Evtaria.DataAccess.EA.Database;
    using global::Resources;
    using global::Evtaria.Web;
    using global::Evtaria.DataAccess;
    using global::Evtaria.Messaging;
    using global::System.Web.Security;
    using global::Evtaria.Common.Definitions.EnterpriseAlert;
    using global::Evtaria.Web.Security.EnterpriseAlert;
    using global::Evtaria.Web.UI.Roles;
    using global::Evtaria.Models.Feeds;
    using SubscriptionOptions = global::Evtaria.Models.Feeds.SubscriptionOptions;

    public class SubscriberViewInfo : ProfileSummaryViewInfo
    {
        public SubscriberViewInfo()
            : base()
        {
        }

        /// <summary>
        /// If the subscription has neither a profile nor a team, only the three subscription fields
        /// at the end are set and the display fields keep their defaults.
        /// </summary>
        public SubscriberViewInfo(Subscription subscription, GridView gridView)
        {
            if (subscription.Profile != null)
            {
                Initialize(subscription.Profile, gridView, true);
            }
            else if (subscription.Team != null)
            {
                this.ID = subscription.Team.ID;
                this.Role = SystemRoles.Unknown;
                string strDisplayName;
                // The out value is compared with the full team name below to detect that the text
                // was shortened to fit the column.
                this.Name = TextSizer.GetTextToFit(gridView, (int)SubscriberGridViewColumnIndex.Name, subscription.Team.ServiceTeamName, out strDisplayName);
                this.NameToolTip = String.Empty;
                this.Email = "<i>Team</i>";
                this.Mobile = "<i>Team</i>";

                // The tooltip carries the full name only when the shown name differs from it.
                // Otherwise it stays the empty string set above.
                if (strDisplayName != subscription.Team.ServiceTeamName)
                {
                    this.NameToolTip = subscription.Team.ServiceTeamName;
                }

                this.Presence = null;
                this.PresenceState = UserPresenceStates.Unknown;

                // Activated teams show as Online and all others as Offline.
                this.Status = subscription.Team.IsActivated ? UserStatus.Online : UserStatus.Offline;

                // The direct cast requires the configured membership provider to be a
                // MembershipProviderEA; any other provider makes it throw InvalidCastException.
                var oMembershipProviderEA = (MembershipProviderEA)System.Web.Security.Membership.Provider;
                this.SetRoleStatusInfo(oMembershipProviderEA);
                // The description is looked up from the numeric value of Status, so this must come
                // after Status is set.
                this.StatusText = oMembershipProviderEA.GetUserStatusDescription((int)this.Status);

                var hasEditTeamPermission = RoleManager.HasEditTeamPermissions(MMIdentity.UserInfo, this.ID);
                this.ProfileLinkVisible = hasEditTeamPermission;
                string stateID = PageState.GetStateID(this.Request.Url);
                if (this.ProfileLinkVisible)
                {
                    // For example, ID 12 and state ID "abc" give
                    // "ServiceTeams.aspx?action=edit&id=12&referstate=abc".
                    this.ProfileLink = string.Format("ServiceTeams.aspx?action=edit&id={0}&{1}={2}", this.ID, "referstate", stateID);
                }

                this.RolePresenceImageURL = "~/images/users_16.png";
                this.RolePresenceImageTooltip = null;
            }

            // These assignments run after either branch, and also when neither branch applied.
            this.SubscriberID = subscription.ID;
            this.SubscriberType = subscription.SubscriberType;
            this.SubscriptionOptions = subscription.SubscriptionOptions;
        }

        public int SubscriberID
        {
            get;
            set;
        }

        public EntityTypes SubscriberType
        {
            get;
            set;
        }

        public SubscriptionOptions SubscriptionOptions
        {
            get;
            set;
        }

        public bool IsADSynchronized
        {
            get
            {
                // HasFlag is true only when every bit of AD_Synchronized is set in the
                // subscription's options.
                return this.SubscriptionOptions.HasFlag(SubscriptionOptions.AD_Synchronized);
            }
        }
    }
}
