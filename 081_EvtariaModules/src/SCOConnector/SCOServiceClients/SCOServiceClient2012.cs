using Evtaria.Common.Logging;
using Evtaria.Models;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.SCOConnector.Exceptions;
using Evtaria.Modules.SCOConnector.SCOrchWebService;
using Evtaria.Modules.SCOConnector.StringTables;
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using Job = Evtaria.Modules.EA.RemoteActions.Job;

namespace Evtaria.Modules.SCOConnector.SCOServiceClients
{
    /// <summary>
    /// SCO Service Client for querying and executing SCO 2012.
    /// </summary>
    internal class SCOServiceClient2012 : ISCOServiceClient
    {
        #region Constants

        //SCORCH Parameter Types
        private const string SCORCH_PARAMETER_TYPE_STRING = "string";
        /// <summary>
        /// Parameter type names are compared after ToLower(), so these constants must stay lower
        /// case or the match in GetRunbooksWithFlag never hits.
        /// </summary>
        private const string SCORCH_PARAMETER_TYPE_INT = "integer";
        private const string SCORCH_PARAMETER_TYPE_BOOL = "boolean";
        private const string SCORCH_PARAMETER_TYPE_DATE = "date";

        //SCORCH Job Status 
        private const string SCORCH_JOB_STATUS_RUNNING = "running";
        /// <summary>
        /// Job status values are also matched after ToLower(); running and pending both count as
        /// still waiting.
        /// </summary>
        private const string SCORCH_JOB_STATUS_PENDING = "pending";
        private const string SCORCH_JOB_STATUS_COMPLETED = "completed";
        private const string SCORCH_JOB_STATUS_CANCELED = "canceled";
        private const string SCORCH_JOB_STATUS_FAILED = "failed";

        //SCORCH Job Direction Status 
        private const string SCORCH_JOB_DIRECTION_IN = "In";
        /// <summary>
        /// Direction values are compared case-sensitively with Equals inside the data service
        /// query, so the casing here must match what the server returns.
        /// </summary>
        private const string SCORCH_JOB_DIRECTION_OUT = "Out";

        //Type name of the activity with runbook has a execution flag
        private const string TYPENAME_RUNBOOKFLAG = "Flag for Mobile Execution";

        #endregion Constants

        #region Properties

        /// <summary>
        /// Set Credentials of the configured users, who execute the actions.
        /// </summary>
        private NetworkCredential Credentials { get; set; }

        /// <summary>
        /// Set the webservice url of the SCO Server .
        /// Normally the format is: "http://Your_Orchestrator_Server:81/Orchestrator2012/Orchestrator.svc/"
        /// </summary>
        private string ServiceRoot { get; set; }

        private SCOSubService CurrentSubService { get; set; }
        private CTraceLogger Logger { get; set; }

        /// <summary>
        /// Fixed pause between retry attempts in every retry loop; with nRetrys attempts the total
        /// added wait is up to (nRetrys - 1) * 2 seconds, e.g. 4 seconds for 3 attempts.
        /// </summary>
        private TimeSpan RetrySleepTime
        {
            get
            {
                return new TimeSpan(0, 0, 2);
            }
        }

        #endregion Properties


        /// <summary>
        /// Constructor for new instances of this class.
        /// </summary>
        public SCOServiceClient2012()
        {
        }


