/*
 * Callback type that OnActionConference hands over for conference events.
 */
namespace Evtaria.Telephony.VoiceXml
{

    public delegate void ConferenceEventCallbackDelegate(CatchConferenceEventTypes eventType, CatchConferenceEventArgs args);
}
