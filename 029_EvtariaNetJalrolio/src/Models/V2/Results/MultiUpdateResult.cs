#region Using Directives
using Newtonsoft.Json;
#endregion

namespace Evtaria.Net.Jalrolio.Models.V2.Results
{
    /// <summary>
    /// This is built through its constructor, whose parameter name matches the "updated" key.
    /// </summary>
    [JsonObject]
    public class MultiUpdateResult
    {
        #region Properties

        /// <summary>
        /// Gets or sets the count of updated entries.
        /// </summary>
        [JsonProperty("updated")]
        public int Updated { get; set; }

        #endregion

        #region .Ctor

        public MultiUpdateResult(int updated)
        {
            Updated = updated;
        }
        #endregion
    }
}
