/*
 * Wraps the version 2 remote action HTTP endpoints. Each method builds a relative path from a
 * format constant and appends query parameters through RequestUriHelper. It then passes the verb,
 * path and any body to Client, returning its ApiResult unchanged. The class keeps no state of its
 * own between calls, so the methods can be called in any order. The language is sent as the enum's
 * integer value.
 */
namespace Evtaria.Net.Jalrolio.RemoteActions
{
    #region Using Directives

    using Evtaria.Net.Jalrolio.Models.V2.Languages;
    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Definitions;
    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs;
    using Evtaria.Net.Jalrolio.Models.V2.Results;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    #endregion

    internal class RemoteActionRequestManager : RequestManagerBase, IRemoteActionRequestManager
    {
        #region Constants

        /// <summary>
        /// Constants with {0} and {1} are string.Format templates. Action, job or definition IDs
        /// are inserted exactly as given, without URL escaping.
        /// </summary>
        private const string PathRemoteActions = "api/v2/remoteActions";
        private const string PathRemoteAction = "api/v2/remoteActions/{0}";
        private const string PathRemoteJobs = "api/v2/remoteActions/{0}/jobs";
        private const string PathRemoteJobsToExecute = "api/v2/remoteActions/{0}/jobs/toExecute";
        private const string PathRemoteJobsCancelAll = "api/v2/remoteActions/{0}/jobs/cancelAll";
        private const string PathRemoteJobStatus = "api/v2/remoteActions/{0}/jobs/{1}/status";
        /// <summary>
        /// Journal paths are not scoped to an action; the paged variant is used with POST and a
        /// filter body.
        /// </summary>
        private const string PathRemoteJobsJournal = "api/v2/remoteActions/journal";
        private const string PathRemoteJobsJournalPaged = "api/v2/remoteActions/journal/paged";
        private const string PathRemoteJobJournalEntry = "api/v2/remoteActions/journal/{0}";
        private const string PathRemoteActionDefinitions = "api/v2/remoteActions/definitions";
        private const string PathRemoteActionDefinition = "api/v2/remoteActions/definitions/{0}";

        #endregion

        public RemoteActionRequestManager(ApiClientBase client) : base(client)
        {
        }

        #region Public methods

        /// <summary>
        /// Lists actions. Language is always sent, while teamId, externalId, type and
        /// executorService are added only when they carry a value.
        /// </summary>
        public async Task<ApiResult<List<RemoteActionInfo>>> GetRemoteActions(SupportedLanguage language,
            string teamId = null, string externalId = null, RemoteActionTypes? type = null,
            string executorService = null,
            CancellationToken cancellationToken = default)
        {
            var actionsUri = PathRemoteActions;

            actionsUri = RequestUriHelper.AddQueryParameter(actionsUri, "language", (int)language);
            actionsUri = RequestUriHelper.AddQueryParameterIfNotEmpty(actionsUri, "teamId", teamId);
            // Only externalId is escaped. The null-or-empty check keeps Uri.EscapeDataString from
            // getting null, which would throw, and lets the helper drop the parameter.
            actionsUri = RequestUriHelper.AddQueryParameterIfNotEmpty(actionsUri, "externalId",
                string.IsNullOrEmpty(externalId) ? externalId : Uri.EscapeDataString(externalId));
            // The cast to int? keeps null when no type is given, so the parameter is omitted;
            // otherwise the enum's numeric value is sent.
            actionsUri = RequestUriHelper.AddQueryParameterIfHasValue(actionsUri, "type", (int?)type);
            actionsUri = RequestUriHelper.AddQueryParameterIfNotEmpty(actionsUri, "executorService", executorService);

            return await Client.RequestApi<List<RemoteActionInfo>>(HttpMethod.Get, actionsUri, cancellationToken);
        }

