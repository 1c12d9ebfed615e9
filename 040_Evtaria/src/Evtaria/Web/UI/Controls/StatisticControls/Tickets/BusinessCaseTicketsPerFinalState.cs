/*
 * Defines the statistic that counts tickets per final state as a pie chart. The series selector is
 * a multi-select final-state filter created with CheckAll, each checked state being a series; no
 * further filters are added. Series IDs are turned into display names through the ticket
 * converter's status lookup, and tooltips take value, series and time-frame tokens.
 */
using Evtaria.Web.UI.Controls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
	public class BusinessCaseTicketsPerFinalState : BusinessCase
	{
		public BusinessCaseTicketsPerFinalState() : base()
		{
		}

		#region Private Members

		override protected IStatisticFilter GetSeriesSelectorFilter()
		{
			// CheckAll is passed with multi-select on, so more than one state can be charted at
			// once.
			StatisticFilterFinalState statisticFilterTicketState = new StatisticFilterFinalState( FilterOptions.CheckAll );
			statisticFilterTicketState.ItemsFilterControl.FilterItems.MultiSelect = true;
			statisticFilterTicketState.ItemsFilterControl.Visible = true;
			statisticFilterTicketState.ItemsFilterControl.FilterTitle  = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_SELECT_TICKET_STATES;
			statisticFilterTicketState.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_SELECT_TICKET_STATES;

			return statisticFilterTicketState;
		}

		/// <summary>
		/// Left empty because the series selector already filters by state.
		/// </summary>
		override protected void AddStatisticFilters()
		{
		}
		#endregion

		#region Public Members

		public override BusinessCaseType BusinessCaseType { get { return BusinessCaseType.TicketsPerFinalState; } }
		public override StatisticValueType StatisticValueType { get { return StatisticValueType.NumberOfTickets; } }
		public override StatisticSeriesType StatisticSeriesType { get { return StatisticSeriesType.FinalState; } }
		public override ChartSeriesType ChartType { get { return ChartSeriesType.Pie; } }

		public override string TitlePattern { get { return MenuName; } }
		public override string DescriptionPattern { get { return string.Format( Resources.UserMessages.TSTATISTIC_BCASE_INFO_TICKETS_PER_FINAL_STATE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string ReportDescriptionPattern { get { return string.Format( Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_TICKETS_PER_FINAL_STATE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		/// <summary>
		/// The bare series token labels each slice with just its state name.
		/// </summary>
		public override string SeriesNamePattern { get { return PATTERN_PLACE_HOLDER_SERIES; } }
		public override string SeriesNameTotalPattern { get { return Resources.StringTable.STATISTIC_SERIES_ALL_STATES; } }
		
		/// <summary>
		/// Tokens go in as value, series, time frame, matching the resource template's slot order.
		/// </summary>
		public override string SeriesItemTooltipPattern { get { return string.Format( Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_FINAL_STATE, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipTotalPattern { get { return string.Format( Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_FINAL_STATE_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		/// <summary>
		/// Series IDs here are ticket states, so the status lookup, not the type or priority one,
		/// provides the label.
		/// </summary>
		public override string GetSeriesNameFromStringTable( string strSeriesID )
		{
			return m_TicketConverter.GetTicketStatusFromStringTable( strSeriesID );
		}
		#endregion
	}
}
