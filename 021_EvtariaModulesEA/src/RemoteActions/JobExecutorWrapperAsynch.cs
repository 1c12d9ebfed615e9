/*
 * Runs remote action jobs through a wrapped IJobExecutor, keeps their status in the database and
 * in a cached list of running jobs, and reports progress through two events. If the wrapped
 * executor also implements IJobExecutorAsynch, ExecuteJob calls it inline and returns its status;
 * otherwise each job runs on its own thread, and Running is returned at once. InitSqlEventing sets
 * up a SqlDependency query notification on ready or running jobs and starts a dispatch thread.
 * Each notification re-registers the query, and when ready jobs are found it signals the dispatch
 * thread, which pulls jobs from ActionDataManager. ExitSqlEventing stops the thread and detaches
 * the handler. All running-job state is read and written under m_synchRunningJobs.
 */
using Evtaria.Common.Exceptions;
using Evtaria.Common.Helper;
using Evtaria.Common.Logging;
using Evtaria.Common.PlaceHolders;
using Evtaria.Models.RemoteActions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;

namespace Evtaria.Modules.EA.RemoteActions
{
	internal class JobExecutorWrapperAsynch : IJobExecutorAsynch
	{
		 public event EventHandler<EventArgsJobExecutionStarted> OnJobExecutionStarted;
		 public event EventHandler<EventArgsJobExecutionCompleted> OnJobExecutionCompleted;

		 /// <summary>
		 /// Threads started for executors that are not IJobExecutorAsynch; the list is locked on
		 /// itself, and its count serves as RunningJobs for those executors. Each thread removes
		 /// itself when it finishes.
		 /// </summary>
		 private List<Thread> m_listThreads = new List<Thread>();
		 /// <summary>
		 /// Serializes starting and stopping the dispatch thread held in m_threadJobExecution.
		 /// </summary>
		 private Object m_synchJobExecution = new Object();
		 private Thread m_threadJobExecution = null;
		 /// <summary>
		 /// Set when a registration query finds ready jobs. Being auto-reset, each Set wakes
		 /// ExecuteNextJobs_Proc for one pass.
		 /// </summary>
		 private AutoResetEvent m_eventNewJobToExecute = new AutoResetEvent(false);
		 private AutoResetEvent m_eventStopJobExecution = new AutoResetEvent(false);
		 /// <summary>
		 /// Set on stop to end the 30-second re-registration retry loop, and reset on start so a
		 /// new retry loop can wait on it.
		 /// </summary>
		 private AutoResetEvent m_eventStopRegisterTimer = new AutoResetEvent(false);

		 /// <summary>
		 /// False makes the next RunningJobsList access reload from the database.
		 /// RegisterForNewJobSqlEvent clears it when running jobs exist in either place.
		 /// </summary>
		 private volatile Boolean m_bRunningJobListUpToDate = false;
		 private List<Job> m_listRunningJobs;
		 /// <summary>
		 /// Guards all running-job state; the list itself is replaced on each reload, so it can't.
		 /// </summary>
		 private Object m_synchRunningJobs = new Object();

		 /// <summary>
		 /// Set by InitSqlEventing and cleared by ExitSqlEventing. The connection object also
		 /// serves as the lock for every registration attempt.
		 /// </summary>
		 private SqlDependency m_SqlDependency = null;
		 private SqlCommand m_cmdSelectNewJobForExecutor = null;
		 private SqlConnection m_sqlConnection = null;

		 /// <summary>
		 /// Only explicitly set values are kept here; while it stays Inactive, Status derives its
		 /// value from Active.
		 /// </summary>
		 private JobExecutorStatus m_Status = JobExecutorStatus.Inactive;

		 public CTraceLogger Logger { get; set; }

		 public IJobExecutor JobExecutor { get; private set; }

		 public SubService SubService { get { return JobExecutor == null ? null : JobExecutor.SubService; } }
		 public string SubServiceName { get { return JobExecutor == null || JobExecutor.SubService == null ? null : JobExecutor.SubService.Name; } }

		 internal Boolean AutomaticallyRegistered { get; private set; }
		 internal Boolean DefinitionsImported { get; private set; }
		 internal Boolean DefinitionsImportRunning { get; private set; }
		 internal Boolean DefinitionsImportCalled { get; private set; }

