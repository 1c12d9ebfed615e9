using System;

namespace Evtaria.Models.MaintenanceWindows
{
    /// <summary>
    /// All is the OR of every action, 63; any action added later must be included in it as well.
    /// </summary>
    [Flags()]
    public enum MaintenanceWindowActions
    {
        None        = 0,
        Move        = 1,
        Delete      = 2,
        EditName    = 4,
        EditRecurrence = 8,
        AddItems    = 16,
        RemoveItems = 32,
        All = Move | Delete | EditName | EditRecurrence | AddItems | RemoveItems
    }

    public enum MaintenanceWindowItemType
    {
        None        = 0,
        Policy      = 1,
        Tag  = 2,
    }

    [Flags]
    public enum MaintenanceWindowOptions
    {
        None = 0,
        AllPolicies = 1,                    // MaintenanceWindowOptions.AllPolicies /* 0000 0001 */ the widnow applies to all policies
        /// <summary>
        /// Marks a single changed occurrence of a recurring window; the item itself does not recur.
        /// </summary>
        EditedRecurringItem = 2,            // MaintenanceWindowOptions.EditedRecurringItem /* 0000 0010 */ the window item is an "eddited" window item of a recurring maintenance window. The window item itself is not recurring since it's solitary. The user only edited some properties (like planned start/end or description).
    }

    [Flags]
    public enum MaintenanceWindowPolicyOptions
    {
        None        = 0,
    }

    [Flags]
    public enum MaintenanceWindowTagOptions
    {
        None        = 0,
    }

    /// <summary>
    /// Last follows Fourth; it counts from the end of the month and is not a fifth occurrence.
    /// </summary>
    public enum MonthWeekRelative
    {
        First,
        Second,
        Third,
        Fourth,
        Last
    }

    public enum RecurrenceType
    {
        None,
        Daily,
        Weekly,
        Monthly,
    }

    /// <summary>
    /// Bits run from Sunday (1) to Saturday (64), so Monday | Friday = 34. This order differs from
    /// WeekDays, where Monday is 1.
    /// </summary>
    [Flags]
    public enum RecurrenceWeekDays
    {
        None                = 0,        // For future extensions, apparently None or All are no viable options ...
        Sunday              = 1 << 0,
        Monday              = 1 << 1,
        Tuesday             = 1 << 2,
        Wednesday           = 1 << 3,
        Thursday            = 1 << 4,
        Friday              = 1 << 5,
        Saturday            = 1 << 6,
    }
}
