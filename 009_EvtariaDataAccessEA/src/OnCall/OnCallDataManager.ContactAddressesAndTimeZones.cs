/*
 * Reads the on-call contact addresses stored in the TeamContactAddresses table and converts times
 * to a team's time zone. Each address row's TeamID is joined to either the team table
 * (MMESCGROUPs) or the schedule table (MMESCSGROUPs), and its EntityType tells which one applies.
 * Matching rows are mapped to OnCallContactAddressInfo by one shared helper. Every public method
 * opens and disposes its own data context. The time conversions fall back to the server's local
 * zone whenever a team's zone cannot be resolved.
 */
#region using

using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Models.Schedules;
using Evtaria.Models.Teams;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions;

#endregion using

namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {
        static private object m_objLock = new object();

        /// <summary>
        /// Read once when the class is initialized. Both conversion methods use it as the fallback
        /// zone.
        /// </summary>
        public static readonly TimeZoneInfo DEFAULT_TIMEZONE = TimeZoneInfo.Local;

        /// <summary>
        /// Filter set for on-call info queries. The user, scope and isGSA values are passed
        /// straight to the QueryParameters base.
        /// </summary>
        public class GetOnCallInfosParams : QueryParameters
        {
            public GetOnCallInfosParams(ScopeTypes scope, UserInfo userInfo, bool isGSA)
                : base(userInfo, scope, isGSA)
            {
            }

            public string Search { get; set; }

            public int[] TenantIDs { get; set; }
            public int[] TeamIds { get; set; }
            public string[] Tags { get; set; }

            public bool ManagedOnly { get; set; }
            public bool PlannedOnly { get; set; }
            public bool? TeamsActive { get; set; }

            public DateTime? DateTime { get; set; }

            public bool FilterScheduleTeamsNotInSchedule { get; set; }
        }

        /// <summary>
        /// Pairs a team row with its on-call plan so that the two can travel together through a
        /// query.
        /// </summary>
        private class OnCallTeamPlan
        {
            public MMESCGROUP Team { get; set; }
            public TeamOnCallPlan Plan { get; set; }
        }

        /// <summary>
        /// A null ID returns an empty list without touching the database. The EntityType filter is
        /// needed because the schedule lookup joins the same TeamID column to schedule IDs, so an
        /// ID number can appear in both tables.
        /// </summary>
        public static List<OnCallContactAddressInfo> GetTeamContactAddresses(int? nTeamID)
        {
            if (!nTeamID.HasValue)
            {
                return new List<OnCallContactAddressInfo>();
            }

            using (MMEADataContext context = GetDataContext())
            {
                // ToList runs inside the using block so that the query executes before the context
                // is disposed. The mapping helper runs on the materialized rows.
                return context.TeamContactAddresses
                    .Join(context.MMESCGROUPs, adr => adr.TeamID, t => t.ID, (adr, t) => new { adr, t })
                    .Where(h => h.t.ID == nTeamID.Value
                        && h.adr.Type == (int)OnCallContactAddressTypes.OnCallAddress
                        && h.adr.EntityType == (int)EntityTypes.Team)
                    .Select(h => CreateOnCallContactAddressInfo(h.adr, EntityTypes.Team, h.t.ESCGROUP))
                    .ToList();
            }
        }

        /// <summary>
        /// Mirrors the team lookup but joins TeamID to schedule IDs and keeps only rows whose
        /// EntityType is Schedule.
        /// </summary>
        public static List<OnCallContactAddressInfo> GetScheduleContactAddresses(int? scheduleId)
        {
            if (!scheduleId.HasValue)
            {
                return new List<OnCallContactAddressInfo>();
            }

            using (MMEADataContext context = GetDataContext())
            {
                return context.TeamContactAddresses
                    .Join(context.MMESCSGROUPs, adr => adr.TeamID, s => s.ID, (adr, s) => new { adr, s })
                    .Where(h => h.s.ID == scheduleId.Value
                        && h.adr.Type == (int)OnCallContactAddressTypes.OnCallAddress
                        && h.adr.EntityType == (int)EntityTypes.Schedule)
                    .Select(h => CreateOnCallContactAddressInfo(h.adr, EntityTypes.Schedule, h.s.ESCSGROUP))
                    .ToList();
            }
        }

        /// <summary>
        /// The team's, else the schedule's, contact address of the given medium, type, address and
        /// code (a caller dials the address and enters the code); a null site or code matches any.
        /// Null when there is none.
        /// </summary>
        public static OnCallContactAddressInfo GetEntityContactAddress(MediaType.MediaTypes mediaType, string strSite, OnCallContactAddressTypes type,
                                                                       string strAddress, string strCode)
        {
            // The MediaType column holds the string form of the enum, so the filter compares
            // against that string.
            string strMediaType = MediaType.MediaTypesToString(mediaType);
            using (MMEADataContext context = GetDataContext())
            {
                // This is only a composed query and is not executed here. Each join below runs it
                // again, so a miss on teams costs a second round trip.
                var addresses = context.TeamContactAddresses.Where(adr => adr.MediaType == strMediaType
                    && adr.Type == (int)type
                    && adr.Address == strAddress
                    && (strSite == null || adr.Site == strSite)
                    && (strCode == null || adr.Code == strCode));

                // Teams take priority. If a team and a schedule both hold the same address, the
                // team's entry is returned.
                OnCallContactAddressInfo teamAddress = addresses
                    .Join(context.MMESCGROUPs, adr => adr.TeamID, t => t.ID, (adr, t) => new { adr, t })
                    .Where(h => h.adr.EntityType == (int)EntityTypes.Team)
                    .Select(h => CreateOnCallContactAddressInfo(h.adr, EntityTypes.Team, h.t.ESCGROUP))
                    .FirstOrDefault();
                if (teamAddress != null)
                {
                    return teamAddress;
                }

                // Reached only when no team row matched. Returns null when no schedule row matches
                // either.
                return addresses
                    .Join(context.MMESCSGROUPs, adr => adr.TeamID, s => s.ID, (adr, s) => new { adr, s })
                    .Where(h => h.adr.EntityType == (int)EntityTypes.Schedule)
                    .Select(h => CreateOnCallContactAddressInfo(h.adr, EntityTypes.Schedule, h.s.ESCSGROUP))
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Type is stored as an int and converted to the enum with None passed as the default. The
        /// entity ID comes from the TeamID column for both teams and schedules.
        /// </summary>
        private static OnCallContactAddressInfo CreateOnCallContactAddressInfo(TeamContactAddress address,
                                                                           EntityTypes entityType,
                                                                           string strEntityName)
        {
            return new OnCallContactAddressInfo
            {
                ID = address.ID,
                EntityID = address.TeamID,
                EntityType = entityType,
                EntityName = strEntityName,
                MediaType = MediaType.MediaTypesFromString(address.MediaType),
                Site = address.Site,
                DisplayAddress = address.DisplayAddress,
                Type = Evtaria.Common.Conversion.EnumHelper.ParseToEnum<OnCallContactAddressTypes>(address.Type, OnCallContactAddressTypes.None),
                Address = address.Address,
                Code = address.Code,
                Options = address.Options
            };
        }

        /// <summary>
        /// Falls back to DEFAULT_TIMEZONE when the ID is null, the team is missing, it has no zone,
        /// its zone ID is empty, or the zone is not found on this machine. Other exceptions from
        /// the lookup propagate to the caller. For example, 12:00 UTC converted for a team whose
        /// zone is UTC+1 with no daylight saving in effect returns 13:00.
        /// </summary>
        public static DateTime ConvertToTeamTimezone(DateTime dtTime, int? nTeamId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                if (!nTeamId.HasValue)
                {
                    return ConvertToTimezone(dtTime, DEFAULT_TIMEZONE);
                }
                else
                {
                    var team = context.MMESCGROUPs.FirstOrDefault(t => t.ID == nTeamId);
                    if (team == null || team.TimeZone == null || string.IsNullOrEmpty(team.TimeZone.TimeZoneID))
                    {
                        return ConvertToTimezone(dtTime, DEFAULT_TIMEZONE);
                    }
                    else
                    {
                        try
                        {
                            var teamTimezone = TimeZoneInfo.FindSystemTimeZoneById(team.TimeZone.TimeZoneID);
                            return ConvertToTimezone(dtTime, teamTimezone);
                        }
                        catch (TimeZoneNotFoundException)
                        {
                            return ConvertToTimezone(dtTime, DEFAULT_TIMEZONE);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// ConvertTime reads the source zone from dtTime.Kind, with Unspecified treated as local. A
        /// null zone means the server's local zone is the target.
        /// </summary>
        public static DateTime ConvertToTimezone(DateTime dtTime, TimeZoneInfo timeZone)
        {
            if (timeZone == null)
            {
                timeZone = DEFAULT_TIMEZONE;
            }
            return TimeZoneInfo.ConvertTime(dtTime, timeZone);
        }
    }
}
