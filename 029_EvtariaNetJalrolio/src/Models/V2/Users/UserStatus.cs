namespace Evtaria.Net.Jalrolio.Models.V2.Users
{
    /// <summary>
    /// None is 0, so an unset status is neither deleted nor active.
    /// </summary>
    public enum UserStatus
    {
        None = 0,
        /// <summary>
        /// User is no longer valid in JALROLIO
        /// </summary>
        Deleted = 1,
        /// <summary>
        /// User is invited but not logged in yet
        /// </summary>
        Invited = 2,
        /// <summary>
        /// User is valid
        /// </summary>
        Active = 3,
    }
}
