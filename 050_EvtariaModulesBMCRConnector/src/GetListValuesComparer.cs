/*
 * Treats two incident list rows as equal when their Incident_Number strings match exactly
 * (ordinal, case-sensitive), so a hash set or LINQ call given this comparer keeps one row per
 * incident number.
 */
using System.Collections.Generic;
using Evtaria.Modules.BMCRConnector.IncidentInterface;

namespace Evtaria.Modules.BMCRConnector
{
    public class GetListValuesComparer: IEqualityComparer<GetListOutputMapGetListValues>
    {
        
        bool IEqualityComparer<GetListOutputMapGetListValues>.Equals(GetListOutputMapGetListValues x, GetListOutputMapGetListValues y)
        {
            return string.Equals(x.Incident_Number, y.Incident_Number);
        }

        int IEqualityComparer<GetListOutputMapGetListValues>.GetHashCode(GetListOutputMapGetListValues obj)
        {
            // A null row hashes to 0.
            if (obj == null)
                return 0;

            return obj.Incident_Number.GetHashCode();
        }
        
    }
}
