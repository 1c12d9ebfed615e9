/*
 * Connects a JavaScript connector script to the connector host in both directions. The script
 * calls the protected callbacks marked ScriptCallbackFunction to save its state, raise or reset
 * events, and send mail. The host calls HandleEAEvent and PullEvents to run named script
 * functions. A raised event is parsed from JSON, classed as a new alert or an update by its
 * X-S4-Status parameter, and mapped onto an EventMessage. Runtime status changes become connector
 * status codes. Context is never assigned in this class, so it must be set before the script runs,
 * because state saves, status changes, events and mail all go through it.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Models.Events;
using Evtaria.Modules.ConnectorHost.SubModule;
using Evtaria.Modules.Connectors;
using Evtaria.Modules.Messages;
using Evtaria.Modules.SubModule;
using Evtaria.Node;
using Evtaria.Node.Models;
using Evtaria.Node.Models.ToScript.Events;
using Evtaria.Messaging.EventParsing;
using Evtaria.Messaging.EventParsing.Extensions;
using Evtaria.Messaging.EventParsing.Models;
using Evtaria.Messaging.EventParsing.Reader;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Path = System.IO.Path;
using Evtaria.Xml;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS
{
    /// <summary>
    /// Script instance for Java Script connectors
    /// </summary>
    /// <remarks>
    /// All public methods are exposed to the javascript runtime
    /// </remarks>
    public class ConnectorScriptInstance : ScriptInstance
    {

        /// <summary>
        /// Host-side connector context. The callbacks and the status setter read it without a null
        /// check.
        /// </summary>
        public IConnectorContext Context { get; set; }

        /// <summary>
        /// Stores the whole state object as its JSON text in the ScriptState service property.
        /// </summary>
        protected override void CallbackSaveState(JObject state)
        {
            Context.SetServiceProperty("ScriptState", state.ToString());
        }

        /// <summary>
        /// Holds the status most recently built by SetScriptRuntimeStatus, the only place it is
        /// written.
        /// </summary>
        internal ConnectorStatus ConnectorStatus { get; private set; }

        /// <summary>
        /// Builds a connector status from the script runtime status, pushes it to Context as a
        /// service status, and then logs the change.
        /// </summary>
        public override void SetScriptRuntimeStatus(ScriptRuntimeStatus status, string message = null)
        {
            // A missing message is replaced by the status name, so Stopping with no message is
            // reported as "Stopping".
            if (string.IsNullOrEmpty(message))
            {
                message = status.ToString();
            }

            ConnectorStatusCodes code;
            // The switch compares integer values. Any runtime status other than the five listed
            // falls to the enum's default value.
            switch ((int)status)
            {
                case (int)ScriptRuntimeStatus.Error:
                    code = ConnectorStatusCodes.Error;
                    break;
                case (int)ScriptRuntimeStatus.OK:
                    code = ConnectorStatusCodes.OK;
                    break;
                case (int)ScriptRuntimeStatus.Starting:
                    code = ConnectorStatusCodes.Starting;
                    break;
                case (int)ScriptRuntimeStatus.Stopped:
                    code = ConnectorStatusCodes.Stopped;
                    break;
                case (int)ScriptRuntimeStatus.Stopping:
                    code = ConnectorStatusCodes.Stopping;
                    break;
                default:
                    code = default(ConnectorStatusCodes);
                    break;
            }

            // The message goes in with the SERVICE_STATUS_FORMAT resource key. ToServiceStatus
            // receives the StringTable resource manager to turn that key into text.
            ConnectorStatus = string.IsNullOrEmpty(message) ? new ConnectorStatus(code) : new ConnectorStatus(code, "SERVICE_STATUS_FORMAT", message);

            Context.SetServiceStatus(ConnectorStatus.ToServiceStatus(StringTable.ResourceManager));

            Logger.LogInfo(this, "SetScriptRuntimeStatus", this.ToString(), $"Script status changed to {status}: {message}");
        }

        /// <summary>
        /// Raises an event that counts as a new alert unless X-S4-Status says otherwise. If
        /// ParseEvent returns null, the event is dropped; the reason was already logged. Exceptions
        /// thrown while raising are reported to Context at the Fatal level.
        /// </summary>
        [ScriptCallbackFunction]
        protected void CallbackRaiseEvent(JObject evnt)
        {
            try
            {
                var msg = ParseEvent(evnt, true);
                if (msg != null)
                {
                    Context.RaiseEvent(msg, msg.Timestamp);
                }
            }
            catch (Exception e)
            {
                Context.HandleException(e, ExceptionLevel.Fatal, default(ExceptionFlags), -1, this);
            }
        }

        /// <summary>
        /// Sends the event as an update by default. DataOnly is set after CreateEventMessage, so it
        /// replaces whatever flags that method chose, including the heartbeat case.
        /// </summary>
        [ScriptCallbackFunction]
        protected void CallbackResetEvent(JObject evnt)
        {
            try
            {
                var msg = ParseEvent(evnt, false);
                if (msg != null)
                {
                    msg.Flags = EventMessageFlags.DataOnly;
                    Context.RaiseEvent(msg, msg.Timestamp);
                }
            }
            catch (Exception e)
            {
                Context.HandleException(e, ExceptionLevel.Fatal, default(ExceptionFlags), -1, this);
            }
        }

        /// <summary>
        /// Returns null when parsing throws or yields nothing, and logs both cases. Otherwise the
        /// X-S4-Status value overrides isNewByDefault. For example, a reset event whose status is
        /// "New" becomes a NewAlert.
        /// </summary>
        private EventMessage ParseEvent(JObject evnt, bool isNewByDefault)
        {
            var isNew = isNewByDefault;
            var parser = new EventParser()
            {
                JsonReaderTypes = TypeReaderTypes.All
            };
            JsonEvent jsonEvent = null;
            try
            {
                jsonEvent = parser.EventFromJson(evnt);
            }
            catch (Exception e)
            {
                Logger.LogError(this, "CallbackRaiseEvent", "", "Error parsing event: {0}", Logger.FormatExceptionLogString(e));
                return null;
            }

            if (jsonEvent == null)
            {
                Logger.LogError(this, "CallbackRaiseEvent", "", "Event could not be parsed to a valid event object.");
                return null;
            }

            // Check if the raised event is supposed to create a new ticket or update an existing one based on the X-S4-Status event parameter

            string newAlertStatus = null;

            // Parameters may be null. Only the first parameter with this exact, case-sensitive
            // name counts.
            JsonEventParameter updateParam = jsonEvent.Parameters?.FirstOrDefault(p => p.Name == "X-S4-Status");

            // Status values are compared ignoring case. Any value other than new or resolved, or a
            // missing parameter, keeps the default.
            if ("new".Equals(updateParam?.Value, StringComparison.OrdinalIgnoreCase))
            {
                isNew = true;
            }
            else if ("resolved".Equals(updateParam?.Value, StringComparison.OrdinalIgnoreCase))
            {
                isNew = false;
                newAlertStatus = TicketStatus.ToInternalTicketStatus("resolved");
            }

            return CreateEventMessage(jsonEvent, isNew, newAlertStatus);
        }

        /// <summary>
        /// Builds the message in a fixed order: alert-name markers, provider path parameters, the
        /// event's remaining parameters, Title and Text, the S7 heartbeat flag, and finally
        /// ExternalId.
        /// </summary>
        private EventMessage CreateEventMessage(JsonEvent jsonEvent, bool isNew, string newAlertStatus = null)
        {
            var providerInfo = Context.EventProvider;
            var message = new EventMessage(true) { EventType = "ConnectorEvent" };

            if (isNew)
            {
                message.EventName = "NewAlert";
                message.SetParameter("EAEventIsNew", "1");
            }
            else
            {
                message.EventName = "AlertUpdate";
                message.SetParameter("EAEventIsUpdate", "1");
                if (!string.IsNullOrEmpty(newAlertStatus))
                {
                    message.SetParameter("EANewAlertStatus", newAlertStatus);
                }
            }

            if (jsonEvent == null)
            {
                return message;
            }
            var parameters = message.GetParameters();

            // Records the token paths already mapped from provider configuration, so the second
            // loop's AddToXmlParameters receives them.
            var processedJsonPaths = new List<string>();
            if (jsonEvent.RawJson != null)
            {
                // Only provider parameters with a JSON path take part, and only the first matching
                // token is used. A path that matches three array items maps only the first. The
                // token's own Path is recorded, not the configured expression.
                foreach (var jsonParam in providerInfo.EventParameters.Where(p => !string.IsNullOrEmpty(p.Path)))
                {
                    try
                    {
                        var jsonTokens = jsonEvent.RawJson.SelectTokens(jsonParam.Path);
                        if (jsonTokens != null && jsonTokens.Any())
                        {
                            var jsonToken = jsonTokens.First();
                            processedJsonPaths.Add(jsonToken.Path);

                            // we might have already parsed the single JToken as a JsonEventParameter
                            jsonEvent.Parameters?.FindByPath(jsonToken.Path).AddToXmlParameters(parameters, jsonParam.Name, jsonParam.Path);

                        }
                    }
                    catch (JsonException e)
                    {
                        // An invalid path expression only logs warnings, and the loop moves on to
                        // the next provider parameter.
                        Logger.LogWarn(this, "CreateEventMessage", providerInfo.Name, $"Could not read parameter from Json event by path {jsonParam.Path}. Please check the parmater configuration.");
                        Logger.LogWarn(this, "CreateEventMessage", providerInfo.Name, $"Details: {Logger.FormatExceptionLogString(e)}");
                    }
                }
            }

            if (jsonEvent.Parameters != null)
            {
                foreach (var jsonParam in jsonEvent.Parameters)
                {
                    jsonParam.AddToXmlParameters(parameters, processedJsonPaths);
                }
            }
            // The reader takes the title and text out of the parameters; they go on as their own.
            parameters.SetParamIfNotEmpty("Title", jsonEvent.Title);
            parameters.SetParamIfNotEmpty("Text", jsonEvent.Text);

            // Applies only to the script named ConnectorS7. A Type parameter equal to Heartbeat
            // marks the message DataOnly.
            if (ScriptName == "ConnectorS7")
            {
                if (parameters.Any(p => p.Name == "Type" && p.Value == "Heartbeat"))
                {
                    //DataOnly
                    message.Flags = EventMessageFlags.DataOnly;
                }
            }

            // Written back only after every parameter has been added, so the ExternalId lookup
            // below sees the final set.
            message.SetParameters(parameters);

            // The first X-S4-ExternalID parameter, if any, becomes the message's ExternalId.
            var ticketIdParameter = parameters.FirstOrDefault(p => p.Name == "X-S4-ExternalID");
            if (ticketIdParameter != null)
            {
                message.ExternalId = ticketIdParameter.Value;
            }

            return message;
        }

        /// <summary>
        /// A null mail or an empty To address is logged as an error, and nothing is sent.
        /// </summary>
        [ScriptCallbackFunction]
        protected void CallbackSendMail(NodeScriptMail scriptMail)
        {
            if (scriptMail?.Mail == null)
            {
                var error = "Mail is null.";
                Logger.LogError(this, "CallbackSendMail", ToString(), "Error while sending mail callback. " + error);
                return;
            }

            var mail = scriptMail.Mail;

            if (string.IsNullOrEmpty(mail.To))
            {
                var error = "Cannot send mail with empty destination.";
                Logger.LogError(this, "CallbackSendMail", ToString(), "Error while sending mail callback. " + error);
                return;
            }

            // IsPlainMail chooses text or HTML. If the chosen part is empty, a warning is
            // logged and the other part is sent instead.
            var messageContent = scriptMail.IsPlainMail ? mail.Text : mail.Html;

            // The fallback checks Text before Html. If both are empty, an error is logged and
            // nothing is sent.
            if (string.IsNullOrEmpty(messageContent))
            {
                if (!string.IsNullOrEmpty(mail.Text))
                {
                    Logger.LogWarn(this, "CallbackSendMail", ToString(), "Mail is marked as Html Mail, but no Html is specified. Sending the text part.");
                    messageContent = mail.Text;
                }
                else if (!string.IsNullOrEmpty(mail.Html))
                {
                    Logger.LogWarn(this, "CallbackSendMail", ToString(), "Mail is marked as Plain text, but no Plain text is specified. Sending the Html part.");
                    messageContent = mail.Html;
                }
                else
                {
                    var error = "Cannot send mail with empty content.";
                    Logger.LogError(this, "CallbackSendMail", ToString(), "Error while sending mail callback. " + error);
                    return;
                }
            }

            // To and Cc are combined into one address string. The message is addressed to the
            // /Routing/E-mail service, with this connector's service address as the sender.
            var message = new UserMessage(false)
            {
                To = CXMLMessage.CreateAddressString(mail.To, mail.Cc, null, false),
                MediaType = MediaType.MediaTypes.Email,
                Message = messageContent,
                Subject = mail.Subject,
                ServiceTo = "/Routing/E-mail",
                ServiceFrom = Context.ServiceAddress
            };

            Context.SendMessage(message);
        }

        /// <summary>
        /// Runs the script's onSubscriptionEvent with the event and discards its bool result.
        /// </summary>
        public void HandleEAEvent(Event evt)
        {
            ExecuteScriptFunction<bool>("onSubscriptionEvent", evt);
        }

        /// <summary>
        /// Returns the integer that the script's onPullEvents function produces.
        /// </summary>
        public int PullEvents()
        {
           return ExecuteScriptFunction<int>("onPullEvents");
        }
    }
}
