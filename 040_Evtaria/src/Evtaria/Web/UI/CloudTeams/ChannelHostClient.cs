using Evtaria.Models;
using Evtaria.ServiceModel;
using Evtaria.ServiceModel.ChannelHost;

namespace Evtaria.Web.UI.CloudTeams
{
    /// <summary>
    /// Client of the channel host's WCF service over the endpoints the module stored.
    /// </summary>
    public class ChannelHostClient : MultiClientBase<IChannelHost>, IChannelHost
    {
        public ChannelHostClient(RemoteEndpointAddress[] endpoints)
            : base(endpoints)
        {
        }

        public CallResult<bool> CloudTeamHasRemoteActionsFromOtherEAInstance(int teamId)
        {
            return Invoke(c => c.CloudTeamHasRemoteActionsFromOtherEAInstance(teamId));
        }
    }
}
