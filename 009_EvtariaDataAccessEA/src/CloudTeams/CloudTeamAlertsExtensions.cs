/*
 * Converts between the database cloud team alert row and the CloudTeamAlertInfo model, in both
 * directions. Reading builds the model from the row: the stored status is parsed into the alert
 * status enum, and the linked destination detail is converted as well. Writing goes through
 * Update, and ToCloudTeamAlert runs that same Update on a fresh row, so both write paths copy the
 * same fields.
 */
using DatabaseCloudTeamAlert=Evtaria.DataAccess.EA.Database.CloudTeamAlert;
using Evtaria.Models;
using Evtaria.Models.CloudTeams;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.Common.Conversion;

namespace Evtaria.DataAccess.EA.CloudTeams
{
    /// <summary>
    /// Extension methods for basic data manger operation
    /// </summary>
    public static class CloudTeamAlertsExtensions
    {
        /// <summary>
        /// Translate to CloudTeamAlertInfo
        /// </summary>
        public static CloudTeamAlertInfo ToCloudTeamAlertInfo(this DatabaseCloudTeamAlert alert, Database.Entity responseEntity)
        {
            // Status goes through EnumHelper.ParseToEnum with the enum's default as the second
            // argument. The destination detail is converted with two null arguments, and
            // responseEntity is used only in that call.
            return new CloudTeamAlertInfo()
            {
                Id = alert.ID,
                TeamId = alert.TeamID,
                AlertId = alert.AlertID,
                AlertDestinationId = alert.AlertDestinationID,
                Status = EnumHelper.ParseToEnum<Common.Definitions.EnterpriseAlert.AlertStatus>(alert.Status, default(Common.Definitions.EnterpriseAlert.AlertStatus)),
                ExternalId = alert.ExternalID,
                ExternalStatus = alert.ExternalStatus,
                LastUpdate = alert.LastUpdate,
                Options = alert.Options,
                AlertDestinationDetails = alert.AlertDestinationDetail.ToAlertDestinationDetails(null, null, responseEntity)
            };
        }

        /// <summary>
        /// Translate to Database.CloudTeamAlert
        /// </summary>
        public static DatabaseCloudTeamAlert ToCloudTeamAlert(this CloudTeamAlertInfo alertInfo)
        {
            DatabaseCloudTeamAlert alert = new DatabaseCloudTeamAlert();
            // ID is never set here, so the new row keeps whatever ID it was constructed with.
            alert.Update(alertInfo);
            return alert;
        }

        /// <summary>
        /// Updates EF entity
        /// </summary>
        public static void Update(this DatabaseCloudTeamAlert alert, CloudTeamAlertInfo alertInfo)
        {
            // ID and AlertDestinationDetail are left untouched, so an existing row keeps its key
            // and its destination link.
            alert.TeamID = alertInfo.TeamId;
            alert.AlertID = alertInfo.AlertId;
            alert.AlertDestinationID = alertInfo.AlertDestinationId;
            // The enum is stored as its integer value, the reverse of the parse in
            // ToCloudTeamAlertInfo.
            alert.Status = (int)alertInfo.Status;
            alert.ExternalID = alertInfo.ExternalId;
            alert.ExternalStatus = alertInfo.ExternalStatus;
            alert.LastUpdate = alertInfo.LastUpdate;
            alert.Options = alertInfo.Options;
        }

    }

}
