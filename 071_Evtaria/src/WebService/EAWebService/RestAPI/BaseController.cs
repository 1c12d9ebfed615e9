/*
 * Base for REST controllers. It resolves the calling REST client from an API key and exposes a
 * shared MessageMasterProxyRestApi for logging. A key can come from the apiKey query value, an
 * Authorization header with scheme ApiKey, a Basic Authorization header whose decoded user part is
 * APIKEY, or ApiKey headers. The query key is tried first, then the header keys in that order.
 * Every lookup goes through a static cache in front of RestAPIDataManager, shared by all
 * controller instances and requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using System.Web.Http.Controllers;

using Evtaria.Common.Collections;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.RestAPI;
using Evtaria.Models.RestAPI;
using Evtaria.Web.EnterpriseAlert;
using Evtaria.Web.Services.WebService;

namespace Evtaria.WebService.EAWebService.RestAPI
{
    /// <summary>
    ///     General Base Api Controller
    /// </summary>
    public class BaseController : ApiController
    {
        /// <summary>
        /// The Http Header for API Key
        /// </summary>
        private const string HTTP_HEADER_API_KEY = "ApiKey";
        /// <summary>
        /// A cache for RestApi Clients. Keeps all RestAPiClientInfos for 30 seconds.
        /// </summary>
        private static KeyValueCache<string, RestAPIClientInfo> RestAPIClientsCache { get; }
            = new KeyValueCache<string, RestAPIClientInfo>(TimeSpan.FromSeconds(30));

        /// <summary>
        ///     The message master proxy
        /// </summary>
        private static MessageMasterProxyRestApi _MessageMasterProxy;

        /// <summary>
        /// MainModuleEventProvider.Instance is read on every access.
        /// </summary>
        private MainModuleBase MainModule => MainModuleEventProvider.Instance;

        /// <summary>
        ///     Gets the message master proxy.
        /// </summary>
        internal MessageMasterProxyRestApi MessageMasterProxy
        {
            get
            {
                // Built on first use from the event provider module's proxy, cast to
                // MessageMasterProxyEA, and then kept in the static field for all controllers.
                if (_MessageMasterProxy == null)
                {
                    _MessageMasterProxy = new MessageMasterProxyRestApi(MainModuleEventProvider.Instance.MessageMasterProxy as MessageMasterProxyEA);
                }
                return _MessageMasterProxy;
            }
        }

        protected override void Initialize(HttpControllerContext controllerContext)
        {
            base.Initialize(controllerContext);
            // Accessing MainModule makes MainModuleEventProvider.Instance be evaluated before any
            // action runs.
            MainModule.ToString();
        }

        #region Authorization

        /// <summary>
        /// Returns the first active client found, with negativeResult null. Otherwise it returns
        /// null with negativeResult set to one of three replies: 401 "no key" when neither the URI
        /// nor the headers carry a key, 503 when a tried key belonged to an inactive client, or 401
        /// "invalid key". For example, an inactive URI key plus an unknown header key gives 503,
        /// because the unknown key does not reset negativeResult.
        /// </summary>
        protected RestAPIClientInfo GetRestAPIClient(
            HttpRequestHeaders headers,
            string apiKeyFromUri,
            out IHttpActionResult negativeResult)
        {
            negativeResult = InvalidAPIKey();
            RestAPIClientInfo restAPIClient;

            // API Key specified as HTTP Header value
            var apiKeysFromHeader = new List<string>();

            if (!String.IsNullOrWhiteSpace(apiKeyFromUri))
            {
                restAPIClient = GetRestAPIClient(
                    apiKey: apiKeyFromUri);
                if (restAPIClient != null)
                {
                    if (restAPIClient.Active)
                    {
                        negativeResult = null;
                        return restAPIClient;
                    }
                    else
                    {
                        negativeResult = RestAPIClientInactive();
                        // we continue to look at Authorization header
                    }
                }
                // we continue to look at Authorization header
            }

            // API Key specified as HTTP Authorization header value
            if (headers.Authorization != null)
            {
                // Get APIKey def: Authorization: ApiKey {api_key}
                if ("APIKEY".Equals(headers.Authorization.Scheme, StringComparison.InvariantCultureIgnoreCase))
                {
                    apiKeysFromHeader.Add(headers.Authorization.Parameter);
                }

                // POSTMAN uses custom Basic auth
                // The value part of the header allows for username and password seperated by a colon
                // the boundary. which will be encoded in base64. APIKEY is used as the type of the 
                // login.
                if ("BASIC".Equals(headers.Authorization.Scheme, StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        // The decoded text is split at its first colon into type and value, so
                        // base64 of "APIKEY:abc123" yields the key abc123. Undecodable base64 is
                        // ignored and the other sources still apply.
                        string auth = Encoding.UTF8.GetString(Convert.FromBase64String(headers.Authorization.Parameter));

                        int separatorIndex = auth.IndexOf(':');
                        if (separatorIndex > 0)
                        {
                            string type = auth.Substring(0, separatorIndex);
                            string value = auth.Substring(separatorIndex + 1);
                            if ("APIKEY".Equals(type, StringComparison.InvariantCultureIgnoreCase))
                            {
                                apiKeysFromHeader.Add(value);
                            }
                        }
                    }
                    catch
                    {
                        // Do nothing
                    }
                }
            }

            // Get Api Key from "ApiKey"
            if (headers.Contains(HTTP_HEADER_API_KEY))
            {
                // Every ApiKey header value is added, so repeated headers are all tried.
                apiKeysFromHeader.AddRange(headers.GetValues(HTTP_HEADER_API_KEY));
            }

            // With no header keys, the URI result stands; NoAPIKey is used only when the URI key
            // was also null or empty.
            if (apiKeysFromHeader?.Any() != true)
            {
                if (string.IsNullOrEmpty(apiKeyFromUri)) negativeResult = NoAPIKey();
                return null;
            }

            // Try the APIKEY from the header
            foreach (var apiKeyFromHeader in apiKeysFromHeader)
            {
                restAPIClient = GetRestAPIClient(apiKey: apiKeyFromHeader);
                if (restAPIClient != null)
                {
                    if (restAPIClient.Active)
                    {
                        negativeResult = null;
                        return restAPIClient;
                    }
                    else
                    {
                        negativeResult = RestAPIClientInactive();
                        // we continue to look for the Master API Key
                    }
                }
                // we continue to look for the Master API Key
            }

            // If we get here, with either an invalide or inactive key, the message for the inactive one is reported.
            return null;
        }

        /// <summary>
        /// A cached entry is returned without consulting the database. The database result is
        /// stored under the key even when it is null, so a change to a client, such as its Active
        /// flag, is seen only once the entry has expired.
        /// </summary>
        private RestAPIClientInfo GetRestAPIClient(string apiKey)
        {
            if (RestAPIClientsCache.TryGetValue(apiKey, out var restAPIClientInfo))
            {
                return restAPIClientInfo;
            }

            // InDatabase
            restAPIClientInfo = RestAPIDataManager.GetRestAPIClientByApiKey(
                apiKey: apiKey,
                withParameters: true);

            RestAPIClientsCache[apiKey] = restAPIClientInfo;
            return restAPIClientInfo;
        }

        private IHttpActionResult NoAPIKey()
        {
            return ResponseMessage(new HttpResponseMessage(HttpStatusCode.Unauthorized)
            {
                ReasonPhrase = "No API Key specified in Uri or Headers."
            });
        }

        private IHttpActionResult InvalidAPIKey()
        {
            return ResponseMessage(new HttpResponseMessage(HttpStatusCode.Unauthorized)
            {
                ReasonPhrase = "No Rest Client with given API Key registered."
            });
        }

        /// <summary>
        /// 503 rather than 401 marks a key that is registered but whose client is not active.
        /// </summary>
        private IHttpActionResult RestAPIClientInactive()
        {
            return ResponseMessage(new HttpResponseMessage(HttpStatusCode.ServiceUnavailable)
            {
                ReasonPhrase = "Rest Client not active."
            });
        }
        #endregion
    }
}
