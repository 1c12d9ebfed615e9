/*
 * Holds a user's tenant IDs and GSA flag together with the module service infos that
 * ModuleServiceDataManager returns for them, fetched once in the constructor and exposed through
 * get-only properties.
 */
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.Modules;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Policies
{
    public class EventProviderTenantFilter
    {
        public List<ModuleServiceInfo> ModuleServiceInfos { get; }
        public int[] TenantIds { get; }
        public bool IsGSA { get; }

        public EventProviderTenantFilter(int userId, bool isGSA, int[] tenantIds)
        {
            TenantIds = tenantIds;
            IsGSA = isGSA;
            ModuleServiceInfos = ModuleServiceDataManager.GetModuleServiceInfos(userId, isGSA, tenantIds);
        }
    }
}
