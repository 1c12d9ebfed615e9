/*
 * Gives the application's Web Forms pages a common base. It sends each request to virtual action
 * hooks, keeps paging counters and builds paged SQL Server queries, stores per-page values in
 * session and view state, and supplies helpers for menus, layout tables and auto-refreshing
 * tables. OnPageLoad first checks the posted Save and Delete buttons and other postbacks, then an
 * action parameter in the URL. Only when neither is handled does it call OnActionPageLoad. Paging
 * works through shared instance state, so TotalRecordCount and PageIndex must be set before the
 * paged-query and LINQ helpers read them. Static page methods answer client-side calls for entity
 * search, auto-refresh state and alert availability.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Web.UI;
using System.Data;
using System.Data.Odbc;
using Evtaria.Web.Helper;
using Evtaria.Web.Http;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Database;
using Evtaria.Web.UI.Tenants;
using Evtaria.Web.UI.Controls.DropDownMenu;

using Evtaria.Xml.Xsl;
using System.Xml.Serialization;
using Evtaria.Web.UI.Modules;
using Evtaria.Common.Text;
using System.Web.Services;
using System.Runtime.Serialization.Json;
using System.Web.Script.Serialization;
using Evtaria.Web.UI.Controls;
using Evtaria.Common;
using Evtaria.Web.UI.Users;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Models;
using System.Web.SessionState;
using Evtaria.Web.UI.Controls.DropDownAccountSelector;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Derived pages override the OnAction hooks and OnHandlePostBack. The rest of the class is
    /// shared plumbing on top of FundamentalBasePage.
    /// </summary>
    public abstract class BasePage : FundamentalBasePage
    {
        protected const String NAVIGATE_PARAM_1 = "param1";
        /// <summary>
        /// Fixed page size used by all the paging arithmetic below and as the result limit of
        /// GetElementsFromSearch. Changing it shifts RecordsFrom, LastPageIndex and every TOP value
        /// in the paged SQL.
        /// </summary>
        public const long MAX_RECORDS_PER_PAGE = 10;
        public const String CHECKBOX_TABLEITEM_NAME = "chk_TableItem";
        protected const String BUTTON_DELETE_NAME = "DeleteButton";
        /// <summary>
        /// The posted form value must equal this same name for DoActionsArrivedByPOST to treat the
        /// request as Save. BUTTON_DELETE_NAME follows the same rule for Delete.
        /// </summary>
        public const String BUTTON_SAVE_NAME = "SaveButton";
        protected const String DELETE_ELEMENTS = "DeleteButton_1";
        protected const String APPENDIX = "";
        /// <summary>
        /// These are appSettings keys read by LoadWebConfiguration. The boolean ones count as
        /// enabled only when their value is exactly "1".
        /// </summary>
        protected const string APP_CONFIG_ITEM_AUTO_REFRESH_INTERVAL = "AutoRefreshIntervalMilliseconds";
        protected const string APP_CONFIG_ITEM_TICKET_NOTIFY_MANAGERS = "ManualAlertNotifyManagers";
        protected const string APP_CONFIG_ITEM_TICKET_NOTIFY_ORIGINATOR = "ManualAlertNotifyOriginator";
        protected const string APP_CONFIG_ITEM_TICKET_NOTIFY_ESCMEMBERS = "ManualAlertNotifyEscMembers";
        protected const string APP_CONFIG_ITEM_TICKET_REINITIATE = "ManualAlertReInitiate";
        protected const string APP_CONFIG_ITEM_MESSAGE_SENDERID = "ManualMessageSenderID";
        protected const string APP_CONFIG_ITEM_MESSENGER_SUBMIT_AND_TRACK_DELAY = "MessengerSubmitAndTrackDelay";
        protected const string SEARCH_PARAM = "searchText";

        /// <summary>
        /// A derived page sets this to its auto-refreshing table. Render emits the client
        /// auto-refresh setup only while this field is non-null.
        /// </summary>
        protected MMTable      m_autoRefreshTable;


        /// <summary>
        /// The lowercase member names match the action request parameter. DoActionsArrivedByGET
        /// compares them case-sensitively through ToString, while CurrentAction parses them
        /// ignoring case.
        /// </summary>
        public enum StandardPageActions
        {
            none,
            add,
            edit,
            view,
            up,
            down
        }
        protected enum Browsers
        {
            Unknown,
            IE,
            Firefox,
            Chrome,
            Safari,
            Opera
        }

        /// <summary>
        /// Static, so one helper and one connection string serve every page in the process. It is
        /// created lazily by the Database property.
        /// </summary>
        private static Evtaria.Database.DatabaseHelper m_Database = null;

        /// <summary>
        /// A value of -1 means no page has been chosen yet. The PageIndex and TotalRecordCount
        /// setters keep these fields in step with MAX_RECORDS_PER_PAGE.
        /// </summary>
        private long m_lPageIndex = -1;
        private long m_lLastPageIndex = -1;
        private long m_lTotalRecordCount = 0;

        /// <summary>
        /// The PageIndex setter derives RecordsFrom. RecordsTo and ResultCount are only stored here
        /// and must be set by the caller.
        /// </summary>
        private long m_lRecordsFrom = 0;
        private long m_lRecordsTo = 0;
        private long m_lResultCount = 0;

        /// <summary>
        /// Session key suffix under which CurrentID keeps the record ID across postbacks.
        /// </summary>
        protected const String CURRENT_ID = "CURRENT_ID";

        private DataPaging m_Paging = new DataPaging();

        /// <summary>
        /// Factory that GetFromSession calls to build a value when no cached copy is available.
        /// </summary>
        public delegate object GetObjectDelegate();

        /// <summary>
        /// IDs given to the menu buttons built by the GetNextButton, GetFinishButton,
        /// GetBackButton, GetCancelButton and GetSaveButton factories further down.
        /// </summary>
        protected const String ID_BUTTON_NEXT = "BUTTON_NEXT";
        protected const String ID_BUTTON_FINISH = "ID_BUTTON_FINISH";
        protected const String ID_BUTTON_BACK = "BUTTON_BACK";
        protected const string ID_BUTTON_CANCEL = "BUTTON_CANCEL";
        protected const string ID_BUTTON_SAVE = "ID_BUTTON_SAVE";

        /// <summary>
        /// The constructor's call to LoadWebConfiguration overwrites these initializers. It starts
        /// each flag at false and the delay at 2000 ms.
        /// </summary>
        private bool m_bWebConfigTicketNotifyManagers = true;
        private bool m_bWebConfigTicketNotifyOriginator = true;
        private bool m_bWebConfigTicketNotifyEscMembers = true;
        private bool m_bWebConfigTicketReInitiate = true;
        private bool m_bTakeUserAddressAsSenderID = true;
        private int m_nMessengerSubmitAndTrackDelay = 2000;

        /// <summary>
        /// CSS class put on both cells of the tables built by LayoutTextAndImage.
        /// </summary>
        private const string CSS_CLASS_LAYOUT_TABLE_CELL = "layoutTableCell";

        protected const String IMAGE_URL_SORT_UP   = "~/images/sort_up.png";
        protected const String IMAGE_URL_SORT_DOWN = "~/images/sort_down.png";

        protected const string DEFAULT_PWD = "B45A534B";

        /// <summary>
        /// Default hook that OnPageLoad runs when no POST button, postback handler or URL action
        /// claimed the request. Derived pages put their normal loading here.
        /// </summary>
        protected virtual void OnActionPageLoad( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// The other OnAction hooks are empty defaults. The dispatch methods call each one, passing
        /// the id request parameter where it applies.
        /// </summary>
        protected virtual void OnActionEdit( int nID )
        {
        }

        protected virtual void OnActionView(int nID)
        {
        }

        protected virtual void OnActionAdd()
        {
        }

        protected virtual void OnActionDelete()
        {
        }

        protected virtual void OnActionSave()
        {
        }

        protected virtual void OnActionUp( int nID )
        {
        }

        protected virtual void OnActionDown( int nID )
        {
        }


        /// <summary>
        /// DoActionsArrivedByPOST calls this only on postbacks that were not Save or Delete.
        /// Returning true marks the request as handled, which suppresses both the URL action
        /// dispatch and OnActionPageLoad.
        /// </summary>
        protected virtual bool OnHandlePost()
        {
            return OnHandlePostBack(PostBackEventTarget, PostBackEventArgument);
        }

        /// <summary>
        /// Override to handle a posted event by its target and argument. The default claims
        /// nothing.
        /// </summary>
        protected virtual bool OnHandlePostBack(string strEventTarget, string strEventArgument)
        {
            return false;
        }


        /// <summary>
        /// Written by CheckIfServerSuspended, and false until that method has run on this instance.
        /// </summary>
        protected virtual bool ServerSuspended
        {
            get;
            set;
        }

        

        /// <summary>
        /// Classifies the request by substring search of the User-Agent header, and the first
        /// matching branch wins. The order of checks therefore decides the result: a Chrome agent
        /// string, which also mentions Safari, yields Chrome.
        /// </summary>
        protected BasePage.Browsers Browser
        {
            get
            {
                string user = Request.Headers["User-Agent"];

                // A missing header gives Unknown rather than an exception.
                if (user == null)
                {
                    return BasePage.Browsers.Unknown;
                }

                if (user.IndexOf("chrome", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return BasePage.Browsers.Chrome;
                }
                else if (user.IndexOf("opera", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return BasePage.Browsers.Opera;
                }
                else if (user.IndexOf("firefox", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return BasePage.Browsers.Firefox;
                }
                else if (user.IndexOf("ie", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return BasePage.Browsers.IE;
                }
                else if (user.IndexOf("safari", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return BasePage.Browsers.Safari;
                }
                else
                {
                    return BasePage.Browsers.Unknown;
                }
            }
        }

        /// <summary>
        /// On first access this creates the shared helper and copies in the
        /// ConnectionStringMMXSPODBC connection string. If that entry is missing, the helper keeps
        /// the connection string it started with. The setter replaces the instance for every page.
        /// </summary>
        public static Evtaria.Database.DatabaseHelper Database
        {
            get
            {
                if (m_Database == null)
                {
                    m_Database = new Evtaria.Database.DatabaseHelper();

                    ConnectionStringSettings connectionStringSettings = ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"];
                    if (connectionStringSettings != null)
                    {
                        m_Database.ConnectionString = connectionStringSettings.ConnectionString;
                    }
                }
                return m_Database;
            }
            set
            {
                m_Database = value;
            }
        }

        /// <summary>
        /// Zero-based page number. Setting it also derives the one-based first record number: index
        /// 2 gives RecordsFrom = 10 * 2 + 1 = 21.
        /// </summary>
        public long PageIndex
        {
            get
            {
                return m_lPageIndex;
            }
            set
            {
                m_lPageIndex = value;
                m_lRecordsFrom = (MAX_RECORDS_PER_PAGE * m_lPageIndex) + 1;
            }
        }

        public long LastPageIndex
        {
            get
            {
                return m_lLastPageIndex;
            }
            set
            {
                m_lLastPageIndex = value;
            }
        }

        /// <summary>
        /// Setting the count derives the last zero-based page index. 25 records give 25 / 10 = 2
        /// because of the remainder 5, and 30 records give 30 / 10 - 1 = 2, so both end on page
        /// index 2.
        /// </summary>
        public long TotalRecordCount
        {
            get
            {
                return m_lTotalRecordCount;
            }
            set
            {
                m_lTotalRecordCount = value;
                if ((m_lTotalRecordCount % MAX_RECORDS_PER_PAGE) > 0)
                {
                    m_lLastPageIndex = Math.Abs((m_lTotalRecordCount / MAX_RECORDS_PER_PAGE));
                }
                else
                {
                    m_lLastPageIndex = (Math.Abs((m_lTotalRecordCount / MAX_RECORDS_PER_PAGE))) - 1;
                }

                // Zero is rejected with ArgumentZeroException, but only after both fields have
                // been written, which leaves LastPageIndex at -1.
                if (value == 0)
                {
                    throw new ArgumentZeroException();
                }
            }
        }

        public long RecordsFrom
        {
            get
            {
                return m_lRecordsFrom;
            }
            set
            {
                m_lRecordsFrom = value;
            }
        }
        public long RecordsTo
        {
            get
            {
                return m_lRecordsTo;
            }
            set
            {
                m_lRecordsTo = value;
            }
        }

        public long ResultCount
        {
            get
            {
                return m_lResultCount;
            }
            set
            {
                m_lResultCount = value;
            }
        }

        public DataPaging Paging
        {
            get
            {
                return m_Paging;
            }
        }



        /// <summary>
        /// Parses the action parameter into StandardPageActions, ignoring case. A missing or
        /// unknown value yields none.
        /// </summary>
        protected virtual StandardPageActions CurrentAction
        {
            get
            {
                // A null parameter returns none before parsing, because EnumTryParse calls Replace
                // on its input.
                String strAction = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.action);

                if (strAction == null)
                {
                    return StandardPageActions.none;
                }

                StandardPageActions eRes;
                if (!EnumTryParse(strAction, out eRes))
                {
                    eRes = StandardPageActions.none;
                }

                return eRes;
            }
        }

        /// <summary>
        /// Parses an enum value by its name, ignoring case. Spaces in the name are treated as underscores.
        /// </summary>
        public static bool EnumTryParse<T>(string strType, out T result)
        {
            // strType must not be null. Replacing spaces first lets a value like "move up" match a
            // member named move_up.
            var strTypeFixed = strType.Replace(' ', '_');
            // Enum.IsDefined matches names case-sensitively, so this path only takes exact
            // spellings. Any other casing falls through to the loop below.
            if (Enum.IsDefined(typeof(T), strTypeFixed))
            {
                result = (T)Enum.Parse(typeof(T), strTypeFixed, true);
                return true;
            }
            else
            {
                // This is the case-insensitive fallback: "Edit" finds the member edit and parses
                // that member's own name. No match gives default(T) and false.
                foreach (string value in Enum.GetNames(typeof(T)))
                {
                    if (value.Equals(strTypeFixed, StringComparison.OrdinalIgnoreCase))
                    {
                        result = (T)Enum.Parse(typeof(T), value);
                        return true;
                    }
                }
                result = default(T);
                return false;
            }
        }

        /// <summary>
        /// The raw, unparsed action string, which DoActionsArrivedByGET compares case-sensitively.
        /// </summary>
        protected virtual String CurrentActionString
        {
            get
            {
                return WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.action);                
            }
        }

        /// <summary>
        /// On the first request the ID comes from the id request parameter and is stored in session
        /// under this page's path. Postbacks read it back from session, falling back to -1. The
        /// setter changes the ID kept for later postbacks.
        /// </summary>
        protected virtual int CurrentID
        {
            get
            {
                if (this.IsPostBack == false)
                {
                    int id = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.id);
                    SetStateInt(CURRENT_ID, id);
                    return id;
                }
                else
                {
                    // GetStateInt only resets on non-postbacks, so on this branch it is a plain
                    // session read.
                    return GetStateInt(CURRENT_ID, -1);
                }
            }
            set
            {
                SetStateInt(CURRENT_ID, value);                
            }
        }

        /// <summary>
        /// Configuration flags exposed read-only to derived pages. LoadWebConfiguration shows how
        /// each one is read.
        /// </summary>
        protected bool WebConfigTicketNotifyManagers
        {
            get { return m_bWebConfigTicketNotifyManagers; }
        }

        protected bool WebConfigTicketNotifyOriginator
        {
            get { return m_bWebConfigTicketNotifyOriginator; }
        }

        protected bool WebConfigTicketNotifyEscMembers
        {
            get { return m_bWebConfigTicketNotifyEscMembers; }
        }

        protected bool WebConfigTicketReInitiate
        {
            get { return m_bWebConfigTicketReInitiate; }
        }

        protected bool TakeUserAddressAsSenderID
        {
            get { return m_bTakeUserAddressAsSenderID; }
        }

        protected int MessengerSubmitAndTrackDelay
        {
            get { return m_nMessengerSubmitAndTrackDelay; }
        }

        /// <summary>
        /// Configuration is read once per page instance, before any page event runs.
        /// </summary>
        public BasePage()
        {
            this.LoadWebConfiguration();
        }

        private void LoadWebConfiguration()
        {
            // auto refresh
            int lRefreshInterval = -1;
            // Only a value that parses as Int32 is applied, and it goes to a static on MMTable, so
            // it affects every auto-refresh table in the process. Otherwise the existing interval
            // stays.
            if (Int32.TryParse(ConfigurationManager.AppSettings[APP_CONFIG_ITEM_AUTO_REFRESH_INTERVAL], out lRefreshInterval))
            {
                MMTable.AutoRefreshInterval = lRefreshInterval;
            }

            // ticket notify managers
            this.m_bWebConfigTicketNotifyManagers = false;
            // A missing or empty key, or any value other than exactly "1" (including "true"),
            // leaves the flag false. The same rule applies to the four flags below.
            String AC_TICKET_NOTIFY_MANAGERS_STRING = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_TICKET_NOTIFY_MANAGERS];
            if (AC_TICKET_NOTIFY_MANAGERS_STRING != null && AC_TICKET_NOTIFY_MANAGERS_STRING.Length > 0)
            {
                this.m_bWebConfigTicketNotifyManagers = AC_TICKET_NOTIFY_MANAGERS_STRING.Equals("1");
            }

            // ticket notify originator
            this.m_bWebConfigTicketNotifyOriginator = false;
            String AC_TICKET_NOTIFY_ORIGINATOR_STRING = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_TICKET_NOTIFY_ORIGINATOR];
            if (AC_TICKET_NOTIFY_ORIGINATOR_STRING != null && AC_TICKET_NOTIFY_ORIGINATOR_STRING.Length > 0)
            {
                this.m_bWebConfigTicketNotifyOriginator = AC_TICKET_NOTIFY_ORIGINATOR_STRING.Equals("1");
            }

            // ticket notify escalation members
            this.m_bWebConfigTicketNotifyEscMembers = false;
            String AC_TICKET_NOTIFY_ESCMEMBERS_STRING = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_TICKET_NOTIFY_ESCMEMBERS];
            if (AC_TICKET_NOTIFY_ESCMEMBERS_STRING != null && AC_TICKET_NOTIFY_ESCMEMBERS_STRING.Length > 0)
            {
                this.m_bWebConfigTicketNotifyEscMembers = AC_TICKET_NOTIFY_ESCMEMBERS_STRING.Equals("1");
            }

            // ticket reinitiate
            this.m_bWebConfigTicketReInitiate = false;
            String AC_TICKET_REINITIATE_STRING = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_TICKET_REINITIATE];
            if (AC_TICKET_REINITIATE_STRING != null && AC_TICKET_REINITIATE_STRING.Length > 0)
            {
                this.m_bWebConfigTicketReInitiate = AC_TICKET_REINITIATE_STRING.Equals("1");
            }

            //SenderID
            this.m_bTakeUserAddressAsSenderID = false;
            String AC_SENDERID_STRING = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_MESSAGE_SENDERID];
            if(AC_SENDERID_STRING != null && AC_SENDERID_STRING.Length > 0)
            {
                this.m_bTakeUserAddressAsSenderID = AC_SENDERID_STRING.Equals("1");
            }

            // Messenger submit and track delay
            this.m_nMessengerSubmitAndTrackDelay = 2000;
            String AC_MSGSAT_DELAY_STRING = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_MESSENGER_SUBMIT_AND_TRACK_DELAY];
            int nMsgSATDelay;
            // The delay falls back to 2000 ms when the key is missing, empty or not an integer.
            // Zero and negative integers are accepted as they are.
            if (AC_MSGSAT_DELAY_STRING != null && AC_MSGSAT_DELAY_STRING.Length > 0 && int.TryParse(AC_MSGSAT_DELAY_STRING, out nMsgSATDelay))
            {
                this.m_nMessengerSubmitAndTrackDelay = nMsgSATDelay;
            }
        }

        /// <summary>
        /// The title is reset from resources on every load. The &amp;&amp; short-circuit fixes the
        /// order: POST handling runs first, the URL action only if POST handling claimed nothing,
        /// and OnActionPageLoad only if neither did.
        /// </summary>
        protected override void OnPageLoad(object sender, EventArgs e)
        {
            Title = Resources.StringTable.PAGE_TITLE;
            
            if ( DoActionsArrivedByPOST() == false
            &&   DoActionsArrivedByGET() == false 
            )
            {
                OnActionPageLoad(sender, e);
            }
        }

        /// <summary>
        /// Sends the action request parameter to the matching hook, passing the id parameter, which
        /// is read even for add, where it is not used. Comparison is case-sensitive, so "Edit" is
        /// not dispatched here.
        /// </summary>
        protected bool DoActionsArrivedByGET()
        {       
            String strAction = CurrentActionString;
            
            // With no action parameter, OnPageLoad falls back to OnActionPageLoad.
            if (strAction == null)
            {
                return false;
            }

            int nId = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.id);

            // There is no IsPostBack check here. A postback not claimed by DoActionsArrivedByPOST
            // is still dispatched whenever CurrentActionString returns an action.
            if (strAction == "up")
            {
                OnActionUp(nId);
                return true;
            }
            else if (strAction == "down")
            {
                OnActionDown(nId);
                return true;
            }
            else if (strAction == StandardPageActions.add.ToString())
            {
                OnActionAdd();
                return true;
            }
            else if (strAction == StandardPageActions.edit.ToString())
            {
                OnActionEdit(nId);
                return true;
            }
            else if (strAction == StandardPageActions.view.ToString())
            {
                OnActionView(nId);
                return true;
            }
            else
            {
                return false;
            }


        }



        /// <summary>
        /// Save is checked before Delete, so a form carrying both values runs only OnActionSave.
        /// Each button counts as pressed only when its posted value equals its own name.
        /// </summary>
        private bool DoActionsArrivedByPOST()
        {
            bool bRes = false;

            if (Request.Form[BUTTON_SAVE_NAME] == BUTTON_SAVE_NAME)
            {
                OnActionSave();
                return true;
            }
            else if (Request.Form[BUTTON_DELETE_NAME] == BUTTON_DELETE_NAME)
            {
                OnActionDelete();
                return true;
            }
            else if (IsPostBack == true && OnHandlePost())
            {
                return true;
            }

            return bRes;
        }


        /// <summary>
        /// Turns the paging state into Skip and Take arguments, where null means no limit. Page
        /// index 0, or the unset -1, skips nothing. With 25 records, page 1 gives skip 10 and take
        /// 10. Page 2 gives skip 20 and take null because 25 &lt; 30, so the remaining 5 rows come
        /// back.
        /// </summary>
        protected void GetPagingParametersForLinq(out Nullable<int> nSkip, out Nullable<int> nTake)
        {
            if (m_lPageIndex <= 0)
            {
                nSkip = null;
            }
            else
            {
                nSkip = (int)(m_lPageIndex * MAX_RECORDS_PER_PAGE);
            }
            if (m_lTotalRecordCount < ((m_lPageIndex + 1) * MAX_RECORDS_PER_PAGE))
            {
                nTake = null;
            }
            else
            {
                nTake = (int)MAX_RECORDS_PER_PAGE;
            }
        }

        /// <summary>
        /// Builds a nested TOP query for SQL Server. The innermost SELECT TOP takes the first rows
        /// in the requested order, the middle one reverses that order and keeps only this page's
        /// rows, and the outer one restores the requested order. TotalRecordCount and PageIndex
        /// must be set first.
        /// </summary>
        private String GetPagedQuerySQLServer(String strInnerSQL, String strOrderBy, bool bAsc)
        {
            String strPagedQuerySQL = "";

            String strPagedFirstPartSQL = "";
            String strPagedSecondPartSQL = "";

            String strOrderByAsc = "";
            String strOrderByDesc = "";

            // Each comma in strOrderBy gets a direction appended. With bAsc true, "Name,Date"
            // becomes "Name ASC,Date ASC" for the forward order and "Name DESC,Date DESC" for the
            // reverse; bAsc false swaps the two.
            if (bAsc == true)
            {
                strOrderByAsc = strOrderBy.Replace(",", " ASC,");
                strOrderByAsc += " ASC";
                strOrderByDesc = strOrderBy.Replace(",", " DESC,");
                strOrderByDesc += " DESC";
            }
            else
            {
                strOrderByAsc = strOrderBy.Replace(",", " DESC,");
                strOrderByAsc += " DESC";
                strOrderByDesc = strOrderBy.Replace(",", " ASC,");
                strOrderByDesc += " ASC";
            }

            strPagedFirstPartSQL = "SELECT * FROM (SELECT TOP ";

            // Outer TOP: a short last page takes only what is left, so 25 records on page 2 give
            // 25 - 20 = 5. Full pages take 10.
            if (m_lTotalRecordCount < ((m_lPageIndex + 1) * MAX_RECORDS_PER_PAGE))
            {
                long lLastPageRecords = m_lTotalRecordCount - (m_lPageIndex * MAX_RECORDS_PER_PAGE);
                strPagedFirstPartSQL += lLastPageRecords.ToString();
            }
            else
            {
                strPagedFirstPartSQL += MAX_RECORDS_PER_PAGE.ToString();
            }

            strPagedFirstPartSQL += " * FROM (SELECT TOP ";

            // Inner TOP covers every row up to the end of this page. That is 10 on the first page,
            // the whole count on a short last page, and otherwise (index + 1) * 10, such as 20 for
            // page 1.
            if (m_lPageIndex <= 0)
            {
                strPagedFirstPartSQL += MAX_RECORDS_PER_PAGE.ToString();
            }
            else if (m_lTotalRecordCount < ((m_lPageIndex + 1) * MAX_RECORDS_PER_PAGE))
            {
                strPagedFirstPartSQL += m_lTotalRecordCount.ToString();
            }
            else
            {
                long lCnt = (m_lPageIndex + 1) * MAX_RECORDS_PER_PAGE;
                strPagedFirstPartSQL += lCnt.ToString();
            }

            strPagedFirstPartSQL += " * FROM";

            // {0} is the requested order and {1} its reverse. For page 1 of 25 records, the query
            // takes rows 1–20, keeps the last 10 of them in reverse order, and sorts those back,
            // giving rows 11–20.
            strPagedSecondPartSQL = "z ORDER BY {0}";
            strPagedSecondPartSQL += ") y ORDER BY {1}";
            strPagedSecondPartSQL += ") x ORDER BY {0};";
            strPagedSecondPartSQL = String.Format(strPagedSecondPartSQL, strOrderByAsc, strOrderByDesc);

            strPagedQuerySQL = strPagedFirstPartSQL + " (" + strInnerSQL + ") " + strPagedSecondPartSQL;
            return strPagedQuerySQL;
        }

        /// <summary>
        /// Reads the query parts from the handler's PagedQueryParams. The result is an empty string
        /// when InnerSQL or OrderBy is null, and a null Asc means descending.
        /// </summary>
        private String GetPagedQuerySQLServer(IDataHandler dataHandler)
        {
            if (dataHandler.PagedQueryParams.InnerSQL == null)
                return "";

            if (dataHandler.PagedQueryParams.OrderBy != null)
            {
                if (dataHandler.PagedQueryParams.Asc != null)
                {
                    return GetPagedQuerySQLServer(dataHandler.PagedQueryParams.InnerSQL, dataHandler.PagedQueryParams.OrderBy, dataHandler.PagedQueryParams.Asc.Value);
                }
            }
            if (dataHandler.PagedQueryParams.OrderBy != null)
            {
                return GetPagedQuerySQLServer(dataHandler.PagedQueryParams.InnerSQL, dataHandler.PagedQueryParams.OrderBy, false);
            }
            return "";
        }

        private String GetPagedQueryOracle()
        {
            return "";
        }

        /// <summary>
        /// Runs the built paged query through the shared Database helper, passing bThrowException
        /// on to ExecuteSQLQuery.
        /// </summary>
        private OdbcDataReader GetDBContentPageByPageSQLServer(String strInnerSQL, String strOrderBy, bool bAsc, bool bThrowException)
        {
            return Database.ExecuteSQLQuery(GetPagedQuerySQLServer(strInnerSQL, strOrderBy, bAsc), bThrowException);
        }

        /// <summary>
        /// Defaults are descending order and no exception from the query helper.
        /// </summary>
        protected OdbcDataReader GetDBContentPageByPage(String strInnerSQL, String strOrderBy)
        {
            return GetDBContentPageByPage(strInnerSQL, strOrderBy, false, false);
        }

        protected OdbcDataReader GetDBContentPageByPage(String strInnerSQL, String strOrderBy, bool bAsc)
        {
            return GetDBContentPageByPage(strInnerSQL, strOrderBy, bAsc, false);
        }

        /// <summary>
        /// Only SQL Server is handled. For any other DatabaseType the result is null, so callers
        /// must check for null.
        /// </summary>
        protected OdbcDataReader GetDBContentPageByPage(String strInnerSQL, String strOrderBy, bool bAsc, bool bThrowException)
        {
            if (Database.DatabaseType == DatabaseHelper.DBType.SQLServer)
                return GetDBContentPageByPageSQLServer(strInnerSQL, strOrderBy, bAsc, bThrowException);
            
            return null;
        }

        /// <summary>
        /// Like GetDBContentPageByPage, except the handler supplies the query parts and is passed
        /// to ExecuteSQLQuery. The boolean returned is that call's result.
        /// </summary>
        protected bool GetDBContentPaged(IDataHandler dataHandler)
        {
            return GetDBContentPaged(dataHandler, false);
        }

        protected bool GetDBContentPaged(IDataHandler dataHandler, bool bThrowException)
        {
            return Database.ExecuteSQLQuery(dataHandler, GetPagedQuerySQLServer(dataHandler), bThrowException);
        }

        /// <summary>
        /// Appends the current user's identity name after the separator, so the same setting gets a
        /// separate key for each user.
        /// </summary>
        public String GetCookieSettingKeyForUser(string strParameter)
        {
            return strParameter + INDEXER_SEPERATOR + User.MMIdentity.Name;
        }

        /// <summary>
        /// Shortens strValue to iMaxLength through StringHelper.SafeSubstring when it is longer,
        /// and returns shorter strings unchanged. strValue must not be null, because its Length is
        /// read first.
        /// </summary>
        protected String GetText(String strValue, int iMaxLength)
        {
            if (strValue.Length > iMaxLength)
            {
                return StringHelper.SafeSubstring(strValue, 0, iMaxLength);
            }

            return strValue;

        }
        
        /// <summary>
        /// Always returns a 9x9 image so that rows line up. When alerts are available, a
        /// transparent pixel fills the space instead of the forbidden icon, with no tooltip.
        /// </summary>
        public Image GetAlertsUnavailableImage(bool bUnavailable, String strCssClass)
        {
            Image alertsUnavailableImage = new Image();
            alertsUnavailableImage.CssClass = strCssClass;
            alertsUnavailableImage.Width = new Unit(9);
            alertsUnavailableImage.Height = new Unit(9);

            if (bUnavailable)
            {
                alertsUnavailableImage.ImageUrl = "../images/Alarm/Forbidden_small.png";
                alertsUnavailableImage.ToolTip = Resources.StringTable.ALERTS_OFF_TOOLTIP;
            }
            else
            {
                alertsUnavailableImage.ImageUrl = "../images/clearpixel.gif";
            }

            return alertsUnavailableImage;
        }

        

     

        /// <summary>
        /// Delegates to ValidationManager. UpdateValidation puts this text into the error header.
        /// </summary>
        public String BuildValidationErrorMessageString()
        {
            return ValidationManager.GetValidationErrorMessageString();           
        }
        /// <summary>
        /// Same as the three-argument overload with bResetOnGet true.
        /// </summary>
        public int GetStateInt(String strKey, int iDefaultValue)
        {
            return GetStateInt(strKey, iDefaultValue, true);
        }
        /// <summary>
        /// Reads an int kept in session under GetKey's page-path key. On a first, non-postback
        /// request with bResetOnGet, the stored value is overwritten with the default and the
        /// default is returned, so a value set earlier in that same request is lost. On postbacks a
        /// missing entry gives the default, and a stored value of another type makes the cast
        /// throw.
        /// </summary>
        public int GetStateInt(String strKey, int iDefaultValue, bool bResetOnGet)
        {
            if (this.Page.IsPostBack == false && bResetOnGet == true)
            {
                this.Session[GetKey(strKey)] = iDefaultValue;
                return iDefaultValue;
            }
            if (this.Session[GetKey(strKey)] == null)
            {
                return iDefaultValue;
            }

            return (int)this.Session[GetKey(strKey)];
        }

        /// <summary>
        /// Prefixes keys with the URL path, which keeps state separate per page but ignores the
        /// query string. The same page opened for two different IDs in one session shares these
        /// entries.
        /// </summary>
        private string GetKey(string strKey)
        {
            return this.Page.Request.Url.AbsolutePath + "_" + strKey;
        }

        public void SetStateInt(String strKey, int iValue)
        {
            this.Session[GetKey(strKey)] = iValue;
        }

        /// <summary>
        /// Follows the same reset rule as GetStateInt with reset on. A first request stores and
        /// returns strValue, and postbacks return the stored string, or strValue if there is none.
        /// </summary>
        public String GetStateString(String strKey, String strValue)
        {
            if (this.Page.IsPostBack == false)
            {
                this.Session[GetKey(strKey)] = strValue;
                return strValue;
            }
            else
            {
                if (this.Session[GetKey(strKey)] == null)
                {
                    return strValue;
                }
                else
                {
                    return (String)this.Session[GetKey(strKey)];
                }
            }

        }

        public void SetStateString(String strKey, String strValue)
        {
            this.Session[GetKey(strKey)] = strValue;
        }

        /// <summary>
        /// Boolean counterpart of GetStateString, with the same unconditional reset on non-postback
        /// requests.
        /// </summary>
        public bool GetStateBool(String strKey, bool bDefaultValue)
        {
            if (this.Page.IsPostBack == false)
            {
                this.Session[GetKey(strKey)] = bDefaultValue;
                return bDefaultValue;
            }
            else
            {
                if (this.Session[GetKey(strKey)] == null)
                {
                    return bDefaultValue;
                }
                else
                {
                    return (bool)this.Session[GetKey(strKey)];
                }
            }
        }

        public void SetStateBool(String strKey, bool bValue)
        {
            this.Session[GetKey(strKey)] = bValue;
        }

        /// <summary>
        /// ViewState values travel with the page's own round-trip state. Unlike the session helpers
        /// they are never reset on first requests, and a missing key gives the default.
        /// </summary>
        public bool GetViewStateBool(String strKey, bool bDefaultValue)
        {
            if (this.ViewState[strKey] == null)
            {
                return bDefaultValue;
            }
            else
            {
                return (bool)this.ViewState[strKey];
            }
        }

        public void SetViewStateBool(String strKey, bool bValue)
        {
            this.ViewState[strKey] = bValue;
        }

        public int GetViewStateInt(String strKey, int nDefaultValue)
        {
            if(this.ViewState[strKey] == null)
            {
                return nDefaultValue;
            }
            else
            {
                return (int)this.ViewState[strKey];
            }
        }

        public void SetViewStateInt(String strKey, int nValue)
        {
            this.ViewState[strKey] = nValue;
        }

        public void SetViewStateString(String strKey, string strValue)
        {
            this.ViewState[strKey] = strValue;
        }

        /// <summary>
        /// Returns null when the key is missing or holds something other than a string.
        /// </summary>
        public String GetViewStateString(String strKey)
        {
            return this.ViewState[strKey] as String;            
        }       
        
        /*Helper function to add the odd/even css classes to the rows and cells of a table
         * Parameters: dynamic created html table
         * Usage: 
         * ProcessTableGeneral(html table);
         */
        protected void ProcessTableGeneral(HtmlTable tbGeneral)
        {
            // Only visible rows are counted, so hidden rows do not break the odd/even alternation.
            // The first visible row is odd and the second even.
            int nAlternatingCounter = 0;
            for (int i = 0; i < tbGeneral.Rows.Count; i++)
            {
                HtmlTableRow row = tbGeneral.Rows[i];
                if (row.Visible)                  
                {
                    ++nAlternatingCounter;
                    if (nAlternatingCounter % 2 == 0)
                    {
                        // The Last variant depends on the row's position in the whole table, so it
                        // applies only when the table's very last row is visible.
                        if (i == tbGeneral.Rows.Count - 1)
                        {
                            row.Attributes.Add("class", "TableGeneralRowEvenLast");
                        }
                        else
                        {
                            row.Attributes.Add("class", "TableGeneralRowEven");
                        }
                    }
                    else
                    {
                        if (i == tbGeneral.Rows.Count - 1)
                        {
                            row.Attributes.Add("class", "TableGeneralRowOddLast");
                        }
                        else
                        {
                            row.Attributes.Add("class", "TableGeneralRowOdd");
                        }
                    }

                    for (int j = 0; j < row.Cells.Count; j++)
                    {
                        HtmlTableCell cell = row.Cells[j];
                        // Cells that already have a class are left alone. Otherwise the class
                        // follows the cell's position, and index 0 is checked first, so a
                        // single-cell row gets TableGeneralCellFirst.
                        if (cell.Attributes["class"] == null)
                        {
                            if (j == 0)
                            {
                                cell.Attributes.Add("class", "TableGeneralCellFirst");
                            }
                            else if (j == row.Cells.Count - 1)
                            {
                                cell.Attributes.Add("class", "TableGeneralCellMiddle");
                            }
                            else
                            {
                                cell.Attributes.Add("class", "TableGeneralCellLast");
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Static page method called from script by GET with session enabled. There is no page
        /// instance, so the user context and culture are restored before anything else. It returns
        /// at most MAX_RECORDS_PER_PAGE matches as DropDownAccount items.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public static Controls.DropDownAccountSelector.DropDownAccount[] GetElementsFromSearch(string searchText, string searchType, int nExtraInfoType, int entityId, int entityType)
        {
            MMIdentity.RestoreUserContextFromSession(true);
            LanguageDisplayManager.SetDefaultLanguageCulture();
            var result = new List<Controls.DropDownAccountSelector.DropDownAccount>();

            // Formatting the watermark with an empty argument and trimming trailing spaces yields
            // its fixed prefix. Text that starts with it is the placeholder still showing in the
            // box, so it is searched as an empty string. searchText must not be null.
            var startValue = string.Format(Resources.StringTable.ALERT_POLICY_DESTINATION_SEARCH_WATERMARK, string.Empty).TrimEnd();
            if (searchText.StartsWith(startValue))
            {
                searchText = string.Empty;
            }

            var userInfo = MMIdentity.Current.UserInfo;
            var isGlobalAdmin = userInfo.IsGlobalAdmin();
            // Global administrators search system-wide; everyone else searches within tenant
            // scope.
            var scopeType = isGlobalAdmin ? ScopeTypes.System : ScopeTypes.Tenant;
            // The tenant selection is read from the current session for the requested entity type.
            // Without an HTTP context or a selection, the null-conditional operators leave
            // TenantIds null.
            var tenantIds = TenantSelectionManager.GetSelectedTenantIDs(HttpContextManager.GetCurrentHttpContext()?.Session, (EntityTypes)entityType)?.ToArray();

            var parameters = new EntityDataManager.QueryEntitiesParameters(userInfo, scopeType, isGlobalAdmin)
            {
                EntityTypes = EnumHelper.ParseToEnum(searchType, true, EntityTypes.None),
                SearchText = searchText,
                Take = (Int32)MAX_RECORDS_PER_PAGE,
                TenantIds = tenantIds
            };

            // Entity types not listed in either case add nothing, so the result is an empty array.
            switch (parameters.EntityTypes)
            {
                case EntityTypes.Tenant:
                    List<Entity> additionalEntities = null;
                    // nExtraInfoType is a bit set: bit 1 adds the all-teams entity and bit 2
                    // includes public tenant entities. A value of 3 enables both, and 0 enables
                    // neither.
                    if ((nExtraInfoType & 1) > 0)
                    {
                        additionalEntities = new List<Entity>();
                        additionalEntities.Add(global::TeamManager.GetAllTeamsEntity());
                    }
                    parameters.AdditionalEntities = additionalEntities;
                    parameters.WithPublicTenantEntities = (nExtraInfoType & 2) > 0;
                    var tenantEntities = EntityManager.GetEntities(parameters);

                    foreach (var entity in tenantEntities)
                    {
                        // The all-teams entry is found by == against the entity added above, and
                        // it carries a confirmation text for the client.
                        if (additionalEntities != null && entity == additionalEntities[0])
                        {
                            var d = new Controls.DropDownAccountSelector.DropDownAccount(entity.ID.GetValueOrDefault(), entity.Name, entity.DisplayName, searchType);
                            d.Confirm = Resources.StringTable.CALLOUTS_RAISE_WARN_ALL_TEAMS;
                            result.Add(d);
                        }
                        else
                        {
                            result.Add(new Controls.DropDownAccountSelector.DropDownAccount(entity.ID.GetValueOrDefault(), entity.Name, entity.DisplayName, searchType));
                        }
                    }

                    break;
                case EntityTypes.Person:
                case EntityTypes.User:
                case EntityTypes.Team:
                case EntityTypes.Schedule:
                case EntityTypes.Feed:
                case EntityTypes.Administrator:
                case EntityTypes.Recipient:
                    var entities = EntityManager.GetEntities(parameters);

                    foreach (var entity in entities)
                    {
                        result.Add(new Controls.DropDownAccountSelector.DropDownAccount(entity.ID.GetValueOrDefault(), entity.Name, entity.DisplayName, searchType));
                    }
                    break;
            }
            return (result.ToArray());
        }

        /// <summary>
        /// Expects "id;state". The split drops empty fields, and the first two remaining fields are
        /// read. The state is true only for "true" in any case, so "grid1;TRUE" stores true under
        /// AUTOREFRESH_grid1 in session. Fewer than two fields make the indexing throw. The return
        /// value is always true.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public static bool SetAutoRefresh(String strParams)
        {
            string[] aParams = strParams.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            string id = aParams[0];
            bool enabled = aParams[1].Equals("true", StringComparison.InvariantCultureIgnoreCase);

            string key = "AUTOREFRESH_" + id;

            System.Web.HttpContext.Current.Session[key] = enabled;

            return true;
        }

        

        /// <summary>
        /// Emits the client-side auto-refresh setup for m_autoRefreshTable before the page itself
        /// renders, so the registered startup scripts are written in this response.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (m_autoRefreshTable != null)
            {
                var scriptManager = ScriptManager.GetCurrent(this);

                // On postbacks, scripts collected by the table's menu controls are registered
                // again through ScriptManager under a key built from the controls' UniqueID, so
                // they are sent again on each postback.
                if (Page.IsPostBack && scriptManager != null && m_autoRefreshTable != null && m_autoRefreshTable.MenuAdditionalControls != null && !string.IsNullOrEmpty(m_autoRefreshTable.MenuAdditionalControls.ScriptsForRegistration))
                {
                    ScriptManager.RegisterStartupScript(this, this.GetType(), m_autoRefreshTable.MenuAdditionalControls.UniqueID + "_script", m_autoRefreshTable.MenuAdditionalControls.ScriptsForRegistration ?? "", true);
                }
           
                var currentObjectState = m_autoRefreshTable.DescriptionHeader.ToWebControl(m_autoRefreshTable.Paging, m_autoRefreshTable.ID, m_autoRefreshTable.IsAutoRefreshEnabled);
                
                string scriptForRegistration = string.Empty;

                // Each assignment below sets a global variable that the client script reads.
                // StandardAutoRefreshInit must come last, after all of those values are set.
                if (m_autoRefreshTable.DescriptionHeader.UseStandardPostbackAutoRefresh)
                {    
                    //Gets or sets the session ID that allows storing and restoring the state of auto-refresh checkbox
                    scriptForRegistration += string.Format("m_strAutoRefreshSessionId = '{0}';", m_autoRefreshTable.DescriptionHeader.AutoRefreshID);
             
                    //Gets or sets the table Id
                    scriptForRegistration += string.Format("m_strAutoRefreshTableId = '{0}';", m_autoRefreshTable.ID);
                   
                    //Gets or sets the progress updatepanel id
                    scriptForRegistration += string.Format("m_strIdRefreshProgTable = '{0}';", m_autoRefreshTable.DescriptionHeader.AutoRefreshProgressID + m_autoRefreshTable.ID);
                   
                    //Gets or sets the control info updatepanel id
                    scriptForRegistration += string.Format("m_strIdRefreshCountingTable = '{0}';", m_autoRefreshTable.DescriptionHeader.AutoRefreshControlInfoID + m_autoRefreshTable.ID);
                   
                    //Gets or sets Id of the header label that will be updated with the auto-refresh description
                    scriptForRegistration += string.Format("m_strIdRefreshCounter = '{0}';", m_autoRefreshTable.DescriptionHeader.AutoRefreshCounterID);
                   
                    //Gets or sets the function which will be triggered for the content update
                    scriptForRegistration += string.Format("m_FunctionToReload = function() {{ {0} ;}};", m_autoRefreshTable.DescriptionHeader.StandardPostbackAutoRefreshClientFunction);
                    
                    //Gets or sets the ID for the auto-refresh checkbox control
                    scriptForRegistration += string.Format("m_strCheckBoxId = '{0}';", m_autoRefreshTable.DescriptionHeader.AutoRefreshCheckboxID);
                   
                    //Sets the auto-refresh in the header control 
                    //If the current auto-refresh state is "on" for any reason, the js function will restore the control and starts the auto-refresh
                    scriptForRegistration += "StandardAutoRefreshInit();";
                }

                // The script is empty when the header does not use the standard postback
                // auto-refresh, and then nothing is registered.
                if (!string.IsNullOrEmpty(scriptForRegistration))
                {
                    //This part is necessary to init auto-refresh based on the current state at the first table load from the page
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "Reloader_script", scriptForRegistration, true);
                }

            }
            base.Render(writer);
        }

        public Control AddAutoRefreshHandler(CheckBox chkAutoRefresh)
        {
            return chkAutoRefresh;
        }

        /// <summary>
        /// Wraps the container's table in an inline UpdatePanel that refreshes on every
        /// asynchronous postback. The fixed ID allows only one such panel per naming container.
        /// </summary>
        public Control AddTableHandler(MessageMasterTableContainer sender)
        {
            UpdatePanel autoRefreshUpdatePanel = new UpdatePanel() { ID = "autoRefreshUpdatePanel", RenderMode = UpdatePanelRenderMode.Inline, UpdateMode = UpdatePanelUpdateMode.Always };
            autoRefreshUpdatePanel.ContentTemplateContainer.Controls.Add(sender.Table);
            return autoRefreshUpdatePanel;
        }

        /// <summary>
        /// Event handler that replaces a tab's name literal with an UpdatePanel around it, so the
        /// tab caption can change on asynchronous postbacks. Appending the tab ID keeps the panel
        /// IDs unique across tabs.
        /// </summary>
        protected void TabControl_AddTabName(object sender, TabControl.AddTabNameEventArgs args)
        {
            UpdatePanel autoRefreshUpdatePanel = new UpdatePanel() 
            { 
                ID = "autoRefreshUpdatePanel" + args.Tab.ID, 
                RenderMode = UpdatePanelRenderMode.Inline, 
                UpdateMode = UpdatePanelUpdateMode.Always 
            };

            autoRefreshUpdatePanel.ContentTemplateContainer.Controls.Add(args.NameLiteral);
            args.NameControl = autoRefreshUpdatePanel;
        }

        

        /// <summary>
        /// Virtual factories for the standard menu buttons. Each sets its ID from the constants
        /// above and marks the item as a postback button with standard post behaviour, so a derived
        /// page can override the text or image and keep the ID.
        /// </summary>
        protected virtual DDMenuItem GetSaveButton()
        {
            String strText = Resources.StringTable.PAGE_SAVE;
            string imageUrl = ("../images/floppy_disk.png");
            var savebtn = new DDMenuItem(strText, imageUrl, ID_BUTTON_SAVE, true);
            savebtn.ID = ID_BUTTON_SAVE;
            savebtn.IsPostbackButton = true;
            savebtn.EnableStandardPostBehaviour = true;
            return savebtn;
        }

        public virtual DDMenuItem GetCancelButton()
        {
            string cancelText = Resources.StringTable.MENU_CANCEL;
            string imagelUrl = ("../images/menu/cancel.png");
            var ddMenuItemCancel = new DDMenuItem(cancelText, "", imagelUrl);

            ddMenuItemCancel.ID = ID_BUTTON_CANCEL;
            ddMenuItemCancel.IsPostbackButton = true;
            ddMenuItemCancel.EnableStandardPostBehaviour = true;
            return ddMenuItemCancel;
        }

        public virtual DDMenuItem GetBackButton()
        {
            string backText = Resources.StringTable.MESSAGEBOX_MENU_BACK;
            string backLUrl = ("../images/nav_left_green.png");
            var ddMenuItemBack = new DDMenuItem(backText, "", backLUrl);
            ddMenuItemBack.ID = ID_BUTTON_BACK;
            ddMenuItemBack.IsPostbackButton = true;
            ddMenuItemBack.EnableStandardPostBehaviour = true;
            return ddMenuItemBack;
        }

        public virtual DDMenuItem GetNextButton()
        {
            string sNext = Resources.StringTable.MENU_NEXT;
            string sNextImg = "../images/menu/nav_right_green_16.png";
            var ddNext = new DDMenuItem(sNext, "", sNextImg);
            ddNext.ID = ID_BUTTON_NEXT;
            ddNext.IsPostbackButton = true;
            ddNext.EnableStandardPostBehaviour = true;
            return ddNext;
        }

        public virtual DDMenuItem GetFinishButton()
        {
            string sFinish = Resources.StringTable.ACTION_FINISH;
            string sFinishImg = "../images/menu/check_16.png";
            var ddFinish = new DDMenuItem(sFinish, "", sFinishImg);
            ddFinish.ID = ID_BUTTON_FINISH;
            ddFinish.IsPostbackButton = true;
            ddFinish.EnableStandardPostBehaviour = true;
            return ddFinish;
        }

        /// <summary>
        /// Reads the hidden event-target field named by Page's postEventSourceID, and is null on
        /// first requests. PostBackEventArgument does the same for the event-argument field.
        /// </summary>
        public string PostBackEventTarget
        {
            get
            {
                return IsPostBack ? Request.Form[postEventSourceID] : null;
            }
        }

        public string PostBackEventArgument
        {
            get
            {
                return IsPostBack ? Request.Form[postEventArgumentID] : null;
            }
        }

        /// <summary>
        /// Page method that script invokes by POST. The work runs through PerformWebMethodAction
        /// with the second argument set to true.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult ToggleAlertAvailability()
        {
            return (PerformWebMethodAction(() => DoToggleAlertAvailability(), true));
        }

        /// <summary>
        /// Toggles the current user's alert availability and returns OK together with the updated
        /// menu tile information.
        /// </summary>
        internal static PageMethodResult DoToggleAlertAvailability()
        {
            UserManager.ToggleAlertAvailability();
            return (new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK,
                StatusDescription = null,
                Result = Evtaria.Web.UI.Menu.MenuManager.GetTileInfoAlertsOnOff()
            });
        }

        /// <summary>
        /// ASP.NET throws if Page.IsValid is read before validation has run. On failure, the
        /// collected validation messages are shown as an error header and false is returned.
        /// </summary>
        protected bool UpdateValidation(HeaderControl header)
        {
        if (!this.Page.IsValid)
            {
                string message = BuildValidationErrorMessageString();
                header.SetHeader(message, HeaderTypes.Error, Resources.StringTable.ERROR_VALIDATION_HEADER_TITLE);                
                return false;
            }
            return true;
        }

        /// <summary>
        /// On a first request getObject always runs and its result is cached. On postbacks the
        /// cached value is returned; if it is gone, getObject runs again but its result is not
        /// stored. Keys use AbsoluteUri, which includes the query string, unlike GetKey's path-only
        /// keys, so different IDs of one page keep separate entries.
        /// </summary>
        protected object GetFromSession(string strKey, GetObjectDelegate getObject)
        {
            if (!IsPostBack)
            {
                var data = getObject();
                Session[this.Page.Request.Url.AbsoluteUri.ToString() + '_' + strKey] = data;
                return data;
            }
            else
            {
                var data = Session[this.Page.Request.Url.AbsoluteUri.ToString() + '_' + strKey];
                if (data == null)
                {
                    data = getObject();
                }
                return data;
            }
        }

        /// <summary>
        /// Writes under the same AbsoluteUri-based key that GetFromSession reads.
        /// </summary>
        protected void SetToSession(string strKey, object objData)
        {
            Session[this.Page.Request.Url.AbsoluteUri.ToString() + '_' + strKey] = objData;
        }

        protected Table LayoutTextAndImage(string strText, Image image)
        {
            return LayoutTextAndImage(strText, null, image);
        }

        protected Table LayoutTextAndImage(string strText, string strURL, Image image)
        {
            return LayoutTextAndImage(strText, strURL, image, null, null);
        }

        /// <summary>
        /// Builds a one-row table with a 20-pixel image cell and a text cell, using fixed table
        /// layout. The text becomes a LinkButton when a click handler is given, otherwise a
        /// HyperLink when a URL is given, otherwise plain cell text. A handler takes precedence
        /// over a URL.
        /// </summary>
        protected Table LayoutTextAndImage(string strText, string strURL, Image image, EventHandler hyperlinkClick, string strCommandName)
        {
            Table layoutTable = new Table()
            {
                Width = new Unit(100, UnitType.Percentage),
                EnableViewState = false
            };

            layoutTable.Style.Add("table-layout", "fixed");

            layoutTable.CellPadding = 0;
            layoutTable.CellSpacing = 0;
            layoutTable.BorderWidth = new Unit(0, UnitType.Pixel);

            TableRow tr = new TableRow();
            TableCell tcImage = new TableCell()
            {
                Width = new Unit(20, UnitType.Pixel),
                CssClass = CSS_CLASS_LAYOUT_TABLE_CELL
            };
            TableCell tcText = new TableCell()
            { 
                CssClass = CSS_CLASS_LAYOUT_TABLE_CELL
            };

            tr.Cells.Add(tcImage);
            tr.Cells.Add(tcText);

            layoutTable.Rows.Add(tr);

            if (image != null)
            {
                tcImage.Controls.Add(image);
            }
            if (hyperlinkClick != null)
            {
                LinkButton deepLinkLink = new LinkButton();
                deepLinkLink.Text = strText;
                deepLinkLink.ID = "deepLinkLink";
                deepLinkLink.CssClass = "DefaultLink";

                if (string.IsNullOrEmpty(strCommandName))
                {
                    deepLinkLink.Click += hyperlinkClick;
                }
                else
                {
                    // With a command name, the click handler is still attached, and the Command
                    // event is wired as well.
                    deepLinkLink.CommandName = strCommandName;
                    deepLinkLink.Click += hyperlinkClick;
                    deepLinkLink.Command += lnkButton_Command;
                }
                tcText.Controls.Add(deepLinkLink);

                return layoutTable;
            }
            else if (strURL != null)
            {
                HyperLink deepLinkLink = new HyperLink();
                deepLinkLink.ID = "deepLinkLink";
                deepLinkLink.CssClass = "DefaultLink";
                deepLinkLink.Text = strText;
                deepLinkLink.NavigateUrl = strURL;
                tcText.Controls.Add(deepLinkLink);


                return layoutTable;
            }
            else
            {
                tcText.Text = strText;
                return layoutTable;
            }
        }

        void lnkButton_Command(object sender, CommandEventArgs e)
        {
        }

        /// <summary>
        /// Check if the KPS is in the suspended state. 
        /// If yes, pass the formatted string to the header to show the warning message.
        /// This method should be called on all pages, where we create any requests during the suspension.
        /// In the other pages, the check is unnecessary, because we allow only view, edit and delete operations.
        /// </summary>
        /// <param name="strHeaderMessageFormat">The message with the parameter {0} which should be replaced by the server id, if found</param>
        /// <param name="strHeaderMessage">the string which is being prepared to show in the header</param>
        /// <returns>True, if the server is suspended, false otherwise</returns>
        protected bool CheckIfServerSuspended(String strHeaderMessageFormat, out String strHeaderMessage)
        {
            // Stays null unless the server is suspended.
            strHeaderMessage = null;

            // Also updates ServerSuspended, so the property holds the latest check result from
            // here on.
            ServerSuspended = ComponentManagerProxy.Instance.IsServerSuspended();

            if (ServerSuspended)
            {
                DataAccess.EA.Database.Instance instance = DataAccess.EA.Kernel.KernelInstanceDataManager.GetActiveInstance();
                String strHostInfo = "";
                // Without an active instance, {0} is filled with an empty string; otherwise it
                // gets the host name in quotes after a leading space. So "Server{0} is suspended."
                // reads either "Server 'HOST' is suspended." or "Server is suspended."
                if (instance != null)
                {
                    strHostInfo = String.Format(" '{0}'", instance.HostName);
                }
                strHeaderMessage = String.Format(strHeaderMessageFormat, strHostInfo);
                return true;
            }
            return false;
        }

    }
}
