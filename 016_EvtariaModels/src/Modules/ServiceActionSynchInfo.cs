using Evtaria.Common.Definitions;
using System;

namespace Evtaria.Models.Modules
{
    /// <summary>
    /// A reservable synchronization action entry. The reservation range claims the entry for one
    /// server instance.
    /// </summary>
    public class ServiceActionSynchInfo
    {
        public int Id { get; set; }
        public int? ModuleId { get; set; }
        public int? ModuleServiceId { get; set; }
        /// <summary>
        /// List of actions separated by ';'.
        /// </summary>
        /// <remarks>Each action has the form of {messageid}_{tenantid}. It can then be processed directly by Utils.CommsOut.ResubmitCommandAction</remarks>
        public string Action { get; set; }
        /// <summary>
        /// The reserved range is empty when unclaimed. Values written by ServerTimestamp and
        /// ServerInstanceId belong to the claiming server.
        /// </summary>
        public DateTime? ReservedFrom { get; set; }
        public DateTime? ReservedUntil { get; set; }
        public DateTime? ServerTimestamp { get; set; }
        public int? ServerInstanceId { get; set; }
        public ServiceActionSynchOptions Options { get; set; }
    }
}
