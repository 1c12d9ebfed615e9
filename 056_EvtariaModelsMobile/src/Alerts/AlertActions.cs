/*
 * Flags that combine into one allowed-actions value, one bit each, so AckDecline | Close | Reply
 * is 0x103.
 */
using System;

namespace Evtaria.Models.Mobile.Alerts
{
    [Flags]
    public enum AlertActions
    {
        None = 0x0,
        AckDecline = 0x1,
        Close = 0x2,
        Cancel = 0x4,        
        MoveToClosed = 0x8,      
        Reassign = 0x10,        
        ChangeSeverity = 0x20,
        Escalate = 0x40,
        SetAsRead = 0x80,
        Reply = 0x100,
        Forward = 0x200
    }
}
