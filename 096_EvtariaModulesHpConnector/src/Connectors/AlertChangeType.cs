/*
 * Lists alert change kinds with fixed numeric values 0 through 5.
 */
namespace Evtaria.Modules.HpConnector.Connectors
{
    public enum AlertChangeType
    {
        New = 0,
        Modified = 1,
        Closed = 2,
        Reopened = 3,
        PendingDelete = 4,
        NoChange = 5
    }
}
