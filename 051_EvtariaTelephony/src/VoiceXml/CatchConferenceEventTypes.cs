/*
 * Kinds of conference event, passed first to ConferenceEventCallbackDelegate.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public enum CatchConferenceEventTypes
    {
        TeamCallFailed,
        TeamCallDeclined,
        TeamCallCancelled,
        UserJoined,
        UserLeft,
    }
}
