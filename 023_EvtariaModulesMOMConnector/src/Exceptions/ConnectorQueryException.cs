/*
 * A thin subclass of ConnectorServiceException with no members of its own. It exists only as a
 * distinct type to throw and catch, and each overload forwards its message, status and inner
 * exception to the base.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class ConnectorQueryException : ConnectorServiceException
    {
        public ConnectorQueryException() { }
        public ConnectorQueryException(string strMessage)
            : base(strMessage)
        { }
        public ConnectorQueryException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        { }
        public ConnectorQueryException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
