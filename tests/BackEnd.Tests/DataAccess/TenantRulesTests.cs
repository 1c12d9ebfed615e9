using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.Tenants;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// How an entity is assigned to tenants: public or a set of tenants, never both.
    /// </summary>
    public class TenantRulesTests
    {
        static TenantRulesTests()
        {
            DataAccessDatabase.Connect();
        }

        static int[] TenantsOf(int nPolicyId)
        {
            return TenantDataManager.GetTenantIdsOfEntity(nPolicyId, EntityTypes.Policy).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void PublicReplacesTheTenantsAndATenantReplacesPublic()
        {
            int nPolicyId = DataAccessDatabase.NewId();
            int nFirst = DataAccessDatabase.NewId(), nSecond = DataAccessDatabase.NewId(), nThird = DataAccessDatabase.NewId();

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nFirst, nSecond });
            Assert.Equal(new[] { nFirst, nSecond }, TenantsOf(nPolicyId));

            // The public tenant anywhere in the list makes the entity public and drops the rest.
            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nThird, TenantInfo.PublicTenant });
            Assert.Equal(new[] { TenantInfo.PublicTenant }, TenantsOf(nPolicyId));

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nThird });
            Assert.Equal(new[] { nThird }, TenantsOf(nPolicyId));
        }

        [Fact]
        public void ANewSetKeepsTheTenantsStillWantedAndRemovesTheOthers()
        {
            int nPolicyId = DataAccessDatabase.NewId();
            int nFirst = DataAccessDatabase.NewId(), nSecond = DataAccessDatabase.NewId(), nThird = DataAccessDatabase.NewId();

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nFirst, nSecond });
            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nSecond, nThird });
            Assert.Equal(new[] { nSecond, nThird }, TenantsOf(nPolicyId));

            TenantDataManager.SetTenantsOfEntity(nPolicyId, EntityTypes.Policy, new[] { nSecond });
            Assert.Equal(new[] { nSecond }, TenantsOf(nPolicyId));
            Assert.Empty(TenantsOf(DataAccessDatabase.NewId()));
        }
    }
}
