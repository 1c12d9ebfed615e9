/*
 * Pairs a profile with its access control list so that both can be returned together as one
 * result.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;

namespace Evtaria.DataAccess.EA.AccessControl
{
    public class AccessControlListOverviewInfo
    {
        public Profile Profile { get; set; }
        public AccessControlList AccessControlList { get; set; }
    }
}
