/*
 * Builds mobile-facing views of remote actions and their executed jobs from database entities.
 * Action listings and job timelines come from inherited queries that take the user ID, scope and
 * global-admin flag. Their results are projected into mobile models, with enum values converted
 * between the data and mobile enum types. One CreateRemoteJobTimelineItem overload also writes an
 * alert timeline row, adding the user's Entity record first if it is absent, and commits both with
 * a single SubmitChanges. Job details combine the executed job, its history snapshot and user
 * lookups for the executing and creating profiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Mobile.Alerts;
using Evtaria.Models.Mobile.RemoteAction;
using Evtaria.Models.Mobile.RemoteAction.Enumerations;
using Evtaria.Models.Profiles;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Profiles;

using EntityTypes = Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes;

namespace Evtaria.DataAccess.Mobile.RemoteAction
{
    public class RemoteActionDataManager : ActionDataManager
    {
        /// <summary>
        /// Each action returned for the user becomes a RemoteActionInfo that lists only its
        /// non-definite parameters. A parameter's Values string is split on ';', empty pieces are
        /// dropped, and the rest are trimmed and deduplicated, so " a; b;;a " gives [a, b].
        /// </summary>
        public static List<RemoteActionInfo> GetRemoteActionInfos(ScopeTypes scope, UserInfo userInfo, DateTimeOffset? dtLastModified = null)
        {
            // The whole projection runs inside ExecuteNonTableLocking with 180 passed alongside
            // it. Options and ParameterType are converted by parsing their string form into the
            // mobile enums. PinRequired is true for any Options value other than None, and
            // DisplayOnDashboard tests the DisplayOnDashboard bit of DashboardOptions.
            return ExecuteNonTableLocking(context =>
                GetActionsExecutableByUser(userInfo.Id, scope, userInfo.IsGlobalAdmin(), true, null, false)
                    .Select(a => new RemoteActionInfo
                    {
                        Id = a.ID,
                        Name = a.Name,
                        Description = a.Description,
                        LastExecutionDate = a.LastExecuted,
                        Parameters = a.RemoteActionParameters
                            .Where(p => !p.IsDefinite)
                            .Select(p => new Parameter
                            {
                                ID = p.ID,
                                Name = p.DisplayName,
                                Type = (RemoteParameterTypes)Enum.Parse(typeof(RemoteParameterTypes), p.ParameterType.ToString()),
                                Values = p.Values.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                    .Select(v => v.Trim())
                                    .Distinct()
                                    .ToArray()
                            })
                            .ToArray(),
                        PinRequired = (RemoteActionOptions)Enum.Parse(typeof(RemoteActionOptions), a.Options.ToString()) != RemoteActionOptions.None,
                        DisplayOnDashboard = (a.DashboardOptions & (int)Evtaria.Models.RemoteActions.RemoteActionDashboardOptions.DisplayOnDashboard) > 0
                    }).ToList(), 180);
        }

        /// <summary>
        /// Builds a timeline item that is not tied to an alert (AlertID -1) and writes nothing to
        /// the database. A missing action gives an empty RemoteActionName instead of an error.
        /// </summary>
        public static RemoteJobTimelineItem CreateRemoteJobTimelineItem(int raId, UserInfo userInfo, int jobId, Models.RemoteActions.RemoteJobStatus status, DateTime timeStamp)
        {
            using (var context = GetDataContext())
            {
                var ra = context.RemoteActions.FirstOrDefault(a => a.ID == raId);

                var alertTimeline = new RemoteJobTimelineItem
                {
                    AlertID = -1,
                    ReferenceID = jobId,
                    ReferenceType = AlertTimelineItemType.RemoteAction,
                    Timestamp = timeStamp,
                    UserDisplayName = userInfo.FullName,
                    UserID = userInfo.Id,
                    UserName = userInfo.Name,
                    RemoteActionName = ra == null ? "" : ra.Name,
                    Status = EnumHelper.ConvertEnum<Models.RemoteActions.RemoteJobStatus, Models.Mobile.RemoteAction.Enumerations.RemoteJobStatus>(status)
                };

                return alertTimeline;
            }
        }

        /// <summary>
        /// Unlike the other overload, this one records the item as an AlertTimeline row for
        /// alertId. It also converts status by parsing its name with ParseToEnum rather than
        /// through ConvertEnum.
        /// </summary>
        public static RemoteJobTimelineItem CreateRemoteJobTimelineItem(int alertId, UserInfo userInfo, int actionId, int jobId, Models.RemoteActions.RemoteJobStatus status, DateTime timeStamp)
        {
            using (var context = GetDataContext())
            {
                var ra = context.RemoteActions.FirstOrDefault(a => a.ID == actionId);

                var alertTimeline = new RemoteJobTimelineItem
                {
                    AlertID = alertId,
                    ReferenceID = jobId,
                    ReferenceType = AlertTimelineItemType.RemoteAction,
                    Timestamp = timeStamp,
                    UserDisplayName = userInfo.FullName,
                    UserID = userInfo.Id,
                    UserName = userInfo.Name,
                    RemoteActionName = ra == null ? "" : ra.Name,
                    Status = EnumHelper.ParseToEnum(status.ToString(), true, default(RemoteJobStatus))
                };

                // The timeline row points to the user through an Entity of type User. If no such
                // Entity exists, one is created from userInfo's name and full name, so the row
                // below has an entity to reference.
                var entity = context.Entities.FirstOrDefault(e => e.EntityType == (int)EntityTypes.User && e.EntityID == userInfo.Id);
                if (entity == null)
                {
                    entity = new Entity
                    {
                        EntityType = (int)EntityTypes.User,
                        EntityID = userInfo.Id,
                        Deleted = false,
                        Name = userInfo.Name,
                        DisplayName = userInfo.FullName
                    };
                    context.Entities.InsertOnSubmit(entity);
                }

                // ReferenceType is stored as its integer value. Timestamp is stored through its
                // DateTime property, so the offset part is not kept.
                context.AlertTimelines.InsertOnSubmit(new Evtaria.DataAccess.EA.Database.AlertTimeline
                {
                    AlertID = alertTimeline.AlertID,
                    ReferenceID = alertTimeline.ReferenceID,
                    ReferenceType = Convert.ToInt32(alertTimeline.ReferenceType),
                    Timestamp = alertTimeline.Timestamp.DateTime,
                    EntityID = entity.ID
                });
                // A single SubmitChanges commits the new Entity, if one was created, together with
                // the timeline row.
                context.SubmitChanges();
                return alertTimeline;
            }
        }

        /// <summary>
        /// Returns null when GetJobExecuted finds no job for jobId. Name, description and action
        /// type come from the job's RemoteActionsHistory snapshot. The definition fields come from
        /// the linked RemoteAction and are null when the history has none.
        /// </summary>
        public static JobDetails GetJobDetails(int jobId)
        {
            var job = GetJobExecuted(jobId, true);

            if (job == null)
                return null;

            var alert = new JobDetails
            {
                Id = job.ID,
                Name = job.RemoteActionsHistory.Name,
                Description = job.RemoteActionsHistory.Description,
                Status = EnumHelper.ParseToEnum(job.Status.ToString(), true, default(RemoteJobStatus)),
                StatusDescription = job.StatusDescription,
                Options = job.Options ?? 0,
                CreationDate = job.CreationTime,
                ActionType = EnumHelper.ParseToEnum(job.RemoteActionsHistory.ActionType.ToString(), true, default(RemoteActionTypes)),
                Definition = job.RemoteActionsHistory.RemoteAction?.RemoteActionDefinition.Name,
                DefinitionDescription = job.RemoteActionsHistory.RemoteAction?.RemoteActionDefinition.Description,
                ModuleConnection = job.RemoteActionsHistory.RemoteAction?.RemoteActionDefinition.ModuleService
            };

            // Nullable columns are copied only when they hold a value, so JobDetails keeps its own
            // defaults otherwise. Options is handled differently and falls back to 0 above.
            if (job.RemoteActionsHistory.ActionID.HasValue)
                alert.ActionId = job.RemoteActionsHistory.ActionID.Value;

            if (job.ResultCode.HasValue)
                alert.ResultCode = job.ResultCode.Value;

            if (job.StartTime.HasValue)
                alert.StartDate = job.StartTime.Value;

            if (job.LastTimestamp.HasValue)
                alert.LastTimestamp = job.LastTimestamp.Value;

            // ProfileID identifies the user who executed the job, and CreatedBy the one recorded
            // on the history entry. Both are resolved to full names through UserDataManager.
            if (job.ProfileID.HasValue)
            {
                var user = UserDataManager.GetUserInfoById(job.ProfileID.Value);
                alert.ExecutionUser = user.FullName;
            }

            if (job.RemoteActionsHistory.CreatedBy.HasValue)
            {
                var user = UserDataManager.GetUserInfoById(job.RemoteActionsHistory.CreatedBy.Value);
                alert.CreationUser = user.FullName;
            }

            // aParameters is null when the history has no linked RemoteAction, which makes every
            // parameter's ActionParameterId 0 below.
            var aParameters = job.RemoteActionsHistory.RemoteAction?.RemoteActionParameters;
            var parameters = new List<ExecutableJobParameter>();

            // Each non-definite job parameter is matched by name to the action's current parameter
            // to get its ID, 0 when the action or that parameter is gone; SingleOrDefault throws
            // when two parameters share the name.
            foreach (var jobParameter in job.RemoteJobsHistoryParameters.Where(jhp => !jhp.IsDefinite))
            {
                int actId = aParameters?.SingleOrDefault(p => p.Name == jobParameter.Name)?.ID ?? 0;
                parameters.Add(new ExecutableJobParameter
                {
                    ActionParameterId = actId,
                    Name = jobParameter.DisplayName,
                    Value = jobParameter.Value
                });
            }

            alert.ExecutionParameters = parameters.ToArray();

            return alert;
        }

        /// <summary>
        /// Returns up to amount jobs for the action (20 by default), with the latest StartTime
        /// first, although each item is stamped with its CreationTime. RemoteActionName prefers the
        /// linked action's name over the history snapshot. With a linked profile, the display name
        /// is ADRNAME, or PROFNAME when ADRNAME is null. Without a profile, the job's ProfileName
        /// is used.
        /// </summary>
        public static List<RemoteJobTimelineItem> GetRemoteActionJobTimeline(ScopeTypes scope, UserInfo userInfo, int actionID, int amount = 20)
        {
            return GetJobHistoryForAction(userInfo.Id, scope, userInfo.IsGlobalAdmin(), actionID)
                .OrderByDescending(j => j.StartTime)
                .Skip(0).Take(amount)
                .Select(j => new RemoteJobTimelineItem
                {
                    AlertID = -1,
                    ReferenceType = AlertTimelineItemType.RemoteAction,
                    ReferenceID = j.ID,
                    RemoteActionName = j.RemoteActionsHistory.RemoteAction != null ? j.RemoteActionsHistory.RemoteAction.Name : j.RemoteActionsHistory.Name,
                    Status = EnumHelper.ConvertEnum(j.Status, default(RemoteJobStatus)),
                    Timestamp = j.CreationTime,
                    UserDisplayName = j.MMPROFILE != null ? j.MMPROFILE.ADRNAME ?? j.MMPROFILE.PROFNAME : j.ProfileName,
                    UserName = j.ProfileName,
                    UserID = j.ProfileID
                }).ToList();
        }
    }
}
