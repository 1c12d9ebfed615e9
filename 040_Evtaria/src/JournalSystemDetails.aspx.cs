/*
 * Shows the details of one system log event. Page_Init loads the event for the current ID and
 * user, binds it to the general form, and builds the list of action bar buttons. If the event is
 * not found, it saves an error message in session and redirects to the referrer. Page_PreRender
 * sends that button list to the client as a startup script. Client postbacks arrive in
 * RaisePostBackEvent as a button name, and only CreatePolicyFromEvent leads to an action: a
 * redirect to the policy editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.DataAccess.EA.SystemLog;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Roles;

public partial class pages_JournalSystemDetails : DetailsPage, IPostBackEventHandler
{
    /// <summary>
    /// Returns the event built in Page_Init; it stays null until that step has bound an event.
    /// </summary>
    protected override object CurrentItem
    {
        get { return EventInfo; }
    }

    protected override HeaderControl Header
    {
        get { return m_header; }
    }

    protected override TabHeader TabHeaderControl
    {
        get { return null; }
    }

    protected State State
    {
        get { return m_state; }
    }

    private State m_state;

    /// <summary>
    /// Kept in session under a fixed key, so it survives across requests of the same session;
    /// Page_Init redirects here when the event lookup fails.
    /// </summary>
    protected string Referrer
    {
        get { return Session["JournalSystemDetails.Referrer"] as string; }
        set { Session["JournalSystemDetails.Referrer"] = value; }
    }

    protected override PermissionRequirement[] RequiredPermissions
    {
        get { return PermissionRequirements.ViewSystemLog; }
    }

    public SystemEventInfo EventInfo { get; set; }

    public pages_JournalSystemDetails()
    {
        // The State helper wraps this page instance's ViewState, so its values follow the page
        // through postbacks.
        m_state = new State(ViewState, this);
    }

    protected override void Page_Init(object sender, EventArgs e)
    {
        // The user's ID and global-admin flag are passed along, so the lookup depends on who asks;
        // a null result is treated as not found.
        Evtaria.DataAccess.EA.Database.MMEVENT systemEvent = SystemLogDataManager.GetById(CurrentID, MMIdentity.ID, MMIdentity.IsGlobalAdmin);

        if (systemEvent == null)
        {
            SaveMessageInSession(Resources.StringTable.ERROR_JOURNAL_SYSTEM_EVENT_NOT_FOUND, PageHeaderInfoType.Error);

            UrlManager.Redirect(Referrer, true);
            // Stops the rest of init from running with a null event.
            return;
        }

        SetBackButton(m_btBack, Resources.StringTable.MESSAGEBOX_MENU_BACK, Resources.StringTable.ACTION_BACK_ALL_SYSTEMLOG, "JournalSystem.aspx");

        EventInfo = new SystemEventInfo(systemEvent, null, null);
        m_formGeneral.DataSource = EventInfo;
        m_formGeneral.DataBind();

        // This must run before any button is added, because it creates a fresh CurrentButtons
        // list; the create-policy button is then added only for users with the CreatePolicy
        // permission.
        InitActionBar();
        if (ValidatePermissions(MMIdentity.UserInfo, PermissionRequirements.CreatePolicy))
        {
            CurrentButtons.Add(ActionBarButtons.CreatePolicyFromEvent);
        }
    }

    protected override void Page_PreRender(object sender, EventArgs e)
    {
        base.Page_PreRender(sender, e);

        // Runs after Page_Init has filled CurrentButtons, so the script gets the final button set.
        UpdateActionBar();
    }

    protected void m_phTriggeredPolicies_DataBinding(object sender, EventArgs e)
    {
        PlaceHolder placeholder = sender as PlaceHolder;
        // The data item comes from the naming container bound to EventInfo; anything that is not a
        // SystemEventInfo leaves the placeholder empty.
        SystemEventInfo infoItem = DataBinder.GetDataItem(placeholder.NamingContainer) as SystemEventInfo;
        if (infoItem == null)
            return;

        List<LinkInfo> linkList = PolicyUIManager.GetTriggeredPolicyLinks(MMIdentity, infoItem.TriggeredPolicies);
        for (int index = 0; index < linkList.Count; index++)
        {
            WebControl control = linkList[index].ToDefaultControl();

            // The comma goes inside every control except the last: links A, B and C render as
            // "A,", "B,", "C".
            if (index < linkList.Count - 1)
                control.Controls.Add(new Literal() { Text = "," }); // separate with commas

            placeholder.Controls.Add(control);
        }
    }

    protected void m_btCreatePolicy_Click(object sender, EventArgs e)
    {
        // Redirects only for a positive current ID; otherwise the click does nothing.
        if (CurrentID > 0)
        {
            UrlManager.Redirect(String.Format("PolicyAlertsEdit.aspx?EventSourceTypes={0}&EventID={1}", 2, CurrentID));
        }
    }

    protected void m_btBack_Click(object sender, EventArgs e)
    {
    }
    
    #region Action Bar
    /// <summary>
    /// List of the event names raised by our page that need to be handled
    /// Identification is done by button ID.
    /// </summary>
    protected enum ActionBarButtons
    {
        Cancel,
        Previous,
        Next,
        Save,
        SaveClose,
        Refresh,
        Add,
        AddLimit,
        Delete,
        DeleteThis,
        Copy,
        NotificationProfile,
        CreatePolicyFromEvent,
        Back,
        CreateNew,
        TestCode,
        DownloadScriptFile,
        UploadScriptFile
    }

    protected List<ActionBarButtons> CurrentButtons { get; set; }

    public void RaisePostBackEvent(string strButtonId)
    {

        ActionBarButtons currentButton;
        // Names that are not ActionBarButtons members are ignored.
        if (!EnumTryParse<ActionBarButtons>(strButtonId, out currentButton))
        {
            return;
        }

        // raise the event
        if (currentButton == ActionBarButtons.CreatePolicyFromEvent)
            m_btCreatePolicy_Click(null, null);
    }

    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
    }

    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        // True replaces the current buttons; false appends, and a button already in the list is
        // added again.
        if (bHideOtherButtons)
        {
            CurrentButtons.Clear();
        }

        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        CurrentButtons = new List<ActionBarButtons>();        
        // init the action bar
        ScriptManager.RegisterStartupScript(this, this.GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        // send a list of parameters, which is of forme '[a,b,c,...]'
        string buttonList = string.Empty;
        if (CurrentButtons != null)
        {
            // For example, [CreatePolicyFromEvent] produces
            // "updateActionBar(['CreatePolicyFromEvent']);", while a null or empty list produces
            // "updateActionBar([]);".
            buttonList  = string.Join(", ", CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());
        }

        ScriptManager.RegisterStartupScript(this, this.GetType(), "updateActionBar", string.Format(";updateActionBar([{0}]);", buttonList), true);
    }    
    #endregion
}
