using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Messaging.EventParsing;
using Evtaria.Messaging.EventParsing.Models;
using Evtaria.Models.RestAPI;
using Evtaria.WebService.EAWebService.RestAPI.Models.Events;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace Evtaria.WebService.EAWebService.RestAPI
{
    /// <summary>
    /// Handles event requests
    /// </summary>
    public class EventsController : BaseController
    {
        /// <summary>
        /// Raise an event in Enterprise Alert
        /// </summary>
        /// <param name="apiKey">Key used to authenticate API requests. Different methods of authentication are: 1) Header Parameter: "Authorization=ApiKey{apikey}". 2) For GET: Query String Parameter "apiKey={apikey}". The API Key can be found in the Enterprise Alert Rest Api Configuration or via Rest Api-swagger UI ("Authentication > Generate API Key > API Key").&lt;/br&gt;&lt;/br&gt; This parameter is optional if authenticate via Header Parameter.</param>
        /// <returns>The created event.</returns>
        [System.Web.Http.HttpPost]
        [ResponseType(typeof(EventStatus))]
        [Route("rest/events/{*path}")]
        public async Task<IHttpActionResult> RaiseEvent([FromUri] string apiKey = null)
        {
            // Any exception not handled below, including one raised while raising the event, is
            // logged with a masked key and returned as 500.
            try
            {
                // A non-null result means authentication failed; it already holds the error
                // response, so it is returned unchanged and client is not used.
                var client = GetRestAPIClient(Request.Headers, apiKey, out var result);
                if (result != null)
                {
                    return result;
                }

                // The key is taken from the resolved client, so a key supplied only in the
                // Authorization header still shows its last four characters in later log entries.
                apiKey = client.APIKey;
                // A missing body gives a null task here, and awaiting null throws, so a request
                // without content ends in the outer catch rather than the 400 below.
                var eventContent = await Request.Content?.ReadAsStringAsync();
                if (string.IsNullOrWhiteSpace(eventContent))
                {
                    // Empty or whitespace-only bodies are rejected before parsing, so the parser
                    // never sees blank input.
                    return BadRequest($"No Json, XML or raw event object in Request body found.");
                }

                // The Content-Type header picks the parser; when it is absent, null is passed and
                // the parser chooses the format.
                var mediaType = EventParser.GetParserMediaTypeFromRequestContentType(Request.Content?.Headers?.ContentType?.MediaType);
                var eventParser = new EventParser() { JsonReaderTypes = Evtaria.Messaging.EventParsing.Reader.TypeReaderTypes.PrimitiveValueForPropertyValueTypeNumeric };
                JsonEvent jsonEvent = null;
                try
                {
                    // mediaType is passed by ref so the parser can replace it with the format it
                    // actually used; the log entry below reports that value.
                    jsonEvent = eventParser.ParseEvent(eventContent, ref mediaType);
                }
                catch (Exception ex)
                {
                    // A parse failure is only logged here; the jsonEvent null check then returns
                    // 400, so a malformed body never becomes a 500.
                    MessageMasterProxy.Logger.LogError(this, "RaiseEvent", MaskApiKey(apiKey), "Error parsing event of Content-Type {0}: {1}", mediaType.ToString(), MessageMasterProxy.Logger.FormatExceptionLogString(ex));
                }

                if (jsonEvent == null)
                {
                    return BadRequest($"Request data could not be parsed to a valid event object. Please check the content and Content-Type of your request.");
                }

                // The new event's ExternalID becomes the id in the Location header built from the
                // GetEventStatus route.
                var eventData = MessageMasterProxy.RaiseEvent(client, jsonEvent, true);

                return CreatedAtRoute(RouteNames.GetEventStatus, new { id = eventData.ExternalID }, eventData);
            }
            catch (Exception ex)
            {
                MessageMasterProxy.Logger.LogError(this, "RaiseEvent", MaskApiKey(apiKey), MessageMasterProxy.Logger.FormatExceptionLogString(ex));
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Gets an event's status.
        /// </summary>
        /// <remarks>
        /// Get the status of an event creation via the id of the event or inline annotation.
        /// </remarks>
        /// <param name="id">The id of the event or inline annotation.</param>
        /// <param name="apiKey">Key used to authenticate API requests. Different methods of authentication are: 1) Header Parameter: "Authorization=ApiKey{apikey}". 2) For GET: Query String Parameter "apiKey={apikey}". The API Key can be found in the Enterprise Alert Rest Api Configuration or via Rest Api-swagger UI ("Authentication > Generate API Key > API Key").&lt;/br&gt;&lt;/br&gt; This parameter is optional if authenticate via Header Parameter.</param>
        /// <returns>The event or inline annotation's status.</returns>
        [System.Web.Http.HttpGet]
        [Route("rest/events/{id}", Name = RouteNames.GetEventStatus)]
        [ResponseType(typeof(EventStatus))]
        public IHttpActionResult GetEventStatus(string id, [FromUri] string apiKey = null)
        {
            try
            {
                // Checked before authentication, so an empty id gives 400 even when the key is
                // invalid.
                if (string.IsNullOrEmpty(id))
                {
                    return BadRequest("id must not be empty.");
                }

                var client = GetRestAPIClient(Request.Headers, apiKey, out var result);
                if (result != null)
                {
                    return result;
                }

                // The id is first tried as an external event id with annotation id 0, scoped to
                // the caller's event provider.
                var status = MessageMasterProxy.GetEventStatus(0, client.EventProvider.ID, id);
                if (status == null)
                {
                    // Fallback: a numeric id is treated as an inline annotation id, for example
                    // "1234" is tried as annotation 1234 with no external id. Non-numeric ids skip
                    // this step and return 404.
                    int annotationMessageId = 0;
                    if (int.TryParse(id, out annotationMessageId))
                    {
                        status = MessageMasterProxy.GetEventStatus(annotationMessageId, client.EventProvider.ID, null);
                    }
                    if (status == null)
                    {
                        return NotFound();
                    }
                }
                return Ok(status);
            }
            catch (Exception ex)
            {
                MessageMasterProxy.Logger.LogError(this, "GetEventStatus", MaskApiKey(apiKey), MessageMasterProxy.Logger.FormatExceptionLogString(ex));
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Reset an event
        /// </summary>
        /// <remarks>
        /// Reset an event regarding the EventProvider. The annotation will be deleted.
        /// </remarks>
        /// <param name="id">The id of the event.</param>
        /// <param name="apiKey">Key used to authenticate API requests. Different methods of authentication are: 1) Header Parameter: "Authorization=ApiKey{apikey}". 2) For GET: Query String Parameter "apiKey={apikey}". The API Key can be found in the Enterprise Alert Rest Api Configuration or via Rest Api-swagger UI ("Authentication > Generate API Key > API Key").&lt;/br&gt;&lt;/br&gt; This parameter is optional if authenticate via Header Parameter.</param>
        /// <returns>Ok or error.</returns>
        [System.Web.Http.HttpPost]
        [Route("rest/events/{id}/reset")]
        public async Task<IHttpActionResult> ResetEvent(string id, [FromUri] string apiKey = null) => await UpdateEvent(id, HttpStatusCode.OK, true, apiKey);

        /// <summary>
        /// Reset an event
        /// </summary>
        /// <remarks>
        /// Reset an event regarding the EventProvider. The annotation will be deleted.
        /// </remarks>
        /// <param name="id">The id of the event.</param>
        /// <param name="apiKey">Key used to authenticate API requests. Different methods of authentication are: 1) Header Parameter: "Authorization=ApiKey{apikey}". 2) For GET: Query String Parameter "apiKey={apikey}". The API Key can be found in the Enterprise Alert Rest Api Configuration or via Rest Api-swagger UI ("Authentication > Generate API Key > API Key").&lt;/br&gt;&lt;/br&gt; This parameter is optional if authenticate via Header Parameter.</param>
        /// <returns>Ok or error.</returns>
        [System.Web.Http.HttpPut]
        [Route("rest/events/{id}/reset")]
        public async Task<IHttpActionResult> ResetEventviaPut(string id, [FromUri] string apiKey = null) => await UpdateEvent(id, HttpStatusCode.Accepted, true, apiKey);

        /// <summary>
        /// Update an event
        /// </summary>
        /// <remarks>
        /// Updates an event regarding the EventProvider. The annotation will extended with the event's message.
        /// </remarks>
        /// <param name="id">The id of the event or inline annotation.</param>
        /// <param name="apiKey">Key used to authenticate API requests. Different methods of authentication are: 1) Header Parameter: "Authorization=ApiKey{apikey}". 2) For GET: Query String Parameter "apiKey={apikey}". The API Key can be found in the Enterprise Alert Rest Api Configuration or via Rest Api-swagger UI ("Authentication > Generate API Key > API Key").&lt;/br&gt;&lt;/br&gt; This parameter is optional if authenticate via Header Parameter.</param>
        /// <returns>Ok or error.</returns>
        [System.Web.Http.HttpPut]
        [Route("rest/events/{id}")]
        public async Task<IHttpActionResult> UpdateEvent(string id, [FromUri] string apiKey = null) => await UpdateEvent(id, HttpStatusCode.Accepted, false, apiKey);

        /// <summary>
        /// Update an event
        /// </summary>
        /// <remarks>
        /// Updates an event regarding the EventProvider. The annotation will extended with the event's message.
        /// </remarks>
        /// <param name="id">The id of the event or inline annotation.</param>
        /// <param name="apiKey">Key used to authenticate API requests. Different methods of authentication are: 1) Header Parameter: "Authorization=ApiKey{apikey}". 2) For GET: Query String Parameter "apiKey={apikey}". The API Key can be found in the Enterprise Alert Rest Api Configuration or via Rest Api-swagger UI ("Authentication > Generate API Key > API Key").&lt;/br&gt;&lt;/br&gt; This parameter is optional if authenticate via Header Parameter.</param>
        /// <returns>Ok or error.</returns>
        [System.Web.Http.HttpPost]
        [Route("rest/events/{id}/update")]
        public async Task<IHttpActionResult> UpdateEventViaPost(string id, [FromUri] string apiKey = null) => await UpdateEvent(id, HttpStatusCode.OK, false, apiKey);

        /// <summary>
        /// Shared by the four update and reset routes. successCode is 200 for the POST routes and
        /// 202 for PUT, and closeAlerts is true only for reset.
        /// </summary>
        private async Task<IHttpActionResult> UpdateEvent(string id, HttpStatusCode successCode, bool closeAlerts, string apiKey = null)
        {
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    return BadRequest("id must not be empty.");
                }

                var client = GetRestAPIClient(Request.Headers, apiKey, out var result);
                if (result != null)
                {
                    return result;
                }

                // The body is not checked for emptiness here, unlike RaiseEvent, so an empty body
                // goes straight to the parser.
                var eventContent = await Request.Content?.ReadAsStringAsync();
                var mediaType = EventParser.GetParserMediaTypeFromRequestContentType(Request.Content?.Headers?.ContentType?.MediaType);
                var eventParser = new EventParser() { JsonReaderTypes = Evtaria.Messaging.EventParsing.Reader.TypeReaderTypes.PrimitiveValueForPropertyValueTypeNumeric };
                JsonEvent jsonEvent = null;
                try
                {
                    jsonEvent = eventParser.ParseEvent(eventContent, ref mediaType);
                }
                catch (Exception ex)
                {
                    // Unlike RaiseEvent, a parse exception returns 400 at once. A parser that
                    // returns null without throwing lets a null event reach SendEventUpdate.
                    MessageMasterProxy.Logger.LogError(this, "RaiseEvent", MaskApiKey(apiKey), "Error parsing event update of Content-Type {0}: {1}", mediaType.ToString(), MessageMasterProxy.Logger.FormatExceptionLogString(ex));
                    return BadRequest($"Request data could not be parsed to a valid event object. Please check the content and Content-Type of your request.");
                }

                // As in GetEventStatus, the id is tried first as an external event id and then, if
                // numeric, as an annotation id; 404 only when both fail.
                var updated = MessageMasterProxy.SendEventUpdate(client, 0, id, closeAlerts, jsonEvent);

                if (!updated)
                {
                    int annotationMessageId = 0;
                    if (int.TryParse(id, out annotationMessageId))
                    {
                        updated = MessageMasterProxy.SendEventUpdate(client, annotationMessageId, null, closeAlerts, jsonEvent);
                    }
                    if (!updated)
                    {
                        return NotFound();
                    }
                }

                return StatusCode(successCode);
            }
            catch (Exception ex)
            {
                MessageMasterProxy.Logger.LogError(this, "UpdateEvent", MaskApiKey(apiKey), MessageMasterProxy.Logger.FormatExceptionLogString(ex));
                return InternalServerError(ex);
            }
        }

        private static string MaskApiKey(string apiKey)
        {
            // Keys of four characters or fewer are fully hidden, since showing the last four would
            // reveal the whole key.
            if (string.IsNullOrEmpty(apiKey) || apiKey.Length <= 4)
            {
                return "****";
            }
            // Only the last four characters stay visible, for example "abcdef1234" is logged as
            // "****1234".
            return "****" + apiKey.Substring(apiKey.Length - 4);
        }

        /// <summary>
        /// The route name is shared between the GetEventStatus route attribute and CreatedAtRoute
        /// in RaiseEvent, so both must keep the same value.
        /// </summary>
        private static class RouteNames
        {
            public const string GetEventStatus = "GetEventStatus";
        }
    }
}
