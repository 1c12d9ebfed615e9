/*
 * Reads on-call color and holiday data through short-lived data contexts, each opened and disposed
 * within a single method. Colors are loaded once into a static dictionary guarded by a shared
 * lock. The next-color methods count how often each color is already in use and pick the
 * least-used one, breaking ties by lowest ID. Holiday lookups either join a user's plan
 * memberships to plan holidays or forward to a plan-and-year overload with default arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Evtaria.Common;
using Evtaria.Models;
using Evtaria.DataAccess.EA.Database;




using Evtaria.Models.OnCall;


namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {
        /// <summary>
        /// Stays null until the first read of Colors, and is never refreshed afterwards.
        /// </summary>
        private static Dictionary<int, DataAccess.EA.Database.Color> m_dictColors;

        public static Dictionary<int, DataAccess.EA.Database.Color> Colors
        {
            get
            {
                // The lock stops two threads that read at the same moment from both loading the
                // dictionary.
                lock(m_objLock)
                {
                    if (m_dictColors == null)
                    {
                        m_dictColors = GetColors();
                    }

                    return m_dictColors;
                }
            }
        }

        public static int GetColor(string strColorCode)
        {
            using (var ctx = GetDataContext())
            {
                // Returns 0, the int default, when no color has the given code.
                return ctx.Colors
                    .Where(c => c.ColorCode == strColorCode)
                    .Select(c => c.ID)
                    .FirstOrDefault();
            }
        }

        public static Dictionary<int, DataAccess.EA.Database.Color> GetColors()
        {
            using (var objContext = GetDataContext())
            {
                // Keyed by ID, so a duplicate ID would make ToDictionary throw.
                return objContext.Colors.OrderBy(c => c.ID).ToList().ToDictionary(v => v.ID);
            }
        }

        public static int GetNextUserColorID(int nPlanID)
        {
            using (var objContext = GetDataContext())
            {
                return GetNextUserColorID(objContext, nPlanID);
            }
        }

        private static int GetNextUserColorID(MMEADataContext context, int nPlanID)
        {
            // Each color is counted against users of this plan. Example: if colors 1, 2 and 3 are
            // used 2, 0 and 0 times, the result is 2. With no colors at all the result is 0.
            return context.Colors.GroupBy(c => new { c.ID, c.ColorCode}).Select(cg => new {cg.Key.ID, cg.Key.ColorCode, Cnt = context.OnCallPlanUsers.Count(u => u.OnCallPlanID == nPlanID && u.UserColorID == cg.Key.ID)}).OrderBy(c => c.Cnt).ThenBy(c => c.ID).Select(c => c.ID).Take(1).FirstOrDefault();
        }

        public static int GetNextUserPlanColorID(int nUserID)
        {
            using (var objContext = GetDataContext())
            {
                return GetNextUserPlanColorID(objContext, nUserID);
            }
        }

        private static int GetNextUserPlanColorID(MMEADataContext context, int nUserID)
        {
            // Same selection, but counted per profile across all plans, using UserPlanColorID.
            return context.Colors.GroupBy(c => new { c.ID, c.ColorCode }).Select(cg => new { cg.Key.ID, cg.Key.ColorCode, Cnt = context.OnCallPlanUsers.Count(u => u.ProfileID == nUserID && u.UserPlanColorID == cg.Key.ID) }).OrderBy(c => c.Cnt).ThenBy(c => c.ID).Select(c => c.ID).Take(1).FirstOrDefault();
        }

        public static List<OnCallPlanHolidayInfo> GetHolidaysForUser(int iUserID, DateTime dtStartDate, DateTime dtEndDate)
        {
            using(var context = GetDataContext())
            {
                // A holiday is returned once for each membership row the user has in that plan,
                // and both date bounds are inclusive.
                return context.OnCallPlanHolidays.Join(context.OnCallPlanUsers, h => h.OnCallPlanID, p => p.OnCallPlanID,
                                                    (h, p) => new { h, p })
                    .Where(h => h.p.ProfileID == iUserID && h.h.Holiday >= dtStartDate && h.h.Holiday <= dtEndDate)
                    .OrderBy(h => h.h.Holiday)
                    .Select(h => new OnCallPlanHolidayInfo()
                    {
                        ID = h.h.ID,
                        PlanID = h.h.OnCallPlanID,
                        Holiday = h.h.Holiday,
                        Options = h.h.Options == null ? new OnCallPlanHolidayOptions() : (OnCallPlanHolidayOptions)h.h.Options
                    })
                    .ToList(); ;
            }
        }

        public static List<OnCallPlanHolidayInfo> GetHolidays(int iPlanId)
        {
            // Chains to the year overload with no year given.
            return GetHolidays(iPlanId, null);
        }

        public static List<OnCallPlanHolidayInfo> GetHolidays(int iPlanId, int? iYear)
        {
            return GetHolidays(iPlanId, iYear, false);
        }
    }
}
