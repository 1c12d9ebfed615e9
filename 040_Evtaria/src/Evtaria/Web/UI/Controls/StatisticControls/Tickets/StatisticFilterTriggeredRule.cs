/*
 * Builds the triggered-rule filter for ticket statistics, with one checkbox per row returned by
 * the tickets adapter's triggered-rule query. Each rule's text serves as its id, label and
 * tooltip. Which rules start checked is decided from the checkbox count taken before the rules are
 * added, so an optional total checkbox does not shift which rule counts as first. It sets the
 * captions and the show-menu entry like its siblings.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public class StatisticFilterTriggeredRule : StatisticsItemsFilter
    {
        #region Constructor

        public StatisticFilterTriggeredRule()
            :
            this( FilterOptions.None )
        { }

        public StatisticFilterTriggeredRule(FilterOptions filterOptions)
        {
            ItemsFilterControl.FilterTitle =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FILTER_RULE);
            ItemsFilterControl.FilterLabel.Text =
                String.Format(Resources.StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FILTER_RULE);
            ItemsFilterControl.FilterLabel.ToolTip =
                String.Format(Resources.StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN,
                    Resources.StringTable.STATISTICS_SERIES_TYPE_FILTER_RULE);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;
            
            // The rule rows are read before any item is added; no duplicate check is made here, so
            // each row yields its own item.
            EAPortal.Data.MMEA.TicketsDataTable triggeredRuleTable = m_TicketsTableAdapter.GetTriggeredRules();

            System.Web.UI.WebControls.Image totalImage = new System.Web.UI.WebControls.Image();
            totalImage.ImageUrl = IMAGE_URL_FILTER_ALERT_RULE;
            totalImage.ToolTip = Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_FILTER_RULES;

            // The total checkbox uses the id "ID_SERIES_TOTAL" and is checked only when CheckTotal
            // is also set.
            if ( (filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox )
            {
                AddFilterItem(
                    "ID_SERIES_TOTAL",
                    Resources.StringTable.STATISTIC_LABEL_FILTER_ITEM_ALL_FILTER_RULES,
                    totalImage.ToolTip,
                    (filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal,
                    totalImage);
            }
            
            // Taken after the optional total checkbox, so the rule checks compare against the
            // number of rule items added so far.
            int iPrevCheckboxCount = ItemsFilterControl.FilterItems.CountOfCheckboxes;
            
            foreach ( System.Data.DataRow row in triggeredRuleTable.Rows )
            {
                // Each rule gets its own Image instance, all sharing the same URL and tooltip.
                System.Web.UI.WebControls.Image ruleImage = new System.Web.UI.WebControls.Image();
                ruleImage.ImageUrl = IMAGE_URL_FILTER_ALERT_RULE;
                ruleImage.ToolTip = Resources.StringTable.MESSAGE_PROPERTY_TRIGGERED_RULE;
                string sTriggeredRule = row[triggeredRuleTable.TRIGGEREDRULEColumn.ColumnName].ToString();

                // While the count still equals the snapshot, the current rule is the first one; at
                // the snapshot plus one, it is the second. Example: with a total checkbox present,
                // the snapshot is 1, so the first rule is tested at count 1 and the second at
                // count 2.
                AddFilterItem( sTriggeredRule, sTriggeredRule, sTriggeredRule,
                    (filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll ||
                        ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem &&
                            ItemsFilterControl.FilterItems.CountOfCheckboxes == iPrevCheckboxCount) ||
                        ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems &&
                            ItemsFilterControl.FilterItems.CountOfCheckboxes == (iPrevCheckboxCount + 1)),
                    ruleImage );
            }

            ItemsFilterControl.MenuItemShow.Name = Resources.StringTable.STATISTICS_SERIES_TYPE_FILTER_RULE;
            ItemsFilterControl.MenuItemShow.ImageUrl = totalImage.ImageUrl;
        }

        #endregion

        #region Base Members

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.TriggeredRule; }
        }

        public override string DBColumn
        {
            // Values are matched against TRIGGEREDRULE, and UseQuotesForDBValues returns true
            // because the ids are free rule text.
            get { return "TRIGGEREDRULE"; }
        }

        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }

        #endregion                
    }
}
