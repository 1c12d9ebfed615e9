/*
 * Defines the statistic that counts tickets per priority for one chosen destination, shown as a
 * bar chart. Priorities are the series, while the destination is a separate single-select filter
 * kept in a field. Both description texts are built from that filter's first checked ID, splitting
 * a leading digit off to get a ticket-type label. Series names and tooltips use the priority
 * patterns and the converter's priority lookup.
 */
using System;
using Evtaria.Web.UI.Controls;
using Telerik.WebControls;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
	public class BusinessCaseTicketsPerDestination : BusinessCase
	{
		/// <summary>
		/// Held as a field rather than created inside AddStatisticFilters, so GetDescriptionPattern
		/// can read its checked items later; it is created with CheckFirstOneItem.
		/// </summary>
		readonly StatisticFilterDestination filterDestination = new StatisticFilterDestination( FilterOptions.CheckFirstOneItem );

		public BusinessCaseTicketsPerDestination() : base()
		{
		}

		#region Private Members

		override protected IStatisticFilter GetSeriesSelectorFilter( )
		{
			return new StatisticFilterPriority( FilterOptions.CheckAll );
		}

		override protected void AddStatisticFilters( )
		{
			// Single select keeps the choice to one destination, which matches
			// GetDescriptionPattern reading only the first checked ID.
			filterDestination.ItemsFilterControl.FilterItems.MultiSelect = false;
			filterDestination.ItemsFilterControl.FilterItems.AutoPostBack = Evtaria.Web.UI.Controls.CheckBoxList.WebControlCheckBoxList.AutoPostBackMode.Individual;
			filterDestination.ItemsFilterControl.Visible = true;
			filterDestination.ItemsFilterControl.FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_CHOOSE_DESTINATION;
			filterDestination.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_CHOOSE_DESTINATION;

			// Only this instance is added, so the description reflects the same checkbox list the
			// user works with.
			m_listStatisticFilters.Add( filterDestination );
		}
		#endregion

		#region Public Members

		public override BusinessCaseType BusinessCaseType { get { return BusinessCaseType.TicketsPerDestination; } }
		public override StatisticValueType StatisticValueType { get { return StatisticValueType.NumberOfTickets; } }
		public override StatisticSeriesType StatisticSeriesType { get { return StatisticSeriesType.Priority; } }
		public override ChartSeriesType ChartType { get { return ChartSeriesType.Bar; } }

		public override string TitlePattern { get { return MenuName; } }
		
		/// <summary>
		/// Returns the report text when bReport is true and the screen text otherwise; both
		/// templates take the ticket-type label, destination and time-frame token in that order. If
		/// no ID is checked or the list is null, the destination reads as the localized
		/// not-available text and the label stays empty.
		/// </summary>
		private string GetDescriptionPattern( bool bReport )
		{
			string strDestinationID = Resources.StringTable.NOT_AVAILABLE;
			string strTicketTypeLabel = string.Empty;

			string[] strCheckedDestinationIDs = filterDestination.ItemsFilterControl.FilterItems.GetCheckedCheckBoxIDs( );
			if ( strCheckedDestinationIDs != null && strCheckedDestinationIDs.Length > 0 )
			{
				strDestinationID = strCheckedDestinationIDs[0];
				int alertNumber;
				// Only the first character is parsed. For "2Sales" the label comes from
				// (AlertTypes)2 and the destination becomes "Sales"; an ID without a leading digit
				// is shown whole with an empty label.
				if ( strDestinationID.Length > 0 && Int32.TryParse( strDestinationID.Substring( 0, 1 ), out alertNumber ) )
				{
					AlertTypes type = ( AlertTypes )alertNumber;
					strTicketTypeLabel = m_TicketConverter.GetTicketTypeFromStringTable( type );
					strDestinationID = strDestinationID.Substring( 1 );
				}
			}

			// Report requests return here and never reach the screen template below.
			if ( bReport )
				return string.Format( Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_TICKETS_PER_DESTINATION, strTicketTypeLabel, strDestinationID, PATTERN_PLACE_HOLDER_TIME_FRAME );

			return String.Format( Resources.UserMessages.TSTATISTIC_BCASE_INFO_TICKETS_PER_DESTINATION, strTicketTypeLabel, strDestinationID, PATTERN_PLACE_HOLDER_TIME_FRAME );
		}
		public override string DescriptionPattern { get { return GetDescriptionPattern( false ); } }
		public override string ReportDescriptionPattern { get { return GetDescriptionPattern( true ); } }


		public override string SeriesNamePattern { get { return String.Format( Resources.StringTable.STATISTIC_SERIES_PATTERN_PRIORITY, PATTERN_PLACE_HOLDER_SERIES ); } }
		public override string SeriesNameTotalPattern { get { return Resources.StringTable.STATISTIC_SERIES_ALL_PRIORITIES; } }

		public override string SeriesItemTooltipPattern { get { return String.Format( Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipTotalPattern { get { return String.Format( Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_TICKETS_PER_PRIORITY_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		public override string GetSeriesNameFromStringTable( string strSeriesID )
		{
			return m_TicketConverter.GetTicketPriorityFromStringTable( strSeriesID );
		}
		#endregion
	}
}
