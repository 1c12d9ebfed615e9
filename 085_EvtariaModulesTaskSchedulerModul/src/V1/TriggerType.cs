/*
 * Lists trigger kinds as explicit consecutive values from 0 to 7, which are not combinable flags.
 */
namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1
{
    public enum TriggerType
    {
        RunOnce = 0,
        RunDaily = 1,
        RunWeekly = 2,
        RunMonthly = 3,
        RunMonthlyDOW = 4,
        OnIdle = 5,
        OnSystemStart = 6,
        OnLogon = 7
    }
}	//End of namespace.
