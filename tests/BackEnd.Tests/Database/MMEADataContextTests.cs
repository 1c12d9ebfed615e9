using System;
using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// The MMEA context on the MariaDB that 011_EvtariaDatabase/sql/create.sh starts and fills,
    /// reached through the code's own ODBC connection setting and the SQL Server stand-in.
    /// </summary>
    public class MMEADataContextTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        static MMEADataContextTests()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
        }

        [Fact]
        public void InsertBackFillsIdentityAndTakeReadsRowsBack()
        {
            string strRef = Guid.NewGuid().ToString();
            var first = new MMINDEXREF { STRINGREF = strRef, MSGINDEX = 1, SERVERID = "test" };
            var second = new MMINDEXREF { STRINGREF = strRef, MSGINDEX = 2, SERVERID = "test" };
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.MMINDEXREFs.InsertAllOnSubmit(new[] { first, second });
                dc.SubmitChanges();
            }
            Assert.True(first.ID > 0);
            Assert.True(second.ID > first.ID);

            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                MMINDEXREF last = dc.MMINDEXREFs.Where(r => r.STRINGREF == strRef).OrderByDescending(r => r.MSGINDEX).First();
                Assert.Equal(second.ID, last.ID);
                Assert.Single(dc.MMINDEXREFs.Where(r => r.STRINGREF == strRef).OrderBy(r => r.ID).Take(1).ToList());
                Assert.Null(dc.MMINDEXREFs.FirstOrDefault(r => r.STRINGREF == strRef + "-none"));
            }
        }

        [Fact]
        public void UpdateAndDeleteReachTheRow()
        {
            string strRef = Guid.NewGuid().ToString();
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                var row = new MMINDEXREF { STRINGREF = strRef, LASTSTATUS = "new" };
                dc.MMINDEXREFs.InsertOnSubmit(row);
                dc.SubmitChanges();
                row.LASTSTATUS = "sent";
                dc.SubmitChanges();
            }
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                MMINDEXREF row = dc.MMINDEXREFs.Single(r => r.STRINGREF == strRef);
                Assert.Equal("sent", row.LASTSTATUS);
                dc.MMINDEXREFs.DeleteOnSubmit(row);
                dc.SubmitChanges();
                Assert.False(dc.MMINDEXREFs.Any(r => r.STRINGREF == strRef));
            }
        }

        [Fact]
        public void NonTableLockingRunsInATransactionOnTheSameConnectionString()
        {
            int nCount = BaseDataManager.ExecuteNonTableLocking(dc => dc.ExecuteQuery<int>("SELECT COUNT(*) FROM [dbo].[MMINDEXREF] (NOLOCK)").First());
            Assert.True(nCount >= 0);
        }

        [Fact]
        public void DatabaseTimeIsUtc()
        {
            DateTime dtNow = BaseDataManager.GetDBTimeUTC();
            Assert.Equal(DateTimeKind.Utc, dtNow.Kind);
            Assert.True(Math.Abs((dtNow - DateTime.UtcNow).TotalMinutes) < 5);
        }
    

        [Fact]
        public void ProceduresGiveBackOutputsRowsAndReturnValues()
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                string strFirst = null, strSecond = null;
                dc.sp_GetSystemID(ref strFirst);
                dc.sp_GetSystemID(ref strSecond);
                Assert.False(string.IsNullOrEmpty(strFirst));
                Assert.Equal(strFirst, strSecond);

                string strMailId = Guid.NewGuid().ToString();
                int nTracked = dc.sp_TrackMailMessage(1, strMailId, DateTime.UtcNow, 0).First().Column1;
                Assert.True(nTracked > 0);
                Assert.Equal(0, dc.sp_TrackMailMessage(1, strMailId, DateTime.UtcNow, 0).First().Column1);

                string strAction = Guid.NewGuid().ToString();
                int nActionId = dc.sp_ServiceActionGetID(1, null, strAction);
                Assert.True(nActionId > 0);
                Assert.Equal(nActionId, dc.sp_ServiceActionGetID(1, null, strAction));
            }
        }
    }
}
