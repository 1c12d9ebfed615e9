/*
 * Workload distribution modes. The values skip 3, so RoundRobin is 4.
 */
namespace Evtaria.Web.UI
{
    public enum WorkloadConditions
    {
        Unknown = 0,
        Failover = 1,
        BestStatus = 2,
        RoundRobin = 4,
    }
}
