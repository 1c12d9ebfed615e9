/*
 * Defines the statistic that compares average accepting time across escalation teams. Its series
 * selector is a multi-select escalation filter with a total checkbox, and no extra filter is
 * added. Values are declared on a time scale, which is why both tooltip templates receive the
 * scale-unit token along with value and time frame. Series IDs are shown as they are, without any
 * string-table lookup.
 */
using System;
using Evtaria.Web.UI.Controls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
	/// <summary>
	/// Bar chart of the average accepting time per escalation team, shown in time units.
	/// </summary>
	public class BusinessCaseAverageAcceptingTimePerEscalation : BusinessCase
	{
		public BusinessCaseAverageAcceptingTimePerEscalation() : base()
		{
		}

		#region Private Members

		override protected IStatisticFilter GetSeriesSelectorFilter( )
		{
			// The three FilterOptions are OR-ed into one flag value, asking for a total checkbox
			// that is checked together with the first two items.
			StatisticFilterEscalation statisticFilterEscalation = new StatisticFilterEscalation( FilterOptions.AddTotalCheckBox | FilterOptions.CheckTotal | FilterOptions.CheckFirstTwoItems );
			// Multi-select lets several teams be checked at once, each of which is a series in the
			// comparison.
			statisticFilterEscalation.ItemsFilterControl.FilterItems.MultiSelect = true;
			statisticFilterEscalation.ItemsFilterControl.Visible = true;
			statisticFilterEscalation.ItemsFilterControl.FilterTitle = Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_TEAMS_TO_COMPARE;
			statisticFilterEscalation.ItemsFilterControl.FilterLabel.Text = Resources.StringTable.STATISTIC_LABEL_FILTER_TEAMS_TO_COMPARE;

			return statisticFilterEscalation;
		}

		override protected void AddStatisticFilters( )
		{
		}
		#endregion

		#region Public Members

		public override BusinessCaseType BusinessCaseType { get { return BusinessCaseType.AcceptingTimePerEscalation; } }
		public override StatisticValueType StatisticValueType { get { return StatisticValueType.AverageAcceptingTime; } }
		public override StatisticSeriesType StatisticSeriesType { get { return StatisticSeriesType.Escalation; } }
		public override ChartSeriesType ChartType { get { return ChartSeriesType.Bar; } }
		/// <summary>
		/// Unlike the ticket-count cases, this case overrides ValueScaleUnitType with Time,
		/// matching the scale-unit token its tooltips carry.
		/// </summary>
		public override ValueScaleUnitType ValueScaleUnitType { get { return ValueScaleUnitType.Time; } }

		public override string TitlePattern { get { return MenuName; } }
		public override string DescriptionPattern { get { return String.Format( Resources.UserMessages.TSTATISTIC_BCASE_INFO_ACCEPTINGTIME_PER_ESCALATION, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string ReportDescriptionPattern { get { return String.Format( Resources.UserMessages.TSTATISTIC_BCASECSV_INFO_ACCEPTINGTIME_PER_ESCALATION, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		/// <summary>
		/// The name pattern is the bare series token, so each team is named by its series value
		/// with no prefix.
		/// </summary>
		public override string SeriesNamePattern { get { return PATTERN_PLACE_HOLDER_SERIES; } }
		public override string SeriesNameTotalPattern { get { return Resources.StringTable.STATISTIC_SERIES_ALL_TEAMS; } }
		
		/// <summary>
		/// Arguments go in as series, value, scale unit, time frame; the resource template's
		/// numbered slots must follow this order.
		/// </summary>
		public override string SeriesItemTooltipPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_TEAM, PATTERN_PLACE_HOLDER_SERIES, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SCALE_UNIT, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }
		public override string SeriesItemTooltipTotalPattern { get { return String.Format(Resources.StringTable.STATISTIC_TOOLTIP_PATTERN_ACCEPTING_PER_TEAM_TOTAL, PATTERN_PLACE_HOLDER_VALUE, PATTERN_PLACE_HOLDER_SCALE_UNIT, PATTERN_PLACE_HOLDER_TIME_FRAME ); } }

		/// <summary>
		/// Team IDs serve as display names, so the ID is returned unchanged, an empty one included.
		/// </summary>
		public override string GetSeriesNameFromStringTable( string strSeriesID )
		{
			return strSeriesID;
		}
		#endregion
	}
}
