/*
 * Renders a message statistics page: it picks a report (business case) from a string ID or a
 * default, builds a drop-down menu of the reports the license allows, and, after the chart has
 * been drawn, fills a report table under it. For charts over several time frames the table has one
 * row per time frame, with per-series and total columns; for pie charts it has one row per item
 * with value and percentage. Whether the table is shown is a view-state flag that is flipped by a
 * posted image button in the table header. OnInit collects the action bar buttons in
 * CurrentButtons and passes them to client script, and postbacks naming a button are routed to
 * refresh or CSV export. InitMainMenu and the display handlers read m_BusinessCase, so a business
 * case must be created first.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.StatisticControls;
using Evtaria.Web.UI.Controls.StatisticControls.Messages;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;
using Evtaria.Models.AccessControl;
using Telerik.WebControls;
using System.Linq;
using Evtaria.Web;
using Evtaria.Common.DateAndTime;

public partial class MessageStatistics : StatisticPage, IPostBackEventHandler
{
    #region Fields

    protected System.Web.UI.WebControls.PlaceHolder m_phPageHeader;
	protected System.Web.UI.WebControls.Label Label8;
	protected Evtaria.Web.UI.Controls.DropDownMenu.DDMenuControl m_ddmenuMain;
	protected Telerik.WebControls.RadChart m_ChartDiagram;
    /// <summary>
    /// Receives a line break and the report table at the end of each display handler, both when the
    /// table is shown and when only its title is rendered.
    /// </summary>
    protected System.Web.UI.WebControls.PlaceHolder m_phReport;
    protected Evtaria.Web.UI.Controls.StatisticControls.StatisticsFilterGroupControl m_FilterGroupControl;
	private const string IMAGE_URL_PAGE_ICON			= "~/images/mail_report_big.png";
	private const string IMAGE_URL_MAIN_MENU_BUSINESS_CASE = "../images/chart_area.png";
    private const string IMAGE_URL_REMOVE_FILTER = "../images/funnel_delete.png";
    /// <summary>
    /// The same text is the button ID and the view-state key; UpdateShowHideReportTable finds the
    /// click by matching posted form keys that begin with this ID.
    /// </summary>
    private const string ID_BUTTON_SHOWHIDE_REPORTTABLE = "SHOWHIDE_REPORTTABLE";
    private const string VIEW_STATE_ID_SHOWHIDE_REPORTTABLE = "SHOWHIDE_REPORTTABLE";
	
	/// <summary>
	/// Null until CreateBusinessCaseFromID or CreateDefaultBusinessCase assigns it; InitMainMenu
	/// and both display handlers dereference it without a null check.
	/// </summary>
	private BusinessCase m_BusinessCase;
	/// <summary>
	/// Created once per page instance here and then configured and filled by whichever display
	/// handler runs.
	/// </summary>
	private MMTable m_mmtableReports;

    #endregion

	#region Constructor

	/// <summary>
	/// Sets the page icon and prepares the empty report table; no business case exists yet at this
	/// point.
	/// </summary>
	public MessageStatistics()
	{
		PageIconPath					= IMAGE_URL_PAGE_ICON;
		m_BusinessCase					= null;
		m_mmtableReports				= new MMTable();
		m_mmtableReports.IncludeDescriptionHeaderStyleSheet = false;
		this.EnableAddRemoveFilter  = true;
	}

	#endregion

	#region Eventhandling

	#region Events of StatisticPage

    /// <summary>
    /// One requirement: the ViewMessageReports permission held at any positive scope.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewMessageReports, Scope = RoleManager.ANY_POSITIVE_SCOPE } };
        }
    }

	protected override Evtaria.Web.UI.Controls.StatisticControls.BusinessCaseBase BusinessCaseBase
	{
		get
		{
			return m_BusinessCase;
		}
	}

	protected override Evtaria.Web.UI.Controls.StatisticControls.StatisticsFilterGroupControl FilterGroupControl
	{
		get
		{
			return m_FilterGroupControl;
		}
	}

	protected override Telerik.WebControls.RadChart ChartDiagram
	{
		get
		{
			return m_ChartDiagram;
		}
    }

    protected override System.Web.UI.WebControls.PlaceHolder PageHeader
    {
        get
        {
            return m_phPageHeader;
        }
    }

	/// <summary>
	/// Pre-selects the last week as the reporting period.
	/// </summary>
	protected override StatisticTimeFramePreset DefaultPeriodePreset
	{
		get
		{
			return StatisticTimeFramePreset.LastWeek;
		}
	}

    /// <summary>
    /// Parses the ID with Enum.Parse, so an unknown or null name throws and the catch returns
    /// false. Basic reports are always allowed. Any other report needs its reporting group to
    /// overlap the licensed groups, where an AND result equal to Basic counts as no overlap. The ID
    /// is the enum name that AddSubMenuItemBusinessCase writes into the menu, so a menu link parses
    /// back to the same case.
    /// </summary>
    protected override bool CreateBusinessCaseFromID(string strBusinessCase)
    {
        try
        {
            // If we enumerate all report pages in a valid license
            BusinessCaseType businessCaseType = (BusinessCaseType)System.Enum.Parse(typeof(BusinessCaseType), strBusinessCase);

            // Check if user is allowed to view report
            LicenseRestrictions.ReportingGroups reportingGroupsWithBusinessCase =
               BusinessCase.ReportingGroupFromBusinessCaseType(businessCaseType);

            // if businessCase is part of a reporting group
            if (reportingGroupsWithBusinessCase != LicenseRestrictions.ReportingGroups.Basic)
            {
                // validate permissions to selected reporting group
                LicenseRestrictions.ReportingGroups allowedReportGroupsWithinLicense =
                    LicenseRestrictions.GetLicenseRestrictions().GetAllowedReports();

                // selected reporting group is not within license --> no business case is created
                if ((reportingGroupsWithBusinessCase & allowedReportGroupsWithinLicense) == LicenseRestrictions.ReportingGroups.Basic)
                {
                    m_BusinessCase = null;
                    return false;
                }
            }

            // Returns true only when the factory produced a case; a null result also leaves
            // m_BusinessCase null.
            m_BusinessCase =
                BusinessCase.BusinessCaseFromType(businessCaseType);
            return m_BusinessCase != null;
        }
        catch (Exception)
        {
            return false;
        }
    }

	/// <summary>
	/// Uses the outbound report with no license check, unlike CreateBusinessCaseFromID.
	/// </summary>
	protected override void CreateDefaultBusinessCase()
	{
		m_BusinessCase = BusinessCase.BusinessCaseFromType(BusinessCaseType.AllOutboundMessages);
	}

    /// <summary>
    /// Null restrictions or disabled ticketing throw before base.OnInit, so none of the base
    /// initialisation runs for such a request.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        // check if ticketing is disabled --> throw not authorized exception. this happens normally if a alert license is set to the dbserver
        LicenseRestrictions licenseRestrictions = LicenseRestrictions.GetLicenseRestrictions();
        if( licenseRestrictions == null || licenseRestrictions.IsTicketingDisabled == true)
        {
            throw new System.UnauthorizedAccessException();
        }

        base.OnInit(e);

        // Set title
        this.Page.Title = Resources.StringTable.PAGE_TITLE_TICKET_STATISTIC;

        InitActionBar();
        // Passing true clears any earlier buttons, so Refresh is first and Export, when the
        // extended license check passes, is appended after it.
        SetActionBar(ActionBarButtons.Refresh, true);
        if (CheckExtendedReportingLicense())
            SetActionBar(ActionBarButtons.Export, false);
        
        // Must follow every SetActionBar call because it serialises CurrentButtons as they are
        // now; with Export allowed the emitted call is updateActionBar(['Refresh', 'Export']).
        UpdateActionBar();
    }

    /// <summary>
    /// The flag starts from its stored value and is flipped at most once per request. An
    /// ImageButton posts its click point as two keys (name.x and name.y); without the break both
    /// would match and the two flips would cancel. A shown state is stored as "1" and a hidden
    /// state as null.
    /// </summary>
    protected void UpdateShowHideReportTable()
    {
        bool bNewState = this.ShowReportTable;
        foreach (string strFormKey in this.Page.Request.Form.Keys)
        {
            if (strFormKey.StartsWith(ID_BUTTON_SHOWHIDE_REPORTTABLE))
            {
                bNewState = !bNewState;
                this.ViewState[VIEW_STATE_ID_SHOWHIDE_REPORTTABLE] = bNewState ? "1" : null;
                break;
            }
        }
    }

    /// <summary>
    /// True only when the view-state entry holds a value, so a first request shows the table
    /// collapsed.
    /// </summary>
    protected bool ShowReportTable
    {
        get
        {
            return (this.ViewState[VIEW_STATE_ID_SHOWHIDE_REPORTTABLE] != null);
        }
    }

    /// <summary>
    /// Builds the main menu: report selection, time period, optionally time interval, then
    /// add-filter. The report item starts with an empty name that is filled in at the end, once the
    /// current business case is known.
    /// </summary>
    protected override void InitMainMenu()
    {
        //Standard-Initialisierung.
        m_ddmenuMain.Page = this;
        m_ddmenuMain.IsWCHEnabled = false;
        m_ddmenuMain.StyleSheetMain = "../styles/ddmenuMain" + CSS;
        m_ddmenuMain.StyleSheetIE = "../styles/ddmenuMainNonIE" + CSS;
        m_ddmenuMain.StyleSheetIE7 = "../styles/ddmenuMainNonIE" + CSS;
        m_ddmenuMain.StyleSheetNonIE = "../styles/ddmenuMainNonIE" + CSS;

        // Add a menu for selecting the current business case
        DDMenuItem businessCaseMenuItem = new DDMenuItem("", "#");
        m_ddmenuMain.MenuItems.Add(businessCaseMenuItem);
        LicenseRestrictions.ReportingGroups allowedReportingGroups = LicenseRestrictions.GetLicenseRestrictions().GetAllowedReports();
        // All bits of EA_Extended must be licensed for the wider menu; the widths come from the
        // string table through Int32.Parse, which throws if a resource entry is not an integer.
        if ((allowedReportingGroups & LicenseRestrictions.ReportingGroups.EA_Extended) == LicenseRestrictions.ReportingGroups.EA_Extended)
            businessCaseMenuItem.SubItems.Width = Int32.Parse(Resources.StringTable.MENU_WIDTH_MSGREPORTS_BCASE_EXTENDET_REPORTS);
        else
            businessCaseMenuItem.SubItems.Width = Int32.Parse(Resources.StringTable.MENU_WIDTH_MSGREPORTS_BCASE_BASIC_REPORTS);

        // add all possible message outbound and inbound reports to sub menu. The business cases that should
        // be added are filtered by the allowedReportingGroups. 
        AddSubMenuItemBusinessCase(businessCaseMenuItem, BusinessCaseType.AllInboundMessages, allowedReportingGroups);
        AddSubMenuItemBusinessCase(businessCaseMenuItem, BusinessCaseType.AllOutboundMessages, allowedReportingGroups);

        // Add menu item with all corresponding analysis reports
        DDMenuItem analysisMenuItem = new DDMenuItem(Resources.StringTable.MSTATISTIC_MENU_ITEM_ANALYSIS, "#");
        analysisMenuItem.SubItems.Width = Int32.Parse(Resources.StringTable.MENU_WIDTH_MSGREPORTS_BCASE_ANALYSIS);
        AddSubMenuItemBusinessCase(analysisMenuItem, BusinessCaseType.MessagesPerUser, allowedReportingGroups);
        AddSubMenuItemBusinessCase(analysisMenuItem, BusinessCaseType.MessagesPerDepartment, allowedReportingGroups);
        AddSubMenuItemBusinessCase(analysisMenuItem, BusinessCaseType.MessagesPerCostCenter, allowedReportingGroups);

        // if one of the analysis reports is currently active, highlight extended reports group
        if (analysisMenuItem.ImageUrl == StatisticPage.IMAGE_URL_MAIN_MENU_CHECKED)
            businessCaseMenuItem.SubItems.Width = Int32.Parse(Resources.StringTable.MENU_WIDTH_MSGREPORTS_BCASE_EXTENDET_ANALYSES_ACTIVE);

        // Add analysis report menu only if at least one report is added
        if (analysisMenuItem.SubItems.Count > 0)
            businessCaseMenuItem.SubItems.Add(analysisMenuItem);

        m_ddmenuMain.MenuItems.Add(CreateTimePeriodeSubMenu());
        // Needs m_BusinessCase to be set; pie reports cover one time frame, so they get no
        // interval menu.
        if (m_BusinessCase.ChartType != ChartSeriesType.Pie)
        {
            m_ddmenuMain.MenuItems.Add(CreateTimeIntervalSubMenu());
        }

        m_ddmenuMain.MenuItems.Add(MenuItemAddFilter);
        
		// Inbound and outbound cases take their own names. Any other case takes the name of
		// m_businessCaseParentMenuItem, so that field must already refer to a menu item when this
		// runs, or a NullReferenceException follows.
		if (BusinessCaseBase is BusinessCaseAllInboundMessages)
			businessCaseMenuItem.Name = string.Format(Resources.StringTable.MSTATISTIC_MENU_ITEM_BUSINESS_CASE, BusinessCase.BusinessCaseNameFromType(BusinessCaseType.AllInboundMessages));
		else if (BusinessCaseBase is BusinessCaseAllOutboundMessages)
			businessCaseMenuItem.Name = string.Format(Resources.StringTable.MSTATISTIC_MENU_ITEM_BUSINESS_CASE, BusinessCase.BusinessCaseNameFromType(BusinessCaseType.AllOutboundMessages));
		else
			businessCaseMenuItem.Name = string.Format(Resources.StringTable.MSTATISTIC_MENU_ITEM_BUSINESS_CASE, m_businessCaseParentMenuItem.Name);
    }

    /// <summary>
    /// This function adds a menu item, which represents a report for statistic a business case
    /// </summary>
    /// <param name="menuItemParent">parent menu item</param>
    /// <param name="businessCase">business case of this report</param>
    /// <param name="allowedReports">allowed reports. The sub item is only added, if the report is allowed</param>
    private void AddSubMenuItemBusinessCase(DDMenuItem menuItemParent, BusinessCaseType businessCase, LicenseRestrictions.ReportingGroups allowedReports)
    {
        LicenseRestrictions.ReportingGroups reportGroupOfBusinessCase =
            BusinessCase.ReportingGroupFromBusinessCaseType(businessCase);

        // If the business case ist part of a reporting group a
        // license restriction check is needed
        if (reportGroupOfBusinessCase != LicenseRestrictions.ReportingGroups.Basic &&
            (reportGroupOfBusinessCase & allowedReports) == LicenseRestrictions.ReportingGroups.Basic)
            return;

        AddSubMenuItemBusinessCase(menuItemParent, businessCase.ToString(), BusinessCase.BusinessCaseNameFromType(businessCase));
    }

	/// <summary>
	/// This override and the next two only forward to the base implementation with the same
	/// arguments.
	/// </summary>
	protected override Telerik.WebControls.ChartSeries AddChartSeries(string strSeriesID, ChartSeriesType seriesType)
	{
		return base.AddChartSeries(strSeriesID, seriesType);
	}

    protected override void AddSeriesItem(string strSeriesID, TimeFrame timeFrame, double fValue, TimeInterval valueScaleTimeUnit, System.Data.Common.DbDataReader dbReader)
	{
        base.AddSeriesItem(strSeriesID, timeFrame, fValue, valueScaleTimeUnit, dbReader);
	}

    protected override string GetSeriesItemToolTip(string strSeriesID, TimeFrame timeFrame, double fValue, TimeInterval valueScaleUnit)
	{
		return base.GetSeriesItemToolTip(strSeriesID, timeFrame, fValue, valueScaleUnit);
	}

	/// <summary>
	/// Configures the table header and the show/hide button, then either renders the title alone or
	/// builds a header row, one row per time frame and a final totals row. Cells are matched to
	/// time frames by position: item N of every series belongs to allTimeFrames[N].
	/// </summary>
	protected override void OnAfterDisplayStatistic(TimeFrame[] allTimeFrames, TimeInterval valueScaleTimeUnit)
	{
		m_mmtableReports.Page = this;
        m_mmtableReports.CellPadding = 0;
        m_mmtableReports.CellSpacing = 0;

        // set the description hand of the table
        m_mmtableReports.DescriptionHeader.IsActive = true;
        m_mmtableReports.DescriptionHeader.PagingInfos = Evtaria.Web.UI.Controls.MessageMasterTable.DescriptionHeader.PagingInformations.None;
        m_mmtableReports.DescriptionHeader.Title = Resources.StringTable.MSTATISTIC_REPORT_TITLE;
        m_mmtableReports.DescriptionHeader.RederCustomInfos += DescriptionHeader_RederCustomInfos;
        m_mmtableReports.Width = new Unit(100, UnitType.Percentage);
		m_mmtableReports.CssClass = CSS_CLASS_TABLE_OVERVIEW;

        // Must run before ShowReportTable is read so that a posted toggle click takes effect in
        // this same response.
        UpdateShowHideReportTable();
        if (!this.ShowReportTable)
        {
            m_mmtableReports.DescriptionHeader.CssClass = Evtaria.Web.UI.FundamentalBasePage.CSS_CLASS_TABLE_TITLE_ONLY_TITLE;

            //kill the whispaces by manipulating the css type

            m_phReport.Controls.Add(new LiteralControl("<br />"));
            m_phReport.Controls.Add(m_mmtableReports);
            return;
        }

        TableRow tableRowHeader = new TableRow();
        tableRowHeader.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

        TableCell tableCellHeader = new TableCell();
        tableCellHeader.Text = Resources.StringTable.MSTATISTIC_REPORT_TABLEHEADER_TIME_FRAME;
        tableCellHeader.Style.Add(HtmlTextWriterStyle.PaddingLeft, "5px");
        tableRowHeader.Cells.Add(tableCellHeader);
        // Splits 70% of the width among the series plus the total column using integer division.
        // For example, 3 series give 70 / 4 = 17% per column, and a single series with no total
        // column gets 70%.
        Unit unitSeries = new Unit(70 / ((m_dictChartSeries.Count > 1) ? (m_dictChartSeries.Count + 1) : 1), UnitType.Percentage);
        foreach (string strSeriesID in m_dictChartSeries.Keys)
        {
            ChartSeries chartSeries = m_dictChartSeries[strSeriesID];
            tableCellHeader = new TableCell();
            tableCellHeader.Width = unitSeries;
            tableCellHeader.Style.Add(HtmlTextWriterStyle.PaddingLeft, "5px");
            tableCellHeader.HorizontalAlign = HorizontalAlign.Center;
            tableCellHeader.ID = strSeriesID;
            // Setting the series ID as the cell ID gives each column header the same key the
            // series has in m_dictChartSeries.
            tableCellHeader.Text = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesName, strSeriesID);
            tableCellHeader.ToolTip = chartSeries.ImageMap.ToolTip;
            tableRowHeader.Cells.Add(tableCellHeader);
        }

        if (m_dictChartSeries.Count > 1)
        {
            // add a total series only if more than one series exists
            tableCellHeader = new TableCell();
            tableCellHeader.Width = unitSeries;
            tableCellHeader.HorizontalAlign = HorizontalAlign.Center;
            tableCellHeader.Text = Resources.StringTable.MSTATISTIC_REPORT_TABLEHEADER_TOTAL;
            tableRowHeader.Cells.Add(tableCellHeader);
        }

        m_mmtableReports.AddRow(tableRowHeader);
        TableRow tableRowDate = null;
        TableCell tableCellDate = null;
        double dTotal = 0;
        // Indexed by column position, which matches because both loops walk the same dictionary
        // keys in the same order while it is not changed.
        double[] dColumnTotal = new double[m_dictChartSeries.Count];
        int intPosition = 0;


        // Each row total dTotal is reset per time frame, while dColumnTotal keeps adding down the
        // columns for the final row.
        foreach (TimeFrame timeFrame in allTimeFrames)
        {
            tableRowDate = new TableRow();

            tableCellDate = new TableCell();
            tableCellDate.Text = timeFrame.ToShortDateTimeString().Replace(" - ", " -<br/>");
            tableCellDate.ToolTip = timeFrame.ToLongDateTimeString();
            tableRowDate.Cells.Add(tableCellDate);

            dTotal = 0;
            int intColPos = 0;
            foreach (string strSeriesID in m_dictChartSeries.Keys)
            {
                tableCellDate = new TableCell();
                tableCellDate.HorizontalAlign = HorizontalAlign.Center;
                ChartSeries chartSeries = m_dictChartSeries[strSeriesID];
                // A series with fewer items than time frames shows NOT_AVAILABLE for the missing
                // positions, and those cells add nothing to either total.
                if (chartSeries.Items.Count > intPosition)
                {
                    ChartSeriesItem chartTimeFrameItem = chartSeries.Items[intPosition];
                    double dValue = chartTimeFrameItem.YValue;
                    // For Gantt series the value is the span between the two Y values; for
                    // example, YValue 3 and YValue2 8 give 5.
                    if (chartSeries.Type == ChartSeriesType.Gantt)
                        dValue = chartTimeFrameItem.YValue2 - chartTimeFrameItem.YValue;
                    tableCellDate.Text = dValue.ToString();
                    tableCellDate.ToolTip = chartTimeFrameItem.ItemMap.ToolTip;
                    // The time unit is appended only to the text; the totals keep adding the raw
                    // double.
                    if (m_BusinessCase.ValueScaleUnitType == ValueScaleUnitType.Time)
                        tableCellDate.Text += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(valueScaleTimeUnit);

                    dTotal += dValue;
                    // add value to this particular column length. if is easier to do it here, because here you have access
                    //  to the position of the column
                    dColumnTotal[intColPos] += dValue;
                }
                else
                {
                    tableCellDate.Text = Resources.StringTable.NOT_AVAILABLE;
                }
                tableRowDate.Cells.Add(tableCellDate);
                intColPos++;
            }



            // A lone series gets no total column because the total would repeat its value.
            if ((m_dictChartSeries.Count > 1))
            {
                // add a total column only if more than one series exists
                tableCellDate = new TableCell();
                tableCellDate.HorizontalAlign = HorizontalAlign.Center;
                tableCellDate.Text = dTotal.ToString();
                if (m_BusinessCase.ValueScaleUnitType == ValueScaleUnitType.Time)
                    tableCellDate.Text += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(valueScaleTimeUnit);
                tableRowDate.Cells.Add(tableCellDate);
            }
            m_mmtableReports.AddRow(tableRowDate, true, true);

            intPosition++;
        }

        // The count includes the header row added before the data rows.
        if (m_mmtableReports.Rows.Count > 2)
        {
            // The first element of the list is the header row.
            // if no data rows exists, don't show total row
            // there should be min 1 value otherwise we have no data
            tableRowDate = new TableRow();

            tableCellDate = new TableCell();
            tableCellDate.Text = Resources.StringTable.MSTATISTIC_REPORT_TABLEROW_TOTAL;
            tableRowDate.Cells.Add(tableCellDate);

            dTotal = 0;
            // The grand total is the sum of the column totals, which equals the sum of the row
            // totals because both skip NOT_AVAILABLE cells.
            foreach (double dValue in dColumnTotal)
            {

                tableCellDate = new TableCell();
                tableCellDate.HorizontalAlign = HorizontalAlign.Center;
                tableCellDate.Text = dValue.ToString();
                if (m_BusinessCase.ValueScaleUnitType == ValueScaleUnitType.Time)
                    tableCellDate.Text += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(valueScaleTimeUnit);
                dTotal += dValue;
                
                tableRowDate.Cells.Add(tableCellDate);
            }

            if ((m_dictChartSeries.Count > 1))
            {
                // add a total cell only if more than one series exists
                tableCellDate = new TableCell();
                tableCellDate.HorizontalAlign = HorizontalAlign.Center;
                // Reuses the key under which the pie handler looks up the total series.
                tableCellDate.ID = "ID_SERIES_TOTAL";
                tableCellDate.Text = dTotal.ToString();
                if (m_BusinessCase.ValueScaleUnitType == ValueScaleUnitType.Time)
                    tableCellDate.Text += " " + StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(valueScaleTimeUnit);
                tableRowDate.Cells.Add(tableCellDate);
            }
            m_mmtableReports.AddRow(tableRowDate, true, true);
        }

        

        m_phReport.Controls.Add(new LiteralControl("<br />"));
        m_phReport.Controls.Add(m_mmtableReports);
	}

    /// <summary>
    /// This function renders the DescriptionHeader of the MMTable and adds a controll
    /// element which let control the visibility of the ReportTable
    /// </summary>
    /// <returns>a control, which represtents the header</returns>
    Control DescriptionHeader_RederCustomInfos()
    {
        Table tab = new Table();
        TableRow tableRow = new TableRow();
        
        TableCell tableCell = new TableCell();
        ImageButton btnShowHide = new ImageButton();
        
        if (!this.ShowReportTable)
        {
            btnShowHide.ImageUrl = "~/images/view_next.png";
            btnShowHide.ToolTip = Resources.StringTable.STATISTICS_TOOLTIP_SHOW_REPORT_TABLE;
        }
        else
        {
            btnShowHide.ImageUrl = "~/images/view_previous.png";
            btnShowHide.ToolTip = Resources.StringTable.STATISTICS_TOOLTIP_HIDE_REPORT_TABLE;
        }

        btnShowHide.ID = ID_BUTTON_SHOWHIDE_REPORTTABLE;

        tableCell.Controls.Add(btnShowHide);
  
        tableCell.VerticalAlign = VerticalAlign.Top;
        tableRow.Cells.Add(tableCell);
        tab.Rows.Add(tableRow);
        return tab;
    }

    /// <summary>
    /// Same header setup and toggle handling as OnAfterDisplayStatistic, but the table lists each
    /// pie item with its value and its share of the sum.
    /// </summary>
    protected override void OnAfterDisplayPieStatistic(TimeFrame timeFrame, TimeInterval valueScaleTimeUnit)
    {
        m_mmtableReports.Page = this;
        m_mmtableReports.CellPadding = 0;
        m_mmtableReports.CellSpacing = 0;

        // set the description hand of the table
        m_mmtableReports.DescriptionHeader.IsActive = true;
        m_mmtableReports.DescriptionHeader.PagingInfos = Evtaria.Web.UI.Controls.MessageMasterTable.DescriptionHeader.PagingInformations.None;
        m_mmtableReports.DescriptionHeader.Title = Resources.StringTable.MSTATISTIC_REPORT_TITLE;
        m_mmtableReports.DescriptionHeader.RederCustomInfos += DescriptionHeader_RederCustomInfos;
        m_mmtableReports.Width = new Unit(100, UnitType.Percentage);
        m_mmtableReports.CssClass = CSS_CLASS_TABLE_OVERVIEW;

        UpdateShowHideReportTable();
        if (!this.ShowReportTable)
        {
            m_mmtableReports.DescriptionHeader.CssClass = Evtaria.Web.UI.FundamentalBasePage.CSS_CLASS_TABLE_TITLE_ONLY_TITLE;
            m_phReport.Controls.Add(new LiteralControl("<br />"));
            m_phReport.Controls.Add(m_mmtableReports);
            return;
        }

        TableRow tableRowHeader = new TableRow();
        tableRowHeader.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

        TableCell tableCellHeader = new TableCell();
        tableCellHeader.Text = m_BusinessCase.GetSeriesTypeName();
        tableRowHeader.Cells.Add(tableCellHeader);

        tableCellHeader = new TableCell();
        tableCellHeader.Text = Resources.StringTable.MSTATISTIC_REPORT_TABLEHEADER_NUMBER;
        tableRowHeader.Cells.Add(tableCellHeader);

        tableCellHeader = new TableCell();
        tableCellHeader.Text = Resources.StringTable.MSTATISTIC_REPORT_TABLEHEADER_PERCENTAGE;
        tableRowHeader.Cells.Add(tableCellHeader);

        m_mmtableReports.AddRow(tableRowHeader);

        // The indexer requires an entry under "ID_SERIES_TOTAL"; if the key is missing it throws
        // KeyNotFoundException.
        ChartSeries chartTotalSeries = m_dictChartSeries["ID_SERIES_TOTAL"];

        // Negative values are left out of the sum and shown as 0 below. For example, items 6, -2
        // and 2 give a sum of 8 and rows 75%, 0% and 25%.
        double dSeriesTotal = 0;

        // Ignore Total 
        foreach (string strItemSeriesTYpe in m_dictPieSeriesItems.Keys)
        {
            // The total entry is skipped so that it is not counted as an item.
            if (strItemSeriesTYpe != "ID_SERIES_TOTAL")
            {
                ChartSeriesItem item = m_dictPieSeriesItems[strItemSeriesTYpe];
                if (item.YValue > 0)
                    dSeriesTotal += item.YValue;
            }
        }

        TableRow tableRowItem = null;
        foreach (string strItemSeriesTYpe in m_dictPieSeriesItems.Keys)
        {
            tableRowItem = new TableRow();

            if (strItemSeriesTYpe != "ID_SERIES_TOTAL")
            {
                ChartSeriesItem item = m_dictPieSeriesItems[strItemSeriesTYpe];
                double dValue = item.YValue > 0 ? item.YValue : 0;

                tableCellHeader = new TableCell();
                tableCellHeader.Text = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesName, strItemSeriesTYpe);
                tableCellHeader.ToolTip = item.ItemMap.ToolTip;
                tableRowItem.Cells.Add(tableCellHeader);

                tableCellHeader = new TableCell();
                tableCellHeader.Text = dValue.ToString();
                tableCellHeader.ToolTip = item.ItemMap.ToolTip;
                tableRowItem.Cells.Add(tableCellHeader);

                tableCellHeader = new TableCell();
                // Rounded to one decimal, so 1 out of 3 shows as 33.3%; a zero sum shows "-" and
                // avoids dividing by zero.
                if (dSeriesTotal > 0)
                    tableCellHeader.Text = string.Format("{0}%", Math.Round(dValue * 100 / dSeriesTotal, 1).ToString());
                else
                    tableCellHeader.Text = "-";
                tableCellHeader.ToolTip = tableCellHeader.Text;
                tableRowItem.Cells.Add(tableCellHeader);

                m_mmtableReports.AddRow(tableRowItem, true, true);
            }
        }

        // the total will only be rendered, if there is more than one item. If there is only one item
        // total and the name of the item are identically and therefore the rendering of the total row is obsolote.
        if (m_dictPieSeriesItems.Count > 1)
        {
            tableRowItem = new TableRow();

            // add Total column
            tableCellHeader = new TableCell();
            tableCellHeader.Text = Resources.StringTable.MSTATISTIC_REPORT_TABLEROW_TOTAL;
            tableCellHeader.ToolTip = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesItemTooltipTotal, "ID_SERIES_TOTAL", dSeriesTotal, timeFrame, valueScaleTimeUnit);
            tableRowItem.Cells.Add(tableCellHeader);

            // add total value
            tableCellHeader = new TableCell();
            tableCellHeader.Text = dSeriesTotal.ToString();
            tableCellHeader.ToolTip = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesItemTooltipTotal, "ID_SERIES_TOTAL", dSeriesTotal, timeFrame, valueScaleTimeUnit);
            tableRowItem.Cells.Add(tableCellHeader);

            // add "100%"
            tableCellHeader = new TableCell();
            // Written as a fixed text, not computed from the values.
            tableCellHeader.Text = "100%";
            tableCellHeader.ToolTip = tableCellHeader.Text;
            tableRowItem.Cells.Add(tableCellHeader);

            m_mmtableReports.AddRow(tableRowItem, true, true);
        }

        m_phReport.Controls.Add(new LiteralControl("<br />"));
        m_phReport.Controls.Add(m_mmtableReports);
    }

    /// <summary>
    /// Returns true for every request; access is governed by RequiredPermissions and the license
    /// check in OnInit.
    /// </summary>
    protected override bool IsRequestAuthorized
    {
        get { return true; }
    }
    #endregion

    #endregion

    #region Action Bar Buttons

    /// <summary>
    /// Null until the first SetActionBar call; UpdateActionBar treats null as no buttons.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }

    /// <summary>
    /// The enum names are the strings sent to client script by UpdateActionBar and parsed back from
    /// postback arguments in RaisePostBackEvent.
    /// </summary>
    protected enum ActionBarButtons
    {
        Refresh,
        Export
    }

    /// <summary>
    /// Any argument that does not parse as an ActionBarButtons name is ignored without an error.
    /// </summary>
    public void RaisePostBackEvent(string strButtonId)
    {
        ActionBarButtons actionBarButton;
        if (!EnumTryParse<ActionBarButtons>(strButtonId, out actionBarButton))
            return;

        switch (actionBarButton)
        {
            case ActionBarButtons.Refresh:
                OnRefreshClicked();
                break;
            case ActionBarButtons.Export:
                OnExportClicked();
                break;
        }
    }

    /// <summary>
    /// Sets the given action bar button.
    /// </summary>
    /// <param name="button"></param>
    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
    }

    /// <summary>
    /// Sets the given action bar buttons.
    /// </summary>
    /// <param name="buttons"></param>
    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        if (CurrentButtons == null)
            CurrentButtons = new List<ActionBarButtons>();

        if (bHideOtherButtons)
            CurrentButtons.Clear();

        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        // Registered in OnInit before the update script, so initActionBar is emitted ahead of
        // updateActionBar; the key "initActionBar" keeps it to one registration per page.
        this.Page.ClientScript.RegisterStartupScript(GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        string buttons = string.Empty;
        if (CurrentButtons != null)
            buttons = string.Join(", ", CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());
        this.Page.ClientScript.RegisterStartupScript(GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", buttons), true);
    }

    /// <summary>
    /// The postback itself runs the page lifecycle again, which redraws the statistic with the
    /// current settings.
    /// </summary>
    protected void OnRefreshClicked()
    {
        // empty. Just refresh the current site.
    }
    /// <summary>
    /// Only sets m_bExportToCSV; this method renders and writes nothing.
    /// </summary>
    protected void OnExportClicked()
    {
        m_bExportToCSV = true;
    }

    #endregion
}
