/*
 * Defines tag kinds numbered from one, so the default value zero matches no kind.
 */
namespace Evtaria.DataAccess.EA.Tags
{
    public enum TagTypes
    {
        RemoteAction = 1,

        Policy = 2,

        SubscriptionFeed = 3,

        Team = 4,
    }
}
