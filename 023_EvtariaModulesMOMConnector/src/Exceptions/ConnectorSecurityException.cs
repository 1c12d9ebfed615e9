/*
 * Adds nothing beyond a separate type under ConnectorServiceException. All four constructors
 * delegate directly to base constructors with the same parameters, so the base decides how the
 * message, status and inner exception are kept.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class ConnectorSecurityException : ConnectorServiceException
    {
        public ConnectorSecurityException() { }
        public ConnectorSecurityException(string strMessage)
            : base(strMessage)
        { }
        public ConnectorSecurityException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        { }
        public ConnectorSecurityException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException) 
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
