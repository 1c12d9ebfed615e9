/*
 * Stores ITM situations for each connector service in the ITMEvents table and reads them back.
 * Every method opens its own data context through the base class's GetDataContext, runs one query
 * or change, and disposes the context, so no state is kept between calls. Results are copied into
 * Core.ITMEvent objects before the context closes. Rows are keyed by ID, and a situation is also
 * matched by service, situation name, origin node and display item. A service may also own a dummy
 * row whose situation name and origin node are null; the list queries skip it, while the
 * maximum-timestamp query and the dummy-row methods use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.Modules.ITMConnector.Core;

namespace Evtaria.Modules.ITMConnector.Data
{
    /// <summary>
    /// Has only static members and derives from BaseDataManager to get GetDataContext.
    /// </summary>
    public abstract class EventDataManager : BaseDataManager
    {
        /// <summary>
        /// Nothing here looks for an existing row with the same service, situation, origin node and
        /// display item; IsEventRegistered answers that question.
        /// </summary>
        internal static void RegisterNewEvent(string id, string serviceName, string situationName, string situationOriginnode, string situationNode, string situationDisplayItem, long situationTimestamp, DateTime dtInsertTimestamp, byte eventType, byte lifecycleState)
        {
            // Inside this namespace the bare name ITMEvent resolves to the mapped Data.ITMEvent
            // entity, not Core.ITMEvent, so the byte arguments go straight into byte properties;
            // Core types are written with their namespace elsewhere in this file.
            ITMEvent newEvent = new ITMEvent()
            {
                ID = id,
                ServiceName = serviceName,
                SituationName = situationName,
                SituationOriginnode = situationOriginnode,
                SituationNode = situationNode,
                SituationDisplayItem = situationDisplayItem,
                SituationTimestamp = situationTimestamp,
                InsertTimestamp = dtInsertTimestamp,
                EventType = eventType,
                LifeCycleState = lifecycleState
            };

            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                // InsertOnSubmit only queues the row and SubmitChanges writes it; an ID that
                // already exists conflicts with the primary key, so the submit throws.
                dataContext.ITMEvents.InsertOnSubmit(newEvent);
                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Inserts a dummy row into the table to be used in case there are no itmEvents when alerting
        /// </summary>
        /// <param name="serviceName"></param>
        internal static void InsertDummyRow(string serviceName)
        {
            // A GUID string is 36 characters, which fits the NVarChar(36) key. The null situation
            // name and origin node are what HasDummyRow and UpdateDummyRow match on, and what
            // GetRegisteredEvents filters out.
            ITMEvent dummyEvent = new ITMEvent()
            {
                ID = Guid.NewGuid().ToString(),
                ServiceName = serviceName,
                SituationName = null,
                SituationOriginnode = null,
                SituationNode = null,
                SituationDisplayItem = null,
                SituationTimestamp = 0,
                InsertTimestamp = DateTime.UtcNow,
                EventType = 0,
                LifeCycleState = 0
            };

            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                dataContext.ITMEvents.InsertOnSubmit(dummyEvent);
                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns the real situations of one service, oldest insert first; the null checks drop
        /// the dummy row.
        /// </summary>
        internal static List<Core.ITMEvent> GetRegisteredEvents(string serviceName)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                                where
                                e.ServiceName == serviceName &&
                                e.SituationName != null &&
                                e.SituationOriginnode != null
                                orderby e.InsertTimestamp
                                select e.ToITMEvent();

                // ToList runs the query while the context is still open; a deferred query returned
                // from inside the using block would be enumerated after the context is disposed.
                return query.ToList();
            }
        }

        /// <summary>
        /// checkTime is in seconds: with checkTime 300 and a current time of 12:10 UTC, only rows
        /// inserted before 12:05 UTC are returned, so stored insert times are read as UTC.
        /// </summary>
        internal static List<Core.ITMEvent> GetRegisteredEventsByInsertTime(string serviceName, int checkTime, string[] situationOriginnode)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ServiceName == serviceName &&
                            e.SituationName != null &&
                            e.SituationOriginnode != null &&
                            e.InsertTimestamp < DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(checkTime))
                            select e;

                // A null or empty node array means no node filter. Otherwise Contains becomes an
                // IN test on the origin node, so nodes A and B keep only rows from A or B.
                if(situationOriginnode != null && situationOriginnode.Any())
                {
                    query = query.Where(e => situationOriginnode.Contains(e.SituationOriginnode));
                }

                // The filtering and ordering run in SQL; ToITMEvent sits in the final projection,
                // where LINQ to SQL applies it to each fetched row.
                var enumerable = query.OrderBy(e => e.InsertTimestamp).Select(e => e.ToITMEvent());

                return enumerable.ToList();
            }
        }

        internal static Core.ITMEvent GetEventByID(string id)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ID == id
                            select e;

                // Returns null when no row has this ID, because the null-conditional skips the
                // conversion.
                return query.FirstOrDefault()?.ToITMEvent();
            }
        }

        /// <summary>
        /// Gets the last known timestamp of the situation from ITM. This is an UTC timestamp (in microsecond units) or 0 if the event has already been closed.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="situationName"></param>
        /// <param name="situationOriginnode"></param>
        /// <param name="situationDisplayItem"></param>
        /// <returns></returns>
        public static long GetEventTimestampByName(string serviceName, string situationName, string situationOriginnode, string situationDisplayItem)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ServiceName == serviceName &&
                            e.SituationName == situationName &&
                            e.SituationOriginnode == situationOriginnode &&
                            e.SituationDisplayItem == situationDisplayItem
                            select e.SituationTimestamp;

                // FirstOrDefault on a long yields 0 when no row matches, so a missing row and a
                // stored 0 give the same result. If several rows match, the first one the database
                // returns is used, since the query has no ordering.
                return query.FirstOrDefault();
            }
        }
        /// <summary>
        /// Get the latest timestamp of registered events
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static long GetMaxTimstamp(string serviceName)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ServiceName == serviceName
                            select (long?)e.SituationTimestamp;

                // The cast to long? makes Max return null for a service with no rows, and
                // GetValueOrDefault turns that into 0. The dummy row is not filtered out, so its
                // timestamp counts: rows at 100 and 250 with a dummy at 400 give 400.
                return query.Max().GetValueOrDefault();
            }
        }

        public static void RemoveRegisteredEvent(string id)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ID == id
                            select e;

                // DeleteAllOnSubmit loads the matching rows and marks each one for deletion; an
                // unknown ID deletes nothing.
                dataContext.ITMEvents.DeleteAllOnSubmit(query);
                dataContext.SubmitChanges();
            }
        }
        public static void RemoveAllRegisteredEvents(string serviceName)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ServiceName == serviceName
                            select e;

                // This also removes the service's dummy row, so HasDummyRow returns false until
                // InsertDummyRow runs again.
                dataContext.ITMEvents.DeleteAllOnSubmit(query);
                dataContext.SubmitChanges();
            }
        }

        public static void UpdateRegisteredEventSituationTimestamp(string serviceName, string situationName, string situationOriginnode, string situationDisplayItem, long itmTimestamp)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where 
                            e.SituationName == situationName && 
                            e.SituationOriginnode == situationOriginnode && 
                            e.SituationDisplayItem == situationDisplayItem &&
                            e.ServiceName == serviceName
                            select e;

                // Only the first matching row is changed, and nothing is written when none match.
                // The context tracks the loaded entity, so setting the property and calling
                // SubmitChanges sends an UPDATE.
                var firstQuery = query.FirstOrDefault();

                if (firstQuery != null)
                {
                    firstQuery.SituationTimestamp = itmTimestamp;
                    dataContext.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Matching on service as well as ID leaves a row of another service with this ID
        /// unchanged.
        /// </summary>
        public static void UpdateRegisteredEventInsertTimestamp(string id, string serviceName, DateTime dtInsertTimestamp)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ID == id &&
                            e.ServiceName == serviceName
                            select e;

                var firstQuery = query.FirstOrDefault();

                if (firstQuery != null)
                {
                    firstQuery.InsertTimestamp = dtInsertTimestamp;
                    dataContext.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Matches by ID alone, unlike UpdateRegisteredEventInsertTimestamp.
        /// </summary>
        public static void UpdateRegisteredEventLifeCycleState(string id, byte lifeCycleState)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                             e.ID == id
                            select e;

                var firstQuery = query.FirstOrDefault();

                if (firstQuery != null)
                {
                    firstQuery.LifeCycleState = lifeCycleState;
                    dataContext.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Updates the dummy row inside the table. This dummy row needs to be updated even if there are no new situations to alert in order to 
        /// prevent false alerting of closed situations
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="itmTimestamp"></param>
        public static void UpdateDummyRow(string serviceName, long itmTimestamp)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ServiceName == serviceName &&
                            e.SituationName == null && e.SituationOriginnode == null
                            select e;

                // When the service has no dummy row nothing changes, so InsertDummyRow has to run
                // before this update can take effect.
                var firstQuery = query.FirstOrDefault();

                if (firstQuery != null)
                {
                    firstQuery.SituationTimestamp = itmTimestamp;
                    dataContext.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Performs the same write into SituationTimestamp as
        /// UpdateRegisteredEventSituationTimestamp, but finds the row by ID.
        /// </summary>
        public static void UpdateAckTimestamp(string id, long itmTimestamp)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ID == id
                            select e;

                var firstQuery = query.FirstOrDefault();

                if (firstQuery != null)
                {
                    firstQuery.SituationTimestamp = itmTimestamp;
                    dataContext.SubmitChanges();
                }
            }
        }

        public static bool IsEventRegistered(string serviceName, string situationName, string situationOriginnode, string situationDisplayItem)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ServiceName == serviceName &&
                            e.SituationName == situationName &&
                            e.SituationOriginnode == situationOriginnode &&
                            e.SituationDisplayItem == situationDisplayItem
                            select e;

                // Any is translated to an EXISTS test, so no rows are loaded.
                return query.Any();
            }
        }

        public static bool HasDummyRow(string serviceName)
        {
            using (ITMDataContext dataContext = GetDataContext<ITMDataContext>())
            {
                var query = from e in dataContext.ITMEvents
                            where
                            e.ServiceName == serviceName &&
                            e.SituationName == null &&
                            e.SituationOriginnode == null
                            select e;

                // InsertDummyRow does not check this itself; calling it twice creates two dummy
                // rows, and UpdateDummyRow would then change only the first it finds.
                return query.Any();
            }
        }
    }

    public static class EventExtensions
    {
        /// <summary>
        /// Copies a mapped row into a detached Core.ITMEvent, so callers hold no entity tied to a
        /// disposed context; the byte EventType and LifeCycleState widen to int.
        /// </summary>
        internal static Core.ITMEvent ToITMEvent(this ITMEvent itmEvent)
        {
            return new Core.ITMEvent()
            {
                ID = itmEvent.ID,
                ServiceName = itmEvent.ServiceName,
                SituationName = itmEvent.SituationName,
                SituationOriginnode = itmEvent.SituationOriginnode,
                SituationNode = itmEvent.SituationNode,
                SituationDisplayItem = itmEvent.SituationDisplayItem,
                SituationTimestamp = itmEvent.SituationTimestamp,
                InsertTimestamp = itmEvent.InsertTimestamp,
                EventType = itmEvent.EventType,
                LifeCycleState = itmEvent.LifeCycleState
            };
        }
    }
}
