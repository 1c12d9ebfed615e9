/*
 * Exposes the BMCR connector to remote action execution. JobExecutor offers a single
 * create-incident action definition and its parameters. When a job arrives with the matching
 * reference ID, it copies the job's parameter values into an IncidentEntity and waits on the
 * sub-service connection to create the incident, then reports the incident number or an error
 * status. JobExecutor gets its logger, service ID and main module through the BMCRSubService
 * passed to its constructor, so that sub-service must be set before any member is used. Program
 * either runs a service install action chosen by the command-line arguments or runs the singleton
 * Windows service hosting BMCRModuleMain, and ProjectInstaller registers that service.
 */
using Evtaria.Common.Exceptions;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.BMCRConnector.Incidents;
using Evtaria.Modules.BMCRConnector.Resources;
using Evtaria.Modules.BMCRConnector.Testing;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.Testing;
using Evtaria.Models.RemoteActions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using Evtaria.DataAccess.EA.RemoteActions;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using Evtaria.Common;

namespace Evtaria.Modules.BMCRConnector
{
	/// <summary>
	/// Keeps only IsActive and Status itself; every other member is read through SubService, and
	/// the module-level values through the BMCRModuleMain singleton.
	/// </summary>
	public class JobExecutor : IJobExecutor
	{
		public BMCRSubService SubService
		{
			get;
			set;
		}

		SubService IJobExecutor.SubService
		{
			get
			{
				return SubService;
			}
		}

		private MainModule MainModule
		{
			get
			{
				return SubService.MainModule;
			}
		}

		public bool IsActive { get; set; }

		public bool Active => IsActive;

		private Common.Logging.CTraceLogger Logger
		{
			get { return this.SubService.Logger; }
		}

		/// <summary>
		/// Yields the module's service name and the sub-service ID joined by a slash, e.g.
		/// "S/&lt;guid&gt;"; with an empty ServiceID it gives "S/&lt;sub-service name&gt;" instead.
		/// </summary>
		public string ModuleService
		{
			get
			{
				// null for old ea database versions
				// this will keep old jobs executeable
				// after updates
				if (Guid.Empty.Equals(SubService.ServiceID))
					return ModuleServiceOld;
				return $"{((MainModule)BMCRModuleMain.Instance).MMServiceName}/{SubService.ServiceID}";
			}
		}

		public string ModuleServiceOld
		{
			get { return $"{((MainModule)BMCRModuleMain.Instance).MMServiceName}/{SubService.Name}"; }
		}

		public string ServiceID
		{
			get { return SubService.ServiceID.ToString(); }
		}

		public int? ModuleID
		{
			get { return ((MainModule)BMCRModuleMain.Instance).ModuleID; }
		}

		public string Name
		{
			get { return SubService.Name; }
		}

		public JobExecutorStatus Status { get; set; }

		/// <summary>
		/// The database update runs on every construction and is best effort: a failure is only
		/// logged and the executor is still created. With an empty ServiceID both strings passed
		/// are equal, because ModuleService then returns ModuleServiceOld.
		/// </summary>
		public JobExecutor(BMCRSubService subService)
		{
			SubService = subService;
			try
			{
				// Update references to ModuleService
				ActionDataManager.UpdateModuleServiceInDefinitions(ModuleServiceOld, ModuleService);
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "Ctor", Name, "Error updating Module Service Definition in database: {0}", Logger.FormatExceptionLogString(ex));
			}
		}

		RemoteActionTypes IJobExecutor.JobTypeSupported
		{
			get
			{
				return RemoteActionTypes.BMCRTask;
			}
		}

		public RemoteExecuteNextJobOptions ExecuteNextJobOptions => RemoteExecuteNextJobOptions.None;

