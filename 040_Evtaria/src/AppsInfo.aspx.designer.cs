public partial class AppsInfo
{
    protected global::System.Web.UI.UpdatePanel UpdatePanelContent;

    protected global::Evtaria.Web.UI.HeaderControl m_header;

    protected global::System.Web.UI.WebControls.Label Headline;

    protected global::System.Web.UI.WebControls.Label HeadlineSub;

    protected global::ActionTileControl m_ActionIPhone;

    protected global::ActionTileControl m_ActionAndroid;

    protected global::ActionTileControl m_ActionWindowsPhone;

    protected global::System.Web.UI.WebControls.Panel InfoPanelFirstRow;

    protected global::System.Web.UI.WebControls.Image InfoPanelFirstRowArrow;

    protected global::System.Web.UI.WebControls.Image QRCodeFirstRow;

    protected global::System.Web.UI.WebControls.Label AppInfoTextFirstRow;

    protected global::System.Web.UI.WebControls.HyperLink AppInfoLinkFirstRow;

    protected global::ActionTileControl m_ActionBlackBerry;

    protected global::System.Web.UI.WebControls.Panel InfoPanelSecondRow;

    protected global::System.Web.UI.WebControls.Image InfoPanelSecondRowArrow;

    protected global::System.Web.UI.WebControls.Image QRCodeSecondRow;

    protected global::System.Web.UI.WebControls.Label AppInfoTextSecondRow;

    protected global::System.Web.UI.WebControls.HyperLink AppInfoLinkSecondRow;
}
