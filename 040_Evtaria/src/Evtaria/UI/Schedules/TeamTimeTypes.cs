/*
 * Kinds of team time entries. Undefined is 0, so a default-initialized value reads as Undefined
 * rather than as a real category.
 */
using Evtaria.Common;
using System.Data.SqlClient;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.UI.Schedules
{
    public enum TeamTimeTypes
    {
        Undefined = 0,
        Holiday = 1,
        ExceptionDay = 2,
        OnCall = 3,
        BusinessHours = 4,        
        OutOfBusinessHours = 5
    }
}
