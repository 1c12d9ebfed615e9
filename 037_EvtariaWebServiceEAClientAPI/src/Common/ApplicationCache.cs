/*
 * Holds a settable static reference to an ASP.NET Cache and removes its "AuthenticatedUsers" entry
 * on request, doing nothing while no cache has been assigned.
 */
using System.Web;
using System.Web.Caching;

namespace Evtaria.WebService.EAClientAPI.Common
{
    public class ApplicationCache
    {
        public static Cache Cache { get; set; }

        public static void ClearCache()
        {
            if (Cache != null)
            {
                Cache.Remove("AuthenticatedUsers");
            }
        }
    }
}
