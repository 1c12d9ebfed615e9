namespace Evtaria.Net.Jalrolio.Models.V2.Users
{
    /// <summary>
    /// This duplicates Duties.V2.DutyModes value for value, with Manager at 100; the two must stay
    /// in step.
    /// </summary>
    public enum DutyModes
    {
        None = 0,
        /// <summary>
        /// User is on primary duty and receives each expected message for that team
        /// </summary>
        Primary = 1,
        /// <summary>
        /// User is on secondary duty to the team and receives each expected message for that team
        /// </summary>
        Manager = 100,
    }
}
