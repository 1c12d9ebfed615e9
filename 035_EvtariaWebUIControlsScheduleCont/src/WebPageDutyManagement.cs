/*
 * Builds a duty-management page: a duty calendar with a list of accounts beside it, two account
 * context menus and a bottom menu. It also runs the delete actions that arrive as GET parameters.
 * HandleWebRequest attaches this page's handlers to the DutyWebControl, builds the menus and runs
 * any requested delete. It then reads duties and holidays for the control's week range and binds
 * them, so the view shown already reflects the delete. RenderDuty collects the visible duty IDs as
 * the control reports them, and RenderDutyFinished turns that list into the URL of the bottom
 * menu's "delete visible" item. The last chosen calendar date is kept in the session under one
 * key: SelectionChanged and VisibleMonthChanged write it, HandleWebRequest reads it back, and
 * Clean removes it.
 */
using Evtaria.Database;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.ScheduleControl.Properties;
using Evtaria.Web.UI.Controls.ScheduleControl;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// A page object hosted by the schedule control. Base members such as ScheduleID, ScheduleType,
    /// the image URLs and the colours come from WebPage.
    /// </summary>
    public class WebPageDutyManagement : WebPage
    {
        #region Constants
        public const string WEBPAGE_NAME = "WebPageDutyManagement";		
        /// <summary>
        /// Server ID of the scrolling panel that holds the account rows. HandleWebRequest also
        /// passes it to RegisterHeightScript, so the panel built in GetAccountControl must keep
        /// this ID.
        /// </summary>
        protected const string ID_DIV_ACCOUNTS                          /**/= "ID_DIV_ACCOUNTS";
        protected const string ID_TABLE_ACCOUNTS                        /**/= "ID_TABLE_ACCOUNTS";
        protected const string ID_CELL_ACCOUNT                          /**/= "ID_CELL_ACCOUNT";
        /// <summary>
        /// Given to the duty control as DutyDeleteTriggerID and used as the ID of the bottom menu's
        /// "delete selected" item, so both refer to the same element.
        /// </summary>
        protected const string ID_MENU_BTN_DELETE_DUTIES                /**/= "ID_MENU_BTN_DELETE_DUTIES";
        protected const string ID_MENU_BTN_DELETE_VISIBLE_DUTIES        /**/= "ID_MENU_BTN_DELETE_VISIBLE_DUTIES";
        protected const string CSS_CLASS_ACCOUNT_DIV                    /**/= "DivAccounts";
        protected const string CSS_CLASS_ACCOUNT_IMG                    /**/= "ImgAccount";
        protected const string CSS_CLASS_ACCOUNT_TEXT                   /**/= "TextAccount";
        protected const string CSS_CLASS_ACCOUNTS_HEADER_CELL           /**/= "AccountsHeaderCell";
        protected const string CSS_CLASS_ACCOUNTS_TABLE                 /**/= "AccountsTable";
        /// <summary>
        /// Class that the client MouseoverDuty function applies to every block of a hovered duty.
        /// MouseoutDuty puts each block's own CssClass back.
        /// </summary>
        protected const string CSS_CLASS_WEEKVIEW_TIMEFRAME_DUTY_OVER   /**/= "WeekViewDutyTimeFrameOver";
        protected const string CSS_CLASS_TABLE                          /**/= "TableDutyManagement";
        #endregion

        /// <summary>
        /// Values of the "action" request parameter. URLs are built with ToString(), so a member's
        /// name is part of the URL format and renaming it breaks links that are already rendered.
        /// </summary>
        public enum Actions
        { 
            DeleteDutiesByAccount = 0,
            DeleteDutiesByAccounts,
            DeleteVisibleDuties
        }

        #region Member Variables
        /// <summary>
        /// Created in the constructor, so it is set for every instance that exists.
        /// </summary>
        protected DutyWebControl m_DutyControl = null;
        /// <summary>
        /// Menu for a single account. Its CssID is written into each account cell's client script,
        /// so the ID has to be final before GetAccountControl runs.
        /// </summary>
        protected DDMenuControl m_CtxtMenuAccounts = new DDMenuControl(false);
        protected DDMenuControl m_CtxtMenuMultipleAccounts = new DDMenuControl(false);
        /// <summary>
        /// Bottom menu. RenderDutyFinished looks up one of its items by display text, so
        /// InitBottomNavigationMenu must have added the items first.
        /// </summary>
        protected DDMenuControl m_MenuBottom = new DDMenuControl(false);
        /// <summary>
        /// Backing fields for the adapter properties below. Each one stays null until its property
        /// is first read.
        /// </summary>
        protected DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter m_AdapterGroups = null;
        protected DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter m_AdapterEscalations = null;
        protected DataSetSchedulesTableAdapters.MMGROUPSTableAdapter m_AdapterGroupAccounts = null;
        protected DataSetSchedulesTableAdapters.MMESCGROUPSTableAdapter m_AdapterEscAccounts = null;

        /// <summary>
        /// Holds the rendered blocks of one multi-block duty, keyed by DutyAccount, until all
        /// DutyBlockCount blocks have arrived. Lookup uses DutyAccount's own equality and hash
        /// code.
        /// </summary>
        protected Dictionary<DutyAccount, List<WebControl>> m_dictMultipleDuties = new Dictionary<DutyAccount,List<WebControl>>();
        /// <summary>
        /// Distinct IDDuty values of the duties rendered in this request, in first-seen order.
        /// RenderDutyFinished joins them into the delete-visible URL.
        /// </summary>
        protected List<int> m_listVisibleDutyAccountIDs = new List<int>();
        #endregion

        #region Properties
        public DutyWebControl DutyControl
        {
            get { return m_DutyControl; }
        }
        
        public DDMenuControl MenuBottom
        {
            get { return m_MenuBottom; }
        }

        /// <summary>
        /// Lazily creates the adapter on first read and returns the same instance from then on. The
        /// three adapter properties below follow the same pattern.
        /// </summary>
        protected DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter AdapterGroups
        {
            get
            {
                if(m_AdapterGroups == null)
                {
                    m_AdapterGroups = new DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter();
                }
                return m_AdapterGroups;
            }
        }

        protected DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter AdapterEscalations
        {
            get
            {
                if(m_AdapterEscalations == null)
                {
                    m_AdapterEscalations = new DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter();
                }
                return m_AdapterEscalations;
            }
        }

        protected DataSetSchedulesTableAdapters.MMGROUPSTableAdapter AdapterGroupAccounts
        {
            get
            {
                if(m_AdapterGroupAccounts == null)
                {
                    m_AdapterGroupAccounts = new DataSetSchedulesTableAdapters.MMGROUPSTableAdapter();
                }
                return m_AdapterGroupAccounts;
            }
        }

        protected DataSetSchedulesTableAdapters.MMESCGROUPSTableAdapter AdapterEscAccounts
        {
            get
            {
                if(m_AdapterEscAccounts == null)
                {
                    m_AdapterEscAccounts = new DataSetSchedulesTableAdapters.MMESCGROUPSTableAdapter();
                }
                return m_AdapterEscAccounts;
            }
        }

        public DDMenuControl CtxtMenuAccounts
        {
            get { return m_CtxtMenuAccounts; }
        }

        public DDMenuControl CtxtMenuMultipleAccounts
        {
            get { return m_CtxtMenuMultipleAccounts; }
        }

        /// <summary>
        /// Reads and writes the single-account menu's CssID directly. A value set after
        /// GetAccountControl has built the cells will not appear in the scripts already written
        /// into those cells.
        /// </summary>
        public string ContextMenuIDAccounts
        {
            get { return m_CtxtMenuAccounts.CssID; }
            set { m_CtxtMenuAccounts.CssID = value; }
        }

        public string ContextMenuIDSelect 
        {
            get;
            set;
        }

        /// <summary>
        /// Reads and writes the multi-account menu's CssID, which is also embedded in each account
        /// cell's mousedown script.
        /// </summary>
        public string ContextMenuIDMultipleAccounts
        {
            get { return m_CtxtMenuMultipleAccounts.CssID; }
            set { m_CtxtMenuMultipleAccounts.CssID = value; }
        }
        #endregion

        #region Constructors / Destructor
        /// <summary>
        /// The header image, calendar skin and link colour go straight to the new DutyWebControl.
        /// The base class's time-zone values are assigned to it only here.
        /// </summary>
        public WebPageDutyManagement(string strImageUrlHeaderBackground, string strCalendarSkinId, Color colorLinkColorCalendar)
            : base()
        {
            m_DutyControl = new DutyWebControl(strImageUrlHeaderBackground, strCalendarSkinId, colorLinkColorCalendar);
            m_DutyControl.TimeZoneDatabase = TimeZoneDatabase;
            m_DutyControl.TimeZoneDisplay = TimeZoneDisplay;
        }
        #endregion

        /// <summary>
        /// Returns true when a schedule is set and the duty data has been bound. It returns false
        /// when ScheduleID is -1 or when a WebUIException was turned into an alert. Other exception
        /// types reach the caller. Each call adds the handlers again, so calling it twice on one
        /// instance attaches them twice.
        /// </summary>
        public override bool HandleWebRequest()
        {
            try
            {
                // Register Page's Eventhandler
                m_DutyControl.DeleteDutys += new DutyWebControl.DeleteDutysEventHandler(DeleteDutiesByID);
                m_DutyControl.RenderDuty += new DutyWebControl.RenderDutyEventHandler(RenderDuty);
                m_DutyControl.RenderDutyFinished += new DutyWebControl.RenderDutyFinishedEventHandler(RenderDutyFinished);
                m_DutyControl.SelectionChanged += new DutyWebControl.DutyDateSelectionChangedHandler(SelectionChanged);
                m_DutyControl.VisibleMonthChanged += new MonthChangedEventHandler(VisibleMonthChanged);
                // Called only after all five handlers are attached, so any event it raises reaches
                // this page. The date handlers may then write the session key that is read further
                // below.
                m_DutyControl.FireEventHandlers();
                // These IDs tie the control's delete triggers to the menu items;
                // ID_MENU_BTN_DELETE_DUTIES is also the ID given to the "delete selected" item.
                m_DutyControl.DutyDeleteVisibleTriggerID = ID_MENU_BTN_DELETE_VISIBLE_DUTIES;
                m_DutyControl.DutyDeleteTriggerID = ID_MENU_BTN_DELETE_DUTIES;
                m_DutyControl.ImageUrlHeaderBackground = ImageUrlHeaderBackground;

                // Set Page Title
                Page.Header.Title = Resources.WP_DUTYMANAGEMENT_TITLE;

                // Init Dropdown Menus
                InitContextMenuAccounts();
                // This menu encodes m_DutyControl.VisibleDate into its shift-work URL, so it is
                // built after FireEventHandlers has had a chance to change that date.
                InitContextMenuMultipleAccounts();
                // Must run before the duty control raises RenderDutyFinished, which looks for the
                // "delete visible" item this method adds. If the item is missing, nothing is
                // changed.
                InitBottomNavigationMenu();

                // Check if account is set
                if(ScheduleID == -1)
                {
                    // With no schedule, the menus above are already built, but no delete runs, no
                    // data is read, no alert is registered, and the caller gets false.
                    return false;
                }

                // Handle Actions (if neccessary)
                try
                {
                    // Delete actions are honoured only on GET, so postbacks skip them. They run
                    // before the data read below, so the rendered week already reflects the
                    // deletion.
                    if(System.Web.HttpContext.Current.Request.HttpMethod == "GET")
                    {
                        // The "as Actions?" cast yields null when the parameter is missing or not
                        // an Actions value, and then none of the branches match.
                        Actions? pageAction = WebIOHelper.GetInstance().GetRequestParamEnum(typeof(Actions), RequestParam.ReqParams.action) as Actions?;

                        if(pageAction == Actions.DeleteVisibleDuties)
                        {
                            // Visible-duty IDs are split on ',', the separator RenderDutyFinished
                            // uses when it joins them. A missing or empty list skips the delete.
                            int[] arrayIDs = WebIOHelper.GetInstance().GetRequestParamIntArray(RequestParam.ReqParams.LISTID, ',');
                            if(arrayIDs != null && arrayIDs.Length > 0)
                            {
                                DeleteDutiesByID(arrayIDs);
                            }
                        }
                        else if(pageAction == Actions.DeleteDutiesByAccount)
                        {
                            // SUBID carries the account ID for a single-account delete.
                            int nID = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.SUBID);
                            DeleteDutiesByAccount(nID);
                        }
                        else if(pageAction == Actions.DeleteDutiesByAccounts)
                        {
                            // Account IDs for this action are split on ';', unlike the ',' used
                            // for visible duties, so whatever fills LISTID for this action must
                            // use ';'.
                            int[] arrayIDs = WebIOHelper.GetInstance().GetRequestParamIntArray(RequestParam.ReqParams.LISTID, ';');
                            DeleteDutiesByAccounts(arrayIDs);
                        }
                    }
                }
                catch(System.Data.Odbc.OdbcException ex)
                {
                    // ODBC errors become a DatabaseReadFailed WebUIException. The outer catch then
                    // shows it as a browser alert.
                    throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, ex);
                }

                // HACK - Holding the changed date
                foreach(Object key in System.Web.HttpContext.Current.Session.Keys)
                {
                    // The stored date is applied only when the control has no SelectedDate yet, so
                    // an existing selection is left as it is. The break stops at the first match.
                    if(((string)key) == "VIEWSTATE_KEY_LAST_DATE")
                    {
                        if(!m_DutyControl.SelectedDate.HasValue)
                        {
                            // The value was stored as a DateTime by SelectionChanged or
                            // VisibleMonthChanged. The cast to DateTime? unboxes it.
                            m_DutyControl.SelectedDate = (DateTime?)System.Web.HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"];
                            break;
                        }
                    }
                }

                // Duty Data
                try
                {
                    // FirstWeekDate and LastWeekDate are read only after the stored date has been
                    // restored, so the query covers the week the user last looked at.
                    m_DutyControl.DataSource         = DatabaseReadDutyAccounts(m_DutyControl.FirstWeekDate, m_DutyControl.LastWeekDate);
                    m_DutyControl.Holidays           = DatabaseReadHolidays(m_DutyControl.FirstWeekDate, m_DutyControl.LastWeekDate);
                    // Binds first, then adds the account list as a child of the duty control, so
                    // the list is rendered inside it.
                    m_DutyControl.DataBind();
                    m_DutyControl.Controls.Add(GetAccountControl());
                    // The panel ID is the target of the height script, and the hash of that ID, as
                    // a string, is the registration key.
                    m_DutyControl.RegisterHeightScript(ID_DIV_ACCOUNTS, ID_DIV_ACCOUNTS.GetHashCode().ToString());
                    m_DutyControl.SelectedDayBackColor = SelectedDayBackColor;
                    m_DutyControl.TodayDayForeColor = TodayDayForeColor;
                }
                catch(System.Data.Odbc.OdbcException ex)
                {
                    throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, ex);
                }

                return true;
            }
            catch(WebUIException ex)
            {
                // Show Alert
                string strAlert = string.Format("alert('{0}');", ex.Message);
                // The hash of the script text is the registration key. ClientScriptManager keeps
                // only one script per type and key, so identical alerts on one page appear once.
                Page.ClientScript.RegisterStartupScript(strAlert.GetType(), strAlert.GetHashCode().ToString(), strAlert, true);
            }

            // Reached only after a WebUIException, once its alert has been registered.
            return false;
        }

        /// <summary>
        /// Session.Add replaces any earlier value under the same key, so only the latest selected
        /// date is kept.
        /// </summary>
        protected virtual void SelectionChanged(DateTime dtSelectedDate)
        {
            // HACK - Holding the changed date
            System.Web.HttpContext.Current.Session.Add("VIEWSTATE_KEY_LAST_DATE", dtSelectedDate);
        }

        #region DutyWebControl Eventhandler
        /// <summary>
        /// The sender is taken to be the Calendar that changed month. Its VisibleDate replaces the
        /// stored date, so month navigation is also restored on the next request.
        /// </summary>
        protected virtual void VisibleMonthChanged(object sender, MonthChangedEventArgs e)
        {
            // HACK - Holding the changed date
            System.Web.UI.WebControls.Calendar cal = sender as System.Web.UI.WebControls.Calendar;
            System.Web.HttpContext.Current.Session.Add("VIEWSTATE_KEY_LAST_DATE", cal.VisibleDate);
        }

        /// <summary>
        /// Called by the duty control for each rendered duty WebControl. It records the duty ID for
        /// "delete visible", gives the block an onclick that opens the timespan editor for that
        /// duty, and sets hover scripts. A single block highlights only itself. A duty split over
        /// several blocks is buffered until all its blocks are known; then every block gets
        /// handlers that highlight the whole group.
        /// </summary>
        protected virtual void RenderDuty(DutyAccountWebCrtlInfo dutyInfo)
        {
            if(!m_listVisibleDutyAccountIDs.Contains(dutyInfo.DutyAccount.IDDuty))
            {
                m_listVisibleDutyAccountIDs.Add(dutyInfo.DutyAccount.IDDuty);
            }

            List<RequestParam> listParams = new List<RequestParam>();
            listParams = new List<RequestParam>();
            // Opens WebPageScheduleTimespan with task EditTimespan for this schedule, with SUBID
            // set to the duty's ID.
            listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.webpage, "WebPageScheduleTimespan"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.task, WebPageScheduleTimespan.Tasks.EditTimespan.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.SUBID, dutyInfo.DutyAccount.IDDuty.ToString()));
            string strQueryString = WebIOHelper.GetInstance().GetCompiledRequestUrl(listParams);

            // Browsers other than IE get the event object as a second argument. IE's handler gets
            // only the URL, since IE exposes the event through window.event.
            if(!System.Web.HttpContext.Current.Request.Browser.Type.Contains("IE"))
            {
                dutyInfo.WebControl.Attributes.Add("onclick", string.Format("MouseclickDuty('{0}', event)", strQueryString));
            }
            else
            {
                dutyInfo.WebControl.Attributes.Add("onclick", string.Format("MouseclickDuty('{0}')", strQueryString));
            }
            
            // One-block duties need no buffering: the array holds only this control's ID.
            if(dutyInfo.DutyRangeType == DutyWebControl.DutyDayRangeType.Single)
            {
                dutyInfo.WebControl.Attributes.Add("onmouseover", string.Format("MouseoverDuty(new Array('{0}'), '{1}')", 
                    dutyInfo.WebControl.ID, CSS_CLASS_WEEKVIEW_TIMEFRAME_DUTY_OVER));
                dutyInfo.WebControl.Attributes.Add("onmouseout", 
                    string.Format("MouseoutDuty(new Array('{0}'), '{1}')", dutyInfo.WebControl.ID, dutyInfo.WebControl.CssClass));
            }
            else
            {
                // The first block of a multi-block duty creates the list, and later blocks of the
                // same DutyAccount are appended to it.
                if(!m_dictMultipleDuties.ContainsKey(dutyInfo.DutyAccount))
                {
                    m_dictMultipleDuties.Add(dutyInfo.DutyAccount, new List<WebControl>());
                }
                m_dictMultipleDuties[dutyInfo.DutyAccount].Add(dutyInfo.WebControl);

                // Handlers are attached only when the count reaches DutyBlockCount exactly. If
                // fewer blocks arrive, those blocks keep only their onclick.
                if(m_dictMultipleDuties[dutyInfo.DutyAccount].Count == dutyInfo.DutyBlockCount)
                {
                    // {0} is filled with an already quoted, comma-separated ID list, which is why
                    // the format has no quotes around it.
                    string strScriptOver = "MouseoverDuty(new Array({0}), '{1}');";
                    string strScriptOut = "MouseoutDuty(new Array({0}), '{1}');";
                    string strIds = "";
                    int nC = 0;
                    // For three blocks with IDs a, b and c, this builds 'a','b','c'.
                    foreach(WebControl wControl in m_dictMultipleDuties[dutyInfo.DutyAccount])
                    {
                        if(nC > 0)
                        {
                            strIds += ",";
                        }
                        strIds += string.Format("'{0}'", wControl.ID);
                        nC++;
                    }     

                    foreach(WebControl wControl in m_dictMultipleDuties[dutyInfo.DutyAccount])
                    {
                        // Each block receives the full ID list, so hovering any block highlights
                        // all of them. On mouseout each block gets its own CssClass back.
                        wControl.Attributes.Add("onmouseover", 
                            string.Format(strScriptOver, strIds, CSS_CLASS_WEEKVIEW_TIMEFRAME_DUTY_OVER));
                        wControl.Attributes.Add("onmouseout", 
                            string.Format(strScriptOut, strIds, wControl.CssClass));
                    }

                    // Removing the entry lets a later multi-block duty of the same account start a
                    // fresh group.
                    m_dictMultipleDuties.Remove(dutyInfo.DutyAccount);
                }
            }
        }

        /// <summary>
        /// Runs once rendering is complete. It replaces the "#" URL of the "delete visible" item
        /// with a call to the client ConfirmDeleteDuties function. That call carries a
        /// DeleteVisibleDuties request for every duty ID collected by RenderDuty.
        /// </summary>
        protected void RenderDutyFinished()
        {
            // The item is found by its display text, the same resource string
            // InitBottomNavigationMenu used when it added the item.
            DDMenuItem item = m_MenuBottom.MenuItems.GetMenuItemByName(Resources.BUTTON_TEXT_DELETE_VISIBLE_DUTIES);
            if(item != null)
            {
                string strIDs = "";
                int nC = 0;
                // For duties 4, 9 and 12 this builds "4,9,12", which HandleWebRequest splits on
                // ',' again.
                foreach(int nID in m_listVisibleDutyAccountIDs)
                {
                    if(nC > 0)
                    {
                        strIDs += ",";
                    }
                    strIDs += nID.ToString();
                    nC++;
                }
                
                List<RequestParam> listParams = new List<RequestParam>();
                listParams = new List<RequestParam>();
                listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
                listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
                listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
                listParams.Add(new RequestParam(RequestParam.ReqParams.action, Actions.DeleteVisibleDuties.ToString()));
                listParams.Add(new RequestParam(RequestParam.ReqParams.LISTID, strIDs));
                // The first argument is the confirmation text and the second is the request
                // parameter list, in the order ConfirmDeleteDuties is compiled with here.
                object[] arrayParams = new object[] { 
                    Resources.ERROR_MESSAGE_CONFIRM_DEL_VISIBLE, 
                    listParams
                };

                string strConfirmLeave = WebIOHelper.GetInstance().GetCompiledRequestUrl("ConfirmDeleteDuties", arrayParams);
                item.NavigateURL = strConfirmLeave;
            }
        }
        #endregion

        #region Delete Dutys
        /// <summary>
        /// Does the same as the DeleteVisibleDuties branch of HandleWebRequest: it reads LISTID
        /// split on ',' and skips an empty or missing list.
        /// </summary>
        public virtual void DeleteVisibleDutys()
        {
            int[] arrayIDs = WebIOHelper.GetInstance().GetRequestParamIntArray(RequestParam.ReqParams.LISTID, ',');
            if(arrayIDs != null && arrayIDs.Length > 0)
            {
                DeleteDutiesByID(arrayIDs);
            }
        }

        /// <summary>
        /// Builds one DELETE for the current schedule type. The schedule ID is a bound parameter,
        /// and the duty IDs are joined with OR. Every error, a failed ExecuteSQL included, ends as
        /// a browser alert, so this method does not throw a WebUIException to its caller.
        /// </summary>
        public virtual void DeleteDutiesByID(int[] arrayIDs)
        {
            try
            {
                try
                {
                    string strQuery     = "";
                    // The "?" is a positional ODBC placeholder filled by the single parameter
                    // added below. OdbcCommand binds by position, not by the parameter name.
                    string strPreQuery  = "DELETE FROM {0} WHERE {1}=? AND (";

                    DatabaseHelper MMDB = new Evtaria.Database.DatabaseHelper();
                    MMDB.ConnectionString = Settings.Default.MMXSPConnectionString;

                    // SQL Del Query, limited to the duties of this schedule
                    if(ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
                    {
                        // For IDs {5, 7} on a group schedule the finished text is: DELETE FROM
                        // MMGROUPSCHEDULES WHERE SGROUPID=? AND (ID=5 OR ID=7);
                        strQuery = string.Format(strPreQuery, "MMGROUPSCHEDULES", "SGROUPID");
                    }
                    else
                    {
                        // EscSchedule
                        strQuery = string.Format(strPreQuery, "MMESCSCHEDULES", "ESCSGROUPID");
                    }

                    // An empty array leaves the parentheses empty. The callers in this class that
                    // read LISTID pass only non-empty arrays.
                    int nC = 0;
                    foreach(int nID in arrayIDs)
                    {
                        if(nC > 0)
                        {
                            strQuery += " OR ";
                        }
                        strQuery += "ID=" + DatabaseHelper.ValidateInput(nID.ToString());
                        nC++;
                    }
                    strQuery += ");";

                    System.Data.Odbc.OdbcCommand cmd = new System.Data.Odbc.OdbcCommand(strQuery);
                    cmd.Parameters.Add(new System.Data.Odbc.OdbcParameter("ScheduleID", ScheduleID));
                    // ExecuteSQL reports failure as false, which becomes a DatabaseDeleteFailed
                    // error.
                    if(!MMDB.ExecuteSQL(cmd))
                    {
                        throw new WebUIException(WebUIException.MMErrors.DatabaseDeleteFailed);
                    }
                }
                catch(WebUIException exMM)
                {
                    // Rethrown unchanged so the outer catch shows its own message instead of
                    // wrapping it as InternalError.
                    throw exMM;
                }
                catch(Exception ex)
                {
                    // Any other exception is wrapped as InternalError, with the original exception
                    // passed as the inner one.
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch(WebUIException ex)
            {
                // Show Alert
                string strAlert = string.Format("alert('{0}');", ex.Message);
                Page.ClientScript.RegisterStartupScript(strAlert.GetType(), strAlert.GetHashCode().ToString(), strAlert, true);
            }
        }

        /// <summary>
        /// Checks first that the account has duties of the current schedule type, then deletes them
        /// through a new table adapter. A null count means the read failed, and zero shows the "not
        /// scheduled" message. If the count is 3 but the delete affects 0 rows, the result is a
        /// DatabaseDeleteFailed alert.
        /// </summary>
        public virtual void DeleteDutiesByAccount(int nAccountID)
        {
            try
            {
                try
                {
                    int nAffectedDuties = 0;

                    if(ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
                    {
                        //Check if account has groupduties
                        DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter adapter =
                            new DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter();
                        // The count is nullable: no value is treated as a failed read, not as
                        // zero.
                        int? nCount = adapter.GetGroupDutyCountByAccountID(nAccountID);
                        if(!nCount.HasValue)
                        {
                            throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);
                        }
                        // The WebUIException built from a resource string carries that text, so
                        // the alert shows the localized message.
                        if(nCount == 0)
                        {
                            throw new WebUIException(Resources.ERROR_MESSAGE_ACCOUNT_NOT_SCHEDULED);
                        }

                        //Delete
                        nAffectedDuties = adapter.DeleteGroupDutiesByAccountID(nAccountID);
                    }
                    else
                    {
                        //Check if account has escalation duties
                        DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter adapter =
                            new DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter();
                        int? nCount = adapter.GetEscDutyCountByAccountID(nAccountID);
                        if(!nCount.HasValue)
                        {
                            throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);
                        }
                        if(nCount == 0)
                        {
                            throw new WebUIException(Resources.ERROR_MESSAGE_ACCOUNT_NOT_SCHEDULED);
                        }

                        //Delete
                        nAffectedDuties = adapter.DeleteEscDutiesByAccountID(nAccountID);
                    }                

                    // Zero or negative affected rows counts as a failed delete, even though the
                    // count above was positive.
                    if(nAffectedDuties <= 0)
                    {
                        throw new WebUIException(WebUIException.MMErrors.DatabaseDeleteFailed);
                    }
                }
                catch(WebUIException exMM)
                {
                    // The escalation branch above mirrors the group branch, using the
                    // MMESCSCHEDULES adapter methods.
                    throw exMM;
                }
                catch(Exception ex)
                {
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch(WebUIException ex)
            {
                // Show Alert
                string strAlert = string.Format("alert('{0}');", ex.Message);
                Page.ClientScript.RegisterStartupScript(strAlert.GetType(), strAlert.GetHashCode().ToString(), strAlert, true);
            }
        }

        /// <summary>
        /// Checks that at least one of the given accounts has duties, then deletes by account
        /// column with the IDs joined by OR. Errors end as a browser alert, as in the other delete
        /// methods.
        /// </summary>
        public virtual void DeleteDutiesByAccounts(int[] arrayIDs)
        {
            try
            {
                try
                {
                    string strQuery     = "";
                    // Only the table is set here; the column name comes from the branch, so one
                    // loop can build either query.
                    string strPreQuery  = "DELETE FROM {0} WHERE ";
                    string strColumnID  = "";

                    DatabaseHelper MMDB = new Evtaria.Database.DatabaseHelper();
                    MMDB.ConnectionString = Settings.Default.MMXSPConnectionString;

                    // SQL Del Query
                    if(ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
                    {
                        strQuery = string.Format(strPreQuery, "MMGROUPSCHEDULES");
                        // For accounts {2, 8} on a group schedule the finished text is: DELETE
                        // FROM MMGROUPSCHEDULES WHERE GROUPID=2 OR GROUPID=8;
                        strColumnID = "GROUPID";

                        //Check if account has groupduties
                        DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter adapter =
                            new DataSetSchedulesTableAdapters.MMGROUPSCHEDULESTableAdapter();
                        // This is one count over all the IDs together, so a single scheduled
                        // account is enough to pass the check.
                        int? nCount = adapter.GetGroupDutyCountByAccountIDs(arrayIDs);
                        if(!nCount.HasValue)
                        {
                            throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);
                        }
                        if(nCount == 0)
                        {
                            throw new WebUIException(Resources.ERROR_MESSAGE_ACCOUNTS_NOT_SCHEDULED);
                        }
                    }
                    else
                    {
                        // EscSchedule
                        strQuery = string.Format(strPreQuery, "MMESCSCHEDULES");
                        strColumnID = "ESCGROUPID";

                        //Check if account has escalation duties
                        DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter adapter =
                            new DataSetSchedulesTableAdapters.MMESCSCHEDULESTableAdapter();
                        int? nCount = adapter.GetEscDutyCountByAccountIDs(arrayIDs);
                        if(!nCount.HasValue)
                        {
                            throw new WebUIException(WebUIException.MMErrors.DatabaseReadFailed);
                        }
                        if(nCount == 0)
                        {
                            throw new WebUIException(Resources.ERROR_MESSAGE_ACCOUNTS_NOT_SCHEDULED);
                        }
                    }

                    int nC = 0;
                    foreach(int nAccountID in arrayIDs)
                    {
                        if(nC > 0)
                        {
                            strQuery += " OR ";
                        }
                        strQuery += string.Format("{0}={1}", strColumnID, DatabaseHelper.ValidateInput(nAccountID.ToString()));
                        nC++;
                    }
                    strQuery += ";";

                    // This overload takes the finished SQL text; no parameters are bound.
                    if(!MMDB.ExecuteSQL(strQuery))
                    {
                        throw new WebUIException(WebUIException.MMErrors.DatabaseDeleteFailed);
                    }
                }
                catch(WebUIException exMM)
                {
                    throw exMM;
                }
                catch(Exception ex)
                {
                    throw new WebUIException(WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch(WebUIException ex)
            {
                // Show Alert
                string strAlert = string.Format("alert('{0}');", ex.Message);
                Page.ClientScript.RegisterStartupScript(strAlert.GetType(), strAlert.GetHashCode().ToString(), strAlert, true);
            }
        }
        #endregion

        #region Page Inits
        /// <summary>
        /// Lays out the page as a three-row, one-column table. The first row holds the duty control
        /// and both context menus, the second a blank spacer, the third the bottom menu. Each row
        /// has one cell, so nCellIndex is always 0.
        /// </summary>
        public override Control ToWebControl()
        {
            // The 'Container Table' for the WeekView and an empty Column for later Templates like renderer
            Table tablePage = new Table();
            tablePage.ID = "m_tbDuty";
            tablePage.CssClass = CSS_CLASS_TABLE;
            tablePage.CellPadding = 0;
            tablePage.CellSpacing = 0;
            
            TableRow row = null;
            int nCellIndex = 0;

            // AccountControl and Duty Table
            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCellIndex = row.Cells.Count - 1;
            row.ID = "m_trDuty";
            row.Cells[nCellIndex].ID = "m_tcDuty";
            // The context menus are added next to the duty control, so they render inside the same
            // cell.
            row.Cells[nCellIndex].Controls.Add(m_DutyControl);
            row.Cells[nCellIndex].Controls.Add(m_CtxtMenuAccounts);
            row.Cells[nCellIndex].Controls.Add(m_CtxtMenuMultipleAccounts);
            tablePage.Rows.Add(row);

            // Space
            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCellIndex = row.Cells.Count - 1;
            row.Cells[nCellIndex].Controls.Add(new LiteralControl("<br /><br />"));
            tablePage.Rows.Add(row);
            
            // Navigation Buttons
            row = new TableRow();
            row.Cells.Add(new TableCell());
            nCellIndex = row.Cells.Count - 1;
            row.Cells[nCellIndex].Controls.Add(m_MenuBottom);
            tablePage.Rows.Add(row);

            return tablePage;
        }

        /// <summary>
        /// Builds the account list shown next to the duties. Accounts come from the parent's
        /// GetGroupAccounts or GetEscalationAccounts delegate when one is set, otherwise from the
        /// database. The result is a header row plus a scrolling panel with one row per account.
        /// Each account cell gets a mousedown script that calls MarkupScheduleAccountItem and the
        /// query data for that account's context menu.
        /// </summary>
        protected virtual Control GetAccountControl()
        {
            Account[] accounts = null;
            string strAccounsHeader = "";

            if(ScheduleType == ScheduleControl.ScheduleTypes.GroupSchedule)
            {
                strAccounsHeader = Resources.ACCOUNTS_GROUPS;

                //
                // Be generic, its maybe possible to overwrite the GetGroupAccounts-Function
                //
                List<Account> listGroupAccounts = new List<Account>();
                // A delegate set on the parent takes precedence over the database read, and
                // receives new, empty event args.
                if(ParentScheduleControl != null && ParentScheduleControl.GetGroupAccounts != null)
                {
                    GetAccountsEventArgs args = new GetAccountsEventArgs();
                    accounts = ParentScheduleControl.GetGroupAccounts(ParentScheduleControl, args);
                }
                else
                {
                    // Database fallback: each group row becomes an Account, with the ID from ID,
                    // the name from GROUPNAME and the description from DESCRIPTION.
                    foreach (DataSetSchedules.MMGROUPSRow row in AdapterGroupAccounts.GetGroups())
                    {
                        Account account = new Account();
                        account.Type = ScheduleType;
                        account.IDAccount = row.ID;
                        account.AccountName = row.GROUPNAME;
                        account.AccountDescription = row.DESCRIPTION;
                        listGroupAccounts.Add(account);
                    }
                    accounts = listGroupAccounts.ToArray();
                }
                
            }
            else if(ScheduleType == ScheduleControl.ScheduleTypes.EscSchedule)
            {
                strAccounsHeader = Resources.ACCOUNTS_ESC;

                //
                // Be generic, its maybe possible to overwrite the GetEscalationAccounts-Function
                //
                List<Account> listEscAccounts = new List<Account>();
                if(ParentScheduleControl != null && ParentScheduleControl.GetEscalationAccounts != null)
                {
                    GetAccountsEventArgs args = new GetAccountsEventArgs();
                    accounts = ParentScheduleControl.GetEscalationAccounts(ParentScheduleControl, args);
                }
                else
                {
                    foreach(DataSetSchedules.MMESCGROUPSRow row in AdapterEscAccounts.GetEscalations())
                    {
                        Account account = new Account();
                        account.Type = ScheduleType;
                        account.IDAccount = row.ID;
                        account.AccountName = row.ESCGROUP;
                        account.AccountDescription = row.DESCRIPTION;
                        listEscAccounts.Add(account);
                    }
                    accounts = listEscAccounts.ToArray();
                }
            }

            // Outer table: one header row with the localized title, and one row whose cell holds
            // the scrolling account panel.
            Table table = new Table();
            table.ID = ID_TABLE_ACCOUNTS;
            table.CssClass = CSS_CLASS_ACCOUNTS_TABLE;
            table.CellPadding = 0;
            table.CellSpacing = 0;
            
            TableRow tr = null;
            
            tr = new TableRow();
            tr.Cells.Add(new TableCell());
            string strStyle = "";
            // The header background image style is emitted only when the default stylesheet is in
            // use; otherwise the style attribute is empty.
            if(IncludeDefaultStyleSheet)
            {
                strStyle = WebControlHelper.GetStyleAttributeForBgImage(ImageUrlHeaderBackground);
            }
            tr.Cells[0].Attributes.Add("style", strStyle);
            tr.Cells[0].CssClass = CSS_CLASS_ACCOUNTS_HEADER_CELL;
            tr.Cells[0].Text = strAccounsHeader;
            table.Rows.Add(tr);

            tr = new TableRow();
            tr.Cells.Add(new TableCell());
            Table tableAccounts = new Table();
            tableAccounts.Width = new Unit(100, UnitType.Percentage);
            tableAccounts.CellPadding = 0;
            tableAccounts.CellSpacing = 0;
            
            TableRow trAccount = null;
            foreach (Account account in accounts)
            {
                // The cell ID depends on Account.GetHashCode, so it is unique only as far as those
                // hash codes differ.
                string strCellID = ID_CELL_ACCOUNT + (account.GetHashCode()).ToString();

                System.Web.UI.WebControls.Image img = GetAccountImage(account);
                img.CssClass = CSS_CLASS_ACCOUNT_IMG;

                Label lblAccount = new Label();
                lblAccount.Text = account.AccountName;
                lblAccount.CssClass = CSS_CLASS_ACCOUNT_TEXT;

                // Positional arguments to MarkupScheduleAccountItem: table ID, cell ID, highlight
                // colour, multi-account menu ID, LISTID name, single-account menu ID, SUBID name,
                // the event object, and the selected-account class. The order must match the
                // client function.
                List<object> arrayParams = new List<object>();
                arrayParams.Add(ID_TABLE_ACCOUNTS);
                arrayParams.Add(strCellID);

                //Highlightcolor
                string strHighlightColor = "#" + HighlightAccount.R.ToString("X2") + HighlightAccount.G.ToString("X2") + HighlightAccount.B.ToString("X2");
                while (strHighlightColor.Length < 7)
                {
                    strHighlightColor += "0";
                }
                arrayParams.Add(strHighlightColor);
                arrayParams.Add(m_CtxtMenuMultipleAccounts.CssID);
                arrayParams.Add(RequestParam.ReqParams.LISTID.ToString());
                arrayParams.Add(m_CtxtMenuAccounts.CssID);
                arrayParams.Add(RequestParam.ReqParams.SUBID.ToString());
                arrayParams.Add(new JSObject("event"));
                arrayParams.Add(SelectedAccountClass);

                string strOnMouseDown = WebIOHelper.GetInstance().GetCompiledRequestUrl("MarkupScheduleAccountItem", arrayParams.ToArray());
                
                // Per-account click data: the single-account menu ID, SUBID as the replace target,
                // and the account's ID as SUBID, all compiled into one query string.
                List<RequestParam> listDataParams = new List<RequestParam>();
                listDataParams.Add(new RequestParam(RequestParam.ReqParams.ADDITIONAL, m_CtxtMenuAccounts.CssID));
                listDataParams.Add(new RequestParam(RequestParam.ReqParams.ADDITIONAL_REPLACETARGET, RequestParam.ReqParams.SUBID.ToString()));
                listDataParams.Add(new RequestParam(RequestParam.ReqParams.SUBID, account.IDAccount.ToString()));
                string strClickData = WebIOHelper.GetInstance().GetCompiledRequestUrl(listDataParams);

                trAccount = new TableRow();
                TableCell tdAccount = new TableCell();
                tdAccount.ID = strCellID;
                // In left-click mode, the click data goes into a "nav" attribute and a click opens
                // the menu through ShowLeftClickContextDuty. Otherwise it goes into "abbr" and no
                // onclick is set.
                if(ParentScheduleControl != null && ParentScheduleControl.LeftClickOnly)
                {
                    tdAccount.Attributes.Add("onmousedown", strOnMouseDown);
                    tdAccount.Attributes.Add("onclick", "ShowLeftClickContextDuty(this);");
                    tdAccount.Attributes.Add("nav", strClickData);
                }
                else
                {
                    tdAccount.Attributes.Add("onmousedown", strOnMouseDown);                    
                    tdAccount.Attributes.Add("abbr", strClickData);
                }
                tdAccount.Controls.Add(img);
                tdAccount.Controls.Add(lblAccount);
                // The account description appears as the cell's tooltip.
                tdAccount.ToolTip = account.AccountDescription;
                trAccount.Cells.Add(tdAccount);
                tableAccounts.Rows.Add(trAccount);
            }

            // The panel takes ID_DIV_ACCOUNTS, the target HandleWebRequest passes to
            // RegisterHeightScript.
            Panel divAccounts = new Panel();
            divAccounts.CssClass = CSS_CLASS_ACCOUNT_DIV;
            divAccounts.ID = ID_DIV_ACCOUNTS;
            divAccounts.Controls.Add(tableAccounts);
            tr.Cells[0].Controls.Add(divAccounts);

            table.Rows.Add(tr);
            
            return table;
        }
		
		/// <summary>
		/// Adds five bottom items in this order: Manage Holidays, Copy Fill, Delete Visible, Delete
		/// Selected and Close. "Delete Visible" starts with "#" as its URL, which
		/// RenderDutyFinished replaces when it runs. Items are appended, not cleared, so each call
		/// adds another five.
		/// </summary>
		protected virtual void InitBottomNavigationMenu()
        {
            string strImgURL = "";

            // Copy Fill
            List<RequestParam> listParamsCopyFill = new List<RequestParam>();
            listParamsCopyFill.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            listParamsCopyFill.Add(new RequestParam(RequestParam.ReqParams.webpage, "WebPageCopyFill"));
            listParamsCopyFill.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParamsCopyFill.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            object[] arrayParamsCopyFill = new object[] { listParamsCopyFill };
            // Both popup actions carry the schedule type and ID, so the opened pages work on the
            // same schedule.
            string strActionCopyFill = WebIOHelper.GetInstance().GetCompiledRequestUrl("ShowScheduleCopyFill", arrayParamsCopyFill);

            // Manage Holidays
            List<RequestParam> listParamsHoliday = new List<RequestParam>();
            listParamsHoliday.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            listParamsHoliday.Add(new RequestParam(RequestParam.ReqParams.webpage, "WebPageManageHolidays"));
            listParamsHoliday.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParamsHoliday.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));

            object[] arrayParamsHoliday = new object[] { listParamsHoliday };
            string strActionHolidays = WebIOHelper.GetInstance().GetCompiledRequestUrl("ShowScheduleHolidayManagement", arrayParamsHoliday);

            // Init Menu
            m_MenuBottom.CssID = "menuMessagebox";
            m_MenuBottom.StyleSheetMain = "../styles/ddmenuMessagebox.css";
            m_MenuBottom.StyleSheetIE = "../styles/ddmenuPageIE.css";
            m_MenuBottom.StyleSheetNonIE = "../styles/ddmenuPageNonIE.css";
            m_MenuBottom.Align = DDMenuControl.MenuAlign.Left;
            // A skin is applied only when MenuSkinID is set. The bottom menu uses Page, while the
            // context menus use the current handler cast to Page.
            if(!string.IsNullOrEmpty(MenuSkinID))
            {
                m_MenuBottom.SkinID = MenuSkinID;
                m_MenuBottom.ApplyStyleSheetSkin(Page);
            }

            ////
            //// Manage Holidays
            //// 
            strImgURL = ImageUrlManageHolidays;
            m_MenuBottom.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_MANAGE_HOLIDAYS, strActionHolidays, strImgURL));

            ////
            //// Copy Fill
            //// 
            strImgURL = ImageUrlCopyFill;
            m_MenuBottom.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_COPY_FILL, strActionCopyFill, strImgURL));
            
            ////
            //// Delete Visible
            //// 
            strImgURL = ImageUrlDeleteSchedule;
            // Found again by this resource text in RenderDutyFinished, so both places must use the
            // same string.
            m_MenuBottom.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_DELETE_VISIBLE_DUTIES, "#", strImgURL));

            ////
            //// Delete Selected
            //// 
            strImgURL = ImageUrlDeleteSelectedDuty;
            // Built with the ID that HandleWebRequest gives the duty control as
            // DutyDeleteTriggerID.
            m_MenuBottom.MenuItems.Add(
                    new DDMenuItem(Resources.BUTTON_TEXT_DELETE_DUTY, strImgURL, ID_MENU_BTN_DELETE_DUTIES, true));

            ////
            //// Close
            //// 
            strImgURL = ImageUrlClose;
            // Closes the browser window through JavaScript.
            m_MenuBottom.MenuItems.Add(new DDMenuItem(Resources.BUTTON_TEXT_CLOSE, "JavaScript:window.close();", strImgURL));
        }
        
        /// <summary>
        /// Builds the single-account menu: schedule by timespan, schedule by timeblock, and remove
        /// from schedule. SUBID is left empty in each URL. The click data built in
        /// GetAccountControl names SUBID as its replace target and carries the account ID.
        /// </summary>
        protected virtual void InitContextMenuAccounts()
        {
            List<RequestParam> listParams   = null;
            object[] arrayParams            = null;
            DDMenuItem item                 = null;
            string strImgURL                = "";

            // Set before the skin and items are applied, and likewise for the multi-account menu.
            m_CtxtMenuAccounts.BackImageInRoot = true;

            if(!string.IsNullOrEmpty(MenuSkinID))
            {
                m_CtxtMenuAccounts.SkinID = MenuSkinID;
                m_CtxtMenuAccounts.ApplyStyleSheetSkin((Page)System.Web.HttpContext.Current.Handler);
            }

            // ShowScheduleTimespan STRING
            listParams = new List<RequestParam>();
            listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.webpage, "WebPageScheduleTimespan"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.task, WebPageScheduleTimespan.Tasks.AddTimespan.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            // Empty on purpose here; see the click data in GetAccountControl.
            listParams.Add(new RequestParam(RequestParam.ReqParams.SUBID, ""));
            arrayParams = new object[] { listParams };
            string strSchedule = WebIOHelper.GetInstance().GetCompiledRequestUrl("ShowScheduleTimespanWindow", arrayParams);

            // ShowScheduleTimeBlock STRING
            listParams = new List<RequestParam>();
            listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.webpage, "WebPageScheduleTimeblock"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.SUBID, ""));
            arrayParams = new object[] { listParams };
            string strShiftWork = WebIOHelper.GetInstance().GetCompiledRequestUrl("ShowScheduleTimeblockWindow", arrayParams);
            listParams = new List<RequestParam>();
            listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.SUBID, ""));
            arrayParams = new object[] { listParams };
            WebIOHelper.GetInstance().GetCompiledRequestUrl("ShowScheduleTimeblockWindow", arrayParams);

            // DeleteSchedule
            listParams = new List<RequestParam>();
            listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            // Triggers the DeleteDutiesByAccount branch of HandleWebRequest, which reads the
            // account from SUBID.
            listParams.Add(new RequestParam(RequestParam.ReqParams.action, Actions.DeleteDutiesByAccount.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.SUBID, ""));
            arrayParams = new object[] { 
                    Resources.ERROR_MESSAGE_CONFIRM_DEL_ACCOUNT, 
                    listParams
                };
            // ConfirmDeleteDuties receives the confirmation text first and the request parameters
            // second.
            string strConfirmDeleteAccount = WebIOHelper.GetInstance().GetCompiledRequestUrl("ConfirmDeleteDuties", arrayParams);


            ////
            //// Schedule
            //// 
            strImgURL = ImageUrlScheduleByTimespan;
            item = new DDMenuItem(Resources.CTXTMENU_ACCOUNTS_SCHEDULETIMESPAN, strSchedule, strImgURL);
            m_CtxtMenuAccounts.MenuItems.Add(item);

            ////
            //// ScheduleShiftWork
            //// 
            strImgURL = ImageUrlScheduleByTimeblock;
            item = new DDMenuItem(Resources.CTXTMENU_ACCOUNTS_SCHEDULETIMEBLOCK, strShiftWork, strImgURL);
            m_CtxtMenuAccounts.MenuItems.Add(item);

            ////
            //// Remove from Schedule
            //// 
            strImgURL = ImageUrlRemoveAccountsFromSchedule;
            item = new DDMenuItem(Resources.CTXTMENU_ACCOUNTS_REMOVE_SCHEDULE, strConfirmDeleteAccount, strImgURL);
            m_CtxtMenuAccounts.MenuItems.Add(item);
        }

        /// <summary>
        /// Builds the multi-account menu: shift-work scheduling and removal of all selected
        /// accounts. LISTID is left empty in both URLs. GetAccountControl passes the LISTID
        /// parameter name to the client markup function.
        /// </summary>
        protected virtual void InitContextMenuMultipleAccounts()
        {
            List<RequestParam> listParams   = null;
            object[] arrayParams            = null;
            DDMenuItem item                 = null;
            string strImgURL                = "";

            m_CtxtMenuMultipleAccounts.BackImageInRoot = true;

            if(!string.IsNullOrEmpty(MenuSkinID))
            {
                m_CtxtMenuMultipleAccounts.SkinID = MenuSkinID;
                m_CtxtMenuMultipleAccounts.ApplyStyleSheetSkin((Page)System.Web.HttpContext.Current.Handler);
            }

            // ShowScheduleShiftWork STRING
            listParams = new List<RequestParam>();
            listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.webpage, "WebPageScheduleShiftwork"));
            listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            // SUBEXTID carries the control's VisibleDate as a long date string, ASCII-encoded and
            // then Base64-encoded. The text depends on the current culture, and characters outside
            // ASCII become '?'.
            listParams.Add(new RequestParam(RequestParam.ReqParams.SUBEXTID, Convert.ToBase64String(new ASCIIEncoding().GetBytes(m_DutyControl.VisibleDate.ToLongDateString()))));
            listParams.Add(new RequestParam(RequestParam.ReqParams.LISTID, ""));
            arrayParams = new object[] { listParams };
            string strShiftWork = WebIOHelper.GetInstance().GetCompiledRequestUrl("ShowScheduleShiftWorkWindow", arrayParams);

            // DeleteSchedule
            listParams = new List<RequestParam>();
            listParams.Add(new RequestParam(RequestParam.ReqParams.control, "ScheduleControl"));
            // Triggers the DeleteDutiesByAccounts branch of HandleWebRequest, which splits LISTID
            // on ';'.
            listParams.Add(new RequestParam(RequestParam.ReqParams.action, Actions.DeleteDutiesByAccounts.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.type, ScheduleType.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.id, ScheduleID.ToString()));
            listParams.Add(new RequestParam(RequestParam.ReqParams.LISTID, ""));
            arrayParams = new object[] { 
                    Resources.ERROR_MESSAGE_CONFIRM_DEL_ACCOUNTS, 
                    listParams
                };
            string strConfirmDeleteAccounts = WebIOHelper.GetInstance().GetCompiledRequestUrl("ConfirmDeleteDuties", arrayParams);

            ////
            //// ScheduleShiftWork
            //// 
            strImgURL = ImageUrlScheduleByShiftWork;
            item = new DDMenuItem(Resources.CTXTMENU_MULTIPLE_ACCOUNTS_SCHEDULESHIFTWORK, strShiftWork, strImgURL);
            m_CtxtMenuMultipleAccounts.MenuItems.Add(item);

            ////
            //// Remove from Schedule
            //// 
            strImgURL = ImageUrlRemoveAccountsFromSchedule;
            item = new DDMenuItem(Resources.CTXTMENU_ACCOUNTS_REMOVE_SCHEDULE, strConfirmDeleteAccounts, strImgURL);
            m_CtxtMenuMultipleAccounts.MenuItems.Add(item);
        }
        #endregion

        #region Statics
        /// <summary>
        /// Removes the stored date, so the next HandleWebRequest restores nothing from the session.
        /// It needs a current HttpContext with a session.
        /// </summary>
        public static void Clean()
        {
            // HACK - Holding the changed date
            System.Web.HttpContext.Current.Session.Remove("VIEWSTATE_KEY_LAST_DATE");
        }
        #endregion
    }
}
