/*
 * Adds the eaRemoteActions endpoints on top of the inherited remote action calls and sends through
 * the same Client. Paths come from two constants, and only the externalId query value is escaped.
 * Arguments go into the path or body without checks.
 */
namespace Evtaria.Net.Jalrolio.RemoteActions
{
    #region Using Directives

    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
    using Evtaria.Net.Jalrolio.Models.V2.Results;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    #endregion

    internal class RemoteActionRequestManagerEA : RemoteActionRequestManager, IRemoteActionRequestManagerEA
    {
        #region Constants

        /// <summary>
        /// The collection path serves list, create and bulk delete; the {0} template addresses one
        /// action by ID.
        /// </summary>
        private const string PathEARemoteActions = "api/v2/eaRemoteActions";
        private const string PathEARemoteAction = "api/v2/eaRemoteActions/{0}";

        #endregion

        public RemoteActionRequestManagerEA(ApiClientBase client) : base(client)
        {
        }

        #region Public methods

        public async Task<ApiResult<List<RemoteActionEA>>> GetEARemoteActions(string externalId = null,
            CancellationToken cancellationToken = default)
        {
            var actionsUri = PathEARemoteActions;

            // Empty or null externalId is passed through unescaped so the helper can omit it;
            // otherwise it is escaped with Uri.EscapeDataString.
            actionsUri = RequestUriHelper.AddQueryParameterIfNotEmpty(actionsUri, "externalId",
                string.IsNullOrEmpty(externalId) ? externalId : Uri.EscapeDataString(externalId));

            return await Client.RequestApi<List<RemoteActionEA>>(HttpMethod.Get, actionsUri, cancellationToken);
        }

        public async Task<ApiResult<RemoteActionEA>> GetEARemoteAction(string actionId,
            CancellationToken cancellationToken = default)
        {
            // The ID is formatted into the path as given, unescaped.
            var actionUri = string.Format(PathEARemoteAction, actionId);

            return await Client.RequestApi<RemoteActionEA>(HttpMethod.Get, actionUri, cancellationToken);
        }

        public async Task<ApiResult<RemoteActionEA>> CreateEARemoteAction(RemoteActionEACreateOrUpdate createInfo,
            CancellationToken cancellationToken = default)
        {
            // Create posts straight to the collection path with no query parameters.
            return await Client.RequestApi<RemoteActionEACreateOrUpdate, RemoteActionEA>(HttpMethod.Post,
                createInfo, PathEARemoteActions, cancellationToken);
        }

        public async Task<ApiResult<RemoteActionEA>> UpdateEARemoteAction(string actionId,
            RemoteActionEACreateOrUpdate updateInfo,
            CancellationToken cancellationToken = default)
        {
            var actionUri = string.Format(PathEARemoteAction, actionId);

            // Update uses PUT on the single-action path and reads back the resulting
            // RemoteActionEA.
            return await Client.RequestApi<RemoteActionEACreateOrUpdate, RemoteActionEA>(HttpMethod.Put,
                updateInfo, actionUri, cancellationToken);
        }

        public async Task<ApiResult> DeleteEARemoteAction(string actionId,
            CancellationToken cancellationToken = default)
        {
            var actionUri = string.Format(PathEARemoteAction, actionId);

            // The response is read as RemoteActionEA but returned as the plain ApiResult, so the
            // payload type is not exposed.
            return await Client.RequestApi<RemoteActionEA>(HttpMethod.Delete, actionUri, cancellationToken);
        }

        /// <summary>
        /// Bulk DELETE on the collection path; externalId, when given, is added as an escaped query
        /// parameter.
        /// </summary>
        public async Task<ApiResult<MultiDeleteResult>> DeleteEARemoteActions(string externalId = null,
            CancellationToken cancellationToken = default)
        {
            var actionsUri = PathEARemoteActions;

            actionsUri = RequestUriHelper.AddQueryParameterIfNotEmpty(actionsUri, "externalId",
                string.IsNullOrEmpty(externalId) ? externalId : Uri.EscapeDataString(externalId));

            // The response is read as MultiDeleteResult, whose Deleted holds the count of deleted
            // entries.
            return await Client.RequestApi<MultiDeleteResult>(HttpMethod.Delete, actionsUri, cancellationToken);
        }

        #endregion
    }
}
