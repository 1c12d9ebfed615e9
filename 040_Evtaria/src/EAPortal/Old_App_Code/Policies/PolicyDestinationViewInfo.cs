using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Evtaria.AppLogic;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Policies;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using EAPortal.WebRoot.controls.policy;

namespace EAPortal.Old_App_Code.Policies
{
    /// <summary>
    /// Represents the ViewInfo of a PolicyDestination
    /// </summary>
    public class PolicyDestinationViewInfo : ViewInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the DestinationID.
        /// </summary>
        /// <value>The DestinationID.</value>
        public int DestinationId { get; set; }

        /// <summary>
        /// Gets or sets the PolicyID.
        /// </summary>
        /// <value>The PolicyID.</value>
        public int PolicyId { get; set; }

        /// <summary>
        /// Gets or sets the destination metadata.
        /// </summary>
        /// <value>The DestinationData.</value>
        public PolicyXSLMetaDataDestination DestinationData { get; set; }

        /// <summary>
        /// Gets or sets the Destination as Databound Field.
        /// </summary>
        /// <value>The Destination.</value>
        public DataboundField Destination { get; set; }

        /// <summary>
        /// Gets or sets the Destination's navigation url.
        /// </summary>
        /// <value>The Destination navigation url.</value>
        public string DestinationNavigationUrl { get; set; }

        /// <summary>
        /// Indicates whether the destination assigned to the policy exists/is active or has since been deleted/inactivated.
        /// True indicates that the destination still exists/is active. False indicates that the destination has been deleted/inactivated.
        /// </summary>
        /// <value>The DestinationExists.</value>
        public bool? DestinationExists { get; set; }

        /// <summary>
        /// Gets or sets the selected notification method.
        /// </summary>
        /// <value>The selected notification method.</value>
        public string SelectedNotificationMethod { get; set; }

        /// <summary>
        /// Gets the response timeout as text.
        /// </summary>
        /// <value>The response timeout text.</value>
        public string ResponseTimeoutText { get { return DestinationData.AcknowledgementTimeout != -1 ? DestinationData.AcknowledgementTimeout.ToString() : string.Empty; } private set { } }

        /// <summary>
        /// Indicates if data binding to the field should be done.
        /// </summary>
        /// <value>True, if data binding to the field should be done, otherwise false.</value>
        public bool SelectedNotificationMethodVisible { get; set; }

        /// <summary>
        /// Gets or sets the ChannelVisible.
        /// </summary>
        /// <value>The ChannelVisible.</value>
        public bool ChannelVisible { get; set; }

        /// <summary>
        /// Gets or sets the ResponseTimeoutVisible.
        /// </summary>
        /// <value>The ResponseTimeoutVisible.</value>
        public bool ResponseTimeoutVisible { get; set; }

        /// <summary>
        /// Indicates if the destination can be read.
        /// </summary>
        /// <value>True, destination can be read, otherwise false.</value>
        public bool CanRead { get; set; }

        /// <summary>
        /// Indicates if the destination can be edited.
        /// </summary>
        /// <value>True, destination can be edited, otherwise false.</value>
        public bool CanEdit { get; set; }

        /// <summary>
        /// Gets or sets the Order of the destination.
        /// </summary>
        /// <value>The Order.</value>
        public int Order { get { return DestinationData.Order; } set { DestinationData.Order = value; } }

        /// <summary>
        /// Indciates wheter the Destination is a dummy (test) destination
        /// </summary>
        /// <value>True, if destination is a dummy (test), otherwise false.</value>
        public bool IsDummy { get; set; }

        /// <summary>
        /// Gets the type of the destination.
        /// </summary>
        /// <value>The type of the destination.</value>
        public Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes DestinationType
        {
            get
            {
                // Without metadata, the enum default is returned instead of throwing.
                return (DestinationData == null) ? default(Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes) : DestinationData.DestinationType;
            }
        }

