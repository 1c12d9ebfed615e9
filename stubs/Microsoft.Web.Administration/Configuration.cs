// Plain stand-in for the host configuration of Microsoft.Web.Administration (the IIS
// configuration API). With no IIS on this machine the applicationHost configuration holds no
// locations, and a section asked for is not found, as IIS reports a missing one.
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Web.Administration
{
    public partial class ServerManager
    {
        public Configuration GetApplicationHostConfiguration()
        {
            return new Configuration();
        }
    }

    public class Configuration
    {
        public string[] GetLocationPaths()
        {
            return new string[0];
        }

        public ConfigurationSection GetSection(string sectionPath, string locationPath)
        {
            throw new FileNotFoundException(string.Format("The section {0} is not found for {1}: there is no IIS here.", sectionPath, locationPath));
        }
    }

    public class ConfigurationSection
    {
        private readonly Dictionary<string, object> m_attributes = new Dictionary<string, object>();

        public object this[string attributeName]
        {
            get { return m_attributes.TryGetValue(attributeName, out object value) ? value : null; }
            set { m_attributes[attributeName] = value; }
        }
    }
}
