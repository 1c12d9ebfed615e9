namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    #region Using Directives

    using Newtonsoft.Json;

    #endregion

    [JsonObject]
    public class RemoteActionCreateOrUpdateDetails
    {
    }
}
