using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Evtaria.Messaging.EventParsing.Models
{
    /// <summary>
    /// An event read from JSON, XML or plain text: its title, text, severity and category, and the
    /// values it carried as parameters. RawJson is the JSON it was read from, or null for text.
    /// </summary>
    public class JsonEvent
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public Severities Severity { get; set; }

        public string Category { get; set; }

        public List<JsonEventParameter> Parameters { get; set; }

        public JToken RawJson { get; set; }
    }
}
