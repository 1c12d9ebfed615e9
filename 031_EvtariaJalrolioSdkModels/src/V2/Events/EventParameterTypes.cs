/*
 * Parameter value types with the same numbers as the events EventParameterTypes: 1 to 17 in
 * sequence, and Html at 100.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Events
{
    public enum EventParameterTypes
    {
        None            = 0,
        Object          = 1,
        Array           = 2,
        Constructor     = 3,
        Property        = 4,
        Comment         = 5,
        Integer         = 6,
        Float           = 7,
        String          = 8,
        Boolean         = 9,
        Null            = 10,
        Undefined       = 11,
        Date            = 12,
        Raw             = 13,
        Bytes           = 14,
        Guid            = 15,
        Uri             = 16,
        TimeSpan        = 17,
        /// <summary>
        /// Values 18 through 99 match no member, so Enum.IsDefined returns false for them.
        /// </summary>
        Html            = 100
    }
}
