using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Callouts;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using TicketMessageStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus;

namespace Evtaria.DataAccess.EA.Callouts
{
	public partial class CalloutDataManager : BaseDataManager
	{
		/// <summary>
		/// The alerts of a callout instance, or of one group of it, in the order they were raised,
		/// with the severity, text and policy of the alert each one started. With LoadAlertDetails
		/// each alert also gets its messages and their count.
		/// </summary>
		private static List<CalloutAlertInfo> GetCalloutAlertInfos(MMEADataContext context, int nInstanceId, QueryInstanceParameters getParams, int? groupId)
		{
			IQueryable<EmergencyCalloutAlert> alerts = context.GetTable<EmergencyCalloutAlert>().Where(a => a.EmergencyCalloutInstanceID == nInstanceId);

			if (groupId != null)
				alerts = alerts.Where(a => a.GroupID == groupId.Value);

			if (getParams.AlertStatusFilter != null)
			{
				// A callout alert holds its status as the lower-cased name.
				var statuses = getParams.AlertStatusFilter.Select(s => s.ToString().ToLower()).ToList();
				alerts = alerts.Where(a => statuses.Contains(a.AlertStatus));
			}

			var details = (from a in alerts
						   join d in context.AlertDetails on a.AlertID equals (int?)d.ID into alertDetails
						   from d in alertDetails.DefaultIfEmpty()
						   join t in context.MMTICKETs on a.AlertID equals (int?)t.ID into tickets
						   from t in tickets.DefaultIfEmpty()
						   orderby a.CreationTime, a.ID
						   select new { Alert = a, AlertingTimes = d.AlertingTimes, Message = d.AlertText, Severity = (byte?)d.Severity, PolicyId = d.PolicyID, DestinationContainerId = d.DestinationContainerID, AlertOptions = t.OPTIONS })
				.ToList()
				.Select(a => new CalloutAlertDetails
				{
					Alert = a.Alert,
					AlertingTimes = (EAAlertingTimes?)a.AlertingTimes,
					DestinationName = a.Alert.DestinationName,
					Message = a.Message,
					AcceptedBy = a.Alert.StatusChangeUserName,
					Severity = (AlertSeverities)(a.Severity ?? 0),
					PolicyId = a.PolicyId,
					DestinationContainerId = a.DestinationContainerId,
					AlertOptions = (AlertOptions?)a.AlertOptions
				});

			var calloutAlerts = new List<CalloutAlertInfo>();

			foreach (var detail in details)
			{
				var calloutAlert = new CalloutAlertInfo
				{
					Id = detail.Alert.ID,
					AlertId = detail.Alert.AlertID,
					DestinationId = detail.Alert.DestinationID,
					DestinationContainerId = detail.DestinationContainerId,
					DestinationName = detail.DestinationName,
					DestinationType = (AlertTypes)detail.Alert.DestinationType,
					AlertOptions = detail.AlertOptions ?? AlertOptions.None,
					Options = (CalloutAlertOptions)detail.Alert.Options,
					Status = EnumHelper.ParseToEnum(detail.Alert.AlertStatus, true, AlertStatus.None),
					Priority = detail.Alert.Priority,
					AcceptedByID = detail.Alert.StatusChangeUserID,
					AcceptedBy = detail.AcceptedBy,
					CreationTime = detail.Alert.CreationTime,
					AcceptedTime = detail.Alert.AcceptedTime,
					ClosingTime = detail.Alert.ClosingTime,
					Timeout = detail.Alert.Timeout,
					GroupId = detail.Alert.GroupID,
					TextId = detail.Alert.TextID,
					PolicyId = detail.PolicyId,
					Medium = detail.Alert.Medium,
					Message = detail.Message,
					Severity = detail.Severity,
					AlertingTimes = detail.AlertingTimes ?? EAAlertingTimes.Always
				};

				if (getParams.LoadAlertDetails && detail.Alert.AlertID != null)
				{
					calloutAlert.AlertMessages = GetCalloutAlertMessagesQuery(context, detail.Alert.AlertID.Value, null, getParams.MaxAlertMessages,
						getParams.LoadAlertMessageOutboundInfos, getParams.AlertMessageStatusFilter).ToList();
					calloutAlert.AlertMessageCount = GetCalloutAlertMessageCountQuery(context, detail.Alert.AlertID, getParams.AlertMessageStatusFilter);
				}

				calloutAlerts.Add(calloutAlert);
			}

			return calloutAlerts;
		}

		/// <summary>
		/// The messages of a callout alert in the order they were sent, optionally only those in
		/// the given states. With loadAlertOutboundMessageDetails the address and error of the
		/// outbound message are added.
		/// </summary>
		private static IQueryable<CalloutAlertMessageInfo> GetCalloutAlertMessagesQuery(MMEADataContext context, int alertID, int? skip, int? take, bool loadAlertOutboundMessageDetails, TicketMessageStatus[] msgStatusFilter)
		{
			IQueryable<MMTICKETMESSAGE> ticketMessages = context.MMTICKETMESSAGEs.Where(tm => tm.TICKETID == alertID);

			if (msgStatusFilter != null)
			{
				var statuses = msgStatusFilter.Cast<int>().ToList();
				ticketMessages = ticketMessages.Where(tm => statuses.Contains(tm.AlertNotificationDetail.Status.Value));
			}

			ticketMessages = ticketMessages.OrderBy(tm => tm.SENDINGTIME).ThenBy(tm => tm.ID);

			if (skip != null)
				ticketMessages = ticketMessages.Skip(skip.Value);

			if (take != null)
				ticketMessages = ticketMessages.Take(take.Value);

			// Without loadAlertOutboundMessageDetails no outbound message joins, so its columns
			// stay empty.
			return from tm in ticketMessages
				   join o in context.MMOUTBOUNDs.Where(o => loadAlertOutboundMessageDetails) on (int?)tm.MSGINDEX equals (int?)o.ID into outbound
				   from o in outbound.DefaultIfEmpty()
				   select new CalloutAlertMessageInfo
				   {
					   Id = tm.ID,
					   MessageIndex = tm.MSGINDEX,
					   DestinationId = tm.PROFID,
					   DestinationName = tm.PROFNAME,
					   DestinationRole = tm.PROFTYPE,
					   Status = (TicketMessageStatus)(tm.AlertNotificationDetail.Status ?? 0),
					   SendingTime = tm.SENDINGTIME,
					   ReplyTime = tm.REPLYTIME,
					   ReplyText = tm.REPLYTEXT,
					   SendingMedia = tm.SENDINGMEDIUM,
					   DestinationAddress = o.DESTINATION,
					   ErrorText = o.ERRORTEXT,
					   ErrorCode = o.ERRORCODE
				   };
		}
	}
}
