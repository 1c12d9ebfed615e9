/*
 * Kinds of schedule exception time; Holiday is 0 and therefore the default.
 */
namespace Evtaria.Models.Schedules
{
    public enum ExceptionTimeTypes
    {
        Holiday,
        ExceptionDay,
        FullHoliday
    } // enum
} // namespace
