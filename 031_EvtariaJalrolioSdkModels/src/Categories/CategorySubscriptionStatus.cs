namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    /// <summary>
    /// Subscribed is 0, so a value left unset means subscribed.
    /// </summary>
    public enum CategorySubscriptionStatus
    {
        Subscribed                      = 0,
        Muted                           = 1,
        Hidden                          = 2
    }
}
