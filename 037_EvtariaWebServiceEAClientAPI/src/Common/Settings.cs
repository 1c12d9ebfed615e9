/*
 * Builds fixed KeyValue settings entries: an ACL flag telling whether a profile is a manager, the
 * backend version reported to clients, and a PIN-encryption flag. Each call creates new entries.
 */
using System.Collections.Generic;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.WebService.EAClientAPI.Models;

namespace Evtaria.WebService.EAClientAPI.Common
{
    public class Settings 
    {
        #region AccessControllMask

        private const string AclKeyManagerView = "ACL_MANAGER_VIEW";
        #endregion

        private const string SettingsKeyBackendVersion = "BACKEND_VERSION";

        const string EncryptPIN = "ENCRYPT_PIN";



        public static List<KeyValue> GetAclSettings(int nProfileId)
        {
            // The manager flag is sent as the string "1" or "0", and DataManager is asked again on
            // every call.
            return new List<KeyValue>
                       {
                           new KeyValue(AclKeyManagerView, (DataManager.IsManager(nProfileId) ? 1 : 0).ToString(), 0),
                       };
        }

        public static KeyValue GetBackendVersion()
        {
            // Passes the enum's integer value, 3 for EA2012SR2, rather than its name.
            return new KeyValue(SettingsKeyBackendVersion, ((int)BackendVersions.EA2012SR2), 0);
        }

        public static KeyValue GetEncryptPIN()
        {
            return new KeyValue(EncryptPIN, "1", 0);
        }
    }
}
