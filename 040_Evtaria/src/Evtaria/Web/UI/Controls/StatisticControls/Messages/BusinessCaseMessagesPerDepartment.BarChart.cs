/*
 * Configures a statistic that compares outbound message counts per department as a bar chart.
 * GetSeriesSelectorFilter supplies the department checkbox list, and AddStatisticFilters adds
 * message-type and message-state filters. The pattern properties return display texts that still
 * hold the base class's series, value and time-frame placeholder tokens.
 */
using EAPortal.Data;
using EAPortal.Data.MMEATableAdapters;

using System;
using System.Resources;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Resources;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
	public class BusinessCaseMessagesPerDepartment : BusinessCase
	{

		#region -- Properties --

		public override BusinessCaseType BusinessCaseType
		{
			get
			{
				return BusinessCaseType.MessagesPerDepartment;
			}
		}

		public override StatisticValueType StatisticValueType
		{
			get
			{
				return StatisticValueType.OutboundMessages;
			}
		}

		public override StatisticSeriesType StatisticSeriesType
		{
			get
			{
                 return StatisticSeriesType.Department;
			}
		}

		public override ChartSeriesType ChartType
		{
			get
			{
				return ChartSeriesType.Bar;
			}
		}

		#endregion

		#region -- Methods / Functions --
		protected override void AddStatisticFilters()
		{
            // The message-state filter ignores both flags, because its constructor reads only
            // AddTotalCheckBox and CheckTotal. It still checks every state, because no check list
            // is passed.
            m_listStatisticFilters.Add(new StatisticFilterMessageType(FilterOptions.AddOtherCheckBox | FilterOptions.CheckAll));
            m_listStatisticFilters.Add(new StatisticFilterMessageState(FilterOptions.AddOtherCheckBox | FilterOptions.CheckAll));
		}

		protected override IStatisticFilter GetSeriesSelectorFilter()
		{
            // AddOtherCheckBox adds one "NULL" item for profiles without a department.
            // CheckFirstTwoItems pre-checks items by their position in the adapter's row order;
            // the StatisticFilterDepartment constructor holds the exact rule.
            StatisticFilterDepartment filter = new StatisticFilterDepartment(FilterOptions.AddOtherCheckBox | FilterOptions.CheckFirstTwoItems);
			// Visible must be set here because the StatisticItemsFilter constructor hides every
			// filter control.
			filter.FilterControl.Visible = true;
			// These texts overwrite the generic department title and label that the filter's
			// constructor set.
			filter.FilterControl.FilterTitle = StringTable.MSTATISTIC_LABEL_FILTER_REPORT_DEPARTMENTS_TO_COMPARE;
			filter.FilterControl.FilterLabel.Text = StringTable.MSTATISTIC_LABEL_FILTER_DEPARTMENTS_TO_COMPARE;
			return filter;
		}
		#endregion

		#region -- Pattern Properties --

		public override string TitlePattern
		{
			get
			{
				return MenuName;
			}
		}

		public override string DescriptionPattern
		{
			get
			{
				// Slot {0} receives the time-frame token itself, so the returned text still holds
				// that token rather than a real time frame. The report description below uses the
				// same text.
				return String.Format(UserMessages.MSTATISTIC_BCASE_INFO_MESSAGES_PER_DEPARTMENT, PATTERN_PLACE_HOLDER_TIME_FRAME);
			}
		}

		public override string ReportDescriptionPattern
		{
			get
			{
				return String.Format(UserMessages.MSTATISTIC_BCASE_INFO_MESSAGES_PER_DEPARTMENT, PATTERN_PLACE_HOLDER_TIME_FRAME);
			}
		}

		public override string SeriesNamePattern
		{
			get
			{
				return PATTERN_PLACE_HOLDER_SERIES;
			}
		}

		public override string SeriesNameAllUnselectedPattern
		{
			get
			{
				return StringTable.MSTATISTIC_SERIES_ALL_UNSELECTED_DEPARTMENTS;
			}
		}
        public override string SeriesNameAllUnknownPattern
        {
            get
            {
                return StringTable.MSTATISTIC_SERIES_ALL_UNKNOWN_DEPARTMENTS;
            }
        }

		public override string SeriesNameTotalPattern
		{
			get
			{
                return StringTable.MSTATISTIC_SERIES_ALL_DEPARTMENTS;
			}
		}

		public override string SeriesItemTooltipPattern
		{
            get
            {
                // The resource gets the series, value and time-frame tokens as {0}, {1} and {2}.
                // The unselected, unknown and total variants below pass only value and time frame,
                // so their resources use {0} and {1}.
                return String.Format(StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
		}

        public override string SeriesItemTooltipAllUnselectedPattern
        {
            get
            {
                return String.Format(StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNSELECTED, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
        }

        public override string SeriesItemTooltipAllUnknownPattern
        {
            get
            {
                return String.Format(StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_UNKNOWN, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
        }

		public override string SeriesItemTooltipTotalPattern
		{
            get
            {
                return String.Format(StringTable.MSTATISTIC_TOOLTIP_PATTERN_MESSAGES_PER_DEPARTMENT_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME);
            }
		}
		#endregion

        /// <summary>
        /// Uppercases the first character and lowercases the rest, so "SALES" or "sALES" becomes
        /// "Sales". The ID needs at least one character, because Substring(0, 1) throws
        /// ArgumentOutOfRangeException on an empty string.
        /// </summary>
        public override string GetSeriesNameFromStringTable(string strSeriesID)
        {
            return strSeriesID.Substring(0, 1).ToUpper() + strSeriesID.Substring(1).ToLower();
        }
	}
}
