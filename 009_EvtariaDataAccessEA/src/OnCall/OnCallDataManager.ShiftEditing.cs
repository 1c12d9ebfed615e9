using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Entities = Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes;

namespace Evtaria.DataAccess.EA.OnCall
{
	public partial class OnCallDataManager : BaseDataManager
	{
		/// <summary>
		/// Tells whether the plan user is among the profiles the manager may see in the given
		/// scope, limited to the team's tenants when a team is given.
		/// </summary>
		private static bool ShiftUserExistsInUserScope(MMEADataContext context, OnCallPlanUser user, int managerId, ScopeTypes scope, int? teamId)
		{
			IQueryable<MMPROFILE> tenantUsers;
			// A manager ID of zero or less skips the check and counts as a match.
			if (managerId <= 0) return true;
			else if (teamId.HasValue)
			{
				var tenantIDs = TenantDataManager.GetTenantIdsOfEntity(teamId.Value, Common.Definitions.EnterpriseAlert.EntityTypes.Team)?.ToArray();
				// A team with no tenants is searched globally rather than in an empty tenant set.
				var global = tenantIDs == null || !tenantIDs.Any();
				tenantUsers = UserDataManager.GetProfilesQuery(
				context, managerId, scope, tenantIDs, global);
			}
			else
				tenantUsers = UserDataManager.GetProfilesQuery(context, managerId, scope);

			// Matches by ProfileID first, then by ProfileGuid read as a number (GetPlanUser stores
			// the profile ID as text when no directory object exists), and last through a
			// directory user object with that Guid whose ObjectID is a visible profile.
			return user.ProfileID != null ? tenantUsers.Any(tu => tu.ID == user.ProfileID)
				: int.TryParse(user.ProfileGuid, out int tempProfileID) ? tenantUsers.Any(tu => tu.ID == tempProfileID)
				: context.ActiveDirectoryObjects.Where(adObj => adObj.ObjectType == (int)Common.Definitions.EnterpriseAlert.EntityTypes.User && adObj.Guid == user.ProfileGuid)
					.Any(adObj => tenantUsers.Any(tu => tu.ID == adObj.ObjectID));
		}

