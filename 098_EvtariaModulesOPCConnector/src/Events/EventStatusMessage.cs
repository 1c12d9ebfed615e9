/*
 * Turns one XML message into typed event status fields. ParseMessage reads the header attributes,
 * then the meta items for ticket data, then the event parameters for the event fields, using four
 * lookup helpers that check a list of present keys before reading a value. The constructor sets
 * sentinels (-1 category and ticket, ushort.MaxValue event type) that IsValidEventMessage tests
 * after parsing. EqualsCondition compares two parsed condition events, and ToString gives a
 * one-line summary for logging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evtaria.Common.Logging;
using Evtaria.Xml;
using Opc.Ae;

namespace Evtaria.Modules.OPCConnector.Events {

    public class EventStatusMessage : MmMessage {
        public string Source { get; private set; }
        public string ChangeMask { get; private set; }
        public string NewState { get; private set; }
        public string ConditionQuality { get; private set; }
        public bool AckRequired { get; private set; }
        public DateTime Time { get; private set; }
        public DateTime ActiveTime { get; private set; }
        public int Cookie { get; private set; }
        public string Attribute { get; private set; }
        public string Quality { get; private set; }
        public string ClientHandle { get; private set; }
        public string ActorID { get; private set; }
        public string ConditionName { get; private set; }
        public string SubConditionName { get; private set; }
        /// <summary>
        /// Set only by callers; ParseMessage never writes it.
        /// </summary>
        public bool CycleProcessed { get; set; }
        public EventType EventType { get; private set; }
        public int EventCategory { get; private set; }
        public string Severity { get; private set; }
        public string Message { get; private set; }
        public int TicketId { get; private set; }
        public string TicketStatus { get; set; }
        /// <summary>
        /// Starts at 0 in the constructor, and ParseMessage does not touch it, so only callers
        /// change the count.
        /// </summary>
        public int AcknowledgmentAttempt { get; set; }
        public int Index { get; private set; }
        public string StrRef { get; private set; }
        public int SessionId { get; private set; }

        /// <summary>
        /// Valid only when an EventType was parsed (not the ushort.MaxValue sentinel) and a
        /// category was found; a message still carrying the sentinel reads as invalid here.
        /// </summary>
        public bool IsValidEventMessage => (int)this.EventType != (int)ushort.MaxValue && this.EventCategory != -1;

        public CXMLMessage OriginalXMLMessage { get; private set; }
        public string StatusBody { get; set; }
        public string ResolvedBy { get; set; }

        /// <summary>
        /// These sentinels mark a message as unparsed. ParseMessage overwrites all three, so
        /// IsValidEventMessage only means something after it runs.
        /// </summary>
        public EventStatusMessage(CTraceLogger logger)
          : base(logger) {
            this.AcknowledgmentAttempt = 0;
            this.EventCategory = -1;
            this.TicketId = -1;
            this.EventType = (EventType)ushort.MaxValue;
        }

        /// <summary>
        /// Call this before reading any parsed property. Missing header numbers become 0 because
        /// int.TryParse writes 0 on failure. Missing string parameters stay null, except StrRef and
        /// StatusBody, which become empty.
        /// </summary>
        public void ParseMessage(CXMLMessage xmlMessage) {
            this.OriginalXMLMessage = xmlMessage;
            int result1;
            int.TryParse(xmlMessage.GetNodeValue("mm_message/mm_header/@index"), out result1);
            this.Index = result1;
            string nodeValue1 = xmlMessage.GetNodeValue("mm_message/mm_header/@strref");
            this.StrRef = nodeValue1 ?? string.Empty;
            int result2;
            int.TryParse(xmlMessage.GetNodeValue("mm_message/mm_header/@sessionid"), out result2);
            this.SessionId = result2;
            string nodeValue2 = xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp");
            // TryParse always sets its out argument, so an absent or unreadable timestamp leaves
            // Time at DateTime.MinValue rather than this MaxValue seed.
            DateTime result3 = DateTime.MaxValue;
            DateTime.TryParse(nodeValue2, out result3);
            this.Time = result3;
            NameValueCollection metaItems = xmlMessage.GetMetaItems();
            // Snapshot of the keys that are present. The helpers check it with List.Contains, an
            // exact-case match, before they read the collection.
            List<string> list = new List<string>((IEnumerable<string>)metaItems.AllKeys);
            // Ticket fields come from the meta items, not the event parameters. If there is no
            // EATicketID, the -1 sentinel stays.
            this.TicketId = this.GetParameterInt("EATicketID", list, metaItems, -1);
            this.TicketStatus = this.GetParameterString("EATicketStatus", list, metaItems);
            this.ResolvedBy = this.GetParameterString("EAResolvedBy", list, metaItems);
            this.StatusBody = xmlMessage.GetNodeValue("mm_message/mm_body");
            if (this.StatusBody == null)
                this.StatusBody = string.Empty;
            NameValueCollection eventParameters = xmlMessage.GetEventParameters();
            list = new List<string>((IEnumerable<string>)eventParameters.AllKeys);
            try {
                // A missing EventType passes null to Enum.Parse, and an unknown name also fails.
                // Both throw, and the catch restores the ushort.MaxValue sentinel, so
                // IsValidEventMessage returns false.
                this.EventType = (EventType)Enum.Parse(typeof(EventType), this.GetParameterString("EventType", list, eventParameters));
            } catch {
                this.EventType = (EventType)ushort.MaxValue;
            }
            // An absent key keeps -1, but a present value that fails to parse gives 0 through
            // GetParameterInt; for example, "abc" gives category 0.
            this.EventCategory = this.GetParameterInt("EventCategory", list, eventParameters, -1);
            this.Message = this.GetParameterString("Message", list, eventParameters);
            this.NewState = this.GetParameterString("NewState", list, eventParameters);
            this.Quality = this.GetParameterString("Quality", list, eventParameters);
            this.Severity = this.GetParameterString("Severity", list, eventParameters);
            this.Source = this.GetParameterString("Source", list, eventParameters);
            this.SubConditionName = this.GetParameterString("SubConditionName", list, eventParameters);
            this.Cookie = this.GetParameterInt("Cookie", list, eventParameters, 0);
            this.ConditionQuality = this.GetParameterString("ConditionQuality", list, eventParameters);
            this.ConditionName = this.GetParameterString("ConditionName", list, eventParameters);
            this.ClientHandle = this.GetParameterString("ClientHandle", list, eventParameters);
            this.ChangeMask = this.GetParameterString("ChangeMask", list, eventParameters);
            this.ActorID = this.GetParameterString("ActorID", list, eventParameters);
            // Read as a tick count. An absent key gives DateTime.MaxValue, but unlike the other
            // fields, a present non-numeric value throws out of ParseMessage.
            this.ActiveTime = this.GetParameterDateTime("ActiveTime", list, eventParameters);
            this.AckRequired = this.GetParameterBool("AckRequired", list, eventParameters, false);
        }

        /// <summary>
        /// True only when both messages are Condition events with equal ConditionName,
        /// EventCategory and Source, with strings compared ordinally. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool EqualsCondition(EventStatusMessage eventMessage) {
            if (eventMessage.EventType != EventType.Condition || this.EventType != EventType.Condition)
                return false;
            if (eventMessage.ConditionName != this.ConditionName)
                return false;
            if (eventMessage.EventCategory != this.EventCategory)
                return false;
            return !(eventMessage.Source != this.Source);
        }

        /// <summary>
        /// "1" maps to true, and other text goes to bool.TryParse, which accepts "true" or "false"
        /// in any case. A failed parse logs the key and returns false whatever the default is, so
        /// "0" gives false.
        /// </summary>
        private bool GetParameterBool(string strKey, List<string> listKeys, NameValueCollection metaItems, bool bDefaultValue) {
            bool result = bDefaultValue;
            if (listKeys.Contains(strKey)) {
                string s = metaItems[strKey];
                if (s != null)
                    if (s.Equals("1")) {
                        result = true;
                    } else {
                        if (!bool.TryParse(s, out result))
                            this.Logger.LogDebug("Unable to parse: " + strKey);
                    }
            }
            return result;
        }

        private DateTime GetParameterDateTime(string strKey, List<string> listKeys, NameValueCollection metaItems) {
            DateTime result = DateTime.MaxValue;
            if (listKeys.Contains(strKey))
                result = new DateTime(long.Parse(metaItems[strKey]));
            return result;
        }

        /// <summary>
        /// Returns null when the key is absent.
        /// </summary>
        private string GetParameterString(string strKey, List<string> listKeys, NameValueCollection metaItems) {
            string result = null;
            if (listKeys.Contains(strKey))
                result = metaItems[strKey];
            return result;
        }

        /// <summary>
        /// An absent key returns the default. A present key whose value fails int.TryParse returns
        /// 0, because TryParse overwrites result, and the key is logged.
        /// </summary>
        private int GetParameterInt(string strKey, List<string> listKeys, NameValueCollection metaItems, int iDefaultValue) {
            int result = iDefaultValue;
            if (listKeys.Contains(strKey)) {
                if (!int.TryParse(metaItems[strKey], out result))
                    this.Logger.LogDebug("Unable to parse: " + strKey);
            }
            return result;
        }

        /// <summary>
        /// Summary of ticket and condition fields for log lines; it leaves out EventType, Severity
        /// and Message.
        /// </summary>
        public override string ToString() {
            return $"Condition Details - Alert status: {TicketStatus}; Source: {Source}; Condition: {ConditionName}; Category: {EventCategory}; AckRequired: {AckRequired}; Time: {Time}; ActiveTime: {ActiveTime}; Resolved By: {ResolvedBy}; Cookie: {Cookie}; Subcondition: {SubConditionName}. ";
        }
    }
}
