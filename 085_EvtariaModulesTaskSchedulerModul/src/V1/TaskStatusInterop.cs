namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1
{
    /// <summary>
    /// Numeric status codes reported by the V1 scheduler; they must keep these exact values.
    /// </summary>
    public enum TaskStatusInterop : int
    {
        Ready = 267008,
        Running = 267009,
        NotScheduled = 267013
    }   //End of enum TaskStatusInterop.
}   //End of namespace.
