using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evtaria.Models.CloudTeams;

namespace Evtaria.DataAccess.EA.CloudTeams
{
	public class CloudTeamsDataManager : BaseDataManager
	{
		/// <summary>
		/// The cloud teams a user sees in a scope. Given tenant ids decide alone; otherwise System
		/// gives every cloud team, Tenant those of the user's tenants, and any other scope none.
		/// </summary>
		public static IQueryable<CloudTeam> GetCloudTeamsQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA, int[] tenantIds)
		{
			if (tenantIds != null && tenantIds.Any())
			{
				return from c in context.CloudTeams
					   join tid in TenantDataManager.QueryEntityIdsOfTenants(context, EntityTypes.CloudTeam, tenantIds)
					   on c.ID equals tid
					   select c;
			}

			switch (scope)
			{
				case ScopeTypes.System:
					return context.CloudTeams;
				case ScopeTypes.Tenant:
					return from c in context.CloudTeams
						   join t in context.fn_GetEntityIdsOfSameTenant(userId, (int)EntityTypes.User, (int)EntityTypes.CloudTeam)
						   on c.ID equals t.EntityID
						   select c;
				default:
					return context.CloudTeams.Where(c => false);
			}
		}

		private const string KEY_VALUE_COMPONENT = "CloudTeams";

