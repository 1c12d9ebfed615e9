/*
 * Exposes the BMC connector sub-service to the remote-action framework as a job executor that
 * offers one action, creating an incident, and runs it. GetActionDefinitions builds that action
 * and its parameter list, with choice lists taken from resources and from the sub-service
 * connection. ExecuteJob sends jobs with reference ID "1" to ExecuteJobCreateIncident, which reads
 * the job parameters into an EventEntity and passes it to the sub-service connection. Every
 * failure, including an unsupported reference ID, becomes an Error JobExecutionStatus instead of
 * an exception. Nearly all members read through SubService, so it must be set before any of them
 * is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Logging;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.BMCBPPMConnector.Events;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.RemoteActions;
using IJobExecutor = Evtaria.Modules.EA.RemoteActions.IJobExecutor;

namespace Evtaria.Modules.BMCBPPMConnector
{
    public class JobExecutor : IJobExecutor
    {
        public BMCBPPMSubService SubService { get; set; }

        /// <summary>
        /// Explicit interface member that returns the same object as the typed public SubService
        /// property.
        /// </summary>
        SubService IJobExecutor.SubService => SubService;

        /// <summary>
        /// MainModule and Logger read through SubService, so they throw if SubService is null.
        /// </summary>
        private MainModule MainModule => SubService.MainModule;

        public bool IsActive { get; set; }

        public bool Active => IsActive;

        private CTraceLogger Logger => SubService.Logger;


        public Evtaria.Models.RemoteActions.RemoteActionTypes JobTypeSupported => throw new NotImplementedException();

        public RemoteExecuteNextJobOptions ExecuteNextJobOptions => RemoteExecuteNextJobOptions.None;

        /// <summary>
        /// Uses the sub-service GUID when it is set and falls back to the name-based form when the
        /// GUID is Guid.Empty.
        /// </summary>
        public string ModuleService
        {
            get
            {
                if (Guid.Empty.Equals(SubService.ServiceID))
                {
                    return ModuleServiceOld;
                }

                return string.Format("{0}/{1}", BMCBPPMModuleMain.Instance.MMServiceName, SubService.ServiceID);
            }
        }

        public string ModuleServiceOld => string.Format("{0}/{1}", BMCBPPMModuleMain.Instance.MMServiceName, SubService.Name);

        public string ServiceID => SubService.ServiceID.ToString();

        public int? ModuleID => BMCBPPMModuleMain.Instance.ModuleID;

        public string Name => SubService.Name;

        public Evtaria.Modules.EA.RemoteActions.JobExecutorStatus Status { get; set; }

        /// <summary>
        /// SubService is assigned first because ModuleService, ModuleServiceOld and Logger all
        /// dereference it. The constructor then rewrites stored action definitions from the
        /// name-based module service string to the current one. A database failure is only logged,
        /// so the executor is still built.
        /// </summary>
        public JobExecutor(BMCBPPMSubService subService)
        {
            SubService = subService;
            try
            {
                DataAccess.EA.RemoteActions.ActionDataManager.UpdateModuleServiceInDefinitions(ModuleServiceOld, ModuleService);
            }
            catch (Exception x)
            {
                Logger.LogError(this, "Ctor", Name, "Error updating Module Service Definition in database: {0}",Logger.FormatExceptionLogString(x));
            }
        }

        /// <summary>
        /// Callers that go through IJobExecutor get BMCRTask here; the public JobTypeSupported
        /// property is a separate member.
        /// </summary>
        Evtaria.Models.RemoteActions.RemoteActionTypes IJobExecutor.JobTypeSupported => Evtaria.Models.RemoteActions.RemoteActionTypes.BMCRTask;

        public Evtaria.Modules.EA.RemoteActions.JobExecutionStatus ExecuteJob(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            try
            {
                // "1" is the ReferenceID that GetActionDefinitionCreateIncident gives the
                // create-incident action.
                if (job.ActionDefinitionReferenceID != null && job.ActionDefinitionReferenceID.Equals(1.ToString()))
                {
                    return ExecuteJobCreateIncident(job);
                }
                else
                    throw new NotImplementedException("Job execution type not implemented.");
            }
            catch (Exception x)
            {

                // Only a JobException wrapped as the inner exception is treated as a job failure.
                // That path returns without calling HandleException and leaves ReferenceID unset.
                if(x.InnerException is Exceptions.JobException)
                {
                    // The job itself failed (as opposed to the plugin or module)
                    // Send back JobExecutionStatus reflecting this

                    JobExecutionStatus status = new JobExecutionStatus
                    {
                        LastTimestamp = DateTime.UtcNow,
                        Status = RemoteJobStatus.Error,
                        StatusDescription = x.InnerException.Message
                    };

                    return status;
                }

                string msg = string.Format(Resources.StringTable.TASK_STATUS_EVENT_ERROR_UNKNOWN, x.Message);

                // -1 is passed through unchanged together with the sub-service.
                MainModule.HandleException(x, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, SubService);

                JobExecutionStatus processedJobErrorStatus = new JobExecutionStatus
                {
                    LastTimestamp = DateTime.UtcNow,
                    ReferenceID = job.ActionDefinitionReferenceID,
                    Status = RemoteJobStatus.Error,
                    StatusDescription = msg
                };

                return processedJobErrorStatus;
            }
        }

        /// <returns>Action definitions</returns>
        public IEnumerable<Evtaria.Modules.EA.RemoteActions.ActionDefinition> GetActionDefinitions()
        {
            // Writes a fixed string to the log before the definitions are built.
            Logger.WriteToLog("\n\r\n\r");
            return new List<ActionDefinition>() { GetActionDefinitionCreateIncident() };
        }

        /// <summary>
        /// ReferenceID "1" ties this definition to the dispatch in ExecuteJob. The support-group
        /// choices are fetched from the live connection each time this runs, so a connection
        /// failure propagates to the caller of GetActionDefinitions.
        /// </summary>
        private Evtaria.Modules.EA.RemoteActions.ActionDefinition GetActionDefinitionCreateIncident()
        {
            ActionDefinition action = new ActionDefinition
            {
                ExecutableAtCurrentServerOnly = false,
                Location = string.Format("\\{0}", Resources.StringTable.TASK_NAME_CREATE_INCIDENT),
                Name = Resources.StringTable.TASK_NAME_CREATE_INCIDENT,
                ReferenceID = 1.ToString(),
                Description = null,
                Options = RemoteActionDefinitionOptions.None
            };
            var serviceDescriptions = SubService.ServiceConnection.GetSupportGroupsAsStrings();

            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.Description,
                                   Resources.StringTable.MATCHFIELD_BMCR_DESCRIPTION);
            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.SupportGroup,
                                   Resources.StringTable.MATCHFIELD_BMCR_SUPPORT_GROUP,
                                   serviceDescriptions);
            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.Service_Type,
                                   Resources.StringTable.MATCHFIELD_BMCR_SERVICE_TYPE,
                                   new string[] {
                                       Resources.StringTable.INCIDENT_SERVICE_TYPE_INFRASTRUCTURE_EVENT,
                                       Resources.StringTable.INCIDENT_SERVICE_TYPE_INFRASTRUCTURE_RESTORATION,
                                       Resources.StringTable.INCIDENT_SERVICE_TYPE_USER_SERVICE_REQUEST,
                                       Resources.StringTable.INCIDENT_SERVICE_TYPE_USER_SERVICE_RESTORATION });
            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.Impact,
                                   Resources.StringTable.MATCHFIELD_BMCR_IMPACT,
                                   new string[] {
                                       Resources.StringTable.INCIDENT_IMPACT_EXTENSIVE,
                                       Resources.StringTable.INCIDENT_IMPACT_SIGNIFICANT,
                                       Resources.StringTable.INCIDENT_IMPACT_MODERATE,
                                       Resources.StringTable.INCIDENT_IMPACT_MINOR });
            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.Urgency,
                                   Resources.StringTable.MATCHFIELD_BMCR_URGENCY,
                                   new string[] {
                                       Resources.StringTable.INCIDENT_URGENCY_CRITICAL,
                                       Resources.StringTable.INCIDENT_URGENCY_HIGH,
                                       Resources.StringTable.INCIDENT_URGENCY_MEDIUM,
                                       Resources.StringTable.INCIDENT_URGENCY_LOW });
            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.Description,
                                   Resources.StringTable.MATCHFIELD_BMCR_DESCRIPTION);
            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.AssigneesFirstName,
                                   Resources.StringTable.MATCHFIELD_BMCR_ASSIGNEE_FIRST_NAME);
            AddParameterDefinition(action,
                                   Resources.JobExecutionParameters.AssigneeLastName,
                                   Resources.StringTable.MATCHFIELD_BMCR_ASSIGNEE_LAST_NAME);
            return action;
        }

        /// <summary>
        /// Name and ReferenceID are both set to the parameter ID. When choices are given, they are
        /// joined with ';' into DefaultValue, so { "Low", "High" } becomes "Low;High". With null,
        /// DefaultValue stays unset.
        /// </summary>
        private void AddParameterDefinition(
            ActionDefinition action,
            string strParamID,
            string strParamDisplay,
            string[] values = null)
        {
            var SdParam = new ActionDefinitionParameter
            {
                Name = strParamID,
                DisplayName = strParamDisplay,
                ReferenceID = strParamID,
                Options = RemoteParameterOptions.None
            };

            if (values != null)
            {
                SdParam.DefaultValue = string.Join(";", values);
            }

            action.Parameters.Add(SdParam);
        }

        /// <summary>
        /// Returns the value of the first parameter whose definition reference ID matches. Later
        /// duplicates are ignored, and a missing parameter yields null, which is logged at debug
        /// level.
        /// </summary>
        private string GetJobParameterValueForJobExecution(List<JobParameter> listJobParameters, string strParameterId)
        {
            JobParameter parameter = listJobParameters.FirstOrDefault(p => p.ParameterDefinitionReferenceID == strParameterId);

            if (parameter == null)
            {
                Logger.LogDebug(this, "GetJobParameterValueForJobExecution", null, string.Format("No value found for parameter \"{0}\".",
                    strParameterId));
                return null;
            }
            Logger.LogDebug(this, "GetJobParameterValueForJobExecution", null, string.Format("Adding parameter \"{0}\" with value \"{1}\".",
                strParameterId,
                parameter.Value));

            return parameter.Value;
        }

        public JobExecutionStatus GetJobStatus(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each incident field is looked up by its StringTable match-field key. Any field missing
        /// from the job is left null rather than rejected. Exceptions from CreateIncident propagate
        /// to ExecuteJob's catch.
        /// </summary>
        private JobExecutionStatus ExecuteJobCreateIncident(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            EventEntity incident = new EventEntity();
            incident.Description = GetJobParameterValueForJobExecution(job.Parameters, Resources.StringTable.MATCHFIELD_BMCR_DESCRIPTION);
            incident.Impact = GetJobParameterValueForJobExecution(job.Parameters, Resources.StringTable.MATCHFIELD_BMCR_IMPACT);
            incident.Urgency = GetJobParameterValueForJobExecution(job.Parameters, Resources.StringTable.MATCHFIELD_BMCR_URGENCY);
            incident.ServiceType = GetJobParameterValueForJobExecution(job.Parameters, Resources.StringTable.MATCHFIELD_BMCR_SERVICE_TYPE);
            incident.SupportGroup = GetJobParameterValueForJobExecution(job.Parameters, Resources.StringTable.MATCHFIELD_BMCR_SUPPORT_GROUP);
            incident.AssigneeFirstName = GetJobParameterValueForJobExecution(job.Parameters, Resources.StringTable.MATCHFIELD_BMCR_ASSIGNEE_FIRST_NAME);
            incident.AssigneeLastName = GetJobParameterValueForJobExecution(job.Parameters, Resources.StringTable.MATCHFIELD_BMCR_ASSIGNEE_LAST_NAME);
            // The returned identifier is formatted into the Executed status description.
            string strFriendlyId = SubService.ServiceConnection.CreateIncident(incident, job.ProfileName);
            JobExecutionStatus status = new JobExecutionStatus
            {
                LastTimestamp = DateTime.UtcNow,
                Status = RemoteJobStatus.Executed,
                StatusDescription = string.Format(Resources.StringTable.TASK_STATUS_EVENT_CREATED, strFriendlyId)
            };
            return status;
        }
    }
}
