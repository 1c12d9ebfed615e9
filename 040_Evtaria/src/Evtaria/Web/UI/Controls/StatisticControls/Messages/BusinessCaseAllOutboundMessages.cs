using System.Web.UI;
using Evtaria.Web.UI.Controls.StatisticControls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    /// <summary>
    /// This class represents the business case which creates a statistic of all outbound messages
    /// </summary>
    public class BusinessCaseAllOutboundMessages : BusinessCase
    {
        /// <summary>
        /// Get the business case type
        /// </summary>
        public override BusinessCaseType BusinessCaseType
        {
            get { return BusinessCaseType.AllOutboundMessages; }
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
            // The MessageState series splits outbound messages by LASTSTATUS, with the failure
            // statuses merged into "failed".
            get { return StatisticSeriesType.MessageState; }
        }

        /// <summary>
        /// Get the series type of the series to draw
        /// </summary>
        public override ChartSeriesType ChartType
        {
            get { return ChartSeriesType.Bar; }
        }

        /// <summary>
        /// Adds Filters to the filter list
        /// </summary>
        protected override void AddStatisticFilters()
        {
            // add filters
            m_listStatisticFilters.Add(new StatisticFilterMessageType(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
            // The user, cost center and department filters apply through %Where, so they narrow
            // the counts without adding series.
            m_listStatisticFilters.Add(new StatisticFilterUser(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
            m_listStatisticFilters.Add(new StatisticFilterCostCenter(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
            m_listStatisticFilters.Add(new StatisticFilterDepartment(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox));
            m_listStatisticFilters.Add(new StatisticFilterOriginator());
            m_listStatisticFilters.Add(new StatisticFilterDestination());
            m_listStatisticFilters.Add(new StatisticFilterSubject());
            m_listStatisticFilters.Add(new StatisticFilterKeywords());
        }

        /// <summary>
        /// Get the filter to create the series
        /// </summary>
        protected override IStatisticFilter GetSeriesSelectorFilter()
        {
            // define filter to create the series

            StatisticFilterMessageState msgStatusFilter = new StatisticFilterMessageState(FilterOptions.None, null, new string[] { "transmitted", "delivered" });

            // Preselects the transmitted and delivered states. The selector is made visible so the
            // user can choose which status series to show.
            msgStatusFilter.FilterControl.Visible = true;
            msgStatusFilter.FilterControl.FilterTitle = Resources.StringTable.MSTATISTIC_LABEL_FILTER_REPORT_SELECT_MESSAGE_STATES;
            msgStatusFilter.FilterControl.FilterLabel.Text = Resources.StringTable.MSTATISTIC_LABEL_FILTER_SELECT_MESSAGE_STATES;

            return msgStatusFilter;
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
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_ALL_OUTBOUND_MESSAGES, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the report description of the business case as pattern
        /// </summary>
        public override string ReportDescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_ALL_OUTBOUND_MESSAGES, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series name pattern without "Total"
        /// </summary>
        public override string SeriesNamePattern
        {
            get { return PATTERN_PLACE_HOLDER_SERIES; }
        }

        /// <summary>
        /// Get the series total name pattern
        /// </summary>
        public override string SeriesNameTotalPattern
        {
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_OUTBOUND_MESSAGES; }
        }

        /// <summary>
        /// Get the series item tooltip text with pattern
        /// </summary>
        public override string SeriesItemTooltipPattern
        {
            // Argument order is value, series, time frame. It must match the placeholder indices
            // in the resource string.
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_OUTBOUND_MESSAGES_PER_STATE, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "Total"
        /// </summary>
        public override string SeriesItemTooltipTotalPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_OUTBOUND_MESSAGES_PER_STATE_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the string table entry of the series
        /// </summary>
        /// <param name="strSeriesID">the series id</param>
        /// <returns></returns>
        public override string GetSeriesNameFromStringTable(string strSeriesID)
        {
            // Turns a raw LASTSTATUS value, including the merged "failed", into a localized status
            // name.
            return m_MessageConverter.GetMessageStatusFromStringTable(strSeriesID);
        }
    }
}
