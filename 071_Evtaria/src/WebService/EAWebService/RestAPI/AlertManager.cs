/*
 * Builds the REST view of a single alert. The alert is read from TicketDataManager along with its
 * general, event and response details. The IDs of every user-type entity it references are
 * gathered, and those users are loaded in one batch from UserDataManager. The alert's annotations
 * are loaded separately as responses with their own batch of users, and both lists are handed to
 * ToAlertInfo to form the result.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.Alerts;
using Evtaria.Models.Profiles;
using Evtaria.WebService.EAWebService.RestAPI.Models;
using Evtaria.WebService.EAWebService.RestAPI.Models.Alerts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.WebService.EAWebService.RestAPI
{
    /// <summary>
    /// Manage alert status at data level.
    /// </summary>
    public static class AlertManager
    {
        /// <summary>
        /// Returns whether the <see cref="Evtaria.Models.Alerts.Alert"/> with id exist.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>Whether the <see cref="Evtaria.Models.Alerts.Alert"/> with id exist.</returns>
        public static bool AlertExists(int id)
        {
            return TicketDataManager.AlertExists(id);
        }

        /// <summary>
        /// Returns the information of an <see cref="Evtaria.Models.Alerts.Alert"/> with id.
        /// </summary>
        /// <param name="id">The id of the alert.</param>
        /// <param name="moduleServiceId">The module service id for token encoding of the delivery link.</param>
        /// <returns>The information of the <see cref="Evtaria.Models.Alerts.Alert"/>.</returns>
        /// <exception cref="System.ArgumentNullException">If id is zero or negative.</exception>
        public static AlertInfo GetAlertInfo(int id, int moduleServiceId)
        {
            // Zero or negative ids throw before any data access is attempted.
            if (id <= 0)
            {
                throw new ArgumentNullException("id", "id must be positive.");
            }
            // One load requests general, event and response details together, because LoadUsers
            // later reads Details, its ForwardedBy and SourceUser, and its Responses from this
            // alert.
            var loadWith = AlertsLoadWith.GeneralDetails | AlertsLoadWith.EventDetails | AlertsLoadWith.AlertResponses;
            // The module service id is passed to the load as an entity filter of type
            // ModuleService.
            var entityFilter = new EntityFilter() { Id = moduleServiceId, Type = EntityTypes.ModuleService };
            var alert = TicketDataManager.GetAlert(id, loadWith, entityFilter);
            // An unknown id yields null rather than an exception, so callers must check the
            // result.
            if (alert == null)
            {
                return null;
            }
            var users = LoadUsers(alert);
            var responses = LoadAlertAnnotations(alert.Id);
            return alert.ToAlertInfo(users, responses);
        }

        private static List<Evtaria.WebService.EAWebService.RestAPI.Models.User> LoadUsers(Alert alert)
        {
            // Duplicates are not removed. If the destination and the acknowledger are both user 7,
            // the array passed to the batch load holds 7 twice.
            var userIds = new List<int>();
            userIds.AddUserIdFromEntity(alert.Destination);
            userIds.AddUserIdFromEntity(alert.AcknowledgedBy);
            // When Details is null, a null entity is passed on, and AddUserIdFromEntity ignores
            // it.
            userIds.AddUserIdFromEntity(alert.Details?.ForwardedBy);
            userIds.AddUserIdFromEntity(alert.Details?.SourceUser);
            if (alert.Details?.Responses != null)
            {
                var responses = alert.Details.Responses;
                foreach (var response in responses)
                {
                    userIds.AddUserIdFromEntity(response.Profile);
                }
            }
            return LoadUsers(userIds.ToArray());
        }

        private static void AddUserIdFromEntity(this List<int> userIds, Evtaria.Models.Entity entity)
        {
            // Only entities that have an ID and are of type User are added, so entities of other
            // types, such as teams, contribute nothing.
            if (entity == null || !entity.ID.HasValue || entity.Type != EntityTypes.User)
            {
                return;
            }
            userIds.Add(entity.ID.Value);
        }

        private static User GetUser(string name)
        {
            if(string.IsNullOrEmpty(name))
            {
                return null;
            }
            var user = LoadUser(name);
            if(user == null)
            {
                // An unknown user name becomes a placeholder User with ID 0, and the name is used
                // as both user name and display name.
                user = new User();
                user.UserName = name;
                user.DisplayName = name;
                user.ID = 0;
            }
            return user;
        }

        private static User GetUser(Evtaria.Models.Entity entity)
        {
            if(entity == null)
            {
                return null;
            }
            // Lookup by ID is tried first. If it finds no user, the entity is converted to a User
            // on its own.
            return LoadUser(entity.ID) ?? entity.ToUser();
        }

        private static User LoadUser(int? id)
        {
            // A null or non-positive id returns null without querying.
            if (!id.HasValue || id.Value <= 0)
            {
                return null;
            }            
            return UserDataManager.GetUserInfo(id.Value, true).ToUser();
        }

        private static User LoadUser(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return null;
            }
            return UserDataManager.GetUserInfo(userName, true).ToUser();
        }

        private static List<User> LoadUsers(int[] ids)
        {            
            // A null or empty array returns an empty list, so no query is made when the alert
            // references no users.
            if (ids == null || !ids.Any())
            {
                return new List<User>();
            }
            return UserDataManager.GetUserInfos(ids, null, true).Select(u => u.ToUser()).ToList();
        }

        private static Team LoadTeam(int id)
        {            
            var team = ServiceTeamDataManager.GetServiceTeam(id);
            if (team != null)
            {
                // Only the ID and the service team name are copied. A team that is not found gives
                // null.
                return new Team() { ID = team.ID, Name = team.ServiceTeamName };
            }
            return null;
        }

        private static List<AlertResponse> LoadAlertAnnotations(int alertId)
        {
            // The first pass collects the user IDs of annotations that have a user with an ID, so
            // that all their users can be loaded in one batch.
            var usedIDs = TicketDataManager.GetAnnotationInfos(alertId).Where(a => a.UserEntity?.ID.HasValue == true).Select(a => a.UserEntity.ID.Value);
            var users = LoadUsers(usedIDs.ToArray());

            // Annotations are read again here, and each response's user is matched by ID against
            // the batch-loaded list.
            return TicketDataManager.GetAnnotationInfos(alertId).Select(a => new AlertResponse()
            {
                Id = a.Id,
                Timestamp = a.CreationDate,
                Message = a.Message,
                User = users.GetUser(a.UserEntity?.ID),
            }).ToList();
        }
    }
}
