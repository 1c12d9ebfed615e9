/*
 * Answers health checks with 200 or 503. It asks KernelInstanceDataManager for the system health
 * and then checks that module settings can be fetched. A static CurrentState, shared by every
 * request in the application domain, records the last reported state, so the configured healthy
 * and unhealthy scripts run only when the state changes, not on every check. Scripts run through
 * cmd.exe with a 20-second limit, and their output is logged at debug level. A database exception
 * is still reported as healthy, with an explanatory message.
 */
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Web;

/// <summary>
/// Summary description for HealthMonitor
/// </summary>
public class HealthMonitor : IHttpHandler
{

    /// <summary>
    /// Uninitialized is the default value, so the first check after start-up counts as a change and
    /// runs whichever script applies.
    /// </summary>
    private enum HealthStates
    {
        Uninitialized,
        Healthy,
        Unhealthy
    }

    /// <summary>
    /// Static, so the state persists across requests and handler instances for the life of the
    /// application domain.
    /// </summary>
    private static HealthStates CurrentState
    {
        get;
        set;
    }

    /// <summary>
    /// Logs only while the context has a cache. When an exception is passed, its formatted text is
    /// appended after the description.
    /// </summary>
    private void LogError(String strDescription, HttpContext context, Exception ex)
    {
        var logger = WebDiagnostics.Current.Logger;
        if (context.Cache != null)
        {
            if (ex != null)
            {
                logger.LogErrorFormat("{0}: {1}", strDescription, logger.FormatExceptionLogString(ex));
            }
            else
            {
                logger.LogErrorFormat("{0}", strDescription);
            }
        }
    }

    private void LogDebug(HttpContext context, String strText)
    {
        var logger = WebDiagnostics.Current.Logger;
        if (context.Cache != null)
        {
            logger.LogDebug(strText);
        }
    }

    /// <summary>
    /// Returns true whenever the script finishes within 20 seconds, whatever its exit code; the
    /// exit code and output are only logged. It returns false on timeout or on any exception while
    /// starting or running the script.
    /// </summary>
    private bool RunScript(HttpContext context, String strFileName)
    {
        try
        {
            var processStartInfo = new ProcessStartInfo
            {
                FileName = @"cmd.exe",
                Arguments = "/c \"" + strFileName + "\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            var process = new Process { StartInfo = processStartInfo };
            process.Start();
            // Both pipes are read asynchronously before waiting, so a script that writes a lot
            // cannot block on a full pipe buffer while this code waits for it to exit.
            var outputTask = process.StandardOutput.ReadToEndAsync();
            var errorTask = process.StandardError.ReadToEndAsync();

            const int processTimeoutMillis = 20000;
            if (!process.WaitForExit(processTimeoutMillis))
            {
                LogError("Timeout executing health script.", context, null);
                return false;
            }

            //write debug logs if script returns additional information
            var output = outputTask.Result;
            var error = errorTask.Result;
            var exitCode = process.ExitCode;
            LogDebug(context, String.Format("Process executed successfully: {0}. ExitCode: {1}. Output: {2}. Error: {3}.", strFileName, exitCode, output, error));
                    
            return true;
        }
        catch (Exception ex)
        {
            LogError("Health process script error", context, ex);
            return false;
        }
    }

    /// <summary>
    /// The response is always set to 503 with the given message; the log entry is written only when
    /// an exception is supplied, and then the separate log message is preferred when given. The
    /// unhealthy script runs only on a change of state. If scripts are disabled or none is
    /// configured, CurrentState is left unchanged.
    /// </summary>
    private void SetStatusServiceUnhealthy(HttpContext context, String strErrorMessage, String strExErrorMessage, Exception exUnhealthy)
    {
        if (exUnhealthy != null)
        {
            String strLogMessage = (((strExErrorMessage != null) ? strExErrorMessage : strErrorMessage));
            LogError(strLogMessage, context, exUnhealthy);
        }

        context.Response.StatusCode = (int)System.Net.HttpStatusCode.ServiceUnavailable;
        context.Response.StatusDescription = strErrorMessage;

        if (CurrentState != HealthStates.Unhealthy && ApplicationSettings.HealthMonitorRunScriptEnabled 
            && !String.IsNullOrEmpty(ApplicationSettings.HealthMonitorUnhealthyScriptFile)
        )
        {
            RunScript(context, ApplicationSettings.HealthMonitorUnhealthyScriptFile);
            // The state becomes Unhealthy even when the script fails, so a failed script is not
            // retried on later checks.
            CurrentState = HealthStates.Unhealthy;
        }
    }

    /// <summary>
    /// Acts only on a change to healthy with the script feature enabled and a healthy script
    /// configured. Otherwise the status code is left at its default and the message is not applied.
    /// When the healthy script fails, the service is reported unhealthy and the unhealthy script
    /// runs instead.
    /// </summary>
    private void SetStatusServiceHealthy(HttpContext context, String strStatusMessage)
    {
        if (CurrentState != HealthStates.Healthy && ApplicationSettings.HealthMonitorRunScriptEnabled 
            && !String.IsNullOrEmpty(ApplicationSettings.HealthMonitorHealthyScriptFile)
        )
        {
            if (RunScript(context, ApplicationSettings.HealthMonitorHealthyScriptFile))
            {
                CurrentState = HealthStates.Healthy;
                context.Response.StatusCode = (int)System.Net.HttpStatusCode.OK;
                if (!String.IsNullOrEmpty(strStatusMessage))
                {
                    context.Response.StatusDescription = strStatusMessage;
                }
            }
            else //execute the counterpart script
            {
                CurrentState = HealthStates.Unhealthy;
                context.Response.StatusCode = (int)System.Net.HttpStatusCode.ServiceUnavailable;
                context.Response.StatusDescription = "Error marking service as unhealthy. The health script could not be executed.";
                
                RunScript(context, ApplicationSettings.HealthMonitorUnhealthyScriptFile);
            }
        }
    }


    #region IHttpHandler implementation

    /// <summary>
    /// Checks the kernel services first and the module settings second; the first failure returns a
    /// 503 and skips the remaining checks.
    /// </summary>
    public void ProcessRequest(HttpContext context)
    {
        try
        {
            WebDiagnostics.Current.Logger.LogDebug("Health check request.");

            var checkSystemHealthResults = KernelInstanceDataManager.CheckSystemHealth();
            if (checkSystemHealthResults != KernelInstanceDataManager.SystemHeathCheckResults.OK)
            {
                SetStatusServiceUnhealthy(context, "One or more Enterprise Alert services are not available. Result: " + checkSystemHealthResults.ToString(), null, null);
                return;
            }

            if (ComponentManagerProxy.Instance.GetModuleSettings() == null)
            {
                SetStatusServiceUnhealthy(context, "The Web portal is unable to contact the Enterprise Alert server. ", null, null);
                return;
            }

            SetStatusServiceHealthy(context, "OK");
            context.Response.Write(@"OK.");
        }
        catch (DbException)
        {
            SetStatusServiceHealthy(context, "A database connectivity error occurred. Please refer to the Web portal logs for more information.");
            context.Response.Write(@"OK, but a database connectivity error occurred. Please refer to the Web portal logs for more information.");
        }
        catch (Exception ex)
        {
            // Any other exception is logged with its details and reported as unhealthy.
            SetStatusServiceUnhealthy(context, "An internal error occurred. Please refer to the Web portal logs for more information.", "Health monitory general error", ex);
        }
    }

    /// <summary>
    /// Returning false means a new handler instance serves each request.
    /// </summary>
    public bool IsReusable
    {
        get { return false; }
    }

    #endregion
}
