using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Threading;
using Evtaria.Common;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Modules;
using Evtaria.Models.Profiles;
using Evtaria.Web.Helper;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.EnterpriseAlert.Events;
using Evtaria.Web.Http;
using Evtaria.Web.UI.Policies;
using Evtaria.Xml;

/// <summary>
/// Handles the viewing and searching for raised events that triggered alerts in the Enterprise Alert system.  The events are the outcome of receiving alerts from monitoring sources or input connectors performing processing.
/// </summary>
public partial class pages_JournalEvents : Evtaria.Web.UI.BasePage, IPostBackEventHandler
{
	#region Local Constants

	/// <summary>
	/// Specifies the buttons which can appear in the action bar for this page.
	/// </summary>
	public enum ActionBarButtons
	{
		/// <summary>
		/// Action bar button for refreshing the overview of already read recived events/alerts.
		/// </summary>
		Refresh,

		/// <summary>
		/// Action bar button for navigate to the previous event in details view.
		/// </summary>
		Previous,

		/// <summary>
		/// Action bar more button for navigate to the next event in details view.
		/// </summary>
		Next,

		/// <summary>
		/// Action bar button for creating a new policy based on the current viewable event.
		/// </summary>
		CreatePolicy,

		/// <summary>
		/// Action bar button for to display the displayed message as xml format on the screen.
		/// </summary>
		ShowXml,

		/// <summary>
		/// Action bar button to hide the XML data of the displayed message.
		/// </summary>
		HideXml
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The maximum length of the alert m_type text.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const int MAX_LENGTH_TYPE = 18;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The maximum length of the alert's message text.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const int MAX_LENGTH_SOURCE = 42;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The maximum length of the alert message's subject text.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const int MAX_LENGTH_SOURCE_TOOLTIP = 200;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The maximal length of the alert message's subject text for the detail view.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const int MAX_LENGTH_SOURCE_DETAIL = 80;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The maximum length of the triggered policy string.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const int MAX_LENGTH_TRIGGERED_POLICY = 36;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The maximum length of a message line in the message details view.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const int MAX_LENGTH_MESSAGE_LINE_DETAIL = 90;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The maximum number of triggered policies to be shown for an event in the
	/// overview table. This number of triggered policies will be displayed.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const int MAX_ROWS_TRIGGERED_POLICY = 2;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The CSS class applied to a left aligned layout table cell.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string CSS_CLASS_LAYOUT_TABLE_CELL = "layoutTableCell";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The CSS class applied to the DIV displaying the raw XML data.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string CSS_CLASS_DIV_MESSAGE_XML = "XmlMessageDetails";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The image used for the page icon.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string IMAGE_URL_PAGE_ICON = "~/images/Alarm/document_pulse_clock_32.png";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The image which is being displayed in the event table for an event type unknown.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string IMAGE_URL_ICON_UNKNOWN = "../images/Modules/unknown_16.png";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The image which is being displayed in the event table for a new event.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string IMAGE_URL_ICON_TYPE_NEW = "../images/Alarm/document_pulse_red.png";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The image which is being displayed in the event table for an updated event.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string IMAGE_URL_ICON_TYPE_UPDATE = "../images/Alarm/document_pulse_yellow.png";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The image which is being displayed in the event table for a generic event type.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string IMAGE_URL_ICON_TYPE_GENERIC = "../images/Alarm/document_pulse.png";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The page for editing a policy.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string PAGE_URL_POLICY_EDIT = "~/pages/PolicyAlertsEdit.aspx";

	#region Search field IDs

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The ID of the fulltext field.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string SEARCHFIELD_ID_FULLTEXT = "SearchFulltext";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The ID of the source field.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string SEARCHFIELD_ID_SOURCE = "SearchSource";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The Id of the timespan field.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string SEARCHFIELD_ID_TIMESPAN = "SearchTimespan";
	#endregion

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The Id of the raw message xml table.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string ID_TABLE_MESSAGE_XML = "TableXMLMsgSrc";

	/// ------------------------------------------------------------------------
	/// <summary>
	/// The Id of the visibility menu item of the raw xml message.
	/// </summary>
	/// ------------------------------------------------------------------------
	private const string ID_MENUITEM_SHOWHIDE_MESSAGE_XML = "MenuItemXMLMsgSrc";
	#endregion

	#region Member
	/// ------------------------------------------------------------------------
	/// <summary>
	/// Formats alert message content to meet the desired display requirements.
	/// </summary>
	/// ------------------------------------------------------------------------
	private MessageConverter messageConverter = new MessageConverter();

	/// <summary>
	/// Gets the search fields of this page which are validated on search.
	/// </summary>
	private SearchFields SearchFields { get; }
		= new SearchFields();

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Be updated with the IDs of the queried events of the overview when the
	/// overview GridView is bound to the SQL provider objec (OnSelecting).
	/// </summary>
	/// ------------------------------------------------------------------------
	private List<int> m_listEventIDs;

	/// <summary>
	/// Stores the events as the outcome of a query performed by value of
	/// <see cref="OnSelecting(object, LinqDataSourceSelectEventArgs)"/>.
	/// </summary>
	private List<EAEvent> m_listEvents;

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Indicates whether the OnSelecting procedure was called before the Checkbox GridView
	/// data binding.  <see cref="OnCheckBoxDataBinding(object, EventArgs)"/>
	/// </summary>
	/// ------------------------------------------------------------------------
	private bool m_bClearCheckboxSelection;

	/// <summary>
	/// Gets or sets the URL of the page which referred to this page.
	/// </summary>
	protected string Referrer
	{
		get
		{
			return ViewState["Referrer"] as string;
		}
		set
		{
			ViewState["Referrer"] = value;
		}
	}

	/// <summary>
	/// Gets or sets the stored page index of the overview.
	/// </summary>
	private int? CurrentOverviewPageIndex
	{
		get
		{
			return Session["JournalEvents.CurrentOverviewPageIndex"] as int?;
		}
		set
		{
			Session["JournalEvents.CurrentOverviewPageIndex"] = value;
		}
	}

	/// <summary>
	/// Gets or sets the stored source search text of the overview.
	/// </summary>
	private string CurrentOverviewSearchSource
	{
		get
		{
			if (Session["JournalEvents.CurrentOverviewSearchSource"] != null)
				return Session["JournalEvents.CurrentOverviewSearchSource"].ToString();
			return String.Empty;
		}
		set
		{
			Session["JournalEvents.CurrentOverviewSearchSource"] = value;
		}
	}

	/// <summary>
	/// Gets or sets the stored triggered policies search text of the overview.
	/// </summary>
	private string CurrentOverviewSearchTriggeredPolicies
	{
		get
		{
			if (Session["JournalEvents.CurrentOverviewSearchTriggeredPolicies"] != null)
				return Session["JournalEvents.CurrentOverviewSearchTriggeredPolicies"].ToString();
			return String.Empty;
		}
		set
		{
			Session["JournalEvents.CurrentOverviewSearchTriggeredPolicies"] = value;
		}
	}

	/// <summary>
	/// Gets or sets the stored minimum time search text of the overview.
	/// </summary>
	private string CurrentOverviewSearchMinTime
	{
		get
		{
			if (Session["JournalEvents.CurrentOverviewSearchMinTime"] != null)
				return Session["JournalEvents.CurrentOverviewSearchMinTime"].ToString();
			return String.Empty;
		}
		set
		{
			Session["JournalEvents.CurrentOverviewSearchMinTime"] = value;
		}
	}

	/// <summary>
	/// Gets or sets the stored maximum time search text of the overview.
	/// </summary>
	private string CurrentOverviewSearchMaxTime
	{
		get
		{
			if (Session["JournalEvents.CurrentOverviewSearchMaxTime"] != null)
				return Session["JournalEvents.CurrentOverviewSearchMaxTime"].ToString();
			return String.Empty;
		}
		set
		{
			Session["JournalEvents.CurrentOverviewSearchMaxTime"] = value;
		}
	}

	/// <summary>
	/// Gets or sets the event displayed in the details view.
	/// </summary>
	public EAEvent IncomingEvent { get; set; }

	/// <summary>
	/// Gets or sets the stored search criteria of the overview. If none are
	/// stored, they are created from the search controls.
	/// </summary>
	private EventsSearchCriteria CurrentSearchCriteria
	{
		// When no criteria are stored, the getter builds them from the current text boxes, and
		// that also stores them in the session.
		get
		{
			EventsSearchCriteria searchCriteria = Session["JournalEvents.CurrentOverviewSearchCriteria"] as EventsSearchCriteria;
			if (searchCriteria == null)
				searchCriteria = GetSearchCriteria();
			return searchCriteria;
		}
		set
		{
			Session["JournalEvents.CurrentOverviewSearchCriteria"] = value;
		}
	}

