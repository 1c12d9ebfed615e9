/*
 * Shows one popup control, chosen by the request's control parameter: a date range picker, a
 * schedule editor, a configuration control, the details of one ticket message, or an about dialog.
 * GetTargetControl reads that parameter, echoes it into a hidden field and parses it into a
 * TargetControl. Both AuthenticationDisabled and OnPageLoad depend on that result, so only the
 * about dialog can be reached without signing in. OnPageLoad shows the m_phBlank placeholder, and
 * one Display method builds its controls into it; only the about dialog shows the multi-view
 * instead. The routing selector methods cache each module's item lists in session and return the
 * chosen services through ConfigRouting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Configuration;
using System.Security.Principal;

using EAPortal.Data;
using EAPortal.Data.MMEATableAdapters;
using EAPortal.Old_App_Code.UI.Managers;

using Evtaria.Web;
using Evtaria.Web.Helper;
using Evtaria.Web.Security;
using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Common.DateAndTime;
using Evtaria.Common.Exceptions;
using Evtaria.Common.Definitions;
using Evtaria.Configuration;
using Evtaria.Configuration.Components;
using Evtaria.Configuration.Items;
using Evtaria.Models;
using Evtaria.Models.Modules;
using Evtaria.Models.PageFrame;
using Evtaria.Xml;
using Evtaria.Database;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.ItemSelectionControl;
using Evtaria.Web.UI.BasePages;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.Calendar;

public partial class Blank : FundamentalBasePage
{
    /// <summary>
    /// Gets the required permissions involved in this page.
    /// This methods is used to define the required permissions to load and use this web page.
    /// </summary>
    /// <returns>Permission requirements of this web page.</returns>
    protected override PermissionRequirement[] RequiredPermissions
    {
        // An empty array, so loading this page requires no specific permission; the schedule path
        // does its own permission and ownership checks further down.
        get
        {
            return new PermissionRequirement[] { };
        }
    }

    /// <summary>
    /// Set it to true if the authentication should get disabled for this page.
    /// </summary>
    /// <returns>Specifies whether to disable the authentication or not.</returns>
    protected override bool AuthenticationDisabled
    {
        // The control parameter is parsed again on every read. Only AboutDialog turns
        // authentication off; every other value, including a missing or unparseable one
        // (NoControl), keeps it on.
        get
        {
            TargetControl control = GetTargetControl();

            if (control == TargetControl.AboutDialog)
            {
                return true;
            }

            return false;
        }  
    }

    /// <summary>
    /// Override the Page_Init method to be executed before postback handling.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void Page_Init(object sender, EventArgs e)
    {
        // The submit statement is registered only when the webpage parameter equals WEBPAGE_NAME.
        // The script looks up the page request manager, if it exists, and creates its postback
        // settings with _createPostBackSettings(false, null, null) when none are set yet. A form
        // submit from this popup then finds those settings already present.
        if (WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.webpage) == WEBPAGE_NAME)
        {
            // adjust the publishs request to our needs...
            string sPublish =
                "if (Sys&&Sys.WebForms&&Sys.WebForms.PageRequestManager&&Sys.WebForms.PageRequestManager.getInstance) {\r\n" +
                "var prm=Sys.WebForms.PageRequestManager.getInstance();\r\n" +
                "if (prm&&!prm._postBackSettings) prm._postBackSettings=prm._createPostBackSettings(false, null, null);\r\n" +
                "}";

            // The fixed key FixPopupFormSubmit together with the page type means the statement is
            // registered at most once per page, even if Page_Init runs more than once.
            System.Web.UI.ScriptManager.RegisterOnSubmitStatement(
                this.Page, this.Page.GetType(), "FixPopupFormSubmit", sPublish);
        }
    }

    /// <summary>
    /// Initialize the page (parameters and so on).
    /// This method gets called on init event of this page. 
    /// </summary>
    /// <param name="e"></param>
    protected override void OnInit(EventArgs e)
    {
        // Base initialization runs first; the script references are added after it, and the JS
        // suffix from the base page is appended to each path.
        base.OnInit(e);

        // These three references are added on every request, whichever control is shown, and the
        // script manager emits them in the order they are added here.
        m_ScriptManager.Scripts.Add(new System.Web.UI.ScriptReference("~/scripts/common/pageFramework" + JS));
        m_ScriptManager.Scripts.Add(new System.Web.UI.ScriptReference("~/scripts/common/dialogHandling" + JS));
        m_ScriptManager.Scripts.Add(new System.Web.UI.ScriptReference("~/scripts/pages/masterPage" + JS));

        // blank.js is included through ClientScript with a path relative to this page, separate
        // from the script manager references above.
        this.Page.ClientScript.RegisterClientScriptInclude("blank", "../scripts/blank" + JS);
    }

    /// <summary>
    /// Displays the specified control.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void OnPageLoad(object sender, EventArgs e)
    {
        // Default layout for every control: the about view's multi-view is hidden and the blank
        // placeholder is shown. Only the AboutDialog case reverses this.
        m_MultiView.Visible = false;
        m_phBlank.Visible = true;

        // Sets the request's current handler to this page instance, so any code reading
        // HttpContext.Current.Handler during this request gets this Blank page.
        HttpContext.Current.Handler = this;
        TargetControl control = GetTargetControl();
        switch (control)
        {
            case TargetControl.ConfigControl:
                {
                    DisplayConfigControl();
                    break;
                }
            case TargetControl.SingleTicketMessage:
                {
                    DisplaySingleTicketMessage();
                    break;
                }
            case TargetControl.ScheduleControl:
                {
                    DisplayScheduleControl();
                    break;
                }
            case TargetControl.StartEndCalendarControl:
                {
                    DisplayStartEndCalendarControl();
                    break;
                }
            case TargetControl.AboutDialog:
                {
                    // Suppresses scrollbars on the body for the about view, then swaps the
                    // visibility set above so the multi-view is shown and the placeholder hidden.
                    m_body.Attributes.Add("style", "overflow:hidden;");
                    m_MultiView.Visible = true;
                    m_phBlank.Visible = false;
                    AboutDialog();
                    break;
                }
            // These three values are recognized but build nothing, so the placeholder stays empty
            // and no error text is shown.
            case TargetControl.MediaChainManagement:
            case TargetControl.AccountsManagement:
            case TargetControl.RoutesManagement:
                {
                    break;
                }
            default:
                {
                    // NoControl (a missing or unparseable parameter) and any other value, such as
                    // a numeric string that Enum.Parse accepts, end here with a plain text notice.
                    m_phBlank.Controls.Add(new LiteralControl("control parameter not valid!"));
                    break;
                }
        }
    }

    /// <summary>
    /// Display the start end calendar control.
    /// </summary>
    protected void DisplayStartEndCalendarControl()
    {
        // Builds a date range picker prefilled from the request, styled with this page's CSS
        // constants, and places a save and cancel menu under it in a three-row table.
        WebControlStartEndCalendar startEndCalendar = new WebControlStartEndCalendar();
        // TimeFrame.FromString turns the raw valueFrom and valueUntil strings into the range the
        // picker shows when it opens.
        TimeFrame timeFrameExisting = TimeFrame.FromString(
            WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.valueFrom),
            WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.valueUntil));
        startEndCalendar.SetTimeFrame(timeFrameExisting);
        startEndCalendar.CssClassTable = CSS_CLASS_TABLE_START_END_CALENDAR;
        startEndCalendar.CssClassTextBox = CSS_CLASS_TEXTBOX_START_END_CALENDAR;
        startEndCalendar.CssClassDropDownList = CSS_CLASS_DROPDOWNLIST_START_END_CALENDAR;
        startEndCalendar.Calendar.CssClass = CSS_CLASS_CALENDAR;
        startEndCalendar.Calendar.TodayDayStyle.CssClass = CSS_CLASS_CALENDAR_TODAY;
        startEndCalendar.Calendar.WeekendDayStyle.CssClass = CSS_CLASS_CALENDAR_WEEKEND;
        startEndCalendar.Calendar.TitleStyle.CssClass = CSS_CLASS_CALENDAR_TITLE;
        startEndCalendar.Calendar.SelectorStyle.CssClass = CSS_CLASS_CALENDAR_SELECTOR;
        startEndCalendar.Calendar.SelectedDayStyle.CssClass = CSS_CLASS_CALENDAR_SELECTED_DAY;
        startEndCalendar.Calendar.OtherMonthDayStyle.CssClass = CSS_CLASS_CALENDAR_OTHER_MONTH;
        startEndCalendar.Calendar.NextPrevStyle.CssClass = CSS_CLASS_CALENDAR_NEXT_PREV;
        // Next and previous links get white text in addition to their CSS class; the selected day
        // background and today's text color come from the static colors at the end of the class.
        startEndCalendar.Calendar.NextPrevStyle.ForeColor = System.Drawing.Color.White;
        startEndCalendar.Calendar.DayStyle.CssClass = CSS_CLASS_CALENDAR_DAY;
        startEndCalendar.Calendar.DayHeaderStyle.CssClass = CSS_CLASS_CALENDAR_DAY_HEADER;
        startEndCalendar.Calendar.SelectedDayStyle.BackColor = CalendarSelectedDayBackColor;
        startEndCalendar.Calendar.TodayDayStyle.ForeColor = CalendarTodayDayForeColor;
        startEndCalendar.Calendar.BackgroundImageUrlTitle = IMAGE_URL_CALENDAR_BACKGROUND;
        startEndCalendar.LabelDateTimePreset.CssClass = CSS_CLASS_LABEL_START_END_CALENDAR;
        startEndCalendar.LabelDateTimePreset.Text = Resources.StringTable.STATISTIC_LABEL_PERIODE_CALENDAR_PRESET;
        startEndCalendar.LabelDateStart.CssClass = CSS_CLASS_LABEL_START_END_CALENDAR;
        startEndCalendar.LabelDateStart.Text = Resources.StringTable.STATISTIC_LABEL_PERIODE_CALENDAR_DATE_START;
        startEndCalendar.LabelDateEnd.CssClass = CSS_CLASS_LABEL_START_END_CALENDAR;
        startEndCalendar.LabelDateEnd.Text = Resources.StringTable.STATISTIC_LABEL_PERIODE_CALENDAR_DATE_END;
        startEndCalendar.ImageInputSelector.ImageUrl = IMAGE_URL_CALENDAR_INPUT_SELECTOR;
        startEndCalendar.ImageInputSelector.ToolTip = Resources.StringTable.STATISTIC_TOOLTIP_PERIODE_CALENDAR_ACTIVECALENDARINPUT;
        startEndCalendar.TooltipActiveDateInput = Resources.StringTable.STATISTIC_TOOLTIP_PERIODE_CALENDAR_ACTIVECALENDARINPUT;
        this.Page.Title = Resources.StringTable.STATISTIC_TITLE_PERIODE_CALENDAR;

        // Dates only: the picker's time inputs are turned off.
        startEndCalendar.EnableTime = false;

        // Row one holds the picker, row two is a spacer made of two line breaks, and row three
        // holds the centered menu.
        Table table = new Table();
        TableRow row = new TableRow();
        TableCell cell = new TableCell();
        cell.Controls.Add(startEndCalendar);
        row.Cells.Add(cell);
        table.Rows.Add(row);

        row = new TableRow();
        cell = new TableCell();
        cell.Text = "<br /><br />";
        row.Cells.Add(cell);
        table.Rows.Add(row);

        row = new TableRow();
        cell = new TableCell();
        cell.HorizontalAlign = HorizontalAlign.Center;

        // dynamic date input
        string[] parameters = new string[] { "ID_TEXTBOX_DATE_START", "ID_TEXTBOX_DATE_END",
            WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.idFrom),
            WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.idUntil), };
        // The save item's URL calls the opener window's CloseStartEndCalendarWindow with four
        // arguments: the literal strings ID_TEXTBOX_DATE_START and ID_TEXTBOX_DATE_END, then the
        // idFrom and idUntil request values. This passes back the ids the opener sent in, so the
        // opener page decides what to do with the chosen dates.
        string requestUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl(JAVASCRIPT_FUNCTION_CLOSE_START_END_CALENDAR, parameters, "");

        DDMenuControl ddmenuStartEndCalendarControl = new DDMenuControl(false);
        ddmenuStartEndCalendarControl.CssID = "menuMessagebox";
        ddmenuStartEndCalendarControl.StyleSheetMain = "../styles/ddmenuMessagebox" + CSS;
        ddmenuStartEndCalendarControl.StyleSheetIE = "../styles/ddmenuPageIE" + CSS;
        ddmenuStartEndCalendarControl.StyleSheetNonIE = "../styles/ddmenuPageNonIE" + CSS;
        ddmenuStartEndCalendarControl.Align = DDMenuControl.MenuAlign.Right;
        ddmenuStartEndCalendarControl.MenuItems.Add(new DDMenuItem(Resources.StringTable.PAGE_SAVE_AND_CLOSE, requestUrl, IMAGE_URL_SAVE));
        // Cancel closes the popup with window.close and passes nothing back to the opener.
        ddmenuStartEndCalendarControl.MenuItems.Add(new DDMenuItem(Resources.StringTable.MENU_ITEM_BUTTON_CANCEL, "JavaScript:window.close();", IMAGE_URL_CLOSE));
        ddmenuStartEndCalendarControl.SkinID = FundamentalBasePage.SKINID_MENU_MAIN;
        // SkinID must be set before ApplyStyleSheetSkin, which copies the properties of that named
        // skin onto the menu.
        ddmenuStartEndCalendarControl.ApplyStyleSheetSkin(Page);
        cell.Controls.Add(ddmenuStartEndCalendarControl);
        row.Cells.Add(cell);
        table.Rows.Add(row);

        // Nothing of the picker appears until the finished table is placed into the blank
        // placeholder.
        m_phBlank.Controls.Add(table);
    }

    /// <summary>
    /// Display the schedule control (scheduler).
    /// </summary>
    protected void DisplayScheduleControl()
    {
        try
        {
            // read the schedule id from the request params...
            int scheduleId = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.scheduleid);
            // -1 is the value checked for an absent scheduleid; the generic id parameter is then
            // used instead, so either ?scheduleid=5 or ?id=5 opens schedule 5.
            if (scheduleId == -1)
            {
                scheduleId = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.id);
            }

            // determine the schedule type...
            Evtaria.Web.UI.Schedule.ScheduleType scheduleType =
                (Evtaria.Web.UI.Schedule.ScheduleType)WebIOHelper.GetInstance().GetRequestParamEnum(
                typeof(Evtaria.Web.UI.Schedule.ScheduleType),
                RequestParam.ReqParams.type);

            // The permissions checked are those of Schedules.aspx, not of this page. Edit, add and
            // delete must all be granted; lacking any one of the three raises a SecurityException
            // before any control is built.
            ISecurityPermission securityPermission = User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx");
            if (!securityPermission.IsEditPermissionGranted() ||
                !securityPermission.IsAddPermissionGranted() ||
                !securityPermission.IsDeletePermissionGranted())
            {
                throw new Evtaria.Web.Security.SecurityException();
            }

            // only administrators and owners
            if (securityPermission.IsPermissionSet(Permissions.PermissionCheckUser) ||
                securityPermission.IsPermissionSet(Permissions.PermissionCheckOwner) ||
                securityPermission.IsPermissionSet(Permissions.PermissionDeny))
            {
                // check ownership...
                if (!SchedulesDataAccess.IsUserObjectOwner(User.MMIdentity.ID, new int[] { scheduleId }, scheduleType))
                {
                    // When the permission carries the user-check, owner-check or deny flag, the
                    // user must own this schedule for the given type, or access is refused.
                    // Without any of those flags no ownership check runs.
                    throw new Evtaria.Web.Security.SecurityException();
                }
            }

            // create schedule control...
            Evtaria.Web.UI.Controls.ScheduleControl.ExtendedScheduleControl scheduleControl;
            // The control receives the database connection string, the schedule id and the request
            // type, cast to the control's own ScheduleTypes enum; such a cast maps by numeric
            // value.
            scheduleControl = new Evtaria.Web.UI.Controls.ScheduleControl.ExtendedScheduleControl(
                BasePage.Database.ConnectionString, scheduleId, (Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl.ScheduleTypes)scheduleType,
                IMAGE_URL_CALENDAR_BACKGROUND, false, SKINID_CALENDAR, System.Drawing.Color.White);
            scheduleControl.LeftClickOnly = true;
            // The type parameter is parsed a second time, directly into the control's nullable
            // enum, and the resolved schedule id is set again as a property.
            scheduleControl.ScheduleType =
                (Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl.ScheduleTypes?)WebIOHelper.GetInstance().GetRequestParamEnum(
                typeof(Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl.ScheduleTypes),
                RequestParam.ReqParams.type);
            scheduleControl.ScheduleID = scheduleId;
            scheduleControl.ContextMenuIDAccounts = FundamentalBasePage.ID_CONTEXTMENU_SCHEDULE_ACCOUNTS;
            scheduleControl.ContextMenuIDMultipleAccounts = FundamentalBasePage.ID_CONTEXTMENU_SCHEDULE_MULTIPLE_ACCOUNTS;
            scheduleControl.CssClassHolidayOverviewTable = FundamentalBasePage.CSS_CLASS_TABLE_OVERVIEW;
            scheduleControl.SkinID = FundamentalBasePage.SKINID_SCHEDULE_CONTROL;
            // As with the menus, the skin id is set first and then applied before the control is
            // added to the placeholder.
            scheduleControl.ApplyStyleSheetSkin(Page);
            m_phBlank.Controls.Add(scheduleControl);
        }
        catch (Evtaria.Web.Security.SecurityException err)
        {
            // Only SecurityException is caught, and it is thrown on to the caller; any other
            // exception passes through this method untouched.
            throw err;
        }
    }

    /// <summary>
    /// Display the config control.
    /// </summary>
    protected void DisplayConfigControl()
    {
        try
        {
            ConfigControl configControl = new ConfigControl();
            // Page is assigned first, then the shared design is applied, then Init runs; the
            // control is added to the placeholder only after all three.
            configControl.Page = this;
            // Passed by ref, so SetConfigControlDesign may replace the instance held in
            // configControl before Init is called on it.
            ConfigurationPage.SetConfigControlDesign(ref configControl);
            configControl.Init();
            m_phBlank.Controls.Add(configControl);
        }
        catch (Evtaria.Web.Security.SecurityException err)
        {
            // As in the schedule path, a SecurityException is thrown on, and other exceptions are
            // not caught here.
            throw err;
        }
    }

    /// <summary>
    /// Display the SingleTicketMessage control (ticket message details).
    /// </summary>
    protected void DisplaySingleTicketMessage()
    {
        // Requires an id parameter that parses as an int; without it, or with a non-numeric value,
        // this line throws before any output is built.
        int ticketId = int.Parse(Request.Params["id"].ToString());
        // ticketID serves only as a label in the table title; when it is absent, the localized
        // not-available text is used.
        string ticketName = Request.Params["ticketID"] != null ? Request.Params["ticketID"].ToString() : Resources.StringTable.NOT_AVAILABLE;

        Table table = new Table();
        table.CssClass = CSS_CLASS_TABLE_SINGLETICKET;

        TableRow row1 = new TableRow();
        TableCell cell1 = new TableCell();

        MMTable messageTable = new MMTable();
        messageTable.IncludeDescriptionHeaderStyleSheet = false;
        messageTable.CellSpacing = 0;
        messageTable.CellPadding = 0;
        messageTable.CssClass = FundamentalBasePage.CSS_CLASS_TABLE_SECONDARY_VIEW_DYN;
        messageTable.Page = this;
        messageTable.TableControlsToAppend = MMTable.TableControls.MenuAdditionalControls;
        messageTable.MenuAdditionalControls.CssID = FundamentalBasePage.CSS_ID_ADDITIONAL_MENU;
        // The description header is enabled so it can carry the title set later, with paging
        // information turned off.
        messageTable.DescriptionHeader.IsActive = true;

        messageTable.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
        EnsureMMTableDesign(messageTable);

        MMTableHelper messageTableHelper = new MMTableHelper(messageTable);
        
        // The property and value header row goes in first; every later AddPropertyValueRow appends
        // one label and value pair beneath it, in call order.
        messageTableHelper.AddPropertyValueHeader();

        EAPortal.Data.MMEATableAdapters.MMTICKETMESSAGESTableAdapter mmTicketMessagesTable = new EAPortal.Data.MMEATableAdapters.MMTICKETMESSAGESTableAdapter();
        // Looks up the ticket message by id; only the first row is used, and only if it has the
        // typed MMTICKETMESSAGESRow type.
        EAPortal.Data.MMEA.MMTICKETMESSAGESDataTable mmTicketMessageDataTable = mmTicketMessagesTable.GetTicketMessageByID(ticketId);
        if (mmTicketMessageDataTable != null && mmTicketMessageDataTable.Rows.Count > 0 &&
            mmTicketMessageDataTable.Rows[0] is EAPortal.Data.MMEA.MMTICKETMESSAGESRow)
        {
            EAPortal.Data.MMEA.MMTICKETMESSAGESRow mmTicketMessage = mmTicketMessageDataTable.Rows[0] as EAPortal.Data.MMEA.MMTICKETMESSAGESRow;

            EAPortal.Data.MMEA.MMOUTBOUNDRow mmOutboundMessage = null;
            // A positive MSGINDEX points to an outbound message row. Zero or below skips the
            // lookup, and mmOutboundMessage then stays null for every later branch.
            if (mmTicketMessage.MSGINDEX > 0)
            {
                EAPortal.Data.MMEATableAdapters.MMOUTBOUNDTableAdapter mmOutboundMessagesTable = new EAPortal.Data.MMEATableAdapters.MMOUTBOUNDTableAdapter();
                EAPortal.Data.MMEA.MMOUTBOUNDDataTable mmOutboundMessageDataTable = mmOutboundMessagesTable.GetMessageByIndex(mmTicketMessage.MSGINDEX);
                if (mmOutboundMessageDataTable != null && mmOutboundMessageDataTable.Rows.Count > 0 &&
                    mmOutboundMessageDataTable.Rows[0] is EAPortal.Data.MMEA.MMOUTBOUNDRow)
                {
                    MessageConverter messageConverter = new MessageConverter();
                    mmOutboundMessage = mmOutboundMessageDataTable.Rows[0] as EAPortal.Data.MMEA.MMOUTBOUNDRow;
                }
            }

            // The title combines the raw profile name with the ticket name, before the profile
            // name is replaced by a full name below.
            messageTable.DescriptionHeader.Title = string.Format(Resources.StringTable.TABLE_TITLE_TICKET_MESSAGE_DETAILS, mmTicketMessage.PROFNAME, ticketName);

            TicketConverter ticketConverter = new TicketConverter();

            // The raw PROFNAME is kept unless a full name is found. If the outbound row targets a
            // subscription user, the full name is looked up by USERNAMETO among subscription
            // profiles; otherwise it is looked up by PROFNAME among ordinary profiles.
            string profileName = mmTicketMessage.PROFNAME;
            if (!string.IsNullOrEmpty(profileName))
            {
                string profileFullname;
                if (mmOutboundMessage != null &&
                    !mmOutboundMessage.IsUSERNAMETONull() &&
                    !mmOutboundMessage.IsUSERTYPETONull() &&
                    mmOutboundMessage.USERTYPETO == (int)ProfileTypes.SubscriptionUser
                    )
                {
                    profileFullname = SubscriptionProfileDataManager.GetProfileFullnameByUsername(mmOutboundMessage.USERNAMETO);
                }
                else
                {
                    profileFullname = ProfileDataManager.GetProfileFullnameByUsername(profileName);
                }

                // An empty or null lookup result keeps the raw profile name.
                if (!string.IsNullOrEmpty(profileFullname))
                {
                    profileName = profileFullname;
                }
            }

            MediaType.MediaTypes mediaType;
            string mediaName;

            // SENDINGMEDIUM holds a combined media channel string that is split into a media type
            // and a name; only the type is used below.
            MediaChannelManager.ParseMediaChannelString(mmTicketMessage.SENDINGMEDIUM, out mediaType, out mediaName);

            // Outside Push media, a non-empty DESTINATION from the outbound row is appended in
            // parentheses, so profile Operator with destination +100 shows as Operator (+100).
            if (mmOutboundMessage != null &&
                mmOutboundMessage["DESTINATION"] != null &&
                mmOutboundMessage["DESTINATION"].ToString() != string.Empty &&
                mediaType != MediaType.MediaTypes.Push)
            {
                profileName += string.Format(" ({0})", mmOutboundMessage["DESTINATION"].ToString());
            }
           
            // Rows appear in the order added: recipient, sending time and sending medium first,
            // then the outbound details, the status, the index and the reply data.
            messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_TO, profileName, true);
            messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_SENDINGTIME, mmTicketMessage.SENDINGTIME.ToString(), true);
            messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_SENDINGMEDIA, MediaChannelManager.GetMediaTypeImage(mmTicketMessage.SENDINGMEDIUM, null));
            // Rows from the outbound message only: the target service resolved for display, the
            // subject, the text formatted with MAX_TICKET_MESSAGE_LINE_LENGTH_DETAIL (80) as the
            // line length, and an options description. MSGOPTIONS is converted with
            // Convert.ToInt32 for both the text and the options rows.
            if (mmOutboundMessage != null)
            {
                string outboundToEscReqModule = ModulePathManager.GetServiceOrModuleDisplay(mmOutboundMessage["SERVICETO"].ToString());
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_SERVICE_TO, outboundToEscReqModule, true);
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_SUBJECT, mmOutboundMessage["MSGSUBJECT"].ToString(), true);
                string strText = ticketConverter.GetFormattedMessageText(
                    mmOutboundMessage["MSGTEXT"].ToString(),
                    Convert.ToInt32(mmOutboundMessage["MSGOPTIONS"]),
                    false,
                    MAX_TICKET_MESSAGE_LINE_LENGTH_DETAIL);
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_TEXT, strText, true);
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_OPTIONS, ticketConverter.GetOptionsDescriptionText(Convert.ToInt32(mmOutboundMessage["MSGOPTIONS"])), true);
            }

            // When an outbound row was found, the status comes from its LASTSTATUS, followed by
            // its error code and error text. Otherwise the ticket message's own STATUS is shown.
            if (mmOutboundMessage != null)
            {
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_STATUS, ticketConverter.GetMessageStatusImage(mmOutboundMessage["LASTSTATUS"].ToString()));
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_ERROR_CODE, mmOutboundMessage["ERRORCODE"].ToString(), true);
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_ERROR_DESCRIPTION, mmOutboundMessage["ERRORTEXT"].ToString(), true);
            }
            else
            {
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_STATUS, ticketConverter.GetTicketMessageStatusImage(mmTicketMessage.STATUS));
            }

            // The message index row is shown only for a positive index, the same condition that
            // triggered the outbound lookup.
            if (mmTicketMessage.MSGINDEX > 0)
            {
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_INDEX, mmTicketMessage.MSGINDEX.ToString(), true);
            }

            // Reply rows appear only when a reply time exists. Reply medium and reply text are
            // each added only if present, and the text is HTML-encoded so any markup in it shows
            // as text.
            if (!mmTicketMessage.IsREPLYTIMENull())
            {
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_REPLYTIME, mmTicketMessage.REPLYTIME.ToString(), true);
                if (!mmTicketMessage.IsREPLYMEDIUMNull())
                {
                    messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_REPLYMEDIA, MediaChannelManager.GetMediaTypeImage(mmTicketMessage.REPLYMEDIUM, null));
                }
                if (!mmTicketMessage.IsREPLYTEXTNull())
                {
                    messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_REPLYTEXT, HttpUtility.HtmlEncode(mmTicketMessage.REPLYTEXT), true);
                }

                // when the message has a reply, then check for response details...
                if (!mmTicketMessage.IsREPLYMEDIUMNull())
                {
                    // find the last response data for the given media...
                    List<AlertResponse> responseList = TicketDataManager.GetAlertResponses(mmTicketMessage.TICKETID, mmTicketMessage.PROFNAME, mmTicketMessage.REPLYMEDIUM);
                    // Response details are looked up by ticket id, profile name and reply medium.
                    // A null or empty list adds no response rows, and otherwise only the last
                    // entry is read.
                    if (responseList != null && responseList.Count > 0)
                    {
                        // Now find the last response, this should be the right
                        // response because only one response is allowed per media...
                        AlertResponse response = responseList[responseList.Count - 1];
                        CXMLMessage xmlResponse = new CXMLMessage();
                        // If MsgData does not load as XML, no device or user id rows are added.
                        // Both values are attributes of the mm_header element under mm_message.
                        if (xmlResponse.LoadFromString(response.MsgData))
                        {
                            // all response elements stored in the message xml...
                            string responseDevice = xmlResponse.GetNodeValue("mm_message/mm_header/@deviceid");
                            messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_RESPONSE_DEVICE, responseDevice, true);

                            string responseUserId = xmlResponse.GetNodeValue("mm_message/mm_header/@userid_external");
                            messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_RESPONSE_USERID, responseUserId, true);
                        }
                    }
                }
            }
            // With MSGINDEX 0 there is no outbound message, so a present REPLYTEXT is shown again
            // as the error description. Any non-zero index without an outbound row, including a
            // negative one, for which no lookup ran, gets the warning row in the else branch
            // instead.
            if (mmTicketMessage.MSGINDEX == 0)
            {
                if (!mmTicketMessage.IsREPLYTEXTNull())
                {
                    messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_ERROR_DESCRIPTION, HttpUtility.HtmlEncode(mmTicketMessage.REPLYTEXT), true);
                }
            }
            else if (mmOutboundMessage == null)
            {
                // clear, if no response for the ticket message is found...
                System.Web.UI.WebControls.Image messageWarningImage = new System.Web.UI.WebControls.Image();
                messageWarningImage.ImageUrl = "~/images/sign_warning.png";
                // A warning image in place of the outbound details, with the not-found user
                // message beside it.
                messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_OUTBOUND_MSG_DETAILS, messageWarningImage, Resources.UserMessages.WARNING_MESSAGE_IN_OUTBOUND_NOT_FOUND);
            }
        }
        else
        {
            // clear, if no response for the ticket message is found...
            System.Web.UI.WebControls.Image messageWarningImage = new System.Web.UI.WebControls.Image();
            messageWarningImage.ImageUrl = "~/images/sign_warning.png";
            // With no ticket message row for this id, the table holds only the header row and this
            // warning row; the title text set above is skipped as well.
            messageTableHelper.AddPropertyValueRow(Resources.StringTable.MESSAGE_PROPERTY_TICKET_MSG_DETAILS, messageWarningImage, Resources.UserMessages.WARNING_MESSAGE_IN_TICKET_MSGS_NOT_FOUND);
        }

        cell1.Controls.Add(messageTable);
        row1.Cells.Add(cell1);
        table.Rows.Add(row1);
        // The message table is wrapped in a one-cell table carrying the single-ticket CSS class
        // before it is added to the placeholder.
        m_phBlank.Controls.Add(table);

        // The popup title is set last and does not depend on whether the ticket message was found.
        Title = Resources.StringTable.PAGE_TITLE_POPUP_SINGLETICKETMESSAGE;
    }

    /// <summary>
    /// Display the AboutDialog.
    /// </summary>
    private void AboutDialog()
    {
        // View 0 of the multi-view is the about view. The page title starts as the bare about
        // title and gets the product name appended once configuration has been read.
        m_MultiView.ActiveViewIndex = 0;
        this.Page.Title = Resources.StringTable.ABOUT_TITLE;

        // Unlike the calendar menu, this menu is created with the page; its single OK item just
        // closes the popup.
        DDMenuControl menuDDMenu = new DDMenuControl(this.Page, false);
        menuDDMenu.CssID = "menuMessagebox";
        menuDDMenu.StyleSheetMain = "../styles/ddmenuMessagebox" + CSS;
        menuDDMenu.StyleSheetIE = "../styles/ddmenuPageIE" + CSS;
        menuDDMenu.StyleSheetNonIE = "../styles/ddmenuPageNonIE" + CSS;
        menuDDMenu.Align = DDMenuControl.MenuAlign.Right;
        menuDDMenu.MenuItems.Add(new DDMenuItem(Resources.StringTable.LABEL_BUTTON_OK, "JavaScript:window.close();", "../images/ok.png"));
        menuDDMenu.SkinID = FundamentalBasePage.SKINID_MENU_MAIN;
        menuDDMenu.ApplyStyleSheetSkin(Page);
        m_phMenu.Controls.Add(menuDDMenu);

        // Each failed step returns early: no component manager, no message queue name for the
        // Internal Information Manager component, or a failed config init. The page then keeps the
        // menu and the bare title but gets no product name, version or description paragraphs.
        ComponentManager compManager = ComponentManager.GetInstance();
        if (compManager == null)
        {
            return;
        }
        string compName = compManager.GetConfigMessageQueue("Internal Information Manager");
        if (compName == null)
        {
            return;
        }
        ConfigManager configItemManager = new ConfigManager();
        if (!configItemManager.Init(compName, false))
        {
            return;
        }
        // Reads that component's global items. ProductName and ProductVersion are read with the
        // dictionary indexer, which throws KeyNotFoundException when a key is absent.
        Dictionary<string, ConfigItemGlobal> configItems = configItemManager.GetConfigGlobalItems("Internal Information Manager", true);
        
        // remove the year numbers from the product name...
        string configItemProductName = configItems["ProductName"].Value;
        // Removes every space-prefixed year from 2010 through the current UTC year, so Suite 2014
        // becomes Suite. Years outside that range, or not preceded by a space, stay in the name.
        for (int year = 2010; year <= DateTime.UtcNow.Year; year++)
        {
            configItemProductName = configItemProductName.Replace(" " + year.ToString(), "");
        }

        m_labelProductNameValue.Text = configItemProductName;
        this.Page.Title = Resources.StringTable.ABOUT_TITLE + " " + configItemProductName;
        string configItemProductVersion = configItems["ProductVersion"].Value;
        // The version is inserted into a localized format string rather than shown bare.
        m_labelProductVersionValue.Text = string.Format(Resources.StringTable.ABOUT_PRODUCT_VERSION_BUILD, configItemProductVersion);

        // standard phrases... 
        Label label = new Label();
        // Three description paragraphs, the second and third in a smaller font, each followed by
        // two line breaks. Label.Text is written out unencoded, so the br tags take effect.
        label.Text = Resources.StringTable.ABOUT_PRODUCT_DESCRIPTION_1;
        label.Text += "<br /><br />";
        Label label2 = new Label();
        label2.Font.Size = FontUnit.Smaller;
        label2.Text = Resources.StringTable.ABOUT_PRODUCT_DESCRIPTION_2;
        label2.Text += "<br /><br />";
        Label label3 = new Label();
        label3.Font.Size = FontUnit.Smaller;
        label3.Text = Resources.StringTable.ABOUT_PRODUCT_DESCRIPTION_3;
        label3.Text += "<br /><br />";

        // The labels are added in order, and this order sets their order on the page.
        m_phDescription.Controls.Add(label);
        m_phDescription.Controls.Add(label2);
        m_phDescription.Controls.Add(label3);
    }

    /// <summary>
    /// Display the control to set up message routes.
    /// </summary>
    [Obsolete]
    private void DisplayRoutesManagementControl()
    {
        // Two nested try blocks. The inner one lets security and UI exceptions through and wraps
        // any other exception in a MessageMasterNotResponding WebUIException. The outer one
        // catches every WebUIException, reloads the opener, closes the popup and keeps the message
        // in session.
        try
        {
            try
            {
                // Check if the control is called as a popup.
                bool isPopUpPage = Request.FilePath.EndsWith(BLANK_POP_UP_PAGE);

                MessageConverter converter = new MessageConverter();

                // Create a new account selector.
                Title = Resources.StringTable.PAGE_TITLE_POPUP_ROUTING_SERVICES;
                // All built-in account types are hidden, so only the module categories added below
                // appear. The selector's ID is the RoutesManagement name.
                AccountSelector accountSelector = new AccountSelector(BasePage.Database, TargetControl.RoutesManagement.ToString(), false, true);
                accountSelector.AccountTypeUsers.IsVisible = false;
                accountSelector.AccountTypeSchedules.IsVisible = false;
                accountSelector.AccountTypeGroups.IsVisible = false;
                accountSelector.AccountTypeEscalation.IsVisible = false;
                accountSelector.AccountTypeTeam.IsVisible = false;
                accountSelector.CloseWindowOnExit = true;
                accountSelector.ID = TargetControl.RoutesManagement.ToString();

                // Set up the page.
                accountSelector.SelectableItemsPanelName = Resources.StringTable.ROUTING_SERVICES_AVAILABLE;
                accountSelector.SelectedItemsPanelName = Resources.StringTable.ROUTING_SERVICES_SELECTED;
                accountSelector.IsTypeSelectable = true;
                accountSelector.ItemsTypePanelName = Resources.StringTable.LABEL_COMPONENT;
                accountSelector.SkinID = FundamentalBasePage.SKINID_ITEMSELECTION_CONTROL_OK;
                accountSelector.ApplyStyleSheetSkin(Page);
                accountSelector.LabelSaveAndClose = Resources.StringTable.LABEL_BUTTON_OK;

                // Read the licensed modules.
                ComponentManager compManager = ComponentManager.GetInstance();
                if (compManager == null)
                {
                    throw new Evtaria.Web.UI.WebUIException(ComponentManager.InstanceNullError);
                }
                // With the Internal Workload Manager component licensed, several services can be
                // chosen and reordered; otherwise the selection is limited to one.
                if (compManager.IsComponentLicensed("Internal Workload Manager", false))
                {
                    accountSelector.EnableSelectedItemsSorting = true;
                    accountSelector.SelectionMode = AccountSelector.SelectionModes.MultipleSelection;
                }
                else
                {
                    accountSelector.EnableSelectedItemsSorting = false;
                    accountSelector.SelectionMode = AccountSelector.SelectionModes.OnlyOneSelectionAllowed;
                }

                // A null module list is treated as a failure and reported with the component
                // manager's LastError.
                List<ModuleUIInfo> UIModules = ModuleManager.GetLicensedModules(ConfigurationTypes.Routing);
                if (UIModules == null)
                {
                    throw new Evtaria.Web.UI.WebUIException(
                        compManager.LastError);
                }

                // If this is not a popup window, read the current message routes configuration.
                string[] currentConfig = { };
                string[] currentDeviceIDs = { };

                // Outside the popup, the selector's session is cleared, the current services and
                // device ids are read from the routing session, and the cached item lists are
                // dropped so each is fetched fresh once.
                if (!isPopUpPage)
                {
                    accountSelector.ClearSession();
                    // retrieve selected services from session
                    ConfigRouting.GetServicesFromSession(out currentConfig, out currentDeviceIDs);
                    // Clear the session, in order to import each item list only once.
                    Session[SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS] = null;
                }

                Dictionary<string, Dictionary<string, ConfigItemList>> compItemLists = null;
                // An existing cache from an earlier request is reused; otherwise an empty one is
                // started and stored in session after the loop.
                if (Session[SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS] != null)
                {
                    compItemLists = Session[SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS] as Dictionary<string, Dictionary<string, ConfigItemList>>;
                }
                else
                {
                    compItemLists = new Dictionary<string, Dictionary<string, ConfigItemList>>();
                }

                // Retrieve the media type from the config page.
                MediaType.MediaTypes mediaType = ConfigRouting.GetMediaTypeFromSession();


                // create all SelectionObjects
                Dictionary<string, SelectionObject> SelectionObjects = new Dictionary<string, SelectionObject>();
                bool moduleAdded = false;
                bool isFirstCategory = true;

                // Check all modules and kick out those who don't offer services.
                foreach (ModuleUIInfo compUIModule in UIModules)
                {
                    // select only modules the media type of which fit the media type of the alert
                    if (!compUIModule.IsLicensedAndLoaded ||
                        !compUIModule.MediaTypeList.Contains(mediaType))
                    {
                        // Modules that are not licensed and loaded, or that do not offer the media
                        // type stored by the routing configuration, are skipped.
                        continue;
                    }

                    Dictionary<string, ConfigItemList> listsItems = null;
                    // get all routes and cache them for re-use later,
                    if (compItemLists.ContainsKey(compUIModule.ModuleName))
                    {
                        listsItems = compItemLists[compUIModule.ModuleName];
                    }
                    else
                    {
                        // Item lists are fetched from the component only on a cache miss and
                        // cached only when non-null; this cache is keyed by ModuleName.
                        listsItems = compManager.GetComponentsItemLists(compUIModule.ComponentInformation);
                        if (listsItems != null)
                        {
                            compItemLists[compUIModule.ModuleName] = listsItems;
                        }
                    }
                    
                    // When no lists come back, the module is skipped and the loop goes on with the
                    // next one.
                    if (listsItems == null)
                    {
                        new Evtaria.Web.UI.WebUIException(compManager.LastError);
                        continue;
                    }

                    // Check if there are any items lists for this module.
                    if (listsItems.Count == 0)
                    {
                        // A module with no item lists at all offers nothing to route to and is
                        // skipped.
                        continue;
                    }

                    // check if module supports services (has groups that process messages)
                    bool containsRouteableLists = false;
                    bool supportsMultipleServices = false;

                    // A module qualifies only if at least one list has the Sending flag. Any such
                    // list with LoadBalancing also allows the all-services entry for saved items
                    // that have no service name.
                    foreach (ConfigItemList list in listsItems.Values)
                    {
                        if ((list.MessageProcessing & Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending) == Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending)
                        {
                            // Module supports escalation messages.
                            containsRouteableLists = true;
                            if (list.LoadBalancing)
                            {
                                supportsMultipleServices = true;
                            }
                        }
                    }
                    if (!containsRouteableLists)
                    {
                        continue;
                    }

                    // create all account categories representing modules that support routing
                    AccountCategory currentCategory = 
                        new AccountCategory(
                            LoadAvailableServices,
                            AccountType.AccountTypes.Category,
                            compUIModule.ModuleName);

                    // Each qualifying module becomes a category whose services are produced on
                    // demand by LoadAvailableServices. The category name is the module name, which
                    // that callback uses to look the module up again.
                    currentCategory.DisplayName = compUIModule.DisplayName;
                    AccountType currentType = 
                        new AccountType(currentCategory);

                    // Every category gets the same type name Module; the category's display name
                    // is what tells the modules apart.
                    currentType.Name = "Module";

                    accountSelector.AccountTypes.Add(currentType);
                    moduleAdded = true;

                    if (!isPopUpPage)
                    {
                        // Saved config items that belong to this module are built into selection
                        // objects now so they can be preselected later. Device ids are matched to
                        // config items by position, and a missing one is null.
                        for (int i = 0; i < currentConfig.Length; i++)
                        {
                            string configItem = currentConfig[i];
                            string strDeviceID = null;
                            if (currentDeviceIDs.Length > i)
                            {
                                strDeviceID = currentDeviceIDs[i];
                            }

                            // check if the service of the item is supported
                            // by the current module
                            if (CXMLMessage.GetModuleName(configItem) == compUIModule.ModuleName)
                            {
                                string serviceName = CXMLMessage.GetServiceName(configItem);

                                // An empty service name on a load-balancing module gives the
                                // all-services entry, renamed to the module address plus a slash,
                                // so address A yields A/. Any other item becomes a named service
                                // object.
                                if (serviceName.Length == 0 && supportsMultipleServices)
                                {
                                    // the service list is of type "all services"
                                    SelectionObject service = CreateSelectionObjectService(
                                        currentCategory, mediaType, compUIModule.ComponentInformation,
                                        Resources.StringTable.ROUTING_SUBSERVICE_LOAD_BALANCING, strDeviceID);
                                    service.Name = compUIModule.ModuleAddress + "/";
                                    SelectionObjects.Add(configItem, service);
                                }
                                else
                                {
                                    // the service list is a named service
                                    SelectionObject service = CreateSelectionObjectService(
                                        currentCategory, mediaType, compUIModule.ComponentInformation,
                                        serviceName, strDeviceID);
                                    SelectionObjects.Add(configItem, service);
                                }
                            }
                        }
                    }

                    if (isFirstCategory)
                    {
                        // The first module that qualifies becomes the selector's initially shown
                        // category.
                        accountSelector.SelectedCategory = currentCategory;
                        isFirstCategory = false;
                    }
                }
                if (!moduleAdded)
                {
                    // With no qualifying module the selector is not shown; the outer catch closes
                    // the popup and keeps this message naming the media type.
                    throw new Evtaria.Web.UI.WebUIException(
                        string.Format(Resources.UserMessages.HEADER_TEXT_ROUTING_NO_MODULES_FOR_MEDIA,
                        MediaChannelManager.GetMediaTypeNameFromStringTable(mediaType)));
                }

                // The cache, possibly extended above, goes back into session, where
                // LoadAvailableServices reads it when a category is opened.
                Session[SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS] = compItemLists;

                if (!isPopUpPage)
                {
                    // select all the selected items
                    for (int i = 0; i < currentConfig.Length; i++)
                    {
                        string configItem = currentConfig[i];
                        string strServiceID = null;
                        if (currentDeviceIDs.Length > i)
                        {
                            // Preselection follows the saved order. When the config item itself
                            // was not built but a device id exists, any built object whose Tag
                            // equals that id is taken instead.
                            strServiceID = currentDeviceIDs[i];
                        }
                        SelectionObject mySelectedObject = null;

                        // check if the service id is explicitely registered
                        // this is currently required for backup routes
                        if (!SelectionObjects.ContainsKey(configItem) && !string.IsNullOrEmpty(strServiceID))
                        {
                            mySelectedObject = SelectionObjects.Values.FirstOrDefault(
                                d => d.Tag is string && (d.Tag as string) == strServiceID);
                        }

                        if (mySelectedObject != null || SelectionObjects.ContainsKey(configItem))
                        {
                            // add the SelectObject in the correct order
                            if (mySelectedObject == null)
                            {
                                mySelectedObject = SelectionObjects[configItem];
                            }
                            // Items that match neither by config item nor by tag are left out of
                            // the selection without any notice.
                            accountSelector.SelectedObjects.Add(mySelectedObject);
                        }
                    }
                }

                // handle events
                accountSelector.ReceiveSelections += SaveRoutesSelections;

                // Finalize.
                m_phBlank.Controls.Add(accountSelector);
            }
            catch (Evtaria.Web.Security.SecurityException err)
            {
                throw err;
            }
            catch (Evtaria.Web.UI.WebUIException err)
            {
                throw err;
            }
            catch (Exception errServices)
            {
                // Any other exception becomes a MessageMasterNotResponding WebUIException, which
                // the outer catch then handles like the others.
                throw new Evtaria.Web.UI.WebUIException(
                    Evtaria.Web.UI.WebUIException.MMErrors.MessageMasterNotResponding, errServices);
            }
        }
        catch (Evtaria.Web.Security.SecurityException err)
        {
            throw err;
        }
        catch (Evtaria.Web.UI.WebUIException err)
        {
            // reload the opener and close this popup, the message is shown on the opener
            string closeScript = "window.opener.location.reload();window.close();";
            // The script's own hash code serves as its key, so it is registered once per page. As
            // a startup script it runs after the popup loads, reloading the opener and then
            // closing the popup.
            this.Page.ClientScript.RegisterStartupScript(closeScript.GetType(), closeScript.GetHashCode().ToString(), closeScript, true);
            // The message is stored in session as an error so it outlives this closing popup.
            SaveMessageInSession(err.Message, PageHeaderInfoType.Error);
        }
    }

    /// <summary>
    /// Creates the account selection object for the service of a modules
    /// the name of the service is shipped in the name of the current category.
    /// </summary>
    /// <param name="categoryModule">Categpry of the SelectionObject.</param>
    /// <param name="mediaType">Media type of this SelectionObject.</param>
    /// <param name="compInfo">Component information object for this SelectionObject's module.</param>
    /// <param name="strServiceName">String that contains the name of the service.</param>
    /// <param name="strServiceId">String that contains the service ID.</param>
    [Obsolete]
    private SelectionObject CreateSelectionObjectService(
        AccountCategory categoryModule, MediaType.MediaTypes mediaType,
        ComponentInformation compInfo, string strServiceName, string strServiceId)
    {
        // The selection object belongs to the given module category and is built from either a
        // service id or a module address plus service name.
        MessageConverter converter = new MessageConverter();

        SelectionObject newService = new SelectionObject(categoryModule);

        // Workaround: Every module stores its display name in the name of the serviceName in its 
        // configuration file. The service name sometimes contains backslashes (\) which results
        // in splitting the service name into multiple account categories.
        // Previously the service display name was not stored in the configuration, now it is
        // because we use the generic service name also for other tasks. The module of this
        // item support the display name in the list, so we use that now.

        // Read the service display name from the service id or from the compInfo object.
        string displayName = null;
        // A service id, when given, supplies both the name and the display text. With an empty id,
        // or one that resolves to no display text, the name becomes module address, slash, service
        // name (A and S give A/S), and the display text is resolved from the component name plus
        // service name.
        if (!string.IsNullOrEmpty(strServiceId))
        {
            displayName = ModulePathManager.GetServiceOrModuleDisplay(strServiceId);
        }
        if (string.IsNullOrEmpty(displayName))
        {
            // Backup, should not be necessary if every component returns the display name of the service.
            newService.Name = compInfo.ModuleAddress + "/" + strServiceName;   // set the acctual name
            displayName = ModulePathManager.GetServiceOrModuleDisplay(compInfo.Name, strServiceName);
        }
        else
        {
            // Set the account selector name as the service id, thus the right services can be selected later.
            newService.Name = strServiceId;
        }

        // Selected and unselected display names are set to the same text.
        newService.DisplayNameSelected = displayName;
        newService.DisplayNameNotSelected = newService.DisplayNameSelected;
        // The icon depends only on the media type, so every service of one routing configuration
        // shows the same image.
        newService.ImageUrl = MediaChannelManager.GetMediaTypeImageUrl(mediaType);

        // add the service id as a tag (used for backup route selection)
        newService.Tag = strServiceId;

        // The Tag keeps the raw service id, even when empty, which lets preselection find this
        // object by device id.
        return newService;
    }

    /// <summary>
    /// Creates the account selection objects for all available services in
    /// a modules.
    /// </summary>
    /// <param name="categoryModule">Categpry of the SelectionObject.</param>
    [Obsolete]
    private List<SelectionObject> LoadAvailableServices(AccountCategory categoryModule)
    {
        // Builds one module's selectable services from cached or freshly fetched item lists,
        // filtered by the session media type and, for Push and Sms, by the session device type.
        MediaType.MediaTypes mediaType = ConfigRouting.GetMediaTypeFromSession();
        List<SelectionObject> listServices = new List<SelectionObject>();

        // get the component manager
        ComponentManager compManager = ComponentManager.GetInstance();
        if (compManager == null)
        {
            // Failures here return an empty list instead of throwing, so the category simply shows
            // no services.
            return listServices;
        }

        // get component info
        ComponentInformation compInfo = ModuleManager.GetModule(categoryModule.Name).ComponentInformation;
        if (compInfo == null)
        {
            // The module is looked up by the category name, which holds the module name set when
            // the category was created.
            return listServices;
        }

        // get all routes
        Dictionary<string, Dictionary<string, ConfigItemList>> compItemLists = null;
        if (Session[SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS] != null)
        {
            compItemLists = Session[SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS] as Dictionary<string, Dictionary<string, ConfigItemList>>;
        }
        else
        {
            compItemLists = new Dictionary<string, Dictionary<string, ConfigItemList>>();
        }

        Dictionary<string, ConfigItemList> listsItems = null;
        // This lookup uses compInfo.Name as the cache key and stores a newly fetched result under
        // that name.
        if (compItemLists.ContainsKey(compInfo.Name))
        {
            listsItems = compItemLists[compInfo.Name];
        }
        else
        {
            listsItems = compManager.GetComponentsItemLists(compInfo);
            if (compItemLists != null)
            {
                compItemLists[compInfo.Name] = listsItems;
            }
        }

        if (listsItems == null)
        {
            // No lists means no services; the empty list is returned unsorted.
            return listServices;
        }

        List<ConfigItemList> listRouteables = new List<ConfigItemList>();

        // sort now the routeable and non-routeable lists to the list- 
        // add only message lists to the list
        foreach (ConfigItemList list in listsItems.Values)
        {
            // Only lists with the Sending flag are kept; the others cannot carry routed messages.
            if ((list.MessageProcessing & Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending) == Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending)
            {
                // Module supports escalation messages.
                listRouteables.Add(list);
                continue;
            }
        }

        // check if this module supports Load Balancing items
        bool installedEnsureDelivery = false;
        foreach (ConfigItemList list in listRouteables)
        {
            if (list.LoadBalancing)
            {
                // At most one all-services entry is added, at the first load-balancing list. It is
                // built with an empty service id and then renamed to the module address plus a
                // slash, replacing the address plus load-balancing text that
                // CreateSelectionObjectService gave it.
                if (!installedEnsureDelivery)
                {
                    // Add a "module" service: This service will address all items of the module.
                    SelectionObject module = CreateSelectionObjectService(
                        categoryModule, mediaType, compInfo,
                        Resources.StringTable.ROUTING_SUBSERVICE_LOAD_BALANCING, "");
                    module.Name = compInfo.ModuleAddress + "/";
                    listServices.Add(module);
                    installedEnsureDelivery = true;
                }
            }

            // Add the services, all members of this list are processed by one service of the module.
            foreach (ConfigItemListMember member in list.Members.Values)
            {
                // ignore item that do not support routeable messages
                if (member.MessageProcessing != null &&
                    (member.MessageProcessing & Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending) != Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending)
                {
                    // Members with no MessageProcessing value are kept; only members whose value
                    // lacks the Sending flag are skipped.
                    continue;
                }

                // determine the name of the communication path
                string displayName = Evtaria.Web.UI.Controls.ConfigurationControl.ComponentManager.FindListMemberName(member);

                // Retrieve the service ID.
                string serviceId = member.ServiceId.ToString();

                // create selection object for service and add it to the list of services
                SelectionObject service = CreateSelectionObjectService(
                    categoryModule, mediaType, compInfo, displayName, serviceId);

                // check if the service supports the given device

                // special handling of PUSH services
                if (mediaType == MediaType.MediaTypes.Push)
                {
                    // check device - special push handling
                    string deviceType = ConfigRouting.GetDeviceType();

                    // A null device type means no filter. Otherwise the member's PushDevice value
                    // is mapped to a device string: 1 or BB give BB, and the pairs 2/WP, 3/IOS and
                    // 4/ANDROID work the same way; anything else gives an empty string. The member
                    // is kept only when the mapped string equals the device type exactly.
                    if (deviceType != null) // if device is not relevant
                    {
                        string pushServiceDevice = "";
                        Evtaria.Configuration.Items.ConfigItemListMember.ListMemberValue pushServiceDeviceLmv = 
                            member.MemberValues["PushDevice"];
                        if (pushServiceDeviceLmv != null)
                        {
                            if (pushServiceDeviceLmv.Value.Equals("1") || pushServiceDeviceLmv.Value.Equals("BB"))
                                pushServiceDevice = "BB"; // blackberry
                            else if (pushServiceDeviceLmv.Value.Equals("2") || pushServiceDeviceLmv.Value.Equals("WP"))
                                pushServiceDevice = "WP"; // windows phone official value changed from WM to WP
                            else if (pushServiceDeviceLmv.Value.Equals("3") || pushServiceDeviceLmv.Value.Equals("IOS"))
                                pushServiceDevice = "IOS"; // iPhone
                            else if (pushServiceDeviceLmv.Value.Equals("4") || pushServiceDeviceLmv.Value.Equals("ANDROID"))
                                pushServiceDevice = "ANDROID";
                        }

                        if (!pushServiceDevice.Equals(deviceType)) // if the device does not match, skip
                            continue;
                    }
                }
                else if (mediaType == MediaType.MediaTypes.Sms)
                {
                    // check device - special sms handling
                    string deviceType = ConfigRouting.GetDeviceType();

                    // Sms reads the same PushDevice value. Only the single pair checked maps to a
                    // device string; any other value gives an empty string, so with a device type
                    // set the member is dropped unless the mapped string matches.
                    if (deviceType != null) // if device is not relevant
                    {
                        string smsServiceDevice = "";
                        Evtaria.Configuration.Items.ConfigItemListMember.ListMemberValue smsServiceDeviceLmv =
                            member.MemberValues["PushDevice"];
                        if (smsServiceDeviceLmv != null)
                        {
                            if (smsServiceDeviceLmv.Value.Equals("5") || smsServiceDeviceLmv.Value.Equals("CISCO"))
                                smsServiceDevice = "CISCO"; // cisco
                        }

                        if (!smsServiceDevice.Equals(deviceType)) // if the device does not match, skip
                            continue;
                    }
                }

                // Members that pass the media and device filters become services, including those
                // of lists without load balancing.
                listServices.Add(service);
            }
        }

        // sort alphabetical now
        listServices.Sort(SelectionObject.CompareByName);

        // The list is returned sorted with SelectionObject.CompareByName, so the load-balancing
        // entry is sorted in with the named services.
        return listServices;
    }

    /// <summary>
    /// Save the selected routes in the session.
    /// </summary>
    [Obsolete]
    private bool SaveRoutesSelections(SelectionObject[] arraySelectedObjects)
    {
        // Turns the chosen objects into two parallel lists of equal length, config items and
        // device ids, in selection order, and stores them in the routing session; the result is
        // always true.
        List<string> listConfigItems = new List<string>();
        List<string> listDeviceIDs = new List<string>();   // will contain the list of device IDs for each selected service (null for "no device ID")

        foreach (SelectionObject service in arraySelectedObjects)
        {
            string strConfigItem = service.Name;

            // there is a special problem with device ids, they are used for internal purpose

            if (Converter.IsGuid(service.Name))
            {
                // It is a pair [module id] [service id] representing a module config item with a device ID.
                // We still save the module id to the config item (because routing-2way-rec still relies on strConfigItem containing a module address),
                // but add the service id in the list of device IDs.
                ModulePathInfo pathInfo = ModulePathManager.GetModulePathInfo(strConfigItem);
                // A GUID name is a service id. The config item becomes the module address from its
                // path info when one exists, otherwise the GUID itself, and the GUID goes into the
                // device list. Any other name, for example A/, gets an empty device id.
                if (pathInfo.Address != null)
                    strConfigItem = pathInfo.Address.ToString();
                listDeviceIDs.Add(service.Name);
            }
            else
            {
                listDeviceIDs.Add("");
            }

            listConfigItems.Add(strConfigItem);
        }

        // Both lists are stored together, so their entries stay matched by position.
        ConfigRouting.SaveServicesInSession(listConfigItems, listDeviceIDs);

        return true;
    }

    /// <summary>
    /// Reads the target control object parameter from the url, if target control
    /// is not set or is invalid a TargetControl.NoControl is returned.
    /// </summary>
    /// <returns>Target conntrol object</returns>
    private TargetControl GetTargetControl()
    {
        // The request parameter is tried first; if it is empty, the raw form field of the same
        // name is read instead.
        string strTargetConrol = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.control);

        if (strTargetConrol.Length == 0)
        {
            // try alternative: get only form field
            strTargetConrol = HttpContext.Current.Request.Form[RequestParam.ReqParams.control.ToString()];
        }

        // add a hidden field that stores the control name, so that it can be read by Javascript
        // on the client after a postback also happened.
        ClientScript.RegisterHiddenField("control", strTargetConrol);

        // Set "no control" as the default return value
        TargetControl eControl = TargetControl.NoControl;

        // An empty string returns NoControl at once. A null from the form lookup falls through to
        // Enum.Parse, which throws and is caught, so it also gives NoControl.
        if (strTargetConrol == "")
        {
            return eControl;
        }

        try 
        {
            // Enum.Parse is case-sensitive here: AboutDialog parses, while aboutdialog throws and
            // leaves NoControl. A numeric string parses to that value even if no member has it,
            // and the switch then takes its default branch.
            eControl = (TargetControl)System.Enum.Parse(typeof(TargetControl), strTargetConrol);
        }
        catch (Exception)
        {
         
        }
        return eControl;
    }

    /// <summary>
    /// Return the color theme defined by the users' settings. In the case of 
    /// an anonymous user a default value is returned.
    /// </summary>
    /// <returns></returns>
    public ColorThemes GetColorTheme()
    {
        // The theme comes from ThemeManager; per the summary, anonymous users get a default.
        return ThemeManager.GetUserColorTheme();
    }

    #region CSS Constants
    /// <summary>
    /// Compared with the webpage request parameter in Page_Init to decide whether the submit fix
    /// script is registered.
    /// </summary>
    private const string WEBPAGE_NAME = "WebPageUserSelection";
    private const string CSS_CLASS_TABLE_SINGLETICKET = "SingleTicketMessageTable";
    private const string CSS_CLASS_PANEL_SINGLETICKET = "SingleTicketMessagePanel";
    private const string CSS_CLASS_INNER_TABLE_SINGLETICKET = "SingleTicketMessageInnerTable";

    // maximum of character in a line for the ticket message detail page
    public const int MAX_TICKET_MESSAGE_LINE_LENGTH_DETAIL = 80;

    private const string CSS_CLASS_TABLE_START_END_CALENDAR = "StartEndCalendarTable";
    private const string CSS_CLASS_LABEL_START_END_CALENDAR = "StartEndCalendarLabel";
    private const string CSS_CLASS_TEXTBOX_START_END_CALENDAR = "StartEndCalendarTextBox";
    private const string CSS_CLASS_DROPDOWNLIST_START_END_CALENDAR = "StartEndCalendarDropDownList";
    private const string CSS_CLASS_CALENDAR = "Calendar";
    private const string CSS_CLASS_CALENDAR_TODAY = "CalendarToday";
    private const string CSS_CLASS_CALENDAR_WEEKEND = "CalendarWeekend";
    private const string CSS_CLASS_CALENDAR_TITLE = "CalendarTitle";
    private const string CSS_CLASS_CALENDAR_SELECTOR = "CalendarSelector";
    private const string CSS_CLASS_CALENDAR_SELECTED_DAY = "CalendarSelectedDay";
    private const string CSS_CLASS_CALENDAR_OTHER_MONTH = "CalendarOtherMonth";
    private const string CSS_CLASS_CALENDAR_NEXT_PREV = "CalendarNextPrev";
    private const string CSS_CLASS_CALENDAR_DAY = "CalendarDayStyle";
    private const string CSS_CLASS_CALENDAR_DAY_HEADER = "CalendarDayHeaderStyle";

    // background image of the Calendar-Control 
    private const string IMAGE_URL_CALENDAR_BACKGROUND = "../images/EvtariaDefault/bg_tab.png";
    /// <summary>
    /// Fixed colors for the start and end calendar: the background of the selected day and the text
    /// of today's date.
    /// </summary>
    private static readonly System.Drawing.Color CalendarSelectedDayBackColor = System.Drawing.Color.FromArgb(33, 147, 255);
    private static readonly System.Drawing.Color CalendarTodayDayForeColor = System.Drawing.Color.FromArgb(37, 108, 249);


    private const string IMAGE_URL_CALENDAR_INPUT_SELECTOR = "../images/hand_point.png";

    private const string IMAGE_URL_CALENDAR_SAVEAS = "../images/save_as.png";
    private const string IMAGE_URL_SAVE = "../images/floppy_disk.png";
    private const string IMAGE_URL_CLOSE = "../images/delete.png";
    // Used for Start End Calendar.
    private const string JAVASCRIPT_FUNCTION_CLOSE_START_END_CALENDAR = "opener.CloseStartEndCalendarWindow";

    /// <summary>
    /// Compared against the end of Request.FilePath to tell whether the routing selector runs as
    /// the popup.
    /// </summary>
    private const string BLANK_POP_UP_PAGE = "Blank.aspx";

    private const string CSS_CLASS_TABLE_AD_SYNCH = "ADSynchTable";
    #endregion

    /// <summary>
    /// Session key of the per-module item list cache shared by DisplayRoutesManagementControl and
    /// LoadAvailableServices; it holds a dictionary of item lists per module.
    /// </summary>
    private const string SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS = "ROUTING_COMPONENTS_ITEMS_LISTS";
}
