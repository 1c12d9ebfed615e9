/*
 * Plain data holders for a workload route: its name and condition, optional queue, refresh and
 * wait limits, and the services attached to it.
 */
using System.Collections.Generic;

namespace Evtaria.Web.UI
{
    public class WorkloadRouteInfo
    {
       private List<WorkloadRouteServiceInfo> m_listServices = new List<WorkloadRouteServiceInfo>();
       public string RouteName { get; set; }
       public WorkloadConditions Condition { get; set; }
       public int? QueueLimit { get; set; }
       public int? RefreshTime { get; set; }
       public int? MaxWaitTime { get; set; }

       /// <summary>
       /// Getter-only access to a list created with the instance, so it is never null and callers
       /// add services to it directly.
       /// </summary>
       public List<WorkloadRouteServiceInfo>  Services 
        {
            get { return m_listServices; }
        }
    }

    public class WorkloadRouteServiceInfo
    {
        public string ServiceAddress { get; set; }
        public string ServiceID { get; set; }
    }
}
