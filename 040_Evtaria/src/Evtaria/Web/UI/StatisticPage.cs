using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.WebControls;

using Evtaria.Common.IO;
using Evtaria.Web;
using Evtaria.Common.DateAndTime;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.StatisticControls;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.Calendar;
using Evtaria.Web.UI;
using Evtaria.Web.UI.StatisticControls;
using Evtaria.Web.UI.License;
using SqlServerStandIn;

namespace Evtaria.Web.UI
{
	/// <summary>
	/// Summary description for StatisticsPage.
	/// </summary>
	public abstract class StatisticPage : BasePage
	{
		private const string ID_SERIES_TYPE_PIE            = "ID_SERIES_TYPE_PIE";													
		private const string ID_SERIES_TOTAL               = "ID_SERIES_TOTAL";										// id of the series holding the total of a pie chart
		
		private const int MAX_TEXT_LENGTH_SERIES_ITEM      = 17;													// max text length of a chart series item or column name or chart legend.		
		private const int MAX_NUMBER_OF_INTERVALS_LINE     = 53;													// max number of intervals for a line chart. 
		private const int MAX_NUMBER_OF_INTERVALS_GANTT    = 53;													// max number of intervals for a gantt chart. 
		private const int MAX_NUMBER_OF_INTERVALS_BAR      = 5;														// max number of intervals for a bar chart. 
		private const int MAX_NUMBER_OF_AXIS_MARKERS       = 5;														// the maximum number of axis stepts

		private const string ID_MENUITEM_ADD_FILTER_PREFIX    = "ADD_";										// prefix for the collapse filter menu entries. 		
		private const string ID_MENUITEM_REMOVE_FILTER_PREFIX = "REMOVE_";										// prefix for the collapse remove menu entries. 		
		private const string ID_MENUITEM_PERIODE_PRESET_PREFIX= "PERIOD_PRESET_";								// prefix for the periode presets menu entries. 					
		private const string ID_MENUITEM_INTERVAL_PREFIX      = "INTERVAL_";									// prefix for the time interval menu entries. 					
		protected const string ID_MENUITEM_BUSINESS_CASE_PREFIX = "BUSINESS_CASE_";												// prefix for the business case menu entries. 									
		private const string ID_MENUITEM_DRAW_BUTTON          = "BUTTON_DRAW";									// id for the menu item that shows a draw button				
		protected const string ID_MENUITEM_CSV_EXPORT_BUTTON  = "CSV_EXPORT_BUTTON";							// id for the menu item that shows a csv export  button				

		private const string VIEW_STATE_ID_PERIODE_PRESET  = "PERIODE_PRESET";									// id for the periode preset view state
		protected const string VIEW_STATE_ID_INTERVAL        = "INTERVAL";										// id for the periode interval view state
		protected const string VIEW_STATE_ID_BUSINESS_CASE   = "BUSINESS_CASE";									// id for the business case view state

		public const string IMAGE_URL_MAIN_MENU_CHECKED    = "../images/bullet_ball_glass_green.png";			// image url of a checked main menu entry. 
		protected const string IMAGE_URL_MAIN_MENU_UNCHECKED  = "";												// image url of an unchecked main menu entry. 
		private const string IMAGE_URL_MAIN_MENU_PERIODE      = "../images/Schedules/calendar_white_16.png";	// image url of the periode main menu entry
		private const string IMAGE_URL_MAIN_MENU_INTERVAL     = "../images/date_time.png";						// image url of the periode interval menu entry
		private const string IMAGE_URL_MAIN_MENU_ADD_FILTER   = "../images/funnel_add.png";						// image url of the add filter main menu entry
		private const string IMAGE_URL_REMOVE_FILTER          = "../images/funnel_delete.png";					// image url of a remove filter image button

		private const string JAVASCRIPT_FUNCTION_SHOW_START_END_CALENDAR = "ShowStartEndCalendarWindow";		// java script function for opening the start end control in a pop up. 			
		private const string BLANK_POP_UP_PAGE                           = "Blank.aspx";						// path to the pop up containing the user cookie

		private const int    FILTER_LABEL_HEIGHT          = 28;												// height of a filterLabel in pixel
		private const int    MAX_FILTER_HEIGHT            = 335;												// the maximum height of the filter contents. 
		private const int    MIN_FILTER_HEIGHT            = 63;												// the minimum height of the filter contents. 

		private const string CSS_CLASS_FILTER_MAIN_TABLE   = "FilterTable";										// Filter main table style
		private const string CSS_CLASS_FILTER_CONTENT_ITEMS= "FilterContentItems";								// Filter content with values style
		private const string CSS_CLASS_FILTER_LABEL        = "FilterLabel";										// Filter label textbox style
		private const string CSS_CLASS_TD_FILTER_LABEL     = "TableCellFilterLabel";							// Filter label style
		private const string CSS_CLASS_FILTER_CONTENT_FREETEXT = "FilterContentFreeText";						// Filter content with textbox style
		private const string CSS_CLASS_TD_FILTER_CONTENT   = "TableCellFilterContent";							// Filter content style

		protected readonly Color[] SERIES_COLORS   = new Color[]{											// a table of colors to color a chart. 
		                                                   Color.Gray, 
		                                                   Color.FromArgb(210,159,0), 
		                                                   Color.FromArgb(198,67,48),
		                                                   Color.Blue,
		                                                   Color.DarkRed,
		                                                   Color.Green,
		                                                   Color.Orange,
		                                                   Color.Black,
		                                                   Color.Chocolate};

		/// <summary>
		/// returns an instance of the busines case 
		/// </summary>
		protected abstract BusinessCaseBase BusinessCaseBase			{ get; }												// the business case class
		/// <summary>
		/// returns an instance of the control which contains all filter controls. 
		/// </summary>
		protected abstract StatisticsFilterGroupControl FilterGroupControl 	{ get; }  // the filter group class
		/// <summary>
		/// returns an instance of the RadChart 
		/// </summary>
		protected abstract RadChart ChartDiagram						{ get; }												// the radchart control
		/// <summary>
		/// returns an instance of the page header 
		/// </summary>
		protected abstract PlaceHolder PageHeader						{ get; }												// the first line with the hide/show filter controls
		/// <summary>
		/// returns the preset that is the start value to create a report instance. 
		/// </summary>
		protected abstract StatisticTimeFramePreset DefaultPeriodePreset	{ get; }												// the initial periode that causes the page to open the report instance

		/// <summary>
		/// initializes the main menu of the page.
		/// </summary>
		protected abstract void InitMainMenu();

		/// <summary>
		/// creates the business case with the specified ID.
		/// </summary>
		/// <param name="strBusinessCase">the ID of the business case</param>
		/// <returns>true if the business case has been created.</returns>
		protected abstract bool CreateBusinessCaseFromID(string strBusinessCase);

		/// <summary>
		/// creates the default business case.
		/// </summary>
		protected abstract void CreateDefaultBusinessCase();

		// the parent menu item of the currently selected business case
		protected DDMenuItem m_businessCaseParentMenuItem				= null;

		// dictionary with the series items for all series items of type pie
		// all items are added to one series
		protected Dictionary<string,ChartSeriesItem> m_dictPieSeriesItems 	    = new Dictionary<string,ChartSeriesItem>();		
		// a dictionary containing all chart series written to the chart diagram

		protected Dictionary<string,ChartSeries>	m_dictChartSeries           = null;		
		
		protected Dictionary<string,TimeFramePreset>	m_dictTimeFramePresets = null;					// a dictionary containing all time frame periodes

		private bool           m_bInitAxisMinMaxValues          = true;		// if set to true then axis min and max values shuld be initialized

		// store selection of time
		private  HiddenField	m_hiddenTimeSpanFrom         = new HiddenField();	
		private  HiddenField	m_hiddenTimeSpanUntil        = new HiddenField();
		
		// used for scaling the chart
		protected bool			m_bNewStatisticTypeSelected				= false;

		private  DDMenuItem		m_ddMenuItemFilter						= new DDMenuItem();
		private  bool			m_bEnableAddRemoveFilter				= false;

		// the previous series item of a gantt chart
		private  ChartSeriesItem	m_prevGanttSeriesItem				= null;

		// if set to true then the displayed report is exported as csv
		protected bool			m_bExportToCSV							= false;

		protected bool			EnableAddRemoveFilter
		{
			get { return m_bEnableAddRemoveFilter; }
			set { m_bEnableAddRemoveFilter = value;}
		}
  
		// constructor. 
		public StatisticPage()
		{
			m_dictChartSeries						= new Dictionary<string,ChartSeries>();
			m_dictTimeFramePresets					= new Dictionary<string,TimeFramePreset>();
			m_bNewStatisticTypeSelected				= false;
		}

		/// <summary>
		/// called when time zone display changes. 
		/// </summary>
		/// <param name="sender">the sender</param>
		/// <param name="timezone">the new time zone displayed</param>
		protected override void OnTimeZoneDisplayChanged( object sender, TimeZoneInfo timezone )
		{
			InitTimeFramePresets(timezone);
		}

		/// <summary>
		/// called when culture is set. 
		/// </summary>
		protected override void OnCultureInitialized()
		{
			m_ddMenuItemFilter.SubItems.Width					= int.Parse(Resources.StringTable.MENU_WIDTH_REPORTS_FILTER);
			m_ddMenuItemFilter.Name								= Resources.StringTable.LABEL_STATISTIC_ADD_FILTER;
			m_ddMenuItemFilter.ImageUrl							= IMAGE_URL_MAIN_MENU_ADD_FILTER;
			m_ddMenuItemFilter.NavigateURL						= "#";

			InitDateTimeManager();

			// create the periode preset menu items
			InitTimeFramePresets(DateTimeManager.TimeZoneDisplay);
		}
		
		/// <summary>
		/// initializes the statistic time frame presets. 
		/// </summary>
		/// <param name="timezone">the timezone in which the time frames are returned. </param>
		protected void InitTimeFramePresets(TimeZoneInfo timezone)
		{
			if (m_dictTimeFramePresets == null)
				m_dictTimeFramePresets = new Dictionary<string,TimeFramePreset>();
			else
				m_dictTimeFramePresets.Clear();

			foreach(TimeFramePreset preset in StatisticTimeFrames.Instance.GetTimeFramePresets(timezone))
			{
				m_dictTimeFramePresets.Add(preset.ID, preset);
			}
		}

		/// <summary>
		/// Get the date/time TimeSpan the user has been selected with the calendar control that appears on click on the plus sign near by the time frame.
		/// </summary>
		/// <returns>an instance of the time frame or, null if no valid time frame is enclosed</returns>
		protected TimeFrame GetSelectedTimeFrame()
		{
			return TimeFrame.FromString(m_hiddenTimeSpanFrom.Value,m_hiddenTimeSpanUntil.Value);
		}

		/// <summary>
		/// set the date/time TimeSpan the specified value
		/// note that the TimeSpan is locale depended!
		/// </summary>
		/// <returns>true if valid time periode sspan has been enclosed.then it is stored into the view state control.</returns>
		protected bool SetSelectedTimeFrame(TimeFrame timeFrame)
		{
			if (timeFrame != null && timeFrame.IsValid())
			{
				// Only dates are kept. The time of day is lost, and parsing back depends on the
				// current culture's short date format.
				m_hiddenTimeSpanFrom.Value				= timeFrame.Start.ToShortDateString();
				m_hiddenTimeSpanUntil.Value				= timeFrame.End.ToShortDateString();
				return true;
			}
			return false;
		}

		/// <summary>
		/// returns the filter whch should be opened
		/// </summary>
		/// <returns>returns the filter A_&lt;filter-id-name&gt; = LABEL_. or null if no filter request has been sent to the server</returns>
		protected string GetFilterToAdd()
		{
			foreach(string key in Page.Request.Form.Keys)
			{
				// Menu post-back buttons send their own id as both name and value. Matching key
				// against value finds the item that was clicked.
				if (key.StartsWith(ID_MENUITEM_ADD_FILTER_PREFIX) && key == Page.Request.Form[key])
					return key.Substring(ID_MENUITEM_ADD_FILTER_PREFIX.Length);
			}
			return null;
		}

