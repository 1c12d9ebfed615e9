/*
 * Holds shared string constants: three lifecycle state names and two SOAP code values.
 */
namespace Evtaria.Modules.HpConnector.Connectors
{
    internal class Constants
    {
        internal const string LifecycleWorkInProgress = "work in progress";
        internal const string LifecycleClosed = "closed";
        internal const string LifecycleOpen = "open";
        internal const string SoapcodeInvalidcontext = "InvalidEnumerationContext";
        internal const string SoapcodeTimeout = "TimedOut";

        /// <summary>
        /// The private constructor stops anyone creating instances, so the constants are read only
        /// through the type.
        /// </summary>
        private Constants()
        {
        }
    }
}
