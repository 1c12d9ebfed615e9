/*
 * Holds a named string value with an optional type tag and attributes, and converts the text on
 * demand. Every typed reader returns null for a null or empty Value or a failed parse rather than
 * throwing, so callers must check HasValue.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Xml
{
    public class XmlEventParameter
    {
        public string Name { get; set; }
        public Dictionary<string, string> Attributes { get; set; }
        public string Value { get; set; }
        public XmlEventParameterTypes Type { get; set; }

        public string[] GetValueAsArray(string strSeparator)
        {
            if (string.IsNullOrEmpty(Value))
                return null;

            // Empty pieces are dropped, so "a;;b" split on ";" gives two items, and an empty Value
            // gives null, not an empty array.
            return Value.Split(new string[] { strSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }

        public DateTime? GetDateTimeValue()
        {
            if (string.IsNullOrEmpty(Value))
                return null;

            // Parses with the current culture and then labels the result Utc without shifting the
            // clock value, so the text is read as if it were already UTC.
            if (DateTime.TryParse(Value, out DateTime dtValue))
                return DateTime.SpecifyKind(dtValue, DateTimeKind.Utc);

            return null;
        }

        public TEnum? GetEnumValue<TEnum>() where TEnum : struct
        {
            if (string.IsNullOrEmpty(Value))
                return null;

            try
            {
                // Case-insensitive and accepts either a member name or a numeric string; a number
                // that TEnum does not define still parses to that raw value.
                return (TEnum)Enum.Parse(typeof(TEnum), Value, true);
            }
            catch
            {
                return null;
            }
        }

        public bool? GetBooleanValue()
        {
            if (string.IsNullOrEmpty(Value))
                return null;

            // Accepts only true or false in any letter case, so "1" or "yes" gives null.
            if (bool.TryParse(Value, out bool bValue))
                return bValue;

            return null;
        }

        public int? GetIntValue()
        {
            if (string.IsNullOrEmpty(Value))
                return null;

            if (int.TryParse(Value, out int nValue))
                return nValue;

            return null;
        }

        public long? GetLongValue()
        {
            if (string.IsNullOrEmpty(Value))
                return null;

            if (long.TryParse(Value, out long nValue))
                return nValue;

            return null;
        }

        public decimal? GetDecimalValue()
        {
            if (string.IsNullOrEmpty(Value))
                return null;

            if (decimal.TryParse(Value, out decimal nValue))
                return nValue;

            return null;
        }

        public override string ToString()
        {
            // The type is left out when Undefined, giving "Count: 5" instead of "Count: 5 (Type:
            // DateTime)".
            if (Type == XmlEventParameterTypes.Undefined)
                return Name + ": " + Value;
            else
                return string.Format("{0}: {1} (Type: {2})", Name, Value, Type);
        }
    }
}
