using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Scripts
{
    /// <summary>
    /// ConfigMetadata is bound to the key config and stays untyped.
    /// </summary>
    [JsonObject()]
    public class ScriptLocalizationDetail
    {
        /// <summary>
        /// Language is like "en-EN"
        /// </summary>
        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        /// <summary>
        /// Same shape as InventoryScriptInfo.Data, given once per language.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public ScriptDescriptionData Data { get; set; }

        /// <summary>
        /// Config metadata describing the configuration the for in instance of the script.
        /// </summary>
        [JsonProperty(PropertyName = "config")]
        public object ConfigMetadata { get; set; }
    }

    /// <summary>
    /// Shared by the inventory, localization and parsed script models, so a change here alters all
    /// three JSON shapes.
    /// </summary>
    [JsonObject()]
    public class ScriptDescriptionData
    {
        /// <summary>
        /// Script name.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Script short description.
        /// </summary>
        [JsonProperty(PropertyName = "shortDescription")]
        public string ShortDescription { get; set; }

        /// <summary>
        /// Script description.
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Script type.
        /// </summary>
        [JsonProperty(PropertyName = "scriptType")]
        public string ScriptType { get; set; }
    }
}
