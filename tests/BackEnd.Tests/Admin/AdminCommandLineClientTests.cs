using System;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using Evtaria.Common.Security;
using Xunit;

namespace BackEnd.Tests.Admin
{
    /// <summary>
    /// Runs AdminCommandLineClient.exe as the installer does, against the MariaDB that
    /// 011_EvtariaDatabase/sql/create.sh starts and fills.
    /// </summary>
    public class AdminCommandLineClientTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        [Fact]
        public void HashPwdHashesEveryPasswordOnceAndMarksTheDatabase()
        {
            Execute("DELETE FROM KeyValueCollections WHERE Component = 'MMEA' AND `Key` = 'Version'");
            string strName = Guid.NewGuid().ToString("N");
            int nFirst = InsertProfile(strName + "a", "first");
            int nSecond = InsertProfile(strName + "b", null);

            Assert.Equal(0, Run("-task:HashPWD", "-conn:" + ODBC_CONNECTION));
            Assert.Equal(CryptHelper.ComputeHash(nFirst, "first"), Password(nFirst));
            Assert.Equal(CryptHelper.ComputeHash(nSecond, ""), Password(nSecond));
            Assert.Equal("4.5", Scalar("SELECT Value FROM KeyValueCollections WHERE Component = 'MMEA' AND `Key` = 'Version'"));

            // The marker keeps a second run from hashing the hashes.
            Assert.Equal(1, Run("-task:HashPWD", "-conn:" + ODBC_CONNECTION));
            Assert.Equal(CryptHelper.ComputeHash(nFirst, "first"), Password(nFirst));
        }

        [Fact]
        public void HashPwdSetsTheGivenPasswordOfOneProfile()
        {
            string strName = Guid.NewGuid().ToString("N");
            int nId = InsertProfile(strName, "old");

            Assert.Equal(0, Run("-task:HashPWD", "-conn:" + ODBC_CONNECTION, "-profname:" + strName, "-profpwd:new"));
            Assert.Equal(CryptHelper.ComputeHash(nId, "new"), Password(nId));
            Assert.Equal(-1, Run("-task:HashPWD", "-conn:" + ODBC_CONNECTION, "-profname:" + strName + "-none", "-profpwd:new"));
        }

        [Fact]
        public void UpgradeUtcShiftsLocalTimesToUtcOnce()
        {
            Execute("DELETE FROM KeyValueCollections WHERE Component = 'MMEA' AND `Key` LIKE 'UTC%'");
            int nId = InsertProfile(Guid.NewGuid().ToString("N"), null);
            Execute("UPDATE MMPROFILES SET VALIDFROM = '2026-01-01 12:00:00' WHERE ID = " + nId);
            DateTime dtUtc = new DateTime(2026, 1, 1, 12, 0, 0) - TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);

            Assert.Equal(0, Run("-task:UpgradeUTC", "-conn:" + ODBC_CONNECTION));
            Assert.Equal(dtUtc, DateTime.Parse(Scalar("SELECT VALIDFROM FROM MMPROFILES WHERE ID = " + nId)));
            Assert.Equal(2, Run("-task:UpgradeUTC", "-conn:" + ODBC_CONNECTION));
        }

        [Fact]
        public void MissingConnectionAndUnknownTasksAreRefused()
        {
            Assert.Equal(-1, Run("-task:HashPWD"));
            Assert.Equal(-1, Run("-task:NoSuchTask", "-conn:" + ODBC_CONNECTION));
            Assert.Equal(-1, Run("-conn:" + ODBC_CONNECTION));
        }

        [Fact]
        public void WriteAssemblyTypeFqdnPutsTheTypeNameAtTheXPath()
        {
            string strConfig = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(strConfig, "<configuration><login type=\"old\" /></configuration>");
            string strAssembly = typeof(CryptHelper).Assembly.Location;
            try
            {
                Assert.Equal(0, Run("-task:WriteAssemblyTypeFQDNInAppConfig", "-assemblyfile:" + strAssembly, "-type:" + typeof(CryptHelper).FullName, "-appconfig:" + strConfig, "-xpath:/configuration/login/@type"));
                Assert.Contains("type=\"" + typeof(CryptHelper).AssemblyQualifiedName + "\"", File.ReadAllText(strConfig));

                Assert.Equal(-3, Run("-task:WriteAssemblyTypeFQDNInAppConfig", "-assemblyfile:" + strAssembly, "-type:No.Such.Type", "-appconfig:" + strConfig, "-xpath:/configuration/login/@type"));
            }
            finally
            {
                File.Delete(strConfig);
            }
        }

        static int Run(params string[] args)
        {
            string strExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AdminCommandLineClient.exe");
            var info = new ProcessStartInfo("mono", "\"" + strExe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode > 127 ? process.ExitCode - 256 : process.ExitCode;
            }
        }

        static int InsertProfile(string strName, string strPassword)
        {
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                var insert = new OdbcCommand("INSERT INTO MMPROFILES (PROFNAME, PROFPWD) VALUES (?, ?)", connection);
                insert.Parameters.AddWithValue("name", strName);
                insert.Parameters.AddWithValue("pwd", (object)strPassword ?? DBNull.Value);
                insert.ExecuteNonQuery();
                return Convert.ToInt32(new OdbcCommand("SELECT LAST_INSERT_ID()", connection).ExecuteScalar());
            }
        }

        static string Password(int nId)
        {
            return Scalar("SELECT PROFPWD FROM MMPROFILES WHERE ID = " + nId);
        }

        static string Scalar(string strSql)
        {
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                object value = new OdbcCommand(strSql, connection).ExecuteScalar();
                return value == null || value is DBNull ? null : value.ToString();
            }
        }

        static void Execute(string strSql)
        {
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                new OdbcCommand(strSql, connection).ExecuteNonQuery();
            }
        }
    }
}
