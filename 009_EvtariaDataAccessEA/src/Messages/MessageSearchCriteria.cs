/*
 * Holds the optional filters for a message search as plain settable properties and decides whether
 * any of them actually restricts the search. The static IsEmpty test works through the filters in
 * turn and returns false at the first one that is set. A value that cannot narrow the result, such
 * as an empty string, an empty list or an open-ended date, is treated as unset. Direction and
 * TriggeredPoliciesScope are not part of that test.
 */
using System;
using System.Collections.Generic;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA.Messages
{
    [Serializable]
    public class MessageSearchCriteria
    {
        public MessageDirection Direction
		{
			get;
			set;
		}
        
		public string MessageTextContains
		{
			get;
			set;
		}

        public string ServiceToContains
        {
            get;
            set;
        }

        public string ServiceFromContains
        {
            get;
            set;
        }

        public string OriginatorContains
        { 
			get; 
			set; 
		}

        public string DestinationContains
        { 
			get; 
			set; 
		}

        public List<string> MessageStatuses
        {
            get;
            set;
        }

        public List<string> MediaTypes
        {
            get;
            set;
        }

        public DateTime? TimestampMin
        { 
			get; 
			set; 
		}
        
		public DateTime? TimestampMax			
		{ 
			get; 
			set; 
		}

        public List<int> TriggeredPolicyIds
		{
			get;
			set;
		}

        public string TriggeredPolicyContains
        {
            get;
            set;
        }

        public ScopeTypes TriggeredPoliciesScope
        {
            get;
            set;
        }

        /// <summary>
        /// A null criteria object counts as empty. Because Direction and TriggeredPoliciesScope are
        /// never read here, an object with only those set still counts as empty.
        /// </summary>
        public static bool IsEmpty(MessageSearchCriteria searchCriteria)
        {
            if (searchCriteria == null)
            {
                return true;
            }

            // An empty string is treated like null, but a whitespace string such as " " counts as
            // a set filter.
            if (!string.IsNullOrEmpty(searchCriteria.MessageTextContains))
            {
                return false;
            }
           
            if (!string.IsNullOrEmpty(searchCriteria.ServiceToContains))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(searchCriteria.ServiceFromContains))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(searchCriteria.OriginatorContains))
			{
				return false;
			}

            if (!string.IsNullOrEmpty(searchCriteria.DestinationContains))
			{
				return false;
			}

            // An empty list is treated the same as null and places no restriction.
            if (searchCriteria.MessageStatuses != null && searchCriteria.MessageStatuses.Count > 0)
            {
                return false;
            }

            if (searchCriteria.MediaTypes != null && searchCriteria.MediaTypes.Count > 0)
            {
                return false;
            }

            if(searchCriteria.TimestampMin.HasValue)
            {
                // A lower bound of DateTime.MinValue excludes nothing, so it counts as unset; any
                // other value makes the criteria non-empty.
                if(searchCriteria.TimestampMin.Value != DateTime.MinValue)
                {
                    return false;
                }
            }

            if(searchCriteria.TimestampMax.HasValue)
            {
                // Likewise, an upper bound of DateTime.MaxValue excludes nothing and is treated as
                // no bound.
                if(searchCriteria.TimestampMax.Value != DateTime.MaxValue)
                {
                    return false;
                }
            }

            if (searchCriteria.TriggeredPolicyIds != null && searchCriteria.TriggeredPolicyIds.Count > 0)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(searchCriteria.TriggeredPolicyContains))
            {
                return false;
            }

            return true;
        }
    }
}
