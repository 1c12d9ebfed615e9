using System;

namespace Evtaria.Modules.MOMConnector
{
    /// <summary>
    /// Settings of a connector service.
    /// </summary>
    public class ConnectorService2007Settings
    {
        #region Properties
        /// <summary>
        /// Gets or sets the id of the connector.
        /// </summary>
        public Guid ConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the user principal name used for the web service.
        /// </summary>
        public string WebServiceUPN { get; set; }

        /// <summary>
        /// Gets or sets the service principal name of the web service.
        /// </summary>
        public string WebServiceSPN { get; set; }

        /// <summary>
        /// Gets or sets the url of the web service.
        /// </summary>
        public string WebServiceURL { get; set; }

        /// <summary>
        /// Gets or sets the language codes used when retrieving alerts.
        /// </summary>
        public string LanguageCodes { get; set; }

        /// <summary>
        /// Gets or sets the alert update tolerance.
        /// </summary>
        public int AlertUpdateTolerance { get; set; }

        /// <summary>
        /// Gets or sets whether verbose logging is enabled.
        /// </summary>
        public bool VerboseLogging { get; set; }

        /// <summary>
        /// Gets or sets the batch size used when retrieving alerts.
        /// </summary>
        public int BatchSize { get; set; }

        /// <summary>
        /// Gets or sets the interval after which the connection is recycled.
        /// </summary>
        public int RecycleConnectionInterval { get; set; }

        /// <summary>
        /// Gets or sets whether the connection is reinitialized on close.
        /// </summary>
        public bool ReinitializeConnectionOnClose { get; set; }

        /// <summary>
        /// Gets or sets the maximum length of an annotation.
        /// </summary>
        public int MaxAnnotationLength { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the settings for the given connector.
        /// </summary>
        /// <param name="connectorId">The id of the connector.</param>
        public ConnectorService2007Settings(Guid connectorId)
        {
            // Only the connector id is set here, and it is stored as given without any check.
            // Every other setting keeps its type default until a caller assigns it: the address,
            // identity and language-code strings stay null, the batch size, tolerance, interval
            // and annotation length stay 0, and both flags stay false. Code that reads these
            // settings must therefore either assign each value after construction or handle the
            // null, zero and false defaults itself.
            ConnectorId = connectorId;
        }
        #endregion
    }
}
