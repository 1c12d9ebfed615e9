using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evtaria.Net.Jalrolio.Models.V2.Results;
using Evtaria.Net.Jalrolio.Models.V2.Languages;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Definitions;

namespace Evtaria.Net.Jalrolio.RemoteActions
{
    /// <summary>
    /// Methods to manage <see cref="RemoteAction"/> of any kind.
    /// </summary>
    public interface IRemoteActionRequestManager
    {
        #region Jobs
        /// <summary>
        /// Creates a new <see cref="RemoteJob"/> to be executed
        /// </summary>
        /// <param name="actionId">The <see cref="RemoteActionDetails.Id"/> of the action to be executed</param>
        /// <param name="jobCreate">The required information needed to schedule and execute a new job to be completed by a corresponding execution services.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteJob>> CreateRemoteJob(string actionId, RemoteJobCreate jobCreate, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the <see cref="RemoteAction"/> with the given <paramref name="actionId"/>
        /// </summary>
        /// <param name="actionId">The id of the <see cref="RemoteAction"/> to retrieve.</param>
        /// <param name="language">Language to be used for some messages</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteActionDetails>> GetRemoteAction(string actionId, SupportedLanguage language = SupportedLanguage.EN, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets list of <see cref="RemoteAction"/> which can be executed
        /// </summary>
        /// <param name="language"></param>
        /// <param name="teamId">Returns only actions for a certain team</param>
        /// <param name="externalId">Returns actions, which are provided by third-parties using externalIds (typically EA)</param>
        /// <param name="type">Returns actions where the execution will be handled (typically only EA)</param>
        /// <param name="executorService">Returns actions, which handled the executing service of Enterprise Alert (typically only EA)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<RemoteActionInfo>>> GetRemoteActions(
            SupportedLanguage language = SupportedLanguage.EN, string teamId = null, string externalId = null, RemoteActionTypes? type = null, string executorService = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets job status
        /// </summary>
        /// <param name="jobId">Id to identify the job to be return info from</param>
        /// <param name="language"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteJobJournalEntry>> GetRemoteJobFromJournal(string jobId, SupportedLanguage language = SupportedLanguage.EN, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get jobs from replication journal
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="maxResults"></param>
        /// <param name="language"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<PagedResultsPublic<RemoteJobJournalEntry>>> GetRemoteJobsFromJournalPaged(RemoteJobJournalPagedFilter filter, int maxResults = 100, SupportedLanguage language = SupportedLanguage.EN, CancellationToken cancellationToken = default);

        /// <summary>
        /// List of jobs for a given remote action waiting for execution
        /// </summary>
        /// <param name="actionId">Id to identify the remote action the job belongs to.</param>
        /// <param name="maxResults">How many jobs should return</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<RemoteJob>>> GetRemoteJobsToExecute(string actionId, int maxResults = 100, CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates the status of a single remote job (e.g. pending, executed or failed
        /// </summary>
        /// <param name="actionId">Id to identify the remote action the job belongs to.</param>
        /// <param name="jobId">Id to identify the job to be updated</param>
        /// <param name="jobStatus">What and how to update</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteJob>> UpdateRemoteJobStatus(string actionId, string jobId, RemoteJobStatus jobStatus, CancellationToken cancellationToken = default);

        /// <summary>
        /// Cancels all jobs with the required status, created before or after a date or for specific users.
        /// </summary>
        /// <param name="actionId">Id to identify the remote action the job belongs to.</param>
        /// <param name="cancellationArgs">Filter to apply cancellation on.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<MultiUpdateResult>> CancelAllRemoteJobs(string actionId, RemoteJobCancellationArgs cancellationArgs, CancellationToken cancellationToken = default);
        #endregion

        #region Remote action
        /// <summary>
        /// Creates a new <see cref="RemoteAction"/>
        /// </summary>
        /// <param name="remoteAction">The remote action to create</param>
        /// <param name="language"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteActionDetails>> CreateRemoteAction(RemoteActionCreateOrUpdateDetails remoteAction, SupportedLanguage language = SupportedLanguage.EN, CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates a new <see cref="RemoteAction"/>
        /// </summary>
        /// <param name="actionId">Id of the <paramref name="action"/> to be updated</param>
        /// <param name="action">The action to be updated</param>
        /// <param name="language"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteActionDetails>> UpdateRemoteAction(string actionId, RemoteActionCreateOrUpdateDetails action, SupportedLanguage language = SupportedLanguage.EN, CancellationToken cancellationToken = default);

        /// <summary>
        /// Provide Id of the action to delete it
        /// </summary>
        /// <param name="actionId">Id of the action to be deleted</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult> DeleteRemoteAction(string actionId, CancellationToken cancellationToken = default);
        #endregion

        #region Remote action definition
        /// <summary>
        /// Returns a single <see cref="RemoteActionDefinitionDetails"/>
        /// </summary>
        /// <param name="definitionId"></param>
        /// <param name="language"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteActionDefinitionDetails>> GetRemoteActionDefinition(string definitionId, SupportedLanguage language, CancellationToken cancellationToken = default);

        /// <summary>
        /// List of remote action definitions supported by this account
        /// </summary>
        /// <param name="language"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<RemoteActionDefinitionDetails>>> GetRemoteActionDefinitions(SupportedLanguage language, CancellationToken cancellationToken = default);
        #endregion
    }
}
