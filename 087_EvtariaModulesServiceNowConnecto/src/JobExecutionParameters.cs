/*
 * Holds the parameter keys of the create-incident action as constants. Each string is the name and
 * reference ID of a parameter definition, and it is also the key that a job's parameter values are
 * looked up by. Renaming a constant stops it matching values that carry the old key.
 */
namespace Evtaria.Modules.ServiceNowConnector
{
    public class JobExecutionParameters
    {
        public const string ShortDescription = "Short Description";
        public const string Description = "Description";
        public const string Impact = "Impact";
        public const string Urgency = "Urgency";
        public const string AssignedTo = "Assigned To";
        public const string AssignmentGroup = "Assignment Group";
        public const string ConfigurationItem = "Configuration Item";
        public const string Subcategory = "Subcategory";
        public const string Category = "Category";
        public const string State = "State";
        public const string ContactType = "Contact Type";
        public const string Location = "Location";
        public const string OpenedBy = "Opened By";
        public const string Caller = "Caller";
        public const string AdditionalComments = "Additional Comments";
        public const string WorkNotes = "Work Notes";
    }
}
