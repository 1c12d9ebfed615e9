/*
 * Provides the shared base for the schedule control's pages. Derived pages implement
 * HandleWebRequest and ToWebControl, and this class supplies appearance settings, request access,
 * time conversion and database helpers. ScheduleType decides whether the database helpers use the
 * group-schedule tables or the escalation-schedule tables. ScheduleID is read lazily from the
 * request's id parameter and filters duty reads and counts. ToDatabaseTime turns display wall time
 * into database wall time before storage and ToDisplayTime reverses it; the display zone defaults
 * to the server's local zone and the database zone to UTC. The menu-button helpers and the
 * startup-script helper need the current request to be served by a Page, because the Page property
 * casts the current handler.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Database;
using Evtaria.Web.Helper;
using System.Data.Odbc;
using System.Collections.Generic;
using Evtaria.Web.UI.Controls.DropDownMenu;
using System.Drawing;
using Evtaria.Common.Unicode;
using Evtaria.Web.UI.Controls.ScheduleControl.Properties;
using Image = System.Web.UI.WebControls.Image;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
	/// <summary>
	/// Holds per-instance state only: colours, image URLs, skin ids, the cached schedule id,
	/// paging, schedule type and the two time zones all live in instance fields, so each page
	/// object carries its own copy.
	/// </summary>
	public abstract class WebPage
	{
		// ##################################################################
		// # CONST
		// ##################################################################
		public const string CSS_CLASS_PROPERTY_LABEL		= "labelPropDescription";
		public const string CSS_CLASS_PROPERTY_BIG_LABEL = "labelPropBigDescription";
		public const string CSS_CLASS_SUPER_PROPERTY_LABEL = "labelPropSuperDescription";
		public const string CSS_CLASS_PROPERTY_TD			= "TableCellLabel";
		public const string CSS_CLASS_DROPDOWN				= "dropdownbox";
		public const string CSS_CLASS_TEXTBOX				= "textbox";
		public const string CSS_CLASS_LISTBOX				= "listbox";
		public const string CSS_CLASS_CHECKBOX				= "Check";
		public const string CSS_CLASS_OVERVIEW_TABLE_HEADER = "TableHeader";
		public const string PROPERTY_APPENDIX				= ": ";
		public const string INDEXER_SEPARATOR				= "_";
		public const string ID_CHECKBOX_DELETE				= "chk_TableItem";
		public const int    FIELD_CELL_SPACING				= 7;

		// ##################################################################
		// # ATTRIBUTES
		// ##################################################################
		private Color m_colorLinkColorCalendar			= Color.Black;
		/// <summary>
		/// The default selection and today colours are given as RGB byte triples, and the setters
		/// below can replace them per page.
		/// </summary>
		private Color m_SelectedDayBackColor			= Color.FromArgb(0x21, 0x93, 0xff);
		private Color m_TodayDayForeColor				= Color.FromArgb(0x25, 0x6c, 0xf9);
		private Color m_colorHighlightAccount			= Color.FromArgb(0xd1, 0xdc, 0xef);
		private bool  m_bIncludeDescriptionHeaderStyleSheet = true;
		private string m_strCalendarSkinId				= "";
		private bool  m_bIncludeDefaultStyleSheet		= true;
		/// <summary>
		/// Every image URL field is resolved through WebResourceHelper when the page object is
		/// constructed, so each new instance asks for all these resource URLs once, and the
		/// ImageUrl properties can override them afterwards.
		/// </summary>
		private string m_strImageUrlHeaderBackground	= WebResourceHelper.GetInstance().GetWebResourceUrl("images.header_background.gif");
		private string m_strImageUrlClose				= WebResourceHelper.GetInstance().GetWebResourceUrl("images.close.gif");
		private string m_strImageUrlSave				= WebResourceHelper.GetInstance().GetWebResourceUrl("images.save.gif");
		/// <summary>
		/// SaveAs starts with the same resource as Save; only a call to its setter makes the two
		/// differ.
		/// </summary>
		private string m_strImageUrlSaveAs				= WebResourceHelper.GetInstance().GetWebResourceUrl("images.save.gif");
		private string m_strImageUrlHandpoint			= WebResourceHelper.GetInstance().GetWebResourceUrl("images.hand_point2.gif");
		private string m_strImageUrlEdit				= WebResourceHelper.GetInstance().GetWebResourceUrl("images.edit.gif");
		private string m_strImageUrlActive				= WebResourceHelper.GetInstance().GetWebResourceUrl("images.lightbulb_on.gif");
		private string m_strImageUrlInactive			= WebResourceHelper.GetInstance().GetWebResourceUrl("images.lightbulb_off.gif");
        private string m_strImageUrlRemoveAccountsFromSchedule = WebResourceHelper.GetInstance().GetWebResourceUrl("images.team_delete.gif");
        private string m_strImageUrlScheduleByShiftWork = WebResourceHelper.GetInstance().GetWebResourceUrl("images.ScheduleRotation.gif");
        private string m_strImageUrlScheduleByTimespan = WebResourceHelper.GetInstance().GetWebResourceUrl("images.ScheduleTimeSpan.gif");
        private string m_strImageUrlScheduleByTimeblock = WebResourceHelper.GetInstance().GetWebResourceUrl("images.ScheduleTimeBlock.gif");
        private string m_strImageUrlDeleteSelectedDuty = WebResourceHelper.GetInstance().GetWebResourceUrl("images.DutyDeleteSelected.gif");
        private string m_strImageUrlDeleteSchedule = WebResourceHelper.GetInstance().GetWebResourceUrl("images.ScheduleClear.gif");
        private string m_strImageUrlCopyFill = WebResourceHelper.GetInstance().GetWebResourceUrl("images.CopyFill.gif");
        private string m_strImageUrlManageHolidays = WebResourceHelper.GetInstance().GetWebResourceUrl("images.holiday.gif");
        private string m_strImageUrlScheduleGroup = WebResourceHelper.GetInstance().GetWebResourceUrl("images.users3.gif");
        private string m_strImageUrlScheduleEscalationChain = WebResourceHelper.GetInstance().GetWebResourceUrl("images.team.png");
		private string m_strMenuSkinID					= "";
        /// <summary>
        /// The add and delete holiday images have no built-in resource and stay empty until a
        /// caller sets them.
        /// </summary>
        private string m_strImageUrlAddHoliday = "";
        private string m_strImageUrlDeleteHoliday = "";
		/// <summary>
		/// A value of -1 marks the id as not yet known; the ScheduleID getter replaces it with the
		/// request's id parameter on first read.
		/// </summary>
		private int m_nScheduleID = -1;
		/// <summary>
		/// One paging object per page instance, exposed read-only through Paging, so derived pages
		/// change its state rather than replace it.
		/// </summary>
		private DataPaging m_Paging						= new DataPaging();
		/// <summary>
		/// ScheduleType selects the tables for the database helpers. GroupSchedule uses the group
		/// tables. On insert, every other value uses the escalation tables. On read, only
		/// EscSchedule is read, and any other value returns no rows. In the existence check, any
		/// other value throws.
		/// </summary>
		private ScheduleControl.ScheduleTypes m_ScheduleType;
		private string m_strSelectedAccountClass		= String.Empty;

        // this time zone should be used to display a time in the UI
        public TimeZoneInfo m_timeZoneDisplay = null;

        // this time zone should be used to save all times in the database
        public TimeZoneInfo m_timeZoneDatabase = null;
		// ##################################################################
		// # ABSTRACT METHODS
		// ##################################################################
		public abstract bool HandleWebRequest();
		/// <summary>
		/// These two abstract members are what a derived page must supply; everything else in the
		/// class is shared support that they can call.
		/// </summary>
		public abstract System.Web.UI.Control ToWebControl();
        
        // ###################################################################
        // # PROPERTIES
        // ###################################################################
        internal ScheduleControl ParentScheduleControl { get; set; }
		public Color LinkColorCalendar
		{
			get { return m_colorLinkColorCalendar; }
			set { m_colorLinkColorCalendar = value; }
		}

		public Color SelectedDayBackColor
		{
			get { return m_SelectedDayBackColor; }
			set { m_SelectedDayBackColor = value; }
		}

		public Color TodayDayForeColor
		{
			get { return m_TodayDayForeColor; }
			set { m_TodayDayForeColor = value; }
		}

		public Color HighlightAccount
		{
			get { return m_colorHighlightAccount; }
			set { m_colorHighlightAccount = value; }
		}
		
		public bool IncludeDefaultStyleSheet
		{
			get { return m_bIncludeDefaultStyleSheet; }
			set { m_bIncludeDefaultStyleSheet = value; }
		}
		
		public string ImageUrlHeaderBackground
		{
			get { return m_strImageUrlHeaderBackground; }
			set { m_strImageUrlHeaderBackground = value; }
		}
		
		public string ImageUrlClose
		{
			get { return m_strImageUrlClose; }
			set { m_strImageUrlClose = value; }
		}

        public string ImageUrlSave
		{
			get { return m_strImageUrlSave; }
			set { m_strImageUrlSave = value; }
		}

        public string ImageUrlSaveAs
        {
            get { return m_strImageUrlSaveAs; }
            set { m_strImageUrlSaveAs = value; }
        }

		public string ImageUrlHandpoint
		{
			get { return m_strImageUrlHandpoint; }
			set { m_strImageUrlHandpoint = value; }
		}

        public string ImageUrlEdit
        {
            get { return m_strImageUrlEdit; }
            set { m_strImageUrlEdit = value; }
        }

		public string ImageUrlActive
		{
			get { return m_strImageUrlActive; }
			set { m_strImageUrlActive = value; }
		}

		public string ImageUrlInactive
		{
			get { return m_strImageUrlInactive; }
			set { m_strImageUrlInactive = value; }
		}

		public string ImageUrlRemoveAccountsFromSchedule
		{
			get { return m_strImageUrlRemoveAccountsFromSchedule; }
			set { m_strImageUrlRemoveAccountsFromSchedule = value; }
		}

		public string ImageUrlScheduleByShiftWork
		{
			get { return m_strImageUrlScheduleByShiftWork; }
			set { m_strImageUrlScheduleByShiftWork = value; }
		}

		public string ImageUrlScheduleByTimespan
		{
			get { return m_strImageUrlScheduleByTimespan; }
			set { m_strImageUrlScheduleByTimespan = value; }
		}

		public string ImageUrlScheduleByTimeblock
		{
			get { return m_strImageUrlScheduleByTimeblock; }
			set { m_strImageUrlScheduleByTimeblock = value; }
		}

		public string ImageUrlDeleteSelectedDuty
		{
			get { return m_strImageUrlDeleteSelectedDuty; }
			set { m_strImageUrlDeleteSelectedDuty = value; }
		}

		public string ImageUrlDeleteSchedule
		{
			get { return m_strImageUrlDeleteSchedule; }
			set { m_strImageUrlDeleteSchedule = value; }
		}

		public string ImageUrlCopyFill
		{
			get { return m_strImageUrlCopyFill; }
			set { m_strImageUrlCopyFill = value; }
		}

		public string ImageUrlManageHolidays
		{
			get { return m_strImageUrlManageHolidays; }
			set { m_strImageUrlManageHolidays = value; }
		}

		public string ImageUrlScheduleGroup
		{
			get { return m_strImageUrlScheduleGroup; }
			set { m_strImageUrlScheduleGroup = value; }
		}

		public string ImageUrlScheduleEscalationChain
		{
			get { return m_strImageUrlScheduleEscalationChain; }
			set { m_strImageUrlScheduleEscalationChain = value; }
		}

		public string MenuSkinID
		{
			get { return m_strMenuSkinID; }
			set { m_strMenuSkinID = value; }
		}

        public string ImageUrlAddHoliday
        {
            get { return m_strImageUrlAddHoliday; }
            set { m_strImageUrlAddHoliday = value; }
        }

        public string ImageUrlDeleteHoliday
        {
            get { return m_strImageUrlDeleteHoliday; }
            set { m_strImageUrlDeleteHoliday = value; }
        }

        /// <summary>
        /// Casts the current HTTP handler to Page, so this property and the skin-applying helpers
        /// below throw InvalidCastException when the request is handled by something other than a
        /// System.Web.UI.Page.
        /// </summary>
        protected System.Web.UI.Page Page 
		{ 
			get { return (System.Web.UI.Page)HttpContext.Current.Handler; } 
		}

		/// <summary>
		/// Reads the request from HttpContext.Current on every access rather than storing it, so it
		/// always reflects the request context current at the time of the call.
		/// </summary>
		protected HttpRequest Request
		{
			get { return System.Web.HttpContext.Current.Request; }
		}

		protected StateBag ViewState 
		{
            // The view state of the schedule control created last; null before any was created.
            get { return ScheduleControl.ViewState; }
		}

		public bool IncludeDescriptionHeaderStyleSheet
		{
			get { return m_bIncludeDescriptionHeaderStyleSheet; }
			set { m_bIncludeDescriptionHeaderStyleSheet = value; }
		}

		public string CalendarSkinId
		{
			get { return m_strCalendarSkinId; }
			set { m_strCalendarSkinId = value; }
		}

		/// <summary>
		/// While the field is -1, each read asks WebIOHelper for the request's id parameter and
		/// caches the answer; any other stored value is returned without touching the request. If
		/// the helper itself yields -1, the lookup repeats on the next read, and setting -1 forces
		/// a fresh lookup.
		/// </summary>
		public int ScheduleID
		{
			get 
			{
				if(m_nScheduleID == -1)
				{
					m_nScheduleID = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.id);
				}

				return m_nScheduleID;
			}

			set { m_nScheduleID = value; }
		}
	
		protected DataPaging Paging
		{
			get 
			{
				return m_Paging;
			}
		}

		public ScheduleControl.ScheduleTypes ScheduleType
		{
			get { return m_ScheduleType; }
			set { m_ScheduleType = value; }
		}
		
		public string SelectedAccountClass
		{
			get { return m_strSelectedAccountClass; }
			set { m_strSelectedAccountClass = value; }
		}

        /// <summary>
        /// Falls back to the server's local zone when no display zone was set or it was set to
        /// null; the fallback is then cached in the field.
        /// </summary>
        public TimeZoneInfo TimeZoneDisplay
        {
            get
            {
                if(null == m_timeZoneDisplay)
                {
                    m_timeZoneDisplay = TimeZoneInfo.Local;
                }

                return m_timeZoneDisplay;
            }
            set
            {
                m_timeZoneDisplay = value;
            }
        }


        /// <summary>
        /// Falls back to UTC when no database zone was set or it was set to null, and caches that
        /// fallback like the display zone getter does.
        /// </summary>
        public TimeZoneInfo TimeZoneDatabase
        {
            get
            {
                if (null == m_timeZoneDatabase)
                {
                    m_timeZoneDatabase = TimeZoneInfo.Utc;
                }

                return m_timeZoneDatabase;
            }
            set
            {
                m_timeZoneDatabase = value;
            }
        }

        /// <summary>
        /// The nullable overloads pass null through unchanged and otherwise delegate to the
        /// matching non-nullable conversion.
        /// </summary>
        public DateTime? ToDisplayTime(DateTime? dtSource)
        {
            if (!dtSource.HasValue)
            {
                return null;
            }
            
            return ToDisplayTime(dtSource.Value);
        }

        /// <summary>
        /// Reads dtSource as wall-clock time in the database zone and returns the same instant as
        /// wall-clock time in the display zone. For example, with the database zone at UTC and a
        /// display zone at UTC+02:00, 10:00 becomes 12:00.
        /// </summary>
        public DateTime ToDisplayTime(DateTime dtSource)
        {
            return ConvertTime(dtSource, TimeZoneDatabase, TimeZoneDisplay);
        }
        
        public DateTimeOffset? ToDisplayTime(DateTimeOffset? dtSource)
        {
            if (!dtSource.HasValue)
            {
                return null;
            }

            return ToDisplayTime(dtSource.Value);
        }

        public DateTimeOffset ToDisplayTime(DateTimeOffset dtSource)
        {
            // The instant is converted to the display zone, and the resulting offset is the
            // zone's actual offset at that instant, including daylight saving.
            return TimeZoneInfo.ConvertTime(dtSource, TimeZoneDisplay);
        }

        public DateTime? ToDatabaseTime(DateTime? dtSource)
        {
            if (!dtSource.HasValue)
            {
                return null;
            }

            return ToDatabaseTime(dtSource.Value);
        }

        /// <summary>
        /// The reverse of the DateTime overload of ToDisplayTime: dtSource is display-zone wall
        /// time. A wall time that does not exist in the display zone makes the conversion throw
        /// ArgumentException, and the ToNext and ToPrev helpers below rely on that exception.
        /// </summary>
        public DateTime ToDatabaseTime(DateTime dtSource)
        {
            return ConvertTime(dtSource, TimeZoneDisplay, TimeZoneDatabase);
        }

        
        public DateTimeOffset? ToDatabaseTime(DateTimeOffset? dtSource)
        {
            if (!dtSource.HasValue)
            {
                return null;
            }

            return ToDatabaseTime(dtSource.Value);
        }

        /// <summary>
        /// Only UtcDateTime of the input is used, so its own offset never affects the result. For
        /// example, 10:00Z with a database zone whose base offset is +01:00 and no daylight saving
        /// at that instant gives 11:00 tagged +01:00.
        /// </summary>
        public DateTimeOffset ToDatabaseTime(DateTimeOffset dtSource)
        {
            // Unlike ToDisplayTime, the offset attached is always
            // TimeZoneDatabase.BaseUtcOffset, even when daylight saving is in effect at that
            // instant.
            return new DateTimeOffset(ConvertTime(dtSource.UtcDateTime, TimeZoneInfo.Utc, TimeZoneDatabase), TimeZoneDatabase.BaseUtcOffset);
        }

        /// <summary>
        /// Tries dtSource first, then dtSource plus one step, plus two steps and so on, and returns
        /// the first value that converts to database time. Any ArgumentException counts as a miss,
        /// and after nMaxSteps extra attempts (nMaxSteps + 1 in total) the last one is rethrown.
        /// Example: 15-minute steps from 02:30 in a display zone that skips 02:00 to 03:00 fail at
        /// 02:30 and 02:45 and return the conversion of 03:00.
        /// </summary>
        public DateTime ToNextValidDatabaseTime(DateTime dtSource, TimeSpan tsStepSize, int nMaxSteps)
        {
            int nStepNo = 0;
            while(true)
            {
                try
                {
                    // The shift is recomputed as step number times step length in seconds, so each
                    // attempt is measured from dtSource itself rather than from the previous
                    // attempt.
                    return ToDatabaseTime(dtSource.Add(TimeSpan.FromSeconds(tsStepSize.TotalSeconds * nStepNo)));
                }
                catch (ArgumentException)
                {
                    if (nStepNo >= nMaxSteps)
                    {
                        throw;
                    }
                }

                nStepNo++;
            }
        }

        /// <summary>
        /// Walks backwards the same way ToNextValidDatabaseTime walks forwards. From 02:30 with
        /// 15-minute steps in the same skipped hour it tries 02:30, 02:15 and 02:00 and returns the
        /// conversion of 01:45.
        /// </summary>
        public DateTime ToPrevValidDatabaseTime(DateTime dtSource, TimeSpan tsStepSize, int nMaxSteps)
        {
            int nStepNo = 0;
            while (true)
            {
                try
                {
                    return ToDatabaseTime(dtSource.Subtract(TimeSpan.FromSeconds(tsStepSize.TotalSeconds * nStepNo)));
                }
                catch (ArgumentException)
                {
                    if (nStepNo >= nMaxSteps)
                    {
                        throw;
                    }
                }

                nStepNo++;
            }
        }

        /// <summary>
        /// Looks both zones up by Id in the system's time-zone registry, so a custom TimeZoneInfo
        /// whose Id the system does not know throws TimeZoneNotFoundException. dtSource must exist
        /// in the source zone and its Kind must agree with that zone, or ArgumentException follows.
        /// </summary>
        private static DateTime ConvertTime(DateTime dtSource, TimeZoneInfo infoSource, TimeZoneInfo infoDestination)
        {
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dtSource, infoSource.Id, infoDestination.Id);
        }
		

		// ##################################################################
		// # PUBLIC METHODS
		// ##################################################################
		// ------------------------------------------------------------------
		// takes the posted values and saves them to the psotVar variable 
		// of the page
		// ------------------------------------------------------------------
		public virtual void SavePostedValues()
		{

		}

		// ------------------------------------------------------------------
		// GetSaveAndCloseButtonPost
		// ------------------------------------------------------------------
		protected System.Web.UI.Control GetSaveAndCloseButtonPost(string strID)
		{
			// Builds a right-aligned menu with two entries: save-and-close, built with strID, and
			// cancel, whose link closes the browser window through script. The stylesheet paths
			// are relative to the folder of the current page URL.
			string strUrlSave = ImageUrlSave;
			string strUrlClose = ImageUrlClose;

			DDMenuControl menu = new DDMenuControl(false);
			menu.CssID = "menuMessagebox";
			menu.StyleSheetMain = "../styles/ddmenuMessagebox.css";
			menu.StyleSheetIE = "../styles/ddmenuPageIE.css";
			menu.StyleSheetNonIE = "../styles/ddmenuPageNonIE.css";

			menu.Align = DDMenuControl.MenuAlign.Right;
			// The skin is applied only when MenuSkinID is set; an empty skin id leaves the menu
			// with the stylesheets assigned above.
			if (!string.IsNullOrEmpty(MenuSkinID))
			{
				menu.SkinID = MenuSkinID;
				menu.ApplyStyleSheetSkin(Page);
			}

			menu.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_SAVE_AND_CLOSE, 
				strUrlSave, strID, true));
			
			menu.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_CANCEL, 
				"JavaScript:window.close();", 
				strUrlClose));
			
			return menu;
		}

		// ------------------------------------------------------------------
		// GetSaveButton
		// ------------------------------------------------------------------
		protected System.Web.UI.Control GetSaveButton(string strUrl)
		{
			string strImageUrl = ImageUrlSave;

			// The fixed 68px wrapper gives the single-item menu a constant width; GetCloseButton
			// uses the same width and adds 5px of left padding.
			HtmlGenericControl div = new HtmlGenericControl("div");
			div.Style.Add(HtmlTextWriterStyle.Width, "68px");

			DDMenuControl menu = new DDMenuControl(false);
			if (!string.IsNullOrEmpty(MenuSkinID))
			{
				menu.SkinID = MenuSkinID;
				menu.ApplyStyleSheetSkin(Page);
			}

			menu.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_SAVE, strUrl, strImageUrl));
			div.Controls.Add(menu);

			return div;
		}

		// ------------------------------------------------------------------
		// GetCloseButton
		// ------------------------------------------------------------------
		protected System.Web.UI.Control GetCloseButton(string strUrl)
		{
			string strImageUrl = ImageUrlClose;

			HtmlGenericControl div = new HtmlGenericControl("div");
			div.Style.Add(HtmlTextWriterStyle.Width, "68px");
			div.Style.Add(HtmlTextWriterStyle.PaddingLeft, "5px");

			DDMenuControl menu = new DDMenuControl(false);
			if (!string.IsNullOrEmpty(MenuSkinID))
			{
				menu.SkinID = MenuSkinID;
				menu.ApplyStyleSheetSkin(Page);
			}

			menu.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_CLOSE, strUrl, strImageUrl));
			div.Controls.Add(menu);

			return div;
		}

		// ------------------------------------------------------------------
		// DatabaseInsertDudyTimes
		// ------------------------------------------------------------------
		protected bool DatabaseInsertDudyTimes(DutyAccount[] arrayDutyAccounts)
		{
			// String.Format fills in the table name and the two id column names for {0} to {2},
			// while the question marks remain positional ODBC parameters.
			string strSql = "INSERT INTO {0} ({1}, {2}, ACTIVE, RELATIONBEGIN, RELATIONEND) VALUES (?, ?, ?, ?, ?)";
			
			string strIDFieldAccount = "";
			string strIDFieldSchedule = "";
			
			// GroupSchedule writes to MMGROUPSCHEDULES, and every other ScheduleType, not only
			// EscSchedule, writes to MMESCSCHEDULES.
			if(ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
			{
				strIDFieldAccount  = "GROUPID";
				strIDFieldSchedule = "SGROUPID";
				strSql = String.Format(strSql, "MMGROUPSCHEDULES", strIDFieldAccount, strIDFieldSchedule);
			}
			else
			{
				strIDFieldAccount  = "ESCGROUPID";
				strIDFieldSchedule = "ESCSGROUPID";
				strSql = String.Format(strSql, "MMESCSCHEDULES", strIDFieldAccount, strIDFieldSchedule);
			}


			DatabaseHelper databaseHelper = new DatabaseHelper();
            databaseHelper.ConnectionString = Settings.Default.MMXSPConnectionString;

			// Builds one command per duty and passes them all to ExecuteTransaction together; the
			// method returns whatever that helper reports.
			List<OdbcCommand> listOdbcCommand = new List<OdbcCommand>();

			foreach(DutyAccount dutyCurrent in arrayDutyAccounts)
			{
				OdbcCommand cmd = new OdbcCommand();
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = strSql;
				// With ODBC the parameter names are only labels and values bind to the question
				// marks by position, so these five Add calls must stay in the column order of the
				// INSERT statement.
				cmd.Parameters.Add(new OdbcParameter(strIDFieldAccount,  OdbcType.Int,      0, 
					ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, dutyCurrent.IDAccount));
				cmd.Parameters.Add(new OdbcParameter(strIDFieldSchedule, OdbcType.Int,      0, 
					ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, dutyCurrent.IDSchedule));
				cmd.Parameters.Add(new OdbcParameter("ACTIVE",            OdbcType.Int,     0, 
					ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, dutyCurrent.IsDutyActive));
				cmd.Parameters.Add(new OdbcParameter("RELATIONBEGIN",     OdbcType.DateTime,0, 
					ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, dutyCurrent.DutyStart));
				cmd.Parameters.Add(new OdbcParameter("RELATIONEND",       OdbcType.DateTime,0, 
					ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, dutyCurrent.DutyEnd));

				listOdbcCommand.Add(cmd);
			}

			return databaseHelper.ExecuteTransaction(listOdbcCommand.ToArray());
		}

		// ------------------------------------------------------------------
		// DatabaseReadDutyAccounts
		// ------------------------------------------------------------------
		protected List<DutyAccount> DatabaseReadDutyAccounts(DateTime dtMinDutyStart, DateTime dtMaxDutyEnd)
		{
			// Only GroupSchedule and EscSchedule are read, and any other ScheduleType returns an
			// empty list. Rows are filtered by ScheduleID, so reading that property here may pull
			// the id from the request.
			List<DutyAccount> listDutyAccounts = new List<DutyAccount>();

			if (ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
			{
				DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter sqlGroupSchedules = new DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter();
				foreach (DataRow rowCurrent in sqlGroupSchedules.GetGroupDutyByRange(dtMinDutyStart, dtMaxDutyEnd, ScheduleID).Rows)
				{
					DutyAccount dutyAccount     = new DutyAccount();
					// Each column goes through ToString and is parsed back. DateTime.Parse
					// therefore reads text produced under the current culture, and a database null
					// becomes an empty string that Int32.Parse or DateTime.Parse rejects with
					// FormatException.
					dutyAccount.IDDuty          = Int32.Parse(rowCurrent["ID"].ToString());
					dutyAccount.IDSchedule      = Int32.Parse(rowCurrent["SGROUPID"].ToString());
					dutyAccount.IDAccount       = Int32.Parse(rowCurrent["GROUPID"].ToString());
					// ACTIVE counts as active only when its text is exactly "1"; any other text,
					// including "0" or an empty string, gives false.
					dutyAccount.IsDutyActive    = (rowCurrent["ACTIVE"].ToString().Equals("1"));
					dutyAccount.DutyStart       = DateTime.Parse(rowCurrent["RELATIONBEGIN"].ToString());
					dutyAccount.DutyEnd         = DateTime.Parse(rowCurrent["RELATIONEND"].ToString());
					dutyAccount.AccountName     = rowCurrent["GROUPNAME"].ToString();
					dutyAccount.AccountDescription = rowCurrent["DESCRIPTION"].ToString();
					dutyAccount.IsAccountActive = (rowCurrent["GROUPACTIVE"].ToString().Equals("1"));
					dutyAccount.Type            = ScheduleControl.ScheduleTypes.GroupSchedule;

					listDutyAccounts.Add(dutyAccount);
				}
			}
			else if (ScheduleType == ScheduleControl.ScheduleTypes.EscSchedule)
			{
				DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter sqlEscSchedules = new DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter();
				foreach (DataRow rowCurrent in sqlEscSchedules.GetEscDutyByRange(dtMinDutyStart, dtMaxDutyEnd, ScheduleID).Rows)
				{
					DutyAccount dutyAccount     = new DutyAccount();
					dutyAccount.IDDuty          = Int32.Parse(rowCurrent["ID"].ToString());
					dutyAccount.IDSchedule      = Int32.Parse(rowCurrent["ESCSGROUPID"].ToString());
					dutyAccount.IDAccount       = Int32.Parse(rowCurrent["ESCGROUPID"].ToString());
					dutyAccount.IsDutyActive    = (rowCurrent["ACTIVE"].ToString().Equals("1"));
					dutyAccount.DutyStart       = DateTime.Parse(rowCurrent["RELATIONBEGIN"].ToString());
					dutyAccount.DutyEnd         = DateTime.Parse(rowCurrent["RELATIONEND"].ToString());
					dutyAccount.AccountName     = rowCurrent["ESCGROUP"].ToString();
					dutyAccount.AccountDescription = rowCurrent["DESCRIPTION"].ToString();
					dutyAccount.IsAccountActive = (rowCurrent["GROUPACTIVE"].ToString().Equals("1"));
					// Escalation rows are tagged EscSchedule. Code that branches on
					// DutyAccount.Type, such as GetAccountImage, treats them as escalation chains.
					dutyAccount.Type            = ScheduleControl.ScheduleTypes.EscSchedule;

					listDutyAccounts.Add(dutyAccount);		
				}
			}

			return listDutyAccounts;
		}

		// ------------------------------------------------------------------
		// GetAccountImage
		// ------------------------------------------------------------------
		protected Image GetAccountImage(Account account)
		{
			// Accounts whose Type is neither GroupSchedule nor EscSchedule get an Image with
			// neither a URL nor a tooltip.
			Image imgRes = new Image();
				
			if(account.Type == ScheduleControl.ScheduleTypes.GroupSchedule)
			{
				imgRes.ImageUrl = ImageUrlScheduleGroup;
				imgRes.ToolTip  = Resources.ACCOUNT_TYPE_GROUP;
					
			}
			else if(account.Type == ScheduleControl.ScheduleTypes.EscSchedule)
			{			
				imgRes.ImageUrl = ImageUrlScheduleEscalationChain;
				imgRes.ToolTip  = Resources.ACCOUNT_TYPE_ESC;
			}

			return imgRes;
		}

		// ------------------------------------------------------------------
		// DatabaseIsAnyDutyAlreadyPresent
		// ------------------------------------------------------------------
		protected bool DatabaseIsAnyDutyAlreadyPresent(DutyAccount[] arrayDutyAccounts)
		{
			DutyAccount dutyStart = null;
			DutyAccount dutyEnd   = null;

			// The helper sets dutyStart and dutyEnd from the array, and the count query then
			// covers dutyStart.DutyStart to dutyEnd.DutyEnd for the current ScheduleID.
			DutyAccount.DetermineStartAndEndAccount(arrayDutyAccounts, ref dutyStart, ref dutyEnd);

			// nCount stays null when ScheduleType is neither group nor escalation, or when the
			// adapter yields no value. Both cases raise DatabaseReadFailed instead of returning
			// false.
			int? nCount = null;
			if (ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
			{
				DataSetSchedulesTableAdapters.DUTYCOUNTSTableAdapter sql = new DataSetSchedulesTableAdapters.DUTYCOUNTSTableAdapter();
				nCount = sql.GetExistingGroupDutyCountInRange(dutyStart.DutyStart, dutyEnd.DutyEnd, ScheduleID);
			}
			else if (ScheduleType == ScheduleControl.ScheduleTypes.EscSchedule)
			{
				DataSetSchedulesTableAdapters.DUTYCOUNTSTableAdapter sql = new DataSetSchedulesTableAdapters.DUTYCOUNTSTableAdapter();
				nCount = sql.GetExistingEscDutyCountInRange(dutyStart.DutyStart, dutyEnd.DutyEnd, ScheduleID);
			}
			if (!nCount.HasValue)
			{
				throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);
			}
			if (nCount > 0)
			{
				return true;
			}

			return false;
		}

		// ------------------------------------------------------------------
		// DatabaseReadHolidays
		// ------------------------------------------------------------------
		protected List<Holiday> DatabaseReadHolidays(DateTime dtMinDutyStart, DateTime dtMaxDutyEnd)
		{
			DataSetSchedules.MMHOLIDAYSDataTable table = null;

			// The range is passed to the query twice; the adapter's query decides which rows come
			// back, and every non-permanent row it returns is kept as is.
			DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter sql = new DataSetSchedulesTableAdapters.MMHOLIDAYSTableAdapter();
				table = sql.GetHolidaysInRange(dtMinDutyStart, dtMaxDutyEnd, dtMinDutyStart, dtMaxDutyEnd);
			
			DateTimeHelper dtHelper = new DateTimeHelper();
			List<Holiday> listHolidays = new List<Holiday>();
			foreach (DataSetSchedules.MMHOLIDAYSRow rowCurrent in table.Rows)
			{
				Holiday holiday     = new Holiday();
				holiday.ID          = rowCurrent.ID;
				holiday.Name        = rowCurrent.NAME;
				holiday.Description = rowCurrent.DESCRIPTION;
				// ACTIVE and PERMANENT map to true only for the value 1.
				holiday.IsActive    = rowCurrent.ACTIVE.Equals(1);
				holiday.HolidayBegin= rowCurrent.HOLIDAYBEGIN;
				holiday.HolidayEnd  = rowCurrent.HOLIDAYEND;
				holiday.IsPermanent = rowCurrent.PERMANENT.Equals(1);

				// Permanent holidays repeat every year, so their month and day are moved into each
				// year the range touches and tested there. The holiday is added once, on the first
				// year that matches.
				if (!holiday.IsPermanent)
				{
					// Holidays which intersection met
					listHolidays.Add(holiday);
				}
				else if (holiday.IsPermanent)
				{
					// Find permanent holidays which intersection met
					for (DateTime dtYears = dtMinDutyStart.Date; dtYears.Year <= dtMaxDutyEnd.Year; dtYears = dtYears.AddYears(1))
					{
						// Example: for a range from 20 December of year Y to 10 January of Y+1 and
						// a permanent holiday on 1 January, the projection into year Y lies before
						// the range and fails all three tests. The projection into Y+1 falls
						// inside the range, so the holiday is added and the loop stops.
						DateTime dtPermanentHolidayBegin = new DateTime(dtYears.Year, holiday.HolidayBegin.Month, holiday.HolidayBegin.Day);
						DateTime dtPermanentHolidayEnd   = new DateTime(dtYears.Year, holiday.HolidayEnd.Month,   holiday.HolidayEnd.Day);

						// line before duty begin within a permanent  holiday
						if (((dtPermanentHolidayBegin >= dtMinDutyStart) && (dtPermanentHolidayBegin <= dtMaxDutyEnd)) ||
							// line after duty end within a permanent holiday
							((dtPermanentHolidayEnd >= dtMinDutyStart) && (dtPermanentHolidayEnd <= dtMaxDutyEnd)) ||
							// permanent holiday covering the whole range
							((dtPermanentHolidayBegin <= dtMinDutyStart) && (dtPermanentHolidayEnd >= dtMaxDutyEnd)))
						{
							listHolidays.Add(holiday);
							break;
						}
					}
				}
			}

			return listHolidays;
		}

		// ------------------------------------------------------------------
		// GetStyleAttributeOfTableHeader
		// ------------------------------------------------------------------
		public static string GetStyleAttributeOfTableHeader(string strHeight)
		{
            // Uses the fixed header resource rather than the ImageUrlHeaderBackground property,
            // which this static method cannot reach. For example, strHeight "20px" yields the
            // background-image url, then background-repeat: repeat-x;height: 20px;padding-left:
            // 9px; and an empty string drops only the height part.
            const string strAttribute = @"images.header_background.gif";
            string strImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl(strAttribute);
			
			string strBackgroundImage = string.Format("background-image: url('{0}');", strImageUrl);
		    strBackgroundImage += "background-repeat: repeat-x;";
			
			// A null strHeight throws NullReferenceException here, because its Length is read
			// directly.
			if(strHeight.Length > 0)
			{
				strBackgroundImage += string.Format("height: {0};", strHeight);
			}
			strBackgroundImage += "padding-left: 9px;";
			
			return strBackgroundImage;
		}

		// ------------------------------------------------------------------
		// GetHyperlinkUserSelection
		// ------------------------------------------------------------------
		public static string GetHyperlinkUserSelection()
		{
			// The page-navigation parameter is wrapped in a list, and that list becomes the single
			// element of the object array passed to GetCompiledRequestUrl for the
			// "ShowUserSelection" target.
			List<RequestParam> listParams = new List<RequestParam>();
			
			listParams.Add(new RequestParam(RequestParam.ReqParams.PageNavigation, "ScheduleControl"));
			
			List<object> listRequestParams= new List<object>();
			listRequestParams.Add(listParams);

			return WebIOHelper.GetInstance().GetCompiledRequestUrl("ShowUserSelection", listRequestParams.ToArray());
		}

		// ------------------------------------------------------------------
		// GetClearPixelImage()
		// ------------------------------------------------------------------
		public static Image GetClearPixelImage()
		{
			// Returns a new Image on every call, so each caller can add it to its own control
			// tree.
			return new Image() { ImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl("images.24x24_clear.gif") };
		}

		// ------------------------------------------------------------------
		// GetHolidayByDateTime()
		// ------------------------------------------------------------------
		public static Holiday GetHolidayByDateTime(DateTime dtToCheckForHoliday, ICollection<Holiday> holidayCollenction, bool bOnlyActiveHolidays)
		{
			// Returns the first holiday in collection order that covers the date, so when holidays
			// overlap, the order of holidayCollenction decides the result; returns null when none
			// matches.
			foreach (Holiday rowCurrent in holidayCollenction)
			{
				// Walks every calendar day from the holiday's begin to its end. Permanent holidays
				// match on day and month only and ignore the year, while the others need the exact
				// date. Example: a permanent holiday stored as 24 to 26 December of one year
				// matches 25 December of any year, on the second day of the walk.
				for (DateTime dtCounter = rowCurrent.HolidayBegin.Date; dtCounter <= rowCurrent.HolidayEnd.Date; dtCounter = dtCounter.AddDays(1))
				{
					if (rowCurrent.IsPermanent)
					{
						if ((dtToCheckForHoliday.Date.Day != dtCounter.Day) ||
							(dtToCheckForHoliday.Date.Month != dtCounter.Month))
						{
							continue;
						}
					}
					else
					{
						if (dtToCheckForHoliday.Date != dtCounter)
						{
							continue;
						}
					}				

					// The active filter runs only after a date match, so an inactive match is
					// skipped and the search moves on to later days and later holidays.
					if (bOnlyActiveHolidays == true && rowCurrent.IsActive == false)
					{
						continue;
					}

					return rowCurrent;
				}
			}

			return null;
		}

		// ------------------------------------------------------------------
		// IsDateInDateTimeArray
		// ------------------------------------------------------------------
		protected bool IsDateInDateTimeArray(DateTime[] arrayDateTime, DateTime dtDate)
		{
			// Only the date parts are compared, so 08:00 and 17:30 on the same day match; an empty
			// array returns false.
			foreach (DateTime dtCurrent in arrayDateTime)
			{
				if (dtCurrent.Date == dtDate.Date)
				{
					return true;
				}
			}

			return false;
		}
		// ------------------------------------------------------------------
		// LoadOriginalDutyUrlInJSWindowScope
		// ------------------------------------------------------------------
		protected void LoadOriginalDutyUrlInJSWindowScope()
		{
			try
			{
				WebCookieHelper cookieHelper = new WebCookieHelper();

				// The cookie holds the URL as Unicode hex text. It is decoded and then passed
				// through JavaScriptStringEncode, which escapes quotes and backslashes so the URL
				// stays inside the double-quoted literal of the emitted script.
				string strUrlHexEncoded  = cookieHelper.GetSessionCookieValue("COOKIE_KEY_ORIGINAL_URL");
				string strUrlUnicode     = (new UnicodeHelper()).UnicodeHexToText(strUrlHexEncoded);

				string strUrlJavaScript = String.Format("m_strDutyWindowUrl=\"{0}\";", HttpUtility.JavaScriptStringEncode(strUrlUnicode));

				// The hash code of the script text serves as the registration key, and
				// ClientScriptManager registers a given type and key once per page, so repeated
				// calls with the same URL emit the script only once.
				Page.ClientScript.RegisterStartupScript(strUrlJavaScript.GetType(), strUrlJavaScript.GetHashCode().ToString(), strUrlJavaScript, true);
			}
			catch { /* Ignore the error. Cookie does not exist or else.*/ }
		}

    }
}