        /// <summary>
        /// Initialize instance of SCOServiceClient2012.
        /// </summary>
        /// <param name="strServiceRoot">WebService address of SCO Server</param>
        /// <param name="credentials">Network credentials for SCO Server</param>
        /// <param name="subService">Current subservice which runs the instance</param>
        public void Initialize(string strServiceRoot, NetworkCredential credentials, SCOSubService subService)
        {
            ServiceRoot = strServiceRoot;
            Credentials = credentials;

            CurrentSubService = subService;
            Logger = subService.Logger;

            try
            {
                // Builds a context only to make a bad service root fail here, as a
                // UriFormatException from new Uri, instead of on the first request; no request is
                // sent at this point.
                GetSCOrchContext();
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Create new context object for querying and executing operations with SCO server.
        /// </summary>
        /// <returns>OrchestratorContext which is instantiated with service root and user credentials.</returns>
        private OrchestratorContext GetSCOrchContext()
        {
            try
            {
                Logger.LogDebug("Creating new orchestrator context...");
                // A fresh context is created for every operation, so no tracked entities or cached
                // results carry over between calls.
                return new OrchestratorContext(new Uri(ServiceRoot)) { Credentials = Credentials };
            }
            catch (Exception ex)
            {
                Logger.LogDebugFormat("Error creating orchestrator context. Exception: {0}", ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Check the connection to the webservice and query the runbooks.
        /// Throws an exception if the connection fails.
        /// </summary>
        public void CheckConnection()
        {
            try
            {
                // FirstOrDefault sends a query for at most one runbook; an empty result still
                // proves the connection works, and only a failed request throws.
                if ((from runbook in GetSCOrchContext().Runbooks select runbook).FirstOrDefault() != null)
                {
                    Logger.LogDebug(this, "CheckConnection", null, "Connection to SCO is valid and can be used.");
                }
                else
                {
                    Logger.LogDebug(this, "CheckConnection", null, "No Runbooks available.");
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Check if a Flag is in runbook for mobile execution.
        /// </summary>
        /// <param name="runbookID">The guid of the runbook in which we a looking for the flag.</param>
        /// <returns>Bool if flag found or not (bool) true or false.</returns>
        public bool CheckRunbookHasFlag(Guid runbookID)
        {
            OrchestratorContext scorchContext;

            try
            {
                scorchContext = GetSCOrchContext();
            }
            catch
            {
                throw;

            }

            try
            {

                // Any exception from the query is swallowed and reported as no flag, so a
                // connection error can't be told apart from a runbook without the flag.
                if ((from activity in scorchContext.Activities
                     where activity.RunbookId.Equals(runbookID)
                     where activity.TypeName.Equals(TYPENAME_RUNBOOKFLAG)
                     select activity).FirstOrDefault() != null)
                {
                    Logger.LogDebug(this, "CheckRunbookHasFlag", null, "Selected Runbook has a Mobile Execution Flag.");
                    return true;

                }
            }

            catch
            {
                Logger.LogDebug(this, "CheckRunbookHasFlag", null, "Selected Runbook doesn't has a Mobile Execution Flag.");

            }

            return false;

        }

        /// <summary>
        /// Gets a list of runbooks that provide mobile execution by containing the
        /// runbook mobile execution flag activity.
        /// Retries to
        /// create the action definitions a given number of times.
        /// </summary>
        /// <param name="nRetrys">The number of attempts to get the action definitions</param>
        /// <returns>
        /// A list of ActionDefinition objects.
        /// </returns>
        public List<ActionDefinition> GetRunbooksWithFlag(int nRetrys)
        {
            // nRetrys is the total number of attempts, not extra ones; a value of 0 or less never
            // equals attempt, so failures retry forever.
            int attempt = 0;
            List<ActionDefinition> actionDefinitions;

            while (true)
            {
                attempt++;

                Logger.WriteToLog("\n\r\n\r");
                Logger.LogDebug(this, "GetFolderWithRunbooks (Retry)", null, "Try to create ActionDefinitions: trying " + attempt.ToString() + " of " + nRetrys.ToString());

                try
                {
                    actionDefinitions = GetRunbooksWithFlag();
                    break;
                }
                catch (Exception ex)
                {
                    // Only the final failure is rethrown; earlier failures are logged at debug
                    // level and dropped.
                    if (attempt == nRetrys)
                    {
                        throw;
                    }
                    Logger.LogDebug(this, "GetRunbooksWithFlag with Retry", null, ex.Message);
                }
                Thread.Sleep(RetrySleepTime);
            }

            return actionDefinitions;

        }

        /// <summary>
        /// Search in all runbooks for the flag to find all runbooks which provide mobile execution.
        /// </summary>
        /// <returns>A list of action definitions.</returns>
        public List<ActionDefinition> GetRunbooksWithFlag()
        {
            OrchestratorContext scorchContext;

            try
            {
                scorchContext = GetSCOrchContext();
            }
            catch
            {
                throw;
            }

            List<ActionDefinition> actionDefinitions = new List<ActionDefinition>();

            try
            {
                Logger.LogDebug(this, "GetFoldersWithRunbooks", null, "Search for mobile execution flag in Runbooks.");

                // Each flag activity found runs its own runbook query, so a runbook holding two
                // flag activities yields two identical action definitions.
                foreach (Activity activity in (from activities in scorchContext.Activities where activities.TypeName.Equals(TYPENAME_RUNBOOKFLAG) select activities))
                {

                    IQueryable<Runbook> dataRunbooks = from runbook in scorchContext.Runbooks
                                                       where runbook.Id.Equals(activity.RunbookId)
                                                       select runbook;

                    Logger.LogDebug(this, "GetFoldersWithRunbooks", null, "Try to read runbooks.");

                    foreach (Runbook dataRunbook in dataRunbooks)
                    {
                        IQueryable<RunbookParameter> dataRunbookParameters = from parameter in scorchContext.RunbookParameters
                                                                             where dataRunbook.Id.Equals(parameter.RunbookId)
                                                                             where parameter.Direction.Equals(SCORCH_JOB_DIRECTION_IN)
                                                                             select parameter;

                        // always log [INFO]
                        Logger.LogInfo(this, "GetFoldersWithRunbooks", null, string.Format("Building action definition for runbook: {0}.", dataRunbook.Name));
                        ActionDefinition actionDefinition = new ActionDefinition()
                        {
                            ExecutableAtCurrentServerOnly = false,
                            Location = dataRunbook.Path,
                            Name = dataRunbook.Name,
                            ReferenceID = dataRunbook.Id.ToString(),
                            Description = dataRunbook.Description,
                            Options = RemoteActionDefinitionOptions.None
                        };

                        Logger.LogDebug(this, "GetFoldersWithRunbooks", null, "Try to read runbook parameters.");

                        foreach (RunbookParameter dataParameter in dataRunbookParameters)
                        {
                            Logger.LogDebug(this, "GetFoldersWithRunbooks", null, string.Format("Building action definition parameter \"{0}\" for runbook \"{1}\".", dataParameter.Name, dataRunbook.Name));
                            ActionDefinitionParameter parameterDefinition = new ActionDefinitionParameter()
                            {
                                Name = dataParameter.Name,
                                DisplayName = dataParameter.Name,
                                ReferenceID = dataParameter.Id.ToString(),
                                Options = RemoteParameterOptions.None
                            };


                            // Date and unknown types are offered as strings; the value is passed
                            // through unchanged as text in the job XML.
                            switch (dataParameter.Type.ToLower())
                            {
                                case SCORCH_PARAMETER_TYPE_STRING:
                                    parameterDefinition.Type = RemoteParameterTypes.String;
                                    break;
                                case SCORCH_PARAMETER_TYPE_BOOL:
                                    parameterDefinition.Type = RemoteParameterTypes.Boolean;
                                    break;
                                case SCORCH_PARAMETER_TYPE_INT:
                                    parameterDefinition.Type = RemoteParameterTypes.Integer;
                                    break;
                                case SCORCH_PARAMETER_TYPE_DATE:
                                    parameterDefinition.Type = RemoteParameterTypes.String;
                                    break;

                                default:
                                    parameterDefinition.Type = RemoteParameterTypes.String;
                                    break;
                            }
                            actionDefinition.Parameters.Add(parameterDefinition);
                        }
                        if (actionDefinition.Parameters.Count == 0)
                        {
                            Logger.LogInfo(this, "GetFoldersWithRunbooks", null, "Runbook doesn't has parameters.");
                        }
                        else
                        {
                            Logger.LogInfo(this, "GetFoldersWithRunbooks", null, string.Format("Runbook has {0} parameters.", actionDefinition.Parameters.Count));
                        }
                        actionDefinitions.Add(actionDefinition);
                    }
                }
            }
            catch
            {
                Logger.LogDebug(this, "GetFoldersWithRunbooks", null, "Error at getting runbooks with mobile execution flag.");
                // The partial list is discarded so callers never see a half-built result; the
                // exception still reaches the retry loop.
                actionDefinitions = null;
                throw;
            }

            if (actionDefinitions.Count == 0)
            {
                Logger.LogDebug(this, "GetFoldersWithRunbooks", null, "No Runbooks found.");
            }
            else
            {
                Logger.LogDebug(this, "GetFoldersWithRunbooks", null, string.Format("Return action definition list. Found Runbooks: {0}", actionDefinitions.Count));
            }
            return actionDefinitions;
        }


        /// <summary>
        /// Executes the given runbook.
        /// </summary>
        /// <param name="jobRemote">The Job Object which is the remote action for calling runbook</param>
        /// <param name="nRetrys">Retry runbooks this times (max)</param>
        /// <returns>Status of Job Execution, if the runbook was executed correctly or not.</returns>
        public JobExecutionStatus ExecuteRunbook(Job jobRemote, int nRetrys)
        {
            int attempt = 0;

            Logger.LogDebug("EXECUTE RUNBOOK START");
            // IDs of zero or less are logged as -1 to mark a job that has no ID yet.
            Logger.LogDebugFormat("Job ID: {0}", jobRemote.ID <= 0 ? -1 : jobRemote.ID);
            Logger.LogInfoFormat("Runbook Name: {0}", jobRemote.Name ?? String.Empty);
            Logger.LogDebugFormat("Maximum Attempts: {0}", nRetrys);
            Logger.LogInfoFormat("Executing User: {0}", jobRemote.ProfileName ?? String.Empty);
            Logger.LogDebugFormat("Remote Action Name: {0}", jobRemote.ActionName ?? String.Empty);
            Logger.LogDebugFormat("Action Definition ID: {0}", jobRemote.ActionID <= 0 ? -1 : jobRemote.ActionID);

            string strParameters = String.Empty;
            // Parameter values are written to the info log as plain text.
            jobRemote.Parameters.ForEach(p =>
            {
                strParameters += String.Format("[ {0} : {1} ]", p.Name, p.Value);
            });
            Logger.LogInfoFormat("Parameters: {0}", strParameters);

            try
            {
                while (true)
                {
                    attempt++;
                    Logger.LogDebugFormat("Executing runbook (Attempt {0} of {1}).", attempt, nRetrys);

                    try
                    {
                        return ExecuteRunbook(jobRemote);
                    }
                    catch (Exception ex)
                    {
                        // Only the innermost exception's message is logged, since data service
                        // errors usually carry the server's reason in an inner exception.
                        while (ex.InnerException != null)
                        {
                            ex = ex.InnerException;
                        }

                        Logger.LogErrorFormat("Error executing runbook. Exception: {0}", ex.Message);
                        // As in GetRunbooksWithFlag, nRetrys counts total attempts, and a value of
                        // 0 or less retries until a call succeeds.
                        if (attempt == nRetrys)
                        {
                            throw;
                        }
                    }

                    Thread.Sleep(RetrySleepTime);
                }
            }
            finally
            {
                Logger.LogDebug("EXECUTE RUNBOOK END");
            }
        }

        /// <summary>
        /// Execute runbook.
        /// </summary>
        /// <param name="jobRemote">JobRemote Object with all necessary informations to execute runbook .</param>
        /// <returns>The status of the job execution.</returns>
        private JobExecutionStatus ExecuteRunbook(Job jobRemote)
        {
            try
            {
                OrchestratorContext scorchContext = GetSCOrchContext();

                // prepare new Job-Instance with given parameters
                Logger.LogDebug("Creating new job instance...");

                // The job's runbook ID comes from the action definition reference ID, which
                // GetRunbooksWithFlag set to the runbook GUID; a non-GUID value throws
                // FormatException here.
                SCOrchWebService.Job dataJob = SCOrchWebService.Job.CreateJob(
                    Guid.NewGuid(),
                    new Guid(jobRemote.ActionDefinitionReferenceID),
                    jobRemote.ProfileName ?? String.Empty,
                    jobRemote.CreationTime,
                    jobRemote.ProfileName ?? String.Empty,
                    jobRemote.CreationTime
                    );

                // set parameter data to xml (according to scorch schema)
                if (jobRemote.Parameters.Count > 0)
                {
                    Logger.LogDebug("Adding runbook parameters...");

                    // Only built when parameters were given; otherwise the job is created without
                    // a Parameters value.
                    string strXmlParameters = BuildJobParameter(scorchContext, jobRemote.ActionDefinitionReferenceID, jobRemote.Parameters);
                    // always log [INFO]
                    Logger.LogInfoFormat("Parameters: {0}", strXmlParameters);

                    dataJob.Parameters = strXmlParameters;
                }

                // save job in orchestrator context and save changes to db
                Logger.LogDebug("Adding job to orchestrator context.");
                scorchContext.AddToJobs(dataJob);

                Logger.LogDebug("Saving changes...");
                // The job is created on the server only here; if the status query after it fails,
                // the job is reported as running with its ID, so the caller doesn't start it again.
                scorchContext.SaveChanges();

                Logger.LogDebug("Getting runbook execution status...");
                // Passes the client-made job GUID directly, because InternalReferenceID isn't set
                // yet on a freshly started job.
                try
                {
                    return GetJobStatus(jobRemote, dataJob.Id.ToString());
                }
                catch (Exception ex)
                {
                    Logger.LogWarn("Job was started, but its status could not be queried: " + ex.Message);
                    return new JobExecutionStatus()
                    {
                        LastTimestamp = DateTime.UtcNow,
                        ReferenceID = dataJob.Id.ToString(),
                        Status = RemoteJobStatus.Running,
                        StatusDescription = dataJob.Status ?? String.Empty
                    };
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Attempts to get the status of a running job a given number of times.
        /// </summary>
        /// <param name="jobRemote">The remote job to get the status for.</param>
        /// <param name="nRetrys">The number of attempts to get the status.</param>
        /// <returns>
        /// The status of the job.
        /// </returns>
        public JobExecutionStatus GetJobStatus(Job jobRemote, int nRetrys)
        {
            int attempt = 0;

            Logger.LogDebug("GET JOB STATUS START");
            // always log [INFO]
            Logger.LogInfoFormat("Job: {0} | {1}", jobRemote.ActionName, jobRemote.ID);
            try
            {
                while (true)
                {
                    attempt++;
                    Logger.LogDebugFormat("Querying job status (Attempt {0} of {1}).", attempt, nRetrys);

                    try
                    {
                        return GetJobStatus(jobRemote);
                    }
                    catch (Exception ex)
                    {
                        while (ex.InnerException != null)
                        {
                            ex = ex.InnerException;
                        }

                        Logger.LogErrorFormat("Error querying job status. Exception: {0}", ex.Message);
                        if (attempt == nRetrys)
                        {
                            throw;
                        }
                    }

                    Thread.Sleep(RetrySleepTime);
                }
            }
            finally
            {
                Logger.LogDebug("GET JOB STATUS END");
            }
        }

        /// <summary>
        /// Querys the SCO for a Job status.
        /// </summary>
        /// <param name="jobRemote">The remote job containing the InternalReferenceID we need.</param>
        /// <param name="jobID">The id of the job. Optional. If InternalReferenceID is set this wont need to be passed.</param>
        /// <returns>
        /// The status of the job execution.
        /// </returns>
        private JobExecutionStatus GetJobStatus(Job jobRemote, string jobID = null)
        {
            try
            {
                OrchestratorContext scorchContext = GetSCOrchContext();

                // An explicit jobID takes priority; otherwise InternalReferenceID is used, and
                // with neither the job counts as waiting without querying the server.
                if (String.IsNullOrEmpty(jobID))
                {
                    if (String.IsNullOrEmpty(jobRemote.InternalReferenceID))
                    {
                        // the runbook seemses to be not started yet, maybe it waits for an approval
                        Logger.LogWarn("No SCO job ID (InternalRefereceID) was found in remote action, maybe the runbook wasn't startet yet.");
                        return new JobExecutionStatus()
                        {
                            LastTimestamp = DateTime.UtcNow,
                            Status = RemoteJobStatus.Running,
                            StatusDescription = ErrorMessages.WARNING_RUNBOOK_NOT_STARTED
                        };
                    }
                    jobID = jobRemote.InternalReferenceID;
                }

                JobExecutionStatus jobStatus = new JobExecutionStatus
                {
                    LastTimestamp = DateTime.UtcNow,
                    ReferenceID = jobID
                };


                Logger.LogDebug("Querying job from orchestrator context...");
                // A job ID that isn't a GUID throws FormatException here, which the retrying
                // caller treats as a failed attempt.
                SCOrchWebService.Job dataJob = (from job in scorchContext.Jobs where job.Id.Equals(new Guid(jobID)) select job).FirstOrDefault();

                if (dataJob != null)
                {
                    Logger.LogDebug("Converting orchestrator job status to EA job status...");
                    switch (dataJob.Status.ToLower())
                    {
                        case SCORCH_JOB_STATUS_RUNNING:
                        case SCORCH_JOB_STATUS_PENDING:
                            jobStatus.Status = RemoteJobStatus.Running;
                            break;
                        case SCORCH_JOB_STATUS_COMPLETED:
                            jobStatus.Status = RemoteJobStatus.Executed;
                            break;
                        case SCORCH_JOB_STATUS_CANCELED:
                        case SCORCH_JOB_STATUS_FAILED:
                        // Any status not listed, including one the server adds later, counts as an
                        // error.
                        default:
                            jobStatus.Status = RemoteJobStatus.Error;
                            break;
                    }
                    // always log [INFO]
                    Logger.LogInfoFormat("Orchestrator Job Status: {0} | EA Job Status: {1}", dataJob.Status, jobStatus.Status.ToString());

                    // Output parameters are read only once the job has finished; while waiting,
                    // the raw server status is the description.
                    if (jobStatus.Status != RemoteJobStatus.Running)
                    {
                        // First() throws when no runbook instance exists yet; the catch turns that
                        // into the generic status rather than failing the whole status query.
                        try
                        {
                            // get runbook instance object to query out parameters
                            RunbookInstance instance = (from i in scorchContext.RunbookInstances where i.JobId == dataJob.Id select i).First();

                            // get out parameters
                            IQueryable<RunbookInstanceParameter> parameters = from p in scorchContext.RunbookInstanceParameters
                                                                              where p.RunbookInstanceId.Equals(instance.Id) && p.Direction.Equals(SCORCH_JOB_DIRECTION_OUT)
                                                                              select p;

                            // build status description from out parameters or generic job status
                            if (parameters != null && parameters.Count() > 0)
                            {
                                List<string> statusDescriptionParts = new List<string>();
                                foreach (RunbookInstanceParameter parameter in parameters)
                                {
                                    statusDescriptionParts.Add(String.Format("{0}: {1}", parameter.Name, parameter.Value));
                                }

                                // Output values are joined as "Name: Value" pairs, e.g. "Result:
                                // OK | Code: 0".
                                jobStatus.StatusDescription = String.Join(" | ", statusDescriptionParts.ToArray());
                            }
                            else
                            {
                                jobStatus.StatusDescription = dataJob.Status;
                            }
                        }
                        catch
                        {
                            Logger.LogWarn("Error reading data out parameters for status description. Using generic job status instead.");
                            jobStatus.StatusDescription = dataJob.Status;
                        }
                    }
                    else
                    {
                        jobStatus.StatusDescription = dataJob.Status;
                    }
                }
                else
                {
                    // A job that isn't found is reported as an action error instead of an
                    // exception, so the retry loop doesn't repeat the query.
                    jobStatus.Status = RemoteJobStatus.Error;
                    jobStatus.StatusDescription = ErrorMessages.ERROR_RUNBOOK_NOT_FOUND;
                    Logger.LogError(ErrorMessages.ERROR_RUNBOOK_NOT_FOUND);
                }
                return jobStatus;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// This function is Not needed for any Activities, in this version (SCO 2012).
        /// </summary>
        /// <param name="activityID">The activity GUID of the activities which has a linked runbook.</param>
        /// <returns>A key value pair list of all runbook informations.</returns>
        public Dictionary<string, string> GetRunbookInformation(Guid activityID)
        {
            throw new NotImplementedException("Not needed for any Activities, in this version (SCO 2012).");
        }

        /// <summary>
        /// Builds the job parameter which is required for runbook exection.
        /// </summary>
        /// <param name="scoContext">The orchestrator context.</param>
        /// <param name="action">The reference ID of the action.</param>
        /// <param name="jobParameters">The list of job parameters.</param>
        /// <returns>
        /// A string containing the built XML.
        /// </returns>
        private string BuildJobParameter(OrchestratorContext scoContext, string action, List<JobParameter> jobParameters)
        {
            Logger.LogDebug(this, "BuildJobParameter", null, "Building orchestrator job parameter.");

            // The XML is assembled by hand in the format the server expects for job parameters;
            // each ID goes in braces.
            StringBuilder sbParameters = new StringBuilder("<Data>");

            try
            {
                IQueryable<RunbookParameter> dataRunbookParameters = from runparams in scoContext.RunbookParameters
                                                                     where runparams.RunbookId.Equals(new Guid(action))
                                                                     where runparams.Direction.Equals(SCORCH_JOB_DIRECTION_IN)
                                                                     select runparams;


                Logger.LogDebug(this, "BuildJobParameter", null, "Try to read parameters from runbook and check if parameters are in remotejob.");

                foreach (RunbookParameter dataParam in dataRunbookParameters)
                {
                    // Only the runbook's current input parameters are sent; supplied values whose
                    // ID matches none of them are silently dropped. A parameter reference ID that
                    // isn't a GUID throws here.
                    JobParameter jobParameter = jobParameters.FirstOrDefault(p => dataParam.Id == new Guid(p.ParameterDefinitionReferenceID));
                    if (jobParameter == null)
                    {
                        // A missing value leaves the parameter out of the XML entirely, rather
                        // than sending an empty value.
                        Logger.LogDebug(this, "BuildJobParameter", null, string.Format("No value found for parameter \"{0}\".", dataParam.Name));
                        continue;
                    }

                    Logger.LogDebug(this, "BuildJobParameter", null, string.Format("Adding parameter \"{0}\" with value \"{1}\".", dataParam.Name, jobParameter.Value));
                    sbParameters.Append("<Parameter><ID>{");
                    sbParameters.Append(dataParam.Id.ToString());
                    sbParameters.Append("}</ID><Value>");

                    // set param value with escaping for not valid xml signs
                    sbParameters.Append(SecurityElement.Escape(jobParameter.Value));
                    sbParameters.Append("</Value></Parameter>");
                }
            }
            catch
            {
                throw;
            }
            sbParameters.Append("</Data>");

            Logger.LogDebug(this, "BuildJobParameter", null, "Returning parameters to ExecuteRunbook function.");
            return sbParameters.ToString();
        }

    }
}
