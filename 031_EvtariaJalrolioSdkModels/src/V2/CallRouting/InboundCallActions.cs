/*
 * Inbound call actions, with None as the default 0.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    public enum InboundCallActions
    {
        None = 0,
        ConnectToDutyMember = 1,
        VoiceMail = 2
    }
}
