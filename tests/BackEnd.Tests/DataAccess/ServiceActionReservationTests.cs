using System;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.Modules;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// Servers running the same module reserve an action, so that only one of them carries it out.
    /// </summary>
    public class ServiceActionReservationTests
    {
        static ServiceActionReservationTests()
        {
            DataAccessDatabase.Connect();
        }

        [Fact]
        public void OnlyOneServerHoldsAReservationUntilItTimesOut()
        {
            int nModuleId = DataAccessDatabase.NewId();
            int nReserveId = ServiceActionSynchDataManager.GetServiceActionSynchID(nModuleId, null, "SendMessage");
            Assert.Equal(nReserveId, ServiceActionSynchDataManager.GetServiceActionSynchID(nModuleId, null, "SendMessage"));
            DateTime? dtLast;

            Assert.Equal(1, ServiceActionSynchDataManager.ReserveServiceAction(nReserveId, 1, null, TimeSpan.FromMinutes(5), null, 0, out dtLast));
            Assert.Equal(-2, ServiceActionSynchDataManager.ReserveServiceAction(nReserveId, 2, null, TimeSpan.FromMinutes(5), null, 0, out dtLast));

            ServiceActionSynchInfo current;
            Assert.Equal(-2, ServiceActionSynchDataManager.TestReserveServiceAction(new ServiceActionSynchInfo { Id = nReserveId, ServerInstanceId = 2 }, null, null, null, out current));
            Assert.Equal(1, current.ServerInstanceId);
            // A negative timeout lets the reservation of the first server lapse.
            Assert.Equal(1, ServiceActionSynchDataManager.ReserveServiceAction(nReserveId, 2, null, null, TimeSpan.FromMinutes(-10), 0, out dtLast));
            Assert.Equal(2, ServiceActionSynchDataManager.GetReservation(nReserveId).ServerInstanceId);
        }

        [Fact]
        public void ClearingRemovesTheServerEntriesOfAModuleWithoutAService()
        {
            int nModuleId = DataAccessDatabase.NewId();
            int nReserveId = ServiceActionSynchDataManager.GetServiceActionSynchID(nModuleId, null, "SendMessage");
            DateTime? dtLast;
            Assert.Equal(1, ServiceActionSynchDataManager.ReserveServiceAction(nReserveId, 3, null, TimeSpan.FromMinutes(5), null, 0, out dtLast));

            ServiceActionSynchDataManager.ClearServiceActionsOldThan(nModuleId, null, 3);
            Assert.Null(ServiceActionSynchDataManager.GetReservation(nReserveId));
        }
    }
}
