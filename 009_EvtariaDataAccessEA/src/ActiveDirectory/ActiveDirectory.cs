/*
 * Converts database rows for groups, subscription tags and directory objects into team and
 * directory models, and copies edited team models back onto those rows in place. A team comes from
 * a group row or a subscription tag paired with a directory object. When no tag is given, it is
 * built from the directory object alone. MembershipUpdateResult gathers the names of teams and
 * roles added or removed.
 */
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Teams;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
	public static class ActiveDirectoryInfoExtensions
	{
		/// <summary>
		/// Returns null for a null row, so callers can pass an optional directory object straight
		/// through.
		/// </summary>
		public static ActiveDirectoryInfo ToActiveDirectoryInfo(this Database.ActiveDirectoryObject activeDirectoryObject)
		{
			if (activeDirectoryObject == null)
			{
				return null;
			}
			return new ActiveDirectoryInfo()
			{
				Guid = activeDirectoryObject.Guid,
				DistinguishedName = activeDirectoryObject.DistinguishedName,
				Name = activeDirectoryObject.Name,
				Options = activeDirectoryObject.Options,
				EmployeeID = activeDirectoryObject.EmployeeID,
				MemberCount = activeDirectoryObject.SyncCount,
				SecurityId = activeDirectoryObject.SecurityID
			};
		}

		public static TeamADInfo ToTeamInfo(this Database.MMESCGROUP group,
			Database.ActiveDirectoryObject adObject,
			int memberCount,
			IEnumerable<Database.Role> roles,
			IEnumerable<Database.Tenant> tenants)
		{
			if (group == null)
			{
				return null;
			}
			// adObject may be null here; the extension returns null and the fallback below is
			// used.
			var ad = adObject.ToActiveDirectoryInfo();
			return new TeamADInfo
			{
				ID = group.ID,
				Name = group.ESCGROUP,
				ADName = group.ADNAME,
				Description = group.DESCRIPTION,
				ADDescription = group.ADDESCRIPTION,
				IsActive = group.GROUPACTIVE != null && group.GROUPACTIVE == 1,
				Roles = roles?.Select(r => r.ToRoleBasicInfo()).ToList(),
				Tenants = tenants.Select(t => t.ToTenantInfo()).ToList(),
				Options = group.OPTIONS,
				ActiveDirectory = ad ?? new ActiveDirectoryInfo { Name = group.ESCGROUP, DistinguishedName = group.DISTNAME },
				MemberCount = memberCount
			};
		}

		public static void UpdateFromTeamInfo(this Database.MMESCGROUP team, TeamADInfo teamInfo)
		{
			if (team == null || teamInfo == null) return;
			// Stores true as 1 and false as 0, matching the read in ToTeamInfo.
			team.GROUPACTIVE = System.Convert.ToInt32(teamInfo.IsActive);
			team.ESCGROUP = teamInfo.Name;
			team.ADNAME = teamInfo.ADName;
			team.DESCRIPTION = teamInfo.Description;
			team.ADDESCRIPTION = teamInfo.ADDescription;
			// Requires teamInfo.ActiveDirectory to be non-null.
			team.DISTNAME = teamInfo.ActiveDirectory.DistinguishedName;
			// The single ROLE column is always cleared.
			team.ROLE = null;
			team.OPTIONS = teamInfo.Options;
		}

		public static TeamADInfo ToTeamInfo(this Database.ActiveDirectoryObject adObject,
			Database.SubscriptionTag feed,
			int memberCount,
			IEnumerable<Database.Role> roles,
			IEnumerable<Database.Tenant> tenants)
		{
			if (adObject == null)
			{
				return null;
			}
			if (feed == null)
			{
				// The fallback overload ignores memberCount and uses the directory object's
				// SyncCount instead.
				return adObject.ToTeamInfo(roles, tenants);
			}
			var ad = adObject.ToActiveDirectoryInfo();
			return new TeamADInfo
			{
				ID = feed.ID,
				Name = feed.Name,
				ADName = adObject.Name,
				Description = feed.Description,
				ADDescription = feed.ADDescription,
				Roles = roles?.Select(r => r.ToRoleBasicInfo()).ToList(),
				Tenants = tenants.Select(t => t.ToTenantInfo()).ToList(),
				Options = feed.Options ?? 0,
				ActiveDirectory = ad,
				MemberCount = memberCount
			};
		}

		public static void UpdateFromTeamInfo(this Database.SubscriptionTag feed, TeamADInfo teamInfo)
		{
			if (feed == null || teamInfo == null) return;
			feed.Name = teamInfo.Name;
			feed.ADName = teamInfo.ADName;
			feed.Description = teamInfo.Description;
			feed.ADDescription = teamInfo.ADDescription;
			feed.Description = teamInfo.Description;
			// Defaults IsPublic only when unset, so an existing value is kept.
			if (feed.IsPublic == null) feed.IsPublic = false;
			feed.Options = teamInfo.Options;
		}

		public static TeamADInfo ToTeamInfo(this Database.ActiveDirectoryObject adObject,
			IEnumerable<Database.Role> roles,
			IEnumerable<Database.Tenant> tenants)
		{
			if (adObject == null)
			{
				return null;
			}
			var ad = adObject.ToActiveDirectoryInfo();
			// ID is 0 and both names come from the directory object; unlike the other overloads,
			// roles must be non-null here.
			return new TeamADInfo 
			{
				ID = 0,
				Name = adObject.Name,
				ADName = adObject.Name,
				Roles = roles.Select(r => r.ToRoleBasicInfo()).ToList(),
				Tenants = tenants.Select(t => t.ToTenantInfo()).ToList(),
				Options = adObject.Options,
				ActiveDirectory = ad,
				MemberCount = adObject.SyncCount
			};
		}
	}

	public class MembershipUpdateResult
	{
		public List<string> TeamsAdded { get; private set; }
		public List<string> TeamsRemoved { get; private set; }
		public List<string> RolesAdded { get; private set; }
		public List<string> RolesRemoved { get; private set; }

		/// <summary>
		/// Each list is created up front, so callers can add names without null checks, and the
		/// setters cannot replace them.
		/// </summary>
		public MembershipUpdateResult()
		{
			TeamsAdded = new List<string>();
			TeamsRemoved = new List<string>();
			RolesAdded = new List<string>();
			RolesRemoved = new List<string>();
		}
	}
}
