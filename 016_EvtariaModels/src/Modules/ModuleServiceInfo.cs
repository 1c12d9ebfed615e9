/*
 * Links a module service to its module and tenant ids.
 */
namespace Evtaria.Models.Modules
{
    public class ModuleServiceInfo
    {
        public int ID { get; set; }

        public int ModuleID { get; set; }

        public string ServiceID { get; set; }

        public int[] TenantIDs { get; set; }

        /// <summary>
        /// Returns an empty string rather than null when ServiceID is unset.
        /// </summary>
        public override string ToString()
        {
            return ServiceID ?? "";
        }

    }
}