        /// <summary>
        /// Gets the type of the destination address.
        /// </summary>
        /// <value>The type of the destination address.</value>
        public PolicyAddressTypes DestinationAddressType
        {
            get
            {
                return PolicyManager.ConvertPolicyDestinationTypeToPolicyAddressType(DestinationType);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor leaves DestinationData null, so reading Order or
        /// ResponseTimeoutText on such an instance throws until the data is assigned.
        /// </summary>
        public PolicyDestinationViewInfo()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolicyDestinationViewInfo"/> class.
        /// </summary>
        /// <param name="gridView">The GridView to find the DestinationName in</param>
        /// <param name="policyId">The PolicyID to which this PolicyDestination belongs to.</param>
        /// <param name="eventProvider">The EventProvider to which the PolicyDestination will assigned to.</param>
        /// <param name="destination">The PolicyDestination metadata</param>
        public PolicyDestinationViewInfo(GridView gridView, int policyId, EventProvider eventProvider, PolicyXSLMetaDataDestination destination)
        {
            // A destination without an ID gets DestinationId 0.
            this.DestinationId = destination.DestinationID.GetValueOrDefault();
            this.PolicyId = policyId;

            // Read and edit rights are always granted here; nothing in this class narrows them.
            this.CanRead = true;
            this.CanEdit = true;

            var destinationType = destination.DestinationType;
            this.DestinationData = destination;            
            
            Destination = new DataboundField();
            // A provisional text is set from the raw destination, trimmed to fit the first grid
            // column with a -20 width adjustment. The alert type switch below may replace it, and
            // Basic alerts keep it.
            Destination.Text = TextSizeCalculator.Default.GetTextToFit(gridView, 1, destination.Destination, -20);
            Destination.TextTooltip = destination.Destination;

            switch(destination.PolicyAlertType)
            {
                case PolicyAlertTypes.Default:
                   if (destination.Destination != null)
                   {               
                        string destinationDisplay = null;
                        // Parameter-addressed destinations are named from the event parameter they
                        // point to, not from a stored destination record.
                        if (destination.DestinationAddressType == PolicyAddressTypes.param)
                        {
                            EventParameter eventParameter = null;
                            if (destination.Destination.IsEventParameter)
                            {
                                eventParameter = destination.Destination.EventParameter;
                            }
                            else if (destination.Destination.IsParameterComposition)
                            {
                                // For a composition, only the first parameter part is used to find
                                // the display name.
                                var cp = destination.Destination.Composition.FirstOrDefault(c => c.Type == CompositionContentPartTypes.Parameter);
                                if (cp != null && cp.Parameter != null && !string.IsNullOrEmpty(cp.Parameter.XPath))
                                {
                                    // The parameter is looked up first within this policy's event
                                    // provider, then without one, so a parameter defined outside
                                    // the provider can still be named.
                                    eventParameter = Evtaria.Web.UI.Policies.EventParameterManager.GetEventParameterByXPath(cp.Parameter.XPath, eventProvider);
                                    if (eventParameter == null)
                                    {
                                        eventParameter = Evtaria.Web.UI.Policies.EventParameterManager.GetEventParameterByXPath(cp.Parameter.XPath);
                                    }
                                }
                            }

                            // If the composition gave no parameter, or the destination is a plain
                            // value, the destination value itself is used as the parameter path.
                            if (eventParameter == null)
                            {
                                eventParameter = Evtaria.Web.UI.Policies.EventParameterManager.GetEventParameterByXPath(destination.Destination.Value, eventProvider);
                                if (eventParameter == null)
                                {
                                    eventParameter = Evtaria.Web.UI.Policies.EventParameterManager.GetEventParameterByXPath(destination.Destination.Value);
                                    //if still null, its an orphaned parameter. Use Xpath as Name
                                    if (eventParameter == null)
                                    {
                                        eventParameter = new EventParameter { DisplayName = destination.Destination.Value };
                                    }
                                }
                            }
                            var parameterName = eventParameter == null ? destination.Destination.Value : eventParameter.ParameterDisplayName;
                            if (!string.IsNullOrEmpty(parameterName))
                            {
                                // The parameter name is used as a resource key; when no localized
                                // string exists, the name itself is shown.
                                destinationDisplay = StringTable.ResourceManager.GetString(parameterName);
                                if (string.IsNullOrEmpty(destinationDisplay))
                                {
                                    destinationDisplay = parameterName;
                                }
                            }
                        }
                        else if(destination.DestinationID.HasValue)
                        {
                            // Non-parameter destinations need a DestinationID to look up their
                            // display text; without one the raw value is used below.
                            destinationDisplay = PolicyDataManager.GetPolicyDestinationDisplay(destination.DestinationType, destination.DestinationID.Value, destination.Destination);
                        }
                        // This is the last fallback, so a Default alert with a destination never
                        // shows an empty name unless its value is empty.
                        if (string.IsNullOrEmpty(destinationDisplay))
                        {
                            destinationDisplay = destination.Destination.Value;
                       }                        
                       Destination.TextTooltip=destinationDisplay;
                       // This call passes no width adjustment, unlike the provisional text above.
                       Destination.Text = TextSizeCalculator.Default.GetTextToFit(gridView, 1, destinationDisplay);
                    }
                    else
                    {
                        Destination.Text = "";
                    }
                break;

                case PolicyAlertTypes.Custom:
                    Destination.TextTooltip = destination.Script;
                    Destination.Text = Evtaria.Web.UI.TextSizeCalculator.Default.GetTextToFit(gridView, 1, destination.Script);
                break;

                case PolicyAlertTypes.Basic:
                break;
            }

            var policyProcedure = PolicyProcedures.None;
            // On-call alerting takes precedence over the procedure derived from workflow type,
            // destination type and alerting time.
            if ((destination.AlertingTime & EAAlertingTimes.OnCall) == EAAlertingTimes.OnCall)
            {
                policyProcedure = PolicyProcedures.OnCall;
            }
            else
            {
                policyProcedure = PolicyManager.GetPolicyProcedure(destination.WorkflowType, destinationType, destination.AlertingTime);
            }

            // Notify all channels overrides any earlier procedure, including on-call, and shows
            // the destination as a voice conference.
            if ((destination.BroadcastOptions & EABroadcastOptions.NotifyAllChannels) == EABroadcastOptions.NotifyAllChannels)
            {
                policyProcedure = PolicyProcedures.VoiceConference;
            }

            SelectedNotificationMethodVisible = false;
            if (policyProcedure != PolicyProcedures.None)
            {                
                SelectedNotificationMethod = policyProcedure.ToString();
                // The method column is hidden for User and CloudTeam procedures and for
                // phone-response and web-response destinations. When the procedure is None, no
                // method text is set and the column stays hidden.
                SelectedNotificationMethodVisible = policyProcedure != PolicyProcedures.User && policyProcedure != PolicyProcedures.CloudTeam && destination.DestinationType != PolicyDestinationTypes.PHONERESPONSE && destination.DestinationType != PolicyDestinationTypes.WEBRESPONSE;
            }

            // Channel visibility is worked out even when the procedure is None; it is hidden only
            // for phone-response destinations and CloudTeam.
            ChannelVisible = destination.DestinationType != PolicyDestinationTypes.PHONERESPONSE && policyProcedure != PolicyProcedures.CloudTeam;
            // The final argument is passed as true for every destination built here.
            ResponseTimeoutVisible = PolicyUIManager.IsAcknowledgementTimeOutVisible(destination.PolicyAlertType, destination.WorkflowAction, destination.DestinationAddressType, destination.PolicyProcedure, true);

            //check if destination exists, if not set destination exists to false
            var destinationExists = false;
            var destinationNavigationUrl = string.Empty;            
            // The destination type is passed as its integer value. The call reports both whether
            // the destination still exists and the link to it.
            PolicyUIManager.GetDestinationNavigationInfo(destination.DestinationID, (int)destination.DestinationType, out destinationExists, out destinationNavigationUrl);
            DestinationExists = destinationExists;
            DestinationNavigationUrl = destinationNavigationUrl;
            
            //Check if destination exists, if not, then use INACTIVE icon.
            var destinationIcon = PolicyUIManager.GetDestinationIcon((int)destination.DestinationType, destination.Destination, destinationExists);
            Destination.ImageUrl = destinationIcon.ImageUrl;
            Destination.ImageTooltip = destinationIcon.ToolTip;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates PolicyDestination ViewInfos by policy.
        /// </summary>
        /// <param name="gridView">The GridView to find the PolicyDestination's Destination display in.</param>
        /// <param name="policyXsl">The PolicyEscalation metadata</param>
        /// <returns>A list of PolicyDestination ViewInfos which belong to the PolicyEscalation</returns>
        public static List<PolicyDestinationViewInfo> GetPolicyDestinationViewInfosByPolicy(GridView gridView, PolicyXSLMetaData policyXsl)
        {
            var destinationViewInfos = new List<PolicyDestinationViewInfo>();

            // Only multi-destination escalation policies produce rows; a null policy or any other
            // policy type yields an empty list, never null.
            if (policyXsl != null && policyXsl.AlertPolicyDestinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert)
            {
                // A policy holding at most one destination yields rows only when its primary
                // destination has an address set, so an unconfigured single destination shows as
                // an empty grid.
                if (policyXsl.Destinations.Count > 1 || policyXsl.PrimaryDestination.Destination != null)
                {
                    // Rows are ordered by escalation order so the grid matches the sequence in
                    // which destinations are notified; destinations with equal Order keep their
                    // stored order.
                    foreach (var destination in policyXsl.Destinations.OrderBy(d => d.Order))
                    {
                        // A policy that has no Id yet, such as one still being created, passes -1
                        // as the policy id.
                        destinationViewInfos.Add(new PolicyDestinationViewInfo(gridView, policyXsl.Id.HasValue ? policyXsl.Id.Value : -1, policyXsl.EventProvider, destination));
                    }
                }  
            }

            return destinationViewInfos;
        } 
        #endregion
    }
}
