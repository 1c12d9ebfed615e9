/*
 * Static user helpers for the web UI: computing and switching a user's alert availability,
 * building profile image sources, attaching profile images to user entities, and deleting or
 * unassigning users by administrative scope. Availability is the AlertingUnavailable flag inside
 * the UserStatus kept in a profile's PROFSTATUS. Changing it updates the profile row, refreshes
 * the signed-in identity when that user is affected, and sends a ClearUserCache command through
 * ComponentManager; switching alerts off first sends a NotifyIfGroupsEmpty command naming the
 * user. The image overloads all funnel into one method that can resize base64 content and wrap it
 * for use as an image source.
 */
using System;
using System.Web;
using EAPortal.Data;
using MMEATableAdapters = EAPortal.Data.MMEATableAdapters;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Xml;
using System.Web.Security;
using System.Linq;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Entity = Evtaria.Models.Entity;

namespace Evtaria.Web.UI.Users
{
    public static class UserManager
    {
        #region Status + Availability
        /// <summary>
        /// With no profile the status starts as Online, so the result is Online with the alert flag
        /// set or cleared.
        /// </summary>
        public static UserStatus GetUserStatus(bool bAlertsOff)
        {            
            return UserManager.GetUserStatus(null,bAlertsOff);            
        }

        public static UserStatus GetUserStatus(MMPROFILE user, bool bAlertsOff)
        {
            if (user != null && user.PROFSTATUS != null)
            {
                // The reset changes only the passed object; nothing is written to the database
                // here.
                if(user.PROFSTATUS.Value < 0)
                {
                    //Fix issue found in version 9.5.19098 beta
                    //If UserStatus is -2 its not possible to log in
                    //That has happened to Administrator

                    user.PROFSTATUS = 0;
                }
            }

            UserStatus eUserStatus = UserStatus.Online;
            if (user != null)
            {
                // Parsing falls back to Online, the default passed in.
                eUserStatus = EnumHelper.ParseToEnum(user.PROFSTATUS, UserStatus.Online);
            }

            // Only the AlertingUnavailable bit changes and every other status bit is kept, e.g. a
            // status carrying that flag with bAlertsOff false comes back with just the flag
            // removed.
            if (bAlertsOff == false)
            {
                return eUserStatus & ~UserStatus.AlertingUnavailable;
            }
            else
            {
                return eUserStatus | UserStatus.AlertingUnavailable;
            }
        }

        public static void UpdateAlertAvailability(MMPROFILE user, bool bAlertsOff)
        {
            // Null users and non-positive IDs are ignored.
            if (user == null || user.ID <= 0) { return; }

            UserStatus eOldStatus = EnumHelper.ParseToEnum(user.PROFSTATUS, UserStatus.Online);
            UserStatus eNewStatus = UserManager.GetUserStatus(user, bAlertsOff);

            // When the flag already matches, nothing is sent, updated or cleared.
            if (eOldStatus == eNewStatus) { return; }
            

            // The notification goes out before the status update and names the user by PROFNAME.
            if (bAlertsOff == true)
            {
                using (ConfigManager cm = new ConfigManager())
                {
                    cm.Init("mmserver-cfg", false);
                    CXMLMessage msgNotify = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", "/Internal Profile Manager/", "NotifyIfGroupsEmpty");
                    msgNotify.PutCommandParameter("UserNames", user.PROFNAME);
                    cm.SendMessage(msgNotify);
                }
            }

            using (MMEATableAdapters.MMPROFILESTableAdapter adapter = new MMEATableAdapters.MMPROFILESTableAdapter())
            {
                // Exactly one row must change; any other count throws, after the notification has
                // been sent but before the identity or caches are touched.
                if (adapter.UpdateStatusByID((Int32)eNewStatus, user.ID) != 1)
                {
                    throw new WebUIException(WebUIException.MMErrors.NoSpecific);
                }
            }

            MMPrincipal currentPrincipal = HttpContext.Current.User as MMPrincipal;
            // Only when the affected user is the signed-in user is this request's identity
            // refreshed and its cached status overwritten.
            if (currentPrincipal != null && currentPrincipal.MMIdentity != null && currentPrincipal.MMIdentity.ID == user.ID)
            {
                MembershipProviderEA mp = System.Web.Security.Membership.Provider as MembershipProviderEA;
                if (mp != null)
                {
                    mp.RefreshCurrentIdentity(currentPrincipal.MMIdentity.Name);
                }
                currentPrincipal.MMIdentity.UserInfo.Status = eNewStatus;
            }


            // When no ComponentManager is available the cache-clear command is skipped without
            // error.
            using (ComponentManager cm = ComponentManager.GetInstance())
            {
                if (cm != null)
                {
                    string sCommand = "ClearUserCache";
                    string addressComponent = CXMLMessage.CreateModuleAddress("Internal Profile Manager");
                    string addressWebPortal = CXMLMessage.CreateModuleAddress("mmserver-cfg", "WebPortal");
                    CXMLMessage msgClearCache = CXMLMessage.CreateCommandMessage(0, addressWebPortal, addressComponent, sCommand);
                    cm.SendMessage(msgClearCache);
                }
            }
        }

