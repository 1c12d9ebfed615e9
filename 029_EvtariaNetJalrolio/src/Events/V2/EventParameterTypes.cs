/*
 * Names the types an event parameter value can take in the V2 events namespace; values run from 0
 * to 17 without gaps, and Html stands alone at 100.
 */
namespace Evtaria.Net.Jalrolio.Events.V2
{
    public enum EventParameterTypes
    {
        None = 0,
        Object = 1,
        Array = 2,
        Constructor = 3,
        Property = 4,
        Comment = 5,
        Integer = 6,
        Float = 7,
        String = 8,
        Boolean = 9,
        Null = 10,
        Undefined = 11,
        Date = 12,
        Raw = 13,
        Bytes = 14,
        Guid = 15,
        Uri = 16,
        TimeSpan = 17,
        Html = 100,
    }
}
