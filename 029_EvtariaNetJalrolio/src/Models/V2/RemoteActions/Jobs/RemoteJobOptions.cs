/*
 * Options for remote jobs; the only member is None, zero.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    public enum RemoteJobOptions
    {
        None = 0
    }
}
