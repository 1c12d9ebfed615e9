/*
 * Reads one SNMP integer from a stream and keeps it as a signed value; SnmpNull is the value-less
 * null type, whose text form is empty.
 */
using System.IO;

namespace Evtaria.Messaging.SNMP
{
    class SnmpInteger : SnmpPrimitive
    {
        public new int Value { get; set; }
        
        public SnmpInteger(Stream stream)
        {
            Type = SnmpType.Integer;
            Length = SnmpObject.ReadObjectLength(stream);
            Value = 0;

            for (int i = 0; i < Length; i++)
            {
                var data = stream.ReadByte();

                if (data == -1)
                {
                    throw new SnmpFormatException("Unexpected end of stream", SnmpFormatError.UnexpectedEndOfMessage);
                }
                
                // The first byte is cast to sbyte so its sign spreads into the result, and each
                // later byte is shifted in unsigned; bytes FF 01 give -1, then (-1 << 8) + 1 =
                // -255.
                Value = i == 0 ? (sbyte)data : (Value << 8) + (byte)data;
            }

            Logger.LogDebugFormat("Type: {2} | Length: {0} | Value: {1}", Length, Value, Type);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    class SnmpNull : SnmpObject
    {
        public SnmpNull()
        {
            Type = SnmpType.Null;
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
