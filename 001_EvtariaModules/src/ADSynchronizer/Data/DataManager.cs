/*
 * Wraps the synchronizer's database calls in one static class: each method forwards to
 * ActiveDirectoryDataManager, RoleDataManager, ProfileDataManager or KernelInstanceDataManager
 * inside Execute, which can write debug lines naming the calling method, its arguments and its
 * result. That logging runs only when the DataLoggingEnabled app setting is "1", Logger is set and
 * its level is DEBUG. The arguments passed to Execute after the delegate feed only that log line
 * and do not reach the database call. Shared static state is the lazily cached logging flag, the
 * Logger and DefaultMediaChain, which is stamped onto every user record before it is inserted or
 * updated.
 */
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.ActiveDirectory;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Models.Teams;
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;
using Evtaria.Modules.ADSynchronizer.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Evtaria.Modules.ADSynchronizer.Data
{
    class DataManager
    {
        /// <summary>
        /// Parameterless delegate returning T; the generic Execute overload runs it, while void
        /// work goes through the Action overload.
        /// </summary>
        protected delegate T ExecuteDelegate<T>();

        /// <summary>
        /// Starts empty; whatever is set here overwrites MediaChain on every regular and
        /// subscription user inserted or updated below.
        /// </summary>
        static string _strDefaultMediaChain = string.Empty;
        public static string DefaultMediaChain { get { return _strDefaultMediaChain; } set { _strDefaultMediaChain = value; } }
        /// <summary>
        /// Null means the app setting has not been read yet; after the first read the result is
        /// cached, so later changes to the configuration are not seen by this property.
        /// </summary>
        static private bool? m_bDataLoggingEnabled = null;
        internal static bool DataLoggingEnabled
        {
            get
            {
                if (m_bDataLoggingEnabled.HasValue == false)
                {
                    // Only the exact string "1" enables data logging; a missing key gives null,
                    // which like "true" or "0" compares false.
                    m_bDataLoggingEnabled = ConfigurationManager.AppSettings["DataLoggingEnabled"] == "1";
                }
                return m_bDataLoggingEnabled.Value;
            }
        }

        /// <summary>
        /// When null, Execute skips all detailed logging, so every data call still runs without a
        /// logger.
        /// </summary>
        static internal CTraceLogger Logger { get; set; }

        /// <summary>
        /// Renders one argument or return value for the debug log: "null" for null, "DBNull" for a
        /// database null, otherwise the runtime type name, a dash and either the item count for a
        /// List&lt;T&gt; or the value's ToString.
        /// </summary>
        protected static string GetValueString(object objParm)
        {
            if (objParm == null)
                return "null";
            if (Convert.IsDBNull(objParm))
                return "DBNull";
            StringBuilder sb = new StringBuilder();

            Type type = objParm.GetType();
            sb.AppendFormat("{0}-", type.ToString());
            // Lists are reduced to their count so that large result sets do not flood the log; for
            // example a List<int> with three items gives
            // "System.Collections.Generic.List`1[System.Int32]-Count(3)", while the int 5 gives
            // "System.Int32-5".
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                sb.AppendFormat("Count({0})", ((System.Collections.IList)objParm).Count);
            }
            else
            {
                sb.Append(objParm.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes the "start" debug line and returns the method name so Execute can reuse it for
        /// the matching "end" line; it uses Logger without a null check, so only call it after
        /// Execute has checked that Logger is set.
        /// </summary>
        protected static string LogPreexecution(object[] parms)
        {
            StackTrace st = new StackTrace();
            // Frame 0 is this method, frame 1 is Execute, and frame 2 is the DataManager wrapper
            // that called Execute, such as GetSyncedTeams, whose name is logged; calling this from
            // any other depth logs the wrong name.
            string strName = st.GetFrame(2).GetMethod().Name;

            StringBuilder sb = new StringBuilder();
            if (parms != null)
            {
                // Each argument is prefixed with its position, so two arguments give "0:
                // System.String-abc, 1: System.Int32-7"; a null params array leaves the
                // parentheses empty.
                for (int i = 0; i < parms.Length; i++)
                {
                    if (i > 0)
                        sb.Append(", ");
                    sb.Append(i);
                    sb.Append(": ");
                    object item = parms[i];
                    sb.Append(GetValueString(item));
                }
            }

            Logger.LogDebugFormat("{0}({1}) start", strName, sb.ToString());

            return strName;
        }

        /// <summary>
        /// Runs the delegate and returns its result unchanged; when detailed logging is on it logs
        /// a start line before the call and an end line with the rendered result after it.
        /// </summary>
        protected static T Execute<T>(ExecuteDelegate<T> executionDelegate, params object[] parms)
        {
            string strName = null;
            // Evaluated once per call, so both log lines appear or neither does; the Logger null
            // test comes before reading its level, which avoids a null dereference.
            bool bDetailedLogging = DataLoggingEnabled && Logger != null && Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG;

            if (bDetailedLogging) // We don't want to log when we don't log detailed. It's really too much when it's always logged. Alternatively, the caller can log the call.
                strName = LogPreexecution(parms);

            // Exceptions from the delegate are not caught here; they propagate to the caller and
            // the end line is not written.
            T retVal = executionDelegate();

            if (bDetailedLogging)
            {
                Logger.LogDebugFormat("{0}() end -> {1}", strName, GetValueString(retVal));
            }

            return retVal;
        }

        /// <summary>
        /// Same flow as the generic overload for work that returns nothing; the end line carries no
        /// result.
        /// </summary>
        protected static void Execute(Action executionDelegate, params object[] parms)
        {
            string strName = null;
            bool bDetailedLogging = DataLoggingEnabled && Logger != null && Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG;

            if (bDetailedLogging) // We don't want to log when we don't log detailed. It's really too much when it's always logged. Alternatively, the caller can log the call.
                strName = LogPreexecution(parms);

            executionDelegate();

            if (bDetailedLogging)
            {
                Logger.LogDebugFormat("{0}() end", strName);
            }
        }

        /// <summary>
        /// Wraps each synced team in a TeamInfoWrapper with only Team filled in; the false argument
        /// is passed straight through to the data layer.
        /// </summary>
        internal static List<TeamInfoWrapper> GetSyncedTeams()
        {
            return Execute<List<TeamInfoWrapper>>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedTeams(false).Select(teamInfo => new TeamInfoWrapper()
                {
                    Team = teamInfo
                }).ToList();
            });
        }

        internal static bool HasSynchedAdmins()
        {
            return Execute<bool>(delegate
            {
                return ActiveDirectoryDataManager.HasSynchedAdmins();
            });
        }

        internal static int GetSyncedTeamCount()
        {
            return Execute<int>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedTeamCount();
            });
        }

        internal static void DeleteSyncedTeam(int nTeamId)
        {
            Execute(delegate
            {
                ActiveDirectoryDataManager.DeleteSyncedTeam(nTeamId);
            }, nTeamId);
        }

        /// <summary>
        /// Reduces the wrapper to the user's directory GUID and the GUIDs of the teams to keep,
        /// then lets the data layer reconcile memberships; a null wrapper or user returns an empty
        /// MembershipUpdateResult without touching the database.
        /// </summary>
        internal static MembershipUpdateResult UpdateTeamMemberships(UserInfoWrapper userWrapper, bool bSkipDelete)
        {
            return Execute<MembershipUpdateResult>(delegate
            {
                if (userWrapper == null || userWrapper.User == null) return new MembershipUpdateResult();
                // A user without directory info is passed on with a null GUID rather than being
                // skipped here.
                string strUserGuid = userWrapper.User.ActiveDirectory != null ? userWrapper.User.ActiveDirectory.Guid : null;
                // A null Teams list becomes a null list, not an empty one, so the data layer
                // receives a different value for "no team data" than for "no teams"; every team
                // present must carry ActiveDirectory info for its GUID to be read.
                List<string> strTeamGuidsToKeep = userWrapper.Teams != null ? userWrapper.Teams.Select(g => g.ActiveDirectory.Guid).ToList() : null;
                // bSkipDelete is handed through unchanged; only userWrapper is passed to Execute,
                // so the flag does not appear in the debug log.
                return ActiveDirectoryDataManager.UpdateTeamMemberships(strUserGuid, strTeamGuidsToKeep, bSkipDelete);
            }, userWrapper);
        }

        /// <summary>
        /// Same reduction as UpdateTeamMemberships, routed to the subscription team membership
        /// update instead.
        /// </summary>
        internal static MembershipUpdateResult UpdateSubscriptionTeamMemberShips(UserInfoWrapper userWrapper, bool bSkipDelete)
        {
            return Execute<MembershipUpdateResult>(delegate
            {
                if (userWrapper == null || userWrapper.User == null)
                    return new MembershipUpdateResult();
                string strUserGuid = userWrapper.User.ActiveDirectory != null ? userWrapper.User.ActiveDirectory.Guid : null;
                List<string> strTeamGuidsToKeep = userWrapper.Teams != null ? userWrapper.Teams.Select(g => g.ActiveDirectory.Guid).ToList() : null;
                return ActiveDirectoryDataManager.UpdateSubscriptionTeamMemberShips(strUserGuid, strTeamGuidsToKeep, bSkipDelete);
            }, userWrapper);
        }

        /// <summary>
        /// Same reduction again, but the team GUIDs drive the subscription feed memberships; the
        /// list variable keeps its team-based name.
        /// </summary>
        internal static MembershipUpdateResult UpdateSubscriptionFeedMemberShips(UserInfoWrapper userWrapper, bool bSkipDelete)
        {
            return Execute<MembershipUpdateResult>(delegate
            {
                if (userWrapper == null || userWrapper.User == null)
                    return new MembershipUpdateResult();
                string strUserGuid = userWrapper.User.ActiveDirectory != null ? userWrapper.User.ActiveDirectory.Guid : null;
                List<string> strTeamGuidsToKeep = userWrapper.Teams != null ? userWrapper.Teams.Select(g => g.ActiveDirectory.Guid).ToList() : null;
                return ActiveDirectoryDataManager.UpdateSubscriptionFeedMemberShips(strUserGuid, strTeamGuidsToKeep, bSkipDelete);
            }, userWrapper);
        }

        internal static bool HasSubscriptionTeamMemberShips(int subscriptionUserId)
        {
            return Execute<bool>(delegate
            {
                return ActiveDirectoryDataManager.HasSubscriptionTeamMemberShips(subscriptionUserId);
            });
        }

        /// <summary>
        /// A null team is silently ignored; the null check sits inside the delegate, so the start
        /// and end log lines are still written for it.
        /// </summary>
        internal static void InsertSyncedTeam(TeamADInfo teamInfo)
        {
            Execute(delegate
            {
                if (teamInfo == null)
                    return;
                ActiveDirectoryDataManager.InsertSyncedTeam(teamInfo);

            }, teamInfo);
        }

        internal static void UpdateSyncedTeam(TeamADInfo teamInfo)
        {
            Execute(delegate
            {
                if (teamInfo == null)
                    return;
                ActiveDirectoryDataManager.UpdateSyncedTeam(teamInfo);

            }, teamInfo);
        }

        /// <summary>
        /// Shares UpdateSyncedTeamsCount with the subscription variant; only ObjectTypes.Team here
        /// versus ObjectTypes.SubscriptionTeam there selects which counts are updated.
        /// </summary>
        internal static void UpdateSyncedTeamsMemberCount(List<TeamADInfo> teamInfos)
        {
            Execute(delegate
            {
                if (teamInfos == null)
                    return;

                ActiveDirectoryDataManager.UpdateSyncedTeamsCount(teamInfos, ObjectTypes.Team);

            }, teamInfos);
        }

        internal static void RemoveTeamUpdateOptions()
        {
            Execute(delegate
            {
                ActiveDirectoryDataManager.ResetTeamOptions();

            });
        }

        /// <summary>
        /// Both the GUID and the distinguished name are forwarded for lookup; this class does not
        /// decide which of them the data layer matches on.
        /// </summary>
        internal static Evtaria.Models.Profiles.UserInfo GetSyncedUser(string strGuid, string strDistinguishedName)
        {
            return Execute<Evtaria.Models.Profiles.UserInfo>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedUser(strGuid, strDistinguishedName);
            }, strGuid, strDistinguishedName);
        }

        internal static List<Evtaria.Models.Profiles.UserInfo> GetSyncedUsers()
        {
            return Execute<List<Evtaria.Models.Profiles.UserInfo>>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedUsers();
            });
        }

        internal static List<Evtaria.Models.Profiles.UserInfo> GetSyncedUsers(List<ActiveDirectoryInfo> listActiveDirectoryInfos)
        {
            return Execute<List<Evtaria.Models.Profiles.UserInfo>>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedUsers(listActiveDirectoryInfos);
            }, listActiveDirectoryInfos);
        }

        /// <summary>
        /// MediaChain is overwritten with DefaultMediaChain before the insert, so any value the
        /// caller set is lost; if DefaultMediaChain was never assigned the empty string is stored.
        /// </summary>
        internal static void InsertSyncedUser(Evtaria.Models.Profiles.UserInfo userInfo)
        {
            Execute(delegate
            {
                if (userInfo == null)
                    return;
                userInfo.MediaChain = DefaultMediaChain;

                ActiveDirectoryDataManager.InsertSyncedUser(userInfo);

            }, userInfo);
        }

        /// <summary>
        /// Like InsertSyncedUser, the default media chain replaces the user's current value on
        /// every update; bRoleUpdateRequired is forwarded to the data layer unchanged.
        /// </summary>
        internal static void UpdateSyncedUser(Evtaria.Models.Profiles.UserInfo userInfo, bool bRoleUpdateRequired)
        {
            Execute(delegate
            {
                if (userInfo == null)
                    return;
                userInfo.MediaChain = DefaultMediaChain;

                ActiveDirectoryDataManager.UpdateSyncedUser(userInfo, bRoleUpdateRequired);

            }, userInfo, bRoleUpdateRequired);
        }

        /// <summary>
        /// Inverts ExistsAccountName, so true means no matching account name was found for the
        /// given object type, GUID and distinguished name.
        /// </summary>
        internal static bool IsUserNameUnique(string strUsername, ObjectTypes objectType, string strGuid, string strDistname)
        {
            return Execute<bool>(delegate
            {
                return (!ActiveDirectoryDataManager.ExistsAccountName(strUsername, objectType, strGuid, strDistname));
            }, strUsername, objectType, strGuid, strDistname);
        }

        /// <summary>
        /// Inverts ExistsTeamName in the same way: true when the team name is not already in use
        /// according to the data layer.
        /// </summary>
        internal static bool IsTeamNameUnique(string strTeamname, string strGuid, string strDistname)
        {
            return Execute<bool>(delegate
            {
                return (!ActiveDirectoryDataManager.ExistsTeamName(strTeamname, strGuid, strDistname));
            }, strTeamname, strGuid, strDistname);
        }

        /// <summary>
        /// Inverts ExistsFeedName; only the feed name and GUID are passed, with no distinguished
        /// name.
        /// </summary>
        internal static bool IsFeedNameUnique(string strFeedName, string strGuid)
        {
            return Execute<bool>(delegate
            {
                return (!ActiveDirectoryDataManager.ExistsFeedName(strFeedName, strGuid));
            }, strFeedName, strGuid);
        }

        internal static int GetCustomUserCount()
        {
            return Execute<int>(delegate
            {
                return ActiveDirectoryDataManager.GetCustomUserCount();
            });
        }

        /// <summary>
        /// The only call routed to the profile data layer; the returned int is whatever
        /// DeleteDuplicateProfiles reports.
        /// </summary>
        internal static int DeleteDuplicateUsers()
        {
            return Execute<int>(delegate
            {
                return Evtaria.DataAccess.EA.Profiles.ProfileDataManager.DeleteDuplicateProfiles();
            });
        }

        /// <summary>
        /// The GUID list names the synced users to keep; the returned list comes straight from the
        /// data layer.
        /// </summary>
        internal static List<Evtaria.Models.Profiles.UserInfo> CleanSyncedUsers(List<string> listGuidsNotToDelete)
        {
            return Execute<List<Evtaria.Models.Profiles.UserInfo>>(delegate
            {
                return ActiveDirectoryDataManager.CleanSyncedUsers(listGuidsNotToDelete);
            }, listGuidsNotToDelete);
        }

        /// <summary>
        /// Forwards the profile ID and role IDs with a fixed true as the second argument; with no
        /// role IDs, params yields an empty array, not null.
        /// </summary>
        internal static RoleDataManager.ValidateRolesResult ValidateRoles(int nProfileId, params int[] roleIDs)
        {
            return Execute<RoleDataManager.ValidateRolesResult>(delegate
            {
                return RoleDataManager.ValidateRoles(nProfileId, true, roleIDs);
            }, nProfileId, roleIDs);
        }

        /// <summary>
        /// Same wrapping as GetSyncedTeams but over subscription teams.
        /// </summary>
        internal static List<TeamInfoWrapper> GetSyncedSubscriptionTeams()
        {
            return Execute<List<TeamInfoWrapper>>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedSubscriptionTeams(false).Select(teamInfo => new TeamInfoWrapper()
                {
                    Team = teamInfo
                }).ToList();
            });
        }

        /// <summary>
        /// createFeed is forwarded to the insert but is not passed to Execute, so it does not
        /// appear in the debug log; a null team is skipped.
        /// </summary>
        internal static void InsertSyncedSubscriptionTeam(TeamADInfo teamInfo, bool createFeed)
        {
            Execute(delegate
            {
                if (teamInfo == null)
                    return;
                ActiveDirectoryDataManager.InsertSyncedSubscriptionTeam(teamInfo, createFeed);

            }, teamInfo);
        }

        internal static void UpdateSyncedSubscriptionTeam(TeamADInfo teamInfo, bool synchFeed)
        {
            Execute(delegate
            {
                if (teamInfo == null)
                    return;
                ActiveDirectoryDataManager.UpdateSyncedSubscriptionTeam(teamInfo, synchFeed);

            }, teamInfo);
        }

        internal static void UpdateSyncedSubscriptionTeamsMemberCount(List<TeamADInfo> teamInfos)
        {
            Execute(delegate
            {
                if (teamInfos == null)
                    return;

                ActiveDirectoryDataManager.UpdateSyncedTeamsCount(teamInfos, ObjectTypes.SubscriptionTeam);

            }, teamInfos);
        }

        /// <summary>
        /// Unlike the other team methods there is no null guard here, so a null teamInfo reaches
        /// the data layer as is; the bool result is returned unchanged.
        /// </summary>
        internal static bool DeleteSyncedSubscriptionTeam(TeamADInfo teamInfo)
        {
            return Execute<bool>(delegate
            {
                return ActiveDirectoryDataManager.DeleteSyncedSubscriptionTeam(teamInfo);

            }, teamInfo);
        }

        internal static int DeleteAllSyncedSubscriptionFeeds()
        {
            return Execute<int>(delegate
            {
                return ActiveDirectoryDataManager.DeleteAllSyncedSubscriptionFeeds();

            });
        }

        internal static List<RoleInfo> GetSubscriptionUserRoles()
        {
            return Execute<List<RoleInfo>>(delegate
            {
                return RoleDataManager.GetRolesForSubscriptionTeam();
            });
        }

        internal static Evtaria.Models.Profiles.UserInfo GetSyncedSubscriptionUser(string strGuid, string strDistinguishedName)
        {
            return Execute<Evtaria.Models.Profiles.UserInfo>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedSubscriptionUser(strGuid, strDistinguishedName);
            }, strGuid, strDistinguishedName);
        }

        internal static List<Evtaria.Models.Profiles.UserInfo> GetSyncedSubscriptionUsers()
        {
            return Execute<List<Evtaria.Models.Profiles.UserInfo>>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedSubscriptionUsers();
            });
        }

        public static List<Evtaria.Models.Profiles.UserInfo> GetSyncedSubscriptionUsers(List<ActiveDirectoryInfo> listActiveDirectoryInfos)
        {
            return Execute<List<Evtaria.Models.Profiles.UserInfo>>(delegate
            {
                return ActiveDirectoryDataManager.GetSyncedSubscriptionUsers(listActiveDirectoryInfos);
            }, listActiveDirectoryInfos);
        }

        /// <summary>
        /// Besides the default media chain, every inserted subscription user is forced active
        /// regardless of the incoming IsActive value.
        /// </summary>
        internal static void InsertSyncedSubscriptionUser(Evtaria.Models.Profiles.UserInfo userInfo)
        {
            Execute(delegate
            {
                if (userInfo == null)
                    return;
                userInfo.MediaChain = DefaultMediaChain;
                userInfo.IsActive = true;

                ActiveDirectoryDataManager.InsertSyncedSubscriptionUser(userInfo);

            }, userInfo);
        }

        /// <summary>
        /// The update also resets MediaChain and forces IsActive to true, so a subscription user
        /// that is updated here cannot be stored as inactive.
        /// </summary>
        internal static void UpdateSyncedSubscriptionUser(Evtaria.Models.Profiles.UserInfo userInfo)
        {
            Execute(delegate
            {
                if (userInfo == null)
                    return;
                userInfo.MediaChain = DefaultMediaChain;
                userInfo.IsActive = true;
                ActiveDirectoryDataManager.UpdateSyncedSubscriptionUser(userInfo);

            }, userInfo);
        }
        /// <summary>
        /// Subscription counterpart of CleanSyncedUsers: the listed GUIDs are kept and the data
        /// layer's result list is returned.
        /// </summary>
        internal static List<Evtaria.Models.Profiles.UserInfo> CleanSyncedSubscriptionUsers(List<string> listGuidsNotToDelete)
        {
            return Execute<List<Evtaria.Models.Profiles.UserInfo>>(delegate
            {
                return ActiveDirectoryDataManager.CleanSyncedSubscriptionUsers(listGuidsNotToDelete);
            }, listGuidsNotToDelete);
        }

        internal static int GetCustomSubscriptionUserCount()
        {
            return Execute<int>(delegate
            {
                return ActiveDirectoryDataManager.GetCustomSubscriptionUserCount();
            });
        }

        /// <summary>
        /// Returns the data layer's map from string keys to lists of subscription IDs as is,
        /// without copying it.
        /// </summary>
        public static Dictionary<string, List<Int32>> GetSubscriptions()
        {
            return Execute<Dictionary<string, List<int>>>(delegate
            {
                return ActiveDirectoryDataManager.GetSubscriptions();
            });
        }
        /// <summary>
        /// Reads the GUID and distinguished name off the directory info and forwards them with the
        /// IDs and object type; a null directory info does nothing.
        /// </summary>
        public static void InsertSubscriptions(ActiveDirectoryInfo activeDirectoryInfo, List<Int32> listSubscriptionIds, ObjectTypes objectType)
        {
            Execute(delegate
            {
                if (activeDirectoryInfo == null)
                    return;

                ActiveDirectoryDataManager.InsertSubscriptions(activeDirectoryInfo.Guid, activeDirectoryInfo.DistinguishedName, listSubscriptionIds, objectType);

            }, activeDirectoryInfo, listSubscriptionIds);

        }

        /// <summary>
        /// Stores the given timestamp as the last synchronization time; GetLastSync reads it back
        /// and can return null.
        /// </summary>
        public static void SetLastSync(DateTime dtLastSync)
        {
            Execute(delegate
            {
                ActiveDirectoryDataManager.SetLastSync(dtLastSync);

            }, dtLastSync);
        }

        public static DateTime? GetLastSync()
        {
            return Execute<DateTime?>(delegate
            {
                return ActiveDirectoryDataManager.GetLastSync();
            });
        }

        /// <summary>
        /// The mode is stored as its int value against the current server instance ID; if there is
        /// no current instance the call returns without storing anything.
        /// </summary>
        public static void SetLastAuthenticationMode(AuthenticationModes authenticationMode)
        {
            Execute(delegate
            {
                var serverInstance = KernelInstanceDataManager.GetCurrentServerInstance();
                if (serverInstance == null)
                {
                    return;
                }

                ActiveDirectoryDataManager.SetLastAuthenticationMode(serverInstance.ID, (int)authenticationMode);

            }, authenticationMode);
        }

        /// <summary>
        /// Falls back to AuthenticationModes.None both when there is no current server instance
        /// and, via EnumHelper, as the default for the stored int's conversion.
        /// </summary>
        public static AuthenticationModes GetLastAuthenticationMode()
        {
            return Execute<AuthenticationModes>(delegate
            {
                var serverInstance = KernelInstanceDataManager.GetCurrentServerInstance();
                if (serverInstance == null)
                {
                    return AuthenticationModes.None;
                }

                return EnumHelper.ConvertEnum<AuthenticationModes>(ActiveDirectoryDataManager.GetLastAuthenticationMode(serverInstance.ID), AuthenticationModes.None);
            });
        }



        /// <summary>
        /// Generic type inference picks Execute&lt;ActiveDirectoryInfo&gt; here; objectType and
        /// objectId feed both the lookup and the log line.
        /// </summary>
        internal static ActiveDirectoryInfo GetActiveDirectoryInfo(ObjectTypes objectType, int objectId)
        {
            return Execute(delegate
            {
                return ActiveDirectoryDataManager.GetActiveDirectoryInfo(objectType, objectId);
            }, objectType, objectId);
        }

        /// <summary>
        /// Same lookup that the authentication mode methods make internally, exposed for callers
        /// that need the instance itself.
        /// </summary>
        internal static DataAccess.EA.Database.Instance GetCurrentServerInstance()
        {
            return Execute(delegate
            {
                return KernelInstanceDataManager.GetCurrentServerInstance();
            });
        }
    }
}
