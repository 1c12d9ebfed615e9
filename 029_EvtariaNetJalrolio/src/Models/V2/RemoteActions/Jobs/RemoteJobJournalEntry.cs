namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    #region Using Directives

    using Newtonsoft.Json;

    #endregion

    [JsonObject]
    public class RemoteJobJournalEntry
    {
    }
}