        /// <summary>
        /// Acts on the signed-in user and decides the direction from the identity's cached status
        /// rather than the database.
        /// </summary>
        public static void ToggleAlertAvailability()
        {
            MMPrincipal currentUser = HttpContext.Current.User as MMPrincipal;
            if (currentUser != null && currentUser.MMIdentity != null)
            {
                Int32 nNewStatus = 0;
                // The bit test first ensures the arithmetic only touches the flag: it is added
                // when clear and subtracted when set.
                if ((currentUser.MMIdentity.UserInfo.Status & UserStatus.AlertingUnavailable) != UserStatus.AlertingUnavailable)
                {
                    nNewStatus = (Int32)currentUser.MMIdentity.UserInfo.Status + (Int32)UserStatus.AlertingUnavailable;

                    using (ConfigManager cm = new ConfigManager())
                    {
                        cm.Init("mmserver-cfg", false);
                        CXMLMessage msgNotify = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", "/Internal Profile Manager/", "NotifyIfGroupsEmpty");
                        msgNotify.PutCommandParameter("UserNames", currentUser.MMIdentity.Name);
                        cm.SendMessage(msgNotify);
                    }
                }
                else
                {
                    nNewStatus = (Int32)currentUser.MMIdentity.UserInfo.Status - (Int32)UserStatus.AlertingUnavailable;
                }

                using (MMEATableAdapters.MMPROFILESTableAdapter adapter = new MMEATableAdapters.MMPROFILESTableAdapter())
                {
                    if (adapter.UpdateStatusByID(nNewStatus, currentUser.MMIdentity.ID) != 1)
                    {
                        throw new WebUIException(WebUIException.MMErrors.NoSpecific);
                    }
                }

                // When the new status equals Online, any AlertsOffUntil stored on the profile
                // extension is cleared.
                if (nNewStatus == (Int32)UserStatus.Online)
                {
                    ProfilesExtension profileExtension = ProfileDataManager.GetProfilesExtension(currentUser.MMIdentity.ID);
                    if (profileExtension != null)
                    {
                        profileExtension.AlertsOffUntil = null;
                        ProfileDataManager.UpdateProfileExtensions(profileExtension);
                    }
                }

                // Unlike UpdateAlertAvailability, the refresh always runs here because the changed
                // user is the current one.
                MembershipProviderEA mp = System.Web.Security.Membership.Provider as MembershipProviderEA;
                if (mp != null)
                {
                    mp.RefreshCurrentIdentity(currentUser.MMIdentity.Name);
                }
                currentUser.MMIdentity.UserInfo.Status = (UserStatus)nNewStatus;

                using (ComponentManager cm = ComponentManager.GetInstance())
                {
                    if (cm != null)
                    {
                        string sCommand = "ClearUserCache";
                        string addressComponent = CXMLMessage.CreateModuleAddress("Internal Profile Manager");
                        string addressWebPortal = CXMLMessage.CreateModuleAddress("mmserver-cfg", "WebPortal");
                        CXMLMessage msgClearCache = CXMLMessage.CreateCommandMessage(0, addressWebPortal, addressComponent, sCommand);
                        cm.SendMessage(msgClearCache);
                    }
                }
            }
        }
        #endregion

        #region Get Image
        public static System.Web.UI.WebControls.Image GetUserImage()
        {
            return new System.Web.UI.WebControls.Image() { ImageUrl = UserManager.GetUserImageUrl() };
        }
        public static string GetUserImageUrl()
        {
            return "../images/stylized/user_dark_16.png";
        }

        /// <summary>
        /// These overloads default size to null (no resizing) and withWebPrefix to true; the
        /// ID-based ones load the image through ProfileDataManager first.
        /// </summary>
        public static string GetProfileImageSource(int nProfileID)
        {
            return GetProfileImageSource(nProfileID, null, true);
        }
        public static string GetProfileImageSource(int nProfileID, int? size)
        {
            return GetProfileImageSource(ProfileDataManager.GetProfileImageByProfileID(nProfileID), size, true);
        }
        public static string GetProfileImageSource(int nProfileID, bool withWebPrefix)
        {
            return GetProfileImageSource(ProfileDataManager.GetProfileImageByProfileID(nProfileID), null, withWebPrefix);
        }
        public static string GetProfileImageSource(int nProfileID, int? size, bool withWebPrefix)
        {
            return GetProfileImageSource(ProfileDataManager.GetProfileImageByProfileID(nProfileID), size, withWebPrefix);
        }
        public static string GetProfileImageSource(FileContent fileContent)
        {
            return GetProfileImageSource(fileContent, null, true);
        }
        public static string GetProfileImageSource(FileContent fileContent, int? size)
        {
            return GetProfileImageSource(fileContent, size, true);
        }
        public static string GetProfileImageSource(FileContent fileContent, bool withWebPrefix)
        {
            return GetProfileImageSource(fileContent, null, withWebPrefix);
        }
        public static string GetProfileImageSource(FileContent fileContent, int? size, bool withWebPrefix)
        {
            // Null content gives an empty string whatever the options.
            if(fileContent == null)
            {
                return string.Empty;
            }

            string imageBase64 = fileContent.Content;
            if (size.HasValue)
            {
                // Resizing starts from the original Content and re-encodes the result as base64
                // before any prefix is added.
                imageBase64 = ImageHelper.ToBase64(ImageHelper.ResizeImage(fileContent.Content, size.Value));
            }
            if(withWebPrefix)
            {
                imageBase64 = ImageHelper.GetBase64PngSource(imageBase64);
            }
            return imageBase64;
        }
        #endregion

