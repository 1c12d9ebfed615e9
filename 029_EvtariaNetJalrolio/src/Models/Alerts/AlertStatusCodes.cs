/*
 * Bit flags for alert status, each member a single power of two, so codes combine: Acknowledged |
 * Escalated is 0x82.
 */
using System;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    [System.Flags]
    public enum AlertStatusCodes
    {
        None = 0x00,
        Open = 0x01,
        Acknowledged = 0x02,
        Closed = 0x04,
        NoReply = 0x08,
        Failed = 0x10,
        Error = 0x20,
        Assigned = 0x40,
        Escalated = 0x80,
        Suppressed = 0x100,
      
    }
}
