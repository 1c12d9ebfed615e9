/*
 * Maps between incident-form text and the Standard_IncidentInterface enums. Status converts both
 * ways, while urgency, impact and service type only convert from text to enum. Those three use
 * case-sensitive substring tests checked in a fixed order, so the first match wins. Status parsing
 * returns null on failure, but the other three throw a JobException with parameter-error status
 * and code 18030, so callers must be ready for the job to stop there.
 */
using JobException = Evtaria.Modules.BMCRConnector.Exceptions.JobException;

namespace Evtaria.Modules.BMCRConnector.Models
{
    public static class EnumConverter
    {
        public static string StatusTypeToString(Standard_IncidentInterface.StatusType statusType)
        {
            // Produces the spaced display form, so InProgress becomes "In Progress"; other names
            // pass through unchanged.
            return statusType.ToString().Replace("InProgress", "In Progress");
        }

        public static Standard_IncidentInterface.StatusType? StringToStatusType(string strStatusType)
        {
            try
            {
                // Matching ignores case, so "inprogress" parses. The spaced text "In Progress"
                // made by StatusTypeToString does not round-trip and yields null.
                return (Standard_IncidentInterface.StatusType)System.Enum.Parse(typeof(Standard_IncidentInterface.StatusType), strStatusType, true);
            }
            catch
            {
                // Any parse failure, including null or empty input, becomes null rather than an
                // exception.
                return null;
            }
        }

        public static Standard_IncidentInterface.UrgencyType StringToUrgencyType(string strUrgencyType)
        {
            // Contains is case-sensitive, and a null argument throws before any test. "1-Critical"
            // maps to Item1Critical, and text holding both "Critical" and "High" still picks
            // Critical.
            if (strUrgencyType.Contains("Critical"))
            {
                return Standard_IncidentInterface.UrgencyType.Item1Critical;
            }
            else if (strUrgencyType.Contains("High"))
            {
                return Standard_IncidentInterface.UrgencyType.Item2High;
            }
            else if (strUrgencyType.Contains("Medium"))
            {
                return Standard_IncidentInterface.UrgencyType.Item3Medium;
            }
            else if (strUrgencyType.Contains("Low"))
            {
                return Standard_IncidentInterface.UrgencyType.Item4Low;
            }
            else
            {
                throw new JobException("Failed to create new incident. Invalid Urgency. ", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
			}
        }

        public static Standard_IncidentInterface.ImpactType StringToImpactType(string strImpactType)
        {
            // Uses the same first-match order as urgency: "2-Significant/Large" returns
            // Item2SignificantLarge.
            if (strImpactType.Contains("Extensive"))
            {
                return Standard_IncidentInterface.ImpactType.Item1ExtensiveWidespread;
            }
            else if (strImpactType.Contains("Significant"))
            {
                return Standard_IncidentInterface.ImpactType.Item2SignificantLarge;
            }
            else if (strImpactType.Contains("Moderate"))
            {
                return Standard_IncidentInterface.ImpactType.Item3ModerateLimited;
            }
            else if (strImpactType.Contains("Minor"))
            {
                return Standard_IncidentInterface.ImpactType.Item4MinorLocalized;
            }
            else
            {
                throw new JobException("Failed to create new incident. Invalid Impact. ", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
            }
        }

        public static Standard_IncidentInterface.Service_TypeType StringToServiceType(string strServiceType)
        {
            // Each service type needs all of its words present. "User Service Restoration" fails
            // the Request test and falls through to the fourth branch.
            if (strServiceType.Contains("Infrastructure") && strServiceType.Contains("Event"))
            {
                return Standard_IncidentInterface.Service_TypeType.InfrastructureEvent;
            }
            else if (strServiceType.Contains("Infrastructure") && strServiceType.Contains("Restoration"))
            {
                return Standard_IncidentInterface.Service_TypeType.InfrastructureRestoration;
            }
            else if (strServiceType.Contains("User") && strServiceType.Contains("Service") && strServiceType.Contains("Request"))
            {
                return Standard_IncidentInterface.Service_TypeType.UserServiceRequest;
            }
            else if (strServiceType.Contains("User") && strServiceType.Contains("Service") && strServiceType.Contains("Restoration"))
            {
                return Standard_IncidentInterface.Service_TypeType.UserServiceRestoration;
            }
            else
            {
                throw new JobException("Failed to create new incident. Invalid Service Type. ", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
            }
        }
    }
}