        /// <summary>
        /// The body is checked before any request is built; the language defaults to EN and goes
        /// into the query.
        /// </summary>
        public async Task<ApiResult<RemoteActionDetails>> CreateRemoteAction(RemoteActionCreateOrUpdateDetails remoteAction, SupportedLanguage language = SupportedLanguage.EN,
            CancellationToken cancellationToken = default)
        {
            if (remoteAction == null)
            {
                throw new ArgumentNullException(nameof(remoteAction), "Remote Action must not be null.");
            }

            var actionsUri = PathRemoteActions;

            actionsUri = RequestUriHelper.AddQueryParameter(actionsUri, "language", (int)language);

            return await Client.RequestApi<RemoteActionCreateOrUpdateDetails, RemoteActionDetails>(HttpMethod.Post, remoteAction, actionsUri, cancellationToken);
        }

        public async Task<ApiResult> DeleteRemoteAction(string actionId, CancellationToken cancellationToken = default)
        {
            // Whitespace-only IDs are rejected as well, reported through ArgumentNullException.
            if (string.IsNullOrWhiteSpace(actionId))
            {
                throw new ArgumentNullException(nameof(actionId), "Action ID must not be null or empty.");
            }

            var actionUri = string.Format(PathRemoteAction, actionId);

            // The body is read as dynamic, and the generic result is returned as the plain
            // ApiResult, so callers get no payload type.
            return await Client.RequestApi<dynamic>(HttpMethod.Delete, actionUri, cancellationToken);
        }

        public async Task<ApiResult<RemoteActionDetails>> GetRemoteAction(string actionId, SupportedLanguage language,
            CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(actionId))
            {
                throw new ArgumentNullException(nameof(actionId), "Action ID must not be null or empty.");
            }

            var actionUri = string.Format(PathRemoteAction, actionId);

            actionUri = RequestUriHelper.AddQueryParameter(actionUri, "language", (int)language);

            return await Client.RequestApi<RemoteActionDetails>(HttpMethod.Get, actionUri, cancellationToken);
        }

