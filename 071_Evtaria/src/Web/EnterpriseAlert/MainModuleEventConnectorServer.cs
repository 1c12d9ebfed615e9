/*
 * Hosts connector web handlers as a main module and keeps the ones that implement IEAEventProvider
 * registered as event providers of type InternalConnectorModule through MessageMasterProxyEA.
 * Instance creates the module lazily, runs Init, and stores it in the HTTP cache. Outside an HTTP
 * context, every access builds a new module. Adding, editing and removing a handler registers,
 * modifies or unregisters its provider, and handlers whose status is not OK are skipped. After
 * settings load, the module reconciles both ways: configured handlers missing from the database
 * are registered, and registered providers with no handler are unregistered.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Logging;
using Evtaria.Messaging;
using Evtaria.Modules;
using Evtaria.Web.Services.WebService;
using Evtaria.Xml;
using System;
using System.Web;
using System.Web.Http;
using System.Collections.Generic;

namespace Evtaria.Web.EnterpriseAlert
{
    public class MainModuleEventConnectorServer : MainModuleTemplateSupport
    {
        /// <summary>
        /// Cache key for the shared module; it differs from MainModuleEventProvider's key, so the
        /// two modules do not overwrite each other in the cache.
        /// </summary>
        private const string APPLICATION_KEY_MAIN_MODULE_FOR_3RD_PARTY_CONNECTOR = "MAIN_MODULE_FOR_3RD_PARTY_CONNECTOR";

        /// <summary>
        /// Private, so instances come only from Instance; the "mmhttpclnt" and
        /// "EventConnectorServer" parts here match those used below to build each provider's
        /// service address.
        /// </summary>
        private MainModuleEventConnectorServer()
            : base("EventConnectorServer", "EventConnectorServer.xml", "mmhttpsvr", "MAIN_MODULE_FOR_3RD_PARTY_CONNECTOR_PROXY", "//q:mmhttpclnt/EventConnectorServer", "Event Connector Server")
        {
            // The hooks below act only on handler instances that actually implement
            // IEAEventProvider, and ignore all others.
            this.WebRequestHandlerType = typeof(WebRequestHandler.EnterpriseAlert.IEAEventProvider);
        }

        /// <summary>
        /// The MessageMasterProxyEA property below casts the proxy back to this type, so this
        /// override is what makes that property non-null.
        /// </summary>
        protected override MessageMasterProxy GetInitialMessageMasterProxy()
        {
            return new MessageMasterProxyEA();
        }

        protected override string LogFileName => this.MMServiceName + "_svr.log";

        private static object m_instanceLock = new object();

        /// <summary>
        /// Lookup and creation share m_instanceLock, so concurrent first requests create and Init
        /// only one module. Init runs before the module is cached, so other callers never get an
        /// uninitialized one, and if Init throws nothing is cached and the next access retries.
        /// Without an HttpContext or cache, each call creates and initializes a new, uncached
        /// module.
        /// </summary>
        public static MainModuleEventConnectorServer Instance
        {
            get
            {
                try
                {
                    MainModuleEventConnectorServer mainModule = null;
                    if (HttpContext.Current != null && HttpContext.Current.Cache != null)
                    {
                        lock (m_instanceLock)
                        {
                            object oMainModule = HttpContext.Current.Cache[APPLICATION_KEY_MAIN_MODULE_FOR_3RD_PARTY_CONNECTOR];
                            if ((oMainModule != null) && (oMainModule is MainModuleEventConnectorServer))
                            {
                                return oMainModule as MainModuleEventConnectorServer;
                            }
                            mainModule = new MainModuleEventConnectorServer();
                            mainModule.Init();
                            HttpContext.Current.Cache[APPLICATION_KEY_MAIN_MODULE_FOR_3RD_PARTY_CONNECTOR] = mainModule;
                        }
                    }
                    else
                    {
                        mainModule = new MainModuleEventConnectorServer();
                        mainModule.Init();
                    }
                    // Reached only on the creation paths because a cache hit returns earlier, so
                    // LoggerStatic holds the logger of the most recently created module.
                    MainModuleEventConnectorServer.LoggerStatic = mainModule.Logger;
                    return mainModule;
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Logger reachable without a module reference; it stays null until Instance first creates
        /// a module.
        /// </summary>
        public static CTraceLogger LoggerStatic
        {
            get; set;
        }


        /// <summary>
        /// Null if MessageMasterProxy is not a MessageMasterProxyEA.
        /// </summary>
        private MessageMasterProxyEA MessageMasterProxyEA
        {
            get
            {
                return this.MessageMasterProxy as MessageMasterProxyEA;
            }
        }

        /// <summary>
        /// Prefers the service ID already stored for a provider with the handler's name. If none is
        /// found and the handler's ID is still Guid.Empty, a new one is generated, so the handler
        /// never ends with an empty ID. Example: a new handler with no provider record gets
        /// NewGuid, while an existing one reuses its stored ID.
        /// </summary>
        protected override void EnsureWebHandlerServiceID(MMWebHandler webHandler)
        {
            Guid? eventProviderServiceID = this.MessageMasterProxyEA.GetEventProviderServiceID(webHandler.Name, EventProviderTypes.InternalConnectorModule);
            if (eventProviderServiceID.HasValue)
            {
                webHandler.ServiceID = eventProviderServiceID.Value;
            }
            if (webHandler.ServiceID == Guid.Empty)
            {
                webHandler.ServiceID = Guid.NewGuid();
            }
        }

        protected override void OnWebHandlerAdd(MMWebHandler webHandler, bool bLoadFromFile)
        {
            // Handlers loaded from the settings file are not registered here; AfterLoadingSettings
            // registers the ones missing from the database. Returning here also skips
            // base.OnWebHandlerAdd.
            if (bLoadFromFile)
            {
                return;
            }

            if (!(webHandler.GenericWebHandlerInstance is WebRequestHandler.EnterpriseAlert.IEAEventProvider eaEventProvider))
            {
                return;
            }

            // Only handlers whose status is OK become event providers; any other
            // status is ignored here and in edit, remove and load.
            if (webHandler.Status != MMWebHandler.ServiceStatus.OK)
            {
                return;
            }

            // A null result throws before anything is unregistered or registered, so the add fails
            // and the base step is skipped.
            WebRequestHandler.EnterpriseAlert.EAEventProviderMetaData metaData = eaEventProvider.GetEventProviderMetaData();
            if (metaData == null)
                throw new InvalidOperationException("webHandler must provide valid EventProviderMetaData in GetEventProviderMetaData() implementation");

            string sMMAddress = CXMLMessage.CreateServiceAddress("mmhttpclnt", "EventConnectorServer", eaEventProvider.Name);

            // An existing registration is removed first so the registration below replaces it.
            if (MessageMasterProxyEA.IsProviderRegistered(webHandler.Name, EventProviderTypes.InternalConnectorModule))
                MessageMasterProxyEA.UnregisterEventProvider(eaEventProvider.Name, EventProviderTypes.InternalConnectorModule);

            EvtariaSignedProviderLicenseInfo licenseInfo = new EvtariaSignedProviderLicenseInfo();
            licenseInfo.LicenseName = webHandler.LicenseName;
            licenseInfo.Licensed = true;
            licenseInfo.MaxInstances = -1; //Unlimited

            // Registration happens before base.OnWebHandlerAdd, so an exception here also skips
            // the base step.
            MessageMasterProxyEA.RegisterEventProvider(
                    licenseInfo, 
                    webHandler.Name, webHandler.ServiceID, webHandler.Name, "", EventProviderTypes.InternalConnectorModule, metaData.Parameters, sMMAddress);

            base.OnWebHandlerAdd(webHandler, bLoadFromFile);
        }

        /// <summary>
        /// Mirrors the add filter: only IEAEventProvider handlers with status OK are unregistered.
        /// </summary>
        protected override void OnWebHandlerRemove(MMWebHandler webHandler)
        {
            if (!(webHandler.GenericWebHandlerInstance is WebRequestHandler.EnterpriseAlert.IEAEventProvider eaEventProvider))
            {
                return;
            }

            if (webHandler.Status != MMWebHandler.ServiceStatus.OK)
            {
                return;
            }

            MessageMasterProxyEA.UnregisterEventProvider(eaEventProvider.Name, EventProviderTypes.InternalConnectorModule);


        }

        /// <summary>
        /// Updates the existing provider in place, looked up by the new handler's name, instead of
        /// unregistering and registering again.
        /// </summary>
        protected override void OnWebHandlerEdit(MMWebHandler webHandlerOld, MMWebHandler webHandlerNew)
        {
            if (!(webHandlerNew.GenericWebHandlerInstance is WebRequestHandler.EnterpriseAlert.IEAEventProvider eaEventProvider))
            {
                return;
            }

            if (webHandlerNew.Status != MMWebHandler.ServiceStatus.OK)
            {
                return;
            }

            WebRequestHandler.EnterpriseAlert.EAEventProviderMetaData metaData = eaEventProvider.GetEventProviderMetaData();
            if (metaData == null)
                throw new InvalidOperationException("webHandler must provide valid EventProviderMetaData in GetEventProviderMetaData() implementation");

            string sMMAddress = CXMLMessage.CreateServiceAddress("mmhttpclnt", "EventConnectorServer", eaEventProvider.Name);

            // Copies only Name, DisplayName and Description from each metadata parameter into the
            // definitions passed to ModifyEventProvider.
            List<EventParameterDefinition> parameterDefinitions = new List<EventParameterDefinition>();
            foreach (WebRequestHandler.EnterpriseAlert.EAEventProviderMetaData.Parameter parameter in metaData.Parameters)
            {
                parameterDefinitions.Add(new EventParameterDefinition() { Name = parameter.Name, DisplayName = parameter.DisplayName, Description = parameter.Description  });
            }
      
            MessageMasterProxyEA.ModifyEventProvider(webHandlerNew.Name, EventProviderTypes.InternalConnectorModule, parameterDefinitions.ToArray(), sMMAddress);

            base.OnWebHandlerEdit(webHandlerOld, webHandlerNew);
        }

        /// <summary>
        /// First pass: registers each handler that has status OK and metadata but is missing from
        /// the database. Each handler has its own try/catch, so one failure is logged and the rest
        /// continue. Second pass: unregisters database providers that have no handler. The base
        /// call runs last, even if both passes fail.
        /// </summary>
        protected override void AfterLoadingSettings(CXMLMessage xmlMessage, bool bLoadConfigFromFile)
        {
            foreach (MMWebHandler webHandler in this.GetAllWebHandler())
            {
                try
                {
                    if (!MessageMasterProxyEA.IsProviderRegistered(webHandler.Name, EventProviderTypes.InternalConnectorModule))
                    {
                        if (!(webHandler.GenericWebHandlerInstance is WebRequestHandler.EnterpriseAlert.IEAEventProvider eaEventProvider))
                        {
                            continue;
                        }

                        if (webHandler.Status != MMWebHandler.ServiceStatus.OK)
                        {
                            continue;
                        }

                        WebRequestHandler.EnterpriseAlert.EAEventProviderMetaData metaData = eaEventProvider.GetEventProviderMetaData();
                        // Unlike add and edit, missing metadata is only logged here, so loading
                        // continues with the next handler.
                        if (metaData == null)
                        {
                            this.Logger.LogWarn(this, "AfterLoadingSetting", "", "Web Handler {0} does not provide valid EventProviderMetaData in GetEventProviderMetaData() implementation", webHandler.Name);
                            continue;
                        }

                        string sMMAddress = CXMLMessage.CreateServiceAddress("mmhttpclnt", "EventConnectorServer", eaEventProvider.Name);

                        this.Logger.LogWarn(this, "AfterLoadingSetting", "", "Web Handler {0} exists in configuration but not as event provider in database. Registering Event provider.", webHandler.Name);

                        EvtariaSignedProviderLicenseInfo licenseInfo = new EvtariaSignedProviderLicenseInfo();
                        licenseInfo.LicenseName = webHandler.LicenseName;
                        licenseInfo.Licensed = true;
                        licenseInfo.MaxInstances = -1; //Unlimited

                        MessageMasterProxyEA.RegisterEventProvider(
                                licenseInfo,
                                webHandler.Name, webHandler.ServiceID, webHandler.Name, "", EventProviderTypes.InternalConnectorModule, metaData.Parameters, sMMAddress);
                    }
                }
                catch (Exception ex)
                {
                    this.Logger.LogWarn(this, "AfterLoadingSetting", "", "Error processing web handler {0}: {1}", webHandler.Name, Logger.FormatExceptionLogString(ex));
                }
            }

            try
            {
                // A failure fetching the list is logged and skips the whole cleanup pass; failures
                // for single providers are caught inside the loop.
                string[] registeredProvider = MessageMasterProxyEA.GetRegisteredEventProviders(EventProviderTypes.InternalConnectorModule);
                foreach (string provider in registeredProvider)
                {
                    try
                    {
                        //search for web handler related to registered Event Provider
                        if (this.GetWebHandler(provider) == null)
                        {
                            this.Logger.LogWarn(this, "AfterLoadingSetting", "", "No web handler for registered Event provider {0} found. Unregistering event provider", provider);
                            MessageMasterProxyEA.UnregisterEventProvider(provider, EventProviderTypes.InternalConnectorModule);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Logger.LogWarn(this, "AfterLoadingSetting", "", "Error on processing Event provider {0}: {1}", provider, Logger.FormatExceptionLogString(ex));
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger.LogWarn(this, "AfterLoadingSetting", "", "Error on loading Event providers from database: {0}", Logger.FormatExceptionLogString(ex));
            }

            // Runs after reconciliation so the base sees the database and handlers aligned.
            base.AfterLoadingSettings(xmlMessage, bLoadConfigFromFile);
        }

        public static ModuleInformation GetModuleInformation()
        {
            // Passes the EA proxy type to the inherited GetModuleInformation.
            return MainModuleEventConnectorServer.GetModuleInformation(typeof(MessageMasterProxyEA));
        }
    }


}
