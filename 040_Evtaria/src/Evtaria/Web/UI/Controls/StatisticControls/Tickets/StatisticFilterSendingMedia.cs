using Resources;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    ///  Represents the statistics filter for all sending media.
    /// </summary>
    public class StatisticFilterSendingMedia : StatisticsItemsFilter
    {
        #region constructors

        /// <summary>
        /// Creates a new filter that includes all sending medias.
        /// </summary>
        public StatisticFilterSendingMedia() : this(FilterOptions.None) { }


        /// <summary>
        /// Creates a new filter that includes all sending medias taking the <paramref name="filterOptions"/> into account.
        /// </summary>
        /// <param name="filterOptions">Options to configure standard behavior.</param>
        public StatisticFilterSendingMedia(FilterOptions filterOptions)
        {
            // The list of media is read from the database on every construction. An empty result
            // leaves only the optional total entry.
            EAPortal.Data.MMEA.MMTICKETMESSAGESDataTable sendingMedias = m_TicketsMsgsTableAdapter.GetSendingMediums();
                
            this.ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_SENDING_MEDIA);
            this.ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_SENDING_MEDIA);
            this.ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_SENDING_MEDIA);
            this.ItemsFilterControl.FilterItems.ToolTip = this.ItemsFilterControl.FilterLabel.ToolTip;

            // This image only supplies the icon and tooltip for the total entry; its URL is reused
            // for the menu item at the end.
            System.Web.UI.WebControls.Image allImage = new System.Web.UI.WebControls.Image();
            allImage.ImageUrl = "../images/Media/note_plain.png";
            allImage.ToolTip = StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_SENDING_MEDIAS;

            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                this.AddFilterItem("ID_SERIES_TOTAL", StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_SENDING_MEDIAS,
                    allImage.ToolTip, (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal, allImage);
            }

            // The count is taken after the optional total entry was added. The "first item" tests
            // below are therefore relative to the data rows, not to the total entry.
            int amountOfSendingMedia = this.ItemsFilterControl.FilterItems.CountOfCheckboxes;
            foreach (EAPortal.Data.MMEA.MMTICKETMESSAGESRow row in sendingMedias.Rows)
            {
                string sendingMedia = row.SENDINGMEDIUM;

                // The first data row is checked when the count still equals the baseline; the
                // second when it equals baseline + 1. Example: with a total box the baseline is 1,
                // so row one is checked at count 1 and row two at count 2. CheckFirstTwoItems by
                // itself matches only the second row. CheckAll checks every row.
                bool sendingMediaCheckState = (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll
                    || (((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem
                        && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfSendingMedia)
                    || ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems
                        && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfSendingMedia + 1));

                // The medium text serves as key, label and tooltip, and also selects the icon.
                this.AddFilterItem(sendingMedia, sendingMedia, sendingMedia, sendingMediaCheckState,
                    Evtaria.Web.UI.MediaChannelManager.GetMediaTypeImage(sendingMedia, null));
            }

            this.ItemsFilterControl.MenuItemShow.Name = StringTable.STATISTICS_SERIES_TYPE_SENDING_MEDIA;
            this.ItemsFilterControl.MenuItemShow.ImageUrl = allImage.ImageUrl;
        }

        #endregion

        #region properties

        /// <summary>
        ///  Gets the type of this series.
        /// </summary>
        public override StatisticSeriesType SeriesType
        {
            // Identifies this filter as the sending-medium series.
            get { return StatisticSeriesType.SendingMedium; }
        }

        /// <summary>
        ///  Gets the table column name in which all series filter items should be searched.
        /// </summary>
        public override string DBColumn
        {
            // Selected media are matched against this column by their raw text.
            get { return "SENDINGMEDIUM"; }
        }

        /// <summary>
        ///  Gets the flagn value that indicates if quotes should be used for the DB search values.
        /// </summary>
        public override bool UseQuotesForDBValues
        {
            // Medium names are text and are passed quoted.
            get { return true; }
        }

        #endregion
    }
}
