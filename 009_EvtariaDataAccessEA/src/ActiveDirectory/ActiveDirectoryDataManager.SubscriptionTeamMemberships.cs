/*
 * Synchronizes a subscription user's team memberships with a given list of team GUIDs inside one
 * data context. It resolves the profile GUID to a subscription user, then queues inserts for
 * listed teams the user is not yet in. Unless bSkipDelete is set, it also queues deletes for
 * memberships whose team GUID is not listed. All changes are submitted together, and the names of
 * added and removed teams are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
	public partial class ActiveDirectoryDataManager : Evtaria.DataAccess.EA.BaseDataManager
	{
		public static MembershipUpdateResult UpdateSubscriptionTeamMemberShips (string strProfileGuid, List<string> listTeamGuids, bool bSkipDelete)
		{
			MembershipUpdateResult result;

			result = new MembershipUpdateResult();

			// A null or empty profile GUID returns an empty result without opening a context.
			if (String.IsNullOrEmpty(strProfileGuid)) {
				return result;
			}
			using (var context = Evtaria.DataAccess.EA.BaseDataManager.GetDataContext()) {
				// A null list counts as empty, so with bSkipDelete false every membership of the
				// user is removed.
				if (listTeamGuids == null) {
					listTeamGuids = new List<string>();
				}

				// Finds the SubscriptionProfile object with this GUID and takes the
				// SubscriptionUser whose ID equals its ObjectID; if no match is found, this is
				// null and an empty result is returned.
				var subUserProfile = context.SubscriptionUsers.Where(p => p.ID == context.ActiveDirectoryObjects
					.Where(a => a.ObjectType == (int)ObjectTypes.SubscriptionProfile && a.Guid == strProfileGuid)
					.Select(a => a.ObjectID)
					.FirstOrDefault()).FirstOrDefault();

				if (subUserProfile == null) {
					return result;
				}

				// generate AD id to recipient list membership only for teams which created and supported by the app 
				foreach (var teamProfile in context.ActiveDirectoryObjects.Where(a => a.ObjectType == (int)ObjectTypes.Team && listTeamGuids.Contains(a.Guid))) {
					if (teamProfile != null) {
						// Teams already linked to this user are skipped, so repeated calls add no
						// duplicate rows.
						if (!teamProfile.SubscriptionTeamMemberShips.Any(tmp => tmp.SubscriptionUserID == subUserProfile.ID && tmp.ActiveDirectoryObjectID == teamProfile.ID)) {
							context.SubscriptionTeamMemberShips.InsertOnSubmit(new SubscriptionTeamMemberShip { ActiveDirectoryObjectID = teamProfile.ID, SubscriptionUserID = subUserProfile.ID, Options = 0 });
							result.TeamsAdded.Add(teamProfile.Name);
						}
					}
				}

				if (!bSkipDelete) {
					// ToList runs the query now, so team names are captured for the result before
					// the rows are deleted.
					var memberShipsToDelete = context.SubscriptionTeamMemberShips
						.Where(m => m.SubscriptionUserID == subUserProfile.ID && !listTeamGuids.Contains(m.ActiveDirectoryObject.Guid))
						.Select(m => new { 
							Name = m.ActiveDirectoryObject.Name, ID = m.ID
						})
						.ToList();

				
					result.TeamsRemoved.AddRange( memberShipsToDelete.Select(m => m.Name));
					var membershipIDsToRemove = memberShipsToDelete.Select(t => t.ID);
					context.SubscriptionTeamMemberShips.DeleteAllOnSubmit(context.SubscriptionTeamMemberShips.Where(m => membershipIDsToRemove.Contains(m.ID)));
						
				}
				// Nothing is written before this call; inserts and deletes are applied in one
				// submit.
				context.SubmitChanges();
			}

			return result;
		}

	}
}
