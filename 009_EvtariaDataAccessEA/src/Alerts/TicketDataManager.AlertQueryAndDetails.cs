using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Profiles;
using Evtaria.Xml;
using ModelEntity = Evtaria.Models.Entity;

namespace Evtaria.DataAccess.EA.Alerts
{
    /// <summary>
    /// The alert query layer: the scoped and filtered alert rows (AlertsQuery), their projection
    /// into Alert models and the loading of an alert's details.
    /// </summary>
    public partial class TicketDataManager : BaseDataManager
    {
        /// <summary>
        /// The data context that the instance queries of this manager share.
        /// </summary>
        private readonly MMEADataContext context = GetDataContext();

        /// <summary>
        /// Keeps the alerts whose destination belongs to a tenant of the given entity. A
        /// destination in no tenant (a public row with a null TenantID) is kept for every tenant.
        /// </summary>
        private static IQueryable<AlertDetail> FilterQueryByTenants(MMEADataContext context, int entityId, EntityTypes entityType, IQueryable<AlertDetail> query)
        {
            var tenantIds = context.TenantEntities.Where(te => te.EntityType == (int)entityType && te.EntityID == entityId).Select(te => te.TenantID);

            return query.Where(a => context.Entities.Any(e => e.ID == a.DestinationEntityID &&
                context.TenantEntities.Any(te => te.EntityType == e.EntityType && te.EntityID == e.EntityID && (te.TenantID == null || tenantIds.Contains(te.TenantID)))));
        }

        /// <summary>
        /// The alerts of the parameters' scope, narrowed by view status, severity, entity,
        /// minimum ID, modification time and search text, with the names of the destination,
        /// the status-change user and the currently notified user joined in.
        /// </summary>
        protected internal static IQueryable<AlertsQuery> GetAlertInfoBase(MMEADataContext context, GetAlertsParameters parameters)
        {
            IQueryable<AlertDetail> alerts = GetAlertsQuery(context, parameters.User, parameters.Scope, parameters.IsGlobalAdmin);

            // None asks for no view filter; AllVisible leaves out the internal find-me/follow-me
            // alerts only.
            if (parameters.Status != null && parameters.Status.Value != AlertStatusViews.None)
            {
                byte nViewStatus = (byte)parameters.Status.Value;
                if (parameters.Status.Value == AlertStatusViews.AllVisible)
                    alerts = alerts.Where(a => a.ViewStatus != (byte)AlertStatusViews.InternalFF);
                else
                    alerts = alerts.Where(a => a.ViewStatus == nViewStatus);
            }

            if (parameters.Severity != null)
            {
                byte nSeverity = (byte)parameters.Severity.Value;
                alerts = alerts.Where(a => a.Severity == nSeverity);
            }

            // An entity filter keeps the alerts that come from the entity or are addressed to it.
            if (parameters.EntityFilter != null)
            {
                int nFilterType = (int)parameters.EntityFilter.Type;
                int nFilterId = parameters.EntityFilter.Id;
                alerts = alerts.Where(a => (a.SourceType == nFilterType && a.SourceID == nFilterId) ||
                    context.Entities.Any(e => e.ID == a.DestinationEntityID && e.EntityType == nFilterType && e.EntityID == nFilterId));
            }

            if (parameters.MinimumAlertID != null)
            {
                int nMinimumAlertId = parameters.MinimumAlertID.Value;
                alerts = alerts.Where(a => a.ID >= nMinimumAlertId);
            }

            // Only alerts changed after the given time; an alert never changed counts from its
            // creation.
            if (parameters.LastModified != null)
            {
                DateTime dtLastModified = parameters.LastModified.Value.UtcDateTime;
                alerts = alerts.Where(a => (a.LastModified ?? a.TimeStamp) > dtLastModified);
            }

            IQueryable<AlertsQuery> query =
                from a in alerts
                join d in context.Entities on a.DestinationEntityID equals (int?)d.ID into destinations
                from d in destinations.DefaultIfEmpty()
                join s in context.Entities on a.StatusChangeUserEntityID equals (int?)s.ID into statusChangers
                from s in statusChangers.DefaultIfEmpty()
                join n in context.Entities on a.LastNotifiedUserEntityID equals (int?)n.ID into notified
                from n in notified.DefaultIfEmpty()
                join t in context.MMTICKETs on a.ID equals t.ID into tickets
                from t in tickets.DefaultIfEmpty()
                select new AlertsQuery
                {
                    ID = a.ID,
                    ShortID = a.ShortID,
                    ViewStatus = a.ViewStatus,
                    Type = a.Type,
                    Severity = a.Severity,
                    Status = a.Status,
                    DestinationID = a.DestinationID,
                    DestinationType = (int?)d.EntityType,
                    DestinationName = d.Name,
                    DestinationDisplayName = d.DisplayName,
                    TimeOut = t.TICKETTIMEOUT,
                    StatusChangeID = (int?)s.EntityID,
                    StatusChangeType = (int?)s.EntityType,
                    StatusChangeName = s.Name,
                    StatusChangeDisplayName = s.DisplayName,
                    CurrentlyNotifyingID = (int?)n.EntityID,
                    CurrentlyNotifyingType = (int?)n.EntityType,
                    CurrentlyNotifyingName = n.Name,
                    CurrentlyNotifyingDisplayName = n.DisplayName,
                    Tags = a.Tags,
                    Subject = a.Subject,
                    AlertText = a.AlertText,
                    TimeStamp = a.TimeStamp,
                    AlertingTimes = a.AlertingTimes,
                    Options = t.OPTIONS,
                    PolicyID = a.PolicyID,
                    AcknowledgementsRequired = a.AcknowledgementsRequired,
                    Acknowledgements = a.Acknowledgements,
                    DeliveriesRequired = a.DeliveriesRequired,
                    Deliveries = a.Deliveries,
                    DestinationEntityID = a.DestinationEntityID,
                    StatusChangeEntityID = a.StatusChangeUserEntityID,
                    CurrentlyNotifyingEntityID = a.LastNotifiedUserEntityID
                };

            if (!string.IsNullOrEmpty(parameters.Search))
                query = SetAlertQueryForSearch(query, context, parameters.Search);

            return query;
        }

