namespace Evtaria.DataAccess.EA.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.1.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=sqlhost1.example;Initial Catalog=MMEA;Integrated Security=True")]
        public string MMEAConnectionString {
            get {
                return ((string)(this["MMEAConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=sqlhost1.example;Initial Catalog=MMEA_Dev;Integrated Security=True")]
        public string MMEA_KayConnectionString {
            get {
                return ((string)(this["MMEA_KayConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=sqlhost1.example;Initial Catalog=MMEA_Dev;Integrated Security=True")]
        public string MMEA_KayConnectionString1 {
            get {
                return ((string)(this["MMEA_KayConnectionString1"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=sqlhost2.example;Initial Catalog=EnterpriseAlert;Integrated Security=True")]
        public string EnterpriseAlertConnectionString {
            get {
                return ((string)(this["EnterpriseAlertConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=sqlhost2.example;Integrated Security=True")]
        public string DataSourceConnectionString {
            get {
                return ((string)(this["DataSourceConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=sqlhost2.example;Initial Catalog=MMEA_Dev;Integrated Security=True")]
        public string MMEA_KayConnectionString2 {
            get {
                return ((string)(this["MMEA_KayConnectionString2"]));
            }
        }



        private static readonly string CONFIG_CONNECTION_ODBC = "ConnectionStringMMXSPODBC";
        private static readonly string PROPERTY_CONNECTION_SQL = "MMEAConnectionString";
        private static readonly string PROPERTY_CONNECTION_ODBC = "ConnectionStringMMXSPODBC";
        public override object this[string propertyName] 
        {
            get
            {
                #region ODBC -> Microsoft SQL Server
                if (PROPERTY_CONNECTION_ODBC.Equals(propertyName))
                {
                    return System.Configuration.ConfigurationManager.ConnectionStrings[CONFIG_CONNECTION_ODBC].ConnectionString;
                }

                if (PROPERTY_CONNECTION_SQL.Equals(propertyName))
                {
                    if (BaseDataManager.SqlConnectionString == null)
                    {
                        BaseDataManager.SqlConnectionString = LinqHelper.OdbcToSqlServerString(
                            System.Configuration.ConfigurationManager.ConnectionStrings[CONFIG_CONNECTION_ODBC].ConnectionString);
                    }

                    return BaseDataManager.SqlConnectionString;
                }
                #endregion

                return base[propertyName];
            }
        }
    }
}
