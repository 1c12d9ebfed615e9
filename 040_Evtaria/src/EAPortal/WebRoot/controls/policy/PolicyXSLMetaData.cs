/*
 * Turns a policy's XSL transform into an editable object model and writes that model back into a
 * transform document. FromPolicy checks that both the Condition and Transform XSL parse, resolves
 * the event provider, then FromXsl reads header fields, mm_meta items and per-destination rule
 * fragments into properties. ToXsl, ToPolicy and RecreateXslTransform rebuild a transform from
 * those properties, and UpdatePolicyProperties copies primary-destination values onto the Policy's
 * own fields. A static background thread runs that parse-and-copy for every newly imported policy,
 * with at most one thread at a time and no new run within two minutes of the last completed one.
 * Serialization stores only the transform XML and rebuilds the object from it through FromXsl.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.ExceptionHandling;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Web;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Modules;
using Evtaria.Web.UI.Policies;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Xml.UserMessages;
using Evtaria.Xml.Xsl;
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace EAPortal.WebRoot.controls.policy
{
    /// <summary>
    /// Editable view of one policy's transform, holding alert settings plus an ordered list of
    /// destinations. Each destination is created with a reference back to this object. The first
    /// entry of that list acts as the primary destination.
    /// </summary>
    [Serializable]
    public class PolicyXSLMetaData : ISerializable
    {

        #region Properties

        /// <summary>
        /// Set by FromPolicy and used for PolicyName and Id. The serialization constructor does not
        /// set it, so it stays null after deserialization.
        /// </summary>
        public Policy Policy { get; set; }

        /// <summary>
        /// Returns an empty string when no Policy is attached. ToXsl_SetDefaultProperties writes
        /// this value into the strref header attribute.
        /// </summary>
        public string PolicyName
        {
            get
            {
                if (Policy != null)
                    return Policy.Name;
                return string.Empty;
            }
        }

        public int? Id
        {
            get
            {
                if (Policy == null)
                    return null;
                return Policy.ID;
            }
        }

        /// <summary>
        /// Resolved by LoadEventProvider, and null when the lookup fails. A DirectAlert provider
        /// changes the destination-type decision and the subject, body and attachment output of
        /// ToXsl.
        /// </summary>
        public EventProvider EventProvider { get; set; }

        /// <summary>
        /// Set only for ScriptResult providers, where it is parsed from the provider's name.
        /// Otherwise it keeps its default value.
        /// </summary>
        public MediaType.MediaTypes EventProviderMedia { get; set; }

        /// <summary>
        /// Filled from the from header by FromXsl_ParseOriginator. ToXsl writes the from header
        /// from OriginatorAddress instead.
        /// </summary>
        public XSLTransformItem<string> Originator { get; set; }

        public PolicyAddress OriginatorAddress { get; set; }

        /// <summary>
        /// Stored in EATicketDuplicateCheck as seconds: -1 means on with no set period, 0 means
        /// off, and a positive number means on for that many seconds.
        /// </summary>
        public bool DuplicateSupression { get; set; }

        public TimeSpan? DuplicateSupressionSpecificPeriod { get; set; }

        /// <summary>
        /// Null when EATicketDuplicateCheck-style parsing of EAWaitForRecovery yields a negative
        /// number. When null, ToXsl_SetRecoveryTime writes no node.
        /// </summary>
        public TimeSpan? RecoveryTime { get; set; }

        public EADelayAlertUntil DelayAlertUntil { get; set; }

        public bool OnlyBasicMessagesAllowed { get; set; }

        /// <summary>
        /// Written back, together with MinPolicyMatchesInterval, only when it is greater than zero.
        /// </summary>
        public int MinPolicyMatches { get; set; }

        public int MinPolicyMatchesInterval { get; set; }

        /// <summary>
        /// ReIterate and MaxReIterations are read and written only for
        /// MultiDestinationEscaltionAlert policies.
        /// </summary>
        public bool ReIterate { get; set; }

        public int MaxReIterations { get; set; }

        /// <summary>
        /// SubjectXml and BodyXml hold the raw inner XML of the subject attribute and of mm_body.
        /// ToXsl_SetCompositionFields puts them back unchanged.
        /// </summary>
        public string SubjectXml { get; set; }

        public string BodyXml { get; set; }

        /// <summary>
        /// Consulted only for DirectAlert providers. When true, BodyXml is written as the body;
        /// when false, the body selects the provider's MessageText parameter.
        /// </summary>
        public bool UseBodyXmlInCallouts { get; set; }

        /// <summary>
        /// Must be non-null whenever ToXsl_SetCompositionFields runs, because its Length is read
        /// there. An empty value removes the attachments node.
        /// </summary>
        public string AttachmentsXml { get; set; }

        public string AlertingLanguage { get; set; }

        /// <summary>
        /// Checks run in order and the first match wins. Reading PrimaryDestination can add an
        /// empty destination to the list. Example: with a NotificationChannel target, a provider
        /// that is not DirectAlert, address type param and procedure Feed, the result is OneWay
        /// before OnlyBasicMessagesAllowed is ever checked.
        /// </summary>
        public AlertPolicyDestinationTypes AlertPolicyDestinationType
        {
            get
            {
                if (this.PrimaryDestination.EventTargetType == EventTargetTypes.ScriptingHost)
                    return AlertPolicyDestinationTypes.Script;
                if (this.PrimaryDestination.EventTargetType == EventTargetTypes.NotificationChannel)
                {
                    if (EventProvider != null && EventProvider.ProviderType == EventProviderTypes.DirectAlert)
                        return AlertPolicyDestinationTypes.SingleDestinationAlert;
                    if (this.PrimaryDestination.DestinationAddressType == PolicyAddressTypes.feed)
                        return AlertPolicyDestinationTypes.OneWay;
                    if (this.PrimaryDestination.DestinationAddressType == PolicyAddressTypes.param)
                    {
                        if (this.PrimaryDestination.PolicyProcedure == PolicyProcedures.Address
                            || this.PrimaryDestination.PolicyProcedure == PolicyProcedures.Feed)
                            return AlertPolicyDestinationTypes.OneWay;
                    }
                    if (OnlyBasicMessagesAllowed)
                        return AlertPolicyDestinationTypes.OneWay;
                    return AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert;
                }
                return AlertPolicyDestinationTypes.Unknown;
            }
        }

        /// <summary>
        /// FromXsl clears this list and then replaces it with a copy sorted by Order. Because the
        /// list object is replaced, callers should not keep a reference to it across parsing.
        /// </summary>
        public List<PolicyXSLMetaDataDestination> Destinations
        {
            get;
            private set;
        }

        /// <summary>
        /// Never returns null: on an empty list the getter first adds a new destination bound to
        /// this object. Even read-only use can therefore grow the list from zero entries to one.
        /// </summary>
        public PolicyXSLMetaDataDestination PrimaryDestination
        {
            get
            {
                if (Destinations.Count == 0)
                {
                    Destinations.Add(new PolicyXSLMetaDataDestination(this));
                }

                return Destinations[0];
            }
        }

        /// <summary>
        /// Parsed from the semicolon-separated EATicketDuplicateCheckParams value. The list itself
        /// cannot be reassigned; parsing clears it and refills it in place.
        /// </summary>
        public List<string> DuplicateSuppressionParameters { get; } = new List<string>();

        #endregion Properties

        #region Construction

        /// <summary>
        /// Every other member depends on Destinations being non-null, and the serialization
        /// constructor chains here for that reason.
        /// </summary>
        public PolicyXSLMetaData()
        {
            Destinations = new List<PolicyXSLMetaDataDestination>();
        }
        #endregion Construction

        /// <summary>
        /// Looks up the provider by EventProviderID when the policy has one, and by Groupname only
        /// otherwise. Any exception during lookup leaves EventProvider null instead of failing the
        /// load.
        /// </summary>
        private void LoadEventProvider(Policy policy)
        {
            try
            {
                if (policy.EventProviderID.HasValue == true)
                {
                    EventProvider = EventProviderManager.GetEventProviderByID(policy.EventProviderID.Value);
                }
                else
                {
                    if (!string.IsNullOrEmpty(policy.Groupname))
                        EventProvider = EventProviderManager.GetEventProviderByName(policy.Groupname, false);
                }
            }
            catch
            {
                EventProvider = null;
            }

            // Media is derived only for ScriptResult providers, from the provider's name.
            if (EventProvider != null && EventProvider.ProviderType == EventProviderTypes.ScriptResult)
            {
                EventProviderMedia = MediaType.MediaTypesFromString(EventProvider.Name);
            }
        }

        /// <summary>
        /// Returns null for a null policy. It throws XmlException when either XSL does not parse.
        /// The Condition document is only checked for validity and is not used afterwards.
        /// LoadEventProvider must run before FromXsl, because transform-item lookup and
        /// AlertPolicyDestinationType both read EventProvider.
        /// </summary>
        public static PolicyXSLMetaData FromPolicy(Policy policy)
        {
            if (policy == null)
                return null;

            PolicyXSLMetaData p = new PolicyXSLMetaData { Policy = policy };

            XslDocument conditionXsl = new XslDocument();
            if (!conditionXsl.SetXml(policy.Condition))
            {
                throw new System.Xml.XmlException("XSL Condition is invalid");
            }

            XslDocument transformXsl = new XslDocument();
            if (!transformXsl.SetXml(policy.Transform))
            {
                throw new System.Xml.XmlException("XSL Transform is invalid");
            }

            p.LoadEventProvider(policy);

            p.FromXsl(transformXsl);

            return p;
        }

        /// <summary>
        /// Copies primary-destination values onto the Policy's own fields without touching
        /// Transform. Destination and ServiceTo keep their existing values when the new value is
        /// empty and the old one is not. Both fields end up non-null.
        /// </summary>
        public void UpdatePolicyProperties(Policy policy)
        {
            policy.DestinationID = this.PrimaryDestination.DestinationID;
            // A Category destination type only overwrites the policy when the policy has no
            // destination type yet.
            if (this.PrimaryDestination.DestinationType != PolicyDestinationTypes.Category || policy.DestinationType.HasValue == false)
                policy.DestinationType = (int)this.PrimaryDestination.DestinationType;

            if (!string.IsNullOrEmpty(this.PrimaryDestination.Destination.Value) || string.IsNullOrEmpty(policy.Destination))
                policy.Destination = this.PrimaryDestination.Destination.Value;
            // When the destination is bound to an event parameter, that parameter's display name
            // replaces the plain destination value set just above.
            if (PrimaryDestination.Destination.EventParameter != null)
                policy.Destination = PrimaryDestination.Destination.EventParameter.DisplayName;
            if (policy.Destination == null)
                policy.Destination = string.Empty;

            // A null provider leaves the policy's existing provider untouched.
            if (EventProvider != null)
                policy.EventProvider = EventProvider;

            if (!string.IsNullOrEmpty(this.PrimaryDestination.EventTargetAdress.ToString()) || string.IsNullOrEmpty(policy.ServiceTo))
                policy.ServiceTo = this.PrimaryDestination.EventTargetAdress.ToString();
            if (policy.ServiceTo == null)
                policy.ServiceTo = string.Empty;
        }

        /// <summary>
        /// Rebuilds the transform from the current properties and replaces Policy.Transform with
        /// it. Column values such as Destination are updated separately by UpdatePolicyProperties.
        /// </summary>
        public void ToPolicy(Policy policy)
        {
            XslDocument transformXsl = PolicyManager.NewTransformXslDocument();
            ToXsl(transformXsl);
            policy.Transform = transformXsl.ToString();
        }

        /// <summary>
        /// Header and meta fields are parsed first. After that, destinations come either from
        /// mm_alert_destinations or from the whole transform, and escalation settings are read
        /// last. Those last settings depend on AlertPolicyDestinationType, which needs the primary
        /// destination to be parsed already.
        /// </summary>
        private void FromXsl(XslDocument xslTransform)
        {
            FromXsl_ParseRecoveryTime(xslTransform);
            FromXsl_ParseDuplicateSupression(xslTransform);
            FromXsl_ParseDelayAlertUntil(xslTransform);
            FromXsl_ParseOriginator(xslTransform);

            Destinations.Clear();
            // XPath positions are 1-based. The loop stops at the first missing destination
            // element, so at most 999 destinations are read.
            for (int i = 1; i < 1000; i++)
            {
                string strXPath = string.Format("xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations/destination[{0}]", i);
                XmlElement elementDestination = xslTransform.SelectSingleNode(strXPath) as XmlElement;
                if (elementDestination == null)
                    break;

                // An order attribute that is missing or not numeric leaves the order at 0.
                int id = 0;
                int order = 0;
                XslDocument xslRuleTransform = XslDocument.CreateRuleTransformDocument();
                foreach (XmlAttribute attr in elementDestination.Attributes)
                {
                    if (attr.Name == "id")
                    {
                        int.TryParse(attr.Value, out id);
                    }
                    else if (attr.Name == "order")
                    {
                        int.TryParse(attr.Value, out order);
                    }
                }

                // Each child of the destination element is copied under mm_message of a fresh rule
                // transform. The destination can then parse it like a standalone transform.
                foreach (XmlElement childNode in elementDestination.ChildNodes)
                {
                    xslRuleTransform.AddRawXml("xsl:stylesheet/xsl:template/mm_message", childNode.OuterXml);
                }

                PolicyXSLMetaDataDestination destination = new PolicyXSLMetaDataDestination(this) { Order = order };
                destination.FromXsl(xslRuleTransform);
                Destinations.Add(destination);
            }
            // No destination elements means a single-destination layout, so the primary
            // destination is parsed from the whole transform. For escalation alerts its own
            // re-iteration is then turned off, with MaxReIterations set to -1.
            if (Destinations.Count == 0)
            {
                PrimaryDestination.FromXsl(xslTransform);
                if (this.AlertPolicyDestinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert)
                {
                    PrimaryDestination.ReIterate = false;
                    PrimaryDestination.MaxReIterations = -1;
                }
            }
            else
            {
                // OrderBy keeps equal orders in document sequence. Example: orders 2, 0, 1 become
                // 0, 1, 2.
                Destinations = Destinations.OrderBy(d => d.Order).ToList();
            }

            if (this.AlertPolicyDestinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert)
            {
                // ReIterate is true only when the stored value is exactly 1.
                ReIterate = xslTransform.GetNodeIntValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAReIterateTicket\"]/value") == 0x01;
                MaxReIterations = xslTransform.GetNodeIntValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMaxReIterations\"]/value");
                // A stored 0 is normalised to -1, so "not set" and "unlimited" read back the same
                // way.
                if (MaxReIterations == 0)
                {
                    MaxReIterations = -1;
                }
            }

            SubjectXml = xslTransform.GetInnerXml("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]");
            BodyXml = xslTransform.GetInnerXml("xsl:stylesheet/xsl:template/mm_message/mm_body");
            AttachmentsXml = xslTransform.GetInnerXml("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value");
            AlertingLanguage = xslTransform.GetNodeValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertingLanguage\"]/value");

            MinPolicyMatches = xslTransform.GetNodeIntValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMinPolicyMatches\"]/value");
            MinPolicyMatchesInterval = xslTransform.GetNodeIntValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMinPolicyMatchesInterval\"]/value");
        }

        /// <summary>
        /// Produces exactly one of three outcomes: an empty value, an event parameter or literal
        /// value, or a composition parsed from the from header.
        /// </summary>
        private void FromXsl_ParseOriginator(XslDocument xslTransform)
        {
            Originator = new XSLTransformItem<string>();
            EventParameter eventParameter;
            string strValue;
            string from = FromXsl_ParseTransformItem(xslTransform,
                                                     "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]",
                                                     out eventParameter,
                                                     out strValue);
            if (string.IsNullOrEmpty(from))
            {
                Originator.Value = string.Empty;
                return;
            }

            // An expression containing substring is never treated as a plain parameter or literal.
            // Clearing both outputs forces the composition branch below.
            if (from.ToLower().Contains("substring"))
            {
                eventParameter = null;
                strValue = null;
            }

            if (eventParameter == null && strValue == null && !string.IsNullOrEmpty(from))
            {
                CompositionXMLManager compositionXmlManager = new CompositionXMLManager();
                Originator.Composition =
                    compositionXmlManager.ParseFromXML(
                                                    xslTransform,
                                                    "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]", true);
            }
            else
            {
                Originator.EventParameter = eventParameter;
                Originator.Value = strValue;
            }
        }

        /// <summary>
        /// Example: a stored 300 gives a RecoveryTime of 5 minutes, while any negative value gives
        /// null.
        /// </summary>
        private void FromXsl_ParseRecoveryTime(XslDocument xslTransform)
        {
            int seconds = xslTransform.GetNodeIntValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAWaitForRecovery\"]/value");
            if (seconds < 0)
            {
                RecoveryTime = null;
            }
            else
            {
                RecoveryTime = TimeSpan.FromSeconds(seconds);
            }
        }

        /// <summary>
        /// Defaults to NoDelay when the item is missing or empty. A non-empty value is passed to
        /// EnumHelper.ParseToEnum with EADelayAlertUntil.Server as its second argument.
        /// ToXsl_SetDelayAlertUntil writes the numeric enum value back.
        /// </summary>
        private void FromXsl_ParseDelayAlertUntil(XslDocument xslTransform)
        {
            DelayAlertUntil = EADelayAlertUntil.NoDelay;

            string ts = xslTransform.GetNodeValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EADelayAlertUntil\"]/value");
            if (!string.IsNullOrEmpty(ts))
            {
                DelayAlertUntil = Evtaria.Common.Conversion.EnumHelper.ParseToEnum(ts, EADelayAlertUntil.Server);
            }
        }

        /// <summary>
        /// Example: 3600 turns suppression on with a 1-hour period, 0 turns it off, and -1 turns it
        /// on with no period.
        /// </summary>
        private void FromXsl_ParseDuplicateSupression(XslDocument xslTransform)
        {
            int seconds = xslTransform.GetNodeIntValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheck\"]/value");
            if (seconds < 0)
            {
                DuplicateSupression = true;
                DuplicateSupressionSpecificPeriod = null;
            }
            else if (seconds == 0)
            {
                DuplicateSupression = false;
                DuplicateSupressionSpecificPeriod = null;
            }
            else
            {
                DuplicateSupression = true;
                DuplicateSupressionSpecificPeriod = TimeSpan.FromSeconds(seconds);
            }

            DuplicateSuppressionParameters.Clear();
            string duplicateSuppressionParameters = xslTransform.GetNodeValue("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheckParams\"]/value");
            if (!string.IsNullOrEmpty(duplicateSuppressionParameters))
            {
                // Empty entries are dropped. Example: "a;;b;" yields the two entries a and b.
                DuplicateSuppressionParameters.AddRange(duplicateSuppressionParameters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        /// <summary>
        /// Always returns the node's inner XML. The out values are filled only when the node has
        /// fewer than two inner objects. A selection maps to an event parameter, and the first
        /// non-selection object supplies the literal value. Both outputs stay null otherwise.
        /// </summary>
        private string FromXsl_ParseTransformItem(XslDocument xslTransform, string strXPath, out EventParameter eventParameter,
                                         out string strValue)
        {
            eventParameter = null;
            strValue = null;
            System.Collections.ArrayList xmlNodeInnerObjects = xslTransform.GetNodeInnerObjects(strXPath);
            string strInnerXml = xslTransform.GetInnerXml(strXPath);
            if (xmlNodeInnerObjects.Count < 2)
            {
                foreach (object node in xmlNodeInnerObjects)
                {
                    if (node is XslSelection)
                    {
                        // A lookup is only attempted when a provider is known. The first parameter
                        // found wins, and lookup exceptions are swallowed so the item just stays
                        // unresolved.
                        if (eventParameter == null && this.EventProvider != null)
                        {
                            try
                            {
                                string xpath = (node as XslSelection).OriginalSelection;
                                // Parameter XPaths are resolved relative to mm_message. Example:
                                // "mm_header/@x" is looked up as "mm_message/mm_header/@x".
                                if (!xpath.StartsWith("mm_message"))
                                {
                                    xpath = "mm_message/" + xpath;
                                }
                                eventParameter = EventParameterManager.GetEventParameterByXPath(xpath, this.EventProvider);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (string.IsNullOrEmpty(strValue))
                    {
                        strValue = node.ToString();
                    }
                }
            }
            return strInnerXml;
        }

        /// <summary>
        /// Alert-type properties are written first and then the shared fields. Alert types other
        /// than Default and Custom get no alert-type properties at all. Recovery time and duplicate
        /// suppression are written for every alert type.
        /// </summary>
        public void ToXsl(XslDocument xslTransform)
        {
            switch (this.PrimaryDestination.PolicyAlertType)
            {
                case PolicyAlertTypes.Default:
                    ToXsl_SetDefaultProperties(xslTransform);
                    break;
                case PolicyAlertTypes.Custom:
                    ToXsl_SetCustomProperties(xslTransform);
                    break;
            }

            // Custom alerts and DirectAlert providers skip the composed subject, body, language
            // and attachments.
            if (this.PrimaryDestination.PolicyAlertType != PolicyAlertTypes.Custom)
            {
                if (EventProvider == null || EventProvider.ProviderType != EventProviderTypes.DirectAlert)
                {
                    ToXsl_SetCompositionFields(xslTransform);
                }
            }

            ToXsl_SetRecoveryTime(xslTransform);
            ToXsl_SetDuplicateSuppression(xslTransform);

            xslTransform.LoopThroughAllMMXml(false, false);
        }

        /// <summary>
        /// Writes nothing when RecoveryTime is null. Fractions of a second are cut off and negative
        /// spans are clamped to 0. Example: 90.7 seconds is written as "90".
        /// </summary>
        private void ToXsl_SetRecoveryTime(XslDocument transformXsl)
        {
            if (RecoveryTime == null)
            {
                return;
            }

            int seconds = (int)RecoveryTime.Value.TotalSeconds;
            if (seconds < 0)
            {
                seconds = 0;
            }
            string strSeconds = seconds.ToString();

            transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAWaitForRecovery\"]/value");
            transformXsl.AddRawXml("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAWaitForRecovery\"]/value", strSeconds);
        }

        private void ToXsl_SetDelayAlertUntil(XslDocument transformXsl)
        {
            string tsDelayAlertUntil = ((int)DelayAlertUntil).ToString();
            transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EADelayAlertUntil\"]/value", tsDelayAlertUntil);
        }

        /// <summary>
        /// Mirrors FromXsl_ParseDuplicateSupression: off gives "0", and on gives the period in
        /// whole seconds or "-1" when no period is set. Example: 2 hours is written as "7200".
        /// </summary>
        private void ToXsl_SetDuplicateSuppression(XslDocument transformXsl)
        {
            string strSeconds = DuplicateSupression ? "-1" : "0";
            if (DuplicateSupression)
            {
                int? seconds = null;
                if (DuplicateSupressionSpecificPeriod != null)
                {
                    seconds = (int)DuplicateSupressionSpecificPeriod.Value.TotalSeconds;
                }
                if (seconds != null)
                {
                    strSeconds = seconds.Value.ToString();
                }
            }

            transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheck\"]/value");
            transformXsl.AddRawXml("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheck\"]/value", strSeconds);

            // The parameter item is written only while suppression is on, joined with ';' and with
            // no trailing separator. Example: a and b become "a;b".
            if (DuplicateSupression)
            {
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheckParams\"]/value");
                string strParams = string.Empty;
                foreach (string p in DuplicateSuppressionParameters)
                {
                    strParams += string.Format("{0};", p);
                }
                if (!string.IsNullOrEmpty(strParams))
                {
                    strParams = strParams.Remove(strParams.Length - 1, 1);
                }
                transformXsl.AddRawXml("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EATicketDuplicateCheckParams\"]/value", strParams);
            }
        }

        /// <summary>
        /// Clears the subject and, for To workflows, the from header before filling them. The from
        /// header is only filled from a param-type OriginatorAddress with a non-empty address.
        /// </summary>
        private void ToXsl_SetDefaultProperties(XslDocument transformXsl)
        {
            transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]", string.Empty);
            if (PrimaryDestination.WorkflowType == RecipientTypes.To)
            {
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]", "");
                if (OriginatorAddress != null && !string.IsNullOrEmpty(OriginatorAddress.Address))
                {
                    if (OriginatorAddress.AddressType.Value == PolicyAddressTypes.param)
                    {
                        // A composed address escapes its prefix and suffix as XML text and inserts
                        // the parameter markup between them unescaped.
                        if (OriginatorAddress.IsComposed)
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            sb.Append(System.Security.SecurityElement.Escape(OriginatorAddress.Prefix));
                            sb.Append(OriginatorAddress.Parameter);
                            sb.Append(System.Security.SecurityElement.Escape(OriginatorAddress.Suffix));
                            transformXsl.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]",
                                                   sb.ToString());
                        }
                        else
                        {
                            // Addresses starting with mm_message/ become a value-of selection of
                            // the incoming message; any other address is inserted as raw XML.
                            if (OriginatorAddress.Address.StartsWith("mm_message/"))
                            {
                                transformXsl.AddXslValueOf("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]",
                                        OriginatorAddress.Address);
                            }
                            else
                            {
                                transformXsl.AddRawXml("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]",
                                        OriginatorAddress.Address);
                            }
                        }
                    }
                }
            }
            // Non-escalation policies let the primary destination write straight into the main
            // transform. Escalation policies wrap each destination's rule output in its own
            // destination element.
            if (AlertPolicyDestinationType != AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert)
            {
                this.PrimaryDestination.ToXsl(transformXsl);
            }
            else
            {
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations");
                int index = 1;
                foreach (PolicyXSLMetaDataDestination destination in Destinations.OrderBy(d => d.Order))
                {
                    transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations/destination");
                    // The id written is the 1-based position after sorting, not the id that was
                    // parsed. Example: orders 5 and 2 are written as id 1 with order 2 and id 2
                    // with order 5.
                    transformXsl.AddAttribute("xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations/destination[last()]", "id", index.ToString());
                    transformXsl.AddAttribute("xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations/destination[last()]", "order", destination.Order.ToString());
                    XslDocument xslRuleTransform = XslDocument.CreateRuleTransformDocument();
                    destination.ToXsl(xslRuleTransform);
                    XmlElement elementRule = xslRuleTransform.SelectSingleNode("xsl:stylesheet/xsl:template/mm_message") as XmlElement;
                    foreach (XmlNode childNode in elementRule.ChildNodes)
                    {
                        transformXsl.AddRawXml("xsl:stylesheet/xsl:template/mm_message/mm_alert_destinations/destination[last()]", childNode.OuterXml);
                    }
                    index++;
                }
            }
            transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"strref\"]", PolicyName);

            // DirectAlert providers take the subject from the provider's Name parameter and pass
            // incoming attachments through. The body comes from BodyXml or from the MessageText
            // parameter, depending on UseBodyXmlInCallouts.
            if (EventProvider != null && EventProvider.ProviderType == EventProviderTypes.DirectAlert)
            {
                transformXsl.PutNode("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]", string.Empty);

                EventParameter ep = EventProvider.EventParameters.SingleOrDefault(param => param.Name == "Name");
                if (ep != null)
                {
                    transformXsl.AddXslValueOf("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]",
                        ep.ParameterXPath);
                }

                if (UseBodyXmlInCallouts == true)
                {
                    XmlNamespaceManager nm = transformXsl.XmlNamespaceManager;
                    string nsXml = nm.LookupNamespace("xml");
                    string nsXsl = nm.LookupNamespace("xsl");

                    XmlNode nodeBody = ToXsl_EnsureNode(transformXsl, "xsl:stylesheet/xsl:template/mm_message/mm_body");
                    // xml:space="preserve" is added only when mm_body does not already have it, so
                    // repeated writes do not duplicate the attribute.
                    if (nodeBody.Attributes.GetNamedItem("space", nsXml) == null)
                    {
                        transformXsl.AddAttributeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_body", "xml:space", "preserve");
                    }

                    transformXsl.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_body", BodyXml);
                }
                else
                {
                    transformXsl.PutNode("xsl:stylesheet/xsl:template/mm_message/mm_body", string.Empty);
                    EventParameter epBody = EventProvider.EventParameters.SingleOrDefault(param => param.Name == "MessageText");
                    if (epBody != null)
                    {
                        transformXsl.AddXslValueOf("xsl:stylesheet/xsl:template/mm_message/mm_body", epBody.ParameterXPath);
                    }
                }

                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value", string.Empty);
                transformXsl.PutNode("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value", string.Empty);
                transformXsl.AddXslValueOf("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value",
                    "mm_message/mm_attachments/item[@name=\"attachments\"]/value");
            }

            // Zero or negative means no minimum, and then neither item is written.
            if (MinPolicyMatches > 0)
            {
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMinPolicyMatches\"]/value", MinPolicyMatches.ToString());
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMinPolicyMatchesInterval\"]/value", MinPolicyMatchesInterval.ToString());
            }

            if (AlertPolicyDestinationType == AlertPolicyDestinationTypes.MultiDestinationEscaltionAlert)
            {
                string strReIterate = ReIterate ? "1" : "0";
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAReIterateTicket\"]/value", strReIterate);
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAMaxReIterations\"]/value", MaxReIterations.ToString());
            }

            ToXsl_SetDelayAlertUntil(transformXsl);
        }

        /// <summary>
        /// Custom alerts write only service_to and copy the incoming message's attachments as they
        /// are.
        /// </summary>
        private void ToXsl_SetCustomProperties(XslDocument transformXsl)
        {
            transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_to\"]", PrimaryDestination.ServiceTo);
            transformXsl.AddXslCopyOf("xsl:stylesheet/xsl:template/mm_message", "mm_message/mm_attachments");
        }

        /// <summary>
        /// Writes SubjectXml, BodyXml, AlertingLanguage and AttachmentsXml. Missing target nodes
        /// are created first.
        /// </summary>
        private void ToXsl_SetCompositionFields(XslDocument transformXsl)
        {
            CompositionXMLManager cXmlMgr = new CompositionXMLManager();
            XmlNamespaceManager nm = transformXsl.XmlNamespaceManager;
            string nsXml = nm.LookupNamespace("xml");
            string nsXsl = nm.LookupNamespace("xsl");

            ToXsl_EnsureNode(transformXsl, "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]");
            transformXsl.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]", SubjectXml);

            XmlNode nodeBody = ToXsl_EnsureNode(transformXsl, "xsl:stylesheet/xsl:template/mm_message/mm_body");
            if (nodeBody.Attributes.GetNamedItem("space", nsXml) == null)
            {
                transformXsl.AddAttributeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_body", "xml:space", "preserve");
            }
            transformXsl.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_body", BodyXml);

            // An empty language writes no item.
            if (!string.IsNullOrEmpty(AlertingLanguage))
            {
                transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertingLanguage\"]/value", AlertingLanguage);
            }

            // Non-empty attachments replace the node's content; empty attachments remove any
            // existing node.
            string strAttachments = AttachmentsXml;
            if (strAttachments.Length > 0x00)
            {
                XmlNode nodeAttachments = ToXsl_EnsureNode(transformXsl, "xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value");
                if (nodeAttachments == null) transformXsl.AddNodeRecursive("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value");
                transformXsl.PutRawXml("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachments);
            }
            else if (transformXsl.HasNode("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value"))
            {
                transformXsl.RemoveNode("xsl:stylesheet/xsl:template/mm_message/mm_attachments/item[@name=\"attachments\"]/value");
            }
        }

        /// <summary>
        /// Returns the node at the path, creating it through AddNode and selecting it again when it
        /// is missing.
        /// </summary>
        private XmlNode ToXsl_EnsureNode(XslDocument xslDocument, string strXPath)
        {
            XmlNode xngNode = xslDocument.XmlDocument.SelectSingleNode(strXPath, xslDocument.XmlNamespaceManager);
            if (xngNode == null)
            {
                xslDocument.AddNode(strXPath);
                xngNode = xslDocument.XmlDocument.SelectSingleNode(strXPath, xslDocument.XmlNamespaceManager);
            }
            return xngNode;
        }

        /// <summary>
        /// Same output as ToPolicy, but the document is returned instead of being stored on a
        /// policy.
        /// </summary>
        public XslDocument RecreateXslTransform()
        {
            XslDocument xslTransform = PolicyManager.NewTransformXslDocument();
            ToXsl(xslTransform);
            return xslTransform;
        }

        #region Static Methods

        #region Update Policy

        /// <summary>
        /// The lock guards the worker thread field. m_dtLastUpdate is the UTC end time of the last
        /// batch that got through without an outer exception, and it drives the two-minute
        /// throttle.
        /// </summary>
        private static readonly object m_lockUpdateAllNewImportedPoliciesByXSL = new object();
        private static DateTime m_dtLastUpdate = DateTime.MinValue;
        private static System.Threading.Thread m_threadUpdateAllNewImportedPoliciesByXSL = null;

        /// <summary>
        /// Starts nothing while a worker is alive or within two minutes of the last completed
        /// batch. Example: for a batch completed 90 seconds ago, adding two minutes lands 30
        /// seconds in the future, so CompareTo is positive and the method returns.
        /// </summary>
        public static void StartUpdateAllNewImportedPoliciesByXSL()
        {
            lock (m_lockUpdateAllNewImportedPoliciesByXSL)
            {
                if (m_threadUpdateAllNewImportedPoliciesByXSL != null
                    && m_threadUpdateAllNewImportedPoliciesByXSL.IsAlive == true)
                {
                    return;
                }

                if (m_dtLastUpdate.AddMinutes(2).CompareTo(DateTime.UtcNow) > 0)
                {
                    return;
                }

                m_threadUpdateAllNewImportedPoliciesByXSL = new System.Threading.Thread(UpdateAllNewImportedPoliciesByXSL);
                m_threadUpdateAllNewImportedPoliciesByXSL.Start();
            }
        }

        /// <summary>
        /// Joins while still holding the lock, so a concurrent Start call blocks until the worker
        /// ends. A finished worker is only cleared here.
        /// </summary>
        public static void WaitForFinishedUpdateAllNewImportedPoliciesByXSL()
        {
            lock (m_lockUpdateAllNewImportedPoliciesByXSL)
            {
                if (m_threadUpdateAllNewImportedPoliciesByXSL == null)
                    return;

                if (m_threadUpdateAllNewImportedPoliciesByXSL.IsAlive == false)
                {
                    m_threadUpdateAllNewImportedPoliciesByXSL = null;
                    return;
                }

                m_threadUpdateAllNewImportedPoliciesByXSL.Join();
            }
        }

        /// <summary>
        /// A failure on one policy is counted and logged, and the loop moves on to the next policy.
        /// A failure of the whole batch is logged as an error and leaves m_dtLastUpdate unchanged,
        /// so the next Start call is not throttled.
        /// </summary>
        public static void UpdateAllNewImportedPoliciesByXSL()
        {
            try
            {
                List<Policy> updatePolicies = PolicyDataManager.GetNewImportedPolicies();
                if (updatePolicies.Count > 0)
                {
                    WebDiagnostics.Current.Logger.LogInfo("PolicyXSLMetaData::UpdateAllNewImportedPoliciesByXSL()",
                            string.Format("Found {0} Policies in database for updating properties by XSL Condition and Transform....", updatePolicies.Count));
                    int failed = 0;
                    foreach (Policy policy in updatePolicies)
                    {
                        try
                        {
                            UpdatePolicyPropertiesByXSL(policy);
                            PolicyDataManager.UpdatePolicy(policy);
                        }
                        catch (Exception ex)
                        {
                            failed++;
                            WebDiagnostics.Current.Logger.LogInfo("PolicyXSLMetaData::UpdateAllNewImportedPoliciesByXSL()",
                                    string.Format("Could not update properties for Policy '{0}:{1}' with ID={2} by XSL Condition and Transform: {3}",
                                                                                policy.Groupname, policy.Name, policy.ID, ex.Message));
                        }
                    }

                    if (failed == 0)
                    {
                        WebDiagnostics.Current.Logger.LogInfo("PolicyXSLMetaData::UpdateAllNewImportedPoliciesByXSL()",
                            string.Format("Properties of {0} Policies by XSL Condition and Transform successfully updated.", updatePolicies.Count));
                    }
                    else
                    {
                        WebDiagnostics.Current.Logger.LogWarn("PolicyXSLMetaData::UpdateAllNewImportedPoliciesByXSL()",
                            string.Format("Properties of {0}/{1} Policies could not be updated by XSL Condition and Transform.", failed, updatePolicies.Count));
                    }
                }
                // Recorded even when no policies were found, which starts the two-minute wait.
                m_dtLastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                WebDiagnostics.Current.Logger.LogError("PolicyXSLMetaData::UpdateAllNewImportedPoliciesByXSL()",
                    WebDiagnostics.Current.Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Parses the policy's own transform and copies the derived values onto the same instance.
        /// Saving the policy is left to the caller.
        /// </summary>
        public static void UpdatePolicyPropertiesByXSL(Policy policy)
        {
            PolicyXSLMetaData metaData = PolicyXSLMetaData.FromPolicy(policy);
            metaData.UpdatePolicyProperties(policy);
        }
        #endregion Update Policy

        #endregion Static Methods

        #region Serialization

        /// <summary>
        /// Only the transform XML is restored, so Policy and EventProvider stay null and no
        /// event-parameter lookups happen while parsing.
        /// </summary>
        protected PolicyXSLMetaData(SerializationInfo info, StreamingContext context)
            : this()
        {
            XslDocument transformXsl = new XslDocument(info.GetString("XSL"));
            FromXsl(transformXsl);
        }

        /// <summary>
        /// The object is written into a rule-transform document and stored as one XSL string under
        /// the key read back by the serialization constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            XslDocument transformXsl = XslDocument.CreateRuleTransformDocument();
            ToXsl(transformXsl);
            info.AddValue("XSL", transformXsl.GetXml(string.Empty));
        }

        #endregion Serialization
    }
}
