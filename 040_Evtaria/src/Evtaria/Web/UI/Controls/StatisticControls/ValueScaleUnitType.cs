/*
 * Whether a statistic value axis shows time (0) or plain numbers (1).
 */
namespace Evtaria.Web.UI.Controls.StatisticControls
{
    public enum ValueScaleUnitType
    {
        Time = 0,
        Number = 1
    }
}
