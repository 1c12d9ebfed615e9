/*
 * Maps alert rows from the database layer onto the alert model types. Annotations are copied field
 * by field. Destination details are assembled from the row plus three entities the caller
 * supplies: destination, destination container and status-change user. Stored codes and strings
 * are turned into enums and media types through helpers that take a default value. When an entity
 * converts to null, a minimal placeholder entity is built from the ID stored on the row.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Alerts;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.Models;
using AlertDestinationDetails = Evtaria.Models.Alerts.AlertDestinationDetails;
using Entity = Evtaria.DataAccess.EA.Database.Entity;

namespace Evtaria.DataAccess.EA.Alerts
{
    public static class AlertExtensions
    {

        /// <summary>
        /// UserEntity stays null when no entity is linked, and a null Options value becomes 0.
        /// </summary>
        public static AlertAnnotationInfo ToAlertAnnotationInfo(this AlertAnnotation annotation)
        {
            return new AlertAnnotationInfo
                       {
                           Id = annotation.ID,
                           AlertId = annotation.AlertId,
                           CreationDate = annotation.CreationDate,
                           Message = annotation.ResponseText,
                           UserEntity = annotation.Entity == null ? null : annotation.Entity.ToEntityInfo(),
                           Options = annotation.Options ?? 0
                       };
        }

        /// <summary>
        /// The related entities come in as arguments rather than being read from the row, so the
        /// caller decides which rows are loaded.
        /// </summary>
        public static AlertDestinationDetails ToAlertDestinationDetails(this AlertDestinationDetail destDetails, Entity destination, Entity destContainer, Entity statusChangeUser)
        {
            // A null row gives a null result, so callers can pass a failed lookup straight
            // through.
            if (destDetails == null)
            {
                return null;
            }
            // When the destination entity converts to null but DestinationID is set, a placeholder
            // is used: its type comes from the alert type, and its name and display name are the
            // ID's text (ID 42 gives "42"). The container placeholder is always typed Team.
            // StatusChangeUser has no placeholder. The enum fields pass their fallback as the
            // second argument: Open, None, Low and ManualAck. Medium is used twice, parsed into
            // NotificationChannel and kept as raw text in Media. Acknowledgement and delivery
            // counts are copied unchanged.
            return new AlertDestinationDetails()
                           {
                               Id = destDetails.ID,
                               AlertId = destDetails.AlertID,
                               MsgData = new CXMLMessage(destDetails.MsgData),
                               AlertType =
                                   EnumHelper.ConvertEnum(destDetails.Type,
                                                          AlertTypes.Unknown),
                               Destination =
                                   destination.ToEntityInfo() ??
                                    (destDetails.DestinationID == null
                                        ? null
                                        : new Models.Entity()
                                              {
                                                  Type = Models.Entity.AlertTypeToEntityType(EnumHelper.ConvertEnum(destDetails.Type, AlertTypes.Unknown)),
                                                  ID = destDetails.DestinationID,
                                                  Name = destDetails.DestinationID.ToString(),
                                                  DisplayName = destDetails.DestinationID.ToString()
                                              }),
                               DestinationParent =
                                   destContainer.ToEntityInfo() ??
                                    (destDetails.DestinationContainerID == null
                                        ? null
                                        : new Models.Entity()
                                              {
                                                  Type = EntityTypes.Team,
                                                  ID = destDetails.DestinationContainerID,
                                                  Name = destDetails.DestinationContainerID.ToString(),
                                                  DisplayName = destDetails.DestinationContainerID.ToString()
                                              }),
                               StatusChangeUser = statusChangeUser.ToEntityInfo(),
                               CreationTime = destDetails.TimeStamp,
                               LastModified = destDetails.LastModified,
                               Status =
                                   EnumHelper.ConvertEnum(destDetails.Status,
                                                          AlertStatus.Open),
                               ViewStatus =
                                   EnumHelper.ConvertEnum(
                                       destDetails.ViewStatus, AlertStatusViews.None),
                               StatusChangeReason = destDetails.StatusDescription,
                               Severity =
                                   EnumHelper.ConvertEnum(
                                       destDetails.Severity, AlertSeverities.Low),
                               Workflow =
                                   EnumHelper.ConvertEnum(
                                       destDetails.WorkflowType, WorkflowActions.ManualAck),
                               NotificationChannel =
                                   MediaType.MediaTypesFromString(destDetails.Medium),
                               Media = destDetails.Medium,
                               AlertingTimes =
                                   EnumHelper.ParseToEnum<EAAlertingTimes>(
                                       destDetails.AlertingTimes, EAAlertingTimes.Always),
                               Options =
                                   EnumHelper.ParseToEnum<AlertOptions>(
                                       destDetails.AlertOptions, AlertOptions.None),
                               AcknowledgementsRequired =
                                   destDetails.AcknowledgementsRequired,
                               Acknowledgements = destDetails.Acknowledgements,
                               DeliveriesRequired = destDetails.DeliveriesRequired,
                               Deliveries = destDetails.Deliveries,
                               ConferenceID = destDetails.ConferenceID
                           };
        }
    }
}