		/// <summary>
		/// updates the microsoft view state interval
		/// </summary>
		protected void UpdateInterval()
		{
			foreach(string key in Page.Request.Form.Keys)
			{
				if (key.StartsWith(ID_MENUITEM_INTERVAL_PREFIX) && key == Page.Request.Form[key])
				{
					string strInterval			= key.Substring(ID_MENUITEM_INTERVAL_PREFIX.Length);
					ViewState[VIEW_STATE_ID_INTERVAL]= strInterval;
					return;
				} 
			}
			if (ViewState[VIEW_STATE_ID_INTERVAL] == null)
			{
				SetInterval(GetPeriodePreset()) ;
			}
		}

		/// <summary>
		/// returns the time interval stored in the view state
		/// </summary>
		/// <returns>the time frame interval in case that the value port exists in an enum. otherwise minutes is returned. </returns>
		protected TimeInterval GetInterval()
		{
			if (ViewState[VIEW_STATE_ID_INTERVAL] == null)
			{
				SetInterval(GetPeriodePreset());
			}
			try
			{
				// A stored value that is not a TimeInterval name falls back to Minutes.
				return (TimeInterval) Enum.Parse(typeof(TimeInterval), ViewState[VIEW_STATE_ID_INTERVAL].ToString());
			}
			catch(Exception)
			{
				return TimeInterval.Minutes;
			}
		}

		/// <summary>
		/// sets the view state value to an enum 
		/// </summary>
		/// <param name="interval">the interval to be stored in the view state</param>
		protected void SetInterval(TimeInterval interval)
		{
			ViewState[VIEW_STATE_ID_INTERVAL]				= interval.ToString();
		}

		/// <summary>
		/// sets the view state value to an enum 
		/// </summary>
		/// <param name="preset">an instance of a class containing the time periode intervall to be shown</param>
		protected void SetInterval(TimeFramePreset preset)
		{
			if (preset.ID == StatisticTimeFramePreset.Today.ToString())
			{
				SetInterval(TimeInterval.Minutes);
				return;
			}
			else if (preset.ID == StatisticTimeFramePreset.Yesterday.ToString())
			{
				SetInterval(TimeInterval.Hours);
				return;
			}
			else if (preset.ID == StatisticTimeFramePreset.ThisWeek.ToString())
			{
				SetInterval(TimeInterval.Hours);
				return;
			}
			else if (preset.ID == StatisticTimeFramePreset.LastWeek.ToString())
			{
				SetInterval(TimeInterval.Days);
				return;
			}
			else if (preset.ID == StatisticTimeFramePreset.ThisMonth.ToString())
			{
				SetInterval(TimeInterval.Days);
				return;
			}
			else if (preset.ID == StatisticTimeFramePreset.LastMonth.ToString())
			{
				SetInterval(TimeInterval.Days);
				return;
			}
			else if (preset.ID == StatisticTimeFramePreset.ThisYear.ToString())
			{
				// Weeks in the first half of the year and months after. Either way the tick count
				// stays near the cap.
				if (DateTime.Today.Month > 6)
				{
					SetInterval(TimeInterval.Months);
				}
				else
				{
					SetInterval(TimeInterval.Weeks);
				}
				return;
			}
			else if (preset.ID == StatisticTimeFramePreset.LastYear.ToString())
			{
				SetInterval(TimeInterval.Months);
				return;
			}
			else
			{
				SetInterval(TimeInterval.Minutes);
			}

		}

		/// <summary>
		/// update the preselected periode from menu or open dialog. 
		/// </summary>
		protected void UpdatePeriode()
		{
			string strSelectedTimeFramePreset				= null;
			foreach(string strKey in Page.Request.Form.Keys)
			{
				if (strKey.StartsWith(ID_MENUITEM_PERIODE_PRESET_PREFIX) && strKey==Page.Request.Form[strKey])
				{
					strSelectedTimeFramePreset				= strKey.Substring(ID_MENUITEM_PERIODE_PRESET_PREFIX.Length);
					// An unknown preset id throws KeyNotFoundException here.
					TimeFramePreset preset					= m_dictTimeFramePresets[strSelectedTimeFramePreset];

					SetInterval(preset);

					// "All" stores the MinValue to MaxValue range. GetAllTimeFrames then swaps it
					// for the real data range.
					if (preset.ID == StatisticTimeFramePreset.All.ToString())
						SetSelectedTimeFrame(new TimeFrame(DateTime.MinValue,DateTime.MaxValue));
					else
						SetSelectedTimeFrame(preset.TimeFrame);
					
					ViewState[VIEW_STATE_ID_PERIODE_PRESET]	= strSelectedTimeFramePreset;
					return;
				}
			}
			if (ViewState[VIEW_STATE_ID_PERIODE_PRESET] == null)
			{
				// First visit: the default preset is stored but the range is set to everything.
				// The interval is left as Minutes for the tick loop to coarsen.
				ViewState[VIEW_STATE_ID_PERIODE_PRESET]	= DefaultPeriodePreset.ToString();
				SetSelectedTimeFrame(new TimeFrame(DateTime.MinValue,DateTime.MaxValue));
				SetInterval(TimeInterval.Minutes);
			}
		}

		/// <summary>
		/// returns the selected periode preset from the view state. 
		/// </summary>
		/// <returns>the periode preset or, if not registered values, the default preset value is returned </returns>
		protected TimeFramePreset GetPeriodePreset()
		{
			string strSelectedTimeFramePreset				= null;

			if (ViewState[VIEW_STATE_ID_PERIODE_PRESET] != null)
				strSelectedTimeFramePreset					= ViewState[VIEW_STATE_ID_PERIODE_PRESET].ToString();

			if (strSelectedTimeFramePreset == null)
				strSelectedTimeFramePreset					= StatisticTimeFramePreset.All.ToString();

			// An id not in the dictionary throws. The dictionary is refilled on culture and
			// time-zone changes, so it needs every preset id that can be stored in view state.
			return m_dictTimeFramePresets[strSelectedTimeFramePreset];
		}

		/// <summary>
		/// returns stored periode values from the view state. A second return value is getting the name of the caption of the selected periode. 
		/// </summary>
		/// <returns>the tuple of values containing the start and end date of a report and the report period caption periode. If no values could be found then null is returned.</returns>
		protected TimeFrame GetPeriode()
		{
			TimeFramePreset preset					= GetPeriodePreset();

			if (preset.ID == StatisticTimeFramePreset.All.ToString())
				return new TimeFrame(DateTime.MinValue, DateTime.MaxValue);
			else if (preset.ID == StatisticTimeFramePreset.Custom.ToString())
				return GetSelectedTimeFrame();

			return new TimeFrame(preset.TimeFrame);
		}

		/// <summary>
		/// sets a custom periode.
		/// </summary>
		/// <returns>true if okay. false if something went wrong.</returns>
		protected bool SetCustomPeriode(TimeFrame timeFrame)
		{
			if (timeFrame != null && timeFrame.IsValid())
			{
				ViewState[VIEW_STATE_ID_PERIODE_PRESET]	= StatisticTimeFramePreset.Custom.ToString();
				SetSelectedTimeFrame(timeFrame);
				SetInterval(TimeInterval.Minutes);
				return true;
			}
			return false;
		}

		/// <summary>
		/// sets the total periode. 
		/// </summary>
		/// <returns>true if okay. false if something went wrong.</returns>
		protected bool SetTotalPeriode(TimeFrame timeFrame)
		{
			if (timeFrame != null && timeFrame.IsValid())
			{
				ViewState[VIEW_STATE_ID_PERIODE_PRESET]	= StatisticTimeFramePreset.All.ToString();
				SetSelectedTimeFrame(timeFrame);
				return true;
			}
			return false;
		}

		// update the specified statistic type. 
		protected virtual void UpdateBusinessCase()
		{
			foreach(string strKey in Page.Request.Form.Keys)
			{
				if (strKey.StartsWith(ID_MENUITEM_BUSINESS_CASE_PREFIX)
					&& strKey == Page.Request.Form[strKey])
				{
					string strBusinessCase					= strKey.Substring(ID_MENUITEM_BUSINESS_CASE_PREFIX.Length);
					CreateBusinessCaseFromID(strBusinessCase);
					m_bNewStatisticTypeSelected			    = true;
					// Clearing the interval makes the new report pick it again from the period
					// preset.
					ViewState[VIEW_STATE_ID_INTERVAL]		= null;
					break;
				}
			}
			
			if (BusinessCaseBase == null && ViewState[VIEW_STATE_ID_BUSINESS_CASE] != null)
			{
				CreateBusinessCaseFromID(ViewState[VIEW_STATE_ID_BUSINESS_CASE].ToString());
			}

			if (BusinessCaseBase == null)
			{
				CreateDefaultBusinessCase();
			}

			// store the current business case
			ViewState[VIEW_STATE_ID_BUSINESS_CASE]			= BusinessCaseBase.ID;
		}

		// dataAccess should be ready at this time. 
		protected override void OnInit(EventArgs e)
		{
			if (DateTimeManager == null)
				InitDateTimeManager();

			InitStaticControls();

			base.OnInit(e);

			// The download is served on a GET with downloadCSV=true. The content and file name
			// come from the session, written by an earlier export.
			if (!IsPostBack && (Request.Params["downloadCSV"] == "true"))
			{
				ResponseCSVContent();
			}
		}

		// create a new business case if necessary and update the filters. 
		protected override void OnPageLoad(object sender, EventArgs e)
		{
			UpdateBusinessCase();
			InitFilterGroup();
			UpdateInterval();
			UpdatePeriode();
		}

		// display the requested report. 
		protected override void OnPreRender(EventArgs e)
		{
			try
			{
				try
				{
					UpdateFilter();
					
					DrawReportResult drawResult					= DisplayStatistics();					

					if (m_bExportToCSV)
						CreateAndBufferCSVContent(drawResult);

					InitMainMenu();
					base.OnPreRender( e );
				}
				catch(NoComponentInformationException ex)
				{
					throw new WebUIException(WebUIException.MMErrors.InternalError,ex);
				}
				catch(Exception ex)
				{
					throw new WebUIException(WebUIException.MMErrors.InternalError,ex);
				}
			}
			// any other control has been cancel caused.
			catch(WebUIException ex)
			{
				HandleError(PageHeader,ex.Message);
			}
		}

		/// <summary>
		/// initializes those static controls, which are not located in a place holder. 
		/// </summary>
		protected virtual void InitStaticControls()
		{
			Form.Controls.Add( m_hiddenTimeSpanFrom );
			Form.Controls.Add( m_hiddenTimeSpanUntil );
			
			m_hiddenTimeSpanUntil.ValueChanged			+= new EventHandler(m_hiddenTimeSpan_ValueChanged);
			m_hiddenTimeSpanFrom.ValueChanged			+= new EventHandler(m_hiddenTimeSpan_ValueChanged);

			MMTable mmTable = new Evtaria.Web.UI.Controls.MessageMasterTable.MMTable(this,false);
			mmTable.IncludeDescriptionHeaderStyleSheet = false;
			mmTable.ImageUrlRefresh						= ICON_URL_REFRESH_SMALL;
		}
		
		/// <summary>
		/// check the licensing of the extended reporting module. 
		/// </summary>
		/// <returns>true if EA extended reporting is enabled. otherwise false. </returns>
		protected bool CheckExtendedReportingLicense()
		{
			// True only when every bit of EA_Extended is set in the allowed reports.
			if ((LicenseRestrictions.GetLicenseRestrictions().GetAllowedReports() & LicenseRestrictions.ReportingGroups.EA_Extended) == LicenseRestrictions.ReportingGroups.EA_Extended)
				return true;
			return false;
		}
		
