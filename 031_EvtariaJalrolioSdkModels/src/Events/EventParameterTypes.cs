/*
 * Types of an event parameter value, numbered 1 to 17 in sequence, with Html set apart at 100.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Events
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
        /// Values 18 to 99 are unnamed, so a number from that range casts without error but matches
        /// no member.
        /// </summary>
        Html            = 100,
    }
}
