namespace Evtaria.WebService.EAClientAPI.Common
{
    /// <summary>
    /// The ticket commands a client can answer with; each value is the position of its word in
    /// TicketCommandStrings' lists.
    /// </summary>
    public enum Commands
    {
        Accept = 0,
        Decline = 1,
        Close = 2
    }
}
