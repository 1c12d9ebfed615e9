/*
 * Serves a page that lists message routes and edits one route at a time. The overview is a table
 * of routes with delete checkboxes; the detail form holds the name, tenants, media type, prefixes
 * or push device, distribution mode and an ordered list of services. The media type, push device
 * and service list being edited are kept in session state. The page's postback handlers and the
 * static web methods SelectChannel and GetAvailableServices, which client script calls, write that
 * state; InitMembersFromPostBack, the validators and the grid binding read it back. Page_Init
 * fills the selectors and starts the action-bar button list. The add, edit, save, delete and load
 * handlers then fill RoutingEntry and choose the summary or detailed view, and Page_PreRender
 * sends the collected buttons to the client as a script call. ClearSession runs on a first request
 * and on a fresh add or edit, so values from a previously edited route do not carry over into a
 * new form.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration;
using Evtaria.Models.Modules;
using Evtaria.Web.Helper;
using Evtaria.Web.Http;
using Evtaria.Web.Security;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Evtaria.Web.UI.Controls.PopupSelection;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MediaTypes = Evtaria.Common.Definitions.MediaType;

public class ConfigRouting : BasePage
{
    protected PlaceHolder m_phPageHeader;
    protected MultiView m_MultiView;
    protected View m_ViewSummary;
    protected MMTable m_MMTable;
    protected View m_ViewDetailed;
    protected MMTable m_mmTablePropsHeader;
    protected ExtendedTable m_tbRoute;
    protected Label m_labelProperty;
    protected Label m_labelValue;
    protected Label m_lblName;
    protected CustomValidator m_validatorNameExists;
    protected CustomValidator m_validatorRouteNameInvalid;
    protected TextBox m_txtName;
    protected HtmlTableRow m_trTenants;
    protected Label labelTenants;
    protected GroupedFieldValidator m_ValidateTenants;
    protected PopupControl m_pcTenants;
    protected HtmlTableRow m_trChannel;
    protected Literal labelChannel;
    protected GroupedFieldValidator m_channelSelectionValidator;
    protected PopupControl m_channelSelectionControl;
    protected HtmlTableRow m_trPrefixes;
    protected Label m_labelPrefixes;
    protected Label m_labelPrefixes2;
    protected TextBox m_tbPrefixes;
    protected HtmlTableRow m_trDevices;
    protected Label Label1;
    protected CustomValidator m_validatorPushDevice;
    protected PopupControl PushDevicesControl;
    protected PopupControl PushIPDevicesControl;
    protected Label m_labelMsgDistribution;
    protected DropDownList m_ddMsgDistribution;
    protected CustomValidator m_validatorNoConnections;
    protected UpdatePanel UpdatePanelContent;
    protected GridView ServicesGridView;
    protected MMTable m_MMTableMenuButtons;

    protected override PermissionRequirement[] RequiredPermissions
    {
        get { return PermissionRequirements.EditMessageRouting; }
    }

    /// <summary>
    /// Both objects are created fresh for each page instance. Page_Init hooks RoutingEntry to
    /// ViewState, and the action handlers refill it from the database, the posted form or session
    /// before it is used.
    /// </summary>
    public Evtaria.Web.UI.RoutingManager RoutingManager { get; set; } = new Evtaria.Web.UI.RoutingManager();
    public MessageRouteUI RoutingEntry { get; set; } = new MessageRouteUI();

    #region Session keys
    /// <summary>
    /// Session key that ClearSession removes together with the other route-editing keys.
    /// </summary>
    private const string SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS = "ROUTING_COMPONENTS_ITEMS_LISTS";
    /// <summary>
    /// Holds the selected push device code, such as BB or CISCO. SaveDeviceTypeInSession writes it,
    /// and GetDeviceType reads it for the push-device validator and the service lookups.
    /// </summary>
    private const string SESSION_KEY_ROUTING_DEVICE_ID = "ROUTING_DEVICE_ID";

    #endregion

    /// <summary>
    /// Client postback script for the select-services menu item. InitMenuButtons builds it with a
    /// 'Javascript:' prefix, which PostBackSelectServices strips again.
    /// </summary>
    private string m_strPostBackSelectServices = "";

    #region Page control methods

    public ConfigRouting() : base() { PageIconPath = "~/images/signpost_big.png"; }

    /// <summary>
    /// Runs on every request, postbacks included, so the device and media-type popups are refilled
    /// each time before the action handlers read their selections.
    /// </summary>
    protected override void Page_Init(object sender, EventArgs e)
    {
        #region Clear old values

        if (!IsPostBack)
        {
            // Only a first request drops leftover session state. Postbacks keep the media type,
            // device and service list the user is editing.
            ClearSession();
            RoutingManager.RefreshWorkMan = true;
        }

        #endregion

        #region Initialize controls

        // Links the route object to the page's ViewState before anything reads or sets its
        // properties.
        RoutingEntry.ViewState = ViewState;
        // A push device is offered only when at least one push channel of that device kind exists.
        // For example, with only Android and iOS channels the popup gets the iPhone and Android
        // items and no BB or WP item. Items are added in the order BB, WP, IOS, ANDROID.
        var bbAvailable = MediaChannelManager.GetMediaChannelsForMediaType(MediaType.MediaTypes.Push, false, false);
        var bbFound = bbAvailable.Exists(m => m.Device.Equals("BB"));
        var wpFound = bbAvailable.Exists(m => m.Device.Equals("WP"));
        var IOSFound = bbAvailable.Exists(m => m.Device.Equals("IOS"));
        var AndroFound = bbAvailable.Exists(m => m.Device.Equals("ANDROID"));

        if (bbFound)
        {
            PushDevicesControl.Items.Add(new TreeListItem(Resources.StringTable.LABEL_DEVICE_BB, "BB"));
        }
        if (wpFound)
        {
            PushDevicesControl.Items.Add(new TreeListItem(Resources.StringTable.LABEL_DEVICE_WP, "WP"));
        }
        if (IOSFound)
        {
            PushDevicesControl.Items.Add(new TreeListItem(Resources.StringTable.LABEL_DEVICE_IPHONE, "IOS"));
        }
        if (AndroFound)
        {
            PushDevicesControl.Items.Add(new TreeListItem(Resources.StringTable.LABEL_DEVICE_ANDROID, "ANDROID"));
        }
        // PushIP offers a single device kind, CISCO, and adds it only when a PushIP channel for
        // that device exists.
        if (MediaChannelManager.GetMediaChannelsForMediaType(MediaType.MediaTypes.PushIP, false, false).Exists(m => m.Device.Equals("CISCO")))
        {
            PushIPDevicesControl.Items.Add(new TreeListItem(Resources.StringTable.LABEL_DEVICE_CISCO, "CISCO"));
        }

        // The default layout shows the prefix row and hides the device row. DisplayRouteDetails
        // switches them for Push and PushIP routes.
        m_trPrefixes.Style.Add("display", "");
        m_trDevices.Style.Add("display", "none");

        if (!IsPostBack)
        {
            // The route ID is read from the id request parameter only on the first request; on
            // postbacks it is not re-read from the URL.
            CurrentID = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.id);
        }

        // Tenant and media-type selectors are set up only for edit and add, because the overview
        // needs neither. Edit passes the route ID; add passes null for a route that does not exist
        // yet.
        if (CurrentAction == StandardPageActions.edit)
        {
            RoutingEntry.ID = CurrentID;
            InitTenants(CurrentID);
            InitMediaTypeSelector();
        }
        else if (CurrentAction == StandardPageActions.add )
        {
            InitTenants(null);
            InitMediaTypeSelector();
        }

        #endregion

        // CurrentButtons is null until this runs. The view builders add to it later, and
        // Page_PreRender sends its contents to the client.
        InitActionBar();
    }

    protected override void Page_PreRender(object sender, EventArgs e)
    {
        base.Page_PreRender(sender, e);

        #region Update control states

        // The distribution dropdown is enabled on the client only when the route has fail-over
        // routes. ToLower turns True/False into the JavaScript literals true/false; for example,
        // with no fail-over routes the script is enableControl('<client id>', false).
        bool bPrimarySelected = RoutingEntry.FailOverRoutes?.Any() ?? false;
        string strMsgDistribution = "enableControl('" + m_ddMsgDistribution.ClientID + "', " + bPrimarySelected.ToString().ToLower() + ")";
        ScriptManager.RegisterStartupScript(this, this.GetType(), "updateFailOverModeControl", strMsgDistribution, true);

        #endregion

        #region Perform actions

        // Runs after the action handlers have added their buttons, so the script carries the final
        // set.
        UpdateActionBar();

        #endregion
    }

    protected override void OnPreRenderComplete(EventArgs e)
    {
        base.OnPreRenderComplete(e);
        // Set at the last stage before rendering, after DisplayRouteDetails has rewritten the
        // row's style, to give the device row the even-row class.
        this.m_trDevices.Attributes["class"] = "TableGeneralRowEven";
    }

    protected override void OnActionPageLoad(object sender, EventArgs e)
    {
        try
        {
            // An EditServices action is handed to Blank.aspx. Server.Transfer ends this request's
            // processing, so the route list below is not built for it.
            if (WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.action) == PAGE_ACTION_EDIT_SERVICES)
            {
                Server.Transfer("Blank.aspx", true);
            }
            else
            {
                // correct routes before display
                RoutingManager.CorrectRoutesServicesAndGuids();
            }
            // Shows the overview table. The other handlers also fall back to this view when a
            // security exception occurs.
            DisplayRoutes();

        }
        catch (SecurityException seex)
        {
            throw seex;
        }
    }

    protected override void OnActionAdd()
    {
        try
        {
            // On a postback the form values are already in RoutingEntry. Only the first display
            // starts from an empty route with ID 0 and fresh session state, so a new route never
            // picks up services from an earlier edit.
            if (!InitMembersFromPostBack())
            {
                InitRoutingEntry(0);
                ClearSession();
            }
            DisplaySiteHeader(m_phPageHeader, Resources.UserMessages.HEADER_TEXT_ROUTE_CONFIGURATION, PageHeaderInfoType.Info);
            DisplayRouteDetails();
        }
        catch (SecurityException)
        {
            // A security failure shows the route overview instead of the detail form.
            OnActionPageLoad(this, new EventArgs());
        }
        
    }

    protected override void OnActionSave()
    {
        try
        {
            try
            {
                // Same EditServices transfer as on page load; Server.Transfer stops the save from
                // continuing.
                if (WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.action) == PAGE_ACTION_EDIT_SERVICES)
                {
                    Server.Transfer("Blank.aspx", true);
                }

                // Rebuilds RoutingEntry from the posted form and from the session's media type,
                // device and services.
                InitMembersFromPostBack();

                // Lets RoutingManager put in a default name for the media type when the current
                // one is not accepted, then copies the result into the name box. This keeps the
                // redrawn form and the saved route in step.
                SetDefaultRouteName(RoutingEntry.MediaType);
                // The detail view is drawn before validation. If validation fails, the user then
                // sees the form with their input together with the error header.
                DisplayRouteDetails();

                // Runs the ValidateDetails group. On failure the method returns, and the page
                // re-renders with the error header that ValidateRoute set.
                if (!ValidateRoute())
                {
                    return;
                }

                SaveRoute();
                // After a successful save, redirecting to the bare path shows the overview, and a
                // browser refresh does not post the save again.
                UrlManager.Redirect(Request.Url.AbsolutePath);
            }
            catch (SecurityException)
            {
                OnActionPageLoad(this, new EventArgs());
            }
            catch (WebUIException wuiex)
            {
                throw wuiex;
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Any other failure becomes a generic database WebUIException, which the outer
                // catch shows in the page header. The ThreadAbortException raised when
                // Server.Transfer ends the request is caught above, so it is not reported as an
                // error.
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, ex);
            }
        }
        catch (WebUIException wuiex)
        {
            // Shows the error message in the page header instead of letting the exception leave
            // the page.
            HandleError(m_phPageHeader, wuiex.Message);
        }
    }

    private void SaveRoute()
    {
        // Computed before the insert, so the new-or-existing decision reflects the route as
        // submitted; an ID of 0 or below means a new route.
        bool bIsNewRoute = RoutingEntry.ID <= 0;

        if (RoutingManager.InsertOrUpdateRoute(RoutingEntry))
        {
            // Tenant assignments are written only when the route itself was stored, using
            // RoutingEntry.ID as the insert left it.
            TenantSelectionManager.SaveTenants(RoutingEntry.ID, EntityTypes.MessageRoute, m_pcTenants, bIsNewRoute);
        }
    }

    protected override void OnActionEdit(int nID)
    {
        try
        {
            try
            {
                // Set first, so that the postback rebuild below keeps working on the right route.
                RoutingEntry.ID = nID;

                #region Init member variables

                // The first display of an edit loads the route fresh from the database. Postbacks
                // keep working on the form and session copies instead.
                if (!InitMembersFromPostBack())
                {
                    InitRoutingEntry(nID);
                    ClearSession();

                    // correct routes before display
                    RoutingManager.CorrectRoutesServicesAndGuids();

                    // Replaces the blank entry created above with the stored route, after the
                    // route data has been corrected.
                    RoutingEntry = RoutingManager.GetRoute(nID);

                    if (RoutingEntry.MediaType == MediaType.MediaTypes.Push)
                    {
                        // For push routes the first prefix is the device code, for example 'IOS',
                        // and it selects the matching popup item.
                        this.PushDevicesControl.SelectedValue = RoutingEntry.Prefixes.FirstOrDefault();
                    }
                    else if (RoutingEntry.MediaType == MediaType.MediaTypes.PushIP)
                    {
                        this.PushIPDevicesControl.SelectedValue = RoutingEntry.Prefixes.FirstOrDefault();
                    }

                    // SRE-24466 : Save services from database into Session, 
                    // so we can pull latest information (such as: ServiceAddress) from database as each time user go to this page,
                    // to prevent this page is using the cache of Session to display old data
                    //
                    string[] services, serviceIds;
                    RoutingEntry.GetServices(out services, out serviceIds);
                    SaveServicesInSession(services, serviceIds);

                    // save MediaType to Session
                    SaveMediaTypeInSession(RoutingEntry.MediaType);

                    // save device to Session
                    if (RoutingEntry.MediaType == MediaType.MediaTypes.Push || RoutingEntry.MediaType == MediaType.MediaTypes.PushIP)
                    {
                        // Storing the device lets the push-device validator and the service
                        // lookups work without the user choosing it again.
                        SaveDeviceTypeInSession(RoutingEntry.Prefixes.FirstOrDefault());
                    }
                }

                #endregion

                DisplaySiteHeader(m_phPageHeader, Resources.UserMessages.HEADER_TEXT_ROUTE_CONFIGURATION, PageHeaderInfoType.Info);
                DisplayRouteDetails();
            }
            catch (SecurityException)
            {
                OnActionPageLoad(this, new EventArgs());
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, ex);
            }
        }
        catch (WebUIException wuiex)
        {
            // Errors here replace the header with an error message; the detail view may be only
            // partly set up.
            DisplaySiteHeader(m_phPageHeader, wuiex.Message, PageHeaderInfoType.Error);
        }
    }

    protected override void OnActionDelete()
    {
        try
        {
            try
            {
                ArrayList listToDelete = new ArrayList();

                // Each ticked overview checkbox posts a key made of the checkbox name, a space and
                // the route ID; for example, a key ending in '... 42' yields 42. A key with no
                // second token, or a non-numeric one, makes the parse throw and is skipped by the
                // catch.
                foreach (string key in Request.Form.AllKeys)
                {
                    if (key.IndexOf(CHECKBOX_TABLEITEM_NAME) != -1)
                    {
                        int nID = -1;
                        string[] messageID = key.Split(' ');

                        try
                        {
                            nID = int.Parse(messageID[1]);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        listToDelete.Add(nID);
                    }
                }

                // With nothing ticked, the overview is redrawn without a status message.
                if (listToDelete.Count == 0)
                {
                    DisplayRoutes();
                    return;
                }

                // Routes are deleted one at a time. An exception part way through leaves the
                // earlier deletions in place and reports the error in the header.
                foreach (int nID in listToDelete)
                {
                    RoutingManager.DeleteRoute(nID);
                }

                SetSiteHeader(m_phPageHeader, String.Format(Resources.UserMessages.OK_DATA_DELETED, Resources.StringTable.ROUTES), PageHeaderInfoType.StatusOK);
            }
            catch (SecurityException)
            {
                OnActionPageLoad(this, new EventArgs());
                return;
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, ex);
            }
        }
        catch (WebUIException wuiex)
        {
            SetSiteHeader(m_phPageHeader, wuiex.Message, PageHeaderInfoType.Error);
        }

        // Redraws the overview after both success and error. The security path returns early
        // because OnActionPageLoad has already drawn it.
        DisplayRoutes();
    }

    #endregion

    #region Overview

    private void DisplayRoutes()
    {
        try
        {
            try
            {
                m_MultiView.SetActiveView(m_ViewSummary);

                #region Overview

                m_MMTable.CssClass = FundamentalBasePage.CSS_CLASS_TABLE_OVERVIEW;
                m_MMTable.CssClassEmptyTableCell = FundamentalBasePage.CSS_CLASS_EMPTYTABLE_INFO_HEADER;
                m_MMTable.DescriptionHeader.IsActive = false;
                m_MMTable.DescriptionHeader.PagingVisible = false;
                m_MMTable.DescriptionHeader.Title = Resources.StringTable.TABLE_TITLE_ROUTE_OVERVIEW;
                m_MMTable.CellPadding = 0;
                m_MMTable.CellSpacing = 0;
                m_MMTable.TableControlsToAppend = MMTable.TableControls.Pager |
                                                  MMTable.TableControls.RefreshButton;

                // refresh
                m_MMTable.MenuItemRefresh.CssClass = "Hidden";
                // The table's own buttons are hidden, and the same actions go to the action bar,
                // which receives Refresh, Add and Delete here.
                CurrentButtons.Add(ActionBarButtons.Refresh);

                m_MMTable.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
                EnsureMMTableDesign(m_MMTable);

                m_MMTable.CssClassSelectAll = "Check";

                // add
                m_MMTable.MenuItemAdd.Name = Resources.StringTable.PAGE_TABLECONTROLS_BTN_ADD;
                m_MMTable.TableControlsToAppend |= MMTable.TableControls.AddButton;
                m_MMTable.MenuItemAdd.CssClass = "Hidden";
                CurrentButtons.Add(ActionBarButtons.Add);

                // delete
                m_MMTable.TableControlsToAppend |= MMTable.TableControls.DeleteButton;
                m_MMTable.MenuItemDelete.CssClass = "Hidden";
                m_MMTable.MessageOnEmptyTable = Resources.StringTable.PAGE_HEADER_NO_ROUTES;
                CurrentButtons.Add(ActionBarButtons.Delete);

                #endregion
                #region Table header

                // The Name cell is the only header cell that GetTableHeader gives an orderID
                // attribute.
                m_MMTable.AddSortHeader(GetTableHeader(), true, false);

                #endregion

                // Passes true when no sort column is set or when the sort is descending.
                List<MessageRouteUI> routes = RoutingManager.GetRoutes(string.IsNullOrEmpty(m_MMTable.OrderBy) || !m_MMTable.OrderAsc);

                #region Set up paging

                // All routes go on one page: paging allows up to 1000 records, and both counts are
                // set to the list size.
                m_MMTable.Paging.MaxRecordsPerPage = 1000;
                m_MMTable.Paging.TotalRecordCount = routes.Count;
                m_MMTable.Paging.RecordCount = routes.Count;

                #region Display message if list is empty

                // An empty list leaves only the Add button and returns before any rows are built,
                // with a header inviting the user to add a route.
                if (m_MMTable.Paging.RecordCount == 0)
                {
                    string strMessage = string.Format(Resources.UserMessages.HEADER_TEXT_EMPTY_TABLE_ADD, Resources.UserMessages.HEADER_TEXT_FILLER_ROUTES);
                    m_MMTable.TableControlsToAppend = MMTable.TableControls.AddButton;
                    m_MMTable.DescriptionHeader.IsActive = false;

                    DisplaySiteHeader(m_phPageHeader, strMessage, PageHeaderInfoType.Info);

                    return;
                }

                #endregion

                #endregion

                #region Create actual table

                // Rows follow the order in which RoutingManager returned the routes.
                foreach (MessageRouteUI messageRouteUI in routes)
                {
                    var row = GetTableRow(messageRouteUI);
                    m_MMTable.AddRow(row, true, true);
                }

                #endregion

                DisplaySiteHeader(m_phPageHeader, Resources.UserMessages.HEADER_TEXT_ROUTES, PageHeaderInfoType.Info);
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, ex);
            }
        }
        catch (WebUIException wuiex)
        {
            // On failure the table is removed, so a half-built overview is not shown.
            m_ViewSummary.Controls.Remove(m_MMTable);
            DisplaySiteHeader(m_phPageHeader, wuiex.Message, PageHeaderInfoType.Error);
        }
    }

    private TableRow GetTableRow(MessageRouteUI routingEntry)
    {
        TableRow row = new TableRow();

        #region Checkbox

        row.Cells.Add(new TableCell());
        int nCellIndex = row.Cells.Count - 1;
        CheckBox checkBox = new CheckBox();
        // The checkbox ID has the route ID after a space; OnActionDelete splits posted keys on
        // that space to get the ID back.
        checkBox.ID = "chk_TableItem " + routingEntry.ID.ToString();
        checkBox.CssClass = "Check";
        row.Cells[nCellIndex].Controls.Add(checkBox);

        #endregion
        #region Name

        MediaType.MediaTypes mediaType = routingEntry.MediaType;

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;
        Panel divImage = GetDivImage(MediaChannelManager.GetMediaTypeImage(mediaType));
        // The name links back to this page with action=edit and the route's ID, which Page_Init
        // and OnActionEdit then pick up.
        Panel divText = GetDivText(new HyperLink()
            {
                Text = routingEntry.Name,
                NavigateUrl = Request.Url.AbsolutePath + "?action=edit&id=" + routingEntry.ID.ToString(),
                CssClass = "DefaultLink bold"
            }
        );
        divText.Style.Add("vertical-align", "text-top");

        row.Cells[nCellIndex].Controls.Add(divImage);
        row.Cells[nCellIndex].Controls.Add(divText);

        #endregion
        #region Prefixes

        string strPrefixes;

        // Push and PushIP routes store the device code as their prefix, so the code is replaced
        // with a readable device label. For example, a Push route with prefix 'ANDROID' shows the
        // Android label. Push checks run in the order BB, WP, IOS, ANDROID, and a code that
        // matches none is shown as stored.
        if (routingEntry.MediaType == MediaType.MediaTypes.Push)
        {
            strPrefixes = routingEntry.GetPrefixesAsString();

            if (strPrefixes.Contains("BB"))
            {
                strPrefixes = Resources.StringTable.LABEL_DEVICE_BB;
            }
            else if (strPrefixes.Contains("WP"))
            {
                strPrefixes = Resources.StringTable.LABEL_DEVICE_WP;
            }
            else if (strPrefixes.Contains("IOS"))
            {
                strPrefixes = Resources.StringTable.LABEL_DEVICE_IPHONE;
            }
            else if (strPrefixes.Contains("ANDROID"))
            {
                strPrefixes = Resources.StringTable.LABEL_DEVICE_ANDROID;
            }
        }
        else if (routingEntry.MediaType == MediaType.MediaTypes.PushIP)
        {
            strPrefixes = routingEntry.GetPrefixesAsString();

            if (strPrefixes.Contains("CISCO"))
            {
                strPrefixes = Resources.StringTable.LABEL_DEVICE_CISCO;
            }
        }
        else
        {
            strPrefixes = routingEntry.GetPrefixesAsString();
        }

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;
        // The cell shows a version of the text fitted to 215 pixels by StringFormatter, and the
        // tooltip keeps the full text.
        row.Cells[nCellIndex].Text = StringFormatter.GetDisplayText(strPrefixes, new Unit(215, UnitType.Pixel));
        row.Cells[nCellIndex].ToolTip = strPrefixes;

        #endregion

        #region Services

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;

        string strService = "";
        int nCountFailOver = 0;

        // When the default service is the Internal Workload Manager and fail-over routes exist,
        // the column shows the first fail-over service instead. It is looked up by GUID, then by
        // address, and finally shown as the raw address.
        if (CXMLMessage.GetModuleName(routingEntry.Service) == "Internal Workload Manager" && routingEntry.FailOverRoutes != null && routingEntry.FailOverRoutes.Length > 0)
        {
            if (routingEntry.FailOverRoutesGuids.Length > 0)
            {
                strService = ModulePathManager.GetServiceOrModuleDisplay(routingEntry.FailOverRoutesGuids[0]);
            }


            if (String.IsNullOrEmpty(strService))
            {
                // fallback into service address
                strService = ModulePathManager.GetServiceOrModuleDisplay(routingEntry.FailOverRoutes[0]);

                // fallback into realservice address direct => SRE-25078 : [配信ルート] 配信ルートの一覧に配信先が表示されない
                if (String.IsNullOrEmpty(strService))
                {
                    strService = routingEntry.FailOverRoutes[0];
                }
            }

            // The fail-over column counts the routes beyond the first. For example, three
            // fail-over routes show 2, and a single one shows '-'.
            nCountFailOver = routingEntry.FailOverRoutes.Length - 1;
        }
        else
        {
            // Otherwise the default service is looked up by its ID, then by its address, and
            // finally shown as the raw address if neither lookup gives a display name.
            if (!string.IsNullOrEmpty(routingEntry.ServiceID))
            {
                strService = ModulePathManager.GetServiceOrModuleDisplay(routingEntry.ServiceID);
            }

            if (String.IsNullOrEmpty(strService))
            {
                // fallback
                strService = ModulePathManager.GetServiceOrModuleDisplay(routingEntry.Service);

                // fallback into service address
                if (String.IsNullOrEmpty(strService))
                    strService = routingEntry.Service;
            }
        }
        row.Cells[nCellIndex].Text = StringFormatter.GetDisplayText(strService, new Unit(215, UnitType.Pixel));
        row.Cells[nCellIndex].ToolTip = strService;

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;

        if (nCountFailOver > 0)
        {
            row.Cells[nCellIndex].Text = nCountFailOver.ToString();
        }
        else
        {
            row.Cells[nCellIndex].Text = "-";
        }

        #endregion

        return row;
    }

    private TableRow GetTableHeader()
    {
        // The column order must match GetTableRow: checkbox, name, prefixes, default service,
        // fail-over count.
        TableRow row = new TableRow();
        row.CssClass = CSS_CLASS_TABLE_ROW_HEADER;

        row.Cells.Add(new TableCell());
        int nCellIndex = row.Cells.Count - 1;
        // Narrow first column that holds the row checkbox.
        row.Cells[nCellIndex].Style.Add(HtmlTextWriterStyle.Width, "17px");

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;
        row.Cells[nCellIndex].Text = Resources.StringTable.PAGE_TABLEHEADERS_NAME;
        row.Cells[nCellIndex].Style.Add(HtmlTextWriterStyle.Width, "120px");
        row.Cells[nCellIndex].Attributes.Add("orderID", "NAME");

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;
        row.Cells[nCellIndex].Text = Resources.StringTable.PAGE_TABLEHEADERS_PREFIXES;
        row.Cells[nCellIndex].Style.Add(HtmlTextWriterStyle.Width, "135px");

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;
        row.Cells[nCellIndex].Text = Resources.StringTable.PAGE_TABLEHEADERS_DEFAULT_SERVICE;
        row.Cells[nCellIndex].Style.Add(HtmlTextWriterStyle.Width, "140px");

        row.Cells.Add(new TableCell());
        nCellIndex = row.Cells.Count - 1;
        row.Cells[nCellIndex].Text = Resources.StringTable.PAGE_TABLEHEADERS_FAIL_OVER_SERVICES;
        row.Cells[nCellIndex].Style.Add(HtmlTextWriterStyle.Width, "120px");

        return row;
    }

    #endregion

    #region Details

    /// <summary>
    /// Replaces RoutingEntry with a blank route. The checks below treat an ID of 0 or less as a new
    /// route.
    /// </summary>
    private void InitRoutingEntry(int id)
    {
        RoutingEntry = new MessageRouteUI();
        RoutingEntry.ID = id;
    }

    private void DisplayRouteDetails()
    {
        try
        {
            try
            {
                // A stored route (ID above 0) titles the page with its name; a new route gets the
                // generic new-route title.
                HeadLine = RoutingEntry.ID > 0 ? RoutingEntry.Name : Resources.StringTable.PAGE_TABLE_TITLE_NEW_MESSSAGE_ROUTE;
                m_MultiView.SetActiveView(m_ViewDetailed);

                #region Message master table

                m_mmTablePropsHeader.DescriptionHeader.IsActive = true;
                m_mmTablePropsHeader.DescriptionHeader.PagingInfos = DescriptionHeader.PagingInformations.None;
                m_mmTablePropsHeader.DescriptionHeader.Title = Resources.StringTable.PAGE_TABLE_TITLE_CONFIGURE_ROUTE;

                #endregion
                #region Selection

                m_channelSelectionControl.SelectedValue = RoutingEntry.MediaType.ToString();

                // The media type can be chosen only for a new route. For an existing route, the
                // selector and its required-field validator are switched off and hidden.
                bool bAllowMediaTypeChanges = RoutingEntry.ID <= 0;
                m_channelSelectionControl.Enabled = bAllowMediaTypeChanges;
                m_channelSelectionValidator.Enabled = bAllowMediaTypeChanges;
                m_channelSelectionValidator.Visible = bAllowMediaTypeChanges;

                if (!bAllowMediaTypeChanges)
                {
                    SetDefaultRouteName(RoutingEntry.MediaType);
                }
                
                // For Email and SMS the same text box is labelled as suffixes; every other media
                // type calls it prefixes.
                if (RoutingEntry.MediaType == MediaTypes.MediaTypes.Email || RoutingEntry.MediaType == MediaTypes.MediaTypes.Sms)
                {
                    m_labelPrefixes.Text = Resources.StringTable.LABEL_SUFFIXES;
                }
                else
                {
                    m_labelPrefixes.Text = Resources.StringTable.LABEL_PREFIXES;
                }

                // Set tool tip (same string like in the old software
                m_labelPrefixes.Attributes.Add("title", Resources.StringTable.LABEL_MATCHING_DESTINATIONS_TOOLTIP);
                m_labelPrefixes2.Attributes.Add("title", Resources.StringTable.LABEL_MATCHING_DESTINATIONS_TOOLTIP);

                #endregion

                // Push shows the device row with only the push-device popup, and PushIP shows it
                // with only the PushIP popup. Every other type shows the prefix row and hides the
                // device row. Style.Clear first removes the display value that Page_Init or an
                // earlier pass added.
                if (RoutingEntry.MediaType == MediaType.MediaTypes.Push)
                {
                    m_trPrefixes.Style.Clear();
                    m_trPrefixes.Style.Add("display", "none");
                    
                    m_trDevices.Style.Clear();
                    PushDevicesControl.Style.Clear();
                    PushIPDevicesControl.Style.Clear();
                    PushIPDevicesControl.Style.Add("display", "none");
                }
                else if (RoutingEntry.MediaType == MediaType.MediaTypes.PushIP)
                {
                    m_trPrefixes.Style.Clear();
                    m_trPrefixes.Style.Add("display", "none");
                    
                    m_trDevices.Style.Clear();
                    PushIPDevicesControl.Style.Clear();
                    this.PushDevicesControl.Style.Clear();
                    this.PushDevicesControl.Style.Add("display", "none");
                }
                else
                {
                    m_trPrefixes.Style.Clear();
                    m_trDevices.Style.Clear();
                    m_trDevices.Style.Add("display", "none");
                }

                #region Editable properties

                if (RoutingEntry.MediaType == MediaType.MediaTypes.Push || RoutingEntry.MediaType == MediaType.MediaTypes.PushIP)
                {
                    // replace device prefix with a '*' to simplify controlling of MediaType.Push and MediaType.PushIP
                    m_tbPrefixes.Text = "*;";
                }
                else
                {
                    // For other types, the stored prefixes are written back as one string, which
                    // InitMembersFromPostBack parses again with SetPrefixes.
                    m_tbPrefixes.Text = RoutingEntry.GetPrefixesAsString();
                }
                #endregion

                m_txtName.Text = RoutingEntry.Name;

                // The distribution dropdown appears only where the Internal Workload Manager
                // component is licensed, and then it shows the route's stored distribution type.
                if (ComponentManagerProxy.Instance.IsComponentLicensed("Internal Workload Manager"))
                {
                    m_labelMsgDistribution.Visible = true;
                    m_ddMsgDistribution.Visible = true;
                    m_ddMsgDistribution.SelectedValue = RoutingEntry.MessageDistributionType.ToString();
                }
                else
                {
                    m_labelMsgDistribution.Visible = false;
                    m_ddMsgDistribution.Visible = false;
                }

                // Binds the service grid from session, which also copies the session services into
                // RoutingEntry, and then builds the menu.
                ServicesGridView_BindData();
                InitMenuButtons();
            }
            catch (Exception ex)
            {
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric, ex);
            }
        }
        catch (WebUIException wuiex)
        {
            DisplaySiteHeader(m_phPageHeader, wuiex.Message, PageHeaderInfoType.Error);
        }
    }

    private bool InitMembersFromPostBack()
    {
        // Returns false on a first request, so callers know to load or create the route
        // themselves. On a postback it fills RoutingEntry and returns true.
        if (IsPostBack)
        {
            // The raw posted form value is tried first; an empty value falls back to the text
            // box's own Text.
            string strName = HttpFormHelper.GetFormValue(m_txtName.ID, m_txtName.ID);
            if (!string.IsNullOrEmpty(strName))
            {
                RoutingEntry.Name = strName;
            }
            else
            {
                RoutingEntry.Name = m_txtName.Text;
            }
            // int.Parse throws on a non-numeric dropdown value.
            RoutingEntry.MessageDistributionType = int.Parse(m_ddMsgDistribution.SelectedValue);
            RoutingEntry.MediaType = MediaTypes.MediaTypesFromString(m_channelSelectionControl.SelectedValue);

            if (RoutingEntry.MediaType == MediaTypes.MediaTypes.Unknown) // If disabled, the message is not posted
            {
                // The session copy comes from SelectChannel or OnActionEdit, so an existing route
                // keeps its type even though its disabled selector posts nothing.
                RoutingEntry.MediaType = GetMediaTypeFromSession();
            }

            if (RoutingEntry.MediaType == MediaTypes.MediaTypes.Push)
            {
                // With no device chosen, the prefix defaults to BB for Push and CISCO for PushIP,
                // so a push route always has one device prefix.
                if (PushDevicesControl.SelectedItem == null)
                {
                    RoutingEntry.SetPrefix("BB");
                }
                else
                {
                    RoutingEntry.SetPrefix(PushDevicesControl.SelectedValue);
                }
            }
            else if (RoutingEntry.MediaType == MediaTypes.MediaTypes.PushIP)
            {
                if (PushIPDevicesControl.SelectedItem == null)
                {
                    RoutingEntry.SetPrefix("CISCO");
                }
                else
                {
                    RoutingEntry.SetPrefix(PushIPDevicesControl.SelectedValue);
                }
            }
            else
            {
                // Other media types take the prefix text box as typed.
                RoutingEntry.SetPrefixes(m_tbPrefixes.Text);
            }

            string[] services, serviceIds;
            // Services always come from session, which the grid handlers keep current. A session
            // without services gives empty arrays.
            GetServicesFromSession(out services, out serviceIds);
            RoutingEntry.SetServices(services, serviceIds);

            return true;
        }

        return false;
    }

    private void InitTenants(int? routeId)
    {
        // Hands the tenant popup, label, row and validator to TenantSelectionManager; routeId is
        // null when adding.
        TenantSelectionManager.InitTenantSelection(routeId, EntityTypes.MessageRoute, m_pcTenants, labelTenants, m_trTenants, m_ValidateTenants);
    }

    #endregion

    #region PopupControls

    private void InitMediaTypeSelector()
    {
        // Offers every media type that MediaChannelManager reports as available, each with its
        // localized name and image. The enum name is used as the value that
        // InitMembersFromPostBack and DisplayRouteDetails match.
        foreach (MediaType mt in MediaChannelManager.GetAvailableMediaTypeInfos())
        {
            TreeListItem item = new TreeListItem();

            item.Text = MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type);
            item.Value = mt.Type.ToString();
            item.Enabled = true;
            item.ImageUrl = MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl;

            m_channelSelectionControl.Items.Add(item);
        }
    }
    #endregion

    public string PostBackSelectServices
    {
        get
        {
            // Returns the stored script with its 'Javascript:' marker removed, so markup can use
            // it inline. For example, 'Javascript:__doPostBack(...)' becomes '__doPostBack(...)';
            // a null field gives an empty string.
            string strPostBackSelectServices = m_strPostBackSelectServices ?? "";

            return strPostBackSelectServices.Replace("Javascript:", "");
        }
    }

    private void InitMenuButtons()
    {
        // The postback argument ID_MENU_SELECT_SERVICES lets the posted event be recognised as the
        // select-services command.
        m_strPostBackSelectServices = "Javascript:" + Page.GetPostBackEventReference(this, ID_MENU_SELECT_SERVICES);

        Evtaria.Web.UI.Controls.DropDownMenu.DDMenuItem item3 = new Evtaria.Web.UI.Controls.DropDownMenu.DDMenuItem(
            Resources.StringTable.MENU_ITEM_SELECT_SERVICES,
            m_strPostBackSelectServices,
            IMAGE_URL_SELECT_SERVICES);
        item3.ID = ID_MENU_SELECT_SERVICES;
        item3.IsPostbackButton = true;
        item3.CssClass = "Hidden";

        m_MMTableMenuButtons.TableControlsToAppend = MMTable.TableControls.Menu |
                                                     MMTable.TableControls.Title;

        m_MMTableMenuButtons.MenuItemSave.CssClass = "Hidden";
        // Save is offered through the action bar, while the table's own save item stays hidden.
        CurrentButtons.Add(ActionBarButtons.Save);
        m_MMTableMenuButtons.UrlOnBack = Page.Request.Url.AbsolutePath;
        m_MMTableMenuButtons.SaveButtonName = BUTTON_SAVE_NAME;
        m_MMTableMenuButtons.AdditionalMenuID = CSS_ID_ADDITIONAL_MENU2;
        EnsureMMTableDesign(m_MMTableMenuButtons);

        // Creates the additional menu, must be called after setting AdditionalMenuID
        m_MMTableMenuButtons.CreateAdditionalMenu();
        m_MMTableMenuButtons.MenuItemBack.Name = Resources.StringTable.ACTION_BACK_ALL_ROUTES;
        m_MMTableMenuButtons.MenuItemBack.IsVisible = false;
        
        // The item is placed second in the additional menu. If inserting at index 1 fails, for
        // example because the menu has no items yet, it is appended instead.
        try
        {
            m_MMTableMenuButtons.MenuAdditionalControls.MenuItems.Insert(1, item3);
        }
        catch (Exception)
        {
            m_MMTableMenuButtons.AddAdditionalMenuItem( item3 );
        }
    }

    #region WebMethod

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SelectChannel(string channel, string device)
    {
        // Called from client script when a media type is picked; the work runs in OnSelectChannel
        // through PerformWebMethodAction.
        return PerformWebMethodAction(() => OnSelectChannel(channel, device), true);
    }
    internal static PageMethodResult OnSelectChannel(string channel, string device)
    {
        // Unknown is passed as the fallback value for a channel name that does not parse.
        MediaTypes.MediaTypes mt = EnumHelper.ParseToEnum<MediaTypes.MediaTypes>(channel, true, MediaTypes.MediaTypes.Unknown);

        // save in session
        SaveMediaTypeInSession(mt);
        // Only Push and PushIP store the device.
        if (mt == MediaTypes.MediaTypes.Push || mt == MediaTypes.MediaTypes.PushIP)
        {
            SaveDeviceTypeInSession(device);
        }

        // Changing the channel empties the session service list, so the grid starts empty for the
        // new media type.
        SaveServicesInSession(new string[0], new string[0]);

        return new PageMethodResult
        {
            Status = PAGE_METHOD_STATUS_OK,
            StatusDescription = string.Empty,
        };
    }
    private static void SetRoutingDevice(MediaTypes.MediaTypes mediaType, string strDevice, string strDeviceIp)
    {
        HttpContext.Current.Session[SESSION_KEY_ROUTING_DEVICE_ID] = null;

        if(mediaType == MediaTypes.MediaTypes.PushIP)
        {
            HttpContext.Current.Session[SESSION_KEY_ROUTING_DEVICE_ID] = strDeviceIp;
        }
        else
        {
            HttpContext.Current.Session[SESSION_KEY_ROUTING_DEVICE_ID] = strDevice;
        }
    }

    private static void SaveDeviceTypeInSession(string deviceType)
    {
        HttpContext.Current.Session[SESSION_KEY_ROUTING_DEVICE_ID] = deviceType;
    }

    public static bool GetServicesFromSession(out string[] services, out string[] serviceIds)
    {
        // Returns false only when no services array was ever stored; a stored empty array still
        // returns true. ServicesGridView_BindData relies on this to choose between loading from
        // RoutingEntry and keeping the session list. A missing ID array comes back empty, not
        // null.
        if (HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_SERVICES] == null)
        {
            services = new string[] { };
            serviceIds = new string[] { };
            return false;
        }

        services = HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_SERVICES] as string[] ?? new string[] { };
        serviceIds = HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_SERVICES_IDS] as string[] ?? new string[] { };

        return true;
    }

    public static void SaveServicesInSession(IEnumerable<string> services, IEnumerable<string> serviceIds)
    {
        // ToArray stores new arrays, so later changes to the passed sequences do not reach
        // session. Both arrays are written together so their positions stay aligned.
        HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_SERVICES] = services.ToArray();
        HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_SERVICES_IDS] = serviceIds.ToArray();
    }

    public void ClearSession()
    {
        // Removes every route-editing key, so the next form starts from the database or from an
        // empty route; ConfigManager.ClearState also runs.
        Session.Remove(ID_SESSION_KEY_CURRENT_MEDIA);
        Session.Remove(SESSION_KEY_ROUTING_DEVICE_ID);
        Session.Remove(ID_SESSION_KEY_CURRENT_SERVICES);
        Session.Remove(ID_SESSION_KEY_CURRENT_SERVICES_IDS);
        Session.Remove(SESSION_KEY_ROUTING_COMPONENTS_ITEMS_LISTS);
        ConfigManager.ClearState();
    }

    private static void SaveMediaTypeInSession(MediaTypes.MediaTypes mediaType)
    {
        // Stored as text via MediaTypesToString and parsed back by GetMediaTypeFromSession.
        HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_MEDIA] = MediaTypes.MediaTypesToString(mediaType);
    }

    public static MediaTypes.MediaTypes GetMediaTypeFromSession()
    {
        try
        {
            // A missing, empty or unparsable value yields Unknown; exceptions from parsing are
            // swallowed by the empty catch.
            if (HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_MEDIA] != null)
            {
                string strMediaType = HttpContext.Current.Session[ID_SESSION_KEY_CURRENT_MEDIA].ToString();
                if (!string.IsNullOrEmpty(strMediaType))
                {
                    return MediaTypes.MediaTypesFromString(strMediaType);
                }
            }
        }
        catch
        {
        }
        return MediaTypes.MediaTypes.Unknown;
    }

    public static string GetDeviceType()
    {
        // Returns null when no device was stored or when the stored value is not a string.
        return HttpContext.Current.Session[SESSION_KEY_ROUTING_DEVICE_ID] as string;
    }

    #endregion
    #region Common

    #region Set default values

    private void SetDefaultRouteName(MediaType.MediaTypes mediaType)
    {
        // The name box is updated so the form shows whatever name RoutingManager settled on.
        RoutingManager.SetDefaultRouteNameIfInvalid(mediaType, RoutingEntry);
        m_txtName.Text = RoutingEntry.Name;
    }

    #endregion
    #region Validation

    private bool ValidateRoute()
    {
        // Only validators in the ValidateDetails group run here; the error header text is built by
        // BuildValidationErrorMessageString.
        Page.Validate("ValidateDetails");
        if (Page.IsValid == false)
        {
            string sValidationError = BuildValidationErrorMessageString();

            SetSiteHeader(m_phPageHeader, sValidationError, PageHeaderInfoType.Error, Resources.StringTable.ERROR_VALIDATION_HEADER_TITLE);
            return false;
        }

        return true;
    }

    private static bool ValidateNameExists(string strName, bool bAddingRoute, int? nCurrentID, out string strError)
    {
        // Null or blank names pass here, and the name is trimmed before the lookup. When adding,
        // any route with that name fails. When editing, a match fails only if the name differs
        // from the stored route's current name, so keeping one's own name passes; for example,
        // renaming 'A' to 'B' fails when a route 'B' exists.
        strError = null;

        if (strName == null) return true;
        strName = strName.Trim();
        if (strName.Length == 0) return true;

        strError = Resources.UserMessages.ERROR_NAME_EXISTS;
        if (bAddingRoute)
        {
            if (Evtaria.DataAccess.EA.Modules.RoutingDataManager.RouteExists(strName)) return false;
        }
        else
        {
            MessageRoute routing = Evtaria.DataAccess.EA.Modules.RoutingDataManager.GetRoute(nCurrentID.Value);
            if (strName != routing?.Name && Evtaria.DataAccess.EA.Modules.RoutingDataManager.RouteExists(strName)) return false;
        }

        return true;
    }

    protected void m_validatorNameExists_ServerValidate(object source, ServerValidateEventArgs args)
    {
        string strError;
        // Whether this is an add is decided by the current action; on edit, CurrentID identifies
        // the route whose own name is allowed.
        if (!ValidateNameExists(m_txtName.Text, CurrentAction == StandardPageActions.add, CurrentID, out strError))
        {
            args.IsValid = false;
        }
    }

    private static bool ValidateRouteNameIsValid(string strName, out string strError)
    {
        strError = null;

        if (strName == null) return true;
        strName = strName.Trim();
        if (strName.Length == 0) return true;

        // Reserved names are the semicolon-separated entries of the AllUserDefinedMessages text,
        // with empty entries dropped. A name equal to any of them, ignoring case, fails, and the
        // error lists them joined by commas.
        string[] lstProtectedNames = MediaTypes.MediaTypesToString(MediaTypes.MediaTypes.AllUserDefinedMessages).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        if (lstProtectedNames.ToList().Exists(m => m.Equals(strName, StringComparison.CurrentCultureIgnoreCase)))
        {
            strError = String.Format(Resources.UserMessages.ERROR_ROUTENAME_INVALID, String.Join(", ", lstProtectedNames));
            return false;
        }

        return true;
    }

    protected void m_validatorRouteNameInvalid_ServerValidate(object source, ServerValidateEventArgs args)
    {
        string strError;

        if (!ValidateRouteNameIsValid(m_txtName.Text, out strError))
        {
            // The message is set on each failure because it contains the list of reserved names.
            m_validatorRouteNameInvalid.ErrorMessage = strError;
            args.IsValid = false;
        }
    }

    protected void m_validatorNoConnections_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // validate servies: ServicesGridView must contain at least one service
        string[] services, serviceIds;
        GetServicesFromSession(out services, out serviceIds);
        // Checked against session, not the grid, because session holds the list that the save will
        // use.
        if (services == null || !services.Any())
        {
            args.IsValid = false;
        }
    }

    protected void m_validatorPushDevice_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // Uses the session media type rather than the form; only Push and PushIP need a stored
        // device code.
        MediaTypes.MediaTypes mt = GetMediaTypeFromSession();
        if (mt == MediaTypes.MediaTypes.Push || mt == MediaTypes.MediaTypes.PushIP)
        {
            // get device type from Session
            if (String.IsNullOrEmpty(GetDeviceType()))
            {
                args.IsValid = false;
            }
        }
    }

    #endregion

    /// <summary>
    /// Values are powers of two, so they can be combined bitwise.
    /// </summary>
    public enum RouteErrorTypes { None = 0, RouteNameAlreadyExists = 1, RouteNameIsInvalid = 2, MediaTypeIsInvalid = 4 };

    #endregion
    #region ActionBar Builder here

    /// <summary>
    /// Buttons the client action bar should show. It is null until InitActionBar, is filled by the
    /// view builders, and UpdateActionBar sends it to the client.
    /// </summary>
    protected List<ActionBarButtons> CurrentButtons { get; set; }

    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        if (bHideOtherButtons) CurrentButtons.Clear();
        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        CurrentButtons = new List<ActionBarButtons>();

        ScriptManager.RegisterStartupScript(this, this.GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        // Builds a JavaScript array of quoted enum names. For example, Refresh, Add and Delete
        // give ;updateActionBar(['Refresh', 'Add', 'Delete']);, and no buttons give
        // ;updateActionBar([]);.
        string jsSws = string.Empty;
        if (CurrentButtons != null)
        {
            jsSws = String.Join(", ", CurrentButtons.Select(s => String.Format("'{0}'", s.ToString())).ToArray());
        }
        ScriptManager.RegisterStartupScript(this, this.GetType(), "updateActionBar", String.Format(";updateActionBar([{0}]);", jsSws), true);
    }

    #endregion
    #region Buttons

    /// <summary>
    /// Member names are sent to the client as text, so renaming one changes what client script
    /// receives.
    /// </summary>
    protected enum ActionBarButtons
    {
        Cancel, Previous, Next, Save, SaveClose, Refresh, Add, AddLimit, Delete, DeleteThis, Copy, NotificationProfile, CreatePolicyFromEvent, Back, CreateNew, TestCode,
        DownloadScriptFile, UploadScriptFile
    };

    #endregion buttons

    #region Route Configuration
    #region Const
    /// <summary>
    /// Session keys shared by the page handlers, the static web methods and the validators.
    /// Services and their IDs are kept as parallel arrays under the two service keys.
    /// </summary>
    private const string ID_SESSION_KEY_CURRENT_SERVICES = "CURRENT_SERVICES";
    private const string ID_SESSION_KEY_CURRENT_SERVICES_IDS = "CURRENT_SERVICES_IDS";
    private const string ID_SESSION_KEY_CURRENT_MEDIA = "CURRENT_MEDIA";

    /// <summary>
    /// Value of the action parameter that makes the load and save handlers transfer to Blank.aspx.
    /// </summary>
    private const string PAGE_ACTION_EDIT_SERVICES = "EditServices";

    private const string IMAGE_URL_SELECT_SERVICES = "../images/gears_view.png";
    private const string IMAGE_URL_FAIL_OVER_SERVICE = "../images/gears_next.png";
    private const string IMAGE_URL_DEFAULT_SERVICE = "../images/gear.png";

    private const string ID_MENU_SELECT_SERVICES = "SELECT_SERVICES";

    /// <summary>
    /// Placeholder row bound when there are no services, so the grid renders its rows and footer
    /// with the add box rather than empty-data output. Its row is hidden after binding, and
    /// RowDataBound skips it by its ID of -1.
    /// </summary>
    private static readonly RoutingServiceUI DummyService = new RoutingServiceUI
    {
        ID = -1,
        Module = "dummy",
        Service = "dummy",
        ImageUrl = "dummy",
        ImageTooltip = "dummy"
    };
    #endregion
    #region Private classes
    /// <summary>
    /// Row model for the services grid. ID is the row's position in the service list, with 0 being
    /// the default service.
    /// </summary>
    public class RoutingServiceUI
    {
        public int ID { get; set; }
        public string Module { get; set; }
        public string Service { get; set; }
        public string ImageUrl { get; set; }
        public string ImageTooltip { get; set; }
    }
    #endregion

    private void ServicesGridView_BindData()
    {
        string[] services;
        string[] serviceIds;

        // When session has no services yet, it is filled from RoutingEntry. Otherwise session wins
        // and is copied into RoutingEntry, so changes made through the grid reach the save.
        if (!GetServicesFromSession(out services, out serviceIds))
        {
            RoutingEntry.GetServices(out services, out serviceIds);
            SaveServicesInSession(services, serviceIds);
        }
        else
        {
            RoutingEntry.SetServices(services, serviceIds);
        }

        List<RoutingServiceUI> serviceItems = new List<RoutingServiceUI>();

        // Each address is paired with the ID at the same index when there is one; if the ID array
        // is shorter, the remaining addresses have no ID.
        for (int i = 0; i < services.Length; i++)
        {
            string serviceAddress = services[i];
            string serviceGuid = null;

            if (serviceIds.Length > i)
            {
                serviceGuid = serviceIds[i];
            }

            ModulePathInfo modPathInfo = null;
            string serviceName = null;
            // The name lookup tries the ID first, then the address. If both give no name, the row
            // shows the load-balancing label.
            if (!string.IsNullOrEmpty(serviceGuid))
            {
                modPathInfo = ModulePathManager.GetModulePathInfo(serviceGuid);
                serviceName = modPathInfo.ServiceName;
            }

            if (string.IsNullOrEmpty(serviceName))
            {
                // fallback into service address
                modPathInfo = ModulePathManager.GetModulePathInfo(serviceAddress);
                serviceName = modPathInfo.ServiceName;

                // fallback into realservice address direct => SRE-25078 : [配信ルート] 配信ルートの一覧に配信先が表示されない
                if (string.IsNullOrEmpty(serviceName))
                {
                    serviceName = Resources.StringTable.ROUTING_SUBSERVICE_LOAD_BALANCING;
                }
            }

            // Row 0 gets the default-service image and tooltip; every later row is shown as a
            // fail-over service.
            RoutingServiceUI item = new RoutingServiceUI
            {
                ID = i,
                Module = modPathInfo.ModuleDisplay ?? string.Empty,
                Service = serviceName,
                ImageUrl = i == 0 ? IMAGE_URL_DEFAULT_SERVICE : IMAGE_URL_FAIL_OVER_SERVICE,
                ImageTooltip = i == 0 ? Resources.StringTable.TOOLTIP_DEFAULT_SERVICE : Resources.StringTable.TOOLTIP_FAIL_OVER_SERVICE
            };
            serviceItems.Add(item);
        }

        bool bUseDummyService = !serviceItems.Any();

        if (bUseDummyService)
        {
            serviceItems.Add(DummyService);
        }


        ServicesGridView.DataSource = serviceItems;
        ServicesGridView.DataBind();

        if (bUseDummyService)
        {
            // The dummy row exists only to make the grid render, so it is hidden right after
            // binding.
            ServicesGridView.Rows[0].Visible = false;
        }

        // Merges the footer cells after binding; RowDataBound also does this when the footer row
        // is bound.
        InitFooter(ServicesGridView);
    }

    protected void ServicesGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        string[] services;
        string[] serviceIds;
        GetServicesFromSession(out services, out serviceIds);

        // Filters each array by the value at the deleted row's index, then saves both arrays and
        // rebinds.
        services = services.Where(s => s != services[e.RowIndex]).ToArray();
        serviceIds = serviceIds.Where(s => s != serviceIds[e.RowIndex]).ToArray();

        SaveServicesInSession(services, serviceIds);

        ServicesGridView_BindData();
    }

    protected void ServicesGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        string[] services;
        string[] serviceIds;
        GetServicesFromSession(out services, out serviceIds);
        int ServicesCount = services.Length;

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // do not display sorter when subservice value is specified
            RoutingServiceUI item = e.Row.DataItem as RoutingServiceUI;
            // Each real row gets a position dropdown numbered from 1 to the service count,
            // preselected at its own row. For example, with three services the second row offers
            // 1, 2 and 3, with 2 selected. The dummy row gets none.
            if (item != null && item.ID != DummyService.ID)
            {
                DropDownList cmbSorter = e.Row.Cells[0].FindControl("ServicesSorter") as DropDownList;

                for (int i = 0; i < ServicesCount; i++)
                {
                    cmbSorter.Items.Add((i + 1).ToString());
                }

                cmbSorter.SelectedIndex = e.Row.RowIndex;
            }
        }
        else if (e.Row.RowType == DataControlRowType.Footer)
        {
            // Footer cells are merged here as well, since the footer row is created during
            // binding.
            InitFooter(ServicesGridView);
        }
    }

    protected void AddServiceTextbox_TextChanged(object sender, EventArgs e)
    {
        // get service UI information from add textbox
        string serviceUI = (sender as TextBox)?.Text.Trim();
        // Blank input adds nothing.
        if (string.IsNullOrEmpty(serviceUI))
        {
            return;
        }

        // get media type from Session
        MediaTypes.MediaTypes mediaType = GetMediaTypeFromSession();

        // get push device from Session, it is only needed for MediaType.Push, it will be null for else (let it be null for Push)
        PushDevice device = MediaChannelManager.GetPushDevice(GetDeviceType());

        // get current support services from Session
        string[] services;
        string[] serviceIds;
        GetServicesFromSession(out services, out serviceIds);

        #region License check

        // if there is already a fail over route and there is no Workload Manager, 
        // do not allow additional fail over route providers 
        //
        if (!ComponentManagerProxy.Instance.IsComponentLicensed("Internal Workload Manager") && services.Length > 0)
        {
            // Without the Workload Manager licence a route keeps at most one service, so input is
            // ignored once one exists.
            return;
        }

        #endregion

        // get service from service utill offers by ModuleManager
        ModuleServiceUIInfo modSer;
        // The typed text must exactly match a key among the services offered for the current media
        // type, device and existing selection; any other text is ignored.
        if (!Evtaria.Web.UI.RoutingManager.GetAvailableModuleServices(mediaType, device, services, serviceIds).TryGetValue(serviceUI, out modSer))
        {
            return;
        }

        // append ServiceAddress to Session as new service
        services = services.Append(modSer.ServiceAddress.ToString()).ToArray();
        serviceIds = serviceIds.Append(modSer.ServiceAddress.ToString()).ToArray();

        // The new service goes to the end, so it becomes a fail-over service unless the list was
        // empty.
        SaveServicesInSession(services, serviceIds);
        
        // rebind ServicesGridView
        ServicesGridView_BindData();
    }

    protected void ServicesSorter_SelectedIndexChanged(object sender, EventArgs e)
    {
        DropDownList cmbSorter = (sender as DropDownList);
        var row = cmbSorter.NamingContainer as GridViewRow;
        // Moves the entry at the row's index to the chosen position in both arrays. For example,
        // [A, B, C] with row 2 moved to position 0 becomes [C, A, B]; the ID array is moved the
        // same way so the two stay aligned.
        int oldIndex = row.RowIndex;
        int newIndex = cmbSorter.SelectedIndex;

        // sorting (for services and serviceIds)
        string[] services;
        string[] serviceIds;

        GetServicesFromSession(out services, out serviceIds);

        List<string> serviceList = services.ToList();
        string service = serviceList[oldIndex];
        serviceList.RemoveAt(oldIndex);
        serviceList.Insert(newIndex, service);

        List<string> serviceIdList = serviceIds.ToList();
        string serviceId = serviceIdList[oldIndex];
        serviceIdList.RemoveAt(oldIndex);
        serviceIdList.Insert(newIndex, serviceId);

        SaveServicesInSession(serviceList, serviceIdList);

        // Rebinding redraws the grid and the position dropdowns in the new order.
        ServicesGridView_BindData();
    }

    private void InitFooter(GridView currentGridView)
    {
        //合并footer
        if (currentGridView.FooterRow != null && currentGridView.FooterRow.Cells.Count > 1)
        {
            // Collapses the footer into its first cell. For example, a four-cell footer gets a
            // column span of 4, and cells 3, 2 and 1 are removed from the end so the remaining
            // indexes stay valid.
            TableCell HeaderCell = currentGridView.FooterRow.Cells[0];
            HeaderCell.ColumnSpan = currentGridView.FooterRow.Cells.Count;
            for (int i = currentGridView.FooterRow.Cells.Count - 1; i > 0; i--)
            {
                currentGridView.FooterRow.Cells.RemoveAt(i);
            }
            var extender = HeaderCell.FindControl("AddServiceTextbox_AutoComplete") as AjaxControlToolkit.AutoCompleteExtender;
            if (extender != null)
            {
                // Picking an autocomplete suggestion posts the grid back at once, which lets the
                // add box's TextChanged handler run with the chosen text.
                extender.OnClientItemSelected = "function() { __doPostBack('" + currentGridView.ClientID + "',''); }";
            }
        }
    }

    #endregion
    #region Web Service

    [WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod]
    public static string[] GetAvailableServices(string prefixText, int count)
    {
        // Autocomplete service method. It returns the Result of the wrapped call, or null when the
        // wrapper's result is not a PageMethodResult.
        var res = BasePage.PerformWebMethodAction(() => OnGetAvailableServices(prefixText, count), true) as PageMethodResult;

        if (res != null)
        {
            return res.Result as string[];
        }

        return null;
    }
    public static string[] OnGetAvailableServices(string prefixText, int count)
    {
        // Results are cached per prefix text for 150 milliseconds, so repeated calls within that
        // window skip the lookup.
        string[] cachedModules = SessionCache.Get(prefixText) as string[];
        if (cachedModules != null)
        {
            return cachedModules;
        }

        // get media type from Session
        MediaTypes.MediaTypes mediaType = GetMediaTypeFromSession();

        // get push device from Session, it is only needed for MediaType.Push, it will be null for else (let it be null for Push)
        PushDevice device = MediaChannelManager.GetPushDevice(GetDeviceType());

        // get current support services from Session
        string[] services;
        string[] serviceIds;
        GetServicesFromSession(out services, out serviceIds);

        #region License check

        // if there is already a fail over route and there is no Workload Manager, 
        // do not allow additional fail over route providers 
        //
        if (!ComponentManagerProxy.Instance.IsComponentLicensed("Internal Workload Manager"))
        {
            // Without the licence, nothing is offered once a service exists; otherwise at most one
            // suggestion is returned, whatever count the client asked for.
            if( services.Length > 0 )
            {
                return new string[] { };
            }
            count = 1;
        }

        #endregion

        var serviceEndings = Evtaria.Web.UI.RoutingManager.GetAvailableModuleServices(mediaType, device, services, serviceIds).Keys.AsEnumerable<string>();

        if (!string.IsNullOrEmpty(prefixText))
        {
            // The filter is a StartsWith match on the service key; for example, the prefix 'Mail'
            // keeps 'Mail Gateway' but not 'mail relay'.
            serviceEndings = serviceEndings.Where(s => s.StartsWith(prefixText));
        }

        // A count of 0 or less means no limit.
        if (count > 0)
        {
            serviceEndings = serviceEndings.Take(count);
        }

        cachedModules = serviceEndings.ToArray();

        SessionCache.Add(prefixText, cachedModules, new TimeSpan(0, 0, 0, 0, 150));

        return cachedModules;
    }

    #endregion
}
