/*
 * Exposes an incident-management connector as a remote-action job executor. GetActionDefinitions
 * publishes six action definitions, each keyed by a reference ID from "1" to "6" and carrying
 * named parameters. ExecuteJob routes incoming jobs back to a handler by that same reference ID.
 * Each handler reads parameter values by name, calls the sub service's incident client and returns
 * an Executed status whose text comes from a string-table format. Failures come back as Error
 * statuses rather than exceptions. The reference IDs and parameter names in the definition
 * builders must stay identical to those used in ExecuteJob and the handlers, or jobs stop finding
 * their handler or their values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Implements the interface partly through explicit members: Active, the interface Name,
    /// JobTypeSupported, ExecuteNextJobOptions, GetJobStatus, ExecuteJob and GetActionDefinitions
    /// can only be reached through the interface type, not through a JobExecutor reference.
    /// </summary>
    public class JobExecutor : Evtaria.Modules.EA.RemoteActions.IJobExecutor
    {
        #region public properties

        /// <summary>
        /// The Module Service where this <see cref="IJobExecutor"/> is hosted.
        /// </summary>
        public HpConnectorSubService SubService { get; set; }
        /// <summary>
        /// Returns the name of this job executor.
        /// </summary>
        public string Name { get { return this.SubService.Name; } }

        /// <summary>
        /// Returns the SubService as <see cref="SubService"/>.
        /// </summary>
        Evtaria.Modules.SubService Evtaria.Modules.EA.RemoteActions.IJobExecutor.SubService { get { return this.SubService; } }

        /// <summary>
        /// These shortcuts read through SubService on every access, so they always reflect the sub
        /// service currently assigned rather than one captured at construction.
        /// </summary>
        private Evtaria.Modules.MainModule MainModule { get { return this.SubService.MainModule; } }
        private Evtaria.Common.Logging.CTraceLogger Logger { get { return this.SubService.Logger; } }
        /// <summary>
        /// Every handler below sends its requests through this client, whether directly or through
        /// its IncidentManager.
        /// </summary>
        private HPSMIncidentSubService Client { get { return this.SubService.SubServiceImplementor; } }

        #endregion

        #region public properties - IJobExecutor

        /// <summary>
        /// Returns the status (active or inactive) of this <see cref="IJobExecutor"/> object.
        /// </summary>
        public bool IsActive { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Creates a new job executor subservice.
        /// </summary>
        public JobExecutor(HpConnectorSubService subService)
        {
            // SubService must be assigned before the try block, because ModuleServiceOld,
            // ModuleService, Name and Logger all read through it.
            this.SubService = subService;

            // Rewrites stored action definitions from the name-based module service string to the
            // current one. When ServiceID is empty, ModuleService returns ModuleServiceOld, so old
            // and new values are the same string.
            try
            {
                // update module service assigned to this connector instance
                DataAccess.EA.RemoteActions.ActionDataManager.UpdateModuleServiceInDefinitions(ModuleServiceOld, ModuleService);
            }
            catch (Exception ex)
            {
                // A failed database update is only logged; construction still completes, so the
                // executor is usable even though stored definitions may still carry the old
                // string.
                this.Logger.LogError(this, "Ctor", this.Name, "Error updating Module Service Definition in database: {0}", this.Logger.FormatExceptionLogString(ex));
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns the value of the job parameter with the given ID.
        /// </summary>
        /// <param name="listJobParameters">Parameters of the job.</param>
        /// <param name="strParameterId">Parameter ID.</param>
        /// <returns>Parameter value or null if the parameter was not found.</returns>
        private string GetJobParameterValueForJobExecution(List<Evtaria.Modules.EA.RemoteActions.JobParameter> listJobParameters, string strParameterId)
        {
            // Matches on ParameterDefinitionReferenceID, which AddParameterDefinition sets to the
            // same string as the parameter name. A lookup for "Incident ID" therefore finds the
            // value of the definition added under that ID. If several entries share an ID, the
            // first one wins.
            Evtaria.Modules.EA.RemoteActions.JobParameter param = listJobParameters.FirstOrDefault(p => p.ParameterDefinitionReferenceID == strParameterId);

            // A missing parameter yields null rather than an exception; the handlers pass such
            // nulls straight on to the incident client.
            if (param == null)
            {
                Logger.LogDebug(this, "GetJobParameterValueForJobExecution", null, string.Format("No value found for parameter \"{0}\".", strParameterId));
                return null;
            }

            Logger.LogDebug(this, "GetJobParameterValueForJobExecution", null, string.Format("Adding parameter \"{0}\" with value \"{1}\".", strParameterId, param.Value));

            return param.Value;
        }

        /// <summary>
        /// Adds a parameter to the given action.
        /// </summary>
        /// <param name="action">Action to add parameter.</param>
        /// <param name="strParamID">Parameter ID.</param>
        /// <param name="strParamDisplay">Displayed parameter name.</param>
        /// <param name="values">Values parameter.</param>
        private void AddParameterDefinition(Evtaria.Modules.EA.RemoteActions.ActionDefinition action, string strParamID, string strParamDisplay, string[] values = null)
        {
            // Name and ReferenceID both receive strParamID; only ReferenceID takes part in the
            // lookup at job execution, while DisplayName is the string-table label.
            Evtaria.Modules.EA.RemoteActions.ActionDefinitionParameter ParamDefinition = new Evtaria.Modules.EA.RemoteActions.ActionDefinitionParameter()
            {
                Name = strParamID,
                DisplayName = strParamDisplay,
                ReferenceID = strParamID,
                Options = Evtaria.Models.RemoteActions.RemoteParameterOptions.None
            };

            if (values != null)
            {
                // A choice list is stored as one semicolon-joined default value, for example {
                // "A", "B", "C" } becomes "A;B;C". Without values, DefaultValue is left at
                // whatever the new object starts with.
                ParamDefinition.DefaultValue = String.Join<string>(";", values);
            }

            // Parameters are appended in call order, so the order of AddParameterDefinition calls
            // is the order of the definition's parameter list.
            action.Parameters.Add(ParamDefinition);
        }

        #region Get Action Definitions

        /// <summary>
        /// Gets needed Action to create incident
        /// </summary>
        /// <returns>add incident action</returns>
        private Evtaria.Modules.EA.RemoteActions.ActionDefinition GetActionDefinitionCreateIncident()
        {
            // ReferenceID "1" is the key ExecuteJob compares against to route a job to
            // ExecuteJobCreateIncident. Location is the task name prefixed with a backslash, for
            // example "\" + name.
            Evtaria.Modules.EA.RemoteActions.ActionDefinition Action = new Evtaria.Modules.EA.RemoteActions.ActionDefinition()
            {
                ExecutableAtCurrentServerOnly = false,
                Location = String.Format(@"\{0}", StringTable.TASK_NAME_CREATE_INCIDENT),
                Name = StringTable.TASK_NAME_CREATE_INCIDENT,
                ReferenceID = "1",
                Description = null,
                Options = Evtaria.Models.RemoteActions.RemoteActionDefinitionOptions.None
            };

            // These parameter IDs must match exactly the strings ExecuteJobCreateIncident looks
            // up; renaming one here without renaming it there leaves that field null.
            AddParameterDefinition(Action, "Title", StringTable.MATCHFIELD_HPSM_TITLE);
            AddParameterDefinition(Action, "Description", StringTable.MATCHFIELD_HPSM_DESCRIPTION);
            AddParameterDefinition(Action, "Affected Service", StringTable.MATCHFIELD_HPSM_SERVICE);
            AddParameterDefinition(Action, "Assignment Group", StringTable.MATCHFIELD_HPSM_ASSIGNMENTGROUP);
            AddParameterDefinition(Action, "Area", StringTable.MATCHFIELD_HPSM_AREA);
            AddParameterDefinition(Action, "Subarea", StringTable.MATCHFIELD_HPSM_SUBAREA);
            // Impact and Urgency carry fixed choice lists. At execution the chosen string is
            // converted by IncidentStringManager.GetImpact and GetUrgency rather than being sent
            // as text.
            AddParameterDefinition(Action, "Impact", StringTable.MATCHFIELD_HPSM_IMPACT, new string[] { StringTable.INCIDENT_IMPACT_ENTERPRISE, StringTable.INCIDENT_IMPACT_SITE, StringTable.INCIDENT_IMPACT_MULTIUSER, StringTable.INCIDENT_IMPACT_USER });
            AddParameterDefinition(Action, "Urgency", StringTable.MATCHFIELD_HPSM_URGENCY, new string[] { StringTable.INCIDENT_URGENCY_CRITICAL, StringTable.INCIDENT_URGENCY_HIGH, StringTable.INCIDENT_URGENCY_AVERAGE, StringTable.INCIDENT_URGENCY_LOW });

            return Action;
        }

        /// <summary>
        /// Gets needed Action to update incident assignee
        /// </summary>
        /// <returns>update incident assignee action</returns>
        private Evtaria.Modules.EA.RemoteActions.ActionDefinition GetActionDefinitionUpdateIncidentAssignee()
        {
            // ReferenceID "2" routes to ExecuteJobUpdateAssignee.
            Evtaria.Modules.EA.RemoteActions.ActionDefinition Action = new Evtaria.Modules.EA.RemoteActions.ActionDefinition()
            {
                ExecutableAtCurrentServerOnly = false,
                Location = String.Format(@"\{0}", StringTable.TASK_NAME_UPDATE_INCIDENT_ASSIGNEE),
                Name = StringTable.TASK_NAME_UPDATE_INCIDENT_ASSIGNEE,
                ReferenceID = "2",
                Description = null,
                Options = Evtaria.Models.RemoteActions.RemoteActionDefinitionOptions.None
            };

            AddParameterDefinition(Action, "Incident ID", StringTable.MATCHFIELD_HPSM_INCIDENTID);
            AddParameterDefinition(Action, "Assignee", StringTable.MATCHFIELD_HPSM_ASSIGNEE);

            return Action;
        }

        /// <summary>
        /// Gets needed Action to update incident status
        /// </summary>
        /// <returns>update incident status action</returns>
        private Evtaria.Modules.EA.RemoteActions.ActionDefinition GetActionDefinitionUpdateIncidentStatus()
        {
            // ReferenceID "4" routes to ExecuteJobUpdateStatus.
            Evtaria.Modules.EA.RemoteActions.ActionDefinition Action = new Evtaria.Modules.EA.RemoteActions.ActionDefinition()
            {
                ExecutableAtCurrentServerOnly = false,
                Location = String.Format(@"\{0}", StringTable.TASK_NAME_UPDATE_INCIDENT_STATUS),
                Name = StringTable.TASK_NAME_UPDATE_INCIDENT_STATUS,
                ReferenceID = "4",
                Description = null,
                Options = Evtaria.Models.RemoteActions.RemoteActionDefinitionOptions.None
            };

            AddParameterDefinition(Action, "Incident ID", StringTable.MATCHFIELD_HPSM_INCIDENTID);
            // Whatever status string the job carries is passed unchanged to UpdateStatus; this
            // list only supplies the offered choices.
            AddParameterDefinition(Action, "Status", StringTable.MATCHFIELD_HPSM_STATUS, new string[] { StringTable.INCIDENT_STATUS_OPEN, StringTable.INCIDENT_STATUS_ACCEPTED, StringTable.INCIDENT_STATUS_WORK_IN_PROGRESS,
                StringTable.INCIDENT_STATUS_REFEREED, StringTable.INCIDENT_STATUS_PENDING_OTHER, StringTable.INCIDENT_STATUS_REPLACED, StringTable.INCIDENT_STATUS_RESOLVED,
                StringTable.INCIDENT_STATUS_CLOSED, StringTable.INCIDENT_STATUS_REJECTED, StringTable.INCIDENT_STATUS_PENDING_CUSTOMER, StringTable.INCIDENT_STATUS_PENDING_VENDOR,
                StringTable.INCIDENT_STATUS_PENDING_CHANGE});

            return Action;
        }

        /// <summary>
        /// Gets needed Action to close incident
        /// </summary>
        /// <returns>close incident status action</returns>
        private Evtaria.Modules.EA.RemoteActions.ActionDefinition GetActionDefinitionCloseIncident()
        {
            // ReferenceID "5" routes to ExecuteJobCloseIncident, which either resolves or closes
            // the incident depending on the sub service setting.
            Evtaria.Modules.EA.RemoteActions.ActionDefinition Action = new Evtaria.Modules.EA.RemoteActions.ActionDefinition()
            {
                ExecutableAtCurrentServerOnly = false,
                Location = String.Format(@"\{0}", StringTable.TASK_NAME_CLOSE_INCIDENT),
                Name = StringTable.TASK_NAME_CLOSE_INCIDENT,
                ReferenceID = "5",
                Description = null,
                Options = Evtaria.Models.RemoteActions.RemoteActionDefinitionOptions.None
            };

            AddParameterDefinition(Action, "Incident ID", StringTable.MATCHFIELD_HPSM_INCIDENTID);
            // The chosen closure code is forwarded as text to ResolveIncident or CloseIncident.
            AddParameterDefinition(Action, "Closure Code", StringTable.MATCHFIELD_HPSM_CLOSURECODE,
                new string[] 
                {
                    StringTable.CLOSURECODE_AUTOMATICALLYCLOSED, 
                    StringTable.CLOSURECODE_NOTREPRODUCIBLE, 
                    StringTable.CLOSURECODE_OUTOFSCOPE, 
                    StringTable.CLOSURECODE_REQUESTREJECTED,
                    StringTable.CLOSURECODE_SOLVEDBYCHANGE, 
                    StringTable.CLOSURECODE_SOLVEDBYUSERINSTRUCTION, 
                    StringTable.CLOSURECODE_SOLVEDBYWORKAROUND,
                    StringTable.CLOSURECODE_UNABLETOSOLVE, 
                    StringTable.CLOSURECODE_WITHDRAWNBYUSER 
                });
            AddParameterDefinition(Action, "Solution", StringTable.MATCHFIELD_HPSM_SOLUTION);

            return Action;
        }

        /// <summary>
        /// Gets needed Action to reopen incident
        /// </summary>
        /// <returns>reopen incident action</returns>
        private Evtaria.Modules.EA.RemoteActions.ActionDefinition GetActionDefinitionReopenIncident()
        {
            // ReferenceID "6" routes to ExecuteJobReopenIncident, which needs only the incident
            // ID.
            Evtaria.Modules.EA.RemoteActions.ActionDefinition Action = new Evtaria.Modules.EA.RemoteActions.ActionDefinition()
            {
                ExecutableAtCurrentServerOnly = false,
                Location = String.Format(@"\{0}", StringTable.TASK_NAME_REOPEN_INCIDENT),
                Name = StringTable.TASK_NAME_REOPEN_INCIDENT,
                ReferenceID = "6",
                Description = null,
                Options = Evtaria.Models.RemoteActions.RemoteActionDefinitionOptions.None
            };

            AddParameterDefinition(Action, "Incident ID", StringTable.MATCHFIELD_HPSM_INCIDENTID);

            return Action;
        }

        /// <summary>
        /// Gets needed Action to update incident journal
        /// </summary>
        /// <returns>update incident journal action</returns>
        private Evtaria.Modules.EA.RemoteActions.ActionDefinition GetActionDefinitionUpdateIncidentJournal()
        {
            // ReferenceID "3" routes to ExecuteJobUpdateIncidentJournal.
            Evtaria.Modules.EA.RemoteActions.ActionDefinition Action = new Evtaria.Modules.EA.RemoteActions.ActionDefinition()
            {
                ExecutableAtCurrentServerOnly = false,
                Location = String.Format(@"\{0}", StringTable.TASK_NAME_UPDATE_INCIDENT_JOURNAL),
                Name = StringTable.TASK_NAME_UPDATE_INCIDENT_JOURNAL,
                ReferenceID = "3",
                Description = null,
                Options = Evtaria.Models.RemoteActions.RemoteActionDefinitionOptions.None
            };

            AddParameterDefinition(Action, "Incident ID", StringTable.MATCHFIELD_HPSM_INCIDENTID);
            AddParameterDefinition(Action, "Journal Update", StringTable.MATCHFIELD_HPSM_JOURNALUPDATE);

            return Action;
        }

        #endregion

        #endregion

        #region public properties - IJobExecutor

        #region public

        /// <summary>
        /// Gets the current active status.
        /// </summary>
        bool Evtaria.Modules.EA.RemoteActions.IJobExecutor.Active { get { return this.IsActive; } }

        /// <summary>
        /// Gets the name of this job executor.
        /// </summary>
        string Evtaria.Modules.EA.RemoteActions.IJobExecutor.Name { get { return this.SubService.Name; } }

        /// <summary>
        /// Gets the ModuleService string. Needed for executing actions and checking if an action needs to be assigned to a specific module service.
        /// </summary>
        public string ModuleService
        {
            get
            {
                // new Guid() equals Guid.Empty, so this test detects a sub service that has no
                // service ID assigned.
                Guid emptyGuid = new Guid();

                if (emptyGuid.Equals(this.SubService.ServiceID))
                { // service instance id is empty - use old service name
                    // Example: with MMServiceName "M" and sub service Name "N", an empty ServiceID
                    // yields "M/N", the same string as ModuleServiceOld.
                    return ModuleServiceOld;
                }
                else
                {
                    // Otherwise the ID is formatted with Guid's default format, giving "M/"
                    // followed by 32 hex digits in hyphenated groups.
                    return String.Format(@"{0}/{1}", HpConnectorMainModule.Instance.MMServiceName, this.SubService.ServiceID);
                }
            }
        }

        /// <summary>
        /// Gets the ModuleService string used before the unique service id was introduced. Needed for executing actions and checking if an action of versions before needs to be assigned to a specific module service.
        /// </summary>
        public string ModuleServiceOld { get { return String.Format(@"{0}/{1}", HpConnectorMainModule.Instance.MMServiceName, this.SubService.Name); } }

        /// <summary>
        /// Gets the task types supported by this job executor.
        /// </summary>
        Evtaria.Models.RemoteActions.RemoteActionTypes Evtaria.Modules.EA.RemoteActions.IJobExecutor.JobTypeSupported { get { return Models.RemoteActions.RemoteActionTypes.HPSMTask; } }

        /// <summary>
        /// Gets the next job execution options supported by this job executor.
        /// </summary>
        Evtaria.Models.RemoteActions.RemoteExecuteNextJobOptions Evtaria.Modules.EA.RemoteActions.IJobExecutor.ExecuteNextJobOptions { get { return Models.RemoteActions.RemoteExecuteNextJobOptions.None; } }

        public int? ModuleID
        {
            get
            {
                // The null-conditional yields null only when SubService itself is null.
                return this.SubService?.MainModule.ModuleID;
            }
        }

        /// <summary>
        /// The ServiceID of the Job Executor SubService.
        /// </summary>
        public string ServiceID { get { return this.SubService?.ServiceID.ToString(); } }

        #endregion

        #endregion

        #region Job job execution

        /// <summary>
        /// Gets the current status of the action.
        /// </summary>
        /// <param name="job">Related action.</param>
        /// <returns>Current task status.</returns>
        Evtaria.Modules.EA.RemoteActions.JobExecutionStatus Evtaria.Modules.EA.RemoteActions.IJobExecutor.GetJobStatus(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            // Does not contact the remote system; it copies the status already held by the job and
            // replaces a null description with an empty string.
            Evtaria.Modules.EA.RemoteActions.JobExecutionStatus mastixJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
            {
                LastTimestamp = job.LastTimestamp,
                Status = job.Status,
                StatusDescription = job.StatusDescription ?? ""
            };

            return mastixJob;
        }

        /// <summary>
        /// Executes the given action.
        /// </summary>
        /// <param name="job">Action to run.</param>
        /// <returns>Current execution status of the action.</returns>
        Evtaria.Modules.EA.RemoteActions.JobExecutionStatus Evtaria.Modules.EA.RemoteActions.IJobExecutor.ExecuteJob(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            // Reference IDs are compared with ordinal string equality, so " 1" or "01" do not
            // match. A null or unmatched ID falls through to the NotSupportedException below.
            try
            {
                if (job.ActionDefinitionReferenceID != null)
                {
                    if (job.ActionDefinitionReferenceID.Equals("1"))
                    {
                        return ExecuteJobCreateIncident(job);
                    }
                    else if (job.ActionDefinitionReferenceID.Equals("2"))
                    {
                        return ExecuteJobUpdateAssignee(job);
                    }
                    else if (job.ActionDefinitionReferenceID.Equals("4"))
                    {
                        return ExecuteJobUpdateStatus(job);
                    }
                    else if (job.ActionDefinitionReferenceID.Equals("3"))
                    {
                        return ExecuteJobUpdateIncidentJournal(job);
                    }
                    else if (job.ActionDefinitionReferenceID.Equals("5"))
                    {
                        return ExecuteJobCloseIncident(job);
                    }
                    else if (job.ActionDefinitionReferenceID.Equals("6"))
                    {
                        return ExecuteJobReopenIncident(job);
                    }
                }

                // This exception is caught by the general handler below, so an unknown action
                // reaches the caller as an Error status and is also passed to HandleException.
                throw new NotSupportedException("Job execution type not implemented.");
            }
            catch (Evtaria.Modules.HpSmConnector.Exceptions.ServiceException ex)
            {
                // A ServiceException, such as one raised by a web service call, is returned with
                // its own message as the status text and is not passed to HandleException.
                Evtaria.Modules.EA.RemoteActions.JobExecutionStatus mastixJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
                {
                    LastTimestamp = DateTime.UtcNow,
                    Status = Models.RemoteActions.RemoteJobStatus.Error,
                    StatusDescription = ex.Message
                };
                return mastixJob;
            }
            catch (Exception e)
            {
                // Any other exception, including the NotSupportedException above, has its message
                // embedded in the unknown-error format string.
                String strError = string.Format(StringTable.TASK_STATUS_INCIDENT_ERROR_UNKNOWN, e.Message);
                // Reports the exception through the main module with the event-log and
                // info-message flags before the status object is built.
                this.MainModule.HandleException(e, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, -1, this.SubService);

                Evtaria.Modules.EA.RemoteActions.JobExecutionStatus mastixJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
                {
                    LastTimestamp = DateTime.UtcNow,
                    ReferenceID = job.ActionDefinitionReferenceID,
                    Status = Models.RemoteActions.RemoteJobStatus.Error,
                    StatusDescription = strError
                };
                return mastixJob;
            }
        }

        /// <summary>
        /// Executes creation of HP SM incident
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>job execution status</returns>
        private Evtaria.Modules.EA.RemoteActions.JobExecutionStatus ExecuteJobCreateIncident(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            // Category is always set to "incident". Description is wrapped in a one-element array,
            // which holds a null element if the job has no "Description" value.
            IncidentEntity incidentEntity = new IncidentEntity();
            incidentEntity.Title = GetJobParameterValueForJobExecution(job.Parameters, "Title");
            incidentEntity.Description = new string[] { GetJobParameterValueForJobExecution(job.Parameters, "Description") };
            incidentEntity.Service = GetJobParameterValueForJobExecution(job.Parameters, "Affected Service");
            incidentEntity.AssignmentGroup = GetJobParameterValueForJobExecution(job.Parameters, "Assignment Group");
            incidentEntity.Category = "incident";
            incidentEntity.Area = GetJobParameterValueForJobExecution(job.Parameters, "Area");
            incidentEntity.Subarea = GetJobParameterValueForJobExecution(job.Parameters, "Subarea");
            incidentEntity.Impact = IncidentStringManager.GetImpact(GetJobParameterValueForJobExecution(job.Parameters, "Impact"));
            incidentEntity.Urgency = IncidentStringManager.GetUrgency(GetJobParameterValueForJobExecution(job.Parameters, "Urgency"));

            // The status text uses the IncidentID of the entity returned by the client, since the
            // entity built above has none assigned.
            IncidentEntity createdIncidentEntity = this.Client.CreateIncident(incidentEntity);
            Evtaria.Modules.EA.RemoteActions.JobExecutionStatus resultJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                Status = Models.RemoteActions.RemoteJobStatus.Executed,
                StatusDescription = String.Format(StringTable.TASK_STATUS_INCIDENT_CREATED, createdIncidentEntity.IncidentID)
            };

            return resultJob;
        }

        /// <summary>
        /// Executes update of HP SM incident's assignee
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>job execution status</returns>
        private Evtaria.Modules.EA.RemoteActions.JobExecutionStatus ExecuteJobUpdateAssignee(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            // Both values may be null when the job lacks them; they are passed on as they are.
            string strIncidentId = GetJobParameterValueForJobExecution(job.Parameters, "Incident ID");
            string strAssignee = GetJobParameterValueForJobExecution(job.Parameters, "Assignee");

            this.Client.IncidentManager.UpdateAssignee(strIncidentId, strAssignee);

            Evtaria.Modules.EA.RemoteActions.JobExecutionStatus resultJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                Status = Models.RemoteActions.RemoteJobStatus.Executed,
                StatusDescription = String.Format(StringTable.TASK_STATUS_INCIDENT_ASSIGNEE_UPDATE, strAssignee, strIncidentId)
            };

            return resultJob;
        }

        /// <summary>
        /// Executes update of HP SM incident's status
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>job execution status</returns>
        private Evtaria.Modules.EA.RemoteActions.JobExecutionStatus ExecuteJobUpdateStatus(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            string strIncidentId = GetJobParameterValueForJobExecution(job.Parameters, "Incident ID");
            string strStatus = GetJobParameterValueForJobExecution(job.Parameters, "Status");

            this.Client.IncidentManager.UpdateStatus(strIncidentId, strStatus);

            Evtaria.Modules.EA.RemoteActions.JobExecutionStatus resultJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                Status = Models.RemoteActions.RemoteJobStatus.Executed,
                StatusDescription = String.Format(StringTable.TASK_STATUS_INCIDENT_STATUS_UPDATE, strIncidentId, strStatus)
            };

            return resultJob;
        }

        /// <summary>
        /// Executes closing of HP SM incident
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>job execution status</returns>
        private Evtaria.Modules.EA.RemoteActions.JobExecutionStatus ExecuteJobCloseIncident(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            string strIncidentId = GetJobParameterValueForJobExecution(job.Parameters, "Incident ID");
            string strClosureCode = GetJobParameterValueForJobExecution(job.Parameters, "Closure Code");
            string strSolution = GetJobParameterValueForJobExecution(job.Parameters, "Solution");

            // The sub service setting chooses between resolving and closing. Both calls take the
            // same arguments, with null as the second one.
            if (this.SubService.SubServiceImplementor.ResolveIncidentsInsteadOfClose == true)
            {
                this.Client.IncidentManager.ResolveIncident(strIncidentId, null, strClosureCode, strSolution);
            }
            else
            {
                this.Client.IncidentManager.CloseIncident(strIncidentId, null, strClosureCode, strSolution);
            }

            Evtaria.Modules.EA.RemoteActions.JobExecutionStatus resultJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                Status = Models.RemoteActions.RemoteJobStatus.Executed,
                StatusDescription = String.Format(StringTable.TASK_STATUS_INCIDENT_STATUS_CLOSE, strIncidentId)
            };

            return resultJob;
        }

        /// <summary>
        /// Executes incident journal update
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>job execution status</returns>
        private Evtaria.Modules.EA.RemoteActions.JobExecutionStatus ExecuteJobUpdateIncidentJournal(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            string strIncidentId = GetJobParameterValueForJobExecution(job.Parameters, "Incident ID");
            string strJournalUpdate = GetJobParameterValueForJobExecution(job.Parameters, "Journal Update");

            // The journal text is sent through UpdateAnnotation.
            this.Client.IncidentManager.UpdateAnnotation(strIncidentId, strJournalUpdate);

            Evtaria.Modules.EA.RemoteActions.JobExecutionStatus resultJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                Status = Models.RemoteActions.RemoteJobStatus.Executed,
                StatusDescription = String.Format(StringTable.TASK_STATUS_INCIDENT_STATUS_JOURNALUPDATE, strIncidentId)
            };

            return resultJob;
        }

        /// <summary>
        /// Executes re-opening of HP SM incident
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>job execution status</returns>
        private Evtaria.Modules.EA.RemoteActions.JobExecutionStatus ExecuteJobReopenIncident(Evtaria.Modules.EA.RemoteActions.Job job)
        {
            string strIncidentId = GetJobParameterValueForJobExecution(job.Parameters, "Incident ID");
            // Only the incident ID is read; a missing value reaches ReopenIncident as null.
            this.Client.IncidentManager.ReopenIncident(strIncidentId);

            Evtaria.Modules.EA.RemoteActions.JobExecutionStatus resultJob = new Evtaria.Modules.EA.RemoteActions.JobExecutionStatus()
            {
                LastTimestamp = DateTime.UtcNow,
                Status = Models.RemoteActions.RemoteJobStatus.Executed,
                StatusDescription = String.Format(StringTable.TASK_STATUS_INCIDENT_STATUS_REOPEN, strIncidentId)
            };

            return resultJob;
        }

        #endregion

        #region IJobExecutor Action Definitions

        /// <summary>
        /// Gets the available actions of this job executor.
        /// </summary>
        /// <returns>Available action definitions.</returns>
        IEnumerable<Evtaria.Modules.EA.RemoteActions.ActionDefinition> Evtaria.Modules.EA.RemoteActions.IJobExecutor.GetActionDefinitions()
        {
            // Writes blank separator lines to the log each time the definitions are requested.
            Logger.WriteToLog("\n\r\n\r");

            // Builds new definition objects on every call, listed in reference-ID order: create
            // "1", assignee "2", journal "3", status "4", close "5", reopen "6".
            List<Evtaria.Modules.EA.RemoteActions.ActionDefinition> listActions = new List<Evtaria.Modules.EA.RemoteActions.ActionDefinition>()
            {
                GetActionDefinitionCreateIncident(),
                GetActionDefinitionUpdateIncidentAssignee(),
                GetActionDefinitionUpdateIncidentJournal(),
                GetActionDefinitionUpdateIncidentStatus(),
                GetActionDefinitionCloseIncident(),
                GetActionDefinitionReopenIncident()
            };

            return listActions;
        }

        #endregion

        /// <summary>
        /// A plain auto-property that nothing in this class reads or assigns.
        /// </summary>
        public Evtaria.Modules.EA.RemoteActions.JobExecutorStatus Status { get; set; }
    }
}
