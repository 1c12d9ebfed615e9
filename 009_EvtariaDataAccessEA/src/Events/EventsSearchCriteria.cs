/*
 * Holds filter settings for an events search: user name, direction, a substring for the sending
 * service, an optional timestamp range and triggered-policy filters by ID, text and scope.
 * Incoming is a static preset with only Direction set.
 */
using System;
using System.Collections.Generic;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA.Events
{
    [Serializable]
    public class EventsSearchCriteria
    {
        public readonly static EventsSearchCriteria Incoming = new EventsSearchCriteria { Direction = EventDirection.Incoming };

        public string Username { get; set; }

        public EventDirection Direction { get; set; }

        public string ServiceFromContains { get; set; }

        public DateTime? TimestampMin { get; set; }

        public DateTime? TimestampMax { get; set; }

        public List<int> TriggeredPolicyIds { get; set; }

        public string TriggeredPolicyContains { get; set; }

        public ScopeTypes TriggeredPoliciesScope { get; set; }
    }
}
