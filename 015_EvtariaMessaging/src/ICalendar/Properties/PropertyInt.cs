/*
 * Stores a nullable integer as text, formatted with Format when one is set; on reading, text that
 * int.TryParse rejects gives null.
 */
namespace Evtaria.Messaging.ICalendar.Properties
{
    public class PropertyInt : ICalendar.Common.Property
    {
        public PropertyInt() : this(null, null)
        {
        }

        public PropertyInt(int? nValue) : this(nValue, null)
        {
        }

        public PropertyInt(int? nValue, string strFormat)
        {
            // Format must be set before IntValue, because the setter formats with it.
            Format = strFormat;
            IntValue = nValue;
        }

        public string Format { get; set; }

        public int? IntValue
        {
            get
            {
                int nRet;
                // int.TryParse accepts a leading sign, so an offset written as "+0530" reads back
                // as 530.
                return (Value != null) && int.TryParse(Value, out nRet)
                    ? nRet
                    : (int?) null;
            }
            set
            {
                if (value.HasValue)
                {
                    Value = string.IsNullOrEmpty(Format) ? value.Value.ToString() : value.Value.ToString(Format);
                }
                else
                {
                    Value = null;
                }
            }
        }
    }
}