		/// <summary>
		/// adds a new submenu item for the specified business case. 
		/// </summary>
		/// <param name="menuItemParent">the parent menu item of the business case menu entry</param>
		/// <param name="strBusinessCaseID">the ID of the business case</param>
		/// <param name="strBusinessCaseName">the name of the business case</param>
		protected void AddSubMenuItemBusinessCase(DDMenuItem menuItemParent, string strBusinessCaseID, string strBusinessCaseName)
		{
			string strImageUrl									= (BusinessCaseBase.ID==strBusinessCaseID) ? IMAGE_URL_MAIN_MENU_CHECKED:IMAGE_URL_MAIN_MENU_UNCHECKED;
			string strTooltip									= strBusinessCaseName;
			string strID										= ID_MENUITEM_BUSINESS_CASE_PREFIX + strBusinessCaseID;

			// The parent takes its image from its first child. It shows a check only if that first
			// child is the active report.
			if (menuItemParent.ImageUrl == string.Empty)
				menuItemParent.ImageUrl							= strImageUrl;
				
			DDMenuItem mnuitem									= new DDMenuItem(strTooltip, strImageUrl, strID, true);
			menuItemParent.SubItems.Add( mnuitem );

			if (BusinessCaseBase.ID == strBusinessCaseID)
				m_businessCaseParentMenuItem					= menuItemParent;
		}
		
		/// <summary>
		/// creates a time periode sub menu for the main menu
		/// </summary>
		/// <returns></returns>
		protected virtual DDMenuItem CreateTimePeriodeSubMenu()
		{
			TimeFramePreset preset								= GetPeriodePreset();

			string strPreset									= preset.Text;
			
			if (preset.ID == StatisticTimeFramePreset.Custom.ToString())
				strPreset										= GetPeriode().ToShortString();
			
			DDMenuItem ddMenuItemPeriode						= new DDMenuItem(string.Format("{0} ({1})", 
				Resources.StringTable.STATISTIC_MENU_ITEM_PERIODE, strPreset),"#", IMAGE_URL_MAIN_MENU_PERIODE);
			
			ddMenuItemPeriode.SubItems.Width					= int.Parse(Resources.StringTable.MENU_WIDTH_REPORTS_PERIODE);

			foreach(TimeFramePreset _preset in m_dictTimeFramePresets.Values)
			{
				// Presets are compared by reference. This holds only while both come from the same
				// dictionary fill.
				string strImageUrl								= _preset==preset ? IMAGE_URL_MAIN_MENU_CHECKED : IMAGE_URL_MAIN_MENU_UNCHECKED;

				if (_preset.ID == StatisticTimeFramePreset.Custom.ToString())
				{
					ddMenuItemPeriode.SubItems.Add( new DDMenuItem(_preset.Text, GetTimeFramePopUpUrl() ,strImageUrl) );
				}
				else
				{
					ddMenuItemPeriode.SubItems.Add( new DDMenuItem(_preset.Text, strImageUrl, ID_MENUITEM_PERIODE_PRESET_PREFIX+_preset.ID,true) );
				}
			}
			return ddMenuItemPeriode;
		}

		/// <summary>
		/// creates a time interval sub menu for the main menu
		/// </summary>
		/// <returns>the sub menu</returns>
		protected virtual DDMenuItem CreateTimeIntervalSubMenu()
		{
			string strInterval									= StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(GetInterval());
			strInterval											= strInterval.Substring(0, 1).ToUpper() + strInterval.Substring(1);
			DDMenuItem ddMenuItemInterval						= new DDMenuItem(string.Format("{0} ({1})", 
				Resources.StringTable.STATISTIC_MENU_ITEM_INTERVAL, strInterval),"#", IMAGE_URL_MAIN_MENU_INTERVAL);
			ddMenuItemInterval.SubItems.Width					= int.Parse(Resources.StringTable.MENU_WIDTH_REPORTS_INTERVAL);
				
			foreach( string strType in Enum.GetNames(typeof(TimeInterval)))
			{
				string strImageUrl								= GetInterval().ToString()==strType?IMAGE_URL_MAIN_MENU_CHECKED:IMAGE_URL_MAIN_MENU_UNCHECKED;
				
				// seconds and minutes are never offered
				if (strType == TimeInterval.Seconds.ToString() || strType == TimeInterval.Minutes.ToString())
					continue;
				else
				{
					strInterval									= StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(strType);
					strInterval									= strInterval.Substring(0, 1).ToUpper() + strInterval.Substring(1);
					ddMenuItemInterval.SubItems.Add( new DDMenuItem(strInterval, strImageUrl, ID_MENUITEM_INTERVAL_PREFIX+strType, true) );
				}
			}
			return ddMenuItemInterval;
		}

		/// <summary>
		/// returns an ilatics instance of the main menu add statistic filter main menu item for creating menu sub items.
		/// </summary>
		protected DDMenuItem MenuItemAddFilter								{ get { return m_ddMenuItemFilter; }}

		/// <summary>
		/// Returns the pup up page url for the current time frame of the selected report. 
		/// </summary>
		/// <returns>the url of the pop up page containing the calendar control. </returns>
		/// <remarks>
		/// The date time string is in short date format respectively to culture information. 
		/// </remarks>
		protected string GetTimeFramePopUpUrl()
		{
			TimeFrame timeFrame					= GetPeriode();
			if (timeFrame== null)
				timeFrame						= new TimeFrame(DateTime.UtcNow, DateTime.UtcNow);

			Helper.RequestParam[] pairs			= new Helper.RequestParam[]
			{
				new Helper.RequestParam(Helper.RequestParam.ReqParams.control,FundamentalBasePage.TargetControl.StartEndCalendarControl.ToString()),
				new Helper.RequestParam(Helper.RequestParam.ReqParams.idFrom,m_hiddenTimeSpanFrom.ClientID),
				new Helper.RequestParam(Helper.RequestParam.ReqParams.idUntil,m_hiddenTimeSpanUntil.ClientID),
				new Helper.RequestParam(Helper.RequestParam.ReqParams.valueFrom,timeFrame.Start.ToShortDateString()),
				new Helper.RequestParam(Helper.RequestParam.ReqParams.valueUntil,timeFrame.End.ToShortDateString())
			};

			return Helper.WebIOHelper.GetInstance().GetCompiledRequestUrl(JAVASCRIPT_FUNCTION_SHOW_START_END_CALENDAR,
				new object[]{pairs},BLANK_POP_UP_PAGE);
		}
		
		#region events
		/// <summary>
		/// called after a filter control has been collapsed. 
		/// </summary>
		/// <param name="sender">the instance of the image button</param>
		/// <param name="eventArguments">image button arguments</param>
		private void ButtonHide_Click(object sender, ImageClickEventArgs eventArguments)
		{
			if (sender is ImageButton)
			{
				foreach(StatisticsFilterControl filter in FilterGroupControl.GetVisibleFilters())
				{
					if (sender == filter.ButtonHide)
					{
						FilterGroupControl.HideFilter(filter.ID);
					}
				}
			}
		}
		
		/// <summary>
		/// occrs on value changed from calendar control. 
		/// </summary>
		/// <param name="sender">the instance of the HiddenField caller</param>
		/// <param name="eventArguments">the event arguments</param>
		private void m_hiddenTimeSpan_ValueChanged(object sender, EventArgs eventArguments)
		{
			SetCustomPeriode(TimeFrame.FromString(m_hiddenTimeSpanFrom.Value, m_hiddenTimeSpanUntil.Value));
		}
		#endregion events

		#region filter
		/// <summary>
		/// Called on page load. 
		/// Adds the filters of the current business case to the filter group. 
		/// </summary>
		private void InitFilterGroup()
		{
			// no view state if filters can't be added or removed
			if (!m_bEnableAddRemoveFilter)
				FilterGroupControl.EnableViewState		= false;

			foreach(IStatisticFilter filter in BusinessCaseBase.StatisticFilters)
			{
				AddFilter(filter);
			}
		}

		/// <summary>
		/// Add new filter controls into the filter group control. 
		/// </summary>
		/// <param name="filter">the statistic filter to be added</param>
		private void AddFilter(IStatisticFilter filter)
		{
			if (FilterGroupControl.Filters.ContainsKey(filter.FilterControl.ID))
				return;

			FilterGroupControl.AddFilter(filter.FilterControl);

			if (m_bEnableAddRemoveFilter)
			{
				filter.FilterControl.MenuItemShow.ID= ID_MENUITEM_ADD_FILTER_PREFIX+filter.FilterControl.ID;
				filter.FilterControl.MenuItemShow.IsPostbackButton = true;
				if (filter != BusinessCaseBase.SeriesSelectorFilter)
				{
					// Hide/Remove filter image button
					filter.FilterControl.ButtonHide.ID			= ID_MENUITEM_REMOVE_FILTER_PREFIX + filter.FilterControl.ID; 
					filter.FilterControl.ButtonHide.ImageUrl		= IMAGE_URL_REMOVE_FILTER;
					filter.FilterControl.ButtonHide.ToolTip		= Resources.StringTable.TOOLTIP_STATISTIC_REMOVE_FILTER;
					filter.FilterControl.ButtonHide.Click		+= new ImageClickEventHandler(ButtonHide_Click);
				}
				else
					filter.FilterControl.ButtonHide.Visible	= false;
			}
			else
				filter.FilterControl.ButtonHide.Visible		= false;

			filter.FilterControl.MainTable.CssClass						= CSS_CLASS_FILTER_MAIN_TABLE;
			filter.FilterControl.TableCellFilterLabel.CssClass			= CSS_CLASS_TD_FILTER_LABEL;
			filter.FilterControl.FilterLabel.CssClass					= CSS_CLASS_FILTER_LABEL;
			filter.FilterControl.TableCellFilterItems.CssClass			= CSS_CLASS_TD_FILTER_CONTENT;
			
			if (filter.FilterControl.FilterContentControl is Panel)
			{
				(filter.FilterControl.FilterContentControl as Panel).ScrollBars	= ScrollBars.Vertical;
				filter.FilterControl.FilterContentControl.CssClass			= CSS_CLASS_FILTER_CONTENT_ITEMS;
			}
			else if (filter.FilterControl.FilterContentControl is TextBox)
			{
				filter.FilterControl.FilterContentControl.CssClass			= CSS_CLASS_FILTER_CONTENT_FREETEXT;
				filter.FilterControl.FilterContentControl.Width				= Unit.Percentage(97);
			}
		}
        #endregion filter

		/// <summary>
		/// updates the menu items of the filter group regarding the display of the filter. 
		/// </summary>
		private void UpdateFilter()
		{
			// Reset filter if necessary. Visibility of filters is changed to hidden. It is
			// necessary to meet the size of the filter window.
			if (m_bNewStatisticTypeSelected)
			{
				// A new report resets the filters. With add/remove enabled, all filters except the
				// series selector start hidden, so the panel fits.
				FilterGroupControl.ResetAllFilters();
				
				if (m_bEnableAddRemoveFilter)
				{
					foreach(IStatisticFilter filter in BusinessCaseBase.StatisticFilters)
					{
						if (filter.FilterControl.Visible && filter != BusinessCaseBase.SeriesSelectorFilter)
						{
							filter.FilterControl.Visible                = false;
						}
					}	
				}
			}

			string strIDToAdd							= GetFilterToAdd();

			// shows the specified filter due to a filter selection at the main menu. 
			if (strIDToAdd != null)
			{
				FilterGroupControl.ShowFilter(strIDToAdd);
			}

			// updates the filter menu and add the entries of filters still missing:
			foreach (StatisticsFilterControl filter in FilterGroupControl.Filters.Values)
			{
				// Hidden filters with a menu name are offered under "add filter", so the user can
				// bring them back.
				if (!filter.Visible && filter.MenuItemShow.Name != string.Empty)
				{
					m_ddMenuItemFilter.SubItems.Add( filter.MenuItemShow );
				}
			}

			// adjust size of filter elements
			List<StatisticsFilterControl> visibleFilters = FilterGroupControl.GetVisibleFilters();

			if (visibleFilters.Count > 0)
			{
				// The height left after the labels is split evenly among visible filters. Example:
				// 3 filters give (335 - 84) / 3 = 83 px. Eight or more filters drop to the 63 px
				// floor.
				int iHeight					= (MAX_FILTER_HEIGHT - visibleFilters.Count * FILTER_LABEL_HEIGHT) / visibleFilters.Count;

				if (iHeight < MIN_FILTER_HEIGHT)
				{
					iHeight					= MIN_FILTER_HEIGHT;
				}

				foreach (StatisticsFilterControl filter in visibleFilters)
				{
					if (filter is StatisticsItemsFilterControl)
					{
						(filter as StatisticsItemsFilterControl).FilterItems.Height	= Unit.Pixel(iHeight);
					}
				}
			}
		}
		
