using Evtaria.DataAccess.EA.PageFrame;
using Evtaria.Models.AccessControl;
using Evtaria.Models.PageFrame;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;
using System;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.ApplicationServices;
using System.Web.Configuration;
using System.Web.Security;

/// <summary>
/// This class is used in the Web Application (the basic web page for managing the EA configuration) to 
/// ensure that public DNS and the web app URL are set up. 
/// 
/// Writing of public DNS will ensure that the following are set:
/// - KeyValue.EAPortalUrl
/// - KeyValue.WebServiceUrl
/// 
/// These are key-value pairs stored in the DB which determine the Web portal URL and web service URL respectively.
/// 
/// </summary>
public class PublicDNSManager
{
    private static Evtaria.Common.Logging.CTraceLogger Logger
    {
        get
        {
            return WebDiagnostics.Current.Logger;
        }
    }
    /// <summary>
    /// Ensures that a valid web app URL has been set up
    /// </summary>
    /// <returns></returns>
    public static string EnsureWebAppUrl()
    {
        string strEAPortalUrl = GetKeyValue("MMEA", "EAPortalUrl", null);

        // If EA Url is there then don't write it.
        if (!String.IsNullOrEmpty(strEAPortalUrl))
            return strEAPortalUrl;

        // Otherwise, create a new URL out of the current request and write it out.
        strEAPortalUrl = GetDefaultWebAppUrl(HttpContext.Current.Request, GetNonLocalHost_OtherwiseFqdn(HttpContext.Current.Request.Url));
        SetKeyValue("MMEA", "EAPortalUrl", null, strEAPortalUrl);

        return strEAPortalUrl;
    }


    /// <summary>
    /// Ensures that a valid web service URL has been set up
    /// </summary>
    /// <returns></returns>
    public static string EnsureWebServiceUrl()
    {
        string strWebServiceUrl = GetKeyValue("MMEA", "WebServiceUrl", null);

        if (String.IsNullOrEmpty(strWebServiceUrl))
        {
            strWebServiceUrl = GetNonLocalUriBuilder(HttpContext.Current.Request.Url, "/EAWebService").ToString();

            strWebServiceUrl = ClearDefaultUrlPorts(strWebServiceUrl);
            SetKeyValue("MMEA", "WebServiceUrl", null, strWebServiceUrl);
        }

        return strWebServiceUrl;
    }


    /// <summary>
    /// Ensures that a valid REST API service URL has been set up
    /// </summary>
    public static string EnsureRestAPIUrl()
    {
        return EnsureWebServiceUrl() + "/Rest";
    }


    /// <summary>
    /// Builds the URL for the specified connector's event connector handler.
    /// </summary>
    public static string GetEventConnectorHandlerURL(string strConnectorName)
    {
        return EnsureWebServiceUrl() + "/EventConnectorServer.ashx?Handler=" + strConnectorName;
    }


    /// <summary>
    /// Ensures that the DNS has been set but doesn't write it unless it is missing. Returns the final value.
    /// </summary>
    /// <returns></returns>
    public static string EnsurePublicDNS()
    {
        string strPublicDNS = PublicDNSManager.GetPublicDNS();
        if (String.IsNullOrWhiteSpace(strPublicDNS))
        {
            strPublicDNS = (new UriBuilder(new Uri(EnsureWebAppUrl(), UriKind.Absolute))).Host;
            if (!String.IsNullOrWhiteSpace(strPublicDNS))
                SetPublicDNS(strPublicDNS);
        }

        return strPublicDNS;
    }


    /// <summary>
    /// Sets up the public DNS and enough other parameters to make everything work, including
    /// the registration of a self-signed certificate
    /// </summary>
    /// <param name="publicDNS"></param>
    public static void SetPublicDNS(PublicDNS publicDNS)
    {
        string strPublicDNS = publicDNS.DNS;

        string scheme = null;

        if (strPublicDNS.StartsWith("https:", StringComparison.CurrentCultureIgnoreCase))
            scheme = Uri.UriSchemeHttps;
        else if (strPublicDNS.StartsWith("http:", StringComparison.CurrentCultureIgnoreCase))
            scheme = Uri.UriSchemeHttp;

        int nScheme = strPublicDNS.IndexOf(":");
        if (nScheme >= 0)
            strPublicDNS = strPublicDNS.Substring(nScheme + 1);

        // Remove any stray slashes or backslashes
        strPublicDNS = strPublicDNS.Replace("\\", "").Replace("/", "");

        // A self-signed certificate is only useful over HTTPS, so HTTPS is forced when no explicit
        // scheme was given. An explicit "http:" prefix is kept even when a certificate is
        // requested.
        if (publicDNS.RegisterSelfSignedCertificate && string.IsNullOrWhiteSpace(scheme))
            scheme = Uri.UriSchemeHttps;

        if (publicDNS.SavePublicDNS)
            SetPublicDNS(strPublicDNS);
        if (publicDNS.WriteWebAppUrls)
            WriteWebAppUrls(HttpContext.Current.Request, strPublicDNS, scheme);
        if (publicDNS.WriteDashboardUrls)
            SetDashboardUrls(HttpContext.Current.Request, strPublicDNS, scheme);

        if (publicDNS.WriteMobileApiUrls)
            WriteMobileAPIUrls(strPublicDNS);

        if (publicDNS.RegisterSelfSignedCertificate)
            InstallSelfSignedCertificate(strPublicDNS);

        // The cleaned host is written back so the caller sees the value that was actually stored
        // and used.
        publicDNS.DNS = strPublicDNS;

    }


