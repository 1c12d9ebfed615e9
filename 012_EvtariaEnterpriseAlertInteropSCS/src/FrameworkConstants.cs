/*
 * Collects incident status and resolution category enumeration names and one GUID string as public
 * compile-time constants.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
    public class FrameworkConstants
    {
        public const string IncidentStatusEnum_Active = "IncidentStatusEnum.Active";
        public const string IncidentStatusEnum_Active_Pending = "IncidentStatusEnum.Active.Pending";
        public const string IncidentStatusEnum_Active_Resolved = "IncidentStatusEnum.Resolved";
        public const string IncidentStatusEnum_Active_Closed = "IncidentStatusEnum.Closed";
        public const string IncidentResolutionCategoryEnum_FixedByAnalyst = "IncidentResolutionCategoryEnum.FixedByAnalyst";
        /// <summary>
        /// Compile-time constants are copied into every assembly that reads them, so changing a
        /// value means rebuilding those callers.
        /// </summary>
        public const string GUID_IncidentParentRootEnum = "89B34802-671E-E422-5E38-7DAE9A413EF8";
    }
}
