/*
 * Flags for policy composition. Each member is its own bit, from 1 up to 0x10 (16), so they
 * combine freely.
 */
using System;

namespace Evtaria.Web.UI
{
    [Flags]
    public enum PolicyCompositionOptions
    {
        None = 0,
        AddPolicyMatchesParams = 1,
        Default = 2,
        OnEventOccurrence = 4,
        OnTriggerAfter = 8,
        TriggerAfter = 0x10,
    }
}
