/*
 * Holds two SOAP fault code strings: one for an invalid enumeration context and one for a timeout.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class SoapErrorCodes
    {
        internal const string Invalidcontext = "InvalidEnumerationContext";
        internal const string Timeout = "TimedOut";
    }
}
