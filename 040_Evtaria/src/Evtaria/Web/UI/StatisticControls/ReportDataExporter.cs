using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Telerik.WebControls;
using Evtaria.Common.Text;
using Evtaria.Web.UI.Controls.StatisticControls;
using Evtaria.Common;
using Evtaria.Web;
using Evtaria.Common.DateAndTime;
using R = Resources;

namespace Evtaria.Web.UI.StatisticControls
{
	/// <summary>
	/// Builds CSV text from chart data: a description, then one row per time frame with a column
	/// per series and a row total, then column totals.
	/// </summary>
	public class ReportDataExporter
	{
		#region members

		private TimeFrame[] m_TimeFrames;
		private Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseBase m_Report;
		#endregion members

		#region properties

		public TimeFrame[] TimeFrames
		{
			get { return m_TimeFrames; }
			set { m_TimeFrames = value; }
		}

		/// <summary>
		/// Range from the first frame's start to the last frame's end. TimeFrames must not be
		/// empty, or this throws.
		/// </summary>
		public TimeFrame TimeFrameTotal
		{
			get
			{
				return new TimeFrame( m_TimeFrames[0].Start, m_TimeFrames[m_TimeFrames.Length - 1].End );
			}
		}

		/// <summary>
		/// time unit for values, no time interval.
		/// </summary>
		public Evtaria.Web.UI.Controls.StatisticControls.TimeInterval ValueScaleTimeUnit
		{
			get { return m_ValueScaleTimeUnit; }
			set { m_ValueScaleTimeUnit = value; }
		}
		private Evtaria.Web.UI.Controls.StatisticControls.TimeInterval m_ValueScaleTimeUnit = TimeInterval.Minutes;

		public Evtaria.Web.UI.Controls.StatisticControls.TimeInterval Interval
		{
			get;
			set;
		}

		/// <summary>
		/// member must be initalized by using localized character
		/// </summary>
		public string CSVSeparator
		{
			get { return m_strCSVSeparator; }
			set { m_strCSVSeparator = value; }
		}

		/// <summary>
		/// underlying BusinessCase
		/// </summary>
		public Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseBase Report
		{
			get { return m_Report; }
			set { m_Report = value; }
		}

		/// <summary>
		/// Defaults to the list separator of the current culture, so a locale that uses a comma as
		/// the decimal sign gets ';'.
		/// </summary>
		private string m_strCSVSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
		#endregion properties

		#region methods
		/// <summary>
		/// Writes the report description, then any headers one per line, then a blank line that
		/// separates them from the table.
		/// </summary>
		private void AddReportInformation( CSVBuilder csvBuilder, List<string> listHeaders, string strTimezone )
		{
			// generate overall descriptions (containing headers, headers!)
			String strDescriptionResult = Report.GetReportDescriptionText( TimeFrameTotal, strTimezone );
			// add to file
			csvBuilder.AppendItem( strDescriptionResult );
			csvBuilder.NewLine();
			// now output user-defined headers
			if( listHeaders != null && listHeaders.Count > 0 )
			{
				csvBuilder.NewLine();
				foreach( String s in listHeaders )
				{
					csvBuilder.AppendItem( s );
					csvBuilder.NewLine();
				}
			}
			csvBuilder.NewLine();
		}

