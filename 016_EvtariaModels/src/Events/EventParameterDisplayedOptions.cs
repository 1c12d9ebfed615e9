/*
 * Display modes for an event parameter; the default, 0, hides it.
 */
namespace Evtaria.Models.Events
{
    public enum EventParameterDisplayedOptions
    {
        HideParameter = 0,
        DisplayParameter = 1,
        RequestActionParameter = 2,
    }
}
