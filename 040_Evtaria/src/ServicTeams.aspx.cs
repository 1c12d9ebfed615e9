/*
 * Lists service teams and edits one team across tabs: general properties, managers, members,
 * on-call times, feed subscriptions and ownership. Page_Init loads scripts, sets grid page sizes,
 * computes the referrer and restores saved page state. Page_Load checks permissions, resolves the
 * team ID and loads its on-call plan and business hours, then sets up either the overview grid or
 * the tab whose index is kept in Session. Action-bar clicks arrive through RaisePostBackEvent, and
 * most handlers call Page_Load again to redraw. State is split across ViewState, Session and
 * static page methods called from client scripts.
 */
using AjaxControlToolkit;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Text;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.ActiveDirectory;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Tags;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Feeds;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Models.Teams;
using Evtaria.Web.Helper;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.SearchPanel;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.OnCall;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Teams;
using Evtaria.Web.UI.Tenants;
using TeamOptions = Evtaria.Models.Teams.TeamOptions;
using TeamUserTypes = Evtaria.DataAccess.EA.Teams.TeamUserTypes;
using SubscriptionOptions = Evtaria.Models.Feeds.SubscriptionOptions;
using Resources;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

/*************************************************************************************/
/*                                   Class ServiceTeams                              */
/*************************************************************************************/
public class ServiceTeams : ServiceTeamsPage, IPostBackEventHandler
{
	/*---------------------------------------------*/
	/*------------------ Controls -----------------*/
	/*---------------------------------------------*/
	protected ScriptManagerProxy m_scriptManagerProxy;
	protected UpdatePanel UpdatePanelHeader;
	protected HeaderControl m_header;
	protected HtmlGenericControl m_divOverviewContentNone;
	protected UpdatePanel UpdatePanelSearch;
	protected HtmlGenericControl DivSearchPanel;
	protected SearchContainer SearchPanelContainer;
	protected HtmlGenericControl DivMainMultiView;
	protected UpdatePanel UpdatePanelContent;
	protected MultiView MainMultiView;
	protected View MainView;
	protected TableTitleControl m_titleOverview;
	protected GridView OverviewGridView;
	protected LinqDataSource linqDS;
	protected HtmlGenericControl DivCheckboxSelectAll;
	protected CheckBox CheckboxSelectAll;
	protected View AdditionalView;
	protected Button HiddenButton;
	protected LinkButton TabSelectorGeneral;
	protected Literal LabelTabSelectorGeneral;
	protected LinkButton TabSelectorManager;
	protected LinkButton TabSelectorMember;
	protected LinkButton TabSelectorTimes;
	protected Literal Label2;
	protected LinkButton TabSelectorFeeds;
	protected Literal Label5;
	protected LinkButton TabSelectorOwner;
	protected Literal Literal17;
	protected MultiView TabsMultiView;
	protected View viewGeneralTab;
	protected HtmlGenericControl DivTableTitleTabGeneral;
	protected Label TableTitleTabGeneral;
	protected Label labelActive;
	protected CheckBox textActive;
	protected Label labelName;
	protected GroupedFieldValidator TeamNameRequiredValidator;
	protected CustomValidator TeamNameValidator;
	protected TextBox textName;
	protected HtmlTableRow m_trTenants;
	protected Label labelTenants;
	protected GroupedFieldValidator m_ValidateTenants;
	protected PopupControl m_pcTenants;
	protected HtmlTableRow m_trPublicTenantEntity;
	protected Label labelPublicTenantEntity;
	protected CheckBox m_checkBoxPublicTenantEntity;
	protected HtmlTableRow tableRowADName;
	protected Label lblADName;
	protected Label lblADNameValue;
	protected PopupControl m_publicAddressSelectionControl;
	protected PopupControl PopupWhosOnCallVisibility;
	protected HtmlTableRow Tr1;
	protected Label label13;
	protected CheckBox CheckBoxWocShowOnlyIfMtsScheduled;
	protected PopupControl PopupOnCallTileVisibility;
	protected HtmlTableRow trTag;
	protected Label labelTag;
	protected TextBox textTag;
	protected AutoCompleteExtender autoCompleteTag;
	protected Label labelDescription;
	protected TextBox textDescription;
	protected CustomValidator TeamDescriptionValidator;
	protected HtmlTableRow tableRowADDescription;
	protected Label lblADDescription;
	protected TextBox textADDescription;
	protected View viewManagerTab;
	protected GridView ManagerGridView;
	protected View viewMemberTab;
	protected TableTitleControl m_titleMembers;
	protected GridView MemberGridView;
	protected LinqDataSource m_dataSourceMembers;
	protected HtmlGenericControl DivCheckboxRotateMembers;
	protected CheckBox CheckboxRotateMembers;
	protected View viewTimesTab;
	protected HtmlGenericControl DivTableTitleTabTimes;
	protected Label TableTitleTabTimes;
	protected ExtendedTable m_tbTimezone;
	protected HtmlTableRow m_trTimezone;
	protected DropDownList drpTimezone;
	protected ExtendedTable m_tbTimes;
	protected Label Label3;
	protected Label Label4;
	protected Literal Literal11;
	protected HtmlTableRow m_trBusinessHours;
	protected Literal m_lBusinessHoursDetails;
	protected HtmlTableRow m_trOnCallTimes;
	protected System.Web.UI.WebControls.Image ImgOnCallTimes;
	protected Label LblOnCallTimes;
	protected Literal m_lOnCallTimesValues;
	protected System.Web.UI.WebControls.Image ImgEditOnCallTimes;
	protected HtmlTableRow m_trPublicHolidays;
	protected System.Web.UI.WebControls.Image ImgHolidays;
	protected Label LblHolidays;
	protected Literal m_lPublicHolidaysDetails;
	protected System.Web.UI.WebControls.Image ImgEditHolidays;
	protected View viewNotificationFeeds;
	protected TableTitleControl m_titleFeeds;
	protected GridView m_gridFeeds;
	protected LinqDataSource Feeds_DataSource;
	protected View viewOwner;
	protected HiddenField CurrentPlanIDValue;
	protected HiddenField CurrentTeamIDValue;
	protected HiddenField Is24x7OnCall;
	protected HiddenField HandoverTime;
	protected Label m_lblHeadlineOnCallTimesDialog;
	protected Literal TimesDialogTeamName;
	protected Label TimesDialogSubHeadlineTimezone;
	protected Label Label6;
	protected Literal Literal1;
	protected Label Label7;
	protected Literal Literal2;
	protected Literal Literal3;
	protected Label Label8;
	protected Label Label9;
	protected Literal Literal4;
	protected Label Label10;
	protected Literal Literal5;
	protected Literal Literal6;
	protected Literal Literal7;
	protected Literal Literal8;
	protected Literal Literal9;
	protected Literal Literal10;
	protected Label Label11;
	protected Literal Literal14;
	protected Literal Literal15;
	protected Literal Literal16;
	protected ActionButton ActionButton3;
	protected ActionButton ActionButton4;
	protected Label BusinessHoursDialogHeadline;
	protected Literal BusinessHourDialogTeamName;
	protected Label BusinessHoursDialogSubHeadline;
	protected ActionButton ActionButton1;
	protected ActionButton ActionButton2;
	protected Label m_lblHeadlineHolidaysDialog;
	protected Label Label12;
	protected CalendarYearControl m_calendarMarkHolidays;
	protected Literal Literal12;
	protected Literal Literal13;
	protected ActionButton m_btMarkHolidayCancel;
	protected ActionButton m_btMarkHolidaySave;

	/*---------------------------------------------*/
	/*------------------ Constants ----------------*/
	/*---------------------------------------------*/
	private const int NO_TEAM_ID = -1;
	/// <summary>
	/// Marks the placeholder row that is added to an empty manager or member list, because a
	/// GridView with no rows renders no footer and the footer holds the add-user textbox. Row
	/// binding and name formatting skip rows with this ID, and the data-bound handlers hide that
	/// row.
	/// </summary>
	private const int DUMMY_USER_ID = -1;

	/// <summary>
	/// Values for the action query parameter. OnAddClicked and OverviewGridView_OnRowEditing write
	/// them into the redirect URL, and Page_Load compares CurrentAction against add or edit on the
	/// next request.
	/// </summary>
	private const string PAGE_ACTION_ADD = "add";
	private const string PAGE_ACTION_EDIT = "edit";

	private const int MAX_LENGTH_FULLNAME = 27;
	private const int MAX_LENGTH_MOBILE = 25;
	private const int MAX_LENGTH_EMAIL = 25;

	/// <summary>
	/// Length to which the HTML-encoded team name is cut in the General and Times table titles. The
	/// cut happens after encoding, so entities such as &amp;amp; count toward the 40 characters.
	/// </summary>
	private const int MAX_LENGTH_TEAM_NAME = 40;
	private const int MAX_LENGTH_TEAM_DESCRIPTION = 40;


	/*---------------------------------------------*/
	/*------------------ Variables ----------------*/
	/*---------------------------------------------*/
	private List<SubscriptionTag> m_listFeeds;
	/// <summary>
	/// Filled by BindDataToManagerView before DataBind so ManagerGridView_OnRowDataBound can offer
	/// positions 1 to this count in each row's dropdown. It only lives for the current request.
	/// </summary>
	private int m_numberOfManagers;
	/// <summary>
	/// Total member count, not the page size. m_dataSourceMembers_Selecting sets it before the rows
	/// bind, so every position dropdown lists all positions across pages.
	/// </summary>
	private int m_numberOfMembers;
	/// <summary>
	/// The member page just loaded by the data source, handed to the records-per-page control when
	/// the page size changes.
	/// </summary>
	private List<ServiceTeamUser> m_listMembers;
    /// <summary>
    /// Set in m_dataSourceMembers_Selecting when the placeholder was added. The Selected and
    /// DataBound handlers read it in the same request to hide the first row.
    /// </summary>
    private bool m_bUsingDummyRow = false;
	private static string m_currentServiceTeamName = null;
	private static int m_currentServiceTeamID = NO_TEAM_ID;

	/// <summary>
	/// The enum names are both what UpdateActionBar sends to the client script and the event
	/// argument RaisePostBackEvent parses back. Renaming a member therefore changes what the
	/// browser must send.
	/// </summary>
	protected enum ActionBarButtons
	{
		Refresh,
		Add,
		Delete,
		Cancel,
		Save,
		SaveClose,
		OnCall,
		SubscribeAllFeeds,
		UnsubscribeAllFeeds,
		SubscribeFilteredFeeds,
		UnsubscribeFilteredFeeds
	}

	/// <summary>
	/// Cache for StateID, filled on first read.
	/// </summary>
	protected string m_stateID = null;
	/// <summary>
	/// Lazy overview count: null means not yet counted. OnSelecting overwrites it with the fresh
	/// count, and Overview_TagSelected resets it so the next read queries again.
	/// </summary>
	private int? m_iRowCount = null;
	/// <summary>
	/// The overview page from the last select, passed to the records-per-page control.
	/// </summary>
	private List<ServiceTeamViewInfo> m_listTeams;

	/*---------------------------------------------*/
	/*-------------- Property methods -------------*/
	/*---------------------------------------------*/
	/// <summary>
	///  Gets or sets the active index of the main tab control.
	/// </summary>
	public int TabViewActiveIndexPage
	{
		// On a first request without a state query parameter, the stored tab is cleared and
		// General (0) is returned, so plain navigation always opens the first tab. Otherwise the
		// session string is parsed, giving 0 when it is missing or not numeric.
		get
		{
			if (!IsPostBack
				&& Request.QueryString["state"] == null)
			{
				HttpContext.Current.Session["Teams.TabActiveView"] = null;
				return 0;
			}
			int nActiveViewIndex = 0;

			if (HttpContext.Current == null || HttpContext.Current.Session == null) return nActiveViewIndex;
			int.TryParse((HttpContext.Current.Session["Teams.TabActiveView"] as string), out nActiveViewIndex);
			return nActiveViewIndex;
		}

		set
		{
			if (HttpContext.Current == null || HttpContext.Current.Session == null) return;
			// Stored as a string because both getters read it with "as string" and int.TryParse.
			HttpContext.Current.Session["Teams.TabActiveView"] = value.ToString();
		}
	}

    /// <summary>
    /// Static so the static OnGetUserNames page method can tell whether the Managers or Members tab
    /// is open without a page instance.
    /// </summary>
    public static int TabViewActiveIndex
    {
        get
        {
            int nActiveViewIndex = 0;
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return nActiveViewIndex;
            int.TryParse((HttpContext.Current.Session["Teams.TabActiveView"] as string), out nActiveViewIndex);
            return nActiveViewIndex;
        }

        private set
        {
            HttpContext.Current.Session["Teams.TabActiveView"] = value;
        }
    }

	/// <summary>
	///  Gets or sets the name of the current serviceteamname.
	/// </summary>
	public string CurrentServiceTeamName
	{
		// Kept in Session so the name survives the redirects between overview and edit mode, and
		// dialog headlines can show it on any postback.
		get
		{
			string serviceTeamName = string.Empty;
			if (HttpContext.Current != null && HttpContext.Current.Session != null)
			{
				serviceTeamName = HttpContext.Current.Session["Teams.CurrentServiceTeamName"] as string;
			}

			m_currentServiceTeamName = serviceTeamName;
			return serviceTeamName;
		}

		set
		{
			m_currentServiceTeamName = null;
			if (HttpContext.Current == null || HttpContext.Current.Session == null) return;
			HttpContext.Current.Session["Teams.CurrentServiceTeamName"] = value;
		}
	}

