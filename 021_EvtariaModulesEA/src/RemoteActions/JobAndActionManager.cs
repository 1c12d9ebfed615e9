/*
 * Coordinates a set of job executors against the action database. Three callback timers drive the
 * work: one imports action definitions, one refreshes the status of running jobs, and one polls
 * for new jobs. SQL eventing can replace the polling timer, and the timer takes over again
 * whenever eventing cannot be set up. Each executor is held as a JobExecutorWrapperAsynch in one
 * shared list, and every pass over that list takes the list's lock. Per-executor work such as
 * imports and status updates also locks the wrapper itself. The wrappers' start and completion
 * events come back here to be logged and forwarded to the callback handler. Execution failures are
 * wrapped in JobExecutionException before they reach the handler.
 */
namespace Evtaria.Modules.EA.RemoteActions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Evtaria.Common.Exceptions;
    using Evtaria.Common.Logging;
    using Evtaria.Common.Timer;
    using Evtaria.DataAccess.EA;
    using Evtaria.Models.RemoteActions;

    // ReSharper disable once CheckNamespace
    public class JobAndActionManager
    {
        /// <summary>
        /// Backing field for UseSqlEventingForNewJobs; Start reads it, and the setter only switches
        /// the mechanism while the manager is started.
        /// </summary>
        bool m_bUseSqlEventingForNewJobs;
        /// <summary>
        /// Cached server ID; zero or below means it has not been read yet, so GetServerID reads it
        /// again.
        /// </summary>
        int m_nServerID;

        CallbackTimer m_timerActionDefinitionImport;
        CallbackTimer m_timerJobStatusUpdate;
        CallbackTimer m_timerJobExecution;

        SqlEventing m_SqlEventing;

        /// <summary>
        /// One-shot flag consumed by the parameterless ImportAllActionDefinitions, which resets it
        /// to false afterwards.
        /// </summary>
        bool m_bNextImportForNewJobExecutorsOnly;

        /// <summary>
        /// Set under the list lock while an import walks its snapshot of wrappers;
        /// UnregisterAllJobExecutors waits until it is false again.
        /// </summary>
        bool m_bImportRunning;


        public bool Started { get; private set; }

        /// <summary>
        /// Switches between eventing and polling at runtime. When started, enabling eventing stops
        /// the polling timer only if InitSqlEventing succeeds, and keeps or restarts polling if it
        /// fails; disabling eventing tears it down and restarts polling. When not started, only the
        /// flag is stored.
        /// </summary>
        public bool UseSqlEventingForNewJobs
        {
            get { return this.m_bUseSqlEventingForNewJobs; }
            set
            {
                this.m_bUseSqlEventingForNewJobs = value;

                if (Started)
                {
                    if (this.m_bUseSqlEventingForNewJobs)
                    {
                        if (InitSqlEventing())
                            this.m_timerJobExecution.Stop();
                        else
                            this.m_timerJobExecution.Start();
                    }
                    else
                    {
                        ExitSqlEventing();
                        this.m_timerJobExecution.Start();
                    }
                }
            }
        }

        public CTraceLogger Logger { get; set; }

        internal IJobAndActionManagerCallbackHandler CallbackHandler { get; set; }

        /// <summary>
        /// Manager-wide status: DBError after a connection or validity failure, OK after Start,
        /// Inactive after construction and Stop. GetJobExecutorStatus prefers it over each
        /// executor's own status.
        /// </summary>
        private JobExecutorStatus Status { get; set; }

        /// <summary>
        /// Takes its logger from the callback handler and also assigns it to the static
        /// BaseDataManager.Logger, so data access code logs through the same logger.
        /// </summary>
        public JobAndActionManager(IJobAndActionManagerCallbackHandler callbackHandler)
        {
            this.CallbackHandler = callbackHandler;
            this.Logger = callbackHandler.Logger;
            BaseDataManager.Logger = this.Logger;
            this.JobExecutors = new List<JobExecutorWrapperAsynch>();

            this.m_timerActionDefinitionImport = new CallbackTimer(this.ImportAllActionDefinitions_Proc, this);
            this.m_timerJobStatusUpdate = new CallbackTimer(this.UpdateRunningJobsStatus_Proc, this);
            this.m_timerJobExecution = new CallbackTimer(this.JobPolling_Proc, this, 20000, 2000);

            this.Status = JobExecutorStatus.Inactive;
        }

        /// <summary>
        /// A failure here marks the manager DBError before the exception is rethrown to the caller.
        /// </summary>
        public void SetDatabaseConnection(string strConnection)
        {
            try
            {
                ActionDataManager.SetDatabaseConnection(strConnection);
            }
            catch
            {
                this.Status = JobExecutorStatus.DBError;
                throw;
            }
        }

        /// <summary>
        /// Reads the ID lazily from the current server instance; if that read gives zero or less,
        /// the next call reads it again.
        /// </summary>
        private int GetServerID()
        {
            if (this.m_nServerID <= 0)
                this.m_nServerID = ActionDataManager.CurrentServerInstance.ID;

            return this.m_nServerID;
        }

        private List<JobExecutorWrapperAsynch> JobExecutors { get; set; }

        /// <summary>
        /// The setter passes the same value as both due time and period, so a change takes effect
        /// from the next due time instead of waiting for the old schedule.
        /// </summary>
        public TimeSpan? ActionDefinitionImportInterval
        {
            get { return this.m_timerActionDefinitionImport.Interval; }
            set { this.m_timerActionDefinitionImport.Change(value, value); }
        }

        public TimeSpan? JobStatusUpdateInterval
        {
            get { return this.m_timerJobStatusUpdate.Interval; }
            set { this.m_timerJobStatusUpdate.Change(value, value); }
        }

        public TimeSpan? JobExecutionInterval
        {
            get { return this.m_timerJobExecution.Interval; }
            set { this.m_timerJobExecution.Change(value, value); }
        }

        /// <summary>
        /// A second call while started does nothing. If VerifyValidity throws, the manager is
        /// marked DBError and no timer starts, so Started stays false. The import and status timers
        /// always start; the polling timer starts only when eventing is off or its setup fails.
        /// Started is set last, so the UseSqlEventingForNewJobs setter does not react during
        /// startup.
        /// </summary>
        public void Start()
        {
            if (this.Started)
                return;

            try
            {
                ActionDataManager.VerifyValidity();
            }
            catch
            {
                this.Status = JobExecutorStatus.DBError;
                throw;
            }

            this.m_timerActionDefinitionImport.Start();
            this.Logger.LogInfo(this, "Start", "", "Action Definition import timer started.");
            this.m_timerJobStatusUpdate.Start();
            this.Logger.LogInfo(this, "Start", "", "Job Status update timer started.");

            if (this.UseSqlEventingForNewJobs)
            {
                this.Logger.LogInfo(this, "Start", "", "Try to initialize SQL eventing for new jobs.");
                if (!InitSqlEventing())
                {
                    this.Logger.LogWarn(this, "Start", "", "Initializing of SQL eventing failed. Starting Job Polling timer...");
                    this.m_timerJobExecution.Start();
                    this.Logger.LogInfo(this, "Start", "", "Job Polling timer started.");
                }
                else
                {
                    this.Logger.LogInfo(this, "Start", "", "SQL eventing for new jobs initialized.");
                }
            }
            else
            {
                this.m_timerJobExecution.Start();
                this.Logger.LogInfo(this, "Start", "", "Job Polling timer started.");
            }

            this.Started = true;
            this.Status = JobExecutorStatus.OK;
        }

        /// <summary>
        /// Started is cleared first, so the UseSqlEventingForNewJobs setter no longer switches
        /// mechanisms. Eventing is then released for each wrapper before all three timers are
        /// stopped.
        /// </summary>
        public void Stop()
        {
            this.Started = false;
            this.Status = JobExecutorStatus.Inactive;

            ExitSqlEventing();

            this.m_timerActionDefinitionImport.Stop();
            this.m_timerJobStatusUpdate.Stop();
            this.m_timerJobExecution.Stop();
        }

        /// <summary>
        /// Only detaches the event handlers; the wrappers stay in the list and the timers are left
        /// as they are.
        /// </summary>
        public void Exit()
        {
            lock (this.JobExecutors)
            {
                foreach (JobExecutorWrapperAsynch wrapper in this.JobExecutors)
                {
                    wrapper.OnJobExecutionStarted -= this.JobExecutor_OnJobExecutionStarted;
                    wrapper.OnJobExecutionCompleted -= this.JobExecutor_OnJobExecutionCompleted;
                }
            }
        }

        /// <summary>
        /// Does nothing for an executor that is already registered. A plain executor is wrapped and
        /// given the manager's logger, while a wrapper is used as it is. If eventing is active, the
        /// new wrapper subscribes at once; a failure there propagates after the wrapper has already
        /// been added to the list.
        /// </summary>
        public void RegisterJobExecutor(IJobExecutor jobExecutor)
        {
            if (IsJobExecutorRegistered(jobExecutor))
                return;

            JobExecutorWrapperAsynch wrapper;
            if (!(jobExecutor is JobExecutorWrapperAsynch))
            {
                wrapper = new JobExecutorWrapperAsynch(jobExecutor);
                wrapper.Logger = Logger;
            }
            else
                wrapper = jobExecutor as JobExecutorWrapperAsynch;

            wrapper.OnJobExecutionStarted += this.JobExecutor_OnJobExecutionStarted;
            wrapper.OnJobExecutionCompleted += this.JobExecutor_OnJobExecutionCompleted;

            lock (this.JobExecutors)
            {
                JobExecutors.Add(wrapper);
            }

            if (this.SqlEventingInitialized)
                this.InitSqlEventing(wrapper);
        }

        /// <summary>
        /// Matches in three ways, all by reference: the wrapper itself, the executor inside a
        /// passed wrapper, or a plain executor. For example, a fresh wrapper around an already
        /// registered executor X counts as registered through the second check.
        /// </summary>
        public bool IsJobExecutorRegistered(IJobExecutor jobExecutor)
        {
            lock (this.JobExecutors)
            {
                if (jobExecutor is JobExecutorWrapperAsynch)
                {
                    if (this.JobExecutors.Contains(jobExecutor as JobExecutorWrapperAsynch))
                        return true;

                    if (this.JobExecutors.Exists(je => je.JobExecutor == (jobExecutor as JobExecutorWrapperAsynch).JobExecutor))
                        return true;
                }

                return this.JobExecutors.Exists(je => je.JobExecutor == jobExecutor);
            }
        }

        /// <summary>
        /// Uses the same three matches as IsJobExecutorRegistered, trying the plain executor first.
        /// Because SingleOrDefault is used, more than one match throws instead of picking one, and
        /// no match returns null.
        /// </summary>
        private JobExecutorWrapperAsynch GetRegisteredJobExecutorWrapper(IJobExecutor jobExecutor)
        {
            lock (this.JobExecutors)
            {
                JobExecutorWrapperAsynch wrapper = this.JobExecutors.SingleOrDefault(je => je.JobExecutor == jobExecutor);

                if (wrapper == null && jobExecutor is JobExecutorWrapperAsynch)
                {
                    wrapper = this.JobExecutors.SingleOrDefault(j => j == jobExecutor);

                    if (wrapper == null)
                        wrapper = this.JobExecutors.SingleOrDefault(je => je.JobExecutor == (jobExecutor as JobExecutorWrapperAsynch).JobExecutor);
                }

                return wrapper;
            }
        }

        /// <summary>
        /// An unknown executor is ignored. Eventing is released before the handlers are detached,
        /// and the removal and optional deletion of definitions happen together under the list
        /// lock.
        /// </summary>
        public void UnregisterJobExecutor(IJobExecutor jobExecutor, bool bDeleteActionDefinitions)
        {
            JobExecutorWrapperAsynch wrapper = GetRegisteredJobExecutorWrapper(jobExecutor);
            if (wrapper != null)
            {
                if (this.SqlEventingInitialized)
                    this.ExitSqlEventing(wrapper);

                wrapper.OnJobExecutionStarted -= this.JobExecutor_OnJobExecutionStarted;
                wrapper.OnJobExecutionCompleted -= this.JobExecutor_OnJobExecutionCompleted;

                lock (this.JobExecutors)
                {
                    JobExecutors.Remove(wrapper);

                    if (bDeleteActionDefinitions)
                        ActionDataManager.RemoveActionDefinitions(wrapper);
                }
            }
        }

        /// <summary>
        /// Loops until no import is running, because an import works on a snapshot that may still
        /// use these wrappers. The 100 ms sleep happens outside the lock, so the import can finish
        /// and clear m_bImportRunning.
        /// </summary>
        public void UnregisterAllJobExecutors(bool bDeleteActionDefinitions)
        {
            bool bLoop = true;
            while (bLoop)
            {
                lock (this.JobExecutors)
                {
                    if (!this.m_bImportRunning)
                    {
                        foreach (JobExecutorWrapperAsynch wrapper in this.JobExecutors)
                        {
                            wrapper.OnJobExecutionStarted -= this.JobExecutor_OnJobExecutionStarted;
                            wrapper.OnJobExecutionCompleted -= this.JobExecutor_OnJobExecutionCompleted;

                            if (this.SqlEventingInitialized)
                                this.ExitSqlEventing(wrapper);

                            if (bDeleteActionDefinitions)
                                ActionDataManager.RemoveActionDefinitions(wrapper);
                        }

                        JobExecutors.Clear();
                        break;
                    }
                }

                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Registers each parent that is itself an executor, and every non-null public or
        /// non-public instance property whose type implements IJobExecutor, wrapping each with true
        /// as the second constructor argument. Every executor found is crossed off the list of
        /// previously automatic ones. Whatever remains on that list is unregistered, keeping its
        /// definitions. A null array returns before anything is touched.
        /// </summary>
        internal void FindAndRegisterAllJobExecutors(params object[] objParents)
        {
            if (objParents == null)
                return;

            List<IJobExecutor> jobExecutors = GetAllAutomaticallyRegisteredJobExecutors();

            foreach (object objParent in objParents)
            {
                if (objParent is IJobExecutor)
                {
                    RegisterJobExecutor(new JobExecutorWrapperAsynch((IJobExecutor)objParent, true));
                    jobExecutors.Remove(objParent as IJobExecutor);
                }

                foreach (System.Reflection.PropertyInfo pi in objParent.GetType().GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                {
                    if (typeof(IJobExecutor).IsAssignableFrom(pi.PropertyType))
                    {
                        IJobExecutor jobExecutor = pi.GetValue(objParent, null) as IJobExecutor;

                        if (jobExecutor != null)
                        {
                            RegisterJobExecutor(new JobExecutorWrapperAsynch(jobExecutor, true));
                            jobExecutors.Remove(jobExecutor);
                        }
                    }
                }
            }

            foreach (IJobExecutor je in jobExecutors)
            {
                UnregisterJobExecutor(je, false);
            }
        }

        /// <summary>
        /// Filters by the wrapped executor's type. Active is checked only when bActiveOnly is true.
        /// Returns a new list of the unwrapped executors.
        /// </summary>
        public List<IJobExecutor> GetRegisteredJobExecutors<T>(bool bActiveOnly = false) where T : IJobExecutor
        {
            lock (this.JobExecutors)
            {
                return this.JobExecutors.Where(je => (je.JobExecutor is T) && (je.Active || bActiveOnly == false)).Select(je => je.JobExecutor).ToList();
            }
        }

        public List<IJobExecutor> GetAllRegisteredJobExecutors()
        {
            lock (this.JobExecutors)
            {
                return this.JobExecutors.Select(je => je.JobExecutor).ToList();
            }
        }

        private List<IJobExecutor> GetAllAutomaticallyRegisteredJobExecutors()
        {
            lock (this.JobExecutors)
            {
                return this.JobExecutors.Where(je => je.AutomaticallyRegistered).Select(je => je.JobExecutor).ToList();
            }
        }

        /// <summary>
        /// Returns null when no wrapper has the name; SingleOrDefault throws if two wrappers share
        /// it.
        /// </summary>
        public IJobExecutor GetRegisteredJobExecutor(string strName)
        {
            lock (this.JobExecutors)
            {
                return this.JobExecutors.Where(je => je.Name == strName).Select(je => je.JobExecutor).SingleOrDefault();
            }
        }

        public void SetActionDefinitionsStatus(IJobExecutor jobExecutor, RemoteActionStatus status)
        {
            ActionDataManager.SetActionDefinitionsStatus(jobExecutor, status);
        }

        public void RemoveActionDefinitions(string strModuleService, RemoteActionTypes type)
        {
            ActionDataManager.RemoveActionDefinitions(strModuleService, (int)type);
        }

        public void SetActionDefinitionsStatus(string strModuleService, RemoteActionTypes type, RemoteActionStatus status)
        {
            ActionDataManager.SetActionDefinitionsStatus(strModuleService, (int)type, status);
        }

        /// <summary>
        /// Holds the list lock for the whole pass. Each wrapper is drained of jobs until
        /// ExecuteNextJob returns false, and then gets its first definition import if none was ever
        /// called. An exception is reported for that wrapper only, and the loop moves on to the
        /// next one.
        /// </summary>
        private void JobPolling_Proc(object target)
        {
            lock (this.JobExecutors)
            {
                foreach (JobExecutorWrapperAsynch wrapper in JobExecutors)
                {
                    try
                    {
                        while (ExecuteNextJob(wrapper)) ;

                        if (!wrapper.DefinitionsImportCalled)
                            this.ImportActionDefinitions(wrapper);
                    }
                    catch (Exception ex)
                    {
                        CallbackHandler.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this, wrapper.SubServiceName, wrapper.Logger);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a job was fetched and handed to the wrapper without an exception.
        /// If CanExecuteJob stays true and three jobs are pending, the polling loop makes four
        /// calls, and the fourth returns false because GetNextJob gives null. A database failure
        /// marks the wrapper DBError and propagates. An execution error is reported and returns
        /// false, so that wrapper waits for the next tick.
        /// </summary>
        private bool ExecuteNextJob(JobExecutorWrapperAsynch wrapper)
        {
            if (wrapper.CanExecuteJob())
            {
                Job job = null;
                try
                {
                    job = ActionDataManager.GetNextJob(wrapper.JobExecutor);
                    wrapper.Status = JobExecutorStatus.OK;
                }
                catch
                {
                    wrapper.Status = JobExecutorStatus.DBError;
                    throw;
                }

                if (job == null)
                    return false;

                try
                {
                    wrapper.ExecuteJob(job);
                    return true;
                }
                catch (Exception ex)
                {
                    HandleJobExecutionError(wrapper, job, ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Raised by a wrapper when a job starts. It logs the job and user, then sends the same
        /// text as an information message under the wrapper's sub-service name.
        /// </summary>
        private void JobExecutor_OnJobExecutionStarted(object sender, EventArgsJobExecutionStarted e)
        {
            string strMessage = string.Format("Executing Job {0} for User with ID {1}", e.Job.ToString(), e.Job.ProfileID);
            Logger.LogInfo(this, "ExecuteNextJob", e.Job.ToString(), strMessage);
            JobExecutorWrapperAsynch wrapper = sender as JobExecutorWrapperAsynch;
            CallbackHandler.SendInfoMessage(wrapper.SubServiceName, "information", strMessage, 6000);
        }

        /// <summary>
        /// ThrowOnError turns an error-carrying event into an exception, so asynchronous failures
        /// reach the same HandleJobExecutionError path as failures thrown directly by ExecuteJob.
        /// </summary>
        private void JobExecutor_OnJobExecutionCompleted(object sender, EventArgsJobExecutionCompleted e)
        {
            try
            {
                e.ThrowOnError();

                string strMessage = string.Format("Job {0} for User with ID {1} executed. Result: {2} ({3})", e.Job.ToString(), e.Job.ProfileID, e.ExecutionStatus.StatusDescription, e.ExecutionStatus.ResultCode);
                Logger.LogInfo(this, "ExecuteNextJob", e.Job.ToString(), strMessage);
                JobExecutorWrapperAsynch wrapper = sender as JobExecutorWrapperAsynch;
                CallbackHandler.SendInfoMessage(wrapper.SubServiceName, "information", strMessage, 6001);
            }
            catch (Exception ex)
            {
                HandleJobExecutionError(sender as JobExecutorWrapperAsynch, e.Job, ex);
            }
        }

        /// <summary>
        /// A JobExecutionException keeps its own error code. Any other exception is wrapped with a
        /// message naming the job and user, and with error code -1.
        /// </summary>
        private void HandleJobExecutionError(JobExecutorWrapperAsynch wrapper, Job job, Exception ex)
        {
            if (ex is JobExecutionException)
            {
                HandleJobExecutionError(wrapper, ex as JobExecutionException);
                return;
            }

            string strMessage = string.Format("Error on executing Job {0} for User with ID {1}: {2}", job.ToString(), job.ProfileID, ex.Message);
            HandleJobExecutionError(wrapper, new JobExecutionException(job, strMessage, ex, -1));
        }

        /// <summary>
        /// Reports under the wrapper's sub-service name but through the manager's logger.
        /// </summary>
        private void HandleJobExecutionError(JobExecutorWrapperAsynch wrapper, JobExecutionException ex)
        {
            CallbackHandler.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, ex.ErrorCode, this, wrapper.SubServiceName, this.Logger);
        }

        private bool SqlEventingInitialized { get; set; }

        /// <summary>
        /// Returns true at once if eventing is already set up. Otherwise it builds eventing on the
        /// stored connection string and tests it with a 15-second timeout; a failed test stops and
        /// discards it. Each registered wrapper then subscribes, and the flag is set only after all
        /// of them succeed. Any exception tears everything down and returns false, which makes
        /// callers fall back to polling.
        /// </summary>
        private bool InitSqlEventing()
        {
            if (this.SqlEventingInitialized)
                return true;

            try
            {
                this.m_SqlEventing = new SqlEventing(ActionDataManager.SQLConnectionString);
                this.m_SqlEventing.Start();

                if (!this.m_SqlEventing.TestEventing(new TimeSpan(0, 0, 15)))
                {
                    this.m_SqlEventing.Stop();
                    this.m_SqlEventing = null;
                    this.Logger.LogError(this, "InitSqlEventing", "", "SQL Eventing for new jobs not working for Database.");
                    this.SqlEventingInitialized = false;
                    return false;
                }

                lock (JobExecutors)
                {
                    foreach (JobExecutorWrapperAsynch wrapper in this.JobExecutors)
                        this.InitSqlEventing(wrapper);
                }

                this.SqlEventingInitialized = true;
                return true;
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "InitSqlEventing", "", "Error on initializing SQL eventing for new jobs: " + this.Logger.FormatExceptionLogString(ex));
                ExitSqlEventing();
                return false;
            }
        }

        /// <summary>
        /// The flag is cleared before anything that can fail. All errors are swallowed, so Stop and
        /// the property setter always carry on.
        /// </summary>
        private void ExitSqlEventing()
        {
            this.SqlEventingInitialized = false;

            try
            {
                lock (JobExecutors)
                {
                    foreach (JobExecutorWrapperAsynch wrapper in JobExecutors)
                        ExitSqlEventing(wrapper);
                }

                if (this.m_SqlEventing != null)
                    this.m_SqlEventing.Stop();
            }
            catch { }
        }

        /// <summary>
        /// Reports the failure and then rethrows it, so the bulk InitSqlEventing can fall back to
        /// polling and RegisterJobExecutor passes the error on to its caller.
        /// </summary>
        private void InitSqlEventing(JobExecutorWrapperAsynch jobExecutor)
        {
            try
            {
                jobExecutor.InitSqlEventing(this.m_SqlEventing.SqlConnection);
            }
            catch (Exception ex)
            {
                CallbackHandler.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this, null, this.Logger);
                throw ex;
            }
        }

        /// <summary>
        /// Reports but swallows the failure, so loops over all wrappers keep releasing the rest.
        /// </summary>
        private void ExitSqlEventing(JobExecutorWrapperAsynch jobExecutor)
        {
            try
            {
                jobExecutor.ExitSqlEventing();
            }
            catch (Exception ex)
            {
                CallbackHandler.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this, null, this.Logger);
            }
        }

        /// <summary>
        /// A registered executor is updated through its wrapper, under the wrapper's lock.
        /// Otherwise the update goes straight to the database, locked on the executor object.
        /// </summary>
        public void UpdateJob(IJobExecutor jobExecutor, string strReferenceID, JobExecutionStatus status)
        {
            JobExecutorWrapperAsynch wrapper = GetRegisteredJobExecutorWrapper(jobExecutor);
            if (wrapper != null)
            {
                lock (wrapper)
                {
                    wrapper.UpdateJobStatus(strReferenceID, status);
                }
            }
            else
            {
                lock (jobExecutor)
                {
                    ActionDataManager.UpdateJob(jobExecutor, strReferenceID, status);
                }
            }
        }

        /// <summary>
        /// Same routing as the reference-ID overload; in the unregistered path only the numeric job
        /// ID is passed to the data manager.
        /// </summary>
        public void UpdateJob(IJobExecutor jobExecutor, int nJobID, JobExecutionStatus status)
        {
            JobExecutorWrapperAsynch wrapper = GetRegisteredJobExecutorWrapper(jobExecutor);
            if (wrapper != null)
            {
                lock (wrapper)
                {
                    wrapper.UpdateJobStatus(nJobID, status);
                }
            }
            else
            {
                lock (jobExecutor)
                {
                    ActionDataManager.UpdateJob(nJobID, status);
                }
            }
        }

        /// <summary>
        /// A failure is reported with the job's text as context and is not rethrown.
        /// </summary>
        private void UpdateJobStatus(JobExecutorWrapperAsynch jobExecutor, Job job, JobExecutionStatus status)
        {
            try
            {
                jobExecutor.UpdateJobStatus(job, status);
            }
            catch (Exception ex)
            {
                CallbackHandler.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this, job.ToString(), Logger);
            }
        }

        private void UpdateRunningJobsStatus_Proc(object target)
        {
            UpdateRunningJobsStatus();
        }

        /// <summary>
        /// Runs under the list lock. A failure in one wrapper is wrapped in a ModuleException and
        /// reported, and the remaining wrappers are still updated.
        /// </summary>
        public void UpdateRunningJobsStatus()
        {
            lock (JobExecutors)
            {
                foreach (JobExecutorWrapperAsynch jobExecutor in JobExecutors)
                {
                    try
                    {
                        UpdateRunningJobsStatus(jobExecutor);
                    }
                    catch (Exception ex)
                    {
                        ModuleException moduleException = new ModuleException("Error updating Status for Jobs: " + ex.Message, ex);
                        CallbackHandler.HandleException(moduleException, ExceptionLevel.Error, ExceptionFlags.None, -1, this, null, Logger);
                    }
                }
            }
        }


        /// <summary>
        /// Takes the same wrapper lock as UpdateJob and ImportActionDefinitions, so a status
        /// refresh never overlaps them for one wrapper. Inactive wrappers are skipped.
        /// </summary>
        internal void UpdateRunningJobsStatus(JobExecutorWrapperAsynch jobExecutor)
        {
            lock (jobExecutor)
            {
                if (!jobExecutor.Active)
                    return;

                jobExecutor.UpdateRunningJobStatus();
            }
        }


        private void ImportAllActionDefinitions_Proc(object target)
        {
            ImportAllActionDefinitions();
        }

        /// <summary>
        /// A zero due time makes the import run right away on the timer's thread, while the period
        /// stays the current import interval.
        /// </summary>
        public void BeginImportAllActionDefinitions()
        {
            this.m_timerActionDefinitionImport.Change(TimeSpan.Zero, ActionDefinitionImportInterval);
        }

        /// <summary>
        /// Sets the one-shot flag before the immediate run, so that run reads it.
        /// </summary>
        public void BeginImportAllActionDefinitions(bool bForNewJobExecutorsOnly)
        {
            this.m_bNextImportForNewJobExecutorsOnly = bForNewJobExecutorsOnly;
            BeginImportAllActionDefinitions();
        }

        /// <summary>
        /// For example, after BeginImportAllActionDefinitions(true), the immediate run skips
        /// wrappers that already imported, and later runs import all wrappers again.
        /// </summary>
        public void ImportAllActionDefinitions()
        {
            ImportAllActionDefinitions(this.m_bNextImportForNewJobExecutorsOnly);
            this.m_bNextImportForNewJobExecutorsOnly = false;
        }

        /// <summary>
        /// The wrappers are copied under the lock, so registrations made during the import do not
        /// disturb the loop; the running flag tells UnregisterAllJobExecutors to wait. Each
        /// wrapper's failure is reported on its own and does not stop the others.
        /// </summary>
        public void ImportAllActionDefinitions(bool bForNewJobExecutorsOnly)
        {
            List<JobExecutorWrapperAsynch> wrappers = new List<JobExecutorWrapperAsynch>();

            lock (this.JobExecutors)
            {
                this.m_bImportRunning = true;
                wrappers.AddRange(JobExecutors);
            }

            foreach (JobExecutorWrapperAsynch jobExecutor in wrappers)
            {
                try
                {
                    if (bForNewJobExecutorsOnly && jobExecutor.DefinitionsImportCalled)
                        continue;

                    ImportActionDefinitions(jobExecutor);
                }
                catch (Exception ex)
                {
                    ModuleException moduleException = new ModuleException("Error importing Action definitions: " + ex.Message, ex);
                    CallbackHandler.HandleException(moduleException, ExceptionLevel.Error, ExceptionFlags.None, -1, this, null, Logger);
                }
            }

            lock (this.JobExecutors)
            {
                this.m_bImportRunning = false;
            }
        }

        /// <summary>
        /// Accepts either a wrapper or a plain executor. An unregistered or inactive executor is
        /// ignored. A wrapper whose import is already running is skipped under its lock. The
        /// inserted, updated and deleted counts are logged only at DEBUG level.
        /// </summary>
        public void ImportActionDefinitions(IJobExecutor jobExecutor)
        {
            JobExecutorWrapperAsynch wrapper = null;
            if (jobExecutor is JobExecutorWrapperAsynch)
                wrapper = jobExecutor as JobExecutorWrapperAsynch;
            else
                wrapper = GetRegisteredJobExecutorWrapper(jobExecutor);

            if (wrapper == null)
                return;

            if (!wrapper.Active)
                return;

            lock (wrapper)
            {
                if (wrapper.DefinitionsImportRunning)
                {
                    Logger.LogDebug(this, "ImportAllActionDefinitions", string.Empty, "Skipping import of action definitions from {0}. An import process is already running.", new object[] { jobExecutor.ToString() });
                    return;
                }

                Logger.LogDebug(this, "ImportAllActionDefinitions", "", "Importing Action Definitions from {0}...", new object[] { jobExecutor.ToString() });
                ActionDefinitionUpdateResult result = ActionDataManager.UpdateActionDefinitions(jobExecutor);
                if (Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
                {
                    Logger.LogDebug(this, "ImportAllActionDefinitions", "", "Action Definitions added: {0}", new object[] { result.Inserted.Count });
                    Logger.LogDebug(this, "ImportAllActionDefinitions", "", "Action Definitions updated: {0}", new object[] { result.Updated.Count });
                    Logger.LogDebug(this, "ImportAllActionDefinitions", "", "Action Definitions removed: {0}", new object[] { result.Deleted.Count });
                }
                Logger.LogDebug(this, "ImportAllActionDefinitions", "", "Action Definitions from {0} imported.", new object[] { jobExecutor.ToString() });
            }
        }

        /// <summary>
        /// Deletes stored definitions for the handler's service name, keeping those of currently
        /// registered executors. The list lock stays held while the database call runs.
        /// </summary>
        public void RemoveActionDefinitionsExceptForRegisteredJobExecutors()
        {
            lock (JobExecutors)
            {
                ActionDataManager.RemoveActionDefinitionsExceptForJobExecutors(CallbackHandler.MMServiceName, GetAllRegisteredJobExecutors());
            }
        }

        /// <summary>
        /// Returns null for an executor that is not registered.
        /// </summary>
        public Job GetRunningJob(IJobExecutor jobExecutor, string strInternalReferenceID)
        {
            JobExecutorWrapperAsynch wrapper = GetRegisteredJobExecutorWrapper(jobExecutor);
            if (wrapper == null)
                return null;

            lock (wrapper)
            {
                return wrapper.GetRunningJob(strInternalReferenceID);
            }
        }

        /// <summary>
        /// Returns 0 for an executor that is not registered; no wrapper lock is taken.
        /// </summary>
        public int GetNumberOfRunningJobs(IJobExecutor jobExecutor)
        {
            JobExecutorWrapperAsynch wrapper = GetRegisteredJobExecutorWrapper(jobExecutor);
            if (wrapper != null)
                return wrapper.NumberOfRunningJobs;
            else
                return 0;
        }


        /// <summary>
        /// Returns -1 when the executor is unregistered or its definitions have not been imported
        /// yet, so callers can tell this apart from an import that found zero definitions.
        /// </summary>
        public int GetNumberOfActionDefinitions(IJobExecutor jobExecutor)
        {
            JobExecutorWrapperAsynch wrapper = GetRegisteredJobExecutorWrapper(jobExecutor);
            if (wrapper != null && wrapper.DefinitionsImported)
                return wrapper.NumberOfActionDefinitions;
            else
                return -1;
        }

        /// <summary>
        /// A manager status other than Inactive or the enum's default value wins for every
        /// executor; after a failed Start, for example, each call returns DBError. Otherwise the
        /// executor's own status is returned, and a null executor gives UnknownError.
        /// </summary>
        public JobExecutorStatus GetJobExecutorStatus(IJobExecutor jobExecutor)
        {
            if (this.Status != JobExecutorStatus.Inactive && this.Status != default(JobExecutorStatus))
                return Status;

            if (jobExecutor != null)
                return jobExecutor.Status;

            return JobExecutorStatus.UnknownError;
        }
    }

    /// <summary>
    /// Carries the failing job, so handlers can name it; the message, inner exception and error
    /// code go to the base exception.
    /// </summary>
    public class JobExecutionException : CommonApplicationException
    {
        public Job Job { get; set; }

        public JobExecutionException(Job job)
            : base()
        {
            Job = job;
        }

        public JobExecutionException(Job job, string strMessage)
            : base(strMessage)
        {
            Job = job;
        }

        public JobExecutionException(Job job, string strMessage, Exception innterException)
            : base(strMessage, innterException)
        {
            Job = job;
        }

        public JobExecutionException(Job job, string strMessage, int nErrorCode)
            : base(strMessage, nErrorCode)
        {
            Job = job;
        }

        public JobExecutionException(Job job, string strMessage, Exception innterException, int nErrorCode)
            : base(strMessage, innterException, nErrorCode)
        {
            Job = job;
        }
    }

    /// <summary>
    /// Built either with a job and its status for success, or with an error whose Job fills Job; in
    /// the error form ExecutionStatus is left unset.
    /// </summary>
    public class EventArgsJobExecutionCompleted : EventArgs
    {
        public EventArgsJobExecutionCompleted(Job job, JobExecutionStatus status)
        {
            Job = job;
            ExecutionStatus = status;
        }

        public EventArgsJobExecutionCompleted(JobExecutionException error)
        {
            Job = error.Job;
            Error = error;
        }

        public Job Job { get; private set; }

        public JobExecutionStatus ExecutionStatus { get; private set; }

        public JobExecutionException Error { get; private set; }

        /// <summary>
        /// Throws the stored error; does nothing for the success form.
        /// </summary>
        public void ThrowOnError()
        {
            if (Error != null)
                throw Error;
        }
    }

    /// <summary>
    /// Passed with the wrappers' start event and read by JobExecutor_OnJobExecutionStarted for the
    /// job and user.
    /// </summary>
    public class EventArgsJobExecutionStarted : EventArgs
    {
        public EventArgsJobExecutionStarted(Job job, JobExecutionStatus status)
        {
            Job = job;
            ExecutionStatus = status;
        }

        public Job Job { get; private set; }

        public JobExecutionStatus ExecutionStatus { get; private set; }
    }
}
