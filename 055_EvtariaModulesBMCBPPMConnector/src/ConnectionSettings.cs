using Evtaria.Models.BMCBPPM;
using System.Collections.Generic;

namespace Evtaria.Modules.BMCBPPMConnector
{
    /// <summary>
    /// Plain settings holder passed to Connection. Nothing here validates or defaults a value, so
    /// strings, the status array and the EventManager list stay null until set.
    /// NewEventsQueryDateSlot is kept as a string, and any parsing falls to its reader.
    /// PollingSyncKey is also what EventDataManager writes as the ServiceName of each registered
    /// event.
    /// </summary>
    public class ConnectionSettings
    {
        /// <summary>
        /// Gets or sets a value representing the REST API web service url.
        /// </summary>
        public string WebServiceUrl { get; set; }
        /// <summary>
        /// Gets or sets a value that determines to which Enterprise Alert event status an acknowledged status in BMC BPPM is mapped.
        /// </summary>
        public string MapEventStatusEaAcknowledged { get; set; }
        /// <summary>
        /// Gets or sets a value that determines to which Enterprise Alert event status a resolved status in BMC BPPM is mapped.
        /// </summary>
        public string MapEventStatusEaResolved { get; set; }
        /// <summary>
        /// Gets or sets an array of BMC BPPM event statuses which are mapped to the Enterprise Alert event status 'Closed'. This is useful if there exists a custom BMC BPPM event status different from GUI options. 
        /// </summary>
        public string[] MapEaClosedToEventStatuses { get; set; }
        /// <summary>
        /// Gets or sets a value that determines whether the owner of an event should be set.
        /// </summary>
        public bool SetOwner { get; set; }
        /// <summary>
        /// Gets or a value that determines to ignore SSl/TLS related warnings.
        /// </summary>
        public bool IgnoreSslWarnings { get; set; }
        /// <summary>
        /// Gets or sets a value that determines whether to treat events with same UIDs but different cell as seperate.
        /// </summary>
        public bool UniqueEventsForSameUidFromDifferentCells { get; set; }
        /// <summary>
        /// Gets or sets EventManager property.
        /// </summary>
        public List<EventManagerInfo> EventManager { get; set; }
        /// <summary>
        /// Gets or sets the query for new events.
        /// </summary>
        public string QueryNewEvents { get; set; }
        /// <summary>
        /// Gets or sets the query for modified events.
        /// </summary>
        public string QueryModifiedEvents { get; set; }
        /// <summary>
        /// Gets or sets a value used to identify a polling connection.
        /// </summary>
        public string PollingSyncKey { get; set; }
        /// <summary>
        /// Gets or sets the datetime slot for new events.
        /// </summary>
        public string NewEventsQueryDateSlot { get; set; }

    }
}
