using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    /// <summary>
    /// Thrown by the connector service
    /// </summary>
    public class ConnectorServiceException : ModuleException
    {
        /// <summary>
        /// Possible states for the connector service
        /// </summary>
        public ServiceStatuses ServiceStatus { get; protected set; }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceException()
        {
            // Every constructor but the last reports UnknownError. Derived types overwrite it
            // after this runs.
            ServiceStatus = ServiceStatuses.UnknownError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceException(string strMessage)
            : base(strMessage)
        {
            ServiceStatus = ServiceStatuses.UnknownError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceException(
            string strMessage,
            Exception exInnerException)
            : base(strMessage, exInnerException)
        {
            ServiceStatus = ServiceStatuses.UnknownError;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceException(
            string strMessage,
            ServiceStatuses serviceStatus,
            Exception exInnerException)
            : base(strMessage, exInnerException)
        {
            // Only this constructor takes the status from the caller.
            ServiceStatus = serviceStatus;
        }
    }
}
