/*
 * Holds two optional counts of on-call users: the current total and those currently unavailable.
 */
using System.Data.SqlClient;

using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;

using Evtaria.DataAccess.EA.Database;

using Evtaria.Models;
using Evtaria.Models.OnCall;



namespace Evtaria.DataAccess.EA.OnCall
{
    public class OnCallDutyCounts
    {
        public int? CurrentOnCallUserCount { get; set; }
        public int? CurrentUnavailableOnCallUserCount { get; set; }
    }
}
