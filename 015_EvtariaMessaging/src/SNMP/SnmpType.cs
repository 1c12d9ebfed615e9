/*
 * Maps SNMP type tag bytes to names, so a tag read from a packet can be cast straight to this
 * enum.
 */
namespace Evtaria.Messaging.SNMP
{
    /// <summary>
    /// SNMP types.
    /// </summary>
    public enum SnmpType
    {
        String = 4,
        Integer = 2,
        ObjectID = 6,
        Sequence = 0x30,
        IpAddress = 0x40,
        TimeStamp = 0x43,
        TrapV1_PDU = 0xA4,
        /// <summary>
        /// 0xA7 is 167, which reads as -89 when it is held in a signed byte.
        /// </summary>
        TrapV2_PDU = 0xA7, //-89
        ReportV3_PDU = 0xA8,
        Null = 5
    }
}
