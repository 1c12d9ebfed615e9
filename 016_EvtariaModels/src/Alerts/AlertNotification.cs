/*
 * Represents one notification sent to a destination and classifies its state from two status
 * fields, AlertMessageStatus and MessageStatus. The IsNotification and IsResponse properties read
 * AlertMessageStatus, several combined with MsgIndex, while the IsMessage properties read only
 * MessageStatus and MsgIndex. ParentUserNotification links back to the owning
 * AlertUserNotification, whose destination ToString prints.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using System;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace Evtaria.Models.Alerts
{
	[DataContract]
	[Serializable]
	public class AlertNotification
	{
		/// <summary>
		/// Excluded from both data-contract and JavaScriptSerializer output, so a deserialized
		/// instance has a null MsgIndex and the state properties that use it read it as not yet
		/// sent.
		/// </summary>
		[ScriptIgnore]
		[IgnoreDataMember]
		public int? MsgIndex { get; set; }


		[DataMember]
		public int Id { get; set; }


		[DataMember]
		public int AlertDestinationId { get; set; }

		[DataMember]
		public int? OutboundMessageId { get; set; }

		[DataMember]
		public int? OutboundErrorCode { get; set; }

		[DataMember]
		public DateTime SendingTime { get; set; }

		[DataMember]
		public DateTime LastTimeStamp { get; set; }

		[DataMember]
		public MediaType.MediaTypes SendingMedium { get; set; }

		[DataMember]
		public TicketMessageStatus AlertMessageStatus { get; set; }

		[DataMember]
		public MessageStatuses? MessageStatus { get; set; }

		[DataMember]
		public string FailureReason { get; set; }

		[DataMember]
		public int Order { get; set; }

		[DataMember]
		public int Iteration { get; set; }


		/// <summary>
		/// Channel, DestinationAddress and ParentUserNotification carry no DataMember attribute, so
		/// data-contract serialization omits them.
		/// </summary>
		public string Channel { get; set; }

		public string DestinationAddress { get; set; }

		public AlertUserNotification ParentUserNotification { get; set; }

		/// <summary>
		/// Same set as IsResponsePositive plus NotAccepted.
		/// </summary>
		public bool IsResponseAvailable
		{
			get
			{
				switch (AlertMessageStatus)
				{
					case TicketMessageStatus.Acknowledged:
					case TicketMessageStatus.NotAccepted:
					case TicketMessageStatus.Answered:
					case TicketMessageStatus.Closed:
					case TicketMessageStatus.Forwarded:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// NotAccepted counts as an available response but not a positive one;
		/// IsResponseNegative covers it instead.
		/// </summary>
		public bool IsResponsePositive
		{
			get
			{
				switch (AlertMessageStatus)
				{
					case TicketMessageStatus.Closed:
					case TicketMessageStatus.Forwarded:
					case TicketMessageStatus.Answered:
					case TicketMessageStatus.Acknowledged:
						return true;
					default:
						return false;
				}
			}
		}

		public bool IsResponseNegative
		{
			get
			{
				return AlertMessageStatus == TicketMessageStatus.NotAccepted;
			}
		}

		public bool IsNotificationUnanswered
		{
			get
			{
				return AlertMessageStatus == TicketMessageStatus.Unanswered;
			}
		}

		/// <summary>
		/// E.g. Unknown with MsgIndex null or 0 is pending; Unknown with MsgIndex 3 counts as in
		/// progress instead.
		/// </summary>
		public bool IsNotificationPending
		{
			get
			{
				return AlertMessageStatus == TicketMessageStatus.Unknown && (!MsgIndex.HasValue || MsgIndex.Value == 0);
			}
		}

		/// <summary>
		/// Unknown and Buffered with a positive MsgIndex; together with IsNotificationPending and
		/// IsNotificationSent this splits the MsgIndex states so at most one of the three is true.
		/// </summary>
		public bool IsNotificationInProgress
		{
			get
			{
				switch (AlertMessageStatus)
				{
					case TicketMessageStatus.Unknown:
					case TicketMessageStatus.Buffered:
						return MsgIndex.HasValue && MsgIndex.Value > 0;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// E.g. Failed with MsgIndex 3 is both sent and failed, since IsNotificationFailed ignores
		/// MsgIndex.
		/// </summary>
		public bool IsNotificationSent
		{
			get
			{
				// Any status other than Unknown or Buffered counts as
				// sent once MsgIndex is positive, including failed ones.
				return MsgIndex.HasValue && MsgIndex.Value > 0 && !IsNotificationInProgress;
			}
		}

		/// <summary>
		/// Independent of MsgIndex, so a Failed status reads as failed even when MsgIndex is null.
		/// </summary>
		public bool IsNotificationFailed
		{
			get
			{
				switch (AlertMessageStatus)
				{
					case TicketMessageStatus.Error:
					case TicketMessageStatus.Failed:
					// NotAccepted and Unanswered count as failed here while also feeding
					// IsResponseNegative and IsNotificationUnanswered.
					case TicketMessageStatus.NotAccepted:
					case TicketMessageStatus.Unanswered:
					case TicketMessageStatus.SoftwareError:
					case TicketMessageStatus.Withheld:
					case TicketMessageStatus.UserUnavailable:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Matches IsResponsePositive case for case.
		/// </summary>
		public bool IsNotificationSuccessful
		{
			get
			{
				switch (AlertMessageStatus)
				{
					case TicketMessageStatus.Acknowledged:
					case TicketMessageStatus.Forwarded:
					case TicketMessageStatus.Answered:
					case TicketMessageStatus.Closed:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Needs a positive MsgIndex and a MessageStatus; WasMessageAvailable drops the
		/// MessageStatus check, so with MsgIndex 2 and no status only the latter is true.
		/// </summary>
		public bool IsMessageAvailable
		{
			get
			{
				return MsgIndex != null && MsgIndex > 0 && MessageStatus.HasValue;
			}
		}

		public bool WasMessageAvailable
		{
			get
			{
				return MsgIndex != null && MsgIndex > 0;
			}
		}

		/// <summary>
		/// The three IsMessage state properties return false when MessageStatus is null, and their
		/// case sets do not overlap, so at most one is true.
		/// </summary>
		public bool IsMessageInProgress
		{
			get
			{
				if (!MessageStatus.HasValue)
					return false;

				switch (MessageStatus.Value)
				{
					case MessageStatuses.accepted:
					case MessageStatuses.buffered:
					case MessageStatuses.stored:
						return true;
					default:
						return false;
				}
			}
		}

		public bool IsMessageSuccessful
		{
			get
			{
				if (!MessageStatus.HasValue)
					return false;

				switch (MessageStatus.Value)
				{
					case MessageStatuses.transmitted:
					case MessageStatuses.delivered:
					case MessageStatuses.delivered_read:
					case MessageStatuses.executed:
						return true;
					default:
						return false;
				}
			}
		}

		public bool IsMessageFailed
		{
			get
			{
				if (!MessageStatus.HasValue)
					return false;

				switch (MessageStatus.Value)
				{
					case MessageStatuses.notdelivered:
					case MessageStatuses.failed:
					case MessageStatuses.rejected:
					case MessageStatuses.failed_final:
						return true;
					default:
						return false;
				}
			}
		}
		/// <summary>
		/// Joins the parts with commas and always ends with Order, e.g. the destination text, then
		/// "MsgIndex: 5, Order: 2"; a missing destination or MsgIndex drops that part.
		/// </summary>
		public override string ToString()
		{
			var strDataDescription = "";
			if (ParentUserNotification != null && ParentUserNotification.Destination != null)
			{
				strDataDescription = ParentUserNotification.Destination.ToString();
			}

			if (MsgIndex.HasValue)
			{
				if (!string.IsNullOrEmpty(strDataDescription))
					strDataDescription += ", ";
				strDataDescription += string.Format("MsgIndex: {0}", MsgIndex.Value);
			}
			if (!string.IsNullOrEmpty(strDataDescription))
				strDataDescription += ", ";
			strDataDescription += string.Format("Order: {0}", Order);

			return (!string.IsNullOrEmpty(strDataDescription)) ? strDataDescription : base.ToString();
		}
	}
}
