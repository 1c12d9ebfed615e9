/*
 * Status record of a kernel instance, whose IsLocalInstance tells whether HostName names the
 * current machine.
 */
using System;
using Evtaria.Kernel;
using Evtaria.Xml.Commands.ModuleSettings;

namespace Evtaria.Models.SystemStatus
{
    public class KernelInstanceInfo
    {
        public int Id { get; set; }
        public string HostName { get; set; }
        public DateTime? LastAliveTimestamp { get; set; }
        public InstanceStatuses Status { get; set; }
        public string StatusText { get; set; }
        public KernelOptions Options { get; set; }
        public string PublicKey { get; set; }

        public bool IsLocalInstance
        {
            get
            {
                // Ordinal, case-insensitive, so "node1" matches "NODE1"; a null HostName gives
                // false.
                return Environment.MachineName.Equals(HostName, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
