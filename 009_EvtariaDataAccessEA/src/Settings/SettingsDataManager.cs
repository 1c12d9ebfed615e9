/*
 * Reads and writes per-user mobile settings rows. Each method opens its own data context from
 * BaseDataManager and disposes it before returning. Lookups go either by row ID or by the pair of
 * profile ID and device type. Both write paths copy every property except ID from the passed
 * object onto the stored row before submitting.
 */
using Evtaria.DataAccess.EA.Database;
using System.Linq;

namespace Evtaria.DataAccess.EA.Settings
{
    public class SettingsDataManager : BaseDataManager
    {
        public static UserMobileSetting GetUserMobileSettingsById(int settingsId)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // Returns null when no row has this ID.
                return dataContext.UserMobileSettings.Where(s => s.ID == settingsId).FirstOrDefault();
            }
        }

        public static UserMobileSetting GetUserMobileSettingsByDeviceType(int userId, string deviceType)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // If several rows share this profile and device type, the first one the query
                // returns is used.
                return dataContext.UserMobileSettings.Where(s => s.ProfileID == userId && s.DeviceType == deviceType).FirstOrDefault();
            }
        }

        public static bool UpdateUserSettings(UserMobileSetting setting)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                var policy = dataContext.UserMobileSettings.Where(p => p.ID == setting.ID).FirstOrDefault();

                // This method only touches existing rows: an unknown ID returns false and nothing
                // is written.
                if (policy == null)
                {
                    return false;
                }

                //Copy all props except ID
                LinqHelper.CopyProperties(setting, policy, new[] { "ID" });
                dataContext.SubmitChanges();

                return true;
            }
        }

        public static int InsertOrUpdateUserMobileSetting(UserMobileSetting setting)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                // The match here is on profile and device type, not ID, so a passed setting
                // carrying any ID still updates the stored row for that device.
                UserMobileSetting dbSetting = dataContext.UserMobileSettings.FirstOrDefault(u => u.ProfileID == setting.ProfileID && u.DeviceType == setting.DeviceType);

                if (dbSetting == null)
                {
                    // The passed object itself becomes the tracked row here, rather than a copy of
                    // it.
                    dataContext.UserMobileSettings.InsertOnSubmit(setting);
                }
                else
                {
                    //Copy all props except ID
                    LinqHelper.CopyProperties(setting, dbSetting, new[] { "ID" });
                }

                dataContext.SubmitChanges();

                // This returns the key of the stored row, which is the new key after an insert
                // and the existing row's key after an update.
                return dbSetting != null ? dbSetting.ID : setting.ID;
            }
        }
    }
}
