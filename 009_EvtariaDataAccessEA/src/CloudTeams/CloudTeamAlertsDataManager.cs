/*
 * Reads and writes cloud team alert rows, opening a fresh data context from the base class in each
 * method and disposing it on return. Existing alerts are found by AlertID rather than by row ID.
 * The add-or-update method inserts a row when no alert matches and otherwise edits it, then copies
 * the row ID back into the caller's info. The status update and single delete return false when no
 * alert matches.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.CloudTeams;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.CloudTeams
{
	public class CloudTeamAlertsDataManager : BaseDataManager
	{
		public static List<CloudTeamAlertInfo> GetCloudTeamAlerts()
		{
			using (var dataContext = GetDataContext())
			{
				return
					dataContext.CloudTeamAlerts
						.Select(c => c.ToCloudTeamAlertInfo(null))
						.ToList();
			}
		}

		/// <summary>
		/// The team's alerts whose status is one of the given (bInStatuses true) or none of them
		/// (false).
		/// </summary>
		public static List<CloudTeamAlertInfo> GetCloudTeamAlerts(int teamId, bool bInStatuses, params AlertStatus[] statuses)
		{
			// Statuses become ints so the query can compare them with the stored Status column.
			// With no statuses, bInStatuses true returns nothing and false returns every alert of
			// the team.
			var nStatuses = statuses.Select(s => (int)s).ToList();
			using (var dataContext = GetDataContext())
			{
				return
					dataContext.CloudTeamAlerts
						.Where(c => c.TeamID == teamId && nStatuses.Contains(c.Status) == bInStatuses)
						.ToList()
						.Select(c => c.ToCloudTeamAlertInfo(null))
						.ToList();
			}
		}

		public static void AddOrUpdateCloudTeamAlert(CloudTeamAlertInfo alertInfo)
		{
			using (var dataContext = GetDataContext())
			{
				var alerts = dataContext.CloudTeamAlerts.Where(c => c.AlertID == alertInfo.AlertId);
				var alert = alerts.FirstOrDefault();

				if (alert == null)
				{
					alert = alertInfo.ToCloudTeamAlert();
					dataContext.CloudTeamAlerts.InsertOnSubmit(alert);
				}
				else
					alert.Update(alertInfo);

				dataContext.SubmitChanges();
				// A new row's ID is only known after SubmitChanges, so this copy has to come after
				// it.
				alertInfo.Id = alert.ID;
			}
		}

		public static bool UpdateCloudTeamAlertStatus(CloudTeamAlertInfo alertInfo)
		{
			using (var dataContext = GetDataContext())
			{
				var alert = dataContext.CloudTeamAlerts.Where(c => c.AlertID == alertInfo.AlertId).FirstOrDefault();
				if (alert == null)
					return false;

				// Only these three fields change, and the rest of the row keeps its stored values.
				alert.LastUpdate = alertInfo.LastUpdate;
				alert.Status = (int)alertInfo.Status;
				alert.ExternalStatus = alertInfo.ExternalStatus;

				dataContext.SubmitChanges();
				return true;
			}
		}

		public static bool DeleteCloudTeamAlert(int alertId)
		{
			using (var dataContext = GetDataContext())
			{
				var alert = dataContext.CloudTeamAlerts.Where(c => c.AlertID == alertId).FirstOrDefault();
				if (alert == null)
					return false;

				dataContext.CloudTeamAlerts.DeleteOnSubmit(alert);
				dataContext.SubmitChanges();

				return true;
			}
		}

		public static void DeleteCloudTeamAlerts(List<int> alertIds)
		{
			using (var dataContext = GetDataContext())
			{
				var alerts = dataContext.CloudTeamAlerts.Where(c => alertIds.Contains(c.AlertID)).ToList();
				// When no alert matches, nothing is submitted, so an empty id list is a no-op.
				if (alerts.Any())
				{
					dataContext.CloudTeamAlerts.DeleteAllOnSubmit(alerts);
					dataContext.SubmitChanges();
				}
			}
		}
	}
}
