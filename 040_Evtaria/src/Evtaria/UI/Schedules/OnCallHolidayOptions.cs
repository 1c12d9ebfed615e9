/*
 * Three holiday on-call choices, numbered 0 to 2: no service, regular times or specific times.
 */
namespace Evtaria.UI.Schedules
{
    public enum OnCallHolidayOptions
    {
        NoOnCallService = 0,
        UseRegularOnCallTimes = 1,
        UseSpecificOnCallTimes = 2
    }
}