    /// <summary>
    /// This method is invoked when a license file has been deployed. The license file contains relevant
    /// pool size data which is required to finish up the configuration in some cases and strictly requires
    /// a pool size not equal 0. If we attempted to set up the Mobile API Urls at the first login, this
    /// would fail. Therefore, we define all this to be done when the first license file is uploaded.
    /// If this process fails, the system can still work properly but the installation of the self-signed
    /// certificates and the correct configuration of the mobile API URLs can only be done manually in
    /// the web portal of Enterprise Alert.
    /// </summary>
    public static void AfterDeployingLicense()
    {
        using (var context = Evtaria.DataAccess.EA.BaseDataManager.GetDataContext())
        {
            if (Evtaria.DataAccess.EA.KeyValueCollectionManager.GetValueString(context, "MMEA", "PublicDNSActionPending", null) == "1")
            {
                string strPublicDNS = PublicDNSManager.EnsurePublicDNS();

                // This makes up to 5 attempts, 2 seconds apart, because the operations module may
                // not be reachable yet right after licensing. The pending flag is cleared
                // afterwards whether or not any attempt succeeded, so a failure is not retried on
                // the next deployment.
                for (int m = 0; m < 5; m++)
                {
                    try
                    {
                        WriteMobileAPIUrls(strPublicDNS);
                        InstallSelfSignedCertificate(strPublicDNS);

                        Logger.LogInfoFormat("Mobile API Urls for '{0}' have been updated together with a self-signed certificate.", strPublicDNS);
                        break;
                    }
                    catch (Exception)
                    {
                        // Only attempts 0 to 3 wait and retry. The fifth failure logs an error and
                        // the loop ends without throwing.
                        if (m < 4)
                        {
                            Logger.LogWarnFormat("Unable to update Mobile API Urls or install self-signed certificate for '{0}'. Trying again...", strPublicDNS);
                            Thread.Sleep(2000);
                        }
                        else
                        {
                            Logger.LogError("Unfortunately, the communication with the operations module failed and the Mobile API Urls or self-signed certificate could not be installed. This will need to be done manually by the system administrator in the Web portal.");
                        }
                    }
                }

                Evtaria.DataAccess.EA.KeyValueCollectionManager.UpdateValue(context, "MMEA", "PublicDNSActionPending", null, "0");
                context.SubmitChanges();
            }

            // This runs on every license deployment, not only when an action is pending. Its own
            // AppLinkUpdated flag keeps the rewrite to a single pass.
            UpgradeMobileAPILink();
        }
    }

