/*
 * Parses an SNMP message from a stream and turns it into an event message. ReadMessageFromStream
 * reads the outer sequence and uses its first element, the version, to build a TrapV1Message or a
 * TrapV2Message; each fills the shared properties from its PDU. ConvertSnmpToXml then writes those
 * properties as event parameters. Subclasses call it first and add their own fields to the message
 * it returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Evtaria.Common.Conversion;
using Evtaria.Xml;

namespace Evtaria.Messaging.SNMP
{
    public abstract class SnmpMessage
    {
        #region Properties

        public SnmpVersion SnmpVersion
        {
            get;
            protected set;
        }

        public string AgentAddress
        {
            get;
            set;
        }

        public long Uptime
        {
            get;
            protected set;
        }

        public string Community
        {
            get;
            protected set;
        }

        public string Enterprise
        {
            get;
            protected set;
        }

        public List<SnmpVariableBind> ListBinds
        {
            get;
            protected set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Version 0 is SNMPv1 and 1 is SNMPv2c, as in the SNMP message header; any other value,
        /// such as 3 for SNMPv3, raises VersionNotSupported. A stream that does not start with a
        /// sequence, or whose first element is not an integer, raises ParseError.
        /// </summary>
        public static SnmpMessage ReadMessageFromStream(Stream stream)
        {
            if (stream == null)
                throw new SnmpFormatException("Data stream is null.", SnmpFormatError.ParseError);

            if (stream.CanRead == false)
                throw new SnmpFormatException("Data stream can not be read.", SnmpFormatError.ParseError);

            SnmpSequence firstSequence = SnmpObject.ReadObjectFromStream(stream) as SnmpSequence;
            if (firstSequence == null)
                throw new SnmpFormatException("First object must be a Seqence.", SnmpFormatError.ParseError);

            SnmpInteger version = firstSequence.Value[0] as SnmpInteger;
            if (version == null)
                throw new SnmpFormatException("Version could not be read.", SnmpFormatError.ParseError);

            switch (version.Value)
            {
                case 0x00:
                    return new TrapV1Message(firstSequence);

                case 0x01:
                    return new TrapV2Message(firstSequence);

                default:
                    throw new SnmpFormatException("Version not supported.", SnmpFormatError.VersionNotSupported);
            }
        }

        #endregion

        #region Conversion

        public virtual CXMLMessage ConvertSnmpToXml(string strServiceName)
        {
            CXMLMessage message = CXMLMessage.CreateEventMessage(strServiceName, string.Empty, "ConnectorEvent", 
                "NewConnectorEvent", 0, 
                string.Empty, string.Empty, string.Empty);

            message.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
            message.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
            message.SetTimestamp(DateTime.UtcNow);

            NameValueCollection col = new NameValueCollection();

            // Uptime counts hundredths of a second: each unit is 100,000 ticks of 100 ns, which is
            // 10 ms. Example: Uptime 360000 gives 3,600,000 ms, one hour, so Days is 0, Hours is 1
            // and the text is "1h 0m 0s".
            TimeSpan timeSpan = new TimeSpan(10 * 1000 * 10 * Uptime);

            string strTimeStamChange = string.Empty;

            // Only the largest non-zero unit and the two below it are shown. Under one minute only
            // seconds and milliseconds appear, so Uptime 0 gives "0s 0ms".
            if (timeSpan.Days > 0)
                strTimeStamChange = string.Format("{0}d {1}h {2}m", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
            else if (timeSpan.Hours > 0)
                strTimeStamChange = string.Format("{0}h {1}m {2}s", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            else if (timeSpan.Minutes > 0)
                strTimeStamChange = string.Format("{0}m {1}s {2}ms", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
            else
                strTimeStamChange = string.Format("{0}s {1}ms", timeSpan.Seconds, timeSpan.Milliseconds);

            // The raw Uptime is kept under TimeStamp next to its readable form. Null or empty
            // values, such as an unset AgentAddress, are left out instead of being written as
            // empty parameters.
            CollectionSetItemIfNotEmpty(col, "SnmpVersion", SnmpVersion.ToString());
            CollectionSetItemIfNotEmpty(col, "TimeStamp", Uptime.ToString());
            CollectionSetItemIfNotEmpty(col, "TimeStamp_Display", strTimeStamChange);
            CollectionSetItemIfNotEmpty(col, "AgentAddress", AgentAddress);
            CollectionSetItemIfNotEmpty(col, "Community", Community);
            CollectionSetItemIfNotEmpty(col, "Enterprise", Enterprise);

            message.PutEventParameters(col, true);

            return message;
        }

        /// <summary>
        /// Skips null or empty values. A key already in the collection is overwritten, not
        /// appended, because the indexer setter replaces its values.
        /// </summary>
        protected static void CollectionSetItemIfNotEmpty(NameValueCollection collection, string strKey, string strValue)
        {
            if (!string.IsNullOrEmpty(strValue))
                collection[strKey] = strValue;
        }

        protected static void CollectionSetItemIfNotEmpty(NameValueCollection collection, string strKey, string strValue, bool bMakeValueToLower)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                collection[strKey] = (bMakeValueToLower) ? strValue.ToLower() : strValue;
            }
        }

        #endregion
    }
}
