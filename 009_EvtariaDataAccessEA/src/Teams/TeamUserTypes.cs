/*
 * Two team user roles with no explicit values, so Member is 0 and Manager is 1.
 */
namespace Evtaria.DataAccess.EA.Teams
{
    public enum TeamUserTypes
    {
        Member,
        Manager
    }
}
