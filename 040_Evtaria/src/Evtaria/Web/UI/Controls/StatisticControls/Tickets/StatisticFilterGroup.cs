using Resources;
using System;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    /// Represents the statistics filter for all ticket groups.
    /// </summary>
    public class StatisticFilterGroup : StatisticsItemsFilter
    {
        #region constructors

        /// <summary>
        /// Creates a new filter that includes all groups.
        /// </summary>
        public StatisticFilterGroup() : this(FilterOptions.None) { }


        /// <summary>
        /// Creates a new filter that includes all groups taking the <paramref name="filterOptions"/> into account.
        /// </summary>
        /// <param name="filterOptions">Options to configure standard behavior of this filter.</param>
        public StatisticFilterGroup(FilterOptions filterOptions)
        {
            // Ticket destinations are loaded once; only group-type rows are used below.
            EAPortal.Data.MMEA.TicketsDataTable ticketDestinations = m_TicketsTableAdapter.GetTicketDestinations();

            this.ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_TEAM);
            this.ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_TEAM);
            this.ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_TEAM);
            this.ItemsFilterControl.FilterItems.ToolTip = this.ItemsFilterControl.FilterLabel.ToolTip;

            // This image provides the icon and tooltip for the total entry and the menu item.
            System.Web.UI.WebControls.Image allImage = new System.Web.UI.WebControls.Image();
            allImage.ImageUrl = IMAGE_URL_FILTER_TEAM;
            allImage.ToolTip = StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_TEAMS;

            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                this.AddFilterItem("ID_SERIES_TOTAL", StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_TEAMS, allImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal, allImage);
            }

            // The baseline is counted after the optional total entry, so the "first item" checks
            // refer to group destinations only.
            int amountOfGroups = this.ItemsFilterControl.FilterItems.CountOfCheckboxes;
            foreach (System.Data.DataRow row in ticketDestinations.Rows)
            {
                // Group and SMS group tickets are both accepted.
                Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes ticketType =
                    m_TicketConverter.GetTicketType(row[ticketDestinations.TYPEColumn].ToString());

                if (ticketType == Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes.Group
                    || ticketType == Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes.SGroup)
                {
                    //multiple group targets are separated by ';'
                    foreach (string destination in row[ticketDestinations.DESTINATIONColumn].ToString()
                        .Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Destinations shared by several tickets are added once. For example,
                        // "a;b" followed by "b;c" yields the entries a, b and c.
                        if (false == ItemsFilterControl.FilterItems.ContainsCheckbox(destination))
                        {
                            // The first newly added group is checked at count == baseline, and the
                            // second at baseline + 1. CheckFirstTwoItems alone matches only the
                            // second. CheckAll checks all groups.
                            bool destinationCheckState = (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll
                                || (((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem
                                    && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfGroups)
                                || ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems
                                    && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfGroups + 1));

                            // The destination name serves as key, label and tooltip.
                            this.AddFilterItem(destination, destination, destination, destinationCheckState,
                                this.m_TicketConverter.GetTicketTypeImage(Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes.Escalation));
                        }
                    }
                }
            }

            this.ItemsFilterControl.MenuItemShow.Name = StringTable.STATISTICS_SERIES_TYPE_TEAM;
            this.ItemsFilterControl.MenuItemShow.ImageUrl = allImage.ImageUrl;
        }

        #endregion

        #region properties

        /// <summary>
        ///  Gets the type of this series.
        /// </summary>
        public override StatisticSeriesType SeriesType
        {
            get
            {
                // Identifies this filter as the group series.
                return StatisticSeriesType.Group;
            }
        }

        /// <summary>
        ///  Gets the table column name in which all series filter items should be searched.
        /// </summary>
        public override string DBColumn
        {
            get
            {
                // Selected groups are matched against the destination column.
                return "DESTINATION";
            }
        }

        /// <summary>
        ///  Gets the flagn value that indicates if quotes should be used for the DB search values.
        /// </summary>
        public override bool UseQuotesForDBValues
        {
            get
            {
                // Group names are passed quoted.
                return true;
            }
        }
        #endregion
    }
}
