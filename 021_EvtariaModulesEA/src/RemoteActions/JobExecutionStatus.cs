/*
 * Holds one reported job state: status, description, optional result code and reference ID, with
 * LastTimestamp defaulting to the UTC time of construction.
 */
using Evtaria.Models.RemoteActions;
using System;

namespace Evtaria.Modules.EA.RemoteActions
{
    public class JobExecutionStatus
    {
        public RemoteJobStatus Status { get; set; }

        public string StatusDescription { get; set; }

        public int? ResultCode { get; set; }

        public DateTime LastTimestamp { get; set; }

        public string ReferenceID { get; set; }

        public JobExecutionStatus()
        {
            LastTimestamp = DateTime.UtcNow;
        }
    }
}
