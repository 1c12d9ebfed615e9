/*
 * Serves the page from which a user raises emergency callouts, and the script-callable page
 * methods behind it. On init it lists the callouts the user may raise as tiles. The client then
 * asks for the chosen callout's details and searches for recipients. Finally it posts the edited
 * callout back to be raised. RaiseSelectedCalloutAction reloads the stored callout and checks
 * permissions. It turns each active message destination into an XmlAlert, merging the
 * destination's policy with the callout's ad hoc defaults, and sends everything as one message
 * through ComponentManager. It waits for the reply and returns a link to the new session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Media;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Users;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Resources;
using Evtaria.Xml;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using Evtaria.Database;
using EAPortal.WebRoot.controls.policy;
using Entity = Evtaria.Models.Entity;

namespace Evtaria.Web.UI
{
    public partial class CalloutsRaisePage : BasePageSlim
    {
        /// <summary>
        /// Designer-style control fields; OnPageInit switches the three panels so that either the
        /// tiles or the empty-state view is shown, never both.
        /// </summary>
        protected System.Web.UI.UpdatePanel UpdatePanelContent;
        protected System.Web.UI.WebControls.Panel m_panelHeader;
        protected HeaderControl m_header;
        protected System.Web.UI.WebControls.Panel m_panelTiles;
        protected System.Web.UI.WebControls.Repeater m_repeaterTiles;
        protected System.Web.UI.HtmlControls.HtmlGenericControl m_panelNoItems;
        protected System.Web.UI.WebControls.Panel m_panelCreateItems;
        protected System.Web.UI.WebControls.Button m_btDummy;

        public override bool DocumentEdgeModeEnabled => true;

        /// <summary>
        /// The page demands the EmergencyCallouts component and the MakeCallout permission before
        /// any of its handlers run.
        /// </summary>
        protected override List<string> RequiredComponents => new List<string>
        {
            "EmergencyCallouts"
        };

        protected override PermissionRequirement[] RequiredPermissions => PermissionRequirements.MakeCallout;

        /// <summary>
        /// Builds the tile list once per request from the callouts the current user may raise
        /// within the scope their MakeCallout permission grants.
        /// </summary>
        protected override void OnPageInit(EventArgs e)
        {
            UserInfo identity = MMIdentity.UserInfo;
            ScopeTypes scope = RoleManager.GetUserScope(identity, PermissionTypes.MakeCallout);

            // A null result and an empty list are treated the same way below.
            IList<CalloutView> calloutList = CalloutManager.GetCallouts(identity, scope, null, null, true);
            if (calloutList == null || calloutList.Count == 0)
            {
                m_panelTiles.Visible = false;
                m_panelNoItems.Visible = true;
                // The "create callouts" hint is shown only when ValidatePermissions passes for the
                // edit and create requirements at system scope.
                m_panelCreateItems.Visible = ValidatePermissions(MMIdentity.UserInfo,
                    new PermissionRequirement { Type = PermissionTypes.EditCallout, Scope = ScopeTypes.System },
                    new PermissionRequirement { Type = PermissionTypes.CreateCallout, Scope = ScopeTypes.System },
                    new PermissionRequirement { Type = PermissionTypes.EditCallout, Scope = ScopeTypes.System });
                // Returns early so the repeater is never bound when there is nothing to show.
                m_header.SetHeader(UserMessages.HEADER_TEXT_CALLOUTS_RAISE_NO_ITEMS, HeaderTypes.Info);
                return;
            }

            m_panelTiles.Visible = true;
            m_panelNoItems.Visible = false;
            m_panelCreateItems.Visible = false;

            // Each CalloutView becomes one tile through the repeater's item template.
            m_repeaterTiles.DataSource = calloutList;
            m_repeaterTiles.DataBind();
        }

        protected override void OnPageLoad(object sender, EventArgs e)
        {
        }

        protected override void OnPagePreRender(EventArgs e)
        {
        }

        #region WebMethods

        /// <summary>
        /// Page method the client calls when a tile is picked; PerformWebMethodAction wraps the
        /// action and checks the MakeCallout permission.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult SelectCallout(int nCalloutId, int? nCalloutInstanceId, bool resendToFailed) 
            => PerformWebMethodAction(() => SelectCalloutAction(nCalloutId, nCalloutInstanceId, resendToFailed), PermissionRequirements.MakeCallout);

        /// <summary>
        /// Loads the callout as seen by the user's MakeCallout rights, optionally for an existing
        /// instance and for resending to failed recipients. It then adds 16-pixel destination icons
        /// and the notification channels valid for the callout's tenants.
        /// </summary>
        internal static PageMethodResult SelectCalloutAction(int nCalloutId, int? nCalloutInstanceId, bool resendToFailed)
        {
            InfoCallout callout = CalloutManager.GetCalloutInfo(MMIdentity.Current.UserInfo, PermissionTypes.MakeCallout, nCalloutId, nCalloutInstanceId, resendToFailed);

            CalloutManager.SetCalloutDestinationIcons(callout, 16);

            var tenantIds = TenantDataManager.GetTenantIdsOfEntity(nCalloutId, EntityTypes.Callout);

            // Channels come from every tenant the callout is linked to, so a callout shared by
            // several tenants offers the channels of all of them.
            callout.AvailableChannels = NotificationChannel.GetAvailableChannels(tenantIds.ToArray());

            return new PageMethodResult
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = callout
            };
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult QueryEntities(int calloutId, string strSearch) 
            => PerformWebMethodAction(() => OnQueryEntities(calloutId, strSearch), true);

        /// <summary>
        /// Recipient search for the raise dialog. It returns at most 20 users, schedules, teams or
        /// cloud teams that match the search text. Results are limited to the callout's tenants
        /// plus public tenant entities.
        /// </summary>
        internal static PageMethodResult OnQueryEntities(int calloutId, string search)
        {
            var additionalEntities = new List<Entity>();
            var userInfo = MMIdentity.Current?.UserInfo;
            // Global admins search at system scope; everyone else is limited to tenant scope.
            var scope = userInfo.IsGlobalAdmin() ? ScopeTypes.System : ScopeTypes.Tenant;
            var tenantIds = TenantDataManager.GetTenantIdsOfEntity(calloutId, EntityTypes.Callout).ToArray();

            var entities = EntityDataManager.GetEntities(new EntityDataManager.QueryEntitiesParameters(userInfo, scope, userInfo.IsGlobalAdmin())
            {
                EntityTypes = EntityTypes.User | EntityTypes.Schedule | EntityTypes.Team | EntityTypes.CloudTeam,
                SearchText = search,
                Take = 20,
                TenantIds = tenantIds,
                AdditionalEntities = additionalEntities,
                WithPublicTenantEntities = true
            });

            // Only user entries get a picture; a user with no stored profile image keeps whatever
            // Icon the query set.
            foreach (var e in entities)
            {
                if (e.Type == EntityTypes.User)
                {
                    var pi = ProfileDataManager.GetProfileImageByProfileID(e.ID.Value);
                    if (pi != null)
                    {
                        e.Icon = UserManager.GetProfileImageSource(pi, 16);
                    }
                }
            }

            return new PageMethodResult
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = entities,
                StatusDescription = string.Empty
            };
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult QueryEntity(int calloutId, string strSearch) 
            => PerformWebMethodAction(() => OnQueryEntity(calloutId, strSearch), true);

        /// <summary>
        /// Looks up a single entity of the same four types by the search string, adding a 24-pixel
        /// profile image when it is a user. A null entity is returned as an OK result with a null
        /// Result.
        /// </summary>
        internal static PageMethodResult OnQueryEntity(int calloutId, string strSearch)
        {
            var additionalEntities = new List<Entity>();
            Entity entity = EntityDataManager.GetEntity(EntityTypes.User | EntityTypes.Schedule | EntityTypes.Team | EntityTypes.CloudTeam, strSearch, additionalEntities);

            if (entity != null && entity.Type == EntityTypes.User)
            {
                var pi = ProfileDataManager.GetProfileImageByProfileID(entity.ID.Value);
                if (pi != null)
                {
                    entity.Icon = UserManager.GetProfileImageSource(pi, 24);
                }
            }

            return new PageMethodResult
            {
                Status = PAGE_METHOD_STATUS_OK,
                Result = entity,
                StatusDescription = string.Empty
            };
        }

        /// <summary>
        /// Maps an entity type to the alert destination type. ServiceTeamProcedure maps to
        /// ChannelTeamProcedure, and any unlisted type (or a combination of flags) yields Unknown.
        /// </summary>
        private static EADestinationTypes GetDestinationType(EntityTypes entityType)
        {
            switch (entityType)
            {
                case EntityTypes.CloudTeam:
                    return EADestinationTypes.CloudTeam;
                case EntityTypes.Team:
                    return EADestinationTypes.Team;
                case EntityTypes.ServiceTeamProcedure:
                    return EADestinationTypes.ChannelTeamProcedure;
                case EntityTypes.Schedule:
                    return EADestinationTypes.Schedule;
                case EntityTypes.User:
                    return EADestinationTypes.User;
                default:
                    return EADestinationTypes.Unknown;
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult RaiseSelectedCallout(InfoCallout callout) 
            => PerformWebMethodAction(() => RaiseSelectedCalloutAction(callout), PermissionRequirements.MakeCallout);

        /// <summary>
        /// Validates the posted callout, then builds one XmlAlert per enabled destination of every
        /// message. The stored callout is reloaded by id, so ad hoc settings and policies come from
        /// the server, not the client. The client supplies the messages, destinations, instance id
        /// and name. The first failing check ends the call with an error, and nothing is sent.
        /// </summary>
        internal static PageMethodResult RaiseSelectedCalloutAction(InfoCallout calloutToRaise)
        {
            if (calloutToRaise?.Id == null)
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, "No callout.");
            }

            if (calloutToRaise.Messages == null || calloutToRaise.Messages.Count == 0)
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, "No callout messages.");
            }

            UserInfo issuer = MMIdentity.Current.UserInfo;
            // The scope found here is used both to reload the callout and to load its policies, so
            // a callout outside the issuer's scope is reported as not found.
            ScopeTypes calloutsScope = RoleManager.GetPermissionScope(issuer, PermissionTypes.MakeCallout, ScopeTypes.None, false);

            var callout = CalloutManager.GetCallout(issuer, calloutsScope, calloutToRaise.Id.Value);
            if (callout == null)
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, StringTable.CALLOUTS_DIALOG_CALLOUT_NOT_FOUND);
            }

            // Do we have Permissions for the flag
            bool hasDestPerms = RoleManager.HasChangeCalloutDestinationPermissions(issuer, callout.Id);
            // These two flags relax the destination and channel checks in the loop below; an
            // update to an existing instance skips those checks as well.
            bool hasChannelPerms = RoleManager.HasChangeCalloutChannelPermissions(issuer, callout.Id);

            #region Set up the root options

            // Root defaults apply to destinations without a matching policy and act as fallbacks
            // when a policy value cannot be converted. The team procedure falls back to Escalation
            // when no ad hoc procedure is set.
            EATeamProcedures rootTeamProc = EATeamProcedures.Escalation;
            if (callout.AdhocTeamNotificationProcedure != null)
            {
                rootTeamProc = PolicyManager.ConvertTeamProcedure(callout.AdhocTeamNotificationProcedure.Value, EATeamProcedures.Escalation);
            }

            EAAlertSeverities rootSeverity = EAAlertSeverities.Major;

            EAWorkflowActions rootUserWorkflowAction =
                EAWorkflowActions.AutoCloseOnDelivery;
            if (callout.AdhocUserWorkflow != null)
            {
                rootUserWorkflowAction = (EAWorkflowActions?)callout.AdhocUserWorkflow ?? EAWorkflowActions.AutoCloseOnDelivery;
            }

            EAWorkflowActions rootTeamWorkflowAction = EAWorkflowActions.AutoCloseOnDelivery;

            if (callout.AdhocTeamWorkflow != null)
            {
                rootTeamWorkflowAction = (EAWorkflowActions?)callout.AdhocTeamWorkflow ?? EAWorkflowActions.AutoCloseOnDelivery;
            }

            // The callout's ad hoc ServiceTo replaces this default channel address only when it is
            // non-empty.
            string rootServiceToAddress = "FF";
            if (!string.IsNullOrEmpty(callout.AdhocServiceTo))
            {
                rootServiceToAddress = callout.AdhocServiceTo;
            }

            //Set up root values
            EABroadcastOptions rootBroadcastOptions = EABroadcastOptions.None;
            // With no policy, destinations get no broadcast minimums, because both values stay
            // null.
            int? adhocBroadcastMinAcks = null;
            int? adhocBroadcastMinDeliveries = null;

            #endregion

            //Set up MessageQueuingFramework
            var initialMessage = CalloutManager.CreateEventMessage(callout, issuer);

            //Get Policies
            var policyXSLs = CalloutManager.GetPolicyXSLs(issuer, calloutsScope, calloutToRaise.Id.Value);

            //Needed for TextID Generation
            int messageCount = 1;

            // Collects the alerts for all messages; they are only sent after every message has
            // passed validation.
            List<XmlAlert> ealerts = new List<XmlAlert>();

            foreach (var message in calloutToRaise.Messages.Values)
            {
                // Sanitize the message string
                string strMessage = message.Message?.Replace("\r\n", "\n").Replace("\n", "\r\n").Trim();
                // The message text is checked in its normalized form, with line endings unified to
                // CRLF and whitespace trimmed.
                int disabledDestinationCount = message.Destinations.Count(d => d.IsDisabled);

                // Empty text is allowed only when every destination is disabled. Example: three
                // destinations, all disabled, gives disabled count 3 equal to count 3, so it
                // passes and produces no alerts. An empty message with no destinations gives
                // disabled count 0, which fails here with CALLOUTS_DIALOG_NO_MSG before the
                // no-destination check.
                if (string.IsNullOrEmpty(strMessage)
                    && (disabledDestinationCount <= 0
                        || disabledDestinationCount != message.Destinations.Count))
                {
                    return new PageMethodResult(PageMethodStatusTypes.Error, StringTable.CALLOUTS_DIALOG_NO_MSG);
                }

                if (message.Destinations.Count == 0)
                {
                    return new PageMethodResult(PageMethodStatusTypes.Error, StringTable.CALLOUTS_DIALOG_MSG_NO_DEST);
                }

                int messageDestinationCount = 0;
                foreach (InfoCalloutWorkflow destination in message.Destinations)
                {
                    // Disabled destinations are skipped before any permission check, so they
                    // neither fail the call nor count toward TextID.
                    if (destination.IsDisabled)
                    {
                        continue;
                    }

                    messageDestinationCount++;

                    PolicyXSLMetaData policy = null;
                    if (destination.PolicyId.HasValue)
                    {
                        // A PolicyId that is not among the callout's policies leaves policy null,
                        // so the destination is treated as ad hoc.
                        policy = policyXSLs.FirstOrDefault(p => p.Id == destination.PolicyId);
                    }

                    // An ad hoc destination is accepted only if the issuer may change destinations
                    // or the request updates an existing callout instance.
                    if (policy == null && hasDestPerms == false && calloutToRaise.CalloutInstanceId.HasValue == false)
                    {
                        return new PageMethodResult(PageMethodStatusTypes.Error, StringTable.CALLOUTS_DIALOG_DEST_NO_PERM);
                    }

                    // Any channel other than the "Default" address likewise needs channel-change
                    // permission unless an existing instance is being updated.
                    if (message.NotificationChannelAddress != "Default" && hasChannelPerms == false && calloutToRaise.CalloutInstanceId.HasValue == false)
                    {
                        return new PageMethodResult(PageMethodStatusTypes.Error, StringTable.CALLOUTS_DIALOG_NC_NO_PERM);
                    }

                    //ensure destination
                    if (destination.Destination == null)
                    {
                        return new PageMethodResult(PageMethodStatusTypes.Error, StringTable.CALLOUTS_DIALOG_MSG_NO_DEST);
                    }

                    //set up values
                    int? broadcastMinAcks = (policy?.PrimaryDestination.PolicyProcedure == PolicyProcedures.Broadcast)
                        ? (policy.PrimaryDestination.BroadcastOptions & EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) == EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks
                            ? policy.PrimaryDestination.BroadcastTotalNumber
                            : policy.PrimaryDestination.BroadcastPercentages
                        : adhocBroadcastMinAcks;

                    // Minimum deliveries follow the same rule but also apply to the Feed
                    // procedure.
                    int? broadcastMinDeliveries = (policy?.PrimaryDestination.PolicyProcedure == PolicyProcedures.Broadcast || policy?.PrimaryDestination.PolicyProcedure == PolicyProcedures.Feed)
                        ? (policy.PrimaryDestination.BroadcastOptions & EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks) == EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks
                            ? policy.PrimaryDestination.BroadcastTotalNumber
                            : policy.PrimaryDestination.BroadcastPercentages
                        : adhocBroadcastMinDeliveries;

                    // The timeout is taken from the policy first, then the callout's ad hoc value,
                    // then -1.
                    int acknowledgementTimeout = policy?.PrimaryDestination.AcknowledgementTimeout ?? callout.AdHocUserAckTimeout ?? -1;

                    // The escalation delay uses the same policy, then ad hoc, then -1 fallback
                    // order, using the ad hoc channel timeout.
                    int escalationDelay = policy?.PrimaryDestination.EscalationDelay ?? callout.AdHocChannelTimeout ?? -1;

                    EAWorkflowActions workflowAction;
                    // Users take the user workflow and teams and schedules the team workflow;
                    // cloud teams and other types always auto-close on delivery. A policy can
                    // still override this through ConvertWorkflowAction below.
                    switch (destination.Destination.Type)
                    {
                        case EntityTypes.User:
                            workflowAction = rootUserWorkflowAction;
                            break;
                        case EntityTypes.Team:
                        case EntityTypes.Schedule:
                            workflowAction = rootTeamWorkflowAction;
                            break;
                        default:
                            workflowAction = EAWorkflowActions.AutoCloseOnDelivery;
                            break;
                    }

                    EABroadcastOptions broadcastOptions = policy?.PrimaryDestination.BroadcastOptions ?? rootBroadcastOptions;
                    // An ad hoc broadcast whose workflow auto-acknowledges on delivery also sets
                    // FirstUserAckAcksAlert, so the first user acknowledgement acknowledges the
                    // whole alert.
                    if (policy == null && rootTeamProc == EATeamProcedures.Broadcast && workflowAction == EAWorkflowActions.AutoAckOnDelivery)
                        broadcastOptions = broadcastOptions | EABroadcastOptions.FirstUserAckAcksAlert;
                        
                    // A default or empty channel resolves to the policy's ServiceTo when the
                    // policy has one, and otherwise to the root address. Any other channel address
                    // is used as given.
                    string channel = message.NotificationChannelAddress == NotificationChannel.GetAddress(NotificationChannelTypes.Default) || string.IsNullOrEmpty(message.NotificationChannelAddress) 
                        ? policy != null && !string.IsNullOrEmpty(policy.PrimaryDestination.ServiceTo) ? policy.PrimaryDestination.ServiceTo : rootServiceToAddress 
                        : message.NotificationChannelAddress;

                    // Set up the repeat info 
                    EARepeatNotifications repeatNotifications = EARepeatNotifications.Off;
                    // Repeating needs RepeatChannelWithinAckTimeLimit. UseNagChannel then upgrades
                    // NotificationChain to NagChannel and has no effect on its own.
                    if (policy != null && policy.PrimaryDestination.RepeatChannelWithinAckTimeLimit)
                    {
                        repeatNotifications = EARepeatNotifications.NotificationChain;
                        if (policy != null && policy.PrimaryDestination.UseNagChannel)
                        {
                            repeatNotifications = EARepeatNotifications.NagChannel;
                        }
                    }

                    // Status-change notifications go to nobody unless the policy names recipients.
                    var sendStatusChangeNotificationsTo = policy?.PrimaryDestination?.NotificationsOnAlertStatusChange ?? EAAlertNotificationRecipientTypes.Nobody;

                    XmlAlert ealert = new XmlAlert
                    {
                        DestinationID = destination.Destination.ID.Value,
                        Destination = destination.Destination.Name,
                        DestinationType = GetDestinationType(destination.Destination.Type),
                        Text = message.Message,
                        BroadcastMinAcknowledgements = broadcastMinAcks,
                        BroadcastMinDeliveries = broadcastMinDeliveries,
                        BroadcastOptions = broadcastOptions,
                        Channel = channel,
                        ReIterate = policy?.ReIterate ?? false,
                        MaxReIterations = policy != null && policy.MaxReIterations > 0 ? policy.MaxReIterations : 0,
                        WorkflowAction = policy != null
                            ? PolicyManager.ConvertWorkflowAction(policy.PrimaryDestination.WorkflowAction, workflowAction)
                            : workflowAction,
                        UserAckTimeout = acknowledgementTimeout < 0 ? -1 : acknowledgementTimeout,
                        ChannelTimeout = escalationDelay < 0 ? -1 : escalationDelay,
                        EscalateToManagers = policy != null && policy.PrimaryDestination.EscalateToManager,
                        RepeatNotifications = repeatNotifications,
                        SendStatusChangeNotificationsTo = sendStatusChangeNotificationsTo,
                        TeamProcedure = policy != null
                            ? PolicyManager.ConvertTeamProcedure(policy.PrimaryDestination.PolicyProcedure, rootTeamProc)
                            : rootTeamProc,
                        Severity = policy != null
                            ? PolicyManager.ConvertSeverity(policy.PrimaryDestination.AlertSeverity, rootSeverity)
                            : rootSeverity,
                        ID = null,
                        TextID = messageCount,
                        PolicyID = destination.PolicyId ?? 0,
                        IsUpdateForCalloutInstanceID = calloutToRaise.CalloutInstanceId,
                        Subject = calloutToRaise.Name,
                        RelatedAlertId = destination.RelatedAlertId,
                        ResendToFailed = destination.ResendToFailed
                    };

                    ealerts.Add(ealert);
                }
                // The counter advances only for messages that produced alerts, so TextIDs stay
                // contiguous. Example: message A with two active destinations gives TextID 1 to
                // both; message B with all destinations disabled is skipped; message C then gets
                // TextID 2.
                if (messageDestinationCount > 0)
                {
                    //if we have at least 1 destination for this message, increase the TextID
                    messageCount++;
                }
            }


            // All alerts are attached to the one event message, so the whole callout is sent in a
            // single exchange.
            initialMessage.PutAlerts(ealerts, false);

            DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
            using (var manager = ComponentManager.GetInstance())
            {
                initialMessage.PutNode("mm_message/mm_header/@priority", 2);
                // Blocks for up to 180 seconds waiting for a reply. A send failure maps to the
                // timeout text only when LastErrorType reports a timeout, and to a generic error
                // otherwise.
                if (manager.SendAndReceiveMessage(initialMessage, out var responseMessage, TimeSpan.FromSeconds(180)) == false)
                {
                    var errorMessage = manager.LastErrorType == ConfigManager.ErrorType.Timeout ? UserMessages.ERROR_CALLOUTS_RAISE_TIMEOUT : UserMessages.ERROR_CALLOUTS_RAISE_UNKNOWN;

                    return new PageMethodResult
                    {
                        Status = "ERROR",
                        StatusDescription = errorMessage
                    };
                }
                // The reply's status attribute decides the outcome; only the exact value "error"
                // is treated as failure. The result code and description are only logged.
                string status = responseMessage.GetNodeValue("mm_message/mm_status/@status");
                string error = responseMessage.GetNodeValue("mm_message/mm_status/description");
                string resultCode = responseMessage.GetNodeValue("mm_message/mm_status/@resultcode");
                // The session id from the reply header becomes the id in the returned
                // CalloutDetails link.
                int sessionId = responseMessage.GetNodeIntValue("mm_message/mm_header/@sessionid");

                if (status == "error")
                {
                    Logger.LogError($"Error executing callout with id {calloutToRaise.Id}. Result Code: {resultCode}. Error: {error}");

                    return new PageMethodResult
                    {
                        Status = "ERROR",
                        StatusDescription = StringTable.CALLOUT_INSTANCE_EXECUTION_ERROR
                    };
                }

                // On success the result carries the callout's display name in the header text,
                // plus the details page URL for the client to open.
                return new PageMethodResult(PageMethodStatusTypes.OK, "",
                    string.Format(UserMessages.HEADER_TEXT_CALLOUTS_RAISE_SUCCESSFUL, callout.DisplayName), $"CalloutDetails.aspx?id={sessionId}");
            }
        }

        #endregion
    }
}
