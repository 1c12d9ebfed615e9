/*
 * Connects the job engine to a remote flow-orchestration REST service through one API client,
 * chosen as V1 or V2 in the constructor from the configured URL. Initialize and IsHealthy both
 * probe the server's version info. GetActionDefinitions turns runnable leaf library items and
 * their flow inputs into action definitions. ExecuteJob starts a flow run, and GetJobStatus polls
 * a run by the execution ID kept in the job's InternalReferenceID. The static helpers at the end
 * map server replies to JobExecutionStatus values, and WebExceptions become
 * ServiceConnectorExceptions whose numeric codes differ between initialization and later calls.
 */
using Evtaria.Common.Logging;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.HPOOConnector.Exceptions;
using Evtaria.Modules.HPOOConnector.Models;
using Evtaria.Modules.HPOOConnector.Net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

#pragma warning disable XDOC002
#pragma warning disable XDOC001 // Public member has empty or missing <summary> documentation

namespace Evtaria.Modules.HPOOConnector
{
  /// <summary>
  /// Logger and Settings used throughout come from the base class, which receives them in the
  /// constructor below.
  /// </summary>
  public class ServiceConnector10 : ServiceConnector
  {
    #region Properties

    /// <summary>
    /// Holds either an ApiClient or an ApiClientV2, set once in the constructor. Every request in
    /// this class goes through this one instance. Initialize reports "V2" only when the instance is
    /// an ApiClientV2.
    /// </summary>
    private ApiClient WebserviceClient { get; set; }

    #endregion Properties

    #region Constructor

    /// <summary>
    /// Picks the client type from the shape of the URL. Trailing spaces and slashes are trimmed
    /// before the case-insensitive "rest/v2" suffix test, so a URL ending in "REST/v2/ " selects
    /// ApiClientV2, while one ending in "rest/v1" or "rest" selects ApiClient. The Uri itself is
    /// built from the untrimmed setting, and a malformed URL makes the Uri constructor throw here,
    /// before any request is sent.
    /// </summary>
    public ServiceConnector10(ServiceConnectorSettings settings, CTraceLogger logger) : base(settings, logger)
    {
      if (settings.WebserviceUrl.TrimEnd(new char[] { ' ', '/' }).EndsWith("rest/v2", StringComparison.OrdinalIgnoreCase))
      {
        // With authentication on, the configured username and password are handed to the client.
        // Otherwise the client is created without credentials.
        if (settings.UseAuthentication)
        {
          WebserviceClient = RestClient.Create<ApiClientV2>(new Uri(settings.WebserviceUrl), settings.Username, settings.Password);
        }
        else
        {
          WebserviceClient = RestClient.Create<ApiClientV2>(new Uri(settings.WebserviceUrl));
        }
      }
      else if (settings.UseAuthentication)
      {
        WebserviceClient = RestClient.Create<ApiClient>(new Uri(settings.WebserviceUrl), settings.Username, settings.Password);
      }
      else
      {
        WebserviceClient = RestClient.Create<ApiClient>(new Uri(settings.WebserviceUrl));
      }
      // The client writes its log entries through the same logger as the connector.
      WebserviceClient.Logger = logger;
    }

    #endregion Constructor

    #region Public methods

    /// <summary>
    /// Returns true only when the server sends version info. A null reply gives false rather than
    /// an exception. WebExceptions are mapped with the initialization flag set, so they carry the
    /// 20180/20181/20185/20186 codes instead of the 2016x codes used by the other operations.
    /// </summary>
    public override async Task<bool> Initialize()
    {
      try
      {
        string strApiVersion = WebserviceClient is ApiClientV2 ? "V2" : "V1";
        Logger.LogInfo($"Using Api Version {strApiVersion}...");
        // The version request doubles as the connectivity and credential check. Failures surface
        // as exceptions and are handled by the catch blocks below.
        VersionInfo vi = await WebserviceClient.GetVersion();
        if (vi != null)
        {
          Logger.LogInfoFormat("Connector service to '{0}' successfully initialized.", Settings.WebserviceUrl);
          Logger.LogInfoFormat("Micro Focus OO Version {0} Revision {1} Build {2} found.", vi.Version, vi.Revision, vi.Build);
          return true;
        }
        else
        {
          Logger.LogErrorFormat("Connector service not initialized. No version info from '{0}' received.", Settings.WebserviceUrl);
          return false;
        }
      }
      catch (ServiceConnectorException)
      {
        // A ServiceConnectorException already carries a status and a code, so it is rethrown
        // unchanged instead of being wrapped by the general handler further down.
        throw;
      }
      catch (WebException wex)
      {
        throw ToServiceConnectorException(wex, "An error occured while initializing the connection to the server.", true);
      }
      catch (Exception ex)
      {
        // Any other failure becomes ErrorUnknown with code 20184. Every public method in this
        // class uses that same code for unexpected errors.
        throw new ServiceConnectorException("An unexpected error occurred while initializing the connection to the server.", ServiceConnectorStatus.ErrorUnknown, 20184, ex);
      }
    }

