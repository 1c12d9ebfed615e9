/*
 * Destination parameter kinds, implicitly numbered from Unknown 0 to CloudTeam 6.
 */
namespace Evtaria.Web.UI
{
    public enum DestinationParamTypes
    {
        Unknown,
        User,
        Team,
        CustomAddress,
        Feed,
        Schedule,
        CloudTeam,
    }
}
