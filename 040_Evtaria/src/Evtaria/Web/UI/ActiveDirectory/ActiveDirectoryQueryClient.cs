using System;
using System.Collections.Generic;
using Evtaria.Models;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Teams;
using Evtaria.ServiceModel;
using Evtaria.ServiceModel.ActiveDirectory;

namespace Evtaria.Web.UI.ActiveDirectory
{
    /// <summary>
    /// Client of the AD synchronizer's WCF query service over the endpoints the module stored.
    /// </summary>
    public class ActiveDirectoryQueryClient : MultiClientBase<IActiveDirectoryQuery>, IActiveDirectoryQuery
    {
        public ActiveDirectoryQueryClient(RemoteEndpointAddress[] endpoints)
            : base(endpoints)
        {
        }

        public ActiveDirectorySettings GetSynchronizationSettings() { return Invoke(c => c.GetSynchronizationSettings()); }
        public Boolean SetSynchronizationSettings(ActiveDirectorySettings settings) { return Invoke(c => c.SetSynchronizationSettings(settings)); }
        public ActiveDirectoryCredentials[] GetCredentials() { return Invoke(c => c.GetCredentials()); }
        public ActiveDirectoryCredentials ValidateCredentials(ActiveDirectoryCredentials credentials) { return Invoke(c => c.ValidateCredentials(credentials)); }
        public List<ActiveDirectoryEntry> GetChildContainers(ActiveDirectoryEntry entry) { return Invoke(c => c.GetChildContainers(entry)); }
        public List<ActiveDirectoryEntry> GetRootContainers() { return Invoke(c => c.GetRootContainers()); }
        public TeamADInfo[] QueryTeams(ActiveDirectoryEntry searchRoot, String strSearch, Boolean bGetMemberCounts) { return Invoke(c => c.QueryTeams(searchRoot, strSearch, bGetMemberCounts)); }
        public TeamADInfo[] GetSyncedTeams() { return Invoke(c => c.GetSyncedTeams()); }
        public Boolean SetSyncedTeams(TeamADInfo[] teams) { return Invoke(c => c.SetSyncedTeams(teams)); }
        public Boolean Synchronize() { return Invoke(c => c.Synchronize()); }
        public CallResult<AuthenticationModes> GetAuthenticationMode(String strDirectoryPath) { return Invoke(c => c.GetAuthenticationMode(strDirectoryPath)); }
        public CallResult UpdateAuthenticationMode(String strDirectoryPath, AuthenticationModes authenticationMode) { return Invoke(c => c.UpdateAuthenticationMode(strDirectoryPath, authenticationMode)); }
        public Boolean SetAuthenticationMode(String strDirectoryPath, AuthenticationModes authenticationMode) { return Invoke(c => c.SetAuthenticationMode(strDirectoryPath, authenticationMode)); }
    }
}