        /// <summary>
        /// Projects the alert rows into Alert models, keeping their order; the models are built
        /// as the rows are read. The user being notified now is filled in only with
        /// bCurrentlyNotifying, as the alert lists show it.
        /// </summary>
        private static IEnumerable<Alert> GetAlertQueryDetails(MMEADataContext context, IQueryable<AlertsQuery> query, bool bCurrentlyNotifying)
        {
            var rows = from q in query
                       join a in context.AlertDetails on q.ID equals a.ID
                       join t in context.MMTICKETs on q.ID equals t.ID into tickets
                       from t in tickets.DefaultIfEmpty()
                       select new { Query = q, a.LastModified, a.WorkflowType, AcceptedTime = t.ACCEPTEDTIME, ClosingTime = t.CLOSINGTIME };

            return rows.AsEnumerable().Select(r => new Alert
            {
                Id = r.Query.ID,
                ShortId = r.Query.ShortID,
                UniqueId = r.Query.ID,
                AlertType = (AlertTypes)r.Query.Type,
                Destination = ToEntity(r.Query.DestinationID, r.Query.DestinationType ?? (int)ModelEntity.AlertTypeToEntityType((AlertTypes)r.Query.Type), r.Query.DestinationName, r.Query.DestinationDisplayName),
                AcknowledgedBy = ToEntity(r.Query.StatusChangeID, r.Query.StatusChangeType, r.Query.StatusChangeName, r.Query.StatusChangeDisplayName),
                CurrentlyNotifying = bCurrentlyNotifying ? ToEntity(r.Query.CurrentlyNotifyingID, r.Query.CurrentlyNotifyingType, r.Query.CurrentlyNotifyingName, r.Query.CurrentlyNotifyingDisplayName) : null,
                CreationTime = r.Query.TimeStamp,
                AcknowledgedTime = r.AcceptedTime,
                ClosingTime = r.ClosingTime,
                LastModified = r.LastModified,
                ResponseTimeout = r.Query.TimeOut,
                Status = (AlertStatus)r.Query.Status,
                Severity = (AlertSeverities)r.Query.Severity,
                Workflow = EnumHelper.ConvertEnum(r.WorkflowType, WorkflowActions.ManualAck),
                Options = (AlertOptions)(r.Query.Options ?? 0),
                Tags = r.Query.Tags,
                Subject = r.Query.Subject,
                MessageText = r.Query.AlertText,
                AcknowledgementsRequired = r.Query.AcknowledgementsRequired,
                Acknowledgements = r.Query.Acknowledgements,
                DeliveriesRequired = r.Query.DeliveriesRequired,
                Deliveries = r.Query.Deliveries
            });
        }

        private static List<Alert> GetAlertList(MMEADataContext context, IQueryable<AlertsQuery> query, bool bCurrentlyNotifying)
        {
            return GetAlertQueryDetails(context, query, bCurrentlyNotifying).ToList();
        }

