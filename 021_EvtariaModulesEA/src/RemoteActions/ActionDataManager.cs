namespace Evtaria.Modules.EA.RemoteActions
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Linq;

    using Evtaria.DataAccess.EA;
    using Evtaria.DataAccess.EA.Database;
    using Evtaria.DataAccess.EA.Kernel;
    using Evtaria.Models.RemoteActions;
    using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
    using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
    using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
    using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

    /// <summary>
    /// Handles Data Access for Remote Actions
    /// </summary>
    internal class ActionDataManager
    {
        /// <summary>
        /// This structure is used to call the 'GetNextJob' Stored Procedures using the LINQ To SQL CompiledQuery
        /// for better performance.
        /// The .Compile() call for the LINQ performance comes at a high price up front because LINQ
        /// will have to compile the expression tree each time it's called. The compile can then be cached
        /// off and used over and over again for a really faster performance boost.
        /// </summary>
        public struct GetNextJobArgs
        {
            public RemoteActionTypes JobType;
            public int ServerInstanceId;
            public string ModuleService;
            public DateTime Timestamp;
            public RemoteExecuteNextJobOptions Options;
        }

        /// <summary>
        /// Compiled query for GetNextJob sp 
        /// The strongly typed result returned from a stored procedure in a ".dbml" mapping file 
        /// must match the "Element Type" on the sp. In the auto generated dbml mapping file (not added manually), 
        /// there is a class deriving from IMultipleResults that has the result of the stored procedure. 
        /// Remember that, LINQ To SQL is not an ORM (Object Relational Mapping).
        /// </summary>
        public static readonly Func<MMEADataContext, GetNextJobArgs, ISingleResult<RemoteJob>>
            GetNextJobQuery =
                CompiledQuery.Compile(
                    (MMEADataContext dataContext, GetNextJobArgs jobArgs) =>
                        dataContext.sp_RemoteExecuteNextJob(jobArgs.ServerInstanceId, jobArgs.Timestamp, (int)jobArgs.JobType, 
                        jobArgs.ModuleService, (int)jobArgs.Options));

        /// <summary>
        /// Static constant Data Load-Options to reduce memory allocation and CPU time to create LoadOptions
        /// It would need to be doing some work behind the scene, so to not load the server
        /// every time a request comes in, we can cache it as it is not changing on the fly. This can save a lot on server CPU.
        /// The dotnet GC will reclaim the memory, but either way it will cost CPU cycles.
        /// </summary>
        public static DataLoadOptions RemoteJobLoadOptions = new Func<DataLoadOptions>(
            () =>
                {
                    // Built once for the whole process. Unlike the per-call options in
                    // GetRunningJobs, these also eagerly load MMPROFILE.
                    DataLoadOptions loadOptions = new DataLoadOptions();
                    loadOptions.LoadWith<RemoteJob>(j => j.AccountCredential);
                    loadOptions.LoadWith<RemoteJob>(j => j.RemoteAction);
                    loadOptions.LoadWith<RemoteJob>(j => j.MMPROFILE);
                    loadOptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
                    loadOptions.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
                    loadOptions.LoadWith<RemoteJobParameter>(jp => jp.RemoteActionParameter);
                    loadOptions.LoadWith<RemoteActionParameter>(ap => ap.RemoteActionDefinitionParameter);
                    return loadOptions;
                })();

        /// <summary>
        /// Gets a value indicating whether the data manager has been initialized.
        /// </summary>
        public static bool Initialized { get; private set; }

        /// <summary>
        /// Gets the sql connection string.
        /// </summary>
        public static string SQLConnectionString { get; private set; }

        /// <summary>
        /// sets the Database Connection for the data manager
        /// </summary>
        /// <param name="strDBConnection"></param>
        public static void SetDatabaseConnection(string strDBConnection)
        {
            // Both null and an empty string are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(strDBConnection))
            {
                throw new ArgumentNullException("strDBConnection");
            }

            // Initialized reflects whether BaseDataManager accepted the connection. Every public
            // data method checks it through VerifyValidity.
            ActionDataManager.Initialized = BaseDataManager.SetDatabaseConnection(strDBConnection, true);

            // The instance is read once here. Every server-instance filter in this class compares
            // against this cached ID.
            ActionDataManager.CurrentServerInstance = KernelInstanceDataManager.GetCurrentServerInstance();

            // The ODBC-style string is converted for SqlClient use and kept separately from the
            // one passed to BaseDataManager.
            SQLConnectionString = LinqHelper.OdbcToSqlServerString(strDBConnection);
        }

        /// <summary>
        /// Verifies, e.g. before a DB access can take place
        /// that the Data Manager is configured correctly and initialized
        /// </summary>
        public static void VerifyValidity()
        {
            if (!ActionDataManager.Initialized)
            {
                throw new InvalidOperationException(
                    @"DB Connection for ActionDataManager not set or invalid! Use ActionDataManager.SetDatabaseConnection() first!");
            }
        }

        /// <summary>
        /// Gets information/data from the current server instance
        /// </summary>
        public static Instance CurrentServerInstance { get; private set; }

        /// <summary>
        /// Gets all Jobs currently in the state RUNNING
        /// </summary>
        /// <param name="jobExecutor">Job Executor is responsible for these jobs</param>
        /// <returns>Job List</returns>
        public static IEnumerable<Job> GetRunningJobs(IJobExecutor jobExecutor)
        {
            ActionDataManager.VerifyValidity();
        
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                DataLoadOptions loadOptions = new DataLoadOptions();
                
                loadOptions.LoadWith<RemoteJob>(j => j.AccountCredential);
                loadOptions.LoadWith<RemoteJob>(j => j.RemoteAction);
                loadOptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
                loadOptions.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
                loadOptions.LoadWith<RemoteJobParameter>(jp => jp.RemoteActionParameter);
                loadOptions.LoadWith<RemoteActionParameter>(ap => ap.RemoteActionDefinitionParameter);
                context.LoadOptions = loadOptions;

                var runningJobs = from jobs in context.RemoteJobs 
                                    where ((jobs.RemoteAction.RemoteActionDefinition.Options & (int) RemoteActionDefinitionOptions.ExecutableAtCurrentServerOnly) == 0 ||
                                        jobs.RemoteAction.RemoteActionDefinition.ServerID == CurrentServerInstance.ID) &&
                                        jobs.RemoteAction.RemoteActionDefinition.Type == (int) jobExecutor.JobTypeSupported &&
                                        jobs.Status == (int) RemoteJobStatus.Running &&
                                        (jobs.RemoteAction.RemoteActionDefinition.ModuleService == jobExecutor.ModuleService
                                         || jobs.RemoteAction.RemoteActionDefinition.ModuleService == null &&
                                         jobExecutor.ModuleService == null)
                                    select jobs;

                List<Job> retList = new List<Job>();
                foreach (RemoteJob dbJob in runningJobs)
                {
                    // LoadDetails is called while the context is still open, before the Job
                    // wrapper is built.
                    dbJob.LoadDetails();
                    Job job = new Job(dbJob);
                    retList.Add(job);
                }

                return retList;
            }
        }

        /// <summary>
        /// Gets the next job
        /// </summary>
        /// <param name="jobExecutor">Job Executor is responsible for this job</param>
        /// <returns>Job instance if job exists</returns>
        public static Job GetNextJob(IJobExecutor jobExecutor)
        {
            ActionDataManager.VerifyValidity();
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // This context only reads. With tracking off, SubmitChanges would not be allowed
                // on it. LoadOptions must be assigned before the first query runs on the context.
                context.ObjectTrackingEnabled = false;
                // The shared static options are reused across contexts. Once attached to a
                // context, DataLoadOptions cannot be changed any more.
                context.LoadOptions = RemoteJobLoadOptions;

                // Put the Data into a struct for the CompiledQuery to use
                GetNextJobArgs jobArgs = new GetNextJobArgs
                {
                    ServerInstanceId =
                         ActionDataManager.CurrentServerInstance.ID,
                    JobType = jobExecutor.JobTypeSupported,
                    ModuleService = jobExecutor.ModuleService,
                    Timestamp = DateTime.UtcNow,
                    Options = jobExecutor.ExecuteNextJobOptions
                };

                ISingleResult<RemoteJob> getNextJobResult = GetNextJobQuery.Invoke(context, jobArgs);

                // Check if we've got a return value and no dbJob.
                if (0.Equals(getNextJobResult.ReturnValue))
                {
                    return null;
                }

                // The procedure is expected to return exactly one row whenever its return value is
                // nonzero. SingleOrDefault throws if it returns more.
                RemoteJob dbJob = getNextJobResult.SingleOrDefault();
                dbJob.LoadDetails();
                return new Job(dbJob);
            }
        }

        /// <summary>
        /// Updates a Job
        /// </summary>
        /// <param name="job">Job to be updated</param>
        /// <param name="status">New Execution Status</param>
        /// <returns>Flag whether or not the job has been touched</returns>
        public static bool UpdateJob(Job job, JobExecutionStatus status)
        {
            return UpdateJob(job.ID, status);
        }

        /// <summary>
        /// Updates a Job
        /// </summary>
        /// <param name="nJobID">ID of the Job</param>
        /// <param name="status">New Execution Status</param>
        /// <returns>Flag whether or not the job has been touched</returns>
        public static bool UpdateJob(int nJobID, JobExecutionStatus status)
        {
            ActionDataManager.VerifyValidity();

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var dbJob = (from jobs in context.RemoteJobs
                             where jobs.ID == nJobID
                             select jobs).FirstOrDefault();

                // Unknown ID: nothing is written and false is returned.
                if (dbJob == null)
                {
                    return false;
                }

                dbJob.LastTimestamp = status.LastTimestamp;
                dbJob.ResultCode = status.ResultCode;
                dbJob.Status = (int) status.Status;
                dbJob.StatusDescription = status.StatusDescription;

                // An empty or null ReferenceID leaves the stored InternalReferenceID unchanged
                // rather than clearing it.
                if (!string.IsNullOrEmpty(status.ReferenceID))
                {
                    dbJob.InternalReferenceID = status.ReferenceID;
                }

                context.SubmitChanges();
                return true;
            }   
        }

        /// <summary>
        /// Updates a Job
        /// </summary>
        /// <param name="jobExecutor">Job Executor is responsible for this job</param>
        /// <param name="strInternalReferenceID">ID of the Job</param>
        /// <param name="status">New Execution Status</param>
        /// <returns>Flag whether or not the job has been touched</returns>
        public static bool UpdateJob(IJobExecutor jobExecutor, string strInternalReferenceID, JobExecutionStatus status)
        {
            ActionDataManager.VerifyValidity();

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // Same null handling for ModuleService as in GetRunningJobs. The first
                // FirstOrDefault wins if several jobs share the reference ID.
                var dbJob = (from jobs in context.RemoteJobs
                             where (jobs.RemoteAction.RemoteActionDefinition.Options & (int)RemoteActionDefinitionOptions.ExecutableAtCurrentServerOnly) == 0 ||
                                   jobs.RemoteAction.RemoteActionDefinition.ServerID == CurrentServerInstance.ID
                             where jobs.InternalReferenceID == strInternalReferenceID
                             where jobs.RemoteAction.RemoteActionDefinition.Type == (int)jobExecutor.JobTypeSupported
                             where jobs.RemoteAction.RemoteActionDefinition.ModuleService == jobExecutor.ModuleService
                                   || (jobs.RemoteAction.RemoteActionDefinition.ModuleService == null && jobExecutor.ModuleService == null)
                             select jobs).FirstOrDefault();

                if (dbJob == null)
                {
                    return false;
                }

                dbJob.LastTimestamp = status.LastTimestamp;
                dbJob.ResultCode = status.ResultCode;
                dbJob.Status = (int)status.Status;
                dbJob.StatusDescription = status.StatusDescription;

                // As above: an empty ReferenceID keeps the existing reference.
                if (!string.IsNullOrEmpty(status.ReferenceID))
                {
                    dbJob.InternalReferenceID = status.ReferenceID;
                }

                context.SubmitChanges();
                return true;
            }
        }

        /// <summary>
        /// Updates a Job's parameters (only those, that already exist in the job!)
        /// </summary>
        /// <param name="job">Job to be updated</param>
        /// <returns>Flag whether or not the job has been touched</returns>
        public static bool UpdateJobParameters(Job job)
        {
            ActionDataManager.VerifyValidity();

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var dbJob = (from jobs in context.RemoteJobs
                             where jobs.ID == job.ID
                             select jobs).FirstOrDefault();

                if (dbJob == null)
                {
                    return false;
                }

                // Only parameters already stored for the job are updated. Job parameters without a
                // matching database row are ignored. SingleOrDefault throws if two job parameters
                // share an entity ID.
                foreach (RemoteJobParameter param in dbJob.RemoteJobParameters)
                {
                    JobParameter jobParam =
                        job.Parameters.Where(p => p.Entity.ID == param.ID).SingleOrDefault();
                    if (jobParam != null)
                    {
                        param.Value = jobParam.Value;
                    }
                }

                context.SubmitChanges();
                return true;
            }
        }

        /// <summary>
        /// Updates the action definitions
        /// </summary>
        /// <param name="jobExecutor"></param>
        /// <returns></returns>
        public static ActionDefinitionUpdateResult UpdateActionDefinitions(IJobExecutor jobExecutor)
        {
            ActionDataManager.VerifyValidity();

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                ActionDefinitionUpdateResult updateResult = new ActionDefinitionUpdateResult();

                // For autogenerating remote actions with default parameter sets
                List<RemoteActionDefinition> insertedActionDefinitions = new List<RemoteActionDefinition>();

                // Loaded once into memory; all matching below runs on this list, not against the
                // database. Unlike the job queries, this one includes definitions with a null
                // ModuleService for every executor.
                var dbActionDefinations = (from rad in context.RemoteActionDefinitions
                                           where rad.Type == (int)jobExecutor.JobTypeSupported
                                           where (rad.Options & (int)RemoteActionDefinitionOptions.ExecutableAtCurrentServerOnly) == 0 ||
                                                 rad.ServerID == ActionDataManager.CurrentServerInstance.ID
                                           where rad.ModuleService == null || rad.ModuleService == jobExecutor.ModuleService
                                           select rad).ToList();

                // Only definitions that are global (no ServerID) or owned by this instance are
                // candidates for deletion. Definitions from other instances without the
                // same-instance option are visible for matching, but are never removed here. Each
                // matched definition is taken off this list; whatever remains at the end is
                // deleted or set invalid.
                List<RemoteActionDefinition> dbActionDefinitionsDelete = (from rad in dbActionDefinations
                                                                          where !rad.ServerID.HasValue || rad.ServerID == ActionDataManager.CurrentServerInstance.ID
                                                                          select rad).ToList();

                var actionDefinitionsNew = jobExecutor.GetActionDefinitions();
                // A null result from the executor means no definitions, so every candidate in the
                // delete list is removed or set invalid.
                if (actionDefinitionsNew != null)
                {
                    foreach (ActionDefinition definitionNew in actionDefinitionsNew)
                    {
                        // Try to find identical entry (Replace)
                        RemoteActionDefinition dbActionDefinition = (from rad in dbActionDefinations
                                                                     where rad.Name == definitionNew.Name &&
                                                                                    rad.ReferenceID == definitionNew.ReferenceID &&
                                                                                    (!rad.ServerID.HasValue || rad.ServerID == ActionDataManager.CurrentServerInstance.ID)
                                                                     select rad).FirstOrDefault();

                        // Try to Replace by ReferenceID only
                        if (dbActionDefinition == null && !string.IsNullOrEmpty(definitionNew.ReferenceID))
                        {
                            var dbActionDefinitionsRef = from rad in dbActionDefinations
                                                         where rad.ReferenceID == definitionNew.ReferenceID &&
                                                               (!rad.ServerID.HasValue || rad.ServerID == ActionDataManager.CurrentServerInstance.ID)
                                                         select rad;
                            // Only an unambiguous match is taken. With two or more candidates
                            // nothing is replaced and the next, looser rule is tried. Count and
                            // Single each enumerate the in-memory list again.
                            if (dbActionDefinitionsRef.Count() == 1)
                            {
                                dbActionDefinition = dbActionDefinitionsRef.Single();
                            }
                        }

                        // Try to Replace by Name and Location
                        if (dbActionDefinition == null && !string.IsNullOrEmpty(definitionNew.Location))
                        {
                            var dbActionDefinitionsRef = from rad in dbActionDefinations
                                                         where rad.Name == definitionNew.Name && rad.Location == definitionNew.Location &&
                                                               (!rad.ServerID.HasValue || rad.ServerID == ActionDataManager.CurrentServerInstance.ID)
                                                         select rad;
                            // Same rule as above: exactly one match on Name plus Location,
                            // otherwise fall through.
                            if (dbActionDefinitionsRef.Count() == 1)
                            {
                                dbActionDefinition = dbActionDefinitionsRef.Single();
                            }
                        }

                        // Try to find like entry (same name on the same instance) (Replace)
                        if (dbActionDefinition == null)
                        {
                            var dbActionDefinitionsRef = from rad in dbActionDefinations
                                                         where rad.Name == definitionNew.Name &&
                                                               (!rad.ServerID.HasValue || rad.ServerID == ActionDataManager.CurrentServerInstance.ID)
                                                         select rad;
                            // Last and loosest rule: match on Name alone, again only when exactly
                            // one candidate exists. If this fails too, a new definition is
                            // inserted.
                            if (dbActionDefinitionsRef.Count() == 1)
                            {
                                dbActionDefinition = dbActionDefinitionsRef.Single();
                            }
                        }
                        
                        if (dbActionDefinition == null)
                        {
                            // no match found, create new action
                            dbActionDefinition = new RemoteActionDefinition();
                            // The definition is bound to this server instance and executor before
                            // the insert is queued.
                            definitionNew.UpdateEntity(dbActionDefinition, ActionDataManager.CurrentServerInstance.ID, jobExecutor);
                            context.RemoteActionDefinitions.InsertOnSubmit(dbActionDefinition);
                            insertedActionDefinitions.Add(dbActionDefinition);
                            updateResult.Inserted.Add(dbActionDefinition.ToString());
                        }
                        else
                        {
                            // Copy the parameter collection now. UpdateEntity below changes it in
                            // place, and the old contents are needed afterwards to find dropped
                            // parameters.
                            var actionDefinitionParameterOld =
                                new List<RemoteActionDefinitionParameter>(dbActionDefinition.RemoteActionDefinitionParameters);

                            definitionNew.UpdateEntity(dbActionDefinition, ActionDataManager.CurrentServerInstance.ID, jobExecutor);

                            // match found, remove definition since this needs not being deleted at the end
                            dbActionDefinitionsDelete.Remove(dbActionDefinition);
                            updateResult.Updated.Add(dbActionDefinition.ToString());

                            // Except compares entity references. So the snapshot taken before
                            // UpdateEntity is what makes it possible to find parameters that
                            // UpdateEntity dropped from the collection. Those rows are deleted
                            // explicitly; removing them from the collection alone would leave them
                            // in the table.
                            var deleteList = actionDefinitionParameterOld.Except(dbActionDefinition.RemoteActionDefinitionParameters);
                            context.RemoteActionDefinitionParameters.DeleteAllOnSubmit(deleteList);
                        }
                    }
                }

                // Must run before SubmitChanges so that the deletes and invalid markings go out in
                // the same submit as the inserts and updates.
                RemoveActionDefinitionsOrSetInvalid(context, dbActionDefinitionsDelete);

                // add result
                updateResult.Deleted.AddRange(from def in dbActionDefinitionsDelete select def.ToString());

                // update
                context.SubmitChanges();

                // Generate Default Remote Actions for new Action Definitions
                try
                {
                    // Runs after the first SubmitChanges because database-generated IDs of the
                    // inserted definitions are only assigned on submit. Any exception here is
                    // swallowed, so the deletes and updates above stay committed and the result is
                    // still returned.
                    foreach (RemoteActionDefinition radNew in insertedActionDefinitions)
                    {
                        if (radNew != null)
                            context.sp_GenerateDefaultRemoteAction(radNew.ID);
                    }
                    context.SubmitChanges();
                }
                catch
                {
                    // ignore
                }

                return updateResult;
            }
        }

        /// <summary>
        /// Removes all action definitions for the jobExecutor's current instance and job type
        /// </summary>
        /// <param name="jobExecutor">Job Executor for which to delete all action definitions</param>
        public static void RemoveActionDefinitions(IJobExecutor jobExecutor)
        {
            ActionDataManager.VerifyValidity();

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // Clears both global and instance-owned definitions for this executor's type,
                // including those with a null ModuleService.
                List<RemoteActionDefinition> dbActionDefinitions = (from rad in context.RemoteActionDefinitions
                                                                    where rad.ServerID == null || rad.ServerID == ActionDataManager.CurrentServerInstance.ID
                                                                    where rad.Type == (int)jobExecutor.JobTypeSupported
                                                                    where rad.ModuleService == null || rad.ModuleService == jobExecutor.ModuleService
                                                                    select rad).ToList();

                RemoveActionDefinitionsOrSetInvalid(context, dbActionDefinitions);

                // update
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Deletes all action definitions of given type for matching instance and job type
        /// </summary>
        /// <param name="strModuleService">Name of job executor</param>
        public static void RemoveActionDefinitions(string strModuleService, int nType)
        {
            ActionDataManager.VerifyValidity();

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // Here ModuleService must match exactly. A null strModuleService becomes "= NULL"
                // in SQL and matches nothing.
                List<RemoteActionDefinition> dbActionDefinitions = (from rad in context.RemoteActionDefinitions
                                                                    where rad.ServerID == null || rad.ServerID == ActionDataManager.CurrentServerInstance.ID
                                                                    where rad.Type == nType
                                                                    where rad.ModuleService == strModuleService
                                                                    select rad).ToList();

                RemoveActionDefinitionsOrSetInvalid(context, dbActionDefinitions);

                // update
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Updates the status for all action definitions of provided job executor
        /// </summary>
        /// <param name="jobExecutor">Job Executor for which action definitions should be updated</param>
        /// <param name="status">new status</param>
        public static void SetActionDefinitionsStatus(IJobExecutor jobExecutor, RemoteActionStatus status)
        {
            ActionDataManager.VerifyValidity();

            // get the context...
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // find job executor's actions...
                List<RemoteActionDefinition> listActionDefinitions = (from rad in context.RemoteActionDefinitions
                                                                      where (rad.ServerID == null || rad.ServerID == ActionDataManager.CurrentServerInstance.ID)
                                                                      where rad.Type == (int)jobExecutor.JobTypeSupported
                                                                      where (rad.ModuleService == null || rad.ModuleService == jobExecutor.ModuleService)
                                                                      select rad).ToList();

                // change status...
                foreach (RemoteActionDefinition radToUpdate in listActionDefinitions)
                {
                    radToUpdate.ActionStatus = status;
                }

                // commit back
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Updates the status for all action definitions of provided job executor
        /// </summary>
        /// <param name="strModuleService">Job Executor for which action definitions should be updated</param>
        /// <param name="status">new status</param>
        public static void SetActionDefinitionsStatus(string strModuleService, int nType, RemoteActionStatus status)
        {
            ActionDataManager.VerifyValidity();

            // get the context...
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // find job executor's actions...
                List<RemoteActionDefinition> listActionDefinitions = (from rad in context.RemoteActionDefinitions
                                                                      where (rad.ServerID == null || rad.ServerID == ActionDataManager.CurrentServerInstance.ID)
                                                                      where rad.Type == nType
                                                                      where (rad.ModuleService == strModuleService)
                                                                      select rad).ToList();

                // change status...
                foreach (RemoteActionDefinition radToUpdate in listActionDefinitions)
                {
                    radToUpdate.ActionStatus = status;
                }

                // commit back
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Removes all action definitions for modules that are intended for the same module name,
        /// but the enum exceptModuleServices contains another module that has already been updated
        /// </summary>
        public static void RemoveActionDefinitionsExceptForJobExecutors(string strModuleName, IEnumerable<IJobExecutor> listJobExecutors)
        {
            ActionDataManager.VerifyValidity();

            // create list of module services that may remain
            IEnumerable<string> enumExceptModuleServices = (from executor in listJobExecutors select executor.ModuleService).Distinct();

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                List<RemoteActionDefinition> dbActionDefinitions = (from rad in context.RemoteActionDefinitions
                                                                    where rad.ServerID == null || rad.ServerID == ActionDataManager.CurrentServerInstance.ID
                                                                    where rad.ModuleService.StartsWith(strModuleName)
                                                                    where !enumExceptModuleServices.Contains(rad.ModuleService)
                                                                    select rad).ToList();

                RemoveActionDefinitionsOrSetInvalid(context, dbActionDefinitions);

                // submit changes to db
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Removes all action definitions in provided list OR
        /// sets them to invalid if there are remote actions in the tables referencing this action definition
        /// </summary>
        /// <param name="context">Current data context</param>
        /// <param name="listRADefinitions">List of remote action definitions to delete</param>
        private static void RemoveActionDefinitionsOrSetInvalid(MMEADataContext context, List<RemoteActionDefinition> listRADefinitions)
        {
            // Work on a copy so that the caller's list stays complete. UpdateActionDefinitions
            // reports every entry of it as deleted, including the ones only set invalid.
            List<RemoteActionDefinition> listRADefinitionsToRemove = new List<RemoteActionDefinition>(listRADefinitions);

            // The action definitions which should not be removed since they are still referenced in the Remote Actions table...
            List<RemoteActionDefinition> listRADefinitionsSetInvalid =
                (from def in listRADefinitionsToRemove where (def.RemoteActions.Count > 0) select def).ToList();

            // ... and set them to invalid status instead of removing them
            listRADefinitionsSetInvalid.ForEach(def => def.Status = (int)RemoteActionStatus.Invalid);

            // Action definitions which are not referenced and thus can be removed
            listRADefinitionsToRemove.RemoveAll(def => listRADefinitionsSetInvalid.Contains(def));

            // Also remove all parameters of action defs to remove
            context.RemoteActionDefinitionParameters.DeleteAllOnSubmit(from defParam in context.RemoteActionDefinitionParameters
                                                                      where listRADefinitionsToRemove.Select(def => def.ID).Contains(defParam.ActionDefinitionID)
                                                                      select defParam);
            
            // Finally delete the action definitions
            context.RemoteActionDefinitions.DeleteAllOnSubmit(listRADefinitionsToRemove);
        }

        /// <summary>
        /// Gets a Job that has been created for the current module and job type
        /// </summary>
        /// <param name="jobExecutor">Job Executor responsible for the job</param>
        /// <param name="nJobID">ID of the Job to retrieve; if 0, ReferenceID is used to retrieve the job.</param>
        /// <param name="strInternalReferenceID">Internal Reference ID of the Job to retrieve (Job ID has to be 0)</param>
        /// <returns>Job if exists</returns>
        public static Job GetRunningJob(IJobExecutor jobExecutor, int nJobID, string strInternalReferenceID)
        {
            ActionDataManager.VerifyValidity();
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                DataLoadOptions loadOptions = new DataLoadOptions();

                loadOptions.LoadWith<RemoteJob>(j => j.AccountCredential);
                loadOptions.LoadWith<RemoteJob>(j => j.RemoteAction);
                loadOptions.LoadWith<RemoteJob>(j => j.MMPROFILE);
                loadOptions.LoadWith<RemoteAction>(a => a.RemoteActionDefinition);
                loadOptions.LoadWith<RemoteJob>(j => j.RemoteJobParameters);
                loadOptions.LoadWith<RemoteJobParameter>(jp => jp.RemoteActionParameter);
                loadOptions.LoadWith<RemoteActionParameter>(ap => ap.RemoteActionDefinitionParameter);
                context.LoadOptions = loadOptions;

                RemoteJob dbJob = (from jobs in context.RemoteJobs
                                   where (jobs.RemoteAction.RemoteActionDefinition.Options & (int)RemoteActionDefinitionOptions.ExecutableAtCurrentServerOnly) == 0 ||
                                                        jobs.RemoteAction.RemoteActionDefinition.ServerID == ActionDataManager.CurrentServerInstance.ID
                                   where (jobs.ID == nJobID || nJobID == 0 && jobs.InternalReferenceID == strInternalReferenceID)
                                   where jobs.RemoteAction.RemoteActionDefinition.Type == (int)jobExecutor.JobTypeSupported
                                   where jobs.RemoteAction.RemoteActionDefinition.ModuleService == jobExecutor.ModuleService
                                        || (jobs.RemoteAction.RemoteActionDefinition.ModuleService == null && jobExecutor.ModuleService == null)
                                   select jobs).FirstOrDefault();


                if (dbJob == null)
                {
                    return null;
                }

                dbJob.LoadDetails();
                return new Job(dbJob);
            }
        }
    }
}