		 private PlaceHolderManager PlaceHolderManager { get; set; }

		 public Boolean Active { get { return JobExecutor.Active; } }
		 public String Name { get { return JobExecutor.Name; } }
		 public RemoteActionTypes JobTypeSupported { get { return JobExecutor.JobTypeSupported; } }
		 public RemoteExecuteNextJobOptions ExecuteNextJobOptions { get { return JobExecutor.ExecuteNextJobOptions; } }
		 public String ModuleService { get { return JobExecutor.ModuleService; } }
		 public String ServiceID { get { return JobExecutor.ServiceID; } }
		 public int? ModuleID { get { return JobExecutor.ModuleID; } }

		 public JobExecutorWrapperAsynch(IJobExecutor jobExecutor) : this(jobExecutor, false)
		 { }

		 internal JobExecutorWrapperAsynch(IJobExecutor jobExecutor, Boolean bAutomaticallyRegistered)
		 {
			  JobExecutor = jobExecutor;
			  AutomaticallyRegistered = bAutomaticallyRegistered;
			  Logger = CTraceLogger.GetDefaultLogger();
			  PlaceHolderManager = new PlaceHolderManager();
			  PlaceHolderManager.PlaceHolderDefaultValue = String.Empty;

			  DefinitionsImportRunning = false;
			  DefinitionsImportCalled = false;
			  DefinitionsImported = false;
		 }

		 /// <summary>
		 /// A plain executor counts as one slot, so with a single job thread alive CanExecuteJob
		 /// and VerifyStatusBeforeExecuteJob refuse another job.
		 /// </summary>
		 public int MaxParallelJobs
		 {
			  get	
			  {
				   if (JobExecutor is IJobExecutorAsynch)
				   {
						return (JobExecutor as IJobExecutorAsynch).MaxParallelJobs;
				   }
				   else
				   {
						return 1;
				   }
			  }
		 }

		 public int RunningJobs
		 {
			  get 
			  {
				   if (JobExecutor is IJobExecutorAsynch)
				   {
						return (JobExecutor as IJobExecutorAsynch).RunningJobs;
				   }
				   else
				   {
						lock (m_listThreads)
						{
							 return m_listThreads.Count;
						}
				   }
			  }
		 }

		 /// <summary>
		 /// With MaxParallelJobs 1 and one entry in m_listThreads, 1 &gt;= 1 gives false, and the
		 /// dispatch loop keeps polling.
		 /// </summary>
		 public bool CanExecuteJob()
		 {
			  if (!Active)
			  {
				   return false;
			  }
			  if (this.RunningJobs >= this.MaxParallelJobs)
			  {
				   return false;
			  }
			  return true;
		 }

		 /// <summary>
		 /// Only the job type is compared here; overriding types can add conditions.
		 /// </summary>
		 internal virtual bool CanExecuteThisJob(Job job)
		 {
			  if (job.Type != this.JobTypeSupported)
			  {
				   return false;
			  }
			  return true;
		 }

		 /// <summary>
		 /// The checks run in this order, so a job that is both inactive and unsupported reports
		 /// the inactive-job message. The InvalidOperationException is not caught in ExecuteJob;
		 /// the dispatch loop catches it and records an Error status.
		 /// </summary>
		 private void VerifyStatusBeforeExecuteJob(Job job)
		 {
			  if (job.Status == RemoteJobStatus.Inactive)
			  {
				   throw new InvalidOperationException(StringTable.JOB_EXECUTION_ERROR_JOB_INACTIVE);
			  }
			  if (job.ActionStatus == RemoteActionStatus.Inactive)
			  {
				   throw new InvalidOperationException(StringTable.JOB_EXECUTION_ERROR_ACTION_INACTIVE);
			  }
			  if ((int)job.ActionStatus == -1)
			  {
				   throw new InvalidOperationException(StringTable.JOB_EXECUTION_ERROR_ACTION_INVALID);
			  }
			  if (!this.Active)
			  {
				   throw new InvalidOperationException(String.Format(StringTable.JOB_EXECUTION_ERROR_EXECUTOR_INACTIVE, Name));
			  }
			  if (this.RunningJobs >= this.MaxParallelJobs)
			  {
				   throw new InvalidOperationException(String.Format(StringTable.JOB_EXECUTION_ERROR_EXECUTOR_BUSY, Name));
			  }
			  if (!this.CanExecuteThisJob(job))
			  {
				   throw new InvalidOperationException(String.Format(StringTable.JOB_EXECUTION_ERROR_JOB_UNSUPPORTED, Name));
			  }
		 }

