/*
 * Shows a dashboard of tiles for the current user, keeps the chosen dashboard in session, and
 * redirects when a tile with a target URL is clicked. OnPageInit checks the license, picks the
 * dashboard (AlertTags by default) and binds its tiles. OnPageLoad shows a session message in the
 * header only on the first request, not on postbacks. Clicks need the view-alerts permission,
 * which is checked once and then cached on the page instance.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using System.Web.Hosting;
using Evtaria.Web.UI.Dashboard;
using Evtaria.Models.Events;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.License;
using Evtaria.Models.AccessControl;
using static Evtaria.Web.UI.Roles.PermissionRequirements;

public partial class Insights : BasePageSlim
{
    #region Properties
    protected UpdatePanel UpdatePanelContent;
    protected Timer m_timerRefresh;
    protected HeaderControl m_header;
    protected ImageButtonControl m_btnBack;
    protected Repeater m_repeaterTiles;
    protected HtmlGenericControl m_divNoItems;

    private const string SESSION_KEY_INSIGHTS_CURRENT_DASHBOARD = "SESSION_KEY_INSIGHTS_CURRENT_DASHBOARD";

    /// <summary>
    /// Nullable dashboard kept in session under its own key; a missing value, or one that is not a
    /// Dashboards value, reads as null.
    /// </summary>
    private Dashboards? CurrentDashboard
    {
        get
        {
            return HttpContext.Current.Session[SESSION_KEY_INSIGHTS_CURRENT_DASHBOARD] as Dashboards?;
        }
        set
        {
            HttpContext.Current.Session[SESSION_KEY_INSIGHTS_CURRENT_DASHBOARD] = value;
        }
    }

    public override bool DocumentEdgeModeEnabled
    {
        get
        {
            return true;
        }
    }

    protected override Evtaria.Web.UI.Roles.PermissionRequirement[] RequiredPermissions
    {
        get
        {
            return new Evtaria.Web.UI.Roles.PermissionRequirement[]
            {
                ViewAlertContent
            };
        }
    }

    /// <summary>
    /// Cache for the permission check. A null result from ValidatePermissions is reported as false
    /// and is not cached, so the check runs again on the next access.
    /// </summary>
    bool? _hasViewAlertsPermission = null;
    public bool HasViewAlertsPermission
    {
        get
        {
            if (_hasViewAlertsPermission == null)
            {
                _hasViewAlertsPermission = ValidatePermissions(MMIdentity.UserInfo, ViewAlert);
            }

            if (_hasViewAlertsPermission == null)
            {
                return false;
            }

            return _hasViewAlertsPermission.Value;
        }
    }

    #endregion

    // -- Event handling ----------------------------------------------------------------------------------------------
    #region Event handling

    protected override void OnPageInit(EventArgs e)
    {
        // A license without ticketing leads to the insufficient-license redirect before any tile
        // is bound.
        if (LicenseRestrictions.GetLicenseRestrictions().IsTicketingDisabled)
        {
            RedirectForInsufficientLicense();
        }

        // Without an identity, no dashboard is chosen and nothing is bound, so the tile list and
        // the no-items block stay as the markup sets them.
        if (MMIdentity == null)
        {
            return;
        }

        // The first visit in a session stores AlertTags, and later requests reuse that value.
        if (!CurrentDashboard.HasValue)
        {
            CurrentDashboard = Dashboards.AlertTags;
        }       

        // Bind tiles
        var tiles = DashboardManager.GetDashboardTiles(CurrentDashboard.Value, MMIdentity);
        m_repeaterTiles.DataSource = tiles;
        m_repeaterTiles.DataBind();

        // The no-items block is visible only when the dashboard has no tiles.
        m_divNoItems.Visible = tiles.Count == 0;
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {
        // Session messages are shown only on the first request; every postback hides the header.
        if (!IsPostBack)
        {
            string strMessage = string.Empty;
            PageHeaderInfoType nInfoType = PageHeaderInfoType.None;

            // A message is shown only when both a type other than None and non-empty text come
            // back.
            GetMessageFromSession(ref strMessage, ref nInfoType);

            if (nInfoType != PageHeaderInfoType.None && !string.IsNullOrEmpty(strMessage))
            {
                m_header.SetHeader(strMessage, nInfoType);
                m_header.Visible = true;
            }
            else
            {
                m_header.Visible = false;
            }
        }
        else
        {
            m_header.Visible = false;
        }
    }

    protected override void OnPagePreRender(EventArgs e)
    {
    }

    protected void OnTileClicked(object sender, EventArgs e)
    {
        try
        {
            Logger.LogDebug("ON TILE CLICKED START");

            // Without the permission, the click is ignored silently, before the event arguments
            // are inspected.
            if (!HasViewAlertsPermission)
            {
                return;
            }

            var tcea = e as TileControl.ClickedEventArgs;
            if (tcea == null)
            {
                return;
            }

            // Navigation tiles
            if (string.IsNullOrEmpty(tcea.NavigateUrl))
            {
                // Tiles without a target URL do nothing when clicked.
                return;
            }

            // Redirect to a given page
            Logger.LogDebugFormat("Redirecting to '{0}'...", tcea.NavigateUrl);
            UrlManager.Redirect(tcea.NavigateUrl);
        }
        catch (System.Threading.ThreadAbortException)
        {
            // Occurs on redirect to other page => do not care
        }
        catch (Exception ex)
        {
            // Any other error is logged and not rethrown.
            Logger.LogErrorFormat("Unexpected error while handling tile click. Exception: {0}", Logger.FormatExceptionLogString(ex));
        }
        finally
        {
            // Runs on every path, including the early returns and the redirect.
            Logger.LogDebug("ON TILE CLICKED END");
        }
    }

    #endregion
}
