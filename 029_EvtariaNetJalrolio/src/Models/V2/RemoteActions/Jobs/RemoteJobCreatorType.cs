/*
 * Who created a remote job; None is the zero default.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    public enum RemoteJobCreatorType
    {
        None = 0,
        User = 1,
        ApiKey = 2,
        System = 3
    }
}