		 public JobExecutionStatus ExecuteJob(Job job)
		 {
			  VerifyStatusBeforeExecuteJob(job);
			  // Jobs that are neither Ready nor Running are not executed; their stored fields are
			  // returned as they are. The status is written back only when a completion handler is
			  // subscribed.
			  if (job.Status != RemoteJobStatus.Ready && job.Status != RemoteJobStatus.Running)
			  {
				   JobExecutionStatus status1 = new JobExecutionStatus();
				   status1.LastTimestamp = job.LastTimestamp;
				   status1.ResultCode = job.ResultCode;
				   status1.Status = job.Status;
				   status1.StatusDescription = job.StatusDescription;
				   status1.ReferenceID = job.InternalReferenceID;
				   if (OnJobExecutionCompleted != null)
				   {
						UpdateJobStatus(job, status1);
				   }
				   return status1;
			  }
			  // Placeholder parameters are recomputed before the executor sees the job, so it gets
			  // current values.
			  UpdateJobParameterValues(job);
			  if (JobExecutor is IJobExecutorAsynch)
			  {
				   try
				   {
						try
						{
							 // The running-job lock is held, so executing a job and recording its
							 // status cannot interleave with other status updates.
							 lock (m_synchRunningJobs)
							 {
								  JobExecutionStatus executionStatus = JobExecutor.ExecuteJob(job);
								  UpdateJobStatus(job, executionStatus);
								  // The started event is raised only for Ready or Running results;
								  // Error or Executed results already raise completion through
								  // UpdateJobStatus for asynchronous executors.
								  if (executionStatus.Status == RemoteJobStatus.Ready || executionStatus.Status == RemoteJobStatus.Running)
								  {
									   if (OnJobExecutionStarted != null)
									   {
											OnJobExecutionStarted(this, new EventArgsJobExecutionStarted(job, executionStatus));
									   }
								  }
								  return executionStatus;
							 }
						}
						catch (JobExecutionException)
						{
							 // Rethrown unchanged so the outer handler keeps its error code; any
							 // other exception is wrapped below with code -1.
							 throw;
						}
						catch (Exception E)
						{
							 throw new JobExecutionException(job, E.Message, E, -1);
						}
				   }
				   catch (JobExecutionException E)
				   {
						// Failures end here as an Error status with the exception's code and
						// message, which is stored and returned instead of being thrown.
						if (OnJobExecutionCompleted != null)
						{
							 OnJobExecutionCompleted(this, new EventArgsJobExecutionCompleted(E));
						}
						JobExecutionStatus status = new JobExecutionStatus();
						status.LastTimestamp = DateTime.UtcNow;
						status.ResultCode = E.ErrorCode;
						status.Status = RemoteJobStatus.Error;
						status.StatusDescription = E.Message;
						UpdateJobStatus(job, status);
						return status;
				   }
			  }

			  // The non-asynchronous path reports Running at once, while the real result is
			  // written by the thread.
			  JobExecutionStatus statusRunning = new JobExecutionStatus();
			  statusRunning.LastTimestamp = DateTime.UtcNow;
			  statusRunning.ResultCode = 0;
			  statusRunning.Status = RemoteJobStatus.Running;
			  statusRunning.StatusDescription = Job.StatusToString(RemoteJobStatus.Running);

			  Thread threadExecuteJob = new Thread(() =>
			  {
					try
					{
						 try
						 {
							  if (OnJobExecutionStarted != null)
							  {
								   OnJobExecutionStarted(this, new EventArgsJobExecutionStarted(job, statusRunning));
							  }
							  // The lock serializes calls into the executor, so jobs started on
							  // several threads of this wrapper enter JobExecutor.ExecuteJob one
							  // at a time.
							  lock (m_synchRunningJobs)
							  {
								   JobExecutionStatus executionStatus = JobExecutor.ExecuteJob(job);
								   UpdateJobStatus(job, executionStatus);
							  }
						 }
						 catch (JobExecutionException)
						 {
							  throw;
						 }
						 catch (Exception E)
						 {
							  throw new JobExecutionException(job, E.Message, E, -1);
						 }
					}
					catch (JobExecutionException E)
					{
						 if (OnJobExecutionCompleted != null)
						 {
							 OnJobExecutionCompleted(this, new EventArgsJobExecutionCompleted(E));
						 }
						 JobExecutionStatus status2 = new JobExecutionStatus();
						 status2.LastTimestamp = DateTime.UtcNow;
						 status2.ResultCode = E.ErrorCode;
						 status2.Status = RemoteJobStatus.Error;
						 status2.StatusDescription = E.Message;
						 UpdateJobStatus(job, status2);
					}
					// Runs after either outcome of the try, so RunningJobs drops and CanExecuteJob
					// can admit the next job.
					lock (m_listThreads)
					{
						 m_listThreads.Remove(Thread.CurrentThread);
					}
			  }
			  );
			  // Added before Start, so the thread is counted at once and its removal at the end
			  // cannot come before the Add.
			  lock (m_listThreads)
			  {
					m_listThreads.Add(threadExecuteJob);
			  }
			  threadExecuteJob.Start();
			  return statusRunning;
		 }

