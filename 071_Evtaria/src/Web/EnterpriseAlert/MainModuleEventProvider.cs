/*
 * Runs the event provider API as a main module with one extra integer setting,
 * HTTPErrorCodeOnFailure. As in the connector server, Instance lazily creates, initializes and
 * caches one module in the HTTP cache under its own key, and outside an HTTP context it builds an
 * uncached one on each access. The setting defaults to 500, is read from the configuration before
 * the base loads the rest, and is written back when settings are saved.
 */
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Logging;
using Evtaria.Messaging;
using Evtaria.Modules;
using Evtaria.Web.Services.WebService;
using Evtaria.Xml;
using System.Web;
using System.Web.Http;

namespace Evtaria.Web.EnterpriseAlert
{
    public class MainModuleEventProvider : Evtaria.Web.Services.WebService.MainModule
    {
        private const string APPLICATION_KEY_MAIN_MODULE_FOR_EVENT_PROVIDER = "MAIN_MODULE_FOR_EVENT_PROVIDER";

        /// <summary>
        /// Starts at 500; only positive configured values replace it.
        /// </summary>
        public int HTTPErrorCodeOnFailure { get; set; }

        private MainModuleEventProvider()
            : base("EventProviderAPI", "EventProviderAPI.xml", "mmwebservice", "MAIN_MODULE_FOR_EVENT_PROVIDER_PROXY", "//q:mmwebconnector/EventProviderAPI", "Event Provider API" )
        {
            HTTPErrorCodeOnFailure = 500;
        }

        protected override MessageMasterProxy GetInitialMessageMasterProxy()
        {
            return new MessageMasterProxyEA();
        }

        protected override string LogFileName => this.MMServiceName + "_svr.log";

        private static object m_instanceLock = new object();

        /// <summary>
        /// Init runs under the lock before caching, so callers never see an uninitialized module;
        /// without an HttpContext each access creates a new one.
        /// </summary>
        public static MainModuleEventProvider Instance
        {
            get
            {
                try
                {
                    MainModuleEventProvider mainModule = null;
                    if (HttpContext.Current != null && HttpContext.Current.Cache != null)
                    {
                        lock (m_instanceLock)
                        {
                            object oMainModule = HttpContext.Current.Cache[APPLICATION_KEY_MAIN_MODULE_FOR_EVENT_PROVIDER];
                            if ((oMainModule != null) && (oMainModule is MainModuleEventProvider))
                            {
                                return oMainModule as MainModuleEventProvider;
                            }
                            mainModule = new MainModuleEventProvider();
                            mainModule.Init();
                            HttpContext.Current.Cache[APPLICATION_KEY_MAIN_MODULE_FOR_EVENT_PROVIDER] = mainModule;
                        }
                    }
                    else
                    {
                        mainModule = new MainModuleEventProvider();
                        mainModule.Init();
                    }
                    // Set only when a module is created, because cache hits return earlier.
                    MainModuleEventProvider.LoggerStatic = mainModule.Logger;
                    return mainModule;
                }
                catch
                {
                    throw;
                }
            }
        }

        public static CTraceLogger LoggerStatic
        {
            get; set;
        }

        public override bool LoadSettingsFromXMLMessage(CXMLMessage xmlMessage, bool bLoadConfig, ModuleConfigurationUpdate configUpdate)
        {
            // A value of 0 or below leaves the current code unchanged; for example, 0 keeps the
            // default of 500.
            int iHTTPError = xmlMessage.GetConfigParamInt("HTTPErrorCodeOnFailure");
            if (iHTTPError > 0)
            {
                this.HTTPErrorCodeOnFailure = iHTTPError;
            }

            return base.LoadSettingsFromXMLMessage(xmlMessage, bLoadConfig, configUpdate);
        }

        public override bool SaveSettingsInXMLMessage(CXMLMessage xmlMessage)
        {
            // Always written, so the default 500 ends up in the saved settings even if it was
            // never configured.
            xmlMessage.SetConfigParamInt("HTTPErrorCodeOnFailure", this.HTTPErrorCodeOnFailure);

            return base.SaveSettingsInXMLMessage(xmlMessage);
        }
    }
}
