namespace Evtaria.Messaging.SNMP
{
    /// <summary>
    /// Values match the version field carried in the SNMP message.
    /// </summary>
    public enum SnmpVersion
    {
        V1 = 0,
        V2C = 1,		// ambiguously could be called `community-based SNMPv2' 
        V2P = 2,		// `party-based SNMPv2'; not used 
        V3 = 3		// RFC 2571, et seq 
    }
}
