namespace RemoteCLI.Properties
{
    /// <summary>
    /// The user's stored defaults: the service address, login, provider, and how many seconds a
    /// synchronous raise waits for the event's status. SETURL, SETLOGIN, SETPROVIDER and
    /// DELSETTINGS save them to the user's configuration.
    /// </summary>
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

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8080/EventProviderAPIWS.asmx")]
        public string EAWebServiceURL
        {
            get { return ((string)(this["EAWebServiceURL"])); }
            set { this["EAWebServiceURL"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserName
        {
            get { return ((string)(this["UserName"])); }
            set { this["UserName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password
        {
            get { return ((string)(this["Password"])); }
            set { this["Password"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Provider
        {
            get { return ((string)(this["Provider"])); }
            set { this["Provider"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int SyncTimeout
        {
            get { return ((int)(this["SyncTimeout"])); }
            set { this["SyncTimeout"] = value; }
        }
    }
}
