namespace Evtaria.Modules.SMSFinder.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Driver=SQL Server Native Client 11.0;Server=.\\SQLEXPRESS2012;Trusted_Connection=Ye" +
            "s;Database=MMEA")]
        public string MMEAConnectionString {
            get {
                return ((string)(this["MMEAConnectionString"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Driver=SQL Server Native Client 11.0;Server=.\\SQLEXPRESS2012;Trusted_Connection=Ye" +
            "s;Database=MMEA")]
        public string MMEAConnectionString1 {
            get {
                return ((string)(this["MMEAConnectionString1"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Driver={SQL Server Native Client 11.0};server=.\\SQLEXPRESS2012;trusted_connection=Y" +
            "es;database=MMEA")]
        public string MMEAConnectionString2 {
            get {
                return ((string)(this["MMEAConnectionString2"]));
            }
        }
    }
}
