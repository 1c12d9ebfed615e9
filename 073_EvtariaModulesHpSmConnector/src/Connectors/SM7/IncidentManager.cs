/*
 * Wraps the generated SOAP incident-management client behind IIncidentManager so callers work with
 * IncidentEntity objects and plain strings rather than StringType wrappers. Each operation builds
 * a request model of keys plus instance, runs the client call inside
 * WebServiceClient.PerformWebServiceCall, checks the response and maps the result back. A null
 * response or a FAILURE status becomes a ServiceException. The exception is a "no more records"
 * message on the two list calls, which yields an empty list. Write requests start from an instance
 * whose StringType properties have been filled with empty values by reflection; only the fields
 * the caller supplied are then overwritten.
 */
using Evtaria.Modules.HpSmConnector.Exceptions;
using Evtaria.Modules.HpSmConnector.HPSM.SM7.IncidentManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evtaria.Modules.HpSmConnector.Connectors.SM7
{
    /// <summary>
    /// Most IIncidentManager members are implemented explicitly, so they can only be called through
    /// an IIncidentManager reference. The internal and public methods (the five-argument resolve
    /// and close, UpdateIncident, ReopenIncident, NewIncidentUpdateInstance) are reachable on the
    /// class itself.
    /// </summary>
    public class IncidentManager : IIncidentManager
    {
        /// <summary>
        /// Supplies PerformWebServiceCall, which every server operation runs its client call
        /// through, and SubService.Logger, which is used for debug and error logging.
        /// </summary>
        public WebServiceClient WebServiceClient { get; set; }

        /// <summary>
        /// Generated service proxy whose Retrieve, Create, Update, Resolve, Close and Reopen
        /// operations this class invokes.
        /// </summary>
        public IncidentManagement Client { get; set; }

        public IncidentManager(WebServiceClient webServiceClient, IncidentManagement client)
        {
            Client = client;
            WebServiceClient = webServiceClient;
        }

        /// <summary>
        /// Sends the query text in the keys of an otherwise empty model and returns the non-empty
        /// incident IDs from the returned key list. A response with keys null, A, a key whose
        /// IncidentID value is "", and B yields [A, B].
        /// </summary>
        List<string> IIncidentManager.GetIncidentIdsForQuery(string strQuery)
        {
            var request = new RetrieveIncidentKeysListRequest();
            // Set on the keys-list request only; the other requests in this class leave
            // ignoreEmptyElements unset.
            request.ignoreEmptyElements = true;

            var incidentModel = new IncidentModelType();
            incidentModel.keys = new IncidentKeysType();
            incidentModel.keys.query = strQuery;

            var incidentInstance = new IncidentInstanceType();
            incidentModel.instance = incidentInstance;

            request.model = incidentModel;

            RetrieveIncidentKeysListResponse response = null;

            // The lambda writes into the captured local. If PerformWebServiceCall returns without
            // the call having assigned it, response stays null and the else branch reports that no
            // response arrived.
            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncidentKeysList(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    // Enumerable.Contains with a comparer tests the whole message against each
                    // entry, ignoring case. A substring match is not enough, so a longer message
                    // that merely includes a "no more records" text still throws.
                    if (response.message != null && IncidentConstants.NO_MORE_RECORDS.Contains(response.message, StringComparer.InvariantCultureIgnoreCase))
                    {
                        return new List<string>();
                    }

                    // message can be null here because the null check above only guards the
                    // empty-list shortcut.
                    var sError = response.message ?? string.Empty;
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVEIDS, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }

            var listReturn = new List<string>();
            // A successful response may carry no keys at all, in which case an empty list is
            // returned.
            if (response.keys != null)
            {
                foreach (var keys in response.keys)
                {
                    if (keys != null && keys.IncidentID != null)
                    {
                        var strIncidentId = GetValue(keys.IncidentID);
                        if (string.IsNullOrEmpty(strIncidentId) == false)
                        {
                            listReturn.Add(strIncidentId);
                        }
                    }
                }
            }

            return listReturn;
        }

        /// <summary>
        /// Fetches many incidents in one call, with one key per requested ID, and drops placeholder
        /// records the server returns for IDs it does not know. listIncidentIds must not be null,
        /// because NewIncidentKeysArray iterates it. An empty list sends an empty keys array.
        /// </summary>
        List<IncidentEntity> IIncidentManager.GetIncidents(List<string> listIncidentIds)
        {
            var request = new RetrieveIncidentListRequest();
            request.keys = NewIncidentKeysArray(listIncidentIds);

            RetrieveIncidentListResponse response = null;

            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncidentList(request); });

            if (response != null)
            {
				// Status, message and return code are logged before the failure check, so they
				// also appear for successful calls.
				WebServiceClient.SubService.Logger.LogDebugFormat("Web Service response status={0}, message={1}, code={2}", response.status, response.message, response.returnCode);
				if (response.status == StatusType.FAILURE)
                {
                    if (response.message != null && IncidentConstants.NO_MORE_RECORDS.Contains(response.message, StringComparer.InvariantCultureIgnoreCase))
                    {
                        return new List<IncidentEntity>();
                    }

                    var sError = response.message ?? string.Empty;
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }

            // Unpack result
            var listIncidents = new List<IncidentEntity>();

            // Null entries in the returned array are skipped silently, while entries that map but
            // look empty are skipped with a debug log.
            if (response.instance != null)
            {
                foreach (var incidentType in response.instance)
                {
                    if (incidentType != null)
                    {
                        var incidentResult = ToIncident(incidentType);
						// All three must be null together. An incident with a title but no status
						// or open time is still returned.
						if (incidentResult.OpenTime == null && incidentResult.Status == null && incidentResult.Title == null)
						{
							// the server may return non-existing items without status, title and open time; these are excluded
							WebServiceClient.SubService.Logger.LogDebugFormat("Skipping retrieved incident with id={0} because it seams to be a non existing item on the server. It has no status, no title and no open time.", incidentResult.IncidentID);
						}
						else
						{
							listIncidents.Add(incidentResult);
						}
                    }
                }
            }

            return listIncidents;
        }

        /// <summary>
        /// Retrieves one incident by ID using the full incident model. Journal updates are
        /// included, so the returned entity has JournalUpdates filled when the server sends them.
        /// Returns null when the server succeeds but sends no model or instance.
        /// </summary>
        IncidentEntity IIncidentManager.GetIncident(string strIncidentID)
        {
            var request = new RetrieveIncidentRequest();

            var incidentModel = new IncidentModelType();
            incidentModel.keys = NewIncidentKey(strIncidentID);
            incidentModel.instance = new IncidentInstanceType();

            request.model = incidentModel;

            RetrieveIncidentResponse response = null;

            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncident(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    // The failure text is message followed by ", " plus each non-blank entry of
                    // messages. With message null and messages "A", " ", "B", sError becomes ", A,
                    // B", and that string is both logged and put into the exception.
                    string sError = response.message;
                    if (string.IsNullOrEmpty(sError))
                    {
                        sError = string.Empty;
                    }
                    if (response.messages != null)
                    {
                        foreach (MessageType type in response.messages)
                        {
                            if (!string.IsNullOrWhiteSpace(type.Value))
                            {
                                sError += (", " + type.Value);
                            }
                        }
                    }

                    WebServiceClient.SubService.Logger.LogError("Error retrieving incidents: " + sError);
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }

            // Unpack result
            if (response.model != null && response.model.instance != null)
            {
                return ToIncident(response.model.instance);
            }

            return null;
        }

        /// <summary>
        /// Same flow as GetIncident, but against the operation and generated types that omit
        /// journal updates. The mapped entity therefore never has JournalUpdates or
        /// JournalUpdatesType set.
        /// </summary>
        IncidentEntity IIncidentManager.GetIncidentWithoutJournalUpdates(string strIncidentID)
        {
            var request = new RetrieveIncidentwithoutJournalUpdatesRequest();

            var incidentModel = new IncidentwithoutJournalUpdatesModelType();
            // The keys and instance must use the IncidentwithoutJournalUpdates types because this
            // request's model is typed to them. The IncidentKeysType built by NewIncidentKey would
            // not fit here.
            incidentModel.keys = NewIncidentKeyWithoutJournalUpdates(strIncidentID);
            incidentModel.instance = new IncidentwithoutJournalUpdatesInstanceType();

            request.model = incidentModel;

            RetrieveIncidentwithoutJournalUpdatesResponse response = null;

            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.RetrieveIncidentwithoutJournalUpdates(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    string sError = response.message;
                    if (string.IsNullOrEmpty(sError))
                    {
                        sError = string.Empty;
                    }
                    if (response.messages != null)
                    {
                        foreach (MessageType type in response.messages)
                        {
                            if (!string.IsNullOrWhiteSpace(type.Value))
                            {
                                sError += (", " + type.Value);
                            }
                        }
                    }

                    WebServiceClient.SubService.Logger.LogError("Error retrieving incidents: " + sError);
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RETRIEVE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }

            // Unpack result
            if (response.model != null && response.model.instance != null)
            {
                // Resolves to the ToIncident overload for
                // IncidentwithoutJournalUpdatesInstanceType, chosen by the instance's static type.
                return ToIncident(response.model.instance);
            }

            return null;
        }

        /// <summary>
        /// The interface form always passes "permanent" as the resolution fix type. The annotation
        /// becomes the journal comment of the resolve request.
        /// </summary>
        void IIncidentManager.ResolveIncident(string strIncidentID, string strAnnotation, string strCloseCode, string strSolution)
        {
            // call new method
            ResolveIncident(strIncidentID, strAnnotation, strCloseCode, strSolution, "permanent");
        }

        /// <summary>
        /// Sends a resolve request built from the ID key and a close-style instance. Returns
        /// normally on success, with no payload read from the response. Null comment, close code or
        /// solution are simply left out of the instance.
        /// </summary>
        internal void ResolveIncident(string strIncidentID, string strComment, string strCloseCode, string strSolution, string strResolutionFixType)
        {
            var request = new ResolveIncidentRequest();

            var incidentModel = new IncidentModelType();
            var incidentKey = NewIncidentKey(strIncidentID);
            incidentModel.keys = incidentKey;

            // Resolve and close share this instance builder, so both carry the same fields; they
            // differ only in the client operation and the error texts.
            var incidentInstance = CreateCloseIncidentInstance(strComment, strCloseCode, strSolution, strResolutionFixType);
            incidentModel.instance = incidentInstance;

            request.model = incidentModel;

            ResolveIncidentResponse response = null;
            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.ResolveIncident(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    string sError = response.message;
                    if (string.IsNullOrEmpty(sError))
                    {
                        sError = string.Empty;
                    }
                    if (response.messages != null)
                    {
                        foreach (MessageType type in response.messages)
                        {
                            if (!string.IsNullOrWhiteSpace(type.Value))
                            {
                                sError += (", " + type.Value);
                            }
                        }
                    }

                    WebServiceClient.SubService.Logger.LogError("Error resolving incident: " + sError);
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_RESOLVE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }
        }

        /// <summary>
        /// The interface form always passes "permanent" as the fix type, in the same way as
        /// ResolveIncident.
        /// </summary>
        void IIncidentManager.CloseIncident(string strIncidentID, string strAnnotation, string strCloseCode, string strSolution)
        {
            // call new method
            CloseIncident(strIncidentID, strAnnotation, strCloseCode, strSolution, "permanent");
        }

        /// <summary>
        /// Identical to ResolveIncident apart from calling CloseIncident on the client and using
        /// the close error texts.
        /// </summary>
        internal void CloseIncident(string strIncidentID, string strComment, string strCloseCode, string strSolution, string strResolutionFixType)
        {
            var request = new CloseIncidentRequest();

            var incidentModel = new IncidentModelType();
            var incidentKey = NewIncidentKey(strIncidentID);
            incidentModel.keys = incidentKey;

            var incidentInstance = CreateCloseIncidentInstance(strComment, strCloseCode, strSolution, strResolutionFixType);
            incidentModel.instance = incidentInstance;

            request.model = incidentModel;

            CloseIncidentResponse response = null;
            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.CloseIncident(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    string sError = response.message;
                    if (string.IsNullOrEmpty(sError))
                    {
                        sError = string.Empty;
                    }
                    if (response.messages != null)
                    {
                        foreach (MessageType type in response.messages)
                        {
                            if (!string.IsNullOrWhiteSpace(type.Value))
                            {
                                sError += (", " + type.Value);
                            }
                        }
                    }

                    WebServiceClient.SubService.Logger.LogError("Error closing incident: " + sError);
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_CLOSE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }
        }

        private IncidentInstanceType CreateCloseIncidentInstance(string strComment, string strCloseCode, string strSolution)
        {
            // call new method
            return CreateCloseIncidentInstance(strComment, strCloseCode, strSolution, "permanent");
        }

        /// <summary>
        /// Builds the instance for resolve and close. StringType fields start empty.
        /// ResolutionFixType is always assigned, even when strResolutionFixType is null, in which
        /// case it becomes a StringType holding null. Solution, closure code and comment are set
        /// only when non-null.
        /// </summary>
        private IncidentInstanceType CreateCloseIncidentInstance(string strComment, string strCloseCode, string strSolution, string strResolutionFixType)
        {
            // 1. Init new instance
            var incidentInstance = new IncidentInstanceType();
            // The empty-fill runs first so the specific assignments below replace the empty values
            // rather than being replaced by them.
            SetNullStringPropertiesToEmpty(incidentInstance);

            // 1.5 ResolutionFixType shall always set
            incidentInstance.ResolutionFixType = NewStringType(strResolutionFixType);

            // 2. Solution (optional)
            if (strSolution != null)
            {
                // Solution and JournalUpdates are wrapper types rather than StringType, so the
                // reflective fill on the instance never touches them. They stay null unless built
                // here.
                var instanceSolution = new IncidentInstanceTypeSolution();
                // Fills any StringType properties of the wrapper itself. The Solution array is not
                // StringType, so it is assigned afterwards.
                SetNullStringPropertiesToEmpty(instanceSolution);
                instanceSolution.Solution = NewSingleStringType(strSolution);
                incidentInstance.Solution = instanceSolution;
            }

            // 3. Close code (optional)
            if (strCloseCode != null)
            {
                incidentInstance.ClosureCode = NewStringType(strCloseCode);
            }

            // 4. Comment (optional)
            if (strComment != null)
            {
                IncidentInstanceTypeJournalUpdates instanceTypeJournalUpdates = new IncidentInstanceTypeJournalUpdates();
                SetNullStringPropertiesToEmpty(instanceTypeJournalUpdates);
                instanceTypeJournalUpdates.JournalUpdates = NewSingleStringType(strComment);
                incidentInstance.JournalUpdates = instanceTypeJournalUpdates;
            }

            return incidentInstance;
        }

        /// <summary>
        /// Adds the annotation as a single journal update entry through the shared UpdateIncident
        /// call.
        /// </summary>
        void IIncidentManager.UpdateAnnotation(string strIncidentID, string strAnnotation)
        {
            var incidentInstance = NewIncidentAnnotationUpdateInstance(strAnnotation);
            UpdateIncident(strIncidentID, incidentInstance);
        }

        /// <summary>
        /// Sends an update whose instance sets only Assignee, with the other StringType fields left
        /// empty.
        /// </summary>
        void IIncidentManager.UpdateAssignee(string strIncidentID, string strAssignee)
        {
            var incidentInstance = NewIncidentAssigneeUpdateInstance(strAssignee);
            UpdateIncident(strIncidentID, incidentInstance);
        }

        /// <summary>
        /// Sends an update whose instance sets only Status, with the other StringType fields left
        /// empty.
        /// </summary>
        void IIncidentManager.UpdateStatus(string strIncidentID, string strStatus)
        {
            var incidentInstance = NewIncidentStatusUpdateInstance(strStatus);
            UpdateIncident(strIncidentID, incidentInstance);
        }

        /// <summary>
        /// The annotation is wrapped in a one-element StringType array inside the journal-updates
        /// wrapper, as NewSingleStringType builds it.
        /// </summary>
        private IncidentInstanceType NewIncidentAnnotationUpdateInstance(string strAnnotation)
        {
            var instance = new IncidentInstanceType();
            SetNullStringPropertiesToEmpty(instance);

            var journalUpdate = new IncidentInstanceTypeJournalUpdates();
            SetNullStringPropertiesToEmpty(journalUpdate);
            journalUpdate.JournalUpdates = NewSingleStringType(strAnnotation);

            instance.JournalUpdates = journalUpdate;

            return instance;
        }

        private IncidentInstanceType NewIncidentAssigneeUpdateInstance(string strAssignee)
        {
            var instance = new IncidentInstanceType();
            SetNullStringPropertiesToEmpty(instance);
            instance.Assignee = NewStringType(strAssignee);
            return instance;
        }

        private IncidentInstanceType NewIncidentStatusUpdateInstance(string strStatus)
        {
            var instance = new IncidentInstanceType();
            SetNullStringPropertiesToEmpty(instance);
            instance.Status = NewStringType(strStatus);
            return instance;
        }

        /// <summary>
        /// Builds an update instance from optional parts. Each non-null argument sets its field,
        /// and each null argument leaves the empty value from the reflective fill (StringType
        /// fields) or null (the journal and solution wrappers). The instance is meant to be passed
        /// to UpdateIncident.
        /// </summary>
        public IncidentInstanceType NewIncidentUpdateInstance(string strTicketOwner, string strAssignee,
            string strStatus, string strAlertStatus, string strComment, string strClosureCode, string strSolution, string strResolutionFixType)
        {
            var incidentInstance = new IncidentInstanceType();
            SetNullStringPropertiesToEmpty(incidentInstance);

            if (strTicketOwner != null) incidentInstance.TicketOwner = NewStringType(strTicketOwner);
            if (strAssignee != null) incidentInstance.Assignee = NewStringType(strAssignee);
            if (strStatus != null) incidentInstance.Status = NewStringType(strStatus);
            if (strAlertStatus != null) incidentInstance.AlertStatus = NewStringType(strAlertStatus);

            // A comment becomes a single journal update entry, built the same way as in
            // NewIncidentAnnotationUpdateInstance.
            if (strComment != null)
            {
                var instanceTypeJournalUpdates = new IncidentInstanceTypeJournalUpdates();
                SetNullStringPropertiesToEmpty(instanceTypeJournalUpdates);
                instanceTypeJournalUpdates.JournalUpdates = NewSingleStringType(strComment);
                incidentInstance.JournalUpdates = instanceTypeJournalUpdates;
            }

            if (strClosureCode != null) incidentInstance.ClosureCode = NewStringType(strClosureCode);
            if (strClosureCode != null) incidentInstance.ClosureCode = NewStringType(strClosureCode);

            if (strSolution != null)
            {
                var instanceSolution = new IncidentInstanceTypeSolution();
                SetNullStringPropertiesToEmpty(instanceSolution);
                instanceSolution.Solution = NewSingleStringType(strSolution);
                incidentInstance.Solution = instanceSolution;
            }

            if (strResolutionFixType != null) incidentInstance.ResolutionFixType = NewStringType(strResolutionFixType);

            return incidentInstance;
        }

        /// <summary>
        /// Sends an update that pairs the ID key with a caller-built instance; the instance is used
        /// as given and not modified. All three Update* interface methods route through here. The
        /// failure text is built the same way as in GetIncident.
        /// </summary>
        internal void UpdateIncident(string strIncidentID, IncidentInstanceType incidentInstance)
        {
            var request = new UpdateIncidentRequest();

            var incidentModel = new IncidentModelType();
            var incidentKey = NewIncidentKey(strIncidentID);
            incidentModel.keys = incidentKey;
            incidentModel.instance = incidentInstance;

            request.model = incidentModel;

            UpdateIncidentResponse response = null;
            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.UpdateIncident(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    string sError = response.message;
                    if (string.IsNullOrEmpty(sError))
                    {
                        sError = string.Empty;
                    }
                    if (response.messages != null)
                    {
                        foreach (MessageType type in response.messages)
                        {
                            if (!string.IsNullOrWhiteSpace(type.Value))
                            {
                                sError += (", " + type.Value);
                            }
                        }
                    }

                    WebServiceClient.SubService.Logger.LogError("Error updating incident: " + sError);
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_UPDATE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }
        }

        /// <summary>
        /// Creates an incident from an entity. The keys object is sent empty, and the server's
        /// returned instance is mapped back, so server-assigned values such as the ID come from the
        /// response. Returns null when the response has no model or instance.
        /// </summary>
        IncidentEntity IIncidentManager.CreateIncident(IncidentEntity incident)
        {
            var request = new CreateIncidentRequest();

            var incidentModel = new IncidentModelType();
            incidentModel.keys = new IncidentKeysType();
            // Unlike the update builders, this instance gets no empty-fill, so entity fields that
            // are null remain null in the request.
            incidentModel.instance = ToIncidentInstance(incident);

            request.model = incidentModel;

            CreateIncidentResponse response = null;
            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.CreateIncident(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    string sError = response.message;
                    if (string.IsNullOrEmpty(sError))
                    {
                        sError = string.Empty;
                    }
                    if (response.messages != null)
                    {
                        foreach (MessageType type in response.messages)
                        {
                            if (!string.IsNullOrWhiteSpace(type.Value))
                            {
                                sError += (", " + type.Value);
                            }
                        }
                    }

                    WebServiceClient.SubService.Logger.LogError("Error creating incident: " + sError);
                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_CREATE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }

            // Unpack result
            if (response.model != null && response.model.instance != null)
            {
                return ToIncident(response.model.instance);
            }

            return null;
        }

        /// <summary>
        /// Uses reflection over the public properties whose declared type is exactly StringType and
        /// replaces a null wrapper, or a wrapper with a null Value, by a new StringType holding "".
        /// StringType[] and other wrapper properties are skipped. The fill is needed because a
        /// freshly constructed instance would otherwise have these fields null.
        /// </summary>
        private void SetNullStringPropertiesToEmpty(object instance)
        {
            var properties = instance.GetType().GetProperties();

            foreach (var property in properties)
            {
                if (property.PropertyType == typeof(StringType))
                {
                    var value = property.GetValue(instance) as StringType;

                    if (value == null || value.Value == null)
                    {
                        // A fresh object is created rather than setting Value on the existing one,
                        // so the null-wrapper and null-Value cases are handled by the same line.
                        property.SetValue(instance, new StringType { Value = string.Empty });
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the string as given; a null argument yields a wrapper whose Value is null, not a
        /// null wrapper.
        /// </summary>
        private StringType NewStringType(string strValue)
        {
            var alarmString = new StringType();
            alarmString.Value = strValue;
            return alarmString;
        }

        private StringType[] NewSingleStringType(string strValue)
        {
            var alarmString = NewStringType(strValue);
            return new StringType[] { alarmString };
        }

        /// <summary>
        /// The GetValue overloads unwrap generated wrappers and return null when the wrapper, or
        /// its inner array, is null. This lets ToIncident map each field in one line without its
        /// own null checks.
        /// </summary>
        private string GetValue(StringType value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Value;
        }

        private decimal? GetValue(DecimalType value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Value;
        }

        /// <summary>
        /// Null elements are dropped, but elements whose Value is null are kept as null strings.
        /// The input {"a"}, null, {null} gives ["a", null].
        /// </summary>
        private string[] GetValue(StringType[] values)
        {
            if (values == null)
            {
                return null;
            }
            var result = new List<string>();
            foreach (var value in values)
            {
                if (value == null)
                {
                    continue;
                }
                result.Add(GetValue(value));
            }
            return result.ToArray();
        }

        private string[] GetValue(IncidentwithoutJournalUpdatesInstanceTypeDescription value)
        {
            if (value == null || value.Description == null)
            {
                return null;
            }
            return GetValue(value.Description);
        }

        private string[] GetValue(IncidentwithoutJournalUpdatesInstanceTypeExplanation value)
        {
            if (value == null || value.explanation == null)
            {
                return null;
            }
            return GetValue(value.explanation);
        }

        private string[] GetValue(IncidentwithoutJournalUpdatesInstanceTypeSolution value)
        {
            if (value == null || value.Solution == null)
            {
                return null;
            }
            return GetValue(value.Solution);
        }
        private string[] GetValue(IncidentInstanceTypeDescription value)
        {
            if (value == null || value.Description == null)
            {
                return null;
            }
            return GetValue(value.Description);
        }

        private string[] GetValue(IncidentInstanceTypeExplanation value)
        {
            if (value == null || value.explanation == null)
            {
                return null;
            }
            return GetValue(value.explanation);
        }

        private string[] GetValue(IncidentInstanceTypeSolution value)
        {
            if (value == null || value.Solution == null)
            {
                return null;
            }
            return GetValue(value.Solution);
        }

        private string[] GetValue(IncidentInstanceTypeJournalUpdates value)
        {
            if (value == null || value.JournalUpdates == null)
            {
                return null;
            }
            return GetValue(value.JournalUpdates);
        }

        private DateTime? GetValue(DateTimeType value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Value;
        }

        /// <summary>
        /// One key per ID in list order. Duplicate IDs produce duplicate keys, and a null ID yields
        /// a key whose IncidentID holds null.
        /// </summary>
        private IncidentKeysType[] NewIncidentKeysArray(List<string> listIds)
        {
            var list = new List<IncidentKeysType>();
            foreach (string strIncidentID in listIds)
            {
                list.Add(NewIncidentKey(strIncidentID));
            }
            return list.ToArray();
        }

        private IncidentKeysType NewIncidentKey(string strIncidentID)
        {
            var incidentKeys = new IncidentKeysType();
            incidentKeys.IncidentID = NewStringType(strIncidentID);
            return incidentKeys;
        }

        /// <summary>
        /// Mirrors NewIncidentKey for the generated keys type used by the without-journal-updates
        /// retrieve.
        /// </summary>
        private IncidentwithoutJournalUpdatesKeysType NewIncidentKeyWithoutJournalUpdates(string strIncidentID)
        {
            var incidentKeys = new IncidentwithoutJournalUpdatesKeysType();
            incidentKeys.IncidentID = NewStringType(strIncidentID);
            return incidentKeys;
        }

        /// <summary>
        /// Title and Description are always assigned, even when null, while the other fields are
        /// set only when their argument is non-null. No empty-fill is applied, so unset fields stay
        /// null.
        /// </summary>
        private IncidentInstanceType NewIncidentInstance(string strTitle, string strCategory, string strArea, string strSubArea,
            string strOpenedBy, string strSiteCategory, string strAssignmentGroup,
            string strUrgency, string strImpact, string strService, string strContact, string strDescription)
        {
            var incidentInstance = new IncidentInstanceType();

            incidentInstance.Title = NewStringType(strTitle);

            if (strCategory != null) incidentInstance.Category = NewStringType(strCategory);
            if (strArea != null) incidentInstance.Area = NewStringType(strArea);
            if (strSubArea != null) incidentInstance.Subarea = NewStringType(strSubArea);

            if (strOpenedBy != null) incidentInstance.OpenedBy = NewStringType(strOpenedBy);
            if (strSiteCategory != null) incidentInstance.SiteCategory = NewStringType(strSiteCategory);
            if (strAssignmentGroup != null) incidentInstance.AssignmentGroup = NewStringType(strAssignmentGroup);
            if (strUrgency != null) incidentInstance.Urgency = NewStringType(strUrgency);
            if (strImpact != null) incidentInstance.Impact = NewStringType(strImpact);
            if (strService != null) incidentInstance.Service = NewStringType(strService);
            if (strContact != null) incidentInstance.Contact = NewStringType(strContact);

            IncidentInstanceTypeDescription description = new IncidentInstanceTypeDescription();
            description.Description = NewSingleStringType(strDescription);
            incidentInstance.Description = description;

            return incidentInstance;
        }

        /// <summary>
        /// Sends a caller-built instance as a create request and maps the returned instance back.
        /// The failure text comes from message alone, without the messages list, and nothing is
        /// logged.
        /// </summary>
        private IncidentEntity CreateIncident(IncidentInstanceType instance)
        {
            var request = new CreateIncidentRequest();

            var incidentModel = new IncidentModelType();
            incidentModel.keys = new IncidentKeysType();
            incidentModel.instance = instance;

            request.model = incidentModel;

            CreateIncidentResponse response = null;
            WebServiceClient.PerformWebServiceCall(() => { response = this.Client.CreateIncident(request); });

            if (response != null)
            {
                if (response.status == StatusType.FAILURE)
                {
                    string sError = response.message;
                    if (string.IsNullOrEmpty(sError))
                    {
                        sError = string.Empty;
                    }

                    throw new ServiceException(string.Format(StringTable.ERROR_SERVER_UPDATE, sError));
                }
            }
            else
            {
                throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
            }

            // Unpack result
            if (response.model != null && response.model.instance != null)
            {
                return ToIncident(response.model.instance);
            }

            return null;
        }

        /// <summary>
        /// Reopens by ID. The instance sent carries only the empty values from the reflective fill,
        /// so the key is the only data supplied. Returns normally on success; the error text is
        /// assembled as in the other write calls.
        /// </summary>
        public void ReopenIncident(string strIncidentID)
        {
            var request = new ReopenIncidentRequest();

            var incidentModel = new IncidentModelType();
            var incidentKey = NewIncidentKey(strIncidentID);
            incidentModel.keys = incidentKey;

            IncidentInstanceType instance = new IncidentInstanceType();
            SetNullStringPropertiesToEmpty(instance);
            incidentModel.instance = instance;
			request.model = incidentModel;

			ReopenIncidentResponse response = null;
			WebServiceClient.PerformWebServiceCall(()=> { response = this.Client.ReopenIncident(request); });

			if (response != null)
			{
				if (response.status == StatusType.FAILURE)
				{
					string sError = response.message;
					if (string.IsNullOrEmpty(sError))
					{
						sError = string.Empty;
					}
					if (response.messages != null)
					{
						foreach (MessageType type in response.messages)
						{
							if (!string.IsNullOrWhiteSpace(type.Value))
							{
								sError += (", " + type.Value);
							}
						}
					}

					WebServiceClient.SubService.Logger.LogError("Error re-opening incident: " + sError);
					throw new ServiceException(string.Format(StringTable.ERROR_SERVER_REOPEN, sError));
				}
			}
			else
			{
				throw new ServiceException(string.Format(StringTable.ERROR_SERVER_COMMUNICATION, StringTable.ERROR_SERVER_NO_RESPONSE));
			}
		}

		/// <summary>
		/// Maps an entity back to the generated instance field by field. Each string array
		/// (Description, Solution, JournalUpdates, Explanation) is wrapped element by element into
		/// StringType, and a null array leaves its wrapper null. Null elements become StringType
		/// objects holding null rather than being dropped.
		/// </summary>
		private IncidentInstanceType ToIncidentInstance(IncidentEntity incident)
		{
			var incidentInstance = new IncidentInstanceType()
			{
				IncidentID = incident.IncidentID,
				Category = incident.Category,
				OpenTime = incident.OpenTime,
				OpenedBy = incident.OpenedBy,
				Urgency = incident.Urgency,
				UpdatedTime = incident.UpdatedTime,
				AssignmentGroup = incident.AssignmentGroup,
				ClosedTime = incident.ClosedTime,
				ClosedBy = incident.ClosedBy,
				ClosureCode = incident.ClosureCode,
				AffectedCI = incident.AffectedCI,
				Description = incident.Description == null ? null : new IncidentInstanceTypeDescription
				{
					Description = Array.ConvertAll(incident.Description, (strValue) => new StringType { Value = strValue }),
				},
				Solution = incident.Solution == null ? null : new IncidentInstanceTypeSolution
				{
					Solution = Array.ConvertAll(incident.Solution, (strValue) => new StringType { Value = strValue }),
				},
				Assignee = incident.Assignee,
				Contact = incident.Contact,
				JournalUpdates = incident.JournalUpdates == null ? null : new IncidentInstanceTypeJournalUpdates
				{
					JournalUpdates = Array.ConvertAll(incident.JournalUpdates, (strValue) => new StringType { Value = strValue }),
				},
				AlertStatus = incident.AlertStatus,
				ContactLastName = incident.ContactFirstName,
				ContactFirstName = incident.ContactLastName,
				Company = incident.Company,
				Title = incident.Title,
				TicketOwner = incident.TicketOwner,
				UpdatedBy = incident.UpdatedBy,
				Status = incident.Status,
				Area = incident.Area,
				SLAAgreementID = incident.SlaAgreementID,
				SiteCategory = incident.SiteCategory,
				Subarea = incident.Subarea,
				ProblemType = incident.ProblemType,
				ResolutionFixType = incident.ResolutionFixType,
				UserPriority = incident.UserPriority,
				Location = incident.Location,
				explanation = incident.Explanation == null ? null : new IncidentInstanceTypeExplanation
				{
					explanation = Array.ConvertAll(incident.Explanation, (strValue) => new StringType { Value = strValue }),
				},
				Impact = incident.Impact,
				folder = incident.Folder,
				Service = incident.Service,
			};
			return incidentInstance;
        }

        /// <summary>
        /// Unwraps every field of a full instance into an IncidentEntity. Urgency and Impact pass
        /// through IncidentStringManager instead of being copied raw. The array wrappers also copy
        /// their type attribute, but only when the wrapper is present. The raw instance is kept on
        /// OriginatingIncident so later updates can refer to what the server returned.
        /// </summary>
        private IncidentEntity ToIncident(IncidentInstanceType incidentType)
        {
            var incidentEntity = new IncidentEntity();

            // Required to update incidents
            incidentEntity.OriginatingIncident = incidentType;

            // Unpack to properties to complex entity
            incidentEntity.IncidentID = GetValue(incidentType.IncidentID);
            incidentEntity.Category = GetValue(incidentType.Category);
            incidentEntity.OpenTime = GetValue(incidentType.OpenTime);
            incidentEntity.OpenedBy = GetValue(incidentType.OpenedBy);
            // The unwrapped urgency value, possibly null, is passed to IncidentStringManager, and
            // the entity stores the text it returns rather than the raw value.
            incidentEntity.Urgency = IncidentStringManager.GetUrgencyText(GetValue(incidentType.Urgency));
            incidentEntity.UpdatedTime = GetValue(incidentType.UpdatedTime);
            incidentEntity.AssignmentGroup = GetValue(incidentType.AssignmentGroup);
            incidentEntity.ClosedTime = GetValue(incidentType.ClosedTime);
            incidentEntity.ClosedBy = GetValue(incidentType.ClosedBy);
            incidentEntity.ClosureCode = GetValue(incidentType.ClosureCode);
            incidentEntity.AffectedCI = GetValue(incidentType.AffectedCI);
            incidentEntity.Description = GetValue(incidentType.Description);
            if (incidentType.Description != null)
            {
                incidentEntity.DescriptionType = incidentType.Description.type;
            }
            incidentEntity.Solution = GetValue(incidentType.Solution);
            if (incidentType.Solution != null)
            {
                incidentEntity.SolutionType = incidentType.Solution.type;
            }
            incidentEntity.Assignee = GetValue(incidentType.Assignee);
            incidentEntity.Contact = GetValue(incidentType.Contact);
            incidentEntity.JournalUpdates = GetValue(incidentType.JournalUpdates);
            if (incidentType.JournalUpdates != null)
            {
                incidentEntity.JournalUpdatesType = incidentType.JournalUpdates.type;
            }
            incidentEntity.AlertStatus = GetValue(incidentType.AlertStatus);
            incidentEntity.ContactLastName = GetValue(incidentType.ContactFirstName);
            incidentEntity.ContactFirstName = GetValue(incidentType.ContactLastName);
            incidentEntity.Company = GetValue(incidentType.Company);
            incidentEntity.Title = GetValue(incidentType.Title);
            incidentEntity.TicketOwner = GetValue(incidentType.TicketOwner);
            incidentEntity.UpdatedBy = GetValue(incidentType.UpdatedBy);
            incidentEntity.Status = GetValue(incidentType.Status);
            incidentEntity.Area = GetValue(incidentType.Area);
            incidentEntity.SlaAgreementID = GetValue(incidentType.SLAAgreementID);
            incidentEntity.SiteCategory = GetValue(incidentType.SiteCategory);
            incidentEntity.Subarea = GetValue(incidentType.Subarea);
            incidentEntity.ProblemType = GetValue(incidentType.ProblemType);
            incidentEntity.ResolutionFixType = GetValue(incidentType.ResolutionFixType);
            incidentEntity.UserPriority = GetValue(incidentType.UserPriority);
            incidentEntity.Location = GetValue(incidentType.Location);
            incidentEntity.Explanation = GetValue(incidentType.explanation);
            if (incidentType.explanation != null)
            {
                incidentEntity.ExplanationType = incidentType.explanation.type;
            }
            incidentEntity.Impact = IncidentStringManager.GetImpactText(GetValue(incidentType.Impact));
            incidentEntity.Folder = GetValue(incidentType.folder);
            incidentEntity.Service = GetValue(incidentType.Service);
            // Each attachment is copied through ToAttachment. A null attachments array stays null
            // rather than becoming an empty array.
            incidentEntity.Attachments = incidentType.attachments != null ? incidentType.attachments.Select(a => ToAttachment(a)).ToArray() : null;
            // query, uniquequery, recordid and updatecounter are copied without unwrapping.
            // updatecounterSpecified is carried along so the entity records whether the counter
            // was present in the response.
            incidentEntity.Query = incidentType.query;
            incidentEntity.Uniquequery = incidentType.uniquequery;
            incidentEntity.Recordid = incidentType.recordid;
            incidentEntity.Updatecounter = incidentType.updatecounter;
            incidentEntity.UpdatecounterFieldSpecified = incidentType.updatecounterSpecified;

            return incidentEntity;
        }

        /// <summary>
        /// Same mapping as the full overload for the instance type without journal updates. The
        /// JournalUpdates fields are left at their defaults on the entity.
        /// </summary>
        private IncidentEntity ToIncident(IncidentwithoutJournalUpdatesInstanceType incidentType)
        {
            var incidentEntity = new IncidentEntity();

            // Required to update incidents
            incidentEntity.OriginatingIncident = incidentType;

            // Unpack to properties to complex entity
            incidentEntity.IncidentID = GetValue(incidentType.IncidentID);
            incidentEntity.Category = GetValue(incidentType.Category);
            incidentEntity.OpenTime = GetValue(incidentType.OpenTime);
            incidentEntity.OpenedBy = GetValue(incidentType.OpenedBy);
            incidentEntity.Urgency = IncidentStringManager.GetUrgencyText(GetValue(incidentType.Urgency));
            incidentEntity.UpdatedTime = GetValue(incidentType.UpdatedTime);
            incidentEntity.AssignmentGroup = GetValue(incidentType.AssignmentGroup);
            incidentEntity.ClosedTime = GetValue(incidentType.ClosedTime);
            incidentEntity.ClosedBy = GetValue(incidentType.ClosedBy);
            incidentEntity.ClosureCode = GetValue(incidentType.ClosureCode);
            incidentEntity.AffectedCI = GetValue(incidentType.AffectedCI);
            incidentEntity.Description = GetValue(incidentType.Description);
            if (incidentType.Description != null)
            {
                incidentEntity.DescriptionType = incidentType.Description.type;
            }
            incidentEntity.Solution = GetValue(incidentType.Solution);
            if (incidentType.Solution != null)
            {
                incidentEntity.SolutionType = incidentType.Solution.type;
            }
            incidentEntity.Assignee = GetValue(incidentType.Assignee);
            incidentEntity.Contact = GetValue(incidentType.Contact);
            incidentEntity.AlertStatus = GetValue(incidentType.AlertStatus);
            incidentEntity.ContactLastName = GetValue(incidentType.ContactFirstName);
            incidentEntity.ContactFirstName = GetValue(incidentType.ContactLastName);
            incidentEntity.Company = GetValue(incidentType.Company);
            incidentEntity.Title = GetValue(incidentType.Title);
            incidentEntity.TicketOwner = GetValue(incidentType.TicketOwner);
            incidentEntity.UpdatedBy = GetValue(incidentType.UpdatedBy);
            incidentEntity.Status = GetValue(incidentType.Status);
            incidentEntity.Area = GetValue(incidentType.Area);
            incidentEntity.SlaAgreementID = GetValue(incidentType.SLAAgreementID);
            incidentEntity.SiteCategory = GetValue(incidentType.SiteCategory);
            incidentEntity.Subarea = GetValue(incidentType.Subarea);
            incidentEntity.ProblemType = GetValue(incidentType.ProblemType);
            incidentEntity.ResolutionFixType = GetValue(incidentType.ResolutionFixType);
            incidentEntity.UserPriority = GetValue(incidentType.UserPriority);
            incidentEntity.Location = GetValue(incidentType.Location);
            incidentEntity.Explanation = GetValue(incidentType.explanation);
            if (incidentType.explanation != null)
            {
                incidentEntity.ExplanationType = incidentType.explanation.type;
            }
            incidentEntity.Impact = IncidentStringManager.GetImpactText(GetValue(incidentType.Impact));
            incidentEntity.Folder = GetValue(incidentType.folder);
            incidentEntity.Service = GetValue(incidentType.Service);
            incidentEntity.Attachments = incidentType.attachments != null ? incidentType.attachments.Select(a => ToAttachment(a)).ToArray() : null;
            incidentEntity.Query = incidentType.query;
            incidentEntity.Uniquequery = incidentType.uniquequery;
            incidentEntity.Recordid = incidentType.recordid;
            incidentEntity.Updatecounter = incidentType.updatecounter;
            incidentEntity.UpdatecounterFieldSpecified = incidentType.updatecounterSpecified;

            return incidentEntity;
        }

        /// <summary>
        /// Plain copy of each attachment attribute. lenSpecified is carried into LenFieldSpecified
        /// so callers can tell an absent length from a real value of zero.
        /// </summary>
        private AttachmentEntity ToAttachment(AttachmentType attachmentType)
        {
            return new AttachmentEntity()
            {
                Action = attachmentType.action,
                AttachmentType = attachmentType.attachmentType,
                Charset = attachmentType.charset,
                ContentId = attachmentType.contentId,
                Href = attachmentType.href,
                Len = attachmentType.len,
                LenFieldSpecified = attachmentType.lenSpecified,
                Name = attachmentType.name,
                Type = attachmentType.type,
            };
        }
    }
}
