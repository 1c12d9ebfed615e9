/*
 * Holds the data computed for one chart: its time frames, chart series and pie items keyed by
 * name, and the value time unit, minutes by default.
 */
using System;
using System.Collections.Generic;
using Evtaria.Web;
using Evtaria.Common.DateAndTime;
using Telerik.WebControls;

namespace Evtaria.Web.UI.StatisticControls
{
	/// <summary>
	/// Informations of one chart
	/// </summary>
	public class DrawReportResult
	{
		public TimeFrame[] TimeFrames;
		public Dictionary<String, ChartSeries> ChartSeries;
		public Dictionary<String, ChartSeriesItem> PieSeriesItems;
		public Evtaria.Web.UI.Controls.StatisticControls.TimeInterval ValueScaleTimeUnit = Evtaria.Web.UI.Controls.StatisticControls.TimeInterval.Minutes;
	}
}
