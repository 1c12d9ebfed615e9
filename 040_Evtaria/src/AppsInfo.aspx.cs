/*
 * Shows a tile-based page, gated by the ViewAppInfo permission, where clicking a platform tile
 * opens an info panel with that platform's QR code, localized description and store link. The
 * iPhone, Android and Windows Phone tiles fill the first-row panel, with an arrow offset marking
 * the clicked tile. The BlackBerry tile fills the second-row panel. The last clicked tag is kept
 * in ViewState across postbacks, so clicking the same tile again collapses its open panel.
 */
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI.Roles;
using System;
using Evtaria.Web.UI;

/// <summary>
/// Page for providing information about the EA applications that are provided for different mobile operation systems.
/// </summary>
public partial class AppsInfo : BasePageSlim
{
    /// <summary>
    /// A new single-entry array is built on each read, requiring ViewAppInfo with
    /// RoleManager.ANY_POSITIVE_SCOPE.
    /// </summary>
    protected override PermissionRequirement[] RequiredPermissions { get { return new PermissionRequirement[] { new PermissionRequirement { Type = PermissionTypes.ViewAppInfo, Scope = RoleManager.ANY_POSITIVE_SCOPE } }; } }

    /// <summary>
    /// Stored in ViewState so it survives postbacks; it is null on the first request, so the first
    /// click never matches and always opens a panel.
    /// </summary>
    private string LastClickedAction { get { return ViewState["LastClickedAction"] as string; } set { ViewState["LastClickedAction"] = value; } }

    /// <summary>
    /// Action_Click compares ActionTag against these strings case-sensitively. A tag that matches
    /// none is still recorded in LastClickedAction but changes no panel.
    /// </summary>
    public const string ActionTagIPhone = "iPhone";
    public const string ActionTagAndroid = "Android";
    public const string ActionTagWindowsPhone = "WindowsPhone";
    public const string ActionTagBlackBerry = "BlackBerry";

    /// <summary>
    /// CSS left offsets for a panel's arrow image. Both the iPhone and BlackBerry cases use
    /// position 1.
    /// </summary>
    public const string InfoPanelArrowPosition1 = "14px";
    public const string InfoPanelArrowPosition2 = "269px";
    public const string InfoPanelArrowPosition3 = "526px";

    protected override void OnPageInit(EventArgs e)
    {
    }

    protected override void OnPageLoad(object sender, EventArgs e)
    {

    }

    protected override void OnPagePreRender(EventArgs e)
    {
    }