		public String ReportToCSV( IDictionary<string, ChartSeries> dictChartSeries, List<string> listHeaders, string strTimezone )
		{
			CSVBuilder csvBuilder = new CSVBuilder();
			csvBuilder.CSVSeparator = CSVSeparator;
			csvBuilder.FillRowWithEmptyValuesOnNewLine = false;

			// determine items per row (no of chartseries + 2)
			csvBuilder.ItemsPerRow = dictChartSeries.Count + 2;
			// special cases: if total contained
			if( dictChartSeries.ContainsKey( "ID_SERIES_TOTAL" ) )
			{
				// case one: one series only
				if( dictChartSeries.Count == 2 )
					csvBuilder.ItemsPerRow--;
			}
			// case two: more than one different series
			else if( dictChartSeries.Count > 1 )
				csvBuilder.ItemsPerRow++;

			AddReportInformation( csvBuilder, listHeaders, strTimezone );

			String strNextColumn = "";

			// time interval headers
			csvBuilder.AppendItem( R.StringTable.FILTER_NAME_FROM );
			csvBuilder.AppendItem( R.StringTable.FILTER_NAME_TO );

			// header for total of one value series
			Int32 nSeries = 0;
			// Header order matches the data cells below because both loops walk the same
			// dictionary keys.
			foreach( String strSeries in dictChartSeries.Keys )
			{
				// skip TOTAL column if there is more than one series
				if( strSeries == "ID_SERIES_TOTAL" && dictChartSeries.Count > 1 )
				{
					continue;
				}
				else
				{
					ChartSeries cs = dictChartSeries[strSeries];
					strNextColumn = Report.PatternToText( Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseTextPattern.SeriesName, strSeries );
					// PatternToText returns the key unchanged when it has no text for it; the
					// series name, or the total pattern for the TOTAL key, is used instead.
					if( strNextColumn.Equals( strSeries ) && strSeries.Equals( "ID_SERIES_TOTAL" ) )
					{
						strNextColumn = Report.SeriesNameTotalPattern;
					}
					else
					 if( strNextColumn.Equals( strSeries ) )
					{
						strNextColumn = dictChartSeries[strSeries].Name;
					}

					String strToolTip = cs.ImageMap.ToolTip;
					csvBuilder.AppendItem( strNextColumn );
					nSeries++;
				}
			}
			if( nSeries > 1 )
			{
				strNextColumn = Report.PatternToText( Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseTextPattern.SeriesNameTotal );
				csvBuilder.AppendItem( strNextColumn );
			}
			csvBuilder.NewLine();

			// data
			// column total = sum of all rows
			Double dTotal = 0.0;
			// row total = sum of one column
			List<Double> listRowTotal = new List<Double>();
			Int32 nRows = 0;
			foreach( TimeFrame tf in TimeFrames )
			{
				// from/until cell
				strNextColumn = tf.Start.ToShortDateString() + " " + tf.Start.ToString("HH:mm");
				csvBuilder.AppendItem( strNextColumn );
				strNextColumn = tf.End.ToShortDateString() + " " + tf.End.ToString("HH:mm");
				csvBuilder.AppendItem( strNextColumn );

				// value fields
				dTotal = 0.0;
				// column count
				nSeries = 0;
				foreach( String strSeries in dictChartSeries.Keys )
				{
					if( strSeries == "ID_SERIES_TOTAL" && dictChartSeries.Count > 1 )
					{
						continue;
					}
					else
					{
						ChartSeries cs = dictChartSeries[strSeries];
						// A series with fewer items than there are time frames gets "NOT
						// AVAILABLE" in that cell, and that cell adds nothing to any total.
						if( cs.Items.Count > nRows )
						{
							ChartSeriesItem csi = cs.Items[nRows];
							Double dValue = csi.YValue;
							// For bubble series the value is the span YValue2 - YValue, not the Y
							// value itself.
							if( cs.Type == ChartSeriesType.Bubble )
							{
								dValue = csi.YValue2 - csi.YValue;
							}
							strNextColumn = dValue.ToString();
							String strToolTip = csi.ItemMap.ToolTip;
							if( Report.ValueScaleUnitType == ValueScaleUnitType.Time )
							{
								strNextColumn += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable( ValueScaleTimeUnit );
							}
							dTotal += dValue;
							// Totals are indexed by output column. Columns without a total yet
							// are started at zero, so every total stays at its column position.
							while( listRowTotal.Count <= nSeries )
							{
								listRowTotal.Add( 0.0 );
							}
							listRowTotal[nSeries] = listRowTotal[nSeries] + dValue;
						}
						else
						{
							strNextColumn = "NOT AVAILABLE";
						}

						// add the data to the csv as a new column
						csvBuilder.AppendItem( strNextColumn );
						nSeries++;
					}
				}
				// row total
				if( nSeries > 1 )
				{
					// total of one row
					strNextColumn = dTotal.ToString();
					if( Report.ValueScaleUnitType == ValueScaleUnitType.Time )
					{
						strNextColumn += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable( ValueScaleTimeUnit );
					}

					csvBuilder.AppendItem( strNextColumn );
				}

				// finish this row
				csvBuilder.NewLine();
				nRows++;
			}
			// output totals, if required
			if( nRows > 1 )
			{
				csvBuilder.NewLine();

				// total label, from and until of whole dataset
				strNextColumn = TimeFrames[0].Start.ToShortDateString() + " " + TimeFrames[0].Start.ToString("HH:mm");
				csvBuilder.AppendItem( strNextColumn );
				strNextColumn = TimeFrames[TimeFrames.Length - 1].End.ToShortDateString() + " " + TimeFrames[TimeFrames.Length - 1].End.ToString("HH:mm");
				csvBuilder.AppendItem( strNextColumn );

				// column totals
				dTotal = 0.0;
				foreach( Double d in listRowTotal )
				{
					strNextColumn = d.ToString();
					if( Report.ValueScaleUnitType == ValueScaleUnitType.Time )
					{
						strNextColumn += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable( ValueScaleTimeUnit );
					}
					dTotal += d;
					csvBuilder.AppendItem( strNextColumn );
				}
				// overall total
				if( nSeries > 1 )
				{
					strNextColumn = dTotal.ToString();
					if( Report.ValueScaleUnitType == ValueScaleUnitType.Time )
					{
						strNextColumn += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable( ValueScaleTimeUnit );
					}
					csvBuilder.AppendItem( strNextColumn );
				}
				csvBuilder.NewLine();
			}
			return csvBuilder.ToString();
		}
		private String FormatDateTime( DateTime dateTime )
		{
			return dateTime.ToShortDateString() + " " + dateTime.ToString( "HH:mm" );
		}

