namespace Evtaria.Messaging.Properties {
    
    
    /// <summary>
    /// Default addresses of the Cisco RIS web services; the proxies start with them and their
    /// callers set the address of the real server.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://localhost:8443/realtimeservice/services/RisPort")]
        public string Evtaria_Messaging_CiscoRisPort_RISService {
            get {
                return ((string)(this["Evtaria_Messaging_CiscoRisPort_RISService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://localhost:8443/realtimeservice2/services/RISService70")]
        public string Evtaria_Messaging_CiscoRisPort70_RISService70 {
            get {
                return ((string)(this["Evtaria_Messaging_CiscoRisPort70_RISService70"]));
            }
        }
    }
}
