using System;
using Evtaria.Modules.PushNotifications.Services;
using Newtonsoft.Json;

namespace Evtaria.Modules.PushNotifications.Protocols.GCM
{
	/// <summary>
	/// The data of an Android (and BB10) push, under the keys the mobile app reads.
	/// </summary>
	public class GCMPayloadData
	{
		[JsonProperty("msgid")]
		public int MessageIndex { get; set; }

		[JsonProperty("msgsub")]
		public string MessageSubject { get; set; }

		[JsonProperty("msgtxt")]
		public string MessageText { get; set; }

		[JsonProperty("alrtid")]
		public int? AlertId { get; set; }

		[JsonProperty("alrtcnt")]
		public int AlertCount { get; set; }

		[JsonProperty("svrty")]
		public int? Severity { get; set; }

		[JsonProperty("isDtyRmdr")]
		public bool IsDutyReminder { get; set; }

		[JsonProperty("dtyRmdrTme")]
		public DateTime? DutyReminderTime { get; set; }

		/// <summary>
		/// Subject and text are cut to the given lengths; alert fields are set for alerts only,
		/// the reminder time for duty reminders only.
		/// </summary>
		public static GCMPayloadData FromPushData(PushData pushData, int nMaxSubjectLength, int nMaxTextLength)
		{
			return Fill(new GCMPayloadData(), pushData, nMaxSubjectLength, nMaxTextLength);
		}

		protected static T Fill<T>(T data, PushData pushData, int nMaxSubjectLength, int nMaxTextLength) where T : GCMPayloadData
		{
			data.MessageIndex = pushData.MessageIndex;
			data.MessageSubject = TextHelper.ToMaxLengthString(pushData.MessageSubject, nMaxSubjectLength, true);
			data.MessageText = TextHelper.ToMaxLengthString(pushData.MessageText, nMaxTextLength, true);
			data.AlertCount = pushData.UnreadTicketCount;
			data.IsDutyReminder = pushData.IsDutyReminder;
			if (pushData.IsTicket)
			{
				data.AlertId = pushData.TicketId;
				data.Severity = pushData.Severity;
			}
			if (pushData.IsDutyReminder)
				data.DutyReminderTime = pushData.DutyReminderTime;
			return data;
		}
	}
}
