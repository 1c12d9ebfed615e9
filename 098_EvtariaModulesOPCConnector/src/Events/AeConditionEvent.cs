/*
 * Extends the tracking alarm and event message with condition fields: condition and sub-condition
 * names, change mask, new state, quality, acknowledgement flag, activation time and cookie. It
 * reads the parameter collection the base message already holds, adds these entries and writes the
 * collection back into the message, so the base fields stay and the condition fields are layered
 * on top.
 */
using System;
using Opc.Ae;
using Evtaria.Modules.OPCConnector.OpcInterfaces.Ae;
using Evtaria.Common.Logging;
using Evtaria.Xml;


namespace Evtaria.Modules.OPCConnector.Events
{
    public class AeConditionEvent : AeTrackingEventMessage
    {
        public AeConditionEvent(CTraceLogger logger) : base(logger) {}

        protected override CXMLMessage CreateBaseMessage(AeSubscription subscription, Opc.Ae.EventNotification notification, string strName)
        {
            CXMLMessage message = base.CreateBaseMessage(subscription, notification, strName);
            XmlEventParameterCollection parameters = message.GetEventParameters2();

            parameters.SetParamIfNotEmpty("ConditionName", notification.ConditionName);
            parameters.SetParamIfNotEmpty("SubConditionName", notification.SubConditionName);
            parameters.SetParamIfNotEmpty("ChangeMask", notification.ChangeMask.ToString());
            parameters.SetParamIfNotEmpty("NewState", notification.NewState.ToString());
            parameters.SetParamIfNotEmpty("Quality", notification.Quality.ToString());
            parameters.SetParamIfNotEmpty("AckRequired", notification.AckRequired.ToString());
            // ActiveTime is cast to a nullable DateTime so the has-value overload writes it as a
            // date instead of its ToString text.
            parameters.SetParamIfHasValue("ActiveTime", (DateTime?)notification.ActiveTime);
            parameters.SetParamIfNotEmpty("Cookie", notification.Cookie.ToString());
            message.PutEventParameters(parameters, true);

            return message;
        }
    }
}
