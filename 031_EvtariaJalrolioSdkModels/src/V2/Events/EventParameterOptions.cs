/*
 * Parameter options; this is not a flags type, and ExcludeFromCategorization is the only member
 * besides None.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Events
{
    public enum EventParameterOptions
    {
        None                        = 0,
        ExcludeFromCategorization   = 1,
    }
}
