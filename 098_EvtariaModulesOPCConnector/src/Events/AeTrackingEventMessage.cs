/*
 * Adds the notification's ActorID to the simple alarm and event message; the condition message
 * derives from this class, so condition events carry it as well.
 */
using Opc.Ae;
using Evtaria.Modules.OPCConnector.OpcInterfaces.Ae;
using Evtaria.Common.Logging;
using Evtaria.Xml;

namespace Evtaria.Modules.OPCConnector.Events
{
    public class AeTrackingEventMessage : AeSimpleEventMessage
    {
        public AeTrackingEventMessage(CTraceLogger logger) : base(logger) {}

        protected override CXMLMessage CreateBaseMessage(AeSubscription subscription,  EventNotification notification, string strName)
        {
            CXMLMessage message = base.CreateBaseMessage(subscription, notification, strName);
            message.PutEventParameter("ActorID", notification.ActorID);
            return message;
        }
    }
}
