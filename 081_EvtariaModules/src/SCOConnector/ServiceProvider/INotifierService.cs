/*
 * Declares the WCF contract through which a caller passes an SCOMessage to notify someone and gets
 * back a success, warning or error status.
 */
using System.ServiceModel;

namespace Evtaria.Modules.SCOConnector.ServiceProvider
{
    [ServiceContract]
    public interface INotifierService
    {
        [OperationContract]
        ScoActivityStatus NotifyPerson(SCOMessage scorchMessage);
    }

    // Activity Status (for responding)
    public enum ScoActivityStatus
    {
        SUCCESS,
        WARNING,
        ERROR
    }


    public enum NotifyWorkflowType
    {
        EMail,
        SMS,
        IM,
        Push,
        Voice,
        FF,
        FM,
        Ticket,
        CB,

        /// <summary>
        /// These targets are numbered from 20, apart from the delivery channels, which take the
        /// values 0 to 8.
        /// </summary>
        RunbookOwner = 20,
        RunbookInitiator = 21,
        UserOrGroup = 22
    }
}
