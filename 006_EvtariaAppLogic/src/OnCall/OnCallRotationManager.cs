/*
 * Computes on-call shifts from rotations, in which users take turns in blocks of a fixed number of
 * days. Each extractor finds which block and which day within it the requested window starts on,
 * then walks block by block. The user whose turn it is gets hierarchy 0, and the other users get
 * hierarchy 1 when backup is enabled. The per-user variant yields shifts for every rotation
 * member, while the team variant follows one profile and picks a color for each shift. Both are
 * lazy iterators, so their checks and loops run only when the result is enumerated.
 */
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models.OnCall;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.AppLogic.OnCall
{
    public class OnCallRotationManager
    {
        public static List<OnCallRotationInfo> GetRotationsForUser(int curUserID, DateTime dateStart, DateTime dateEnd)
        {
            return OnCallDataManager.GetOnCallRotationsForUser(curUserID, dateStart, dateEnd);
        }

		/// <summary>
		/// The null check and all loop work are deferred until the caller enumerates the result.
		/// </summary>
		public static IEnumerable<OnCallShiftInfo> ExtractUserShiftsOfRotation(
			OnCallRotationInfo rotation,
			DateTime dateStart,
			DateTime dateEnd)
		{
			if (rotation == null)
				yield break;

			int nRotationUserCount = rotation.RotationUsers.Count;
			int nRotationInterval = rotation.Interval;
			// Adds the rotation's own starting offset to the days elapsed, so the count runs from
			// the beginning of block zero. For example, interval 7, StartHierarchy 1,
			// StartIntervalPos 2, and a window starting 10 days in give 10 + 7 + 2 = 19.
			int nDaysSinceStart = (dateStart >= rotation.DateStart ? (dateStart - rotation.DateStart).Days : 0) + (rotation.StartHierarchy * rotation.Interval + rotation.StartIntervalPos);
			// In that example, 19 / 7 gives block 2; Interval must be nonzero or the integer
			// division throws.
			int nStartHierarchy = (int)Math.Floor((double)(nDaysSinceStart / nRotationInterval));
			// The remainder, 19 % 7 = 5, is the day within the first block.
			int nIntervalPos = nDaysSinceStart % nRotationInterval;

			// Block 2 with three users maps to hierarchy 2; an empty RotationUsers list makes this
			// modulo throw.
			int nCurHierarchy = nStartHierarchy % nRotationUserCount;
			// A window that opens before the rotation starts is moved to the rotation's first day.
			DateTime curDateStart = (dateStart >= rotation.DateStart) ? dateStart : rotation.DateStart;
			// Because this is a do-while, one block is produced even when the window is empty.
			do
			{
				// The end date is inclusive, hence the minus one. Only the first block can be
				// partial, so day 5 of 7 gives a two-day block.
				DateTime userDateEnd = curDateStart.AddDays(((nIntervalPos > 0) ? (nRotationInterval - nIntervalPos) : nRotationInterval) - 1);
				if (rotation.DateEnd != null && userDateEnd > rotation.DateEnd.Value)
					userDateEnd = rotation.DateEnd.Value;

				foreach (OnCallRotationUserInfo rotationUser in rotation.RotationUsers)
				{
					// Every user who is not on turn counts as backup.
					int nShiftHierarchy = rotationUser.Hierarchy == nCurHierarchy ? 0 : 1;
					if (nShiftHierarchy == 0 || (nShiftHierarchy == 1 && (rotation.Options & OnCallRotationOptions.BackupEnabled) != 0))
						yield return CreateShiftFromRotation(rotation, rotationUser, curDateStart, userDateEnd, nShiftHierarchy);
				}

				// The next block belongs to the next hierarchy, wrapping to 0 after the last user.
				++nCurHierarchy;
				nCurHierarchy %= nRotationUserCount;

				curDateStart = userDateEnd.AddDays(1);
				// Later blocks start on a boundary and run the full interval.
				nIntervalPos = 0;
			}
			while (curDateStart < dateEnd && (rotation.DateEnd == null || curDateStart < rotation.DateEnd));
		}

        private static OnCallShiftInfo CreateShiftFromRotation(OnCallRotationInfo rotation, OnCallRotationUserInfo user, DateTime dateStart, DateTime dateEnd, int nShiftHierarchy)
        {
            // Shift in OnCallrotations can have non fixed hours and will vary on a daily basis it seems 
            // for display purposes have them just start at 00:00, which is still correct since we know 
            // the Rotation Start Date. We must also make sure that the date times are not interpreted as Local or UTC
            return new OnCallShiftInfo
            {
                ID = rotation.ID,
                OnCallPlanID = rotation.PlanID.Value,
                DateStart = DateTime.SpecifyKind(dateStart, DateTimeKind.Unspecified),
                DateEnd = DateTime.SpecifyKind(dateEnd, DateTimeKind.Unspecified),
                Hierarchy = nShiftHierarchy,
                ProfileID = user.ProfileID,
                ProfileName = user.ProfileName,
                ShiftColor = user.UserColor,
                IsRotationShift = true,
                Options = OnCallShiftOptions.None,
            };
        }

        public static IEnumerable<OnCallTeamShiftInfo> ExtractUserTeamShiftsOfRotation(int nProfileID, OnCallRotationInfo rotation, DateTime dateStart, DateTime dateEnd)
        {
            // Passes no backup color, so backup shifts keep the user's plan color.
            return ExtractUserTeamShiftsOfRotation(nProfileID, rotation, dateStart, dateEnd, null);
        }

		public static IEnumerable<OnCallTeamShiftInfo> ExtractUserTeamShiftsOfRotation(
			int nProfileID,
			OnCallRotationInfo rotation, DateTime dateStart, DateTime dateEnd, string strBackupColor)
		{
			if (rotation == null)
				yield break;

			// A profile that is not in the rotation yields nothing; if the profile is listed more
			// than once, only its first entry is used.
			OnCallRotationUserInfo rotationUser = rotation.RotationUsers.FirstOrDefault(u => u.ProfileID == nProfileID);
			if (rotationUser == null)
				yield break;

			int nRotationUserCount = rotation.RotationUsers.Count;
			int nRotationInterval = rotation.Interval;
			int nDaysSinceStart = (dateStart >= rotation.DateStart ? (dateStart - rotation.DateStart).Days : 0) + (rotation.StartHierarchy * rotation.Interval + rotation.StartIntervalPos);
			int nStartHierarchy = (int)Math.Floor((double)(nDaysSinceStart / nRotationInterval));
			int nIntervalPos = nDaysSinceStart % nRotationInterval;

			int nCurHierarchy = nStartHierarchy % nRotationUserCount;
			DateTime curDateStart = (dateStart >= rotation.DateStart) ? dateStart : rotation.DateStart;
			do
			{
				DateTime userDateEnd = curDateStart.AddDays(((nIntervalPos > 0) ? (nRotationInterval - nIntervalPos) : nRotationInterval) - 1);
				// Unlike the per-user variant, blocks are also cut at the window end.
				userDateEnd = userDateEnd > dateEnd ? dateEnd : userDateEnd;
				if (rotation.DateEnd != null && userDateEnd > rotation.DateEnd.Value)
					userDateEnd = rotation.DateEnd.Value;

				int nShiftHierarchy = rotationUser.Hierarchy == nCurHierarchy ? 0 : 1;
				if (nShiftHierarchy == 0 || (nShiftHierarchy == 1 && (rotation.Options & OnCallRotationOptions.BackupEnabled) != 0))
				{
					// Backup shifts use the supplied color only when it is non-empty; primary
					// shifts always use the plan color.
					string strShiftColor = nShiftHierarchy == 1 && !string.IsNullOrEmpty(strBackupColor) ? strBackupColor : rotationUser.PlanColor;
					yield return CreateTeamShiftFromRotation(rotation, curDateStart, userDateEnd, strShiftColor, nShiftHierarchy);
				}

				++nCurHierarchy;
				nCurHierarchy %= nRotationUserCount;
				curDateStart = userDateEnd.AddDays(1);
				nIntervalPos = 0;
			}
			while (curDateStart < dateEnd && (rotation.DateEnd == null || curDateStart < rotation.DateEnd));
		}

		private static OnCallTeamShiftInfo CreateTeamShiftFromRotation(OnCallRotationInfo rotation, DateTime dateStart, DateTime dateEnd, string shiftColor, int nHierarchy)
		{
			// Shift in OnCallrotations can have non fixed hours and will vary on a daily basis it seems 
			// for display purposes have them just start at 00:00, which is still correct since we know 
			// the Rotation Start Date. We must also make sure that the date times are not interpreted as Local or UTC
			return new OnCallTeamShiftInfo
			{
				ID = rotation.ID,
				OnCallPlanID = rotation.PlanID.Value,
				DateStart = DateTime.SpecifyKind(dateStart, DateTimeKind.Unspecified),
				DateEnd = DateTime.SpecifyKind(dateEnd, DateTimeKind.Unspecified),
				Hierarchy = nHierarchy,
				TeamID = rotation.TeamID,
				TeamName = rotation.TeamName,
				ShiftColor = shiftColor,
				Options = OnCallShiftOptions.None,
			};
		}
	}
}
