using Evtaria.Web.UI.Roles;
using Evtaria.DataAccess.EA.Database;
using System.Web.UI.WebControls;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Profiles;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Profile summary for a feed manager, which also keeps the manager record's ID.
    /// </summary>
    public class ManagerViewInfo : ProfileSummaryViewInfo
    {
        public int ManagerID { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ManagerViewInfo()
            : base()
        {
        }

        /// <summary>
        /// Constructs a ManagerViewInfo object, using a feed manager and a gridview.
        /// </summary>
        /// <param name="manager">the feed manager.</param>
        /// <param name="gridView">the gridView that displays the information.</param>
        public ManagerViewInfo(SubscriptionFeedManager manager, GridView gridView)
            : base(manager.UserProfile, gridView)
        {
            ManagerID = manager.ID;
        }
    }
}
