/*
 * Holds one subscription node's configured namespace, node id, display name and deadband.
 * Assigning NodeID also classifies its identifier type into NodeIDType.
 */
using Opc.Ua;
using System;

namespace Evtaria.Modules.OPCConnector
{
    public class SubscriptionParameterConfig
    {
        private string m_strNodeID;

        [ConfigurationParam]
        public string NameSpace { get; set; }
        public string OldNameSpace { get; set; }
        [ConfigurationParam]
        public string NodeID
        {
            get { return m_strNodeID.ToString(); }
            // Checks run in this order: integer, then Guid, then a "0x" prefix, else string. So
            // "1234" is Numeric, "0x1A" is Opaque and "Temp" is String. Digits beyond int range,
            // such as "5000000000", fall through to String.
            set
            {
                if (int.TryParse(value, out _))
                {
                    NodeIDType = IdType.Numeric;
                }
                else if (Guid.TryParse(value, out _))
                {
                    NodeIDType = IdType.Guid;
                }
                else if (value.StartsWith("0x"))
                {
                    NodeIDType = IdType.Opaque;
                }
                else
                {
                    NodeIDType = IdType.String;
                }

                m_strNodeID = value;
            }
        }
        [ConfigurationParam]
        public string NodeDisplayName { get; set; }
        [ConfigurationParam]
        public double DeadBand { get; set; }

        public IdType NodeIDType { get; private set; }
    }
}
