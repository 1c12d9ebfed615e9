/*
 * Reads and writes subscription user rows through MMEADataContext and maps them to and from the
 * UserInfo, UserBasicInfo and Profile models. The list, count and single-user reads all build on
 * GetProfilesQuery, which limits rows by scope, applies an optional text search, sorts by Name and
 * then pages. Each public method opens and disposes its own data context. Creating a user saves
 * the row before a separate password write, because that write finds the row by user name and
 * hashes with its ID.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;


using Evtaria.DataAccess.EA.Database;

using Evtaria.Common.Security;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;

using Evtaria.DataAccess.EA.AccessControl;

namespace Evtaria.DataAccess.EA.Profiles
{
    /// <summary>
    /// Use SubscriptionUserDataManager (add new methods if required)
    /// </summary>
    [Obsolete("Use SubscriptionUserDataManager (add new methods if required)")]
    public class SubscriptionProfileDataManager : BaseDataManager
    {
        /// <summary>
        /// Query options for GetProfilesQuery: Scope, User, Skip and Take come from the base type,
        /// and Search adds a free-text filter.
        /// </summary>
        private class GetProfilesParams : QueryListParameters
        {
            public GetProfilesParams(ScopeTypes scope, UserInfo userInfo) : base(userInfo, scope, false) 
            {
                
            }

            public string Search { get; set; }
        }

        /// <summary>
        /// Builds the deferred query without running it. ScopeTypes.No yields only the acting
        /// user's own row, or an empty sequence when there is no user or it is not a subscription
        /// user. ScopeTypes.System yields every row, and any other scope throws
        /// UnsupportedScopeException. Callers can add more operators before the query runs.
        /// </summary>
        private static IQueryable<SubscriptionUser> GetProfilesQuery(MMEADataContext context, GetProfilesParams getParams)
        {
            if (context == null)
            {
                throw new ArgumentNullException("Data context is null.");
            }

            if (getParams == null)
            {
                throw new ArgumentNullException("Query parameter object is null.");
            }

            var result = from p in context.SubscriptionUsers select p;

            // Empty in-memory sequence, returned unchanged when the No scope has no own row to
            // show.
            IQueryable<SubscriptionUser> query = new List<SubscriptionUser>().AsQueryable();

            switch (getParams.Scope)
            {
                case (ScopeTypes.No):
                    {
                        if (getParams.User == null || !getParams.User.IsSubscriptionUser)
                            {
                                return query;
                            }
                        query = result.Where(p => p.ID == getParams.User.Id);
                        break;
                    }
                case (ScopeTypes.System):
                    query = result;
                    break;
                default:
                    throw new UnsupportedScopeException(getParams.Scope);
            }

            // The search ignores case because both sides are lowered. It matches a substring of
            // the name, the user name, the five contact fields, or a contact address that has no
            // Device; "SMI" becomes "smi" and matches the Name "Smith".
            if (!String.IsNullOrEmpty(getParams.Search))
            {
                string search = getParams.Search.ToLower();

                query = from p in query
                        where p.Name.ToLower().Contains(search)
                            || p.UserName.ToLower().Contains(search)
                            || p.EmailAddress.ToLower().Contains(search)
                            || p.FaxNumber.ToLower().Contains(search)
                            || p.MobileNumber.ToLower().Contains(search)
                            || p.PagerNumber.ToLower().Contains(search)
                            || p.PhoneNumber.ToLower().Contains(search)
                            || p.SubscriptionUserContactAddresses.Any(ca => (ca.Device == null && ca.Address.ToLower().Contains(search)))
                        select p;
            }

            // Sorting before Skip and Take makes each page a fixed slice of the name order; Skip
            // 20 with Take 10 returns the 21st to 30th names.
            query = from p in query
                    orderby p.Name
                    select p;

            if (getParams.Skip.HasValue)
            {
                query = query.Skip(getParams.Skip.Value);
            }
            if (getParams.Take.HasValue)
            {
                query = query.Take(getParams.Take.Value);
            }

            return query;
        }

        /// <summary>
        /// Applies the scope query with no search or paging and then picks nUserId, so a user
        /// outside the scope gives null; with scope No, acting user 5 and nUserId 7, the result is
        /// null.
        /// </summary>
        public static UserBasicInfo GetUserBasicInfo(ScopeTypes scope, UserInfo userInfo, int nUserId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                GetProfilesParams getParams = new GetProfilesParams(scope, userInfo);

                SubscriptionUser data = GetProfilesQuery(context, getParams).FirstOrDefault(p => p.ID == nUserId);
                return ToUserBasicInfo(data);
            }
        }

        public static List<UserBasicInfo> GetUserBasicInfos(ScopeTypes scope, UserInfo userInfo, string strSearch = null, int? nSkip = null, int? nTake = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                GetProfilesParams getParams = new GetProfilesParams(scope, userInfo)
                {
                    Search = strSearch,
                    Skip = nSkip,
                    Take = nTake ,
                };
                var query = GetProfilesQuery(context, getParams);

                // ToUserBasicInfo is a method group, not an expression, so this Select binds to
                // Enumerable.Select and the mapping runs in memory on full fetched rows.
                return query.Select(ToUserBasicInfo).ToList();
            }      
        }
        
        /// <summary>
        /// Counts every row that matches the scope and search with no paging, so it gives the total
        /// behind the GetUserBasicInfos pages for the same search.
        /// </summary>
        public static int GetUserCount(ScopeTypes scope, UserInfo userInfo, string strSearch = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                GetProfilesParams getParams = new GetProfilesParams(scope, userInfo)
                {
                    Search = strSearch,
                };
                IQueryable<SubscriptionUser> sqlResultWithoutNameFilter = GetProfilesQuery(context, getParams);

                return sqlResultWithoutNameFilter.Count();
            }
        }

        /// <summary>
        /// Returns the new user's ID from UpdatePWD, or -1 if no row with that user name is found
        /// afterwards.
        /// </summary>
        public static int InsertSubscriptionUser(UserInfo userInfo)
        {
            using (MMEADataContext mctx = GetDataContext())
            {
                SubscriptionUser user = new SubscriptionUser();
                UpdateSubscriptionUser(ref user, userInfo);
                user.Password = string.Empty;

                if (!string.IsNullOrEmpty(userInfo.MediaChain))
                {
                    user.MediaChain = userInfo.MediaChain;
                }

                user.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(mctx, userInfo.TimeZoneID, true);

                mctx.SubscriptionUsers.InsertOnSubmit(user);
                // The row is saved first, so the Site scope for the default site is added for a
                // user that is already stored.
                mctx.SubmitChanges();

                int? defaultSiteId = RoleDataManager.GetDefaultSiteID(mctx, false);
                if (defaultSiteId != null)
                {
                    EntityScopeDataManager.AddScope<SubscriptionUserScope>(mctx, 
                        new EntityScope(user.ID, ScopeTypes.Site, defaultSiteId.Value));
                    mctx.SubmitChanges();
                }
                
            }

            // Runs in a new context after the one above is disposed, and stores the hash of an
            // empty password.
            return UpdatePWD(((UserBasicInfo)userInfo).Name, string.Empty);
        }

        /// <summary>
        /// Returns false when no row has userInfo.Id. Otherwise it overwrites the mapped fields and
        /// changes the time zone only when TimeZoneID is non-empty.
        /// </summary>
        public static bool UpdateSubscriptionUser(UserInfo userInfo)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                SubscriptionUser subscriptionUser = ctx.SubscriptionUsers.FirstOrDefault(p => p.ID == userInfo.Id);

                if (subscriptionUser == null)
                {
                    return false;
                }

                UpdateSubscriptionUser(ref subscriptionUser, userInfo);
                if (!string.IsNullOrEmpty(userInfo.TimeZoneID))
                {
                    subscriptionUser.TimeZoneID = TimeZonesDataManager.GetIdByTimeZoneId(ctx, userInfo.TimeZoneID, true);
                }
                ctx.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        /// Does nothing if either argument is null. Name falls back to the user name when FullName
        /// is empty, a null Options becomes 0, and the contact fields are left as they are when
        /// Addresses is null.
        /// </summary>
        internal static void UpdateSubscriptionUser(ref SubscriptionUser user, UserInfo userInfo)
        {
            if (user == null || userInfo == null)
            {
                return;
            }

            user.ID = userInfo.Id;
            user.UserName = userInfo.Name;
            user.Name = String.IsNullOrEmpty(userInfo.FullName) ? userInfo.Name : userInfo.FullName;
            user.Description = userInfo.Description;
            user.Status = (int)userInfo.SubscriptionUserStatus;
            user.Options = userInfo.Options.HasValue ? userInfo.Options.Value : 0;
            user.MediaChain = userInfo.MediaChain;
            if (userInfo.Addresses != null)
            {
                user.EmailAddress = userInfo.Addresses.EMail;
                user.MobileNumber = userInfo.Addresses.Mobile;
                user.PhoneNumber = userInfo.Addresses.VoiceWork;
                user.PagerNumber = userInfo.Addresses.Pager;
                user.FaxNumber = userInfo.Addresses.Fax;
            }
        }

        /// <summary>
        /// Null in, null out; UserName maps to Name and the stored Name maps to FullName.
        /// </summary>
        internal static UserBasicInfo ToUserBasicInfo(SubscriptionUser user)
        {  
            if (user == null)
            {
                return null;
            }
            return new UserBasicInfo() { Id = user.ID, Name = user.UserName, FullName = user.Name };
        }

        /// <summary>
        /// Type is always SubscriptionUser, whatever roleInfo holds.
        /// </summary>
        internal static RoleBasicInfo ToRoleBasicInfo(RoleInfo roleInfo)
        {
            if (roleInfo == null)
            {
                return null;
            }
            return new RoleBasicInfo() { ID = roleInfo.ID, Name = roleInfo.Name, Type = RoleTypes.SubscriptionUser };
        }

        /// <summary>
        /// Exact user-name match; null or empty input returns null without opening a context.
        /// </summary>
        public static SubscriptionUser GetProfileByUsername(string strUsername)
        {
            if (String.IsNullOrEmpty(strUsername))
            {
                return null;
            }

            using (MMEADataContext ctx = GetDataContext())
            {
                return ((from p in ctx.SubscriptionUsers
                         where p.UserName == strUsername
                         select p)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Counts all rows, regardless of scope, through ExecuteNonTableLocking.
        /// </summary>
        public static int GetCount()
        {
            return ExecuteNonTableLocking<int>((context) =>
            {
                return context.SubscriptionUsers.Count();
            }, 180);
        }

        public static SubscriptionUser GetProfileById(int iID)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                return ((from p in ctx.SubscriptionUsers
                         where p.ID == iID
                         select p)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Copies every property of user except ID onto the stored row with the same ID; when no
        /// such row exists nothing changes, but SubmitChanges still runs.
        /// </summary>
        public static void UpdateProfile(SubscriptionUser user)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                SubscriptionUser persistedUser = (from p in ctx.SubscriptionUsers
                                                    where p.ID == user.ID
                                                    select p).FirstOrDefault();
                if (persistedUser != null)
                {
                    LinqHelper.CopyProperties(user, persistedUser, "ID");
                }
                ctx.SubmitChanges();
            }
        }

        /// <summary>
        /// Same as GetProfileByUsername but also needs bit value 16 set in Status, so rows with a
        /// null Status never match.
        /// </summary>
        public static SubscriptionUser GetADProfileByUsername(string strUsername)
        {
            if (String.IsNullOrEmpty(strUsername))
            {
                return null;
            }

            using (MMEADataContext ctx = GetDataContext())
            {
                return ((from p in ctx.SubscriptionUsers
                         where p.UserName == strUsername
                         && p.Status != null
                         && (p.Status & 16) == 16
                         select p)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Falls back to UserName only when Name is null, so an empty Name is returned as it is;
        /// gives null when no row matches.
        /// </summary>
        public static string GetProfileFullnameByUsername(string strName)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                return ((from p in ctx.SubscriptionUsers
                         where p.UserName == strName
                         select (p.Name == null) ? p.UserName : p.Name)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Unlike the by-username version, an empty Name also falls back to UserName.
        /// </summary>
        public static string GetProfileFullname(int nProfileId)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                return ((from p in ctx.SubscriptionUsers
                         where p.ID == nProfileId
                         select ((string.IsNullOrEmpty(p.Name)) ? p.UserName : p.Name))).FirstOrDefault();
            }
        }

        /// <summary>
        /// Stores a hash of strPWD computed with the row's ID and returns that ID, or -1 when the
        /// user name is unknown.
        /// </summary>
        public static int UpdatePWD(string strUsername, string strPWD)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                SubscriptionUser subscriber = (from p in ctx.SubscriptionUsers
                                                where p.UserName.Equals(strUsername)
                                                select p).FirstOrDefault();
                if (subscriber == null)
                {
                    return -1;
                }
                subscriber.Password = CryptHelper.ComputeHash(subscriber.ID, strPWD);
                ctx.SubmitChanges();
                return subscriber.ID;
            }
        }

        /// <summary>
        /// Writes strPWD to Password unchanged, without hashing; an unknown ID is ignored.
        /// </summary>
        public static void UpdatePWD(int iID, string strPWD)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                SubscriptionUser subscriber = (from p in ctx.SubscriptionUsers
                                                where p.ID == iID
                                                select p).FirstOrDefault();
                if (subscriber == null)
                {
                    return;
                }
                subscriber.Password = strPWD;
                ctx.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns false when profile.ID has no row; otherwise the profile copies its own fields
        /// onto the tracked entity before the save.
        /// </summary>
        public static bool UpdateProfile(Profile profile)
        {
            using (MMEADataContext ctx = GetDataContext())
            {
                SubscriptionUser subscriptionUser = (from p in ctx.SubscriptionUsers
                                                        where p.ID == profile.ID
                                                        select p).FirstOrDefault();

                if (subscriptionUser == null)
                {
                    return false;
                }

                profile.UpdateSubscriptionUser(ref subscriptionUser);

                ctx.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        /// True only when the user exists and has at least one contact address that is non-null and
        /// non-empty.
        /// </summary>
        public static bool HasContactAddress(int nProfileId)
        {
            return ExecuteNonTableLocking<bool>((context) =>
            {
                var sub = (from s in context.SubscriptionUsers
                            where s.ID == nProfileId
                            select s).FirstOrDefault();
                if (sub == null)
                {
                    return false;
                }
                return ((from c in sub.SubscriptionUserContactAddresses
                            where c.Address != null && c.Address.Length > 0
                            select c).Any());
            }, 180);

        }
    }
}
