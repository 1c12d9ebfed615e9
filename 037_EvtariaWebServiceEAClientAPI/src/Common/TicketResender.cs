namespace Evtaria.WebService.EAClientAPI.Common
{
    /// <summary>
    /// How an alert reaches the user who asks for it, as the ticket lists for the API give it in
    /// their TEAM column: addressed to the user, to a team of the user, or to a team the user
    /// manages (which counts as both).
    /// </summary>
    public class TicketResender
    {
        public enum TEAMCODE
        {
            PROFILE = 1,
            TEAM = 2,
            MANAGER = 3
        }
    }
}
