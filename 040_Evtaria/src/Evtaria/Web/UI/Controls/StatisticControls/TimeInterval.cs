/*
 * Interval units ordered by length, from Seconds (0) to Years (6).
 */
namespace Evtaria.Web.UI.Controls.StatisticControls
{
    public enum TimeInterval
    {
        Seconds = 0,
        Minutes = 1,
        Hours   = 2,
        Days    = 3,
        Weeks   = 4,
        Months  = 5,
        Years   = 6,
    }
}
