/*
 * Serializable record of one policy run: the policy, plus an optional result id and the kind of
 * result.
 */
using System;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.DataAccess.EA.Policies
{
    [Serializable]
    public class PolicyExecutionInfo
    {
        public int PolicyId { get; set; }

        public int? ResultId { get; set; }

        public EventTargetTypes ResultType { get; set; }
    }
}
