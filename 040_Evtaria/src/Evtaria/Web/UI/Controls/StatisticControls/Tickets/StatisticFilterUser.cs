/*
 * Builds the final-message-destination filter for ticket statistics, with one checkbox per row
 * from the ticket messages adapter's final-destinations query. Each row's PROFNAME serves as the
 * item's id, label and tooltip, and every item uses the Team alert-type image. Which items start
 * checked follows the same first/second rule as the triggered-rule filter: it counts checkboxes
 * relative to a snapshot taken after the optional total checkbox.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using AlertTypes = Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class StatisticFilterUser : StatisticsItemsFilter
    {
        #region Constructor

        public StatisticFilterUser()
            :
            this( FilterOptions.None )
        { }

        public StatisticFilterUser(FilterOptions filterOptions)
        {
            // The destination rows are fetched before any caption or item is set; each returned
            // row becomes one checkbox, with no de-duplication here.
            EAPortal.Data.MMEA.MMTICKETMESSAGESDataTable profileTable = m_TicketsMsgsTableAdapter.GetFinalDestinations();

            ItemsFilterControl.FilterTitle =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_DESTINATION);
            ItemsFilterControl.FilterLabel.Text =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_DESTINATION);
            ItemsFilterControl.FilterLabel.ToolTip =
                String.Format(Resources.StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_DESTINATION);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;

            System.Web.UI.WebControls.Image totalImage = new System.Web.UI.WebControls.Image();
            totalImage.ImageUrl = IMAGE_URL_FILTER_FINAL_MSG_DESTINATION;
            totalImage.ToolTip = Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_DESTS;

            // The total checkbox uses the id "ID_SERIES_TOTAL" and is checked only when CheckTotal
            // is also set.
            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                AddFilterItem(
                    "ID_SERIES_TOTAL",
                    Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_FINAL_DESTS,
                    totalImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal,
                    totalImage);
            }

            // Taken after the optional total checkbox, so the first destination is the one added
            // while the count still equals this value.
            int iPrevCheckboxCount = ItemsFilterControl.FilterItems.CountOfCheckboxes;

            foreach (DataRow row in profileTable.Rows)
            {
                // Each generic row is cast to the typed row so that PROFNAME can be read directly.
                string destName = ((EAPortal.Data.MMEA.MMTICKETMESSAGESRow)row).PROFNAME;

                // A destination starts checked under CheckAll, or under CheckFirstOneItem if it is
                // the first one added, or under CheckFirstTwoItems if it is the second.
                AddFilterItem(destName, destName, destName,
                    (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll ||
                        ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem &&
                             ItemsFilterControl.FilterItems.CountOfCheckboxes == iPrevCheckboxCount) ||
                         ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems &&
                            ItemsFilterControl.FilterItems.CountOfCheckboxes == (iPrevCheckboxCount + 1)),
                    m_TicketConverter.GetTicketTypeImage(AlertTypes.Team));
            }
            
            ItemsFilterControl.MenuItemShow.Name = Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_DESTINATION;
            ItemsFilterControl.MenuItemShow.ImageUrl = totalImage.ImageUrl;
        }

        #endregion

        #region Members
        
        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.FinalMsgDestination; }
        }

        public override string DBColumn
        {
            // Values are matched against PROFNAME, and UseQuotesForDBValues returns true because
            // the ids are profile-name text.
            get { return "PROFNAME"; }
        }

        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }

        #endregion
    }
}
