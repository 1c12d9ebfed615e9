/*
 * Defines named permission checks. Each check is an array of PermissionRequirement entries, each
 * pairing one permission type with a set of acceptable scope flags. RoleManager tests an array
 * against a user's granted permissions. A granted permission meets an entry when its type is equal
 * and its ScopeType shares at least one bit with the entry's Scope. The UserInfo overload of
 * ValidatePermissions needs every entry in the array to be met. The overload that takes a
 * RequirementOperation needs all entries for And or any one entry for Or.
 */
using System;

using permTypes = Evtaria.Models.AccessControl.PermissionTypes;
using scpTypes = Evtaria.Models.AccessControl.ScopeTypes;

namespace Evtaria.WebService.EAClientAPI.Security
{
    /// <summary>
    /// Scope is a flag combination. One entry therefore accepts a grant at any of the scopes it
    /// lists, not only at all of them together.
    /// </summary>
    public class PermissionRequirement
    {
        public permTypes Type { get; set; }
        public scpTypes Scope { get; set; }

        /// <summary>
        /// Used by the object initializers in PermissionRequirements. Without an initializer, Type
        /// and Scope keep their enum default values.
        /// </summary>
        public PermissionRequirement()
        {
        }
        
        public PermissionRequirement(permTypes type, scpTypes scope)
        {
            Type = type;
            Scope = scope;
        }

