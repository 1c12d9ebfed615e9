/*
 * Converts a ServiceActionSynch database row into a ServiceActionSynchInfo model, returning null
 * for a null row.
 */
using System;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;

namespace Evtaria.DataAccess.EA.Modules
{
    public static class ServiceActionSynchExtensions
    {
        public static ServiceActionSynchInfo ToServiceActionSynchInfo(this ServiceActionSynch actionSynch)
        {
            if (actionSynch == null)
                return null;

            // Reservation times earlier than the fixed cutoff are returned as null, just as a
            // missing value would be. ReservedFrom is checked for null before the comparison, and
            // Options is parsed into its enum with the default as fallback.
            return new ServiceActionSynchInfo
            {
                Id = actionSynch.ID,
                Action = actionSynch.Action,
                ModuleId = actionSynch.ModuleID,
                ModuleServiceId = actionSynch.ServiceID,
                ReservedFrom = actionSynch.ReservedFrom != null && actionSynch.ReservedFrom < new DateTime(2001, 1, 1) ? null : actionSynch.ReservedFrom,
                ReservedUntil = actionSynch.ReservedUntil < new DateTime(2001, 1, 1) ? (DateTime?)null : actionSynch.ReservedUntil,
                ServerTimestamp = actionSynch.ServerTimestamp,
                ServerInstanceId = actionSynch.ServerInstanceID,
                Options = EnumHelper.ParseToEnum<ServiceActionSynchOptions>(actionSynch.Options, default(ServiceActionSynchOptions)),
            };
        }
    }
}
