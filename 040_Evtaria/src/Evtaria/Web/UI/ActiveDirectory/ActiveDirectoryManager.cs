/*
 * Serves the Active Directory configuration pages as static calls onto one shared client of the AD
 * synchronizer service. Most methods pass straight through to that client, with light local work:
 * `GetADConfigData` checks the license and builds the page model, `ValidateCredentials` normalises
 * input, and `GetCredentials` sorts the result. `GetADConfigData` hands out the full credential
 * objects through its out parameter. `SaveSettings` needs those same objects back, because the
 * page model carries credential IDs but no passwords.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Evtaria.AppLogic.ServiceModel;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.ActiveDirectory;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Media;
using Evtaria.Models;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Teams;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Modules;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Web.UI.OnCall;
using Evtaria.Web.UI.Tenants;
using Evtaria.ServiceModel.ActiveDirectory;

namespace Evtaria.Web.UI.ActiveDirectory
{
    public class ActiveDirectoryManager :
        ServiceClientWebPortal<ActiveDirectoryQueryClient, IActiveDirectoryQuery>
    {
        /// <summary>
        /// Guards the lazy creation in `Instance`, so concurrent first requests still end up
        /// sharing one manager and one client.
        /// </summary>
        private static object m_lockInstance = new object();
		private static ActiveDirectoryManager m_instance = null;

        /// <summary>
        /// These three properties override members of `ServiceClientWebPortal` and name the
        /// synchronizer component, its queue and its localised display name.
        /// </summary>
        public override string ComponentName
        {
      	  get
            {
                return "ADSynchronizer";
            }
        }

        public override string QueueName
        {
            get
            {
                return "adsynch";
            }
        }

        public override string DisplayName
        {
            get
            {
                return Resources.StringTable.COMPONENT_DISPLAYNAME_ADSYNCHRONIZER;
            }
        }

      	/// <summary>
      	/// Every static method below reaches the service through this single instance, which is
      	/// created on first use inside the lock.
      	/// </summary>
      	private static ActiveDirectoryManager Instance
        {
            get
            {
                lock (m_lockInstance)
                {
                    if (m_instance == null)
                        m_instance = new ActiveDirectoryManager();

                    return m_instance;
                }
            }
        }

        /// <summary>
        /// Returns None when there is no current server instance. Otherwise it converts the last
        /// stored mode for that instance's ID, passing None as the fallback value to
        /// `EnumHelper.ConvertEnum`.
        /// </summary>
        public static AuthenticationModes GetDBAuthenticationMode()
        {
            Evtaria.DataAccess.EA.Database.Instance instance = KernelInstanceDataManager.GetCurrentServerInstance();

            if (instance == null)
                return AuthenticationModes.None;

            return
                EnumHelper.ConvertEnum<AuthenticationModes>(
                    ActiveDirectoryDataManager.GetLastAuthenticationMode(instance.ID), AuthenticationModes.None);
        }

        public static ConfigADData GetADConfigData(DateTimeManager dtManager, out List<ActiveDirectoryCredentials> credentials)
        {
            Evtaria.Web.UI.License.LicenseKeyInfos licensedInfo = GetLicensedInfo();
            // The client is fetched before the license check, so an invalid license still creates
            // the shared instance before the exception is thrown.
            var adClient = Instance.Client;
            // `GetLicensedInfo` returns null when the validity code is non-zero, so this turns an
            // invalid license into an exception.
            if (licensedInfo == null)
                throw new InvalidOperationException("No valid license information found.");

            ActiveDirectorySettings adSettings = adClient.GetSynchronizationSettings();
            List<MediaTypesManifest> manifests = MediaDataManager.GetMediaTypesManifests(false).ToList();

            List<TeamADInfo> syncedTeams = adClient.GetSyncedTeams().ToList();
            
            // Get the team name either if it was manually modified or if it was substituted with the AD name which happens
            // for media distribution in the SetTeamADFields method
            foreach (TeamADInfo teamItem in syncedTeams)
                if(!string.IsNullOrEmpty(teamItem.ADName))
                    teamItem.Name = teamItem.ADName;

            // Order by AD name
            syncedTeams = syncedTeams.OrderBy(t => t.ADName).ToList();

            // These credentials are the service objects, including passwords. The page model gets
            // `ADCredentials` copies without passwords, so callers keep this list to pass back to
            // `SaveSettings`.
            credentials = adSettings.Credentials;
            string sRemainingCALs = String.Format(Resources.StringTable.PRODUCT_LICENSE_VALUE_REMAINING_CALS,
                                                  licensedInfo.UserCALsRemaining, licensedInfo.UserCALs);
            // The subscription text stays null when no subscription CALs are licensed (0 or less).
            // For example, 40 remaining of 50 fills the resource format with 40 and 50.
            string sRemainingSubCALs = licensedInfo.SubscriptionUserCALs <= 0
                                           ? null
                                           : String.Format(
                                               Resources.StringTable.PRODUCT_LICENSE_VALUE_REMAINING_CALS,
                                               licensedInfo.SubscriptionUserCALsRemaining,
                                               licensedInfo.SubscriptionUserCALs);
            ConfigADData config =
                new ConfigADData(adSettings, manifests)
                {
                    RemainingCALsText = sRemainingCALs,
                    RemainingSubCALsText = sRemainingSubCALs,
                    SyncedTeams = syncedTeams,
                    AvailableRoles = RoleManager.GetRolesBasicInfos(false, true, false),
                    AvailableTenants = TenantDataManager.GetTenants()
                };

            config.TenantRequired = TenantManager.IsTenantRequiredForEntity(EntityTypes.Team);
            // Runs last because it turns `LastSync` into display text and then clears it on the
            // model being returned.
            config.Settings.SetDisplayValues(dtManager);
            return config;
        }

        /// <summary>
        /// Throws when the license manager gives nothing back, and returns null rather than
        /// throwing when `ValidityCode` is not 0.
        /// </summary>
        private static LicenseKeyInfos GetLicensedInfo()
        {
            LicenseKeyInfos lk = Evtaria.Web.UI.License.LicenseManager.GetLicenseInfo();
            if (lk == null)
                throw new ArgumentNullException("No license information found. The ComponentManager is not available, couldn't be initialised or the global configuration couldn't be loaded.");

            return lk.ValidityCode == 0 ? lk : null;
        }

        public static List<ActiveDirectoryEntry> GetADRootEntries()
        {
            return Instance.Client.GetRootContainers();
        }

        public static List<ActiveDirectoryEntry> GetADEntries(
            ActiveDirectoryEntry searchRoot)
        {
            return Instance.Client.GetChildContainers(searchRoot);
        }

        public static List<TeamADInfo> QueryTeams(
            ActiveDirectoryEntry searchRoot, string strSearch)
        {
            return
                Instance.Client.QueryTeams(searchRoot, strSearch,
                                           ApplicationSettings.ADGetMemberCounts).ToList();
        }

        public static bool Synchronize()
        {
            return Instance.Client.Synchronize();
        }

        /// <summary>
        /// Only the entries of `credentials` whose ID still appears in `settings.Credentials` are
        /// sent, so removed domains drop out here.
        /// </summary>
        public static bool SaveSettings(ADSettings settings, List<ActiveDirectoryCredentials> credentials)
        {
            ActiveDirectorySettings adSettings = settings.ToActiveDirectorySettings(credentials);
            return Instance.Client.SetSynchronizationSettings(adSettings);
        }

        public static bool SetTeams(List<TeamADInfo> teams)
        {
            return Instance.Client.SetSyncedTeams(teams.ToArray());
        }

        /// <summary>
        /// Builds a fresh credential with a new GUID on each call and returns whatever the service
        /// reports for it.
        /// </summary>
        public static ActiveDirectoryCredentials ValidateCredentials(
            string strDistName, string strAccountName, string strPassword, bool useTls)
        {
            // Empty account name and password are sent as null rather than as empty strings.
            if (String.IsNullOrEmpty(strAccountName))
                strAccountName = null;
            if (String.IsNullOrEmpty(strPassword))
                strPassword = null;

            ActiveDirectoryCredentials credentials = new ActiveDirectoryCredentials
            {
                ID = Guid.NewGuid(),
                DistName = strDistName,
                AccountName = strAccountName,
                Password = strPassword,
                UseSsl = useTls
            };

            if (!string.IsNullOrEmpty(strDistName))
            {
                // A value holding none of "DC=", "OU=" or "CN=" is treated as a plain domain name
                // and also copied to `Domain`. For example, "example.local" sets `Domain`, while
                // "DC=example,DC=local" leaves it unset.
                if (!strDistName.Contains("DC=") && !strDistName.Contains("OU=") && !strDistName.Contains("CN=")) 
                    credentials.Domain = strDistName;
            }

            return Instance.Client.ValidateCredentials(credentials);
        }

        public static List<ActiveDirectoryCredentials> GetCredentials()
        {
            List<ActiveDirectoryCredentials> credentialses = Instance.Client.GetCredentials().ToList();
            // Sorts by `Domain` with `string.CompareTo`, so every returned credential needs a
            // non-null `Domain`.
            credentialses.Sort((x, y) => x.Domain.CompareTo(y.Domain));
            return credentialses;
        }

		public static bool SetAuthenticationMode(string strDirectoryPath, AuthenticationModes authenticationMode)
		{
			// Calls the client directly, unlike the two methods below, which go through the
			// portal's `CallMethod` and return a `CallResult`.
			return Instance.Client.SetAuthenticationMode(strDirectoryPath,authenticationMode);
		}

        public static CallResult UpdateAuthenticationMode(string strDirectoryPath, AuthenticationModes authenticationMode)
        {
            return Instance.CallMethod<CallResult>(() => Instance.Client.UpdateAuthenticationMode(strDirectoryPath, authenticationMode));            
        }

        public static CallResult<AuthenticationModes> GetAuthenticationMode(string strDirectoryPath)
        {
            return Instance.CallMethod<CallResult<AuthenticationModes>>(() => Instance.Client.GetAuthenticationMode(strDirectoryPath));
        }
		
    }
}
