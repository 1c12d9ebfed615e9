namespace Evtaria.Modules.HpNnmConnector.Properties {
    
    
    // The web service clients' default addresses; the NNM9 connector sets each client's address
    // from its ServiceUrl setting.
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
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8004/NodeBeanService/NodeBean")]
        public string HpNnmConnector_NodeBeanWebService_NodeBeanService {
            get {
                return ((string)(this["HpNnmConnector_NodeBeanWebService_NodeBeanService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8004/NodeGroupBeanService/NodeGroupBean")]
        public string HpNnmConnector_NodeGroupBeanWebService_NodeGroupBeanService {
            get {
                return ((string)(this["HpNnmConnector_NodeGroupBeanWebService_NodeGroupBeanService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8004/SnmpBeanService/SnmpBean")]
        public string HpNnmConnector_SnmpBeanWebService_SnmpBeanService {
            get {
                return ((string)(this["HpNnmConnector_SnmpBeanWebService_SnmpBeanService"]));
            }
        }
    }
}
