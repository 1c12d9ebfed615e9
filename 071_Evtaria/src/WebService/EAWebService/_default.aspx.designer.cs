namespace Evtaria.WebService.EAWebService
{
    public partial class _default
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label m_labelHeadline;

        protected global::System.Web.UI.WebControls.Label m_labelEAEventProviderHttp;

        protected global::System.Web.UI.WebControls.Label m_labelEAEventProviderWS;

        protected global::System.Web.UI.WebControls.Label m_labelEAEventConnectorServer;
    }
}