        /// <summary>
        /// Both the ID and the body are checked before the PUT; the updated action comes back in
        /// the requested language.
        /// </summary>
        public async Task<ApiResult<RemoteActionDetails>> UpdateRemoteAction(string actionId, RemoteActionCreateOrUpdateDetails action,
            SupportedLanguage language,
            CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(actionId))
            {
                throw new ArgumentNullException(nameof(actionId), "Action ID must not be null or empty.");
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action), "Action must not be null.");
            }

            var actionUri = string.Format(PathRemoteAction, actionId);

            actionUri = RequestUriHelper.AddQueryParameter(actionUri, "language", (int)language);

            return await Client.RequestApi<RemoteActionCreateOrUpdateDetails, RemoteActionDetails>(HttpMethod.Put, action, actionUri, cancellationToken);
        }

        public async Task<ApiResult<PagedResultsPublic<RemoteJobJournalEntry>>> GetRemoteJobsFromJournalPaged(
            RemoteJobJournalPagedFilter filter, int maxResults = 100, SupportedLanguage language = SupportedLanguage.EN,
            CancellationToken cancellationToken = default)
        {
            // The filter travels as the POST body, while maxResults (default 100) and language go
            // into the query string.
            var actionsUri = PathRemoteJobsJournalPaged;

            actionsUri = RequestUriHelper.AddQueryParameter(actionsUri, "maxResults", maxResults);
            actionsUri = RequestUriHelper.AddQueryParameter(actionsUri, "language", (int)language);

            return await Client.RequestApi<RemoteJobJournalPagedFilter, PagedResultsPublic<RemoteJobJournalEntry>>(
                    HttpMethod.Post, filter, actionsUri, cancellationToken);
        }

        /// <summary>
        /// Fetches at most maxResults jobs for one action from the toExecute path, returned as a
        /// plain list.
        /// </summary>
        public async Task<ApiResult<List<RemoteJob>>> GetRemoteJobsToExecute(string actionId, int maxResults = 100,
            CancellationToken cancellationToken = default)
        {
            var jobsUri = string.Format(PathRemoteJobsToExecute, actionId);

            jobsUri = RequestUriHelper.AddQueryParameter(jobsUri, "maxResults", maxResults);

            return await Client.RequestApi<List<RemoteJob>>(HttpMethod.Get, jobsUri, cancellationToken);
        }

        public async Task<ApiResult<RemoteJobJournalEntry>> GetRemoteJobFromJournal(string jobId, SupportedLanguage language,
            CancellationToken cancellationToken = default)
        {
            // The job ID alone addresses a journal entry; no action ID is part of this path.
            var jobsUri = string.Format(PathRemoteJobJournalEntry, jobId);

            jobsUri = RequestUriHelper.AddQueryParameter(jobsUri, "language", (int)language);

            return await Client.RequestApi<RemoteJobJournalEntry>(HttpMethod.Get, jobsUri, cancellationToken);
        }

        public async Task<ApiResult<RemoteJob>> CreateRemoteJob(string actionId, RemoteJobCreate jobCreate,
            CancellationToken cancellationToken = default)
        {
            // POSTs RemoteJobCreate to the action's jobs collection and reads the response as a
            // RemoteJob.
            var jobsUri = string.Format(PathRemoteJobs, actionId);

            return await Client.RequestApi<RemoteJobCreate, RemoteJob>(HttpMethod.Post, jobCreate, jobsUri,
                    cancellationToken);
        }

        public async Task<ApiResult<RemoteJob>> UpdateRemoteJobStatus(string actionId, string jobId, RemoteJobStatus jobStatus,
            CancellationToken cancellationToken = default)
        {
            // Order matters: actionId fills {0} and jobId fills {1}. Swapping them addresses a
            // different path.
            var jobsUri = string.Format(PathRemoteJobStatus, actionId, jobId);

            return await Client.RequestApi<RemoteJobStatus, RemoteJob>(HttpMethod.Put, jobStatus, jobsUri,
                    cancellationToken);
        }

        public async Task<ApiResult<MultiUpdateResult>> CancelAllRemoteJobs(string actionId, RemoteJobCancellationArgs cancellationArgs,
    CancellationToken cancellationToken = default)
        {
            // One POST cancels jobs for the whole action; the MultiUpdateResult carries the count
            // of updated entries.
            var jobsUri = string.Format(PathRemoteJobsCancelAll, actionId);

            return await Client.RequestApi<RemoteJobCancellationArgs, MultiUpdateResult>(HttpMethod.Post, cancellationArgs, jobsUri,
                    cancellationToken);
        }


        public async Task<ApiResult<RemoteActionDefinitionDetails>> GetRemoteActionDefinition(string definitionId, SupportedLanguage language,
            CancellationToken cancellationToken = default)
        {
            // As with action IDs, a null, empty or whitespace definition ID throws before any
            // request.
            if (string.IsNullOrWhiteSpace(definitionId))
            {
                throw new ArgumentNullException(nameof(definitionId), "Definition ID must not be null or empty.");
            }

            var actionUri = string.Format(PathRemoteActionDefinition, definitionId);
            actionUri = RequestUriHelper.AddQueryParameter(actionUri, "language", (int)language);

            return await Client.RequestApi<RemoteActionDefinitionDetails>(HttpMethod.Get, actionUri, cancellationToken);
        }

        /// <summary>
        /// Fetches every definition in one list in the given language, with no paging or filters.
        /// </summary>
        public async Task<ApiResult<List<RemoteActionDefinitionDetails>>> GetRemoteActionDefinitions(SupportedLanguage language,
            CancellationToken cancellationToken = default)
        {
            var actionsUri = PathRemoteActionDefinitions;

            actionsUri = RequestUriHelper.AddQueryParameter(actionsUri, "language", (int)language);

            return await Client.RequestApi<List<RemoteActionDefinitionDetails>>(HttpMethod.Get, actionsUri, cancellationToken);
        }


        #endregion
    }
}
