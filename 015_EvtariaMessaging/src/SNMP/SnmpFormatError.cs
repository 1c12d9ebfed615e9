/*
 * Lists the reasons an SNMP message can fail to parse, with explicit values 0 through 3.
 */
namespace Evtaria.Messaging.SNMP
{
    public enum SnmpFormatError
    {
        VersionNotSupported = 0,
        ParseError = 1,
        UnexpectedEndOfMessage = 2,
        OtherError = 3
    }
}
