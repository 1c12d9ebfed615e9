/*
 * Registers Swagger document generation and the Swagger UI on the Web API configuration. The
 * document's root URL is built for each request from a web service path.
 * GetWebServiceApplicationPath resolves that path and caches it in application state for one
 * minute. Both the document and the UI take their authentication schemes from
 * Definitions.Authentication. OperationFilter and DocumentFilter post-process the generated
 * document.
 */
using Swashbuckle.Application;
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Web.Http;
using Swashbuckle.Swagger;

using EAWS = Evtaria.WebService.EAWebService;
using DEFS = Evtaria.WebService.EAWebService.RestAPI.Documentation.Definitions;
using Evtaria.Common.Collections;
using Evtaria.Web.EnterpriseAlert;
using System.Web;
using System.Linq;

namespace Evtaria.WebService.EAWebService.RestAPI.Documentation
{
    public static class SwaggerConfig
    {
        private static Expirable<string> WebServiceApplicationPath { get; set; }
        /// <summary>
        /// Resolution order is an unexpired cached value, then the stored MMEA/WebServiceUrl
        /// setting, then the request's application path. It returns null when module settings are
        /// not initialized or when anything throws. The caller then substitutes an empty string.
        /// </summary>
        private static string GetWebServiceApplicationPath()
        {
            // The pattern match fails both when the entry is missing and when it holds another
            // type, so either case falls through to a fresh lookup.
            if (HttpContext.Current?.Application?["MMEAWebServiceUrl"] is Expirable<string> webServiceUrl && !webServiceUrl.IsExpired)
                return webServiceUrl.Value;

            try
            {
                string webServiceUrlValue = null;
                if (MainModuleEventProvider.Instance.MessageMasterProxy.ModuleSettings.Initialized)
                {
                    DataAccess.EA.KeyValueCollectionManager.GetValue("MMEA",
                                                                     "WebServiceUrl",
                                                                     null,
                                                                     out webServiceUrlValue);

                    // For example, an empty setting on a root site falls back to the
                    // ApplicationPath "/".
                    if (string.IsNullOrEmpty(webServiceUrlValue))
                        webServiceUrlValue = HttpContext.Current?.Request?.ApplicationPath ?? string.Empty;
                    // Only non-empty values are cached, so an empty result is resolved again on
                    // every call.
                    if (!string.IsNullOrEmpty(webServiceUrlValue))
                    {
                        if (HttpContext.Current?.Application != null)
                        {
                            HttpContext.Current.Application["MMEAWebServiceUrl"] = new Expirable<string>(webServiceUrlValue,
                                                                                                         TimeSpan.FromMinutes(1));
                        }
                    }
                }
                return webServiceUrlValue;
            }
            catch { return null; }
        }

        public static void Register(HttpConfiguration configuration)
        {
            var thisAssembly = typeof(SwaggerConfig).Assembly;
            var assemblyLocation = new Uri(thisAssembly.EscapedCodeBase).LocalPath;
            configuration
                .EnableSwagger(DEFS.Common.DocumentationPath, c =>
                {
                    // new Uri(base, path) resolves the path against the request URI. An absolute
                    // path such as /ea replaces the request path, a full URL in the setting
                    // replaces the whole base, and an empty string leaves the request URI
                    // unchanged.
                    c.RootUrl(req => new Uri(req.RequestUri, GetWebServiceApplicationPath() ?? string.Empty).ToString());
                    c.SingleApiVersion(DEFS.Common.ApiVersion, DEFS.Common.ApiTitle);
                    EnableAuthentication(c);
                    // Expects the XML documentation file beside the assembly, with the same name
                    // and an .xml extension.
                    c.IncludeXmlComments(Path.ChangeExtension(assemblyLocation, "xml"));
                    c.OperationFilter<OperationFilter>();
                    c.DocumentFilter<DocumentFilter>();
                    // When several actions share a route and HTTP method, only the first one is
                    // documented.
                    c.ResolveConflictingActions(apiDescriptions => apiDescriptions.First());
                })
                .EnableSwaggerUi(DEFS.Common.DocumentationUIPath, c =>
                {
                    // Stops the UI from sending the document to an external validation service.
                    c.DisableValidator();
                    EnableAuthentication(c);
                });
        }

        /// <summary>
        /// Declares the three schemes in the document. The Name strings given here are the keys
        /// that OperationFilter references in each operation's security list.
        /// </summary>
        private static void EnableAuthentication(SwaggerDocsConfig config)
        {
            config.BasicAuth(DEFS.Authentication.Basic.Name)
                        .Description(DEFS.Authentication.Basic.Description);
            config.ApiKey(DEFS.Authentication.ApiKeyInHeader.Name)
                        .Description(DEFS.Authentication.ApiKeyInHeader.Description)
                        .Name(DEFS.Authentication.ApiKeyInHeader.Header).In("header");
            config.ApiKey(DEFS.Authentication.ApiKeyInQuery.Name)
                        .Description(DEFS.Authentication.ApiKeyInQuery.Description)
                        .Name(DEFS.Authentication.ApiKeyInQuery.Param).In("query");
        }

        /// <summary>
        /// Only the two API key schemes get UI support. The second argument tells the UI where to
        /// place the entered key.
        /// </summary>
        private static void EnableAuthentication(SwaggerUiConfig config)
        {
            config.EnableApiKeySupport(DEFS.Authentication.ApiKeyInHeader.Name, "header");
            config.EnableApiKeySupport(DEFS.Authentication.ApiKeyInQuery.Name, "query");
        }
    }
}
