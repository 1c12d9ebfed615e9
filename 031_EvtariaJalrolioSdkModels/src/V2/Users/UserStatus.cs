/*
 * User states; the default 0 is None, and Deleted is 1.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Users
{
    public enum UserStatus
    {
        None        = 0,
        Deleted     = 1,
        Invited     = 2,
        Active      = 3
    }
}
