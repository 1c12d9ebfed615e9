/*
 * Runs jobs for one ServiceNow sub-service and publishes the single action it offers.
 * GetActionDefinitions builds a create-incident definition whose parameters are keyed by the
 * JobExecutionParameters constants. ExecuteJob checks a job's reference ID against that
 * definition's ID, reads each parameter back under the same key into an Incident, and passes it to
 * the sub-service's connector. Dispatch and connector failures are caught and returned as an Error
 * status, and unknown errors are also reported through the main module. Most members read through
 * the sub-service given to the constructor.
 */
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.ServiceNowConnector.Exceptions;
using Evtaria.Modules.ServiceNowConnector.Models;
using Evtaria.Modules.ServiceNowConnector.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evtaria.Modules.ServiceNowConnector
{
    /// <summary>
    /// Executes remote jobs for one ServiceNow sub-service; only the create-incident action is
    /// supported, and every failure is turned into an Error status instead of being thrown.
    /// </summary>
    public class JobExecutor : IJobExecutor
    {
        public ServiceNowSubService SubService { get; set; }
        public string Name { get => SubService.Name; }
        SubService IJobExecutor.SubService { get => SubService; }
        private MainModule MainModule { get => SubService.MainModule; }
        private CTraceLogger Logger { get => SubService.Logger; }
        public bool IsActive { get; set; }
        /// <summary>
        /// The sub-service is stored first because ModuleService, ModuleServiceOld and Logger all
        /// read it. The definitions update gets the name-based and the current module service
        /// strings. If it throws, the error is only logged and the executor is still created.
        /// </summary>
        public JobExecutor(ServiceNowSubService subService)
        {
            SubService = subService;
            try
            {
                ActionDataManager.UpdateModuleServiceInDefinitions(ModuleServiceOld, ModuleService);
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "Ctor", Name, "Error updating Module Service Definition in database: {0}", Logger.FormatExceptionLogString(ex));
            }
        }
        bool IJobExecutor.Active { get => IsActive; }
        string IJobExecutor.Name { get => SubService.Name; }

        /// <summary>
        /// Builds MMServiceName/ServiceID, or the name-based form when the sub-service has no ID.
        /// With name "Prod" and an empty GUID this gives "ServiceNowConnector/Prod"; otherwise it
        /// gives "ServiceNowConnector/" followed by the GUID.
        /// </summary>
        public string ModuleService
        {
            get
            {
                //check empty guid:
                if (Guid.Empty.Equals(SubService.ServiceID))
                    return ModuleServiceOld;
                return string.Format("{0}/{1}", ServiceNowModuleMain.Instance.MMServiceName, SubService.ServiceID);
            }
        }
        /// <summary>
        /// This name-based identifier equals ModuleService whenever the service ID is the empty
        /// GUID.
        /// </summary>
        public string ModuleServiceOld => string.Format("{0}/{1}", ServiceNowModuleMain.Instance.MMServiceName, SubService.Name);

        RemoteActionTypes IJobExecutor.JobTypeSupported => RemoteActionTypes.ServiceNow;
        RemoteExecuteNextJobOptions IJobExecutor.ExecuteNextJobOptions => RemoteExecuteNextJobOptions.None;
        /// <summary>
        /// Null when no sub-service is set, and so is ServiceID; otherwise ServiceID is the GUID in
        /// its default string form.
        /// </summary>
        public int? ModuleID => SubService?.MainModule.ModuleID;
        public string ServiceID => SubService?.ServiceID.ToString();
        /// <summary>
        /// Reports the job's own stored timestamp and status, and turns a null description into an
        /// empty string.
        /// </summary>
        JobExecutionStatus IJobExecutor.GetJobStatus(Job job)
        {
            return new JobExecutionStatus
            {
                LastTimestamp = job.LastTimestamp,
                Status = job.Status,
                StatusDescription = job.StatusDescription ?? ""
            };
        }

        /// <summary>
        /// Dispatches on the reference ID, which must be the numeric string of
        /// TaskTypes.CreateIncident; any other or null ID ends up as an Error status
        /// through the general catch.
        /// </summary>
        JobExecutionStatus IJobExecutor.ExecuteJob(Job job)
        {
            try
            {
                // return awaited results of the executed job
                if (job.ActionDefinitionReferenceID != null
                    && job.ActionDefinitionReferenceID.Equals(((int)TaskTypes.CreateIncident).ToString()))
                {
                    // Create Incident
                    return ExecuteJobCreateIncident(job);
                }
                // Any reference ID other than create-incident, null included, reaches this throw
                // and is reported by the general catch below as an unknown error.
                throw new System.NotImplementedException("Job execution type not implemented.");
            } 
            catch (AggregateException ae)
            {
                // Task.Run(...).Result in ExecuteJobCreateIncident wraps connector failures in an
                // AggregateException. When the first inner exception is a
                // ServiceConnectorException, its message becomes the status text as it is and
                // nothing is reported to the main module.
                if (ae.InnerExceptions != null &&
                    ae.InnerExceptions.Count > 0 &&
                    ae.InnerExceptions[0] is ServiceConnectorException)
                {
                    return new JobExecutionStatus
                    {
                        LastTimestamp = DateTime.UtcNow,
                        Status = RemoteJobStatus.Error,
                        StatusDescription = $"{ae.InnerExceptions[0].Message}"
                    };
                }
                else
                {
                    // Other aggregate failures get the unknown-error text with the aggregate's
                    // message. They are written to the event log and sent as an info message, and
                    // the status keeps the job's reference ID.
                    string strStatusDescription = string.Format(StringTable.TASK_STATUS_INCIDENT_ERROR_UNKNOWN, ae.Message);
                    MainModule.HandleException(ae, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, -1, SubService);
                    return new JobExecutionStatus
                    {
                        LastTimestamp = DateTime.UtcNow,
                        ReferenceID = job.ActionDefinitionReferenceID,
                        Status = RemoteJobStatus.Error,
                        StatusDescription = strStatusDescription
                    };
                }
            } 
            catch(ServiceConnectorException ex)
            {
                // A ServiceConnectorException thrown outside a task gets the same handling as one
                // wrapped in an aggregate.
                return new JobExecutionStatus
                {
                    LastTimestamp = DateTime.UtcNow,
                    Status = RemoteJobStatus.Error,
                    StatusDescription = $"{ex.Message}"
                };
            }
            catch (Exception ex)
            {
                // Every other exception gets the same handling as an unknown aggregate failure.
                // This includes the unsupported-type exception above and the ArgumentNullException
                // that FirstOrDefault throws for a null parameter list.
                string strStatusDescription = string.Format(StringTable.TASK_STATUS_INCIDENT_ERROR_UNKNOWN, ex.Message);
                MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, -1, SubService);
                return new JobExecutionStatus
                {
                    LastTimestamp = DateTime.UtcNow,
                    ReferenceID = job.ActionDefinitionReferenceID,
                    Status = RemoteJobStatus.Error,
                    StatusDescription = strStatusDescription
                };
            }
        }
        /// <summary>
        /// Returns the value of the first parameter whose reference ID equals the key, so any later
        /// duplicates are ignored. A missing key yields null and leaves that incident field unset.
        /// Both outcomes are logged at debug level, with the value when one is found.
        /// </summary>
        string GetJobParameterValueForJobExecution(List<JobParameter> listJobParameters, string strParameterId)
        {
            var jobParameter = listJobParameters.FirstOrDefault(p => p.ParameterDefinitionReferenceID == strParameterId);
            if (jobParameter == null)
            {
                Logger.LogDebug(this, nameof(GetJobParameterValueForJobExecution), null, $"No value found for parameter \"{strParameterId}\".");
                return null;
            }
            else
            {
                Logger.LogDebug(this, nameof(GetJobParameterValueForJobExecution), null, $"Adding parameter \"{strParameterId}\" with value \"{jobParameter.Value}\".");
                return jobParameter.Value;
            }
        }

        /// <summary>
        /// Each field is looked up under the same constant that GetActionDefinitionCreateIncident
        /// uses as the parameter's reference ID, so the two methods must change together.
        /// </summary>
        JobExecutionStatus ExecuteJobCreateIncident(Job job)
        {
            Incident incident = new Incident()
            {
                AdditionalComments = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.AdditionalComments),
                AssignedTo = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.AssignedTo),
                AssignmentGroup = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.AssignmentGroup),
                Caller = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.Caller),
                Category = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.Category),
                ConfigurationItem = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.ConfigurationItem),
                ContactType = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.ContactType),
                Impact = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.Impact),
                Location = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.Location),
                OpenedBy = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.OpenedBy),
                ShortDescription = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.ShortDescription),
                Description = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.Description),
                IncidentState = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.State),
                Subcategory = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.Subcategory),
                Urgency = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.Urgency),
                WorkNotes = GetJobParameterValueForJobExecution(job.Parameters, JobExecutionParameters.WorkNotes)
            };
            // Result blocks this thread until the connector call finishes, and a failure inside
            // the task comes out as an AggregateException for ExecuteJob to unpack. The number of
            // the returned incident goes into the success text.
            var createdIncident = Task.Run(() => SubService.ServiceConnector.CreateIncident(incident)).Result;
            return new JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                Status = RemoteJobStatus.Executed,
                StatusDescription = string.Format(StringTable.TASK_STATUS_INCIDENT_CREATED, createdIncident.Number)
            };
        }

        //generic function to add the parameter definition, if the array is not null, the DefaultValue is set with the string array seperated by ';'
        private void AddParameterDefinition(ActionDefinition action, string strParamID, string strParamDisplay, string[] values = null)
        {
            // Name and ReferenceID are both the constant key. With values { "1 - High", "2 -
            // Medium", "3 - Low" }, DefaultValue becomes "1 - High;2 - Medium;3 - Low"; without
            // values it stays unset.
            var parameterdefAdded = new ActionDefinitionParameter()
            {
                Name = strParamID,
                DisplayName = strParamDisplay,
                ReferenceID = strParamID,
                Options = RemoteParameterOptions.None,
            };
            if (values != null)
                parameterdefAdded.DefaultValue = string.Join(";", values);
            action.Parameters.Add(parameterdefAdded);
        }

        private ActionDefinition GetActionDefinitionCreateIncident()
        {
            // ReferenceID is the numeric string of TaskTypes.CreateIncident, the exact value
            // ExecuteJob compares job reference IDs against. Location is the task name behind a
            // single backslash.
            ActionDefinition actionDefinitionCreateIncident = new ActionDefinition()
            {
                ExecutableAtCurrentServerOnly = false,
                Location = $"\\{StringTable.TASK_NAME_CREATE_INCIDENT}",
                Name = StringTable.TASK_NAME_CREATE_INCIDENT,
                ReferenceID = ((int)TaskTypes.CreateIncident).ToString(),
                Description = null,
                Options = RemoteActionDefinitionOptions.None
            };

            // One parameter is added for each of the sixteen JobExecutionParameters constants.
            // Only Impact, Urgency and State get a default value list.
            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.ShortDescription, StringTable.MATCHFIELD_SHORT_DESCRIPTION);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.Description, StringTable.MATCHFIELD_DESCRIPTION);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.Impact, StringTable.MATCHFIELD_IMPACT, new string[] { "1 - High", "2 - Medium", "3 - Low" });

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.Urgency, StringTable.MATCHFIELD_URGENCY, new string[] { "1 - High", "2 - Medium", "3 - Low" });

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.AssignedTo, StringTable.MATCHFIELD_ASSIGNED_TO);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.AssignmentGroup, StringTable.MATCHFIELD_ASSIGNMENT_GROUP);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.State, StringTable.MATCHFIELD_STATE, new string[] { "New", "Active", "Awaiting Problem", "Awaiting User Info", "Awaiting Evidence", "Resolved", "Closed" });

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.Category, StringTable.MATCHFIELD_CATEGORY);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.Subcategory, StringTable.MATCHFIELD_SUBCATEGORY);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.Caller, StringTable.MATCHFIELD_CALLER);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.Location, StringTable.MATCHFIELD_LOCATION);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.ContactType, StringTable.MATCHFIELD_CONTACT_TYPE);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.ConfigurationItem, StringTable.MATCHFIELD_CONFIGURATION_ITEM);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.OpenedBy, StringTable.MATCHFIELD_OPENED_BY);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.AdditionalComments, StringTable.MATCHFIELD_ADD_COMM);

            AddParameterDefinition(actionDefinitionCreateIncident, JobExecutionParameters.WorkNotes, StringTable.MATCHFIELD_WORK_NOTES);

            return actionDefinitionCreateIncident;
        }

        /// <summary>
        /// Each call returns a new list that holds only the create-incident definition; the log
        /// write before it adds blank lines only.
        /// </summary>
        IEnumerable<ActionDefinition> IJobExecutor.GetActionDefinitions()
        {
            Logger.WriteToLog("\n\r\n\r");
            var listActionDefinitions = new List<ActionDefinition>();
            listActionDefinitions.Add(GetActionDefinitionCreateIncident());
            return listActionDefinitions;
        }

        public JobExecutorStatus Status { get; set; }
    }
}
