/*
 * Wraps one configurable operations service, chosen by the Type setting, and routes the
 * sub-service lifecycle to it. The Service property builds the matching implementation on first
 * read and caches it, and Start, settings changes and configuration-file reads and writes all
 * delegate to that cached object. Start starts the inner service before the base start and gives
 * TimeStamp a value if none is stored. PerformConfigurationUpdate refreshes the stamp and saves
 * the main module's configuration. It then finds this sub-service's list entry in the resulting
 * XML by ServiceID, marks it as modified and hands the message back to the main module.
 */
using Evtaria.Cryptography;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.Modules.OperationsModule.Services;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Web.Administration;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Models.Alerts;
using Evtaria.Models.IIS;


namespace Evtaria.Modules.OperationsModule
{
    public class OperationsModuleSubService : SubService
    {
        Evtaria.Modules.OperationsModule.Services.ServiceBase m_service = null;

        [ConfigurationParam]
        public string Type { get; set; }

        [ConfigurationObject]
        public Evtaria.Modules.OperationsModule.Services.ServiceBase Service
        {
            get
            {
                // Once cached, the object is returned as is, so a later change to Type has no
                // effect on which service is used.
                if (m_service != null) return m_service;
                // The match is exact and case-sensitive. A null or unlisted Type throws
                // ApplicationException and nothing is cached, so every later read throws again.
                switch (this.Type)
                {
                    case "HealthMonitor":
                        m_service = Evtaria.Modules.OperationsModule.Services.ServiceHealthMonitorConfig.Create(this);
                        break;
                    case "MobileAPI":
                        m_service = Evtaria.Modules.OperationsModule.Services.ServiceMobileAPIConfig.Create(this);
                        break;
                    case "LogFileCleaner":
                        m_service = Evtaria.Modules.OperationsModule.Services.ServiceLogFileCleaner.Create(this);
                        break;
                    case "TenantsIntegrityChecker":
                        m_service = Evtaria.Modules.OperationsModule.Services.TenantsIntegrityChecker.Create(this);
                        break;

                    default:
                        throw new ApplicationException(string.Format("Unknown type: {0}", this.Type));
                }
                return m_service;
            }
        }

        [ConfigurationParam]
        public string TimeStamp { get; set; }

        protected OperationsModuleMain OpMainModule
        {
            get
            {
                return OperationsModuleMain.Instance;
            }
        }

        public OperationsModuleSubService()
        {
        }

        protected override void Start()
        {
            if (IsStarted) return;
            // Reading Service here is what creates the cached instance that Stop later uses
            // directly through the field.
            this.Service.Start();

            // An existing stamp, for example one loaded from saved configuration, is kept.
            // Otherwise a 17-digit UTC value running from the year down to milliseconds is
            // written, which sorts correctly as text.
            if (string.IsNullOrEmpty(TimeStamp))
            {
                //init time stamp
                TimeStamp = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
            }
            base.Start();
        }


        protected override void Stop()
        {
            m_service.Stop();
            base.Stop();
        }

        protected override void OnNewModuleSettings(Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            // Settings that arrive before the sub-service has started are not forwarded and are
            // not queued for later.
            if (IsStarted && this.Service != null) this.Service.OnNewModuleSettings(moduleSettings);
        }

        protected override List<FileContent> GetModuleConfigurationFiles()
        {
            // Reading Service may construct the inner service at this point and throws for an
            // unknown Type.
            if (this.Service != null) return this.Service.GetModuleConfigurationFiles();
            return base.GetModuleConfigurationFiles();
        }

        protected override void SetModuleConfigurationFiles(List<FileContent> listFiles)
        {
            if(this.Service != null) this.Service.SetModuleConfigurationFiles(listFiles);
        }

        public void PerformConfigurationUpdate()
        {
            // Does nothing, including saving, while the sub-service is not started.
            if (!IsStarted)
                return;
            // The new stamp is set before SaveConfiguration so that the saved configuration, and
            // the message read back from it, carry the new value.
            TimeStamp = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
            this.OpMainModule.SaveConfiguration(false);
            var xmlMessage = this.OpMainModule.GetConfigFile();
            var xml = xmlMessage.GetXmlDocument();
            // The entry is the list_member whose guid attribute equals this ServiceID inside the
            // LIST-typed param of the config message.
            var xnService = xml.SelectSingleNode(string.Format("mm_message/mm_config/param[@type='LIST']/value/list_member[@guid='{0}']", this.ServiceID));
            if (xnService == null)
                throw new OperationsModuleServiceException(string.Format("Service not found to update: {0}", this.ServiceID));
            // The operation="modify" attribute is added only to this one entry of the message
            // passed to CreateConfigurationUpdates.
            var attr = xml.CreateAttribute("operation");
            attr.Value = "modify";
            xnService.Attributes.Append(attr);
            this.OpMainModule.CreateConfigurationUpdates(xmlMessage);
        }

        protected override void HandleMessage(CXMLMessage xmlMessage)
        {

        }

        public void HandleException(string strContextError, Exception exception, int errorCode)
        {
            // Reports through the main module as an info message of kind "error", carrying the
            // context text and the given error code.
            MainModule.SendInfoMessage("error", strContextError, errorCode);
        }
    }
}
