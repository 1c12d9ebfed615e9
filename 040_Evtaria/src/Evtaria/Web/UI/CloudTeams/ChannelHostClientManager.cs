/*
 * Gives static, process-wide access to the ChannelHost service client through one lazily created
 * ChannelHostClientManager. The overridden ComponentName, QueueName and DisplayName identify this
 * component to the ServiceClientWebPortal base class. Static methods reach the shared instance and
 * forward to its Client, so callers never construct the manager themselves.
 */
using Evtaria.ServiceModel.ChannelHost;
using Evtaria.Web.UI.Modules;
using System.Web;
using Resources;

namespace Evtaria.Web.UI.CloudTeams
{
    public class ChannelHostClientManager : ServiceClientWebPortal<ChannelHostClient, IChannelHost>
    {
        #region Public Properties

        public override string ComponentName
        {
            get { return "ChannelHost"; }
        }

        public override string QueueName
        {
            get { return "mmchannelhost"; }
        }

        public override string DisplayName
        {
            get { return StringTable.COMPONENT_DISPLAYNAME_CHANNEL_HOST; }
        }

        #endregion

        #region Singleton

        static object m_lockInstance = new object();
        static private ChannelHostClientManager m_instance = null;

        /// <summary>
        /// The lock covers both the null check and the assignment, so concurrent first requests
        /// cannot create two shared instances; each later access still takes the lock.
        /// </summary>
        static ChannelHostClientManager Instance
        {
            get
            {
                lock (m_lockInstance)
                {
                    if (m_instance == null)
                        m_instance = new ChannelHostClientManager();
                    return m_instance;
                }
            }
        }

        #endregion

        #region constructor

        public ChannelHostClientManager()
        {
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// The team id is captured by the lambda and passed unchanged to the remote
        /// CloudTeamHasRemoteActionsFromOtherEAInstance operation.
        /// </summary>
        public static Evtaria.Models.CallResult<bool> CloudTeamHasRemoteActionsFromOtherEAInstance(int teamId)
        {
            // The client call is wrapped in the base class's CallMethod rather than invoked
            // directly, and the result type is the service's CallResult<bool>.
            return Instance.CallMethod<Evtaria.Models.CallResult<bool>>(() => Instance.Client.CloudTeamHasRemoteActionsFromOtherEAInstance(teamId));
        }

        #endregion
    }
}
