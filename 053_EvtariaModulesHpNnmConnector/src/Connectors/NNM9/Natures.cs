/*
 * Holds five of the seven nature enum names as strings; SERVICEIMPACT and INFO have no constant
 * here.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class Natures
    {
        internal const string RootCause = "ROOTCAUSE";
        internal const string SecondaryRootCause = "SECONDARYROOTCAUSE";
        internal const string Symptom = "SYMPTOM";
        internal const string StreamCorrelation = "STREAMCORRELATION";
        internal const string None = "NONE";
    }
}
