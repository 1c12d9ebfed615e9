/*
 * Reads and writes event data through MMEADataContext: stored events, event types, event
 * parameters and their links to types, per-provider parameter values, event providers, and the
 * parameters each policy displays. Database rows from EAEvents and MMEVENTs become model EAEvent
 * objects in GetEvent and GetSystemEvent, which parse the row's XML payload into a parameter
 * collection and a name-to-value dictionary; every lookup and "last event" method here passes its
 * row through one of these two. Most public methods open their own context with GetDataContext and
 * dispose it before returning, while overloads that take a context let a caller share one. Event
 * types are kept in a static list after the first load, and parameter ids per event type sit in a
 * five-minute cache guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Collections.Concurrent;
using Evtaria.Common.Collections;
using System.Data;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Events;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using System.Xml;
using System.Xml.Linq;
using EAEvent = Evtaria.Models.Events.EAEvent;
namespace Evtaria.DataAccess.EA.Events
{
    public partial class EventProviderDataManager : BaseDataManager
    {
        /// <summary>
        /// Expiry used by both KeyValueCache instances below: five minutes.
        /// </summary>
        private static readonly TimeSpan TimespanCacheDuration = new TimeSpan(0, 5, 0);

        /// <summary>
        /// Lock object for CacheEventParameterIdsForType; the clear and the look-up-then-fill both
        /// take it, so a fill can't interleave with a clear.
        /// </summary>
        private static object m_objCacheEventParameterIdsForType = new object();
        /// <summary>
        /// Maps an event type id to the ids of the parameters linked to that type in
        /// EventTypeParameters.
        /// </summary>
        private static readonly KeyValueCache<int, List<int>> CacheEventParameterIdsForType = new KeyValueCache<int, List<int>>(TimespanCacheDuration);

        /// <summary>
        /// Null until GetEventTypes first runs; after that the same list instance is handed to
        /// every caller.
        /// </summary>
        private static List<EventType> m_eventTypes;
        private static object m_objCacheEventParameters = new object();
        /// <summary>
        /// Keyed by an int and holding EventParameterInfo lists, with the same five-minute expiry;
        /// its lock object is m_objCacheEventParameters.
        /// </summary>
        private static readonly KeyValueCache<int, List<EventParameterInfo>> CacheEventParameters = new KeyValueCache<int, List<EventParameterInfo>>(TimespanCacheDuration);

        /// <summary>
        /// Converts an EAEvents row into the model; a null row gives null. Header columns are
        /// copied directly, and the parameters, external ticket id and sender GUID come from the
        /// MsgData XML.
        /// </summary>
        internal static EAEvent GetEvent(Database.EAEvent eaEvent)
        {
            if (eaEvent == null)
                return null;

            EAEvent res = new EAEvent()
            {
                Id = eaEvent.ID,
                EventID = eaEvent.EventID,
                EventProviderID = eaEvent.EventProviderID,
                EventType = eaEvent.EventName,
                ReferenceID = eaEvent.ReferenceID,
                ServerID = eaEvent.ServerID,
                ServiceFrom = eaEvent.ServiceFrom,
                ServiceTo = eaEvent.ServiceTo,
                Status = eaEvent.Status,
                StatusText = eaEvent.StatusText,
                Timestamp = eaEvent.Timestamp
            };

            // Starts empty so Parameters is never null, even when MsgData is null or does not
            // parse.
            Dictionary<string, string> htEventParams = new Dictionary<string, string>();

            if (eaEvent.MsgData != null)
            {
                XmlDocument msgDoc = new XmlDocument();
                // Malformed XML is swallowed: the event is still returned with its header fields,
                // but with no parameter collection, ExternalID or ServiceFromGuid.
                try
                {
                    msgDoc.LoadXml(eaEvent.MsgData);
                }
                catch
                {
                    msgDoc = null;
                }
                if (msgDoc != null)
                {
                    CXMLMessage msg = new CXMLMessage(msgDoc);

                    XmlEventParameterCollection paramCollection = msg.GetEventParameters2();
                    // Builds a name-to-value map from the parsed parameters; ToDictionary throws
                    // if two parameters share a name or a name is null.
                    htEventParams = paramCollection.Select(s => new { s.Name, s.Value })
                        .ToDictionary(p => p.Name, p => p.Value);

                    res.ParameterCollection = paramCollection;
                    // GetNodeValue reads the value of the meta item named ExternalTicketID; the
                    // next line reads the service_from_guid attribute of the header.
                    res.ExternalID = msg.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");
                    res.ServiceFromGuid = msg.GetNodeValue("mm_message/mm_header/@service_from_guid");
                }
            }

            res.Parameters = htEventParams;
            return res;
        }

        /// <summary>
        /// Returns the primary key ID of an EAEvents row with this EventID, or 0 (the default for
        /// int) when no row matches; the query has no ordering, so with several matches any one of
        /// them may come back.
        /// </summary>
        public static int GetUniqueIdForEventId(int nEventId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.EAEvents.Where(e => e.EventID == nEventId)
                    .Select(e => e.ID).FirstOrDefault();
            }
        }

        /// <summary>
        /// Runs the list-based lookup inside ExecuteNonTableLocking, passing 3 * 60 as its second
        /// argument.
        /// </summary>
        public static EAEvent GetLastTriggeringEvent(int nPolicyID, List<int> eventProviderIDs,
            EventProviderTypes providerType)
        {
            return ExecuteNonTableLocking((context) =>
            {
                // Limits each SQL command on this context to 60 seconds.
                context.CommandTimeout = 60;
                return GetLastTriggeringEvent(context, nPolicyID, eventProviderIDs, providerType);
            }, 3 * 60);
        }

        /// <summary>
        /// Finds the newest event that triggered the policy, by journal timestamp. Messaging module and
        /// emergency callout providers have no stored triggering event and yield null. System events come from
        /// MMEVENTs and ignore the provider list; all other types come from EAEvents.
        /// </summary>
        public static EAEvent GetLastTriggeringEvent(MMEADataContext context, int nPolicyID, List<int> eventProviderIDs,
            EventProviderTypes providerType)
        {
            if (providerType == EventProviderTypes.MessagingModule || providerType == EventProviderTypes.EmergencyCallouts)
            {
                return null;
            }
            else if (providerType == EventProviderTypes.System)
            {
                // Joins the policy's journal entries to MMEVENTs by event id and takes the newest
                // by journal timestamp; the provider list plays no part in this branch.
                return GetSystemEvent((from hist in context.PolicyExecutionJournals
                        join e in context.MMEVENTs on hist.EventID equals e.ID
                        where hist.PolicyID == nPolicyID
                        orderby hist.Timestamp descending
                        select e)
                    .FirstOrDefault());
            }
            else
            {
                // A null EventProviderID is treated as 0, so such events match only when the list
                // contains 0.
                return GetEvent((from hist in context.PolicyExecutionJournals
                        join e in context.EAEvents on hist.EventID equals e.ID
                        where hist.PolicyID == nPolicyID &&
                              eventProviderIDs.Contains(e.EventProviderID ?? 0)
                        orderby hist.Timestamp descending
                        select e)
                    .FirstOrDefault());
            }
        }

        /// <summary>
        /// Single-provider form of the lookup above, with the same 60-second command timeout and 3
        /// * 60 argument.
        /// </summary>
        public static EAEvent GetLastTriggeringEvent(int nPolicyID, int nProviderID,
            EventProviderTypes providerType)
        {
            return ExecuteNonTableLocking((context) =>
            {
                context.CommandTimeout = 60;
                return GetLastTriggeringEvent(context, nPolicyID, nProviderID, providerType);
            }, 3 * 60);
        }

        /// <summary>
        /// Same branching as the list overload, but filters on one provider id.
        /// </summary>
        public static EAEvent GetLastTriggeringEvent(MMEADataContext context, int nPolicyID, int nProviderID,
            EventProviderTypes providerType)
        {
            if (providerType == EventProviderTypes.MessagingModule || providerType == EventProviderTypes.EmergencyCallouts)
            {
                return null;
            }
            else if (providerType == EventProviderTypes.System)
            {
                return GetSystemEvent((from hist in context.PolicyExecutionJournals
                        join e in context.MMEVENTs on hist.EventID equals e.ID
                        where hist.PolicyID == nPolicyID
                        orderby hist.Timestamp descending
                        select e)
                    .FirstOrDefault());
            }
            else
            {
                // A row whose EventProviderID is null never equals nProviderID in SQL, so it never
                // matches here.
                return GetEvent((from hist in context.PolicyExecutionJournals
                        join e in context.EAEvents on hist.EventID equals e.ID
                        where hist.PolicyID == nPolicyID &&
                              e.EventProviderID == nProviderID
                        orderby hist.Timestamp descending
                        select e)
                    .FirstOrDefault());
            }
        }

        /// <summary>
        /// Converts an MMEVENTs row into the model; a null row gives null. A null MSGTIMESTAMP
        /// becomes DateTime.MinValue and a null MSGINDEX becomes EventID 0. EventProviderID,
        /// ReferenceID and Status are left unset.
        /// </summary>
        public static EAEvent GetSystemEvent(MMEVENT sysEvent)
        {
            if (sysEvent == null)
                return null;

            EAEvent res = new EAEvent()
            {
                Id = sysEvent.ID,
                ServerID = sysEvent.SERVERID,
                Timestamp = sysEvent.MSGTIMESTAMP ?? DateTime.MinValue,
                ServiceFrom = sysEvent.SERVICEFROM,
                ServiceTo = sysEvent.SERVICETO,
                EventID = sysEvent.MSGINDEX ?? 0,
                StatusText = sysEvent.MSGTEXT,
                EventType = sysEvent.ALERTTYPE
            };

            // Both the collection and the dictionary start empty, so an event with no MSGDATA, or
            // with XML that SetXml rejects, still has non-null, empty parameters.
            XmlEventParameterCollection col = res.ParameterCollection = new XmlEventParameterCollection();
            res.Parameters = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(sysEvent.MSGDATA))
            {
                CXMLMessage msg = new CXMLMessage();
                // SetXml reports whether the XML was accepted; when it returns false, no
                // parameters or ExternalID are set.
                if (msg.SetXml(sysEvent.MSGDATA))
                {
                    res.ExternalID = msg.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");
                    // Each attribute or node that is missing is stored as an empty string through
                    // ??, so every one of the nine parameters below is always present once the XML
                    // loads.
                    col.SetParam("Severity", msg.GetNodeValue(@"mm_message/mm_info/@status") ?? "");
                    string source = msg.GetNodeValue(@"mm_message/mm_info/@source") ?? "";
                    // Reduces the source to its service name, and falls back to the module name
                    // when the service name is empty or just "/".
                    if (source.Length > 0)
                    {
                        // Keeps the original source string, because source is overwritten before
                        // the fallback needs it.
                        string src = source;
                        source = CXMLMessage.GetServiceName(src);
                        if (string.IsNullOrEmpty(source) || source == "/")
                            source = CXMLMessage.GetModuleName(src);
                    }

                    col.SetParam("Source", source);
                    col.SetParam("Code", msg.GetNodeValue(@"mm_message/mm_info/@errorcode") ?? "");
                    col.SetParam("Description", msg.GetNodeValue(@"mm_message/mm_info/description") ?? "");
                    col.SetParam("ServiceStatus", msg.GetNodeValue(@"mm_message/mm_info/service_status/@status") ?? "");
                    col.SetParam("ServiceStatusCode", msg.GetNodeValue(@"mm_message/mm_info/service_status/@statuscode") ?? "");
                    col.SetParam("ServiceStatusChanged", msg.GetNodeValue(@"mm_message/mm_info/service_status/@changed") ?? "");
                    col.SetParam("ServerName", msg.GetNodeValue(@"mm_message/mm_info/@servername") ?? "");
                    col.SetParam("ServerID", msg.GetNodeValue(@"mm_message/mm_info/@serverid") ?? "");
                    // The dictionary is rebuilt from the collection only after all SetParam calls,
                    // so it holds the same name-value pairs.
                    res.Parameters = col.Select(s => new { s.Name, s.Value }).ToDictionary(p => p.Name, p => p.Value);
                }
            }

            return res;
        }

        /// <summary>
        /// Uses the first MMEVENTs row whose MSGINDEX equals nMsgId; with no match, GetSystemEvent
        /// receives null and returns null.
        /// </summary>
        public static EAEvent GetSystemEventByMsgIndex(
            MMEADataContext context,
            int nMsgId)
        {
            return GetSystemEvent(context.MMEVENTs.Where(e => e.MSGINDEX == nMsgId).FirstOrDefault());
        }

        /// <summary>
        /// Looks up by the MMEVENTs primary key rather than by MSGINDEX.
        /// </summary>
        public static EAEvent GetSystemEventByID(MMEADataContext context, int nId)
        {
            return GetSystemEvent(context.MMEVENTs.Where(e => e.ID == nId).FirstOrDefault());
        }

        /// <summary>
        /// Looks up by the EAEvents primary key ID, not by EventID; returns null when no row
        /// exists.
        /// </summary>
        public static EAEvent GetEventById(MMEADataContext context, int nId)
        {
            Database.EAEvent dbEvent = context.EAEvents.Where(e => e.ID == nId).FirstOrDefault();
            if (dbEvent != null)
            {
                return GetEvent(dbEvent);
            }
            return null;
        }

        /// <summary>
        /// Same lookup in its own short-lived context.
        /// </summary>
        public static EAEvent GetEventById(int nId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetEventById(context, nId);
            }
        }
        
        /// <summary>
        /// Looks up by EventID and converts the first matching row; returns null when none matches.
        /// </summary>
        public static EAEvent GetEventByEventId(MMEADataContext context, int nEventId)
        {            
            Database.EAEvent dbEvent = context.EAEvents.Where(e => e.EventID == nEventId).FirstOrDefault();
            if (dbEvent != null)
            {
                return GetEvent(dbEvent);
            }
            return null;
        }

        /// <summary>
        /// Same lookup in its own short-lived context.
        /// </summary>
        public static EAEvent GetEventByEventId(int nEventId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetEventByEventId(context, nEventId);
            }
        }

        /// <summary>
        /// Returns all existing event types.
        /// </summary>
        public static List<EventType> GetEventTypes()
        {
            // The first call loads every EventTypes row; later calls return the same list without
            // touching the database, so changes to event types made afterwards are not seen here.
            if (m_eventTypes == null)
            {
                using (MMEADataContext context = GetDataContext())
                {
                    m_eventTypes = context.EventTypes.ToList();
                }
            }
            return m_eventTypes;
        }

        /// <summary>
        /// Returns provider event types.
        /// </summary>
        /// <param name="nProviderID">The provider id.</param>
        public static List<EventType> GetEventTypes(int nProviderID)
        {
            // Filters the cached list in memory and returns a new list on each call.
            return GetEventTypes().Where(et => et.ProviderID == nProviderID).ToList();
        }

        public static string GetEventTypeName(int nEventTypeID)
        {
            // Ids of zero or below return null without scanning; an unknown positive id also gives
            // null through FirstOrDefault.
            if (nEventTypeID <= 0)
            {
                return null;
            }

            return GetEventTypes().Where(et => et.ID == nEventTypeID).Select(et => et.Name).FirstOrDefault();
        }

        /// <summary>
        /// The name comparison runs in memory and is ordinal and case-sensitive; the result is 0
        /// when the provider has no type with that name.
        /// </summary>
        public static int GetEventTypeId(int nProviderId, string strTypeName)
        {
            return GetEventTypes(nProviderId).Where(t => t.Name == strTypeName)
                .Select(t => t.ID).FirstOrDefault();
        }

        /// <summary>
        /// Empties the whole id cache, so the next lookup for any event type goes back to the
        /// database.
        /// </summary>
        public static void ClearEventParameterIdsForEventTypesCache()
        {
            lock (m_objCacheEventParameterIdsForType)
            {
                CacheEventParameterIdsForType.Clear();
            }
        }

        /// <summary>
        /// The ids of the parameters that belong to the event type, cached for a while.
        /// </summary>
        public static List<int> GetEventParameterIdsForEventType(int nEventTypeID)
        {
            // The lock is held across the database query, so concurrent misses for the same type
            // run one query; it also serializes every lookup.
            lock (m_objCacheEventParameterIdsForType)
            {
                List<int> ids;
                if (!CacheEventParameterIdsForType.TryGetValue(nEventTypeID, out ids))
                {
                    using (MMEADataContext context = GetDataContext())
                    {
                        ids = context.EventTypeParameters.Where(tp => tp.TypeID == nEventTypeID).Select(tp => tp.ParameterID).ToList();
                    }
                    // An empty result is cached too, so a type with no linked parameters is not
                    // requeried until the entry expires. Callers receive the cached list instance.
                    CacheEventParameterIdsForType.Add(nEventTypeID, ids);
                }
                return ids;
            }
        }

        /// <summary>
        /// Inserts the entity and returns the ID that SubmitChanges assigns to it.
        /// </summary>
        public static int InsertEventParameter(EventParameter eventParameter)
        {
            if (eventParameter == null)
                throw new ArgumentNullException("Can't insert null eventParameter.");

            using (MMEADataContext context = GetDataContext())
            {
                context.EventParameters.InsertOnSubmit(eventParameter);
                context.SubmitChanges();
                return eventParameter.ID;
            }
        }

        /// <summary>
        /// Builds an EventParameter from the given values and inserts it through the entity
        /// overload.
        /// </summary>
        public static int InsertEventParameter(int nProviderID, string strParameterName, string strParameterDisplayName, string strXPath, string strDescription, int nOptions, int nForbiddenEvaluations)
        {
            return InsertEventParameter(new EventParameter
            {
                Name = strParameterName,
                DisplayName = strParameterDisplayName,
                ProviderID = nProviderID,
                Description = strDescription,
                XPath = strXPath,
                Options = nOptions,
                ForbiddenEvaluations = nForbiddenEvaluations
            });
        }

        /// <summary>
        /// Inserts a parameter with empty description and XPath and zero Options and
        /// ForbiddenEvaluations.
        /// </summary>
        public static int InsertEventParameter(int nProviderID, string strParameterName, string strParameterDisplayName)
        {
            return InsertEventParameter(new EventParameter
            {
                Name = strParameterName,
                DisplayName = strParameterDisplayName,
                ProviderID = nProviderID,
                Description = "",
                XPath = "",
                Options = 0,
                ForbiddenEvaluations = 0
            });
        }

        /// <summary>
        /// Without an event type, returns every parameter of the provider. With one, returns only
        /// the parameters linked through EventTypeParameters to the provider's type of that exact
        /// name.
        /// </summary>
        public static List<EventParameterInfo> GetEventParameters(int providerId, string eventType = null)
        {
            using (MMEADataContext context = GetDataContext())
            {
                if (string.IsNullOrEmpty(eventType))
                {
                    return context.EventParameters
                        .Where(p => p.ProviderID == providerId)
                        .Select(p => p.ToEventParameterInfo())
                        .ToList();
                }

                return (from p in context.EventParameters
                        join tp in context.EventTypeParameters on p.ID equals tp.ParameterID
                        where p.ProviderID == providerId &&
                              tp.EventType.ProviderID == providerId &&
                              tp.EventType.Name == eventType
                        select p.ToEventParameterInfo())
                    .ToList();
            }
        }
        
        /// <summary>
        /// Upserts the provider's parameters by name, then, if eventType names an existing type of
        /// the provider, links each given parameter to that type. Matching by name is done in
        /// memory and is case-sensitive.
        /// </summary>
        public static void InsertOrUpdateEventParameters(int providerId, List<EventParameterInfo> eventParameters, string eventType = null)
        {
            if (eventParameters == null)
                throw new ArgumentNullException("eventParameters");

            using (MMEADataContext context = GetDataContext())
            {
                // Loads all of the provider's stored parameters once; both loops below look up by
                // name in this list.
                List<EventParameter> efParameters =
                    context.EventParameters.Where(p => p.ProviderID == providerId).ToList();

                foreach (EventParameterInfo prm in eventParameters)
                {
                    EventParameter paramDB = efParameters.FirstOrDefault(p => p.Name == prm.Name);
                    if (paramDB != null)
                    {
                        paramDB.Update(prm);
                    }
                    else
                    {
                        // New rows are added to efParameters, so a later item with the same name
                        // in the input updates this row instead of inserting a second, and the
                        // linking loop can find it.
                        paramDB = new EventParameter();
                        paramDB.Update(prm);
                        efParameters.Add(paramDB);
                        context.EventParameters.InsertOnSubmit(paramDB);
                    }
                }

                // This first submit writes the parameters and gives new rows their IDs, which the
                // linking loop reads through paramDB.ID.
                context.SubmitChanges();

                if (string.IsNullOrEmpty(eventType))
                    return;

                // Resolves the type id by provider and name; it is 0 when no such type exists, and
                // then no links are touched.
                int nEventTypeId = context.EventTypes
                    .Where(et => et.ProviderID == providerId && et.Name == eventType)
                    .Select(et => et.ID).FirstOrDefault();
                if (nEventTypeId <= 0)
                    return;

                // Loads the links of every event type belonging to this provider, not only the
                // target type.
                List<EventTypeParameter> etParameters =
                    context.EventTypeParameters.Where(p => p.EventType.ProviderID == providerId).ToList();

                foreach (EventParameterInfo prm in eventParameters)
                {
                    EventParameter paramDB = efParameters.FirstOrDefault(p => p.Name == prm.Name);
                    // Takes the first existing link for this parameter under any of the provider's
                    // types.
                    EventTypeParameter etParam = etParameters.FirstOrDefault(p => p.ParameterID == paramDB.ID);

                    if (etParam != null)
                    {
                        // An existing link is moved to the target type rather than a second link
                        // being added. For example, a parameter linked to type 4, with a target
                        // type of 9, ends up linked to 9.
                        etParam.TypeID = nEventTypeId;
                    }
                    else
                    {
                        etParam = new EventTypeParameter
                        {
                            ParameterID = paramDB.ID,
                            TypeID = nEventTypeId,
                            Options = 0
                        };

                        // A parameter with no link yet gets a new one with Options 0.
                        context.EventTypeParameters.InsertOnSubmit(etParam);
                    }
                }

                // Second submit writes the moved and new links.
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// A null argument selects the delegate overload, so every provider is returned.
        /// </summary>
        public static List<EventProvider> GetEventProviders()
        {
            return GetEventProviders(null);
        }

        /// <summary>
        /// Returns the providers whose stored Type equals the enum's integer value.
        /// </summary>
        public static List<EventProvider> GetEventProviders(EventProviderTypes type)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.EventProviders
                    .Where(ep => ep.Type == ((int)type))
                    .ToList();
            }
        }

        /// <summary>
        /// Loads every provider with its EventParameters eagerly, ordered by ID, and keeps those
        /// the delegate accepts; a null delegate accepts all. SetParameters runs on every provider
        /// before the filter.
        /// </summary>
        public static List<EventProvider> GetEventProviders(
            LoadItemDelegate<EventProvider> loadItemDelegate)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // LINQ to SQL only allows LoadOptions to be set before the context runs its first
                // query, so this comes before any query.
                DataLoadOptions options = new DataLoadOptions();
                options.LoadWith<EventProvider>(ep => ep.EventParameters);
                context.LoadOptions = options;
                List<EventProvider> allProviders = context.EventProviders.OrderBy(ep => ep.ID).ToList();
                List<EventProvider> allowedProviders = new List<EventProvider>();
                foreach (EventProvider prov in allProviders)
                {
                    prov.SetParameters();

                    if (loadItemDelegate == null || loadItemDelegate(prov))
                    {
                        allowedProviders.Add(prov);
                    }
                }
                return allowedProviders;
            }
        }

        /// <summary>
        /// Searches for an event provider by its name.
        /// </summary>
        internal static EventProvider GetEventProvider(
            MMEADataContext context,
            string strName,
            EventProviderTypes type,
            bool bWithParameters)
        {

            // A context passed in must not have run a query yet when bWithParameters is true,
            // since LoadOptions is set here.
            if (bWithParameters)
            {
                DataLoadOptions options = new DataLoadOptions();
                options.LoadWith<EventProvider>(ep => ep.EventParameters);
                context.LoadOptions = options;
            }

            // Returns the first provider matching both name and type, or null.
            return context.EventProviders
                .Where(ep => (ep.Name == strName) && ep.Type == (int)type)
                .FirstOrDefault();
        }

        /// <summary>
        /// Same as the name lookup, but matches on ServiceID.
        /// </summary>
        internal static EventProvider GetEventProviderByServiceId(
            MMEADataContext context,
            string serviceId,
            EventProviderTypes type,
            bool bWithParameters)
        {

            if (bWithParameters)
            {
                DataLoadOptions options = new DataLoadOptions();
                options.LoadWith<EventProvider>(ep => ep.EventParameters);
                context.LoadOptions = options;
            }

            return context.EventProviders
                .Where(ep => ep.ServiceID == serviceId && ep.Type == (int)type)
                .FirstOrDefault();
        }

        /// <summary>
        /// Copies the listed fields onto the stored provider with the same ID and returns false
        /// when there is none; columns not listed here keep their stored values.
        /// </summary>
        public static bool UpdateEventProvider(EventProvider provider)
        {
            using (MMEADataContext context = GetDataContext())
            {
                EventProvider dbProv = context.EventProviders.Where(ep => ep.ID == provider.ID).FirstOrDefault();
                if (dbProv == null)
                    return false;

                dbProv.Name = provider.Name;
                dbProv.DisplayName = provider.DisplayName;
                dbProv.Description = provider.Description;
                dbProv.DateCreated = provider.DateCreated;
                dbProv.Type = provider.Type;
                dbProv.Options = provider.Options;
                dbProv.UserID = provider.UserID;
                dbProv.ResponseAddress = provider.ResponseAddress;
                dbProv.LicenseName = provider.LicenseName;
                dbProv.ClientAddress = provider.ClientAddress;
                dbProv.ServiceID = provider.ServiceID;
                context.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        /// Returns null when no provider of that name and type exists.
        /// </summary>
        public static int? GetEventProviderId(string name, EventProviderTypes type)
        {
            using (MMEADataContext context = GetDataContext())
            {
                EventProvider dbProv = GetEventProvider(context, name, type, false);
                return dbProv?.ID;
            }
        }

        /// <summary>
        /// Returns null when not found; parameters are loaded and passed to ToEventProviderInfo
        /// only when withParameters is true.
        /// </summary>
        public static EventProviderInfo GetEventProviderInfo(string name, EventProviderTypes type, bool withParameters)
        {
            using (MMEADataContext context = GetDataContext())
            {
                EventProvider dbProv = GetEventProvider(context, name, type, withParameters);
                return dbProv == null ? null : dbProv.ToEventProviderInfo(withParameters);
            }
        }

        /// <summary>
        /// ServiceID-based form of GetEventProviderInfo.
        /// </summary>
        public static EventProviderInfo GetEventProviderInfoByServiceId(string serviceId, EventProviderTypes type, bool withParameters)
        {
            using (MMEADataContext context = GetDataContext())
            {
                EventProvider dbProvider = GetEventProviderByServiceId(context, serviceId, type, withParameters);
                return dbProvider == null ? null : dbProvider.ToEventProviderInfo(withParameters);
            }
        }

        /// <summary>
        /// Inserts when no stored provider has provider.ID and writes the generated ID back into
        /// provider; otherwise updates the stored row.
        /// </summary>
        public static void AddOrUpdateEventProvider(EventProviderInfo provider)
        {
            using (MMEADataContext context = GetDataContext())
            {
                EventProvider dbProvider = context.EventProviders.FirstOrDefault(ep => ep.ID == provider.ID);

                if (dbProvider == null)
                {
                    dbProvider = new EventProvider();
                    dbProvider.Update(provider);
                    context.EventProviders.InsertOnSubmit(dbProvider);
                    context.SubmitChanges();
                    provider.ID = dbProvider.ID;
                }
                else
                {
                    dbProvider.Update(provider);
                    context.SubmitChanges();
                }
            }
        }

        /// <summary>
        /// Loads the provider in a context that is disposed before the method returns;
        /// EventParameters is loaded eagerly only when withParameters is true.
        /// </summary>
        public static EventProvider GetEventProvider(string name, EventProviderTypes type, bool withParameters = false)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetEventProvider(context, name, type, withParameters);
            }
        }

        /// <summary>
        /// Looks up by primary key; SetParameters runs only when the parameters were loaded eagerly
        /// and a row was found.
        /// </summary>
        internal static EventProvider GetEventProviderByID(MMEADataContext context, int nProviderID, bool bWithParameters)
        {
            if (bWithParameters)
            {
                DataLoadOptions options = new DataLoadOptions();
                options.LoadWith<EventProvider>(ep => ep.EventParameters);
                context.LoadOptions = options;
            }

            var dbProv = context.EventProviders
                .Where(ep => ep.ID == nProviderID)
                .FirstOrDefault();

            if (dbProv != null && bWithParameters)
            {
                dbProv.SetParameters();
            }

            return dbProv;
        }

        public static EventProvider GetEventProviderByID(int nProviderID, bool bWithParameters)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetEventProviderByID(context, nProviderID, bWithParameters);
            }
        }

        /// <summary>
        /// A null delegate returns every template-based provider.
        /// </summary>
        public static List<EventProvider> GetTemplateBasedProviders()
        {
            return GetTemplateBasedProviders(null);
        }

        /// <summary>
        /// The count is computed in the database, without loading the rows.
        /// </summary>
        public static int GetTemplateBasedProvidersCount()
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.EventProviders
                    .Where(ep => ep.Type == (int)EventProviderTypes.TemplateBasedConnector)
                    .Count();
            }
        }

        /// <summary>
        /// Unlike GetEventProviders, this orders by DisplayName, keeps only template-based
        /// connectors and does not call SetParameters.
        /// </summary>
        public static List<EventProvider> GetTemplateBasedProviders(
            LoadItemDelegate<EventProvider> loadItemDelegate)
        {
            using (MMEADataContext context = GetDataContext())
            {
                DataLoadOptions options = new DataLoadOptions();
                options.LoadWith<EventProvider>(ep => ep.EventParameters);
                context.LoadOptions = options;
                List<EventProvider> allProviders = context.EventProviders
                    .Where(ep => ep.Type == (int)EventProviderTypes.TemplateBasedConnector)
                    .OrderBy(ep => ep.DisplayName)
                    .ToList();
                List<EventProvider> allowedProviders = new List<EventProvider>();
                foreach (EventProvider prov in allProviders)
                {
                    if (loadItemDelegate == null || loadItemDelegate(prov))
                    {
                        allowedProviders.Add(prov);
                    }
                }
                return allowedProviders;
            }
        }

        /// <summary>
        /// Replaces the whole Options value, and only for a template-based provider; an id of any
        /// other type returns false.
        /// </summary>
        public static bool UpdateTemplateBasedProviders(int providerID, int optionValue)
        {
            using (MMEADataContext context = GetDataContext())
            {
                EventProvider dbProv = context.EventProviders
                    .Where(ep => ep.ID == providerID && ep.Type == (int)EventProviderTypes.TemplateBasedConnector)
                    .FirstOrDefault();

                if (dbProv == null)
                    return false;

                dbProv.Options = optionValue;
                context.SubmitChanges();
                return true;
            }
        }

        /// <summary>
        /// A null, empty or whitespace serviceID returns false before the database is touched.
        /// </summary>
        public static bool UpdateServiceID(int providerID, string serviceID)
        {
            if (String.IsNullOrWhiteSpace(serviceID))
                return false;

            using (MMEADataContext context = GetDataContext())
            {
                EventProvider dbProv = context.EventProviders
                    .Where(ep => ep.ID == providerID)
                    .FirstOrDefault();

                if (dbProv == null)
                    return false;

                dbProv.ServiceID = serviceID;
                context.SubmitChanges();
                return true;
            }
        }

        /// <summary>
        /// Creates an entry in EventProviderScopes table
        /// </summary>
        /// <param name="nProfileID">The user id.</param>
        /// <param name="nProviderID">The event provider id.</param>
        public static void CreateEventProviderScope(int nProfileID, int nProviderID, ScopeTypes type)
        {
            using (MMEADataContext context = GetDataContext())
            {                
                // Only site scopes are handled; any other scope type does nothing.
                if (type == ScopeTypes.Site)
                {
                    // A profile without a site gets no scope row and causes no error.
                    int? nSiteId = RoleDataManager.GetUserSiteID(context, nProfileID);
                    if (nSiteId != null)
                    {
                        EntityScopeDataManager.AddScope<EventProviderScope>(context, new EntityScope(nProviderID, ScopeTypes.Site, nSiteId.Value));
                        context.SubmitChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the provider's stored parameter values with the given list, but only when the
        /// two differ; returns whether anything was written.
        /// </summary>
        public static bool UpdateEventParameterValues(int iProviderID, List<EventParameterValue> listEventParameterValues)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Loads the stored values whose ParameterID belongs to one of this provider's
                // parameters.
                List<EventParameterValue> efValues = context.EventParameterValues
                    .Select(val => new
                    {
                        val,
                        pLet = context.EventParameters.Where(p => p.ProviderID == iProviderID).Select(p => p.ID)
                    })
                    .Where(h => h.pLet.Contains(h.val.ParameterID))
                    .Select(h => h.val)
                    .ToList();

                // The sets differ if a stored value has no input entry with the same ParameterID,
                // Value and Options, or (next check) the other way round. For example, stored
                // (5,"a",0) against input (5,"b",0) differs; input with two copies of (5,"a",0)
                // does not.
                bool bChanged = (efValues.Any(p => !listEventParameterValues.Any(param =>
                                    param.ParameterID == p.ParameterID &&
                                    param.Value == p.Value &&
                                    param.Options == p.Options)));
                if (!bChanged)
                {
                    bChanged = listEventParameterValues.Any(val =>
                        !efValues.Any(p => p.ParameterID == val.ParameterID &&
                                           p.Value == val.Value &&
                                           p.Options == val.Options));
                }

                if (!bChanged)
                    return false;

                // Every stored value of the provider is deleted and every input value is inserted,
                // all in one SubmitChanges call.
                foreach (EventParameterValue val in efValues)
                {
                    context.EventParameterValues.DeleteOnSubmit(val);
                }

                foreach (EventParameterValue val in listEventParameterValues)
                {
                    context.EventParameterValues.InsertOnSubmit(val);
                }

                context.SubmitChanges();
                return true;
            }
        }

        /// <summary>
        /// Deletes the displayed event parameters for a policy.
        /// </summary>
        /// <param name="nPolicyID">The policy id.</param>
        public static void ClearDisplayedEventParameters(int nPolicyID)
        {
            // The join keeps only display rows whose parameter still exists in EventParameters.
            using (MMEADataContext context = GetDataContext())
            {
                IQueryable<EventParametersDisplayed> queryDelete = from ep in context.EventParametersDisplayeds
                                                                   join p in context.EventParameters on ep.ParameterID equals p.ID
                                                                   where ep.PolicyID == nPolicyID
                                                                   select ep;

                context.EventParametersDisplayeds.DeleteAllOnSubmit(queryDelete);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Gets the last event.
        /// </summary>
        /// <param name="nEventProviderID">The event provider id.</param>
        public static EAEvent GetLastEvent(int nEventProviderID, EventProviderTypes providerType = EventProviderTypes.StandardAPIEventProvider)
        {
            return ExecuteNonTableLocking(context =>
            {
                context.CommandTimeout = 60;
                return GetLastEvent(context, nEventProviderID, providerType);
            }, 3 * 60);
        }

        private static EAEvent GetLastEvent(MMEADataContext dataContext, int nEventProviderID, EventProviderTypes providerType = EventProviderTypes.StandardAPIEventProvider)
        {
            // Messaging module and emergency callout providers have no stored events. For System providers the
            // provider id is ignored and the newest system event overall is returned, by highest
            // ID.
            if (providerType == EventProviderTypes.MessagingModule || providerType == EventProviderTypes.EmergencyCallouts)
            {
                return null;
            }
            else if (providerType == EventProviderTypes.System)
            {
                // The newest system event overall is picked by highest ID, not by timestamp.
                return GetSystemEvent((from e in dataContext.MMEVENTs
                        orderby e.ID descending
                        select e).FirstOrDefault());
            }
            else
            {
                // Picks the provider's event with the highest ID.
                return GetEvent((from evt1 in dataContext.EAEvents
                        where evt1.EventProviderID == nEventProviderID
                        orderby evt1.ID descending
                        select evt1).FirstOrDefault());
            }
        }

        /// <summary>
        /// List form of GetLastEvent, with the same 60-second command timeout and 3 * 60 argument.
        /// </summary>
        public static EAEvent GetLastEvent(List<int> eventProviderIDs, EventProviderTypes providerType = EventProviderTypes.StandardAPIEventProvider)
        {
            return ExecuteNonTableLocking(context =>
            {
                context.CommandTimeout = 60;
                return GetLastEvent(context, eventProviderIDs, providerType);
            }, 3 * 60);
        }

        /// <summary>
        /// Same rules as the single-provider overload; a null EventProviderID counts as 0 when
        /// matched against the list.
        /// </summary>
        private static EAEvent GetLastEvent(MMEADataContext dataContext, List<int> eventProviderIDs, EventProviderTypes providerType = EventProviderTypes.StandardAPIEventProvider)
        {
            if (providerType == EventProviderTypes.MessagingModule || providerType == EventProviderTypes.EmergencyCallouts)
            {
                return null;
            }
            else if (providerType == EventProviderTypes.System)
            {
                return GetSystemEvent((from e in dataContext.MMEVENTs
                        orderby e.ID descending
                        select e).FirstOrDefault());
            }
            else
            {
                return GetEvent((from evt1 in dataContext.EAEvents
                        where eventProviderIDs.Contains(evt1.EventProviderID ?? 0)
                        orderby evt1.ID descending
                        select evt1).FirstOrDefault());
            }
        }

        /// <summary>
        /// Every parameter of the provider (only those of the event type when one is given), each
        /// with its display row for the policy; parameters without such a row have no ID, order
        /// index or display options.
        /// </summary>
        private static IQueryable<EventParameterDisplayed> GetDisplayedEventParametersQuery(MMEADataContext context, int nPolicyID, int nEventProviderID, int? nEventTypeId)
        {
            // A left join through DefaultIfEmpty gives one result per parameter, whether or not a
            // display row exists; a null nEventTypeId drops the type filter.
            return from p in context.EventParameters
                   where p.ProviderID == nEventProviderID
                      && (nEventTypeId == null || context.EventTypeParameters.Any(tp => tp.TypeID == nEventTypeId && tp.ParameterID == p.ID))
                   from d in context.EventParametersDisplayeds.Where(d => d.PolicyID == nPolicyID && d.ParameterID == p.ID).DefaultIfEmpty()
                   select new EventParameterDisplayed
                   {
                       // The casts to nullable let a missing display row produce null values
                       // instead of failing to materialize.
                       ID = (int?)d.ID,
                       PolicyID = nPolicyID,
                       OrderIndex = (int?)d.OrderIndex,
                       DisplayOptions = (EventParameterDisplayedOptions?)(int?)d.DisplayOptions,
                       ParameterID = p.ID,
                       ParameterName = p.Name,
                       ParameterDisplay = p.DisplayName
                   };
        }

        /// <summary>
        /// As above, with the event type given by its name within the provider.
        /// </summary>
        private static IQueryable<EventParameterDisplayed> GetDisplayedEventParametersQuery(MMEADataContext context, int nPolicyID, int? nEventProviderID, string strEventType)
        {
            // A null type name means no type filter, and so does a name the provider does not
            // have, because FirstOrDefault then yields null. A null provider id becomes 0 in the
            // call below.
            int? nEventTypeId = strEventType == null ? null
                : context.EventTypes.Where(t => t.ProviderID == nEventProviderID && t.Name == strEventType).Select(t => (int?)t.ID).FirstOrDefault();
            return GetDisplayedEventParametersQuery(context, nPolicyID, nEventProviderID ?? 0, nEventTypeId);
        }

        /// <summary>
        /// Gets the displayed event parameters.
        /// </summary>
        /// <param name="nPolicyID">The policy ID.</param>
        public static List<EventParameterDisplayed> GetDisplayedEventParameters(int nPolicyID, int nEventProviderID, int? nEventTypeId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                List<EventParameterDisplayed> lstDisplayedParams =
                    GetDisplayedEventParametersQuery(context, nPolicyID, nEventProviderID, nEventTypeId).ToList();

                // When no parameter has a display row, an empty list comes back rather than the
                // full parameter list.
                if (!lstDisplayedParams.Any(e => e.ID != null))     // there are no displayed params
                {
                    return new List<EventParameterDisplayed>();
                }

                if (lstDisplayedParams.Count > 0)
                {
                    //-- Now extract new params: they are not displayed yet and hence have no OrderIndex
                    int nOrderIndex = lstDisplayedParams
                        .Where(e => e.OrderIndex != null)
                        .Max(e => e.OrderIndex.Value) + 1;

                    foreach (EventParameterDisplayed edp in lstDisplayedParams.Where(e => e.OrderIndex == null))
                    {
                        edp.OrderIndex = nOrderIndex++;

                        // they are new and they are not highlighted
                        edp.DisplayOptions = EventParameterDisplayedOptions.DisplayParameter;
                    }

                    //-- Sort Displayed Event Parameters by OrderIndex and adjust OrderIndex again
                    //-- so each param get its own unique index starting with 1
                    List<EventParameterDisplayed> lstTmpDisplayedParams = lstDisplayedParams.OrderBy(e => e.OrderIndex.Value).ToList();

                    int nNewIndex = 1;
                    for (int i = 0; i < lstTmpDisplayedParams.Count; ++i)
                    {
                        EventParameterDisplayed edp = lstTmpDisplayedParams[i];
                        // Positive indexes are renumbered from 1 in sorted order, so 3, 7, 8, 9
                        // becomes 1, 2, 3, 4. Zero or negative indexes keep their value and are
                        // skipped by the count.
                        if (edp.OrderIndex > 0)
                        {
                            edp.OrderIndex = nNewIndex++;
                        }
                    }
                }
                // The list keeps the query's order; only the OrderIndex values are sorted.
                return lstDisplayedParams;
            }
        }

        /// <summary>
        /// Returns the raw query rows: parameters without a display row keep null ID, OrderIndex
        /// and DisplayOptions, and indexes are not renumbered.
        /// </summary>
        public static List<EventParameterDisplayed> GetDisplayedEventParameters(int policyId, int? providerId, string eventType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetDisplayedEventParametersQuery(context, policyId, providerId, eventType).ToList();
            }
        }

    }
}
