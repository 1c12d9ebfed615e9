/*
 * Carries one callout's fields for display and editing, together with page data such as the edit
 * link, access control item, owner, edit right and the grid it is shown in. DisplayName returns
 * Name, and OverviewDisplayName shortens that name through TextSizer to fit the grid. Grid is read
 * each time OverviewDisplayName is read, so whatever grid is assigned at that moment decides the
 * fit.
 */
using Evtaria.Models.Callouts;

namespace Evtaria.Web.UI.Callouts
{
    /// <summary>
    /// Just a .NET property wrapper for out Callout database entity.
    /// </summary>
    public class CalloutView : ViewInfo, ICallout
    {
        public int Id { get; set; }
        public int EventProviderId { get; set; }
        public string Code { get; set; }
        public string NumericCode { get; set; }
        public string Name { get; set; }
        public string MessageText { get; set; }
        public PolicyProcedures? AdhocTeamNotificationProcedure { get; set; }
        public Common.Definitions.EnterpriseAlert.WorkflowActions? AdhocTeamWorkflow { get; set; }
        public Common.Definitions.EnterpriseAlert.WorkflowActions? AdhocUserWorkflow { get; set; }
        
        // legacy
        public int? AdHocUserAckTimeout { get; set; }
        public int? AdHocChannelTimeout { get; set; }
        public string AdhocServiceTo { get; set; }
        
        public CalloutOptions Options { get; set; }
        // other

        public string LastCallout { get; set; }
        public string EditURL { get; set; }
        public int AccessControlItemID { get; set; }
        public int? OwnerID { get; set; }
        public System.Web.UI.WebControls.GridView Grid { get; set; }
        public bool CanEdit { get; set; }

        public string DisplayName
        {
            get { return this.Name; }
        }

        public string OverviewDisplayName
        {
            get
            {
                // TextSizer also hands back text through this out argument, but only its returned
                // string is used as the overview name.
                string buffar;
                return TextSizer.GetTextToFit(this.Grid, 1, this.DisplayName, -25, out buffar);
            }
        }
    }
}
