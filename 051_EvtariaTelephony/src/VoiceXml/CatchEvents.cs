/*
 * Event codes carried by VoiceXmlEventException and by prompt EventsToCatch.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public enum CatchEvents
    {
        /// <summary>
        /// Alias: shares value 1, so it compares equal to DisconnectedException.
        /// </summary>
        Disconnected = CatchEvents.DisconnectedException,
        DisconnectedException = 1,

        TeamCallFailed = 2,

        SourceDisconnected = 3,

        TeamCallDeclined = 4,

        TeamNotFound = 5,

        TeamNotOnCall = 6
    }
}