        /// <summary>
        /// An entity model for an alert's projection; none without an ID.
        /// </summary>
        private static ModelEntity ToEntity(int? nId, int? nType, string strName, string strDisplayName)
        {
            if (nId == null)
                return null;

            return new ModelEntity
            {
                ID = nId,
                Type = (EntityTypes)(nType ?? 0),
                Name = strName ?? nId.ToString(),
                DisplayName = strDisplayName
            };
        }

        /// <summary>
        /// The ticket's message data, originating event, status-change reason, channel and
        /// destination team; with a user, whether the user manages the destination team.
        /// </summary>
        internal static void LoadAlertDetails_General(MMEADataContext context, Alert alert, AlertDetails details, UserInfo userInfo)
        {
            var general = (from a in context.AlertDetails
                           join t in context.MMTICKETs on a.ID equals t.ID
                           join dd in context.GetTable<AlertDestinationDetail>() on a.AlertDestinationID equals dd.ID into destinations
                           from dd in destinations.DefaultIfEmpty()
                           where a.ID == alert.Id
                           select new { Alert = a, Ticket = t, Medium = dd.Medium }).FirstOrDefault();
            if (general == null)
                return;

            details.MsgData = new CXMLMessage(general.Ticket.MSGDATA);
            details.OriginatingEventId = general.Ticket.EVENTID;
            details.StatusChangeReason = general.Ticket.STATUSCHANGEREASON;
            details.AlertingTimes = (Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes?)general.Alert.AlertingTimes;
            details.AlertDestinationID = general.Alert.AlertDestinationID;
            details.StatusChangeUserEntityID = general.Alert.StatusChangeUserEntityID;
            details.Media = general.Medium;
            details.NotificationChannel = MediaType.MediaTypesFromString(general.Medium);

            int? nContainerId = general.Alert.DestinationContainerID;
            if (nContainerId != null)
            {
                details.DestinationParent = context.Entities.Where(e => e.EntityType == (int)EntityTypes.Team && e.EntityID == nContainerId.Value)
                    .FirstOrDefault().ToEntityInfo();
            }

            if (userInfo != null && alert.IsTeamAlert && general.Alert.DestinationID != null)
            {
                int nTeamId = general.Alert.DestinationID.Value;
                details.IsManagerOfDestinationTeam = context.MMESCALATIONs.Any(m => m.TeamID == nTeamId && m.ProfileID == userInfo.Id && m.ADMINLEVEL == 1);
            }
        }

        /// <summary>
        /// The alert's notifications grouped by destination, each group with its responses.
        /// </summary>
        internal static void LoadAlertDetails_UserNotifications(MMEADataContext context, Alert alert, AlertDetails details)
        {
            var messages = (from m in context.MMTICKETMESSAGEs
                            join n in context.AlertNotificationDetails on m.ID equals n.ID into notifications
                            from n in notifications.DefaultIfEmpty()
                            where m.TICKETID == alert.Id
                            orderby m.ORDER, m.ID
                            select new { Message = m, Status = n.Status, MessageStatus = n.MessageStatus }).ToList();

            LoadAlertDetails_Responses(context, alert, details);

            details.Notifications = new List<AlertNotification>();
            details.UserNotifications = new List<AlertUserNotification>();

            foreach (var group in messages.GroupBy(m => m.Message.ALERTDESTID))
            {
                var first = group.First().Message;
                var userNotification = new AlertUserNotification
                {
                    AlertDestinationId = group.Key,
                    Destination = first.PROFID == null ? null : new ModelEntity
                    {
                        ID = first.PROFID,
                        Type = (EntityTypes)(first.PROFTYPE ?? (int)EntityTypes.User),
                        Name = first.PROFNAME
                    },
                    Notifications = new List<AlertNotification>(),
                    Responses = details.Responses.Where(r => r.AlertDestinationId == group.Key).ToList()
                };

                foreach (var item in group)
                {
                    var notification = new AlertNotification
                    {
                        Id = item.Message.ID,
                        MsgIndex = item.Message.MSGINDEX,
                        AlertDestinationId = item.Message.ALERTDESTID,
                        SendingTime = item.Message.SENDINGTIME,
                        LastTimeStamp = item.Message.LASTTIMESTAMP ?? item.Message.SENDINGTIME,
                        SendingMedium = MediaType.MediaTypesFromString(item.Message.SENDINGMEDIUM),
                        Channel = item.Message.SENDINGMEDIUM,
                        AlertMessageStatus = (TicketMessageStatus)(item.Status ?? 0),
                        MessageStatus = (MessageStatuses?)item.MessageStatus,
                        Order = item.Message.ORDER,
                        Iteration = item.Message.ITERATIONCOUNT,
                        ParentUserNotification = userNotification
                    };
                    userNotification.Notifications.Add(notification);
                    details.Notifications.Add(notification);
                }

                foreach (var response in userNotification.Responses)
                    response.ParentUserNotification = userNotification;

                details.UserNotifications.Add(userNotification);
            }

            // The notifications and responses in one list, in time order.
            details.NotificationsAndResponses = details.Notifications.Select(n => new { Time = n.SendingTime, Item = (object)n })
                .Concat(details.Responses.Select(r => new { Time = r.Timestamp, Item = (object)r }))
                .OrderBy(x => x.Time).Select(x => x.Item).ToList();
        }

