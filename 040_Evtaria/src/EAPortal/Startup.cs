/*
 * Sets up OWIN authentication middleware for the portal from AuthConfiguration. ConfigureAuth adds
 * WS-Federation sign-in against ADFS when the mode is Adfs, and OpenID Connect sign-in against
 * Azure AD when the mode enables it. Each path registers cookie authentication as the sign-in type
 * before its protocol middleware. Either path logs an error and registers nothing when a required
 * setting is blank. The ADFS path can load extra token validators named in configuration, and it
 * installs an AppDomain-wide server certificate callback that accepts certain failing certificates
 * by thumbprint.
 */
using Evtaria.Web.Authentication;
using Evtaria.Web.Helper;
using Evtaria.Web.UI;
using EAPortal.Auth;
using Microsoft.IdentityModel.Logging;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Owin.Extensions;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.Notifications;
using Microsoft.Owin.Security.OpenIdConnect;
using Microsoft.Owin.Security.WsFederation;
using Owin;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace EAPortal
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            ConfigureAuth(app);
        }

        /// <summary>
        /// The two checks are independent, so whether both protocols are registered depends on what
        /// IsAadAuthEnabled returns for the Adfs mode.
        /// </summary>
        public void ConfigureAuth(IAppBuilder app)
        {
            if (AuthConfiguration.AuthenticationMode == AuthenticationModes.Adfs)
            {
                ConfigureAdfsAuth(app);
            }

            if (AuthenticationModesExtensions.IsAadAuthEnabled(AuthConfiguration.AuthenticationMode))
            {
                ConfigureAadAuth(app);
            }
        }


        public void ConfigureAadAuth(IAppBuilder app)
        {
            WebDiagnostics.Current.Logger.LogInfo(this, "ConfigureAadAuth", "AAD Auth", "--------------------------------------------");
            WebDiagnostics.Current.Logger.LogInfo(this, "ConfigureAadAuth", "AAD Auth", "AAD Authentication is enabled. Configure...");
            WebDiagnostics.Current.Logger.LogInfo(this, "ConfigureAadAuth", "AAD Auth", "--------------------------------------------");

            var aadClientId = AuthConfiguration.AAD.ClientId;
            var aadAuthorityEndpoint = AuthConfiguration.AAD.AuthorityEndpoint;

            // Returning here leaves no AAD middleware in the pipeline, so AAD sign-in is
            // unavailable until both settings are present.
            if (string.IsNullOrWhiteSpace(aadClientId))
            {
                WebDiagnostics.Current.Logger.LogError(this, "ConfigureAadAuth", "AAD Auth", "AAD Client ID is required for AAD authentication, but it is not configured. Please set a valid Client Id into parameter idaad:ClientId in web.config.");
                return;
            }

            if (string.IsNullOrWhiteSpace(aadAuthorityEndpoint))
            {
                WebDiagnostics.Current.Logger.LogError(this, "ConfigureAadAuth", "AAD Auth", "AAD authentication requires a valid Authority Endpoint, but it is not configured. Please set the correct url to parameter idaad:AuthorityEndpoint in web.config.");
                return;
            }

            // With debug logging on, identity model logs include personally identifiable values at
            // verbose level, and commands sent to its event source are forwarded to the debug log.
            if (WebDiagnostics.Current.Logger.IsDebugLogging)
            {
                IdentityModelEventSource.ShowPII = true;
                IdentityModelEventSource.Logger.LogLevel = EventLevel.Verbose;
                IdentityModelEventSource.Logger.EventCommandExecuted += IdentityLogger_Command;
            }


            // Cookie middleware is registered first and made the default sign-in type, so the
            // identity produced by OpenID Connect is kept in the auth cookie for later requests.
            app.SetDefaultSignInAsAuthenticationType(CookieAuthenticationDefaults.AuthenticationType);
            app.UseCookieAuthentication(new CookieAuthenticationOptions());

            // Sign-in and logout both return to the same configured redirect URI.
            app.UseOpenIdConnectAuthentication(new OpenIdConnectAuthenticationOptions
            {
                ClientId = aadClientId,
                Authority = aadAuthorityEndpoint,

                PostLogoutRedirectUri = AuthConfiguration.AAD.RedirectUri,
                RedirectUri = AuthConfiguration.AAD.RedirectUri,

                Notifications = new OpenIdConnectAuthenticationNotifications
                {
                    AuthenticationFailed = context =>
                    {
                        WebDiagnostics.Current.Logger.LogError(this, "AuthenticationFailed", "AAD Auth", "Authentication failed: " + WebDiagnostics.Current.Logger.FormatExceptionLogString(context.Exception));

                        // Builds the error query parameter on an empty base URL. The target page
                        // is Login.aspx when EA authentication is also enabled and Error.aspx
                        // otherwise. That page is wrapped in a returnable URL on the AAD redirect
                        // URI, and autologin=false is added to it.
                        var autoLoginParam = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.error, pages_Error.ErrorTypes.AadLoginError.ToString(), String.Empty);
                        var errorPage = AuthenticationModesExtensions.IsEAAuthEnabled(AuthConfiguration.AuthenticationMode) ?
                                        "Login.aspx" + autoLoginParam : "Error.aspx" + autoLoginParam;
                        var returnUrl = UrlManager.CreateReturnableUrl(AuthConfiguration.AAD.RedirectUri, errorPage);
                        returnUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl("autologin", "false", returnUrl);
                        context.Response.Redirect(returnUrl);
                        // HandleResponse stops the middleware's default failure handling, so only
                        // this redirect goes to the client.
                        context.HandleResponse();

                        return Task.FromResult(0);
                    },
                    SecurityTokenValidated = context =>
                    {
                        var identity = context.AuthenticationTicket.Identity;
                        // Takes the first value found among the Name, UPN and preferred_username
                        // claims, in that order, as the display name.
                        var displayName = identity.GetFirstClaimValue(new string[]
                        {
                            ClaimTypes.Name,
                            ClaimTypes.Upn,
                            "preferred_username"
                        }, false);
                        if (!string.IsNullOrEmpty(displayName))
                        {
                            // Fills a missing Name or UPN claim with that value so code reading
                            // either claim finds one; existing values are kept.
                            if (identity.ClaimValueIsNullOrEmpty(ClaimTypes.Name))
                            {
                                identity.AddClaim(new Claim(ClaimTypes.Name, displayName, String.Empty));
                            }
                            if (identity.ClaimValueIsNullOrEmpty(ClaimTypes.Upn))
                            {
                                context.AuthenticationTicket.Identity.AddClaim(new Claim(ClaimTypes.Upn, displayName, String.Empty));
                            }
                        }
                        // The logged name is whatever the claim lookup returned, which can be
                        // empty when none of the three claims has a value.
                        WebDiagnostics.Current.Logger.LogInfo(this, "SecurityTokenValidated", "AAD Auth", "Authenticated: " + displayName);

                        return Task.FromResult(0);
                    }
                }
            });
        }

        /// <summary>
        /// Receives commands sent to the identity model event source and writes them to the debug
        /// log.
        /// </summary>
        private void IdentityLogger_Command(object sender, EventCommandEventArgs e)
        {
            WebDiagnostics.Current.Logger.LogDebug(this, "IdentityLogger_Command", "AAD Auth", e.Command.ToString());
        }

        public void ConfigureAdfsAuth(IAppBuilder app)
        {
            // Unlike the AAD path, PII display is switched on here regardless of log level.
            // Outgoing connections, such as the metadata download, are limited to TLS 1.2 and 1.3.
            IdentityModelEventSource.ShowPII = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            WebDiagnostics.Current.Logger.LogInfo(this, "ConfigureAdfsAuth", "ADFS Auth", "--------------------------------------------");
            WebDiagnostics.Current.Logger.LogInfo(this, "ConfigureAdfsAuth", "ADFS Auth", "ADFS Authentication is enabled. Configure...");
            WebDiagnostics.Current.Logger.LogInfo(this, "ConfigureAdfsAuth", "ADFS Auth", "--------------------------------------------");

            // The token handler chain is optional; only the metadata endpoint and the audience are
            // required.
            var adfsMetadataEndpoint = AuthConfiguration.ADFS.MetadataEndpoint;
            var adfsValidAudience = AuthConfiguration.ADFS.ValidAudience;
            var adfsTokenHandlerChain = AuthConfiguration.ADFS.TokenHandlerChain;
            // Check, if configuration is complete
            if (string.IsNullOrWhiteSpace(adfsMetadataEndpoint))
            {
                WebDiagnostics.Current.Logger.LogError(this, "ConfigureAdfsAuth", "ADFS Auth", "ADFS Metadata Endpoint is required for ADFS authentication, but it is not configured. Please set a valid url to your ADFS server into parameter idadfs:MetadataEndpoint in web.config.");
                return;
            }
            if (string.IsNullOrWhiteSpace(adfsValidAudience))
            {
                WebDiagnostics.Current.Logger.LogError(this, "ConfigureAdfsAuth", "ADFS Auth", "ADFS authentication requires a valid audience (wtrealm), but it is not configured. Please set a unique uri to parameter idadfs:ValidAudience in web.config, which identifies this app in your ADFS server.");
                return;
            }

            // The callback is added to ServicePointManager, so it applies to every HTTPS
            // connection made through it in the AppDomain, not just to ADFS.
            ServicePointManager.ServerCertificateValidationCallback
                     += new RemoteCertificateValidationCallback(ValidateServerCertificate);
            app.SetDefaultSignInAsAuthenticationType(CookieAuthenticationDefaults.AuthenticationType);
            app.UseCookieAuthentication(new CookieAuthenticationOptions());
            // A null or empty handler list falls back to the overload that uses the middleware's
            // default handlers. This includes a list where every configured handler failed to
            // load.
            var tokenHandlerChain = this.GetTokenHandlers(adfsTokenHandlerChain);
            if (tokenHandlerChain == null || !tokenHandlerChain.Any())
            {
                app.UseWsFederationAuthentication(adfsValidAudience, adfsMetadataEndpoint);
            }
            else
            {
                app.UseWsFederationAuthentication(new WsFederationAuthenticationOptions()
                {
                    Wtrealm = adfsValidAudience,
                    MetadataAddress = adfsMetadataEndpoint,
                    SecurityTokenHandlers = tokenHandlerChain
                });
            }
            // Makes the middleware registered above run at the Authenticate stage of the IIS
            // integrated pipeline.
            app.UseStageMarker(PipelineStage.Authenticate);
            WebDiagnostics.Current.Logger.LogInfo(this, "ConfigureAdfsAuth", "ADFS Auth", "ADFS Authentication successfully configured.");
        }

        /// <summary>
        /// Parses a semicolon-separated list in which each entry is either a type name from the
        /// executing assembly or "assembly, type" with the assembly first. For example, "Asm,
        /// Ns.Handler;Ns.Local" loads Ns.Handler from Asm and Ns.Local from this assembly. Entries
        /// that fail to load or do not implement ISecurityTokenValidator are logged and skipped,
        /// and blank configuration returns null.
        /// </summary>
        private List<ISecurityTokenValidator> GetTokenHandlers(string adfsTokenHandlerChain)
        {
            if (string.IsNullOrWhiteSpace(adfsTokenHandlerChain)) return null;
            var list = new List<ISecurityTokenValidator>();
            foreach (var typecontainter in adfsTokenHandlerChain.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string text = typecontainter.Trim();
                if (string.IsNullOrEmpty(text)) continue;
                string assemblyName = string.Empty;
                string[] array = typecontainter.Split(new char[] { ',' });
                // A blank part after the comma, as in "Ns.Local,", makes the first part the type
                // name; parts beyond the second are ignored.
                if (array.Length > 1 && !string.IsNullOrWhiteSpace(array[1]))
                {
                    assemblyName = array[0].Trim();
                    text = array[1].Trim();
                }
                else
                    text = array[0].Trim();
                // The try covers a single entry, so one bad entry does not stop the others from
                // loading.
                try
                {
                    WebDiagnostics.Current.Logger.LogDebug(this, "GetTokenHandlers", "ADFS Auth", "Trying to load token handler " + text + "...");
                    var assembly = string.IsNullOrEmpty(assemblyName) ? Assembly.GetExecutingAssembly() : Assembly.Load(assemblyName);
                    if (assembly == null)
                        throw new FileNotFoundException("Could not load assembly " + assemblyName);
                    var t = assembly.GetType(text);
                    if (t == null)
                        throw new FileNotFoundException("Could not find type " + text);
                    // Activator.CreateInstance needs a public parameterless constructor. The
                    // as-cast turns a type of the wrong kind into null, which is then reported.
                    var securityTokenValidator = Activator.CreateInstance(t) as ISecurityTokenValidator;
                    if (securityTokenValidator == null)
                        throw new ApplicationException("Could not create instance of type " + text + " or type is not a valid ISecurityTokenValidator.");
                    list.Add(securityTokenValidator);
                    WebDiagnostics.Current.Logger.LogDebug(this, "GetTokenHandlers", "ADFS Auth", "Token handler " + text + " loaded.");
                }
                catch (Exception ex)
                {
                    WebDiagnostics.Current.Logger.LogError(this, "GetTokenHandlers", "ADFS Auth", "Could not load token handler " + typecontainter + " from configured token handler chain. Please set correct token handlers to parameter idadfs:TokenHandlerChain in web.config or leaf it empty.");
                    WebDiagnostics.Current.Logger.LogException(ex);
                }
            }
            return list;
        }

        /// <summary>
        /// Accepts a certificate with no policy errors. Otherwise it is accepted only when the
        /// error is exactly a name mismatch or exactly a chain error of an untrusted root and a
        /// listed thumbprint matches; combined error flags are rejected.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var result = false;
            // Certificates that passed normal validation are accepted before any other checks or
            // logging text are built.
            if (sslPolicyErrors == SslPolicyErrors.None) return true;
            var cert = (X509Certificate2)certificate;

            StringBuilder errorSb = new StringBuilder();
            errorSb.AppendFormat("Certificate Validation Error - SSL Policy Error: {0} - Cert Issuer: {1} - SubjectName: {2}",
                                    sslPolicyErrors.ToString(), cert.Issuer, cert.SubjectName.Name);

            StringBuilder validationResult = new StringBuilder();
            // Thumbprints are compared case-insensitively against this list.
            string[] validCertificateThumprints = { "thumbprint A", "thumbprint N" };

            // For a name mismatch, only the server's own certificate is compared with the list;
            // the chain elements are not looked at in this branch.
            if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
            {
                if (validCertificateThumprints.Contains(cert.Thumbprint, StringComparer.OrdinalIgnoreCase))
                {
                    validationResult.Clear();
                    result = true;
                }
                else
                {
                    validationResult.AppendFormat("|Thumbprint mismatch - Issuer: {0} - SubjectName: {1} - Thumbprint: {2}",
                                            cert.Issuer, cert.SubjectName.Name, cert.Thumbprint);
                }
            }
            else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                // A chain error arriving with no chain or no status array leaves the result false.
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (var status in chain.ChainStatus)
                    {
                        errorSb.AppendFormat("|Chain Status: {0} - {1}", status.Status.ToString(), status.StatusInformation.Trim());
                    }
                    // For chain errors, any element of the chain matching a listed thumbprint
                    // (leaf, intermediate or root) is enough to accept, as long as the chain's
                    // only fault is its untrusted root.
                    foreach (var cert2 in chain.ChainElements)
                    {
                        // All is also true on an empty status array. Each non-matching element
                        // adds its details to validationResult, which is cleared once a match is
                        // found.
                        if (chain.ChainStatus.All(s => s.Status == X509ChainStatusFlags.UntrustedRoot) && validCertificateThumprints.Contains(cert2.Certificate.Thumbprint, StringComparer.OrdinalIgnoreCase))
                        {
                            validationResult.Clear();
                            result = true;
                            break;
                        }
                        validationResult.AppendFormat("|Thumbprint mismatch - Issuer: {0} - SubjectName: {1} - Thumbprint: {2}",
                                                cert2.Certificate.Issuer, cert2.Certificate.SubjectName.Name, cert2.Certificate.Thumbprint);
                    }
                }
            }

            // Mismatch details are merged into errorSb only when the certificate is rejected.
            if (!result && validationResult != null && validationResult.Length > 0)
            {
                errorSb.Append(validationResult.ToString());
            }
            return result;
        }
    }
}
