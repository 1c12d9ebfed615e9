using Resources;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    ///  Represents the statistics filter for all ticket reply media.
    /// </summary>
    public class StatisticFilterReplyMedia : StatisticsItemsFilter
    {
        #region constructors

        /// <summary>
        /// Creates a new filter that includes all reply medias.
        /// </summary>
        public StatisticFilterReplyMedia() : this(FilterOptions.None) { }


        /// <summary>
        /// Creates a new filter that includes all reply medias taking the <paramref name="filterOptions"/> into account.
        /// </summary>
        /// <param name="filterOptions">Options to configure standard behavior.</param>
        public StatisticFilterReplyMedia(FilterOptions filterOptions)
        {
            // Reply media are read from the database each time a filter is constructed. With no
            // rows, only the total entry and the "no reply" entry remain.
            EAPortal.Data.MMEA.MMTICKETMESSAGESDataTable replyMedias = m_TicketsMsgsTableAdapter.GetReplyMediums();

            this.ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_REPLY_MEDIA);
            this.ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_REPLY_MEDIA);
            this.ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_REPLY_MEDIA);
            this.ItemsFilterControl.FilterItems.ToolTip = this.ItemsFilterControl.FilterLabel.ToolTip;

            // This image only provides the icon and tooltip for the total entry and the menu item.
            System.Web.UI.WebControls.Image allImage = new System.Web.UI.WebControls.Image();
            allImage.ImageUrl = "../images/Media/note_plain.png";
            allImage.ToolTip = StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_REPLY_MEDIAS;

            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                this.AddFilterItem("ID_SERIES_TOTAL", StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_REPLY_MEDIAS,
                    allImage.ToolTip, (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal, allImage);
            }
            
            // The baseline is counted after the optional total entry, so the "first item" checks
            // apply to the reply-medium rows only.
            int amountOfReplyMedia = this.ItemsFilterControl.FilterItems.CountOfCheckboxes;
            foreach (EAPortal.Data.MMEA.MMTICKETMESSAGESRow row in replyMedias.Rows)
            {
                string replyMedia = row.REPLYMEDIUM;

                // Row one is checked when the count equals the baseline, and row two at baseline +
                // 1. For example, without a total box these are counts 0 and 1. CheckFirstTwoItems
                // on its own matches only the second row.
                bool replyMediaCheckState = (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll
                    || (((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem
                        && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfReplyMedia)
                    || ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems
                        && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfReplyMedia + 1));

                // The reply-medium text is used as key, label, tooltip and icon selector.
                this.AddFilterItem(replyMedia, replyMedia, replyMedia, replyMediaCheckState,
                    Evtaria.Web.UI.MediaChannelManager.GetMediaTypeImage(replyMedia, null));
            }

            // The "no reply" entry is added after all media rows. It therefore never counts as one
            // of the first items, and it is checked only when CheckAll is set.
            System.Web.UI.WebControls.Image noReplyImage = new System.Web.UI.WebControls.Image();
            noReplyImage.ImageUrl = IMAGE_URL_FILTER_ITEM_NO_REPLY;
            noReplyImage.ToolTip = StringTable.STATISTIC_LABEL_FILTER_ITEM_NO_REPLY;

            // "NULL" is the key for messages without a reply medium. It must not collide with a
            // real medium name.
            this.AddFilterItem("NULL", StringTable.STATISTIC_LABEL_FILTER_ITEM_NO_REPLY,
                StringTable.STATISTIC_LABEL_FILTER_ITEM_NO_REPLY,
                (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll,
                noReplyImage);

            this.ItemsFilterControl.MenuItemShow.Name = StringTable.STATISTICS_SERIES_TYPE_REPLY_MEDIA;
            this.ItemsFilterControl.MenuItemShow.ImageUrl = allImage.ImageUrl;
        }

        #endregion

        #region properties

        /// <summary>
        ///  Gets the type of this series.
        /// </summary>
        public override StatisticSeriesType SeriesType
        {
            // Identifies this filter as the reply-medium series.
            get { return StatisticSeriesType.ReplyMedium; }
        }

        /// <summary>
        ///  Gets the table column name in which all series filter items should be searched.
        /// </summary>
        public override string DBColumn
        {
            // Selected values are matched against the reply medium column.
            get { return "REPLYMEDIUM"; }
        }

        /// <summary>
        ///  Gets the flagn value that indicates if quotes should be used for the DB search values.
        /// </summary>
        public override bool UseQuotesForDBValues
        {
            // Reply media are passed quoted.
            get { return true; }
        }

        #endregion
    }
}
