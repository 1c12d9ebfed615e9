/*
 * Pattern keys for statistic labels. Values 0 to 3 name series and 4 to 7 name tooltips in the
 * same sub-order, so a tooltip key is its series key plus 4; for example, Total 1 maps to 5.
 */
namespace Evtaria.Web.UI.Controls.StatisticControls
{
    public enum BusinessCaseTextPattern
    {
        SeriesName = 0,

        SeriesNameTotal = 1,
        SeriesNameOneOfOneType = 2,
        SeriesNameAllOfOneType = 3,

        SeriesItemTooltip = 4,

        SeriesItemTooltipTotal = 5,
        SeriesItemTooltipOneOfOneType = 6,
        SeriesItemTooltipAllOfOneType = 7
    }
}