        /// <summary>
        /// The responses to the alert, oldest first.
        /// </summary>
        internal static void LoadAlertDetails_Responses(MMEADataContext context, Alert alert, AlertDetails details)
        {
            details.Responses = (from r in context.AlertResponses
                                 join e in context.Entities on r.EntityID equals (int?)e.ID into entities
                                 from e in entities.DefaultIfEmpty()
                                 where r.AlertID == alert.Id
                                 orderby r.Timestamp, r.ID
                                 select new { Response = r, Entity = e }).ToList()
                .Select(r => new AlertUserResponse
                {
                    Id = r.Response.ID,
                    AlertDestinationId = r.Response.AlertDestinationID,
                    Type = (AlertResponseTypes)r.Response.Type,
                    Profile = r.Entity.ToEntityInfo() ?? (r.Response.ProfileID == null ? null : new ModelEntity
                    {
                        ID = r.Response.ProfileID,
                        Type = EntityTypes.User,
                        Name = r.Response.ProfileName
                    }),
                    MediaType = MediaType.MediaTypesFromString(r.Response.MediaType),
                    Channel = r.Response.MediaType,
                    Timestamp = r.Response.Timestamp,
                    Action = (AlertActions)r.Response.AlertAction,
                    ActionStatus = (AlertActionStatuses)r.Response.AlertActionStatus,
                    ResponseText = r.Response.ResponseText,
                    ResponseXml = new CXMLMessage(r.Response.MsgData),
                    ResultingAlertId = r.Response.ResultAlertId,
                    Options = (AlertResponseOptions)r.Response.Options
                }).ToList();
        }

        /// <summary>
        /// The alert's destinations, in the order they were alerted.
        /// </summary>
        internal static void LoadAlertDetails_AlertDestinations(MMEADataContext context, Alert alert, AlertDetails details, UserInfo userInfo)
        {
            details.AlertDestinations = (from dd in context.GetTable<AlertDestinationDetail>()
                                         join d in context.Entities on dd.DestinationEntityID equals (int?)d.ID into destinations
                                         from d in destinations.DefaultIfEmpty()
                                         join c in context.Entities on new { Type = (int?)EntityTypes.Team, ID = dd.DestinationContainerID } equals new { Type = (int?)c.EntityType, ID = (int?)c.EntityID } into containers
                                         from c in containers.DefaultIfEmpty()
                                         join s in context.Entities on dd.StatusChangeUserEntityID equals (int?)s.ID into statusChangers
                                         from s in statusChangers.DefaultIfEmpty()
                                         where dd.AlertID == alert.Id
                                         orderby dd.ID
                                         select new { Detail = dd, Destination = d, Container = c, StatusChangeUser = s }).ToList()
                .Select(d => d.Detail.ToAlertDestinationDetails(d.Destination, d.Container, d.StatusChangeUser)).ToList();
        }

        /// <summary>
        /// One row per tag of the policies in the policy scope, and view status of the alerts in
        /// the alert scope that those policies raised, with the number of such alerts.
        /// </summary>
        private static IQueryable<AlertTagInfoItem> GetAlertTagInfosQuery(MMEADataContext context, UserInfo userInfo, ScopeTypes scopeAlerts, ScopeTypes scopePolicies, bool isGSA)
        {
            var policies = PolicyDataManager.GetPoliciesQuery(context, userInfo.Id, scopePolicies, isGSA);

            return from a in GetAlertsQuery(context, userInfo, scopeAlerts, isGSA)
                   join pt in context.PolicyTags on a.PolicyID equals (int?)pt.PolicyID
                   join tag in context.Tags on pt.TagID equals tag.ID
                   where policies.Any(p => p.ID == pt.PolicyID)
                   group a by new { tag.ID, tag.Name, a.ViewStatus } into g
                   select new AlertTagInfoItem
                   {
                       Id = g.Key.ID,
                       Tag = g.Key.Name,
                       ViewStatus = g.Key.ViewStatus,
                       Count = g.Count()
                   };
        }
    }
}
