/*
 * Holds incident family identifiers as string constants: ten protocol-oriented families, ten
 * device and object families, Correlation, and the Hitachi-prefixed entries. Most values follow
 * the pattern prefix.incident.family.MemberName, so the text after the last dot repeats the member
 * name.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class Families
    {
        internal const string BGP = "com.hp.nms.incident.family.BGP";
        internal const string HSRP = "com.hp.nms.incident.family.HSRP";
        internal const string OSPF = "com.hp.nms.incident.family.OSPF";
        internal const string RAMS = "com.hp.nms.incident.family.RAMS";
        internal const string RMON = "com.hp.nms.incident.family.RMON";
        internal const string RRP = "com.hp.nms.incident.family.RRP";
        internal const string STP = "com.hp.nms.incident.family.STP";
        internal const string Syslog = "com.hp.nms.incident.family.Syslog";
        internal const string VLAN = "com.hp.nms.incident.family.VLAN";
        internal const string VRRP = "com.hp.nms.incident.family.VRRP";

        internal const string Address = "com.hp.nms.incident.family.Address";
        internal const string Interface = "com.hp.nms.incident.family.Interface";
        internal const string ComponentHealth = "com.hp.nms.incident.family.ComponentHealth";
        internal const string Chassis = "com.hp.nms.incident.family.Chassis";
        /// <summary>
        /// This value puts a trap segment before Analysis, so unlike its neighbours the text after
        /// the last dot is Analysis rather than TrapAnalysis.
        /// </summary>
        internal const string TrapAnalysis = "com.hp.nms.incident.family.trap.Analysis";
        internal const string Node = "com.hp.nms.incident.family.Node";
        internal const string Board = "com.hp.nms.incident.family.Board";
        internal const string License = "com.hp.nms.incident.family.License";
        internal const string AggregatePort = "com.hp.nms.incident.family.AggregatePort";
        internal const string Connection = "com.hp.nms.incident.family.Connection";

        internal const string Correlation = "com.hp.nms.incident.family.Correlation";

        //Hitachi stuff
        internal const string SSO = "jp.co.Hitachi.soft.jp1.sso.incident.family.SSO";
        internal const string APM = "jp.co.Hitachi.soft.jp1.sso.incident.family.APM";
        internal const string Application = "";
    }
}