		public static void CreateShifts(IEnumerable<OnCallShiftInfo> newShifts)
		{
			using (var context = GetDataContext())
			{
				// Plan users already used in this batch; a new plan user is only pending until
				// SubmitChanges, so a second database lookup would not find it and would build a
				// duplicate.
				var planUsers = new List<OnCallPlanUser>();

				foreach (var newShift in newShifts)
				{
					// ProfileID must be set on every shift, or Value throws.
					var planUser = planUsers.FirstOrDefault(pu => pu.OnCallPlanID == newShift.OnCallPlanID && pu.ProfileID == newShift.ProfileID.Value);
					if (planUser == null)
					{
						planUser = GetPlanUser(context, newShift.OnCallPlanID, newShift.ProfileID.Value);
						planUsers.Add(planUser);
					}

					var dbShift = new OnCallPlanShift
					{
						OnCallPlanUser = planUser,
						DateStart = newShift.DateStart,
						DateEnd = newShift.DateEnd,
						Hierarchy = newShift.Hierarchy,
						Options = (int)newShift.Options
					};

					context.OnCallPlanShifts.InsertOnSubmit(dbShift);
				}

				// All shifts and any new plan users are inserted together.
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// Stores a new shift. A backup (hierarchy 1) takes the dates of the primary it is dropped
		/// on when bSnapBackupToPrimary is set. Without bOverlap a shift that meets another of its
		/// layer is not stored and null comes back; with it the other shifts give way. The stored
		/// shift comes back with its ID and colour.
		/// </summary>
		public static OnCallShiftInfo CreateShift(OnCallShiftInfo newShift, bool bAutosnap, bool bSnapBackupToPrimary, bool bOverlap)
		{
			using (var context = GetDataContext())
			{
				if (bSnapBackupToPrimary && newShift.Hierarchy == 1)
					SnapBackupToPrimary(newShift, bAutosnap, context);

				// Returns null before anything is inserted, so nothing is saved for a rejected
				// shift.
				if (!bOverlap && IsOverlapping(context, newShift.OnCallPlanID, newShift.DateStart, newShift.DateEnd, OnCallShiftTypes.Shift, newShift.Hierarchy))
					return null;

				var dbShift = new OnCallPlanShift
				{
					OnCallPlanUser = GetPlanUser(context, newShift.OnCallPlanID, newShift.ProfileID.Value),
					DateStart = newShift.DateStart,
					DateEnd = newShift.DateEnd,
					Hierarchy = newShift.Hierarchy,
					Options = (int)newShift.Options
				};
				context.OnCallPlanShifts.InsertOnSubmit(dbShift);
				// The new shift is not in the database yet, so the conflict query cannot return it
				// and no ID filter is needed.
				if (bOverlap)
					EditOverlappingShifts(context, dbShift, false);
				context.SubmitChanges();

				// The ID exists only after SubmitChanges has inserted the row.
				newShift.ID = dbShift.ID;
				newShift.ShiftColor = Colors[dbShift.OnCallPlanUser.UserColorID.Value].ColorCode;
				return newShift;
			}
		}

		/// <summary>
		/// Gives the backup the dates of the latest-starting primary shift (hierarchy 0, options 0)
		/// that meets it. It then trims those dates against the backups already in that primary's
		/// span. Example: primary 1–10, backups 1–3 and 8–10, backup dropped on 5–6: the start
		/// becomes 4 and the end 7.
		/// </summary>
		private static bool SnapBackupToPrimary(OnCallShiftInfo newShift, bool bAutosnap, MMEADataContext context)
		{
			var primaryShift = context.OnCallPlanShifts // conflicting primary shift
									  .Where(s => s.OnCallPlanUser.OnCallPlanID == newShift.OnCallPlanID &&
												  s.DateStart <= newShift.DateEnd && s.DateEnd >= newShift.DateStart &&
												  s.Hierarchy == 0 &&
												  s.Options == 0)
									  .OrderByDescending(s => s.DateStart)
									  .FirstOrDefault();

			if (primaryShift != null) // if exists, then make the backup shift the same duration
			{
				// Returns false whenever a primary is found.
				bAutosnap = false;
				var originalStartDate = newShift.DateStart; // to compare against possible conflicting shifts
				var originalEndDate = newShift.DateEnd;
				newShift.DateStart = primaryShift.DateStart;
				newShift.DateEnd = primaryShift.DateEnd;

				var stptmp = context.OnCallPlanShifts // check for possible snapping
									.Where(s => s.OnCallPlanUser.OnCallPlanID == newShift.OnCallPlanID &&
												s.DateStart <= primaryShift.DateEnd && s.DateEnd >= primaryShift.DateStart &&
												s.Hierarchy == 1 &&
												s.Options == 0)
									.ToList();
				// An existing backup that overlaps the dropped days themselves matches neither
				// branch and leaves the dates unchanged.
				foreach (var shift in stptmp)
				{
					var datePriorToDisplayed = shift.DateEnd.AddDays(1);
					if (datePriorToDisplayed <= originalStartDate)
					{ // exact day could be before
						if (newShift.DateStart <= datePriorToDisplayed) // needs moving forward
							newShift.DateStart = datePriorToDisplayed;
					}
					else
					{
						var dateAfterDisplayed = shift.DateStart.AddDays(-1);
						if (dateAfterDisplayed >= originalEndDate) // exact day could be after
							if (newShift.DateEnd >= dateAfterDisplayed) // needs moving back
								newShift.DateEnd = dateAfterDisplayed;
					}
				}
			}
			return bAutosnap;
		}

		public static string CreateStandIn(int nPlanID, int? nProfileID, DateTime dateStart, DateTime dateEnd)
		{
			if (!nProfileID.HasValue) return null;

			using (var context = GetDataContext())
			{
				var planUser = GetPlanUser(context, nPlanID, nProfileID.Value);

				var newItem = new OnCallPlanShift
				{
					OnCallPlanUser = planUser,
					DateStart = dateStart,
					DateEnd = dateEnd,
					Hierarchy = 0,
					Options = 3
				};

				context.OnCallPlanShifts.InsertOnSubmit(newItem);
				context.SubmitChanges();

				return Colors[newItem.OnCallPlanUser.UserColorID.Value].ColorCode;
			}
		}

		/// <summary>
		/// Returns the tracked plan user, or a new one that is not inserted here. It is saved only
		/// if a submitted shift refers to it. Missing colour IDs are filled in both cases.
		/// </summary>
		public static OnCallPlanUser GetPlanUser(MMEADataContext context, int nPlanID, int nProfileID)
		{
			var planUser = context.OnCallPlanUsers.Where(planuser => planuser.OnCallPlanID == nPlanID &&
															   planuser.ProfileID == nProfileID)
															.FirstOrDefault();

			string profileGuid = string.Empty;
			string profileDisplayName = string.Empty;
			if (planUser == null)
			{
				// Falls back to the profile ID as text when the profile has no directory user
				// object.
				profileGuid = context.ActiveDirectoryObjects.Where(adObj => adObj.ObjectType == (int)Common.Definitions.EnterpriseAlert.EntityTypes.User && adObj.ObjectID == nProfileID)
																	.Select(adObj => adObj.Guid)
																	.FirstOrDefault()?? nProfileID.ToString();
				// The display name is ADRNAME unless it is null or empty, then PROFNAME.
				profileDisplayName = context.MMPROFILEs.Where(prof => prof.ID == nProfileID)
														 .Select(prof => prof.ADRNAME == null || prof.ADRNAME == "" ? prof.PROFNAME : prof.ADRNAME)
														 .FirstOrDefault() ?? string.Empty;
			}

			planUser = planUser ?? new OnCallPlanUser
			{
				OnCallPlanID = nPlanID,
				ProfileID = nProfileID,
				ProfileDisplayName = profileDisplayName,
				ProfileGuid = profileGuid,
				UserColorID = GetNextUserColorID(context, nPlanID),
				UserPlanColorID = GetNextUserPlanColorID(context, nProfileID),
				Options = 0
			};

			planUser.UserColorID = planUser.UserColorID ?? GetNextUserColorID(context, nPlanID);
			planUser.UserPlanColorID = planUser.UserPlanColorID ?? GetNextUserPlanColorID(context, nProfileID);
			return planUser;
		}

		/// <summary>
		/// Changes only the dates, with no overlap handling; an unknown ID is ignored.
		/// </summary>
		public static void UpdateStandIn(int nShiftID, DateTime dateStart, DateTime dateEnd)
		{
			using (var context = GetDataContext())
			{
				var shift = context.OnCallPlanShifts.Where(s => s.ID == nShiftID).FirstOrDefault();
				if (shift == null) return;
				shift.DateStart = dateStart;
				shift.DateEnd = dateEnd;
				context.SubmitChanges();
			}
		}

		public static void MoveShift(int nShiftID, DateTime dateStart, DateTime dateEnd, bool bOverlap)
		{
			using (var context = GetDataContext())
			{
				var shift = context.OnCallPlanShifts.Where(s => s.ID == nShiftID).FirstOrDefault();
				if (shift != null)
				{
					shift.DateStart = dateStart;
					shift.DateEnd = dateEnd;

					// The moved shift is already stored, so it must be excluded from its own
					// conflicts by ID.
					if (bOverlap)
						EditOverlappingShifts(context, shift, true);

					context.SubmitChanges();
				}
			}
		}

		/// <summary>
		/// Finds shifts of the same plan, layer and Options whose dates meet the given shift, ends
		/// included, and makes them give way. Deletions and changes are only pending until the
		/// caller submits.
		/// </summary>
		private static void EditOverlappingShifts(MMEADataContext context, OnCallPlanShift shift, bool isShiftSubmitted, bool isRotation = false)
		{
			var shiftsWithConflictingDates = context.OnCallPlanShifts
													.Where(s =>
														s.OnCallPlanUser.OnCallPlanID == shift.OnCallPlanUser.OnCallPlanID &&
														s.DateStart <= shift.DateEnd && s.DateEnd >= shift.DateStart &&
														s.Hierarchy == shift.Hierarchy &&
														s.Options == shift.Options);

			if (isShiftSubmitted)
				shiftsWithConflictingDates = shiftsWithConflictingDates.Where(s => s.ID != shift.ID);

			foreach (var tmp in shiftsWithConflictingDates)
			{
				OnCallPlanUser tPlanUser = tmp.OnCallPlanUser;
				// Example for a new shift 5–8: an existing 6–7 is deleted; 3–6, or 3–12 around it,
				// goes to ReassignDays; 7–12 becomes 9–12.
				if (tmp.DateStart >= shift.DateStart && tmp.DateEnd <= shift.DateEnd)
					context.OnCallPlanShifts.DeleteOnSubmit(tmp);
				else if (tmp.DateStart <= shift.DateStart && tmp.DateEnd >= shift.DateStart)
					ReassignDays(context, tmp, shift.DateStart, shift.DateEnd, shift.OnCallPlanUser, false);
				else if (tmp.DateEnd >= shift.DateEnd && tmp.DateStart <= shift.DateEnd)
					tmp.DateStart = shift.DateEnd.AddDays(1);
			}
		}

		/// <summary>
		/// Uses the given plan ID, not the shift's current plan, to find or build the new plan
		/// user. Returns null for a missing profile or shift, otherwise the new colour code.
		/// </summary>
		public static string ReassignShift(int nPlanID, int nShiftID, int? nProfileID)
		{
			if (!nProfileID.HasValue) return null;

			using (var context = GetDataContext())
			{
				var shift = context.OnCallPlanShifts.Where(s => s.ID == nShiftID).FirstOrDefault();
				if (shift == null) return null;

				shift.OnCallPlanUser = GetPlanUser(context, nPlanID, nProfileID.Value);

				context.SubmitChanges();

				return Colors[shift.OnCallPlanUser.UserColorID.Value].ColorCode;
			}
		}

		/// <summary>
		/// Exchanges only the users of the two shifts; their dates stay. If either shift is
		/// missing, nothing changes.
		/// </summary>
		public static void SwapShifts(int nFirstShiftID, int nSecondShiftID)
		{
			using (var context = GetDataContext())
			{
				var shift1 = context.OnCallPlanShifts.Where(s => s.ID == nFirstShiftID).FirstOrDefault();
				var shift2 = context.OnCallPlanShifts.Where(s => s.ID == nSecondShiftID).FirstOrDefault();
				if (shift1 == null || shift2 == null) return;
				var id = shift1.OnCallPlanUserID;
				shift1.OnCallPlanUserID = shift2.OnCallPlanUserID;
				shift2.OnCallPlanUserID = id;
				context.SubmitChanges();
			}
		}

		/// <summary>
		/// An unknown ID is ignored.
		/// </summary>
		public static void DeleteShift(int nShiftID)
		{
			using (var context = GetDataContext())
			{
				var shift = context.OnCallPlanShifts.Where(s => s.ID == nShiftID).FirstOrDefault();
				if (shift != null)
				{
					context.OnCallPlanShifts.DeleteOnSubmit(shift);
					context.SubmitChanges();
				}
			}
		}
	}
}