	public int CurrentServiceTeamID
	{
		// ViewState is checked first. A missing entry makes ToString throw, and the catch turns
		// that into NO_TEAM_ID. NO_TEAM_ID then falls back to the teamid request parameter. The
		// result is copied into Session under Teams.CurrentServiceTeamID so the static
		// OnGetUserNames can use it.
		get
		{
			int serviceTeamID;
			try
			{
				int.TryParse(ViewState["CurrentServiceTeamID"].ToString(), out serviceTeamID);
			}
			catch
			{
				serviceTeamID = NO_TEAM_ID;
			}

			if (NO_TEAM_ID == serviceTeamID)
			{
                serviceTeamID = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.teamid);
			}

			m_currentServiceTeamID = serviceTeamID;
			if (HttpContext.Current != null && HttpContext.Current.Session != null)
				HttpContext.Current.Session["Teams.CurrentServiceTeamID"] = serviceTeamID;
			return serviceTeamID;
		}
		// Writes the ID to ViewState, asks WebIOHelper to set the teamid parameter on the current
		// URL, and mirrors it into Session, keeping all three sources the getter consults in line.
		set
		{
			ViewState.Add("CurrentServiceTeamID", value);
            WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.teamid, value.ToString());
			m_currentServiceTeamID = value;
			if (HttpContext.Current != null && HttpContext.Current.Session != null)
				HttpContext.Current.Session["Teams.CurrentServiceTeamID"] = value;
		}
	}

	private List<int> PublicChannelIDs
	{
		// When nothing is stored, a new empty list is returned. Changing that list stores nothing;
		// assign the property to keep a value.
		get { return (ViewState["PublicChannelIDs"] as List<int> ?? new List<int>()); }
		set { ViewState["PublicChannelIDs"] = value; }
	}

	/// <summary>
	/// Held in ViewState, so the plan object must be serializable. It is null until Page_Load or
	/// InitTabGeneral loads a plan, and SetHiddenfieldsAndDialogHeadlines returns early in that
	/// case.
	/// </summary>
	private OnCallPlanInfo CurrentOnCallPlan
	{
		get { return (ViewState["CurrentOnCallPlan"] as OnCallPlanInfo); }
		set { ViewState["CurrentOnCallPlan"] = value; }
	}

	/// <summary>
	/// True once SaveTeam has run while this ViewState lasts. In add mode this makes Page_Load keep
	/// the inserted ID, InitTabGeneral show the edit action bar, and SaveTeam update instead of
	/// inserting a second team.
	/// </summary>
	private bool IsTeamSaved
	{
		get
		{
			try
			{
				bool isTeamSaved = false;
				// A missing entry makes ToString throw, and the catch reports false.
				bool.TryParse(ViewState["IsTeamSaved"].ToString(), out isTeamSaved);
				return isTeamSaved;
			}
			catch
			{
				return false;
			}
		}
		set { ViewState.Add("IsTeamSaved", value); }
	}

	/// <summary>
	/// Lives for one request only. SaveTeam sets it, and Page_PreRender reads it in the same
	/// request to suppress the tenant-change warning right after an insert.
	/// </summary>
	private bool IsNewTeam { get; set; }

	private bool IsOnCallInitialized
	{
		// The cast yields null when the key is absent, and null == true is false, so an unset flag
		// reads as false.
		get { return (bool?)ViewState["IsOnCallInitialized"] == true; }
		set { ViewState["IsOnCallInitialized"] = value; }
	}

	protected bool CanEditOnCallOptions
	{
		get
		{
			// Requires a stored team. In add mode the ID is -1, so the result is false and the
			// permission check is skipped by short-circuit evaluation.
			return CurrentServiceTeamID >= 0 && RoleManager.HasEditOnCallOptionsPermissions(MMIdentity.UserInfo, CurrentServiceTeamID);
		}
	}

	/// <summary>
	/// Adds the " active" CSS class to the link for the current tab. The Contains check keeps the
	/// class from being appended twice, because Page_Load can run several times in one postback.
	/// </summary>
	private void SetLayoutOfActiveSelector()
	{
		LinkButton activeLink;
		
		var tab = (TabViewIndex)TabsMultiView.ActiveViewIndex;
		switch (tab)
		{
			case TabViewIndex.General: 
				activeLink = TabSelectorGeneral;
				break;
			case TabViewIndex.Managers: 
				activeLink = TabSelectorManager;
				break;
			case TabViewIndex.Members: 
				activeLink = TabSelectorMember;
				break;
			case TabViewIndex.Times: 
				activeLink = TabSelectorTimes;
				break;
			case TabViewIndex.Feeds:
				activeLink = TabSelectorFeeds;
				break;
			case TabViewIndex.Ownership:
				activeLink = TabSelectorOwner;
				break;
			default: 
				activeLink = TabSelectorGeneral;
				break;
		}
		if (!activeLink.CssClass.Contains("active"))
		{
			activeLink.CssClass += " active";
		}
	}

	/// <summary>
	/// Finds the link from the current ActiveViewIndex. InitTabbedPage must call it before changing
	/// that index, or the old tab keeps its highlight.
	/// </summary>
	private void RemoveLayoutFromActiveSelector()
	{
		LinkButton activeLink;

		var tab = (TabViewIndex)TabsMultiView.ActiveViewIndex;
		switch (tab)
		{
			case TabViewIndex.General:
				activeLink = TabSelectorGeneral;
				break;
			case TabViewIndex.Managers:
				activeLink = TabSelectorManager;
				break;
			case TabViewIndex.Members:
				activeLink = TabSelectorMember;
				break;
			case TabViewIndex.Times:
				activeLink = TabSelectorTimes;
				break;
			case TabViewIndex.Feeds:
				activeLink = TabSelectorFeeds;
				break;
			case TabViewIndex.Ownership:
				activeLink = TabSelectorOwner;
				break;
			default:
				activeLink = TabSelectorGeneral;
				break;
		}
		if (activeLink.CssClass.Contains("active"))
		{
			activeLink.CssClass = activeLink.CssClass.Replace(" active", "");
		}
	}

	/// <summary>
	/// Copies plan data into hidden fields so the on-call dialogs on the client know the plan ID,
	/// team ID, handover time and 24x7 mode.
	/// </summary>
	private void SetHiddenfieldsAndDialogHeadlines()
	{
		if (CurrentOnCallPlan == null)
		{
			return;
		}

		SetDialogHeadlines();
		// Boolean.ToString gives "True" or "False". Lower-casing turns this into the JavaScript
		// literals "true" or "false".
		Is24x7OnCall.Value = ((CurrentOnCallPlan.Options & OnCallPlanOptions.AlldayOnCall) == OnCallPlanOptions.AlldayOnCall).ToString().ToLower();
		HandoverTime.Value = OnCallManager.GetStringFromTimeSpan(CurrentOnCallPlan.HandoverTime);
		CurrentPlanIDValue.Value = CurrentOnCallPlan.ID.ToString();
		CurrentTeamIDValue.Value = CurrentServiceTeamID.ToString();
	}

	/*---------------------------------*/
	/*-------------- (1) --------------*/
	/*------- Tab initialization ------*/
	/*---------------------------------*/
	private void InitTabbedPage()
	{
		// Order matters: the old highlight is removed using the old index, the index is set from
		// Session, then the new link is highlighted.
		RemoveLayoutFromActiveSelector();
		TabsMultiView.ActiveViewIndex = TabViewActiveIndexPage;
		SetLayoutOfActiveSelector();

		DivSearchPanel.Visible = false;

		// An edit URL can point at a deleted team. The message is stored in Session for the next
		// page and the method returns, because the redirect is called with false and does not stop
		// execution.
		if (CurrentServiceTeamID != NO_TEAM_ID && CurrentAction == StandardPageActions.edit && !ServiceTeamDataManager.CheckTeamExists(CurrentServiceTeamID))
		{
			SaveMessageInSession(Resources.StringTable.ERROR_TEAM_NOT_FOUND, PageHeaderInfoType.Error);
			UrlManager.Redirect(Referrer, false);
			return;
		}

		// Only the visible tab is initialised. Each Init method sets the action bar and header for
		// its tab.
		switch (TabsMultiView.ActiveViewIndex)
		{
			case (int)TabViewIndex.General:
				InitTabGeneral();
				break;
			case (int)TabViewIndex.Managers:
				InitTabManager();
				break;
			case (int)TabViewIndex.Members:
				InitTabMember();
				break;
			case (int)TabViewIndex.Times:
				InitTabTimes();
				break;
			case (int)TabViewIndex.Feeds:
				InitTabFeeds();
				break;
			case (int)TabViewIndex.Ownership:
				InitTabOwnership();
				break;
		}


		// A negative ID means add mode, which has no stored name to show.
		if (CurrentServiceTeamID < 0)
		{
			SetPageHeadline(StringTable.PAGE_HEADLINE_NEW_TEAM);
		}
		else if (!string.IsNullOrEmpty(CurrentServiceTeamName))
		{
			SetPageHeadline(CurrentServiceTeamName);
		}
	}

	#region General Tab

	/// <summary>
	/// Fills the General tab from the database in edit mode, or sets defaults in add mode. It then
	/// seeds the public address selection once and sets the table title.
	/// </summary>
	private void InitTabGeneral()
	{
		if (CurrentAction == StandardPageActions.edit)
		{
			SetActionBarForTeamEdit();

			var team = ServiceTeamDataManager.GetServiceTeam(CurrentServiceTeamID);

			textName.Enabled = true;
			tableRowADName.Visible = team != null && team.IsADSynchronized;
			tableRowADDescription.Visible = tableRowADName.Visible;

			// Controls are filled only while the name textbox is empty, i.e. on first display. On
			// later postbacks the posted values stay, so user edits are not overwritten.
			if (team != null && string.IsNullOrEmpty(textName.Text))
			{
				textName.Text = team.ServiceTeamName;
				// Tags are shown comma-separated. SaveTeamToDatatabase splits on ',' and ';', so
				// the text round-trips into a list.
				textTag.Text = string.Join(", ", team.Tags.Select(t => t).ToArray());
                if (team.ADName != null) lblADNameValue.Text = team.ADName;
                if (team.ADDescription != null) textADDescription.Text = team.ADDescription;
			    CurrentServiceTeamName = team.ServiceTeamName;
			    PublicChannelIDs = team.PublicChannelIDs;
			    CurrentOnCallPlan = team.OnCallPlan;
			    CurrentBusinessHours = team.BusinessHours;
				if (team.IsActivated)
				{
					textActive.Checked = true;
				}

				// Mapping between option flags and popup items. Who's-on-call items 0 and 1 are
				// inverted (checked means not hidden), while tile items 1 and 2 are direct.
				// SaveTeamToDatatabase and SaveTeam apply the same mapping and must stay in step.
				var options = EnumHelper.ParseToEnum(team.Options, TeamOptions.None);
				PopupWhosOnCallVisibility.Items[0].Selected = !options.HasFlag(TeamOptions.HideUserNameInWhosOnCall);
				PopupWhosOnCallVisibility.Items[1].Selected = !options.HasFlag(TeamOptions.HideTeamManagersInWhosOnCall);
				PopupOnCallTileVisibility.Items[1].Selected = options.HasFlag(TeamOptions.ShowTeamDescriptionOnOnCallTile);
				PopupOnCallTileVisibility.Items[2].Selected = options.HasFlag(TeamOptions.ShowTeamTagsOnOnCallTile);
				CheckBoxWocShowOnlyIfMtsScheduled.Checked = options.HasFlag(TeamOptions.ShowInWhosOnCallOnlyIfMtsScheduled);
				textDescription.Text = team.ServiceTeamDescription;
			}
			else if (IsTeamSaved)
			{
				textName.Text = CurrentServiceTeamName;
				IsTeamSaved = false;
			}
		}
		else if (CurrentAction == StandardPageActions.add)
		{
			if (!string.IsNullOrEmpty(SelectedTag))
			{
				textTag.Text = SelectedTag;
			}
			tableRowADName.Visible = false;
			tableRowADDescription.Visible = false;

			// IsTeamSaved means that the DB action has been called but an error has occured, so the team
			// already exists and server-side checks of the name fail -> action bar settings are therefore wrong
			if (IsTeamSaved)
			{
				SetActionBarForTeamEdit();
			}
			else
			{
				// A new team offers only Cancel, Save and Save & Close, because the other buttons
				// need a stored team ID.
				SetActionBar(new List<ActionBarButtons> { ActionBarButtons.Cancel, ActionBarButtons.Save, ActionBarButtons.SaveClose }, true);
			}

			m_header.SetHeader(UserMessages.HEADER_TEXT_TEAMS_ADD, PageHeaderInfoType.Info);

			// The other tabs all work on a stored team ID, so they stay disabled until
			// OnSaveClicked enables them. Counts show 0 because there are no users yet.
			if (!IsPostBack)
			{
				TabSelectorManager.Enabled = false;
				TabSelectorManager.Text = String.Format(Resources.StringTable.TAB_HEADER_ESCALATION_MANAGERS, 0);

				TabSelectorMember.Enabled = false;
				TabSelectorMember.Text = String.Format(Resources.StringTable.TAB_HEADER_ESCALATION_MEMBERS, 0);

				TabSelectorTimes.Enabled = false;

				TabSelectorFeeds.Enabled = false;

				TabSelectorOwner.Enabled = false;

				textName.Text = string.Empty;
				textDescription.Text = string.Empty;
				textActive.Checked = true;
				PopupWhosOnCallVisibility.Items[0].Selected = true;
				PopupWhosOnCallVisibility.Items[1].Selected = true;
			}
		}

		// Runs once while this ViewState lasts. Later postbacks keep the user's checkbox changes
		// instead of resetting them from PublicChannelIDs.
		if (!IsOnCallInitialized)
		{
			IsOnCallInitialized = true;
			foreach (TreeListItem item in m_publicAddressSelectionControl.Items)
			{
				var mediaChannel = item.Tag as MediaChannel;
				if (mediaChannel == null) continue;
				if (mediaChannel.ManifestID != null)
				{
					// Only channels with a ManifestID can be matched. Others stay unselected.
					item.Selected = PublicChannelIDs.Contains(mediaChannel.ManifestID.Value);
				}
			}
		}

		if (!string.IsNullOrEmpty(CurrentServiceTeamName))
		{
			// The name is HTML-encoded because Label.Text renders raw markup.
			TableTitleTabGeneral.Text = string.Format("{0} ({1})",
			                                          Resources.StringTable.TABLE_TITLE_TEAM_PROPERTIES,
			                                          Context.Server.HtmlEncode(CurrentServiceTeamName).ToMaxLengthStringCutRear(MAX_LENGTH_TEAM_NAME));
		}
	}

	#endregion General Tab

	#region Ownership Tab

	/// <summary>
	/// The ownership table is built on the client. This only schedules the initOwnership() call,
	/// using the ownershipTable script added in Page_Init.
	/// </summary>
	private void InitTabOwnership()
	{
		SetActionBarForTeamEdit();

		ScriptManager.RegisterStartupScript(this, GetType(), "initOwnerTable", ";initOwnership();", true);
	}

	#endregion Ownership Tab

	/// <summary>
	/// Runs in Page_Init on every request, so the items exist before the posted selection is
	/// applied to them. Each item carries its MediaChannel in Tag, which
	/// GetSelectedPublicChannelIDs reads back. The listed media types are left out.
	/// </summary>
	private void InitPublicAddresses()
	{
		var mediaTypes = MediaChannelManager.GetAvailableMediaTypeInfos();
		if (mediaTypes == null) return;
		foreach (var mediaTypeInfo in mediaTypes)
		{
			if (mediaTypeInfo.Type == MediaType.MediaTypes.SIGNL || mediaTypeInfo.Type == MediaType.MediaTypes.SIGNL ||
				mediaTypeInfo.Type == MediaType.MediaTypes.WebPortal || mediaTypeInfo.Type == MediaType.MediaTypes.Email ||
				mediaTypeInfo.Type == MediaType.MediaTypes.WebPortal) continue;
			var mediaChannels = MediaChannelManager.GetMediaChannelsForMediaType(mediaTypeInfo.Type, false, false);
			if (mediaChannels == null) continue;
			foreach (var mediaChannel in mediaChannels)
			{
				m_publicAddressSelectionControl.Items.Add(new TreeListItem(mediaChannel.MediaChannelDisplay,
																mediaChannel.Route, true) { Tag = mediaChannel, CanCheck = true });
			}
		}
	}

    /// <summary>
    /// teamId is null in add mode. TenantSelectionManager fills the tenant popup, label, row and
    /// validator. If it reports an entity mismatch, the public-tenant option is hidden.
    /// </summary>
    private void InitTenants(int? teamId)
    {
        bool entityMismatch;
        TenantSelectionManager.InitTenantSelection(teamId, EntityTypes.Team, m_pcTenants, labelTenants, m_trTenants, m_ValidateTenants, out entityMismatch);
        if (entityMismatch)
            m_trPublicTenantEntity.Visible = m_checkBoxPublicTenantEntity.Visible = false;
        // The (int) cast only runs when teamId is not null, because && stops first.
        m_checkBoxPublicTenantEntity.Checked = teamId != null && TenantDataManager.IsPublicTenantEntity((int)teamId, EntityTypes.Team);
        // On first display the tenant selection buffered in Session is cleared, so a choice made
        // for another team does not carry over. Page_PreRender buffers the current selection again
        // later.
        if (!IsPostBack) TenantSelectionManager.ClearSelectedTenantIDs(Session, EntityTypes.Team);
    }

	#region Service Methods

	/// <summary>
	/// Merges the footer into one cell that spans every column. Cells are removed from last to
	/// first so the remaining indexes stay valid. The Count &gt; 1 check makes repeated calls
	/// harmless.
	/// </summary>
	private void InitFooter(GridView currentGridView)
	{
		if (currentGridView.FooterRow != null && currentGridView.FooterRow.Cells.Count > 1)
		{
			TableCell tableCell = currentGridView.FooterRow.Cells[0];
			tableCell.ColumnSpan = currentGridView.FooterRow.Cells.Count;
			for (int i = currentGridView.FooterRow.Cells.Count - 1; i > 0; i--)
			{
				currentGridView.FooterRow.Cells.RemoveAt(i);
			}
			var addNameTextbox = tableCell.FindControl("AddNameTextbox_AutoComplete") as AutoCompleteExtender;
			if (addNameTextbox != null)
			{
				// Picking an autocomplete suggestion posts the grid back at once, so the add-user
				// handler runs without a separate button.
				addNameTextbox.OnClientItemSelected = "function() { __doPostBack('" + currentGridView.ClientID + "',''); }";
			}
		}
	}
	#endregion Service Methods

	/// <summary>
	/// Used by overview row bindings. It returns an empty string for items that are not teams, and
	/// passes the state ID so the planning page can return to this state.
	/// </summary>
	protected string GetOpenOnCallLink(object objDataItem)
	{
		var team = objDataItem as ServiceTeamViewInfo;
		if (team == null)
		{
			return "";
		}
		return
			$"OnCallPlanning.aspx?{RequestParam.ReqParams.teamid}={team.ID}&{RequestParam.ReqParams.referstate}={PageState.GetStateID(Request.Url)}";
	}

	/*-------------------------------------------------------------*/
	/*---------------- (2) Tab selection and action ---------------*/
	/*-------------------------------------------------------------*/
	protected void TabSelector_OnCommand(object sender, CommandEventArgs e)
	{
		// The current tab is validated first, so invalid General input keeps the user on that tab.
		DoCurrentTabValidation();

		if (Page.IsValid)
		{
			var clickedTabIndex = EnumHelper.ParseToEnum(e.CommandArgument.ToString(), TabViewIndex.General);
			if ((int)clickedTabIndex != TabViewActiveIndexPage)
			{
				// The shared page index is reset, then the target grid's own index is restored, so
				// row numbers and bound pages match that grid.
				CurrentPageIndex = 0;

				// To avoid DataSource binding error
				switch (clickedTabIndex)
				{
					case TabViewIndex.Managers:
						CurrentPageIndex = CurrentManagerPageIndex;
						break;
					case TabViewIndex.Members:
						CurrentPageIndex = CurrentMemberPageIndex;
						break;
					case TabViewIndex.Feeds:
	                    m_gridFeeds.DataBind();
						break;
				}
			}

			TabViewActiveIndexPage = (int)clickedTabIndex;
			// Page_Load runs again by hand so the newly chosen tab is set up in this postback.
			Page_Load(sender, e);
		}
		// The manager grid is rebound after every tab click, whether or not the page was valid.
		BindDataToManagerView();
	}

	/// <summary>
	/// UrlManager.Redirect is called with true. RaisePostBackEvent treats the resulting
	/// ThreadAbortException as normal completion.
	/// </summary>
	protected void OnBackClicked()
	{
		MainViewActiveIndex = (int)MainViewIndex.Overview;
		UrlManager.Redirect(Request.Url.AbsolutePath.ToString(), true);
	}

	/// <summary>
	/// Moves to the next tab by index. Entering Members clears its bound flag, and enabling one tab
	/// enables the next, in a chain.
	/// </summary>
	protected void OnNextClicked()
	{
		int nextView = TabViewActiveIndexPage + 1;
		TabViewActiveIndexPage = nextView;
		switch (nextView)
		{
			// When entering the User Management Tab, the member list must be updated from the DB to also show new items
			case (int)TabViewIndex.Members:
				IsMembersBoundToView = false;
				break;
		}

		if (TabSelectorMember.Enabled) TabSelectorTimes.Enabled = true;
		if (IsTeamSaved) TabSelectorMember.Enabled = true;

		Page_Load(null, null);
	}

	protected void OnPreviousClicked()
	{
		int previousTab = TabViewActiveIndexPage - 1;
		TabViewActiveIndexPage = previousTab;

		switch (previousTab)
		{
			// When entering the User Management Tab, the member list must be updated from the DB to also show new items
			case (int)TabViewIndex.Managers:
				IsManagersBoundToView = false;
				break;
		}
		Page_Load(null, null);
	}

	/// <summary>
	/// The name is trimmed before the empty check, so a name of spaces only is not saved. After
	/// saving, every tab is enabled and both user grids are marked for reloading before Page_Load
	/// redraws.
	/// </summary>
	protected void OnSaveClicked()
	{
		DoCurrentTabValidation();

		textName.Text = textName.Text.Trim();
		if (Page.IsValid && !string.IsNullOrEmpty(textName.Text))
		{
			// On the Times tab the save still happens; the warning only reports gaps in the week's
			// availability.
			if (TabsMultiView.ActiveViewIndex == (int)TabViewIndex.Times && CurrentServiceTeamID > 0 && TeamManager.GetWeekAvailabilityGaps(CurrentServiceTeamID).Count > 0)
			{
				m_header.SetHeader(Resources.StringTable.TEAM_WARNING_TIMES_GAP, HeaderTypes.Warning);
			}

			SaveTeam();

			TabSelectorManager.Enabled = true;
			TabSelectorMember.Enabled = true;
			TabSelectorTimes.Enabled = true;
			TabSelectorFeeds.Enabled = true;
			TabSelectorOwner.Enabled = true;
			IsManagersBoundToView = false;
			IsMembersBoundToView = false;

			Page_Load(null, null);
		}
	}

	protected void OnSaveCloseClicked()
	{
		DoCurrentTabValidation();

		textName.Text = textName.Text.Trim();
		if (Page.IsValid && !string.IsNullOrEmpty(textName.Text))
		{
			SaveTeam();
			OnBackClicked();
		}
	}

	/// <summary>
	/// Only the General tab has validators, in group TeamValidators. Callers check Page.IsValid
	/// rather than the return value. On failure the collected messages are shown in the page
	/// header.
	/// </summary>
	protected override bool DoCurrentTabValidation()
	{
		if (TabViewActiveIndexPage == (int)TabViewIndex.General)
			{
				Page.Validate("TeamValidators");
			}
		else
		{
			//valid = true since the mgr and member views at least do not have validators themselfs
			return true;
		}
		if (!Page.IsValid)
		{
			var strValidationErrorMessageString = BuildValidationErrorMessageString();
			//set item for the failed validator
			m_header.SetHeader(strValidationErrorMessageString, HeaderTypes.Error, StringTable.ERROR_VALIDATION_HEADER_TITLE);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Builds the option bitmask again from scratch on every save. For example, both Who's-on-call
	/// items cleared and rotation checked gives HideUserNameInWhosOnCall |
	/// HideTeamManagersInWhosOnCall | RotateMemberOrderOnEscalation. Flags not shown on this page
	/// are added back below for AD teams.
	/// </summary>
	private void SaveTeamToDatatabase(bool isNew)
	{
		// Splits on both ',' and ';'. Spaces after a separator stay in the tag text.
		var tags = textTag.Text.Split(',', ';');
		var channelIds = GetSelectedPublicChannelIDs();
		var timeZoneId = drpTimezone.SelectedValue;

		var teamOptions = TeamOptions.None;
		if (!PopupWhosOnCallVisibility.Items[0].Selected)
			teamOptions |= TeamOptions.HideUserNameInWhosOnCall;
		if (!PopupWhosOnCallVisibility.Items[1].Selected)
			teamOptions |= TeamOptions.HideTeamManagersInWhosOnCall;
		if (PopupOnCallTileVisibility.Items[1].Selected)
			teamOptions |= TeamOptions.ShowTeamDescriptionOnOnCallTile;
		if (PopupOnCallTileVisibility.Items[2].Selected)
			teamOptions |= TeamOptions.ShowTeamTagsOnOnCallTile;
		if (CheckboxRotateMembers.Checked)
			teamOptions |= TeamOptions.RotateMemberOrderOnEscalation;
		if (CheckBoxWocShowOnlyIfMtsScheduled.Checked)
			teamOptions |= TeamOptions.ShowInWhosOnCallOnlyIfMtsScheduled;

		var teamId = CurrentServiceTeamID;

		if (isNew)
		{
			var team = new ServiceTeam()
			{
				ServiceTeamName = textName.Text,
				ServiceTeamDescription = textDescription.Text.Trim(),
				IsActivated = textActive.Checked,
				TimeZoneID = timeZoneId,
				PublicChannelIDs = channelIds.ToList(),
				Options = (int) teamOptions,
				Tags = tags.ToList(),
			};
			
            ServiceTeamDataManager.InsertServiceTeam(team);
			// team.ID is read after the insert, so this relies on InsertServiceTeam filling it in.
			// Tenants and the public-tenant flag are then saved under that ID.
			teamId = team.ID;
			TenantSelectionManager.SaveTenants(teamId, EntityTypes.Team, m_pcTenants, true);
            TenantDataManager.SetPublicTenantEntity(teamId, EntityTypes.Team, m_checkBoxPublicTenantEntity.Checked);
		}
		else
		{
			var team = ServiceTeamDataManager.GetServiceTeam(CurrentServiceTeamID);

			// Because the bitmask is rebuilt, the AD sync flag has to be copied over from the
			// stored team. Name and description edits against the AD values are also flagged.
			if (team.IsADSynchronized || team.IsNewADSynchronized)
			{
				var ad = ActiveDirectoryDataManager.GetActiveDirectoryInfo(ObjectTypes.Team, team.ID);
				teamOptions |= team.IsNewADSynchronized ? TeamOptions.AD_NewSynchronizedGroup : TeamOptions.AD_Synchronized;

				if (ad != null && textName.Text != ad.Name) teamOptions |= TeamOptions.AD_SyncedTeamNameEdited;
				// With no AD description, the edited flag is set only when the text differs from
				// the stored description, or when the flag was already set, so it does not drop
				// off. For example, stored "Ops" with text "Ops" adds nothing, while text "Ops2"
				// sets it. With an AD description, any difference sets it.
				if ((textDescription.Text ?? string.Empty) != (team.ADDescription ?? string.Empty))
				{
					if (string.IsNullOrEmpty(team.ADDescription))
					{
						if (textDescription.Text != team.ServiceTeamDescription || (team.Options & (int) TeamOptions.AD_SyncedTeamDescriptionEdited) > 0)
							teamOptions |= TeamOptions.AD_SyncedTeamDescriptionEdited;
					}
					else
					{
						teamOptions |= TeamOptions.AD_SyncedTeamDescriptionEdited;
					}
				}
			}

			team.ServiceTeamName = textName.Text;
			team.ServiceTeamDescription = textDescription.Text.Trim();
			team.IsActivated = textActive.Checked;
			team.TimeZoneID = timeZoneId;
			team.PublicChannelIDs = channelIds.ToList();
			team.Options = (int)teamOptions;
            team.Tags = tags.ToList();

            ServiceTeamDataManager.UpdateServiceTeam(team);
			TenantSelectionManager.SaveTenants(teamId, EntityTypes.Team, m_pcTenants, false);
            TenantDataManager.SetPublicTenantEntity(teamId, EntityTypes.Team, m_checkBoxPublicTenantEntity.Checked);
        }

		// Replacing a team's tag list can leave tags that no team uses. They are removed after
		// every save.
		ServiceTeamDataManager.DeleteUnassignedTeamTags();
	}

	/// <summary>
	/// Inserts or updates, then reloads the team and copies the stored values back into state and
	/// controls. It decides "new" as add mode with no earlier save, so a second Save on the same
	/// add page updates the team.
	/// </summary>
	private void SaveTeam()
	{
		IsNewTeam = CurrentAction == StandardPageActions.add && !IsTeamSaved;

		SaveTeamToDatatabase(IsNewTeam);

		CurrentServiceTeamName = textName.Text;
		CurrentTimeZoneID = drpTimezone.SelectedValue;
		// FindSystemTimeZoneById throws TimeZoneNotFoundException when the dropdown value is not a
		// known zone.
		DateTimeManager.TimeZoneDisplay = TimeZoneInfo.FindSystemTimeZoneById(CurrentTimeZoneID);
		// The team is read back by name, not ID. This relies on TeamName_ServerValidate keeping
		// names unique.
		ServiceTeam currentTeam = ServiceTeamDataManager.GetServiceTeam(textName.Text);
		CurrentServiceTeamID = currentTeam.ID;
		CurrentServiceTeamName = currentTeam.ServiceTeamName;
		PublicChannelIDs = currentTeam.PublicChannelIDs;
		CurrentOnCallPlan = currentTeam.OnCallPlan;
		CurrentBusinessHours = currentTeam.BusinessHours;
		textName.Text = currentTeam.ServiceTeamName;
		textDescription.Text = currentTeam.ServiceTeamDescription;
		textActive.Checked = currentTeam.IsActivated;
		var options = EnumHelper.ParseToEnum(currentTeam.Options, TeamOptions.None);
		PopupWhosOnCallVisibility.Items[0].Selected = !options.HasFlag(TeamOptions.HideUserNameInWhosOnCall);
		PopupWhosOnCallVisibility.Items[1].Selected = !options.HasFlag(TeamOptions.HideTeamManagersInWhosOnCall);
		PopupOnCallTileVisibility.Items[1].Selected = options.HasFlag(TeamOptions.ShowTeamDescriptionOnOnCallTile);
		PopupOnCallTileVisibility.Items[2].Selected = options.HasFlag(TeamOptions.ShowTeamTagsOnOnCallTile);
		CheckBoxWocShowOnlyIfMtsScheduled.Checked = options.HasFlag(TeamOptions.ShowInWhosOnCallOnlyIfMtsScheduled);
		textTag.Text = string.Join(", ", currentTeam.Tags.Select(t => t).ToArray());

		// The creator becomes a manager and owner of a new team, but only when they hold EditTeam
		// at some scope.
		if (IsNewTeam && ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditTeam, RoleManager.ANY_POSITIVE_SCOPE))
		{
			ServiceTeamDataManager.AddUserToServiceTeam(CurrentServiceTeamID, TeamUserTypes.Manager, MMIdentity.ID);
			OwnershipDataManager.AddOwner(EntityTypes.Team, CurrentServiceTeamID, EntityTypes.User, MMIdentity.ID);
		}

		IsTeamSaved = true;
	}

	/// <summary>
	/// A lazy iterator. Callers call ToList so the selection is read once, while the controls still
	/// hold the posted state.
	/// </summary>
	private IEnumerable<int> GetSelectedPublicChannelIDs()
	{
	    foreach (TreeListItem treeItem in m_publicAddressSelectionControl.Items)
	    {
	        if (!treeItem.Selected) continue;
	        var mediaChannel = treeItem.Tag as MediaChannel;
	        if (mediaChannel == null) continue;
	        if (mediaChannel.ManifestID != null)
	        {
	            yield return mediaChannel.ManifestID.Value;
	        }
	    }
	}

	/// <summary>
	/// Saves as an update, because the On-Call button only appears through SetActionBarForTeamEdit,
	/// i.e. for a stored team. It then redirects to the planning page with the current tab so the
	/// return lands there.
	/// </summary>
	protected void OnOnCallClicked()
	{
		DoCurrentTabValidation();

		textName.Text = textName.Text.Trim();
		if (Page.IsValid && !string.IsNullOrEmpty(textName.Text))
		{
			SaveTeamToDatatabase(false);

			MainViewActiveIndex = (int)MainViewIndex.Overview;
			UrlManager.Redirect(GetTeamNavigationURL("OnCallPlanning.aspx", CurrentServiceTeamID, TabsMultiView.ActiveViewIndex));
		}
	}

	/// <summary>
	/// For example, ("OnCallPlanning.aspx", 42, 3) gives
	/// "OnCallPlanning.aspx?teamid=42&amp;referstate=&lt;state&gt;&amp;" + QUERY_PARAM_SELECTED_TAB
	/// + "=3". The enum value is interpolated by its member name.
	/// </summary>
	protected string GetTeamNavigationURL(string strBaseURL, int iItemID, int? iTab)
	{
		string strStateID = PageState.GetStateID(Request.Url);

		string returnURL;
		if (!iTab.HasValue)
		{
			returnURL = $"{strBaseURL}?{RequestParam.ReqParams.teamid}={iItemID}&{RequestParam.ReqParams.referstate}={strStateID}";
		}
		else
		{
			returnURL = $"{strBaseURL}?{RequestParam.ReqParams.teamid}={iItemID}&{RequestParam.ReqParams.referstate}={strStateID}&{QUERY_PARAM_SELECTED_TAB}={iTab.Value}";
		}

		return returnURL;
	}

	/// <summary>
	/// Checks run in order: empty, length cap, forbidden character, reserved name, then uniqueness
	/// against team and user names. The first failure sets the message and tooltip and returns.
	/// </summary>
	public void TeamName_ServerValidate(object source, ServerValidateEventArgs e)
	{
		var strTeamName = e.Value;
		var validator = source as CustomValidator;

		if (string.IsNullOrEmpty(strTeamName))
		{
			validator.ErrorMessage = UserMessages.ERROR_NAME_NOT_ENTERED;
			validator.ToolTip = validator.ErrorMessage;
			e.IsValid = false;
			return;
		}

		// Names over 255 characters are cut and written back into the textbox rather than
		// rejected.
		if (strTeamName.Length > 255)
		{
			strTeamName = StringHelper.SafeSubstring(strTeamName, 0, 255);
			textName.Text = strTeamName;
		}


		var regHasForbiddenCharacters = new Regex(@"[;]");
		if (regHasForbiddenCharacters.Match(strTeamName).Success)
		{
			validator.ErrorMessage = string.Format(UserMessages.ERROR_NAME_CONTAINS_INVALID_CHARACTERS, "; ");
			validator.ToolTip = validator.ErrorMessage;
			e.IsValid = false;
			return;
		}

		var deCulture = new CultureInfo("de-DE");
		var usCulture = new CultureInfo("en-US");

		var reservedNames = new List<string>();
		reservedNames.Add(StringTable.ResourceManager.GetString("TEAMS_ALL_TEAMS", usCulture));
		reservedNames.Add(StringTable.ResourceManager.GetString("TEAMS_ALL_TEAMS", deCulture));

		// The entered name is searched inside each reserved string (English and German), so any
		// fragment of a reserved string is rejected, not only an exact match. A name of spaces
		// only trims to "", and IndexOf("") returns 0, so it is rejected here too.
		if (reservedNames.Any(n => !(n.IndexOf(strTeamName.Trim(), StringComparison.InvariantCultureIgnoreCase) == -1)))
		{
			validator.ErrorMessage = UserMessages.ERROR_NAME_ALL_TEAMS_RESERVED;
			validator.ToolTip = validator.ErrorMessage;
			e.IsValid = false;
			return;
		}

		if (CurrentServiceTeamID == NO_TEAM_ID)
		{
			if (ServiceTeamDataManager.CheckTeamExists(strTeamName))
			{
				validator.ErrorMessage = UserMessages.ERROR_NAME_EXISTS;
				validator.ToolTip = validator.ErrorMessage;
				e.IsValid = false;
				return;
			}

			if (ServiceTeamDataManager.CheckUserNameExists(strTeamName))
			{
				validator.ErrorMessage = UserMessages.ERROR_NAME_EXISTS;
				validator.ToolTip = validator.ErrorMessage;
				e.IsValid = false;
				return;
			}
		}
		else
		{
			// The team's own current name passes when compared case-insensitively. Otherwise
			// CheckTeamExists would find the team itself and block saving an unchanged name.
			if (ServiceTeamDataManager.GetServiceTeam(CurrentServiceTeamID, false).ServiceTeamName.ToLower().Equals(strTeamName.ToLower()))
			{
				e.IsValid = true;
				return;
			}

			if (ServiceTeamDataManager.CheckTeamExists(strTeamName))
			{
				validator.ErrorMessage = UserMessages.ERROR_NAME_EXISTS;
				validator.ToolTip = validator.ErrorMessage;
				e.IsValid = false;
				return;
			}

			if (ServiceTeamDataManager.CheckUserNameExists(strTeamName))
			{
				validator.ErrorMessage = UserMessages.ERROR_NAME_EXISTS;
				validator.ToolTip = validator.ErrorMessage;
				e.IsValid = false;
				return;
			}
		}
		e.IsValid = true;
	}

	/// <summary>
	/// Never fails. It only cuts descriptions over 255 characters and writes the shortened text
	/// back.
	/// </summary>
	public void TeamDescription_ServerValidate(object sender, ServerValidateEventArgs e)
	{
		var strTeamDescription = e.Value;

		if (strTeamDescription.Length > 255)
		{
			strTeamDescription = StringHelper.SafeSubstring(strTeamDescription, 0, 255);
			textDescription.Text = strTeamDescription;
		}


		e.IsValid = true;
	}

	/// <summary>
	/// The buttons for the current request. SetActionBar fills it, and UpdateActionBar sends it to
	/// the client during PreRender.
	/// </summary>
	protected List<ActionBarButtons> CurrentButtons { get; set; }

	/// <summary>
	/// The argument is an ActionBarButtons name; unknown names are ignored. Navigation buttons run
	/// before Page.Validate("ValidateDetails"), and data-changing ones after it. The filtered and
	/// all-feed variants call the same methods, which read the tag and search text themselves.
	/// </summary>
	public void RaisePostBackEvent(string strButtonId)
	{
		try
		{
			try
			{
				ActionBarButtons buttonAction;
				// EnumTryParse is given strButtonId and the enum variable to fill.
				if (!EnumTryParse(strButtonId, out buttonAction)) return;
				switch (buttonAction)
				{
					case ActionBarButtons.Refresh:
						OnRefreshClicked();
						break;
					case ActionBarButtons.Add:
						OnAddClicked();
						break;
					case ActionBarButtons.Delete:
						OnDeleteClicked();
						break;
					case ActionBarButtons.Cancel:
						OnBackClicked();
						break;
				}

	            Page.Validate("ValidateDetails");

	            switch (buttonAction)
				{
					case ActionBarButtons.Save:
					    OnSaveClicked();
						break;
					case ActionBarButtons.SaveClose:
					    OnSaveCloseClicked();
						break;
					case ActionBarButtons.OnCall:
						OnOnCallClicked();
						break;
					case ActionBarButtons.SubscribeAllFeeds:
						SubscribeToAll();
						break;
					case ActionBarButtons.UnsubscribeAllFeeds:
						UnsubscribeFromAll();
						break;

					case ActionBarButtons.SubscribeFilteredFeeds:
						SubscribeToAll();
						break;
					case ActionBarButtons.UnsubscribeFilteredFeeds:
						UnsubscribeFromAll();
						break;
				}
			}
			catch (DbException ex)
			{
				// Database errors are wrapped so the outer catch logs them and shows them in the
				// header.
				throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, ex);
			}
			catch (Evtaria.Web.Security.SecurityException)
			{
				throw;
			}
			catch (WebUIException)
			{
				throw;
			}
			catch (ThreadAbortException)
			{
				// OK, no error here. UrlManager.Redirect() was called.
			}
			catch (Exception exc)
			{
				throw new WebUIException(WebUIException.MMErrors.NoSpecific, exc);
			}
		}
		catch (WebUIException exc)
		{
			// Logs the failure and shows its message in the page header.
			Logger.LogErrorFormat("Unexpected error while handling postback event for button with ID '{1}'. Exception: {0}", Logger.FormatExceptionLogString(exc), strButtonId);
			m_header.SetHeader(exc.Message, PageHeaderInfoType.Error);
		}
	}

	/// <summary>
	/// Replaces any buttons set earlier. Save is always shown, On-Call only with view-on-call
	/// permission for this team, then any extra buttons.
	/// </summary>
	private void SetActionBarForTeamEdit(IEnumerable<ActionBarButtons> additionalButtons = null)
	{
		var buttons = new List<ActionBarButtons>();
		buttons.Add(ActionBarButtons.Save);
		if (RoleManager.HasViewOnCallPermissions(MMIdentity.UserInfo, CurrentServiceTeamID))
		{
			buttons.Add(ActionBarButtons.OnCall);
		}
		if (additionalButtons != null)
		{
			buttons.AddRange(additionalButtons);
		}
		SetActionBar(buttons, true);
	}

	private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
	{
		SetActionBar(new List<ActionBarButtons> { button }, bHideOtherButtons);
	}

	/// <summary>
	/// With bHideOtherButtons false the buttons are appended to those already set.
	/// </summary>
	private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
	{
		if (CurrentButtons == null) CurrentButtons = new List<ActionBarButtons>();
		if (bHideOtherButtons) CurrentButtons.Clear();
		CurrentButtons.AddRange(buttons);
	}

	private void InitActionBar(MainViewIndex view)
	{
		// Registered through ClientScript, so it is written on full page renders. UpdateActionBar
		// uses ScriptManager so its call also reaches the browser on partial UpdatePanel
		// postbacks.
		ClientScript.RegisterStartupScript(GetType(), "initActionBar", $";initActionBar({Convert.ToInt32(view)});", true);
	}

	/// <summary>
	/// Keeps only one pair of feed buttons: the filtered pair while a tag or search is active, the
	/// "all" pair otherwise. For example, [Save, SubscribeFilteredFeeds, UnsubscribeFilteredFeeds,
	/// SubscribeAllFeeds, UnsubscribeAllFeeds] with no filter becomes "'Save', 'SubscribeAllFeeds',
	/// 'UnsubscribeAllFeeds'".
	/// </summary>
	private void UpdateActionBar()
	{
		string strButtons = string.Empty;

		if (CurrentButtons != null)
		{
			var isSearchOrTagSearch = !string.IsNullOrEmpty(SelectedTag) || !string.IsNullOrWhiteSpace(m_titleFeeds.SearchText);

			var buttons = CurrentButtons.Select(s => $"'{s}'").ToList();

			if (isSearchOrTagSearch)
			{
				buttons.Remove($"'{ActionBarButtons.SubscribeAllFeeds}'");
				buttons.Remove($"'{ActionBarButtons.UnsubscribeAllFeeds}'");
			}
			else
			{
                buttons.Remove($"'{ActionBarButtons.SubscribeFilteredFeeds}'");
				buttons.Remove($"'{ActionBarButtons.UnsubscribeFilteredFeeds}'");
			}

			strButtons = String.Join(", ", buttons);
		}

		// The client only updates when no dialog is open, so an open dialog keeps its buttons.
		ScriptManager.RegisterStartupScript(this, this.GetType(), "updateActionBar", String.Format(";if (!Page.isDialogShowing()) updateActionBar([{0}]);", strButtons), true);
	}

	/// <summary>
	/// These values equal the MainMultiView view indexes and the argument passed to initActionBar.
	/// </summary>
	private enum MainViewIndex 
	{
		Overview = 0,
		Tabview = 1
	}

	/// <summary>
	/// These values are used as TabsMultiView view indexes and parsed from tab command arguments,
	/// so they must follow the view order.
	/// </summary>
	private enum TabViewIndex
	{
		General = 0,        //constant value for developer usage only
		Managers = 1,        //constant value for developer usage only
		Members = 2,        //constant value for developer usage only
		Times = 3,		//constant value for developer usage only
		Feeds = 4,		//constant value for developer usage only
		Ownership = 5,		//constant value for developer usage only
	}

	protected void SetPageHeadline(string strHeadline)
	{
		// Does nothing unless the master page is a MasterLayout.
		if (Master == null) return;
		if (!(Master is MasterLayout))
			return;

		(Master as MasterLayout).SetPageHeadline(strHeadline);
	}

	private void InitTabFeeds()
	{
		// All four feed buttons are set here; UpdateActionBar later drops one pair depending on
		// whether a filter is active.
		ActionBarButtons[] buttons = {
		                             	ActionBarButtons.SubscribeFilteredFeeds,
		                             	ActionBarButtons.UnsubscribeFilteredFeeds,
		                             	ActionBarButtons.SubscribeAllFeeds,
		                             	ActionBarButtons.UnsubscribeAllFeeds
		                             };
		SetActionBarForTeamEdit(buttons);

	    Feeds_Init();
	}

    #region FacedGridView Feeds

    /// <summary>
    /// Passes the last loaded feed page to the records-per-page control.
    /// </summary>
    protected void m_titleFeeds_NumRecordsPerPageChanged(object sender, EventArgs e)
    {
        m_titleFeeds.OnChangeNumberOfRecords(m_gridFeeds, m_listFeeds);
    }

    /// <summary>
    /// This method is called before a new view-object based on a raw data-object is created. This method calculates
    /// the page count and returns the correct subset of raw data to create only as many view-objects as are needed
    /// to fill the body portion of the GridView.
    /// For performance-reasons only a browser-window high number of objects should be created to reduce database load.
    /// The GridView is extended with a paging functionality that displays a bunch of buttons to navigate the different "pages",
    /// which in reality though are only cleverly done gets. 
    /// </summary>
    /// <param name="sender">The Grid-Object</param>
    /// <param name="e">Event-specific arguments</param>
	protected void Feeds_OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
	{
        var currentUserInfo = MMIdentity.UserInfo;

        // Creation scope is the lower of the edit-subscriptions and view-feed scopes. When edit is
        // Owner and that lower scope is Self, Owner is added as a flag (Self | Owner). Otherwise
        // the higher of the two is used. SubscribeToAll and UnsubscribeFromAll repeat this rule
        // and must stay in step.
        var highestScope = RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.EditFeedSubscribtions);
        var highestScopeCreate = RoleManager.GetLowestScope(RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.EditFeedSubscribtions), RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.ViewFeed));

        if (highestScope != null && highestScope.Value == ScopeTypes.Owner && highestScopeCreate == ScopeTypes.Self)
        {
            highestScopeCreate |= ScopeTypes.Owner;
        }
        else
        {
            highestScopeCreate = RoleManager.GetHighestScope(highestScopeCreate, highestScope);
        }

		// No tenant selected, or an empty selection, sets bAll. The IDs and the flag are passed
		// together to every feed query.
		int[] iaTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();
	    bool bAll = iaTenantIDs == null || !iaTenantIDs.Any();
        var listTags = FeedDataManager.GetFeedTags(currentUserInfo.Id, highestScopeCreate, currentUserInfo.IsGlobalAdmin(), iaTenantIDs, bAll, CurrentServiceTeamID, EntityTypes.Team).Select(t => t.Name).ToList();
        // The "all subscribed" entry is always first in the tag list. Selecting it clears the
        // media-type filter and widens the scope below.
        listTags.Insert(0, StringTable.POLICY_TAGS_ALL_SUBSCRIBED);
        m_titleFeeds.TagList = listTags.ToArray();

        m_titleFeeds.DataBind();
        
        string strSearchText = m_titleFeeds.SearchText;

        // Skip and Take come from the grid's paging. For example, page index 2 with 10 rows per
        // page gives StartRowIndex 20 and MaximumRows 10.
        var listParameter = new QueryListParameters(currentUserInfo, highestScopeCreate, currentUserInfo.IsGlobalAdmin())
        {
            Skip = e.Arguments.StartRowIndex,
            Take = e.Arguments.MaximumRows
        };

        string strSelectedMediaType = m_titleFeeds.SelectedTag;

        if (strSelectedMediaType == StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
        {
            strSelectedMediaType = null;
            listParameter.Scope = RoleManager.ANY_POSITIVE_SCOPE;
        }

        // The raw page is kept in m_listFeeds for the records-per-page handler. Count and page use
        // the same filters, so the pager matches the rows.
        var overviewInfos = (m_listFeeds = FeedDataManager.GetFeeds(listParameter, iaTenantIDs, bAll, CurrentServiceTeamID, EntityTypes.Team, strSelectedMediaType, strSearchText)).Select(Feeds_ToOverviewInfo).ToList();
        var rowCount = FeedDataManager.GetFeedCount(listParameter, iaTenantIDs, bAll, CurrentServiceTeamID, EntityTypes.Team, strSelectedMediaType, strSearchText);

        e.Result = overviewInfos;
        e.Arguments.TotalRowCount = rowCount;

        m_titleFeeds.UpdatePagingInformation(rowCount, m_gridFeeds.PageIndex);
	}

    /// <summary>
    /// Builds one row view with two edit URLs, the general one and an e-mail-specific one. The
    /// tenant selection is read again for every row.
    /// </summary>
    private FeedOverviewSubscribeToInfo Feeds_ToOverviewInfo(SubscriptionTag s)
    {
        var iaTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();
        var bAll = iaTenantIDs == null || !iaTenantIDs.Any();

        return new FeedOverviewSubscribeToInfo(s, 
		    m_gridFeeds, 
            GetEditURL("SubscriptionFeedDetails.aspx", s.ID),
            GetEditURL("SubscriptionFeedDetails.aspx", s.ID, (int)MediaType.MediaTypes.Email),
            EntityTypes.Team, 
            CurrentServiceTeamID, iaTenantIDs, bAll);
    }

    /// <summary>
    /// Does nothing and returns 0 while the "all subscribed" entry is selected or the user is a
    /// subscription user. Otherwise it subscribes the team to every feed matching the tag and
    /// search text, then rebinds the grid.
    /// </summary>
    private int SubscribeToAll()
    {
        string strSelectedMediaType = m_titleFeeds.SelectedTag;

        if (strSelectedMediaType == StringTable.POLICY_TAGS_ALL_SUBSCRIBED) return 0;
        var currentUserInfo = MMIdentity.UserInfo;
        if (currentUserInfo.IsSubscriptionUser) return 0;
        var highestScope = RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.EditFeedSubscribtions);
        var highestScopeCreate = RoleManager.GetLowestScope(RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.EditFeedSubscribtions), RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.ViewFeed));

        if (highestScope != null && highestScope.Value == ScopeTypes.Owner && highestScopeCreate == ScopeTypes.Self)
        {
            highestScopeCreate |= ScopeTypes.Owner;
        }
        else
        {
            highestScopeCreate = RoleManager.GetHighestScope(highestScopeCreate, highestScope);
        }

        int[] iaTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray();
        bool bAll = iaTenantIDs == null || !iaTenantIDs.Any();
        var options = SubscriptionOptions.None;
        
        string strSearchText = m_titleFeeds.SearchText;

        var iResult = SubscriptionsDataManager.SubscribeToAll(new QueryListParameters(currentUserInfo, highestScopeCreate, currentUserInfo.IsGlobalAdmin()), iaTenantIDs, bAll, CurrentServiceTeamID, EntityTypes.Team, options, strSelectedMediaType, strSearchText);

		m_gridFeeds.DataBind();

        return iResult;
    }

    /// <summary>
    /// When "all subscribed" is selected, the media-type filter is cleared and any positive scope
    /// is used, so every current subscription of the team is matched.
    /// </summary>
    private int UnsubscribeFromAll()
    {
        var currentUserInfo = MMIdentity.UserInfo;
        if (currentUserInfo.IsSubscriptionUser) return 0;
        var highestScope = RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.EditFeedSubscribtions);
        var highestScopeCreate = RoleManager.GetLowestScope(RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.EditFeedSubscribtions), RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.ViewFeed));

        if ((highestScope != null) && (highestScope.Value == ScopeTypes.Owner) && (highestScopeCreate == ScopeTypes.Self))
        {
            highestScopeCreate |= ScopeTypes.Owner;
        }
        else
        {
            highestScopeCreate = RoleManager.GetHighestScope(highestScopeCreate, highestScope);
        }

        int[] iaTenantIDs = TenantSelectionManager.GetSelectedTenantIDs(m_pcTenants)?.ToArray(); 
        bool bAll = (iaTenantIDs == null || !iaTenantIDs.Any());

        var listParameter = new QueryListParameters(currentUserInfo, highestScopeCreate, currentUserInfo.IsGlobalAdmin());

        string strSearchText = m_titleFeeds.SearchText;
        string strSelectedMediaType = m_titleFeeds.SelectedTag;

        if (strSelectedMediaType == StringTable.POLICY_TAGS_ALL_SUBSCRIBED)
        {
            strSelectedMediaType = null;
            listParameter.Scope = RoleManager.ANY_POSITIVE_SCOPE;
        }


        var iResult = SubscriptionsDataManager.UnsubscribeFromAll(listParameter, iaTenantIDs, bAll, CurrentServiceTeamID, EntityTypes.Team, false, strSelectedMediaType, strSearchText);

		m_gridFeeds.DataBind();

        return iResult;
    }

    /// <summary>
    /// This method gets called when a PreRender event comes from one of the buttons located at the tab title. 
    /// It is used for initializing the tab definitively.
    /// </summary>
    private void Feeds_Init()
    {

        m_header.SetHeader(UserMessages.HEADER_TEXT_TEAMS_DETAILS, PageHeaderInfoType.Info);
        if (CurrentAction == StandardPageActions.edit)
        {
            if (PresetPageState != null)
            {
                m_gridFeeds.PageIndex = PresetPageState.PagingIndex;
            }
            else if (CurrentPageState != null)
            {
                m_gridFeeds.PageIndex = CurrentPageState.PagingIndex;
            }
        }
    }

    /// <summary>
    /// The PreRender-event for the whole tab container. This method calls the virtual appendix 
    /// to set up the client side script and to finally show the tab. 
    /// </summary>
    private void Feeds_PreRender()
    {
        if (CurrentAction == StandardPageActions.edit)
        {
            CurrentPageState.RecordID = CurrentID;
            CurrentPageState.PagingIndex = m_gridFeeds.PageIndex;
            CurrentPageState.TabIndex = TabControl.SelectedTabIndex;
            CurrentPageState.GotoPageAppendix = "&action=edit&searchText=1";
        }
    }

    /// <summary>
    /// The tooltip only shows on rows the user cannot edit.
    /// </summary>
    protected string Feeds_GetToolTip(bool canEdit)
    {
        return canEdit ? string.Empty : StringTable.TOOLTIP_FEED_UNSUBSCRIBE;
    }
    
    /// <summary>
    /// Goes back to the first page before rebinding so the new, possibly shorter, result is not
    /// paged past its end. The tag is kept in Session, where UpdateActionBar also reads it.
    /// </summary>
    protected void Feeds_OnTagSelected(string selectTag)
    {
        m_gridFeeds.PageIndex = 0;
        SelectedTag = selectTag;
        m_gridFeeds.DataBind();
    }

    /// <summary>
    /// Goes back to the first page and rebinds; the data source reads the new search text.
    /// </summary>
    protected void Feeds_OnSearchTextChanged(string selectTag)
    {
        m_gridFeeds.PageIndex = 0;
        m_gridFeeds.DataBind();
    }

    /// <summary>
    /// The stored state decides, not the checkbox: an existing subscription is deleted and a
    /// missing one is inserted. The feed ID comes from the checkbox's FeedID attribute.
    /// </summary>
    protected void Feeds_OnSubscribedChanged(object sender, EventArgs e)
    {
        CheckBox checkBox = sender as CheckBox;
        if (checkBox == null) return;

        string strFeedID = checkBox.Attributes["FeedID"];

        int feedID;
        if (!string.IsNullOrEmpty(strFeedID) && int.TryParse(strFeedID, out feedID))
        {
            Subscription subscription = SubscriptionsDataManager.GetSubscription(feedID, EntityTypes.Team, CurrentServiceTeamID);
            if (subscription == null)
            {
                SubscriptionsDataManager.Insert(feedID, EntityTypes.Team, CurrentServiceTeamID, SubscriptionOptions.None, MMIdentity.ID);
            }
            else
            {
                SubscriptionsDataManager.Delete(subscription.ID);
            }

            m_gridFeeds.DataBind();
        }
    }


    #endregion Tab Subscription Preferences

    #region Tab OnCall Times

    /// <summary>
    /// Page_Load and InitTabGeneral refresh it from the database for a stored team.
    /// </summary>
    private List<TeamBusinessTimeInfo> CurrentBusinessHours
    {
        get { return (ViewState["CurrentBusinessHours"] as List<TeamBusinessTimeInfo>); }
        set { ViewState["CurrentBusinessHours"] = value; }
    }

    /// <summary>
    /// Uses the time zone chosen in the dropdown if there is one, otherwise the server's local
    /// zone. The label is computed for the current UTC instant, so the offset shown follows
    /// daylight saving.
    /// </summary>
    private void SetDialogHeadlines()
    {
        var zone = SelectedTimeZoneID != null ? TimeZoneInfo.FindSystemTimeZoneById(SelectedTimeZoneID) : TimeZoneInfo.Local;
        var timeZoneString = string.Format(StringTable.ONCALL_DIALOG_TIMES_BASED_ON_TIMEZONE, DateTimeManager.GetTimeZoneString(zone, DateTime.UtcNow, true));

        TimesDialogTeamName.Text = Context.Server.HtmlEncode(CurrentServiceTeamName);
        TimesDialogSubHeadlineTimezone.Text = TimesDialogSubHeadlineTimezone.ToolTip = timeZoneString;

        BusinessHourDialogTeamName.Text = Context.Server.HtmlEncode(CurrentServiceTeamName);
        BusinessHoursDialogSubHeadline.Text = BusinessHoursDialogSubHeadline.ToolTip = timeZoneString;
    }

    /// <summary>
    /// InitTimezones(false) does not rebuild the dropdown. Edit icons and link styling follow
    /// CanEditOnCallOptions, and the client receives "true" or "false".
    /// </summary>
    private void InitTabTimes()
    {
        m_header.SetHeader(UserMessages.HEADER_TEXT_TEAMS_TIMES, PageHeaderInfoType.Info);
        SetActionBarForTeamEdit();

        InitTimeDetails();
        InitTimezones(false);

		var canEdit = CanEditOnCallOptions;
		ImgEditHolidays.Visible = canEdit;
		ImgEditOnCallTimes.Visible = canEdit;
		if (canEdit)
		{
			LblOnCallTimes.CssClass = "DefaultHyperLink";
			LblHolidays.CssClass = "DefaultHyperLink";
		}

        ScriptManager.RegisterStartupScript(this, GetType(), "initOnCallLinks", string.Format(";initOnCallLinks({0});", canEdit.ToString().ToLower()), true);
        if (!string.IsNullOrEmpty(CurrentServiceTeamName))
            TableTitleTabTimes.Text = string.Format("{0} ({1})", Resources.StringTable.TABLE_TITLE_TEAM_TIMES,
                                                                Context.Server.HtmlEncode(CurrentServiceTeamName).ToMaxLengthStringCutRear(MAX_LENGTH_TEAM_NAME));
    }

    private void InitTimeDetails()
    {
        m_lBusinessHoursDetails.Text = GetBusinessHoursDescription().GetDisplayText();
        m_lOnCallTimesValues.Text = (GetOnCallTimesDescription()).GetDisplayText();
        // The holiday and exception-day lines are joined with a <br/>, which the Literal renders
        // as markup.
        m_lPublicHolidaysDetails.Text = string.Format("{0}<br/>{1}", GetHolidayDescription(), GetExceptionDayDescription());
    }

	#region Time and holidays details

    /// <summary>
    /// Get time description of team override or default plan times
    /// </summary>
    /// <returns></returns>
    private string GetOnCallTimesDescription()
    {
		return TeamManager.GetOnCallTimesDescription(CurrentOnCallPlan);
    }

	private string GetBusinessHoursDescription()
    {
        return TeamManager.GetBusinessHoursSummary(CurrentBusinessHours);
    }

	/// <summary>
	/// Counts holidays in the server's current calendar year. The suffix has three cases: no
	/// holiday time entry (as planned), an entry with non-zero duration (start - end), or zero
	/// duration (no on-call). The count word is singular only for exactly 1.
	/// </summary>
	private string GetHolidayDescription()
	{
		var currentYear = DateTime.Today.Year;
		var numHolidaysTotal = CurrentOnCallPlan.Holidays.Count(h => h.Holiday.Year == currentYear);

		var holidayOnCallTimes = CurrentOnCallPlan.Times.FirstOrDefault(t => t.IsHolidayTime);
		string onCallTimeForHolidays;
		if (holidayOnCallTimes == null)
		{
			onCallTimeForHolidays = Resources.StringTable.ONCALL_DIALOG_TIMES_HOLIDAYS_AS_PLANNED;
		}
		else if (holidayOnCallTimes.Duration != TimeSpan.Zero)
		{
			onCallTimeForHolidays = string.Format("{0} - {1}", holidayOnCallTimes.TimeStart.GetStringFromTimeSpan(), holidayOnCallTimes.TimeEnd.GetStringFromTimeSpan());
		}
		else
		{
			onCallTimeForHolidays = Resources.StringTable.ONCALL_DIALOG_TIMES_HOLIDAYS_NO_ONCALL;
		}

		return string.Format("{0} ({1} {2}), {3}", currentYear, numHolidaysTotal,
							 numHolidaysTotal == 1 ? Resources.StringTable.ONCALL_HOLIDAYS_COUNT_ONE : Resources.StringTable.ONCALL_HOLIDAYS_COUNT, onCallTimeForHolidays);
	}

	/// <summary>
	/// Unlike holidays, a missing or zero-length entry adds nothing. The range brings its own
	/// leading ", ", which is why the format has no separator before {3}.
	/// </summary>
	private string GetExceptionDayDescription()
	{
		var currentYear = DateTime.Today.Year;
		var numDaysTotal = CurrentOnCallPlan.ExceptionDays.Count(h => h.ExceptionDay.Year == currentYear);

		var exceptionDayOnCallTimes = CurrentOnCallPlan.Times.FirstOrDefault(t => t.IsExceptionDayTime);
		string onCallTimeForExceptionDays = string.Empty;

		if (exceptionDayOnCallTimes != null && exceptionDayOnCallTimes.Duration != TimeSpan.Zero)
		{
			onCallTimeForExceptionDays = string.Format(", {0} - {1}", exceptionDayOnCallTimes.TimeStart.GetStringFromTimeSpan(), exceptionDayOnCallTimes.TimeEnd.GetStringFromTimeSpan());
		}

		return string.Format("{0} ({1} {2}){3}", currentYear, numDaysTotal,
							 numDaysTotal == 1 ? Resources.StringTable.ONCALL_EXCEPTIONDAY_COUNT_ONE : Resources.StringTable.ONCALL_EXCEPTIONDAY_COUNT, onCallTimeForExceptionDays);
	}

	#endregion

    #region OnCall Times Webservice methods

    /// <summary>
    /// Page method for the business-hours dialog. The team ID comes from the caller, and the work
    /// runs inside PerformWebMethodAction with PermissionRequirements.EditTeams.
    /// </summary>
    [ScriptMethod(UseHttpGet = false)]
    [WebMethod(EnableSession = true)]
    public static PageMethodResult SaveBusinessTimes(int nTeamID, TeamManager.JsonTimeObject[] arrayTimes)
    {
        return PerformWebMethodAction(
            () =>
            {
                TeamManager.SetBusinessTimes(nTeamID, arrayTimes);
                return true;
            },
            true,
            PermissionRequirements.EditTeams
        );
    }

    /// <summary>
    /// Returns the team's business times as an array inside the PageMethodResult.
    /// </summary>
    [ScriptMethod(UseHttpGet = false)]
    [WebMethod(EnableSession = true)]
    public static PageMethodResult GetBusinessTimes(int nTeamID)
    {
        return PerformWebMethodAction(
            () =>
            {
                var arrayTimes = TeamManager.GetBusinessTimes(nTeamID);
                return arrayTimes.ToArray();
            },
            true,
            PermissionRequirements.EditTeams
        );
    }

    #endregion OnCall Times Webservice methods

    /// <summary>
    /// Whenever the selection of the time zone changes first the internal time zone has to be adapted.
    /// Afterwards, the time table needs to re-load it's data with the new time zone
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void drpTimezone_SelectedIndexChanged(object sender, EventArgs e)
    {
        SelectedTimeZoneID = drpTimezone.SelectedValue;
        SetDialogHeadlines();
    }

    /// <summary>
    /// Gets or sets the ID of the selected time zone
    /// </summary>
    public static string SelectedTimeZoneID
    {
        get
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return null;
            return HttpContext.Current.Session["Teams.SelectedTimeZoneID"] as string;
        }

        set
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return;
            HttpContext.Current.Session["Teams.SelectedTimeZoneID"] = value;
        }
    }

    /// <summary>
    /// The saved team's zone. InitTimezones and SaveTeam set DateTimeManager.TimeZoneDisplay from
    /// it.
    /// </summary>
    public static string CurrentTimeZoneID
    {
        get
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return null;
            return HttpContext.Current.Session["Teams.CurrentTimeZoneID"] as string;
        }

        set
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return;
            HttpContext.Current.Session["Teams.CurrentTimeZoneID"] = value;
        }
    }

    /// <summary>
    /// Called with true from Page_Init and false from the Times tab. The dropdown is filled only on
    /// a first request, sorted by base UTC offset and then display name. Outside add and edit, both
    /// session zones are cleared.
    /// </summary>
    private void InitTimezones(bool bInit)
    {
        if (CurrentAction == StandardPageActions.edit || CurrentAction == StandardPageActions.add)
        {
            // Attach init data to timezone list
            if (bInit && !IsPostBack)
            {
                drpTimezone.Items.Clear();
                foreach (var timeZoneInfo in new List<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones()).OrderBy(t => t.BaseUtcOffset).ThenBy(t => t.DisplayName))
                {
                    drpTimezone.Items.Add(new ListItem(timeZoneInfo.DisplayName, timeZoneInfo.Id));
                }
            }

            // Falls back to the team's zone, or the default display zone when no team exists yet,
            // e.g. in add mode.
            if (CurrentTimeZoneID == null)
            {
                var team = ServiceTeamDataManager.GetServiceTeam(CurrentServiceTeamID);
                CurrentTimeZoneID = team?.TimeZoneID ?? DateTimeManager.DEFAULT_TIMEZONE_DISPLAY.Id;
            }

            DateTimeManager.TimeZoneDisplay = TimeZoneInfo.FindSystemTimeZoneById(CurrentTimeZoneID);

            if (!IsPostBack)
            {
                // On first load an existing dropdown choice wins; otherwise it starts at the
                // team's zone.
                if (SelectedTimeZoneID == null) SelectedTimeZoneID = CurrentTimeZoneID;
                drpTimezone.SelectedValue = SelectedTimeZoneID;
            }
        }
        else
        {
            SelectedTimeZoneID = null;
            CurrentTimeZoneID = null;
        }

    }

    /// <summary>
    /// Add and edit mode are both passed as true.
    /// </summary>
    protected override void UpdateTimeZoneInfo()
    {
        bool bNewOrEdit = CurrentAction == StandardPageActions.add || CurrentAction == StandardPageActions.edit;
        UpdateTimeZoneInfo(bNewOrEdit);
    }

    #endregion Tab OnCall Times

    /// <summary>
    /// The manager grid's own page index. TabSelector_OnCommand copies it into CurrentPageIndex
    /// when the tab opens.
    /// </summary>
    private int CurrentManagerPageIndex
    {
        get
        {
            return GetViewStateInt("ManagerPageIndex", 0);
        }
        set
        {
            ViewState.Add("ManagerPageIndex", value);
        }
    }

    private int CurrentMemberPageIndex
    {
        get
        {
            return GetViewStateInt("MemberPageIndex", 0);
        }
        set
        {
            ViewState.Add("MemberPageIndex", value);
        }
    }

    #region Manager & Member Tab

    /// <summary>
    /// A missing ViewState entry makes ToString throw, and the catch reports false, so the grid is
    /// bound on first use.
    /// </summary>
    private bool IsManagersBoundToView
    {
        get
        {
            try
            {
                bool bIsManagersBoundToView = false;
                bool.TryParse(ViewState["IsManagersBoundToView"].ToString(), out bIsManagersBoundToView);
                return bIsManagersBoundToView;
            }
            catch
            {
                return false;
            }
        }
        set
        {
            ViewState.Add("IsManagersBoundToView", value);
        }
    }

    private bool IsMembersBoundToView
    {
        get
        {
            try
            {
                bool bIsMembersBoundToView = false;
                bool.TryParse(ViewState["IsMembersBoundToView"].ToString(), out bIsMembersBoundToView);
                return bIsMembersBoundToView;
            }
            catch
            {
                return false;
            }
        }
        set
        {
            ViewState.Add("IsMembersBoundToView", value);
        }
    }

    /// <summary>
    /// Builds a new placeholder on every read, so adding it to a list never shares an instance.
    /// </summary>
    private ServiceTeamUser m_dummyProfile
    {
        get
        {
            var serviceTeamUser = new ServiceTeamUser();
            serviceTeamUser.ID = DUMMY_USER_ID;
            serviceTeamUser.FullName = "dummy";
            serviceTeamUser.HierarchyPosition = 0;
            serviceTeamUser.Options = 0;
            return serviceTeamUser;
        }
    }

    /// <summary>
    /// Moves the rotate checkbox up by 20px when the member grid shows a pager row.
    /// </summary>
    private void ChangePositionOfRotateMemberCheckbox()
    {
        if (MemberGridView.PageCount <= 1)
        {
            DivCheckboxRotateMembers.Style.Add(HtmlTextWriterStyle.MarginTop, "6px");
        }
        else
        {
            DivCheckboxRotateMembers.Style.Add(HtmlTextWriterStyle.MarginTop, "-20px");
        }
    }

    /// <summary>
    /// Binds the manager grid only when it is not yet bound. Otherwise it only merges the footer
    /// again, since the bound rows come back from ViewState.
    /// </summary>
    private void InitTabManager()
    {
        m_header.SetHeader(UserMessages.HEADER_TEXT_TEAMS_MANAGERS, PageHeaderInfoType.Info);
        SetActionBarForTeamEdit();

        if (!IsManagersBoundToView)
        {
            BindDataToManagerView();
        }
        else
        {
            InitFooter(ManagerGridView);
        }
    }

    /// <summary>
    /// The member grid is bound through its LinqDataSource. This only merges the footer when rows
    /// are already bound.
    /// </summary>
    private void InitTabMember()
    {
        m_header.SetHeader(UserMessages.HEADER_TEXT_TEAMS_MEMBERS, PageHeaderInfoType.Info);
        SetActionBarForTeamEdit();

        if (IsMembersBoundToView)
        {
            InitFooter(MemberGridView);
        }
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod]
    public static string[] GetCompletionList(string prefixText, int count, string contextKey)
    {
		// Runs inside PerformWebMethodAction and returns null when there is no result.
		var result = BasePageSlim.PerformWebMethodAction(() => OnGetCompletionList(prefixText, count, contextKey));
		if (result != null && result.Result != null)
		{
			return (string[])result.Result;
		}
		return null;
    }

    /// <summary>
    /// Suggests tag names used by teams or policies. For each, the higher of the edit and view
    /// scopes applies.
    /// </summary>
    public static string[] OnGetCompletionList(string prefixText, int count, string contextKey)
    {
        var currentUser = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo;
        var teamScope = RoleManager.GetHighestScope(RoleManager.GetPermissionScope(currentUser, PermissionTypes.EditTeam), RoleManager.GetPermissionScope(currentUser, PermissionTypes.ViewTeam));
        var policyScope = RoleManager.GetHighestScope(RoleManager.GetPermissionScope(currentUser, PermissionTypes.EditPolicy), RoleManager.GetPermissionScope(currentUser, PermissionTypes.ViewPolicy));
        return TagDataManager.GetTagNamesUsedInTeamsOrPolicies(currentUser.Id, teamScope, policyScope, currentUser.IsGlobalAdmin(), prefixText, count);
    }

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod]
    public static string[] GetUsernames(string prefixText, int count)
    {
	    var result = BasePageSlim.PerformWebMethodAction(() => OnGetUserNames(prefixText, count));
	    if (result != null && result.Result != null)
	    {
		    return (string[])result.Result;
	    }
	    return null;
    }

    /// <summary>
    /// A static page method, so the page, tab, team ID and tenants all come from HttpContext and
    /// Session.
    /// </summary>
    public static string[] OnGetUserNames(string prefixText, int count)
    {
        var page = HttpContext.Current.Handler as ServiceTeams;
        if (page == null) return null;

        // Results are cached for 150 milliseconds (TimeSpan days 0, hours 0, minutes 0, seconds 0,
        // milliseconds 150), keyed only by the prefix, which absorbs quick repeated keystrokes.
        var userNames = SessionCache.Get(prefixText) as string[];
        if (userNames != null) return userNames;

        var userType = TeamUserTypes.Member;
        if (TabViewActiveIndex == (int)TabViewIndex.Managers)
        {
            userType = TeamUserTypes.Manager;
        }

        var currentUser = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current.UserInfo;
        bool isGlobalAdmin = currentUser.IsGlobalAdmin();
        var permissionScope = isGlobalAdmin ? ScopeTypes.System : ScopeTypes.Tenant;
        var tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(page.Session, EntityTypes.Team)?.ToArray();
        var bAll = tenantIDs == null || !tenantIDs.Any();
        // Reads the session copy that the CurrentServiceTeamID property writes, or NO_TEAM_ID when
        // there is none.
        var teamID = (HttpContext.Current.Session != null ? HttpContext.Current.Session["Teams.CurrentServiceTeamID"] as int? : null) ?? NO_TEAM_ID;

        userNames = isGlobalAdmin
            ? ServiceTeamDataManager.GetAvailableUserNames(currentUser.Id, permissionScope, teamID, userType, prefixText, count).ToArray()
            : ServiceTeamDataManager.GetAvailableUserNames(currentUser.Id, permissionScope, teamID, userType, tenantIDs, bAll, prefixText, count).ToArray();

        SessionCache.Add(prefixText, userNames, new TimeSpan(0, 0, 0, 0, 150));
        return userNames;
    }

	/*---------------------------*/
	/*--- Manager/Member View ---*/
	/*---------------------------*/
	private void BindDataToManagerView()
	{
		var curerntUser = MMIdentity.UserInfo;
		var list = ServiceTeamDataManager.GetTeamManagers(curerntUser.Id, curerntUser.IsGlobalAdmin(), CurrentServiceTeamID);

		m_numberOfManagers = list.Count;
		bool usingDummyRow = false;

		ManagerGridView.DataSource = list;

		ManagerGridView.AllowPaging = false;
		ManagerGridView.DataBind();

		if (ManagerGridView.DataSource == null || ManagerGridView.Rows.Count == 0)
		{
			list.Add(m_dummyProfile);
			usingDummyRow = true;
		}

		ManagerGridView.AllowPaging = false;
		ManagerGridView.DataBind();
		if (usingDummyRow)
		{
			ManagerGridView.Rows[0].Visible = false;
		}

		ManagerGridView.PageIndex = CurrentManagerPageIndex;

		IsManagersBoundToView = true;
		InitFooter(ManagerGridView);
	}

	public void ManagerGridView_OnRowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.DataRow)
		{
			var serviceTeamUser = e.Row.DataItem as ServiceTeamUser;
			if (serviceTeamUser != null)
			{
				var ddlManagerSorter = e.Row.Cells[0].FindControl("ddlManagerSorter") as DropDownList;
				for (var i = 0; i < m_numberOfManagers; i++)
				{
					ddlManagerSorter.Items.Add((i + 1).ToString());
				}
				// The dropdown shows a 1-based position. For example, row 2 on page 0 selects
				// index 2, shown as "3".
				ddlManagerSorter.SelectedIndex = e.Row.RowIndex + 10 * CurrentPageIndex;

				UpdateMemberFullNameControl(e.Row);
				if (!string.IsNullOrWhiteSpace(serviceTeamUser.Mobile))
				{
					e.Row.Cells[2].Text = serviceTeamUser.Mobile.GetDisplayText();
				}
				if (!string.IsNullOrWhiteSpace(serviceTeamUser.Email))
				{
					e.Row.Cells[3].Text = serviceTeamUser.Email.GetDisplayText();
				}
			}
		}
	}

	/// <summary>
	/// Skips the placeholder row. The dropdown position is offset by the page size; for example, 10
	/// rows per page, page 1, row 0 selects index 10, shown as "11". Footer rows are merged here
	/// too.
	/// </summary>
	public void MemberGridView_OnRowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.DataRow)
		{
			var serviceTeamUser = e.Row.DataItem as ServiceTeamUser;
			if (serviceTeamUser != null && serviceTeamUser.ID != DUMMY_USER_ID)
			{
				var ddlMemberSorter = e.Row.Cells[0].FindControl("ddlMemberSorter") as DropDownList;
				for (var i = 0; i < m_numberOfMembers; i++)
				{
					ddlMemberSorter.Items.Add((i + 1).ToString());
				}
				ddlMemberSorter.SelectedIndex = e.Row.RowIndex + m_titleMembers.NumRecordsPerPage * CurrentPageIndex;

				// If the team is AD team the AD member can't be deleted
				if (serviceTeamUser.IsADTeamMember)
				{
					// Members synced from AD cannot be removed here. The delete button in column 4
					// is disabled and shows a greyed icon.
					var deleteButton = e.Row.Cells[4].Controls[0] as ImageButton;
					deleteButton.Enabled = false;
					deleteButton.ImageUrl = "~/images/delete2_disabled.png";
				}

				UpdateMemberFullNameControl(e.Row);
				if (!string.IsNullOrWhiteSpace(serviceTeamUser.Mobile))
				{
					e.Row.Cells[2].Text = serviceTeamUser.Mobile.GetDisplayText();
				}
				if (!string.IsNullOrWhiteSpace(serviceTeamUser.Email))
				{
					e.Row.Cells[3].Text = serviceTeamUser.Email.GetDisplayText();
				}
			}
		}
		else if (e.Row.RowType == DataControlRowType.Footer)
		{
			InitFooter(MemberGridView);
		}
	}

	/// <summary>
	/// Replaces the hyperlink in column 1 with a status dot plus either plain text or a link to the
	/// user. Class "inactive" means the profile is inactive, "orangeCross" active but offline, and
	/// "active" otherwise. The link carries referstate so the user page can return here.
	/// </summary>
	private void UpdateMemberFullNameControl(GridViewRow dataRow)
	{
		if (dataRow.RowType != DataControlRowType.DataRow) { return; }
		var serviceTeamUser = dataRow.DataItem as ServiceTeamUser;
		if (serviceTeamUser == null || serviceTeamUser.ID == DUMMY_USER_ID) { return; }

		bool canShowEditLink = RoleManager.HasEditUserPermissions(MMIdentity.UserInfo, serviceTeamUser.ProfileID);
		string activityStateClass = serviceTeamUser.IsActive ? ((serviceTeamUser.UserStatus == UserStatus.Offline) ? "orangeCross" : "active") : "inactive";

		var linkToFullnameControl = dataRow.Cells[1].Controls[0] as HyperLink;
		dataRow.Cells[1].Controls.RemoveAt(0);
		dataRow.Cells[1].Controls.Add(new Panel { CssClass = "gridActivityIndicator icon8 " + activityStateClass });
		if (!canShowEditLink)
		{
			dataRow.Cells[1].Controls.Add(linkToFullnameControl.Text.GetDisplayTextAsControl());
		}
		else
		{
			linkToFullnameControl.NavigateUrl = string.Format("~/pages/Users.aspx?action=edit&id={0}&searchText=1&{1}={2}", serviceTeamUser.ProfileID, RequestParam.ReqParams.referstate, StateID);
			dataRow.Cells[1].Controls.Add(linkToFullnameControl.GetDisplayHyperlink());
		}
	}

	/// <summary>
	/// Positions are 1-based and absolute. For example, row 3 on page 1 with 10 per page gives 3 +
	/// 1 + 10 = 14. The change is stored by team name, then the grid rebinds.
	/// </summary>
	public void ddlMemberSorter_SelectedIndexChanged(object sender, EventArgs e)
	{
		var dropDwonSender = sender as DropDownList;
		int prevIndex = (dropDwonSender.NamingContainer as GridViewRow).RowIndex + 1 + m_titleMembers.NumRecordsPerPage * CurrentPageIndex;
		int newIndex = dropDwonSender.SelectedIndex + 1;
		ServiceTeamDataManager.ChangeMembersHierarchyPosition(CurrentServiceTeamName, prevIndex, newIndex);

		MemberGridView.DataBind();
	}

	public void ddlManagerSorter_SelectedIndexChanged(object sender, EventArgs e)
	{
		var dropDwonSender = sender as DropDownList;
		// Uses a fixed 10 rows per page, matching ManagerGridView_OnRowDataBound.
		int prevIndex = (dropDwonSender.NamingContainer as GridViewRow).RowIndex + 1 + 10 * CurrentPageIndex;
		int newIndex = dropDwonSender.SelectedIndex + 1;
		ServiceTeamDataManager.ChangeManagerHierarchyPosition(CurrentServiceTeamName, prevIndex, newIndex);

		BindDataToManagerView();
	}

	/*---------------------------*/
	/*---- Delete row        ----*/
	/*---------------------------*/
	private void DeleteEntryFromManagerView(int rowIndex)
	{
		// The data key is the membership ID. The user is read before deleting so the code can tell
		// afterwards whether the current user removed themselves.
		var key = Convert.ToInt32(ManagerGridView.DataKeys[rowIndex].Value);

		var user = ServiceTeamDataManager.GetTeamMemberByMembershipId(key);
		ServiceTeamDataManager.DeleteUserFromServiceTeam(key);

		// A user with EditTeam who removes their own manager entry is sent back to the overview.
		if (user != null && user.ProfileID == MMIdentity.ID && ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditTeam, RoleManager.ANY_POSITIVE_SCOPE))
		{
			UrlManager.Redirect("ServiceTeams.aspx");
		}

		BindDataToManagerView();
	}

	private void DeleteEntryFromMemberView(int rowIndex)
	{
		var key = Convert.ToInt32(MemberGridView.DataKeys[rowIndex].Value);

		ServiceTeamDataManager.DeleteUserFromServiceTeam(key);
	}

	/*---------------------------*/
	/*---- Add User          ----*/
	/*---------------------------*/
	private void AddUserToTeam()
	{
		var type = (TabViewActiveIndexPage == (int)TabViewIndex.Managers ? TeamUserTypes.Manager : TeamUserTypes.Member);
		var grid = (TabViewActiveIndexPage == (int)TabViewIndex.Managers ? ManagerGridView : MemberGridView);
		var userNameControl = grid.FooterRow.FindControl("AddNameTextbox") as TextBox;
		if (userNameControl == null || string.IsNullOrEmpty(userNameControl.Text)) { return; }
		var userName = userNameControl.Text.Trim();

		var profile = ProfileDataManager.GetProfileByFullname(userName);
		if (profile == null)
		{
			m_header.SetHeader(string.Format(UserMessages.ERROR_USERNAME_NOT_FOUND, userName), PageHeaderInfoType.Error);
			return;
		}

		var currentUser = MMIdentity.UserInfo;
		var isGlobalAdmin = currentUser.IsGlobalAdmin();
		var permissionScope = isGlobalAdmin ? ScopeTypes.System : ScopeTypes.Tenant;
		var tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(Session, EntityTypes.Team)?.ToArray();
		var bAll = tenantIDs == null || !tenantIDs.Any();

		if ((isGlobalAdmin && !ServiceTeamDataManager.IsUserAvailableFor(currentUser.Id, permissionScope, profile.ID, CurrentServiceTeamID))
			||
			(!isGlobalAdmin && !ServiceTeamDataManager.IsUserAvailableFor(currentUser.Id, permissionScope, profile.ID, CurrentServiceTeamID, tenantIDs, bAll)))
		{
			m_header.SetHeader(string.Format(UserMessages.ERROR_USERNAME_NOT_FOUND, userName), PageHeaderInfoType.Error);
			return;
		}

		if (IsAlreadyTeamMember(profile.ID, userName, type)) return;

		try
		{
			ServiceTeamDataManager.AddUserToServiceTeam(CurrentServiceTeamID, type, profile.ID);
		}
		catch (ArgumentException exc)
		{
			// An ArgumentException from the add is stored in Session as the next page message, not
			// shown at once.
			SaveMessageInSession(exc.Message, PageHeaderInfoType.Error);
		}

		if (type == TeamUserTypes.Manager) { BindDataToManagerView(); }
		Page_Load(grid, null);
	}

	/// <summary>
	/// The manager grid is always rebound, the member grid only while the Members tab is open.
	/// </summary>
	public void AddUser_OnTextChanged(object sender, EventArgs e)
	{
		AddUserToTeam();
		BindDataToManagerView();
		if (TabViewActiveIndexPage == (int)TabViewIndex.Members) { MemberGridView.DataBind(); }
	}

	/// <summary>
	/// Writes the rotation flag to the database at once, without Save. SaveTeamToDatatabase also
	/// writes the flag from the checkbox on the next save.
	/// </summary>
	protected void CheckboxRotateMembers_OnClick(object sender, EventArgs e)
	{
		var key = CurrentServiceTeamID;
		if (CheckboxRotateMembers.Checked)
		{
			ServiceTeamDataManager.SetServiceTeamOptions(key, TeamOptions.RotateMemberOrderOnEscalation);
		}
		else
		{
			ServiceTeamDataManager.RemoveServiceTeamOptions(key, TeamOptions.RotateMemberOrderOnEscalation);
		}

		BindDataToManagerView();
	}

	/// <summary>
	/// Only the given role is checked, so a user who is a manager can still be added as a member.
	/// On a match the header names the user and the team.
	/// </summary>
	public bool IsAlreadyTeamMember(int nProfileId, string strUserName, TeamUserTypes userType)
	{
		var isAlreadyTeamManger = false;
		switch (userType)
		{
			case TeamUserTypes.Member:
				isAlreadyTeamManger = ServiceTeamDataManager.IsTeamMember(CurrentServiceTeamID, nProfileId);
				break;
			case TeamUserTypes.Manager:
				isAlreadyTeamManger = ServiceTeamDataManager.IsTeamManager(CurrentServiceTeamID, nProfileId);
				break;
		}
		if (!isAlreadyTeamManger) return false;

		m_header.SetHeader(userType == TeamUserTypes.Manager ?
							string.Format(UserMessages.ERROR_USERNAME_MANAGER_EXISTS_IN_TEAM, strUserName, CurrentServiceTeamName)
							: string.Format(UserMessages.ERROR_USERNAME_MEMBER_EXISTS_IN_TEAM, strUserName, CurrentServiceTeamName), PageHeaderInfoType.Error);
		return true;
	}

	#region FacedGridView Members

	protected void m_titleMembers_NumRecordsPerPageChanged(object sender, EventArgs e)
	{
        // Both page indexes go back to 0 so the new page size starts at the first page.
        CurrentMemberPageIndex = CurrentPageIndex = 0;
        m_titleMembers.OnChangeNumberOfRecords(MemberGridView, m_listMembers);
	}

	/// <summary>
	/// Ignores callers other than the LinqDataSourceView. It loads only the requested slice of
	/// members; an empty team gets the placeholder and a total of 1, so no pager shows. The real
	/// count is still passed to the title's paging text.
	/// </summary>
	protected void m_dataSourceMembers_Selecting(object sender, LinqDataSourceSelectEventArgs e)
	{
	    var currentUser = MMIdentity.UserInfo;

        if (!(sender is LinqDataSourceView)) return;

        m_bUsingDummyRow = false;

		m_numberOfMembers = ServiceTeamDataManager.GetTeamMembersCount(currentUser.Id, currentUser.IsGlobalAdmin(), CurrentServiceTeamID);
        var listMembers = ServiceTeamDataManager.GetTeamMembers(MMIdentity.ID, MMIdentity.IsGlobalAdmin, CurrentServiceTeamID, e.Arguments.StartRowIndex, e.Arguments.MaximumRows);
        m_listMembers = listMembers;
        if (listMembers.Count == 0)
        {
            m_bUsingDummyRow = true;
            listMembers.Add(m_dummyProfile);
        }
        e.Result = listMembers;
        e.Arguments.TotalRowCount = m_bUsingDummyRow ? 1 : m_numberOfMembers;

        m_titleMembers.UpdatePagingInformation(m_numberOfMembers, MemberGridView.PageIndex);
	}

	/// <summary>
	/// Hides the placeholder if rows already exist. MemberGridView_DataBound hides it again once
	/// binding is complete.
	/// </summary>
	protected void m_dataSourceMembers_Selected(object sender, LinqDataSourceStatusEventArgs e)
	{
		if (m_bUsingDummyRow && MemberGridView.Rows.Count > 0)
		{
			MemberGridView.Rows[0].Visible = false;
		}
	}

	/// <summary>
	/// Marks the members as bound, hides the placeholder, merges the footer and moves the rotate
	/// checkbox to fit the pager.
	/// </summary>
	protected void MemberGridView_DataBound(object sender, EventArgs e)
	{
		IsMembersBoundToView = true;

		if (m_bUsingDummyRow && MemberGridView.Rows.Count > 0)
		{
            MemberGridView.Rows[0].Visible = false;
		}

		InitFooter(MemberGridView);
		ChangePositionOfRotateMemberCheckbox();
	}

	#endregion FacedGridView Members

	#endregion Manager & Member Tab

	#region Permissions

	/// <summary>
	/// Opening this page needs ViewTeam at any positive scope. Add and edit are checked again in
	/// Page_Load.
	/// </summary>
	protected override PermissionRequirement[] RequiredPermissions
	{
		get
		{
			return new[]
                   	{
                   		new PermissionRequirement
                   			{
                   				Type = PermissionTypes.ViewTeam,
                   				Scope = RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE
                   			}
                   	};
		}
	}

	#endregion Permissions

	/// <summary>
	/// Computed in Page_Init on first load. The not-found paths redirect here.
	/// </summary>
	protected string Referrer
	{
		get { return ViewState["Referrer"] as string; }
		set { ViewState["Referrer"] = value; }
	}

	/// <summary>
	/// Computed once per request from the current URL.
	/// </summary>
	protected string StateID
	{
		get
		{
			if (string.IsNullOrEmpty(m_stateID))
			{
				m_stateID = PageState.GetStateID(Request.Url);
			}
			return m_stateID;
		}
	}

	/// <summary>
	/// Counts teams matching the search text and selected tag, or 0 without a ViewTeam scope. It is
	/// cached until OnSelecting or Overview_TagSelected changes the cache.
	/// </summary>
	protected int RowCount
	{
		get
		{
			if (!m_iRowCount.HasValue)
			{
				var permission = RoleManager.GetPermissionScope(MMIdentity.UserInfo, PermissionTypes.ViewTeam);
				m_iRowCount = permission.HasValue ? ServiceTeamDataManager.GetTeamsCount(MMIdentity.ID, permission.Value, MMIdentity.IsGlobalAdmin, SearchFilterText, m_titleOverview.SelectedTag) : 0;
			}
			return m_iRowCount.Value;
		}
	}

	/// <summary>
	/// Follows the action query parameter alone, not ViewState. Add and edit show the tab view;
	/// anything else shows the overview.
	/// </summary>
	private MainViewIndex CurrentView
	{
		get
		{
			switch (CurrentAction)
			{
				case StandardPageActions.edit:
				case StandardPageActions.add:
					return MainViewIndex.Tabview;
				default:
					return MainViewIndex.Overview;
			}
		}
	}

	private int MainViewActiveIndex
	{
		get { return GetViewStateInt("MainActiveView", 0); }
		set { ViewState.Add("MainActiveView", value); }
	}

	/// <summary>
	/// Shared page index used in the manager and member row-position arithmetic.
	/// </summary>
	private int CurrentPageIndex
	{
		get { return GetViewStateInt("PageIndex", 0); }
		set { ViewState.Add("PageIndex", value); }
	}

	/// <summary>
	/// Kept in Session so the overview page survives the round trip through edit mode.
	/// </summary>
	private int CurrentOverviewPageIndex
	{
		get
		{
			int nOverviewPageIndex = 0;

			if (Session["ServiceTeams.PageIndex"] != null)
			{
				int.TryParse(Session["ServiceTeams.PageIndex"].ToString(), out nOverviewPageIndex);
			}
			return nOverviewPageIndex;
		}
		set { Session["ServiceTeams.PageIndex"] = value; }
	}

	public string SearchFilterText
	{
        get
        {
            if (Session["SearchFilterText"] != null)
            {
                return Session["SearchFilterText"].ToString();
            }
            return string.Empty;
        }
        set
        {
            Session["SearchFilterText"] = value;
        }
	}

    /// <summary>
    /// Shared by the overview tag filter, the add-mode tag prefill and the feeds tab's button
    /// choice.
    /// </summary>
    private string SelectedTag
    {
        get { return Session["ServiceTeams.SelectedTag"] as string; }
        set { Session["ServiceTeams.SelectedTag"] = value; }
    }

	//check in page init wether the current user has permissions, otherwisw call redirct for insufficient permissions
	protected override void Page_Load(object sender, EventArgs e)
	{
		// Handlers call Page_Load again with null arguments, so this method has to cope with
		// several runs in one request.
		base.Page_Load(sender, e);

		if (CurrentAction == StandardPageActions.add)
		{
			if (!ValidatePermission(MMIdentity.UserInfo, PermissionTypes.CreateTeam, RoleManager.ANY_POSITIVE_SCOPE))
			{
				RedirectForInsufficientPermissions();
			}

			MainViewActiveIndex = (int)MainViewIndex.Tabview;

			// Only initialize CurrentServiceTeamID if IsTeamSaved=false
			// Otherwise the team was already added to the DB and has a valid ID
			// -> now further data can be added according to the subscription method
			if (!IsTeamSaved)
				CurrentServiceTeamID = NO_TEAM_ID;
		}
		else if (CurrentAction == StandardPageActions.edit)
		{
			MainViewActiveIndex = (int)MainViewIndex.Tabview;
			// In edit mode the teamid request parameter replaces the stored ID on every load.
			var curID = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.teamid);
			CurrentServiceTeamID = curID;
		}
		// Every load of a stored team checks it still exists and that the user may edit it, then
		// loads its plan and business hours fresh.
		if (CurrentServiceTeamID != NO_TEAM_ID)
		{
			if (!ServiceTeamDataManager.CheckTeamExists(CurrentServiceTeamID))
			{
				SaveMessageInSession(Resources.StringTable.ERROR_TEAM_NOT_FOUND, PageHeaderInfoType.Error);
				UrlManager.Redirect(Referrer, false);
				return;
			}

			if (!RoleManager.HasEditTeamPermissions(MMIdentity.UserInfo, CurrentServiceTeamID))
			{
				RedirectForInsufficientPermissions();
			}

			CurrentOnCallPlan = OnCallManager.GetPlan(CurrentServiceTeamID, MMIdentity.ID);
			CurrentBusinessHours = TeamManager.GetBusinessTimes(CurrentServiceTeamID);
		}

		// The MultiView follows MainViewActiveIndex, which add and edit mode set to the tab view
		// above.
		MainMultiView.ActiveViewIndex = MainViewActiveIndex;

		switch (MainMultiView.ActiveViewIndex)
		{
			case (int)MainViewIndex.Overview:
				InitOverview();
				break;
			case (int)MainViewIndex.Tabview:
				InitTabbedPage();
				break;
		}
	}

	/// <summary>
	/// In edit mode it stores a message and redirects to the overview before the base handling
	/// runs.
	/// </summary>
	protected override void RedirectForInsufficientPermissions()
	{
		if (CurrentAction == StandardPageActions.edit)
		{
			SaveMessageInSession(Resources.StringTable.TEAMS_DETAILS_ERROR_PERMISSION, PageHeaderInfoType.Error);
			OnBackClicked();
		}

		base.RedirectForInsufficientPermissions();
	}


    //Loads the correct page layout in the header based on the current user permissions and the page mode: mobile, browser
	protected override void Page_Init(object sender, EventArgs e)
	{
        // Public address items are created before the posted state is applied, so selections
        // survive postbacks.
        base.Page_Init(sender, e);

        InitPublicAddresses();
        

		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/watermarkExtender" + JS));
		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/popupControl" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/jquery/jquery.timehelper" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/calendarYearControl" + JS));

        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/dialogs/OnCallTimes" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/dialogs/TeamBusinessHours" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/dialogs/OnCallHolidays" + JS));
        m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/ownershipTable" + JS));

		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/controls/controls" + JS));
		
		
		
		
        // Each title control sets the page size of its grid before any data binding happens.
        m_titleFeeds.SetPageSize(m_gridFeeds);
		m_titleOverview.SetPageSize(OverviewGridView);
		m_titleMembers.SetPageSize(MemberGridView);

        bool isNonGeneralTabSelected = false;
		InitActionBar(CurrentView);

		if(!IsPostBack)
		{
			if (IsMessageInSession())
			{
				string strInfoMessage = null;
				PageHeaderInfoType infoType = PageHeaderInfoType.None;
				GetMessageFromSession(ref strInfoMessage, ref infoType);
				m_header.SetHeader(strInfoMessage, infoType);
			}

			// Cleared on first load and restored below from page state when one exists.
			CurrentServiceTeamID = NO_TEAM_ID;

			string strReferrer = "ServiceTeams.aspx";
			Uri refUri = Request.UrlReferrer;
			// The referrer is the last path segment unless it is the login page. For example,
			// "/pages/Policies.aspx?x=1" has the segments "/", "pages/", "Policies.aspx", giving
			// "Policies.aspx". A referstateposition parameter is added back as stateposition.
			if (refUri != null &&
				refUri.Segments != null &&
				refUri.Segments.Length > 0)
			{
				string strSegment = refUri.Segments[refUri.Segments.Length - 1];
				if (strSegment.IndexOf("login.aspx", StringComparison.InvariantCultureIgnoreCase) == -1)
				{
					// Last Segment is not the login URL -> use it as referrer!
					strReferrer = strSegment;
                    int iStatePosition = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.referstateposition);
					if (iStatePosition >= 0)
					{
                        strReferrer = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.stateposition, iStatePosition.ToString(), strReferrer);
					}
				}
			}

			Referrer = strReferrer;

			// && binds tighter than ||, so state is reset when the user came from another page
			// without a state parameter, or when reset=1 is present.
			if (!strReferrer.Equals("ServiceTeams.aspx") && Request.QueryString["state"] == null
                || Request.QueryString["reset"] == "1")
			{
				CurrentOverviewPageIndex = 0;
				CurrentServiceTeamID = NO_TEAM_ID;
				CurrentServiceTeamName = null;
				SearchFilterText = string.Empty;
			}

            // Returning from another page restores the team, tab and grid page. An ID combined
            // with a non-General tab triggers InitTabGeneral at the end of this method.
            PageState pageState = PageState.GetInitPageState();
			if (pageState != null && pageState.TabIndex != null)
			{
				if (pageState.RecordID != null)
				{
					CurrentServiceTeamID = (int)pageState.RecordID;
					isNonGeneralTabSelected = (pageState.TabIndex.Value != (int)TabViewIndex.General);
				}

				MainViewActiveIndex = (int)MainViewIndex.Tabview;
				// TabViewActiveIndexPage is assigned afterwards and replaces the session entry
				// with its string form, which both getters parse.
				TabViewActiveIndex = pageState.TabIndex.Value;
				TabViewActiveIndexPage = pageState.TabIndex.Value;
				if (pageState.TabIndex.Value == (int)TabViewIndex.Managers)
				{
					CurrentManagerPageIndex = pageState.PagingIndex;
					ManagerGridView.PageIndex = pageState.PagingIndex;
				}
				else if (pageState.TabIndex.Value == (int)TabViewIndex.Members)
				{
					CurrentMemberPageIndex = pageState.PagingIndex;
					MemberGridView.PageIndex = pageState.PagingIndex;
				}
				
			}

			if (CurrentServiceTeamID > 0)
			{
				ServiceTeam currentTeam = ServiceTeamDataManager.GetServiceTeam(CurrentServiceTeamID, false);
				// The rotate checkbox is set from the stored options only on first load; on
				// postbacks it keeps its posted state.
				CheckboxRotateMembers.Checked = (currentTeam != null) && ((currentTeam.Options & (int)TeamOptions.RotateMemberOrderOnEscalation) > 0);
			}
		}


		InitTimezones(true);

        if (CurrentAction == StandardPageActions.edit)
        {
            InitTenants(CurrentServiceTeamID);
        }
        else if (CurrentAction == StandardPageActions.add)
        {
            InitTenants(null);
        }

        // Saving from any tab reads the General controls. When a non-General tab is restored, they
        // are filled here so a save does not write empty values.
        if (isNonGeneralTabSelected == true)
        {
            InitTabGeneral();
        }
	}

	/// <summary>
	/// While a team is open, the page state is recorded so other pages can return to the same team,
	/// tab and grid page. The hidden fields and dialog headlines are refreshed too.
	/// </summary>
	protected override void Page_PreRender(object sender, EventArgs e)
	{
		base.Page_PreRender(sender, e);

		if (CurrentServiceTeamID != NO_TEAM_ID)
		{
            PageState.SetPageState(new PageState
                                       {
                                           PageURL = Request.Url.AbsolutePath.ToString(),
                                           Tag = m_titleOverview.SelectedTag,
                                           RecordID = CurrentServiceTeamID,
                                           GotoPageAppendix = "&action=edit",
                                           TabIndex = TabViewActiveIndexPage,
                                           PagingIndex = TabViewActiveIndex == (int)TabViewIndex.Managers ? CurrentManagerPageIndex : CurrentMemberPageIndex
                                       }
                );

            SetHiddenfieldsAndDialogHeadlines();
		}

        // m_iRowCount is a nullable int. When the overview was never counted in this request, null
        // == 0 is false and the hint stays hidden.
        if (CurrentView == MainViewIndex.Overview && string.IsNullOrEmpty(SearchFilterText) && (m_iRowCount == 0 && !DivSearchPanel.Visible))
        {
            m_divOverviewContentNone.Visible = true;
        }

		UpdateActionBar();

		if (CurrentView == MainViewIndex.Tabview)
		{
		    // The tab captions show the current counts, so they reflect adds and removals made
		    // earlier in the postback.
		    TabSelectorManager.Text = string.Format(Resources.StringTable.TAB_HEADER_ESCALATION_MANAGERS,
						   ServiceTeamDataManager.GetTeamManagersCount(MMIdentity.UserInfo.Id, MMIdentity.UserInfo.IsGlobalAdmin(), CurrentServiceTeamID));
		    TabSelectorMember.Text = string.Format(Resources.StringTable.TAB_HEADER_ESCALATION_MEMBERS,
						   ServiceTeamDataManager.GetTeamMembersCount(MMIdentity.UserInfo.Id, MMIdentity.UserInfo.IsGlobalAdmin(), CurrentServiceTeamID));

            // The tenant-change warning appears only for teams that already existed. The IsNewTeam
            // check keeps it away right after an insert.
            if (TenantSelectionManager.BufferSelectedTenantIDs(Session, m_pcTenants, EntityTypes.Team) &&
                (CurrentAction == StandardPageActions.edit || (IsTeamSaved && !IsNewTeam)))
            {
                if (Page.IsValid) m_header.SetHeader(UserMessages.WARNING_TEAM_TENANTS_CHANGED, HeaderTypes.Warning);
            }
		}
	}

	private void AddAvailableMembersToOverview(TableCell tableCell, ServiceTeamViewInfo serviceTeam)
	{
		// Shows available against total members, in red when none are available.
		tableCell.Text = string.Format(StringTable.GROUP_AVAILABLE_MEMBERS_COUNT, serviceTeam.AvailableMembers,
									   serviceTeam.TotalMembers);
		if (serviceTeam.AvailableMembers == 0)
		{
			tableCell.Style.Add(HtmlTextWriterStyle.Color, "#ff0000");
		}
	}

	/// <summary>
	/// The grid shows a pager when there are more teams than one page holds. For example, 25 teams
	/// with a page size of 10 give a -28px offset; 8 teams give 6px.
	/// </summary>
	private void ChangePositionOfSelectAllCheckbox()
	{
		if (RowCount <= OverviewGridView.PageSize)
		{
			DivCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "6px");
		}
		else
		{
			DivCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "-28px");
		}
	}

	#region Service Teams Overview

	/// <summary>
	/// Sets the action bar from the user's permissions. An empty result shows the "add a team" hint
	/// only on first load without a search, so an empty search still shows the grid. The selected
	/// time zone is cleared, the search text and page are restored on first load, and any session
	/// message is shown.
	/// </summary>
	private void InitOverview()
	{
		var listButtons = new List<ActionBarButtons>() { ActionBarButtons.Refresh };

        if (ValidatePermissions(MMIdentity.UserInfo, new[]
            {
                new PermissionRequirement { Type = PermissionTypes.CreateTeam, Scope = RoleManager.ANY_POSITIVE_SCOPE },
                new PermissionRequirement { Type = PermissionTypes.ViewTeam, Scope = RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE },
                new PermissionRequirement { Type = PermissionTypes.EditTeam, Scope = RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE }
            }))
        {
            listButtons.Add(ActionBarButtons.Add);
        }
		if (RowCount == 0)
		{
            if (string.IsNullOrEmpty(SearchFilterText) && !IsPostBack)
            {
                m_header.SetHeader(
                    string.Format(UserMessages.HEADER_TEXT_EMPTY_TABLE_ADD,
                                    StringTable.TABLE_TITLE_TEAM_OVERVIEW), PageHeaderInfoType.Info);
                DivSearchPanel.Visible = false;
                OverviewGridView.Visible = false;
            }
            DivCheckboxSelectAll.Visible = false;
			SetActionBar(listButtons, true);
			return;
		}
		
        if (ValidatePermission(MMIdentity.UserInfo, PermissionTypes.EditTeam, RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE | RoleManager.ANY_POSITIVE_SCOPE))
        {
            listButtons.Add(ActionBarButtons.Delete);
        }

        DivSearchPanel.Visible = true;
		OverviewGridView.Visible = true;
		DivCheckboxSelectAll.Visible = true;

        SetActionBar(listButtons, true);

        SelectedTimeZoneID = null;

		if (!IsPostBack)
		{
		    SearchPanelContainer.SearchPanel.SearchText = SearchFilterText;
            CurrentPageIndex = CurrentOverviewPageIndex;
			OverviewGridView.PageIndex = CurrentOverviewPageIndex;
			BindDataToOverview();
		}


		string strStatusMessage = string.Empty;
		var statusType = PageHeaderInfoType.None;

		GetMessageFromSession(ref strStatusMessage, ref statusType);
		if (!string.IsNullOrEmpty(strStatusMessage) && (statusType != PageHeaderInfoType.None))
		{
			m_header.SetHeader(strStatusMessage, statusType);
		}
	}

    /// <summary>
    /// Resets the cached count and goes back to the first page so the pager matches the filtered
    /// result.
    /// </summary>
    protected void Overview_TagSelected(string selectTag)
    {
        m_iRowCount = null;
        SelectedTag = selectTag;
        CurrentPageIndex = OverviewGridView.PageIndex = 0;
        OverviewGridView.DataBind();
    }

    /// <summary>
    /// Ignores callers other than the LinqDataSourceView. It loads the tag list, total count and
    /// requested slice with the same filters and wraps each team in a ServiceTeamViewInfo. The
    /// count is cached so linqDS_Selected reads the fresh value.
    /// </summary>
    protected void OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
    {
        var currentUserInfo = MMIdentity.UserInfo;
        if (!(sender is LinqDataSourceView)) return;

        var startRowIndex = new int?(e.Arguments.StartRowIndex);
        var maximumRows = new int?(e.Arguments.MaximumRows);
        var permission = RoleManager.GetPermissionScope(currentUserInfo, PermissionTypes.ViewTeam);
        var isGlobalAdmin = MMIdentity.IsGlobalAdmin;

        var listTags = permission.HasValue ? ServiceTeamDataManager.GetServiceTeamTagNames(currentUserInfo.Id, permission.Value, isGlobalAdmin) : new string[0];
        m_titleOverview.TagList = listTags;
        m_titleOverview.DataBind();

        var count = permission.HasValue ? ServiceTeamDataManager.GetTeamsCount(currentUserInfo.Id, permission.Value, isGlobalAdmin, SearchFilterText, m_titleOverview.SelectedTag) : 0;

        e.Result = (m_listTeams = (permission.HasValue
                                       ? ServiceTeamDataManager.GetTeams(currentUserInfo.Id, permission.Value, isGlobalAdmin, SearchFilterText, m_titleOverview.SelectedTag,
                                                                         startRowIndex, maximumRows, true)
                                       : new List<ServiceTeam>()).Select(t => new ServiceTeamViewInfo(MMIdentity.UserInfo, t)).ToList());
        m_iRowCount = count;
        e.Arguments.TotalRowCount = count;
    }

	/// <summary>
	/// Binds, then adjusts the select-all checkbox to whether a pager shows.
	/// </summary>
	private void BindDataToOverview()
	{
		OverviewGridView.DataBind();
		ChangePositionOfSelectAllCheckbox();
	}

	/// <summary>
	/// Overview rows are deleted through the action bar; this only handles the manager and member
	/// grids, then redraws with Page_Load.
	/// </summary>
	protected void GridView_OnRowDeleting(object sender, GridViewDeleteEventArgs e)
	{
		if (sender is GridView)
		{
			if ((sender as GridView).ID.Equals(ManagerGridView.ID))
			{
                DeleteEntryFromManagerView(e.RowIndex);
			}
			else if ((sender as GridView).ID.Equals(MemberGridView.ID))
			{
                DeleteEntryFromMemberView(e.RowIndex);

            }
            Page_Load(sender, null);
		}
	}

	/// <summary>
	/// The shared index is set first, then the grid's own index and its stored copy. The manager
	/// grid is rebound by hand because it has no data source control.
	/// </summary>
	protected void GridView_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
	{
		CurrentPageIndex = e.NewPageIndex;
		if (sender is GridView)
		{
			if ((sender as GridView).ID.Equals(OverviewGridView.ID))
			{
				OverviewGridView.PageIndex = e.NewPageIndex;
				CurrentOverviewPageIndex = e.NewPageIndex;
				BindDataToOverview();
			}
			else if ((sender as GridView).ID.Equals(ManagerGridView.ID))
			{
				ManagerGridView.PageIndex = e.NewPageIndex;
				CurrentManagerPageIndex = e.NewPageIndex;
				BindDataToManagerView();
			}
			else if ((sender as GridView).ID.Equals(MemberGridView.ID))
			{
				MemberGridView.PageIndex = e.NewPageIndex;
				CurrentMemberPageIndex = e.NewPageIndex;
			}
		}
	}

	/// <summary>
	/// Rows for AD-synced teams, or teams the user cannot edit, cannot be selected. Column 3 shows
	/// the member availability, and a non-empty description is passed through GetDisplayText with
	/// the search text.
	/// </summary>
	protected void OverviewGridView_OnRowDataBound(object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.DataRow)
		{
            var serviceTeamViewInfo = e.Row.DataItem as ServiceTeamViewInfo;
			if (serviceTeamViewInfo.IsADSynchronized || !serviceTeamViewInfo.CanEdit)
			{
				(e.Row.Cells[0].FindControl("CheckboxRowSelector") as CheckBox).Enabled = false;
			}
			AddAvailableMembersToOverview(e.Row.Cells[3], serviceTeamViewInfo);

		    if (!String.IsNullOrEmpty(serviceTeamViewInfo.ServiceTeamDescription))
		    {
                e.Row.Cells[2].Text = e.Row.Cells[2].Text.GetDisplayText(SearchFilterText);
		    }
		}
	}

	// When user chooses to edit an item in the overview GridView -> transfer data into webform elements of the concrete team
	protected void OverviewGridView_OnRowEditing(object sender, GridViewEditEventArgs e)
	{
		// Redirects to the current URL with action=edit and the team ID, and removes reset so
		// Page_Init does not clear the state it just set.
		int serviceTeamID = (int)OverviewGridView.DataKeys[e.NewEditIndex].Value;
		MainViewActiveIndex = (int)MainViewIndex.Tabview;
		TabViewActiveIndexPage = (int)TabViewIndex.General;	//General

		CurrentServiceTeamID = serviceTeamID;

		var editPageUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.action, PAGE_ACTION_EDIT);
		editPageUrl = WebIOHelper.GetInstance().AddRequestParameterToURI(editPageUrl, RequestParam.ReqParams.teamid.ToString(), serviceTeamID.ToString());
		editPageUrl = WebIOHelper.GetInstance().RemoveRequestParameterFromURI(editPageUrl, "reset");
		UrlManager.Redirect(editPageUrl);
	}

	// Delete a row out of the Overview GridView
	private void DeleteEntryFromOverview(int rowIndex)
	{
		ServiceTeamDataManager.DeleteServiceTeam((int)OverviewGridView.DataKeys[rowIndex].Value);
		BindDataToOverview();
	}

	// Handle the Checbox events which are used for checking / unchecking all checkboxes
	protected void CheckboxSelectAll_CheckedChanged(object sender, EventArgs e)
	{
		// Only enabled checkboxes change, so rows that cannot be selected stay unchecked.
		CheckBox currentCheckbox;
		// Check/Uncheck each checkbox if it is enabled
		foreach (GridViewRow row in OverviewGridView.Rows)
		{
			if (row.Cells[0].Controls[1] is CheckBox)
			{
				currentCheckbox = row.Cells[0].FindControl("CheckboxRowSelector") as CheckBox;
				if (currentCheckbox != null && currentCheckbox.Enabled)
					currentCheckbox.Checked = CheckboxSelectAll.Checked;
			}
		}
	}

	public void HiddenButton_OnClick(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Permission and AD sync are checked again for every selected team, because disabled
	/// checkboxes are only a display rule. Unused tags are removed afterwards, then the view is
	/// redrawn.
	/// </summary>
	protected void OnDeleteClicked()
	{
		foreach (GridViewRow row in OverviewGridView.Rows)
		{
			if ((row.Cells[0].Controls[1] is CheckBox) && ((row.Cells[0].Controls[1] as CheckBox).Checked))
			{
				// Check and cast, because the first entry is the rowheader with default header buttons
				// (the only functionality of the sorting buttons is to sort the table)
				var teamId = Convert.ToInt32(OverviewGridView.DataKeys[row.RowIndex].Value);
				// The first row is the header with sorting buttons; only data rows with a checked
				// selector reach the delete.
				if (!RoleManager.HasEditTeamPermissions(MMIdentity.UserInfo, teamId)) continue;
				var team = ServiceTeamDataManager.GetServiceTeam(teamId, false);
				if (team != null && team.IsADSynchronized) continue;
				ServiceTeamDataManager.DeleteServiceTeam(teamId);
			}
		}
		ServiceTeamDataManager.DeleteUnassignedTeamTags();
		Page_Load(null, null);
		BindDataToOverview();
	}

	/// <summary>
	/// Clears the team ID and name before redirecting to the add URL, so the new-team form starts
	/// empty.
	/// </summary>
	protected void OnAddClicked()
	{
		MainViewActiveIndex = (int)MainViewIndex.Tabview;
		TabViewActiveIndexPage = (int)TabViewIndex.General;

		CurrentServiceTeamID = NO_TEAM_ID;

		CurrentServiceTeamName = null;
		UrlManager.Redirect(WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.action, PAGE_ACTION_ADD));
	}

	protected void OnRefreshClicked()
	{
		// Overview should be updated
		BindDataToOverview();
	}

	/// <summary>
	/// Stores the search text in Session, returns to the first page and redraws the overview.
	/// </summary>
	protected void OnSearchClicked(object sender, WebSearchPanel.SearchEventArgs e)
	{
		SearchFilterText = e.SearchString;

		OverviewGridView.PageIndex = 0;
		CurrentOverviewPageIndex = 0;
		CurrentPageIndex = 0;
		Page_Load(sender, e);
		BindDataToOverview();
	}


	#endregion Service Teams Overview

	#region FacedGridView Overview

	/// <summary>
	/// Passes the last loaded overview page to the records-per-page control.
	/// </summary>
	protected void m_titleOverview_NumRecordsPerPageChanged(object sender, EventArgs e)
	{
        m_titleOverview.OnChangeNumberOfRecords(OverviewGridView, m_listTeams);
	}

    /// <summary>
    /// Runs after each overview select. It moves the select-all checkbox to fit the pager, updates
    /// the paging text and hides the checkbox when there are no teams.
    /// </summary>
    protected void linqDS_Selected(object sender, LinqDataSourceStatusEventArgs e)
    {
        if (RowCount > OverviewGridView.PageSize)
        {
            DivCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "-28px");
        }
        else
        {
            DivCheckboxSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "6px");
        }

        m_titleOverview.UpdatePagingInformation(e.TotalRowCount, OverviewGridView.PageIndex);

        if (RowCount == 0)
        {
            DivCheckboxSelectAll.Visible = false;
        }
    }
	#endregion FacedGridView Overview
}
