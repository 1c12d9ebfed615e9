namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Definitions
{
    #region Using Directives

    using Newtonsoft.Json;

    #endregion

    [JsonObject]
    public class RemoteActionDefinitionDetails
    {
    }
}
