using System;
using System.Web.UI;
using Evtaria.Web.UI.Controls.StatisticControls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    /// <summary>
    /// This class represents the business case which creates a statistic of all messages per department.
    /// </summary>
    public class BusinessCaseMessagesPerDepartment : BusinessCase
    {
        /// <summary>
        /// Get the business case type
        /// </summary>
        public override BusinessCaseType BusinessCaseType
        {
            // Extended-tier report (see ReportingGroupFromBusinessCaseType).
            get { return BusinessCaseType.MessagesPerDepartment; }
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
            // Department series: the INNER join and the ADRDEPARTMENT NOT NULL check leave out
            // messages without a department.
            get { return StatisticSeriesType.Department; }
        }

        /// <summary>
        /// Get the series type of the series to draw
        /// </summary>
        public override ChartSeriesType ChartType
        {
            // Shown as a table sorted by count, largest first.
            get { return ChartSeriesType.Table; }
        }

        /// <summary>
        /// Adds Filters to the filter list
        /// </summary>
        protected override void AddStatisticFilters()
        {
            // add filters
            m_listStatisticFilters.Add(new StatisticFilterMessageType(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
            // Message type and state narrow %Where; the departments come from the series selector.
            m_listStatisticFilters.Add(new StatisticFilterMessageState(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
        }

        /// <summary>
        /// Get the filter to create the series
        /// </summary>
        protected override IStatisticFilter GetSeriesSelectorFilter()
        {
            // define filter to create the series
            StatisticFilterDepartment departmentFilter = new StatisticFilterDepartment(FilterOptions.CheckFirstTwoItems | FilterOptions.AddOtherCheckBox);

            // Preselects the first two departments for comparison; the rest are gathered under
            // "all unselected".
            departmentFilter.FilterControl.Visible = true;
            departmentFilter.FilterControl.FilterTitle = Resources.StringTable.MSTATISTIC_LABEL_FILTER_REPORT_DEPARTMENTS_TO_COMPARE;
            departmentFilter.FilterControl.FilterLabel.Text = Resources.StringTable.MSTATISTIC_LABEL_FILTER_DEPARTMENTS_TO_COMPARE;

            return departmentFilter;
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
            // The description and the report description share one resource text, with the time
            // frame filled in later.
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_MESSAGES_PER_DEPARTMENT, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the report description of the business case as pattern
        /// </summary>
        public override string ReportDescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_MESSAGES_PER_DEPARTMENT, PATTERN_PLACE_HOLDER_TIME_FRAME); }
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
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_UNSELECTED_DEPARTMENTS; }
        }

        /// <summary>
        /// Get the series name pattern for unknown
        /// </summary>
        public override string SeriesNameAllUnknownPattern
        {
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_UNKNOWN_DEPARTMENTS; }
        }

        /// <summary>
        /// Get the series total name pattern
        /// </summary>
        public override string SeriesNameTotalPattern
        {
            // Total label. Because of the INNER join, it counts only messages from profiles with a
            // department.
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_DEPARTMENTS; }
        }

        /// <summary>
        /// Get the series item tooltip text with pattern
        /// </summary>
        public override string SeriesItemTooltipPattern
        {
            // Placeholder order is series, value, time frame, and it must match the resource
            // string.
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "All unselected"
        /// </summary>
        public override string SeriesItemTooltipAllUnselectedPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNSELECTED, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "Unknown"
        /// </summary>
        public override string SeriesItemTooltipAllUnknownPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNKNOWN, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "Total"
        /// </summary>
        public override string SeriesItemTooltipTotalPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the string table entry of the series
        /// </summary>
        /// <param name="strSeriesID">the series id</param>
        /// <returns></returns>
        public override string GetSeriesNameFromStringTable(string strSeriesID)
        {
            // Department names are shown with only the first letter capitalized, e.g. "IT SUPPORT"
            // becomes "It support". An empty ID throws.
            return (strSeriesID.Substring(0, 1).ToUpper() + strSeriesID.Substring(1).ToLower());
        }
    }
}