		/// <summary>
		/// Only a reference ID equal to the string form of TaskTypes.CreateIncident is dispatched.
		/// A null or any other ID throws inside the try, and the catch turns that, like any failure
		/// raised there, into an Error status instead of letting it escape.
		/// </summary>
		public JobExecutionStatus ExecuteJob(Job job)
		{
			try
			{
				if (job.ActionDefinitionReferenceID != null)
				{
					if (job.ActionDefinitionReferenceID.Equals(((int)TaskTypes.CreateIncident).ToString()))
					{
						return ExecuteJobCreateIncident(job);
					}
				}
				throw new NotImplementedException("Job execution type not implemented.");
			}

			catch (Exception ex)
			{
				// Task.Wait in ExecuteJobCreateIncident wraps failures in an AggregateException,
				// so the inner exception carries the real message when present.
				if (ex.InnerException != null)
				{
					Logger.LogError(ex.InnerException.Message);
				}
				else
				{
					Logger.LogError(ex.Message);
				}
				// A JobException from the connection is reported with its own message and skips
				// MainModule.HandleException; this status carries no ReferenceID.
				if (ex.InnerException is JobException)
				{
					return new JobExecutionStatus()
					{
						LastTimestamp = DateTime.UtcNow,
						Status = RemoteJobStatus.Error,
						StatusDescription = ex.InnerException.Message
					};
				}

				// Any other failure, including the not-implemented case, is formatted from the
				// outer exception's message and handed to MainModule.HandleException with flags to
				// send an info message and write an event log entry.
				string message = String.Format(StringTable.TASK_STATUS_INCIDENT_ERROR_UNKNOWN, ex.Message);
				MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage | ExceptionFlags.WriteEventLogEntry, -1, SubService);
				return new JobExecutionStatus()
				{
					LastTimestamp = DateTime.UtcNow,
					ReferenceID = job.ActionDefinitionReferenceID,
					Status = RemoteJobStatus.Error,
					StatusDescription = message
				};
			}
		}

		/// <summary>
		/// The returned list holds the single create-incident definition, built fresh on each call.
		/// </summary>
		public IEnumerable<ActionDefinition> GetActionDefinitions()
		{
			// Empty Logger line for massaging output
			Logger.WriteToLog("\n\r\n\r");

			List<ActionDefinition> actionDefinitions = new List<ActionDefinition>
			{
				GetActionDefinitionCreateIncident()
			};
			return actionDefinitions;
		}

		private ActionDefinition GetActionDefinitionCreateIncident()
		{
			// ReferenceID is the enum value as a string, the same text ExecuteJob compares
			// against; Location is the task name prefixed with a backslash.
			ActionDefinition actionDefinition = new ActionDefinition
			{
				ExecutableAtCurrentServerOnly = false,
				Location = String.Format("\\{0}", StringTable.TASK_NAME_CREATE_INCIDENT),
				Name = StringTable.TASK_NAME_CREATE_INCIDENT,
				ReferenceID = ((int)TaskTypes.CreateIncident).ToString(),
				Description = null,
				Options = RemoteActionDefinitionOptions.None
			};
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.Description, StringTable.MATCHFIELD_BMCR_DESCRIPTION);
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.SupportGroup, StringTable.MATCHFIELD_BMCR_SUPPORT_GROUP);
			// For choice parameters the allowed values are joined with ";" into DefaultValue in
			// the order listed, e.g. four impact texts become "a;b;c;d".
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.Service_Type, StringTable.MATCHFIELD_BMCR_SERVICE_TYPE,
				new string[] {
					StringTable.INCIDENT_SERVICE_TYPE_INFRASTRUCTURE_EVENT,
					StringTable.INCIDENT_SERVICE_TYPE_INFRASTRUCTURE_RESTORATION,
					StringTable.INCIDENT_SERVICE_TYPE_USER_SERVICE_REQUEST,
					StringTable.INCIDENT_SERVICE_TYPE_USER_SERVICE_RESTORATION});
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.Impact, StringTable.MATCHFIELD_BMCR_IMPACT,
				new string[] {
					StringTable.INCIDENT_IMPACT_EXTENSIVE,
					StringTable.INCIDENT_IMPACT_SIGNIFICANT,
					StringTable.INCIDENT_IMPACT_MODERATE,
					StringTable.INCIDENT_IMPACT_MINOR });
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.Urgency, StringTable.MATCHFIELD_BMCR_URGENCY,
							   new string[] {
					StringTable.INCIDENT_URGENCY_CRITICAL,
					StringTable.INCIDENT_URGENCY_HIGH,
					StringTable.INCIDENT_URGENCY_MEDIUM,
					StringTable.INCIDENT_URGENCY_LOW });
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.Description, StringTable.MATCHFIELD_BMCR_DESCRIPTION);
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.AssigneesFirstName, StringTable.MATCHFIELD_BMCR_ASSIGNEE_FIRST_NAME);
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.AssigneeLastName, StringTable.MATCHFIELD_BMCR_ASSIGNEE_LAST_NAME);
			AddParameterDefinition(actionDefinition, Resources.JobExecutionParameters.Status, StringTable.MATCHFIELD_BMCR_STATUS,
				new string[] {   StringTable.INCIDENT_STATUS_NEW,
					StringTable.INCIDENT_STATUS_ASSIGNED,
					StringTable.INCIDENT_STATUS_INPROGRESS,
					StringTable.INCIDENT_STATUS_PENDING,
					StringTable.INCIDENT_STATUS_RESOLVED,
					StringTable.INCIDENT_STATUS_CLOSED,
					StringTable.INCIDENT_STATUS_CANCELLED});

			return actionDefinition;

		}

		/// <summary>
		/// Name and ReferenceID both take the parameter ID, which is what
		/// GetJobParameterValueForJobExecution later matches against
		/// ParameterDefinitionReferenceID. Without values, DefaultValue is left unset.
		/// </summary>
		private void AddParameterDefinition(ActionDefinition action, string strParamID, string strParamDisplay, string[] values = null)
		{
			ActionDefinitionParameter parameter = new ActionDefinitionParameter()
			{
				Name = strParamID,
				DisplayName = strParamDisplay,
				ReferenceID = strParamID,
				Options = RemoteParameterOptions.None
			};
			if (values != null)
			{
				parameter.DefaultValue = String.Join(";", values);
			}
			action.Parameters.Add(parameter);
		}

		/// <summary>
		/// Returns the value of the first parameter whose definition reference ID equals the given
		/// ID, or null when none matches; either outcome is logged at debug level.
		/// </summary>
		private string GetJobParameterValueForJobExecution(List<JobParameter> listJobParameters, string strParameterId)
		{
			string strParameterValue = null;
			JobParameter jobParameter = listJobParameters.FirstOrDefault(p => p.ParameterDefinitionReferenceID == strParameterId);
			if (jobParameter == null)
			{
				Logger.LogDebug(this, "GetJobParameterValueForJobExecution", null, String.Format("No value found for parameter \"{0}\".", strParameterId));
			}
			else
			{
				Logger.LogDebug(this, "GetJobParameterValueForJobExecution", null, String.Format("Adding parameter \"{0}\" with value \"{1}\".", strParameterId, jobParameter.Value));
				strParameterValue = jobParameter.Value;
			}
			return strParameterValue;
		}
		/// <summary>
		/// Echoes the job's stored state without contacting the remote system; a null description
		/// becomes an empty string.
		/// </summary>
		public JobExecutionStatus GetJobStatus(Job job)
		{
			return new JobExecutionStatus()
			{
				LastTimestamp = job.LastTimestamp,
				Status = job.Status,
				StatusDescription = job.StatusDescription ?? ""
			};
		}

		/// <summary>
		/// A parameter missing from the job leaves its entity field null. Wait blocks the calling
		/// thread until the connection finishes, and a failure surfaces as an AggregateException
		/// handled in ExecuteJob. The returned incident number is placed into the created-status
		/// text.
		/// </summary>
		private JobExecutionStatus ExecuteJobCreateIncident(Job job)
		{
			IncidentEntity incidentEntity = new IncidentEntity
			{
				Description = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.Description),
				Impact = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.Impact),
				Urgency = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.Urgency),
				ServiceType = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.Service_Type),
				SupportGroup = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.SupportGroup),
				AssigneeFirstName = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.AssigneesFirstName),
				AssigneeLastName = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.AssigneeLastName),
				Status = GetJobParameterValueForJobExecution(job.Parameters, Resources.JobExecutionParameters.Status)
			};
			var incidentCreatedTask = SubService.ServiceConnection.CreateIncident(incidentEntity, job.ProfileName);
			incidentCreatedTask.Wait();
			string incidentNumber = incidentCreatedTask.Result;

			return new JobExecutionStatus()
			{
				LastTimestamp = DateTime.UtcNow,
				Status = RemoteJobStatus.Executed,
				StatusDescription = String.Format(StringTable.TASK_STATUS_INCIDENT_CREATED, incidentNumber)
			};
		}
	}

	internal static class Program
	{
		/// <summary>
		/// Exits with 0 when the arguments selected an install action, and with -1 after printing
		/// the message and stack trace to standard error if that action throws. Otherwise the
		/// singleton service gets its module, name and start type, and ServiceBase.Run blocks until
		/// the service stops.
		/// </summary>
		static int Main(string[] args)
		{
			try
			{
				if (WindowsService.ServiceInstallActionByParams(args)) return 0;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				Console.Error.WriteLine(ex.StackTrace);
				return -1;
			}
			WindowsService winService = WindowsService.GetInstance();
			winService.MainModule = BMCRModuleMain.Instance;
			winService.ServiceName = StringTable.SERVICE_NAME;
			winService.StartType = WindowsService.ServiceStartType.Asynchron;

			ServiceBase[] ServicesToRun = new ServiceBase[]{
				winService
			};
			ServiceBase.Run(ServicesToRun);
			return 0;
		}
	}

	/// <summary>
	/// RunInstaller(true) lets the installer tools find and run this class.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private IContainer components;
		private ServiceProcessInstaller HPOOConnectorProcessInstaller;
		private ServiceInstaller HPOOConnectorInstaller;

		public ProjectInstaller()
		{
			InitializeComponent();
		}

		private void OnBeforeInstall(object sender, InstallEventArgs e)
		{

		}

		private void OnCommitted(object sender, InstallEventArgs e)
		{
		}

		/// <summary>
		/// Calls are compiled only when the RELEASE symbol is defined; any failure to start the
		/// service is swallowed.
		/// </summary>
		[System.Diagnostics.Conditional("RELEASE")]
		private void StartService()
		{
			try
			{
				ServiceController sc = new ServiceController(HPOOConnectorInstaller.ServiceName);
				sc.Start();
				sc.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Starts MQMigrate.exe from the executing assembly's folder without waiting for it. The
		/// folder is everything up to and including the last backslash, so C:\x\y.exe gives
		/// C:\x\MQMigrate.exe. Only Win32Exception is swallowed.
		/// </summary>
		[System.Diagnostics.Conditional("RELEASE")]
		private void RunMQMigrate()
		{
			try
			{
				Process migrateProcess = new Process();
				string assemblyPath = Assembly.GetExecutingAssembly().Location;
				int idx = assemblyPath.LastIndexOf("\\");
				assemblyPath = assemblyPath.Substring(0, idx + 1);
				migrateProcess.StartInfo.FileName = assemblyPath + "MQMigrate.exe";
				migrateProcess.Start();
			}
			catch (Win32Exception)
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The service runs as LocalSystem, so no credentials are set. It starts automatically, and
		/// the service control manager starts Message Queuing before it. Both installers are added
		/// so that the process entry and the service entry are installed together.
		/// </summary>
		private void InitializeComponent()
		{
			HPOOConnectorProcessInstaller = new ServiceProcessInstaller();
			HPOOConnectorInstaller = new ServiceInstaller();
			// 
			// HPOOConnectorProcessInstaller
			// 
			HPOOConnectorProcessInstaller.Account = ServiceAccount.LocalSystem;
			HPOOConnectorProcessInstaller.Password = null;
			HPOOConnectorProcessInstaller.Username = null;
			HPOOConnectorProcessInstaller.Committed += new InstallEventHandler(OnCommitted);
			HPOOConnectorProcessInstaller.BeforeInstall += new InstallEventHandler(OnBeforeInstall);
			// 
			// HPOOConnectorInstaller
			// 
			HPOOConnectorInstaller.Description = StringTable.SERVICE_DESCRIPTION;
			HPOOConnectorInstaller.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
			HPOOConnectorInstaller.ServiceName = StringTable.SERVICE_NAME;
			HPOOConnectorInstaller.ServicesDependedOn = new string[] { "Message Queuing" };
			HPOOConnectorInstaller.StartType = ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			Installers.AddRange(new Installer[] { HPOOConnectorProcessInstaller, HPOOConnectorInstaller });

		}

	}
}
