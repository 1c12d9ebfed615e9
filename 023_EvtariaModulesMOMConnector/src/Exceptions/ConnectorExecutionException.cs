/*
 * Derives straight from ConnectorServiceException and adds no state or behaviour. Each constructor
 * passes its arguments unchanged to the matching base constructor, so callers can catch this type
 * on its own or as the base.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class ConnectorExecutionException : ConnectorServiceException
    {
        public ConnectorExecutionException() { }
        public ConnectorExecutionException(string strMessage)
            : base(strMessage) { }
        public ConnectorExecutionException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException) { }
        public ConnectorExecutionException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
