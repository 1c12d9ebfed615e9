/*
 * Lists the agent tasks, console tasks, diagnostics and recoveries that a named user may run on
 * one monitoring object, and later runs one of them. GetTasks calls one private getter per
 * requested type. Each getter asks the management group which of the user's roles grant the
 * matching operation GUID, fetches the object's candidates, filters them by role scope and enabled
 * state, and converts each hit to a RemoteScomTask that carries the object ID. ExecuteTask takes
 * such an object back, reloads the target and definition by ID, and submits it. All calls share
 * the one ManagementGroup, and failures are rewrapped as connector exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evtaria.Modules.MOMConnector.Exceptions;
using Evtaria.Models.RemoteActions;
using Evtaria.Models.RemoteActions.Scom;
using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Runtime;
using Microsoft.EnterpriseManagement.Monitoring;
using Microsoft.EnterpriseManagement.Security;

namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2012
{
    /// <summary>
	/// Implements (framework independend) SCOM 2012 specific logic to process tasks.
	/// </summary>
    public class ConnectorService2012Tasks
    {
        // MODULE DESIGN HINT
        // *******************************************************************
        // #1
        // The Microsoft.EnterpriseManagement.Security.Operation class implements a method called GetOperations which should return 
        // OperationID values, which may be directly used for role based access checking. But, as this "feature" seems to be either undocumented or OOTB not working, 
        // the MOM task role is hardcoded with the following GUID.
        private static readonly System.Guid GUID_OPERATION_TASK_EXECUTE = new System.Guid("efe45be5-1c16-4a07-9947-8f12550270bf");
        /// <summary>
        /// Operation ID that GetDiagnosticTasks passes to the role lookup; a user with no role
        /// granting it gets no diagnostics at all.
        /// </summary>
        private static readonly System.Guid GUID_OPERATION_DIAGNOSTIC_EXECUTE = new System.Guid("801b8f5b-15ca-46de-ba75-8c12875d3ede");
        /// <summary>
        /// Operation ID that GetRecoveryTasks passes to the role lookup; a user with no role
        /// granting it gets no recoveries at all.
        /// </summary>
        private static readonly System.Guid GUID_OPERATION_RECOVERY_EXECUTE = new System.Guid("19e5c547-07b3-4229-a160-ced2f0863f90");

        /// <summary>
        /// Wildcard entry: when any of the user's roles lists this ID among its console tasks,
        /// GetConsoleTasks returns every enabled console task of the object instead of matching IDs
        /// one by one.
        /// </summary>
        private static readonly System.Guid GUID_TASK_CONSOLE_ALL = new System.Guid("563c11f8-3ec9-4a92-a89f-df7b7a533d69");
        /// <summary>
        /// Wildcard entry for agent tasks: when any role's non-credential task list contains this
        /// ID, GetAgentTasks skips per-ID matching and returns every enabled, non-notification task
        /// of the object.
        /// </summary>
        private static readonly System.Guid GUID_TASK_NON_CREDENTIAL_ALL = new System.Guid("1f2b89b6-404d-4b3e-a130-8d037b27ea56");


        /// <summary>
        /// The single connection that every query, conversion and submission in this class uses; it
        /// is set only by the public constructor, and the private setter has no other writer.
        /// </summary>
        private ManagementGroup ManagementGroup { get; set; }
		
        /// <summary>
		/// Initializes a new instance of the SCOM 2012 specific task management 
		/// </summary>
		private ConnectorService2012Tasks() { }
		
        /// <summary>
		/// Initializes a new instance of the SCOM 2012 specific task management 
		/// </summary>
		/// <param name="managementGroup">Management group instance which exposes all accessible functionality to manage objects</param>
		public ConnectorService2012Tasks(ManagementGroup managementGroup)
        {
            // No null check here: a null group is only noticed later, when a helper throws
            // ArgumentNullException and that is wrapped into a connector exception.
            this.ManagementGroup = managementGroup;
        }

        /// <summary>
		/// Returns all tasks for a specific user.
        /// </summary>
		/// <param name="monitoringObjectId">Monitoring object to retrieve executable tasks for.</param>
		/// <param name="strUsername">Name of the user, whose tasks should be resovled.</param>
		/// <param name="typesToGet">Task types which should be retrieved.</param>
        public List<RemoteScomTask> GetTasks(System.Guid monitoringObjectId, string strUsername, IEnumerable<RemoteScomTaskType> typesToGet)
        {
            // A blank user or an empty object ID yields null rather than a list, so callers must
            // tell null (invalid request) apart from an empty list (no types asked for, or nothing
            // allowed).
            if (string.IsNullOrWhiteSpace(strUsername) || monitoringObjectId.Equals(System.Guid.Empty))
                return null;

            // Everything below runs under one try, so any failure in the four getters or the
            // conversions is either rethrown as a connector exception or wrapped into one.
            try
            {
                List<RemoteScomTask> tasks = new List<RemoteScomTask>();
                // A null or empty type set returns the empty list before any server call is made.
                if (null == typesToGet || typesToGet.Count() == 0)
                    return tasks;

                // Contains is used instead of looping over typesToGet, so a type listed twice is
                // still queried only once; for example, {Task, Task, Recovery} runs exactly two
                // getters.
                if (typesToGet.Contains(RemoteScomTaskType.Task))
                {
                    IEnumerable<ManagementPackTask> agentTasks = this.GetAgentTasks(monitoringObjectId, strUsername);
                    // A null result means the user holds no matching role or the object offers
                    // nothing of this kind; the list is simply left unchanged.
                    if (null != agentTasks)
                        tasks.AddRange(agentTasks.Select(ToRemoteScomTask));
                }

                if (typesToGet.Contains(RemoteScomTaskType.ConsoleTask))
                {
                    // Console tasks are checked against the same task-execute operation as agent
                    // tasks, but their role scope is read from a different list inside
                    // GetConsoleTasks.
                    IEnumerable<ManagementPackConsoleTask> consoleTasks = this.GetConsoleTasks(monitoringObjectId, strUsername);
                    if (null != consoleTasks)
                        tasks.AddRange(consoleTasks.Select(ToRemoteScomTask));
                }

                if (typesToGet.Contains(RemoteScomTaskType.Diagnostic))
                {
                    // The diagnostic and recovery getters return a deferred Where, so their
                    // enabled filter actually runs during this AddRange, still inside this try
                    // block.
                    IEnumerable<ManagementPackDiagnostic> diagnosticTasks = this.GetDiagnosticTasks(monitoringObjectId, strUsername);
                    if (null != diagnosticTasks)
                        tasks.AddRange(diagnosticTasks.Select(ToRemoteScomTask));
                }

                if (typesToGet.Contains(RemoteScomTaskType.Recovery))
                {
                    IEnumerable<ManagementPackRecovery> recoveryTasks = this.GetRecoveryTasks(monitoringObjectId, strUsername);
                    if (null != recoveryTasks)
                        tasks.AddRange(recoveryTasks.Select(ToRemoteScomTask));
                }


                // Every converted task is stamped with the object it was listed for; ExecuteTask
                // later reloads the target from TargetObjectId, and a task left with an empty ID
                // is skipped there without error.
                tasks.ForEach(t =>
                    {
                        t.TargetObjectId = monitoringObjectId;
                    });

                return tasks;
            }
            catch(ConnectorSecurityException)
            {
                // Security and query exceptions from the getters pass through unchanged, so the
                // caller still sees the specific message, such as a user that could not be
                // resolved.
                throw;
            }
            catch(ConnectorQueryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, for example an error raised while converting a task, is
                // wrapped in a ConnectorQueryException that names the user and keeps the original
                // as the inner exception.
                ConnectorQueryException queryEx = new ConnectorQueryException(string.Format("Unknown error while querying executable tasks for user '{0}'.", strUsername), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Returns all available agent tasks for a specific user.
        /// </summary>
        /// <param name="monitoringObjectId">Monitoring object to retrieve executable tasks for.</param>
        /// <param name="strUsername">Name of the user, whose tasks should be resovled.</param>
        private IEnumerable<ManagementPackTask> GetAgentTasks(System.Guid monitoringObjectId, string strUsername)
        {
            if (string.IsNullOrWhiteSpace(strUsername) || monitoringObjectId.Equals(System.Guid.Empty))
                return null;

            try
            {
                // Returns the IDs of the user's roles that grant the task-execute operation; their
                // scopes are read below to learn which agent tasks each role allows.
                IList<System.Guid> userRoles = GetUserRolesForOperationAndUser(this.ManagementGroup, GUID_OPERATION_TASK_EXECUTE, strUsername);

                // With no such role the user may run no agent task at all, so the object's tasks
                // are not even fetched.
                if (null == userRoles || userRoles.Count == 0)
                    return null;

                IList<ManagementPackTask> allAgentTasks = GetAgentTasksForMonitoringObject(this.ManagementGroup, monitoringObjectId);
                // Tasks in the Notification category are dropped before any role matching, so they
                // never reach the caller, not even through the all-tasks wildcard.
                allAgentTasks = allAgentTasks.Where(t => ManagementPackCategoryType.Notification != t.Category).ToList();

                if (null == allAgentTasks || allAgentTasks.Count == 0)
                    return null;

                List<ManagementPackTask> retList = new List<ManagementPackTask>();
                // Collects the union of allowed task IDs over all of the user's roles.
                List<System.Guid> executableTasks = new List<System.Guid>();

                foreach (System.Guid roleId in userRoles)
                {
                    // Each role is loaded by its ID; a role that comes back null contributes
                    // nothing to the union.
                    UserRole userRole = GetUserRole(this.ManagementGroup, roleId);
                    if (null != userRole)
                    {
                        // NonCredentialTasks holds pairs; the first element of each pair is taken
                        // as the task ID that is compared with ManagementPackTask.Id below.
                        executableTasks.AddRange((userRole.Scope.NonCredentialTasks).Select(t => t.First));
                    }
                }
                // Duplicates from overlapping roles are removed; for example, role A allowing {t1}
                // and role B allowing {t1, t2} give {t1, t2}.
                executableTasks = executableTasks.Distinct().ToList();

                // The wildcard short-circuits ID matching: every enabled task of the object is
                // returned, whatever else the scopes list.
                if (executableTasks.Contains(GUID_TASK_NON_CREDENTIAL_ALL))
                    return allAgentTasks.Where(t => t.Enabled).ToList();


                // Otherwise a task is kept only when it is enabled and its ID is in the union;
                // with the union {t1, t2} and enabled tasks t1, t2 and t3 the result is t1 and t2,
                // and a disabled t2 would be left out.
                foreach (ManagementPackTask agentTask in allAgentTasks)
                {
                    if (agentTask.Enabled && executableTasks.Contains(agentTask.Id))
                        retList.Add(agentTask);
                }

                // This may be an empty list, unlike the early null exits above; GetTasks treats
                // both the same and adds nothing.
                return retList;
            }
            catch(ConnectorSecurityException)
            {
                throw;
            }
            catch(ConnectorQueryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The message names agent tasks, so a log shows which lookup failed; GetTasks
                // rethrows it unchanged because it is already a ConnectorQueryException.
                ConnectorQueryException queryEx = new ConnectorQueryException(string.Format("Unknown error while querying executable agent tasks for user '{0}'.", strUsername), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Returns all available console tasks for a specific user.
        /// </summary>
        /// <param name="monitoringObjectId">Monitoring object to retrieve executable tasks for.</param>
        /// <param name="strUsername">Name of the user, whose tasks should be resovled.</param>
        private IEnumerable<ManagementPackConsoleTask> GetConsoleTasks(System.Guid monitoringObjectId, string strUsername)
        {
            if (string.IsNullOrWhiteSpace(strUsername) || monitoringObjectId.Equals(System.Guid.Empty))
                return null;

            try
            {
                // Console tasks are gated by GUID_OPERATION_TASK_EXECUTE, the same operation ID as
                // agent tasks, rather than by an operation of their own.
                IList<System.Guid> userRoles = GetUserRolesForOperationAndUser(this.ManagementGroup, GUID_OPERATION_TASK_EXECUTE, strUsername);

                if (null == userRoles || userRoles.Count == 0)
                    return null;

                // Unlike agent tasks, no category filter is applied, so every console task of the
                // object is a candidate.
                IList<ManagementPackConsoleTask> allConsoleTasks = GetConsoleTasksForMonitoringObject(this.ManagementGroup, monitoringObjectId);
                if (null == allConsoleTasks || allConsoleTasks.Count == 0)
                    return null;

                List<ManagementPackConsoleTask> retList = new List<ManagementPackConsoleTask>();
                List<System.Guid> executableTasks = new List<System.Guid>();

                foreach (System.Guid roleId in userRoles)
                {
                    UserRole userRole = GetUserRole(this.ManagementGroup, roleId);
                    if (null != userRole)
                    {
                        // ConsoleTasks already holds task IDs, so it is added directly, without
                        // the pair unpacking used for agent tasks.
                        executableTasks.AddRange(userRole.Scope.ConsoleTasks);
                    }
                }
                executableTasks = executableTasks.Distinct().ToList();

                // Wildcard case: any role listing GUID_TASK_CONSOLE_ALL unlocks every enabled
                // console task of the object.
                if (executableTasks.Contains(GUID_TASK_CONSOLE_ALL))
                    return allConsoleTasks.Where(t => t.Enabled).ToList();


                foreach (ManagementPackConsoleTask consoleTask in allConsoleTasks)
                {
                    // The same per-ID rule as for agent tasks applies: the task must be enabled
                    // and listed by at least one of the user's roles.
                    if (consoleTask.Enabled && executableTasks.Contains(consoleTask.Id))
                        retList.Add(consoleTask);
                }

                return retList;
            }
            catch(ConnectorSecurityException)
            {
                throw;
            }
            catch(ConnectorQueryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ConnectorQueryException queryEx = new ConnectorQueryException(string.Format("Unknown error while querying executable console tasks for user '{0}'.", strUsername), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Returns all available recovery tasks for a specific user.
        /// </summary>
        /// <param name="monitoringObjectId">Monitoring object to retrieve executable tasks for.</param>
        /// <param name="strUsername">Name of the user, whose tasks should be resovled.</param>
        private IEnumerable<ManagementPackRecovery> GetRecoveryTasks(System.Guid monitoringObjectId, string strUsername)
        {
            if (string.IsNullOrWhiteSpace(strUsername) || monitoringObjectId.Equals(System.Guid.Empty))
                return null;

            try
            {
                // Recoveries need a role that grants the recovery execute operation; once any such
                // role exists, no per-recovery scope check follows.
                IList<System.Guid> userRoles = GetUserRolesForOperationAndUser(this.ManagementGroup, GUID_OPERATION_RECOVERY_EXECUTE, strUsername);

                if (null == userRoles || userRoles.Count == 0)
                    return null;

                IList<ManagementPackRecovery> allRecoveryTasks = GetRecoveryTasksForMonitoringObject(this.ManagementGroup, monitoringObjectId);
                if (null == allRecoveryTasks || allRecoveryTasks.Count == 0)
                    return null;

                // Enabled is a monitoring level here, not a bool, and every level except the
                // explicit false level passes. The Where is deferred, so it is evaluated only when
                // GetTasks enumerates it.
                return allRecoveryTasks.Where(r => ManagementPackMonitoringLevel.@false != r.Enabled);
            }
            catch(ConnectorSecurityException)
            {
                throw;
            }
            catch(ConnectorQueryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ConnectorQueryException queryEx = new ConnectorQueryException(string.Format("Unknown error while querying executable recovery tasks for user '{0}'.", strUsername), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Returns all available diagnostic tasks for a specific user.
        /// </summary>
        /// <param name="monitoringObjectId">Monitoring object to retrieve executable tasks for.</param>
        /// <param name="strUsername">Name of the user, whose tasks should be resovled.</param>
        private IEnumerable<ManagementPackDiagnostic> GetDiagnosticTasks(System.Guid monitoringObjectId, string strUsername)
        {
            if (string.IsNullOrWhiteSpace(strUsername) || monitoringObjectId.Equals(System.Guid.Empty))
                return null;

            try
            {
                // Diagnostics are gated only by the user holding some role that grants the
                // diagnostic execute operation; their role scope is never consulted.
                IList<System.Guid> userRoles = GetUserRolesForOperationAndUser(this.ManagementGroup, GUID_OPERATION_DIAGNOSTIC_EXECUTE, strUsername);

                if (null == userRoles || userRoles.Count == 0)
                    return null;

                IList<ManagementPackDiagnostic> allDiagnosticTasks = GetDiagnosticTasksForMonitoringObject(this.ManagementGroup, monitoringObjectId);
                if (null == allDiagnosticTasks || allDiagnosticTasks.Count == 0)
                    return null;

                // The same rule as for recoveries applies: any Enabled level other than false
                // counts as runnable, and evaluation waits for the caller's enumeration.
                return allDiagnosticTasks.Where(d => ManagementPackMonitoringLevel.@false != d.Enabled);
            }
            catch (ConnectorSecurityException)
            {
                throw;
            }
            catch (ConnectorQueryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ConnectorQueryException queryEx = new ConnectorQueryException(string.Format("Unknown error while querying executable diagnostic tasks for user '{0}'.", strUsername), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Maps a management pack property type onto the connector's parameter type; only string
        /// and bool have a counterpart, and every other type becomes Unknown.
        /// </summary>
        private RemoteParameterTypes ToRemoteParameterType(ManagementPackEntityPropertyTypes type)
        {
            switch (type)
            {
                case ManagementPackEntityPropertyTypes.@string:
                    return RemoteParameterTypes.String;
                case ManagementPackEntityPropertyTypes.@bool:
                    return RemoteParameterTypes.Boolean;
                default:
                    return RemoteParameterTypes.Unknown;
            }
        }

        /// <summary>
        /// Converts a SCOM 2012 ManagementPackTask to a evtaria predefined RemoteScomTask object.
        /// </summary>
        /// <param name="task">The ManagementPackTask object resolved for a SCOM event.</param>
        /// <returns></returns>
        private RemoteScomTask ToRemoteScomTask(ManagementPackTask task)
        {
            if (null == task)
                return null;

            // TaskType is fixed to Task so that ExecuteTask routes the object to ExecuteAgentTask.
            // Status is always Active, and the server's own status survives only as text in
            // StatusDescription.
            RemoteScomTask remoteTask = new RemoteScomTask()
            {
                Name = task.Name,
                DisplayName = task.DisplayName,
                Description = task.Description,
                TaskId = task.Id,
                TaskType = RemoteScomTaskType.Task,
                Created = task.TimeAdded,
                Status = RemoteActionStatus.Active,
                StatusDescription = task.Status.ToString(),
                Parameters = new List<IRemoteActionParameter>(),
                ManagementGroupId = this.ManagementGroup.Id
            };

            // Each overrideable parameter becomes a required, non-definite entry. ExecuteAgentTask
            // later matches entries by ParameterId, and the parameter's Selector is exposed as the
            // default value.
            foreach (ManagementPackOverrideableParameter parameter in task.GetOverrideableParameters())
            {
                RemoteScomTaskParameter scomParameter = new RemoteScomTaskParameter
                {
                    Name = parameter.Name,
                    ParameterId = parameter.Id,
                    DisplayName = parameter.DisplayName,
                    DefaultValue = parameter.Selector,
                    IsDefinite = false,
                    IsRequired = true
                };
                remoteTask.Parameters.Add(scomParameter);
            }

            return remoteTask;
        }

        /// <summary>
        /// Converts a SCOM 2012 ManagementPackConsoleTask to a evtaria predefined RemoteScomTask object.
        /// </summary>
        /// <param name="consoleTask">The ManagementPackConsoleTask object resolved for a SCOM event.</param>
        /// <returns></returns>
        private RemoteScomTask ToRemoteScomTask(ManagementPackConsoleTask consoleTask)
        {
            if (null == consoleTask)
                return null;

            // Holds the same fields as the agent task conversion but is tagged ConsoleTask.
            RemoteScomTask remoteTask = new RemoteScomTask()
            {
                Name = consoleTask.Name,
                DisplayName = consoleTask.DisplayName,
                TaskId = consoleTask.Id,
                TaskType = RemoteScomTaskType.ConsoleTask,
                Description = consoleTask.Description,
                Created = consoleTask.TimeAdded,
                Status = RemoteActionStatus.Active,
                StatusDescription = consoleTask.Status.ToString(),
                Parameters = new List<IRemoteActionParameter>(),
                ManagementGroupId = this.ManagementGroup.Id
            };

            // Console arguments carry only a name: it fills both Name and DisplayName, and neither
            // a ParameterId nor a default value is set.
            foreach (ManagementPackConsoleTaskParameter parameter in consoleTask.ArgumentCollection)
            {
                RemoteScomTaskParameter scomParameter = new RemoteScomTaskParameter
                {
                    Name = parameter.Name,
                    DisplayName = parameter.Name,
                    IsDefinite = false,
                    IsRequired = true
                };
                remoteTask.Parameters.Add(scomParameter);
            }

            return remoteTask;
        }

        /// <summary>
        /// Converts a SCOM 2012 ManagementPackDiagnostic object to a evtaria predefined RemoteScomTask object.
        /// </summary>
        /// <param name="diagnostic">The ManagementPackDiagnostic object resolved for a SCOM event.</param>
        /// <returns></returns>
        private RemoteScomTask ToRemoteScomTask(ManagementPackDiagnostic diagnostic)
        {
            if (null == diagnostic)
                return null;

            // Tagged Diagnostic; TaskId holds the diagnostic's own ID, which ExecuteDiagnosticTask
            // later passes to GetDiagnostic.
            RemoteScomTask remoteTask = new RemoteScomTask()
            {
                Name = diagnostic.Name,
                DisplayName = diagnostic.DisplayName,
                Description = diagnostic.Description,
                TaskId = diagnostic.Id,
                TaskType = RemoteScomTaskType.Diagnostic,
                Created = diagnostic.TimeAdded,
                Status = RemoteActionStatus.Active,
                StatusDescription = diagnostic.Status.ToString(),
                Parameters = new List<IRemoteActionParameter>(),
                ManagementGroupId = this.ManagementGroup.Id
            };

            foreach (ManagementPackOverrideableParameter parameter in diagnostic.GetOverrideableParameters())
            {
                RemoteScomTaskParameter scomParameter = new RemoteScomTaskParameter
                {
                    Name = parameter.Name,
                    ParameterId = parameter.Id,
                    DisplayName = parameter.DisplayName,
                    DefaultValue = parameter.Selector,
                    IsDefinite = false,
                    IsRequired = true
                };
                remoteTask.Parameters.Add(scomParameter);
            }

            return remoteTask;
        }

        /// <summary>
        /// Converts a SCOM 2012 ManagementPackRecovery object to a evtaria predefined RemoteScomTask object.
        /// </summary>
        /// <param name="recovery">The ManagementPackRecovery object resolved for a SCOM event.</param>
        /// <returns></returns>
        private RemoteScomTask ToRemoteScomTask(ManagementPackRecovery recovery)
        {
            if (null == recovery)
                return null;

            // Tagged Recovery; TaskId holds the recovery ID, which ExecuteRecoveryTask later
            // resolves through GetRecovery.
            RemoteScomTask remoteTask = new RemoteScomTask()
            {
                Name = recovery.Name,
                DisplayName = recovery.DisplayName,
                TaskId = recovery.Id,
                TaskType = RemoteScomTaskType.Recovery,
                Description = recovery.Description,
                Created = recovery.TimeAdded,
                Status = RemoteActionStatus.Active,
                StatusDescription = recovery.Status.ToString(),
                Parameters = new List<IRemoteActionParameter>(),
                ManagementGroupId = this.ManagementGroup.Id
            };

            foreach (ManagementPackOverrideableParameter parameter in recovery.GetOverrideableParameters())
            {
                RemoteScomTaskParameter scomParameter = new RemoteScomTaskParameter
                {
                    Name = parameter.Name,
                    ParameterId = parameter.Id,
                    DisplayName = parameter.DisplayName,
                    DefaultValue = parameter.Selector,
                    IsDefinite = false,
                    IsRequired = true
                };
                remoteTask.Parameters.Add(scomParameter);
            }

            return remoteTask;
        }

        /// <summary>
        /// Executes the given task.
        /// </summary>
        /// <param name="remoteTask">The RemoteScomTask, which should be executed.</param>
        public void ExecuteTask(RemoteScomTask remoteTask)
        {
            // A null task is ignored without error, as is a target object that can no longer be
            // found below.
            if (null == remoteTask)
                return;

            try
            {
                // The target is reloaded from the ID stamped by GetTasks; an empty ID makes
                // GetMonitoringObject return null, and the method then returns without running
                // anything.
                MonitoringObject monitoringObject = GetMonitoringObject(this.ManagementGroup, remoteTask.TargetObjectId);
                if (null == monitoringObject)
                    return;

                // Routing relies on the TaskType set by the ToRemoteScomTask overload that built
                // the object.
                switch (remoteTask.TaskType)
                {
                    case RemoteScomTaskType.Task:
                        ExecuteAgentTask(remoteTask, monitoringObject);
                        break;
                    case RemoteScomTaskType.Diagnostic:
                        ExecuteDiagnosticTask(remoteTask, monitoringObject);
                        break;
                    case RemoteScomTaskType.Recovery:
                        ExecuteRecoveryTask(remoteTask, monitoringObject);
                        break;
                }
            }
            catch (ConnectorQueryException)
            {
                throw;
            }
            catch (ConnectorServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are wrapped with the task ID; remoteTask cannot be null here
                // because of the early return above.
                ConnectorQueryException queryEx = new ConnectorQueryException(string.Format("Unknown error while executing task with ID '{0}'.", remoteTask.TaskId), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Executes the given agent task.
        /// </summary>
        /// <param name="remoteTask">The RemoteScomTask, which should be executed.</param>
        /// <param name="target">The monitoring object, which the task should be executed on.</param>
        private void ExecuteAgentTask(RemoteScomTask remoteTask, MonitoringObject target)
        {
            if (null == remoteTask || null == target)
                return;

            try
            {
                // The definition is looked up again by TaskId; if it no longer exists, the method
                // returns without submitting anything.
                ManagementPackTask scomTask = GetAgentTask(this.ManagementGroup, remoteTask.TaskId);
                if (null == scomTask)
                    return;

                // Collect override parameters
                TaskConfiguration configuration = new TaskConfiguration();
                // Cast throws InvalidCastException if any parameter is not a
                // RemoteScomTaskParameter, and that ends up as a ConnectorExecutionException; the
                // cast is lazy, so it runs again for each FirstOrDefault below.
                IEnumerable<RemoteScomTaskParameter> remoteParameters = remoteTask.Parameters.Cast<RemoteScomTaskParameter>();
                foreach (ManagementPackOverrideableParameter scomParam in scomTask.GetOverrideableParameters())
                {
                    // Matching uses the ParameterId set by ToRemoteScomTask; a caller parameter
                    // whose ID matches no overrideable parameter is ignored.
                    RemoteScomTaskParameter remoteParam = remoteParameters.FirstOrDefault(p => p.ParameterId == scomParam.Id);
                    // A null or empty value adds no override, so the pack's own value stays in
                    // force; for example, of two parameters, one set to "30" and one left empty,
                    // only the first becomes an override.
                    if (null != remoteParam && !string.IsNullOrEmpty(remoteParam.ParameterValue))
                        configuration.Overrides.Add(new Pair<ManagementPackOverrideableParameter, string>(scomParam, remoteParam.ParameterValue));
                }
                // The target, definition and collected overrides are submitted together; the last
                // argument is null, and nothing from the submission is read back in this method.
                this.ManagementGroup.TaskRuntime.SubmitTask(target, scomTask, configuration, null);
            }
            catch (ConnectorQueryException)
            {
                throw;
            }
            catch (ConnectorServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ConnectorExecutionException queryEx = new ConnectorExecutionException(string.Format("Unknown error while executing task with ID '{0}'.", remoteTask.TaskId), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Executes the given diaganoistic task.
        /// </summary>
        /// <param name="remoteTask">The RemoteScomTask, which should be executed. For diagnostic tasks, its task ID is actually the diagnostic ID.</param>
        /// <param name="target">The monitoring object, which the task should be executed on.</param>
        private void ExecuteDiagnosticTask(RemoteScomTask remoteTask, MonitoringObject target)
        {
            if (null == remoteTask || null == target)
                return;

            try
            {
                // Looked up by the diagnostic ID stored in TaskId; a missing diagnostic ends the
                // call without any action.
                ManagementPackDiagnostic scomTask = GetDiagnosticTask(this.ManagementGroup, remoteTask.TaskId);
                if (null == scomTask)
                    return;

                // The diagnostic's monitor reference is resolved to its element, so only that one
                // monitor's states on the target are examined.
                IEnumerable<ManagementPackMonitor> monitors = new List<ManagementPackMonitor>() { scomTask.Monitor.GetElement() };
                foreach (MonitoringState monitoringState in target.GetMonitoringStates(monitors))
                {
                    // Healthy states are skipped; only an unhealthy state is searched for its
                    // newest change.
                    if (monitoringState.HealthState != HealthState.Success)
                    {
                        MonitoringStateChangeEvent currentChange = null;
                        // A linear scan keeps the newest change by TimeGenerated; because the
                        // comparison is strictly greater-than, of two changes at the same time the
                        // first one seen is kept.
                        foreach (MonitoringStateChangeEvent change in monitoringState.GetStateChangeEvents())
                        {
                            if (null == currentChange)
                            {
                                currentChange = change;
                            }
                            else
                            {
                                if (change.TimeGenerated.CompareTo(currentChange.TimeGenerated) > 0)
                                    currentChange = change;
                            }
                        }

                        // Submits only if that newest change went into Error; for example, a
                        // change to Warning at t1 followed by a change to Error at a later t2
                        // submits, while a newest change to Warning submits nothing. A state with
                        // no change events submits nothing either.
                        if (null != currentChange && currentChange.NewHealthState == HealthState.Error)
                            currentChange.SubmitDiagnostic(scomTask);
                    }
                }
            }
            catch (ConnectorQueryException)
            {
                throw;
            }
            catch (ConnectorServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ConnectorExecutionException queryEx = new ConnectorExecutionException(string.Format("Unknown error while executing task with ID '{0}'.", remoteTask.TaskId), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Executes the given recovery task.
        /// </summary>
        /// <param name="remoteTask">The RemoteScomTask, which should be executed. For recovery tasks, its task ID is actually the recovery ID.</param>
        /// <param name="target">The monitoring object, which the task should be executed on.</param>
        private void ExecuteRecoveryTask(RemoteScomTask remoteTask, MonitoringObject target)
        {
            if (null == remoteTask || null == target)
                return;

            try
            {
                // The recovery is looked up by the recovery ID stored in TaskId; if it is missing,
                // nothing is submitted.
                ManagementPackRecovery scomTask = GetRecoveryTask(this.ManagementGroup, remoteTask.TaskId);
                if (null == scomTask)
                    return;

                // Only the states of the recovery's own monitor on the target are examined.
                IEnumerable<ManagementPackMonitor> monitors = new List<ManagementPackMonitor>() { scomTask.Monitor.GetElement() };
                foreach (MonitoringState monitoringState in target.GetMonitoringStates(monitors))
                {
                    if (monitoringState.HealthState != HealthState.Success)
                    {
                        MonitoringStateChangeEvent currentChange = null;
                        // Picks the newest change by TimeGenerated, with the same tie rule as for
                        // diagnostics: the first of two equal times is kept.
                        foreach (MonitoringStateChangeEvent change in monitoringState.GetStateChangeEvents())
                        {
                            if (null == currentChange)
                            {
                                currentChange = change;
                            }
                            else
                            {
                                if (change.TimeGenerated.CompareTo(currentChange.TimeGenerated) > 0)
                                    currentChange = change;
                            }
                        }

                        // The recovery runs only when the newest change of an unhealthy state
                        // entered Error.
                        if (null != currentChange && currentChange.NewHealthState == HealthState.Error)
                            currentChange.SubmitRecovery(scomTask);
                    }
                }
            }
            catch (ConnectorQueryException)
            {
                throw;
            }
            catch (ConnectorServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ConnectorExecutionException queryEx = new ConnectorExecutionException(string.Format("Unknown error while executing task with ID '{0}'.", remoteTask.TaskId), ex);
                throw queryEx;
            }
        }

        /// <summary>
        /// Returns the SCOM user role for the given ID.
        /// </summary>
        /// <param name="roleId">ID, in which the user role name is resolved for.</param>
        private UserRole GetUserRole(ManagementGroup managementGroup, Guid roleId)
        {
            // An empty role ID yields null without a server call, and callers treat that role as
            // granting nothing.
            if (roleId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                return managementGroup.Security.GetUserRole(roleId);
            }
            catch (Exception ex)
            {
                // Any failure, including the ArgumentNullException for a missing group, becomes a
                // ConnectorSecurityException naming the role ID, which the task getters rethrow
                // unchanged.
                ConnectorSecurityException querEx = new ConnectorSecurityException(string.Format("Unknown error while getting user role with id '{0}'.", roleId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns all SCOM user roles for one operation and a given user.
        /// </summary>
        /// <param name="operationId">ID of the operation, which should be verified, e.g. task executions.</param>
        /// <param name="strUsername">User name, for which all roles should be checked.</param>
        private IList<Guid> GetUserRolesForOperationAndUser(ManagementGroup managementGroup, Guid operationId, string strUsername)
        {
            // A blank user returns null, which every caller reads as having no roles.
            if (string.IsNullOrWhiteSpace(strUsername))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                // The account is resolved and the IDs of its roles that grant the given operation
                // are returned.
                return managementGroup.Security.GetUserRolesForOperationAndUser(operationId, strUsername);
            }
            catch (UserRoleUserUnresolvedException ex)
            {
                // An unresolved account, missing rights and other errors each get their own
                // message, but all become ConnectorSecurityException, which the getters and
                // GetTasks pass through unchanged.
                ConnectorSecurityException querEx = new ConnectorSecurityException(string.Format("User '{0}' could not be resolved.", strUsername), ex);
                throw querEx;
            }
            catch (UnauthorizedAccessException ex)
            {
                // An UnauthorizedAccessException gets its own message about missing rights to read
                // membership for this user.
                ConnectorSecurityException querEx = new ConnectorSecurityException(string.Format("No access rights to query membership information for user '{0}'.", strUsername), ex);
                throw querEx;
            }
            catch (Exception ex)
            {
                ConnectorSecurityException querEx = new ConnectorSecurityException(string.Format("Unknown error while querying roles for user '{0}'.", strUsername), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns a list of agent tasks for a given monitoring object.
        /// </summary>
        /// <param name="monitoringObjectId">Id of the monitoring object, for which all tasks should be retrieved.</param>
        private IList<ManagementPackTask> GetAgentTasksForMonitoringObject(ManagementGroup managementGroup, Guid monitoringObjectId)
        {
            if (monitoringObjectId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                // A missing object yields null rather than an exception; a
                // ConnectorServiceException thrown inside GetMonitoringObject is wrapped again by
                // the catch below as a query error.
                MonitoringObject monitoringObject = GetMonitoringObject(managementGroup, monitoringObjectId);
                if (null == monitoringObject)
                    return null;

                // The empty criteria adds no filter, so every agent task the group associates with
                // the object is returned.
                ManagementPackTaskCriteria criteria = ManagementPackTaskCriteria.Empty;
                return managementGroup.TaskConfiguration.GetTasks(monitoringObject, criteria);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while getting available agent tasks for event with ID '{0}'.", monitoringObjectId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns a list of console tasks for a given monitoring object.
        /// </summary>
        /// <param name="monitoringObjectId">Id of the monitoring object, for which all tasks should be retrieved.</param>
        private IList<ManagementPackConsoleTask> GetConsoleTasksForMonitoringObject(ManagementGroup managementGroup, Guid monitoringObjectId)
        {
            if (monitoringObjectId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                MonitoringObject monitoringObject = GetMonitoringObject(managementGroup, monitoringObjectId);
                if (null == monitoringObject)
                    return null;

                ManagementPackConsoleTaskCriteria criteria = ManagementPackConsoleTaskCriteria.Empty;
                // The empty criteria returns every console task the group associates with the
                // object.
                return managementGroup.TaskConfiguration.GetConsoleTasks(monitoringObject, criteria);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while getting available console tasks for event with ID '{0}'.", monitoringObjectId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns a list of recovery tasks for a given monitoring object.
        /// </summary>
        /// <param name="monitoringObjectId">Id of the monitoring object, for which all tasks should be retrieved.</param>
        private IList<ManagementPackRecovery> GetRecoveryTasksForMonitoringObject(ManagementGroup managementGroup, Guid monitoringObjectId)
        {
            if (monitoringObjectId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                MonitoringObject monitoringObject = GetMonitoringObject(managementGroup, monitoringObjectId);
                if (null == monitoringObject)
                    return null;

                // Recoveries are read from the group's monitoring service, not its task
                // configuration, with no filtering criteria.
                return managementGroup.Monitoring.GetRecoveries(monitoringObject, ManagementPackRecoveryCriteria.Empty);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while getting available recovery tasks for event with ID '{0}'.", monitoringObjectId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns a list of diagnostic tasks for a given monitoring object.
        /// </summary>
        /// <param name="monitoringObjectId">Id of the monitoring object, for which all tasks should be retrieved.</param>
        private IList<ManagementPackDiagnostic> GetDiagnosticTasksForMonitoringObject(ManagementGroup managementGroup, Guid monitoringObjectId)
        {
            if (monitoringObjectId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                MonitoringObject monitoringObject = GetMonitoringObject(managementGroup, monitoringObjectId);
                if (null == monitoringObject)
                    return null;

                // Diagnostics also come from the monitoring service, with no filtering criteria
                // applied.
                return managementGroup.Monitoring.GetDiagnostics(monitoringObject, ManagementPackDiagnosticCriteria.Empty);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while getting available diagnostic tasks for event with ID '{0}'.", monitoringObjectId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns the SCOM monitoring object for the given ID.
        /// </summary>
        /// <param name="monitoringObjectId">ID for which the monitoring object should be retrieved for.</param>
        private MonitoringObject GetMonitoringObject(ManagementGroup managementGroup, System.Guid monitoringObjectId)
        {
            if (monitoringObjectId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                // Loaded as a MonitoringObject with default query options; errors become
                // ConnectorServiceException here, unlike the lookup helpers, which use
                // ConnectorQueryException.
                return managementGroup.EntityObjects.GetObject<MonitoringObject>(monitoringObjectId, ObjectQueryOptions.Default);
            }
            catch (Exception ex)
            {
                ConnectorServiceException querEx = new ConnectorServiceException(string.Format("Unknown error while querying monitoring object with ID '{0}'.", monitoringObjectId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns the SCOM Agent task for the given SCOM ID.
        /// </summary>
        /// <param name="taskId">SCOM ID of the task.</param>
        private ManagementPackTask GetAgentTask(ManagementGroup managementGroup, Guid taskId)
        {
            if (taskId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                // Loads one agent task definition by its ID, so execution always works from the
                // current definition rather than from the copy the caller holds.
                return managementGroup.TaskConfiguration.GetTask(taskId);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while querying task with ID '{0}'.", taskId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns the SCOM Console task for the given SCOM ID.
        /// </summary>
        /// <param name="taskId">SCOM ID of the task.</param>
        private ManagementPackConsoleTask GetConsoleTask(ManagementGroup managementGroup, Guid taskId)
        {
            if (taskId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                // Loads a console task definition by its ID through the task configuration
                // service.
                return managementGroup.TaskConfiguration.GetConsoleTask(taskId);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while querying task with ID '{0}'.", taskId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns the SCOM diagnostic task for the given SCOM ID.
        /// </summary>
        /// <param name="taskId">SCOM ID of the task.</param>
        private ManagementPackDiagnostic GetDiagnosticTask(ManagementGroup managementGroup, Guid taskId)
        {
            if (taskId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                // Diagnostics are loaded through the monitoring service; the ID is the one
                // ToRemoteScomTask stored in TaskId.
                return managementGroup.Monitoring.GetDiagnostic(taskId);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while querying diagnostic task with ID '{0}'.", taskId), ex);
                throw querEx;
            }
        }

        /// <summary>
        /// Returns the SCOM recovery task for the given SCOM ID.
        /// </summary>
        /// <param name="taskId">SCOM ID of the task.</param>
        private ManagementPackRecovery GetRecoveryTask(ManagementGroup managementGroup, Guid taskId)
        {
            if (taskId.Equals(Guid.Empty))
                return null;

            try
            {
                if (null == managementGroup)
                    throw new ArgumentNullException("managementGroup");

                // Recoveries are loaded through the monitoring service by the recovery ID stored
                // in TaskId.
                return managementGroup.Monitoring.GetRecovery(taskId);
            }
            catch (Exception ex)
            {
                ConnectorQueryException querEx = new ConnectorQueryException(string.Format("Unknown error while querying diagnostic task with ID '{0}'.", taskId), ex);
                throw querEx;
            }
        }
    }
}
