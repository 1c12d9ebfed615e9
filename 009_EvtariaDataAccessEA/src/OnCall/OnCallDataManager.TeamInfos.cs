/*
 * Loads on-call teams with their plans through one data context and maps each to an
 * OnCallTeamInfoEx. GetOnCallTeamInfos calls the internal loader without shift loading and keeps
 * only each TeamInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;

using Evtaria.DataAccess.EA.Database;

using Evtaria.Models;
using Evtaria.Models.OnCall;

using Evtaria.Modules;



namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {
        /// <summary>
        /// The on-call teams that the parameters select, without their shifts.
        /// </summary>
        public static List<OnCallTeamInfo> GetOnCallTeamInfos(GetOnCallInfosParams getParams)
        {
            return GetOnCallInfos(getParams, false).Select(t => t.TeamInfo).ToList();
        }

        /// <summary>
        /// When loadShiftsForScheduleTeams is set, schedule shifts are requested only for teams
        /// whose OPTIONS has bit 2048 set, loaded at getParams.DateTime; every other team gets
        /// null.
        /// </summary>
        internal static List<OnCallTeamInfoEx> GetOnCallInfos(GetOnCallInfosParams getParams, bool loadShiftsForScheduleTeams)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // ToList runs inside the using block because the mapping still uses the context,
                // which is disposed afterwards.
                return GetOnCallTeamPlansQuery(context, getParams)
                    .Select(p => new 
                    {
                        p,
                        loadScheduleShiftsAt = (loadShiftsForScheduleTeams &&
                            (p.Team.OPTIONS & 2048) > 0)
                            ? getParams.DateTime
                            : null
                    })
                    .Select(p => p.p.Team.ToOnCallTeamInfoEx(context, p.p.Plan, p.loadScheduleShiftsAt))
                    .ToList();
            }
        }
    }
}
