/*
 * Exposes four script-callable web methods that list, search, add and remove the owners of an
 * entity, each passing an internal action to PerformWebMethodAction. Every action first checks
 * edit permission on the entity ID and type and returns the shared NoPermissionResult if it fails.
 * Reads pass the current user's ID and global-admin flag to OwnershipDataManager. Adding writes
 * the owner and then reads the owner list back, so the caller gets the updated list in one call.
 * Removing returns no list.
 */
using System.Linq;
using System.Web.Services;
using System.Web.Script.Services;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.Web.Http;
using Evtaria.Web.Security.EnterpriseAlert;

/// <summary>
/// Exposes services related to entity ownership.
/// </summary>
[WebService(Namespace = "http://localhost")]
[ScriptService]
public class OwnershipService : BaseWebService
{
    #region WebMethods

    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public PageMethodResult GetOwners(int nEntityID, EntityTypes nEntityType)
    {
        return PerformWebMethodAction(() => GetOwnersAction(nEntityID, nEntityType), true);
    }

    /// <summary>
    /// EnableSession makes the session reachable from HttpContext, which GetAvailableOwnersAction
    /// reads to find the selected tenants.
    /// </summary>
    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public PageMethodResult GetAvailableOwners(int nEntityID, EntityTypes nEntityType, string strSearch)
    {
        return PerformWebMethodAction(() => GetAvailableOwnersAction(nEntityID, nEntityType, strSearch), true);
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public PageMethodResult AddOwner(int nEntityID, EntityTypes nEntityType, int nProfileID)
    {
        return PerformWebMethodAction(() => AddOwnerAction(nEntityID, nEntityType, nProfileID), true);
    }

    [WebMethod(EnableSession = true)]
    [ScriptMethod]
    public PageMethodResult RemoveOwner(int nEntityID, EntityTypes nEntityType, int nProfileID)
    {
        return PerformWebMethodAction(() => RemoveOwnerAction(nEntityID, nEntityType, nProfileID), true);
    }

    #endregion

    #region Actions

    internal PageMethodResult GetOwnersAction(int nEntityID, EntityTypes type)
    {
        // The permission check runs before any data access, so a caller without edit rights reads
        // and writes nothing.
        if (!RoleManager.HasEditEntityPermissions(nEntityID, type))
        {
            return NoPermissionResult;
        }
        var user = MMIdentity.Current;
        var result = OwnershipDataManager.GetOwners(user.ID, user.IsGlobalAdmin, nEntityID, type);

        var resultObject = new PageMethodResult
        {
            Status = PAGE_METHOD_STATUS_OK,
            Result = result,
            StatusDescription = string.Empty
        };

        return resultObject;
    }

    internal PageMethodResult GetAvailableOwnersAction(int nEntityID, EntityTypes type, string strSearch)
    {
        if (!RoleManager.HasEditEntityPermissions(nEntityID, type))
        {
            return NoPermissionResult;
        }
        var user = MMIdentity.Current;
        // The null-conditionals mean a missing HttpContext gives a null session, and a null tenant
        // selection gives a null array instead of throwing.
        var session = HttpContextManager.GetCurrentHttpContext()?.Session;
        int[] tenantIDs = TenantSelectionManager.GetSelectedTenantIDs(session, type)?.ToArray();
        // The search text and tenant IDs go to the data layer unchanged, and the list it returns
        // is sent as the result.
        var result = OwnershipDataManager.GetAvailableOwners(user.ID, user.IsGlobalAdmin, nEntityID, type, strSearch, tenantIDs);

        var resultObject = new PageMethodResult
        {
            Status = PAGE_METHOD_STATUS_OK,
            Result = result,
            StatusDescription = string.Empty
        };

        return resultObject;
    }

    internal PageMethodResult AddOwnerAction(int nEntityID, EntityTypes type, int nProfileID)
    {
        if (!RoleManager.HasEditEntityPermissions(nEntityID, type))
        {
            return NoPermissionResult;
        }
        var user = MMIdentity.Current;
        // The new owner is always stored as a User entity identified by nProfileID. The owner list
        // is then read again so the response shows the state after the write.
        OwnershipDataManager.AddOwner(type, nEntityID, EntityTypes.User, nProfileID);
        var result = OwnershipDataManager.GetOwners(user.ID, user.IsGlobalAdmin, nEntityID, type);

        var resultObject = new PageMethodResult
        {
            Status = PAGE_METHOD_STATUS_OK,
            Result = result
        };

        return resultObject;
    }

    internal PageMethodResult RemoveOwnerAction(int nEntityID, EntityTypes type, int nProfileID)
    {
        if (!RoleManager.HasEditEntityPermissions(nEntityID, type))
        {
            return NoPermissionResult;
        }
        // The owner is removed as a User entity. The result is null, so a client that needs the
        // new list must call GetOwners again.
        OwnershipDataManager.RemoveOwner(type, nEntityID, EntityTypes.User, nProfileID);

        var resultObject = new PageMethodResult
        {
            Status = PAGE_METHOD_STATUS_OK,
            Result = null
        };

        return resultObject;
    }

    #endregion

    /// <summary>
    /// This is an instance field that all four actions return when the permission check fails. Its
    /// message comes from the user-message resources.
    /// </summary>
    PageMethodResult NoPermissionResult = new PageMethodResult
    {
        Status = "ERROR",
        Result = null,
        StatusDescription = Resources.UserMessages.ERROR_ENTITY_PERMISSION
    };
}
