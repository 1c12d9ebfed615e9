/*
 * Time frame choices for statistics. All is 0 and Custom is 1, and the fixed calendar ranges run
 * from Today (2) to LastYear (9).
 */
namespace Evtaria.Web.UI.Controls.StatisticControls
{
    public enum StatisticTimeFramePreset
    {
        All = 0,
        Custom = 1,
        Today = 2,
        Yesterday = 3,
        ThisWeek = 4,
        LastWeek = 5,
        ThisMonth = 6,
        LastMonth = 7,
        ThisYear = 8,
        LastYear = 9,
    }
}
