/*
 * Lists four notification workflows for the SCSM2010 namespace; implicit values run 0 to 3, so
 * reordering members changes their numbers.
 */
namespace Evtaria.Modules.SCSMConnector
{
    namespace ConnectorServices
    {
        namespace SCSM2010
        {            
            public enum EANotificationWorkflows
            {
                ForwardToEA,
                AnalystAssignmentByEA,
                AffectedUserConfirmationByEA,
                AssignedAnalystNotificationByEA
            }
        }
    }
}
