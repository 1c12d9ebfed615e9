/*
 * A leaf type under ConnectorServiceOperationException with no extra fields or logic. A catch for
 * ConnectorServiceOperationException or ConnectorServiceException also takes it, and each
 * constructor just relays its arguments to the base.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class ConnectorServiceAlertAcknowledgementException : ConnectorServiceOperationException
    {
        public ConnectorServiceAlertAcknowledgementException() { }
        public ConnectorServiceAlertAcknowledgementException(string strMessage)
            : base(strMessage)
        { }
        public ConnectorServiceAlertAcknowledgementException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        { }
        public ConnectorServiceAlertAcknowledgementException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException) 
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
