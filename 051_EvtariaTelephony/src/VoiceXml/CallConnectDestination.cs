/*
 * Target of CallConnectArguments.Destination; the subclass adds a team code.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public class CallConnectDestination
    {
        public string Address { get; set; }
    }

    public class CallConnectOnCallPersonOfTeam : CallConnectDestination
    {
        public string TeamCode { get; set; }
    }
}
