/*
 * Plain data holder for one situation: name, origin node, display item, numeric timestamp and
 * status text, with no behaviour or validation.
 */
using System;

namespace Evtaria.Modules.ITMConnector.Core
{
    internal sealed class ITMResolvedEvent
    {
        public string SituationName
        {
            get;
            set;
        }
        public string SituationOriginnode
        {
            get;
            set;
        }
        public string SituationDisplayItem
        {
            get;
            set;
        }
        public Int64 SituationTimestamp
        {
            get;
            set;
        }
        public string SituationStatus
        {
            get;
            set;
        }
    }
}
