/*
 * Builds the checkbox list used to filter ticket statistics by escalation target, reading the
 * ticket destinations table once during construction. The constructor sets the title, label and
 * tooltips, may add a total checkbox, and then adds one checkbox for each distinct destination of
 * an escalation-type ticket. The FilterOptions flags decide which boxes start checked. The
 * overridden properties give the base filter this series type and tell it to match selected
 * values, with quotes, against the DESTINATION column.
 */
using Resources;
using System;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    /// Represents the statistics filter for all ticket escalation.
    /// </summary>
    public class StatisticFilterEscalation : StatisticsItemsFilter
    {
        #region constructor

        /// <summary>
        /// Creates a new filter that includes all escalations.
        /// </summary>
        public StatisticFilterEscalation() : this(FilterOptions.None) { }


        /// <summary>
        /// Creates a new filter that includes all escalations taking the <paramref name="filterOptions"/> into account.
        /// </summary>
        /// <param name="filterOptions">Options to configure standard behavior of this filter..</param>
        public StatisticFilterEscalation(FilterOptions filterOptions)
        {
            EAPortal.Data.MMEA.TicketsDataTable ticketDestinations = m_TicketsTableAdapter.GetTicketDestinations();
            
            this.ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_TEAM);
            this.ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_TEAM);
            this.ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_TEAM);
            this.ItemsFilterControl.FilterItems.ToolTip = this.ItemsFilterControl.FilterLabel.ToolTip;

            System.Web.UI.WebControls.Image allImage = new System.Web.UI.WebControls.Image();
            allImage.ImageUrl = IMAGE_URL_FILTER_TEAM;
            allImage.ToolTip = StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_TEAMS;

            // The total checkbox is added only when AddTotalCheckBox is set, and CheckTotal alone
            // decides whether it starts checked.
            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                this.AddFilterItem("ID_SERIES_TOTAL", StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_TEAMS, allImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal, allImage);
            }

            // The count is taken after the optional total box so the loop can tell which
            // destination it is adding. For example, with a total box the count is 1, so the first
            // new destination sees a count of 1 and the second sees 2, which is 1 + 1.
            int amountOfEscalations = this.ItemsFilterControl.FilterItems.CountOfCheckboxes;
            foreach (System.Data.DataRow row in ticketDestinations.Rows)
            {
                Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes ticketType =
                    m_TicketConverter.GetTicketType(row[ticketDestinations.TYPEColumn].ToString());

                // Rows of both escalation types are used, and rows of any other ticket type are
                // skipped.
                if (ticketType == Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes.Escalation
                    || ticketType == Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes.SEscalation)
                {
                    //multiple escalation targets are separated by ';'
                    foreach(string destination in row[ticketDestinations.DESTINATIONColumn].ToString()
                        .Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {

                        // The same destination can appear in several rows. Only its first
                        // occurrence is added, so its position and check state come from that
                        // occurrence.
                        if (false == this.ItemsFilterControl.FilterItems.ContainsCheckbox(destination))
                        {
                            // CheckAll checks every destination. CheckFirstOneItem checks the
                            // destination added while the count still equals the base count.
                            // CheckFirstTwoItems checks the one added when the count equals base +
                            // 1.
                            bool destinationCheckState = (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll
                                || (((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem
                                    && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfEscalations)
                                || ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems
                                    && this.ItemsFilterControl.FilterItems.CountOfCheckboxes == amountOfEscalations + 1));

                            // The destination text serves as the checkbox id, text and tooltip,
                            // and every entry uses the escalation icon.
                            this.AddFilterItem(destination, destination, destination, destinationCheckState,
                                this.m_TicketConverter.GetTicketTypeImage(Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes.Escalation));
                        }
                    }
                }
            }

            // The show menu item reuses the team label and the same image as the total checkbox.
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
                return StatisticSeriesType.Escalation;
            }
        }

        /// <summary>
        ///  Gets the table column name in which all series filter items should be searched.
        /// </summary>
        public override string DBColumn
        {
            get
            {
                // Selected destinations are matched against this column.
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
                // Destination values are text, so they are quoted in the search.
                return true;
            }
        }
        #endregion
    }
}
