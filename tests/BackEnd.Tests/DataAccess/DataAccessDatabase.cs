using System;
using System.Threading;
using Evtaria.DataAccess.EA;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// Points the data managers at the MariaDB of 011_EvtariaDatabase/sql/create.sh through the
    /// code's own ODBC connection setting, and hands out ids no earlier run has used.
    /// </summary>
    static class DataAccessDatabase
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        static int m_nLastId = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 100000) * 10000 + 1000000;

        public static void Connect()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
        }

        public static int NewId()
        {
            return Interlocked.Increment(ref m_nLastId);
        }
    }
}
