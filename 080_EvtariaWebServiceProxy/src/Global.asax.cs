/*
 * Hooks application startup to install a process-wide server certificate check. Every outgoing
 * HTTPS call made through ServicePointManager passes through it, including the proxy's forwarded
 * requests; the other application and session events are empty.
 */
#region Using - Namespaces

using System;
using System.Web;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using Evtaria.Common.Logging;

#endregion

namespace Evtaria.WebService.Proxy
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateServerCertificate);
        }




        private static bool ValidateServerCertificate(object sender, 
            X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Only a certificate with no policy errors is accepted. A name mismatch or an
            // untrusted chain fails the upstream TLS handshake, so the forward surfaces as a
            // WebException.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        protected void Session_Start(object sender, EventArgs e)
        {

        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_Error(object sender, EventArgs e)
        {

        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {

        }
    }
}
