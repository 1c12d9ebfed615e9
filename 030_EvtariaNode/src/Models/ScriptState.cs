/*
 * Saved script state passed in the context: keyed items that hold any JSON value, plus the
 * JavaScript source of the save-state callback the script can call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtaria.Node.Models
{
    [JsonObject]
    public class ScriptState
    {
        [JsonProperty]
        public string CallbackSaveState { get; set; }

        [JsonProperty]
        public ScriptStateItem[] Items { get; set; }
    }

    [JsonObject]
    public class ScriptStateItem
    {
        [JsonProperty]
        public JToken Data { get; set; }

        [JsonProperty]
        public string Key { get; set; }
    }
}
