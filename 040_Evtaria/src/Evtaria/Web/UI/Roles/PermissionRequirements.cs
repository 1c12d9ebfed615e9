using Evtaria.Models.AccessControl;

namespace Evtaria.Web.UI.Roles
{
    /// <summary>
    /// The permissions each portal action needs. A requirement is met by a grant of its type at
    /// any positive scope; a list is checked with AND unless the caller passes
    /// RequirementOperation.Or.
    /// </summary>
    public static class PermissionRequirements
    {
        private static PermissionRequirement[] Of(params PermissionTypes[] types)
        {
            var requirements = new PermissionRequirement[types.Length];
            for (int i = 0; i < types.Length; i++)
                requirements[i] = new PermissionRequirement(types[i], RoleManager.ANY_POSITIVE_SCOPE);
            return requirements;
        }

        public static readonly PermissionRequirement[] CreatePolicy = Of(PermissionTypes.CreatePolicy);
        public static readonly PermissionRequirement[] ViewPolicy = Of(PermissionTypes.ViewPolicy);
        public static readonly PermissionRequirement[] EditPolicy = Of(PermissionTypes.EditPolicy);

        public static readonly PermissionRequirement[] ViewAlert = Of(PermissionTypes.ViewAlert);
        // the insights page: one requirement, the right to see alert content statistics
        public static readonly PermissionRequirement ViewAlertContent = new PermissionRequirement(PermissionTypes.ViewInsights, RoleManager.ANY_POSITIVE_SCOPE);
        public static readonly PermissionRequirement[] ModifyAlert = Of(PermissionTypes.ModifyAlert);
        public static readonly PermissionRequirement[] MoveAlertToClosed = Of(PermissionTypes.ViewAlert, PermissionTypes.MoveOverdueAlertToClosed);
        public static readonly PermissionRequirement[] CancelAlert = Of(PermissionTypes.ViewAlert, PermissionTypes.CancelAlert);
        public static readonly PermissionRequirement[] ForwardAlert = Of(PermissionTypes.ForwardAlert);
        public static readonly PermissionRequirement[] ChangeAlertSeverity = Of(PermissionTypes.ChangeAlertSeverity);

        public static readonly PermissionRequirement[] RaiseAlerts = Of(PermissionTypes.RaiseAlert);
        public static readonly PermissionRequirement[] SendMessage = Of(PermissionTypes.SendMessage);
        public static readonly PermissionRequirement[] AccessMessenger = Of(PermissionTypes.RaiseAlert, PermissionTypes.SendMessage);

        public static readonly PermissionRequirement[] ViewCalloutJournal = Of(PermissionTypes.ViewCalloutHistory);
        public static readonly PermissionRequirement[] MakeCallout = Of(PermissionTypes.MakeCallout);
        public static readonly PermissionRequirement[] ViewCallout = Of(PermissionTypes.ViewCallout);
        public static readonly PermissionRequirement[] EditCallout = Of(PermissionTypes.EditCallout);
        public static readonly PermissionRequirement[] CreateCallout = Of(PermissionTypes.CreateCallout);

        public static readonly PermissionRequirement[] ImportAD = Of(PermissionTypes.ImportAD);
        public static readonly PermissionRequirement[] EditADMappings = Of(PermissionTypes.EditADMappings);
        public static readonly PermissionRequirement[] ImportADOrEditADMappings = Of(PermissionTypes.ImportAD, PermissionTypes.EditADMappings);

        public static readonly PermissionRequirement[] CreateSubscriptionUser = Of(PermissionTypes.CreateSubscriptionUser);
        public static readonly PermissionRequirement[] EditTeams = Of(PermissionTypes.EditTeam);
        public static readonly PermissionRequirement[] EditTenants = Of(PermissionTypes.EditTenants);
        public static readonly PermissionRequirement[] EditCloudTeams = Of(PermissionTypes.EditCloudTeams);
        public static readonly PermissionRequirement[] EditSignl4Teams = Of(PermissionTypes.EditCloudTeams);

        public static readonly PermissionRequirement[] ViewOnCall = Of(PermissionTypes.ViewOnCallPlan);
        public static readonly PermissionRequirement[] EditOnCall = Of(PermissionTypes.ViewOnCallPlan, PermissionTypes.EditOnCallPlan);
        public static readonly PermissionRequirement[] EditSchedules = Of(PermissionTypes.EditSchedule);

        public static readonly PermissionRequirement[] CreateRemoteAction = Of(PermissionTypes.CreateRemoteAction);
        public static readonly PermissionRequirement[] EditRemoteAction = Of(PermissionTypes.EditRemoteAction);
        public static readonly PermissionRequirement[] ViewRemoteActionHistory = Of(PermissionTypes.ViewRemoteActionHistory);

        public static readonly PermissionRequirement[] ViewSystemLog = Of(PermissionTypes.ViewSystemLog);
        public static readonly PermissionRequirement[] EditLicense = Of(PermissionTypes.EditLicense);
        public static readonly PermissionRequirement[] EditSystemSettings = Of(PermissionTypes.EditSystemSettings);
        public static readonly PermissionRequirement[] EditMessageRouting = Of(PermissionTypes.EditMessageRouting);
        public static readonly PermissionRequirement[] EditHighAvailability = Of(PermissionTypes.EditHighAvailability);
        public static readonly PermissionRequirement[] EditScriptingHost = Of(PermissionTypes.EditScriptingHost);
        public static readonly PermissionRequirement[] EditITAutomation = Of(PermissionTypes.EditITAutomation);
        public static readonly PermissionRequirement[] EditEventSource = Of(PermissionTypes.EditEventSource);
        public static readonly PermissionRequirement[] EditChannel = Of(PermissionTypes.EditChannel);

        public static readonly PermissionRequirement[] MySubscriptions = Of(PermissionTypes.SubscribeFeed);
        public static readonly PermissionRequirement[] ViewHelp = Of(PermissionTypes.ViewHelp);

        /// <summary>
        /// No requirement: any signed-in user passes.
        /// </summary>
        public static readonly PermissionRequirement[] NoPermissions = new PermissionRequirement[0];
    }
}