    public static void AfterFirstLogin(Evtaria.DataAccess.EA.Database.MMEADataContext context)
    {
        // This is the first time we log in. In this cases, we set up all URLs and the certificate similar to how we do it during an installation.
        if (Evtaria.DataAccess.EA.KeyValueCollectionManager.GetValueString(context, "MMEA", "DefaultEndpointsSet", null) != "1")
        {
            // This is the public DNS name of the server
            string strPublicDNS = PublicDNSManager.EnsurePublicDNS();

            // This is the URL for the web application. We get it from the current request.
            WriteWebAppUrls(HttpContext.Current.Request, strPublicDNS, null);

            // Set up all the defaults.
            SetDashboardUrls(context, HttpContext.Current.Request, strPublicDNS);

            // Make sure that all configuration caches are cleared properly.
            HomePropertiesDataManager.ClearCache();

            UpgradeMobileAPILink();

            var modset = ComponentManagerProxy.Instance.GetModuleSettings();
            // Without module settings, licensing cannot be checked. The action is marked pending
            // so AfterDeployingLicense completes it later. DefaultEndpointsSet stays unset, so
            // this whole block runs again on the next login.
            if (modset == null)
            {
                Evtaria.DataAccess.EA.KeyValueCollectionManager.UpdateValue(context, "MMEA", "PublicDNSActionPending", null, "1");
                context.SubmitChanges();
                Logger.LogWarn("Requested module settings not available yet. The system may not be licensed yet. The mobile API URLs and self-signed certificates will not be written yet.");
                return;
            }

            // We must be licensed in order to set these parameters!
            if (!modset.Licensed)
            {
                Evtaria.DataAccess.EA.KeyValueCollectionManager.UpdateValue(context, "MMEA", "PublicDNSActionPending", null, "1");
                context.SubmitChanges();
                Logger.LogWarn("System is not yet licensed or license has expired. The mobile API URLs and self-signed certificates will not be written yet.");
                return;
            }

            // This and the next call throw on failure. In that case neither flag is written and
            // the first-login setup repeats on the next login.
            WriteMobileAPIUrls(strPublicDNS);

            InstallSelfSignedCertificate(strPublicDNS);

            // Let this run only once!
            Evtaria.DataAccess.EA.KeyValueCollectionManager.UpdateValue(context, "MMEA", "PublicDNSActionPending", null, "0");
            Evtaria.DataAccess.EA.KeyValueCollectionManager.UpdateValue(context, "MMEA", "DefaultEndpointsSet", null, "1");
            context.SubmitChanges();
        }
    }

    private static string GetPublicDNS()
    {
        return GetKeyValue("MMEA", "PublicDNS", null);
    }


    /// <summary>
    /// PublicDNSSet is written on every save, including when the value itself is empty.
    /// </summary>
    private static void SetPublicDNS(string strPublicDNS)
    {
        SetKeyValue("MMEA", "PublicDNS", null, strPublicDNS);
        SetKeyValue("MMEA", "PublicDNSSet", null, "1");
    }


    private static string ClearDefaultUrlPorts(string strUrl)
    {
        // Only a default port right after the host is dropped; ":8080" or ":4430" stay.
        strUrl = System.Text.RegularExpressions.Regex.Replace(strUrl, @"^([^:/]+://[^/:]+):(80|443)(?=/|$)", "$1");
        return strUrl;
    }


    /// <summary>
    /// Converts the specified URL into a non-local host URL. Will get the machine name
    /// and the domain of the computer to use as the host.
    /// </summary>
    /// <param name="uriUsedAsBase"></param>
    /// <param name="strPathAfterHostAndPort"></param>
    /// <returns></returns>
    private static UriBuilder GetNonLocalUriBuilder(Uri uriUsedAsBase, string strPathAfterHostAndPort)
    {
        // The request's port is copied explicitly so that non-default ports survive. Default ports
        // are removed later by ClearDefaultUrlPorts.
        UriBuilder uriBuilder = uriUsedAsBase != null
            ? new UriBuilder(string.Format("{0}://{1}:{2}{3}", uriUsedAsBase.Scheme, uriUsedAsBase.Host, uriUsedAsBase.Port, strPathAfterHostAndPort))
            : new UriBuilder("http://localhost"
                            + strPathAfterHostAndPort);

        if ("localhost"
            .Equals(uriBuilder.Host, StringComparison.CurrentCultureIgnoreCase))
            uriBuilder.Host = GetFqdnFromMachineEntries();

        return uriBuilder;
    }


    private static string GetNonLocalHost_OtherwiseFqdn(Uri uri)
    {
        if ((uri == null) || string.IsNullOrEmpty(uri.Host) || "localhost"
                                                                .Equals(uri.Host, StringComparison.CurrentCultureIgnoreCase))
            return GetFqdnFromMachineEntries();
        
        return uri.Host;
    }

    /// <summary>
    /// Computes an FQDN for the current computer.
    /// </summary>
    /// <returns></returns>
    private static string GetFqdnFromMachineEntries()
    {
        string strDNPostfix = GetKeyValue("MMEA", "DNPostfix", null);
        // A configured DNPostfix, even an empty one, short-circuits DNS lookup. It is appended
        // as-is, so it must include any leading dot.
        if (strDNPostfix != null)
            return Environment.MachineName + strDNPostfix;
        
        string strHost = Environment.MachineName;
        try
        {
            // If the lookup fails, the bare machine name is used.
            strHost = System.Net.Dns.GetHostEntry("localhost").HostName;
        }
        catch
        {
        }

        try
        {
            string domainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            // When the machine is not in a domain, DomainName is empty. Contains("") is always
            // true, so the host is returned without a trailing dot.
            if (!strHost.Contains(domainName))
                return strHost + "." + domainName;
        }
        catch
        {
            // Ignore and fallback to non-domain name
        }

        return strHost;
    }

