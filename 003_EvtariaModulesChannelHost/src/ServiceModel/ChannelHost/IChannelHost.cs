using System.ServiceModel;
using Evtaria.Models;

namespace Evtaria.ServiceModel.ChannelHost
{
    /// <summary>
    /// The WCF service of the channel host, which the portal calls: whether a cloud team has
    /// remote actions that another instance set up.
    /// </summary>
    [ServiceContract(Name = "ChannelHost", ConfigurationName = "ChannelHost")]
    public interface IChannelHost
    {
        [OperationContract]
        CallResult<bool> CloudTeamHasRemoteActionsFromOtherEAInstance(int teamId);
    }
}
