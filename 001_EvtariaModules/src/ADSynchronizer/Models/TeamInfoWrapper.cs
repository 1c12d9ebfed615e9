using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.ActiveDirectory.Models;
using Evtaria.Models.Profiles;

namespace Evtaria.Modules.ADSynchronizer.Models
{
    /// <summary>
    /// Wraps a directory team with its sync status. It splits teams into subscription-only and
    /// normal by the role types they hold.
    /// </summary>
    internal class TeamInfoWrapper
    {
        #region Properties.

        /// <summary>
        /// Gets or sets the team.
        /// </summary>
        /// <value>The team.</value>
        public Evtaria.Models.Teams.TeamADInfo Team { get; set; }

        /// <summary>
        /// Gets a value indicating whether [is filter team].
        /// </summary>
        /// <value><c>true</c> if [is filter team]; otherwise, <c>false</c>.</value>
        public bool IsSubscriptionTeam
        {
            get
            {
                // A team with no roles counts as neither subscription nor normal. With at least
                // one role, exactly one of IsSubscriptionTeam and IsNormalTeam is true.
                return Team != null && Team.Roles != null && Team.Roles.Count > 0 && Team.Roles.All(r => r.Type == Evtaria.Models.AccessControl.RoleTypes.SubscriptionUser);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is normal team.
        /// </summary>
        /// <value><c>true</c> if this instance is normal team; otherwise, <c>false</c>.</value>
        public bool IsNormalTeam
        {
            get
            {
                // A single role that is not SubscriptionMailUser makes the team normal, even when
                // other roles are subscription roles.
                return Team != null && Team.Roles != null && Team.Roles.Count > 0 && Team.Roles.Any(r => r.Type != Evtaria.Models.AccessControl.RoleTypes.SubscriptionUser);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance exists.
        /// </summary>
        /// <value><c>true</c> if this instance exists; otherwise, <c>false</c>.</value>
        public bool Exists { get; set; }


        /// <summary>
        /// Gets a value indicating whether this instance has a error.
        /// </summary>
        /// <value><c>true</c> if this instance has a error; otherwise, <c>false</c>.</value>
        public bool Error { get; set; }

        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        /// <value>The error description.</value>
        public string ErrorDescription { get; set; }
        #endregion

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Equality holds when either the directory Guid or the DistinguishedName matches, so a
            // renamed team or one that was re-created elsewhere still compares equal. This test is
            // not transitive. It assumes Team and Team.ActiveDirectory are set on both sides.
            // GetHashCode is not overridden, so hash-based collections will not use this equality.
            if (obj == null)
            {
                return false;
            }

            var w = obj as TeamInfoWrapper;
            return w != null && (w.Team.ActiveDirectory.Guid == this.Team.ActiveDirectory.Guid ||
                w.Team.ActiveDirectory.DistinguishedName == this.Team.ActiveDirectory.DistinguishedName);
        }

        /// <summary>
        /// Converts to TeamInfoWrapper.
        /// </summary>
        /// <param name="teamInfo">The team information.</param>
        /// <returns></returns>
        internal static TeamInfoWrapper ToTeamInfoWrapper(Evtaria.Models.Teams.TeamADInfo teamInfo)
        {
            // A null input maps to null rather than to a wrapper with an empty Team.
            if (teamInfo != null)
            {
                return new TeamInfoWrapper()
                {
                    Team = teamInfo
                };
            }
            return null;
        }

        /// <summary>
        /// Converts to TeamInfoWrapper.
        /// </summary>
        /// <param name="teamInfos">The team informations.</param>
        /// <returns></returns>
        internal static List<TeamInfoWrapper> ToTeamInfoWrapper(IEnumerable<Evtaria.Models.Teams.TeamADInfo> teamInfos)
        {
            var result = new List<TeamInfoWrapper>();
            if (teamInfos != null)
            {
                // Null entries in the input become null entries in the list; they are not removed.
                result.AddRange(teamInfos.Select(teamInfo => ToTeamInfoWrapper(teamInfo)));
            }
            return result;
        }

        /// <summary>
        /// Returns a placeholder instead of throwing, so log lines can be written even before Team
        /// is assigned.
        /// </summary>
        public override string ToString()
        {
            if (Team == null)
            {
                return "Team==null";
            }
            return Team.ToString();
        }
    }
}
