using System;
using System.Linq;
using Evtaria.DataAccess.EA;

namespace Evtaria.Modules.MOMConnector.Data
{
    /// <summary>
    /// Handles the DataManipulation for the alert tracking.
    /// </summary>
    public class SCOMDataManager : BaseDataManager
    {
        /// <summary>
        /// Registers the dNotify Alert by it's guid and
        /// stores the last modified time of the alert.
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="bInsertIfNotExists">If flag is set, the alert will also be inserted 
        /// if it does not exist in the tracking database.</param>
        /// <returns>True if the alert is not tracked yet (and added to the tracking table if the
        /// flag is set) or False if an alert with the same guid already exists in the table.</returns>
        public static bool TrackAlert(Guid guid, DateTime dtLastModifiedTime, bool bInsertIfNotExists = true)
        {
            // Callers see true, as if the alert were newly tracked, and no database call is made.
            if (guid.Equals(Guid.Empty))
            {
                // Unknown alerts are not tracked.
                return true;
            }

            using (SCOMDataContext dataContext = GetDataContext<SCOMDataContext>())
            {
                // Timestamp is stored in UTC. CleanUpAlertTracking compares against UtcNow as
                // well, so both must stay UTC.
                var lastModifiedTime = dataContext.sp_TrackScomEvent
                    (guid.ToString(), DateTime.UtcNow, dtLastModifiedTime, bInsertIfNotExists ? 1 : 0);

                // True only when the procedure returns exactly 1; any other value yields false.
                return lastModifiedTime == 1;
            }
        }

        /// <summary>
        /// Removes an alert from the tracking table
        /// </summary>
        /// <param name="guid"></param>
        public static void RemoveAlert(Guid guid)
        {
            using (SCOMDataContext dataContext = GetDataContext<SCOMDataContext>())
            {
                // ObjectID is compared with guid.ToString(), the same lower-case "D" format
                // TrackAlert passes to the procedure.
                dataContext.SCOMEvents.DeleteAllOnSubmit(
                    from s in dataContext.SCOMEvents
                    where s.ObjectID == guid.ToString()
                    select s);
                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Removes alerts from tracking table that are older than
        /// 3 months.
        /// </summary>
        public static int CleanUpAlertTracking()
        {
            // AddMonths clamps to the end of the month: run on 31 May, the deadline is 28 or 29
            // February at the same time of day.
            var dtDeadline = DateTime.UtcNow.AddMonths(-3);
            using (SCOMDataContext dataContext = GetDataContext<SCOMDataContext>())
            {
                var iCountDeleted = dataContext.SCOMEvents
                    .Where(e => dtDeadline > e.Timestamp)
                    .Count();

                if (iCountDeleted > 0)
                {
                    // LINQ to SQL loads the matching rows and issues one DELETE per row on
                    // SubmitChanges. The returned count comes from the separate query above.
                    dataContext.SCOMEvents.DeleteAllOnSubmit(
                        dataContext.SCOMEvents
                            .Where(e => dtDeadline > e.Timestamp)
                        );
                    dataContext.SubmitChanges();

                    return iCountDeleted;
                }
            }

            return 0;
        }
    }
}
