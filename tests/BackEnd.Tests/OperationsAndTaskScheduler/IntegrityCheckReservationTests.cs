using System;
using System.Data.Odbc;
using Evtaria.DataAccess.EA;
using Evtaria.Modules;
using Xunit;

namespace BackEnd.Tests.OperationsAndTaskScheduler
{
    /// <summary>
    /// The reservation the tenants' integrity check status rests on: the status test asks without
    /// an instance, so a live reservation of any instance means a check is running (since its
    /// start), and a reservation whose window has passed means none is.
    /// </summary>
    [Collection("OperationsAndTaskScheduler")]
    public class IntegrityCheckReservationTests : IDisposable
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";
        const int MODULE_ID = 990601;

        public IntegrityCheckReservationTests()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
        }

        public void Dispose()
        {
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                var command = new OdbcCommand("DELETE FROM ServiceActionSynches WHERE ModuleID = ?", connection);
                command.Parameters.AddWithValue("p0", MODULE_ID);
                command.ExecuteNonQuery();
            }
        }

        private static ActionSynchronizer NewSynchronizer(int nServerInstanceId, TimeSpan tsReserveUntilOffset)
        {
            var synchronizer = new ActionSynchronizer { UseChache = false, ReserveUntilOffset = tsReserveUntilOffset, ReservationTimeout = TimeSpan.Zero };
            synchronizer.Init(MODULE_ID, nServerInstanceId);
            return synchronizer;
        }

        [Fact]
        public void ALiveReservationOfAnotherInstanceIsReportedAsRunningSinceItsStart()
        {
            Assert.True(NewSynchronizer(1, TimeSpan.FromMinutes(1)).ReserveAction(7, "IntegrityCheck").Reserved);

            var test = NewSynchronizer(2, TimeSpan.FromMinutes(1)).TestReserveAction(7, "IntegrityCheck");

            Assert.False(test.Reserved);
            Assert.True(test.LastReservationInfo.ReservedFrom.HasValue);
            Assert.True(test.LastReservationInfo.ReservedUntil > test.LastReservationInfo.ReservedFrom);
        }

        [Fact]
        public void AReservationWhoseWindowHasPassedIsFree()
        {
            Assert.True(NewSynchronizer(1, TimeSpan.Zero).ReserveAction(8, "IntegrityCheck").Reserved);

            var test = NewSynchronizer(2, TimeSpan.FromMinutes(1)).TestReserveAction(8, "IntegrityCheck");

            Assert.True(test.Reserved);
        }
    }
}
