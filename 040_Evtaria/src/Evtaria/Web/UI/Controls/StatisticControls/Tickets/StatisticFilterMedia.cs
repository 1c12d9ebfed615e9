/*
 * Builds the media filter for ticket statistics. The media types come from MediaChannelManager at
 * construction time, followed by three fixed entries with the ids "FM", "FF" and "CB". Every
 * item's image comes from MediaChannelManager, and the available media types take their label and
 * tooltip from that image's tooltip. It sets the captions, optionally adds a total checkbox and
 * sets the show-menu entry, like the other ticket filters.
 */
using System;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class StatisticFilterMedia : StatisticsItemsFilter
    {
        #region Constructor

        public StatisticFilterMedia()
            :
            this( FilterOptions.None )
        { }

        public StatisticFilterMedia( FilterOptions filterOptions )
        {
            ItemsFilterControl.FilterTitle =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_MEDIA);
            ItemsFilterControl.FilterLabel.Text =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_MEDIA);
            ItemsFilterControl.FilterLabel.ToolTip =
                String.Format(Resources.StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_MEDIA);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;

            System.Web.UI.WebControls.Image totalImage = new System.Web.UI.WebControls.Image();
            // The total image uses a fixed relative URL, which is also reused for the menu entry
            // at the end.
            totalImage.ImageUrl = "../images/Media/note_plain.png";
            totalImage.ToolTip = Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS;

            // The total checkbox uses the id "ID_SERIES_TOTAL" and is checked only when CheckTotal
            // is also set.
            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                AddFilterItem(
                    "ID_SERIES_TOTAL",
                    Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS,
                    totalImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal,
                    totalImage);
            }

            // A null result adds no available-type items, but the three fixed entries below are
            // still added.
            var mediaTypes = MediaChannelManager.GetAvailableMediaTypeInfos();

            if ( mediaTypes != null )
            {
                foreach ( MediaType mediaType in mediaTypes)
                {
                    // The image's tooltip supplies both the item's label and its tooltip, so the
                    // localized name comes from MediaChannelManager.
                    System.Web.UI.WebControls.Image imageMediaType = MediaChannelManager.GetMediaTypeImage( mediaType.Type );

                    // The id is the media type's Type rendered as text, and these items start
                    // checked only under CheckAll.
                    AddFilterItem(mediaType.Type.ToString(), imageMediaType.ToolTip, imageMediaType.ToolTip,
                        (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll, imageMediaType);
                }
            }
                        
            // FM is checked only under CheckFirstTwoItems, FF under CheckFirstOneItem and CB
            // under CheckAll.
            AddFilterItem(
                "FM",
                Resources.StringTable.MEDIA_TYPE_FM_ABBR,
                Resources.StringTable.MEDIA_TYPE_FM,
                (filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems,
                MediaChannelManager.GetMediaTypeImage( "FM", null, false, null ) );
            AddFilterItem(
                "FF",
                Resources.StringTable.MEDIA_TYPE_FF_ABBR,
                Resources.StringTable.MEDIA_TYPE_FF,
                (filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem,
                MediaChannelManager.GetMediaTypeImage( "FF", null, false, null ));
            AddFilterItem("CB",
                Resources.StringTable.MEDIA_TYPE_CB_ABBR,
                Resources.StringTable.MEDIA_TYPE_CB,
                (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll,
                MediaChannelManager.GetMediaTypeImage( "CB", null, false, null ));            

            ItemsFilterControl.MenuItemShow.Name = Resources.StringTable.STATISTICS_SERIES_TYPE_MEDIA;
            ItemsFilterControl.MenuItemShow.ImageUrl = totalImage.ImageUrl;
        }
        
        #endregion

        #region Members

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.Medium; }
        }

        public override string DBColumn
        {
            // Values are matched against the MEDIUM column, and UseQuotesForDBValues returns true,
            // matching the textual ids such as "FM".
            get { return "MEDIUM"; }
        }

        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }

        #endregion
    }
}
