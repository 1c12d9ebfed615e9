/*
 * Service contract with one operation: send a message and get back a status.
 */
using Evtaria.Modules.SCOConnector.ServiceProvider;
using System.ServiceModel;

[ServiceContract]
public interface INotifierService
{
    [OperationContract]
    ScoActivityStatus NotifyPerson(SCOMessage scorchMessage);
}
