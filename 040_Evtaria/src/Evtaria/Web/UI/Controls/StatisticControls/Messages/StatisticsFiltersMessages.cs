/*
 * Builds the filter controls for message statistics, one class per report series. The cost-center
 * filter fills a checkbox list from the rows the profiles table adapter returns. It can put a
 * total item first and add one "unknown" item for rows with no cost center. FilterOptions flags
 * decide which boxes start checked. The other four filters set up a free-text control's title,
 * label, tooltip and menu entry. They also name the database column and text comparison used to
 * match typed text, and each reports its series type.
 */
using System.Data;
using System.Web.UI.WebControls;
using Evtaria.Common;
using EAPortal.Data;
using Resources;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    public class StatisticFilterCostCenter : StatisticItemsFilter
    {
        public StatisticFilterCostCenter() : this(FilterOptions.None)
        {
        }
        public StatisticFilterCostCenter(FilterOptions filterOptions)
        {
            // Items are added in the order these rows come back, and that order decides which
            // items count as "first" under CheckFirstOneItem and CheckFirstTwoItems.
            MMEA.MMPROFILESDataTable dtCostCenters = m_ProfilesTableAdapter.GetCostCentersOrderedByNumOfOutboundMsgsLong();

            ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_COSTCENTER);
            ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_COSTCENTER);
            ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_COSTCENTER);

		    ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;

            Image imageDummy = null;
            // The total item goes in before any cost center, and only when AddTotalCheckBox is
            // set. Its checked state depends on CheckTotal alone, not on CheckAll or the position
            // flags.
            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                AddFilterItem("ID_SERIES_TOTAL", StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_COSTCENTERS, StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_COSTCENTERS, ((filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal), imageDummy);
            }

            // Checkbox count after the optional total item, used as the baseline for the position
            // flags so that "first" means the first cost-center item. For example, if this is 1,
            // the item added while the count is still 1 is first, and the one added at count 2 is
            // second.
            int countOfCheckboxes = ItemsFilterControl.FilterItems.CountOfCheckboxes;

            // Also serves as a "not yet added" marker. It is cleared once the unknown item is
            // added inside the loop, so several empty rows still yield a single "NULL" item. If it
            // is still true after the loop, the item is appended at the end.
            bool add_unknown_cost_center = ((filterOptions & FilterOptions.AddOtherCheckBox) == FilterOptions.AddOtherCheckBox);

            foreach (DataRow dr in dtCostCenters.Rows)
            {
                // A null cost center becomes an empty string, so null and empty values both fall
                // into the unknown branch below.
                string cost_center = (dr as MMEA.MMPROFILESRow).IsCOSTCENTERNull() ? "" : (dr as MMEA.MMPROFILESRow).COSTCENTER;
                // Checked when CheckAll is set, or when the item is the first after the baseline
                // under CheckFirstOneItem. The last term matches the item added when exactly one
                // item is already past the baseline under CheckFirstTwoItems.
                bool check_cost_center_item =
                    ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll) ||
                    ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem && ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckboxes) ||
                    ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems && ItemsFilterControl.FilterItems.CountOfCheckboxes == (countOfCheckboxes + 1));

                Image imageCostCenter = null;

                // Empty cost centers are dropped from the list unless AddOtherCheckBox asked for
                // an unknown item.
                if (cost_center == string.Empty)
                {
                    if (add_unknown_cost_center)
                    {
                        // CheckOther can check the unknown item even when the position rules above
                        // would leave it unchecked.
                        check_cost_center_item |= ((filterOptions & FilterOptions.CheckOther) == FilterOptions.CheckOther);
                        AddFilterItem("NULL", StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_COSTCENTER, StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_COSTCENTER, check_cost_center_item, imageCostCenter);
                        add_unknown_cost_center = false;
                    }
                }
                else
                {
                    // A named cost center uses its own value as key, text and tooltip.
                    AddFilterItem(cost_center, cost_center, cost_center, check_cost_center_item, imageCostCenter);
                }
            }

            // No empty cost center turned up in the rows, so the unknown item is appended after
            // all named ones. It applies the same position tests, so with no rows it can still be
            // the first item checked.
            if (add_unknown_cost_center)
            {
                bool check_unknown_cost_center =
                    ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll) ||
                    ((filterOptions & FilterOptions.CheckOther) == FilterOptions.CheckOther) ||
                    ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem && ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckboxes) ||
                    ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems && ItemsFilterControl.FilterItems.CountOfCheckboxes == (countOfCheckboxes + 1));

                Image imageUnknownCostCenter = null;
                AddFilterItem("NULL", StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_COSTCENTER, StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_COSTCENTER, check_unknown_cost_center, imageUnknownCostCenter);
            }

            // The menu entry shows the series name with no image.
            ItemsFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_COSTCENTER;
            ItemsFilterControl.MenuItemShow.ImageUrl = "";
        }

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.CostCenter; }
        }
        public override string DBColumn
        {
            // The column is qualified with its table name. Unlike the free-text filters' columns,
            // it is not a bare column name.
            get { return "MMPROFILES.COSTCENTER"; }
        }
        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }
    }
    public class StatisticFilterOriginator : StatisticFreeTextFilter
    {
        public StatisticFilterOriginator()
        {
            FreeTextFilterControl.FilterTitle = StringTable.MSTATISTICS_SERIES_TYPE_ORIGINATOR;
            FreeTextFilterControl.FilterLabel.Text = StringTable.MSTATISTICS_SERIES_TYPE_ORIGINATOR;
            // This starts-with tooltip matches the TextStartsWith comparison this filter declares
            // below.
            FreeTextFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_STARTSWITH_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_ORIGINATOR);
            FreeTextFilterControl.TextBox.ToolTip = FreeTextFilterControl.FilterLabel.ToolTip;

			FreeTextFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_ORIGINATOR;
			FreeTextFilterControl.MenuItemShow.ImageUrl = "";
        }

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.Originator; }
        }
        public override string DBColumn
        {
            get { return "ORIGINATOR"; }
        }
        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }
        protected override SearchBarHelper.CompareType DBCompareType
        {
            // Originator values match when they begin with the typed text, not when they merely
            // contain it.
            get { return SearchBarHelper.CompareType.TextStartsWith; }
        }
    }
    public class StatisticFilterDestination : StatisticFreeTextFilter
    {
        public StatisticFilterDestination()
        {
            FreeTextFilterControl.FilterTitle = StringTable.MSTATISTICS_SERIES_TYPE_DESTINATION;
            FreeTextFilterControl.FilterLabel.Text = StringTable.MSTATISTICS_SERIES_TYPE_DESTINATION;
            FreeTextFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_STARTSWITH_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_DESTINATION);
            FreeTextFilterControl.TextBox.ToolTip = FreeTextFilterControl.FilterLabel.ToolTip;

			FreeTextFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_DESTINATION;
			FreeTextFilterControl.MenuItemShow.ImageUrl = "";
        }

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.Destination; }
        }
        public override string DBColumn
        {
            get { return "DESTINATION"; }
        }
        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }
        protected override SearchBarHelper.CompareType DBCompareType
        {
            // Destination values match when they contain the typed text anywhere.
            get { return SearchBarHelper.CompareType.TextContains; }
        }
    }
    public class StatisticFilterSubject : StatisticFreeTextFilter
    {
        public StatisticFilterSubject()
        {
            FreeTextFilterControl.FilterTitle = StringTable.MSTATISTICS_SERIES_TYPE_SUBJECT;
            FreeTextFilterControl.FilterLabel.Text = StringTable.MSTATISTICS_SERIES_TYPE_SUBJECT;
            FreeTextFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_CONTAINS_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_SUBJECT);
            FreeTextFilterControl.TextBox.ToolTip = FreeTextFilterControl.FilterLabel.ToolTip;

            FreeTextFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_SUBJECT;
            FreeTextFilterControl.MenuItemShow.ImageUrl = "";
        }

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.Subject; }
        }
        public override string DBColumn
        {
            get { return "MSGSUBJECT"; }
        }
        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }
        protected override SearchBarHelper.CompareType DBCompareType
        {
            // Subject values match when they contain the typed text anywhere.
            get { return SearchBarHelper.CompareType.TextContains; }
        }
    }
    public class StatisticFilterKeywords : StatisticFreeTextFilter
    {
        public StatisticFilterKeywords()
        {
            FreeTextFilterControl.FilterTitle = StringTable.MSTATISTICS_SERIES_TYPE_MSGTEXT;
            FreeTextFilterControl.FilterLabel.Text = StringTable.MSTATISTICS_SERIES_TYPE_MSGTEXT;
            FreeTextFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_CONTAINS_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_MSGTEXT);
            FreeTextFilterControl.TextBox.ToolTip = FreeTextFilterControl.FilterLabel.ToolTip;

            FreeTextFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_MSGTEXT;
            FreeTextFilterControl.MenuItemShow.ImageUrl = "";
        }

        public override StatisticSeriesType SeriesType
        {
            get { return StatisticSeriesType.Keywords; }
        }
        public override string DBColumn
        {
            get { return "MSGTEXT"; }
        }
        public override bool UseQuotesForDBValues
        {
            get { return true; }
        }
        protected override SearchBarHelper.CompareType DBCompareType
        {
            // Message text matches when it contains the typed text anywhere.
            get { return SearchBarHelper.CompareType.TextContains; }
        }
    }
}
