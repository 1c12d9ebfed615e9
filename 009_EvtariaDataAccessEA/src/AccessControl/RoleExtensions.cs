/*
 * Converts role data between database entities (Role, ProfileRole, RolePermission, Permission) and
 * the contract types the data layer returns; for RoleInfo it also converts back onto the entity.
 * The in-memory conversions fill their common fields through the RoleInfo Update method, so
 * ToRoleInfo and ToRoleDetails differ only in how the member count and lists are supplied. The
 * IQueryable forms repeat these mappings as Select projections. They use plain casts instead of
 * EnumHelper, so an unmapped stored value stays as is rather than becoming Custom or None. The
 * tenant variant also limits members to those sharing a Site scope with a given user.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.AccessControl
{
   public static class RoleExtensions
   {

      /// <summary>
      /// Conversion Role DBO to RoleInfo contract
      /// </summary>
      public static RoleInfo ToRoleInfo(this Role role)
      {
         // The member count comes from the role's ProfileRoles collection; use the overload that
         // takes membersCount when the count is already known.
         if (role == null) { return null; }
         return role.ToRoleInfo(role.ProfileRoles.Count());
      }
      public static RoleInfo ToRoleInfo(this Role role, int membersCount)
      {
         if (role == null) { return null; }

         RoleInfo roleInfo = new RoleInfo();
         // MemberCount is taken only from membersCount, never from the role itself.
         roleInfo.Update(role, membersCount);
         return roleInfo;
      }

      /// <summary>
      /// Values stored in the database that map to no enum member become RoleTypes.Custom or
      /// RoleOptions.None instead of failing.
      /// </summary>
      public static void Update(this RoleInfo roleInfo, Role role, int membersCount)
      {
         // Unlike the reverse Update, this has no null guard, so both role and roleInfo must be
         // non-null.
         roleInfo.ID = role.ID;
         roleInfo.Name = role.Name;
         roleInfo.Enabled = role.Enabled;
         roleInfo.Type = EnumHelper.ConvertEnum(role.Type, RoleTypes.Custom);
         roleInfo.Options = EnumHelper.ConvertEnum(role.Options, RoleOptions.None);
         roleInfo.Description = role.Description;
         roleInfo.MemberCount = membersCount;
      }

      public static void Update(this Role role, RoleInfo roleInfo, int? createdBy = null)
      {
         if (role == null || roleInfo == null) { return; }

         // The key is copied only onto an entity that has none yet, so an existing entity keeps
         // its ID. For example, role.ID 7 with roleInfo.ID 9 stays 7.
         if (role.ID == 0)
         {
            role.ID = roleInfo.ID;
         }
         role.Name = roleInfo.Name;
         role.Description = roleInfo.Description;
         role.Enabled = roleInfo.Enabled;
         // The enum's integer value is written straight back; nothing maps Custom or None back to
         // an earlier stored value.
         role.Type = (int)roleInfo.Type;
         role.Options = (int)roleInfo.Options;
         // CreatedBy is replaced only when createdBy is given, so a call without it keeps the
         // current creator.
         role.CreatedBy = createdBy.HasValue ? createdBy.Value : role.CreatedBy;
      }


      /// <summary>
      /// Conversion Role DBO to RoleDetails contract
      /// </summary>
      public static RoleDetails ToRoleDetails(this Role role, List<UserRoleInfo> members, List<PermissionInfo> permissions)
      {
         // members must be non-null because its Count is read; both lists are stored by reference,
         // not copied.
         if (role == null) return null;

         RoleDetails roleInfo = new RoleDetails();
         roleInfo.Update(role, members.Count);
         roleInfo.Members = members;
         roleInfo.Permissions = permissions;
         return roleInfo;
      }


      /// <summary>
      /// Requires a non-null role, since this overload has no null guard.
      /// </summary>
      internal static RoleBasicInfo ToRoleBasicInfo(this Role role)
      {
         return new RoleBasicInfo
         {
            ID = role.ID,
            Name = role.Name,
            Type = EnumHelper.ConvertEnum(role.Type, RoleTypes.Custom),
            Options = EnumHelper.ConvertEnum(role.Options, RoleOptions.None)
         };
      }

      internal static RoleBasicInfo ToRoleBasicInfo(this ProfileRoleInfo roleInfo)
      {
         // The enum fields are already typed on ProfileRoleInfo, so they are copied without
         // conversion.
         if (roleInfo == null) { return null; }

         return new RoleBasicInfo
         {
            ID = roleInfo.ID,
            Name = roleInfo.Name,
            Type = roleInfo.Type,
            Options = roleInfo.Options
         };
      }

      public static RoleBasicInfo ToRoleBasicInfo(this RoleInfo roleInfo)
      {
         // Enabled, Description and MemberCount are not carried over into the basic form.
         if (roleInfo == null) { return null; }

         return new RoleBasicInfo
         {
            ID = roleInfo.ID,
            Name = roleInfo.Name,
            Type = roleInfo.Type,
            Options = roleInfo.Options
         };
      }



      /// <summary>
      /// Conversion ProfileRole DBO to ProfileRoleInfo contract
      /// </summary>
      internal static ProfileRoleInfo ToProfileRoleInfo(this ProfileRole profileRole)
      {
         RoleTypes roleTypes = RoleTypes.Custom;
         RoleOptions roleOptions = RoleOptions.None;
         ProfileRoleOptions profileRoleOptions = ProfileRoleOptions.None;

         var role = profileRole.Role;
         // A link row with no loaded role yields null rather than a partly filled result.
         if (role == null) return null;

         // TryParseToEnum results are not checked; a stored value that fails to parse leaves
         // whatever the out argument holds, so the Custom and None defaults set above may not
         // survive the call.
         EnumHelper.TryParseToEnum(role.Type, out roleTypes);
         // A null Options column is treated as 0 before parsing; Type is parsed as stored.
         EnumHelper.TryParseToEnum(role.Options ?? 0, out roleOptions);
         EnumHelper.TryParseToEnum(profileRole.Options ?? 0, out profileRoleOptions);

         // Only ProfileRoleOptions comes from the link row. MemberCount counts every profile
         // holding the role, not just this one.
         return new ProfileRoleInfo
         {
            ID = role.ID,
            Name = role.Name,
            Enabled = role.Enabled,
            Type = roleTypes,
            Options = roleOptions,
            ProfileRoleOptions = profileRoleOptions,
            Description = role.Description,
            MemberCount = role.ProfileRoles.Count()
         };
      }

      /// <summary>
      /// Query forms of the conversions above, so the projections run in the database.
      /// </summary>
      internal static IQueryable<RoleBasicInfo> ToRoleBasicInfos(this IQueryable<Role> roles)
      {
         // A null Options becomes 0, and the casts keep values that match no enum member.
         return roles.Select(r => new RoleBasicInfo
         {
            ID = r.ID,
            Name = r.Name,
            Type = (RoleTypes)r.Type,
            Options = (RoleOptions)(r.Options ?? 0)
         });
      }

      internal static IQueryable<ProfileRoleInfo> ToProfileRoleInfos(this IQueryable<Role> roles)
      {
         // ProfileRoleOptions is not set here, so it keeps its default, unlike ToProfileRoleInfo.
         return roles.Select(r => new ProfileRoleInfo
         {
            ID = r.ID,
            Name = r.Name,
            Enabled = r.Enabled,
            Type = (RoleTypes)r.Type,
            Options = (RoleOptions)(r.Options ?? 0),
            Description = r.Description,
            MemberCount = r.ProfileRoles.Count()
         });
      }

      internal static IQueryable<RoleDetails> ToRoleDetails(this IQueryable<Role> roles)
      {
         // Each member is read from the linked MMPROFILE row (ID, PROFNAME, ADRNAME). Permissions
         // use the same mapping as the RolePermission form of ToPermissionInfos.
         return roles.Select(r => new RoleDetails
         {
            ID = r.ID,
            Name = r.Name,
            Enabled = r.Enabled,
            Type = (RoleTypes)r.Type,
            Options = (RoleOptions)(r.Options ?? 0),
            Description = r.Description,
            MemberCount = r.ProfileRoles.Count(),
            Members = r.ProfileRoles.Select(pr => new UserRoleInfo
            {
               Id = pr.MMPROFILE.ID,
               Name = pr.MMPROFILE.PROFNAME,
               FullName = pr.MMPROFILE.ADRNAME
            }).ToList(),
            Permissions = r.RolePermissions.Select(rp => new PermissionInfo
            {
               PermissionID = rp.Permission,
               Scope = rp.Scope,
               PermissionOptionsRaw = rp.Options ?? 0
            }).ToList()
         });
      }

      /// <summary>
      /// As ToRoleDetails, but lists and counts only the members whose site is one of the user's
      /// Site scopes.
      /// </summary>
      internal static IQueryable<RoleDetails> ToRoleDetailsTenant(this IQueryable<Role> roles, MMEADataContext context, int userId)
      {
         // A member passes the filter when some Site scope row with EntityID equal to userId has
         // the same ScopeID as a Site scope of the member's profile. For example, if the user has
         // sites 3 and 5, a member on site 5 is included and a member only on site 4 is not.
         // MemberCount and Members use the same predicate, so the count matches the list length. A
         // user with no Site scopes sees zero members but still gets the role and its permissions.
         return roles.Select(r => new RoleDetails
         {
            ID = r.ID,
            Name = r.Name,
            Enabled = r.Enabled,
            Type = (RoleTypes)r.Type,
            Options = (RoleOptions)(r.Options ?? 0),
            Description = r.Description,
            MemberCount = r.ProfileRoles.Count(pr => context.ProfileScopes.Any(s => s.ScopeType == (int)ScopeTypes.Site && s.EntityID == userId && pr.MMPROFILE.ProfileScopes.Any(ps => ps.ScopeType == (int)ScopeTypes.Site && ps.ScopeID == s.ScopeID))),
            Members = r.ProfileRoles.Where(pr => context.ProfileScopes.Any(s => s.ScopeType == (int)ScopeTypes.Site && s.EntityID == userId && pr.MMPROFILE.ProfileScopes.Any(ps => ps.ScopeType == (int)ScopeTypes.Site && ps.ScopeID == s.ScopeID))).Select(pr => new UserRoleInfo
            {
               Id = pr.MMPROFILE.ID,
               Name = pr.MMPROFILE.PROFNAME,
               FullName = pr.MMPROFILE.ADRNAME
            }).ToList(),
            Permissions = r.RolePermissions.Select(rp => new PermissionInfo
            {
               PermissionID = rp.Permission,
               Scope = rp.Scope,
               PermissionOptionsRaw = rp.Options ?? 0
            }).ToList()
         });
      }

      internal static IQueryable<PermissionInfo> ToPermissionInfos(this IQueryable<Permission> permissions)
      {
         // Only ID and AllowedScopes are set; Scope and PermissionOptionsRaw keep their defaults,
         // because a Permission row describes the permission, not a grant.
         return permissions.Select(p => new PermissionInfo
         {
            PermissionID = p.ID,
            AllowedScopes = p.AllowedScopes
         });
      }

      internal static IQueryable<PermissionInfo> ToPermissionInfos(this IQueryable<RolePermission> rolePermissions)
      {
         // Each row is one grant of a permission to a role at a scope; a null Options becomes 0.
         return rolePermissions.Select(rp => new PermissionInfo
         {
            PermissionID = rp.Permission,
            Scope = rp.Scope,
            PermissionOptionsRaw = rp.Options ?? 0
         });
      }
   }
}
