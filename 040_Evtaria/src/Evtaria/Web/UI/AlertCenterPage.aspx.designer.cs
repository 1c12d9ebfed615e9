namespace Evtaria.Web.UI
{
    public partial class AlertCenterPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl m_panelHeader;

        protected global::Evtaria.Web.UI.HeaderControl m_header;

        protected global::controls_AlertDetails m_alertDetails;
    }
}