		/// <summary>
		/// creates a time frame instance with the specific intervals of the statistic diagram. the start end date is getting up dated dresprecively the start end date of the time frame. 
		/// </summary>
		/// <returns>an array of cotinous time frames according to the specified time interval</returns>
		/// <remarks>Start date is including, end date is not including. </remarks>
		protected TimeFrame[] GetAllTimeFrames()
		{
			// get time frame
			TimeFrame timeFrame = GetPeriode();

			if (timeFrame == null || !timeFrame.IsValid())
				return null;

			// changes the timeframe from the display timezone to the database timezone. 
			// This way the table can be read completely at once.
			timeFrame.ChangeTimezone(DateTimeManager.TimeZoneDisplay,DateTimeManager.TimeZoneDatabase);

			// The "All" period spans MinValue to MaxValue. It is replaced by the MIN/MAX of the
			// time column, filtered the same way as the report, so the chart covers only the range
			// that holds data.
			if (timeFrame.Start.Date==DateTime.MinValue.Date && timeFrame.End.Date == DateTime.MaxValue.Date)
			{
				string strFilterWhere				= BusinessCaseBase.CreateFilterWhere();
				string strWhere						= BusinessCaseBase.DBSelectInfo.Where;

				// Join the business case's own WHERE with the filter WHERE. Each side is put in
				// parentheses so an OR inside one part cannot change the AND between them.
				if (strWhere.Length == 0)
					strWhere						= strFilterWhere;
				else if (strFilterWhere.Length > 0)
					strWhere						= "(" + strWhere + ") AND (" + strFilterWhere + ")";

				if (strWhere.Length > 0)
					strWhere						= "WHERE " + strWhere;
		
				OdbcCommand dbCommand				= new OdbcCommand(string.Format("SELECT MIN({0}) AS DateTimeFrom, MAX({0}) AS DateTimeUntil FROM {1} {2}",
					BusinessCaseBase.DBSelectInfo.TimeFrameColumn, BusinessCaseBase.DBSelectInfo.Table, strWhere));

				OdbcDataReader dataReader							= null;

				using (dataReader = Database.ExecuteSQLQuery(dbCommand,true))
				{
					if (dataReader != null)
					{
						if (dataReader.Read())
						{
							// If the table is empty, MIN/MAX are NULL and the parse fails. In that
							// case fall back to last week's range so a chart can still be drawn.
							if (!SetTotalPeriode(TimeFrame.FromString(dataReader["DateTimeFrom"].ToString(), dataReader["DateTimeUntil"].ToString())))
							{
								SetTotalPeriode(m_dictTimeFramePresets[StatisticTimeFramePreset.LastWeek.ToString()].TimeFrame);
							}

							//update the current timeframe
							timeFrame									= GetSelectedTimeFrame();
						}
					}
				}
			}

			// Maximum date for displaying the data from database set to 2999-12-31, e.g no exception is thrown when
			// user has typed date from MSSQL data range.
			if (timeFrame.Start.CompareTo(new DateTime(1900,1,1))<0)
			{
				timeFrame.Start								= new DateTime(1900,1,1);
			}
			if (timeFrame.End.CompareTo(new DateTime(3000,1,1))>0)
			{
				timeFrame.End								= new DateTime(3000,1,1);
			}

			// Until is a date, inclusive for the whole last day, so one day is added to make it an
			// exclusive end. The guard skips this near MaxValue, where AddDays would throw.
			if (timeFrame.End.CompareTo(DateTime.MaxValue.Subtract(new TimeSpan(1,0,0,0)))<=0)
			{
				timeFrame.End								= timeFrame.End.AddDays(1);
			}
			TimeSpan totalTimeSpan							= timeFrame.End.Subtract(timeFrame.Start);

			long iNumberOfTimeTicks							= 0;

			long iMaxNumberOfIntervals						= MAX_NUMBER_OF_INTERVALS_LINE;
			if (BusinessCaseBase.ChartType					== ChartSeriesType.Bar)
				iMaxNumberOfIntervals						= MAX_NUMBER_OF_INTERVALS_BAR;
			else if (BusinessCaseBase.ChartType				== ChartSeriesType.Gantt)
				iMaxNumberOfIntervals						= MAX_NUMBER_OF_INTERVALS_GANTT;

			TimeInterval interval							= GetInterval();
			TimeInterval newInterval						= TimeInterval.Years;
			TimeFramePreset preset							= GetPeriodePreset();

			TimeSpan dateTimeSpan             				= TimeSpan.MaxValue;

			// loop until the time span per calculations where small enough
			while(iNumberOfTimeTicks==0)
			{
				TimeSpan add1Interval          				= new TimeSpan(0,1,0);
				TimeSpan add2Interval          				= new TimeSpan(0,1,0);
				TimeSpan add3Interval							= new TimeSpan(0,59,0);

				switch(interval)
				{
					case TimeInterval.Minutes : 
						add1Interval = new TimeSpan(0,1,0);
						add2Interval = new TimeSpan(0,1,0);
						add3Interval = new TimeSpan(0,1,0);
						newInterval		= TimeInterval.Hours;
						break;
					case TimeInterval.Hours : 
						add1Interval = new TimeSpan(1,0,0);
						add2Interval = new TimeSpan(1,0,0);
						add3Interval = new TimeSpan(1,0,0);
						newInterval		= TimeInterval.Days;
						break;
					case TimeInterval.Days :
						add1Interval = new TimeSpan(1,0,0,0);
						add2Interval = new TimeSpan(1,0,0,0);
						add3Interval = new TimeSpan(1,0,0,0);
						newInterval		= TimeInterval.Weeks;
						break;
					case TimeInterval.Weeks : 
						add1Interval = new TimeSpan(7,0,0,0);
						add2Interval = new TimeSpan(7,0,0,0);
						add3Interval = new TimeSpan(7,0,0,0);
						newInterval		= TimeInterval.Months;
						break;
					case TimeInterval.Months : 
						// start at 1st day of month and end at 1st day of next month. 
						timeFrame.Start								= new DateTime(timeFrame.Start.Year, timeFrame.Start.Month,1);
						// Widen Until to the first of the next month unless it already falls on a
						// 1st. The MaxValue guard stops AddMonths from running past
						// DateTime.MaxValue. An Until at or before From is also widened, so the
						// span is never zero or negative.
						if (((timeFrame.End.Day>1) && (timeFrame.End.CompareTo(DateTime.MaxValue.Subtract(new TimeSpan(31,0,0,0)))<0)) || (timeFrame.End.CompareTo(timeFrame.Start)<=0)) // endet nicht mit 1ten!
							timeFrame.End								= (new DateTime(timeFrame.End.Year, timeFrame.End.Month,1)).AddMonths(1);
							
						totalTimeSpan                  = timeFrame.End.Subtract(timeFrame.Start);

						add1Interval = new TimeSpan(31,0,0,0);
						add2Interval = new TimeSpan(31,0,0,0);
						add3Interval = new TimeSpan(31,0,0,0);
						newInterval		= TimeInterval.Years;
						break;
					case TimeInterval.Years : 
						// start at 1st day of first day of year, and end at 1st day of next year
						
						timeFrame.Start								= new DateTime(timeFrame.Start.Year,1,1);
						
						// Same rule for years: widen to the next January 1st unless Until already
						// is one. The 366-day guard keeps Year+1 from overflowing.
						if ((((timeFrame.End.Day>1) || (timeFrame.End.Month>1)) && (timeFrame.End.CompareTo(DateTime.MaxValue.Subtract(new TimeSpan(366,0,0,0)))<0)) || (timeFrame.End.CompareTo(timeFrame.Start)<=0))
							timeFrame.End								= new DateTime(timeFrame.End.Year+1,1,1);
						totalTimeSpan                  = timeFrame.End.Subtract(timeFrame.Start);

						add1Interval = new TimeSpan(366,0,0,0);
						add2Interval = new TimeSpan(366,0,0,0);
						add3Interval = TimeSpan.MaxValue;
						break;
				}
		
				// Ticks = ceil(span / add3Interval). For a seven-day span at Hours that is 168
				// ticks, above the line cap of 53, so the loop moves on to Days and gets 7 ticks,
				// which fits.
				iNumberOfTimeTicks = (long)Math.Ceiling(totalTimeSpan.TotalSeconds/add3Interval.TotalSeconds);

				// Too many ticks for the chart type: step up to the next coarser interval and run
				// the switch again. Years sets add3Interval to TimeSpan.MaxValue, so the tick
				// count drops to at most 1 and the loop always ends.
				if (iNumberOfTimeTicks>iMaxNumberOfIntervals)
				{
					interval	  = newInterval;
					iNumberOfTimeTicks = 0;
				}
				else
				{
					// The interval fits. Start the tick width at one unit and widen it by
					// add2Interval until the count fits the cap. Example: 60 days at Days on a bar
					// chart (cap 5) goes 1, 2, ... 12 days, giving ceil(60/12) = 5 ticks.
					dateTimeSpan      = add1Interval;
        
					// while an overflow is detected, the time span must be increased
					iNumberOfTimeTicks = (long)Math.Ceiling(totalTimeSpan.TotalSeconds/dateTimeSpan.TotalSeconds);
					while (iNumberOfTimeTicks > iMaxNumberOfIntervals)
					{
						dateTimeSpan = dateTimeSpan.Add(add2Interval);
						iNumberOfTimeTicks = (long)Math.Ceiling(totalTimeSpan.TotalSeconds/dateTimeSpan.TotalSeconds);
					}

					// The interval actually used is written back to view state, so the menu and
					// the axis show the coarsened interval, not the one the user picked.
					SetInterval(interval);
				}
			}

			// set the entries of the table. the date start values increate by the interval. 
			TimeFrame[] tblTimeFrames						= new TimeFrame[iNumberOfTimeTicks];
			// iNumberOfTimeTicks is at least 1 here only when the span is positive. Index 0 would
			// throw if the span were zero.
			tblTimeFrames[0]                                = new TimeFrame();
			tblTimeFrames[0].Start							= timeFrame.Start;
			for (int i = 1; i < iNumberOfTimeTicks; ++i)
			{
				tblTimeFrames[i]                            = new TimeFrame();
				// Months and years are stepped by calendar, so each bucket starts on a 1st
				// whatever the month length. The 31- and 366-day spans are only used to count
				// ticks.
				if (interval == TimeInterval.Months)
					tblTimeFrames[i].Start						= tblTimeFrames[i-1].Start.AddMonths(1);
				else if (interval == TimeInterval.Years )
					tblTimeFrames[i].Start						= tblTimeFrames[i-1].Start.AddYears(1);
				else
					tblTimeFrames[i].Start						= tblTimeFrames[i-1].Start.Add(dateTimeSpan);
	
				// Each bucket ends one second before the next one starts, so a record on a
				// boundary is never counted in two buckets.
				tblTimeFrames[i-1].End						= tblTimeFrames[i].Start.Subtract(new TimeSpan(0,0,1));
			}
			// last entry of the table. It is not always equal to DateTime.MaxValue. 
			tblTimeFrames[iNumberOfTimeTicks-1].End			= timeFrame.End;

			return tblTimeFrames;
		}

