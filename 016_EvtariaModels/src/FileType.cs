/*
 * Shared call-result, file-encoding and weekday codes, plus an interface that returns a call's
 * data as an object.
 */
namespace Evtaria.Models
{
    public enum CallStatuses
    {
        OK,
        Error,
        WarningOccured
    }

    public enum FileEncoding
    {
        None,
        Base64,
        Binary
    }

    public enum FileType
    {
        None
    }

    public interface ICallResultData
    {
        object GetData();
    }

    /// <summary>
    /// Runs Monday = 1 to Sunday = 7, unlike DayOfWeek, where Sunday = 0. Negative values mark
    /// holidays and exception days, and 0 names no member.
    /// </summary>
    public enum WeekDays
    {
        ExceptionDay = -2,
        Holiday = -1,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        Sunday = 7
    }
}
