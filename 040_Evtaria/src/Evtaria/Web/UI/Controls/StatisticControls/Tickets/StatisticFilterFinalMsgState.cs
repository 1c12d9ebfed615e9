using System;
using Resources;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    ///  Represents the statistics filter for all tickets final message states.
    /// </summary>
    public class StatisticFilterFinalMsgState : StatisticsItemsFilter
    {
        #region constructor

        /// <summary>
        ///  Creates a new Statistics for all messages where states when user desires to use all final message states.
        /// </summary>
        public StatisticFilterFinalMsgState() : this(FilterOptions.None, 0, 0) { }


        /// <summary>
        ///  Creates all message states filter considering the <paramref name="filterOptions"/>.
        /// </summary>
        /// <param name="filterOptions">Options to configure standard behavior.</param>
        public StatisticFilterFinalMsgState(FilterOptions filterOptions) : this(filterOptions, 0, 0) { }


        /// <summary>
        ///  Creates all message states filter considering the <paramref name="filterOptions"/>
        ///  and filters to add only the <paramref name="statusToAdd"/>.
        /// </summary>
        /// <param name="filterOptions">Options to configure standard behavior.</param>
        /// <param name="statusToAdd">Messagestatus to filter.</param>
        public StatisticFilterFinalMsgState(FilterOptions filterOptions,
            Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus statusToAdd)
            : this(filterOptions, statusToAdd, 0) { }


        /// <summary>
        ///  Creates all message states filter considering the <paramref name="filterOptions"/> 
        ///  and filters to add only the <paramref name="statusToAdd"/>
        ///  and to check only the <paramref name="statusToCheck"/>.
        /// </summary>
        /// <param name="filterOptions">Options to configure standard behavior.</param>
        /// <param name="statusToAdd">Messagestatus to filter.</param>
        /// <param name="statusToCheck">Messagestatus that should be checked, default status is always checked.</param>
        public StatisticFilterFinalMsgState(FilterOptions filterOptions,
            Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus statusToAdd,
            Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus statusToCheck)
        {
            // Title, label and tooltip are all built from one series name, so the three texts stay
            // consistent with each other.
            this.ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_STATE);
            this.ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_STATE);
            this.ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_STATE);
            this.ItemsFilterControl.FilterItems.ToolTip = this.ItemsFilterControl.FilterLabel.ToolTip;

            // This image is not placed on the page itself. It carries the icon and tooltip for the
            // optional "all states" entry, and its URL is reused for the show-menu item at the
            // end.
            System.Web.UI.WebControls.Image allImage = new System.Web.UI.WebControls.Image();
            allImage.ImageUrl = "../images/Ticket_Messages/form.png";
            allImage.ToolTip = StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_MSG_STATES;

            // The total entry is added before any status, so when present it is always the first
            // checkbox in the list.
            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                // The total entry is checked only when CheckTotal is set; CheckAll has no effect
                // on it.
                this.AddFilterItem("ID_SERIES_TOTAL", StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_MSG_STATES, allImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal, allImage);
            }
            
            // This array sets the display order of the status checkboxes. A status left out of it
            // can never appear in the filter, even if statusToAdd names it.
            Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus[] statusOrder = new Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus[]
            {
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Answered,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Open,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Delivered,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Acknowledged,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Withheld,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Buffered,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.UserUnavailable,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Forwarded,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Closed,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Unanswered,
                Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Failed
            };

            foreach (Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus status in statusOrder)
            {
                // A status is checked in three cases: all of its bits are contained in
                // statusToCheck, statusToCheck is 0 (the default), or CheckAll is set. Passing 0
                // therefore checks every listed status. For example, statusToCheck = Opened |
                // Closed checks just those two, provided CheckAll is not set.
                bool checkStatus = (((int)statusToCheck & (int)status) == (int)status
                    || (int)statusToCheck == 0 || ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll));

                // The same bit test decides which statuses are added at all. A statusToAdd of 0
                // (the default) adds every status in statusOrder. A status that is skipped here
                // gets no checkbox, even if it would have been checked.
                if (((int)statusToAdd & (int)status) == (int)status || (int)statusToAdd == 0)
                {
                    // The visible label and the tooltip use the same localized text.
                    string statusStr = this.m_TicketConverter.GetTicketMessageStatusFromStringTable(status);
                    // The lower-cased enum name is the item key. Code that looks items up by key
                    // must use the same lower-case form.
                    this.AddFilterItem(status.ToString().ToLower(), statusStr, statusStr, checkStatus,
                        this.m_TicketConverter.GetTicketMessageStatusImage(status));
                }
            }

            // The show-menu item takes the series name and the "all" icon, matching the title
            // built above.
            this.ItemsFilterControl.MenuItemShow.Name = StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_STATE;
            this.ItemsFilterControl.MenuItemShow.ImageUrl = allImage.ImageUrl;
        }

        #endregion

        #region properties

        /// <summary>
        ///  Gets the type of this series.
        /// </summary>
        public override StatisticSeriesType SeriesType
        {
            // Identifies this filter as the final-message-state series.
            get { return StatisticSeriesType.FinalMsgState; }
        }

        /// <summary>
        ///  Gets the table column name in which all series filter items should be searched.
        /// </summary>
        public override string DBColumn
        {
            // Selected item values are matched against the ticket message status column.
            get { return "MMTICKETMESSAGES.STATUS"; }
        }

        /// <summary>
        ///  Gets the flagn value that indicates if quotes should be used for the DB search values.
        /// </summary>
        public override bool UseQuotesForDBValues
        {
            // Values for this column are passed quoted.
            get { return true; }
        }

        #endregion
    }
}
