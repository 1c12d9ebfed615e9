/*
 * Exposes the application's settings through one shared synchronized instance, which holds the
 * endpoint address of the incident web service.
 */
namespace Evtaria.Modules.BMCRConnector.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.3.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so the shared settings can be read from several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped, so the value is read-only at runtime. The default below applies when
        /// the config file supplies no value for this name.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://203.0.113.10:18081/arsys/services/ARService?server=arserver.example&webServ" +
            "ice=EVTARIA_IncidentInterface_WS")]
        public string Evtaria_Modules_BMCRConnector_JALVINO_IncidentInterface_EVTARIA_IncidentInterface_WSService {
            get {
                // The indexer key must equal the property name, because that name is how the
                // settings base locates the stored value.
                return ((string)(this["Evtaria_Modules_BMCRConnector_JALVINO_IncidentInterface_EVTARIA_IncidentInterface_WSService"]));
            }
        }
    }
}
