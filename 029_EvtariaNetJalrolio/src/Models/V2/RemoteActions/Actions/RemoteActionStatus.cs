/*
 * Remote action states; the values jump from Invalid at 2 to ProviderDisabled at 4.
 */
namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    public enum RemoteActionStatus
    {
        Disabled = 0,
        Enabled = 1,
        Invalid = 2,
        ProviderDisabled = 4,
    }
}
