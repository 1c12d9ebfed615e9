/*
 * Shows the callouts the user may view in a paged grid, with Refresh, Add and Delete commands that
 * come back from a client-side action bar as postback events. Page_Init sets the header and
 * registers the action bar start script. When the grid binds, OnSelecting loads one page of
 * callouts through CalloutManager, turns them into CalloutView rows and sets the total count and
 * what is visible. Page_PreRender writes the paging index and tag into the page state and sends
 * the enabled buttons to the client. The page index is kept in session so paging lasts from one
 * request to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Roles;

/// <summary>
/// The overview page with the callouts.
/// </summary>
public partial class CalloutsPage : OverviewPage, IPostBackEventHandler
{
    protected HeaderControl m_header;
    protected ScriptManagerProxy m_scriptManagerProxy;

    protected UpdatePanel UpdatePanelContent;
    protected HtmlGenericControl m_divOverviewContentNone;
    protected HtmlGenericControl m_divContent;
    protected TableTitleControl m_titleOverview;
    protected GridView m_gridOverview;
    protected LinqDataSource DataSource;
    protected HtmlGenericControl m_divCheckboxSelectAll;
    protected CheckBox m_checkBoxAll;
    /// <summary>
    /// Number of callouts returned by the latest OnSelecting; OnDeleteClicked reads it after
    /// rebinding to tell whether the current page came back empty.
    /// </summary>
    private int LastSelectedCount { get; set; }

    /// <summary>
    /// Raw data for the page bound last, handed to the title control when the records-per-page
    /// setting changes.
    /// </summary>
    private List<CalloutOverviewInfo> m_listCallouts;

    #region OverviewPage

    protected override List<string> RequiredComponents => new List<string> { "EmergencyCallouts" };

    protected override PermissionRequirement[] RequiredPermissions =>
        new[] { new PermissionRequirement { Type = PermissionTypes.ViewCallout, Scope = RoleManager.ANY_POSITIVE_SCOPE } };

    private int? CurrentPageIndex
    {
        // The cast with as gives null when nothing has been stored yet, so Page_PreRender falls
        // back to the grid's own PageIndex.
        get { return Session["Callouts.CurrentPageIndex"] as int?; }
        set { Session["Callouts.CurrentPageIndex"] = value; }
    }


    protected override void Page_Init( Object sender, EventArgs e )
    {
        base.Page_Init( sender, e );

        // The page size is applied before any binding, so the first select already asks for the
        // right number of rows.
        m_titleOverview.SetPageSize( m_gridOverview );
        m_scriptManagerProxy.Scripts.Add( new ScriptReference( "../scripts/common/common" + JS ) );

        // A referring page that could not find its item shows an error header once; clearing its
        // state keeps the error from showing again on later requests.
        if( ReferringPageState != null && ReferringPageState.StateType == PageStateTypes.ItemNoFound )
        {
            m_header.SetHeader( Resources.StringTable.CALLOUTS_ERROR_NOT_FOUND, HeaderTypes.Error );
            ReferringPageState.Clear();
            ReferringPageState = null;
        }
        else
        {
            m_header.SetHeader( Resources.StringTable.CALLOUTS_OVERVIEW_HEADER, HeaderTypes.Info );
        }

        InitActionBar();
    }

    protected override void Page_Load( Object sender, EventArgs e )
    {
        base.Page_Load( sender, e );
        // A preset tag restores the filter that was selected when the page state was saved.
        if( PresetPageState != null && !string.IsNullOrEmpty( PresetPageState.Tag ) )
        {
            m_titleOverview.SelectedTag = PresetPageState.Tag;
        }
    }

    protected override void Page_PreRender( Object sender, EventArgs e )
    {
        // Example: session holds 2 while the grid reports 0, so PagingIndex is stored as 2.
        CurrentPageState.PagingIndex = CurrentPageIndex ?? m_gridOverview.PageIndex;
        CurrentPageState.Tag = m_titleOverview.SelectedTag;

        UpdateActionBar();
        // The empty-state block is only ever switched on here, never hidden.
        if( RowCount == 0 )
        {
            m_divOverviewContentNone.Visible = true;
        }

        base.Page_PreRender( sender, e );
    }

    private enum View
    {
        Overview = 1,
        Details
    }

    #region Callback

    protected void OnRefreshClicked()
    {
        m_gridOverview.DataBind();
        m_header.SetHeader(
            string.Format( Resources.UserMessages.HEADER_TEXT_DETAILS_REFRESH, DateTimeManager.GetDisplayNow().ToLongTimeString() ),
            HeaderTypes.Info );
    }

    protected void OnAddClicked()
        => UrlManager.Redirect( GetAddURL( "CalloutsEdit.aspx" ) );

    protected void OnDeleteClicked()
    {
        // Collects the integer data keys of the checked rows; for example, rows 0 and 2 checked
        // with keys 15 and 42 give [15, 42].
        List<int> selection = m_gridOverview.Rows.Cast<GridViewRow>().Select( row => new {
                Row = row,
                CheckBoxControl = row.Cells[0].FindControl( "chkRowSelector" )
            } )
            .Where( c => c != null && ((CheckBox) c.CheckBoxControl).Checked )
            .Select( c => Convert.ToInt32( m_gridOverview.DataKeys[c.Row.RowIndex].Value ) ).ToList();
        if( selection.Count == 0 )
        {
            m_header.SetHeader(
                Resources.StringTable.CALLOUT_OVERVIEW_NONE_SELECTED,
                HeaderTypes.Error );
            return;
        }
        var userInfo = MMIdentity.Current?.UserInfo;

        // Delete is scoped by the user's EditCallout scope, not by the ViewCallout scope used for
        // listing.
        var scope = RoleManager.GetUserScope( userInfo, PermissionTypes.EditCallout );
        CalloutManager.Delete( userInfo, scope, selection.ToArray() );
        m_header.SetHeader( Resources.StringTable.CALLOUT_OVERVIEW_DATA_DELETED, HeaderTypes.OK );

        // Update GridView
        m_checkBoxAll.Checked = false;
        m_gridOverview.DataBind();
        // LastPageIndex holds the start row of the last select. Example: with 10 per page,
        // deleting every row on the third page rebinds from row 20 and gets 0 rows. PageIndex then
        // drops to 1 and rows 10 to 19 are shown.
        if( LastSelectedCount == 0 && LastPageIndex > 0 )
        {
            if( m_gridOverview.PageIndex > 0 ) m_gridOverview.PageIndex--;
            m_gridOverview.DataBind();
        }

        UpdateActionBar();
    }

    #endregion

    protected void OnDataBound( Object sender, EventArgs e )
    {
        // The preset paging index is used only while the grid still has that many pages, so a
        // shrunken result set can't point past its end.
        if( PresetPageState != null && m_gridOverview.PageCount > PresetPageState.PagingIndex )
        {
            m_gridOverview.PageIndex = PresetPageState.PagingIndex;
        }
    }

    protected void OnPageIndexChanged( Object sender, EventArgs e )
    {
        m_checkBoxAll.Checked = false;
        // Stored in session so Page_PreRender and later requests can see the page the user moved
        // to.
        CurrentPageIndex = m_gridOverview.PageIndex;
    }

    protected void OnSelecting( Object sender, LinqDataSourceSelectEventArgs e )
    {
        ResetRowCount();
        // StartRowIndex is a row offset, not a page number.
        LastPageIndex = e.Arguments.StartRowIndex;
        int? maxNumberOfRecords = e.Arguments.MaximumRows;
        UserInfo userInfo = MMIdentity.Current.UserInfo;

        ScopeTypes scope = RoleManager.GetUserScope( userInfo, PermissionTypes.ViewCallout );

        // Paging is done on the server: only MaximumRows callouts starting at StartRowIndex are
        // fetched.
        List<CalloutOverviewInfo> callouts = m_listCallouts = CalloutManager.GetOverviewInfo(
                                                                                    userInfo,
                                                                                    scope,
                                                                                    e.Arguments.StartRowIndex,
                                                                                    maxNumberOfRecords )
                                                                                .ToList();
        var resultCallouts = new List<CalloutView>();
        LastSelectedCount = callouts.Count;
        foreach( CalloutOverviewInfo callout in callouts )
        {
            var calloutView = new CalloutView {
                Id = callout.ID,
                Code = callout.Code,
                Name = callout.Name
            };
            // The edit right is checked for each callout on its own, so rows on one page can
            // differ.
            calloutView.CanEdit = RoleManager.HasEditCalloutPermissions( MMIdentity.UserInfo, callout.ID );
            // A callout with no last callout time shows a placeholder text instead of a date.
            if(callout.LastCallout == null){
                calloutView.LastCallout = Resources.StringTable.CALLOUT_OVERVIEW_LASTCALLOUT_NONE;
            }else{
                calloutView.LastCallout = DateTimeManager.GetDateTimeDisplayString(callout.LastCallout.Value);
            }
            resultCallouts.Add( calloutView );
        }
        foreach( CalloutView callout in resultCallouts )
        {
            callout.Grid = m_gridOverview;
            callout.EditURL = GetEditURL( "CalloutsEdit.aspx", callout.Id );
        }
        e.Result = resultCallouts;
        // The total lets the grid work out its page count; 25 rows at 10 per page give 3 pages.
        e.Arguments.TotalRowCount = RowCount;
        // Disable Paging and Table Header if there is nothing to page
        var dataAvailable = RowCount > 0;
        m_titleOverview.Visible = dataAvailable;
        m_gridOverview.Visible = dataAvailable;
        m_divCheckboxSelectAll.Visible = dataAvailable;
        m_titleOverview.UpdatePagingInformation( RowCount, m_gridOverview.PageIndex );

        // The select-all block gets a different top margin depending on whether the rows span more
        // than one page.
        if( RowCount > m_gridOverview.PageSize )
        {
            m_divCheckboxSelectAll.Style.Add( HtmlTextWriterStyle.MarginTop, "-28px" );
        }
        else
        {
            m_divCheckboxSelectAll.Style.Add( HtmlTextWriterStyle.MarginTop, "6px" );
        }
    }

    protected void OnSelectAllChanged( Object sender, EventArgs e )
    {
        IEnumerable<CheckBox> checkBoxes =
            m_gridOverview.Rows.Cast<GridViewRow>()
                .Select( row => row.Cells[0].FindControl( "chkRowSelector" ) as CheckBox );
        foreach( CheckBox checkBox in checkBoxes )
        {
            // Disabled checkboxes keep their current state when select-all changes.
            if( checkBox != null && checkBox.Enabled ) checkBox.Checked = m_checkBoxAll.Checked;
        }
    }

    protected void OnTagSelected( String selectTag )
    {
        ResetRowCount();
        // A new tag filter always starts again at the first page.
        m_gridOverview.PageIndex = 0;
        m_gridOverview.DataBind();
    }

    protected override int GetRowCount()
    {
        UserInfo userInfo = MMIdentity.Current.UserInfo;

        // Uses the same ViewCallout scope as OnSelecting, so the total matches the rows that are
        // paged.
        ScopeTypes scope = RoleManager.GetUserScope( userInfo, PermissionTypes.ViewCallout );
        return CalloutManager.GetCount( userInfo, scope );
    }

    #endregion

    #region IPostBackEventHandler

    protected List<ActionBarButtons> CurrentButtons { get; set; }

    public void RaisePostBackEvent( string strButtonId )
    {
        // The postback argument is an ActionBarButtons name; an argument that does not parse is
        // ignored. For example, "Delete" leads to OnDeleteClicked.
        if( !EnumTryParse<ActionBarButtons>( strButtonId, out var id ) )
            return;


        switch( id )
        {
            default:
                return;
            case ActionBarButtons.Refresh:
                OnRefreshClicked();
                break;
            case ActionBarButtons.Delete:
                OnDeleteClicked();
                break;
            case ActionBarButtons.Add:
                OnAddClicked();
                break;
        }
    }

    /// <summary>
    /// These names are sent to the client by UpdateActionBar and come back as postback arguments,
    /// so renaming a member changes that contract.
    /// </summary>
    protected enum ActionBarButtons
    {
        Refresh,
        Add,
        Delete
    }

    private void InitActionBar()
    {
        // Registered once per request under a fixed key, so the call is emitted only once.
        Page.ClientScript.RegisterStartupScript(
            GetType(),
            "initActionBar",
            ";initActionBar();",
            true );
    }

    private void UpdateActionBar()
    {
        // Refresh is always offered. Add needs the create right. Delete also needs at least one
        // row.
        var buttons = new List<CalloutsPage.ActionBarButtons> {
            CalloutsPage.ActionBarButtons.Refresh
        };
        if( RoleManager.ValidatePermissions( MMIdentity.Current.UserInfo, PermissionRequirements.CreateCallout ) )
        {
            buttons.Add( CalloutsPage.ActionBarButtons.Add );
        }
        if( RowCount > 0 && RoleManager.ValidatePermissions( MMIdentity.Current.UserInfo, PermissionRequirements.EditCallout ) )
        {
            buttons.Add( CalloutsPage.ActionBarButtons.Delete );
        }
        // Example: Refresh and Add give "'Refresh', 'Add'", which is emitted as
        // ";updateActionBar(['Refresh', 'Add']);".
        var enabledButtonsJsList = string.Join( ", ", buttons.Select( s => string.Format( "'{0}'", s.ToString() ) ).ToArray() );

        Page.ClientScript.RegisterStartupScript(
            GetType(),
            "updateActionBar",
            string.Format( ";updateActionBar([{0}]);", enabledButtonsJsList ),
            true );
    }
    #endregion


    protected void m_titleOverview_NumRecordsPerPageChanged( object sender, EventArgs e )
    {
        // Passes the rows from the latest select together with the grid, so the title control can
        // apply the new page size.
        m_titleOverview.OnChangeNumberOfRecords( m_gridOverview, m_listCallouts );
    }
}
