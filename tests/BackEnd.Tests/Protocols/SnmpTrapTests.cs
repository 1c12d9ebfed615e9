using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evtaria.Messaging.SNMP;
using Evtaria.Messaging.SNMP.Messages;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class SnmpTrapTests
    {
        // BER: tag, length, content; lengths here stay below 128.
        private static byte[] Tlv(byte tag, params byte[][] content)
        {
            byte[] body = content.SelectMany(c => c).ToArray();
            return new[] { tag, (byte)body.Length }.Concat(body).ToArray();
        }

        private static byte[] Int(int n) => Tlv(0x02, new[] { (byte)n });
        private static byte[] Str(string s) => Tlv(0x04, System.Text.Encoding.ASCII.GetBytes(s));
        private static byte[] Ticks(int n) => Tlv(0x43, new[] { (byte)(n >> 8), (byte)n });

        // Object IDs are written by the rule 40*first+second, then one byte per arc (< 128).
        private static byte[] Oid(params byte[] arcs) => Tlv(0x06, new[] { (byte)(40 * arcs[0] + arcs[1]) }.Concat(arcs.Skip(2)).ToArray());

        private static byte[] Bind(byte[] oid, byte[] value) => Tlv(0x30, oid, value);

        private static byte[] TrapV1()
        {
            byte[] pdu = Tlv(0xA4,
                Oid(1, 3, 6, 1, 4, 1, 99),                  // enterprise
                Tlv(0x40, new byte[] { 127, 0, 0, 1 }),     // agent address
                Int(2),                                     // generic type: linkDown
                Int(0),                                     // specific type
                Ticks(360),                                 // uptime 3.6 s
                Tlv(0x30, Bind(Oid(1, 3, 6, 1, 2, 1, 2, 2, 1, 1, 3), Int(3))));
            return Tlv(0x30, Int(0), Str("public"), pdu);
        }

        private static byte[] TrapV2c()
        {
            byte[] binds = Tlv(0x30,
                Bind(Oid(1, 3, 6, 1, 2, 1, 1, 3, 0), Ticks(500)),
                Bind(Oid(1, 3, 6, 1, 6, 3, 1, 1, 4, 1, 0), Oid(1, 3, 6, 1, 6, 3, 1, 1, 5, 3)),
                Bind(Oid(1, 3, 6, 1, 2, 1, 2, 2, 1, 1, 3), Int(3)));
            byte[] pdu = Tlv(0xA7, Int(42), Int(0), Int(0), binds);
            return Tlv(0x30, Int(1), Str("public"), pdu);
        }

        private static NameValueCollection EventParameters(SnmpMessage message)
        {
            return message.ConvertSnmpToXml("SNMP").GetEventParameters();
        }

        [Fact]
        public void V1TrapIsDecodedFromItsBytes()
        {
            SnmpMessage trap = Assert.Single(SnmpMessageFactory.ParseMessages(TrapV1(), 0, TrapV1().Length));

            Assert.Equal(SnmpVersion.V1, trap.SnmpVersion);
            Assert.Equal("public", trap.Community);
            Assert.Equal("1.3.6.1.4.1.99", trap.Enterprise);
            Assert.Equal("127.0.0.1", trap.AgentAddress);
            Assert.Equal(360, trap.Uptime);
            NameValueCollection parameters = EventParameters(trap);
            Assert.Equal("LinkDown", parameters["GenericType_Display"]);
            Assert.Equal("3", parameters["1.3.6.1.2.1.2.2.1.1.3"]);
            Assert.Equal("3s 600ms", parameters["TimeStamp_Display"]);
        }

        [Fact]
        public void V2cTrapLiftsUptimeAndTrapOidOutOfItsBinds()
        {
            byte[] bytes = TrapV2c();
            SnmpMessage trap = Assert.Single(SnmpMessageFactory.ParseMessages(bytes, 0, bytes.Length));

            Assert.Equal(SnmpVersion.V2C, trap.SnmpVersion);
            Assert.Equal(500, trap.Uptime);
            SnmpVariableBind bind = Assert.Single(trap.ListBinds);
            Assert.Equal("1.3.6.1.2.1.2.2.1.1.3", bind.ObjectID);
            NameValueCollection parameters = EventParameters(trap);
            Assert.Equal("1.3.6.1.6.3.1.1.5.3", parameters["TrapType"]);
            Assert.Equal("LinkDown", parameters["TrapType_Display"]);
            Assert.Equal("42", parameters["RequestID"]);
            Assert.Equal("NoError", parameters["ErrorStatus_Display"]);
        }


        [Fact]
        public void DatagramWithTwoTrapsGivesBoth()
        {
            byte[] bytes = TrapV1().Concat(TrapV2c()).ToArray();

            IList<SnmpMessage> traps = SnmpMessageFactory.ParseMessages(bytes, 0, bytes.Length);

            Assert.Equal(new[] { SnmpVersion.V1, SnmpVersion.V2C }, traps.Select(t => t.SnmpVersion).ToArray());
        }

        [Fact]
        public void UnsupportedVersionIsRefused()
        {
            byte[] bytes = TrapV2c();
            bytes[4] = 3; // version integer of the outer sequence: SNMPv3

            SnmpFormatException e = Assert.Throws<SnmpFormatException>(() => SnmpMessageFactory.ParseMessages(bytes, 0, bytes.Length));
            Assert.Equal(SnmpFormatError.VersionNotSupported, e.ErrorCode);
        }
    

        [Fact]
        public void NegativeIntegerKeepsItsSign()
        {
            byte[] bytes = TrapV1();
            bytes[bytes.Length - 1] = 0xFF; // the bind's one-byte INTEGER 3 becomes -1

            SnmpMessage trap = Assert.Single(SnmpMessageFactory.ParseMessages(bytes, 0, bytes.Length));

            Assert.Equal("-1", EventParameters(trap)["1.3.6.1.2.1.2.2.1.1.3"]);
        }
    }
}
