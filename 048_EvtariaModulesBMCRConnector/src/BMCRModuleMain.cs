/*
 * Runs the connector module as a single lazily created instance whose constructor fixes the
 * message queue names and limits. During configuration it reads the semicolon-separated query date
 * formats, which sub-services later pass to their connections. The localized configuration message
 * puts an auto-detect keyword at the front of that list. Module settings can supply the database
 * connection. An ImportRemoteActions command runs on a thread of its own and imports action
 * definitions for every registered job executor, then answers with the names that succeeded and
 * failed; other commands go to the base class.
 */
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using Evtaria.Modules;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;

namespace Evtaria.Modules.BMCRConnector
{
	public class BMCRModuleMain : ConnectorModuleMain
	{
		#region variables

		/// <summary>
		/// Each ImportRemoteActions command gets a new thread, so this lock makes overlapping
		/// imports run one after another instead of at the same time.
		/// </summary>
		private object m_objHandleCommandMessageLock = new object();
		/// <summary>
		/// Set on first read of Instance; the private constructor leaves Instance as the only way
		/// to get the module.
		/// </summary>
		private static BMCRModuleMain m_Instance = null;

		#endregion

		#region constructor
		private BMCRModuleMain() : base(true)
		{
			string sMSMQName = "mmbmcremedyconnector";
			m_strMSMQName = sMSMQName;
			m_strMSMQHost = ".";
			// The configuration queue takes the main queue name plus "-cfg", giving
			// "mmbmcremedyconnector-cfg"; "." is the MSMQ name for the local machine.
			m_strMSMQConfigName = sMSMQName + "-cfg";
			m_strMSMQConfigHost = ".";

			m_nMaxAllowedSubServices = -1;
			m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
			m_nMaxHandleMessagesAtOnce = 10;

			// Data access logs through the module's logger.
			BaseDataManager.Logger = Logger;
		}
		#endregion
		#region properties

		public override bool JobAndActionManagerEnabled => true;

        public static BMCRModuleMain Instance
        {
            get { return m_Instance ?? (m_Instance = new BMCRModuleMain()); }
        }


        public override string MMServiceName => "BMCRConnector";

        public override string NTServiceName
        {
            get { return Resources.StringTable.SERVICE_NAME; }
        }

        public override ResourceManager ResourceManager
        {
            get { return Resources.StringTable.ResourceManager; }
        }



		#endregion

		/// <summary>
		/// The value is left alone when it is null or already contains "Auto" in any case. For
		/// example, "dd.MM.yyyy" becomes "&lt;localized keyword&gt;;dd.MM.yyyy", and the keyword is
		/// also stored as the parameter's default.
		/// </summary>
		protected override CXMLMessage MakeLocalizedConfigurationMessage(CXMLMessage xmlMessage, CultureInfo cultureInfo)
		{
			CXMLMessage modifiedXmlMessage = base.MakeLocalizedConfigurationMessage(xmlMessage, cultureInfo);

			string queryDateFormat = modifiedXmlMessage.GetConfigListParamValues("BMCRConnector", "QueryDateFormat");
			if (queryDateFormat != null && queryDateFormat.IndexOf("Auto", StringComparison.InvariantCultureIgnoreCase) < 0)
			{
				string autoKeyword = ResourceManagerConfigParams.GetString("QUERY_FORMAT_AUTO_DETECT", cultureInfo);
				queryDateFormat = queryDateFormat.Insert(0, autoKeyword + ";");
				modifiedXmlMessage.PutConfigListParamValues("BMCRConnector", "QueryDateFormat", queryDateFormat);
				modifiedXmlMessage.PutConfigListParamAttribute("BMCRConnector", "QueryDateFormat", "default", autoKeyword);
			}
			return modifiedXmlMessage;
		}

		public string[] AutoDetectQueryDateFormats { get; private set; }
		protected override string ConfigFilePath => Path.Combine(BaseDirectory, "BMCRConnector.xml");

