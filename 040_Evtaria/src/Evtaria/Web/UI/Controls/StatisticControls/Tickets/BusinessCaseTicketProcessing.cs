/*
 * Defines the ticket-processing statistic as a pie chart of ticket counts per destination.
 * Destinations to compare are picked in a multi-select series selector, and a second filter limits
 * counting to four final ticket states. Besides plain and total series it supplies name and
 * tooltip patterns for one-of-one-type and all-of-one-type series. GetSeriesNameFromStringTable
 * tells series IDs apart by whether their first character is a digit.
 */
using System;
using Evtaria.Web.UI.Controls;
using Telerik.WebControls;
using static Evtaria.Web.UI.TicketConverter;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
	public class BusinessCaseTicketProcessing : BusinessCase
	{
		public BusinessCaseTicketProcessing() : base()
		{
		}

		#region Private Members

		override protected IStatisticFilter GetSeriesSelectorFilter( )
		{
			// CheckFirstTwoItems together with multi-select gives a two-destination comparison to
			// start from.
			StatisticFilterDestination statisticFilterDestination = new StatisticFilterDestination( FilterOptions.CheckFirstTwoItems );
			statisticFilterDestination.ItemsFilterControl.FilterItems.MultiSelect = true;
			statisticFilterDestination.ItemsFilterControl.Visible = true;
			statisticFilterDestination.ItemsFilterControl.FilterTitle  = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_DESTINATIONS_TO_COMPARE;
			statisticFilterDestination.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_DESTINATIONS_TO_COMPARE;

			return statisticFilterDestination;
		}

		override protected void AddStatisticFilters( )
		{
			// TicketStatus values are combined with bitwise OR into one flag set holding Closed,
			// NotAccepted, Unanswered and Forwarded.
			TicketConverter.TicketStatus status = TicketStatus.Closed | TicketStatus.NotAccepted | TicketStatus.Unanswered | TicketStatus.Forwarded;
			// The same set is passed for both state arguments, and CheckAll is given as the filter
			// option.
			var statusFilter = new StatisticFilterFinalState( FilterOptions.CheckAll, status, status );
			statusFilter.ItemsFilterControl.Visible = true;
			statusFilter.ItemsFilterControl.FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_ONLY_FOR_TICKET_STATES;
			statusFilter.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_ONLY_FOR_TICKET_STATES;

			// Appending to the inherited m_listStatisticFilters adds the state filter alongside
			// the series selector.
			m_listStatisticFilters.Add( statusFilter );
		}
		#endregion

		#region Public Members

		public override BusinessCaseType BusinessCaseType { get { return BusinessCaseType.TicketProcessing; } }
		public override StatisticValueType StatisticValueType { get { return StatisticValueType.NumberOfTickets; } }
		public override StatisticSeriesType StatisticSeriesType { get { return StatisticSeriesType.Destination; } }
		public override ChartSeriesType ChartType { get { return ChartSeriesType.Pie; } }

		public override string TitlePattern { get { return MenuName; } }
		public override string DescriptionPattern { get { return String.Format(Resources.UserMessages.TSTATISTIC_BCASE_INFO_TICKET_PROCESSING, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string ReportDescriptionPattern { get { return String.Format(Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_TICKET_PROCESSING, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		public override string SeriesNamePattern { get { return PATTERN_PLACE_HOLDER_SERIES; } }
		public override string SeriesNameTotalPattern { get { return Resources.StringTable.STATISTIC_SERIES_ALL_DESTINATIONS; } }
		/// <summary>
		/// String.Format with "{1}" returns only its second argument, so this yields
		/// PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE and the series token passed first is ignored.
		/// </summary>
		public override string SeriesNameOneOfOneTypePattern { get { return String.Format( "{1}", PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE ); } }
		public override string SeriesNameAllOfOneTypePattern { get { return String.Format(Resources.StringTable.STATISTIC_SERIES_ALL_OF_ONE_TYPE, PATTERN_PLACE_HOLDER_SERIES); } }
		
		/// <summary>
		/// Four tokens are passed: value, series, one-of-one-type name and time frame, in the order
		/// the template's numbered slots expect.
		/// </summary>
		public override string SeriesItemTooltipPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipTotalPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_TOTAL, PATTERN_PLACE_HOLDER_VALUE,  PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipOneOfOneTypePattern { get { return ""; } }
		/// <summary>
		/// Here the series token comes last, after value and time frame, so this template numbers
		/// its slots differently from the plain tooltip.
		/// </summary>
		public override string SeriesItemTooltipAllOfOneTypePattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_ALL_OF_ONE, PATTERN_PLACE_HOLDER_VALUE,  PATTERN_PLACE_HOLDER_TIME_FRAME, PATTERN_PLACE_HOLDER_SERIES ); } }

		/// <summary>
		/// strSeriesID must not be null, since its Length is read first. An ID starting with a
		/// digit, such as "3Sales", is returned unchanged; any other, including an empty ID, goes
		/// to the converter's ticket-type lookup.
		/// </summary>
		public override string GetSeriesNameFromStringTable( string strSeriesID )
		{
			// alertNumber only receives the parsed digit; its value is not used in this method.
			int alertNumber;
			if ( strSeriesID.Length > 0 && Int32.TryParse( strSeriesID.Substring( 0, 1 ), out alertNumber ) )
			{
				return strSeriesID;
			}
			else
			{
				return m_TicketConverter.GetTicketTypeFromStringTable( strSeriesID );
			}
		}
		#endregion
	}
}
