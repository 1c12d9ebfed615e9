/*
 * One node of the flow library tree, returned one level at a time by ApiClient.GetLibraryItems.
 * That method descends into every item whose IsLeaf is false, using the item's Path.
 */
namespace Evtaria.Modules.HPOOConnector.Models
{
    using Newtonsoft.Json;

    internal class LibraryItem
    {
        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("leaf")]
        public bool IsLeaf { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("runnable")]
        public bool IsRunnable { get; set; }

        /// <summary>
        /// GetLibraryItems does not read Children.
        /// </summary>
        [JsonProperty("children")]
        public LibraryItem[] Children { get; set; }
    }
}
