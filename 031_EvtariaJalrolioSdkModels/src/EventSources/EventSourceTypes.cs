/*
 * Event source kinds numbered 0 to 6; Mail/Email, Webhook and Script share their numbers with the
 * endpoint types, but Voice does not.
 */
namespace Evtaria.Jalrolio.Sdk.Models.EventSources
{
    public enum EventSourceTypes
    {
        None            = 0,
        Email           = 1,
        WebHook         = 2,
        Script          = 3,
        System          = 4,
        Manual          = 5,
        Voice           = 6
    }
}
