/*
 * Builds the final-state filter for ticket statistics from a fixed list of six ticket statuses.
 * Two status arguments, used as bit masks, decide which statuses become checkboxes and which of
 * those start checked; None means "all" for both. The shorter constructors chain to the full one
 * with None for whichever mask is missing. Like the sibling filters, it sets the captions,
 * optionally adds a total checkbox and sets the show-menu entry.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class StatisticFilterFinalState : StatisticsItemsFilter
    {
        #region Constructor
    
        public StatisticFilterFinalState()
            : this( FilterOptions.None ) { }

        public StatisticFilterFinalState( FilterOptions filterOptions )
            : this(filterOptions, TicketConverter.TicketStatus.None, TicketConverter.TicketStatus.None ) { }

        public StatisticFilterFinalState(FilterOptions filterOptions, TicketConverter.TicketStatus statusToAdd)
            : this(filterOptions, statusToAdd, TicketConverter.TicketStatus.None)
        { }

        /// <summary>
        /// statusToAdd limits which statuses are listed; statusToCheck limits which of them start
        /// checked.
        /// </summary>
        public StatisticFilterFinalState( FilterOptions filterOptions, TicketConverter.TicketStatus statusToAdd,
            TicketConverter.TicketStatus statusToCheck )
        {
            ItemsFilterControl.FilterTitle =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_STATE);
            ItemsFilterControl.FilterLabel.Text =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_STATE);
            ItemsFilterControl.FilterLabel.ToolTip =
                String.Format(Resources.StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_STATE);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;

            System.Web.UI.WebControls.Image totalImage = new System.Web.UI.WebControls.Image();
            // The total image uses a fixed relative URL, which is also reused for the menu entry
            // at the end.
            totalImage.ImageUrl = "../images/Ticket_Messages/form.png";
            totalImage.ToolTip = Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_STATES;

            if ( (filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox )
            {
                AddFilterItem(
                    "ID_SERIES_TOTAL",
                    Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_STATES,
                    totalImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal,
                    totalImage);
            }

            // Add all other values
            TicketConverter.TicketStatus[] statuses = new TicketConverter.TicketStatus[] {
                    TicketConverter.TicketStatus.Closed,
                    TicketConverter.TicketStatus.NotAccepted,
                    TicketConverter.TicketStatus.Unanswered,
                    TicketConverter.TicketStatus.Failed,
                    TicketConverter.TicketStatus.Forwarded,
                    TicketConverter.TicketStatus.Error
                };

            // Items appear in the array's order, which is independent of the enum's own order.
            for (int i = 0; i < statuses.Length; i++)
            {
                TicketConverter.TicketStatus status = statuses[i];

                // A status starts checked if statusToCheck contains all of its bits, if
                // statusToCheck is None, or if CheckAll is set. So the one- and two-argument
                // constructors leave every listed status checked.
                bool bChecked = (statusToCheck & status) == status ||
                    statusToCheck == TicketConverter.TicketStatus.None ||
                    ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll);

                // Example: with statusToAdd = Closed | Failed, only those two items are added;
                // with None, all six are added.
                if ((statusToAdd & status) == status || statusToAdd == TicketConverter.TicketStatus.None)
                {
                    string strText = m_TicketConverter.GetTicketStatusFromStringTable(status);
                    // The item id is the lower-cased enum name (NotAccepted gives "notaccepted"),
                    // and the localized status text serves as both label and tooltip.
                    AddFilterItem(status.ToString().ToLower(), strText, strText, bChecked,
                        m_TicketConverter.GetTicketStatusImage(status));
                }
            }

            ItemsFilterControl.MenuItemShow.Name = Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_STATE;
            ItemsFilterControl.MenuItemShow.ImageUrl = totalImage.ImageUrl;
        }

        #endregion

        #region Base Members

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.FinalState; }
        }

        public override string DBColumn
        {
            // The column name is qualified with the MMTICKETS table, and UseQuotesForDBValues
            // returns true, matching the text ids built from status names.
            get { return "MMTICKETS.STATUS"; }
        }

        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }

        #endregion
    }
}
