namespace Evtaria.Common.PlaceHolders
{
    /// <summary>
    /// None is the implicit zero, so an uninitialized option leaves the strings unchanged.
    /// </summary>
    public enum ReplacementStringEncodingOptions
    {
        /// <summary>Does not convert the replacement strings</summary>
        None,

        /// <summary>Converts the replacement strings so that they can safely be placed inside an XML-document</summary>
        Xml,

        /// <summary>Converts the replacement strings so that they can safely be placed inside an SQL-string</summary>
        Sql
    }
}
