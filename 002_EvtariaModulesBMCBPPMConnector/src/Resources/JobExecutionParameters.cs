/*
 * Parameter IDs and names used when building the create-incident action definition in JobExecutor.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Resources
{
    public class JobExecutionParameters
    {
        public const string Description = "Description*";
        public const string SupportGroup = "Support Group*";
        public const string Service_Type = "Service Type*";
        public const string Urgency = "Urgency*";
        public const string Impact = "Impact*";
        public const string AssigneesFirstName = "Assignee First Name";
        public const string AssigneeLastName = "Assignee Last Name";
    }
}