		 /// <summary>
		 /// Calling it twice does nothing. Resetting the stop event keeps a stale stop signal from
		 /// ending the new loop at once.
		 /// </summary>
		 private void StartJobExecutionThread()
		 {
			  lock (m_synchJobExecution)
			  {
					if (m_threadJobExecution != null)
						 return;
					m_eventStopJobExecution.Reset();
					m_threadJobExecution = new Thread(ExecuteNextJobs_Proc);
					m_threadJobExecution.Start();
					m_eventStopRegisterTimer.Reset();
			  }
		 }

		 /// <summary>
		 /// Join waits for the current dispatch pass, including any ExecuteJob call running on that
		 /// thread, before the retry loops are told to stop.
		 /// </summary>
		 private void StopJobExecutionThread()
		 {
			  lock (m_synchJobExecution)
			  {
					if (m_threadJobExecution == null)
						 return;
					m_eventStopJobExecution.Set();
					m_threadJobExecution.Join();
					m_threadJobExecution = null;
					m_eventStopRegisterTimer.Set();
			  }
		 }

		 /// <summary>
		 /// WaitAny returns the index of the signalled handle: 0 is the stop event and ends the
		 /// loop, and 1 starts one pass that executes at most one job.
		 /// </summary>
		 private void ExecuteNextJobs_Proc()
		 {
			  WaitHandle[] waitHandles =
					new WaitHandle[] 
					{
						 m_eventStopJobExecution,
						 m_eventNewJobToExecute
					};

			  while (0 != WaitHandle.WaitAny(waitHandles))
			  {
					// Polls every 2 seconds while the executor is full. WaitOne consumes the
					// auto-reset stop signal, so it is set again for the outer WaitAny to see.
					while (!CanExecuteJob())
					{
						 if (m_eventStopJobExecution.WaitOne(2 * 1000))
						 {
							  m_eventStopJobExecution.Set();
							  break;
						 }
					}
					var nextJob = ActionDataManager.GetNextJob(JobExecutor);
					if (nextJob != null)
					{
						 try
						 {
							  ExecuteJob(nextJob);
						 }
						 catch (Exception E)
						 {
							  if (OnJobExecutionCompleted != null)
							  {
									JobExecutionException eJob = E as JobExecutionException;
									if (eJob == null)
									{
										 eJob = new JobExecutionException(nextJob, E.Message, E, -1);
									}
									OnJobExecutionCompleted(this, new EventArgsJobExecutionCompleted(eJob));
							  }
							  JobExecutionStatus jobExecutionError = new JobExecutionStatus();
							  jobExecutionError.LastTimestamp = DateTime.UtcNow;
							  jobExecutionError.ResultCode = -1;
							  jobExecutionError.Status = RemoteJobStatus.Error;
							  jobExecutionError.StatusDescription = E.Message;
							  UpdateJobStatus(nextJob, jobExecutionError);
						 }
					}
			  }
		 }

