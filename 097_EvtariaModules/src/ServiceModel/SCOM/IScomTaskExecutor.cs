using System;
using System.ServiceModel;

using Evtaria.Models.RemoteActions.Scom;

namespace Evtaria.ServiceModel.SCOM
{
    /// <summary>
    /// The WCF service of the Operations Manager connector: lists the tasks a user may run on a
    /// monitoring object of a management group, and runs one of them.
    /// </summary>
    [ServiceContract]
    public interface IScomTaskExecutor
    {
        [OperationContract]
        string Hello(string strWho);

        [OperationContract]
        RemoteScomTask[] GetRemoteTasksForUser(Guid managementGroupId, Guid monitoringObjectId, string strUsername);

        [OperationContract]
        void ExecuteRemoteTaskForUser(Guid managementGroupId, RemoteScomTask task, string strUsername);
    }
}