		protected override bool BeforeConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
		{
			// Empty entries are dropped, so "A;;B" gives ["A","B"]; a missing parameter gives an
			// empty array and never null.
			AutoDetectQueryDateFormats = xmlMessage.GetConfigListParamValues(MMServiceName, "QueryDateFormat")?.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries) ?? new string[0];
			return base.BeforeConfigureService(xmlMessage, bServiceStart);
		}

		protected override void CultureChanged(CultureInfo culture)
		{
			Resources.StringTable.Culture = culture;
            base.CultureChanged(culture);
		}

		protected override SubService GetNewSubService()
		{
			return new BMCRSubService();
		}

		protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
		{
			// If the base rejects the settings, the database connection is not touched.
			if (!base.OnNewModuleSettings(moduleSettings))
			{
				return false;
			}

			// A null or empty connection string keeps whatever connection was set before.
			if (!string.IsNullOrEmpty(moduleSettings.DBConnectionString))
			{
				BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);
				Logger.LogInfo("Received database connection settings.");
			}

			return true;
		}

		protected override void HandleCommandMessage(CXMLMessage xmlMessage)
		{
			if (xmlMessage.GetCommandName() == "ImportRemoteActions")
			{
				// The import runs off the calling thread, so this handler returns at once.
				Thread thread = new Thread(new ParameterizedThreadStart(DoHandleCommandMessage));
				thread.Start(xmlMessage);
			}
			else
			{
				base.HandleCommandMessage(xmlMessage);
			}
		}

		private void DoHandleCommandMessage(object objXmlMessage)
		{
			lock (m_objHandleCommandMessageLock)
			{
				CXMLMessage commandMessage = objXmlMessage as CXMLMessage;
				Logger.LogInfo(this, "HandleCommandMessage", "", "Handle Command {0}", new object[] { "ImportRemoteActions" });
				try
				{
					var jobExecutors = JobAndActionManager.GetRegisteredJobExecutors<JobExecutor>();

					var successfulImports = new List<string>();
					var failedImports = new List<string>();
					// Each executor is imported on its own, so one failure is logged and recorded
					// without stopping the rest.
					foreach (IJobExecutor je in jobExecutors)
					{
						try
						{
							JobAndActionManager.ImportActionDefinitions(je);
							successfulImports.Add((je as JobExecutor).Name);
						}
						catch (Exception ex)
						{
							failedImports.Add((je as JobExecutor).Name);
							Logger.LogError(this, "HandleCommandMessage", "", "Error importing Action Definitions for {0}.", new object[] { je.Name });
							HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
						}
					}

					// The response is built from the request's header index and service fields and
					// replaces the request object.
					commandMessage = CXMLMessage.CreateCommandMessage(
							commandMessage.GetNodeIntValue("mm_message/mm_header/@index"),
							commandMessage.GetNodeValue("mm_message/mm_header/@service_to"),
							commandMessage.GetNodeValue("mm_message/mm_header/@service_from"),
							"ImportRemoteActionsResponse"
						);
					// Names are joined with ';', giving an empty string when a list is empty.
					commandMessage.PutCommandParameter("ImportForServicesSuccess", String.Join(";", successfulImports.ToArray()));
					commandMessage.PutCommandParameter("ImportForServiceFailed", String.Join(";", failedImports.ToArray()));
					SendMessage(commandMessage);

					Logger.LogInfo(this, "HandleCommandMessage", "", "Command {0} executed. Import success for {1}, failed for {2}.", new object[] { "ImportRemoteActions", String.Join(", ", successfulImports.ToArray()), String.Join(", ", failedImports.ToArray()) });
				}
				catch (Exception ex)
				{
					Logger.LogError(this, "HandleCommandMessage", "", "Error executing Command {0}.", new object[] { "ImportRemoteActions" });
					HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
					SendStatusMessage(commandMessage, "error", -1, ex.Message);
				}
			}
		}
	}
}
