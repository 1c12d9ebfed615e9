using System;
using System.Configuration;
using System.Web;
using Evtaria.Common.Logging;

namespace Evtaria.Web.Security.EnterpriseAlert
{
  /// <summary>
  /// A class derived from a standard .NET Exception which captures what caused
  /// the exception, when this exception was thrown.
  /// </summary>
  public class AuthenticationException : Exception
  {
    public AuthenticationErrorTypes ErrorType { get; private set; }
    public string Username  { get; private set;}

    public const string APP_CONFIG_ITEM_WEB_INTERFACAE_LOG_ENABLED = "WebInterfaceLoggingLevel";
    public const string EVENT_LOG_SOURCE = "message master";
    public const string EVENT_LOG_CATEGORY = "Web portal";
    /// <summary>
    /// The text is rebuilt from HttpContext.Current on every read, so it reflects the request
    /// active when Message is read, not when the exception was thrown.
    /// </summary>
    public override string Message
    {
      get
      {
        return this.GetMessage();
      }
    }

    /// <summary>
    /// Creates a new Exception.
    /// </summary>
    /// <param name="authErrorType">The error type of this Exception.</param>
    /// <param name="strUsername">The username for which this Exception was generated.</param>
    public AuthenticationException(AuthenticationErrorTypes authErrorType, string strUsername)
    {
      ErrorType = authErrorType;
      Username = strUsername;
    }

    /// <summary>
    /// Creates a new Exception.
    /// </summary>
    /// <param name="authErrorType">The error type of this Exception.</param>
    /// <param name="strUsername">The username for which this Exception was generated.</param>
    /// <param name="strMessage">The message of the Exception.</param>
    public AuthenticationException(AuthenticationErrorTypes authErrorType, string strUsername, string strMessage)
      : base(strMessage)
    {
      ErrorType = authErrorType;
      Username = strUsername;
    }

    /// <summary>
    /// Creates a new Exception.
    /// </summary>
    /// <param name="authErrorType">The error type of this Exception.</param>
    /// <param name="strUsername">The username for which this Exception was generated.</param>
    /// <param name="strMessage">The message of the Exception.</param>
    /// <param name="innerException">The inner exception.</param>
    public AuthenticationException(AuthenticationErrorTypes authErrorType, string strUsername, string strMessage, Exception innerException)
      : base(strMessage, innerException)
    {
      ErrorType = authErrorType;
      Username = strUsername;
    }

    /// <summary>
    /// Logs the exception with the trace logger framework.
    /// </summary>
    public void Log()
    {
      string configLogValue = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_WEB_INTERFACAE_LOG_ENABLED];
      // A missing or empty setting turns logging off completely, not just down to the Error level.
      if (configLogValue == null || configLogValue.Length == 0)
      {
        // no value found --> no logging
        return;
      }
      CTraceLogger.ELoggingLevel loggingLevel = CTraceLogger.ELoggingLevel.ERROR;
      try
      {
        // Enum.Parse is case-sensitive here and also accepts numeric strings.
        loggingLevel = (CTraceLogger.ELoggingLevel)Enum.Parse(typeof(CTraceLogger.ELoggingLevel), configLogValue);
      }
      catch (Exception)
      {
        // unacceptable value found --> log error level
        loggingLevel = CTraceLogger.ELoggingLevel.ERROR;
      }

      // get the application log path - calculate it dynamically , depending where the request comes from
      string logFilePath = HttpContext.Current.Application.Get("WEB_PORTAL_LOG_FILE_PATH") as string;

      // remove the filename itself from the file path
      if (String.IsNullOrEmpty(logFilePath))
      {
        // This fallback needs a live request, and it sits outside any try. Calling Log() with no
        // HttpContext therefore throws back to the caller.
        logFilePath = HttpContext.Current.Server.MapPath(HttpContext.Current.Request.FilePath);
        // This keeps the folder of the requested page. If the mapped path has no backslash,
        // LastIndexOf returns -1 and Substring throws.
        logFilePath = logFilePath.Substring(0, logFilePath.LastIndexOf("\\"));
        // The log goes to a Logs folder beside the page's folder. For example,
        // C:\site\Portal\Login.aspx becomes C:\site\Portal\..\Logs\Webportal.log.
        logFilePath = logFilePath + "\\..\\Logs\\Webportal.log";
      }

      this.Log(logFilePath, loggingLevel);
    }

    /// <summary>
    /// Logs the exception with the trace logger framework.
    /// </summary>
    /// <param name="strPath">The path of the log file.</param>
    /// <param name="loggingLevel">The logging level of the logger.</param>
    private void Log(string strPath, CTraceLogger.ELoggingLevel loggingLevel)
    {
      // Logging must never replace the original failure, so every error from the logger is
      // swallowed.
      try
      {
        // Logging
        CTraceLogger csLogger = new CTraceLogger();

        csLogger.EnableLogging = true;
        csLogger.EnableTrace = false;
        csLogger.EnableLogFileRotation = true;
        csLogger.LogFilePath = strPath;
        csLogger.LoggingLevel = loggingLevel;

        // build information string for the logging output
        string strLogMessage = this.GetMessage();
        csLogger.LogInfo(strLogMessage);
      }
      catch (Exception)
      {
        // Logging failed, but nothing can be done
      }
    }

    /// <summary>
    /// Gets the message that describes the causes for this excepion.
    /// </summary>
    /// <returns>The message containing causes for this exception.</returns>
    private string GetMessage()
    {
      string refURL = String.Empty, currentURL = String.Empty;

      // Outside a request, both addresses stay empty instead of throwing, so the message can still
      // be built.
      if (HttpContext.Current != null)
      {
        if (HttpContext.Current.Request != null &&
            HttpContext.Current.Request.Url != null)
        {
          currentURL = HttpContext.Current.Request.Url.ToString();
        }

        if (HttpContext.Current.Request != null &&
           HttpContext.Current.Request.UrlReferrer != null)
        {
          refURL = HttpContext.Current.Request.UrlReferrer.ToString();
        }
      }

      string authenticatedUser = "none";
      // The result is "none" unless the principal is an MMPrincipal with an identity and a
      // non-null name.
      if (HttpContext.Current != null && HttpContext.Current.User != null && HttpContext.Current.User is MMPrincipal)
      {
        MMPrincipal user = HttpContext.Current.User as MMPrincipal;
        if (user.MMIdentity != null)
        {
          authenticatedUser = user.MMIdentity.Name;
          if (authenticatedUser == null)
          {
            authenticatedUser = "none";
          }
        }
      }

      // This must use base.Message; using this.Message would call GetMessage again and recurse
      // without end. Without a supplied message, base.Message is the framework's default text.
      return String.Format("Authentication Failure: {0} User: {1}. Failure Type: {2}. " +
                          "Request URL: {3}. ReferrerURL: {4}. Logged-in user: {5}. ",
                          base.Message, this.Username == null ? "" : Username,
                          this.ErrorType.ToString(),
                          currentURL, refURL, authenticatedUser);
    }
  }
}
