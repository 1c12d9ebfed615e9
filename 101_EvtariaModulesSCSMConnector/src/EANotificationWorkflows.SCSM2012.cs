/*
 * Names four notification workflows for the SCSM2012 namespace; members take values 0 to 3 in
 * declaration order, mirroring the SCSM2010 and SCSM2012SP1 enums.
 */
namespace Evtaria.Modules.SCSMConnector
{
    namespace ConnectorServices
    {
        namespace SCSM2012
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