	/// <summary>
	/// Gets or sets the IDs of the currently queried events.
	/// </summary>
	private List<int> ListEventIDs
	{
		// The field caches the session list for the length of the request. A missing session entry
		// gives an empty list, never null.
		get
		{
			if (m_listEventIDs == null)
			{
				m_listEventIDs = Session["JournalEvents.ListEventIDs"] as List<int>;
				if (m_listEventIDs == null)
					m_listEventIDs = new List<int>();
			}
			return m_listEventIDs;
		}
		set
		{
			m_listEventIDs = value;
			Session["JournalEvents.ListEventIDs"] = value;
		}
	}
	#endregion

	#region Overrides
	#region BasePage Overrides

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Specifies the required permissions which must apply for this page.
	/// </summary>
	/// ------------------------------------------------------------------------
	protected override PermissionRequirement[] RequiredPermissions
	{
		get
		{
			return new[]{
				new PermissionRequirement() { Type = PermissionTypes.ViewEventsHistory, Scope = RoleManager.ANY_POSITIVE_SCOPE },
				};
		}
	}
	#endregion

	#region Page Overrides

	/// <summary>
	/// Initializes implementing page refers to the specified parameter
	/// and is being called before all controls are loaded.
	/// </summary>
	/// <param name="e">The notifying parameter containing event data.</param>
	protected override void OnInit(EventArgs e)
	{
		//always do
		base.OnInit(e);
		ValidateAuthentication();
		#region Java Script Registration
		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/TableTitleControl" + JS));
		m_scriptManagerProxy.Scripts.Add(new ScriptReference("../scripts/common/common" + JS));
		#endregion
		// The async postback timeout is in seconds. This value lets long event queries finish
		// before the AJAX request is dropped.
		ScriptManager.GetCurrent(this).AsyncPostBackTimeout = 365;

		//always do
		Evtaria.Web.UI.TextManager.PopulateTexts();

		//after the next line is done, the programmer can add a pagehandle to the controls
		SearchFields.AddControl(textBoxSearchDateMin, Resources.StringTable.ERROR_INCORRECT_DATETIME_FORMAT2);
		SearchFields.AddControl(textBoxSearchDateMax, Resources.StringTable.ERROR_INCORRECT_DATETIME_FORMAT2);

		// Referrer is worked out only on the first load and then kept in ViewState. On postbacks
		// UrlReferrer would point at this page itself.
		if (IsPostBack == false)
		{
			//page has been initialized without post back (so we load all controls of this page to their initial state)
			if(Request.QueryString["reset"] == "1")
			{
				CurrentOverviewPageIndex = 0;
				CurrentOverviewSearchMinTime = null;
				CurrentOverviewSearchMaxTime = null;
				CurrentOverviewSearchSource = null;
				CurrentOverviewSearchTriggeredPolicies = null;
				CurrentSearchCriteria = null;
			}

			string url = "JournalEvents.aspx";
			Uri referrerUri = Request.UrlReferrer;
			if (referrerUri != null && referrerUri.Segments != null && referrerUri.Segments.Length > 0)
			{
				// Only the last path segment is kept, so the redirect target is a URL relative to
				// this folder. The login page is skipped so that leaving a missing event does not
				// lead back to login.
				string referrer = referrerUri.Segments[referrerUri.Segments.Length-1];
				//Don't redirect to login page
				if (referrer.IndexOf("login.aspx", StringComparison.InvariantCultureIgnoreCase) == -1)
				{
					url = referrer;

					//Pass paramater for view
					int viewNumber = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.ViewNumber);
					// A negative viewNumber is taken to mean the parameter was absent, so no view
					// parameter is added.
					if (viewNumber >= 0)
						url = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.View, viewNumber.ToString(), url);
				}
			}
			Referrer = url;
		}

		PageIconPath = IMAGE_URL_PAGE_ICON;
		string strMessage = String.Empty;
		Evtaria.Web.UI.PageHeaderInfoType pageHeaderInfoType = Evtaria.Web.UI.PageHeaderInfoType.None;
		GetMessageFromSession(ref strMessage, ref pageHeaderInfoType);
		if (!String.IsNullOrEmpty(strMessage) && pageHeaderInfoType != PageHeaderInfoType.None)
		{
			DisplaySiteHeader(this.phPageHeader, strMessage, pageHeaderInfoType);
		}
		else
		{
			this.DisplaySiteHeader(this.phPageHeader, Resources.UserMessages.HEADER_TEXT_EVENT, Evtaria.Web.UI.PageHeaderInfoType.Info);
		}

		InitActionBar();

		CheckboxSelectAll.Visible = false;
		gridViewOverview.Columns[0].HeaderStyle.Width = Unit.Pixel(0);
		gridViewOverview.Columns[0].Visible = false;

