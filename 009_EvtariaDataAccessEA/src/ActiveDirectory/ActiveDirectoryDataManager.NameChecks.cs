/*
 * Checks, ignoring case, whether a proposed name is already taken by accounts, teams or feeds.
 * Each check opens its own data context. When a directory object guid is given, it looks up the
 * linked directory record and leaves out the database row it points to, so an object does not
 * clash with its own name. When no linked record is found, a distinguished name can be given
 * instead, which leaves out rows already tied to that directory entry.
 */
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Profiles;
using Evtaria.Models.Tenants;
using System;
using System.Data;
using System.Linq;
using System.Transactions;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager: BaseDataManager
    {
        private static readonly string MEDIA_TYPE_VOICE      = MediaType.MediaTypesToString(MediaType.MediaTypes.VTS);
        private static readonly string MEDIA_TYPE_IM         = MediaType.MediaTypesToString(MediaType.MediaTypes.IM);
        private static readonly string MEDIA_TYPE_PUSH_IP    = MediaType.MediaTypesToString(MediaType.MediaTypes.PushIP);

        /// <summary>
        /// Returns true as soon as a profile, a subscription user or a team has the name, checked
        /// in that order. A null or empty name returns false without touching the database.
        /// </summary>
        public static bool ExistsAccountName(string strName, ObjectTypes? objectType = null, string strObjectGuid = null, string strDistName = null)
        {
            if(string.IsNullOrEmpty(strName))
            {
                return false;
            }

            strName = strName.ToLower();

            using (MMEADataContext context = GetDataContext())
            {
                ActiveDirectoryObject info = null;
                // The linked record is looked up only when both the type and the guid are given,
                // and its ObjectID excludes the matching profile below.
                if (objectType != null && !string.IsNullOrEmpty(strObjectGuid))
                {
                    info = context.ActiveDirectoryObjects.FirstOrDefault(o => o.ObjectType == (Int16)objectType && o.Guid == strObjectGuid);
                }
                
                var profiles = context.MMPROFILEs.Where(profile => profile.PROFNAME.ToLower().Equals(strName));
                if (info != null)
                {
                    if(info.ObjectType == (short)ObjectTypes.Profile)
                    {
                        profiles = profiles.Where(profile => profile.ID != info.ObjectID);
                    }
                }
                else
                {
                    if (objectType == ObjectTypes.Profile && !string.IsNullOrEmpty(strDistName))
                    {
                        var strDistributionName = strDistName.ToLower();
                        var strDistributionNameLdap = $"ldap://{strDistName.ToLower()}";
                        profiles = profiles.Where(p => p.DISTNAME == null || (p.DISTNAME.ToLower() != strDistributionName && p.DISTNAME.ToLower() != strDistributionNameLdap));
                    }
                }
                if(profiles.FirstOrDefault() != null)
                {
                    return true;
                }

                var users = context.SubscriptionUsers.Where(profile => profile.UserName.ToLower().Equals(strName));
                // As with profiles, a row is left out only when the linked record is of the
                // profile type. Its ObjectID is compared with the subscription user ID.
                if (info != null)
                {
                    if(info.ObjectType == (float)ObjectTypes.Profile)
                    {
                        users = users.Where(profile => profile.ID != info.ObjectID);
                    }
                }
                if (users.FirstOrDefault() != null)
                {
                    return true;
                }

                // Teams are checked with no exclusion, so any team with this name makes the result
                // true.
                var teams = context.MMESCGROUPs.Where(team => team.ESCGROUP.ToLower().Equals(strName));
                if (teams.FirstOrDefault() != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works like the account check but searches only teams. Here a guid alone is enough to
        /// look up a linked team record.
        /// </summary>
        public static bool ExistsTeamName(string strName, string strObjectGuid = null, string strDistName = null)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return false;
            }

            strName = strName.ToLower();

            using (MMEADataContext context = GetDataContext())
            {
                ActiveDirectoryObject info = null;
                if (!string.IsNullOrEmpty(strObjectGuid))
                {
                    info = context.ActiveDirectoryObjects.FirstOrDefault(o => o.ObjectType == (Int16)ObjectTypes.Team && o.Guid == strObjectGuid);
                }

                IQueryable<MMESCGROUP> teams = context.MMESCGROUPs.Where(team => team.ESCGROUP.ToLower().Equals(strName));
                if (info != null)
                {
                    teams = teams.Where(team => team.ID != info.ObjectID);
                }
                else
                {
                    if (!string.IsNullOrEmpty(strDistName))
                    {
                        var strDistributionName = strDistName.ToLower();
                        var strDistributionNameLdap = $"ldap://{strDistName.ToLower()}";
                        teams = teams.Where(t => t.DISTNAME == null || (t.DISTNAME.ToLower() != strDistributionName && t.DISTNAME.ToLower() != strDistributionNameLdap));
                    }
                }
                return teams.Any();
            }
        }

        /// <summary>
        /// Searches subscription tags, looked up through the subscription-team directory type. No
        /// distinguished name fallback exists here.
        /// </summary>
        public static bool ExistsFeedName(string strName, string strObjectGuid = null)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return false;
            }

            strName = strName.ToLower();

            using (MMEADataContext context = GetDataContext())
            {
                ActiveDirectoryObject info = null;
                if (!string.IsNullOrEmpty(strObjectGuid))
                {
                    info = context.ActiveDirectoryObjects.FirstOrDefault(o => o.ObjectType == (Int16)ObjectTypes.SubscriptionTeam && o.Guid == strObjectGuid);
                }

                var feeds = context.SubscriptionTags.Where(feed => feed.Name.ToLower().Equals(strName));
                // If no linked record was found, no feed is left out. Every tag with the name then
                // counts.
                if (info?.ObjectID != null)
                {
                    feeds = feeds.Where(feed => feed.ID != info.ObjectID);
                }
                return feeds.Any();
            }
        }
    }
}
