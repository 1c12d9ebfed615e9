/*
 * No member is 0, so default(AlertResponseModes) matches no name.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertResponseModes
    {
        SingleAcknowledge               = 2,
        MultiAcknowledge                = 4
    }
}
