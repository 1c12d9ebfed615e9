/*
 * Plain model of one module service: its ids, activity flag, status code with descriptions, last
 * status update, server and tenant ids.
 */
using System;

namespace Evtaria.Models.Modules
{
    public class ModuleServiceDetails
    {
        public int? ModuleServiceID { get; set; }

        public int? ModuleID { get; set; }

        public string ServiceID { get; set; }

        public int? ConfigurationItemID { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public int StatusCode { get; set; }

        public string StatusDescription { get; set; }

        public string StatusDescription_DE { get; set; }

        public DateTime LastStatusUpdate { get; set; }

        public int? ServerID { get; set; }

        public int[] TenantIDs { get; set; }

        /// <summary>
        /// Formats as "Name (ServiceID)"; for example Name "Mail" and ServiceID "m1" give "Mail
        /// (m1)", and a null part prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, ServiceID);
        }
    }
}