		 /// <summary>
		 /// Only definite parameters are recomputed. If one value changes from "a" to "b", the flag
		 /// becomes true and the job's parameters are written once; if every value is unchanged,
		 /// nothing is written.
		 /// </summary>
		 private void UpdateJobParameterValues(Job job)
		 {
			  bool bParameterConfigChanged = false;
			  foreach (JobParameter parameter in job.Parameters)
			  {
					if (parameter.Entity.RemoteActionParameter.IsDefinite)
					{
						 String strNewValue = PlaceHolderManager.ReplacePlaceHolders(parameter.Entity.RemoteActionParameter.Values, job);
						 bParameterConfigChanged |= parameter.Value != strNewValue;
						 parameter.Value = strNewValue;
					}
			  }
			  if (bParameterConfigChanged)
			  {
					ActionDataManager.UpdateJobParameters(job);
			  }
		 }

		 public JobExecutionStatus GetJobStatus(Job job)
		 {
			  return JobExecutor.GetJobStatus(job);
		 }

		 /// <summary>
		 /// Loaded lazily from the database; read it under m_synchRunningJobs.
		 /// </summary>
		 private List<Job> RunningJobsList
		 {
			  get
			  {
					// A reload replaces the list object, so later Add and Remove calls work on the
					// fresh list.
					if (!m_bRunningJobListUpToDate)
					{
						 m_listRunningJobs = ActionDataManager.GetRunningJobs(this).ToList();
						 m_bRunningJobListUpToDate = true;
					}
					return m_listRunningJobs;
			  }
		 }

		 /// <summary>
		 /// Iterates over a copy, because UpdateJobStatus removes finished jobs from the cached
		 /// list during the loop. A null status means no news, and a write happens only when status
		 /// or description differs.
		 /// </summary>
		 public void UpdateRunningJobStatus()
		 {
			  lock (m_synchRunningJobs)
			  {
					Job[] arrRunningJobs = RunningJobsList.ToArray();
					foreach (Job job in arrRunningJobs)
					{
						 Logger.LogDebug(this, "UpdateRunningJobStatus", "", "Checking for new Status of Job {0}...", job.ToString());
						 JobExecutionStatus status = GetJobStatus(job);
						 if (status == null)
						 {
							  Logger.LogDebug(this, "UpdateRunningJobStatus", "", "No new Status for Job {0}.", job.ToString());
						 }
						 else if (status.Status != job.Status || status.StatusDescription != job.StatusDescription)
						 {
							  Logger.LogDebug(this, "UpdateRunningJobStatus", "", "Updating Status for Job {0} to {1}...", job.ToString(), status.Status.ToString());
							  UpdateJobStatus(job, status);
							  Logger.LogDebug(this, "UpdateRunningJobStatus", "", "Status for Job {0} updated.", job.ToString());
						 }
					}
			  }
		 }

		 /// <summary>
		 /// All three UpdateJobStatus overloads write to the database, update the cache and, for
		 /// asynchronous executors, raise completion on Error or Executed.
		 /// </summary>
		 public void UpdateJobStatus(int nJobID, JobExecutionStatus status)
		 {
			  lock (m_synchRunningJobs)
			  {
					ActionDataManager.UpdateJob(nJobID, status);
			  }

			  UpdateJobInRunningJobs(
					null,
					j => j.ID == nJobID,
					status
					);

			  if (JobExecutor is IJobExecutorAsynch)
			  {
					if (OnJobExecutionCompleted != null)
					{
						 if (status.Status == RemoteJobStatus.Error || status.Status == RemoteJobStatus.Executed)
						 {
							  // A job with Error or Executed status has just been removed from the
							  // cache, so this lookup goes to ActionDataManager.GetRunningJob.
							  Job job = GetRunningJob(nJobID);
							  if (job != null)
							  {
									OnJobExecutionCompleted(this, new EventArgsJobExecutionCompleted(job, status));
							  }
						 }
					}
			  }
		 }

		 public void UpdateJobStatus(String strReferenceID, JobExecutionStatus status)
		 {
			  lock (m_synchRunningJobs)
			  {
					ActionDataManager.UpdateJob((IJobExecutor)this, strReferenceID, status);
			  }

			  UpdateJobInRunningJobs(
					null,
					j => j.InternalReferenceID == strReferenceID,
					status
					);

			  if (JobExecutor is IJobExecutorAsynch)
			  {
					if (OnJobExecutionCompleted != null)
					{
						 if (status.Status == RemoteJobStatus.Error || status.Status == RemoteJobStatus.Executed)
						 {
							  Job job = GetRunningJob(strReferenceID);
							  if (job != null)
							  {
									OnJobExecutionCompleted(this, new EventArgsJobExecutionCompleted(job, status));
							  }
						 }
					}
			  }
		 }

