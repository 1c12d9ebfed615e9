using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using TimeZone = Evtaria.DataAccess.EA.Database.TimeZone;

namespace Evtaria.DataAccess.EA
{
    /// <summary>
    /// Data manager for handling time zone-related database operations.
    /// </summary>
    public class TimeZonesDataManager : BaseDataManager
    {
        /// <summary>
        /// Initialized at type load, so until a zone changes it holds the time the class was first
        /// used, not a stored change time.
        /// </summary>
        private static DateTime m_dtTimezones = DateTime.UtcNow;

        /// <summary>
        /// Gets the UTC timestamp when time zones were last updated.
        /// </summary>
        public static DateTime TimestampTimeZones
        {
            get => m_dtTimezones;
            set => m_dtTimezones = value;
        }

        /// <summary>
        /// Retrieves the database ID for a given time zone identifier.
        /// </summary>
        /// <param name="context">The database context.</param>
        /// <param name="strTimeZoneId">The time zone identifier to look up.</param>
        /// <returns>
        /// The unique ID of the time zone if found; otherwise, null.
        /// </returns>
        public static int? GetIdByTimeZoneId(MMEADataContext context, string strTimeZoneId)
        {
            return GetIdByTimeZoneId(context, strTimeZoneId, false);
        }

        /// <summary>
        /// Retrieves the database ID for a given time zone identifier.
        /// </summary>
        /// <param name="context">The database context.</param>
        /// <param name="strTimeZoneId">The time zone identifier to look up.</param>
        /// <param name="bSetDisplayTimezone">
        /// If true, marks the time zone record with a flag indicating it is a "display time zone".
        /// </param>
        /// <returns>
        /// The unique ID of the time zone if found; otherwise, null.
        /// </returns>
        public static int? GetIdByTimeZoneId(MMEADataContext context, string strTimeZoneId, bool bSetDisplayTimezone)
        {
            if (string.IsNullOrEmpty(strTimeZoneId))
            {
                return null;
            }

            // Both sides are lowercased so the match ignores case; LINQ to SQL turns ToLower into
            // SQL, so an empty result means no row matched in any casing.
            TimeZone findTimeZone = context.TimeZones
                .FirstOrDefault(t => t.TimeZoneID.ToLower() == strTimeZoneId.ToLower());

            if (findTimeZone == null)
            {
                return null;
            }

            if (bSetDisplayTimezone)
            {
                // Options value 1 is the display mark that GetTimeZonesQuery filters on; the
                // timestamp moves only after SubmitChanges returns, so a failed save leaves it
                // unchanged.
                findTimeZone.Options = 1;
                context.SubmitChanges();
                m_dtTimezones = DateTime.UtcNow;
            }

            return findTimeZone.ID;
        }

        /// <summary>
        /// Gets a list of all time zones in the database.
        /// </summary>
        /// <returns>A list of all time zone entities.</returns>
        public static List<TimeZone> GetAllTimeZones()
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetTimeZonesQuery(context, false).ToList();
            }
        }

        /// <summary>
        /// Gets a list of all display time zones.
        /// </summary>
        /// <returns>A list of time zones marked as display time zones.</returns>
        public static List<TimeZone> GetDisplayTimeZones()
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetTimeZonesQuery(context, true).ToList();
            }
        }

        /// <summary>
        /// Cleans up display time zone flags for time zones that are no longer referenced by any groups.
        /// </summary>
        /// <remarks>
        /// This method resets the display time zone flag (Options) to 0 for time zones that are not
        /// referenced by any MMESCGROUP entities.
        /// </remarks>
        public static void CleanUpDisplayTimeZones()
        {
            using (MMEADataContext context = GetDataContext())
            {
                IQueryable<TimeZone> displayTimeZones = GetTimeZonesQuery(context, true);
                // Composed onto the display query, so only marked zones with no MMESCGROUP rows
                // are cleared; zones still in use by a group keep their mark.
                IQueryable<TimeZone> unusedDisplayTimeZones = displayTimeZones
                    .Where(t => !t.MMESCGROUPs.Any());

                // Enumerating runs the query; the changes are only tracked here and written
                // together by the single SubmitChanges below.
                foreach (TimeZone timeZone in unusedDisplayTimeZones)
                {
                    timeZone.Options = 0;
                    // Set only when at least one zone is cleared, so an empty result leaves the
                    // timestamp as it was, even though nothing is saved until after the loop.
                    m_dtTimezones = DateTime.UtcNow;
                }

                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Creates a filtered query for time zones based on display flag.
        /// </summary>
        /// <param name="context">The database context.</param>
        /// <param name="bDisplayTimeZonesOnly">
        /// If true, filters to show only time zones marked for display.
        /// </param>
        /// <returns>A filtered queryable collection of time zones.</returns>
        private static IQueryable<TimeZone> GetTimeZonesQuery(MMEADataContext context, bool bDisplayTimeZonesOnly)
        {
            // Returns null rather than throwing, so a caller that calls ToList or Where on the
            // result would fail with a null reference instead.
            if (context == null)
            {
                return null;
            }

            // Left unexecuted so callers can add filters that still translate to SQL.
            IQueryable<TimeZone> query = context.TimeZones.AsQueryable();

            if (bDisplayTimeZonesOnly)
            {
                query = query.Where(t => t.Options == 1);
            }

            return query;
        }
    }
}
