/*
 * Turns JSON events received over the REST API into XML connector event messages and sends them
 * on, either queued or with a synchronous delivery status. RaiseEvent and SendEventUpdate both
 * build the message through CreateXmlEvent (updates go through CreateXmlUpdateEvent first) and
 * then write the sender address and the client's service GUID into the header. CreateXmlEvent maps
 * JSON values to named parameters using the client's configured paths, adds the remaining
 * parameters, and takes or generates an external ID. A client with no configured parameters gets
 * the path-carrying parameters of its first non-empty event stored and saved as its parameter set.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.RestAPI;
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Evtaria.Models.RestAPI;
using Evtaria.Web.EnterpriseAlert;
using Evtaria.Web.Services.WebService;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtaria.WebService.EAWebService.RestAPI.Models.Events;
using Evtaria.Web.Services.WebService.Communication;

namespace Evtaria.WebService.EAWebService.RestAPI
{
    internal class MessageMasterProxyRestApi : MessageMasterProxyEABase
    {
        /// <summary>
        /// Shares the given proxy's module communicator and writes its own log file under the
        /// proxy's logging directory, in a subfolder named after the component.
        /// </summary>
        public MessageMasterProxyRestApi(MessageMasterProxyEA messageMasterProxy)
        {
            ModuleCommunicator = messageMasterProxy.ModuleCommunicator2;

            ComponentName = "RestAPI";
            OppositeServiceAddress = "";

            string loggingDirectory = Path.Combine(messageMasterProxy.ModuleSettings.LoggingDirectory, ComponentName);
            if (!Directory.Exists(loggingDirectory))
            {
                Directory.CreateDirectory(loggingDirectory);
            }

            string logFile = Path.Combine(loggingDirectory, ComponentName + ".log");
            Logger.SetLogFilePath(logFile, true);
            // When the parent proxy has logging disabled, level 0 is set; otherwise the parent's
            // level is copied.
            Logger.SetLoggingLevel((messageMasterProxy.Logger.EnableLogging) ? (int)messageMasterProxy.Logger.LoggingLevel : 0);
            Logger.EnableTrace = true;
        }

        /// <summary>
        /// With async true the message is queued and the response carries status Queued and no
        /// EventID. Otherwise the call waits for a delivery status, sets EventID from MsgIndex, and
        /// reports Transmitted only when LastStatus is exactly "transmitted"; any other status
        /// becomes Failed with its description.
        /// </summary>
        public EventStatus RaiseEvent(RestAPIClientInfo clientInfo, JsonEvent jsonEvent, bool async)
        {
            VerifyKernelStatus();

            // External ID generation is on here, so a new alert gets a GUID when no configured
            // parameter supplies one; only a null jsonEvent skips this, because CreateXmlEvent
            // returns early in that case.
            CXMLMessage xEvent = CreateXmlEvent(clientInfo, jsonEvent, true, true);
            string serviceFrom = GetServiceFrom(clientInfo.Name);

            if (async)
            {
                serviceFrom += "/async";
            }

            //Update service_from and guids
            xEvent.PutNode("mm_message/mm_header/@service_from", serviceFrom);
            xEvent.PutNode("mm_message/mm_header/@service_from_guid", clientInfo.ServiceID.ToString());

            // The opposite address and GUID are written only when the client has outbound webhooks
            // enabled and also has a webhook service ID; otherwise the header keeps what
            // CreateEventMessage put there.
            if (clientInfo.Options.HasFlag(RestAPIClientOptions.OutboundWebHookEnabled))
            {
                if (clientInfo.OutboundWebhookServiceID != null)
                {
                    xEvent.PutNode("mm_message/mm_header/@service_opposite",
                                   CXMLMessage.CreateServiceAddress("mmconnectorhost", "OutboundWebhooks", clientInfo.Name));
                    xEvent.PutNode("mm_message/mm_header/@service_opposite_guid",
                                   clientInfo.OutboundWebhookServiceID.Value.ToString());
                }
            }

            // ExternalID is read back from the meta item set in CreateXmlEvent, so it matches
            // whatever ID the message carries, or is null if none was set.
            EventStatus response = new EventStatus
            {
                EventID = null,
                ExternalID = xEvent.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value"),
                Timestamp = DateTime.UtcNow
            };

            if (async)
            {
                SendMessageAsynch(xEvent, false);
                response.SetStatus(EventStatusCodes.Queued);
            }
            else
            {
                MessageStatus status = SendMessageWithStatusResponse(xEvent, false, false);
                response.EventID = status.MsgIndex;

                if (status.LastStatus == "transmitted")
                {
                    response.SetStatus(EventStatusCodes.Transmitted);
                }
                else
                {
                    response.SetStatus(EventStatusCodes.Failed, status.StatusDescription);
                }
            }

            return response;
        }

        /// <summary>
        /// Delegates the lookup to the base class and converts the result to the REST API status
        /// shape.
        /// </summary>
        internal object GetEventStatus(int eventID, int providerId, string extId)
        {
            return ProcessGetEventStatus(eventID, providerId, extId).ToRestApiEventStatus();
        }

        /// <summary>
        /// Returns false without sending anything when the event is not found for the client's
        /// event provider. A true result only means the message was built and passed to
        /// SendMessage. The sender address always gets the "/async" suffix here.
        /// </summary>
        internal bool SendEventUpdate(RestAPIClientInfo clientInfo, int eventID, string extId, bool closeAlerts, JsonEvent jsonUpdateEvent = null)
        {
            VerifyKernelStatus();

            if (!EventExistsForProvider(clientInfo.EventProvider.ID, eventID, extId))
            {
                return false;
            }

            CXMLMessage xEvent = CreateXmlUpdateEvent(clientInfo, jsonUpdateEvent, eventID, extId, closeAlerts);
            

            string serviceFrom = GetServiceFrom(clientInfo.Name);
            serviceFrom += "/async";

            //Update service_from and guids
            xEvent.PutNode("mm_message/mm_header/@service_from", serviceFrom);
            xEvent.PutNode("mm_message/mm_header/@service_from_guid", clientInfo.ServiceID.ToString());

            SendMessage(xEvent);

            return true;
        }

        /// <summary>
        /// Builds an AlertUpdate message with no generated external ID, then adds the identifiers
        /// of the event being updated.
        /// </summary>
        private CXMLMessage CreateXmlUpdateEvent(RestAPIClientInfo clientInfo, JsonEvent jsonEvent, int eventId, string externalID, bool closeAlerts)
        {
            // Because generation is off, any external ID at this point came from a configured
            // parameter; a non-blank externalID argument is written below as well.
            CXMLMessage xmlResponse = CreateXmlEvent(clientInfo, jsonEvent, false, false);

            // Zero or negative IDs are not written, so the update is then identified only by the
            // external ID.
            if (eventId > 0)
                xmlResponse.PutEventParameter("EAEventID", eventId.ToString());

            if (!string.IsNullOrWhiteSpace(externalID))
            {
                xmlResponse.PutMetaItem("ExternalTicketID", externalID);
                xmlResponse.PutEventParameter("EAExternalID", externalID);
            }

            // The plain Text becomes the description only for events without raw JSON; JSON
            // updates carry their content as parameters instead.
            if (jsonEvent != null && jsonEvent.RawJson == null && !string.IsNullOrWhiteSpace(jsonEvent.Text))
                xmlResponse.PutEventParameter("EADescription", jsonEvent.Text);

            if (closeAlerts)
                xmlResponse.PutEventParameter("EANewAlertStatus", Common.Definitions.EnterpriseAlert.Constants.TicketStatus.ToInternalTicketStatus("resolved"));

            return xmlResponse;
        }

        /// <summary>
        /// A null jsonEvent yields a message holding only the event type, name and the IsNew or
        /// IsUpdate flag, with no parameters and no external ID.
        /// </summary>
        private CXMLMessage CreateXmlEvent(RestAPIClientInfo clientInfo, JsonEvent jsonEvent, bool isNew, bool generateExternalID)
        {
            CXMLMessage xmlEvent = CXMLMessage.CreateEventMessage();
            xmlEvent.PutNode("mm_message/mm_event/@type", "ConnectorEvent");

            if (isNew)
            {
                xmlEvent.PutNode("mm_message/mm_event/@name", "NewAlert");
                xmlEvent.PutEventParameter("EAEventIsNew", "1");
            }
            else
            {
                xmlEvent.PutNode("mm_message/mm_event/@name", "AlertUpdate");
                xmlEvent.PutEventParameter("EAEventIsUpdate", "1");
            }

            if (jsonEvent == null)
                return xmlEvent;

            XmlEventParameterCollection xmlParameters = new XmlEventParameterCollection();
            var alreadyUsedPaths = new List<string>();

            if (jsonEvent.RawJson != null)
            {
                // Each configured path is evaluated as a JSONPath query, and only its first match
                // is used. For example, a path "$.items[*].id" matching two items takes only the
                // token at "items[0].id". That concrete path is recorded so the general loop below
                // gets it in the list of already used paths.
                foreach (var apiParam in clientInfo.EventParameters.Where(p => !string.IsNullOrEmpty(p.Path)))
                {
                    try
                    {
                        var jTokens = jsonEvent.RawJson.SelectTokens(apiParam.Path);
                        if (jTokens != null && jTokens.Any())
                        {
                            var jToken = jTokens.First();
                            alreadyUsedPaths.Add(jToken.Path);
                            jsonEvent.Parameters.FindByPath(jToken.Path).AddToXmlParameters(xmlParameters, apiParam.Name, apiParam.Path);
                        }
                    }
                    catch (Newtonsoft.Json.JsonException ex)
                    {
                        Logger.LogWarn(this, nameof(CreateXmlEvent), clientInfo.Name, "Could not read parameter from Json event by path " + apiParam.Path + ". Please check the parmater configuration for " + clientInfo.Name + ".");
                        Logger.LogWarn(this, nameof(CreateXmlEvent), clientInfo.Name, "Details: " + Logger.FormatExceptionLogString(ex));
                    }                    
                }
            }

            foreach (var eventParam in jsonEvent.Parameters)
            {
                eventParam.AddToXmlParameters(xmlParameters, alreadyUsedPaths);
            }

            // If there are no parameters defined, we register all parameters of the received json event
            if (clientInfo.EventParameters.Count == 0)
            {
                // This runs before the external ID lookup below; the newly registered parameters
                // have no IsExternalID option, so such an event ends up with a generated ID when
                // generateExternalID is true.
                RegisterRestApiEventParameters(clientInfo, xmlParameters);
            }

            string externalID = null;

            // Only the first parameter flagged as the external ID counts. Its value is taken from
            // the built XML parameter with the same name, and a blank value counts as missing.
            RestAPIEventParameterInfo paramInfoExtId = clientInfo.EventParameters.FirstOrDefault(p => p.Options.HasFlag(RestAPIEventParameterOptions.IsExternalID));

            if (paramInfoExtId != null)
            {
                XmlEventParameter xmlParamExtId = xmlParameters.FirstOrDefault(p => p.Name == paramInfoExtId.Name);
                if (xmlParamExtId != null && !string.IsNullOrWhiteSpace(xmlParamExtId.Value))
                {
                    externalID = xmlParamExtId.Value;
                }
            }

            if (string.IsNullOrWhiteSpace(externalID) && generateExternalID) // create new External ID
            {
                externalID = Guid.NewGuid().ToString();
            }

            if (!string.IsNullOrWhiteSpace(externalID))
            {
                xmlEvent.PutMetaItem("ExternalTicketID", externalID);
            }

            xmlEvent.PutEventParameters(xmlParameters, true);

            return xmlEvent;
        }

        /// <summary>
        /// Adds one parameter per XML parameter that has a "path" attribute, naming it after the
        /// parameter and using that path, then saves the client. Any exception is logged and
        /// swallowed, so the event is still built and sent.
        /// </summary>
        private void RegisterRestApiEventParameters(RestAPIClientInfo apiClient, XmlEventParameterCollection xmlEventParams)
        {
            // With nothing to register, the client is not saved and stays without parameters, so
            // the next event tries again.
            if (xmlEventParams == null || xmlEventParams.Count == 0)
                return;

            try
            {
                Logger.LogInfo(this, nameof(RegisterRestApiEventParameters), apiClient.Name, "No parameters for client " + apiClient.Name + " registered. Registering all parameters of the received event...");
                foreach (var xmlParameter in xmlEventParams)
                {
                    if (xmlParameter.Attributes != null && xmlParameter.Attributes.ContainsKey("path"))
                    {
                        var paramInfo = new RestAPIEventParameterInfo
                        {
                            Name = xmlParameter.Name,
                            DisplayName = xmlParameter.Name,
                            Path = xmlParameter.Attributes["path"],
                            Options = RestAPIEventParameterOptions.None
                        };
                        apiClient.EventParameters.Add(paramInfo);
                    }
                }

                apiClient.LastModified = DateTime.UtcNow;
                RestAPIDataManager.AddOrUpdateRestAPIClient(apiClient);
                // The count logged is the client's total number of parameters after registration.
                Logger.LogInfo(this, nameof(RegisterRestApiEventParameters), apiClient.Name, $"{apiClient.EventParameters.Count} parameters for client {apiClient.Name} from received event registered.");
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(RegisterRestApiEventParameters), apiClient.Name, "Could not register event parameters for client " + apiClient.Name + ". " + Logger.FormatExceptionLogString(ex) + ".");
            }
        }
    }
}
