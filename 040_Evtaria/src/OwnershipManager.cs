/*
 * Supports choosing and assigning owners of an access-controlled resource. GetAvailableOwners
 * restores the user context from session, then answers owner-name lookups for a prefix and keeps
 * each result briefly in the session cache. AddOwner checks three things about the named profile:
 * that it exists, that the user may pick it under the given tenants, and that it has no
 * permissions on the list yet. It then creates the access item if needed, grants the profile a
 * permission entry and returns the access-control id the caller should keep.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Web.UI.Tenants;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.Http;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Models.Profiles;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Common.Exceptions;

public class OwnershipManager
{
    public static string[] GetAvailableOwners(EntityTypes entityType, int aclID, string prefix, int take)
    {
        MMIdentity.RestoreUserContextFromSession(true);

        var user = MMIdentity.Current?.UserInfo;
        if (user == null)
        {
            return new string[] {};
        }

        // A negative aclID means there is no access list yet, so the only candidate offered is the
        // current user's own name.
        if (aclID < 0)
        {
            // current user is the owner
            return new[] { user.FullName };
        }

        // The cache key is the prefix alone. The TimeSpan argument is in milliseconds, so entries
        // live for 150 ms.
        var cacheKey = prefix;
        var availableOwners = SessionCache.Get(cacheKey) as string[];

        if (availableOwners == null)
        {
            // NEW Tenant ownership
            var tenantIds = TenantSelectionManager.GetSelectedTenantIDs(HttpContextManager.GetCurrentHttpContext()?.Session, entityType)?.ToArray();

            availableOwners =
        AccessControlManager.GetAvailableOwnerNames(user.Id, user.IsGlobalAdmin(), aclID, prefix, take, tenantIds)
            .ToArray();

            SessionCache.Add(cacheKey, availableOwners, new TimeSpan(0, 0, 0, 0, 150));
        }

        return availableOwners;
    }

    public static int AddOwner(UserInfo user, int aclID, ResourceType resourceType, string ownerName, int[] tenantIds, out Evtaria.DataAccess.EA.Database.MMPROFILE profile)
    {
        profile = null;
        // A null or empty owner name leaves everything untouched and returns the aclID passed in,
        // with profile set to null.
        if (string.IsNullOrEmpty(ownerName))
        {
            return aclID;
        }

        ownerName = ownerName.Trim();
        profile = ProfileDataManager.GetProfileByFullname(ownerName);
        if (profile == null)
        {
            throw new ApplicationException(string.Format(Resources.UserMessages.ERROR_USERNAME_NOT_FOUND, ownerName));
        }

        // NEW Tenant selection
        if (!AccessControlManager.IsAvailableOwner(user.Id, user.IsGlobalAdmin(), profile.ID, tenantIds))
        {
            // Both rejections use the same not-found message, so the caller cannot tell an unknown
            // name from one that is outside the permitted owners.
            throw new ApplicationException(string.Format(Resources.UserMessages.ERROR_USERNAME_NOT_FOUND, ownerName));
        }

        if(aclID > 0 && AccessControlManager.HasPermissions(aclID, profile.ID))
        {
            throw new ApplicationException(String.Format(Resources.UserMessages.ERROR_USER_ALREADY_HAS_PERMISSION, ownerName));
        }

        int managePermission = 11;

        // A new access item is created when aclID is zero or negative, or when no permissions are
        // stored for it. The new id replaces aclID and is what gets returned, so callers must
        // store the returned value rather than the one they passed.
        if (aclID <= 0 || AccessControlManager.GetPermissions(aclID) == null)
        {
            aclID = AccessControlManager.InsertAccessItem(resourceType);
        }
        AccessControlManager.InsertPermission(aclID, AccountType.Profile, profile.ID, managePermission);
        return aclID;
    }
}
