/*
 * Subscription change state held in a byte: Unchanged 0, Added 1, Removed 2.
 */
namespace Evtaria.Web.UI.Reports
{
    public enum SubscriptionStatus : byte
    {
        Unchanged = 0,
        Added = 1,
        Removed = 2
    }
}
