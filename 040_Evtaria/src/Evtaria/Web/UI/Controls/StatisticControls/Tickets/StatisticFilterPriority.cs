/*
 * Builds the priority filter for ticket statistics from three fixed priorities: Low, Major and
 * Critical. Each priority checkbox uses the numeric enum value as its id and the localized
 * priority name as both label and tooltip. Each item is tied to its own check flag. It also sets
 * the captions, optionally adds a total checkbox and sets the show-menu entry.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using TicketPriorities = Evtaria.Common.Definitions.EnterpriseAlert.TicketPriorities;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class StatisticFilterPriority : StatisticsItemsFilter
    {
        #region Constructor

        public StatisticFilterPriority()
            :
            this( FilterOptions.None )
        { }

        public StatisticFilterPriority(FilterOptions filterOptions)
        {
            ItemsFilterControl.FilterTitle =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_PRIORITY);
            ItemsFilterControl.FilterLabel.Text =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_PRIORITY);
            ItemsFilterControl.FilterLabel.ToolTip =
                String.Format(Resources.StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_PRIORITY);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;
            
            // This one image serves the total checkbox and the menu entry; each priority item gets
            // its own image from the converter.
            System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
            image.ImageUrl = IMAGE_URL_FILTER_PRIORITY;
            image.ToolTip = Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_PRIORITIES;

            // The total checkbox uses the id "ID_SERIES_TOTAL" and is checked only when CheckTotal
            // is also set.
            if ( (filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox )
            {
                AddFilterItem(
                    "ID_SERIES_TOTAL",
                    Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_PRIORITIES,
                    image.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal,
                    image);
            }

            // Ids are integer strings, so they fit the unquoted PRIORITY column declared below.
            // Low starts checked only under CheckFirstOneItem.
            AddFilterItem(((int)TicketPriorities.Low).ToString(),
                Resources.StringTable.TICKET_PRIORITY_LOW, Resources.StringTable.TICKET_PRIORITY_LOW,
                (filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem,
                m_TicketConverter.GetTicketPriorityImage(TicketPriorities.Low));
            // Major starts checked only under CheckFirstTwoItems.
            AddFilterItem(((int)TicketPriorities.Major).ToString(),
                Resources.StringTable.TICKET_PRIORITY_MAJOR, Resources.StringTable.TICKET_PRIORITY_MAJOR,
                (filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems,
                m_TicketConverter.GetTicketPriorityImage(TicketPriorities.Major));
            // Critical starts checked only under CheckAll; none of the priority items looks at
            // CheckTotal.
            AddFilterItem(((int)TicketPriorities.Critical).ToString(),
                Resources.StringTable.TICKET_PRIORITY_CRITICAL, Resources.StringTable.TICKET_PRIORITY_CRITICAL,
                (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll,
                m_TicketConverter.GetTicketPriorityImage(TicketPriorities.Critical));

            ItemsFilterControl.MenuItemShow.Name = Resources.StringTable.STATISTICS_SERIES_TYPE_PRIORITY;
            ItemsFilterControl.MenuItemShow.ImageUrl = image.ImageUrl;
        }

        #endregion

        #region Base Members

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.Priority; }
        }

        /// <summary>
        /// Values are matched against the PRIORITY column without quotes, because
        /// UseQuotesForDBValues returns false.
        /// </summary>
        public override string DBColumn
        {
            get { return "PRIORITY"; }
        }

        public override bool UseQuotesForDBValues
        {
            get { return false; }
        }

        #endregion        
    }
}
