/*
 * Holds one or more text values handed straight to SetValues; the parameterless form passes a null
 * array rather than an empty one.
 */
namespace Evtaria.Messaging.ICalendar.Properties
{
    public class PropertyText : ICalendar.Common.Property
    {
        public PropertyText() : this(null)
        {
        }

        public PropertyText(params string[] aValues)
        {
            SetValues(aValues);
        }
    }
}
