namespace Evtaria.Net.Jalrolio.Duties.V2
{
    /// <summary>
    /// Primary is 1 and Manager is 100, so a stored or serialized value must keep these numbers
    /// rather than the declaration order.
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