    private static string GetDefaultWebServiceUrl(HttpRequest request, string strPublicDNS, string strWebServicePath)
    {
        UriBuilder builder = GetNonLocalUriBuilder(request.Url, strWebServicePath);

        if (!String.IsNullOrEmpty(strPublicDNS))
            builder.Host = strPublicDNS;

        return ClearDefaultUrlPorts(builder.ToString());
    }

    /// <summary>
    /// Replaces the host in the specified host and port, i.e. host:port becomes newhost:port.
    /// </summary>
    /// <param name="strHostAndPort"></param>
    /// <param name="strNewHost"></param>
    /// <returns></returns>
    private static string ReplaceHost(string strHostAndPort, string strNewHost)
    {
        // Everything from the first colon is kept, so "old:25" becomes "new:25". With no colon,
        // the result is the new host and no port.
        int nIdx = strHostAndPort.IndexOf(":");
        if (nIdx != -1)
            return strNewHost + strHostAndPort.Substring(nIdx);

        return strNewHost;
    }


    /// <summary>
    /// Replaces the host (and, if specified, the scheme) in the specified URL
    /// </summary>
    /// <param name="strUrl"></param>
    /// <param name="strNewHost"></param>
    /// <param name="scheme"></param>
    /// <returns></returns>
    private static string ReplaceHostInUrl(string strUrl, string strNewHost, string scheme)
    {
        Uri uri = null;
        try
        {
            uri = new Uri(strUrl, UriKind.Absolute);
        }
        catch
        { }

        // Values that are not absolute URLs return null. The caller then falls back to the default
        // value.
        if (uri == null)
            return null;

        UriBuilder builder = new UriBuilder(strUrl);
        builder.Host = strNewHost;
        if (!string.IsNullOrWhiteSpace(scheme))
            builder.Scheme = scheme;
        strUrl = builder.ToString();

        // Default ports are removed after the scheme change so that a switch to HTTPS does not
        // leave ":443" visible.
        strUrl = ClearDefaultUrlPorts(strUrl);

        return strUrl;
    }

    private delegate string UpdateDashboardPropertyDelegate(string strCurrentValue);
    private delegate string GetNewDashboardPropertyDelegate();

    private static void SetDashboardProperty(Evtaria.DataAccess.EA.Database.MMEADataContext context, string strLabel, HomePropertyTypes propertyType, UpdateDashboardPropertyDelegate updateExistingProp, GetNewDashboardPropertyDelegate getNewProp, UpdateDashboardPropertyDelegate updateExistingPropUri, GetNewDashboardPropertyDelegate getNewPropUri, bool bEnsureUriValue, int priority)
    {
        // Did we have an existing property? If so, get it
        string strVal = HomePropertiesDataManager.GetPropertyValue(context, strLabel, propertyType);

        string strNew;
        string strNewUri;

        // For an existing entry, both the label and the URI are recalculated from the old label
        // value. The stored URI is never read here. The URI is recreated from defaults only when
        // bEnsureUriValue is set.
        if (!string.IsNullOrEmpty(strVal))
        {
            strNew = updateExistingProp(strVal);
            if (string.IsNullOrEmpty(strNew))
                strNew = getNewProp();

            strNewUri = updateExistingPropUri(strVal);
            if (bEnsureUriValue && string.IsNullOrEmpty(strNewUri))
                strNewUri = getNewPropUri();
        }
        else
        {
            strNew = getNewProp();
            strNewUri = getNewPropUri();
        }

        // Now this new property is written out
        HomePropertiesDataManager.UpdateOrInsertProperty(context, strLabel, strNew, strNewUri, propertyType, priority);
    }


    private static string ReplaceEmailHost(string strEmailAddress, string strNewHost)
    {
        int nIdx = strEmailAddress.IndexOf("@");
        if (nIdx == -1)
            return strEmailAddress;

        return strEmailAddress.Substring(0, nIdx + 1) + strNewHost;
    }


    private static void SetDashboardUrls(HttpRequest request, string strPublicDNS, string scheme = null)
    {
        using (Evtaria.DataAccess.EA.Database.MMEADataContext dbContext = new Evtaria.DataAccess.EA.Database.MMEADataContext())
        {
            // Changes are submitted before the cache is cleared so that readers never repopulate
            // the cache from stale rows.
            SetDashboardUrls(dbContext, request, strPublicDNS, scheme);
            dbContext.SubmitChanges();
            HomePropertiesDataManager.ClearCache();
        }
    }

