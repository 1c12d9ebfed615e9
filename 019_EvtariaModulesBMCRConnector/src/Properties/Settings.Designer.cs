namespace Evtaria.Modules.BMCRConnector.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://helpdesk.example/arsys/services/ARService?server=smt-backend&web" +
            "Service=IXDALIN_HPD_IncidentInterface_Evtaria")]
        public string Evtaria_Modules_BMCRConnector_V1_IncidentInterface_IXDALIN_HPD_IncidentInterface_EvtariaService {
            get {
                return ((string)(this["Evtaria_Modules_BMCRConnector_V1_IncidentInterface_IXDALIN_HPD_IncidentInterface_EvtariaService"]));
            }
        }
    }
}
