/*
 * Builds a team-member view from an escalation row plus that recipient's optional profile row. It
 * exposes derived flags over the nullable columns. Options is a nullable bitmask holding the
 * on-call planning bit and the AD-membership bit. CanPlanOnCall both tests and edits the planning
 * bit. With no profile, only the escalation fields are filled, and the profile-based properties
 * keep their defaults.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Teams;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Teams
{
    public class ServiceTeamUser
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int ProfileID { get; set; }

        [DataMember]
        public int? HierarchyPosition { get; set; }

        [DataMember]
        public int? Role { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public int? Status { get; set; }

        [DataMember]
        public int? Options { get; set; }

        [DataMember]
        public int? AdminLevel { get; set; }

        [DataMember]
        public int? ProfileActive { get; set; }

        public bool IsActive
        {
            // A null ProfileActive compares unequal to the enum value, so a member without profile
            // data is never active.
            get { return this.ProfileActive == (int)UserActive.Active; }
        }

        public UserStatus UserStatus
        {
            // A null or unrecognized status falls back to Online, so a member with no profile
            // reads as online.
            get { return EnumHelper.ParseToEnum(this.Status, UserStatus.Online); }
        }

        public bool CanPlanOnCall
        {
            set
            {
                // Setting true on a null Options creates a mask holding only this flag; other bits
                // are kept when Options already has a value.
                if (value)
                    this.Options = this.Options.HasValue ? this.Options.Value | (int)TeamUserOptions.CanPlanOnCall : (int)TeamUserOptions.CanPlanOnCall;
                else if (this.Options.HasValue)
                    this.Options = this.Options.Value & ~(int)TeamUserOptions.CanPlanOnCall;
            }

            get
            {
                var canBePlanned = false;
                // A null Options means the flag is off.
                if (this.Options.HasValue)
                    canBePlanned = (this.Options.Value & (int)TeamUserOptions.CanPlanOnCall) == (int)TeamUserOptions.CanPlanOnCall;
                return canBePlanned;
            }
        }

        public bool IsManager
        {
            // A null AdminLevel is never equal to Manager; FromMMESCALATION does not assign
            // AdminLevel, so members built there read as non-managers.
            get { return this.AdminLevel == (int)TeamUserTypes.Manager; }
        }

        /// <summary>
        ///     Indicates if the user is a member of the AD team related to the ServiceTeam
        /// </summary>
        public bool IsADTeamMember
        {
            get
            {
                // HasFlag is true only when all bits of AD_Synchronized are present in the mask.
                if (this.Options.HasValue)
                    return ((TeamUserOptions)this.Options.Value).HasFlag(TeamUserOptions.AD_Synchronized);
                return false;
            }
        }

        /// <summary>
        ///     Name of the user, this can be the DisplayName or the Username
        /// </summary>
        public string Name
        {
            get
            {
                // An empty or null FullName falls back to UserName, which can itself be null.
                if (!string.IsNullOrEmpty(this.FullName))
                    return this.FullName;
                return this.UserName;
            }
        }

        internal static ServiceTeamUser FromMMESCALATION(MMESCALATION escalation, MMPROFILE profile)
        {
            // A null escalation row maps to null; a null profile does not.
            if (escalation == null)
                return null;

            var serviceTeamUser = new ServiceTeamUser
            {
                ID = escalation.ID,
                UserName = escalation.RECIPIENT,
                Options = escalation.OPTIONS,
                HierarchyPosition = escalation.HIERARCHY,
            };

            // Without a profile, ProfileID stays 0 and the name, contact, role, status and active
            // fields stay null.
            if (profile == null)
                return serviceTeamUser;

            serviceTeamUser.ProfileID = profile.ID;
            serviceTeamUser.FullName = profile.ADRNAME;
            serviceTeamUser.Mobile = profile.ADRMOBILE;
            serviceTeamUser.Email = profile.ADREMAIL;
            serviceTeamUser.Role = profile.SECURITYLEVEL;
            serviceTeamUser.Status = profile.PROFSTATUS;
            serviceTeamUser.ProfileActive = profile.PROFACTIVE;

            return serviceTeamUser;
        }
    }
}
