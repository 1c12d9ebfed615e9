/*
 * Keeps a table of tracked incidents in the BMC Remedy data context, where each row is found by
 * its incident ID and service name together. Each method opens its own data context, does one
 * query or change, and disposes the context when the method returns, so no state is shared between
 * calls. Rows are turned into TrackedEvent objects on the way out and built from them on the way
 * in. Update methods that find no row write nothing and report nothing.
 */
using Evtaria.DataAccess.EA;
using Evtaria.Modules.BMCBPPMConnector.Data;
using Evtaria.Modules.BMCRConnector.Events;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.BMCRConnector.Data
{
    public abstract class EventDataManager : BaseDataManager
    {
        /// <summary>
        /// Only the first matching row is changed, and only its SupportGroup.
        /// </summary>
        public static void UpdateRegisteredEventSupportGroup(string incidentID, string serviceName, string supportGroup)
        {
            using (var db = GetDataContext<BMCRemedyDataContext>())
            {
                var item = db.BMCREvents.Where(e => e.IncidentID == incidentID && e.ServiceName == serviceName).FirstOrDefault();
                if (item != null)
                {
                    item.SupportGroup = supportGroup;
                    db.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Copies six fields from the given event; IncidentID, ServiceName and InsertTimestamp keep
        /// their stored values.
        /// </summary>
        public static void UpdateRegisteredIncident(TrackedEvent trackedEvent)
        {
            using (var db = GetDataContext<BMCRemedyDataContext>())
            {
                var item = db.BMCREvents.Where(e => e.IncidentID == trackedEvent.IncidentID && e.ServiceName == trackedEvent.ServiceName).FirstOrDefault();
                if (item != null)
                {
                    item.SupportGroup = trackedEvent.SupportGroup;
                    item.Impact = trackedEvent.Impact;
                    item.ServiceType = trackedEvent.ServiceType;
                    item.Status = trackedEvent.Status;
                    item.Urgency = trackedEvent.Urgency;
                    item.Priority = trackedEvent.Priority;
                    db.SubmitChanges();
                }
            }
        }

        public static List<TrackedEvent> GetRegisteredEvents(string serviceName)
        {
            using (var db = GetDataContext<BMCRemedyDataContext>())
            {
                // ToList runs the query and the ToTrackedEvent conversion while the context is
                // still open, so the list stays usable after the context is disposed. Rows come
                // oldest InsertTimestamp first.
                return db.BMCREvents.Where(e => e.ServiceName == serviceName).OrderBy(e => e.InsertTimestamp).Select(e => e.ToTrackedEvent()).ToList();
            }
        }

        public static TrackedEvent GetEventByID(string incidentID, string serviceName)
        {
            using (var db = GetDataContext<BMCRemedyDataContext>())
            {
                var item = db.BMCREvents.Where(e => e.IncidentID == incidentID && e.ServiceName == serviceName).FirstOrDefault();

                // Returns null when no row has this incident and service pair.
                return item?.ToTrackedEvent();
            }
        }

        public static bool IsEventRegistered(string incidentID, string serviceName)
        {
            using (var db = GetDataContext<BMCRemedyDataContext>())
            {
                // Any asks only whether a row exists and does not load one.
                return db.BMCREvents.Where(e => e.IncidentID == incidentID && e.ServiceName == serviceName).Any();
            }
        }

        public static void RegisterNewEvent(TrackedEvent trackedEvent)
        {
            // All nine fields are copied, so the stored row matches the given event.
            BMCREvent newEvent = new BMCREvent()
            {
                IncidentID = trackedEvent.IncidentID,
                ServiceName = trackedEvent.ServiceName,
                SupportGroup = trackedEvent.SupportGroup,
                InsertTimestamp = trackedEvent.InsertTimestamp,
                Impact = trackedEvent.Impact,
                ServiceType = trackedEvent.ServiceType,
                Status = trackedEvent.Status,
                Urgency = trackedEvent.Urgency,
                Priority = trackedEvent.Priority
            };
            using (var db = GetDataContext<BMCRemedyDataContext>())
            {
                db.BMCREvents.InsertOnSubmit(newEvent);
                db.SubmitChanges();
            }
        }

        public static void RemoveRegisteredEvent(string incidentID, string serviceName)
        {
            using (var db = GetDataContext<BMCRemedyDataContext>())
            {
                var item = db.BMCREvents.Where(e => e.IncidentID == incidentID && e.ServiceName == serviceName);
                // Every row with the pair is deleted together; when none match, SubmitChanges has
                // nothing to send.
                db.BMCREvents.DeleteAllOnSubmit(item);
                db.SubmitChanges();
            }
        }
    }
}
