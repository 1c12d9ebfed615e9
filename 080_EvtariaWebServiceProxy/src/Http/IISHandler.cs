/*
 * Serves every proxied URL. It checks the device header, picks the first routing entry whose
 * device filter and pattern fit the absolute request URL, rewrites the URL with that entry, and
 * hands the request to HTTPRequest to forward and relay. The routing list is kept in the ASP.NET
 * cache under the section name. A request for the application root reloads that list and returns a
 * status page instead of forwarding.
 */
#region Using - Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using System.Text.RegularExpressions;


using Evtaria.WebService.Proxy.Config;
using System.Configuration;

using Evtaria.Common.Logging;
#endregion

namespace Evtaria.WebService.Proxy.Http
{
    public class IISHandler : IHttpHandler
    {
        #region Variables (1) 

        // Constants (1) 
        private const string CONFIG_SECTION = "RoutingTable/RoutingEntries";

            #endregion Variables 

        #region Properties (1) 

        public bool IsReusable
        {
            get
            {
                // The shared instance holds only the lazily read header setting, so ASP.NET may
                // serve many requests with one handler.
                return true;
            }
        }
        private bool? _evtariaHeaderRequired = null; // x-evtaria-deviceType header can be configured as not mandatory
        public bool EvtariaHeaderRequired { get
            {
                // Read once per handler instance. A missing or unparseable setting such as "no"
                // counts as required; only a literal true or false is honoured.
                if (!_evtariaHeaderRequired.HasValue)
                {
                    bool tBool = true;
                    if (bool.TryParse(ConfigurationManager.AppSettings["EvtariaHeaderRequired"], out tBool))
                        _evtariaHeaderRequired = tBool;
                    else
                        _evtariaHeaderRequired = true;
                }
            return _evtariaHeaderRequired.Value; } }

        #endregion Properties 

        #region Methods (1) 

        // Public Methods (1) 

