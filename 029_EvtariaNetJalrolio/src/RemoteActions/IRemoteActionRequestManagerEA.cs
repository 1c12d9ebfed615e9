using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
using Evtaria.Net.Jalrolio.Models.V2.Results;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio.RemoteActions
{
    /// <summary>
    /// This extends IRemoteActionRequestManager, so an implementation must also provide all the
    /// job, action and definition methods of the base interface. The EA methods work with
    /// RemoteActionEA and RemoteActionEACreateOrUpdate instead of the base RemoteActionDetails
    /// models. With externalId left null, GetEARemoteActions and DeleteEARemoteActions place no
    /// ExternalID filter, so the delete can cover every remote action of the account; its
    /// MultiDeleteResult reports the outcome of the bulk delete. Create and update take the same
    /// RemoteActionEACreateOrUpdate input, and the single delete returns a plain ApiResult with no
    /// payload.
    /// </summary>
    public interface IRemoteActionRequestManagerEA : IRemoteActionRequestManager
    {
        /// <summary>
        /// Create the <see cref="RemoteActionEA"/>, which can be called by events afterwards.
        /// </summary>
        /// <param name="createInfo">Remote action defintions to create</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteActionEA>> CreateEARemoteAction(RemoteActionEACreateOrUpdate createInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Read a single remote action defintion from the account
        /// </summary>
        /// <param name="actionId">Id of the remote action defintion</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteActionEA>> GetEARemoteAction(string actionId, CancellationToken cancellationToken = default);

        #region Several Remote Actions
        /// <summary>
        /// Get several remote actions from the account
        /// </summary>
        /// <param name="externalId">If specified, only remote actions with specified ExternalID are returned</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<List<RemoteActionEA>>> GetEARemoteActions(string externalId = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete Several remote actions from the account
        /// </summary>
        /// <param name="externalId">If specified, only remote actions with specified ExternalID are returned</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<MultiDeleteResult>> DeleteEARemoteActions(string externalId = null, CancellationToken cancellationToken = default);
        #endregion Several Remote Actions

        /// <summary>
        /// Update a single remote action defintion of the account
        /// </summary>
        /// <param name="actionId">Id of the remote action defintion</param>
        /// <param name="updateInfo">Remote action defintions for update</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<RemoteActionEA>> UpdateEARemoteAction(string actionId, RemoteActionEACreateOrUpdate updateInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete a single remote action defintions from the account
        /// </summary>
        /// <param name="actionId">Id of the remote action defintion</param>
        /// <param name="cancellationToken"></param>
        Task<ApiResult> DeleteEARemoteAction(string actionId, CancellationToken cancellationToken = default);
    }
}
