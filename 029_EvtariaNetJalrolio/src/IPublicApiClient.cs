/*
 * Defines the public entry point of the API client as a set of read-only sub-managers, one for
 * each area (alerts, users, teams, API keys and remote actions).
 */
using Evtaria.Net.Jalrolio.Alerts;
using Evtaria.Net.Jalrolio.RemoteActions;
using Evtaria.Net.Jalrolio.Teams;
using Evtaria.Net.Jalrolio.Users;
using System.Net.Http;
using System.Net.Http.Headers;
using ApiKeyRequestsManager = Evtaria.Net.Jalrolio.ApiKeysEA.ApiKeyRequestsManager;
using IApiKeyRequestsManager = Evtaria.Net.Jalrolio.ApiKeysEA.IApiKeyRequestsManager;

namespace Evtaria.Net.Jalrolio
{
    public interface IPublicApiClient
    {
        #region SubManagers

        IAlertRequestsManager Alerts { get; }
        IUserRequestsManager Users { get; }
        ITeamRequestsManager Teams { get; }
        IApiKeyRequestsManager ApiKeys { get; }
        IRemoteActionRequestManagerEA RemoteActions { get; }

        #endregion SubManagers
    }
}