		/// <summary>
		/// Every cloud team with its configurations, one per server.
		/// </summary>
		public static List<CloudTeamInfo> GetCloudTeams()
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeams.ToList().Select(c => c.ToCloudTeamInfo()).ToList();
			}
		}

		public static CloudTeamInfo GetCloudTeam(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeams.FirstOrDefault(c => c.ID == teamId)?.ToCloudTeamInfo();
			}
		}

		/// <summary>
		/// The cloud team that a policy names as its destination: by name, or by external id.
		/// </summary>
		public static CloudTeamInfo GetCloudTeam(string strNameOrExternalId)
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeams.FirstOrDefault(c => !c.Deleted && (c.Name == strNameOrExternalId || c.ExternalID == strNameOrExternalId))?.ToCloudTeamInfo();
			}
		}

		/// <summary>
		/// The id of the cloud team, by name or external id; 0 when there is none.
		/// </summary>
		public static int GetCloudTeamId(string strNameOrExternalId)
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeams.Where(c => !c.Deleted && (c.Name == strNameOrExternalId || c.ExternalID == strNameOrExternalId)).Select(c => c.ID).FirstOrDefault();
			}
		}

		public static string GetCloudTeamName(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeams.Where(c => c.ID == teamId).Select(c => c.Name).FirstOrDefault();
			}
		}

		public static bool CheckCloudTeamExists(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeams.Any(c => c.ID == teamId && !c.Deleted);
			}
		}

		/// <summary>
		/// False when there is no team of the ID.
		/// </summary>
		public static bool UpdateCloudTeam(CloudTeamInfo cloudTeamInfo)
		{
			using (var dataContext = GetDataContext())
			{
				var cloudTeam = dataContext.CloudTeams.FirstOrDefault(c => c.ID == cloudTeamInfo.Id);
				if (cloudTeam == null)
					return false;

				cloudTeam.Update(cloudTeamInfo);
				dataContext.SubmitChanges();
				return true;
			}
		}

		/// <summary>
		/// The teams with their configuration for the server, deleted ones left out.
		/// </summary>
		public static List<CloudTeamLocalInfo> GetCloudTeams(int serverId)
		{
			return GetCloudTeams().Where(t => !t.Deleted).Select(t => t.ToCloudTeamLocalInfo(serverId)).ToList();
		}

		/// <summary>
		/// Stores new teams (giving them their ID) and writes the changes of linked ones.
		/// </summary>
		public static void AddOrUpdateCloudTeams(List<CloudTeamInfo> cloudTeamInfos)
		{
			using (var dataContext = GetDataContext())
			{
				var added = new List<KeyValuePair<CloudTeamInfo, CloudTeam>>();
				foreach (var info in cloudTeamInfos)
				{
					var cloudTeam = info.Id > 0 ? dataContext.CloudTeams.FirstOrDefault(c => c.ID == info.Id) : null;
					if (cloudTeam == null)
					{
						cloudTeam = info.ToCloudTeam();
						dataContext.CloudTeams.InsertOnSubmit(cloudTeam);
						added.Add(new KeyValuePair<CloudTeamInfo, CloudTeam>(info, cloudTeam));
					}
					else
					{
						cloudTeam.Update(info);
					}
				}
				dataContext.SubmitChanges();
				foreach (var pair in added)
					pair.Key.Id = pair.Value.ID;
			}
		}

		/// <summary>
		/// Marks the team deleted and keeps its record; false when there is none of the ID.
		/// </summary>
		public static bool MarkCloudTeamAsDeleted(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				var cloudTeam = dataContext.CloudTeams.FirstOrDefault(c => c.ID == teamId);
				if (cloudTeam == null)
					return false;

				cloudTeam.Deleted = true;
				dataContext.SubmitChanges();
				return true;
			}
		}

		public static void MarkCloudTeamsAsDeleted(List<int> teamIds)
		{
			foreach (int teamId in teamIds)
				MarkCloudTeamAsDeleted(teamId);
		}

		/// <summary>
		/// Whether a team that is not deleted has the name (in any case), the excluded one aside.
		/// </summary>
		public static bool CloudTeamNameExists(string teamName, int? excludeTeamId)
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeams.ToList().Any(c => !c.Deleted && c.ID != excludeTeamId && string.Equals(c.Name, teamName, StringComparison.InvariantCultureIgnoreCase));
			}
		}

		/// <summary>
		/// Writes the team's status into its configuration for the server.
		/// </summary>
		public static void UpdateCloudTeamStatus(CloudTeamLocalInfo team, int serverId)
		{
			using (var dataContext = GetDataContext())
			{
				var config = dataContext.GetTable<CloudTeamConfiguration>().FirstOrDefault(c => c.TeamID == team.Id && c.ServerID == serverId);
				if (config == null)
					return;

				config.StatusCode = (int)team.StatusCode;
				config.LastUpdate = DateTime.UtcNow;
				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Deletes the team with its configurations, alerts and user assignments.
		/// </summary>
		public static void DeleteCloudTeam(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				var cloudTeam = dataContext.CloudTeams.FirstOrDefault(c => c.ID == teamId);
				if (cloudTeam == null)
					return;

				dataContext.GetTable<CloudTeamConfiguration>().DeleteAllOnSubmit(dataContext.GetTable<CloudTeamConfiguration>().Where(c => c.TeamID == teamId));
				dataContext.CloudTeamAlerts.DeleteAllOnSubmit(dataContext.CloudTeamAlerts.Where(a => a.TeamID == teamId));
				dataContext.CloudTeamUsers.DeleteAllOnSubmit(dataContext.CloudTeamUsers.Where(u => u.TeamID == teamId));
				dataContext.CloudTeams.DeleteOnSubmit(cloudTeam);
				dataContext.SubmitChanges();
			}
		}

		// The times of a team's last API access, user import and modified alert are kept as
		// key/values of the team.
		public static DateTime? GetLastApiAccess(int teamId) => GetTeamTimestamp(teamId, "LastApiAccess");
		public static bool UpdateLastApiAccess(int teamId, DateTime value) => UpdateTeamTimestamp(teamId, "LastApiAccess", value);
		public static DateTime? GetLastUserImport(int teamId) => GetTeamTimestamp(teamId, "LastUserImport");
		public static bool UpdateLastUserImport(int teamId, DateTime value) => UpdateTeamTimestamp(teamId, "LastUserImport", value);
		public static DateTime? GetLastModifiedAlert(int teamId) => GetTeamTimestamp(teamId, "LastModifiedAlert");
		public static bool UpdateLastModifiedAlert(int teamId, DateTime value) => UpdateTeamTimestamp(teamId, "LastModifiedAlert", value);

		private static DateTime? GetTeamTimestamp(int teamId, string strType)
		{
			string strValue = KeyValueCollectionManager.GetValueString(KEY_VALUE_COMPONENT, teamId.ToString(), strType);
			DateTime value;
			if (strValue == null || !DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value))
				return null;
			return value;
		}

		private static bool UpdateTeamTimestamp(int teamId, string strType, DateTime value)
		{
			KeyValueCollectionManager.UpdateValue(KEY_VALUE_COMPONENT, teamId.ToString(), strType, value.ToString("o", CultureInfo.InvariantCulture));
			return true;
		}
	}
}
