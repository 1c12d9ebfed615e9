using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

using Evtaria.Modules.EA.Communication;
using Evtaria.Modules.Messages;
using Evtaria.Xml;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks
{
    /// <summary>
    /// One sub-service per webhook script. The script folder is named after the service Name.
    /// </summary>
    public class OutboundWebhookSubService : CommunicationSubService
    {
        private OutboundWebhookModuleMain OutboundWebhookModuleMain => MainModule as OutboundWebhookModuleMain;

        #region Properties

        private IOutboundWebhook _OutboundWebhook;

        #region Webhook

        [ConfigurationObject]
        public IOutboundWebhook OutboundWebhook
        {
            get
            {
                // Lazy load on first access. If loading fails, the field stays null and each later
                // access tries again, writing a log each time.
                if (_OutboundWebhook == null)
                {
                    LoadWebhook();
                }

                return _OutboundWebhook;
            }
            set
            {
                _OutboundWebhook = value;
            }
        }

        #endregion
        #region Overrides

        /// <summary>
        /// The status is refreshed first, so the reported "Status" reflects the current active
        /// flag.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            UpdateServiceStatus();

            var nvcResult = base.GetDynamicProperties(culture);

            nvcResult.Add("Status", ServiceStatusToString(culture));

            return nvcResult;
        }
        #endregion
        #endregion

        #region Private Methods

        internal OutboundWebhookSubService(MainModule mainModule)
            : base()
        {
            MainModule = mainModule;
        }

        #region Overrided abstract supper class methods

        /// <summary>
        /// This method implements the module's service settings query function for this "CommunicationService".
        /// That is, this method may be called to retrieve the current service settings.
        /// </summary>
        protected override CommunicationServiceSettings CommunicationService_GetSettings()
        {
            return new CommunicationServiceSettings();
        }

        /// <summary>
        /// This method implements the module's service initialization function for this "CommunicationService".  That is, this
        /// method is called by the module main function (the main task) to initialize the service; hence "communicate" with the
        /// SN(-LE) to be able to deliver/receive messages to/from the SN(-LE) in the future.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Initialize()
        {
            try
            {
                Init();

                return new CommunicationServiceTaskResult(true);
            }
            catch (Exception e)
            {
                throw new ModuleException("Unexpected error while initializing service.", e);
            }
        }

        /// <summary>
        /// This method implements the module's service uninitialization function for this "CommunicationService".  That is, this
        /// method is called by the module main function (the main task) to stop the webhook and clean up its resources.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Uninitialize()
        {
            try
            {
                Exit();

                return new CommunicationServiceTaskResult(true);
            }
            catch (Exception e)
            {
                throw new ModuleException("Unexpected error while uninitializing service.", e);
            }
        }

        /// <summary>
        /// This method implements the module's service functionality check function for this "CommunicationService".
        /// That is, this method is called by the module main function (the main task) to check the connection; hence make sure
        /// that the main "CommunicationTransportInterface" is still up and running.  If the connection to
        /// the main "CommunicationTransportInterface" has been lost, the service has to reestablish the connection to the SN(-LE)
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_CheckConnectionHealth()
        {
            try
            {
                // The field is used rather than the property, so a health check never triggers a
                // load or template creation.
                if (_OutboundWebhook == null)
                {
                    SetServiceStatus(ServiceHealths.Invalid);
                    return new CommunicationServiceTaskResult(true);
                }

                if (!IsActive)
                {
                    SetServiceStatus(ServiceHealths.Inactive);
                    return new CommunicationServiceTaskResult(true);
                }

                var status = _OutboundWebhook.CheckServiceHealth();
                SetServiceStatus(status);

                // There is a problem with the script
                if (status.ServiceHealth == ServiceHealths.Error)
                {
                    // Thrown so the host treats the service as failed. The outer catch also sets
                    // FatalError before rethrowing.
                    throw new ModuleException($"Service status is Error: {status}");
                }
                else if (status.RestartRequired)
                {
                    Logger.LogInfo(this, nameof(CommunicationService_CheckConnectionHealth), Name, $"Script code changed. Restarting service...");

                    // Restarts the script so that the changed code takes effect. The configuration
                    // is saved afterwards to persist the updated ScriptFilesHash.
                    Reinitialize();

                    OutboundWebhookModuleMain.SaveConfiguration(true);
                }

                return new CommunicationServiceTaskResult(true);
            }
            catch 
            {
                SetServiceStatus(ServiceHealths.Error);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Exceptions are caught here and never leave Init. The outer handler logs them and
        /// downgrades the status only if Init got as far as Initialized or Started.
        /// </summary>
        private void Init()
        {
            try
            {
                try
                {
                    if (!IsActive)
                    {
                        SetServiceStatus(ServiceHealths.Inactive);
                        return;
                    }

                    // Accessing the property can load the webhook or create it from the default
                    // template.
                    if (OutboundWebhook == null)
                    {
                        SetServiceStatus(ServiceHealths.Invalid);
                        return;
                    }

                    OutboundWebhook.Init();

                    // Set State
                    SetServiceStatus(ServiceHealths.Starting);

                    OutboundWebhook.Start();

                    SetServiceStatus(ServiceHealths.OK);
                }
                catch (ModuleException e)
                {
                    // Wraps the exception with a prefixed message but keeps the inner cause and
                    // the status the thrower asked for.
                    var exception = new ModuleException($"Error while initializing service. {e.Message}", e.InnerException)
                    {
                        NewServiceStatus = e.NewServiceStatus
                    };
                    throw exception;
                }
                catch (Exception e)
                {
                    throw new ModuleException("Unexpected error while initializing service.", e);
                }
            }
            catch (ModuleException e)
            {
                MainModule.HandleException(e, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this);

                if (ServiceStatus.ServiceHealth == ServiceHealths.Starting || ServiceStatus.ServiceHealth == ServiceHealths.OK)
                {
                    if (e.NewServiceStatus != null)
                    {
                        SetServiceStatus(e.NewServiceStatus);
                    }
                    else
                    {
                        SetServiceStatus(ServiceHealths.Error);
                    }
                }
            }
        }

        private void Exit()
        {
            if (OutboundWebhook != null)
            {
                OutboundWebhook.Stop();
                OutboundWebhook.CleanUp();
            }
        }

        private DateTime OutboundWebhookLoadedAt { get; set; }

        /// <summary>
        /// Falls back to creating the folder from the default template when no script exists for
        /// this service name. Returns false without logging if there is no name yet.
        /// </summary>
        private bool LoadWebhook()
        {
            var methodName = nameof(LoadWebhook);

            if (String.IsNullOrEmpty(Name))
            {
                return false;
            }

            Logger.LogInfo(this, methodName, Name, "Loading outbound webhook...");

            try
            {
                _OutboundWebhook = OutboundWebhookModuleMain.LoadOutboundWebHook(Name);
                if (_OutboundWebhook == null)
                {
                    Logger.LogInfo(this, methodName, Name, $"Outbound webhook not found. Creating from default template...");
                    _OutboundWebhook = OutboundWebhookModuleMain.CreateOutboundWebhookFromDefaultTemplate(Name);
                    if (_OutboundWebhook == null)
                    {
                        Logger.LogError(this, methodName, Name, $"Could not create outbound webhook from template.");
                        return false;
                    }
                }
                
                // The context has to be set before Init or Start, because the script instance
                // reads logger, paths and properties from it.
                _OutboundWebhook.Context = new OutboundWebhookContext(this);
                Logger.LogInfo(this, methodName, Name, "Outbound webhook loaded.");
                OutboundWebhookLoadedAt = DateTime.UtcNow;

                return true;
            }
            catch (Exception e)
            {
                MainModule.HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, this);
                return false;
            }
        }

        #region Overrides

        /// <summary>
        /// This method is to be called whenever an update of the service status is required.
        /// This method is a convenience function that calles <see cref="SubService.SetServiceStatus(ServiceHealths)"/>
        /// automatically based on service internal settings.
        /// </summary>
        protected override void UpdateServiceStatus()
        {
            if (!IsActive)
            {
                if (ServiceStatus.ServiceHealth != ServiceHealths.Inactive)
                {
                    SetServiceStatus(ServiceHealths.Inactive);
                }
                return;
            }
        }

        public override bool CanHandleMessage(CXMLMessage message)
        {
            // Messages are accepted when no webhook is loaded, and HandleMessage then throws for
            // them.
            return (OutboundWebhook?.CanHandleMessage(MessageBase.Create(message)) ?? true);
        }

        public override bool CanHandleMessages
        {
            get
            {
                if (OutboundWebhook != null)
                {
                    return base.CanHandleMessages && OutboundWebhook.CanHandleMessages;
                }

                return base.CanHandleMessages;
            }
            protected set 
            { 
                base.CanHandleMessages = value;
            }
        }

        protected override void HandleMessage(CXMLMessage message)
        {
            if (OutboundWebhook == null)
            {
                throw new Exception("No valid webhook information loaded for handling message.");
            }

            OutboundWebhook.HandleMessage(MessageBase.Create(message));
        }


        protected override List<FileContent> GetModuleConfigurationFiles()
        {
            try
            {
                var fileContent = OutboundWebhookModuleMain.CreateOutboundWebhookPackage(Name);

                return (fileContent != null) ? new List<FileContent> { fileContent } : null;
            }
            catch (Exception e)
            {
                OutboundWebhookModuleMain.HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, this);
                return null;
            }
        }

        protected override void SetModuleConfigurationFiles(List<FileContent> listFiles)
        {
            try
            {
                // Only the first zip entry that has content is installed. Other files are ignored.
                var file = listFiles.FirstOrDefault(f => f.MimeType == "application/zip" && f.ContentBinary != null);
                if (file == null)
                {
                    return;
                }

                OutboundWebhookModuleMain.InstallOutboundWebhookPackage(Name, file.ContentBinary.ToArray());
            }
            catch (Exception e)
            {
                OutboundWebhookModuleMain.HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, this);
            }
        }

        #endregion

        #endregion
    }
}