    /// <summary>
    /// Performs the same version probe as Initialize but logs success only at debug level.
    /// WebExceptions are mapped without the initialization flag, so they get the non-initialization
    /// codes.
    /// </summary>
    public override async Task<bool> IsHealthy()
    {
      try
      {
        Logger.LogDebugFormat("Checking connector service health...");
        VersionInfo vi = await WebserviceClient.GetVersion();
        if (vi != null)
        {
          Logger.LogDebugFormat("Version {0} Revision {1} Build {2} found at {3}.", vi.Version, vi.Revision, vi.Build, Settings.WebserviceUrl);
          return true;
        }
        else
        {
          Logger.LogErrorFormat("Connector service is not healthy. No version info from '{0}' received.", Settings.WebserviceUrl);
          return false;
        }
      }
      catch (ServiceConnectorException)
      {
        throw;
      }
      catch (WebException wex)
      {
        throw ToServiceConnectorException(wex, "An error occurred while checking connection health.");
      }
      catch (Exception ex)
      {
        throw new ServiceConnectorException("An unexpected error occurred while checking connection health.", ServiceConnectorStatus.ErrorUnknown, 20184, ex);
      }
    }

    /// <summary>
    /// Builds one ActionDefinition per runnable leaf under Settings.LibraryPath, fetching each flow
    /// separately for its description and inputs. A failure on a single flow is logged and that
    /// flow is skipped, so the returned list can be shorter than the flow count logged earlier.
    /// Failures outside the per-flow block, such as the library listing itself, abort the whole
    /// import.
    /// </summary>
    public override async Task<List<ActionDefinition>> GetActionDefinitions()
    {
      try
      {
        Logger.LogInfo(this, nameof(GetActionDefinitions), string.Empty, "Importing action definitions...");
        Logger.LogInfo(this, nameof(GetActionDefinitions), string.Empty, string.Format("Library Path: {0}", Settings.LibraryPath));
        List<ActionDefinition> lstActions = new List<ActionDefinition>();
        LibraryItem[] aryLibraryItems = await WebserviceClient.GetLibraryItems(Settings.LibraryPath);
        Logger.LogInfo(this, nameof(GetActionDefinitions), string.Empty, string.Format("{0} library items found", aryLibraryItems.Count()));
        // Flows are items that are both leaves and runnable. For example, 12 items made up of 3
        // folders, 1 non-runnable leaf and 8 runnable leaves log "12 library items" and "8 flows".
        Logger.LogInfo(this, nameof(GetActionDefinitions), string.Empty, string.Format("{0} flows found", aryLibraryItems.Count(i => i.IsLeaf && i.IsRunnable)));
        foreach (LibraryItem libItem in aryLibraryItems.Where(i => i.IsLeaf && i.IsRunnable))
        {
          if (libItem != null)
          {
            try
            {
              ActionDefinition actDefn = new ActionDefinition()
              {
                ReferenceID = libItem.ID,
                Name = libItem.Name,
                Location = libItem.Path,
                Options = RemoteActionDefinitionOptions.None
              };
              // The flow's description, content pack, version and inputs all come from this
              // per-flow request, which is made once for each runnable leaf.
              Flow flow = await WebserviceClient.GetFlow(libItem.ID, true);
              // The description is the flow's own text, then a blank line, then a content-pack
              // line and a flow-version line, each ending in a newline.
              StringBuilder sbDescription = new StringBuilder();
              sbDescription.AppendLine(flow.Description);
              sbDescription.AppendLine();
              sbDescription.AppendLine(string.Format("Content Pack: {0}", flow.ContentPackName));
              sbDescription.AppendLine(string.Format("Flow Version: {0}", flow.Version));
              actDefn.Description = sbDescription.ToString();
              // Each flow input becomes a parameter whose name and display name are both the
              // input's name. Mandatory inputs are marked Required, and the type always maps to
              // String through ToRemoteParameterType.
              foreach (FlowInput input in flow.Inputs)
              {
                actDefn.Parameters.Add(new ActionDefinitionParameter()
                {
                  ReferenceID = input.ID,
                  Name = input.Name,
                  DisplayName = input.Name,
                  DefaultValue = input.DefaultValue,
                  Type = ToRemoteParameterType(input.Type),
                  Options = input.IsMandatory ? RemoteParameterOptions.Required : RemoteParameterOptions.None
                });
              }
              lstActions.Add(actDefn);
              Logger.LogDebug(this, nameof(GetActionDefinitions), string.Empty, string.Format("    {0} (ID: {1} | Path: {2})", libItem.Name, libItem.ID, libItem.Path));
            }
            catch (Exception ex)
            {
              // The per-flow error is logged with the flow's name, ID and path and then swallowed,
              // so the loop goes on to the next flow.
              Logger.LogError(this, nameof(GetActionDefinitions), string.Empty,
                string.Format("Unexpected error while getting flow information. Name: {0} | ID: {1} | Path:{2} | Exception: {3}",
                libItem.Name, libItem.ID, libItem.Path, Logger.FormatExceptionLogString(ex)));
            }
          }
        }
        Logger.LogInfo(this, nameof(GetActionDefinitions), string.Empty, string.Format("{0} flows returned as action definitions.", lstActions.Count));
        return lstActions;
      }
      catch (ServiceConnectorException)
      {
        throw;
      }
      catch (WebException wex)
      {
        throw ToServiceConnectorException(wex, "An error occurred while getting action definitions from the server.");
      }
      catch (Exception ex)
      {
        throw new ServiceConnectorException("An unexpected error occurred while getting action definitions from the server.", ServiceConnectorStatus.ErrorUnknown, 20184, ex);
      }
    }