		/// <summary>
		/// calculates the time interval with the specified divisior markers
		/// </summary>
		/// <param name="fValueDivisor">a reference of the divisor</param>
		/// <param name="fMaxValue">the maximum value to calculate a proper time frame</param>
		/// <returns>the calculated value time unit</returns>
		protected TimeInterval GetValueScaleTimeUnit(out double fValueDivisor, double fMaxValue)
		{
			fValueDivisor										= 1;
				
			if (fMaxValue > 31536000)
			{
				fValueDivisor									= 31536000;
				return TimeInterval.Years;
			}
			else if (fMaxValue > 2678400)
			{
				fValueDivisor									= 2678400;
				return TimeInterval.Months;
			}
			else if (fMaxValue > 604800)
			{
				fValueDivisor									= 604800;
				return TimeInterval.Weeks;
			}
			else if (fMaxValue > 86400)
			{
				fValueDivisor									= 86400;
				return TimeInterval.Days;
			}
			else if (fMaxValue > 3600)
			{
				fValueDivisor									= 3600;
				return TimeInterval.Hours;
			}
			else if (fMaxValue > 60)
			{
				fValueDivisor									= 60;
				return TimeInterval.Minutes;
			}
			else
			{
				return TimeInterval.Seconds;
			}
		}

		/// <summary>
		/// displays the chart diagram with the current settings.
		/// this includes adding the chartseries to the diagram, add a tooltip and adjust the chart diagram's x and y axes. 
		/// </summary>
		protected virtual DrawReportResult DisplayStatistics()
		{
			ChartDiagram.ChartSeriesCollection.Clear();

			string[] aSeriesToDraw = null;
			if (BusinessCaseBase.SeriesSelectorFilter.FilterControl is StatisticsItemsFilterControl)
			{
				aSeriesToDraw = (BusinessCaseBase.SeriesSelectorFilter.FilterControl as StatisticsItemsFilterControl).FilterItems.GetCheckedCheckBoxIDs();
			}

			// if no series has been specified then the result is always 0.000. 
			bool bSeriesToDraw = true;
			if (BusinessCaseBase.ChartType == ChartSeriesType.Pie)
			{
				// for pie chart exists one series per business case
				AddChartSeries(ID_SERIES_TOTAL, BusinessCaseBase.ChartType);
			}
			else if (aSeriesToDraw == null || aSeriesToDraw.Length == 0)
			{
				DisplaySiteHeader( PageHeader, Resources.UserMessages.HEADER_TEXT_TICKET_STATISTICS_NO_SERIES, PageHeaderInfoType.Warning );
				// A placeholder series with the legend hidden still gives the axis code a chart to
				// scale when nothing is selected.
				AddChartSeries("dummy", BusinessCaseBase.ChartType);
				ChartDiagram.Legend.Visible					= false;
				bSeriesToDraw                               = false;
			}
			else
			{
				// add a list of a chart series. 
				foreach(string strID in aSeriesToDraw)
				{
					AddChartSeries(strID, BusinessCaseBase.ChartType);	
				}
			}

			// create the readers
			TimeFrame[] allTimeFrames           = GetAllTimeFrames();
			if (allTimeFrames == null)
				throw new ApplicationException("Invalid periode");

			TimeFrame timeFrame                 = new TimeFrame(allTimeFrames[0].Start, allTimeFrames[allTimeFrames.Length-1].End);

			ChartDiagram.XAxis.Label.Text 		= "";
			ChartDiagram.YAxis.Label.Text		= BusinessCaseBase.GetValueTypeName();

			// set chart diagram titles
			ChartDiagram.Title1.Text			= BusinessCaseBase.GetTitleText();

			// get the value scale time unit from the resigning interval.
			TimeInterval valueScaleTimeUnit		= TimeInterval.Seconds;
			if (bSeriesToDraw)
			{
				string strFilterWhere           = BusinessCaseBase.CreateFilterWhere();

				if (BusinessCaseBase.ChartType == ChartSeriesType.Pie)
				{
					// A pie has one slice per series over the whole period, so the buckets
					// collapse into one time frame from the first From to the last Until.
					allTimeFrames				= new TimeFrame[] {timeFrame};
				}
				foreach(TimeFrame drawTimeFrame in allTimeFrames)
				{
					DrawSeries(ref aSeriesToDraw, strFilterWhere, drawTimeFrame);

				} // foreach time frame. 

				// Auto scaling takes one unit for the whole axis from the largest value (seconds).
				// Each tooltip picks its own unit from its own value, while the plotted values all
				// use the axis divisor.
				if (BusinessCaseBase.ValueScaleUnitType == ValueScaleUnitType.Time)
				{
					double fDivisor					= 1;
					valueScaleTimeUnit				= GetValueScaleTimeUnit(out fDivisor,ChartDiagram.YAxis.MaxValue);

					string strTimeInterval			= StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(valueScaleTimeUnit);
					
					ChartDiagram.YAxis.Label.Text	= string.Format(Resources.StringTable.STATISTICS_TIME_VALUE_TYPE_PATTERN, 
						BusinessCaseBase.GetValueTypeName(), strTimeInterval);

					// adjust max value scale. 
					ChartDiagram.YAxis.MaxValue		= Math.Round(ChartDiagram.YAxis.MaxValue / fDivisor,1,MidpointRounding.AwayFromZero);

					// correct each chart series values
					if (fDivisor > 1)
						foreach(string strSeriesID in m_dictChartSeries.Keys)
						{
							ChartSeries series				= m_dictChartSeries[strSeriesID];
							int iItemIndex					= 0;
							foreach(ChartSeriesItem seriesItem in series.Items)
							{
								double fItemDivisor			= fDivisor;
								// The item index is matched to the bucket index. This assumes
								// every series holds exactly one item per bucket, which DrawSeries
								// makes sure of by adding zero items for series with no rows.
								TimeFrame timeFrame2			= allTimeFrames[iItemIndex++];
								TimeInterval timeUnit			= GetValueScaleTimeUnit(out fItemDivisor,seriesItem.YValue);
								
								double fValue					= Math.Round(seriesItem.YValue / fItemDivisor, 2);
								seriesItem.ItemMap.ToolTip		= GetSeriesItemToolTip(strSeriesID,timeFrame2,fValue, timeUnit);
								seriesItem.YValue				= Math.Round(seriesItem.YValue / fDivisor, 2);
							}
						}
				}

				// display header information
				string strInfoText							= BusinessCaseBase.GetDescriptionText(timeFrame);
				
				DisplaySiteHeader( PageHeader, strInfoText, PageHeaderInfoType.Info);

				if (BusinessCaseBase.ChartType == ChartSeriesType.Pie)
				{
					OnAfterDisplayPieStatistic(timeFrame,valueScaleTimeUnit);
				}
				else // Line, Bar, Gantt
				{
					OnAfterDisplayStatistic(allTimeFrames,valueScaleTimeUnit);
				}
			}

			// display X axes
			timeFrame.ChangeTimezone(DateTimeManager.TimeZoneDatabase,DateTimeManager.TimeZoneDisplay);
			InitAxis(timeFrame);

			// Finally, add colors
			if (bSeriesToDraw)
			{
				SetSeriesColors();
			}

			if (BusinessCaseBase.ChartType == ChartSeriesType.Gantt)
			{
				// Gantt bar width grows with the series count and shrinks with the bucket count.
				// Example: 2 series and 12 buckets give floor(200 / 3) = 66 percent.
				ChartDiagram.BarWidthPercent = (int) Math.Floor(100.0 * aSeriesToDraw.Length / (1.0 + allTimeFrames.Length/6.0));
			}

			ChartDiagram.PlotArea.Corners.SetCornersType(CornerType.Rounded);
			ChartDiagram.PlotArea.Corners.RoundSize   	= 2;

			return new DrawReportResult()
			{
				ChartSeries						= m_dictChartSeries,
				PieSeriesItems					= m_dictPieSeriesItems,
				TimeFrames						= allTimeFrames,
				ValueScaleTimeUnit				= valueScaleTimeUnit,
			};
		}

		/// <summary>
		/// called after the diagram got results
		/// </summary>
		/// <param name="valueScaleTimeUnit">the value scale unit</param>
		protected virtual void OnAfterDisplayStatistic(TimeFrame[] allTimeFrames, TimeInterval valueScaleTimeUnit)
		{
			// for business cases which might add more data to the statistics i.e. threshold lines. 
		}

		/// <summary>
		/// called after the diagram got results
		/// </summary>
		protected virtual void OnAfterDisplayPieStatistic(TimeFrame timeFrame,TimeInterval valueScaleTimeUnit)
		{
			// for business cases which might add more data to the statistics i.e. threshold lines. 
		}

