/*
 * Role codes; Tenant and later roles are powers of two, though the enum has no Flags attribute.
 */
namespace Evtaria.Common.Definitions.XSP
{
    public enum SystemRoles
    {
        Unknown = 0,
        Administrator = 1,
        PowerUser = 3,
        User = 2,
        AlertUser = 4,
        Tenant = 8,
        SalesRepresentitive = 16,
        VASEngeneer = 32,
        TechnicalEngeneer = 64
    }
}
