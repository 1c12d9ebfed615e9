using Evtaria.Web.UI.Controls.StatisticControls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    /// <summary>
    /// This class represents the business case which creates a statistic of all inbound messages
    /// </summary>
    public class BusinessCaseAllInboundMessages : BusinessCase
    {
        /// <summary>
        /// Get the business case type
        /// </summary>
        public override BusinessCaseType BusinessCaseType
        {
            // Inbound totals use a single series, so no per-series selector is offered.
            get { return BusinessCaseType.AllInboundMessages; }
        }

        /// <summary>
        /// Get the value type of the database value to select
        /// </summary>
        public override StatisticValueType StatisticValueType
        {
            get { return StatisticValueType.InboundMessages; }
        }

        /// <summary>
        /// Get the series type of the database value to select
        /// </summary>
        public override StatisticSeriesType StatisticSeriesType
        {
            // Total series: one COUNT over MMINBOUND with no grouping.
            get { return StatisticSeriesType.Total; }
        }

        /// <summary>
        /// Get the series type of the series to draw
        /// </summary>
        public override ChartSeriesType ChartType
        {
            get { return ChartSeriesType.Bar; }
        }
        
        /// <summary>
        /// Adds Filters to the filterlist
        /// </summary>
        protected override void AddStatisticFilters()
        {
            // add filters
            m_listStatisticFilters.Add(new StatisticFilterMessageType(FilterOptions.CheckAll | FilterOptions.AddOtherCheckBox, true));
            // Filters narrow the %Where condition only; the series stays a single total.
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
            // A fixed single-series selector that matches the Total series type.
            return new StatisticFilterTotal();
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
            // The description and the report description use the same text, with the time-frame
            // placeholder inserted for later substitution.
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_ALL_INBOUND_MESSAGES, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the report description of the business case as pattern
        /// </summary>
        public override string ReportDescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.MSTATISTIC_BCASE_INFO_ALL_INBOUND_MESSAGES, PATTERN_PLACE_HOLDER_TIME_FRAME); }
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
            get { return Resources.StringTable.MSTATISTIC_SERIES_ALL_INBOUND_MESSAGES; }
        }

        /// <summary>
        /// Get the series item tooltip text with pattern
        /// </summary>
        public override string SeriesItemTooltipPattern
        {
            // The regular pattern and the total pattern are identical because the only series is
            // the total.
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_INBOUND_MESSAGES_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the series item tooltip text for series "Total"
        /// </summary>
        public override string SeriesItemTooltipTotalPattern
        {
            get { return string.Format(Resources.StringTable.MSTATISTIC_TOOLTIP_PATTERN_INBOUND_MESSAGES_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        /// <summary>
        /// Get the string table entry of the series
        /// </summary>
        /// <param name="strSeriesID">the series id</param>
        /// <returns></returns>
        public override string GetSeriesNameFromStringTable(string strSeriesID)
        {
            // Every series ID maps to the same total name, because this report has only one
            // series.
            return this.SeriesNameTotalPattern;
        }
    }
}
