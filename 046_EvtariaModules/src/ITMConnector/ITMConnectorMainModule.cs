/*
 * Hosts the ITM connector inside the Evtaria module framework: it fixes the config and log file
 * paths, the message queue names and the communicator, and the base class calls its overrides. A
 * single lazily created instance is handed to the Windows service or the test harness as their
 * main module. New module settings pass the database connection string to the data layer. Command
 * messages are answered with status messages: only EAEventParameterValueUpdated is accepted.
 * Culture changes are pushed to StringTable and stored in the CultureInfo property. Sub-services
 * are created as ITMConnectorSubService.
 */
using System;
using Evtaria.Modules.ITMConnector.Core;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;

namespace Evtaria.Modules.ITMConnector
{
    /// <summary>
    /// Represents the ITM connector main module.
    /// </summary>
    public sealed class ITMConnectorMainModule : MainModule
    {
        #region Fields

        /// <summary>
        /// Starts as the thread's UI culture at construction and is replaced each time
        /// CultureChanged runs.
        /// </summary>
        private CultureInfo m_cultureInfo;

        /// <summary>
        /// Backing field for Instance; it stays null until the first read of that property.
        /// </summary>
        private static ITMConnectorMainModule m_itmConnectorMainModule;
        #endregion

        #region Properties

        protected override string ConfigFilePath
        {
            // Rebuilt from BaseDirectory on each read, so the file always sits next to the log in
            // the same directory.
            get { return Path.Combine(this.BaseDirectory, "ITMConnector.xml"); }
        }
        
        protected override string LogFilePath
        {
            get { return Path.Combine(this.BaseDirectory, "ITMConnector.log"); }
        }

        public string ConnectionString
        {
            get { return ModuleSettings.DBConnectionString; }
        }

        public override string MMServiceName
        {      
            get { return "ITM Connector"; }
        }

        public override string NTServiceName
        {
            get { return StringTable.SERVICE_NAME; }
        }

        public override System.Resources.ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }

        public override string LogFormat
        {
            // Passed to the base logger as it is; each entry ends with a CRLF.
            get { return "%I; %D; %T; %L; %C::%F(); %M\r\n"; }
        }

        internal static ITMConnectorMainModule Instance
        {
            get
            {
                // The first read creates the module and later reads return that same object.
                // Program and the test harness both get their main module here.
                if(m_itmConnectorMainModule == null)
                    m_itmConnectorMainModule = new ITMConnectorMainModule();
                return m_itmConnectorMainModule;
            }
        }
        #endregion

        #region Construction & Initialization

        private ITMConnectorMainModule() : base(true)
        {
            m_strMSMQName = "mmitmconnector";
            m_strMSMQHost = ".";

            m_strMSMQConfigName = "mmitmconnector-cfg";
            m_strMSMQConfigHost = ".";

            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;

            m_nMaxHandleMessagesAtOnce = 10;

            base.ModuleCommunicator = new Evtaria.Modules.Communication.ModuleCommunicator2(this, true);

            // store the current UI culture of the thread
            m_cultureInfo = Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// The base runs first, then StringTable.Culture is set so later resource lookups such as
        /// status texts use the new language, and finally the public property is updated.
        /// </summary>
        protected override void CultureChanged(System.Globalization.CultureInfo culture)
        {
            base.CultureChanged(culture);
            StringTable.Culture = culture;
            CultureInfo = culture;
        }

        /// <summary>
        /// Returns/set the culture info for the ITM connector main module.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get { return m_cultureInfo; }
            set { m_cultureInfo = value; }
        }

        protected override SubService GetNewSubService()
        {
            return new ITMConnectorSubService();
        }

        /// <summary>
        /// Returns false and leaves the database connection unchanged when the base rejects the
        /// settings. A null or empty connection string is skipped but still returns true.
        /// </summary>
        protected override bool OnNewModuleSettings(Evtaria.Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            // Let the base class handle the new module settings first
            if (!base.OnNewModuleSettings(moduleSettings))
                return false;

            // Push the connection string
            if (!string.IsNullOrEmpty(moduleSettings.DBConnectionString))
            {
                Evtaria.DataAccess.EA.BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);
                Logger.LogInfo("Received database connection settings");
            }

            return true;
        }

        /// <summary>
        /// Reads the command name from the name attribute of mm_command and compares it
        /// case-insensitively with the invariant culture. Any other name is rejected, and a missing
        /// name is logged as an empty string. An exception from any step is answered with a
        /// "failed" status that carries the exception message.
        /// </summary>
        protected override void HandleCommandMessage(Evtaria.Xml.CXMLMessage xmlMessage)
        {
            try
            {
                string commandName = xmlMessage.GetNodeValue("mm_message/mm_command/@name");

                if (commandName != null && commandName.Equals("EAEventParameterValueUpdated", 
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.LogDebugFormat(StringTable.INFO_COMMAND_RECEIVED, "EAEventParameterValueUpdated");

                    Logger.LogDebugFormat(StringTable.INFO_COMMAND_EXECUTED, "EAEventParameterValueUpdated");
                    SendStatusMessage(xmlMessage, "executed", 0, StringTable.STATUS_EVENT_PARM_VALUES_UPDATED);

                    // Runs after the status message has been sent. It overwrites the header's
                    // service_to with the sender's service_from on the same message object.
                    xmlMessage.SetNodeValue("mm_message/mm_header/@service_to", xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"));
                }
                else
                {
                    Logger.LogDebugFormat(StringTable.INFO_COMMAND_REJECTED, commandName ?? string.Empty);
                    SendStatusMessage(xmlMessage, "rejected", 0, StringTable.STATUS_UNKNOWN_COMMAND);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogDebug(StringTable.INFO_COMMAND_FAILED);
                SendStatusMessage(xmlMessage, "failed", 0, 
                    string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                    StringTable.STATUS_EXCEPTION, ex.Message));
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void Stop()
        {
            base.Stop();
        }
        #endregion

        protected override void AddSpecialConfigInformation(Evtaria.Xml.CXMLMessage xmlMessage)
        {
            base.AddSpecialConfigInformation(xmlMessage); 
        }
    }
}
