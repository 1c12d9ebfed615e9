/*
 * Holds an SNMPv1 trap built from the outer message sequence. Element 1 must be the community
 * string and element 2 the v1 trap PDU; the agent address, timestamp, enterprise, generic and
 * specific types and bindings are copied from that PDU. The XML conversion adds the trap types and
 * one parameter per binding to the base event.
 */
using System;
using Evtaria.Xml;
using System.Collections.Specialized;
using Evtaria.Common.Conversion;

namespace Evtaria.Messaging.SNMP
{
    internal class TrapV1Message : SnmpMessage
    {
        public int SpecificType
        {
            get;
            protected set;
        }

        /// <summary>
        /// A generic type number with no matching SnmpGenericTrapType member yields Unknown instead
        /// of failing.
        /// </summary>
        public SnmpGenericTrapType GenericTypeDisplay
        {
            get
            {
                if (EnumHelper.TryParseToEnum<SnmpGenericTrapType>(GenericType, out SnmpGenericTrapType genericType))
                    return genericType;

                return SnmpGenericTrapType.Unknown;
            }
        }

        public int GenericType
        {
            get;
            protected set;
        }

        public TrapV1Message(SnmpSequence sequence)
        {
            if (sequence == null)
                throw new ArgumentNullException("sequence");

            SnmpVersion = SnmpVersion.V1;

            SnmpString community = sequence.Value[1] as SnmpString;
            // Throws plain FormatException here. SnmpFormatException derives from it, so a handler
            // for FormatException covers both these errors and the stream reader's errors.
            if (community == null)
                throw new FormatException("Community could not be read");

            Community = community.Value;

            SnmpTrapV1PDU pdu = sequence.Value[2] as SnmpTrapV1PDU;
            if (pdu == null)
                throw new FormatException("TrapData V1 was expected");

            AgentAddress = pdu.AgentAddress;
            Uptime = pdu.TimeStamp;
            Enterprise = pdu.Enterprise;
            GenericType = pdu.GenericType;
            SpecificType = pdu.SpecificType;
            ListBinds = pdu.Binds;
        }

        public override string ToString()
        {
            string strTrap = string.Format("SNMP Trap {0}:\r\n Enterprise:{1}\r\n Agent Address:{2}\r\n Generic Type:{3}\r\n Specific Type:{4} \r\n Uptime:{5}",
                SnmpVersion, Enterprise, AgentAddress, GenericType, SpecificType, Uptime);

            foreach (SnmpVariableBind bind in ListBinds)
            {
                strTrap = string.Format("{0}\r\n Bind: {1} {2} ({3})", strTrap, bind.ObjectID, bind.Value, bind.Type);
            }

            return strTrap;
        }

        public override CXMLMessage ConvertSnmpToXml (string strServiceName)
        {
            CXMLMessage xml = base.ConvertSnmpToXml(strServiceName);

            if (xml == null)
                return null;

            NameValueCollection col = new NameValueCollection();

            // These three are always added, because the text of an int or an enum value is never
            // empty.
            CollectionSetItemIfNotEmpty(col, "GenericType_Display", GenericTypeDisplay.ToString());
            CollectionSetItemIfNotEmpty(col, "SpecificType", SpecificType.ToString());
            CollectionSetItemIfNotEmpty(col, "GenericType", GenericType.ToString());


            // Each binding becomes a parameter named by its object ID. If two bindings share an
            // ID, only the later value is kept.
            foreach (SnmpVariableBind bind in ListBinds)
            {
                col[bind.ObjectID] = bind.Value.ToString();
            }

            xml.PutEventParameters(col, true);

            return xml;
        }
    }
}
