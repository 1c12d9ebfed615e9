using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Evtaria.Messaging.EventParsing.Extensions
{
    /// <summary>
    /// Reading of tokens and parameters from the JSON of an event.
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// True when the dotted path ("context.resourceGroupName") names a token of the object.
        /// </summary>
        public static bool ExistsToken(this JObject jObject, string path)
        {
            return jObject.GetToken(path) != null;
        }

        /// <summary>
        /// The token at the dotted path, or null when there is none.
        /// </summary>
        public static JToken GetToken(this JObject jObject, string path)
        {
            if (jObject == null || string.IsNullOrEmpty(path))
                return null;

            return jObject.SelectToken(path, false);
        }

        /// <summary>
        /// The text of a plain value (a string without quotes, numbers and dates in invariant
        /// form); an object or array gives its JSON.
        /// </summary>
        public static string ToValueString(this JToken token)
        {
            if (token == null)
                return null;

            if (token is JValue jValue)
                return jValue.Value == null ? null : Convert.ToString(jValue.Value, CultureInfo.InvariantCulture);

            return token.ToString();
        }

        /// <summary>
        /// One parameter per property of the object, in document order; nested objects and arrays
        /// give parameters with children.
        /// </summary>
        public static IEnumerable<JsonEventParameter> ToEventParameters(this JObject jObject)
        {
            var parameters = new List<JsonEventParameter>();
            if (jObject == null)
                return parameters;

            int order = 0;
            foreach (var property in jObject.Properties())
            {
                parameters.Add(ToEventParameter(property.Name, property.Value, order++));
            }
            return parameters;
        }

        private static JsonEventParameter ToEventParameter(string name, JToken token, int order)
        {
            var parameter = new JsonEventParameter() { Name = name, Path = token.Path, Order = order };

            switch (token.Type)
            {
                case JTokenType.Object:
                    parameter.Type = JsonEventParameterTypes.Object;
                    parameter.Children = new List<JsonEventParameter>(((JObject)token).ToEventParameters());
                    break;

                case JTokenType.Array:
                    parameter.Type = JsonEventParameterTypes.Array;
                    parameter.Children = new List<JsonEventParameter>();
                    int index = 0;
                    foreach (var item in token.Children())
                    {
                        parameter.Children.Add(ToEventParameter($"{name}[{index}]", item, index));
                        index++;
                    }
                    break;

                case JTokenType.Integer:
                    parameter.Type = JsonEventParameterTypes.Integer;
                    parameter.Value = token.ToValueString();
                    break;

                case JTokenType.Date:
                    parameter.Type = JsonEventParameterTypes.DateTime;
                    parameter.Value = ((DateTime)token).ToString("o", CultureInfo.InvariantCulture);
                    break;

                default:
                    parameter.Type = JsonEventParameterTypes.String;
                    parameter.Value = token.ToValueString();
                    break;
            }
            return parameter;
        }
    }
}
