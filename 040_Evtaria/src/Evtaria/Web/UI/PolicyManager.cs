/*
 * Keeps stored policies and the running system in step: each method here that saves or deletes a
 * policy writes through PolicyDataManager and then sends a refresh-policies command for the
 * affected IDs, also refreshing event parameter values when an event provider is attached.
 * Policies edited as XSL metadata go through UpdatePolicyXsl, which rebuilds the transform, copies
 * the primary destination into the database columns with SetDBValuesFromXsl, and only then saves.
 * Destination names become numeric IDs through two GetDestinationID overloads, one keyed by
 * recipient type and one by policy destination type. Switch-based converters translate between the
 * recipient, destination, address, procedure and alert enums, and UpdateSourceServiceInPolicies
 * rewrites stored conditions after an event provider changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Evtaria.Xml;
using Evtaria.Xml.UserMessages;
using Evtaria.Xml.Xsl;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Web.UI.Policies;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Schedules;
using Evtaria.Models.Events;
using EAPortal.WebRoot.controls.policy;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Stateless helper; every member is static, so callers share nothing between calls except what
    /// the data managers persist.
    /// </summary>
    public class PolicyManager
    {
        /// <summary>
        /// Upper bounds for policy name and description lengths; nothing in this class enforces
        /// them, so any check lives with the callers.
        /// </summary>
        public const int MAX_LENGTH_POLICY_NAME = 100;
        public const int MAX_LENGTH_POLICY_DESCRIPTION = 250;

        /// <summary>
        /// Wraps a single policy ID in a one-element array so both overloads reach the same
        /// KernelCommunicator call.
        /// </summary>
        public static void SendRefreshPoliciesCommand(int nPolicyID)
        {
            Evtaria.Web.UI.Modules.KernelCommunicator.SendCommandRefreshPolicies(new int[] { nPolicyID });
        }

        /// <summary>
        /// Batch form, used by UpdateSourceServiceInPolicies to send one command for every policy
        /// it changed instead of one per policy.
        /// </summary>
        public static void SendRefreshPoliciesCommand(IEnumerable<int> listPolicyID)
        {
            Evtaria.Web.UI.Modules.KernelCommunicator.SendCommandRefreshPolicies(listPolicyID);
        }

        /// <summary>
        /// Resolves a destination name to its entity ID, keyed by RecipientTypes; null or empty
        /// input, an unmatched name or a recipient type without a case all return null.
        /// </summary>
        public static int? GetDestinationID(string strDestination, RecipientTypes destinationType)
        {
            int? nDestinationID = null;

            if (string.IsNullOrEmpty(strDestination) == false)
            {
                switch (destinationType)
                {
                    // EscalationChain and Location both name a service team, so they share one
                    // lookup; the false argument is passed through to GetServiceTeam unchanged.
                    case RecipientTypes.EscalationChain:
                    case RecipientTypes.Location:
                        var serviceTeam = Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.GetServiceTeam(strDestination, false);
                        if (serviceTeam != null)
                            nDestinationID = serviceTeam.ID;
                        break;
                    case RecipientTypes.SubscriptionFeed:
                        var subscriptionTag = Evtaria.DataAccess.EA.Feeds.SubscriptionsDataManager.GetSubscriptionTag(strDestination);
                        if (subscriptionTag != null)
                            nDestinationID = subscriptionTag.ID;
                        break;
                    // SuperGroup and CloudService both resolve through the schedule table,
                    // matching the grouping in the other GetDestinationID overload and in
                    // ConvertToDestinationParamType.
                    case RecipientTypes.SuperGroup:
                    case RecipientTypes.CloudService:
                        var schedule = Evtaria.DataAccess.EA.Schedules.ScheduleDataManager.GetSchedule(strDestination);
                        if (schedule != null)
                            nDestinationID = schedule.ID;
                        break;
                    case RecipientTypes.User:
                        var profile = Evtaria.DataAccess.EA.Profiles.ProfileDataManager.GetProfileByName(strDestination);
                        if (profile != null)
                            nDestinationID = profile.ID;
                        break;
                    // This lookup returns a plain int rather than an object, so only a positive
                    // value counts as found; zero or a negative result leaves the ID null.
                    case RecipientTypes.CloudTeam:
                        var cloudTeamId = Evtaria.DataAccess.EA.CloudTeams.CloudTeamsDataManager.GetCloudTeamId(strDestination);
                        if (cloudTeamId > 0)
                        {
                            nDestinationID = cloudTeamId;
                        }
                        break;
                }
            }
            return nDestinationID;
        }

        /// <summary>
        /// Only Active and PolicyType are set; every other column keeps its default, so callers
        /// must fill in name, condition and destination before inserting.
        /// </summary>
        public static Evtaria.DataAccess.EA.Database.Policy NewDefaultPolicy()
        {
            return new Evtaria.DataAccess.EA.Database.Policy()
            {
                Active = true,
                PolicyType = (int)Evtaria.DataAccess.EA.Policies.PolicyTypes.Normal
            };
        }

        /// <summary>
        /// The returned ID and the refresh command both read policy.ID after
        /// PolicyDataManager.InsertPolicy, so they see whatever ID the insert leaves on the object.
        /// </summary>
        public static int InsertPolicy(Evtaria.DataAccess.EA.Database.Policy policy, int iCreatorID, string[] policyTags)
        {
            Evtaria.DataAccess.EA.Policies.PolicyDataManager.InsertPolicy(policy, iCreatorID, policyTags);
            SendRefreshPoliciesCommand(policy.ID);

            // Refresh of event parameter values runs after the policy refresh and only when the
            // policy is tied to an event provider.
            if (policy.EventProviderID.HasValue)
            {
                EventProviderManager.RefreshEventParameterValues(policy.EventProviderID.Value);
            }

            return policy.ID;
        }

        /// <summary>
        /// Returns null both when no policy has the ID and when building the metadata raises
        /// XmlException; any other exception still reaches the caller.
        /// </summary>
        public static PolicyXSLMetaData GetPolicyXsl(int nPolicyId)
        {
            try
            {
                Evtaria.DataAccess.EA.Database.Policy policy = Evtaria.DataAccess.EA.Policies.PolicyDataManager.GetPolicyByID(nPolicyId);
                if (policy == null)
                    return null;

                return PolicyXSLMetaData.FromPolicy(policy);

            }
            catch (System.Xml.XmlException)
            // will catch exception from entering non xsl data into an xsl transform field
            {
            }
            return null;
        }

        /// <summary>
        /// Order matters: the transform text is regenerated and stored first, then the destination
        /// columns are derived from the same metadata, and only then is the policy saved and
        /// refreshed, so the saved row and the refresh reflect both changes.
        /// </summary>
        public static void UpdatePolicyXsl(PolicyXSLMetaData policyXsl)
        {
            XslDocument transformDoc = policyXsl.RecreateXslTransform();
            policyXsl.Policy.Transform = transformDoc.ToString();
            SetDBValuesFromXsl(policyXsl, policyXsl.Policy);
            UpdatePolicy(policyXsl.Policy);
        }

        /// <summary>
        /// Convenience form that leaves tags untouched by passing null to the full overload.
        /// </summary>
        public static void UpdatePolicy(Evtaria.DataAccess.EA.Database.Policy policy)
        {
            UpdatePolicy(policy, null);
        }

        /// <summary>
        /// A null tags array selects the data-manager update that takes no tags; any non-null
        /// array, even an empty one, goes to the tag-aware update.
        /// </summary>
        public static void UpdatePolicy(Evtaria.DataAccess.EA.Database.Policy policy, string[] tags)
        {
            if (tags == null)
            {
                Evtaria.DataAccess.EA.Policies.PolicyDataManager.UpdatePolicy(policy);
            }
            else
            {
                Evtaria.DataAccess.EA.Policies.PolicyDataManager.UpdatePolicy(policy, tags);
            }
            // The refresh and event parameter refresh run after either kind of update, exactly as
            // in InsertPolicy.
            SendRefreshPoliciesCommand(policy.ID);
            if (policy.EventProviderID.HasValue)
            {
                EventProviderManager.RefreshEventParameterValues(policy.EventProviderID.Value);
            }
        }

        /// <summary>
        /// Starts from the rule transform template and adds the header's type and subtype
        /// attributes with fixed values "user" and "outbound"; AddNodeRecursive takes a path that
        /// includes the attribute-name predicate.
        /// </summary>
        public static XslDocument NewTransformXslDocument()
        {
            XslDocument xslDoc = XslDocument.CreateRuleTransformDocument();
            xslDoc.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"type\"]", "user");
            xslDoc.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subtype\"]", "outbound");
            return xslDoc;
        }

        /// <summary>
        /// Copies the primary destination of the XSL metadata into destinationPolicy's Destination,
        /// DestinationType, DestinationID and ServiceTo columns, branching on the alert type; Basic
        /// changes nothing, and an alert type with no case also leaves the policy as it was.
        /// </summary>
        public static void SetDBValuesFromXsl(PolicyXSLMetaData policyXsl, Evtaria.DataAccess.EA.Database.Policy destinationPolicy)
        {
            switch (policyXsl.PrimaryDestination.PolicyAlertType)
            {
                case PolicyAlertTypes.Default:
                    // A non-empty destination fills the columns; an empty one clears type, ID and
                    // destination, though ServiceTo is left as it was.
                    if (!string.IsNullOrEmpty(policyXsl.PrimaryDestination.Destination))
                    {
                        destinationPolicy.DestinationType = (int)(policyXsl.PrimaryDestination.DestinationType);
                        destinationPolicy.ServiceTo = policyXsl.PrimaryDestination.ServiceTo;

                        // Parameter-addressed destinations need extra handling because the stored
                        // Destination is a display name or composed value, not a plain entity
                        // name.
                        if (policyXsl.PrimaryDestination.DestinationAddressType == PolicyAddressTypes.param)
                        {
                            // A single event parameter keeps the primary DestinationType and
                            // stores the parameter's display name.
                            if (policyXsl.PrimaryDestination.Destination.IsEventParameter)
                            {
                                destinationPolicy.Destination = policyXsl.PrimaryDestination.Destination.EventParameter.DisplayName;
                            }
                            else if (policyXsl.PrimaryDestination.Destination.IsParameterComposition)
                            {
                                destinationPolicy.DestinationType = (int)(RecipientTypes.Composition);
                                var compositionContentPart = policyXsl.PrimaryDestination.Destination.Composition.FirstOrDefault(cp => cp.Type == CompositionContentPartTypes.Parameter);
                                if (compositionContentPart != null && compositionContentPart.Parameter != null &&
                                    !string.IsNullOrEmpty(compositionContentPart.Parameter.XPath))
                                {
                                    var param = EventParameterManager.GetEventParameterByXPath(compositionContentPart.Parameter.XPath, policyXsl.EventProvider);
                                    if (param != null)
                                    {
                                        destinationPolicy.Destination = param.DisplayName;
                                    }
                                }
                            }
                            else
                            {
                                destinationPolicy.DestinationType = (int)(RecipientTypes.Composition);
                                destinationPolicy.Destination = policyXsl.PrimaryDestination.Destination.Value;
                            }
                        }
                        else
                        {
                            destinationPolicy.Destination = policyXsl.PrimaryDestination.Destination.Value;
                        }

                        // An escalation chain whose metadata already carries DestinationID -2
                        // keeps that value and returns at once, skipping the name lookup below
                        // that could only return a positive ID or null.
                        if (policyXsl.PrimaryDestination.DestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EscalationChain)
                        {
                            var destinationId = policyXsl.PrimaryDestination.DestinationID;
                            if (destinationId != null && destinationId == -2)
                            {
                                destinationPolicy.DestinationID = -2;
                                return;
                            }
                        }

                        // The ID lookup uses the primary DestinationType and the raw
                        // Destination.Value, not the Composition type set above; a display name or
                        // composed value that names no entity therefore yields null.
                        destinationPolicy.DestinationID = GetDestinationID(policyXsl.PrimaryDestination.DestinationType, policyXsl.PrimaryDestination.Destination.Value);
                    }
                    else
                    {
                        destinationPolicy.DestinationType = null;
                        destinationPolicy.DestinationID = null;
                        destinationPolicy.Destination = null;
                    }
                    break;

                case PolicyAlertTypes.Basic:
                    break;

                // Custom alerts address a script: the script name becomes the destination, its ID
                // comes from the ScriptingHost module service lookup, and ServiceTo is built from
                // "mmscriptinghost", "ScriptingHost" and the script name.
                case PolicyAlertTypes.Custom:
                    destinationPolicy.Destination = policyXsl.PrimaryDestination.Script;
                    destinationPolicy.DestinationType = (int)(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script);
                    destinationPolicy.DestinationID = GetDestinationID(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script, policyXsl.PrimaryDestination.Script);
                    destinationPolicy.ServiceTo = CXMLMessage.CreateServiceAddress("mmscriptinghost", "ScriptingHost", policyXsl.PrimaryDestination.Script);
                    break;
            }
        }

        /// <summary>
        /// The event provider ID comes from the caller rather than from the policy record, since
        /// the record is deleted first; unassigned tags are pruned and the refresh is sent even
        /// when DeletePolicy reports false.
        /// </summary>
        public static bool DeletePolicy(int iPolicyID, int? iPolicyEventProviderId)
        {
            var isDeleted = Evtaria.DataAccess.EA.Policies.PolicyDataManager.DeletePolicy(iPolicyID);
            Evtaria.DataAccess.EA.Policies.PolicyDataManager.DeleteUnassignedPolicyTags();
            SendRefreshPoliciesCommand(iPolicyID);

            if (iPolicyEventProviderId.HasValue)
            {
                EventProviderManager.RefreshEventParameterValues(iPolicyEventProviderId.Value);
            }
            return isDeleted;
        }

        /// <summary>
        /// Picks the delivery procedure from the recipient type, using the OnCall bit of
        /// alertingTimes for team and schedule recipients; recipient types without a case yield
        /// Address when the destination type is Address and None otherwise.
        /// </summary>
        public static PolicyProcedures GetPolicyProcedure(RecipientTypes recipientType, Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes policyDestinationType, Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes? alertingTimes)
        {
            PolicyProcedures policyProcedure = PolicyProcedures.None;
            switch (recipientType)
            {
                case RecipientTypes.User:
                    policyProcedure = PolicyProcedures.User;
                    break;
                case RecipientTypes.EscalationChain:
                case RecipientTypes.SuperGroup:
                    // Flag test, not equality: for example alertingTimes = OnCall combined with
                    // another bit still gives OnCall, while null or a value without that bit gives
                    // Broadcast for EscalationChain and SuperGroup.
                    if ((alertingTimes != null) && (((Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes)alertingTimes & Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes.OnCall) == Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes.OnCall))
                    {
                        policyProcedure = PolicyProcedures.OnCall;
                    }
                    else
                    {
                        policyProcedure = PolicyProcedures.Broadcast;
                    }
                    break;
                case RecipientTypes.Location:
                case RecipientTypes.CloudService:
                    // Same OnCall test; here the fallback is Escalation, so Location or
                    // CloudService with null alertingTimes yields Escalation.
                    if ((alertingTimes != null) && (((Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes)alertingTimes & Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes.OnCall) == Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes.OnCall))
                    {
                        policyProcedure = PolicyProcedures.OnCall;
                    }
                    else
                    {
                        policyProcedure = PolicyProcedures.Escalation;
                    }
                    break;
                case RecipientTypes.SubscriptionFeed:
                    policyProcedure = PolicyProcedures.Feed;
                    break;
                case RecipientTypes.CloudTeam:
                    policyProcedure = PolicyProcedures.CloudTeam;
                    break;
                default:
                    if (policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Address)
                    {
                        policyProcedure = PolicyProcedures.Address;
                    }
                    break;
            }

            return policyProcedure;
        }

        /// <summary>
        /// True for the four destination types that name a team or schedule; each of them also
        /// passes IsAccountDestination.
        /// </summary>
        public static bool IsTeamDestination(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes policyDestinationType)
        {
            return (policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Location
                || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EscalationChain
                || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup
                || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudService);
        }

        /// <summary>
        /// True for the eight destination types that point at a stored entity: the four team types
        /// plus User, SubscriptionFeed, CloudLocation and CloudTeam; Address, Composition and
        /// Script return false.
        /// </summary>
        public static bool IsAccountDestination(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes policyDestinationType)
        {
            return (policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.User
                    || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Location
                    || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EscalationChain
                    || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SubscriptionFeed
                    || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudService
                    || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudLocation
                    || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudTeam
                    || policyDestinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup);
        }

        /// <summary>
        /// Same idea as the first overload but keyed by PolicyDestinationTypes and with a Script
        /// case; every data-manager result is normalised so that only a positive ID is returned.
        /// </summary>
        public static int? GetDestinationID(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes destinationType, string strDestinationValue)
        {
            if (string.IsNullOrEmpty(strDestinationValue))
                return null;

            // Starts at 0 so destination types without a branch, such as Address or Composition,
            // fall through to the final null.
            int iDestinationID = 0;
            if (destinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.User)
            {
                iDestinationID = Evtaria.DataAccess.EA.Profiles.ProfileDataManager.GetProfileId(strDestinationValue);
            }
            else if (destinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SubscriptionFeed)
            {
                iDestinationID = Evtaria.DataAccess.EA.Feeds.SubscriptionsDataManager.GetSubscriptionTagId(strDestinationValue);
            }
            else if (destinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup
                || destinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudService)
            {
                iDestinationID = Evtaria.DataAccess.EA.Schedules.ScheduleDataManager.GetScheduleId(strDestinationValue);
            }
            else if (destinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EscalationChain
                || destinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Location )
            {
                iDestinationID = Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.GetServiceTeamId(strDestinationValue);
            }
            else if (destinationType == Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudTeam)
            {
                iDestinationID = Evtaria.DataAccess.EA.CloudTeams.CloudTeamsDataManager.GetCloudTeamId(strDestinationValue);
            }
            else if (destinationType ==  Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script)
            {
                // The module service lookup returns a nullable ID; ?? 0 turns "not found" into 0
                // so it hits the same null result as a non-positive ID.
                iDestinationID = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceIDByConfigName("ScriptingHost", strDestinationValue) ?? 0;
            }

            // Example: a User name that matches no profile makes GetProfileId return something not
            // above zero, and the caller gets null rather than that number.
            if (iDestinationID > 0)
            {
                return iDestinationID;
            }

            return null;
        }

        /// <summary>
        /// AutoCloseOnDelivery maps to None; actions other than the three listed return
        /// defaultValue, so the caller decides the fallback.
        /// </summary>
        public static Evtaria.Xml.Meta.EnterpriseAlert.EAWorkflowActions ConvertWorkflowAction(Evtaria.Common.Definitions.EnterpriseAlert.WorkflowActions action, Evtaria.Xml.Meta.EnterpriseAlert.EAWorkflowActions defaultValue)
        {
            switch (action)
            {
                case Evtaria.Common.Definitions.EnterpriseAlert.WorkflowActions.Ack:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EAWorkflowActions.Ack;
                case Evtaria.Common.Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EAWorkflowActions.None;
                case Evtaria.Common.Definitions.EnterpriseAlert.WorkflowActions.Resolve:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EAWorkflowActions.Resolve;
            }
            return defaultValue;
        }

        /// <summary>
        /// Only Escalation, Broadcast and OnCall have team equivalents; OnCall maps to On_Call, and
        /// User, Feed, Address, CloudTeam or None return defaultValue.
        /// </summary>
        public static  Evtaria.Xml.Meta.EnterpriseAlert.EATeamProcedures ConvertTeamProcedure(PolicyProcedures procedure, Evtaria.Xml.Meta.EnterpriseAlert.EATeamProcedures defaultValue)
        {
            switch (procedure)
            {
                case PolicyProcedures.Escalation:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EATeamProcedures.Escalation;
                case PolicyProcedures.Broadcast:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EATeamProcedures.Broadcast;
                case PolicyProcedures.OnCall:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EATeamProcedures.On_Call;
            }
            return defaultValue;
        }

        /// <summary>
        /// Only Low and Major are translated; any other severity returns the caller's default.
        /// </summary>
        public static Evtaria.Xml.Meta.EnterpriseAlert.EAAlertSeverities ConvertSeverity(Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities severity, Evtaria.Xml.Meta.EnterpriseAlert.EAAlertSeverities defaultValue)
        {
            switch (severity)
            {
                case Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Low:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EAAlertSeverities.Low;
                case Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Major:
                    return Evtaria.Xml.Meta.EnterpriseAlert.EAAlertSeverities.Major;
            }
            return defaultValue;
        }

        /// <summary>
        /// Several destination types share an entity type: Location and EscalationChain give Team,
        /// SuperGroup and CloudSchedule give Schedule, and CloudTeam, CloudLocation and
        /// CloudService give CloudTeam; Composition and any unlisted type give None.
        /// </summary>
        public static Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes ConvertPolicyDestinationTypeToEntityType(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes recipientType)
        {
            switch (recipientType)
            {
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Composition:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.None;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudSchedule:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Schedule;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudTeam:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SubscriptionFeed:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Feed;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Location:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Team;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudLocation:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudService:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Script;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Schedule;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EscalationChain:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Team;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.User:
                    return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.User;
            }
            return Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.None;
        }

        /// <summary>
        /// Composition maps to param; types without a case, such as Script, Address, CloudLocation
        /// or CloudSchedule, map to unknown.
        /// </summary>
        public static PolicyAddressTypes ConvertPolicyDestinationTypeToPolicyAddressType(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes recipientType)
        {
            switch (recipientType)
            {
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Composition:
                    return PolicyAddressTypes.param;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.User:
                    return PolicyAddressTypes.user;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Location:
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EscalationChain:
                    return PolicyAddressTypes.team;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup:
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudService:
                    return PolicyAddressTypes.schedule;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SubscriptionFeed:
                    return PolicyAddressTypes.feed;
                case Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudTeam:
                    return PolicyAddressTypes.cloudteam;
            }

            return PolicyAddressTypes.unknown;
        }

        /// <summary>
        /// Plain numeric cast with no range check, so it depends on both enums giving the same
        /// numbers to the same members; a value with no matching member passes through unchanged.
        /// </summary>
        public static Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes ConvertRecipientTypeToPolicyDestinationType(RecipientTypes recipientType)
        {
            return (Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes)recipientType;
        }

        /// <summary>
        /// Groups recipient types the same way the GetDestinationID overloads do: EscalationChain
        /// and Location give Team, SuperGroup and CloudService give Schedule.
        /// </summary>
        public static DestinationParamTypes ConvertToDestinationParamType(RecipientTypes recipientType)
        {
            switch (recipientType)
            {
                case RecipientTypes.EscalationChain:
                case RecipientTypes.Location:
                    return DestinationParamTypes.Team;
                case RecipientTypes.SuperGroup:
                case RecipientTypes.CloudService:
                    return DestinationParamTypes.Schedule;
                case RecipientTypes.SubscriptionFeed:
                    return DestinationParamTypes.Feed;
                case RecipientTypes.CloudTeam:
                    return DestinationParamTypes.CloudTeam;
                case RecipientTypes.User:
                    return DestinationParamTypes.User;
            }

            return DestinationParamTypes.Unknown;
        }

        /// <summary>
        /// Rebuilds a recipient type from the stored address type, procedure and broadcast flag; a
        /// param address with a known param type is first rewritten to the matching address type
        /// and then handled like a direct address.
        /// </summary>
        public static RecipientTypes ConvertToRecipientType(PolicyAddressTypes destinationAddressType, PolicyProcedures policyProcedure, Evtaria.Xml.Meta.EnterpriseAlert.EABroadcastOptions broadcastOptions, DestinationParamTypes? paramType)
        {
            if (destinationAddressType == PolicyAddressTypes.param && paramType != null)
            {
                // convert param type when destination is event parameter
                
                switch (paramType.Value)
                {
                    case DestinationParamTypes.Schedule:
                        destinationAddressType = PolicyAddressTypes.schedule;
                        break;
                    case DestinationParamTypes.Feed:
                        destinationAddressType = PolicyAddressTypes.feed;
                        break;
                    case DestinationParamTypes.Team:
                        destinationAddressType = PolicyAddressTypes.team;
                        break;
                    case DestinationParamTypes.CloudTeam:
                        destinationAddressType = PolicyAddressTypes.cloudteam;
                        break;
                    case DestinationParamTypes.User:
                        destinationAddressType = PolicyAddressTypes.user;
                        break;
                    // other param types should be handled as param
                }
            }
            // Unknown is kept only where no case below assigns another value; every branch in the
            // switch sets recipientType.
            RecipientTypes recipientType = RecipientTypes.Unknown;
            switch (destinationAddressType)
            {
                case PolicyAddressTypes.user:
                    recipientType = RecipientTypes.User;
                    break;
                case PolicyAddressTypes.team:
                    // The IsBroadcast flag wins over the procedure: with the flag set a team
                    // always becomes EscalationChain; without it only Broadcast gives
                    // EscalationChain and every other procedure gives Location.
                    if ((broadcastOptions & Evtaria.Xml.Meta.EnterpriseAlert.EABroadcastOptions.IsBroadcast) != 0)
                    { recipientType = RecipientTypes.EscalationChain; }
                    else
                    {
                        switch (policyProcedure)
                        {
                            case PolicyProcedures.Escalation:
                                recipientType = RecipientTypes.Location;
                                break;
                            case PolicyProcedures.Broadcast:
                                recipientType = RecipientTypes.EscalationChain;
                                break;
                            case PolicyProcedures.OnCall:
                                recipientType = RecipientTypes.Location;
                                break;
                            default:
                                recipientType = RecipientTypes.Location;
                                break;
                        }
                    }
                    break;
                case PolicyAddressTypes.schedule:
                    // Schedule mirrors the team rule: the broadcast flag or a Broadcast procedure
                    // gives SuperGroup, anything else gives CloudService.
                    if ((broadcastOptions & Evtaria.Xml.Meta.EnterpriseAlert.EABroadcastOptions.IsBroadcast) != 0)
                    { recipientType = RecipientTypes.SuperGroup; }
                    else
                    {
                        switch (policyProcedure)
                        {
                            case PolicyProcedures.Escalation:
                                recipientType = RecipientTypes.CloudService;
                                break;
                            case PolicyProcedures.Broadcast:
                                recipientType = RecipientTypes.SuperGroup;
                                break;
                            case PolicyProcedures.OnCall:
                                recipientType = RecipientTypes.CloudService;
                                break;
                            default:
                                recipientType = RecipientTypes.CloudService;
                                break;
                        }
                    }
                    break;
                case PolicyAddressTypes.feed:
                    recipientType = RecipientTypes.SubscriptionFeed;
                    break;
                case PolicyAddressTypes.cloudteam:
                    recipientType = RecipientTypes.CloudTeam;
                    break;

                // Reached for user-less addresses such as unknown or param without a mapped param
                // type; the broadcast flag gives EscalationChain, Address gives Unknown, and an
                // unlisted procedure, including None, gives User.
                default:
                    if ((broadcastOptions & Evtaria.Xml.Meta.EnterpriseAlert.EABroadcastOptions.IsBroadcast) != 0)
                    {
                        recipientType = RecipientTypes.EscalationChain;
                    }
                    else
                    {
                        switch (policyProcedure)
                        {
                            case PolicyProcedures.Escalation:
                                recipientType = RecipientTypes.Location;
                                break;
                            case PolicyProcedures.Broadcast:
                                recipientType = RecipientTypes.EscalationChain;
                                break;
                            case PolicyProcedures.OnCall:
                                recipientType = RecipientTypes.Location;
                                break;
                            case PolicyProcedures.Address:
                                recipientType = RecipientTypes.Unknown;
                                break;
                            case PolicyProcedures.Feed:
                                recipientType = RecipientTypes.SubscriptionFeed;
                                break;
                            case PolicyProcedures.CloudTeam:
                                recipientType = RecipientTypes.SubscriptionFeed;
                                break;
                            default:
                                recipientType = RecipientTypes.User;
                                break;
                        }
                    }
                    break;
            }

            return recipientType;
        }

        /// <summary>
        /// Passes null for the two trailing filter arguments of the data-manager count.
        /// </summary>
        public static int GetPoliciesCount(int userId, ScopeTypes scope, bool isGSA)
        {
            return Evtaria.DataAccess.EA.Policies.PolicyDataManager.GetPoliciesCount(userId, scope, isGSA, null, null);
        }

        /// <summary>
        /// Returns -1 for a null provider, 0 for provider types other than InternalForward,
        /// Exchange, EMail and RestMail, and otherwise the number of policies whose stored
        /// condition, group name or service ID changed.
        /// </summary>
        public static int UpdateSourceServiceInPolicies(string serviceNameOld, string serviceNameNew, string serviceId, EventProviderInfo eventProvider)
        {
            if (eventProvider == null)
            {
                return -1;
            }

            if (eventProvider.Type != Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.InternalForward 
                && eventProvider.Type != Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.Exchange 
                && eventProvider.Type != Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.EMail 
                && eventProvider.Type != Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.RestMail)
            {
                return 0;
            }

            // A database EventProvider is filled from the info object so it can be handed to the
            // condition builder and its Name and ServiceID compared with each policy.
            var dbEventProvider = new Evtaria.DataAccess.EA.Database.EventProvider();
            dbEventProvider.Update(eventProvider);

            var updatedPolicies = new List<Evtaria.DataAccess.EA.Database.Policy>();
            var policies = Evtaria.DataAccess.EA.Policies.PolicyDataManager.GetAllPoliciesForEventProvider(eventProvider.ID, null);

            if (eventProvider.Type == Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.InternalForward)
            {
                foreach (var policy in policies)
                {
                    //match service id or the older version: service name in the condition
                    if (string.IsNullOrEmpty(policy.ServiceID) || policy.ServiceID == serviceId)
                    {
                        var xml = policy.Condition;
                        var conditionsBuilder = XslConditionsBuilder.ParseXslString(xml, 0);

                        // Only policies with no ServiceID can be skipped here: if the parsed
                        // condition holds no service ID, the policy is kept only when its source
                        // service address exists and names serviceNameOld; if the condition holds
                        // a service ID, it must equal serviceId.
                        if (string.IsNullOrEmpty(policy.ServiceID) && (
                                string.IsNullOrWhiteSpace(conditionsBuilder.ServiceID)
                                    ? string.IsNullOrEmpty(conditionsBuilder.GetSourceServiceAddress())
                                      || Evtaria.Xml.ModuleServiceAddress.FromString(conditionsBuilder.GetSourceServiceAddress()).ServiceName != serviceNameOld
                                    : conditionsBuilder.ServiceID != serviceId))
                            continue;

                        // Setting the provider and service ID before regenerating means the new
                        // XSL text already carries the current provider and service.
                        conditionsBuilder.Provider = dbEventProvider;
                        conditionsBuilder.ServiceID = serviceId;
                        var xsl = conditionsBuilder.GetXslDocument().ToString();
                        // Policies are saved only when something actually differs, so the returned
                        // count and the refresh list include just real changes.
                        if (policy.Condition != xsl ||
                            policy.Groupname != dbEventProvider.Name ||
                            policy.ServiceID != serviceId)
                        {
                            policy.Condition = xsl;
                            policy.Groupname = dbEventProvider.Name;
                            policy.ServiceID = serviceId;

                            Evtaria.DataAccess.EA.Policies.PolicyDataManager.UpdatePolicy(policy);
                            updatedPolicies.Add(policy);
                        }
                    }
                }
            }
            else if (eventProvider.Type == Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.EMail
                || eventProvider.Type == Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.RestMail
                || eventProvider.Type == Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.Exchange)
            {
                // Mail-type providers rewrite every policy of the provider, taking the service ID
                // from dbEventProvider rather than from the serviceId argument.
                foreach (var policy in policies)
                {
                    var xml = policy.Condition;
                    var conditionsBuilder = XslConditionsBuilder.ParseXslString(xml, 0, dbEventProvider, dbEventProvider.ServiceID, null);

                    var xsl = conditionsBuilder.GetXslDocument().ToString();
                    if (policy.Condition != xsl ||
                        policy.Groupname != dbEventProvider.Name ||
                        policy.ServiceID != dbEventProvider.ServiceID)
                    {
                        policy.Condition = xsl;
                        policy.Groupname = dbEventProvider.Name;
                        policy.ServiceID = dbEventProvider.ServiceID;

                        Evtaria.DataAccess.EA.Policies.PolicyDataManager.UpdatePolicy(policy);
                        updatedPolicies.Add(policy);
                    }
                }
            }

            // One refresh command carries all changed IDs; when nothing changed no command is sent
            // and the method returns 0.
            if (updatedPolicies.Any())
            {
                SendRefreshPoliciesCommand(updatedPolicies.Select(p => p.ID).ToList());
            }

            return updatedPolicies.Count;
        }
    }
}
