/*
 * Represents a calendar address whose value is a "MAILTO:" URI and whose common name is kept in
 * the CN name parameter.
 */
using System;

namespace Evtaria.Messaging.ICalendar.Properties
{
    public class PropertyCalAddress : ICalendar.Common.Property
    {
        public PropertyCalAddress() : this(null, null)
        {
        }

        public PropertyCalAddress(string strCN, string strMailTo)
        {
            CN = strCN;
            MailTo = strMailTo;
        }

        public string CN
        {
            get
            {
                return NameParameters.GetValue("CN");
            }
            set
            {
                NameParameters.SetValue("CN", value);
            }
        }

        public string MailTo
        {
            get
            {
                // Only values that start with MAILTO, in any letter case, yield an address, with
                // the seven-character prefix dropped; any other value reads as null.
                return (Value != null) && Value.StartsWith("MAILTO:", StringComparison.CurrentCultureIgnoreCase)
                    ? Value.Substring(7)
                    : null;
            }
            set
            {
                // A null address still writes "MAILTO:" on its own, because concatenating null
                // adds nothing, and that reads back as an empty string.
                Value = "MAILTO:" + value;
            }
        }
    }
}
