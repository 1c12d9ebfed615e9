/*
 * Describes the all-tickets statistic as a bar chart that counts tickets per priority over a time
 * frame. The series selector is a priority filter created with FilterOptions.CheckAll, and no
 * further filters are added. Each series ID is turned into its display name through the ticket
 * converter's priority lookup. All texts come from localized resource templates into which the
 * shared placeholder tokens are inserted.
 */
using System;
using Evtaria.Web.UI.Controls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
	public class BusinessCaseAllTickets : BusinessCase
	{
		public BusinessCaseAllTickets() : base()
		{
		}

		#region Private Members

		override protected IStatisticFilter GetSeriesSelectorFilter( )
		{
			// A new priority filter is built on every call and nothing else is configured on it,
			// unlike the cases that relabel their selector.
			return new StatisticFilterPriority( FilterOptions.CheckAll );
		}

		/// <summary>
		/// Left empty: the priority series selector is the only filter this case uses.
		/// </summary>
		override protected void AddStatisticFilters( )
		{
		}

		#endregion

		#region Public Members

		public override BusinessCaseType BusinessCaseType { get { return BusinessCaseType.AllTickets; } }
		public override StatisticValueType StatisticValueType { get { return StatisticValueType.NumberOfTickets; } }
		public override StatisticSeriesType StatisticSeriesType { get { return StatisticSeriesType.Priority ; } }
		public override ChartSeriesType ChartType { get { return ChartSeriesType.Bar; } }

		public override string TitlePattern { get { return MenuName; } }
		/// <summary>
		/// The time-frame token is written into the template's slot, so the result still holds the
		/// token rather than an actual period.
		/// </summary>
		public override string DescriptionPattern { get { return String.Format( Resources.UserMessages.TSTATISTIC_BCASE_INFO_ALL_TICKETS, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string ReportDescriptionPattern { get { return String.Format( Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_ALL_TICKETS, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

        public override string SeriesNamePattern { get { return String.Format( Resources.StringTable.STATISTIC_SERIES_PATTERN_PRIORITY, PATTERN_PLACE_HOLDER_SERIES ); } }
		public override string SeriesNameTotalPattern { get { return Resources.StringTable.STATISTIC_SERIES_ALL_PRIORITIES; } }
		
		public override string SeriesItemTooltipPattern { get { return String.Format( Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipTotalPattern { get { return String.Format( Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		/// <summary>
		/// Series IDs here are priorities, so the converter's priority lookup supplies the label;
		/// the ID itself is not parsed.
		/// </summary>
		public override string GetSeriesNameFromStringTable( string strSeriesID )
		{
			return m_TicketConverter.GetTicketPriorityFromStringTable( strSeriesID );
		}
		#endregion
	}
}
