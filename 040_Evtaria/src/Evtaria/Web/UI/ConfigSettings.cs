using System.Collections.Generic;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.ConfigurationControl;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Base for settings that are read through a ConfigManager for one component. State goes from
    /// Uninitialized to Initialized or InitError; derived classes set the later states. Only OK
    /// counts as no error.
    /// </summary>
    public abstract class ConfigSettings
    {
        public enum ConfigStates
        {
            Uninitialized = 0,
            InitError = 1,
            Initialized = 2,
            RequestSettingsError = 3,
            RequestSettingsTimeout = 4,
            OK = 5
        }

        protected ConfigManager m_configManager = null;

        protected ConfigManager ConfigManager { get { return m_configManager; } }
        protected string Component { get; set; }
        protected bool ServerSide { get; set; }

        public string ErrorString { get; protected set; }
        
        public ConfigStates State { get; protected set; }
        
        public bool Error { get { return (State != ConfigStates.OK); } }
        /// <summary>
        /// Relies on the numeric order of ConfigStates: the error and timeout states after
        /// Initialized still count as initialized, so no re-initialization is attempted for them.
        /// </summary>
        protected bool IsInitialized { get { return State >= ConfigStates.Initialized; } }

        /// <summary>
        /// initializes new instance
        /// </summary>
        /// <param name="strComponentName">component name to use</param>
        /// <param name="bServerSide">if server side, the config manager is created directly.
        /// in stand alone mode, the config manager is requested from web clients that accessed 
        /// this server recently</param>
        public ConfigSettings(string strComponentName, bool bServerSide)
        {
            Component = strComponentName;
            ServerSide = bServerSide;
            Initialize(strComponentName, bServerSide);
        }

        /// <summary>
        /// initializes config manager (after instantiation).
        /// </summary>
        /// <param name="strComponentName">component name to use</param>
        /// <param name="bServerSide">if server side, the config manager is created directly.
        /// in stand alone mode, the config manager is requested from web clients that accessed 
        /// this server recently</param>
        protected void Initialize(string strComponentName, bool bServerSide)
        {
            // Does nothing if already initialized, so repeated calls do not create a second
            // manager.
            if (IsInitialized)
                return;

            State = ConfigStates.Uninitialized;
                        
            m_configManager = ComponentManager.GetConfigManager(strComponentName, bServerSide, ConfigManager.REQUEST_TIMEOUT);
            if (m_configManager == null)
            {
                ComponentManager cm = ComponentManager.GetInstance();
                // Keeps the previous ErrorString when the component manager reports no error text.
                if (!string.IsNullOrEmpty(cm.LastError))
                    ErrorString = cm.LastError;
                State = ConfigStates.InitError;
            }
            else
                State = ConfigStates.Initialized;
        }

        /// <summary>
        /// Returns configured Integer-Value in chosen Configmanager by the given Key
        /// if key doesn't exist, null is returned
        /// </summary>
        /// <param name="strKey">Key of the config-value that should be returned</param>
        /// <param name="dictSettings">ConfigManager dictionary with global config-settings</param>
        /// <returns>Integer Value</returns>       
        protected int? GetSettingValueInt(string strKey, Dictionary<string, ConfigItemGlobal> dictSettings)
        {
            // Returns null both when the key is missing and when its value is not an integer, so
            // callers cannot tell the two apart.
            if (dictSettings == null)
                return null;

            ConfigItemGlobal ci;
            int n;
            if (dictSettings.TryGetValue(strKey, out ci) &&
                int.TryParse(ci.Value, out n))
                return n;
            return null;
        }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        /// <param name="bRefresh">if set to <c>true</c> [refresh].</param>
        protected abstract void InitializeData(bool bRefresh);

        /// <summary>
        /// Refreshes the config settings.
        /// </summary>
        public void RefreshSettings()
        {
            // Retries initialization once if an earlier attempt failed; if it still fails, the
            // data is left unchanged without raising an error.
            if (!IsInitialized)
                Initialize(Component, ServerSide);
            if (!IsInitialized)
                return;

            InitializeData(true);
        }
    }
}
