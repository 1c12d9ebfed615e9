/*
 * Builds a PolicyTriggerInfo from a policy execution journal row, its policy and an optional
 * access-control entry. Stored result, destination, permission and trigger-status values become
 * enums through EnumHelper.ParseToEnum, each with an explicit default argument.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Xml.Policies;

namespace Evtaria.DataAccess.EA.Policies
{
    public static class PolicyTriggerInfoExtensions
    {
        public static PolicyTriggerInfo ToPolicyTriggerInfo(this PolicyExecutionJournal pj, Policy p, AccessControlList acl)
        {
            return new PolicyTriggerInfo
                                       {
                                           EventId = pj.EventID,
                                           PolicyId = p.ID,
                                           PolicyName = p.Name,
                                           ExecutionInfo = new PolicyExecutionInfo
                                                           {
                                                               PolicyId = pj.PolicyID,
                                                               ResultId = pj.ResultID,
                                                               ResultType = EnumHelper.ParseToEnum(pj.ResultType, EventTargetTypes.Unknown),
                                                           },
                                           DestinationType = EnumHelper.ParseToEnum(p.DestinationType, PolicyDestinationTypes.Unknown),
                                           PolicyPermissions = acl == null ? Permissions.None : EnumHelper.ParseToEnum(acl.Permission, Permissions.None),
                                           TriggerStatus = EnumHelper.ParseToEnum((int?)pj.TriggerStatus, TriggerStatuses.None),
                                           PolicyRemoteActionId = p.ActionID
                                       };
        }
    }
}
