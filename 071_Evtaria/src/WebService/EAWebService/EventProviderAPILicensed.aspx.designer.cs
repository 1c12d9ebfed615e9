namespace Evtaria.WebService.EAWebService
{
    public partial class EventProviderAPILicensed
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
