using System;
using System.Web.UI;
using Evtaria.Web.UI.Controls.StatisticControls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    /// <summary>
    /// This class represents the business case which creates a statistic of all messages per user
    /// </summary>
    public class BusinessCaseMessagesPerUser : BusinessCase
    {
        /// <summary>
        /// Get the business case type
        /// </summary>
        public override BusinessCaseType BusinessCaseType
        {
            get { return BusinessCaseType.MessagesPerUser; }
        }

        /// <summary>
        /// Get the value type of the database value to select
        /// </summary>
        public override StatisticValueType StatisticValueType
        {
            get { return StatisticValueType.OutboundMessages; }
        }

        /// <summary>
        /// Get the series type of the database value to select
        /// </summary>
        public override StatisticSeriesType StatisticSeriesType
        {
            // User series: grouped by USERNAME over a LEFT join, so users without a profile are
            // still listed.
            get { return StatisticSeriesType.User; }
        }

        /// <summary>
        /// Get the series type of the series to draw
        /// </summary>
        public override ChartSeriesType ChartType
        {
            // A table, so rows are ordered by VALUE DESC.
            get { return ChartSeriesType.Table; }
        }

        /// <summary>
        /// Adds Filters to the filter list
        /// </summary>
        protected override void AddStatisticFilters()
        {
            // add filters
            m_listStatisticFilters.Add(new StatisticFilterMessageType(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
            // Message state is a filter here, not the series dimension, so any status can be
            // included.
            m_listStatisticFilters.Add(new StatisticFilterMessageState(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
        }

        /// <summary>
        /// Get the filter to create the series
        /// </summary>
        protected override IStatisticFilter GetSeriesSelectorFilter()
        {
            // define filter to create the series
            StatisticFilterUser userFilter = new StatisticFilterUser(FilterOptions.CheckFirstTwoItems | FilterOptions.AddOtherCheckBox);

            // Preselects the first two users for comparison; the others are gathered under the
            // "all unselected" entry.
            userFilter.FilterControl.Visible = true;
            userFilter.FilterControl.FilterTitle = Resources.StringTable.MSTATISTIC_LABEL_FILTER_REPORT_USERS_TO_COMPARE;
            userFilter.FilterControl.FilterLabel.Text = Resources.StringTable.MSTATISTIC_LABEL_FILTER_USERS_TO_COMPARE;

            return userFilter;
        }

        /// <summary>
        /// Get the title of the business case as pattern
        /// </summary>
        public override string TitlePattern
        {
            get { return MenuName; }
        }

        /// <summary>
        /// Get the description of the business case as pattern
        /// </summary>
        public override string DescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_MESSAGES_PER_USER, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the report description of the business case as pattern
        /// </summary>
        public override string ReportDescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_MESSAGES_PER_USER, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series name pattern without "Total"
        /// </summary>
        public override string SeriesNamePattern
        {
            get { return PATTERN_PLACE_HOLDER_SERIES; }
        }

        /// <summary>
        /// Get the series name pattern for all unselected series items
        /// </summary>
        public override string SeriesNameAllUnselectedPattern
        {
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_UNSELECTED_USERS; }
        }

        /// <summary>
        /// Get the series name pattern for unknown
        /// </summary>
        public override string SeriesNameAllUnknownPattern
        {
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_UNKNOWN_USERS; }
        }

        /// <summary>
        /// Get the series total name pattern
        /// </summary>
        public override string SeriesNameTotalPattern
        {
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_USERS; }
        }

        /// <summary>
        /// Get the series item tooltip text with pattern
        /// </summary>
        public override string SeriesItemTooltipPattern
        {
            // Unlike the status tooltip, the order here is series first, then value and time
            // frame.
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "All unselected"
        /// </summary>
        public override string SeriesItemTooltipAllUnselectedPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_UNSELECTED, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "Unknown"
        /// </summary>
        public override string SeriesItemTooltipAllUnknownPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_UNKNOWN, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "Total"
        /// </summary>
        public override string SeriesItemTooltipTotalPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_USER_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the string table entry of the series
        /// </summary>
        /// <param name="strSeriesID">the series id</param>
        /// <returns></returns>
        public override string GetSeriesNameFromStringTable(string strSeriesID)
        {
            // Shows the ID with only its first letter capitalized, e.g. "jSMITH" becomes "Jsmith".
            // An empty ID throws because Substring(0, 1) needs at least one character; a null ID
            // throws as well.
            return (strSeriesID.Substring(0, 1).ToUpper() + strSeriesID.Substring(1).ToLower());
        }
    }
}
