/*
 * Turns the configured ServiceUrl into the incident web service address for this variant, whose
 * default port is 8444.
 */
#pragma warning disable SA1200 // Explicit using statements placed inside namespace

using System;

#pragma warning restore SA1200
#pragma warning restore SA1649 // File name must match first type name

namespace Evtaria.Modules.HpConnector.Connectors.OM8
{
    public sealed class ConnectorServiceOM8Unix : ConnectorServiceOM8
    {
        protected override string GetServiceUrl(string serviceUrl)
        {

            // A value with a slash or backslash is used as a full URL. A value such as om:9000 is
            // treated as host:port and gets https and the fixed service path; a bare host also
            // gets port 8444.
            if (serviceUrl.Contains("\\") || serviceUrl.Contains("/"))
                return serviceUrl;
            else if (serviceUrl.Contains(":"))
                return string.Format("https://{0}/opr-webservice/Incident.svc", serviceUrl);
            return string.Format("https://{0}:8444/opr-webservice/Incident.svc", serviceUrl);
        }
    }
}
