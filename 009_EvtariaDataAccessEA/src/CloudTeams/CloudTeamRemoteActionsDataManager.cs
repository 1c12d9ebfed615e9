/*
 * Maps cloud team remote action and job rows to and from their info models, and offers static
 * queries and writes over them that each use their own data context. Both row-building paths go
 * through Update, so new and edited rows follow the same field rules. Actions carry a CRUD status
 * of None, New, Modified or Deleted. The batch upsert and the soft delete set that status, and the
 * list, basics and count queries filter on it. A job's reported status comes from its linked
 * remote job, then from the matching history row, and only then from the job's own stored value.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models.CloudTeams;
using Evtaria.Models.Common;
using Evtaria.Models.RemoteActions;
using System;
using System.Collections.Generic;
using System.Linq;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace Evtaria.DataAccess.EA.CloudTeams
{
	public static class CloudTeamRemoteActionsExtensions
	{
		public static CloudTeamRemoteActionInfo ToCloudTeamRemoteActionInfo(this CloudTeamRemoteAction action)
		{
			return new CloudTeamRemoteActionInfo
			{
				Id = action.ID,
				TeamId = action.TeamID,
				RemoteActionId = action.RemoteActionID,
				Name = action.Name,
				CrudStatus = EnumHelper.ParseToEnum(action.CrudStatus, CloudTeamRemoteActionCrudStatus.None),
				ExternalId = action.ExternalID,
				LastUpdate = action.LastUpdate,
				Options = action.Options,
				RemoteAction = action.RemoteAction?.ToRemoteActionInfo()
			};
		}

		public static CloudTeamRemoteAction ToCloudTeamRemoteAction(this CloudTeamRemoteActionInfo actionInfo)
		{
			var action = new CloudTeamRemoteAction();
			action.Update(actionInfo);
			return action;
		}

		public static void Update(this CloudTeamRemoteAction action, CloudTeamRemoteActionInfo actionInfo)
		{
			action.TeamID = actionInfo.TeamId;
			action.RemoteActionID = actionInfo.RemoteActionId;
			action.CrudStatus = (int)actionInfo.CrudStatus;
			action.Name = actionInfo.Name;
			// A null or empty ExternalId leaves the stored ExternalID as it is, so an update that
			// lacks one keeps the id already saved.
			if (!string.IsNullOrEmpty(actionInfo.ExternalId))
				action.ExternalID = actionInfo.ExternalId;
			action.LastUpdate = actionInfo.LastUpdate;
			action.Options = actionInfo.Options;
		}

		public static CloudTeamRemoteJobInfo ToCloudTeamRemoteJobInfo(this CloudTeamRemoteJob job, RemoteJob remoteJob, RemoteJobsHistory remoteJobsHistory)
		{
			var actionInfo = new CloudTeamRemoteJobInfo
			{
				Id = job.ID,
				CloudTeamRemoteActionId = job.CloudTeamRemoteActionID,
				RemoteJobId = job.RemoteJobID,
				Status = EnumHelper.ParseToEnum(remoteJob?.Status ?? remoteJobsHistory?.Status ?? job.Status, RemoteJobStatus.Ready),
				ExternalStatus = EnumHelper.ParseToEnum(job.ExternalStatus, RemoteJobStatus.Ready),
				ExternalId = job.ExternalID,
				LastUpdate = job.LastUpdate,
				Options = job.Options,
				RemoteJob = remoteJob?.ToRemoteJobInfo() ?? remoteJobsHistory?.ToRemoteJobInfo()
			};
			// The parent action is read through the job's navigation property and converted as
			// well.
			actionInfo.CloudTeamRemoteAction = job.CloudTeamRemoteAction.ToCloudTeamRemoteActionInfo();
			return actionInfo;
		}

		public static CloudTeamRemoteJob ToCloudTeamRemoteJob(this CloudTeamRemoteJobInfo jobInfo)
		{
			var job = new CloudTeamRemoteJob();
			job.Update(jobInfo);
			return job;
		}

		public static void Update(this CloudTeamRemoteJob job, CloudTeamRemoteJobInfo jobInfo)
		{
			job.CloudTeamRemoteActionID = jobInfo.CloudTeamRemoteActionId;
			job.RemoteJobID = jobInfo.RemoteJobId;
			job.Status = (int)jobInfo.Status;
			job.ExternalStatus = (int)jobInfo.ExternalStatus;
			// Unlike the action Update, this overwrites ExternalID even when the new value is null
			// or empty.
			job.ExternalID = jobInfo.ExternalId;
			job.LastUpdate = jobInfo.LastUpdate;
			job.Options = jobInfo.Options;
		}
	}

	public class CloudTeamRemoteActionsDataManager : BaseDataManager
	{
		public static List<CloudTeamRemoteActionInfo> GetCloudTeamRemoteActions(int teamId, bool modifiedOnly = false)
		{
			using (var dataContext = GetDataContext())
			{
				// With modifiedOnly, a row qualifies if its CrudStatus is anything but None or if
				// it has no linked RemoteActionID.
				return
					(modifiedOnly ? 
					dataContext.CloudTeamRemoteActions.Where(ra => ra.TeamID == teamId && (ra.CrudStatus != (int)CloudTeamRemoteActionCrudStatus.None || ra.RemoteActionID == null)) :
					dataContext.CloudTeamRemoteActions.Where(ra => ra.TeamID == teamId))
						.Select(a => a.ToCloudTeamRemoteActionInfo()).ToList();
			}
		}

		public static CloudTeamRemoteActionInfo GetCloudTeamRemoteAction(int id)
		{
			using (var dataContext = GetDataContext())
			{
				return
					dataContext
					.CloudTeamRemoteActions
					.Where(ra => ra.ID == id)
					.Select(ra => ra.ToCloudTeamRemoteActionInfo())
					.FirstOrDefault();
			}
		}

		public static void AddOrUpdateCloudTeamRemoteAction(CloudTeamRemoteActionInfo actionInfo)
		{
			using (var dataContext = GetDataContext())
			{
				// && binds tighter than ||, so a row matches on its ID or on the same team plus
				// remote action pair. An info whose Id matches no row still updates that team's
				// existing row for the remote action.
				var actions = dataContext.CloudTeamRemoteActions.Where(ra => ra.ID == actionInfo.Id || ra.TeamID == actionInfo.TeamId && ra.RemoteActionID == actionInfo.RemoteActionId);
				var action = actions.FirstOrDefault();

				if (action == null)
				{
					action = actionInfo.ToCloudTeamRemoteAction();
					dataContext.CloudTeamRemoteActions.InsertOnSubmit(action);
				}
				else
					action.Update(actionInfo);

				dataContext.SubmitChanges();
				actionInfo.Id = action.ID;
			}
		}

		public static void AddOrUpdateCloudTeamRemoteActions(List<CloudTeamRemoteActionInfo> actionInfos, bool setCrudStatus = false)
		{
			using (var dataContext = GetDataContext())
			{
				foreach (var actionInfo in actionInfos)
				{
					var actions = dataContext.CloudTeamRemoteActions.Where(ra => ra.ID == actionInfo.Id || ra.TeamID == actionInfo.TeamId && ra.RemoteActionID == actionInfo.RemoteActionId);
					var action = actions.FirstOrDefault();

					if (action == null)
					{
						action = actionInfo.ToCloudTeamRemoteAction();

						// setCrudStatus overrides the CrudStatus copied from the info: New on
						// insert and Modified on update.
						if (setCrudStatus)
							action.CrudStatus = (int)CloudTeamRemoteActionCrudStatus.New;

						dataContext.CloudTeamRemoteActions.InsertOnSubmit(action);
					}
					else
					{
						action.Update(actionInfo);

						if (setCrudStatus)
							action.CrudStatus = (int)CloudTeamRemoteActionCrudStatus.Modified;
					}

					// The submit happens inside the loop. Each item's generated ID is therefore
					// available at once, and a later item with the same team and remote action
					// finds the row just inserted instead of adding a second one. Items submitted
					// before a failure stay saved.
					dataContext.SubmitChanges();
					actionInfo.Id = action.ID;
				}
			} 
		}

		public static bool DeleteCloudTeamRemoteAction(int id)
		{
			using (var dataContext = GetDataContext())
			{
				var action = dataContext.CloudTeamRemoteActions.Where(ra => ra.ID == id).FirstOrDefault();
				if (action == null)
					return false;

				dataContext.CloudTeamRemoteActions.DeleteOnSubmit(action);
				dataContext.SubmitChanges();

				return true;
			}
		}

		public static void MarkCloudTeamRemoteActionsAsDeleted(List<int> ids)
		{
			using (var dataContext = GetDataContext())
			{
				// This is a soft delete, so rows are kept and only flagged. Rows already flagged
				// Deleted are skipped, so their LastUpdate is not moved.
				var actions = dataContext.CloudTeamRemoteActions.Where(ra => ids.Contains(ra.ID) && ra.CrudStatus != (int)CloudTeamRemoteActionCrudStatus.Deleted).ToList();
				if (actions.Any())
				{
					foreach (var action in actions)
					{
						action.CrudStatus = (int)CloudTeamRemoteActionCrudStatus.Deleted;
						action.LastUpdate = DateTime.UtcNow;
					}
					dataContext.SubmitChanges();
				}
			}
		}

		public static void DeleteCloudTeamRemoteActions(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				// This is a hard delete of every action of the team, whatever its CrudStatus.
				var actions = dataContext.CloudTeamRemoteActions.Where(ra => ra.TeamID == teamId).ToList();
				if (actions.Any())
				{
					dataContext.CloudTeamRemoteActions.DeleteAllOnSubmit(actions);
					dataContext.SubmitChanges();
				}
			}
		}

		public static void CreateCloudTeamRemoteJob(CloudTeamRemoteJobInfo jobInfo)
		{
			using (var dataContext = GetDataContext())
			{
				var job = jobInfo.ToCloudTeamRemoteJob();
				dataContext.CloudTeamRemoteJobs.InsertOnSubmit(job);
				dataContext.SubmitChanges();

				// Copies the generated ID and the stored RemoteJobID back into the caller's info.
				// jobInfo.RemoteJob must be non-null here.
				jobInfo.Id = job.ID;
				jobInfo.RemoteJobId = job.RemoteJobID;
				jobInfo.RemoteJob.Id = job.RemoteJobID;
			}
		}

		public static bool UpdateCloudTeamRemoteJobExternalStatus(CloudTeamRemoteJobInfo jobInfo)
		{
			using (var dataContext = GetDataContext())
			{
				var job = dataContext.CloudTeamRemoteJobs.Where(j => j.ID == jobInfo.Id).FirstOrDefault();
				if (job == null)
					return false;

				// Only LastUpdate, ExternalStatus and Status are written, and the other job fields
				// stay as stored.
				job.LastUpdate = jobInfo.LastUpdate;
				job.ExternalStatus = (int)jobInfo.ExternalStatus;
				job.Status = (int)jobInfo.Status;

				dataContext.SubmitChanges();
				return true;
			}
		}

		/// <summary>
		/// The jobs of the team's actions; with changedOnly, those whose local status differs from
		/// the status last reported to the cloud.
		/// </summary>
		public static List<CloudTeamRemoteJobInfo> GetCloudTeamRemoteJobsForTeam(int teamId, bool changedOnly)
		{
			using (var dataContext = GetDataContext())
			{
				return dataContext.CloudTeamRemoteJobs
					.Where(j => j.CloudTeamRemoteAction.TeamID == teamId)
					.ToList()
					.Select(j => j.ToCloudTeamRemoteJobInfo(dataContext.RemoteJobs.FirstOrDefault(r => r.ID == j.RemoteJobID), dataContext.RemoteJobsHistories.FirstOrDefault(h => h.ID == j.RemoteJobID)))
					.Where(j => !changedOnly || j.Status != j.ExternalStatus)
					.ToList();
			}
		}

		public static CloudTeamRemoteJobInfo GetCloudTeamRemoteJobByExternalId(int cloudTeamRemoteActionId, string externalId)
		{
			using (var dataContext = GetDataContext())
			{
				// Returns null when nothing matches, or the first match if several jobs share the
				// external id.
				var job = dataContext.CloudTeamRemoteJobs.FirstOrDefault(j => j.CloudTeamRemoteActionID == cloudTeamRemoteActionId && j.ExternalID == externalId);
				if (job == null)
					return null;

				return job.ToCloudTeamRemoteJobInfo(dataContext.RemoteJobs.FirstOrDefault(r => r.ID == job.RemoteJobID), dataContext.RemoteJobsHistories.FirstOrDefault(h => h.ID == job.RemoteJobID));
			}
		}

		public static bool DeleteCloudTeamRemoteJob(int id)
		{
			using (var dataContext = GetDataContext())
			{
				var job = dataContext.CloudTeamRemoteJobs.Where(j => j.ID == id).FirstOrDefault();
				if (job == null)
					return false;

				dataContext.CloudTeamRemoteJobs.DeleteOnSubmit(job);
				dataContext.SubmitChanges();

				return true;
			}
		}

		public static List<CloudTeamRemoteActionBasic> GetCloudTeamRemoteActionBasics(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				// Keeps actions that are not flagged Deleted and that link to a remote action,
				// which is the same set the count method below counts. Name falls back to the
				// action's own Name when RemoteAction is null, and the list is sorted by that
				// name.
				return dataContext.CloudTeamRemoteActions
					.Where(ca => ca.TeamID == teamId && ca.CrudStatus != (int)CloudTeamRemoteActionCrudStatus.Deleted && ca.RemoteActionID != null)
					.Select(ca => new CloudTeamRemoteActionBasic
					{
						Id = ca.ID,
						RemoteActionId = ca.RemoteActionID,
						Name = ca.RemoteAction == null ? ca.Name : ca.RemoteAction.Name,
						Description = ca.RemoteAction == null ? null : ca.RemoteAction.Description,
						Tags = ca.RemoteAction.RemoteActionTags.Select(t => t.Tag.Name).ToList()
					})
					.OrderBy(a => a.Name)
					.ToList();
			}
		}

		public static int GetValidCloudTeamRemoteActionsCount(int teamId)
		{
			using (var dataContext = GetDataContext())
			{
				// Must keep the same filter as GetCloudTeamRemoteActionBasics so that the count
				// matches that list's length.
				return dataContext.CloudTeamRemoteActions
					.Where(ca => ca.TeamID == teamId && ca.CrudStatus != (int)CloudTeamRemoteActionCrudStatus.Deleted && ca.RemoteActionID != null)
					.Count();
			}
		}
	}
}
