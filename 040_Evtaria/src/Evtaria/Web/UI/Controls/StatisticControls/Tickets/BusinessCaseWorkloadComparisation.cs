/*
 * Defines the workload comparison as a doughnut chart of ticket counts per destination.
 * Destinations come from a multi-select series selector created with CheckFirstTwoItems, and no
 * extra filter is added. Name and tooltip patterns cover plain, total, one-of-one-type and
 * all-of-one-type series. Series IDs with a leading digit are shown as they are, while others go
 * through the ticket-type lookup.
 */
using System;
using Evtaria.Web.UI.Controls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
	public class BusinessCaseWorkloadComparisation : BusinessCase
	{
		
		/// <summary>
		/// Without an explicit ": base()", the parameterless base constructor still runs
		/// implicitly, as in the other cases.
		/// </summary>
		public BusinessCaseWorkloadComparisation()
		{
		}

		#region Private Members

		override protected IStatisticFilter GetSeriesSelectorFilter()
		{
			StatisticFilterDestination statisticFilterDestination =
				new StatisticFilterDestination(FilterOptions.CheckFirstTwoItems);
			// Multi-select allows several destinations to be checked and compared side by side.
			statisticFilterDestination.ItemsFilterControl.FilterItems.MultiSelect = true;
			statisticFilterDestination.ItemsFilterControl.Visible = true;
			statisticFilterDestination.ItemsFilterControl.FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_DESTINATIONS_TO_COMPARE;
			statisticFilterDestination.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_DESTINATIONS_TO_COMPARE;

			return statisticFilterDestination;
		}

		/// <summary>
		/// Left empty: the destination selector is the only filter this comparison uses.
		/// </summary>
		override protected void AddStatisticFilters( )
		{
		}
		#endregion

		#region Public Members

		public override BusinessCaseType BusinessCaseType { get { return BusinessCaseType.WorkloadComparisation; } }
		public override StatisticValueType StatisticValueType { get { return StatisticValueType.NumberOfTickets; } }
		public override StatisticSeriesType StatisticSeriesType { get { return StatisticSeriesType.Destination; } }
		public override ChartSeriesType ChartType { get { return ChartSeriesType.Doughnut; } }

		public override string TitlePattern { get { return MenuName; } }
		public override string DescriptionPattern { get { return String.Format(Resources.UserMessages.TSTATISTIC_BCASE_INFO_WORKLOAD_COMPARISATION, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string ReportDescriptionPattern { get { return String.Format(Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_WORKLOAD_COMPARISATION, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		public override string SeriesNamePattern { get { return PATTERN_PLACE_HOLDER_SERIES; } }
		public override string SeriesNameTotalPattern { get { return Resources.StringTable.STATISTIC_SERIES_ALL_DESTINATIONS; } }
		/// <summary>
		/// String.Format with "{1}" returns only its second argument, so the result is
		/// PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE and the series token is ignored.
		/// </summary>
		public override string SeriesNameOneOfOneTypePattern { get { return String.Format( "{1}", PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE); } }
		/// <summary>
		/// The series token fills the template's first slot, giving the all-of-one-type name
		/// pattern.
		/// </summary>
		public override string SeriesNameAllOfOneTypePattern { get { return String.Format(Resources.StringTable.STATISTIC_SERIES_ALL_OF_ONE_TYPE, PATTERN_PLACE_HOLDER_SERIES); } }
		
		public override string SeriesItemTooltipPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipTotalPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_TOTAL, PATTERN_PLACE_HOLDER_VALUE,  PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipOneOfOneTypePattern { get { return ""; } }
		/// <summary>
		/// Arguments go in as value, time frame, series, which differs from
		/// SeriesItemTooltipPattern, so this template's slots are numbered for that order.
		/// </summary>
		public override string SeriesItemTooltipAllOfOneTypePattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_DESTINATION_ALL_OF_ONE, PATTERN_PLACE_HOLDER_VALUE,  PATTERN_PLACE_HOLDER_TIME_FRAME, PATTERN_PLACE_HOLDER_SERIES ); } }

		/// <summary>
		/// strSeriesID must not be null, as Length is read first. An ID like "3Sales" starts with a
		/// digit and is returned as it is; an ID such as "Team" or an empty one goes to the
		/// ticket-type lookup.
		/// </summary>
		public override string GetSeriesNameFromStringTable( string strSeriesID )
		{
			// alertNumber only receives the parsed digit; its value is not used afterwards.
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
