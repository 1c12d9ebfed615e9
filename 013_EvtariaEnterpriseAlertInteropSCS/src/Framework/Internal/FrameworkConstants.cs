/*
 * Names of enumeration entries passed to GetEnumeration, plus two GUID strings. The resolved and
 * closed values lack an ".Active" segment even though their constant names contain "Active"; each
 * value has to match the pack entry exactly as written.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal
{
    public class FrameworkConstants
    {
        public const string IncidentStatusEnum_Active = "IncidentStatusEnum.Active";
        public const string IncidentStatusEnum_Active_Pending = "IncidentStatusEnum.Active.Pending";
        public const string IncidentStatusEnum_Active_Resolved = "IncidentStatusEnum.Resolved";
        public const string IncidentStatusEnum_Active_Closed = "IncidentStatusEnum.Closed";
        public const string IncidentSourceEnum_EnterpriseAlert = "IncidentSourceEnum.EnterpriseAlert";
        public const string IncidentResolutionCategoryEnum_FixedByAnalyst = "IncidentResolutionCategoryEnum.FixedByAnalyst";

        public const string GUID_IncidentParentRootEnum = "89B34802-671E-E422-5E38-7DAE9A413EF8";

        internal const string GUID_IncidentTypeProjection = "285CB0A2-F276-BCCB-563E-BB721DF7CDEC";
    }
}
