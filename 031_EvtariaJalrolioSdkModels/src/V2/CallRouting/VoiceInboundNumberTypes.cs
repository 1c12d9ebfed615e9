/*
 * Number types 0 to 4, with Default as 0.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    public enum VoiceInboundNumberTypes
    {
        Default = 0,
        Local = 1,
        National = 2,
        Mobile = 3,
        TollFree = 4
    }
}