        /// <summary>
        /// Writes both values as "Type: X; Scope: Y", with each enum shown through its own
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Type: {0}; Scope: {1}", Type, Scope);
        }
    }

    /// <summary>
    /// readonly fixes only each array reference. The elements and their Type and Scope can still be
    /// set, and such a change would reach every caller that uses the shared array.
    /// </summary>
    public static class PermissionRequirements
    {
        /// <summary>
        /// Has three entries. Under And a user needs ManagePoliciesLocal, ManagePoliciesSubservice
        /// and AutomaticUpdate. Under Or any one of them is enough.
        /// </summary>
        public static readonly PermissionRequirement[] CreatePolicy = new[] { new PermissionRequirement() { Type = permTypes.ManagePoliciesLocal, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.ManagePoliciesSubservice, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.AutomaticUpdate, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] ViewPolicy = new[] { new PermissionRequirement() { Type = permTypes.ManagePoliciesLocal, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };
        /// <summary>
        /// Equal to ViewPolicy plus a ManagePoliciesSubservice entry with the same scope set.
        /// </summary>
        public static readonly PermissionRequirement[] EditPolicy = new[] { new PermissionRequirement() { Type = permTypes.ManagePoliciesLocal, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.ManagePoliciesSubservice, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };

        /// <summary>
        /// The alert checks accept Own, Team, Subservice or Global. For example, a grant of Alerts
        /// with scope Team shares the Team bit, so ViewAlert is met. A grant of ModifyAlerts with
        /// the same scope does not meet ViewAlert, because the type differs.
        /// </summary>
        public static readonly PermissionRequirement[] ViewAlert = new[] { new PermissionRequirement() { Type = permTypes.Alerts, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] ModifyAlert = new[] { new PermissionRequirement() { Type = permTypes.ModifyAlerts, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };
        /// <summary>
        /// MoveAlertToClosed and CancelAlert each pair the Alerts entry with the matching action
        /// permission. With And, a user who holds CloseAlerts but not Alerts fails.
        /// </summary>
        public static readonly PermissionRequirement[] MoveAlertToClosed = new[] { new PermissionRequirement() { Type = permTypes.Alerts, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.CloseAlerts, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] CancelAlert = new[] { new PermissionRequirement() { Type = permTypes.Alerts, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.CancelAlerts, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] ForwardAlert = new[] { new PermissionRequirement() { Type = permTypes.ForwardAlert, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] ChangeAlertSeverity = new[] { new PermissionRequirement() { Type = permTypes.ChangeAlertSeverity, Scope = scpTypes.Own | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };

        /// <summary>
        /// These messaging checks accept ScopeAll as the only scope.
        /// </summary>
        public static readonly PermissionRequirement[] RaiseAlerts = new[] { new PermissionRequirement() { Type = permTypes.RaiseAlerts, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] SendMessage = new[] { new PermissionRequirement() { Type = permTypes.SendMessage, Scope = scpTypes.ScopeAll } };
        /// <summary>
        /// Combines the RaiseAlerts and SendMessage entries. Whether one or both are needed depends
        /// on the operation used in the check.
        /// </summary>
        public static readonly PermissionRequirement[] AccessMessenger = new[] { new PermissionRequirement() { Type = permTypes.RaiseAlerts, Scope = scpTypes.ScopeAll }, new PermissionRequirement() { Type = permTypes.SendMessage, Scope = scpTypes.ScopeAll } };

        /// <summary>
        /// Pairs ViewCallouts with CalloutControl over ScopeObjectDefault, Subservice or Global.
        /// MakeCallout alone holds only the CalloutControl entry.
        /// </summary>
        public static readonly PermissionRequirement[] ViewCalloutJournal = new[] { new PermissionRequirement() { Type = permTypes.ViewCallouts, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.CalloutControl, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] MakeCallout = new[] { new PermissionRequirement() { Type = permTypes.CalloutControl, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };

        /// <summary>
        /// ViewCallout pairs ViewCallouts with EditCallouts. EditCallout holds only the
        /// EditCallouts entry.
        /// </summary>
        public static readonly PermissionRequirement[] ViewCallout = new[] { new PermissionRequirement() { Type = permTypes.ViewCallouts, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.EditCallouts, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] EditCallout = new[] { new PermissionRequirement() { Type = permTypes.EditCallouts, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };
        /// <summary>
        /// Mixes scopes. ManageCalloutPolicies needs ScopeAll, while EditCallouts accepts
        /// ScopeObjectDefault, Subservice or Global.
        /// </summary>
        public static readonly PermissionRequirement[] CreateCallout = new[] { new PermissionRequirement() { Type = permTypes.ManageCalloutPolicies, Scope = scpTypes.ScopeAll }, new PermissionRequirement() { Type = permTypes.EditCallouts, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };

        public static readonly PermissionRequirement[] ImportAD = new[] { new PermissionRequirement() { Type = permTypes.ImportContacts, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditADMappings = new[] { new PermissionRequirement() { Type = permTypes.AdFieldMappings, Scope = scpTypes.ScopeAll } };
        /// <summary>
        /// Holds the single entries of ImportAD and EditADMappings together. The
        /// RequirementOperation of the check decides whether one or both are needed.
        /// </summary>
        public static readonly PermissionRequirement[] ImportADOrEditADMappings = new[] { new PermissionRequirement() { Type = permTypes.ImportContacts, Scope = scpTypes.ScopeAll }, new PermissionRequirement() { Type = permTypes.AdFieldMappings, Scope = scpTypes.ScopeAll } };
        /// <summary>
        /// ManageSubscriptionUsers is checked against ScopeAll. The two assigned and not-assigned
        /// entries accept only Subservice or Global.
        /// </summary>
        public static readonly PermissionRequirement[] CreateSubscriptionUser = new[] { new PermissionRequirement() { Type = permTypes.ManageSubscriptionUsers, Scope = scpTypes.ScopeAll }, new PermissionRequirement() { Type = permTypes.ManageNotAssignedSubscriptionUsers, Scope = scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.ManageAssignedSubscriptionUsers, Scope = scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] EditTeams = new[] { new PermissionRequirement() { Type = permTypes.EditTeam, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] EditTenants = new[] { new PermissionRequirement() { Type = permTypes.SignlCloudTenants, Scope = scpTypes.ScopeAll } };
        /// <summary>
        /// EditCloudTeams and EditSignl4Teams have the same content but are separate arrays, so
        /// editing one leaves the other as it is.
        /// </summary>
        public static readonly PermissionRequirement[] EditCloudTeams = new[] { new PermissionRequirement() { Type = permTypes.SignlCloudTeams, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditSignl4Teams = new[] { new PermissionRequirement() { Type = permTypes.SignlCloudTeams, Scope = scpTypes.ScopeAll } };

        /// <summary>
        /// Unlike most object checks, the on-call entries also accept Team. EditOnCall adds
        /// OnCallEdit to the OnCallResolution entry.
        /// </summary>
        public static readonly PermissionRequirement[] ViewOnCall = new[] { new PermissionRequirement() { Type = permTypes.OnCallResolution, Scope = scpTypes.ScopeObjectDefault | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] EditOnCall = new[] { new PermissionRequirement() { Type = permTypes.OnCallResolution, Scope = scpTypes.ScopeObjectDefault | scpTypes.Team | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.OnCallEdit, Scope = scpTypes.ScopeObjectDefault | scpTypes.Team | scpTypes.Subservice | scpTypes.Global } };

        /// <summary>
        /// ManageSchedules needs ScopeAll, while ManagePolicySchedules accepts ScopeObjectDefault,
        /// Subservice or Global.
        /// </summary>
        public static readonly PermissionRequirement[] EditSchedules = new[] { new PermissionRequirement() { Type = permTypes.ManageSchedules, Scope = scpTypes.ScopeAll }, new PermissionRequirement() { Type = permTypes.ManagePolicySchedules, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };

        /// <summary>
        /// CreateRemoteAction adds a ManageITARemoteTaskGlobal entry at ScopeAll to the
        /// ManageITARemoteTask entry that EditRemoteAction holds by itself.
        /// </summary>
        public static readonly PermissionRequirement[] CreateRemoteAction = new[] { new PermissionRequirement() { Type = permTypes.ManageITARemoteTask, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.ManageITARemoteTaskGlobal, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditRemoteAction = new[] { new PermissionRequirement() { Type = permTypes.ManageITARemoteTask, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] ViewRemoteActionHistory = new[] { new PermissionRequirement() { Type = permTypes.ViewRemoteTaskHistory, Scope = scpTypes.ScopeObjectDefault | scpTypes.Subservice | scpTypes.Global } };

        /// <summary>
        /// The system-wide checks each have one entry at ScopeAll.
        /// </summary>
        public static readonly PermissionRequirement[] ViewSystemLog = new[] { new PermissionRequirement() { Type = permTypes.ViewSystemLog, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditLicense = new[] { new PermissionRequirement() { Type = permTypes.LicenseInventory, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditSystemSettings = new[] { new PermissionRequirement() { Type = permTypes.ServerSettings, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditMessageRouting = new[] { new PermissionRequirement() { Type = permTypes.ManageMessageRouting, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditHighAvailability = new[] { new PermissionRequirement() { Type = permTypes.ManageHA, Scope = scpTypes.ScopeAll } };
        public static readonly PermissionRequirement[] EditScriptingHost = new[] { new PermissionRequirement() { Type = permTypes.EmbeddedScriptingHost, Scope = scpTypes.ScopeAll } };

        /// <summary>
        /// These three scope sets combine ScopeAll with ScopeObjectDefault and Global, so a grant
        /// at any of those bits matches.
        /// </summary>
        public static readonly PermissionRequirement[] EditITAutomation = new[] { new PermissionRequirement() { Type = permTypes.EditIACollection, Scope = scpTypes.ScopeAll | scpTypes.ScopeObjectDefault | scpTypes.Global } };
        public static readonly PermissionRequirement[] EditEventSource = new[] { new PermissionRequirement() { Type = permTypes.EditEventSource, Scope = scpTypes.ScopeAll | scpTypes.ScopeObjectDefault | scpTypes.Global } };

        public static readonly PermissionRequirement[] EditChannel = new[] { new PermissionRequirement() { Type = permTypes.EditChannel, Scope = scpTypes.ScopeAll | scpTypes.ScopeObjectDefault | scpTypes.Global } };

        /// <summary>
        /// Has two entries with different scope sets. SubscriptionUser accepts ScopeSubscription,
        /// Subservice or Global, and EditUserProfiles accepts Own, Subservice or Global.
        /// </summary>
        public static readonly PermissionRequirement[] MySubscriptions = new[] { new PermissionRequirement() { Type = permTypes.SubscriptionUser, Scope = scpTypes.ScopeSubscription | scpTypes.Subservice | scpTypes.Global }, new PermissionRequirement() { Type = permTypes.EditUserProfiles, Scope = scpTypes.Own | scpTypes.Subservice | scpTypes.Global } };
        public static readonly PermissionRequirement[] ViewHelp = new[] { new PermissionRequirement() { Type = permTypes.WebUIManageSettings, Scope = scpTypes.ScopeAll } };

        /// <summary>
        /// Met only by a granted entry whose Permission is None and whose ScopeType shares a bit
        /// with Global.
        /// </summary>
        public static readonly PermissionRequirement[] NoPermissions = new[] { new PermissionRequirement() { Type = permTypes.None, Scope = scpTypes.Global } };
    }
}
