/*
 * Holds an SNMPv2c trap built from the outer message sequence. Element 1 is the community and
 * element 2 the v2 trap PDU; enterprise, timestamp, request ID, error status and index, trap type
 * OID and bindings are copied from that PDU. The XML conversion adds these and the bindings to the
 * base event. The trap type OID is given a readable name when it is one of the standard generic
 * traps.
 */
using System;
using System.Collections.Specialized;
using Evtaria.Common.Conversion;
using Evtaria.Xml;

namespace Evtaria.Messaging.SNMP
{
    internal class TrapV2Message : SnmpMessage
    {
        public int RequestID
        {
            get;
            protected set;
        }

        public string TrapType
        {
            get;
            protected set;
        }

        public String TrapTypeDisplay
        {
            get
            {
                return GetTrapTypeDisplay(TrapType);
            }
        }

        public int ErrorStatus
        {
            get;
            protected set;
        }

        /// <summary>
        /// An error status with no matching SnmpErrorCodes member maps to Unknown.
        /// </summary>
        public SnmpErrorCodes ErrorStatusDisplay
        {
            get
            {
                if (EnumHelper.TryParseToEnum<SnmpErrorCodes>(ErrorStatus, out SnmpErrorCodes snmpError))
                    return snmpError;

                return SnmpErrorCodes.Unknown;
            }
        }

        public int ErrorIndex
        {
            get;
            protected set;
        }

        public TrapV2Message(SnmpSequence sequence)
        {
            if (sequence == null)
                throw new ArgumentNullException("sequence");

            SnmpVersion = SnmpVersion.V2C;

            SnmpString community = sequence.Value[1] as SnmpString;
            if (community == null)
                throw new FormatException("Community could not be read");

            Community = community.Value;

            SnmpTrapV2PDU pdu = sequence.Value[2] as SnmpTrapV2PDU;
            if (pdu == null)
                throw new FormatException("TrapData V2 was expected");

            
            // AgentAddress is not taken from the PDU, so the base conversion leaves it out unless
            // a caller assigns it.
            Enterprise = pdu.Enterprise;
            Uptime = pdu.TimeStamp;

            ErrorIndex = pdu.ErrorIndex;
            ErrorStatus = pdu.ErrorStatus;
            RequestID = pdu.RequestID;
            ListBinds = pdu.Binds;
            TrapType = pdu.TrapTypeID;
        }

        public override string ToString()
        {
            string strTrap = string.Format("SNMP Trap {0}:\r\n Enterprise: {1}\r\n Error: {2} ({3})\r\n Uptime: {4}",
                SnmpVersion, Enterprise, ErrorStatus, ErrorIndex, Uptime);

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

            // The numeric fields are always written, even when zero, because their text is never
            // empty. TrapType and TrapType_Display are skipped when null; for the display name
            // that means an OID outside the five mapped below.
            if (SnmpVersion == SnmpVersion.V2C)
            {
                CollectionSetItemIfNotEmpty(col, "RequestID", RequestID.ToString());
                CollectionSetItemIfNotEmpty(col, "ErrorStatus_Display", ErrorStatusDisplay.ToString());
                CollectionSetItemIfNotEmpty(col, "ErrorIndex", ErrorIndex.ToString());
                CollectionSetItemIfNotEmpty(col, "ErrorStatus", ErrorStatus.ToString());
                CollectionSetItemIfNotEmpty(col, "TrapType", TrapType);
                CollectionSetItemIfNotEmpty(col, "TrapType_Display", TrapTypeDisplay);
            }
            // Bindings are added after the fixed fields, so a binding whose object ID equals one
            // of those keys replaces that value.
            foreach (SnmpVariableBind bind in ListBinds)
            {
                col[bind.ObjectID] = bind.Value.ToString();
            }

            xml.PutEventParameters(col, true);

            return xml;
        }

        /// <summary>
        /// Maps the standard SNMPv2 generic-trap OIDs onto the v1 generic trap names, so v1 and v2
        /// traps share display names. Any other OID returns null. Example: "1.3.6.1.6.3.1.1.5.3"
        /// gives "LinkDown".
        /// </summary>
        private static string GetTrapTypeDisplay(string strObjectId)
        {
            switch (strObjectId)
            {
                case "1.3.6.1.6.3.1.1.5.1": 
                    return SnmpGenericTrapType.ColdStart.ToString();
                case "1.3.6.1.6.3.1.1.5.2":
                    return SnmpGenericTrapType.WarmStart.ToString();
                case "1.3.6.1.6.3.1.1.5.3":
                    return SnmpGenericTrapType.LinkDown.ToString();
                case "1.3.6.1.6.3.1.1.5.4":
                    return SnmpGenericTrapType.LinkUp.ToString();
                case "1.3.6.1.6.3.1.1.5.5":
                    return SnmpGenericTrapType.AuthenticationFailure.ToString();
            }
            return null;
        }
    }
}
