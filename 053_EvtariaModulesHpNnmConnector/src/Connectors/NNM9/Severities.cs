/*
 * Holds the five incident severity names as upper-case strings, declared from NORMAL through
 * CRITICAL.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class Severities
    {
        internal const string Normal = "NORMAL";
        internal const string Warning = "WARNING";
        internal const string Minor = "MINOR";
        internal const string Major = "MAJOR";
        internal const string Critical = "CRITICAL";
    }
}