		 /// <summary>
		 /// Unlike the other overloads, the passed job itself is updated and used for the event,
		 /// with no lookup.
		 /// </summary>
		 public void UpdateJobStatus(Job job, JobExecutionStatus status)
		 {
			  lock (m_synchRunningJobs)
			  {
					ActionDataManager.UpdateJob(job, status);
			  }

			  UpdateJobInRunningJobs(
					job,
					j => j.ID == job.ID,
					status
					);

			  if (JobExecutor is IJobExecutorAsynch)
			  {
					if (OnJobExecutionCompleted != null)
					{
						 if (status.Status == RemoteJobStatus.Error || status.Status == RemoteJobStatus.Executed)
						 {
							  OnJobExecutionCompleted(this, new EventArgsJobExecutionCompleted(job, status));
						 }
					}
			  }
		 }

		 /// <summary>
		 /// SingleOrDefault throws if the predicate matches more than one cached job, so the cache
		 /// must hold each ID or reference once. Example: cached job 7 is Running and the status is
		 /// Executed, so its fields are copied and it is removed, leaving one fewer. Ready also
		 /// counts as not Running and removes the job.
		 /// </summary>
		 private void UpdateJobInRunningJobs(Job job, Func<Job, bool> predicateFindRunningJob, JobExecutionStatus status)
		 {
			  lock (m_synchRunningJobs)
			  {
					Job jobRunning = RunningJobsList.SingleOrDefault(predicateFindRunningJob);
					if (jobRunning != null)
					{
						 jobRunning.Status = status.Status;
						 jobRunning.StatusDescription = status.StatusDescription;
						 jobRunning.ResultCode = status.ResultCode;
						 jobRunning.LastTimestamp = status.LastTimestamp;
						 jobRunning.InternalReferenceID = status.ReferenceID;
					}
					if (job != null)
					{
						 job.Status = status.Status;
						 job.StatusDescription = status.StatusDescription;
						 job.ResultCode = status.ResultCode;
						 job.LastTimestamp = status.LastTimestamp;
						 job.InternalReferenceID = status.ReferenceID;
					}

					if (status.Status != RemoteJobStatus.Running)
					{
						 if (jobRunning != null)
						 {
							  RunningJobsList.Remove(jobRunning);
						 }
					}
					else if (job != null && jobRunning == null)
					{
						 // A job that turns Running and is not yet cached is added as the passed
						 // instance, so later updates change that same object.
						 RunningJobsList.Add(job);
					}
			  }
		 }

		 /// <summary>
		 /// On a cache miss the job is fetched from the database but not added to the cache.
		 /// </summary>
		 public Job GetRunningJob(String strInternalReferenceID)
		 {
			  lock (m_synchRunningJobs)
			  {
					Job job = (from jobs in RunningJobsList where jobs.InternalReferenceID == strInternalReferenceID select jobs).FirstOrDefault();
					if (job == null)
					{
						 job = ActionDataManager.GetRunningJob(this, 0, strInternalReferenceID);
					}
					return job;
			  }
		 }

		 public Job GetRunningJob(int nID)
		 {
			  lock (m_synchRunningJobs)
			  {
					Job job = (from jobs in RunningJobsList where jobs.ID == nID select jobs).FirstOrDefault();
					if (job == null)
					{
						 job = ActionDataManager.GetRunningJob(this, nID, null);
					}
					return job;
			  }
		 }

