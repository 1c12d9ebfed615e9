/*
 * Converts between the incident enums and text. Status goes both ways and handles the one member
 * whose XML text contains a space. Urgency, impact and service type are read by case-sensitive
 * keyword search, and text matching no keyword throws a JobException marked as a parameter error.
 */
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.BMCRConnector.IncidentInterface;
using Evtaria.Xml.InfoMessages;

namespace Evtaria.Modules.BMCRConnector.Models
{
    public static class EnumConverter
    {
        /// <summary>
        /// Returns the member name, except that InProgress becomes "In Progress" to match its XML
        /// text; the other status names already equal their XML text.
        /// </summary>
        public static string StatusTypeToString(StatusType statusType)
        {
            return statusType.ToString().Replace("InProgress", "In Progress");
        }

        public static StatusType? StringToStatusType(string strStatusType)
        {
            try
            {
                // Parsing ignores case but needs a member name, so "In Progress" is first respelled
                // "InProgress"; null and unknown text return null. Numeric text such as "1" parses
                // to the member with that value (Assigned).
                return (StatusType)System.Enum.Parse(typeof(StatusType), strStatusType.Replace("In Progress", "InProgress"), true);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Keywords are tried from Critical down to Low and the first one found wins, so
        /// "1-Critical" gives Item1Critical, and text containing both "High" and "Low" gives
        /// Item2High. The input must not be null.
        /// </summary>
        public static UrgencyType StringToUrgencyType(string strUrgencyType)
        {
            if (strUrgencyType.Contains("Critical"))
            {
                return UrgencyType.Item1Critical;
            }
            else if (strUrgencyType.Contains("High"))
            {
                return UrgencyType.Item2High;
            }
            else if (strUrgencyType.Contains("Medium"))
            {
                return UrgencyType.Item3Medium;
            }
            else if (strUrgencyType.Contains("Low"))
            {
                return UrgencyType.Item4Low;
            }
            else
            {
                throw new JobException($"Failed to create new incident. Invalid Urgency. ", JobStatusCodes.ErrorParameters, ErrorCodes.BMCRConnector.RemoteActionError, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
            }
        }

        /// <summary>
        /// Works like the urgency lookup: "3-Moderate/Limited" gives Item3ModerateLimited, while
        /// lowercase "moderate" throws because Contains is case-sensitive.
        /// </summary>
        public static ImpactType StringToImpactType(string strImpactType)
        {
            if (strImpactType.Contains("Extensive"))
            {
                return ImpactType.Item1ExtensiveWidespread;
            }
            else if (strImpactType.Contains("Significant"))
            {
                return ImpactType.Item2SignificantLarge;
            }
            else if (strImpactType.Contains("Moderate"))
            {
                return ImpactType.Item3ModerateLimited;
            }
            else if (strImpactType.Contains("Minor"))
            {
                return ImpactType.Item4MinorLocalized;
            }
            else
            {
                throw new JobException($"Failed to create new incident. Invalid Impact. ", JobStatusCodes.ErrorParameters, ErrorCodes.BMCRConnector.RemoteActionError, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
            }
        }

        /// <summary>
        /// Each branch needs all of its words, in any order. The Infrastructure Event test runs
        /// first, so text holding both "Event" and "Restoration" gives InfrastructureEvent.
        /// SecurityIncident is never returned: "Security Incident" matches no branch and throws.
        /// </summary>
        public static Service_TypeType StringToServiceType(string strServiceType)
        {
            if (strServiceType.Contains("Infrastructure") && strServiceType.Contains("Event"))
            {
                return Service_TypeType.InfrastructureEvent;
            }
            else if (strServiceType.Contains("Infrastructure") && strServiceType.Contains("Restoration"))
            {
                return Service_TypeType.InfrastructureRestoration;
            }
            else if (strServiceType.Contains("User") && strServiceType.Contains("Service") && strServiceType.Contains("Request"))
            {
                return Service_TypeType.UserServiceRequest;
            }
            else if (strServiceType.Contains("User") && strServiceType.Contains("Service") && strServiceType.Contains("Restoration"))
            {
                return Service_TypeType.UserServiceRestoration;
            }
            else
            {
                throw new JobException($"Failed to create new incident. Invalid Service Type. ", JobStatusCodes.ErrorParameters, ErrorCodes.BMCRConnector.RemoteActionError, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
            }
        }
    }
}
