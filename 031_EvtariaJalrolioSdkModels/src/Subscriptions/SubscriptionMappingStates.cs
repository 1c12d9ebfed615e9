/*
 * Mapping states stored as short; None is 0, the default.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    public enum SubscriptionMappingStates : short
    {
        None        = 0,
        Active      = 1,
        Closed      = 2
    }
}
