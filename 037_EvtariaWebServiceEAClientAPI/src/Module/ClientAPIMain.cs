/*
 * Runs the client API as a module on top of MainModule. The constructor sets the queue fields,
 * gives BaseDataManager the module logger and creates a ModuleCommunicator2. Start runs the base
 * start-up first and then passes the service name to Toolbox and the logger to LogManager. Each
 * time module settings arrive, OnNewModuleSettings applies the attachment path, the connection
 * string with the cache reset and logging level, and the alert language, then hands the settings
 * on to the base class.
 */
using System;
using System.IO;
using System.Resources;
using Evtaria.DataAccess.EA;
using Evtaria.Models;
using Evtaria.Modules;
using Evtaria.Modules.Communication;
using Evtaria.Common.ModuleSettings;
using Evtaria.WebService.EAClientAPI.Resources;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Data;

namespace Evtaria.WebService.EAClientAPI.Module
{
    public class ClientAPIMain : MainModule
    {
        protected string ApplicationPath { get; set; }


        /// <summary>
        /// Looks for EAClientAPI.xml in the folder of ApplicationPath. With no directory
        /// separator, nPos is -1 and the bare file name is returned.
        /// </summary>
        protected override string ConfigFilePath
        {
            get
            {
            string strPath = ApplicationPath;

                var nPos = strPath.LastIndexOf(Path.DirectorySeparatorChar);
                return strPath.Substring(0, nPos + 1) + "EAClientAPI.xml";
            }
        }

        public override string MMServiceName
        {
            get { return "EAClientAPI"; }
        }

        public override string NTServiceName
        {
            get
            {
                return StringTable.SERVICE_NAME;
            }
        }

        public override ResourceManager ResourceManager
        {
            get
            {
                return StringTable.ResourceManager;
            }
        }

        protected override SubService GetNewSubService()
        {
            return null;
        }

        public ClientAPIMain(string strApplicationPath, string strQueueName)
            : base(false)
        {
            m_strMSMQName = strQueueName;
            // In MSMQ path names, "." is the usual name for the local machine, so the queue is
            // looked up on this host.
            m_strMSMQHost = ".";

            // Wird eigentlich nicht verwendet
            m_strMSMQConfigName = "";
            m_strMSMQConfigHost = "";

            m_nMaxAllowedSubServices = -1;

            ApplicationPath = strApplicationPath;
            
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;

            ModuleCommunicator = new ModuleCommunicator2(this, true);
            // Logger is read from the base class here, in the constructor, so data access can log
            // before Start has run.
            BaseDataManager.Logger = Logger;
        }


        #region Start
        protected override void Start()
        {
            base.Start();
            // These two calls come after base.Start, so Toolbox and LogManager get their values
            // only once the base start-up has finished.
            Toolbox.SetServiceName(GetServiceFrom(true));
            LogManager.Logger = Logger;
        }
        
        protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            // Added this to get Module Settings properly on ClientAPI in all scenarios
            if (!string.IsNullOrEmpty(moduleSettings.AttachmentDirectory))
            {
                // Each of the three blocks runs only when its setting is non-empty, so a missing
                // value leaves the earlier state untouched.
                Toolbox.SetAttachmentPath(moduleSettings.AttachmentDirectory);
                Logger.LogDebugFormat("Attachment Path: {0}", moduleSettings.AttachmentDirectory);
            }
            
            if (!string.IsNullOrEmpty(moduleSettings.DBConnectionString))
            {
                DataManager.SetConnectionString(moduleSettings.DBConnectionString, true);
                // A placeholder is logged instead of the connection string so the string itself
                // never reaches the log.
                Logger.LogDebugFormat("Database Connection: {0}", "[hidden]");

                // Clear cache to reset Cache-Configuration
                ApplicationCache.ClearCache();


                // The logging level is read only when a connection string was supplied in the same
                // settings. If neither setting holds a number, int.Parse throws, and the empty
                // catch keeps the current logging level.
                try
                {
                    // Logging
                    string logLevel = string.Empty;

                    logLevel = ModuleManager.GetClientApiSetting("LoggingLevel", null);

                    // If ClientApi Setting doesn't exists, then use
                    // logging level from PushModule
                    if (string.IsNullOrEmpty(logLevel))
                    {
                        logLevel = ModuleManager.GetPushModuleSetting("LoggingLevel", null);
                    }
                    Logger.SetLoggingLevel(int.Parse(logLevel));
                }
                catch
                {

                }
            }
            
            if (!string.IsNullOrEmpty(moduleSettings.LanguageAlerts))
            {
                TicketCommandStrings.SetCommandLanguage(moduleSettings.LanguageAlerts);
                Logger.LogDebugFormat("Alert Language: {0}", moduleSettings.LanguageAlerts);
            }
            
            // The local settings are applied before the base handler runs, and its result becomes
            // the return value.
            return base.OnNewModuleSettings(moduleSettings);
        }

        #endregion
    }
}
