/*
 * Serves a ticket statistics page that charts ticket figures over a time frame for one selected
 * report type, held in m_BusinessCase and limited by the license's allowed reporting groups. The
 * overrides give StatisticPage this page's controls, the current report object and the default
 * period, and they build the report type menu. Series ids for destination reports join a
 * one-character type prefix and a destination: AddSeriesItem builds them from the reader's
 * Destination column, and AddChartSeries and GetSeriesItemToolTip split them apart again for
 * labels. The action bar's button list is collected in CurrentButtons, sent to client script as
 * names, and returns through RaisePostBackEvent as the same enum names.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.Odbc;
using System.Linq;

using Telerik.WebControls;

using Evtaria.Common;
using Evtaria.Web;
using Evtaria.Common.DateAndTime;

using Evtaria.Web.UI;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.StatisticControls;
using Evtaria.Web.UI.Controls.StatisticControls.Tickets;
using Evtaria.Models.Mobile;

/// <summary>
/// Ticket report page; before any initialisation it refuses access when ticketing is switched off
/// in the license.
/// </summary>
public class TicketStatistics : StatisticPage, IPostBackEventHandler
{
	protected System.Web.UI.WebControls.PlaceHolder m_phPageHeader;
	protected System.Web.UI.WebControls.Label Label8;
	protected Evtaria.Web.UI.Controls.DropDownMenu.DDMenuControl m_ddmenuMain;
	protected Telerik.WebControls.RadChart m_ChartDiagram;
	protected Evtaria.Web.UI.Controls.StatisticControls.StatisticsFilterGroupControl m_FilterGroupControl;

	#region Private Fields

	private const string IMAGE_URL_PAGE_ICON = "~/images/Alarm/alarm_report_big.png";
	private const string IMAGE_URL_MAIN_MENU_BUSINESS_CASE = "../images/chart_area.png";
	private const string IMAGE_URL_REMOVE_FILTER = "../images/funnel_delete.png";

	#endregion

	#region Overrides

	/// <summary>
	/// A new array is built on each read; it holds a single requirement, the ViewAlertReports
	/// permission at any positive scope.
	/// </summary>
	protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
	{
		get
		{
			return new Evtaria.Web.UI.Roles.PermissionRequirement[]
				{
					new Evtaria.Web.UI.Roles.PermissionRequirement
						{
							Type = Evtaria.Models.AccessControl.PermissionTypes.ViewAlertReports,
							Scope = Evtaria.Web.UI.Roles.RoleManager.ANY_POSITIVE_SCOPE,
						},
				};
		}
	}

	public TicketStatistics()
	{
		PageIconPath = IMAGE_URL_PAGE_ICON;
		// Stays null until CreateBusinessCaseFromID or CreateDefaultBusinessCase sets it; the
		// BusinessCaseBase override returns it unchanged, so readers may get null.
		m_BusinessCase = null;
	}

	protected override BusinessCaseBase BusinessCaseBase
	{
		get { return m_BusinessCase; }
	}

	protected override StatisticsFilterGroupControl FilterGroupControl
	{
		get { return m_FilterGroupControl; }
	}

	protected override RadChart ChartDiagram
	{
		get { return m_ChartDiagram; }
	}

	protected override System.Web.UI.WebControls.PlaceHolder PageHeader
	{
		get { return m_phPageHeader; }
	}

	protected override StatisticTimeFramePreset DefaultPeriodePreset
	{
		get { return StatisticTimeFramePreset.LastWeek; }
	}

	/// <summary>
	/// Turns a report id, the enum name that AddSubMenuItemBusinessCase puts in the menu, back into
	/// a report object. Enum.Parse is case-sensitive here, so "alltickets" fails where "AllTickets"
	/// works. Any exception, such as an unknown name, a null id or a failed license lookup, returns
	/// false and leaves m_BusinessCase as it was.
	/// </summary>
	protected override bool CreateBusinessCaseFromID(string strBusinessCase)
	{
		try
		{
			BusinessCaseType businessCaseType = (BusinessCaseType) Enum.Parse(typeof(BusinessCaseType), strBusinessCase);
			LicenseRestrictions.ReportingGroups reportingGroupCurrent = BusinessCase.ReportingGroupFromBusinessCaseType(businessCaseType);
			// Basic reports need no license check; every other group has to pass the flag test
			// below.
			if (reportingGroupCurrent != LicenseRestrictions.ReportingGroups.Basic)
			{
				LicenseRestrictions.ReportingGroups reportingGroupsAllowed = LicenseRestrictions.GetLicenseRestrictions().GetAllowedReports();
				// The report's group flags and the allowed flags have no bit in common, so the
				// license does not cover this report.
				if ((reportingGroupCurrent & reportingGroupsAllowed) == 0)
				{
					// Current report type is not allowed!
					m_BusinessCase = null;
					return false;
				}
			}

			m_BusinessCase = BusinessCase.BusinessCaseFromType(businessCaseType);
			// The factory may return null, and false is then reported even though the license
			// check passed.
			return (m_BusinessCase != null);
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Falls back to AllTickets with no license check.
	/// </summary>
	protected override void CreateDefaultBusinessCase()
	{
		m_BusinessCase = BusinessCase.BusinessCaseFromType(BusinessCaseType.AllTickets);
	}

	protected override void OnInit(EventArgs e)
	{
		LicenseRestrictions licenseRestrictions = LicenseRestrictions.GetLicenseRestrictions();
		// Throwing before base.OnInit means none of the base page's initialisation runs for an
		// unlicensed request.
		if (licenseRestrictions == null || licenseRestrictions.IsTicketingDisabled)
		{
			throw new UnauthorizedAccessException();
		}
		base.OnInit(e);

		this.Page.Title = Resources.StringTable.PAGE_TITLE_TICKET_STATISTIC;

		InitActionBar();
		// Passing true clears any earlier list, so the bar starts with Refresh alone; Export is
		// then added only when the extended reporting check passes, which gives ['Refresh',
		// 'Export'] in the script.
		SetActionBar(ActionBarButtons.Refresh, true);
		if(CheckExtendedReportingLicense())
		{
			SetActionBar(ActionBarButtons.Export, false);
		}
		UpdateActionBar();
	}

	protected override void OnPreRender(EventArgs e)
	{
		base.OnPreRender(e);
	}

	/// <summary>
	/// Builds the root report type menu, then the time period and time interval menus. Each group
	/// submenu is attached only when the license filter leaves it at least one item, so a group
	/// with nothing allowed is left out.
	/// </summary>
	protected override void InitMainMenu()
	{
		m_ddmenuMain.Page = this;
		m_ddmenuMain.IsWCHEnabled = false;
		m_ddmenuMain.StyleSheetMain = "../styles/ddmenuMain" + CSS;
		m_ddmenuMain.StyleSheetIE = "../styles/ddmenuMainNonIE" + CSS;
		m_ddmenuMain.StyleSheetIE7 = "../styles/ddmenuMainNonIE" + CSS;
		m_ddmenuMain.StyleSheetNonIE = "../styles/ddmenuMainNonIE" + CSS;

		DDMenuItem menuItemMain = new DDMenuItem("", "#");
		m_ddmenuMain.MenuItems.Add(menuItemMain);
		LicenseRestrictions.ReportingGroups reportingGroupAllowed = LicenseRestrictions.GetLicenseRestrictions().GetAllowedReports();
		
		// All EA_Extended bits have to be present, not just some, for the wide root submenu.
		if (( reportingGroupAllowed & LicenseRestrictions.ReportingGroups.EA_Extended) == LicenseRestrictions.ReportingGroups.EA_Extended)
		{// wide
			// int.Parse throws if the resource string is not a plain integer; the same holds for
			// every width below.
			menuItemMain.SubItems.Width = int.Parse(Resources.StringTable.MENU_WIDTH_TICKETREPORTS_BCASE_EXTENDET_REPORTS);
		}
		else
		{// narrow
			menuItemMain.SubItems.Width = int.Parse(Resources.StringTable.MENU_WIDTH_TICKETREPORTS_BCASE_BASIC_REPORTS);
		}

		DDMenuItem subMenuGeneratedTickets = new DDMenuItem(Resources.StringTable.STATISTIC_MENU_ITEM_GENERATED_TICKETS, "#");
		subMenuGeneratedTickets.SubItems.Width = int.Parse(Resources.StringTable.MENU_WIDTH_TICKETREPORTS_BSCASE_GENERATED_TICKETS);
		AddSubMenuItemBusinessCase(subMenuGeneratedTickets, BusinessCaseType.AllTickets, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuGeneratedTickets, BusinessCaseType.TicketsPerDestination, reportingGroupAllowed);
        AddSubMenuItemBusinessCase(subMenuGeneratedTickets, BusinessCaseType.TicketsPerFinalState, reportingGroupAllowed);

		if (subMenuGeneratedTickets.SubItems.Count > 0)
		{ menuItemMain.SubItems.Add(subMenuGeneratedTickets); }

		DDMenuItem subMenuWorkloadComparison = new DDMenuItem(Resources.StringTable.STATISTIC_MENU_ITEM_WORKLOAD, "#");
		subMenuWorkloadComparison.SubItems.Width = int.Parse(Resources.StringTable.MENU_WIDTH_TICKETREPORTS_BSCASE_WORKLOAD);
		AddSubMenuItemBusinessCase(subMenuWorkloadComparison, BusinessCaseType.WorkloadComparisation, reportingGroupAllowed);

		if (subMenuWorkloadComparison.SubItems.Count > 0)
		{ menuItemMain.SubItems.Add(subMenuWorkloadComparison); }

		DDMenuItem subMenuPerformanceUser = new DDMenuItem(Resources.StringTable.STATISTIC_MENU_ITEM_PERFORMANCE_HUMAN, "#");
		subMenuPerformanceUser.SubItems.Width = int.Parse(Resources.StringTable.MENU_WIDTH_TICKETREPORTS_BSCASE_PERFORMANCE_USER);
		AddSubMenuItemBusinessCase(subMenuPerformanceUser, BusinessCaseType.TicketProcessing, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuPerformanceUser, BusinessCaseType.UserResponsePerformance, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuPerformanceUser, BusinessCaseType.AcceptingTimePerEscalation, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuPerformanceUser, BusinessCaseType.ResolutionTimePerEscalation, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuPerformanceUser, BusinessCaseType.EscalationStepsPerEscalation, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuPerformanceUser, BusinessCaseType.GroupResponseTimePerGroup, reportingGroupAllowed);

		if (subMenuPerformanceUser.SubItems.Count > 0)
		{ menuItemMain.SubItems.Add(subMenuPerformanceUser); }

		DDMenuItem subMenuPerformanceMedia = new DDMenuItem(Resources.StringTable.STATISTIC_MENU_ITEM_PERFORMANCE_MEDIA, "#");
		subMenuPerformanceMedia.SubItems.Width = int.Parse(Resources.StringTable.MENU_WIDTH_TICKETREPORTS_BSCASE_PERFORMANCE_MEDIA);
		AddSubMenuItemBusinessCase(subMenuPerformanceMedia, BusinessCaseType.AcceptingTimePerMedia, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuPerformanceMedia, BusinessCaseType.EscalationStepsPerMedia, reportingGroupAllowed);
		AddSubMenuItemBusinessCase(subMenuPerformanceMedia, BusinessCaseType.GroupResponseTimePerMedia, reportingGroupAllowed);

		// When the media group's image is the checked icon, the root width is replaced by the
		// media-active value, overriding the wide or narrow choice above.
		if (subMenuPerformanceMedia.ImageUrl == IMAGE_URL_MAIN_MENU_CHECKED)
		{
			menuItemMain.SubItems.Width = int.Parse(Resources.StringTable.MENU_WIDTH_TICKETREPORTS_BCASE_EXTENDET_REPORTS_MEDIAACTIVE);
		}

		if (subMenuPerformanceMedia.SubItems.Count > 0)
		{ menuItemMain.SubItems.Add(subMenuPerformanceMedia); }

		m_ddmenuMain.MenuItems.Add(CreateTimePeriodeSubMenu());
		m_ddmenuMain.MenuItems.Add(CreateTimeIntervalSubMenu());

		// The root label is built from m_businessCaseParentMenuItem's name, so that member must be
		// set by the time this line runs.
		menuItemMain.Name = String.Format(Resources.StringTable.STATISTIC_MENU_ITEM_BUSINESS_CASE, m_businessCaseParentMenuItem.Name);

		BusinessCaseType businessCaseType = m_BusinessCase.BusinessCaseType;
	}

	/// <summary>
	/// Skips any report the license does not allow; Basic reports are always added. The menu id is
	/// the enum name, which CreateBusinessCaseFromID later parses back.
	/// </summary>
	private void AddSubMenuItemBusinessCase(DDMenuItem menuItemParent, BusinessCaseType businessCase, LicenseRestrictions.ReportingGroups allowedReports)
	{
		LicenseRestrictions.ReportingGroups reportingGroupCurrent = BusinessCase.ReportingGroupFromBusinessCaseType(businessCase);

		if (reportingGroupCurrent != LicenseRestrictions.ReportingGroups.Basic)
		{
			if ((reportingGroupCurrent & allowedReports) == 0)
			{
				return;
			}
		}

		AddSubMenuItemBusinessCase(menuItemParent, businessCase.ToString(), BusinessCase.BusinessCaseNameFromType(businessCase));
	}

	/// <summary>
	/// Works out the series label from its id. "ID_SERIES_TOTAL" gets the total name. A destination
	/// id such as "X17" splits into the type "X" and the destination "17", while a one-character id
	/// such as "X" means all destinations of that type. The same text serves as both the name and
	/// the description.
	/// </summary>
	protected override Telerik.WebControls.ChartSeries AddChartSeries(string strSeriesID, Telerik.WebControls.ChartSeriesType seriesType)
	{
		string strDescription;
		if (strSeriesID == "ID_SERIES_TOTAL")
		{
			strDescription = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesNameTotal);
		}
		else
		{
			if (m_BusinessCase.StatisticSeriesType == StatisticSeriesType.Destination)
			{
				if (strSeriesID.Length > 1)
				{
					strDescription = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesNameOneOfOneType,
																	strSeriesID.Substring(0, 1),
																	strSeriesID.Substring(1));
				}
				else
				{
					strDescription = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesNameAllOfOneType, strSeriesID);
				}
			}
			else
			{
				strDescription = m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesName, strSeriesID);
			}
		}
		return AddChartSeries(strSeriesID,
								BusinessCaseBase.ChartType,
								strDescription, strDescription);
	}

	/// <summary>
	/// With no reader the value is added under the id as given. For destination reports, one row
	/// can feed several series: id "X" with Destination "12;15;" adds fValue to both "X12" and
	/// "X15".
	/// </summary>
	protected override void AddSeriesItem(string strSeriesID, TimeFrame timeFrame, double fValue, TimeInterval valueScaleTimeUnit, System.Data.Common.DbDataReader dbReader)
	{
		if (dbReader == null)
		{
			base.AddSeriesItem(strSeriesID, timeFrame, fValue, valueScaleTimeUnit);
			return;
		}

		if (m_BusinessCase.StatisticSeriesType == StatisticSeriesType.Destination)
		{
			string strDestination = dbReader["Destination"].ToString();
			// "-1" is taken as no destination, so the row falls through and is added under the
			// plain id.
			if (strDestination != "-1")
			{
				// Empty entries are dropped, so a value of "" or ";" adds no item at all and still
				// returns.
				string[] saDestinations = strDestination.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

				foreach(string destination in saDestinations)
				{
					base.AddSeriesItem(strSeriesID + destination, timeFrame, fValue, valueScaleTimeUnit);
				}
				return;
			}
		}

		base.AddSeriesItem(strSeriesID, timeFrame, fValue, valueScaleTimeUnit);
	}

	/// <summary>
	/// Decodes the series id the same way AddChartSeries does, so labels and tooltips agree; the
	/// total and non-destination series use the base tooltip.
	/// </summary>
	protected override string GetSeriesItemToolTip(string strSeriesID, TimeFrame timeFrame, double fValue, TimeInterval valueScaleUnit)
	{
		if (strSeriesID == "ID_SERIES_TOTAL")
		{
			return base.GetSeriesItemToolTip(strSeriesID, timeFrame, fValue, valueScaleUnit);
		}
		else
		{
			if (m_BusinessCase.StatisticSeriesType == StatisticSeriesType.Destination)
            {
                if (strSeriesID.Length > 1)
                {
                    string strDestination = strSeriesID.Substring(1);
                    string strDestinationType = strSeriesID.Substring(0, 1);
                    return m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesItemTooltip, strDestinationType, fValue, timeFrame, valueScaleUnit, strDestination);
                }
                else
                {
                    return m_BusinessCase.PatternToText(BusinessCaseTextPattern.SeriesItemTooltipAllOfOneType, strSeriesID, fValue, timeFrame, valueScaleUnit);
                }
			}
			else
			{
				return base.GetSeriesItemToolTip(strSeriesID, timeFrame, fValue, valueScaleUnit);
			}
		}
	}
	#endregion

	/// <summary>
	/// Always true, so authorization is left to the permission requirements above.
	/// </summary>
	override protected bool IsRequestAuthorized
	{
		get { return true; }
	}

	#region ActionBar
	/// <summary>
	/// Null until the first SetActionBar call.
	/// </summary>
	protected List<ActionBarButtons> CurrentButtons
	{
		get; set;
	}

	protected enum ActionBarButtons
	{
		Refresh,
        Export
	}

	/// <summary>
	/// Ids are matched against the enum names that UpdateActionBar sends; any unknown id is
	/// ignored.
	/// </summary>
	public void RaisePostBackEvent(string strButtonId)
	{
		ActionBarButtons button;
		if (!EnumTryParse<ActionBarButtons>(strButtonId, out button))
		{
			return;
		}
		switch(button)
		{
		case ActionBarButtons.Refresh:
			OnRefreshClicked();
			break;
        case ActionBarButtons.Export:
            OnExportClicked();
            break;
		}
	}

	private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
	{
		SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
	}

	/// <summary>
	/// The list is created on first use; duplicates are not removed, so adding the same button
	/// twice lists it twice.
	/// </summary>
	private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
	{
		if (CurrentButtons == null)
		{
			CurrentButtons = new List<ActionBarButtons>();
		}

		if (bHideOtherButtons)
		{
			CurrentButtons.Clear();
		}

		CurrentButtons.AddRange(buttons);
	}

	private void InitActionBar()
	{
		// RegisterStartupScript keeps only the first script for a given type and key, so repeated
		// calls add nothing.
		Page.ClientScript.RegisterStartupScript(GetType(), "initActionBar", ";initActionBar();", true);
	}

	private void UpdateActionBar()
	{
		string buttonsString = string.Empty;
		if (CurrentButtons != null)
		{
			// Quotes each name and joins them with commas, e.g. 'Refresh', 'Export'; with no list
			// the script is updateActionBar([]).
			buttonsString = String.Join(", ",
										CurrentButtons.Select(s => String.Format("'{0}'", s.ToString())).ToArray());
		}
		Page.ClientScript.RegisterStartupScript(GetType(), "updateActionBar",
												String.Format(";updateActionBar([{0}]);", buttonsString), true);
	}
	#endregion

	#region Actions

	/// <summary>
	/// Has an empty body; the postback that calls it runs the page lifecycle again, and that is all
	/// Refresh sets off here.
	/// </summary>
	protected void OnRefreshClicked()
	{
	}

	protected void OnExportClicked()
	{
		// Only sets the m_bExportToCSV flag during the postback event; the export itself runs
		// wherever that flag is read.
		m_bExportToCSV = true;
	}
	#endregion

	/// <summary>
	/// The report shown now; the menu, series labels and tooltips all read it.
	/// </summary>
	private BusinessCase m_BusinessCase;
}
