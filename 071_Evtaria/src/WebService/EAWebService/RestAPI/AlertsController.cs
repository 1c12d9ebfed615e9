/*
 * Serves GET rest/alerts/{id}. It checks the id, resolves the calling REST client from the apiKey
 * query value or the headers through BaseController, then asks AlertManager for the alert scoped
 * to that client's ModuleServiceId. A null result becomes 403 when the alert exists but is outside
 * the client's scope, or 404 when it does not exist. Any exception is logged and returned as 500.
 */
using System;
using System.Web.Http.Description;

using Evtaria.WebService.EAWebService.RestAPI.Models.Alerts;

namespace Evtaria.WebService.EAWebService.RestAPI
{
    /// <summary>
    ///     General Alert Controller
    /// </summary>
    public class AlertsController : BaseController
    {
        /// <summary>
        /// Gets a specific alert by it's Id
        /// </summary>
        /// <param name="id">The Id of the Alert.</param>
        /// <param name="apiKey">Optional API Key</param>
        /// <returns>AlertInfo Result</returns>
        [System.Web.Http.Route("rest/alerts/{id}", Name = RouteNames.GetAlert)]
        [System.Web.Http.HttpGet]
        [ResponseType(typeof(AlertInfo))]
        public System.Web.Http.IHttpActionResult GetAlert(System.Int32 id, [System.Web.Http.FromUri] string apiKey = null)
        {
            try
            {
                // Checked before the key lookup, so a request for id 0 gets 400 even without an
                // API key.
                if (id < 1)
                {
                    return this.BadRequest("id must be greater than zero.");
                }


                Evtaria.Models.RestAPI.RestAPIClientInfo client = GetRestAPIClient(
                    apiKeyFromUri: apiKey,
                    headers: Request.Headers,
                    negativeResult: out var negativeResult);
                // A non-null result means no active client was found; it is the 401 or 503 reply
                // that BaseController chose.
                if (negativeResult != null)
                {
                    return negativeResult;
                }

                AlertInfo info = AlertManager.GetAlertInfo(
                    id: id,
                    moduleServiceId: client.ModuleServiceId);
                if (info == null)
                {
                    // Existence is checked without the module scope, which separates an alert the
                    // client may not see from one that does not exist.
                    bool alertExists = AlertManager.AlertExists(id: id);
                    if (alertExists)
                    {
                        return this.StatusCode(System.Net.HttpStatusCode.Forbidden);
                    }

                    return this.NotFound();
                }

                return this.Ok(info);

            }
            catch (Exception ex)
            {
                this.MessageMasterProxy.Logger.LogError(this, "GetAlert", string.Empty, this.MessageMasterProxy.Logger.FormatExceptionLogString(ex));
                return this.InternalServerError(ex);
            }
        }

        /// <summary>
        ///     The route names of the general alert controller
        /// </summary>
        private static class RouteNames
        {
            /// <summary>
            ///     The get alert route name
            /// </summary>
            public const string GetAlert = "GetAlert";
        }
    }
}
