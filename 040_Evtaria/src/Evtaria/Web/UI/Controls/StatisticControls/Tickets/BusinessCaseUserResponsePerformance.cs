/*
 * Defines the user response statistic: a pie chart counting alert messages, with users chosen for
 * comparison in the series selector. An added message-state filter receives Open and Closed as its
 * full set and Closed alone as its second state argument. Both filters are set up with nested
 * object initializers, and series IDs are shown unchanged.
 */
using System;
using Evtaria.Web.UI.Controls;
using Telerik.WebControls;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
	public class BusinessCaseUserResponsePerformance : BusinessCase
	{
		public BusinessCaseUserResponsePerformance() : base()
		{
		}

		#region Private Members

		override protected IStatisticFilter GetSeriesSelectorFilter( )
		{
			// The nested braces are object initializers on the existing ItemsFilterControl,
			// FilterItems and FilterLabel: they set properties on those objects instead of
			// replacing them, the same as assignments through the property chain.
			return new StatisticFilterUser( FilterOptions.CheckFirstTwoItems ) { ItemsFilterControl = { FilterItems = { MultiSelect = true }, Visible = true, FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_USERS_TO_COMPARE, FilterLabel = { Text = Resources.StringTable.STATISTIC_LABEL_FILTER_USERS_TO_COMPARE } } };
		}

		override protected void AddStatisticFilters( )
		{
			// The two TicketMessageStatus values are OR-ed into one flag set holding Closed and
			// Open.
			var inprogressAndClosed = Constants.TicketMessageStatus.Closed | Constants.TicketMessageStatus.Open;
			// FilterOptions.None is passed here, unlike the other cases; the full set and Closed
			// alone are the two state arguments.
			var statusFinishedByUser = new StatisticFilterFinalMsgState( FilterOptions.None, inprogressAndClosed, Constants.TicketMessageStatus.Closed ) { ItemsFilterControl = { FilterItems = { MultiSelect = true }, Visible = true, FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_MSG_STATES, FilterLabel = { Text = Resources.StringTable.STATISTIC_LABEL_FILTER_ONLY_FOR_MSG_STATES } } };

			m_listStatisticFilters.Add( statusFinishedByUser );
		}
		#endregion

		#region Public Members

		public override BusinessCaseType BusinessCaseType { get { return BusinessCaseType.UserResponsePerformance; } }
		/// <summary>
		/// The value counted is alert messages rather than tickets, which fits the message-state
		/// filter added above.
		/// </summary>
		public override StatisticValueType StatisticValueType { get { return StatisticValueType.NumberOfAlertMessages; } }
		public override StatisticSeriesType StatisticSeriesType { get { return StatisticSeriesType.FinalMsgDestination; } }
		public override ChartSeriesType ChartType { get { return ChartSeriesType.Pie; } }

		public override string TitlePattern { get { return MenuName; } }
		public override string DescriptionPattern { get { return String.Format(Resources.UserMessages.TSTATISTIC_BCASE_INFO_USER_RESPONSE_PERFORMANCE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string ReportDescriptionPattern { get { return String.Format(Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_USER_RESPONSE_PERFORMANCE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		public override string SeriesNamePattern { get { return PATTERN_PLACE_HOLDER_SERIES; } }
		public override string SeriesNameTotalPattern { get { return Resources.StringTable.STATISTIC_SERIES_ALL_FINAL_DESTS; } }
	
		public override string SeriesItemTooltipPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKET_MSGS_PER_USER, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipTotalPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKET_MSGS_PER_USER_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		/// <summary>
		/// User series IDs serve as display names and are returned unchanged.
		/// </summary>
		public override string GetSeriesNameFromStringTable( string strSeriesID )
		{
			return strSeriesID;
		}
		#endregion
	}
}
