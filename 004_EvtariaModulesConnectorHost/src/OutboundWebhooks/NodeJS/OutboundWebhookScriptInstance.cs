/*
 * Node.js script host for one outbound webhook, bridging the script and the webhook's context.
 * State saved by the script goes to the service property "ScriptState", which
 * OutboundWebhookNodeJS.Start reads back on the next start. Runtime status changes are mapped to
 * service health, cached in ServiceStatus for health checks and pushed to the context. The
 * SendMail callback turns script mail into an e-mail user message, and HandleEAEvent invokes the
 * script function onSubscriptionEvent.
 */
using Evtaria.Modules.ConnectorHost.OutboundWebhooks;
using Evtaria.Modules.Messages;
using Evtaria.Node.Models;
using Evtaria.Node.Models.ToScript.Events;
using Evtaria.Xml;
using Newtonsoft.Json.Linq;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks.NodeJS
{
    public class OutboundWebhookScriptInstance : Node.ScriptInstance
    {
        public IOutboundWebhookContext Context { get; set; }

        #region Abstract Overrides

        /// <summary>
        /// Callback to save state. The state will be restored on next configuration
        /// </summary>
        /// <param name="state"></param>
        protected override void CallbackSaveState(JObject state)
        {
            Context.SetServiceProperty("ScriptState", state.ToString());
        }

        #region Service Status

        /// <summary>
        /// Null until the script first reports a status; CheckServiceHealth then assumes OK.
        /// </summary>
        internal OutboundWebhookStatus ServiceStatus { get; private set; }

        public override void SetScriptRuntimeStatus(ScriptRuntimeStatus status, string message = null)
        {
            // An empty message is replaced by the status name, for example Stopped, which then
            // becomes the format argument below.
            if (string.IsNullOrEmpty(message))
            {
                message = status.ToString();
            }

            // Any status not listed in the switch stays Unknown.
            var serviceHealth = ServiceHealths.Unknown;
            switch (status)
            {
                case ScriptRuntimeStatus.Error:
                    serviceHealth = ServiceHealths.Error;
                    break;
                case ScriptRuntimeStatus.Stopped:
                    serviceHealth = ServiceHealths.Stopped;
                    break;
                case ScriptRuntimeStatus.Starting:
                    serviceHealth = ServiceHealths.Starting;
                    break;
                case ScriptRuntimeStatus.OK:
                    serviceHealth = ServiceHealths.OK;
                    break;
                case ScriptRuntimeStatus.Stopping:
                    serviceHealth = ServiceHealths.Stopping;
                    break;
            }

            ServiceStatus = string.IsNullOrEmpty(message) ? new OutboundWebhookStatus(serviceHealth) : new OutboundWebhookStatus(serviceHealth, "SERVICE_STATUS_FORMAT", message);

            Context.SetServiceStatus(ServiceStatus);
            Logger.LogInfo(this, nameof(SetScriptRuntimeStatus), ToString(), $"Script status changed to {status}: {message}");
        }

        #endregion

        #region Script Callbacks

        #region SendMail

        [Node.ScriptCallbackFunction]
        protected void CallbackSendMail(Node.Models.NodeScriptMail scriptMail)
        {
            // Each invalid mail is logged as an error and dropped; the callback returns nothing to
            // the script.
            if (scriptMail?.Mail == null)
            {
                var err = "Mail is null.";
                Logger.LogError(this, nameof(CallbackSendMail), ToString(), $"Error while sending mail callback. {err}");
                return;
            }

            var mail = scriptMail.Mail;
            if (string.IsNullOrEmpty(mail.To))
            {
                var err = "Cannot send mail with empty destination.";
                Logger.LogError(this, nameof(CallbackSendMail), ToString(), $"Error while sending mail callback. {err}");
                return;
            }

            // Picks the body according to IsPlainMail. If that part is empty, it falls back to the
            // other part and logs a warning; for example, a mail flagged as HTML that has only
            // Text is sent as text. If both parts are empty, the mail is dropped.
            var message = scriptMail.IsPlainMail ? mail.Text : mail.Html;
            if (string.IsNullOrEmpty(message))
            {
                if (!string.IsNullOrEmpty(mail.Text))
                {
                    Logger.LogWarn(this, nameof(CallbackSendMail), ToString(), $"Mail is marked as Html Mail, but no Html is specified. Sending the text part.");
                    message = mail.Text;
                }
                else if (!string.IsNullOrEmpty(mail.Html))
                {
                    Logger.LogWarn(this, nameof(CallbackSendMail), ToString(), $"Mail is marked as Plain text, but no Plain text is specified. Sending the Html part.");
                    message = mail.Html;
                }
                else
                {
                    var err = "Cannot send mail with empty content.";
                    Logger.LogError(this, nameof(CallbackSendMail), ToString(), $"Error while sending mail callback. {err}");
                    return;
                }
            }

            // Cc addresses are merged into the To address string. The message goes to the e-mail
            // routing service with this service's address as sender.
            var msg = new UserMessage()
            {
                To = CXMLMessage.CreateAddressString(mail.To, mail.Cc, null, false),
                MediaType = Common.Definitions.MediaType.MediaTypes.Email,
                Message = message,
                Subject = mail.Subject,
                ServiceTo = "/Routing/E-mail",
                ServiceFrom = Context.ServiceAddress
            };

            Context.SendMessage(msg);
        }
        #endregion

        #endregion
        #endregion
        #region Custom Callbacks

        #endregion

        #region Custom Functions

        /// <summary>
        /// The boolean result of the script function is discarded.
        /// </summary>
        public void HandleEAEvent(Event evt)
        {
            ExecuteScriptFunction<bool>("onSubscriptionEvent", evt);
        }

        #endregion
    }
}
