/*
 * Extends the Active Directory user wrapper with the teams a user belongs to, role-based
 * classification, role merging and log text for synchronization. A base wrapper is turned into
 * this type by ToUserInfoWrapper, which copies User, Error, ErrorDescription and Exists but leaves
 * Teams null. AddMembership and AddRoles then add data, creating their lists on first use. The two
 * role properties read User.Roles, so roles added through AddRoles change what they report.
 * ToLogString gives a one-line identity, and ToDetailLogString builds a multi-line dump on top of
 * it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Evtaria.ActiveDirectory.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Models.Teams;
using System.Text;

namespace Evtaria.Modules.ADSynchronizer.Models
{
    internal class UserInfoWrapper : Evtaria.ActiveDirectory.Models.UserInfoWrapper
    {
        /// <summary>
        /// Null until AddMembership first receives a non-null team or a caller sets it, so readers
        /// must handle null, as ToDetailLogString does.
        /// </summary>
        public List<TeamADInfo> Teams
        {
            get;
            set;
        }

        /// <summary>
        /// True when at least one role is SubscriptionUser. It is not exclusive with
        /// HasNormalUserRoles: roles {SubscriptionUser, any other type} make both true, while a
        /// null or empty role list makes both false.
        /// </summary>
        public bool HasSubscriptionUserRoles
        {
            get
            {
                return
                    this.User != null && this.User.Roles != null && this.User.Roles.Any(r => r.Type == RoleTypes.SubscriptionUser);
            }
        }

        public bool HasNormalUserRoles
        {
            get
            {
                // True when any role has a type other than SubscriptionUser, so a single
                // non-subscription role is enough.
                return
                    this.User != null && this.User.Roles != null && this.User.Roles.Any(r => r.Type != RoleTypes.SubscriptionUser);
            }
        }

        /// <summary>
        /// Adds the membership.
        /// </summary>
        /// <param name="teamInfo">The team information.</param>
        public void AddMembership(TeamADInfo teamInfo)
        {
            // A null team is ignored rather than stored, so Teams never gains null entries through
            // this method.
            if (teamInfo == null)
            {
                return;
            }
            if (this.Teams == null)
            {
                this.Teams = new List<TeamADInfo>();
            }
            // Duplicates are judged by List.Contains, so adding the same team instance twice keeps
            // a single entry.
            if (!Teams.Contains(teamInfo))
            {
                this.Teams.Add(teamInfo);
            }
        }

        /// <summary>
        /// Adds the roles.
        /// </summary>
        /// <param name="roles">The roles.</param>
        public void AddRoles(IEnumerable<RoleBasicInfo> roles)
        {
            // Does nothing when there is no User, so roles can only be merged after User has been
            // set.
            if (roles == null || this.User == null)
            {
                return;
            }
            if (this.User.Roles == null)
            {
                this.User.Roles = new List<RoleBasicInfo>();
            }
            foreach (var role in roles)
            {
                // Roles are deduplicated by ID. A role whose ID is already present is skipped even
                // if its other fields differ, and null entries in the input are skipped.
                if (role != null && this.User.Roles.All(r => r.ID != role.ID))
                {
                    this.User.Roles.Add(role);
                }
            }
        }

        /// <summary>
        /// Converts to loggable string
        /// </summary>
        /// <returns></returns>
        public string ToLogString()
        {
            if (this.User == null)
            {
                // Fallback text used when no user is attached, so logging never dereferences a
                // null User.
                return "Unknown user";
            }
            if (this.User.ActiveDirectory == null)
            {
                return this.User.Name;
            }
            else
            {
                // Produces "Name (DistinguishedName - Guid)", which identifies the directory
                // object even when display names repeat.
                return string.Format("{0} ({1} - {2})",
                    this.User.Name, this.User.ActiveDirectory.DistinguishedName, this.User.ActiveDirectory.Guid);
            }
        }

        /// <summary>
        /// Converts to detail loggable string.
        /// </summary>
        /// <returns></returns>
        public string ToDetailLogString()
        {
            if (this.User == null)
            {
                return "Unknown user";
            }
            // Starts from the one-line identity and a line break, then appends one line per
            // non-empty field. The null-User check above returns first, so ToLogString's own
            // fallback never appears inside a detail string.
            var sb = new StringBuilder(this.ToLogString());
            sb.AppendLine();
            sb.AppendLine(string.Format("Active: {0}", this.User.IsActive));
            if (!string.IsNullOrEmpty(this.User.FullName))
            {
                sb.AppendLine(string.Format("Full Name: {0}", this.User.FullName));
            }
            if (!string.IsNullOrEmpty(this.User.Description))
            {
                sb.AppendLine(string.Format("Description: {0}", this.User.Description));
            }
            if (!string.IsNullOrEmpty(this.User.Department))
            {
                sb.AppendLine(string.Format("Department: {0}", this.User.Department));
            }
            if (!string.IsNullOrEmpty(this.User.CostCenter))
            {
                sb.AppendLine(string.Format("Cost Center: {0}", this.User.CostCenter));
            }
            if (this.User.ActiveDirectory != null)
            {
                if (!string.IsNullOrEmpty(this.User.ActiveDirectory.EmployeeID))
                {
                    sb.AppendLine(string.Format("Employee ID: {0}", this.User.ActiveDirectory.EmployeeID));
                }
            }
            if (this.User.Addresses != null)
            {
                if (!string.IsNullOrEmpty(this.User.Addresses.EMail))
                {
                    sb.AppendLine(string.Format("E-Mail: {0}", this.User.Addresses.EMail));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.Mobile))
                {
                    sb.AppendLine(string.Format("Mobile: {0}", this.User.Addresses.Mobile));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.VoiceWork))
                {
                    sb.AppendLine(string.Format("Voice (Work): {0}", this.User.Addresses.VoiceWork));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.VoiceMobile))
                {
                    sb.AppendLine(string.Format("Voice (Mobile): {0}", this.User.Addresses.VoiceMobile));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.VoiceHome))
                {
                    sb.AppendLine(string.Format("Voice (Home): {0}", this.User.Addresses.VoiceHome));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.InstantMessage))
                {
                    sb.AppendLine(string.Format("IM: {0}", this.User.Addresses.InstantMessage));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.Smartphone))
                {
                    sb.AppendLine(string.Format("Smartphone: {0}", this.User.Addresses.Smartphone));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.Pager))
                {
                    sb.AppendLine(string.Format("Pager: {0}", this.User.Addresses.Pager));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.Fax))
                {
                    sb.AppendLine(string.Format("Fax: {0}", this.User.Addresses.Fax));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.InstantMessage))
                {
                    sb.AppendLine(string.Format("SIP Address: {0}", this.User.Addresses.InstantMessage));
                }
                if (!string.IsNullOrEmpty(this.User.Addresses.CiscoIpPhone))
                {
                    sb.AppendLine(string.Format("Cisco IP Phone: {0}", this.User.Addresses.CiscoIpPhone));
                }
            }
            if (this.User.Roles != null)
            {
                // Role names are listed even when the list is empty, which yields a "Roles: " line
                // with nothing after it.
                sb.AppendLine(string.Format("Roles: {0}", string.Join(", ", this.User.Roles.Select(r => r.Name))));
            }
            // Options is nullable and is printed only when it has a value.
            if (this.User.Options.HasValue)
            {
                sb.AppendLine(string.Format("Options: {0}", this.User.Options.Value));
            }
            // The error block is written only for a reason other than None, and the description is
            // written only inside that block.
            if (this.Error != ErrorReasons.None)
            {
                sb.AppendLine(string.Format("Error: {0}", this.Error));
                if (!string.IsNullOrEmpty(this.ErrorDescription))
                {
                    sb.AppendLine(string.Format("Error Description: {0}", this.ErrorDescription));
                }
            }
            // Membership names are comma-joined, and the line is omitted when Teams is null or has
            // no entries.
            if (this.Teams != null && this.Teams.Count > 0)
            {
                sb.AppendLine(string.Format("Member Of: {0}", string.Join(", ", (this.Teams.Select(m => m.Name).ToArray()))));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts to UserInfoWrapper.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <returns></returns>
        internal static UserInfoWrapper ToUserInfoWrapper(Evtaria.ActiveDirectory.Models.UserInfoWrapper wrapper)
        {
            // Null input yields null, and the new instance starts with Teams unset regardless of
            // the source.
            if (wrapper != null)
            {
                return new UserInfoWrapper()
                {
                    User = wrapper.User,
                    Error = wrapper.Error,
                    ErrorDescription = wrapper.ErrorDescription,
                    Exists = wrapper.Exists
                };
            }
            return null;
        }

        /// <summary>
        /// Converts to UserInfoWrapper.
        /// </summary>
        /// <param name="wrappers">The wrappers.</param>
        /// <returns></returns>
        internal static List<UserInfoWrapper> ToUserInfoWrapper(IEnumerable<Evtaria.ActiveDirectory.Models.UserInfoWrapper> wrappers)
        {
            var result = new List<UserInfoWrapper>();
            if (wrappers != null)
            {
                // A null element maps to a null entry rather than being dropped, so callers
                // iterating the result must check each item. A null sequence yields an empty list.
                result.AddRange(wrappers.Select(wrapper => ToUserInfoWrapper(wrapper)));
            }
            return result;
        }
    }
}
