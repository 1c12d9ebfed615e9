/*
 * Builds the mobile alert models from ticket and alert records and writes a few alert changes
 * back. GetAlertBaseInfos runs one filtered query and maps each row to a summary AlertInfo.
 * GetAlertInfo assembles a detailed AlertInfo from the stored alert details, the ticket row and
 * its messages, a capped timeline, event parameters, recommended remote actions, attachments and
 * the set of actions the caller may take. Attachment paths come from the message XML through
 * GetAttachmentStrings and are resolved by GetAttachmentsByPaths. CreateAnnotation writes an
 * annotation and its timeline row, and UpdateAlert stamps an alert's LastModified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;

using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.DataAccess.Mobile.Annotation;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Common;
using Evtaria.Models.Events;
using Evtaria.Models.Mobile.Alerts;
using Evtaria.Models.Mobile.RemoteAction;
using Evtaria.Models.Mobile.RemoteAction.Enumerations;
using Evtaria.Models.Policies;
using Evtaria.Models.Profiles;
using Evtaria.Models.RemoteActions;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;

using AlertActions = Evtaria.Models.Mobile.Alerts.AlertActions;
using AlertStatus = Evtaria.Models.Mobile.Alerts.AlertStatus;
using BroadcastMessageStatus = Evtaria.Models.Mobile.Alerts.BroadcastMessageStatus;
using AlertTypes = Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes;
using EntityTypes = Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes;
using EventParameter = Evtaria.Models.Mobile.Alerts.EventParameter;
using RemoteActionRecommended = Evtaria.Models.Mobile.RemoteAction.RemoteActionRecommended;
using RemoteJobStatus = Evtaria.Models.Mobile.RemoteAction.Enumerations.RemoteJobStatus;
using TicketAlertStatus = Evtaria.Common.Definitions.EnterpriseAlert.AlertStatus;
using TicketMessageStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus;
using WorkflowActions = Evtaria.Common.Definitions.EnterpriseAlert.WorkflowActions;

namespace Evtaria.DataAccess.Mobile.Alerts;

public partial class AlertsDataManager : TicketDataManager
{
    /// <summary>
    /// Returns summary alerts, without details, for the given scope and user. They are filtered by
    /// search text, age and last-modified time, and sorted with the highest alert ID first.
    /// alertAge defaults to 7 when the caller does not pass it.
    /// </summary>
    public static List<AlertInfo> GetAlertBaseInfos(ScopeTypes scope, UserInfo userInfo,
        DateTimeOffset? dtLastModified = null, int? alertAge = 7, string? strSearchText = null)
    {
        return ExecuteNonTableLocking(context =>
        {
            // The caller's global-admin flag goes into the query parameters, and profile infos are
            // requested so that the destination, notifying and status-change entity columns are
            // filled for the mapping below.
            GetAlertsParameters queryParameters = new(scope, userInfo, userInfo.IsGlobalAdmin())
            {
                Scope = scope,
                Search = strSearchText,
                AlertAge = alertAge,
                LastModified = dtLastModified,
                LoadProfileInfos = true
            };

            var query = GetAlertInfoBase(context, queryParameters);
            // Sorting by ID descending here fixes the output order, because GetAlertInfoList keeps
            // the query's row order.
            query = query.OrderByDescending(q => q.ID);
            return GetAlertInfoList(context, query, userInfo);
        }, 180);
    }

    /// <summary>
    /// Turns the alert rows into mobile alerts without details, keeping the order of the query.
    /// </summary>
    private static List<AlertInfo> GetAlertInfoList(MMEADataContext context, IQueryable<AlertsQuery> query, UserInfo userInfo)
    {
        // ToList runs the query first, so the entity conversion and enum mapping in the Select
        // happen in memory on the loaded rows.
        return query.ToList().Select(a =>
        {
            // The notifying and status-change entities are built once so that their Id values can
            // also fill CurrentUserID and StatusChangeUserID. An empty Subject becomes null.
            // RemainingAcks is required minus given, so 3 required with 1 received gives 2.
            var currentlyNotifying = EntityConverter.ToMobileEntity(a.CurrentlyNotifyingType, a.CurrentlyNotifyingID, a.CurrentlyNotifyingEntityID, a.CurrentlyNotifyingName, a.CurrentlyNotifyingDisplayName);
            var statusChangeUser = EntityConverter.ToMobileEntity(a.StatusChangeType, a.StatusChangeID, a.StatusChangeEntityID, a.StatusChangeName, a.StatusChangeDisplayName);
            return new AlertInfo
            {
                Id = a.ID,
                ShortId = a.ShortID,
                Status = EnumHelper.ConvertEnum((int?)a.Status, AlertStatus.None),
                MessageStatus = TicketMessageStatusToAlertStatus(a.MessageStatus),
                Severity = EnumHelper.ConvertEnum((int?)a.Severity, AlertSeverity.UseFromEvent),
                Type = EnumHelper.ConvertEnum((int?)a.Type, AlertType.Unknown),
                Subject = a.Subject == "" ? null : a.Subject,
                Message = a.AlertText,
                CreatedDate = a.TimeStamp,
                TimeOut = a.TimeOut,
                Destination = EntityConverter.ToMobileEntity(a.DestinationType, a.DestinationID, a.DestinationEntityID, a.DestinationName, a.DestinationDisplayName),
                CurrentlyNotifying = currentlyNotifying,
                CurrentUserID = currentlyNotifying.Id,
                StatusChangeUser = statusChangeUser,
                StatusChangeUserID = statusChangeUser.Id,
                NextAlertDestinationUserID = a.NextDestinationID,
                EscalationDestinationIds = a.EscalationDestinationIds,
                RemainingAcks = a.AcknowledgementsRequired - a.Acknowledgements
            };
        }).ToList();
    }

    /// <summary>
    /// Maps a stored ticket message status to the mobile status. A null status, and any value other
    /// than Acknowledged, Closed or Escalated, gives None.
    /// </summary>
    public static AlertStatus TicketMessageStatusToAlertStatus(int? status)
    {
        if (!status.HasValue)
            return AlertStatus.None;

        // The int is cast without a range check, so an undefined number reaches the default arm
        // and gives None.
        var ticketStatus = (TicketMessageStatus)status.Value;
        return ticketStatus switch
        {
            TicketMessageStatus.Acknowledged => AlertStatus.Accepted,
            TicketMessageStatus.Closed => AlertStatus.Closed,
            TicketMessageStatus.Escalated => AlertStatus.Escalated,
            _ => AlertStatus.None
        };
    }

    #region Attachments
    /// <summary>
    /// Turns each path into an attachment and keeps the input order. A path that resolves to stored
    /// file content becomes a file attachment only when its MIME type is image, audio or PDF.
    /// Stored files of any other type are dropped. A path with no stored content becomes a URL
    /// attachment that carries the path itself. An empty array gives an empty list.
    /// </summary>
    public static List<Attachment> GetAttachmentsByPaths(string[] paths)
    {
        List<Attachment> atts = [];

        foreach (var addLocation in paths)
        {
            // Each path has its own try block, so a failing lookup drops and logs only that entry
            // and the loop continues with the next path.
            try
            {
                var fileContent = FileContentsDataManager.GetAttachment(addLocation);
                if (fileContent != null)
                {
                    var attType = GetAttachmentType(fileContent.MimeType);
                    if (attType != AttachmentType.Unknown)
                    {
                        atts.Add(new Attachment
                        {
                            Type = attType,
                            Id = fileContent.ID,
                            MimeType = fileContent.MimeType,
                            FileName = fileContent.Name
                        });
                    }
                }
                else
                {
                    // When no file content is found, the path string is passed through unchanged
                    // as the URL data.
                    atts.Add(new()
                    {
                        Type = AttachmentType.URL,
                        Data = addLocation
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Unable to create attachment. Exception: " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        return atts;
    }

    /// <summary>
    /// Maps a MIME type to an attachment category. Null or empty gives Unknown. Image, audio and
    /// PDF are tested in that order and the first match wins.
    /// </summary>
    public static AttachmentType GetAttachmentType(string? mimeType)
    {
        if (string.IsNullOrEmpty(mimeType))
            return AttachmentType.Unknown;

        if (FileTypeHelper.IsImageFile(mimeType))
        {
            return AttachmentType.Image;
        }
        if (FileTypeHelper.IsAudioFile(mimeType))
        {
            return AttachmentType.Audio;
        }
        if (FileTypeHelper.IsPdfFile(mimeType))
        {
            return AttachmentType.Pdf;
        }

        return AttachmentType.Unknown;
    }
    #endregion

    #region Alert Info
    /// <summary>
    /// Returns the full detail view of one alert for the caller, or null when no alert details are
    /// found for the ID under this scope and the caller's admin flag. The result combines the
    /// stored details, the ticket row, the latest timeline entries and the actions computed for
    /// this user.
    /// </summary>
    public static AlertInfo? GetAlertInfo(ScopeTypes scope, UserInfo userInfo, int id,
        DateTimeOffset? dtLastModified = null)
    {
        var alert = GetAlertDetails(userInfo, scope, userInfo.IsGlobalAdmin(), id, dtLastModified);
        if (alert == null) return null;

        if (alert.Details?.AlertDestinations != null)
        {
            // Destinations are walked in ascending Id order. The first one that has a destination
            // or a destination parent supplies both values, so later destinations never overwrite
            // them.
            foreach (var dest in alert.Details.AlertDestinations.OrderBy(d => d.Id))
            {
                if (dest.Destination != null || dest.DestinationParent != null)
                {
                    alert.Destination = dest.Destination;
                    alert.Details.DestinationParent = dest.DestinationParent;
                    break;
                }
            }
        }

        // When no destination row gave a destination, the details' parent destination is used,
        // which may still leave it null.
        if (alert.Destination == null && alert.Details != null)
        {
            alert.Destination = alert.Details.DestinationParent;
        }

        // The timeline holds at most MAX_TIMELINE_ITEMS rows, newest first, before SetAsRead and
        // unresolved rows are filtered out.
        var alertTimelineItems = GetAlertTimeline(alert);
        var status = EnumHelper.ConvertEnum((int?)alert.Status, AlertStatus.None);
        var alertType = EnumHelper.ConvertEnum((int?)alert.AlertType, AlertType.Unknown);
        // The profile of the newest response is passed to GetAlertActionsForUser as the
        // status-changing user. Close is allowed there when this profile equals the caller's ID.
        var recentAlertResponse = alert.Details?.Responses?.OrderByDescending(r => r.Timestamp).FirstOrDefault();
        var recentResponseProfileId = recentAlertResponse?.Profile?.ID;

        // The ticket is loaded together with its emergency callout alerts. It supplies the status,
        // type and destination for the action check and the fallback status-change user name.
        var dlo = new DataLoadOptions();
        dlo.LoadWith<MMTICKET>(c => c.EmergencyCalloutAlerts);
        var ticket = GetTicketById(alert.Id, dlo);

        var currentlyNotifyingMobileEntity = EntityConverter.ToMobileEntity(alert.CurrentlyNotifying);

        // LastModified uses the stored value when present, else the latest of creation,
        // acknowledgement and closing time from GetLastModified. DisplayOverdueAsClosed is true
        // when the DontDisplayInOverdueTable option bit is set.
        var alertInfo = new AlertInfo
        {
            Id = alert.Id,
            Status = status,
            Severity = EnumHelper.ConvertEnum((int?)alert.Severity, AlertSeverity.UseFromEvent),
            Subject = alert.Subject == "" ? null : alert.Subject,
            CreatedDate = alert.CreationTime,
            Message = alert.MessageText,
            LastModified = alert.LastModified ?? GetLastModified(alert.CreationTime, alert.AcknowledgedTime, alert.ClosingTime),
            Type = alertType,
            CurrentUserID = currentlyNotifyingMobileEntity?.Id,
            CurrentlyNotifying = currentlyNotifyingMobileEntity,
            ResponseTimeout = alert.ResponseTimeout,
            Details = new AlertDetailInfo
            {
                EventParameters = GetEventParameters(alert),
                Timeline = alertTimelineItems,
                RecommendedActions = GetRecommendedActionIds(alert),
                ConferenceGuid = alert.Details != null ? alert.Details.ConferenceGuid : default
            },
            DisplayOverdueAsClosed = (alert.Options & Evtaria.Common.Definitions.EnterpriseAlert.AlertOptions.DontDisplayInOverdueTable) != 0,
            RemainingAcks = alert.AcknowledgementsRequired - alert.Acknowledgements,
            AllowedActions = GetAlertActionsForUser(ticket, recentResponseProfileId, userInfo),
            Destination = EntityConverter.ToMobileEntity(alert.Destination),
            Workflow = (int)alert.Workflow,
            ShortId = alert.ShortId
        };
        // Attachment paths are read from the message XML, and GetAttachmentsByPaths resolves each
        // one to a file or URL attachment. A missing MsgData gives no attachments.
        alertInfo.Details.Attachments = GetAttachmentsByPaths(GetAttachmentStrings(alert.Details?.MsgData)).ToArray();
        // Only the PROFID of the next destination message is exposed. When there is no next
        // message, NextAlertDestinationUserID is left unset.
        MMTICKETMESSAGE? nextAlertDestination = GetNextAlertDestination(id, userInfo.Id, userInfo.EntityType);
        if (nextAlertDestination != null)
        {
            alertInfo.NextAlertDestinationUserID = nextAlertDestination.PROFID;
        }

        // The status-change user comes from the last destination row when any exist. Otherwise it
        // falls back to the user name stored on the ticket, which is looked up and turned into a
        // user entity.
        var alertDestination = alert.Details?.AlertDestinations?.LastOrDefault();
        if (alertDestination != null)
        {
            alertInfo.StatusChangeUser = EntityConverter.ToMobileEntity(alertDestination.StatusChangeUser);
            alertInfo.StatusChangeUserID = alertInfo.StatusChangeUser?.Id;
        }
        else
        {
            var statuschangeusername = ticket.STATUSCHANGEUSER;
            if (statuschangeusername != null)
            {
                // A stored name that no longer resolves to a user leaves both StatusChangeUser
                // fields unset.
                var statusChangeUserInfo = UserDataManager.GetUserInfoByName(statuschangeusername, false);
                if (statusChangeUserInfo != null)
                {
                    alertInfo.StatusChangeUserID = statusChangeUserInfo.Id;
                    alertInfo.StatusChangeUser = new()
                    {
                        Id = statusChangeUserInfo.Id,
                        Name = statusChangeUserInfo.Name,
                        DisplayName = statusChangeUserInfo.FullName,
                        IsDeleted = false,
                        Type = Models.Mobile.EntityTypes.User
                    };
                }
            }
        }

        // The escalation order is the distinct profile IDs of the ticket messages, sorted by
        // ORDER. For each profile only its first message in the returned sequence counts. For
        // example, messages (P5, order 2), (P3, order 1), (P5, order 4) give [3, 5].
        var escalationTicketMessages = GetTicketMessages(alert.Id
            );
        alertInfo.EscalationDestinationIds = escalationTicketMessages.Where(m => m.PROFID.HasValue)
            .GroupBy(m => m.PROFID)
            .Select(gr => gr.First())
            .OrderBy(m => m.ORDER)
            .Select(m => m.PROFID!.Value)
            .ToArray();

        // Only broadcast alert types get a per-recipient status list. For these types, the
        // caller's own MessageStatus is also taken from that list.
        if (alertInfo.Type is AlertType.Broadcast or AlertType.BroadcastSchedule)
        {
            if (alertInfo.Details != null)
            {
                List<BroadcastTarget> targets = [];
                // Messages are sorted newest first by LASTTIMESTAMP before grouping, so each
                // profile is represented by its most recent message. The group of messages without
                // a PROFID is skipped.
                foreach (var gr in escalationTicketMessages.OrderByDescending(msg => msg.LASTTIMESTAMP).GroupBy(msg => msg.PROFID).Select(group => group.First()))
                {
                    if (!gr.PROFID.HasValue)
                        continue;

                    BroadcastMessageStatus msgStatus;
                    switch (gr.MessageStatus)
                    {
                        case TicketMessageStatus.Acknowledged:
                            msgStatus = BroadcastMessageStatus.Acknowledged;
                            // When the message's PROFID equals the caller's ID and its PROFTYPE is
                            // 1, the recipient status is also copied to the caller's own
                            // MessageStatus. The same rule applies in the other two arms.
                            if (gr.PROFID == userInfo.Id && gr.PROFTYPE == 1)
                            {
                                alertInfo.MessageStatus = AlertStatus.Accepted;
                            }

                            break;
                        case TicketMessageStatus.Closed:
                            msgStatus = BroadcastMessageStatus.Closed;
                            if (gr.PROFID == userInfo.Id && gr.PROFTYPE == 1)
                            {
                                alertInfo.MessageStatus = AlertStatus.Closed;
                            }

                            break;
                        default:
                            msgStatus = BroadcastMessageStatus.Notified;
                            if (gr.PROFID == userInfo.Id && gr.PROFTYPE == 1)
                            {
                                alertInfo.MessageStatus = AlertStatus.None;
                            }

                            break;
                    }

                    targets.Add(new()
                    {
                        UserID = gr.PROFID!.Value,
                        Status = msgStatus
                    });
                }

                alertInfo.Details.BroadcastTargets = targets.ToArray();
            }
        }

        return alertInfo;
    }
    #endregion

    #region Alert Access Files
    /// <summary>
    /// Reads the attachment list from the message XML as one semicolon-separated value and drops
    /// empty items, so "a;;b" gives ["a", "b"]. A null message, a missing or empty value, or any
    /// exception, which is logged, gives an empty array.
    /// </summary>
    internal static string[] GetAttachmentStrings(CXMLMessage? xmlMessage)
    {
        try
        {
            if (xmlMessage != null)
            {
                string sAtts = xmlMessage.GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
                if (!string.IsNullOrEmpty(sAtts))
                {
                    return sAtts.Split(';').Where(astr => !string.IsNullOrEmpty(astr)).ToArray();
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return [];
    }
    #endregion

    #region Alert Timeline
    /// <summary>
    /// The most timeline rows GetAlertTimeline returns for one alert.
    /// </summary>
    private const int MAX_TIMELINE_ITEMS = 100;

    /// <summary>
    /// Get all Timeline items (including actions) for an alert
    /// </summary>
    public static List<AlertTimelineItem> GetAlertTimelineNonAlertActions(Alert alert)
    {
        // Unlike the private overload, this reads the alert's whole timeline with no row cap. Rows
        // are sorted newest first, with ties broken by descending ID. The query is enumerated
        // inside GetAlertTimeline while the context is still open.
        return ExecuteNonTableLocking(30, context => GetAlertTimeline(context, alert, context.AlertTimelines
            .Where(t => t.AlertID == alert.Id).OrderByDescending(t => t.Timestamp).ThenByDescending(t => t.ID)
            .Select(entity => new AlertTimelineItem
            {
                ID = entity.ID,
                AlertID = entity.AlertID,
                ReferenceID = entity.ReferenceID,
                ReferenceType = entity.ReferenceType == null ? null : (AlertTimelineItemType?)entity.ReferenceType,
                UserID = entity.EntityID,
                UserDisplayName = entity.Entity.DisplayName,
                UserName = entity.Entity.Name,
                Timestamp = entity.Timestamp,
            })));
    }

    /// <summary>
    /// Walks the timeline rows in query order and replaces some row types with richer items,
    /// reusing the open context for lookups. A continue in the switch skips the row entirely.
    /// SetAsRead rows, remote-action rows without a reference, and annotations that cannot be
    /// resolved are all left out of the result.
    /// </summary>
    internal static List<AlertTimelineItem> GetAlertTimeline(MMEADataContext context, Alert alert, IQueryable<AlertTimelineItem> timeline)
    {
        List<AlertTimelineItem> lst = [];

        foreach (var timelineItem in timeline)
        {
            switch (timelineItem.ReferenceType)
            {
                case AlertTimelineItemType.SetAsRead:
                    continue;
                case AlertTimelineItemType.RemoteAction:
                    {
                        // A remote-action row without a ReferenceID adds nothing, so it disappears
                        // from the result.
                        if (timelineItem.ReferenceID.HasValue)
                        {
                            var hist = ActionDataManager.GetJobFromHistory(timelineItem.ReferenceID.Value, true);

                            string? name = null;
                            int status = 0;

                            // The job history is preferred because it carries both the name and
                            // the job status. When no history exists, the action's basic record
                            // supplies only the name, and the status stays 0, which is converted
                            // to RemoteJobStatus.Inactive.
                            if (hist != null && hist.RemoteActionsHistory != null)
                            {
                                name = hist.RemoteActionsHistory.Name;
                                status = (int)hist.JobStatus;
                            }
                            else
                            {
                                var basic = ActionDataManager.GetActionBasicById(timelineItem.ReferenceID.Value);
                                if (basic != null)
                                    name = basic.Name;
                            }

                            lst.Add(Evtaria.Models.Mobile.RemoteAction.RemoteJobTimelineItem.FromAlertTimelineItem(
                                timelineItem, name, EnumHelper.ConvertEnum((int?)status, RemoteJobStatus.Inactive)));
                        }
                        break;
                    }
                // A workflow notification row gets its message from the matching alert response
                // when one exists. The response is matched by profile and by the action that
                // belongs to the step: Workflow3 uses AssignToDestination, Workflow2 uses
                // AssignToTeam and Workflow1 uses Notify. Without a response, the ticket message's
                // reply text is used.
                case AlertTimelineItemType.NotifiedOnWorkflow1:
                case AlertTimelineItemType.NotifiedOnWorkflow2:
                case AlertTimelineItemType.NotifiedOnWorkflow3:
                    {
                        string? message = null;
                        bool hasToolbar = false;
                        if (timelineItem.ReferenceID.HasValue)
                        {
                            // The ticket is looked up by the row's AlertID. If no ticket is found,
                            // the row is still added, with a null message and no toolbar.
                            var ticket = context.MMTICKETs.FirstOrDefault(t => t.ID == timelineItem.AlertID);
                            if (ticket != null)
                            {
                                MMTICKETMESSAGE? ticketMessage = context.MMTICKETMESSAGEs
                                    .FirstOrDefault(m => m.ID == timelineItem.ReferenceID.Value);
                                // The response is matched against the ticket message's PROFID when
                                // that message exists, and against the timeline row's user
                                // otherwise.
                                if (ticketMessage != null || timelineItem.UserID != null)
                                {
                                    var response = ticket.AlertResponses.Where(r =>
                                            r.ProfileID == (ticketMessage != null
                                                ? ticketMessage.PROFID
                                                : timelineItem.UserID))
                                        .FirstOrDefault(r => r.AlertAction == Convert.ToInt32(timelineItem.ReferenceType ==
                                                             AlertTimelineItemType.NotifiedOnWorkflow3
                                            ? Models.Alerts.AlertActions.AssignToDestination
                                            : timelineItem.ReferenceType == AlertTimelineItemType.NotifiedOnWorkflow2
                                                ? Models.Alerts.AlertActions.AssignToTeam
                                                : Models.Alerts.AlertActions.Notify));
                                    if (response != null)
                                    {
                                        message = response.ResponseText;
                                    }
                                    else if (ticketMessage != null)
                                    {
                                        message = ticketMessage.REPLYTEXT;
                                    }
                                }

                                if (ticket.TYPE == (int)AlertTypes.User ||
                                    ticket.TYPE == (int)AlertTypes.SkypeMeeting ||
                                    ticket.TYPE == (int)AlertTypes.SkypeMeetingBroadcast)
                                {
                                    // A toolbar is shown only on User or Skype ticket types
                                    // whose PRIORITY parses to the workflow action that belongs to
                                    // this step. Workflow2 pairs with AcknowledgeOnCallFlow, and
                                    // Workflow3 pairs with AcknowledgeOnFlowPlay. A PRIORITY that
                                    // cannot be parsed defaults to ClosedOnAllAcknowledge, which
                                    // never shows the toolbar.
                                    WorkflowActions preparedAction = EnumHelper.ParseToEnum(ticket.PRIORITY, WorkflowActions.ClosedOnAllAcknowledge);
                                    if (timelineItem.ReferenceType == AlertTimelineItemType.NotifiedOnWorkflow2 &&
                                            preparedAction == WorkflowActions.AcknowledgeOnCallFlow
                                        || timelineItem.ReferenceType == AlertTimelineItemType.NotifiedOnWorkflow3 &&
                                            preparedAction == WorkflowActions.AcknowledgeOnFlowPlay)
                                        hasToolbar = true;
                                }
                            }
                        }

                        // Notification rows are added even without a ReferenceID. In that case the
                        // message is null and hasToolbar stays false.
                        lst.Add(AlertActionTimelineItem.FromAlertTimelineItem(timelineItem,
                            message, null, hasToolbar));
                        break;
                    }
                case AlertTimelineItemType.Closed:
                    {
                        // A Closed row carries the alert's status-change reason as its text and
                        // always shows the toolbar.
                        lst.Add(AlertActionTimelineItem.FromAlertTimelineItem(timelineItem, alert.Details?.StatusChangeReason, null, true));
                        break;
                    }
                case AlertTimelineItemType.Annotation:
                    {
                        // An annotation row is dropped when it has no reference or the annotation
                        // record no longer exists.
                        if (!timelineItem.ReferenceID.HasValue)
                            continue;

                        var annotation = AnnotationDataManager.GetAnnotationById(timelineItem.ReferenceID.Value);
                        if (annotation == null)
                            continue;

                        var alertAction = AlertActionTimelineItem.FromAlertTimelineItem(timelineItem,
                            annotation.ResponseText, null);

                        // Only the ID, MIME type and content length of each annotation file are
                        // projected. The size becomes UploadedSize on the timeline attachment.
                        var files = FileContentsDataManager.GetFilesByReference(context, FileContentTypes.AttachmentAnnotation, timelineItem.ReferenceID.Value)
                            .Select(f => new
                            {
                                f.ID,
                                f.MimeType,
                                Size = f.ContentBinary.Length
                            });

                        // ToArray materializes the files here, while the context passed in is
                        // still in use.
                        alertAction.TimelineAttachments = files.Select(f => new TimelineAttachment
                        {
                            FileId = f.ID,
                            MimeType = f.MimeType,
                            UploadedSize = f.Size
                        }).ToArray();

                        lst.Add(alertAction);
                        break;
                    }
                default:
                    // Every other row type is returned as the plain projected item, unchanged.
                    lst.Add(timelineItem);
                    break;
            }
        }
        return lst;
    }

    /// <summary>
    /// Same projection as GetAlertTimelineNonAlertActions, but Take runs after the sort, so only
    /// the 100 most recent rows are read. Filtering in the walk can leave fewer than 100 items.
    /// </summary>
    internal static AlertTimelineItem[] GetAlertTimeline(Alert alert) =>
        ExecuteNonTableLocking(30,
            context => GetAlertTimeline(context, alert, context.AlertTimelines.Where(t => t.AlertID == alert.Id)
                    .OrderByDescending(t => t.Timestamp).ThenByDescending(t => t.ID)
                    .Take(MAX_TIMELINE_ITEMS)
                    .Select(entity => new AlertTimelineItem
                    {
                        ID = entity.ID,
                        AlertID = entity.AlertID,
                        ReferenceID = entity.ReferenceID,
                        ReferenceType = entity.ReferenceType == null ? null : (AlertTimelineItemType?)entity.ReferenceType,
                        UserID = entity.EntityID,
                        UserDisplayName = entity.Entity.DisplayName,
                        UserName = entity.Entity.Name,
                        Timestamp = entity.Timestamp,
                    })).ToArray());


    /// <summary>
    /// Stores a user's annotation on an alert and returns the matching timeline item. The user's
    /// Entity row is created when missing. The annotation is saved first, because its generated ID
    /// is needed for the file names and the timeline reference. Then an empty file record is
    /// created for each image, and the timeline row is inserted with a second SubmitChanges.
    /// </summary>
    public static AlertActionTimelineItem CreateAnnotation(int alertId, UserInfo userInfo,
        AlertActionContent content, DateTime timeStamp)
    {
        using MMEADataContext context = GetDataContext();
        // The user is matched by entity type User and user ID. A new Entity is queued with the
        // annotation, so both are inserted by the first SubmitChanges and entity.ID is set before
        // the timeline row uses it.
        var entity = context.Entities.FirstOrDefault(e => e.EntityType == (int)EntityTypes.User && e.EntityID == userInfo.Id);
        if (entity == null)
        {
            entity = new()
            {
                EntityType = (int)EntityTypes.User,
                EntityID = userInfo.Id,
                Deleted = false,
                Name = userInfo.Name,
                DisplayName = userInfo.FullName
            };
            context.Entities.InsertOnSubmit(entity);
        }

        AlertAnnotation annotationEntity = new()
        {
            AlertId = alertId,
            CreationDate = timeStamp,
            Entity = entity,
            ResponseText = content.ResponseText
        };
        context.AlertAnnotations.InsertOnSubmit(annotationEntity);
        // After this submit, annotationEntity.ID holds the generated key used below.
        context.SubmitChanges();

        List<TimelineAttachment> atts = [];
        if (content.Images != null && content.Images.Length > 0)
        {
            for (int i = 0; i < content.Images.Length; i++)
            {
                var image = content.Images[i];
                // Each image gets an empty file record named from the annotation ID and its index,
                // so image 1 of annotation 42 is named "annotation42_1". An image whose record is
                // not created gets no attachment entry.
                int? fileid = FileContentsDataManager.CreateEmptyFileContent(context, FileContentTypes.AttachmentAnnotation,
                    annotationEntity.ID, image.MimeType, image.Size,
                    "annotation" + annotationEntity.ID + "_" + i);
                if (fileid.HasValue)
                {
                    // Each returned attachment pairs the new file ID with the image's GUID from
                    // the request.
                    atts.Add(new()
                    {
                        FileId = fileid.Value,
                        GUID = image.GUID
                    });
                }
            }
        }

        AlertActionTimelineItem tl = new()
        {
            AlertID = alertId,
            ReferenceID = annotationEntity.ID,
            ReferenceType = AlertTimelineItemType.Annotation,
            Timestamp = timeStamp,
            UserDisplayName = userInfo.FullName,
            UserID = userInfo.Id,
            UserName = userInfo.Name,
            ResponseText = content.ResponseText,
            TimelineAttachments = atts.ToArray()
        };

        context.AlertTimelines.InsertOnSubmit(new(){ AlertID = alertId,
                ReferenceID = annotationEntity.ID, ReferenceType = (int)AlertTimelineItemType.Annotation,
                Timestamp = timeStamp, EntityID = entity.ID });

        // The second submit stores the timeline row. The returned item is built from the inputs,
        // not read back from the database.
        context.SubmitChanges();

        return tl;
    }

    #endregion

    #region Event Parameters

    /// <summary>
    /// Builds the displayed event parameters of the originating event. It returns null when the
    /// alert, its details or the event is missing, or when the event has no parameters. When no
    /// applied policy with an event provider exists, it returns an empty array. If an exception is
    /// logged, the parameters gathered up to that point are returned.
    /// </summary>
    private static EventParameter[]? GetEventParameters(Alert alert)
    {
        List<EventParameter> parameters = [];

        try
        {
            if (alert == null || alert.Details == null || alert.Details.OriginatingEvent == null)
                return null;

            var allEventParameters = GetEventParameters(alert.Details.OriginatingEvent.ParameterCollection);
            if (allEventParameters == null || allEventParameters.Count() == 0)
                return null;

            if (alert.Details.AppliedPolicy != null && alert.Details.AppliedPolicy.EventProviderId != null)
            {
                var displayParameters = EventProviderDataManager.GetDisplayedEventParameters(alert.Details.AppliedPolicy.Id,
                    alert.Details.AppliedPolicy.EventProviderId.Value,
                    alert.Details.AppliedPolicy.EventTypeId);
                if (displayParameters != null && displayParameters.Count > 0)
                {
                    foreach (var display in displayParameters)
                    {
                        if (display.DisplayOptions == EventParameterDisplayedOptions.HideParameter)
                            continue;
                        // Display entries are matched to event parameters by name, ignoring case.
                        // Hidden entries, and event parameters with no display entry, are left
                        // out.
                        EventParameter? parm = allEventParameters.FirstOrDefault(p => string.Equals(p.Name, display.ParameterName, StringComparison.OrdinalIgnoreCase));
                        if (parm != null)
                        {
                            parm.Order = display.OrderIndex;
                            parameters.Add(parm);
                        }
                    }
                    // OrderBy is stable, so entries with equal OrderIndex keep the order of the
                    // display list.
                    parameters = [.. parameters.OrderBy(p => p.Order)];
                }
                else
                {
                    // Without a display configuration, every event parameter is shown, sorted by
                    // name.
                    parameters = [.. allEventParameters.OrderBy(p => p.Name)];
                }

                var providerParms = EventProviderDataManager.GetEventParameters(alert.Details.AppliedPolicy.EventProviderId.Value);
                foreach (var parm in parameters)
                {
                    // Names are matched exactly here. A matching provider parameter replaces the
                    // shown name with its display name.
                    var providerParm = providerParms.FirstOrDefault(p => p.Name == parm.Name);
                    if (providerParm != null)
                    {
                        parm.Name = providerParm.DisplayName;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }

        return [.. parameters];
    }

    /// <summary>
    /// Copies the XML event parameters into mobile parameters. String is the fallback type, and a
    /// null collection gives an empty list.
    /// </summary>
    private static List<EventParameter> GetEventParameters(XmlEventParameterCollection parameters)
    {
        List<EventParameter> lst = [];
        if (parameters != null)
        {
            foreach (var p in (List<XmlEventParameter>)parameters)
            {
                lst.Add(new()
                {
                    Name = p.Name,
                    Value = p.Value,
                    Type = EnumHelper.ConvertEnum((int?)p.Type, EventParameterType.String)
                });
            }
        }

        return lst;
    }
    #endregion

    #region Remote Actions
    /// <summary>
    /// Lists the recommended remote actions of the alert with their order. HasParamMapping is true
    /// when the action has non-empty mapping text. A null alert, or a null result from the lookup,
    /// gives null.
    /// </summary>
    private static RemoteActionRecommended[]? GetRecommendedActionIds(Alert alert)
    {
        if (alert == null) return null;
        var raitems = ActionDataManager.GetRecommendedRemoteActionsForAlert(alert.Id);
        return raitems?.Select(r => new RemoteActionRecommended
        {
            ID = r.ActionID,
            Order = r.OrderIndex,
            HasParamMapping = !string.IsNullOrEmpty(r.ParameterMapping)
        }).ToArray();
    }

    /// <summary>
    /// returns a Key Value List of the Action Parameter IDs and their resolved 
    /// values for a specific Recommended Action on a specific Alert.
    /// </summary>
    /// <param name="nAlertID">The ID of the Alert</param>
    /// <param name="nRAID">The ID of the RecommendedAction</param>
    /// <returns>A List of type ParameterResolved</returns>
    public static ParameterResolved[] GetResolvedRAParameters(int nAlertID, int nRAID)
    {
        // A recommended action that is not found throws KeyNotFoundException. Without parameter
        // mapping text, an empty array is returned and the ticket is never read.
        var recommendedActionItem = ActionDataManager.GetRecommendedRemoteAction(nAlertID, nRAID);
        if (recommendedActionItem == null)
            throw new KeyNotFoundException(
                $"No Recommended Remote Action with Action ID={nRAID} for Alert with ID={nAlertID} found.");
        List<ParameterResolved> paramlist = [];
        if (string.IsNullOrEmpty(recommendedActionItem.ParameterMapping))
        {
            return paramlist.ToArray();
        }
        else
        {
            var ticket = GetTicketById(nAlertID);
            if (ticket == null)
                throw new KeyNotFoundException($"No Alert with ID={nAlertID} found.");
            // The ticket's message XML is transformed with the action's mapping XSL, and the
            // resulting command parameters supply the values.
            var msgData = new CXMLMessage(ticket.MSGDATA);
            var trans = XslTransformer.CreateFromXsl(recommendedActionItem.ParameterMapping);
            var parameters = trans.TransformXml(msgData).GetCommandParameters(false);
            foreach (string sParam in parameters.Keys)
            {
                int nParam = -1;
                // Only keys that parse as integers become resolved parameters. For example, keys
                // "12" and "name" give a single entry with ID 12.
                if (int.TryParse(sParam, out nParam))
                {
                    ParameterResolved pr = new() { ID = nParam, Value = parameters[sParam] };
                    paramlist.Add(pr);
                }
            }
            return paramlist.ToArray();
        }
    }
    #endregion

    #region Alert Actions
    /// <summary>
    /// Returns the latest of the creation, acknowledgement and closing times, skipping null values.
    /// For example, created 10:00, acknowledged 10:05 and never closed gives 10:05.
    /// </summary>
    private static DateTime GetLastModified(DateTime dtCreated, DateTime? dtAcked, DateTime? dtClosed)
    {
        var lastMofified = dtCreated;
        if (dtAcked.HasValue)
        {
            var dt = dtAcked.Value;
            if (dt > lastMofified)
            {
                lastMofified = dt;
            }
        }
        if (dtClosed.HasValue)
        {
            var dt = dtClosed.Value;
            if (dt > lastMofified)
            {
                lastMofified = dt;
            }
        }
        return lastMofified;
    }

    /// <summary>
    /// Computes which actions the caller may take on a ticket. Each action is gated on three
    /// things: the scope of the first matching permission, the caller's relation to the
    /// destination, and the ticket status. The result is a flag set, with None when no action
    /// applies.
    /// </summary>
    private static AlertActions GetAlertActionsForUser(MMTICKET ticket,
        int? statusChangedUserId, UserInfo userInfo, List<PermissionInfo>? userPermissions = null)
    {
        // The status is parsed from the ticket's STATUS text, falling back to None, and the type
        // is converted from TYPE, falling back to Unknown.
        var status = EnumHelper.ParseToEnum(ticket.STATUS, true, TicketAlertStatus.None);
        var type = EnumHelper.ConvertEnum(ticket.TYPE, AlertType.Unknown);
        var destinationId = ticket.DESTINATIONID;
        AlertActions actions = AlertActions.None;

        // Permissions are loaded for the user only when the caller did not pass them in.
        userPermissions ??= RoleDataManager.GetUserPermissions(userInfo);
        // A ticket with no destination, an unknown type, or no available permissions gets no
        // actions.
        if (!destinationId.HasValue || type == AlertType.Unknown || userPermissions == null)
        {
            return actions;
        }

        // An alert counts as personal only when it is of type User and its destination is this
        // user. A personal alert is treated as having edit or ownership rights, so the team checks
        // are skipped for it.
        bool isPersonalAlert = type == AlertType.User && destinationId.Value == userInfo.Id;
        bool isAlertGroupMember = false;
        bool hasEditOrOwnershipRights = isPersonalAlert;
        if (!isPersonalAlert)
        {
            // Team membership is only looked up for the team-style alert types. For any other
            // non-personal alert, isAlertGroupMember stays false, which leaves only the
            // Tenant and System scopes able to grant actions.
            if (type == AlertType.Escalation || type == AlertType.Broadcast ||
                type == AlertType.SkypeMeeting || type == AlertType.SkypeMeetingBroadcast)
            {
                bool isMember = ServiceTeamDataManager.IsTeamMember(destinationId.Value, userInfo.Id);
                bool isTeamManager = ServiceTeamDataManager.IsTeamManager(destinationId.Value,
                    userInfo.Id);
                bool isOwner = OwnershipDataManager.ExistsOwnership(EntityTypes.Team, destinationId.Value,
                    EntityTypes.User, userInfo.Id);
                isAlertGroupMember = isMember || isTeamManager || isOwner;
            }
        }

        // Only the first permission entry of each kind is looked at, so its scope alone decides
        // the grant.
        var permissionAcknowledge = userPermissions.FirstOrDefault(p => p.Permission == PermissionTypes.AcknowledgeAlert);
        if (permissionAcknowledge != null)
        {
            // Acknowledge is never granted through the Tenant or System scopes. Only a Team
            // scope with membership, or an Owner scope on a personal alert, can allow it. It
            // is offered only while the alert is None or Open.
            if (permissionAcknowledge.ScopeType == ScopeTypes.Team && (isAlertGroupMember || hasEditOrOwnershipRights) ||
                (permissionAcknowledge.ScopeType == ScopeTypes.Owner && isPersonalAlert))
            {
                if (status == TicketAlertStatus.None || status == TicketAlertStatus.Open)
                {
                    actions |= AlertActions.AckDecline;
                }
            }
        }

        var permissionClose = userPermissions.FirstOrDefault(p => p.Permission == PermissionTypes.CloseOtherAlerts);
        // Close is offered only once the alert has been acknowledged. It is allowed on a personal
        // alert, or when this user made the last response. Without either of those, the user needs
        // Close permission in a Tenant or System scope, or in a Team scope while being a
        // group member. This is the negated form of "not the responder and no sufficient Close
        // scope".
        if (status == TicketAlertStatus.Accepted)
        {
            // Example: a caller who is not the last responder, with Close permission only in Team
            // scope and not a group member, is refused. With Tenant scope the same caller is
            // allowed. The last responder is allowed even with no Close permission.
            if (isPersonalAlert ||
                !((statusChangedUserId != userInfo.Id) &&
                (permissionClose == null || (permissionClose.ScopeType != ScopeTypes.Team || !isAlertGroupMember) &&
                permissionClose.ScopeType != ScopeTypes.Tenant &&
                permissionClose.ScopeType != ScopeTypes.System)))
            {
                actions |= AlertActions.Close;
            }
        }

        var permissionEscalate = userPermissions.FirstOrDefault(p => p.Permission == PermissionTypes.EscalateAlert);
        if (permissionEscalate != null)
        {
            // Escalate uses the common scope rule: Tenant or System scope, Team scope with
            // membership or a personal alert, or Owner scope on a personal alert. It is offered
            // while the status is None, Open or Accepted.
            if (permissionEscalate.ScopeType == ScopeTypes.Tenant ||
                permissionEscalate.ScopeType == ScopeTypes.System ||
                (permissionEscalate.ScopeType == ScopeTypes.Team && (isAlertGroupMember || hasEditOrOwnershipRights) ||
                permissionEscalate.ScopeType == ScopeTypes.Owner && isPersonalAlert))
            {
                if (status == TicketAlertStatus.None || status == TicketAlertStatus.Open || status == TicketAlertStatus.Accepted)
                {
                    actions |= AlertActions.Escalate;
                }
            }
        }

        var permissionSetAsRead = userPermissions.FirstOrDefault(p => p.Permission == PermissionTypes.SetAlertAsRead);
        if (permissionSetAsRead != null)
        {
            if (permissionSetAsRead.ScopeType == ScopeTypes.Tenant ||
                permissionSetAsRead.ScopeType == ScopeTypes.System ||
                (permissionSetAsRead.ScopeType == ScopeTypes.Team && (isAlertGroupMember || hasEditOrOwnershipRights) ||
                permissionSetAsRead.ScopeType == ScopeTypes.Owner && isPersonalAlert))
            {
                // SetAsRead is the opposite of Acknowledge here: it is offered only after the
                // alert has left the None and Open states.
                if (status != TicketAlertStatus.None && status != TicketAlertStatus.Open)
                {
                    actions |= AlertActions.SetAsRead;
                }
            }
        }

        var permissionReply = userPermissions.FirstOrDefault(p => p.Permission == PermissionTypes.ReplyToAlert);
        if (permissionReply != null)
        {
            if (permissionReply.ScopeType == ScopeTypes.Tenant ||
                permissionReply.ScopeType == ScopeTypes.System ||
                (permissionReply.ScopeType == ScopeTypes.Team && (isAlertGroupMember || hasEditOrOwnershipRights) ||
                permissionReply.ScopeType == ScopeTypes.Owner && isPersonalAlert))
            {
                // Reply is withheld in every open or escalating state: None, Open, Accepted,
                // NotAccepted and Unanswered. In practice this leaves it for states such as Closed.
                if (status != TicketAlertStatus.None && status != TicketAlertStatus.Open &&
                    status != TicketAlertStatus.Accepted && status != TicketAlertStatus.NotAccepted &&
                    status != TicketAlertStatus.Unanswered)
                {
                    actions |= AlertActions.Reply;
                }
            }
        }

        var forwardPermission = userPermissions.FirstOrDefault(p => p.Permission == PermissionTypes.ForwardAlert);
        if (forwardPermission != null)
        {
            // Forward uses the same scope rule as Escalate but has no status condition, so it is
            // offered in every status.
            if (forwardPermission.ScopeType == ScopeTypes.Tenant ||
                forwardPermission.ScopeType == ScopeTypes.System ||
                (forwardPermission.ScopeType == ScopeTypes.Team && (isAlertGroupMember || hasEditOrOwnershipRights) ||
                forwardPermission.ScopeType == ScopeTypes.Owner && isPersonalAlert))
            {
                actions |= AlertActions.Forward;
            }
        }

        return actions;
    }

    /// <summary>
    /// Sets an alert's LastModified, defaulting to the current UTC time. An unknown ID changes
    /// nothing, and SingleOrDefault throws if more than one row has the ID.
    /// </summary>
    public static void UpdateAlert(int alertId, DateTime? lastmodified = null)
    {
        if (!lastmodified.HasValue)
            lastmodified = DateTime.UtcNow;

        using var context = GetDataContext();
        var alert = context.AlertDetails.SingleOrDefault(t => t.ID == alertId);
        if (alert != null)
        {
            alert.LastModified = lastmodified;
        }

        // The submit runs even when no alert was found, in which case there are no changes to
        // write.
        context.SubmitChanges();
    }
    #endregion
}
