/*
 * Decodes an IP address value from a stream positioned just after its tag byte, keeping the raw
 * content bytes in Value and rendering them as dotted decimal.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Evtaria.Messaging.SNMP
{
    internal class SnmpIP : SnmpObject
    {
        public List<byte> Value { get; set; }

        public SnmpIP(Stream stream)
        {
            Type = SnmpType.IpAddress;
            Length = SnmpObject.ReadObjectLength(stream);
            Value = SnmpObject.ReadObjectBytes(stream, Length).ToList();
            Logger.LogDebugFormat("Type: {2} | Length: {0} | Value: {1}", Length, ToString(), Type);
        }

        public override string ToString()
        {
            if (Value == null || Value.Count == 0) return string.Empty;
            string sValue = Value[0].ToString();
            for (int i = 1; i < Value.Count; i++)
            {
                sValue = string.Format("{0}.{1}", sValue, Value[i].ToString());
            }
            return sValue;
        }
    }


}
