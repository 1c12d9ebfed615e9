/*
 * Converts a directory group into a team model, with status fields that callers fill in.
 * ToTeamInfoWrapper wraps the basic conversion. ToTeamInfo copies name, description and directory
 * identity, and can also count members. LoadExtendedProperties can then replace the team name with
 * a mapped attribute, read through the extended principal type.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

using Evtaria.Models.ActiveDirectory;
using Common = Evtaria.Models.Profiles;
using Evtaria.Models.Teams;
using PersistencyModel = Evtaria.Models.Teams;

namespace Evtaria.ActiveDirectory.Models
{
    internal class TeamInfoWrapper
    {
        public ErrorReasons Error { get; set; }
        public string ErrorDescription { get; set; }
        public bool Exists { get; set; }
        public TeamADInfo Team { get; set; }

        /// <summary>
        /// Error, ErrorDescription and Exists keep their defaults (None, null, false). The member
        /// count is always requested here.
        /// </summary>
        internal static TeamInfoWrapper ToTeamInfoWrapper(GroupPrincipal groupPrincipal)
        {
            if (groupPrincipal == null)
            {
                return null;
            }
            
            return new TeamInfoWrapper { Team = ToTeamInfo(groupPrincipal, true) };
        }

        /// <summary>
        /// Does nothing unless a mapping is given and the group is a GroupPrincipalExtended. The
        /// mapped value overwrites Name, even with null when the attribute is missing or not a
        /// string, while ADName keeps the principal's own name.
        /// </summary>
        internal void LoadExtendedProperties(GroupPrincipal groupPrincipal, PropertyMappings addressMapping)
        {
            if (groupPrincipal == null || addressMapping == null)
            {
                return;
            }

            var groupExt = groupPrincipal as GroupPrincipalExtended;
            if (groupExt == null)
            {
                return;
            }

            if (Team == null)
            {
                Team = ToTeamInfo(groupPrincipal, true);
            }

            // Load extended fields
            Team.Name = groupExt.TryGetPropertyValue(addressMapping.TeamName.FieldValue) as string;

            if (Team.ActiveDirectory == null)
            {
                Team.ActiveDirectory = new ActiveDirectoryInfo();
            }
        }

        /// <summary>
        /// Name and Description are taken from the directory values and also kept in ADName and
        /// ADDescription, so later overrides of Name leave the originals available.
        /// </summary>
        internal static TeamADInfo ToTeamInfo(GroupPrincipal principal, bool bGetMemberCount)
        {
            if (principal == null)
            {
                return null;
            }
            
            var model = new TeamADInfo
            {
                // Populate team
                Name = principal.Name,
                ADName = principal.Name,
                Description = principal.Description,
                ADDescription = principal.Description
            };

            // Populate Active Directory information
            model.ActiveDirectory.Guid = principal.Guid.HasValue ? principal.Guid.Value.ToString() : null;
            model.ActiveDirectory.DistinguishedName = principal.DistinguishedName;
            model.ActiveDirectory.Name = principal.Name;

            if (bGetMemberCount)
            {
                try
                {
                    // The count is the number of values in the raw "member" attribute. Any
                    // exception while reading it, including when the underlying object is not a
                    // DirectoryEntry, sets both counts to 0.
                    var iMemberCount = (principal.GetUnderlyingObject() as DirectoryEntry).Properties[PropertyKeys.Group.Member].Count;
                    model.ActiveDirectory.MemberCount = iMemberCount;
                    model.MemberCount = iMemberCount;
                }
                catch
                {
                    model.ActiveDirectory.MemberCount = 0;
                    model.MemberCount = 0;
                }
            }

            return model;
        }
    }
}