    /// <summary>
    /// Starts a run of the flow whose ID is the job's ActionDefinitionReferenceID. It returns a
    /// Running status carrying the new execution ID, or an Error status when the server returns no
    /// result. A null job returns null instead of a status.
    /// </summary>
    public override async Task<JobExecutionStatus> ExecuteJob(Job job)
    {
      try
      {
        if (job == null)
        {
          Logger.LogWarn("Skipping job execution request. No job provided.");
          return null;
        }
        Logger.LogDebugFormat("Executing job...");
        Logger.LogDebugFormat("Job ID: {0} | Action ID: {1} | Flow ID: {2}", job.ID, job.ActionID, job.ActionDefinitionReferenceID);
        FlowExecutable flowexec = new FlowExecutable()
        {
          Id = job.ActionDefinitionReferenceID,
          RunName = job.ActionName, // a name to identify the flow execution
          LogLevel = FlowExecutable.LogLevels.DEBUG // the logging-level the run of this flow should generate
        };
        // Inputs is created only when there is at least one parameter, so a job without parameters
        // sends no input dictionary. Null parameters are skipped. A repeated parameter name makes
        // Dictionary.Add throw, and that error ends up as an ErrorUnknown
        // ServiceConnectorException.
        if (job.Parameters != null && job.Parameters.Count > 0)
        {
          flowexec.Inputs = new Dictionary<string, string>();
          foreach (JobParameter parameter in job.Parameters)
          {
            if (parameter != null)
            {
              flowexec.Inputs.Add(parameter.Name, parameter.Value);
            }
          }
        }
        // The execution ID in the result is what later status polls need as the job's
        // InternalReferenceID.
        ExecutionResult result = await WebserviceClient.ExecuteFlow(flowexec);
        if (result != null)
        {
          Logger.LogInfoFormat("Job with ID {3} executed. Execution ID: {0} | Error Code: {1} | Feed URL: {2}", result.ExecutionId, result.ErrorCode, result.FeedUrl, job.ID);
        }
        else
        {
          Logger.LogErrorFormat("Execution of job with ID {0} returned no result.", job.ID);
        }
        // A null result is turned into an Error status here, so a missing reply is reported rather
        // than thrown.
        return ToJobExecutionStatus(result);
      }
      catch (ServiceConnectorException)
      {
        throw;
      }
      catch (WebException wex)
      {
        // job cannot be null here, because the null case returned before any request was made.
        throw ToServiceConnectorException(wex, string.Format("An error occurred while executing job with ID {0} on the server.", job.ID));
      }
      catch (Exception ex)
      {
        throw new ServiceConnectorException(string.Format("An error occurred while executing job with ID {0} on the server.", job.ID), ServiceConnectorStatus.ErrorUnknown, 20184, ex);
      }
    }