		// The stored search values are copied into the controls outside the details view only. The
		// search panel is expanded whenever one of them is set.
		if (CurrentAction != BasePage.StandardPageActions.view)
		{
			if (!String.IsNullOrEmpty(CurrentOverviewSearchSource))
			{
				textBoxSearchSource.Text = CurrentOverviewSearchSource;
				panelExtenderSearch.Collapsed = false;
			}
			if (!String.IsNullOrEmpty(CurrentOverviewSearchTriggeredPolicies))
			{
				textBoxSearchPolicies.Text = CurrentOverviewSearchTriggeredPolicies;
				panelExtenderSearch.Collapsed = false;
			}
			if (!String.IsNullOrEmpty(CurrentOverviewSearchMinTime))
			{
				textBoxSearchDateMin.Text = CurrentOverviewSearchMinTime;
				panelExtenderSearch.Collapsed = false;
			}
			if (!String.IsNullOrEmpty(CurrentOverviewSearchMaxTime))
			{
				textBoxSearchDateMax.Text = CurrentOverviewSearchMaxTime;
				panelExtenderSearch.Collapsed = false;
			}
		}
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Overrides the behavior of the <see cref="BasePage.OnPageLoad(object, EventArgs)"/>
	///  method.
	/// </summary>
	/// <param name="sender">Source of the event.</param>
	/// <param name="e">
	/// An<see cref="EventArgs"/> that contains the event data.
	/// </param>
	/// ------------------------------------------------------------------------
	protected override void OnPageLoad(object sender, EventArgs e)
	{
		//always do
		base.OnPageLoad(sender, e);
		//after this action,      the programmer can set the current page event handler
		//                        the programmer can override the behavior of the base class
		if (CurrentAction == StandardPageActions.none)
		{
			InitOverview();
		}
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Overrides the behavior of the
	/// <see cref="BasePage.OnPreRender(EventArgs)"/> method.
	/// </summary>
	/// <param name="e">The event data.</param>
	/// ------------------------------------------------------------------------
	protected override void OnPreRender(EventArgs e)
	{
		// The details are built in PreRender so that a Previous or Next postback, which changes
		// CurrentID after load, renders the new event.
		if (CurrentAction == StandardPageActions.view)
		{
			InitDetails(!IsPostBack);
		}

		base.OnPreRender(e);

		// Create the page state of the current URI which facilitates the start if this page by other pages (e.g. SearchPage)
		PageState pageState = new PageState();
		pageState.PagingIndex = gridViewOverview.PageIndex;
		pageState.PageURL = Request.Url.AbsolutePath.ToString();
		if (CurrentAction == StandardPageActions.view)
			pageState.GotoPageAppendix = string.Format("&action={0}&id={1}", CurrentActionString, CurrentID);

		PageState referringPageState = PageState.GetReferringPageState();
		if (referringPageState != null)
			pageState.GotoPageAppendix += string.Format("&{0}={1}", "referstate", referringPageState.StateID);

		PageState.SetPageState(pageState);
		UpdateActionBar();
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Overrides the behavior of the
	/// <see cref="BasePage.OnActionPageLoad(object, EventArgs)"/> method.
	/// </summary>
	/// <param name="sender">Source of the event.</param>
	/// <param name="e">
	/// An<see cref="EventArgs"/> that contains the event data.
	/// </param>
	/// ------------------------------------------------------------------------
	protected override void OnActionPageLoad(object sender, EventArgs e)
	{
		try
		{
			try
			{
				PerformOverviewLoad();
			}
			catch (WebUIException)
			{
				throw;
			}
			catch (DbException dbException)
			{
				throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, dbException);
			}
			catch (Exception exception)
			{
				throw new WebUIException(WebUIException.MMErrors.NoSpecific, exception);
			}
		}
		catch (WebUIException uiException)
		{
			SaveMessageInSession(uiException.Message, Evtaria.Web.UI.PageHeaderInfoType.Error);
		}
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// If the action mode is viewing an existing event, this function is called
	/// when the page is loaded. It loads the details view of the specified event.
	/// </summary>
	/// <param name="nEventId">The id of the current viewable event.</param>
	/// ------------------------------------------------------------------------
	protected override void OnActionView(int nEventId)
	{
		try
		{
			try
			{
				//check for the given ID
				if (!EventsDataManager.CheckEventExists(nEventId))
				{
					SaveMessageInSession(Resources.StringTable.ERROR_EVENT_NOT_FOUND, Evtaria.Web.UI.PageHeaderInfoType.Error);
					UrlManager.Redirect(Referrer, false);
					return;
				}

				// CurrentID is normalized from the loaded event only on the first load. Postbacks
				// keep the ID that Previous and Next have changed.
				if (!IsPostBack)
				{
					EAEvent currentEvent = EventsDataManager.GetEventById(nEventId);
					CurrentID = currentEvent.EventID;
				}

				PerformDetailsLoad();
			}
			catch (WebUIException)
			{
				throw;
			}
			catch (DbException dbException)
			{
				throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, dbException);
			}
			catch (Exception exception)
			{
				throw new WebUIException(WebUIException.MMErrors.NoSpecific, exception);
			}
		}
		catch (WebUIException uiException)
		{
			SaveMessageInSession(uiException.Message, Evtaria.Web.UI.PageHeaderInfoType.Error);
		}
	}
	#endregion
	#endregion

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Initializes the overview of the events.
	/// </summary>
	/// ------------------------------------------------------------------------
	private void InitOverview()
	{
		bool allLinesShown = true;
		divSearchPanel.Visible = allLinesShown;
		titleOverview.Visible = allLinesShown;
		gridViewOverview.Visible = allLinesShown;
		divSelectAll.Visible = allLinesShown;

		// search URL param 'policy' populates 'policy' search field
		if (!IsPostBack && Request.QueryString.Count > 0)
		{
			const RequestParam.ReqParams param = RequestParam.ReqParams.searchText;
			string name = Request.QueryString[param.ToString()];
			if (!string.IsNullOrEmpty(name))
			{
				textBoxSearchPolicies.Text = name;
				panelExtenderSearch.Collapsed = false;
			}
		}

		//after this:    the current overview is displayed
	}

	#region Overview Stuff, not bound to events

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Loads the overview of the events without rebinding its data.
	/// </summary>
	/// ------------------------------------------------------------------------
	private void PerformOverviewLoad()
	{
		PerformOverviewLoad(false);
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Loads the overview of the events and optionally rebinds its data.
	/// </summary>
	/// ------------------------------------------------------------------------
	private void PerformOverviewLoad(bool bReload)
	{
		multiView.SetActiveView(viewOverview);
		
		SetActionBar(ActionBarButtons.Refresh, true);

		if (bReload)
			gridViewOverview.DataBind();
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Adds the parts of the event content of the specified event. As the outcome,
	/// an icon displaying the event type and its name will be added to the specified
	/// web control.
	/// </summary>
	/// <param name="webControl">
	/// The web control to which the content will be added.
	/// </param>
	/// <param name="incomingEvent">
	/// The <see cref="EAEvent"/> which parts of its content should be added.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void AddContentName(WebControl webControl, EAEvent incomingEvent)
	{
		if (webControl == null || incomingEvent == null)
			return;

		Image icon = GetEventTypeIcon(incomingEvent.EventName);
		icon.ImageAlign = ImageAlign.Top;
		webControl.Controls.Add(icon);

		string nodeValue = GetEventTypeText(incomingEvent.EventName);
		if (!String.IsNullOrEmpty(nodeValue))
			nodeValue = nodeValue.GetDisplayText();

		//no margin top
		Label label = new Label() { ID = "sourceLabel", Text = nodeValue };
		label.Style.Add("display", "inline-block");
		label.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
		label.Style.Add(HtmlTextWriterStyle.MarginTop, "1px");
		webControl.Controls.Add(label);
	}
	
	/// ------------------------------------------------------------------------
	/// <summary>
	/// Adds the parts of the event content of the specified event. As the outcome,
	/// the passed event's timestamp to a web control.
	/// </summary>
	/// <param name="webControl">
	/// The web control to which the content will be added.
	/// </param>
	/// <param name="incomingEvent">
	/// The <see cref="EAEvent"/> which parts of its content should be added.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void AddContentTimestamp(WebControl webControl, EAEvent incomingEvent)
	{
		if (webControl == null || incomingEvent == null)
			return;
		webControl.Controls.Add(new Label() { ID = "timestampLabel", Text = DateTimeManager.GetDateTimeDisplayString(incomingEvent.Timestamp) });
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Adds the parts of the event content of the specified event. As the outcome,
	/// the formated and shortemed ServiceFrom string of the passed Event will be
	/// displayed as string in the web control.
	/// </summary>
	/// <param name="webControl">
	/// The web control to which the content will be added.
	/// </param>
	/// <param name="incomingEvent">
	/// The <see cref="EAEvent"/> which parts of its content should be added.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void AddContentSource(WebControl webControl, EAEvent incomingEvent)
	{
		if (webControl == null || incomingEvent == null)
			return;

		LiteralControl literal = new LiteralControl();

		string value = ModulePathManager.GetServiceOrModuleDisplay(incomingEvent.ServiceFrom);

		//we add the ... only to the end of the value
		value = value.ToMaxLengthStringCutRear(192, false);

		if (!String.IsNullOrEmpty(value))
			value = value.GetDisplayText(textBoxSearchSource.Text);

		literal.Text = value;
		webControl.Controls.Add(literal);
	}
	
	/// ------------------------------------------------------------------------
	/// <summary>
	/// Adds the triggered policies of the specified event. As the outcome, a
	/// (shortend) list of all policies which triggered the event is allocated. Serval
	/// string operations are used as formatting the values as well.
	/// </summary>
	/// <remarks>
	/// At least two triggered strings will be displayed because only participents
	/// of this event are listed. The next MAX_ROWS_TRIGGERED_POLICY will be displayed.
	/// Scenarious where no triggered ploicy has been found; though, we need to add
	/// an empty web control to fill the table cell and add a hyper-link which leads
	/// the user to create a policy.
	/// </remarks>
	/// <param name="webControl">
	/// The web control to which the content will be added.
	/// </param>
	/// <param name="incomingEvent">
	/// The <see cref="EAEvent"/> which parts of its content should be added.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void AddContentTriggeredPolicies(WebControl webControl, EAEvent incomingEvent)
	{
		if (webControl == null || incomingEvent == null)
			return;

		if(incomingEvent.TriggeredPolicies == null || incomingEvent.TriggeredPolicies.Count == 0)
		{
			// With no triggered policy, the cell gets a create-policy link only for users who may
			// create policies. Other users get an empty cell.
			if(FundamentalBasePage.ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreatePolicy))
			{
				string strPolicyNavigateURL = "PolicyAlertsEdit.aspx?EventID=" + incomingEvent.ID.ToString();
				string strDisplayText = Resources.StringTable.EVENT_CREATE_POLICY;

				webControl.Controls.Add(
					new HyperLink()
					{
						NavigateUrl = strPolicyNavigateURL,
						Text = strDisplayText,
						CssClass = "DarkHyperLink",
					});
			}

			return;
		}

		// Sorting by name keeps the shown subset and its order the same on every render.
		List<PolicyTriggerInfo> triggeredPolicies = incomingEvent.TriggeredPolicies.OrderBy(i => i.PolicyName).ToList();

		#region for all triggered policies and add the content
		// This shows at most MAX_ROWS_TRIGGERED_POLICY names. When there are more, one slot is
		// given up for the "and more" link. For example, with 3 policies and a limit of 2, one
		// name is shown plus a link for the 2 others. With exactly 2 policies, both names are
		// shown and no link appears.
		int counter = MAX_ROWS_TRIGGERED_POLICY;
		if (triggeredPolicies.Count > MAX_ROWS_TRIGGERED_POLICY)
		{
			//add also ", and more...", so add one less triggered policies
			--counter;
		}

		//iterate through the first two triggered policies
		foreach (var triggeredPolicy in triggeredPolicies.Take(counter))
		{
			string strPolicyDisplayText = triggeredPolicy.PolicyName;
			WebControl webControlPolicyNameText = null;

			#region mode the content only if the user has permissions: add only a hyper link

			// Only users with edit rights on this policy get a link to its edit page. Everyone
			// else sees plain text.
			if (RoleManager.HasEditTriggeredPolicyPermissions(MMIdentity.UserInfo, triggeredPolicy) == true)
			{
				List<RequestParam> requestParams = new List<RequestParam>()
						{
							new RequestParam(RequestParam.ReqParams.id, triggeredPolicy.PolicyId.ToString())
						};

				//the href to the policy edit page
				string strPolicyNavigateURL = WebIOHelper.GetInstance().GetCompiledRequestUrl(requestParams, PAGE_URL_POLICY_EDIT);

				//append current referer state: nasty string manipulation (notice: no ampersand!)
				string stateID = PageState.GetStateID(Request.Url);
				strPolicyNavigateURL = WebIOHelper.GetInstance().AddRequestParameterToURI(strPolicyNavigateURL, "referstate", stateID);

				WebControl webControlTriggeredPoliciesHyperLink = new HyperLink()
				{
					NavigateUrl = strPolicyNavigateURL,
					Text = strPolicyDisplayText,
					CssClass = "DefaultLink bold",
				}.GetDisplayHyperlink(textBoxSearchPolicies.Text);

				#region add the hyper link
				webControl.Controls.Add(webControlTriggeredPoliciesHyperLink);
				#endregion

				webControlPolicyNameText = webControlTriggeredPoliciesHyperLink;
			}
			else
			{
				webControlPolicyNameText = strPolicyDisplayText.GetDisplayTextAsControl();
				webControl.Controls.Add(webControlPolicyNameText);	// add only the text, no hyper link
			}
			#endregion

			// create the trigger status text
			string policyTriggerStatusText = PolicyUIManager.GetTriggerStatusText(triggeredPolicy.TriggerStatus);

			if (string.IsNullOrEmpty(policyTriggerStatusText) == false)
			{
				policyTriggerStatusText = string.Format(" ({0})", policyTriggerStatusText);

				// add to the name text if policy is not visible for the user
				if (webControlPolicyNameText != null)
				{
					webControlPolicyNameText.Controls.Add(
						new Label() { CssClass = "TriggerStatus", Text = policyTriggerStatusText});

					// set tooltip for truncated text
					webControlPolicyNameText.ToolTip += policyTriggerStatusText;
				}
				else	// if only name text is available
				{
					webControl.Controls.Add(
						new Label() { CssClass = "TriggerStatus", Text = policyTriggerStatusText});
				}
			}

			//check if this was the last one: then there is not comma needed to add
			if (triggeredPolicies.Last() != triggeredPolicy)
			{   //intermediate you need an ", " to seperate the names
				if (webControlPolicyNameText != null)
				{
					webControlPolicyNameText.Controls.Add(new Literal() { Text = "," });
				}
				else
				{
					webControl.Controls.Add(new Literal() { Text = "," });
				}
			}
		}
		#endregion

		//edit mode only; show at least one more twice is two items are available
		if (triggeredPolicies.Count() > MAX_ROWS_TRIGGERED_POLICY)
		{
			string strEventdetailsNavigateURL = "JournalEvents.aspx?action=view&id=" + incomingEvent.ID.ToString();
			// The count in the link text is total minus one because exactly one name was shown
			// above. For example, 5 policies show 1 name and a link for 4 more.
			string strDisplayText = String.Format(Resources.StringTable.EVENT_TRIGGERED_AND_MORE, (triggeredPolicies.Count() - 1));
			
			#region create a hyper link to the details page
			WebControl webControlPoliciesDetailsHyperLink = new HyperLink()
			{
				NavigateUrl = strEventdetailsNavigateURL,
				Text = strDisplayText,
				CssClass = "DefaultLink bold"
			}.GetDisplayHyperlink();
			#endregion

			webControl.Controls.Add(webControlPoliciesDetailsHyperLink);
		}
	}
	#endregion

	#region Overview Stuff, bound to events
	/// ------------------------------------------------------------------------
	/// <summary>
	/// When the overview GridView data grid view control is bound to the SQL
	/// provider (LINQ) from its select method, this event is fired before.
	/// This allows the programmer to query the events in the returned list
	/// which will be displayed; the td of the displayed events of the GridView
	/// will be queried by this EventID and requested by using XPath operations.
	/// </summary>
	/// <param name="sender">
	/// The object where the event handler is attached.
	/// </param>
	/// <param name="e">
	/// Provides data for the Selecting event to allow the programmer to
	/// replace the default behavior.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void OnSelecting(object sender, LinqDataSourceSelectEventArgs e)
	{
		EventsSearchCriteria searchCriteria = GetSearchCriteria();

		Nullable<int> startIndex = e.Arguments.StartRowIndex;
		Nullable<int> noOfRows = e.Arguments.MaximumRows;

		var user = MMIdentity.UserInfo;
		int noOfRowsTotal = EventsDataManager.GetEventsCount(user.Id, user.IsGlobalAdmin(), searchCriteria);

		// Both the total count and the page slice are queried with the same criteria, so the pager
		// total and the rows shown stay in step. The count comes first because the title control
		// needs it before the rows are bound.
		List<EAEvent> events = m_listEvents = EventsDataManager.GetEvents(user.Id, user.IsGlobalAdmin(), searchCriteria, startIndex, noOfRows);

		// The session ID list is overwritten with only the IDs of the page that was just queried,
		// for example 25 IDs when PageSize is 25. Previous and Next in the details view start from
		// this list and only query again when the current ID is at its edge or missing.
		this.ListEventIDs = events.Select((EAEvent eaEvent) => { return eaEvent.ID; }).ToList();

		this.titleOverview.UpdatePagingInformation(this.gridViewOverview.PageSize, noOfRowsTotal, this.gridViewOverview.PageIndex);
		// The select-all block is shifted up by 19 pixels only when the total exceeds one page, so
		// it lines up with the pager row that appears then. For example, 30 rows with PageSize 25
		// give -19px, and 20 rows give 6px.
		if (noOfRowsTotal > this.gridViewOverview.PageSize)
		{
			this.divSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "-19px");
		}
		else
		{
			this.divSelectAll.Style.Add(HtmlTextWriterStyle.MarginTop, "6px");
		}

		// TotalRowCount has to be set because e.Result holds just one page. Without it the
		// GridView would count only these rows and show no further pages.
		e.Arguments.TotalRowCount = noOfRowsTotal;
		e.Result = events;
	}
	#region OnPageIndexChanged

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when one of the pager buttons is clicked, but after the event in
	/// the System.Web.UI.WebControls.GridView control paging and before the event
	/// in the System.Web.UI.WebControls.LinqDataSource control.
	/// </summary>
	/// <param name="sender">GridView control event</param>
	/// <param name="e">GridView control event parameters</param>
	/// ------------------------------------------------------------------------
	protected void OnPageIndexChanged(object sender, EventArgs e)
	{
		//clear current selection
		this.CheckboxSelectAll.Checked = false;
		// The page index is saved to the session so that coming back from the details view
		// restores the same overview page.
		CurrentOverviewPageIndex = this.gridViewOverview.PageIndex;
	}
	#endregion
	#region OnDataBound

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when the data-bound control participates in data binding.
	/// </summary>
	/// <param name="sender">
	/// The GridView that handles the DataBound event.
	/// </param>
	/// <param name="e">
	/// An <see cref="EventArgs"/> that contains the event data.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void OnDataBound(object sender, EventArgs e)
	{
		#region Update the current page Index
		// The stored page index is restored only on the first request, and only when it is still
		// within PageCount. A saved index 4 with 3 pages is ignored, and the grid stays on page 0.
		if (!this.IsPostBack)
		{
			//check if there is a stored page index
			if (this.CurrentOverviewPageIndex.HasValue)
			{
				if (this.gridViewOverview.PageCount > this.CurrentOverviewPageIndex.Value)
				{
					this.gridViewOverview.PageIndex = this.CurrentOverviewPageIndex.Value;
				}
			}
		}
		#endregion
	}
	#endregion
	#region OnCheckBoxDataBinding

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when the CheckBox server control binds to a data source.
	/// </summary>
	/// <param name="sender">
	/// The CheckBox server control that is raising the event.
	/// </param>
	/// <param name="e">An <see cref="EventArgs"/> with the event data.</param>
	/// ------------------------------------------------------------------------
	protected void OnCheckBoxDataBinding(object sender, EventArgs e)
	{
		CheckBox checkbox = sender as CheckBox;
		// GetDataItem is called before the null check on checkbox, so a sender that is not a
		// CheckBox would fail here rather than return.
		EAEvent incomingEvent = DataBinder.GetDataItem(checkbox.NamingContainer) as EAEvent;

		if (checkbox == null || incomingEvent == null)
		{
			return;
		}

		checkbox.ID = string.Format("CheckBoxSelect{0}", incomingEvent.EventID);

		//the m_bClearCheckboxSelection property is required, because the OnSelecting method is called
		//begor the GridView is bound to the SQL provider. The original intended behavior was to
		//clear the checkbox selection when paging or sorting has accured by setting CheckboxSelectAll.Checked.
		//But not the checkbox cells are 'refreshed'. So nothing will happen, when a bound check box is checked
		//and another page is choosen or a different order of the column collection is established.
		//So this property which is manipulated by the breadcrumb refresh link, will clear the checkbox values.
		checkbox.Checked = (!m_bClearCheckboxSelection) && HttpFormHelper.GetFormValue(checkbox.ID, checkbox.ID) == "on";

		checkbox.Visible = false;
	}
	#endregion
	#region OnRowDataBound

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when a data row is bound to data in a GridView control. It adds
	/// the entire content of the table view's table cell of the current event.
	/// </summary>
	/// <param name="sender">
	/// The source of the RowDataBound event.
	/// </param>
	/// <param name="e">
	/// A <see cref="GridViewRowEventArgs"/> that contains the event data.
	/// </param>
	/// ------------------------------------------------------------------------
	public void OnRowDataBound(Object sender, GridViewRowEventArgs e)
	{
		if (e.Row.RowType == DataControlRowType.DataRow)
		{
			EAEvent incomingEvent = e.Row.DataItem as EAEvent;
			if (incomingEvent == null)
				return;

			//Add the JournalEvent Module label and and icon
			AddContentName(e.Row.Cells[1], incomingEvent);

			//Add the short description, with the highlighted search input
			AddContentSource(e.Row.Cells[2], incomingEvent);

			//Add the timestamp
			AddContentTimestamp(e.Row.Cells[3], incomingEvent);

			//Add Column Policy name
			AddContentTriggeredPolicies(e.Row.Cells[4], incomingEvent);

			//Bind other button
			ImageButton imageButtonDetails = e.Row.Cells[5].Controls[0] as ImageButton;
			if(imageButtonDetails == null)
				return;
			imageButtonDetails.CommandArgument = incomingEvent.ID.ToString();
		}
	}
	#endregion
	#region OnRowCommand

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when a row button is clicked.
	/// </summary>
	/// <param name="sender">The GridView that raises the event.</param>
	/// <param name="e">A GridViewCommandEventArgs with event data.</param>
	/// ------------------------------------------------------------------------
	protected void OnRowCommand(Object sender, GridViewCommandEventArgs e)
	{
		try
		{
			try
			{
				//check commadn name
				if (e.CommandName == "Edit")
				{	//collect all request parameters in a list now
					if (e.CommandArgument != null)
					{
						List<RequestParam> requestParams = new List<RequestParam>();
						requestParams.Add(new RequestParam(RequestParam.ReqParams.action, StandardPageActions.view.ToString()));
						requestParams.Add(new RequestParam(RequestParam.ReqParams.id, e.CommandArgument.ToString()));
					
						UrlManager.Redirect(WebIOHelper.GetInstance().GetCompiledRequestUrl(requestParams));
					}
				}
			}
			catch (WebUIException)
			{
				// ThreadAbortException is swallowed because Redirect ends the request that way.
				// Treating it as an error would log every row click.
				throw;
			}
			catch (ThreadAbortException)
			{
				//no message, no exception log: it is only a redirect as form action
			}
			catch (Exception exception)
			{
				throw new WebUIException(WebUIException.MMErrors.NoSpecific, exception);
			}
		}
		catch (WebUIException webException)
		{
			//write the exception to the log stream
			//log last exception as an error
			SaveMessageInSession(webException.Message, Evtaria.Web.UI.PageHeaderInfoType.Error);
			Logger.LogErrorFormat("{0} | Exception: {1}", webException.Message, Logger.FormatExceptionLogString(webException.InnerException));
		}
	}
	#endregion
	#region Checkbox Select All Controls

	#region OnDeleteClicked

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Deletes the events which have been marked (checked) in the table view.
	/// <remarks>
	/// All checked checkboxes will be used (submitted) and queried for
	/// their <see cref="EAEvent"/> with the specified MessageID.
	/// </remarks>
	/// </summary>
	/// <param name="sender">
	/// The object where the event was handled.
	/// </param>
	/// <param name="e">An <see cref="EventArgs"/> with event data.</param>
	/// ------------------------------------------------------------------------
	protected void OnDeleteClicked(object sender, EventArgs e)
	{
		try
		{
			try
			{
				//submit this checkbox for delete processing
				List<int> listIDs = new List<int>();

				foreach (GridViewRow row in this.gridViewOverview.Rows)
				{
					// Controls[1] is the CheckBox inside the template cell. The IDs come from
					// DataKeys for each row, so the posted checkbox state is matched to the event
					// ID of that row.
					if(row.Cells[0].Controls[1] is CheckBox && (((CheckBox)row.Cells[0].Controls[1]).Checked))
					{
						listIDs.Add(Convert.ToInt32(this.gridViewOverview.DataKeys[row.RowIndex].Value));
					}
				}

				// DeleteEvents is also called when the list is empty. The success header is shown
				// only when at least one ID was collected.
				EventsDataManager.DeleteEvents(listIDs);
				// This flag makes OnCheckBoxDataBinding ignore the posted "on" values during the
				// rebind in finally, so deleted or moved rows do not come back checked.
				m_bClearCheckboxSelection = true;

				if (listIDs.Count > 0)
				{
					SetSiteHeader(phPageHeader, String.Format(Resources.UserMessages.OK_DATA_DELETED, Resources.StringTable.MENU_REMOTE_ACTIONS), Evtaria.Web.UI.PageHeaderInfoType.StatusOK);
				}
			}
			catch (DbException dbException)
			{
				throw new WebUIException(WebUIException.MMErrors.InternalError, dbException);
			}
			catch (Exception exception)
			{
				throw new WebUIException(WebUIException.MMErrors.NoSpecific, exception);
			}
		}
		catch (WebUIException uiException)
		{
			SaveMessageInSession(uiException.Message, Evtaria.Web.UI.PageHeaderInfoType.Error);
		}
		finally
		{
			CheckboxSelectAll.Checked = false;
			// The finally block always rebinds, even after an error, so the grid matches the
			// database once the delete has run.
			PerformOverviewLoad(true);
		}
	}
	#endregion
	#region OnRefreshClicked

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when the Refresh link is clicked. Since the GridView views data
	/// from a database may be modified, each time a new page is requested from
	/// the server, the table and its content and sometimes its binding to the
	/// underlying interface is renewed. Because of that consequence the Refresh
	/// link can be used to refresh the displayed data on the webpage.
	/// </summary>
	/// ------------------------------------------------------------------------
	protected void OnRefreshClicked()
	{
		try
		{
			try
			{
				CheckboxSelectAll.Checked = false;
				m_bClearCheckboxSelection = true;
				PerformOverviewLoad(true);
			}
			catch (DbException dbException)
			{
				throw new WebUIException(WebUIException.MMErrors.InternalError, dbException);
			}
			catch (Exception exception)
			{
				throw new WebUIException(WebUIException.MMErrors.NoSpecific, exception);
			}
		}
		catch (WebUIException uiException)
		{
			SaveMessageInSession(uiException.Message, Evtaria.Web.UI.PageHeaderInfoType.Error);
		}
	}
	#endregion
	#region OnCheckBoxChanged

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when the CheckBox of the GridView will be marked/unmarked making
	/// it checked/unchecked. It iterate over all rows of the GridView and will
	/// select all those rows but only if the manipulated status is enabled.
	/// </summary>
	/// <param name="sender">
	/// The object where the event was handled.
	/// </param>
	/// <param name="e">An <see cref="EventArgs"/> with event data.</param>
	/// ------------------------------------------------------------------------
	protected void OnCheckedChanged(object sender, EventArgs e)
	{
		foreach (GridViewRow row in this.gridViewOverview.Rows)
		{
			CheckBox cb = row.Cells[0].Controls[1] as CheckBox;

			if (cb == null)
				continue;

			if (cb.Enabled)
				cb.Checked = CheckboxSelectAll.Checked;
		}
	}
	#endregion
	#endregion
	#region Search Controls

	#region OnSearchClicked

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Called when the search link is clicked.
	/// </summary>
	/// <param name="sender">The object raising the event.</param>
	/// <param name="e">The event parameters.</param>
	/// ------------------------------------------------------------------------
	protected void OnSearchClicked(object sender, EventArgs e)
	{
		//Validate Search Fields
		GetSearchCriteria();
		if(SearchFields.IsInvalid)
		{
			// Show warning to user
			DisplaySiteHeader(phPageHeader, Resources.UserMessages.HEADER_WARN_INVALID_SEARCH_VALUES, PageHeaderInfoType.Warning);
			return;
		}

		//Save Search Text Boxes
		CurrentOverviewSearchSource = textBoxSearchSource.Text;
		CurrentOverviewSearchMinTime = textBoxSearchDateMin.Text;
		CurrentOverviewSearchMaxTime = textBoxSearchDateMax.Text;
		CurrentOverviewSearchTriggeredPolicies = textBoxSearchPolicies.Text;

		// The page index is reset before the rebind, so the new search starts at page 0. The stored
		// index is reset as well for the next first load of the page.
		gridViewOverview.PageIndex = 0;
		PerformOverviewLoad(true);
		CurrentOverviewPageIndex = 0;
	}
	#endregion
	#region OnSearchResetClicked

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Called when the search reset link is clicked.
	/// </summary>
	/// <param name="sender">The object raising the event.</param>
	/// <param name="e">The event paramaters.</param>
	/// ------------------------------------------------------------------------
	protected void OnSearchResetClicked(object sender, EventArgs e)
	{
		SearchFields.Reset();
		//reset the overview search criteria
		CurrentOverviewSearchSource       = textBoxSearchSource.Text = String.Empty;
		CurrentOverviewSearchMinTime      = textBoxSearchDateMin.Text = String.Empty;
		CurrentOverviewSearchMaxTime      = textBoxSearchDateMax.Text = String.Empty;
		CurrentOverviewSearchTriggeredPolicies = textBoxSearchPolicies.Text = String.Empty;

		gridViewOverview.PageIndex = 0;
		PerformOverviewLoad(true);
		CurrentOverviewPageIndex = 0;
	}
	#endregion

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Takes all values from the search controls and creates the search
	/// criteria.
	/// </summary>
	/// <returns>
	/// The created search criteria.
	/// </returns>
	/// ------------------------------------------------------------------------
	private EventsSearchCriteria GetSearchCriteria()
	{
		// Get user id
		var userInfo = MMIdentity.UserInfo;

		EventsSearchCriteria searchCriteria = new EventsSearchCriteria();

		// Only search received events
		searchCriteria.Direction = EventDirection.Incoming;

		// 'Operator' and 'Adminsitrator' users must be filtered from users events.
		// 'Global Administrator' users can see all events.
		if (FundamentalBasePage.ValidatePermission(MMIdentity.UserInfo, PermissionTypes.ViewEventsHistory, ScopeTypes.Self))
		{
			searchCriteria.Username = userInfo.Name;
		}

		searchCriteria.ServiceFromContains = textBoxSearchSource.Text.Trim();
		CurrentOverviewSearchSource = searchCriteria.ServiceFromContains;

		searchCriteria.TriggeredPolicyContains = textBoxSearchPolicies.Text.Trim();
		CurrentOverviewSearchTriggeredPolicies = searchCriteria.TriggeredPolicyContains;

		// The policy scope is set only when there is policy text to search for. Otherwise
		// TriggeredPoliciesScope keeps its default.
		if (!string.IsNullOrWhiteSpace(searchCriteria.TriggeredPolicyContains))
		{
			// Global Administrators are restricted to all policies.
			// Otherwise only related (read) policies are accessible.
			searchCriteria.TriggeredPoliciesScope = userInfo.IsGlobalAdmin() ?
				ScopeTypes.Yes : ScopeTypes.Self;
		}

		// Each error is cleared before parsing, so a field corrected since the last search no
		// longer stays marked invalid.
		SearchFields.ClearError(textBoxSearchDateMin);
		if (!String.IsNullOrEmpty(textBoxSearchDateMin.Text.Trim()))
		{
			DateTime dateMin;
			// TryParse uses the current culture. The value saved to the session is the parsed
			// DateTime in its normalized form, not the raw text the user typed.
			if (DateTime.TryParse(textBoxSearchDateMin.Text.Trim(), out dateMin))
			{
				searchCriteria.TimestampMin = DateTimeManager.ToDatabaseTime(dateMin);
				CurrentOverviewSearchMinTime = dateMin.ToString();
			}
			else
			{
				SearchFields.SetError(textBoxSearchDateMin);
			}
		}

		SearchFields.ClearError(textBoxSearchDateMax);
		if (!String.IsNullOrEmpty(textBoxSearchDateMax.Text.Trim()))
		{
			DateTime dateMax;
			if (DateTime.TryParse(textBoxSearchDateMax.Text.Trim(), out dateMax))
			{
				searchCriteria.TimestampMax = DateTimeManager.ToDatabaseTime(dateMax);
				CurrentOverviewSearchMaxTime = dateMax.ToString();
			}
			else
			{
				SearchFields.SetError(textBoxSearchDateMax);
			}
		}

		// This call also writes the criteria to the session as a side effect. Previous and Next
		// then use the most recent criteria through CurrentSearchCriteria.
		CurrentSearchCriteria = searchCriteria;
		return searchCriteria;
	}
	#endregion
	#endregion

	#region Details stuff, not bound to events

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Initializes the details of the current work unit, specific to the
	/// existing work unit mode.
	/// </summary>
	/// <param name="bLoadEventFromUrl">
	/// Indicates whether the EAEvent should be loaded from Url parameters.
	/// </param>
	/// ------------------------------------------------------------------------
	private void InitDetails(bool bLoadEventFromUrl)
	{
		IncomingEvent = EventsDataManager.GetEventById(CurrentID);
		string strMessage = null;
		Evtaria.Web.UI.PageHeaderInfoType pageHeaderInfoType = Evtaria.Web.UI.PageHeaderInfoType.Info;

		if (IncomingEvent != null)
		{//add the entire content of this event
			GetSingleEventMessage(out strMessage, out pageHeaderInfoType);
			SetMessageXml(IncomingEvent.MsgData);
		}

		DisplaySiteHeader(phPageHeader, strMessage, pageHeaderInfoType);
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Shows the details view of the current event and sets the action bar
	/// buttons of the details view.
	/// </summary>
	/// ------------------------------------------------------------------------
	protected void PerformDetailsLoad()
	{
		multiView.SetActiveView(viewDetails);
		divSearchPanel.Visible = false;

		List<ActionBarButtons> buttons = new List<ActionBarButtons>() { ActionBarButtons.Previous, ActionBarButtons.Next };
		// The XML toggle offered matches the current visibility of the panel. For example, a
		// visible panel offers HideXml.
		if (m_plXmlMessage.Visible)
			buttons.Add(ActionBarButtons.HideXml);
		else
			buttons.Add(ActionBarButtons.ShowXml);

		PageIconPath = IMAGE_URL_PAGE_ICON;

		if (FundamentalBasePage.ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreatePolicy))
			buttons.Add(ActionBarButtons.CreatePolicy);

		SetActionBar(buttons, true);
	}

	/// <summary>
	/// Gets or sets the current displayed action bar buttons.
	/// </summary>
	protected List<ActionBarButtons> CurrentButtons { get; set; }

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Implements <see cref="IPostBackEventHandler.RaisePostBackEvent(string)"/>
	/// interface and is capable to raise a postback event on the server.
	/// </summary>
	/// <remarks>
	/// This function is being called from the ASP.NET framework when a postback
	/// event is being raised from ActionBar buttons on this page. Because of
	/// the dynamically created ActionBar buttons we need to handle the postback
	/// manually.
	/// </remarks>
	/// <param name="strButtonId">
	/// The unique identification of the clicked button.
	/// </param>
	/// ------------------------------------------------------------------------
	public void RaisePostBackEvent(string strButtonId)
	{
		ActionBarButtons button;
		// Button IDs come from the client as strings. Unknown values are ignored, so a stale
		// script cannot raise an unrelated action.
		if (!EnumTryParse<ActionBarButtons>(strButtonId, out button))
		{ // no or not a valid button id specified
			return;
		}

		switch (button)
		{
			case ActionBarButtons.Refresh:
				OnRefreshClicked();
				break;

			case ActionBarButtons.Next:
				DetailsNextButtonClick();
				break;

			case ActionBarButtons.Previous:
				DetailsPreviousButtonClick();
				break;

			case ActionBarButtons.CreatePolicy:
				OnCreatePolicyClicked();
				break;

			case ActionBarButtons.ShowXml:
				OnShowXmlClicked();
				break;

			case ActionBarButtons.HideXml:
				OnHideXmlClicked();
				break;
		}
	}

	/// <summary>
	/// Adds new button to the action bar at client side.
	/// </summary>
	/// <param name="button">The button to add.</param>
	/// <param name="bHideOtherButtons">
	/// If <c>true</c> all other action bar buttons will be hidden.
	/// </param>
	private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
	{
		SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
	}

	/// <summary>
	/// Adds new buttons to the action bar at client side.
	/// </summary>
	/// <param name="buttons">The buttons to add.</param>
	/// <param name="bHideOtherButtons">
	/// If <c>true</c> all other action bar buttons will be hidden.
	/// </param>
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

	/// <summary>
	/// Removes a button from the action bar at client side.
	/// </summary>
	/// <param name="button">The button to remove.</param>
	private void RemoveActionBarButton(ActionBarButtons button)
	{
		if (CurrentButtons == null)
		{ // no buttons from this page did appear in the action bar yet
			return;
		}

		// return all remaining buttons which are not the specified button
		CurrentButtons.RemoveAll((ActionBarButtons b) => { return b == button; });
	}

	/// <summary>
	/// Initializes the javascript calls for updating the action bar and registers
	/// thes script.
	/// </summary>
	private void InitActionBar()
	{
		this.Page.ClientScript.RegisterStartupScript(this.GetType(), "initActionBar", ";initActionBar();", true);
	}

	/// <summary>
	/// Calls the update script of the action bar wich renews its serval DOM
	/// values. ALl displayable button Id's are be specified, as well as those
	/// which will be hidden (omit the Id's).
	/// </summary>
	private void UpdateActionBar()
	{
		string script = String.Empty;
		if (CurrentButtons != null)
		{
			// Each button name is quoted as a JavaScript string. For example, [Previous, Next]
			// becomes updateActionBar(['Previous', 'Next']). With no buttons the array is empty.
			script = String.Join(", ", CurrentButtons.Select((ActionBarButtons s) => { return String.Format("'{0}'", s.ToString()); }).ToArray());
		}

		this.Page.ClientScript.RegisterStartupScript(this.GetType(), "updateActionBar", String.Format(";updateActionBar([{0}]);", script), true);
	}

	#region Control Handler

	/// ------------------------------------------------------------------------
	/// <summary>
	/// If the user pressed the 'next' link button in the the details view.
	/// Reloads the page with the Id of the next event.
	/// </summary>
	/// <remarks>
	/// The CurrentSearchCriteria are used because the search fields which has
	/// generated the input may have changed.
	/// </remarks>
	/// ------------------------------------------------------------------------
	protected void DetailsNextButtonClick()
	{
		// Iterate over all available events. If the end is reached we load more
		// events. OK we stop if the search is query end.
		// [next button is hidden if the end has reached anyway but we need to
		// iterate over all events]

		var user = MMIdentity.UserInfo;

		// 1. Load all events always for 'first time iteration' or the requested event cannot be found in the ids list
		if (this.ListEventIDs == null || this.ListEventIDs.Count == 0)
		{
			this.ListEventIDs = EventsDataManager.GetNextEventIDs(CurrentID, user.Id, user.IsGlobalAdmin(),
				100,
				CurrentSearchCriteria);
		}

		// 2. If the event is only available, find the next event in the loaded ids
		int nCurrentIndex = this.ListEventIDs.IndexOf(this.CurrentID);
		int next = -1;

		// 3. Query for the next ID
		if (nCurrentIndex >= 0 && nCurrentIndex < this.ListEventIDs.Count -1)
		{
			next = this.ListEventIDs[nCurrentIndex + 1];
		}
		else
		{
			// 4. Load the next event count and repeat (#2.)
			this.ListEventIDs = EventsDataManager.GetNextEventIDs(CurrentID, user.Id, user.IsGlobalAdmin(),
				100,
				CurrentSearchCriteria);

			nCurrentIndex = this.ListEventIDs.IndexOf(this.CurrentID);

			// 5. We reached the end
			if (nCurrentIndex >= 0 && nCurrentIndex < this.ListEventIDs.Count - 1)
			{
				next = this.ListEventIDs[nCurrentIndex + 1];
			}
		}

		// 6. Render the next event
		if (next > 0)
		{
			this.CurrentID = next;
		}
		else
		{ // no more events to next iterate over (even if we iterated over all events)
			m_titleDetails.FadingNotificationText = Resources.StringTable.TABLE_TITLE_NOTIFICATION_NO_NEXT_EVENT;
			m_titleDetails.ShowFadingNotification();
		}
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// If the user pressed the 'previous' link button in the the details view.
	/// Reloads the page with the Id of the previous event.
	/// </summary>
	/// <remarks>
	/// The CurrentSearchCriteria are used because the search fields which has
	/// generated the input may have changed.
	/// </remarks>
	/// ------------------------------------------------------------------------
	protected void DetailsPreviousButtonClick()
	{
		// Iterate over all available events. If the end is reached we load more
		// events. OK we stop if the search is query end.
		// [previous button is hidden if the end has reached anyway but we need to
		// iterate over all events]

		var user = MMIdentity.UserInfo;
		
		// 1. Load all events always for 'first time iteration' or the requested event cannot be found in the ids list
		if (this.ListEventIDs == null || this.ListEventIDs.Count == 0)
		{
			this.ListEventIDs = EventsDataManager.GetPreviousEventIDs(CurrentID, user.Id, user.IsGlobalAdmin(),
				100,
				CurrentSearchCriteria);
		}

		// 2. If the event is only available, find the previous event in the loaded ids
		int nCurrentIndex = this.ListEventIDs.IndexOf(this.CurrentID);
		int previous = -1;

		// 3. Query for the previous ID
		if (nCurrentIndex > 0 && nCurrentIndex < this.ListEventIDs.Count)
		{
			previous = this.ListEventIDs[nCurrentIndex - 1];
		}
		else
		{
			// 4. Load the previous event count and repeat (#2.)
			 this.ListEventIDs = EventsDataManager.GetPreviousEventIDs(CurrentID, user.Id, user.IsGlobalAdmin(),
				100,
				CurrentSearchCriteria);

			 nCurrentIndex = this.ListEventIDs.IndexOf(this.CurrentID);

			// 5. We reached the end
			 if (nCurrentIndex > 0 && nCurrentIndex < this.ListEventIDs.Count)
			 {
				 previous = this.ListEventIDs[nCurrentIndex - 1];
			 }
		}

		// 6. Render the previous event
		if (previous > 0)
		{
			this.CurrentID = previous;
		}
		else
		{ // no more events to next iterate over (even if we iterated over all events)
			m_titleDetails.FadingNotificationText = Resources.StringTable.TABLE_TITLE_NOTIFICATION_NO_PREVIOUS_EVENT;
			m_titleDetails.ShowFadingNotification();
		}
	}

	#endregion
	#endregion


	#region Details stuff, bound to events
	/// ------------------------------------------------------------------------
	/// <summary>
	/// Adds the content in form of a table to the HTML page which represent
	/// the reaise event content.
	/// </summary>
	/// <param name="strHeaderText">
	/// An error or verbose text containing information about the success of this
	/// function; or an empty string if no error or information is provided.
	/// </param>
	/// <param name="pageHeaderInfoType">
	/// Defines the type of the page header if the result returns an error.
	/// </param>
	/// ------------------------------------------------------------------------
	private void GetSingleEventMessage(out string strHeaderText, out PageHeaderInfoType pageHeaderInfoType)
	{
		m_mmTableDetails.IncludeDescriptionHeaderStyleSheet = false;
		m_mmTableDetails.CellPadding = 0;
		m_mmTableDetails.CellSpacing = 0;
		m_mmTableDetails.CssClass = (!String.IsNullOrEmpty(m_mmTableDetails.CssClass) ? m_mmTableDetails.CssClass + " " : "") + CSS_CLASS_TABLE_SECONDARY_VIEW_DYN;
		m_mmTableDetails.TableControlsToAppend = MMTable.TableControls.NoControls;
		m_mmTableDetails.DescriptionHeader.IsActive = false;

		EnsureMMTableDesign(m_mmTableDetails, true);

		EventDetailsHelper eventDetailsHelper = new EventDetailsHelper();

		// use current DateTimeManager
		eventDetailsHelper.DateTimeManager = this.DateTimeManager;

		// add the detail table content
		eventDetailsHelper.DisplaySingleEventDetails(m_mmTableDetails,
			CurrentID, true /*bTableViewSupressed*/, out strHeaderText, out pageHeaderInfoType);
	}
	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when the back button in the upper right corner is clicked.
	/// </summary>
	/// <param name="sender">
	/// The object where the event was handled.
	/// </param>
	/// <param name="e">An EventArgs that contains no event data.</param>
	/// ------------------------------------------------------------------------
	protected void m_btBack_OnClick(object sender, System.EventArgs e)
	{
		UrlManager.Redirect(WebIOHelper.GetInstance().RemoveRequestParamsFromActualUrl(RequestParam.ReqParams.action, RequestParam.ReqParams.id));
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Creates a new policy based on the current viewable event.
	/// </summary>
	/// ------------------------------------------------------------------------
	protected void OnCreatePolicyClicked()
	{
		if (this.CurrentID > 0)
			UrlManager.Redirect("PolicyAlertsEdit.aspx?EventID=" + this.CurrentID.ToString());
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Reveals the xml view of the alert and its additional metadata.
	/// </summary>
	/// ------------------------------------------------------------------------
	protected void OnShowXmlClicked()
	{
		// ShowXml is removed before HideXml is added, so the two toggles never appear together.
		RemoveActionBarButton(ActionBarButtons.ShowXml);
		SetActionBar(ActionBarButtons.HideXml, false);

		m_plXmlMessage.Visible = true;
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Hides the xml view of the alert and its additional metadata.
	/// </summary>
	/// ------------------------------------------------------------------------
	protected void OnHideXmlClicked()
	{
		RemoveActionBarButton(ActionBarButtons.HideXml);
		SetActionBar(ActionBarButtons.ShowXml, false);

		m_plXmlMessage.Visible = false;
	}

	/// <summary>
	/// Sets the raw XML data of the event message for display after formatting
	/// its values.
	/// </summary>
	/// <remarks>
	/// Transforms the streaming of XML data into a well defined view of the
	/// defined structure. All values will be extracted from the XPath equation
	/// and formated for display before the XSLT stylesheet is applied.
	/// </remarks>
	/// <param name="strXml">The streaming XML data.</param>
	/// ------------------------------------------------------------------------
	private void SetMessageXml(string strXml)
	{
		MessageConverter converter = new MessageConverter();
		CXMLMessage xmlMessage = new CXMLMessage();

		#region Create Formated XML String using XSLT

		xmlMessage.LoadFromString(strXml);
		string[] arrayXPaths = new string[]{
			"mm_message/mm_header/@to",
			"mm_message/mm_body",
			"mm_message/mm_header/@strref",
			"mm_message/mm_header/@subject",
			"mm_message/mm_attachments/item[@name=\"attachments\"]/value",
			"mm_message/mm_meta/item[@name=\"Name\"]/value",
			"mm_message/mm_meta/item[@name=\"ComputerDomain\"]/value",
			"mm_message/mm_meta/item[@name=\"ComputerName\"]/value",
			"mm_message/mm_meta/item[@name=\"ComputerID\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField1\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField2\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField3\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField4\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField5\"]/value",
			"mm_message/mm_meta/item[@name=\"LastTimeStateModified\"]/value",
			"mm_message/mm_meta/item[@name=\"ModifiedBy\"]/value",
			"mm_message/mm_meta/item[@name=\"OwnerName\"]/value",
			"mm_message/mm_meta/item[@name=\"RelatedID\"]/value",
			"mm_message/mm_meta/item[@name=\"RepeatCount\"]/value",
			"mm_message/mm_meta/item[@name=\"ReolutionState\"]/value",
			"mm_message/mm_meta/item[@name=\"ResolvedBy\"]/value",
			"mm_message/mm_meta/item[@name=\"RuleID\"]/value",
			"mm_message/mm_meta/item[@name=\"Severity\"]/value",
			"mm_message/mm_meta/item[@name=\"Source\"]/value",
			"mm_message/mm_meta/item[@name=\"TimeAdded\"]/value",
			"mm_message/mm_meta/item[@name=\"TimeLastModified\"]/value",
			"mm_message/mm_meta/item[@name=\"TimeRaised\"]/value",
			"mm_message/mm_meta/item[@name=\"Url\"]/value",
			"mm_message/mm_meta/item[@name=\"AlertParams\"]/value",
			"mm_message/mm_meta/item[@name=\"Category\"]/value",
			"mm_message/mm_meta/item[@name=\"Component\"]/value",
			"mm_message/mm_meta/item[@name=\"Context\"]/value",
			"mm_message/mm_meta/item[@name=\"AlertParams\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField1\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField2\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField3\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField4\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField5\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField9\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField8\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField7\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField6\"]/value",
			"mm_message/mm_meta/item[@name=\"CustomField10\"]/value",
			"mm_message/mm_meta/item[@name=\"Description\"]/value",
			"mm_message/mm_meta/item[@name=\"DisplayString\"]/value",
			"mm_message/mm_meta/item[@name=\"Name\"]/value",
			"mm_message/mm_meta/item[@name=\"MonitoringToolName\"]/value",
			"mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value"};

		FormatXmlMessageValues(arrayXPaths, ref xmlMessage, converter);

		XslTransform xslTransform = new XslTransform();
		xslTransform.Load(Server.MapPath("~/styles/msgdata.xsl"));

		m_xmlMessage.Document = xmlMessage.GetXmlDocument();
		m_xmlMessage.Transform = xslTransform;

		#endregion
	}

	/// <summary>
	/// Performs the specified XPath node value from the specified CXMLMessage
	/// to format it in a readable form. After that the formated node will be 
	/// returned.
	/// </summary>
	/// <param name="arrayXPaths">
	/// A string array containing formated XPath's.
	/// </param>
	/// <param name="xmlMessage">
	/// Modifieable XML message object.
	/// </param>
	/// <param name="msgConverter">
	/// Message leight converter object, to change text.
	/// </param>
	private static void FormatXmlMessageValues(string[] arrayXPaths, ref CXMLMessage xmlMessage, MessageConverter msgConverter)
	{
		foreach (var strXpath in arrayXPaths)
		{
			// Paths that are missing or empty are skipped, so nodes the message does not contain
			// are never created.
			string strValue = xmlMessage.GetNodeValue(strXpath);

			if (String.IsNullOrEmpty(strValue) == false)
			{
				// Each value is wrapped at 70 characters. The converter's <br /> line breaks are
				// turned back into CRLF because the text goes into an XML node, not HTML.
				xmlMessage.PutNode(strXpath, msgConverter.FormatMessageText(strValue, 70, false).Replace("<br />", "\r\n"));
			}
		}
	}
	#endregion


	#region Helper Methods

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Translates the custom text of the passed event name. The event name will
	/// be compared in its representation as string,because the serval name are
	/// different compared to this one here.
	/// </summary>
	/// <param name="strEventName">
	/// The event name respresentation string.
	/// </param>
	/// <returns>
	/// A string containing the text to the passed event name.
	/// </returns>
	/// ------------------------------------------------------------------------
	private static string GetEventTypeText(string strEventName)
	{
		switch (strEventName)
		{
			//shows red icon: new message
			case "DataRead":
			case "DA_InitialRead":
			// The event names are matched by exact, case-sensitive string. Any other name falls to
			// the unknown text.
			case "AE_Event":
			case "NewAlert":
			case "NewConnectorEvent":
				return Resources.StringTable.EVENT_TYPE_NEW;

			//show yellow icon: message update
			case "DA_ValueChange":
			case "AE_RefreshEvent":
			case "AlertUpdate":
				return Resources.StringTable.EVENT_TYPE_UPDATE;

			//isn't shown
			case "HeartBeatReply":
				return Resources.StringTable.EVENT_TYPE_HEARTBEAT;

			//isn't shown
			case "ReplyToEA":
				return Resources.StringTable.EVENT_TYPE_REPLY;

			default:
				return Resources.StringTable.EVENT_TYPE_UNKNOWN;
		}
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Returns an image icon to the passed event name. The presentation as string
	/// is used to detect which kind of image should be returned.
	/// </summary>
	/// <param name="strEventName">
	/// The event name representation sting.
	/// </param>
	/// <returns>
	/// An <see cref="Image"/> object containing the icon file to the specified
	/// event name.
	/// </returns>
	/// ------------------------------------------------------------------------
	private static Image GetEventTypeIcon(string strEventName)
	{
		switch (strEventName)
		{
			//shows red icon: new message
			case "DataRead":
			case "DA_InitialRead":
			case "AE_Event":
			case "NewAlert":
			case "NewConnectorEvent":
				return new Image() { ImageUrl = IMAGE_URL_ICON_TYPE_NEW };

			//show yellow icon: message update
			case "DA_ValueChange":
			case "AE_RefreshEvent":
			case "AlertUpdate":
				return new Image() { ImageUrl = IMAGE_URL_ICON_TYPE_UPDATE };

			// shows generic event
			default:
				return new Image() { ImageUrl = IMAGE_URL_ICON_TYPE_GENERIC};
		}
	}
	#endregion
	#region Page Form Initalization

	///-------------------------------------------------------------------------
	/// <summary>
	/// Overrides <see cref="BasePage.Page_Init (Object,EventArgs)"/> to check licensed modules.
	/// </summary>
	/// <param name="sender">
	/// The (base) page which raised the event (<see cref="BasePage"/>).
	/// </param>
	/// <param name="e">
	/// Additional arguments.
	/// </param>
	protected override void Page_Init (object sender, EventArgs e)
	{
		//always check the license and if gridview is available
		if (ModuleManager.GetLicensedModules(ConfigurationTypes.EventSource).Count <= 0)
		{
			RedirectForInsufficientLicense();
		}

		// The page size is applied before base.Page_Init, so the grid's paging is set before the
		// base page initializes.
		this.titleOverview.SetPageSize(this.gridViewOverview);
		
		//base call is at the end, as in the specification
		base.Page_Init(sender, e);
	}
	#endregion
	#region All other handler methods like TitleOverview, etc...
	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when the number of records per page of the overview is changed.
	/// </summary>
	/// <param name="sender">
	/// The title control raising the event.
	/// </param>
	/// <param name="e">
	/// An <see cref="EventArgs"/> that contains the event data.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void m_titleOverview_NumRecordsPerPageChanged(object sender, EventArgs e)
	{
		// m_listEvents is filled only when OnSelecting has run earlier in this request. Otherwise
		// it is null here.
		titleOverview.OnChangeNumberOfRecords(gridViewOverview, m_listEvents);
	}

	/// ------------------------------------------------------------------------
	/// <summary>
	/// Occurs when the automatic refresh of the overview is triggered.
	/// </summary>
	/// <param name="sender">
	/// The title control raising the event.
	/// </param>
	/// <param name="e">
	/// An <see cref="EventArgs"/> that contains the event data.
	/// </param>
	/// ------------------------------------------------------------------------
	protected void titleOverview_AutoRefreshTriggered(object sender, EventArgs e)
	{
		gridViewOverview.DataBind();
	}
	#endregion
}
