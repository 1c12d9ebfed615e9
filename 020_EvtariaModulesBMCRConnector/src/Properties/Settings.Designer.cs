namespace Evtaria.Modules.BMCRConnector.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://203.0.113.10:18081/arsys/services/ARService?server=ar-server-01&webService=H" +
            "PD_IncidentServiceInterface")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string Evtaria_Modules_BMCRConnector_V1_IncidentServiceInterface_HPD_IncidentServiceInterfaceService
        {
            get
            {
                return ((string)(this["Evtaria_Modules_BMCRConnector_V1_IncidentServiceInterface_HPD_IncidentServiceInterfaceService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://203.0.113.10:18081/arsys/services/ARService?server=ar-server-01&webService=H" +
            "PD_IncidentInterface_Create_WS")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string Evtaria_Modules_BMCRConnector_StandardClient_CreateInterface_HPD_IncidentInterface_Create_WSService
        {
            get
            {
                return ((string)(this["Evtaria_Modules_BMCRConnector_StandardClient_CreateInterface_HPD_IncidentInterface_Create_WSService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://itsm-qa.example/arsys/services/ARService?server=itsm-backend&webSer" +
            "vice=HPD_IncidentInterface_WS")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string Evtaria_Modules_BMCRConnector_StandardClient_Standard_IncidentInterface_HPD_IncidentInterface_WSService
        {
            get
            {
                return ((string)(this["Evtaria_Modules_BMCRConnector_StandardClient_Standard_IncidentInterface_HPD_Inciden" +
                    "tInterface_WSService"]));
            }
        }
    }
}
