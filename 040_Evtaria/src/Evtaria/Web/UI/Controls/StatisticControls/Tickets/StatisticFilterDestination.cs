/*
 * Builds the destination filter for ticket statistics from the destinations stored on tickets. It
 * reads every ticket's type and its semicolon-separated destination list, then sorts each new
 * destination into a call set or a mail set according to the ticket's alert type. Each
 * destination's initial checked state is fixed while it is collected, using one counter shared by
 * both sets. The constructor then sets the filter captions, optionally adds a total checkbox and
 * per-type group checkboxes, and adds one checkbox per collected destination. The overrides report
 * the series type, the column name and the quoting flag to the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using AlertTypes = Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class StatisticFilterDestination : StatisticsItemsFilter
    {
        #region Constructor 

        public StatisticFilterDestination()
            :
            this( FilterOptions.None )
        { }

        public StatisticFilterDestination(FilterOptions filterOptions)
        {
            // Each row supplies a TYPE and a DESTINATION value; rows are processed in the order
            // the adapter returns them.
            EAPortal.Data.MMEA.TicketsDataTable ticketTable = m_TicketsTableAdapter.GetTicketDestinations();

            // Keys compare case-insensitively under the current culture, so "Ab" and "ab" become
            // one item; the bool value is that item's initial checked state.
            Dictionary<string, bool> destinationsFax = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, bool> destinationsCall = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, bool> destinationsMail = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);

            // Points to the set that the current row's destinations go into, or null when the
            // row's type is not collected.
            Dictionary<string, bool> dictSpecifiedType = null;

            // Counts new destinations across both the call and the mail set, in row order, so
            // "first" and "second" refer to that combined order.
            int iNrOfDestinationsFound = 0;

            foreach (DataRow row in ticketTable.Rows)
            {
                AlertTypes type = m_TicketConverter.GetTicketType(
                    row[ticketTable.TYPEColumn.ColumnName].ToString());

                switch (type)
                {
                    // Team tickets feed the mail set.
                    case AlertTypes.Team:
                        dictSpecifiedType = destinationsMail;
                        break;

                    // These four alert types feed the call set; every other type falls to the
                    // default and its row is ignored.
                    case AlertTypes.User:
                    case AlertTypes.CallFinal:
                    case AlertTypes.CallFailedRetry:
                    case AlertTypes.CallFailedRetryFinal: 
                        dictSpecifiedType = destinationsCall;  
                        break;

                    default:
                        dictSpecifiedType = null;
                        break;
                }

                if (dictSpecifiedType != null)
                {
                    // RemoveEmptyEntries drops gaps: "a;b;;a" yields ["a","b","a"], and the later
                    // duplicate "a" is then skipped by the ContainsKey test.
                    string[] stack = row[ticketTable.DESTINATIONColumn.ColumnName].ToString()
                        .Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < stack.Length; i++)
                    {
                        string sDestFound = stack[i];

                        if (!dictSpecifiedType.ContainsKey(sDestFound) && sDestFound.Length > 0)
                        {
                            // A destination is checked under CheckAll, under CheckFirstOneItem
                            // when it is the first new one (counter 0), or under
                            // CheckFirstTwoItems when it is the second (counter 1). Example: with
                            // CheckFirstTwoItems alone, "a" is unchecked and "b" is checked.
                            dictSpecifiedType.Add(sDestFound,
                                (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll ||
                                ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem && iNrOfDestinationsFound == 0) ||
                                ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems && iNrOfDestinationsFound == 1));
                            // Only new keys advance the counter, so repeated destinations do not
                            // shift which entry counts as first or second.
                            iNrOfDestinationsFound++;
                        }
                    }
                }
            }

            // Title, label and tooltip all fill their pattern strings with the localized word for
            // destination.
            ItemsFilterControl.FilterTitle =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_DESTINATION);
            ItemsFilterControl.FilterLabel.Text =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_DESTINATION);
            ItemsFilterControl.FilterLabel.ToolTip =
                String.Format(Resources.StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_DESTINATION);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;

            System.Web.UI.WebControls.Image mailImage = m_TicketConverter.GetTicketTypeImage(AlertTypes.Team);
            mailImage.ToolTip = String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE,
                m_TicketConverter.GetTicketTypeFromStringTable(AlertTypes.Team));
            System.Web.UI.WebControls.Image callImage = m_TicketConverter.GetTicketTypeImage(AlertTypes.STeam);
            callImage.ToolTip = String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE,
                m_TicketConverter.GetTicketTypeFromStringTable(AlertTypes.STeam));
            System.Web.UI.WebControls.Image faxImage = m_TicketConverter.GetTicketTypeImage(AlertTypes.STeam);
            faxImage.ToolTip = String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE,
                m_TicketConverter.GetTicketTypeFromStringTable(AlertTypes.STeam));

            // The total image is created here rather than by the converter, and its URL is reused
            // for the menu entry at the end.
            System.Web.UI.WebControls.Image totalImage = new System.Web.UI.WebControls.Image();
            totalImage.ImageUrl = IMAGE_URL_FILTER_DESTINATION;
            totalImage.ToolTip = Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_DESTINATIONS;

            // The total checkbox uses the id "ID_SERIES_TOTAL" and is checked only when CheckTotal
            // is also set.
            if ( (filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox )
            {
                AddFilterItem(
                    "ID_SERIES_TOTAL",
                    Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_DESTINATIONS,
                    totalImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal,
                    totalImage);
            }

            // Each group checkbox's id is the numeric value of its alert type as a string, and all
            // of them share one default checked state.
            if ( (filterOptions & FilterOptions.AddGroupTotalCheckBoxes) == FilterOptions.AddGroupTotalCheckBoxes )
            {
                bool bDefaultCheckStatus = (filterOptions & FilterOptions.CheckGroupTotals) == FilterOptions.CheckGroupTotals;

                AddFilterItem(((int)AlertTypes.Team).ToString(),
                    String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE,
                        m_TicketConverter.GetTicketTypeFromStringTable(AlertTypes.Team)),
                    mailImage.ToolTip, bDefaultCheckStatus, mailImage);
                AddFilterItem(((int)AlertTypes.User).ToString(),
                    String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE,
                    m_TicketConverter.GetTicketTypeFromStringTable(AlertTypes.User)),
                    callImage.ToolTip, bDefaultCheckStatus, callImage);
                AddFilterItem(((int)AlertTypes.STeam).ToString(),
                    String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_OF_ONE_TYPE,
                    m_TicketConverter.GetTicketTypeFromStringTable(AlertTypes.STeam)),
                    faxImage.ToolTip, bDefaultCheckStatus, faxImage);
            }

            foreach (string key in destinationsFax.Keys)
            {
                faxImage = m_TicketConverter.GetTicketTypeImage(AlertTypes.STeam);

                AddFilterItem(((int)AlertTypes.STeam) + key.Replace("'","-quot-"),
                    key, key, destinationsFax[key], faxImage);
            }

            // Each call destination gets a fresh image from the converter. Its id is the numeric
            // value of AlertTypes.User followed by the key with every apostrophe replaced by
            // "-quot-", so the id itself contains no apostrophe.
            foreach (string key in destinationsCall.Keys)
            {
                callImage = m_TicketConverter.GetTicketTypeImage(AlertTypes.User);

                AddFilterItem(((int)AlertTypes.User) + key.Replace("'", "-quot-"),
                    key, key, destinationsCall[key], callImage);
            }

            // Mail items are added after call items. Their label is the key shortened by CutText
            // with a limit of 17, while the tooltip keeps the full key.
            foreach (string key in destinationsMail.Keys)
            {
                mailImage = m_TicketConverter.GetTicketTypeImage(AlertTypes.Team);

                AddFilterItem(((int)AlertTypes.Team) + key.Replace("'", "-quot-"),
                    m_TicketConverter.CutText(key, 17), key, destinationsMail[key], mailImage);
            }

            // The show-menu entry carries the series name and the total image's URL.
            ItemsFilterControl.MenuItemShow.Name = Resources.StringTable.STATISTICS_SERIES_TYPE_DESTINATION;
            ItemsFilterControl.MenuItemShow.ImageUrl = totalImage.ImageUrl;
        }

        #endregion

        #region Base Members

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.Destination; }
        }

        /// <summary>
        /// Filter values are matched against the TYPE column, and UseQuotesForDBValues below
        /// returns false for them.
        /// </summary>
        public override string DBColumn
        {
            get { return "TYPE"; }
        }

        public override bool UseQuotesForDBValues
        {
            get { return false; }
        }

        #endregion        
    }
}
