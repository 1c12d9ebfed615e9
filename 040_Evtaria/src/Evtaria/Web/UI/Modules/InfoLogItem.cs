using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// The logging level of one module or core service, as the logging settings page lists it.
    /// </summary>
    public class InfoLogItem
    {
        private List<string> m_connections = new List<string>();
        private List<ModuleServiceUIInfo> m_configItems = new List<ModuleServiceUIInfo>();

        public string Display { get; set; }

        public InfoLogItemLoggingLevels LoggingLevel { get; set; }

        /// <summary>
        /// The module's database id; the web portal and the client API have negative ids.
        /// </summary>
        public int ModuleId { get; set; }

        /// <summary>
        /// The module can only switch its file logging on or off.
        /// </summary>
        public bool OnOffOnly { get; set; }

        /// <summary>
        /// The names of the module's services on this server.
        /// </summary>
        public List<string> Connections { get { return m_connections; } }

        [ScriptIgnore]
        public ModuleUIInfo Module { get; set; }

        [ScriptIgnore]
        public List<ModuleServiceUIInfo> ConfigItems { get { return m_configItems; } }
    }

    /// <summary>
    /// A logging level that the page posts back for a module.
    /// </summary>
    public class InfoLogItemUpdate
    {
        public int ModuleId { get; set; }

        public InfoLogItemLoggingLevels LoggingLevel { get; set; }
    }
}
