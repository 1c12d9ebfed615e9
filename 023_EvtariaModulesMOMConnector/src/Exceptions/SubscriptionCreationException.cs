/*
 * Derives from ConnectorServiceSetupException rather than ConnectorServiceException and adds no
 * members. Each constructor forwards its message, optional ServiceStatuses value and inner
 * exception unchanged to the matching base constructor.
 */
using System;

namespace Evtaria.Modules.MOMConnector.Exceptions
{
    public class SubscriptionCreationException : ConnectorServiceSetupException
    {
        public SubscriptionCreationException() { }
        public SubscriptionCreationException(string strMessage)
            : base(strMessage)
        { }
        public SubscriptionCreationException(string strMessage, Exception exInnerException)
            : base(strMessage, exInnerException)
        { }
        public SubscriptionCreationException(string strMessage, ServiceStatuses serviceStatus, Exception exInnerException)
            : base(strMessage, serviceStatus, exInnerException)
        { }
    }
}
