using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.TaskSchedulerModule.TaskScheduler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace Evtaria.Modules.TaskSchedulerModule.JobExecution
{
    /// <summary>
    /// Executes Remote Tasks of type "Task" by using the Microsoft Windows Task Scheduler (either V1 or V2 per parameter).
    /// </summary>
#pragma warning disable 618
    public class JobExecutorTaskScheduler : IJobExecutor
#pragma warning restore 618
    {
        /// <summary>
        /// Identifies this executor; also the fixed string used where the executor type must be
        /// named.
        /// </summary>
        private const string JOBEXECUTOR_NAME = "TaskScheduler";
        private JobExecutorTaskSchedulerStatus m_TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.Unknown;
        private string m_strTasksBaseFolderPath = System.IO.Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// Gets the TaskSchedulerModule sub service per from the job field.
        /// </summary>
        /// <value>The TaskSchedulerModule sub service.</value>
        internal TaskSchedulerSubService SubService { get; private set; }

        /// <summary>
        /// Gets the logger per from the job field.
        /// </summary>
        /// <value>The logger.</value>
        public CTraceLogger Logger { get { return SubService.Logger; } }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        public bool Active { get; set; }

        /// <summary>Gets the name of the job executor per configuration value in job field.</summary>
        public string Name { get { return SubService.Name; } }

        /// <summary>Gets the TaskSchedulerModule SubService.</summary>
        SubService IJobExecutor.SubService { get { return SubService; } }

        /// <summary>Gets or sets the status.</summary>
        public JobExecutorStatus Status { get; set; }

        /// <summary>
        /// Gets/sets the status of the task scheduler.
        /// </summary>
        internal JobExecutorTaskSchedulerStatus TaskSchedulerStatus
        {
            get
            {
                // Returns the stored value, which the setter forces to Inactive whenever Active is
                // false.
                return m_TaskSchedulerStatus;
            }
            set
            {
                // Assign first, then override: an inactive executor always reports Inactive
                // whatever status was requested.
                m_TaskSchedulerStatus = value;

                //Check if job executor is inactive but status is not JobExecutorTaskSchedulerStatus.Inactive
                if (!Active)
                    m_TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.Inactive;

                // SubService is null while the constructor runs before it is assigned, so the null
                // check keeps early status changes local.
                if (this.SubService != null)
                    this.SubService.SetTaskSchedulerStatus(m_TaskSchedulerStatus);
            }   //End of 'set'.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobExecutorTaskScheduler"/> class.
        /// </summary>
        /// <param name="subService">The subService input field.</param>
        public JobExecutorTaskScheduler(TaskSchedulerSubService subService)
        {
            // Active is set before SubService so any status set during construction is not forced
            // to Inactive.
            this.Active = true;
            this.SubService = subService;
        }

        /// <summary>
        /// Gets or sets the tasks base folder path (can always be specified since it only applies to task scheduler v2).
        /// </summary>
        /// <value>The tasks base folder path.</value>
        public string TasksBaseFolderPath
        {
            get { return m_strTasksBaseFolderPath; }
            // Normalises to a rooted folder path: null or "" becomes the separator alone, and
            // "Jobs" becomes "\Jobs" on Windows; a value already starting with the separator is
            // kept as given.
            set { if (String.IsNullOrEmpty(value)) m_strTasksBaseFolderPath = System.IO.Path.DirectorySeparatorChar.ToString(); else if (!value.StartsWith(System.IO.Path.DirectorySeparatorChar.ToString())) m_strTasksBaseFolderPath = System.IO.Path.DirectorySeparatorChar.ToString() + value; else this.m_strTasksBaseFolderPath = value; }
        }   //End of TasksBaseFolderPath.

        /// <summary>
        /// Gets the highest supported task scheduler version (the zero based index of the (major) version).
        /// </summary>
        /// <value>The task scheduler version.</value>
        public static uint TaskSchedulerMaxVersion
        {
            get
            {
                try
                {
                    // Any failure to create or query the scheduler reports version index 0, so
                    // callers always get a usable value instead of an exception.
                    return TaskSchedulerBase.CreateTaskScheduler(0).HighestVersion;
                }
                catch
                {
                    return 0;
                }
            }
        }   //End of TaskSchedulerMaxVersion.

        /// <summary>
        /// Gets/sets the version of the task scheduler interface that will be used (the zero based index of the (major) version).
        /// </summary>
        /// <value>The task scheduler version.</value>
        public uint TaskSchedulerVersion { get; set; }

        /// <summary>
        /// Gets or sets the target machine.
        /// </summary>
        /// <value>The target machine.</value>
        public string TargetMachine { get; set; }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public SecureString Password { get; set; }

        /// <summary>Gets the jobs types supported by RemoteActions</summary>
        public RemoteActionTypes JobTypeSupported { get { return RemoteActionTypes.TaskScheduler; } }

        /// <summary>Gets the include in next execution process definition.</summary>
        public RemoteExecuteNextJobOptions ExecuteNextJobOptions { get { return default(RemoteExecuteNextJobOptions); } }

        /// <summary>Gets the module service for the connection.</summary>
        public string ModuleService
        {
            get
            {
                // An empty service GUID means no UID-based identity exists, so the name-based
                // legacy form is returned to keep matching older definitions.
                if (Guid.Empty.Equals(this.SubService.ServiceID))
                {
                    //Backward compatibility, e.g. Remote Action was already defined with ModuleService = "TSMM/TaskScheduler".
                    return ModuleServiceOld;
                }
                else
                {
                    // Builds "<main module service name>/<service GUID>".
                    return string.Format("{0}/{1}", TaskSchedulerMainModule.Instance.MMServiceName, this.SubService.ServiceID);
                }
            }
        }

        /// <summary>Gets job executor's legacy value of the module service for the connection.</summary>
        /// <remarks>This are based on the string definition of the service ID (i.e. name), instead of the UID service ID value.</remarks>
        public string ModuleServiceOld { get { return string.Format("{0}/{1}", TaskSchedulerMainModule.Instance.MMServiceName, SubService.Name); } }

        /// <summary>Gets the module ID for the connection.</summary>
        public int? ModuleID { get { return SubService != null ? (int?)SubService.MainModule.ModuleID : null; } }

        /// <summary>Gets the service ID for the connection.</summary>
        public string ServiceID { get { return SubService?.ServiceID.ToString(); } }

        /// <summary>Gets all available action definitions from all servers.</summary>
        /// <exception cref="Evtaria.Modules.ModuleException"/>
        /// <returns>All available action definitions from all servers</returns>
        public IEnumerable<ActionDefinition> GetActionDefinitions()
        {
            //Connect to task scheduler.
            Logger.LogInfo(this, "GetActionDefinitions", this.Name, "Importing Tasks from {0}...", new object[] { this.TargetMachine });
            // Throws on connection failure after updating TaskSchedulerStatus; no definitions are
            // returned in that case.
            ITaskScheduler taskScheduler = this.ConnectTaskScheduler();
            //Get all tasks, map all attributes.
            List<ActionDefinition> actionDefinitions = new List<ActionDefinition>();
            // Each task is mapped inside its own try so one unreadable task is reported and
            // skipped while the rest are still imported.
            foreach (ITask task in taskScheduler.GetAllTasks())
            {
                try
                {
                    ActionDefinition actionDefinition = new ActionDefinition();
                    actionDefinition.Location = task.Path;
                    actionDefinition.Name = task.Name;
                    actionDefinition.Description = task.Description;
                    // The task path serves as both location and reference ID; ExecuteJob later
                    // looks the task up by this reference ID.
                    actionDefinition.ReferenceID = task.Path;
                    actionDefinition.ExecutionData = task.ExecutionData;
                    actionDefinition.ExecutableAtCurrentServerOnly = false;
                    //Add parameters.
                    if (task.Parameters != null)
                    {
                        foreach (TaskParameter parameter in task.Parameters)
                        {
                            ActionDefinitionParameter actionParameter = new ActionDefinitionParameter();
                            actionParameter.Name = parameter.Name;
                            actionParameter.DisplayName = TaskParameterHelper.GetTaskArgumentDisplayName(parameter.Name);
                            // Parameter name is the reference ID because CreateArguments matches
                            // job parameters to positions by this name.
                            actionParameter.ReferenceID = parameter.Name;
                            // Every imported parameter is a plain string with an empty default and
                            // no value list or options.
                            actionParameter.Type = RemoteParameterTypes.String;
                            actionParameter.DefaultValue = "";
                            actionParameter.Values = null;
                            actionParameter.Options = RemoteParameterOptions.None;
                            actionDefinition.Parameters.Add(actionParameter);
                        }   //End of foreach loop
                    }   //End of if statement
                    actionDefinitions.Add(actionDefinition);
                }   //End of try block
                catch (Exception ex)
                {
                    //Take this approach instead of re-throwing an exception, because this way if an exception occurs while importing this action 
                    //(for example "System.UnauthorizedAccessException"), the other remaining actions are imported properly.
                    ModuleException e = new ModuleException(
                            String.Format(StringTable.ERROR_IMPORTING_TASK, task.Name, TargetMachine, ex.Message),
                            ex)
                    {
                        ExceptionLevel = ExceptionLevel.Error,
                        ExceptionFlags = ExceptionFlags.WriteEventLogEntry,
                        Source = this.Name,
                    };
                    this.SubService.MainModule.HandleException(e, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, this.SubService);
                }   //End of catch block
            }   //End of foreach loop
            // The count reports only tasks imported without error, so it can be lower than the
            // number of tasks on the machine.
            this.SubService.MainModule.SendInfoMessage(this.SubService, "information", String.Format(StringTable.INFO_TASKS_IMPORTED, actionDefinitions.Count, TargetMachine), 0);
            Logger.LogInfo(this, "GetActionDefinitions", this.Name, String.Format(StringTable.INFO_TASKS_IMPORTED, actionDefinitions.Count, TargetMachine));
            return actionDefinitions;
        }   //End of GetActionDefinitions.

        /// <summary>Gets all task folder paths.</summary>
        /// <exception cref="Evtaria.Modules.ModuleException"/>
        /// <returns>All task folder paths.</returns>
        public string[] GetAllFolderPaths()
        {
            ITaskScheduler taskScheduler = ConnectTaskScheduler();
            ITaskSchedulerV2 taskSchedulerV2 = taskScheduler as ITaskSchedulerV2;
            if (taskSchedulerV2 != null)
                return taskSchedulerV2.GetAllFolderPaths();
            // Only V2 schedulers have folders; V1 yields an empty array rather than null.
            return new string[0];
        }   //End of GetAllFolderPaths.

        /// <summary>Executes a job.</summary>
        /// <param name="job">The job definition that should be executed.</param>
        /// <exception cref="Evtaria.Modules.ModuleException"/>
        /// <returns>The execution status</returns>
        public JobExecutionStatus ExecuteJob(Job job)
        {
            Logger.LogInfo(this, "ExecuteJob", this.Name, "Execution Job {0} at {1}...", new object[] { job.ToString(), this.TargetMachine });
            ITaskScheduler taskScheduler = this.ConnectTaskScheduler();
            ITask task = taskScheduler.GetTask(job.ActionDefinitionReferenceID);
            // Positional arguments come from named job parameters; see CreateArguments.
            string[] arguments = CreateArguments(job);
            //Run compatibility mode.
            if ((arguments.Length == 0) && (!String.IsNullOrEmpty(job.Arguments)))
                arguments = job.Arguments.Split(new char[] { ' ' });
            // The returned instance ID becomes the job's ReferenceID and is later passed back for
            // status queries.
            string taskInstanceID = task.Run(arguments);

            JobExecutionStatus status = new JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                ResultCode = 0,
                Status = RemoteJobStatus.Running,
                StatusDescription = Job.StatusToString(RemoteJobStatus.Running),
                ReferenceID = taskInstanceID,
            };
            return status;
        }   //End of ExecuteJob.

        /// <summary>
        /// Builds positional arguments by looking up the parameter named for each index 0, 1, 2,
        /// ... until all job parameters are used or 1000 positions are reached. A gap in the
        /// numbering is filled with the argument name itself. For example, with parameters for
        /// index 0 and 2 only, the result is [value0, name(1), value2]. With no parameters the
        /// result is empty, which lets ExecuteJob fall back to splitting job.Arguments.
        /// </summary>
        private string[] CreateArguments(Job job)
        {
            //Create argument list.
            List<string> listArguments = new List<string>();
            // Works on a copy so removing matched parameters leaves job.Parameters unchanged.
            List<JobParameter> parameters = new List<JobParameter>(job.Parameters);
            for (int i = 0; i < 1000; i++)
            {
                // Stops as soon as every parameter is placed, so trailing unused positions are
                // never emitted.
                if (parameters.Count == 0)
                    break;

                //Search parameter with argument name.
                string strArg = TaskParameterHelper.GetTaskArgumentName(i);
                // SingleOrDefault throws if two job parameters share the same argument name.
                JobParameter argument = parameters.Where(p => p.Name == strArg).SingleOrDefault();
                if (argument == null)
                {
                    //Parameter not found, add the argument name.
                    listArguments.Add(strArg);
                    continue;
                }
                listArguments.Add(argument.Value);
                // Removal drives the loop's end condition above.
                parameters.Remove(argument);
            }   //End of for loop.
            return listArguments.ToArray();
        }   //End of CreateArguments.

        /// <summary>Gets the status for the specified job.</summary>
        /// <param name="job">The job definition for which the status should be retrieved.</param>
        /// <exception cref="Evtaria.Modules.ModuleException"/>
        /// <returns>The job execution status</returns>
        public JobExecutionStatus GetJobStatus(Job job)
        {
            //Connect to task scheduler.
            ITaskScheduler taskScheduler = this.ConnectTaskScheduler();
            //Get specific task.
            JobExecutionStatus jobExecStatus = new JobExecutionStatus();
            Logger.LogDebug(this, "GetJobStatus", this.Name, "Checking status for Job {0} at {1}...", new object[] { job.ToString(), this.TargetMachine });

            // A missing task is reported as an Error status with result code -1 instead of an
            // exception.
            ITask task = null;
            try
            {
                task = taskScheduler.GetTask(job.ActionDefinitionReferenceID);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                jobExecStatus.Status = RemoteJobStatus.Error;
                jobExecStatus.StatusDescription = ex.Message;
                jobExecStatus.ResultCode = -1;
                jobExecStatus.LastTimestamp = DateTime.UtcNow;
                Logger.LogWarn(this, "GetJobStatus", this.Name, "No task for Job {0} found at {1}.", new object[] { job.ToString(), this.TargetMachine });
                return jobExecStatus;
            }   //End of catch block
            // Read before the instance check because the default branch uses it once the instance
            // is no longer active.
            TaskSchedulerWin32Result lastResult = task.GetLastResult();
            jobExecStatus.LastTimestamp = DateTime.UtcNow;
            if (!String.IsNullOrEmpty(job.InternalReferenceID))
            {
                jobExecStatus.ReferenceID = job.InternalReferenceID;
                // Running, Ready and Queued all map to Running; only the description tells them
                // apart, and Ready is described as Pending.
                TaskStatus instanceStatus = task.GetInstanceStatus(job.InternalReferenceID);
                switch (instanceStatus)
                {
                    case TaskStatus.Running:
                        jobExecStatus.Status = RemoteJobStatus.Running;
                        jobExecStatus.StatusDescription = Evtaria.Modules.EA.RemoteActions.Job.StatusToString(RemoteJobStatus.Running);
                        jobExecStatus.ResultCode = 0;
                        Logger.LogDebug(this, "GetJobStatus", this.Name, "Task for Job {0} at {1} is running.", new object[] { job.ToString(), this.TargetMachine });
                        return jobExecStatus;
                    case TaskStatus.Ready:
                        jobExecStatus.Status = RemoteJobStatus.Running;
                        jobExecStatus.StatusDescription = Job.StatusToString(RemoteJobStatus.Ready);
                        jobExecStatus.ResultCode = 0;
                        Logger.LogDebug(this, "GetJobStatus", this.Name, "Task for Job {0} at {1} is ready for executing.", new object[] { job.ToString(), this.TargetMachine });
                        return jobExecStatus;
                    case TaskStatus.Queued:
                        jobExecStatus.Status = RemoteJobStatus.Running;
                        jobExecStatus.StatusDescription = StringTable.TASK_STATUS_QUEUED;
                        jobExecStatus.ResultCode = 0;
                        Logger.LogDebug(this, "GetJobStatus", this.Name, "Task for Job {0} at {1} is queued in the task scheduler.", new object[] { job.ToString(), this.TargetMachine });
                        return jobExecStatus;
                    default:
                        // Any other instance state (including Unknown or Disabled) is treated as
                        // finished and judged by the task's last result.
                        if (lastResult.IsError)
                        {
                            jobExecStatus.Status = RemoteJobStatus.Error;
                            // Falls back to the generic status text when the scheduler supplies no
                            // error text.
                            jobExecStatus.StatusDescription = String.IsNullOrEmpty(lastResult.ErrorText) ? Job.StatusToString(jobExecStatus.Status) : lastResult.ErrorText;
                            jobExecStatus.ResultCode = lastResult.ErrorCode;
                            Logger.LogError(this, "GetJobStatus", this.Name, "Task for Job {0} at {1} has result in an error: {2}", new object[] { job.ToString(), this.TargetMachine, jobExecStatus.StatusDescription });
                        }   //End of if statement.
                        else
                        {
                            jobExecStatus.Status = RemoteJobStatus.Executed;
                            jobExecStatus.StatusDescription = Job.StatusToString(RemoteJobStatus.Executed);
                            jobExecStatus.ResultCode = 0;
                            Logger.LogDebug(this, "GetJobStatus", this.Name, "Task for Job {0} at {1} was executed.", new object[] { job.ToString(), this.TargetMachine });
                        }   //End of else statement.
                        return jobExecStatus;
                }   //End of switch statement.
            }   //End of if statement.
            //No instance id specified, do not analyze last status.
            jobExecStatus.Status = RemoteJobStatus.Running;
            // Without an instance ID the task's last result may belong to another run, so the job
            // is kept as Running.
            jobExecStatus.StatusDescription = Job.StatusToString(jobExecStatus.Status);
            jobExecStatus.ResultCode = 0;
            return jobExecStatus;
        }   //End of GetJobStatus.

        /// <summary>Returns the string representation of this object instance.</summary>
        public override string ToString() { return this.Name; }

        /// <summary>Tests if a connection can be made.</summary>
        /// <exception cref="Evtaria.Modules.ModuleException">Thown on error.</exception>
        internal void TestConnection()
        {
            // Called only for its side effects: it throws on failure and sets TaskSchedulerStatus
            // either way.
            ConnectTaskScheduler();
        }   //End of TestConnection.

        /// <summary>Connects an instance to the task scheduler.</summary>
        /// <exception cref="Evtaria.Modules.ModuleException">Thown on error.</exception>
        private ITaskScheduler ConnectTaskScheduler()
        {
            //Connect to task scheduler.
            try
            {
                //Set state.
                if (this.TaskSchedulerStatus == JobExecutorTaskSchedulerStatus.Unknown)
                    this.TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.Connecting;

                //Update ModuleService definition (if not already up-to-date).
                try
                {
                    // A failed database update is only logged so it never blocks the connection
                    // itself.
                    DataAccess.EA.RemoteActions.ActionDataManager.UpdateModuleServiceInDefinitions(ModuleServiceOld, ModuleService);
                }
                catch (Exception ex)
                {
                    Logger.LogError(this, "ConnectTaskScheduler", this.Name, "Error updating Module Service Definition in database: {0}", new object[] { Logger.FormatExceptionLogString(ex) });
                }

                // Connection settings are assigned before Connect, and the base folder only
                // applies to V2 schedulers.
                ITaskScheduler taskScheduler = TaskSchedulerBase.CreateTaskScheduler(this.TaskSchedulerVersion);
                Logger.LogDebug(this, "ConnectTaskScheduler", this.Name, "Connecting Task Scheduler at {0}...", new object[] { this.TargetMachine });
                taskScheduler.TargetMachine = this.TargetMachine;
                taskScheduler.Domain = this.Domain;
                taskScheduler.User = this.Username;
                taskScheduler.Password = this.Password;
                ITaskSchedulerV2 taskSchedulerV2 = taskScheduler as ITaskSchedulerV2;
                if (taskSchedulerV2 != null)
                    taskSchedulerV2.BaseFolderPath = this.TasksBaseFolderPath;
                taskScheduler.Connect();
                Logger.LogDebug(this, "ConnectTaskScheduler", this.Name, "Task Scheduler at {0} connected.", new object[] { this.TargetMachine });

                //Clean state.
                this.TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.OK;

                //Return connected TaskScheduler.
                return taskScheduler;
            }   //End of try block
            catch (Exception ex)
            {
                // Logs, maps the exception to a scheduler status, then rethrows it to the caller.
                Logger.LogError(this, "ConnectTaskScheduler", this.Name, "Error connecting Task Scheduler at {0}: {1}",
                    new object[] { this.TargetMachine, Logger.FormatExceptionLogString(ex) });
                //Update status.
                this.UpdateStatus(ex);
                // "throw ex" resets the stack trace to this method.
                throw ex;
            }   //End of catch block
        }   //End of ConnectTaskScheduler.

        /// <summary>
        /// Updates the status per thrown exception.
        /// </summary>
        /// <param name="ex">The thrown exception.</param>
        private void UpdateStatus(Exception ex)
        {
            try
            {
                // Rethrowing lets the catch clauses select the status by exception type; the more
                // specific types must stay before Exception.
                throw ex;
            }
            catch (System.IO.FileNotFoundException)
            {
                // A FileNotFoundException from connecting is treated as an unreachable host.
                this.TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.HostNotFound;
            }   //End of catch block
            catch (System.UnauthorizedAccessException)
            {
                this.TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.AccessDenied;
            }   //End of catch block
            catch (Exception)
            {
                this.TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.UnknownError;
            }   //End of catch block
        }   //End of UpdateStatus.
    }   //End of class JobExecutorTaskScheduler.

    /// <summary>Enumeration of states for JobExecutorTaskScheduler.</summary>
    internal enum JobExecutorTaskSchedulerStatus
    {
        OK,
        Inactive,
        /// <summary>
        /// Unknown is the initial state; ConnectTaskScheduler moves only this state to Connecting.
        /// </summary>
        Unknown,
        Connecting,
        UnknownError,
        AccessDenied,
        HostNotFound,
    }   //End of enum JobExecutorTaskSchedulerStatus.
}   //End of namespace.
