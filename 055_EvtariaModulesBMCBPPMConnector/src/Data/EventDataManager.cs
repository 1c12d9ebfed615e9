/*
 * Tracks which external events have been registered, with one row per event ID and service name in
 * the BMCBPPMEvents table through LINQ to SQL. Each method opens its own data context from
 * GetDataContext, runs one query or change and disposes it, so calls share no state. Lookups match
 * a row when its service name equals either the given service name or the polling sync key, while
 * RegisterNewEvent stores the polling sync key.
 */
using Evtaria.DataAccess.EA;
using Evtaria.Modules.BMCBPPMConnector.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.BMCBPPMConnector.Data
{
    public abstract class EventDataManager : BaseDataManager
    {
        /// <summary>
        /// Returns matches oldest first by InsertTimestamp; ToList runs the query before the
        /// context is disposed.
        /// </summary>
        public static List<TrackedEvent> GetRegisteredEvents(string pollingSyncKey, string serviceName)
        {
            using (var dbContext = GetDataContext<BMCBPPMDataContext>())
                return dbContext.BMCBPPMEvents.Where(e =>
                    e.ServiceName == serviceName || e.ServiceName == pollingSyncKey).OrderBy(e=>e.InsertTimestamp).Select(e => e.ToTrackedEvent()).ToList();
        }

        /// <summary>
        /// Returns the first match converted to a TrackedEvent, or null when no row matches.
        /// </summary>
        public static TrackedEvent GetEventByID(string eventID, string pollingSyncKey, string serviceName)
        {
            using (var dbContext = GetDataContext<BMCBPPMDataContext>())
                return dbContext.BMCBPPMEvents.Where(e => e.EventID == eventID && 
                    (e.ServiceName == serviceName || e.ServiceName == pollingSyncKey)).FirstOrDefault()?.ToTrackedEvent();
        }

        public static bool IsEventRegistered(string eventID, string pollingSyncKey, string serviceName)
        {
            using (var dbContext = GetDataContext<BMCBPPMDataContext>())
                return dbContext.BMCBPPMEvents.Where(e =>
                    e.EventID == eventID && (e.ServiceName == serviceName || e.ServiceName == pollingSyncKey)).Any();
        }

        /// <summary>
        /// Does not look for an existing row, so registering the same ID twice adds two rows.
        /// </summary>
        public static void RegisterNewEvent(string eventID, string pollingSyncKey, DateTime dtInsertTimestamp)
        {
            BMCBPPMEvent bppmEvent = new BMCBPPMEvent
            {
                EventID = eventID,
                ServiceName = pollingSyncKey,
                InsertTimestamp = dtInsertTimestamp
            };
            using (var dbContext = GetDataContext<BMCBPPMDataContext>())
            {
                dbContext.BMCBPPMEvents.InsertOnSubmit(bppmEvent);
                dbContext.SubmitChanges();
            }
        }

        public static void RemoveRegisteredEvent(string eventID, string pollingSyncKey, string serviceName)
        {
            using (var dbContext = GetDataContext<BMCBPPMDataContext>())
            {
                // Every matching row is deleted, duplicates included; when none match,
                // SubmitChanges has nothing to remove.
                var registeredEvents = dbContext.BMCBPPMEvents.Where(e => e.EventID == eventID && 
                    (e.ServiceName == serviceName || e.ServiceName == pollingSyncKey));
                dbContext.BMCBPPMEvents.DeleteAllOnSubmit(registeredEvents);
                dbContext.SubmitChanges();
            }
        }
    }
}