		/// <summary>
		/// creates a report for the pie, note that the name of the pie chart is missing
		/// </summary>
		public String PieReportToCSV( IDictionary<String, ChartSeriesItem> dictPieSeriesItems, List<string> listHeaders, string strTimezone )
		{
			CSVBuilder csvBuilder = new CSVBuilder();
			csvBuilder.CSVSeparator = CSVSeparator;
			csvBuilder.FillRowWithEmptyValuesOnNewLine = false;
			// determine items per row, 3 is always required for a pie
			csvBuilder.ItemsPerRow = 3;

			AddReportInformation( csvBuilder, listHeaders, strTimezone );
			TimeFrame tfTotal = TimeFrameTotal;
			String strNextColumn = "";
			strNextColumn = Report.GetSeriesTypeName();
			csvBuilder.AppendItem( strNextColumn );

			// headers for percentage and rows
			strNextColumn = R.StringTable.CSV_COLUMN_NUMBER;
			csvBuilder.AppendItem( strNextColumn );
			strNextColumn = R.StringTable.CSV_COLUMN_PERCENTAGE;
			csvBuilder.AppendItem( strNextColumn );

			csvBuilder.NewLine();

			// total without TOTAL
			Double total = 0;
			foreach( String strSeries in dictPieSeriesItems.Keys )
			{
				// exclude the item with id total
				if( strSeries == "ID_SERIES_TOTAL" )
				{
					continue;
				}
				else
				{
					ChartSeriesItem csi = dictPieSeriesItems[strSeries];
					if( csi.YValue > 0.0 ) total += csi.YValue;
				}
			}

			foreach( String strSeries in dictPieSeriesItems.Keys )
			{
				// exclude the item with id total
				if( strSeries == "ID_SERIES_TOTAL" )
				{
					continue;
				}
				else
				{
					ChartSeriesItem csi = dictPieSeriesItems[strSeries];
					Double val = csi.YValue > 0 ? csi.YValue : 0;
					// series name and value
					strNextColumn = Report.PatternToText( Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseTextPattern.SeriesName, strSeries );
					String strTooltip = csi.ItemMap.ToolTip;
					csvBuilder.AppendItem( strNextColumn );
					strNextColumn = val.ToString();
					strTooltip = csi.ItemMap.ToolTip;
					csvBuilder.AppendItem( strNextColumn );

					// and percentage value
					if( total > 0.0 )
						strNextColumn = String.Format( "{0}%", Math.Round( val * 100.0 / total, 1 ).ToString() );
					else
						strNextColumn = "-";
					csvBuilder.AppendItem( strNextColumn );

					// finish this row
					csvBuilder.NewLine();
				}
			}

			// total for the series
			if( dictPieSeriesItems.Count > 1 )
			{
				csvBuilder.NewLine();

				// series name total
				strNextColumn = Report.PatternToText( Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseTextPattern.SeriesNameTotal );
				String strTooltipTotal = Report.PatternToText( Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseTextPattern.SeriesItemTooltipTotal, "ID_SERIES_TOTAL", total, tfTotal, ValueScaleTimeUnit );
				csvBuilder.AppendItem( strNextColumn );
				// grand total
				strNextColumn = total.ToString();
				strTooltipTotal = Report.PatternToText( Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseTextPattern.SeriesItemTooltipTotal, "ID_SERIES_TOTAL", total, tfTotal, ValueScaleTimeUnit );
				csvBuilder.AppendItem( strNextColumn );
				// 100% by default
				strNextColumn = "100%";
				csvBuilder.AppendItem( strNextColumn );

				csvBuilder.NewLine();
			}

			return csvBuilder.ToString();
		}
		#endregion methods
	}
}
