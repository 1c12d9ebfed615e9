using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Modules
{
    /// <summary>
    /// An event reported by a module service for an external object.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class ModuleServiceEventInfo
    {
        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int ModuleServiceID { get; set; }

        [DataMember()]
        public string ObjectID { get; set; }

        /// <summary>
        /// State is kept as one byte, so only values from 0 to 255 fit.
        /// </summary>
        [DataMember()]
        public byte State { get; set; }

        /// <summary>
        /// Timestamp from external source, could also be a scheduled time or a sequential number
        /// </summary>
        [DataMember()]
        public DateTime ExternalTimestamp { get; set; }

        /// <summary>
        /// Timestamp generated in ModuleServiceHandlerMonitor
        /// </summary>
        [DataMember()]
        public DateTime ServiceTimestamp { get; set; }
    }
}
