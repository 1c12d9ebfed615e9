namespace Evtaria.Web.UI.Controls.ScheduleControl.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(System.Configuration.SettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.ConnectionString)]
        [System.Configuration.DefaultSettingValue("Dsn=message master xsp;uid=sa;app=Microsoft® Visual Studio® 2005;wsid=DEVHOST;database=MMXSP;network=DBMSSOCN;address=127.0.0.1\\MESSAGEMASTER,1280")]
        public string MMXSPConnectionString
        {
            get
            {
                return ((string)(this["MMXSPConnectionString"]));
            }
        }

        public Settings()
        {
        }
    }
}
