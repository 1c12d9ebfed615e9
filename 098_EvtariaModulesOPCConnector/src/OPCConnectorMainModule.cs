/*
 * Hosts the OPC connector as a single WCF service instance. It names its configuration, log and
 * queue resources and creates one OPCConnectorSubService for each sub service. It reacts to
 * database settings and command messages by telling every sub service to reload. New database
 * settings are stored under a lock and then trigger the same refresh as the
 * EAEventParameterValueUpdated command, which each sub service passes on to its OPC service. The
 * constructor is private, so MainModule is the only way to obtain an instance.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.ServiceModel;

using Evtaria.Common.ExceptionHandling;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA;
using Evtaria.Xml;


namespace Evtaria.Modules.OPCConnector
{
    [ServiceBehavior ( Name = "OpcConnector", ConfigurationName = "OpcConnector", ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single )]
    public class OPCConnectorMainModule : ConnectorModuleMain
    {
        #region Members/Properties

        /// <summary>
        /// Builds the path from the running assembly's location: everything up to and including the
        /// last backslash, then the file name. A location ending in \Svc\OPC.dll gives a path
        /// ending in \Svc\OPCConnector.xml. With no backslash, LastIndexOf returns -1 and only the
        /// bare file name remains.
        /// </summary>
        protected override string ConfigFilePath
        {
            get
            {
                string strFile = Assembly.GetExecutingAssembly ().Location;
                int iPos = strFile.LastIndexOf ( "\\" );
                return strFile.Substring ( 0, iPos + 1 ) + "OPCConnector.xml";
            }
        }

        /// <summary>
        /// Same directory rule as ConfigFilePath, ending in OPCConnector.log instead.
        /// </summary>
        protected override string LogFilePath
        {
            get
            {
                string strFile = Assembly.GetExecutingAssembly ().Location;
                int iPos = strFile.LastIndexOf ( "\\" );
                return strFile.Substring ( 0, iPos + 1 ) + "OPCConnector.log";
            }
        }

        public override string MMServiceName
        {
            get
            {
                return "OPCConnector";
            }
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

        public override string LogFormat
        {
            get
            {
                return "%I; %D; %T; %L; %C::%F(); %M\r\n";
            }
        }

        /// <summary>
        /// Exposes the base class's active culture publicly so OpcServiceClassic can apply it to
        /// the threads that handle messages.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get
            {
                return ActiveCultureInfo;
            }
        }

        #region Singleton

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static OPCConnectorMainModule MainModule
        {
            get
            {
                if (m_MainModuleInstance == null)
                    m_MainModuleInstance = new OPCConnectorMainModule ();

                return m_MainModuleInstance;
            }
        }

        private static OPCConnectorMainModule m_MainModuleInstance;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Presets the queue names for commands and configuration with '.' as host, which MSMQ
        /// reads as the local machine. It allows one sub service and up to 20 messages handled at
        /// once. The module's logger is handed to the static BaseDataManager so database code logs
        /// through the same logger.
        /// </summary>
        private OPCConnectorMainModule()
        {
            m_strMSMQName = "mmopcconnector";
            m_strMSMQHost = ".";

            m_strMSMQConfigName = "mmopcconnector-cfg";
            m_strMSMQConfigHost = ".";


            m_nMaxAllowedSubServices = 1;
            m_nMaxHandleMessagesAtOnce = 20;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.None;

            ModuleCommunicator = new ModuleCommunicator2 ( this, true );

            Evtaria.DataAccess.EA.BaseDataManager.Logger = this.Logger;
        }

        #endregion

        #region Overrides

        protected override SubService GetNewSubService()
        {
            return new OPCConnectorSubService ();
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged ( culture );

            StringTable.Culture = culture;
        }

        /// <summary>
        /// Returns false only when the base rejects the settings. A null or empty connection string
        /// is accepted but changes nothing. A non-empty one is stored and every sub service is
        /// refreshed while holding the lock on this object, so two settings updates cannot
        /// interleave their store and refresh.
        /// </summary>
        protected override bool OnNewModuleSettings ( Evtaria.Common.ModuleSettings.ModuleSettings moduleSettings )
        {
            if ( false == base.OnNewModuleSettings ( moduleSettings ) )
                return false;


            if ( false == string.IsNullOrEmpty ( moduleSettings.DBConnectionString ) )
            {
                lock ( this )
                {
                    // Store the connection settings
                    DataAccess.EA.BaseDataManager.SetDatabaseConnection ( moduleSettings.DBConnectionString, true );

                    RefreshServices ();

                    Logger.LogInfo ( "Received database connection settings." );
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the command name from the name attribute of mm_command and compares it without
        /// regard to case. A match refreshes all sub services and answers executed, while a missing
        /// or different name answers rejected. Any exception while refreshing or answering is
        /// reported as failed, with its message inserted into the status text.
        /// </summary>
        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            try
            {
                string strCommand = xmlMessage.GetNodeValue ( "mm_message/mm_command/@name" );

                if ( ( null != strCommand ) && ( strCommand.Equals ( "EAEventParameterValueUpdated", StringComparison.InvariantCultureIgnoreCase ) ) )
                {
                    Logger.LogDebugFormat ( "Command '{0}' received. ", "EAEventParameterValueUpdated" );

                    RefreshServices ();

                    Logger.LogDebug ( "Returning status executed." );
                    SendStatusMessage ( xmlMessage, "executed", 0, StringTable.STATUS_EVENT_PARM_VALUES_UPDATED );
                }
                else // Unknown command received
                {
                    Logger.LogDebugFormat ( "Returning status rejected for command {0}.", null != strCommand ? strCommand : "" );
                    SendStatusMessage ( xmlMessage, "rejected", 0, StringTable.STATUS_UNKNOWN_COMMAND );
                }

            }
            catch (Exception ex)
            {
                Logger.LogDebug ( "Returning status failed." );
                SendStatusMessage ( xmlMessage, "failed", 0, string.Format ( StringTable.STATUS_EXCEPTION, ex.Message ) );
            }
        }

        /// <summary>
        /// The foreach casts each entry of the sub service list to OPCConnectorSubService before
        /// asking it to reload.
        /// </summary>
        private void RefreshServices()
        {
            foreach ( OPCConnectorSubService connectorService in m_ListSubServices )
                connectorService.Refresh ();
        }

        /// <summary>
        /// Adds the installed client certificate names as the selectable values of the
        /// ClientCertificate parameter, joined with semicolons: two names A and B give A;B. A null
        /// result adds nothing.
        /// </summary>
        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            base.AddSpecialConfigInformation ( xmlMessage );

            string[] clientCertificates = OpcServiceUaBase.GetInstalledClientCertificateNames ();
            if ( null != clientCertificates )
                xmlMessage.PutConfigListParamAttribute ( MMServiceName, "Services", "ClientCertificate", "values", string.Join ( ";", clientCertificates ) );
        }

        protected override bool BeforeConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
        {
            return base.BeforeConfigureService ( xmlMessage, bServiceStart );
        }


        /// <summary>
        /// Stops all worker threads when the instance is finalized; an exception there is logged
        /// and the final message is still written.
        /// </summary>
        ~OPCConnectorMainModule()
        {
            try
            {
                Logger.LogDebug ( "Stopping" );

                ThreadProcessor.StopAllThreads ();

                Logger.LogDebug ( "Threads stopped successfully." );
            }
            catch ( Exception e )
            {
                Logger.LogErrorFormat ( "Exception: {0}", ExceptionHelper.GetExceptionAsText ( e ) );
            }

            Logger.LogDebug ( "MainModule terminated successfully." );
        }

        #endregion
    }
}
