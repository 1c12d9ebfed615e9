/*
 * Sits under ConnectorServiceOperationException, two levels below ConnectorServiceException, and
 * adds nothing. A handler for either ancestor also catches it, and every constructor only forwards
 * its arguments to the base.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class ConnectorInitializationException : ConnectorServiceOperationException
    {
        public ConnectorInitializationException() { }
        public ConnectorInitializationException(string strMessage)
            : base(strMessage)
        { }
        public ConnectorInitializationException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        { }
        public ConnectorInitializationException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
