/*
 * Extends IJobExecutor with a parallel-job limit and running count, and defines executor status
 * codes.
 */
namespace Evtaria.Modules.EA.RemoteActions
{
    public interface IJobExecutorAsynch : IJobExecutor
    {
        int MaxParallelJobs { get; }
        int RunningJobs { get;}
    }

    public enum JobExecutorStatus
    {
        /// <summary>
        /// Each status has an explicit numeric value.
        /// </summary>
        OK = 0,
        Inactive = 1,
        DBError = 2,
        UnknownError = 3
    };
}
