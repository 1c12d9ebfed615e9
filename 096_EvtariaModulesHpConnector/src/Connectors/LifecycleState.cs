/*
 * Lists lifecycle states with fixed values: Open 0, WorkInProgress 1, Closed 2.
 */
namespace Evtaria.Modules.HpConnector.Connectors
{
    public enum LifecycleState
    {
        Open = 0,
        WorkInProgress = 1,
        Closed = 2
    }
}
