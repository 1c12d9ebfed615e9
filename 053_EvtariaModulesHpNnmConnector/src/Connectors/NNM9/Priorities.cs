/*
 * Holds the five incident priority identifiers, each made of the com.hp.nms.incident.priority
 * prefix followed by None, Low, Medium, High or Top.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class Priorities
    {
        internal const string None = "com.hp.nms.incident.priority.None";
        internal const string Low = "com.hp.nms.incident.priority.Low";
        internal const string Medium = "com.hp.nms.incident.priority.Medium";
        internal const string High = "com.hp.nms.incident.priority.High";
        internal const string Top = "com.hp.nms.incident.priority.Top";
    }
}
