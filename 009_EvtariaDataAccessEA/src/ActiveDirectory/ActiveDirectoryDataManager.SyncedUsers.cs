/*
 * Reads and writes the profiles that are linked to Active Directory. A shared query treats a
 * profile as synced when it is registered as a Profile-type directory object or has a non-empty
 * DISTNAME; listing and counting build on that query. Single lookups by GUID or distinguished name
 * check the directory-object table first and then fall back to the profile's DISTNAME. Insert and
 * update write the profile first, then its directory info, then its voice and Cisco contact
 * addresses.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Profiles;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
  public partial class ActiveDirectoryDataManager : BaseDataManager
  {
    /// <summary>
    /// A profile qualifies if its ID appears as the ObjectID of a Profile-type directory object, or
    /// if its DISTNAME is neither null nor empty.
    /// </summary>
    private static IQueryable<MMPROFILE> GetSyncedUsersQuery(MMEADataContext context)
    {
      return from p in context.MMPROFILEs
             let profileIds = from o in context.ActiveDirectoryObjects
                              where o.ObjectType == (int)ObjectTypes.Profile
                              select o.ObjectID
             where profileIds.Contains(p.ID) || (p.DISTNAME != null && p.DISTNAME != string.Empty)
             select p;
    }

    public static List<UserInfo> GetSyncedUsers()
    {
      return ExecuteNonTableLocking(context =>
      {
        return GetSyncedUsersQuery(context).Select(p => p.ToUserInfo(true)).ToList();
      }, 180);
    }

    /// <summary>
    /// Returns null for null or empty input, and an empty list when nothing matches. A duplicate
    /// entry in the input adds the same user to the result again.
    /// </summary>
    public static List<UserInfo> GetSyncedUsers(List<ActiveDirectoryInfo> listADInfos)
    {
      if (listADInfos == null || listADInfos.Count == 0)
      {
        return null;
      }

      // All synced users are loaded once and then matched in memory, instead of querying once per
      // input entry.
      var syncedProfiles = GetSyncedUsers(); // Keep this sequence, so that we do not query for the same profile more than once.

      var listUserInfos = new List<UserInfo>();
      foreach (var info in listADInfos)
      {
        var strDistName = info.DistinguishedName;
        var strDistNameLdap = $"LDAP://{info.DistinguishedName}".ToLower();

        // The first profile wins if its GUID, its exact distinguished name or the lowercased LDAP
        // form matches.
        var user = syncedProfiles.FirstOrDefault(
          p => p.ActiveDirectory != null
          && (
            p.ActiveDirectory.Guid == info.Guid
            || p.ActiveDirectory.DistinguishedName == strDistName
            || p.ActiveDirectory.DistinguishedName == strDistNameLdap
          )
        );
        if (user != null)
        {
          listUserInfos.Add(user);
        }
      }

      return listUserInfos;
    }

    public static int GetSyncedUserCount()
    {
      return ExecuteNonTableLocking(context =>
      {
        return GetSyncedUsersQuery(context).Count();
      }, 180);
    }

    public static UserInfo GetSyncedUser(string strGuid, string strDistinguishedName)
    {
      return ExecuteNonTableLocking(context =>
      {
        // GetSyncedUserId makes its own ExecuteNonTableLocking call rather than using this
        // context.
        var profileId = GetSyncedUserId(strGuid, strDistinguishedName);
        if (profileId.HasValue)
        {
          return (from p in context.MMPROFILEs
                  where p.ID == profileId.Value
                  select p.ToUserInfo(true)).FirstOrDefault();
        }

        return null;
      }, 180);
    }

    public static int? GetSyncedUserId(string strGuid, string strDistinguishedName)
    {
      return ExecuteNonTableLocking(context =>
      {
        var strDistName = strDistinguishedName;
        var strDistNameLdap = $"LDAP://{strDistinguishedName}".ToLower();

        // If no row matches, FirstOrDefault can yield 0 rather than null, so the check below
        // treats 0 as not found.
        int? profileId = context.ActiveDirectoryObjects.Where(a =>
          a.ObjectType == (int)ObjectTypes.Profile
          && (a.Guid == strGuid
            || a.DistinguishedName == strDistName
            || a.DistinguishedName == strDistNameLdap)
        ).Select(a => a.ObjectID).FirstOrDefault();
        if (profileId.HasValue && profileId.Value > 0)
        {
          return profileId;
        }

        // This fallback lowercases the stored DISTNAME. It then compares that value with the
        // argument as given and with the lowercased LDAP form.
        profileId = context.MMPROFILEs
          .Where(p => p.DISTNAME.ToLower() == strDistName || p.DISTNAME.ToLower() == strDistNameLdap)
          .Select(p => p.ID).FirstOrDefault();
        if (profileId.HasValue && profileId.Value > 0)
        {
          return profileId;
        }

        return null;
      }, 180);
    }

    /// <summary>
    /// Directory info is written only if InsertProfile returned an ID. Addresses are written only
    /// when both that ID and Addresses are present. Mobile and Home go in as voice media, and the
    /// Cisco IP phone goes in as push-IP media.
    /// </summary>
    public static void InsertSyncedUser(UserInfo userInfo)
    {
      if (userInfo == null)
      {
        return;
      }

      Logger.LogDebug($"Inserting Profile {userInfo.ActiveDirectory?.Guid}...");

      var profileId = ProfileDataManager.InsertProfile(userInfo);
      if (!profileId.HasValue)
      {
        return;
      }

      if (userInfo.ActiveDirectory != null)
      {
        Logger.LogDebug($"SetActiveDirectoryInfo {userInfo.ActiveDirectory.Guid}...");
        ActiveDirectoryDataManager.SetActiveDirectoryInfo(ObjectTypes.Profile, profileId.Value, userInfo.ActiveDirectory);
      }

      Logger.LogDebug($"UpdateContactAddresses {userInfo.ActiveDirectory?.Guid} ({profileId})...");
      if (userInfo.Addresses != null)
      {
        MediaDataManager.UpdateContactAddress(profileId.Value, MEDIA_TYPE_VOICE, "Mobile", null, userInfo.Addresses.VoiceMobile);
        MediaDataManager.UpdateContactAddress(profileId.Value, MEDIA_TYPE_VOICE, "Home", null, userInfo.Addresses.VoiceHome);
        MediaDataManager.UpdateContactAddress(profileId.Value, MEDIA_TYPE_PUSH_IP, "Cisco", "CISCO", userInfo.Addresses.CiscoIpPhone);
      }

      Logger.LogDebug($"Profile {userInfo.ActiveDirectory?.Guid} ({profileId}) inserted.");
    }

    /// <summary>
    /// The directory and address updates use userInfo.Id, so the caller must already have set it to
    /// the existing profile's ID. bRoleUpdateRequired is only passed through to UpdateProfile.
    /// </summary>
    public static void UpdateSyncedUser(UserInfo userInfo, bool bRoleUpdateRequired)
    {
      if (userInfo == null)
      {
        return;
      }

      ProfileDataManager.UpdateProfile(userInfo, true, bRoleUpdateRequired);

      if (userInfo.ActiveDirectory != null)
      {
        ActiveDirectoryDataManager.SetActiveDirectoryInfo(ObjectTypes.Profile, userInfo.Id, userInfo.ActiveDirectory);
      }

      if (userInfo.Addresses != null)
      {
        MediaDataManager.UpdateContactAddress(userInfo.Id, MEDIA_TYPE_VOICE, "Mobile", null, userInfo.Addresses.VoiceMobile);
        MediaDataManager.UpdateContactAddress(userInfo.Id, MEDIA_TYPE_VOICE, "Home", null, userInfo.Addresses.VoiceHome);

        MediaDataManager.UpdateContactAddress(userInfo.Id, MEDIA_TYPE_PUSH_IP, "Cisco", "CISCO", userInfo.Addresses.CiscoIpPhone);
      }
    }
  }
}