    /// <summary>
    /// Polls one execution in two steps. It first requests the execution log, which supplies both a
    /// summary and the flow output. If that yields no summary, it requests the plain execution
    /// summary, and the resulting description then has no flow-output details. A job without an
    /// InternalReferenceID gets an Error status without contacting the server. A 404 on the summary
    /// request is returned as an Error status instead of being thrown.
    /// </summary>
    public override async Task<JobExecutionStatus> GetJobStatus(Job job)
    {
      try
      {
        if (job == null)
        {
          Logger.LogWarn("Skipping job status request. No job provided.");
          return null;
        }
        // The execution ID is needed for both requests below. Blank or whitespace-only IDs count
        // as missing.
        if (string.IsNullOrWhiteSpace(job.InternalReferenceID))
        {
          Logger.LogErrorFormat("Unable to check execution status for job with ID {0}. Execution ID is missing.", job.ID);
          return new JobExecutionStatus()
          {
            Status = RemoteJobStatus.Error,
            StatusDescription = "Unable to check execution status.",
            LastTimestamp = DateTime.UtcNow
          };
        }

        // Both variables stay null unless the execution-log request returns a summary. A null
        // summary is what triggers the fallback request further down.
        ExecutionSummary summary = null;
        FlowOutput flowOutput = null;
        //
        // The Execution-Log is new in the API V1
        // In case of an API v0 login-ID the Execution-Log request fails, because lack of permission.
        // It is not a API change and because of this it will just work for a V1 API login-ID.
        // For API v0 the summary will be queried (because the Execution-Log failed).
        // In this case the description gets empty, because there is no Flow-Output (not enough information).
        //
        try
        {
          Logger.LogDebug("Getting execution log...");
          Logger.LogDebug(string.Format("Job ID: {0} | Flow ID: {1} | Execution ID: {2}", job.ID, job.ActionDefinitionReferenceID, job.InternalReferenceID));
          ExecutionLog execLog = await WebserviceClient.GetFlowExecutionLog(job.InternalReferenceID);
          // A log without a summary leaves both variables null, so any flow output in it is not
          // used and the summary fallback runs.
          if (execLog != null && execLog.ExecutionSummary != null)
          {
            summary = execLog.ExecutionSummary;
            flowOutput = execLog.FlowOutput;
            Logger.LogDebug(string.Format("Execution-Log with summary received..."));
            if (flowOutput == null)
            {
              Logger.LogWarnFormat("Execution-Log without flow output received.");
            }
            else
            {
              if (!string.IsNullOrWhiteSpace(flowOutput.Result))
              {
                Logger.LogDebugFormat("Flow Output Result: " + flowOutput.Result);
              }
              if (!string.IsNullOrWhiteSpace(flowOutput.ReturnResult))
              {
                Logger.LogDebugFormat("Flow Output Return-Result: " + flowOutput.ReturnResult);
              }
              if (!string.IsNullOrWhiteSpace(flowOutput.Error))
              {
                Logger.LogDebugFormat("Flow Output Error: " + flowOutput.Error);
              }
              if (!string.IsNullOrWhiteSpace(flowOutput.Exception))
              {
                Logger.LogDebugFormat("Flow Output Exception: " + flowOutput.Exception);
              }
            }
          }
          else
          {
            Logger.LogError(string.Format("Invalid server response to Execution-Log request for job with ID {0} from server received. Execution log or Summary is null.", job.ID));
          }
        }
        catch (Exception ex)
        {
          // This is the gracfull handling of an expected error.
          // The error which occurs if there is a API v0 login-ID used (lack of permission).
          // The call will return a 404 error code.
          JobExecutionStatus jobExecStatus = ToJobExecutionStatus(ex, job);
          // A 404 on the execution-log request is expected here, so the summary fallback below
          // runs for that case.
          if (jobExecStatus == null)
          {
            //
            // Log other exception, ignore them and continue
            //
            Logger.LogError(string.Format("An error occurred while querying the execution-log of job with ID {0} from the server: ", job.ID) + Logger.FormatExceptionLogString(ex));
          }
        }

        //
        // Use the flow execution summary if something went wrong with the Execution-Log request.
        // Reason could be an API v0 login-ID which is used to query the job status.
        //
        if (summary == null)
        {
          // An exception from this fallback request, including a 404, leaves the method and is
          // handled by the outer catch blocks.
          Logger.LogDebugFormat("Getting execution summary...");
          Logger.LogDebugFormat("Job ID: {0} | Flow ID: {1} | Execution ID: {2}", job.ID, job.ActionDefinitionReferenceID, job.InternalReferenceID);
          summary = await WebserviceClient.GetFlowExecutionSummary(job.InternalReferenceID);
          Logger.LogDebugFormat("Summary received...");
          Logger.LogDebugFormat("Flow ID: {0} | Flow Path: {1}", summary.FlowId, summary.FlowPath);
          Logger.LogDebugFormat("Execution ID: {0} | Execution Name: {1} | Execution Status: {2}", summary.ExecutionId, summary.ExecutionName, summary.Status);
          Logger.LogDebugFormat("Result Status Type: {0} | Result Status Name: {1}", summary.ResultStatusType, summary.ResultStatusName);
          // The start and end times are converted only for this log line. The returned status does
          // not use them.
          Logger.LogDebugFormat("Start Time: {0} | End Time: {1}", UnixDateToDateTime(summary.StartTime), UnixDateToDateTime(summary.EndTime));
        }

        // flowOutput is always null when the summary came from the fallback request, so the
        // description is then limited to the status line or pause reason.
        return ToJobExecutionStatus(summary, flowOutput);
      }
      catch (ServiceConnectorException)
      {
        throw;
      }
      catch (WebException wex)
      {
        // A 404 response becomes an Error status holding the server's status text and the job's
        // execution ID. Any other web error is converted into a ServiceConnectorException.
        JobExecutionStatus jobExecStatus = ToJobExecutionStatus(wex, job);
        if (jobExecStatus != null)
        {
          return jobExecStatus;
        }
        //
        // Convert common exceptions into a service connector (Orchestration Center) exception.
        //
        throw ToServiceConnectorException(wex, string.Format("An error occurred while querying the status of job with ID {0} from the server.", job.ID));
      }
      catch (Exception ex) // any unexpected error
      {
        // In API v0.? the Job-/Execution-Status is not available.
        JobExecutionStatus jobExecStatus = ToJobExecutionStatus(ex, job);
        if (jobExecStatus != null)
        {
          return jobExecStatus;
        }
        // Unexpected errors become ErrorUnknown with code 20184, and the message names the job ID.
        throw new ServiceConnectorException(string.Format("An error occurred while querying the status of job with ID {0} from the server.", job.ID),
          ServiceConnectorStatus.ErrorUnknown, 20184, ex);
      }
    }

