using System;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.Models.Mobile.Alerts;
using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications.Services
{
	/// <summary>
	/// One push request, read from the message that the server hands to the module: the device
	/// token is the header's "to", the text its body; a message that belongs to an alert carries
	/// the alert's data.
	/// </summary>
	public class PushData
	{
		public int MessageIndex { get; set; }

		public string DeviceToken { get; set; }

		public string Username { get; set; }

		public int? UserId { get; set; }

		public string MessageSubject { get; set; }

		public string MessageText { get; set; }

		public int UnreadTicketCount { get; set; }

		/// <summary>
		/// The header's mediatype_to, e.g. "Push:Site"; MediaTypeName and MediaTypeSiteName are
		/// its two parts.
		/// </summary>
		public string MediaType { get; set; }

		public string MediaTypeName { get; set; }

		public string MediaTypeSiteName { get; set; }

		public PushTypes PushType { get; set; }

		public bool IsTicket { get; set; }

		public int TicketId { get; set; }

		public int Severity { get; set; }

		public int ResponseDelay { get; set; }

		public bool CanBeAcknowledged { get; set; }

		public bool IsDutyReminder { get; set; }

		public DateTime DutyReminderTime { get; set; }

		public NextAlertDestination NextAlertDestination { get; set; }

		public string PushId { get; set; }

		public string PushDescription { get; set; }

		public CXMLMessage XMLMessage { get; set; }

		/// <summary>
		/// Returns null for a null message. An alert message is one whose index has a ticket
		/// message row; its user may acknowledge it only where user actions are enabled. The
		/// Firebase form (isFirebase) reads the same fields.
		/// </summary>
		public static PushData FromCXMLMessage(CXMLMessage xmlMessage, bool userActionsEnabled, bool isFirebase)
		{
			if (xmlMessage == null)
				return null;

			var pushData = new PushData
			{
				XMLMessage = xmlMessage,
				MessageIndex = xmlMessage.GetNodeIntValue(XPaths.MM_HEADER_INDEX),
				DeviceToken = xmlMessage.GetNodeValue(XPaths.MM_HEADER_TO),
				Username = xmlMessage.GetNodeValue(XPaths.MM_HEADER_USERNAME_TO),
				MessageSubject = xmlMessage.GetNodeValue(XPaths.MM_HEADER_SUBJECT),
				MessageText = xmlMessage.GetNodeValue(XPaths.MM_BODY),
				MediaType = xmlMessage.GetNodeValue(XPaths.MM_HEADER_MEDIATYPE_TO),
				PushType = PushTypes.NOTIFICATION
			};

			int nUserId;
			if (int.TryParse(xmlMessage.GetNodeValue(XPaths.MM_HEADER_USERID_TO), out nUserId))
				pushData.UserId = nUserId;

			if (!string.IsNullOrEmpty(pushData.MediaType))
			{
				string[] parts = pushData.MediaType.Split(new[] { ':' }, 2);
				pushData.MediaTypeName = parts[0];
				pushData.MediaTypeSiteName = parts.Length > 1 ? parts[1] : null;
			}

			var ticketMessage = pushData.MessageIndex > 0 ? TicketDataManager.GetTicketMessageByIndex(pushData.MessageIndex) : null;
			if (ticketMessage != null)
			{
				pushData.IsTicket = true;
				pushData.TicketId = ticketMessage.TICKETID;
				pushData.PushType = PushTypes.TICKET;
				pushData.CanBeAcknowledged = userActionsEnabled;
			}

			pushData.PushId = pushData.MessageIndex.ToString();
			pushData.PushDescription = pushData.MessageSubject ?? string.Empty;

			return pushData;
		}
	}
}
