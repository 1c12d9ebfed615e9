/*
 * Reads and changes remote actions, their definitions, their tags and their job history through
 * short-lived data contexts. Tag queries are built on the scoped action query from
 * GetRemoteActionsQuery, and job history queries are built on GetJobHistoryQuery, which picks a
 * base query by scope; filters, ordering and paging are added on top of these. Most readers run
 * through ExecuteNonTableLocking with a value of 180, which the closed-job methods name
 * timeOutSeconds. Methods that return entities eager-load the related rows their callers read,
 * because each context is disposed before the method returns.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Resources;
using System.Transactions;
using Evtaria.Common.Resources;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Tags;
using Evtaria.Models.AccessControl;
using Evtaria.Models.RemoteActions;
using Evtaria.Models.Tags;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using TagTypes = Evtaria.DataAccess.EA.Tags.TagTypes;

namespace Evtaria.DataAccess.EA.RemoteActions
{
	public partial class ActionDataManager : BaseDataManager
	{
		/// <summary>
		/// Sets both the creator profile ID and its display name on one action; an unknown ID
		/// returns without any change or error.
		/// </summary>
		public static void SetRemoteActionCreator(int nActionId, int nProfileId, string strProfName)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				RemoteAction action = (from ra in dataContext.RemoteActions
									   where ra.ID == nActionId
									   select ra).FirstOrDefault();
				if (action == null) return;
				action.CreatedBy = nProfileId;
				action.CreatedByProfName = strProfName;
				dataContext.SubmitChanges();
			}
		}

		public static RemoteActionActivationResult ActivateRemoteActions(int nUserID, List<int> listActionIDs)
		{
			return ChangeRemoteActionsActiveState(nUserID, listActionIDs, true);
		}

		public static RemoteActionActivationResult DeactivateRemoteActions(int nUserID, List<int> listActionIDs)
		{
			return ChangeRemoteActionsActiveState(nUserID, listActionIDs, false);
		}

		/// <summary>
		/// For activation, actions already Active or Invalid are counted as changed but keep their
		/// status. Every other matched action is counted as an inactive changeable action and gets
		/// its new status. For deactivation every matched action, Invalid ones included, is set to
		/// Inactive. Example: activating IDs 1, 2 and 3, which are Active, Inactive and Invalid,
		/// gives Changeable 3, Changed 3, InactiveChangeable 1 and InactiveChanged 1, and only
		/// action 2 changes. IDs with no row are not counted.
		/// </summary>
		private static RemoteActionActivationResult ChangeRemoteActionsActiveState(int nUserID, List<int> listActionIDs, bool bActivate)
		{
			RemoteActionActivationResult resultRemoteActionActivation = new RemoteActionActivationResult();

			using (MMEADataContext dataContext = GetDataContext())
			{
				// The query runs lazily inside the scope. If SubmitChanges throws, Complete is
				// never reached and the scope rolls back when it is disposed.
				using (TransactionScope tc = new TransactionScope())
				{
					foreach (RemoteAction remoteAction in dataContext.RemoteActions.Where(ra => listActionIDs.Contains(ra.ID)))
					{
						resultRemoteActionActivation.ChangeableRemoteActionCount++;
						if ((bActivate && (remoteAction.ActionStatus == RemoteActionStatus.Active || remoteAction.ActionStatus == RemoteActionStatus.Invalid)))
						{
							resultRemoteActionActivation.ChangedCount++;
							continue;
						}

						resultRemoteActionActivation.InactiveChangeableRemoteActionCount++;

						if (bActivate)
						{
							resultRemoteActionActivation.InactiveChangedRemoteActionCount++;
						}

						resultRemoteActionActivation.ChangedCount++;

						remoteAction.ActionStatus = (bActivate ? RemoteActionStatus.Active : RemoteActionStatus.Inactive);
					}

					dataContext.SubmitChanges();
					tc.Complete();
				}
			}

			return resultRemoteActionActivation;
		}

		/// <summary>
		/// The match on the old value is exact, so definitions whose service text differs only
		/// slightly are left as they are.
		/// </summary>
		public static void UpdateModuleServiceInDefinitions(string strModuleServiceOld, string strModuleServiceNew)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				foreach (RemoteActionDefinition remoteActionDefinition in dataContext.RemoteActionDefinitions.Where(d => d.ModuleService == strModuleServiceOld))
				{
					remoteActionDefinition.ModuleService = strModuleServiceNew;
				}

				dataContext.SubmitChanges();
			}
		}

		public static List<RemoteActionDefinition> GetActionDefinitions(int nActionType)
		{
			List<RemoteActionDefinition> actionDefinitions = new List<RemoteActionDefinition>();

			using (MMEADataContext dataContext = GetDataContext())
			{
				// The parameters are loaded with the definitions because the context is disposed
				// before the list is returned. Deferred loading after that point would fail.
				DataLoadOptions loadOptions = new DataLoadOptions();
				loadOptions.LoadWith<RemoteActionDefinition>(d => d.RemoteActionDefinitionParameters);
				dataContext.LoadOptions = loadOptions;

				actionDefinitions.AddRange(dataContext.RemoteActionDefinitions.Where(d => d.Type == nActionType));
			}

			return actionDefinitions;
		}

		/// <summary>
		/// Keeps only definitions whose ModuleService ends in "/" plus the host name, ignoring
		/// case. For example, "svc/HostA" matches "hosta" but not "osta", because the slash must
		/// come right before the name.
		/// </summary>
		public static List<RemoteActionDefinition> GetActionDefinitions(int nActionType, string strHostname)
		{
			if (strHostname == null) throw new ArgumentNullException("Can't get action definitions. The host name is null.");

			List<RemoteActionDefinition> actionDefinitions = new List<RemoteActionDefinition>();

			using (MMEADataContext dataContext = GetDataContext())
			{
				DataLoadOptions loadOptions = new DataLoadOptions();
				loadOptions.LoadWith<RemoteActionDefinition>(d => d.RemoteActionDefinitionParameters);
				dataContext.LoadOptions = loadOptions;

				actionDefinitions.AddRange(dataContext.RemoteActionDefinitions.Where(d => d.Type == nActionType && d.ModuleService.ToLower().EndsWith("/" + strHostname.ToLower())));
			}

			return actionDefinitions;
		}

		/// <summary>
		/// Returns distinct tag names visible to the user, sorted, optionally limited to names that
		/// start with prefix (ignoring case) and to the first take names.
		/// </summary>
		public static string[] GetRemoteActionTagNames(int userId, ScopeTypes scope, bool isGSA, string prefix = null, int? take = null)
		{
			return ExecuteNonTableLocking(context =>
			{
				var query = GetRemoteActionTagsQuery(context, userId, scope, isGSA);

				if (!string.IsNullOrEmpty(prefix))
				{
					query = query.Where(t => t.Tag.Name.ToLower().StartsWith(prefix.ToLower()));
				}

				IQueryable<string> resultQuery = query
					.Select(t => t.Tag.Name)
					.Distinct()
					.OrderBy(n => n);

				// Take is applied after sorting, so it returns the alphabetically first names and
				// not an arbitrary subset.
				if (take.HasValue)
				{
					resultQuery = resultQuery.Take(take.Value);
				}

				return resultQuery.ToArray();
			}, 180);
		}

		public static List<TagInfo> GetRemoteActionTags(QueryRemoteActionsParameters queryParameters)
		{
			return ExecuteNonTableLocking(context =>
			{
				// SearchText is passed as the prefix, so it filters tags whose names start with it
				// and does not search anywhere else in the name.
				var query = GetRemoteActionTagsQuery(context, queryParameters.UserId, queryParameters.Scope, queryParameters.IsGlobalAdmin,
					queryParameters.SearchText, queryParameters.TenantIds, queryParameters.ExcludeActionIds, queryParameters.ExecutorTypes);

				// The GroupBy by name runs in memory after ToArray and keeps the first TagInfo for
				// each name. Skip and Take run after that, so paging works on unique, ordered names.
				IEnumerable<TagInfo> tags = query
					.Distinct()
					.OrderBy(t => t.Tag.Name)
					.Select(t => t.ToTagInfo())
					.ToArray()
					.GroupBy(t => t.Name, t => t)
					.Select(g => g.First());

				if (queryParameters.Skip.HasValue)
				{
					tags = tags.Skip(queryParameters.Skip.Value);
				}

				if (queryParameters.Take.HasValue)
				{
					tags = tags.Take(queryParameters.Take.Value);
				}

				return tags.ToList();
			}, 180);
		}

		/// <summary>
		/// Flattens the tag links of every action the scoped action query returns. Distinct drops
		/// links that the flattening repeats.
		/// </summary>
		internal static IQueryable<RemoteActionTag> GetRemoteActionTagsQuery(
			MMEADataContext context,
			int userId,
			ScopeTypes scope,
			bool isGSA,
			string prefix = null,
			int[] tenantIds = null,
			int[] excludeRAIds = null,
			RemoteActionExecutorTypes? executorTypes = null
			)
		{
			var query = GetRemoteActionsQuery(context, userId, scope, isGSA, tenantIds, excludeRAIds, executorTypes)
				.SelectMany(p => p.RemoteActionTags)
				.Distinct();

			if (!string.IsNullOrEmpty(prefix))
			{
				query = query
					.Where(t => t.Tag.Name.ToLower().StartsWith(prefix.ToLower()));
			}

			return query;
		}

		/// <summary>
		/// Replaces the action's whole tag set with the given names. An empty input removes every
		/// tag from the action.
		/// </summary>
		public static void SaveRemoteActionTags(int nActionId, IEnumerable<string> listActionTags)
		{
			Dictionary<string, int> dictTags = new Dictionary<string, int>();

			string strTagKey = string.Empty;
			Tag tag = null;

			List<Tag> tags = null;

			using (MMEADataContext dataContext = GetDataContext())
			{

				tags = TagDataManager.GetTags(dataContext, TagTypes.RemoteAction).ToList();

				foreach (string strTag in listActionTags)
				{
					// Names are trimmed and lowercased into a key, so " Foo" and "foo" give one
					// key and the first spelling seen is kept. Example: ["Foo ", "foo"] adds one
					// entry, and if no tag matches, InsertTag gets "Foo".
					strTagKey = strTag.Trim().ToLower();
					if (!dictTags.ContainsKey(strTagKey))
					{
						// Existing RemoteAction tags are matched ignoring case. Unmatched names
						// are created through InsertTag, whose returned ID is stored. New tags are
						// not added to the tags list, but the dictionary check already stops a
						// second insert.
						tag = tags.Where(t => t.Name.ToLower() == strTagKey).FirstOrDefault();

						if (tag == null)
						{
							dictTags.Add(strTagKey, TagDataManager.InsertTag(strTag.Trim(), TagTypes.RemoteAction));
						}
						else
						{
							dictTags.Add(strTagKey, tag.ID);
						}
					}
				}

				// The old links are deleted and submitted before the new ones are queued, so links
				// kept from the old set are removed and added again.
				dataContext.RemoteActionTags.DeleteAllOnSubmit(dataContext.RemoteActionTags.Where(t => t.RemoteActionID == nActionId));
				dataContext.SubmitChanges();

				foreach (int nTagId in dictTags.Values)
				{
					dataContext.RemoteActionTags.InsertOnSubmit(new RemoteActionTag() { RemoteActionID = nActionId, TagID = nTagId });
				}

				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Deletes every RemoteAction-type tag that has no links left, for example tags left over
		/// after SaveRemoteActionTags replaced an action's set.
		/// </summary>
		public static void DeleteUnassignedRemoteActionTags()
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				dataContext.Tags.DeleteAllOnSubmit(dataContext.Tags.Where(t => t.Type == (int)TagTypes.RemoteAction &&
																			   t.RemoteActionTags.Count == 0));
				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// None and No scopes return a query that matches nothing, so callers can still add filters
		/// and counting gives 0. In Site scope, a global admin sees owner rows only, and other
		/// users see owner and tenant rows. Any other scope throws.
		/// </summary>
		internal static IQueryable<RemoteJobsHistory> GetJobHistoryQuery(MMEADataContext context, int userId, ScopeTypes scope, bool isGSA)
		{
			switch (scope)
			{
				case ScopeTypes.None:
				case ScopeTypes.No:
					return context.RemoteJobsHistories.Where(t => false);
				case ScopeTypes.System:
					return GetJobHistoryQuerySystem(context);
				case ScopeTypes.Tenant:
					return GetJobHistoryQueryTenant(context, userId);
				case ScopeTypes.Site:
					return isGSA ? GetJobHistoryQueryOwner(context, userId) : GetJobHistoryQueryOwnerAndTenant(context, userId);
				default:
					throw new UnsupportedScopeException(scope);
			}
		}

		/// <summary>
		/// The filter text is lowercased once and matched as a substring. When the job's profile
		/// has a non-empty ADRNAME, that name is searched; otherwise the stored ProfileName is
		/// searched. Status description, action name and location are searched either way. Example:
		/// a job with no profile and ProfileName "Admin" matches "adm".
		/// </summary>
		internal static IQueryable<RemoteJobsHistory> GetJobHistoryQuery(MMEADataContext dataContext, int userId, ScopeTypes scope, bool isGSA, string filterText, string tag = null)
		{
			var query = GetJobHistoryQuery(dataContext, userId, scope, isGSA);
			if (!string.IsNullOrEmpty(filterText))
			{
				filterText = filterText.ToLower();

				query = query.Where(h => (h.MMPROFILE != null && h.MMPROFILE.ADRNAME != null && h.MMPROFILE.ADRNAME != string.Empty &&
													(h.MMPROFILE.ADRNAME.ToLower().Contains(filterText) || h.StatusDescription.ToLower().Contains(filterText) ||
													(h.RemoteActionsHistory != null && (h.RemoteActionsHistory.Name.ToLower().Contains(filterText) || h.RemoteActionsHistory.Location.ToLower().Contains(filterText)))))
											|| ((h.MMPROFILE == null || h.MMPROFILE.ADRNAME == null || h.MMPROFILE.ADRNAME == string.Empty) &&
													(h.ProfileName.ToLower().Contains(filterText) || h.StatusDescription.ToLower().Contains(filterText) ||
													(h.RemoteActionsHistory != null && (h.RemoteActionsHistory.Name.ToLower().Contains(filterText) || h.RemoteActionsHistory.Location.ToLower().Contains(filterText))))));
			}

			// The tag filter keeps jobs whose action has at least one tag with exactly this name.
			if (!string.IsNullOrEmpty(tag))
			{
				query = query.Where(h => h.RemoteActionsHistory != null && h.RemoteActionsHistory.RemoteAction != null &&
										 h.RemoteActionsHistory.RemoteAction.RemoteActionTags != null &&
										 h.RemoteActionsHistory.RemoteAction.RemoteActionTags.Where(t => t.Tag.Name.Equals(tag)).Count() > 0);
			}

			return query;
		}

		public static int GetJobHistoryCount(int userId, ScopeTypes scope, bool isGSA, string filter = null, string tag = null)
		{
			return ExecuteNonTableLocking(context =>
			{
				var query = GetJobHistoryQuery(context, userId, scope, isGSA, filter, tag);

				return query.Count();
			}, 180);

		}

		/// <summary>
		/// Eager-loads the action history, profile and action so the returned jobs can be read
		/// after the context closes. Results are neither ordered nor limited.
		/// </summary>
		public static List<RemoteJobsHistory> GetJobHistoryForAction(int userId, ScopeTypes scope, bool isGSA, int actionID)
		{
			return ExecuteNonTableLocking(context =>
			{
				DataLoadOptions loadOptions = new DataLoadOptions();
				loadOptions.LoadWith<RemoteJobsHistory>(h =>
					h.RemoteActionsHistory);
				loadOptions.LoadWith<RemoteJobsHistory>(h =>
					h.MMPROFILE);
				loadOptions.LoadWith<RemoteActionsHistory>(ah =>
					ah.RemoteAction);
				context.LoadOptions = loadOptions;

				return

					 GetJobHistoryQuery(context, userId, scope, isGSA).Where(

						 job => job.RemoteActionsHistory != null && job.RemoteActionsHistory.ActionID == actionID)

					 .ToList();
			}, 180);
		}

		/// <summary>
		/// Counts every job system-wide whose Status is 4 or 3, whatever the caller's scope; the
		/// delete methods below label these Error and Executed.
		/// </summary>
		public static int GetClosedJobHistoryCount()
		{
			const int timeOutSeconds = 180;
			return ExecuteNonTableLocking(context =>
			{
				var jobHistoryQuery = GetJobHistoryQuerySystem(context);

				if (jobHistoryQuery == null)
				{
					return 0;
				}

				jobHistoryQuery = jobHistoryQuery.Where(q => q.Status == 4 || q.Status == 3);

				return jobHistoryQuery.Count();

			}, timeOutSeconds);
		}

		/// <summary>
		/// Returns the earliest LastTimestamp among closed jobs, or null when there are none. On
		/// SQL Server, NULL sorts first in ascending order, so one closed job with no LastTimestamp
		/// also gives null.
		/// </summary>
		public static DateTime? GetOldestJobClosedTimeStamp()
		{
			const int timeOutSeconds = 180;
			return ExecuteNonTableLocking(context =>
			{
				var jobHistoryQuery = GetJobHistoryQuerySystem(context);
				if (jobHistoryQuery == null)
				{
					return null;
				}
				jobHistoryQuery = jobHistoryQuery.Where(q => q.Status == 4 || q.Status == 3);
				jobHistoryQuery = jobHistoryQuery.OrderBy(q => q.LastTimestamp);
				return jobHistoryQuery.Select(q => q.LastTimestamp).FirstOrDefault();
			}, timeOutSeconds);
		}

		/// <summary>
		/// Builds a raw WHERE clause for closed jobs and hands it, with the table name, to
		/// DeleteInStages. With a date, only rows whose LastTimestamp is strictly earlier are
		/// included, formatted with SQL_DATE_TIME_FORMAT; without one, every closed row qualifies.
		/// </summary>
		public static void DeleteJobsHistoriesInStages(DateTime? dtOlderThan)
		{
			string strAdditionalWhere = " WHERE (Status = 4 /* Error */ OR Status = 3 /* Executed */) ";
			if (dtOlderThan.HasValue) strAdditionalWhere += string.Format(" AND LastTimestamp < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));

			DeleteInStages("RemoteJobsHistory", strAdditionalWhere);
		}

		/// <summary>
		/// Uses the same WHERE clause as DeleteJobsHistoriesInStages but passes it to DeleteAll.
		/// </summary>
		public static void DeleteAllJobsHistories(DateTime? dtOlderThan)
		{
			string strAdditionalWhere = " WHERE (Status = 4 /* Error */ OR Status = 3 /* Executed */) ";
			if (dtOlderThan.HasValue) strAdditionalWhere += string.Format(" AND LastTimestamp < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));

			DeleteAll("RemoteJobsHistory", strAdditionalWhere);
		}

		/// <summary>
		/// Passes null search text and tag, so only scope limits the rows.
		/// </summary>
		public static List<RemoteJobsHistory> GetJobHistoryPaged(int userId, ScopeTypes scope, bool isGSA, int nSkip, int nTake)
		{
			return GetJobHistoryPaged(userId, scope, isGSA, nSkip, nTake, null, null);
		}

		public static List<RemoteJobsHistory> GetJobHistoryPaged(int userId, ScopeTypes scope, bool isGSA, int nSkip, int nTake, string strSearch, string strTag)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				// The definition is loaded through the action as well, so callers can read it
				// after the context is disposed.
				DataLoadOptions loadOptions = new DataLoadOptions();
				loadOptions.LoadWith<RemoteJobsHistory>(h => h.RemoteActionsHistory);
				loadOptions.LoadWith<RemoteJobsHistory>(h => h.MMPROFILE);
				loadOptions.LoadWith<RemoteActionsHistory>(ah => ah.RemoteAction);
				loadOptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
				dataContext.LoadOptions = loadOptions;

				var jobHistoryQuery = GetJobHistoryQuery(dataContext, userId, scope, isGSA, strSearch, strTag);
				if (jobHistoryQuery == null)
				{
					return new List<RemoteJobsHistory>();
				}

				// Newest jobs come first. A job without LastTimestamp sorts by its CreationTime,
				// so a recently created job that has not run yet still appears near the top. Skip
				// is applied before Take, so nSkip 20 and nTake 10 give rows 21 to 30.
				return jobHistoryQuery
					.OrderByDescending(h => (h.LastTimestamp ?? h.CreationTime))
					.Skip(nSkip)
					.Take(nTake)
					.ToList();
			}
		}
	}
}
