/*
 * Configures the average accepting time statistic, with one chart series per media type drawn as
 * columns on a time scale. The base BusinessCase reads the overridden properties.
 * GetSeriesSelectorFilter supplies a multi-select media list whose checked entries become the
 * compared series. The text patterns format resource strings with the base class placeholder
 * constants, so they return templates that still hold those placeholder tokens, not final values.
 * GetSeriesNameFromStringTable turns a media series ID into its display name.
 */
using Evtaria.Web.UI;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class BusinessCaseAverageAcceptingTimePerMedia : BusinessCase
    {
        public BusinessCaseAverageAcceptingTimePerMedia()
        {
        }

        protected override IStatisticFilter GetSeriesSelectorFilter()
        {
            // The three option flags are combined bitwise into one argument; by their names, they
            // add a total entry and pre-check it along with the first two media.
            StatisticFilterMedia FilterSeriesType = new StatisticFilterMedia(FilterOptions.AddTotalCheckBox | FilterOptions.CheckTotal | FilterOptions.CheckFirstTwoItems);
            FilterSeriesType.ItemsFilterControl.FilterItems.MultiSelect = true;             // Multiselect
            
            // Visibility is set explicitly so the selector is shown whatever visibility the filter
            // starts with.
            FilterSeriesType.ItemsFilterControl.Visible = true;

            FilterSeriesType.ItemsFilterControl.FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_MEDIAS_TO_COMPARE;
            FilterSeriesType.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_MEDIAS_TO_COMPARE;

            return FilterSeriesType;
        }

        protected override void AddStatisticFilters()
        {
            // bis heute waren keine Filter angelegt für diese business case...
        }

        #region Properties
        public override BusinessCaseType BusinessCaseType
        {
            get { return BusinessCaseType.AcceptingTimePerMedia; }
        }

        public override StatisticValueType StatisticValueType
        {
            get { return StatisticValueType.AverageAcceptingTime; }
        }

        public override StatisticSeriesType StatisticSeriesType
        {
            get { return StatisticSeriesType.Medium; }
        }

        public override Telerik.WebControls.ChartSeriesType ChartType
        {
            get { return Telerik.WebControls.ChartSeriesType.Column; }
        }

        public override ValueScaleUnitType ValueScaleUnitType
        {
            get { return ValueScaleUnitType.Time; }
        }

        public override string TitlePattern
        {
            // The title carries no placeholder; it is the menu name of this case as it stands.
            get { return MenuName; }
        }

        public override string DescriptionPattern
        {
            // Only the time-frame placeholder is passed, so the resource text may use slot {0}
            // only; a higher slot index would make string.Format throw a FormatException.
            // ReportDescriptionPattern does the same with the CSV message.
            get { return string.Format(Resources.UserMessages.TSTATISTIC_BCASE_INFO_ACCEPTINGTIME_PER_MEDIA, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        public override string ReportDescriptionPattern
        {
            get { return string.Format(Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_ACCEPTINGTIME_PER_MEDIA, PATTERN_PLACE_HOLDER_TIME_FRAME); }
        }

        public override string SeriesNamePattern
        {
            get { return PATTERN_PLACE_HOLDER_SERIES; }
        }

        public override string SeriesNameTotalPattern 
        {
            get { return Resources.StringTable.STATISTIC_SERIES_ALL_MEDIAS; }
        }

        public override string SeriesItemTooltipPattern
        {
            get
            {
                // Arguments fill slots {0} to {3} in the order series, value, scale unit, time
                // frame; for a resource text such as '{0}: {1} {2} ({3})' the result is that text
                // with the four placeholder tokens set in.
                return string.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_MEDIA,
                                     PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_VALUE,
                                     PATTERN_PLACE_HOLDER_SCALE_UNIT, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
        }

        public override string SeriesItemTooltipTotalPattern
        {
            get
            {
                // The total tooltip has no series slot because the total entry covers all media,
                // so value, unit and time frame take slots {0} to {2}.
                return string.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_MEDIA_TOTAL, PATTERN_PLACE_HOLDER_VALUE,
                            PATTERN_PLACE_HOLDER_SCALE_UNIT, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
        }


        #endregion

        public override string GetSeriesNameFromStringTable(string strSeriesID)
        {
            // Series IDs here identify media, so the readable name comes from MediaChannelManager
            // and not from the raw ID.
            return MediaChannelManager.GetMediaTypeNameFromStringTable(strSeriesID);
        }
    }
}
