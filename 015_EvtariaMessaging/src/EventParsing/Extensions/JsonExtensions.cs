using Evtaria.Common.Text;
using Evtaria.Messaging.EventParsing.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Messaging.EventParsing.Extensions
{
    internal static class JsonExtensions
    {
        #region Methods

        internal static bool ExistsToken(this JObject jObject, String path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                return (false);
            }
            return (jObject?.SelectToken(path) != null);
        }
        internal static JToken GetToken(this JObject jObject, String path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                return (null);
            }
            return (jObject?.SelectToken(path));
        }

        internal static JsonEventParameter ToEventParameter(this JToken jToken)
        {
            if (jToken == null)
            {
                return (null);
            }
            // JProperty is checked first and JObject before JContainer, since JObject is also a
            // JContainer and would otherwise lose its own overload; the order of these casts
            // decides which overload runs.
            var jTokenAsJProperty = jToken as JProperty;
            if (jTokenAsJProperty != null)
            {
                return (ToEventParameter(jTokenAsJProperty));
            }

            var jTokenAsJObject = jToken as JObject;
            if (jTokenAsJObject != null)
            {
                return (ToEventParameter(jTokenAsJObject));
            }

            var jTokenAsJContainer = jToken as JContainer;
            if (jTokenAsJContainer != null)
            {
                return (ToEventParameter(jTokenAsJContainer));
            }

            var jTokenAsJValue = jToken as JValue;
            if (jTokenAsJValue != null)
            {
                return (ToEventParameter(jTokenAsJValue));
            }
            return (null);
        }
        internal static JsonEventParameter ToEventParameter(this JProperty jProperty)
        {
            if (jProperty == null)
            {
                return (null);
            }
            try
            {
                // Anything other than a plain JValue (object, array) is treated as having
                // children, so Value stays null and Type is Null for such properties.
                var hasChildrens = jProperty.Value is JValue == false;

                return (new JsonEventParameter
                {
                    Name = jProperty.Name?.ToTitleCase(),
                    Value = hasChildrens == false
                        ? jProperty.ToValueString()
                        : null,
                    Type = hasChildrens == false
                        ? jProperty.ToValueType()
                        : JsonEventParameterTypes.Null,
                    Path = jProperty.Path,
                    Children = hasChildrens == true
                        ? jProperty.Value?.ToEventParameters()?.ToArray()
                        : null,
                });
            }
            catch
            {
                return (null);
            }

        }
        internal static JsonEventParameter ToEventParameter(this JValue jValue)
        {
            if (jValue == null)
            {
                return (null);
            }
            try
            {
                return (new JsonEventParameter
                {
                    Name = jValue.Path.ToPropertyName(),
                    Value = jValue.ToValueString(),
                    Type = jValue.ToValueType(),
                    Path = jValue.Path
                });
            }
            catch
            {
                return (null);
            }

        }
        internal static JsonEventParameter ToEventParameter(this JContainer jContainer)
        {
            if (jContainer == null)
            {
                return (null);
            }
            try
            {
                return (new JsonEventParameter
                {
                    Name = jContainer.Path.ToPropertyName(),
                    Children = jContainer.Children().ToEventParameters()?.ToArray(),
                    Path = jContainer.Path
                });
            }
            catch
            {
                return (null);
            }
        }
        internal static JsonEventParameter ToEventParameter(this JObject jObject)
        {
            if (jObject == null)
            {
                return (null);
            }
            try
            {
                return (new JsonEventParameter
                {
                    Name = jObject.Path.ToPropertyName(),
                    Children = jObject.Children().ToEventParameters()?.ToArray(),
                    Path = jObject.Path
                });
            }
            catch
            {
                return (null);
            }
        }

        /// <summary>
        /// Returns a lazy sequence with null conversions removed; a null input gives null rather
        /// than an empty sequence.
        /// </summary>
        internal static IEnumerable<JsonEventParameter> ToEventParameters(this IEnumerable<JToken> jTokens)
        {
            if (jTokens == null)
            {
                return (null);
            }
            return (jTokens
                .Select(ToEventParameter)?
                .Where(x => x != null));
        }

        /// <summary>
        /// Maps one to one onto the matching enum member; any JTokenType not listed falls back to
        /// Undefined.
        /// </summary>
        internal static JsonEventParameterTypes ToEventParameterType(this JTokenType tokenType)
        {
            switch (tokenType)
            {
                case JTokenType.Array:
                    {
                        return (JsonEventParameterTypes.Array);
                    }
                case JTokenType.Boolean:
                    {
                        return (JsonEventParameterTypes.Boolean);
                    }
                case JTokenType.Bytes:
                    {
                        return (JsonEventParameterTypes.Bytes);
                    }
                case JTokenType.Comment:
                    {
                        return (JsonEventParameterTypes.Comment);
                    }
                case JTokenType.Constructor:
                    {
                        return (JsonEventParameterTypes.Constructor);
                    }
                case JTokenType.Date:
                    {
                        return (JsonEventParameterTypes.Date);
                    }
                case JTokenType.Float:
                    {
                        return (JsonEventParameterTypes.Float);
                    }
                case JTokenType.Guid:
                    {
                        return (JsonEventParameterTypes.Guid);
                    }
                case JTokenType.Integer:
                    {
                        return (JsonEventParameterTypes.Integer);
                    }
                case JTokenType.None:
                    {
                        return (JsonEventParameterTypes.None);
                    }
                case JTokenType.Null:
                    {
                        return (JsonEventParameterTypes.Null);
                    }
                case JTokenType.Object:
                    {
                        return (JsonEventParameterTypes.Object);
                    }
                case JTokenType.Property:
                    {
                        return (JsonEventParameterTypes.Property);
                    }
                case JTokenType.Raw:
                    {
                        return (JsonEventParameterTypes.Raw);
                    }
                case JTokenType.String:
                    {
                        return (JsonEventParameterTypes.String);
                    }
                case JTokenType.TimeSpan:
                    {
                        return (JsonEventParameterTypes.TimeSpan);
                    }
                case JTokenType.Uri:
                    {
                        return (JsonEventParameterTypes.Uri);
                    }
                default:
                    {
                        return (JsonEventParameterTypes.Undefined);
                    }
            }
        }
        /// <summary>
        /// Returns null for a null or blank path, e.g. the root token, whose Path is empty.
        /// </summary>
        internal static String ToPropertyName(this String path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                return (null);
            }
            // RemoveEmptyEntries skips doubled or trailing dots, so "a..b." yields "b".
            var parts = path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts == null)
            {
                return (null);
            }
            return (parts.Last()?.Trim());
        }
        /// <summary>
        /// Values and properties delegate to their own overloads; other tokens without values give
        /// null.
        /// </summary>
        internal static String ToValueString(this JToken jToken)
        {
            if (jToken == null)
            {
                return (null);
            }
            if (jToken is JValue)
            {
                return (ToValueString(jToken as JValue));
            }
            if (jToken is JProperty)
            {
                return (ToValueString(jToken as JProperty));
            }
            if (jToken.HasValues == false)
            {
                return (null);
            }
            // Child values are joined with "|", e.g. an array [1,2] becomes "1|2".
            return (String.Join("|", jToken.Values<String>()));
        }
        internal static String ToValueString(this JValue jValue)
        {
            if (jValue == null)
            {
                return (null);
            }
            // A JSON null has a null Value, so this returns null, not an empty string.
            return (jValue.Value?.ToString()?.Trim());
        }
        internal static String ToValueString(this JProperty jProperty)
        {
            if (jProperty.Value is JValue)
            {
                return (ToValueString(jProperty.Value as JValue));
            }
            // Non-value property contents fall back to the token's JSON text, trimmed.
            return (jProperty?.Value?.ToString()?.Trim());
        }
        internal static JsonEventParameterTypes ToValueType(this JValue jValue)
        {
            // A null JValue maps to Null rather than throwing.
            return (jValue?.Type.ToEventParameterType() ?? JsonEventParameterTypes.Null);
        }
        internal static JsonEventParameterTypes ToValueType(this JProperty jProperty)
        {
            if (jProperty.Value is JValue)
            {
                return (ToValueType(jProperty.Value as JValue));
            }
            // For a non-value property this reports the property token's own type, which maps to
            // Property.
            return (jProperty?.Type.ToEventParameterType() ?? JsonEventParameterTypes.Null);
        }

        #endregion
    }
}
