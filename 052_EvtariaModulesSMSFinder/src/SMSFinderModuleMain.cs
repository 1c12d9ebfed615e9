/*
 * Defines the main module of the SMS gateway service, built on the MainModule base class. The
 * constructor names the local MSMQ queues for messages and configuration and requires module
 * settings from the kernel before start-up. It also allows up to ten sub-services and sets up the
 * exception handler and the module communicator. Each sub-service is an SMSFinderSubService
 * created by GetNewSubService. Config and log files sit next to the executing assembly. The static
 * MainModule property gives other classes the running instance, looked up from WindowsService and
 * cached.
 */
using System;
using System.Collections.Generic;
using Evtaria.Xml;
using System.Globalization;
using System.Resources;
using System.Security;
using Evtaria.Common;
using Evtaria.Common.ModuleSettings;
using System.IO;
using System.Reflection;
using System.Collections.Concurrent;
using Evtaria.Common.Definitions;

namespace Evtaria.Modules.SMSFinder
{
    public class SMSFinderModuleMain : MainModule
    {
        private UnexpectedExceptionHandler<SMSFinderModuleMain, SMSFinderSubService> m_unexpectedExceptionHandler;

        private List<string> m_listServiceNumbers = new List<string>();

        public SMSFinderModuleMain()
            : base(false)
        {
            // Both queues are on the local machine, which is what "." names for MSMQ; this matches
            // the installer's dependency on the MSMQ service.
            m_strMSMQName = "mmsmsfinder";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmsmsfinder-cfg";
            m_strMSMQConfigHost = ".";
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
            m_nMaxAllowedSubServices = 10;
            m_unexpectedExceptionHandler = new UnexpectedExceptionHandler<SMSFinderModuleMain, SMSFinderSubService>(this);

            ModuleCommunicator = new Evtaria.Modules.Communication.ModuleCommunicator2(this, true);
        }

        /// <summary>
        /// LastIndexOf(Path.DirectorySeparatorChar) + 1 keeps the trailing separator. For example, C:\svc\mod.dll gives
        /// C:\svc\SMSFinder.xml.
        /// </summary>
        protected override string ConfigFilePath
        {
            get
            {
                string modulePath = Assembly.GetExecutingAssembly().Location;
                int lastIndexOf = modulePath.LastIndexOf(Path.DirectorySeparatorChar);
                return modulePath.Substring(0, lastIndexOf + 1) + "SMSFinder.xml";
            }
        }

        /// <summary>
        /// Uses the same directory rule as ConfigFilePath, with SMSFinder.log as the file name.
        /// </summary>
        protected override string LogFilePath
        {
            get
            {
                string modulePath = Assembly.GetExecutingAssembly().Location;
                int lastIndexOf = modulePath.LastIndexOf(Path.DirectorySeparatorChar);
                return modulePath.Substring(0, lastIndexOf + 1) + "SMSFinder.log";
            }
        }

        /// <summary>
        /// Localised strings for the base class come from the same StringTable whose Culture is set
        /// in CultureChanged.
        /// </summary>
        public override ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }

        private static SMSFinderModuleMain m_mainModule;
        public static SMSFinderModuleMain MainModule
        {
            get
            {
                // The first successful lookup is cached in a static field, so later calls skip
                // WindowsService. A failed lookup is not cached and is tried again on the next
                // call.
                if (m_mainModule == null)
                {
                    m_mainModule = WindowsService.GetInstance().GetModule<SMSFinderModuleMain>();
                    if (m_mainModule == null)
                    {
                        //this is usually the case, when the main module construction failed and the exception handler tries to log some stuff to the modules logger (which is not there any more, because the generation of the new module failed)
                        throw new ApplicationException("SMSFinderModuleMain instance is null");
                    }
                }
                return m_mainModule;
            }
        }

        public override string MMServiceName
        {
            get
            {
                // This fixed name differs from NTServiceName, which comes from
                // StringTable.SERVICE_NAME, the same value the installer registers the Windows
                // service under.
                return "SMSFinderSMSServer";
            }
        }

        public override string NTServiceName
        {
            get
            {
                return StringTable.SERVICE_NAME;
            }
        }

        private void MessageReceive()
        {
            DateTime? dt = SMSFinderTCPReceivedMessage.Parse("\r\nFrom: MultiModem iSMS/1.30\r\nAuthentication: OFF\r\nData-Length: 107\r\n\r\n+445550100123\r\n10/07/08\r\n13:23:20\r\n\" ahoi there.\\\"\r\nHere is a message on multiple lines...\r\nQuestion?\r\n()*+\r\n", out string strError).Timestamp;

        }

        protected override void CultureChanged(CultureInfo culture)
        {
            // StringTable is switched before the base runs, so StringTable lookups made during the
            // base call already see the new culture.
            StringTable.Culture = culture;
            base.CultureChanged(culture);
        }

        protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            // If the base rejects the settings, false is returned and the culture is left
            // unchanged.
            if (!base.OnNewModuleSettings(moduleSettings)) return false;

            // Sets the culture shared by all service classes of this module from the settings'
            // language name; an unknown name makes the CultureInfo constructor throw.
            ServiceClassBase<SMSFinderModuleMain, SMSFinderSubService>.CultureInfo = new CultureInfo(moduleSettings.Language);

            Logger.LogDebug("OnNewModuleSettings", "New module settings from the kernel were received, processed and saved to the config file.");

            return true;
        }

        protected override SubService GetNewSubService()
        {
            return new SMSFinderSubService();
        }

        protected override void Start()
        {
            try
            {
                Logger.LogDebug("Starting");
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Exception: {0}", Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(ex));
            }
            finally
            {
                // base.Start runs in finally, so start-up goes on even if the debug log call
                // throws.
                base.Start();
            }
        }

        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            base.HandleCommandMessage(xmlMessage);
        }

        /// <summary>
        /// The returned path keeps its trailing separator, so file names can be appended directly.
        /// </summary>
        public string GetModuleDirectory()
        {
            string modulePath = Assembly.GetExecutingAssembly().Location;
            int lastIndexOf = modulePath.LastIndexOf(Path.DirectorySeparatorChar);
            return modulePath.Substring(0, lastIndexOf + 1);
        }

        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            base.AddSpecialConfigInformation(xmlMessage);
        }

        #region global module properties

        protected override bool GlobalPropertiesFromMessage(ref CXMLMessage message)
        {
            return base.GlobalPropertiesFromMessage(ref message);
        }

        protected override bool GlobalPropertiesToMessage(ref CXMLMessage message)
        {
            return base.GlobalPropertiesToMessage(ref message);
        }
        #endregion
    }
}
