/*
 * Remote action kinds; Unknown is 0, TaskScheduler is 1 and the rest count up from there, so
 * HPOOFlow is 8.
 */
namespace Evtaria.Models.Mobile.RemoteAction.Enumerations
{
    public enum RemoteActionTypes {
        Unknown = 0,
        TaskScheduler = 1,              
        CommandLine,                    
        Batch,                          
        Orchestrator,                    
        SCSMAction,                     
        SCOMTask,
        HPSMTask,
        HPOOFlow,
    }
}
