/*
 * Enumerates the SNMP generic trap types; ColdStart is 0, and each later member counts up by one,
 * ending with EnterpriseSpecific at 6.
 */
namespace Evtaria.Messaging.SNMP
{
    /// <summary>
    /// SNMP generic trap types.
    /// </summary>
    public enum SnmpGenericTrapType
    {
        /// <summary>
        /// Unknown is -1, so it never clashes with a real generic trap number.
        /// </summary>
        Unknown = -1,
        ColdStart = 0,
        WarmStart,
        LinkDown,
        LinkUp,
        AuthenticationFailure,
        EgpNeighborLoss,
        EnterpriseSpecific
    }
}
