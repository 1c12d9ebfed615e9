/*
 * Bit flags for alert status, nine single bits from 0x01 to 0x100; a combined value is their sum,
 * e.g. Open | Assigned is 0x41.
 */
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    [Flags]
    public enum AlertStatusCodes
    {
        None = 0X00,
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
