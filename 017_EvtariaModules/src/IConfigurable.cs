using System.Collections.Specialized;

namespace Evtaria.Modules
{
    /// <summary>
    /// Provides methods to handle configuration info (e.g. for sub services).
    /// </summary>
    public interface IConfigurable
    {
        /// <summary>
        /// The name of the config file to use. By specifying a file name, it is possible that
        /// the service framework initializes the configuration when loading the sub service. 
        /// </summary>
        string ConfigFileName { get; }
        /// <summary>
        /// The name of the configuration group that holds this object's settings.
        /// </summary>
        string ConfigGroup { get; }

        /// <summary>
        /// Sets all configurable properties of the sub service. 
        /// </summary>
        /// <param name="configCollection">The NameValueCollection object which containts the configurable properties as key value pairs.</param>
        void SetProperties(NameValueCollection configCollection);

        /// <summary>
        /// Returns all configurable properties of the sub service as key value pairs.
        /// </summary>
        /// <returns>Returns a filled NameValueCollection object on success otherwise NULL.</returns>
        NameValueCollection GetProperties();
    }
}
