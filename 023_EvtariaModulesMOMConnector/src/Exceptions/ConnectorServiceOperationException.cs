/*
 * An intermediate level between ConnectorServiceException and the initialization, acknowledgement
 * and update exceptions derived from it. Catching this type handles all three together, and its
 * constructors only forward their arguments.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class ConnectorServiceOperationException : ConnectorServiceException
    {
        public ConnectorServiceOperationException() { }
        public ConnectorServiceOperationException(string strMessage)
            : base(strMessage)
        { }
        public ConnectorServiceOperationException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        { }
        public ConnectorServiceOperationException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