    #endregion Public methods

    #region Private or internal methods

    /// <summary>
    /// Some versions of the HP OO server API are missing the Job/Execution-Status request.
    /// Do not return a job execution status and inform the engine about the Job state by raising an exception.
    /// </summary>
    /// <param name="ex"></param>
    /// <param name="job"></param>
    /// <returns></returns>
    private JobExecutionStatus ToJobExecutionStatus(Exception ex, Job job)
    {
      WebException wex = ex as WebException;
      if (wex != null)
      {
        HttpWebResponse exResponse = wex.Response as HttpWebResponse;
        if (exResponse != null)
        {
          // Only an HTTP 404 produces a status. Any other status code, a missing response or a
          // non-web exception returns null, and the caller decides what to do.
          if (exResponse.StatusCode == HttpStatusCode.NotFound)
          {
            // The server's status description is preferred. When it is empty, the enum name is
            // used instead, giving "NotFound".
            string strError = string.IsNullOrEmpty(exResponse.StatusDescription) ? exResponse.StatusCode.ToString() : exResponse.StatusDescription;
            Logger.LogErrorFormat(string.Format("Status of job with ID {0} could not be queried from the server: {1}", job.ID, strError));
            // The status keeps the job's own execution ID as its ReferenceID, so the job stays
            // tied to the same run.
            return new JobExecutionStatus()
            {
              Status = RemoteJobStatus.Error,
              StatusDescription = strError,
              ReferenceID = job.InternalReferenceID,
              LastTimestamp = DateTime.UtcNow
            };
          }
        }
      }
      return null;
    }

