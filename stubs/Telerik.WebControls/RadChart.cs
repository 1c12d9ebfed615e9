// Stand-in for Telerik's RadChart web control (Telerik.WebControls, not served by NuGet): the chart
// members the portal's statistic pages use, written anew. It draws no picture: the chart's title
// and each series' items are rendered as plain HTML tables (the item's x value or name, its
// y value and its tooltip).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	public enum ChartSeriesType { Bar, Line, Pie, Gantt, Column, Table, Doughnut, Bubble }

	public enum ChartSeriesOrientation { Vertical, Horizontal }

	public enum ChartAxisLayoutStyle { Normal, Rotate45 }

	public enum ChartYAxisStyle { Normal, AxisAtMinValue }

	public enum ChartValueFormat { General, Number }

	public enum ChartPointMark { None, Circle }

	public enum CornerType { Square, Rounded }

	public enum FillStyle { Solid, NoFill, PathGradient }

	public enum GradientFillStyle { Linear, FromCenter }

	/// <summary>the tooltip of an item, a legend entry or a series</summary>
	public class ChartToolTipMap
	{
		public string ToolTip = "";
	}

	public class ChartText
	{
		public string Text = "";
	}

	public class ChartAppearance
	{
		public Color MainColor;
		public Color SecondColor;
		public Color BorderColor;
		public int BorderWidth;
		public FillStyle FillStyle;
		public GradientFillStyle GradientFillStyle;
	}

	public class ChartSeriesItem
	{
		public double XValue;
		public double YValue;
		public double XValue2;
		public double YValue2;
		public string Label = "";
		public string Name = "";
		public Color MainColor;
		public ChartAppearance Appearance	= new ChartAppearance();
		public ChartToolTipMap ItemMap		= new ChartToolTipMap();
		public ChartToolTipMap LegendMap	= new ChartToolTipMap();
	}

	public class ChartSeries
	{
		public string Name = "";
		public ChartSeriesType Type;
		public bool ShowLabels;
		public bool NotOverlapLabels;
		public int LineWidth;
		public int PointSize;
		public ChartPointMark PointMark;
		public Color PointColor;
		public Color MainColor;
		public ChartAppearance Appearance	= new ChartAppearance();
		public ChartToolTipMap ImageMap		= new ChartToolTipMap();
		public List<ChartSeriesItem> Items	= new List<ChartSeriesItem>();
	}

	public class ChartAxis
	{
		public ChartText Label = new ChartText();
		public double MinValue;
		public double MaxValue;
		public double Step;
		public bool AutoScale = true;
		public bool IsZeroBased = true;
		public ChartValueFormat ValueFormat;
		public string CustomFormat = "";
		public ChartAxisLayoutStyle LayoutStyle;
		public ChartYAxisStyle AxisStyle;
	}

	public class ChartLegend
	{
		public bool Visible = true;
	}

	public class ChartCorners
	{
		public CornerType CornersType;
		public int RoundSize;

		public void SetCornersType(CornerType type)
		{
			CornersType = type;
		}
	}

	public class ChartPlotArea
	{
		public ChartCorners Corners = new ChartCorners();
	}

	public class RadChart : WebControl
	{
		public List<ChartSeries> ChartSeriesCollection	= new List<ChartSeries>();
		public ChartAxis XAxis							= new ChartAxis();
		public ChartAxis YAxis							= new ChartAxis();
		public ChartText Title1							= new ChartText();
		public ChartLegend Legend						= new ChartLegend();
		public ChartPlotArea PlotArea					= new ChartPlotArea();
		public ChartSeriesOrientation SeriesOrientation;
		public int BarWidthPercent;

		public RadChart() : base(HtmlTextWriterTag.Div)
		{
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (!String.IsNullOrEmpty(Title1.Text))
			{
				writer.RenderBeginTag(HtmlTextWriterTag.H3);
				writer.WriteEncodedText(Title1.Text);
				writer.RenderEndTag();
			}
			foreach (ChartSeries series in ChartSeriesCollection)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Table);
				if (Legend.Visible)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Title, series.ImageMap.ToolTip);
					writer.RenderBeginTag(HtmlTextWriterTag.Caption);
					writer.WriteEncodedText(series.Name);
					writer.RenderEndTag();
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				RenderCell(writer, HtmlTextWriterTag.Th, XAxis.Label.Text, null);
				RenderCell(writer, HtmlTextWriterTag.Th, YAxis.Label.Text, null);
				writer.RenderEndTag();
				foreach (ChartSeriesItem item in series.Items)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					RenderCell(writer, HtmlTextWriterTag.Td, XText(series, item), item.LegendMap.ToolTip);
					RenderCell(writer, HtmlTextWriterTag.Td, YText(item.YValue), item.ItemMap.ToolTip);
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
		}

		// a pie's slices are named; the other charts' x values are OLE dates
		private string XText(ChartSeries series, ChartSeriesItem item)
		{
			if (series.Type == ChartSeriesType.Pie || series.Type == ChartSeriesType.Doughnut || !String.IsNullOrEmpty(item.Name))
				return item.Name;
			DateTime dt = DateTime.FromOADate(item.XValue);
			return String.IsNullOrEmpty(XAxis.CustomFormat) ? dt.ToString(CultureInfo.CurrentCulture) : dt.ToString(XAxis.CustomFormat, CultureInfo.CurrentCulture);
		}

		private string YText(double fValue)
		{
			if (YAxis.ValueFormat == ChartValueFormat.Number && !String.IsNullOrEmpty(YAxis.CustomFormat))
				return fValue.ToString(YAxis.CustomFormat, CultureInfo.CurrentCulture);
			return fValue.ToString(CultureInfo.CurrentCulture);
		}

		private static void RenderCell(HtmlTextWriter writer, HtmlTextWriterTag tag, string strText, string strToolTip)
		{
			if (!String.IsNullOrEmpty(strToolTip))
				writer.AddAttribute(HtmlTextWriterAttribute.Title, strToolTip);
			writer.RenderBeginTag(tag);
			writer.WriteEncodedText(strText ?? "");
			writer.RenderEndTag();
		}
	}
}
