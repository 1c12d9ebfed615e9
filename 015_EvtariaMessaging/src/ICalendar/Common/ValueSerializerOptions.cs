namespace Evtaria.Messaging.ICalendar.Common
{
    // Options for value serializer class.
    public enum ValueSerializerOptions
    {
        /// <summary>
        /// Each option names one step the serializer applies to a value before writing it.
        /// </summary>
        EscapeSeparators, // The value includes this separator and needs to be escape
        QuoteIfNeeded  // Set if we want to check whether if we need to quote the parameter value or not
    }
}
