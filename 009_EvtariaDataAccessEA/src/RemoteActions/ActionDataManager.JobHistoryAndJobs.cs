/*
 * Reads and writes remote job records, their history and the remote actions a user may run,
 * through LINQ to SQL. Each method opens its own context from GetDataContext and disposes it
 * before returning, so related rows are eagerly loaded with DataLoadOptions and results are
 * materialized or given LoadDetails while the context is still open. History lookups build on
 * GetJobHistoryQuery, which is given the user, scope, GSA flag and optional search text and tag.
 * The next and previous ID methods page through that set around one entry by timestamp. Jobs are
 * inserted, then have their status updated, and can be reloaded with their action, definition,
 * parameters and credential.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.RemoteActions;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    public partial class ActionDataManager : BaseDataManager
    {
        /// <summary>
        /// Any exception from the query is caught and reported as false, so a database failure
        /// cannot be told apart from a missing entry.
        /// </summary>
        public static bool CheckJobHistoryExists(int nJobHistoryId)
        {
            bool result = false;

            using (MMEADataContext dataContext = GetDataContext())
            {
                try
                {
                    result = dataContext.RemoteJobsHistories.Any(h => h.ID == nJobHistoryId);
                }
                catch
                {
                    result = false;
                }
            }

            return result;
        }

        public static RemoteJobsHistory GetJobHistory(int nJobHistoryId)
        {
            RemoteJobsHistory jobHistory = null;

            using (MMEADataContext dataContext = GetDataContext())
            {
                // These load options fetch the action history, its action and definition, the
                // profile and the parameters with the job history row, so the returned object can
                // be navigated after the context is disposed.
                DataLoadOptions dataLoadOptions = new DataLoadOptions();

                dataLoadOptions.LoadWith<RemoteJobsHistory>(h => h.RemoteActionsHistory);
                dataLoadOptions.LoadWith<RemoteJobsHistory>(h => h.MMPROFILE);
                dataLoadOptions.LoadWith<RemoteJobsHistory>(h => h.RemoteJobsHistoryParameters);

                dataLoadOptions.LoadWith<RemoteActionsHistory>(ah => ah.RemoteAction);
                dataLoadOptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);

                dataContext.LoadOptions = dataLoadOptions;

                jobHistory = dataContext.RemoteJobsHistories
                                       .Where(h => h.ID == nJobHistoryId)
                                       .FirstOrDefault();

                if (jobHistory != null)
                {
                    var actionsHistory = jobHistory.RemoteActionsHistory;
                }
            }

            return jobHistory;
        }

        public static IEnumerable<string> GetJobHistoryTags(int userId, ScopeTypes scope, bool isGSA, int nMaxCount)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // ToList runs the query before the using block disposes the context. Distinct is
                // applied before Take, so up to nMaxCount distinct tag names come back, in no
                // specified order.
                return GetJobHistoryQuery(dataContext, userId, scope, isGSA, null, null)
                                                      .Where(h => (h.RemoteActionsHistory != null) &&
                                                                  (h.RemoteActionsHistory.RemoteAction != null) &&
                                                                  (h.RemoteActionsHistory.RemoteAction.RemoteActionTags != null))
                                                      .Select(h => h.RemoteActionsHistory.RemoteAction.RemoteActionTags)
                                                      .SelectMany(t => t)
                                                      .Select(t => t.Tag.Name)
                                                      .Distinct()
                                                      .Take(nMaxCount)
                                                      .ToList();
            }
        }

        /// <summary>
        /// The result runs from the given entry toward older ones, newest first. Null comes back
        /// for a non-positive ID or take count. An empty list comes back when the ID is not in the
        /// filtered history.
        /// </summary>
        public static List<int> GetNextJobHistoryIDs(int userId, ScopeTypes scope, bool isGSA, int nRemoteJobHistoryID, int nTake = 10, string strSearchText = null, string strTag = null)
        {
            int id = nRemoteJobHistoryID;

            if ((id <= 0) || (nTake <= 0))
                return null;

            using (MMEADataContext dataContext = GetDataContext())
            {
                DataLoadOptions dataLoadoptions = new DataLoadOptions();

                dataLoadoptions.LoadWith<RemoteJobsHistory>(h => h.RemoteActionsHistory);
                dataLoadoptions.LoadWith<RemoteJobsHistory>(h => h.MMPROFILE);

                dataLoadoptions.LoadWith<RemoteActionsHistory>(ah => ah.RemoteAction);
                dataLoadoptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);

                dataContext.LoadOptions = dataLoadoptions;

                IQueryable<RemoteJobsHistory> query = GetJobHistoryQuery(dataContext, userId, scope, isGSA, strSearchText, strTag);

                // An entry's time is LastTimestamp, or CreationTime when that is null. The
                // comparison uses <=, so the current entry is included. Example: the current entry
                // is at 10:00 and the others are at 09:00 and 11:00, with nTake 2. The 11:00 entry
                // is dropped, and the result is the 10:00 ID, then the 09:00 ID. Order among equal
                // times is not defined.
                var t = query.Select(j => new { j, current = query.Where(x => x.ID == id).FirstOrDefault() })
                             .Where(h => (h.current != null) &&
                                         ((h.j.LastTimestamp ?? h.j.CreationTime) <= (h.current.LastTimestamp ?? h.current.CreationTime)))
                             .OrderByDescending(h => (h.j.LastTimestamp ?? h.j.CreationTime))
                             .Select(h => h.j.ID)
                             .Take(nTake);

                return t.ToList();
            }
        }

        /// <summary>
        /// This mirrors GetNextJobHistoryIDs but walks toward newer entries, keeping the same null
        /// and empty results.
        /// </summary>
        public static List<int> GetPreviousJobHistoryIDs(int userId, ScopeTypes scope, bool isGSA, int nRemoteJobHistoryID, int nTake = 10, string strSearchText = null, string strTag = null)
        {
            int id = nRemoteJobHistoryID;

            if ((id <= 0) || (nTake <= 0))
                return null;

            using (MMEADataContext dataContext = GetDataContext())
            {
                DataLoadOptions dataLoadoptions = new DataLoadOptions();

                dataLoadoptions.LoadWith<RemoteJobsHistory>(h => h.RemoteActionsHistory);
                dataLoadoptions.LoadWith<RemoteJobsHistory>(h => h.MMPROFILE);

                dataLoadoptions.LoadWith<RemoteActionsHistory>(ah => ah.RemoteAction);
                dataLoadoptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);

                dataContext.LoadOptions = dataLoadoptions;

                IQueryable<RemoteJobsHistory> query = GetJobHistoryQuery(dataContext, userId, scope, isGSA, strSearchText, strTag);

                // The filter uses >=, and the sort is ascending so Take keeps the nTake entries
                // closest to the current one rather than the newest ones overall. Example: the
                // current entry is at 10:00 and the others are at 11:00 and 12:00, with nTake 2.
                // The query yields the 10:00 ID, then the 11:00 ID.
                var t = query.Select(j => new { j, current = query.Where(x => x.ID == id).FirstOrDefault() })
                             .Where(h => (h.current != null) &&
                                         ((h.j.LastTimestamp ?? h.j.CreationTime) >= (h.current.LastTimestamp ?? h.current.CreationTime)))
                             .OrderBy(h => (h.j.LastTimestamp ?? h.j.CreationTime))
                             .Select(h => h.j.ID)
                             .Take(nTake);

                List<int> result = t.ToList();

                // Reversing makes the list newest first, like GetNextJobHistoryIDs. The example
                // above becomes the 11:00 ID, then the 10:00 ID.
                result.Reverse();

                return result;
            }
        }

        /// <summary>
        /// A null definition ID returns without opening a context. Otherwise the stored procedure
        /// is called with the ID.
        /// </summary>
        public static void GenerateDefaultRemoteAction(int? nActionDefinitionId)
        {
            if (!nActionDefinitionId.HasValue)
                return;

            using (MMEADataContext dataContext = GetDataContext())
            {
                dataContext.sp_GenerateDefaultRemoteAction(nActionDefinitionId);
            }
        }

        public static List<RemoteAction> GetActionsExecutableByUser(int userId, ScopeTypes scope, bool isGSA, bool bSmartAppActionsOnly, int? nActionId = null, bool loadExecutionInfos = true)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                DataLoadOptions dataLoadOptions = new DataLoadOptions();

                dataLoadOptions.LoadWith<RemoteAction>(ra => ra.RemoteActionDefinition);
                dataLoadOptions.LoadWith<RemoteAction>(ra => ra.RemoteActionParameters);
                dataLoadOptions.LoadWith<RemoteActionParameter>(rap => rap.RemoteActionDefinitionParameter);

                dataContext.LoadOptions = dataLoadOptions;

                // The base query comes from GetRemoteActionsQuery for this user, scope and GSA
                // flag. An optional single action ID then narrows it.
                var query = GetRemoteActionsQuery(dataContext, userId, scope, isGSA);

                if (nActionId != null)
                    query = query.Where(ra => ra.ID == nActionId);

                // An action is kept only when both it and its definition have Status 1. Distinct
                // then removes any repeated action rows from the base query.
                query = query.Where(ra => ((ra.Status == 1) &&
                                           (ra.RemoteActionDefinition.Status == 1)))
                             .Distinct();

                List<RemoteAction> resultActions = new List<RemoteAction>();

                // The query is enumerated inside the using block, so LoadDetails runs while the
                // context is open. When bSmartAppActionsOnly is set, only actions with
                // ExecutorType zero or below are kept.
                foreach (var oAction in query)
                {
                    if (!bSmartAppActionsOnly || (oAction.ExecutorType <= 0))
                    {
                        oAction.LoadDetails(loadExecutionInfos);
                        resultActions.Add(oAction);
                    }
                }

                return resultActions;
            }
        }

        /// <summary>
        /// The info object is converted to a database entity and inserted. The new ID is then
        /// written back onto the caller's object as well as returned.
        /// </summary>
        public static int InsertJob(RemoteJobInfo remoteJob)
        {
            if (remoteJob == null)
                throw new ArgumentNullException("Can't insert remote job. Job is NULL.");

            int nJobId = InsertJob(remoteJob.ToRemoteJob());

            remoteJob.Id = nJobId;

            return nJobId;
        }

        public static int InsertJob(RemoteJob remoteJob)
        {
            if (remoteJob == null)
                throw new ArgumentNullException("Can't insert remote job. Job is NULL.");

            using (MMEADataContext dataContext = GetDataContext())
            {
                // After SubmitChanges, ID is read from the entity, so it holds the value set by
                // the insert.
                dataContext.RemoteJobs.InsertOnSubmit(remoteJob);
                dataContext.SubmitChanges();

                return remoteJob.ID;
            }
        }

        public static bool UpdateJobStatus(RemoteJobInfo remoteJob)
        {
            if (remoteJob == null)
                throw new ArgumentNullException("Can't update remote job. Job is NULL.");

            return UpdateJobStatus(remoteJob.ToRemoteJob());
        }

        /// <summary>
        /// The job is found by ID, and only its timestamp, result code, status, status description
        /// and internal reference are copied. All other columns stay as stored. False is returned
        /// when no row has that ID.
        /// </summary>
        public static bool UpdateJobStatus(RemoteJob remoteJob)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                var dbJob = dataContext.RemoteJobs.Where(jobs => jobs.ID == remoteJob.ID).FirstOrDefault();

                if (dbJob == null)
                    return false;

                dbJob.LastTimestamp = remoteJob.LastTimestamp;
                dbJob.ResultCode = remoteJob.ResultCode;
                dbJob.Status = remoteJob.Status;
                dbJob.StatusDescription = remoteJob.StatusDescription;
                dbJob.InternalReferenceID = remoteJob.InternalReferenceID;

                dataContext.SubmitChanges();

                return true;
            }
        }

        public static RemoteJob GetJob(int nJobID)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                DataLoadOptions dataLoadOptions = new DataLoadOptions();

                dataLoadOptions.LoadWith<RemoteJob>(j => j.AccountCredential);
                dataLoadOptions.LoadWith<RemoteJob>(j => j.RemoteAction);
                dataLoadOptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
                dataLoadOptions.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
                dataLoadOptions.LoadWith<RemoteJobParameter>(jp => jp.RemoteActionParameter);
                dataLoadOptions.LoadWith<RemoteActionParameter>(ap => ap.RemoteActionDefinitionParameter);

                dataContext.LoadOptions = dataLoadOptions;

                // SingleOrDefault returns null when no job matches and throws if more than one row
                // has the ID. LoadDetails runs only for a found job, before the context is
                // disposed.
                RemoteJob job = dataContext.RemoteJobs.Where(j => j.ID == nJobID).SingleOrDefault();

                if (job != null)
                    job.LoadDetails();

                return job;
            }
        }
    }
}
