/*
 * Exception type whose constructors mark the service status as InvalidStatus. The exception is
 * that an explicit status passed by the caller goes through unchanged.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    /// <summary>
    /// Exceptions thrown by the connector service while operation process
    /// </summary>
    public class ConnectorServiceInvalidStatusException : ConnectorServiceOperationException
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceInvalidStatusException()
        {
            // Set after the base constructor runs, so it replaces any status the base assigned.
            ServiceStatus = ServiceStatuses.InvalidStatus;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceInvalidStatusException(string strMessage)
            : base(strMessage)
        {
            // Set after the base constructor, so InvalidStatus wins.
            ServiceStatus = ServiceStatuses.InvalidStatus;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceInvalidStatusException(string strMessage, Exception exInnerException)
            : base(strMessage, ServiceStatuses.InvalidStatus, exInnerException)
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public ConnectorServiceInvalidStatusException(
            string strMessage, 
            ServiceStatuses serviceStatus, 
            Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        {
        }
    }
}
