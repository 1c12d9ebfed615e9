using System;
using System.Collections.Generic;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA.SystemLog
{
    /// <summary>
    /// A system log entry may have multiple policies constrains. The Search criteria
    /// specifies that a system log entry must have one of its politic constraints in 
    /// common with the TriggeredPolicies parameter.
    /// </summary>
    [Serializable]
    public class SystemLogSearchCriteria
    {
        #region Properties
        /// <summary>
        /// Filters entries by type name.
        /// </summary>
        public List<string> Types { get; set; }

        public string MessageTextContains { get; set; }

        public string ServiceFromContains { get; set; }

        // Policy search. The scope constants are used too.
        public string TriggeredPolicies { get; set; }
        /// <summary>
        /// Sets how TriggeredPolicies is matched, using the same scope values as access control.
        /// </summary>
        public ScopeTypes TriggeredPoliciesScope { get; set; }

        // sometimes we only want to see events
        // that have happened for a certain time range
        public DateTime? TimestampMin { get; set; }
        /// <summary>
        /// TimestampMin and TimestampMax bound the range; a null leaves that side open.
        /// </summary>
        public DateTime? TimestampMax { get; set; }

        #endregion
    }
}
