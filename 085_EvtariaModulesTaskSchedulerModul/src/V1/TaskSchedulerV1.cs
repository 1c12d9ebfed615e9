/*
 * Declares schedule enumerations: two bit-flag sets for days and months, and one ordinal week
 * selector.
 */
using System;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1
{
    /// <summary>
    /// One bit per day: Monday | Friday = 34.
    /// </summary>
    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    };

    /// <summary>
    /// All twelve months combined give 4095.
    /// </summary>
    [Flags]
    public enum MonthsOfTheYear : short
    {
        January = 1,
        February = 2,
        March = 4,
        April = 8,
        May = 16,
        June = 32,
        July = 64,
        August = 128,
        September = 256,
        October = 512,
        November = 1024,
        December = 2048
    };

    /// <summary>
    /// Ordinal values, not flags.
    /// </summary>
    public enum WhichWeek : short
    {
        FirstWeek = 1,
        SecondWeek = 2,
        ThirdWeek = 3,
        FourthWeek = 4,
        LastWeek = 5
    }
}