    private static void SetDashboardUrls(Evtaria.DataAccess.EA.Database.MMEADataContext context, HttpRequest request, string strPublicDNS, string scheme = null)
    {
        // The web entry is always rebuilt from the request, and the existing value is ignored. The
        // priority values (70 down to 0) set the dashboard order.
        SetDashboardProperty(context, "ENDPOINTS_WEB", HomePropertyTypes.Endpoints, strVal => GetDefaultWebAppUrl(request, strPublicDNS, scheme), () => GetDefaultWebAppUrl(request, strPublicDNS, scheme), strVal => GetDefaultWebAppUrl(request, strPublicDNS, scheme), () => GetDefaultWebAppUrl(request, strPublicDNS, scheme), true, 70);

        // Mobile endpoints are always forced to HTTPS, regardless of the requested scheme.
        SetDashboardProperty(context, "ENDPOINTS_MOBILE", HomePropertyTypes.Endpoints, strVal => ReplaceHostInUrl(strVal, strPublicDNS, Uri.UriSchemeHttps), () => GetDefaultMobileAPIUrl(strPublicDNS), strVal => ReplaceHostInUrl(strVal, strPublicDNS, Uri.UriSchemeHttps), () => GetDefaultMobileAPIUrl(strPublicDNS), true, 60);

        SetDashboardProperty(context, "ENDPOINTS_REST", HomePropertyTypes.Endpoints, strVal => ReplaceHostInUrl(strVal, strPublicDNS, scheme), () => GetDefaultWebServiceUrl(request, strPublicDNS, "/EAWebService/rest/events?apiKey=key"), strVal => ReplaceHostInUrl(strVal, strPublicDNS, scheme), () => GetDefaultWebServiceUrl(request, strPublicDNS, "/EAWebService/rest/events?apiKey=key"), true, 50);

        SetDashboardProperty(context, "ENDPOINTS_WEBHTTP", HomePropertyTypes.Endpoints, strVal => ReplaceHostInUrl(strVal, strPublicDNS, scheme), () => GetDefaultWebServiceUrl(request, strPublicDNS, "/EAWebService/EventProviderAPI.aspx"), strVal => ReplaceHostInUrl(strVal, strPublicDNS, scheme), () => GetDefaultWebServiceUrl(request, strPublicDNS, "/EAWebService/EventProviderAPI.aspx"), true, 40);

        SetDashboardProperty(context, "ENDPOINTS_WEBSOAP", HomePropertyTypes.Endpoints, strVal => ReplaceHostInUrl(strVal, strPublicDNS, scheme), () => GetDefaultWebServiceUrl(request, strPublicDNS, "/EAWebService/EventProviderAPI.asmx"), strVal => ReplaceHostInUrl(strVal, strPublicDNS, scheme), () => GetDefaultWebServiceUrl(request, strPublicDNS, "/EAWebService/EventProviderAPI.asmx"), true, 30);


        // SMTP and SNMP have no URI. Their defaults are ports 25 and 162 on the public host.
        SetDashboardProperty(context, "ENDPOINTS_SMTP", HomePropertyTypes.Endpoints, strVal => ReplaceHost(strVal, strPublicDNS), () => strPublicDNS + ":25", strVal => null, () => null, false, 20);

        SetDashboardProperty(context, "ENDPOINTS_SNMP", HomePropertyTypes.Endpoints, strVal => ReplaceHost(strVal, strPublicDNS), () => strPublicDNS + ":162", strVal => null, () => null, false, 10);

        // The mailto URI is built from the old address with its host replaced. The default address
        // uses the request host rather than strPublicDNS.
        SetDashboardProperty(context, "SYSCONTACT_EMAIL", HomePropertyTypes.SystemContactAddresses, strVal => ReplaceEmailHost(strVal, strPublicDNS), () => "EnterpriseAlert@" + GetNonLocalHost_OtherwiseFqdn(request.Url), strVal => "mailto:" + ReplaceEmailHost(strVal, strPublicDNS), () => "mailto:EnterpriseAlert@" + GetNonLocalHost_OtherwiseFqdn(request.Url), true, 0);
    }


    private static string GetDefaultMobileAPIUrl(string strPublicDNS)
    {
        return Uri.UriSchemeHttps + "://" + strPublicDNS + "/EAMobileAPI";
    }

