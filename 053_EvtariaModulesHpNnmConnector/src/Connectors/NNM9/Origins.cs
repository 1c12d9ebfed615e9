/*
 * Holds the six incident origin names as upper-case strings; note that SystemLog's value is
 * SYSLOG.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class Origins
    {
        internal const string ManagementSoftware = "MANAGEMENTSOFTWARE";
        internal const string ManuallyCreated = "MANUALLYCREATED";
        internal const string RemotelyGenerated = "REMOTELYGENERATED";
        internal const string SNMPTrap = "SNMPTRAP";
        internal const string SystemLog = "SYSLOG";
        internal const string Other = "OTHER";
    }
}
