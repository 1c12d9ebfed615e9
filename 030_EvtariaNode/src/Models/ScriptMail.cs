/*
 * JSON shapes for an e-mail message. ScriptMail holds recipients, subject and a text or HTML body,
 * and NodeScriptMail wraps it with a flag marking plain mail. Properties serialize under their C#
 * names.
 */
using Newtonsoft.Json;

namespace Evtaria.Node.Models
{
    [JsonObject]
    public class NodeScriptMail
    {
        [JsonProperty]
        public bool IsPlainMail { get; set; }

        [JsonProperty]
        public ScriptMail Mail { get; set; }
    }

    [JsonObject]
    public class ScriptMail
    {
        [JsonProperty]
        public string Cc { get; set; }

        [JsonProperty]
        public string Html { get; set; }

        [JsonProperty]
        public string Subject { get; set; }

        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty]
        public string To { get; set; }
    }
}
