/*
 * Runs the OPC connector as a Windows service and holds the helpers it shares. Main first gives
 * the command-line arguments to WindowsService. If that reports an install action, Main exits;
 * otherwise it sets the connector's main module, name and start type on the WindowsService
 * instance and hands it to ServiceBase.Run. OpcExceptionHelper turns exceptions into one log entry
 * on the main module's logger, adding OPC result details when a ResultIDException is involved.
 * EventParameters groups an OpcServiceClassic's database parameter value rows by parameter name
 * and keeps the previous grouping. Config reads appSettings on every access, where flags count as
 * true only for the exact text "1".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Reflection;
using Evtaria.Common.ExceptionHandling;
using System.Data.SqlClient;
using Evtaria.Common.Collections;
using Evtaria.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using Evtaria.Modules.OPCConnector.OpcInterfaces;

namespace Evtaria.Modules
{
	internal static class Program
	{
		/// <summary>
		/// Main entry point für das OPCConnector-Programm.
		/// </summary>
		static int Main(string[] args)
		{
			// Errors from handling install arguments go to stderr with the stack trace, and the
			// process returns -1 before any service setup.
			try
			{
				// A true result means the arguments asked for an action that was already carried
				// out, so the service itself is not run.
				if (WindowsService.ServiceInstallActionByParams(args)) return 0;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				Console.Error.WriteLine(ex.StackTrace);
				return -1;
			}

			WindowsService workerService = WindowsService.GetInstance();
			// Main module, service name and asynchronous start type are all set before the service
			// is passed to ServiceBase.Run, which blocks until the service stops.
			workerService.MainModule = (MainModule)OPCConnector.OPCConnectorMainModule.MainModule;
			workerService.ServiceName = OPCConnector.StringTable.SERVICE_NAME;
			workerService.StartType = WindowsService.ServiceStartType.Asynchron;

			ServiceBase[] ServicesToRun = { WindowsService.GetInstance() };

			// Dienste starten
			ServiceBase.Run(ServicesToRun);

			// Reached only after ServiceBase.Run returns, i.e. once the hosted service has
			// stopped.
			return 0;
		}
	}
}

namespace Evtaria.Modules.OPCConnector
{
    /// <summary>
    /// Routes Trace output to whatever subscribes to WriteEvent; with no subscriber the text is
    /// dropped.
    /// </summary>
    public class CustomTraceListener : System.Diagnostics.TraceListener
    {
        public delegate void WriteDelegate(string strMessage);
        public event WriteDelegate WriteEvent;

        public override void Write(string message)
        {
			if (WriteEvent != null)
                WriteEvent(message);
        }

        public override void WriteLine(string message)
        {
			if (WriteEvent != null)
            {
                // WriteLine appends CRLF itself, so subscribers receive both forms through the
                // same event and must not add a line break again.
                WriteEvent(message + "\r\n");
            }
        }
    }

    public class OpcExceptionHelper
    {
        #region common

        /// <summary>
        /// The logger is looked up through the static main module on every use, so these helpers
        /// can only log once that module exists.
        /// </summary>
        private static Evtaria.Common.Logging.CTraceLogger Logger
        {
            get
            {
                return ((MainModule)OPCConnectorMainModule.MainModule).Logger;
            }
        }

        /// <summary>
        /// Tries getting OPC result information from exception.
        /// Returns OPC result information string.
        /// </summary>
        private static string GetOpcResultExceptionInfo(Opc.Server server, Exception ex)
        {
            // An empty string tells HandleOpcException there is no OPC detail, so it logs without
            // the "Opc Result Info" section.
            if (ex == null || server == null)
                return string.Empty;

            // Only a ResultIDException at the top level or as the direct inner exception
            // qualifies; one nested deeper is not found.
            if (!(ex is Opc.ResultIDException) &&
                (ex.InnerException == null || !(ex.InnerException is Opc.ResultIDException)))
            {
                return string.Empty;
            }
            try
            {
                // When the inner exception carries the result, it is used even if the outer one is
                // also a ResultIDException.
                if (ex.InnerException != null && ex.InnerException is Opc.ResultIDException)
                    ex = ex.InnerException;

                Opc.ResultIDException exception = ex as Opc.ResultIDException;
                StringBuilder sbResultInfo = new StringBuilder();
                sbResultInfo.Append("Result info: ");
                sbResultInfo.Append("Code - ");
                sbResultInfo.Append(exception.Result.Code);
                sbResultInfo.Append("; ");
                sbResultInfo.Append("Name - ");
                sbResultInfo.Append(exception.Result.Name.ToString());
                sbResultInfo.Append("; ");
                // The error text needs extra calls to the server; if they fail, the failure is
                // swallowed so the code and name are still reported.
                try
                {
                    string strLocale = string.Empty;
                    strLocale = server.GetLocale();
					sbResultInfo.Append("ErrorText - ");
					sbResultInfo.Append(server.GetErrorText(strLocale, exception.Result));
                }
                catch
                {
                }
                // Produces text such as "Result info: Code - <code>; Name - <name>; ErrorText -
                // <text>".
                return sbResultInfo.ToString();
            }
            catch
            {
                // Any failure while reading the result yields no OPC detail rather than an
                // exception from the logging path.
                return string.Empty;
            }
        }

        /// <summary>
        /// Unwraps the OpcServer wrapper; a null wrapper passes a null server, which suppresses the
        /// OPC result lookup.
        /// </summary>
        public static void HandleOpcException(OpcServer server, Exception ex)
        {
			HandleOpcException(null, server != null ? server.Server : null, ex);
        }

        public static void HandleOpcException(Opc.Server server, Exception ex)
        {
            HandleOpcException(null, server, ex);
        }

        public static void HandleOpcException(string strAdditionalInfo, Opc.Server server, Exception ex)
        {
            if (ex == null)
                return;

            // A missing prefix is replaced so every entry starts with a label.
            if (string.IsNullOrEmpty(strAdditionalInfo))
                strAdditionalInfo = "Exception: ";

            string strExceptionString;
            // At DEBUG level the full exception text is logged; at any other level only the
            // message plus the first stack line, keeping entries short.
            if (Logger.LoggingLevel == Evtaria.Common.Logging.CTraceLogger.ELoggingLevel.DEBUG)
                strExceptionString = Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(ex);
            else
            {
                string strTemp = ex.StackTrace;
                // Example: a stack of "at A.B()\r\nat C.D()" is cut to "at A.B()", so only the
                // innermost frame is logged.
                int nNewLineIndex = strTemp.IndexOfAny(new char[] { '\r', '\n' });
                if (nNewLineIndex != -1)
                    strTemp = strTemp.Substring(0, nNewLineIndex);
                strExceptionString = ex.Message + " " + strTemp;
            }
            // When OPC detail exists it goes on a second, tab-indented line of the same log entry.
            string strResult = GetOpcResultExceptionInfo(server, ex);
            if (!string.IsNullOrEmpty(strResult))
                Logger.LogErrorFormat("{0}{1}\r\n\tOpc Result Info: {2}", strAdditionalInfo, strExceptionString, strResult);
            else
                Logger.LogErrorFormat("{0}{1}", strAdditionalInfo, strExceptionString);
        }

        /// <summary>
        /// Same formatting as the overload above, but with no server it never adds OPC result
        /// information.
        /// </summary>
        public static void HandleOpcException(string strAdditionalInfo, Exception ex)
        {
            if (ex == null)
                return;

            if (string.IsNullOrEmpty(strAdditionalInfo))
                strAdditionalInfo = "Exception: ";

            string strExceptionString;
            if (Logger.LoggingLevel == Evtaria.Common.Logging.CTraceLogger.ELoggingLevel.DEBUG)
                strExceptionString = Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(ex);
            else
            {
                string strTemp = ex.StackTrace;
                int nNewLineIndex = strTemp.IndexOfAny(new char[] { '\r', '\n' });
                if (nNewLineIndex != -1)
                    strTemp = strTemp.Substring(0, nNewLineIndex);
                strExceptionString = ex.Message + " " + strTemp;
            }
             Logger.LogErrorFormat("{0}{1}", strAdditionalInfo, strExceptionString);
        }

        #endregion
    }

	public class EventParameters
	{
		/// <summary>
		/// Pairs a parameter's definition row with one of its value rows from the event provider
		/// tables.
		/// </summary>
		public class DbEventParameter
		{
			public EventProviderData.EventParametersRow ParameterDefinition { get; set; }
			public EventProviderData.EventParameterValuesRow ParameterValue { get; set; }
		}
		public class ConditionalValue
		{
			public Evtaria.Xml.Xsl.XslCondition.ConditionType ConditionType { get; set; }
			public string Value { get; set; }
		}

		public const string CLIENTHANDLE = "ClientHandle";
		public const string QUALITY = "Quality";
		public const string QUALITY_QUALITYBITS = "Quality.QualityBits";
		public const string QUALITY_LIMITBITS = "Quality.LimitBits";
		public const string QUALITY_VENDORBITS = "Quality.VendorBits";
		public const string SOURCE = "Source";
		public const string AREA = "Area";
		public const string EVENTTYPE = "EventType";
		public const string EVENTCATEGORY = "EventCategory";
		public const string SEVERITY = "Severity";
		public const string LOW_SEVERITY = "LowSeverity";
		public const string HIGH_SEVERITY = "HighSeverity";
		public const string MESSAGE = "Message";
		public const string ACTORID = "ActorID";
		public const string CONDITIONNAME = "ConditionName";
		public const string SUBCONDITIONNAME = "SubConditionName";
		public const string CHANGEMASK = "ChangeMask";
		public const string NEWSTATE = "NewState";
		public const string CONDITIONQUALITY = "ConditionQuality";
		public const string ACKREQUIRED = "AckRequired";
		public const string ACTIVETIME = "ActiveTime";
		public const string COOKIE = "Cookie";
		public const string ATTRIBUTE = "Attribute";
		public const string AUTOACK = "AutoAcknowledged";
		public const string REFRESH = "Refresh";
		public const string LAST_REFRESH = "LastRefresh";
		public const string NAME = "Name";
		public const string ITEMNAME = "ItemName";
		public const string ITEMPATH = "ItemPath";
		public const string KEY = "Key";
		public const string VALUE = "Value";
		public const string SERVERHANDLE = "ServerHandle";
		public const string RESULTID_CODE = "ResultID.Code";
		public const string RESULTID_NAME = "ResultID.Name";
		public const string RESULTID_FAILED = "ResultID.Failed";
		public const string RESULTID_SUCCEEDED = "ResultID.Succeeded";
		public const string DIAGNOSTICINFO = "DiagnosticInfo";
		/// <summary>
		/// These arrays repeat the constants' string values as literals, so renaming a constant
		/// above also requires changing the matching entry here.
		/// </summary>
		public static string[] DA_PARAMETERS = new string[] { "Name", "ItemName", "ItemPath", "Key", "Value", "ServerHandle", "ClientHandle", "ResultID.Code",
            "ResultID.Name", "ResultID.Failed", "ResultID.Succeeded", "DiagnosticInfo", "Quality", "Quality.LimitBits", "Quality.QualityBits", "Quality.VendorBits" };
		public static string[] AE_PARAMETERS = new string[] { "Source", "EventType", "EventCategory", "Severity", "Message", "ClientHandle",
            "ActorID", "ConditionName", "SubConditionName", "ChangeMask", "NewState", "ConditionQuality", "AckRequired", "ActiveTime", "Cookie",
            "Attribute", "Quality", "Quality.LimitBits", "Quality.QualityBits", "Quality.VendorBits", "AutoAcknowledged", "LowSeverity", "HighSeverity", "Area" };

		/// <summary>
		/// Holds the grouping from the call before the last SetEventParameterValues; it is null
		/// until that method has run twice.
		/// </summary>
		private Dictionary<string, List<DbEventParameter>> m_dictPreviousEventParameterValues;
		public Dictionary<string, List<DbEventParameter>> PreviousEventParameterValues { get { return m_dictPreviousEventParameterValues; } }

		/// <summary>
		/// Null until SetEventParameterValues first runs; until then GetUniqueConditionalValues
		/// returns an empty array.
		/// </summary>
		private Dictionary<string, List<DbEventParameter>> m_dictEventParameterValues;
		public Dictionary<string, List<DbEventParameter>> EventParameterValues { get { return m_dictEventParameterValues; } }

		private OpcServiceClassic OpcService { get; set; }

		public EventParameters(OpcServiceClassic OpcService)
		{
			// The service is required because SetEventParameterValues reads all its data from it.
			if (OpcService == null)
				throw new ArgumentNullException();

			this.OpcService = OpcService;
		}

		/// <summary>
		/// Liefert eindeutige Werte für einen bestimmten Parameter aus
		/// m_dictEventParameterValues (Parameterwert wurde im aktuellen Event geschickt)
		/// </summary>
		public ConditionalValue[] GetUniqueConditionalValues(string strParameterName)
		{
			// Returns one Equals condition per distinct trimmed value, in order of first
			// appearance; an unknown parameter name gives an empty array.
			List<ConditionalValue> listValues = new List<ConditionalValue>();

			if (m_dictEventParameterValues != null &&
				m_dictEventParameterValues.ContainsKey(strParameterName))
			{
				List<DbEventParameter> listEventParameterValues = m_dictEventParameterValues[strParameterName];
				foreach (DbEventParameter eventParameter in listEventParameterValues)
				{
					bool bDuplicate = false;
					foreach (ConditionalValue existing in listValues)
					{
						// Values are compared after trimming, ordinally and case-sensitively: " A"
						// and "A " merge into "A", while "a" stays separate.
						if (existing.Value.Equals(eventParameter.ParameterValue.Value.Trim()))
						{
							bDuplicate = true;
							break;
						}
					}
					if (bDuplicate)
						continue;

					string strValue = eventParameter.ParameterValue.Value.Trim();
					// Blank values are skipped after trimming, so no empty condition is produced.
					if (string.IsNullOrEmpty(strValue))
						continue;

					ConditionalValue condVal = new ConditionalValue();
					condVal.ConditionType = Xml.Xsl.XslCondition.ConditionType.Equals;
					condVal.Value = strValue;

					listValues.Add(condVal);
				}
			}

			return listValues.ToArray();
		}

		/// <summary>
		/// Erstellt die Liste aller aktuellen Parameterwerte
		/// </summary>
		public void SetEventParameterValues(List<string> listParameters)
		{
			// Only one earlier grouping is kept; the one before it is discarded here.
			m_dictPreviousEventParameterValues = m_dictEventParameterValues;

			m_dictEventParameterValues = new Dictionary<string, List<DbEventParameter>>();

			// The value table is loaded on first need, using the connection string of the main
			// module reached through the service's SubService.
			if (OpcService.EventParameterValues == null)
				OpcService.SetEventParameterValues(((OPCConnectorMainModule)((SubService)OpcService.SubService).MainModule).DBConnectionString);

			EventProviderData.EventParameterValuesDataTable tbl = OpcService.EventParameterValues;
			foreach (EventProviderData.EventParameterValuesRow row in tbl)
			{
				// A row is skipped if its ParameterID has no definition, the definition has no
				// name, or the name was not requested.
				EventProviderData.EventParametersRow parameter = OpcService.EventParameters.FindByID(row.ParameterID);
				if (parameter == null)
					continue;

				if (string.IsNullOrEmpty(parameter.Name))
					continue;

				if (!listParameters.Contains(parameter.Name))
					continue;

				DbEventParameter eventParameterValue = new DbEventParameter();
				eventParameterValue.ParameterDefinition = parameter;
				eventParameterValue.ParameterValue = row;

				List<DbEventParameter> listEventParameterValues;
				// Rows are grouped by parameter name, so several values of one parameter collect
				// in one list in table order.
				if (m_dictEventParameterValues.ContainsKey(parameter.Name))
				{
					listEventParameterValues = m_dictEventParameterValues[parameter.Name];
				}
				else
				{
					listEventParameterValues = new List<DbEventParameter>();
					m_dictEventParameterValues.Add(parameter.Name, listEventParameterValues);
				}

				listEventParameterValues.Add(eventParameterValue);
			}
		}
    }

    public class OpcConnectorRejectedException : ModuleException
    {
        public OpcConnectorRejectedException()
            : base() { }

        public OpcConnectorRejectedException(string strMessage, Exception innterException)
            : base(strMessage, innterException)
        {
            // Source gets the name of the running method, which inside a constructor is ".ctor";
            // the parameterless constructor leaves Source unchanged.
            Source = MethodInfo.GetCurrentMethod().Name;
        }
    }

    public class OpcConnectorException : ModuleException
    {
		public OpcConnectorException()
			: base() { }

        public OpcConnectorException(string strMessage, Exception innterException)
            : base(strMessage, innterException)
        {
            // As in OpcConnectorRejectedException, Source becomes ".ctor" here, not the name of
            // the throwing method.
            Source = MethodInfo.GetCurrentMethod().Name;
        }
    }
	
	/// <summary>
	/// Every property reads configuration again on each access, so nothing is cached, and a missing
	/// key counts as off.
	/// </summary>
	public class Config
	{
		/// <summary>
		/// DA 2.04 and later
		/// 0: DA 1.04 and 2.04/3.00/NetFx (Default)
		/// 1: DA 2.04 and 3.00/NetFx Only
		/// </summary>
		public static bool UseDaV2Interface
		{
            // Example: "1" gives true, while "true", "yes" or a missing key give false.
            get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["UseDA_V2"])); }
		}

		public static bool LogServerInfoOnConnect
		{
			get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["LogServerInfoOnConnect"])); }
		}

		/// <summary>
		/// 0: Full browsing to resolve the full name of a Item Identifier (Default)
		/// 1: Simple browsing (works only for ProgID and ClassID based servers)
		/// </summary>
		public static bool UseSimpleBrowsing
		{
			get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["UseSimpleBrowsing"])); }
		}

		/// <summary>
		/// 0: Do not browse DA server (Default)
		/// 1: Browse DA server
		/// </summary>
		public static bool BrowseDAServer
		{
			get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["BrowseDAServer"])); }
		}

		public static bool LogFoundDAItems
		{
			get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["LogFoundDAItems"])); }
		}

		public static bool LogFoundAEItems
		{
			get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["LogFoundAEItems"])); }
		}

		public static int MaxItemsToBrowseAtATime
		{
            get
            {
                int maxItems;
                // A missing or non-numeric setting leaves maxItems at 0, which is what TryParse
                // sets on failure.
                int.TryParse(System.Configuration.ConfigurationManager.AppSettings["MaxItemsToBrowseAtATime"], out maxItems);
                return maxItems;
            }
		}

		public static bool SaveMessagesToFolder
		{
			get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["SaveMessagesToFolder"])); }
		}

		public static string MessageFolder
		{
			// String settings are returned unchanged and are null when the key is missing.
			get { return (System.Configuration.ConfigurationManager.AppSettings["MessageFolder"]); }
		}

		public static bool DoAutoAcknowledgment
		{
			get { return ("1".Equals(System.Configuration.ConfigurationManager.AppSettings["DoAutoAcknowledgment"])); }
		}

		public static string AutoAcknowledgmentResolvedBy
		{
			get { return (System.Configuration.ConfigurationManager.AppSettings["AutoAcknowledgmentResolvedBy"]); }
		}
	}
}
