using Evtaria.Messaging.Transports;
using Evtaria.Common.Logging;

namespace Evtaria.Messaging.SOAP
{
    /// <summary>
    /// Traceable objects.
    /// </summary>
    public interface ITraceable
    {
        /// <summary>
        /// Gets or sets a value indicating whether to trace all requests.
        /// </summary>
        bool IsTraceRequestEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to trace all responses.
        /// </summary>
        bool IsTraceResponseEnabled { get; set; }

        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        string ComponentName { get; set; }

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        CTraceLogger Logger { get; set; }

        /// <summary>
        /// Gets or sets the desired log level.
        /// </summary>
        CTraceLogger.ELoggingLevel LoggingLevel { get; set; }
    }
}