		 /// <summary>
		 /// The notification query selects Ready or Running jobs for this executor's type and
		 /// module service whose start time has passed. The status numbers are formatted into the
		 /// text, and the other values are parameters.
		 /// </summary>
		 internal void InitSqlEventing(SqlConnection sqlConn)
		 {
			  m_sqlConnection = sqlConn;
			  lock (m_sqlConnection)
			  {
					String strSql =
						 String.Format(@"SELECT Jobs.[ID] AS ID, Jobs.[Status] AS Status
	                FROM [dbo].[RemoteJobs] Jobs 
		                INNER JOIN [dbo].[RemoteActions] Actions  
		                ON Jobs.[ActionID] = Actions.[ID]
		                INNER JOIN [dbo].[RemoteActionDefinitions] Definitions 
		                ON Actions.[ActionDefinitionID] = Definitions.[ID]
	                WHERE   ((Definitions.Options & 1) = 0 OR Definitions.[ServerID]=@ServerID)
		                AND (Jobs.[StartTime] <= @StartTime OR Jobs.[StartTime] IS NULL)
		                AND (Jobs.[Status] = {0} OR Jobs.[Status] = {1})		                
		                AND (Definitions.[Type] = @Type)
		                AND (Definitions.[ModuleService] = @ModuleService)", (int)RemoteJobStatus.Ready, (int)RemoteJobStatus.Running);
					m_cmdSelectNewJobForExecutor = new SqlCommand(strSql, m_sqlConnection);
					m_cmdSelectNewJobForExecutor.CommandType = CommandType.Text;
					m_cmdSelectNewJobForExecutor.Parameters.AddWithValue("@ServerID", ActionDataManager.CurrentServerInstance.ID);
					m_cmdSelectNewJobForExecutor.Parameters.Add("@StartTime", SqlDbType.DateTime);
					m_cmdSelectNewJobForExecutor.Parameters.Add("@Type", SqlDbType.Int).Value = (int)JobTypeSupported;
					m_cmdSelectNewJobForExecutor.Parameters.Add("@ModuleService", SqlDbType.NVarChar, 100).Value = ModuleService;
					// The dispatch thread starts before the first registration, so a ready-job
					// signal raised by that registration is consumed. If registration fails, the
					// thread is stopped again and the error is rethrown.
					StartJobExecutionThread();
					try
					{
						 RegisterForNewJobSqlEvent();
						 Logger.LogDebug(this, "InitSqlEventing", "", "Handler for SQL change event registered.");
					}
					catch (Exception)
					{
						 StopJobExecutionThread();
						 throw;
					}
			  }
		 }

		 internal void ExitSqlEventing()
		 {
			  // Stopping first also sets m_eventStopRegisterTimer, which ends any pending retry
			  // loop.
			  StopJobExecutionThread();
			  if (m_sqlConnection == null)
					return;
			  lock (m_sqlConnection)
			  {
					if (m_SqlDependency != null)
					{
						 m_SqlDependency.OnChange -= HandleOnNewExecutableJob;
						 m_SqlDependency = null;
					}
					m_cmdSelectNewJobForExecutor = null;
					m_sqlConnection = null;
			  }
		 }

		 /// <summary>
		 /// A SqlDependency fires only once, so each notification unsubscribes the old dependency
		 /// and registers a new one. If that fails, a background thread retries every 30 seconds.
		 /// </summary>
		 private void HandleOnNewExecutableJob(Object sender, SqlNotificationEventArgs args)
		 {
			  lock (m_sqlConnection)
			  {
					try
					{
						 (sender as SqlDependency).OnChange -= HandleOnNewExecutableJob;
						 RegisterForNewJobSqlEvent();
					}
					catch (Exception E)
					{
						 Logger.LogError(this, "HandleOnNewExecutableJob", "", "Error on re-registering event handler: " + Logger.FormatExceptionLogString(E));
						 Logger.LogError(this, "HandleOnNewExecutableJob", "", "Try to register event handler in 30 seconds.");

						 new Thread(ReRegisterForNewJobSqlEventInInterval_Proc).Start();
					}
			  }
		 }

		 private void ReRegisterForNewJobSqlEventInInterval_Proc()
		 {
			  // WaitOne returns true when stop is signalled, which ends the loop; a timeout gives
			  // false and starts another attempt, and success breaks out.
			  while (!m_eventStopRegisterTimer.WaitOne(30 * 1000))
			  {
					try
					{
						 lock (m_sqlConnection)
						 {
							  RegisterForNewJobSqlEvent();
						 }
						 break;
					}
					catch (Exception E)
					{
						 Logger.LogError(this, "RegisterForNewJobSqlEvent", "", "Error on reregistering event handler: " + Logger.FormatExceptionLogString(E));
						 Logger.LogError(this, "RegisterForNewJobSqlEvent", "", "Try to register event handler in 30 seconds.");
					}
			  }
		 }

		 private void RegisterForNewJobSqlEvent()
		 {
			  try
			  {

					// The start-time bound is moved to the current time, without milliseconds, for
					// each registration. Clearing Notification lets the reused command take the
					// new SqlDependency.
					m_cmdSelectNewJobForExecutor.Parameters["@StartTime"].Value = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
					m_cmdSelectNewJobForExecutor.Notification = null;
					m_SqlDependency = new SqlDependency(m_cmdSelectNewJobForExecutor);
					m_SqlDependency.OnChange += HandleOnNewExecutableJob;

					if (m_sqlConnection.State == ConnectionState.Closed)
					{
						 m_sqlConnection.Open();
					}

					int nJobsRunning = 0;
					int nJobsReady = 0;
					// Filling the table executes the command, which is what activates the
					// dependency; the rows are then counted by status.
					using (SqlDataAdapter adapter = new SqlDataAdapter(m_cmdSelectNewJobForExecutor))
					{
						 DataTable table = new DataTable();
						 adapter.Fill(table);
						 // The Status column is compared as text against the enum's integer value.
						 nJobsRunning = table.AsEnumerable().Where(job => job["Status"].ToString() == ((int)RemoteJobStatus.Running).ToString()).Count();
						 nJobsReady = table.AsEnumerable().Where(job => job["Status"].ToString() == ((int)RemoteJobStatus.Ready).ToString()).Count();
					}
					Logger.LogInfo(this, "RegisterForNewJobSqlEvent", "", "Event handler for new jobs registered.");
					Logger.LogInfo(this, "RegisterForNewJobSqlEvent", "", String.Format("{0} jobs running and {1} jobs ready to execute.", nJobsRunning, nJobsReady));
					if (nJobsReady > 0)
					{
						 m_eventNewJobToExecute.Set();
					}
					// Only an already loaded cache is marked stale, and only when the database or
					// the cache reports running jobs.
					if (m_bRunningJobListUpToDate)
					{
						 int nJobsRunningInternal = 0;
						 lock (m_synchRunningJobs)
						 {
							  nJobsRunningInternal = RunningJobsList.Count;
						 }
						 if (nJobsRunning > 0 || nJobsRunningInternal > 0)
						 {
							  m_bRunningJobListUpToDate = false;
						 }
					}
					Status = JobExecutorStatus.OK;
			  }
			  catch (Exception eDBError)
			  {
					// Detaching the handler stops a failed registration from firing later; the
					// status becomes DBError and the exception goes to the caller.
					if (m_SqlDependency != null)
					{
						 m_SqlDependency.OnChange -= HandleOnNewExecutableJob;
					}
					Status = JobExecutorStatus.DBError;
					throw eDBError;
			  }
		 }

		 public IEnumerable<ActionDefinition> GetActionDefinitions()
		 {
			  try
			  {
					// DefinitionsImportRunning is reset in finally even if the executor throws,
					// while DefinitionsImported stays false in that case.
					DefinitionsImportCalled = true;
					DefinitionsImportRunning = true;
					IEnumerable<ActionDefinition> actionDefinitions = JobExecutor.GetActionDefinitions();
					NumberOfActionDefinitions = actionDefinitions.Count();
					DefinitionsImported = true;
					return actionDefinitions;
			  }
			  finally
			  {
					DefinitionsImportRunning = false;
			  }
		 }

		 /// <summary>
		 /// Reading this may load the running-job list from the database.
		 /// </summary>
		 internal int NumberOfRunningJobs
		 {
			  get
			  {
					lock (m_synchRunningJobs)
					{
						 return RunningJobsList.Count;
					}
			  }
		 }

		 internal int NumberOfActionDefinitions { get; private set; }


		 /// <summary>
		 /// An explicitly set status other than Inactive takes precedence. Otherwise the value
		 /// comes from Active, and the setter copies every value to the wrapped executor.
		 /// </summary>
		 public JobExecutorStatus Status
		 {
			  get
			  {
					if (m_Status != JobExecutorStatus.Inactive && (int)m_Status != 0)
					{
						 return m_Status;
					}
					if (!this.Active)
					{
						 return JobExecutorStatus.Inactive;
					}
					return JobExecutorStatus.OK;
			  }
			  set
			  {
					m_Status = value;
					if (JobExecutor != null)
					{
						 JobExecutor.Status = m_Status;
					}
			  }
		 }

		 public override String ToString()
		 {
			  return JobExecutor.ToString();
		 }
	}
}