    /// <summary>
    /// This method will write the web portal URL and the web service URL, based on the arguments that are passed.
    /// </summary>
    /// <param name="request">The web request containing the directory in which the web app is installed as well
    /// as the port number which must match public DNS and scheme etc.</param>
    /// <param name="strPublicDNS">The public DNS that should be set to. If this string is empty, then the
    /// jobs for setting the keys will be omitted</param>
    /// <param name="scheme">The scheme that should be used (typically either Uri.UriSchemeHttp or Uri.UriSchemeHttps)</param>
    private static string WriteWebAppUrls(HttpRequest request, string strPublicDNS, string scheme)
    {
        // An empty DNS skips all writes and returns the empty value unchanged.
        if (string.IsNullOrEmpty(strPublicDNS))
            return strPublicDNS;

        string strEAPortalUrl = GetDefaultWebAppUrl(request, strPublicDNS, scheme);

        if (String.IsNullOrEmpty(strEAPortalUrl))
            throw new WebPortalException(Resources.StringTable.PUBLIC_DNS_WEBPORTAL_URL_INVALID);

        SetKeyValue("MMEA",
            "EAPortalUrl", null, strEAPortalUrl);

        string strWebServiceUrl = GetKeyValue("MMEA", "WebServiceUrl", null);

        UriBuilder builder = null;
        // The existing web service URL keeps its path and port. Only the scheme and host are
        // replaced. If the stored value cannot be parsed, the request-based default is used.
        if (!String.IsNullOrEmpty(strWebServiceUrl))
        {
            try
            {
                builder = new UriBuilder(new Uri(strWebServiceUrl, UriKind.Absolute));
            }
            catch
            { }
        }
        if (builder == null)
            builder = GetNonLocalUriBuilder(HttpContext.Current.Request.Url, "/EAWebService");

        if (!string.IsNullOrWhiteSpace(scheme))
            builder.Scheme = scheme;
        builder.Host = strPublicDNS; // This is the Public DNS!
        strWebServiceUrl = builder.ToString();
        strWebServiceUrl = ClearDefaultUrlPorts(strWebServiceUrl);

        SetKeyValue("MMEA", "WebServiceUrl", null, strWebServiceUrl);

        return strEAPortalUrl;
    }


    private static string GetDefaultWebAppUrl(HttpRequest request, string strPublicDNS, string scheme = null)
    {
        // Without an explicit scheme, the scheme of the stored portal URL is kept, so a rewrite
        // does not silently downgrade HTTPS.
        if (string.IsNullOrWhiteSpace(scheme))
        {
            string currURL = GetKeyValue("MMEA", "EAPortalUrl", null);
            if (!string.IsNullOrWhiteSpace(currURL))
            {
                try
                {
                    Uri uri = new Uri(currURL, UriKind.Absolute);
                    scheme = uri.Scheme;
                }
                catch
                { }
            }
        }

        Uri url = request.Url;

        // Segments[0] is "/". A virtual application adds its first segment, so "/EA/x.aspx" gives
        // "/EA/". The trailing slash is trimmed at the end.
        string strPathToApp = url.Segments[0];
        if (!string.IsNullOrEmpty(request.ApplicationPath) && !request.ApplicationPath.Equals("/"))
            strPathToApp += url.Segments[1];

        UriBuilder builder = GetNonLocalUriBuilder(url, strPathToApp);
        if (!String.IsNullOrEmpty(strPublicDNS))
            builder.Host = strPublicDNS;
        // Only http and https are accepted. Any other scheme keeps the request's scheme.
        if ((scheme == Uri.UriSchemeHttps) || (scheme == Uri.UriSchemeHttp))
            builder.Scheme = scheme;

        return ClearDefaultUrlPorts(builder.ToString()).TrimEnd('/', ' ');
    }


    private static void WriteMobileAPIUrls(string strPublicDNS)
    {
        var status = OperationsModuleManager.SetPublicDns(new PublicDnsInfo()
        {
            PublicDns = strPublicDNS,
            PublicPortalUrl = EnsureWebAppUrl()
        }, true);

        if (status.Status == Evtaria.Models.CallStatuses.Error)
            throw new WebPortalException(status.GetStatusDescription());
    }


    private static void InstallSelfSignedCertificate(string strPublicDNS)
    {
        var status = OperationsModuleManager.SetHttpsBindingInIIS(strPublicDNS, null, false);

        if (status.Status == Evtaria.Models.CallStatuses.Error)
            throw new WebPortalException(status.GetStatusDescription());
    }

