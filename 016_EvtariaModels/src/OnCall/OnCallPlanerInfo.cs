/*
 * Holds a profile's on-call planner settings, a nullable gap-notification timeframe and option
 * flags, with two read-only flags derived from them.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable]
    [DataContract()]
    public class OnCallPlanerInfo
    {
        [DataMember()]
        public int ID
        {
            get;
            set;
        }

        [DataMember()]
        public int ProfileID
        {
            get;
            set;
        }

        [DataMember()]
        public int? NotifyGapTimeframe
        {
            get;
            set;
        }

        /// <summary>
        /// Any non-null timeframe, even 0, turns gap notification on. The empty private setter lets
        /// the serializer accept the member while discarding the incoming value, so the flag is
        /// recomputed from NotifyGapTimeframe.
        /// </summary>
        [DataMember()]
        public Boolean IsNotifyOnGapActive
        {
            get
            {
                return this.NotifyGapTimeframe != null;
            }
            private set { }
        }

        /// <summary>
        /// True when the Autosnap bit is set in Options; like the flag above, it is written out but
        /// ignored on read.
        /// </summary>
        [DataMember()]
        public Boolean IsAutosnapActive
        {
            get
            {
                return (this.Options & OnCallPlanerOptions.Autosnap) == OnCallPlanerOptions.Autosnap;
            }
            private set { }
        }
        
        [DataMember()]
        public OnCallPlanerOptions Options
        {
            get;
            set;
        }
    }
}
