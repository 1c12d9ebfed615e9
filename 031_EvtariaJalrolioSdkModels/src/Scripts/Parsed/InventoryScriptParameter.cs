using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Scripts.Parsed
{
    /// <summary>
    /// Type and ConfigFlag are raw ints. An absent type reads as 0, which the Type comment lists as
    /// string. DisplayName is read from the key name. ScriptParamterValues keeps that spelling, is
    /// bound to values, and is null when absent.
    /// </summary>
    [JsonObject()]
    public class InventoryScriptParameter
    {
        /// <summary>
        /// Defines type of proper field (could be string: 0 or func: 1 or json: 2)
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }

        /// <summary>
        /// The unique internal name of the property/parameter.
        /// </summary>
        [JsonProperty(PropertyName = "parameterName")]
        public string ParameterName { get; set; }

        /// <summary>
        /// The name of the property/parameter that shall be displayed to the user.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Descriptive text, that is shown to the users as tooltip.
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// The default value of the property.
        /// </summary>
        [JsonProperty(PropertyName = "defaultValue")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Config flag.
        /// </summary>
        [JsonProperty(PropertyName = "flag")]
        public int ConfigFlag { get; set; }

        /// <summary>
        /// The possible values as list of pairs (value & display name).
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public List<InventoryScriptParameterValue> ScriptParamterValues { get; set; }
    }

    /// <summary>
    /// A display Name paired with the internal Value; both stay strings whatever the parameter Type
    /// is.
    /// </summary>
    [JsonObject()]
    public class InventoryScriptParameterValue
    {
        /// <summary>
        /// The display name of the enumeration value.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        ///  The actual value of the enumeration value that should be used internally.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }
}
