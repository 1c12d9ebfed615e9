using System.Collections.Generic;

namespace Evtaria.Messaging.EventParsing.Models
{
    /// <summary>
    /// Value types of event parameters. Object and Array parameters carry no value of their own;
    /// their members are in Children.
    /// </summary>
    public enum JsonEventParameterTypes
    {
        String,

        Integer,

        DateTime,

        Object,

        Array
    }

    /// <summary>
    /// One value of an event. Path is the JSON path of its token (as JToken.Path gives it), so a
    /// parameter can be found again from a token selected in the raw JSON.
    /// </summary>
    public class JsonEventParameter
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public JsonEventParameterTypes Type { get; set; }

        /// <summary>
        /// Position among its siblings, in the order read.
        /// </summary>
        public int Order { get; set; }

        public string Path { get; set; }

        public List<JsonEventParameter> Children { get; set; }
    }
}
