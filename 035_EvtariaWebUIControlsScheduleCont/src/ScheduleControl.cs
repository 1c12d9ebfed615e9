/*
 * Web control that hosts one of several schedule sub-pages, choosing it by the "webpage" request
 * parameter and caching each sub-page object per control instance. A constructor stores the
 * schedule id and type, sets the shared connection-string setting, registers script and style
 * includes and, on a POST, hands posted values to the chosen page. OnLoad copies id, type and
 * context-menu IDs onto that page and lets it handle the request. OnPreRender builds its output
 * control once, and RenderControl adds it to Controls before the base rendering. Errors from
 * posting and loading are caught into LastError and surface at render time as a JavaScript alert.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Drawing;
using System.Data.Odbc;
using System.Web.UI.WebControls;
using System.Linq;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Neither constructor is parameterless, so instances are created in code with a connection
    /// string, schedule id and schedule type.
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:WebCustomControl1 runat=server></{0}:WebCustomControl1>")]
    public class ScheduleControl : WebControl
    {
        #region Constants

        public const string CONTROL_NAME = "ScheduleControl";

        public const string COOKIE_KEY_ORIGINAL_URL = "COOKIE_KEY_ORIGINAL_URL";

        #endregion Constants

        #region HelperProperties

        public GetAccountsDelegate GetGroupAccounts { get; set; }

        public GetAccountsDelegate GetEscalationAccounts { get; set; }

        #endregion HelperProperties

        #region Events

        public delegate void ChildControlsCreatedDelegate(object sender, EventArgs args);

        /// <summary>
        /// Raised from CreateChildControls, after the base class has created its child controls.
        /// </summary>
        public event ChildControlsCreatedDelegate ChildControlsCreated;

        #endregion Events

        #region Variables

        /// <summary>
        /// Output control produced by the chosen page's ToWebControl; stays null until OnPreRender
        /// or SetCurrentControl runs, and render adds it to Controls only when set.
        /// </summary>
        protected System.Web.UI.Control m_currentControl = null;
        /// <summary>
        /// Sub-page caches, each filled on first access through its property and reused for the
        /// rest of this instance's life.
        /// </summary>
        protected WebPageDutyManagement m_WebPageDutyManagement = null;
        protected WebPageScheduleTimespan m_WebPageScheduleTimespan = null;
        protected WebPageScheduleTimeblock m_WebPageScheduleTimeblock = null;
        protected WebPageScheduleShiftWork m_WebPageScheduleShiftWork = null;
        protected WebPageCopyFill m_WebPageCopyFill = null;
        protected WebPageManageHolidays m_WebPageManageHolidays = null;

        /// <summary>
        /// Nullable, but SavePostedValues and OnLoad cast it to ScheduleTypes; a null value makes
        /// that cast throw, which ends up as an InternalError message in LastError.
        /// </summary>
        protected ScheduleTypes? m_ScheduleType = null;

        /// <summary>
        /// Static, so every instance shares it; each constructor overwrites it with its own base
        /// ViewState.
        /// </summary>
        public static StateBag ViewState = null;

        /// <summary>
        /// Appearance defaults copied onto whichever page PageToRender returns, via
        /// InitializeImagesForWebPage.
        /// </summary>
        protected System.Drawing.Color m_SelectedDayBackColor = System.Drawing.Color.FromArgb(33, 147, 255);
        protected System.Drawing.Color m_TodayDayForeColor = System.Drawing.Color.FromArgb(37, 108, 249);
        protected System.Drawing.Color m_colorLinkColorCalendar = System.Drawing.Color.Black;
        protected System.Drawing.Color m_colorHighlightAccount = System.Drawing.Color.FromArgb(209, 220, 239);
        protected string m_strSelectedAccountClass = string.Empty;
        protected bool m_bIncludeDescriptionHeaderStyleSheet = true;
        protected string m_strCalendarSkinId = "";
        protected string m_strImageUrlHeaderBackground = "";
        protected string m_strImageUrlClose = "";
        protected string m_strImageUrlSave = "";
        protected string m_strImageUrlSaveAs = "";
        protected string m_strImageUrlHandpoint = "";
        protected string m_strImageUrlEdit = "";
        protected string m_strImageUrlActive = "";
        protected string m_strImageUrlInactive = "";
        protected string m_strImageUrlRemoveAccountsFromSchedule = "";
        protected string m_strImageUrlScheduleByShiftWork = "";
        protected string m_strImageUrlScheduleByTimespan = "";
        protected string m_strImageUrlScheduleByTimeblock = "";
        protected string m_strImageUrlDeleteSelectedDuty = "";
        protected string m_strImageUrlDeleteSchedule = "";
        protected string m_strImageUrlCopyFill = "";
        protected string m_strImageUrlManageHolidays = "";
        protected string m_strImageUrlScheduleGroup = "";
        protected string m_strImageUrlScheduleEscalationChain = "";
        protected string m_strImageUrlAddHoliday = "";
        protected string m_strImageUrlDeleteHoliday = "";
        protected bool m_bIncludeDefaultStyleSheet = true;
        protected string m_strMenuSkinID = "";
        protected int m_nScheduleID = -1;
        protected string m_strContextMenuIDAccounts = "";
        protected string m_strContextMenuIDMultipleAccounts = "";
        protected string m_strCssClassHolidayOverviewTable = "";

        /// <summary>
        /// Empty means no error; any non-empty text makes OnScheduleRender write an alert instead
        /// of failing silently.
        /// </summary>
        protected string m_strLastError = "";

        #endregion Variables

        #region ConstructorDestructor

        /// <summary>
        /// Order matters: id and type are stored before SavePostedValues, which casts the type and
        /// passes both to the chosen page. Image URLs stay empty here, so the pages keep their own
        /// defaults.
        /// </summary>
        public ScheduleControl(string strConnectionString, int nScheduleID, ScheduleTypes scheduleType)
        {
            ViewState = base.ViewState;
            m_nScheduleID = nScheduleID;
            m_ScheduleType = scheduleType;
            this.ConnectionString = strConnectionString;
            this.RegisterClientSideInitialization();

            this.SavePostedValues();
        }

        /// <summary>
        /// Appearance is assigned before registration and before SavePostedValues, so passing false
        /// for the stylesheet flag suppresses the stylesheet include and the header image is
        /// already copied when a posted page saves its values.
        /// </summary>
        public ScheduleControl(string strConnectionString, int nScheduleID, ScheduleTypes scheduleType,
            string strImageUrlBackground, bool bIncludeDefaultStyleSheet, string strCalendarSkinId, System.Drawing.Color colorLinkColorCalendar)
        {
            ImageUrlHeaderBackground = strImageUrlBackground;
            IncludeDefaultStyleSheet = bIncludeDefaultStyleSheet;
            CalendarSkinId = strCalendarSkinId;
            LinkColorCalendar = colorLinkColorCalendar;

            ViewState = base.ViewState;
            m_nScheduleID = nScheduleID;
            m_ScheduleType = scheduleType;
            this.ConnectionString = strConnectionString;
            this.RegisterClientSideInitialization();

            this.SavePostedValues();
        }

        #endregion ConstructorDestructor

        #region PublicProperties

        /// <summary>
        /// Null until OnPreRender or SetCurrentControl has asked the chosen page for its control.
        /// </summary>
        public Control CurrentControl
        {
            get { return this.m_currentControl; }
        }

        public System.Drawing.Color SelectedDayBackColor
        {
            get { return m_SelectedDayBackColor; }
            set { m_SelectedDayBackColor = value; }
        }

        public System.Drawing.Color TodayDayForeColor
        {
            get { return m_TodayDayForeColor; }
            set { m_TodayDayForeColor = value; }
        }

        public System.Drawing.Color LinkColorCalendar
        {
            get { return m_colorLinkColorCalendar; }
            set { m_colorLinkColorCalendar = value; }
        }

        public System.Drawing.Color HighlightAccount
        {
            get { return m_colorHighlightAccount; }
            set { m_colorHighlightAccount = value; }
        }

        public string SelectedAccountClass
        {
            get { return m_strSelectedAccountClass; }
            set { m_strSelectedAccountClass = value; }
        }

        /// <summary>
        /// Gets or sets flag whether description header style sheet will be included
        /// </summary>
        public bool IncludeDescriptionHeaderStyleSheet
        {
            get { return m_bIncludeDescriptionHeaderStyleSheet; }
            set { m_bIncludeDescriptionHeaderStyleSheet = value; }
        }

        /// <summary>
        /// SkinId of calendar control.
        /// </summary>
        public string CalendarSkinId
        {
            get { return m_strCalendarSkinId; }
            set { m_strCalendarSkinId = value; }
        }

        /// <summary>
        /// Url of image to be displayed in header.
        /// </summary>
        public string ImageUrlHeaderBackground
        {
            get { return m_strImageUrlHeaderBackground; }
            set { m_strImageUrlHeaderBackground = value; }
        }

        /// <summary>
        /// Url of image to be displayed on web page close button.
        /// </summary>
        public string ImageUrlClose
        {
            get { return m_strImageUrlClose; }
            set { m_strImageUrlClose = value; }
        }

        /// <summary>
        /// Url of image to be displayed on web page save button.
        /// </summary>
        public string ImageUrlSave
        {
            get { return m_strImageUrlSave; }
            set { m_strImageUrlSave = value; }
        }

        /// <summary>
        /// Url of image to be displayed on web page save as button.
        /// </summary>
        public string ImageUrlSaveAs
        {
            get { return m_strImageUrlSaveAs; }
            set { m_strImageUrlSaveAs = value; }
        }

        /// <summary>
        /// Url of image to be displayed on web page 'handpoint' view.
        /// </summary>
        public string ImageUrlHandpoint
        {
            get { return m_strImageUrlHandpoint; }
            set { m_strImageUrlHandpoint = value; }
        }

        /// <summary>
        /// Url of image to be displayed on web page 'edit' button.
        /// </summary>
        public string ImageUrlEdit
        {
            get { return m_strImageUrlEdit; }
            set { m_strImageUrlEdit = value; }
        }

        /// <summary>
        /// Url of image to be displayed on web page for 'active' status.
        /// </summary>
        public string ImageUrlActive
        {
            get { return m_strImageUrlActive; }
            set { m_strImageUrlActive = value; }
        }

        /// <summary>
        /// Url of image to be displayed on web page for 'inactive' status.
        /// </summary>
        public string ImageUrlInactive
        {
            get { return m_strImageUrlInactive; }
            set { m_strImageUrlInactive = value; }
        }

        /// <summary>
        /// Url of image to be displayed on remove button.
        /// </summary>
        public string ImageUrlRemoveAccountsFromSchedule
        {
            get { return m_strImageUrlRemoveAccountsFromSchedule; }
            set { m_strImageUrlRemoveAccountsFromSchedule = value; }
        }

        /// <summary>
        /// Url of image to be displayed on shift work schedule button.
        /// </summary>
        public string ImageUrlScheduleByShiftWork
        {
            get { return m_strImageUrlScheduleByShiftWork; }
            set { m_strImageUrlScheduleByShiftWork = value; }
        }

        /// <summary>
        /// Url of image to be displayed on timespan schedule button.
        /// </summary>
        public string ImageUrlScheduleByTimespan
        {
            get { return m_strImageUrlScheduleByTimespan; }
            set { m_strImageUrlScheduleByTimespan = value; }
        }

        /// <summary>
        /// Url of image to be displayed on timeblock schedule button.
        /// </summary>
        public string ImageUrlScheduleByTimeblock
        {
            get { return m_strImageUrlScheduleByTimeblock; }
            set { m_strImageUrlScheduleByTimeblock = value; }
        }

        /// <summary>
        /// Url of image to be displayed on delete selected duty button.
        /// </summary>
        public string ImageUrlDeleteSelectedDuty
        {
            get { return m_strImageUrlDeleteSelectedDuty; }
            set { m_strImageUrlDeleteSelectedDuty = value; }
        }

        /// <summary>
        /// Url of image to be displayed on delete schedule button.
        /// </summary>
        public string ImageUrlDeleteSchedule
        {
            get { return m_strImageUrlDeleteSchedule; }
            set { m_strImageUrlDeleteSchedule = value; }
        }

        /// <summary>
        /// Url of image to be displayed on 'copy-fill' button.
        /// </summary>
        public string ImageUrlCopyFill
        {
            get { return m_strImageUrlCopyFill; }
            set { m_strImageUrlCopyFill = value; }
        }

        /// <summary>
        /// Url of image to be displayed on 'manage holidays' button.
        /// </summary>
        public string ImageUrlManageHolidays
        {
            get { return m_strImageUrlManageHolidays; }
            set { m_strImageUrlManageHolidays = value; }
        }

        /// <summary>
        /// Url of image to be displayed on 'Schedule group' button.
        /// </summary>
        public string ImageUrlScheduleGroup
        {
            get { return m_strImageUrlScheduleGroup; }
            set { m_strImageUrlScheduleGroup = value; }
        }

        /// <summary>
        /// Url of image to be displayed on 'Schedule escalation' button.
        /// </summary>
        public string ImageUrlScheduleEscalationChain
        {
            get { return m_strImageUrlScheduleEscalationChain; }
            set { m_strImageUrlScheduleEscalationChain = value; }
        }

        /// <summary>
        /// Url of image to be displayed on 'Add holiday' button.
        /// </summary>
        public string ImageUrlAddHoliday
        {
            get { return m_strImageUrlAddHoliday; }
            set { m_strImageUrlAddHoliday = value; }
        }

        /// <summary>
        /// Url of image to be displayed on 'Delete holiday' button.
        /// </summary>
        public string ImageUrlDeleteHoliday
        {
            get { return m_strImageUrlDeleteHoliday; }
            set { m_strImageUrlDeleteHoliday = value; }
        }

        /// <summary>
        /// Gets or sets flag whether default style sheet will be included
        /// </summary>
        public bool IncludeDefaultStyleSheet
        {
            get { return m_bIncludeDefaultStyleSheet; }
            set { m_bIncludeDefaultStyleSheet = value; }
        }

        /// <summary>
        /// SkinId of context menu control.
        /// </summary>
        public string MenuSkinID
        {
            get { return m_strMenuSkinID; }
            set { m_strMenuSkinID = value; }
        }

        /// <summary>
        /// If true only left mouse click opens context menu on schedule control.
        /// </summary>
        public bool LeftClickOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Database connection string
        /// </summary>
        [
        Category("Data"),
        DefaultValue("")
        ]
        public string ConnectionString
        {
            get
            {
                // Read from the application settings, not from a field, so the value is the same
                // for every instance in the process.
                return Evtaria.Web.UI.Controls.ScheduleControl.Properties.Settings.Default.MMXSPConnectionString;

            }
            set
            {
                // Writes into the shared Settings.Default object, so setting it on one instance
                // changes what every instance reads.
                Evtaria.Web.UI.Controls.ScheduleControl.Properties.Settings.Default["MMXSPConnectionString"] = value;
            }

        }

        public virtual WebPageDutyManagement WebPageDutyManagement
        {
            get
            {
                // Only this page gets constructor arguments, and those are read once at creation;
                // later changes reach it only through InitializeImagesForWebPage.
                if (m_WebPageDutyManagement == null)
                {
                    m_WebPageDutyManagement = new WebPageDutyManagement(ImageUrlHeaderBackground, CalendarSkinId, LinkColorCalendar);
                    // Back-reference that lets the duty-management page reach this control.
                    m_WebPageDutyManagement.ParentScheduleControl = this;
                }

                return m_WebPageDutyManagement;

            }
        }

        protected virtual WebPageScheduleTimespan WebPageScheduleTimespan
        {
            get
            {
                if (m_WebPageScheduleTimespan == null)
                {
                    // Created without arguments; its images and styles arrive through
                    // InitializeImagesForWebPage each time PageToRender returns it.
                    m_WebPageScheduleTimespan = new WebPageScheduleTimespan();
                }

                return m_WebPageScheduleTimespan;

            }
        }

        protected virtual WebPageScheduleTimeblock WebPageScheduleTimeblock
        {
            get
            {
                if (m_WebPageScheduleTimeblock == null)
                {
                    // Same lazy pattern as the other sub-pages: built once with no arguments, then
                    // reused.
                    m_WebPageScheduleTimeblock = new WebPageScheduleTimeblock();
                }

                return m_WebPageScheduleTimeblock;

            }
        }

        protected virtual WebPageScheduleShiftWork WebPageScheduleShiftWork
        {
            get
            {
                if (m_WebPageScheduleShiftWork == null)
                {
                    m_WebPageScheduleShiftWork = new WebPageScheduleShiftWork();
                }

                return m_WebPageScheduleShiftWork;

            }
        }

        protected virtual WebPageCopyFill WebPageCopyFill
        {
            get
            {
                if (m_WebPageCopyFill == null)
                {
                    m_WebPageCopyFill = new WebPageCopyFill();
                }

                return m_WebPageCopyFill;

            }
        }

        protected virtual WebPageManageHolidays WebPageManageHolidays
        {
            get
            {
                if (m_WebPageManageHolidays == null)
                {
                    m_WebPageManageHolidays = new WebPageManageHolidays();
                }

                return m_WebPageManageHolidays;

            }
        }

        /// <summary>
        /// Setting null here makes the next cast in SavePostedValues or OnLoad throw, which is
        /// recorded in LastError.
        /// </summary>
        public ScheduleTypes? ScheduleType
        {
            get { return this.m_ScheduleType; }
            set { m_ScheduleType = value; }
        }

        public int ScheduleID
        {
            get { return this.m_nScheduleID; }
            set { m_nScheduleID = value; }
        }

        /// <summary>
        /// Page to render based on URL
        /// </summary>
        protected WebPage PageToRender
        {
            get
            {
                // Fallback: a missing or unrecognised "webpage" value renders duty management.
                WebPage page = this.WebPageDutyManagement;

                // Comparisons are exact and case-sensitive; for example webpage=WebPageCopyFill
                // selects the cached copy-fill page, while webpage=webpagecopyfill falls back to
                // duty management.
                if (Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.webpage) == "WebPageDutyManagement")
                {
                    page = this.WebPageDutyManagement;
                }
                else if (Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.webpage) == "WebPageScheduleTimespan")
                {
                    page = this.WebPageScheduleTimespan;
                }
                else if (Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.webpage) == "WebPageScheduleTimeblock")
                {
                    page = this.WebPageScheduleTimeblock;
                }
                else if (Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.webpage) == "WebPageScheduleShiftwork")
                {
                    // The expected value spells "Shiftwork" with a lower-case w, unlike the
                    // property name, and the request must match it exactly.
                    page = this.WebPageScheduleShiftWork;
                }
                else if (Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.webpage) == "WebPageCopyFill")
                {
                    page = this.WebPageCopyFill;
                }
                else if (Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamString(Evtaria.Web.Helper.RequestParam.ReqParams.webpage) == "WebPageManageHolidays")
                {
                    page = this.WebPageManageHolidays;
                }
                // Runs on every access, so each read of PageToRender pushes the current appearance
                // settings onto the page again.
                InitializeImagesForWebPage(page);
                return page;
            }
        }

        public override Page Page
        {
            get
            {
                // A control not yet added to a page has no base Page, as in the constructors, so
                // the current HTTP handler is used instead; this throws outside a request or when
                // the handler is not a Page.
                if (base.Page == null)
                {
                    HttpContext context = HttpContext.Current;
                    return (Page)context.Handler;
                }
                else
                {
                    return base.Page;
                }
            }

            set
            {
                base.Page = value;
            }
        }

        /// <summary>
        /// ID of context menu for accounts.
        /// </summary>
        public string ContextMenuIDAccounts
        {
            get { return m_strContextMenuIDAccounts; }
            set { m_strContextMenuIDAccounts = value; }
        }

        /// <summary>
        /// ID of context menu for multiple accounts.
        /// </summary>
        public string ContextMenuIDMultipleAccounts
        {
            get { return m_strContextMenuIDMultipleAccounts; }
            set { m_strContextMenuIDMultipleAccounts = value; }
        }

        /// <summary>
        /// Value of css class for holiday overview table.
        /// </summary>
        public string CssClassHolidayOverviewTable
        {
            get { return m_strCssClassHolidayOverviewTable; }
            set
            {
                m_strCssClassHolidayOverviewTable = value;
                // Pushes the class straight to the holidays page, creating that page now if it
                // does not exist yet.
                this.WebPageManageHolidays.CssClassHolidayOverviewTable = m_strCssClassHolidayOverviewTable;
            }
        }

        /// <summary>
        /// Error string that occurred during web schedule control usage.
        /// </summary>
        public string LastError
        {
            // Holds the message of the last WebUIException caught by SavePostedValues or OnLoad,
            // or anything assigned directly.
            get { return m_strLastError; }
            set { m_strLastError = value; }
        }

        #endregion PublicProperties

        #region ClientSideInitialization

        /// <summary>
        /// Registers stylesheet and javascript required for client side functionality.
        /// </summary>
        public void RegisterClientSideInitialization()
        {
            //register client css
            if (IncludeDefaultStyleSheet)
            {
                // Skipped when IncludeDefaultStyleSheet is false; in the first constructor the
                // flag is still at its default of true.
                Evtaria.Web.Helper.WebResourceHelper.GetInstance().RegisterStyleSheetInclude("styles.Stylesheet.css"); 
            }

            //register client side scripts
            Evtaria.Web.Helper.WebResourceHelper.GetInstance().RegisterClientScriptInclude("../scripts/globalPage.js", true);
            // Both scripts are registered whatever the stylesheet flag says.
            Evtaria.Web.Helper.WebResourceHelper.GetInstance().RegisterClientScriptInclude("../scripts/UrlManager.js", true);
        }

        #endregion ClientSideInitialization

        #region Handling

        /// <summary>
        /// Save posted values if page is posted
        /// </summary>
        protected void SavePostedValues()
        {
            try
            {
                try
                {
                    // Only POST requests carry values to save; a GET leaves the pages untouched.
                    if (HttpContext.Current.Request.RequestType != "POST")
                        return;

                    // Each PageToRender read here resolves to the same cached page object,
                    // re-running the appearance copy.
                    this.PageToRender.ScheduleType = (ScheduleTypes)m_ScheduleType;
                    this.PageToRender.ScheduleID = m_nScheduleID;
                    this.PageToRender.SavePostedValues();
                }
                catch (Evtaria.Web.UI.WebUIException)
                {
                    // Already in the control's error type, so rethrown unchanged to the outer
                    // handler.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure, including a null schedule type or missing request
                    // context, is wrapped as InternalError.
                    throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (Evtaria.Web.UI.WebUIException ex)
            {
                // Stored instead of thrown; OnScheduleRender turns it into a browser alert.
                this.LastError = ex.Message;
            }
        }

        /// <summary>
        /// Page life cycle event Load
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnLoad(EventArgs e)
        {
            // Base first, so Load handlers attached to this control run before the chosen page
            // handles the request.
            base.OnLoad(e);

            try
            {
                try
                {
                    this.PageToRender.ScheduleType = (ScheduleTypes)m_ScheduleType;
                    this.PageToRender.ScheduleID = m_nScheduleID;
                    // Context-menu IDs exist only on duty management, so other pages get just id
                    // and type.
                    if (this.PageToRender is Evtaria.Web.UI.Controls.ScheduleControl.WebPageDutyManagement)
                    {
                        this.WebPageDutyManagement.ContextMenuIDAccounts = m_strContextMenuIDAccounts;
                        this.WebPageDutyManagement.ContextMenuIDMultipleAccounts = m_strContextMenuIDMultipleAccounts;
                    }
                    // Lets the chosen page act on the request after id, type and menu IDs are in
                    // place.
                    this.PageToRender.HandleWebRequest();
                }
                catch (Evtaria.Web.UI.WebUIException)
                {
                    // Same error funnel as SavePostedValues: control errors pass through, others
                    // become InternalError, and all end in LastError.
                    throw;
                }
                catch (Exception ex)
                {
                    throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (Evtaria.Web.UI.WebUIException ex)
            {
                this.LastError = ex.Message;
            }
        }

        /// <summary>
        /// Page life cycle event PreRender
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnPreRender(EventArgs e)
        {
            // Keeps a control already built by SetCurrentControl instead of building a second one.
            if (m_currentControl == null)
            {
                m_currentControl = this.PageToRender.ToWebControl();
            }

            base.OnPreRender(e);
        }

        public virtual void SetCurrentControl()
        {
            // Rebuilds unconditionally, replacing any earlier control; a later OnPreRender then
            // keeps this one.
            m_currentControl = this.PageToRender.ToWebControl();
        }

        #endregion Handling

        public override void RenderControl(HtmlTextWriter writer)
        {
            // Runs first so the output control is in Controls when the base class renders, and any
            // error alert is written ahead of the control's markup.
            this.OnScheduleRender(writer);
            base.RenderControl(writer);
        }

        protected virtual void OnChildControlsCreated()
        {
            // No subscribers means nothing is raised.
            if (ChildControlsCreated != null)
            {
                ChildControlsCreated(this, new EventArgs());
            }
        }

        /// <summary>
        /// Renders schedule
        /// </summary>
        /// <param name="writer"></param>
        protected virtual void OnScheduleRender(HtmlTextWriter writer)
        {
            try
            {
                try
                {
                    //add output control
                    if (m_currentControl != null)
                    {
                        // Added at render time rather than during creation of child controls, so
                        // it is present only for this rendering pass.
                        this.Controls.Add(m_currentControl);
                    }

                    // An error saved during posting or loading is rethrown here so the outer
                    // handler can report it.
                    if (this.LastError.Length > 0)
                    {
                        throw new Evtaria.Web.UI.WebUIException(this.LastError);
                    }
                }
                catch (OdbcException ex)
                {
                    // Database errors from ODBC get their own error code; other unexpected
                    // exceptions become InternalError.
                    throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.DatabaseGeneric, ex);
                }
                catch (Evtaria.Web.UI.WebUIException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.InternalError, ex);
                }
            }
            catch (Evtaria.Web.UI.WebUIException ex)
            {
                //alert error message if exception is thrown
                Evtaria.Web.UI.Controls.WebControlScripting script = new Evtaria.Web.UI.Controls.WebControlScripting(Evtaria.Web.UI.Controls.WebControlScripting.ScriptLanguage.javascript);
                // The message reaches the user as a JavaScript alert in the output, and nothing is
                // rethrown to the page.
                script.AddJSWindowAlert(ex.Message);
                script.RenderControl(writer);
            }
        }

        /// <summary>
        /// Initializes every web page object with properties that are set to ScheduleControl
        /// </summary>
        /// <param name="page"></param>
        protected void InitializeImagesForWebPage(WebPage page)
        {
            // URLs are copied only when set, so an empty URL here leaves the page's own image in
            // place; for example, with only ImageUrlSave set, just ImageUrlSave changes on the
            // page.
            if (!String.IsNullOrEmpty(this.ImageUrlHeaderBackground))
            {
                page.ImageUrlHeaderBackground = this.ImageUrlHeaderBackground;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlClose))
            {
                page.ImageUrlClose = this.ImageUrlClose;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlSave))
            {
                page.ImageUrlSave = this.ImageUrlSave;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlSaveAs))
            {
                page.ImageUrlSaveAs = this.ImageUrlSaveAs;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlHandpoint))
            {
                page.ImageUrlHandpoint = this.ImageUrlHandpoint;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlEdit))
            {
                page.ImageUrlEdit = this.ImageUrlEdit;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlActive))
            {
                page.ImageUrlActive = this.ImageUrlActive;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlInactive))
            {
                page.ImageUrlInactive = this.ImageUrlInactive;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlRemoveAccountsFromSchedule))
            {
                page.ImageUrlRemoveAccountsFromSchedule = this.ImageUrlRemoveAccountsFromSchedule;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlScheduleByShiftWork))
            {
                page.ImageUrlScheduleByShiftWork = this.ImageUrlScheduleByShiftWork;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlScheduleByTimespan))
            {
                page.ImageUrlScheduleByTimespan = this.ImageUrlScheduleByTimespan;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlScheduleByTimeblock))
            {
                page.ImageUrlScheduleByTimeblock = this.ImageUrlScheduleByTimeblock;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlDeleteSelectedDuty))
            {
                page.ImageUrlDeleteSelectedDuty = this.ImageUrlDeleteSelectedDuty;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlDeleteSchedule))
            {
                page.ImageUrlDeleteSchedule = this.ImageUrlDeleteSchedule;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlCopyFill))
            {
                page.ImageUrlCopyFill = this.ImageUrlCopyFill;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlManageHolidays))
            {
                page.ImageUrlManageHolidays = this.ImageUrlManageHolidays;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlScheduleGroup))
            {
                page.ImageUrlScheduleGroup = this.ImageUrlScheduleGroup;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlScheduleEscalationChain))
            {
                page.ImageUrlScheduleEscalationChain = this.ImageUrlScheduleEscalationChain;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlAddHoliday))
            {
                page.ImageUrlAddHoliday = this.ImageUrlAddHoliday;
            }

            if (!String.IsNullOrEmpty(this.ImageUrlDeleteHoliday))
            {
                page.ImageUrlDeleteHoliday = this.ImageUrlDeleteHoliday;
            }

            // The remaining settings are copied unconditionally, including empty strings and the
            // default colors.
            page.IncludeDefaultStyleSheet = this.IncludeDefaultStyleSheet;
            page.MenuSkinID = this.MenuSkinID;

            page.CalendarSkinId = this.CalendarSkinId;
            page.SelectedDayBackColor = this.SelectedDayBackColor;
            page.LinkColorCalendar = this.LinkColorCalendar;
            page.TodayDayForeColor = this.TodayDayForeColor;

            page.HighlightAccount = this.HighlightAccount;
            page.IncludeDescriptionHeaderStyleSheet = this.IncludeDescriptionHeaderStyleSheet;
            page.SelectedAccountClass = this.SelectedAccountClass;
        }

        protected override void CreateChildControls()
        {
            // Base creates the child controls before subscribers are notified through
            // ChildControlsCreated.
            base.CreateChildControls();

            this.OnChildControlsCreated();
        }

        /// <summary>
        /// Deletes all schedule control content from session
        /// </summary>
        public static void Clean()
        {
            // Static and tied to no instance; it only delegates to the duty-management page's own
            // Clean.
            Evtaria.Web.UI.Controls.ScheduleControl.WebPageDutyManagement.Clean();
        }

        #region Inner Types

        public enum ScheduleTypes
        {
            /// <summary>
            /// First member, so it is the value a default-initialised ScheduleTypes holds.
            /// </summary>
            GroupSchedule,
            
            EscSchedule
        }

        #endregion Inner Types

    }//End of Class ScheduleControl
}//End of Namespace