    protected void Action_Click(object sender, EventArgs e)
    {
        // Senders that are not tiles, or tiles with no tag, are ignored.
        ActionTileControl thisAction = sender as ActionTileControl;
        if (thisAction == null || string.IsNullOrEmpty(thisAction.ActionTag))
        {
            return;
        }

        // Hide/Collapse infoPanel if it is already showing.
        if (thisAction.ActionTag.Equals(LastClickedAction) && InfoPanelFirstRow.Visible)
        {
            // Returns without clearing LastClickedAction. Example: Android click opens the panel,
            // a second click hides it, and a third click finds the panel hidden, falls through and
            // reopens it.
            InfoPanelFirstRow.Visible = false;
            return;
        }
        else if (thisAction.ActionTag.Equals(LastClickedAction) && InfoPanelSecondRow.Visible)
        {
            // Same toggle for the BlackBerry tile's second-row panel.
            InfoPanelSecondRow.Visible = false;
            return;
        }

        // Recorded before the switch, so clicking a different tile while a panel is open replaces
        // its content directly instead of closing it.
        LastClickedAction = thisAction.ActionTag;

        switch (thisAction.ActionTag)
        {
            case ActionTagIPhone:
                {
                    // Preconditionen
                    InfoPanelFirstRow.Visible = true;
                    // Hiding the other row keeps at most one info panel visible.
                    InfoPanelSecondRow.Visible = false;
                    InfoPanelFirstRowArrow.Style.Add("left", InfoPanelArrowPosition1);
                    // "~/" paths are app-relative.
                    QRCodeFirstRow.ImageUrl = "~/images/qrcodes/iPhone.png";
                    QRCodeFirstRow.AlternateText = Resources.StringTable.QR_CODE_ALT_IPHONE;
                    AppInfoTextFirstRow.Text = Resources.StringTable.APPS_INFO_TILE_IPHONE_INFO_TEXT;
                    AppInfoLinkFirstRow.NavigateUrl = "https://itunes.apple.com/app/evtaria-enterprise-alert/id986380399";
                    AppInfoLinkFirstRow.Text = Resources.StringTable.APPS_INFO_TILE_IPHONE_LINK_TEXT;

                    break;
                }
            case ActionTagAndroid:
                {
                    // Preconditionen
                    InfoPanelFirstRow.Visible = true;
                    InfoPanelSecondRow.Visible = false;
                    // Offset 2 moves the shared first-row arrow under the Android tile.
                    InfoPanelFirstRowArrow.Style.Add("left", InfoPanelArrowPosition2);
                    QRCodeFirstRow.ImageUrl = "~/images/qrcodes/android.png";
                    QRCodeFirstRow.AlternateText = Resources.StringTable.QR_CODE_ALT_ANDROID;
                    AppInfoTextFirstRow.Text = Resources.StringTable.APPS_INFO_TILE_ANDROID_INFO_TEXT;
                    AppInfoLinkFirstRow.NavigateUrl = "https://play.google.com/store/apps/details?id=net.evtaria.eaapp.evtariaea";
                    AppInfoLinkFirstRow.Text = Resources.StringTable.APPS_INFO_TILE_ANDROID_LINK_TEXT;

                    break;
                }
            case ActionTagWindowsPhone:
                {
                    // Preconditionen
                    InfoPanelFirstRow.Visible = true;
                    InfoPanelSecondRow.Visible = false;
                    // Offset 3 places the arrow under the Windows Phone tile.
                    InfoPanelFirstRowArrow.Style.Add("left", InfoPanelArrowPosition3);
                    QRCodeFirstRow.ImageUrl = "~/images/qrcodes/windowsPhone.png";
                    QRCodeFirstRow.AlternateText = Resources.StringTable.QR_CODE_ALT_WINDOWS_PHONE;
                    AppInfoTextFirstRow.Text = Resources.StringTable.APPS_INFO_TILE_WINDOWSPHONE_INFO_TEXT;
                    AppInfoLinkFirstRow.NavigateUrl = "https://www.microsoft.com/store/apps/evtaria-enterprise-alert/9nblgggzxs7x";
                    AppInfoLinkFirstRow.Text = Resources.StringTable.APPS_INFO_TILE_WINDOWSPHONE_LINK_TEXT;

                    break;
                }
            case ActionTagBlackBerry:
                {
                    // Preconditionen
                    InfoPanelSecondRow.Visible = true;
                    // BlackBerry uses the second-row panel and its own arrow, reusing offset 1.
                    InfoPanelFirstRow.Visible = false;
                    InfoPanelSecondRowArrow.Style.Add("left", InfoPanelArrowPosition1);
                    QRCodeSecondRow.ImageUrl = "~/images/qrcodes/blackBerry.png";
                    QRCodeSecondRow.AlternateText = Resources.StringTable.QR_CODE_ALT_BLACKBERRY;
                    AppInfoTextSecondRow.Text = Resources.StringTable.APPS_INFO_TILE_BLACKBERRY_INFO_TEXT;

                    AppInfoLinkSecondRow.NavigateUrl = "http://appworld.blackberry.com/webstore/content/48500892/?lang=en&countrycode=DE";
                    AppInfoLinkSecondRow.Text = Resources.StringTable.APPS_INFO_TILE_BLACKBERRY_LINK_TEXT;

                    break;
                }
        }
    }
}
