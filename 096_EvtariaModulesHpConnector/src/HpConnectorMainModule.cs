/*
 * Main module of the connector service: the constructor sets queue names, message limits and the
 * communicator, captures the UI culture and registers itself as the shared instance. Command
 * messages are matched against a single command name. A match raises OnEventParametersChanged and
 * replies "executed", any other name replies "rejected", and an exception replies "failed". The
 * config and log files are located beside the executing assembly.
 */
using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Threading;

using Evtaria.Modules;
using Evtaria.Modules.Communication;
using Evtaria.Xml;

namespace Evtaria.Modules.HpConnector
{
    public class HpConnectorMainModule : MainModule
    {
        internal delegate void EventParametersChanged();
        /// <summary>
        /// Raised with no arguments when an event-parameter update command arrives, so subscribers
        /// must reload the values themselves.
        /// </summary>
        internal event EventParametersChanged? OnEventParametersChanged;

        private static HpConnectorMainModule? _instance;
        private readonly CultureInfo _cultureInfo;

        //necessary for things to work!!!!
        public HpConnectorMainModule() : base(true)
        {
            m_strMSMQName = "mmhpomconnector";
            m_strMSMQHost = ".";

            //config queue
            m_strMSMQConfigName = "mmhpomconnector-cfg";
            m_strMSMQConfigHost = ".";

            m_nMaxAllowedSubServices = -1;
            m_nMaxHandleMessagesAtOnce = 10;

            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
            ModuleCommunicator = new ModuleCommunicator2(this, true);
            // Read once here, and readonly, so CultureChanged later does not change what the
            // CultureInfo property returns.
            _cultureInfo = Thread.CurrentThread.CurrentUICulture;
            // Each construction overwrites the shared instance, so the most recently built module
            // is the one Instance returns.
            _instance = this;

            // This is process-wide and affects every ServicePointManager connection made
            // afterwards, not just this module's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
        }

        /// <summary>
        /// Builds a module lazily only if no constructor has run yet.
        /// </summary>
        public static HpConnectorMainModule Instance => _instance ?? (_instance = new HpConnectorMainModule());

        public CultureInfo CultureInfo => _cultureInfo;

        protected override SubService GetNewSubService()
        {
            return new HpConnectorSubService();
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);
            // Runs after the base handler so resource lookups follow the new culture.
            StringTable.Culture = culture;
        }

        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            try
            {
                string? command = xmlMessage.GetNodeValue("mm_message/mm_command/@name");
                // The match ignores case, so a lower-case command name is also accepted.
                if (command is not null
                    && command.Equals(value: "EAEventParameterValueUpdated", comparisonType: StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.LogDebugFormat(StringTable.INFO_COMMAND_RECEIVED, "EAEventParameterValueUpdated");
                    // With no subscribers nothing runs, yet the command is still reported as
                    // executed.
                    OnEventParametersChanged?.Invoke();
                    Logger.LogDebugFormat(StringTable.INFO_COMMAND_EXECUTED, "EAEventParameterValueUpdated");
                    SendStatusMessage(xmlMessage, "executed", 0, StringTable.STATUS_EVENT_PARM_VALUES_UPDATED);
                }
                else
                {
                    // A missing command attribute is logged as an empty name.
                    Logger.LogDebugFormat(StringTable.INFO_COMMAND_REJECTED, command ?? string.Empty);
                    SendStatusMessage(xmlMessage, "rejected", 0, StringTable.STATUS_UNKNOWN_COMMAND);
                }
            }
            catch (Exception error)
            {
                Logger.LogDebug(StringTable.INFO_COMMAND_FAILED);
                // Catches failures from the handlers and from the status reply inside the try
                // block alike.
                SendStatusMessage(xmlMessage, "failed", 0, string.Format(provider: CultureInfo.CurrentCulture, format: StringTable.STATUS_EXCEPTION, error.Message));
            }
        }

        protected override string ConfigFilePath
        {
            get
            {
                string location = Assembly.GetExecutingAssembly().Location;
                // For "C:\svc\mod.dll" the last backslash is at 6, so pos is 7 and the result is
                // "C:\svc\HpConnector.xml". With no backslash pos is 0 and only the file name
                // remains.
                int pos = location.LastIndexOf(value: "\\") + 1;
                location = location.Substring(startIndex: 0, length: pos) + "HpConnector.xml";
                return (location);
            }
        }

        protected override string LogFilePath
        {
            get
            {
                string location = Assembly.GetExecutingAssembly().Location;
                int postion = location.LastIndexOf(value: "\\", comparisonType: StringComparison.InvariantCultureIgnoreCase) + 1;
                return (location.Substring(startIndex: 0, length: postion) + "HpConnector.log");
            }
        }

        public override string MMServiceName => "HPOMConnector";

        public override string NTServiceName => StringTable.SERVICE_NAME;

        public override ResourceManager ResourceManager => StringTable.ResourceManager;

        public override string LogFormat => "%I; %D; %T; %L; %C::%F(); %M\r\n";
    }
}
