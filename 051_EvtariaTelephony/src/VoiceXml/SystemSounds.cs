/*
 * Sounds passed to OnActionPlaySystemSound; Beep is the only member.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public enum SystemSounds
    {
        Beep,
    }
}