    /// <summary>
    /// The type string is not examined: every input becomes a String parameter whatever its
    /// declared type.
    /// </summary>
    internal static RemoteParameterTypes ToRemoteParameterType(string strType)
    {
      return RemoteParameterTypes.String;
    }

    /// <summary>
    /// Maps the immediate reply to a flow start. No StatusDescription is set in the Running case,
    /// and ReferenceID holds the execution ID that later polls use.
    /// </summary>
    internal static JobExecutionStatus ToJobExecutionStatus(ExecutionResult result)
    {
      if (result == null)
      {
        // Could not query execution status. The Job-Status is unknown.
        return new JobExecutionStatus()
        {
          Status = RemoteJobStatus.Error,
          StatusDescription = "No execution result received from server.",
          LastTimestamp = DateTime.UtcNow
        };
      }
      // Flow execution triggered and the execution ID received as result.
      // The Job gets an in progress status, because the flow or rather the execution started.
      return new JobExecutionStatus()
      {
        Status = RemoteJobStatus.Running,
        ReferenceID = result.ExecutionId,
        LastTimestamp = DateTime.UtcNow
      };
    }
    /// <summary>
    /// Status and description are derived from the same summary. ReferenceID reads
    /// summary.ExecutionId directly, so this method needs a non-null summary, unlike the two
    /// helpers it calls.
    /// </summary>
    internal static JobExecutionStatus ToJobExecutionStatus(ExecutionSummary summary, FlowOutput flowOutput)
    {
      RemoteJobStatus jobStatus = ToRemoteJobStatus(summary);
      return new JobExecutionStatus()
      {
        Status = jobStatus,
        StatusDescription = ToRemoteJobStatusDescription(jobStatus, summary, flowOutput),
        ReferenceID = summary.ExecutionId,
        LastTimestamp = DateTime.UtcNow
      };
    }

