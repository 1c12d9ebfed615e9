/*
 * Turns emergency callout records into view models and back, and builds the editable InfoCallout
 * view, which groups destinations under messages. The destinations come either from the callout's
 * policies or, for one instance, from the alerts of its highest group. Most reads build query
 * parameters from the user, the scope and the user's global-admin flag, then hand them to
 * CalloutDataManager. AddCalloutDestination and DeleteCalloutDestination work on an InfoCallout
 * returned by GetCalloutInfo, keeping its Messages dictionary and MessagesIndex list in step.
 * Other members keep one event policy per media type, build event messages and map alert statuses
 * to tile images and colours.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Messages;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Callouts;
using Evtaria.Models.Profiles;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using Evtaria.Web.UI.Media;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Policies;
using EnterpriseAlert = Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Users;
using System.Xml;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA;
using static Evtaria.Common.Definitions.MediaType;
using System.Xml.Linq;
using EAPortal.WebRoot.controls.policy;
using Entity = Evtaria.Models.Entity;

namespace Evtaria.Web.UI.Callouts
{
    /// <summary>
    /// Holds no fields, so every method works only on its arguments and on the managers it calls.
    /// </summary>
    public static class CalloutManager
    {
        #region Callout Trigger Related Methods:

        /// <summary>
        /// Scoped lookup; it returns null when the data manager finds no callout for this user and
        /// scope, because FromDbCallout maps null to null.
        /// </summary>
        public static CalloutView GetCallout(UserInfo user, ScopeTypes scope, int id)
        {
            // The third argument is the user's global-admin flag, passed the same way by every
            // scoped query in this class.
            var qp = new QueryParameters(user, scope, user.IsGlobalAdmin());
            return FromDbCallout(CalloutDataManager.GetCallout(qp, id));
        }

        /// <summary>Gets a Callout by its id.</summary>
        /// <param name="nCalloutId">The internal id of the Callout</param>
        public static CalloutView GetCallout(int nCalloutId)
        { return FromDbCallout(CalloutDataManager.GetCallout(nCalloutId)); }

        /// <summary>
        /// Makes one profile-image lookup per user destination. Only destinations of type User that
        /// have an uploaded image get a new Icon; teams, schedules and users without an image keep
        /// whatever Icon they had. A user destination must carry an ID, since ID.Value is read.
        /// </summary>
        public static void SetCalloutDestinationIcons(InfoCallout callout, int nIconSize)
        {
            foreach (var calloutMessage in callout.Messages.Values)
            {
                foreach (var calloutWorkflow in calloutMessage.Destinations)
                {
                    if ((calloutWorkflow.Destination != null) && (calloutWorkflow.Destination.Type == EntityTypes.User))
                    {
                        // ID.Value throws if a user destination has no ID, so callers must pass
                        // entities with IDs set.
                        var uploadedProfileImage = ProfileDataManager.GetProfileImageByProfileID(calloutWorkflow.Destination.ID.Value);
                        if (uploadedProfileImage != null)
                        {
                            calloutWorkflow.Destination.Icon = UserManager.GetProfileImageSource(uploadedProfileImage, nIconSize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the user's scope for the given permission first and fails early with a
        /// SecurityException in two cases: the scope is not positive, or the callout is not visible
        /// under that scope (GetCallout returned null). It then hands the loaded CalloutView to the
        /// overload that builds the view.
        /// </summary>
        public static InfoCallout GetCalloutInfo(UserInfo user, PermissionTypes permissionType, int nCalloutId, int? nCalloutInstanceId = null, bool failedDestinationsOnly = false)
        {

            var scope = RoleManager.GetPermissionScope(user, permissionType);
            if(!RoleManager.HasPositiveScope(scope))
            {
                throw new Web.Security.SecurityException(string.Format("Scope invalid for callout with ID '{0}' for user '{1} - {2}'.", nCalloutId, user.Name, scope));
            }

            var callout = GetCallout(user, scope.Value, nCalloutId);
            if (callout == null)
            {
                throw new Web.Security.SecurityException(string.Format("No callout with ID '{0}' available to user '{1}' found.", nCalloutId, user.Name));
            }

            return GetCalloutInfo(user, scope.Value, callout, nCalloutInstanceId, failedDestinationsOnly);
        }

        /// <summary>
        /// Collects destinations from the callout's policies, each with its display text. When an
        /// instance id is given and that instance has alerts, the alert destinations of its highest
        /// group replace that list, and policy destinations absent from the instance are added
        /// disabled. Destinations are then grouped into messages by text id or text. If nothing is
        /// left, one empty message with the callout's text is added, so the result always has at
        /// least one message.
        /// </summary>
        public static InfoCallout GetCalloutInfo(UserInfo user, ScopeTypes scope, CalloutView callout, int? nCalloutInstanceId = null, bool failedDestinationsOnly = false)
        {
            // Both permission checks are made per callout id and stored on the result, so the UI
            // can lock destination and channel editing.
            bool bCanChangeDestinations = RoleManager.HasChangeCalloutDestinationPermissions(user, callout.Id);
            bool bCanChangeChannel = RoleManager.HasChangeCalloutChannelPermissions(user, callout.Id);

            var calloutInfo = new InfoCallout
            {
                Id = callout.Id,
                Name = callout.Name,
                Messages = new Dictionary<string, InfoCalloutMessage>(),
                MessagesIndex = new List<string>(),
                CanChangeDestination = bCanChangeDestinations,
                CanChangeChannel = bCanChangeChannel
            };

            // get all destinations from policies

            var destinationsFromPolicies = new List<InfoCalloutWorkflow>();
            // GetDestination returns null for policies whose destination type is not supported or
            // whose entity no longer exists; those policies add nothing.
            foreach (PolicyXSLMetaData policyXsl in GetPolicyXSLs(user, scope, callout.Id))
            {
                InfoCalloutWorkflow workflow = GetDestination(policyXsl);
                if (workflow != null)
                {
                    // Policy bodies may hold markup. The body is wrapped in a <body> element so
                    // that text or several sibling nodes still parse as one document, and
                    // InnerText then strips the tags, e.g. "<b>Fire</b> in hall" becomes "Fire in
                    // hall".
                    string strMessage = policyXsl.BodyXml;
                    if(strMessage != null) { strMessage = strMessage.Trim(); }
                    if (!String.IsNullOrEmpty(strMessage))
                    {
                        try
                        {
                            var xmlMsg = new XmlDocument();
                            string strMsgWrap = string.Format("<body>{0}</body>", strMessage);
                            xmlMsg.LoadXml(strMsgWrap);
                            strMessage = xmlMsg.InnerText;

                            if (strMessage != null) { strMessage = strMessage.Trim(); }
                            // A body that holds only markup and no text falls back to the
                            // callout's own message text.
                            if (string.IsNullOrEmpty(strMessage))
                                strMessage = callout.MessageText;
                        }
                        catch
                        {
                            // Any parse failure falls back to the callout's own message text
                            // instead of failing the whole view.
                            strMessage = callout.MessageText;
                        }
                    }
                    else
                    {
                        strMessage = callout.MessageText;
                    }

                    // Ensures every workflow carries a string message. The grouping below uses
                    // that message as its key when TextId is null.
                    if (strMessage == null) { strMessage = ""; }
                    workflow.Message = strMessage;

                    destinationsFromPolicies.Add(workflow);
                }
            }

            // 2015-09-14 [Upd] in case of a callout instance we will only display
            // the destinations of that given instance
            // in case of the most recent run we will add the not yet invoked destinations disabled

            var destinationsFromInstances = new List<InfoCalloutWorkflow>();
            // Without an instance id, only the policy destinations are shown, all enabled.
            if (nCalloutInstanceId != null)
            {
                var calloutInstanceUserSettings = new CalloutDataManager.QueryInstanceParameters(user, scope, user.IsGlobalAdmin());
                calloutInstanceUserSettings.LoadAlertBasicInfos = true;
                calloutInstanceUserSettings.MaxAlertMessages = 0;

                // Basic alert infos are loaded so that CalloutAlerts is available to pick the
                // highest group. If the instance is not found or has no alerts, the policy
                // destinations stay as they are.
                var instanceWrapper = CalloutDataManager.GetCalloutInstance(calloutInstanceUserSettings, nCalloutInstanceId.Value);
                if (instanceWrapper != null)
                {
                    if (instanceWrapper.CalloutAlerts?.Any() == true)
                    {
                        // The alert details below are loaded for the alert with the highest
                        // GroupId. Any() was checked just before, so
                        // FirstOrDefault cannot return null here.
                        var maxGroupId = instanceWrapper.CalloutAlerts.OrderByDescending(a => a.GroupId).FirstOrDefault();
                        // The same settings object is reused, now with alert details switched on,
                        // for the query limited to the highest group.
                        calloutInstanceUserSettings.LoadAlertDetails = true;
                        var calloutAlertInfos = CalloutDataManager.GetCalloutAlertInfos(nCalloutInstanceId.Value, calloutInstanceUserSettings, maxGroupId.GroupId);
                        foreach (CalloutAlertInfo alert in calloutAlertInfos)
                        {
                            // Alerts whose destination entity cannot be resolved are skipped, so
                            // they never show up in the instance list.
                            Entity entity = EntityManager.GetEntity(alert.DestinationType, alert.DestinationId,
                                42, alert.DestinationContainerId);
                            if (entity != null)
                            {
                                var instanceWorkflow = new InfoCalloutWorkflow
                                {
                                    PolicyId = alert.PolicyId,
                                    RelatedAlertId = alert.AlertId,
                                    Message = alert.Message,
                                    IsDisabled = false,
                                    Destination = entity,
                                    TextId = alert.TextId,
                                    Channel = alert.Medium,
                                };
                                destinationsFromInstances.Add(instanceWorkflow);
                            }
                        }

                        // fix algorithm to group by text identifier (based on release 1.3) [T23068]
                        var groupsByTextId = destinationsFromInstances.GroupBy(d => d.TextId);
                        foreach (var g in groupsByTextId)
                        {
                            if (g.Any())
                            {
                                var channelFirst = g.First().Channel;
                                if (g.Any(d => d.Channel != channelFirst))
                                {
                                    //there is more than one channel used to send the same text > don't show channel
                                    foreach (var w in g)
                                        w.Channel = null;
                                }
                            }
                        }

                        // These are the same objects as in the policy list. Each policy
                        // destination with no matching instance destination is marked disabled
                        // with an empty message. Since GetDestination sets no TextId, all such
                        // entries share the grouping key "" and end up in one message with empty
                        // text.
                        foreach (var workflow in destinationsFromPolicies)
                        {
                            if (!destinationsFromInstances.Any(d => d.Destination.Equals(workflow.Destination)))
                            {
                                workflow.IsDisabled = true;
                                workflow.Message = "";
                                destinationsFromInstances.Add(workflow);
                            }
                        }

                        // Keeps only destinations that have an alert in the highest group with a
                        // failed, overdue, pending or suppressed status. A destination matches an
                        // alert by policy id, or, when neither side has a policy id, by entity
                        // equality. Matched destinations are flagged ResendToFailed and take over
                        // the alert id. Unmatched ones are dropped, including disabled ones with
                        // no failed alert.
                        if(failedDestinationsOnly)
                        {
                             var maxGroupAlert = instanceWrapper.CalloutAlerts.OrderByDescending(a => a.GroupId).FirstOrDefault();
                            var maxGroupAlertInfos = 
                                CalloutDataManager.GetCalloutAlertInfos(nCalloutInstanceId.Value, calloutInstanceUserSettings, maxGroupAlert.GroupId)
                                                            .Where(a => a.Status == AlertStatus.msgFailed || 
                                                                        a.Status == AlertStatus.RaiseOnFailOverdue || 
                                                                        a.Status == AlertStatus.AllMessagesFailed || 
                                                                        a.Status == AlertStatus.AtLeastOneMessageFailed || 
                                                                        a.Status == AlertStatus.AckPending || 
                                                                        a.Status == AlertStatus.AlertSuppressed);

                            // The loop walks a snapshot array because destinations are removed
                            // from the list inside it; removing from a List while enumerating that
                            // same list would throw.
                            var allTasks = destinationsFromInstances.ToArray();
                            foreach (var dest in allTasks)
                            {
                                // maxGroupAlertInfos is a deferred Where, so the status filter is
                                // applied again over the loaded alert infos for each destination.
                                var failedAlert = maxGroupAlertInfos.Where(a => (a.PolicyId != null && a.PolicyId == dest.PolicyId) || (a.PolicyId == null && dest.PolicyId == null && EntityManager.EntityEquals(dest.Destination, a.DestinationType, a.DestinationId, a.DestinationContainerId))).FirstOrDefault();
                                if (failedAlert != null)
                                {
                                    dest.ResendToFailed = true;
                                    dest.RelatedAlertId = failedAlert.AlertId;
                                    // The policy id is copied only from alerts that have one, so a
                                    // destination matched by entity keeps its null PolicyId.
                                    if (failedAlert.PolicyId != null)
                                        dest.PolicyId = failedAlert.PolicyId;
                                }
                                else
                                {
                                    destinationsFromInstances.Remove(dest);
                                    continue;
                                }
                                
                            }
                        }
                        // Only when the instance had alerts does the instance list replace the
                        // policy list for the grouping step below.
                        destinationsFromPolicies = destinationsFromInstances;
                    }
                }
            }

            // group destinations by message and append destinations

            var groups = destinationsFromPolicies.GroupBy(w =>
                {
                    if (w.TextId == null) return w.Message;
                    return w.TextId.ToString();
                }, StringComparer.InvariantCultureIgnoreCase);
            foreach (var group in groups)
            {
                var workflow = group.First();
                // A fresh GUID is made for each group on every call, so message ids are not stable
                // between calls. The same id keys Messages and is appended to MessagesIndex, which
                // records the display order.
                string messageId = Guid.NewGuid().ToString();
                var message = new InfoCalloutMessage
                {
                    Id = messageId,
                    Message = workflow.Message,
                    Destinations = new List<InfoCalloutWorkflow>(),
                    NotificationChannelAddress = string.IsNullOrEmpty(workflow.Channel) ? NotificationChannel.GetAddress(NotificationChannelTypes.Default) : NotificationChannel.GetAddress(workflow.Channel)
                };

                // Destinations inside each message are ordered by display name. AppendDestination
                // keeps that order when a destination is added later.
                foreach (var item in group.OrderBy(w => w.Destination.DisplayName)) { message.Destinations.Add(item); }
                
                calloutInfo.Messages.Add(messageId, message);
                calloutInfo.MessagesIndex.Add(messageId);
            }

            // With no destinations at all (no policies, or everything filtered out), one message
            // without destinations still carries the callout text.
            if (calloutInfo.Messages.Count == 0)
            {
                AddMessage(calloutInfo, callout.MessageText);
            }

            return calloutInfo;
        }

        /// <summary>
        /// Adds the destination, then replaces the Destinations list with a new sorted list. A
        /// reference to the old list held elsewhere does not see the new order.
        /// </summary>
        private static void AppendDestination(InfoCalloutMessage message, InfoCalloutWorkflow workflow)
        {
            message.Destinations.Add(workflow);
            message.Destinations = message.Destinations.OrderBy(d => d.Destination.DisplayName).ToList();
        }

        /// <summary>
        /// Accepts only user, team, schedule and cloud-team destinations that have both a
        /// DestinationID and a non-empty Destination value. It also needs the entity to still exist
        /// in the database. The returned Entity is built fresh with names from the database;
        /// Message, TextId and Channel are left unset.
        /// </summary>
        private static InfoCalloutWorkflow GetDestination(PolicyXSLMetaData policyXsl)
        {
            EntityTypes entityType = PolicyManager.ConvertPolicyDestinationTypeToEntityType(policyXsl.PrimaryDestination.DestinationType);
            if ((entityType == EntityTypes.User) || (entityType == EntityTypes.Team) || (entityType == EntityTypes.Schedule) || (entityType == EntityTypes.CloudTeam))
            {
                if ((policyXsl.PrimaryDestination.DestinationID != null) && (policyXsl.PrimaryDestination.Destination != null) && (!String.IsNullOrEmpty(policyXsl.PrimaryDestination.Destination.Value)))
                {
                    var dbEntitiy = EntityDataManager.GetEntity(entityType, policyXsl.PrimaryDestination.DestinationID.Value);
                    if (dbEntitiy == null) { return null; }

                    return new InfoCalloutWorkflow
                    {
                        PolicyId = policyXsl.Id,
                        Destination = new Entity
                        {
                            ID = policyXsl.PrimaryDestination.DestinationID,
                            Type = entityType,
                            DisplayName = dbEntitiy.DisplayName,
                            Name = dbEntitiy.Name
                        }
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a new message with a fresh GUID id and the default channel address on every
        /// call. It registers the message in both Messages and MessagesIndex so the two stay in
        /// step.
        /// </summary>
        private static InfoCalloutMessage AddMessage(InfoCallout callout, string strMessage)
        {
            // add message if it does not exist yet
            string messageId = Guid.NewGuid().ToString();
            var message = new InfoCalloutMessage()
            {
                Id = messageId,
                Destinations = new List<InfoCalloutWorkflow>(),
                Message = strMessage,
                NotificationChannelAddress = NotificationChannel.GetAddress(NotificationChannelTypes.Default)
            };
            callout.Messages.Add(messageId, message);
            callout.MessagesIndex.Add(messageId);
            return message;
        }

        /// <summary>
        /// A policy that GetDestination rejects is ignored silently. With a null message, a new
        /// message with empty text is created and the destination goes there.
        /// </summary>
        public static void AddCalloutDestination(InfoCallout callout, PolicyXSLMetaData policyXsl, InfoCalloutMessage message)
        {
            var destination = GetDestination(policyXsl);
            if (destination == null) { return; }

            // add message if it does not exist yet
            if (message == null)
            {
                message = AddMessage(callout, "");
            }
            AppendDestination(message, destination);
        }

        /// <summary>
        /// Walks messages in MessagesIndex order and removes only the first destination whose
        /// PolicyId matches, then stops. A message left empty is removed from both collections
        /// unless it is the only one. Example: with two messages, deleting the sole destination of
        /// the second removes that message, while a single message is kept even when empty. With no
        /// match, nothing changes.
        /// </summary>
        public static void DeleteCalloutDestination(InfoCallout callout, int nPolicyId)
        {
            for (int i = 0; i < callout.MessagesIndex.Count; i++)
            {
                var message = callout.Messages[callout.MessagesIndex[i]];
                for (int j = 0; j < message.Destinations.Count; j++)
                {
                    if (message.Destinations[j].PolicyId == nPolicyId)
                    {
                        message.Destinations.RemoveAt(j);
                        if ((message.Destinations.Count == 0) && (callout.MessagesIndex.Count > 1))
                        {
                            callout.Messages.Remove(message.Id);
                            callout.MessagesIndex.RemoveAt(i);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Loads all policies of the callout, hidden ones included (excludeHidden is false), and
        /// converts each to PolicyXSLMetaData. Only XmlException is swallowed; any other conversion
        /// error propagates.
        /// </summary>
        public static List<PolicyXSLMetaData> GetPolicyXSLs(UserInfo user, ScopeTypes scope, int nCalloutId)
        {
            var dbPolicies = CalloutDataManager.GetPolicies(new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin()), nCalloutId, false);
            var xsls = new List<PolicyXSLMetaData>();
            foreach (var dbPolicy in dbPolicies)
            {
                try
                {
                    PolicyXSLMetaData xsl = PolicyXSLMetaData.FromPolicy(dbPolicy);
                    xsls.Add(xsl);
                }
                catch (XmlException)
                {
                    // Policies with invalid XML destination conditions are filtered out
                    // as the user has no chance to overcome the error here.
                }
            }
            return xsls;
        }

        /// <summary>
        /// Unlike GetPolicyXSLs, the caller decides whether hidden policies are excluded, and the
        /// raw policy infos are returned without conversion.
        /// </summary>
        public static List<CalloutPolicyInfo> GetPolicies(UserInfo user, ScopeTypes scope, int nCalloutId, bool excludeHidden)
        {
            return CalloutDataManager.GetPolicies(new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin()), nCalloutId, excludeHidden, null, null);
        }

        /// <summary>
        /// Skip and Take go to the data manager, and the DisplayName sort happens here afterwards,
        /// so it orders only the rows that call returned.
        /// </summary>
        public static IList<CalloutView> GetCallouts(UserInfo user, ScopeTypes scope, int? nSkip, int? nTake, bool bTriggerableOnly)
        {
            var qp = new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin())
            {
                Skip = nSkip,
                Take = nTake,
                TriggerableOnly = bTriggerableOnly
            };
            var callouts = CalloutDataManager.GetCallouts(qp).ConvertAll(FromDbCallout);
            return callouts.OrderBy(c => c.DisplayName).ToList();
        }

        public static IList<CalloutOverviewInfo> GetOverviewInfo(UserInfo user, ScopeTypes scope, int? nSkip, int? nTake, string search = null, int? userIsTargetOf = null)
        {
            var qp = new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin())
            {
                Skip = nSkip,
                Take = nTake,
                SearchString = search,
                UserIsTargetOf = userIsTargetOf
            };
            return CalloutDataManager.GetCalloutOverviewInfo(qp);
        }

        /// <summary>
        /// Uses the same search and target filters as GetOverviewInfo but no paging, so it counts
        /// all matches.
        /// </summary>
        public static int GetCount(UserInfo user, ScopeTypes scope, string search = null, int? userIsTargetOf = null)
        {
            var qp = new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin())
            {
                SearchString = search,
                UserIsTargetOf = userIsTargetOf
            };

            return CalloutDataManager.GetCalloutCount(qp);
        }

        /// <summary>
        /// Count counterpart of GetCallouts with the same triggerable filter, without paging.
        /// </summary>
        public static int GetCount(UserInfo user, ScopeTypes scope, bool triggerableOnly)
        {
            var qp = new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin())
            {
                TriggerableOnly = triggerableOnly
            };

            return CalloutDataManager.GetCalloutCount(qp);
        }

        /// <summary>
        /// Returns whatever id or value the data manager's insert returns. The view is converted
        /// with ToDbCallout first.
        /// </summary>
        public static int Insert(CalloutView callout, int nOwnerId)
        { return CalloutDataManager.InsertCallout(ToDbCallout(callout), nOwnerId); }

        public static void Update(CalloutView callout)
        { CalloutDataManager.UpdateCallout(ToDbCallout(callout)); }

        public static void Delete(UserInfo user, ScopeTypes scope, int nCalloutId)
        { CalloutDataManager.DeleteCallout(new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin()), nCalloutId); }

        public static void Delete(UserInfo user, ScopeTypes scope, int[] calloutIds)
        { CalloutDataManager.DeleteCallouts(new CalloutDataManager.QueryCalloutsParameters(user, scope, user.IsGlobalAdmin()), calloutIds); }

        #endregion

        #region Callout Instance Related Methods:

        /// <summary>
        /// Lists either only active instances or instances in all states, sorted in descending
        /// order, with paging and a search string.
        /// </summary>
        public static List<CalloutInstanceInfo> GetInstances(UserInfo user, ScopeTypes scope, bool bActiveOnly, int? nSkip, int? nTake, string strSearchString)
        {
            // 2015-06-09 [Chg] Change to ALL states to be consistent with other object types (which show all instances incl pending compensations) - Load old records on demand

            var parameters = new CalloutDataManager.QueryInstancesParameters(user, scope, user.IsGlobalAdmin())
            {
                States = (bActiveOnly ? CalloutDataManager.InstanceStates.Active : CalloutDataManager.InstanceStates.All),
                Skip = nSkip,
                Take = nTake,
                Sort = true,
                SearchString = strSearchString,
                SortDirection = SortDirections.Descending
            };
            return CalloutDataManager.GetCalloutInstances(parameters);
        }

        public static bool ExistsInstance(int iID)
        {
            return CalloutDataManager.ExistsCalloutInstance(iID);
        }

        /// <summary>
        /// Loads basic and detailed alert infos with the instance. Null means the instance is
        /// missing or outside the user's scope.
        /// </summary>
        public static CalloutInstanceInfo GetInstanceById(UserInfo user, ScopeTypes scope, int instanceId)
        {
            return CalloutDataManager.GetCalloutInstance(new CalloutDataManager.QueryInstanceParameters(user, scope, user.IsGlobalAdmin())
            {
                LoadAlertBasicInfos = true,
                LoadAlertDetails = true
            }, instanceId);
        }

        /// <summary>
        /// The runs of a callout instance, from its basic alert infos; with bFailedOnly only the
        /// runs that did not end closed. An instance the user can't see has no runs.
        /// </summary>
        public static List<CalloutInstanceRun> GetInstanceRunsBasicInfos(UserInfo user, ScopeTypes scope, int instanceId, bool bFailedOnly)
        {
            // The user and scope are applied in GetInstanceById, so an instance the user may not
            // see yields an empty list rather than an error.
            CalloutInstanceInfo instance = GetInstanceById(user, scope, instanceId);
            if (instance == null)
                return new List<CalloutInstanceRun>();
            List<CalloutInstanceRun> runs = instance.ToCalloutInstanceRuns();
            // Example: runs with statuses Closed, InProgress and AllMessagesFailed give InProgress
            // and AllMessagesFailed when bFailedOnly is set.
            return bFailedOnly ? runs.Where(r => r.Status != AlertStatus.Closed).ToList() : runs;
        }

        /// <summary>
        /// Loads the alert infos of one run, including outbound message infos, with messages per
        /// alert capped by CalloutDetailsMaxMessagesPerAlert. When failedOnly is set, only messages
        /// with the listed statuses are loaded. updateIndex and retryIndex are passed through to
        /// the run conversion.
        /// </summary>
        public static CalloutInstanceRun GetInstanceRunDetails(UserInfo user, ScopeTypes scope, int instanceId, int runIndex, bool failedOnly, int? updateIndex, int? retryIndex)
        {
            var qp = new CalloutDataManager.QueryInstanceParameters(user, scope, user.IsGlobalAdmin())
            {
                LoadAlertBasicInfos = true,
                LoadAlertDetails = true,
                LoadAlertMessageOutboundInfos = true, 
                MaxAlertMessages = ApplicationSettings.CalloutDetailsMaxMessagesPerAlert,
                AlertMessageStatusFilter = failedOnly ? 
                    new [] { TicketMessageStatus.Failed, TicketMessageStatus.Unanswered, TicketMessageStatus.Failed, 
                                TicketMessageStatus.Unknown, TicketMessageStatus.Unknown, TicketMessageStatus.Unknown, TicketMessageStatus.Omitted } 
                    : null,
            };
            // runIndex is used both as the group to load and as the index of the resulting run.
            return CalloutDataManager.GetCalloutAlertInfos(instanceId, qp, runIndex).ToCalloutInstanceRun(runIndex, updateIndex, retryIndex);
        }

        /// <summary>
        /// Finds an instance by callout id and raise time rather than by instance id, under the
        /// user's scope.
        /// </summary>
        public static CalloutInstanceInfo GetRaisedCallout(UserInfo user, ScopeTypes scope, int nCalloutId, DateTime dtCalloutRaised)
        {
            return CalloutDataManager.GetCalloutInstance(new CalloutDataManager.QueryInstanceParameters(user, scope, user.IsGlobalAdmin()), nCalloutId, dtCalloutRaised);
        }

        #endregion

        /// <summary>
        /// Maps a database record to the view and returns null for null input. Stored integers are
        /// parsed into enums, with a default enum value passed for each. The team workflow is set
        /// after the initializer because it depends on the already parsed team procedure.
        /// </summary>
        private static CalloutView FromDbCallout(EmergencyCallout dbCallout)
        {
            if (dbCallout == null) { return null; }

            var callout = new CalloutView
            {
                Id = dbCallout.ID,
                EventProviderId = dbCallout.EventProviderID,
                Code = dbCallout.Code,
                Name = dbCallout.Name,
                MessageText = dbCallout.MessageText,
                Options = dbCallout.Options.ParseToEnum(CalloutOptions.None),
                NumericCode = dbCallout.NumericCode,

                AdhocServiceTo = dbCallout.AdHocServiceTo,
                AdhocTeamNotificationProcedure = dbCallout.AdHocTeamNotificationProcedure.ParseToEnum(PolicyProcedures.Escalation),
                AdhocUserWorkflow = dbCallout.AdHocUserWorkflow.ParseToEnum(WorkflowActions.SendAndWaitForAckOrWaitForRepliesOrStop),
                AdHocUserAckTimeout = dbCallout.AdHocUserAckTimeout,
                AdHocChannelTimeout = dbCallout.AdHocChannelTimeout,

                AccessControlItemID = dbCallout.AccessControlItemID,
                OwnerID = dbCallout.OwnerID
            };

            // 2015-08-27: Hack for inconsistent data set in tblEmergencyCallout caused by 1st callout release
            // In UI: Forced Avoke Member & Member should actually only have a Workflow but not be set by Procedures - Thus we need to set these transient variable correctly

            callout.AdhocTeamWorkflow = dbCallout.AdHocTeamWorkflow != null ?
                dbCallout.AdHocTeamWorkflow.ParseToEnum(WorkflowActions.SendAndWaitForAckOrWaitForRepliesOrStop) :
                (callout.AdhocTeamNotificationProcedure == PolicyProcedures.Broadcast ? WorkflowActions.SendAndWaitForAckOrDelegate : WorkflowActions.SendAndWaitForAckOrWaitForRepliesOrStop);
           
            return callout;
        }

        /// <summary>
        /// Reverse of FromDbCallout. Unset nullable enums are stored as null and Options as its
        /// integer value. A null view gives null, which Insert and Update pass on unchanged.
        /// </summary>
        private static EmergencyCallout ToDbCallout(CalloutView callout)
        {
            if (callout == null) { return null; }

            var dbCallout = new EmergencyCallout()
            {
                ID = callout.Id,
                EventProviderID = callout.EventProviderId,
                Code = callout.Code,
                Name = callout.Name,
                MessageText = callout.MessageText,
                Options = (int)callout.Options,
                NumericCode = callout.NumericCode,

                AdHocTeamNotificationProcedure = (callout.AdhocTeamNotificationProcedure != null) ? (int?)callout.AdhocTeamNotificationProcedure.Value : (int?)null,
                AdHocTeamWorkflow = (callout.AdhocTeamWorkflow != null) ? (int?)callout.AdhocTeamWorkflow.Value : (int?)null,
                AdHocUserWorkflow = (callout.AdhocUserWorkflow != null) ? (int?)callout.AdhocUserWorkflow.Value : (int?)null,
                AdHocUserAckTimeout = callout.AdHocUserAckTimeout,
                AdHocChannelTimeout = callout.AdHocChannelTimeout,
                AdHocServiceTo = callout.AdhocServiceTo,

                AccessControlItemID = callout.AccessControlItemID,
                OwnerID = callout.OwnerID
            };

            return dbCallout;
        }

        public static CXMLMessage CreateEventMessage(CalloutView callout)
        {
            return CreateEventMessage(callout, null, null);
        }

        /// <summary>
        /// Without a user, the message carries no from, username or userid header.
        /// </summary>
        public static CXMLMessage CreateEventMessage(CalloutView callout, UserInfo user)
        { return (user == null) ? CreateEventMessage(callout) : CreateEventMessage(callout, user.Id, user.Name); }

        /// <summary>
        /// Builds an event message named NewConnectorEvent. The profile name fills from and
        /// username, and the profile id fills userid; each is written only when given. The service
        /// address comes from the callout name, the session id from the event provider id, and the
        /// callout id goes into a meta item.
        /// </summary>
        public static CXMLMessage CreateEventMessage(CalloutView callout, int? nProfileId, string strProfilename)
        {
            if (callout == null) { return null; }

            CXMLMessage msg = CXMLMessage.CreateEventMessage();
            msg.PutNode("mm_message/mm_event/@name", "NewConnectorEvent");
            if (!string.IsNullOrEmpty(strProfilename))
            {
                msg.PutNode("mm_message/mm_header/@from", strProfilename);
                msg.PutNode("mm_message/mm_header/@username", strProfilename);
            }
            if (nProfileId != null)
            {
                msg.PutNode("mm_message/mm_header/@userid", ((int)nProfileId).ToString());
            }
            msg.PutNode("mm_message/mm_header/@usertype", "1");
            // Uses the same 99-character-limited address as the event policy transform, so both
            // carry the same service_from.
            msg.PutNode("mm_message/mm_header/@service_from", CreateCalloutServiceAddress(callout.Name));
            msg.PutNode("mm_message/mm_header/@sessionid", callout.EventProviderId.ToString());
            msg.PutMetaItem("CalloutID", callout.Id.ToString());
            return msg;
        }

        /// <summary>
        /// Uses the first event provider whose media type matches. With no such provider the answer
        /// is false without a database query.
        /// </summary>
        public static bool CalloutEventPolicyExists(int iCalloutID, MediaTypes mediaType)
        {
            var eventProvider = EventProviderManager.GetEventProviders(false).Where(e => e.RelatedMediaType == mediaType).FirstOrDefault();
            return eventProvider != null && CalloutDataManager.ExistsPolicy(iCalloutID, eventProvider.ID);
        }

        /// <summary>
        /// For each media type: true inserts the callout's event policy or rewrites the existing
        /// one, and false deletes an existing policy. Media types without a matching event provider
        /// are skipped. The provider list is fetched again for every key.
        /// </summary>
        public static void SaveOrDeleteEventPolicies(CalloutView callout, Dictionary<MediaTypes, bool> dictActiveMediaTypes)
        {
            foreach (var mediaType in dictActiveMediaTypes.Keys)
            {
                // get according event provider
                var eventProvider = EventProviderManager.GetEventProviders(false).Where(e => e.RelatedMediaType == mediaType).FirstOrDefault();
                if (eventProvider != null)
                {
                    bool isActive = dictActiveMediaTypes[mediaType];

                    // get policy
                    Policy policy = CalloutDataManager.GetPolicy(callout.Id, eventProvider.ID);
                    if (isActive)
                    {
                        if (policy == null)
                        {
                            policy = new Policy();
                            SetCalloutEventPolicyDetails(callout, policy, eventProvider);
                            // A callout without an owner gets the current identity's id as policy
                            // owner.
                            PolicyManager.InsertPolicy(policy, (callout.OwnerID == null) ? Security.EnterpriseAlert.MMIdentity.Current.ID : callout.OwnerID.Value, null);
                        }
                        else
                        {
                            SetCalloutEventPolicyDetails(callout, policy, eventProvider);
                            PolicyManager.UpdatePolicy(policy);
                        }
                    }
                    else if (policy != null)
                    {
                        PolicyManager.DeletePolicy(policy.ID, policy.EventProviderID);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites every listed field on the given policy but not its ID. An existing policy
        /// therefore keeps its record when updated, while a new one gets the same settings. Name
        /// uses the callout's DisplayName, and the destination is the callout event type with an
        /// empty destination and id 0.
        /// </summary>
        public static void SetCalloutEventPolicyDetails(CalloutView callout, Policy policy, EventProvider eventProvider)
        {
            policy.Active = true;
            policy.Name = callout.DisplayName;
            policy.Description = String.Empty;
            policy.Type = 2;
            policy.EventProviderID = eventProvider.ID;
            policy.Groupname = eventProvider.Name;
            policy.ServiceTo = CXMLMessage.CreateModuleAddress("Internal Policy Manager");
            policy.Condition = CreateCalloutEventPolicyConditions(callout, eventProvider);
            policy.Transform = CreateCalloutEventPolicyTransform(callout);
            policy.PolicyFlags = 1;
            policy.OwnerID = callout.OwnerID;
            policy.AccessControlItemID = callout.AccessControlItemID;
            policy.Options = 0;
            policy.Destination = string.Empty;
            policy.DestinationID = 0;
            policy.DestinationType = (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CalloutEvent;
            policy.ActionID = null;
            policy.CalloutID = callout.Id;
        }

        /// <summary>
        /// Builds an XSL condition that matches when mm_message/mm_body equals the callout code.
        /// For a StarBurst provider the numeric code is compared instead. Example: code "FIRE" with
        /// numeric code "3473" gives a StarBurst condition of body = "3473".
        /// </summary>
        private static string CreateCalloutEventPolicyConditions(CalloutView callout, EventProvider eventProvider)
        {
            var xslEventPolicyConditions = new XslConditionsBuilder(eventProvider, null, null);
            var code = callout.Code;
            // 2017-11-23 [Upd/Fix] Make sure the numeric code of the treat type is transformed to the correct one T26780
            if (eventProvider.RelatedMediaType == MediaTypes.StarBurst)
                code = callout.NumericCode;

            var callCondition = new XslCondition
            {
                Element1 = "mm_message/mm_body",
                Type = XslCondition.ConditionType.Equals,
                Element2 = code,
            };
            xslEventPolicyConditions.AddCondition(callCondition);

            return xslEventPolicyConditions.GetXslDocument().GetXml();
        }

        /// <summary>
        /// Builds an XSL transform that turns a matching message into an inbound event. It sets the
        /// same service_from, sessionid and event name that CreateEventMessage writes, and adds
        /// Code, Name and MessageText as event parameters.
        /// </summary>
        private static string CreateCalloutEventPolicyTransform(CalloutView callout)
        {
            var xslEventPolicyTransform = XslDocument.CreateRuleTransformDocument();
            xslEventPolicyTransform.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"type\"]", "event");
            xslEventPolicyTransform.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subtype\"]", "inbound");
            xslEventPolicyTransform.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_from\"]", CreateCalloutServiceAddress(callout.Name));
            xslEventPolicyTransform.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"sessionid\"]", callout.EventProviderId.ToString());
            xslEventPolicyTransform.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_event/@name", "NewConnectorEvent");
            xslEventPolicyTransform.AddNodeRecursive(string.Format("xsl:stylesheet/xsl:template/mm_message/mm_event/param[@name=\"{0}\"]/value", "Code"), callout.Code);
            xslEventPolicyTransform.AddNodeRecursive(string.Format("xsl:stylesheet/xsl:template/mm_message/mm_event/param[@name=\"{0}\"]/value", "Name"), callout.Name);
            xslEventPolicyTransform.AddNodeRecursive(string.Format("xsl:stylesheet/xsl:template/mm_message/mm_event/param[@name=\"{0}\"]/value", "MessageText"), callout.MessageText);
            return xslEventPolicyTransform.ToString();
        }

        /// <summary>
        /// Addresses longer than 99 characters are cut to their first 99, e.g. a 120-character
        /// address keeps only its first 99 characters. Null or empty addresses are returned
        /// unchanged.
        /// </summary>
        public static string CreateCalloutServiceAddress(string strCalloutName)
        {
            string sa = CXMLMessage.CreateServiceAddress("mmserver-cfg", "EmergencyCallouts", strCalloutName);
            // trim to maximum valid value
            if (!string.IsNullOrEmpty(sa) && sa.Length > 99) { sa = sa.Substring(0, 99); }
            return sa;
        }

        /// <summary>
        /// Casts the boxed value to AlertStatus and uses the typed overload.
        /// </summary>
        public static string GetTileImageByStatus(object status)
        {
            return GetTileImageByStatus((AlertStatus)status);
        }

        /// <summary>
        /// Not invoked, in progress and raise-on-fail overdue show the progress tile. The three
        /// sent statuses show the ok tile. Every other status falls to the failed tile.
        /// </summary>
        public static string GetTileImageByStatus(AlertStatus alertStatus)
        {
            switch (alertStatus)
            {
                case AlertStatus.NotInvoked: return "../images/stylized/metroTile_progress_24.png";
                case AlertStatus.InProgress: return "../images/stylized/metroTile_progress_24.png";
                case AlertStatus.RaiseOnFailOverdue: return "../images/stylized/metroTile_progress_24.png";
                case AlertStatus.msgSent: return "../images/stylized/metroTile_ok_24.png";
                case AlertStatus.AllMessagesSent: return "../images/stylized/metroTile_ok_24.png";
                case AlertStatus.PartiallySent: return "../images/stylized/metroTile_ok_24.png";
                default: return "../images/stylized/metroTile_failed_24.png";
            }
        }

        public static TileControlColors GetTileColorByStatus(object status)
        {
            return GetTileColorByStatus((AlertStatus)status);
        }

        /// <summary>
        /// Uses the same status groups as GetTileImageByStatus: blue for progress, green for sent,
        /// orange for every other status.
        /// </summary>
        public static TileControlColors GetTileColorByStatus(AlertStatus alertStatus)
        {
            switch (alertStatus)
            {
                case AlertStatus.NotInvoked: return TileControlColors.Blue;
                case AlertStatus.InProgress: return TileControlColors.Blue;
                case AlertStatus.RaiseOnFailOverdue: return TileControlColors.Blue;
                case AlertStatus.msgSent: return TileControlColors.Green;
                case AlertStatus.AllMessagesSent: return TileControlColors.Green;
                case AlertStatus.PartiallySent: return TileControlColors.Green;
                default: return TileControlColors.Orange;
            }
        }

        /// <summary>
        /// Negates the ascending comparison, so latest start times and then null entries come last
        /// in ascending order but first here.
        /// </summary>
        public static int CompareInstancesByStartTimeDesc(CalloutInstanceInfo infoA, CalloutInstanceInfo infoB)
        {
            return -1 * CompareInstancesByStartTime(infoA, infoB);
        }

        /// <summary>
        /// Null instances sort before non-null ones, and instances without a start time sort before
        /// those with one. Example: A without StartedTime against B started at noon gives -1; two
        /// nulls give 0.
        /// </summary>
        public static int CompareInstancesByStartTime(CalloutInstanceInfo infoA, CalloutInstanceInfo infoB)
        {
            if (infoA == null)
            {
                return (infoB == null) ? 0 : -1;
            }
            else if (infoB == null)
            { return 1; }

            if (infoA.StartedTime == null) return (infoB.StartedTime == null) ? 0 : -1;
            if (infoB.StartedTime == null) return 1;
            return ((DateTime)infoA.StartedTime).CompareTo(infoB.StartedTime);
        }

        /// <summary>
        /// Maps letters to telephone keypad digits after lower-casing; characters that are not a to
        /// z pass through unchanged. Example: "Fire1" gives "34731". strCode must not be null.
        /// </summary>
        public static string GetNumericCombination(string strCode)
        {
            strCode = strCode.ToLower();
            var result = new StringBuilder();
            foreach (char ch in strCode)
            {
                switch (ch)
                {
                    case 'a':
                    case 'b':
                    case 'c':
                        result.Append('2');
                        break;
                    case 'd':
                    case 'e':
                    case 'f':
                        result.Append('3');
                        break;
                    case 'g':
                    case 'h':
                    case 'i':
                        result.Append('4');
                        break;
                    case 'j':
                    case 'k':
                    case 'l':
                        result.Append('5');
                        break;
                    case 'm':
                    case 'n':
                    case 'o':
                        result.Append('6');
                        break;
                    case 'p':
                    case 'q':
                    case 'r':
                    case 's':
                        result.Append('7');
                        break;
                    case 't':
                    case 'u':
                    case 'v':
                        result.Append('8');
                        break;
                    case 'w':
                    case 'x':
                    case 'y':
                    case 'z':
                        result.Append('9');
                        break;
                    default:
                        result.Append(ch);
                        break;
                }
            }
            return result.ToString();
        }
    }
}
