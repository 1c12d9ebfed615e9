/*
 * Number states; Invalid and NotAvailable are negative, and Disabled is the default 0.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    public enum VoiceInboundNumberStatus
    {
        Invalid = -2,
        NotAvailable = -1,
        Disabled = 0,
        Active = 1
    }
}
