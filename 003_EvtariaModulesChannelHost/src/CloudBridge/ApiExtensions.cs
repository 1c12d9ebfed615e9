/*
 * Extension methods that translate between the host's own remote-action, job, user and status
 * models and the cloud API's request and result models, and render an ApiResult as readable text.
 * Outbound, an action definition is packed into a create-or-update request: its status is mapped
 * and its parameters are converted. Inbound, an API job becomes a new local job record in the
 * Ready state, and its parameters are matched by name against the action definition. Job statuses
 * then flow back out through GetApiStatus. The class holds no state, and only the clock reads vary
 * between calls.
 */
using Evtaria.Common.Conversion;
using Evtaria.Models.CloudTeams;
using Evtaria.Models.RemoteActions;
using Evtaria.Net.Jalrolio;
using Evtaria.Net.Jalrolio.Events;
using Evtaria.Net.Jalrolio.Models.Results;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Base;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Definitions;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs;
using Evtaria.Net.Jalrolio.Models.V2.Users;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;

using ApiRemoteJobStatus = Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs.RemoteJobStatus;
using RemoteJobStatus = Evtaria.Models.RemoteActions.RemoteJobStatus;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    public static class ApiExtensions
    {
        /// <summary>
        /// Extracts UserInfo from a Team UserDetails object
        /// </summary>
        /// <param name="userDetails"></param>
        /// <returns></returns>
        public static CloudUserInfo ToCloudUserInfo(this UserDetails userDetails)
        {
            // When Name is null or whitespace, the mail address is used as the display name.
            // LastUpdate is stamped at conversion time, so each call yields a fresh timestamp.
            return new CloudUserInfo()
            {
                ExternalId = userDetails.Id,
                Email = userDetails.Mail,
                Name = string.IsNullOrWhiteSpace(userDetails.Name) ? userDetails.Mail : userDetails.Name,
                LastUpdate = DateTime.UtcNow,
                Options = 0
            };
        }



        /// <summary>
        /// Answers a string describing the ApiResult
        /// </summary>
        /// <param name="apiResult"></param>
        /// <returns></returns>
        public static string AsText(this ApiResult apiResult)
        {
            // A canceled result returns at once, without the status code or any error text.
            if (apiResult.IsCanceled)
                return "Operation canceled";

            string httpText;
            // The string comparison tells named status values apart from ones with no enum member,
            // whose ToString is just the digits. For example, 404 gives "NotFound (404)", while an
            // unnamed 499 falls to the else branch and gives "Http 499 Error".
            var httpStatusCode = EnumHelper.TryParseToEnum<HttpStatusCode>(apiResult.HttpStatusCode);
            if (httpStatusCode != null && httpStatusCode.ToString() != apiResult.HttpStatusCode.ToString())
                httpText = $"{httpStatusCode} ({apiResult.HttpStatusCode})";
            else // Unexpected http status code
                httpText = $"Http {apiResult.HttpStatusCode} " + (apiResult.IsSuccessful ? "OK" : "Error");

            string text = httpText;

            // The error code is appended in parentheses only when there is an error message, so a
            // code with no message is never shown.
            if (!string.IsNullOrEmpty(apiResult.ErrorMessage))
                text += ": " + apiResult.ErrorMessage + $" ({apiResult.ErrorCode})";

            // Details are added whether or not a message was present, giving at most the form
            // "status: message (code) Details: details".
            if (!string.IsNullOrEmpty(apiResult.ErrorDetails))
                text += " Details: " + apiResult.ErrorDetails;

            return text;
        }

        /// <summary>
        /// Adds an EventParameterInfo with the given name and value to the list
        /// </summary>
        /// <param name="eventParameters"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void AddParameter(this List<EventParameterInfo> eventParameters, string name, string value)
        {
            eventParameters.Add(new EventParameterInfo() { Name = name, Value = value });
        }

        /// <summary>
        /// Gets the ApiResult&lt;List&lt;T&gt;&gt; from the given ApiResult&lt;PagedResultsPublic&lt;T&gt;&gt;
        /// </summary>
        public static ApiResult<List<T>> ToListResult<T>(this ApiResult<PagedResultsPublic<T>> pagedResult)
        {
            // Every status and error field is copied unchanged, and only the inner Results list
            // survives, so any paging information is dropped. A null paged Result gives a null
            // list.
            return new ApiResult<List<T>>()
            {
                Result = pagedResult.Result?.Results,
                ErrorCode = pagedResult.ErrorCode,
                ErrorDetails = pagedResult.ErrorDetails,
                ErrorMessage = pagedResult.ErrorMessage,
                HttpStatusCode = pagedResult.HttpStatusCode,
                IsCanceled = pagedResult.IsCanceled,
                IsSuccessful = pagedResult.IsSuccessful
            };
        }


        /// <summary>
        /// Pack action info to a RemoteActionEACreateOrUpdate object
        /// </summary>
        /// <param name="action"></param>
        /// <param name="teamId"></param>
        /// <param name="eaSystemId"></param>
        /// <returns></returns>
        public static RemoteActionEACreateOrUpdate ToApiCreateOrUpdate(this Evtaria.Models.RemoteActions.RemoteActionInfo action, string teamId, string eaSystemId)
        {
            // ExternalId joins the system id and the local action id with an underscore, so system
            // "S1" and action 7 give "S1_7". RemoteActionIdToApiExternalId builds the same shape
            // from RemoteActionId. Parameters are converted one by one, so each keeps its own
            // Order (0 when unset) rather than being sorted and renumbered as the list overload
            // does.
            return new RemoteActionEACreateOrUpdate()
            {
                TeamId = teamId,
                Name = action.Name,
                Description = action.Description,
                ExternalId = $"{eaSystemId}_{action.Id}",
                StatusCode = action.Status.ToApi(),
                StatusDescription = action.StatusDescription,
                Parameters = action.Parameters?.Select(p => p.ToApi()).ToList()
            };
        }

        /// <summary>
        /// Converts a list of RemoteActionParameterInfo to a list of RemoteActionParameter
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static List<Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Base.RemoteActionParameter> ToApi(this List<RemoteActionParameterInfo> parameters)
        {
            // A null list yields null rather than an empty list, and an empty list yields an empty
            // list.
            if (parameters == null)
                return null;

            // Parameters are sorted by Order and then by Id, and null Orders sort first. For
            // example, Orders {5, null, 5} with Ids {2, 9, 1} come out in the Id order 9, 1, 2.
            var apiParameters = parameters.OrderBy(p => p.Order).ThenBy(p => p.Id).Select(p => p.ToApi()).ToList();

            int order = 0;
            // The sorted parameters are then renumbered 0..n-1 through the captured counter,
            // replacing the Order that the single-parameter conversion set. In the example above,
            // the final Orders are 0, 1, 2.
            apiParameters.ForEach(p => p.Order = order++);

            return apiParameters;
        }

        /// <summary>
        /// Converts the RemoteActionParameterInfo to a RemoteActionParameter
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Base.RemoteActionParameter ToApi(this RemoteActionParameterInfo parameter)
        {
            // Exactly one entry in Values becomes Value, and Values is then sent as null. With
            // zero or several entries, Value is DefaultValue and every entry goes into Values, so
            // ["a"] gives Value "a" and ["a","b"] gives DefaultValue plus [a, b]. If Values is
            // null, Value falls back to DefaultValue and Values stays null.
            var value = parameter.Values?.Length == 1 ? parameter.Values[0] : parameter.DefaultValue;
            var values = parameter.Values?.Length != 1 ? parameter.Values?.ToList() : null;

            return new Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Base.RemoteActionParameter()
            {
                Name = parameter.Name,
                Value = value,
                DisplayName = parameter.DisplayName,
                Options = EnumHelper.ParseToEnum((int)parameter.Options, RemoteActionParameterOptions.None),
                Values = values,
                Order = parameter.Order ?? 0
            };
        }


        /// <summary>
        /// Gets the external id from the system id and the remote action id
        /// </summary>
        public static string RemoteActionIdToApiExternalId(this CloudTeamRemoteActionInfo actionInfo, string eaSystemId)
            => $"{eaSystemId}_{actionInfo.RemoteActionId}";


        /// <summary>
        /// Converts to RemoteActionDefinitionStatus
        /// </summary>
        public static RemoteActionDefinitionStatus ToApi(this Evtaria.Models.RemoteActions.RemoteActionStatus status)
        {
            // Invalid and any status not listed here map to Invalid.
            switch (status)
            {
                case Evtaria.Models.RemoteActions.RemoteActionStatus.Active:
                    return RemoteActionDefinitionStatus.Enabled;

                case Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive:
                    return RemoteActionDefinitionStatus.Disabled;

                case Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid:
                default:
                    return RemoteActionDefinitionStatus.Invalid;
            }
        }



        /// <summary>
        /// Converts the RemoteJob to RemoteJobInfo
        /// </summary>
        /// <param name="remoteJob"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static CloudTeamRemoteJobInfo ToEA(this Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs.RemoteJob remoteJob, CloudTeamRemoteActionInfo action)
        {
            // The API job id serves as both the record's ExternalId and the job's ReferenceId.
            // Every status field starts as Ready and both timestamps are set to now. Parameters
            // are resolved against action.RemoteAction, so its parameter list supplies the local
            // ids and display names.
            return new CloudTeamRemoteJobInfo()
            {
                ExternalId = remoteJob.Id,
                CloudTeamRemoteActionId = action.Id,
                RemoteJob = new RemoteJobInfo()
                {
                    ActionId = action.RemoteActionId,
                    CreationTime = DateTime.UtcNow,
                    LastTimestamp = DateTime.UtcNow,
                    Options = EnumHelper.ParseToEnum((int)remoteJob.Options, Evtaria.Models.RemoteActions.RemoteJobOptions.None),
                    Parameters = remoteJob.Parameters?.Select(p => p.ToEA(action.RemoteAction)).ToList(),
                    ReferenceId = remoteJob.Id,
                    Status = RemoteJobStatus.Ready,
                    StatusDescription = RemoteJobStatus.Ready.ToString(),
                },
                Status = RemoteJobStatus.Ready,
                ExternalStatus = RemoteJobStatus.Ready,
                LastUpdate = DateTime.UtcNow,
                Options = 0
            };
        }

        /// <summary>
        /// Converts the parameter to a RemoteJobParameterInfo
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public static RemoteJobParameterInfo ToEA(this RemoteJobParameter parameter, Evtaria.Models.RemoteActions.RemoteActionInfo action)
        {
            // The lookup is an exact, case-sensitive name comparison, and with duplicate names the
            // first one wins. An unmatched parameter keeps its name and value, but
            // ActionParameterId and DisplayName stay null.
            var actionParameter = action.Parameters?.FirstOrDefault(p => p.Name == parameter.Name);

            return new RemoteJobParameterInfo()
            {
                ActionParameterId = actionParameter?.Id,
                Name = parameter.Name,
                Value = parameter.Value,
                DisplayName = actionParameter?.DisplayName
            };
        }




        /// <summary>
        /// Api RemoteJobStatus object
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public static ApiRemoteJobStatus GetApiStatus(this RemoteJobInfo job)
        {
            // ExternalId here is the local job Id, not the API id. Description is the name of the
            // mapped API code, and Details carries the local status text. Timestamp takes the
            // first non-null value among LastTimestamp, StartTime and CreationTime.
            var status = job.Status.ToApi();

            return new ApiRemoteJobStatus()
            {
                ExternalId = job.Id.ToString(),
                StatusCode = status,
                Description = status.ToString(),
                Details = job.StatusDescription,
                Timestamp = job.LastTimestamp ?? job.StartTime ?? job.CreationTime,
            };
        }



        /// <summary>
        /// Converts to RemoteJobStatusCodes
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static RemoteJobStatusCodes ToApi(this RemoteJobStatus status)
        {
            // Only Ready, Running, Executed and Error have API counterparts. Every other local
            // status is reported as None.
            switch (status)
            {
                case RemoteJobStatus.Ready:
                    return RemoteJobStatusCodes.Ready;

                case RemoteJobStatus.Running:
                    return RemoteJobStatusCodes.Running;

                case RemoteJobStatus.Executed:
                    return RemoteJobStatusCodes.Executed;

                case RemoteJobStatus.Error:
                    return RemoteJobStatusCodes.Error;

                default:
                    return RemoteJobStatusCodes.None;
            }
        }



        /// <summary>
        /// Returns true only for TeamNotFound and ApiKeyInvalid, and false for every other status
        /// code.
        /// </summary>
        public static bool TeamOrApiKeyInvalid(this CloudTeamStatusCodes status)
        {
            switch (status)
            {
                case CloudTeamStatusCodes.TeamNotFound:
                case CloudTeamStatusCodes.ApiKeyInvalid:
                    return true;

                default:
                    return false;
            }
        }


    }

}
