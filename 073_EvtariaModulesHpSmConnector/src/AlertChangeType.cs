namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// What happened to the alert or the ticket an event is about.
    /// </summary>
    public enum AlertChangeType
    {
        New = 0,
        Modified = 1,
        Closed = 2,
        /// <summary>
        /// The alert replaces an earlier one; sent on as an update, like Closed.
        /// </summary>
        Replace = 3
    }

    /// <summary>
    /// The ticket fields the alert's resolution text is written to when a ticket is closed.
    /// </summary>
    [System.Flags]
    public enum AnnotationFields
    {
        None = 0,
        JournalUpdate = 1,
        ClosureCode = 2,
        Solution = 4
    }

    /// <summary>
    /// The text the ticket tool uses for an enum or one of its values where it differs from the
    /// name.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Enum | System.AttributeTargets.Field)]
    public class CustomMappingAttribute : System.Attribute
    {
        public CustomMappingAttribute(string strMapping)
        {
            Mapping = strMapping;
        }

        public string Mapping { get; private set; }
    }

    /// <summary>
    /// The kinds of object the connector keeps in the HPSMObjects table (its ObjectType column).
    /// </summary>
    public enum UIDatabaseObjectType : byte
    {
        HPSMIncident = 1
    }
}
