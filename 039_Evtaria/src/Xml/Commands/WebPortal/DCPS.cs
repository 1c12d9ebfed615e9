namespace Evtaria.Xml.Commands.WebPortal
{
    /// <summary>
    /// Command names.
    /// </summary>
    public class CommandNames
    {
        /// <summary>
        /// Event parameter value has been updated.
        /// </summary>
        public const string EA_EVENT_PARAMETER_VALUE_UPDATED = "EAEventParameterValueUpdated";
        /// <summary>
        /// Event source have been updated.
        /// </summary>
        public const string EA_EVENT_SOURCE_UPDATED = "EAEventSourceUpdated";
    }
    /// <summary>
    /// ParamNames
    /// </summary>
    public class ParamNames
    {
        
    }
}
