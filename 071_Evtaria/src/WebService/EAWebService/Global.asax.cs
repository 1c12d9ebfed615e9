using System;
using System.Web.Http;

namespace Evtaria.WebService.EAWebService
{
    /// <summary>
    /// The site's start: registers the REST API's routes, which its controllers name in their
    /// attributes.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            GlobalConfiguration.Configure(configuration => configuration.MapHttpAttributeRoutes());
        }
    }
}