    private static string GetKeyValue(string strComponent, string strKey, string strType)
    {
        // This basically sets up a cached two-stage lookup for the component/key combination that is used
        string appKey = strComponent + "_" + strKey;

        string value;
        // Values are cached in Application state for the life of the app. Direct database edits
        // are not seen until a restart. A null value is never cached, so a missing key is read
        // from the database on every call.
        if (HttpContext.Current?.Application != null)
        {                
            if (HttpContext.Current.Application[appKey] == null)
            {
                Evtaria.DataAccess.EA.KeyValueCollectionManager.GetValue(strComponent, strKey, strType, out value);
                HttpContext.Current.Application[appKey] = value;
                return value;
            }

            return HttpContext.Current.Application[appKey] as string;
        }

        Evtaria.DataAccess.EA.KeyValueCollectionManager.GetValue(strComponent, strKey, strType, out value);
        return value;
    }

    private static void SetKeyValue(string strComponent, string strKey, string strType, string strValue)
    {
        // This basically sets up a cached two-stage lookup for the component/key combination that is used
        string appKey = strComponent + "_" + strKey;

        Evtaria.DataAccess.EA.KeyValueCollectionManager.UpdateValue(strComponent, strKey, strType, strValue);
        // This requires an HttpContext, unlike GetKeyValue, which falls back to a direct read.
        HttpContext.Current.Application[appKey] = strValue;
    }

    public static string GetWebCalendarURL(int nUserID)
    {
        string guid = Evtaria.DataAccess.EA.Profiles.ProfileDataManager.GetICalId(nUserID);

        string strCalendarUrl = EnsureWebAppUrl();

        UriBuilder builder = new UriBuilder(strCalendarUrl);
        builder.Scheme = "webcal";
        builder.Path = builder.Path.TrimEnd('/', ' ') + "/webcal/" + guid + ".ics";

        return ClearDefaultUrlPorts(builder.ToString());
    }

    public static string GetHttpCalendarURL(int nUserID)
    {
        string guid = Evtaria.DataAccess.EA.Profiles.ProfileDataManager.GetICalId(nUserID);

        string strCalendarUrl = EnsureWebAppUrl();

        UriBuilder builder = new UriBuilder(strCalendarUrl);
        builder.Scheme = Uri.UriSchemeHttp;
        // The request scheme overrides the stored portal scheme so the link matches how the user
        // is connected.
        if (HttpContext.Current != null && HttpContext.Current.Request != null)
            builder.Scheme = HttpContext.Current.Request.Url.Scheme;
        builder.Path = builder.Path.TrimEnd('/', ' ') + "/webcal/" + guid + ".ics";

        return ClearDefaultUrlPorts(builder.ToString());
    }

    public static void AfterSSOLogin()
    {
        UpdateEAPortalUrl(HttpContext.Current.Request.Url);
    }

    public static void AfterLoginPageLogin()
    {
        UpdateEAPortalUrl(HttpContext.Current.Request.Url);
    }

