/*
 * Holds the six correlation type names as upper-case strings, matching the names of the
 * correlationType enum members in the incident service.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class IncidentCorrelation
    {
        internal static class Types
        {
            internal const string Apa = "APA";
            internal const string Impact = "IMPACT";
            internal const string Dedup = "DEDUP";
            internal const string Rate = "RATE";
            internal const string Pairwise = "PAIRWISE";
            internal const string Custom = "CUSTOM";
        }
    }
}
