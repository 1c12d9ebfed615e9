/*
 * Bit flags describing an alert, one power of two each up to 0x40, so HasAttachments |
 * HasAnnotations is 0x03.
 */
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
    [Flags]
    public enum AlertFlags
    {
        None = 0X00,
        HasAttachments = 0x01,
        HasAnnotations = 0x02,
        IsBreached = 0x04,
        HasLocationInfo = 0x08,
        EscalatedToTeam = 0x10,
        EscalatedToManager = 0x20,
        CreatedByEscalation = 0x40,
    }
}
