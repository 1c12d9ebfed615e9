/*
 * Option bit sets for on-call plans, shifts, rotations, reminders and related records, plus shift
 * type, layer and contact address codes. Most option enums keep None = 0 as the empty set and add
 * single-bit members.
 */
using System;

namespace Evtaria.Models.OnCall
{
    [Flags]
    public enum OnCallDutyReminderOptions
    {
        /// <summary>
        /// StandIns | Holidays | ExceptionsDays = 7 sets all three reminder kinds.
        /// </summary>
        None            = 0,
        StandIns        = 1,
        Holidays        = 2,
        ExceptionsDays  = 4,
    }

    [Flags]
    public enum OnCallPlanExceptionDayOptions
    {
        None        = 0,
    }

    [Flags]
    public enum OnCallPlanHolidayOptions
    {
        None        = 0,
    }

    [Flags]
    public enum OnCallPlanOptions
    {
        None = 0,
        AlldayOnCall = 1,
        EscalateManagers = 2,
        MembersCanPlanStandIns = 4,
        ReadonlyPastShifts = 8,
    }

    [Flags]
    public enum OnCallPlanerOptions
    {
        None                    = 0,
        Autosnap                = 1,
        SnapBackupToPrimary     = 2,
    }

    [Flags]
    public enum OnCallRotationOptions
    {
        None            = 0,
        BackupEnabled   = 1,
    }

    public enum OnCallRotationUserOptions
    {
        None = 0,
    }

    [Flags]
    public enum OnCallShiftOptions
    {
        None            = 0,
        AbsoluteTimes   = 1,
        StandIn         = 2,
    }

    /// <summary>
    /// There is no zero member: All = 3 is Shift | Rotation, and an unset value (0) names neither.
    /// </summary>
    [Flags]
    public enum OnCallShiftTypes
    {
        Shift           = 1,
        Rotation        = 2,
        All             = 3,
    }

    /// <summary>
    /// StandIn is 0 despite being listed last, so it is the default layer; Primary and Backup are 1
    /// and 2.
    /// </summary>
    public enum OnCallShiftLayers
    {
        Primary         = 1,
        Backup          = 2,
        StandIn         = 0,
    }
    

    [Flags]
    public enum OnCallTeamOptions
    {
        None            = 0,
    }

    [Flags]
    public enum OnCallTimeOptions
    {
        None            = 0,
    }

    [Flags]
    public enum OnCallUserOptions
    {
        None            = 0,
    }

    public enum OnCallContactAddressTypes
    {
        None = 0,
        OnCallAddress,
    } // enum
} // namespace
