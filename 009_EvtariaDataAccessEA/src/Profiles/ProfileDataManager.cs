/*
 * Reads and writes user profile rows through LINQ to SQL data contexts. It also covers the related
 * extension, contact address, role, scope, team membership and image data. Most public methods
 * open their own context in a using block, query or change it, call SubmitChanges where they
 * write, and dispose it. Overloads that take a context leave disposal, and sometimes the submit,
 * to the caller. Methods returning IQueryable build a deferred query that must be enumerated while
 * that context is alive. Profile images pass through a static cache that is shared by every caller
 * and keeps entries for thirty minutes. Inserts submit twice because the password hash needs the
 * database-assigned id.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace Evtaria.DataAccess.EA.Profiles
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Data;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Security.Cryptography;
	using System.Linq.Expressions;
	
	
	
	using Evtaria.Common.Security;
	using Evtaria.Common.Collections;
	using Evtaria.Common.Conversion;
	using Evtaria.Common.Definitions;
	using Evtaria.Common.Definitions.EnterpriseAlert;
	using Evtaria.Common.Logging;
	using Evtaria.DataAccess.EA.Accounts;
	using Evtaria.DataAccess.EA.AccessControl;
	using Evtaria.DataAccess.EA.Database;
	using Evtaria.DataAccess.EA.Media;
	using Evtaria.DataAccess.EA.Tenants;
	using Evtaria.Models.AccessControl;
	using Evtaria.Models.Profiles;
	using FileContent = Evtaria.DataAccess.EA.Database.FileContent;


	

	/// <summary>
	/// All members are static; the only state kept between calls is the image cache and the tenant
	/// query delegate declared near the end of the class.
	/// </summary>
	public  class ProfileDataManager : BaseDataManager
	{
		/// <summary>
		/// The teams the profile is a member or manager of, each with its member count, time zone,
		/// the membership's options, and whether the manager may edit it in his scope.
		/// </summary>
		public static List<ProfileMembershipInfo> GetMembershipInfos(int managerId, ScopeTypes scope, bool isGSA, int nProfileID)
		{
			// A single context serves the membership query and the per-row subqueries, so they are
			// all sent as one SQL statement.
			using (MMEADataContext context = GetDataContext())
			{
				// One row per escalation record of the profile, joined to its team. MemberCount
				// counts every escalation row of the team, not just this profile's, and TimeZoneId
				// is null when the team has no matching time zone.
				var memberships = (from m in context.MMESCALATIONs
								   join t in context.MMESCGROUPs on m.TeamID equals t.ID
								   where m.ProfileID == nProfileID
								   orderby t.ESCGROUP
								   select new
								   {
									   Team = t,
									   m.OPTIONS,
									   MemberCount = context.MMESCALATIONs.Count(x => x.TeamID == t.ID),
									   TimeZoneId = context.TimeZones.Where(tz => tz.ID == t.TimeZoneID).Select(tz => tz.TimeZoneID).FirstOrDefault()
								   }).ToList();

				// A profile can have several escalation rows in one team, so rows are grouped by
				// team id and the first kept. LINQ to Objects grouping keeps first-seen order,
				// which preserves the ordering by team name. The permission check runs once per
				// distinct team after the query has been materialised.
				return memberships.GroupBy(m => m.Team.ID).Select(g => g.First()).Select(m => new ProfileMembershipInfo
				{
					ID = m.Team.ID,
					Name = m.Team.ESCGROUP,
					Description = m.Team.DESCRIPTION,
					Active = m.Team.GROUPACTIVE == 1,
					MemberCount = m.MemberCount,
					TimeZoneId = m.TimeZoneId,
					Options = m.OPTIONS,
					HasEditTeamPermissions = Teams.ServiceTeamDataManager.IsTeamAvailableFor(managerId, scope, isGSA, m.Team.ID)
				}).ToList();
			}
		}

		public static Evtaria.Common.Definitions.UserStatus GetUserStatus(int nId)
		{
		    using (MMEADataContext context = GetDataContext())
		    {
		        // FirstOrDefault on a nullable projection gives null both when no profile has this
		        // id and when its status column is null.
		        int? iProfileStatus = context.MMPROFILEs
		                                .Where(profile => profile.ID == nId)
		                                .Select(profile => profile.PROFSTATUS)
		                                .FirstOrDefault();

		        if (iProfileStatus == null)
		        {
		            // A missing profile and a null status are both reported as Online.
		            return UserStatus.Online;
		        }

		        // Online is also passed as the fallback for a stored number that does not convert
		        // to a UserStatus value.
		        return EnumHelper.ConvertEnum<Evtaria.Common.Definitions.UserStatus>(iProfileStatus.Value, UserStatus.Online);
            }
		}

		public static List<UserBasicInfo> GetUserBasicInfos(IEnumerable<int> profileIds, bool bReturnUsersNotInList = false)
		{
		    using (MMEADataContext context = GetDataContext())
		    {
		        // Every profile row is loaded, and the id filter is applied in memory, so the cost
		        // grows with the whole table rather than with the size of profileIds.
		        var records = context.MMPROFILEs.ToList();

		        if (bReturnUsersNotInList)
		        {
		            // Remove profiles which are in the profile Id list
		            records.RemoveAll(p => profileIds.Contains(p.ID));
		        }
		        else
		        {
		            // Remove profiles which are not in the profile Id list
		            records.RemoveAll(p => !profileIds.Contains(p.ID));
                }

		        // Sorted by full name after the conversion; an empty profileIds gives an empty
		        // list, or every profile when bReturnUsersNotInList is true.
		        return records.Select(ToUserBasicInfo).OrderBy(u => u.FullName).ToList();
            }
		}

		public static IQueryable<UserBasicInfo> QueryUserBasicInfos(MMEADataContext context, IQueryable<int> profileIds, bool returnUsersNotInList = false)
		{
		    // Both branches are written into one predicate so the flag is evaluated inside the
		    // query and only one SQL statement is built; the result is deferred and bound to the
		    // caller's context.
		    return context.MMPROFILEs
		        .Where(p => (returnUsersNotInList && !profileIds.Contains(p.ID)) || (!returnUsersNotInList && profileIds.Contains(p.ID)))
                .OrderBy(p => p.ADRNAME)
                .Select(p => new UserBasicInfo {  Id = p.ID, Name = p.PROFNAME, FullName = p.ADRNAME });
		}

		public static IQueryable<UserBasicInfo> QueryUserBasicInfosTenant(MMEADataContext context, int userId, int entityId, EntityTypes entityType, IQueryable<int> profileIds, bool returnUsersNotInList = false)
		{
		    // profiles which are in my tenant
		    var tenantUserIds = GetProfileIdsQueryTenant2(context, userId, entityId, entityType);
            
            // The calling user is always kept, even when the tenant query does not return that
            // user's id.
            var query = context.MMPROFILEs.Where(p => p.ID == userId || tenantUserIds.Contains(p.ID));

		    // The include-or-exclude filter is applied after the tenant restriction. With
		    // returnUsersNotInList true, the result is the tenant users (plus the caller) minus
		    // profileIds.
		    query = returnUsersNotInList ? query.Where(p => !profileIds.Contains(p.ID)) : query.Where(p => profileIds.Contains(p.ID));

            // Unlike QueryUserBasicInfos, no ordering is applied here.
            return query.Select(p => new UserBasicInfo {  Id = p.ID, Name = p.PROFNAME, FullName = p.ADRNAME });
		}


		internal static UserRoleInfo ToUserRoleInfo(MMPROFILE profile, ProfileRole profRole)
		{
		    // IsSynchronized is true when the Synchronized bit is set in the role link's Options.
		    // Other bits in the same field do not affect it.
		    return new UserRoleInfo
			{
				Id	          = profile.ID,
				Name	      = profile.PROFNAME,
				FullName      = profile.ADRNAME,
				
                IsSynchronized = (profRole.Options & (int)ProfileRoleOptions.Synchronized) != 0 
			};
		}

		internal static UserBasicInfo ToUserBasicInfo(MMPROFILE profile)
		{
			return new UserBasicInfo
			{
				Id	          = profile.ID,
				Name	      = profile.PROFNAME,
				FullName      = profile.ADRNAME,
			};
		}

		/// <summary>
		/// Returns null for a null input; otherwise a profile filled with the defaults from
		/// CreateMMPROFILE and then overwritten with the fields UpdateMMPROFILE copies.
		/// </summary>
		internal static MMPROFILE ToMMPROFILE(UserInfo userInfo)
		{
			if (userInfo == null)
				return null;

			var profile = CreateMMPROFILE();
			UpdateMMPROFILE(ref profile, userInfo);

			return profile;
		}

		/// <summary>
		/// Does nothing when either argument is null. Fields not assigned below keep their current
		/// values, which for a new profile are the CreateMMPROFILE defaults.
		/// </summary>
		internal static void UpdateMMPROFILE(ref MMPROFILE profile, UserInfo userInfo)
		{
			if (profile == null || userInfo == null)
				return;

			profile.ID             = userInfo.Id;
			profile.PROFNAME       = userInfo.Name;
			profile.ADRNAME        = userInfo.FullName;
			profile.DESCRIPTION    = userInfo.Description;
			profile.PROFSTATUS     = (int)userInfo.Status;
			// A missing Options value is stored as 0 rather than null.
			profile.OPTIONS        = userInfo.Options.HasValue ? userInfo.Options : 0;
			profile.PROFACTIVE     = userInfo.IsActive ? 1 : 0;

			// A null ActiveDirectory part clears the distinguished name, which IsADUser then
			// treats as a non-directory profile.
			profile.DISTNAME       = userInfo.ActiveDirectory != null ? userInfo.ActiveDirectory.DistinguishedName : null;

			profile.ADRDEPARTMENT  = userInfo.Department;
			profile.COSTCENTER     = userInfo.CostCenter;
			profile.MEDIACHAIN     = userInfo.MediaChain;

			// When Addresses is null the six address columns are left untouched instead of being
			// cleared.
			if (userInfo.Addresses != null)
			{
				profile.ADREMAIL   = userInfo.Addresses.EMail;
				profile.ADRMOBILE  = userInfo.Addresses.Mobile;
				profile.ADRPHONE   = userInfo.Addresses.VoiceWork;
				profile.ADRSIP     = userInfo.Addresses.InstantMessage;
				profile.ADRPAGER   = userInfo.Addresses.Pager;
				profile.ADRFAX     = userInfo.Addresses.Fax;
			}
		}

		/// <summary>
		/// Builds an untracked profile whose text columns are mostly empty strings rather than
		/// null. Credits start at -1, the profile is active, and one session is allowed.
		/// </summary>
		internal static MMPROFILE CreateMMPROFILE()
		{
			const int DEFAULT_CREDITS = -1;

			return new MMPROFILE()
			{
				PROFNAME = string.Empty,
				PROFPWD = string.Empty,
				DESCRIPTION = string.Empty,
				COSTCENTER = string.Empty,
				SECURITYLEVEL = 0,
				PROFACTIVE = 1,
				PROFSTATUS = 0,
				DEFAULTSERVICE = "/" + "Internal Remote Manager",
				VALIDFROM = null,
				VALIDUNTIL = null,
				CREDITS = (decimal)DEFAULT_CREDITS,
				ADRWEB = string.Empty,
				INTERFACES = "*",
				ACCESSRIGHTS = "*",
				NEWINFO = 0,
				NOTIFICATIONS = 0,
				PROFMETA = null,
				XTRANSFORM = null,
				DEFPRIORITY = 0,
				MSGTHROUGHPUT = 0,
				DATATHROUGHPUT = 0,
				DEVICETYPE = null,
				ALLOWEDCLIENTS = null,
				MAXSESSIONS = 1,
				ADRNAME = string.Empty,
				ADRDEPARTMENT = string.Empty,
				ADRMOBILE = string.Empty,
				ADRPHONE = string.Empty,
				ADREMAIL = string.Empty,
				ADRSIP = string.Empty,
				ADRPAGER = string.Empty,
				ADRFAX = string.Empty,
				DISTNAME = string.Empty,
				OPTIONS = 0,
				TimeZoneID= null
			};
		}

		/// <summary>
		/// The two ToRoleBasicInfo overloads copy the same two fields from different source types
		/// and return null for a null input.
		/// </summary>
		internal static RoleBasicInfo ToRoleBasicInfo(ProfileRoleInfo roleInfo)
		{
			if (roleInfo == null)
				return null;

			return new RoleBasicInfo
			{
				ID = roleInfo.ID,
				Name = roleInfo.Name
			};
		}

		internal static RoleBasicInfo ToRoleBasicInfo(RoleInfo roleInfo)
		{
			if (roleInfo == null)
				return null;

			return new RoleBasicInfo
			{
				ID = roleInfo.ID,
				Name = roleInfo.Name
			};
		}


		/// <summary>
		/// Finds display names that occur more than once, compared without regard to case. It then
		/// appends the username to each such entry, changing the objects in place.
		/// </summary>
		public static void SetUserNameForDuplicateFullNames(List<Profile> listObjects)
		{
			// GroupBy builds all its groups on first enumeration, so the set of duplicate names is
			// fixed before any DisplayName is changed below.
			var listDuplicateNames = listObjects.GroupBy(g => g.DisplayName, StringComparer.InvariantCultureIgnoreCase).Where(g => g.Count() > 1).Select(g => g.Key);

			foreach (string strDuplicateName in listDuplicateNames)
			{
				// Append username to duplicate fullname
				var items = listObjects.Where(u => u.DisplayName.Equals(strDuplicateName, StringComparison.InvariantCultureIgnoreCase));
				// Example: "Ann Lee" with username "alee" and "ann lee" with username "alee2"
				// become "Ann Lee (alee)" and "ann lee (alee2)". The new text is built from
				// FullName, not from the old DisplayName.
				foreach (var profile in items)
				{
					// Entries lacking a username or a full name keep their duplicate display name.
					if (!string.IsNullOrEmpty(profile.Name) && !string.IsNullOrEmpty(profile.FullName))
					{
						profile.DisplayName = string.Format("{0} ({1})", profile.FullName, profile.Name);
					}
				}
			}
		}


		/// <summary>
		/// Get the number of profiles.
		/// </summary>
		/// <returns>number of profiles</returns>
		public static int GetNumberOfProfiles()
		{
		    // The work is done by the context overload, run through ExecuteNonTableLocking with
		    // 180 as its second argument.
		    return ExecuteNonTableLocking(context => GetNumberOfProfiles(context), 180);
		}

		/// <summary>
		/// Get the number of profiles for a given context.
		/// </summary>
		/// <returns>number of profiles</returns>
		public static int GetNumberOfProfiles(MMEADataContext context)
		{
		    // Projects to the id before counting, so the query is a plain row count.
		    return context.MMPROFILEs
		        .Select(profile => profile.ID)
		        .Count();
	    }


		/// <summary>
		/// Get profiles
		/// </summary>
		/// <param name="nSkip">Entries to skip</param>
		/// <param name="nTake">Take number of entries</param>
		/// <returns>List of profiles</returns>
		public static List<MMPROFILE> GetProfiles(int? nSkip = null, int? nTake = null)
		{
			using (MMEADataContext context = GetDataContext())
			{
				var query = from profile in context.MMPROFILEs
							select profile;

				// Add order by clause
				query = query.OrderBy(q => q.ADRNAME);

				// Paging is applied only when both values are given; with just one of them every
				// profile is returned.
				if (nSkip != null && nTake != null)
				{
					// The ordering by full name comes before Skip and Take so that pages are cut
					// from a defined sequence.
					query = query.Skip(nSkip.Value).Take(nTake.Value);
				}

				return query.ToList();
			}
		}

		/// <summary>
		/// Retrieve a Profile by its given ID
		/// </summary>
		/// <param name="nProfileId">Profile ID</param>
		/// <returns>Profile object</returns>
		public static MMPROFILE GetProfileById(int nProfileId)
		{
			using (MMEADataContext context = GetDataContext())
			{
                // Tracking is off, so the returned entity is not attached to any context and
                // changes to it are not saved by this one.
                context.ObjectTrackingEnabled = false;

				var query = from p in context.MMPROFILEs
							where p.ID == nProfileId
							select p;

				return query.FirstOrDefault();
			}
		}

		/// <summary>
		/// Get Password for a given profile
		/// </summary>
		/// <param name="nProfileId">Profile ID</param>
		/// <returns>Password</returns>
		public static string GetProfilePassword(int nProfileId)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Returns the stored PROFPWD value, or null when no profile has the id.
				return GetProfilePassword(context, nProfileId);
			}
		}

		/// <summary>
		/// Get Password for a given profile
		/// </summary>
		/// <param name="nProfileId">Profile ID</param>
		/// <returns>Password</returns>
		public static string GetProfilePassword(MMEADataContext context, int nProfileId)
		{
            return context.MMPROFILEs.Where(p => p.ID == nProfileId).Select(p => p.PROFPWD).FirstOrDefault();
	    }

		/// <summary>
		/// Get profile by given name
		/// </summary>
		/// <param name="listNames">Names of profiles</param>
		/// <returns>List of profiles</returns>
		public static List<MMPROFILE> GetProfilesByName(List<string> listNames)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// listNames is sent to SQL as an IN list of parameters; an empty list matches
				// nothing.
				return context.MMPROFILEs.Where(p => listNames.Contains(p.PROFNAME)).ToList();
			}
		}

		/// <summary>
		/// Check if a profile with given name (username) exists
		/// </summary>
		/// <param name="strName">Username</param>
		/// <returns>Profile object</returns>
		public static MMPROFILE GetProfileByName(string strName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Exact comparison against PROFNAME; the first match is returned, or null.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME == strName
							select p;

				return query.FirstOrDefault();
			}
		}


		/// <summary>
		/// Check if a profile with given name (username) exists
		/// </summary>
		/// <param name="strName">Username</param>
		/// <returns>Profile object</returns>
		public static MMPROFILE GetADProfileByName(string strName)
		{
		    using (MMEADataContext context = GetDataContext())
		    {
		        // Like GetProfileByName, but only profiles with a non-empty distinguished name,
		        // that is directory profiles, can match.
		        var query = from p in context.MMPROFILEs
		                    where p.PROFNAME == strName && p.DISTNAME != null && p.DISTNAME != ""
		                    select p;

		        return query.FirstOrDefault();
		    }
		}

		/// <summary>
		/// Check if a profile with given FullName exists
		/// </summary>
		/// <param name="strName">FullName</param>
		/// <returns>Profile object</returns>
		public static MMPROFILE GetProfileByFullname(string strName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Both sides are lower-cased so the match ignores case. The text can match either
				// the username or the full name, and with no ordering the first hit is not defined
				// when several match.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME.ToLower() == strName.ToLower() || p.ADRNAME.ToLower() == strName.ToLower()
							select p;

				return query.FirstOrDefault();
			}
		}

		/// <summary>
		/// Check if a profile with given address exists
		/// </summary>
		/// <param name="strAddress">Address</param>
		/// <param name="mediatype">Media type</param>
		/// <returns>Profile object</returns>
		public static MMPROFILE GetProfileByAddress(string strAddress, MediaType.MediaTypes mediatype)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The stored procedure's error message comes back through the ref argument and is
				// not examined.
				string strErrorMessage = "";
				// SingleOrDefault throws InvalidOperationException when the procedure returns more
				// than one profile; GetFirstProfileByAddress below accepts several.
				return context.sp_ProfilesGetByAddress(MediaType.MediaTypesToString(mediatype), strAddress, ref strErrorMessage).SingleOrDefault();
			}
	    }

		/// <summary>
		/// Check if a profile with user name is there
		/// </summary>
		/// <param name="strAddress">Address</param>
		/// <param name="mediatype">Media type</param>
		/// <returns>Profile object</returns>
		public static MMPROFILE GetFirstProfileByAddress(string strAddress, MediaType.MediaTypes mediatype)
		{
			using (MMEADataContext context = GetDataContext())
			{
				string strErrorMessage = "";
				// Same lookup as GetProfileByAddress but takes the first row, so an address shared
				// by several profiles does not throw.
				return context.sp_ProfilesGetByAddress(MediaType.MediaTypesToString(mediatype), strAddress, ref strErrorMessage).FirstOrDefault();
			}
	    }


		/// <summary>
		/// Check if a profile with user name is there
		/// </summary>
		/// <param name="strAddress">Address</param>
		/// <param name="mediatype">Media type</param>
		/// <param name="strFullName">fullname (output parameter)</param>
		/// <returns>username if a profile exists</returns>
		public static string GetProfileOrSubscriptionUserNameByAddress(string strAddress, MediaType.MediaTypes mediatype, out string strFullName)
		{
			// The out value stays empty when nothing is found.
			strFullName = "";

			using (MMEADataContext context = GetDataContext())
			{
				string strErrorMessage = "";
				// The procedure covers profiles and subscription users alike; more than one match
				// makes SingleOrDefault throw.
				sp_ProfilesOrSubscrUsersGetByAddressResult result = (context.sp_ProfilesOrSubscrUsersGetByAddress(MediaType.MediaTypesToString(mediatype), strAddress, ref strErrorMessage).SingleOrDefault());
				if (result == null)
				{
					return null;
				}
				else
				{
					strFullName = result.ADRNAME; 
					return result.PROFNAME;
				}
			}
		}

		/// <summary>
		/// Check if a profile with Fullname or username is there
		/// </summary>
		/// <param name="strName">FullName</param>
		/// <returns>Profile exists</returns>
		public static bool ProfileExistsForFullnameOrUserName(string strName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Same case-insensitive username-or-full-name test as GetProfileByFullname, turned
				// into an EXISTS query.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME.ToLower() == strName.ToLower() || p.ADRNAME.ToLower() == strName.ToLower()
							select p;

				return query.Any();
			}
		}

		/// <summary>
		/// Check if a profile with given FullName exists
		/// </summary>
		/// <param name="strName">FullName</param>
		/// <returns>Profile objects</returns>
		public static List<MMPROFILE> GetProfilesByFullname(string strName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Returns every profile matched by the case-insensitive username-or-full-name
				// test, in no defined order.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME.ToLower() == strName.ToLower() || p.ADRNAME.ToLower() == strName.ToLower()
							select p;

				return query.ToList();
			}
		}

		/// <summary>
		/// Startswith match for username or fullname. Result set is sorted by FullName.
		/// </summary>
		/// <param name="strName">Name/Fullname to search for</param>
		/// <returns>List of Profile objects</returns>
		public static List<AccountInfo> GetBasicProfileInfosStartingWith(string strName, int? nSkip = null, int? nTake = null)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The query is materialised here, before the context created above is disposed.
				return GetBasicProfileInfosStartingWith(context, strName, nSkip, nTake).ToList();
			}
		}

		/// <summary>
		/// Startswith match for username or fullname. Result set is sorted by FullName.
		/// </summary>
		/// <param name="strName">Name/Fullname to search for</param>
		/// <returns>List of Profile objects</returns>
		internal static IQueryable<AccountInfo> GetBasicProfileInfosStartingWith(MMEADataContext context, string strName, int? nSkip = null, int? nTake = null)
		{
            // Case is not folded in code, so how the match treats case depends on the database
            // collation. ItemType carries the security level.
            var query = context.MMPROFILEs
            .Where(p => p.PROFNAME.StartsWith(strName) || p.ADRNAME.StartsWith(strName)) // StartsWith() produces an SQL like "WHERE [t0].[ADRNAME] LIKE @p1" => multi user index seek !!!
            .OrderBy(p => p.ADRNAME)
            .Select(p => new AccountInfo
            {
                AccountType = AccountTypes.Profile,
                ID = p.ID,
                Name = p.PROFNAME,
                FullName = p.ADRNAME,
                ItemType = p.SECURITYLEVEL
            });

	        // As in GetProfiles, paging needs both values; the ordering by full name is applied
	        // before it.
	        if (nSkip != null && nTake != null)
	        {
                query = query.Skip(nSkip.Value).Take(nTake.Value);
	        }

            // Deferred; the caller's context must still be open when this is enumerated.
            return query;
		}

		/// <summary>
		/// Exact match on username or full name, ordered by full name and returned as a deferred
		/// query.
		/// </summary>
		internal static IQueryable<AccountInfo> GetBasicMatchingProfileInfos(MMEADataContext context, string strName)
		{
		    return context.MMPROFILEs
			    .Where(p => p.PROFNAME.Equals(strName) || p.ADRNAME.Equals(strName))
			    .OrderBy(p => p.ADRNAME)
			    .Select(p => new AccountInfo()
			    {
				    AccountType = AccountTypes.Profile,
					ID			= p.ID,
					Name		= p.PROFNAME,
					FullName	= p.ADRNAME,

					ItemType    = p.SECURITYLEVEL
				});
		}


		/// <summary>
		/// Get profiles - fullname starts with search
		/// </summary>
		/// <param name="strName">Name of profile</param>
		/// <returns>List of Profile objects</returns>
		public static List<MMPROFILE> GetProfiles_FullnameStartsWith(string strName)
		{
			// -1 removes the limit.
			return GetProfiles_FullnameStartsWith(strName, -1);
		}

		/// <summary>
		/// Get profiles - fullname starts with search
		/// </summary>
		/// <param name="strName">Name of profile</param>
		/// <param name="amount">ignored when negative</param>
		/// <returns>List of Profile objects</returns>
		public static List<MMPROFILE> GetProfiles_FullnameStartsWith(string strName, int amount)
		{
			// The filter below returns every match to memory; sorting and the amount limit are
			// applied afterwards, not in SQL.
			using (MMEADataContext context = GetDataContext())
			{
				List<MMPROFILE> listProfiles = new List<MMPROFILE>();

				// load all profiles where fullname is not set and userid starts with and userids where fullname exists and fullname starts with
				listProfiles = context.MMPROFILEs.Where(p => ((p.ADRNAME == null || p.ADRNAME == string.Empty) && p.PROFNAME.ToLower().StartsWith(strName.ToLower())) || p.ADRNAME.ToLower().StartsWith(strName.ToLower())).ToList();

				// The in-memory sort orders by full name, or by username where the full name is
				// empty.
				listProfiles.Sort(CompareProfilesByName);

				// An amount of 0 gives an empty list; any negative amount gives all matches.
				if (amount >= 0)
				{
					return listProfiles.Take(amount).ToList();
				}
				else
				{
					return listProfiles.ToList();
				}
			}
		}

		/// <summary>
		/// Get profiles - name starts with search
		/// </summary>
		/// <param name="strName">Name of profile</param>
		/// <returns>List of Profile objects</returns>
		public static List<MMPROFILE> GetProfiles_NameStartsWith(string strName)
		{
			// -1 removes the limit.
			return GetProfiles_NameStartsWith(strName, -1);
		}

		/// <summary>
		/// Get profiles - name starts with search
		/// </summary>
		/// <param name="strName">Name of profile</param>
		/// <param name="amount">ignored when negative</param>
		/// <returns>List of Profile objects</returns>
		public static List<MMPROFILE> GetProfiles_NameStartsWith(string strName, int amount)
		{
			using (MMEADataContext context = GetDataContext())
			{
				List<MMPROFILE> listProfiles = new List<MMPROFILE>();

				// load all profiles where userid or fullname starts with
				listProfiles = context.MMPROFILEs.Where(p => (p.PROFNAME.ToLower().StartsWith(strName.ToLower()) || p.ADRNAME.ToLower().StartsWith(strName.ToLower()))).ToList();

				// Matches are sorted and cut to amount in memory, after all of them have been
				// loaded.
				listProfiles.Sort(CompareProfilesByName);

				if (amount >= 0)
				{
					return listProfiles.Take(amount).ToList();
				}
				else
				{
					return listProfiles.ToList();
				}
			}
		}

		/// <summary>
		/// Get profiles - name contains search
		/// </summary>
		/// <param name="strName">Name of profile</param>
		public static List<MMPROFILE> GetProfiles_NameContains(string strName, int amount)
		{
			using (MMEADataContext context = GetDataContext())
			{
				List<MMPROFILE> listProfiles = new List<MMPROFILE>();

				// load all profiles where userid or fullname contains
				listProfiles = context.MMPROFILEs.Where(p => (p.PROFNAME.ToLower().Contains(strName.ToLower()) || p.ADRNAME.ToLower().Contains(strName.ToLower()))).ToList();

				listProfiles.Sort(CompareProfilesByName);

				if (amount >= 0)
				{
					return listProfiles.Take(amount).ToList();
				}
				else
				{
					return listProfiles.ToList();
				}
			}
		}

		/// <summary>
		/// Get profile permission by name
		/// </summary>
		/// <param name="strName">Username</param>
		/// <param name="strWebItem">requested menu entry</param>
		/// <returns>Profile access permission</returns>
        [Obsolete("Use RoleDataManager instead")]
		public static Permissions GetProfilePermissionForWebItem(string strName, string strWebItem)
		{
			// Returns 0 whatever the arguments are.
			return 0;
		}

        /// <summary>
		/// Get profile permission by name
		/// </summary>
		/// <param name="nProfileID">Profile ID</param>
		/// <param name="strWebItem">requested menu entry</param>
		/// <returns>Profile access permission</returns>
        [Obsolete("Use RoleDataManager instead", true)]
		public static Permissions GetProfilePermissionForWebItem(int nProfileID, string strWebItem)
		{
			return 0;
		}

        /// <summary>
        /// Get profile permission by name
        /// </summary>
        /// <param name="profile">Profile reference</param>
        /// <param name="strWebItem">requested menu entry</param>
        /// <returns>Profile access permission</returns>
        [Obsolete("Use RoleDataManager instead")]
        public static Permissions GetProfilePermissionForWebItem(MMPROFILE profile, string strWebItem)
        {
            // Returns 0 whatever the arguments are.
            return 0;
        }


		#region Local private methods

		/// <summary>
		/// Compare two profile names satisfying the IComparer interface.
		/// Compares the fullnames, or the usernames where no fullname is set
		/// </summary>
		/// <param name="x">First profile</param>
		/// <param name="y">Second profile</param>
		/// <returns></returns>
		private static int CompareProfilesByName(MMPROFILE x, MMPROFILE y)
		{
			// The username stands in whenever the full name is null or empty. The comparison is
			// the culture-sensitive string.CompareTo, so it can order differently from the SQL
			// ORDER BY used elsewhere.
			string strFirst = string.IsNullOrEmpty(x.ADRNAME) ? x.PROFNAME : x.ADRNAME;
			string strSecond = string.IsNullOrEmpty(y.ADRNAME) ? y.PROFNAME : y.ADRNAME;

			return strFirst.CompareTo(strSecond);
		}
		#endregion

		public static MMPROFILE GetProfileByCredentials(string strName, string strPassword)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The username matches without regard to case, but the password must equal the
				// stored PROFPWD exactly. Because the other writers store
				// CryptHelper.ComputeHash(id, password), the caller has to pass the value in that
				// stored form.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME.ToLower() == strName.ToLower() && p.PROFPWD == strPassword
							select p;

				return query.FirstOrDefault();
			}

		}

		/// <summary>
		/// Get profile extensions
		/// </summary>
		/// <param name="nProfileId">profile ID</param>
		/// <returns>Extension of profile</returns>
		public static ProfilesExtension GetProfilesExtension(int nProfileId)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Returns null when the profile has no extension row.
				var query = from p in context.ProfilesExtensions
							where p.ID == nProfileId
							select p;

				return query.FirstOrDefault();
			}
		}

		public static void SetProfilesExtension(int nProfileId, ProfilesExtension extensions)
		{
			using (MMEADataContext context = GetDataContext())
			{
				var query = from p in context.MMPROFILEs
							where p.ID == nProfileId
							select p;

				var profile = query.FirstOrDefault();

				// A missing profile raises ArgumentNullException without a parameter name.
				if (profile == null)
				{
					throw new ArgumentNullException();
				}

				if (profile.ProfilesExtension == null)
				{
					// The extension is created through the profile's association, so SubmitChanges
					// inserts it linked to this profile.
					profile.ProfilesExtension = new ProfilesExtension();
				}

                // Every property is copied except ID, so the extension stays keyed to this profile
                // whatever ID the argument carries.
                LinqHelper.CopyProperties(extensions, profile.ProfilesExtension, columnsToIgnore: new[] { nameof(extensions.ID) });

				context.SubmitChanges();
			}
		}

		public static string GetICalId(int nProfileId)
		{
			// Get-or-create: the first call for a profile stores a new GUID, and later calls
			// return the same value without writing.
			using (var context = GetDataContext())
			{
                // get or create profile scheduling record
                var extension = context.ProfilesExtensions.Where(e => e.ID == nProfileId).FirstOrDefault();

                if (extension == null)
                {
                    extension = new ProfilesExtension();
                    extension.ID = nProfileId;

                    // Queued only; it is written by the SubmitChanges below. A new extension has
                    // no ICalID yet, so that submit always runs in this case.
                    context.ProfilesExtensions.InsertOnSubmit(extension); 
                }

                // insert guid
                if (string.IsNullOrEmpty(extension.ICalID))
                {
                    extension.ICalID = Guid.NewGuid().ToString();

                    // Runs only when an id had to be generated, so an existing value causes no
                    // database write.
                    context.SubmitChanges();
                }

                return extension.ICalID;
			}
		}

        public static int? GetProfileIdByICalId(string iCalId)
        {
            using (var context = GetDataContext())
            {
                var profile = context.ProfilesExtensions.Where(e => e.ICalID == iCalId).FirstOrDefault();

                // Null when no extension carries this iCal id.
                return profile?.ID;
            } 
        }

		public static List<MMESCGROUP> GetProfileEscalationGroups(string strProfileName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The join goes through the group name text and the recipient's username, not
				// through ids. A team reached by several escalation rows is returned once per row.
				var query = from e in context.MMESCALATIONs
							join g in context.MMESCGROUPs on e.ESCGROUP equals g.ESCGROUP
							where e.RECIPIENT == strProfileName
							select g;

				return query.ToList();
			}
		}

		public static List<MMGROUP> GetProfileGroups(string strProfileName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Follows each group-user row to its group; a profile listed twice in a group
				// yields that group twice.
				var query = from g in context.MMGROUPUSERs
							where g.PROFNAME == strProfileName
							select g.MMGROUP;

				return query.ToList();
			}
		}

		public static string GetProfileFullnameByUsername(string strName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Case-insensitive username lookup.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME.ToLower() == strName.ToLower()
							select p;

				var result = query.FirstOrDefault();

				if (result != null)
				{
					// Falls back to the username when no full name is set; a missing profile gives
					// an empty string rather than null.
					return string.IsNullOrEmpty(result.ADRNAME) ? result.PROFNAME : result.ADRNAME;
				}

				return string.Empty;
			}
		}

		public static int? GetSecurityLevelByUsername(string strName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The result is null both when no profile matches and when its security level
				// column is null.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME.ToLower() == strName.ToLower()
							select p.SECURITYLEVEL;

				return query.FirstOrDefault();
			}
		}

		public static bool IsManager(string strProfileName)
		{
			using (var context = GetDataContext())
			{
				// True only for a profile with security level 2 or lower that is an admin-level
				// member (ADMINLEVEL 1) of at least one escalation group or group, matched by
				// username.
				var query = from profile in context.MMPROFILEs
					where profile.SECURITYLEVEL <= 2 && profile.PROFNAME == strProfileName &&
						(context.MMESCALATIONs.Where(
							e => e.RECIPIENT == profile.PROFNAME && e.ADMINLEVEL == 1)
							.Count() > 0 || context.MMGROUPUSERs.Where(
							e => e.PROFNAME == profile.PROFNAME && e.ADMINLEVEL == 1)
							.Count() > 0)
					select profile;

				return query.Count() > 0;
			}
		}

		public static bool IsManager(int nProfileId)
		{
			using (var context = GetDataContext())
			{
				// Same membership test as the name overload, but without the security-level limit,
				// so the two overloads can disagree for the same profile.
				var query = from profile in context.MMPROFILEs
							where profile.ID == nProfileId &&
								(context.MMESCALATIONs.Where(
									e => e.RECIPIENT == profile.PROFNAME && e.ADMINLEVEL == 1)
									.Count() > 0 || context.MMGROUPUSERs.Where(
									e => e.PROFNAME == profile.PROFNAME && e.ADMINLEVEL == 1)
									.Count() > 0)
							select profile;

				return query.Count() > 0;
			}
		}

		public static List<string> GetManagedTeams(string strProfileName)
		{
			// A null or empty name returns null rather than an empty list.
			if (string.IsNullOrEmpty(strProfileName))
			{
				return null;
			}

			using (var context = GetDataContext())
			{
				List<string> listManaged = new List<string>();

				// Names of escalation groups where the profile has ADMINLEVEL 1.
				var query1 = from e in context.MMESCALATIONs
							 where e.RECIPIENT == strProfileName && e.ADMINLEVEL == 1
							 select e.ESCGROUP;

				listManaged.AddRange(query1);

				// Names from the group table are appended after the escalation group names, so a
				// name present in both sources appears twice.
				var query2 = from g in context.MMGROUPUSERs
							 where g.PROFNAME == strProfileName && g.ADMINLEVEL == 1
							 select g.GROUPNAME;

				listManaged.AddRange(query2);

				return listManaged;
			}
		}

		public static bool IsProfilePasswordSet(MMPROFILE profile)
		{
			// A missing profile counts as having no password.
			if (profile == null)
				return false;

			return !string.IsNullOrEmpty(profile.PROFPWD);
		}

		public static bool IsProfilePasswordSet(int nProfileId)
		{
			// Loads the whole row and uses the entity overload, so a missing id also gives false.
			using (var c = GetDataContext())
				return IsProfilePasswordSet((from p in c.MMPROFILEs where p.ID == nProfileId select p).FirstOrDefault());
		}

		public static bool IsProfilePasswordHashCorrect(int nProfileId, string strPasswordHash)
		{
			using (var c = GetDataContext())
			{
	            // The value is compared exactly with PROFPWD, so the caller must pass it already
	            // hashed.
	            return c.MMPROFILEs.Any(p => p.ID == nProfileId && p.PROFPWD == strPasswordHash);
            }
		}

		public static bool IsADUser(int nProfileId)
		{
			using (var context = GetDataContext())
			{
				// A profile counts as a directory user when its distinguished name is non-empty; a
				// missing profile gives false.
				var profile = (from p in context.MMPROFILEs
							   where p.ID == nProfileId
							   select p).FirstOrDefault();

				if (profile == null)
					return false;

				return !string.IsNullOrEmpty(profile.DISTNAME);
			}
		}

        public static int InsertProfile(Profile profile, string strPassword, IEnumerable<int> roleIDs, string strTimezoneID)
		{
			using (var context = GetDataContext())
			{
			    // Converted by the Profile type's own ToMMPROFILE, not by the UserInfo conversion
			    // in this class.
			    var mpro = profile.ToMMPROFILE();

				context.MMPROFILEs.InsertOnSubmit(mpro);
				// This first submit assigns the database id that the password hash below needs. If
				// a later step fails, the row inserted here remains.
				context.SubmitChanges();

				// Hash-Password
				mpro.PROFPWD = CryptHelper.ComputeHash(mpro.ID, strPassword);

                // An unknown time zone id leaves the time zone unset.
                mpro.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, strTimezoneID);

                // roleIDs is enumerated with ToArray, so a null sequence throws here, after the
                // profile row already exists.
                RoleDataManager.SetRolesForUser(context, mpro.ID, roleIDs.ToArray());

                // A site scope is added only when a default site already exists.
                var defaultSiteId = RoleDataManager.GetDefaultSiteID(context);
		        // A site scope is added only when a default site already exists.
		        // GetDefaultSiteID does not create one, so no site is created here.
		        if (defaultSiteId.HasValue)
		        {
		            EntityScopeDataManager.AddScope<ProfileScope>(context, new EntityScope(mpro.ID, ScopeTypes.Site, defaultSiteId.Value));
		        }

                // The second submit writes the hash, time zone, roles and scope.
                context.SubmitChanges();

				return mpro.ID;
			}
		}

        /// <summary>
        /// A null input returns null and touches nothing.
        /// </summary>
        public static int? InsertProfile(UserInfo userInfo)
        {
            if (userInfo == null)
                return null;

            using (var context = GetDataContext())
            {
                // Insert into PROFILES
                var profile = ToMMPROFILE(userInfo);

                // The time zone is resolved before the insert; an unknown id leaves it unset.
                profile.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, userInfo.TimeZoneID);

                // No password is set here; PROFPWD keeps the empty default from CreateMMPROFILE.
                context.MMPROFILEs.InsertOnSubmit(profile);
                context.SubmitChanges();

                // Insert into PROFROLEs
                if (userInfo.Roles != null)
                {
                    // The directory GUID is null in the message when the user has no
                    // ActiveDirectory part.
                    Logger.LogDebug($"Inserting Roles for {userInfo.ActiveDirectory?.Guid} ({profile.ID})...");
                    // Roles are set only when the list is non-null; an empty list still reaches
                    // SetRolesForUser.
                    RoleDataManager.SetRolesForUser(context, profile.ID, userInfo.Roles.Select(r => r.ID).ToArray());
                }

                // Same default-site scope rule as the other insert overload.
                var defaultSiteId = RoleDataManager.GetDefaultSiteID(context);
                if (defaultSiteId.HasValue)
                {
                    Logger.LogDebug($"Inserting Scope for {userInfo.ActiveDirectory?.Guid} ({profile.ID})...");
                    EntityScopeDataManager.AddScope<ProfileScope>(context, new EntityScope(profile.ID, ScopeTypes.Site, defaultSiteId.Value));
                }

                context.SubmitChanges();

                // The id was assigned by the first submit; the second one writes the roles and
                // scope.
                return profile.ID;
            }
        }

        public static int UpdatePWD(string strUsername, string strPWD)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Exact username match through Equals, unlike the case-insensitive lookups
				// elsewhere in this class.
				var profile = (from p in context.MMPROFILEs where p.PROFNAME.Equals(strUsername) select p).FirstOrDefault();

                if (profile == null)
				{
					// -1 signals an unknown username; otherwise the profile id is returned.
					return -1;
				}

				// Hash-Password
				profile.PROFPWD = CryptHelper.ComputeHash(profile.ID, strPWD);

				context.SubmitChanges();

				return profile.ID;
			}
		}

		/// <summary>
		/// Update profile
		/// </summary>
		/// <param name="profile">Profile object</param>
		/// <returns>true on success, false otherwise</returns>
		public static bool UpdateProfile(Profile profile)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// False when no profile has the id; nothing is written in that case.
				MMPROFILE p = context.MMPROFILEs.FirstOrDefault(pro => pro.ID == profile.ID);

				if (p == null)
				{
					return false;
				}

				// map to db entity
				profile.UpdateMMPROFILE(ref p);

				context.SubmitChanges();

				return true;
			}
		}

        public static bool UpdateProfile(UserInfo userInfo)
        {
            // Defaults: roles are not marked as synchronized, and the role update runs.
            return UpdateProfile(userInfo, false);
        }

        public static bool UpdateProfile(UserInfo userInfo, bool bRolesAreSynchronized)
        {
            return UpdateProfile(userInfo, bRolesAreSynchronized, true);
        }

        public static bool UpdateProfile(UserInfo userInfo, bool bRolesAreSynchronized, bool bRoleUpdateRequired)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// userInfo is dereferenced before any null test, so a null argument throws.
				MMPROFILE p = context.MMPROFILEs.FirstOrDefault(pro => pro.ID == userInfo.Id);

				if (p == null)
				{
					return false;
				}

				// map to db entity
				UpdateMMPROFILE(ref p, userInfo);

				// An empty time zone id keeps the stored time zone, unlike the inserts, which
				// always resolve it.
				if (!string.IsNullOrEmpty(userInfo.TimeZoneID))
				{
				    p.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, userInfo.TimeZoneID);
				}

                // With bRoleUpdateRequired false, or with a null role list, the profile's roles
                // are left as they are.
                if (bRoleUpdateRequired)
                {
                    if (userInfo.Roles != null)
                    {
                        RoleDataManager.SetRolesForUser(context, p.ID, bRolesAreSynchronized, userInfo.Roles.Select(r => r.ID).ToArray());
                    }
                }

                context.SubmitChanges();

                return true;
			}
		}

		/// <summary>
		/// Get number of profile extensions
		/// </summary>
		/// <returns>Profile extension count</returns>
		public static int GetProfilesExtensionCount()
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Counts extension rows, not profiles; profiles without an extension are not
				// included.
				return context.ProfilesExtensions.Count();
			}
		}

		/// <summary>
		/// Update basic profile settings
		/// </summary>
		/// <param name="nID">Profile ID</param>
		/// <param name="strNewPassword">New password</param>
		/// <param name="strEmail">New email</param>
		/// <param name="strMobile">New mobile</param>
		public static void UpdateBasicInfos(int nID, string strNewPassword, string strEmail, string strMobile)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The context overload only changes the tracked entity; this wrapper is what saves
				// it.
				UpdateBasicInfos(context, nID, strNewPassword, strEmail, strMobile);

				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Update basic profile settings
		/// </summary>
		/// <param name="nID">Profile ID</param>
		/// <param name="strNewPassword">New password</param>
		/// <param name="strEmail">New email</param>
		/// <param name="strMobile">New mobile</param>
		public static void UpdateBasicInfos(MMEADataContext context, int nID, string strNewPassword, string strEmail, string strMobile)
		{
			// An unknown id returns silently. The caller's context must be submitted for the
			// changes to be stored.
			var result = (from p in context.MMPROFILEs where p.ID == nID select p).FirstOrDefault();

			if (result == null)
			{
				return;
			}

			// Email and mobile are overwritten even with null or empty values.
			result.ADREMAIL = strEmail;
			result.ADRMOBILE = strMobile;

			// Hash-Password
			result.PROFPWD = CryptHelper.ComputeHash(result.ID, strNewPassword);
		}

		/// <summary>
		/// Update profile password
		/// </summary>
		/// <param name="iID">profile id</param>
		/// <param name="strPWD">New password</param>
		public static void UpdatePWD(int iID, string strPWD)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// A missing profile is ignored silently.
				var result = (from p in context.MMPROFILEs where p.ID == iID select p).FirstOrDefault();

				if (result == null)
				{
					return;
				}

				// The value is written to PROFPWD as passed, without the id-based hashing the
				// username overload applies.
				result.PROFPWD = strPWD;

				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Update profile
		/// </summary>
		/// <param name="profile">Profile object</param>
		/// <returns>true on success, else false</returns>
		public static bool UpdateProfile(MMPROFILE profile)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Returns false when the row is missing.
				MMPROFILE result = context.MMPROFILEs.FirstOrDefault(p => p.ID == profile.ID);

				if (result == null)
					return false;

				// map to db entity
                LinqHelper.CopyProperties(profile, result, columnsToIgnore: new[] { nameof(result.ID) });

				context.SubmitChanges();

				return true;
			}
		}

		/// <summary>
		/// Update profile medias
		/// </summary>
		/// <param name="nUserID">User ID</param>
		/// <param name="strMediaChain">Medias</param>
		/// <returns></returns>
		public static bool UpdateMediaChain(int nUserID, string strMediaChain)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// False for an unknown profile; otherwise the media chain text replaces the stored
				// one as given.
				var result = (from p in context.MMPROFILEs where p.ID == nUserID select p).FirstOrDefault();

				if (result == null)
				{
					return false;
				}

				result.MEDIACHAIN = strMediaChain;

				context.SubmitChanges();

				return true;
			}
		}

		/// <summary>
		/// Update profile extensions
		/// </summary>
		/// <param name="profile">ProfilesExtension object</param>
		public static void UpdateProfileExtensions(ProfilesExtension profile)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Inserts the extension when absent and otherwise updates it in place; both
				// branches copy everything but the key.
				ProfilesExtension result = context.ProfilesExtensions.FirstOrDefault(p => p.ID == profile.ID);

				if (result == null)
				{
					result = new ProfilesExtension();
					// The key is set from the argument before copying, because the copy itself
					// skips ID.
					result.ID = profile.ID;

                    LinqHelper.CopyProperties(profile, result, columnsToIgnore: new[] { nameof(result.ID) });

					context.ProfilesExtensions.InsertOnSubmit(result);
				}
				else
				{
                    LinqHelper.CopyProperties(profile, result, columnsToIgnore: new[] { nameof(result.ID) });
				}

				context.SubmitChanges();
			}
		}


		/// <summary>
		/// Updates all profile extensions (!!)
		/// </summary>
		public static void UpdateProfileExtensions(MMEADataContext context, UpdateDataDelegate<ProfilesExtension> updateDelegate)
		{
		    // Enumerates every extension row of the given context and calls the delegate on each.
		    var profiles = from profile in context.ProfilesExtensions
						   select profile;

		    foreach (ProfilesExtension profile in profiles)
		    {
		        // With a null delegate the rows are still read but nothing changes.
		        if (updateDelegate != null)
		        {
		            updateDelegate(profile);
		            // Each row is submitted on its own, so a failure partway leaves the earlier
		            // rows already saved.
		            context.SubmitChanges();
		        }

		    }
		}

		/// <summary>
		/// Updates all profile extensions (!!)
		/// </summary>
		public static void UpdateProfileExtensions(UpdateDataDelegate<ProfilesExtension> updateDelegate)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Same whole-table update as above, using a context that is disposed afterwards.
				UpdateProfileExtensions(context, updateDelegate);
			}
		}

		/// <summary>
		/// Updates all profiles (!!)
		/// </summary>
		public static void UpdateProfiles(UpdateDataDelegate<MMPROFILE> updateDelegate)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Loads every full profile row; each change the delegate makes is submitted
				// immediately after that row.
				var profiles = from profile in context.MMPROFILEs
							   select profile;

				foreach (MMPROFILE profile in profiles)
				{
					if (updateDelegate != null)
					{
						updateDelegate(profile);
						context.SubmitChanges();
					}
				}
			}
		}

		/// <summary>
		/// Updates all profiles (!!)
		/// </summary>
		public static void UpdateProfiles(MMEADataContext context, UpdateDataDelegate<MMPROFILE_Min> updateDelegate)
		{
			// The same per-row update over the MMPROFILE_Min rows of the caller's context.
			var profiles = from profile in context.MMPROFILE_Mins
						   select profile;

			foreach (MMPROFILE_Min profile in profiles)
			{
				if (updateDelegate != null)
				{
					updateDelegate(profile);
					context.SubmitChanges();
				}
			}
		}

		/// <summary>
		/// Updates all profiles (!!)
		/// </summary>
		public static void UpdateProfiles(UpdateDataDelegate<MMPROFILE_Min> updateDelegate)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Runs the context overload on a fresh context that is disposed afterwards.
				UpdateProfiles(context, updateDelegate);
			}
		}

		public static int? GetSecurityLevel(int iProfileId)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Null when no profile has the id or its level is null.
				var result = from p in context.MMPROFILEs
							 where p.ID == iProfileId
							 select p.SECURITYLEVEL;

				return result.FirstOrDefault();
			}
		}

		/// <summary>
		/// Retrieve profile id by given name
		/// </summary>
		/// <param name="strUsernameOrFullName">username or fullname of profile</param>
		/// <returns>profile id</returns>
		public static int GetProfileId(string strUsernameOrFullName)
		{
			using (MMEADataContext context = GetDataContext())
			{
                // Exact match on username or full name. With no ordering, the first of several
                // matches is not defined, and no match gives 0.
                var query = from p in context.MMPROFILEs
                            where (p.PROFNAME != null && p.PROFNAME.Equals(strUsernameOrFullName)) ||
                                  (p.ADRNAME != null && p.ADRNAME.Equals(strUsernameOrFullName))
                            select p.ID;

                return query.FirstOrDefault();
            }
		}
    
		public static string GetProfileName(int iProfileID)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Null when the id is unknown.
				var query = from p in context.MMPROFILEs
							where p.ID == iProfileID
							select p.PROFNAME;

				return query.FirstOrDefault();
			}
		}

	    public static string GetProfileFullname(int iProfileID)
	    {
	        using (MMEADataContext context = GetDataContext())
	        {
	            // The fallback to the username is part of the projection, and the result is null
	            // when no profile has the id.
	            var query = from p in context.MMPROFILEs
	                where p.ID == iProfileID
	                select string.IsNullOrEmpty(p.ADRNAME) ? p.PROFNAME : p.ADRNAME;

	            return query.FirstOrDefault();
	        }
	    }

	    public static bool ProfileExists(string strUsername)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Exact username match; null usernames are excluded explicitly.
				var query = from p in context.MMPROFILEs
							where p.PROFNAME != null && p.PROFNAME.Equals(strUsername)
							select p;

				return query.Any();
			}
		}

		public static bool ProfileExists(int iID)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Delegates to the context overload on a fresh context.
				return ProfileExists(context, iID);
			}
		}

		public static bool ProfileExists(MMEADataContext dataContext, int iID)
		{
			var query = from p in dataContext.MMPROFILEs
						where p.ID == iID
						select p;

			return query.Any();
		}

		/// <summary>
		/// Check if a profile with given id and username exists
		/// </summary>
		/// <param name="iID">profile id</param>
		/// <param name="strUsername">username</param>
		/// <returns>True if profile exists</returns>
		public static bool ProfileExists(int iID, string strUserName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The context overload takes the name before the id, which is why the arguments
				// are swapped here.
				return ProfileExists(context, strUserName, iID);
			}
		}

		/// <summary>
		/// Check if a profile with given id and username exists
		/// </summary>
		/// <param name="iID">profile id</param>
		/// <param name="strUsername">username</param>
		/// <returns>True if profile exists</returns>
		public static bool ProfileExists(MMEADataContext dataContext, string strUserName, int iID)
		{
			// True only when both the id and the exact username belong to the same row.
			var query = from p in dataContext.MMPROFILEs
						where p.ID == iID && p.PROFNAME == strUserName
						select p;

			return query.Any();
		}

		public static bool IsUserTeamLeader(int iProfileID)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Matches security level 3 only.
				var query = from profile in context.MMPROFILEs
							where profile.ID == iProfileID && profile.SECURITYLEVEL == 3
							select profile;

				return query.Any();
			}
		}

		public static bool IsUserAdminOrTeamLeader(int iProfileID)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Matches security levels 1 and 3.
				var query = from profile in context.MMPROFILEs
							where profile.ID == iProfileID && (profile.SECURITYLEVEL == 1 || profile.SECURITYLEVEL == 3)
							select profile;

				return query.Any();
			}
		}

		public static bool IsUserGlobalSystemAdmin(int iProfileID)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// The database function may return null; only an explicit true counts.
				bool? bResult = context.fn_IsUserGlobalSystemAdmin(iProfileID);

				return (bResult == true);
			}
		}

		/// <summary>
		/// Check if a profile with given id exists
		/// </summary>
		/// <param name="nProfileID">profile id</param>
		/// <returns></returns>
		public static bool CheckProfileExists(int nProfileID)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Any exception, including a failed connection, is reported as false, so a false
				// result does not prove the profile is missing.
				try
				{
					return context.MMPROFILEs.Any(p => p.ID == nProfileID);
				}
				catch
				{
					return false;
				}
			}
		}

		internal static IQueryable<Profile> GetProfiles(MMEADataContext context, string strSearchText, bool bSearchTextPrefix, int iMaxAmount, bool bAdminsAndManagersOnly, IQueryable<int> queryNotIn)
		{
		    // Profiles are first projected into Profile objects so that subscription users can be
		    // unioned into the same shape.
		    var profiles = context.MMPROFILEs.Select(q => new Profile()
                {
                    ID = q.ID,
                    Name = q.PROFNAME,
                    FullName = q.ADRNAME,
                    AddressMobile = q.ADRMOBILE,
                    AddressVoiceWork = q.ADRPHONE,
                    AddressEmail = q.ADREMAIL,
                    Role = q.SECURITYLEVEL,
                    Status = q.PROFSTATUS,
                    Presence = q.PRESENCE
                });

			// Admins-and-managers mode keeps roles 1 and 3 only, and adds no subscription users.
			if (bAdminsAndManagersOnly)
			{
			    profiles = profiles.Where(q => q.Role == 1 || q.Role == 3);
			}

			if (!bAdminsAndManagersOnly)
			{
				// Subscription users get the SubscriptionUser role, Online presence and a null
				// last argument.
				var subscriptions = context.SubscriptionUsers.Select(q => new Profile(q.ID, q.UserName, q.Name, q.MobileNumber, q.PhoneNumber, q.EmailAddress, SystemRoles.SubscriptionUser, UserPresenceStates.Online, null) );
				// Union is a set operation, so identical rows from the two sources collapse into
				// one.
				profiles             = profiles.Union(subscriptions);
			}

			// Prefix search matches the start of the name or full name; otherwise any substring
			// matches.
			if (bSearchTextPrefix)
			{
				// => Like Statement
			    profiles = profiles.Where(q => q.Name.StartsWith(strSearchText) || q.FullName.StartsWith(strSearchText));
			}
			else
			{
			    profiles = profiles.Where(q => q.Name.Contains(strSearchText) || q.FullName.Contains(strSearchText));
			}

		    if (queryNotIn != null)
		    {
                // queryNotIn stays a subquery and is not loaded, so it must come from the same
                // context.
                profiles = profiles.Where(q => !queryNotIn.Contains(q.ID));
		    }

			// Ordering uses the full name, or the username where the full name is null or empty.
			// The cut to iMaxAmount happens after sorting, and an amount of 0 returns nothing.
			profiles = profiles.OrderBy(q => q.FullName == null || q.FullName == "" ? q.Name : q.FullName);
			profiles = profiles.Take(iMaxAmount);

		    return profiles;
		}

        public static bool HasRegisteredSmartphone(int nProfileId)
        {
            // True when any contact address of the profile has a non-empty device id.
            return ExecuteNonTableLocking(context => context.ProfileContactAddresses.Any(pca => pca.ProfileID == nProfileId && pca.DeviceId != null && pca.DeviceId.Length > 0), 180);
        }

        public static bool HasContactAddress(int nProfileId)
        {
            return ExecuteNonTableLocking(context =>
            {
                // Has any regultaor values returned by "profile/contact"
                var profile = context.MMPROFILEs.FirstOrDefault(p => p.ID == nProfileId);

                if (profile == null)
                    return false;

                // Contact address rows are checked first; one non-empty address is enough.
                if (profile.ProfileContactAddresses.Any(a => a.Address != null && a.Address.Length > 0))
                    return true;

                // Has any legacy taor values returned by "profile/contact"
                if (string.IsNullOrEmpty(profile.ADREMAIL) &&
                    string.IsNullOrEmpty(profile.ADRPHONE) &&
                    string.IsNullOrEmpty(profile.ADRMOBILE) &&
                    string.IsNullOrEmpty(profile.ADRSIP) &&
                    string.IsNullOrEmpty(profile.ADRPAGER) &&
                    string.IsNullOrEmpty(profile.ADRFAX))
                    return false;

                return true;
            }, 180);
        }

		/// <summary>
		/// Method retrieves profile basic info (addresses and fullname)
		/// </summary>
		public static Contact GetProfileContactInfo(int nProfileID)
		{
			// null means no team filter, so every known media type is used.
			return GetProfileContactInfo(nProfileID, null);
		}

		/// <param name="nPublicForTeamID">retrieve all profiles associated with the given team.
		/// either public or contributor - in that case the profile will still be part of the team contributors.</param>
		public static Contact GetProfileContactInfo(int nProfileID, int? nPublicForTeamID)
		{
			using (var context = GetDataContext())
			{
				// Delegates to the context overload, which returns null for an unknown profile.
				return GetProfileContactInfo(context, nProfileID, nPublicForTeamID);
			}
		}


        public static string GetAppVersion(int nProfileId, string strMediaType, string strSite)
        {
            using (var context = GetDataContext())
            {
                // Filters the profile's contact addresses by media type, then by site.
                var reg = context.ProfileContactAddresses.Where(q=> q.ProfileID==nProfileId && q.MediaType==strMediaType);

                // The null case gets its own branch so that it becomes a test for a null Site
                // column. An equality against a null parameter would match no row in SQL.
                if (strSite == null)
                {
                    reg = reg.Where(q => q.Site == null);
                }
                else
                {
                    reg = reg.Where(q => q.Site == strSite);
                }

                // Null when no matching address exists or its version is null.
                return reg.Select(q => q.AppVersion).FirstOrDefault();
            }
        }


		internal static Contact GetProfileContactInfo(MMEADataContext context, int nProfileID, int? nPublicForTeamID)
		{
			// Null is returned for an unknown profile before any address work.
			MMPROFILE profile = context.MMPROFILEs.Where(p1 => p1.ID == nProfileID).SingleOrDefault();

			if (profile == null)
				return null;

			// join with existing media types only
			IQueryable<MediaTypesManifest> mediaTypes = null;
			// With a team id, only media types the team publishes are allowed. Otherwise every
			// media type in the manifest table is allowed.
			if (nPublicForTeamID != null)
			{
				mediaTypes = from m in context.MediaTypesManifests 
							 join pa in context.TeamPublishAddresses on m.ID equals pa.MediaTypeID
							 where pa.TeamID == nPublicForTeamID.Value
							 select m;
			}
			else
			{
				mediaTypes = from m in context.MediaTypesManifests 								 
							 select m;
			}

            Contact contact = new Contact();
			contact.Profname = profile.PROFNAME;
			// Falls back to the username when the full name is null or empty.
			contact.Name = profile.ADRNAME == null || profile.ADRNAME == string.Empty ? profile.PROFNAME : profile.ADRNAME;

			// Addresses come from two sources that are joined with the allowed media types on
			// media type and site. The sources are the profile's contact address rows and six
			// entries built from the legacy columns, where only the phone entry carries the site
			// "Work". The joins run in memory, so a null Site matches only a manifest entry whose
			// Site is also null. Legacy entries are kept even when their address is empty.
			contact.Addresses = (from a in profile.ProfileContactAddresses join pm in mediaTypes on a.MediaType equals pm.MediaType where a.Site == pm.Site select a.ToContactAddress()).ToList().Union((from a in (from p in new Evtaria.Models.Profiles.ContactAddressInfo[] { new Evtaria.Models.Profiles.ContactAddressInfo() { Address = profile.ADRMOBILE, MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.Sms) }, new Evtaria.Models.Profiles.ContactAddressInfo() { Address = profile.ADRPHONE, MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.VTS), Site = "Work" }, new Evtaria.Models.Profiles.ContactAddressInfo() { Address = profile.ADREMAIL, MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.Email) }, new Evtaria.Models.Profiles.ContactAddressInfo() { Address = profile.ADRSIP, MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.IM) }, new Evtaria.Models.Profiles.ContactAddressInfo() { Address = profile.ADRFAX, MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.Fax) }, new Evtaria.Models.Profiles.ContactAddressInfo() { Address = profile.ADRPAGER, MediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.Pager) } } select p).ToList()
                                                                         join pm in mediaTypes on a.MediaType equals pm.MediaType where a.Site == pm.Site select a).ToList()).ToList();

			return contact;
		}



		/// <summary>
		/// Retrieve the timezone id of a profile
		/// </summary>
		public static string GetProfileTimeZoneId(int nProfileId)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// Null when the profile or its time zone is missing.
				var profile = (from p in context.MMPROFILEs where p.ID == nProfileId select p).FirstOrDefault();

				if (profile == null)
					return null;

				if (profile.TimeZone == null)
					return null;

				// Returns the time zone's text id, not the numeric key held on the profile.
				return profile.TimeZone.TimeZoneID;
			}
		}


		/// <summary>
		/// Modify the timezone id of a profile
		/// </summary>
		public static bool SetProfileTimeZoneId(int nProfileId, string strTimeZoneId)
		{
			using (MMEADataContext context = GetDataContext())
			{
				// False for an unknown profile; nothing is written then.
				var profile = (from p in context.MMPROFILEs where p.ID == nProfileId select p).FirstOrDefault();

				if (profile == null)
					return false;

				// An unknown time zone id clears the time zone.
				profile.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(context, strTimeZoneId);

				context.SubmitChanges();

				return true;
			}
		}

        /// <summary>
        /// Retrieve the image of a profile
        /// </summary>
        public static Evtaria.DataAccess.EA.Database.FileContent GetProfileImageByProfileID(int nProfileID)
        {
            using (MMEADataContext context = GetDataContext())
            {
				Evtaria.DataAccess.EA.Database.FileContent fileContent = null;

				// The cache is shared by all threads, so every read and write is done under its
				// lock.
				lock (m_cacheProfileImages)
				{
					fileContent = m_cacheProfileImages[nProfileID];
				}

				// A null from the cache is treated as a miss and falls through to the database.
				if (fileContent != null)
					return fileContent;

                // Null when the profile has no extension or the extension has no file.
                fileContent = context.ProfilesExtensions
                    .Where(e => e.ID == nProfileID)
                    .Select(e => e.FileContent)
                    .FirstOrDefault();

	            lock (m_cacheProfileImages)
	            {
		            // Only found images are cached, so profiles without an image are queried again
		            // on every call.
		            if (fileContent != null)
			            m_cacheProfileImages[nProfileID] = fileContent;
	            }

	            return fileContent;
            }
        }

		/// <summary>
		/// Retrieve the image of a profile
		/// </summary>
		public static Dictionary<int, FileContent> GetProfileImagesByProfileIDs(List<int> listProfileIDs)
		{
			using (MMEADataContext context = GetDataContext())
			{
				Dictionary<int, FileContent> dictResult = new Dictionary<int, FileContent>();

				// Loads the id and file of every extension row in one query, whatever
				// listProfileIDs holds, then serves each requested id from that list.
				var entries = context.ProfilesExtensions.Select(e => new { ID = e.ID, File = e.FileContent }).ToList();

				foreach (int nID in listProfileIDs)
				{
					FileContent fileContent = null;

					// Cached entries are used before the loaded rows.
					lock (m_cacheProfileImages)
					{
						fileContent = m_cacheProfileImages[nID];
					}

					if (fileContent != null)
					{
						// An id listed twice makes Dictionary.Add throw ArgumentException on the
						// second occurrence.
						dictResult.Add(nID, fileContent);
					}
					else
					{
						var res = entries.FirstOrDefault(e => e.ID == nID);
						// Ids with no extension row are left out of the result; ids whose
						// extension has no file get a null value.
						if (res != null)
						{
							lock (m_cacheProfileImages)
							{
								// As in the single lookup, only non-null files are cached.
								if (res.File != null)
									m_cacheProfileImages[nID] = res.File;
							}

							dictResult.Add(nID, res.File);
						}
					}
				}

				return dictResult;
			}
		}


        /// <summary>
        /// Set profile image. The given profile id must be valid.
        /// </summary>
        public static bool SetProfileImage(int nProfileID, string strImageBase64)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // False for an unknown id; nothing is created then.
                var profile = context.MMPROFILEs.Where(p => p.ID == nProfileID).FirstOrDefault();
                if (profile == null)
                    return false;

                // create ProfileExtension on demand
                if (profile.ProfilesExtension == null)
                {
                    // Created through the association so it is inserted with the profile's key on
                    // submit.
                    profile.ProfilesExtension = new ProfilesExtension();
                }

                if (profile.ProfilesExtension.FileContent == null)
                {
                    // A new image is always recorded as PNG with Base64 encoding and named after
                    // the username.
                    profile.ProfilesExtension.FileContent = new FileContent() {
                        Content = strImageBase64, 
                        MimeType = "image/png", 
                        Encoding = (int)Evtaria.Models.FileEncoding.Base64, 
                        Name = profile.PROFNAME,
                        Timestamp = DateTime.UtcNow
                    };
                }
                else
                {
                    // An existing file keeps its mime type, encoding and name; only the content
                    // and timestamp change.
                    profile.ProfilesExtension.FileContent.Content = strImageBase64;
                    profile.ProfilesExtension.FileContent.Timestamp = DateTime.UtcNow;
                }

	            lock (m_cacheProfileImages)
	            {
		            // The cache gets the same tracked object that is about to be saved, so the
		            // next read skips the database.
		            m_cacheProfileImages[nProfileID] = profile.ProfilesExtension.FileContent;
	            }

				context.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        /// Delete profile image.
        /// </summary>
        public static bool DeleteProfileImage(int nProfileID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var profile = context.MMPROFILEs.Where(p => p.ID == nProfileID).FirstOrDefault();
                if (profile == null)
                    return false;

                // The profile is still reported as handled when it has no image.
                if (profile.ProfilesExtension != null && profile.ProfilesExtension.FileContent != null)
                {
                    context.FileContents.DeleteOnSubmit(profile.ProfilesExtension.FileContent);
					
	                // The cache entry is removed so that later reads query the database and find
	                // no file.
	                m_cacheProfileImages.Remove(nProfileID);

					context.SubmitChanges();
                }

                return true;
            }
        }


        /// <summary>
        /// The given profile id must be valid.
        /// </summary>
        public static void SetRemoteActionPIN(int nProfileID, string strPin)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // An unknown id throws ArgumentNullException without a parameter name.
                var profile = context.MMPROFILEs.Where(p => p.ID == nProfileID).FirstOrDefault();
                if (profile == null)
					throw new ArgumentNullException();

				// create ProfileExtension on demand
				if (profile.ProfilesExtension == null)
				{
					profile.ProfilesExtension = new ProfilesExtension();
				}

				// The PIN text is stored as passed.
				profile.ProfilesExtension.RemoteActionPIN = strPin;

				context.SubmitChanges();
            }
        }

        /// <summary>
        /// The given profile id must be valid.
        /// </summary>
        public static void SetProfileOptions(int nProfileID, ProfileOptions options)
        {
            using (MMEADataContext context = GetDataContext())
            {
                var profile = context.MMPROFILEs.Where(p => p.ID == nProfileID).FirstOrDefault();
                // An unknown id returns silently.
                if (profile == null)
                    return;

                // Writes only when the value differs, so an unchanged value causes no database
                // write.
                if (profile.NEWINFO != (int)options)
                {
                    // update
                    profile.NEWINFO = (int)options;

                    context.SubmitChanges();
                }
            }
        }

    /// <summary>
    /// Returns a query for the ids of entities in the same tenant as userId, passing Schedule as
    /// the fixed last argument. QueryUserBasicInfosTenant uses it as a subquery.
    /// </summary>
    private static readonly Func<MMEADataContext, int, int, EntityTypes, IQueryable<int>> GetProfileIdsQueryTenant2 = (context, userId, entityId, entityType) => TenantDataManager.QueryEntityIdsOfSameTenant2_DBFunc(context, userId, entityId, entityType, EntityTypes.Schedule);
        /// <summary>
        /// Image cache shared by every caller in the process, with a thirty-minute lifetime and
        /// keyed by profile id.
        /// </summary>
        private static KeyValueCache<int, FileContent> m_cacheProfileImages = new KeyValueCache<int, FileContent>(TimeSpan.FromMinutes(30));

        /// <summary>
        /// Deletes the profiles that a directory account was synchronized into more than once:
        /// of the profiles the directory objects of one account GUID point at, the oldest (lowest
        /// id) stays. Returns how many were deleted.
        /// </summary>
        public static int DeleteDuplicateProfiles()
        {
            List<int> listDuplicateIds;
            using (MMEADataContext context = GetDataContext())
            {
                // Directory objects of the profile type with a profile id and a non-empty GUID are
                // loaded, then grouped by GUID in memory.
                listDuplicateIds = context.ActiveDirectoryObjects
                    .Where(o => o.ObjectType == (short)Evtaria.DataAccess.EA.ActiveDirectory.ObjectTypes.Profile && o.ObjectID != null && o.Guid != null && o.Guid != string.Empty)
                    .Select(o => new { o.Guid, ProfileID = o.ObjectID.Value })
                    .ToList()
                    .GroupBy(o => o.Guid)
                    .SelectMany(g => g.Select(o => o.ProfileID).Distinct().OrderBy(id => id).Skip(1))
                    .ToList();
            }

            // The context is already disposed here; the deletion runs through UserDataManager, and
            // the count returned is the number of ids passed to it.
            UserDataManager.DeleteUsers(listDuplicateIds);
            return listDuplicateIds.Count;
        }
	}
}
#pragma warning restore 108
#pragma warning restore 114
