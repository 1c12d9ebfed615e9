using System;
using System.Collections.Generic;
using System.ServiceModel;
using Evtaria.Models;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Teams;

namespace Evtaria.ServiceModel.ActiveDirectory
{
    /// <summary>
    /// The WCF service of the AD synchronizer, which the portal calls: the synchronization
    /// settings and credentials, browsing the directory for teams, a synchronization on demand,
    /// and the authentication mode of the portal's web directory.
    /// </summary>
    [ServiceContract(Name = "ADSynchronizer", ConfigurationName = "ADSynchronizer")]
    public interface IActiveDirectoryQuery
    {
        [OperationContract]
        ActiveDirectorySettings GetSynchronizationSettings();

        [OperationContract]
        Boolean SetSynchronizationSettings(ActiveDirectorySettings settings);

        [OperationContract]
        ActiveDirectoryCredentials[] GetCredentials();

        [OperationContract]
        ActiveDirectoryCredentials ValidateCredentials(ActiveDirectoryCredentials credentials);

        [OperationContract]
        List<ActiveDirectoryEntry> GetChildContainers(ActiveDirectoryEntry entry);

        [OperationContract]
        List<ActiveDirectoryEntry> GetRootContainers();

        [OperationContract]
        TeamADInfo[] QueryTeams(ActiveDirectoryEntry searchRoot, String strSearch, Boolean bGetMemberCounts);

        [OperationContract]
        TeamADInfo[] GetSyncedTeams();

        [OperationContract]
        Boolean SetSyncedTeams(TeamADInfo[] teams);

        [OperationContract]
        Boolean Synchronize();

        [OperationContract]
        CallResult<AuthenticationModes> GetAuthenticationMode(String strDirectoryPath);

        [OperationContract]
        CallResult UpdateAuthenticationMode(String strDirectoryPath, AuthenticationModes authenticationMode);

        [OperationContract]
        Boolean SetAuthenticationMode(String strDirectoryPath, AuthenticationModes authenticationMode);
    }
}