    private static void UpgradeMobileAPILink()
    {
        if (GetKeyValue("MMEA", "AppLinkUpdated", null) != "1")
        {
            using (Evtaria.DataAccess.EA.Database.MMEADataContext context = Evtaria.DataAccess.EA.BaseDataManager.GetDataContext())
            {
                string strEndpoint = HomePropertiesDataManager.GetPropertyValue(context,
                    "ENDPOINTS_MOBILE",
                    HomePropertyTypes.Endpoints);

                // Only the legacy mobile endpoint path is rewritten. The flag below is set even
                // when nothing matched, so the check runs once.
                if (!string.IsNullOrEmpty(strEndpoint) &&
                    strEndpoint.EndsWith(
                        "/apps/ea/Service.asmx",
                        System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // This is called for its side effect of storing the public DNS if it is
                    // missing. The return value is not used.
                    PublicDNSManager.EnsurePublicDNS();

                    System.Text.RegularExpressions.Regex regex =
                        new System.Text.RegularExpressions.Regex(
                            "/apps/ea/Service.asmx",
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    strEndpoint = regex.Replace(strEndpoint,
                        "/EAMobileAPI");

                    HomePropertiesDataManager.UpdateOrInsertProperty(context,
                        "ENDPOINTS_MOBILE",
                        strEndpoint, strEndpoint, HomePropertyTypes.Endpoints, 0);
                    context.SubmitChanges();
                    HomePropertiesDataManager.ClearCache();
                }

                SetKeyValue("MMEA",
                    "AppLinkUpdated", null, "1");
            }
        }
    }

    private static UriBuilder GetRequestBuilder(Uri uri)
    {
        return GetNonLocalUriBuilder(uri, uri.Segments[0] + uri.Segments[1]);
    }

    private static UriBuilder GetUriBuilder(UriBuilder uriBuilderRequest, string strUrl)
    {
        UriBuilder builder = null;
        if (!String.IsNullOrEmpty(strUrl))
        {
            try
            {
                builder = new UriBuilder(strUrl);
                // A stored localhost URL is discarded when the request came from a real host, so
                // the request-derived URL is used instead.
                if ("localhost"
                    .Equals(builder.Host, StringComparison.CurrentCultureIgnoreCase) && 
                    !("localhost"
                    .Equals(uriBuilderRequest.Host, StringComparison.CurrentCultureIgnoreCase)))
                    builder = null;
            }
            catch { }
        }
        if (builder == null)
            builder = uriBuilderRequest;
        return builder;
    }
    private static string BuildUrl(Uri uri, string strPathValue)
    {
        return ClearDefaultUrlPorts(GetNonLocalUriBuilder(uri, strPathValue).ToString());
    }

    private static string BuildPortalUrl(Uri uri, string strPortalURL)
    {
        return ClearDefaultUrlPorts(GetUriBuilder
            (
                GetNonLocalUriBuilder(uri, uri.Segments[0] + uri.Segments[1]), strPortalURL
            )
            .ToString());
    }

    private static void UpdateEAPortalUrl(Uri uri)
    {
        string strEAPortalUrl = GetKeyValue("MMEA", "EAPortalUrl", null);
        string strNewUrl = BuildPortalUrl(uri, strEAPortalUrl);
        // The key is written only when the value changes, to avoid a database write on every
        // login.
        if (!strNewUrl.Equals(strEAPortalUrl, StringComparison.CurrentCultureIgnoreCase))
            SetKeyValue("MMEA", "EAPortalUrl", null, strNewUrl);
    }
    private static string GetEAPortalUrl(HttpRequest request)
    {
        string strEAPortalUrl = GetKeyValue("MMEA", "EAPortalUrl", null);

        if (!String.IsNullOrEmpty(strEAPortalUrl))
            return strEAPortalUrl;

        return BuildPortalUrl(request.Url, strEAPortalUrl);
    }

    #region API Machinery

    public static string GetAndroidWebServiceURL()
    {
        string strAndroidURL = ConfigurationManager.AppSettings["EAClientAPIRESTWebServiceURL"];

        if (!String.IsNullOrEmpty(strAndroidURL))
            return strAndroidURL;

        return GetEAMobileAPIURL();
    }


    public static string GetBlackBerryWebServiceURL()
    {
        string strBlackBerryWebServiceURL = ConfigurationManager.AppSettings["EAClientAPIWebServiceURL"];

        if (string.IsNullOrEmpty(strBlackBerryWebServiceURL))
        {
            if (System.Web.HttpContext.Current == null || System.Web.HttpContext.Current.Request == null)
                return "http://localhost/apps/ea/Service.asmx";

            Uri url = System.Web.HttpContext.Current.Request.Url;
            // Unlike the mobile API fallback, this keeps the request scheme and the legacy path.
            return string.Format("{0}://{1}:{2}/apps/ea/Service.asmx", url.Scheme, url.Host, url.Port);
        }
        return strBlackBerryWebServiceURL;
    }


    public static string GetEAMobileAPIURL()
    {
        string strMobileAPIURL = ConfigurationManager.AppSettings["EAMobileAPIURL"];

        if (!String.IsNullOrEmpty(strMobileAPIURL))
            return strMobileAPIURL;

        strMobileAPIURL = HomePropertiesDataManager.GetPropertyValue("ENDPOINTS_MOBILE", HomePropertyTypes.Endpoints);

        if (!String.IsNullOrEmpty(strMobileAPIURL))
            return strMobileAPIURL;

        if (System.Web.HttpContext.Current == null || System.Web.HttpContext.Current.Request == null)
            return "https://localhost/EAMobileAPI";

        Uri requestUrl = System.Web.HttpContext.Current.Request.Url;
        return string.Format("https://{0}:{1}/EAMobileAPI", requestUrl.Host, requestUrl.Port);
    }

    /// <summary>
    /// Sets the MobileAPI endpoints to the specified URI.
    /// </summary>
    /// <param name="uri"></param>
    public static void SetEAMobileAPIURL(string uri)
    {
        if (String.IsNullOrWhiteSpace(uri)) return;

        HomePropertiesDataManager.UpdateOrInsertProperty("ENDPOINTS_MOBILE",
            uri,
            HomePropertyTypes.Endpoints, 0);
        HomePropertiesDataManager.ClearCache();

    }

    #endregion //API Machinery
}
