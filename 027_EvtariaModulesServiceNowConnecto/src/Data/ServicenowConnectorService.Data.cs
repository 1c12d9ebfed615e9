/*
 * Stores ServiceNow connector state in the database for each connection id. The time of the last
 * query is kept as text in the "ServiceNowConnector" key-value collection. Cached incidents are
 * kept in the ServiceNowIncidents table, keyed by incident id plus connection id.
 * SetIncidentCacheEntry inserts or updates one row and stamps it with the current UTC time, the
 * two Get methods turn rows back into IncidentCacheEntry objects, and CleanIncidentCache deletes
 * rows stamped at or before a limit. Each incident method opens and disposes its own data context,
 * so nothing is held between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules.ServiceNowConnector.Models;

namespace Evtaria.Modules.ServiceNowConnector.Data
{
    public class ServiceNowDataManager : BaseDataManager
    {
        #region Connection Related

        /// <summary>
        /// Prefix of the per-connection key: connection id "c1" gives the key
        /// "ServiceNowQueryTimestamp_c1".
        /// </summary>
        private const string KEY_QUERY_TIMESTAMP = "ServiceNowQueryTimestamp";

        /// <summary>
        /// Returns null when no entry exists or when its text fails DateTime.TryParse.
        /// </summary>
        internal static DateTime? GetQueryTimestamp(string strConnectionId)
        {
            var value = Evtaria.DataAccess.EA.KeyValueCollectionManager.GetValue("ServiceNowConnector", GenerateTimestampKey(strConnectionId));
            if (value == null)
            {
                return null;
            }

            var dtTimestamp = DateTime.MinValue;
            if (DateTime.TryParse(value.Value, out dtTimestamp))
            {
                return dtTimestamp;
            }

            return null;
        }

        internal static void SetQueryTimestamp(string strConnectionId, DateTime dtTimestamp)
        {
            // Overwrites any earlier value with dtTimestamp.ToString(), which is the text
            // GetQueryTimestamp parses back.
            DataAccess.EA.KeyValueCollectionManager.UpdateValue("ServiceNowConnector", GenerateTimestampKey(strConnectionId), null, dtTimestamp.ToString());
        }

        private static string GenerateTimestampKey(string strConnectionId)
        {
            return string.Format("{0}_{1}", KEY_QUERY_TIMESTAMP, strConnectionId);
        }

        #endregion

        #region Incident Tracking

        /// <summary>
        /// Insert-or-update of one cache row. It returns without touching the database when
        /// incident is null or the connection id is null or empty; the incident id is not checked
        /// here.
        /// </summary>
        internal static void SetIncidentCacheEntry(Models.IncidentCacheEntry incident, string strConnectionId, string strIncidentId)
        {
            if (incident == null || string.IsNullOrEmpty(strConnectionId))
            {
                return;
            }

            using (MMEADataContext db = GetDataContext())
            {
                bool new_incident = false;
                var currentEntry = db.ServiceNowIncidents.FirstOrDefault(i => i.IncidentID == strIncidentId && i.ConnectionID == strConnectionId);
                if (currentEntry == null)
                {
                    // New rows start with Options 0, and Options is left unchanged on existing
                    // rows.
                    currentEntry = new DataAccess.EA.Database.ServiceNowIncident
                    {
                        IncidentID = strIncidentId,
                        ConnectionID = strConnectionId,
                        Options = 0
                    };
                    new_incident = true;
                }

                currentEntry.ModifiedCount = incident.ModifiedCountAfterEAUpdate;
                currentEntry.ReassignmentCount = incident.ReassignmentCount;
                // CleanIncidentCache compares this UTC stamp against its limit.
                currentEntry.Timestamp = DateTime.UtcNow;
                // Stored as the enum's integer value; the Get methods convert it back to States.
                currentEntry.State = (int)incident.State;

                if (new_incident)
                {
                    // Only new rows are queued for insert. A row loaded through db is tracked, so
                    // SubmitChanges writes its changed fields as an update.
                    db.ServiceNowIncidents.InsertOnSubmit(currentEntry);
                }
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns null when either id is null or empty, or when no row matches.
        /// </summary>
        internal static Models.IncidentCacheEntry GetIncidentCacheEntry(string strConnectionId, string strIncidentId)
        {
            if (string.IsNullOrEmpty(strConnectionId) || string.IsNullOrEmpty(strIncidentId))
            {
                return null;
            }

            using (MMEADataContext db = GetDataContext())
            {
                var cachedIncident = db.ServiceNowIncidents.FirstOrDefault(i => i.IncidentID == strIncidentId && i.ConnectionID == strConnectionId);
                if (cachedIncident != null)
                {
                    // The stored int is converted with EnumHelper.ParseToEnum, with
                    // default(States) passed as the fallback argument.
                    return new Models.IncidentCacheEntry
                    {
                        ModifiedCountAfterEAUpdate = cachedIncident.ModifiedCount,
                        ReassignmentCount = cachedIncident.ReassignmentCount,
                        State = Evtaria.Common.Conversion.EnumHelper.ParseToEnum(cachedIncident.State, default(Models.States))
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// A null or empty connection id gives an empty dictionary without a database call.
        /// </summary>
        internal static Dictionary<string, Models.IncidentCacheEntry> GetIncidentCache(string strConnectionId)
        {
            var result = new Dictionary<string, Models.IncidentCacheEntry>();
            if (string.IsNullOrEmpty(strConnectionId))
            {
                return result;
            }
            using (MMEADataContext db = GetDataContext())
            {
                var cachedIncidents = db.ServiceNowIncidents.Where(i => i.ConnectionID == strConnectionId);
                if (cachedIncidents != null && cachedIncidents.Count() > 0)
                {
                    foreach (var cachedIncident in cachedIncidents)
                    {
                        if (cachedIncident != null)
                        {
                            // Dictionary.Add throws ArgumentException if two rows of this
                            // connection share an incident id.
                            result.Add(cachedIncident.IncidentID, new Models.IncidentCacheEntry
                            {
                                ModifiedCountAfterEAUpdate = cachedIncident.ModifiedCount,
                                ReassignmentCount = cachedIncident.ReassignmentCount,
                                State = Evtaria.Common.Conversion.EnumHelper.ParseToEnum(cachedIncident.State, default(Models.States))
                            });
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Rows are stamped with DateTime.UtcNow, so dtLimit is compared as a UTC time. When
        /// nothing matches, it returns 0 without submitting.
        /// </summary>
        internal static int CleanIncidentCache(string strConnectionId, DateTime dtLimit)
        {
            using (MMEADataContext db = GetDataContext())
            {
                int deleteCount = 0;
                var deleteIncidents = db.ServiceNowIncidents.Where(i => i.Timestamp <= dtLimit && i.ConnectionID == strConnectionId);
                if (deleteIncidents != null && deleteIncidents.Count() > 0)
                {
                    deleteCount = deleteIncidents.Count();
                    db.ServiceNowIncidents.DeleteAllOnSubmit(deleteIncidents);
                    db.SubmitChanges();
                }
                return deleteCount;
            }
        }

        #endregion
    }
}
