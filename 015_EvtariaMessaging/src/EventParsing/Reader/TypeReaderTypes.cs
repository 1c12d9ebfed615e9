namespace Evtaria.Messaging.EventParsing.Reader
{
    /// <summary>
    /// Values are single bits so several kinds can be combined; All sets every bit up to 0x200.
    /// </summary>
    public enum TypeReaderTypes
    {
        Simple = 0x1,

        Default = 0x2,

        Specialized = 0x4,

        All = 0x3FF,

        /// <summary>
        /// Every reader group, with a numeric property value read as its typed primitive value
        /// (Integer or Float), as the readers here keep it; the REST API parses with it.
        /// </summary>
        PrimitiveValueForPropertyValueTypeNumeric = All | 0x400
    }
}
