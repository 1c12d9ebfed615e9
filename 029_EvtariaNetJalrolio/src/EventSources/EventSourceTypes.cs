/*
 * Lists the kinds of event source, with None as the zero default.
 */
namespace Evtaria.Net.Jalrolio.EventSources
{
    public enum EventSourceTypes
    {
        None = 0,
        Email = 1,
        WebHook = 2,
        Script = 3,
        System = 4,
        Manual = 5,
        Voice = 6,
    }
}
