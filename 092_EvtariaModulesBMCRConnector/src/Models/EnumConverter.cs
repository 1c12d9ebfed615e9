/*
 * Translates between the incident service's enums and the text callers use. Status converts both
 * ways, with a spacing tweak for the in-progress value, while urgency, impact and service type are
 * read from free text by keyword search. The status parser reports failure by returning null. The
 * other three parsers throw a JobException with the same parameter-error code when no keyword
 * matches.
 */
using System;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.BMCRConnector.IncidentInterface;

namespace Evtaria.Modules.BMCRConnector.Models
{
    public static class EnumConverter
    {
        #region StatusType

        public static string StatusTypeToString(StatusType statusType)
        {
            // Any "InProgress" substring in the member name gains a space, so the text matches
            // what StringToStatusType accepts back.
            return statusType.ToString().Replace("InProgress", "In Progress");
        }

        public static StatusType? StringToStatusType(string strStatusType)
        {
            if (string.IsNullOrEmpty(strStatusType))
            {
                return null;
            }

            try
            {
                // Removes the space added by StatusTypeToString so the text matches the enum
                // member name. Parsing ignores case, so "in progress" also works, and any string
                // Enum.Parse rejects falls to the catch and yields null.
                strStatusType = strStatusType.Replace("In Progress", "InProgress");
                return (StatusType)Enum.Parse(typeof(StatusType), strStatusType, true);
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region UrgencyType

        public static UrgencyType StringToUrgencyType(string strUrgencyType)
        {
            // Keywords are matched case-sensitively and in this order. So "1-Critical" returns
            // Item1Critical, and a string naming both Critical and High resolves to Critical; a
            // null argument throws NullReferenceException from Contains.
            if (strUrgencyType.Contains("Critical"))
            {
                return UrgencyType.Item1Critical;
            }

            if (strUrgencyType.Contains("High"))
            {
                return UrgencyType.Item2High;
            }

            if (strUrgencyType.Contains("Medium"))
            {
                return UrgencyType.Item3Medium;
            }

            if (strUrgencyType.Contains("Low"))
            {
                return UrgencyType.Item4Low;
            }

            throw new JobException(
                    $"Failed to create new incident. Invalid Urgency. ",
                    JobStatusCodes.ErrorParameters,
                    18030,
                    "TASK_STATUS_INCIDENT_ERROR_PARAMS");
        }
        #endregion

        #region ImpactType

        public static ImpactType StringToImpactType(string strImpactType)
        {
            if (strImpactType.Contains("Extensive"))
            {
                return ImpactType.Item1ExtensiveWidespread;
            }

            if (strImpactType.Contains("Significant"))
            {
                return ImpactType.Item2SignificantLarge;
            }

            if (strImpactType.Contains("Moderate"))
            {
                return ImpactType.Item3ModerateLimited;
            }

            if (strImpactType.Contains("Minor"))
            {
                return ImpactType.Item4MinorLocalized;
            }

            throw new JobException(
                    $"Failed to create new incident. Invalid Impact. ",
                    JobStatusCodes.ErrorParameters,
                    18030,
                    "TASK_STATUS_INCIDENT_ERROR_PARAMS");
        }
        #endregion

        #region Service_TypeType

        public static Service_TypeType StringToServiceType(string strServiceType)
        {
            // Each type needs all of its keywords. For example, "User Service Restoration" fails
            // the first three checks (no Infrastructure, no Request) and matches the fourth.
            if (strServiceType.Contains("Infrastructure") && strServiceType.Contains("Event"))
            {
                return Service_TypeType.InfrastructureEvent;
            }

            if (strServiceType.Contains("Infrastructure") && strServiceType.Contains("Restoration"))
            {
                return Service_TypeType.InfrastructureRestoration;
            }

            if (strServiceType.Contains("User") && strServiceType.Contains("Service") && strServiceType.Contains("Request"))
            {
                return Service_TypeType.UserServiceRequest;
            }

            if (strServiceType.Contains("User") && strServiceType.Contains("Service") && strServiceType.Contains("Restoration"))
            {
                return Service_TypeType.UserServiceRestoration;
            }

            throw new JobException(
                    $"Failed to create new incident. Invalid Service Type. ",
                    JobStatusCodes.ErrorParameters,
                    18030,
                    "TASK_STATUS_INCIDENT_ERROR_PARAMS");
        }
        #endregion
    }
}
