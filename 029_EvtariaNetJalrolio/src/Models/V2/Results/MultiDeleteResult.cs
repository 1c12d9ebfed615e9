#region Using Directives
using Newtonsoft.Json;
#endregion

namespace Evtaria.Net.Jalrolio.Models.V2.Results
{
    /// <summary>
    /// This is built through its constructor, whose parameter name matches the "deleted" key.
    /// </summary>
    [JsonObject]
    public class MultiDeleteResult
    {
        #region Properties

        /// <summary>
        /// Gets or sets the count of deleted entries.
        /// </summary>
        [JsonProperty("deleted")]
        public int Deleted { get; set; }

        #endregion

        #region .Ctor

        public MultiDeleteResult(int deleted)
        {
            Deleted = deleted;
        }
        #endregion
    }
}