        public void ProcessRequest(HttpContext context)
        {
            if (context == null)
            {
                return;
            }

            try
            {
                Evtaria.WebService.Proxy.LogManager.Logger.LogDebugFormat("Processing request for '{0}'.",
                    context.Request.Url.AbsoluteUri);

                // Fix ASP.net 2 roundtrip issue, AppRelativeCurrent... property prior changing page has old URI
                List<ConfigRoutingEntry> pEntryList = context.Cache[CONFIG_SECTION] as List<ConfigRoutingEntry>;
                // A request for the application root itself carries no path to route on. It is
                // used instead to reload the routing list from configuration into the cache and to
                // report the logging settings.
                if (context.Request.AppRelativeCurrentExecutionFilePath.Equals("~/"))
                {
                    LogManager.Logger.LogWarn("No identifier for routing available. Refreshing the config section.");
                    pEntryList = (List<ConfigRoutingEntry>)ConfigurationManager.GetSection(CONFIG_SECTION);
                    context.Cache[CONFIG_SECTION] = pEntryList;
                    context.Response.Write(string.Format("<html><body><b>Evtaria Web Proxy</b><br />This web application is a HTTP Proxy. It takes web requests and forwards them with literally no modifiaction to a configured endpoint.<br />Endpoints can be configured in this web.config file as routing entries. The proxy resolves the according target endpoint by the relative app path it was requested with.<br /><br />Routing configuration has been refreshed from web.config file.<br />Logging Level: {0}<br/>Log Path: {1}</br>Log Dir: {2}<br/>Logging Enabled: {3}<br /><u>Proxy ready..</u></body></html>", LogManager.Logger.LoggingLevel, LogManager.Logger.LogFilePath, LogManager.Logger.LoggingDir,LogManager.Logger.EnableLogging));
                    return;
                }

                // When the header is optional and absent, strXPoweredDevice stays null. It then
                // fits only entries with no device filter.
                string strXPoweredDevice = context.Request.Headers["X-Evtaria-DeviceType"];
                
                // A missing header, when required, ends the request with status 200 and a text
                // note; nothing is forwarded.
                if (EvtariaHeaderRequired && String.IsNullOrEmpty(strXPoweredDevice))
                {
                    LogManager.Logger.LogError("The request does not contain the header 'X-Evtaria-DeviceType'. Returning BadRequest as status code.");
                    context.Response.StatusCode = 200;
                    context.Response.Write("App proxy working fine. However, it only processes request from Evtaria Smartphone Apps.");
                    return;
                }

                // Loads the list on the first routed request, or after the cache has dropped it.
                if (pEntryList == null)
                {
                    pEntryList = (List<ConfigRoutingEntry>)ConfigurationManager.GetSection(CONFIG_SECTION);
                    context.Cache[CONFIG_SECTION] = pEntryList;
                }
                
                string strForwardingRequest = String.Empty;
               
                // Entries are tried in configuration order and the first fit wins, so a broad
                // pattern placed early hides later ones. An empty DeviceTypeDependency applies to
                // every device; otherwise the header must equal it, ignoring case.
                foreach (ConfigRoutingEntry entry in pEntryList)
                {
                    if (!String.IsNullOrEmpty(entry.DeviceTypeDependency) &&
                        !entry.DeviceTypeDependency.Equals(strXPoweredDevice, StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (Regex.IsMatch(context.Request.Url.AbsoluteUri, entry.RegexReplace, RegexOptions.IgnoreCase))
                    {
                    strForwardingRequest = Regex.Replace(context.Request.Url.AbsoluteUri,
                        entry.RegexReplace, entry.ReplacementString, RegexOptions.IgnoreCase);

                        LogManager.Logger.LogDebugFormat("Forwarding url matches '{0}'.", strForwardingRequest);
                break;
                }
                }

                // An empty result is answered with 404 and the HTML-encoded URI. This covers both
                // no match and a rewrite to an empty string.
                if (String.IsNullOrEmpty(strForwardingRequest))
                {
                    LogManager.Logger.LogErrorFormat("Forwarding url not found for '{0}'.", context.Request.Url.AbsoluteUri);
                    context.Response.StatusCode = 404;
                    context.Response.Write("Error finding proper routing entry for requsted URL: " + HttpUtility.HtmlEncode(context.Request.Url.AbsoluteUri) + " Please add routing entries in the web.config file!");
                    return;
                }

                // Pass through cookies if any are set.
                // Sometimes it happens that unnecessary cookies are set, even if the client (browser) did not have any cookies.
                // This should not matter, but in some rare cases it did trigger an exception which is why the try-catch-statement was added.
                try
                {
                    // Each incoming cookie is appended to this response, so the client gets its
                    // own cookies back along with any the upstream sets.
                    foreach (HttpCookie myCookie in context.Request.Cookies)
                    {
                        context.Response.AppendCookie(myCookie);
                    }
                }
                catch { }

                // The constructor already sends the request body, and the call below fetches and
                // relays the response. Exceptions from either one land in the catch below.
                HTTPRequest fwRequest = new HTTPRequest(context.Request, strForwardingRequest);
                fwRequest.ForwardRequestAndDigestResponse(ref context);
            }
            catch (Exception ex)
            {
                LogManager.Logger.LogErrorFormat("Unexpected exception while forwarding HTTP traffic: {0}",
                    LogManager.Logger.FormatExceptionLogString(ex));
                context.Response.StatusCode = 500;
                // The exception type and message are HTML-encoded before they are echoed to the
                // client with status 500.
                context.Response.Write(string.Format("Unexpected exception while forwarding HTTP traffic. Type: {0} | Message: {1}", HttpUtility.HtmlEncode(ex.GetType().ToString()), HttpUtility.HtmlEncode(ex.Message)));
            }
            finally
            {
                // Runs on every path, including the early returns above, and pushes buffered
                // output to the client.
                context.Response.Flush();
            }
        }

        #endregion Methods 
    }
}
