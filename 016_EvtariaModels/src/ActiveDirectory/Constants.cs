/*
 * Codes for directory authentication modes, mapping targets and directory property kinds.
 */
namespace Evtaria.Models.ActiveDirectory
{
    public enum AuthenticationModes
    {
        /// <summary>
        /// None is -1, so an unset field defaults to Anonymous (0), not None.
        /// </summary>
        None            = -1,
        Anonymous       = 0,
        Windows         = 1,
        Hybrid          = 2,
    }

    public enum MappingTypes
    {
        User,
        Team,
    }

    public enum PropertyTypes
    {
        EMail,
        Mobile,
        VoiceWork,
        VoiceMobile,
        VoiceHome,
        InstantMessage,
        Smartphone,
        Pager,
        Fax,
        CiscoIpPhone,
        Department,
        CostCenter,
        EmployeeID,
        TeamName
    }
}