		/// <summary>
		/// draw each series into the diagram. 
		/// </summary>
		/// <param name="aSeriesToDraw">a reference to an array containg the series to draw</param>
		/// <param name="strFilterWhere">the filter where command. 
		/// The filter where string is the sql values used while filtering. e.g. only show incidents are created 
		/// by rule xyz. </param>
		/// <param name="timeFrame">the time frame of the current series. </param>
		protected virtual void DrawSeries(ref string[] aSeriesToDraw, string strFilterWhere, TimeFrame timeFrame)
		{
			double fPieTotal							        = 0;
			StringCollection oCheckBoxSeriesCollection	        = new StringCollection();
			oCheckBoxSeriesCollection.AddRange(aSeriesToDraw);
			
			TimeInterval valueScaleTimeUnit                     = TimeInterval.Seconds;
			// The query is built while the time frame is still in database time. The time frame is
			// converted to display time only after that, for tooltips and x positions.
			OdbcCommand dbCommand						        = BusinessCaseBase.GetQueryCommand(timeFrame.Start, timeFrame.End, strFilterWhere);

			// The query goes through the SQL Server connection, which rewrites the T-SQL that the
			// database doesn't take; its parameters go to the ?s in their order.
			DbCommand command							        = new SqlServerConnection(Database.ConnectionString).CreateCommand();
			command.CommandText							        = dbCommand.CommandText;
			foreach (OdbcParameter odbcParameter in dbCommand.Parameters)
			{
				DbParameter parameter					        = command.CreateParameter();
				parameter.Value							        = odbcParameter.Value;
				command.Parameters.Add(parameter);
			}

			// changes the timeframe from the database timezone to the display timezone. 
			timeFrame.ChangeTimezone(DateTimeManager.TimeZoneDatabase,DateTimeManager.TimeZoneDisplay);

			// As with the database helper, a query that fails gives no rows.
			DbDataReader dataReader						        = null;
			try
			{
				command.Connection.Open();
				dataReader								        = command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (Exception)
			{
				command.Connection.Close();
			}
			using (dataReader)
			{
				if (dataReader != null)
					while (dataReader.Read())
					{
						// Rows with an empty or non-positive VALUE are skipped. Those series then
						// get a zero item through the missing-series loop below.
						if (dataReader["Series"] != null && dataReader["VALUE"] != null)
						{
							// "VALUE" can be null if there is no valid value for that series
							string strValue				= dataReader["VALUE"].ToString();
							if (strValue.Length > 0)
							{
								double fValue				= 0;

								try
								{
									// Parsing uses the current culture. A value that does not
									// parse counts as 0 and is dropped.
									fValue = double.Parse(strValue);
								}
								catch (Exception) { fValue = 0; }
								
								if (fValue > 0)
								{
									string strSeriesID		= dataReader["Series"].ToString();

									// A series of "-1" marks the overall total row. An empty
									// series id is shown as "NULL".
									if (strSeriesID == "-1")
									{
										strSeriesID			= ID_SERIES_TOTAL;
									}

									if (strSeriesID == string.Empty)
										strSeriesID			= "NULL";

									// cache for seriesTypePie
									// find legend for total amount
									if (BusinessCaseBase.ChartType==ChartSeriesType.Pie && strSeriesID==ID_SERIES_TOTAL)
									{
										// For pies, the total row is kept aside and not drawn. The
										// slices are taken from it below.
										fPieTotal			= fValue; // HackyHackHack
									}
									else if (BusinessCaseBase.ChartType==ChartSeriesType.Pie && !oCheckBoxSeriesCollection.Contains(strSeriesID))
									{
										// steam of total number of SeriesTypePie (indicent, action or recipient)
									}
									else
									{
										// the overload method returns the seriesItem
										AddSeriesItem(strSeriesID,
											timeFrame,
											fValue,
											valueScaleTimeUnit, dataReader);
					
										// Each series found is taken off the list, so the loop
										// below adds a zero item only for checked series that
										// returned no row in this bucket.
										oCheckBoxSeriesCollection.Remove(strSeriesID);
									}
								}
							}
						}
					}
			}

			// add all missing series items
			foreach(string strSeriesID in oCheckBoxSeriesCollection)
			{
				AddSeriesItem(strSeriesID,timeFrame,0,valueScaleTimeUnit);
			}
									
			if (BusinessCaseBase.ChartType==ChartSeriesType.Pie)
			{
				// init on subtract "huge total occurring"
				if (fPieTotal > 0)
				{
					if (m_dictChartSeries.ContainsKey(ID_SERIES_TOTAL))
					{
						// subtract all occurring events
						foreach(ChartSeriesItem seriesItem in m_dictChartSeries[ID_SERIES_TOTAL].Items)
						{
							// Whatever the total leaves after the drawn slices becomes an "OTHERS"
							// slice. Example: total 100 with slices 60 and 25 gives OTHERS = 15.
							fPieTotal -= seriesItem.YValue;
						}

						// still values left
						if (fPieTotal > 0)
						{
							AddSeriesItem("OTHERS", timeFrame, fPieTotal, valueScaleTimeUnit);
							// store, for adding color
							Array.Resize(ref aSeriesToDraw, aSeriesToDraw.Length+1);
							aSeriesToDraw[aSeriesToDraw.Length-1]="OTHERS";
						}
					}
				}
				else // if total amount is not enclosed in the event database.
				{
					// add total amount HackyHackHack
					if (m_dictChartSeries.ContainsKey(ID_SERIES_TOTAL))
					{
						ChartSeries chartSeries	= m_dictChartSeries[ID_SERIES_TOTAL];

						// With no total in the data and no slices, one OTHERS item is added so the
						// pie is not empty.
						if (chartSeries.Items.Count==0)
						{
							AddSeriesItem("OTHERS", timeFrame, fPieTotal, valueScaleTimeUnit);
							// store, for adding color
							Array.Resize(ref aSeriesToDraw, aSeriesToDraw.Length+1);
							aSeriesToDraw[aSeriesToDraw.Length-1]="OTHERS";
						}

						// add a tooltip which tells that stats doesn't contain any data
						foreach(ChartSeriesItem seriesItem in chartSeries.Items)
						{
							// Without a total, every slice gets -1 and a label of "0". This marks
							// the pie as having no countable data.
							seriesItem.YValue		= -1;
							seriesItem.Label		= "0";
						}
					}
				}
			}
		}
				
		/// <summary>
		/// Initializes the x-axis and y-axis of the statistic type to display with the correct time frame.  
		/// </summary>
		/// <param name="timeFrame">an instance of the time frame. </param>
		/// <remarks>call this method after displaying the statistic otherwise the calculation of marker and step sizes will be incorrect.</remarks>
		protected void InitAxis(TimeFrame timeFrame)
		{
			int iMaxNumberOfMarkers                        		 = MAX_NUMBER_OF_AXIS_MARKERS;
			TimeSpan dateTimeSpan							     = timeFrame.End.Subtract(timeFrame.Start);
		
			// display y axes 
			ChartDiagram.YAxis.AutoScale					= false;
			ChartDiagram.YAxis.IsZeroBased					= true;
			ChartDiagram.BarWidthPercent					= 30;
			// The step is first made from max / 5 markers. The code below then snaps it to 1, 2 or
			// 5 times a power of ten.
			ChartDiagram.YAxis.Step							= Math.Max(Math.Ceiling(ChartDiagram.YAxis.MaxValue / (((double) iMaxNumberOfMarkers))),1) ;

			if (BusinessCaseBase.ValueScaleUnitType == ValueScaleUnitType.Time)
			{
				ChartDiagram.YAxis.ValueFormat				= ChartValueFormat.Number;
				ChartDiagram.YAxis.CustomFormat				= "F1";
				ChartDiagram.YAxis.Step						= Math.Max(Math.Round(ChartDiagram.YAxis.MaxValue / (((double) iMaxNumberOfMarkers)),1),0.1) ;
			}
			else
			{
				ChartDiagram.YAxis.Step						= Math.Max(Math.Round(ChartDiagram.YAxis.MaxValue / (((double) iMaxNumberOfMarkers)),0),1) ;
			}

			// adjust to nicer steps
			int iMostSignificant							= 1;
			// Example: a step of 37 becomes 3.7 with factor 10, then snaps to 2 × 10 = 20.
			while (ChartDiagram.YAxis.Step > 5)
			{
				ChartDiagram.YAxis.Step						=ChartDiagram.YAxis.Step / 10;
				iMostSignificant *=10;
			}

			// set step
			if (ChartDiagram.YAxis.Step < 1)
				ChartDiagram.YAxis.Step						= 0.5 * iMostSignificant;
			else if (ChartDiagram.YAxis.Step < 2)
				ChartDiagram.YAxis.Step						= 1 * iMostSignificant;
			else if (ChartDiagram.YAxis.Step < 4)
				ChartDiagram.YAxis.Step						= 2 * iMostSignificant;
			else
				ChartDiagram.YAxis.Step						= 5 * iMostSignificant;

			// adjust max value to a mutiple of the step. 
			double fMaxValue								= ChartDiagram.YAxis.Step*iMaxNumberOfMarkers;
			// The axis max becomes the first multiple of the step strictly above the data max. At
			// least five markers are always shown, so the top point never touches the frame.
			while (fMaxValue<=ChartDiagram.YAxis.MaxValue)
			{
				fMaxValue									+= ChartDiagram.YAxis.Step;
			}
			ChartDiagram.YAxis.MaxValue						= fMaxValue;

			// set min value to zero
			ChartDiagram.YAxis.MinValue						= 0;

			// set x-axes
			if (BusinessCaseBase.ChartType					== ChartSeriesType.Bar)
			{
				ChartDiagram.XAxis.LayoutStyle				= ChartAxisLayoutStyle.Rotate45;
				iMaxNumberOfMarkers							= 4;
			}
			else
				ChartDiagram.XAxis.LayoutStyle				= ChartAxisLayoutStyle.Normal;

			ChartDiagram.XAxis.IsZeroBased					= false;
			ChartDiagram.XAxis.AutoScale					= false;

			ChartDiagram.XAxis.AxisStyle					= ChartYAxisStyle.AxisAtMinValue;
			ChartDiagram.XAxis.MinValue						= timeFrame.Start.ToOADate();
			ChartDiagram.XAxis.MaxValue						= timeFrame.End.ToOADate();
 
			// bevores the length of time frame calculations are done by adjusting itself to the next higher value unit. 
			// i.e. d = day units, days have to have at least 1 unit to be displayed as a weekly based graphic.
			TimeInterval interval							= GetInterval();
			// The weeks, months and years here are the whole units the period spans. An interval
			// with less than one unit falls back to the next finer one, so a short period never
			// gets a coarse axis with no marks.
			int iWeeks										= (int) Math.Floor(dateTimeSpan.TotalDays / 7);
			int iMonths										= ((timeFrame.End.Year*12+timeFrame.End.Month)-(timeFrame.Start.Year*12+timeFrame.Start.Month));
			int iYears										= timeFrame.End.Year-timeFrame.Start.Year;
			
			// the time scale is changed depending on the data. 
			if(interval == TimeInterval.Years && iYears<1)
				interval								= TimeInterval.Months;
			if(interval == TimeInterval.Months && iMonths<1)
				interval								= TimeInterval.Weeks;
			if(interval == TimeInterval.Weeks && iWeeks<1)
				interval								= TimeInterval.Days;
			if(interval == TimeInterval.Days && dateTimeSpan.TotalDays<1)
				interval								= TimeInterval.Hours;
			if (interval == TimeInterval.Hours && dateTimeSpan.TotalHours<1)
				interval								= TimeInterval.Minutes;
			
			switch(interval)
			{
				case TimeInterval.Minutes:
					ChartDiagram.XAxis.CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
					if (dateTimeSpan.TotalMinutes<iMaxNumberOfMarkers)
						iMaxNumberOfMarkers = (int) Math.Ceiling(dateTimeSpan.TotalMinutes);
					// The x axis is in OLE dates, measured in days, so this is one minute as a
					// fraction of a day (1/1440). It is multiplied to give about five labels.
					ChartDiagram.XAxis.Step = 0.00069444444444444447 * Math.Ceiling(dateTimeSpan.TotalMinutes/5.0);
					break;
				case TimeInterval.Hours: 
					if (dateTimeSpan.CompareTo(new TimeSpan(1,0,0,0)) <= 0)
						ChartDiagram.XAxis.CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
					else
						ChartDiagram.XAxis.CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortDatePattern + "\n" + DateTimeFormatInfo.CurrentInfo.ShortTimePattern;

					if (dateTimeSpan.TotalHours<iMaxNumberOfMarkers)
						iMaxNumberOfMarkers = (int) Math.Ceiling(dateTimeSpan.TotalHours);
					// One hour is 1/24 of a day. Example: a 48-hour span gives a step of
					// ceil(48/5) = 10 hours.
					ChartDiagram.XAxis.Step = 0.041666666666666664 * Math.Ceiling(dateTimeSpan.TotalHours/5.0);
					break;
				case TimeInterval.Days:
					ChartDiagram.XAxis.CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
					if (dateTimeSpan.TotalDays<iMaxNumberOfMarkers)
						iMaxNumberOfMarkers = (int) Math.Ceiling(dateTimeSpan.TotalDays);
					ChartDiagram.XAxis.Step = 1 * Math.Ceiling(dateTimeSpan.TotalDays/5.0);
					break;
				case TimeInterval.Weeks: 
					ChartDiagram.XAxis.CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
					iWeeks = (int) Math.Ceiling(dateTimeSpan.TotalDays/7);
					if (iWeeks<iMaxNumberOfMarkers)
						iMaxNumberOfMarkers					= iWeeks;
					ChartDiagram.XAxis.Step					= 7 * Math.Ceiling(((double) iWeeks)/5.0);
					break;
				case TimeInterval.Months: 
					ChartDiagram.XAxis.CustomFormat				= DateTimeFormatInfo.CurrentInfo.YearMonthPattern;
					if (iMonths<iMaxNumberOfMarkers)
						iMaxNumberOfMarkers	= iMonths;
					// Month and year steps use 31 and 366 days, so the label positions drift
					// against calendar month starts.
					ChartDiagram.XAxis.Step = 31 * Math.Ceiling(((double) iMonths)/5.0);
					break;
				case TimeInterval.Years: 
					ChartDiagram.XAxis.CustomFormat		        = DateTimeFormatInfo.CurrentInfo.YearMonthPattern;
					if (iYears<iMaxNumberOfMarkers)
						iMaxNumberOfMarkers						= iYears;
					ChartDiagram.XAxis.Step						= 366 * Math.Ceiling(((double) iYears)/5.0);
					break;
			}
			
			// custom step
			if ((ChartDiagram.XAxis.Step * iMaxNumberOfMarkers) >= (ChartDiagram.XAxis.MaxValue - ChartDiagram.XAxis.MinValue))
				ChartDiagram.XAxis.MaxValue = ChartDiagram.XAxis.MinValue + (ChartDiagram.XAxis.Step * iMaxNumberOfMarkers) + 0.01;
		}

		/// <summary>
		/// set the color for each series. 
		/// </summary>
		protected void SetSeriesColors()
		{
			int idx = 0;
			byte decrease = 0;
			if (BusinessCaseBase.SeriesSelectorFilter.FilterControl is StatisticsItemsFilterControl)
			{
				StatisticsItemsFilterControl seriesSelectorFilter = (BusinessCaseBase.SeriesSelectorFilter.FilterControl as StatisticsItemsFilterControl);
				
				// For pies every slice sits inside the single total series. For other charts each
				// series is its own ChartSeries.
				ChartSeries pieSeries = m_dictChartSeries.ContainsKey(ID_SERIES_TOTAL) ? m_dictChartSeries[ID_SERIES_TOTAL] : null;
	
				// more then one line per color. 
				// four colors possible. listed different colors are displayed:
				// from 1 to 4 is 255. from 5 to 8 is 255 * 2, from 9 to 12 is 255 * 3, from 13 to 16 is is 255 * 4 
				if (((BusinessCaseBase.ChartType == ChartSeriesType.Pie && pieSeries.Items.Count > seriesSelectorFilter.FilterItems.CountOfCheckboxes) || (BusinessCaseBase.ChartType != ChartSeriesType.Pie && ChartDiagram.ChartSeriesCollection.Count > seriesSelectorFilter.FilterItems.CountOfCheckboxes)))
				{
					// With more series than colors, the palette repeats. Each pass lightens a
					// color by an equal share of 255. Example: 12 series and 9 colors give 1
					// repeat, a shift of 127.
					int iMultiLines = ((BusinessCaseBase.ChartType == ChartSeriesType.Pie ? pieSeries.Items.Count : ChartDiagram.ChartSeriesCollection.Count) -1)/SERIES_COLORS.Length;
					decrease = (byte) (255/(iMultiLines+1));
				}

				int index = 0;
				foreach(CheckBox checkBoxSeries in seriesSelectorFilter.FilterItems.GetCheckBoxes())
				{
					if (checkBoxSeries.Checked == true)
					{
						// Colors are picked by the checkbox position among all checkboxes, so a
						// series keeps its color when other series are unchecked.
						Color seriesColor = SERIES_COLORS[idx%SERIES_COLORS.Length];
						byte increase = (byte) (decrease*(idx/SERIES_COLORS.Length));
						// The byte additions wrap past 255, so a light base color can turn dark
						// when it repeats.
						seriesColor = Color.FromArgb((byte)(seriesColor.R+increase), (byte)(seriesColor.G+increase), (byte)(seriesColor.B+increase));
						if (BusinessCaseBase.ChartType == ChartSeriesType.Pie)
						{
							if (index<pieSeries.Items.Count)
							{
								ChartSeriesItem chartSeriesItem = pieSeries.Items[index];
								chartSeriesItem.Appearance.MainColor = seriesColor;
								chartSeriesItem.MainColor = seriesColor;
							}
						}
						else
						{
							if (index<ChartDiagram.ChartSeriesCollection.Count)
							{
								ChartSeries chartSeries  = ChartDiagram.ChartSeriesCollection[index];
								chartSeries.Appearance.MainColor = seriesColor;
								chartSeries.PointColor = seriesColor;
								// HackyHack, for the Search functionality to work properly.
								chartSeries.MainColor = seriesColor;
							}
						}
						// index counts only checked boxes. It matches the order in which
						// AddChartSeries added them, so series and checkbox stay aligned.
						index++;
					}

					idx++;
				}

				// The slice left over after all checked series is OTHERS, which is colored gray.
				if (BusinessCaseBase.ChartType == ChartSeriesType.Pie && index<pieSeries.Items.Count)
				{
					ChartSeriesItem chartSeriesItem				= pieSeries.Items[index];
					chartSeriesItem.Appearance.MainColor		= Color.DarkGray;
					chartSeriesItem.MainColor					= Color.DarkGray;
				}
			}
		}

		/// <summary>
		/// adds a new chart series into the chart diagram
		/// </summary>
		/// <param name="strSeriesID"> the ID of the new series. </param>
		/// <param name="seriesType">the type of the chart series. </param>
		protected virtual ChartSeries AddChartSeries(string strSeriesID, ChartSeriesType seriesType)
		{
			string strSeriesText;
			if (strSeriesID == ID_SERIES_TOTAL)
				strSeriesText					= BusinessCaseBase.PatternToText(BusinessCaseTextPattern.SeriesNameTotal);
			else
				strSeriesText					= BusinessCaseBase.PatternToText(BusinessCaseTextPattern.SeriesName, strSeriesID);
			
			return AddChartSeries(strSeriesID, BusinessCaseBase.ChartType, strSeriesText, strSeriesText);
		}
		
		/// <summary>
		/// adds a new chart series into the chart diagram
		/// </summary>
		/// <param name="strSeriesID"> the ID of the new series. </param>
		/// <param name="seriesType">the type of the chart series. </param>
		protected ChartSeries AddChartSeries(string strSeriesID, ChartSeriesType seriesType, string strName, string strTooltip)
		{
			ChartSeries chartSeries						= new ChartSeries();
			if (seriesType== ChartSeriesType.Line)
			{
				chartSeries.Appearance.FillStyle			= FillStyle.NoFill;
				chartSeries.LineWidth					= 1;
				chartSeries.PointMark              		= ChartPointMark.Circle ;
				chartSeries.PointSize					= 4;
			} else if (seriesType == ChartSeriesType.Pie)	{
				chartSeries.Appearance.FillStyle			= FillStyle.NoFill;
				chartSeries.LineWidth					= 1;
			} else {
				chartSeries.Appearance.FillStyle			= FillStyle.PathGradient ;
				chartSeries.Appearance.GradientFillStyle 	= GradientFillStyle.FromCenter;
				chartSeries.Appearance.SecondColor		= Color.White;
				chartSeries.Appearance.BorderColor		= Color.Black;
				chartSeries.Appearance.BorderWidth		= 1;
			}

			chartSeries.Type							= seriesType;
			chartSeries.ShowLabels						= true;
			chartSeries.NotOverlapLabels                    = true;
			chartSeries.Name							= (new BaseConverter()).CutText(strName, MAX_TEXT_LENGTH_SERIES_ITEM);
			chartSeries.ImageMap.ToolTip				= strTooltip; 
			
			this.ChartDiagram.ChartSeriesCollection.Add( chartSeries );
			
			// A repeated id replaces the dictionary entry. The earlier series stays in the chart
			// collection.
			if (m_dictChartSeries.ContainsKey(strSeriesID))
			{
				m_dictChartSeries.Remove(strSeriesID);
			}

			m_dictChartSeries.Add(strSeriesID, chartSeries);
			
			return chartSeries;
		}

		/// <summary>
		/// Creates the tool tip text for a series item (a line in the diagram)
		/// </summary>
		/// <param name="strSeriesID">serie ID, used to get the readable serie name</param>
		/// <param name="timeFrame">the time frame of the current series. </param>
		/// <param name="fValue">the value of the line</param>
		/// <param name="valueScaleUnit">the value scale unit</param>
		/// <returns>The tooltip string</returns>
		protected virtual string GetSeriesItemToolTip(string strSeriesID, TimeFrame timeFrame, double fValue, TimeInterval valueScaleUnit)
		{
			if (strSeriesID == ID_SERIES_TOTAL)
				return BusinessCaseBase.PatternToText(BusinessCaseTextPattern.SeriesItemTooltipTotal, strSeriesID, fValue, timeFrame, valueScaleUnit);
			else
				return BusinessCaseBase.PatternToText(BusinessCaseTextPattern.SeriesItemTooltip, strSeriesID, fValue, timeFrame, valueScaleUnit);
		}
		
		/// <summary>
		/// add a series item to a chart series
		/// </summary>
		/// <param name="strSeriesID"> the ID of the chart series. </param>
		/// <param name="timeFrame">the series item's time frame. </param>
		/// <param name="fValue">the value for the series item</param>
		/// <param name="valueScaleTimeUnit">the value scale unit</param>
		/// <param name="dbReader">Database row reader. If not null, it can be used to get
		/// some extra values, which are fetched with the SQL query but not required for
		/// the chart item.</param>
		/// <returns></returns>
		protected virtual void AddSeriesItem(string strSeriesID, TimeFrame timeFrame, double fValue, TimeInterval valueScaleTimeUnit, DbDataReader dbReader)
		{
			this.AddSeriesItem(strSeriesID, timeFrame, fValue, valueScaleTimeUnit);
		}
		
		/// <summary>
		/// add a series item to a chart series
		/// </summary>
		/// <param name="strSeriesID"> the ID of the chart series. </param>
		/// <param name="timeFrame">the series item's timeframe. </param>
		/// <param name="fValue">the value for the series item</param>
		/// <param name="valueScaleUnit">the value scale unit</param>
		/// <returns></returns>
		protected virtual void AddSeriesItem(string strSeriesID, TimeFrame timeFrame, double fValue, TimeInterval valueScaleUnit)
		{
			string strTooltip							= GetSeriesItemToolTip(strSeriesID, timeFrame, fValue, valueScaleUnit );

			// The result is not used, and the call has no effect on the label or tooltip.
			StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(valueScaleUnit);
			
			string strLabelText							= " ";
			// pie charts show the value with its percentage
			if (BusinessCaseBase.ChartType == ChartSeriesType.Pie)
			{
				strLabelText							= "#Y (#%)";
			}

			AddSeriesItem(strSeriesID, timeFrame, fValue, strLabelText, strTooltip);
		}

		/// <summary>
		/// add a series item to a chart series
		/// </summary>
		/// <param name="strSeriesID"> the ID of the chart series. </param>
		/// <param name="timeFrame">the series item's timeframe. </param>
		/// <param name="fYValue">the items yValue</param>
		/// <param name="strLabel">the series item's label</param>
		/// <param name="strTooltip">the series item's tooltip</param>
		/// <returns></returns>
		protected ChartSeriesItem AddSeriesItem(string strSeriesID, TimeFrame timeFrame, double fYValue, string strLabel, string strTooltip)
		{
			TimeSpan timeSpan							= timeFrame.End.Subtract(timeFrame.Start);
			// just add half of timespan
			DateTime dtTemp							= timeFrame.Start.Add(TimeSpan.FromSeconds(timeSpan.TotalSeconds/2));
			double			fXValue					= dtTemp.ToOADate();
			ChartSeriesItem chartSeriesItem			= new ChartSeriesItem();

			chartSeriesItem.ItemMap.ToolTip = strTooltip;
			chartSeriesItem.Label = strLabel;

			if (BusinessCaseBase.ChartType==ChartSeriesType.Pie)
			{
				// The pie total is never drawn as a slice. It only feeds the OTHERS calculation.
				if (strSeriesID==ID_SERIES_TOTAL)
					return null;

				chartSeriesItem.Appearance.FillStyle	= FillStyle.NoFill;

				chartSeriesItem.XValue				= 0;
				chartSeriesItem.YValue				= fYValue;

				string strName						=  BusinessCaseBase.PatternToText(BusinessCaseTextPattern.SeriesName, strSeriesID);
				chartSeriesItem.Name					= (new BaseConverter()).CutText(strName, MAX_TEXT_LENGTH_SERIES_ITEM);
				chartSeriesItem.LegendMap.ToolTip		= strName;
				
				// Slices are also kept by series id for the CSV export. A later item for the same
				// id replaces the earlier one.
				if (m_dictPieSeriesItems.ContainsKey(strSeriesID))
				{
					m_dictPieSeriesItems.Remove(strSeriesID);
				}
				m_dictPieSeriesItems.Add( strSeriesID, chartSeriesItem );

				// add chart item to chart series
				if (! m_dictChartSeries.ContainsKey(ID_SERIES_TOTAL))
					return null;

				// add item into series
				m_dictChartSeries[ID_SERIES_TOTAL].Items.Add(chartSeriesItem);

				return chartSeriesItem;
			}
			else 
			{
				if (!m_dictChartSeries.ContainsKey(strSeriesID))
					return null;

				if (BusinessCaseBase.ChartType==ChartSeriesType.Gantt)
				{
					// reset gantt values
					chartSeriesItem.YValue				= 0;
					chartSeriesItem.XValue				= 0;

					// swap x and y-base on gantt/bar orientation
					if (this.ChartDiagram.SeriesOrientation	== ChartSeriesOrientation.Vertical)
					{
						// Vertical Gantt stacks items that share an x position. Each one starts
						// where the previous one ended, so YValue2 is the running top.
						if (m_prevGanttSeriesItem != null && m_prevGanttSeriesItem.XValue == fXValue) chartSeriesItem.YValue = m_prevGanttSeriesItem.YValue2;
						chartSeriesItem.XValue				= fXValue;
						chartSeriesItem.YValue2				= chartSeriesItem.YValue+fYValue;
						fYValue								= chartSeriesItem.YValue2;
					}
					else
					{
						// In horizontal orientation the same stacking runs along x.
						if (m_prevGanttSeriesItem != null && m_prevGanttSeriesItem.YValue == fYValue) chartSeriesItem.XValue = m_prevGanttSeriesItem.XValue2;
						chartSeriesItem.YValue				= fYValue;
						chartSeriesItem.XValue2				= chartSeriesItem.XValue+fXValue;
						fXValue								= chartSeriesItem.XValue2;
					}

					m_prevGanttSeriesItem				= chartSeriesItem;
				}
				else
				{
					chartSeriesItem.XValue					= fXValue;
					chartSeriesItem.YValue					= fYValue;
				}

				// The first item sets both axis bounds. After that the bounds only widen. InitAxis
				// later sets the minimum to zero.
				if (fYValue < ChartDiagram.YAxis.MinValue || m_bInitAxisMinMaxValues)
					ChartDiagram.YAxis.MinValue			= fYValue;
				if (fYValue > ChartDiagram.YAxis.MaxValue || m_bInitAxisMinMaxValues)
					ChartDiagram.YAxis.MaxValue			= fYValue;

				m_bInitAxisMinMaxValues					= false;
				
				m_dictChartSeries[strSeriesID].Items.Add(chartSeriesItem);

				return chartSeriesItem;
			}
		}

		/// <summary>
		/// Creates a csv file with the content displayed in the statistic chart and 
		/// sends a request to the client to download the file
		/// </summary>
		protected void CreateAndBufferCSVContent(DrawReportResult drawResult)
		{
			if (!m_bExportToCSV || drawResult == null)
				return;

			bool unicodeExport						= ApplicationSettings.ExportCSVAsUnicode;
			// Unicode export uses tabs. Otherwise the list separator of the browser's first
			// accepted language is used, falling back to the server culture.
			string seperator						= unicodeExport ? "\t" : CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			
			if (!unicodeExport)
			{
				// If ExportCSVAsUnicode is disabled the user-browser language
				// code should be got from HTTP header
				if (Request.UserLanguages != null && Request.UserLanguages.Length > 0)
				{
					// HttpRequest.UserLanguages[0] contains the first and therefore best accepted 
					// user-language given by the HTTP header
					CultureInfo userCultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(Request.UserLanguages[0]);
	                
					// Cache the language separator string to scale the precision string
					seperator = userCultureInfo.TextInfo.ListSeparator;
				}
			}

			
			ReportDataExporter exporter = new ReportDataExporter()
			{
				CSVSeparator           = seperator,
				Report                 = BusinessCaseBase,
				TimeFrames             = drawResult.TimeFrames,
				ValueScaleTimeUnit     = drawResult.ValueScaleTimeUnit,
				Interval               = GetInterval()
			};
			string csvContent = "";

			List<string> filterValuesForExport = new List<string>();
			foreach(StatisticsFilterControl filter in FilterGroupControl.Filters.Values)
			{
				// fetch all filter-values for export
				if (filter.Visible)
				{
					if (filter is StatisticsItemsFilterControl)
					{
						List<string> setValues		= new List<string>();
						StatisticsItemsFilterControl apc	= filter as StatisticsItemsFilterControl;
						for ( int i=0; i<apc.FilterItems.ListCheckBoxes.Count; i++ )
						{
							if (apc.FilterItems.ListCheckBoxes[i].Checked && (apc.FilterItems.ListLabels.Count > i))
							{
								setValues.Add(apc.FilterItems.ListLabels[i].ToolTip.Trim());
							}
						}
						if (setValues.Count > 0)
						{
							StringBuilder sb		= new StringBuilder();
							for (int i=0; i<setValues.Count; i++)
							{
								if (i>0)
								{
									sb.Append(", ");
								}
								sb.Append("'");
								sb.Append(setValues[i]);
								sb.Append("'");
							}
							filterValuesForExport.Add(string.Format(Resources.StringTable.REPORT_FILTER_ITEMS_SELECTED, apc.FilterTitle.Trim(), sb.ToString()));
						}
					}
					else if (filter is StatisticsFreeTextFilterControl)
					{
						StatisticsFreeTextFilterControl apc = filter as StatisticsFreeTextFilterControl;
						if (apc.TextBox != null)
						{
							string strValueToSet			= apc.TextBox.Text.Trim();
							if (strValueToSet.Length > 0)
							{
								filterValuesForExport.Add(string.Format(Resources.StringTable.REPORT_FILTER_VALUE, apc.FilterTitle.Trim(), strValueToSet));
							}
						}
					}
				}
			}
			
			if (BusinessCaseBase.ChartType == ChartSeriesType.Pie)
			{
				csvContent				= exporter.PieReportToCSV(drawResult.PieSeriesItems, filterValuesForExport, DateTimeManager.GetDisplayTimeZoneString(true));
			}
			else
			{
				csvContent				= exporter.ReportToCSV(drawResult.ChartSeries, filterValuesForExport, DateTimeManager.GetDisplayTimeZoneString(true));
			}		
			
			// Store data for later export in buffer
			TimeFrame periode				= GetPeriode();
			string exportfileName			= BusinessCaseBase.GetTitleText() + "_" + periode.Start.ToShortDateString() +  "_" + periode.End.ToShortDateString() + "_";
			exportfileName		            += DateTime.UtcNow.Ticks.ToString() + ".csv";

			exportfileName					= IOHelper.MakeFileNameValid(exportfileName, '_');
			
			// The content is kept in the session so a later downloadCSV request can serve it
			// again.
			Session["SESSION_KEY_REPORTS_CSV_CONTENT"]  = csvContent;
			Session["SESSION_KEY_REPORTS_CSV_FILENAME"]	= exportfileName;

			// store the content into a file.
			string filePath						= WriteCSVContent();

			// only if a file has been created.
			if (!string.IsNullOrEmpty(filePath))
			{
				Response.ClearHeaders();
				Response.Clear();
				Response.ContentType			= "application/x-unknown";
				// Response.End inside the using ends the request with a ThreadAbortException. This
				// happens inside OnPreRender's catch blocks.
				Response.AddHeader("Content-Disposition", "attachment; filename=" + System.IO.Path.GetFileName(filePath));
				using (System.IO.StreamReader reader = new System.IO.StreamReader(Server.MapPath(filePath)))
				{
					string fileContent			= reader.ReadToEnd();
					Response.Write(fileContent);
					Response.End();
				}
			}
		}
		#region CSV Handling
		/// <summary>
		/// store the csv session into a file.
		/// </summary>
		/// <returns>the path to the written file.</returns>
		private string WriteCSVContent()
		{
			bool unicodeExport						= ApplicationSettings.ExportCSVAsUnicode;
			string filePath							= string.Empty;
			try
			{
				// Retrieve data from buffer
				string csvContent					= Session["SESSION_KEY_REPORTS_CSV_CONTENT"] as string;
				string exportfileName				= Session["SESSION_KEY_REPORTS_CSV_FILENAME"] as string;
				
				if (!string.IsNullOrEmpty(csvContent) && !string.IsNullOrEmpty(exportfileName))
				{
					// Save as file, the response can't be written because it consists of 2 server
					// operations: ajax and then non async fileschange-notification-controll
					string exportPath			= this.Page.Server.MapPath("~/Download");
					// The file name carries a UTC tick count, so two exports of the same report do
					// not overwrite each other.
					filePath					= exportPath + "/" + exportfileName; 
					
				    // remove deprecated export files
				    IOHelper.DeleteOldFiles(exportPath, 2);				

					using (System.IO.StreamWriter writer = new System.IO.StreamWriter(filePath))
					{
						writer.Write(csvContent);
					}

					// generate the file path.
					filePath		    			= this.Page.Request.ApplicationPath;
					if (!string.IsNullOrEmpty(filePath) && filePath[filePath.Length-1] != '/')
						filePath += "/";
					filePath						+= "Download/"  + exportfileName;
				}
			} 
			catch (Exception) 
			{
				filePath							= string.Empty;
			}

			return filePath;
		}

		/// <summary>
		/// load the stored csv text into the response
		/// </summary>
		private void ResponseCSVContent()
		{
			bool unicodeExport						= ApplicationSettings.ExportCSVAsUnicode;
			try
			{
				// Retrieve data from buffer
				string csvContent					= Session["SESSION_KEY_REPORTS_CSV_CONTENT"] as string;
				string exportfileName				= Session["SESSION_KEY_REPORTS_CSV_FILENAME"] as string;

				if (string.IsNullOrEmpty(csvContent) || string.IsNullOrEmpty(exportfileName))
					return;

				Response.Clear();
				using (System.IO.MemoryStream memStream	= new System.IO.MemoryStream())
				{
					if (unicodeExport)
					{
						byte[] data						= System.Text.Encoding.Unicode.GetBytes(csvContent);
						byte[] preamble					= System.Text.Encoding.Unicode.GetPreamble();
						memStream.Write(data,0,data.Length);
						memStream.Seek(0,System.IO.SeekOrigin.Begin);

						Response.ContentType			= string.Format("text/cvs;charset=UTF-16;filename=\"{0}\"", exportfileName);
						// Content-Length counts the byte-order mark too, because it is written
						// ahead of the data.
						Response.AddHeader("Content-Length", (memStream.Length + preamble.Length).ToString());
						Response.AddHeader("Content-Disposition", string.Format("attachment;filename=\"{0}\"", exportfileName));
						Response.Charset				= "utf-16";
						// The byte-order mark lets spreadsheet programs detect the encoding.
						Response.BinaryWrite(preamble);
						Response.BinaryWrite(memStream.ToArray());
						Response.End();
					}
					else
					{
						byte[] data						= System.Text.Encoding.UTF8.GetBytes(csvContent);
						byte[] preamble					= System.Text.Encoding.UTF8.GetPreamble();
						memStream.Write(data,0,data.Length);
						memStream.Seek(0,System.IO.SeekOrigin.Begin);

						Response.ContentType			= string.Format("text/cvs;charset=UTF-8;filename=\"{0}\"", exportfileName);
						Response.AddHeader("Content-Length", (memStream.Length + preamble.Length).ToString());
						Response.AddHeader("Content-Disposition", string.Format("attachment;filename=\"{0}\"", exportfileName));
						Response.Charset				= "utf-8";
						Response.BinaryWrite(preamble);
						Response.BinaryWrite(memStream.ToArray());
						Response.End();
					}
				}
			} 
			catch (Exception) {}
		}
		#endregion
	}
}
