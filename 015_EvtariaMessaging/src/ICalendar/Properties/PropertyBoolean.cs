/*
 * Stores a nullable boolean as the property's text, writing "TRUE" or "FALSE". Reading uses
 * bool.TryParse, which ignores case, so "true" and "False" both read back, while absent or other
 * text reads as null.
 */
using System;

namespace Evtaria.Messaging.ICalendar.Properties
{
    public class PropertyBoolean : ICalendar.Common.Property
    {
        public PropertyBoolean() : this(null)
        {
        }

        public PropertyBoolean(bool? bValue)
        {
            BoolValue = bValue;
        }

        public bool? BoolValue
        {
            get
            {
                bool bRet;
                return (Value != null && bool.TryParse(Value, out bRet))
                    ? bRet
                    : (bool?) null;
            }
            set
            {
                Value = value.HasValue
                           ? value.Value.ToString().ToUpper()
                           : null;
            }
        }
    }
}
