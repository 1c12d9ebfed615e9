/*
 * Keeps subscription feeds, their Subscription rows and their linked directory objects in step
 * with directory data for the ActiveDirectoryDataManager. Each public method opens its own data
 * context, either through GetDataContext or through ExecuteNonTableLocking, queries it with LINQ,
 * and writes pending changes with SubmitChanges before the context is disposed.
 * UpdateSubscriptionFeedMemberShips reconciles one subscription user's Subscription rows against a
 * list of feed guids, marking the rows it adds with SubscribedByOtherUser and choosing feeds to
 * remove by that bit. UpdateSyncedSubscriptionTeam first inserts, updates or deletes the feed row,
 * then stores the directory object with the feed id or null, and then assigns tenants to that
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Teams;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Tenants;
using System.Data.Linq;
using TeamOptions = Evtaria.Models.Teams.TeamOptions;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager : BaseDataManager
    {
        #region Subscriptions

        /// <summary>
        /// Updates the subscription feed membership of a subscription user. Subscriptions of teams which are no longer members will be deleted, others will be inserted
        /// </summary>
        /// <param name="userGuid">the user's guid</param>
        /// <param name="feedGuids">the user's current membership in feeds</param>
        /// <param name="skipDelete">skip the delete of the user's memberships</param>
        /// <returns>a MembershipUpdateResult containing lists of the added and removed subscription teams</returns>
        public static MembershipUpdateResult UpdateSubscriptionFeedMemberShips( string userGuid,List<string> feedGuids, bool skipDelete )
        {
            // The same result object is returned on every exit path, so a caller gets it untouched
            // when no user guid or profile is found.
            var membershipUpdateResult = new MembershipUpdateResult();

            // A null or empty guid returns before any database access is made.
            if(String.IsNullOrEmpty(userGuid))
            {
                return membershipUpdateResult;
            }

            //41505 ignore feed-only subscriptions when creating a new user
            if( feedGuids == null )
                feedGuids = new List<string>();

            // Inserts and deletes below are only queued on this context; nothing reaches the
            // database until the single SubmitChanges at the end.
            using ( var context = GetDataContext() )
            {
                // The inner query finds the ObjectID of the SubscriptionProfile directory object
                // with this guid, and the outer query loads the SubscriptionUsers row with that
                // ID; if either is missing, the result is null, and if several match, the first
                // one is used.
                var subUserProfile = context.SubscriptionUsers.Where( p => p.ID == context.ActiveDirectoryObjects.Where( a=> a.ObjectType == (int)ObjectTypes.SubscriptionProfile && a.Guid == userGuid ).Select( a=> a.ObjectID ).FirstOrDefault( ) ).FirstOrDefault( );

                // Without a profile there is nothing to reconcile, so the method returns without
                // submitting anything.
                if ( subUserProfile == null )
                    return membershipUpdateResult;

                // Selects feeds whose SubscriptionTeam directory object has a guid in feedGuids;
                // an empty list selects none, and the query is only run when the loop enumerates
                // it.
                var selectedFeedsToInsert = context.SubscriptionTags.Join( context.ActiveDirectoryObjects, f => f.ID, a => a.ObjectID, ( f, a ) => new
                    {
                        f = f,
                        a = a,
                    } ).Where( h => h.a.ObjectType == (int)ObjectTypes.SubscriptionTeam && feedGuids.Contains( h.a.Guid ) ).Select(h => h.f);

                foreach ( var feedToAdd in selectedFeedsToInsert )
                {
                    // Any existing row for this user on the feed, whatever its options, prevents a
                    // duplicate insert, so TeamsAdded lists only new rows; this check runs one
                    // query per feed.
                    if ( feedToAdd != null && !feedToAdd.Subscriptions.Any( p => p.SubscriptionUserID == subUserProfile.ID ) )
                    {
                        // The SubscribedByOtherUser bit is what the delete step below filters on,
                        // so the rows inserted here are the ones a later call can remove.
                        context.Subscriptions.InsertOnSubmit( new Subscription( )
                        {
                            SubscriptionTagID = feedToAdd.ID,
                            SubscriptionUserID = subUserProfile.ID,
                            Options = (int)SubscriptionOptions.SubscribedByOtherUser
                        } );

                        // Example: feedGuids holds A and B and the user already has a row on A, so
                        // only B is inserted and TeamsAdded contains just B's name.
                        membershipUpdateResult.TeamsAdded.Add( feedToAdd.Name );
                    }

                }

                //skip delete of the memberships when specified
                if( skipDelete == false )
                {
                    // Picks SubscriptionTeam feeds that are not in feedGuids and on which this
                    // user has a row with the SubscribedByOtherUser bit; ToList fixes the set so
                    // that the names and IDs below come from the same rows.
                    var tagsToDelete = context.SubscriptionTags.Join(context.ActiveDirectoryObjects, //join subscription tags with ad objects
                                                                    f => f.ID,
                                                                    a => a.ObjectID,
                                                                    (f, a) =>
                                                                    new
                                                                    {
                                                                        f = f,
                                                                        a = a,
                                                                    }
                                                                ).Where
                                                                    (
                                                                        h => h.a.ObjectType == (int)ObjectTypes.SubscriptionTeam &&
                                                                        !feedGuids.Contains(h.a.Guid) && //filters only feeds that are not configured as favorite feeds by the user
                                                                        h.f.Subscriptions.Any
                                                                        (
                                                                            s => s.SubscriptionUserID == subUserProfile.ID &&
                                                                                 ( s.Options & (int)SubscriptionOptions.SubscribedByOtherUser ) > 0
                                                                        )
                                                                    ).Select( h => h.f ).ToList();

                    // Names are recorded before the rows are queued for deletion.
                    membershipUpdateResult.TeamsRemoved.AddRange(tagsToDelete.Select( m => m.Name ));

                    // The IDs are copied into a plain array so that the Contains call below can be
                    // turned into an IN list in SQL.
                    int[] feedIDsToRemove = tagsToDelete.Select( t => t.ID ).ToArray();

                    // Queues deletion of all of this user's Subscription rows on the selected
                    // feeds; the bit was only used to choose the feeds.
                    context.Subscriptions.DeleteAllOnSubmit( context.Subscriptions.Where(
                        s => feedIDsToRemove.Contains(s.SubscriptionTagID) &&
                             s.SubscriptionUserID == subUserProfile.ID
                        ) );
                }

                // Inserts and deletes are written together here; if skipDelete is set, only the
                // inserts are written.
                context.SubmitChanges( );
            }

            return membershipUpdateResult;
        }

        /// <summary>
        /// gets a list of ids of teams the user is a member of
        /// </summary>
        /// <param name="subscriptionUserId"></param>
        /// <returns></returns>
        public static List<Int32> GetSubscriptionTeamMemberShips(Int32 subscriptionUserId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Returns ActiveDirectoryObjectID values from the membership rows, not feed IDs;
                // an unknown user gives an empty list.
                return context.SubscriptionTeamMemberShips.Where(m => m.SubscriptionUserID == subscriptionUserId).Select(m => m.ActiveDirectoryObjectID).ToList();
            }
        }

        /// <summary>
        /// indicates whether a specific user is a member of any team
        /// </summary>
        /// <param name="subscriptionUserId"></param>
        /// <returns></returns>
        public static Boolean HasSubscriptionTeamMemberShips(Int32 subscriptionUserId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Any lets the query stop at the first matching membership row instead of loading
                // all of them.
                return context.SubscriptionTeamMemberShips.Where(m => m.SubscriptionUserID == subscriptionUserId).Any();
            }
        }

        /// <summary>
        /// Rewrites option flags on every Team and SubscriptionTeam directory object and on the
        /// matching MMESCGROUPs rows, then saves both sets in one submit.
        /// </summary>
        public static void ResetTeamOptions() //DEV79837
        {
            using (MMEADataContext context = GetDataContext())
            {
                var listTeamIds = new List<int>();
                // Both object types get the same flag change; only Team objects are later used to
                // find group rows.
                var adobjects = context.ActiveDirectoryObjects.Where(i => i.ObjectType == (int)ObjectTypes.Team || i.ObjectType == (int)ObjectTypes.SubscriptionTeam);
                foreach (var adobj in adobjects)
                {
                    // The stored int is cast to the flags enum so that bits can be combined; two
                    // flags are cleared and DefaultBehavior_Broadcast is set, while all other bits
                    // are kept.
                    var o = (TeamOptions )adobj.Options;
                    o &= ~TeamOptions.RotateMemberOrderOnEscalation; // clear reassign bit
                    o &= ~TeamOptions.HideUserNameInWhosOnCall; // clear allow all members
                    o |= TeamOptions.DefaultBehavior_Broadcast;             // set default team options
                    adobj.Options = (int)o;

                    // Team objects without an ObjectID still have their options rewritten, but
                    // they add no group ID.
                    if (adobj.ObjectType == (int)ObjectTypes.Team && adobj.ObjectID != null)
                        listTeamIds.Add((int)adobj.ObjectID);
                }

                // A group is updated if its ID came from a Team object or if its DISTNAME is
                // neither null nor empty, so groups that carry a DISTNAME are covered even when no
                // Team object points at them.
                var teams = context.MMESCGROUPs.Where(t => listTeamIds.Contains(t.ID) || t.DISTNAME != null && string.Equals( t.DISTNAME, string.Empty ) == false );
                foreach (var t in teams)
                {
                    // Applies the same flag change as for the directory objects, so a team and its
                    // group row end up with matching bits.
                    var o = (TeamOptions)t.OPTIONS;
                    o &= ~TeamOptions.RotateMemberOrderOnEscalation;              // clear reassign bit
                    o &= ~TeamOptions.HideUserNameInWhosOnCall; // clear allow all members
                    o |= TeamOptions.DefaultBehavior_Broadcast; // set default team options
                    t.OPTIONS = (int)o;
                }

                // One submit writes both the directory object and group updates; no changes are
                // written if the loops throw.
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Loads the count of synced subscription feeds
        /// </summary>
        /// <returns>a count</returns>
        public static int GetSyncedSubscriptionTeamCount()
        {
            // Counts the directory objects returned by GetActiveDirectoryObjectsQuery for the
            // SubscriptionTeam type, not the feed rows.
            return BaseDataManager.ExecuteNonTableLocking(
                ( context ) =>
                {
                    var query = GetActiveDirectoryObjectsQuery( context, ObjectTypes.SubscriptionTeam );
                    return query.Count( );

                }, 180 );
        }

        /// <summary>
        /// Gets all synced teams
        /// </summary>
        /// <param name="loadMemberCount">Defines if the number of team member should be loaded</param>
        /// <returns>List of team feeds</returns>
        public static List<TeamADInfo> GetSyncedSubscriptionTeams(bool loadMemberCount = false)
        {
            return BaseDataManager.ExecuteNonTableLocking(
                ( context ) =>
                {
                    // The inner join drops feeds that have no SubscriptionTeam directory object,
                    // and each item's tenant list comes from a nested query on the feed's tenant
                    // links.
                    var items = from s in context.SubscriptionTags
                                join a in context.ActiveDirectoryObjects.Where( k => k.ObjectType == (int)ObjectTypes.SubscriptionTeam ) on s.ID equals a.ObjectID
                                select new TeamADInfo( )
                                {
                                    // Options come from the directory object, not from the feed row.
                                    ID = s.ID,
                                    Name = s.Name,
                                    Description = s.Description,
                                    IsActive = s.IsEnabled,
                                    Options = a.Options,
                                    ActiveDirectory = a.ToActiveDirectoryInfo( ),
                                    Tenants = ( from sat in context.SubscriptionTagActiveDirectoryTenants
                                                join t in context.MMETENANTs on sat.TenantId equals t.ID
                                                where sat.SubscriptionTagId == s.ID
                                                select new Models.Tenants.TenantInfo( t.ID, t.NAME, t.DESCRIPTION, t.REFERENCE, t.OPTIONS ) ).ToList( )
                                };

                    // The list is materialized so that each item can be given its member count in
                    // a separate query on the same context.
                    var itemList = items.ToList( );

                    if ( loadMemberCount == true )
                    {
                        foreach ( var item in itemList )
                        {
                            // Counts this feed's Subscription rows that have the
                            // SubscribedByOtherUser bit and whose user ID matches a
                            // SubscriptionProfile object; the where clause on the joined object
                            // discards the rows left empty by the outer joins, and the count runs
                            // one query per feed.
                            item.MemberCount = ( from t in context.SubscriptionTags
                                                                    join s in context.Subscriptions on t.ID equals s.SubscriptionTagID into st
                                                                    from s in st.DefaultIfEmpty( )
                                                                    join a in context.ActiveDirectoryObjects on s.SubscriptionUserID equals a.ObjectID into sa
                                                                    from a in sa.DefaultIfEmpty( )
                                                                    where t.ID == item.ID &&
                                                                        a.ObjectType == (int)ObjectTypes.SubscriptionProfile &&
                                                                        ( s.Options & (int)SubscriptionOptions.SubscribedByOtherUser ) > 0
                                                                    select s.SubscriptionUserID ).Count( );
                        }
                    }

                    return itemList;

                }, 180 );
        }

        /// <summary>
        /// Inserts, updates or removes a given subscription feed in the database
        /// </summary>
        /// <param name="teamInfo">The team information</param>
        public static void UpdateSyncedSubscriptionTeam( TeamADInfo teamInfo, bool synchFeed )
        {
            // A null teamInfo returns without any database access.
            if ( teamInfo == null )
            {
                return;
            }
            using ( MMEADataContext dataContext = GetDataContext( ) )
            {
                // The feed is looked up by the ID passed in, so an ID of 0 or an unknown ID
                // follows the insert path when synchFeed is true.
                var existingFeed = dataContext.SubscriptionTags.FirstOrDefault( f => f.ID == teamInfo.ID );

                #region synch team

                if ( synchFeed == true )
                {
                    if ( existingFeed == null )
                    {
                        // insert all properties
                        existingFeed = InsertSyncedSubscriptionFeed( dataContext, teamInfo );
                    }
                    else
                    {
                        // update Active Directory properties
                        existingFeed.UpdateFromTeamInfo( teamInfo );
                        // Adds the AD_Synchronized flag to the feed's options after the directory
                        // properties are copied, without clearing other flags.
                        existingFeed.FeedOptions |= Models.Feeds.FeedOptions.AD_Synchronized;
                        dataContext.SubmitChanges( );
                    }
                    // Feed tenants are only replaced when the list has entries; a null or empty
                    // list leaves the current tenant links as they are.
                    if ( teamInfo.Tenants?.Any( ) == true )
                    {
                        TenantDataManager.SetTenantsOfEntity( teamInfo.ID, EntityTypes.Feed, teamInfo.Tenants.Select( t => t.ID ) );
                    }
                }

                #endregion

                #region unsynch or invalid team

                else
                {
                    // delete synchronization because Synced = false
                    if ( existingFeed != null )
                    {
                        // Deletes the feed row; after this, the ID is set to 0 so the directory
                        // object below is stored without a feed link.
                        dataContext.SubscriptionTags.DeleteOnSubmit( existingFeed );
                        dataContext.SubmitChanges( );
                    }
                    // do not set Active Directory properties because Synced = false
                    teamInfo.ID = 0;
                }

                #endregion

            }

            // An ID of 0 or less becomes null. Example: an unsynced team has its ID set to 0, so
            // subscriptionTagId is null.
            Int32? subscriptionTagId = teamInfo.ID > 0 ? teamInfo.ID : (Int32?)null;

            // Runs for both synced and unsynced teams, after the data context above has been
            // disposed.
            var adObj = SetActiveDirectoryInfo( ObjectTypes.SubscriptionTeam, subscriptionTagId, teamInfo.ActiveDirectory );

            // With no directory object returned, there is nothing to assign tenants to.
            if ( adObj == null )
            {
                return;
            }

            // A null tenant list is passed on as an empty set, so the object's tenants are set to
            // none.
            TenantDataManager.SetTenantsOfEntity( adObj.ID, EntityTypes.ADObject, teamInfo.Tenants?.Select( t => t.ID ) ?? new int[0] );
        }

        #endregion
    }
}
