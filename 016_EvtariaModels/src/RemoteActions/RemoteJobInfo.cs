/*
 * Plain record of one run of a remote action, tying action, history entry, starting profile,
 * server and credentials to timestamps, status, result code and parameter values.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Models.RemoteActions
{
    public class RemoteJobInfo
    {
        public int Id { get; set; }

        public int? ActionId { get; set; }

        public int? ActionHistoryId { get; set; }

        public int? ProfileId { get; set; }

        public string ProfileName { get; set; }

        public int? ServerId { get; set; }

        public int? CredentialsId { get; set; }

        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Nullable, unlike CreationTime, so a job can exist without a start time or last
        /// timestamp.
        /// </summary>
        public DateTime? StartTime { get; set; }

        public DateTime? LastTimestamp { get; set; }

        public RemoteJobStatus Status { get; set; }

        public string StatusDescription { get; set; }

        public int? ResultCode { get; set; }

        public string ReferenceId { get; set; }

        public RemoteJobOptions Options { get; set; }

        public List<RemoteJobParameterInfo> Parameters { get; set; }
    }
}
