/*
 * Task kinds: Unknown = 0, then Task through Recovery as 1 to 4.
 */
namespace Evtaria.Models.RemoteActions.Scom
{
    public enum RemoteScomTaskType
    {
        Unknown = 0,
        Task,
        ConsoleTask,
        Diagnostic,
        Recovery
    }
}
