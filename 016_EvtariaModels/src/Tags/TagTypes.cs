/*
 * Kinds of taggable item, numbered from 1, so the default value 0 names no member.
 */
namespace Evtaria.Models.Tags
{
    public enum TagTypes
    {
        RemoteAction = 1,
        Policy = 2,
        SubscriptionFeed = 3,
        Team = 4
    }
}
