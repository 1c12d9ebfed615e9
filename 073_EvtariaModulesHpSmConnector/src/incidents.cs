using System;
using Evtaria.Xml;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Provides incident entity properties.
    /// </summary>
    [SerializableAttribute]
    public class IncidentEntity : ConnectorEntity
    {
        /// <summary>
        /// The HP SM task we have been initialized from.
        /// </summary>
        public object OriginatingIncident { get; set; }

        /// <summary>
        /// The ticket ID in the HP SM database.
        /// </summary>
        public string IncidentID { get; set; }

        /// <summary>
        /// The title of the Incident.
        /// </summary>
        public string Title { get; set; }
        
        /// <summary>
        /// The date and time when the Incident was opened.
        /// </summary>
        public DateTime? OpenTime { get; set; }

        /// <summary>
        /// The the date and time when the Incident was last updated.
        /// </summary>
        public DateTime? UpdatedTime { get; set; }
        
        /// <summary>
        /// If the Incident status equals to 'Closed', the closure date and time will be set.
        /// </summary>
        public DateTime? ClosedTime { get; set; }

        /// <summary>
        /// The status of the Incident. The type is a string. In HP SM the
        /// type is an enumeration. It is implied that the enum class has a
        /// ToString method.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Alias for Title.
        /// </summary>
        public override string EAEntityTitle
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>
        /// Alias for IncidentID.
        /// </summary>
        public override string EAExternalId
        {
            get { return IncidentID; }
            set { IncidentID = value; }
        }

        /// <summary>
        /// Gets if current incident is closed.
        /// </summary>
        public bool IsClosed
        {
            // Null-safe, and the comparison ignores case: "closed" and "CLOSED" both count as
            // closed.
            get { return ((Status != null) && (Status.Equals("Closed", StringComparison.InvariantCultureIgnoreCase))); }
        }

        /// <summary>
        /// Alias for Urgency.
        /// </summary>
        public override AlertSeverities? EAEventSeverity
        {
            // Accepts the urgency as enum name, number, or English or German text. A value that
            // cannot be mapped gives null.
            get
            {
                return IncidentStringManager.IncidentUrgencyToEASeverity(Urgency);
            }
            // Stores the localised text for the current StringTable culture, not the number. The
            // getter still reads it back because it accepts both languages.
            set
            {
                if (value == null)
                    Urgency = null;
                else
                    Urgency = IncidentStringManager.GetUrgencyText(value);
            }
        }

        public string AlertAnnotationText { get; set; }

        public string AlertAnnotationUser { get; set; }

        public string AlertNotificationType { get; set; }

        /// <summary>
        /// Gets or sets name of the user who opened the incident.
        /// </summary>
        public string OpenedBy { get; set; }

        /// <summary>
        /// Gets or sets name of the user who closed the the incident.
        /// </summary>
        public string ClosedBy { get; set; }

        /// <summary>
        /// Gets or sets name of the ticket owner.
        /// </summary>
        public string TicketOwner { get; set; }

        /// <summary>
        /// Gets or sets name of the user who performed the latest update of the incident
        /// since it has been opened.
        /// </summary>
        public string UpdatedBy { get; set; }

        public string Assignee { get; set; }

        public string Category { get; set; }
        
        public string Urgency { get; set; }

        public string ClosureCode { get; set; }

        public string AlertStatus { get; set; }

        public string ProblemType { get; set; }

        public string ResolutionFixType { get; set; }

        public string UserPriority { get; set; }

        public string AssignmentGroup { get; set; }

        public string AffectedCI { get; set; }

        public string Contact { get; set; }

        public string ContactLastName { get; set; }

        public string ContactFirstName { get; set; }

        public string Company { get; set; }

        public string Area { get; set; }

        public decimal? SlaAgreementID { get; set; }

        public string SiteCategory { get; set; }

        public string Subarea { get; set; }

        public string Location { get; set; }

        public string Impact { get; set; }

        public string Folder { get; set; }

        public string Service { get; set; }

        /// <summary>
        /// Gets or sets a description for the incident.
        /// </summary>
        public string[] Description { get; set; }

        /// <summary>
        /// Chronologically sorted array of the solution entries. This is different to the
        /// solution lines in HP SM. In SM seven each of the lines represents a chronologically
        /// sorted sub record of the ITSM Solution record with empty line delimeters.
        /// </summary>
        public string[] Solution { get; set; }

        /// <summary>
        /// Chronologically sorted array of the description entries. This is different to the
        /// description lines in HP SM. In SM seven each of the lines represents a chronologically
        /// sorted sub record of the ITSM Solution record with empty line delimeters.
        /// </summary>
        public string[] Explanation { get; set; }

        public string[] JournalUpdates { get; set; }

        public AttachmentEntity[] Attachments { get; set; }

        public string JournalUpdatesType { get; set; }

        public string ExplanationType { get; set; }
        public string SolutionType { get; set; }
        public string DescriptionType { get; set; }

        public string Query { get; set; }
        public string Uniquequery { get; set; }
        public string Recordid { get; set; }
        public long Updatecounter { get; set; }
        public bool UpdatecounterFieldSpecified { get; set; }

        /// <summary>
        /// Converts the entity into enterprise alert style xml message
        /// formatted conform to the outer service.
        /// </summary>
        /// <returns></returns>
        public override CXMLMessage ConvertToXml(string strServiceFrom)
        {
            CXMLMessage xmlMsg = base.ConvertToXml(strServiceFrom);
            XmlEventParameterCollection col = new XmlEventParameterCollection();

            // Only values that are set are written, so a parameter missing from the message means
            // empty or null, not a cleared value.
            col.SetParamIfNotEmpty("IncidentID", IncidentID, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Title", Title, XmlEventParameterTypes.String);
            col.SetParamIfHasValue<DateTime>("OpenTime", OpenTime, XmlEventParameterTypes.DateTime);
            col.SetParamIfHasValue<DateTime>("UpdatedTime", UpdatedTime, XmlEventParameterTypes.DateTime);
            col.SetParamIfHasValue<DateTime>("ClosedTime", ClosedTime, XmlEventParameterTypes.DateTime);
            col.SetParamIfNotEmpty("Status", Status, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("OpenedBy", OpenedBy, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("ClosedBy", ClosedBy, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("TicketOwner", TicketOwner, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("UpdatedBy", UpdatedBy, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Assignee", Assignee, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Category", Category, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Urgency", Urgency, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("ClosureCode", ClosureCode, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("AlertStatus", AlertStatus, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("ProblemType", ProblemType, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("ResolutionFixType", ResolutionFixType, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("UserPriority", UserPriority, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("AssignmentGroup", AssignmentGroup, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("AffectedCI", AffectedCI, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Contact", Contact, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("ContactLastName", ContactLastName, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("ContactFirstName", ContactFirstName, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Company", Company, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Area", Area, XmlEventParameterTypes.String);
            col.SetParamIfHasValue("SlaAgreementID", SlaAgreementID);
            col.SetParamIfNotEmpty("SiteCategory", SiteCategory, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Subarea", Subarea, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Location", Location, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Impact", Impact, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Folder", Folder, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Service", Service, XmlEventParameterTypes.String);
            // Array entries are joined with Environment.NewLine. ParseFromXml splits on the same
            // separator, so an entry that itself contains a line break comes back as several
            // entries.
            col.SetParamIfNotEmpty("Description", Description, Environment.NewLine, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Solution", Solution, Environment.NewLine, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("Explanation", Explanation, Environment.NewLine, XmlEventParameterTypes.String);
            col.SetParamIfNotEmpty("JournalUpdates", JournalUpdates, Environment.NewLine, XmlEventParameterTypes.String);
            xmlMsg.PutEventParameters(col, true);

            return xmlMsg;
        }

        /// <summary>
        /// Parses the event entity from enterprise alert style xml message.
        /// </summary>
        /// <param name="xmlMessage">
        /// Xml node of the message event parameters.
        /// </param>
        public override ConnectorEntity ParseFromXml(CXMLMessage xmlMessage)
        {
            // Title is not read from the event parameters here.
            base.ParseFromXml(xmlMessage);
            XmlEventParameterCollection col = xmlMessage.GetEventParameters2();

            IncidentID = col.GetParamValue("IncidentID");
            OpenTime = col.GetParamDateTimeValue("OpenTime");
            UpdatedTime = col.GetParamDateTimeValue("UpdatedTime");
            ClosedTime = col.GetParamDateTimeValue("ClosedTime");
            Status = col.GetParamValue("Status");
            OpenedBy = col.GetParamValue("OpenedBy");
            ClosedBy = col.GetParamValue("ClosedBy");
            TicketOwner = col.GetParamValue("TicketOwner");
            UpdatedBy = col.GetParamValue("UpdatedBy");
            Assignee = col.GetParamValue("Assignee");
            Category = col.GetParamValue("Category");
            Urgency = col.GetParamValue("Urgency");
            ClosureCode = col.GetParamValue("ClosureCode");
            AlertStatus = col.GetParamValue("AlertStatus");
            ProblemType = col.GetParamValue("ProblemType");
            ResolutionFixType = col.GetParamValue("ResolutionFixType");
            UserPriority = col.GetParamValue("UserPriority");
            AssignmentGroup = col.GetParamValue("AssignmentGroup");
            AffectedCI = col.GetParamValue("AffectedCI");
            Contact = col.GetParamValue("Contact");
            ContactLastName = col.GetParamValue("ContactLastName");
            ContactFirstName = col.GetParamValue("ContactFirstName");
            Company = col.GetParamValue("Company");
            Area = col.GetParamValue("Area");
            SlaAgreementID = col.GetParamDecimalValue("SlaAgreementID");
            SiteCategory = col.GetParamValue("SiteCategory");
            Subarea = col.GetParamValue("Subarea");
            Location = col.GetParamValue("Location");
            Impact = col.GetParamValue("Impact");
            Folder = col.GetParamValue("Folder");
            Service = col.GetParamValue("Service");
            // Must use the same separator as ConvertToXml to give back the same array.
            Description = col.GetParamValueAsArray("Description", Environment.NewLine);
            Solution = col.GetParamValueAsArray("Solution", Environment.NewLine);
            Explanation = col.GetParamValueAsArray("Explanation", Environment.NewLine);
            JournalUpdates = col.GetParamValueAsArray("JournalUpdates", Environment.NewLine);

            XmlEventParameterCollection metaItemsCollection = xmlMessage.GetMetaItems2();
            AlertNotificationType = metaItemsCollection.GetParamValue("EANotificationType");
            // Annotations carry their own text and user in the meta items. For all other
            // notification types AlertAnnotationUser keeps its previous value.
            if (AlertNotificationType == "TicketAnnotation")
            {
                AlertAnnotationText = metaItemsCollection.GetParamValue("EAAnnotationText");
                AlertAnnotationUser = metaItemsCollection.GetParamValue("EAAnnotationUser");
            }
            else
            {
                // The message body comes first. The resolution text is used only when the body is
                // null or empty.
                AlertAnnotationText = xmlMessage.GetNodeValue("mm_message/mm_body");
                if (string.IsNullOrEmpty(AlertAnnotationText))
                    AlertAnnotationText = metaItemsCollection.GetParamValue("EAResolutionText");
            }

            return this;
        }

        /// <summary>
        /// Builds outbound message string
        /// </summary>
        /// <returns>report string</returns>
        public override string ToString()
        {
            // Null fields appear as empty text, for example "IM1, , Open" when Title is null.
            return (String.Format("{0}, {1}, {2}", IncidentID, Title, Status));
        }
    }

    /// <summary>
    /// Converting table for urgency, impact...
    /// </summary>
    public class IncidentStringManager
    {
        #region Member Variables

        /// <summary>
        /// Each list's order is the HP SM numbering minus one: index 0 is "1". English and German
        /// lists must keep the same order.
        /// </summary>
        private static System.Collections.Generic.List<string> m_enImpacts;
        private static System.Collections.Generic.List<string> m_deImpacts;

        private static System.Collections.Generic.List<string> m_enUrgencies;
        private static System.Collections.Generic.List<string> m_deUrgencies;

        /// <summary>
        /// Finds all needed member and initializes them with english and german syntax informations.
        /// </summary>
        static IncidentStringManager()
        {
            // StringTable.Culture is switched temporarily so the same resource keys yield the
            // English texts first and then the German ones.
            System.Globalization.CultureInfo originalSettings = StringTable.Culture;
            StringTable.Culture = new System.Globalization.CultureInfo("en-us");

            m_enImpacts = new System.Collections.Generic.List<string>(new string[] { 
				        StringTable.INCIDENT_IMPACT_ENTERPRISE,
				        StringTable.INCIDENT_IMPACT_SITE,
				        StringTable.INCIDENT_IMPACT_MULTIUSER,
				        StringTable.INCIDENT_IMPACT_USER});

            m_enUrgencies = new System.Collections.Generic.List<string>(new string[] { 
				        StringTable.INCIDENT_URGENCY_CRITICAL,
				        StringTable.INCIDENT_URGENCY_HIGH,
				        StringTable.INCIDENT_URGENCY_AVERAGE,
				        StringTable.INCIDENT_URGENCY_LOW});

            // Same keys in the same order as the English lists, so positions match across
            // languages.
            StringTable.Culture = new System.Globalization.CultureInfo("de-de");

            m_deImpacts = new System.Collections.Generic.List<string>(new string[] { 
				        StringTable.INCIDENT_IMPACT_ENTERPRISE,
				        StringTable.INCIDENT_IMPACT_SITE,
				        StringTable.INCIDENT_IMPACT_MULTIUSER,
				        StringTable.INCIDENT_IMPACT_USER});

            m_deUrgencies = new System.Collections.Generic.List<string>(new string[] { 
				        StringTable.INCIDENT_URGENCY_CRITICAL,
				        StringTable.INCIDENT_URGENCY_HIGH,
				        StringTable.INCIDENT_URGENCY_AVERAGE,
				        StringTable.INCIDENT_URGENCY_LOW});

            // Restores the caller's culture. Without this, all later StringTable lookups would
            // stay German.
            StringTable.Culture = originalSettings;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Converts a string into the rigth HP SM expected format.
        /// </summary>
        /// <param name="strImpact">impact string</param>
        /// <returns>converted string</returns>
        /// <remarks>
        /// This function is language sensitive.
        /// </remarks>
        public static string GetImpact(string strImpact)
        {
            // Null passes through unchanged.
            if (strImpact == null)
                return strImpact;

            // replace impact
            int nCompareImpactPos = m_enImpacts.FindIndex(delegate(string x) { return x.Equals(strImpact, StringComparison.OrdinalIgnoreCase); });
            // The English list is searched first, then the German one. The comparison ignores case
            // in both.
            if (nCompareImpactPos == -1)
                nCompareImpactPos = m_deImpacts.FindIndex(delegate(string x) { return x.Equals(strImpact, StringComparison.OrdinalIgnoreCase); });

            // Unknown text, including values that are already numbers, is passed on unchanged.
            if (nCompareImpactPos == -1)
                return strImpact;

            // Example: the text at index 1 in either language becomes "2".
            return (nCompareImpactPos + 1).ToString();
        }

        /// <summary>
        /// Converts the incidents impact into the locale string format.
        /// </summary>
        /// <param name="strImpact">impact string</param>
        /// <returns>converted string</returns>
        /// <remarks>
        /// This function is language sensitive with the de-de culture format as fallback.
        /// </remarks>
        public static string GetImpactText(string strImpact)
        {
            // Reverse of GetImpact: "2" becomes the impact text at index 1.
            if (strImpact == null)
                return strImpact;

            int nImpact;
            // Non-numeric input and numbers outside 1 to the list size are returned unchanged.
            if (Int32.TryParse(strImpact, out nImpact))
            {
                int nPos = nImpact - 1;

                // German texts are used when the culture's three-letter language name contains
                // "de". All other cultures get English.
                if (nPos >= 0 && nPos < m_enImpacts.Count)
                {
                    // Locale format
                    if (StringTable.Culture != null && StringTable.Culture.ThreeLetterISOLanguageName != null && StringTable.Culture.ThreeLetterISOLanguageName.IndexOf("de", StringComparison.InvariantCultureIgnoreCase) != -1)
                        return m_deImpacts[nPos];
                    else
                        return m_enImpacts[nPos];
                }
            }

            return strImpact;
        }

        /// <summary>
        /// Converts a string into the rigth HP SM expected format.
        /// </summary>
        /// <param name="strUrgency">urgency string</param>
        /// <returns>converted string</returns>
        /// <remarks>
        /// This function is language sensitive.
        /// </remarks>
        public static string GetUrgency(string strUrgency)
        {
            // Same mapping as GetImpact, but using the urgency lists. Example: the high urgency
            // text in either language becomes "2".
            if (strUrgency == null)
                return strUrgency;

            // replace urgency
            int nCompareUtgencyPos = m_enUrgencies.FindIndex(delegate(string x) { return x.Equals(strUrgency, StringComparison.OrdinalIgnoreCase); });
            if (nCompareUtgencyPos == -1)
                nCompareUtgencyPos = m_deUrgencies.FindIndex(delegate(string x) { return x.Equals(strUrgency, StringComparison.OrdinalIgnoreCase); });

            if (nCompareUtgencyPos == -1)
                return strUrgency;

            // The result matches the numeric Urgencies value, for example "4" for Low.
            return (nCompareUtgencyPos + 1).ToString();
        }

        /// <summary>
        /// Converts a urgency string into the matching Urgencies enum value.
        /// </summary>
        /// <param name="strUrgency">
        /// URGENCY_LEVEL that should look like Urgencies.Low which equals to 4.
        /// </param>
        /// <returns>
        /// A nullable Urgencies enum containing the urgency value.
        /// </returns>
        /// <remarks>
        /// This function is not language sensitive.
        /// </remarks>
        public static Urgencies? GetUrgencyAsEnum(string strUrgency)
        {
            if (String.IsNullOrEmpty(strUrgency))
                return null;

            // Enum.TryParse matches enum names case-insensitively and also accepts numbers. A
            // number outside 1 to 4 gives an undefined value, which IncidentUrgencyToEASeverity
            // then maps to null.
            Urgencies result;

            // Maybe the string is already in the right format
            if (Enum.TryParse<Urgencies>(strUrgency, true, out result) == true)
                return result;

            // replace urgency
            int nCompareUrgencyPos = m_enUrgencies.FindIndex(delegate(string x) { return x.Equals(strUrgency, StringComparison.OrdinalIgnoreCase); });
            if (nCompareUrgencyPos == -1)
                nCompareUrgencyPos = m_deUrgencies.FindIndex(delegate(string x) { return x.Equals(strUrgency, StringComparison.OrdinalIgnoreCase); });

            // A text found in the lists is converted to its number and then to the enum. Example:
            // index 3 becomes "4", which becomes Urgencies.Low.
            if (nCompareUrgencyPos == -1)
                return null;
            else
                if (Enum.TryParse<Urgencies>((nCompareUrgencyPos + 1).ToString(), true, out result) == false)
                    return null;
                else
                    return result;
        }

        /// <summary>
        /// Converts the incidents urgency into the locale string format.
        /// </summary>
        /// <param name="strUrgency">urgency string</param>
        /// <returns>converted string</returns>
        /// <remarks>
        /// This function is language sensitive with the de-de culture format as fallback.
        /// </remarks>
        public static string GetUrgencyText(string strUrgency)
        {
            // Example: "1" becomes the critical urgency text in the current language.
            if (strUrgency == null)
                return strUrgency;

            int nUrgency;
            if (Int32.TryParse(strUrgency, out nUrgency))
            {
                // Converts the 1-based HP SM number into a list index.
                int nPos = nUrgency - 1;

                if (nPos >= 0 && nPos < m_enUrgencies.Count)
                {
                    // Locale format
                    if (StringTable.Culture != null && StringTable.Culture.ThreeLetterISOLanguageName != null && StringTable.Culture.ThreeLetterISOLanguageName.IndexOf("de", StringComparison.InvariantCultureIgnoreCase) != -1)
                        return m_deUrgencies[nPos];
                    else
                        return m_enUrgencies[nPos];
                }
            }

            return strUrgency;
        }

        /// <summary>
        /// Converts the incidents urgency into the locale string format
        /// </summary>
        /// <param name="urgency">
        /// The urgency to be converted to string.
        /// </param>
        /// <returns>converted string</returns>
        /// <remarks>
        /// This function is language sensitive with the de-de culture format as fallback.
        /// </remarks>
        public static string GetUrgencyText(Urgencies? urgency)
        {
            if (urgency == null)
                return null;

            // Example: Urgencies.High (2) becomes index 1.
            int nPos = (int)urgency.Value - 1;

            // Only an upper bound is checked here. Defined enum values always give an index from 0
            // to 3.
            if (nPos < m_enUrgencies.Count)
            {
                // Locale format
                if (StringTable.Culture != null && StringTable.Culture.ThreeLetterISOLanguageName != null && StringTable.Culture.ThreeLetterISOLanguageName.IndexOf("de", StringComparison.InvariantCultureIgnoreCase) != -1)
                    return m_deUrgencies[nPos];
                else
                    return m_enUrgencies[nPos];
            }

            return null;
        }

        /// <summary>
        /// Maps alert severity to urgency. Average becomes High and Low becomes Low, so urgency
        /// Average is never produced.
        /// </summary>
        public static string GetUrgencyText(AlertSeverities? severity)
        {
            if (severity == null)
                return null;

            // Severities without a case here give null, which clears Urgency through the
            // EAEventSeverity setter.
            switch (severity.Value)
            {
                case AlertSeverities.Critical:
                    return GetUrgencyText(Urgencies.Critical);
                case AlertSeverities.Major:
                    return GetUrgencyText(Urgencies.High);
                case AlertSeverities.Low:
                    return GetUrgencyText(Urgencies.Low);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Urgency to alert severity: Critical gives Critical, High gives Major, and Average and
        /// Low both give Low.
        /// </summary>
        public static AlertSeverities? IncidentUrgencyToEASeverity(string strUrgency)
        {
            Urgencies? urgency = GetUrgencyAsEnum(strUrgency);

            if (urgency == null)
                return null;

            switch (urgency.Value)
            {
                case Urgencies.Critical:
                    return AlertSeverities.Critical;
                    
                case Urgencies.High:
                    return AlertSeverities.Major;
                    
                // Because Average and Low both become Low severity, converting back through
                // GetUrgencyText gives Low. Urgency "3" therefore ends up as "4" after a round
                // trip.
                case Urgencies.Average:
                    return AlertSeverities.Low;

                case Urgencies.Low:
                    return AlertSeverities.Low;

                // No valid severity was found
                default:
                    return null;
            }
        }

        #endregion
    }
}
