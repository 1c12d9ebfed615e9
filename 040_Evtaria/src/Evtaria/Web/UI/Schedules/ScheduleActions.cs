/*
 * Flags for schedule actions. New 1, Copy 2 and Delete 4 combine bitwise.
 */
using System;

namespace Evtaria.Web.UI.Schedules
{
    [Flags]
    public enum ScheduleActions
    {
        None = 0,
        New = 1,
        Copy = 1 << 1,
        Delete = 1 << 2,        
    }
}
