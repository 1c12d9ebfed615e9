/*
 * Gives the SCSM2012SP1 namespace the same four notification workflow names, valued 0 to 3 by
 * order, as the other version-specific enums.
 */
namespace Evtaria.Modules.SCSMConnector
{
    namespace ConnectorServices
    {
        namespace SCSM2012SP1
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
