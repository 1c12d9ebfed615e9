/*
 * Bundles the post-shift report with four flags about administration, subscription rights and
 * current subscription.
 */
namespace Evtaria.Web.UI.Reports
{
    public class PostShiftSettings
    {
        public bool CanAdministrate { get; set; }
        public bool CanSelfSubscribe { get; set; }
        public bool CanManageSubscriptions { get; set; }
        public bool IsSubscribed { get; set; }
        public PostShiftReport Report { get; set; }
    }
}
