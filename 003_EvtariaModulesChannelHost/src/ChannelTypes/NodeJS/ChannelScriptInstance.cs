/*
 * Connects a Node.js script instance to its channel context in both directions. Callbacks from the
 * script save its state, report its runtime status, and turn mail, incoming messages and status
 * updates into host messages. SendMessage passes outgoing user messages to the script's
 * onSendMessage function. The state is stored as the ScriptState service property, which
 * NodeJSChannel reads back on init and start. The last reported status is kept for NodeJSChannel's
 * health check. Context must be set before the script calls back, since every callback uses it.
 */
using Newtonsoft.Json.Linq;
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Modules.ChannelHost.SubModule;
using Evtaria.Modules.Channels;
using Evtaria.Modules.Messages;
using Evtaria.Modules.SubModule;
using Evtaria.Node;
using Evtaria.Node.Models;

namespace Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS
{
	public class ChannelScriptInstance : global::Evtaria.Node.ScriptInstance
	{
		public IChannelContext Context { get; set; }

		protected override void CallbackSaveState(JObject state)
		{
			Context.SetServiceProperty("ScriptState", state.ToString());
		}

		internal ChannelStatus ChannelStatus { get; private set; }

		/// <summary>
		/// Statuses not named in the switch are reported as OK. The message defaults to the status
		/// name, so Stopped with no message gives the text "Stopped".
		/// </summary>
		public override void SetScriptRuntimeStatus(ScriptRuntimeStatus status, string message = null)
		{
			if (string.IsNullOrEmpty(message))
			{
				message = status.ToString();
			}
			var statusCode = ChannelStatusCodes.OK;
			switch (status)
			{
				case ScriptRuntimeStatus.Error:
					statusCode = ChannelStatusCodes.Error;
					break;
				case ScriptRuntimeStatus.OK:
					statusCode = ChannelStatusCodes.OK;
					break;
				case ScriptRuntimeStatus.Stopping:
					statusCode = ChannelStatusCodes.Stopping;
					break;
				case ScriptRuntimeStatus.Stopped:
					statusCode = ChannelStatusCodes.Stopped;
					break;
			}
			this.ChannelStatus = string.IsNullOrEmpty(message) ? new ChannelStatus(statusCode) : new ChannelStatus(statusCode, "SERVICE_STATUS_FORMAT", message);
			// The status is published to the host and also kept in ChannelStatus, where
			// CheckConnectionHealth reads it.
			Context.SetServiceStatus(this.ChannelStatus.ToServiceStatus(StringTable.ResourceManager));
			this.Logger.LogInfo(this, nameof(SetScriptRuntimeStatus), this.ToString(), $"Script status changed to {status}: {message}");
		}
		[ScriptCallbackFunction]
		protected void CallbackSendMail(Evtaria.Node.Models.NodeScriptMail scriptMail)
		{
			if (scriptMail?.Mail == null)
			{
				var errorMessage = "Mail is null.";
				this.Logger.LogError(this, nameof(CallbackSendMail), this.ToString(), $"Error while sending mail callback. {errorMessage}");
				return;
			}
			var mail = scriptMail.Mail;
			if (string.IsNullOrEmpty(mail.To))
			{
				var errorMessage = "Cannot send mail with empty destination.";
				this.Logger.LogError(this, nameof(CallbackSendMail), this.ToString(), $"Error while sending mail callback. {errorMessage}");
				return;
			}
			// The part named by IsPlainMail is preferred, and the other part is the fallback. With
			// IsPlainMail false, Html empty and Text "hi", the text is sent with a warning. With
			// both parts empty, nothing is sent.
			var message = scriptMail.IsPlainMail ? mail.Text : mail.Html;
			if (string.IsNullOrEmpty(message))
			{
				if (!string.IsNullOrEmpty(mail.Text))
				{
					this.Logger.LogWarn(this, nameof(CallbackSendMail), this.ToString(), "Mail is marked as Html Mail, but no Html is specified. Sending the text part.");
					message = mail.Text;
				}
				else if (!string.IsNullOrEmpty(mail.Html))
				{
					this.Logger.LogWarn(this, nameof(CallbackSendMail), this.ToString(), "Mail is marked as Plain text, but no Plain text is specified. Sending the Html part.");
					message = mail.Html;
				}
				else
				{
					var errorMessage = "Cannot send mail with empty content.";
					this.Logger.LogError(this, nameof(CallbackSendMail), this.ToString(), $"Error while sending mail callback. {errorMessage}");
					return;
				}
			}
			// To and Cc are merged into one address string. The mail goes to the e-mail routing
			// service with this channel's address as sender.
			var msg = new Messages.UserMessage(false)
			{
				To = Xml.CXMLMessage.CreateAddressString(mail.To, mail.Cc, null, false),
				MediaType = Common.Definitions.MediaType.MediaTypes.Email,
				Message = message,
				Subject = mail.Subject,
				ServiceTo = "/Routing/E-mail",
				ServiceFrom = Context.ServiceAddress
			};
			Context.SendMessage(msg);
		}

		[ScriptCallbackFunction]
		protected void CallbackMessageReceived(ScriptMessage msg)
		{
			var userMessage = msg.ToUserMessage();
			Context.SendUserMessage(userMessage, msg.Timestamp);
		}

		[ScriptCallbackFunction]
		protected void CallbackMessageUpdateStatus(ScriptMessageStatus status)
		{
			var msg = status.ToStatusMessage();
			Context.SendStatusMessage(msg);
		}

		public void SendMessage(UserMessage userMsg)
		{
			var scriptMsg = ScriptMessage.FromUserMessage(userMsg);

			// A null result means no status message is sent back for this message.
			var scriptMessageStatus = this.ExecuteScriptFunction<ScriptMessageStatus>("onSendMessage", scriptMsg);
			if (scriptMessageStatus != null)
			{
				var statusMsg = scriptMessageStatus.ToStatusMessage();
				// Addressed back to the message's sender, as the host's own statuses are.
				statusMsg.ServiceTo = userMsg.ServiceFrom;
				Context.SendStatusMessage(statusMsg);
			}
		}
	}
}
