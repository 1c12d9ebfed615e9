namespace Evtaria.Web.UI {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Evtaria.Models;
    using Evtaria.Web.UI;
    using Evtaria.Web.UI.Controls;
    using Evtaria.Web.UI.Controls.ConfigurationControl;
    using Resources;

    /// <summary>
    /// classe in che viene gestita la configurazione generica.
    /// l'estensione di questa classe permette di gestire in automatico il ConfigManageer 
    /// </summary>
    public abstract class ConfigPage : BasePage {
        /// <summary>
        /// riferimento al contronller di configurazione
        /// </summary>
        protected ConfigManager m_configManager;
        /// <summary>
        /// riferimento al contronller di configurazione
        /// </summary>
        protected ConfigManager ConfigManager {
            get {
                return m_configManager;
            }
        }
        /// <summary>
        /// flag che sottolinea se ci sono stati errori durante l'inizializzazione
        /// </summary>
        protected bool ConfigInitError { get; set; }
        /// <summary>
        /// restiutuisce l'errore della configurazione
        /// </summary>
        /// <returns></returns>
        protected string GetConfigError(ConfigManager configManager) {
            // A request timeout gets a localized user message instead of the raw error text, so
            // LastError is shown only for other error types.
            if (configManager.LastErrorType == ConfigManager.ErrorType.Timeout)
                return UserMessages.ERROR_CONFIG_TIMEOUT_KERNEL;
            return configManager.LastError;
        }
        /// <summary>
        /// funzione che inizializza il m_configManager ed in caso di errore restituisce il error sull'oggetto HeaderControl
        /// </summary>
        /// <param name="headerControl">header di pagina utilizzato in caso di errore</param>
        /// <param name="strComponentName">nome componente di cui si vuole chiedere la configurazione</param>
        /// <param name="bServerSide">definisce se richiedere la versione server side della configurazione o no</param>
        protected void InitConfigManager(HeaderControl headerControl, string strComponentName, bool bServerSide) {
            // The manager is asked with the fixed request timeout, and a null result means the
            // component configuration could not be obtained.
            m_configManager = ComponentManager.GetConfigManager(strComponentName, bServerSide, ConfigManager.REQUEST_TIMEOUT);
            if (m_configManager == null) {
                ComponentManager manager = ComponentManager.GetInstance();
                // The header is set and the error flag raised only when the component manager
                // reports an error text, so a null manager with an empty LastError leaves
                // ConfigInitError false and callers must still check m_configManager for null.
                if (!String.IsNullOrEmpty(manager.LastError)) {
                    headerControl.SetHeader(manager.LastError, HeaderTypes.Error);
                    ConfigInitError = true;
                }
            }
        }
    }
}
