/*
 * Treats two list results as equal when their incident numbers match by ordinal string comparison,
 * so hashed collections using this comparer keep one entry per incident.
 */
using Evtaria.Modules.BMCRConnector.IncidentInterface;
using System.Collections.Generic;

namespace Evtaria.Modules.BMCRConnector
{
    public class GetListValuesComparer : IEqualityComparer<OutputMapping1GetListValues>
    {
        bool IEqualityComparer<OutputMapping1GetListValues>.Equals(OutputMapping1GetListValues x, OutputMapping1GetListValues y)
        {
            return string.Equals(x.Incident_Number, y.Incident_Number);
        }

        int IEqualityComparer<OutputMapping1GetListValues>.GetHashCode(OutputMapping1GetListValues obj)
        {
            // Entries without a number all hash to 0, and two such entries also compare equal.
            if (obj == null || obj.Incident_Number == null)
            {
                return 0;
            }

            return obj.Incident_Number.GetHashCode();
        }
    }
}
