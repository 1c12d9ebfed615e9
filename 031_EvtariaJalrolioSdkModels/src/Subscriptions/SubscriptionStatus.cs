/*
 * Subscription status: the default 0 is None, and AdoptionPending is the only other named value.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    public enum SubscriptionStatus
    {
        None                    = 0,
        AdoptionPending         = 1
    }
}
