using Evtaria.Net.Rest;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Evtaria.Modules.ServiceNowConnector.Models;
using Newtonsoft.Json;
using System.Linq;
using Evtaria.Modules.ServiceNowConnector.Exceptions;
using Evtaria.Modules.ServiceNowConnector.Resources;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.ServiceNowConnector.Net
{
    /// <summary>
    /// This is a class encapsulating ServiceNow Rest API methods.
    /// </summary>
    internal class ServiceNowClient : RestClient
    {

        #region properties

        public CTraceLogger Logger { get; set; } = CTraceLogger.GetDefaultLogger();

        #endregion


        #region public 

        /// <summary>
        /// Create an incident.
        /// Creates the incident using the provided update method, and then retrieves the newly created incident by requesting it via the number field.
        /// </summary>
        /// <param name="incident"></param>
        /// <param name="updateType"></param>
        /// <returns></returns>
        internal async Task<IncidentResponse> CreateIncident(Incident incident, UpdateTypes updateType)
        {
            IncidentResponse? retVal = null;
            // Any value other than Direct, including ImportSet, takes the import-set path below.
            if (updateType == UpdateTypes.Direct)
            {
                var ni = IncidentNewDirect.FromIncident(incident);
                IncidentNewDirectResponse newIncidentResponse = await CreateIncidentDirect(ni);
                // An error object with an empty Error string is treated as no error, and the
                // method falls through to the Result checks.
                if (newIncidentResponse.Error != null && !string.IsNullOrEmpty(newIncidentResponse.Error.Error))
                {
                    // An "Invalid table" prefix (case-insensitive) gets its own message. Every
                    // other service error is reported with its Error and Reason.
                    if (newIncidentResponse.Error.Error.StartsWith("Invalid table", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The message for this case points to a required update set on the
                        // instance that is missing.
                        throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_UPDATE_SET_NOT_INSTALLED);
                    }
                    throw new ServiceConnectorException(string.Format(BaseStringTable.ERROR_CREATE_INCIDENT_UNKNOWN_ERROR, newIncidentResponse.Error.Error, newIncidentResponse.Error.Reason));
                }
                else if (newIncidentResponse.Result == null || newIncidentResponse.Result.Count == 0)
                {
                    throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_NO_RESULT);
                }

                // Only the first returned record is used. Any further records are ignored.
                var directIncident = newIncidentResponse.Result[0];
                if (string.IsNullOrEmpty(directIncident.Number))
                {
                    throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_NO_RECORD);
                }
                else
                {
                    // The insert response is not returned directly. The incident is re-read by its
                    // number so the caller gets the full stored record.
                    retVal = await this.GetIncidentByNumber(directIncident.Number);
                    if (retVal == null)
                    {
                        throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_UNABLE_TO_RETRIEVE_INCIDENT);
                    }
                }
            }
            else
            {
                var ni = IncidentNew.FromIncident(incident);
                IncidentNewResponse newIncidentResponse = await CreateIncidentImportSet(ni);
                if (newIncidentResponse.Error != null && !string.IsNullOrEmpty(newIncidentResponse.Error.Error))
                {
                    if (newIncidentResponse.Error.Error.StartsWith("Invalid table", StringComparison.InvariantCultureIgnoreCase))
                    {
                        throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_UPDATE_SET_NOT_INSTALLED);
                    }
                    throw new ServiceConnectorException(string.Format(BaseStringTable.ERROR_CREATE_INCIDENT_UNKNOWN_ERROR, newIncidentResponse.Error.Error, newIncidentResponse.Error.Reason));
                }
                else if (newIncidentResponse.Result == null || newIncidentResponse.Result.Count == 0)
                {
                    throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_NO_RESULT);
                }

                // An import-set insert reports per row. The row must have Status exactly "success"
                // (case-sensitive) and a target sys_id, or creation is treated as failed.
                var newIncident = newIncidentResponse.Result[0];
                // Check status; if it's not success then throw a ServiceConnectorException with the message.
                if (newIncident.Status == null || !newIncident.Status.Equals("success"))
                {
                    throw new ServiceConnectorException(string.Format(BaseStringTable.ERROR_CREATE_INCIDENT_FAILURE, newIncident.Status, newIncident.Message, newIncident.Reason));
                }
                else if (string.IsNullOrEmpty(newIncident.SysTargetSysId))
                {
                    throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_NO_RECORD);
                }
                else
                {
                    // The created incident is re-read by the sys_id of the target record, not by
                    // number, because the import-set row is not the incident itself.
                    retVal = await this.GetIncidentById(newIncident.SysTargetSysId);
                    if (retVal == null)
                    {
                        throw new ServiceConnectorException(BaseStringTable.ERROR_CREATE_INCIDENT_UNABLE_TO_RETRIEVE_INCIDENT);
                    }
                }
            }
            // Every path either assigns a non-null retVal or throws, so this never returns null.
            return retVal;
        }

        /// <summary>
        /// Create an incident using a direct update.
        /// Use the provided url to perform a POST request to ServiceNow through the _json API and also through a direct update.
        /// In addition to the properties defined in IncidentNew, there is/might be special JSON specific 
        /// formatting required (so there cannot simply be a marshalling to an object before serializing). 
        /// For example, for Reference fields (Category, Subcategory, AssignmentGroup, AssignedTo, ConfigurationItem, OpenedBy, Caller and Location)
        /// to work, the RestServiceNow REST API needs to receive
        /// GlideObject properties - which are in a JSON representation just objects with two properties value and display_value. 
        /// Here we are setting the display_value property.
        /// </summary>
        /// <param name="incident"></param>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        internal async Task<IncidentNewDirectResponse> CreateIncidentDirect(IncidentNewDirect incident, string strUrl = "/incident.do?JSONv2&sysparm_action=insert")
        {
            // Prepare the json content for the post request.
            string strJsonContent = JsonConvert.SerializeObject(incident);

            // Do the actual post, and get json back.
            RestResponse response = await PostAsync(strUrl, strJsonContent);

            // Now derserialize the json content.
            InvalidRequestError? invalidRequestError;
            var jsonResponse = DeserializeJson<IncidentResponse>(response.Content, out invalidRequestError);

            // The direct insert answers with incident records, so the body is parsed as
            // IncidentResponse. Only its record list is passed on, and Result is null when nothing
            // parsed.
            return new IncidentNewDirectResponse { Result = jsonResponse != null ? jsonResponse.Records : null, Error = invalidRequestError };
        }

        /// <summary>
        /// Create an incident using an import set.
        /// Use the provided url to perform a POST request to ServiceNow through the _json API related to an import set but without a
        /// secondary upsert operation.
        /// </summary>
        /// <param name="incident"></param>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        internal async Task<IncidentNewResponse> CreateIncidentImportSet(IncidentNew incident, string strUrl = "/u_enterprise_alert_new_incidents.do?JSONv2&sysparm_action=insert")
        {
            // Prepare the json content for the post request.
            string strJsonContent = JsonConvert.SerializeObject(incident);

            // Do the actual post, and get json back.
            RestResponse response = await PostAsync(strUrl, strJsonContent);

            // Now derserialize the json content.
            InvalidRequestError? invalidRequestError;
            // The import-set insert answers with import-set rows (status, message, target id), not
            // incidents, so a different record type is used.
            var jsonResponse = DeserializeJson<IncidentNewResult>(response.Content, out invalidRequestError);

            return new IncidentNewResponse { Result = jsonResponse != null ? jsonResponse.Records : null, Error = invalidRequestError };
        }

        /// <summary>
        /// Test to create an incident with all properties through a direct update.
        /// </summary>
        /// <returns></returns>
        internal async Task<IncidentNewDirectResponse> CreateIncidentDirectTestPopulateAllFields()
        {
            IncidentNewDirect incident = new IncidentNewDirect
            {
                ShortDescription = "this is a test 7",
                Impact = "2 - Medium",
                Urgency = "2 - Medium",
                Category = "inquiry",
                Subcategory = "antivirus",
                AssignmentGroup = "Database",
                AssignedTo = "Pat Sample",
                ConfigurationItem = ".NET Framework",
                OpenedBy = "Robin Example",
                Caller = "Casey Placeholder",
                Location = "Melbourne",
                IncidentState = 2,
                WorkNotes = "some or other work notes",
                AdditionalComments = "some or other additional comments",
                ContactType = "walk-in"
            };

            return await CreateIncidentDirect(incident);
        }

        /// <summary>
        /// A test for an invalid table
        /// </summary>
        /// <returns></returns>
        internal async Task<IncidentNewResponse> CreateIncidentImportSetTestBadTable()
        {
            IncidentNew incident = new IncidentNew
            {
                ShortDescription = "this is a test 7"
            };

            // The table name is altered on purpose so that the service rejects it as an invalid
            // table.
            return await CreateIncidentImportSet(incident, "/u_enterprise_alert_new_incidents2.do?JSONv2&sysparm_action=insert");
        }

        /// <summary>
        /// Test to create an incident with all properties
        /// </summary>
        /// <returns></returns>
        internal async Task<IncidentNewResponse> CreateIncidentImportSetTestPopulateAllFields()
        {
            IncidentNew incident = new IncidentNew
            {
                ShortDescription = "this is a test 7",
                Impact = "2 - Medium",
                Urgency = "2 - Medium",
                Category = "Inquiry / Help",
                Subcategory = "Antivirus",
                AssignmentGroup = "Database",
                AssignedTo = "Pat Sample",
                ConfigurationItem = ".NET Framework",
                OpenedBy = "Robin Example",
                Caller = "Casey Placeholder",
                Location = "Melbourne",
                IncidentState = 2,
                WorkNotes = "some or other work notes",
                AdditionalComments = "some or other additional comments",
                ContactType = "Walk-in"
            };

            return await CreateIncidentImportSet(incident);
        }

        /// <summary>
        /// Test to create an empty incident through an import set.
        /// </summary>
        /// <returns></returns>
        internal async Task<IncidentNewResponse> CreateIncidentImportSetTestEmpty()
        {
            IncidentNew incident = new IncidentNew();

            return await CreateIncidentImportSet(incident);
        }

        /// <summary>
        /// Test returning a response without any result.
        /// </summary>
        /// <returns></returns>
        internal async Task<IncidentNewResponse> CreateIncidentImportSetTestNoResult()
        {
            // No request is sent. This only builds the empty response shape that CreateIncident
            // treats as "no result".
            return new IncidentNewResponse() { Result = null, Error = null };
        }

        /// <summary>
        /// Get all active incidents from the ServiceNow API using the Table API.
        /// An optional sysparmQuery string can be used to further filter results. The other parameters of the sysparm_query are
        /// already set to "active" = true.
        /// </summary>
        /// <param name="additionalSysparmQueryString"></param>
        /// <returns></returns>
        internal async Task<List<IncidentResponse>?> GetIncidents(string? additionalSysparmQueryString = null)
        {
            string strUrl = string.Format("/incident.do?JSONv2&sysparm_action=getRecords&sysparm_query=active=true");
            if (!string.IsNullOrWhiteSpace(additionalSysparmQueryString))
            {
                // Callers may pass the extra filter with or without a leading caret. It is trimmed
                // and re-added once, so "^priority=1" and "priority=1" both become
                // "active=true^priority=1". A caret between the two terms means AND in the query
                // string.
                strUrl = strUrl + "^" + additionalSysparmQueryString.TrimStart('^');
            }
            Logger.LogDebug("Using Query: " + strUrl);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError;
            var jsonResponse = DeserializeJson<IncidentResponse>(response.Content, out invalidRequestError);
            if (jsonResponse == null || jsonResponse.Records == null)
            {
                if (invalidRequestError != null)
                {
                    throw new ServiceConnectorException(string.Format("Unexpected error returned while querying incidents. Error: {0} | Reason: {1}", invalidRequestError.Error, invalidRequestError.Reason), ServiceConnectorStatus.ErrorUnknown, null);                
                }              
            }
            // A null result here means either no Records or a missing body without a parsable
            // error. Only a parsed InvalidRequestError raises an exception, so callers must handle
            // null as well as an empty list.
            return jsonResponse != null && jsonResponse.Records != null ? jsonResponse.Records : null;
        }

        /// <summary>
        /// Calls GetIncidents with the given additional query, for incidents with the sys_updated_on 
        /// column greater than the formatted date-and-time string.
        /// </summary>
        /// <param name="dtTimestamp"></param>
        /// <param name="additionalSysparmQueryString"></param>
        /// <returns></returns>
        internal async Task<(List<IncidentResponse>? incidents, string rawJson)> GetIncidentsModifiedAfter(DateTime dtTimestamp, string? additionalSysparmQueryString = null)
        {
            // The timestamp is formatted as-is, with no time zone conversion, so dtTimestamp must
            // already be in the zone the service compares sys_updated_on in. Seconds are the
            // finest precision. For example, 2024-03-05 14:07:09.900 becomes "2024-03-05
            // 14:07:09", and the comparison is strict.
            string strUrl = string.Format("/incident.do?JSONv2&sysparm_action=getRecords&sysparm_query=sys_updated_on>{0:yyyy-MM-dd HH:mm:ss}", dtTimestamp);
            if(!string.IsNullOrWhiteSpace(additionalSysparmQueryString))
            {
                strUrl = strUrl + "^" + additionalSysparmQueryString.TrimStart('^');
            }
            Logger.LogDebug("Using Query: " + strUrl);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError;
            var jsonResponse = DeserializeJson<IncidentResponse>(response.Content, out invalidRequestError);
            // Same rule as in GetIncidents: an exception is thrown only when a request-level error
            // could be parsed.
            if (jsonResponse == null || jsonResponse.Records == null)
            {
                if (invalidRequestError != null)
                {
                    throw new ServiceConnectorException(string.Format("Unexpected error returned while querying incidents. Error: {0} | Reason: {1}", invalidRequestError.Error, invalidRequestError.Reason), ServiceConnectorStatus.ErrorUnknown, null);
                }   
            }
            // The raw response body is returned even when no records were parsed, so callers can
            // log or inspect it.
            return jsonResponse != null && jsonResponse.Records != null ? (jsonResponse.Records, response.Content) : (null, response.Content);
        }

        /// <summary>
        /// Get an incident by number.
        /// </summary>
        /// <param name="strNumber"></param>
        /// <returns></returns>
        internal async Task<IncidentResponse?> GetIncidentByNumber(string strNumber)
        {
            // The number is inserted into the query unescaped. A value containing '^' or '&'
            // changes the query.
            string strUrl = string.Format("/incident.do?JSONv2&sysparm_action=getRecords&sysparm_query=number={0}", strNumber);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError;
            var jsonResponse = DeserializeJson<IncidentResponse>(response.Content, out invalidRequestError);
            string strExceptionText = "Unexpected error returned while querying incident with number {2}. Error: {0} | Reason: {1}";
            ThrowServiceConnectorExceptionOnErrorResponse(jsonResponse, invalidRequestError, strExceptionText, strNumber);
            // If several records match, only the first is returned. No match gives null, not an
            // exception.
            return (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;
        }

        /// <summary>
        /// Get an incident by their id.
        /// </summary>
        /// <param name="strIncidentId"></param>
        /// <returns></returns>
        internal async Task<IncidentResponse?> GetIncidentById(string strIncidentId)
        {
            // An unknown sys_id returns null rather than throwing, unless the service reports an
            // error.
            string strUrl = string.Format("/incident.do?JSONv2&sysparm_action=getRecords&sysparm_query=sys_id={0}", strIncidentId);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);


            InvalidRequestError? invalidRequestError;
            var jsonResponse = DeserializeJson<IncidentResponse>(response.Content, out invalidRequestError);
            string strExceptionText = "Unexpected error returned while querying incident with ID {2}. Error: {0} | Reason: {1}";
            ThrowServiceConnectorExceptionOnErrorResponse(jsonResponse, invalidRequestError, strExceptionText, strIncidentId);
            return (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;
        }

        /// <summary>
        /// Update an incident. Use the provided update type to do this with a direct update or an import set based update.
        /// </summary>
        /// <param name="incident"></param>
        /// <param name="updateType"></param>
        /// <returns></returns>
        internal async Task<IncidentResponse?> UpdateIncident(IncidentResponse incident, UpdateTypes updateType)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.None;
            // Ignoring defaults and nulls keeps unset fields out of the body, so an update only
            // sends the fields that have values. A side effect is that a field can't be set to its
            // default, such as 0 or false, or to null.
            settings.DefaultValueHandling = DefaultValueHandling.Ignore;
            settings.NullValueHandling = NullValueHandling.Ignore;

            IncidentUpdateResult? updateResult = null;
            // Update types other than ImportSet and Direct leave updateResult null.
            switch (updateType)
            {
                case UpdateTypes.ImportSet:
                    IncidentUpdate incidentUpdate = new IncidentUpdate(incident);
                    updateResult = await UpdateIncidentImportSet(incidentUpdate, settings);
                    break;
                case UpdateTypes.Direct:
                    updateResult = await UpdateIncidentDirect(incident, settings);
                    break;
            }

            string strExceptionText = "Unexpected error returned while updating incident with ID {2}. Error: {0} | Reason: {1}";

            // Wrap the Incident and/or an Error in an IncidentResponse
            var itemList = new RecordList<IncidentResponse>() { Records = new List<IncidentResponse>() };
            // The single result is wrapped in a list so the shared error check can also find a
            // per-record failure on it.
            if (updateResult.Incident != null)
            {
                itemList.Records.Add(updateResult.Incident);               
            }
            // A request-level error takes precedence over a failure carried on the returned
            // record.
            ThrowServiceConnectorExceptionOnErrorResponse(itemList, updateResult.Error, strExceptionText, incident.Id.ToString());
            // Null is possible when the service returned no record and no error.
            return updateResult.Incident;
        }

        /// <summary>
        /// Get failure responses that may be included in the Records of a ServiceNow response.
        /// </summary>
        /// <param name="responseObjects"></param>
        /// <returns></returns>
        protected List<BaseResponseObject> GetFailureResponses(IEnumerable<BaseResponseObject> responseObjects)
        {
            if (responseObjects == null)
            {
                return (new List<BaseResponseObject>());
            }

            // A record counts as failed only when its Status is Failure and it carries a non-null
            // Error. A Failure status without an Error is skipped, so the caller throws nothing
            // for it.
            return responseObjects.Where(ro => ro.Status == BaseResponseStatus.Failure && ro.Error != null).ToList();
        }

        private async Task<IncidentUpdateResult> UpdateIncidentDirect(IncidentResponse incident, JsonSerializerSettings settings)
        {
            // The target record is chosen by sys_id in the query string. The body holds the field
            // values to write.
            string strUrl = string.Format("/incident.do?JSONv2&sysparm_query=sys_id={0}&sysparm_action=update",  incident.Id);
            string strJsonContent = JsonConvert.SerializeObject(incident, settings);                       
            RestResponse response = await PostAsync(strUrl, strJsonContent);
           
            InvalidRequestError? invalidRequestError;
            var jsonResponse = DeserializeJson<IncidentResponse>(response.Content, out invalidRequestError);
            var incidentRecord = (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;        

            return new IncidentUpdateResult { Incident = incidentRecord, Error = invalidRequestError };
        }


        private async Task<IncidentUpdateResult> UpdateIncidentImportSet(IncidentUpdate incident, JsonSerializerSettings settings)
        {
            // An update through the import set is an insert into the update import table. The row
            // carries the incident identity that the service uses to find the record.
            string strUrl = string.Format("/u_enterprise_alert_incidents.do?JSONv2&sysparm_action=insert");
            string strJsonContent = JsonConvert.SerializeObject(incident, settings);
            RestResponse response = await PostAsync(strUrl, strJsonContent);

            InvalidRequestError? invalidRequestError;
            var jsonResponse = DeserializeJson<IncidentUpdate>(response.Content, out invalidRequestError);
            var incidentRecord = (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;          

            // This converts the first parsed row into an IncidentResponse even when no rows
            // parsed.
            return new IncidentUpdateResult { Incident = IncidentResponse.FromIncidentUpdate(incidentRecord!), Error = invalidRequestError };
        }

        #endregion

        #region other data


        /// <summary>
        /// Get the available assignment groups, with status=active. If none, null is returned.
        /// </summary>
        /// <returns></returns>
        internal async Task<List<AssignmentGroup>?> GetAssignmentGroups()
        {
            string strUrl = string.Format("/sys_user_group.do?JSONv2&sysparm_action=getRecords&sysparm_query=active=true");
            
            // Now, do the actual request, and get back json.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError = null;
            var jsonResponse = DeserializeJson<AssignmentGroup>(response.Content, out invalidRequestError);
            if (jsonResponse == null || jsonResponse.Records == null)
            {
                if (invalidRequestError != null)
                {
                    throw new ServiceConnectorException(string.Format("Unexpected error returned while querying assignment groups. Error: {0} | Reason: {1}", invalidRequestError.Error, invalidRequestError.Reason), ServiceConnectorStatus.ErrorUnknown, null);
                }
            }
            // Null means no records were parsed and no error could be parsed either. A service
            // error throws instead.
            return jsonResponse != null && jsonResponse.Records != null ? jsonResponse.Records : null;
        }

        /// <summary>
        /// Get an assignment group by id. If none is found or no error is thrown, null is returned.
        /// </summary>
        /// <param name="strGroupId"></param>
        /// <returns></returns>
        internal async Task<AssignmentGroup?> GetAssignmentGroupById(string strGroupId)
        {
            string strUrl = string.Format("/sys_user_group.do?JSONv2&sysparm_action=getRecords&sysparm_query=sys_id={0}", strGroupId);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError = null;
            var jsonResponse = DeserializeJson<AssignmentGroup>(response.Content, out invalidRequestError);
            string strExceptionText = "Unexpected error returned while querying assignment group with ID {2}. Error: {0} | Reason: {1}";
            ThrowServiceConnectorExceptionOnErrorResponse(jsonResponse, invalidRequestError, strExceptionText, strGroupId);
            return (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;
        }

        /// <summary>
        /// Get a user by id
        /// </summary>
        /// <param name="strUserId"></param>
        /// <returns></returns>
        internal async Task<User?> GetUserById(string strUserId)
        {
            // This uses the single-record "get" action with sysparm_sys_id. The response is still
            // parsed as a record list.
            string strUrl = string.Format("/sys_user.do?JSONv2&sysparm_action=get&sysparm_sys_id={0}", strUserId);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError = null;
            var jsonResponse = DeserializeJson<User>(response.Content, out invalidRequestError);
            string strExceptionText = "Unexpected error returned while querying user with ID {2}. Error: {0} | Reason: {1}";
            ThrowServiceConnectorExceptionOnErrorResponse(jsonResponse, invalidRequestError, strExceptionText, strUserId);
            return (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;
        }

        /// <summary>
        /// Get a user by user_name.
        /// </summary>
        /// <param name="strUserName"></param>
        /// <returns></returns>
        internal async Task<User?> GetUserByUserName(string strUserName)
        {
            // The user name is inserted into the query unescaped.
            string strUrl = string.Format("/sys_user.do?JSONv2&sysparm_action=getRecords&sysparm_query=user_name={0}", strUserName);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError = null;
            var jsonResponse = DeserializeJson<User>(response.Content, out invalidRequestError);
            string strExceptionText = "Unexpected error returned while querying user with name {2}. Error: {0} | Reason: {1}";
            ThrowServiceConnectorExceptionOnErrorResponse(jsonResponse, invalidRequestError, strExceptionText, strUserName);
            return (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;
        }

        /// <summary>
        /// Get a configuration item by id.
        /// </summary>
        /// <param name="strItemId"></param>
        /// <returns></returns>
        internal async Task<ConfigurationItem?> GetConfigurationItemById(string strItemId)
        {
            // The same single-record "get" form is used as for users, against the configuration
            // item table.
            string strUrl = string.Format("/cmdb_ci.do?JSONv2&sysparm_action=get&sysparm_sys_id={0}", strItemId);

            // Do the actual request, and get json back.
            RestResponse response = await GetAsync(strUrl);

            InvalidRequestError? invalidRequestError = null;
            var jsonResponse = DeserializeJson<ConfigurationItem>(response.Content, out invalidRequestError);
            string strExceptionText = "Unexpected error returned while querying configuration item with ID {2}. Error: {0} | Reason: {1}";
            ThrowServiceConnectorExceptionOnErrorResponse(jsonResponse, invalidRequestError, strExceptionText, strItemId);
            return (jsonResponse != null && jsonResponse.Records != null) ? jsonResponse.Records.FirstOrDefault() : null;
        }

        /// <summary>
        /// Attempt to deserialize the json RecordList container into an invalid request error, and if the invalid request error 
        /// has a value of non-null, then throw a ServiceConnectionException with the appropriate strExceptionText (and fill in
        /// the error and reason values, plus, since users of this method typically deserialize into an Enumerable of some item type,
        /// the item id as well).
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemList"></param>
        /// <param name="invalidRequestError"></param>
        /// <param name="strExceptionText"></param>
        /// <param name="strItemId"></param>
        /// <exception cref="ServiceConnectorException"></exception>
        protected void ThrowServiceConnectorExceptionOnErrorResponse<T>(RecordList<T> itemList, InvalidRequestError? invalidRequestError, string strExceptionText, string strItemId)
            where T : BaseResponseObject
        {
            string strError = "";
            string strReason = "";
            if (invalidRequestError != null)
            {
                strError = invalidRequestError.Error;
                strReason = invalidRequestError.Reason;
            }

            Error? ex = null;

            // Per-record failures are inspected only when the service returned no request-level
            // error. When both exist, the request-level Error and Reason win and the record
            // failures are ignored.
            if(itemList != null && itemList.Records != null && invalidRequestError == null)
            {
                // if there's a failure response, then just get the error on the top-most failure response.
                ex = GetFailureResponses(new List<BaseResponseObject>(itemList.Records))
                        .Select(r => r.Error)
                        .FirstOrDefault();

                if(ex != null)
                {
                    strError = ex.Message;
                    strReason = ex.Reason;
                }
                    
            }
            
            // Both error sources share one format string. Placeholder {0} is the error, {1} is the
            // reason and {2} is strItemId. For example, "...ID {2}. Error: {0} | Reason: {1}" with
            // ("Not found", "bad id", "abc") reads "...ID abc. Error: Not found | Reason: bad id".
            if (invalidRequestError != null || ex != null)
            {
                throw new ServiceConnectorException(String.Format(strExceptionText, strError, strReason, strItemId), ServiceConnectorStatus.ErrorUnknown, null);
            }
        }

        /// <summary>
        /// Given json, attempt to serialize it into an RecordList type of the provided T. This method assumes the json contains Records (all the
        /// queries and updates etc. provide a RecordList, even if they only return a single item).
        /// Since the ServiceConnector might return an Error, the InvalidRequestError type might also be returned in the error out parameter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strJson"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        protected RecordList<T>? DeserializeJson<T>(string strJson, out InvalidRequestError? error)
        {
            error = null;
            // Every endpoint is parsed as a RecordList first. Only when that yields no Records is
            // the same body parsed again as an InvalidRequestError, so a response that carries
            // both Records and an error fields reports no error. If the body is not valid JSON,
            // JsonConvert throws a JsonReaderException here rather than returning an error.
            RecordList<T>? jsonResponse = JsonConvert.DeserializeObject<RecordList<T>>(strJson);
            if (jsonResponse == null || jsonResponse.Records == null)
            {
                error = JsonConvert.DeserializeObject<InvalidRequestError>(strJson);
            }

            return jsonResponse;
        }

        /// <summary>
        /// Attempt to deserialize the provided json into the error type;
        /// if it works, return a ServiceConnectorException with the values
        /// from the error, or return null.
        /// </summary>
        /// <param name="strJson"></param>
        /// <returns></returns>
        protected ServiceConnectorException? TryGetException(string strJson)
        {
            // Try to deserialize an Error object.
            Error? error = JsonConvert.DeserializeObject<Error>(strJson);
            // The Error type is returned whenever the JSON parses at all, even with no error
            // fields present. For example, "{}" still yields an exception with empty Error and
            // Reason.
            if (error == null)
            {
                return null;
            }
            else
            {
                return new ServiceConnectorException(string.Format("Unexpected error while accessing the ServiceNow web service. Error: {0} | Reason: {1}", error.Message, error.Reason), ServiceConnectorStatus.ErrorUnknown, null);
            }
        }

        #endregion
    }
}
