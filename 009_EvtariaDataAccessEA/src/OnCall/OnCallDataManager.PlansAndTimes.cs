/*
 * Loads a team's on-call plan, optionally creating a default one, and returns it as an info
 * object; it also lists a plan's time entries. Plans are always reached through the
 * TeamOnCallPlans link table joined to OnCallPlans. The public getters open their own data context
 * and call CreatePlanerIfNotExists, submitting only when that call returns true, before converting
 * with AsOnCallPlanInfo. CreateOnCallPlan inserts a plan, its team link and one time entry, then
 * submits them together.
 */
namespace Evtaria.DataAccess.EA.OnCall {
	using Database;
	using Evtaria.Models;
	using Evtaria.Models.OnCall;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public partial class OnCallDataManager : BaseDataManager {

		public static OnCallPlanInfo GetPlan(int nTeamID, Int32? nProfileID, bool createIfNotExists) {

			using (var context = GetDataContext()) {
				// If several plans are linked to the team, only the first one returned is used.
				var plan = GetOnCallPlan(context, nTeamID).FirstOrDefault();
				if (plan == null && createIfNotExists) {
					// Returns null when no group row has this team ID, so plan stays null and the
					// null is passed on to AsOnCallPlanInfo.
					plan = CreateOnCallPlan(context, nTeamID, nProfileID);
				}
				if (plan != null && CreatePlanerIfNotExists(context, plan.ID, plan, nProfileID)) {
					context.SubmitChanges();
				}
				return AsOnCallPlanInfo(context, plan, nProfileID);
			}
		}

        public static OnCallPlanInfo GetPlanById(int nPlanId)
        {
            using (var context = GetDataContext())
            {
                // Because the query joins through TeamOnCallPlans, a plan with no team link is not
                // found and null is converted.
                var plan = GetOnCallPlanById(context, nPlanId).FirstOrDefault();
                return AsOnCallPlanInfo(context, plan, null);
            }
        }

		private static IQueryable<OnCallPlan> GetOnCallPlan(MMEADataContext context, int nTeamID) {

			if (context == null) {
				return null;
			}

			return from teamXplan in context.TeamOnCallPlans
						 join plan in context.OnCallPlans on teamXplan.OnCallPlanID equals plan.ID
						 where teamXplan.TeamID == nTeamID
						 select plan;
		}

        private static IQueryable<OnCallPlan> GetOnCallPlanById(MMEADataContext context, int nPlanId)
        {

            if (context == null)
            {
                return null;
            }

            return from teamXplan in context.TeamOnCallPlans
                         join plan in context.OnCallPlans on teamXplan.OnCallPlanID equals plan.ID
                         where plan.ID == nPlanId
                         select plan;
        }


        internal static void CreatePlan(MMEADataContext context, int nTeamID) {
			// A plan is created only when the team has none, and no profile ID is passed.
			var plan = GetOnCallPlan(context, nTeamID).Any();
			if (!plan) {
				CreateOnCallPlan(context, nTeamID, null);
			}
		}

		private static OnCallPlan CreateOnCallPlan(MMEADataContext context, int nTeamID, Int32? nProfileID) {

			var team = context.MMESCGROUPs.FirstOrDefault(t => t.ID == nTeamID);
			if (team == null) {
				return null;
			}

			// The directory object is optional; without one, the link row's TeamGuid stays null.
			var teamObject = context.ActiveDirectoryObjects.FirstOrDefault(o => o.ObjectType == 2 && o.ObjectID == nTeamID);

			// HandOverTime is held in seconds, so 9 hours is stored as 32400.
			var newPlan = new OnCallPlan {
				Active = true,
				Description = team == null ? string.Empty : team.DESCRIPTION,
				HandOverTime = (int)TimeSpan.FromHours(9).TotalSeconds,
				Options = 1
			};

			context.TeamOnCallPlans.InsertOnSubmit(new TeamOnCallPlan {
				TeamID = nTeamID,
				TeamDisplayName = team == null ? string.Empty : team.ESCGROUP,
				TeamGuid = teamObject == null ? null : teamObject.Guid,
				OnCallPlan = newPlan,
				Options = 0
			});

			// TimeEnd of 86400 seconds is 24 hours, so this entry spans a full day from midnight.
			context.OnCallPlanTimes.InsertOnSubmit(new OnCallPlanTime {
				OnCallPlan = newPlan,
				DayStart = -2,
				DayEnd = -2,
				TimeStart = 0,
				TimeEnd = 86400,
				Options = 0
			});

			CreatePlanerIfNotExists(context, newPlan, nProfileID);

			context.SubmitChanges();

			return newPlan;
		}

		public static OnCallPlanInfo GetPlan(int nTeamID, int nPlanID, int nProfileID) {

			using (var context = GetDataContext()) {

				// Both the team and the plan ID must match, so a plan linked only to another team
				// gives null.
				var qry = from teamXplan in context.TeamOnCallPlans
						  join teamPlan in context.OnCallPlans on teamXplan.OnCallPlanID equals teamPlan.ID
						  where teamXplan.TeamID == nTeamID && teamXplan.OnCallPlanID == nPlanID
						  select teamPlan;

				var plan = qry.FirstOrDefault();

				if (plan != null && CreatePlanerIfNotExists(context, plan.ID, plan, nProfileID)) {
					context.SubmitChanges();
				}

				return AsOnCallPlanInfo(context, plan, nProfileID);
			}
		}

        public static List<OnCallTimeInfo> GetTimes(Int32 nPlanID) {

			using (var context = GetDataContext()) {
				return GetTimes(context, nPlanID);
			}
		}

		public static List<OnCallTimeInfo> GetTimes(MMEADataContext context, Int32 nPlanID) {
			// Stored seconds become TimeSpans (3600 gives 01:00:00); the integer day and option
			// values are cast to enums unchecked.
			return context.OnCallPlanTimes
				.Where(time => time.OnCallPlanID == nPlanID)
				.Select(time =>
					new OnCallTimeInfo {
						ID = time.ID,
						PlanID = nPlanID,
						DayStart = (WeekDays)time.DayStart,
						DayEnd = (WeekDays)time.DayEnd,
						TimeStart = TimeSpan.FromSeconds(time.TimeStart),
						TimeEnd = TimeSpan.FromSeconds(time.TimeEnd),
						Options = (OnCallTimeOptions)time.Options
					}).ToList();
		}
	}
}
