/*
 * Builds a statistics filter that lets the user pick message media types by checkbox and turns
 * that choice into a SQL condition on a service column. The constructor fills the inherited filter
 * control with an optional total item, one item per available media type and an optional other
 * item, and sets each item's first check state from the option flags. CreateWhereComparePart later
 * reads the checkbox IDs back, merges them into one MediaTypes flag value and passes it to
 * SearchBarHelper.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.ItemSelectionControl;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
	public class StatisticFilterMessageType : StatisticItemsFilter
	{
		#region Construction

		public StatisticFilterMessageType()
			: this( FilterOptions.None, false )
		{
		}

		public StatisticFilterMessageType( bool bInbound )
			: this( FilterOptions.None, bInbound )
		{
		}

		public StatisticFilterMessageType( FilterOptions filterOptions )
			: this( filterOptions, false )
		{
		}

		public StatisticFilterMessageType( FilterOptions filterOptions, bool bInbound )
		{
			this.ItemsFilterControl.FilterTitle = string.Format( Resources.StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN, Resources.StringTable.MSTATISTICS_SERIES_TYPE_MSG_TYPE );
			this.ItemsFilterControl.FilterLabel.Text = string.Format( Resources.StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN, Resources.StringTable.MSTATISTICS_SERIES_TYPE_MSG_TYPE );
			this.ItemsFilterControl.FilterLabel.ToolTip = string.Format( Resources.StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN, Resources.StringTable.MSTATISTICS_SERIES_TYPE_MSG_TYPE );
			this.ItemsFilterControl.FilterItems.ToolTip = this.ItemsFilterControl.FilterLabel.ToolTip;

			Image totalImage = new Image();
			totalImage.ImageUrl = "";
			totalImage.ToolTip = Resources.StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS;

			// The total item's ID is skipped when the condition is built. Its check state follows
			// CheckTotal alone, not CheckAll.
			if ( ( filterOptions & FilterOptions.AddTotalCheckBox ) == FilterOptions.AddTotalCheckBox )
			{
				this.AddFilterItem( "ID_SERIES_TOTAL", Resources.StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_MEDIAS,
				                    totalImage.ToolTip, ( filterOptions & FilterOptions.CheckTotal ) == FilterOptions.CheckTotal,
				                    totalImage );
			}

			bool bShowOther = ( filterOptions & FilterOptions.AddOtherCheckBox ) == FilterOptions.AddOtherCheckBox;
			List<Evtaria.Common.Definitions.MediaType> mediaTypes = MediaChannelManager.GetAvailableMediaTypeInfos();
			if ( mediaTypes != null )
			{
				foreach ( Evtaria.Common.Definitions.MediaType mediaType in mediaTypes )
				{
					Image imgMediaType = MediaChannelManager.GetMediaTypeImage( mediaType.Type );
					// Each item's ID is the enum name, so CreateWhereComparePart can parse it back
					// with Enum.Parse.
					this.AddFilterItem( mediaType.Type.ToString(), imgMediaType.ToolTip, imgMediaType.ToolTip,
					                    ( filterOptions & FilterOptions.CheckAll ) == FilterOptions.CheckAll, imgMediaType );
				}
			}

			if ( bShowOther )
			{
				// The other item starts checked if either CheckAll or CheckOther is set.
				bool bCheckOther = ( filterOptions & FilterOptions.CheckAll ) == FilterOptions.CheckAll ||
				                   ( filterOptions & FilterOptions.CheckOther ) == FilterOptions.CheckOther;
				Image imgOther = MediaChannelManager.GetMediaTypeImage( MediaType.MediaTypes.Other );
				this.AddFilterItem( MediaType.MediaTypes.Other.ToString(), imgOther.ToolTip, imgOther.ToolTip, bCheckOther,
				                    imgOther );
			}

			this.ItemsFilterControl.MenuItemShow.Name = Resources.StringTable.MSTATISTICS_SERIES_TYPE_MSG_TYPE;
			this.ItemsFilterControl.MenuItemShow.ImageUrl = totalImage.ImageUrl;
			// Inbound filters compare the sender column; all other filters compare the receiver
			// column.
			m_strDBColumn = bInbound ? "SERVICEFROM" : "SERVICETO";
		}

		#endregion

		#region Implements  abstract members

		private string m_strDBColumn = "SERVICETO";

		public override StatisticSeriesType SeriesType
		{
			get { return StatisticSeriesType.MessageType; }
		}

		public override string DBColumn
		{
			get { return m_strDBColumn; }
		}

		public override bool UseQuotesForDBValues
		{
			get { return true; }
		}

		public override string CreateWhereComparePart( bool bUseInitialValues )
		{
			string[] checkedMediaIDs = null;
			// Initial values use every item ID, whatever its check state or visibility. Otherwise
			// a hidden checkbox list adds no condition and returns null.
			if ( bUseInitialValues )
			{
				checkedMediaIDs = this.ItemsFilterControl.FilterItems.GetCheckBoxIDs();
			}
			else
			{
				if ( !this.ItemsFilterControl.FilterItems.Visible )
					return null;

				checkedMediaIDs = this.ItemsFilterControl.FilterItems.GetCheckedCheckBoxIDs();
			}

			if ( checkedMediaIDs == null )
				return null;

			// Starts with no bits set, and each parsed ID is OR-ed in, so checking two types sets
			// both bits.
			MediaType.MediaTypes CheckedMediaTypes = (MediaType.MediaTypes)0;
			foreach ( string strMediaID in checkedMediaIDs )
			{
				if ( strMediaID == "ID_SERIES_TOTAL" )
					continue;

				try
				{
					// Parsing ignores case. An ID that names no member throws, and then the whole
					// filter returns null.
					MediaType.MediaTypes MediaType = (MediaType.MediaTypes)Enum.Parse( typeof (MediaType.MediaTypes), strMediaID, true );
					CheckedMediaTypes |= MediaType;
				}
                catch( ArgumentException )
                {
                    return null;
                }
			}

			string wherePart = SearchBarHelper.CreateMsgTypeWherePart( DBColumn, CheckedMediaTypes );
			// The helper's empty result becomes "1=2", which no row satisfies, so the query
			// returns nothing instead of running unfiltered.
			if ( wherePart == string.Empty )
				return "1=2";

			return wherePart;
		}

		#endregion
	}
}
