/*
 * Decodes a BER object identifier from a stream positioned after its tag byte into a list of
 * numeric arcs, and prints the arcs dot-separated.
 */
using System.IO;
using System.Collections.Generic;

namespace Evtaria.Messaging.SNMP
{
    internal class SnmpObjectID : SnmpPrimitive
    {
        public List<uint> Value { get; set; }

        public SnmpObjectID(Stream stream)
        {
            Type = SnmpType.ObjectID;
            Length = SnmpObject.ReadObjectLength(stream);
            byte[] bytes = SnmpObject.ReadObjectBytes(stream, Length);
            uint nLongValue = 0;
            Value = new List<uint>();
            // The first content byte packs two arcs as first*40+second, so 0x2B (43) yields 1 and
            // 3.
            Value.Add((uint)(bytes[0] / 40));
            Value.Add((uint)(bytes[0] % 40));
            for (int i = 1; i < bytes.Length; i++)
            {
                // Later arcs are base-128, with the high bit marking continuation: 0x81
                // accumulates 1, then 0x00 completes the arc as (1<<7)+0 = 128. A byte without the
                // high bit ends each arc.
                if ((bytes[i] & 0x80) == 0)
                {
                    Value.Add(bytes[i] + (nLongValue << 7));
                    nLongValue = 0;
                }
                else
                {
                    nLongValue <<= 7;
                    nLongValue += (uint)(bytes[i] & 0x7f);
                }
            }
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
