using System.Resources;

namespace Evtaria.Modules.Connectors
{
    /// <summary>
    /// Describes an IConnector.
    /// </summary>
    /// <remarks>
    /// Not thread-safe.
    /// </remarks>
    public class ConnectorDefinition
    {
        /// <summary>
        /// Gets or sets name of the IConnector assembly (excluding ".dll").
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets name for UI purposes.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a longer description.
        /// </summary>
        /// <remarks>
        /// Can be HTML-marked-up.
        /// </remarks>
        public string DescriptionLong { get; set; }

        /// <summary>
        /// Gets or sets tags like "ODBC" or "XML".
        /// </summary>
        public string[] Tags { get; set; }

        /// <summary>
        /// Gets or sets the icon for UI.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the IConnector's polling mode.
        /// </summary>
        public PollingModes PollingMode { get; set; }

        /// <summary>
        /// Gets or sets the IConnector's high availability mode.
        /// </summary>
        public HighAvailabilityModes HighAvailabilityMode { get; set; }

        /// <summary>
        /// Gets or sets the IConnector's additional options.
        /// </summary>
        public ConnectorOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ResourceManager"/> for the connector (if any).
        /// </summary>
        public ResourceManager ResourceManager { get; set; }
    }
}
