/*
 * Starts and joins conferences by queuing hidden alert-creating messages with the VTS media type.
 * InitializeConference creates a new GUID as the external id and sends a team broadcast that calls
 * the originator at their number and reaches each listed user, then returns that id.
 * JoinConference sends a single-user alert for the originator that carries the same id as its
 * external id and the join-conference option. Both messages use "." as subject and text, low
 * severity, and a two-minute acknowledgement timeout.
 */
using System;
using Evtaria.Common.Definitions;
using Evtaria.Common.EnterpriseAlert;
using Evtaria.Models.Profiles;
using Evtaria.WebService.EAClientAPI.Models.Messages;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;

namespace Evtaria.WebService.EAClientAPI.Conference
{
    public static class ConferenceManager
    {
        /// <summary>
        /// The returned GUID string is the only link between this broadcast and later
        /// JoinConference calls, so callers must keep it.
        /// </summary>
        public static string InitializeConference(UserInfo originator, int[] userIds, string originatorNumber)
        {
            string strExternalId = Guid.NewGuid().ToString();

            // Team recipients in a broadcast that creates a conference, with one acknowledgement, let the
            // conference open as soon as one person answers while others can still join.
            AlertCreatingMessageInfo alertCreatingMessageInfo = new AlertCreatingMessageInfo
            {
                OriginatorModuleAddress = CXMLMessage.CreateModuleAddress("mmeaclientapi", "EAClientAPI"),
                AlertStatusChangeNotifyService = CXMLMessage.CreateModuleAddress("mmvoipmodule", "VOIPModule"),
                AlertStatusChangeNotifyServiceOn = EASendAlertEventsOn.AlertStatusChange,
                OriginatorAddress = originatorNumber,
                OriginatorID = originator.Id,
                Originator = originator.Name,
                RecipientType = EADestinationTypes.Team,
                MediaType = new MediaType(MediaType.MediaTypes.VTS, "FF"),
                TeamProcedure = EATeamProcedures.Broadcast,
                BroadcastOptions = EABroadcastOptions.CreateConference,
                BroadcastMinAcknowledgements = 1,
                ConferenceOptions = EAConferenceOptions.NoConferenceOptions,
                CreateHiddenAlert = true,
                Severity = EAAlertSeverities.Low,
                Subject = ".",
                AlertText = ".",
                ExternalID = strExternalId,
                UserAckTimeout = TimeSpan.FromMinutes(2),
            };
            // The originator goes first with an explicit address and media type so they are
            // reached at originatorNumber; the other users are added by id alone.
            alertCreatingMessageInfo.Recipients.Add(new XmlRecipient(originator.Id, originatorNumber, MediaType.MediaTypesToString(MediaType.MediaTypes.VTS)));
            // An empty array leaves the originator as the only recipient; duplicate ids are added
            // as given.
            foreach (int recipientId in userIds)
            {
                alertCreatingMessageInfo.Recipients.Add(new XmlRecipient(EADestinationTypes.User, recipientId));
            }

            // Status changes of this alert are reported to the VOIP module named as notify service
            // above, not back to this module.
            QueueManager.SendMessage(alertCreatingMessageInfo.CreateAlertCreatingMessage());
            return strExternalId;
        }

        /// <summary>
        /// Reuses the conference id as ExternalID so this alert can be matched to the broadcast;
        /// the originator is both the caller and the single recipient.
        /// </summary>
        public static void JoinConference(string strConferenceID, UserInfo originator, string originatorNumber)
        {
            var alertCreatingMessageInfo = new AlertCreatingMessageInfo
            {
                OriginatorModuleAddress = CXMLMessage.CreateModuleAddress("mmeaclientapi", "EAClientAPI"),
                OriginatorAddress = originatorNumber,
                OriginatorID = originator.Id,
                Originator = originator.Name,
                RecipientType = EADestinationTypes.User,
                Recipient = originator.Name,
                RecipientID = originator.Id,
                MediaType = new MediaType(MediaType.MediaTypes.VTS, "FF"),
                AlertOptions = EAAlertOptions.JoinConference,
                ConferenceOptions = EAConferenceOptions.NoConferenceOptions,
                CreateHiddenAlert = true,
                Severity = EAAlertSeverities.Low,
                Subject = ".",
                AlertText = ".",
                ExternalID = strConferenceID,
                UserAckTimeout = TimeSpan.FromMinutes(2),
                Recipients =
                                {
                                    new XmlRecipient(originator.Id, originatorNumber,
                                                     MediaType.MediaTypesToString(MediaType.MediaTypes.VTS)),
                                },
            }.CreateAlertCreatingMessage();
            alertCreatingMessageInfo.GetXml();
            QueueManager.SendMessage(alertCreatingMessageInfo);
        }
    }
}
