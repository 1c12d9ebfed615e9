using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Profiles;
using Evtaria.WebService.EAWebService.RestAPI.Models.Alerts;

namespace Evtaria.WebService.EAWebService.RestAPI.Models
{
    /// <summary>
    /// Turns the data layer's alerts, users and entities into the REST API's models.
    /// </summary>
    internal static class ModelExtensions
    {
        public static User ToUser(this UserInfo userInfo)
        {
            if (userInfo == null)
            {
                return null;
            }
            return new User() { ID = userInfo.Id, UserName = userInfo.Name, DisplayName = userInfo.FullName };
        }

        public static User ToUser(this Evtaria.Models.Entity entity)
        {
            if (entity == null)
            {
                return null;
            }
            return new User() { ID = entity.ID ?? 0, UserName = entity.Name, DisplayName = entity.DisplayName };
        }

        /// <summary>
        /// The loaded user of that id, or null.
        /// </summary>
        public static User GetUser(this List<User> users, int? id)
        {
            return id.HasValue ? users.FirstOrDefault(u => u.ID == id.Value) : null;
        }

        public static AlertInfo ToAlertInfo(this Evtaria.Models.Alerts.Alert alert, List<User> users, List<AlertResponse> responses)
        {
            var info = new AlertInfo()
            {
                ID = alert.Id,
                Subject = alert.Subject,
                Text = alert.MessageText,
                Status = (AlertStatusCodes)alert.Status,
                Severity = (Severities)alert.Severity,
                CreationTime = alert.CreationTime,
                AcknowledgedTime = alert.AcknowledgedTime,
                ClosingTime = alert.ClosingTime,
                AcknowledgedBy = users.GetUser(alert.AcknowledgedBy?.ID),
                ForwardedBy = users.GetUser(alert.Details?.ForwardedBy?.ID),
                SourceUser = users.GetUser(alert.Details?.SourceUser?.ID),
                Parameters = alert.Details?.OriginatingEvent?.Parameters,
                Responses = responses
            };
            switch (alert.Destination?.Type)
            {
                case EntityTypes.User:
                    info.DestinationType = DestinationTypes.User;
                    info.DestinationUser = users.GetUser(alert.Destination.ID) ?? alert.Destination.ToUser();
                    break;
                case EntityTypes.Team:
                    info.DestinationType = DestinationTypes.Team;
                    info.DestinationTeam = new Team() { ID = alert.Destination.ID ?? 0, Name = alert.Destination.Name };
                    break;
            }
            return info;
        }
    }
}
