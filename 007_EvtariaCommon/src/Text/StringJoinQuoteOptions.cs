namespace Evtaria.Common.Text
{
    /// <summary>
    /// QuoteItemIfNeeded is the implicit zero and so the default value.
    /// </summary>
    public enum StringJoinQuoteOptions
    {
        /// <summary>Only quotes list items who contain special characters (null, " " to each item)</summary>
        QuoteItemIfNeeded,

        /// <summary> Places quotes around the whole string (" to the beginning AND the end of each item)</summary>
        QuoteAllItems
    };
}
