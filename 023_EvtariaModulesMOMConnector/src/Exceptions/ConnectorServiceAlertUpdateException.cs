/*
 * Another leaf under ConnectorServiceOperationException, parallel to the acknowledgement
 * exception, with no added members. Callers can tell it apart only by type, because every
 * constructor passes its arguments unchanged to the base.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class ConnectorServiceAlertUpdateException : ConnectorServiceOperationException
    {
        public ConnectorServiceAlertUpdateException() { }
        public ConnectorServiceAlertUpdateException(string strMessage)
            : base(strMessage)
        { }
        public ConnectorServiceAlertUpdateException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        { }
        public ConnectorServiceAlertUpdateException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException) 
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
