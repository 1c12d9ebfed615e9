/*
 * A statistic filter exposes its database column, quoting choice and control, and builds a WHERE
 * comparison fragment.
 */
namespace Evtaria.Web.UI.Controls.StatisticControls
{
    public interface IStatisticFilter
    {
        string DBColumn { get; }

        bool UseQuotesForDBValues { get; }

        StatisticsFilterControl FilterControl { get; }

        string CreateWhereComparePart(bool bUseInitialValues);
    }
}
