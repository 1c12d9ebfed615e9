/*
 * Turns one alarm and event notification into an inbound connector event message. CreateMessage
 * first records the refresh flags, then builds the header and standard parameters in
 * CreateBaseMessage, then appends the returned attributes in AppendAttributes. Subclasses override
 * CreateBaseMessage to add their own fields. The flags must be set before CreateBaseMessage runs,
 * because it writes them into the message and picks the event name from them. The latest
 * notification handled is kept for ToString, and the list of added attribute names grows across
 * calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Opc.Ae;
using Evtaria.Modules.OPCConnector.OpcInterfaces.Ae;
using Evtaria.Common.Logging;
using Evtaria.Xml;

namespace Evtaria.Modules.OPCConnector.Events
{
    public class AeSimpleEventMessage : AeEventMessage
    {
        /// <summary>
        /// Assigned by CreateBaseMessage and read by ToString.
        /// </summary>
        public EventNotification EventNotification { get; private set; }

        public bool Refresh { get; set; }
        public bool LastRefresh { get; set; }

        /// <summary>
        /// Filled by AppendAttributes; nothing in this class clears it, so it accumulates over
        /// every message built by this instance.
        /// </summary>
        public List<string> AttributesAdded { get { return m_listAttributesAdded; } }
        public List<string> CustomEventParametersAdded { get { return m_listCustomEventParametersAdded; } }

        private List<string> m_listAttributesAdded = new List<string>();
        private List<string> m_listCustomEventParametersAdded = new List<string>();

        public AeSimpleEventMessage(CTraceLogger logger) : base(logger) {}

        /// <summary>
        /// Order matters: Refresh and LastRefresh are assigned first because CreateBaseMessage
        /// copies them into the message and uses Refresh to choose between AE_RefreshEvent and
        /// AE_Event.
        /// </summary>
        public virtual CXMLMessage CreateMessage(AeSubscription subscription,  EventNotification notification, string strName, NameValueCollection col, Opc.Ae.Attribute[] availableAttributes, bool bRefresh, bool bLastRefresh)
        {
            Refresh = bRefresh;
            LastRefresh = bLastRefresh;

            CXMLMessage message = CreateBaseMessage(subscription, notification, strName);
            AppendAttributes(message, notification, availableAttributes);

            return message;
        }

        protected virtual void AppendAttributes(CXMLMessage message, EventNotification notification, Opc.Ae.Attribute[] availableAttributes)
        {
            // Reads the parameters CreateBaseMessage already wrote, so attributes are added next
            // to them and the whole set is written back at the end.
            XmlEventParameterCollection parameters = message.GetEventParameters2();

            // Names taken from EventParameters.AE_PARAMETERS; an attribute whose name is in this
            // list is stored under an Attribute_ prefix so it does not overwrite the standard
            // parameter of the same name.
            var eventParameters = new List<string>(EventParameters.AE_PARAMETERS);

            // With no attribute values or no descriptors, the loop is skipped and the parameters
            // are written back unchanged.
            if (notification.Attributes != null && availableAttributes != null)
            {
                // Attributes are matched by position: the value at index a in the notification
                // belongs to descriptor a. Null descriptors are skipped, and descriptors past the
                // end of the values get nothing; with three descriptors and two values, only the
                // first two are used.
                for (int a = 0; a < availableAttributes.Length; a++)
                {
                    Opc.Ae.Attribute attribute = availableAttributes[a];
                    if (attribute == null) continue;

                    if (a < notification.Attributes.Count)
                    {
                        object objAttr = notification.Attributes[a];
                        string strAttr;
                        // A null value becomes an empty string for the string setter and the debug
                        // log.
                        if (objAttr == null) strAttr = ""; else strAttr = objAttr.ToString();

                        if (!eventParameters.Contains(attribute.Name))
                        {
                            // DateTime values go through the nullable overload so they keep a date
                            // form; every other type is written as its string form.
                            if (objAttr != null && objAttr.GetType() == typeof(System.DateTime))
                            {
                                parameters.SetParamIfHasValue(attribute.Name, (DateTime?)objAttr);
                            }
                            else
                            {
                                parameters.SetParamIfNotEmpty(attribute.Name, strAttr);
                            }
                            m_listAttributesAdded.Add(attribute.Name);
                        }
                        else
                        {
                            // A name clash is stored under the prefixed name; for example an
                            // attribute named Severity would be written as Attribute_Severity,
                            // with a debug line recording the rename.
                            if (!m_listAttributesAdded.Contains("Attribute_" + attribute.Name))
                            {
                                if (objAttr != null && objAttr.GetType() == typeof(System.DateTime))
                                {
                                    parameters.SetParamIfHasValue("Attribute_" + attribute.Name, (DateTime?)objAttr);
                                }
                                else
                                {
                                    parameters.SetParamIfNotEmpty("Attribute_" + attribute.Name, strAttr);
                                }
                                m_listAttributesAdded.Add(attribute.Name);
                                Logger.LogDebugFormat("Duplicate parameter name. Attribute '{0}' added as '{1}'", attribute.Name, "Attribute_" + attribute.Name);
                            }
                            else
                            {
                                Logger.LogDebugFormat("Attribute '{0}' not added due to duplicate name. Value {1}.", attribute.Name, strAttr);
                            }
                        }
                    }
                }
            }

            // Written back once, after every attribute has been handled.
            message.PutEventParameters(parameters, true);
        }

        protected virtual CXMLMessage CreateBaseMessage(AeSubscription subscription,  EventNotification notification, string strName)
        {
            EventNotification = notification;

            // Starts a ConnectorEvent message, marks it inbound and stamps it with the
            // notification time converted to UTC.
            CXMLMessage message = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "NewConnectorEvent", 0, "", "", "");
            message.PutNode("mm_message/mm_header/@subtype", "inbound");
            message.SetTimestamp(notification.Time.ToUniversalTime());
            message.PutEventParameter("Source", notification.SourceID);
            // EventType is written as its integer value, not its enum name.
            message.PutEventParameter("EventType", ((int)notification.EventType).ToString());
            message.PutEventParameter("EventCategory", notification.EventCategory.ToString());
            // The severity bounds come from the subscription's filter, not from the notification,
            // so each event carries the range in force for its subscription.
            message.PutEventParameter("HighSeverity", subscription.HighSeverity.ToString());
            message.PutEventParameter("LowSeverity", subscription.LowSeverity.ToString());
            message.PutEventParameter("Severity", notification.Severity.ToString());
            message.PutEventParameter("Message", notification.Message);
            message.PutEventParameter("Refresh", Refresh.ToString());
            message.PutEventParameter("LastRefresh", LastRefresh.ToString());

            // Refresh is set by CreateMessage before this runs; a refresh callback gets the
            // AE_RefreshEvent name, a live event AE_Event.
            if (Refresh == true)
            {
                message.PutNode("mm_message/mm_event/@name", "AE_RefreshEvent");
            }
            else
            {
                message.PutNode("mm_message/mm_event/@name", "AE_Event");
            }

            // ClientHandle is added only when the notification carries one.
            if (notification.ClientHandle != null)
            {
                message.PutEventParameter("ClientHandle", notification.ClientHandle.ToString());
            }

            return message;
        }

        public override string ToString()
        {
            // Uses the notification kept by the latest CreateBaseMessage call.
            return String.Format("Event Type: {0}; Category: {1}; Cond: {2}; SubCond: {3}; Msg: {4}", (int)EventNotification.EventType, EventNotification.EventCategory, EventNotification.ConditionName, EventNotification.SubConditionName, EventNotification.Message);
        }
    }
}