        #region Get Entity
        /// <summary>
        /// A missing ID returns null without touching the data layer.
        /// </summary>
        public static Entity GetUserEntity(int? nUserId, int nIconSize)
        {
            if (!nUserId.HasValue)
            {
                return null;
            }
            return GetUserEntity(EntityDataManager.GetEntity(EntityTypes.User, nUserId.Value), nIconSize);
        }

        public static Entity GetUserEntity(Entity entity, int nIconSize)
        {
            if (entity == null)
            {
                return null;
            }

            // The entity's ID must have a value; the entity is changed in place and returned, and
            // Icon is only replaced when a profile image exists.
            FileContent profileImage = ProfileDataManager.GetProfileImageByProfileID(entity.ID.Value);
            if (profileImage != null)
            {
                entity.Icon = GetProfileImageSource(profileImage, nIconSize);
            }
            return entity;
        }
        #endregion

        #region Delete + Unassign with UserDataManager UnassignTenantsOrDeleteUsers

        /// <summary>
        /// Deletes the passed users or, within the tenant of the given administrator, removes them from the administrator's tenants.
        /// </summary>
        /// <returns>The count of the users that have been deleted or unassigned.</returns>
        internal static int UnassignTenantsOrDeleteUsers(int userId, ScopeTypes scope, IEnumerable<int> userIds)
        {
            // A null or empty list returns 0 before any lookup.
            if (userIds == null || userIds.Any() == false) { return 0; }

            if (scope != ScopeTypes.System)
            {
                // Except in the System scope, the list is cut down to users the caller
                // may handle.
                userIds = UserDataManager.GetUserIdsAvailableFor(userId, scope, userIds);
            }
            // Checked again because the filtering can remove every ID.
            if (userIds == null || userIds.Any() == false) { return 0; }

            // Throws when no active admin would be left besides these users, so nothing is
            // deleted or unassigned.
            if (RoleDataManager.GetActiveAdminCount(userIds) == 0)
            {
                throw new WebUIException(WebUIException.MMErrors.NoAdmin);
            }

            // Every scope except Tenant deletes the users outright.
            if (scope != ScopeTypes.Tenant)
            {
                UserDataManager.DeleteUsers(userIds);
                // The count is taken over the IDs handed to DeleteUsers, not reported back by the
                // deletion.
                return userIds.Count();
            }

            // Tenant scope: the caller's own tenants define what can be removed, and a caller with
            // no tenants affects nobody.
            List<int> tenantIDs = TenantDataManager.GetTenantIdsOfEntity(userId, EntityTypes.User);

            if (tenantIDs == null || tenantIDs.Any() == false)
            {
                return 0;
            }

            Dictionary<int, List<int>> userTenants = TenantDataManager.GetTenantIdsOfEnties(userIds, EntityTypes.User);

            // Users whose every tenant belongs to the caller are deleted outright; a user with an
            // empty tenant list also qualifies, since All is true over no elements. The query is
            // deferred and is evaluated again at each use below.
            IEnumerable<int> userIdsToDelete = (
                from ut in userTenants
                where ut.Value.All(t => tenantIDs.Contains(t))
                select ut.Key);

            int usersAffected = userIdsToDelete.Count();

            // The remaining users lose only the caller's tenants. Example: caller tenants {1,2}; A
            // in {1} is deleted, B in {1,3} is cut to {3} and counted if SetTenantsOfUser
            // succeeds, C in {3} is left as is, giving 2.
            foreach (int userIdToUnassign in userTenants.Keys.Where(uid => userIdsToDelete.Contains(uid) == false))
            {
                List<int> userTenantsBefore = userTenants[userIdToUnassign];
                List<int> userTenantsAfter = userTenantsBefore.Where(t => tenantIDs.Contains(t) == false).ToList();

                if (userTenantsBefore.Count != userTenantsAfter.Count && TenantDataManager.SetTenantsOfUser(userIdToUnassign, userTenantsAfter))
                {
                    usersAffected++;
                }
            }
            // Deletion runs after the unassignments; users absent from the tenant dictionary are
            // neither deleted nor counted.
            if (userIdsToDelete.Any())
            {
                UserDataManager.DeleteUsers(userIdsToDelete);
            }
            return usersAffected;
        }

        #endregion
    }
}
