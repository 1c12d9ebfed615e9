using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.AccessControl
{
    /// <summary>
    /// Classe des Extensions vom UserInfo object
    /// </summary>
    public static class UserInfoExtensions
    {
        /// <summary>
        /// Methode um zu prüfen ob aktuelle User ist ein Admin ist
        /// </summary>
        /// <returns>
        /// <c>true</c> wenn die Rolle ist ADMIN
        /// </returns>
        public static bool IsAdmin(this UserInfo userInfo)
        {
            // Delegates to RoleDataManager so the admin rule stays in one place; this extension
            // only allows the call on a UserInfo instance.
            return RoleDataManager.IsAdmin(userInfo);
        }

        /// <summary>
        /// Methode um zu prüfen ob aktuelle User ist ein Globaler Admin ist
        /// </summary>
        public static bool IsGlobalAdmin(this UserInfo userInfo)
        {
            // Same delegation as IsAdmin; a global admin is checked by RoleDataManager.
            return RoleDataManager.IsGlobalAdmin(userInfo);
        }
    }
}