    /// <summary>
    /// Builds a multi-line text. It starts with a status line. For paused runs it adds the pause
    /// reason. Otherwise it adds the non-empty flow-output fields, leaving out values equal to one
    /// already printed, followed by every other output sorted by key.
    /// </summary>
    internal static string ToRemoteJobStatusDescription(RemoteJobStatus jobStatus, ExecutionSummary summary, FlowOutput flowOutput)
    {
      if (summary == null)
      {
        return "No execution summary received.";
      }
      CultureInfo ci = CultureInfo.CurrentCulture;
      // ToLower is needed before ToTitleCase because ToTitleCase leaves all-uppercase words
      // unchanged. For example, status "COMPLETED" with type "RESOLVED" and name "SUCCESS" gives
      // the line "Completed - Success". The result name is shown only when both the type and the
      // name are non-blank.
      var Status = string.IsNullOrWhiteSpace(summary.Status) ? string.Empty : ci.TextInfo.ToTitleCase(summary.Status.ToLower());
      var ResultStatus = string.IsNullOrWhiteSpace(summary.ResultStatusType) || string.IsNullOrWhiteSpace(summary.ResultStatusName) ? string.Empty : ci.TextInfo.ToTitleCase(summary.ResultStatusName.ToLower());
      StringBuilder sb = new StringBuilder();
      if (!string.IsNullOrWhiteSpace(Status) && !string.IsNullOrWhiteSpace(ResultStatus))
      {
        sb.AppendLine(Status + " - " + ResultStatus);
      }
      else if (!string.IsNullOrWhiteSpace(Status))
      {
        sb.AppendLine(Status);
      }
      else if (!string.IsNullOrWhiteSpace(ResultStatus))
      {
        sb.AppendLine(ResultStatus);
      }
      // This PAUSED test ignores case, whereas the Status switch in ToRemoteJobStatus compares
      // exactly.
      if (string.Compare(summary.Status, "PAUSED", StringComparison.OrdinalIgnoreCase) == 0)
      {
        // Paused execution returns a the Flow Path into the Pause-Reason field
        if (!string.IsNullOrWhiteSpace(summary.PauseReason))
        {
          sb.AppendLine("Pause Reason: " + summary.PauseReason);
        }
      }
      else
      {
        // Normal execution returns error information as "Flow Output"
        if (flowOutput != null)
        {
          // For an Error status the error field is always written, and Result, ReturnResult and
          // Exception are dropped when they repeat it. Result and ReturnResult are also dropped
          // when they repeat the exception, and ReturnResult when it repeats Result.
          if (jobStatus == RemoteJobStatus.Error)
          {
            // Errors are listend as "Result" in Summary --> ... try to avoid writing it twice.
            if (!string.IsNullOrWhiteSpace(flowOutput.Result) &&
              (flowOutput.Result != flowOutput.Error) && (flowOutput.Result != flowOutput.Exception))
            {
              sb.AppendLine("Result: " + flowOutput.Result);
            }
            if (!string.IsNullOrWhiteSpace(flowOutput.ReturnResult) &&
              (flowOutput.ReturnResult != flowOutput.Result) && (flowOutput.ReturnResult != flowOutput.Error) && (flowOutput.ReturnResult != flowOutput.Exception))
            {
              sb.AppendLine("returnResult: " + flowOutput.ReturnResult);
            }
            // For example, Result and Error both "Timeout" with no exception produce only "error:
            // Timeout", because Result was skipped above.
            if (!string.IsNullOrWhiteSpace(flowOutput.Error))
            {
              sb.AppendLine("error: " + flowOutput.Error);
            }
            if (!string.IsNullOrWhiteSpace(flowOutput.Exception) && (flowOutput.Exception != flowOutput.Error))
            {
              sb.AppendLine("exception: " + flowOutput.Exception);
            }
          }
          else
          {
            // Non-error runs list Result first. Each later field appears only when it differs from
            // the earlier fields named in its check. For example, Result "OK" with ReturnResult
            // "OK" prints just "Result: OK".
            if (!string.IsNullOrWhiteSpace(flowOutput.Result))
            {
              sb.AppendLine("Result: " + flowOutput.Result);
            }
            if (!string.IsNullOrWhiteSpace(flowOutput.ReturnResult) && (flowOutput.ReturnResult != flowOutput.Result))
            {
              sb.AppendLine("returnResult: " + flowOutput.ReturnResult);
            }
            if (!string.IsNullOrWhiteSpace(flowOutput.Error) && (flowOutput.Error != flowOutput.Result))
            {
              sb.AppendLine("error: " + flowOutput.Error);
            }
            if (!string.IsNullOrWhiteSpace(flowOutput.Exception) && (flowOutput.Exception != flowOutput.Result) && (flowOutput.Exception != flowOutput.Error))
            {
              sb.AppendLine("exception: " + flowOutput.Exception);
            }
          }
          // List all results
          var otherFlowOutputs = flowOutput.GetItemsExceptResultsAndErrors();
          // The remaining outputs come from GetItemsExceptResultsAndErrors. Blank values are
          // skipped and the rest are sorted by key, so the same outputs always produce the same
          // text.
          foreach (KeyValuePair<string, string> item in otherFlowOutputs.Where(i => !string.IsNullOrWhiteSpace(i.Value)).OrderBy(i => i.Key))
          {
            sb.AppendLine(item.Key + ": " + item.Value);
          }
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// A null summary counts as Error. For example, type "FAILURE" with status "COMPLETED" gives
    /// Error, type null with status "PAUSED" gives Running, and type "RESOLVED" gives Executed
    /// whatever the status is.
    /// </summary>
    internal static RemoteJobStatus ToRemoteJobStatus(ExecutionSummary summary)
    {
      if (summary == null)
      {
        return RemoteJobStatus.Error;
      }
      if (summary.ResultStatusType != null)
      {
        switch (summary.ResultStatusType)
        {
          case "RESOLVED":
            {
              return RemoteJobStatus.Executed;
            }
          case "ERROR":
            {
              return RemoteJobStatus.Error;
            }
          case "FAILURE":
            {
              return RemoteJobStatus.Error;
            }
          default:
            break;
        }
      }
      // A known ResultStatusType decides the outcome before Status is looked at, so a RESOLVED
      // result counts as Executed even when Status is still set. An unknown or null type falls
      // through to the Status switch. Both switches compare case-sensitively, so lowercase values
      // reach the defaults.
      switch (summary.Status)
      {
        case "COMPLETED":
          {
            return RemoteJobStatus.Executed;
          }
        case "FAILURE":
          {
            return RemoteJobStatus.Error;
          }
        // A paused flow still counts as running, so the job keeps being polled until it resumes
        // and ends.
        case "PAUSED":
          {
            return RemoteJobStatus.Running;
          }
        case "RESUMED":
          {
            return RemoteJobStatus.Running;
          }
        default:
          // Any unrecognised or null Status is reported as Running, so the job keeps being
          // polled and never settles to an end state from this mapping alone.
          return RemoteJobStatus.Running;
      }
    }
    /// <summary>
    /// Counts seconds from the Unix epoch, giving a DateTime whose Kind is Unspecified. For
    /// example, 1000000 gives 11 days, 13:46:40 after the epoch. This overload always returns a
    /// value, even though the return type is nullable.
    /// </summary>
    internal static DateTime? UnixDateToDateTime(long nTimestamp)
    {
      return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(nTimestamp);
    }

    /// <summary>
    /// Blank input gives null. Parse failures, such as non-digits or overflow, and out-of-range
    /// results from the long overload are all caught inside the try and also give null, so this
    /// method never throws.
    /// </summary>
    internal static DateTime? UnixDateToDateTime(string strTimestamp)
    {
      if (string.IsNullOrWhiteSpace(strTimestamp))
      {
        return null;
      }
      try
      {
        long nTimestamp = Convert.ToInt64(strTimestamp);
        return UnixDateToDateTime(nTimestamp);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Looks at the HTTP status first, and checks the transport status only when there is no HTTP
    /// response. Each case pairs a ServiceConnectorStatus with one code for initialization and
    /// another for later calls. For example, a 401 gives ErrorAuthentication with 20181 during
    /// Initialize and 20162 elsewhere. A 403 shares those codes but carries ErrorForbidden.
    /// </summary>
    protected ServiceConnectorException ToServiceConnectorException(WebException exWeb, string strError, bool bIsInitialization = false)
    {
      HttpWebResponse exResponse = exWeb.Response as HttpWebResponse;
      if (exResponse != null)
      {
        switch (exResponse.StatusCode)
        {
          case HttpStatusCode.Unauthorized:
            {
              string strArgs = string.Format("{0} The user '{1}' could not be authenticated.", strError, Settings.Username);
              return new ServiceConnectorException(strArgs, ServiceConnectorStatus.ErrorAuthentication, bIsInitialization ? 20181 : 20162, exWeb);
            }
          case HttpStatusCode.Forbidden:
            {
              string strArgs = string.Format("{0} The user '{1}' is not allowed to access the web service.", strError, Settings.Username);
              return new ServiceConnectorException(strArgs, ServiceConnectorStatus.ErrorForbidden, bIsInitialization ? 20181 : 20162, exWeb);
            }
          case HttpStatusCode.NotFound:
            {
              string strArgs = string.Format("{0} No valid endpoint found at '{1}'.", strError, Settings.WebserviceUrl);
              return new ServiceConnectorException(strArgs, ServiceConnectorStatus.ErrorNotFound, bIsInitialization ? 20186 : 20163, exWeb);
            }
          default:
            {
              // Other HTTP codes are reported with both number and name, for example "HTTP Status:
              // 500 (InternalServerError)", together with the server's description.
              string strArgs = string.Format("{0} | HTTP Status: {1} ({2}) | Response: {3} ", strError, (int)exResponse.StatusCode, exResponse.StatusCode, exResponse.StatusDescription);
              return new ServiceConnectorException(strArgs, ServiceConnectorStatus.ErrorConnection, bIsInitialization ? 20180 : 20161, exWeb);
            }
        }
      }
      // Without an HTTP response, a name-resolution failure is reported like a 404 (ErrorNotFound,
      // 20186/20163). A timeout gets ErrorTimeout, and every other transport status becomes
      // ErrorConnection.
      switch (exWeb.Status)
      {
        case WebExceptionStatus.NameResolutionFailure:
          {
            string strArgs = string.Format("{0} | Status: {1}", strError, exWeb.Status);
            return new ServiceConnectorException(strArgs, ServiceConnectorStatus.ErrorNotFound, bIsInitialization ? 20186 : 20163, exWeb);
          }
        case WebExceptionStatus.Timeout:
          {
            string strArgs = string.Format("{0} A timeout occured. | Status: {1}", strError, exWeb.Status);
            return new ServiceConnectorException(strArgs, ServiceConnectorStatus.ErrorTimeout, bIsInitialization ? 20185 : 20164, exWeb);
          }
        default:
          {
            string strArgs = string.Format("{0} | Status: {1}", strError, exWeb.Status);
            return new ServiceConnectorException(strArgs, ServiceConnectorStatus.ErrorConnection, bIsInitialization ? 20180 : 20161, exWeb);
          }
      }
    }
    #endregion Private or internal methods
  }
}
