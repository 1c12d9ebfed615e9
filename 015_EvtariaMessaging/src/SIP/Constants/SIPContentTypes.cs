/*
 * Holds SIP message body content type strings as compile-time constants.
 */
namespace Evtaria.Messaging.SIP.Constants
{
    /// <summary>
    /// Defines SIP content types
    /// </summary>
    public static class SIPContentTypes
    {

        /// <summary>
        /// Because these are const, their values are copied into calling assemblies when those are
        /// compiled, so changing one requires rebuilding those callers.
        /// </summary>
        public const string APPLICATION_SDP = "application/sdp";
        public const string APPLICATION_DTMF = "application/dtmf";
        public const string APPLICATION_DTMF_RELAY = "application/dtmf-relay";

    }
}
