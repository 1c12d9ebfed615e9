using System;
using System.IO;
using System.Reflection;
using Evtaria.DataAccess.EA;
using Evtaria.Modules.SerialConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.ModuleRuns
{
    public class SerialConnectorRunTests
    {
        [Fact]
        public void TheModuleIsRegisteredAndFindsItsShippedServiceBesideItself()
        {
            foreach (string strStatement in OperationsAndTaskScheduler.ModuleProcessTests.RegisterStatements("register-serial-connector.sql"))
                ModuleRun.Sql(strStatement);
            BaseDataManager.SetDatabaseConnection(ModuleRun.ODBC_CONNECTION, true);
            var module = new SerialConnectorMain();

            Assert.True(module.ModuleID > 0);
            string strConfigFile = (string)typeof(SerialConnectorMain).GetProperty("ConfigFilePath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(module);
            Assert.Equal(Path.GetDirectoryName(typeof(SerialConnectorMain).Assembly.Location), Path.GetDirectoryName(strConfigFile));
            var xmlConfig = new CXMLMessage();
            Assert.True(xmlConfig.LoadFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(strConfigFile))));
            Assert.Equal(1, xmlConfig.GetConfigListItemID(module.MMServiceName, "Services", 1));
        }
    }
}
