/*
 * Configures the average group response time, one column series per group on a time scale, with a
 * total over all teams. GetSeriesSelectorFilter supplies the multi-select group list for choosing
 * the compared series. AddStatisticFilters puts a final-state filter into the inherited filter
 * list, restricting tickets to four end states. The base BusinessCase reads the overridden
 * properties, whose text templates are resource strings formatted with the base placeholder
 * constants. Group IDs become series names unchanged.
 */
using Evtaria.Web.UI;
using static Evtaria.Web.UI.TicketConverter;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class BusinessCaseAverageGroupResponseTimePerGroup : BusinessCase
    {
        public BusinessCaseAverageGroupResponseTimePerGroup()
        {
        }

        protected override IStatisticFilter GetSeriesSelectorFilter()
        {
            // A group filter is used; its options pre-check the total entry and the first two
            // groups, and the list allows several groups at once.
            var FilterSeriesType = new StatisticFilterGroup(FilterOptions.AddTotalCheckBox | FilterOptions.CheckTotal | FilterOptions.CheckFirstTwoItems );
            FilterSeriesType.ItemsFilterControl.FilterItems.MultiSelect = true;             // Multiselect

            FilterSeriesType.ItemsFilterControl.Visible = true;

            FilterSeriesType.ItemsFilterControl.FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_TEAMS_TO_COMPARE;
            FilterSeriesType.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_TEAMS_TO_COMPARE;

            return FilterSeriesType;
        }

        protected override void AddStatisticFilters()
        {
            // The four statuses are OR-ed into one flags value: Closed, NotAccepted, Unanswered
            // and Forwarded. Only these are offered as final states for this case.
            TicketStatus FilterTicketStatusFrom = TicketStatus.Closed | TicketStatus.NotAccepted | TicketStatus.Unanswered | TicketStatus.Forwarded;
            // The final-state filter is created with the CheckAll option and appended to the list
            // the base class keeps in m_listStatisticFilters.
            m_listStatisticFilters.Add(new StatisticFilterFinalState(FilterOptions.CheckAll, FilterTicketStatusFrom));
        }

        #region Properties
        public override BusinessCaseType BusinessCaseType
        {
            get { return BusinessCaseType.GroupResponseTimePerGroup; }
        }

        public override StatisticValueType StatisticValueType
        {
            // Response time is taken from the average ticket open time value, measured per group
            // through the series type below.
            get { return StatisticValueType.AverageTicketOpenTime; }
        }

        public override StatisticSeriesType StatisticSeriesType
        {
            get { return StatisticSeriesType.Group; }
        }

        public override Telerik.WebControls.ChartSeriesType ChartType
        {
            get { return Telerik.WebControls.ChartSeriesType.Column; }
        }

        public override ValueScaleUnitType ValueScaleUnitType
        {
            // Time as scale unit fills the unit placeholder in the tooltips.
            get { return ValueScaleUnitType.Time; }
        }

        public override string TitlePattern
        {
            get { return MenuName; }
        }

        public override string DescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.TSTATISTIC_BCASE_INFO_GROUP_RESPONSE_TIME, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        public override string ReportDescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_GROUP_RESPONSE_TIME, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        public override string SeriesNamePattern
        {
            get { return PATTERN_PLACE_HOLDER_SERIES; }
        }

        public override string SeriesNameTotalPattern
        {
            get { return Resources.StringTable.STATISTIC_SERIES_ALL_TEAMS; }
        }

        public override string SeriesItemTooltipPattern
        {
            get
            {
                // Slots are series, value, scale unit, time frame, the same order as the other
                // time-based per-item tooltips.
                return string.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_TEAM,
                                     PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_VALUE,
                                     PATTERN_PLACE_HOLDER_SCALE_UNIT, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
        }

        public override string SeriesItemTooltipTotalPattern
        {
            get
            {
                // Without a series slot, value, unit and time frame take {0} to {2}.
                return string.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_RESPONSE_PER_TEAM_TOTAL, PATTERN_PLACE_HOLDER_VALUE,
                            PATTERN_PLACE_HOLDER_SCALE_UNIT, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
        }


        #endregion

        public override string GetSeriesNameFromStringTable(string strSeriesID)
        {
            // The group ID is returned as its own display name.
            return strSeriesID;
        }
    }
}
